/*
 * Holds the code-behind for the oscilloscope window: a large set of static fields, shared with
 * other classes and kept across window instances, plus per-window fields and the constructor. The
 * constructor builds the XAML tree, trims controls when Menu.TDRIsAvailable is set, copies
 * branding from Menu, calls reset(), and prepares a MicroTimer that drives OnTimedEvent but is
 * left disabled. It also hooks update to timer.refresh and removes that hook when the window
 * closes. The startup order is the XAML tree, then the control removal, then reset(), then the
 * timer wiring.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Concurrent;
using System.Printing;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Annotations;
using System.Windows.Ink;

using System.Security.Cryptography;
using CyUSB;

using System.Runtime.CompilerServices;

namespace DorviVan
{
    /// <summary>
    /// Interaction logic for Oscilloscope.xaml
    /// </summary>
    public partial class Oscilloscope : Window
    {
        /// <summary>
        /// Created with the window. It only reaches OnTimedEvent once the constructor attaches the
        /// handler and something sets Enabled to true.
        /// </summary>
        MicroTimer microTimer = new MicroTimer();
        System.Windows.Window  measure;


        public static string ch1DivUnit;
        public static string ch2DivUnit;
        public static string timeLabelUnit;
        /// <summary>
        /// Computed with integer division when each instance is created, before the constructor
        /// body runs. For example, a numData of 1000 gives 10000, and a numData of 3 gives 3333,
        /// dropping the remainder. A numData of zero throws while the window is being constructed.
        /// </summary>
        private Int64 initialMicroTimerInterval = 10000000 / SignalGenerator.numData;
        public static Int64 microTimerInterval;

        /// <summary>
        /// Static state like this belongs to the type, not to one window. Its values stay set after
        /// a window closes and are seen by the next Oscilloscope that opens.
        /// </summary>
        public static bool previousCh1On = true;
        public static bool previousCh2On;
        private int previousTriggeringCmboBoxIndex = 0;
        private int previousTriggeringTypeCmboBoxIndex = 0;

        private int previousIndex=0;

        private int previousTriggerPoint;
        private int preZoomTimeIndex;
        private int numberOfSamples;
        private int previousScopeBandwidth = 0;

        private int ch1index;
        private int ch2index;

        public static bool previousForNormalTrigger=true;
        public static bool previousEnableLOwFrequencyCondition = false;
        public static bool previousDontUseExternalTrigger = false;
        public static bool  previousRisingTrig=false;

        private int isCh2ACPreAutoSet=0;
        private int isCh1ACPreAutoSet=0;

        public static int previousAcDcIndexCh1 = 0;
        public static int previousAcDcIndexCh2 = 0;
        public static int previousTrigIndex = 0;
        public static int shiftForInterPolatedSignal =0;
        public static int scopeBandwidth=5000000;
        public static bool enableLowFrequencyTriggerCondition=false;  //by default it is not enableLowFrequencyTriggerCondition
        public static bool donotUseExternalTrigger = false;
        public static bool previousDivideByEight = false;
        public static bool externalClock = false;
        public static bool risingTrig=false;
        public static bool ch1PlusCh2 = false;
        public static bool ch1MinusCh2 = false;
        public static bool stop = false;
        public static bool history =false;
        public static bool xy=false;
        public static bool yt=true;
        public static bool measureTime=false;
        public static bool meausreVoltCh1=false;
        public static bool meausreVoltCh2=false;
        public static bool zoomIn=false;
        public static bool zoomOut=false;

        double labelWidthShortage;
        double mainGridHeightShoratge;

        /// <summary>
        /// These starting values are compared against later sizes, so the first comparison is made
        /// against a 920 by 720 window.
        /// </summary>
        private double previousWindowWidth = 920;
        private double previousWindowHeight = 720;
        private string previousTime = "123";

      

        public static bool invCh1=false;
        public static int ch1VDivIndex;

        public static bool invCh2=false;
        public static int ch2VDivIndex;


        public static int timeDivIndex;
        public static int trigIndex;
        public static bool ch1On = false;
        public static bool ch2On = false;
        public static bool ch1MousePositionReset = false;
        public static bool ch2MousePositionReset = false;
        public static bool triggerMousePositionReset=false;
        public static bool triggerlevelMousePositionReset=false;

        public static bool ch1Gain4=false;
        public static bool ch1Gain1=false;

        public static bool ch2Gain4=false;
        public static bool ch2Gain1=false;

        public static int acDcIndexCh1 = 0;
        public static int acDcIndexCh2 = 0;

        public static double ch1Gain4CalAdjustmentAmount;
        public static double ch1Gain20CalAdjustmentAmount;
        public static double ch1Gain80CalAdjustmentAmount;

        public static double ch2Gain4CalAdjustmentAmount;
        public static double ch2Gain20CalAdjustmentAmount;
        public static double ch2Gain80CalAdjustmentAmount;


        public static double ch1Gain20CalAdjustmentAmountBothChOn;
        public static double ch1Gain80CalAdjustmentAmountBothChOn;

        public static double ch2Gain20CalAdjustmentAmountBothChOn;
        public static double ch2Gain80CalAdjustmentAmountBothChOn;


        public static double ch1VerticalScalePerDiv;
        public static double ch2VerticalScalePerDiv;

        public static double ch1RangeInVolts;
        public static double ch2RangeInVolts;


        public static double ch1Gain4LowerSamplingRateCalAdjustmentAmount;
        public static double ch1Gain20LowerSamplingRateCalAdjustmentAmount;
        public static double ch1Gain80LowerSamplingRateCalAdjustmentAmount;

        public static double ch2Gain4LowerSamplingRateCalAdjustmentAmount;
        public static double ch2Gain20LowerSamplingRateCalAdjustmentAmount;
        public static double ch2Gain80LowerSamplingRateCalAdjustmentAmount;


        public static double ch1Gain20LowerSamplingRateCalAdjustmentAmountBothChOn;
        public static double ch1Gain80LowerSamplingRateCalAdjustmentAmountBothChOn;

        public static double ch2Gain20LowerSamplingRateCalAdjustmentAmountBothChOn;
        public static double ch2Gain80LowerSamplingRateCalAdjustmentAmountBothChOn;


        private bool ch1ColorIsDone = false;
        private bool ch2ColorIsDone = false;

        public static double ch1PositionAdustValue = 0;
        public static double ch2PositionAdustValue = 0;

        public static double ch1Min;
        public static double ch1Peak;

        public static double ch2Min;
        public static double ch2Peak;

        public static double previousCh1ProbeSetting = 1; //Default is 1x probe
        public static double previousCh2ProbeSetting = 1; //Default is 1x probe

        bool ch1ProbeIsSelected = false;
        bool isCh2OnPreAutoSet = false;
        bool isCh1OnPreAutoSet = false;
        double ch1ProbeSettingPreAutoSet;
        double ch2ProbeSettingPreAutoSet;

        bool ch1voltageProbePreAutoSet;
        bool ch2voltageProbePreAutoSet;

        public static double halfWidthOfThescreen = 4.5; //default

        public static double timeDiv;
        public static double previousTimeDivIndex = 0;
        public static int previousDivideByFour = 0;

        public static int test;

        public static int previousch1VDivIndex = 0;
        public static int previousch2VDivIndex = 0;

        public static bool sampling = false;

        public static bool pk_detect;
        public static bool envelope;
        public static bool average;
        public static bool histographForever;

        /// <summary>
        /// Copied once when the type's static fields are initialised. Later changes to
        /// Menu.nummberOfAverage are not picked up here.
        /// </summary>
        public static int numberOfAverages = Menu.nummberOfAverage;
        public static bool singleTrigger=false;
        public static bool holdDataForTheExternalSingleTrigger=false;

        private System.Windows.Media.SolidColorBrush screenBrush =
                new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);

        public static int triggerPointShift = 0;
        public static int triggerPointShiftA = 0;
        System.Windows.Media.Color GColor = System.Windows.Media.Colors.Silver;

        public static int zoomInInitialPoint;
        public static int zoomOutInitialPoint;


        public static int numberOfSignalsInPeakDetectMode = 20;
        public static int numberOfSignalsInEnvelopeMode = 20;
        public static int numberOfSignalsInhistoryMode = 20;

        /// <summary>
        /// These instance flags start false in every new window, unlike the static flags above,
        /// which keep their last values.
        /// </summary>
        private bool once = false;
        private bool screenColorIsDone = false;
        private bool gridColorIsDone = false;

        private bool fineGridIsOn = true;
        public  static bool normalTriggerCommandIsSent = false;
        public static bool normalTrigger = false;


        ColorPicker c = new ColorPicker();

        public static bool bandwidthLimit = false;

        bool numberOfAveragesIsPressed = false;
        bool bandwidthIsPressed = false;
        bool windowIsMaximized = false;
        bool wimdowSizeIsNormalizedAtTheStart = true;

        public static bool showRefSignal = false;

        bool refSignalIsLoaded = false;

        bool[] commentIsAlreadyWritten;
        /// <summary>
        /// Holds 20 entries. The values run from -9 through 9, so index 9 holds 0, and the final
        /// entry is also 0.
        /// </summary>
        int[] positionV = { -9, -8, -7, -6, -5, -4, -3, -2,  -1, 0, 1, 2, 3, 4, 5, 6, 7, 8,9,0 };

        public static bool previousCh1VoltageProbe = true;
        public static bool previousCh2VoltageProbe = true;
        public static double previousClockFromDDSForSampleRate=75e6;
        public static bool autoTrigger = false;
        public static double reconstructionDecimationfactor;

        public Oscilloscope()
        {
            // Must run first because every named element removed below is created here. Touching
            // them earlier would find null fields.
            InitializeComponent();

            if (Menu.TDRIsAvailable)
            {
                // Removals from a Children collection go by reference, so each one drops that
                // exact element wherever it sits in its panel.
                borderChannelsEveryThing.Children.Remove(borderCh2);
                stackPanelTimingEverything.Children.Remove(borderXYFormat);
                stackPanelTriggerSource.Children.Remove(altTrigger);
                stackPanelTriggerSource.Children.Remove(ch2Trigger);
                stackPanelTriggerSource.Children.Remove(ExTrigger);
                stackPanelCh1Math.Children.Remove(Ch1PlusCh2);
                borderCh1.Margin = new Thickness(0, 50, 0, 0);
                ch1Trigger.Margin = new Thickness(50, 0, 0, 0);
                borderSampling.Margin = new Thickness(30, 0, 0, 0);
                // The index-based removals below depend on their order, because each RemoveAt
                // shifts the later items down by one. Here, removing 0 and then 3 takes out the
                // items that were originally at 0 and 4.
                menuOptions.Items.RemoveAt(0);
                menuOptions.Items.RemoveAt(3);
                stackPanelBottomResizedWindow.Children.Remove(borderXYResizedWindow);
                stackPanelBottomResizedWindow.Children.Remove(borderCh2VoltageResizedWindow);
                stackPanelTopResizedWindow.Children.Remove(borderCh2ResizedWindow);
                // Removing 0, then 1, then 1 again takes out the items originally at positions 0,
                // 2 and 3. After the first removal, the original item 2 sits at index 1, and after
                // the second removal the original item 3 moves into index 1.
                comboBoxResizedWindowTriggering.Items.RemoveAt(0);
                comboBoxResizedWindowTriggering.Items.RemoveAt(1);
                comboBoxResizedWindowTriggering.Items.RemoveAt(1);
                // Removing 1 and then 3 takes out the original items at positions 1 and 4.
                menuResizedWindowOptions.Items.RemoveAt(1);
                menuResizedWindowOptions.Items.RemoveAt(3);
                // Removing index 4 twice takes out the two adjacent items originally at 4 and 5.
                menuCh1.Items.RemoveAt(4);
                menuCh1.Items.RemoveAt(4);
            }

            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;
            // Cleared at each construction, so a value left in this shared static by earlier use
            // does not carry into the new window.
            dataRecorder.forSlowTimeDivsDoBitMapPlotting = false;
            // Runs before OnTimedEvent is attached to the timer, so no timer tick can reach this
            // window while reset() is still setting up state.
            reset();
            // Sized to 31 flags, so valid indices are 0 to 30. Every flag starts false in each new
            // window.
            commentIsAlreadyWritten = new bool[31];

            // The handler is attached before the interval and Enabled are set. Whenever the timer
            // is later switched on, ticks already have a target.
            microTimer.MicroTimerElapsed += new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
            microTimer.Interval = initialMicroTimerInterval;
            dataRecorder.microTimerIsEnabled = false;
            // Enabled is taken from the shared dataRecorder flag, which was just set to false.
            // This keeps the timer and dataRecorder's view of it in step, and leaves the timer
            // stopped.
            microTimer.Enabled = dataRecorder.microTimerIsEnabled;
            dataRecorder.timerIsReady = false;

            // Subscribing makes timer.refresh hold a reference to this window's update method.
            // That reference is why the unsubscribe below is needed.
            timer.refresh += update;
            Loaded += (sender, e) =>
            {
                // The hookup waits for Loaded so the hosting window is available. For a Window
                // itself, GetWindow returns this same window.
                Window hostWindow = Window.GetWindow(this);
                if (hostWindow != null)
                {
                    // Unsubscribing on Closed stops timer.refresh from calling update on a closed
                    // window. It also stops the event from keeping the closed window reachable.
                    hostWindow.Closed += (closedSender, closedArgs) => timer.refresh -= update;
                }
            };
        }
    }
}
