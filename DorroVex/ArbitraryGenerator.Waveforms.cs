/*
 * Builds the sample tables for the arbitrary generator's waveforms, picks a table length and
 * sampling rate for each, and packs the table into the USB output buffer. getSignal is the central
 * path. It compares signalFrequency with arbFrequencyLimit to choose whether the arb path (arbgen)
 * is used, and rewrites hardware registers when that choice changes. It then regenerates a shape
 * only when a parameter it depends on differs from the stored previous copy. Before the shape
 * switch runs, updateTheParameterThatIsChanged calls findSamplingRate through getSamplingRate, and
 * that sets hardwareMemorySize, the number of entries the generators write into the shared signal
 * array. updateArbpoints then copies, optionally inverts, encodes and sends that array, and the
 * unit buttons and zero-crossing entry feed back into this path.
 */
using System;
using System.Windows;
using System.Windows.Media;
namespace DorroVex
{
	public partial class ArbitraryGenerator : Window
	{
		/// <summary>
		/// Accepts a zero-crossing count only outside modulation and shift keying, and does nothing
		/// on an empty box. An in-range entry has any odd value rounded down to even and written
		/// back, then getSignal rebuilds the sinc table, whose change check compares
		/// previousZeroCrossings. An out-of-range entry turns the box red, and only when
		/// zeroCrossingIsPressed does it show the message and set ZeroFault.
		/// </summary>
		private void getZeroCrossing()
		{
			if (!modulation && !shiftKeying)
			{
				if (textBoxZeroCrossing.Text != "")
				{
					string message = "For the zero crossings, \"" + textBoxZeroCrossing.Text + "\"  is not a valid entry. Please enter an even integer " + Convert.ToString(zeroCrossingsLowerLimit) + " and " + Convert.ToString(zeroCrossingsUpperLimit) + ".";

					try
					{
						int inputZeroCrossing = Convert.ToInt16(textBoxZeroCrossing.Text);
						if (inputZeroCrossing <= zeroCrossingsUpperLimit && inputZeroCrossing >= zeroCrossingsLowerLimit)
						{
							// Subtracting the remainder makes an odd entry even, for example 7
							// becomes 7 - 1 = 6.
							zeroCrossings = inputZeroCrossing - (inputZeroCrossing % 2);
							textBoxZeroCrossing.Text = Convert.ToString(zeroCrossings);
							getSignal();
							ZeroFault = false;
							// The colour depends on whether the pointer is over the box, so the
							// accepted value stays readable against the hover background.
							if (!mouseIsInTextBoxZero)
							{
								textBoxZeroCrossing.Foreground = Brushes.DarkGreen;
							}
							else
							{
								textBoxZeroCrossing.Foreground = Brushes.White;
							}
						}
						else
						{
							textBoxZeroCrossing.Foreground = Brushes.Red;
							if (zeroCrossingIsPressed)
							{
								MessageBox.Show(message, Title);
								ZeroFault = true;
							}
						}
					}
					catch
					{
						// Convert.ToInt16 throws on text that is not an integer or lies outside
						// the Int16 range. Here the last accepted count is restored only after the
						// message; ZeroFault is not touched in this path.
						textBoxZeroCrossing.Foreground = Brushes.Red;
						if (zeroCrossingIsPressed)
						{
							MessageBox.Show(message, Title);
							textBoxZeroCrossing.Text = Convert.ToString(zeroCrossings);
						}
					}
				}
			}
		}

		/// <summary>
		/// Ignored while the scope or the generator is being calibrated or while the generator is
		/// off. The unit index cycles 0, 1, 2, 3 and back to 0 (3 + 1 = 4, 4 % 4 = 0), then the
		/// frequency that governs the current mode is redisplayed.
		/// </summary>
		private void buttonFrequencyUnit_Click(object sender, RoutedEventArgs e)
		{
			if (!Oscilloscope.scopeIsbeingcalibrated)
			{
				if (!arbgenIsbeingcalibrated)
				{
					if (generatorIsOn)
					{
						frequencyUnitIndex = frequencyUnitIndex + 1;
						frequencyUnitIndex %= 4;
						if (modulation)
						{
							switch (signalIndex)
							{
							// These returns skip the carrier-frequency display below; sweep shows
							// its start frequency and burst its rate, and every other modulation
							// type shows the carrier.
							case sweepIndex:
								getIndexAdjustedTextBoxFrequencyContent(sweepStartFrequency);
								return;
							case burstIndex:
								getIndexAdjustedTextBoxFrequencyContent(burstRate);
								return;
							}
							getIndexAdjustedTextBoxFrequencyContent(carrierFrequency);
						}
						else if (shiftKeying)
						{
							getIndexAdjustedTextBoxFrequencyContent(shiftKeyingRate);
						}
						else
						{
							getIndexAdjustedTextBoxFrequencyContent(signalFrequency);
						}
					}
				}
			}
		}

		/// <summary>
		/// Toggles the amplitude unit index between 0 and 1 and redisplays the amplitude; it has
		/// the same guards as the frequency button.
		/// </summary>
		private void buttonAmplitudeUnit_Click(object sender, RoutedEventArgs e)
		{
			if (!Oscilloscope.scopeIsbeingcalibrated)
			{
				if (!arbgenIsbeingcalibrated)
				{
					if (generatorIsOn)
					{
						amplitudeUnitIndex++;
						amplitudeUnitIndex %= 2;
						getIndexAdjustedTextBoxAmplitudeContent();
					}
				}
			}
		}

		/// <summary>
		/// Toggles the offset unit index between 0 and 1 and redisplays the offset; it has the same
		/// guards as the frequency button.
		/// </summary>
		private void buttonOffsetUnit_Click(object sender, RoutedEventArgs e)
		{
			if (!Oscilloscope.scopeIsbeingcalibrated)
			{
				if (!arbgenIsbeingcalibrated)
				{
					if (generatorIsOn)
					{
						offsetUnitIndex++;
						offsetUnitIndex %= 2;
						getIndexAdjustedTextBoxOffsetContent();
					}
				}
			}
		}


