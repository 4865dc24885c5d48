/*
 * Rewards body view with a description setter and a call that returns a reward display view.
 */
using Quests;
using UniRx;
using UnityEngine;

namespace DialogBox
{
    public interface IRewardsContentViewPresenter : MVC.IBaseViewPresenter
    {
        void SetDescription(string text);
        IRewardDisplayViewPresenter InstantiateRewardDisplayView();
    }
}
