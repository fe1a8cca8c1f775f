/*
 * Computes waveform measurements for two oscilloscope channels from the sample buffers
 * SignalGenerator.ch1SignalToBePlotted and ch2SignalToBePlotted, and shows them in a WPF window
 * together with live min, peak, peak-to-peak, frequency and period readouts. Each measurement
 * button calls a public static selector. The selector switches the needed channel on, picks the
 * trigger edge and trigger channel, copies auto into autosetIsNeeded and leaves exactly one of
 * eight measurement flags set. On each timer.refresh event, update first runs the static compute
 * method chosen by those flags, which writes public static result fields and reference-line
 * positions. It then, unless paused, has the instance label methods format those fields into
 * labels, where 1000 marks a clipped voltage and 200 an unavailable percentage. The compute
 * methods share one static call counter, and every howManyCounts + 1 calls they either request an
 * autoset or step Oscilloscope.timeDivIndex by one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DorviVan;

namespace DorviVan
{
    /// <summary>
    /// Interaction logic for scopeMeasurements.xaml
    /// </summary>
    public partial class scopeMeasurements : Window
    {
        #region global Variables
        /// <summary>
        /// Toggled by buttonStop; while true fillLabels leaves every label as it is, but update
        /// still runs the compute methods, so results and auto timing keep changing during a pause.
        /// </summary>
        private bool pause;
        /// <summary>
        /// True once the CH1 readout labels have been blanked after CH1 went off, so fillLabels
        /// clears them only on the first off pass; any pass with CH1 on sets it back to false.
        /// </summary>
        private bool ch1IsOffIsDone;
        /// <summary>
        /// Same one-time blanking marker as the CH1 field, for the CH2 readout labels.
        /// </summary>
        private bool ch2IsOffIsDone;

        /// <summary>
        /// Set true by each selector and set false by reset.
        /// </summary>
        public static bool measurementsIsBeingDone = false;
        /// <summary>
        /// Assigned only from auto, by the selectors and by the auto-timing blocks when a channel's
        /// span or limits fall outside the accepted counts, so it never becomes true here while
        /// auto timing is off.
        /// </summary>
        public static bool autosetIsNeeded = false;
        /// <summary>
        /// Trigger edge picked by the selectors: true for the Vtop, rise-time and rise-delay
        /// selectors, false for the fall-time and fall-delay ones.
        /// </summary>
        public static bool risingTrigger = true;
        /// <summary>
        /// Trigger channel number, 1 or 2, written by the selectors; both delay selectors trigger
        /// on channel 1.
        /// </summary>
        public static int triggeringIndex = 1;
        /// <summary>
        /// Set true whenever an auto-timing block moves Oscilloscope.timeDivIndex; in this class
        /// only reset sets it back to false.
        /// </summary>
        public static bool timingIsChanging = false;
        /// <summary>
        /// These two flags select getVCh1 and getVCh2 in getMeasurements and the matching voltage
        /// label methods in fillLabels.
        /// </summary>
        public static bool ch1VoltageMeasurements = false;
        /// <summary>
        /// Set only by getCH2Vtop; every other selector and reset clear it.
        /// </summary>
        public static bool ch2VoltageMeasurements = false;
        //
        // these values are used to set the position of the reference lines to be drown over the plot
        public static int ch1Line1VerticalPosition= 0;		// vertical position of 1st height reference line for ch1
        public static int ch1Line2VerticalPosition= 0;		// vertical position of 2nd height reference line for ch1
        public static int ch2Line1VerticalPosition= 0;		// vertical position of 1st height reference line for ch2
        public static int ch2Line2VerticalPosition= 0;		// vertical position of 2nd height reference line for ch2
        public static int timeLine1HorizontalPosition= 0;	// horizontal position of 1st time reference line 
        public static int timeLine2HorizontalPosition= 0;	// horizontal position of 2nd time reference line 
        //
        // measured widths of ch1
        public static double CH1HighTime;		// value of ch1 width above the center line
        /// <summary>
        /// Low-part width in the same time units as CH1HighTime; it comes out negative when no
        /// second rising edge follows the falling edge, and getCh1VoltageLabels then shows NA.
        /// </summary>
        public static double CH1LowTime;		// value of ch1 width under the center line
        //
        // measured voltages of ch1
        public static double CH1VTop;		// value of ch1 waveform peak
        /// <summary>
        /// CH1VBottom and CH1VTop hold 1000 when the matching level mean lies beyond ±253 counts;
        /// the label code treats exactly 1000 as Clip.
        /// </summary>
        public static double CH1VBottom;		// value of ch1 waveform bottom
        /// <summary>
        /// Amplitude, average and RMS are in volts, or amperes with a current probe, after the DC
        /// offset is removed, and all become 1000 when the channel clips outward.
        /// </summary>
        public static double CH1Amplitude;		// value of ch1 waveform amplitude
        public static double CH1Average;		// value of ch1 waveform avarage value
        public static double CH1Rms;			// value of ch1 waveform RMS value
        /// <summary>
        /// Duty cycles are percentages of one high plus one low width; 200 marks a period in which
        /// either width was not found.
        /// </summary>
        public static double CH1PositiveDutyCycle;	// value of ch1 waveform positive duty cycle
        public static double CH1NegativeDutyCycle;	// value of ch1 waveform negative duty cycle
        /// <summary>
        /// Overshoot, undershoot and preshoot are percentages of TempAmplitude, the top-to-bottom
        /// span in counts; 200 marks a value that is not available and is shown as NA.
        /// </summary>
        public static double CH1PositiveOvershoot;	// value of ch1 waveform positive overshoot
        public static double CH1PositiveUndershoot;	// value of ch1 waveform positive undershoot
        public static double CH1NegativeOvershoot;	// value of ch1 waveform negative overshoot
        public static double CH1NegativeUndershoot;	// value of ch1 waveform negative undershoot
        public static double CH1Preshoot;		// value of ch1 waveform preshoot
        //
        // if this set to true this will be set to corresponding result
        public static bool Ch1RiseTimeMeasurement= false;
        /// <summary>
        /// Ch1RiseTimeMeasurement and Ch1FallTimeMeasurement select getRiseCh1 and getFallCh1 and
        /// their labels; each selector sets one of the eight measurement flags and clears the other
        /// seven.
        /// </summary>
        public static bool Ch1FallTimeMeasurement= false;
        /// <summary>
        /// Rise and fall times equal 10 * sampleCount * timeDiv / numData, the edge duration as a
        /// share of the ten-division screen; the label methods treat 1000000 as not available.
        /// </summary>
        public static double CH1RiseTime;		// value of ch1 waveform positive rise time
        public static double CH1FallTime;		// value of ch1 waveform negative fall time
        //
        // if this set to true all the rest will be mearsured and the answer will be stored here
        public static bool ch1Ch2RiseDelayMeasurement= false;
        /// <summary>
        /// These flags select getRiseDelay and getFallDelay; both read both channels, so their
        /// selectors switch CH1 and CH2 on.
        /// </summary>
        public static bool ch1Ch2FallDelayMeasurement= false;

        /// <summary>
        /// Delays are in nanoseconds; for each edge type the CH1-to-CH2 delay and the CH2-to-CH1
        /// delay always add up to one CH1 period, SignalGenerator.ch1Period * 1e9.
        /// </summary>
        public static double CH1RiseTimeToCH2RiseTime;	// the delay between ch1 rise to ch2 rise 
        /// <summary>
        /// Phases are in degrees of the CH1 period; the forward and reverse phases of the same edge
        /// pair always add up to 360.
        /// </summary>
        public static double CH1RiseTimeToCH2RisePhase;	// the difference between phases t ch1 rise to ch2 rise 
        public static double CH1FallTimeToCH2FallTime;	// the delay between ch1 fall to ch2 fall
        public static double CH1FallTimeToCH2FallPhase;	// the difference between phases at ch1 fall to ch2 fall 
        //
        //
        // measured widths of ch2
        public static double CH2HighTime;		// value of ch2 width above the center line
        /// <summary>
        /// Negative when no second rising edge is found on CH2; getCh2VoltageLabels then shows NA.
        /// </summary>
        public static double CH2LowTime;		// value of ch2 width under the center line
        //
        // measured voltages of ch2
        public static double CH2VTop;		// value of ch2 waveform peak
        /// <summary>
        /// CH2VBottom and CH2VTop use the same 1000 clip marker as their CH1 counterparts.
        /// </summary>
        public static double CH2VBottom;		// value of ch2 waveform bottom
        /// <summary>
        /// Set to 1000 together with the other CH2 results when CH2 clips outward.
        /// </summary>
        public static double CH2Amplitude;		// value of ch2 waveform amplitude
        public static double CH2Average;		// value of ch2 waveform avarage value
        public static double CH2Rms;		// value of ch2 waveform RMS value
        /// <summary>
        /// 200 marks a CH2 period whose high or low width was not found.
        /// </summary>
        public static double CH2PositiveDutyCycle;	// value of ch2 waveform positive duty cycle
        public static double CH2NegativeDutyCycle;// value of ch2 waveform negative duty cycle
        /// <summary>
        /// CH2 overshoot figures are percentages of the CH2 top-to-bottom span in counts, with 200
        /// meaning NA.
        /// </summary>
        public static double CH2PositiveOvershoot;	// value of ch2 waveform positive overshoot
        public static double CH2PositiveUndershoot;	// value of ch2 waveform positive undershoot
        public static double CH2NegativeOvershoot;	// value of ch2 waveform negative overshoot
        public static double CH2NegativeUndershoot;	// value of ch2 waveform negative undershoot
        public static double CH2Preshoot;		// value of ch2 waveform preshoot
        //
        // if this set to true this will be set to corresponding result
        public static bool Ch2RiseTimeMeasurement= false;
        /// <summary>
        /// Ch2RiseTimeMeasurement and Ch2FallTimeMeasurement select getRiseCh2 and getFallCh2 and
        /// their labels.
        /// </summary>
        public static bool Ch2FallTimeMeasurement= false;

        /// <summary>
        /// Same formula as the CH1 times, computed from the CH2 buffer.
        /// </summary>
        public static double CH2RiseTime;		// value of ch2 waveform positive rise time
        public static double CH2FallTime;		// value of ch2 waveform negative fall time

        //
        // delays and phases from ch2 to ch1
        public static double CH2RiseTimeToCH1RiseTime;	// the delay between ch2 rise to ch1 rise 
        /// <summary>
        /// The CH2-to-CH1 delays and phases are filled by getRiseDelay and getFallDelay in the same
        /// pass as the CH1-to-CH2 values.
        /// </summary>
        public static double CH2RiseTimeToCH1RisePhase;	// the difference between phases at ch2 rise to ch1 rise 
        public static double CH2FallTimeToCH1FallTime;	// the delay between ch2 fall to ch1 fall 
        public static double CH2FallTimeToCH1FallPhase;// the difference between phases at ch2 fall to ch1 fall
        #endregion
        /// <summary>
        /// this variable will count the nubers of measurements since the last trigger
        /// </summary>
        static int count = 0;
        /// <summary>
        /// if find the max min or peak too small or large  this number of counts scale up or down
        /// </summary>
        public static int howManyCounts = 10;
        /// <summary>
        /// Auto-timing switch, toggled by buttonAuto and set back to true by reset; as a static
        /// field it keeps its value between window instances, and each selector copies it into
        /// autosetIsNeeded.
        /// </summary>
        public static bool auto = true;


        /// <summary>
        /// Builds the window, trims the panels for a TDR setup, paints the buttons and hooks update
        /// to the refresh event.
        /// </summary>
        public scopeMeasurements()
        {
            // InitializeComponent must run first because the steps below use the named elements it
            // creates.
            InitializeComponent();

            #region subscribe to refresh event
            // hide the CH2 and CH1-CH2 panels when TDR is available
            if (Menu.TDRIsAvailable)
            {
                // With TDR available the CH2 panel and the CH1-to-CH2 title and panel leave the
                // visual tree; their label objects still exist and still receive text, they are
                // just not shown.
                mainGrid.Children.Remove(stackPanelCH2);
                stackPanelCH1ToCH2.Children.Remove(Ch1Ch2Title);
                stackPanelCH1ToCH2.Children.Remove(stackPanelCH1CH2);
            }
            // The header buttons take the shared paint brushes; Pause starts in its normal colour
            // and Auto starts painted as on.
            buttonStop.Background = paint.getBrush();
            buttonAuto.Background = paint.getOnBrush();
            buttonExit.Background = paint.getOnBrush();
            //
            //  change buttonsBackground
            //
            ButtonCh1VtopTitle.Background = paint.getUtilityBrush();
            ButtonCh1VbottomTitle.Background = paint.getUtilityBrush();
            ButtonCh1AmplitudeTitle.Background = paint.getUtilityBrush();
            ButtonCh1VavgTitle.Background = paint.getUtilityBrush();
            ButtonCh1VrmsTitle.Background = paint.getUtilityBrush();

            ButtonCh1HighWidthTitle.Background = paint.getUtilityBrush();
            ButtonCh1LowWidthTitle.Background = paint.getUtilityBrush();

            ButtonCh1DutyPositiveTitle.Background = paint.getUtilityBrush();
            ButtonCh1DutyNegativeTitle.Background = paint.getUtilityBrush();
            ButtonCh1PosOvershootTitle.Background = paint.getUtilityBrush();
            ButtonCh1PosUndershootTitle.Background = paint.getUtilityBrush();
            ButtonCh1NegOvershootTitle.Background = paint.getUtilityBrush();
            ButtonCh1NegUndershootTitle.Background = paint.getUtilityBrush();
            ButtonCh1PreshootTitle.Background = paint.getUtilityBrush();
            ButtonCh1RiseTimeTitle.Background = paint.getUtilityBrush();
            ButtonCh1FallTimeTitle.Background = paint.getUtilityBrush();

            ButtonCh2VtopTitle.Background = paint.getUtilityBrush();
            ButtonCh2VbottomTitle.Background = paint.getUtilityBrush();
            ButtonCh2AmplitudeTitle.Background = paint.getUtilityBrush();
            ButtonCh2VavgTitle.Background = paint.getUtilityBrush();
            ButtonCh2VrmsTitle.Background = paint.getUtilityBrush();

            ButtonCh2HighWidthTitle.Background = paint.getUtilityBrush();
            ButtonCh2LowWidthTitle.Background = paint.getUtilityBrush();

            ButtonCh2DutyPositiveTitle.Background = paint.getUtilityBrush();
            ButtonCh2DutyNegativeTitle.Background = paint.getUtilityBrush();
            ButtonCh2PosOvershootTitle.Background = paint.getUtilityBrush();
            ButtonCh2PosUndershootTitle.Background = paint.getUtilityBrush();
            ButtonCh2NegOvershootTitle.Background = paint.getUtilityBrush();
            ButtonCh2NegUndershootTitle.Background = paint.getUtilityBrush();
            ButtonCh2PreshootTitle.Background = paint.getUtilityBrush();
            ButtonCh2RiseTimeTitle.Background = paint.getUtilityBrush();
            ButtonCh2FallTimeTitle.Background = paint.getUtilityBrush();

            ButtonCh1RiseToCh2RiseDelayTitle.Background = paint.getUtilityBrush();
            ButtonRiseToRisePhaseTitle.Background = paint.getUtilityBrush();

            ButtonCh1FallToCh2FallDelayTitle.Background = paint.getUtilityBrush();
            ButtonFallToFallPhaseTitle.Background = paint.getUtilityBrush();

            ButtonCh2RiseToCh1RiseDelayTitle1.Background = paint.getUtilityBrush();
            ButtonRiseToRisePhaseTitleComplement.Background = paint.getUtilityBrush();

            ButtonCh2FallToCh1FallDelayTitle1.Background = paint.getUtilityBrush();
            ButtonFallToFallPhaseTitleComplement.Background = paint.getUtilityBrush();

            // The title bar shares its background brush with Menu.
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            // subscribe to timer refresh event
            timer.refresh += new System.EventHandler(update);

            // The refresh event holds a delegate to update and so keeps this window reachable; the
            // window therefore removes the handler once it closes, otherwise update would keep
            // computing and writing labels after close.
            this.Loaded += (sender, e) =>
            {
                // The Closed handler can only be attached once the element has a window, which is
                // why this waits for Loaded.
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += delegate
                    {
                        // unsubscribe from timer refresh event
                        timer.refresh -= update;
                    };
                };
            };
            #endregion
        }
        #region reset and frame events
        /// <summary>
        /// reset to intialized state
        /// </summary>
        private void reset()
        {
            // Restores the defaults: auto timing on, not paused, rising trigger on channel 1, no
            // measurement flag set and every reference line at 0; the result fields and the shared
            // count keep their last values.
            auto = true;
            pause = false;
            buttonStop.Content = "Pause";
            buttonStop.Background = paint.getBrush();
            buttonAuto.Background = paint.getOnBrush();
            //
            ch1IsOffIsDone = false;
            ch2IsOffIsDone = false;
            measurementsIsBeingDone = false;
            autosetIsNeeded = false;
            risingTrigger = true;
            triggeringIndex = 1;
            timingIsChanging = false;
            // 
            ch1Line1VerticalPosition = 0;
            ch1Line2VerticalPosition = 0;
            ch2Line1VerticalPosition = 0;
            ch2Line2VerticalPosition = 0;
            timeLine1HorizontalPosition = 0;
            timeLine2HorizontalPosition = 0;
            ch1VoltageMeasurements = false;
            Ch1RiseTimeMeasurement = false;
            Ch1FallTimeMeasurement = false;
            ch1Ch2RiseDelayMeasurement = false;
            ch1Ch2FallDelayMeasurement = false;
            ch2VoltageMeasurements = false;
            Ch2RiseTimeMeasurement = false;
            Ch2FallTimeMeasurement = false;
        }

        /// <summary>
        /// this method perform the measturements and then updates the labels 
        /// </summary>
        private void update(object sender, System.EventArgs e)
        {
            // perform measurement and set up the label
            if (!Oscilloscope.stopTheTimer)
            {
                // Measurements run before the labels so the labels filled next show this pass's
                // results; when Oscilloscope.stopTheTimer is set only the computing stops, and the
                // labels keep showing the previous values.
                prformOperation();
            }
                // set up the labels
            if (!InitializeTheInstrument.dll)
            {
                // Labels are skipped while InitializeTheInstrument.dll is set; fillLabels adds its
                // own calibration and pause checks.
                fillLabels();
            }
        }


        /// <summary>
        /// perform measurement and set up the labels
        /// </summary>
        public static void prformOperation()
        {
            // Static, so it needs no window instance; it only forwards to getMeasurements.
            getMeasurements();
        }

        /// <summary>
        /// get measurement
        /// </summary>
        private static void getMeasurements()
        {
            // Each set flag runs its own compute method; the selectors leave only one flag set,
            // but if several were set each method would run in this order and each would advance
            // the shared count.
            if (ch1VoltageMeasurements)
            {
                getVCh1();
            }
            if (ch2VoltageMeasurements)
            {
                getVCh2();
            }

            // The order of these calls matters only for the shared timeLine positions and count,
            // since later methods overwrite what earlier ones wrote.
            if (Ch1RiseTimeMeasurement)
            {
                getRiseCh1();
            }
            if (Ch1FallTimeMeasurement)
            {
                getFallCh1();
            }

            if (Ch2RiseTimeMeasurement)
            {
                getRiseCh2();
            }
            if (Ch2FallTimeMeasurement)
            {
                getFallCh2();
            }

            // The delay methods read both buffers and both channels' min and peak values.
            if (ch1Ch2RiseDelayMeasurement)
            {
                getRiseDelay();
            }
            if (ch1Ch2FallDelayMeasurement)
            {
                getFallDelay();
            }
        }
        /// <summary>
        /// update the labels
        /// </summary>
		private void fillLabels()
		{
			// While the signal generator calibrates or the window is paused, every label keeps its
			// text, including the live readouts.
			if(!SignalGenerator.calibrationIsBeingDone && !pause)
			{
                // Measurement labels are filled first from the static results, then the
                // always-present CH1 and CH2 readouts below.
                if (ch1VoltageMeasurements)
                {
                    getCh1VoltageLabels();
                }
                if (ch2VoltageMeasurements)
                {
                    getCh2VoltageLabels();
                }

                if (Ch1RiseTimeMeasurement)
                {
                    getCH1RiseTimeLabel();
                }
                if (Ch1FallTimeMeasurement)
                {
                    getCH1FallTimeLabel();
                }

                if (Ch2RiseTimeMeasurement)
                {
                    getCH2RiseTimeLabel();
                }
                if (Ch2FallTimeMeasurement)
                {
                    getCH2FallTimeLabel();
                }

                if (ch1Ch2RiseDelayMeasurement)
                {
                    getRiseDelayLabels();
                }
                if (ch1Ch2FallDelayMeasurement)
                {
                    getFallDelayLabels();
                }

                // show CH1 voltages 
                if (Oscilloscope.ch1On)
                {
                    // The live readouts use Oscilloscope.ch1Min and ch1Peak directly rather than
                    // the measurement results, so they refresh whichever measurement is selected.
                    double CHmin, CHpeak;
                    // DCObj1 is the channel's zero level in counts: the DC position marker, scaled
                    // from screen height to the sample range, measured from halfNumData; a
                    // position of 100 with a scale factor of 2 and halfNumData of 500 gives -(200
                    // - 500) = 300.
                    double DCObj1 = -(OscilloscopeMouse.ch1DCPosition * (SignalGenerator.numData / Oscilloscope.scopeScreenHeight) - SignalGenerator.halfNumData);

                    // Counts become volts by removing the zero level and scaling by the range over
                    // numData: count 400, zero level 300, a 10 V range and 1000 samples give (400
                    // - 300) * 10 / 1000 = 1 V.
                    CHmin = (Oscilloscope.ch1Min - DCObj1) * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData;
                    CHpeak = (Oscilloscope.ch1Peak - DCObj1) * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData;

                    string unit = "V";
                    // With a current probe the same numbers are labelled in amperes; the scaling
                    // is not changed.
                    if (!Oscilloscope.ch1VoltageProbe)
                    {
                        unit = "A";
                    }
                    // CHpp is an absolute span, so it stays positive whichever converted level is
                    // larger.
                    double CHpp = System.Math.Abs(CHpeak - CHmin);
                    //
                    //  show the minimum
                    
                    if ((Oscilloscope.ch1Min > 253) || (Oscilloscope.ch1Min < -253))
                    {
                        // A raw minimum outside ±253 counts is shown as Clip; the foreground
                        // colour is not touched in this case.
                        labelCh1Min.Content = "Clip";
                    }
                    else
                    {
                        // Magnitudes of 1 or more print with two decimals; smaller ones print in
                        // milli units with no decimals, so 0.25 shows as 250mV.
                        if (System.Math.Abs(CHmin) >= 1)
                        {
                            labelCh1Min.Content = System.String.Format("{0:0.00}", CHmin) + unit;
                        }
                        else
                        {
                            labelCh1Min.Content = System.String.Format("{0:0}", (1000 * CHmin)) + "m" + unit;
                        }
                        labelCh1Min.Foreground = Brushes.Lime;
                    }

                    // show the peak
                    if ((Oscilloscope.ch1Peak > 253) || (Oscilloscope.ch1Peak < -253))
                    {
                        // The same ±253-count limit decides Clip for the peak reading.
                        labelCh1Peak.Content = "Clip";
                    }
                    else
                    {
                        if (System.Math.Abs(CHpeak) >= 1)
                        {
                            labelCh1Peak.Content = System.String.Format("{0:0.00}", CHpeak) + unit;
                        }
                        else
                        {
                            labelCh1Peak.Content = System.String.Format("{0:0}", (1000 * CHpeak)) + "m" + unit;
                        }
                    }
                    //
                    //  show the peak-peak
                    if ((Oscilloscope.ch1Min < -253) || (Oscilloscope.ch1Peak > 253))
                    {
                        // Peak-to-peak reads Clip and turns red when the minimum is below -253 or
                        // the peak above 253; any other pass paints it lime again.
                        labelCh1PeakToPeak.Content = "Clip";
                        labelCh1PeakToPeak.Foreground = Brushes.Red;
                    }
                    else
                    {
                        // No Abs is needed here because CHpp is already non-negative.
                        if (CHpp >= 1)
                        {
                            labelCh1PeakToPeak.Content = System.String.Format("{0:0.00}", CHpp) + unit + "p-p";
                        }
                        else
                        {
                            labelCh1PeakToPeak.Content = System.String.Format("{0:0}", (1000 * CHpp)) + "m" + unit + "p-p";
                        }
                        labelCh1PeakToPeak.Foreground = Brushes.Lime;
                    }
                    // show frequency of the signal
                    double freq = SignalGenerator.ch1Frequency;
                    // By default the channel's own estimate is shown; when CH1 is the reference
                    // and refFrequency is above 1, refFrequency is shown instead.
                    if (Oscilloscope.ch1IsUsedAsTheRefFreq && Oscilloscope.refFrequency > 1)
                    {
                        freq = Oscilloscope.refFrequency;
                    }
                    // When CH2 is the reference and its frequency was found, CH1's estimate is
                    // rescaled by refFrequency / ch2Frequency, and this later test wins if both
                    // reference flags are set: CH1 at 2000, CH2 at 1000 and a reference of 1050
                    // give 2100.
                    if (Oscilloscope.ch2IsUsedAsTheRefFreq && !SignalGenerator.ch2CanNotFindFrequency && Oscilloscope.refFrequency > 1)
                    {
                        freq = SignalGenerator.ch1Frequency * Oscilloscope.refFrequency / SignalGenerator.ch2Frequency;
                    }
                    string letter = "Hz";
                    string letterT = "s";
                    // This seconds text only stands until the branches below, which always
                    // overwrite it.
                    labelCh1Period.Content = System.String.Format("{0:0.0}", (1 / freq)) + letterT;

                    // When no CH1 frequency was found both readouts show NA instead of values
                    // derived from freq.
                    if (SignalGenerator.ch1CanNotFindFrequency)
                    {
                        labelCh1Freq.Content = "NA";
                        labelCh1Period.Content = "NA";
                    }
                    else
                    {
                        // The period unit depends on freq alone: between 1 Hz and 1 kHz it is
                        // shown in ms, otherwise below 1 MHz in us, else in ns; freq 2500 gives
                        // 400.00us.
                        if ((freq < 1000) && (freq > 1))
                        {
                            letterT = "ms";
                            labelCh1Period.Content = System.String.Format("{0:0.00}", 1000 / freq) + letterT;
                        }
                        else if (freq < 1000000)
                        {
                            letterT = "us";
                            labelCh1Period.Content = System.String.Format("{0:0.00}", 1000000 / freq) + letterT;
                        }
                        else
                        {
                            letterT = "ns";
                            labelCh1Period.Content = System.String.Format("{0:0.00}", 1000000000 / freq) + letterT;
                        }
                        // Frequency thresholds are strict, so exactly 1000000 prints as 1000.00KHz
                        // and 2500 as 2.50KHz.
                        if (freq > 1000000)
                        {
                            letter = "MHz";
                            labelCh1Freq.Content = System.String.Format("{0:0.00}", (freq / 1000000)) + letter;
                        }
                        else if (freq > 1000)
                        {
                            letter = "KHz";
                            labelCh1Freq.Content = System.String.Format("{0:0.00}", (freq / 1000)) + letter;
                        }
                        else
                        {
                            labelCh1Freq.Content = System.String.Format("{0:0.00}", freq) + letter;
                        }
                    }
                    // With the channel on, the one-time clear is armed again for the next time it
                    // goes off.
                    ch1IsOffIsDone = false;
                }
                else
                {
                    // The readouts are blanked only on the first pass with CH1 off, so the labels
                    // are not rewritten on every refresh.
                    if (!ch1IsOffIsDone)
                    {
                        labelCh1Freq.Content = "";
                        labelCh1Period.Content = "";
                        labelCh1Peak.Content = "";
                        labelCh1Min.Content = "";
                        labelCh1PeakToPeak.Content = "";
                    }
                    // Marks the blanking as done until CH1 is switched on again.
                    ch1IsOffIsDone = true;
                }

                // show Ch2 voltages
                if (Oscilloscope.ch2On)
                {
                    // CH2 readouts mirror the CH1 block, using the CH2 DC position, range, probe
                    // flag and min and peak counts.
                    double CHmin, CHpeak;
                    // DCObj2 is CH2's zero level in counts, derived from ch2DCPosition the same
                    // way as DCObj1.
                    double DCObj2 = -(OscilloscopeMouse.ch2DCPosition * (SignalGenerator.numData / Oscilloscope.scopeScreenHeight) - SignalGenerator.halfNumData);
                    // Converted with ch2RangeInVolts, so the two channels can have different volt
                    // scales.
                    CHmin = (Oscilloscope.ch2Min - DCObj2) * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData;
                    CHpeak = (Oscilloscope.ch2Peak - DCObj2) * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData;

                    string unit = "V";
                    if (!Oscilloscope.ch2VoltageProbe)
                    {
                        unit = "A";
                    }
                    // Absolute span between the converted CH2 levels.
                    double CHpp = System.Math.Abs(CHpeak - CHmin);
                    //
                    //  show the minimum 
                    if ((Oscilloscope.ch2Min > 253) || (Oscilloscope.ch2Min < -253))
                    {
                        // A raw CH2 minimum outside ±253 counts shows Clip.
                        labelCh2Min.Content = "Clip";
                    }
                    else
                    {
                        // Same two-decimals-or-milli rule as CH1.
                        if (System.Math.Abs(CHmin) >= 1)
                        {
                            labelCh2Min.Content = System.String.Format("{0:0.00}", CHmin) + unit;
                        }
                        else
                        {
                            labelCh2Min.Content = System.String.Format("{0:0}", (1000 * CHmin)) + "m" + unit;
                        }
                        labelCh2Min.Foreground = Brushes.Lime;
                    }

                    // show the peak
                    if ((Oscilloscope.ch2Peak > 253) || (Oscilloscope.ch2Peak < -253))
                    {
                        // The ±253-count limit applies to the CH2 peak as well.
                        labelCh2Peak.Content = "Clip";
                    }
                    else
                    {
                        if (System.Math.Abs(CHpeak) >= 1)
                        {
                            labelCh2Peak.Content = System.String.Format("{0:0.00}", CHpeak) + unit;
                        }
                        else
                        {
                            labelCh2Peak.Content = System.String.Format("{0:0}", (1000 * CHpeak)) + "m" + unit;
                        }
                    }
                    //
                    //show the peak-peak
                    if ((Oscilloscope.ch2Min < -253) || (Oscilloscope.ch2Peak > 253))
                    {
                        // Red Clip when the CH2 span clips outward at either end, lime text
                        // otherwise.
                        labelCh2PeakToPeak.Content = "Clip";
                        labelCh2PeakToPeak.Foreground = Brushes.Red;
                    }
                    else
                    {
                        if (CHpp >= 1)
                        {
                            labelCh2PeakToPeak.Content = System.String.Format("{0:0.00}", CHpp) + unit + "p-p";
                        }
                        else
                        {
                            labelCh2PeakToPeak.Content = System.String.Format("{0:0}", (1000 * CHpp)) + "m" + unit + "p-p";
                        }
                        labelCh2PeakToPeak.Foreground = Brushes.Lime;
                    }
                    // show frequency of the signal
                    double freq = SignalGenerator.ch2Frequency;
                    // Mirror of the CH1 rule: refFrequency is shown when CH2 is the reference and
                    // it is above 1.
                    if (Oscilloscope.ch2IsUsedAsTheRefFreq && Oscilloscope.refFrequency > 1)
                    {
                        freq = Oscilloscope.refFrequency;
                    }
                    // When CH1 is the reference and its frequency was found, CH2's estimate is
                    // rescaled by refFrequency / ch1Frequency; this test comes second, so it wins
                    // when both flags are set.
                    if (Oscilloscope.ch1IsUsedAsTheRefFreq && !SignalGenerator.ch1CanNotFindFrequency && Oscilloscope.refFrequency > 1)
                    {
                        freq = SignalGenerator.ch2Frequency * Oscilloscope.refFrequency / SignalGenerator.ch1Frequency;
                    }
                    string letter = "Hz";
                    string letterT = "s";
                    // Overwritten by the branches below in every case.
                    labelCh2Period.Content = System.String.Format("{0:0.0}", (1 / freq)) + letterT;

                    // NA for both CH2 readouts when no CH2 frequency was found.
                    if (SignalGenerator.ch2CanNotFindFrequency)
                    {
                        labelCh2Freq.Content = "NA";
                        labelCh2Period.Content = "NA";
                    }
                    else
                    {
                        // Same ms, us and ns thresholds as the CH1 period.
                        if ((freq < 1000) && (freq > 1))
                        {
                            letterT = "ms";
                            labelCh2Period.Content = System.String.Format("{0:0.00}", 1000 / freq) + letterT;
                        }
                        else if (freq < 1000000)
                        {
                            letterT = "us";
                            labelCh2Period.Content = System.String.Format("{0:0.00}", 1000000 / freq) + letterT;
                        }
                        else
                        {
                            letterT = "ns";
                            labelCh2Period.Content = System.String.Format("{0:0.00}", 1000000000 / freq) + letterT;
                        }
                        // Same MHz, KHz and Hz thresholds as the CH1 frequency.
                        if (freq > 1000000)
                        {
                            letter = "MHz";
                            labelCh2Freq.Content = System.String.Format("{0:0.00}", (freq / 1000000)) + letter;
                        }
                        else if (freq > 1000)
                        {
                            letter = "KHz";
                            labelCh2Freq.Content = System.String.Format("{0:0.00}", (freq / 1000)) + letter;
                        }
                        else
                        {
                            labelCh2Freq.Content = System.String.Format("{0:0.00}", freq) + letter;
                        }
                    }
                    // Arms the one-time CH2 clear for the next time the channel goes off.
                    ch2IsOffIsDone = false;
                }
                else
                {
                    // CH2 readouts are blanked once per off period, like CH1's.
                    if (!ch2IsOffIsDone)
                    {
                        labelCh2Freq.Content = "";
                        labelCh2Period.Content = "";
                        labelCh2Peak.Content = "";
                        labelCh2Min.Content = "";
                        labelCh2PeakToPeak.Content = "";
                    }
                    // Marks the CH2 blanking as done until the channel is on again.
                    ch2IsOffIsDone = true;
                }
			}
		}
        #endregion
        /// <summary>
        /// destructor
        /// </summary>
        ~scopeMeasurements()
        {
            // Finalizer that requests a full garbage collection when this window object is
            // finalized.
            System.GC.Collect();
        }

        #region header buttons and event
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            // Title-bar minimize button.
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Title-bar close button: clears Oscilloscope.scopeMeasureWindowIsAdded, then closes the
        /// window.
        /// </summary>
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            // close the panel
            Oscilloscope.scopeMeasureWindowIsAdded = false;
            this.Close();
        }

        private void borderTitleBar_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // DragMove may only be called while the left mouse button is down and throws
            // otherwise, so the button state is checked first.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Runs when the window has closed.
        /// </summary>
        private void Window_Closed(object sender, System.EventArgs e)
        {
            // Clears the static flags so that getMeasurements, still reachable through the static
            // prformOperation, selects nothing after the window is gone.
            reset();
            Oscilloscope.scopeMeasureWindowIsAdded = false;
            this.Close();
        }
        #endregion
        #region buttons action

        /// <summary>
        /// The click handlers only forward to public static selectors, which can also be called
        /// with no window instance.
        /// </summary>
        private void ButtonCh1VtopTitle_Click(object sender, RoutedEventArgs e)
        {
            getCH1Vtop();
        }
        /// <summary>
        /// method to perform CH1 vtop measurement
        /// </summary>
        public static void getCH1Vtop()
        {
            // Switches CH1 on and triggers on its rising edge on channel 1; of the eight flags
            // below only ch1VoltageMeasurements is left true, so getMeasurements runs getVCh1
            // alone.
            Oscilloscope.ch1On = true;
            measurementsIsBeingDone = true;
            risingTrigger = true;
            triggeringIndex = 1;
            // An autoset is requested only when auto timing is on.
            autosetIsNeeded = auto;
            //
            ch1VoltageMeasurements = true;
            Ch1RiseTimeMeasurement = false;
            Ch1FallTimeMeasurement = false;
            ch1Ch2RiseDelayMeasurement = false;
            ch1Ch2FallDelayMeasurement = false;
            ch2VoltageMeasurements = false;
            Ch2RiseTimeMeasurement = false;
            Ch2FallTimeMeasurement = false;
        }

        private void ButtonCh2VtopTitle_Click(object sender, RoutedEventArgs e)
        {
            getCH2Vtop();
        }
        /// <summary>
        /// method to perform CH2 vtop measurement
        /// </summary>
        public static void getCH2Vtop()
        {
            // Same as getCH1Vtop but for CH2: it switches CH2 on and sets only
            // ch2VoltageMeasurements.
            Oscilloscope.ch2On = true;
            measurementsIsBeingDone = true;
            risingTrigger = true;
            // The trigger moves to channel 2 for the CH2 voltage set.
            triggeringIndex = 2;
            autosetIsNeeded = auto;
            //
            ch1Ch2RiseDelayMeasurement = false;
            ch1Ch2FallDelayMeasurement = false;
            ch1VoltageMeasurements = false;
            Ch1RiseTimeMeasurement = false;
            Ch1FallTimeMeasurement = false;
            ch2VoltageMeasurements = true;
            Ch2RiseTimeMeasurement = false;
            Ch2FallTimeMeasurement = false;
        }

        private void ButtonCh1RiseTimeTitle_Click(object sender, RoutedEventArgs e)
        {
            getCH1RiseTime();
        }
        /// <summary>
        /// method to perform CH1 rise time measurement
        /// </summary>
        public static void getCH1RiseTime()
        {
            // Switches CH1 on, triggers on CH1's rising edge and sets only Ch1RiseTimeMeasurement.
            Oscilloscope.ch1On = true;
            measurementsIsBeingDone = true;
            risingTrigger = true;
            triggeringIndex = 1;
            autosetIsNeeded = auto;
            //
            ch1VoltageMeasurements = false;
            Ch1FallTimeMeasurement = false;
            Ch1RiseTimeMeasurement = true;
            ch1Ch2RiseDelayMeasurement = false;
            ch1Ch2FallDelayMeasurement = false;
            ch2VoltageMeasurements = false;
            Ch2RiseTimeMeasurement = false;
            Ch2FallTimeMeasurement = false;
        }

        private void ButtonCh1FallTimeTitle_Click(object sender, RoutedEventArgs e)
        {
            getCH1FallTime();
        }
        /// <summary>
        /// method to perform CH1 fall time measurement
        /// </summary>
        public static void getCH1FallTime()
        {
            // Same as getCH1RiseTime but with risingTrigger false and only Ch1FallTimeMeasurement
            // set.
            Oscilloscope.ch1On = true;
            measurementsIsBeingDone = true;
            // Falling-edge trigger for the fall-time measurement.
            risingTrigger = false;
            triggeringIndex = 1;
            autosetIsNeeded = auto;
            //
            ch1VoltageMeasurements = false;
            Ch1RiseTimeMeasurement = false;
            Ch1FallTimeMeasurement = true;
            ch1Ch2RiseDelayMeasurement = false;
            ch1Ch2FallDelayMeasurement = false;
            ch2VoltageMeasurements = false;
            Ch2RiseTimeMeasurement = false;
            Ch2FallTimeMeasurement = false;
        }

        private void ButtonCh2RiseTimeTitle_Click(object sender, RoutedEventArgs e)
        {
            getCH2RiseTime();
        }
        /// <summary>
        /// method to perform CH2 rise time measurement
        /// </summary>
        public static void getCH2RiseTime()
        {
            // CH2 rise time: CH2 on, rising trigger on channel 2, only Ch2RiseTimeMeasurement set.
            Oscilloscope.ch2On = true;
            measurementsIsBeingDone = true;
            risingTrigger = true;
            triggeringIndex = 2;
            autosetIsNeeded = auto;
            //
            ch1VoltageMeasurements = false;
            Ch1FallTimeMeasurement = false;
            Ch1RiseTimeMeasurement = false;
            ch1Ch2RiseDelayMeasurement = false;
            ch1Ch2FallDelayMeasurement = false;
            ch2VoltageMeasurements = false;
            Ch2RiseTimeMeasurement = true;
            Ch2FallTimeMeasurement = false;
        }

        private void ButtonCh2FallTimeTitle_Click(object sender, RoutedEventArgs e)
        {
            getCH2FallTime();
        }
        /// <summary>
        /// method to perform CH2 fall time measurement
        /// </summary>
        public static void getCH2FallTime()
        {
            // CH2 fall time: CH2 on, falling trigger on channel 2, only Ch2FallTimeMeasurement
            // set.
            Oscilloscope.ch2On = true;
            measurementsIsBeingDone = true;
            risingTrigger = false;
            triggeringIndex = 2;
            autosetIsNeeded = auto;
            //
            ch1VoltageMeasurements= false;
            Ch1RiseTimeMeasurement = false;
            Ch1FallTimeMeasurement = false;
            ch1Ch2RiseDelayMeasurement = false;
            ch1Ch2FallDelayMeasurement = false;
            ch2VoltageMeasurements = false;
            Ch2RiseTimeMeasurement = false;
            Ch2FallTimeMeasurement = true;
        }


        private void ButtonCh1RiseToCh2RiseDelayTitle_Click(object sender, RoutedEventArgs e)
        {
            getCH1RiseTimeToCH2RiseTime();
        }
        /// <summary>
        /// method to perform time interval (CH1 rise - CH2 rise) measurement
        /// </summary>
        public static void getCH1RiseTimeToCH2RiseTime()
        {
            // The rise delay needs both channels on; it triggers on CH1's rising edge and sets
            // only ch1Ch2RiseDelayMeasurement.
            measurementsIsBeingDone = true;
            Oscilloscope.ch1On = true;
            Oscilloscope.ch2On = true;
            risingTrigger = true;
            triggeringIndex = 1;
            autosetIsNeeded = auto;
            //
            ch1VoltageMeasurements = false;
            Ch1RiseTimeMeasurement = false;
            Ch1FallTimeMeasurement = false;
            ch1Ch2RiseDelayMeasurement = true;
            ch1Ch2FallDelayMeasurement = false;
            ch2VoltageMeasurements = false;
            Ch2RiseTimeMeasurement = false;
            Ch2FallTimeMeasurement = false;
        }
        

        private void ButtonCh1FallToCh2FallDelayTitle_Click(object sender, RoutedEventArgs e)
        {
            getCH1FallTimeToCH2FallTime();
        }
        /// <summary>
        /// method to perform time interval (CH2 fall - CH1 fall) measurement
        /// </summary>
        public static void getCH1FallTimeToCH2FallTime()
        {
            // The fall delay also switches both channels on, triggers on CH1's falling edge and
            // sets only ch1Ch2FallDelayMeasurement.
            measurementsIsBeingDone = true;
            Oscilloscope.ch1On = true;
            Oscilloscope.ch2On = true;
            // Falling trigger, still on channel 1.
            risingTrigger = false;
            triggeringIndex = 1;
            autosetIsNeeded = auto;
            //
            ch1VoltageMeasurements = false;
            Ch1RiseTimeMeasurement = false;
            Ch1FallTimeMeasurement = false;
            ch1Ch2RiseDelayMeasurement = false;
            ch1Ch2FallDelayMeasurement = true;
            ch2VoltageMeasurements = false;
            Ch2RiseTimeMeasurement = false;
            Ch2FallTimeMeasurement = false;
        }
        #endregion
        #region measurements and updating labels


        #region CH1 Voltages
        /// <summary>
        /// perform measurement of Voltages for CH1
        /// </summary>
        public static void getVCh1()
        {
            // Levels stay in counts until the conversion step; the code negates samples and sums
            // to put them on the sign of Oscilloscope.ch1Min and ch1Peak, so below a larger raw
            // sample means a lower level.
            double HighSum, LowSum, MidValue, AvgValue, RmsValue;
            double peakCount;
            double accumDose;
            double positiveOvershoot, positiveUndershoot, negativeOvershoot, negativeUndershoot, preshoot;
            //
            int positiveMinIndex = 0, positiveMaxIndex = 0;
            //
            // calculate vavg. & vrms
            //
            AvgValue = 0.0;
            // AvgValue becomes the mean of the negated samples, on the ch1Min and ch1Peak sign;
            // RmsValue is the root mean square of the raw counts, with the offset removed later.
            RmsValue = 0.0;

            // Both sums run over all numData samples, whatever part of the screen the edges fall
            // in.
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                AvgValue = AvgValue + SignalGenerator.ch1SignalToBePlotted[i];
            }
            AvgValue = -AvgValue / (SignalGenerator.numData);
			for (int i = 0; i < SignalGenerator.numData; i++)
			{
				RmsValue = RmsValue + System.Math.Pow(SignalGenerator.ch1SignalToBePlotted[i], 2);
			}
			// At this point RmsValue still includes the DC offset; the value shown is derived from
			// it after dcObjLocalCopy is known.
			RmsValue = System.Math.Sqrt(RmsValue / (SignalGenerator.numData));
			//
			// Find positive and negative pitch index
			//
			double HalfValue = (Oscilloscope.ch1Min + Oscilloscope.ch1Peak) / 2;

			// The midpoint HalfValue of ch1Min and ch1Peak splits the samples: those above it give
			// the top mean peakValue and the rest give the bottom mean minValue; levels 200 and 0
			// with half the samples at each give HalfValue 100, peakValue 200 and minValue 0.
			LowSum = 0;
			HighSum = 0;
			peakCount = 0;
			// A raw sample below -HalfValue is a level above the midpoint.
			for (int i = 0; i < SignalGenerator.numData; i++)
			{
				if (SignalGenerator.ch1SignalToBePlotted[i] < -HalfValue)
				{
					LowSum = LowSum + SignalGenerator.ch1SignalToBePlotted[i];
					peakCount++;
				}
				else
				{
					HighSum = HighSum + SignalGenerator.ch1SignalToBePlotted[i];
				}
			}
			// peakCount is zero when no sample lies above the midpoint, and numData - peakCount is
			// zero when all do; the double divisions then give non-finite values instead of
			// throwing.
			double peakValue = -LowSum / peakCount;
			// peakCount is reused for the number of samples at or below the midpoint.
			peakCount = SignalGenerator.numData - peakCount;
			double minValue = -HighSum / peakCount;
			//
			for (int i = 10; i < SignalGenerator.numData - 10; i++)
			{
				// First rising crossing: the sample 10 back is below the midpoint, this one is
				// above it, and the one 10 ahead is higher than the one 10 back; looking 10
				// samples on each side rejects a single sample that wobbles across the midpoint,
				// and if none matches positiveMinIndex stays 0.
				int l = i - 10;
				if (-SignalGenerator.ch1SignalToBePlotted[l] < HalfValue && -SignalGenerator.ch1SignalToBePlotted[i] > HalfValue 
					&& -SignalGenerator.ch1SignalToBePlotted[i + 10] > -SignalGenerator.ch1SignalToBePlotted[l])
				{
					positiveMinIndex = i;
					break;
				}
			}
			//
			//
			for (int i = positiveMinIndex; i < SignalGenerator.numData - 10; i++)
			{
				int l = i - 10;
				// This guard fires only when no rising edge was found, because a found edge is at
				// index 10 or more; positiveMaxIndex then stays 0.
				if (l < 0)
				{
					break;
				}
				// Falling crossing after the rising one: the sample 10 back is above the midpoint,
				// this one is below, and the one 10 ahead is lower than the one 10 back.
				if (-SignalGenerator.ch1SignalToBePlotted[l] > HalfValue 
					&& -SignalGenerator.ch1SignalToBePlotted[i] < HalfValue && -SignalGenerator.ch1SignalToBePlotted[i + 10] < 
					-SignalGenerator.ch1SignalToBePlotted[l])
				{
					positiveMaxIndex = i;
					break;
				}
			}
			//
			// calculate high width
			//
			int highWidth = positiveMaxIndex - positiveMinIndex;
			// A width becomes time as its share of the ten-division screen: 300 samples at timeDiv
			// 1000 with 1000 samples give 10 * 300 * 1000 / 1000 = 3000, which the label shows as
			// 3.00us.
			double highTimeParameterLocalCopy = (10 * highWidth * Oscilloscope.timeDiv) / SignalGenerator.numData;
			CH1HighTime = highTimeParameterLocalCopy;
			//
			//
			for (int i = positiveMaxIndex; i < SignalGenerator.numData - 10; i++)
			{
				// positiveMinIndex is overwritten with the next rising crossing after the falling
				// edge, so from here on it marks the start of the second high part; if none is
				// found it keeps the first edge and lowWidth turns negative.
				int l = i - 10;
				if (l < 0)
				{
					break;
				}
				if (-SignalGenerator.ch1SignalToBePlotted[l] < HalfValue 
					&& -SignalGenerator.ch1SignalToBePlotted[i] > HalfValue 
					&& -SignalGenerator.ch1SignalToBePlotted[i + 10] > -SignalGenerator.ch1SignalToBePlotted[l])
				{
					// The third search uses the same three-point test as the first.
					positiveMinIndex = i;
					break;
				}
			}
			//
			// calculate low width
			//
			int lowWidth = positiveMinIndex - positiveMaxIndex;
			// lowWidth runs from the falling edge to the second rising edge, and converts to time
			// with the same formula as the high width.
			double lowTimeParameterLocalCopy = (10 * lowWidth * Oscilloscope.timeDiv) / SignalGenerator.numData;
			CH1LowTime = lowTimeParameterLocalCopy;


			//
			//  calculate positive and negative duty cycle 
			//
			double sumOfHighAndLowWidth = highWidth + lowWidth;
			// The duty cycle is kept only when both widths are positive. The negative
			// duty cycle is always the complement to 100. For example, a 300-sample high part and
			// a 700-sample low part give 30 % and 70 %.
			double positiveDutyCycleLocalCopy = (100 * highWidth) / sumOfHighAndLowWidth;
			double negativeDutyCycleLocalCopy = 100 - positiveDutyCycleLocalCopy;
			//
			//  calculate midPoints
			//
			int highWidthHalfIndexFromzero = highWidth - 10;
			// Each search window below is the width less 10 samples, so it stops short of the next
			// edge; a width under 10 leaves a window empty or reversed, and its loop does not run.
			int lowWidthHalfindeFromZero = lowWidth - 10;
			//
			// calculate the offset
			//
			double dcObjLocalCopy = -(OscilloscopeMouse.ch1DCPosition * (SignalGenerator.numData / Oscilloscope.scopeScreenHeight) - SignalGenerator.halfNumData);
			//
			// find the max and minum voltages
			// actual min = temp Min/SignalGenerator.numData * Oscilloscope.ch1RangeInVolts;
			// actual max = temp Max/SignalGenerator.numData * Oscilloscope.ch1RangeInVolts;
			//
			double actualMax = (minValue - dcObjLocalCopy) * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData;
			// actualMax is built from the bottom mean minValue and ends up in CH1VBottom, while
			// actualMin from the top mean ends up in CH1VTop; both use the same offset and scale
			// as the live readouts in fillLabels.
			double actualMin = (peakValue - dcObjLocalCopy) * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData;
			// The DC offset is removed from the mean square, using the raw average, before the
			// root is taken. The Vrms label shows this result.
			RmsValue = System.Math.Sqrt(System.Math.Max(0, RmsValue * RmsValue - 2 * dcObjLocalCopy * AvgValue + dcObjLocalCopy * dcObjLocalCopy)) * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData;
			// The average follows the same count-to-volt conversion: a mean of 350 counts, offset
			// 300, a 10 V range and 1000 samples give 0.5 V.
			AvgValue = (AvgValue - dcObjLocalCopy) * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData;
			//
			// temp Amplitude = |temp Max - temp Min|
			// actual Amplitude  = |actual Max - actual Min|
			//
			double actualAmplitude = System.Math.Abs(actualMin - actualMax);
			//
			// calculate amplitude of the signal
			//
			double TempAmplitude = peakValue - minValue;
			// The extreme-value results start at 0; TempAmplitude, the top-minus-bottom span in
			// counts, is the 100 % reference for every percentage below.
			int positiveMaxTemp = 0;
			int positiveMinTemp = 0;
			int negativeMaxTemp = 0;
			int negativeMaxValue = 0;
			int negativeMinValue = 0;
			// The searches compare raw samples, so they start from the negated level means; the
			// int cast truncates toward zero, so a top mean of 199.7 starts the search at -199.
			int localTemp1 = -(int)peakValue;
			int localTemp2 = -(int)minValue;
			int p1Index = 0;
			int n1Index = 0;
			//
			//
			for (int i = positiveMinIndex; i > positiveMinIndex - lowWidthHalfindeFromZero/4; i--)
			{
				// Walking back over a quarter of the trimmed low width before the second rising
				// edge, this keeps the largest raw sample, the lowest level just before the edge,
				// later used for preshoot; the numData - 2 guard stops reads near the end of the
				// buffer.
				if (i > (SignalGenerator.numData - 2))
				{
					break;
				}
				else if (SignalGenerator.ch1SignalToBePlotted[i] > localTemp2)
				{
					localTemp2 = SignalGenerator.ch1SignalToBePlotted[i];
					p1Index = i;
				}
			}
			//
			positiveMinTemp = -localTemp2;
			//
			peakCount = 0;
			// Over the trimmed high part of the second period, the smallest raw sample is the
			// highest level reached, which becomes negativeMaxTemp, and n1Index records where it
			// occurs.
			MidValue = 0;
			for (int i = positiveMinIndex; i < positiveMinIndex + highWidthHalfIndexFromzero; i++)
			{
				if (i > (SignalGenerator.numData - 2))
				{
					break;
				}
				else if (SignalGenerator.ch1SignalToBePlotted[i] < localTemp1)
				{
					localTemp1 = SignalGenerator.ch1SignalToBePlotted[i];
					n1Index = i;
				}
			}
			//
			negativeMaxTemp = -localTemp1;
			//
			for (int i = positiveMinIndex+ highWidthHalfIndexFromzero/2; i < positiveMinIndex + highWidthHalfIndexFromzero; i++)
			{
				// MidValue averages only the second half of the trimmed high part, away from the
				// rising edge, to give the settled top level.
				if (i > (SignalGenerator.numData - 2))
				{
					break;
				}
				peakCount++;
				MidValue = MidValue + SignalGenerator.ch1SignalToBePlotted[i];
			}

			// If the trimmed high part is shorter than two samples, peakCount is zero and MidValue
			// is not finite.
			MidValue = -MidValue / peakCount;


            //
            for (int i = n1Index; i < 2 * n1Index - positiveMinIndex + 10; i++)
            {
				// Starting at the top maximum, the window reaches as far past it as the maximum
				// lies after the edge, plus 10; localTemp1 grows from the maximum, so
				// negativeMaxValue ends as the lowest level there, the dip after the overshoot.
				// With the edge at 100 and the maximum at 120, samples 120 to 149 are scanned.
				if (i > (SignalGenerator.numData-2))
				{
					break;
				}
                else if (SignalGenerator.ch1SignalToBePlotted[i] > localTemp1)
                {
                    localTemp1 = SignalGenerator.ch1SignalToBePlotted[i];

                }
            }
            //
            negativeMaxValue = -localTemp1;

            //
            localTemp2 = -(int)minValue;
            // localTemp2 restarts from the bottom mean because it still holds the result of the
            // preshoot search.
            peakCount = 0;
            double Valley = 0;
            for (int i = positiveMaxIndex; i < positiveMaxIndex + lowWidthHalfindeFromZero; i++)
            {
				// Over the trimmed low part starting at the falling edge, the largest raw sample
				// is the lowest level, negativeMinValue, and p1Index moves to its position.
				if (i > (SignalGenerator.numData-2))
				{
					break;
				}
                else if (SignalGenerator.ch1SignalToBePlotted[i] > localTemp2)
                {
                    localTemp2 = SignalGenerator.ch1SignalToBePlotted[i];
                    p1Index = i;
                }
            }
            //
            negativeMinValue = -localTemp2;
            //
            for (int i = positiveMaxIndex + lowWidthHalfindeFromZero/2; i < positiveMaxIndex + lowWidthHalfindeFromZero; i++)
            {
				// Valley averages the second half of the trimmed low part, giving the settled
				// bottom level.
				if (i > (SignalGenerator.numData-2))
				{
					break;
				}
                peakCount++;
                Valley = Valley + SignalGenerator.ch1SignalToBePlotted[i];
            }
            //
            Valley = -Valley / peakCount;
            //
            for (int i = p1Index; i < 2 * p1Index - positiveMaxIndex + 10; i++)
            {
				// From the low-part minimum over the mirrored span, the smallest raw sample gives
				// positiveMaxTemp, the highest rebound after the negative overshoot.
				if (i > (SignalGenerator.numData-2))
				{
					break;
				}
                else if (SignalGenerator.ch1SignalToBePlotted[i] < localTemp2)
                {
                    localTemp2 = SignalGenerator.ch1SignalToBePlotted[i];

                }
            }
            //
            positiveMaxTemp = -localTemp2;
            //
            ch1Line1VerticalPosition = (int)MidValue;
            // The level lines mark the settled top and bottom levels.
            ch1Line2VerticalPosition = (int)Valley;
			// The time lines mark the second rising edge, not the first, and the falling edge.
			timeLine1HorizontalPosition = positiveMinIndex;
			timeLine2HorizontalPosition = positiveMaxIndex;
            //
            //calculate the overshoot and undershoot
            

            positiveOvershoot = (100 * (negativeMaxTemp - MidValue) / TempAmplitude);
            // Each raw percentage divides a level difference by TempAmplitude and clamps negatives
            // to 0: a top maximum of 210, MidValue 200 and TempAmplitude 200 give 100 * 10 / 200 =
            // 5 %.
            if (positiveOvershoot < 0)
                positiveOvershoot = 0;
            positiveUndershoot = (100 * (MidValue - negativeMaxValue) / TempAmplitude);
            if (positiveUndershoot < 0)
                positiveUndershoot = 0;
            // Negative overshoot compares the settled bottom with the lowest level of the low
            // part.
            negativeOvershoot = (100 * (Valley - negativeMinValue) / TempAmplitude);
            if (negativeOvershoot < 0)
                negativeOvershoot = 0;
            negativeUndershoot = (100 * (positiveMaxTemp - Valley) / TempAmplitude);
            if (negativeUndershoot < 0)
                negativeUndershoot = 0;
            // Preshoot compares Valley with the lowest level just before the second rising edge.
            preshoot = (100 * (Valley - positiveMinTemp) / TempAmplitude);
            if (preshoot < 0)
                preshoot = 0;
            //
            //
            if ((minValue > 253) || (minValue < -253))
            {
                // A bottom mean beyond ±253 counts marks the bottom voltage as clipped with 1000.
                CH1VBottom = 1000;
            }
            else
            {
                CH1VBottom = actualMax;
            }
            if ((peakValue > 253) || (peakValue < -253))
            {
                CH1VTop = 1000;
            }
            else
            {
                CH1VTop = actualMin;
            }
            if ((minValue < -253) || (peakValue > 253))
            {
                // A bottom mean below -253 or a top mean above 253 invalidates every result:
                // voltages take 1000 and percentages 200, which the labels show as Clip or NA.
                CH1VTop = 1000;
                CH1VBottom = 1000;
                CH1Amplitude = 1000;
                CH1Average = 1000;
                CH1Rms = 1000;
                CH1PositiveDutyCycle = 200;
                CH1NegativeDutyCycle = 200;
                CH1PositiveOvershoot = 200;
                CH1PositiveUndershoot = 200;
                CH1NegativeOvershoot = 200;
                CH1NegativeUndershoot = 200;
                CH1Preshoot = 200;
            }
            else
            {
                //
                // calculate overshoot and preshoot
                //
                if (Oscilloscope.ch1Peak - negativeMaxTemp > 5)
                {
                    // When the absolute peak ch1Peak is more than 5 counts above the in-window
                    // maximum, the overshoot is taken from ch1Peak with the undershoot at half of
                    // it if ch1Peak is within 15 counts of MidValue, and both are NA beyond that;
                    // ch1Peak 210, MidValue 200 and TempAmplitude 200 give 5 % and 2.5 %.
                    if (Oscilloscope.ch1Peak - MidValue > 15)
                    {
                        CH1PositiveOvershoot = 200;
                        CH1PositiveUndershoot = 200;
                    }
                    else
                    {
                        accumDose = 100 * (Oscilloscope.ch1Peak - MidValue) / TempAmplitude;
                        CH1PositiveOvershoot = accumDose;
                        CH1PositiveUndershoot = accumDose / 2;
                    }
                }
                else
                {
                    // Otherwise the window values are used, but any figure of 90 % or more becomes
                    // NA.
                    if (positiveOvershoot < 90)
                    {
                        CH1PositiveOvershoot = positiveOvershoot;
                    }
                    else
                    {
                        CH1PositiveOvershoot = 200;
                    }
                    if (positiveUndershoot < 90)
                    {
                        CH1PositiveUndershoot = positiveUndershoot;
                    }
                    else
                    {
                        CH1PositiveUndershoot = 200;
                    }
                }
                // The bottom side mirrors this with ch1Min: more than 5 counts below
                // negativeMinValue falls back to Valley - ch1Min, with undershoot at a half and
                // preshoot at a quarter, and more than 15 makes all three NA; Valley - ch1Min of
                // 10 with TempAmplitude 400 gives 2.5 %, 1.25 % and 0.625 %.
                if (negativeMinValue - Oscilloscope.ch1Min > 5)
                {
                    if (negativeMinValue - Oscilloscope.ch1Min > 15)
                    {
                        CH1NegativeOvershoot = 200;
                        CH1NegativeUndershoot = 200;
                        CH1Preshoot = 200;
                    }
                    else
                    {
                        accumDose = 100 * (Valley - Oscilloscope.ch1Min) / TempAmplitude;
                        CH1NegativeOvershoot = accumDose;
                        CH1NegativeUndershoot = accumDose / 2;
                        CH1Preshoot = accumDose / 4;
                    }
                }
                else
                {
                    if (negativeOvershoot < 90)
                    {
                        CH1NegativeOvershoot = negativeOvershoot;
                    }
                    else
                    {
                        CH1NegativeOvershoot = 200;
                    }
                    if (negativeUndershoot < 90)
                    {
                        CH1NegativeUndershoot = negativeUndershoot;
                    }
                    else
                    {
                        CH1NegativeUndershoot = 200;
                    }
                    if (preshoot < 90)
                    {
                        CH1Preshoot = preshoot;
                    }
                    else
                    {
                        CH1Preshoot = 200;
                    }
                }
                //
                CH1PositiveDutyCycle = (highWidth > 0 && lowWidth > 0) ? positiveDutyCycleLocalCopy : 200;
                // A missing edge makes a width zero or negative, and then both duty fields hold
                // 200 and both duty labels read NA.
                CH1NegativeDutyCycle = (highWidth > 0 && lowWidth > 0) ? negativeDutyCycleLocalCopy : 200;
                CH1Amplitude = actualAmplitude;
                CH1Average = AvgValue;
                CH1Rms = RmsValue;
			}
			//
			//
			count++;
            // count is shared by every compute method and reset does not clear it, so with
            // howManyCounts 10 the check fires on every 11th call, whatever mix of measurements
            // made those calls.
            if (count > howManyCounts)
            {
				// An autoset is requested when the CH1 peak or minimum passes ±230 counts or the
				// span is under 75 counts; otherwise, with auto on and a CH1 frequency found, the
				// time base is tuned.
				if (Oscilloscope.ch1Peak > 230 || Oscilloscope.ch1Min < -230 || Oscilloscope.ch1Peak - Oscilloscope.ch1Min < 75)
				{
					autosetIsNeeded = auto;
				}
				else if (auto && SignalGenerator.ch1Frequency > 1)
				{
					// ratio is the number of signal periods across the ten divisions, with the
					// period taken in nanoseconds: timeDiv 1000 and a 1 µs period give 10, above
					// 5.75, so timeDivIndex steps down; under 2.1 it steps up; these steps never
					// take it below 4 or above 20.
					double timeDivHelper = 10 * Oscilloscope.timeDiv;
					double periodHelper = SignalGenerator.ch1Period * 1e9;
					double ratio = timeDivHelper / periodHelper;
					if (ratio > 5.75 && Oscilloscope.timeDivIndex > 4)
					{
						Oscilloscope.timeDivIndex--;
						timingIsChanging = true;
					}
					if (ratio < 2.1 && Oscilloscope.timeDivIndex < 20)
					{
						Oscilloscope.timeDivIndex++;
						timingIsChanging = true;
					}
				}
				// Restarts the shared count only after a check, so calls between checks just
				// accumulate.
				count = 0;
			}

		}

        /// <summary>
        /// method to update labels for CH1 voltages
        /// </summary>
        private void getCh1VoltageLabels()
        {
            // Times are treated as nanoseconds: above 1 000 000 they are divided into ms, then
            // anything still above 1000 into us, so 3000 shows as 3.00us and 2 500 000 as 2.50ms.
            double tempDoubleObj00 = CH1HighTime;
            string endOfLabel = "ns";
            if (tempDoubleObj00 > 1000000)
            {
                tempDoubleObj00 = tempDoubleObj00 / 1000000;
                endOfLabel = "ms";
            }
            if (tempDoubleObj00 > 1000)
            {
                tempDoubleObj00 = tempDoubleObj00 / 1000;
                endOfLabel = "us";
            }
            labelCh1HighWidth.Content = System.String.Format("{0:0.00}", tempDoubleObj00) + endOfLabel;

            // The low width is scaled the same way as the high width.
            double tempDoubleObj01 = CH1LowTime;
            endOfLabel = "ns";
            if (tempDoubleObj01 > 1000000)
            {
                tempDoubleObj01 = tempDoubleObj01 / 1000000;
                endOfLabel = "ms";
            }
            if (tempDoubleObj01 > 1000)
            {
                tempDoubleObj01 = tempDoubleObj01 / 1000;
                endOfLabel = "us";
            }
            labelCh1LowWidth.Content = System.String.Format("{0:0.00}", tempDoubleObj01) + endOfLabel;
            // A negative low width, left when the second rising edge was not found, shows as NA.
            if (tempDoubleObj01 < 0)
            {
                labelCh1LowWidth.Content = "NA";
            }
            //
            string unit = "V";
            if (Oscilloscope.ch1VoltageProbe)
            {
                ButtonCh1VtopTitle.Content = "V top ";
                ButtonCh1VbottomTitle.Content = "V bottom";
                ButtonCh1VavgTitle.Content = "V avg.";
                ButtonCh1VrmsTitle.Content = "V rms";

                unit = "V";
            }
            else
            {
                ButtonCh1VtopTitle.Content = "I top ";
                ButtonCh1VbottomTitle.Content = "I bottom";
                ButtonCh1VavgTitle.Content = "I avg.";
                ButtonCh1VrmsTitle.Content = "I rms";

                unit = "A";
            }
            //
            if (CH1VBottom == 1000)
            {
                // Exactly 1000 is the clip marker from getVCh1; any other value prints with two
                // decimals at 1 or more, otherwise in milli units.
                labelCh1Vbottom.Content = "Clip";
                CH1VBottom = 1000;
            }
            else if (System.Math.Abs(CH1VBottom) >= 1)
            {
                string temp = unit;
                labelCh1Vbottom.Content = System.String.Format("{0:0.00}", CH1VBottom) + temp;
            }
            else
            {
                string temp = "m" + unit;
                labelCh1Vbottom.Content = System.String.Format("{0:0}", (1000 * CH1VBottom)) + temp;
            }

            if (CH1VTop == 1000)
            {
                labelCh1Vtop.Content = "Clip";
                CH1VTop = 1000;
            }
            else if (System.Math.Abs(CH1VTop) >= 1)
            {
                string temp = unit;
                labelCh1Vtop.Content = System.String.Format("{0:0.00}", CH1VTop) + temp;
            }
            else
            {
                string temp = "m" + unit;
                labelCh1Vtop.Content = System.String.Format("{0:0}", (1000 * CH1VTop)) + temp;
            }
            // Whenever the top is clipped, every derived CH1 label shows NA.
            if (CH1VTop == 1000)
            {
                labelCh1Amplitude.Content = "NA";
                labelCh1Vavg.Content = "NA";
                labelCh1Vrms.Content = "NA";
                labelCh1DutyPositive.Content = "NA";
                labelCh1DutyNegative.Content = "NA";
                labelCh1PosOvershoot.Content = "NA";
                labelCh1PosUndershoot.Content = "NA";
                labelCh1NegOvershoot.Content = "NA";
                labelCh1NegUndershoot.Content = "NA";
                labelCh1Preshoot.Content = "NA";
            }
            else
            {
                //
                //overshoots and duty cycle
                //
                if (CH1PositiveOvershoot == 200)
                {
                    // 200 is the not-available marker set by getVCh1.
                    labelCh1PosOvershoot.Content = "NA";
                }
                else
                {
                    labelCh1PosOvershoot.Content = System.String.Format("{0:0.0}", CH1PositiveOvershoot) + "%";
                }
                if (CH1PositiveUndershoot == 200)
                {
                    labelCh1PosUndershoot.Content = "NA";
                }
                else
                {
                    labelCh1PosUndershoot.Content = System.String.Format("{0:0.0}", CH1PositiveUndershoot) + "%";
                }
                if (CH1NegativeOvershoot == 200)
                {
                    labelCh1NegOvershoot.Content = "NA";
                }
                else
                {
                    labelCh1NegOvershoot.Content = System.String.Format("{0:0.0}", CH1NegativeOvershoot) + "%";
                }
                if (CH1NegativeUndershoot == 200)
                {
                    labelCh1NegUndershoot.Content = "NA";
                }
                else
                {
                    labelCh1NegUndershoot.Content = System.String.Format("{0:0.0}", CH1NegativeUndershoot) + "%";
                }
                if (CH1Preshoot == 200)
                {
                    labelCh1Preshoot.Content = "NA";
                }
                else
                {
                    labelCh1Preshoot.Content = System.String.Format("{0:0.0}", CH1Preshoot) + "%";
                }

                // The positive duty value decides both labels, since getVCh1 sets the two duty
                // fields to 200 together.
                if (CH1PositiveDutyCycle == 200)
                {
                    labelCh1DutyPositive.Content = "NA";
                    labelCh1DutyNegative.Content = "NA";
                }
                else
                {
                    labelCh1DutyPositive.Content = System.String.Format("{0:0.0}", CH1PositiveDutyCycle) + "%";
                    labelCh1DutyNegative.Content = System.String.Format("{0:0.0}", CH1NegativeDutyCycle) + "%";
                }
                //
                // amplitude , average and RMS values
                //
                if (CH1Amplitude >= 1)
                {
                    // Amplitude is an absolute value and RMS a square root times the range, so
                    // both are tested directly; the average can be negative and is tested by
                    // magnitude.
                    labelCh1Amplitude.Content = System.String.Format("{0:0.00}", CH1Amplitude) + unit;
                }
                else
                {
                    labelCh1Amplitude.Content = System.String.Format("{0:0}", (1000 * CH1Amplitude)) + "m" + unit;
                }
                // A negative average of magnitude under 1 prints in milli units with its sign.
                if (System.Math.Abs(CH1Average) >= 1)
                {
                    labelCh1Vavg.Content = System.String.Format("{0:0.00}", CH1Average) + unit;
                }
                else
                {
                    labelCh1Vavg.Content = System.String.Format("{0:0}", (1000 * CH1Average)) + "m" + unit;
                }
                if (CH1Rms >= 1)
                {
                    labelCh1Vrms.Content = System.String.Format("{0:0.00}", CH1Rms) + unit;
                }
                else
                {
                    labelCh1Vrms.Content = System.String.Format("{0:0}", (1000 * CH1Rms)) + "m" + unit;
                }
            }
		}
        #endregion
        #region CH2 Voltages

        /// <summary>
        /// perform measurement of Voltages for CH2
        /// </summary>
        public static void getVCh2()
        {
            // Same algorithm as getVCh1, applied to ch2SignalToBePlotted with ch2Min, ch2Peak,
            // ch2DCPosition and ch2RangeInVolts; it writes the CH2 results and CH2 level lines but
            // shares timeLine positions and count with every other compute method.
            double HighSum, LowSum, MidValue, AvgValue, RmsValue;
            double peakCount;
            double accumDose;
            double positiveOvershoot, positiveUndershoot, negativeOvershoot, negativeUndershoot, preshoot;
            //
            int positiveMinIndex = 0, positiveMaxIndex = 0;
            //
            // calculate vavg. & vrms
            //
            AvgValue = 0.0;
            RmsValue = 0.0;

            // The mean of the negated CH2 samples puts AvgValue on the ch2Min and ch2Peak sign.
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                AvgValue = AvgValue + SignalGenerator.ch2SignalToBePlotted[i];
            }
            AvgValue = -AvgValue / (SignalGenerator.numData);
			for (int i = 0; i < SignalGenerator.numData; i++)
			{
				RmsValue = RmsValue + System.Math.Pow(SignalGenerator.ch2SignalToBePlotted[i], 2);
			}
			RmsValue = System.Math.Sqrt(RmsValue / (SignalGenerator.numData));
			//
			// Find positive and negative pitch index
			//
			double HalfValue = (Oscilloscope.ch2Min + Oscilloscope.ch2Peak) / 2;

			// The CH2 midpoint splits samples into a top mean and a bottom mean as in getVCh1.
			LowSum = 0;
			HighSum = 0;
			peakCount = 0;
			for (int i = 0; i < SignalGenerator.numData; i++)
			{
				if (SignalGenerator.ch2SignalToBePlotted[i] < -HalfValue)
				{
					LowSum = LowSum + SignalGenerator.ch2SignalToBePlotted[i];
					peakCount++;
				}
				else
				{
					HighSum = HighSum + SignalGenerator.ch2SignalToBePlotted[i];
				}
			}
			// The same zero-count cases give non-finite means here.
			double peakValue = -LowSum / peakCount;
			peakCount = SignalGenerator.numData - peakCount;
			double minValue = -HighSum / peakCount;
			//
			for (int i = 10; i < SignalGenerator.numData - 10; i++)
			{
				int l = i - 10;
				// First rising crossing of CH2, with the same ten-sample look-back and look-ahead.
				if (-SignalGenerator.ch2SignalToBePlotted[l] < HalfValue && -SignalGenerator.ch2SignalToBePlotted[i] > HalfValue && -SignalGenerator.ch2SignalToBePlotted[i + 10] > -SignalGenerator.ch2SignalToBePlotted[l])
				{
					positiveMinIndex = i;
					break;
				}
			}

			for (int i = positiveMinIndex; i < SignalGenerator.numData - 10; i++)
			{
				int l = i - 10;
				if (l < 0)
				{
					break;
				}
				// Falling crossing after it; the l < 0 guard above stops the search when no rising
				// edge was found.
				if (-SignalGenerator.ch2SignalToBePlotted[l] > HalfValue && -SignalGenerator.ch2SignalToBePlotted[i] < HalfValue && -SignalGenerator.ch2SignalToBePlotted[i + 10] < -SignalGenerator.ch2SignalToBePlotted[l])
				{
					positiveMaxIndex = i;
					break;
				}
			}
			//
			// calculate high width
			//
			int highWidth = positiveMaxIndex - positiveMinIndex;
			// CH2 high width in time: width / numData of ten divisions of timeDiv.
			double highTimeParameterLocalCopy = (10 * highWidth * Oscilloscope.timeDiv) / SignalGenerator.numData;
			CH2HighTime = highTimeParameterLocalCopy;
			//
			//
			for (int i = positiveMaxIndex; i < SignalGenerator.numData - 10; i++)
			{
				int l = i - 10;
				if (l < 0)
				{
					break;
				}
				// The next rising edge overwrites positiveMinIndex and marks the start of the
				// second CH2 high part.
				if (-SignalGenerator.ch2SignalToBePlotted[l] < HalfValue && -SignalGenerator.ch2SignalToBePlotted[i] > HalfValue && -SignalGenerator.ch2SignalToBePlotted[i + 10] > -SignalGenerator.ch2SignalToBePlotted[l])
				{
					positiveMinIndex = i;
					break;
				}
			}
			//
			// calculate low width
			//
			int lowWidth = positiveMinIndex - positiveMaxIndex;
			// A missing second edge leaves lowWidth negative, shown as NA by getCh2VoltageLabels.
			double lowTimeParameterLocalCopy = (10 * lowWidth * Oscilloscope.timeDiv) / SignalGenerator.numData;
			CH2LowTime = lowTimeParameterLocalCopy;


			//
			//  calculate positive and negative duty cycle 
			//
			double sumOfHighAndLowWidth = highWidth + lowWidth;
			// The positive duty is the high share of high plus low: 250 and 750 samples give 25 %
			// and 75 %.
			double positiveDutyCycleLocalCopy = (100 * highWidth) / sumOfHighAndLowWidth;
			double negativeDutyCycleLocalCopy = 100 - positiveDutyCycleLocalCopy;
			//
			//  calculate midPoints
			//
			int highWidthHalfIndexFromzero = highWidth - 10;
			// The trimmed windows stop 10 samples short of the next edge.
			int lowWidthHalfindeFromZero = lowWidth - 10;
			//
			// calculate the offset
			//
			double dcObjLocalCopy = -(OscilloscopeMouse.ch2DCPosition * (SignalGenerator.numData / Oscilloscope.scopeScreenHeight) - SignalGenerator.halfNumData);
			//
			// find the max and minum voltages
			// actual min = temp Min/SignalGenerator.numData * Oscilloscope.ch2RangeInVolts;
			// actual max = temp Max/SignalGenerator.numData * Oscilloscope.ch2RangeInVolts;
			//
			double actualMax = (minValue - dcObjLocalCopy) * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData;
			// actualMin, from the top mean, becomes CH2VTop and actualMax, from the bottom mean,
			// becomes CH2VBottom.
			double actualMin = (peakValue - dcObjLocalCopy) * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData;
			// Removing the offset inside the root: the mean square minus 2 * offset * AvgValue
			// plus offset squared is the mean square of the level minus the offset; a constant
			// signal at 300 counts with offset 300 gives 90000 - 180000 + 90000 = 0 V, and Max
			// keeps rounding from going below zero.
			RmsValue = System.Math.Sqrt(System.Math.Max(0, RmsValue * RmsValue - 2 * dcObjLocalCopy * AvgValue + dcObjLocalCopy * dcObjLocalCopy)) * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData;
			// The CH2 average in volts, from the same offset and range as the levels.
			AvgValue = (AvgValue - dcObjLocalCopy) * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData;
			//
			// temp Amplitude = |temp Max - temp Min|
			// actual Amplitude  = |actual Max - actual Min|
			//
			double actualAmplitude = System.Math.Abs(actualMin - actualMax);
			//
			// calculate amplitude of the signal
			//
			double TempAmplitude = peakValue - minValue;
			// Extreme-value results for CH2 start at 0, with TempAmplitude as the 100 % reference.
			int positiveMaxTemp = 0;
			int positiveMinTemp = 0;
			int negativeMaxTemp = 0;
			int negativeMaxValue = 0;
			int negativeMinValue = 0;
			// The searches start from the negated, truncated level means, as for CH1.
			int localTemp1 = -(int)peakValue;
			int localTemp2 = -(int)minValue;
			int p1Index = 0;
			int n1Index = 0;
			//
			//
			for (int i = positiveMinIndex; i > positiveMinIndex - lowWidthHalfindeFromZero / 4; i--)
			{
				// Lowest CH2 level in the quarter window before the second rising edge, used for
				// preshoot.
				if (i > (SignalGenerator.numData - 2))
				{
					break;
				}
				else if (SignalGenerator.ch2SignalToBePlotted[i] > localTemp2)
				{
					localTemp2 = SignalGenerator.ch2SignalToBePlotted[i];
					p1Index = i;
				}
			}
			//
			positiveMinTemp = -localTemp2;
			//
			peakCount = 0;
			// MidValue and peakCount restart before the CH2 top-level average.
			MidValue = 0;
			for (int i = positiveMinIndex; i < positiveMinIndex + highWidthHalfIndexFromzero; i++)
			{
				// Highest CH2 level in the trimmed high part, with n1Index at its position.
				if (i > (SignalGenerator.numData - 2))
				{
					break;
				}
				else if (SignalGenerator.ch2SignalToBePlotted[i] < localTemp1)
				{
					localTemp1 = SignalGenerator.ch2SignalToBePlotted[i];
					n1Index = i;
				}
			}
			//
			negativeMaxTemp = -localTemp1;
			//
			for (int i = positiveMinIndex + highWidthHalfIndexFromzero / 2; i < positiveMinIndex + highWidthHalfIndexFromzero; i++)
			{
				// The settled CH2 top is the mean of the second half of the trimmed high part.
				if (i > (SignalGenerator.numData - 2))
				{
					break;
				}
				peakCount++;
				MidValue = MidValue + SignalGenerator.ch2SignalToBePlotted[i];
			}

			// Not finite when that half is empty.
			MidValue = -MidValue / peakCount;


			//
			for (int i = n1Index; i < 2 * n1Index - positiveMinIndex + 10; i++)
			{
				// Lowest CH2 level in the mirrored span after the top maximum, the dip after the
				// overshoot.
				if (i > (SignalGenerator.numData - 2))
				{
					break;
				}
				else if (SignalGenerator.ch2SignalToBePlotted[i] > localTemp1)
				{
					localTemp1 = SignalGenerator.ch2SignalToBePlotted[i];

				}
			}
			//
			negativeMaxValue = -localTemp1;

			//
			localTemp2 = -(int)minValue;
			// localTemp2 restarts from the CH2 bottom mean before the low-part search.
			peakCount = 0;
			double Valley = 0;
			for (int i = positiveMaxIndex; i < positiveMaxIndex + lowWidthHalfindeFromZero; i++)
			{
				// Lowest CH2 level in the trimmed low part; p1Index moves to it.
				if (i > (SignalGenerator.numData - 2))
				{
					break;
				}
				else if (SignalGenerator.ch2SignalToBePlotted[i] > localTemp2)
				{
					localTemp2 = SignalGenerator.ch2SignalToBePlotted[i];
					p1Index = i;
				}
			}
			//
			negativeMinValue = -localTemp2;
			//
			for (int i = positiveMaxIndex + lowWidthHalfindeFromZero / 2; i < positiveMaxIndex + lowWidthHalfindeFromZero; i++)
			{
				// The settled CH2 bottom is the mean of the second half of the trimmed low part.
				if (i > (SignalGenerator.numData - 2))
				{
					break;
				}
				peakCount++;
				Valley = Valley + SignalGenerator.ch2SignalToBePlotted[i];
			}
			//
			Valley = -Valley / peakCount;
			//
			for (int i = p1Index; i < 2 * p1Index - positiveMaxIndex + 10; i++)
			{
				// Highest CH2 rebound in the mirrored span after the low-part minimum.
				if (i > (SignalGenerator.numData - 2))
				{
					break;
				}
				else if (SignalGenerator.ch2SignalToBePlotted[i] < localTemp2)
				{
					localTemp2 = SignalGenerator.ch2SignalToBePlotted[i];

				}
			}
			//
			positiveMaxTemp = -localTemp2;
			//
			ch2Line1VerticalPosition = (int)MidValue;
			// CH2 level lines mark its settled top and bottom.
			ch2Line2VerticalPosition = (int)Valley;
			// These time lines are shared with the CH1 methods, so whichever compute method ran
			// last decides where they are drawn.
			timeLine1HorizontalPosition = positiveMinIndex;
			timeLine2HorizontalPosition = positiveMaxIndex;
			//
			//calculate the overshoot and undershoot


			positiveOvershoot = (100 * (negativeMaxTemp - MidValue) / TempAmplitude);
			// Raw CH2 percentages of TempAmplitude, clamped at 0, as in getVCh1.
			if (positiveOvershoot < 0)
				positiveOvershoot = 0;
			positiveUndershoot = (100 * (MidValue - negativeMaxValue) / TempAmplitude);
			if (positiveUndershoot < 0)
				positiveUndershoot = 0;
			negativeOvershoot = (100 * (Valley - negativeMinValue) / TempAmplitude);
			if (negativeOvershoot < 0)
				negativeOvershoot = 0;
			negativeUndershoot = (100 * (positiveMaxTemp - Valley) / TempAmplitude);
			if (negativeUndershoot < 0)
				negativeUndershoot = 0;
			preshoot = (100 * (Valley - positiveMinTemp) / TempAmplitude);
			if (preshoot < 0)
				preshoot = 0;
			//
			//
			if ((minValue > 253) || (minValue < -253))
			{
				// A CH2 bottom mean beyond ±253 counts is marked clipped with 1000.
				CH2VBottom = 1000;
			}
			else
			{
				CH2VBottom = actualMax;
			}
			if ((peakValue > 253) || (peakValue < -253))
			{
				CH2VTop = 1000;
			}
			else
			{
				CH2VTop = actualMin;
			}
			if ((minValue < -253) || (peakValue > 253))
			{
				// Outward clipping on CH2 replaces every CH2 result with its marker.
				CH2VTop = 1000;
				CH2VBottom = 1000;
				CH2Amplitude = 1000;
				CH2Average = 1000;
				CH2Rms = 1000;
				CH2PositiveDutyCycle = 200;
				CH2NegativeDutyCycle = 200;
				CH2PositiveOvershoot = 200;
				CH2PositiveUndershoot = 200;
				CH2NegativeOvershoot = 200;
				CH2NegativeUndershoot = 200;
				CH2Preshoot = 200;
			}
			else
			{
				//
				// calculate overshoot and preshoot
				//
				if (Oscilloscope.ch2Peak - negativeMaxTemp > 5)
				{
					// Falls back to ch2Peak when it exceeds the in-window maximum by more than 5
					// counts; more than 15 above MidValue makes both figures NA.
					if (Oscilloscope.ch2Peak - MidValue > 15)
					{
						CH2PositiveOvershoot = 200;
						CH2PositiveUndershoot = 200;
					}
					else
					{
						accumDose = 100 * (Oscilloscope.ch2Peak - MidValue) / TempAmplitude;
						CH2PositiveOvershoot = accumDose;
						CH2PositiveUndershoot = accumDose / 2;
					}
				}
				else
				{
					// Window values under 90 % are kept; larger ones become NA.
					if (positiveOvershoot < 90)
					{
						CH2PositiveOvershoot = positiveOvershoot;
					}
					else
					{
						CH2PositiveOvershoot = 200;
					}
					if (positiveUndershoot < 90)
					{
						CH2PositiveUndershoot = positiveUndershoot;
					}
					else
					{
						CH2PositiveUndershoot = 200;
					}
				}
				// Bottom-side fallback to Valley - ch2Min, with the same 5 and 15 count limits as
				// CH1.
				if (negativeMinValue - Oscilloscope.ch2Min > 5)
				{
					if (negativeMinValue - Oscilloscope.ch2Min > 15)
					{
						CH2NegativeOvershoot = 200;
						CH2NegativeUndershoot = 200;
						CH2Preshoot = 200;
					}
					else
					{
						accumDose = 100 * (Valley - Oscilloscope.ch2Min) / TempAmplitude;
						CH2NegativeOvershoot = accumDose;
						CH2NegativeUndershoot = accumDose / 2;
						CH2Preshoot = accumDose / 4;
					}
				}
				else
				{
					// Window values under 90 % are kept for the bottom side; larger ones become
					// NA.
					if (negativeOvershoot < 90)
					{
						CH2NegativeOvershoot = negativeOvershoot;
					}
					else
					{
						CH2NegativeOvershoot = 200;
					}
					if (negativeUndershoot < 90)
					{
						CH2NegativeUndershoot = negativeUndershoot;
					}
					else
					{
						CH2NegativeUndershoot = 200;
					}
					if (preshoot < 90)
					{
						CH2Preshoot = preshoot;
					}
					else
					{
						CH2Preshoot = 200;
					}
				}
				//
				CH2PositiveDutyCycle = (highWidth > 0 && lowWidth > 0) ? positiveDutyCycleLocalCopy : 200;
				// Both CH2 duty fields become 200 unless both widths are positive.
				CH2NegativeDutyCycle = (highWidth > 0 && lowWidth > 0) ? negativeDutyCycleLocalCopy : 200;
				CH2Amplitude = actualAmplitude;
				CH2Average = AvgValue;
				CH2Rms = RmsValue;
			}
			//
			//
			count++;
			// Advances the count shared with every other compute method.
			if (count > howManyCounts)
			{
				// Autoset when CH2 passes ±230 counts or spans under 75.
				if (Oscilloscope.ch2Peak > 230 || Oscilloscope.ch2Min < -230 || Oscilloscope.ch2Peak - Oscilloscope.ch2Min < 75)
				{
					autosetIsNeeded = auto;
				}
				else if (auto && SignalGenerator.ch2Frequency > 1)
				{
					// Periods on screen for CH2: 10 * timeDiv over the CH2 period in nanoseconds,
					// with the same 5.75 and 2.1 limits and the same 4 to 20 index range as CH1.
					double timeDivHelper = 10 * Oscilloscope.timeDiv;
					double periodHelper = SignalGenerator.ch2Period * 1e9;
					double ratio = timeDivHelper / periodHelper;
					if (ratio > 5.75 && Oscilloscope.timeDivIndex > 4)
					{
						Oscilloscope.timeDivIndex--;
						timingIsChanging = true;
					}
					if (ratio < 2.1 && Oscilloscope.timeDivIndex < 20)
					{
						Oscilloscope.timeDivIndex++;
						timingIsChanging = true;
					}
				}
				count = 0;
			}
		}

        /// <summary>
        /// method to update labels for CH2 voltages
        /// </summary>
        private void getCh2VoltageLabels()
        {
            // CH2 widths use the same ns, us and ms scaling as the CH1 labels.
            double tempDoubleObj00 = CH2HighTime;
            string endOfLabel = "ns";
            if (tempDoubleObj00 > 1000000)
            {
                tempDoubleObj00 = tempDoubleObj00 / 1000000;
                endOfLabel = "ms";
            }
            if (tempDoubleObj00 > 1000)
            {
                tempDoubleObj00 = tempDoubleObj00 / 1000;
                endOfLabel = "us";
            }
            labelCh2HighWidth.Content = System.String.Format("{0:0.00}", tempDoubleObj00) + endOfLabel;

            // The low width is scaled like the high width.
            double tempDoubleObj01 = CH2LowTime;
            endOfLabel = "ns";
            if (tempDoubleObj01 > 1000000)
            {
                tempDoubleObj01 = tempDoubleObj01 / 1000000;
                endOfLabel = "ms";
            }
            if (tempDoubleObj01 > 1000)
            {
                tempDoubleObj01 = tempDoubleObj01 / 1000;
                endOfLabel = "us";
            }
            labelCh2LowWidth.Content = System.String.Format("{0:0.00}", tempDoubleObj01) + endOfLabel;
            // NA when the second CH2 rising edge was not found.
            if (tempDoubleObj01 < 0)
            {
                labelCh2LowWidth.Content = "NA";
            }
            //
            string unit = "V";
            if (Oscilloscope.ch2VoltageProbe)
            {
                ButtonCh2VtopTitle.Content = "V top ";
                ButtonCh2VbottomTitle.Content = "V bottom";
                ButtonCh2VavgTitle.Content = "V avg.";
                ButtonCh2VrmsTitle.Content = "V rms";

                unit = "V";
            }
            else
            {
                ButtonCh2VtopTitle.Content = "I top ";
                ButtonCh2VbottomTitle.Content = "I bottom";
                ButtonCh2VavgTitle.Content = "I avg.";
                ButtonCh2VrmsTitle.Content = "I rms";

                unit = "A";
            }
            //
            if (CH2VBottom == 1000)
            {
                // Exactly 1000 is the CH2 clip marker.
                labelCh2Vbottom.Content = "Clip";
                CH2VBottom = 1000;
            }
            else if (System.Math.Abs(CH2VBottom) >= 1)
            {
                string temp = unit;
                labelCh2Vbottom.Content = System.String.Format("{0:0.00}", CH2VBottom) + temp;
            }
            else
            {
                string temp = "m" + unit;
                labelCh2Vbottom.Content = System.String.Format("{0:0}", (1000 * CH2VBottom)) + temp;
            }

            if (CH2VTop == 1000)
            {
                labelCh2Vtop.Content = "Clip";
                CH2VTop = 1000;
            }
            else if (System.Math.Abs(CH2VTop) >= 1)
            {
                string temp = unit;
                labelCh2Vtop.Content = System.String.Format("{0:0.00}", CH2VTop) + temp;
            }
            else
            {
                string temp = "m" + unit;
                labelCh2Vtop.Content = System.String.Format("{0:0}", (1000 * CH2VTop)) + temp;
            }
            // Whenever the CH2 top is clipped, every derived CH2 label shows NA.
            if (CH2VTop == 1000)
            {
                labelCh2Amplitude.Content = "NA";
                labelCh2Vavg.Content = "NA";
                labelCh2Vrms.Content = "NA";
                labelCh2DutyPositive.Content = "NA";
                labelCh2DutyNegative.Content = "NA";
                labelCh2PosOvershoot.Content = "NA";
                labelCh2PosUndershoot.Content = "NA";
                labelCh2NegOvershoot.Content = "NA";
                labelCh2NegUndershoot.Content = "NA";
                labelCh2Preshoot.Content = "NA";
            }
            else
            {
                //
                //overshoots and duty cycle
                //
                if (CH2PositiveOvershoot == 200)
                {
                    // 200 is the CH2 not-available marker.
                    labelCh2PosOvershoot.Content = "NA";
                }
                else
                {
                    labelCh2PosOvershoot.Content = System.String.Format("{0:0.0}", CH2PositiveOvershoot) + "%";
                }
                if (CH2PositiveUndershoot == 200)
                {
                    labelCh2PosUndershoot.Content = "NA";
                }
                else
                {
                    labelCh2PosUndershoot.Content = System.String.Format("{0:0.0}", CH2PositiveUndershoot) + "%";
                }
                if (CH2NegativeOvershoot == 200)
                {
                    labelCh2NegOvershoot.Content = "NA";
                }
                else
                {
                    labelCh2NegOvershoot.Content = System.String.Format("{0:0.0}", CH2NegativeOvershoot) + "%";
                }
                if (CH2NegativeUndershoot == 200)
                {
                    labelCh2NegUndershoot.Content = "NA";
                }
                else
                {
                    labelCh2NegUndershoot.Content = System.String.Format("{0:0.0}", CH2NegativeUndershoot) + "%";
                }
                if (CH2Preshoot == 200)
                {
                    labelCh2Preshoot.Content = "NA";
                }
                else
                {
                    labelCh2Preshoot.Content = System.String.Format("{0:0.0}", CH2Preshoot) + "%";
                }

                // The positive duty value decides both duty labels.
                if (CH2PositiveDutyCycle == 200)
                {
                    labelCh2DutyPositive.Content = "NA";
                    labelCh2DutyNegative.Content = "NA";
                }
                else
                {
                    labelCh2DutyPositive.Content = System.String.Format("{0:0.0}", CH2PositiveDutyCycle) + "%";
                    labelCh2DutyNegative.Content = System.String.Format("{0:0.0}", CH2NegativeDutyCycle) + "%";
                }
                //
                // amplitude , average and RMS values
                //
                if (CH2Amplitude >= 1)
                {
                    // Amplitude is tested directly, as for CH1.
                    labelCh2Amplitude.Content = System.String.Format("{0:0.00}", CH2Amplitude) + unit;
                }
                else
                {
                    labelCh2Amplitude.Content = System.String.Format("{0:0}", (1000 * CH2Amplitude)) + "m" + unit;
                }
                // The CH2 average is tested by magnitude because it can be negative.
                if (System.Math.Abs(CH2Average) >= 1)
                {
                    labelCh2Vavg.Content = System.String.Format("{0:0.00}", CH2Average) + unit;
                }
                else
                {
                    labelCh2Vavg.Content = System.String.Format("{0:0}", (1000 * CH2Average)) + "m" + unit;
                }
                if (CH2Rms >= 1)
                {
                    labelCh2Vrms.Content = System.String.Format("{0:0.00}", CH2Rms) + unit;
                }
                else
                {
                    labelCh2Vrms.Content = System.String.Format("{0:0}", (1000 * CH2Rms)) + "m" + unit;
                }
            }
        }
        #endregion

        #region CH1 Rise and Fall times
        /// <summary>
        /// method to perform Ch1 rise time measurement
        /// </summary>
        public static void getRiseCh1()
		{
			// Measures the 10 % to 90 % rise time of CH1 in samples and converts it to time; the
			// base and top levels come from opposite halves of the record.
			int okInSmallWindowCount = 0;
			double lowSum = 0;
			double highSum = 0;

			// temp is the midpoint of ch1Min and ch1Peak.
			double temp = (Oscilloscope.ch1Min + Oscilloscope.ch1Peak) / 2;

            int count1;
			// The top level averages samples above the midpoint from 100 past the centre to the
			// end; the base level averages those below it from 100 before the centre down to index
			// 1, leaving the 200 samples around the centre out of both.
			for (int i = SignalGenerator.numData / 2 + 100; i < SignalGenerator.numData; i++)
			{
				count1 = SignalGenerator.ch1SignalToBePlotted[i];
				if (count1 < -temp)
				{
					highSum = highSum + count1;
					okInSmallWindowCount++;
				}
			}
			// With no qualifying sample on a side the count is zero and the mean is not finite.
			double peakValue = -highSum / okInSmallWindowCount;
			okInSmallWindowCount = 0;

            int num2;
			// The base-level scan runs backward and stops before index 0.
			for (int i = SignalGenerator.numData / 2 - 100; i > 0; i--)
			{
				num2 = SignalGenerator.ch1SignalToBePlotted[i];
				if (num2 > -temp)
				{
					lowSum = lowSum + num2;
					okInSmallWindowCount++;
				}
			}
			double minValue = -lowSum / okInSmallWindowCount;
			//
			// calulate the rise  time  parameters
			//
			double dif = peakValue - minValue;
			// Thresholds sit 10 % of the span inside each level: base 0 and top 200 give low 20
			// and high 180.
			double amplitudeDiv10 = dif / 10;
			double high = peakValue - amplitudeDiv10;
			double low = minValue + amplitudeDiv10;
			int highPoint = 0;
			int lowPoint = 0;

			// highPoint is the first sample from index 100 above the 10 % level.
			for (int i = 100; i < SignalGenerator.numData - 100; i++)
			{
				if (-SignalGenerator.ch1SignalToBePlotted[i] > low)
				{
					highPoint = i;
					break;
				}
			}

			// lowPoint is the first sample from highPoint on above the 90 % level; if none is
			// found it stays 0 and riseCount turns negative.
			for (int i = highPoint; i < SignalGenerator.numData; i++)
			{
				if (-SignalGenerator.ch1SignalToBePlotted[i] > high)
				{
					lowPoint = i;
					break;
				}
			}

			// riseCount is the edge duration in samples between the two threshold crossings.
			int riseCount = lowPoint - highPoint;
			// The level lines sit at the two thresholds and the time lines at the two crossings.
			ch1Line1VerticalPosition = (int)low;
			ch1Line2VerticalPosition = (int)high;
			timeLine1HorizontalPosition = highPoint;
			timeLine2HorizontalPosition = lowPoint;

			#region to do the auto timing
			// The shared count decides when the time base is checked, as in the voltage methods.
			count++;
			if (count > howManyCounts)
			{
				// Autoset when the CH1 span is under 60 counts or a level passes ±230 counts.
				if (Oscilloscope.ch1Peak - Oscilloscope.ch1Min < 60 || Oscilloscope.ch1Peak > 230 || Oscilloscope.ch1Min < -230)
				{
					autosetIsNeeded = auto;
				}
				else if (auto && SignalGenerator.ch1Frequency > 1)
				{
					// An edge shorter than 75 samples, or no 10 % crossing, steps timeDivIndex
					// down to a floor of 7, 6 above 1 MHz, 5 above 3 MHz or 4 above 10 MHz; a 5
					// MHz signal has floor 5.
					if (riseCount < 75 || (highPoint == 0))
					{
						int limit = 7;
						if (SignalGenerator.ch1Frequency > 1e6)
							limit = 6;
						if (SignalGenerator.ch1Frequency > 3e6)
							limit = 5;
						if (SignalGenerator.ch1Frequency > 1e7)
							limit = 4;
						if (Oscilloscope.timeDivIndex > limit)
						{
							Oscilloscope.timeDivIndex--;
							timingIsChanging = true;
						}
					}
					// An edge longer than 250 samples with a found crossing steps timeDivIndex up,
					// to at most 20, so a rise is aimed at 75 to 250 samples.
					if (riseCount > 250 && highPoint != 0 && Oscilloscope.timeDivIndex < 20)
					{
						Oscilloscope.timeDivIndex++;
						timingIsChanging = true;
					}
				}
				count = 0;
			}
			#endregion
			// Rise time is riseCount / numData of ten divisions: 100 samples at timeDiv 500 with
			// 1000 samples give 500; it reads Oscilloscope.timeDiv after any index step above.
			CH1RiseTime = (10 * riseCount * Oscilloscope.timeDiv) / SignalGenerator.numData;
		}

            /// <summary>
            /// method to update the label for CH1 rise time
            /// </summary>
        private void getCH1RiseTimeLabel()
        {
            // 1000000 is treated as the not-available marker.
            if (CH1RiseTime == 1000000)
            {
                labelCh1RiseTime.Content = "NA";
            }
            else
            {
                // The value is printed unscaled with one decimal and Oscilloscope.timeLabelUnit as
                // its suffix.
                labelCh1RiseTime.Content = System.String.Format("{0:0.0}", CH1RiseTime) + Oscilloscope.timeLabelUnit;
            }
        }

        /// <summary>
        /// method to perform Ch1 fall time measurement
        /// </summary>
        public static void getFallCh1()
		{
			// Mirror of getRiseCh1 for a falling edge: the base level now comes from after the
			// centre and the top level from before it.
			int warningCountInOneShotMode = 0;
			double highSum = 0;
			double lowSum = 0;

			// Midpoint of ch1Min and ch1Peak.
			double temp = (Oscilloscope.ch1Min + Oscilloscope.ch1Peak) / 2;
            int peakCount;
			// Samples below the midpoint after the centre give the base mean minValue.
			for (int i = SignalGenerator.numData / 2 + 100; i < SignalGenerator.numData; i++)
			{
				peakCount = SignalGenerator.ch1SignalToBePlotted[i];
				if (peakCount > -temp)
				{
					lowSum = lowSum + peakCount;
					warningCountInOneShotMode++;
				}
			}
			double minValue = -lowSum / warningCountInOneShotMode;

			warningCountInOneShotMode = 0;
            int num2;
			// Samples above the midpoint before the centre give the top mean maxValue.
			for (int i = SignalGenerator.numData / 2 - 100; i > 0; i--)
			{
				num2 = SignalGenerator.ch1SignalToBePlotted[i];
				if (num2 < -temp)
				{
					highSum = highSum + num2;
					warningCountInOneShotMode++;
				}
			}
			double maxValue = -highSum / warningCountInOneShotMode;

            // calulate the fall  time  parameters
            //
            double dif = maxValue - minValue;
			// The 10 % and 90 % thresholds are set as for the rise time.
			double amplitudeDiv10 = dif / 10;
			double high = maxValue - amplitudeDiv10;
			double low = minValue + amplitudeDiv10;
			int highPoint = 0;
			int lowPoint = 0;

			int num3;
			// lowPoint is the first sample from index 100 that drops below the 90 % level.
			for (int i = 100; i < (SignalGenerator.numData - 100); i++)
			{
				num3 = SignalGenerator.ch1SignalToBePlotted[i];
				if (-num3 < high)
				{
					lowPoint = i;
					break;
				}
			}

			// highPoint is the first sample after it below the 10 % level; if none is found it
			// stays 0 and fallCount turns negative.
			for (int i = lowPoint; i < SignalGenerator.numData; i++)
			{
				if (-SignalGenerator.ch1SignalToBePlotted[i] < low)
				{
					highPoint = i;
					break;
				}
			}
			// fallCount runs from the 90 % crossing to the 10 % crossing.
			int fallCount = highPoint - lowPoint;
			// timeLine1 marks the 10 % crossing and timeLine2 the 90 % crossing, as in the rise
			// case.
			ch1Line1VerticalPosition = (int)low;
			ch1Line2VerticalPosition = (int)high;
			timeLine1HorizontalPosition = highPoint;
			timeLine2HorizontalPosition = lowPoint;
            #region to do the auto timing
            // The same timing rules as for the rise time apply.
            count++;
			if (count > howManyCounts)
			{
				if (Oscilloscope.ch1Peak - Oscilloscope.ch1Min < 60 || Oscilloscope.ch1Peak > 230 || Oscilloscope.ch1Min < -230)
				{
					autosetIsNeeded = auto;
				}
				else if (auto && SignalGenerator.ch1Frequency > 1)
				{
					// Here lowPoint, the 90 % crossing, is the one tested for a missed edge.
					if (fallCount < 75 || (lowPoint == 0))
					{
						int limit = 7;
						if (SignalGenerator.ch1Frequency > 1e6)
							limit = 6;
						if (SignalGenerator.ch1Frequency > 3e6)
							limit = 5;
						if (SignalGenerator.ch1Frequency > 1e7)
							limit = 4;
						if (Oscilloscope.timeDivIndex > limit)
						{
							Oscilloscope.timeDivIndex--;
							timingIsChanging = true;
						}
					}
					// A fall longer than 250 samples steps the index up, to at most 20.
					if (fallCount > 250 && lowPoint != 0 && Oscilloscope.timeDivIndex < 20)
					{
						Oscilloscope.timeDivIndex++;
						timingIsChanging = true;
					}
				}
				count = 0;
			}
			#endregion
			// Same time conversion as the rise time.
			CH1FallTime = (10 * fallCount * Oscilloscope.timeDiv) / SignalGenerator.numData;
        }
        /// <summary>
        /// method to update the label for CH1 fall time
        /// </summary>
        private void getCH1FallTimeLabel()
        {
            // 1000000 is treated as the not-available marker for the CH1 fall time.
            if (CH1FallTime == 1000000)
            {
                labelCh1FallTime.Content = "NA";
            }
            else
            {
                labelCh1FallTime.Content = System.String.Format("{0:0.0}", CH1FallTime) + Oscilloscope.timeLabelUnit;
            }
        }
        #endregion
        
        #region CH2 Rise and Fall times

        /// <summary>
        /// method to perform Ch2 rise time measurement
        /// </summary>
        public static void getRiseCh2()
		{
			// Same 10 % to 90 % rise-time method as getRiseCh1, on the CH2 buffer with the CH2 min
			// and peak.
			int okInSmallWindowCount = 0;
			double lowSum = 0;
			double highSum = 0;

			double temp = (Oscilloscope.ch2Min + Oscilloscope.ch2Peak) / 2;

            int count1;
			// The top level comes from after the centre and the base level from before it, with
			// the 200-sample gap.
			for (int i = SignalGenerator.numData / 2 + 100; i < SignalGenerator.numData; i++)
			{
				count1 = SignalGenerator.ch2SignalToBePlotted[i];
				if (count1 < -temp)
				{
					highSum = highSum + count1;
					okInSmallWindowCount++;
				}
			}
			// Not finite when no CH2 sample is above the midpoint after the centre.
			double peakValue = -highSum / okInSmallWindowCount;
			okInSmallWindowCount = 0;

            int num2;
			for (int i = SignalGenerator.numData / 2 - 100; i > 0; i--)
			{
				num2 = SignalGenerator.ch2SignalToBePlotted[i];
				if (num2 > -temp)
				{
					lowSum = lowSum + num2;
					okInSmallWindowCount++;
				}
			}
			double minValue = -lowSum / okInSmallWindowCount;
			//
			// calulate the rise  time  parameters
			//
			double dif = peakValue - minValue;
			// Thresholds 10 % inside each CH2 level.
			double amplitudeDiv10 = dif / 10;
			double high = peakValue - amplitudeDiv10;
			double low = minValue + amplitudeDiv10;
			int highPoint = 0;
			int lowPoint = 0;

			// First 10 % crossing from index 100, then the 90 % crossing after it.
			for (int i = 100; i < SignalGenerator.numData - 100; i++)
			{
				if (-SignalGenerator.ch2SignalToBePlotted[i] > low)
				{
					highPoint = i;
					break;
				}
			}

			for (int i = highPoint; i < SignalGenerator.numData; i++)
			{
				if (-SignalGenerator.ch2SignalToBePlotted[i] > high)
				{
					lowPoint = i;
					break;
				}
			}

			// riseCount is negative when the 90 % crossing is missing.
			int riseCount = lowPoint - highPoint;
			ch2Line1VerticalPosition = (int)low;
			ch2Line2VerticalPosition = (int)high;
			timeLine1HorizontalPosition = highPoint;
			timeLine2HorizontalPosition = lowPoint;

			#region to do the auto timing
			// CH2 timing checks share the same count as every other compute method.
			count++;
			if (count > howManyCounts)
			{
				if (Oscilloscope.ch2Peak - Oscilloscope.ch2Min < 60 || Oscilloscope.ch2Peak > 230 || Oscilloscope.ch2Min < -230)
				{
					autosetIsNeeded = auto;
				}
				else if (auto && SignalGenerator.ch2Frequency > 1)
				{
					// The frequency floor comes from the CH2 frequency here.
					if (riseCount < 75 || highPoint == 0)
					{
						int limit = 7;
						if (SignalGenerator.ch2Frequency > 1e6)
							limit = 6;
						if (SignalGenerator.ch2Frequency > 3e6)
							limit = 5;
						if (SignalGenerator.ch2Frequency > 1e7)
							limit = 4;
						if (Oscilloscope.timeDivIndex > limit)
						{
							Oscilloscope.timeDivIndex--;
							timingIsChanging = true;
						}
					}
					if (riseCount > 250 && highPoint != 0 && Oscilloscope.timeDivIndex < 20)
					{
						Oscilloscope.timeDivIndex++;
						timingIsChanging = true;
					}
				}
				count = 0;
			}
			#endregion
			// CH2 rise time as a share of the ten-division screen.
			CH2RiseTime = (10 * riseCount * Oscilloscope.timeDiv) / SignalGenerator.numData;
		}
        /// <summary>
        /// method to update the label for CH2 rise time
        /// </summary>
        private void getCH2RiseTimeLabel()
        {
            // 1000000 is treated as the not-available marker for the CH2 rise time.
            if (CH2RiseTime == 1000000)
            {
                labelCh2RiseTime.Content = "NA";
                CH2RiseTime = 1000000;
            }
            else
            {
                labelCh2RiseTime.Content = System.String.Format("{0:0.0}", CH2RiseTime) + Oscilloscope.timeLabelUnit;
            }
        }
        /// <summary>
        /// method to perform Ch2 fall time measurement
        /// </summary>
        public static void getFallCh2()
		{
			// Same fall-time method as getFallCh1, on the CH2 buffer.
			int warningCountInOneShotMode = 0;
			double highSum = 0;
			double lowSum = 0;

			double temp = (Oscilloscope.ch2Min + Oscilloscope.ch2Peak) / 2;

            int peakCount;
			// Base level after the centre, from samples below the CH2 midpoint.
			for (int i = SignalGenerator.numData / 2 + 100; i < SignalGenerator.numData; i++)
			{
				peakCount = SignalGenerator.ch2SignalToBePlotted[i];
				if (peakCount > -temp)
				{
					lowSum = lowSum + peakCount;
					warningCountInOneShotMode++;
				}
			}
			// Not finite when no such sample exists.
			double minValue = -lowSum / warningCountInOneShotMode;

			warningCountInOneShotMode = 0;
            int num2;
			// Top level before the centre, from samples above the CH2 midpoint.
			for (int i = SignalGenerator.numData / 2 - 100; i > 0; i--)
			{
				num2 = SignalGenerator.ch2SignalToBePlotted[i];
				if (num2 < -temp)
				{
					highSum = highSum + num2;
					warningCountInOneShotMode++;
				}
			}
			double maxValue = -highSum / warningCountInOneShotMode;
			//
			// calulate the fall  time  parameters
			//
			double dif = maxValue - minValue;
			// Thresholds 10 % inside each CH2 level.
			double amplitudeDiv10 = dif / 10;
			double high = maxValue - amplitudeDiv10;
			double low = minValue + amplitudeDiv10;
			int highPoint = 0;
			int lowPoint = 0;

            int risedelaiCount;
			// The first drop below the 90 % level from index 100 sets lowPoint.
			for (int i = 100; i < (SignalGenerator.numData - 100); i++)
			{
				risedelaiCount = SignalGenerator.ch2SignalToBePlotted[i];
				if (-risedelaiCount < high)
				{
					lowPoint = i;
					break;
				}
			}

			// The first drop below the 10 % level after it sets highPoint.
			for (int i = lowPoint; i < SignalGenerator.numData; i++)
			{
				if (-SignalGenerator.ch2SignalToBePlotted[i] < low)
				{
					highPoint = i;
					break;
				}
			}
			// fallCount is negative when the 10 % crossing is missing.
			int fallCount = highPoint - lowPoint;
			ch2Line1VerticalPosition = (int)low;
			ch2Line2VerticalPosition = (int)high;
			timeLine1HorizontalPosition = highPoint;
			timeLine2HorizontalPosition = lowPoint;
            #region to do the auto timing
            count++;
			if (count > howManyCounts)
			{
				// Autoset limits for CH2: a span under 60 counts or a level beyond ±230.
				if (Oscilloscope.ch2Peak - Oscilloscope.ch2Min < 60 || Oscilloscope.ch2Peak > 230 || Oscilloscope.ch2Min < -230)
				{
					autosetIsNeeded = auto;
				}
				else if (auto && SignalGenerator.ch2Frequency > 1)
				{
					// A short or missed CH2 fall steps the index down to the CH2 frequency floor.
					if (fallCount < 75 || lowPoint == 0)
					{
						int limit = 7;
						if (SignalGenerator.ch2Frequency > 1e6)
							limit = 6;
						if (SignalGenerator.ch2Frequency > 3e6)
							limit = 5;
						if (SignalGenerator.ch2Frequency > 1e7)
							limit = 4;
						if (Oscilloscope.timeDivIndex > limit)
						{
							Oscilloscope.timeDivIndex--;
							timingIsChanging = true;
						}
					}
					if (fallCount > 250 && lowPoint != 0 && Oscilloscope.timeDivIndex < 20)
					{
						Oscilloscope.timeDivIndex++;
						timingIsChanging = true;
					}
				}
				count = 0;
			}
			#endregion
			// CH2 fall time as a share of the ten-division screen.
			CH2FallTime = (10 * fallCount * Oscilloscope.timeDiv) / SignalGenerator.numData;
		}
        /// <summary>
        /// method to update the label for CH2 faal time
        /// </summary>
        private void getCH2FallTimeLabel()
        {
            // 1000000 is treated as the not-available marker for the CH2 fall time.
            if (CH2FallTime == 1000000)
            {
                labelCh2FallTime.Content = "NA";
            }
            else
            {
                labelCh2FallTime.Content = System.String.Format("{0:0.0}", CH2FallTime) + Oscilloscope.timeLabelUnit;
            }
        }

        #endregion

        #region CH1 & CH2 delays
        /// <summary>
        /// method to perform Delay (CH1 rise - CH2 rise) measurement
        /// </summary>
        public static void getRiseDelay()
		{
			// Finds the first rising midpoint crossing on each channel and turns their sample
			// distance into a delay and a phase against the CH1 period.
			double timeDelay = 0;

			// Each channel is tested against its own midpoint, so different amplitudes or offsets
			// do not shift the crossing.
			double temp1 = (Oscilloscope.ch1Min + Oscilloscope.ch1Peak) / 2;
			double temp2 = (Oscilloscope.ch2Min + Oscilloscope.ch2Peak) / 2;

			int lowPointCh1 = 0;
			int lowPointCh2 = 0;
            int i;

			// A crossing needs the sample 10 back below the midpoint and both this sample and the
			// one 10 ahead above it; with no crossing a channel keeps index 0.
			for (i = 10; i < SignalGenerator.numData - 10; i++)
			{
				int m = i - 10;
				if (SignalGenerator.ch1SignalToBePlotted[m] > -temp1 && SignalGenerator.ch1SignalToBePlotted[i] < -temp1 && SignalGenerator.ch1SignalToBePlotted[i + 10] < -temp1)
				{
					lowPointCh1 = i;
					break;
				}
			}

			int n;
			// The same test is applied to CH2.
			for (i = 10; i < SignalGenerator.numData - 10; i++)
			{
				n = i - 10;
				if (SignalGenerator.ch2SignalToBePlotted[n] > -temp2 && SignalGenerator.ch2SignalToBePlotted[i] < -temp2 && SignalGenerator.ch2SignalToBePlotted[i + 10] < -temp2)
				{
					lowPointCh2 = i;
					break;
				}
			}
			// delayCount is CH2's crossing minus CH1's and is positive when CH2 rises later.
			int delayCount = lowPointCh2 - lowPointCh1;
			// Converted to nanoseconds like the widths.
			timeDelay = (delayCount * 10 * Oscilloscope.timeDiv) / SignalGenerator.numData;

			// The CH1 period in nanoseconds is the base for both phases.
			double Periodstime = SignalGenerator.ch1Period * 1e9;

			// A positive delay is used directly: 250 ns against a 1000 ns period gives 90°, and
			// the reverse CH2-to-CH1 figures are 750 ns and 270°.
			if (timeDelay > 0)
			{
				double delay = (timeDelay * 360) / Periodstime;
				CH1RiseTimeToCH2RiseTime = timeDelay;
				CH1RiseTimeToCH2RisePhase = delay;
				double SecondTime = Periodstime - timeDelay;
				CH2RiseTimeToCH1RiseTime = SecondTime;
				CH2RiseTimeToCH1RisePhase = 360 - delay;
			}
			else
			{
				// A zero or negative delay is wrapped into the next period: -250 ns gives a
				// forward delay of 750 ns at 270° and a reverse of 250 ns at 90°, and zero gives a
				// full period at 360° forward and 0 reverse.
				double res = -timeDelay;
				timeDelay = (Periodstime - res);
				double phase = (timeDelay * 360) / Periodstime;
				CH1RiseTimeToCH2RiseTime = timeDelay;
				CH1RiseTimeToCH2RisePhase = phase;
				CH2RiseTimeToCH1RiseTime = res;
				CH2RiseTimeToCH1RisePhase = 360 - phase;
			}

			#region to do the auto timing
			count++;
			// The shared count decides when the time base is checked.
			if (count > howManyCounts)
			{
				// Autoset when either channel passes ±230 counts or spans under 75 counts.
				if (Oscilloscope.ch1Peak > 230 || Oscilloscope.ch1Min < -230 || Oscilloscope.ch2Peak > 230 || Oscilloscope.ch2Min < -230 || Oscilloscope.ch1Peak - Oscilloscope.ch1Min < 75 || Oscilloscope.ch2Peak - Oscilloscope.ch2Min < 75)
				{
					autosetIsNeeded = auto;
				}
				else if (auto && SignalGenerator.ch1Frequency > 1 && SignalGenerator.ch2Frequency > 1)
				{
					// The floor for stepping down comes from the CH1 frequency only: 7, 6 above 1
					// MHz, 5 above 3 MHz, 4 above 10 MHz.
					int limit = 7;
					if (SignalGenerator.ch1Frequency > 1e6)
						limit = 6;
					if (SignalGenerator.ch1Frequency > 3e6)
						limit = 5;
					if (SignalGenerator.ch1Frequency > 1e7)
						limit = 4;

					// A missing crossing on either channel steps timeDivIndex up, to at most 20.
					if (lowPointCh2 == 0 || lowPointCh1 == 0)
					{
						if (Oscilloscope.timeDivIndex < 20)
						{
							Oscilloscope.timeDivIndex++;
							timingIsChanging = true;
						}
					}
					else
					{
						// ratio is the number of CH1 periods on screen.
						double timeDivHelper = 10 * Oscilloscope.timeDiv;
						double periodHelper = SignalGenerator.ch1Period * 1e9;
						double ratio = timeDivHelper / periodHelper;
						// A delay under 100 samples, or more than 2.6 CH1 periods on screen, steps
						// the index down to the floor.
						if (System.Math.Abs(delayCount) < 100 || ratio > 2.6)
						{
							if (Oscilloscope.timeDivIndex > limit)
							{
								Oscilloscope.timeDivIndex--;
								timingIsChanging = true;
							}
						}
					}
				}
				count = 0;
			}
			#endregion
			// Set after the timing block: timeLine1 marks CH2's crossing and timeLine2 CH1's,
			// replacing what other methods left there.
			timeLine1HorizontalPosition = lowPointCh2;
			timeLine2HorizontalPosition = lowPointCh1;
		}
        /// <summary>
        /// method to update labels for Delay (CH1 rise - CH2 rise) and the rise time phases
        /// </summary>
        private void getRiseDelayLabels()
        {
            // Both delays use the ns, us and ms scaling of the width labels, but with one decimal.
            double tempDoubleObj00 = CH1RiseTimeToCH2RiseTime;
            string endOfLabel = "ns";
            if (tempDoubleObj00 > 1000000)
            {
                tempDoubleObj00 = tempDoubleObj00 / 1000000;
                endOfLabel = "ms";
            }
            if (tempDoubleObj00 > 1000)
            {
                tempDoubleObj00 = tempDoubleObj00 / 1000;
                endOfLabel = "us";
            }
            labelCh1RiseToCh2RiseDelay.Content = System.String.Format("{0:0.0}", tempDoubleObj00) + endOfLabel;
            // Phases print with one decimal and a degree sign.
            labelRiseToRisePhase.Content = string.Format("{0:0.0} °", CH1RiseTimeToCH2RisePhase);

            // The reverse delay is scaled the same way.
            tempDoubleObj00 = CH2RiseTimeToCH1RiseTime;
            endOfLabel = "ns";
            if (tempDoubleObj00 > 1000000)
            {
                tempDoubleObj00 = tempDoubleObj00 / 1000000;
                endOfLabel = "ms";
            }
            if (tempDoubleObj00 > 1000)
            {
                tempDoubleObj00 = tempDoubleObj00 / 1000;
                endOfLabel = "us";
            }
            labelCh2RiseToCh1RiseDelay.Content = System.String.Format("{0:0.0}", tempDoubleObj00) + endOfLabel;
            labelRiseToRisePhaseComlement.Content = string.Format("{0:0.0} °", CH2RiseTimeToCH1RisePhase);
        }
        /// <summary>
        /// method to perform Delay (CH2 fall - CH1 fall) measurement
        /// </summary>
        public static void getFallDelay()
		{
			// Same as getRiseDelay but for falling crossings: the sample 10 back is above the
			// midpoint, and this sample and the one 10 ahead are below it.
			double timeDelay = 0;

			double temp1 = (Oscilloscope.ch1Min + Oscilloscope.ch1Peak) / 2;
			double temp2 = (Oscilloscope.ch2Min + Oscilloscope.ch2Peak) / 2;

			int lowPointCh1 = 0;
			int lowPointCh2 = 0;
            int i;

			// A channel with no falling crossing keeps index 0.
			for (i = 10; i < SignalGenerator.numData - 10; i++)
			{
				int m = i - 10;
				// Raw samples are negated levels, so greater than -temp1 means below the midpoint.
				if (SignalGenerator.ch1SignalToBePlotted[m] < -temp1 && SignalGenerator.ch1SignalToBePlotted[i] > -temp1 && SignalGenerator.ch1SignalToBePlotted[i + 10] > -temp1)
				{
					lowPointCh1 = i;
					break;
				}
			}

			int n;
			// The same falling test is applied to CH2.
			for (i = 10; i < SignalGenerator.numData - 10; i++)
			{
				n = i - 10;
				if (SignalGenerator.ch2SignalToBePlotted[n] < -temp2 && SignalGenerator.ch2SignalToBePlotted[i] > -temp2 && SignalGenerator.ch2SignalToBePlotted[i + 10] > -temp2)
				{
					lowPointCh2 = i;
					break;
				}
			}

			// delayCount is CH2's falling crossing minus CH1's, converted to nanoseconds below.
			int delayCount = lowPointCh2 - lowPointCh1;
			timeDelay = (delayCount * 10 * Oscilloscope.timeDiv) / SignalGenerator.numData;

			double Periodstime = SignalGenerator.ch1Period * 1e9;

			// A positive delay and its reverse follow the rise-delay rule: 250 ns of a 1000 ns
			// period gives 90° and 270°.
			if (timeDelay > 0)
			{
				double delay = (timeDelay * 360) / Periodstime;
				CH1FallTimeToCH2FallTime = timeDelay;
				CH1FallTimeToCH2FallPhase = delay;
				double SecondTime = Periodstime - timeDelay;
				CH2FallTimeToCH1FallTime = SecondTime;
				CH2FallTimeToCH1FallPhase = 360 - delay;
			}
			else
			{
				// A zero or negative delay is wrapped into the next period, as in getRiseDelay.
				double res = -timeDelay;
				timeDelay = (Periodstime - res);
				double phase = (timeDelay * 360) / Periodstime;
				CH1FallTimeToCH2FallTime = timeDelay;
				CH1FallTimeToCH2FallPhase = phase;
				CH2FallTimeToCH1FallTime = res;
				CH2FallTimeToCH1FallPhase = 360 - phase;
			}

			#region to do the auto timing
			count++;
			// The timing rules are the same as in getRiseDelay.
			if (count > howManyCounts)
			{
				if (Oscilloscope.ch1Peak > 230 || Oscilloscope.ch1Min < -230 || Oscilloscope.ch2Peak > 230 || Oscilloscope.ch2Min < -230 || Oscilloscope.ch1Peak - Oscilloscope.ch1Min < 75 || Oscilloscope.ch2Peak - Oscilloscope.ch2Min < 75)
				{
					autosetIsNeeded = auto;
				}
				else if (auto && SignalGenerator.ch1Frequency > 1 && SignalGenerator.ch2Frequency > 1)
				{
					int limit = 7;
					if (SignalGenerator.ch1Frequency > 1e6)
						limit = 6;
					if (SignalGenerator.ch1Frequency > 3e6)
						limit = 5;
					if (SignalGenerator.ch1Frequency > 1e7)
						limit = 4;

					// A missing falling crossing steps the index up, to at most 20.
					if (lowPointCh2 == 0 || lowPointCh1 == 0)
					{
						if (Oscilloscope.timeDivIndex < 20)
						{
							Oscilloscope.timeDivIndex++;
							timingIsChanging = true;
						}
					}
					else
					{
						double timeDivHelper = 10 * Oscilloscope.timeDiv;
						double periodHelper = SignalGenerator.ch1Period * 1e9;
						double ratio = timeDivHelper / periodHelper;
						// A short delay or more than 2.6 periods on screen steps it down to the
						// CH1 frequency floor.
						if (System.Math.Abs(delayCount) < 100 || ratio > 2.6)
						{
							if (Oscilloscope.timeDivIndex > limit)
							{
								Oscilloscope.timeDivIndex--;
								timingIsChanging = true;
							}
						}
					}
				}
				count = 0;
			}
			#endregion
			// timeLine1 marks CH2's falling crossing and timeLine2 CH1's.
			timeLine1HorizontalPosition = lowPointCh2;
			timeLine2HorizontalPosition = lowPointCh1;
		}
        /// <summary>
        /// method to update labels for Delay (CH2 fall - CH1 fall) and the fall time phases
        /// </summary>
        private void getFallDelayLabels()
        {
            // Writes the CH2-to-CH1 pair first, then the CH1-to-CH2 pair; the two pairs are
            // independent, so the order has no effect.
            double tempDoubleObj00 = CH2FallTimeToCH1FallTime;
            string endOfLabel = "ns";
            if (tempDoubleObj00 > 1000000)
            {
                tempDoubleObj00 = tempDoubleObj00 / 1000000;
                endOfLabel = "ms";
            }
            if (tempDoubleObj00 > 1000)
            {
                tempDoubleObj00 = tempDoubleObj00 / 1000;
                endOfLabel = "us";
            }
            labelCh2FallToCh1FallDelay.Content = System.String.Format("{0:0.0}", tempDoubleObj00) + endOfLabel;
            labelFallToFallPhaseComlement.Content = string.Format("{0:0.0} °", CH2FallTimeToCH1FallPhase);

            // The CH1-to-CH2 fall delay uses the same scaling.
            tempDoubleObj00 = CH1FallTimeToCH2FallTime;
            endOfLabel = "ns";
            if (tempDoubleObj00 > 1000000)
            {
                tempDoubleObj00 = tempDoubleObj00 / 1000000;
                endOfLabel = "ms";
            }
            if (tempDoubleObj00 > 1000)
            {
                tempDoubleObj00 = tempDoubleObj00 / 1000;
                endOfLabel = "us";
            }
            labelCh1FallToCh2FallDelay.Content = System.String.Format("{0:0.0}", tempDoubleObj00) + endOfLabel;
            labelFallToFallPhase.Content = string.Format("{0:0.0} °", CH1FallTimeToCH2FallPhase);
        }
        #endregion


        #endregion

        #region exit, pause and autoTiming buttons
        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            // Exit resets the static state before closing, so the next window and the static
            // compute methods start with nothing selected.
            reset();
            Oscilloscope.scopeMeasureWindowIsAdded = false;
            this.Close();
        }

        private void buttonStop_Click(object sender, RoutedEventArgs e)
        {
            // Pause only freezes the labels; the button reads Run while paused and Pause
            // otherwise.
            pause = !pause;
            if (pause)
            {
                buttonStop.Background = paint.getOnBrush();
                buttonStop.Content = "Run";
            }
            else
            {
                buttonStop.Background = paint.getBrush();
                buttonStop.Content = "Pause";
            }
        }

        private void buttonAuto_Click(object sender, RoutedEventArgs e)
        {
            // Toggling auto takes effect in autosetIsNeeded at the next selector call and gates
            // the timeDivIndex steps in every compute method.
            auto = !auto;
            if (auto)
            {
                buttonAuto.Background = paint.getOnBrush();
            }
            else
            {
                buttonAuto.Background = paint.getOffBrush();
            }
        }
        #endregion
    }
}
