/*
 * Exposes tutorial progress from the player's cloud save and an in-memory bubble flag as reactive
 * properties, both set up by Init.
 */
using System;
using Cloud;
using UniRx;

namespace Tutorial {
    public class TutorialProgressService : ITutorialProgressService {
        public void Init() {
            // initialize tutorial state here
            _playerCloudData = ServiceLocator.Instance.GetService<ICloudLoadSaveService>().GetPlayerData();
            
            WantFurnitureBubbleAppeared = new ReactiveProperty<bool>();
        }

        /// <summary>
        /// Throws before Init runs, because the cloud data field is still null.
        /// </summary>
        public ReactiveProperty<int> Progress => _playerCloudData.SaveGame.TutorialProgress;

        public ReactiveProperty<bool> WantFurnitureBubbleAppeared { get; private set; }

        private PlayerCloudData _playerCloudData;
    }
}
