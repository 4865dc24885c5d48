/*
 * Builds the login widget controller from the scene's view presenter, and assigns it before the
 * base installer runs.
 */
using UnityEngine;

namespace AccountLoginWidget
{
    public class AccountLoginWidgetInstaller : MVC.Installer<AccountLoginWidgetController>
    {
        [SerializeField]
        private AccountLoginWidgetViewPresenter ViewPresenter;

        protected override void Install()
        {
            _controller = new AccountLoginWidgetController(ViewPresenter);
            base.Install();
        }
    }
}
