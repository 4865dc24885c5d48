/*
 * View contract for one regular customer slot. It can be shown or hidden, displays a portrait, a
 * name and an injured flag, and reports clicks as a Unit stream.
 */
using System;
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionButton
{
    public interface IRegularSlotViewPresenter : MVC.IBaseViewPresenter
    {
        void SetActive(bool active);

        IObservable<Unit> OnRegularSlotClicked { get; }

        void SetPortrait(Sprite sprite);
        void SetName(string text);
        void SetInjured(bool injured);
    }
}
