/*
 * Shop data source: returns furniture, equipment, decoration and room lists, and places entities
 * or rooms.
 */
using System.Collections.Generic;

namespace ShopWidget
{
	public interface IShopModel
	{
		List<Furniture> GetFurnitureData();
		List<GymEquipment> GetEquipmentData();
		List<Decoration> GetDecorationData();
		List<Room> GetRoomsData();
		void PlaceEntity(PhysicalEntity entity);
		void PlaceRoom(Room room);
	}
}
