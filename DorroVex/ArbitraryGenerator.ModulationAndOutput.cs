/*
 * Builds the modulated and keyed waveforms in the shared static signal buffer and sends sampling
 * rate, clock-divider bits, amplitude and offset to the USB device. getModulatingSignal is the
 * entry point. It routes to the high-frequency AM builder, to the analog path (which fills
 * modualtionMessageSignal and then calls getAM, getFM or getBurst), or to the digital path (which
 * stores carrier or hop settings and then builds PSK, FSK or ASK through getshiftkeyingSignal).
 * These methods pass data through static fields such as hardwareMemorySize, arbSamplingFreq,
 * messageSignalPhase and signal rather than through parameters, so the order of assignments
 * between calls matters. sendAmplitude always ends by calling sendOffset, and each writes a DAC
 * code clamped to 0–4095 before send.
 */
namespace DorroVex
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Win32;
    using System.Windows.Threading;
    using System.Printing;
    /// <summary>
    /// Interaction logic for ArbitraryGenerator.xaml
    /// </summary>
    public partial class ArbitraryGenerator : Window
    {
        /// <summary>
        /// Builds an amplitude-modulated waveform. It first rotates the already scaled message
        /// samples by the message phase, then multiplies (digitalPeak + message) by a sine carrier
        /// that advances fCarrier radians per sample across proposedHardwareMemorySize samples. It
        /// depends on getAnalogModulatingSignal having already set fCarrier,
        /// proposedHardwareMemorySize, hardwareMemorySize (one message period) and the centred
        /// message samples.
        /// </summary>
        private static void getAM()
        {
            // modulationIndex is a percentage, so 50 becomes 0.5. The result is used only in the
            // output normalisation below.
            double modIndex = modulationIndex / 100;

            double[] modulatingSignal = new double[arbSignalPlot.arbDataSize];
            // Converts the phase in degrees into a sample offset within one message period. For
            // example, 90 degrees with hardwareMemorySize 1000 gives a shift of 250 samples.
            double phaseOffsetShift = (messageSignalPhase / 360) * hardwareMemorySize;
            // For message index 0, and for indices 10 and 11 below, the shift is cancelled, so
            // those message shapes start at sample zero whatever messageSignalPhase holds.
            if (messageSignalIndex == 0)
            {
                phaseOffsetShift = 0;
            }
            if(messageSignalIndex ==10||messageSignalIndex ==11)
            {
                phaseOffsetShift = 0;
            }
            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                // This local variable hides the static messageSignalIndex field inside the loop
                // only. The index wraps first at one message period and then at the current array
                // length, so the read stays inside modualtionMessageSignal. Each value is
                // truncated to an integer when it is stored.
                int messageSignalIndex = (int)((i + phaseOffsetShift) % ArbitraryGenerator.hardwareMemorySize);
                int tempIndex = messageSignalIndex % ArbitraryGenerator.modualtionMessageSignal.Length;
                modulatingSignal[i] = (int)ArbitraryGenerator.modualtionMessageSignal[tempIndex];
            }

            // Replaces the shared message array with the rotated copy. Its length becomes
            // arbDataSize, and any later reader, including the carrier loop below, sees the
            // shifted samples.
            ArbitraryGenerator.modualtionMessageSignal = modulatingSignal;
            for (int j = 0; j < ArbitraryGenerator.proposedHardwareMemorySize; j++)
            {
                // j % hardwareMemorySize repeats the single message period under the longer
                // carrier buffer. With hardwareMemorySize 1000 and proposedHardwareMemorySize
                // 4000, the message repeats four times.
                ArbitraryGenerator.signal[j] = (int)((ArbitraryGenerator.digitalPeak + ArbitraryGenerator.modualtionMessageSignal[j % ArbitraryGenerator.hardwareMemorySize]) * Math.Sin(((j) * ArbitraryGenerator.fCarrier)));
                // If the message swings ±m·digitalPeak, the envelope peaks at (1+m)·digitalPeak.
                // Multiplying by 1/(1+m) brings it back to digitalPeak, and digitalHalfScale then
                // centres it. For m = 0.5, a peak of 1.5·digitalPeak becomes 1.5·digitalPeak/1.5 =
                // digitalPeak.
                ArbitraryGenerator.signal[j] = (int)(ArbitraryGenerator.signal[j] * (1 / (1 + modIndex))) + ArbitraryGenerator.digitalHalfScale;
            }
            // The old hardwareMemorySize (one message period) must be saved as the trigger
            // location before the next line replaces it with the full proposed length.
            modulationTriggerMemoryLocation = hardwareMemorySize;
            hardwareMemorySize = proposedHardwareMemorySize;
        }

        /// <summary>
        /// This is where the frequency modulated digital waveform is calculated
        /// </summary>
        private static void getFM()
        {
            // Rotates the message by its phase in the same way as getAM, with the same exemptions
            // for indices 0, 10 and 11. It then phase-modulates a carrier of amplitude digitalPeak
            // centred on digitalHalfScale.
            double[] modulatingSignal = new double[arbSignalPlot.arbDataSize];
            //Obtaining the message signal
            double phaseOffsetShift = (messageSignalPhase / 360) * hardwareMemorySize;
            if (messageSignalIndex == 0)
            {
                phaseOffsetShift = 0;
            }
            if (messageSignalIndex == 10 || messageSignalIndex == 11)
            {
                phaseOffsetShift = 0;
            }
            // Copies one message period, wrapping the source index at hardwareMemorySize.
            for (int i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++)
            {
                int messageSignalIndex = (int)((i + phaseOffsetShift) % ArbitraryGenerator.hardwareMemorySize);
                modulatingSignal[i] = (int)ArbitraryGenerator.modualtionMessageSignal[messageSignalIndex];
            }

            ArbitraryGenerator.modualtionMessageSignal = modulatingSignal;
            for (int j = 0; j < ArbitraryGenerator.proposedHardwareMemorySize; j++)
            {
                // The instantaneous phase is j·fCarrier plus message/digitalPeak radians. A
                // message swinging ±m·digitalPeak therefore deviates the phase by ±m radians; with
                // modulationIndex 100 the deviation peaks at 1 radian.
                ArbitraryGenerator.signal[j] = (int)((ArbitraryGenerator.digitalPeak * Math.Sin((((j) * ArbitraryGenerator.fCarrier) + ArbitraryGenerator.modualtionMessageSignal[j % ArbitraryGenerator.hardwareMemorySize] / ArbitraryGenerator.digitalPeak))) + ArbitraryGenerator.digitalHalfScale);
            }
            // Same bookkeeping as in getAM: the message period becomes the trigger location, then
            // the memory size grows to the full carrier buffer.
            modulationTriggerMemoryLocation = hardwareMemorySize;
            hardwareMemorySize = proposedHardwareMemorySize;
        }
        /// <summary>
        /// PSK, FSK and ASK all share one builder. The PSK and ASK flags, together with the carrier
        /// and hop settings, decide inside it how the buffer differs.
        /// </summary>
        private static void getPSK()
        {
            getshiftkeyingSignal();
        }
        private static void getFSK()
        {
            getshiftkeyingSignal();
        }
        /// <summary>
        /// Produces one keying period as two halves: the carrier symbol in the first half and the
        /// hop symbol in the second. It picks a sampling rate at which the period fits the buffer
        /// (or, when gated, at which the slower symbol cycle fits half of it), sends that rate only
        /// when it changes, and sizes each symbol cycle with parity rules. Each shape is generated
        /// into signal, copied with its phase shift into a temporary array, and finally merged back
        /// into signal.
        /// </summary>
        private static void getshiftkeyingSignal()
        {
            // Every build starts from the default rate (the keying-rate box and the ASK zero level
            // reach here without getDigitalModulatingSignal), so a rate lowered for a slow keying
            // rate is not kept for a faster one.
            arbSamplingFreq = defaultSamplingFrequency;
            // A local copy, so the PSK rounding below never changes the shiftKeyingRate field.
            double tempShiftKeyingRate = shiftKeyingRate;

            if (PSK)
            {
                if (!shiftKeyingGated)
                {
                    // PSK, not gated: this counts whole carrier cycles per keying period, forces
                    // the count to at least 2 and to an even number, and recomputes the rate from
                    // it. With carrier 1000 and rate 300: 1000/300 → 3, rounded to 4, so the rate
                    // becomes 250.
                    int tempHardwareMemory = (int)(digitalModulationCarrierFrequency / tempShiftKeyingRate);
                    if (tempHardwareMemory == 0)
                    {
                        // A count of zero happens when the keying rate exceeds the carrier
                        // frequency. Setting 2 keeps the division that follows away from zero.
                        tempHardwareMemory = 2;
                    }
                    if (tempHardwareMemory % 2 == 1)
                    {
                        tempHardwareMemory += 1;
                    }
                    tempShiftKeyingRate = digitalModulationCarrierFrequency / (tempHardwareMemory);
                }
            }
            // Samples in one keying period at the default rate.
            int tempArbDataSize = (int)(arbSamplingFreq / tempShiftKeyingRate);
            if (!shiftKeyingGated)
            {
                // If one period needs more samples than the buffer holds, the rate is scaled down
                // in proportion so the period fits exactly. For example, needing 4000 samples with
                // arbDataSize 1000 gives a ratio of 0.25 and a quarter of the rate.
                if (tempArbDataSize > arbSignalPlot.arbDataSize)
                {
                    //The frequency needs to be decreased
                    double ratioToIncreasePeriod = (1.0 * arbSignalPlot.arbDataSize) / tempArbDataSize;
                    arbSamplingFreq = arbSamplingFreq * ratioToIncreasePeriod;
                }
            }
            else
            {
                // Gated mode: higherFreq ends up holding the smaller of the carrier and hop
                // frequencies, which needs the most samples per cycle. If that cycle would exceed
                // half the buffer, the rate is scaled so it fills exactly half.
                double higherFreq = digitalModulationCarrierFrequency;
                if (digitalModulationHopFrequency < higherFreq)
                {
                    higherFreq = digitalModulationHopFrequency;
                }
                int newMemory = (int)(arbSamplingFreq / higherFreq);
                if (newMemory > (arbSignalPlot.arbDataSize / 2))
                {
                    double scaling = (1.0 * (arbSignalPlot.arbDataSize / 2)) / newMemory;
                    arbSamplingFreq = arbSamplingFreq * scaling;
                }
            }

            // A rebuild at an unchanged rate sends nothing to the device. The previous rate is
            // recorded after the comparison, so the next call compares against this one.
            if (arbSamplingFreq != previousShiftKeyingSamplingRate)
            {
                sendSamplingfreq(arbSamplingFreq);
            }
            previousShiftKeyingSamplingRate = arbSamplingFreq;
            // The period length is recomputed at the possibly lowered rate. In gated mode it is
            // replaced by the whole buffer.
            tempArbDataSize = (int)(arbSamplingFreq / tempShiftKeyingRate);
            if (shiftKeyingGated)
            {
                tempArbDataSize = arbSignalPlot.arbDataSize;
            }
            // The half length is rounded up to an even count: 1002 samples give 501, which becomes
            // 502, while 1000 gives 500. In gated mode it is exactly half of arbDataSize.
            int halfArbDataSize = tempArbDataSize / 2;
            if (halfArbDataSize % 2 == 1)
            {
                halfArbDataSize += 1;
            }
            if (shiftKeyingGated)
            {
                halfArbDataSize = arbSignalPlot.arbDataSize / 2;
            }
            int[] tempCarrierSignal = new int[halfArbDataSize];
            int[] tempHopSignal = new int[halfArbDataSize];
            // Samples per carrier cycle at the chosen rate. Square, pulse and triangle get an even
            // count and sinc gets an odd one. Whenever the adjustment pushes the count past the
            // half length, it steps back by 2, which keeps the parity.
            shiftKeyCarrierHardWareMemorySize = (int)(arbSamplingFreq / digitalModulationCarrierFrequency);
            if (shiftKeyingCarrierSignalIndex == messageSignalIndexSquare || shiftKeyingCarrierSignalIndex == messageSignalIndexPulse || shiftKeyingCarrierSignalIndex == messageSignalIndexTriangle)
            {
                if (shiftKeyCarrierHardWareMemorySize % 2 == 1)
                {
                    shiftKeyCarrierHardWareMemorySize += 1;
                }
                if (shiftKeyCarrierHardWareMemorySize > halfArbDataSize)
                {
                    shiftKeyCarrierHardWareMemorySize -= 2;
                }
            }
            if (shiftKeyCarrierHardWareMemorySize % 2 == 0 && shiftKeyingCarrierSignalIndex == messageSignalIndexSinc)
            {
                shiftKeyCarrierHardWareMemorySize += 1;
                if (shiftKeyCarrierHardWareMemorySize > halfArbDataSize)
                {
                    shiftKeyCarrierHardWareMemorySize -= 2;
                }
            }
            // The hop cycle length follows the same parity and half-length rules as the carrier.
            shiftKeyHopHardWareMemorySize = (int)(arbSamplingFreq / digitalModulationHopFrequency);
            if (shiftKeyingHopSignalIndex == messageSignalIndexSquare || shiftKeyingHopSignalIndex == messageSignalIndexPulse || shiftKeyingHopSignalIndex == messageSignalIndexTriangle)
            {
                if (shiftKeyHopHardWareMemorySize % 2 == 1)
                {
                    shiftKeyHopHardWareMemorySize += 1;
                }
                if (shiftKeyHopHardWareMemorySize > halfArbDataSize)
                {
                    shiftKeyHopHardWareMemorySize -= 2;
                }
            }
            if (shiftKeyHopHardWareMemorySize % 2 == 0 && shiftKeyingHopSignalIndex == messageSignalIndexSinc)
            {
                shiftKeyHopHardWareMemorySize += 1;
                if (shiftKeyHopHardWareMemorySize > halfArbDataSize)
                {
                    shiftKeyHopHardWareMemorySize -= 2;
                }
            }


            // hardwareMemorySize and messageSignalPhase are set to the carrier's values before the
            // shape routine fills signal with the carrier shape. signal is used as scratch space
            // here, so the carrier is copied out before the hop shape overwrites it.
            hardwareMemorySize = shiftKeyCarrierHardWareMemorySize;
            messageSignalPhase = digitalModulationCarrierPhase;
            getSignalSelectedFromArbMessageSignal(shiftKeyingCarrierSignalIndex);
            // Carrier phase in samples, for example 180 degrees over a 40-sample cycle gives 20.
            // For a sine carrier the shift is forced to zero.
            double phaseOffsetShift = (digitalModulationCarrierPhase / 360) * shiftKeyCarrierHardWareMemorySize;
            if (shiftKeyingCarrierSignalIndex == messageSignalIndexSine)
            {
                phaseOffsetShift = 0;
            }


            int tempLoopCount = halfArbDataSize;
            if (shiftKeyingGated)
            {
                tempLoopCount = shiftKeyCarrierHardWareMemorySize;
            }
            // Fills the whole carrier half by repeating one carrier cycle from the phase-shifted
            // start. The index wraps at the carrier cycle length.
            for (int i = 0; i < halfArbDataSize; i++)
            {
                int messageSignalIndex = (int)((i + phaseOffsetShift));
                tempCarrierSignal[i] = ArbitraryGenerator.signal[messageSignalIndex % shiftKeyCarrierHardWareMemorySize];
            }
            //Get hop signal
            hardwareMemorySize = shiftKeyHopHardWareMemorySize;
            // The same sequence runs for the hop symbol. messageSignalPhase now holds the hop
            // phase, which is why it is restored near the end when the carrier is the active side.
            messageSignalPhase = digitalModulationHopPhase;

            getSignalSelectedFromArbMessageSignal(shiftKeyingHopSignalIndex);
            double phaseOffsetShift2 = (digitalModulationHopPhase / 360) * shiftKeyHopHardWareMemorySize;
            if (shiftKeyingHopSignalIndex == messageSignalIndexSine)
            {
                phaseOffsetShift2 = 0;
            }

            tempLoopCount = halfArbDataSize;
            if (shiftKeyingGated)
            {
                tempLoopCount = shiftKeyHopHardWareMemorySize;
            }
            // Ungated, the whole hop half is filled. Gated, only one hop cycle is copied, and the
            // merge loop repeats it with a modulo.
            for (int i = 0; i < tempLoopCount; i++)
            {
                int messageSignalIndex = (int)((i + phaseOffsetShift2));
                tempHopSignal[i] = ArbitraryGenerator.signal[messageSignalIndex % shiftKeyHopHardWareMemorySize];
            }
            // The merge then runs over the full half length in both modes.
            if (shiftKeyingGated)
            {
                tempLoopCount = halfArbDataSize;

            }

            //Replace the two half sized vecotrs to a single vector
            double amplitudeScalingForASK = 1.0;
            // For ASK, the carrier half is pulled toward mid-scale (amplitudeResolution/2) by
            // ASKZeroAmplitude/peakToPeakAmplitude. With 500 and 2000 the factor is 0.25, so each
            // carrier sample keeps a quarter of its distance from mid-scale.
            if (ASK)
            {
                amplitudeScalingForASK = ASKZeroAmplitude / peakToPeakAmplitude;
            }
            // The first half receives the (possibly ASK-scaled) carrier and the second half the
            // hop signal. The i % cycle-length reads repeat single cycles wherever only one cycle
            // was copied.
            for (int i = 0; i < tempLoopCount; i++)
            {
                ArbitraryGenerator.signal[i] = (int)((amplitudeScalingForASK * tempCarrierSignal[i % shiftKeyCarrierHardWareMemorySize]) + ((1 - amplitudeScalingForASK) * ((1.0 * arbSignalPlot.amplitudeResolution) / 2)));
                ArbitraryGenerator.signal[i + halfArbDataSize] = tempHopSignal[i % shiftKeyHopHardWareMemorySize];
            }
            // The memory size becomes one keying period. When the carrier is the side being
            // edited, its phase is put back into messageSignalPhase because the hop phase was
            // written there above.
            hardwareMemorySize = tempArbDataSize;
            if (arbMessageSignal.digitalModulationCarrierIsActive)
            {
                messageSignalPhase = digitalModulationCarrierPhase;
            }
            // The new points and symbol are pushed, then updateModulatingSignal is cleared so the
            // same rebuild is not requested again.
            updateArbpoints();
            getTheSymbolOfTheSignal();
            updateModulatingSignal = false;
        }
        private static void getASK()
        {
            getshiftkeyingSignal();
        }
        /// <summary>
        /// The high-frequency AM path takes priority over shiftKeying. Otherwise shiftKeying
        /// chooses between the analog path (AM, FM, burst) and the digital keying path. Each branch
        /// returns at once, so only one builder runs per call.
        /// </summary>
        public static void getModulatingSignal()
        {
            if (highFrequencyAM)
            {
                getHighFrequencyAMSignal();
                return;
            }
            if (!shiftKeying)
            {
                getAnalogModulatingSignal();
                return;
            }
            else
            {
                getDigitalModulatingSignal();
                return;
            }
        }
        /// <summary>
        /// Starts from the default sampling rate. It copies the current frequency, phase, duty
        /// cycle, zero crossings, damping and shape index into either the carrier set or the hop
        /// set, depending on which side is active; the other set keeps its last values. signalIndex
        /// 330, 331 and 332 then build PSK, FSK and ASK, and any other value builds nothing.
        /// </summary>
        private static void getDigitalModulatingSignal()
        {
            arbSamplingFreq = defaultSamplingFrequency;
            if (arbMessageSignal.digitalModulationCarrierIsActive)
            {
                digitalModulationCarrierFrequency = signalFrequency;
                digitalModulationCarrierPhase = messageSignalPhase;
                digitalModulationCarrierDutyCycle = dutyCycle;
                digitalModulationCarrierZeroCrossings = zeroCrossings;
                digitalModulationCarrierdampingFactor = dampingFactor;
                shiftKeyingCarrierSignalIndex = messageSignalIndex;
            }
            else
            {
                digitalModulationHopFrequency = signalFrequency;
                digitalModulationHopPhase = messageSignalPhase;
                digitalModulationHopDutyCycle = dutyCycle;
                digitalModulationHopZeroCrossings = zeroCrossings;
                digitalModulationHopdampingFactor = dampingFactor;
                shiftKeyingHopSignalIndex = messageSignalIndex;
            }

            switch (signalIndex)
            {
                case 330: ArbitraryGenerator.getPSK();
                    break;
                case 331: ArbitraryGenerator.getFSK();
                    break;
                case 332: ArbitraryGenerator.getASK();
                    break;
            }
        }
        /// <summary>
        /// Maps a shape index to its generator, which fills signal. Noise and arbitrary reset
        /// burstCount to 1. The arbitrary case copies editedMessageSignal over the whole buffer. An
        /// index that matches no case leaves signal unchanged.
        /// </summary>
        private static void getSignalSelectedFromArbMessageSignal(int index)
        {
            int j;
            switch (index)
            {
                case messageSignalIndexSine: getSine();
                    break;
                case messageSignalIndexSquare: getSquare();
                    break;
                case messageSignalIndexPulse:

                        // In burst mode a pulse message re-sends the amplitude. sendAmplitude
                        // doubles the value and sendOffset subtracts the full peak-to-peak for
                        // burst pulses, so those corrections take effect now.
                        if (ArbitraryGenerator.burst)
                        {
                            ArbitraryGenerator.sendAmplitude(ArbitraryGenerator.peakToPeakAmplitude);
                        }

                        previousBurstMessageSignalWasPulse = true;


                    getPulse();
                    break;
                case messageSignalIndexTriangle: getTriangle();
                    break;
                case messageSignalIndexRampRising: getRampRising();
                    break;
                case messageSignalIndexRampFalling: getRampFalling();
                    break;
                case messageSignalIndexSinc: getSinc();
                    break;
                case messageSignalIndexCardiac: getCardiac();
                    break;
                case messageSignalIndexExponentRising: getExponentRising();
                    break;
                case messageSignalIndexExponentFalling: getExponentFalling();
                    break;
                case messageSignalIndexNoise:
                    {
                        getNoise();
                        burstCount = 1;
                        break;
                    }
                case messageSignalIndexArbitrary:
                    burstCount = 1;
                    for (j = 0; j < arbSignalPlot.arbDataSize; j++)
                    {
                        ArbitraryGenerator.signal[j] = ArbitraryGenerator.editedMessageSignal[j];
                    }
                    break;
            }
            return;
        }
        /// <summary>
        /// Sends carrierFrequency as the sampling rate. It then chooses a power-of-two divider of
        /// clockCycle so that one message period fits in arbDataSize-1 samples, sends the divider
        /// bits, builds one message period, and scales and inverts it about a level set by the
        /// amplitude ratio.
        /// </summary>
        private static void getHighFrequencyAMSignal()
        {
            sineIsSpreadOverManyCycles = false;
            sendSamplingfreq(carrierFrequency);
            double clockCycle = 48.0 * Math.Pow(10, 6);
            double designatedFrequency = signalFrequency;
            int cycleQuantity = arbSignalPlot.arbDataSize - 1;
            // maxFreq is the message frequency whose period spans exactly cycleQuantity undivided
            // clock ticks. selector is the ceiling of log2(maxFreq/signalFrequency). For example,
            // cycleQuantity 4800 gives maxFreq 10000; a 3000 message gives a ratio of 3.33 and
            // log2 1.74, so selector is 2, the clock becomes 12e6, and the memory is 4000 samples.
            double maxFreq = clockCycle / cycleQuantity;
            double ratio = maxFreq / designatedFrequency;
            int selector = 0;
            // A ratio of 1 or less means the period already fits, so selector stays 0 and the
            // clock is not divided.
            if (ratio > 1)
            {
                double quotient = Math.Log(ratio, 2);
                selector = (int)quotient;
                double remainder = quotient - selector;
                if (remainder > 0)
                {
                    selector += 1;
                }
            }
            double newClockCycle = clockCycle / Math.Pow(2, selector);
            // Only selectors 0 to 11 match a bit pattern. Any other value sets no bits, but
            // setScope is still called.
            getTheProperFrequencyDiviionInsideTheCPLD(selector);
            hardwareMemorySize = (int)(newClockCycle / designatedFrequency);

            // For sinc, or when signalIndex is 40, an even memory size is reduced by one so the
            // cycle length is odd.
            if(hardwareMemorySize%2 == 0)
            {
                if((messageSignalIndex == ArbitraryGenerator.messageSignalIndexSinc || signalIndex == 40))
                {
                    hardwareMemorySize --;
                }
                    
                            
            }
            getSignalSelectedFromArbMessageSignal(ArbitraryGenerator.messageSignalIndex);
            // PeakToPeakamplitudeScaling is the requested peak-to-peak as a fraction of the DDS
            // maximum. memoryTemp = 2m/(1+m), so m = 1 gives 1 and m = 0.5 gives about 0.667.
            double PeakToPeakamplitudeScaling = ArbitraryGenerator.peakToPeakAmplitude / ArbitraryGenerator.DDSPeakToPeakAmplitudeMaxLimit;
            double halfScalePointModified = PeakToPeakamplitudeScaling * arbSignalPlot.amplitudeResolution;
            double amTemp = ArbitraryGenerator.modulationIndex / 100;
            double memoryTemp = 2 * amTemp / (1 + amTemp);

            double amplitudeScaling = memoryTemp * PeakToPeakamplitudeScaling * arbSignalPlot.amplitudeResolution;
            for (int i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++)
            {
                // Each sample is normalised by 2·digitalPeak and multiplied by the combined scale.
                // The next loop subtracts it from halfScalePointModified, which inverts the
                // waveform about that level.
                ArbitraryGenerator.signal[i] = (int)(amplitudeScaling * ArbitraryGenerator.signal[i] / (2 * (ArbitraryGenerator.digitalPeak)));
            }
            for (int i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++)
            {
                ArbitraryGenerator.signal[i] = (int)(halfScalePointModified - ArbitraryGenerator.signal[i]);
            }
            // One message period marks the trigger location. Clearing the flag and saving
            // carrierFrequency records that this build matches the current carrier.
            modulationTriggerMemoryLocation = hardwareMemorySize;
            updateArbpoints();
            updateModulatingSignal = false;
            previousCarrierFrequency = carrierFrequency;
        }
        /// <summary>
        /// The sampling rate and memory size are chosen first. The message is then centred on
        /// digitalHalfScale and scaled by the modulation index into modualtionMessageSignal, and
        /// the builder for signalIndex (AM, FM or burst) combines it into signal.
        /// </summary>
        private static void getAnalogModulatingSignal()
        {
            double modIndex = modulationIndex / 100;
            //Calculate the sampling rate and the hardware memory size
            if (messageSignalIndex == messageSignalIndexArbitrary)
            {
                // An arbitrary message keeps its own edited sampling rate and fills the whole
                // buffer, so the proposed size equals arbDataSize.
                arbSamplingFreq = arbSignalPlot.editedSignalsamplingrate;
                hardwareMemorySize = arbSignalPlot.arbDataSize;
                proposedHardwareMemorySize = hardwareMemorySize;
                sendSamplingfreq(arbSamplingFreq);
            }
            else
            {
                getSamplingRate();
                // Otherwise, after getSamplingRate runs, the proposed size is the largest whole
                // multiple of one period that fits the buffer. For example, arbDataSize 4096 and
                // period 1000 give 4000.
                proposedHardwareMemorySize = (arbSignalPlot.arbDataSize / hardwareMemorySize) * hardwareMemorySize;
            }
            // The carrier cycle count is truncated to a whole number, so at sample
            // proposedHardwareMemorySize the carrier phase comes back to a multiple of 2π. For
            // example, 4000 samples at 1e6 last 0.004 s; a carrier of 12345 gives 49.38, truncated
            // to 49, and fCarrier = 49·2π/4000.
            double period = (proposedHardwareMemorySize) / arbSamplingFreq;
            int numberOfCycles = (int)(period * carrierFrequency);
            fCarrier = (numberOfCycles * 2 * Math.PI) / proposedHardwareMemorySize;

            if (messageSignalIndex == messageSignalIndexArbitrary)
            {
                for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                {
                    int tempIndex = i % ArbitraryGenerator.modualtionMessageSignal.Length;
                    // Each sample is stored as modIndex·(sample − digitalHalfScale), centred on
                    // zero. The write index wraps at the array length.
                    ArbitraryGenerator.modualtionMessageSignal[tempIndex] = modIndex * (editedMessageSignal[i] - digitalHalfScale);

                }
            }
            else
            {
                getSignalSelectedFromArbMessageSignal(ArbitraryGenerator.messageSignalIndex);
                // For signalIndex 34 (burst, per the case below), the modulation index is forced
                // to 1, so the message keeps its full swing.
                if (signalIndex == 34)
                {
                    modIndex = 1;
                }
                for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                {
                    int tempIndex = i % ArbitraryGenerator.modualtionMessageSignal.Length;
                    ArbitraryGenerator.modualtionMessageSignal[tempIndex] = modIndex * (ArbitraryGenerator.signal[i] - digitalHalfScale);

                }

            }
            switch (ArbitraryGenerator.signalIndex)
            {
                case 30: ArbitraryGenerator.getAM();
                    break;
                case 31: ArbitraryGenerator.getFM();
                    break;
                case 34://Burst
                    getBurst();
                    break;
            }
            // After any builder runs, the points and symbol are pushed and the rebuild flag is
            // cleared. An unmatched signalIndex still updates from the message samples already in
            // signal.
            updateArbpoints();
            getTheSymbolOfTheSignal();
            updateModulatingSignal = false;
            previousCarrierFrequency = carrierFrequency;
        }
        //This function will send the output to the proper cpld output line base on the max limit of the input signal
        private static void getTheProperFrequencyDiviionInsideTheCPLD(int selector)
        {
            switch (selector)
            {
                case 0:
                    USBDevice.getSecondWordByteMSB(7, false);
                    USBDevice.getSecondWordByteMSB(6, false);
                    USBDevice.getSecondWordByteMSB(5, false);
                    USBDevice.getSecondWordByteMSB(4, false);
                    break;
                case 1:
                    USBDevice.getSecondWordByteMSB(7, false);
                    USBDevice.getSecondWordByteMSB(6, false);
                    USBDevice.getSecondWordByteMSB(5, false);
                    USBDevice.getSecondWordByteMSB(4, true);
                    break;
                case 2:
                    USBDevice.getSecondWordByteMSB(7, false);
                    USBDevice.getSecondWordByteMSB(6, false);
                    USBDevice.getSecondWordByteMSB(5, true);
                    USBDevice.getSecondWordByteMSB(4, false);
                    break;
                case 3:
                    USBDevice.getSecondWordByteMSB(7, false);
                    USBDevice.getSecondWordByteMSB(6, false);
                    USBDevice.getSecondWordByteMSB(5, true);
                    USBDevice.getSecondWordByteMSB(4, true);
                    break;
                case 4:
                    USBDevice.getSecondWordByteMSB(7, false);
                    USBDevice.getSecondWordByteMSB(6, true);
                    USBDevice.getSecondWordByteMSB(5, false);
                    USBDevice.getSecondWordByteMSB(4, false);
                    break;
                case 5:
                    USBDevice.getSecondWordByteMSB(7, false);
                    USBDevice.getSecondWordByteMSB(6, true);
                    USBDevice.getSecondWordByteMSB(5, false);
                    USBDevice.getSecondWordByteMSB(4, true);
                    break;
                case 6:
                    USBDevice.getSecondWordByteMSB(7, false);
                    USBDevice.getSecondWordByteMSB(6, true);
                    USBDevice.getSecondWordByteMSB(5, true);
                    USBDevice.getSecondWordByteMSB(4, false);
                    break;
                case 7:
                    USBDevice.getSecondWordByteMSB(7, false);
                    USBDevice.getSecondWordByteMSB(6, true);
                    USBDevice.getSecondWordByteMSB(5, true);
                    USBDevice.getSecondWordByteMSB(4, true);
                    break;
                case 8:
                    USBDevice.getSecondWordByteMSB(7, true);
                    USBDevice.getSecondWordByteMSB(6, false);
                    USBDevice.getSecondWordByteMSB(5, false);
                    USBDevice.getSecondWordByteMSB(4, true);
                    break;
                case 9:
                    USBDevice.getSecondWordByteMSB(7, true);
                    USBDevice.getSecondWordByteMSB(6, false);
                    USBDevice.getSecondWordByteMSB(5, true);
                    USBDevice.getSecondWordByteMSB(4, false);
                    break;
                case 10:
                    USBDevice.getSecondWordByteMSB(7, true);
                    USBDevice.getSecondWordByteMSB(6, false);
                    USBDevice.getSecondWordByteMSB(5, true);
                    USBDevice.getSecondWordByteMSB(4, true);
                    break;
                case 11:
                    USBDevice.getSecondWordByteMSB(7, true);
                    USBDevice.getSecondWordByteMSB(6, true);
                    USBDevice.getSecondWordByteMSB(5, false);
                    USBDevice.getSecondWordByteMSB(4, false);
                    break;
            }
            USBDevice.setScope();
        }
        /// <summary>
        /// Builds burstCount message periods into the buffer and holds the level after them. It
        /// chooses a power-of-two clock divider so that one burst interval spans the buffer, and
        /// sends the divider bits.
        /// </summary>
        public static void getBurst()
        {
            int[] tempModulationSignal = new int[arbSignalPlot.arbDataSize];
            // The burst content must fit the buffer. If it does not, a fault is flagged and one
            // period is used instead. For example, period 1500 × count 3 = 4500 exceeds 4096, so
            // the burst falls back to 1500 samples.
            burstsignalMemoryEndingPoint = burstCount * hardwareMemorySize;
            if (burstsignalMemoryEndingPoint > arbSignalPlot.arbDataSize)
            {
                burstCountFault = true;
                burstCount = 1;
                burstsignalMemoryEndingPoint = hardwareMemorySize;
            }
            double phaseOffsetShift = (messageSignalPhase / 360) * hardwareMemorySize;
            if (messageSignalIndex == 0)
            {
                phaseOffsetShift = 0;
            }
            if(messageSignalIndex==10||messageSignalIndex==11)
            {
                phaseOffsetShift = 0;
            }
            // The message is rotated by its phase as in getAM, with the same exemptions for
            // indices 0, 10 and 11.
            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                int messageSignalIndex = (int)((i + phaseOffsetShift) % ArbitraryGenerator.hardwareMemorySize);
                tempModulationSignal[i] = (int)ArbitraryGenerator.modualtionMessageSignal[messageSignalIndex];
            }
            if (!burstGated)
            {
                // Not gated: the burst periods are copied back onto the half-scale level.
                for (int i = 0; i < burstsignalMemoryEndingPoint; i++)
                {
                    ArbitraryGenerator.signal[i] = tempModulationSignal[i % hardwareMemorySize] + digitalHalfScale;
                }

                // Samples in one burst interval at the current rate, or the buffer length for a
                // single burst, divided by any divider already in place.
                double tempArbSamplingFrequency = arbSamplingFreq / burstRate;
                if (singleBurst)
                {
                    tempArbSamplingFrequency = arbSignalPlot.arbDataSize;
                }
                if (ArbitraryGenerator.burstMemoryCycleDivider != 0)
                {
                    tempArbSamplingFrequency = tempArbSamplingFrequency / ArbitraryGenerator.burstMemoryCycleDivider;
                }
                // This search runs only while the burst sampling frequency is at its default. The
                // divider is doubled until samplesPerSecond·divider reaches 55e6, the interval is
                // divided by it, and both keep doubling or halving until the interval fits the
                // buffer.
                if (burstSamplingFrequency == burstDefaultSamplingFrequency)
                {
                    if (tempArbSamplingFrequency > arbSignalPlot.arbDataSize)
                    {
                        double samplesPerSecond = arbSignalPlot.arbDataSize * burstRate;
                        double maxSamplingFrequency = 55.0 * Math.Pow(10, 6);
                        while (samplesPerSecond * ArbitraryGenerator.burstMemoryCycleDivider < maxSamplingFrequency)
                        {
                            ArbitraryGenerator.burstMemoryCycleDivider *= 2;
                        }
                        tempArbSamplingFrequency = tempArbSamplingFrequency / ArbitraryGenerator.burstMemoryCycleDivider;
                        while (tempArbSamplingFrequency > arbSignalPlot.arbDataSize)
                        {
                            ArbitraryGenerator.burstMemoryCycleDivider = ArbitraryGenerator.burstMemoryCycleDivider * 2;
                            tempArbSamplingFrequency = tempArbSamplingFrequency / 2;
                        }
                    }
                    // An interval shorter than the burst content halves the divider and raises
                    // burstSamplingFrequency by arbDataSize/interval, halving once more above 1e8.
                    // It then re-enters getModulatingSignal to rebuild with that state, and
                    // afterwards continues here with the interval set to the buffer length.
                    if ((tempArbSamplingFrequency < burstsignalMemoryEndingPoint))
                    {
                        ArbitraryGenerator.burstMemoryCycleDivider = ArbitraryGenerator.burstMemoryCycleDivider / 2;
                        tempArbSamplingFrequency = 2 * tempArbSamplingFrequency;
                        double samplingDecreaseForCorrection = arbSignalPlot.arbDataSize / tempArbSamplingFrequency;
                        tempArbSamplingFrequency = arbSignalPlot.arbDataSize;
                        burstSamplingFrequency = burstSamplingFrequency * samplingDecreaseForCorrection;
                        double maxDefFrequency = 100.0 * Math.Pow(10, 6);
                        if (burstSamplingFrequency > maxDefFrequency)
                        {
                            burstSamplingFrequency = burstSamplingFrequency / 2;
                            ArbitraryGenerator.burstMemoryCycleDivider = ArbitraryGenerator.burstMemoryCycleDivider / 2;
                        }
                        ArbitraryGenerator.getModulatingSignal();
                    }
                }
                // this would be the new hardware memory 
                hardwareMemorySize = (int)tempArbSamplingFrequency - 1;
                // The frequency is reset to default so the next call runs the divider search
                // again. floor(log2(divider)) is capped at 11 and sent as divider bits; a divider
                // of 256 gives 8, which is pattern 1001.
                burstSamplingFrequency = burstDefaultSamplingFrequency;
                int tempQuit = (int)(Math.Log((double)burstMemoryCycleDivider,2));
                if (tempQuit > 11)
                {
                    tempQuit = 11;
                }
                getTheProperFrequencyDiviionInsideTheCPLD(tempQuit);

                // Use the fixec message signal value for these
                if (messageSignalIndex == ArbitraryGenerator.messageSignalIndexNoise)
                {
                    // For a noise message the whole buffer gets fresh random values from a new
                    // Random. Since π·(u−0.5) spans ±π/2, the values span ±(π/2)·digitalPeak
                    // around half-scale.
                    Random random = new Random();
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                    {
                        ArbitraryGenerator.signal[i] = (int)((Math.PI * (random.NextDouble() - 0.5)) * digitalPeak) + digitalHalfScale;
                    }
                }
                else
                {
                    // Other messages hold the last burst sample until the end of the buffer. With
                    // an end point of 3000, samples 3000 onward copy sample 2999. Message index 0
                    // holds sample 0 instead.
                    int end = 0;
                    if (messageSignalIndex != 0)
                    {
                        end = burstsignalMemoryEndingPoint - 1;
                        if (end < 0)
                        {
                            end = 0;
                        }
                    }
                    for (int i = burstsignalMemoryEndingPoint; i < arbSignalPlot.arbDataSize; i++)
                    {
                        ArbitraryGenerator.signal[i] = ArbitraryGenerator.signal[end];
                    }
                }
            }
            else
            {
                // Gated: only one rotated period is written, and the rest of the buffer is left as
                // it was.
                for (int i = 0; i < hardwareMemorySize; i++)
                {
                    ArbitraryGenerator.signal[i] = tempModulationSignal[i] + digitalHalfScale;
                }
            }
            // The rate, count and phase used here are saved for later comparison.
            previousBurstRate = burstRate;
            previousBurstCount = burstCount;
            previousBurstPhase = messageSignalPhase;
        }
        /// <summary>
        /// Temporarily leaves one-packet mode if it is on, zeroes every sample pair at dataOut
        /// offsets 2i+2 and 2i+3, sets command byte 6, and sends. One-packet mode is restored
        /// afterwards only if this call turned it off.
        /// </summary>
        private void setUpArbData()
        {
            if (USBDevice.onePacketTransfer)
            {
                USBDevice.doMemorySizeTransfer();
                USBDevice.resetToOnePacketdataTransfer = true;
            }
            USBDevice.setScope();
            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                USBDevice.dataOut[2 * i + 3] = 0;
                USBDevice.dataOut[2 * i + 2] = 0;
            }
            USBDevice.dataOut[1] = 6;
            USBDevice.send();
            if (USBDevice.resetToOnePacketdataTransfer)
            {
                USBDevice.doOnePacketTransfer();
                USBDevice.resetToOnePacketdataTransfer = false;
            }
        }
        /// <summary>
        /// arbSamplingFreq is stored even when the arbitrary generator is unavailable.
        /// tooLowFrequency is set for rates above the upper threshold and below 9e7;
        /// goingToALowererFrequency is set for rates under the lower threshold. The two flags go to
        /// first-word bits 1 and 0.
        /// </summary>
        public static void sendSamplingfreq(double value)
        {
            arbSamplingFreq = value;
            if (Menu.arbIsAvailable)
            {
                bool tooLowFrequency = false;
                bool goingToALowererFrequency = false;
                if (value > samplingFrequencyUpperThresholdForHavingEnoughASetUpTime && value < 9e7)
                {
                    tooLowFrequency = true;
                }
                if (arbSamplingFreq < samplingFrequencyLowerThresholdForHavingEnoughASetUpTime)
                {
                    goingToALowererFrequency = true;
                }
                // In arbitrary mode without burst, the rate multiplier doubles while
                // selector·value stays under 50e6 and signalFrequency is below 2000, up to 128,
                // and is then capped at 64. For example, value 1e6 stops at 64, giving 64e6 and
                // bits 0110. In burst mode the selector stays 1, which gives bits 0000.
                if (arbgen)
                {
                    int selector = 1;
                    if (!ArbitraryGenerator.burst)
                    {
                        while (selector < 128 && (selector * value < 50 * Math.Pow(10, 6) && ArbitraryGenerator.signalFrequency < 2000))
                        {
                            selector *= 2;
                        }
                        if (selector > 64)
                        {
                            //found a bug where the signals of very low frequencies go to 2 KHz and getting out of path of the fixed harware memory multipliers
                            selector = 64;//Include this parameter to restrict it
                        }
                        value = selector * value;
                    }

                    // Powers of two from 1 to 128 map to bits 0000 through 0111, and 256 to 2048
                    // map to 1001 through 1100. Pattern 1000 is used only for the non-arbitrary
                    // branch below.
                    switch (selector)
                    {
                        case 1:
                            USBDevice.getSecondWordByteMSB(7, false);
                            USBDevice.getSecondWordByteMSB(6, false);
                            USBDevice.getSecondWordByteMSB(5, false);
                            USBDevice.getSecondWordByteMSB(4, false);
                            break;
                        case 2:
                            USBDevice.getSecondWordByteMSB(7, false);
                            USBDevice.getSecondWordByteMSB(6, false);
                            USBDevice.getSecondWordByteMSB(5, false);
                            USBDevice.getSecondWordByteMSB(4, true);
                            break;
                        case 4:
                            USBDevice.getSecondWordByteMSB(7, false);
                            USBDevice.getSecondWordByteMSB(6, false);
                            USBDevice.getSecondWordByteMSB(5, true);
                            USBDevice.getSecondWordByteMSB(4, false);
                            break;
                        case 8:
                            USBDevice.getSecondWordByteMSB(7, false);
                            USBDevice.getSecondWordByteMSB(6, false);
                            USBDevice.getSecondWordByteMSB(5, true);
                            USBDevice.getSecondWordByteMSB(4, true);
                            break;
                        case 16:
                            USBDevice.getSecondWordByteMSB(7, false);
                            USBDevice.getSecondWordByteMSB(6, true);
                            USBDevice.getSecondWordByteMSB(5, false);
                            USBDevice.getSecondWordByteMSB(4, false);
                            break;
                        case 32:
                            USBDevice.getSecondWordByteMSB(7, false);
                            USBDevice.getSecondWordByteMSB(6, true);
                            USBDevice.getSecondWordByteMSB(5, false);
                            USBDevice.getSecondWordByteMSB(4, true);
                            break;
                        case 64:
                            USBDevice.getSecondWordByteMSB(7, false);
                            USBDevice.getSecondWordByteMSB(6, true);
                            USBDevice.getSecondWordByteMSB(5, true);
                            USBDevice.getSecondWordByteMSB(4, false);
                            break;
                        case 128:
                            USBDevice.getSecondWordByteMSB(7, false);
                            USBDevice.getSecondWordByteMSB(6, true);
                            USBDevice.getSecondWordByteMSB(5, true);
                            USBDevice.getSecondWordByteMSB(4, true);
                            break;
                        case 256:
                            USBDevice.getSecondWordByteMSB(7, true);
                            USBDevice.getSecondWordByteMSB(6, false);
                            USBDevice.getSecondWordByteMSB(5, false);
                            USBDevice.getSecondWordByteMSB(4, true);
                            break;
                        case 512:
                            USBDevice.getSecondWordByteMSB(7, true);
                            USBDevice.getSecondWordByteMSB(6, false);
                            USBDevice.getSecondWordByteMSB(5, true);
                            USBDevice.getSecondWordByteMSB(4, false);
                            break;
                        case 1024:
                            USBDevice.getSecondWordByteMSB(7, true);
                            USBDevice.getSecondWordByteMSB(6, false);
                            USBDevice.getSecondWordByteMSB(5, true);
                            USBDevice.getSecondWordByteMSB(4, true);
                            break;
                        case 2048:
                            USBDevice.getSecondWordByteMSB(7, true);
                            USBDevice.getSecondWordByteMSB(6, true);
                            USBDevice.getSecondWordByteMSB(5, false);
                            USBDevice.getSecondWordByteMSB(4, false);
                            break;
                    }
                }
                else
                {
                    USBDevice.getSecondWordByteMSB(7, true);
                    USBDevice.getSecondWordByteMSB(6, false);
                    USBDevice.getSecondWordByteMSB(5, false);
                    USBDevice.getSecondWordByteMSB(4, false);
                }

                USBDevice.getFirstWordByteLSB(1, tooLowFrequency);
                USBDevice.getFirstWordByteLSB(0, goingToALowererFrequency);


                USBDevice.setScope();
                // The DDS receives the multiplied value, but previousEditedSignalSamplingrate
                // records the unmultiplied arbSamplingFreq.
                updateTheDDSFrequency(value);
                arbSignalPlot.previousEditedSignalSamplingrate = arbSamplingFreq;
            }

        }
        /// <summary>
        /// The tuning word is 2^32·value/480000000, truncated to an integer; value 1.2e8 gives
        /// 2^32/4 = 1073741824. Bytes 0 and 1 are set to 4 and 3 before the word is written.
        /// </summary>
        internal static void updateTheDDSFrequency(double value)
        {
            double phaseIncrementMultiplier = 1;// in order to get phase_increment global variable in units of unity
            phaseIncrementMultiplier = Math.Pow(2.0,32.0) * value / 480000000.0;
            USBDevice.dataOut[1] = 3;
            USBDevice.dataOut[0] = 4;
           USBDevice.putTuningWord((int)phaseIncrementMultiplier);
            USBDevice.send();
        }
        /// <summary>
        /// Frequency bands are tested from the highest down, and the first match wins. Because each
        /// test uses a strict greater-than, a frequency exactly on a boundary falls into the band
        /// below. For example, 1e8 gives about 1.282, and exactly 2e7 gives about 1.0152.
        /// </summary>
        public static double getAmplitudeCorrectionFactorForDDS()
        {
            double tempCorrection = 1;
            if (signalFrequency > 1.46 * Math.Pow(10, 8))
            {
                tempCorrection = 1.8181818181818181;
            }
            else if (signalFrequency > 1.42 * Math.Pow(10, 8))
            {
                tempCorrection = 1.6666666666666667;
            }
            else if (signalFrequency > 1.39 * Math.Pow(10, 8))
            {
                tempCorrection = 1.4285714285714286;
            }
            else if (signalFrequency > 1.33 * Math.Pow(10, 8))
            {
                tempCorrection = 1.3513513513513513;
            }
            else if (signalFrequency > 9.4 * Math.Pow(10, 7))
            {
                tempCorrection = 1.2820512820512820;
            }
            else if (signalFrequency > 7.3 * Math.Pow(10, 7))
            {
                tempCorrection = 1.1627906976744187;
            }
            else if (signalFrequency > 4.8 * Math.Pow(10, 7))
            {
                tempCorrection = 1.0989010989010988;
            }
            else if (signalFrequency > 2 * Math.Pow(10, 7))
            {
                tempCorrection = 1.0416666666666667;
            }
            else
            {
                tempCorrection = 1.015228426395939;
            }
            return tempCorrection;
        }
        /// <summary>
        /// Uses the same banded lookup for the arbitrary path. At or below 1.09e6 the factor is
        /// 0.992, the only band that lowers the amplitude.
        /// </summary>
        public static double getAmplitudeCorrectionFactor()
        {
            double tempCorrection = 1;

            if (signalFrequency > 1.4299e7)
            {
                tempCorrection = 1.0869565217391304;
            }
            else if (signalFrequency > 1.299e7)
            {
                tempCorrection = 1.075268817204301;
            }
            else if (signalFrequency > 7.09e6)
            {
                tempCorrection = 1.0309278350515465;
            }
            else if (signalFrequency > 1.09e6)
            {
                tempCorrection = 1.0090817356205852;
            }
            else
            {
                tempCorrection = 0.992;
            }

            return tempCorrection;
        }
        /// <summary>
        /// Converts the requested amplitude into a 12-bit DAC code, chooses gain register bits for
        /// the arbitrary path, and sends the code, always followed by an offset.
        /// </summary>
        internal static void sendAmplitude(double value)
        {
            double refValue = masterRefrence;
            // For signalIndex 301 the value is forced to 7000, and the high-frequency AM waveform
            // is rebuilt before the gain is chosen.
            if (signalIndex == 301)
            {
                 value = 7000;
                getHighFrequencyAMSignal();
            }
            // Arbitrary path: corrections are applied, and gain bits 3 and 6 swap depending on
            // whether the corrected value exceeds 2000 or high-frequency AM is on. DDS path: the
            // frequency correction and DDS factor are applied and the result is rescaled by
            // amplitudeMaxLimit/DDSPeakToPeakAmplitudeMaxLimit.
            if (ArbitraryGenerator.arbgen)
            {
                if (signalIndex == 0)
                {
                    value = value * getAmplitudeCorrectionFactor();
                }
                refValue = arbDacRefValue;
                value = value * arbAmplitudeCorrectionFactor;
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
                value = value * getAmplitudeCorrectionFactorForDDS();
                refValue = DDSRefValue;
                value = value * DDSAmplitudeCorrectionFactor;// this is the correction error of ±11 mV but it tends to be lower close to 2400 mV

                value = (value * amplitudeMaxLimit) / DDSPeakToPeakAmplitudeMaxLimit;//modified dueto calculations
            }

            USBDevice.setDCGains();
            // signalIndex 44 and burst pulses double the value. The demo copy receives the final
            // doubled value.
            if (signalIndex == 44 || (burst && messageSignalIndex == ArbitraryGenerator.messageSignalIndexPulse))
            {
                value = 2 * value;
            }
            signalsForDemo.sigAmplitude = value;
            double vDesired = 0.0;
            // A larger amplitude gives a smaller code. For example, if value is half of
            // amplitudeMaxLimit, refValue equals masterRefrence and the resolution is 4096, the
            // code is 2048; 40960+2048 = 43008 is sent as bytes 168 and 0.
            double number = ((1 - (value / ArbitraryGenerator.amplitudeMaxLimit))) * refValue;
            vDesired = number;
            double temp = ((vDesired / ArbitraryGenerator.masterRefrence) * calibrationDacResolution);
            if (temp > 4095)
            {
                temp = 4095;
            }
            if (temp < 0)
            {
                temp = 0;
            }
            int scaleAmp = 40960 + (int)temp;
            USBDevice.dataOut[1] = 4;
            USBDevice.dataOut[0] = (byte)(scaleAmp / 256);
            USBDevice.dataOut[3] = (byte)(scaleAmp % 256);
            USBDevice.send();
            // An offset always follows: the stored offset in standard mode, otherwise 0.
            if (ArbitraryGenerator.standard)
            {
                ArbitraryGenerator.sendOffset(ArbitraryGenerator.offset);
            }
            else
            {
                ArbitraryGenerator.sendOffset((double)0);
            }
        }

        /// <summary>
        /// Starts from a base offset and applies overrides in order, so a later rule replaces an
        /// earlier one. The order is 44 or burst pulse, then 40, then 43, then non-standard mode,
        /// and finally signalIndex 10000, which sets DCbase.
        /// </summary>
        internal static void sendOffset(double value)
        {
            double vDesired = 0;
            if (ArbitraryGenerator.arbgen && highFrequencyAM == false)
            {
                double maxvAmp = ArbitraryGenerator.peakToPeakAmplitude;
                if (ArbitraryGenerator.signalIndex == 0)
                {
                    maxvAmp = maxvAmp * getAmplitudeCorrectionFactor();
                }
                // In arbitrary mode without high-frequency AM, half the peak-to-peak amplitude is
                // subtracted from the offset (after correction when signalIndex is 0), moving the
                // waveform down to sit about the requested offset.
                vDesired = value - 0.5 * maxvAmp;
            }
            else
            {
                vDesired = value;
            }
            if (ArbitraryGenerator.signalIndex == 44 || (burst && messageSignalIndex == ArbitraryGenerator.messageSignalIndexPulse))
            {
                vDesired = value - ArbitraryGenerator.peakToPeakAmplitude;
            }
            if (ArbitraryGenerator.signalIndex == 40)
            {
                vDesired = value - ArbitraryGenerator.sincFunctionOffsetCorrectionFactor * ArbitraryGenerator.peakToPeakAmplitude;
            }
            if (ArbitraryGenerator.signalIndex == 43)
            {
             vDesired = value - ArbitraryGenerator.cardiacFunctionOffsetCorrectionFactor * ArbitraryGenerator.peakToPeakAmplitude;
            }
            if (ArbitraryGenerator.standard == false)
            {
                vDesired = -0.5 * ArbitraryGenerator.amplitudeMaxLimit;
            }
            //this is for the dc level
            if(signalIndex == 10000)
            {
                vDesired = DCbase;
            }
            signalsForDemo.sigOffset = vDesired;
            // The offset becomes −vDesired·resolution/calDacRange plus the calibration offset,
            // clamped to 0–4095. For example, vDesired 0 gives just arbGenCalOffsetvalue. The code
            // is added to 57344 and sent as a high byte and a low byte.
            double value1 = (-1.0 * (vDesired * calibrationDacResolution) / calDacRange);
            value1 = value1 + arbGenCalOffsetvalue;
            if (value1 > 4095)
            {
                value1 = 4095;
            }
            if (value1 < 0)
            {
                value1 = 0;
            }
            int scaleOffset = 57344 + (int)value1;
            USBDevice.dataOut[1] = 4;
            USBDevice.dataOut[0] = (byte)(scaleOffset / 256);
            USBDevice.dataOut[3] = (byte)(scaleOffset % 256);
            USBDevice.send();
        }
        /// <summary>
        /// When signalFrequency exceeds 100, the mHz unit is promoted to Hz. The chosen unit then
        /// scales the freq argument and sets its number of decimal places.
        /// </summary>
        private void getIndexAdjustedTextBoxFrequencyContent(double freq)
        {
            if (ArbitraryGenerator.signalFrequency > 100 && frequencyUnitIndex == 0)
            {
                frequencyUnitIndex = 1;
            }
            if (frequencyUnitIndex == 0)
            {
                textBoxFrequency.Text = string.Format("{0:0.000}", freq * 1000);
                buttonFrequencyUnit.Content = "mHz";
            }
            else if (frequencyUnitIndex == 1)
            {
                textBoxFrequency.Text = string.Format("{0:0.000}", freq);
                buttonFrequencyUnit.Content = "Hz";
            }
            else if (frequencyUnitIndex == 2)
            {
                textBoxFrequency.Text = string.Format("{0:0.00000}", freq / 1000);
                buttonFrequencyUnit.Content = "KHz";
            }
            else if (frequencyUnitIndex == 3)
            {
                textBoxFrequency.Text = string.Format("{0:0.00000000}", freq / 1000000);
                buttonFrequencyUnit.Content = "MHz";
            }

        }
        /// <summary>
        /// Index 0 shows whole millivolts. Any other index shows volts with three decimals.
        /// </summary>
        private void getIndexAdjustedTextBoxAmplitudeContent()
        {
            if (amplitudeUnitIndex == 0)
            {
                textBoxAmplitude.Text = string.Format("{0:0}", ArbitraryGenerator.peakToPeakAmplitude);
                buttonAmplitudeUnit.Content = "mV";
            }
            else
            {
                textBoxAmplitude.Text = string.Format("{0:0.000}", (ArbitraryGenerator.peakToPeakAmplitude / 1000.0));
                buttonAmplitudeUnit.Content = "V";
            }
        }
    }

}
