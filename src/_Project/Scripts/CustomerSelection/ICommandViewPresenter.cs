/*
 * View contract for one queued command entry. It is set with a text and an optional sprite that
 * defaults to null, and it reports cancel clicks as a Unit stream.
 */
using System;
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionWidget
{
    public interface ICommandViewPresenter : MVC.IBaseViewPresenter
    {
        IObservable<Unit> OnCancelCommandButtonClicked { get; }

        void SetData(String text, Sprite image = null);
    }
}