		/// <summary>
		/// Uploads the current table. It settles filterBypass, works on a copy of signal, encodes
		/// each sample into two bytes of USBDevice.dataOut from index 2 on, marks flag bits in each
		/// low byte, and sends. It also restores the transfer mode and, when
		/// dataMappingStartingPoint is 1, sends the first sample through the fourth scope word.
		/// </summary>
		public static void updateArbpoints()
		{
			// One-packet mode is switched to memory-size transfer for this upload, and the flag
			// switches it back once the data has been sent.
			if (USBDevice.onePacketTransfer)
			{
				USBDevice.doMemorySizeTransfer();
				USBDevice.resetToOnePacketdataTransfer = true;
			}
			// These checks run in order and later ones win. standard clears the bypass, square or
			// pulse sets it, noise sets it unless Menu.sl907, and a non-arb path clears it last of
			// all.
			if (standard)
			{
				filterBypass = false;
			}
			// The sampling rate is sent only when it differs from the last rate recorded by the
			// plot.
			if (arbSamplingFreq != arbSignalPlot.previousEditedSignalSamplingrate)
			{
				sendSamplingfreq(arbSamplingFreq);
				arbSignalPlot.previousEditedSignalSamplingrate = arbSamplingFreq;
			}
			// Zero frequency or DC uploads at a forced 50e6 rate; once the data is sent the rate
			// is set to 0.
			if (signalFrequency == 0 || signalIndex == dcIndex)
			{
				arbSamplingFreq = 50e6;
				sendSamplingfreq(arbSamplingFreq);
			}
			if (signalIndex == squareIndex || signalIndex == pulseIndex)
			{
				filterBypass = true;
			}
			if (signalIndex == noiseIndex)
			{
				if (!Menu.sl907)
				{
					filterBypass = true;
				}
			}
			if (!arbgen)
			{
				filterBypass = false;
			}
			// The changes below go into a copy, so signal itself keeps the generated waveform.
			int[] tempSignal = new int[signal.Length];
			for (int i = 0; i < signal.Length; i++)
			{
				tempSignal[i] = signal[i];
			}
			if (filterBypass)
			{
				// With bypass, each of the first hardwareMemorySize samples s becomes 16384 - s.
				// For example, 0 becomes 16384 and 8192 stays 8192.
				int inversionReference = (int)Math.Pow(2, 14);
				for (int j = 0; j < hardwareMemorySize; j++)
				{
					tempSignal[j] = inversionReference - tempSignal[j];
				}
			}
			// Bit 7 of the first word's low byte carries filterBypass to the device before the
			// data goes out.
			USBDevice.getFirstWordByteLSB(7, filterBypass);
			USBDevice.setScope();
			if (signalFrequency == 0)
			{
				// A zero-frequency output is flattened to half of amplitudeResolution across the
				// whole table.
				for (int l = 0; l < arbSignalPlot.arbDataSize; l++)
				{
					tempSignal[l] = (arbSignalPlot.amplitudeResolution) / 2;
				}
			}
			// In modulation, the trigger location takes the place of the table length, and its
			// half decides below which positions keep bit 0.
			int arbMemorySize = hardwareMemorySize;
			if (modulation)
			{
				arbMemorySize = modulationTriggerMemoryLocation;
			}
			int halfArbMemorySize = arbMemorySize / 2;
			if (calibrationWindow.setUpIsForDemo)
			{
				// The demo setup keeps a reference to the encoded copy rather than to signal.
				signalsForDemo.signalForDemo = tempSignal;
			}
			signalsForDemo.arbMemorySize = hardwareMemorySize;
			// Sample k + dataMappingStartingPoint goes into bytes 2k+3 (sample >> 6) and 2k+2
			// (bits 2 to 5 in the upper nibble). For 10940 that is 170 and 240, since 10940 / 4 %
			// 64 = 47 and 47 << 4 = 752, which truncates to 240. The empty low nibble holds the
			// flags.
			for (int k = 0; k < arbSignalPlot.arbDataSize - calibrate.dataMappingStartingPoint; k++)
			{
				USBDevice.dataOut[2 * k + 3] = (byte)(tempSignal[k + calibrate.dataMappingStartingPoint] >> 6);
				USBDevice.dataOut[2 * k + 2] = (byte)(tempSignal[k + calibrate.dataMappingStartingPoint] / 4 % 64 << 4);
				int rem = k;
				// Zero is replaced before the modulo below so the remainder never divides by zero.
				if (modulationTriggerMemoryLocation == 0)
				{
					modulationTriggerMemoryLocation = 1;
				}
				// rem is the position within each modulation period; without modulation it is k
				// itself.
				if (modulation)
				{
					rem = k % modulationTriggerMemoryLocation;
				}
				// Bit 0 is set here and cleared again below for positions 0 and 1 and beyond the
				// half, except for noise. With a half of 500, only positions 2 to 500 keep it.
				if (USBDevice.dataOut[2 * k + 2] % 2 == 0)
				{
					USBDevice.dataOut[2 * k + 2] = (byte)(USBDevice.dataOut[2 * k + 2] + 1);
				}
				if (rem > halfArbMemorySize || rem < 2)
				{
					if (signalIndex != noiseIndex)
					{
						USBDevice.dataOut[2 * k + 2] = (byte)(USBDevice.dataOut[2 * k + 2] - 1);
					}
				}
				// Bit 2 is kept clear in this loop, so after it only the samples marked below
				// carry it.
				if (USBDevice.dataOut[2 * k + 2] / 4 % 2 != 0)
				{
					USBDevice.dataOut[2 * k + 2] = (byte)(USBDevice.dataOut[2 * k + 2] - 4);
				}
			}
			// Bit 2 (+4) marks one sample, hardwareMemorySize - 2, or - 3 with the 1M-word
			// generator. Gated shift keying instead marks two ranges: one from carrier size - 2 up
			// to the buffer's half, and one from half + hop size - 2 to the end.
			int endPointsForSquareWave = 2;
			if (calibrate.applicationSpecific1MWordRamGenerator)
			{
				endPointsForSquareWave = 3;
			}
			if (!shiftKeyingGated)
			{
				int k = hardwareMemorySize - endPointsForSquareWave;
				USBDevice.dataOut[2 * k + 2] = (byte)(USBDevice.dataOut[2 * k + 2] + 4);
			}
			else
			{
				for (int k = shiftKeyCarrierHardWareMemorySize - 2; k < (arbSignalPlot.arbDataSize) / 2; k++)
				{
					USBDevice.dataOut[2 * k + 2] = (byte)(USBDevice.dataOut[2 * k + 2] + 4);
				}
				for (int j = arbSignalPlot.arbDataSize / 2 + shiftKeyHopHardWareMemorySize - 2; j < arbSignalPlot.arbDataSize; j++)
				{
					USBDevice.dataOut[2 * j + 2] = (byte)(USBDevice.dataOut[2 * j + 2] + 4);
				}
			}
			// A single burst with a nonzero message signal zeroes both bytes of the first sample;
			// the loop runs only once.
			if (singleBurst)
			{
				if (messageSignalIndex != 0)
				{
					for (int k = 0; k < 1; k++)
					{
						USBDevice.dataOut[2 * k + 3] = 0;
						USBDevice.dataOut[2 * k + 2] = 0;
					}
				}
			}
			USBDevice.dataOut[1] = 6;
			USBDevice.send();

			if (signalFrequency == 0 || signalIndex == dcIndex)
			{
				sendSamplingfreq(0);
			}
			if (USBDevice.resetToOnePacketdataTransfer)
			{
				USBDevice.doOnePacketTransfer();
				USBDevice.resetToOnePacketdataTransfer = false;
			}
			// With starting point 1, sample 0 was skipped by the loop above and goes into the
			// fourth word. Its MSB is s >> 6, and its LSB is bits 0 to 5 shifted up by two with
			// bit 2 cleared; for 10940 that gives 60 << 2 = 240.
			if (calibrate.dataMappingStartingPoint == 1)
			{
				USBDevice.fourthWordByteMSB = (byte)(tempSignal[0] >> 6);
				USBDevice.fourthWordByteLSB = (byte)((tempSignal[0] & 0x3F) << 2);
				USBDevice.fourthWordByteLSB &= 0xFB;
				USBDevice.setScope();
			}
		}

