#region Using directives

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CyUSB;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Markup;


#endregion

namespace DorroVex
{
    public partial class SpectrumAnalyzer : Window
    {
        #region Declaration

        Window measure;

        DateTime autoSaveStartingTime;
        DateTime autoSaveStoppingTime;
        String SaveDataFormat;
        string directoryPath;
        string autoSaveFilePostfix;
        string previousTime;
        int previousIndex;
        double previousWindowWidth;
        double previousWindowHeight;
        int pixelPerDiv;
        double labelWidthShortage;        // This small amount is what we need to move labels when we resize the window
        double mainGridHeightShoratge;

        public static int ch1dBDivIndex;
        public static int ch2dBDivIndex;

        double previousNyquist;

        double centerFrequency;
        public static double rangeCh1;
        public static double rangeCh2;

        public static int chNIndexMin;
        public static int NIndex;
        public static int chNIndex;
        double Nm;

        double ch1ProbeSettingPreAutoSet;
        double ch2ProbeSettingPreAutoSet;

        bool ch1voltageProbePreAutoSet;
        bool ch2voltageProbePreAutoSet;

        int spanFrequencyFactor; // For zooming
        int centerFrequencyfactor; // For zooming 

        int numberOfSamples; // The number of displayed samples

        bool timingBasedAutoSave;
        bool startSaving;
        bool getSaveInfo;
        bool letTheUserKnowAboutSave;
        bool SAwindowIsMaximized;
        bool SAwimdowSizeIsNormalizedAtTheStart;

        bool performAutoSet;
        bool once;
        public static bool SAresetIsDone;
        public static bool SAstop;
        public static bool SAhistory;
        public static bool highRes;
        public static bool measureFreq;
        public static bool ch1MeausreVolt;
        public static bool ch2MeausreVolt;
        public static bool SAhistographForever;
        public static bool SAaverage;
        public static bool SAsampling;
        public static bool SAshowRefSignal;
        bool lowestSpanPossible;
        bool refSignalIsLoaded;
        bool fineGridIsOn;
        bool screenColorIsDone;
        bool gridColorIsDone;
        bool ch1ColorIsDone;
        bool ch2ColorIsDone;
        bool centerFrequencyEnterIsPressed;
        bool spanFrequencyEnterIsPressed;
        bool numberOfAveragesEnterIsPressed;
        bool isCh2OnPreAutoSet;
        bool isCh1OnPreAutoSet;
        bool autoSetIsTakingPlace;
        bool ch1ProbeIsSelected;

        public static bool dBVTrue;
        public static bool dBuTrue;
        public static bool dBuVTrue;
        public static bool dBuWTrue;
        public static bool VRMSTrue;
        public static bool dBm50True;
        public static bool dBm600True;

        bool saveBinary;
        bool saveText;
        bool saveMatlab;
        bool saveCSV;
        bool[] commentIsAlreadyWritten;

        private double centFreq;
        private double bandwidthFrequency;
        private double bandwidthFreqResolution;
        private double bandwidthLowerLimit;
        private double centerFreqResolution;
        private double centerLowerLimit;
        private double centerUpperLimit;

        public static int ch1WindowsIndex;
        public static int ch2WindowsIndex;

        public static double startFrequency, stopFrequency, span, ch1PeakAmplitude, ch2PeakAmplitude;

        public static int start, stop, numberOfSignalsInSAhistoryMode, SAnumberOfAverages;

        public static double ch1dBVRange, ch2dBVRange;
        public static double ch1dBDiv, ch2dBDiv;
        SolidColorBrush screenBrush = new SolidColorBrush(Colors.White);
        System.Windows.Media.Color GColor = System.Windows.Media.Color.FromArgb(0xFF, 0x40, 0x40, 0x40);
        ColorPicker c;
        #endregion

