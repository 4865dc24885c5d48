// Stand-in for UniRx's Observable factories, operators and Subscribe (UniRx is not available here); System.Reactive does the work,
// time-based operators run on the engine's frames.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        // Factories

        public static IObservable<T> Return<T>(T value) => Rx.Return(value);

        public static IObservable<Unit> ReturnUnit() => Rx.Return(Unit.Default);

        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => Rx.Create(subscribe);

        // Runs the function at once on the main thread; every observer gets its result (or its exception).
        public static IObservable<T> Start<T>(Func<T> function)
        {
            var result = new System.Reactive.Subjects.AsyncSubject<T>();
            T value;
            try
            {
                value = function();
            }
            catch (Exception e)
            {
                result.OnError(e);
                return result;
            }
            result.OnNext(value);
            result.OnCompleted();
            return result;
        }

        public static IObservable<Unit> Start(Action action) => Start(() =>
        {
            action();
            return Unit.Default;
        });

        // The frame count from the subscription on, once every frame from the next one.
        public static IObservable<long> EveryUpdate() => Rx.Create<long>(observer =>
        {
            long frame = 0;
            return FrameScheduler.Instance.EveryFrame(() => observer.OnNext(frame++));
        });

        public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, FrameScheduler.Instance);

        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) => Rx.Merge(sources);

        public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds)
        {
            var all = new List<IObservable<T>> { first };
            all.AddRange(seconds);
            return Rx.Merge(all);
        }

        public static IObservable<TResult> CombineLatest<TLeft, TRight, TResult>(this IObservable<TLeft> left, IObservable<TRight> right,
            Func<TLeft, TRight, TResult> selector) => Rx.CombineLatest(left, right, selector);

        public static IObservable<IList<T>> CombineLatest<T>(this IEnumerable<IObservable<T>> sources) => Rx.CombineLatest(sources);

        // Operators

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector) => Rx.Select(source, selector);

        public static IObservable<TResult> SelectMany<T, TResult>(this IObservable<T> source, Func<T, IObservable<TResult>> selector)
            => Rx.SelectMany(source, selector);

        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);

        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) => Rx.StartWith(source, value);

        public static IObservable<T> StartWith<T>(this IObservable<T> source, params T[] values) => Rx.StartWith(source, values);

        // The value is made anew for each observer, when it subscribes.
        public static IObservable<T> StartWith<T>(this IObservable<T> source, Func<T> valueFactory)
            => Rx.Defer(() => Rx.StartWith(source, valueFactory()));

        // Lets a value through, then ignores the source until the given game time has passed.
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Defer(() =>
        {
            double openAt = double.NegativeInfinity;
            return Rx.Where(source, _ =>
            {
                if (Time.time < openAt) return false;
                openAt = Time.time + dueTime.TotalSeconds;
                return true;
            });
        });

        // Hands the notifications on in the next frame, as UniRx's main-thread dispatcher does.
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source) => Rx.ObserveOn(source, FrameScheduler.Instance);

        // Subscribe

        public static IDisposable Subscribe<T>(this IObservable<T> source) => Subscription<T>.Start(source, null, null);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => Subscription<T>.Start(source, onNext, null);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
            => Subscription<T>.Start(source, onNext, onError);
    }

    // An observer made of actions; as a handle it counts as disposed once the source has ended (MEC's WaitUntilDone reads that).
    // With no onError, an error is thrown on, as UniRx does.
    internal sealed class Subscription<T> : IObserver<T>, ICancelable
    {
        private readonly Action<T> _onNext;
        private readonly Action<Exception> _onError;
        private IDisposable _source;

        private Subscription(Action<T> onNext, Action<Exception> onError)
        {
            _onNext = onNext;
            _onError = onError;
        }

        public bool IsDisposed { get; private set; }

        public static IDisposable Start(IObservable<T> source, Action<T> onNext, Action<Exception> onError)
        {
            var subscription = new Subscription<T>(onNext, onError);
            IDisposable inner = source.Subscribe(subscription);
            if (subscription.IsDisposed) inner.Dispose();
            else subscription._source = inner;
            return subscription;
        }

        public void OnNext(T value)
        {
            if (!IsDisposed) _onNext?.Invoke(value);
        }

        public void OnError(Exception error)
        {
            if (IsDisposed) return;
            Dispose();
            if (_onError == null) ExceptionDispatchInfo.Capture(error).Throw();
            _onError(error);
        }

        public void OnCompleted() => Dispose();

        public void Dispose()
        {
            IsDisposed = true;
            _source?.Dispose();
            _source = null;
        }
    }
}
