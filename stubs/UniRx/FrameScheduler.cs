// Stand-in for UniRx's main-thread scheduler (UniRx is not available here): work runs in the engine's frames (Engine.Updated).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using UnityEngine;

namespace UniRx
{
    // Items are due at a game time (Time.time, scaled as UniRx's default scheduler is); each frame runs those that are due.
    // Work scheduled during a frame waits for the next one, so everything stays on the one thread and in order.
    internal sealed class FrameScheduler : IScheduler
    {
        internal static readonly FrameScheduler Instance = new FrameScheduler();

        private static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

        private readonly List<Item> _items = new List<Item>();
        private readonly List<Action> _everyFrame = new List<Action>();
        private long _sequence;

        static FrameScheduler()
        {
            Engine.Updated += Instance.RunFrame;
        }

        public DateTimeOffset Now => Epoch + TimeSpan.FromSeconds(Time.time);

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) => Schedule(state, TimeSpan.Zero, action);

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
            => Schedule(state, dueTime - Now, action);

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var item = new Item(this, Time.time + Math.Max(0.0, dueTime.TotalSeconds), _sequence++);
            item.Run = () => item.Result = action(this, state);
            _items.Add(item);
            return item;
        }

        // Calls the action once every frame from the next one on, until the returned handle is disposed.
        internal IDisposable EveryFrame(Action action)
        {
            var handle = new FrameHandle(this, action);
            _everyFrame.Add(handle.Call);
            return handle;
        }

        // Forgets all pending work (a new game world, e.g. after Engine.Reset).
        internal static void Reset()
        {
            Instance._items.Clear();
            Instance._everyFrame.Clear();
        }

        private void RunFrame()
        {
            foreach (Action call in _everyFrame.ToList()) Guard(call);
            double now = Time.time;
            List<Item> due = _items.Where(i => i.Due <= now).OrderBy(i => i.Due).ThenBy(i => i.Sequence).ToList();
            foreach (Item item in due) _items.Remove(item);
            foreach (Item item in due) if (!item.Disposed) Guard(item.Run);
        }

        // What one piece of work throws is reported to the engine; the rest of the frame's work still runs.
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Engine.Report(e); }
        }

        private sealed class Item : IDisposable
        {
            private readonly FrameScheduler _owner;

            public Item(FrameScheduler owner, double due, long sequence)
            {
                _owner = owner;
                Due = due;
                Sequence = sequence;
            }

            public double Due { get; }
            public long Sequence { get; }
            public Action Run;
            public IDisposable Result;
            public bool Disposed;

            public void Dispose()
            {
                Disposed = true;
                _owner._items.Remove(this);
                Result?.Dispose();
            }
        }

        private sealed class FrameHandle : IDisposable
        {
            private readonly FrameScheduler _owner;
            private readonly Action _action;
            private bool _disposed;

            public FrameHandle(FrameScheduler owner, Action action)
            {
                _owner = owner;
                _action = action;
            }

            public void Call()
            {
                if (!_disposed) _action();
            }

            public void Dispose()
            {
                _disposed = true;
                _owner._everyFrame.Remove(Call);
            }
        }
    }
}
