/*
 * View contract for a queue of command views, read by index up to Count, that opens and closes.
 */
namespace RegularCustomerSelectionWidget
{
    public interface IQueueViewPresenter : MVC.IBaseViewPresenter
    {
        int Count { get; }
        ICommandViewPresenter GetCommandViewPresenterAt(int index);
        void Open();
        void Close();
    }
}
