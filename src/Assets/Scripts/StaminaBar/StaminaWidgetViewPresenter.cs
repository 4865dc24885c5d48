/*
 * Drives a row of stamina pips, one child Image per point: children past the maximum are hidden,
 * spent points fade to alphaUsed, and the tier sets every pip's colour.
 */
using UnityEngine;
using UnityEngine.UI;
using MVC;

namespace StaminaWidget
{
    public class StaminaWidgetViewPresenter : BaseViewPresenter, IStaminaWidgetViewPresenter
    {
        [Header("Config")]
        [SerializeField] private float alphaUsed = 0.3f;

        public void SetMaxStamina(int maxStamina)
        {
            // Child i is shown when i < maxStamina; with max 3 and five children, pips 0-2 show
            // and pips 3-4 hide.
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform stam = transform.GetChild(i);
                stam.gameObject.SetActive(maxStamina > i);
            }
        }

        public void SetStamina(int stamina)
        {
            for(int i = transform.childCount - 1; i >=0; i--)
            {
                Transform stam = transform.GetChild(i);
                Image img = stam.GetComponent<Image>();
                Color color = img.color;
                // With stamina 2, pips 0 and 1 get alpha 1 and the rest get alphaUsed (0.3 by
                // default).
                color.a = stamina > i ? 1 : alphaUsed;
                img.color = color;
            }
        }

        public void SetStaminaTier(StaminaType type)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform stam = transform.GetChild(i);
                Image img = stam.GetComponent<Image>();
                // This replaces the whole colour, alpha included, so it has to run before
                // SetStamina or faded pips take the tier colour's alpha again; the controller
                // calls it first.
                img.color = type.GetTierColor();
            }
        }
    }
}
