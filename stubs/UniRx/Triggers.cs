// Stand-in for UniRx.Triggers (UniRx is not available here): MonoBehaviour messages as observables.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Triggers
{
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        private bool _calledAwake;
        private Subject<Unit> _awake;
        private bool _calledStart;
        private Subject<Unit> _start;

        private void Awake()
        {
            _calledAwake = true;
            if (_awake == null) return;
            _awake.OnNext(Unit.Default);
            _awake.OnCompleted();
        }

        // After Awake has run, an observer hears it at once.
        public IObservable<Unit> AwakeAsObservable()
        {
            if (_calledAwake) return Observable.Return(Unit.Default);
            return _awake ?? (_awake = new Subject<Unit>());
        }

        private void Start()
        {
            _calledStart = true;
            if (_start == null) return;
            _start.OnNext(Unit.Default);
            _start.OnCompleted();
        }

        public IObservable<Unit> StartAsObservable()
        {
            if (_calledStart) return Observable.Return(Unit.Default);
            return _start ?? (_start = new Subject<Unit>());
        }

        private void OnDestroy()
        {
            RaiseOnCompletedOnDestroy();
        }

        // Fires when the GameObject is destroyed (at once if it is gone already).
        public IObservable<Unit> OnDestroyAsObservable()
        {
            if (this == null) return Observable.Return(Unit.Default);
            // Unlike UniRx, where the trigger base keeps its own destroy subject, this stub hands
            // the call to an ObservableDestroyTrigger, adding one to the same GameObject if there
            // is none.
            return ObservableDestroyTrigger.Of(gameObject).OnDestroyAsObservable();
        }

        protected abstract void RaiseOnCompletedOnDestroy();
    }

    // Hidden helper on a GameObject: what AddTo(gameObject) and OnDestroyAsObservable wait for.
    // The engine calls OnDestroy only on objects that were ever awake, so destroyed ones are also swept once a frame.
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        private static readonly List<ObservableDestroyTrigger> Watched = new List<ObservableDestroyTrigger>();

        private bool _watched;
        private bool _calledDestroy;
        private Subject<Unit> _onDestroy;
        private CompositeDisposable _disposables;

        static ObservableDestroyTrigger()
        {
            Engine.Updated += Sweep;
        }

        internal static ObservableDestroyTrigger Of(GameObject gameObject)
        {
            var trigger = gameObject.GetComponent<ObservableDestroyTrigger>() ?? gameObject.AddComponent<ObservableDestroyTrigger>();
            if (trigger._watched) return trigger;
            trigger._watched = true;
            Watched.Add(trigger);
            return trigger;
        }

        private static void Sweep()
        {
            foreach (ObservableDestroyTrigger trigger in Watched.ToArray())
            {
                if (trigger._calledDestroy) Watched.Remove(trigger);
                else if (trigger == null || trigger.gameObject == null) FrameScheduler.Guard(trigger.OnDestroy);
            }
        }

        internal void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (_calledDestroy)
            {
                disposable.Dispose();
                return;
            }
            (_disposables ?? (_disposables = new CompositeDisposable())).Add(disposable);
        }

        public IObservable<Unit> OnDestroyAsObservable()
        {
            if (_calledDestroy) return Observable.Return(Unit.Default);
            return _onDestroy ?? (_onDestroy = new Subject<Unit>());
        }

        private void OnDestroy()
        {
            if (_calledDestroy) return;
            _calledDestroy = true;
            Watched.Remove(this);
            _disposables?.Dispose();
            if (_onDestroy == null) return;
            _onDestroy.OnNext(Unit.Default);
            _onDestroy.OnCompleted();
        }
    }

    public class ObservableUpdateTrigger : ObservableTriggerBase
    {
        private Subject<Unit> _update;

        private void Update()
        {
            _update?.OnNext(Unit.Default);
        }

        public IObservable<Unit> UpdateAsObservable() => _update ?? (_update = new Subject<Unit>());

        protected override void RaiseOnCompletedOnDestroy()
        {
            _update?.OnCompleted();
        }
    }

    public static class ObservableTriggerExtensions
    {
        // Every Update of the GameObject (while it is active), through a hidden ObservableUpdateTrigger.
        public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject)
        {
            if (gameObject == null) return System.Reactive.Linq.Observable.Empty<Unit>();
            var trigger = gameObject.GetComponent<ObservableUpdateTrigger>() ?? gameObject.AddComponent<ObservableUpdateTrigger>();
            return trigger.UpdateAsObservable();
        }
    }
}
