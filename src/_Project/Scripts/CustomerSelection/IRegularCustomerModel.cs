/*
 * Disposable model of one selected regular customer, with name, portrait, stats, injury flag,
 * countdown and a command list. Injury is a ReactiveProperty, so it can be written as well as
 * observed, unlike the other read-only streams.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionWidget
{
    public interface IRegularCustomerModel : IDisposable
    {
        String Name { get; }
        IObservable<Sprite> Portrait { get; }
        IObservable<RegularStats> Stats { get; }
        ReactiveProperty<Boolean> Injury { get; }
        IObservable<float> InjuryCountdown { get; }
        IObservable<Boolean> IsInRecoveryState { get; }
        /// <summary>
        /// List&lt;T&gt; raises no events of its own, so callers should read Commands again after
        /// OnCommandsChanged emits.
        /// </summary>
        List<ICustomerCommandModel> Commands { get; }
        IObservable<Unit> OnCommandsChanged { get; }

        void Deselect();
        void CancelCommand(int commandIndex);

        void SpeedUpInjury();
    }
}
