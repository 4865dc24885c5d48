/*
 * Assembles the shop: builds one section controller per ShopSection, all sharing the main
 * ShopViewPresenter, and looks up each section's view presenter from its serialized component.
 * Both maps are passed to a new ShopController, which is then registered with the ServiceLocator
 * singleton.
 */
using System.Collections.Generic;
using UnityEngine;
using MVC;

namespace ShopWidget
{
    public class ShopInstaller : Installer<ShopController>
    {
        [SerializeField] private ShopViewPresenter ShopViewPresenter;
        [SerializeField] private ShopSectionViewPresenter SectionEquipment;
        [SerializeField] private ShopSectionViewPresenter SectionFurniture;
        [SerializeField] private ShopSectionViewPresenter SectionDecoration;
        [SerializeField] private ShopSectionViewPresenter SectionManager;
        [SerializeField] private ShopSectionViewPresenter SectionRooms;

        protected override void Install()
        {
	       base.Install();
	       
            // The keys here match the five in sectionPresenters, pairing each section's controller
            // with its view presenter.
            var sectionControllers = new Dictionary<ShopSection, IShopSectionController>()
            {
                {ShopSection.Equipment, new ShopEquipmentController(ShopViewPresenter)},
                {ShopSection.Furniture, new ShopFurnitureController(ShopViewPresenter)},
                {ShopSection.Decoration , new ShopDecorationsController(ShopViewPresenter)},
                {ShopSection.Manager, new ShopManagerController(ShopViewPresenter)},
                {ShopSection.Rooms, new ShopRoomsController(ShopViewPresenter)},
            };
            
            // GetComponent finds the IShopSectionViewPresenter on the same GameObject as each
            // serialized field; if none is there, Unity returns null and that null is stored for
            // the section.
            var sectionPresenters = new Dictionary<ShopSection, IShopSectionViewPresenter>()
            {
                {ShopSection.Equipment, SectionEquipment.GetComponent<IShopSectionViewPresenter>()},
                {ShopSection.Furniture, SectionFurniture.GetComponent<IShopSectionViewPresenter>()},
                {ShopSection.Decoration , SectionDecoration.GetComponent<IShopSectionViewPresenter>()},
                {ShopSection.Manager, SectionManager.GetComponent<IShopSectionViewPresenter>()},
                {ShopSection.Rooms, SectionRooms.GetComponent<IShopSectionViewPresenter>()},
            };

            _controller = new ShopController(ShopViewPresenter, sectionControllers, sectionPresenters);
            
            // Registration happens only after the controller is constructed with both maps.
            var serviceLocator = Singleton<ServiceLocator>.Instance;
            serviceLocator.RegisterService(_controller);
        }
    }
}
