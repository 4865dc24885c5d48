/*
 * Shows the crowns text and forwards customer stamina to a nested stamina widget.
 */
using UnityEngine;
using MVC;
using UnityEngine.UI;
using StaminaWidget;

namespace CrownsWidget
{
    public class CrownsWidgetViewPresenter : BaseViewPresenter, ICrownsWidgetViewPresenter
    {
        [SerializeField]
        private Text Crowns;

        [SerializeField]
        private StaminaWidgetInstaller StaminaWidgetInstaller;

        public void SetCrowns(string text)
        {
            Crowns.text = text;
        }

        public void SetTierCustomerStamina(Stamina stamina)
        {
            // This goes through the nested installer's controller, so that installer must already
            // have a controller to return when this is called.
            StaminaWidgetInstaller.GetController().SetStamina(stamina);
        }
    }
}
