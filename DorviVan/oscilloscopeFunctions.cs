/*
 * Turns the oscilloscope's volts-per-division, coupling and trigger choices into bits staged
 * through USBDevice helpers, sends them to the hardware, and handles the buttons for trigger mode,
 * reference traces, calibration and automatic setup. The gain methods first clear their channel's
 * bit group and then set the bits chosen by the V/div index. changeGainsAndCalibrate pushes the
 * staged bits with setDCGains and setScope, then applies offset corrections picked by time-base
 * range and gain band. Trigger-mode handlers set the mode flags and then call getSetUp, getTrigger
 * and getsamplingRate in that order. All state lives in fields of the partial Oscilloscope class
 * shared across its files.
 */
using System;

using System.Windows;
using System.Windows.Controls;

namespace DorviVan {
	public partial class Oscilloscope {
		/// <summary>
		/// Clears channel 1's gain bits (third word MSB bits 7 to 3), so bits from an earlier range
		/// never linger, then sets the combination for ch1VDivIndex. ch1GainFactor becomes 2.5 for
		/// index 0, 1.25 for index 1 and 1 otherwise; getAutoSet scales raw samples by it. Index 6
		/// and any index above 11 match no case and leave every bit cleared. Example: index 3 sets
		/// bit 5 (ch1Gain4) and bit 6 only.
		/// </summary>
		public static void getCh1USBdataForTheGainSettings() {
			ch1Gain4 = false;
			ch1Gain1 = false;

			// The flags were just set false, so these five calls always clear the group whatever
			// the previous range was.
			USBDevice.getThirdWordByteMSB(7, false);
			USBDevice.getThirdWordByteMSB(6, false);
			USBDevice.getThirdWordByteMSB(5, ch1Gain4);
			USBDevice.getThirdWordByteMSB(4, ch1Gain1);
			USBDevice.getThirdWordByteMSB(3, false);

			ch1GainFactor = 1;

			// When channel 1 is off, only bit 3 is set and the gain flags stay false.
			if(ch1On) {
				switch(ch1VDivIndex) {
					case 0: {
							ch1GainFactor = 2.5;
							ch1Gain4 = true;
							USBDevice.getThirdWordByteMSB(5, ch1Gain4);
							USBDevice.getThirdWordByteMSB(6, true);
							USBDevice.getThirdWordByteMSB(7, true);
						}
						break;
					case 1: {
							ch1GainFactor = 1.25;
							ch1Gain4 = true;
							USBDevice.getThirdWordByteMSB(5, ch1Gain4);
							USBDevice.getThirdWordByteMSB(6, true);
							USBDevice.getThirdWordByteMSB(7, true);
						}
						break;
					case 2: {
							ch1GainFactor = 1;
							USBDevice.getThirdWordByteMSB(6, true);
							USBDevice.getThirdWordByteMSB(7, true);
						}
						break;
					case 3: {
							ch1Gain4 = true;
							USBDevice.getThirdWordByteMSB(5, ch1Gain4);
							USBDevice.getThirdWordByteMSB(6, true);
						}
						break;
					case 4: {
							USBDevice.getThirdWordByteMSB(6, true);
						}
						break;
					case 5: {
							ch1Gain4 = true;
							USBDevice.getThirdWordByteMSB(5, ch1Gain4);
						}
						break;
					// Index 7 differs from the cleared state only by bit 4 (ch1Gain1). Indices 8
					// to 11 add bit 3 to the patterns used by indices 5, 6 and 7.
					case 7: {
							ch1Gain1 = true;
							USBDevice.getThirdWordByteMSB(4, ch1Gain1);
						}
						break;
					case 8: {
							USBDevice.getThirdWordByteMSB(3, true);
							ch1Gain4 = true;
							USBDevice.getThirdWordByteMSB(5, ch1Gain4);
						}
						break;
					case 9: {
							USBDevice.getThirdWordByteMSB(3, true);
						}
						break;
					case 10: {
							USBDevice.getThirdWordByteMSB(3, true);
							ch1Gain1 = true;
							USBDevice.getThirdWordByteMSB(4, ch1Gain1);
						}
						break;
					case 11: {
							USBDevice.getThirdWordByteMSB(3, true);
							ch1Gain4 = true;
							USBDevice.getThirdWordByteMSB(5, ch1Gain4);
						}
						break;
					default: {
						}
						break;
				}
			}
			else {
				USBDevice.getThirdWordByteMSB(3, true);
			}
		}

