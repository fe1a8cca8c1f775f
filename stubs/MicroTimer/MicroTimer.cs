// Stand-in for the outside MicroTimer library (a microsecond timer that is not served by any
// registry). Only the members that the program calls: Interval (microseconds), Enabled,
// Start/Stop and the MicroTimerElapsed event. A background thread raises the event each
// Interval microseconds while the timer is enabled.
using System;
using System.Diagnostics;
using System.Threading;

namespace MicroTimerTest
{
    /// <summary>
    /// A background thread raises MicroTimerElapsed, sleeping while the next deadline is over 2000
    /// microseconds away and spinning nearer to it. Each event carries a count from 1 and the
    /// microseconds since Start. An Interval below 1 is stored as 1, and Stop only sets a flag that
    /// the loop reads on its next pass.
    /// </summary>
    public class MicroTimerEventArgs : EventArgs
    {
        public MicroTimerEventArgs(int timerCount, long elapsedMicroseconds)
        {
            TimerCount = timerCount;
            ElapsedMicroseconds = elapsedMicroseconds;
        }

        public int TimerCount { get; private set; }
        public long ElapsedMicroseconds { get; private set; }
    }

    public class MicroTimer
    {
        public delegate void MicroTimerElapsedEventHandler(object sender, MicroTimerEventArgs timerEventArgs);

        public event MicroTimerElapsedEventHandler MicroTimerElapsed;

        private long interval = 1000;
        private volatile bool stopRequested;
        private Thread thread;

        public long Interval
        {
            get { return Interval_; }
            set { Interval_ = value; }
        }

        private long Interval_
        {
            get { return Interlocked.Read(ref interval); }
            set { Interlocked.Exchange(ref interval, Math.Max(1, value)); }
        }

        public bool Enabled
        {
            get { return thread != null && thread.IsAlive; }
            set
            {
                if (value) Start();
                else Stop();
            }
        }

        public void Start()
        {
            if (Enabled) return;
            stopRequested = false;
            thread = new Thread(Run) { IsBackground = true, Priority = ThreadPriority.Highest };
            thread.Start();
        }

        public void Stop()
        {
            stopRequested = true;
        }

        private void Run()
        {
            Stopwatch watch = Stopwatch.StartNew();
            int count = 0;
            long next = Interval_;
            while (!stopRequested)
            {
                long now = watch.ElapsedTicks * 1000000 / Stopwatch.Frequency;
                if (now < next)
                {
                    if (next - now > 2000) Thread.Sleep(1);
                    else Thread.SpinWait(10);
                    continue;
                }
                MicroTimerElapsedEventHandler handler = MicroTimerElapsed;
                if (handler != null) handler(this, new MicroTimerEventArgs(++count, now));
                next += Interval_;
            }
        }
    }
}
