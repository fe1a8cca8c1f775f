/*
 * Sets up a Bode analyzer window. The code allocates plot pixel buffers, picks the frequency range
 * from calibration and model flags, and hides controls in TDR mode. It also sets default plot
 * limits and brushes and sends two configuration packets to the USB device. Finally it resets the
 * view, builds grid lines, wires a disabled sample timer and subscribes to a shared refresh event.
 * The order matters: named XAML elements exist only after InitializeComponent, each dataOut packet
 * is filled before its send, and the refresh handler is detached only once the window has loaded
 * and then closed.
 */
using System;
using System.Timers;
using System.Windows;
using System.Printing;
using System.Windows.Shapes;
using System.Windows.Xps;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Threading;
using Microsoft.Win32;

namespace BrivoMex
{
    public partial class bodeAnalyzer : Window
    {
        private Window defineSignalWindow;
        private Window defineAmplitudeWindow;
        /// <summary>
        /// Raw pixel bytes for the plot image, 4 bytes per pixel of imagePlotGrid, allocated in the
        /// constructor; historyPixels is a second buffer of the same size.
        /// </summary>
        private byte[] pixels;
        private byte[] historyPixels;

        /// <summary>
        /// Created with the window but left disabled by the constructor, so OnTimedEvent runs only
        /// after something sets Enabled to true.
        /// </summary>
        private MicroTimer sampleClock = new MicroTimer();
        /// <summary>
        /// Copied into sampleClock.Interval in the constructor; changing it later has no effect
        /// unless Interval is set again.
        /// </summary>
        private int microTimerInterval = 1000;

        private Line[] ImpedanceLine;
        private Line[] gainLine;
        private Line[] phaseLine;
        private Line[] gainLineRef;
        private Line[] phaseLineRef;
        private Line[] impedanceLineRef;

        /// <summary>
        /// These arrays are static, so they are shared by every bodeAnalyzer instance and stay
        /// alive after a window closes.
        /// </summary>
        public static double[] savedFrequency;
        public static double[] savedImpedance;
        public static double[] savedGain;
        public static double[] savedPhase;
        /// <summary>
        /// Each new bodeAnalyzer replaces breakFrequency and breakAmplitude with fresh 1000-entry
        /// arrays, which discards values left by an earlier window.
        /// </summary>
        public static double[] breakFrequency;
        public static double[] breakAmplitude;
        private double[] refData;

        private DispatcherTimer myDispatcherTimer = new DispatcherTimer();
        private string previousTime = "";
        private double offset;
        private double peakToPeakAmplitude;
        private double dwellTime = 10;
        private int lowFrequencyCounter = 0;
        private int theNumberOfStepsRequired;
        private double hardbasedTimingFrequencyThresold = 1;
        private int numberOfLines;
        private int previousIndex = 0;
        private int previousDivFour = 0;
        private int previousOffsetq;
        private int previousAmplitudeq;
        private int dataPoint;

        /* the number of times the nquist frequency this analyzer can measure
         * e.g if this number is 2, then the analyzer can measure a signal upto 2xnquist
         */
        private int nyquistNumberOfFolds = 1;
        private double rangeCh1InMVrms;
        private double minampCh1;
        private double maxampCh1;
        private double minampCh2;
        private double maxampCh2;

        private double arbGenLimit = 15000000;
        private double previousXCoordinate;
        private double impedanceLinePreviousY;
        private double gainLinePreviousY;
        private double phaseLinePreviousY;
        private double prirevexLinePreviousY;
        private double previousPhaseDifference = 0;
        /// <summary>
        /// voltVals and dBVvals are parallel arrays of 11 entries each, so an index into one must
        /// be used with the same index in the other.
        /// </summary>
        private double[] voltVals = { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000 };
        private int[] dBVvals = { -31, -25, -17, -11, -5, 3, 9, 15, 23, 29, 35 };
        /// <summary>
        /// Holds the consecutive integers 1 through 20.
        /// </summary>
        private int[] DbDivVals = {1,2,3,4,5,6,7,8,9,10,11,12,13,14,15
        ,16,17,18,19,20};
        /// <summary>
        /// Powers of two from 2 to 1024, ten entries.
        /// </summary>
        private int[] NVals = { 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024 };
        private double previousWindowWidth = 920;
        private double previousWindowHeight = 720;
        /// <summary>
        /// Integer division drops the remainder, e.g. a numData of 1024 gives 102 pixels per
        /// division. The initializer runs before the constructor body, so it reads
        /// SignalGenerator.numData as it stands when the window is created.
        /// </summary>
        private int pixelPerDiv = (SignalGenerator.numData / 10);
        private int step;
        private int lineNumber;
        private double startFrequencyMultiplier = 1000000;
        private double stopFrequencyMultiplier = 1000000;