		/// <summary>
		/// Mirrors the channel 1 method, but channel 2's bits are split across the third word: MSB
		/// bits 2, 1 and 0 and LSB bits 7 and 6. The channel is configured when it is on or when
		/// Menu.mixed is set. Example: index 8 sets ch2Gain4 (MSB bit 0) and LSB bit 6, with
		/// ch2GainFactor 1.
		/// </summary>
		public static void getCh2USBdataForTheGainSettings() {
			ch2Gain4 = false;
			ch2Gain1 = false;

			USBDevice.getThirdWordByteMSB(2, false);
			USBDevice.getThirdWordByteMSB(1, false);
			USBDevice.getThirdWordByteMSB(0, ch2Gain4);
			USBDevice.getThirdWordByteLSB(7, ch2Gain1);
			USBDevice.getThirdWordByteLSB(6, false);

			ch2GainFactor = 1;

			// Mixed mode programs channel 2's gain even when ch2On is false.
			if(ch2On || Menu.mixed) {
				switch(ch2VDivIndex) {
					case 0: {
							ch2GainFactor = 2.5;
							ch2Gain4 = true;
							USBDevice.getThirdWordByteMSB(0, ch2Gain4);
							USBDevice.getThirdWordByteMSB(1, true);
							USBDevice.getThirdWordByteMSB(2, true);
						}
						break;
					case 1: {
							ch2GainFactor = 1.25;
							ch2Gain4 = true;
							USBDevice.getThirdWordByteMSB(0, ch2Gain4);
							USBDevice.getThirdWordByteMSB(1, true);
							USBDevice.getThirdWordByteMSB(2, true);
						}
						break;
					case 2: {
							USBDevice.getThirdWordByteMSB(1, true);
							USBDevice.getThirdWordByteMSB(2, true);
						}
						break;
					case 3: {
							ch2Gain4 = true;
							USBDevice.getThirdWordByteMSB(0, ch2Gain4);
							USBDevice.getThirdWordByteMSB(1, true);
						}
						break;
					case 4: {
							USBDevice.getThirdWordByteMSB(1, true);
						}
						break;
					case 5: {
							ch2Gain4 = true;
							USBDevice.getThirdWordByteMSB(0, ch2Gain4);
						}
						break;
					case 7: {
							ch2Gain1 = true;
							USBDevice.getThirdWordByteLSB(7, ch2Gain1);
						}
						break;
					case 8: {
							ch2GainFactor = 1;
							ch2Gain4 = true;
							USBDevice.getThirdWordByteMSB(0, ch2Gain4);
							USBDevice.getThirdWordByteLSB(6, true);
						}
						break;
					case 9: {
							USBDevice.getThirdWordByteLSB(6, true);
						}
						break;
					case 10: {
							USBDevice.getThirdWordByteLSB(6, true);
							ch2Gain1 = true;
							USBDevice.getThirdWordByteLSB(7, ch2Gain1);
						}
						break;
					case 11: {
							ch2Gain4 = true;
							USBDevice.getThirdWordByteMSB(0, ch2Gain4);
							USBDevice.getThirdWordByteLSB(6, true);
						}
						break;
					default: {
						}
						break;
				}
			}
			else {
				// Off and not mixed: only LSB bit 6 is set, matching the bit 3 that the channel 1
				// method sets for an off channel.
				USBDevice.getThirdWordByteLSB(6, true);
			}
		}

