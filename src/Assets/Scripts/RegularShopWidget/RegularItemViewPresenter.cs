/*
 * Draws one regular customer card in the shop: name, icon, stars, VIP badge, cost, lock overlay
 * and a hire or dismiss button. Awake loads the shop and theme settings that SetHired and
 * SetHasCurrency read, so those calls need Awake to have run. Clicks reach the presenter through
 * OnAttractRetireButtonClicked.
 */
using System;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace RegularShopWidget
{
    public class RegularItemViewPresenter : BaseViewPresenter, IRegularItemViewPresenter
    {
        [SerializeField] private Text DisplayName;
        [SerializeField] private Image Icon;
        [SerializeField] private Transform StarsPanel;
        [SerializeField] private GameObject VipBadge;
        [SerializeField] private GameObject CostPanel;
        [SerializeField] private Image CostIcon;
        [SerializeField] private Text Cost;
        [SerializeField] private GameObject LockPanel;
        [SerializeField] private Text LockText;
        [SerializeField] private Button AttractRetireButton;
        [SerializeField] private Text AttractRetireText;

        private RegularShopSettings _shopSettings;
        private ThemeSettings _themeSettings;

        private void Awake()
        {
            var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            _shopSettings = settingsService.Load<RegularShopSettings>();
            _themeSettings = settingsService.Load<ThemeSettings>();
        }

        public IObservable<Unit> OnAttractRetireButtonClicked()
        {
            return AttractRetireButton.OnClickAsObservable();
        }

        public void Activate(bool activate)
        {
            gameObject.SetActive(activate);
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetDisplayName(string name)
        {
            DisplayName.text = name;
        }

        public void SetIcon(Sprite icon)
        {
            Icon.sprite = icon;
        }

        public void SetCostIcon(Sprite sprite, bool isVip)
        {
            CostIcon.sprite = sprite;
        }

        public void SetCost(string cost)
        {
            Cost.text = cost;
        }

        public void SetStars(int stars)
        {
            // Shows the first stars children and hides the rest; with 5 children and stars 2, only
            // children 0 and 1 stay visible.
            for (int i = 0; i < StarsPanel.childCount; i++)
            {
                StarsPanel.GetChild(i).gameObject.SetActive(i < stars);
            }
        }

        public void SetVip(bool isVip)
        {
            VipBadge.SetActive(isVip);
        }

        public void SetHired(bool isHired, bool isVip)
        {
            // A hired card hides its cost and its button reads the dismiss text; otherwise the
            // cost shows and the button reads the hire text.
            CostPanel.SetActive(!isHired);
            AttractRetireText.text = isHired ? _shopSettings.DismissText : _shopSettings.HireText;
        }

        public void SetLocked(string text)
        {
            // The overlay stays up until SetUnlocked hides it.
            LockPanel.SetActive(true);
            LockText.text = text;
        }

        public void EnableButton(bool button)
        {
            AttractRetireButton.interactable = button;
        }

        public void SetUnlocked()
        {
            LockPanel.SetActive(false);
        }

        public void SetHasCurrency(bool hasCoins, bool isVip)
        {
            // Lacking coins wins over VIP: hasCoins false gives NegativeColor whatever isVip is.
            // With coins, VIP cards use VipShopCardMainColor and the others use MainColor1.
            Cost.color = !hasCoins ? _themeSettings.NegativeColor : isVip ? _themeSettings.VipShopCardMainColor : _themeSettings.MainColor1;
        }
    }
}
