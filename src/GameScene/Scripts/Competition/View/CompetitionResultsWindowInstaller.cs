/*
 * Builds the competition results window controller after the base installer runs, then registers
 * it with the global service locator so other code can look it up.
 */
using UnityEngine;

namespace CompetitionResultsWindow
{
    public class CompetitionResultsWindowInstaller : MVC.Installer<CompetitionResultsWindowController>
    {
        [SerializeField]
        private CompetitionResultsWindowViewPresenter CompetitionResultsWindowViewPresenter;

        protected override void Install()
        {
            base.Install();

            _controller = new CompetitionResultsWindowController(this.CompetitionResultsWindowViewPresenter);

            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
        }
    }
}
