/*
 * Drives the account login window: it registers an open flag with the window service, switches the
 * view between its info and login panels, and handles the Facebook, username and registration
 * buttons. Each of those three buttons first calls PersistToServer(false) and only then runs its
 * authentication or registration request. On success it writes the login kind to PlayerPrefs and
 * then either closes the window or reloads the startup scene. A guest flag, derived from the
 * account details request, decides whether a successful registration just closes the window or
 * goes on to log in.
 */
using Cloud;
using DialogBox;
using System;
using UniRx;
using UnityEngine;

namespace AccountLoginWidget
{
    public class AccountLoginWidgetController
    {
        private readonly IAnalyticsService _analytics;
        private readonly IAccountLoginWidgetViewPresenter _viewPresenter;
        /// <summary>
        /// Fetched before the button handlers that use it are subscribed, and shared by every
        /// request path below.
        /// </summary>
        private readonly ICloudLoadSaveService _cloudService;

        public AccountLoginWidgetController(IAccountLoginWidgetViewPresenter viewPresenter)
        {
            _analytics = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
            _viewPresenter = viewPresenter;
            // Assigned through the property, so it already calls the view presenter; it must stay
            // after _viewPresenter is set.
            IsGuest = false;
          
            IsOpen = new ReactiveProperty<bool>();

            IWindowService windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();
            windowService.Register(WindowType.AccountLogin, IsOpen);
            // Every emission, open or close, resets the view to the info panel, so reopening never
            // shows the login panel left from last time; a UniRx ReactiveProperty also pushes its
            // current value on subscribe, so this runs once at once with false.
            IsOpen.Subscribe(open =>
            {
                _viewPresenter.Open(open);
                _viewPresenter.ShowHideInfoPanel(true);
                _viewPresenter.ShowHideLoginPanel(false);
            })
            .AddTo(_viewPresenter);

            _viewPresenter.OnCloseButtonClicked()
                .Subscribe(_ => IsOpen.Value = false)
                    .AddTo(_viewPresenter);

            // Swaps the info panel for the login panel without touching IsOpen.
            _viewPresenter.OnLoginOptionsButtonClicked()
                .Subscribe(_ =>
                {
                    _viewPresenter.ShowHideInfoPanel(false);
                    _viewPresenter.ShowHideLoginPanel(true);                    
                })
                .AddTo(_viewPresenter);

            // The icon stays hidden until the account details request at the end of the
            // constructor reports an external ID.
            _viewPresenter.SetFacebookLoggedIconVisible(false);
            _cloudService = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>();
            // One request object is fetched here and reused for every click; its Success, Error,
            // IsNewPlayer and DisplayName are read only after Execute emits.
            var fbRequest = _cloudService.GetRequest<FacebookAuthenticationRequest>();
            // ThrottleFirst passes a click and drops further clicks for two seconds: clicks at 0
            // s, 1 s and 2.5 s let through 0 s and 2.5 s.
            _viewPresenter.OnFacebookLoginButtonClicked()
                .ThrottleFirst(TimeSpan.FromSeconds(2))
                .Subscribe(_ => 
                    {                       
                         // Authentication starts only after the save stream emits, and Take(1)
                         // lets only its first emission through.
                         _cloudService.PersistToServer(false)
                         .Take(1)
                         .Subscribe(___ => 
                         {
                            fbRequest.Execute()
                                .Take(1)
                                .Subscribe(__ =>
                                {
                                    // On failure the error dialog is shown and PlayerPrefs are
                                    // left as they were.
                                    if (fbRequest.Success == false)
                                    {
                                        var dialog = Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>();
                                        dialog.ShowMessageBox("Error login with Facebook".ToUpper(), fbRequest.Error);
                                        return;
                                    }
                                    // Marks the login kind as Facebook and removes any stored
                                    // username, so the two records are not both set; Save writes
                                    // them at once.
                                    PlayerPrefs.SetInt("FacebookLogged", 1);
                                    PlayerPrefs.DeleteKey("Username");
                                    PlayerPrefs.Save();
                                    // A new player stays in the scene with the window closed and
                                    // the guest flag cleared; an existing player reloads the
                                    // startup scene.
                                    if (fbRequest.IsNewPlayer)
                                    {
                                        _viewPresenter.SetDisplayName(fbRequest.DisplayName);
                                        _analytics.TrackPlayerRegistered("facebook");
                                        IsOpen.Value = false;
                                        IsGuest = false;
                                    }
                                    else SceneHelper.LoadStartup();
                                });
                         });
                    })
            .AddTo(_viewPresenter);

            _viewPresenter.OnLoginButtonClicked()
                .ThrottleFirst(TimeSpan.FromSeconds(2))
                .Subscribe(_ =>
                {
                    // Same order as the Facebook path: save first, then read the input fields and
                    // log in.
                    _cloudService.PersistToServer(false)
                        .Take(1)
                        .Subscribe(___ =>
                        {
                            // The fields are read only after the save emits, so they hold whatever
                            // is in the inputs at that moment.
                            string username = _viewPresenter.GetLoginUserName();
                            string password = _viewPresenter.GetLoginPassword();
                            LoginWithUsernameAndPassword(username, password);
                        });
                })
                .AddTo(_viewPresenter);

            _viewPresenter.OnRegisterButtonClicked()
                .ThrottleFirst(TimeSpan.FromSeconds(2))
                .Subscribe(_ => 
                {
                    _cloudService.PersistToServer(false)
                        .Take(1)
                        .Subscribe(____ => 
                        {
                            string displayName = _viewPresenter.GetDisplayName();
                            string username = _viewPresenter.GetRegisterUserName();
                            string password = _viewPresenter.GetRegisterPassword();
                            // Unlike the Facebook request, a new request object is fetched for
                            // each registration.
                            var userRegRequest = _cloudService.GetRequest<UserRegRequest>();
                            userRegRequest.Execute(displayName, username, password)
                                .Take(1)
                                .Subscribe(__ =>
                                {
                                    // Resolved before the success check because both the error
                                    // branch and the guest branch use it.
                                    var dialog = Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>();
                                    if (userRegRequest.Success == false)
                                    {
                                        dialog.ShowMessageBox("registration error".ToUpper(), userRegRequest.Error);
                                        return;
                                    }
                                    _analytics.TrackPlayerRegistered("username");
                                    // Records a username login, which is the opposite of the
                                    // Facebook branch: the flag goes to 0 and the username is
                                    // kept.
                                    PlayerPrefs.SetInt("FacebookLogged", 0);
                                    PlayerPrefs.SetString("Username", username);
                                    PlayerPrefs.Save();
                                    // A guest stays in the scene: the window closes, the warning
                                    // is cleared and a success dialog appears. Anyone else is
                                    // logged in with the new credentials, and that reloads the
                                    // startup scene on success.
                                    if (IsGuest)
                                    {
                                        _viewPresenter.SetDisplayName(displayName);
                                        IsOpen.Value = false;
                                        IsGuest = false;
                                        dialog.ShowMessageBox("registration success".ToUpper(), "Successfully registered account");
                                    }
                                    else LoginWithUsernameAndPassword(username, password);
                                });
                        });
                })
                .AddTo(_viewPresenter);
            // Runs once at construction, with no throttle or Take(1), so every emission refreshes
            // the icon, the name and the guest flag.
            var accountDetailsRequest = _cloudService.GetRequest<GetAccountDetailsRequest>();
            accountDetailsRequest.Execute()
                .Subscribe(_ =>
                {
                    _viewPresenter.SetFacebookLoggedIconVisible(accountDetailsRequest.HasFBExternalID);
                    _viewPresenter.SetDisplayName(accountDetailsRequest.DisplayName);
                    // Empty or null name means not a guest; otherwise a case-insensitive substring
                    // test, so "MyGuest42" gives true and "Player" gives false.
                    if (string.IsNullOrEmpty(accountDetailsRequest.DisplayName))
                    {
                        IsGuest = false;
                    }
                    else
                    {
                        IsGuest = accountDetailsRequest.DisplayName.ToLower().Contains("guest");
                    }
                })
                .AddTo(_viewPresenter);
        }
        
