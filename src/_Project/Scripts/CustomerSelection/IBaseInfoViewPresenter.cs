/*
 * View contract for a selected customer's header. It takes a portrait and a name, and reports bio
 * and close clicks as Unit streams alongside the base lifecycle streams.
 */
using System;
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionWidget
{
    public interface IBaseInfoViewPresenter : MVC.IBaseViewPresenter
    {
        IObservable<Unit> OnViewBioButtonClicked { get; }
        IObservable<Unit> OnCloseButtonClicked { get; }

        void SetPortrait(Sprite sprite);
        void SetName(string text);
    }
}
