/*
 * Builds the widget's controller from the view presenters set in the inspector and the XP level
 * widget's controller. It then registers that controller with the service locator so other code
 * can look it up.
 */
using MVC;
using UnityEngine;

namespace RegularCustomerSelectionWidget
{
    class RegularCustomerSelectionWidgetInstaller : Installer<RegularCustomerSelectionWidgetController>
    {
        [SerializeField]
        private RegularCustomerSelectionWidgetViewPresenter RegularCustomerSelectionWidgetViewPresenter;

        [SerializeField]
        private InfoPanelViewPresenter InfoPanelViewPresenter;

        [SerializeField]
        private BaseInfoViewPresenter StatsPanelViewPresenter;

        [SerializeField]
        private QueueViewPresenter QueueViewPresenter;

        /// <summary>
        /// Only this installer's controller is passed on, so the nested XP widget must be able to
        /// produce it by the time Install runs.
        /// </summary>
        [SerializeField]
        private XPLevelWidget.XPLevelWidgetInstaller XPLevelWidgetInstaller;

        protected override void Install()
        {
            base.Install();

            _controller = new RegularCustomerSelectionWidgetController(
                RegularCustomerSelectionWidgetViewPresenter,
                InfoPanelViewPresenter,
                StatsPanelViewPresenter,
                QueueViewPresenter,
                XPLevelWidgetInstaller.GetController());

            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
        }
    }
}
