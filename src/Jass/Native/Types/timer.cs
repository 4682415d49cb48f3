using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using DotaHIT.Jass.Native.Events;

namespace DotaHIT.Jass.Native.Types
{
    /// <summary>
    /// A timer of the game, running in real time. When it expires it calls its callback, then the
    /// expire events of triggers, with {"timer": this timer}; a periodic one starts again.
    /// </summary>
    public class timer : agent
    {
        private Timer clock;
        private readonly Stopwatch watch = new Stopwatch();
        private double timeout;
        private bool periodic;
        private int run;
        private DHJassEventHandler callback, expireEvents;

        /// <summary>
        /// Seconds since the timer started, or since its last period; its timeout once it has expired.
        /// </summary>
        public double Elapsed
        {
            get { return Math.Min(watch.Elapsed.TotalSeconds, timeout); }
        }

        public double Remaining
        {
            get { return timeout - Elapsed; }
        }

        /// <summary>
        /// One callback: a later call replaces it.
        /// </summary>
        public void SetCallback(DHJassEventHandler handler)
        {
            callback = handler;
        }

        /// <summary>
        /// Expire events stay beside the callback: each added one runs on every expiry.
        /// </summary>
        public void AddExpireEvent(DHJassEventHandler handler)
        {
            expireEvents += handler;
        }

        public void start(double timeout, bool periodic)
        {
            lock (DHJassExecutor.SyncRoot)
            {
                this.timeout = Math.Max(timeout, 0);
                this.periodic = periodic;
                int period = (int)(this.timeout * 1000);
                clock?.Dispose();
                watch.Restart();
                clock = new Timer(Expire, ++run, period, periodic ? Math.Max(period, 1) : Timeout.Infinite);
            }
        }

        /// <summary>
        /// Runs after the script run that holds the executor, and not at all once the timer was
        /// started again or destroyed.
        /// </summary>
        private void Expire(object startedRun)
        {
            lock (DHJassExecutor.SyncRoot)
            {
                if ((int)startedRun != run)
                    return;
                if (periodic)
                    watch.Restart();
                else
                    watch.Stop();
                (callback + expireEvents)?.Invoke(this, new DHJassEventArgs(new Dictionary<string, object> { { "timer", this } }));
            }
        }

        public override void destroy()
        {
            lock (DHJassExecutor.SyncRoot)
            {
                run++;
                clock?.Dispose();
                watch.Stop();
                base.destroy();
            }
        }
    }
}
