/*
 * View that displays one RewardInfo entry.
 */
using Quests;

namespace DialogBox
{
    public interface IRewardDisplayViewPresenter : MVC.IBaseViewPresenter
    {
        void SetInfo(RewardInfo info);
    }
}
