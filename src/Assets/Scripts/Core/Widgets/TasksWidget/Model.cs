/*
 * A repository supplies daily task models, and each model streams description, progress and
 * completion changes and answers reward queries.
 */
using System;
using Quests;
using UniRx;

namespace TasksWidget
{
	public interface ITasksWidgetRepository
	{
		IPlayerTaskModel[] GetDailies();
	}

	public interface IPlayerTaskModel
	{
		IObservable<string> OnDescriptionChange();
		IObservable<int> OnProgress();
		IObservable<bool> OnCompleted();
		int GetProgressTarget();
	    RewardInfo[] GetRewardsInfo();
        RewardInfo[] ClaimAward();
		bool IsRewardClaimed();
	}
}
