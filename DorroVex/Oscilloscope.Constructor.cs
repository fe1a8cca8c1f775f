/*
 * Builds the oscilloscope window and gets it ready to acquire. It creates the XAML controls. When
 * Menu.TDRIsAvailable is set and the setup is not a demo, it removes channel 2, the XY view, the
 * alternate, channel-2 and external triggers, and some menu entries, then moves the channel 1
 * widgets into the freed space. It then calls reset, sets up the micro timer with acquisition
 * still off, and subscribes update to timer.refresh; both handlers come off when the hosting
 * window closes. The static fields keep scope settings at class level, so they outlive any single
 * window, while instance fields belong to one window.
 */
using System;
using System.Windows;
using System.Windows.Media;
using CyUSB;
using System.Windows.Controls;

using Shapes = System.Windows.Shapes;

namespace DorroVex
{
    public partial class Oscilloscope : Window
    {
        private Window measure;
        public static String ch1DivUnit, ch2DivUnit, timeLabelUnit;
        public static long microTimerInterval;
        private int        previousTriggeringCmboBoxIndex, previousTriggeringTypeCmboBoxIndex;

        /// <summary>
        /// Being static, these flags keep their values between Oscilloscope windows. Only the ones
        /// with initializers get a fixed start value; the rest start false when the type is first
        /// used.
        /// </summary>
        public static bool
                ch1Gain4, ch1Gain1, ch2Gain4, ch2Gain1, singleTrigger, holdDataForTheExternalSingleTrigger, normalTriggerCommandIsSent, normalTrigger, showRefSignal,
                sampling, pk_detect, envelope, average, histographForever,
                bandwidthLimit,
                previousCh1On = true, previousCh2On = true, previousDivideByEight,
                previousCh1VoltageProbe        = true,
                previousForNormalTrigger       = false,
                previousEnableLOwFrequencyCondition,
                previousDontUseExternalTrigger,
                previousRisingTrig             = true,
                previousCh2VoltageProbe        = true,
                enableLowFrequencyTriggerCondition,
                donotUseExternalTrigger, externalClock, risingTrig,
                measureTime, meausreVoltCh1, meausreVoltCh2,
                ch1PlusCh2, ch1MinusCh2, zoomIn, zoomOut, xy, yt,
                invCh1, invCh2, ch1On, ch2On, stop, history;

        public static bool ch1MousePositionReset, ch2MousePositionReset, triggerMousePositionReset, triggerlevelMousePositionReset;

        public static int
                test           = 60,
                previousDivideByFour             = 3;

        public static int previousch1VDivIndex, previousch2VDivIndex, scopeBandwidth;

        /// <summary>
        /// Calibration amounts are kept per channel, per gain, and per sampling-rate case, with
        /// separate values for when both channels are on. The four normal-rate BothChOn values have
        /// no initializer, so they start at 0.
        /// </summary>
        public static double 
				previousClockFromDDSForSampleRate = 20000000, 
				
				ch1Gain4CalAdjustmentAmount      = 0.035,
                ch1Gain20CalAdjustmentAmount     = 0.035,
                ch1Gain80CalAdjustmentAmount     = 0.035,

                ch2Gain4CalAdjustmentAmount      = 0.035,
                ch2Gain20CalAdjustmentAmount     = 0.035,
                ch2Gain80CalAdjustmentAmount     = 0.035,

                ch1Gain20CalAdjustmentAmountBothChOn,
                ch1Gain80CalAdjustmentAmountBothChOn,
                ch2Gain20CalAdjustmentAmountBothChOn,
                ch2Gain80CalAdjustmentAmountBothChOn,

                ch1VerticalScalePerDiv,
                ch2VerticalScalePerDiv,
                ch1RangeInVolts  = 0,
                ch2RangeInVolts  = 0,

