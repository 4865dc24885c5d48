/*
 * Window view for ascension. It shows the current and next level and stamina, a cost with a flag
 * for whether the button may be clicked, and a hint, and it reports ascend clicks.
 */
using System;
using UniRx;

namespace AscensionWidget
{
    public interface IAscensionWidgetViewPresenter : MVC.IBaseWindowViewPresenter
    {
        IObservable<Unit> OnAscendButtonClicked();

        void Open(bool shouldOpen);
        void SetLevel(string levelNow, string levelNext);
        void SetStamina(Stamina staminaNow, Stamina staminaNext);
        void SetCost(string cost, bool allowedToClick);
        void SetHint(string hint);
    }
}