		/// <summary>
		/// Each channel's two DC gain register bits are set by band. Indices 0 to 2 leave both
		/// clear, 3 and 4 set only the second bit (2 for ch1, 7 for ch2), and 5 and above set both.
		/// The staged gain bits, including those from the get…GainSettings methods, then go out
		/// through setDCGains and setScope. Last comes an offset correction for each active
		/// channel: a calibration amount for its band plus its position adjustment.
		/// </summary>
		public static void changeGainsAndCalibrate() {
			USBDevice.getDCGainregister(1, false);
			USBDevice.getDCGainregister(2, false);
			USBDevice.getDCGainregister(8, false);
			USBDevice.getDCGainregister(7, false);

			// Clearing all four bits first means the band chosen here fully replaces the one sent
			// last time.
			if(ch1VDivIndex != 0 && ch1VDivIndex != 1 && ch1VDivIndex != 2) {
				if(ch1VDivIndex == 3 || ch1VDivIndex == 4) {
					USBDevice.getDCGainregister(2, true);
				}
				else {
					USBDevice.getDCGainregister(1, true);
					USBDevice.getDCGainregister(2, true);
				}
			}

			if(ch2VDivIndex != 0 && ch2VDivIndex != 1 && ch2VDivIndex != 2) {
				if(ch2VDivIndex == 3 || ch2VDivIndex == 4) {
					USBDevice.getDCGainregister(7, true);
				}
				else {
					USBDevice.getDCGainregister(8, true);
					USBDevice.getDCGainregister(7, true);
				}
			}

			// The offsets below are applied only after the new gains reach the hardware.
			USBDevice.setDCGains();
			USBDevice.setScope();


			// A timeDivIndex of 14 to 27 inclusive takes the LowerSamplingRate calibration set in
			// the else branch. Every other index uses the normal set. Example: timeDivIndex 10,
			// channel 1 on at index 3, channel 2 off gives ch1Gain20CalAdjustmentAmount +
			// ch1PositionAdustValue.
			if(timeDivIndex < 14 || timeDivIndex > 27) {
				double ch1G20 = ch1Gain20CalAdjustmentAmount;
				double ch1G80 = ch1Gain80CalAdjustmentAmount;
				double ch2G20 = ch2Gain20CalAdjustmentAmount;
				double ch2G80 = ch2Gain80CalAdjustmentAmount;
				// The BothChOn variants apply only when both channels are on and both are in the
				// two lower-index bands. Indices 5 and up always use the single Gain4 amount.
				if(ch1On && ch2On && ch1VDivIndex < 5 && ch2VDivIndex < 5) {
					ch1G20 = ch1Gain20CalAdjustmentAmountBothChOn;
					ch1G80 = ch1Gain80CalAdjustmentAmountBothChOn;
					ch2G20 = ch2Gain20CalAdjustmentAmountBothChOn;
					ch2G80 = ch2Gain80CalAdjustmentAmountBothChOn;
				}
				if(ch1On) {
					if(ch1VDivIndex == 0 || ch1VDivIndex == 1 || ch1VDivIndex == 2) {
						calibrate.adjustCh1Offset(ch1G80 + ch1PositionAdustValue);
					}
					else if(ch1VDivIndex == 3 || ch1VDivIndex == 4) {
						calibrate.adjustCh1Offset(ch1G20 + ch1PositionAdustValue);
					}
					else {
						calibrate.adjustCh1Offset(ch1Gain4CalAdjustmentAmount + ch1PositionAdustValue);
					}
				}

				// As in the gain method, mixed mode corrects channel 2's offset even when it is
				// off.
				if(ch2On || Menu.mixed) {
					if(ch2VDivIndex == 0 || ch2VDivIndex == 1 || ch2VDivIndex == 2) {
						calibrate.adjustCh2Offset(ch2G80 + ch2PositionAdustValue);
					}
					else if(ch2VDivIndex == 3 || ch2VDivIndex == 4) {
						calibrate.adjustCh2Offset(ch2G20 + ch2PositionAdustValue);
					}
					else {
						calibrate.adjustCh2Offset(ch2Gain4CalAdjustmentAmount + ch2PositionAdustValue);
					}
				}
			}
			else {
				// Same band selection as above, using the amounts for the lower sampling-rate
				// range.
				double ch1G20 = ch1Gain20LowerSamplingRateCalAdjustmentAmount;
				double ch1G80 = ch1Gain80LowerSamplingRateCalAdjustmentAmount;
				double ch2G20 = ch2Gain20LowerSamplingRateCalAdjustmentAmount;
				double ch2G80 = ch2Gain80LowerSamplingRateCalAdjustmentAmount;
				if(ch1On && ch2On && ch1VDivIndex < 5 && ch2VDivIndex < 5) {
					ch1G20 = ch1Gain20LowerSamplingRateCalAdjustmentAmountBothChOn;
					ch1G80 = ch1Gain80LowerSamplingRateCalAdjustmentAmountBothChOn;
					ch2G20 = ch2Gain20LowerSamplingRateCalAdjustmentAmountBothChOn;
					ch2G80 = ch2Gain80LowerSamplingRateCalAdjustmentAmountBothChOn;
				}

				if(ch1On) {
					if(ch1VDivIndex == 0 || ch1VDivIndex == 1 || ch1VDivIndex == 2) {
						calibrate.adjustCh1Offset(ch1G80 + ch1PositionAdustValue);
					}
					else if(ch1VDivIndex == 3 || ch1VDivIndex == 4) {
						calibrate.adjustCh1Offset(ch1G20 + ch1PositionAdustValue);
					}
					else {
						calibrate.adjustCh1Offset(ch1Gain4LowerSamplingRateCalAdjustmentAmount + ch1PositionAdustValue);
					}
				}

				if(ch2On || Menu.mixed) {
					if(ch2VDivIndex == 0 || ch2VDivIndex == 1 || ch2VDivIndex == 2) {
						calibrate.adjustCh2Offset(ch2G80 + ch2PositionAdustValue);
					}
					else if(ch2VDivIndex == 3 || ch2VDivIndex == 4) {
						calibrate.adjustCh2Offset(ch2G20 + ch2PositionAdustValue);
					}
					else {
						calibrate.adjustCh2Offset(ch2Gain4LowerSamplingRateCalAdjustmentAmount + ch2PositionAdustValue);
					}
				}
			}
		}