		/// <summary>
		/// Applies the current settings to the hardware. It chooses the arb or non-arb path from
		/// the frequency limit, regenerates the selected shape when a parameter it depends on
		/// changed, resets amplitude and offset when leaving some shapes, and finally records the
		/// shape as previousIndex.
		/// </summary>
		private void getSignal()
		{
			// Despite its name, this holds arbgen's value on entry, so the XOR below is true only
			// when this call switched paths.
			bool arbgenWasFalse = arbgen;
			// Square and pulse get squareFrequencyUpperLimit when that calibration flag is set;
			// every other case uses 15e6.
			if (calibrate.arbSqaureWaveFrequencyLimitIs50M)
			{
				if (signalIndex == squareIndex || signalIndex == pulseIndex)
				{
					arbFrequencyLimit = squareFrequencyUpperLimit;
				}
				else
				{
					arbFrequencyLimit = 15e6;
				}
			}
			else
			{
				arbFrequencyLimit = 15e6;
			}
			if (signalIndex == dcIndex)
			{
				signalFrequency = 10e3; // so we have the option to run in arb mode
			}
			// Leaving the arb path has ordered steps. arbgen is cleared before updateArbpoints so
			// the zeroed full table uploads with filterBypass off. Then bit 7 of the second word
			// is set and bits 4 to 6 cleared, bypass is cleared, DC gain bits 3 and 6 are swapped,
			// and amplitude is resent.
			if (signalFrequency > arbFrequencyLimit)
			{
				if (arbgen)
				{
					if (USBDevice.onePacketTransfer)
					{
						USBDevice.doMemorySizeTransfer();
						USBDevice.resetToOnePacketdataTransfer = true;
					}
					arbgen = false;
					USBDevice.setScope();
					hardwareMemorySize = arbSignalPlot.arbDataSize;
					for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
					{
						signal[i] = 0;
					}
					updateArbpoints();
					USBDevice.getSecondWordByteMSB(7, !arbgen);
					USBDevice.getSecondWordByteMSB(6, arbgen);
					USBDevice.getSecondWordByteMSB(5, arbgen);
					USBDevice.getSecondWordByteMSB(4, arbgen);
					USBDevice.setScope();
					bool bypass = false;
					USBDevice.getFirstWordByteLSB(7, bypass);
					USBDevice.setScope();
					USBDevice.getDCGainregister(3, arbgen);
					USBDevice.getDCGainregister(6, !arbgen);
					USBDevice.setDCGains();
					getSetup();
					getAmplitude();
					sendAmplitude(peakToPeakAmplitude);
					if (USBDevice.resetToOnePacketdataTransfer)
					{
						USBDevice.doOnePacketTransfer();
						USBDevice.resetToOnePacketdataTransfer = false;
					}
				}
				updateTheParameterThatIsChanged();
			}
			else if (!arbgen)
			{
				arbgen = true;
				USBDevice.getSecondWordByteMSB(7, !arbgen);
				USBDevice.getSecondWordByteMSB(6, !arbgen);
				USBDevice.getSecondWordByteMSB(5, !arbgen);
				USBDevice.getSecondWordByteMSB(4, !arbgen);
				USBDevice.setScope();
				USBDevice.getDCGainregister(3, arbgen);
				USBDevice.getDCGainregister(6, !arbgen);
				USBDevice.setDCGains();
				sendAmplitude(peakToPeakAmplitude);
			}

			updateTheParameterThatIsChanged();
			// The offset is resent after either path switch.
			if (arbgenWasFalse ^ arbgen)
			{
				sendOffset(offset);
			}
			// Each case rebuilds and uploads only when a value it depends on differs from its
			// stored previous value. The shift-keying cases run every call with no check. Sine,
			// sinc, cardiac and DC resend amplitude after uploading.
			if (arbgen)
			{
				switch (signalIndex)
				{
				case sineIndex:
					if (signalIndex != previousIndex || signalFrequency != previousSignalFrequency)
					{
						getSine();
						updateArbpoints();
						sendAmplitude(peakToPeakAmplitude);
					}
					break;
				case squareIndex:
					if (signalIndex != previousIndex || dutyCycle != previousDutyCycle || signalFrequency != previousSignalFrequency)
					{
						getSquare();
						updateArbpoints();
					}
					break;
				case noiseIndex:
					if (signalIndex != previousIndex)
					{
						getNoise();
						updateArbpoints();
					}
					break;
				case triangleIndex:
					if (signalIndex != previousIndex || dutyCycle != previousDutyCycle || signalFrequency != previousSignalFrequency)
					{
						getTriangle();
						updateArbpoints();
					}
					break;
				case rampFallingIndex:
					if (signalIndex != previousIndex || signalFrequency != previousSignalFrequency)
					{
						getRampFalling();
						updateArbpoints();
					}
					break;
				case rampRisingIndex:
					if (signalIndex != previousIndex || signalFrequency != previousSignalFrequency)
					{
						getRampRising();
						updateArbpoints();
					}
					break;
				case ampModulationIndex:
					// Modulated shapes compare messageSignalPhase with previousBurstPhase;
					// updateArbpoints is not called from these cases here.
					if (signalIndex != previousIndex || carrierFrequency != previousCarrierFrequency || messageSignalPhase != previousBurstPhase)
					{
						getModulatingSignal();
					}
					break;
				case freqModulationIndex:
					if (signalIndex != previousIndex || carrierFrequency != previousCarrierFrequency || messageSignalPhase != previousBurstPhase)
					{
						getModulatingSignal();
					}
					break;
				case sweepIndex:
					if (sweepStartFrequency != previousSweepStartFrequency || signalIndex != previousIndex || sweepStopFrequency != previousSweepStopFrequency || sweepTime != previousSweepTime || sweepDirection != previousSweepDirection)
					{
						getSweep();
						updateArbpoints();
					}
					break;
				case burstIndex:
					if (signalIndex != previousIndex || burstRate != previousBurstRate || burstCount != previousBurstCount || carrierFrequency != previousCarrierFrequency || messageSignalPhase != previousBurstPhase)
					{
						// A rebuilt burst always starts from the default burst rate and a divider
						// of 1.
						burstSamplingFrequency = burstDefaultSamplingFrequency;
						burstMemoryCycleDivider = 1;
						getModulatingSignal();
					}
					break;
				case sincIndex:
					if (signalFrequency != previousSignalFrequency || previousZeroCrossings != zeroCrossings || signalIndex != previousIndex)
					{
						// The amplitude is capped so amplitude plus offset stays within the sinc
						// limit. For example, a limit of 4000 with an offset of 1000 caps it to
						// 3000, and the box is updated.
						if (peakToPeakAmplitude + offset > sincMaxAmplitudeLimit)
						{
							peakToPeakAmplitude = sincMaxAmplitudeLimit - offset;
							getIndexAdjustedTextBoxAmplitudeContent();
						}
						getSinc();
						updateArbpoints();
						sendAmplitude(peakToPeakAmplitude);
					}
					break;
				case expFallingIndex:
					if (signalFrequency != previousSignalFrequency || previousDampingfactor != dampingFactor || signalIndex != previousIndex)
					{
						getExponentFalling();
						updateArbpoints();
					}
					break;
				case expRisingIndex:
					if (signalFrequency != previousSignalFrequency || previousDampingfactor != dampingFactor || signalIndex != previousIndex)
					{
						getExponentRising();
						updateArbpoints();
					}
					break;
				case cardiacIndex:
					if (signalFrequency != previousSignalFrequency || signalIndex != previousIndex)
					{
						// Cardiac applies the same cap against its own limit.
						if (peakToPeakAmplitude + offset > cardiacMaxAmplitudeLimit)
						{
							peakToPeakAmplitude = cardiacMaxAmplitudeLimit - offset;
							getIndexAdjustedTextBoxAmplitudeContent();
						}
						getCardiac();
						updateArbpoints();
						sendAmplitude(peakToPeakAmplitude);
					}
					break;
				case pulseIndex:
					if (signalIndex != previousIndex || signalFrequency != previousSignalFrequency || dutyCycle != previousDutyCycle)
					{
						getPulse();
						updateArbpoints();
					}
					break;
				case digitalModulationIndex:
					if (signalIndex != previousIndex || carrierFrequency != previousCarrierFrequency || messageSignalPhase != previousBurstPhase)
					{
						getModulatingSignal();
						// Digital modulation always drives a fixed 7000 amplitude; the user
						// amplitude is resent when this shape is left.
						sendAmplitude(7000);
					}
					break;
				case bpskIndex:
					getPSK();
					break;
				case fskIndex:
					getFSK();
					break;
				case askIndex:
					getASK();
					break;
				case dcIndex:
					// DC zeroes the offset, shows it in the current unit, fixes the amplitude at
					// 7000 and fills the table with digitalHalfScale.
					offset = 0;
					if (offsetUnitIndex == 0)
					{
						textBoxOffset.Text = string.Format("{0:0}", offset);
						buttonOffsetUnit.Content = "mV";
					}
					else
					{
						textBoxOffset.Text = string.Format("{0:0.000}", offset / 1000);
						buttonOffsetUnit.Content = "V";
					}
					peakToPeakAmplitude = 7000;
					sendAmplitude(peakToPeakAmplitude);
					getDC(digitalHalfScale);
					updateArbpoints();
					break;
				}
			}
			if (previousIndex == digitalModulationIndex && signalIndex != digitalModulationIndex)
			{
				sendAmplitude(peakToPeakAmplitude);
				stopAA001Sweep();
			}
			if (previousIndex == dcIndex && signalIndex != dcIndex)
			{
				// Leaving DC resets the offset to 0 and the amplitude to 1000, shown as "1000" in
				// mV or "1.00" in V.
				offset = 0;
				if (offsetUnitIndex == 0)
				{
					textBoxOffset.Text = string.Format("{0:0}", offset);
					buttonOffsetUnit.Content = "mV";
				}
				else
				{
					textBoxOffset.Text = string.Format("{0:0.000}", offset / 1000);
					buttonOffsetUnit.Content = "V";
				}
				sendOffset(offset);
				if (amplitudeUnitIndex == 0)
				{
					textBoxAmplitude.Text = "1000";
				}
				else
				{
					textBoxAmplitude.Text = "1.00";
				}
				peakToPeakAmplitude = 1000;
				sendAmplitude(peakToPeakAmplitude);
			}
			if ((previousIndex == sineIndex && signalIndex != sineIndex)
				|| (previousIndex == pulseIndex && signalIndex != pulseIndex)
				|| previousBurstMessageSignalWasPulse)
			{
				// Amplitude is resent when leaving sine or pulse, except into DC, digital
				// modulation, sinc or cardiac, which send their own amplitude.
				if (signalIndex != dcIndex && signalIndex != digitalModulationIndex && signalIndex != sincIndex && signalIndex != cardiacIndex)
				{
					sendAmplitude(peakToPeakAmplitude);
				}
			}
			if (previousIndex == pulseIndex || previousBurstMessageSignalWasPulse)
			{
				previousBurstMessageSignalWasPulse = false;
			}
			// While noise is selected previousSignalFrequency is frozen, so the next shape
			// compares against the frequency from before noise.
			if (signalIndex != noiseIndex)
			{
				previousSignalFrequency = signalFrequency;
			}
			// keep this after previousSignalFrequency
			if ((signalIndex == sincIndex && previousIndex != sincIndex) || (signalIndex != sincIndex && previousIndex == sincIndex))
			{
				// Entering or leaving sinc resends the offset; cardiac does the same just below.
				sendOffset(offset);
			}
			if ((signalIndex == cardiacIndex && previousIndex != cardiacIndex) || (signalIndex != cardiacIndex && previousIndex == cardiacIndex))
			{
				sendOffset(offset);
			}
			// previousIndex is updated last, so every previous-versus-current check above sees the
			// shape from the prior call.
			previousIndex = signalIndex;
			getTheSymbolOfTheSignal();
		}
		/// <summary>
		/// Sends amplitude and offset only when they differ from the last sent values, then records
		/// them. It does not update previousSignalFrequency, so a pending frequency change is still
		/// seen here until getSignal records it.
		/// </summary>
		private void updateTheParameterThatIsChanged()
		{
			if (peakToPeakAmplitude != previousAmplitude)
			{
				sendAmplitude(peakToPeakAmplitude);
				previousAmplitude = peakToPeakAmplitude;
			}
			if (offset != previousOffset)
			{
				sendOffset(offset);
				previousOffset = offset;
			}
			// need this check to avoid calling getSamplingRate when modulation or shift keying mode is used
			// need this condition when switching from scope to gen mode
			// need to avoid getSamplingRate call when FSK, BPSK, ...
			if (!modulation && !shiftKeying)
			{
				if (signalFrequency != previousSignalFrequency)
				{
					// On the arb path the table length and rate are recomputed; otherwise the
					// signal frequency itself is sent as the sampling frequency.
					if (arbgen)
					{
						getSamplingRate();
					}
					else
					{
						sendSamplingfreq(signalFrequency);
					}
				}
			}
		}

