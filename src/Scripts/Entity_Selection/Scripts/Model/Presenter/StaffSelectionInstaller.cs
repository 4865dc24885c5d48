/*
 * Builds the staff selection controller around the scene's staff view and registers it with the
 * service locator so other code can fetch it.
 */
using MVC;
using UnityEngine;

namespace EntitySelection
{
    public class StaffSelectionInstaller : Installer<StaffSelectionController>
    {
        [SerializeField] private StaffViewPresenter StaffViewPresenter;

        protected override void Install()
        {
            base.Install();

            _controller = new StaffSelectionController(this.StaffViewPresenter);
            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
        }
    }
}
