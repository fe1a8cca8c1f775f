/*
 * Holds the Bode analyzer's shared defaults: sweep mode, plot scales and ranges, amplitude limits,
 * measurement-mode flags and channel colors. Because the fields are static, every analyzer
 * instance reads and writes the same values. It also has a handler that detaches update from the
 * refresh timer once the hosting window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace DorviVan
{
    public partial class bodeAnalyzer : Window
    {

        #region Settings and close hook
        static double time = 0; //this time does not represent anything other than the number of times tick event updates AD2 variables
        public static bool graphIscomplete = true;
        public static bool linearSweep = false;
        public static bool linearVerticalScale = false;
        public static bool defineAmplitudeIsReset = false;

        /// <summary>
        /// Resistance is the mode selected at start; capacitance and inductance start off.
        /// </summary>
        public static bool resistance = true;
        public static bool capacitance = false;
        public static bool inductance = false;

        public static double defaultAmplitude = 2.0;

        public static double maxFrequency = 1.5e+08; //150MHz

        public static double gainPlotTopScale = 10;
        public static double phasePlotTopScale = 225;
        public static double resistancePlotTopScale = 1000;
        public static double capacitancePlotTopScale = 20000;
        public static double inductancePlotTopScale = 20000;

        public static bool bodeWindowResizingIstakingPlaceForTheMouse = false;
        public static bool ImpedanceIsBeingMeasured = false;
        public static bool amplitudeWindowIsAdded = false;

        /// <summary>
        /// These are set only once, from SignalGenerator.numData, when the class is first
        /// initialized, so later changes to numData are not reflected here.
        /// </summary>
        public static int bodeScreenWidth = SignalGenerator.numData;
        public static int bodeScreenHeight = SignalGenerator.numData;

        public static double ch1GainRange = 100;
        public static double ch2PhaseRange = 450;

        public static double resistanceRange = 1000;
        public static double capacitanceRange = 20000;
        public static double inductanceRange = 20000;

        /// <summary>
        /// The sweep amplitude is bounded to 0.05 through 6, and defaultAmplitude (2.0) lies inside
        /// that range.
        /// </summary>
        public static double maxSweepAmp = 6;
        public static double minSweepAmp = 0.05;

        public static int[] bodeRefSignal = new int[SignalGenerator.numData];

        public static System.Windows.Media.Color bodeCh1C = ColorConverter.getColor("#ffff00"); //this is how we control CH1 and CH2 colors. We dont change them in Display Options !!
        public static System.Windows.Media.Color bodeCh2C = ColorConverter.getColor("#00ffff");

        /// <summary>
        /// unhooks the display update from the refresh timer when the hosting window closes
        /// </summary>
        private void unhookUpdateOnClose(object sender, RoutedEventArgs e)
        {
            // GetWindow returns null when this element is not yet inside a window, and in that
            // case no close hook is attached.
            Window win = Window.GetWindow(this);

            if (win != null)
            {
                win.Closed += (sender2, e2) =>
                {
                    // A new delegate for the same target and method compares equal, so this
                    // removes the existing subscription. Without it, the timer would keep
                    // referencing this object and calling update after the window closes.
                    timer.refresh -= new System.EventHandler(this.update);
                };
            }

        }

        #endregion

    }
}
