/*
 * Currency widget variant that adds a toggle button click stream.
 */
using System;
using UniRx;

namespace CurrencyWidget
{
    public interface IHardCurrencyViewPresenter : ICurrencyViewPresenter
    {
        IObservable<Unit> ToggleButtonClicked { get; }
    }
}
