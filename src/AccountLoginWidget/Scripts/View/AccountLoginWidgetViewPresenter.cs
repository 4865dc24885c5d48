/*
 * View for the account login widget. It exposes button clicks as UniRx streams and returns what is
 * in the login and register input fields when asked. It also shows or hides the root, the info
 * panel, the login panel, the Facebook icon and the warning objects. A controller subscribes to
 * the click streams and reads the field text when a click arrives, so the view keeps no state of
 * its own.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace AccountLoginWidget
{
    public class AccountLoginWidgetViewPresenter : MVC.BaseWindowViewPresenter, IAccountLoginWidgetViewPresenter
    {
        [SerializeField]
        private GameObject Base;

        [SerializeField]
        private GameObject InfoPanel;

        [SerializeField]
        private GameObject LoginPanel;

        [SerializeField]
        private InputField DisplayNameLogin;

        [SerializeField]
        private InputField UserNameLogin;

        [SerializeField]
        private InputField PasswordLogin;

        [SerializeField]
        private InputField UserNameRegister;

        [SerializeField]
        private InputField PasswordRegister;

        [SerializeField]
        private Button LoginButton;

        [SerializeField]
        private Button RegisterButton;

        [SerializeField]
        private Button FacebookLoginButton;

        [SerializeField]
        private Button LoginOptionsButton;

        [SerializeField]
        private Text DisplayNameText;

        [SerializeField]
        private GameObject LoggedWithFacebookIcon;

        [SerializeField]
        private GameObject Warning;

        /// <summary>
        /// Turns the whole widget on or off through its root object; the panels inside keep their
        /// own active state.
        /// </summary>
        public void Open(bool shouldOpen)
        {
            Base.SetActive(shouldOpen);
        }

        public IObservable<Unit> OnFacebookLoginButtonClicked()
        {
            return FacebookLoginButton.OnClickAsObservable();
        }

        /// <summary>
        /// Reads the display name typed in the login panel, not the one shown through
        /// SetDisplayName.
        /// </summary>
        public string GetDisplayName()
        {
            return DisplayNameLogin.text;
        }

        public string GetRegisterUserName()
        {
            return UserNameRegister.text;
        }

        public string GetRegisterPassword()
        {
            return PasswordRegister.text;
        }
        /// <summary>
        /// Each getter returns the field's text at the moment it is called, so reading it inside a
        /// click handler gets what the user typed before clicking.
        /// </summary>
        public string GetLoginUserName()
        {
            return UserNameLogin.text;
        }

        public string GetLoginPassword()
        {
            return PasswordLogin.text;
        }

        public IObservable<Unit> OnLoginButtonClicked()
        {
            return LoginButton.OnClickAsObservable();
        }

        public IObservable<Unit> OnRegisterButtonClicked()
        {
            return RegisterButton.OnClickAsObservable();
        }

        /// <summary>
        /// The info panel and the login panel are toggled separately; showing one does not hide the
        /// other.
        /// </summary>
        public void ShowHideInfoPanel(bool show)
        {
            InfoPanel.SetActive(show);
        }

        public void ShowHideLoginPanel(bool show)
        {
            LoginPanel.SetActive(show);
        }

        public IObservable<Unit> OnLoginOptionsButtonClicked()
        {
            return LoginOptionsButton.OnClickAsObservable();
        }

        public void SetDisplayName(string displayName)
        {
            DisplayNameText.text = displayName;
        }

        public void SetFacebookLoggedIconVisible(bool visible)
        {
            LoggedWithFacebookIcon.SetActive(visible);
        }

        public void SetWarningVisible(bool visible)
        {
            Warning.SetActive(visible);
        }
    }
}
