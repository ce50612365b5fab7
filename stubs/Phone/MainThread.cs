// The phone's main thread: one queue of work items, run by the thread that reads the commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Phone
{
    class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state, bool tick)> _queue = new BlockingCollection<(SendOrPostCallback, object, bool)>();
        readonly int _threadId = Environment.CurrentManagedThreadId;
        int _operations;

        /// <summary>
        /// The main thread of the app that started the work at hand: timers and tasks carry it
        /// along, so an app that was closed (an earlier session in the same process) can't post to
        /// the app that runs now.
        /// </summary>
        public static readonly AsyncLocal<MainThread> Owner = new AsyncLocal<MainThread>();

        /// <summary>
        /// What the app threw out of a handler; a phone would show its crash dialog.
        /// </summary>
        public List<Exception> Crashes { get; } = new List<Exception>();

        public bool IsCurrent => Environment.CurrentManagedThreadId == _threadId;

        bool _inTick;

        /// <summary>
        /// Work posted while a timer's tick runs belongs to the tick.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state, _inTick && IsCurrent));

        /// <summary>
        /// A timer's tick: run like any work, but a timer ticking on its own (a countdown shown
        /// every second) does not keep the app from being idle.
        /// </summary>
        public void PostTick(SendOrPostCallback d) => _queue.Add((d, null, true));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// async void methods (every event handler) count themselves here while they run.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        /// <summary>
        /// The event handlers still running.
        /// </summary>
        public int Operations => Volatile.Read(ref _operations);

        /// <summary>
        /// Runs after each work item, to note what the screen showed meanwhile.
        /// </summary>
        public Action AfterWork { get; set; }

        /// <summary>
        /// Runs queued work until the app is idle: nothing queued for 40 ms and no event handler
        /// still running but the given number that were already waiting (one that has waited
        /// `patience` ms, 1.5 s, with nothing queued counts as idle), until stop() says so, or for
        /// 30 s at most.
        /// </summary>
        public void RunUntilIdle(Func<bool> stop, int waiting = 0, int patience = 1500)
        {
            var quietSince = DateTime.UtcNow;
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (DateTime.UtcNow < deadline)
            {
                if (_queue.TryTake(out var item, 10))
                {
                    Run(item);
                    if (!item.tick)
                        quietSince = DateTime.UtcNow;
                    continue;
                }
                if (stop())
                    return;
                var quiet = (DateTime.UtcNow - quietSince).TotalMilliseconds;
                if (quiet >= 40 && (Volatile.Read(ref _operations) <= waiting || quiet >= patience))
                    return;
            }
        }

        void Run((SendOrPostCallback callback, object state, bool tick) item)
        {
            _inTick = item.tick;
            try
            {
                item.callback(item.state);
            }
            catch (Exception ex)
            {
                Crashes.Add(ex);
            }
            finally
            {
                _inTick = false;
                AfterWork?.Invoke();
            }
        }
    }
}
