/*
 * Computes and shows automatic oscilloscope measurements in a WPF window: voltage levels, pulse
 * widths, duty cycle, overshoot, rise and fall times, and channel-to-channel delay for two
 * channels. Public static setters select a measurement. Each one turns on exactly one measurement
 * flag and the channels it needs, and sets the trigger-edge and trigger-channel fields. Each timer
 * refresh calls update, which first runs the static computation for whichever flags are set and
 * stores the results in static fields. Then, unless paused or calibrating, update formats those
 * results, plus each channel's min, peak and frequency, into labels. The computations read sample
 * arrays and levels held by SignalGenerator and Oscilloscope and share one call counter that paces
 * autoset and time-base checks; because this static state outlives the window, closing it runs
 * reset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DorroVex
{
	public partial class scopeMeasurements : Window 
	{
		/// <summary>
		/// Shared by every measurement computation. Each call increments it, and when it passes
		/// howManyCounts the caller runs its autoset or time-base check and sets it back to zero.
		/// reset leaves it as it is.
		/// </summary>
		static int count = 0;
		/// <summary>
		/// Number of computation calls allowed between autoset and time-base checks. With 10, the
		/// check runs on the eleventh call, because the test is count &gt; howManyCounts.
		/// </summary>
		public static int howManyCounts = 10;
		/// <summary>
		/// Auto mode, toggled by buttonAuto. The setters copy it into autosetIsNeeded, and the
		/// computations only step the time base while it is true.
		/// </summary>
		public static bool auto = true;
		/// <summary>
		/// Set true by every measurement setter and set back to false by reset.
		/// </summary>
		public static bool measurementsIsBeingDone = false;
		/// <summary>
		/// Autoset request. The setters and the range checks in the computations set it to the
		/// current value of auto, and reset clears it.
		/// </summary>
		public static bool autosetIsNeeded = false;
		/// <summary>
		/// Edge wanted by the selected measurement: false for the fall-time and fall-delay setters,
		/// true for all the other setters.
		/// </summary>
		public static bool risingTrigger = true ;
		/// <summary>
		/// Channel to trigger on, 1 or 2 as set by the setters. Both CH1-to-CH2 delay setters use
		/// 1.
		/// </summary>
		public static int triggeringIndex = 1;
		/// <summary>
		/// Set true when a computation steps Oscilloscope.timeDivIndex while
		/// InitializeTheInstrument.dll is false, in place of sending the new time per division to
		/// Scope itself.
		/// </summary>
		public static bool timingIsChanging = false;
		/// <summary>
		/// Measurement selection flags, together with the rise, fall and delay flags below. Each
		/// setter turns one on and all the others off, so through the setters at most one is true.
		/// getMeasurements and fillLabels test each flag in turn.
		/// </summary>
		public static bool ch1VoltageMeasurements = false;
		public static bool ch2VoltageMeasurements = false;
		/// <summary>
		/// Cursor positions written by the computations. The vertical ones are levels in sample
		/// counts with the sign of the stored samples undone; the horizontal ones are sample
		/// indices into the record.
		/// </summary>
		public static int ch1Line1VerticalPosition = 0;
		public static int ch1Line2VerticalPosition = 0;
		public static int ch2Line1VerticalPosition = 0;
		public static int ch2Line2VerticalPosition = 0;
		public static int timeLine1HorizontalPosition = 0;
		public static int timeLine2HorizontalPosition = 0;
		public static bool Ch1RiseTimeMeasurement = false;
		public static bool Ch1FallTimeMeasurement = false;
		public static bool Ch2RiseTimeMeasurement = false;
		public static bool Ch2FallTimeMeasurement = false;
		public static bool ch1Ch2RiseDelayMeasurement = false;
		public static bool ch1Ch2FallDelayMeasurement = false;
		/// <summary>
		/// Toggled by the Pause/Run button. While true, fillLabels leaves every label unchanged,
		/// but the computations still run on every refresh.
		/// </summary>
		private Boolean pause = false;
		/// <summary>
		/// Results of the computations. Times are in ns, levels in volts (amps with a current
		/// probe), and duty and shoot values in percent. 1000 marks a clipped level and 200 a
		/// percentage with no result; the label methods show these as Clip and NA.
		/// </summary>
		public static double CH1HighTime = 0;
		public static double CH1LowTime = 0;
		public static double CH1VTop = 0;
		public static double CH1VBottom = 0;
		public static double CH1Amplitude = 0;
		public static double CH1Average = 0;
		public static double CH1Rms = 0;
		public static double CH1PositiveDutyCycle = 0;
		public static double CH1NegativeDutyCycle = 0;
		public static double CH1PositiveOvershoot = 0;
		public static double CH1PositiveUndershoot = 0;
		public static double CH1NegativeOvershoot = 0;
		public static double CH1NegativeUndershoot = 0;
		public static double CH1Preshoot = 0;
		public static double CH1RiseTime = 0;
		public static double CH1FallTime = 0;
		/// <summary>
		/// Delay and phase from the CH1 edge to the CH2 edge. The matching CH2 fields hold the
		/// complement, so the two delays add up to one ch1 period and the two phases to 360
		/// degrees.
		/// </summary>
		public static double CH1RiseTimeToCH2RiseTime = 0;
		public static double CH1RiseTimeToCH2RisePhase = 0;
		public static double CH1FallTimeToCH2FallTime = 0;
		public static double CH1FallTimeToCH2FallPhase = 0;
		public static double CH2HighTime = 0;
		public static double CH2LowTime = 0;
		public static double CH2VTop = 0;
		public static double CH2VBottom = 0;
		public static double CH2Amplitude = 0;
		public static double CH2Average = 0;
		public static double CH2Rms = 0;
		public static double CH2PositiveDutyCycle = 0;
		public static double CH2NegativeDutyCycle = 0;
		public static double CH2PositiveOvershoot = 0;
		public static double CH2PositiveUndershoot = 0;
		public static double CH2NegativeOvershoot = 0;
		public static double CH2NegativeUndershoot = 0;
		public static double CH2Preshoot = 0;
		public static double CH2RiseTime = 0;
		public static double CH2FallTime = 0;
		public static double CH2RiseTimeToCH1RiseTime = 0;
		public static double CH2RiseTimeToCH1RisePhase = 0;
		public static double CH2FallTimeToCH1FallTime = 0;
		public static double CH2FallTimeToCH1FallPhase = 0;
		/// <summary>
		/// Records that the channel's min, peak, frequency and period labels have been blanked, so
		/// fillLabels clears them once per switch-off rather than on every refresh. It is set back
		/// to false while the channel is on.
		/// </summary>
		private Boolean ch1IsOffIsDone = false;
		private Boolean ch2IsOffIsDone = false;

		public scopeMeasurements()
		{
			InitializeComponent();
			// With TDR available, the CH2 panel and the CH1-to-CH2 title and panel are taken out
			// of the layout.
			if (Menu.TDRIsAvailable)
			{
				mainGrid.Children.Remove(stackPanelCH2);
				stackPanelCH1ToCH2.Children.Remove(Ch1Ch2Title);
				stackPanelCH1ToCH2.Children.Remove(stackPanelCH1CH2);
			}
			// The starting colours match the starting state: Pause not engaged and auto on, the
			// same look reset restores.
			this.buttonStop.Background = paint.getBrush();
			this.buttonAuto.Background = paint.getOnBrush();
			this.buttonExit.Background = paint.getOnBrush();

			this.ButtonCh1VtopTitle.Background = paint.getUtilityBrush(); 
			this.ButtonCh1VbottomTitle.Background = paint.getUtilityBrush();
			this.ButtonCh1AmplitudeTitle.Background = paint.getUtilityBrush();
			this.ButtonCh1VavgTitle.Background = paint.getUtilityBrush();
			this.ButtonCh1VrmsTitle.Background = paint.getUtilityBrush();
			this.ButtonCh1HighWidthTitle.Background = paint.getUtilityBrush();
			this.ButtonCh1LowWidthTitle.Background = paint.getUtilityBrush();
			this.ButtonCh1DutyPositiveTitle.Background = paint.getUtilityBrush();
			this.ButtonCh1DutyNegativeTitle.Background = paint.getUtilityBrush();
			this.ButtonCh1PosOvershootTitle.Background = paint.getUtilityBrush();
			this.ButtonCh1PosUndershootTitle.Background = paint.getUtilityBrush();
			this.ButtonCh1NegOvershootTitle.Background = paint.getUtilityBrush();
			this.ButtonCh1NegUndershootTitle.Background = paint.getUtilityBrush();
			this.ButtonCh1PreshootTitle.Background = paint.getUtilityBrush();
			this.ButtonCh1RiseTimeTitle.Background = paint.getUtilityBrush();
			this.ButtonCh1FallTimeTitle.Background = paint.getUtilityBrush();

			this.ButtonCh2VtopTitle.Background = paint.getUtilityBrush(); 
			this.ButtonCh2VbottomTitle.Background = paint.getUtilityBrush();
			this.ButtonCh2AmplitudeTitle.Background = paint.getUtilityBrush();
			this.ButtonCh2VavgTitle.Background = paint.getUtilityBrush();
			this.ButtonCh2VrmsTitle.Background = paint.getUtilityBrush();
			this.ButtonCh2HighWidthTitle.Background = paint.getUtilityBrush();
			this.ButtonCh2LowWidthTitle.Background = paint.getUtilityBrush();
			this.ButtonCh2DutyPositiveTitle.Background = paint.getUtilityBrush();
			this.ButtonCh2DutyNegativeTitle.Background = paint.getUtilityBrush();
			this.ButtonCh2PosOvershootTitle.Background = paint.getUtilityBrush();
			this.ButtonCh2PosUndershootTitle.Background = paint.getUtilityBrush();
			this.ButtonCh2NegOvershootTitle.Background = paint.getUtilityBrush();
			this.ButtonCh2NegUndershootTitle.Background = paint.getUtilityBrush();
			this.ButtonCh2PreshootTitle.Background = paint.getUtilityBrush();
			this.ButtonCh2RiseTimeTitle.Background = paint.getUtilityBrush();
			this.ButtonCh2FallTimeTitle.Background = paint.getUtilityBrush();

			this.ButtonCh1RiseToCh2RiseDelayTitle.Background = paint.getUtilityBrush();
			this.ButtonRiseToRisePhaseTitle.Background = paint.getUtilityBrush();
			this.ButtonCh1FallToCh2FallDelayTitle.Background = paint.getUtilityBrush();
			this.ButtonFallToFallPhaseTitle.Background = paint.getUtilityBrush();

			this.ButtonCh2RiseToCh1RiseDelayTitle1.Background = paint.getUtilityBrush();
			this.ButtonRiseToRisePhaseTitleComplement.Background = paint.getUtilityBrush();
			this.ButtonCh2FallToCh1FallDelayTitle1.Background = paint.getUtilityBrush();
			this.ButtonFallToFallPhaseTitleComplement.Background = paint.getUtilityBrush();

			this.borderTitleBar.Background = Menu.titleBackgroundBrush;

			// Every timer refresh drives update. The removal below works because delegates built
			// from the same instance method on the same target compare equal.
			timer.refresh += new EventHandler(update);

			// Remove the event handler from the timer once the window is closed
			this.Loaded += (object sender, RoutedEventArgs e) =>
			{
				// For a Window, GetWindow returns the window itself; the null check covers a host
				// that is not a window.
				Window window = Window.GetWindow(this);

				if (window != null)
				{
					window.Closed += (object sender2, EventArgs e2) =>
						{
							timer.refresh -= new EventHandler(update);
						};
				}
			};
		}

		/// <summary>
		/// Puts the shared static state back to its starting values and the Pause and Auto buttons
		/// back to their starting look, so a later window opens with auto on, no measurement
		/// selected and CH1 rising-edge settings. Result fields, count and howManyCounts are not
		/// touched.
		/// </summary>
		void reset()
		{
			auto = true;
			pause=false;
			this.buttonStop.Content = "Pause";
			this.buttonStop.Background = paint.getBrush();
			this.buttonAuto.Background = paint.getOnBrush();

			ch1IsOffIsDone = false;
			ch2IsOffIsDone = false;
			
			measurementsIsBeingDone = false;
			autosetIsNeeded = false;
			risingTrigger = true ;
			triggeringIndex = 1;
			timingIsChanging = false;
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
		/// Computing comes before labelling because the label methods only format the static
		/// results the computation has just stored.
		/// </summary>
		void update(object sender, EventArgs e)
		{
			prformOperation();
			fillLabels();
		}

		
		/// <summary>
		/// Static, so other code can run the selected computations without a window instance. It
		/// only forwards to getMeasurements.
		/// </summary>
		public static void prformOperation()
		{	
			getMeasurements();
		}

		/// <summary>
		/// Runs the computation for each set flag in a fixed order. With the setters keeping one
		/// flag on, one computation runs per refresh, and each run bumps the shared count.
		/// </summary>
		static void getMeasurements()
		{
			if(ch1VoltageMeasurements == true)
			{
				getVCh1();
			}

			if(ch2VoltageMeasurements == true)
			{
				getVCh2();
			}
			
			if(Ch1RiseTimeMeasurement == true)
			{
				getRiseCh1();
			}
			
			if(Ch1FallTimeMeasurement == true)
			{
				getFallCh1();
			}
			
			if(Ch2RiseTimeMeasurement == true)
			{
				getRiseCh2();
			}
			
			if(Ch2FallTimeMeasurement == true)
			{
				getFallCh2();
			}
			
			if(ch1Ch2RiseDelayMeasurement == true)
			{
				getRiseDelay();
			}
			
			if(ch1Ch2FallDelayMeasurement == true)
			{
				getFallDelay();
			}
		}
	
		/// <summary>
		/// Formats the stored results of the selected measurement, then refreshes each channel's
		/// min, peak, peak-to-peak, frequency and period. Nothing changes while
		/// SignalGenerator.calibrationIsBeingDone or pause is true.
		/// </summary>
		private void fillLabels()
		{
			if(!SignalGenerator.calibrationIsBeingDone  && !pause)
			{
				if(ch1VoltageMeasurements == true)
				{
					getCh1VoltageLabels();
				}
				
				if(ch2VoltageMeasurements == true)
				{
					getCh2VoltageLabels();
				}
				
				if(Ch1RiseTimeMeasurement == true)
				{
					getCH1RiseTimeLabel();
				}
				
				if(Ch1FallTimeMeasurement == true)
				{
					getCH1FallTimeLabel();
				}
				
				if(Ch2RiseTimeMeasurement == true)
				{
					getCH2RiseTimeLabel();
				}
				
				if(Ch2FallTimeMeasurement == true)
				{
					getCH2FallTimeLabel();
				}

				if(ch1Ch2RiseDelayMeasurement == true)
				{
					getRiseDelayLabels();
				}
				
				if(ch1Ch2FallDelayMeasurement == true)
				{
					getFallDelayLabels();
				}

// get and fill up the labels for the CH1 channel.				
				if(Oscilloscope.ch1On)
				{
					Double minF;
					Double maxF;
					
					// Turns the channel's on-screen DC position into sample-count units. The
					// position is scaled by numData over the screen height, subtracted from
					// halfNumData, and the sign is flipped; a DC position at half the screen
					// height therefore gives an offset of 0. Subtracting this offset and scaling
					// by ch1RangeInVolts/numData gives volts.
					Double offset = -(OscilloscopeMouse.ch1DCPosition  * (SignalGenerator.numData/(double)Oscilloscope.scopeScreenHeight)
					  - SignalGenerator.halfNumData);

					minF = (Oscilloscope.ch1Min - offset) * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData;
					maxF = (Oscilloscope.ch1Peak - offset) * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData;
				
					string unitLabel = "V";
		
					if(Oscilloscope.ch1VoltageProbe == false)
					{
						unitLabel = "A";
					}

					Double minmax = Math.Abs(maxF - minF);

					// A count beyond ±253 is treated as clipped and shown as Clip instead of a
					// value.
					if(Oscilloscope.ch1Min > 253 || Oscilloscope.ch1Min < -253)
					{
						labelCh1Min.Content = "Clip";
					}
					else
					{
						// At 1 V or more, two decimals are shown. Below that, whole milli-units
						// are shown, so 0.0456 becomes 46mV, or 46mA with a current probe.
						if(Math.Abs(minF) >= 1)
						{
							labelCh1Min.Content = String.Format("{0:0.00}",minF) + unitLabel;
						}
						else
						{
							labelCh1Min.Content = String.Format("{0:0}",minF * 1000) + "m" + unitLabel;
						}
					
						labelCh1Min.Foreground = Brushes.Lime;
					}

					if(Oscilloscope.ch1Peak > 253 || Oscilloscope.ch1Peak < -253)
					{
						labelCh1Peak.Content = "Clip";
					}
					else if(Math.Abs(maxF) >= 1)
					{
						labelCh1Peak.Content = String.Format("{0:0.00}",maxF) + unitLabel;
					}
					else
					{
						labelCh1Peak.Content = String.Format("{0:0}",maxF * 1000) + "m" + unitLabel;
					}
						
					// Peak-to-peak shows Clip in red when the min is below -253 or the peak above
					// 253. Otherwise it shows the magnitude of peak minus min, in green.
					if(Oscilloscope.ch1Min < -253 || Oscilloscope.ch1Peak > 253)
					{
						labelCh1PeakToPeak.Content = "Clip";
						labelCh1PeakToPeak.Foreground = Brushes.Red;
					}
					else 
					{
						if(minmax >= 1)
						{
							labelCh1PeakToPeak.Content = String.Format("{0:0.00}",minmax) + unitLabel + "p-p";
						}
						else
						{
							labelCh1PeakToPeak.Content = String.Format("{0:0}",minmax * 1000) + "m" + unitLabel + "p-p";
						} 
						labelCh1PeakToPeak.Foreground = Brushes.Lime;
					}

					// Frequency shown for CH1. It starts from ch1Frequency. If CH1 is the
					// reference and refFrequency is above 1, refFrequency is used. If CH2 is the
					// reference and its frequency was found, CH1 is scaled by the same ratio: ch1
					// 2000, ch2 1000 and reference 1010 give 2020 Hz.
					Double freqLocal = SignalGenerator.ch1Frequency;
			
					if(Oscilloscope.ch1IsUsedAsTheRefFreq && Oscilloscope.refFrequency > 1 )
					{
						freqLocal = Oscilloscope.refFrequency;	
					}
			
					if(Oscilloscope.ch2IsUsedAsTheRefFreq && SignalGenerator.ch2CanNotFindFrequency == false && Oscilloscope.refFrequency > 1 )
					{
						freqLocal = SignalGenerator.ch1Frequency * Oscilloscope.refFrequency/ SignalGenerator.ch2Frequency;
					}

					string frequencyUnit = "Hz";
					string periodUnit = "s";
					// A first period in seconds. Every branch below overwrites it, with NA when no
					// frequency was found, or with a scaled unit otherwise.
					labelCh1Period.Content = String.Format("{0:0.0}",1/freqLocal) + periodUnit;
			
					if(SignalGenerator.ch1CanNotFindFrequency)
					{
						labelCh1Freq.Content = "NA";
						labelCh1Period.Content = "NA";
					}
					else
					{
						// Period units: ms between 1 Hz and 1 kHz, us below 1 MHz, ns above. The
						// us branch also takes 1 Hz and below. For 2500 Hz, 1000000/2500 gives
						// 400.00us, and the frequency label shows 2.50KHz.
						if(freqLocal < 1000 && freqLocal > 1)
						{
							periodUnit = "ms";
							labelCh1Period.Content = String.Format("{0:0.00}",1000/freqLocal) + periodUnit;
						}
						else if(freqLocal < 1000000)
						{
							periodUnit = "us";
							labelCh1Period.Content = String.Format("{0:0.00}",1000000/freqLocal) + periodUnit;
						}
						else
						{
							periodUnit = "ns";
							labelCh1Period.Content = String.Format("{0:0.00}",1000000000/freqLocal) + periodUnit;
						}
					
						if(freqLocal > (1000000))
						{
							frequencyUnit = "MHz";
							labelCh1Freq.Content = String.Format("{0:0.00}",freqLocal/(1000000)) + frequencyUnit;
						}
						else if(freqLocal > (1000))
						{
							frequencyUnit = "KHz";
							labelCh1Freq.Content = String.Format("{0:0.00}",freqLocal/(1000)) + frequencyUnit;
						}
						else
						{
							labelCh1Freq.Content = String.Format("{0:0.00}",freqLocal) + frequencyUnit;
						}
					}
					// Channel is on, so the next switch-off must clear the labels again.
					ch1IsOffIsDone = false;
				}
				else if(!ch1IsOffIsDone)
				{
					labelCh1Freq.Content = "";
					labelCh1Period.Content = "";
					labelCh1Peak.Content = "";
					labelCh1Min.Content = "";
					labelCh1PeakToPeak.Content = "";
		
					ch1IsOffIsDone = true;
				}
// get and fill up the labels for the CH2 channel.
				if(Oscilloscope.ch2On)
				{
					Double minF;
					Double maxF;
					
					// Same DC-position conversion as for CH1, using the CH2 position, counts and
					// range.
					Double offset = -(OscilloscopeMouse.ch2DCPosition  * (SignalGenerator.numData/(double)Oscilloscope.scopeScreenHeight)
					  - SignalGenerator.halfNumData);

					minF = (Oscilloscope.ch2Min - offset) * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData;
					maxF = (Oscilloscope.ch2Peak - offset) * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData;
				
					string unitLabel = "V";
		
					if(Oscilloscope.ch2VoltageProbe == false)
					{
						unitLabel = "A";
					}

					Double minmax = Math.Abs(maxF - minF);

					// Clip thresholds and number formats match the CH1 block.
					if(Oscilloscope.ch2Min > 253 || Oscilloscope.ch2Min < -253)
					{
						labelCh2Min.Content = "Clip";
					}
					else 
					{
						if(Math.Abs(minF) >= 1)
						{
							labelCh2Min.Content = String.Format("{0:0.00}",minF) + unitLabel;
						}
						else
						{
							labelCh2Min.Content = String.Format("{0:0}",minF * 1000) + "m" + unitLabel;
						}
					
						labelCh2Min.Foreground = Brushes.Lime;
					}

					if(Oscilloscope.ch2Peak > 253 || Oscilloscope.ch2Peak < -253)
					{
						labelCh2Peak.Content = "Clip";
					}
					else if(Math.Abs(maxF) >= 1)
					{
						labelCh2Peak.Content = String.Format("{0:0.00}",maxF) + unitLabel;
					}
					else
					{
						labelCh2Peak.Content = String.Format("{0:0}",maxF * 1000) + "m" + unitLabel;
					}
				
						
					if(Oscilloscope.ch2Min < -253 || Oscilloscope.ch2Peak > 253)
					{
						labelCh2PeakToPeak.Content = "Clip";
						labelCh2PeakToPeak.Foreground = Brushes.Red;
					}
					else 
					{
						if(minmax >= 1)
						{
							labelCh2PeakToPeak.Content = String.Format("{0:0.00}",minmax) + unitLabel + "p-p";
						}
						else
						{
							labelCh2PeakToPeak.Content = String.Format("{0:0}",minmax * 1000) + "m" + unitLabel + "p-p";
						} 
						labelCh2PeakToPeak.Foreground = Brushes.Lime;
					}

					// CH2 frequency, chosen the mirror way. refFrequency is used when CH2 is the
					// reference; when CH1 is the reference and its frequency was found,
					// ch2Frequency is scaled by refFrequency over ch1Frequency.
					Double freqLocal = SignalGenerator.ch2Frequency;
			
					if(Oscilloscope.ch2IsUsedAsTheRefFreq && Oscilloscope.refFrequency > 1 )
					{
						freqLocal = Oscilloscope.refFrequency;	
					}
			
					if(Oscilloscope.ch1IsUsedAsTheRefFreq && SignalGenerator.ch1CanNotFindFrequency == false && Oscilloscope.refFrequency > 1 )
					{
						freqLocal = SignalGenerator.ch2Frequency * Oscilloscope.refFrequency/ SignalGenerator.ch1Frequency;
					}

					string frequencyUnit = "Hz";
					string periodUnit = "s";
					labelCh2Period.Content = String.Format("{0:0.0}",1/freqLocal) + periodUnit;
			
					if(SignalGenerator.ch2CanNotFindFrequency)
					{
						labelCh2Freq.Content = "NA";
						labelCh2Period.Content = "NA";
					}
					else
					{
						// Same unit selection as for CH1.
						if(freqLocal < 1000 && freqLocal > 1)
						{
							periodUnit = "ms";
							labelCh2Period.Content = String.Format("{0:0.00}",1000/freqLocal) + periodUnit;
						}
						else if(freqLocal < 1000000)
						{
							periodUnit = "us";
							labelCh2Period.Content = String.Format("{0:0.00}",1000000/freqLocal) + periodUnit;
						}
						else
						{
							periodUnit = "ns";
							labelCh2Period.Content = String.Format("{0:0.00}",1000000000/freqLocal) + periodUnit;
						}
					
						if(freqLocal > (1000000))
						{
							frequencyUnit = "MHz";
							labelCh2Freq.Content = String.Format("{0:0.00}",freqLocal/(1000000)) + frequencyUnit;
						}
						else if(freqLocal > (1000))
						{
							frequencyUnit = "KHz";
							labelCh2Freq.Content = String.Format("{0:0.00}",freqLocal/(1000)) + frequencyUnit;
						}
						else
						{
							labelCh2Freq.Content = String.Format("{0:0.00}",freqLocal) + frequencyUnit;
						}
					}

					// Re-arms the one-time clearing for the next CH2 switch-off.
					ch2IsOffIsDone = false;	
				}
				else if(!ch2IsOffIsDone)
				{
					labelCh2Freq.Content = "";
					labelCh2Period.Content = "";
					labelCh2Peak.Content = "";
					labelCh2Min.Content = "";
					labelCh2PeakToPeak.Content = "";
					ch2IsOffIsDone = true;					
				}
			}
		}
			
		~scopeMeasurements()
		{
			GC.Collect();
		}
			
		private void buttonMinimize_Click(object sender, RoutedEventArgs e)
		{
			this.WindowState = WindowState.Minimized;
		}

		/// <summary>
		/// Clears Oscilloscope.scopeMeasureWindowIsAdded before closing, so the owner sees the
		/// window as gone.
		/// </summary>
		private void buttonXout_Click(object sender, RoutedEventArgs e)
		{
			Oscilloscope.scopeMeasureWindowIsAdded = false;
			this.Close();
		}
		
		/// <summary>
		/// DragMove needs the left button held, hence the check before moving the window by its
		/// custom title bar.
		/// </summary>
		private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				this.DragMove();
			}
		}
			
		/// <summary>
		/// Restores the static state, because it is shared with the static setters and with any
		/// later instance, and clears the window-open flag.
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			reset();
			Oscilloscope.scopeMeasureWindowIsAdded = false;
			this.Close();
		}
			
		private void ButtonCh1VtopTitle_Click(object sender, RoutedEventArgs e)
		{
			getCH1Vtop();
		}

		/// <summary>
		/// Selects CH1 voltage measurements. It turns CH1 on, sets rising-edge settings for channel
		/// 1, requests an autoset when auto is on, and clears every other measurement flag.
		/// </summary>
		public static void getCH1Vtop()
		{
			Oscilloscope.ch1On = true;
			measurementsIsBeingDone = true;

			risingTrigger = true ;
			triggeringIndex = 1;
			autosetIsNeeded = auto;
	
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
		/// Same as getCH1Vtop for CH2, with triggeringIndex 2.
		/// </summary>
		public static void getCH2Vtop()
		{
			Oscilloscope.ch2On = true;
			measurementsIsBeingDone = true;

			risingTrigger = true ;
			triggeringIndex = 2;
			autosetIsNeeded = auto;
	
			ch1Ch2RiseDelayMeasurement = false;
			ch1Ch2FallDelayMeasurement = false;
			ch1VoltageMeasurements = false;
			Ch1RiseTimeMeasurement = false;
			Ch1FallTimeMeasurement = false;
			ch2VoltageMeasurements = true ;
			Ch2RiseTimeMeasurement = false;
			Ch2FallTimeMeasurement = false;
		}
			
		private void ButtonCh1RiseTimeTitle_Click(object sender, RoutedEventArgs e)
		{
			getCH1RiseTime();
		}

		/// <summary>
		/// Selects CH1 rise time, with rising-edge settings on channel 1.
		/// </summary>
		public static void getCH1RiseTime()
		{
			Oscilloscope.ch1On = true;
			measurementsIsBeingDone = true;

			risingTrigger = true ;
			triggeringIndex = 1;
			autosetIsNeeded = auto;
	
			ch1VoltageMeasurements = false;
			Ch1FallTimeMeasurement = false;
			Ch1RiseTimeMeasurement = true ;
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
		/// Selects CH1 fall time, with falling-edge settings. This matches getFallCh1, which takes
		/// the high level from before the middle of the record and the low level from after it.
		/// </summary>
		public static void getCH1FallTime()
		{
			Oscilloscope.ch1On = true;
			measurementsIsBeingDone = true;

			risingTrigger = false ;
			triggeringIndex = 1;
			autosetIsNeeded = auto;

			ch1VoltageMeasurements = false;
			Ch1RiseTimeMeasurement = false;
			Ch1FallTimeMeasurement = true ;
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
		/// Selects CH2 rise time, with rising-edge settings on channel 2.
		/// </summary>
		public static void getCH2RiseTime()
		{
			Oscilloscope.ch2On = true;
			measurementsIsBeingDone = true;

			risingTrigger = true ;	
			triggeringIndex = 2;
			autosetIsNeeded = auto;
	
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
		/// Selects CH2 fall time, with falling-edge settings on channel 2.
		/// </summary>
		public static void getCH2FallTime()
		{
			Oscilloscope.ch2On = true;
			measurementsIsBeingDone = true;

			risingTrigger = false ;
			triggeringIndex = 2;
			autosetIsNeeded = auto;
	
			ch1VoltageMeasurements = false;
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
		/// Selects the CH1-to-CH2 rising delay. Both channels are turned on and the settings stay
		/// on CH1's rising edge, and getRiseDelay measures CH2's edge against CH1's.
		/// </summary>
		public static void getCH1RiseTimeToCH2RiseTime()
		{
			measurementsIsBeingDone = true;
			
			Oscilloscope.ch1On = true;
			Oscilloscope.ch2On = true;
			risingTrigger = true ;
			triggeringIndex = 1;
			autosetIsNeeded = auto;

	
			ch1VoltageMeasurements = false;
			Ch1RiseTimeMeasurement = false;
			Ch1FallTimeMeasurement = false;
			ch1Ch2RiseDelayMeasurement = true ;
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
		/// Falling-edge counterpart of getCH1RiseTimeToCH2RiseTime, still keyed to channel 1.
		/// </summary>
		public static void getCH1FallTimeToCH2FallTime()
		{
			measurementsIsBeingDone = true;
			
			Oscilloscope.ch1On = true;
			Oscilloscope.ch2On = true;
			risingTrigger = false ;
			triggeringIndex = 1;
			autosetIsNeeded = auto;

	
			ch1VoltageMeasurements = false;
			Ch1RiseTimeMeasurement = false;
			Ch1FallTimeMeasurement = false;
			ch1Ch2RiseDelayMeasurement = false;
			ch1Ch2FallDelayMeasurement = true ;
			ch2VoltageMeasurements = false;
			Ch2RiseTimeMeasurement = false;
			Ch2FallTimeMeasurement = false;
		}

		/// <summary>
		/// Measures CH1 levels and timing from ch1SignalToBePlotted. Stored samples are the
		/// negatives of the levels that ch1Min and ch1Peak describe, so each comparison negates one
		/// side. Steps: mean and raw RMS; top and bottom levels; edges, widths and duty; volt
		/// conversion; overshoot windows; then sentinels and the time-base check.
		/// </summary>
		public static void getVCh1()
		{
			int prevIndex=0;
			double avg2=0;
			double midPointbetweenMaxAndMinCH1 = (Oscilloscope.ch1Min + Oscilloscope.ch1Peak)/2.0;
			int numLow = 0;
			double avgLow = 0;
			double avgHigh = 0;
			double avgLow2 = 0;
			double rms = 0;
			double average = 0;
			int CH1_IndexOfHighVoltage=0;
			int CH1_IndexOfLowVoltage=0;
			int j=0;

			for(j=0; j<SignalGenerator.numData; j++)
			{
				average += SignalGenerator.ch1SignalToBePlotted[j];
			}
			// The mean level with its sign restored, still in counts.
			average = -average/SignalGenerator.numData;

			for(j=0; j<SignalGenerator.numData; j++)
			{
				rms += Math.Pow(SignalGenerator.ch1SignalToBePlotted[j],2);
			}

			// This is the root mean square of the raw counts, including any offset. The offset is
			// taken out later, once it is known, from the mean square.
			rms = Math.Sqrt(rms/SignalGenerator.numData);

			// Samples above the midpoint (stored value below minus the midpoint) are summed into
			// avgLow and counted in numLow; the rest go to avgHigh. avgLow2 ends as the top level
			// and avg2 as the bottom level. Counts 100, 100, 0, 0 with midpoint 50 give 100 and 0.
			// If no sample lies above the midpoint, avgLow2 is 0/0, that is NaN.
			for(j=0; j<SignalGenerator.numData; j++)
			{		
				if(SignalGenerator.ch1SignalToBePlotted[j] < -midPointbetweenMaxAndMinCH1)
				{
					avgLow = avgLow + SignalGenerator.ch1SignalToBePlotted[j];
					numLow++;
				}
				else
				{
					avgHigh = avgHigh + SignalGenerator.ch1SignalToBePlotted[j];				
				}
			}
			avgLow2 = -avgLow/numLow;
			// numLow is reused for the number of samples at or below the midpoint.
			numLow = SignalGenerator.numData-numLow;
			avg2  	= -avgHigh/numLow;

			// First rising edge. The level 10 samples back is below the midpoint, the current
			// level is above it, and the level 10 samples ahead is higher than the one 10 back.
			// The search stays 10 samples inside each end so these reads stay in range, and the
			// index stays 0 when no edge is found.
			for(j=10; j<SignalGenerator.numData-10; j++)		
			{
				prevIndex=j-10;
				if((-SignalGenerator.ch1SignalToBePlotted[prevIndex] < midPointbetweenMaxAndMinCH1) &&
				   (-SignalGenerator.ch1SignalToBePlotted[j] > midPointbetweenMaxAndMinCH1) &&
				   (-SignalGenerator.ch1SignalToBePlotted[j+10] > -SignalGenerator.ch1SignalToBePlotted[prevIndex]))
				{
					CH1_IndexOfHighVoltage = j;	
					break;	
				}
			}

			// First falling edge after that rising edge, using the mirrored test. When no rising
			// edge was found, the start is 0, prevIndex is -10 and the loop stops at once, leaving
			// this index at 0.
			for(int ii=CH1_IndexOfHighVoltage; ii<SignalGenerator.numData-10; ii++)
			{
				prevIndex=ii-10;
				if(prevIndex < 0) break;
				if((-SignalGenerator.ch1SignalToBePlotted[prevIndex] > midPointbetweenMaxAndMinCH1) &&
				   (-SignalGenerator.ch1SignalToBePlotted[ii] < midPointbetweenMaxAndMinCH1) &&
				   (-SignalGenerator.ch1SignalToBePlotted[ii+10] < -SignalGenerator.ch1SignalToBePlotted[prevIndex]))
				{
					CH1_IndexOfLowVoltage = ii;	
					break;	
				}
			}

			// Samples from the rising edge to the falling edge. Widths convert as 10 divisions
			// times timeDiv over numData samples; if numData were 1000 and timeDiv 100, 50 samples
			// would give 10*50*100/1000 = 50.
			int highTime = CH1_IndexOfLowVoltage - CH1_IndexOfHighVoltage;

			// in ns.
			double CH1_HighTime = 10*highTime*Oscilloscope.timeDiv/SignalGenerator.numData;
			CH1HighTime = CH1_HighTime;

			// Next rising edge after the falling edge. CH1_IndexOfHighVoltage moves to this second
			// edge, which the overshoot search and the time cursor use. If none is found, the
			// first edge stays and lowTime comes out negative.
			for(j=CH1_IndexOfLowVoltage; j<SignalGenerator.numData-10; j++)		
			{
				prevIndex=j-10;
				if(prevIndex < 0) break;
				if((-SignalGenerator.ch1SignalToBePlotted[prevIndex] < midPointbetweenMaxAndMinCH1) &&
				   (-SignalGenerator.ch1SignalToBePlotted[j] > midPointbetweenMaxAndMinCH1) &&
				   (-SignalGenerator.ch1SignalToBePlotted[j+10] > -SignalGenerator.ch1SignalToBePlotted[prevIndex]))
				{
					CH1_IndexOfHighVoltage = j;	
					break;	
				}
			}

			int lowTime = CH1_IndexOfHighVoltage - CH1_IndexOfLowVoltage;

			// in ns.
			double CH1_LowTime = 10.0*lowTime*Oscilloscope.timeDiv/SignalGenerator.numData;
			CH1LowTime = CH1_LowTime;
			// Duty from the widths: 30 high and 70 low samples give 30% positive and 70% negative.
			// When either width is not positive, the duty is later replaced by 200, which also
			// covers the 0/0 of a zero period.
			int period = highTime + lowTime;
 
			double PosDuty = 100.0*highTime/period;
			double NegDuty = 100.0-PosDuty;

			int indexMax;
			int indexMin;			
			// Search lengths in samples: the low segment and the high segment, each 10 samples
			// shorter than the measured width.
			indexMax = lowTime - 10;
			indexMin = highTime - 10;


			// Same DC-position offset as in fillLabels, replaced by Scope.ch1Offset when
			// InitializeTheInstrument.dll is set.
			double offsetCH1 = -(OscilloscopeMouse.ch1DCPosition * 
				        	(SignalGenerator.numData/(double)Oscilloscope.scopeScreenHeight) - SignalGenerator.halfNumData);

			if(InitializeTheInstrument.dll)
			{
				offsetCH1 = Scope.ch1Offset;
			}

			// Bottom and top levels in volts from the count averages, and the amplitude as their
			// distance.
			double ch1VBottom = (avg2 - offsetCH1) * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData;
			double ch1VTop = (avgLow2 -  offsetCH1) * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData;
			// Removes the offset by expanding the mean of (x - offset)² as mean(x²) -
			// 2·offset·mean(x) + offset². Counts 10 and 30 with offset 20 give 500 - 800 + 400 =
			// 100, so the RMS is 10 counts. Math.Max keeps rounding from putting a negative value
			// under the square root.
			rms = Math.Sqrt(Math.Max(0.0, rms*rms - 2.0*offsetCH1*average + offsetCH1*offsetCH1)) * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData;
			average = (average 	- offsetCH1) * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData;
			double amplitude = Math.Abs(ch1VTop - ch1VBottom);

			// Top-to-bottom span in counts, the denominator of every shoot percentage below.
			double total = avgLow2 - avg2;		
			int indexMinOS_Low  = 0;
			int indexMaxOS_Low  = 0;

			int indexMinOS_High = 0;
			int indexMaxOS_High = 0;
			int indexMaxUS_Low  = 0;

			// Running extremes start at the top and bottom levels in stored, negated form. A
			// stored maximum is a true minimum, so each search tracks the opposite stored extreme
			// of the true one it wants.
			int min_minus_avgLow = (int)(-avgLow2);
			int min_minus_avgLow2 = (int)(-avg2);
			int maxLocal1 = 0;
			int maxLocal2 = 0;

			// Looks back from the second rising edge over a quarter of the low segment for the
			// lowest true level before the edge. indexMinOS_High holds that level and maxLocal2
			// its index; if nothing is below the bottom level, the bottom level stays.
			for(j=CH1_IndexOfHighVoltage; j>CH1_IndexOfHighVoltage-indexMax/4; j--)
			{
				if(j > SignalGenerator.numData-2) break;
				if( SignalGenerator.ch1SignalToBePlotted[j] > min_minus_avgLow2)
				{
					min_minus_avgLow2 = SignalGenerator.ch1SignalToBePlotted[j];
					maxLocal2 		  = j;
				}
			}
			indexMinOS_High = -min_minus_avgLow2;
			numLow = 0;
			double avgMinus_avgLow2 = 0;

			// Scans forward over the high segment for the highest true level after the rising
			// edge: the overshoot peak, whose index goes into maxLocal1.
			for (j = CH1_IndexOfHighVoltage; j < CH1_IndexOfHighVoltage + indexMin; j++)
			{
				if(j > SignalGenerator.numData-2) break;
				if (SignalGenerator.ch1SignalToBePlotted[j] < min_minus_avgLow)
				{
					min_minus_avgLow = SignalGenerator.ch1SignalToBePlotted[j];
					maxLocal1        = j;
				}
			}
			indexMaxOS_High = -min_minus_avgLow;


			// Mean of the second half of the high segment. It is the top reference for the shoot
			// percentages and for ch1Line1VerticalPosition. If the loop runs no steps, this is
			// 0/0.
			for(j=CH1_IndexOfHighVoltage + indexMin/2; j<CH1_IndexOfHighVoltage + indexMin; j++)
			{
				if(j > SignalGenerator.numData-2) break;
				numLow++;
				avgMinus_avgLow2 += SignalGenerator.ch1SignalToBePlotted[j];
			}
			avgMinus_avgLow2 = -avgMinus_avgLow2/numLow;

			// From the overshoot peak, scans a window as long as the edge-to-peak distance plus 10
			// samples for the lowest true level after the peak. The running value starts at the
			// peak, so any lower sample replaces it.
			for(j=maxLocal1; j<2*maxLocal1-CH1_IndexOfHighVoltage+10; j++)
			{
				if(j > SignalGenerator.numData-2) break;
				if(SignalGenerator.ch1SignalToBePlotted[j] > min_minus_avgLow)
				{
					min_minus_avgLow =  SignalGenerator.ch1SignalToBePlotted[j];
				}
			}
			indexMaxOS_Low = -min_minus_avgLow;

			// Falling-edge side. The running value starts at the bottom level, and maxLocal3
			// defaults to maxLocal2.
			int min_minus_avg = (int)(-avg2);
			int maxLocal3     = maxLocal2;

			// Scans forward over the low segment for the lowest true level after the falling edge:
			// the negative overshoot trough.
			for(j=CH1_IndexOfLowVoltage; j<CH1_IndexOfLowVoltage + indexMax; j++)
			{
				if(j > SignalGenerator.numData-2) break;
				if(SignalGenerator.ch1SignalToBePlotted[j] > min_minus_avg)
				{
					min_minus_avg = SignalGenerator.ch1SignalToBePlotted[j];
					maxLocal3 		  = j;
				}
			}
			indexMinOS_Low = -min_minus_avg;
			numLow = 0;
			double avgMinus_avg2 = 0;

			// Mean of the second half of the low segment. It is the bottom reference for the
			// percentages and for ch1Line2VerticalPosition.
			for(j=CH1_IndexOfLowVoltage + indexMax/2; j<CH1_IndexOfLowVoltage + indexMax; j++)
			{
				if(j > SignalGenerator.numData-2) break;
				numLow++;
				avgMinus_avg2 += SignalGenerator.ch1SignalToBePlotted[j];
			}
			
			avgMinus_avg2 = -avgMinus_avg2/numLow;

			// From the trough, scans a window as long as the edge-to-trough distance plus 10 for
			// the highest true level after it: the rebound.
			for(j=maxLocal3; j<2*maxLocal3-CH1_IndexOfLowVoltage+10; j++)
			{
				if(j > SignalGenerator.numData-2) break;
				if(SignalGenerator.ch1SignalToBePlotted[j] < min_minus_avg)
				{
					min_minus_avg = SignalGenerator.ch1SignalToBePlotted[j];
				}
			}
			indexMaxUS_Low = -min_minus_avg;

			// Cursors: the settled top and bottom levels, then the second rising edge and the
			// falling edge.
			ch1Line1VerticalPosition = (int)avgMinus_avgLow2;
			ch1Line2VerticalPosition = (int)avgMinus_avg2;
			timeLine1HorizontalPosition = CH1_IndexOfHighVoltage;
			timeLine2HorizontalPosition = CH1_IndexOfLowVoltage;
			// Percentages of the span, each clamped at 0. Positive overshoot is the peak above the
			// settled top; positive undershoot is the settled top above the dip after the peak;
			// negative overshoot is the settled bottom above the trough; preshoot is the settled
			// bottom above the low before the rising edge; negative undershoot is the rebound
			// above the bottom. A span of 100 with top 150 and peak 160 gives 10%.
			double CH1PosOS_High =  100.0*(indexMaxOS_High - avgMinus_avgLow2)/total;
			if(CH1PosOS_High < 0)
			{
				CH1PosOS_High = 0;
			}

			double CH1PosUS_High = 100.0*(avgMinus_avgLow2 - indexMaxOS_Low)/total;
			
			if(CH1PosUS_High < 0)
			{
				CH1PosUS_High = 0;
			}

			double CH1NegOS_High = 100.0*(avgMinus_avg2 - indexMinOS_Low)/total;
			
			if(CH1NegOS_High < 0)
			{
				CH1NegOS_High = 0;
			}

			double CH1NegOS_Low = 100.0*(avgMinus_avg2 - indexMinOS_High)/total;
			
			if(CH1NegOS_Low < 0)
			{
				CH1NegOS_Low = 0;
			}

			double CH1NegUS_Low = 100.0*(indexMaxUS_Low - avgMinus_avg2)/total;
			
			if(CH1NegUS_Low < 0)
			{
				CH1NegUS_Low = 0;
			}

			// A bottom or top level beyond ±253 counts is stored as the 1000 Clip sentinel.
			if(avg2 > 253 || avg2 < -253)
			{
				CH1VBottom = 1000;
			}
			else
			{
				CH1VBottom = ch1VBottom;
			}

			if(avgLow2 > 253 || avgLow2 < -253)
			{
				CH1VTop = 1000;
			}
			else
			{
				CH1VTop = ch1VTop;
			}
			// A bottom level below -253 or a top level above 253 clips the whole measurement:
			// levels become 1000 and percentages 200, shown as Clip and NA.
			if(avg2 < -253 || avgLow2 > 253)
			{
				CH1VTop 			= 1000;
				CH1VBottom 			= 1000;
				CH1Amplitude 		= 1000;
				CH1Average 			= 1000;
				CH1Rms 				= 1000;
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
				// When ch1Peak is more than 5 counts above the peak found after the edge, the
				// windowed peak is not used. Within 15 counts of the settled top, ch1Peak gives
				// the overshoot and the undershoot is half of it. Beyond 15, both are 200.
				if(Oscilloscope.ch1Peak - indexMaxOS_High > 5)
				{
					if(Oscilloscope.ch1Peak - avgMinus_avgLow2 > 15)
					{
						CH1PositiveOvershoot  = 200;
						CH1PositiveUndershoot = 200;
					}
					else
					{
						CH1PosOS_High  		  = 100.0*(Oscilloscope.ch1Peak - avgMinus_avgLow2)/total;
						CH1PositiveOvershoot  = CH1PosOS_High;
						CH1PositiveUndershoot = CH1PosOS_High/2.0;
					}
				}
				else
				{
					// Otherwise the windowed values are used, and 90% or more is treated as no
					// result (200).
					if(CH1PosOS_High < 90)
					{
						CH1PositiveOvershoot = CH1PosOS_High;
					}
					else
					{
						CH1PositiveOvershoot = 200;
					}

					if(CH1PosUS_High < 90)
					{
						CH1PositiveUndershoot = CH1PosUS_High;
					}
					else
					{
						CH1PositiveUndershoot = 200;
					}
				}

				// Mirror of the above for the low side against ch1Min. Between 5 and 15 counts
				// below the trough, ch1Min gives the negative overshoot, with undershoot at half
				// and preshoot at a quarter of it. More than 15 makes all three 200.
				if(indexMinOS_Low - Oscilloscope.ch1Min > 5)
				{
					if(indexMinOS_Low - Oscilloscope.ch1Min > 15)
					{
						CH1NegativeOvershoot  = 200;
						CH1NegativeUndershoot = 200;
						CH1Preshoot			  =	200;
					}
				  	else
					{		
						CH1NegOS_Low 		  = 100.0*(avgMinus_avg2 - Oscilloscope.ch1Min)/total;
						CH1NegativeOvershoot  = CH1NegOS_Low;
						CH1NegativeUndershoot = CH1NegOS_Low/2.0;	
						CH1Preshoot			  = CH1NegOS_Low/4.0;
					}
				}
				else
				{
					if(CH1NegOS_High < 90)
					{	
						CH1NegativeOvershoot = CH1NegOS_High;
					}
					else
					{
						CH1NegativeOvershoot = 200;
					}
					if(CH1NegUS_Low <90)
					{
						CH1NegativeUndershoot = CH1NegUS_Low;  
					}
					else
					{
						CH1NegativeUndershoot = 200;
					}

					if(CH1NegOS_Low < 90)
					{
						CH1Preshoot = CH1NegOS_Low;
					}
					else
					{
						CH1Preshoot = 200;
					}
				}
				// Duty is reported only when both widths are positive; otherwise it is 200.
				CH1PositiveDutyCycle = (highTime > 0 && lowTime > 0) ? PosDuty : 200;
				CH1NegativeDutyCycle = (highTime > 0 && lowTime > 0) ? NegDuty : 200;
				CH1Amplitude 		 = amplitude;
				CH1Average			 = average;
				CH1Rms				 = rms;
			}

			count++;

			if(count > howManyCounts)
			{
				// A level beyond ±230 or a span under 75 counts requests an autoset. Otherwise
				// ratio is the number of periods across 10 divisions, with ch1Period converted
				// from seconds to ns. timeDiv 100 at 1 MHz gives 1000/1000 = 1. Above 5.75 the
				// index steps down, never below 4; below 2.1 it steps up, never above 20.
				if(Oscilloscope.ch1Peak  > 230 || Oscilloscope.ch1Min < -230 || (Oscilloscope.ch1Peak - Oscilloscope.ch1Min < 75) )
				{
					autosetIsNeeded = auto;
				}
				else if(auto && SignalGenerator.ch1Frequency  > 1)
				{
					double screenTime = Oscilloscope.timeDiv*10.0;
					double inverseFreq =  SignalGenerator.ch1Period * 1000000000.0;
					double ratio = screenTime/inverseFreq;
									
					if(ratio > 5.75 && Oscilloscope.timeDivIndex > 4)
					{		
						Oscilloscope.timeDivIndex--;
						// When InitializeTheInstrument.dll is set, the new index is turned into
						// timeDiv and sent to Scope. Otherwise timingIsChanging is raised so other
						// code can apply it.
						if(InitializeTheInstrument.dll)
						{
							Oscilloscope.getTimeDiv();
							Scope.setTimePerDiv(Oscilloscope.timeDiv);
						}
						else
						{
							timingIsChanging = true;
						}
					}
									
					if((ratio < 2.1) && Oscilloscope.timeDivIndex < 20)
					{
						Oscilloscope.timeDivIndex++;
		
						if(InitializeTheInstrument.dll)
						{
							Oscilloscope.getTimeDiv();
							Scope.setTimePerDiv(Oscilloscope.timeDiv);
						}
						else
						{
							timingIsChanging = true;
						}		
					}	
				}
				count=0;
			}
		}
			
		/// <summary>
		/// Formats the CH1 voltage results. Widths are kept in ns, scaled to us above 1000, and
		/// first scaled to ms above 1000000. 2500 ns shows 2.50us, and 1500000 ns shows 1.50ms.
		/// </summary>
		private void getCh1VoltageLabels()
		{			
			// getting the period  from the oscilloscope and not from sending signal gen.
			double highWid = CH1HighTime;
			string uni 					= "ns";

			if(highWid > 1000000)
			{
				highWid /= 1000000;
				uni   = "ms";
			}
			if(highWid > 1000)
			{
				highWid /= 1000;
				uni   = "us";
			}
			labelCh1HighWidth.Content = String.Format("{0:0.00}",highWid) + uni;
			

			// getting the period  from the oscilloscope and not from sending signal gen.
			double lowWid = CH1LowTime;
			uni = "ns";

			if(lowWid > 1000000)
			{
				lowWid /= 1000000;
				uni   = "ms";
			}
			if(lowWid > 1000)
			{
				lowWid /= 1000;
				uni   = "us";
			}
			labelCh1LowWidth.Content = String.Format("{0:0.00}",	lowWid) + uni;
			// A negative low width, from a missing second rising edge, shows NA.
			if(lowWid < 0)
			{
				labelCh1LowWidth.Content = "NA";
			}

			string Vunit;


			// Titles and units follow the probe type: volts for a voltage probe, amps otherwise.
			if(Oscilloscope.ch1VoltageProbe)
			{
				ButtonCh1VtopTitle.Content    = "V top ";
				ButtonCh1VbottomTitle.Content   = "V bottom";
				ButtonCh1VavgTitle.Content 	= "V avg.";
				ButtonCh1VrmsTitle.Content 	= "V rms";
				Vunit		 				  = "V";
			}
			else
			{
				ButtonCh1VtopTitle.Content    = "I top ";
				ButtonCh1VbottomTitle.Content   = "I bottom";
				ButtonCh1VavgTitle.Content 	= "I avg.";
				ButtonCh1VrmsTitle.Content 	= "I rms";
				Vunit		 				  = "A";
			}

			// 1000 is the Clip sentinel stored by getVCh1.
			if(CH1VBottom == 1000)
			{
				labelCh1Vbottom.Content = "Clip";
				CH1VBottom = 1000;
			}
			else if(Math.Abs(CH1VBottom) >= 1)
			{
				string labelValueCh1Vbottom = Vunit;			
				labelCh1Vbottom.Content = String.Format("{0:0.00}",CH1VBottom) + labelValueCh1Vbottom;
			}
			else
			{
				string labelValueCh1Vbottom =  "m" + Vunit;			
				labelCh1Vbottom.Content = String.Format("{0:0}",CH1VBottom * 1000) + labelValueCh1Vbottom;
			}

			if(CH1VTop == 1000)
			{
				labelCh1Vtop.Content = "Clip";
				CH1VTop = 1000;
			}
			else if(Math.Abs(CH1VTop) >= 1)
			{
				string labelValueCh1Vtop = Vunit;			
				labelCh1Vtop.Content = String.Format("{0:0.00}",CH1VTop) + labelValueCh1Vtop ;
			}
			else
			{
				string labelValueCh1Vtop =  "m" + Vunit;			
				labelCh1Vtop.Content = String.Format("{0:0}",CH1VTop * 1000) + labelValueCh1Vtop;
			}
		
			// With a clipped top, every other value shows NA and the rest is skipped.
			if(CH1VTop == 1000)
			{
				labelCh1Amplitude.Content = "NA";
				labelCh1Vavg.Content 	= "NA";
				labelCh1Vrms.Content 	= "NA";
				labelCh1DutyPositive.Content 		= "NA";
				labelCh1DutyNegative.Content 		= "NA";
				labelCh1PosOvershoot.Content 		= "NA";
				labelCh1PosUndershoot.Content 		= "NA";
				labelCh1NegOvershoot.Content 		= "NA";
				labelCh1NegUndershoot.Content 		= "NA";
				labelCh1Preshoot.Content			= "NA";	
				return;
			}

			// 200 marks a percentage with no result.
			if(CH1PositiveOvershoot == 200)		
			{
				labelCh1PosOvershoot.Content = "NA";
			}
			else
			{			
				labelCh1PosOvershoot.Content = String.Format("{0:0.0}",CH1PositiveOvershoot) + "%";				
			}

			if(CH1PositiveUndershoot == 200)		
			{
				labelCh1PosUndershoot.Content = "NA";
			}
			else
			{			
				labelCh1PosUndershoot.Content = String.Format("{0:0.0}",CH1PositiveUndershoot) + "%";				
			}

			if(CH1NegativeOvershoot == 200)		
			{
				labelCh1NegOvershoot.Content = "NA";
			}
			else
			{			
				labelCh1NegOvershoot.Content = String.Format("{0:0.0}",CH1NegativeOvershoot) + "%";				
			}

			if(CH1NegativeUndershoot == 200)		
			{
				labelCh1NegUndershoot.Content = "NA";
			}
			else
			{			
				labelCh1NegUndershoot.Content = String.Format("{0:0.0}",CH1NegativeUndershoot) + "%";				
			}

			if(CH1Preshoot == 200)		
			{
				labelCh1Preshoot.Content = "NA";
			}
			else
			{			
				labelCh1Preshoot.Content = String.Format("{0:0.0}",CH1Preshoot) + "%";				
			}

			// The positive and negative duty share one sentinel test, because getVCh1 sets both
			// together.
			if(CH1PositiveDutyCycle == 200)
			{
				labelCh1DutyPositive.Content = "NA";
				labelCh1DutyNegative.Content = "NA";
			}
			else
			{
				labelCh1DutyPositive.Content = String.Format("{0:0.0}",CH1PositiveDutyCycle) + "%";
				labelCh1DutyNegative.Content = String.Format("{0:0.0}",CH1NegativeDutyCycle) + "%";
			}

			// Values below 1 are shown in whole milli-units.
			if(CH1Amplitude >= 1)
			{
				labelCh1Amplitude.Content = String.Format("{0:0.00}",CH1Amplitude) + Vunit;				
			}
			else
			{
				labelCh1Amplitude.Content = String.Format("{0:0}",CH1Amplitude * 1000) + "m" + Vunit;	
			}
			
			if(Math.Abs(CH1Average) >= 1)
			{
				labelCh1Vavg.Content 	= String.Format("{0:0.00}",CH1Average) + Vunit;			
			}
			else
			{
				labelCh1Vavg.Content 	= String.Format("{0:0}",CH1Average * 1000) + "m" + Vunit;			
			}

			if(CH1Rms >= 1)
			{
				labelCh1Vrms.Content 	= String.Format("{0:0.00}",CH1Rms) + Vunit;			
			}
			else
			{
				labelCh1Vrms.Content 	= String.Format("{0:0}",CH1Rms * 1000) + "m" + Vunit;	
			}
		}
			
		/// <summary>
		/// Same computation as getVCh1 on ch2SignalToBePlotted, using the CH2 min, peak, DC
		/// position, range and Scope.ch2Offset, and storing into the CH2 fields and CH2 level
		/// cursors. The local names keep the CH1 spelling. It shares count and the horizontal time
		/// cursors with the CH1 methods.
		/// </summary>
		public static void getVCh2()
		{
			int prevIndex=0;
			double avg2=0;
			double midPointbetweenMaxAndMinCH1 = (Oscilloscope.ch2Min + Oscilloscope.ch2Peak)/2.0;
			int numLow = 0;
			double avgLow = 0;
			double avgHigh = 0;
			double avgLow2 = 0;
			double rms = 0;
			double average = 0;
			int CH1_IndexOfHighVoltage=0;
			int CH1_IndexOfLowVoltage=0;
			int j=0;

			for(j=0; j<SignalGenerator.numData; j++)
			{
				average += SignalGenerator.ch2SignalToBePlotted[j];
			}
			average = -average/SignalGenerator.numData;

			for(j=0; j<SignalGenerator.numData; j++)
			{
				rms += Math.Pow(SignalGenerator.ch2SignalToBePlotted[j],2);
			}
			rms = Math.Sqrt(rms/SignalGenerator.numData);
			
			// Splits at the CH2 midpoint: avgLow2 becomes the top level and avg2 the bottom level,
			// both in counts.
			for(j=0; j<SignalGenerator.numData; j++)
			{		
				if(SignalGenerator.ch2SignalToBePlotted[j] < -midPointbetweenMaxAndMinCH1)
				{
					avgLow = avgLow + SignalGenerator.ch2SignalToBePlotted[j];
					numLow++;
				}
				else
				{
					avgHigh = avgHigh + SignalGenerator.ch2SignalToBePlotted[j];				
				}
			}
			avgLow2 = -avgLow/numLow;
			numLow = SignalGenerator.numData-numLow;
			avg2 	= -avgHigh/numLow;

			// Rising edge, falling edge, then the next rising edge, with the same 10-sample tests
			// and 0 defaults as for CH1.
			for(j=10; j<SignalGenerator.numData-10; j++)		
			{
				prevIndex=j-10;
				if((-SignalGenerator.ch2SignalToBePlotted[prevIndex] < midPointbetweenMaxAndMinCH1) &&
				   (-SignalGenerator.ch2SignalToBePlotted[j] > midPointbetweenMaxAndMinCH1) &&
				   (-SignalGenerator.ch2SignalToBePlotted[j+10] > -SignalGenerator.ch2SignalToBePlotted[prevIndex]))
				{
					CH1_IndexOfHighVoltage = j;	
					break;	
				}
			}

			for(int ii=CH1_IndexOfHighVoltage; ii<SignalGenerator.numData-10; ii++)
			{
				prevIndex=ii-10;
				if(prevIndex < 0) break;
				if((-SignalGenerator.ch2SignalToBePlotted[prevIndex] > midPointbetweenMaxAndMinCH1) &&
				   (-SignalGenerator.ch2SignalToBePlotted[ii] < midPointbetweenMaxAndMinCH1) &&
				   (-SignalGenerator.ch2SignalToBePlotted[ii+10] < -SignalGenerator.ch2SignalToBePlotted[prevIndex]))
				{
					CH1_IndexOfLowVoltage = ii;	
					break;	
				}
			}

			int highTime = CH1_IndexOfLowVoltage - CH1_IndexOfHighVoltage;

			// in ns.
			double CH1_HighTime = 10*highTime*Oscilloscope.timeDiv/SignalGenerator.numData;
			CH2HighTime = CH1_HighTime;
			
			for(j=CH1_IndexOfLowVoltage; j<SignalGenerator.numData-10; j++)		
			{
				prevIndex=j-10;
				if(prevIndex < 0) break;
				if((-SignalGenerator.ch2SignalToBePlotted[prevIndex] < midPointbetweenMaxAndMinCH1) &&
				   (-SignalGenerator.ch2SignalToBePlotted[j] > midPointbetweenMaxAndMinCH1) &&
				   (-SignalGenerator.ch2SignalToBePlotted[j+10] > -SignalGenerator.ch2SignalToBePlotted[prevIndex]))
				{
					CH1_IndexOfHighVoltage = j;	
					break;	
				}
			}

			int lowTime = CH1_IndexOfHighVoltage - CH1_IndexOfLowVoltage;

			// in ns.
			double CH1_LowTime = 10.0*lowTime*Oscilloscope.timeDiv/SignalGenerator.numData;
			CH2LowTime = CH1_LowTime;
			int period = highTime + lowTime;
 
			double PosDuty = 100.0*highTime/period;
			double NegDuty = 100.0-PosDuty;

			int indexMax;
			int indexMin;			
			indexMax = lowTime - 10;
			indexMin = highTime - 10;

			// DC-position offset for CH2, replaced by Scope.ch2Offset when
			// InitializeTheInstrument.dll is set.
			double offsetCH1 = -(OscilloscopeMouse.ch2DCPosition * 
				(SignalGenerator.numData/(double)Oscilloscope.scopeScreenHeight) - SignalGenerator.halfNumData);

			if(InitializeTheInstrument.dll)
			{
				offsetCH1 = Scope.ch2Offset;
			}

			double ch1VBottom = (avg2 - offsetCH1) * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData;
			double ch1VTop = (avgLow2 -  offsetCH1) * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData;
			rms = Math.Sqrt(Math.Max(0.0, rms*rms - 2.0*offsetCH1*average + offsetCH1*offsetCH1)) * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData;
			average = (average 	- offsetCH1) * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData;
			double CH1Amplitude = Math.Abs(ch1VTop - ch1VBottom);

			// Span and overshoot windows as in getVCh1, measured on CH2 samples.
			double total = avgLow2 - avg2;		
			int indexMinOS_Low  = 0;
			int indexMaxOS_Low  = 0;

			int indexMinOS_High = 0;
			int indexMaxOS_High = 0;
			int indexMaxUS_Low  = 0;

			int min_minus_avgLow = (int)(-avgLow2);
			int min_minus_avgLow2 = (int)(-avg2);
			int maxLocal1 = 0;
			int maxLocal2 = 0;

			for(j=CH1_IndexOfHighVoltage; j>CH1_IndexOfHighVoltage-indexMax/4; j--)
			{
				if(j > SignalGenerator.numData-2) break;
				if( SignalGenerator.ch2SignalToBePlotted[j] > min_minus_avgLow2)
				{
					min_minus_avgLow2 = SignalGenerator.ch2SignalToBePlotted[j];
					maxLocal2 		  = j;
				}
			}
			indexMinOS_High = -min_minus_avgLow2;
			numLow = 0;
			double avgMinus_avgLow2 = 0;

			for (j = CH1_IndexOfHighVoltage; j < CH1_IndexOfHighVoltage + indexMin; j++)
			{
				if(j > SignalGenerator.numData-2) break;
				if (SignalGenerator.ch2SignalToBePlotted[j] < min_minus_avgLow)
				{
					min_minus_avgLow = SignalGenerator.ch2SignalToBePlotted[j];
					maxLocal1        = j;
				}
			}
			indexMaxOS_High = -min_minus_avgLow;


			for(j=CH1_IndexOfHighVoltage + indexMin/2; j<CH1_IndexOfHighVoltage + indexMin; j++)
			{
				if(j > SignalGenerator.numData-2) break;
				numLow++;
				avgMinus_avgLow2 += SignalGenerator.ch2SignalToBePlotted[j];
			}
			avgMinus_avgLow2 = -avgMinus_avgLow2/numLow;

			for(j=maxLocal1; j<2*maxLocal1-CH1_IndexOfHighVoltage+10; j++)
			{
				if(j > SignalGenerator.numData-2) break;
				if(SignalGenerator.ch2SignalToBePlotted[j] > min_minus_avgLow)
				{
					min_minus_avgLow =  SignalGenerator.ch2SignalToBePlotted[j];
				}
			}
			indexMaxOS_Low = -min_minus_avgLow;

			int min_minus_avg = (int)(-avg2);
			int maxLocal3     = maxLocal2;

			for(j=CH1_IndexOfLowVoltage; j<CH1_IndexOfLowVoltage + indexMax; j++)
			{
				if(j > SignalGenerator.numData-2) break;
				if(SignalGenerator.ch2SignalToBePlotted[j] > min_minus_avg)
				{
					min_minus_avg = SignalGenerator.ch2SignalToBePlotted[j];
					maxLocal3 		  = j;
				}
			}
			indexMinOS_Low = -min_minus_avg;
			numLow = 0;
			double avgMinus_avg2 = 0;

			for(j=CH1_IndexOfLowVoltage + indexMax/2; j<CH1_IndexOfLowVoltage + indexMax; j++)
			{
				if(j > SignalGenerator.numData-2) break;
				numLow++;
				avgMinus_avg2 += SignalGenerator.ch2SignalToBePlotted[j];
			}
			
			avgMinus_avg2 = -avgMinus_avg2/numLow;

			for(j=maxLocal3; j<2*maxLocal3-CH1_IndexOfLowVoltage+10; j++)
			{
				if(j > SignalGenerator.numData-2) break;
				if(SignalGenerator.ch2SignalToBePlotted[j] < min_minus_avg)
				{
					min_minus_avg = SignalGenerator.ch2SignalToBePlotted[j];
				}
			}
			indexMaxUS_Low = -min_minus_avg;

			ch2Line1VerticalPosition = (int)avgMinus_avgLow2;
			ch2Line2VerticalPosition = (int)avgMinus_avg2;
			timeLine1HorizontalPosition = CH1_IndexOfHighVoltage;
			timeLine2HorizontalPosition = CH1_IndexOfLowVoltage;
			double CH1PosOS_High =  100.0*(indexMaxOS_High - avgMinus_avgLow2)/total;
			if(CH1PosOS_High < 0)
			{
				CH1PosOS_High = 0;
			}

			double CH1PosUS_High = 100.0*(avgMinus_avgLow2 - indexMaxOS_Low)/total;
			
			if(CH1PosUS_High < 0)
			{
				CH1PosUS_High = 0;
			}

			double CH1NegOS_High = 100.0*(avgMinus_avg2 - indexMinOS_Low)/total;
			
			if(CH1NegOS_High < 0)
			{
				CH1NegOS_High = 0;
			}

			double CH1NegOS_Low = 100.0*(avgMinus_avg2 - indexMinOS_High)/total;
			
			if(CH1NegOS_Low < 0)
			{
				CH1NegOS_Low = 0;
			}

			double CH1NegUS_Low = 100.0*(indexMaxUS_Low - avgMinus_avg2)/total;
			
			if(CH1NegUS_Low < 0)
			{
				CH1NegUS_Low = 0;
			}

			// Same ±253 clip rules as CH1, writing the CH2 sentinels.
			if(avg2 > 253 || avg2 < -253)
			{
				CH2VBottom = 1000;
			}
			else
			{
				CH2VBottom = ch1VBottom;
			}

			if(avgLow2 > 253 || avgLow2 < -253)
			{
				CH2VTop = 1000;
			}
			else
			{
				CH2VTop = ch1VTop;
			}

			if(avg2 < -253 || avgLow2 > 253)
			{
				CH2VTop 			= 1000;
				CH2VBottom 			= 1000;
				CH2Amplitude 		= 1000;
				CH2Average 			= 1000;
				CH2Rms 				= 1000;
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
				// Same 5 and 15 count fallbacks to ch2Peak and ch2Min as for CH1.
				if(Oscilloscope.ch2Peak - indexMaxOS_High > 5)
				{
					if(Oscilloscope.ch2Peak - avgMinus_avgLow2 > 15)
					{
						CH2PositiveOvershoot  = 200;
						CH2PositiveUndershoot = 200;
					}
					else
					{
						CH1PosOS_High  		  = 100.0*(Oscilloscope.ch2Peak - avgMinus_avgLow2)/total;
						CH2PositiveOvershoot  = CH1PosOS_High;
						CH2PositiveUndershoot = CH1PosOS_High/2.0;
					}
				}
				else
				{
					if(CH1PosOS_High < 90)
					{
						CH2PositiveOvershoot = CH1PosOS_High;
					}
					else
					{
						CH2PositiveOvershoot = 200;
					}

					if(CH1PosUS_High < 90)
					{
						CH2PositiveUndershoot = CH1PosUS_High;
					}
					else
					{
						CH2PositiveUndershoot = 200;
					}
				}

				if(indexMinOS_Low - Oscilloscope.ch2Min > 5)
				{
					if(indexMinOS_Low - Oscilloscope.ch2Min > 15)
					{
						CH2NegativeOvershoot  = 200;
						CH2NegativeUndershoot = 200;
						CH2Preshoot			  =	200;
					}
				  	else
					{		
						CH1NegOS_Low 		  = 100.0*(avgMinus_avg2 - Oscilloscope.ch2Min)/total;
						CH2NegativeOvershoot  = CH1NegOS_Low;
						CH2NegativeUndershoot = CH1NegOS_Low/2.0;	
						CH2Preshoot			  = CH1NegOS_Low/4.0;
					}
				}
				else
				{
					if(CH1NegOS_High < 90)
					{	
						CH2NegativeOvershoot = CH1NegOS_High;
					}
					else
					{
						CH2NegativeOvershoot = 200;
					}
					if(CH1NegUS_Low <90)
					{
						CH2NegativeUndershoot = CH1NegUS_Low;  
					}
					else
					{
						CH2NegativeUndershoot = 200;
					}

					if(CH1NegOS_Low < 90)
					{
						CH2Preshoot = CH1NegOS_Low;
					}
					else
					{
						CH2Preshoot = 200;
					}
				}
				CH2PositiveDutyCycle = (highTime > 0 && lowTime > 0) ? PosDuty : 200;
				CH2NegativeDutyCycle = (highTime > 0 && lowTime > 0) ? NegDuty : 200;
				CH2Amplitude 		 = CH1Amplitude;
				CH2Average			 = average;
				CH2Rms				 = rms;
			}

			count++;
			if(count > howManyCounts)
			{
				// Time-base check driven by the CH2 levels, ch2Frequency and ch2Period, with the
				// same thresholds as for CH1.
				if(Oscilloscope.ch2Peak  > 230 || Oscilloscope.ch2Min < -230 || (Oscilloscope.ch2Peak - Oscilloscope.ch2Min < 75) )
				{
					autosetIsNeeded = auto;
				}
				else if(auto && SignalGenerator.ch2Frequency  > 1)
				{
					double screenTime = Oscilloscope.timeDiv*10.0;
					double inverseFreq =  SignalGenerator.ch2Period * 1000000000.0;
					double ratio = screenTime/inverseFreq;
										
					if(ratio > 5.75 && Oscilloscope.timeDivIndex > 4)
					{		
						Oscilloscope.timeDivIndex--;
						if(InitializeTheInstrument.dll)
						{
							Oscilloscope.getTimeDiv();
							Scope.setTimePerDiv(Oscilloscope.timeDiv);
						}
						else
						{
							timingIsChanging = true;
						}
					}
										
					if((ratio < 2.1) && Oscilloscope.timeDivIndex < 20)
					{
						Oscilloscope.timeDivIndex++;
			
						if(InitializeTheInstrument.dll)
						{
							Oscilloscope.getTimeDiv();
							Scope.setTimePerDiv(Oscilloscope.timeDiv);
						}
						else
						{
							timingIsChanging = true;
						}		
					}	
				}	
				count=0;
			}
		}

		/// <summary>
		/// CH2 counterpart of getCh1VoltageLabels, with the same units, sentinels and NA rules.
		/// </summary>
		private void getCh2VoltageLabels()
		{			
			// getting the period  from the oscilloscope and not from sending signal gen.
			double highWid = CH2HighTime;
			string uni 					= "ns";

			if(highWid > 1000000)
			{
				highWid /= 1000000;
				uni   = "ms";
			}
			if(highWid > 1000)
			{
				highWid /= 1000;
				uni   = "us";
			}
			labelCh2HighWidth.Content = String.Format("{0:0.00}",highWid) + uni;
			

			// getting the period  from the oscilloscope and not from sending signal gen.
			double lowWid = CH2LowTime;
			uni = "ns";

			if(lowWid > 1000000)
			{
				lowWid /= 1000000;
				uni   = "ms";
			}
			if(lowWid > 1000)
			{
				lowWid /= 1000;
				uni   = "us";
			}
			labelCh2LowWidth.Content = String.Format("{0:0.00}",	lowWid) + uni;
			if(lowWid < 0)
			{
				labelCh2LowWidth.Content = "NA";
			}

			string Vunit;


			if(Oscilloscope.ch2VoltageProbe)
			{
				ButtonCh2VtopTitle.Content    = "V top ";
				ButtonCh2VbottomTitle.Content   = "V bottom";
				ButtonCh2VavgTitle.Content 	= "V avg.";
				ButtonCh2VrmsTitle.Content 	= "V rms";
				Vunit		 				  = "V";
			}
			else
			{
				ButtonCh2VtopTitle.Content    = "I top ";
				ButtonCh2VbottomTitle.Content   = "I bottom";
				ButtonCh2VavgTitle.Content 	= "I avg.";
				ButtonCh2VrmsTitle.Content 	= "I rms";
				Vunit		 				  = "A";
			}

			if(CH2VBottom == 1000)
			{
				labelCh2Vbottom.Content = "Clip";
				CH2VBottom = 1000;
			}
			else if(Math.Abs(CH2VBottom) >= 1)
			{
				string labelValueCh2Vbottom = Vunit;			
				labelCh2Vbottom.Content = String.Format("{0:0.00}",CH2VBottom) + labelValueCh2Vbottom;
			}
			else
			{
				string labelValueCh2Vbottom =  "m" + Vunit;			
				labelCh2Vbottom.Content = String.Format("{0:0}",CH2VBottom * 1000) + labelValueCh2Vbottom;
			}

			if(CH2VTop == 1000)
			{
				labelCh2Vtop.Content = "Clip";
				CH2VTop = 1000;
			}
			else if(Math.Abs(CH2VTop) >= 1)
			{
				string labelValueCh2Vtop = Vunit;			
				labelCh2Vtop.Content = String.Format("{0:0.00}",CH2VTop) + labelValueCh2Vtop ;
			}
			else
			{
				string labelValueCh2Vtop =  "m" + Vunit;			
				labelCh2Vtop.Content = String.Format("{0:0}",CH2VTop * 1000) + labelValueCh2Vtop;
			}
			
			if(CH2VTop == 1000)
			{
				labelCh2Amplitude.Content = "NA";
				labelCh2Vavg.Content 	= "NA";
				labelCh2Vrms.Content 	= "NA";
				labelCh2DutyPositive.Content 		= "NA";
				labelCh2DutyNegative.Content 		= "NA";
				labelCh2PosOvershoot.Content 		= "NA";
				labelCh2PosUndershoot.Content 		= "NA";
				labelCh2NegOvershoot.Content 		= "NA";
				labelCh2NegUndershoot.Content 		= "NA";
				labelCh2Preshoot.Content			= "NA";	
				return;
			}

			if(CH2PositiveOvershoot == 200)		
			{
				labelCh2PosOvershoot.Content = "NA";
			}
			else
			{			
				labelCh2PosOvershoot.Content = String.Format("{0:0.0}",CH2PositiveOvershoot) + "%";				
			}

			if(CH2PositiveUndershoot == 200)		
			{
				labelCh2PosUndershoot.Content = "NA";
			}
			else
			{			
				labelCh2PosUndershoot.Content = String.Format("{0:0.0}",CH2PositiveUndershoot) + "%";				
			}

			if(CH2NegativeOvershoot == 200)		
			{
				labelCh2NegOvershoot.Content = "NA";
			}
			else
			{			
				labelCh2NegOvershoot.Content = String.Format("{0:0.0}",CH2NegativeOvershoot) + "%";				
			}

			if(CH2NegativeUndershoot == 200)		
			{
				labelCh2NegUndershoot.Content = "NA";
			}
			else
			{			
				labelCh2NegUndershoot.Content = String.Format("{0:0.0}",CH2NegativeUndershoot) + "%";				
			}

			if(CH2Preshoot == 200)		
			{
				labelCh2Preshoot.Content = "NA";
			}
			else
			{			
				labelCh2Preshoot.Content = String.Format("{0:0.0}",CH2Preshoot) + "%";				
			}

			if(CH2PositiveDutyCycle == 200)
			{
				labelCh2DutyPositive.Content = "NA";
				labelCh2DutyNegative.Content = "NA";
			}
			else
			{
				labelCh2DutyPositive.Content = String.Format("{0:0.0}",CH2PositiveDutyCycle) + "%";
				labelCh2DutyNegative.Content = String.Format("{0:0.0}",CH2NegativeDutyCycle) + "%";
			}

			if(CH2Amplitude >= 1)
			{
				labelCh2Amplitude.Content = String.Format("{0:0.00}",CH2Amplitude) + Vunit;				
			}
			else
			{
				labelCh2Amplitude.Content = String.Format("{0:0}",CH2Amplitude * 1000) + "m" + Vunit;	
			}
			
			if(Math.Abs(CH2Average) >= 1)
			{
				labelCh2Vavg.Content 	= String.Format("{0:0.00}",CH2Average) + Vunit;			
			}
			else
			{
				labelCh2Vavg.Content 	= String.Format("{0:0}",CH2Average * 1000) + "m" + Vunit;			
			}

			if(CH2Rms >= 1)
			{
				labelCh2Vrms.Content 	= String.Format("{0:0.00}",CH2Rms) + Vunit;			
			}
			else
			{
				labelCh2Vrms.Content 	= String.Format("{0:0}",CH2Rms * 1000) + "m" + Vunit;	
			}
		}
		
		/// <summary>
		/// Measures the CH1 10%–90% rise time. The high level is the mean of samples above the
		/// midpoint in the second half of the record, and the low level is the mean of samples
		/// below it in the first half, with 100 samples left out on each side of the middle. If a
		/// half has no qualifying sample, its mean is 0/0.
		/// </summary>
		public static void getRiseCh1()
		{
			double avgLow = 0;
			double avgHigh = 0;
			int amplitudeCountsCh1 = 0;
			double maxPoint = (Oscilloscope.ch1Min + Oscilloscope.ch1Peak)/2.0;
			int i;
			int j;

			for(i = SignalGenerator.numData/2 + 100; i<SignalGenerator.numData; i++)
			{					
				j = SignalGenerator.ch1SignalToBePlotted[i];
				if(j < -maxPoint)
				{
					avgHigh += j;
					amplitudeCountsCh1++;
				}
			}
			double avgHigh2 = -avgHigh/amplitudeCountsCh1;

			amplitudeCountsCh1 = 0;
			for(i=SignalGenerator.numData/2 - 100; i>0; i--)
			{
				j = SignalGenerator.ch1SignalToBePlotted[i];
				if(j > -maxPoint)
				{	
					avgLow += j;
					amplitudeCountsCh1++;
				}
			}
			double avgLow2 = -avgLow/amplitudeCountsCh1;

			// Thresholds at 10% and 90% of the span: low 20 and high 120 give low10 30 and high10
			// 110.
			double difference = avgHigh2 - avgLow2;
			double difference10 = difference/10;

			double high10 = avgHigh2	- difference10;
			double low10  = avgLow2  	+ difference10;

			int lowIndex = 0;
			int highIndex = 0;

			// First sample from index 100 above the 10% level, then the first sample from there
			// above the 90% level. Either index stays 0 when not found, and rise is their distance
			// in samples.
			for(i=100; i<SignalGenerator.numData-100; i++)
			{
				if(-SignalGenerator.ch1SignalToBePlotted[i] > low10) 
				{
					lowIndex = i;
					break;
				}
			}

			for(i=lowIndex; i<SignalGenerator.numData; i++)
			{
				if(-SignalGenerator.ch1SignalToBePlotted[i] > high10) 
				{
					highIndex = i;
					break;
				}
			}

			int rise =  highIndex - lowIndex;

			// Cursors: the 10% and 90% levels and their crossing indices.
			ch1Line1VerticalPosition = (int)low10;
			ch1Line2VerticalPosition = (int)high10;
			timeLine1HorizontalPosition = lowIndex;
			timeLine2HorizontalPosition = highIndex;


			count++;
			if(count > howManyCounts)
			{
				// A span under 60 counts or a level beyond ±230 requests an autoset. Otherwise the
				// rise should cover 75 to 250 samples: shorter, or no 10% crossing, steps
				// timeDivIndex down to no lower than limit, and longer steps it up to at most 20.
				if(Oscilloscope.ch1Peak - Oscilloscope.ch1Min < 60 || Oscilloscope.ch1Peak  > 230 || Oscilloscope.ch1Min < -230 )
				{
					autosetIsNeeded = auto;
				}
				else if(auto && SignalGenerator.ch1Frequency  > 1)
				{
					if( rise < 75 || lowIndex == 0)
					{					
						// limit tightens with frequency: 7, then 6 above 1 MHz, 5 above 3 MHz and
						// 4 above 10 MHz, because each later test overwrites the earlier one. 5
						// MHz gives 5.
						int limit = 7;
						if(SignalGenerator.ch1Frequency  > (1000000))
						{
							limit = 6;
						}
						if(SignalGenerator.ch1Frequency  > (3000000))
						{
							limit = 5;
						}
						if(SignalGenerator.ch1Frequency  > (10000000))
						{
							limit = 4;
						}
						
						if(Oscilloscope.timeDivIndex > limit)
						{						
							Oscilloscope.timeDivIndex--;
							if(InitializeTheInstrument.dll)
							{
								Oscilloscope.getTimeDiv();
								Scope.setTimePerDiv(Oscilloscope.timeDiv);
							}
							else
							{
								timingIsChanging = true;
							}
						}
					}
					if( rise > 250 && lowIndex != 0 && Oscilloscope.timeDivIndex < 20)
					{
						Oscilloscope.timeDivIndex++;
		
						if(InitializeTheInstrument.dll)
						{
							Oscilloscope.getTimeDiv();
							Scope.setTimePerDiv(Oscilloscope.timeDiv);
						}
						else
						{
							timingIsChanging = true;
						}	
					}	
				}
				count=0;
			}	
			// in ns.
			CH1RiseTime = 10.0*rise*Oscilloscope.timeDiv/SignalGenerator.numData;
		}

		/// <summary>
		/// Shows the rise time followed by Oscilloscope.timeLabelUnit. A value of exactly 1000000
		/// is shown as NA.
		/// </summary>
		private void getCH1RiseTimeLabel()
		{
			if(CH1RiseTime == 1000000)
			{
				labelCh1RiseTime.Content = "NA";
				return;
			}
			
			labelCh1RiseTime.Content = String.Format("{0:0.0}",CH1RiseTime) + Oscilloscope.timeLabelUnit;			
		}

		/// <summary>
		/// Falling counterpart of getRiseCh1. avgHigh2 ends as the low level after the middle and
		/// avgLow2 as the high level before it, so high10 is the 10% level and low10 the 90% level.
		/// highIndex is the first drop below 90% from index 100, lowIndex is the next drop below
		/// 10%, and fall is their distance.
		/// </summary>
		public static void getFallCh1()
		{
			double avgLow = 0;
			double avgHigh = 0;
			int amplitudeCountsCh1 = 0;
			double maxPoint = (Oscilloscope.ch1Min + Oscilloscope.ch1Peak)/2.0;
			int i;
			int j;

			for(i = SignalGenerator.numData/2 + 100; i<SignalGenerator.numData; i++)
			{					
				j = SignalGenerator.ch1SignalToBePlotted[i];
				if(j > -maxPoint)
				{
					avgHigh += j;
					amplitudeCountsCh1++;
				}
			}
			double avgHigh2 = -avgHigh/amplitudeCountsCh1;

			amplitudeCountsCh1 = 0;
			for(i=SignalGenerator.numData/2 - 100; i>0; i--)
			{
				j = SignalGenerator.ch1SignalToBePlotted[i];
				if(j < -maxPoint)
				{	
					avgLow += j;
					amplitudeCountsCh1++;
				}
			}
			double avgLow2 = -avgLow/amplitudeCountsCh1;

			double difference = avgLow2 - avgHigh2;
			double difference10 = difference/10;

			double high10 = avgHigh2	+ difference10;
			double low10  = avgLow2  	- difference10;

			int lowIndex = 0;
			int highIndex = 0;

			for(i=100; i<SignalGenerator.numData-100; i++)
			{
				if(-SignalGenerator.ch1SignalToBePlotted[i] < low10) 
				{
					highIndex = i;
					break;
				}
			}

			for(i=highIndex; i<SignalGenerator.numData; i++)
			{
				if(-SignalGenerator.ch1SignalToBePlotted[i] < high10) 
				{
					lowIndex = i;
					break;
				}
			}

			int fall =  lowIndex - highIndex;

			// Line1 marks the 10% level and Line2 the 90% level. timeLine1 is the 10% crossing and
			// timeLine2 the 90% crossing.
			ch1Line1VerticalPosition = (int)high10;
			ch1Line2VerticalPosition = (int)low10;
			timeLine1HorizontalPosition = lowIndex;
			timeLine2HorizontalPosition = highIndex;


			count++;
			if(count > howManyCounts)
			{
				if(Oscilloscope.ch1Peak - Oscilloscope.ch1Min < 60 || Oscilloscope.ch1Peak  > 230 || Oscilloscope.ch1Min < -230 )
				{
					autosetIsNeeded = auto;
				}
				else if(auto && SignalGenerator.ch1Frequency  > 1)
				{
					// Same time-base rule as for the rise, keyed on fall and on a missing 90%
					// crossing (highIndex 0).
					if( fall < 75 || highIndex == 0)
					{					
						int limit = 7;
						if(SignalGenerator.ch1Frequency  > (1000000))
						{
							limit = 6;
						}
						if(SignalGenerator.ch1Frequency  > (3000000))
						{
							limit = 5;
						}
						if(SignalGenerator.ch1Frequency  > (10000000))
						{
							limit = 4;
						}
						
						if(Oscilloscope.timeDivIndex > limit)
						{						
							Oscilloscope.timeDivIndex--;
							if(InitializeTheInstrument.dll)
							{
								Oscilloscope.getTimeDiv();
								Scope.setTimePerDiv(Oscilloscope.timeDiv);
							}
							else
							{
								timingIsChanging = true;
							}
						}
					}
					if( fall > 250 && highIndex != 0 && Oscilloscope.timeDivIndex < 20)
					{
						Oscilloscope.timeDivIndex++;
		
						if(InitializeTheInstrument.dll)
						{
							Oscilloscope.getTimeDiv();
							Scope.setTimePerDiv(Oscilloscope.timeDiv);
						}
						else
						{
							timingIsChanging = true;
						}		
					}	
				}
				count=0;
			}	
			// in ns.
			CH1FallTime = 10.0*fall*Oscilloscope.timeDiv/SignalGenerator.numData;
		}

		/// <summary>
		/// Same sentinel and unit handling as getCH1RiseTimeLabel.
		/// </summary>
		private void getCH1FallTimeLabel()
		{
			if(CH1FallTime == 1000000)
			{
				labelCh1FallTime.Content = "NA";
				return;
			}
			
			labelCh1FallTime.Content = String.Format("{0:0.0}",CH1FallTime) + Oscilloscope.timeLabelUnit;			
		}

		/// <summary>
		/// getRiseCh1 on CH2 data. It writes the CH2 level cursors and CH2RiseTime and uses the CH2
		/// span and ch2Frequency for the time-base check.
		/// </summary>
		public static void getRiseCh2()
		{
			double avgLow = 0;
			double avgHigh = 0;
			int amplitudeCountsCh1 = 0;
			double maxPoint = (Oscilloscope.ch2Min + Oscilloscope.ch2Peak)/2.0;
			int i;
			int j;

			for(i = SignalGenerator.numData/2 + 100; i<SignalGenerator.numData; i++)
			{					
				j = SignalGenerator.ch2SignalToBePlotted[i];
				if(j < -maxPoint)
				{
					avgHigh += j;
					amplitudeCountsCh1++;
				}
			}
			double avgHigh2 = -avgHigh/amplitudeCountsCh1;

			amplitudeCountsCh1 = 0;
			for(i=SignalGenerator.numData/2 - 100; i>0; i--)
			{
				j = SignalGenerator.ch2SignalToBePlotted[i];
				if(j > -maxPoint)
				{	
					avgLow += j;
					amplitudeCountsCh1++;
				}
			}
			double avgLow2 = -avgLow/amplitudeCountsCh1;

			double difference = avgHigh2 - avgLow2;
			double difference10 = difference/10;

			double high10 = avgHigh2	- difference10;
			double low10  = avgLow2  	+ difference10;

			int lowIndex = 0;
			int highIndex = 0;

			for(i=100; i<SignalGenerator.numData-100; i++)
			{
				if(-SignalGenerator.ch2SignalToBePlotted[i] > low10) 
				{
					lowIndex = i;
					break;
				}
			}

			for(i=lowIndex; i<SignalGenerator.numData; i++)
			{
				if(-SignalGenerator.ch2SignalToBePlotted[i] > high10) 
				{
					highIndex = i;
					break;
				}
			}

			int rise =  highIndex - lowIndex;

			ch2Line1VerticalPosition = (int)low10;
			ch2Line2VerticalPosition = (int)high10;
			timeLine1HorizontalPosition = lowIndex;
			timeLine2HorizontalPosition = highIndex;


			count++;
			if(count > howManyCounts)
			{
				if(Oscilloscope.ch2Peak - Oscilloscope.ch2Min < 60 || Oscilloscope.ch2Peak  > 230 || Oscilloscope.ch2Min < -230 )
				{
					autosetIsNeeded = auto;
				}
				else if(auto && SignalGenerator.ch2Frequency  > 1)
				{
					if( rise < 75 || lowIndex == 0)
					{					
						int limit = 7;
						if(SignalGenerator.ch2Frequency  > (1000000))
						{
							limit = 6;
						}
						if(SignalGenerator.ch2Frequency  > (3000000))
						{
							limit = 5;
						}
						if(SignalGenerator.ch2Frequency  > (10000000))
						{
							limit = 4;
						}
						
						if(Oscilloscope.timeDivIndex > limit)
						{						
							Oscilloscope.timeDivIndex--;
							if(InitializeTheInstrument.dll)
							{
								Oscilloscope.getTimeDiv();
								Scope.setTimePerDiv(Oscilloscope.timeDiv);
							}
							else
							{
								timingIsChanging = true;
							}
						}
					}
					if( rise > 250 && lowIndex != 0 && Oscilloscope.timeDivIndex < 20)
					{
						Oscilloscope.timeDivIndex++;
		
						if(InitializeTheInstrument.dll)
						{
							Oscilloscope.getTimeDiv();
							Scope.setTimePerDiv(Oscilloscope.timeDiv);
						}
						else
						{
							timingIsChanging = true;
						}	
					}	
				}
				count=0;
			}	
			// in ns.
			CH2RiseTime = 10.0*rise*Oscilloscope.timeDiv/SignalGenerator.numData;
		}

		/// <summary>
		/// Same sentinel and unit handling as the CH1 rise label.
		/// </summary>
		private void getCH2RiseTimeLabel()
		{
			if(CH2RiseTime == 1000000)
			{
				labelCh2RiseTime.Content = "NA";
				CH2RiseTime = 1000000;
				return;
			}
			
			labelCh2RiseTime.Content = String.Format("{0:0.0}",CH2RiseTime) + Oscilloscope.timeLabelUnit;	
		}

		/// <summary>
		/// getFallCh1 on CH2 data, writing the CH2 level cursors and CH2FallTime.
		/// </summary>
		public static void getFallCh2()
		{
			double avgLow = 0;
			double avgHigh = 0;
			int amplitudeCountsCh1 = 0;
			double maxPoint = (Oscilloscope.ch2Min + Oscilloscope.ch2Peak)/2.0;
			int i;
			int j;

			for(i = SignalGenerator.numData/2 + 100; i<SignalGenerator.numData; i++)
			{					
				j = SignalGenerator.ch2SignalToBePlotted[i];
				if(j > -maxPoint)
				{
					avgHigh += j;
					amplitudeCountsCh1++;
				}
			}
			double avgHigh2 = -avgHigh/amplitudeCountsCh1;

			amplitudeCountsCh1 = 0;
			for(i=SignalGenerator.numData/2 - 100; i>0; i--)
			{
				j = SignalGenerator.ch2SignalToBePlotted[i];
				if(j < -maxPoint)
				{	
					avgLow += j;
					amplitudeCountsCh1++;
				}
			}
			double avgLow2 = -avgLow/amplitudeCountsCh1;

			double difference = avgLow2 - avgHigh2;
			double difference10 = difference/10;

			double high10 = avgHigh2	+ difference10;
			double low10  = avgLow2  	- difference10;

			int lowIndex = 0;
			int highIndex = 0;

			for(i=100; i<SignalGenerator.numData-100; i++)
			{
				if(-SignalGenerator.ch2SignalToBePlotted[i] < low10) 
				{
					highIndex = i;
					break;
				}
			}

			for(i=highIndex; i<SignalGenerator.numData; i++)
			{
				if(-SignalGenerator.ch2SignalToBePlotted[i] < high10) 
				{
					lowIndex = i;
					break;
				}
			}

			int fall =  lowIndex - highIndex;

			ch2Line1VerticalPosition = (int)high10;
			ch2Line2VerticalPosition = (int)low10;
			timeLine1HorizontalPosition = lowIndex;
			timeLine2HorizontalPosition = highIndex;


			count++;
			if(count > howManyCounts)
			{
				if(Oscilloscope.ch2Peak - Oscilloscope.ch2Min < 60 || Oscilloscope.ch2Peak  > 230 || Oscilloscope.ch2Min < -230 )
				{
					autosetIsNeeded = auto;
				}
				else if(auto && SignalGenerator.ch2Frequency  > 1)
				{
					if( fall < 75 || highIndex == 0)
					{					
						int limit = 7;
						if(SignalGenerator.ch2Frequency  > (1000000))
						{
							limit = 6;
						}
						if(SignalGenerator.ch2Frequency  > (3000000))
						{
							limit = 5;
						}
						if(SignalGenerator.ch2Frequency  > (10000000))
						{
							limit = 4;
						}
						
						if(Oscilloscope.timeDivIndex > limit)
						{						
							Oscilloscope.timeDivIndex--;
							if(InitializeTheInstrument.dll)
							{
								Oscilloscope.getTimeDiv();
								Scope.setTimePerDiv(Oscilloscope.timeDiv);
							}
							else
							{
								timingIsChanging = true;
							}
						}
					}
					if( fall > 250 && highIndex != 0 && Oscilloscope.timeDivIndex < 20)
					{
						Oscilloscope.timeDivIndex++;
		
						if(InitializeTheInstrument.dll)
						{
							Oscilloscope.getTimeDiv();
							Scope.setTimePerDiv(Oscilloscope.timeDiv);
						}
						else
						{
							timingIsChanging = true;
						}
					}	
				}
				count=0;
			}	
			// in ns.
			CH2FallTime = 10.0*fall*Oscilloscope.timeDiv/SignalGenerator.numData;
		}

		/// <summary>
		/// Same sentinel and unit handling as the CH1 fall label.
		/// </summary>
		private void getCH2FallTimeLabel()
		{
			if(CH2FallTime == 1000000)
			{
				labelCh2FallTime.Content = "NA";
				return;
			}
			
			labelCh2FallTime.Content = String.Format("{0:0.0}",CH2FallTime) + Oscilloscope.timeLabelUnit;			
		}

		/// <summary>
		/// Measures the rising-edge delay from CH1 to CH2 and both phases. On each channel it takes
		/// the first index from 10 where the level 10 samples back is below that channel's midpoint
		/// and the levels there and 10 samples on are above it. 0 means no edge.
		/// </summary>
		public static void getRiseDelay()
		{
			double timeD = 0;
		
			double maxValCh1 = (Oscilloscope.ch1Min+Oscilloscope.ch1Peak)/2.0;
			double maxValCh2 = (Oscilloscope.ch2Min+Oscilloscope.ch2Peak)/2.0;
			int CH1_StartIndex = 0;
			int CH2_StartIndex = 0;
			int i,j;
			for(i=10; i<SignalGenerator.numData-10; i++)
			{
				j = i-10;
				if( (SignalGenerator.ch1SignalToBePlotted[j] > -maxValCh1) &&
					(SignalGenerator.ch1SignalToBePlotted[i] < -maxValCh1) &&
					(SignalGenerator.ch1SignalToBePlotted[i+10] < -maxValCh1))
				{
					CH1_StartIndex = i;
					break;
				}
			}

			for(i=10; i<SignalGenerator.numData-10; i++)
			{
				j = i-10;
				if( (SignalGenerator.ch2SignalToBePlotted[j] > -maxValCh2) &&
					(SignalGenerator.ch2SignalToBePlotted[i] < -maxValCh2) &&
					(SignalGenerator.ch2SignalToBePlotted[i+10] < -maxValCh2))
				{
					CH2_StartIndex = i;
					break;
				}
			}

			// Positive when CH2's edge comes after CH1's. It converts to ns like the widths, and
			// the period in ns comes from ch1Period.
			int timeDiff = CH2_StartIndex - CH1_StartIndex;

			timeD = timeDiff * 10.0 * Oscilloscope.timeDiv / SignalGenerator.numData;

			double period =  SignalGenerator.ch1Period * 1000000000.0;

			// Maps the delay into one period. With a 1000 ns period, +250 gives 90° and a 750 ns,
			// 270° complement. −250 gives 750 ns at 270° from CH1 to CH2 and 250 ns at 90° back.
			// Zero takes the else branch: a full period at 360°, with 0 and 0° the other way.
			if(timeD > 0)
			{
				double phase = timeD*360/period;
				CH1RiseTimeToCH2RiseTime = timeD;
				CH1RiseTimeToCH2RisePhase = phase;
				double x = period - timeD;
				CH2RiseTimeToCH1RiseTime = x;
				CH2RiseTimeToCH1RisePhase = 360 - phase;
			}
			else
			{
				double x = -timeD;
				timeD = period - x;
				double phase = timeD*360/period;
				CH1RiseTimeToCH2RiseTime = timeD;
				CH1RiseTimeToCH2RisePhase = phase;
				CH2RiseTimeToCH1RiseTime = x;
				CH2RiseTimeToCH1RisePhase = 360 - phase;				
			}
			count++;

			if(count > howManyCounts)
			{
				// An autoset is requested when either channel is beyond ±230 or spans under 75
				// counts. Otherwise a missing edge on either channel steps timeDivIndex up, to at
				// most 20. With both edges found, edges under 100 samples apart or more than 2.6
				// periods on screen step it down, to no lower than limit taken from ch1Frequency.
				if(Oscilloscope.ch1Peak  > 230 || Oscilloscope.ch1Min < -230 || 
				   Oscilloscope.ch2Peak  > 230 || Oscilloscope.ch2Min < -230 || 
					(Oscilloscope.ch1Peak - Oscilloscope.ch1Min < 75) ||
				  (Oscilloscope.ch2Peak - Oscilloscope.ch2Min < 75) )
				{
					autosetIsNeeded = auto;
				}
				else if(auto && SignalGenerator.ch1Frequency  > 1 && SignalGenerator.ch2Frequency > 1)
				{
					// Note ch1Period and ch2Period are in sec
					int limit = 7;
					if(SignalGenerator.ch1Frequency  > (1000000))
					{
						limit = 6;
					}
					if(SignalGenerator.ch1Frequency  > (3000000))
					{
						limit = 5;
					}
					if(SignalGenerator.ch1Frequency  > (10000000))
					{
						limit = 4;
					}

					if(CH2_StartIndex == 0 || CH1_StartIndex == 0)
					{
						if(Oscilloscope.timeDivIndex < 20)
						{
							Oscilloscope.timeDivIndex++;
							if(InitializeTheInstrument.dll)
							{
								Oscilloscope.getTimeDiv();
								Scope.setTimePerDiv(Oscilloscope.timeDiv);
							}
							else
							{
								timingIsChanging = true;
							}
						}	
					}
					else
					{
						double screenTime = Oscilloscope.timeDiv*10.0;
						double inverseFreq =  SignalGenerator.ch1Period * 1000000000.0;
						double ratio = screenTime/inverseFreq;

						if( (Math.Abs(timeDiff) < 100) || ratio > 2.6)
						{		
							if(Oscilloscope.timeDivIndex > limit)
							{
								Oscilloscope.timeDivIndex--;
							
								if(InitializeTheInstrument.dll)
								{
									Oscilloscope.getTimeDiv();
									Scope.setTimePerDiv(Oscilloscope.timeDiv);
								}
								else
								{
									timingIsChanging = true;
								}
							}
						}
					}			
				}
				count=0;
			}	
			// Time cursors mark the CH2 edge and the CH1 edge.
			timeLine1HorizontalPosition = CH2_StartIndex;
			timeLine2HorizontalPosition = CH1_StartIndex;
		}

		/// <summary>
		/// Shows both rise delays with one decimal, in ns, in us above 1000 ns, or in ms above
		/// 1000000 ns, each with its phase in degrees.
		/// </summary>
		private void getRiseDelayLabels()
		{
			// in ns.
			double value = CH1RiseTimeToCH2RiseTime;
			string unit 					= "ns";

			if(value > 1000000)
			{
				value /= 1000000;
				unit   = "ms";
			}
			if(value > 1000)
			{
				value /= 1000;
				unit   = "us";
			}

			labelCh1RiseToCh2RiseDelay.Content = String.Format("{0:0.0}",value) + unit;
			
			labelRiseToRisePhase.Content = String.Format("{0:0.0} °",CH1RiseTimeToCH2RisePhase);

			value = CH2RiseTimeToCH1RiseTime;
			unit = "ns";

			if(value > 1000000)
			{
				value /= 1000000;
				unit   = "ms";
			}
			if(value > 1000)
			{
				value /= 1000;
				unit   = "us";
			}
			labelCh2RiseToCh1RiseDelay.Content = String.Format("{0:0.0}",value) + unit;

			labelRiseToRisePhaseComlement.Content = String.Format("{0:0.0} °",CH2RiseTimeToCH1RisePhase);
		}

		/// <summary>
		/// Falling-edge version of getRiseDelay. An edge is where the level 10 samples back is
		/// above the midpoint and the levels there and 10 samples on are below it. The delay, phase
		/// and time-base rules are the same.
		/// </summary>
		public static void getFallDelay()
		{
			double timeD = 0;
		
			double maxValCh1 = (Oscilloscope.ch1Min+Oscilloscope.ch1Peak)/2.0;
			double maxValCh2 = (Oscilloscope.ch2Min+Oscilloscope.ch2Peak)/2.0;
			int CH1_StartIndex = 0;
			int CH2_StartIndex = 0;
			int i,j;
			for(i=10; i<SignalGenerator.numData-10; i++)
			{
				j = i-10;
				if( (SignalGenerator.ch1SignalToBePlotted[j] < -maxValCh1) &&
					(SignalGenerator.ch1SignalToBePlotted[i] > -maxValCh1) &&
					(SignalGenerator.ch1SignalToBePlotted[i+10] > -maxValCh1))
				{
					CH1_StartIndex = i;
					break;
				}
			}

			for(i=10; i<SignalGenerator.numData-10; i++)
			{
				j = i-10;
				if( (SignalGenerator.ch2SignalToBePlotted[j] < -maxValCh2) &&
					(SignalGenerator.ch2SignalToBePlotted[i] > -maxValCh2) &&
					(SignalGenerator.ch2SignalToBePlotted[i+10] > -maxValCh2))
				{
					CH2_StartIndex = i;
					break;
				}
			}

			int timeDiff = CH2_StartIndex - CH1_StartIndex;
			timeD = timeDiff * 10.0 * Oscilloscope.timeDiv / SignalGenerator.numData;

			double period =  SignalGenerator.ch1Period * 1000000000.0;

			if(timeD > 0)
			{
				double phase = timeD*360/period;
				CH1FallTimeToCH2FallTime = timeD;
				CH1FallTimeToCH2FallPhase = phase;
				double x = period - timeD;
				CH2FallTimeToCH1FallTime = x;
				CH2FallTimeToCH1FallPhase = 360 - phase;
			}
			else
			{
				double x = -timeD;
				timeD = period - x;
				double phase = timeD*360/period;
				CH1FallTimeToCH2FallTime = timeD;
				CH1FallTimeToCH2FallPhase = phase;
				CH2FallTimeToCH1FallTime = x;
				CH2FallTimeToCH1FallPhase = 360 - phase;				
			}
			count++;

			if(count > howManyCounts)
			{
				if(Oscilloscope.ch1Peak  > 230 || Oscilloscope.ch1Min < -230 || 
				   Oscilloscope.ch2Peak  > 230 || Oscilloscope.ch2Min < -230 || 
					(Oscilloscope.ch1Peak - Oscilloscope.ch1Min < 75) ||
				  (Oscilloscope.ch2Peak - Oscilloscope.ch2Min < 75) )
				{
					autosetIsNeeded = auto;
				}
				else if(auto && SignalGenerator.ch1Frequency  > 1 && SignalGenerator.ch2Frequency > 1)
				{
					// Note ch1Period and ch2Period are in sec
					int limit = 7;
					if(SignalGenerator.ch1Frequency  > (1000000))
					{
						limit = 6;
					}
					if(SignalGenerator.ch1Frequency  > (3000000))
					{
						limit = 5;
					}
					if(SignalGenerator.ch1Frequency  > (10000000))
					{
						limit = 4;
					}

					if(CH2_StartIndex == 0 || CH1_StartIndex == 0)
					{
						if(Oscilloscope.timeDivIndex < 20)
						{
							Oscilloscope.timeDivIndex++;
							if(InitializeTheInstrument.dll)
							{
								Oscilloscope.getTimeDiv();
								Scope.setTimePerDiv(Oscilloscope.timeDiv);
							}
							else
							{
								timingIsChanging = true;
							}
						}	
					}
					else
					{
						double screenTime = Oscilloscope.timeDiv*10.0;
						double inverseFreq =  SignalGenerator.ch1Period * 1000000000.0;
						double ratio = screenTime/inverseFreq;

						if( (Math.Abs(timeDiff) < 100) || ratio > 2.6)
						{		
							if(Oscilloscope.timeDivIndex > limit)
							{
								Oscilloscope.timeDivIndex--;
							
								if(InitializeTheInstrument.dll)
								{
									Oscilloscope.getTimeDiv();
									Scope.setTimePerDiv(Oscilloscope.timeDiv);
								}
								else
								{
									timingIsChanging = true;
								}
							}
						}
					}			
				}
				count=0;
			}	
			timeLine1HorizontalPosition = CH2_StartIndex;
			timeLine2HorizontalPosition = CH1_StartIndex;
		}

		/// <summary>
		/// Same formatting as getRiseDelayLabels, filling the CH2-to-CH1 pair first.
		/// </summary>
		private void getFallDelayLabels()
		{
			double value = CH2FallTimeToCH1FallTime;
			string unit 					= "ns";

			if(value > 1000000)
			{
				value /= 1000000;
				unit  = "ms";
			}
			if(value > 1000)
			{
				value /= 1000;
				unit  = "us";
			}

			labelCh2FallToCh1FallDelay.Content = String.Format("{0:0.0}",value) + unit;
			
			labelFallToFallPhaseComlement.Content = String.Format("{0:0.0} °",CH2FallTimeToCH1FallPhase);

			value = CH1FallTimeToCH2FallTime;
			unit  = "ns";

			if(value > 1000000)
			{
				value /= 1000000;
				unit  = "ms";
			}
			if(value > 1000)
			{
				value /= 1000;
				unit  = "us";
			}
			labelCh1FallToCh2FallDelay.Content = String.Format("{0:0.0}",value) + unit;

			labelFallToFallPhase.Content = String.Format("{0:0.0} °",CH1FallTimeToCH2FallPhase);
		}

		/// <summary>
		/// Exit restores the shared state, clears the window-open flag and closes.
		/// </summary>
		private void buttonExit_Click(object sender, RoutedEventArgs e)
		{
			reset();
			Oscilloscope.scopeMeasureWindowIsAdded = false;		
			this.Close();
		}
	
		/// <summary>
		/// Pause affects only fillLabels. The computations still run on every refresh, so Run shows
		/// the latest results on the next refresh.
		/// </summary>
		private void buttonStop_Click(object sender, RoutedEventArgs e)
		{
			pause = !pause;
			if(pause)
			{
				this.buttonStop.Background = paint.getOnBrush();
				this.buttonStop.Content = "Run";
			}
			else
			{
				this.buttonStop.Background = paint.getBrush();
				this.buttonStop.Content = "Pause";
			}
		}
		
		/// <summary>
		/// Only auto itself changes here. The new value takes effect at the next setter call or
		/// time-base check, and a request already in autosetIsNeeded stays until one of those
		/// overwrites it.
		/// </summary>
		private void buttonAuto_Click(object sender, RoutedEventArgs e)
		{
			auto = !auto;
			if(auto)
			{
				this.buttonAuto.Background = paint.getOnBrush();
			}
			else
			{
				this.buttonAuto.Background = paint.getOffBrush();
			}
		}
	}
}