                ch1Gain4LowerSamplingRateCalAdjustmentAmount = 0.55,
                ch1Gain20LowerSamplingRateCalAdjustmentAmount = 0.51,
                ch1Gain80LowerSamplingRateCalAdjustmentAmount = 0.49,
                ch2Gain4LowerSamplingRateCalAdjustmentAmount = 1.02,
                ch2Gain20LowerSamplingRateCalAdjustmentAmount = 0.95,
                ch2Gain80LowerSamplingRateCalAdjustmentAmount = 0.92,
                ch1Gain20LowerSamplingRateCalAdjustmentAmountBothChOn = 0.50,
                ch1Gain80LowerSamplingRateCalAdjustmentAmountBothChOn = 0.45,
                ch2Gain20LowerSamplingRateCalAdjustmentAmountBothChOn = 1.01,
                ch2Gain80LowerSamplingRateCalAdjustmentAmountBothChOn = 0.72,

                ch1PositionAdustValue,
                ch2PositionAdustValue,

                ch1Min, ch1Peak, ch2Min, ch2Peak;

        public static int
                zoomInInitialPoint, zoomOutInitialPoint, ch1VDivIndex, ch2VDivIndex, timeDivIndex, trigIndex, acDcIndexCh1, acDcIndexCh2, numberOfAverages, triggerPointShift, triggerPointShiftA, numberOfSignalsInPeakDetectMode,
                numberOfSignalsInEnvelopeMode, numberOfSignalsInhistoryMode;

        public static double reconstructionDecimationfactor;
        public static double previousCh1ProbeSetting, previousCh2ProbeSetting, previousTimeDivIndex;

        private int previousIndex;
        public static int previousAcDcIndexCh1, previousAcDcIndexCh2;
        public static int previousTrigIndex;
        private SolidColorBrush screenBrush = Menu.screenColorBrush;
        private Color GColor = Colors.Silver;

        private int
                previousTriggerPoint;

        private int preZoomTimeIndex;

        private int numberOfSamples,
                previousScopeBandwidth,
                ch1index, ch2index,
                isCh2ACPreAutoSet, isCh1ACPreAutoSet;

        private double labelWidthShortage,
                mainGridHeightShoratge;

        private double previousWindowWidth = 920;
        private double previousWindowHeight = 720;

        private String previousTime = "123";
        private bool ch1ProbeIsSelected;
        private bool isCh2OnPreAutoSet, isCh1OnPreAutoSet;

        // these guys are added to fix a bug of auto set and ch1 probe selection
        private double ch1ProbeSettingPreAutoSet,
                       ch2ProbeSettingPreAutoSet;

        private bool ch1voltageProbePreAutoSet,
                ch2voltageProbePreAutoSet;

        public static bool autoTrigger;

        private bool refSignalIsLoaded, once,
                screenColorIsDone, gridColorIsDone, ch1ColorIsDone, ch2ColorIsDone, fineGridIsOn = true;

        private bool numberOfAveragesIsPressed, bandwidthIsPressed,
                windowIsMaximized = false,
                wimdowSizeIsNormalizedAtTheStart = true;

        /// <summary>
        /// Null until the constructor gives it 31 entries.
        /// </summary>
        private bool[]
                commentIsAlreadyWritten;

        /// <summary>
        /// Twenty entries: -9 through 9, then a trailing 0. For example, index 0 gives -9, index 18
        /// gives 9, and both index 9 and index 19 give 0.
        /// </summary>
        int[]
                positionV = {-9, -8, -7, -6, -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0};

        /// <summary>
        /// Created by the field initializer, so it exists before the constructor body runs.
        /// </summary>
        private ColorPicker c = new ColorPicker();

