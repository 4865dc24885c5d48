/*
 * Shop data and placement facade: item lists come straight from the settings service, and
 * placement requests go to the entity and room placers. Construction touches no service; each one
 * is resolved from the ServiceLocator on first access and cached in its field.
 */
using System.Collections.Generic;

namespace ShopWidget
{
    public class ShopWidgetModel : IShopModel
    {
        private ISettingsService _settingsService;
        private IEntityPlacerService _entityPlacer;
        private IRoomPlacerService _roomPlacer;

        public List<Furniture> GetFurnitureData()
        {
            return SettingsService.GetFurniture();
        }

        public List<GymEquipment> GetEquipmentData()
        {
            return SettingsService.GetGymEquipment();
        }

        public List<Decoration> GetDecorationData()
        {
            return SettingsService.GetDecorations();
        }

        public List<Room> GetRoomsData()
        {
            return SettingsService.GetRooms();
        }

        public void PlaceEntity(PhysicalEntity entity)
        {
            // An entity request is dropped while the placer is already open, so it never starts a
            // placement over one in progress.
            if(!EntityPlacer.IsOpened.Value)
            {
                EntityPlacer.PlaceEntity(entity, null, false);
            }
        }

        public void PlaceRoom(Room room)
        {
            RoomPlacer.PlaceRoom(room);
        }

        private ISettingsService SettingsService
        {
            get
            {
                // If the lookup returns null, the field stays null and the lookup runs again on
                // the next access.
                if(_settingsService == null)
                {
                    _settingsService = ServiceLocator.Instance.GetService<ISettingsService>();
                }

                return _settingsService;
            }
        }

        private IEntityPlacerService EntityPlacer
        {
            get
            {
                if(_entityPlacer == null)
                {
                    _entityPlacer = ServiceLocator.Instance.GetService<IEntityPlacerService>();
                }

                return _entityPlacer;
            }
        }

        private IRoomPlacerService RoomPlacer
        {
            get
            {
                if (_roomPlacer == null)
                {
                    _roomPlacer = ServiceLocator.Instance.GetService<IRoomPlacerService>();
                }

                return _roomPlacer;
            }
        }
    }
}
