/*
 * A spectrum-analyzer window that builds its layout, and when Menu.TDRIsAvailable is set, strips
 * out the channel 2 panels and menu entries. It gives its buttons the shared brushes, calls
 * reset() and getGridLines(), and hooks update to the shared timer.refresh event. When the window
 * closes, it unhooks that handler. Display and measurement settings such as frequency limits, unit
 * flags and dB ranges are kept in public static fields, so they belong to the type rather than to
 * one window.
 */
using CyUSB;
using mOscilloscope;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Automation;
using System.Windows.Interop;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using System.Timers;
using Microsoft.Win32;
using System.Printing;

namespace DorviVan
{
    /// <summary>
    /// SpectrumAnalyzer
    /// </summary>
    public partial class SpectrumAnalyzer : Window, System.Windows.Markup.IComponentConnector
    {
        private Window measure = null;
        #region vairables
        string previousTime = "";
        int previousIndex = 0;
        /// <summary>
        /// The selectable dB-per-division steps, from 1 to 20 in whole numbers.
        /// </summary>
        int[] DbDivVals = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 };
        /// <summary>
        /// Powers of two from 2 up to 1024, one per index.
        /// </summary>
        int[] NVals = { 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024 };
        double previousWindowWidth = 920;
        double previousWindowHeight = 720;

        /// <summary>
        /// Splits the sample count into ten grid divisions; for example, 1000 samples would give
        /// 100 per division.
        /// </summary>
        int pixelPerDiv = SignalGenerator.numData / 10;

        /// <summary>
        /// Index of the 2 dB/div entry in the channel table. Array.IndexOf returns -1 if 2 is not
        /// in that table.
        /// </summary>
        int ch1dBDivIndex = Array.IndexOf(Ch1.ch1_dbDiv, 2);
        int ch2dBDivIndex = Array.IndexOf(Ch2.ch2_dbDiv, 2);
        int chNIndexMin = 0;

        double centFreq = 10000;
        double bandwidthFrequency = 1000;
        double previousNyquist = 10000;
        double centerFrequency;

        double bandwidthFreqResolution = 1;
        double bandwidthLowerLimit = 1;

        double centerFreqResolution = 1;
        double centerLowerLimit;
        double centerUpperLimit;

        double labelWidthShortage = 0;
        double mainGridHeightShoratge = 0;

        int NIndex;
        int chNIndex;
        int spanFrequencyFactor = 1;
        int centerFrequencyfactor = 1;
        int numberOfSamples;

        bool SAwindowIsMaximized = false;
        bool SAwimdowSizeIsNormalizedAtTheStart = true;

        bool performAutoSet = false;
        bool once = false;
        bool lowestSpanPossible = false;

        bool refSignalIsLoaded = false;
        public static bool SAresetIsDone = false;
        bool fineGridIsOn = true;
        
        bool screenColorIsDone = false, gridColorIsDone = false, ch1ColorIsDone = false, ch2ColorIsDone = false;
        bool centerFrequencyEnterIsPressed = false, spanFrequencyEnterIsPressed = false, numberOfAveragesEnterIsPressed = false;
        bool isCh2OnPreAutoSet = false;
        bool isCh1OnPreAutoSet = false;
        bool autoSetIsTakingPlace = false;
        bool ch1ProbeIsSelected = false;
       

        public static double startFrequency = 0;
        public static double stopFrequency = 0;
        public static double span = 0;
        
        public static bool SAstop = false;
        public static bool SAhistory = false;
        public static bool highRes = false, measureFreq = false, ch1MeausreVolt = false, ch2MeausreVolt = false;  
        public static bool SAhistographForever = false;
        public static bool SAaverage;
        public static bool SAsampling;
        public static double rangeCh1 = 10, rangeCh2 = 10;
        public static double ch1PeakAmplitude, ch2PeakAmplitude;
        double ch1ProbeSettingPreAutoSet;
        double ch2ProbeSettingPreAutoSet;
        bool ch1voltageProbePreAutoSet = false, ch2voltageProbePreAutoSet = false;

