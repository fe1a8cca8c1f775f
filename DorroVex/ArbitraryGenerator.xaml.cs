/*
 * Code-behind for the arbitrary waveform generator window. Its constructor works out sine and
 * square frequency ceilings from the hardware flags in calibrate, Menu and calibrationWindow, then
 * sends the first control bits and parameter packets through USBDevice. It ties update to the
 * shared timer's refresh event and ends by calling reset. reset puts the stepped-sweep controls
 * back to their starting state, then calls preReset, which loads defaults, offsets every
 * remembered "previous" parameter from its live value and calls getSetup. Most waveform state is
 * static, so it is shared by every instance of the window and kept after one closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Printing;
namespace DorroVex
{
    public partial class ArbitraryGenerator : Window
    {
        DispatcherTimer myDispatcherTimer = new DispatcherTimer();

        #region global variables
        public static bool arbgen = false;

        /// <summary>
        /// These flags are static, so their values are shared by every ArbitraryGenerator window
        /// and outlive any one window, unlike the instance fields around them.
        /// </summary>
        private static bool ramp;
        private static bool special;
        private static bool modulation;
        private static bool linearSweep;
        private static bool sweepDirection;
        private static bool previousSweepDirection;
        private static bool addMessageWindow;
        private static bool signalStackPanel;
        private static bool rampStackPanel;
        private static bool modulationStackpanel;
        private static bool specialStackpanel;
        private static bool keyingStackpanel;

        private string previousTime = "";

        private string signalName = "sine waves, ";

        #region output variables
        private bool ampFault = false;
        private bool freqFault = false;
        private bool sweepStopFreqFault = false;
        private bool sweepTimeFault = false;
        private bool dutyCycleFault = false;
        private bool dampFault = false;
        private bool ZeroFault = false;
        private bool ASKZeroAmplitudeFault = false;
        private bool mouseIsInTextBoxFreq = false;
        private bool mouseIsInTextBoxAmp = false;
        private bool mouseIsInTextBoxOff = false;
        private bool mouseIsInTextBoxDuty = false;
        private bool mouseIsInTextBoxDamp = false;
        private bool mouseIsInTextBoxZero = false;
        private bool mouseIsInTextBoxSweepStopFreq = false;
        private bool mouseIsInTextBoxSweepTime = false;
        private bool mouseIsInTextBoxASKZeroAmplitude = false;
        private bool frequencyEnterkeyIsPressed = false;
        private bool amplitudeIsPressed = false;
        private bool ASKZeroAmplitudeIsPressed = false;
        private bool offsetIsPressed = false;
        private bool dutyCycleIsPressed = false;
        private bool dampingFactorIsPressed = false;
        private bool zeroCrossingIsPressed = false;
        private bool stopFrequencyIsPressed = false;
        private bool sweepTimeIsPressed = false;
        /// <summary>
        /// reset sets AA004SingleSweep back to true and lights the Single button, so single sweep
        /// is the starting mode after every reset, whatever these initializers hold.
        /// </summary>
        private bool AA004SingleSweep = true;
        private bool AA004SweepStopped = true;
        private bool continueous = true;       
        /// <summary>
        /// Starting values for the stepped sweep. reset writes all four into their text boxes with
        /// Convert.ToString, which formats under the current culture, so .15 shows as "0.15" or
        /// "0,15" depending on locale.
        /// </summary>
        private double AA001DwellTime = 3;
        private double AA001FrequencyIncrement = 1;
        private double AA001StartFrequency = .15;
        private double AA001StopFrequency = 80.7606;
        private double newFrequency = .150;

        private double dcLevel;
        private static double fCarrier;
        #endregion
        #region default values
        private double dampingFactorUpperLimit = 1000;

        private double defaultCarrierFrequency = 1000000;
        private double defaultSweepStartFrequency = 2000;
        private double defaultSweepStopFrequency = 2000000;
        private double defaultBurstRate = 1000;
        private double defaultShiftKeyingRate = 5000;

        private double defaultSweepTime = 500;
        private double defaultOffset = 0;
        private double defaultAmplitude = 1000;
        #endregion

        #region hardware limits
        /// <summary>
        /// Output and DC level share a ±3500 window, while offset is held to the narrower ±2200
        /// window. 50 is the amplitude floor.
        /// </summary>
        private int outputMaxLimit = 3500;

        private int outputMinLimit = -3500;

        private int amplitudeLowerLimit = 50;
        private int offsetLowerLimit = -2200;
        private int offsetUpperLimit = 2200;
        private int dcLevelUpperLimit = 3500;
        private int dcLevelLowerLimit = -3500;
        #endregion

        #region waveshape parameters
        /// <summary>
        /// These are public and static, so other classes can read the live offset and amplitude.
        /// preReset derives previousOffset and previousAmplitude from them.
        /// </summary>
        public static double offset;
        public static double peakToPeakAmplitude;

        /// <summary>
        /// Each previous* field holds a parameter's last value. preReset sets each one to its live
        /// counterpart plus one, so right after a reset none of them equals the live value.
        /// </summary>
        private static double previousAmplitude;
        private static double previousOffset;
        private static double previousSignalFrequency;
        private static double previousDampingfactor;


        private static double carrierFrequency;
        private static double sweepStartFrequency;
        private static double sweepStopFrequency;
        private static double sweepTime;
        private static double previousCarrierFrequency;

        private static double previousSweepStartFrequency;
        private static double previousSweepStopFrequency;

        private static double previousSweepTime;
        private static double previousBurstRate;
        private static int burstsignalMemoryEndingPoint;

        private static int adjustedDutyCycle;
        private static int previousDutyCycle;
        private static int previousZeroCrossings;


        private static int previousIndex;
        private static int previousBurstCount;
        private static bool previousBurstMessageSignalWasPulse;

        #region user input variables
        public static int hardwareMemorySize;

        private int frequencyUnitIndex;
        private int sweepStopFrequencyUnitIndex;
        private int sweepTimeUnitIndex;

        private int amplitudeUnitIndex;
        private int ASKZeroAmplitudeUnitIndex;

        private int offsetUnitIndex;

        private static int shiftKeyCarrierHardWareMemorySize;
        private static int shiftKeyHopHardWareMemorySize;

        private static int proposedHardwareMemorySize;

        private int mousePositionX = 0;
        private int mousePositionY = 0;

        /// <summary>
        /// The starting value 113 matches none of the index constants below. preReset still sets
        /// previousIndex to signalIndex + 1, so the two differ after reset.
        /// </summary>
        public static int signalIndex = 113;

        // Signal indices, as Generator.getGeneratedSignal names them.
        private const int sineIndex = 0;
        private const int squareIndex = 1;
        private const int noiseIndex = 5;
        private const int triangleIndex = 20;
        private const int rampFallingIndex = 21;
        private const int rampRisingIndex = 22;
        private const int ampModulationIndex = 30;
        private const int digitalModulationIndex = 301; // high-frequency AM: fixed 7000 amplitude, stepped sweep
        private const int freqModulationIndex = 31;
        private const int sweepIndex = 33;
        private const int burstIndex = 34;
        private const int sincIndex = 40;
        private const int expFallingIndex = 41;
        private const int expRisingIndex = 42;
        private const int cardiacIndex = 43;
        private const int pulseIndex = 44;
        private const int bpskIndex = 330;
        private const int fskIndex = 331;
        private const int askIndex = 332;
        private const int dcIndex = 10000;

        // Message (modulating) signal indices, as Generator.getGeneratedSignal names the bursts.
        public const int messageSignalIndexSine = 0;
        public const int messageSignalIndexSquare = 1;
        public const int messageSignalIndexPulse = 2;
        public const int messageSignalIndexTriangle = 3;
        public const int messageSignalIndexRampRising = 4;
        public const int messageSignalIndexRampFalling = 5;
        public const int messageSignalIndexSinc = 6;
        public const int messageSignalIndexCardiac = 7;
        public const int messageSignalIndexExponentRising = 8;
        public const int messageSignalIndexExponentFalling = 9;
        public const int messageSignalIndexNoise = 10;
        public const int messageSignalIndexArbitrary = 11;

        // update's tick counter and the switch of its alternating-frequency display.
        private static int mClock = 0;
        private static bool displayPathOfMobilesPeakToPeakAmplitudes = false;

        private static int stackPanelIndex = 9;



        private double sweepStopFrequencyLowerLimit;
        /// <summary>
        /// The constructor overwrites this initializer with arbFrequencyLimit cast to int, which
        /// drops any fractional hertz.
        /// </summary>
        private int sweepStopFrequencyUpperLimit = 15000000;


        private double sweepTimeFactor = 1;


        #region special
        /// <summary>
        /// These are static and public, so their values carry over between windows. preReset
        /// derives previousZeroCrossings and previousDutyCycle from them.
        /// </summary>
        public static int zeroCrossings = 12;
        public static int dutyCycle = 50;
        #endregion

        #region sweep waveform
        #region linear sweep
        private static double previousBurstPhase;

        #endregion
        #endregion
        #region modulation variables
        public static double modulationIndex;
        /// <summary>
        /// burst count
        /// </summary>
        public static int burstCount;
        /// <summary>
        /// message signal phase
        /// </summary>
        public static double messageSignalPhase;
        #endregion
        #region arb variables
        /// <summary>
        /// component calibration
        /// </summary>
        public static double arbGenCalOffsetvalue;


        public static double arbSamplingFreq;

        public static double previousArbSamplingFreq;

        #region burst
        /// <summary>
        /// damping factor
        /// </summary>
        public static double dampingFactor;
        /// <summary>
        /// signal frequency
        /// </summary>
        public static double signalFrequency;
        #endregion
        #region shiftkeying
        /// <summary>
        /// digital modulation carrier phase
        /// </summary>
        public static double digitalModulationCarrierPhase;
        /// <summary>
        /// digital modulation carrier duty cycle
        /// </summary>
        public static double digitalModulationCarrierDutyCycle;
        /// <summary>
        /// digital modulation carrier zero crossings
        /// </summary>
        public static int digitalModulationCarrierZeroCrossings;
        /// <summary>
        /// digital modulation carrier damping factor
        /// </summary>
        public static double digitalModulationCarrierdampingFactor;
        /// <summary>
        /// digital modulation hop phase
        /// </summary>
        public static double digitalModulationHopPhase;
        /// <summary>
        /// digital modulation hop duty cycle
        /// </summary>
        public static double digitalModulationHopDutyCycle;
        /// <summary>
        /// digital modulation hop zero crossings
        /// </summary>
        public static int digitalModulationHopZeroCrossings;
        /// <summary>
        /// digital modulation hop damping factor
        /// </summary>
        public static double digitalModulationHopdampingFactor;
        #endregion
        #endregion
        #endregion

        public static bool standard;
        private int testa;
        private int testb;

        #region clock rates
        public static double arbClockrate;
        /// <summary>
        /// DWA clock rate
        /// </summary>
        public static double scopeClockrate;
        #endregion


        #endregion  
        #endregion

        #region Constructor
        /// <summary>
        /// The steps run in a fixed order: set the frequency limits, send the hardware setup, paint
        /// the buttons, hook the handlers, then reset. Because reset runs last, it works on
        /// controls that InitializeComponent has already built.
        /// </summary>
        public ArbitraryGenerator()
        {
            InitializeComponent();

            Menu.generator = true;

            // Only one branch of this chain runs. sl907 caps both sine and square at 5 MHz.
            // FreqCode 3, 2 and 1 set only the sine cap (150, 100 and 50 MHz). Any other case caps
            // both at 10 MHz. With FreqCode 2, for example, only sineFrequencyUpperLimit becomes
            // 100000000 and square keeps its field value.
            if (Menu.sl907)
            {
                sineFrequencyUpperLimit = 5000000;
                squareFrequencyUpperLimit = 5000000;
            }
            else if (calibrate.FreqCode == 3)
            {
                sineFrequencyUpperLimit = 150000000;
            }
            else if (calibrate.FreqCode == 2)
            {
                sineFrequencyUpperLimit = 100000000;
            }
            else if (calibrate.FreqCode == 1)
            {
                sineFrequencyUpperLimit = 50000000;
            }
            else // 10 MHz
            {
                sineFrequencyUpperLimit = 10000000;         // In hertz.
                squareFrequencyUpperLimit = 10000000;
            }
            // These are  known arrangements.
            if (calibrate.arbSqaureWaveFrequencyLimitIs50M || calibrationWindow.setUpIsForDemo)
            {
                squareFrequencyUpperLimit = 50000000;
            }

            // The 1M word RAM option lowers the sine cap to 15 MHz and sets default, maximum and
            // burst sampling rates all to the same 50 MHz value.
            if (calibrate.applicationSpecific1MWordRamGenerator)
            {
                sineFrequencyUpperLimit = 15000000;
                /// sampling frequency at 50MS/s because a 1M wordRam will empty in 20 miliseconds at 50M
                defaultSamplingFrequency = 50000000;
                maxRate = defaultSamplingFrequency;
                burstSamplingFrequency = defaultSamplingFrequency;
            }
            else
            {
                // Without the 1M word RAM option, the single/continuous selector panel is taken
                // out of mainGrid entirely instead of being hidden.
                mainGrid.Children.Remove(StackPanelSingleOrContinueous);
            }

            // From here on, each matching flag overwrites sineFrequencyUpperLimit, so the last
            // match wins, even over the 1M word RAM value. With FreqCode 3 and SF900 the cap ends
            // at 15 MHz. With SF900 and VNAIsAvailable it ends at 150 MHz.
            if (Menu.TDRIsAvailable)
            {
                sineFrequencyUpperLimit = 50000000;
                if (calibrate.VT995 || calibrate.XT995)
                    sineFrequencyUpperLimit = 150000000;
            }
            if (calibrate.SF900)
            {
                sineFrequencyUpperLimit = 15000000;
            }
            if (calibrate.SF990)
            {
                sineFrequencyUpperLimit = 150000000;
            }

            if (Menu.VNAIsAvailable)
            {
                sineFrequencyUpperLimit = 150000000;
            }

            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;

            arbGenActive = true;
            mainGrid.Children.Remove(labelCal);
            // Both sweep upper limits follow arbFrequencyLimit rather than the
            // sineFrequencyUpperLimit chosen above.
            sweepStopFrequencyUpperLimit = (int)arbFrequencyLimit;
            sweepStartFrequencyUpperLimit = (int)arbFrequencyLimit;


            // These calls set individual bits in the configuration words. setScope follows the
            // second-word group and runs again after the trigger burst-mode bit, whose state comes
            // from burst.
            USBDevice.getFirstWordByteLSB((byte)USBDevice.BITMASK_7_ARBGEN, filterBypass);
            USBDevice.getSecondWordByteMSB((byte)USBDevice.BITMASK_7_MONOSHOT, false);
            USBDevice.getSecondWordByteMSB((byte)USBDevice.BITMASK_6_VEE, false); // DAC OFFSET VOLTAGE SET TO 0
            USBDevice.getSecondWordByteMSB(5, false); // 0% ATTENUTION SET
            USBDevice.getSecondWordByteMSB((byte)(USBDevice.BITMASK_4_XYZMODE), false); // XYZMODE OFF

            USBDevice.setScope();

            USBDevice.getThirdWordByteLSB((byte)USBDevice.BITMASK_1_TRIGBURSTMODE, burst);

            USBDevice.setScope();

            // Two COMMAND_SLOW_SCOPE_PARMS packets go out. The first has dataOut[0] = 0 with zero
            // parameter bytes. The second has dataOut[0] = 1 and carries 6144 split into a high
            // byte in dataOut[3] (6144 / 256 = 24) and a low byte in dataOut[2] (6144 % 256 = 0),
            // plus 164 in dataOut[5].
            USBDevice.dataOut[1] = USBDevice.COMMAND_SLOW_SCOPE_PARMS; //0x03
            USBDevice.dataOut[0] = 0;
            USBDevice.dataOut[3] = 0;
            USBDevice.dataOut[2] = 0; // NSSAVG initially off
            USBDevice.dataOut[4] = 0;
            USBDevice.dataOut[5] = 0;
            USBDevice.send();
            // put arbitrary generator starting frequency

            USBDevice.dataOut[1] = USBDevice.COMMAND_SLOW_SCOPE_PARMS;
            USBDevice.dataOut[0] = 1;
            USBDevice.dataOut[3] = (byte)((6144) / 256);
            USBDevice.dataOut[2] = (byte)((6144) % 256);
            USBDevice.dataOut[5] = (byte)(166 - 2);


            USBDevice.send();


            // Utility buttons take the utility brush; navigation, unit and sweep buttons take the
            // main brush from paint.
            buttonSavePlot.Background = paint.getUtilityBrush();
            buttonRecallPlot.Background = paint.getUtilityBrush();
            buttonHelp.Background = paint.getUtilityBrush();
            buttonPrint.Background = paint.getUtilityBrush();
            buttonSaveSetting.Background = paint.getUtilityBrush();
            buttonRecallSetting.Background = paint.getUtilityBrush();
            buttonReset.Background = paint.getUtilityBrush();
            buttoncalibrate.Background = paint.getUtilityBrush();
            buttonKeyingPreviousMenu.Background = paint.getBrush();
            buttonModulationPreviousMenu.Background = paint.getBrush();
            buttonRampPreviousMenu.Background = paint.getBrush();
            buttonSincExpoPreviousMenu.Background = paint.getBrush();
            buttonFrequencyUnit.Background = paint.getBrush();
            buttonAmplitudeUnit.Background = paint.getBrush();
            buttonOffsetUnit.Background = paint.getBrush();
            buttonStopFrequencyUnit.Background = paint.getBrush();
            buttonSweepTimeUnit.Background = paint.getBrush();
            buttonSweepDirection.Background = paint.getBrush();
            buttonApplyTheEditedWave.Background = paint.getBrush();
            buttonASKZeroAmplitudeUnit.Background = paint.getBrush();
            buttonStop.Background = paint.getBrush();
            buttonStart.Background = paint.getBrush();
            MouseMove += Mouse_MouseMove;

            // The subscription starts in the constructor. The matching removal is attached only
            // once Loaded fires, and it runs when the window closes, so update stops receiving
            // timer ticks after the window closes.
            timer.refresh += update;
            Loaded += (sender, e) =>
            {
                // Unsubscribe from the event when the window is closed.
                var window = Window.GetWindow(this);
                if (window != null) window.Closed += (sender1, e1) => timer.refresh -= update;
            };
            // reset runs last so it can fill text boxes and buttons that InitializeComponent has
            // created and that the code above has painted.
            reset();

        }
        #endregion
        #region reset
        /// <summary>
        /// general reset
        /// </summary>
        private void reset()
        {
            // The filter bypass bit is cleared first, then set again when a VNA is available, so
            // VNA units end with bypass on and all others with it off.
            USBDevice.getSecondWordByteLSB((byte)USBDevice.BITMASK_0_FILTERBYPASS, false);

            if (Menu.VNAIsAvailable)
                USBDevice.getSecondWordByteLSB((byte)USBDevice.BITMASK_0_FILTERBYPASS, true);

            // The text boxes are filled from the AA001 fields, so whatever values those fields
            // hold now are what the user sees.
            textBoxAA001FreqStepTime.Text = Convert.ToString(AA001DwellTime);
            textBoxAA001FreqIncrement.Text = Convert.ToString(AA001FrequencyIncrement);
            textBoxAA001StartFreq.Text = Convert.ToString(AA001StartFrequency);
            textBoxAA001StopFreq.Text = Convert.ToString(AA001StopFrequency);

            // Single sweep is forced and the sweep is stopped before the buttons are repainted.
            // The button then reads "Stopped" to match.
            AA004SingleSweep = true;
            stopAA001Sweep();

            buttonSingle.Background = paint.getOnBrush();
            buttonContinuous.Background = paint.getOffBrush();

            buttonSweeping.Content = "Stopped";
            stopAA001Sweep();

            // generalReset is raised only after preReset, and the getSetup it calls, have
            // returned.
            preReset();
            generalReset = true;
        }

        /// <summary>
        /// getDefaultValues must run first, so each previous* value is one above the freshly loaded
        /// default rather than the stale one. getSetup runs last, once every previous* value is in
        /// place.
        /// </summary>
        private void preReset()
        {
            getDefaultValues();

            previousSweepDirection = false;
            // On startup of Menu.generator!
            previousAmplitude = peakToPeakAmplitude + 1;
            previousOffset = offset + 1;
            previousSignalFrequency = signalFrequency + 1;
            previousZeroCrossings = zeroCrossings + 1;
            previousDampingfactor = dampingFactor + 1;
            previousDutyCycle = dutyCycle + 1;
            previousIndex = signalIndex + 1;
            previousCarrierFrequency = carrierFrequency + 1;
            previousBurstRate = burstRate + 1;

            previousSweepStartFrequency = sweepStartFrequency + 1;
            previousSweepStopFrequency = sweepStopFrequency + 1;
            previousSweepTime = sweepTime + 1;
            previousBurstCount = burstCount + 1;
            // previousBurstPhase is derived from messageSignalPhase, and previousBurstCount from
            // burstCount.
            previousBurstPhase = messageSignalPhase + 1;

            // getSetup is called with every previous* value already offset from its live value.
            getSetup();
        }
        #endregion

    }
}
