/*
 * Window code for a frequency sweep plotter that draws gain, phase and impedance curves, and that
 * configures the acquisition hardware through static state shared with USBDevice, Oscilloscope and
 * bodeAnalyzer. The constructor first sends a fixed sequence of USB configuration writes in
 * setHardware, then runs reset, which restores every front-panel setting, plot scale, sweep
 * frequency, amplitude and scope gain and ends by calling getSetUp. Only after that does it start
 * a MicroTimer that calls OnTimedEvent and subscribe update to the shared timer.refresh event.
 * Closing the window removes that subscription and disables the sample clock.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Interop;
using System.Windows.Threading;
using Microsoft.Win32;

namespace DorroVex
{
    public partial class LFRA : Window
    {
        /// <summary>
        /// Closed by reset only while bodeAnalyzer.amplitudeWindowIsAdded is set; that flag is
        /// cleared right after.
        /// </summary>
        Window defineSignalWindow;
        MicroTimer sampleClock = new MicroTimer(); //this is the sampling clock for OnTimedEvent
        int microTimerInterval = 1000; //this is the clock interval 
        /// <summary>
        /// Line arrays for the live gain, phase, impedance and noise-phase traces; the Ref arrays
        /// hold the loaded reference traces that removeRef clears.
        /// </summary>
        Line[] ImpedanceLine;
        Line[] gainLine;
        Line[] phaseLine;
        Line[] gainLineRef;
        Line[] phaseLineRef;
        Line[] impedanceLineRef;
        Line[] prirevexLine;

        double[] refData;
        DispatcherTimer myDispatcherTimer = new DispatcherTimer();
        string previousTime = "";
        double offset;
        double peakToPeakAmplitude;

        double previousSignalFrequency;
        double previousXCoordinate; // used for connecting plot points together.
        int lineNumber;
        int numberOfLines = 0;
        int lowFrequencyCounter;
        bool eackTickTimerIsBuilt = false;
        bool theConnectionsAreProper;
        bool theInputImpedanceHasBeenChecked;
        bool notifyFaults;
        int numberOfRefPlots;
        double positionShiftOfTheFreqStackPanel;
        /// <summary>
        /// Starts at 1e6, well above the 200 upper sweep limit that freqMaxLimit holds.
        /// </summary>
        double virtualStartFrequency = 1e6;
        /// <summary>
        /// These previous-state fields are static, so their values outlive this window and are
        /// shared by every LFRA instance.
        /// </summary>
        static double previousDDSFreq = 0;
        static bool previousDivEight = false;
        static int previousDivFour = 0;
        static bool previousrecylePointClockPolarity = false;
        static bool previousreDacCkPolarity = false;

        int numberOfDataTobeAveraged = 1;
        int numberOfDataThatAreAveraged;
        int dataPoint;
        int theNumberOfStepsRequired;
        int previousIndex;
        int previousOffsetq;
        int previousAmplitudeq;
        int fftLength = 4096;

        double minampCh1;
        double maxampCh1;
        double minampCh2;
        double maxampCh2;
        double impedanceLinePreviousY;
        double impedanceLinePreviousX;
        double gainLinePreviousY;
        double gainLinePreviousX;
        double phaseLinePreviousY;
        double phaseLinePreviousX;
        double prirevexLinePreviousY;
        double prirevexLinePreviousX;
        double previousPhaseDifference;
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

        /// <summary>
        /// Both frequency limits are copied into bodeAnalyzer.maxFrequency and minFrequency in the
        /// constructor.
        /// </summary>
        double freqMaxLimit = 200.0;
        double freqMinLimit = 0.001;
        double maxFrequencyError = 0.0002;
        double nyquist;

        int sumCh1;
        int sumCh2;
        bool stopFrequencyHasBeenReachedBefore;
        bool dataHasBeenCollected;
        bool waitFortheSignalToSettle;
        bool DCCoupled = true;

        /// <summary>
        /// voltVals and dBVvals both have 11 entries.
        /// </summary>
        double[] voltVals = { 1.0, 2.0, 5.0, 10.0, 20.0, 50.0, 100.0, 200.0, 500.0, 1000.0, 2000.0 };
        int[] dBVvals = { -31, -25, -17, -11, -5, 3, 9, 15, 23, 29, 35 };
        int[] DbDivVals = {1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20};
        int[] NVals = { 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024 };

        double previousWindowWidth = 920;
        double previousWindowHeight = 720;
        /// <summary>
        /// Field initializers run before the constructor body, so this takes
        /// SignalGenerator.numData as it is then; integer division drops any remainder below 10.
        /// </summary>
        int pixelPerDiv = SignalGenerator.numData / 10;

        int step = 0;
        int timerCounter = 0;
        double startFrequencyMultiplier = 1;
        double stopFrequencyMultiplier = 1;
        double previousStartFrequencyMultiplier = 1, previousStopFrequencyMultiplier = 1;
        int maxIndexBin;
        /// <summary>
        /// These first-time flags are set back to true by every reset, so the next sweep writes
        /// offset, amplitude and gain again rather than skipping them as unchanged.
        /// </summary>
        bool settingTheOffsetForTheFirstTime = true;
        bool settingTheAndAmplitudeForTheFirstTime = true;
        bool gainRegisterFirstSetting = true;

        bool gainRegister = true;
        bool previousGainRegister;
        bool defineSignal = false;
        bool frequencyIncrementisInPercent = true;
        bool ch1ProbeIsSelected = false;
        bool inputImpedanceIs50 = false;
        bool stopPlotting = false;

        bool bodeWindowIsMaximized = false;
        bool once = false;
        bool fineGridIsOn = true;
        bool screenColorIsDone = false;
        bool gridColorIsDone = false;
        bool ch1ColorIsDone = false;
        bool ch2ColorIsDone = false;
        bool fault = false;// if true, phase drop deductions are wrong
        bool ch1IsReference = true;
        bool ch2IsReference = false;
        bool internalIsRefrence = false;
        bool screenRefreshIsTakingPlace;
        bool referenceIsLoaded;

        bool bodeCh1Order = true;
        bool skipTextBoxes = false;
        bool removeGainFromThePlot = false;
        bool removePhaseFromThePlot = false;
        bool removeImpedanceFromThePlot = false;
        bool removeNoisePhaseFromThePlot = false;
        bool processIsCompleted = true;
        bool[] commentIsAlreadyWritten;

        double ch1ProbeSetting = 1;
        double ch2ProbeSetting = 1;

        double labelWidthShortage;
        double mainGridHeightShortage;

        double maxAmplitude;
        double phase;
        double ch1Amplitude, ch1Phase, ch2Amplitude, ch2Phase;
        double resolution;
        double senseResistor = 50; //by setting the sense resistor to something less than 50 the measured impedance can exceed 50 ohms. 
        // For example by using 10 ohmm resistor the impedance measurement range would be between 10 and 90 ohms. 
        //Small resistance means more precision and low power but it could also be overloaded easily.
        double gainPlotBottom = -90.0;
        /// <summary>
        /// Left at 0 until code switches to a linear gain scale; the log bottom stays at -90.
        /// </summary>
        double gainPlotBottomScaleLinear;
        double gainPlotBottomScaleLog = -90.0;

        double phasePlotBottomScale = -225;
        double resistancePlotBottomScale;
        double capacitancePlotBottomScale;
        double inductancePlotBottomScale;
        double conversionRate = 1000;
        double frequencySpan;
        double sweepResolution;
        /// <summary>
        /// The log gain range of 100 and the -90 bottom set the default top: reset puts
        /// gainPlotTopScale at 100 - 90 = 10.
        /// </summary>
        double defaultGainRangeLog = 100;
        double defaultGainRangeLinear = 2;
        double defaultPhaseRange = 450;
        double defaultResitanceRange = 1000;
        double defaultCapacitanceRange = 20000;
        double defaultInductanceRange = 20000;

        double maxlinearGainRange = 512;
        double minlinearGainRange = 0.00006103515;

        int[] stimulatingSignal;//stimulating signal

        /// <summary>
        /// Static, so every LFRA instance writes and reads the same two buffers, each
        /// arbSignalPlot.arbDataSize long.
        /// </summary>
        static double[] signal1 = new double[arbSignalPlot.arbDataSize];
        static double[] signal2 = new double[arbSignalPlot.arbDataSize];

        SolidColorBrush screenBrush = new SolidColorBrush(Colors.Black);

        Color GColor = Colors.Silver;

        /// <summary>
        /// Kept out of mainGrid until the user asks for a color; the constructor and reset both
        /// remove it.
        /// </summary>
        ColorPicker c = new ColorPicker();


        public LFRA()
        {
            InitializeComponent();

            // Both break-point arrays are replaced with fresh 1000-entry arrays on each
            // construction, dropping any earlier contents.
            bodeAnalyzer.breakFrequency = new double[1000];
            bodeAnalyzer.breakAmplitude = new double[1000];

            USBDevice.timeOutTime = 5000;
            Oscilloscope.timeDiv = 10000;

            // These are the outer limits for the plot scales; reset separately sets the scales
            // shown at start.
            gainPlotTopLimit = 0.0;
            gainPlotBottomLimit = -140;

            resistancePlotTopLimit = 100000;
            resistancePlotBottomLimit = 0;

            capacitancePlotTopLimit = 200000000;
            capacitancePlotBottomLimit = 0;

            inductancePlotTopLimit = 10000;
            inductancePlotBottomLimit = 0;

            // With defaultPhaseRange at 450 the phase limits come to +225 and -225, matching the
            // phasePlotBottomScale initializer.
            phasePlotTopLimit = defaultPhaseRange / 2;
            phasePlotBottomLimit = -defaultPhaseRange / 2;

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
            helpResizedWindow.Background = paint.getUtilityBrush();// the utility buttons have a different background
            stimulatingSignal = new int[arbSignalPlot.arbDataSize];
            // setHardware must come before reset: reset then closes the sampling clock, sets both
            // scope gain indexes and reconfigures the scope on top of this base setup.
            setHardware(); //When the program starts up the peripheral setting is done.
            maximizeTheWindow();
            mainGrid.Children.Remove(c);// do not show until the user asks for it
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;

            bodeAnalyzer.maxFrequency = freqMaxLimit;
            bodeAnalyzer.minFrequency = freqMinLimit;
            reset();// all of the settings are at the default value.
            // Allocated only after reset has returned, with 31 flags.
            commentIsAlreadyWritten = new bool[31];
            getGridLines();
            // Set after reset so it is still true when construction finishes, whatever reset did.
            Oscilloscope.stopTheTimer = true;

            // The handler is attached before Enabled is set, so the first tick already has
            // OnTimedEvent to call; the interval comes from microTimerInterval, 1000.
            sampleClock.MicroTimerElapsed +=
                  new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
            sampleClock.Interval = microTimerInterval;
            sampleClock.Enabled = true;
            
            // update is subscribed to the shared refresh event; the Closed handler below removes
            // it so a closed window is not kept alive by the event and does not keep redrawing.
            // The same handler stops the sample clock, whose thread would otherwise keep calling
            // OnTimedEvent of the closed window, which writes the static signal1/signal2.
            timer.refresh += new EventHandler(update);

            // Loaded is used because the Closed subscription needs the window; GetWindow(this)
            // returns this window itself, and the null check guards the subscription.
            this.Loaded += delegate(object sender, RoutedEventArgs e)
            {
                Window w = Window.GetWindow(this);
                if (w != null)
                    w.Closed += delegate(object sender2, EventArgs e2)
                    {
                        // A new delegate for the same method and target compares equal to the one
                        // added, so this removal takes out the original subscription.
                        timer.refresh -= new EventHandler(update);
                        sampleClock.Enabled = false;
                    };
            };
        }

        public void reset()
        {
            hideMenus();
            resetColors();
            clearScreen();
            //the front panel controls are set in below
            ch1ProbeSetting = 1;
            ch2ProbeSetting = 1;
            chOnTopResizedWindow.Header = "Gain On Front";

            fineGrid.Header = "Remove Fine Grid";
            fineGridIsOn = true;

            getGridLines();

            mainGrid.Children.Remove(textBlockCal);
            mainGrid.Children.Remove(c); //temporary color picker window

            removeRef();

            // Both flags are cleared in code first and then written to positions 4 and 5 of the
            // third word, so the state held in memory and the hardware agree.
            Oscilloscope.externalClock = false;// use internal clock
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive); //close the sampling clock
            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);

            if (bodeAnalyzer.amplitudeWindowIsAdded)
            {
                defineSignalWindow.Close();
                bodeAnalyzer.amplitudeWindowIsAdded = false;
            }

            // Forces previousGainRegister to differ from gainRegister, so the next comparison
            // between them sees a change and the gain register is written again.
            previousGainRegister = !gainRegister;
            gainRegisterFirstSetting = true;
            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;
            inputImpedanceIs50 = false; //  No 50 ohms impedance
            button50OhmImpedance.Background = paint.getOffBrush();
            defineSignal = false;

            // Clearing savedGain drops any gain data kept from an earlier sweep.
            bodeAnalyzer.savedGain = null;
            screenRefreshIsTakingPlace = false;
            stopPlotting = false;

            internalIsRefrence = false;
            ch2IsReference = false;
            ch1IsReference = true;
            bodeAnalyzer.linearSweep = false;
            bodeAnalyzer.linearVerticalScale = false;
            frequencyIncrementisInPercent = true;// % is default option to increse the frequency
            bodeAnalyzer.measureSpan = false;
            bodeAnalyzer.ch1MeausreGain = false;
            bodeAnalyzer.ch2MeausrePhase = false; ;
            bodeCh1Order = true;

            // All four color flags are set to true, so no color selection stays pending after a
            // reset.
            screenColorIsDone = true;
            gridColorIsDone = true; ;
            ch1ColorIsDone = true;
            ch2ColorIsDone = true;
            graphIscomplete = true;

            removeGainFromThePlot = false;
            removePhaseFromThePlot = false;
            removeNoisePhaseFromThePlot = false;
            removeImpedanceFromThePlot = false;

            // Impedance measurement starts off, with resistance as the selected quantity over
            // capacitance and inductance.
            bodeAnalyzer.ImpedanceIsBeingMeasured = false;
            bodeAnalyzer.resistance = true;
            bodeAnalyzer.capacitance = false;
            bodeAnalyzer.inductance = false;

            //the default values
            senseResistor = 50;

            // The ranges are stored in bodeAnalyzer, while the bottom scales stay in this window;
            // each default top is then set from the same defaults.
            bodeAnalyzer.gainRange = defaultGainRangeLog;
            bodeAnalyzer.phaseRange = defaultPhaseRange;
            bodeAnalyzer.resistanceRange = defaultResitanceRange;
            bodeAnalyzer.capacitanceRange = defaultCapacitanceRange;
            bodeAnalyzer.inductanceRange = defaultInductanceRange;

            // 100 - 90 gives a top of 10, and with the bottom at -90 the span equals the 100 gain
            // range.
            bodeAnalyzer.gainPlotTopScale = defaultGainRangeLog - 90;
            gainPlotBottom = gainPlotBottomScaleLog;

            // 450 / 2 gives +225 and -225.
            bodeAnalyzer.phasePlotTopScale = defaultPhaseRange / 2;
            phasePlotBottomScale = -defaultPhaseRange / 2;

            bodeAnalyzer.resistancePlotTopScale = 1000;
            resistancePlotBottomScale = 0;

            bodeAnalyzer.capacitancePlotTopScale = 20000;
            capacitancePlotBottomScale = 0;

            bodeAnalyzer.inductancePlotTopScale = 20000;
            inductancePlotBottomScale = 0;

            TextBoxSenseResistor.Text = Convert.ToString(senseResistor);

            // All multipliers are 1, so the text boxes below show the raw frequencies: start "1",
            // stop "10".
            startFrequencyMultiplier = 1;
            stopFrequencyMultiplier = 1;
            previousStartFrequencyMultiplier = 1;
            previousStopFrequencyMultiplier = 1;

            bodeAnalyzer.startingFrequency = 1.0;
            TextBoxStartFreq.Text = Convert.ToString(bodeAnalyzer.startingFrequency / startFrequencyMultiplier);
            labelSignalFrequency.Content = String.Format("{0:0.000}", ArbitraryGenerator.signalFrequency);
            bodeAnalyzer.stopFrequency = 10.0;
            TextBoxStopFreq.Text = Convert.ToString(bodeAnalyzer.stopFrequency / stopFrequencyMultiplier);

            sweepResolution = 1;
            // With the defaults above the span is 10 - 1 = 9.
            frequencySpan = bodeAnalyzer.stopFrequency - bodeAnalyzer.startingFrequency;
            TextBoxSweepResolution.Text = Convert.ToString(sweepResolution);

            // The amplitude field is scaled by 1000: 2000 / 1000 gives 2 for defaultAmplitude and
            // "2" in the text box, and setDefaultAmplitude runs only after defaultAmplitude is
            // assigned.
            peakToPeakAmplitude = 2000;
            bodeAnalyzer.defaultAmplitude = peakToPeakAmplitude / 1000;
            setDefaultAmplitude();
            TextBoxSweepAmplitude.Text = Convert.ToString(peakToPeakAmplitude / 1000);

            // Same /1000 scaling as the amplitude; an offset of 0 shows as "0".
            offset = 0;
            TextBoxSweepOffset.Text = Convert.ToString(offset / 1000);

            // Both channels get gain index 7, the USB words for those gains are built, and only
            // then are gains changed and calibration run.
            Oscilloscope.ch1VDivIndex = 7;
            Oscilloscope.ch2VDivIndex = 7;
            Oscilloscope.getCh1USBdataForTheGainSettings();
            Oscilloscope.getCh2USBdataForTheGainSettings();
            Oscilloscope.changeGainsAndCalibrate();
            Oscilloscope.ch1On = true;
            Oscilloscope.ch2On = true;
            USBDevice.getThirdWordByteLSB(2, true); // turn the ch1 and ch2  open
            USBDevice.setScope();
            // 1000 cannot equal index 7, so a later comparison with the current index treats both
            // channel gains as changed and applies them again.
            Oscilloscope.previousch1VDivIndex = 1000;
            Oscilloscope.previousch2VDivIndex = 1000;

            // getSetUp runs after every field above is set, and bodeResetIsDone is raised only
            // after it returns.
            getSetUp();

            bodeAnalyzer.bodeResetIsDone = true;

        }
        /// <summary>
        /// Sends a fixed order of configuration writes: the helpers named get... set positions in
        /// the stored control words, and setScope, setDCGains or send then pushes them out, so each
        /// group is set before its push.
        /// </summary>
        void setHardware()
        {
            // Clears positions 7 to 4 of the second word and position 1 of the third word, then
            // pushes them in one setScope call.
            USBDevice.getSecondWordByteMSB(7, false);
            USBDevice.getSecondWordByteMSB(6, false);
            USBDevice.getSecondWordByteMSB(5, false);
            USBDevice.getSecondWordByteMSB(4, false);
            USBDevice.getThirdWordByteLSB(1, false);

            USBDevice.setScope();

            // Builds a raw 6-byte command in dataOut: byte 1 is 3, byte 0 is 0 and the rest are 0,
            // then sends it.
            USBDevice.dataOut[1] = (byte)3;
            USBDevice.dataOut[0] = (byte)0;
            USBDevice.dataOut[3] = (byte)0;
            USBDevice.dataOut[2] = (byte)0;
            USBDevice.dataOut[4] = (byte)0;
            USBDevice.dataOut[5] = (byte)0;
            USBDevice.send();

            // Second command with byte 0 set to 1; byte 4 is not assigned, so it keeps the 0
            // written in the previous packet.
            USBDevice.dataOut[1] = (byte)3;
            USBDevice.dataOut[0] = (byte)1;
            USBDevice.dataOut[3] = (byte)24;//offset is about zero
            USBDevice.dataOut[2] = (byte)0;
            USBDevice.dataOut[5] = (byte)164;
            USBDevice.send();

            // op is the inverse of DCCoupled; DCCoupled starts as true, so positions 4 and 5 of
            // the DC gain register are written false.
            Boolean op = DCCoupled == false;
            USBDevice.getDCGainregister(4,op); // Oscilloscope off
            USBDevice.getDCGainregister(5, op);// Oscilloscope off
            USBDevice.setDCGains();

            // Positions 3 and 6 always get opposite values; with bp true, 3 is set and 6 is
            // cleared before setDCGains pushes them.
            Boolean bp = true;
            USBDevice.getDCGainregister(3, bp);// DC
            USBDevice.getDCGainregister(6, !bp);// DC
            USBDevice.setDCGains();  

            USBDevice.getSecondWordByteMSB(7, false);//Ht1
            USBDevice.getSecondWordByteMSB(6, true);// Ch2 on
            USBDevice.getSecondWordByteMSB(5, true);// Ch1 on
            USBDevice.getSecondWordByteMSB(4, false);//Ht2
            USBDevice.setScope();

            // Position 1 of the first word is cleared and position 0 is set, then pushed together.
            Boolean rs = false;
            Boolean ts = true;

            USBDevice.getFirstWordByteLSB(1, rs);
            USBDevice.getFirstWordByteLSB(0, ts);
            USBDevice.setScope();

            Boolean us = false;
            int gainR = 16;

            double fs = 10000000;
       
            // Clears position 2 of the first word and pushes it on its own, before the streaming
            // command below.
            USBDevice.getFirstWordByteLSB(2, us);
            USBDevice.setScope();

            // Only bytes 0, 1 and 3 are written here, with byte 3 set to gainR (16); bytes 2, 4
            // and 5 go out with whatever dataOut holds from the earlier writes.
            USBDevice.dataOut[1] = (byte)1; //13. ARB data streaming
            USBDevice.dataOut[0] = (byte)6;
            USBDevice.dataOut[3] = (byte)gainR;
            USBDevice.send();

            // The sample rate is sent last, as 10,000,000 from fs.
            sendSampleRate(fs);
        }
    }
}
