/*
 * Dialog container view. It shows or hides either immediately or not, sets a title, and
 * instantiates either rewards content or a message box inside. Close-button clicks and closing are
 * reported as separate streams.
 */
using System;
using UniRx;

namespace DialogBox
{
    public interface IDialogBoxViewPresenter : MVC.IBaseViewPresenter
    {
        void ShowHideImmediately(bool show);
        void ShowHide(bool show);
        void SetTitle(string text);

        IRewardsContentViewPresenter InstantiateRewardsContentView();
        IMessageBoxViewPresenter InstantiateMessageBoxViewPresenter();

        IObservable<Unit> OnCloseButtonClicked();
        IObservable<Unit> OnClose();
    }
}
