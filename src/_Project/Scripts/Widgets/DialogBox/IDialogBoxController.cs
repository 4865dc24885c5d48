/*
 * Service that shows a reward dialog or a titled message box and exposes whether a message is
 * shown; params lets callers pass zero or more rewards.
 */
using Quests;
using UniRx;

namespace DialogBox
{
    public interface IDialogBoxController : IService
    {
        void ShowRewardDialogBox(string description, params RewardInfo[] rewards);
        void ShowMessageBox(string title, string description);
        ReactiveProperty<bool> IsMessageShown { get; }
    }
}
