/*
 * View contract for a customer's stats panel. Each of the three stats takes a display text and a
 * progress pair of an integer xp and a float bar fill. The injury section can be hidden, or given
 * a text, a time-left text and a speed-up button visibility. Presses of that button arrive through
 * a Unit stream returned by a method.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


namespace RegularCustomerSelectionWidget
{
    public interface IInfoPanelViewPresenter : MVC.IBaseViewPresenter
    {
        void SetStrength(String text);
        void SetStrengthProgress(Int32 xp, float barFill);
        void SetSpeed(String text);
        void SetSpeedProgress(Int32 xp, float barFill);
        void SetBeauty(String text);
        void SetBeautyProgress(Int32 xp, float barFill);

        void HideInjury();
        void SetInjury(String text);

        void SetInjuryTime(String timeLeft);
        void SetSpeedUpButtonVisible(Boolean visible);

        IObservable<Unit> OnInjurySpeedUpButtonPressed();
    }
}
