/*
 * Message body view that sets the description text.
 */
namespace DialogBox
{
    public interface IMessageBoxViewPresenter : MVC.IBaseViewPresenter
    {
        void SetDescription(string text);
    }
}
