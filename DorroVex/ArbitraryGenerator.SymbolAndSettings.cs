/*
 * Part of the generator window. It formats the offset box in the chosen unit and runs a periodic
 * update handler. That handler acts on flags other handlers leave behind: it runs a pending
 * calibration, loads an edited waveform into the sample buffers, and refreshes the time label. It
 * also calls getTheSymbol, which draws a small pixel preview of the current wave into
 * arbStandardPlot.standardWave. Settings and both edited waveforms are saved to, and recalled
 * from, a text file with a fixed line layout, so the save and recall methods must keep the same
 * order. The rest handles buttons and mouse-wheel stepping of the sweep stop frequency.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace DorroVex
{
	public partial class ArbitraryGenerator : Window
	{
		#region a method that shows the offset in the selected unit

		/// <summary>
		/// Index 10000 shows dcLevel instead of offset. Unit index 0 shows whole millivolts and any
		/// other index shows volts to three decimals. For example, 1500 shows as "1500" with "mV",
		/// or as "1.500" with "V".
		/// </summary>
		void getIndexAdjustedTextBoxOffsetContent()
		{
			if (signalIndex == 10000)
			{
				if (offsetUnitIndex == 0)
				{
					textBoxOffset.Text = string.Format("{0:0}", dcLevel);
					buttonOffsetUnit.Content = "mV";
					return;
				}

				textBoxOffset.Text = string.Format("{0:0.000}", dcLevel / 1000d);
				buttonOffsetUnit.Content = "V";
				return;
			}

			if (offsetUnitIndex == 0)
			{
				textBoxOffset.Text = string.Format("{0:0}", offset);
				buttonOffsetUnit.Content = "mV";
				return;
			}

			textBoxOffset.Text = string.Format("{0:0.000}", offset / 1000d);
			buttonOffsetUnit.Content = "V";
		}

		#endregion

		#region logic to indicate when to start drawing frame and a timer that indicates how many frames in a second to start

		/// <summary>
		/// Runs on each tick. Work asked for by a button or by recall is done here on the next
		/// tick, not in the click handler.
		/// </summary>
		void update(object o, EventArgs sender)
		{
			// In demo setup, a change of sampling rate is pushed into the frequency box by writing
			// the text twice with ±0.01. The two texts differ, so the box sees a change even when
			// signalFrequency itself is unchanged. The text is written in the unit the box shows,
			// since the box's handler scales what it reads by that unit.
			if (calibrationWindow.setUpIsForDemo)
			{
				// Outside index 1000, demo setup raises the sine upper limit to 1e7. The box is
				// then rewritten only when the sampling rate has changed since the last tick.
				if (signalIndex != 1000)
				{
					sineFrequencyUpperLimit = 1e7;

					if (previousAdcClockRate != SignalGenerator.samplingRate)
					{
						getIndexAdjustedTextBoxFrequencyContent(signalFrequency + 0.01);
						// previousAdcClockRate is stored between the two writes, so the second
						// write still belongs to the same rate change, and the next tick sees no
						// change.
						previousAdcClockRate = SignalGenerator.samplingRate;
						getIndexAdjustedTextBoxFrequencyContent(signalFrequency - 0.01);
					}
				}
			}

			// The date text is left-aligned and padded to 155 characters. It changes at most once
			// a minute, so the comparison below rewrites the label only then.
			string time = string.Format("{0,-155}", DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));

			if (previousTime != time)
			{
				labelTime.Content = time;
				previousTime = time;
			}

			if (arbgenIsbeingcalibrated)
			{
				// The flag is cleared before the long calibration call, so a later tick does not
				// start calibration again. SignalGenerator.calibrationIsBeingDone stays true only
				// while calibrateArbGen runs.
				arbgenIsbeingcalibrated = false;
				SignalGenerator.calibrationIsBeingDone = true;
				calibrate.calibrateArbGen();
				SignalGenerator.calibrationIsBeingDone = false;
				// Removes the label that buttoncalibrate_Click added, then reset brings the
				// generator back to its normal state.
				mainGrid.Children.Remove(labelCal);
				reset();
			}

			// When neither the standard nor the arbitrary mode is set, arbitrary mode is chosen
			// and getSetup runs once. Later ticks skip this because arbgen is now true.
			if (!standard && !arbgen)
			{
				arbgen = true;
				getSetup();
			}

			// The edited wave is sent once each time it is chosen, applied or recalled (getSetup
			// clears dataIsSentToHardware for index 1000): newSignal over the edited memory size at
			// the edited rate, as Generator.loadWave sends it, and arbPoints keeps what was sent.
			if (!standard && !arbSignalPlot.dataIsSentToHardware)
			{
				// Copies arbDataSize samples into both arbPoints and signal, so the preview and
				// the output buffer hold the same data.
				for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
				{
					arbSignalPlot.arbPoints[i] = signal[i] = arbSignalPlot.newSignal[i];
				}
				hardwareMemorySize = arbSignalPlot.signalPlotMemorySize;
				arbSamplingFreq = arbSignalPlot.editedSignalsamplingrate;
				updateArbpoints();
				arbSignalPlot.dataIsSentToHardware = true;
				// The preview is rebuilt from arbPoints, which now holds the data just sent.
				getTheSymbolOfTheSignal();
			}

			if (updateModulatingSignal)
			{
				// Each time a modulating signal is rebuilt, the burst divider goes back to 1 and
				// the burst rate to its default.
				burstMemoryCycleDivider = 1;
				burstSamplingFrequency = burstDefaultSamplingFrequency;
				getModulatingSignal();
			}

			// Another window sets this flag to ask for a new preview. It is cleared only after the
			// preview is built.
			if (arbSignalPlot.canUpdateTheSymolOfData)
			{
				getTheSymbolOfTheSignal();
				arbSignalPlot.canUpdateTheSymolOfData = false;
			}

			// mClock counts 0 to 9 and wraps, so each branch below fires once every ten ticks.
			mClock++;
			mClock %= 10;

			// In this mode signalFrequency is set to 20000 when mClock is 0 and to 123456 when
			// mClock is 5. It keeps that value on the ticks in between, and getSignal runs twice
			// on every tick.
			if (displayPathOfMobilesPeakToPeakAmplitudes)
			{
				if (mClock == 0)
				{
					signalFrequency = 20000d;
				}

				getSignal();

				if (mClock == 5)
				{
					signalFrequency = 123456d;
				}

				getSignal();
			}
		}

		#endregion

		#region a method used to construct a standard or an arbitrary waveform

		/// <summary>
		/// The preview is built only when InitializeTheInstrument.dll is false.
		/// </summary>
		static void getTheSymbolOfTheSignal()
		{
			if (!InitializeTheInstrument.dll) getTheSymbol();
		}

		/// <summary>
		/// Writes one row value per column into standardWave, for pwStandard columns. Rows run from
		/// 0 at the top to phStandard at the bottom, so a smaller value is drawn higher. The
		/// arbitrary branch returns early and skips the final clamp and the ready flag.
		/// </summary>
		static void getTheSymbol()
		{
			if (!standard)
			{
				// Takes every decimationFactor-th sample of arbPoints. For example, with
				// arbDataSize 4096 and pwStandard 128 the factor is 32. A sample of 0 maps to row
				// phStandard and amplitudeResolution maps to row 0.
				int decimationFactor = arbSignalPlot.arbDataSize / arbStandardPlot.pwStandard;
				double memoryToPixel = arbStandardPlot.phStandard * 1d / arbSignalPlot.amplitudeResolution;

				for (int t = 0; t < arbStandardPlot.pwStandard; t++)
				{
					arbStandardPlot.standardWave[t] = (int)(arbStandardPlot.phStandard - memoryToPixel * arbSignalPlot.arbPoints[t * decimationFactor]);
				}
				return;
			}

			// Converts amplitude and offset to pixels. For example, with phStandard 60,
			// amplitudeMaxLimit 10000 and amplitude 5000, peakToPeak is 30. With offset 0 the
			// centre line oneHalfSignalHeight is row 30. A positive offset moves the centre line
			// up.
			double peakToPeak = peakToPeakAmplitude * arbStandardPlot.phStandard / amplitudeMaxLimit;
			double oneHalfPeakToPeak = peakToPeak / 2;
			double oneHalfSignalHeight = arbStandardPlot.phStandard / 2 - arbStandardPlot.phStandard * (offset / amplitudeMaxLimit);

			double omega = 1d;
			double inc = peakToPeak / arbStandardPlot.pwStandard;

			switch (signalIndex)
			{
				case 0:

					// One full sine period across the preview, started at the centre line.
					omega = 2 * Math.PI / (arbStandardPlot.pwStandard);
					double DCPosition = oneHalfSignalHeight;

					for (int t = 0; t < arbStandardPlot.pwStandard; t++)
					{
						arbStandardPlot.standardWave[t] = (int)(DCPosition - oneHalfPeakToPeak * Math.Sin(omega * t));
					}

					break;

				case 1:

					// Square wave: columns up to adjustedDutyCycle percent of the width sit at the
					// top level, and the rest sit at the bottom level.
					int midpoint = adjustedDutyCycle * arbStandardPlot.pwStandard / 100;
					DCPosition = oneHalfSignalHeight;
					int position = (int)(DCPosition - oneHalfPeakToPeak);
					int position1 = (int)(DCPosition + oneHalfPeakToPeak);

					for (int t = 0; t < arbStandardPlot.pwStandard; t++)
					{
						if (t <= midpoint)
						{
							arbStandardPlot.standardWave[t] = position;
						}
						else
						{
							arbStandardPlot.standardWave[t] = position1;
						}
					}

					break;

				case 5:

					DCPosition = oneHalfSignalHeight;

					// Noise: each column takes a fresh random value around the centre. The spread
					// is π times a quarter of peakToPeak, so it covers about 0.79 of the full
					// height.
					double gaussianPeakToPeak = oneHalfPeakToPeak / 2;

					Random rd = new Random();

					for (int t = 0; t < arbStandardPlot.pwStandard; t++)
					{
						arbStandardPlot.standardWave[t] = (int)(DCPosition - Math.PI * (rd.NextDouble() - 0.5) * gaussianPeakToPeak);
					}

					break;

				case 20: // duty cycle

					// Triangle with a duty cycle. It rises over temp1 columns from the bottom
					// (DCPosition) to the top, then falls over temp2 columns. start is chosen so
					// that at t = temp1 the fall begins at DCPosition - peakToPeak. At t =
					// pwStandard it ends at DCPosition, since start + pwStandard*per2 = DCPosition
					// - peakToPeak + temp2*per2.
					int temp1 = dutyCycle * arbStandardPlot.pwStandard / 100;
					int temp2 = arbStandardPlot.pwStandard - temp1;
					double per1 = peakToPeak / temp1;
					double per2 = peakToPeak / temp2;
					DCPosition = oneHalfSignalHeight + oneHalfPeakToPeak;
					int start = (int)(DCPosition - peakToPeak - temp1 * per2);

					for (int t = 0; t < arbStandardPlot.pwStandard; t++)
					{
						if (t <= temp1)
						{
							arbStandardPlot.standardWave[t] = (int)(DCPosition - t * per1);
						}
						else
						{
							arbStandardPlot.standardWave[t] = (int)(start + t * per2);
						}
					}

					break;

				case 21:

					// Ramp that starts at the top row y1 and moves down by inc per column. Over
					// pwStandard columns it covers peakToPeak.
					DCPosition = oneHalfSignalHeight + oneHalfPeakToPeak;

					int y1 = (int)(DCPosition - peakToPeak);

					for (int t = 0; t < arbStandardPlot.pwStandard; t++)
					{
						arbStandardPlot.standardWave[t] = (int)(y1 + inc * t);
					}

					break;

				case 22:
					// The opposite ramp: it starts at the bottom level and moves up by inc per
					// column.
					DCPosition = oneHalfSignalHeight + oneHalfPeakToPeak;

					for (int t = 0; t < arbStandardPlot.pwStandard; t++)
					{
						arbStandardPlot.standardWave[t] = (int)(DCPosition - inc * t);
					}

					break;

				case 30:

					// Modulated forms plot every offsetIndex-th sample of signal, scaled so that a
					// sample equal to digitalPeak reaches half the height. For example, with
					// modulationTriggerMemoryLocation 4096 and pwStandard 128, offsetIndex is 32.
					DCPosition = oneHalfSignalHeight + oneHalfPeakToPeak;
					oneHalfPeakToPeak /= digitalPeak;

					int offsetIndex = modulationTriggerMemoryLocation / arbStandardPlot.pwStandard;

					for (int t = 0; t < arbStandardPlot.pwStandard; t++)
					{
						arbStandardPlot.standardWave[t] = (int)(DCPosition - oneHalfPeakToPeak * signal[offsetIndex * t]);
					}
					break;

				case 31: // BPSK

					// Same sampling of signal as index 30.
					DCPosition = oneHalfSignalHeight + oneHalfPeakToPeak;
					oneHalfPeakToPeak /= digitalPeak;

					offsetIndex = modulationTriggerMemoryLocation / arbStandardPlot.pwStandard;

					for (int t = 0; t < arbStandardPlot.pwStandard; t++)
					{
						arbStandardPlot.standardWave[t] = (int)(DCPosition - oneHalfPeakToPeak * signal[offsetIndex * t]);
					}
					break;

				case 33: // FM signal

					// Chirp. With linearSweep the phase rate grows by fr per column. Otherwise the
					// phase follows (0.999^t - 1)/ln 0.999, which grows ever more slowly. The
					// result is built in ws first, so that it can be copied either forward or
					// mirrored.
					int[] ws = new int[arbStandardPlot.pwStandard];

					double fr = 0.005;
					double t1 = 2 * Math.PI / arbStandardPlot.pwStandard;

					DCPosition = oneHalfSignalHeight;

					if (linearSweep)
					{
						fr /= 2;

						for (int t = 0; t < arbStandardPlot.pwStandard; ++t)
						{
							double t3 = fr * t;
							ws[t] = (int)(DCPosition - oneHalfPeakToPeak * Math.Sin(t * (t1 + t3)));
						}
					}
					else
					{
						fr = 0.999;
						t1 /= 10;

						for (int t = 0; t < arbStandardPlot.pwStandard; ++t)
						{
							double t4 = (Math.Pow(fr, t) - 1) / Math.Log(fr);
							ws[t] = (int)(DCPosition - oneHalfPeakToPeak * Math.Sin(t * (t1 * t4)));
						}
					}

					// sweepDirection true keeps the order as built. false reverses it, so the
					// frequency change runs the other way.
					if (sweepDirection)
					{
						for (int t = 0; t < arbStandardPlot.pwStandard; ++t)
						{
							arbStandardPlot.standardWave[t] = ws[t];
						}
					}
					else
					{
						for (int t = 0; t < arbStandardPlot.pwStandard; ++t)
						{
							arbStandardPlot.standardWave[t] = ws[arbStandardPlot.pwStandard - t - 1];
						}
					}

					break;

				case 34: // Pulse

					// omega gives 30 cycles per full width. Only the first fifth is drawn as a
					// sine, which shows six cycles, and the rest stays flat at the centre line.
					omega = 30 * 2 * Math.PI / arbStandardPlot.pwStandard;
					DCPosition = oneHalfSignalHeight;

					for (int t = 0; t < arbStandardPlot.pwStandard / 5; t++)
					{
						arbStandardPlot.standardWave[t] = (int)(DCPosition - oneHalfPeakToPeak * Math.Sin(omega * t));
					}

					for (int t = arbStandardPlot.pwStandard / 5; t < arbStandardPlot.pwStandard; t++)
					{
						arbStandardPlot.standardWave[t] = (int)(DCPosition);
					}

					break;

				case 40: // Sinc

					// Sinc. The right half is computed from the centre outwards, and each value is
					// mirrored one column further right on the left side, so the left half fills
					// columns down to 2. t2 fixes how many zero crossings fit in the width.
					int halfDataSize = arbStandardPlot.pwStandard / 2;

					arbStandardPlot.standardWave[halfDataSize] = (int)(oneHalfSignalHeight - oneHalfPeakToPeak);

					double t2 = 2 * zeroCrossings * Math.PI / arbStandardPlot.pwStandard;

					for (int t = 1; t < halfDataSize; t++)
					{
						double t5 = t * t2;
						arbStandardPlot.standardWave[t + halfDataSize] = (int)(oneHalfSignalHeight - peakToPeak * Math.Sin(t5) / t5);
						arbStandardPlot.standardWave[halfDataSize - t + 1] = arbStandardPlot.standardWave[t + halfDataSize];
					}

					// The loop never writes columns 0 and 1, so both are copied from column 2. The
					// order matters: column 1 reads column 0 after column 0 has been set.
					arbStandardPlot.standardWave[0] = arbStandardPlot.standardWave[2];
					arbStandardPlot.standardWave[1] = arbStandardPlot.standardWave[0];

					break;

				case 41:

					// Rising exponential. dampingFactor is how many time constants fit in the
					// width, so at the last column the exponent is about -dampingFactor. It starts
					// at the top row, DCPosition, and moves down toward DCPosition + peakToPeak.
					double scalingFactor = dampingFactor / arbStandardPlot.pwStandard;
					DCPosition = oneHalfSignalHeight - oneHalfPeakToPeak;

					for (int t = 0; t < arbStandardPlot.pwStandard; ++t)
					{
						arbStandardPlot.standardWave[t] = (int)(peakToPeak - peakToPeak * Math.Pow(Math.E, -t * scalingFactor) + DCPosition);
					}
					break;

				case 42:

					// The decaying form: it starts at DCPosition + peakToPeak and moves toward
					// DCPosition.
					scalingFactor = dampingFactor / arbStandardPlot.pwStandard;
					DCPosition = oneHalfSignalHeight - oneHalfPeakToPeak;

					for (int t = 0; t < arbStandardPlot.pwStandard; ++t)
					{
						arbStandardPlot.standardWave[t] = (int)(peakToPeak * Math.Pow(Math.E, -t * scalingFactor) + DCPosition);
					}
					break;

				case 43: // to generate ECG signal

					// ECG-like trace built from segments given as fractions of the width. P covers
					// 7.5% to 17.5%, Q covers 40% to 45%, the R rise 45% to 50%, the R fall 50% to
					// 55%, the S return 55% to 60%, and T covers 65% to 85%. Columns outside these
					// segments stay on the centre line.
					halfDataSize = arbStandardPlot.pwStandard / 2;

					int p1 = (int)(0.15 * halfDataSize);
					int p2 = (int)(0.35 * halfDataSize);

					int Q1 = (int)(0.40 * arbStandardPlot.pwStandard);
					int Q2 = (int)(0.45 * arbStandardPlot.pwStandard);

					int R1 = (int)(0.50 * arbStandardPlot.pwStandard);
					int R2 = (int)(0.55 * arbStandardPlot.pwStandard);

					int S1 = (int)(0.60 * arbStandardPlot.pwStandard);
					int S2 = (int)(0.65 * arbStandardPlot.pwStandard);

					int T1 = (int)(0.85 * arbStandardPlot.pwStandard);

					double Qamp = 0.10;
					double Ramp = 0.07;
					double Samp = 0.15;
					double Tamp = 0.20;

					for (int t = 0; t < arbStandardPlot.pwStandard; t++)
					{
						// Each column starts on the centre line, then at most one segment offset
						// is subtracted. The continue statements make the segments exclusive.
						arbStandardPlot.standardWave[t] = (int)oneHalfSignalHeight;

						if (t >= p1 && t < p2)
						{
							double p3 = ((double)t - (double)p1) / (p2 - p1 + 1);
							arbStandardPlot.standardWave[t] -= (int)(Qamp * peakToPeak * Math.Sin(Math.PI * Math.Pow(1 - p3, 0.8)));

							continue;
						}

						if (t >= Q1 && t < Q2)
						{
							double p4 = ((double)t - (double)Q1) / (Q2 - Q1 + 1);
							arbStandardPlot.standardWave[t] -= (int)(-Ramp * peakToPeak * p4);

							continue;
						}

						if (t >= Q2 && t < R1)
						{
							double p5 = ((double)t - (double)Q2) / (R1 - Q2 + 1);
							arbStandardPlot.standardWave[t] -= (int)((1 + Ramp) * peakToPeak * p5 - Ramp * peakToPeak);

							continue;
						}

						if (t >= R1 && t < R2)
						{
							double p6 = ((double)t - (double)R1) / (R2 - R1 + 1);
							arbStandardPlot.standardWave[t] -= (int)((1 + Samp) * peakToPeak * (1 - p6) - Samp * peakToPeak);

							continue;
						}

						if (t >= R2 && t < S1)
						{
							double p7 = ((double)t - (double)R2) / (S1 - R2 + 1);
							arbStandardPlot.standardWave[t] -= (int)((-Samp) * peakToPeak * (1 - p7));

							continue;
						}

						if (t >= S2 && t < T1)
						{
							double p8 = ((double)t - (double)S2) / (T1 - S2 + 1);
							arbStandardPlot.standardWave[t] -= (int)(Tamp * peakToPeak * Math.Sin(Math.PI * Math.Pow(1 - p8, 0.8)));

							continue;
						}
					}

					break;

				case 44:

					// Pulse train: columns up to the duty-cycle point sit peakToPeak above the
					// centre, and the rest sit on the centre line.
					int midpoint1 = adjustedDutyCycle * arbStandardPlot.pwStandard / 100;
					DCPosition = oneHalfSignalHeight;
					int position2 = (int)(DCPosition - 2 * oneHalfPeakToPeak);

					for (int t = 0; t < arbStandardPlot.pwStandard; t++)
					{
						if (t <= midpoint1)
						{
							arbStandardPlot.standardWave[t] = position2;
						}
						else
						{
							arbStandardPlot.standardWave[t] = (int)DCPosition;
						}
					}

					break;

				case 301:

					// Same sampling of signal as index 30.
					DCPosition = oneHalfSignalHeight + oneHalfPeakToPeak;
					oneHalfPeakToPeak /= digitalPeak;

					offsetIndex = modulationTriggerMemoryLocation / arbStandardPlot.pwStandard;

					for (int t = 0; t < arbStandardPlot.pwStandard; t++)
					{
						arbStandardPlot.standardWave[t] = (int)(DCPosition - oneHalfPeakToPeak * signal[offsetIndex * t]);
					}
					break;

				case 330:

					// Two periods, with the phase flipped by π after the middle column.
					omega = 4 * Math.PI / arbStandardPlot.pwStandard;
					DCPosition = oneHalfSignalHeight;

					for (int t = 0; t < arbStandardPlot.pwStandard; t++)
					{
						double phase = 0d;

						if (t > arbStandardPlot.pwStandard / 2)
						{
							phase = Math.PI;
						}

						arbStandardPlot.standardWave[t] = (int)(DCPosition - oneHalfPeakToPeak * Math.Sin(omega * t + phase));
					}
					break;

				case 331:

					// Two periods at the base rate in the first half. The second half uses three
					// times that rate.
					omega = 4 * Math.PI / arbStandardPlot.pwStandard;
					DCPosition = oneHalfSignalHeight;

					for (int t = 0; t < arbStandardPlot.pwStandard; t++)
					{
						int harmonic = 1;

						if (t > arbStandardPlot.pwStandard / 2)
						{
							harmonic = 3;
						}

						arbStandardPlot.standardWave[t] = (int)(DCPosition - oneHalfPeakToPeak * Math.Sin(harmonic * omega * t));
					}
					break;

				case 332:

					// Four periods, with the amplitude halved in the second half.
					omega = 8 * Math.PI / arbStandardPlot.pwStandard;
					DCPosition = oneHalfSignalHeight;

					for (int t = 0; t < arbStandardPlot.pwStandard; t++)
					{
						double amplitudeFactor = 1d;

						if (t > arbStandardPlot.pwStandard / 2)
						{
							amplitudeFactor = 0.5;
						}

						arbStandardPlot.standardWave[t] = (int)(DCPosition - amplitudeFactor * oneHalfPeakToPeak * Math.Sin(omega * t));
					}
					break;

				case 10000:

					// Flat line at the offset level.
					DCPosition = oneHalfSignalHeight;

					for (int t = 0; t < arbStandardPlot.pwStandard; t++)
					{
						arbStandardPlot.standardWave[t] = (int)DCPosition;
					}

					break;

				// Other indices leave standardWave as it was before this call.
				default:
					break;
			}

			// Keeps every standard preview inside rows 1 to phStandard-1, whatever the amplitude
			// or offset.
			for (int t = 0; t < arbStandardPlot.pwStandard; t++)
			{
				if (arbStandardPlot.standardWave[t] < 1)
				{
					arbStandardPlot.standardWave[t] = 1;
				}

				if (arbStandardPlot.standardWave[t] > arbStandardPlot.phStandard - 1)
				{
					arbStandardPlot.standardWave[t] = arbStandardPlot.phStandard - 1;
				}
			}

			// Another part of the code reads this flag to know a new preview is ready.
			newStandardWaveIsReady = true;
		}

		#endregion

		#region a method for saving settings

		// this method is used to restore running instrument status

		void buttonSaveSetting_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// The dialog opens in a subfolder of the user's documents folder.
				SaveFileDialog sfd = new SaveFileDialog();
				sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
				sfd.Filter = "(*.txt)|*.txt";
				sfd.FileName = "ArbSettings.txt";
				sfd.DefaultExt = ".txt";

				if ((bool)sfd.ShowDialog())
				{
					int configurationDataSize = 50;

					var filename = sfd.FileName;

					var lines = new string[2 * arbSignalPlot.arbDataSize + configurationDataSize];

					lines[0] = Convert.ToString(signalIndex);
					lines[1] = Convert.ToString(signalFrequency);
					lines[2] = Convert.ToString(offset);
					lines[3] = Convert.ToString(peakToPeakAmplitude);
					lines[4] = Convert.ToString(dutyCycle);
					lines[5] = Convert.ToString(dampingFactor);
					lines[6] = Convert.ToString(zeroCrossings);
					lines[7] = Convert.ToString(frequencyUnitIndex);
					lines[8] = Convert.ToString(offsetUnitIndex);
					lines[9] = Convert.ToString(amplitudeUnitIndex);
					lines[10] = Convert.ToString(stackPanelIndex);
					lines[11] = Convert.ToString(modulationIndex);
					lines[12] = Convert.ToString(messageSignalIndex);
					lines[13] = Convert.ToString(carrierFrequency);
					lines[14] = Convert.ToString(sweepDirection);
					lines[15] = Convert.ToString(sweepStartFrequency);
					lines[16] = Convert.ToString(sweepStopFrequency);
					lines[17] = Convert.ToString(sweepTime);
					lines[18] = Convert.ToString(sweepStopFrequencyUnitIndex);
					lines[19] = Convert.ToString(sweepTimeUnitIndex);
					lines[20] = Convert.ToString(linearSweep);
					lines[21] = Convert.ToString(burstCount);
					lines[22] = Convert.ToString(messageSignalPhase);
					lines[23] = Convert.ToString(burstRate);
					lines[24] = Convert.ToString(burstGated);
					lines[25] = Convert.ToString(singleBurst);
					lines[26] = Convert.ToString(ASKZeroAmplitude);
					lines[27] = Convert.ToString(ASKZeroAmplitudeUnitIndex);
					lines[28] = Convert.ToString(shiftKeyingGated);
					lines[29] = Convert.ToString(shiftKeying);
					lines[30] = Convert.ToString(shiftKeyingRate);
					lines[31] = Convert.ToString(filterBypass);
					lines[32] = Convert.ToString(shiftKeyingCarrierSignalIndex);
					lines[33] = Convert.ToString(shiftKeyingHopSignalIndex);
					lines[34] = Convert.ToString(arbGenCalOffsetvalue);
					lines[35] = Convert.ToString(frequencyCorrectionFactor);
					lines[36] = Convert.ToString(digitalModulationCarrierFrequency);
					lines[37] = Convert.ToString(digitalModulationCarrierPhase);
					lines[38] = Convert.ToString(digitalModulationCarrierDutyCycle);
					lines[39] = Convert.ToString(digitalModulationCarrierZeroCrossings);
					lines[40] = Convert.ToString(digitalModulationCarrierdampingFactor);
					lines[41] = Convert.ToString(digitalModulationHopFrequency);
					lines[42] = Convert.ToString(digitalModulationHopPhase);
					lines[43] = Convert.ToString(digitalModulationHopDutyCycle);
					lines[44] = Convert.ToString(digitalModulationHopZeroCrossings);
					lines[45] = Convert.ToString(digitalModulationHopdampingFactor);
					lines[46] = Convert.ToString(arbSignalPlot.signalPlotMemorySize);
					lines[47] = Convert.ToString(arbSignalPlot.editedSignalsamplingrate);

					for (int t = configurationDataSize; t < arbSignalPlot.arbDataSize + configurationDataSize; t++)
					{
						lines[t] = Convert.ToString(arbSignalPlot.newSignal[t - configurationDataSize]);
					}

					// temp turns the line index back into a sample index that starts at 0.
					for (int t = arbSignalPlot.arbDataSize + configurationDataSize; t < 2 * arbSignalPlot.arbDataSize + configurationDataSize; t++)
					{
						int temp = t - (arbSignalPlot.arbDataSize + configurationDataSize);
						lines[t] = Convert.ToString(editedMessageSignal[temp]);
					}

					// Any exception here, including a write failure, ends in a message box.
					File.WriteAllLines(filename, lines);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Title);
			}
		}

		#endregion

		#region a method for recalling settings

		void buttonRecallSetting_Click(object sender, RoutedEventArgs e)
		{
			// Recall is refused while the scope or the generator is calibrating, or while the
			// generator is off.
			if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
			{
				try
				{
					OpenFileDialog ofd = new OpenFileDialog();
					ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
					ofd.Filter = "(*.txt)|*.txt";
					ofd.DefaultExt = ".txt";

					if ((bool)ofd.ShowDialog())
					{
						int configurationDataSize = 50;

						var filename = ofd.FileName;

						// The buffer has a fixed size. A longer file throws inside the loop, and a
						// shorter one leaves the remaining entries null.
						var lines = new string[2 * arbSignalPlot.arbDataSize + configurationDataSize];

						{
							int t = 0;

							foreach (var line in File.ReadAllLines(filename))
							{
								lines[t] = line;
								t++;
							}
						}

						// The file is read fully before preReset, so an unreadable or oversized
						// file fails before any state is touched. A parse error in the settings
						// below still leaves the state partly replaced. The message window is
						// asked to close only here, once the file has been read, so a cancelled
						// or unreadable recall leaves the window of the signal in use open.
						closeMessageWindow = true;
						preReset();

						if (messageSignalWindowIsAdded)
						{
							// The open message window is asked to reset its information after the
							// recall.
							messageSignalInfoResetIsRequired = true;
						}

						recallIsCalled = true;

						// These reads must follow the same positions as the save. Conversion uses
						// the current culture, as the save did.
						signalIndex = Convert.ToInt16(lines[0]);
						signalFrequency = Convert.ToDouble(lines[1]);
						offset = Convert.ToDouble(lines[2]);
						peakToPeakAmplitude = Convert.ToDouble(lines[3]);
						dutyCycle = Convert.ToInt16(lines[4]);
						dampingFactor = Convert.ToDouble(lines[5]);
						zeroCrossings = Convert.ToInt16(lines[6]);
						frequencyUnitIndex = Convert.ToInt16(lines[7]);
						offsetUnitIndex = Convert.ToInt16(lines[8]);
						amplitudeUnitIndex = Convert.ToInt16(lines[9]);
						stackPanelIndex = Convert.ToInt16(lines[10]);
						modulationIndex = Convert.ToDouble(lines[11]);
						messageSignalIndex = Convert.ToInt16(lines[12]);
						carrierFrequency = Convert.ToDouble(lines[13]);
						sweepDirection = Convert.ToBoolean(lines[14]);
						sweepStartFrequency = Convert.ToDouble(lines[15]);
						sweepStopFrequency = Convert.ToDouble(lines[16]);
						sweepTime = Convert.ToDouble(lines[17]);
						sweepStopFrequencyUnitIndex = Convert.ToInt16(lines[18]);
						sweepTimeUnitIndex = Convert.ToInt16(lines[19]);
						linearSweep = Convert.ToBoolean(lines[20]);
						burstCount = Convert.ToInt16(lines[21]);
						messageSignalPhase = Convert.ToDouble(lines[22]);
						burstRate = Convert.ToDouble(lines[23]);
						burstGated = Convert.ToBoolean(lines[24]);
						singleBurst = Convert.ToBoolean(lines[25]);
						ASKZeroAmplitude = Convert.ToDouble(lines[26]);
						ASKZeroAmplitudeUnitIndex = Convert.ToInt16(lines[27]);
						shiftKeyingGated = Convert.ToBoolean(lines[28]);
						shiftKeying = Convert.ToBoolean(lines[29]);
						shiftKeyingRate = Convert.ToDouble(lines[30]);
						filterBypass = Convert.ToBoolean(lines[31]);
						shiftKeyingCarrierSignalIndex = Convert.ToInt16(lines[32]);
						shiftKeyingHopSignalIndex = Convert.ToInt16(lines[33]);
						arbGenCalOffsetvalue = Convert.ToDouble(lines[34]);
						frequencyCorrectionFactor = Convert.ToDouble(lines[35]);
						digitalModulationCarrierFrequency = Convert.ToDouble(lines[36]);
						digitalModulationCarrierPhase = Convert.ToDouble(lines[37]);
						digitalModulationCarrierDutyCycle = Convert.ToDouble(lines[38]);
						digitalModulationCarrierZeroCrossings = Convert.ToInt16(lines[39]);
						digitalModulationCarrierdampingFactor = Convert.ToDouble(lines[40]);
						digitalModulationHopFrequency = Convert.ToDouble(lines[41]);
						digitalModulationHopPhase = Convert.ToDouble(lines[42]);
						digitalModulationHopDutyCycle = Convert.ToDouble(lines[43]);
						digitalModulationHopZeroCrossings = Convert.ToInt16(lines[44]);
						digitalModulationHopdampingFactor = Convert.ToDouble(lines[45]);
						arbSignalPlot.signalPlotMemorySize = Convert.ToInt32(lines[46]);
						arbSignalPlot.editedSignalsamplingrate = Convert.ToDouble(lines[47]);
						// The text boxes are refreshed after their unit indices have been loaded,
						// so each value appears in its saved unit.
						getIndexAdjustedTextBoxSweepStopFrequencyContent();
						getIndexAdjustedTextBoxSweepTimeContent();
						getIndexAdjustedTextBoxOffsetContent();
						getIndexAdjustedTextBoxAmplitudeContent();
						getIndexAdjustedTextBoxASKZeroAmplitudeContent();

						// Sets previousIndex to a value that cannot equal signalIndex, so the
						// recalled index counts as a change.
						previousIndex = signalIndex + 1;

						// Samples are loaded before getSetup, so the setup uses the recalled
						// waveforms.
						for (int t = configurationDataSize; t < arbSignalPlot.arbDataSize + configurationDataSize; t++)
						{
							arbSignalPlot.newSignal[t - configurationDataSize] = Convert.ToInt16(lines[t]);
						}

						for (int t = arbSignalPlot.arbDataSize + configurationDataSize; t < 2 * arbSignalPlot.arbDataSize + configurationDataSize; t++)
						{
							int temp = t - (arbSignalPlot.arbDataSize + configurationDataSize);
							editedMessageSignal[temp] = Convert.ToInt16(lines[t]);
						}

						getSetup();

						// Set only after getSetup, once the whole file has been applied.
						settingIsBeingLoaded = true;

					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Please make sure the file name is correct.");
				}
			}
		}
		#endregion

		#region a method for button functions and other functions

		/// <summary>
		/// Reset is done only when no calibration is running and the generator is on.
		/// </summary>
		void buttonReset_Click(object sender, RoutedEventArgs e)
		{
			if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
			{
				reset();
			}
		}
		
		/// <summary>
		/// Calibration is never started in demo setup. This handler only shows the label and sets
		/// the flag, and the next update tick does the calibration.
		/// </summary>
		void buttoncalibrate_Click(object sender, RoutedEventArgs e)
		{
			if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn && !calibrationWindow.setUpIsForDemo)
			{
				// Removing before adding keeps a single copy of labelCal in the grid, even after
				// repeated clicks.
				mainGrid.Children.Remove(labelCal);
				mainGrid.Children.Add(labelCal);
				arbgenIsbeingcalibrated = true;
			}
		}

		void buttonPrint_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var dlg = new PrintDialog();

				if ((bool)dlg.ShowDialog())
				{
					var capabilities = dlg.PrintQueue.GetPrintCapabilities(dlg.PrintTicket);

					// Only the image area is used for sizing. The bitmap below is drawn at full
					// page width and at 56/99 of the page height.
					var scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / ActualWidth, capabilities.PageImageableArea.ExtentHeight / ActualHeight);

					var sz = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight * 56d / 99d);

					// Renders the whole window at 96 dpi into a bitmap the size of the window,
					// then draws that bitmap into a visual for printing.
					var rtb = new RenderTargetBitmap((int)ActualWidth, (int)ActualHeight, 96, 96, PixelFormats.Pbgra32);

					rtb.Render(this);

					var dv = new DrawingVisual();
					var dc = dv.RenderOpen();

					dc.DrawImage(rtb, new Rect(sz));

					dc.Close();

					dlg.PrintVisual(dv, "ScopePlot ");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Title);
			}
		}

		void buttonHelp_Click(object sender, RoutedEventArgs e)
		{
			// Opens a new WebBrowser window and records in Oscilloscope.webIsActive that it is
			// active.
			Window s = new WebBrowser();
			s.Show();
			Oscilloscope.webIsActive = true;
		}

		void addMessageSignalWindow()
		{
			// Only one message-signal window is opened. A later call just sets a flag asking it to
			// come to the front.
			if (!messageSignalWindowIsAdded)
			{
				Window s = new arbMessageSignal();
				s.Show();
				messageSignalWindowIsAdded = true;
				getSetup();
			}
			else
			{
				bringMessageindowToFront = true;
			}
		}

		#endregion

		#region mouseWheel Events

		/// <summary>
		/// The step size depends on the digit under the mouse. Each digit is taken as 8 pixels
		/// wide, counted from x = 520.
		/// </summary>
		void textBoxStopFrequency_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			int textBoxRightMarginPixel = 512; //679-155-12;
			double pixeloffset = 8d;

			int position = (int)(this.mousePositionX - textBoxRightMarginPixel - pixeloffset);

			int numberOfNumberWidth13Pixel = (int)(position / pixeloffset);

			int numberOfDecimalPoints = 2;

			int temp = (int)Math.Log10(sweepStopFrequency);

			// This is the count of digits before the decimal point. For example, 12345 gives temp
			// 4 and 5 digits.
			int numberOnTheLeftOfDecimalPoint = temp + 1;

			double weight1;

			// For example, 12345 with the mouse at x = 536 gives position 16 and digit index 2, so
			// weight1 is 10^(5-2-2+1), which is 100.
			weight1 = Math.Pow(10d, numberOnTheLeftOfDecimalPoint - numberOfDecimalPoints - numberOfNumberWidth13Pixel + 1);

			double weight2 = 1d;

			// The shown value: a box left red by an entry that does not parse or is not above 0
			// takes the plain step.
			double shown;
			if (!double.TryParse(textBoxStopFrequency.Text, out shown) || shown > 1 || shown <= 0 || sweepStopFrequency == 0d)
			{
				weight2 = 1d;
			}
			else
			{
				// For displayed values below 1, the step is scaled up one decade per missing
				// leading digit.
				while (shown * weight2 < 1d)
				{
					weight2 *= 10d;
				}
			}

			// For example, a shown value of 0.05 gives weight2 of 100, and weight1 is multiplied
			// by that.
			weight1 *= weight2;

			// The smallest step depends on the unit: 0.01 times 10^(3*unit index). Unit index 1
			// gives 10. A step below that is multiplied by 10 once.
			if (weight1 < 0.01 * Math.Pow(10d, 3 * sweepStopFrequencyUnitIndex))
			{
				weight1 = 10d * weight1;
			}

			// From zero, the frequency always moves by 1.
			if (sweepStopFrequency == 0d)
			{
				weight1 = 1d;
			}

			if (e.Delta > 0)
			{
				sweepStopFrequency += weight1;
			}
			else
			{
				sweepStopFrequency -= weight1;
			}

			// The stop frequency can never fall below the current start frequency or rise above
			// sweepStopFrequencyUpperLimit. The box is then rewritten in its unit.
			sweepStopFrequencyLowerLimit = sweepStartFrequency;

			if (sweepStopFrequency < sweepStopFrequencyLowerLimit)
			{
				sweepStopFrequency = sweepStopFrequencyLowerLimit;
			}

			if (sweepStopFrequency > sweepStopFrequencyUpperLimit)
			{
				sweepStopFrequency = sweepStopFrequencyUpperLimit;
			}

			getIndexAdjustedTextBoxSweepStopFrequencyContent();
		}

		#endregion
	}
}
