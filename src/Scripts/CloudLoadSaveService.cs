/*
 * Holds the player's cloud save data and a registry of reusable request objects, and writes saves
 * to a local file and to the server. InstantiateRequests creates the PlayerCloudData that every
 * save path reads, so it must run before any save. Init starts the autosave loop, which writes
 * locally every interval and to the cloud once every CloudSaveEverySave autosaves. PersistToServer
 * saves on demand and restarts that loop, and every save path skips saving while the level is 1 or
 * less.
 */
using System;
using System.Collections.Generic;
using Cloud;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using MEC;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using WanzyeeStudio.Json;

namespace Cloud
{
    public class CloudLoadSaveService : ICloudLoadSaveService, IInitializable, IDestroyable, IService
    {
        private PlayerCloudData _playerCloudData;
        private readonly List<IRequest> _requests;
        private readonly JsonSerializerSettings _jsonSerializerSettings;
        private CoroutineHandle _autosaveCoroutine;

        private int _autosaveCounter;

        public CloudLoadSaveService()
        {
            _requests = new List<IRequest>();
            // Type names are written only where the runtime type differs from the declared one,
            // nulls and default values are left out of saves, and Color values go through
            // ColorConverter.
            _jsonSerializerSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                NullValueHandling = NullValueHandling.Ignore,
                DefaultValueHandling = DefaultValueHandling.Ignore
            };
            _jsonSerializerSettings.Converters.Add(new ColorConverter());
        }

        public string UserID => global::GameSparks.Core.GS.Instance.GSPlatform.UserId;

        public void Init()
        {
            RunAutosave();
        }

        public void Destroy()
        {
            Timing.KillCoroutines(_autosaveCoroutine);
        }

        public void InstantiateRequests()
        {
            _playerCloudData = new PlayerCloudData(this, _jsonSerializerSettings);

            AddRequest(new GetAccountDetailsRequest());
            AddRequest(new GetCompetitionsRequest());
            AddRequest(new GetServerTimeRequest());
            AddRequest(new DeviceAuthRequest());
            AddRequest(new FacebookAuthenticationRequest());
            AddRequest(new UserPasswordAuthRequest());
            AddRequest(new UserRegRequest());
            AddRequest(new VersionCheckRequest());
            AddRequest(new HasSaveGameRequest());
        }

        public PlayerCloudData GetPlayerData()
        {
            return _playerCloudData;
        }

        /// <summary>
        /// Returns the first registered request whose type is T or derives from it, or default(T)
        /// when none matches; when several match, the earliest added wins.
        /// </summary>
        public T GetRequest<T>() where T : IRequest
        {
            var type = typeof(T);
            for (var i = 0; i < _requests.Count; i++)
            {
                if (type.IsAssignableFrom(_requests[i].GetType()))
                {
                    return (T) _requests[i];
                }
            }

            return default(T);
        }

        public void LocalPersist()
        {
            // Any placement in progress is force-cancelled before the local save is written.
            CancelPlace();
            if (_playerCloudData.SaveGame.Level.Value <= 1)
            {
                Debug.LogWarning("Invalid save game data! Level below 2.");
                return;
            }
            _playerCloudData.SaveToFile();
        }

        public IObservable<Unit> PersistToServer(bool important = false)
        {
            if (_playerCloudData.SaveGame.Level.Value <= 1)
            {
                Debug.LogWarning("Invalid save game data! Level below 2.");
                return Observable.ReturnUnit();
            }
            // The autosave timer is stopped and only restarted once the local write finishes, so
            // no autosave fires during this save and the next interval counts from it.
            Timing.KillCoroutines(_autosaveCoroutine);
            return _playerCloudData.SaveToFileOnThread().ObserveOnMainThread().SelectMany(_ =>
            {
                // The cloud save starts before RunAutosave, which also resets the counter, so the
                // next cloud autosave is a full CloudSaveEverySave cycles away.
                IObservable<Unit> save = _playerCloudData.Save(important);
                RunAutosave();
                return save;
            });
        }

        private void RunAutosave()
        {
            Timing.KillCoroutines(_autosaveCoroutine);
            _autosaveCoroutine = Timing.RunCoroutine(DoAutosave());
            _autosaveCounter = 0;
        }

        private IEnumerator<float> DoAutosave()
        {
            var timeController = ServiceLocator.Instance.GetService<ITimeController>();
            var buildSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<BuildSettings>();

            while (true)
            {
                yield return Timing.WaitForSeconds(buildSettings.AutosaveEveryInSeconds);
                // Waits out any pause without restarting the interval, so the save runs on the
                // first unpaused frame.
                while (timeController.IsPaused)
                {
                    yield return Timing.WaitForOneFrame;
                }

                Debug.Log("Autosave triggered");
                _autosaveCounter++;
                
                if (_playerCloudData.SaveGame.Level.Value <= 1)
                {
                    Debug.LogWarning("Invalid save game data! Level below 2.");
                    continue;
                }
                
                // With CloudSaveEverySave at 3, autosaves one and two write only locally, and the
                // third also sends to the cloud and resets the counter; skipped autosaves still
                // advance it.
                _playerCloudData.SaveToFileOnThread().Take(1).Subscribe(_ =>
                {
                    //local save
                    if (_autosaveCounter < buildSettings.CloudSaveEverySave)
                        return;
                    _autosaveCounter = 0;

                    //cloud save
                    _playerCloudData.Save().Take(1).Subscribe(__ =>
                    {
                        Debug.Log("Autosaved to cloud");
                    });
                });
            }
        }

        public void AddRequest(IRequest request)
        {
            _requests.Add(request);
        }

        private void CancelPlace()
        {
            var entityPlacer = ServiceLocator.Instance.GetService<IEntityPlacerService>();
            entityPlacer.ForceCancelPlacement();
        }
    }
}
