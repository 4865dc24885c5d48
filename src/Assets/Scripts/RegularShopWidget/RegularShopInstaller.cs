/*
 * Builds the regular shop controller from the serialized view presenter and a new model
 * repository, runs the base install, then registers the controller with the service locator.
 */
using MVC;
using UnityEngine;

namespace RegularShopWidget
{
	public class RegularShopInstaller : Installer<RegularShopController>
	{
		[SerializeField] private RegularShopViewPresenter RegularShopViewPresenter;

		protected override void Install()
		{
			_controller = new RegularShopController(RegularShopViewPresenter, new RegularShopModelRepository());
			base.Install();
			Singleton<ServiceLocator>.Instance.RegisterService(_controller);
		}
	}
}