		/// <summary>
		/// Index 0 clears DC gain register bit 4 (channel 1) or bit 5 (channel 2), and any index
		/// above 1 sets it, each followed by setDCGains. Index 1 sends nothing for that channel.
		/// </summary>
		private static void changeACDCSetting() {
			if(acDcIndexCh1 == 0) {
				USBDevice.getDCGainregister(4, false);
				USBDevice.setDCGains();
			}
			else if(acDcIndexCh1 == 1) {
			}
			else {
				USBDevice.getDCGainregister(4, true);
				USBDevice.setDCGains();
			}

			if(acDcIndexCh2 == 0) {
				USBDevice.getDCGainregister(5, false);
				USBDevice.setDCGains();
			}
			else if(acDcIndexCh2 == 1) {
			}
			else {
				USBDevice.getDCGainregister(5, true);
				USBDevice.setDCGains();
			}
		}

		/// <summary>
		/// Does anything only under hardware-based timing. trigIndex 1 and 2 select channel 1 or 2
		/// as source, and 0 means no channel trigger bit. Both trigger bits start true, so any
		/// other index that reaches the channel branch leaves both set. The computed flags go into
		/// first- and third-word bits and are sent with setScope.
		/// </summary>
		public static void getTrigger() {
			if(dataRecorder.hardwareBasedTiming) {
				// With no channel on, there is nothing to trigger from, so the source falls back
				// to index 0.
				if(!ch1On && !ch2On) {
					trigIndex = 0;
				}

				enableLowFrequencyTriggerCondition = false;

				bool ch1TriggerBit = true;
				bool ch2TriggerBit = true;

				doNotUseTriggering = false;
				forNormalTrigger = false;

				if(trigIndex == 0) {
					ch1TriggerBit = false;
					ch2TriggerBit = false;

					if(normalTrigger || singleTrigger) {
						forNormalTrigger = true;
					}
				}

				bool external = false;
				bool external10 = false;

				// In this branch, normal or single mode turns trigIndex 1 and 2 into third-word
				// LSB bits 1 and 0 rather than channel bits. It also sets a 3000 timeout and
				// enables the low-frequency trigger condition.
				if(Menu.Atmel && trigIndex != 3) {
					if(normalTrigger || singleTrigger) {
						USBDevice.timeOutTime = 3000;

						donotUseExternalTrigger = false;

						if(trigIndex == 1) {
							external = true;
						}
						if(trigIndex == 2) {
							external10 = true;
						}

						USBDevice.getThirdWordByteLSB(1, external);
						USBDevice.getThirdWordByteLSB(0, external10);

						if(normalTrigger || singleTrigger) {
							forNormalTrigger = true;
						}

						enableLowFrequencyTriggerCondition = true;
					}
					else {
						if(trigIndex == 1) {
							ch1TriggerBit = true;
							ch2TriggerBit = false;
						}

						if(trigIndex == 2) {
							ch1TriggerBit = false;
							ch2TriggerBit = true;
						}

						// True whenever a channel trigger bit is set. With trigIndex 0 both bits
						// are false, so the flag is false.
						donotUseExternalTrigger = ch1TriggerBit || ch2TriggerBit;

						if(trigIndex == 1 || trigIndex == 2) {
							if(normalTrigger) {
								doNotUseTriggering = false;
							}
						}
					}
				}
				else {
					if(trigIndex == 1) {
						ch1TriggerBit = true;
						ch2TriggerBit = false;
					}

					if(trigIndex == 2) {
						ch1TriggerBit = false;
						ch2TriggerBit = true;
					}

					donotUseExternalTrigger = ch1TriggerBit || ch2TriggerBit;

					if(trigIndex == 1 || trigIndex == 2) {
						if(normalTrigger) {
							doNotUseTriggering = false;
						}
					}
				}

				if(!singleTrigger) {
					holdDataForTheExternalSingleTrigger = false;
				}

				// Slow time bases (timeDiv above 500) always enable the low-frequency condition,
				// whatever the mode.
				if(timeDiv > 500) {
					enableLowFrequencyTriggerCondition = true;
				}

				USBDevice.getFirstWordByteLSB(3, forNormalTrigger);
				USBDevice.getFirstWordByteLSB(4, enableLowFrequencyTriggerCondition);
				USBDevice.getThirdWordByteLSB(3, !risingTrig);

				// In auto mode at very slow time bases (timeDiv above 20000000), triggering is
				// turned off entirely.
				if(timeDiv > 20000000) {
					if(!normalTrigger && !singleTrigger) {
						donotUseExternalTrigger = true;
						doNotUseTriggering = true;
					}
				}
				USBDevice.getThirdWordByteLSB(2, donotUseExternalTrigger);

				// An extra setScope is sent only when the source, edge, normal mode, low-frequency
				// condition or external flag differs from the previous… fields. In normal mode,
				// receive() then reads a response before the unconditional setScope below.
				if(trigIndex != previousTrigIndex || risingTrig != previousRisingTrig || forNormalTrigger != previousForNormalTrigger || enableLowFrequencyTriggerCondition != previousEnableLOwFrequencyCondition || donotUseExternalTrigger != previousDontUseExternalTrigger) {
					USBDevice.setScope();

					if(forNormalTrigger) {
						USBDevice.receive();
					}
				}

				if(forNormalTrigger) {
					normalTriggerCommandIsSent = true;
				}
				else {
					normalTriggerCommandIsSent = false;
				}

				USBDevice.setScope();

				if(trigIndex == 0) {
					if(normalTrigger || singleTrigger) {
						USBDevice.timeOutTime = 3000;
					}
				}
			}
		}

