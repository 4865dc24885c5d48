/*
 * Reports whether ascension is possible, asking the ascension service again each time the crowns
 * stream emits a count.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Check/CanAscend")]
    class CheckCanAscend : QuestCheck
    {
        public override IObservable<bool> OnCheckChanged(string id)
        {
            // Both services are looked up once, when the observable is built, not on each
            // emission.
            IAscensionService ascensionService = Singleton<ServiceLocator>.Instance.GetService<IAscensionService>();
            ICrownsService crownsService = Singleton<ServiceLocator>.Instance.GetService<ICrownsService>();

            return crownsService.Crowns
                .Select(crowns => ascensionService.CanAscend(crowns));
        }
    }
}
