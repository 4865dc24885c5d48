/*
 * Keeps the crowns widget in step with two services. Each crowns value is formatted with
 * CurrencyFormatter and shown, and each customer tier change refreshes the stamina display. Both
 * subscriptions are added to the view presenter, so their disposal follows it.
 */
using System;
using UniRx;

namespace CrownsWidget
{
    public class CrownsWidgetController
    {
        public CrownsWidgetController(ICrownsWidgetViewPresenter viewPresenter)
        {
            ICrownsService crownsService = Singleton<ServiceLocator>.Instance.GetService<ICrownsService>();
            IAscensionService ascensionService = Singleton<ServiceLocator>.Instance.GetService<IAscensionService>();

            crownsService.Crowns.Subscribe((crowns) => {
                 viewPresenter.SetCrowns(CurrencyFormatter.CurrencyToString(crowns));
             }).AddTo(viewPresenter);

            ascensionService.CustomerTier.Subscribe((_) => {
                // The emitted tier value is ignored, and stamina is read for REGULAR_CUSTOMERS
                // every time.
                Stamina customerStamina = ascensionService.GetCustomerStamina(AscensionService.REGULAR_CUSTOMERS);
                viewPresenter.SetTierCustomerStamina(customerStamina);
            }).AddTo(viewPresenter);
        }
    }
}
