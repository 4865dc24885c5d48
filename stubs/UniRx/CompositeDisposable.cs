// Stand-in for UniRx's CompositeDisposable and AddTo (UniRx is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        private readonly List<IDisposable> _items = new List<IDisposable>();

        private bool _disposed;

        public int Count => _items.Count;

        public bool IsReadOnly => false;

        // Once disposed, whatever is added is disposed at once.
        public void Add(IDisposable item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (_disposed) item.Dispose();
            else _items.Add(item);
        }

        // Removes the item and disposes it.
        public bool Remove(IDisposable item)
        {
            // A null item just gives false here, while UniRx's Remove throws ArgumentNullException
            // for null.
            if (!_items.Remove(item)) return false;
            item.Dispose();
            return true;
        }

        // Disposes every item; the container stays usable.
        public void Clear()
        {
            IDisposable[] items = _items.ToArray();
            _items.Clear();
            foreach (IDisposable item in items) item.Dispose();
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            Clear();
        }

        public bool Contains(IDisposable item) => _items.Contains(item);

        public void CopyTo(IDisposable[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

        public IEnumerator<IDisposable> GetEnumerator() => new List<IDisposable>(_items).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class Disposable
    {
        public static IDisposable Create(Action dispose) => System.Reactive.Disposables.Disposable.Create(dispose);
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            // Neither argument is checked here, while UniRx throws ArgumentNullException when the
            // disposable or the container is null.
            container.Add(disposable);
            return disposable;
        }

        // Disposed when the GameObject is destroyed (at once if it is gone already).
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            ObservableDestroyTrigger.Of(gameObject).AddDisposableOnDestroy(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null)
            {
                disposable.Dispose();
                return disposable;
            }
            return disposable.AddTo(component.gameObject);
        }
    }
}
