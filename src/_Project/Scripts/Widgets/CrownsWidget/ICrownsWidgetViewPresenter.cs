/*
 * Widget view showing crowns text and the customer stamina tier.
 */
namespace CrownsWidget
{
    public interface ICrownsWidgetViewPresenter : MVC.IBaseViewPresenter
    {
        void SetCrowns(string text);
        void SetTierCustomerStamina(Stamina stamina);
    }
}
