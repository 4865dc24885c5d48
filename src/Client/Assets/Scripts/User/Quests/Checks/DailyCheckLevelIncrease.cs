/*
 * Becomes true once the player level rises above the level read when OnCheckChanged runs, starting
 * from false; e.g. start 4, level 5 gives true.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName="Quests/Check/DailyCheckLevelIncrease")]
    class DailyCheckLevelIncrease : QuestCheck {
        public override IObservable<bool> OnCheckChanged(string id) {
            var levelService = ServiceLocator.Instance.GetService<LevelXP>();

            int startLevel = levelService.Level.Value;

            return
                levelService.Level
                .Select(l => l > startLevel)
                .StartWith(false);
        }
    }
}
