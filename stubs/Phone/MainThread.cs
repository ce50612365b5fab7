// The phone's main thread: one queue of work items, run by the thread that reads the commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Phone
{
    class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly int _threadId = Environment.CurrentManagedThreadId;
        int _operations;

        /// <summary>
        /// What the app threw out of a handler; a phone would show its crash dialog.
        /// </summary>
        public List<Exception> Crashes { get; } = new List<Exception>();

        public bool IsCurrent => Environment.CurrentManagedThreadId == _threadId;

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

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
        /// Runs queued work until the app is idle: nothing queued for 40 ms and no event handler
        /// still running (one that has waited 1.5 s with nothing queued counts as idle), until
        /// stop() says so, or for 30 s at most.
        /// </summary>
        public void RunUntilIdle(Func<bool> stop)
        {
            var quietSince = DateTime.UtcNow;
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (DateTime.UtcNow < deadline)
            {
                if (_queue.TryTake(out var item, 10))
                {
                    Run(item);
                    quietSince = DateTime.UtcNow;
                    continue;
                }
                if (stop())
                    return;
                var quiet = (DateTime.UtcNow - quietSince).TotalMilliseconds;
                if (quiet >= 40 && (Volatile.Read(ref _operations) <= 0 || quiet >= 1500))
                    return;
            }
        }

        void Run((SendOrPostCallback callback, object state) item)
        {
            try
            {
                item.callback(item.state);
            }
            catch (Exception ex)
            {
                Crashes.Add(ex);
            }
        }
    }
}
