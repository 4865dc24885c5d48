/*
 * Wires up entity selection. During Install it hands the equipment, furniture and decoration view
 * presenters to a single EntitySelectionController. It then registers that controller with the
 * service locator so other code can look it up.
 */
using MVC;
using UnityEngine;

namespace EntitySelection
{
    public class EntitySelectionInstaller : Installer<EntitySelectionController>
    {
        [SerializeField]
        private EquipmentViewPresenter EquipmentViewPresenter;

        [SerializeField]
        private FurnitureViewPresenter FurnitureViewPresenter;

        [SerializeField]
        private DecorationViewPresenter DecorationViewPresenter;

        protected override void Install()
        {
            base.Install();
            _controller = new EntitySelectionController(EquipmentViewPresenter, FurnitureViewPresenter, DecorationViewPresenter);
            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
        }
    }
}
