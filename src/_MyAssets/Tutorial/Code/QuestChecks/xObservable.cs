using System;
using UniRx;

public static class xObservable
{
    // each raise of a two-argument event, for as long as the subscription lasts
    public static IObservable<Tuple<T1, T2>> FromEvent<T1, T2>(Action<Action<T1, T2>> addHandler, Action<Action<T1, T2>> removeHandler)
    {
        return Observable.Create<Tuple<T1, T2>>(observer =>
        {
            Action<T1, T2> handler = (a, b) => observer.OnNext(new Tuple<T1, T2>(a, b));
            addHandler(handler);
            return Disposable.Create(() => removeHandler(handler));
        });
    }
}
