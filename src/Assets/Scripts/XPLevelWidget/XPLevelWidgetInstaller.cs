/*
 * Creates the XP level widget's controller around the view presenter assigned in the inspector,
 * after the base Installer setup runs. It then registers the controller with the global service
 * locator so other code can look it up.
 */
using MVC;
using UnityEngine;

namespace XPLevelWidget
{
    public class XPLevelWidgetInstaller : Installer<XPLevelWidgetController>
    {
        [SerializeField]
        private XPLevelWidgetViewPresenter ViewPresenter;

        protected override void Install()
        {
            base.Install();

            _controller = new XPLevelWidgetController(ViewPresenter);
            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
        }
    }
}
