/*
 * Redraws a stored frequency sweep as line segments on mainGrid and adjusts the oscilloscope's
 * volt/div range and sampling rate for the next measurement. Frequencies map to x on a log or
 * linear axis. Gain, impedance and phase map to y, clipped to the plot border, and any clipping
 * shows as an OL/UL label. The range methods read peak ADC values and step
 * ch1VDivIndex/ch2VDivIndex, pushing new gains to the hardware only when an index changed. The
 * sampling-rate methods pick software or hardware timing from the generator frequency and remember
 * the last values sent, so settings that did not change are not sent again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace DorroVex
{
	/// <summary>
	/// Interaction logic for bodeAnalyzer.xaml
	/// </summary>
	public partial class bodeAnalyzer
	{
		#region refreshTheGainAndPhasePlot
		/// <summary>
		/// Rebuilds every segment from savedFrequency/savedGain/savedImpedance/savedPhase. Segment
		/// i-2 runs from the previous point to point i-1, and the first segment starts at point 0
		/// placed at startingFrequency's x. The three series are built in parallel, but only the
		/// gain or the impedance segment is added to the grid, depending on
		/// ImpedanceIsBeingMeasured.
		/// </summary>
		private void refreshTheGainOrImpedanceAndPhasePlot()
		{
			// The empty catch drops any exception silently, so segments already added before the
			// failure stay on the grid.
			try	
			{
				// The labels are cleared here so OL/UL reflect only this redraw. Within the loop
				// the last clipped point decides the label text.
				labelOverloadUnderloadGainOrImpedance.Content = "";
				labelOverloadUnderloadPhase.Content = "";
				// Old segments must leave mainGrid before the arrays are refilled, or the earlier
				// Line objects would stay drawn with no reference left to remove them.
				removeLines();
				if (referenceIsLoaded)
				{
					removeRef();
					loadRef();
				}
				System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush(bodeGainC);
				System.Windows.Media.SolidColorBrush brush1 = new System.Windows.Media.SolidColorBrush(bodePhaseC);
				if (savedGain != null)
				{
					if (!linearSweep)
					{
						// Log axis: x is the fraction of decades covered. With plotStartFrequency
						// 10 Hz, stopFrequency 100 kHz and startingFrequency 1 kHz, the total is 4
						// decades and the point is 2 decades in, so x = bodeScreenWidth/2 + left
						// margin.
						double totalResidue = stopFrequency / plotStartFrequency;
						double totalOrderOFMagnitute = Math.Log10(totalResidue);

						double presentResidue = startingFrequency / plotStartFrequency;
						double presentOrderOFmagnitute = Math.Log10(presentResidue);
						previousXCoordinate = (bodeScreenWidth * presentOrderOFmagnitute / totalOrderOFMagnitute + borderScreen.Margin.Left);
					}
					else
					{
						previousXCoordinate = borderScreen.Margin.Left;
					}
					// The top of the scale sits at the border top, and each unit of gainRange
					// takes bodeScreenHeight/gainRange pixels downward. With height 400, gainRange
					// 80 and gainPlotTopScale 20, a gain of -20 gives -(5)(-40) = 200 px below the
					// top. The result is clamped to [top, top+height].
					gainLinePreviousY = -(bodeScreenHeight / gainRange) * (savedGain[0] - gainPlotTopScale) + borderScreen.Margin.Top;
					if (gainLinePreviousY > (bodeScreenHeight + borderScreen.Margin.Top))
					{
						gainLinePreviousY = bodeScreenHeight + borderScreen.Margin.Top;
					}
					if (gainLinePreviousY < borderScreen.Margin.Top)
					{
						gainLinePreviousY = borderScreen.Margin.Top;
					}

					// Resistance scaling is the default. The capacitance flag, then the inductance
					// flag, override it, so if both flags are set the inductance scale wins.
					impedanceLinePreviousY = -(bodeScreenHeight / resistanceRange) * (savedImpedance[0] - resistancePlotTopScale) + borderScreen.Margin.Top;
					if (capacitance)
					{
						impedanceLinePreviousY = -(bodeScreenHeight / capacitanceRange) * (savedImpedance[0] - capacitancePlotTopScale) + borderScreen.Margin.Top;
					}
					if (inductance)
					{
						impedanceLinePreviousY = -(bodeScreenHeight / inductanceRange) * (savedImpedance[0] - inductancePlotTopScale) + borderScreen.Margin.Top;
					}
					if (impedanceLinePreviousY > (bodeScreenHeight + borderScreen.Margin.Top))
					{
						impedanceLinePreviousY = bodeScreenHeight + borderScreen.Margin.Top;
					}
					if (impedanceLinePreviousY < borderScreen.Margin.Top)
					{
						impedanceLinePreviousY = borderScreen.Margin.Top;
					}

					phaseLinePreviousY = -(bodeScreenHeight / phaseRange) * (savedPhase[0] - phasePlotTopScale) + borderScreen.Margin.Top;
					if (phaseLinePreviousY > (bodeScreenHeight + borderScreen.Margin.Top))
					{
						phaseLinePreviousY = bodeScreenHeight + borderScreen.Margin.Top;
					}
					if (phaseLinePreviousY < borderScreen.Margin.Top)
					{
						phaseLinePreviousY = borderScreen.Margin.Top;
					}

					// While a sweep is running only the first step points exist. Once complete,
					// numberOfLines+1 is used, capped at savedGain.Length. In either case
					// endPoint-2 segments are drawn.
					int endPoint = step;
					if (graphIscomplete)
					{
						endPoint = numberOfLines + 1;
						if (savedGain.Length < endPoint)
						{
							endPoint = savedGain.Length;
						}
					}
					for (int i = 2; i < endPoint; i++)
					{
						// gainLine, ImpedanceLine and phaseLine must each hold at least endPoint-2
						// entries.
						lineNumber = i-2;
						gainLine[lineNumber] = new System.Windows.Shapes.Line();
						gainLine[lineNumber].Stroke = brush;
						gainLine[lineNumber].StrokeThickness = 2;
						gainLine[lineNumber].X1 = previousXCoordinate;
						gainLine[lineNumber].Y1 = gainLinePreviousY;

						ImpedanceLine[lineNumber] = new System.Windows.Shapes.Line();
						// The impedance trace shares the gain colour, since only one of the two is
						// ever shown.
						ImpedanceLine[lineNumber].Stroke = brush;
						ImpedanceLine[lineNumber].StrokeThickness = 2;
						ImpedanceLine[lineNumber].X1 = previousXCoordinate;
						ImpedanceLine[lineNumber].Y1 = impedanceLinePreviousY;

						phaseLine[lineNumber] = new System.Windows.Shapes.Line();
						phaseLine[lineNumber].Stroke = brush1;
						phaseLine[lineNumber].StrokeThickness = 2;
						phaseLine[lineNumber].X1 = previousXCoordinate;
						phaseLine[lineNumber].Y1 = phaseLinePreviousY;
						double screenXCoordinate = 0;
						if (!linearSweep)
						{
							double totalResidue = stopFrequency / plotStartFrequency;
							double totalOrderOFMagnitute = Math.Log10(totalResidue);

							double presentResidue = savedFrequency[i-1] / plotStartFrequency;
							double presentOrderOFmagnitute = Math.Log10(presentResidue);
							screenXCoordinate = (bodeScreenWidth * presentOrderOFmagnitute / totalOrderOFMagnitute + borderScreen.Margin.Left);
						}
						else
						{
							// Linear axis: the offset from plotStartFrequency is taken as a
							// fraction of frequencySpan.
							screenXCoordinate = (bodeScreenWidth * (savedFrequency[i-1] - plotStartFrequency) / frequencySpan + borderScreen.Margin.Left);
						}
						gainLine[lineNumber].X2 = screenXCoordinate;
						gainLine[lineNumber].Y2 = -(bodeScreenHeight / gainRange) * (savedGain[i-1] - gainPlotTopScale) + borderScreen.Margin.Top;

						if (gainLine[lineNumber].Y2 > (bodeScreenHeight + borderScreen.Margin.Top))
						{
							gainLine[lineNumber].Y2 = bodeScreenHeight + borderScreen.Margin.Top;
							// A y value below the bottom edge means the value fell under the scale
							// (UL). Above the top edge it means overload (OL). Gain and impedance
							// share this label.
							labelOverloadUnderloadGainOrImpedance.Content = "UL";
						}
						if (gainLine[lineNumber].Y2 < borderScreen.Margin.Top)
						{
							gainLine[lineNumber].Y2 = borderScreen.Margin.Top;
							labelOverloadUnderloadGainOrImpedance.Content = "OL";
						}
						// The clipped value is carried forward so the next segment starts exactly
						// where this one was drawn.
						gainLinePreviousY = gainLine[lineNumber].Y2;

						ImpedanceLine[lineNumber].X2 = screenXCoordinate;
						ImpedanceLine[lineNumber].Y2 = -(bodeScreenHeight / resistanceRange) * (savedImpedance[i-1] - resistancePlotTopScale) + borderScreen.Margin.Top;
						if (capacitance)
						{
							ImpedanceLine[lineNumber].Y2 = -(bodeScreenHeight / capacitanceRange) * (savedImpedance[i-1] - capacitancePlotTopScale) + borderScreen.Margin.Top;
						}
						if (inductance)
						{
							ImpedanceLine[lineNumber].Y2 = -(bodeScreenHeight / inductanceRange) * (savedImpedance[i-1] - inductancePlotTopScale) + borderScreen.Margin.Top;
						}
						if (ImpedanceLine[lineNumber].Y2 > (bodeScreenHeight + borderScreen.Margin.Top))
						{
							ImpedanceLine[lineNumber].Y2 = bodeScreenHeight + borderScreen.Margin.Top;
							labelOverloadUnderloadGainOrImpedance.Content = "UL";
						}
						if (ImpedanceLine[lineNumber].Y2 < borderScreen.Margin.Top)
						{
							ImpedanceLine[lineNumber].Y2 = borderScreen.Margin.Top;
							labelOverloadUnderloadGainOrImpedance.Content = "OL";
						}
						impedanceLinePreviousY = ImpedanceLine[lineNumber].Y2;

						phaseLine[lineNumber].X2 = screenXCoordinate;
						phaseLine[lineNumber].Y2 = -(bodeScreenHeight / phaseRange) * (savedPhase[i-1] - phasePlotTopScale) + borderScreen.Margin.Top;
						if (phaseLine[lineNumber].Y2 > (bodeScreenHeight + borderScreen.Margin.Top))
						{
							phaseLine[lineNumber].Y2 = bodeScreenHeight + borderScreen.Margin.Top;
							labelOverloadUnderloadPhase.Content = "UL";
						}
						if (phaseLine[lineNumber].Y2 < borderScreen.Margin.Top)
						{
							phaseLine[lineNumber].Y2 = borderScreen.Margin.Top;
							labelOverloadUnderloadPhase.Content = "OL";
						}
						phaseLinePreviousY = phaseLine[lineNumber].Y2;

						previousXCoordinate = screenXCoordinate;
						// WPF draws later grid children on top. bodeCh1Order therefore puts phase
						// underneath gain/impedance; the other branch puts phase on top.
						if (bodeCh1Order)
						{
							if (!removePhaseFromThePlot)
							{
								if (!removeNoisePhaseFromThePlot)
								{
									mainGrid.Children.Add(phaseLine[lineNumber]);
								}
								else
								{
									// With noise suppression on, a phase segment is kept only when
									// the gain at its end point is above -50. Phase at very low
									// gain is left out.
									if (savedGain[i - 1] > -50)
									{
										mainGrid.Children.Add(phaseLine[lineNumber]);
									}
								}
							}
							if (!ImpedanceIsBeingMeasured)
							{
								if (!removeGainFromThePlot)
								{
									mainGrid.Children.Add(gainLine[lineNumber]);
								}
							}
							else
							{
								if (!removeImpedanceFromThePlot)
								{
									mainGrid.Children.Add(ImpedanceLine[lineNumber]);
								}
							}
						}
						else
						{
							if (!ImpedanceIsBeingMeasured)
							{
								if (!removeGainFromThePlot)
								{
									mainGrid.Children.Add(gainLine[lineNumber]);
								}
							}
							else
							{
								if (!removeImpedanceFromThePlot)
								{
									mainGrid.Children.Add(ImpedanceLine[lineNumber]);
								}
							}
							if (!removePhaseFromThePlot)
							{
								if (!removeNoisePhaseFromThePlot)
								{
									mainGrid.Children.Add(phaseLine[lineNumber]);
								}
								else
								{
									if (savedGain[i - 1] > -50)
									{
										mainGrid.Children.Add(phaseLine[lineNumber]);
									}
								}
							}
						}
						// Cleared on each loop pass. If no segment is drawn, the flag keeps its
						// earlier value.
						screenRefreshIsTakingPlace = false;
					}
				}
			}
			catch
			{
			}
		}

		#endregion

		#region adjustAmplidutes
		/// <summary>
		/// Steps each channel's volt/div index from the min/max fields gathered since the last
		/// call. A value touching 0 or byte.MaxValue (255), or a span over 240, raises the index by
		/// one, up to voltVals.Length-1. Otherwise each threshold the span falls under lowers it
		/// once, never below 2. A span of 15, for example, meets &lt;80, &lt;40 and &lt;20, giving
		/// three decrements.
		/// </summary>
		private void adjustRangeForLowFrequency()
		{
			if ((maxampCh1 == 0) || (minampCh1 == 0) || (maxampCh1 == byte.MaxValue) || (minampCh1 == byte.MaxValue) || ((maxampCh1 - minampCh1) > 240))
			{
				if (Oscilloscope.ch1VDivIndex < (voltVals.Length - 1))
				{
					Oscilloscope.ch1VDivIndex++;
				}
			}
			else
			{
				if (((maxampCh1 - minampCh1) < 80) && (Oscilloscope.ch1VDivIndex > 2))
				{
					Oscilloscope.ch1VDivIndex--;
				}
				if (((maxampCh1 - minampCh1) < 40) && (Oscilloscope.ch1VDivIndex > 2))
				{
					Oscilloscope.ch1VDivIndex--;
				}
				if (((maxampCh1 - minampCh1) < 20) && (Oscilloscope.ch1VDivIndex > 2))
				{
					Oscilloscope.ch1VDivIndex--;
				}
				if (((maxampCh1 - minampCh1) < 10) && (Oscilloscope.ch1VDivIndex > 2))
				{
					Oscilloscope.ch1VDivIndex--;
				}
				if (((maxampCh1 - minampCh1) < 5) && (Oscilloscope.ch1VDivIndex > 2))
				{
					Oscilloscope.ch1VDivIndex--;
				}
			}

			if ((maxampCh2 == 0) || (minampCh2 == 0) || (maxampCh2 == byte.MaxValue) || (minampCh2 == byte.MaxValue) || ((maxampCh2 - minampCh2) > 240))
			{
				if (Oscilloscope.ch2VDivIndex < (voltVals.Length - 1))
				{
					Oscilloscope.ch2VDivIndex++;
				}
			}
			else
			{
				if (((maxampCh2 - minampCh2) < 80) && (Oscilloscope.ch2VDivIndex > 2))
				{
					Oscilloscope.ch2VDivIndex--;
				}
				if (((maxampCh2 - minampCh2) < 40) && (Oscilloscope.ch2VDivIndex > 2))
				{
					Oscilloscope.ch2VDivIndex--;
				}
				if (((maxampCh2 - minampCh2) < 20) && (Oscilloscope.ch2VDivIndex > 2))
				{
					Oscilloscope.ch2VDivIndex--;
				}
				if (((maxampCh2 - minampCh2) < 10) && (Oscilloscope.ch2VDivIndex > 2))
				{
					Oscilloscope.ch2VDivIndex--;
				}
				if (((maxampCh2 - minampCh2) < 5) && (Oscilloscope.ch2VDivIndex > 2))
				{
					Oscilloscope.ch2VDivIndex--;
				}
			}

			// Before the first step the full pre-start routine runs. Afterwards, gains are re-sent
			// and calibrated only if either index actually moved.
			if (step == 0)
			{
				adjustRangepriorToStart();
			}
			else if ((Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex) ||
					(Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex))
			{
				Oscilloscope.getCh1USBdataForTheGainSettings();
				Oscilloscope.getCh2USBdataForTheGainSettings();
				Oscilloscope.changeGainsAndCalibrate();
			}

			// Updated in both branches, so the next call compares against the indices now in
			// force.
			Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
			Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;

			// The sentinels start the next min/max accumulation fresh.
			minampCh1 = 1000;
			maxampCh1 = -1000;
			minampCh2 = 1000;
			maxampCh2 = -1000;

			// get rid of the old packets with old range settings.
			for (int i = 0; i < 100; i++)
			{
				// Discards 100 packets so the next readings come from the new range settings.
				USBDevice.receive();
			}
		}

		/// <summary>
		/// Repeats passes until both channels settle, reading min/max over the captured records
		/// data1/data2. A clipped record raises the index. Once a channel has been lowered, a later
		/// raise ends that channel, which stops it bouncing between two ranges. A peak-to-peak
		/// under 90 counts lowers the index while it stays above the floor; otherwise the channel
		/// is done. A pass that changes no index marks every still-open channel done, so the loop
		/// ends.
		/// </summary>
		public static void adjustRange()
		{
			int ADCvalues = SignalGenerator.memorySize;

			bool ch1done = false;

			bool ch2done = false;

			int ch1PeakPeakValue = 0;

			int ch2PeakPeakValue = 0;

			int max = 0;

			int min = 1000;

			int max1 = 0;

			int min1 = 1000;

			bool done = false;

			bool ch1RangeWasReduced = false;

			bool ch2RangeWasReduced = false;

			while (!done)
			{
				if (ch1done == false)
				{
					// check if the signal is overunder ranged and adjust the range
					max = 0;
					min = 1000;

					for (int kkkk = 0; kkkk < SignalGenerator.memorySize; kkkk++)
					{
						int z = SignalGenerator.data1[kkkk];

						if (z > max)
						{
							max = z;
						}
						if (z < min)
						{
							min = z;
						}
					}
					ch1PeakPeakValue = max - min;

					bool ch1RangeWasIncreased = false;
					// min starts at 1000 and max at 0, so after the scan they hold the record's
					// true extremes. 0 and 255 are treated as the ADC rails.
					if ((max == 0) || (min == 0) || (max == byte.MaxValue) || (min == byte.MaxValue))
					{
						if (Oscilloscope.ch1VDivIndex < (voltVals.Length - 1))
						{
							Oscilloscope.ch1VDivIndex++;
							ch1RangeWasIncreased = true;
							if (ch1RangeWasReduced == true)
							{
								ch1done = true;
							}
						}
					}
					if (!ch1RangeWasIncreased)
					{
						int limit = 5;
						// A reference channel above 100 MHz keeps a higher floor of 8 instead of
						// 5, so it is not lowered as far.
						if ((ch1IsReference == true) && (ArbitraryGenerator.signalFrequency > 100000000))
						{
							limit = 8;
						}
						if ((ch1PeakPeakValue < 90) && (Oscilloscope.ch1VDivIndex > limit))
						{
							Oscilloscope.ch1VDivIndex--;
							ch1RangeWasReduced = true;
						}
						else
						{
							ch1done = true;
						}
					}
				}
				if (ch2done == false)
				{
					// check if the signal is overunder ranged and adjust the range
					max1 = 0;
					min1 = 1000;

					for (int kkkk = 0; kkkk < ADCvalues; kkkk++)
					{
						int z1 = SignalGenerator.data2[kkkk];

						if (z1 > max1)
						{
							max1 = z1;
						}
						if (z1 < min1)
						{
							min1 = z1;
						}
					}
					ch2PeakPeakValue = max1 - min1;

					bool ch2RangeWasIncreased = false;
					if ((max1 == 0) || (min1 == 0) || (max1 == byte.MaxValue) || (min1 == byte.MaxValue))
					{
						if (Oscilloscope.ch2VDivIndex < (voltVals.Length - 1))
						{
							Oscilloscope.ch2VDivIndex++;
							ch2RangeWasIncreased = true;
							if (ch2RangeWasReduced == true)
							{
								ch2done = true;
							}
						}
					}
					if (!ch2RangeWasIncreased)
					{
						int limit = 5;
						if ((ch2IsReference == true) && (ArbitraryGenerator.signalFrequency > 100000000))
						{
							limit = 8;
						}
						if ((ch2PeakPeakValue < 90) && (Oscilloscope.ch2VDivIndex > limit))
						{
							Oscilloscope.ch2VDivIndex--;
							ch2RangeWasReduced = true;
						}
						else
						{
							ch2done = true;
						}
					}
				}

				// The new gains are pushed only after a change. getHardwareBasedTimingData follows
				// so the next pass reads min/max from data taken at the new range.
				if ((Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex) || (Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex))
				{
					Oscilloscope.getCh1USBdataForTheGainSettings();
					Oscilloscope.getCh2USBdataForTheGainSettings();
					Oscilloscope.changeGainsAndCalibrate();

					Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
					Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;

					USBDevice.receive();

					getHardwareBasedTimingData();
				}

				done = ((ch1done) && (ch2done));
			}
		}

		/// <summary>
		/// Below hardbasedTimingFrequencyThresold, software timing is used. The DDS runs at 30 MHz,
		/// and lowFreqFFtLength halves from memorySize until signalFrequency*length is at most
		/// 4096. If memorySize were 1024, then at 10 Hz the product goes 10240, 5120, 2560, giving
		/// a length of 256 and a timer interval of (int)(1e6/2560) = 390 µs. At or above the
		/// threshold, hardware timing is used. Each setting is sent only when it differs from the
		/// previous* field.
		/// </summary>
		public static void adjustSamplingrate()
		{
			bool sendEightSampleClocksBetweenFourDivbool = false;
			int divFourCount = 16;
			double freq = 0.0;
			if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
			{
				sendEightSampleClocksBetweenFourDivbool = false;
				divFourCount = 18;
				freq = 30000000;
				if (freq != previousDDSFreq)
				{
					sendSampleRate(freq);
				}
				USBDevice.getFirstWordByteLSB(2, sendEightSampleClocksBetweenFourDivbool);
				if (sendEightSampleClocksBetweenFourDivbool != previousDivEight)
				{
					USBDevice.setScope();
				}
				USBDevice.dataOut[1] = (byte)01;
				USBDevice.dataOut[0] = (byte)06;
				USBDevice.dataOut[3] = (byte)divFourCount;
				if (divFourCount != previousDivFour)
				{
					USBDevice.send();
				}
				SignalGenerator.hardwareBasedTiming = false;
				lowFreqFFtLength = SignalGenerator.memorySize;
				conversionRate = ArbitraryGenerator.signalFrequency * lowFreqFFtLength;
				while (conversionRate > 4096)
				{
					lowFreqFFtLength /= 2;
					conversionRate = ArbitraryGenerator.signalFrequency * lowFreqFFtLength;
				}
				conversionRate = ArbitraryGenerator.signalFrequency * lowFreqFFtLength;
				double period = (1000000.0 / conversionRate);
				microTimerInterval = (int)period;
				sampleClock.Interval = microTimerInterval;
				signal1 = new double[lowFreqFFtLength];
				signal2 = new double[lowFreqFFtLength];
			}
			else
			{
				SignalGenerator.hardwareBasedTiming = true;
				// Below 100 Hz the rate is memorySize*f divided by 2^floor(log2 f). For f = 10 the
				// divisor is 8, so conversionRate = memorySize*1.25 and the DDS gets 32 times
				// that.
				if (ArbitraryGenerator.signalFrequency < 100)
				{
					double scalingFrequency = (SignalGenerator.memorySize * ArbitraryGenerator.signalFrequency);
					int count = (int)Math.Log(ArbitraryGenerator.signalFrequency, 2);
					scalingFrequency = scalingFrequency / Math.Pow(2, count);
					sendEightSampleClocksBetweenFourDivbool = true;
					divFourCount = 18;
					freq = 32 * scalingFrequency;
					conversionRate = scalingFrequency;
				}
				else
				{
					// rem1 is how far the signal lies above the last multiple of nyquist, and rem
					// how far it is from the next. Both must exceed the limit.
					freq = 13107200;
					nyquist = freq / 2;
					double rem1 = ArbitraryGenerator.signalFrequency % nyquist;
					double rem = Math.Abs(nyquist - rem1);
					double limit = 0.005 * ArbitraryGenerator.signalFrequency;
					// Raise the rate by 10 % until the signal is more than 0.5 % of its own
					// frequency away from any multiple of nyquist, so its alias lands neither near
					// DC nor near Nyquist. For 1 MHz the margin is 5 kHz. The first check uses
					// nyquist of the 13107200 Hz starting rate.
					while ((rem1 < limit) || (rem < limit))
					{
						freq = 1.1 * freq;
						nyquist = freq / 2;
						rem1 = ArbitraryGenerator.signalFrequency % nyquist;
						rem = Math.Abs(nyquist - rem1);
					}
					conversionRate = freq;
				}
				// The command bytes 0, 1 and 3 carry divFourCount. In hardware timing a change is
				// followed by a receive and new timing data before anything else is sent.
				USBDevice.getFirstWordByteLSB(2, sendEightSampleClocksBetweenFourDivbool);
				if (sendEightSampleClocksBetweenFourDivbool != previousDivEight)
				{
					USBDevice.setScope();
				}
				USBDevice.dataOut[1] = (byte)01;
				USBDevice.dataOut[0] = (byte)06;
				USBDevice.dataOut[3] = (byte)divFourCount;
				if (divFourCount != previousDivFour)
				{
					USBDevice.send();
					USBDevice.receive();
					getHardwareBasedTimingData();
				}
				// Four receives follow a sample-rate change here, against one in
				// adjustSamplingrate1.
				if (freq != previousDDSFreq)
				{
					sendSampleRate(freq);
					USBDevice.receive();
					USBDevice.receive();
					USBDevice.receive();
					USBDevice.receive();
					getHardwareBasedTimingData();
				}
				// taking care of the commicartions the afer the resive commmands
				USBDevice.setEndpoints(2, 0x86);
			}
			// Recorded after sending, so the next call sends only the settings that differ.
			previousDivEight = sendEightSampleClocksBetweenFourDivbool;
			previousDivFour = divFourCount;
			previousDDSFreq = freq;
			// The bin search and the alias fold count read the rate as SignalGenerator.samplingRate
			// (twice nyquist), so it must be set before a record is analysed.
			SignalGenerator.samplingRate = conversionRate;
			// nyquist is recomputed from the final conversionRate. In software timing this is half
			// the timer-driven rate, not the DDS rate.
			nyquist = conversionRate / 2;
		}


		/// <summary>
		/// Same flow as adjustSamplingrate, with three differences. Software timing uses a 10 MHz
		/// DDS, divFourCount 16 and a fixed length of 4096. Hardware timing above 100 Hz takes its
		/// rate from get_sampling_rate with fftLength. Only one receive follows a sample-rate
		/// change. SignalGenerator.samplingRate is not written here.
		/// </summary>
		private void adjustSamplingrate1()
		{
			bool sendEightSampleClocksBetweenFourDivbool = false;
			int divFourCount = 16;
			double freq = 0.0;
			if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
			{
				sendEightSampleClocksBetweenFourDivbool = false;
				divFourCount = 16;
				freq = 10000000;
				if (freq != previousDDSFreq)
				{
					sendSampleRate(freq);
				}
				USBDevice.getFirstWordByteLSB(2, sendEightSampleClocksBetweenFourDivbool);
				if (sendEightSampleClocksBetweenFourDivbool != previousDivEight)
				{
					USBDevice.setScope();
				}
				USBDevice.dataOut[1] = (byte)01;
				USBDevice.dataOut[0] = (byte)06;
				USBDevice.dataOut[3] = (byte)divFourCount;
				if (divFourCount != previousDivFour)
				{
					USBDevice.send();
				}
				SignalGenerator.hardwareBasedTiming = false;
				lowFreqFFtLength = SignalGenerator.memorySize;
				conversionRate = ArbitraryGenerator.signalFrequency * lowFreqFFtLength;
				while (conversionRate > 4096)
				{
					lowFreqFFtLength /= 2;
					conversionRate = ArbitraryGenerator.signalFrequency * lowFreqFFtLength;
				}
				// The length is fixed at 4096, so conversionRate is 4096 samples per signal
				// period. At 10 Hz that gives 40960 samples/s and a timer interval of (int)24.4 =
				// 24 µs.
				lowFreqFFtLength = 4096;
				conversionRate = ArbitraryGenerator.signalFrequency * lowFreqFFtLength;
				double period = (1000000.0 / conversionRate);
				microTimerInterval = (int)period;
				sampleClock.Interval = microTimerInterval;
				signal1 = new double[lowFreqFFtLength];
				signal2 = new double[lowFreqFFtLength];
			}
			else
			{
				SignalGenerator.hardwareBasedTiming = true;
				if (ArbitraryGenerator.signalFrequency < 100)
				{
					double scalingFrequency = (SignalGenerator.memorySize * ArbitraryGenerator.signalFrequency);
					int count = (int)Math.Log(ArbitraryGenerator.signalFrequency, 2);
					scalingFrequency = scalingFrequency / Math.Pow(2, count);
					sendEightSampleClocksBetweenFourDivbool = true;
					divFourCount = 18;
					freq = 32 * scalingFrequency;
					conversionRate = scalingFrequency;
				}
				else
				{
					freq = get_sampling_rate(ArbitraryGenerator.signalFrequency, fftLength);
					conversionRate = freq;
				}
				USBDevice.getFirstWordByteLSB(2, sendEightSampleClocksBetweenFourDivbool);
				if (sendEightSampleClocksBetweenFourDivbool != previousDivEight)
				{
					USBDevice.setScope();
				}
				USBDevice.dataOut[1] = (byte)01;
				USBDevice.dataOut[0] = (byte)06;
				USBDevice.dataOut[3] = (byte)divFourCount;
				if (divFourCount != previousDivFour)
				{
					USBDevice.send();
					USBDevice.receive();
					getHardwareBasedTimingData();
				}
				if (freq != previousDDSFreq)
				{
					sendSampleRate(freq);
					USBDevice.receive();
					getHardwareBasedTimingData();
				}
				// taking care of the commicartions the afer the resive commmands
				USBDevice.setEndpoints(2, 0x86);
			}
			previousDivEight = sendEightSampleClocksBetweenFourDivbool;
			previousDivFour = divFourCount;
			previousDDSFreq = freq;
			nyquist = conversionRate / 2;
		}

		#endregion

		#region Button events
		/// <summary>
		/// Only raises stopPlotting and marks the button as paused. Nothing here resets either one.
		/// </summary>
		private void buttonStopSweep_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			stopPlotting = true;
			buttonStopSweep.Background = paint.getOnBrush();
			buttonStopSweep.Content = "Paused";
		}

		private void buttonClear_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			clearScreen();
		}
		#endregion

		#region remove lines
		/// <summary>
		/// Resets the starting x the same way the refresh does, then takes every drawn segment off
		/// mainGrid. It walks gainLine.Length entries, so phaseLine and ImpedanceLine must be at
		/// least that long. The arrays keep their Line objects after removal.
		/// </summary>
		private void removeLines()
		{
			// give it a start x- cordinate of the screen
			if (!linearSweep)
			{
				double totalResidue = stopFrequency / plotStartFrequency;
				double totalOrderOFMagnitute = Math.Log10(totalResidue);

				double presentResidue = startingFrequency / plotStartFrequency;
				double presentOrderOFmagnitute = Math.Log10(presentResidue);
				previousXCoordinate = (bodeScreenWidth * presentOrderOFmagnitute / totalOrderOFMagnitute + borderScreen.Margin.Left);
			}
			else
			{
				previousXCoordinate = borderScreen.Margin.Left;
			}
			if (gainLine != null)
			{
				for (int i = 0; i < gainLine.Length; i++)
				{
					if (gainLine[i] != null)
					{
						mainGrid.Children.Remove(gainLine[i]);

					}
					if (phaseLine[i] != null)
					{
						mainGrid.Children.Remove(phaseLine[i]);
					}

					if (ImpedanceLine[i] != null)
					{
						mainGrid.Children.Remove(ImpedanceLine[i]);
					}
				}
			}
		}



		#endregion
	}
}
