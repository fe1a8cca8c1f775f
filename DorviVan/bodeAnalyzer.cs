/*
 * Runs the Bode analyzer window: it sets up sweep, plot and instrument state when the window opens
 * and puts that state back to its defaults on demand. The constructor picks the top sweep
 * frequency from the calibration code, strips controls in TDR mode, sets the plot limits and
 * paints the buttons. It then sends the starting device settings and calls reset. reset clears the
 * display, writes default values into fields, text boxes and scope gains, applies TDR overrides,
 * and finishes with getSetUp. Many fields are public static, so one copy is shared by every
 * instance and read or written from other classes. The constructor hooks update to timer.refresh
 * and unhooks it when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO.Ports;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using System.Drawing;
using System.Printing;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Media.Media3D;


namespace DorviVan
{
    /// <summary>
    /// Interaction logic for NetworkAnalyzer.xaml
    /// </summary>
    public partial class bodeAnalyzer : Window
    {
        /// <summary>
        /// Static and shared across instances; reset sets it to true.
        /// </summary>
        static public bool graphIscomplete = false;

        /// <summary>
        /// reset closes this window only while amplitudeWindowIsAdded is true, then clears that
        /// flag so it is not closed twice.
        /// </summary>
        Window defineAmplitudeWindow;

        /// <summary>
        /// Static result arrays, one copy for all instances; of these, reset nulls only savedGain.
        /// </summary>
        public static double[] savedFrequency;

        public static double[] savedImpedance;

        public static double[] savedGain;

        public static double[] savedPhase;

        Line[] ImpedanceLine;

        Line[] gainLine;

        Line[] phaseLine;

        Line[] gainLineRef;

        Line[] phaseLineRef;

        Line[] impedanceLineRef;

        Line[] prirevexLine;

        /// <summary>
        /// Both break arrays are given 1000 entries by the constructor; being static, opening a new
        /// window replaces the arrays for every reader.
        /// </summary>
        public static double[] breakFrequency;

        public static double[] breakAmplitude;

        private double[] refData;

        private DispatcherTimer myDispatcherTimer = new DispatcherTimer();

        private string previousTime = "";

        private double offset;

        double peakToPeakAmplitude;

        double previousSignalFrequency;

        double dwellTime = 10;

        int theNumberOfStepsRequired;

        int previousIndex;

        int previousDivFour;//keeps track of when to change freq div on screen

        int previousOffsetq;//keeps track when to change vertical div on screen

        int previousAmplitudeq;

        double arbGenLimit = 15000000;//15 MHz

        double impedanceLinePreviousY;
        double impedanceLinePreviousX;
        double gainLinePreviousY;
        double gainLinePreviousX;
        double phaseLinePreviousY;
        double phaseLinePreviousX;

        double prirevexLinePreviousY;
        double prirevexLinePreviousX;
        double previousPhaseDifference;

        bool stopFrequencyHasBeenReachedBefore;

        double measurementResolution = 100;

        double unknownImpedance = 1;//initial value.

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
        /// Written by the constructor from calibrate.FreqCode, and forced to 50 MHz in TDR mode.
        /// </summary>
        public static double maxFrequency;

        double maxFrequencyError = 0.0002;

        //fft fength
        int fftLength = 32768;//(1/10)th of the data length. Length of one snapshot taken from the samplng stream.
        /// <summary>
        /// 524288 is 2^19, sixteen times the 32768 (2^15) used for fftLength.
        /// </summary>
        int lowFrequencyFFTLength = 524288;

        bool previousDivEight;

        public static bool bodeResetIsDone;

        /// <summary>
        /// Follows a 1-2-5 step sequence from 1 to 2000, eleven entries.
        /// </summary>
        double[] voltVals = new double[] { 1.0, 2.0, 5.0, 10.0, 20.0, 50.0, 100.0, 200.0, 500.0, 1000.0, 2000.0 };

        int[] dBVvals = new int[] { -31, -25, -17, -11, -5, 3, 9, 15, 23, 29, 35 };

        int[] DbDivVals = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 };

        /// <summary>
        /// Powers of two from 2^1 to 2^10, ten entries.
        /// </summary>
        int[] NVals = new int[] { 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024 };//fft coefficients

        double previousWindowWidth = 920;

        double previousWindowHeight = 720;

        /// <summary>
        /// Evaluated as a field initializer, before the constructor body runs; for example, a
        /// numData of 1000 gives 100.
        /// </summary>
        int pixelPerDiv = SignalGenerator.numData / 10;

        int step;

        /// <summary>
        /// Frequencies are shown divided by these multipliers: with the reset values, 1,000,000 /
        /// 1,000,000 shows "1" and 10,000,000 / 1,000,000 shows "10".
        /// </summary>
        int startFrequencyMultiplier = 1000000;//1MHz

        int stopFrequencyMultiplier = 1000000;//1MHz

        public static double startFrequency;

        public static double stopFrequency;

        double frequencySpan;

        /// <summary>
        /// reset puts these back to 1,000,000 so they match the current multipliers.
        /// </summary>
        int previousStartFrequencyMultiplier = 1000000;//1MHz

        int previousStopFrequencyMultiplier = 1000000;//1MHz

        double sweepResolution;

        int maxIndexBin;

        public static double defaultAmplitude;

        bool settingTheOffsetForTheFirstTime = true;

        bool settingTheAndAmplitudeForTheFirstTime = true;

        bool gainRegisterFirstSetting = true;

        public static bool measureSpan;

        public static bool ch1MeausreGain;

        public static bool ch2MeausrePhase;

        bool gainRegister = true;

        bool previousGainRegister;

        bool defineAmplitude;

        bool frequencyIncrementisInPercent = true;

        bool notifyFaults;

        bool ch1ProbeIsSelected;

        bool inputImpedanceIs50;

        bool theInputImpedanceHasBeenChecked;

        bool theConnectionsAreProper;

        bool stopPlotting;

        bool bodeWindowIsMaximized;

        bool once;

        bool fineGridIsOn = true;

        bool screenColorIsDone;

        bool gridColorIsDone;

        bool ch1ColorIsDone;

        bool ch2ColorIsDone;

        bool arbGen = true;

        bool fault;

        bool ch1IsReference = true;

        bool ch2IsReference;

        bool internalIsRefrence;

        bool previousclockPolarity;

        bool screenRefreshIsTakingPlace;

        bool referenceIsLoaded;

        bool bodeCh1Order = true;

        bool DCCoupled = true;

        bool previousDCCoupled = false;

        bool skipTextBoxes;

        bool removeGainFromThePlot;

        bool removePhaseFromThePlot;

        bool removeImpedanceFromThePlot;

        bool removeNoisePhaseFromThePlot;

        bool processIsCompleted = true;

        bool[] commentIsAlreadyWritten;

        double ch1ProbeSetting = 1;

        double ch2ProbeSetting = 1;

        double labelWidthShortage;

        double mainGridHeightShortage;

        double maxAmplitude;

        double phase;
        // the relative phase btw signal gen and ch1. It is positive if ch2 leads the signal gen, negative otherwise.
        double ch1Amplitude;

        double ch1Phase;//Phase difference rel ch1 vs Reference Clock.

        double ch2Amplitude;

        double ch2Phase;

        double previousDDSFreq = 0;

        double resolution;

        double senseResistor = 50;


        /// <summary>
        /// Starts equal to gainPlotBottomScaleLog (-90); reset copies the log bottom into it again.
        /// </summary>
        double gainPlotBottom = -90;

        double gainPlotBottomScaleLinear;

        double gainPlotBottomScaleLog = -90;

        /// <summary>
        /// Equals -defaultPhaseRange / 2, that is -450 / 2 = -225.
        /// </summary>
        double phasePlotBottomScale = -225;

        double resistancePlotBottomScale;

        double capacitancePlotBottomScale;

        double inductancePlotBottomScale;

        /// <summary>
        /// reset sets gainPlotTopScale to 100 - 90 = 10, so with the -90 bottom the gain plot spans
        /// 100 units.
        /// </summary>
        double defaultGainRangeLog = 100;

        double defaultGainRangeLinear = 2;

        /// <summary>
        /// Used symmetrically: limits and scales become +225 and -225.
        /// </summary>
        double defaultPhaseRange = 450;

        double defaultResitanceRange = 1000;

        double defaultCapacitanceRange = 20000;

        double defaultInductanceRange = 20000;

        /// <summary>
        /// 512 is 2^9 and the minimum is about 2^-14, so the linear range bounds are powers of two.
        /// </summary>
        double maxlinearGainRange = 512;

        double minlinearGainRange = 0.00006103515;


        public static bool linearSweep;

        public static bool linearVerticalScale;

        /// <summary>
        /// reset makes resistance the only one of these three set to true.
        /// </summary>
        public static bool resistance;

        public static bool capacitance;

        public static bool inductance;

        public static bool ImpedanceIsBeingMeasured = false;//=> Chage the format of X axis from logaritmic to linear

        public static double gainPlotTopScale;

        public static double phasePlotTopScale;

        public static double resistancePlotTopScale;

        public static double capacitancePlotTopScale;

        public static double inductancePlotTopScale;

        public static bool amplitudeWindowIsAdded = false;//is amplitude page set window on?

        int[] stimulatingSignal;

        SolidColorBrush screenBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);

        /// <summary>
        /// reset returns all five ranges to their matching default fields.
        /// </summary>
        public static double ch1GainRange;//ch1 gain range

        public static double ch2PhaseRange;//ch2 phase range

        public static double resistanceRange;

        public static double capacitanceRange;

        public static double inductanceRange;

        System.Windows.Media.Color GColor = System.Windows.Media.Colors.Silver;

        ColorPicker c = new ColorPicker();

        /// <summary>
        /// Order matters here: the device flags and raw packets are sent before reset, and reset
        /// runs before the flag array and the second grid-line pass.
        /// </summary>
        public bodeAnalyzer()
        {
            InitializeComponent();
			
            // Fixed capacity of 1000 break points per array.
            breakFrequency = new double[1000];
            breakAmplitude = new double[1000];

		
            // FreqCode 3 gives 150 MHz, 2 gives 100 MHz, 1 gives 50 MHz, and any other value gives
            // 10 MHz.
            if (calibrate.FreqCode == 3)
                maxFrequency = 150000000;
            else if (calibrate.FreqCode == 2)
                maxFrequency = 100000000;
            else if (calibrate.FreqCode == 1)
                maxFrequency = 50000000;
            else
                maxFrequency = 10000000;
			
            // In TDR mode the cap is 50 MHz whatever FreqCode says, and controls are detached from
            // their panels; the objects still exist as fields, so later code such as reset can
            // still set their text.
            if (Menu.TDR)
            {
                maxFrequency = 50000000;
                //signal gen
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
                //Measurements Parameters only one can be currently effetive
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
                //Markers
                stackPanelMarkers.Children.Remove(buttonPhase);
                stackPanelMarkers.Children.Remove(buttonPhaseZoomIn);
                stackPanelMarkers.Children.Remove(buttonPhaseZoomOut);
                stackPanelMarkers.Children.Remove(buttonFreq);

                menuResizedWindowOptions.Items.Remove(removeImpedance);
                menuResizedWindowOptions.Items.Remove(removeGain);
                menuResizedWindowOptions.Items.Remove(removePhase);
                menuResizedWindowOptions.Items.Remove(removeNoisePhase);
            }
			
            // Phase limits derive from defaultPhaseRange: 450 / 2 gives +225 and -225.
            gainPlotTopLimit = 0;
            gainPlotBottomLimit = -140;
            resistancePlotTopLimit = 100000;
            resistancePlotBottomLimit = 0;
            capacitancePlotTopLimit = 200000000;
            capacitancePlotBottomLimit = 0;
            inductancePlotTopLimit = 10000;
            inductancePlotBottomLimit = 0;
            phasePlotTopLimit = defaultPhaseRange / 2;
            phasePlotBottomLimit = -defaultPhaseRange / 2;

            buttonFreq.Foreground = System.Windows.Media.Brushes.Khaki;

            // Each control is given the brush that paint.getBrush returns, and the menu items
            // below get the brush from paint.getUtilityBrush.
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

            // Sized to match arbSignalPlot.arbDataSize.
            stimulatingSignal = new int[arbSignalPlot.arbDataSize];

            // Each call sets one flag bit to false, as the trailing comments name it, so those
            // bits are set before setScope is called.
            USBDevice.getSecondWordByteMSB(7, false);//nullOutput
            USBDevice.getSecondWordByteMSB(6, false);//standByMode
            USBDevice.getSecondWordByteMSB(5, false);//logAnalysisModeIsOn
            USBDevice.getSecondWordByteMSB(4, false);//DDSCalibrationModeIsOn
            USBDevice.getThirdWordByteLSB(1, false);//externalTTLIsAtTheInput
            USBDevice.setScope();

            // dataOut is one shared buffer, so indexes not rewritten keep their earlier value: the
            // second packet leaves index 4 at the 0 written here.
            USBDevice.dataOut[1] = 3;
            USBDevice.dataOut[0] = 0;
            USBDevice.dataOut[3] = 0;
            USBDevice.dataOut[2] = 0;
            USBDevice.dataOut[4] = 0;
            USBDevice.dataOut[5] = 0;
            USBDevice.send();

            // Only indexes 0, 1, 2, 3 and 5 are rewritten before this second send.
            USBDevice.dataOut[1] = 3;
            USBDevice.dataOut[0] = 1;
            USBDevice.dataOut[3] = 24;
            USBDevice.dataOut[2] = 0;
            USBDevice.dataOut[5] = 164;
            USBDevice.send();

            // The window is maximized before reset, so reset's clearScreen and getGridLines run on
            // the maximized window.
            maximizeTheWindow();
            mainGrid.Children.Remove(c);
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;
            reset();

            // One flag per entry, 31 in all, allocated after reset has run.
            commentIsAlreadyWritten = new bool[31];

            // Called a second time here; reset already called it once.
            getGridLines();

            // update is attached to timer.refresh; the Loaded handler adds a Closed handler that
            // detaches it, so update stops being called once the window closes.
            Oscilloscope.stopTheTimer = true;
            timer.refresh += new EventHandler(update);
            this.Loaded += (sender, e) =>
            {
                // Returns the window that contains this element; the null check skips the Closed
                // hook if there is none.
                Window window = Window.GetWindow(this);
                if (window != null)
                    window.Closed += (sender2, e2) =>
                    {
                        timer.refresh -= update;
                    };
            };
        }

        /// <summary>
        /// Order of steps: clear menus, colours and screen; restore fields and text boxes; program
        /// the device and scope gains; apply TDR overrides; then call getSetUp and set
        /// bodeResetIsDone last.
        /// </summary>
        public void reset()
        {
            hideMenus();
            resetColors();
            clearScreen();


            ch1ProbeSetting = 1;
            ch2ProbeSetting = 1;
            chOnTopResizedWindow.Header = "Gain On Front";
            fineGrid.Header = "Remove Fine Grid";
            fineGridIsOn = true;

            getGridLines();
            mainGrid.Children.Remove(textBlockCal);
            mainGrid.Children.Remove(c);

            // The clock and transfer flags are set false first because their values are passed to
            // the bit setters that follow.
            removeRef();
            Oscilloscope.externalClock = false;
            LogicAnalyzer.samplingClockActive = false;

            USBDevice.onePacketTransfer = false;


            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);
            if (amplitudeWindowIsAdded)
            {
                defineAmplitudeWindow.Close();

                amplitudeWindowIsAdded = false;
            }
            // Makes the previous value differ from the current one, in the same way the previous
            // VDiv indices are set to 1000 below.
            previousGainRegister = !gainRegister;
            gainRegisterFirstSetting = true;
            settingTheOffsetForTheFirstTime = true;

            settingTheAndAmplitudeForTheFirstTime = true;
            inputImpedanceIs50 = false;
            button50OhmImpedance.Background = paint.getOffBrush();
            defineAmplitude = false;
            notifyFaults = false;
            savedGain = null;
            screenRefreshIsTakingPlace = false;
            stopPlotting = false;

            internalIsRefrence = false;
            ch2IsReference = false;
            ch1IsReference = true;
            previousclockPolarity = false;
            linearSweep = false;
            linearVerticalScale = false;
            frequencyIncrementisInPercent = true;

            measureSpan = false;
            ch1MeausreGain = false;
            ch2MeausrePhase = false;


            bodeCh1Order = true;

            screenColorIsDone = true;
            gridColorIsDone = true;
            ch1ColorIsDone = true;
            ch2ColorIsDone = true;

            // Static; other classes see the graph as complete after a reset.
            graphIscomplete = true;

            previousDCCoupled = false;
            DCCoupled = true;

            removeGainFromThePlot = false;
            removePhaseFromThePlot = false;
            removeNoisePhaseFromThePlot = false;
            removeImpedanceFromThePlot = false;

            ImpedanceIsBeingMeasured = false;


            resistance = true;
            capacitance = false;
            inductance = false;

            // The text box is refreshed so it shows the same 10 held in dwellTime.
            dwellTime = 10;
            TextBoxIntegrationTime.Text = Convert.ToString(dwellTime);

            fftLength = 32768;

            senseResistor = 50;

            ch1GainRange = defaultGainRangeLog;
            ch2PhaseRange = defaultPhaseRange;
            resistanceRange = defaultResitanceRange;
            capacitanceRange = defaultCapacitanceRange;
            inductanceRange = defaultInductanceRange;

            // 100 - 90 = 10, paired with the -90 bottom copied into gainPlotBottom.
            gainPlotTopScale = defaultGainRangeLog - 90;
            gainPlotBottom = gainPlotBottomScaleLog;
            phasePlotTopScale = defaultPhaseRange / 2;
            phasePlotBottomScale = -defaultPhaseRange / 2;
            resistancePlotTopScale = 1000; ;
            resistancePlotBottomScale = 0;
            capacitancePlotTopScale = 20000;
            capacitancePlotBottomScale = 0;
            inductancePlotTopScale = 20000;
            inductancePlotBottomScale = 0;

            TextBoxSenseResistor.Text = Convert.ToString(senseResistor);


            // Replaces the field initializer of 100 with 10; in TDR mode it becomes 1 further
            // down.
            measurementResolution = 10;
            TextBoxMeasuremntResolution.Text = Convert.ToString(measurementResolution);

            startFrequencyMultiplier = 1000000; //1MHz
            stopFrequencyMultiplier = 1000000;//1MHz

            previousStartFrequencyMultiplier = 1000000;
            previousStopFrequencyMultiplier = 1000000;


            // 1 MHz start: the text box shows 1,000,000 / 1,000,000 = "1" and the label shows the
            // raw "1000000".
            startFrequency = 1000000;
            TextBoxStartFreq.Text = Convert.ToString(startFrequency / startFrequencyMultiplier);
            labelSignalFrequency.Content = Convert.ToString(startFrequency);

            // 10 MHz stop, so frequencySpan below is 10,000,000 - 1,000,000 = 9,000,000.
            stopFrequency = 10000000;
            TextBoxStopFreq.Text = Convert.ToString(stopFrequency / stopFrequencyMultiplier);

            sweepResolution = 1;
            frequencySpan = stopFrequency - startFrequency;
            TextBoxSweepResolution.Text = Convert.ToString(sweepResolution);

            // Held in millivolts: 2000 mV gives defaultAmplitude 2000 / 1000 = 2 and a text box
            // value of "2"; defaultAmplitude is set before setDefaultAmplitude is called.
            peakToPeakAmplitude = 2000;//mv
            defaultAmplitude = peakToPeakAmplitude / 1000;
            setDefaultAmplitude();
            TextBoxSweepAmplitude.Text = Convert.ToString(peakToPeakAmplitude / 1000);

            offset = 0;
            // Offset is also kept in millivolts and shown divided by 1000, so 0 shows "0".
            TextBoxSweepOffset.Text = Convert.ToString(offset / 1000);

            // Both channels are set to index 7 before the gain data is built and
            // changeGainsAndCalibrate runs.
            Oscilloscope.ch1VDivIndex = 7;
            Oscilloscope.ch2VDivIndex = 7;


            Oscilloscope.getCh1USBdataForTheGainSettings();
            Oscilloscope.getCh2USBdataForTheGainSettings();
            Oscilloscope.changeGainsAndCalibrate();
            Oscilloscope.ch1On = true;
            Oscilloscope.ch2On = true;

            previousDDSFreq = 0;

            // The bit is set before setScope so it is included in that call.
            USBDevice.getThirdWordByteLSB(2, true);
            USBDevice.setScope();

            Oscilloscope.previousch1VDivIndex = 1000;//so as to not reach it
            Oscilloscope.previousch2VDivIndex = 1000;


            // TDR overrides come after the defaults, so only the fields changed here differ from a
            // normal reset; the text boxes keep the values written above.
            if (Menu.TDR)
            {
                peakToPeakAmplitude = 6000;//mv
                offset = 0;


                ///signal gen
                DCCoupled = true;

                ///Measurments Parameters
                removeGainFromThePlot = false;
                removePhaseFromThePlot = true;
                removeNoisePhaseFromThePlot = true;
                removeImpedanceFromThePlot = true;


                // In TDR mode channel 2 becomes the reference instead of channel 1.
                ch1IsReference = false;
                ch2IsReference = true;
                measurementResolution = 1;
            }


            // getSetUp runs after the TDR overrides so it sees them; bodeResetIsDone is set only
            // after it returns.
            getSetUp();
            bodeResetIsDone = true;
        }
    }
}
