/*
 * Widget view showing the maximum customer count, passed as an int.
 */
namespace MaxCustomersWidget
{
    public interface IMaxCustomersWidgetViewPresenter : MVC.IBaseViewPresenter
    {
        void SetMaxCustomers(int maxCustomers);
    }
}
