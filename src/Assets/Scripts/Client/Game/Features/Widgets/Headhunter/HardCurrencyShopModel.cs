/*
 * Fetches the hard-currency products from the in-app purchase service on every call.
 */
using MVC;
using UniRx;

public class HardCurrencyShopModel : IHardCurrencyShopModel
{
    public HardCurrencyItem[] GetHCItems()
    {
        return Singleton<ServiceLocator>.Instance.GetService<IInAppPurchaseService>().GetProducts();
    }
}
