/*
 * Builds the Bode analyzer window. The fields hold plot scales, sweep state, calibration arrays
 * and line buffers, and the constructor sets them up in a fixed order. After InitializeComponent
 * it clears the signal generator's frequency-search flags, allocates and loads calibration data,
 * and sizes two pixel buffers from the plot grid. It then picks the frequency range from the
 * hardware flags, with each later check overriding the earlier ones, and in TDR mode it strips out
 * controls that do not apply. Last, it sends USB setup packets for both scope channels, sets plot
 * limits and brushes, and hooks the shared sample clock and refresh timer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using CyUSB;

namespace DorroVex
{
    public partial class bodeAnalyzer : Window
    {
        Window defineSignalWindow;
        Window defineAmplitudeWindow;
        /// <summary>
        /// Ten colour labels for phase and ten for gain, one per multiplot trace.
        /// getMultiPlotLabels fills them during construction.
        /// </summary>
        Label[] multiPLotColorLablePhase = new Label[10];
        Label[] multiPLotColorLableGain = new Label[10];
        double[,] multiplotGain;
        double[,] multiplotPhase;

        /// <summary>
        /// Both buffers are allocated in the constructor with 4 bytes per pixel of imagePlotGrid,
        /// so their length is tied to the grid size at that moment.
        /// </summary>
        byte[] pixels;
        byte[] historyPixels;

        Line[] ImpedanceLine;
        Line[] gainLine;
        Line[] phaseLine;
        Line[] gainLineRef;
        Line[] phaseLineRef;
        Line[] impedanceLineRef;



        /// <summary>
        /// Both counters start at 1, not 0.
        /// </summary>
        int numberOfPlots = 1;
        int numberOfRefPlots = 1;

        /// <summary>
        /// These public static calibration values are shared with other classes rather than held
        /// per window.
        /// </summary>
        public static double gainCalValue;
        public static double phaseCalValue;

        /// <summary>
        /// The saved sweep arrays are public static, so they outlive this window and are visible to
        /// other classes.
        /// </summary>
        public static double[] savedFrequency;
        public static double[] savedImpedance;
        public static double[] savedGain;
        public static double[] savedPhase;
        double[] refData;

        /// <summary>
        /// Created here but neither configured nor started in the constructor.
        /// </summary>
        System.Windows.Threading.DispatcherTimer myDispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        string previousTime = "";
        public static double offset;//in volt.
        public static double peakToPeakAmplitude;

        int lowFrequencyCounter;
        int theNumberOfStepsRequired;
        int numberOfLines = 0;
        int dataPoint;
        double minampCh1;
        double maxampCh1;
        double minampCh2;
        double maxampCh2;
        double previousXCoordinate; // used for connecting plot points together.
        double impedanceLinePreviousY;// used for connecting plot points together.
        double gainLinePreviousY;
        double phaseLinePreviousY;
        double prirevexLinePreviousY;
        double previousPhaseDifference;
        double measurementResolution = 100;
        double unknownImpedance = 1;

        double gainPlotTopLimit;
        double gainPlotBottomLimit;
        double resistancePlotTopLimit;
        double resistancePlotBottomLimit;
        double capacitancePlotTopLimit;
        double capacitancePlotBottomLimit;
        double inductancePlotTopLimit;
        double inductancePlotBottomLimit;
        double phasePlotTopLimit;
        double phasePlotBottomLimit;

        static double nyquist;

        /// <summary>
        /// 32768 is 2^15. Being internal static, the length is shared across the assembly rather
        /// than set per window.
        /// </summary>
        internal static int fftLength = 32768;
        int multipleAnlysisPlotCounter;
        int timerCounter;

        bool eackTickTimerIsBuilt = false;
        bool loop;
        bool stopFrequencyHasBeenReachedBefore;
        bool dataHasBeenCollected;
        bool waitFortheSignalToSettle;
        bool fitToSizePlot = true;
        bool multiPlotIsDone = true;

        /// <summary>
        /// Lookup tables. The dBV values rise by 6 or 8 from -31 to 35, the dB/div values run 1 to
        /// 20, and NVals holds powers of two from 2 to 1024.
        /// </summary>
        int[] dBVvals = { -31, -25, -17, -11, -5, 3, 9, 15, 23, 29, 35 };
        int[] DbDivVals = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 };
        int[] NVals = { 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024 };

        /// <summary>
        /// Starting values for the last known window size. They match the 920 by 720 default.
        /// </summary>
        double previousWindowWidth = 920;
        double previousWindowHeight = 720;

        /// <summary>
        /// One tenth of SignalGenerator.numData, which gives ten divisions across the data. It is
        /// fixed when the field initialiser runs.
        /// </summary>
        int pixelPerDiv = SignalGenerator.numData / 10;
        int step;
        int lineNumber;
        double startFrequencyMultiplier = 1e6;//Hz
        double stopFrequencyMultiplier = 1e6;//Hz

        bool defineAmplitude;
        bool notifyFaults;
        bool ch1ProbeIsSelected;
        bool theInputImpedanceHasBeenChecked;
        bool stopPlotting;
        bool bodeWindowIsMaximized;
        bool fineGridIsOn = true;
        bool screenColorIsDone;
        bool gridColorIsDone;
        bool gainColorIsDone;
        bool phaseColorIsDone;
        bool test;
        bool fault;
        bool screenRefreshIsTakingPlace;
        bool referenceIsLoaded;
        bool bodeCh1Order = true;
        bool previousDCCoupled;
        bool skipTextBoxes;
        bool removeGainFromThePlot;
        bool removePhaseFromThePlot;
        bool removeImpedanceFromThePlot;
        bool removeNoisePhaseFromThePlot;

        /// <summary>
        /// Starts true, so the window begins in the completed state.
        /// </summary>
        bool processIsCompleted = true;

        /// <summary>
        /// Stays null until the constructor allocates 31 flags, all false.
        /// </summary>
        bool[] commentIsAlreadyWritten;

        double labelWidthShortage;
        double mainGridHeightShortage;
        double lineHorizontalCoordinate;
        public static double maxAmplitude;
        public static double phase;
        double ch1Amplitude;
        double ch1Phase;
        double ch2Amplitude;
        double ch2Phase;
        double resolution;
        double senseResistor = 50;

        /// <summary>
        /// Gain bottom defaults to -90 for the log scale. The phase bottom of -225 equals
        /// -defaultPhaseRange / 2, which is -450 / 2.
        /// </summary>
        double gainPlotBottom = -90;
        double gainPlotBottomScaleLinear;
        double gainPlotBottomScaleLog = -90;
        double phasePlotBottomScale = -225;
        double resistancePlotBottomScale;
        double capacitancePlotBottomScale;
        double inductancePlotBottomScale;
        double frequencySpan;

        public static double sweepResolution;
        double positionOfTheOrigion;
        double virtualStartFrequency = 1e6;
        double positionShiftOfTheFreqStackPanel;
        public static bool bodeResetIsDone = false;
        public static bool measureSpan;
        public static bool ch1MeausreGain;
        public static bool ch2MeausrePhase;


        //Default ranges of the plots (resizing the window changes these values)
        double defaultGainRangeLog = 100;
        /// <summary>
        /// The log gain range is 100, and the phase range of 450 is split evenly about zero by the
        /// constructor.
        /// </summary>
        double defaultGainRangeLinear = 2;
        double defaultPhaseRange = 450;
        double defaultResitanceRange = 1000;
        double defaultCapacitanceRange = 20000;
        double defaultInductanceRange = 20000;

        double maxlinearGainRange = 512; //max of linear scale 
        double minlinearGainRange = 0.00006103515;// min of linear scale 
        static double[] signal1;
        static double[] signal2;

        SolidColorBrush screenBrush = Menu.screenColorBrush;
        Color GColor = Colors.White;

        ColorPicker c = new ColorPicker();

        public bodeAnalyzer()
        {
            // Must run first, because every named control and imagePlotGrid's size used below come
            // from the XAML.
            InitializeComponent();

            getMultiPlotLabels();//gets the labels (the ones on top) that turn each color on/off. 

            // These are static flags on SignalGenerator. Clearing them stops a frequency-search
            // failure from an earlier session carrying into this window.
            SignalGenerator.ch1CanNotFindFrequency = false;
            SignalGenerator.ch2CanNotFindFrequency = false;
            SignalGenerator.canNotFindFrequencyByThisMethod = false;

            // All three arrays are numberOfCalPoints long and exist before loadCalValues runs.
            gainCalValues = new double[numberOfCalPoints];
            phaseCalValues = new double[numberOfCalPoints];
            calValueFrequency = new double[numberOfCalPoints];

            loadCalValues();


            // The size is 4 × Height × Width of the grid. For example, a 400 by 800 grid gives
            // 1,280,000 bytes per buffer.
            historyPixels = new byte[(int)(4 * imagePlotGrid.Height * imagePlotGrid.Width)];
            pixels = new byte[(int)(4 * imagePlotGrid.Height * imagePlotGrid.Width)];

            // The base maximum comes from FreqCode: 3 gives 150 MHz, 2 gives 100 MHz, 1 gives 50
            // MHz, and any other value gives 10 MHz. minFrequency is not touched in this chain.
            if (calibrate.FreqCode == 3)
            {
                maxFrequency = 150e6;
            }
            else if (calibrate.FreqCode == 2)
            {
                maxFrequency = 100e6;
            }
            else if (calibrate.FreqCode == 1)
            {
                maxFrequency = 50e6;
            }
            else
            {
                maxFrequency = 10e6;
            }

            // Each following check overwrites both limits in turn, so the last true flag wins. For
            // example, with SF900 and VNAIsAvailable both set, the range ends up 1 Hz to 150 MHz.
            if (calibrate.SF900)
            {
                minFrequency = 1e-3;
                maxFrequency = 15e6;
            }

            if (calibrate.SF990)
            {
                minFrequency = 99e-6;
                maxFrequency = 150e6;
            }

            if (calibrationWindow.setUpIsForDemo)
            {
                minFrequency = 99e-6;
                maxFrequency = 150e6;
            }

            // When VNAIsAvailable is set, this block runs after the SF900, SF990 and demo checks,
            // so its 1 Hz lower limit replaces theirs.
            if (Menu.VNAIsAvailable)
            {
                minFrequency = 1;
                maxFrequency = 150e6;
            }

            //if TDR thechange the frequency range. Not using SF-990/996 signal generator.
            if (Menu.TDR)
            {
                // TDR resets the maximum to 50 MHz whatever was chosen above, except on VT995 or
                // XT995, which get 150 MHz. minFrequency keeps the value left by the earlier
                // checks.
                maxFrequency = 50e6;

                if (calibrate.VT995 || calibrate.XT995)
                {
                    maxFrequency = 150e6;
                }

                // Controls removed from their panels are no longer shown. None of them is put back
                // in this constructor, so in TDR mode they stay hidden for the life of the window.
                mainGrid.Children.Remove(stackpanelPhaseOffset); //the Offset buttons around the phase plot
                mainGrid.Children.Remove(stackPanelImpedanceAndGain); //the button at the bottom that measure the input impedance and hte gain corrections
                stackPanelSignal.Children.Remove(buttonDefineSignal); // remove defien signal button. for SF-900 we don't need this.
                stackPanelSignal.Children.Remove(button50OhmImpedance); // remove 50 ohm impedance and 1 M ohm buttons. for SF-900 we don't need this.
                stackPanelSignal.Children.Remove(labelrefrence); // remove ref title
                stackPanelSignal.Children.Remove(labelCoupling); // rmeove AC DC title
                stackPanelSignal.Children.Remove(labelYAxis); // remove AC DC title
                stackPanelMeasurementsParameters.Children.Remove(stackPanelRefCh1Ch2); // remove chan 1 and 2 scope select buttons. For SF-900 we don't need this.
                stackPanelMeasurementsParameters.Children.Remove(stackPanelACDC); // remove the AC DC buttons
                stackPanelMeasurementsParameters.Children.Remove(stackPanelYAxis); // remove the log lin buttons
                stackPanelMeasurementsParameters.Children.Remove(buttonSweepPercent);
                stackPanelMeasurementsParameters.Children.Remove(buttonSweepSteps);
                stackPanelMeasurementsParameters.Children.Remove(buttonDefineAmplitude);
                stackPanelMeasurementsParameters.Children.Remove(button50OhmImpedance);
                stackPanelMeasurementsParameters.Children.Remove(labelAmplitude);
                stackPanelMeasurementsParameters.Children.Remove(TextBoxSweepAmplitude);
                stackPanelMeasurementsParameters.Children.Remove(labelAmplitudeUnit);
                stackPanelMeasurementsParameters.Children.Remove(labelOffset);
                stackPanelMeasurementsParameters.Children.Remove(TextBoxSweepOffset);
                stackPanelMeasurementsParameters.Children.Remove(labelOffsetUnit);
                stackPanelMeasurementsParameters.Children.Remove(labelInc);
                stackPanelMeasurementsParameters.Children.Remove(TextBoxSweepResolution);
                stackPanelMeasurementsParameters.Children.Remove(labelResolution);
                stackPanelMeasurementsParameters.Children.Remove(TextBoxMeasuremntResolution);
                stackPanelMeasurementsParameters.Children.Remove(labelResolutionUnit);
                stackPanelMeasurementsParameters.Children.Remove(labelIntegrationTime);
                stackPanelMeasurementsParameters.Children.Remove(TextBoxIntegrationTime);
                stackPanelMeasurementsParameters.Children.Remove(labelTimeUnit);


                stackPanelMarkers.Children.Remove(buttonPhase); // remove the phase marker button
                stackPanelMarkers.Children.Remove(buttonPhaseZoomIn); // remove the zoom in button
                stackPanelMarkers.Children.Remove(buttonPhaseZoomOut); // remove the zoom out button
                stackPanelMarkers.Children.Remove(buttonFreq);


                // remove some items from the right click menu
                menuResizedWindowOptions.Items.Remove(removeImpedance);
                menuResizedWindowOptions.Items.Remove(removeGain);
                menuResizedWindowOptions.Items.Remove(removePhase);
                menuResizedWindowOptions.Items.Remove(removeNoisePhase);
                menuResizedWindowOptions.Items.Remove(ch2ColorResizedWindow);
                menuResizedWindowOptions.Items.Remove(chOnTopResizedWindow);
            }


            USBDevice.timeOutTime = 5000; //changed from 2000 to 5000. when changing freq reading the device could timeout and then it messes up the mouse button read function.
            Oscilloscope.timeDiv = 10000;

            // The default limits are 0 to -140 for gain, 0 to 100e3 for resistance, 0 to 200e6 for
            // capacitance and 0 to 10000 for inductance. Phase is ±225, taken from
            // defaultPhaseRange.
            gainPlotTopLimit = 0;
            gainPlotBottomLimit = -140;
            resistancePlotTopLimit = 100e3;
            resistancePlotBottomLimit = 0;
            capacitancePlotTopLimit = 200e6;
            capacitancePlotBottomLimit = 0;
            inductancePlotTopLimit = 10000;
            inductancePlotBottomLimit = 0;
            phasePlotTopLimit = defaultPhaseRange / 2;
            phasePlotBottomLimit = -defaultPhaseRange / 2;


            buttonFreq.Foreground = (Brush)Brushes.Orange;
            buttonCh1Probe.Background = paint.getBrush();
            buttonCh2Probe.Background = paint.getBrush();
            buttonStartSweep.Background = paint.getBrush();
            buttonStopSweep.Background = paint.getBrush();
            buttonClear.Background = paint.getBrush();
            buttonStartFrequencyUnit.Background = paint.getBrush();
            buttonStopFrequencyUnit.Background = paint.getBrush();
            files.Background = paint.getUtilityBrush();
            displayResizedWindow.Background = paint.getUtilityBrush();
            calibrateResizedWindow.Background = paint.getUtilityBrush();
            buttonResetResizedWindow.Background = paint.getUtilityBrush();
            helpResizedWindow.Background = paint.getUtilityBrush();


            //Turn Off the Front Panel Display
            USBDevice.getSecondWordByteMSB(7, false);
            USBDevice.getSecondWordByteMSB(6, false);
            USBDevice.getSecondWordByteMSB(5, false);
            USBDevice.getSecondWordByteMSB(4, false);
            USBDevice.getThirdWordByteLSB(1, false);

            //Setting the analyzer
            USBDevice.setScope();
            //set scope channel 1 coupling to DC
            USBDevice.dataOut[1] = 3;//
            USBDevice.dataOut[0] = 0;//channel 1
            USBDevice.dataOut[3] = 0; //Time div MSB = 0 channels are separate
            USBDevice.dataOut[2] = 0; //volt div =0 channels are separate
            USBDevice.dataOut[4] = 0; //Trigger influence =0 not in use
            USBDevice.dataOut[5] = 0; //colling is DC
            USBDevice.send();

            //set scope channel 2 coupling to DC
            USBDevice.dataOut[1] = 3;//
            USBDevice.dataOut[0] = 1;//channel 2
            USBDevice.dataOut[3] = 24;
            USBDevice.dataOut[2] = 0; //volt div =0 channels are separate
            USBDevice.dataOut[5] = 164; //trigger on
            USBDevice.send();

            maximizeTheWindow();

            mainGrid.Children.Remove(c);

            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;

            reset();
            // Allocated after reset() has already run. It holds 31 flags.
            commentIsAlreadyWritten = new bool[31];

            getGridLines();

            // The handler is attached but the clock is left disabled, so no samples are taken
            // until it is enabled elsewhere. Its interval is taken from microTimerInterval.
            Oscilloscope.stopTheTimer = true;
            sampleClock.MicroTimerElapsed +=
                new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
            sampleClock.Interval = microTimerInterval;
            sampleClock.Enabled = false;





            // Paired with the removal inside the Closed handler below. Without that removal,
            // update would keep running on refresh ticks after the window closed.
            timer.refresh += update;


            // The window unsubscribes from timer.refresh and from the static sampleClock, and stops
            // that clock, when it closes; the clock is shared, and OnTimedEvent writes the static
            // signal1/signal2.
            this.Loaded += delegate
            {
                Window window;
                // If no window is found, the Closed handler is never attached and nothing is
                // unsubscribed.
                window = Window.GetWindow(this);
                if (window != null)
                    window.Closed += (sender, e) =>
                    {
                        timer.refresh -= update;
                        sampleClock.MicroTimerElapsed -= OnTimedEvent;
                        sampleClock.Enabled = false;
                    };
            };

        }

    }
}
