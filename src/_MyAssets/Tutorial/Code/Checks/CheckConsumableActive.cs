/*
 * Emits true whenever the tracker's chosen consumable type is anything other than None,
 * re-evaluated on each change of that choice.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Check/ConsumableActive")]
    class CheckConsumableActive : QuestCheck
    {
        public override IObservable<bool> OnCheckChanged(string id)
        {
            IConsumableTracker consumableTracker = Singleton<ServiceLocator>.Instance.GetService<IConsumableTracker>();
            return consumableTracker.ChosenConsumableType.Select(choice => choice != ConsumableType.None);
        }
    }
}
