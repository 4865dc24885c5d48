/*
 * Disposes a disposable when the view presenter signals destroy, and returns it unchanged for
 * chaining.
 */
using System;
using MVC;
using UniRx;

public static class ViewPresenterDisposableExtensions
{
    public static T AddTo<T>(this T disposable, IBaseViewPresenter viewPresenter) where T : IDisposable
    {
        viewPresenter.OnDestroy().Subscribe(_ => disposable.Dispose());
        return disposable;
    }
}
