/*
 * Creates the crowns widget controller from the serialized view presenter. The controller's
 * constructor subscribes to the crowns and ascension services, so creating it wires up the widget.
 */
using MVC;
using UniRx;
using UnityEngine;

namespace CrownsWidget
{
    public class CrownsWidgetInstaller : Installer<CrownsWidgetController>
    {
        [SerializeField]
        private CrownsWidgetViewPresenter ViewPresenter;

        protected override void Install()
        {
            base.Install();
            _controller = new CrownsWidgetController(ViewPresenter);
        }
    }
}
