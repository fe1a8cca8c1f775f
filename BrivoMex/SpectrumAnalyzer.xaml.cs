/*
 * Builds a spectrum analyzer window. The constructor drops the second-channel controls when the
 * TDR flag is set and the setup is not a demo, then paints the title bar and buttons from shared
 * brushes. It then resets state, sets up grid lines and subscribes update to the shared timer's
 * refresh event, removing that subscription when the window closes. Static fields keep settings,
 * FFT index ranges, peak amplitudes and unit flags readable by other code and across window
 * instances. The #undef directives remove the DEBUG and WINDOWSIZE symbols for this file only, so
 * any #if blocks that test them are compiled out.
 */
#undef DEBUG
#undef WINDOWSIZE
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using BrivoMex.graph;
using BrivoMex.FFT;
using BrivoMex.html;

namespace BrivoMex
{
    /// <summary>
    /// Interaction logic for SpectrumAnalyzer.xaml
    /// </summary>
    public partial class SpectrumAnalyzer : Window
    {
        public SpectrumAnalyzer()
        {
            InitializeComponent();

            // The nested ifs mean channel 2 is removed only when TDR is available and the setup is
            // not for demo; in every other case both channels stay.
            if (Menu.TDRIsAvailable)
                if (!calibrationWindow.setUpIsForDemo)
                {
                    borderChannelsEveryThing.Children.Remove(borderCh2);
                    borderCh1.Margin = new Thickness(0, 50, 0, 0);
                    borderSampling.Margin = new Thickness(30, 0, 0, 0);
                    // The second RemoveAt runs on the shortened list, so it removes the item that
                    // was at index 4; for items A,B,C,D,E, removing 0 leaves B,C,D,E, and removing
                    // 3 drops E. The menu must hold at least five items, or RemoveAt throws.
                    menuOptions.Items.RemoveAt(0);
                    menuOptions.Items.RemoveAt(3);

                    stackPanelBottomResizedWindow.Children.Remove(borderCh2VoltageResizedWindow);
                    stackPanelTopResizedWindow.Children.Remove(borderCh2ResizedWindow);
                    // As above, indices shift after the first removal, so this pair removes the
                    // items that were at indices 1 and 4.
                    menuResizedWindowOptions.Items.RemoveAt(1);
                    menuResizedWindowOptions.Items.RemoveAt(3);
                }


            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;

            // Utility buttons get the utility brush, while the Nyquist and measure buttons below
            // get the plain brush.
            print.Background = paint.getUtilityBrush();
            savePlot.Background = paint.getUtilityBrush();
            openPlot.Background = paint.getUtilityBrush();
            print.Background = paint.getUtilityBrush();
            resetButton.Background = paint.getUtilityBrush();
            saveSetting.Background = paint.getUtilityBrush();
            recallSetting.Background = paint.getUtilityBrush();
            buttonCalibrate.Background = paint.getUtilityBrush();
            buttonSaveData.Background = paint.getUtilityBrush();
            buttonSaveRef.Background = paint.getUtilityBrush();
            buttonLoadRef.Background = paint.getUtilityBrush();
            help.Background = paint.getUtilityBrush();
            optionButton.Background = paint.getUtilityBrush();
            autoSetButton.Background = paint.getUtilityBrush();

            buttonDecreaseNyquist.Background = paint.getBrush();
            buttonIncreaseNyquist.Background = paint.getBrush();
            buttonMeausreNormalSize.Background = paint.getBrush();

            // reset runs before the grid lines are built, so getGridLines sees freshly reset
            // state.
            reset();
            // Allocates 31 flags, all false until set.
            commentIsAlreadyWritten = new bool[31];
            getGridLines();

            // update then runs on every refresh raised by the shared timer, for as long as this
            // subscription lasts.
            timer.refresh += new EventHandler(update);
            Loaded += (sender, e) =>
            {
                // For a Window, GetWindow returns the window itself, so this hooks the analyzer's
                // own Closed event.
                Window parentWindow = Window.GetWindow(this);
                if (parentWindow != null)
                {
                    parentWindow.Closed += (sender2, e2) =>
                    {
                        // A new delegate for the same instance and method compares equal, so this
                        // removes the earlier subscription; without it the timer would keep
                        // calling update and keep the closed window referenced.
                        timer.refresh -= new EventHandler(update);
                    };
                }
            };
        }

