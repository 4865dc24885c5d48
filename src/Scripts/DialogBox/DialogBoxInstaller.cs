/*
 * Builds the dialog box controller from the serialized view presenter and registers it with the
 * service locator during Install. It unregisters the controller when this component is destroyed.
 */
using MVC;
using UniRx;
using UnityEngine;

namespace DialogBox
{
    public class DialogBoxInstaller : Installer<DialogBoxController>
    {
        [SerializeField]
        private DialogBoxViewPresenter DialogBoxViewPresenter;

        protected override void Install()
        {
            base.Install();
            _controller = new DialogBoxController(DialogBoxViewPresenter);
            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
        }

        void OnDestroy ()
        {
            Singleton<ServiceLocator>.Instance.UnregisterService(_controller);
        }

    }
}
