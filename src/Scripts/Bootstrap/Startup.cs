/*
 * Runs the boot scene. It registers core services, logs in, checks the app version, picks a save
 * game and loads the gym scene, writing progress or errors to a status text. Each stage is a
 * one-shot request subscription whose callback starts the next stage. The order is login, version
 * check, save lookup, a layout fallback, server time, competitions, version upgrade and scene
 * load. A failed login or an outdated version stops the chain with a message.
 */
using System;
using Cloud;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Startup : MonoBehaviour
{
    [SerializeField] private Text StatusText;

    private CloudLoadSaveService _cloudSaveService;
    private PlayerCloudData _playerCloudData;

    private void Awake()
    {
        ServiceLocator servLocator = Singleton<ServiceLocator>.Instance;
        servLocator.RegisterService(new MVC.UnityService());
        _cloudSaveService = new CloudLoadSaveService();
        servLocator.RegisterService(_cloudSaveService);
        servLocator.RegisterService(new SettingsService());
        _cloudSaveService.InstantiateRequests();
        _playerCloudData = _cloudSaveService.GetPlayerData();
    }

    private void Start()
    {
        StatusText.text = "Logging in...";
        // A Facebook flag of 1 or a stored username counts as an account login. With a known user
        // ID as well, the device login is skipped.
        bool loggedInWithAccount = PlayerPrefs.GetInt("FacebookLogged") == 1 || PlayerPrefs.HasKey("Username");
        if (loggedInWithAccount && !string.IsNullOrEmpty(_cloudSaveService.UserID))
        {
            CheckVersion();
            return;
        }

        var deviceAuthRequest = _cloudSaveService.GetRequest<DeviceAuthRequest>();
        // Take(1) runs each callback once, and AddTo(this) ends the subscription if this object is
        // destroyed first.
        deviceAuthRequest.Execute().Take(1).Subscribe(_ =>
        {
            if (!deviceAuthRequest.Success)
            {
                StatusText.text = "Could not login! " + deviceAuthRequest.Error;
                return;
            }

            CheckVersion();
        }).AddTo(this);
    }

    private void CheckVersion()
    {
        var versionCheckRequest = _cloudSaveService.GetRequest<VersionCheckRequest>();
        versionCheckRequest.Execute(AppVersionHelper.GetAppVersion(), AppVersionHelper.GetVersionCode()).Take(1).Subscribe(_ =>
        {
            if (!versionCheckRequest.VersionIsOK)
            {
                StatusText.text = "A new version of the game is available. Please update to continue.";
                return;
            }

            StatusText.text = "Loading...";
            FindSaveGame();
        }).AddTo(this);
    }

    // the local save (if its hash is valid) or the cloud save, whichever is newer
    private void FindSaveGame()
    {
        // With no save file the local result is simply false; otherwise it is whatever
        // LoadFromFile reports for the file.
        IObservable<bool> localSave = _playerCloudData.HasSaveFile() ? _playerCloudData.LoadFromFile() : Observable.Return(false);
        localSave.Take(1).Subscribe(localValid =>
        {
            if (localValid)
            {
                _playerCloudData.Deserialize();
            }

            var hasSaveGameRequest = _cloudSaveService.GetRequest<HasSaveGameRequest>();
            hasSaveGameRequest.Execute().Take(1).Subscribe(_ =>
            {
                bool hasCloudSave = hasSaveGameRequest.HasNewSave || hasSaveGameRequest.HasSave;
                // && binds tighter than ||. The local path is taken when no cloud save exists, or
                // when the local save is valid and its ServerTime is at least the cloud timestamp.
                // For example, cloud 100 with local 120 starts locally, while cloud 130 loads from
                // the cloud. With no cloud save and no valid local save, the game starts as not
                // loaded.
                if (!hasCloudSave || localValid && hasSaveGameRequest.SaveTimeStamp <= _playerCloudData.SaveGame.ServerTime)
                {
                    StartGame(localValid);
                    return;
                }

                // A new upload is used over the regular cloud save, and either way the game starts
                // as loaded.
                IObservable<Unit> cloudLoad = hasSaveGameRequest.HasNewSave
                    ? _playerCloudData.LoadNew(hasSaveGameRequest.UploadID)
                    : _playerCloudData.Load();
                cloudLoad.Take(1).Subscribe(__ => StartGame(true)).AddTo(this);
            }).AddTo(this);
        }).AddTo(this);
    }

    private void StartGame(bool saveLoaded)
    {
        // With no layout, the first floor of the Gym level is stored and StartGame calls itself
        // again, which now passes this check.
        if (_playerCloudData.SaveGame.LayoutData == null)
        {
            RoomData.LoadLevel("Gym").Take(1).Subscribe(room =>
            {
                _playerCloudData.SaveGame.LayoutData = room.Floors[0];
                StartGame(saveLoaded);
            }).AddTo(this);
            return;
        }

        var serverTimeRequest = _cloudSaveService.GetRequest<GetServerTimeRequest>();
        serverTimeRequest.Execute().Take(1).Subscribe(_ =>
        {
            if (saveLoaded)
            {
                // Time since the save is worked out only for a loaded save, and before the save's
                // ServerTime is set to the fetched time.
                _playerCloudData.CalculateSecondsPassedSinceSave(serverTimeRequest.ServerTime);
            }

            _playerCloudData.SaveGame.ServerTime = serverTimeRequest.ServerTime;
            // Competitions are fetched for the player's level, then the version upgrade runs, and
            // the _Gym scene loads only after both.
            _cloudSaveService.GetRequest<GetCompetitionsRequest>().Execute(_playerCloudData.SaveGame.Level.Value).Take(1)
                .SelectMany(__ => new VersionUpgradeService().Upgrade()).Take(1).Subscribe(__ => SceneManager.LoadScene("_Gym")).AddTo(this);
        }).AddTo(this);
    }
}