        private bool settingTheOffsetForTheFirstTime = true;
        private bool settingTheAndAmplitudeForTheFirstTime = true;

        private double measurementResolution = 100;
        private bool gainRegisterFirstSetting = true;
        private bool gainRegister = true;
        private bool previousGainRegister = false;
        private bool defineAmplitude = false;

        private double unknownImpedance = 1;

        private bool notifyFaults;

        private double gainPlotTopLimit = 0;
        private double gainPlotBottomLimit;
        private double resistancePlotTopLimit;
        private double resistancePlotBottomLimit = 0;
        private double capacitancePlotTopLimit;
        private double capacitancePlotBottomLimit = 0;
        private double inductancePlotTopLimit;
        private double inductancePlotBottomLimit = 0;
        private double phasePlotTopLimit;
        private double phasePlotBottomLimit;
        private double maxFrequencyError = 0.0002;

        private bool ch1ProbeIsSelected = false;
        private double ch1ProbeSetting = 1;
        private bool inputImpedanceIs50 = false;

        private bool theInputImpedanceHasBeenChecked = false;
        private bool stopPlotting = false;
        private bool bodeWindowIsMaximized = false;
        private bool once = false;

        private bool fineGridIsOn = true;
        private bool screenColorIsDone = false;
        private bool gridColorIsDone = false;
        private bool gainColorIsDone = false;
        private bool phaseColorIsDone = false;
        private bool arbGen = true;
        private bool fault = false;
        private bool ch1IsReference = true;
        private bool ch2IsReference = false;
        private bool internalIsRefrence = false;
        private double labelWidthShortage = 0; 
        private double mainGridHeightShortage = 0;
        private double lineHorizontalCoordinate;
        private bool previousrecylePointClockPolarity;
        private bool previousreDacCkPolarity;
        private double phase;
        private bool screenRefreshIsTakingPlace = false;
        private double maxAmplitude;
        private double ch1Amplitude;  
        private double ch1Phase;
        private double ch2ProbeSetting = 1;
        private double ch2Amplitude;
        private double ch2Phase;
        private bool referenceIsLoaded = false;
        /// <summary>
        /// 32768 is 2^15 and 4096 is 2^12, both powers of two.
        /// </summary>
        private int fftLength = 32768;
        private int lowFreqFFtLength = 4096;
        private int timerCounter = 0;
        private bool previousDivEight;
        private bool eackTickTimerIsBuilt;
        private bool loop;
        private bool stopFrequencyHasBeenReachedBefore;
        private bool dataHasBeenCollected;
        private bool waitFortheSignalToSettle = false;
        private bool fitToSizePlot = true;
        private double previousDDSFreq = 0;
        private double resolution = 0;
        private bool bodeCh1Order = true;
        private bool DCCoupled = true;
        private bool previousDCCoupled = false;
        private bool skipTextBoxes = false;
        private double senseResistor = 50;
        private bool removeGainFromThePlot = false;
        private bool removePhaseFromThePlot = false;
        private bool removeImpedanceFromThePlot = false;
        private bool removeNoisePhaseFromThePlot = false;
        private double nyquist;
        private double gainPlotBottom = -90;
        private double gainPlotBottomScaleLinear;
        private double gainPlotBottomScaleLog = -90;
        private double phasePlotBottomScale = -225;
        private double resistancePlotBottomScale;
        private double capacitancePlotBottomScale;
        private double inductancePlotBottomScale;
        private double conversionRate = 1000;
        private bool processIsCompleted = true;
        private bool[] commentIsAlreadyWritten;
        private double frequencySpan;
        private double sweepResolution;
        private double positionOfTheOrigion;
        private int maxIndexBin; 
        private double virtualStartFrequency = 1000000;
        private double positionShiftOfTheFreqStackPanel;

        /// <summary>
        /// These static flags are shared across all instances and the rest of the program.
        /// </summary>
        public static bool bodeResetIsDone;
        public static bool measureSpan = false;
        public static bool ch1MeausreGain = false;
        public static bool ch2MeausrePhase = false;

