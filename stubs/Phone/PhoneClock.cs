// The phone's clock and Device.StartTimer: timers run on the main thread as real time passes, and
// the `wait` command moves the clock on, running every timer that falls due on the way.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Phone
{
    class PhoneClock
    {
        class PhoneTimer
        {
            public DateTime Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
            public bool Queued;
        }

        readonly MainThread _mainThread;
        readonly List<PhoneTimer> _timers = new List<PhoneTimer>();
        readonly Timer _checker;
        TimeSpan _offset;

        public PhoneClock(MainThread mainThread)
        {
            _mainThread = mainThread;
            _checker = new Timer(_ => QueueDueTimers(), null, 50, 50);
        }

        public DateTime Now
        {
            get { lock (_timers) return DateTime.Now + _offset; }
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (_timers)
                _timers.Add(new PhoneTimer { Due = Now + interval, Interval = interval, Callback = callback });
        }

        void QueueDueTimers()
        {
            lock (_timers)
            {
                foreach (var timer in _timers.Where(t => !t.Queued && t.Due <= Now))
                {
                    timer.Queued = true;
                    _mainThread.PostTick(_ => Fire(timer));
                }
            }
        }

        void Fire(PhoneTimer timer)
        {
            bool again = false;
            try
            {
                again = timer.Callback();
            }
            finally
            {
                lock (_timers)
                {
                    timer.Queued = false;
                    if (again)
                        timer.Due = Now + timer.Interval;
                    else
                        _timers.Remove(timer);
                }
            }
        }

        /// <summary>
        /// Moves the clock on by the given time, on the main thread: each timer that falls due on
        /// the way runs at its own time, in order, with the main thread's work in between.
        /// </summary>
        public void Advance(TimeSpan by, Action settle)
        {
            var target = Now + by;
            while (true)
            {
                PhoneTimer next;
                lock (_timers)
                {
                    next = _timers.Where(t => !t.Queued && t.Due <= target).OrderBy(t => t.Due).FirstOrDefault();
                    if (next == null)
                        break;
                    var step = next.Due - Now;
                    if (step > TimeSpan.Zero)
                        _offset += step;
                    next.Queued = true;
                }
                try
                {
                    Fire(next);
                }
                catch (Exception ex)
                {
                    _mainThread.Crashes.Add(ex);
                }
                settle();
            }
            lock (_timers)
                _offset += target - Now;
        }
    }
}
