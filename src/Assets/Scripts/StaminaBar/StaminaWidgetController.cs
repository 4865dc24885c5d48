/*
 * Binds a Stamina to the stamina widget view: the tier colour and pip count come from the maximum,
 * then the current value is pushed once and again on every change.
 */
using UniRx;
using System;

namespace StaminaWidget
{
    public class StaminaWidgetController
    {
        private IStaminaWidgetViewPresenter _viewPresenter;

        public StaminaWidgetController(IStaminaWidgetViewPresenter viewPresenter)
        {
            _viewPresenter = viewPresenter;
        }

        public void SetStamina(Stamina stamina, Stamina maxStamina = null)
        {
            // With no separate maximum, the current stamina is also the max, so all of its pips
            // are shown.
            if(maxStamina == null)
            {
                maxStamina = stamina;
            }

            _viewPresenter.SetStaminaTier(maxStamina.Type);
            _viewPresenter.SetMaxStamina(maxStamina.Value);
            stamina.OnChanged().StartWith(stamina.Value).Subscribe((int s) => _viewPresenter.SetStamina(s)).AddTo(_viewPresenter);
        }
    }
}
