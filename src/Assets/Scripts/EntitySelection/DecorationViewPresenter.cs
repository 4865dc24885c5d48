/*
 * Adds decoration-specific labels to the physical entity view: radius, type and bonus, each taking
 * preformatted text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EntitySelection
{
    public class DecorationViewPresenter : PhysicalEntityViewPresenter, IDecorationViewPresenter
    {
        [SerializeField]
        private Text DecorationRadius;
        [SerializeField]
        private Text DecorationType;
        [SerializeField]
        private Text DecorationBonus;

        public void SetDecorationRadius(string text)
        {
            DecorationRadius.text = text;
        }

        /// <summary>
        /// The type is shown upper-cased using the current culture, so "lamp" becomes "LAMP".
        /// </summary>
        public void SetDecorationType(string text)
        {
            DecorationType.text = text.ToUpper();
        }

        public void SetDecorationBonus(string text)
        {
            DecorationBonus.text = text;
        }
    }
}
