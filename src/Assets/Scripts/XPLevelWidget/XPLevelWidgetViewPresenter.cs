/*
 * Passive view for the XP level widget. Each method writes one value to its UI element, and all
 * formatting is done by the caller.
 */
using MVC;
using UnityEngine;
using UnityEngine.UI;

namespace XPLevelWidget
{
    public class XPLevelWidgetViewPresenter : BaseViewPresenter, IXPLevelWidgetViewPresenter
    {
        [SerializeField]
        private Image Portrait;
        [SerializeField]
        private Text LevelText;
        [SerializeField]
        private Image ExperienceBar;
        [SerializeField]
        private Text ExperienceText;

        public void SetExperience(string text)
        {
            ExperienceText.text = text;
        }

        /// <summary>
        /// Unity clamps Image.fillAmount to the range 0 to 1; for example, 0.25 fills a quarter of
        /// the bar.
        /// </summary>
        public void SetExperienceBarFill(float amount)
        {
            ExperienceBar.fillAmount = amount;
        }

        public void SetLevel(string text)
        {
            LevelText.text = text;
        }

        public void SetPortrait(Sprite sprite)
        {
            Portrait.sprite = sprite;
        }
    }
}
