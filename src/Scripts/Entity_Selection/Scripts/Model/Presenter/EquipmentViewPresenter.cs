/*
 * Extends the physical-entity view with equipment details. Setters write caller-formatted strings
 * straight into serialized Text fields, and upgrade clicks come out as an observable stream.
 */
using MVC;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace EntitySelection
{
    public class EquipmentViewPresenter : PhysicalEntityViewPresenter, IEquipmentViewPresenter
    {
        [SerializeField] private Text TimeUsage;
        [SerializeField] private Text CoinReward;

        [SerializeField] private Image StaminaIcon;
        [SerializeField] private Text StaminaText;

        [SerializeField] private Button UpgradeButton;

        [SerializeField] private Text Stat;

        /// <summary>
        /// Each read wraps UpgradeButton in a new click observable that emits one Unit per click.
        /// </summary>
        public IObservable<Unit> OnUpgradeButtonClicked
        {
            get
            {
                return UpgradeButton.OnClickAsObservable();
            }
        }

        public void SetTimeUse(string text)
        {
            TimeUsage.text = text;
        }

        public void SetCoinReward(string text)
        {
            CoinReward.text = text;
        }

        /// <summary>
        /// Text and icon tint are set in one call so the stamina value and its color stay in step;
        /// the caller picks the color.
        /// </summary>
        public void SetStamina(string text, Color iconColor)
        {
            StaminaText.text = text;
            StaminaIcon.color = iconColor;
        }

        public void SetStat(string text)
        {
            Stat.text = text;
        }
    }
}
