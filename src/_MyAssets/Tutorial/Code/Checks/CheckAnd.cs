/*
 * Combines the child checks into one observable that is true only while every child's latest value
 * is true.
 */
using System;
using UniRx;
using System.Linq;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Operator/And")]
    class CheckAnd : CompositeCheck
    {
        public override IObservable<bool> OnCheckChanged(string id)
        {
            var checks = Checks.Select(c => c.OnCheckChanged(id));
            // CombineLatest emits nothing until each child has produced a value, then re-evaluates
            // on every later change.
            return checks.CombineLatest().Select(results =>
            {
                for (int i = 0; i < results.Count; i++)
                {
                    if (!results[i])
                        return false;
                }
                return true;
            });
        }
    }
}
