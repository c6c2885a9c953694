/*
 * Raises a single callback after a wait and, when Repeat is set, keeps raising it at a steady
 * period until stopped. Set (or Start) stores a payload and arms a one-shot timer with
 * MillisecondsTimeoutFirst. Each expiry disarms the timer under objSync, raises Elapsed with the
 * stored payload, then re-arms with MillisecondsTimeout if Repeat is on and Stop has not been
 * called since the last Set. Calling Set again before expiry replaces the payload and restarts the
 * first wait.
 */
using System;
using System.Timers;

namespace BrataNex
{
    public class DetentionReporter : IDisposable
    {
        readonly object objSync;
        private Timer timer;
        private object currentValue;
        /// <summary>
        /// Stop sets this and Set clears it; it is checked after a handler returns, so a tick
        /// already in progress does not re-arm the timer after Stop.
        /// </summary>
        private bool isStopPending;

        /// <summary>
        /// 是否重复
        /// </summary>
        public bool Repeat { get; set; }
        /// <summary>
        /// 毫秒超时
        /// </summary>
        public double MillisecondsTimeout { get; set; }
        public double MillisecondsTimeoutFirst { get; set; }

        /// <summary>
        /// 超时事件
        /// </summary>
        public event DetentionElapsedEventHandler Elapsed;

        public DetentionReporter()
        {
            this.objSync = new object();
            this.timer = new Timer();
            this.timer.Interval = 500;
            // Each tick fires once, and the next wait is scheduled only after the handler returns,
            // so Elapsed calls never overlap. With a first wait of 200, a period of 1000 and a
            // handler that takes 300 ms, calls start at 200, 1500 and 2800.
            this.timer.AutoReset = false;

            this.timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);

            Repeat = false;
            MillisecondsTimeout = 500;
            MillisecondsTimeoutFirst = 500;

        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="method"></param>
        /// <returns></returns>
        public static DetentionReporter Create(Action<DetentionElapsedEventArgs> method,
            double timeoutFirst, double timeout, bool repeat = false)
        {
            var reporter = new DetentionReporter { MillisecondsTimeout = timeout, MillisecondsTimeoutFirst = timeoutFirst, Repeat = repeat };
            reporter.Elapsed += (s, e) => { method(e); };
            return reporter;
        }

        /// <summary>
        /// 设置
        /// </summary>
        public void Set()
        {
            this.Set(null);
        }

        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="value"></param>
        public void Set(object value)
        {
            lock (this.objSync)
            {
                this.currentValue = value;
                this.isStopPending = false;

                this.timer.Interval = this.MillisecondsTimeoutFirst;
                this.timer.Enabled = true;
                this.timer.Start();
            }
        }

        public void Start(object value = null)
        {
            this.Set(value);
        }

        public void Stop()
        {
            lock (this.objSync)
            {
                this.isStopPending = true;

                this.timer.Enabled = false;
                this.timer.Stop();
            }
        }

        public virtual void Dispose()
        {
            this.timer.Elapsed -= new ElapsedEventHandler(timer_Elapsed);
            this.timer.Dispose();
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (this.objSync)
            {
                this.timer.Enabled = false;
                this.timer.Stop();
            }

            // Elapsed is raised outside the lock, so handlers and other threads can call Set or
            // Stop while it runs without waiting on objSync.
            if (this.Elapsed != null)
                this.Elapsed(this, new DetentionElapsedEventArgs(this.currentValue));

            lock (this.objSync)
            {
                if (this.Repeat && !this.isStopPending)
                {
                    this.timer.Enabled = this.Repeat;

                    this.timer.Interval = this.MillisecondsTimeout;
                    this.timer.Start();
                }
            }
        }
    }
}
