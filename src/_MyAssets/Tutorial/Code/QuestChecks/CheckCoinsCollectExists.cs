/*
 * A quest check that forwards the gym service's IsFirstCoinsCollectEnabled stream unchanged, with
 * no initial value of its own.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Check/CoinsCollectExists")]
    class CheckCoinsCollectExists : QuestCheck
    {
        public override IObservable<bool> OnCheckChanged(string id)
        {
            IGymService gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            return gymService.IsFirstCoinsCollectEnabled;
        }
    }
}
