// Stand-in for UniRx's ReactiveCollection and ReactiveDictionary with their change events (UniRx is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public struct CollectionAddEvent<T>
    {
        public CollectionAddEvent(int index, T value)
        {
            Index = index;
            Value = value;
        }

        public int Index { get; }

        public T Value { get; }
    }

    public struct CollectionRemoveEvent<T>
    {
        public CollectionRemoveEvent(int index, T value)
        {
            Index = index;
            Value = value;
        }

        public int Index { get; }

        public T Value { get; }
    }

    public struct DictionaryAddEvent<TKey, TValue>
    {
        public DictionaryAddEvent(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; }

        public TValue Value { get; }
    }

    public struct DictionaryReplaceEvent<TKey, TValue>
    {
        public DictionaryReplaceEvent(TKey key, TValue oldValue, TValue newValue)
        {
            Key = key;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public TKey Key { get; }

        public TValue OldValue { get; }

        public TValue NewValue { get; }
    }

    /// <summary>
    /// SetItem is not overridden, so assigning through the indexer raises no event here, unlike
    /// UniRx's ReactiveCollection, which publishes a replace event.
    /// </summary>
    public class ReactiveCollection<T> : Collection<T>
    {
        private readonly System.Reactive.Subjects.Subject<CollectionAddEvent<T>> _add = new System.Reactive.Subjects.Subject<CollectionAddEvent<T>>();
        private readonly System.Reactive.Subjects.Subject<CollectionRemoveEvent<T>> _remove = new System.Reactive.Subjects.Subject<CollectionRemoveEvent<T>>();
        private readonly System.Reactive.Subjects.Subject<int> _count = new System.Reactive.Subjects.Subject<int>();

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            _add.OnNext(new CollectionAddEvent<T>(index, item));
            _count.OnNext(Count);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            _remove.OnNext(new CollectionRemoveEvent<T>(index, item));
            _count.OnNext(Count);
        }

        protected override void ClearItems()
        {
            int before = Count;
            base.ClearItems();
            if (before > 0) _count.OnNext(Count);
        }

        public IObservable<CollectionAddEvent<T>> ObserveAdd() => _add;

        public IObservable<CollectionRemoveEvent<T>> ObserveRemove() => _remove;

        // notifyCurrentCount: a new observer first gets the count at that moment.
        public IObservable<int> ObserveCountChanged(bool notifyCurrentCount = false)
        {
            if (!notifyCurrentCount) return _count;
            return Rx.Defer(() => Rx.StartWith(_count, Count));
        }
    }

    public class ReactiveDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _inner = new Dictionary<TKey, TValue>();
        private readonly System.Reactive.Subjects.Subject<DictionaryAddEvent<TKey, TValue>> _add = new System.Reactive.Subjects.Subject<DictionaryAddEvent<TKey, TValue>>();
        private readonly System.Reactive.Subjects.Subject<DictionaryReplaceEvent<TKey, TValue>> _replace = new System.Reactive.Subjects.Subject<DictionaryReplaceEvent<TKey, TValue>>();

        // Setting an existing key is a replace, a new key an add.
        public TValue this[TKey key]
        {
            get => _inner[key];
            set
            {
                if (_inner.TryGetValue(key, out TValue old))
                {
                    _inner[key] = value;
                    _replace.OnNext(new DictionaryReplaceEvent<TKey, TValue>(key, old, value));
                }
                else
                {
                    _inner[key] = value;
                    _add.OnNext(new DictionaryAddEvent<TKey, TValue>(key, value));
                }
            }
        }

        public ICollection<TKey> Keys => _inner.Keys;

        public ICollection<TValue> Values => _inner.Values;

        public int Count => _inner.Count;

        public bool IsReadOnly => false;

        public void Add(TKey key, TValue value)
        {
            _inner.Add(key, value);
            _add.OnNext(new DictionaryAddEvent<TKey, TValue>(key, value));
        }

        public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        /// <summary>
        /// Clearing raises no event here, while UniRx's ReactiveDictionary publishes a reset and,
        /// when keys were there, the new count.
        /// </summary>
        public void Clear() => _inner.Clear();

        public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_inner).Contains(item);

        public bool ContainsKey(TKey key) => _inner.ContainsKey(key);

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)_inner).CopyTo(array, arrayIndex);

        /// <summary>
        /// Neither Remove overload raises an event here, while UniRx's ReactiveDictionary publishes
        /// a remove event and a count change when an entry was removed.
        /// </summary>
        public bool Remove(TKey key) => _inner.Remove(key);

        public bool Remove(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_inner).Remove(item);

        public bool TryGetValue(TKey key, out TValue value) => _inner.TryGetValue(key, out value);

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _inner.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public IObservable<DictionaryAddEvent<TKey, TValue>> ObserveAdd() => _add;

        public IObservable<DictionaryReplaceEvent<TKey, TValue>> ObserveReplace() => _replace;
    }
}
