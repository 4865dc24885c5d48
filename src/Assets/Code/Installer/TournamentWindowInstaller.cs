/*
 * Builds the tournament window controller from the serialized view presenter and a new model
 * repository after base installation, then registers it with the service locator.
 */
using MVC;
using UnityEngine;

namespace TournamentWindow
{
	internal class TournamentWindowInstaller : Installer<TournamentWindowController>
	{
	
		[SerializeField] TournamentWindowViewPresenter TournamentWindowViewPresenter;

		protected override void Install()
		{
			base.Install();

			_controller = new TournamentWindowController(TournamentWindowViewPresenter, new ModelRepository());
			Singleton<ServiceLocator>.Instance.RegisterService(_controller);	
		}
	}
}
