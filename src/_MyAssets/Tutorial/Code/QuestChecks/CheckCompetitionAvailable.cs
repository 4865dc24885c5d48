/*
 * A quest check that asks the tournament controller whether an available competition exists. It
 * asks again whenever the gym's entity count changes.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/CompetitionAvailable")]
	class CheckCompetitionAvailable : QuestCheck
	{
        public override IObservable<bool> OnCheckChanged(string id)
		{
			IGymService gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
			TournamentWindow.TournamentWindowController tournament = Singleton<ServiceLocator>.Instance.GetService<TournamentWindow.TournamentWindowController>();
			// notifyCurrentCount is false because StartWith already supplies the first answer;
			// true would emit it twice.
			return gymService.AllEntities.ObserveCountChanged(notifyCurrentCount: false)
				.Select(_ => tournament.AvailableCompetitionExists())
				.StartWith(tournament.AvailableCompetitionExists());
		}
	}
}
