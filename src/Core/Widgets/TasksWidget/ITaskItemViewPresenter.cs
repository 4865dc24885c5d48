/*
 * View contract for one task row: it shows description, progress, rewards and done state, and
 * reports claim-button clicks as an observable.
 */
using System;
using MVC;
using UniRx;
using Quests;

namespace TasksWidget
{
	public interface ITaskItemViewPresenter : IBaseViewPresenter
	{
		// OUTPUT
		void SetDescription(string text);
		void SetProgress(float value);
		void SetProgressText(string progressText);
		void SetRewards(RewardInfo[] rewards);
		void SetClaimButtonEnabled(bool interactable);
		void SetToDone();

		IObservable<Unit> OnClaimButtonClicked();
	}
}
