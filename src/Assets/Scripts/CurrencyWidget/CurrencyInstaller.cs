/*
 * Creates the currency widget's controller from the serialized view presenter when the installer
 * runs.
 */
using MVC;
using UnityEngine;

namespace CurrencyWidget
{
    class CurrencyInstaller : Installer<CurrencyController> 
	{
		[SerializeField]
		CurrencyViewPresenter ViewPresenter;

		protected override void Install()
		{
			base.Install();
            _controller = new CurrencyController(ViewPresenter);
		}
	}
}
