/*
 * Contracts for the button that lists regular customers. A disposable model holds the regulars and
 * signals list changes. The view presenter hands out slot views by index, reports regular and buy
 * button clicks, and opens or closes a drawer.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionButton
{
    public interface ICustomerModel
    {
        String Name { get; }
        IObservable<Sprite> Portrait { get; }
        IObservable<Boolean> Injured { get; }
    }
    public interface IModel : IDisposable
    {
        List<ICustomerModel> Regulars { get; }
        IObservable<Unit> OnRegularsChanged { get; }

        /// <summary>
        /// Receives an ICustomerModel, the same type that Regulars holds.
        /// </summary>
        void RegularSelected(ICustomerModel regular);
    }
    public interface IRegularCustomerSelectionButtonViewPresenter : MVC.IBaseViewPresenter, IService
    {
        IObservable<Unit> OnRegularButtonClicked { get; }
        IObservable<Unit> OnBuyRegularButtonClicked { get; }

        /// <summary>
        /// Pairs with the index getter below, whose returned slot exposes SetActive to switch
        /// individual slots back on.
        /// </summary>
        void DisableAllRegularSlotViewPresenters();
        IRegularSlotViewPresenter GetOrInstantiateRegularSlotViewPresenterAt(Int32 index);
        void UpdateBuyRegularButtonPosition();
        void OpenCloseDrawer(Boolean open);
    }
}
