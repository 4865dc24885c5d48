/*
 * A confirmation popup. The controller shows a title, content and a purchase action; the view
 * exposes show, text, and accept or decline clicks.
 */
using System;
using UniRx;

public interface IConfirmationDialogBoxController : IService
{
    void ShowPopup(string title, string content, Action purchaseAction);
}

public interface IConfirmationDialogBoxViewPresenter : MVC.IBaseViewPresenter
{
    void Show(bool shouldShow);
    void SetText(string title, string content);
    IObservable<Unit> OnAcceptClicked();
    IObservable<Unit> OnDeclineClicked();
}
