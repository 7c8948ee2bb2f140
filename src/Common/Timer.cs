/*
 * Runs a callback repeatedly on the thread pool, once per interval, until it is stopped. Each
 * Start disposes the running System.Threading.Timer and creates a new one. Every tick checks that
 * its own timer is still the current one, so ticks from a replaced timer are ignored.
 */
using System;

namespace Brilavel.EsuControl.Core.Common
{
    /// <summary>
    /// Calls back every interval milliseconds between Start and Stop; Start restarts the count
    /// from zero.
    /// </summary>
    public class Timer
    {
        private readonly TimerCallback _callback;
        private readonly object _state;
        private readonly int _interval;
        private readonly object _lock = new object();
        private System.Threading.Timer _timer;

        public Timer(TimerCallback callback, object state, int interval)
        {
            if (callback == null)
                throw new ArgumentNullException("callback");
            if (interval <= 0)
                throw new ArgumentOutOfRangeException("interval");

            _callback = callback;
            _state = state;
            _interval = interval;
        }

        public void Start()
        {
            lock (_lock)
            {
                Stop();
                System.Threading.Timer timer = null;
                // The timer is created paused. This lets the lambda's captured variable hold the
                // instance before any tick can read it.
                timer = new System.Threading.Timer(s => OnTick(timer), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                _timer = timer;
                // The first tick comes one full interval after Start; for example, an interval of
                // 1000 ms gives ticks at 1 s, 2 s and so on.
                timer.Change(_interval, _interval);
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }

        private void OnTick(System.Threading.Timer timer)
        {
            // A tick already queued when the timer was stopped or restarted is dropped.
            lock (_lock)
            {
                if (!ReferenceEquals(timer, _timer))
                    return;
            }
            // The callback runs outside the lock, so a slow callback does not hold up Start or
            // Stop on other threads.
            _callback(_state);
        }
    }
}
