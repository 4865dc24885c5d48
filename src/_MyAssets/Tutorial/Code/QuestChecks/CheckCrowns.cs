/*
 * A quest check that compares the crown count with Value through Operator. StartWith answers
 * before the first crowns emission, and each emission reads Crowns.Value again.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Check/Crowns")]
    class CheckCrowns : CheckValue<int>
    {
        public override IObservable<bool> OnCheckChanged(string id)
        {
            ICrownsService crownService = Singleton<ServiceLocator>.Instance.GetService<ICrownsService>();
            Func<bool> checkFunc = () => Operator.Compare(crownService.Crowns.Value, Value);
            return crownService.Crowns
                .Select(t => checkFunc())
                .StartWith(checkFunc());
        }
    }
}