        //the following variables store the default plots
        private double defaultGainRangeLog = 100;
        private double defaultGainRangeLinear = 2;
        private double defaultPhaseRange = 450;
        private double defaultResitanceRange = 1 * Math.Pow(10, 3);
        private double defaultCapacitanceRange = 20 * Math.Pow(10, 3);
        private double defaultInductanceRange = 20 * Math.Pow(10, 3);
        private double maxlinearGainRange = 512; //the maximum vertical scale is 0f 512 dB(determined based on the gain range of the designed output op amp)
        private double minlinearGainRange = 0.00006103515; //the minimum vertical scale is about (6.103515e-5 dB(determined based on the gain range of the designed output op amp)
        private int[] stimulatingSignal;
        private static double[] signal1;
        private static double[] signal2;

        private SolidColorBrush screenBrush = new SolidColorBrush(Colors.Black);
        private Color GColor = Colors.White;
        /// <summary>
        /// The constructor calls mainGrid.Children.Remove on this picker, so it is not part of the
        /// grid when the window opens.
        /// </summary>
        ColorPicker c = new ColorPicker();

        public bodeAnalyzer()
        {
            // Must run first, because imagePlotGrid, mainGrid and every control used below are
            // created here.
            InitializeComponent();
            // The buffer size is 4 × Height × Width truncated to int, e.g. a 400 by 300 grid gives
            // 480000 bytes.
            historyPixels = new byte[(int)(4 * imagePlotGrid.Height * imagePlotGrid.Width)];
            pixels = new byte[(int)(4 * imagePlotGrid.Height * imagePlotGrid.Width)];
            breakFrequency = new double[1000];
            breakAmplitude = new double[1000];
            // FreqCode 3 gives 150 MHz, 2 gives 100 MHz, 1 gives 50 MHz, and any other value falls
            // through to 10 MHz.
            if (calibrate.FreqCode == 3)//150MHz
            {
                maxFrequency = 150000000;
            }
            else if (calibrate.FreqCode == 2)//100MHz
            {
                maxFrequency = 100000000;
            }
            else if (calibrate.FreqCode == 1)//50MHz
            {
                maxFrequency = 50000000;
            }
            else//10MHz
            {
                maxFrequency = 10000000;
            }
            // These checks run in sequence and each can overwrite the one before, so the last true
            // flag wins. For example, with SF900 and SF990 both true the range ends as 0.000099 Hz
            // to 150 MHz. minFrequency is assigned only inside these three branches.
            if (calibrate.SF900 == true)
            {
                minFrequency = 0.001;
                maxFrequency = 15000000;
            }
            if (calibrate.SF990 == true)
            {
                minFrequency = 0.000099;
                maxFrequency = 150000000;
            }
            if (calibrationWindow.setUpIsForDemo == true)
            {
                minFrequency = 0.000099;
                maxFrequency = 150000000;
            }
            // Because this check comes after all the others, TDR mode always caps maxFrequency at
            // 50 MHz, even when a demo or SF990 range was chosen above. The Remove calls detach
            // the phase, impedance, amplitude, offset, resolution and similar controls and their
            // menu items, so they are not shown in this mode.
            if (Menu.TDR == true)//TDR is only supported by 50 MHz models
            {
                maxFrequency = 50000000;
                mainGrid.Children.Remove(stackpanelPhaseOffset);
                mainGrid.Children.Remove(stackPanelImpedanceAndGain);
                stackPanelSignal.Children.Remove(button50OhmImpedance);
                stackPanelSignal.Children.Remove(labelrefrence);
                stackPanelSignal.Children.Remove(labelCoupling);
                stackPanelSignal.Children.Remove(labelYAxis);
                stackPanelMeasurementsParameters.Children.Remove(stackPanelRefCh1Ch2);
                stackPanelMeasurementsParameters.Children.Remove(stackPanelACDC);
                stackPanelMeasurementsParameters.Children.Remove(stackPanelYAxis);
                stackPanelMeasurementsParameters.Children.Remove(buttonSweepPercent);
                stackPanelMeasurementsParameters.Children.Remove(buttonSweepSteps);
                stackPanelSignal.Children.Remove(labelAmplitude);
                stackPanelSignal.Children.Remove(TextBoxSweepAmplitude);
                stackPanelSignal.Children.Remove(labelOffset);
                stackPanelSignal.Children.Remove(TextBoxSweepOffset);
                stackPanelMeasurementsParameters.Children.Remove(labelInc);
                stackPanelMeasurementsParameters.Children.Remove(TextBoxSweepResolution);
                stackPanelMeasurementsParameters.Children.Remove(labelResolution);
                stackPanelMeasurementsParameters.Children.Remove(TextBoxMeasuremntResolution);
                stackPanelMeasurementsParameters.Children.Remove(labelIntegrationTime);
                stackPanelMeasurementsParameters.Children.Remove(TextBoxIntegrationTime);
                stackPanelMarkers.Children.Remove(buttonPhase);
                stackPanelMarkers.Children.Remove(buttonPhaseZoomIn);
                stackPanelMarkers.Children.Remove(buttonPhaseZoomOut);
                stackPanelMarkers.Children.Remove(buttonFreq);
                menuResizedWindowOptions.Items.Remove(removeImpedance);
                menuResizedWindowOptions.Items.Remove(removeGain);
                menuResizedWindowOptions.Items.Remove(removePhase);
                menuResizedWindowOptions.Items.Remove(removeNoisePhase);
                menuResizedWindowOptions.Items.Remove(ch2ColorResizedWindow);
                menuResizedWindowOptions.Items.Remove(chOnTopResizedWindow);
            }

            // These assignments change shared static settings, so they also affect any other
            // window that uses USBDevice or Oscilloscope.
            USBDevice.timeOutTime = 5000;
            Oscilloscope.timeDiv = 10000;
            // Default ranges: gain 0 to -140, resistance and inductance from 0 up to their tops,
            // capacitance up to 200000000, and phase ±225.
            gainPlotTopLimit = 0;
            gainPlotBottomLimit = -140;
            resistancePlotTopLimit = 100000;
            resistancePlotBottomLimit = 0;
            capacitancePlotTopLimit = 200000000;
            capacitancePlotBottomLimit = 0;
            inductancePlotTopLimit = 10000;
            inductancePlotBottomLimit = 0;
            phasePlotTopLimit = defaultPhaseRange / 2;
            phasePlotBottomLimit = (-1) * (defaultPhaseRange) / 2;
            buttonFreq.Foreground = Brushes.Khaki;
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
            // The buffer length follows arbSignalPlot.arbDataSize as it is at construction time.
            stimulatingSignal = new int[arbSignalPlot.arbDataSize];
            // Every call passes false. The trailing comments label positions 7, 6 and third-word 1
            // as channel 1 and positions 5, 4 as channel 2.
            USBDevice.getSecondWordByteMSB(7, false);//ch1 signal
            USBDevice.getSecondWordByteMSB(6, false);//ch1 signal  
            USBDevice.getSecondWordByteMSB(5, false);//ch2 signal
            USBDevice.getSecondWordByteMSB(4, false);//ch2 signal  
            USBDevice.getThirdWordByteLSB(1, false);//ch1 signal    
            USBDevice.setScope();
            // First packet: bytes 0 to 5 of the shared dataOut buffer are written before send, so
            // none of them keep values from earlier use elsewhere. Byte 1 is 3 and byte 0 is 0.
            USBDevice.dataOut[1] = 3;
            USBDevice.dataOut[0] = 0;
            USBDevice.dataOut[3] = 0;
            USBDevice.dataOut[2] = 0;
            USBDevice.dataOut[4] = 0;
            USBDevice.dataOut[5] = 0;
            USBDevice.send();
            // Second packet, with byte 0 set to 1. Byte 4 is not assigned here, so it is sent as
            // the 0 written for the first packet; reordering or removing the first packet would
            // change what this one carries.
            USBDevice.dataOut[1] = 3; 
            USBDevice.dataOut[0] = 1;
            USBDevice.dataOut[3] = 24;
            USBDevice.dataOut[2] = 0;//these are clock registers
            USBDevice.dataOut[5] = 164;//"164" uses the ureDacCk, usePointCk and recylinPointCk and keeps the rangeCh2 signals
            USBDevice.send();           
            // The window is maximized before reset and getGridLines run, so those later steps see
            // the maximized layout rather than the XAML size.
            maximizeTheWindow();      
            mainGrid.Children.Remove(c);
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;
            reset();
            // Allocated only after reset() has run, with 31 entries.
            commentIsAlreadyWritten = new bool[31];
            getGridLines();
            // Sets a static flag on Oscilloscope, which is seen by all code that reads
            // Oscilloscope.stopTheTimer.
            Oscilloscope.stopTheTimer = true;
            // The handler is attached while the timer is disabled, so no OnTimedEvent call happens
            // during construction.
            sampleClock.MicroTimerElapsed += new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
            sampleClock.Interval = microTimerInterval;           
            sampleClock.Enabled = false;
            //now the close button removes the updates in the timer
            timer.refresh += update;
            // The handler is added in the constructor, but the matching removal is wired only when
            // Loaded fires. If the window is never loaded, update stays subscribed. Since this is
            // a Window, GetWindow returns this same window, and unsubscribing on Closed stops
            // refresh from calling update on a closed window and holding it in memory.
            Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += (sender2, e2) =>
                    {
                        timer.refresh -= update;
                    };
                }
            };
        }
    }
}
