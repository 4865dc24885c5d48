/*
 * Starts false and emits true for each room-placed event from the room placer service; it never
 * emits false after the initial value.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName="Quests/Check/DailyCheckRoomPlaced")]
    class DailyCheckRoomPlaced : QuestCheck {
        public override IObservable<bool> OnCheckChanged(string id) {
            var roomPlacerService = ServiceLocator.Instance.GetService<IRoomPlacerService>();

            return
                roomPlacerService.OnRoomPlaced()
                .Select(_ => true)
                .StartWith(false);
        }
    }
}
