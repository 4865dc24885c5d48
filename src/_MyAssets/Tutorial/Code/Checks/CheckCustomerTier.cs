/*
 * Compares the ascension service's customer tier with the configured value, emitting a result at
 * once and again on every tier change.
 */
using System;
using UnityEngine;
using Quests;
using UniRx;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Check/CustomerTier")]
    class CheckCustomerTier : CheckValue<int>
    {
        public override IObservable<bool> OnCheckChanged(string id)
        {
            IAscensionService ascensionService = Singleton<ServiceLocator>.Instance.GetService<IAscensionService>();
            Func<bool> checkFunc = () => Operator.Compare(ascensionService.CustomerTier.Value, Value);
            // StartWith supplies the first result; each later emission re-reads CustomerTier.Value
            // instead of using the emitted tier.
            return ascensionService.CustomerTier
                .Select(t => checkFunc())
                .StartWith(checkFunc());
        }
    }
}
