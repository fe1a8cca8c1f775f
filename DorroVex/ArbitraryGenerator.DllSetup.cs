/*
 * Configures the arbitrary generator for the signal chosen by signalIndex and pushes the resulting
 * settings to the instrument over USB. getDllSetUp resets the mode flags, picks frequency limits
 * per signal type, and clears burst and shift-keying state that does not apply. For standard
 * signals it then calls getSignalForDll before writing the FPGA bits. getSignalForDll compares
 * signalFrequency with a limit to choose the ARB or DDS path, and reprograms registers when the
 * path changes. It regenerates samples only when a tracked value differs from its previous* copy.
 * All state lives in static fields, so each call's previous* values decide what the next call
 * resends.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorroVex
{
    public partial class ArbitraryGenerator : Window
    {
        #region This region of code sets signal frequency limits according to the signal's type.

        /// <summary>
        /// Does nothing while InitializeTheInstrument.calibrationInProgress is set. Otherwise it
        /// sets flags and limits, optionally generates the signal, and then commits trigger-out and
        /// burst bits to the FPGA. On the DDS path getSignalForDll calls this method again with
        /// arbgen already false, so the nested call skips the limit switch.
        /// </summary>
        public static void getDllSetUp()
        {
            if (!(InitializeTheInstrument.calibrationInProgress))
            {
                // Every mode flag starts from its default so that a flag set for the previous
                // signal type cannot leak into this one; the switch below turns on only the flags
                // this signal needs.
                standard = true;
                ramp = false;
                special = false;
                modulation = false;
                shiftKeying = false;
                ASK = false;
                PSK = false;
                burst = false;
                sweep = false;
                triggerOutIsDisabled = false;
                highFrequencyAM = false;

                // Limits are chosen only on the ARB path. When arbgen is false, the switch is
                // skipped and the limits keep whatever values were set before.
                if (arbgen)
                {
                    // An index with no matching case leaves the limits and flags at the values set
                    // above.
                    switch (signalIndex) // Change the signal limits according to the signal type.
                    {
                        case 0:// Sine.

                            signalFrequencyUpperLimit = sineFrequencyUpperLimit;

                            signalFrequencyLowerLimit = sineFrequencyLowerLimit;

                            break;

                        case 1: // Square.

                            signalFrequencyUpperLimit = squareFrequencyUpperLimit;

                            signalFrequencyLowerLimit = squareFrequencyLowerLimit;

                            break;

                        // Noise sets no limits; it only puts the frequency back to its default.
                        case 5: // Noise.

                            signalFrequency = defaultSignalFrequency;

                            previousSignalFrequency = 1;

                            break;
                        
                        case 20: // Fall Ramp.

                            ramp = true;

                            signalFrequencyUpperLimit = triangleFrequencyUpperLimit; // Triangle range is used for falling ramp.

                            signalFrequencyLowerLimit = triangleFrequencyLowerLimit; // Triangle range is used for falling ramp.

                            break;

                        case 21: // Rise Ramp.

                            ramp = true;

                            signalFrequencyUpperLimit = rampFrequencyUpperLimit;

                            signalFrequencyLowerLimit = rampFrequencyLowerLimit;

                            break;

                        case 22:// Triangle.

                            ramp = true;

                            signalFrequencyUpperLimit = rampFrequencyUpperLimit; // Ramp range is used for trinagle signal generation.

                            signalFrequencyLowerLimit = rampFrequencyLowerLimit; // Ramp range is used for trinagle signal generation.
                            
                            break;

                        case 30: // Amplitude modulation.

                            modulation = true;

                            signalFrequencyUpperLimit = amCarrierFrequencyUpperLimit;

                            signalFrequencyLowerLimit = amCarrierFrequencyLowerLimit;

                            break;

                        case 31: // Frequency modulation.

                            modulation = true;

                            signalFrequencyUpperLimit = fmCarrierFrequencyUpperLimit;

                            signalFrequencyLowerLimit = fmCarrierFrequencyLowerLimit;

                            break;

                        case 33: // Frequency sweep.

                            modulation = true;

                            sweep = true;

                            signalFrequencyUpperLimit = sweepStartFrequencyUpperLimit;

                            signalFrequencyLowerLimit = sweepStartFrequencyLowerLimit;

                            break;

                        case 34: // Pulse Burst.

                            modulation = true;

                            signalFrequencyUpperLimit = burstRateUpperLimit;

                            signalFrequencyLowerLimit = burstRateLowerLimit;

                            break;

                        case 40: // Sinc function.

                            special = true;

                            signalFrequencyUpperLimit = sincFrequencyUpperLimit;

                            signalFrequencyLowerLimit = sincFrequencyLowerLimit;

                            break;

                        case 41: // Exponential Fall.

                            special = true;

                            signalFrequencyUpperLimit = expoFrequencyUpperLimit;

                            signalFrequencyLowerLimit = expoFrequencyLowerLimit;

                            break;

                        case 42: // Exponential Rise.

                            special = true;

                            signalFrequencyUpperLimit = expoFrequencyUpperLimit;

                            signalFrequencyLowerLimit = expoFrequencyLowerLimit;

                            break;

                        case 43: // Cardiac Function.

                            special = true;

                            signalFrequencyUpperLimit = cardiacFrequencyUpperLimit;

                            signalFrequencyLowerLimit = cardiacFrequencyLowerLimit;

                            break;

                        case 44: // Pulse Function.

                            special = true;

                            signalFrequencyUpperLimit = squareFrequencyUpperLimit;

                            signalFrequencyLowerLimit = squareFrequencyLowerLimit;

                            break;

                        // The DC index clears standard, so getSignalForDll is not called below,
                        // and it sends amplitudeMaxLimit directly through sendAmplitude instead.
                        case 1000: //DC Signal.

                            highFrequencyAM = false;

                            previousIndex = 1000;

                            standard = false;
                            
                            sendAmplitude(amplitudeMaxLimit);

                            break;

                        // The shift keying cases only set flags; their frequency limits come from
                        // the block after the switch.
                        case 330: // Phase shift Keying.

                            shiftKeying = true;

                            PSK = true;

                            break;

                        case 331: // Frequency shift Keying.

                            shiftKeying = true;

                            break;

                        case 332: // Amplitude shift Keying.

                            ASK = true;

                            shiftKeying = true;

                            break;

                        case 301: // FM and PD functions.

                            break;

                        case 10000: // Click.

                            break;
                    }

                    // Runs after the switch, so the shift keying rate limits are the ones in force
                    // for indices 330, 331 and 332.
                    if (shiftKeying) // Change signal limits for the shift keying modes.
                    {
                        signalFrequencyUpperLimit = shiftKeyingRateUpperLimit;

                        signalFrequencyLowerLimit = shiftKeyingRateLowerLimit;
                    }
                }

                // For example, signalFrequency 1000 gives previousSignalFrequency 1001. The
                // frequency tests in getSignalForDll then see a difference and regenerate the
                // waveform on every setup call.
                previousSignalFrequency = signalFrequency + 1; // The addition value is to force the program to change the signal values.

                // Burst takes its rate from Generator.burstRateDll. Single and gated bursts both
                // disable trigger out. Any other index clears all burst state so it is not carried
                // into the next signal.
                if (signalIndex == 34) // Pulse burst.
                {
                    burstRate = Generator.burstRateDll;
                    if (singleBurst) // Single burst.
                    {
                        triggerOutIsDisabled = true;
                    }

                    if (burstGated) // Burst gated.
                    {
                        triggerOutIsDisabled = true;
                    }
                }
                else
                {
                    burstGated = false;

                    singleBurst = false;

                    burst = false;

                    messageSignalTitleNeedstoBeChanged = false;
                }

                // Shift keying follows the same pattern: gated mode disables trigger out, and
                // leaving shift keying clears ASK, PSK and the gated flag.
                if (shiftKeying)
                {
                    if (shiftKeyingGated) // Burst gated.
                    {
                        triggerOutIsDisabled = true;
                    }

                }
                else
                {
                    ASK = false;

                    PSK = false;

                    shiftKeyingGated = false;
                }

                // Every signal other than sinc resets zeroCrossings to 10, so sinc keeps a user
                // value only while it stays selected.
                if (signalIndex != 40) // Sinc signal no of cycles is limted to 10.
                {
                    zeroCrossings = 10;
                }

                // The damping factor survives only while one of the two exponential signals is
                // selected.
                if (signalIndex != 41 && signalIndex != 42) // Re- Assign damping factor.
                {
                    dampingFactor = defaultDampingFactor;
                }

                // When one-cycle output is enabled, trigger out is forced off regardless of the
                // burst and shift keying settings above.
                if (arbGenerateOneCycleOfTheOutEnable)
                {
                    triggerOutIsDisabled = arbGenerateOneCycleOfTheOutEnable;
                }

                // Skipped for DC (index 1000), the only case that clears standard.
                if (standard)
                {
                    getSignalForDll();
                }

                #region Resetting required global variables.

                recallIsCalled = false;

                #endregion

                #region Updating the FPGA registers.

                // Written after getSignalForDll because that call sets burst true for index 34 and
                // false for other ARB signals. setScope then commits both bits.
                USBDevice.getThirdWordByteLSB(1, burst);

                USBDevice.getFirstWordByteLSB(6, triggerOutIsDisabled);

                USBDevice.setScope();

                #endregion

                // needToChangeTheAmplitude triggers a final amplitude send after the registers are
                // committed.
                if (needToChangeTheAmplitude)
                {
                    sendAmplitude(peakToPeakAmplitude);
                }
            }
        }

        #endregion

        #region This region of code contains software for ARBitrary generation.

        /// <summary>
        /// Chooses ARB or DDS output from the frequency and reprograms the hardware when the choice
        /// changes. On the ARB path it regenerates the waveform for signalIndex only when a tracked
        /// parameter differs from its previous value. It then resends amplitude or offset where a
        /// signal change requires it, and records signalIndex as previousIndex.
        /// </summary>
        private static void getSignalForDll()
        {
            // Holds the path in use before this call, so the offset is resent below only when the
            // path actually flips.
            bool arbTemp = arbgen;

            // Square and pulse may use the square upper limit as the ARB ceiling when calibration
            // allows it; every other case is capped at 15000000.
            if (calibrate.arbSqaureWaveFrequencyLimitIs50M && (signalIndex == 1 || signalIndex == 44))
            {
                arbFrequencyLimit = squareFrequencyUpperLimit;
            }
            else
            {
                arbFrequencyLimit = 15000000;
            }

            // Index 10000 always runs at frequency 10000, which keeps it below either ceiling and
            // on the ARB path.
            if (signalIndex == 10000) // Click signal.
            {
                signalFrequency = 10000;
            }

            // Frequencies above the ceiling are produced on the DDS path. For example, 20000000
            // against the 15000000 cap switches away from ARB.
            if (signalFrequency > arbFrequencyLimit) // If the dds frequency exceeds its limits.
            {
                if (arbgen) // Change the dds signal frequency limit.
                {
                    // The reconfiguration runs with memory-size transfer. The flag set here makes
                    // the one-packet mode come back after the reconfiguration.
                    if (USBDevice.onePacketTransfer)
                    {
                        USBDevice.doMemorySizeTransfer();

                        USBDevice.resetToOnePacketdataTransfer = true;
                    }

                    #region Setting up arbgen registers.

                    // arbgen is cleared before the first setScope so the register writes below
                    // already see the DDS state.
                    arbgen = false;

                    USBDevice.setScope();

                    hardwareMemorySize = arbSignalPlot.arbDataSize;

                    // Zeros arbDataSize samples and uploads them, so the ARB memory holds no old
                    // waveform while the DDS path drives the output. signal must have at least
                    // arbDataSize entries.
                    for (int chan = 0; chan < arbSignalPlot.arbDataSize; chan++)
                    {
                        signal[chan] = 0;
                    }

                    updateArbpoints();

                    // On the DDS path bit 7 is set and bits 4 to 6 are cleared; the ARB branch
                    // below writes the opposite pattern.
                    USBDevice.getSecondWordByteMSB(7, !arbgen);

                    USBDevice.getSecondWordByteMSB(6, arbgen);

                    USBDevice.getSecondWordByteMSB(5, arbgen);

                    USBDevice.getSecondWordByteMSB(4, arbgen);

                    USBDevice.setScope();

                    // Bit 7 of the first word is written false here; Button1_Click and
                    // Button2_Click write false and true to the same bit.
                    bool twoRaisedTo23AlgorithmSelect = false;

                    USBDevice.getFirstWordByteLSB(7, twoRaisedTo23AlgorithmSelect);

                    USBDevice.setScope();

                    USBDevice.getDCGainregister(3, arbgen);

                    USBDevice.getDCGainregister(6, !arbgen); // Enable AD9727 for arb signal generation.

                    USBDevice.setDCGains();

                    #endregion

                    // Re-runs setup with arbgen now false. The nested getSignalForDll finds arbgen
                    // false and skips this block, so the recursion stops after one level.
                    getDllSetUp();

                    // The amplitude is resent after the path switch because sendAmplitudeForDll
                    // scales differently for DDS.
                    sendAmplitudeForDll(peakToPeakAmplitude);

                    if (USBDevice.resetToOnePacketdataTransfer)
                    {
                        USBDevice.doOnePacketTransfer();

                        USBDevice.resetToOnePacketdataTransfer = false;
                    }
                }

                // On the DDS path this resends any changed amplitude or offset and the new
                // sampling frequency.
                updateTheParameterThatIsChangedForDll();
            }
            else
            {
                // At or below the ceiling the ARB path is used. Registers are reprogrammed only on
                // the transition from DDS, not on every call.
                if (!arbgen) // Change the dds signal frequency limit.
                {
                    #region Setting up arbgen registers.

                    arbgen = true;

                    USBDevice.getSecondWordByteMSB(7, !arbgen);

                    USBDevice.getSecondWordByteMSB(6, !arbgen);

                    USBDevice.getSecondWordByteMSB(5, !arbgen);

                    USBDevice.getSecondWordByteMSB(4, !arbgen);

                    USBDevice.setScope();

                    USBDevice.getDCGainregister(3, arbgen);

                    USBDevice.getDCGainregister(6, !arbgen); // Enable AD9727 for arb signal generation.

                    USBDevice.setDCGains();

                    #endregion

                    sendAmplitudeForDll(peakToPeakAmplitude);
                }
            }

            updateTheParameterThatIsChangedForDll();

            // XOR is true only when arbgen differs from its value at entry, that is, when the path
            // switched during this call.
            if (arbgen ^ arbTemp)
            {
                sendOffset(offset);
            }

            // Waveform samples are regenerated only on the ARB path. burst is cleared here and set
            // again only by the burst case.
            if (arbgen)
            {
                burst = false;

                switch (signalIndex)
                {
                    #region This region of code selects signal according to the "signalIndex" that is generated by the GUI.

                    case 0: // Sine waveform.
                        {
                            // Sine regenerates on a frequency or index change. The amplitude is
                            // resent because sendAmplitudeForDll applies an extra correction
                            // factor for index 0.
                            if (signalFrequency != previousSignalFrequency || signalIndex != previousIndex) // If signalFrequency changes then waveform changes signal.
                            {
                                getSine();

                                updateArbpoints();

                                sendAmplitudeForDll(peakToPeakAmplitude);
                            }
                            break;
                        }

                    case 1: // Square waveform/
                        {
                            // Square also tracks the duty cycle, so changing only the duty cycle
                            // still rebuilds the samples.
                            if (signalFrequency != previousSignalFrequency || dutyCycle != previousDutyCycle || signalIndex != previousIndex) // If signalFrequency changes then waveform changes signal.
                            {
                                getSquare();

                                updateArbpoints();
                            }
                            break;
                        }

                    case 5: // Noise function
                        {
                            // Noise does not depend on frequency, so only a change of index
                            // rebuilds it.
                            if (signalIndex != previousIndex) // If signalFrequency changes then waveform changes signal.
                            {
                                getNoise();

                                updateArbpoints();
                            }

                            break;
                        }

                    case 20: // Triangle waveform.
                        {
                            if (signalFrequency != previousSignalFrequency || dutyCycle != previousDutyCycle || signalIndex != previousIndex) // If signalFrequency changes then waveform changes signal.
                            {
                                getTriangle();

                                updateArbpoints();
                            }

                            break;
                        }

                    case 21: // Rise Ramp.
                        {
                            if (signalFrequency != previousSignalFrequency || signalIndex != previousIndex) // If signalFrequency changes then waveform changes signal.
                            {
                                getRampFalling();

                                updateArbpoints();
                            }
                            break;
                        }

                    case 22: // Fall Ramp.
                        {
                            if (signalFrequency != previousSignalFrequency || signalIndex != previousIndex) // If signalFrequency changes then waveform changes signal.
                            {
                                getRampRising();

                                updateArbpoints();
                            }

                            break;
                        }

                    case 33: // Sweep.
                        {
                            // Sweep compares its own start, stop, time and direction values
                            // instead of signalFrequency.
                            if (((sweepStartFrequency != previousSweepStartFrequency || signalIndex != previousIndex ||
                                    sweepStopFrequency != previousSweepStopFrequency || sweepTime != previousSweepTime || 
                                    sweepDirection != previousSweepDirection))) // If signalFrequency changes then waveform changes signal.
                            {
                                getSweep();

                                updateArbpoints();
                            }
                            break;
                        }

                    case 34: // Burst waveform.
                        {
                            //
                            // Only change the burst signal when the parameters are changed.
                            //
                            #region

                            if (!(signalIndex == previousIndex && burstRate == previousBurstRate && burstCount == previousBurstCount &&
                                carrierFrequency == previousCarrierFrequency && messageSignalPhase == previousBurstPhase && !InitializeTheInstrument.dll))
                                
                                #endregion
                            {
                                #region Generating message signal.

                                // Regenerated when any burst parameter, the phase or the index
                                // changed. It is also regenerated whenever
                                // InitializeTheInstrument.dll is set, because the negated
                                // condition is then always true.
                                burst = true;

                                // Each regeneration restarts from the default sampling frequency
                                // and a divider of 1.
                                burstSamplingFrequency = burstDefaultSamplingFrequency;

                                burstMemoryCycleDivider = 1;

                                getModulatingSignal();

                                updateArbpoints();

                                #endregion
                            }
                            break;
                        }
                    case 40: // Sinc waveform.
                        {
                            if (signalFrequency != previousSignalFrequency || previousZeroCrossings != zeroCrossings || signalIndex != previousIndex) // If signalFrequency changes then waveform changes signal.
                            {
                                // The amplitude is cut so that amplitude plus offset stays within
                                // the sinc limit. With a limit of 5000 and an offset of 1000, an
                                // amplitude of 4500 becomes 4000. The cut value is then sent with
                                // the new samples.
                                if (peakToPeakAmplitude + offset > sincMaxAmplitudeLimit) // Put amplitude limts and tell the dds generator to generate correct amplitude.
                                {
                                    peakToPeakAmplitude = sincMaxAmplitudeLimit - offset;
                                }

                                getSinc();

                                updateArbpoints();

                                sendAmplitudeForDll(peakToPeakAmplitude);
                            }
                        break;
                        }

                    case 41: // Exponential falling waveform.
                        {
                            if (signalFrequency != previousSignalFrequency || previousDampingfactor != dampingFactor || signalIndex != previousIndex) // If signalFrequency changes then waveform changes signal.
                            {
                                getExponentFalling();

                                updateArbpoints();
                            }
                            break;
                        }

                    case 42: // Exponential Rising waveform.
                        {
                            if (signalFrequency != previousSignalFrequency || previousDampingfactor != dampingFactor || signalIndex != previousIndex) // If signalFrequency changes then waveform changes signal.
                            {
                                getExponentRising();

                                updateArbpoints();
                            }
                            break;
                        }

                    case 43: // Cardiac waveform.
                        {
                            if (signalFrequency != previousSignalFrequency || signalIndex != previousIndex) // If signalFrequency changes then waveform changes signal.
                            {
                                // Cardiac applies the same clamp as sinc, using
                                // cardiacMaxAmplitudeLimit: amplitude becomes limit minus offset
                                // whenever their sum exceeds the limit.
                                if (peakToPeakAmplitude + offset > cardiacMaxAmplitudeLimit) // Put amplitude limts and tell the dds generator to generate correct amplitude.
                                {
                                    peakToPeakAmplitude = cardiacMaxAmplitudeLimit - offset;
                                }

                                getCardiac();

                                updateArbpoints();

                                sendAmplitudeForDll(peakToPeakAmplitude);
                            }
                            break;
                        }
                    case 44: // Pulse waveform.
                        {
                            // Pulse, like square, also rebuilds on a duty cycle change.
                            if (signalFrequency != previousSignalFrequency || dutyCycle != previousDutyCycle || signalIndex != previousIndex) // If signalFrequency changes then waveform changes signal.
                            {
                                getPulse();

                                updateArbpoints();
                            }
                            break;
                        }
                    // Index 10000 is rebuilt on every call with zero offset and a fixed amplitude
                    // of 7000, and the buffer is filled through getDC with digitalHalfScale.
                    case 10000:// DC waveform.
                    {
                        offset = 0.0;

                        peakToPeakAmplitude = 7000.0;

                        sendAmplitudeForDll(peakToPeakAmplitude);

                        getDC(digitalHalfScale);

                        updateArbpoints();

                            break;
                        }

                    #endregion
                }
            }

            #region Change the signal if current index is not equail to provious index.

            // Leaving index 10000 undoes its fixed settings: the offset goes back to 0 and the
            // amplitude to 1000.
            if (previousIndex == 10000 && signalIndex != 10000) // Current signal is not DC.
            {
                offset = 0.0;

                sendOffset(offset);

                peakToPeakAmplitude = 1000.0;

                sendAmplitudeForDll(peakToPeakAmplitude);
            }

            // Leaving sine or pulse, or following a pulse burst message signal, resends the
            // amplitude. Sine and pulse get extra scaling in sendAmplitudeForDll that the new
            // signal must not keep.
            if ((previousIndex == 0 && signalIndex != 0) || (previousIndex == 44 && signalIndex != 44) || previousBurstMessageSignalWasPulse) // Sine, pulse, burst message signal was pulse
            {
                if (signalIndex != 10000 && signalIndex != 10000 ||
                    signalIndex != 301 && signalIndex != 301 || signalIndex != 40 && signalIndex != 40 || signalIndex != 43 && signalIndex != 43)
                {
                    sendAmplitudeForDll(peakToPeakAmplitude);
                }
            }

            // The pulse burst flag is used once and cleared here so later calls do not repeat the
            // amplitude resend.
            if (previousIndex == 44 || previousBurstMessageSignalWasPulse) // If the previous signal is a pulse.
            {
                previousBurstMessageSignalWasPulse = false;
            }

            // For every index except noise, the current frequency becomes the baseline for the
            // next comparison.
            if (signalIndex != 5)// Noise sampling is a specail case.
            {
                previousSignalFrequency = signalFrequency;
            }

            // Entering or leaving sinc resends the offset, since that case may have clamped the
            // amplitude against it.
            if ((signalIndex == 40 && previousIndex != 40) || (signalIndex != 40 && previousIndex == 40))
            {
                sendOffset(offset);
            }

            // Cardiac has the same offset resend on entry or exit.
            if ((signalIndex == 43 && previousIndex != 43) || (signalIndex != 43 && previousIndex == 43))
            {
                sendOffset(offset);
            }

            #endregion

            // Must stay last, because every comparison above needs the index from the previous
            // call.
            previousIndex = signalIndex;
        }

        /// <summary>
        /// Converts a peak-to-peak amplitude into a DAC code clamped to 0..4095. It selects the
        /// gain registers, sends the code over USB, and then resends the offset, because an
        /// amplitude change needs the offset written again.
        /// </summary>
        private static void sendAmplitudeForDll(double value)
        {
            // masterRefrence is the default reference; each path then replaces it with its own
            // reference.
            double multiplicationFactor = masterRefrence; // Initilize with the master reference.

            if (arbgen) // Change the dds signal.
            {
                if (signalIndex == 0)
                {
                    // Sine has an amplitude-dependent correction factor that the other ARB signals
                    // do not get.
                    value *= getAmplitudeCorrectionFactor(); // It's needed because the DC gain changes as amplitude changes.
                }

                multiplicationFactor = arbDacRefValue;

                value *= arbAmplitudeCorrectionFactor;

                // After correction, a value above 2000 (or high-frequency AM) clears gain bit 3
                // and sets bit 6; otherwise the bits are reversed. For example, 1500 times a
                // factor of 1.2 gives 1800, so bit 3 is set.
                if (value > 2000 || highFrequencyAM)
                {
                    USBDevice.getDCGainregister(3, false);

                    USBDevice.getDCGainregister(6, true);
                }
                else
                {
                    USBDevice.getDCGainregister(3, true);

                    USBDevice.getDCGainregister(6, false);
                }
            }
            else
            {
                // DDS values are rescaled by amplitudeMaxLimit / DDSPeakToPeakAmplitudeMaxLimit,
                // so the shared formula below works on one scale for both paths.
                value *= getAmplitudeCorrectionFactorForDDS();

                multiplicationFactor = DDSRefValue;

                value *= DDSAmplitudeCorrectionFactor;

                value = value * amplitudeMaxLimit / DDSPeakToPeakAmplitudeMaxLimit;
            }

            USBDevice.setDCGains();

            // Pulse, and a burst whose message signal index is 2, use twice the value.
            if (signalIndex == 44 || (burst && messageSignalIndex == 2))
            {
                value = 2 * value;
            }

            signalsForDemo.sigAmplitude = value;

            double outValue = 0.0;

            // The code is inverse to amplitude: a value of 0 gives scaleValue 1, and a value equal
            // to amplitudeMaxLimit gives 0.
            double scaleValue = 1.0 - (value) / amplitudeMaxLimit;

            outValue = scaleValue * multiplicationFactor;

            // For example, with scaleValue 0.5 and the master reference as multiplicationFactor,
            // the code is half of calibrationDacResolution before clamping.
            double outInDigital = (outValue / masterRefrence) * calibrationDacResolution;

            if (outInDigital > 4095)
            {
                outInDigital = 4095;
            }

            if (outInDigital < 0)
            {
                outInDigital = 0;
            }

            // The sum is split into a high byte and a low byte. An outInDigital of 100 gives
            // 41060, which sends 160 in dataOut[0] and 100 in dataOut[3].
            int temp = 40960 + (int)outInDigital;

            USBDevice.dataOut[1] = 0x04;

            USBDevice.dataOut[0] = (byte)(temp / 256);

            USBDevice.dataOut[3] = (byte)(temp % 256);

            USBDevice.send();

            #region Setting offset locations to zero for any change in amplitude.

            // Non-standard signals get a zero offset; standard ones get the current offset back.
            if (standard)
            {
                sendOffset(offset);
            }
            else
            {
                sendOffset(0);
            }

            #endregion
        }

        #endregion

        #region Updating the modified parameter for ARB seubsystem.

        /// <summary>
        /// Sends only what changed since the last call. Amplitude and offset each update their
        /// previous* copy after sending. The frequency copy is left to getSignalForDll.
        /// </summary>
        private static void updateTheParameterThatIsChangedForDll()
        {
            if (peakToPeakAmplitude != previousAmplitude) // Amplitude changed.
                {
                    sendAmplitudeForDll(peakToPeakAmplitude);

                    previousAmplitude = peakToPeakAmplitude;
                }

                if (offset != previousOffset)
                {
                    sendOffset(offset);

                    previousOffset = offset;
                }

            // The sampling rate is recomputed only for plain signals. Modulation and shift keying
            // are excluded, and the ARB and DDS paths each use their own routine.
            if (!modulation && !shiftKeying && signalFrequency != previousSignalFrequency)
            {
                if (arbgen)
                {
                    findSamplingRate();
                }
                else 
                {
                    sendSamplingfreq(signalFrequency);
                }
            }
        }

        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Runs a fixed sequence: it starts the instrument and configures the oscilloscope channels
        /// and trigger. It then sets up a 10000000 sine with amplitude 3000 and offset 1600, and
        /// reads CH1 ten times at each of three volts-per-div settings. That frequency is under the
        /// 15000000 ceiling, so getDllSetUp takes the ARB path.
        /// </summary>
        private void test1()
        {
            InitializeTheInstrument.start();

            Scope.turnOnTheOscilloscope();

            Scope.ch1Offset = 0.0;

            Scope.ch2Offset = 0.0;

            Oscilloscope.numberOfAverages = 1;

            Scope.trigVoltage = 0.0;

            Oscilloscope.ch1VDivIndex = 6;

            Oscilloscope.ch2VDivIndex = 7;

            Oscilloscope.timeDivIndex = 12;

            Oscilloscope.acDcIndexCh1 = 2;

            Oscilloscope.acDcIndexCh2 = 0;

            Oscilloscope.trigIndex = 0;

            Oscilloscope.risingTrig = true;

            Oscilloscope.autoTrigger = false;

            Oscilloscope.normalTrigger = true;

            Oscilloscope.singleTrigger = false;

            Oscilloscope.ch1ProbeSetting = 1.0;

            Oscilloscope.ch2ProbeSetting = 1.0;

            Oscilloscope.getDllSetUp();

            Oscilloscope.triggerPointShift = 156;

            // The multiplier starts at 2. It becomes 4 with Gain4 and 1 with Gain1, and Gain1 wins
            // because it is checked last.
            double multi = 2.0;

            if (Oscilloscope.ch1Gain4)
            {
                multi = 4.0;
            }

            if (Oscilloscope.ch1Gain1)
            {
                multi = 1.0;
            }

            double temp = (-1.5 / (Oscilloscope.ch1RangeInVolts * multi * Oscilloscope.ch1GainFactor));

            // Since both channel offsets are set to 0 above, both position adjust values come out
            // as 0 whatever the range and gain factor.
            Oscilloscope.ch1PositionAdustValue = 1000 * temp * Scope.ch1Offset;


            multi = 2.0;

            if (Oscilloscope.ch2Gain4)
            {
                multi = 4.0;
            }

            if (Oscilloscope.ch2Gain1)
            {
                multi = 1.0;
            }

            temp = (-1.5 / (Oscilloscope.ch2RangeInVolts * multi * Oscilloscope.ch2GainFactor));

            Oscilloscope.ch2PositionAdustValue = 1000 * temp * Scope.ch2Offset;

            Oscilloscope.changeGainsAndCalibrate();

            Scope.setTriggerThreshold(Scope.trigVoltage);

            peakToPeakAmplitude = 3000;

            offset = 1600;

            dutyCycle = 0;

            signalFrequency = 10000000;

            signalIndex = 0;

            getDllSetUp();

            for (int chan = 0; chan < 10; chan++)
            {
                Scope.getCH1NewData();
            }

            Scope.setCH1VoltsPerDiv(2.0);

            for (int chan = 0; chan < 10; chan++)
            {
                Scope.getCH1NewData();
            }

            Scope.setCH1VoltsPerDiv(0.01);

            for (int chan = 0; chan < 10; chan++)
            {
                Scope.getCH1NewData();
            }
        }

        /// <summary>
        /// Starts the instrument, sets the time and CH1 probe, offset and volts per div, and then
        /// reads CH1 ten times. After each read it prints the last ten samples of the full memory
        /// data.
        /// </summary>
        private void test2()
        {
            InitializeTheInstrument.start();

            Scope.turnOnTheOscilloscope();

            Scope.setTimePerDiv(1000.0);

            Scope.setCH1Probe(1.0);

            Scope.setCH1Offset(0.0);

            Scope.setCH1VoltsPerDiv(0.01);

            for (int chan = 0; chan < 10; chan++)
            {
                Scope.getCH1NewData();

                double[] dataIn = new double[100000];

                dataIn = Scope.getCH1FullMemoryData();

                for (int temp = dataIn.Length - 10; temp < dataIn.Length; temp++)
                {
                    Console.WriteLine(dataIn[temp]);
                }
            }
        }

        /// <summary>
        /// Writes false to bit 7 of the first word and commits it with setScope.
        /// </summary>
        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            bool twoRaisedTo23AlgorithmSelect = false;

            USBDevice.getFirstWordByteLSB(7, twoRaisedTo23AlgorithmSelect);

            USBDevice.setScope();
        }

        /// <summary>
        /// Writes true to the same bit 7 and commits it with setScope.
        /// </summary>
        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            bool twoRaisedTo23AlgorithmSelect = true;

            USBDevice.getFirstWordByteLSB(7, twoRaisedTo23AlgorithmSelect);

            USBDevice.setScope();
        }
    }
}
