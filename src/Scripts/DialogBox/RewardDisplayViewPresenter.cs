/*
 * Shows one reward entry as an icon plus a signed amount.
 */
using MVC;
using Quests;
using UnityEngine;
using UnityEngine.UI;

namespace DialogBox
{
    public class RewardDisplayViewPresenter : BaseViewPresenter, IRewardDisplayViewPresenter
    {
        [SerializeField]
        private Image Icon;
        [SerializeField]
        private Text Amount;

        public void SetInfo(RewardInfo info)
        {
            Icon.sprite = info.RewardIcon;
            // Prefixes a plus sign, so an amount of 50 reads "+50".
            Amount.text = "+" + info.RewardAmount;
        }
    }
}