		/// <summary>
		/// Marks the trigger or timing as changed only when the mode actually changes. While the
		/// scope or arbitrary generator is calibrating, the mode is left as it is.
		/// </summary>
		private void buttonAutoTriggering_Click(object sender, RoutedEventArgs e) {
			if(!autoTrigger) {
				triggerOrTiminghasChanged = true;
				SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
			}

			if(!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
				autoTrigger = true;
				normalTrigger = false;
				singleTrigger = false;

				getSetUp();
				getTrigger();
				getsamplingRate();
			}
		}

		/// <summary>
		/// Besides switching to single mode, it zeroes the mouse trigger-offset accumulators and
		/// SignalGenerator's slow-trigger flag, pretrigger counter and collector counter, so a new
		/// single capture starts from empty.
		/// </summary>
		private void buttonSingleTrigger_Click(object sender, RoutedEventArgs e) {
			if(!singleTrigger) {
				triggerOrTiminghasChanged = true;
				SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;

				OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh1 = 0;
				OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh2 = 0;
			}

			if(!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
				SignalGenerator.slowTimeDivTriggerHasOccured = false;
				SignalGenerator.pretrigDataCounter = 0;
				SignalGenerator.dataCollectorPointCounter = 0;
				singleTrigger = true;
				autoTrigger = false;
				normalTrigger = false;

				getSetUp();
				getTrigger();
				getsamplingRate();
			}
		}

		/// <summary>
		/// Like the single-trigger handler, but it keeps
		/// SignalGenerator.slowTimeDivTriggerHasOccured as it is.
		/// </summary>
		private void buttonNormalTrigger_Click(object sender, RoutedEventArgs e) {
			if(!normalTrigger) {
				OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh1 = 0;
				OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh2 = 0;

				triggerOrTiminghasChanged = true;
				SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
			}

			if(!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
				SignalGenerator.pretrigDataCounter = 0;
				SignalGenerator.dataCollectorPointCounter = 0;
				normalTrigger = true;
				autoTrigger = false;
				singleTrigger = false;

				getSetUp();
				getTrigger();
				getsamplingRate();
			}
		}

		private void buttonAutoSet_Click(object sender, RoutedEventArgs e) {
			needToDoAutoSet();
		}

		/// <summary>
		/// Runs only with at least one channel on and no calibration in progress. It saves channel,
		/// V/div, coupling and probe state before reset(), and getAutoSet restores that state
		/// afterwards, so the save must come before reset.
		/// </summary>
		private void needToDoAutoSet() {
			if(ch1On || ch2On) {
				if(!scopeIsbeingcalibrated) {
					if(!ArbitraryGenerator.arbgenIsbeingcalibrated) {
						triggerOrTiminghasChanged = true;
						SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;

						isCh2OnPreAutoSet = ch2On;
						isCh1OnPreAutoSet = ch1On;
						ch1index = ch1VDivIndex;
						ch2index = ch2VDivIndex;

						isCh2ACPreAutoSet = acDcIndexCh2;
						isCh1ACPreAutoSet = acDcIndexCh1;
						ch1ProbeSettingPreAutoSet = ch1ProbeSetting;
						ch2ProbeSettingPreAutoSet = ch2ProbeSetting;
						ch1voltageProbePreAutoSet = ch1VoltageProbe;
						ch2voltageProbePreAutoSet = ch2VoltageProbe;
						USBDevice.doMemorySizeTransfer();
						reset();
						getAutoSet();
					}
				}
			}
		}