		/// <summary>
		/// Shift keying and sweep have their own rate setup; every other shape goes through
		/// findSamplingRate.
		/// </summary>
		static private void getSamplingRate()
		{
			if (shiftKeying)
			{
				getDigitalModulatingSignal();
			}
			else if (sweep)
			{
				getSweep();
			}
			else
			{
				findSamplingRate();
			}
		}

		/// <summary>
		/// Sets hardwareMemorySize to quotient = round(base rate / frequency), capped at
		/// arbDataSize - 1, and arbSamplingFreq to quotient × frequency, then sends the rate. For
		/// example, a base of 80e6 at 1.2e6 gives round(66.67) = 67. A square wave raises this to
		/// 68, but 68 × 1.2e6 = 81.6e6 exceeds 80e6, so 66 samples at 79.2e6 are used.
		/// </summary>
		static private void findSamplingRate()
		{
			double tempFreq = signalFrequency;
			if (calibrate.arbSqaureWaveFrequencyLimitIs50M)
			{
				if (signalIndex == squareIndex || signalIndex == pulseIndex)
				{
					maxRate = 100e6;
				}
				else
				{
					maxRate = 80e6;
				}
			}
			else
			{
				maxRate = 80e6;
			}
			if (calibrationWindow.setUpIsForDemo && !Menu.logger)
			{
				// In demo setup the frequency is scaled by defaultSamplingFrequency /
				// SignalGenerator.samplingRate before the quotient is formed.
				tempFreq = signalFrequency * (defaultSamplingFrequency / SignalGenerator.samplingRate);
			}
			if (tempFreq == 0 || signalIndex == dcIndex)
			{
				// Zero frequency or DC uses the full table minus one at the default rate and
				// returns early.
				int lastSample = arbSignalPlot.arbDataSize - 1;
				arbSamplingFreq = defaultSamplingFrequency;
				hardwareMemorySize = lastSample;
				sendSamplingfreq(arbSamplingFreq);
				return;
			}
			double samplingFrequency = defaultSamplingFrequency;
			if (burst)
			{
				samplingFrequency = burstSamplingFrequency;
			}
			long quotient = (long)Math.Round(samplingFrequency / tempFreq);
			// Because the cap comes first, the even rounding below can raise a capped value by
			// one, to at most arbDataSize when arbDataSize - 1 is odd.
			if (quotient >= arbSignalPlot.arbDataSize) // this ifs need to be in this order !!!
			{
				int lastSample = arbSignalPlot.arbDataSize - 1;
				quotient = lastSample;
			}
			if (signalIndex == squareIndex || signalIndex == triangleIndex || signalIndex == pulseIndex || messageSignalIndex == 1 || messageSignalIndex == 2 || messageSignalIndex == 3)
			{
				// These shapes get an even sample count, and 2 is dropped if the rate would pass
				// maxRate.
				if (quotient % 2 == 1)
				{
					++quotient;
				}
				// check if arbSamplingFreq is less than maxRate Hz
				arbSamplingFreq = quotient * tempFreq;
				if (arbSamplingFreq > maxRate)
				{
					quotient -= 2;
				}
			}
			if (quotient % 2 == 0)
			{
				// Message signal 6 and sinc get an odd count, so sinc's peak sits at an exact
				// centre sample.
				if (messageSignalIndex == 6 || signalIndex == sincIndex)
				{
					++quotient;
					if (quotient > arbSignalPlot.arbDataSize)
					{
						quotient -= 2;
					}
				}
			}
			hardwareMemorySize = (int)quotient;
			arbSamplingFreq = hardwareMemorySize * tempFreq;
			sineIsSpreadOverManyCycles = false;
			int numberOfFilledCycles = 1;
			// A sine shorter than the full table is spread over several cycles. With 80 samples
			// per cycle (fraction under 0.5) the figure becomes 80.5, and 16383 samples hold
			// int(16383 / 80.5) = 203 cycles at f × 16383 / 203, about 80.7 f. If that rate passes
			// maxRate, the single-cycle quotient is used instead.
			if (signalIndex == sineIndex)
			{
				if (hardwareMemorySize < (arbSignalPlot.arbDataSize - 1))
				{
					hardwareMemorySize = arbSignalPlot.arbDataSize - 1;
					double maxrate = defaultSamplingFrequency;
					double memorySamplesPerCycle = maxrate / tempFreq;
					numberOfFilledCycles = (int)(hardwareMemorySize / memorySamplesPerCycle);
					if (memorySamplesPerCycle - (int)memorySamplesPerCycle < 0.5)
					{
						double tempScalingFactor = memorySamplesPerCycle + 0.5;
						maxrate = tempFreq * tempScalingFactor;
					}
					memorySamplesPerCycle = maxrate / tempFreq;
					numberOfFilledCycles = (int)(hardwareMemorySize / memorySamplesPerCycle);
					arbSamplingFreq = tempFreq * hardwareMemorySize / numberOfFilledCycles;
					sineIsSpreadOverManyCycles = true;
					if (arbSamplingFreq > maxRate)
					{
						quotient = (long)Math.Round(samplingFrequency / tempFreq);
						// reset quotient
						sineIsSpreadOverManyCycles = false;
					}
				}
			}
			if (!sineIsSpreadOverManyCycles)
			{
				hardwareMemorySize = (int)quotient;
				arbSamplingFreq = hardwareMemorySize * tempFreq;
			}
			// Square and pulse above 40e6 use the full table at twice the frequency, which matches
			// the one-sample alternation in getSquare and getPulse.
			if (signalFrequency > 40e6)
			{
				if (signalIndex == squareIndex || signalIndex == pulseIndex)
				{
					hardwareMemorySize = arbSignalPlot.arbDataSize;
					arbSamplingFreq = 2 * signalFrequency;
				}
			}
			sendSamplingfreq(arbSamplingFreq);
			// The zero guard comes after the rate is sent; it keeps generators that divide by
			// hardwareMemorySize, such as getSquare, from dividing by zero.
			if (hardwareMemorySize == 0)
			{
				hardwareMemorySize = 1;
			}
		}

