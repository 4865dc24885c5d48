/*
 * Creates the hard currency shop controller from its inspector-assigned presenter and makes it
 * available through the ServiceLocator.
 */
using MVC;
using UnityEngine;

namespace HardCurrencyShop
{
    public class HardCurrencyShopInstaller : Installer<HardCurrencyShopController>
    {
        [SerializeField] private HardCurrencyShopViewPresenter HardCurrencyShopViewPresenter;

        protected override void Install()
        {
            // Here base.Install is called before the controller is built, the reverse of
            // HardCurrencyInstaller's order.
            base.Install();
            _controller = new HardCurrencyShopController(HardCurrencyShopViewPresenter);
            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
        }
    }
}
