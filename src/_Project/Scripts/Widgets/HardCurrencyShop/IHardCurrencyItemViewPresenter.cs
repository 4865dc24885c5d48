/*
 * View contract for one hard currency shop item: it fills in title, icon, price, amount gained and
 * description, shows a bonus, reports purchase clicks and can be toggled on or off.
 */
using System;
using UniRx;
using UnityEngine;

namespace HardCurrencyShop
{
    public interface IHardCurrencyItemViewPresenter : MVC.IBaseViewPresenter
    {
        void InitItem(String title, Sprite icon, String price, String currencyGained, String description);
        void ShowBonus(String bonus);
        IObservable<Unit> OnPurchaseButtonClicked { get; }

        void SetActive(bool shouldEnable);
    }
}
