/*
 * Window view for account login. It opens or closes and exposes getters for the display name and
 * for register and login credentials. It reports login, register, Facebook and options clicks, and
 * toggles the info and login panels, a Facebook icon and a warning.
 */
using System;
using UniRx;

namespace AccountLoginWidget
{
    public interface IAccountLoginWidgetViewPresenter : MVC.IBaseWindowViewPresenter
    {
        void Open(bool shouldOpen);
        IObservable<Unit> OnFacebookLoginButtonClicked();

        string GetDisplayName();
        string GetRegisterUserName();
        string GetRegisterPassword();
        string GetLoginUserName();
        string GetLoginPassword();

        IObservable<Unit> OnLoginButtonClicked();
        IObservable<Unit> OnRegisterButtonClicked();

        void ShowHideInfoPanel(bool show);
        void ShowHideLoginPanel(bool show);
        IObservable<Unit> OnLoginOptionsButtonClicked();

        void SetDisplayName(string displayName);
        void SetFacebookLoggedIconVisible(bool visible);
        void SetWarningVisible(bool visible);
    }
}