        public static bool SAshowRefSignal = false;
        public static bool dBVTrue = true, dBuTrue = false, dBuVTrue = false, dBuWTrue = false, VRMSTrue = false, dBm50True = false, dBm600True = false;
        /// <summary>
        /// One flag per comment slot, 31 in total. All start false.
        /// </summary>
        bool[] commentIsAlreadyWritten = new bool [31];
        /// <summary>
        /// Indexes for Ch 1 and Ch 2 windows 
        /// </summary>
        public static int ch1WindowsIndex = 0;
        public static int ch2WindowsIndex = 0;

        /// <summary>
        /// start and stop are inclusive pixel indices, so stop is the last active pixel, one less
        /// than the count.
        /// </summary>
        public static int start = 0, stop = numberOfActivePixels-1;
        public static int numberOfSignalsInSAhistoryMode = 0;
        public static int SAnumberOfAverages = 1;
        
        

        
        public static double ch1dBVRange = 10, ch2dBVRange = 10;
        public static double ch1dBDiv = 2, ch2dBDiv = 2;
        

        SolidColorBrush screenBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);
        Color GColor = Colors.Silver;
        ColorPicker c = new ColorPicker();

        #endregion


        public SpectrumAnalyzer() {
            InitializeComponent();
            // With TDR available, only channel 1 is offered. The channel 2 borders are removed and
            // the remaining panels are shifted to fill the gap.
            if (Menu.TDRIsAvailable)
            {
                borderChannelsEveryThing.Children.Remove(borderCh2);
                borderCh1.Margin = new System.Windows.Thickness(0, 50, 0, 0);
                borderSampling.Margin = new System.Windows.Thickness(30, 0, 0, 0);
              
                menuOptions.Items.RemoveAt(0);
                // The earlier RemoveAt(0) shifts every item down by one, so this removes the item
                // that was originally at index 4.
                menuOptions.Items.RemoveAt(3);
                 
                stackPanelBottomResizedWindow.Children.Remove(borderCh2VoltageResizedWindow);
                stackPanelTopResizedWindow.Children.Remove(borderCh2ResizedWindow);
                menuResizedWindowOptions.Items.RemoveAt(1);
                // After RemoveAt(1), the later items shift down by one, so this removes the item
                // originally at index 4.
                menuResizedWindowOptions.Items.RemoveAt(3);
            }
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;
            print.Background = paint.getUtilityBrush();
            savePlot.Background = paint.getUtilityBrush();
            openPlot.Background = paint.getUtilityBrush();
            print.Background = paint.getUtilityBrush();
            resetButton.Background = paint.getUtilityBrush();
            saveSetting.Background = paint.getUtilityBrush();
            recallSetting.Background = paint.getUtilityBrush();
            buttonCalibrate.Background = paint.getUtilityBrush();
            buttonSaveRef.Background = paint.getUtilityBrush();
            buttonLoadRef.Background = paint.getUtilityBrush();
            help.Background = paint.getUtilityBrush();
            optionButton.Background = paint.getUtilityBrush();
            autoSetButton.Background = paint.getUtilityBrush();
            buttonDecreaseNyquist.Background = paint.getBrush();
            buttonIncreaseNyquist.Background = paint.getBrush();
            buttonMeausreNormalSize.Background = paint.getBrush();
            reset();
            // Replaced after reset() with a new array, so all 31 flags are false once the
            // constructor finishes.
            commentIsAlreadyWritten = new bool[31];
            getGridLines();
            // update runs on every timer refresh. The handler must be detached when the window
            // closes, or the timer keeps calling into a closed window.
            timer.refresh += new EventHandler(update);
            
            this.Loaded+=delegate
            {
                // Called on a Window, GetWindow returns that same window. The Closed hook
                // therefore attaches to this analyzer itself.
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                        window.Closed+=delegate
                        {
                            // Removing a newly created delegate still works, because delegates are
                            // equal when they share the same target and method. This detaches the
                            // handler added in the constructor.
                            timer.refresh -= new EventHandler(update);
                        };
                }
            };
        }
    }
}
