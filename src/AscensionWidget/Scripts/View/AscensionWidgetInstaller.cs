/*
 * Creates the ascension widget controller from the serialized view presenter after the base
 * installer has run.
 */
using UnityEngine;

namespace AscensionWidget
{
    public class AscensionWidgetInstaller : MVC.Installer<AscensionWidgetController>
    {
        [SerializeField]
        private AscensionWidgetViewPresenter ViewPresenter;

        protected override void Install()
        {
            base.Install();

            _controller = new AscensionWidgetController(ViewPresenter);
        }
    }
}
