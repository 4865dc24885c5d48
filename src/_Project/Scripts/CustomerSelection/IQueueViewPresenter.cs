namespace RegularCustomerSelectionWidget
{
    public interface IQueueViewPresenter : MVC.IBaseViewPresenter
    {
        ICommandViewPresenter GetCommandViewPresenterAt(int index);
        void Open();
        void Close();
    }
}