		/// <summary>
		/// Restores the saved channel and probe settings, forces DC coupling, a rising edge and
		/// zero trigger shift, then starts at timeDivIndex 11 and V/div index 10 on each active
		/// channel. Each step captures twice through getData and generateData. Channels that are
		/// off count as settled from the start.
		/// </summary>
		public void getAutoSet() {
			SignalGenerator.resetSamplingRateToDefault();
			triggerPointShift = 0;
			risingTrig = true;
			acDcIndexCh1 = 0;
			acDcIndexCh2 = 0;
			ch1On = isCh1OnPreAutoSet;
			ch2On = isCh2OnPreAutoSet;
			ch1ProbeSetting = ch1ProbeSettingPreAutoSet;
			ch2ProbeSetting = ch2ProbeSettingPreAutoSet;
			ch2VoltageProbe = ch2voltageProbePreAutoSet;
			ch1VoltageProbe = ch1voltageProbePreAutoSet;
			bool isCh1On = ch1On;
			bool isCh2On = ch2On;

			timeDivIndex = 11;

			if(ch1On) {
				ch1VDivIndex = 10;
			}

			if(ch2On) {
				ch2VDivIndex = 10;
			}
			getSetUp();

			SignalGenerator.getData();
			SignalGenerator.generateData();
			SignalGenerator.getData();
			SignalGenerator.generateData();

			int ch1dataMax = 0;
			int ch1dataMin = 1000;
			int ch2dataMax = 0;
			int ch2dataMin = 1000;

			bool ch1OK = false;
			bool ch2OK = false;

			if(!ch1On) {
				ch1OK = true;
			}

			bool bothChsOK = false;

			if(!ch2On) {
				ch2OK = true;
			}

			// Each pass measures every unsettled channel's scaled peak-to-peak. If the trace is
			// small and well inside the window, the V/div index drops by one and the data is
			// captured again. Otherwise the channel is settled. The loop ends when both channels
			// are settled.
			while(!bothChsOK) {
				if(!ch1OK) {
					ch1GainFactor = 1;

					if(ch1VDivIndex == 1) {
						ch1GainFactor = 1.25;
					}

					ch1dataMax = 0;
					ch1dataMin = 1000;

					// The last 100 samples of the memory are left out of the min/max scan. Min
					// starts at 1000 and max at 0, so any real sample replaces them.
					for(int i = 0; i < SignalGenerator.memorySize - 100; i++) {
						int ch1d = (int)(SignalGenerator.data1[i] * ch1GainFactor);

						if(ch1d > ch1dataMax) {
							ch1dataMax = ch1d;
						}
						if(ch1d < ch1dataMin) {
							ch1dataMin = ch1d;
						}
					}

					// Example: samples spanning 100 to 150 give a span of 50, below 90, and stay
					// inside 32 to 192, so the index steps down. The index never goes below 2, so
					// the loop always ends.
					if(ch1dataMax - ch1dataMin < 90 && ch1dataMax < 192 && ch1dataMin > 32 && ch1VDivIndex > 2) {
						ch1VDivIndex--;
					}
					else {
						ch1OK = true;
					}
				}

				if(!ch2OK) {
					ch2GainFactor = 1;

					if(ch2VDivIndex == 1) {
						ch2GainFactor = 1.25;
					}

					ch2dataMax = 0;
					ch2dataMin = 1000;

					for(int i = 0; i < SignalGenerator.memorySize - 100; i++) {
						int ch2d = (int)(SignalGenerator.data2[i] * ch2GainFactor);

						if(ch2d > ch2dataMax) {
							ch2dataMax = ch2d;
						}
						if(ch2d < ch2dataMin) {
							ch2dataMin = ch2d;
						}
					}

					if(ch2dataMax - ch2dataMin < 90 && ch2dataMax < 192 && ch2dataMin > 32 && ch2VDivIndex > 2) {
						ch2VDivIndex--;
					}
					else {
						ch2OK = true;
					}
				}
				getSetUp();

				SignalGenerator.getData();
				SignalGenerator.generateData();
				SignalGenerator.getData();
				SignalGenerator.generateData();

				bothChsOK = ch1OK && ch2OK;
			}

			// Uses the higher of the two frequencies when both channels are on, giving the shorter
			// period. A single active channel uses its own frequency.
			double period = 1 / SignalGenerator.ch1Frequency;

			if(ch1On && ch2On) {
				if(SignalGenerator.ch1Frequency < SignalGenerator.ch2Frequency) {
					period = 1 / SignalGenerator.ch2Frequency;
				}
			}
			else {
				if(ch2On) {
					period = 1 / SignalGenerator.ch2Frequency;
				}
			}

			// Maps the period in nanoseconds to a time-base index in a 1-2-5 ladder. Example: 1
			// kHz gives 1,000,000 ns, which is not below 1000000 but is below 2000000, so the
			// index is 20. Periods of 5,000,000 ns or more all get 22.
			double periodInns = period * 1E9;

			if(periodInns < 5) {
				timeDivIndex = 3;
			}
			else if(periodInns < 10) {
				timeDivIndex = 4;
			}
			else if(periodInns < 20) {
				timeDivIndex = 5;
			}
			else if(periodInns < 50) {
				timeDivIndex = 6;
			}
			else if(periodInns < 100) {
				timeDivIndex = 7;
			}
			else if(periodInns < 200) {
				timeDivIndex = 8;
			}
			else if(periodInns < 500) {
				timeDivIndex = 9;
			}
			else if(periodInns < 1000) {
				timeDivIndex = 10;
			}
			else if(periodInns < 2000) {
				timeDivIndex = 11;
			}
			else if(periodInns < 5000) {
				timeDivIndex = 12;
			}
			else if(periodInns < 10000) {
				timeDivIndex = 13;
			}
			else if(periodInns < 20000) {
				timeDivIndex = 14;
			}
			else if(periodInns < 50000) {
				timeDivIndex = 15;
			}
			else if(periodInns < 100000) {
				timeDivIndex = 16;
			}
			else if(periodInns < 200000) {
				timeDivIndex = 17;
			}
			else if(periodInns < 500000) {
				timeDivIndex = 18;
			}
			else if(periodInns < 1000000) {
				timeDivIndex = 19;
			}
			else if(periodInns < 2000000) {
				timeDivIndex = 20;
			}
			else if(periodInns < 5000000) {
				timeDivIndex = 21;
			}
			else {
				timeDivIndex = 22;
			}

			// With both channels on, the source is the channel with the higher V/div index; a tie
			// goes to channel 1.
			if(ch1On && ch2On) {
				if(ch2VDivIndex > ch1VDivIndex) {
					trigIndex = 2;
				}
				else {
					trigIndex = 1;
				}
			}
			else {
				if(ch1On) {
					trigIndex = 1;
				}
				if(ch2On) {
					trigIndex = 2;
				}
			}

			// The level is the sum of the measured max and min, twice the midpoint of the last
			// scan of the chosen channel.
			if(trigIndex == 1) {
				triglevelFromAutoset = ch1dataMax + ch1dataMin;
			}
			else {
				triglevelFromAutoset = ch2dataMax + ch2dataMin;
			}

			// A channel that is off gets back the V/div index saved before autoset. The autoset
			// search only changed the indices of active channels.
			changeGainsAndCalibrate();
			ch1On = isCh1On;
			ch2On = isCh2On;
			if(!ch1On) {
				ch1VDivIndex = ch1index;
			}
			if(!ch2On) {
				ch2VDivIndex = ch2index;
			}
			getSetUp();
			autoSetIsCalling = true;
		}