        private Window measure;
        private string previousTime = "";
        private int previousIndex;//to prevent unnecessary updates on the timelines while the window is moved
        /// <summary>
        /// The starting size reference used when comparing later window sizes.
        /// </summary>
        private double previousWindowWidth = 920;
        private double previousWindowHeight = 720;
        /// <summary>
        /// Integer division truncates; for example, 1000 data points give 100 per division, and
        /// 1005 also give 100.
        /// </summary>
        private int pixelPerDiv = SignalGenerator.numData / 10;

        public static int ch1dBDivIndex;//the setting is effective only upon manual adjustment 
        public static int ch2dBDivIndex;
        public static int chNIndexMin;//range variables.. set when during FFT and used during plotting data
        public static int NIndex;
        public static int chNIndex;

        private int spanFrequencyFactor;
        private int centerFrequencyfactor;
        private int numberOfSamples;
        private bool SAwindowIsMaximized;
        private bool SAwimdowSizeIsNormalizedAtTheStart = true;
        private bool performAutoSet;
        private bool once;
        private bool lowestSpanPossible;
        private bool refSignalIsLoaded;
        private bool fineGridIsOn = true;
        private bool screenColorIsDone;
        private bool gridColorIsDone;
        private bool ch1ColorIsDone;
        private bool ch2ColorIsDone;
        private bool centerFrequencyEnterIsPressed;
        private bool spanFrequencyEnterIsPressed;
        private bool numberOfAveragesEnterIsPressed;
        private bool isCh2OnPreAutoSet;
        private bool isCh1OnPreAutoSet;
        private bool autoSetIsTakingPlace;
        private bool ch1ProbeIsSelected;
        private bool saveBinary;
        private bool saveText;
        private bool saveMatlab;
        private bool saveCSV;
        private bool[] commentIsAlreadyWritten;


        /// <summary>
        /// Public statics, so their values outlive a window instance and are shared by every
        /// analyzer window.
        /// </summary>
        public static double rangeCh1;
        public static double rangeCh2;

        private double centFreq;
        private double bandwidthFrequency;
        private double previousNyquist; // this is for auto set period/freq calculation
        private double centerFrequency;
        private double bandwidthFreqResolution; // to step the bandwidth up and down by the factor of 2
        private double bandwidthLowerLimit; // this is the limit to how narrow a span can be for current number of signals
        //necessary for no peak flattning, and problem preventions
        private double centerFreqResolution;
        private double centerLowerLimit;
        private double centerUpperLimit;

        private double labelWidthShortage;
        private double mainGridHeightShoratge;

        private double ch1ProbeSettingPreAutoSet;
        private double ch2ProbeSettingPreAutoSet;
        private bool ch1voltageProbePreAutoSet;
        private bool ch2voltageProbePreAutoSet;

        public static double startFrequency; //used for data transfer
        public static double stopFrequency;
        public static double span;
        public static double ch1PeakAmplitude;
        public static double ch2PeakAmplitude;

        /// <summary>
        /// Static flags persist between openings of the window until code resets them.
        /// </summary>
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
        /// <summary>
        /// One flag for each amplitude unit named: dBV, dBu, dBuV, dBuW, VRMS, and dBm at 50 and
        /// 600.
        /// </summary>
        public static bool dBVTrue;
        public static bool dBuTrue;
        public static bool dBuVTrue;
        public static bool dBuWTrue;
        public static bool VRMSTrue;
        public static bool dBm50True;
        public static bool dBm600True;

        public static int ch1WindowsIndex; // indecis to keep the fft windows selection after the mode switch.
        public static int ch2WindowsIndex;
        public static int start; // this is the index of the first element in NData (SignalGenerator.NData) as a result of FFT
        public static int stop; // this is the last index in NData
        public static int numberOfSignalsInSAhistoryMode;
        public static int SAnumberOfAverages;
        public static double ch1dBVRange;
        public static double ch2dBVRange;
        public static double ch1dBDiv;
        public static double ch2dBDiv;

        /// <summary>
        /// The screen starts black and the grid color starts silver.
        /// </summary>
        private SolidColorBrush screenBrush = new SolidColorBrush(Colors.Black);
        private System.Windows.Media.Color GColor = Colors.Silver;

        /// <summary>
        /// Each analyzer window creates its own color picker instance.
        /// </summary>
        ColorPicker c = new ColorPicker();
    }
}
