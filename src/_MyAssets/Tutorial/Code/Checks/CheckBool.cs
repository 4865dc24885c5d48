/*
 * Emits the configured boolean once and then completes, giving a fixed true or false condition.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Check/Boolean")]
    class CheckBool : QuestCheck
    {
        [SerializeField]
        bool Boolean;
             
        public override IObservable<bool> OnCheckChanged(string id)
        {
            return Observable.Return(Boolean);
        }
    }
}