		/// <summary>
		/// Hides the reference trace and resets the button label. The stored samples stay in place.
		/// </summary>
		private void removeRefrenceResizedWindow_Click(object sender, RoutedEventArgs e) {
			showRefSignal = false;
			refSignalIsLoaded = false;
			buttonRefSignal.Content = "Recall Ref";
		}

		private void buttonRefSignal_Click(object sender, RoutedEventArgs e) {
			if(!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
				if(dataRecorder.hardwareBasedTiming) {
					refSignalIsLoaded = !refSignalIsLoaded;

					if(!refSignalIsLoaded) {
						buttonRefSignal.Background = paint.getUtilityBrush();
						buttonRefSignal.Content = "Recall Ref";
					}

					if(!refSignalIsLoaded) {
						showRefSignal = false;
					}

					if(refSignalIsLoaded) {
						try {
							Microsoft.Win32.OpenFileDialog openFile = new Microsoft.Win32.OpenFileDialog();

							openFile.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";

							openFile.Filter = "(*.txt)|*.txt";
							openFile.DefaultExt = ".txt"; // Default file extension
							Nullable<bool> result = openFile.ShowDialog();

							// A cancelled dialog skips this block, so the trace stays hidden and
							// the button keeps showing "Recall Ref".
							if(result == true) {
								int start = 3;
								string filePath = openFile.FileName;

								string[] arr2 = new string[2 * SignalGenerator.numData + start];

								int k = 0;

								foreach(string str in System.IO.File.ReadAllLines(filePath)) {
									arr2[k] = str;
									k++;
								}

								wasCh1OnWhenRefWasSaved = System.Convert.ToBoolean(arr2[0]);
								wasCh2OnWhenRefWasSaved = System.Convert.ToBoolean(arr2[1]);

								double refTimeDiv = System.Convert.ToDouble(arr2[2]);

								for(int i = 0; i < SignalGenerator.numData; i++) {
									int loc = start + i;
									Ch1RefSignalToBeShown[i] = System.Convert.ToInt16(arr2[loc]);
									Ch2RefSignalToBeShown[i] = System.Convert.ToInt16(arr2[loc + SignalGenerator.numData]);
								}

								showRefSignal = true;
								buttonRefSignal.Background = paint.getOnBrush();
								buttonRefSignal.Content = "Remove Ref";
							}
						}
						catch(Exception ex) {
							MessageBox.Show(ex.Message, this.Title);
						}
					}
				}
				else {
					MessageBox.Show("This feature is only avialable for a timing of less than 200 ms/div.");
				}
			}
		}

