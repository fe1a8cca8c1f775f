/*
 * Holds the VNA window's shared static state: calibration tables, frequency and amplitude limits,
 * plot scales and trace colors. Once the window loads, it also arranges for its update handler to
 * be removed from timer.refresh when the window closes.
 */
namespace DorroVex
{
    using DorroVex;
    using CyUSB;
    using Microsoft.Win32;
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Printing;
    using System.Runtime;
    using System.Runtime.Versioning;
    using System.Security.Cryptography;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;


    public partial class VNA : Window
    {
        /// <summary>
        /// The calibration sweep measures one point per entry of the two 50-ohm tables (200), and
        /// the calibration file holds those points, so numberOfCalPoints is 200 too;
        /// calValueFrequency holds one frequency per table entry, since getCalValuesForEachFrequecy
        /// searches it whole and reads the tables at its last index.
        /// </summary>
        private static int numberOfCalPoints = 200;
        private static double[] fiftyOhmsGainCalValues = new double[200];
        private static double[] fiftyOhmsPhaseCalValues = new double[200];
        private static double[] calValueFrequency = new double[200];
        public static bool graphIscomplete = true;
        public static double defaultAmplitude = 2.0;
        public static double maxFrequency = 1.5e+08;
        public static double minFrequency = 1.0;
        public static double gainPlotTopScale = 10.0;
        public static double phasePlotTopScale = 225.0;
        public static double resistancePlotTopScale = 1000.0;
        public static double capacitancePlotTopScale = 20000.0;
        public static double inductancePlotTopScale = 20000.0;
        /// <summary>
        /// plotStartFrequency and startingFrequency both begin at 1e6, and stopFrequency at 1e7, so
        /// the default sweep lies inside the 1 to 1.5e8 limits above.
        /// </summary>
        public static double plotStartFrequency = 1e+06;
        public static double stopFrequency = 1e+07;
        private static double startingFrequency = 1e+06;
        public static bool windowResizingIstakingPlaceForTheMouse = false;
        /// <summary>
        /// Both dimensions are read from SignalGenerator.numData when VNA's statics are
        /// initialized; refSignal below is sized from the same value.
        /// </summary>
        public static int screenWidth = SignalGenerator.numData;
        public static int screenHeight = SignalGenerator.numData;
        public static double gainRange = 100.0;
        /// <summary>
        /// phaseRange is twice phasePlotTopScale (450 against 225).
        /// </summary>
        public static double phaseRange = 450.0;
        /// <summary>
        /// maxSweepAmp equals defaultAmplitude (2.0), so the default amplitude sits at the top of
        /// the 0.05 to 2.0 sweep range.
        /// </summary>
        public static double maxSweepAmp = 2.0;
        public static double minSweepAmp = 0.05;
        public static int[] refSignal = new int[SignalGenerator.numData];
        /// <summary>
        /// gainC and phaseC start with the same color strings as gainCS11 and phaseCS11 below.
        /// </summary>
        public static System.Windows.Media.Color gainC = ColorConverter.getColor("#ffff00");
        public static System.Windows.Media.Color phaseC = ColorConverter.getColor("#00ffff");
        private static System.Windows.Media.Color gainCS11 = ColorConverter.getColor("#ffff00");
        private static System.Windows.Media.Color phaseCS11 = ColorConverter.getColor("#00ffff");
        private static System.Windows.Media.Color gainCS21 = ColorConverter.getColor("#Fea801");
        private static System.Windows.Media.Color phaseCS21 = ColorConverter.getColor("#44ee24");
        private static System.Windows.Media.Color gainCS22 = ColorConverter.getColor("#ea07fe");
        private static System.Windows.Media.Color phaseCS22 = ColorConverter.getColor("#9baffe");
        private static System.Windows.Media.Color gainCS12 = ColorConverter.getColor("#FFFFD993");
        private static System.Windows.Media.Color phaseCS12 = ColorConverter.getColor("#FFD9A1FF");


        /// <summary>
        /// If GetWindow finds no host window, no Closed handler is attached. Delegate removal
        /// matches on target and method, so the new EventHandler built here removes an earlier
        /// subscription of this.update, and does nothing if none is present.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.Closed += delegate (object sender2, EventArgs e2) {
                    timer.refresh -= new EventHandler(this.update);
                };
            }
        }

        /// <summary>
        /// As a value type, assigning an impedance copies both parts instead of sharing them.
        /// </summary>
        private struct impedance
        {
            public double realPart;
            public double imgPart;
        }
    }
}
