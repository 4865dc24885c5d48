// Stand-in for UniRx's ISubject and Subject (UniRx is not available here); the work is System.Reactive's Subject.
using System;

namespace UniRx
{
    public interface ISubject<T> : IObserver<T>, IObservable<T>
    {
    }

    public sealed class Subject<T> : ISubject<T>
    {
        private readonly System.Reactive.Subjects.Subject<T> _inner = new System.Reactive.Subjects.Subject<T>();

        public void OnNext(T value) => _inner.OnNext(value);

        public void OnError(Exception error) => _inner.OnError(error);

        public void OnCompleted() => _inner.OnCompleted();

        public IDisposable Subscribe(IObserver<T> observer) => _inner.Subscribe(observer);
    }
}
