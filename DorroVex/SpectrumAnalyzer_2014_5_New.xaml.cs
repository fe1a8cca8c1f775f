/*
 * Declares the state of a WPF spectrum analyzer window as fields of a partial class, with no
 * methods of its own in this part. Instance fields hold per-window settings such as sizes, save
 * options and input flags. The public static fields are shared by every instance and can be
 * reached from other classes by the type name. Until code assigns them, numeric fields start at
 * zero, bools at false and references at null. Only the screen brush and grid color get values
 * here, and field initializers run before any constructor body.
 */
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

        /// <summary>
        /// Both times default to DateTime.MinValue until assigned, so any comparison made before
        /// setup sees the earliest possible date.
        /// </summary>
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

        /// <summary>
        /// Being static, these indexes are one value shared by every window instance, so a write
        /// from one window is seen by all others.
        /// </summary>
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

        /// <summary>
        /// These seven unit flags all start false, so no unit is selected until code sets one.
        /// </summary>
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
        /// <summary>
        /// The array stays null until it is allocated, and indexing it before that throws
        /// NullReferenceException.
        /// </summary>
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
        /// <summary>
        /// Opaque color with alpha 0xFF and red, green and blue each 0x40 (64 of 255), which gives
        /// a dark gray.
        /// </summary>
        System.Windows.Media.Color GColor = System.Windows.Media.Color.FromArgb(0xFF, 0x40, 0x40, 0x40);
        ColorPicker c;
        #endregion

        #region Constructor and Initialized

        #endregion
    }
}