		/// <summary>
		/// Only the first hardwareMemorySize entries are filled; later entries keep old values.
		/// </summary>
		static private void getDC(int inputToTheArbDac)
		{
			for (int i = 0; i < hardwareMemorySize; i++)
			{
				signal[i] = inputToTheArbDac;
			}
		}

		/// <summary>
		/// Spread mode fills the whole table with a step of 2π × f / arbSamplingFreq, covering
		/// several cycles. Otherwise one cycle spans hardwareMemorySize, so 100 samples step 3.6°
		/// each. Values are digitalHalfScale ± digitalPeak.
		/// </summary>
		static private void getSine()
		{
			if (sineIsSpreadOverManyCycles)
			{
				int N = arbSignalPlot.arbDataSize;
				double phase = messageSignalPhase * (Math.PI / 180); // convert phase from degree to radian
				double m_PI_N = 2 * Math.PI / (arbSamplingFreq / signalFrequency);
				for (int i = 0; i < N; i++)
				{
					signal[i] = (int)(digitalPeak * Math.Sin(m_PI_N * i + phase) + digitalHalfScale);
				}
				return;
			}
			// normal point calcs
			double period = 2 * Math.PI / hardwareMemorySize;
			double phase2 = messageSignalPhase * (Math.PI / 180); // user needs to enter degrees
			for (int i = 0; i < hardwareMemorySize; i++)
			{
				signal[i] = (int)(digitalPeak * Math.Sin(period * i + phase2) + digitalHalfScale);
			}
		}