		/// <summary>
		/// Writes the layout that buttonRefSignal_Click reads back. When only one channel is on,
		/// its trace fills both halves, so either half still loads as a valid trace.
		/// </summary>
		private void buttonSaveRefSignal_Click(object sender, RoutedEventArgs e) {
			if(!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
				if(dataRecorder.hardwareBasedTiming) {
					try {
						Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog();

						saveFile.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";

						saveFile.Filter = "(*.txt)|*.txt";
						saveFile.FileName = "ScopeRefSignal.txt";
						saveFile.DefaultExt = ".txt"; // Default file extension
						Nullable<bool> result = saveFile.ShowDialog();

						if(result == true) {
							int start = 3;

							string[] arr2timingChange = new string[2 * SignalGenerator.numData + start];

							arr2timingChange[0] = System.Convert.ToString(ch1On);
							arr2timingChange[1] = System.Convert.ToString(ch2On);
							arr2timingChange[2] = System.Convert.ToString(timeDiv);

							string filePath = saveFile.FileName;

							if(ch1On && ch2On) {
								for(int i = 0; i < SignalGenerator.numData; i++) {
									int loc = start + i;
									arr2timingChange[loc] = System.Convert.ToString(bitmapPlotter.ch1SignalRef[i]);
									arr2timingChange[loc + SignalGenerator.numData] = System.Convert.ToString(bitmapPlotter.ch2SignalRef[i]);
								}
							}
							else if(ch1On) {
								for(int i = 0; i < SignalGenerator.numData; i++) {
									int loc = start + i;
									arr2timingChange[loc] = System.Convert.ToString(bitmapPlotter.ch1SignalRef[i]);
									arr2timingChange[loc + SignalGenerator.numData] = System.Convert.ToString(bitmapPlotter.ch1SignalRef[i]);
								}
							}
							else if(ch2On) {
								for(int i = 0; i < SignalGenerator.numData; i++) {
									int loc = start + i;
									arr2timingChange[loc] = System.Convert.ToString(bitmapPlotter.ch2SignalRef[i]);
									arr2timingChange[loc + SignalGenerator.numData] = System.Convert.ToString(bitmapPlotter.ch2SignalRef[i]);
								}
							}

							System.IO.File.WriteAllLines(filePath, arr2timingChange);
						}
					}
					catch(Exception ex) {
						MessageBox.Show(ex.Message, this.Title);
					}
				}
				else {
					MessageBox.Show("This feature is only avialable for a timing of less than 200 ms/div.");
				}
			}
		}

		/// <summary>
		/// Sets every point of both reference buffers to halfNumData, a flat trace.
		/// </summary>
		private void resetRefSignal() {
			for(int i = 0; i < SignalGenerator.numData; i++) {
				Ch1RefSignalToBeShown[i] = SignalGenerator.halfNumData;
				Ch2RefSignalToBeShown[i] = SignalGenerator.halfNumData;
			}
		}

		/// <summary>
		/// Flips the display mode and reapplies the setup. It is ignored during calibration.
		/// </summary>
		private void buttonYT_Click(object sender, RoutedEventArgs e) {
			if(!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
				yt = !yt;
				getSetUp();
			}
		}

		/// <summary>
		/// Works only while acquisition is running, nothing is being calibrated and the setup is
		/// not a demo. It sets the calibration flags and disables the bandwidth and averaging
		/// inputs for the duration.
		/// </summary>
		private void buttonCalibrate_Click(object sender, RoutedEventArgs e) {
			if(!stop && !scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
				if(!calibrationWindow.setUpIsForDemo) {
					scopeIsbeingcalibrated = true;

					calScope = true;

					textBoxBandwidth.IsEnabled = false;
					textBoxNumberOfAverages.IsEnabled = false;
				}
			}
		}

		/// <summary>
		/// Without hardware-based timing, the memory size is transferred before calibration starts.
		/// </summary>
		private void doCalibration() {
			if(dataRecorder.hardwareBasedTiming) {
				calibrate.calibrateScope();
			}
			else {
				USBDevice.doMemorySizeTransfer();
				calibrate.calibrateScope();
			}
		}
	}
}
