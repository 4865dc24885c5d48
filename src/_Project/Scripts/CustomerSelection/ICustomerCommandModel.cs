/*
 * Model of one customer command, exposing its use time as a string stream and an icon sprite.
 */
using System;
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionWidget
{
    public interface ICustomerCommandModel
    {
        IObservable<String> UseTime { get; }
        Sprite GetIcon();
    }
}
