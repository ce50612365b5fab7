using System;
using Xamarin.Forms;

namespace BaseXamarinApp
{
    /// <summary>
    /// The cart session countdown. Setting CountDownMinutes starts counting down from that many
    /// minutes, one second per tick on the main thread; it stops at zero or when TimerCancel is
    /// set. One instance is shared by every navigation bar through Application.Properties.
    /// </summary>
    public class CountDownTimer
    {
        private int _countDownMinutes;
        private bool _isRunning;

        public bool IsVisible { get; set; }

        /// <summary>
        /// Setting true stops the countdown at the next tick, keeping the seconds left.
        /// </summary>
        public bool TimerCancel { get; set; }

        /// <summary>
        /// Seconds left.
        /// </summary>
        public int TotalSec { get; private set; }

        /// <summary>
        /// The time left as minutes and seconds, e.g. "04:59".
        /// </summary>
        public string Text
        {
            get { return string.Format("{0:00}:{1:00}", TotalSec / 60, TotalSec % 60); }
        }

        /// <summary>
        /// Setting it restarts the countdown from the full value; 0 stops it.
        /// </summary>
        public int CountDownMinutes
        {
            get { return _countDownMinutes; }
            set
            {
                _countDownMinutes = value;
                TotalSec = value * 60;
                if (TotalSec > 0)
                {
                    TimerCancel = false;
                    Start();
                }
            }
        }

        /// <summary>
        /// Only one tick loop runs at a time; a restart while it runs just resets TotalSec.
        /// </summary>
        private void Start()
        {
            if (_isRunning)
                return;

            _isRunning = true;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (TimerCancel || TotalSec <= 0)
                {
                    _isRunning = false;
                    return false;
                }

                TotalSec--;
                if (TotalSec == 0)
                {
                    _isRunning = false;
                    return false;
                }
                return true;
            });
        }
    }
}