		/// <summary>
		/// The duty cycle is quantised to whole samples: on = round(duty% × N) and adjusted = 100 ×
		/// on / N with integer division, stepped until it is within the limits. firstHalfMemorySize
		/// is recomputed from the truncated percentage, so N = 30 at 33% gives 10 on-samples but 33
		/// × 30 / 100 = 9 high samples. previousDutyCycle stores the requested duty, not the
		/// adjusted one.
		/// </summary>
		static private void getSquare()
		{
			int tempDutyCycle = dutyCycle;
			double onePartTime = (0.01 * tempDutyCycle) * hardwareMemorySize;
			int integerOnePartTime = (int)Math.Round(onePartTime);
			adjustedDutyCycle = (100 * integerOnePartTime) / hardwareMemorySize;
			while (adjustedDutyCycle > dutyCycleUpperLimit)
			{
				tempDutyCycle--;
				onePartTime = (0.01 * tempDutyCycle) * hardwareMemorySize;
				integerOnePartTime = (int)Math.Round(onePartTime);
				adjustedDutyCycle = (100 * integerOnePartTime) / hardwareMemorySize;
			}
			while (adjustedDutyCycle < dutyCycleLowerLimit)
			{
				tempDutyCycle++;
				onePartTime = (0.01 * tempDutyCycle) * hardwareMemorySize;
				integerOnePartTime = (int)Math.Round(onePartTime);
				adjustedDutyCycle = (100 * integerOnePartTime) / hardwareMemorySize;
			}
			int firstHalfMemorySize = (adjustedDutyCycle * hardwareMemorySize) / 100;
			int topPoint = digitalPeak + digitalHalfScale;
			int bottomPoint = -digitalPeak + digitalHalfScale;
			// Above 40e6 the samples simply alternate high and low, and the duty cycle is ignored.
			if (signalFrequency > 40e6)
			{
				for (int i = 0; i < hardwareMemorySize; i++)
				{
					if (i % 2 == 1)
					{
						signal[i] = bottomPoint;
					}
					else
					{
						signal[i] = topPoint;
					}
				}
			}
			else
			{
				for (int i = 0; i < hardwareMemorySize; i++)
				{
					if (i < firstHalfMemorySize)
					{
						signal[i] = topPoint;
					}
					else
					{
						signal[i] = bottomPoint;
					}
				}
			}
			previousDutyCycle = dutyCycle;
		}
		/// <summary>
		/// Same quantisation and layout as getSquare, but the low level is digitalHalfScale, so the
		/// pulse runs from mid-scale up to mid-scale + digitalPeak.
		/// </summary>
		static private void getPulse()
		{
			int tempDutyCycle = dutyCycle;
			double onePartTime = (0.01 * tempDutyCycle) * hardwareMemorySize;
			int integerOnePartTime = (int)Math.Round(onePartTime);
			adjustedDutyCycle = (100 * integerOnePartTime) / hardwareMemorySize;
			while (adjustedDutyCycle > dutyCycleUpperLimit)
			{
				tempDutyCycle--;
				onePartTime = (0.01 * tempDutyCycle) * hardwareMemorySize;
				integerOnePartTime = (int)Math.Round(onePartTime);
				adjustedDutyCycle = (100 * integerOnePartTime) / hardwareMemorySize;
			}
			while (adjustedDutyCycle < dutyCycleLowerLimit)
			{
				tempDutyCycle++;
				onePartTime = (0.01 * tempDutyCycle) * hardwareMemorySize;
				integerOnePartTime = (int)Math.Round(onePartTime);
				adjustedDutyCycle = (100 * integerOnePartTime) / hardwareMemorySize;
			}
			int firstHalfMemorySize = (adjustedDutyCycle * hardwareMemorySize) / 100;
			int topPoint = digitalPeak + digitalHalfScale;
			int bottomPoint = digitalHalfScale;
			if (signalFrequency > 40e6)
			{
				for (int i = 0; i < hardwareMemorySize; i++)
				{
					if (i % 2 == 1)
					{
						signal[i] = bottomPoint;
					}
					else
					{
						signal[i] = topPoint;
					}
				}
			}
			else
			{
				for (int i = 0; i < hardwareMemorySize; i++)
				{
					if (i < firstHalfMemorySize)
					{
						signal[i] = topPoint;
					}
					else
					{
						signal[i] = bottomPoint;
					}
				}
			}
			previousDutyCycle = dutyCycle;
		}

