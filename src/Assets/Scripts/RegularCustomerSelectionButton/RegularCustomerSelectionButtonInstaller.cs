/*
 * Wires the regular customer selection button. It runs the base install, then creates a model
 * whose lifetime is tied to this installer's object. It builds the controller over the scene view
 * and that model, and registers the controller with the service locator so other code can look it
 * up.
 */
using MVC;
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionButton
{
    public class RegularCustomerSelectionButtonInstaller : Installer<RegularCustomerSelectionButtonController>
    {
        [SerializeField] private RegularCustomerSelectionButtonViewPresenter ViewPresenter;

        protected override void Install()
        {
            base.Install();
            var model = new RegularCustomerSelectionButtonModel();
            model.AddTo(this);
            _controller = new RegularCustomerSelectionButtonController(ViewPresenter, model);
            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
        }
    }
}
