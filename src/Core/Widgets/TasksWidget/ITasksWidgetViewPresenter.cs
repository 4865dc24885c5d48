/*
 * View contract for the tasks window: it opens and closes, hands out task row views, clears them,
 * and shows the daily reset time.
 */
using DG.Tweening;
using GameSparks.Core;
using GameSparks.Api.Responses;
using XPLevelWidget;
using UnityEngine.UI;
using MVC;
using UniRx;
using Quests;
using UnityEngine;

namespace TasksWidget
{
	public interface ITasksWidgetViewPresenter : IBaseWindowViewPresenter
	{
		void OpenClose(bool open);
		ITaskItemViewPresenter GetTaskItemView();
		void ClearTaskItemViews();
		void SetDailiesResetTime(string time);
	}
}