		/// <summary>
		/// Sends its own rate of default + 5e6 and uses the full table minus one unless in burst
		/// mode. Each of the arbDataSize entries is uniform around digitalHalfScale within ±(π / 2)
		/// × digitalPeak, about ±1.571 × peak.
		/// </summary>
		static private void getNoise()
		{
			arbSamplingFreq = defaultSamplingFrequency + 5e6;
			sendSamplingfreq(arbSamplingFreq);
			Random rand = new Random();
			if (!burst)
			{
				hardwareMemorySize = arbSignalPlot.arbDataSize - 1;
			}
			for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
			{
				signal[i] = (int)((Math.PI / 1) * (rand.NextDouble() - 0.5) * digitalPeak) + digitalHalfScale;
			}
		}

		/// <summary>
		/// Rises from 0 over the duty share and falls back over the rest; values start at 0 rather
		/// than being centred on digitalHalfScale. fallReference makes the fall meet the peak where
		/// the rise ends. For N = 100, 50% and a peak-to-peak of 1000, both slopes are 20,
		/// fallReference is 2000, i = 50 gives 1000 and i = 99 gives 20.
		/// </summary>
		static private void getTriangle()
		{
			int firstHalfMemorySize = (dutyCycle * hardwareMemorySize) / 100;
			int secondHalfMemorySize = hardwareMemorySize - firstHalfMemorySize;
			double riseSlope = ((1.0 * digitalPeakToPeak) / firstHalfMemorySize);
			double fallSlope = ((1.0 * digitalPeakToPeak) / secondHalfMemorySize);
			int fallReference = digitalPeakToPeak + (int)(fallSlope * firstHalfMemorySize);
			for (int i = 0; i < hardwareMemorySize; i++)
			{
				if (i < firstHalfMemorySize)
				{
					signal[i] = (int)(riseSlope * i);
				}
				else
				{
					signal[i] = (int)(fallReference - (i * fallSlope));
				}
			}
			previousDutyCycle = dutyCycle;
		}

		/// <summary>
		/// Falls from digitalPeakToPeak by digitalPeakToPeak / N per sample, so the last sample
		/// sits one step above 0.
		/// </summary>
		static private void getRampFalling()
		{
			double ramp = ((1.0 * digitalPeakToPeak) / hardwareMemorySize);
			for (int i = 0; i < hardwareMemorySize; i++)
			{
				signal[i] = (int)(digitalPeakToPeak - ramp * i);
			}
		}

		/// <summary>
		/// Rises from 0 by digitalPeakToPeak / N per sample, so the last sample sits one step below
		/// digitalPeakToPeak.
		/// </summary>
		static private void getRampRising()
		{
			double ramp = ((1.0 * digitalPeakToPeak) / hardwareMemorySize);
			for (int i = 0; i < hardwareMemorySize; i++)
			{
				signal[i] = (int)(ramp * i);
			}
		}

		/// <summary>
		/// Builds sin(v)/v mirrored around midPoint with a step of 2π × zeroCrossings / N, so v
		/// reaches about π × zeroCrossings at the ends. The table is then shifted so its lowest
		/// right-side sample becomes 0 and scaled by the sinc correction factor.
		/// </summary>
		static private void getSinc()
		{
			int[] tempSignal = new int[hardwareMemorySize];
			double signalArgument = 2 * Math.PI * zeroCrossings / hardwareMemorySize;
			int midPoint = hardwareMemorySize / 2;
			int topPoint = digitalPeak + digitalHalfScale;
			int numberOfUpdates = midPoint + 1;
			tempSignal[midPoint] = topPoint;
			for (int i = 1; i < numberOfUpdates; i++)
			{
				double v = i * signalArgument;
				tempSignal[midPoint + i] = (int)(digitalPeak * Math.Sin(v) / v + digitalHalfScale);
				tempSignal[midPoint - i] = tempSignal[i + midPoint];
			}
			// The minimum search starts at topPoint and scans the right half only; the left half
			// is a mirror of it.
			int start = topPoint;
			for (int j = 1; j < midPoint; j++)
			{
				if (tempSignal[j + midPoint] < start)
				{
					start = tempSignal[j + midPoint];
				}
			}
			for (int k = 0; k < hardwareMemorySize; k++)
			{
				signal[k] = tempSignal[k] - start;
				signal[k] = (int)(signal[k] * sincFunctionAmplitudeCorrectionFactor);
			}
			previousZeroCrossings = zeroCrossings;
		}

