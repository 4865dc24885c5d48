/*
 * Scene-side setup that builds a HardCurrencyController from the presenter assigned in the
 * inspector.
 */
using UnityEngine;
using MVC;
using CurrencyWidget;

namespace CurrencyWidget
{
    internal class HardCurrencyInstaller: Installer<HardCurrencyController>
    {
        [SerializeField] private CurrencyViewPresenter ViewPresenter;

        protected override void Install()
        {
            // The controller is assigned before base.Install runs, so the base step already sees
            // it.
            _controller = new HardCurrencyController(ViewPresenter);
            base.Install();
        }
    }
}
