/*
 * A currency view that adds a toggle button and exposes its clicks as an observable stream.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace CurrencyWidget
{
    public class HardCurrencyViewPresenter : CurrencyViewPresenter, IHardCurrencyViewPresenter
    {
        [SerializeField] private Button ToggleButton;
        
        public IObservable<Unit> ToggleButtonClicked
        {
            // Builds a new click observable on every read.
            get { return ToggleButton.OnClickAsObservable();}
        }
    }
}
