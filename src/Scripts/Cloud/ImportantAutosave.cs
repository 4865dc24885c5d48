/*
 * Pushes the save to the server each time the player's level rises above a threshold, which is the
 * larger of the level at Init and the configured minimum. The subscription is held in a disposable
 * set, and Destroy releases it.
 */
using System;
using Cloud;
using UniRx;
using UnityEngine;

namespace Cloud
{
    public class ImportantAutosave : IImportantAutosave
    {
        private readonly CompositeDisposable _disposables = new CompositeDisposable();

        public void Init()
        {
            var cloudLoadSaveService = ServiceLocator.Instance.GetService<ICloudLoadSaveService>();
            var buildSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<BuildSettings>();
            var level = cloudLoadSaveService.GetPlayerData().SaveGame.Level;
            // The level already reached at Init never triggers a save. For example, level 5 with a
            // setting of 3 gives 5, so the first push happens when the level becomes 6.
            int afterLevel = Math.Max(level.Value, buildSettings.ImportantAutosaveAfterLevel);

            level.Where(l => l > afterLevel)
                .Subscribe(_ => cloudLoadSaveService.PersistToServer(true).Take(1).Subscribe())
                .AddTo(_disposables);
        }

        public void Destroy()
        {
            _disposables.Dispose();
        }
    }
}