        public Oscilloscope()
        {
            // Must run first, because every named control touched below is only assigned here and
            // would be null before it.
            InitializeComponent();
            // all of these are done to nomalize the oscilloscope UI. wo don't wanna see some widgets that are not functioance.
            if (Menu.TDRIsAvailable && !calibrationWindow.setUpIsForDemo)
            {
                // Children.Remove takes the element itself, so the order of these removals does
                // not matter; the index-based RemoveAt calls further down do depend on order.
                borderChannelsEveryThing.Children.Remove(borderCh2);
                stackPanelTimingEverything.Children.Remove(borderXYFormat);
                stackPanelTriggerSource.Children.Remove(altTrigger);
                stackPanelTriggerSource.Children.Remove(ch2Trigger);
                stackPanelTriggerSource.Children.Remove(ExTrigger);
                stackPanelCh1Math.Children.Remove(Ch1PlusCh2); // this widget is for invert to Channel 2

                // These margins only make up for the space left by the removed widgets, so they
                // are set only when those widgets are removed.
                borderCh1.Margin = new Thickness(0, 50, 0, 0);
                ch1Trigger.Margin = new Thickness(50, 0, 0, 0);
                borderSampling.Margin = new Thickness(30, 0, 0, 0);
                // RemoveAt moves every later item down by one. After removing index 0, index 3 is
                // the item that was at index 4. For example, [a,b,c,d,e] becomes [b,c,d,e] and
                // then [b,c,d].
                menuOptions.Items.RemoveAt(0); // xy format
                menuOptions.Items.RemoveAt(3); // choo on top

                stackPanelBottomResizedWindow.Children.Remove(borderXYResizedWindow);
                stackPanelBottomResizedWindow.Children.Remove(borderCh2VoltageResizedWindow);
                stackPanelTopResizedWindow.Children.Remove(borderCh2ResizedWindow);
                // Traced on the original indexes, these three calls remove items 0, 2 and 3, and
                // original item 1 becomes the first entry. For example, [0,1,2,3,4] becomes
                // [1,2,3,4], then [1,3,4], then [1,4].
                comboBoxResizedWindowTriggering.Items.RemoveAt(0);
                comboBoxResizedWindowTriggering.Items.RemoveAt(1);
                comboBoxResizedWindowTriggering.Items.RemoveAt(1);
                // Removes the items that were at indexes 1 and 4, because the second call runs
                // after the shift.
                menuResizedWindowOptions.Items.RemoveAt(1);
                menuResizedWindowOptions.Items.RemoveAt(3);
                // The same index is used twice because the first removal moves the next item into
                // slot 4, so the items at indexes 4 and 5 go.
                menuCh1.Items.RemoveAt(4);
                menuCh1.Items.RemoveAt(4);
            }

            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;
            dataRecorder.forSlowTimeDivsDoBitMapPlotting = false;
            // Runs after the layout is trimmed, so it works on the reduced set of controls.
            reset();

            commentIsAlreadyWritten = new bool[31];

            // The handler is attached while the timer is still disabled. Acquisition ticks start
            // only when dataRecorder.microTimerIsEnabled is later turned on. It is not attached a
            // second time when getsamplingRate (called by the recorder or the spectrum analyzer
            // while no oscilloscope was open) has attached it already.
            if (!mciroTimerIsAdded)
                microTimer.MicroTimerElapsed += new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
            // The interval is set while the timer is stopped. Enabled is copied from the recorder
            // flag so that the timer and the recorder agree that acquisition is off.
            microTimer.Interval          =  initialMicroTimerInterval;
            dataRecorder.microTimerIsEnabled = false;
            microTimer.Enabled               = dataRecorder.microTimerIsEnabled;

            dataRecorder.timerIsReady = false;

            // Each new window adds update once. Only the Closed handler below takes it off again.
            timer.refresh += update;

            // The flag is set only when the window is loaded, not in the constructor.
            this.Loaded += delegate
            {
                mciroTimerIsAdded = true;

                // this part is added to fix a miss timing that happens when you go to another window and come back
                Window window = Window.GetWindow(this);

                // Oscilloscope is itself a Window, so GetWindow normally returns this same window;
                // the null check guards the subscription.
                if (window != null)
                    window.Closed += delegate
                    {
                        timer.refresh -= update;

                        // A new delegate instance still removes the handler that was attached,
                        // because C# delegates are equal when they have the same target and
                        // method.
                        microTimer.MicroTimerElapsed -= new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
                    };
            };
        }
    }
}