        /// <summary>
        /// Shared by the login button and by registration when the player is not a guest; success
        /// stores the username login kind and reloads the startup scene, failure only shows a
        /// dialog.
        /// </summary>
        private void LoginWithUsernameAndPassword(string username, string password)
        {
            var loginReq = _cloudService.GetRequest<UserPasswordAuthRequest>();
            loginReq.Execute(username, password)
                .Take(1)
                .Subscribe(__ =>
                {
                    if (loginReq.Success == false)
                    {
                        var dialog = Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>();
                        dialog.ShowMessageBox("Error login".ToUpper(), loginReq.Error);
                        return;
                    }
                    PlayerPrefs.SetInt("FacebookLogged", 0);
                    PlayerPrefs.SetString("Username", username);
                    PlayerPrefs.Save();
                    SceneHelper.LoadStartup();
                });
        }

        /// <summary>
        /// Registered with the window service; it is also set to false by the close button and by
        /// the successful Facebook and guest-registration paths.
        /// </summary>
        public ReactiveProperty<bool> IsOpen { get; private set; }
        private bool _isGuest;
        /// <summary>
        /// Every assignment, even one to the same value, updates the warning's visibility and
        /// writes a log line.
        /// </summary>
        private bool IsGuest
        {
            get => _isGuest;
            set
            {
                _isGuest = value;
                _viewPresenter.SetWarningVisible(_isGuest);
                Debug.Log("isGuest " + _isGuest);
            }
        }
    }
}
