/*
 * A quest check that compares the LevelXP level with Value through Operator, answering at once and
 * again on each level emission.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/Level")]
	class CheckLevel : CheckValue<int>
	{
		public override IObservable<bool> OnCheckChanged(string id)
		{
			var levelXp = Singleton<ServiceLocator>.Instance.GetService<LevelXP>();
			Func<bool> checkFunc = () => Operator.Compare(levelXp.Level.Value, Value);
			return levelXp.Level
				.Select(t => checkFunc())
				.StartWith(checkFunc());
		}
	}
}