        #region Constructor and Initialized
        /// <summary>
        /// Builds the window's starting state; the per-mode static flags are set later in the
        /// Loaded handler, not here.
        /// </summary>
        public SpectrumAnalyzer()
        {
            InitializeComponent();

            // Keeps the window from being made narrower than 790 units, so the laid-out controls
            // keep enough room.
            this.MinWidth = 790;

            Closed += PriveLiaDataProcessingSoftware1_5Window_Closed;

            autoSaveFilePostfix = "_AutoSaveFile_";

            previousTime = "";

            // Labels are shifted by this amount when the window is resized; it is kept a little
            // above the measured width so the gap next to the scope screen stays open after
            // resizing.
            labelWidthShortage = 35; // The real value is 34.2 but we need some more space because when we resize the window the gap with scope screen won't be fixed.
            mainGridHeightShoratge = 5.8;

            ch1voltageProbePreAutoSet = false;
            ch2voltageProbePreAutoSet = false;

            isCh2OnPreAutoSet = false;
            isCh1OnPreAutoSet = false;

            this.Loaded +=
                new System.Windows.RoutedEventHandler(this.PriveLiaDataProcessingSoftware1_5Window_Loaded);

            // The picker is built from the default dark grey grid colour, and the grid colour is
            // then read back from it, so the picker's value is the one in use from here on.
            this.c = new ColorPicker(this.GColor);
            GColor = this.c.GridColor;
            screenColorIsDone = false;
            gridColorIsDone = false;
            ch1ColorIsDone = false;
            ch2ColorIsDone = false;
            fineGridIsOn = false;
            refSignalIsLoaded = false;
            lowestSpanPossible = false;

            timingBasedAutoSave = false; // For timing-based auto save we set this flag to true.
            startSaving = false;
            // Starts true and the other save flags start false, so no saving happens until the
            // user has given save settings.
            getSaveInfo = true;
            letTheUserKnowAboutSave = false;
            SAwindowIsMaximized = false;
            SAwimdowSizeIsNormalizedAtTheStart = false;

            // One flag per channel, index 0 and 1, for whether that channel's comment has already
            // been written.
            commentIsAlreadyWritten = new bool[2] { false, false };

            ch1PeakAmplitude = 0.0;
            ch2PeakAmplitude = 0.0;

            // Number of samples shown on screen.
            numberOfSamples = 4000;
            //autoset part
            performAutoSet = false;
            // Starts true so the first pass through the autoset logic can tell it is the first.
            once = true;
            // Each grid division is 54 pixels high; this is also the step used when moving or
            // sizing items on the plot grid.
            pixelPerDiv = 54;

        }
        /// <summary>
        /// The static mode flags are shared by every window of this class, so they are reset each
        /// time a window loads instead of keeping the values left by an earlier window.
        /// </summary>
        private void PriveLiaDataProcessingSoftware1_5Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If this stayed true from before, a reset could be treated as done when none has
            // happened in this session.
            SAresetIsDone = false;     // We must set the reset to false at the start. if we don't set it to false the program might consider reset already happened but it has not.
            SAstop = false;
            SAhistory = false;
            highRes = false;         // Initially False
            measureFreq = false;     // Initially False
            ch1MeausreVolt = true;   // At the start we want to focus on Channel 1
            ch2MeausreVolt = false;  // Ch1 is focused at the start so en5able this only if user chooses it
            SAhistographForever = false;
            SAaverage = false;
            SAsampling = true;
            SAshowRefSignal = false;

            ch1WindowsIndex = 0;
            ch2WindowsIndex = 0;

            // Only one unit flag should be true at a time; dBV is the one selected at the start.
            dBVTrue = true;
            dBuTrue = false;
            dBuVTrue = false;
            dBuWTrue = false;
            VRMSTrue = false;
            dBm600True = false;
            dBm50True = false;

            // The calibration text stays hidden until it is needed.
            textBlockCal.Visibility = System.Windows.Visibility.Hidden;

            // Runs last, after every flag and unit above has been set.
            tryingToLocateMe();

        }

        #endregion
    }
}
