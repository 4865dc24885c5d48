/*
 * Base view contract exposing awake, start and destroy lifecycle events as Unit streams.
 */
using System;
using UniRx;

namespace MVC
{
    public interface IBaseViewPresenter
    {
        IObservable<Unit> OnAwake();
        IObservable<Unit> OnDestroy();
        IObservable<Unit> OnStart();
    }
}
