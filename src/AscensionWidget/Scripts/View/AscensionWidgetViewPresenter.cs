/*
 * View for the ascension widget. It shows the current and next level, a hint, and the cost text on
 * the ascend button. Current and next stamina are shown through two nested stamina widgets. Awake
 * collects the stamina controllers and the theme colors, and SetStamina and SetCost depend on
 * them, so those methods must not be called before Awake.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace AscensionWidget
{
    public class AscensionWidgetViewPresenter : MVC.BaseWindowViewPresenter, IAscensionWidgetViewPresenter
    {
        [SerializeField]
        private GameObject Base;

        [SerializeField]
        private Button AscendButton;

        [SerializeField]
        private Text AscendButtonText;
        
        [SerializeField]
        private Text LevelNowText;
        
        [SerializeField]
        private Text LevelNextText;
        
        [SerializeField]
        private Text Hint;

        [SerializeField]
        private StaminaWidget.StaminaWidgetInstaller StaminaNowInstaller;
        
        [SerializeField]
        private StaminaWidget.StaminaWidgetInstaller StaminaNextInstaller;

        private StaminaWidget.StaminaWidgetController _staminaNowController;
        private StaminaWidget.StaminaWidgetController _staminaNextController;

        private ThemeSettings _theme;

        /// <summary>
        /// The stamina controllers come from installers on child objects, and the theme is loaded
        /// once through the service locator's settings service.
        /// </summary>
        private void Awake()
        {
            _staminaNowController = StaminaNowInstaller.GetController();
            _staminaNextController = StaminaNextInstaller.GetController();

            _theme = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
        }

        public IObservable<Unit> OnAscendButtonClicked()
        {
            return AscendButton.OnClickAsObservable();
        }

        public void Open(bool shouldOpen)
        {
            Base.SetActive(shouldOpen);
        }

        public void SetLevel(string levelNow, string levelNext)
        {
            LevelNowText.text = levelNow;
            LevelNextText.text = levelNext;
        }

        public void SetStamina(Stamina staminaNow, Stamina staminaNext)
        {
            _staminaNowController.SetStamina(staminaNow);
            _staminaNextController.SetStamina(staminaNext);
        }

        /// <summary>
        /// Only the text color changes here, for example allowedToClick false gives NegativeColor.
        /// The button's interactable state is left as it is.
        /// </summary>
        public void SetCost(string cost, bool allowedToClick)
        {
            AscendButtonText.text = cost;
            AscendButtonText.color = allowedToClick ? _theme.MainColor2 : _theme.NegativeColor;
        }

        public void SetHint(string hint)
        {
            Hint.text = hint;
        }
    }
}
