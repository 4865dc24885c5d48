/*
 * Builds the headhunter controller from its main and free contract presenters and registers it
 * with the ServiceLocator.
 */
using UnityEngine;
using MVC;

namespace HeadhunterWidget
{
    public class HeadhunterInstaller: Installer<HeadhunterController>
    {
        [SerializeField] private HeadhunterViewPresenter HeadhunterViewPresenter;
        [SerializeField] private FreeContractViewPresenter FreeContractViewPresenter;

        protected override void Install()
        {
            // Here base.Install runs before the controller exists.
            base.Install();
            _controller = new HeadhunterController(HeadhunterViewPresenter,FreeContractViewPresenter);
            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
        }
    }
}
