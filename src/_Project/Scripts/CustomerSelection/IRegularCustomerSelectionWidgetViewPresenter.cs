/*
 * View contract for the regular customer widget, with open and close calls and a Unit stream of
 * close events.
 */
namespace RegularCustomerSelectionWidget
{
    public interface IRegularCustomerSelectionWidgetViewPresenter : MVC.IBaseViewPresenter
    {
        void Open();
        void Close();
        System.IObservable<UniRx.Unit> OnClose();
    }
}