		/// <summary>
		/// Sample i is digitalPeakToPeak × (1 - e^(-i × tempDampingFactor)), rising from 0 toward
		/// digitalPeakToPeak.
		/// </summary>
		static private void getExponentRising()
		{
			double tempDampingFactor = dampingFactor / hardwareMemorySize;
			for (int i = 0; i < hardwareMemorySize; i++)
			{
				signal[i] = (int)(digitalPeakToPeak - digitalPeakToPeak * Math.Pow(Math.E, -i * tempDampingFactor));
			}
			previousDampingfactor = dampingFactor;
		}

		/// <summary>
		/// Sample i is digitalPeakToPeak × e^(-i × tempDampingFactor), falling from
		/// digitalPeakToPeak toward 0.
		/// </summary>
		static private void getExponentFalling()
		{
			double tempDampingFactor = dampingFactor / hardwareMemorySize;
			for (int i = 0; i < hardwareMemorySize; i++)
			{
				signal[i] = (int)(digitalPeakToPeak * Math.Pow(Math.E, -i * tempDampingFactor));
			}
			previousDampingfactor = dampingFactor;
		}

		/// <summary>
		/// Draws a waveform in segments on a digitalHalfScale baseline. A P bump runs from 7.5% to
		/// 17.5% of the table, a Q dip from 40% to 45%, a rise to the peak from 45% to 50%, a fall
		/// to an undershoot from 50% to 55%, recovery from 55% to 60%, and a T bump from 65% to
		/// 85%. For N = 1000, the P bump covers samples 75 to 174.
		/// </summary>
		static private void getCardiac()
		{
			int[] tempSignal = new int[hardwareMemorySize];
			int midPoint = hardwareMemorySize / 2;
			int pWaveStartPoint = (int)(0.15 * midPoint);
			int pWaveEndPoint = (int)(0.35 * midPoint);
			int qWavePoint = (int)(0.4 * hardwareMemorySize);
			int sWavePoint = (int)(0.45 * hardwareMemorySize);
			int qrsStart = (int)(0.5 * hardwareMemorySize);
			int middleOfQrs = (int)(0.55 * hardwareMemorySize);
			int qrsEnd = (int)(0.6 * hardwareMemorySize);
			int start = (int)(0.65 * hardwareMemorySize);
			int tEnd = (int)(0.85 * hardwareMemorySize);
			double reductionFactorForPWaveAmplitude = 0.1;
			double reductionFactorForQWaveAmplitude = 0.07;
			double reductionFactorForSWaveAmplitude = 0.15;
			double reductionFactorForTWaveAmplitude = 0.2;
			for (int i = 0; i < hardwareMemorySize; i++)
			{
				tempSignal[i] = digitalHalfScale;
				// p wave
				if (i >= pWaveStartPoint && i < pWaveEndPoint) // phase 1
				{
					double pWaveStep = (i - pWaveStartPoint) / (pWaveEndPoint - pWaveStartPoint + 1.0);
					tempSignal[i] += (int)(reductionFactorForPWaveAmplitude * digitalPeakToPeak * Math.Sin(Math.PI * Math.Pow(1 - pWaveStep, 0.8)));
				}
				// qrs complex
				else if (i >= qWavePoint && i < sWavePoint) // phase 2
				{
					double qwaveStep = (i - qWavePoint) / (sWavePoint - qWavePoint + 1.0);
					tempSignal[i] += (int)(-reductionFactorForQWaveAmplitude * digitalPeak * qwaveStep);
				}
				else if (i >= sWavePoint && i < qrsStart) // phase 3
				{
					double sWaveStep = (i - sWavePoint) / (qrsStart - sWavePoint + 1.0);
					tempSignal[i] += (int)((1 + reductionFactorForQWaveAmplitude) * digitalPeak * sWaveStep - reductionFactorForQWaveAmplitude * digitalPeak);
				}
				else if (i >= qrsStart && i < middleOfQrs) // phase 4
				{
					double qrsStep = (i - qrsStart) / (middleOfQrs - qrsStart + 1.0);
					tempSignal[i] += (int)((1 + reductionFactorForSWaveAmplitude) * digitalPeak * (1 - qrsStep) - reductionFactorForSWaveAmplitude * digitalPeak);
				}
				else if (i >= middleOfQrs && i < qrsEnd) // phase 5
				{
					double middleOfQrsStep = (i - middleOfQrs) / (qrsEnd - middleOfQrs + 1.0);
					tempSignal[i] += (int)(-reductionFactorForSWaveAmplitude * digitalPeak * (1 - middleOfQrsStep));
				}
				// t wave
				else if (i >= start && i < tEnd) // phase 6
				{
					double tWaveStep = (i - start) / (tEnd - start + 1.0);
					tempSignal[i] += (int)(reductionFactorForTWaveAmplitude * digitalPeak * Math.Sin(Math.PI * Math.Pow(1 - tWaveStep, 0.8)));
				}
			}
			// The minimum starts at digitalPeakToPeak, so the shift is the lower of that and the
			// smallest sample, and the result is then scaled by the cardiac correction factor.
			int start2 = digitalPeakToPeak;
			for (int k = 0; k < hardwareMemorySize; k++)
			{
				if (tempSignal[k] < start2)
				{
					start2 = tempSignal[k];
				}
			}
			for (int k = 0; k < hardwareMemorySize; k++)
			{
				signal[k] = tempSignal[k] - start2;
				signal[k] = (int)(signal[k] * cardiacFunctionAmplitudeCorrectionFactor);
			}
		}
	}
}
