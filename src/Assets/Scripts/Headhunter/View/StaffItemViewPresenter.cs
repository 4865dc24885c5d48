/*
 * Shows one staff candidate: name, title, stars, portrait, hire button and three contract options,
 * each with a cost and a free-contract badge. Button clicks are exposed as observables for a
 * presenter to subscribe to, while the setters only change the UI. InitItem resets the row to its
 * closed, enabled state. SetToHired switches the same row to its dismiss form with the remaining
 * time shown. Contract values are matched by index to the serialized button, text and badge
 * arrays.
 */
using System;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace HeadhunterWidget
{
    public class StaffItemViewPresenter : BaseViewPresenter, IStaffItemViewPresenter
    {
        [SerializeField] private Text NameText;
        [SerializeField] private Text JobTitleText;
        [SerializeField] private Transform StarsPanel;
        [SerializeField] private Text DescriptionText;
        [SerializeField] private Image Portrait;
        [SerializeField] private Button HireButton;
        [SerializeField] private Text HireButtonText;
        [SerializeField] private GameObject Options;
        [Tooltip("Day,Week,Month")]
        [SerializeField] private Button[] ContractButtons;
        [SerializeField] private Text[] ContractCostTexts;
        [SerializeField] private GameObject[] FreeContractBadges;
        [SerializeField] private Text RemainingTimeText;

        /// <summary>
        /// Loaded in Awake; SetContractCosts reads its colours, so Awake must have run first.
        /// </summary>
        private ThemeSettings _theme;

        public IObservable<Unit> HireButtonClicked => HireButton.OnClickAsObservable();
        /// <summary>
        /// Each read builds a new click stream; indexes 0, 1 and 2 follow the Day, Week, Month
        /// order of ContractButtons.
        /// </summary>
        public IObservable<Unit> DayButtonClicked => ContractButtons[0].OnClickAsObservable();
        public IObservable<Unit> WeekButtonClicked => ContractButtons[1].OnClickAsObservable();
        public IObservable<Unit> MonthButtonClicked => ContractButtons[2].OnClickAsObservable();

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        /// <summary>
        /// Same effect as SetActive.
        /// </summary>
        public void Activate(bool activate)
        {
            SetActive(activate);
        }

        public void InitItem(string name, string jobTitle, int stars, string description, string hireButtonText, bool setAsHired)
        {
            NameText.text = name;
            JobTitleText.text = jobTitle;
            DescriptionText.text = description;
            // Shows the first stars children and hides the rest. With 5 children and stars 3,
            // children 0 to 2 show; a stars value above the child count shows all.
            for (int i = 0; i < StarsPanel.childCount; i++)
            {
                StarsPanel.GetChild(i).gameObject.SetActive(i < stars);
            }
            HireButtonText.text = hireButtonText;
            // Remaining time is visible only for a hired member.
            RemainingTimeText.gameObject.SetActive(setAsHired);
            OpenOptions(false);
            EnableHireButton(true);
        }

        public void SetPortrait(Sprite portrait)
        {
            Portrait.sprite = portrait;
        }

        public void OpenOptions(bool shouldOpen)
        {
            Options.SetActive(shouldOpen);
        }

        public void EnableHireButton(bool shouldEnable)
        {
            HireButton.interactable = shouldEnable;
        }

        public void SetContractCosts(int[] contractCosts, bool[] enoughCoins)
        {
            // Loops over the text array's length, so contractCosts and enoughCoins need at least
            // that many entries.
            for (int i = 0; i < ContractCostTexts.Length; i++)
            {
                ContractCostTexts[i].text = CurrencyFormatter.CurrencyToString(contractCosts[i]);
                // Affordable costs use MainColor2 and the rest use NegativeColor.
                ContractCostTexts[i].color = enoughCoins[i] ? _theme.MainColor2 : _theme.NegativeColor;
            }
        }

        public void SetFreeContracts(int[] freeContractsCount)
        {
            for (int i = 0; i < FreeContractBadges.Length; i++)
            {
                // A badge shows when at least one free contract of that length is held.
                FreeContractBadges[i].SetActive(freeContractsCount[i] > 0);
            }
        }

        public void SetRemainingTime(float timeLeft)
        {
            RemainingTimeText.text = TimeUtil.UsageTimeToString(timeLeft);
        }

        public void SetToHired()
        {
            HireButtonText.text = "DISMISS";
            RemainingTimeText.gameObject.SetActive(true);
            OpenOptions(false);
            EnableHireButton(true);
        }

        private void Awake()
        {
            _theme = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
        }
    }
}
