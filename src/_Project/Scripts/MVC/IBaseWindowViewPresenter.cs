/*
 * Window view contract that adds a close-button click stream to the base lifecycle streams.
 */
using System;
using UnityEngine;
using UniRx;

namespace MVC
{
    public interface IBaseWindowViewPresenter : IBaseViewPresenter
    {
        IObservable<Unit> OnCloseButtonClicked();
    }
}
