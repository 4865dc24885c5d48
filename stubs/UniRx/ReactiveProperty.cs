// Stand-in for UniRx's ReactiveProperty (UniRx is not available here): a value that tells its observers when it changes.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public class ReactiveProperty<T> : IObservable<T>
    {
        private T _value;
        private readonly System.Reactive.Subjects.Subject<T> _changed = new System.Reactive.Subjects.Subject<T>();

        public ReactiveProperty() : this(default(T))
        {
        }

        public ReactiveProperty(T initialValue)
        {
            _value = initialValue;
        }

        // Observers hear only real changes.
        public T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                _value = value;
                _changed.OnNext(value);
            }
        }

        // Sets the value and tells observers even when it is the same.
        public void SetValueAndForceNotify(T value)
        {
            _value = value;
            _changed.OnNext(value);
        }

        // A new observer gets the current value first, then every change.
        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(_value);
            return _changed.Subscribe(observer);
        }

        public override string ToString() => _value == null ? "(null)" : _value.ToString();
    }
}
