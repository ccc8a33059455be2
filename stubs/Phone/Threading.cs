// Stand-in for the Windows Phone platform (System.Windows.Threading): one dispatcher whose queue the
// host pumps on the UI thread, and timers on a clock that only the host moves.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace System.Windows.Threading
{
    /// <summary>
    /// BeginInvoke may be called from any thread; the actions run when the host pumps.
    /// </summary>
    public sealed class Dispatcher
    {
        private readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        private readonly AutoResetEvent signal = new AutoResetEvent(false);
        internal readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();

        internal static Dispatcher Current = new Dispatcher();

        /// <summary>
        /// The timers' clock; it moves only when the host waits.
        /// </summary>
        internal TimeSpan Clock;

        public void BeginInvoke(Action a)
        {
            queue.Enqueue(a);
            signal.Set();
        }

        internal bool TryTake(out Action a) { return queue.TryDequeue(out a); }

        internal int Count { get { return queue.Count; } }

        internal bool WaitForWork(int milliseconds) { return !queue.IsEmpty || signal.WaitOne(milliseconds); }

        /// <summary>
        /// Moves the clock and queues the tick of every timer that comes due, in time order.
        /// </summary>
        internal void Advance(TimeSpan by)
        {
            TimeSpan end = Clock + by;
            while (true)
            {
                DispatcherTimer next = Timers.Where(t => t.Due <= end).OrderBy(t => t.Due).FirstOrDefault();
                if (next == null)
                {
                    break;
                }
                Clock = next.Due;
                next.Due = next.Due + (next.Interval > TimeSpan.Zero ? next.Interval : TimeSpan.FromTicks(1));
                BeginInvoke(next.RaiseTick);
            }
            Clock = end;
        }

        /// <summary>
        /// A new app starts with an empty queue and no timers.
        /// </summary>
        internal static void Reset() { Current = new Dispatcher(); }
    }

    public class DispatcherTimer
    {
        private readonly Dispatcher dispatcher = Dispatcher.Current;
        internal TimeSpan Due;

        public TimeSpan Interval { get; set; }
        public bool IsEnabled { get; private set; }
        public event EventHandler Tick;

        public void Start()
        {
            Due = dispatcher.Clock + Interval;
            if (!IsEnabled)
            {
                IsEnabled = true;
                dispatcher.Timers.Add(this);
            }
        }

        public void Stop()
        {
            IsEnabled = false;
            dispatcher.Timers.Remove(this);
        }

        internal void RaiseTick()
        {
            if (IsEnabled)
            {
                Tick?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
