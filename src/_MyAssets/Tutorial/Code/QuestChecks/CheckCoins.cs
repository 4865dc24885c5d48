/*
 * A quest check that compares the coin balance with Value through Operator. It emits the result at
 * once and again on every CoinsChanged event, ignoring the event's arguments.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/Coins")]
	class CheckCoins : CheckValue<long>
	{
        public override IObservable<bool> OnCheckChanged(string id)
		{
			var coins = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();
			Func<bool> checkFunc = () => Operator.Compare(coins.Coins.Value, Value);
			return xObservable.FromEvent<CoinsVerb, long>(
					handler => coins.CoinsChanged += handler,
					handler => coins.CoinsChanged -= handler)
				.Select(t => checkFunc())
				.StartWith(checkFunc());
		}
	}
}
