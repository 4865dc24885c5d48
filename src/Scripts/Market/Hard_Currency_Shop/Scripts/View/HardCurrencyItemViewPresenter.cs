/*
 * A Unity view for one hard-currency shop item, with its fields assigned in the inspector.
 * InitItem fills the title, icon, price, currency gained and description, and hides the bonus row.
 * ShowBonus sets the bonus text and shows that row. Because InitItem hides the bonus, ShowBonus
 * must be called after it.
 */
using System;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace HardCurrencyShop
{
    public class HardCurrencyItemViewPresenter : BaseViewPresenter, IHardCurrencyItemViewPresenter
    {
        [SerializeField]
        private GameObject BasePanel;

        [SerializeField]
        private Image ItemIcon;

        [SerializeField]
        private Text ItemDisplayName;

        [SerializeField]
        private Text CurrencyGainedText;
        [SerializeField]
        private GameObject BonusCurrencyContainer;
        [SerializeField]
        private Text BonusCurrencyText;

        [SerializeField]
        private Text ItemDescription;

        [SerializeField]
        private Button ItemPurchaseButton;
        [SerializeField]
        private Text ItemPriceText;


        public void InitItem(
            string title, Sprite icon,
            string price, string currencyGained,
            string description
        )
        {
            BonusCurrencyContainer.SetActive(false);
            ItemDisplayName.text = title;
            ItemIcon.sprite = icon;
            ItemPriceText.text = price;
            CurrencyGainedText.text = currencyGained;
            ItemDescription.text = description;

        }

        public void ShowBonus(string bonus)
        {
            BonusCurrencyText.text = bonus;
            BonusCurrencyContainer.SetActive(true);
        }

        /// <summary>
        /// Each read wraps the purchase button's click in a new observable, so every subscriber
        /// must dispose its own subscription.
        /// </summary>
        public IObservable<Unit> OnPurchaseButtonClicked
        {
            get
            {
                return ItemPurchaseButton.OnClickAsObservable();
            }
        }

        /// <summary>
        /// Toggles only BasePanel, not the GameObject this component sits on.
        /// </summary>
        public void SetActive(bool shouldEnable)
        {
            BasePanel.SetActive(shouldEnable);
        }
    }
}
