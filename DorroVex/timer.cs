using System;
using System.Windows.Threading;

namespace DorroVex
{
    /// <summary>
    /// The program's refresh clock. Constructing one starts a dispatcher timer on the thread that
    /// created it; each tick acquires a block on the hardware-timed steps, except while a
    /// calibration worker reads the instrument (the software-timed steps are paced by the micro
    /// timers), and then raises refresh, to which every open window
    /// subscribes its update. PerformOperation acquires one block, also on demand for the
    /// program's API (Scope, Spectrum) and the cable analyzer.
    /// </summary>
    class timer
    {
        public static event EventHandler refresh;

        public timer()
        {
            StartTimer(1);  // call at 1 mS intervals
        }

        private void StartTimer(int refreshRate)
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, refreshRate);
            timer.Tick += new EventHandler(Each_Tick);
            timer.Start();
        }

        /// <summary>
        /// Acquires one block from the instrument (or the demo signals) into the plot buffers.
        /// </summary>
        public static void PerformOperation()
        {
            SignalGenerator.generateData();
        }

        private void Each_Tick(object o, EventArgs sender)
        {
            if (SignalGenerator.hardwareBasedTiming && !InitializeTheInstrument.calibrationInProgress && !SignalGenerator.calibrationIsBeingDone)
                PerformOperation();
            if (refresh != null)
                refresh(this, new EventArgs());
        }
    }
}
