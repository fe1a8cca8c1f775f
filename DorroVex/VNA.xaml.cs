/*
 * Code-behind for a network-analyser window. The constructor builds the controls, sizes the pixel
 * buffers, sets the frequency limits, styles the buttons and sends a first configuration to the
 * USB device. It then runs reset, which restores the default sweep, plot scales, channel gains and
 * text boxes, and ends by clearing the stored S-parameter data through nullifyParameters. The
 * sample clock is wired to OnTimedEvent but left disabled here, and the shared refresh timer
 * drives update until the window closes. The saved sweep arrays are static, so every instance and
 * outside code see the same data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.IO.Ports;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for VNA.xaml
    /// </summary>

    public partial class VNA : System.Windows.Window
    {
        /// <summary>
        /// Both buffers get the same size in the constructor: four bytes per pixel of the plot
        /// grid.
        /// </summary>
        private byte[] pixels, historyPixels;                    
        /// <summary>
        /// Created disabled. The constructor attaches OnTimedEvent and sets the interval; the sweep
        /// turns it on later, and the handler then runs on the timer's own thread.
        /// </summary>
        private MicroTimer sampleClock = new MicroTimer();
        private int microTimerInterval = 1000; 
        private int numberOfMictroSecondsToWait = 1000000;
        private Label[] smithLabels;
        private double labelWidthShortage;
        private double mainGridHeightShortage;
        private Line[] gainLine, phaseLine;
        private Line[] gainLineRef, phaseLineRef;
        private Line[] gainLineS11, phaseLineS11;
        private Line[] gainLineS12, phaseLineS12;
        private Line[] gainLineS21, phaseLineS21;
        private Line[] gainLineS22, phaseLineS22;
        private Line[] ZLine, ZLineRef, ZLineS11, ZLineS12, ZLineS21, ZLineS22;
        private double[] ZR11, ZR12, ZR21, ZR22, ZI11, ZI12, ZI21, ZI22;
        private double[] savedImpedanceRealPart, savedImpedanceImgPart;
        // The Smith chart is drawn centred on the plot with its outer circle filling the plot width.
        private double SmithChartbiggestRealRadius = screenWidth / 2;
        private Ellipse smithChartFirstPoint = new Ellipse { Width = 10, Height = 10, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
        private Label labelStart, labelStop;
        private double gainCalValue = 1, phaseCalValue;
        private bool calibrationInProgress, test;
        private double lineHorizontalCoordinate, maxAmplitude, phase, ch1Amplitude, ch1Phase, ch2Amplitude, ch2Phase;
        /// <summary>
        /// Public static, so other classes can read the last sweep's frequencies, gains and phases
        /// without a VNA instance. Every instance shares the same arrays.
        /// </summary>
        public static double[] savedFrequency, savedImpedance;
        public static double[] savedGain;
        /// <summary>
        /// Magnitude (S) and phase (P) arrays for each S-parameter. They are static, so
        /// nullifyParameters clears them for every instance at once.
        /// </summary>
        private static double[] S11, S21, S22, S12;
        private static double[] P11, P21, P22, P12;
        public static double[] savedPhase;
        public static double[] breakFrequency,breakAmplitude;
        private double[] refData;
        private DispatcherTimer myDispatcherTimer = new DispatcherTimer();
        private string previousTime = "";       
        private double offset, peakToPeakAmplitude, dwellTime = 10;
        private int lowFrequencyCounter, theNumberOfStepsRequired;
        private double hardbasedTimingFrequencyThresold = 1;
        private int numberOfLines, previousIndex, previousDivFour, previousOffsetq, previousAmplitudeq,dataPoint;
        private int nyquistNumberOfFolds = 1;
        private double minampCh1, maxampCh1, minampCh2, maxampCh2;
        private double arbGenLimit = 15000000;
        private double previousXCoordinate;
        private double gainLinePreviousY, phaseLinePreviousY, prirevexLinePreviousY, previousPhaseDifference;
        private double measurementResolution = 100;
        private double previousDDSFreq;
        private double gainPlotTopLimit, gainPlotBottomLimit;
        private double phasePlotTopLimit, phasePlotBottomLimit;
        private double maxFrequencyError = 0.0002;
        private SolidColorBrush screenBrush = new SolidColorBrush(Colors.Black);
        private Color GColor = Colors.White; 
        private ColorPicker c = new ColorPicker();
        private double nyquist;
        private int fftLength = 32768,lowFreqFFtLength = 4096,timerCounter;
        private bool s11Gain = false, s21Gain = false, s22Gain = false, s12Gain = false;
        private bool s11Phase = false, s21Phase = false, s22Phase = false, s12Phase = false;
        private bool previousDivEight;
        private bool eackTickTimerIsBuilt; 
        private bool loop=false;        
        private bool stopFrequencyHasBeenReachedBefore;
        private bool dataHasBeenCollected;
        private bool waitFortheSignalToSettle;
        private bool fitToSizePlot = true;
        /// <summary>
        /// voltVals and dBVvals both have eleven entries, so an index valid in one is valid in the
        /// other.
        /// </summary>
        private double[] voltVals ={1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000};
        private int[] dBVvals = {-31, -25, -17, -11, -5, 3, 9, 15, 23, 29, 35};
        private int[] DbDivVals = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 };
        /// <summary>
        /// Powers of two from 2 to 1024.
        /// </summary>
        private int[] NVals = { 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024 };
        private double previousWindowWidth=920, previousWindowHeight=720;
        /// <summary>
        /// numData is divided as a double and then truncated. For example, 1005 data points gives
        /// 100.5, which becomes 100 pixels per division.
        /// </summary>
        private int pixelPerDiv = (int)((double)SignalGenerator.numData / 10);
        private int step, lineNumber=0;
        /// <summary>
        /// Frequencies are held in hertz and shown divided by these multipliers. With 1000000 the
        /// text boxes read in megahertz.
        /// </summary>
        private double startFrequencyMultiplier=1000000, stopFrequencyMultiplier=1000000;
        private int maxIndexBin;
        private bool smithChart, ZsmithChart=true;
        private bool ES11=true, ES12, ES21, ES22;
        private bool settingTheOffsetForTheFirstTime = true;
        private bool settingTheAndAmplitudeForTheFirstTime = true;
        private bool gainRegisterFirstSetting = true, gainRegister = true;
        private bool previousGainRegister;
        private bool stopPlotting;
        private bool VNAWindowIsMaximized, once, fineGridIsOn = true;
        private bool screenColorIsDone, gridColorIsDone, gainColorIsDone, phaseColorIsDone;
        private bool arbGen = true, fault;
        private bool previousrecylePointClockPolarity, previousreDacCkPolarity;
        private bool screenRefreshIsTakingPlace, referenceIsLoaded;
        private bool DCCoupled = true, previousDCCoupled, skipTextBoxes;
        private bool removeGainFromThePlot, removePhaseFromThePlot, removeNoisePhaseFromThePlot;
        private bool processIsCompleted = true;
        private bool[] commentIsAlreadyWritten;
        private double resolution;
        private double gainPlotBottom = -90, gainPlotBottomScaleLog = -90;
        private double phasePlotBottomScale = -225;
        private double resistancePlotBottomScale, capacitancePlotBottomScale, inductancePlotBottomScale;
        private double conversionRate = 1000;
        private double frequencySpan, sweepResolution;
        private double positionOfTheOrigion, virtualStartFrequency = 1000000, positionShiftOfTheFreqStackPanel;
        public static bool VNAResetIsDone;
        public static bool frequencyMarker, gainMarker, phaseMarker;
        /// <summary>
        /// reset builds the default scales from these values. The gain axis runs from 10 down to
        /// -90 (100 - 90 at the top, a span of 100), and the phase axis runs from +225 to -225.
        /// </summary>
        private double defaultGainRangeLog = 100, defaultPhaseRange = 450;
        private int[] stimulatingSignal;
        // Allocated here at the first length adjustSamplingrate gives them (lowFreqFFtLength, 4096):
        // start enables the sample clock, whose worker thread writes these buffers, before the
        // first step's adjustSamplingrate allocates them.
        private static double[] signal1 = new double[4096], signal2 = new double[4096];

        public VNA()
        {
            // Must run first, because every control used below is created here.
            InitializeComponent();
            // In the full setup the three Smith chart buttons are enabled. In demo mode they keep
            // the state set in the XAML.
            if (calibrationWindow.setUpIsForDemo==false)
            {
                buttonSmithChart.IsEnabled = true;
                buttonSmithZ.IsEnabled = true;
                buttonSmithY.IsEnabled = true;
            }
            // Sized at 4 bytes per pixel. For example, a 200 by 100 grid gives 4 * 100 * 200 =
            // 80000 bytes, and the cast truncates any fractional product.
            historyPixels = new byte[(int)(4 * imagePlotGrid.Height * imagePlotGrid.Width)];                   
            pixels = new byte[(int)(4 * imagePlotGrid.Height * imagePlotGrid.Width)];
            breakFrequency = new double[1000];
            breakAmplitude = new double[1000];
            if (calibrate.FreqCode == 3)
            {
                maxFrequency = 150000000;
            }
            else if (calibrate.FreqCode == 2)
            {
                maxFrequency = 100000000;
            }
            else if (calibrate.FreqCode == 1)
            {
                maxFrequency = 50000000;
            }
            else
            {
                maxFrequency = 10000000;
            }
            minFrequency = 1;
            maxFrequency = 15000000;
            // Demo mode widens the range to run from sub-hertz up to 150 MHz.
            if (calibrationWindow.setUpIsForDemo==true)
            {
                minFrequency = 0.000099;            //microHertz
                maxFrequency = 150000000;
            }
            USBDevice.timeOutTime = 5000;
            Oscilloscope.timeDiv = 10000;
            gainPlotTopLimit = 0;
            gainPlotBottomLimit = -140;
            phasePlotTopLimit = defaultPhaseRange / 2;
            phasePlotBottomLimit = -defaultPhaseRange / 2;
            buttonFreq.Foreground = Brushes.Khaki;           
            buttonStartSweep.Background = paint.getUtilityBrush();
            buttonStopSweep.Background = paint.getUtilityBrush();
            buttonStop.Background = paint.getUtilityBrush();
            buttonClear.Background = paint.getUtilityBrush();
            buttonStartFrequencyUnit.Background = paint.getUtilityBrush();
            buttonStopFrequencyUnit.Background = paint.getUtilityBrush();
            files.Background = paint.getUtilityBrush();
            displayResizedWindow.Background = paint.getUtilityBrush();
            calibrateResizedWindow.Background = paint.getUtilityBrush();
            buttonResetResizedWindow.Background = paint.getUtilityBrush();            
            helpResizedWindow.Background = paint.getUtilityBrush();
            buttonSetUpInstructions.Background = paint.getUtilityBrush();
            // One entry per sample of the arbitrary signal plot's data.
            stimulatingSignal = new int[arbSignalPlot.arbDataSize];            
            USBDevice.getSecondWordByteMSB(7, false);
            USBDevice.getSecondWordByteMSB(6, false);
            USBDevice.getSecondWordByteMSB(5, false);
            USBDevice.getSecondWordByteMSB(4, false);
            USBDevice.getThirdWordByteLSB(1, false);
            // The two packets below are written byte by byte into dataOut, and each send transmits
            // the buffer as it stands. The second packet does not assign dataOut[4], so that byte
            // goes out with whatever the buffer holds after the first send.
            USBDevice.setScope();             
            USBDevice.dataOut[1] = 3; USBDevice.dataOut[0] = 0;
            USBDevice.dataOut[3] = 0; USBDevice.dataOut[2] = 0;
            USBDevice.dataOut[4] = 0; USBDevice.dataOut[5] = 0;
            USBDevice.send();
            USBDevice.dataOut[1] = 3; USBDevice.dataOut[0] = 1;
            USBDevice.dataOut[3] = 24; USBDevice.dataOut[2] = 0;
            USBDevice.dataOut[5] = 0xA4;
            USBDevice.send();

            maximizeTheWindow();
            mainGrid.Children.Remove(c);
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;
            // reset runs before the sample clock is wired up, so its clearScreen and stopPlot
            // calls happen while no timer event can fire.
            reset();
            // Allocated after reset, which does not touch it. It holds one flag per comment slot,
            // 31 in all.
            commentIsAlreadyWritten = new bool[31];
            getGridLines();
            Oscilloscope.stopTheTimer = true;
            // Attached while Enabled is false. Sampling starts only when the sweep enables the
            // clock.
            sampleClock.MicroTimerElapsed += new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
            sampleClock.Interval = microTimerInterval;
            sampleClock.Enabled = false;
            timer.refresh += new EventHandler(update);
            // On Loaded, the enclosing window's Closed event is hooked so the shared refresh timer
            // stops calling update after the window closes. Without this the static event would
            // keep the closed window reachable and keep calling into it.
            this.Loaded += (sender, e) =>
            {
                Window myWindow = Window.GetWindow(this);
                if (myWindow != null)
                {
                    myWindow.Closed += (sender2, e2) =>
                    {
                        // A new delegate removes the earlier one because delegates compare equal
                        // when their target and method match.
                        timer.refresh -= new EventHandler(update);
                    };
                };                 
            }; 
        }
        /// <summary>
        /// Can be called again after construction to return the window to its defaults. It also
        /// pushes the matching clock, transfer and gain settings to the device.
        /// </summary>
        public void reset()
        {
            hideMenus();
            resetColors();
            fineGrid.Header = "Remove Fine Grid";
            fineGridIsOn = true;
            getGridLines();            
            mainGrid.Children.Remove(textBlockCal);  
            mainGrid.Children.Remove(c);
            // With the picker gone its pick is over, so update stops applying it each tick.
            ColorPicker.coloringIsDone = true;
            removeRef();
            Oscilloscope.externalClock = false;
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.onePacketTransfer = false;
            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);           
            // Set to the opposite of gainRegister so the two start out unequal. For example, with
            // gainRegister true this is false.
            previousGainRegister = (!gainRegister);
            gainRegisterFirstSetting = true;
            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;
            savedGain = null;
            screenRefreshIsTakingPlace = false;
            stopPlotting = false;
            previousrecylePointClockPolarity = false;
            previousreDacCkPolarity = false;
            USBDevice.getFirstWordByteLSB(1, false);
            USBDevice.getFirstWordByteLSB(0, false);
            smithChart = false;
            ZsmithChart = true;
            // All eight gain and phase traces are switched on, while S11 alone is the selected
            // parameter (ES11 true, the other three false).
            s11Gain = true;
            s21Gain = true;
            s22Gain = true;
            s12Gain = true;
            s11Phase = true;
            s21Phase = true;
            s22Phase = true;
            s12Phase = true;
            ES11 = true;
            ES12 = false;
            ES21 = false;
            ES22 = false;
            frequencyMarker = false;
            gainMarker = false;
            phaseMarker = false;
            screenColorIsDone = true;
            gridColorIsDone = true;
            gainColorIsDone = true;
            phaseColorIsDone = true;
            graphIscomplete = true;
            previousDCCoupled = false;
            DCCoupled = true;
            removeGainFromThePlot = false;
            removePhaseFromThePlot = false;
            loop = false;
            fitToSizePlot = true;
            dwellTime = 10;
            TextBoxIntegrationTime.Text = Convert.ToString(dwellTime);
            // The FFT length returns to 32768, the field's default.
            fftLength = 32768;
            gainRange = defaultGainRangeLog;
            phaseRange = defaultPhaseRange;
            gainPlotTopScale = defaultGainRangeLog - 90;
            gainPlotBottom = gainPlotBottomScaleLog;
            phasePlotTopScale = defaultPhaseRange / 2;
            phasePlotBottomScale = -defaultPhaseRange / 2;
            // Overrides the field initializer of 100, so after any reset the resolution is 10.
            measurementResolution = 10;
            TextBoxMeasuremntResolution.Text = Convert.ToString(measurementResolution);
            startFrequencyMultiplier = 1000000;
            stopFrequencyMultiplier = 1000000;
            startingFrequency = 1000000;
            plotStartFrequency = startingFrequency;
            // Shown scaled. With 1000000 Hz and a multiplier of 1000000 the box reads 1, and the
            // stop box likewise reads 10 for 10000000 Hz.
            TextBoxStartFreq.Text = Convert.ToString(startingFrequency/startFrequencyMultiplier);
            ArbitraryGenerator.signalFrequency = 1000;
            // The label shows the start frequency in hertz, unscaled, so it reads 1000000.
            labelSignalFrequency.Content = Convert.ToString(startingFrequency);
            stopFrequency = 10000000;
            TextBoxStopFreq.Text = Convert.ToString(stopFrequency / stopFrequencyMultiplier);
            sweepResolution = 1;
            // With the defaults this is 10000000 - 1000000 = 9000000 Hz.
            frequencySpan = stopFrequency-startingFrequency;
            TextBoxSweepResolution.Text = Convert.ToString(sweepResolution);                                                    
            // The amplitude is held in thousandths of the displayed unit. 2000 appears as 2 in the
            // text box and as defaultAmplitude 2; an offset of 0 appears as 0.
            peakToPeakAmplitude = 2000;
            defaultAmplitude = peakToPeakAmplitude / 1000;
            TextBoxSweepAmplitude.Text = Convert.ToString(peakToPeakAmplitude / 1000);
            offset = 0;
            TextBoxSweepOffset.Text = Convert.ToString(offset / 1000);                     
            // Both channels get index 10. Their USB gain data is computed before
            // changeGainsAndCalibrate, which then applies both settings together.
            Oscilloscope.ch1VDivIndex = 10;
            Oscilloscope.ch2VDivIndex = 10;
            Oscilloscope.getCh1USBdataForTheGainSettings();           
            Oscilloscope.getCh2USBdataForTheGainSettings();            
            Oscilloscope.changeGainsAndCalibrate();
            Oscilloscope.ch1On = true;
            Oscilloscope.ch2On = true;           
            previousDDSFreq = 0;
            USBDevice.getThirdWordByteLSB(2, true);
            USBDevice.setScope();
            // Set to 1000, which differs from the index 10 just assigned, so the stored previous
            // and current indices start out unequal.
            Oscilloscope.previousch1VDivIndex = 1000;
            Oscilloscope.previousch2VDivIndex = 1000;           
            // VNAResetIsDone is raised only after getSetUp has run. The screen and plot are
            // cleared afterwards, and the stored sweep data is dropped last.
            getSetUp();
            VNAResetIsDone = true;       
            clearScreen();
            stopPlot();
            nullifyParameters();
        }
        /// <summary>
        /// Drops the magnitude and phase arrays and the per-parameter gain and phase line arrays,
        /// so the next sweep starts with no S-parameter data. Because the S and P arrays are
        /// static, this clears them for every VNA instance.
        /// </summary>
        private void nullifyParameters()
        {
            S11 = null; P11 = null;
            S12 = null; P12 = null;
            S21 = null; P21 = null;
            S22 = null; P22 = null;            
            gainLineS11 = null; phaseLineS11 = null;
            gainLineS12 = null; phaseLineS12 = null;
            gainLineS21 = null; phaseLineS21 = null;
            gainLineS22 = null; phaseLineS22 = null;            
        }               
    }
}
