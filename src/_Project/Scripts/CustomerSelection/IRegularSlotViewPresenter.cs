using System;
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionButton
{
    public interface IRegularSlotViewPresenter : MVC.IBaseViewPresenter
    {
        void Enable(bool enable);

        IObservable<Unit> OnSelected { get; }

        void SetPortrait(Sprite sprite);
        void SetName(string text);
        void SetInjured(bool injured);
    }
}
