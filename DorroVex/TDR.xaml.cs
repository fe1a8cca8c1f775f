/*
 * Estimates a cable's delay, length and impedance from the channel-2 step response in
 * SignalGenerator.ch2SignalToBePlotted, and in automatic mode moves the oscilloscope time base up
 * or down until the reflection falls in a usable part of the record. getTDRInfoDll runs once per
 * captured trace: its first seven passes only track extremes and set the time base, later passes
 * find the incident and reflected edges and turn their sample distance into delay and length. It
 * sums length, delay and impedance, then averages them once Oscilloscope.numberOfAverages tries
 * have been collected. getTimingDll maps Oscilloscope.timeDivIndex to a trigger shift, an
 * arbitrary-generator frequency and a time-per-division value, and the trigger shift is applied at
 * the start of the next getTDRInfoDll pass. measureTheCapDll derives capacitance and inductance
 * from the averaged results, and the gain buttons switch automatic mode off.
 */
using System;
using System.Windows;
using CyUSB;
namespace DorroVex
{
    /// <summary>
    /// Interaction logic for TDRWindow.xaml
    /// </summary>
    public partial class TDRWindow : Window
    {
        /// <summary>
        /// Relies on many static fields kept between calls: pass counters, running totals, edge
        /// positions and the flags set here, so each call continues the state left by the previous
        /// one.
        /// </summary>
        internal static void getTDRInfoDll()
        {
            // The trigger shift chosen by the last getTimingDll call is applied before anything
            // else, including the early returns below.
            Oscilloscope.triggerPointShift = propsedTriggerPosition;
            // numberOfPassesThroughTDRAnalysis only grows while it is below 7, so once it reaches
            // 7 every later pass skips this block and goes on to the analysis.
            if (numberOfPassesThroughTDRAnalysis < 7 )
            {
                numberOfPassesThroughTDRAnalysis++;
                getAbsoluteMaxAndMin();
                if (numberOfPassesThroughTDRAnalysis == 3 && automatic)
                {
                    Oscilloscope.timeDivIndex = 22;//we need to know where's the top reference first
                    getTimingDll();
                }
                if (numberOfPassesThroughTDRAnalysis == 7 && automatic)
                {
                    Oscilloscope.timeDivIndex = 5;//we need to know where's the top reference first
                    getTimingDll();
                }
                return;
            }
            // Starting values of 0 and 1000 mean a trace lying entirely below 0 leaves TDRMax at
            // 0, and one lying entirely above 1000 leaves TDRMin at 1000.
            TDRMax = 0;
            TDRMin = 1000;
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                if (SignalGenerator.ch2SignalToBePlotted[i] > TDRMax)
                {
                    TDRMax = SignalGenerator.ch2SignalToBePlotted[i];
                }
                if (SignalGenerator.ch2SignalToBePlotted[i] < TDRMin)
                {
                    TDRMin = SignalGenerator.ch2SignalToBePlotted[i];
                }
            }
            Oscilloscope.ch2Peak = TDRMax;
            Oscilloscope.ch2Min = TDRMin;
            // The incident edge is the first index whose value is more than 10 below the sample 5
            // earlier and more than 10 above the sample 5 later. For example 300, 285, 270 at i-5,
            // i, i+5 gives drops of 15 and 15, so the edge is i. Above index 13 only the first
            // drop is required.
            int thrVertical = 10;
            for (int i = 5; i < SignalGenerator.numData - 5; i++)
            {
                if (SignalGenerator.ch2SignalToBePlotted[i - 5] - SignalGenerator.ch2SignalToBePlotted[i] > thrVertical)
                {
                    if ((SignalGenerator.ch2SignalToBePlotted[i] - SignalGenerator.ch2SignalToBePlotted[i + 5]) > thrVertical || Oscilloscope.timeDivIndex > 13)
                    {
                        TDRInitialVerticalPOint = i;
                        break;
                    }
                }
            }
            // If no edge matches, the value from the previous pass is kept. Either way the start
            // point is capped at sample 150.
            if (TDRInitialVerticalPOint > 150)
            {
                TDRInitialVerticalPOint = 150;
            }
            // On slower time bases (index above 6) the reflection search looks 10 samples ahead
            // instead of 20 and starts 20 samples past the edge instead of 40. It also needs a
            // vertical step of 20 instead of 10.
            int thrHor = 20;
            int offset = 40;
            int thrVertFinal = 10;
            if (Oscilloscope.timeDivIndex > 6)
            {
                thrHor = 10;
                offset = 20;
                thrVertFinal = 20;
            }
            // The flags are cleared on every pass. The default end point of two samples past the
            // edge gives a span of 1 after the decrement below when no reflection is found.
            cableIsTerminated = false;
            bool shortHasBeenFound = false;
            aShortHasbeenFound = false;
            cableIsShortedLengthIsNotKnown = false;
            TDRFinalVerticalPOint = TDRInitialVerticalPOint + 2;
            // Finds the global minimum, ignoring the last 50 samples; on ties the earliest index
            // wins.
            int minVal = 1000;
            int minLoc = 0;
            for (int i = 0; i < SignalGenerator.numData - 50; i++)
            {
                if (SignalGenerator.ch2SignalToBePlotted[i] < minVal)
                {
                    minVal = SignalGenerator.ch2SignalToBePlotted[i];
                    minLoc = i;
                }
            }
            // This is the terminated-cable case. The minimum lies in the second half, the last
            // sample is under 185 in magnitude, the last sample differs from the first by more
            // than 10, and it is within 10 of the midpoint sample.
            if (minLoc > SignalGenerator.halfNumData && Math.Abs(SignalGenerator.ch2SignalToBePlotted[SignalGenerator.numData - 1]) < 185 && Math.Abs(SignalGenerator.ch2SignalToBePlotted[SignalGenerator.numData - 1] - SignalGenerator.ch2SignalToBePlotted[0]) > 10 && (Math.Abs(SignalGenerator.ch2SignalToBePlotted[SignalGenerator.numData - 1] - SignalGenerator.ch2SignalToBePlotted[SignalGenerator.halfNumData]) < 10))
            {
                // The dip counts only if it differs by more than 2 from the samples 30 before and
                // 30 after it. The end point is then placed 10 samples before the minimum.
                if (Math.Abs(SignalGenerator.ch2SignalToBePlotted[minLoc] - SignalGenerator.ch2SignalToBePlotted[minLoc - 30]) > 2 && Math.Abs(SignalGenerator.ch2SignalToBePlotted[minLoc + 30] - SignalGenerator.ch2SignalToBePlotted[minLoc]) > 2)
                {
                    shortHasBeenFound = true;
                    cableIsTerminated = true;
                    TDRFinalVerticalPOint = minLoc - 10;
                }
                // If the notch was not confirmed in automatic mode, the time base widens by one
                // index. The index is kept at or below 20 before the new timing is applied.
                if (!shortHasBeenFound && automatic)
                {

                    Oscilloscope.timeDivIndex++;
                    if (Oscilloscope.timeDivIndex > 20)
                    {
                        Oscilloscope.timeDivIndex--;
                    }
                    getTimingDll();
                }
            }
            else
            {

                // A rise of more than 3*thrVertFinal both over thrHor samples and from i-thrHor to
                // i+2*thrHor marks a short. With thrHor 20 and thrVertFinal 10, the trace must
                // rise more than 30 from i to i+20. Otherwise a falling edge, tested like the
                // incident edge, ends the search without setting the short flag.
                for (int i = TDRInitialVerticalPOint + offset; i < SignalGenerator.numData - 2 * thrHor; i++)
                {
                    if ((SignalGenerator.ch2SignalToBePlotted[i + thrHor] - SignalGenerator.ch2SignalToBePlotted[i]) > 3 * thrVertFinal && ((SignalGenerator.ch2SignalToBePlotted[i + 2 * thrHor] - SignalGenerator.ch2SignalToBePlotted[i - thrHor]) > 3 * thrVertFinal))
                    {
                        TDRFinalVerticalPOint = i;
                        aShortHasbeenFound = true;
                        break;
                    }
                    if (SignalGenerator.ch2SignalToBePlotted[i - 5] - SignalGenerator.ch2SignalToBePlotted[i] > thrVertical)
                    {
                        if ((SignalGenerator.ch2SignalToBePlotted[i] - SignalGenerator.ch2SignalToBePlotted[i + thrHor]) > thrVertFinal && (SignalGenerator.ch2SignalToBePlotted[i - thrHor] - SignalGenerator.ch2SignalToBePlotted[i + 2 * thrHor]) > thrVertFinal || Oscilloscope.timeDivIndex > 13)
                        {
                            TDRFinalVerticalPOint = i;

                            break;
                        }
                    }
                }


            }
            // With no short, no termination and a first sample below 100, the cable is treated as
            // shorted with its length unknown.
            if (!aShortHasbeenFound && !cableIsTerminated && SignalGenerator.ch2SignalToBePlotted[0] < 100)
            {
                cableIsShortedLengthIsNotKnown = true;
            }
            TDRFinalVerticalPOint--;
            int by = TDRFinalVerticalPOint - TDRInitialVerticalPOint;//the division is on the number of data; signal is 2*sampleTime*physicalLength of the cable

            // Ten divisions are spread over numData samples, and the delay is half the round trip.
            // For example, with timeDiv 100 and numData 1000 each sample is 1 unit; a span of 40
            // samples gives a delay of 20.
            double sampleTimeInSeconds = Oscilloscope.timeDiv * 10 / SignalGenerator.numData;
            delayThroughTheCable = by * sampleTimeInSeconds / 2;
            // The length is the delay times 0.299792458 times cableVelocityFactor. Length and
            // delay are added to the running totals averaged further down.
            double lengthOfTheCable = delayThroughTheCable * 0.299792458 * cableVelocityFactor;
            totalLength += lengthOfTheCable;
            totalDelay += delayThroughTheCable;
            int exponentialCalcIni = TDRFinalVerticalPOint - 20;
            if (exponentialCalcIni < 0)
            {
                exponentialCalcIni = 1;
            }
            double[] dInitArrSignedExponential = new double[SignalGenerator.numData];
            for (int i = exponentialCalcIni; i < TDRFinalVerticalPOint; i++)
            {
                double tInSec = ((i - TDRInitialVerticalPOint) * sampleTimeInSeconds);
                dInitArrSignedExponential[i] = (1.0 + Math.Pow(2.718281828459045, -tInSec / sourceRiseTime));
            }
            // When the sample time exceeds 5, the level after the step is read just past the
            // incident edge. Otherwise it is read 10 samples before the end point, which is raised
            // to at least 10 first so the index stays non-negative.
            int peakValueAfterTheTransition = 0;
            int estimatedRef = 0;
            if (sampleTimeInSeconds > 5)
            {
                peakValueAfterTheTransition = SignalGenerator.ch2SignalToBePlotted[TDRInitialVerticalPOint + 1];
                estimatedRef = 1;
            }
            else
            {
                if (TDRFinalVerticalPOint < 10)
                {
                    TDRFinalVerticalPOint = 10;
                }
                peakValueAfterTheTransition = SignalGenerator.ch2SignalToBePlotted[TDRFinalVerticalPOint - 10];
                estimatedRef = 1;
            }
            // tDRNormalizer is the first sample minus that level, less a further 2.
            double tDRNormalizer = SignalGenerator.ch2SignalToBePlotted[0] - (1.0 * peakValueAfterTheTransition / estimatedRef);
            tDRNormalizer -= 2;
            // The swing from the first sample down to TDRTopRef is floored at 390.
            peakTopeakValue = SignalGenerator.ch2SignalToBePlotted[0] - TDRTopRef;
            if (peakTopeakValue < 390)
            {
                peakTopeakValue = 390;//this is in case of too close
            }

            // The impedance is sourceOutputResistance/(ratio-1). For example, a swing of 400 over
            // a normalizer of 200 gives a ratio of 2, so the estimate equals
            // sourceOutputResistance. It is stored in kOhm when impedanceOhms is false.
            double initialOfTheCable = (1.0 * peakTopeakValue / tDRNormalizer);

            double impedanceEstimate = sourceOutputResistance / (initialOfTheCable - 1.0);

            if (!impedanceOhms)
            {
                impedanceEstimate = impedanceEstimate / 1000;
            }
            totalImpedance += impedanceEstimate;



            // Averaging triggers once numberOftries reaches numberOfAverages, dividing by
            // numberOftries. That count can be larger if the average setting was lowered between
            // passes.
            numberOfSamples = Oscilloscope.numberOfAverages;
            int ns = numberOfSamples;

            numberOftries++;
            if (numberOftries >= ns)
            {
                ns = numberOftries;
                impedanceOfTheCable = totalImpedance / ns;
                // The averaged impedance is scaled by 0.98. The totals and the try counter are
                // reset so the next batch starts from zero.
                impedanceOfTheCable = 0.98 * impedanceOfTheCable;
                LengthOfTheCableInMeter = totalLength / ns;
                delayThroughTheCable = totalDelay / ns;
                lengthOfTheCable = LengthOfTheCableInMeter - 0.01;
                if (!Meter)
                {
                    lengthOfTheCable = lengthOfTheCable * footPerMeter;
                }
                totalDelay = 0.0;
                totalLength = 0.0;
                totalImpedance = 0.0;
                numberOftries = 0;
                // A terminated cable whose end point lies in the first half of the record narrows
                // the time base in automatic mode, keeping the index at 5 or above.
                if (cableIsTerminated)
                {
                    int LoadImpedanceOfTheCable;
                    double t = SignalGenerator.ch2SignalToBePlotted[TDRInitialVerticalPOint - 4] - SignalGenerator.ch2SignalToBePlotted[SignalGenerator.numData - 1];
                    LoadImpedanceOfTheCable = (int)((124.0 * t) / (peakTopeakValue - t));
                    if (TDRFinalVerticalPOint < SignalGenerator.halfNumData && automatic)
                    {
                        Oscilloscope.timeDivIndex--;
                        if (Oscilloscope.timeDivIndex < 5)
                        {
                            Oscilloscope.timeDivIndex++;
                        }
                        getTimingDll();
                    }
                }

            }
            previousImpedanceOfTheCable = impedanceOfTheCable;
            // Automatic time-base changes below happen only after more than 4 + numberOfAverages
            // passes, then the counter resets. This gives the averages time to settle on each
            // setting.
            numberOfpassesForWait++;
            bool ohmsHasTheSameVal = false;
            // A trace that starts near zero (within 20) and ends within 20 of TDRTopRef is treated
            // as showing no usable step.
            if (Math.Abs(SignalGenerator.ch2SignalToBePlotted[0]) < 20 && Math.Abs(SignalGenerator.ch2SignalToBePlotted[SignalGenerator.numData - 1] - TDRTopRef) < 20)
            {
                ohmsHasTheSameVal = true;
            }
            if (automatic && numberOfpassesForWait > 4 + Oscilloscope.numberOfAverages)
            {

                // The first matching branch wins. A short of unknown length narrows the time base.
                // An end point past 450, a short span with the minimum well above TDRTopRef, or a
                // flat trace widens it. A span under 100 with the minimum near TDRTopRef, or a
                // reflection in the first half, narrows it. Each step keeps the index within 5 to
                // 20.
                if (!cableIsTerminated)
                {
                    if (cableIsShortedLengthIsNotKnown)
                    {
                        Oscilloscope.timeDivIndex--;
                        if (Oscilloscope.timeDivIndex < 5)
                        {
                            Oscilloscope.timeDivIndex++;
                        }
                        getTimingDll();
                    }
                    else if (TDRFinalVerticalPOint > 450 || (by < 20 && (TDRMin - TDRTopRef) > 10 || ohmsHasTheSameVal))
                    {
                        Oscilloscope.timeDivIndex++;
                        if (Oscilloscope.timeDivIndex > 20)
                        {
                            Oscilloscope.timeDivIndex--;
                        }
                        getTimingDll();
                    }
                    else if ((by < 100 && (TDRMin - TDRTopRef) < 10) || TDRFinalVerticalPOint < SignalGenerator.halfNumData)
                    {
                        Oscilloscope.timeDivIndex--;
                        if (Oscilloscope.timeDivIndex < 5)
                        {
                            Oscilloscope.timeDivIndex++;
                        }
                        getTimingDll();
                    }
                }
                numberOfpassesForWait = 0;

            }
        }

        /// <summary>
        /// Each branch sets values only for its own index. An index with no branch (for example 0
        /// to 2 for the trigger, or 21 and 22 for the frequency) leaves the previous value in
        /// place.
        /// </summary>
        public static void getTimingDll()
        {
            // 22 corresponds to 250nsec fixed TDR sampling

            if (Oscilloscope.timeDivIndex == 3)
            {
                // arb freq to 10 MHz and integ to 8ns
                propsedTriggerPosition = -3300;
            }
            if (Oscilloscope.timeDivIndex == 4)
            {
                // arb freq to 10 MHz and integ to 20ns
                propsedTriggerPosition = -1600;
            }
            if (Oscilloscope.timeDivIndex == 5)
            {
                // arb freq to 10 MHz and integ to 40ns
                propsedTriggerPosition = -900;
            }
            if (Oscilloscope.timeDivIndex == 6)
            {
                // arb freq to 10 MHz and integ to 200ns
                propsedTriggerPosition = -400;
            }
            if (Oscilloscope.timeDivIndex == 7)
            {
                // arb freq to 5 MHz and integ to 200ns
                propsedTriggerPosition = -350;
            }
            if (Oscilloscope.timeDivIndex == 8)
            {
                propsedTriggerPosition = -220;
            }
            if (Oscilloscope.timeDivIndex == 9)
            {
                propsedTriggerPosition = -320;
            }
            if (Oscilloscope.timeDivIndex == 10)
            {
                propsedTriggerPosition = -320;
            }
            if (Oscilloscope.timeDivIndex == 11)
            {
                propsedTriggerPosition = -220;
            }
            if (Oscilloscope.timeDivIndex == 12)
            {
                propsedTriggerPosition = -320;
            }
            if (Oscilloscope.timeDivIndex == 13)
            {
                propsedTriggerPosition = -320;
            }
            if (Oscilloscope.timeDivIndex == 14)//0.025 MHz
            {
                propsedTriggerPosition = -220;
            }
            if (Oscilloscope.timeDivIndex == 15)
            {
                propsedTriggerPosition = -320;
            }
            if (Oscilloscope.timeDivIndex == 16)
            {
                propsedTriggerPosition = -320;
            }
            if (Oscilloscope.timeDivIndex == 17)//0.0025 MHz
            {
                propsedTriggerPosition = -220;
            }
            if (Oscilloscope.timeDivIndex == 18)
            {
                propsedTriggerPosition = -320;
            }
            if (Oscilloscope.timeDivIndex == 19)
            {
                propsedTriggerPosition = -320;
            }
            if (Oscilloscope.timeDivIndex == 20)//0.00025 MHz
            {
                propsedTriggerPosition = -220;
            }
            if (Oscilloscope.timeDivIndex == 21)
            {
                propsedTriggerPosition = -220;
            }
            if (Oscilloscope.timeDivIndex == 22)
            {
                propsedTriggerPosition = 100;
            }
            // Below index 7 the frequency is 10000000. From 7 to 20 it steps down from 5e6 to
            // 0.25e3.
            if (Oscilloscope.timeDivIndex < 7)
            {
                TDRArbSamplingFrequency = (10000000);
            }
            //5e6
            if (Oscilloscope.timeDivIndex == 7)
            {
                TDRArbSamplingFrequency = (5e6);
            }
            // 2.5e6
            if (Oscilloscope.timeDivIndex == 8)
            {
                TDRArbSamplingFrequency = (2.5e6);
            }
            if (Oscilloscope.timeDivIndex == 9)
            {
                TDRArbSamplingFrequency = (1.0e6);
            }
            if (Oscilloscope.timeDivIndex == 10)
            {
                TDRArbSamplingFrequency = (0.5e6);
            }
            if (Oscilloscope.timeDivIndex == 11)
            {
                TDRArbSamplingFrequency = (0.25e6);
            }
            if (Oscilloscope.timeDivIndex == 12)
            {
                TDRArbSamplingFrequency = (0.1e6);
            }
            if (Oscilloscope.timeDivIndex == 13)
            {
                TDRArbSamplingFrequency = (50e3);
            }
            if (Oscilloscope.timeDivIndex == 14)
            {
                TDRArbSamplingFrequency = (25e3);
            }
            if (Oscilloscope.timeDivIndex == 15)
            {
                TDRArbSamplingFrequency = (10e3);
            }
            if (Oscilloscope.timeDivIndex == 16)
            {
                TDRArbSamplingFrequency = (5e3);
            }
            if (Oscilloscope.timeDivIndex == 17)
            {
                TDRArbSamplingFrequency = (2.5e3);
            }
            if (Oscilloscope.timeDivIndex == 18)
            {
                TDRArbSamplingFrequency = (1e3);
            }
            if (Oscilloscope.timeDivIndex == 19)
            {
                TDRArbSamplingFrequency = (0.5e3);
            }
            if (Oscilloscope.timeDivIndex == 20)
            {
                TDRArbSamplingFrequency = (0.25e3);
            }
            // With either calibrate flag, faster indices get their own frequencies and indices 5
            // to 20 their own trigger shifts. The chosen frequency is then divided by 4; for
            // example index 8 gives 3e6/4 = 750e3.
            if (calibrate.VT995 || calibrate.XT995)
            {
                if (Oscilloscope.timeDivIndex < 7)
                {
                    TDRArbSamplingFrequency = (13000000);
                }
                if (Oscilloscope.timeDivIndex == 7)//6.5e6
                {
                    TDRArbSamplingFrequency = (6.5e6);
                }
                if (Oscilloscope.timeDivIndex == 8)//3e6
                {
                    TDRArbSamplingFrequency = (3e6);
                }
                if (Oscilloscope.timeDivIndex == 9)
                {
                    TDRArbSamplingFrequency = (1.3e6);
                }
                if (Oscilloscope.timeDivIndex == 10)
                {
                    TDRArbSamplingFrequency = (0.65e6);
                }
                if (Oscilloscope.timeDivIndex == 5)// arb freq to 10 MHz and integ to 40ns
                {
                    propsedTriggerPosition = -3100;
                }
                if (Oscilloscope.timeDivIndex == 6)// arb freq to 10 MHz and integ to 200ns
                {
                    propsedTriggerPosition = -1450;
                }
                if (Oscilloscope.timeDivIndex == 7)// arb freq to 5 MHz and integ to 200ns
                {
                    propsedTriggerPosition = -1450;
                }
                if (Oscilloscope.timeDivIndex == 8)
                {
                    propsedTriggerPosition = -1200;
                }
                if (Oscilloscope.timeDivIndex == 9)
                {
                    propsedTriggerPosition = -1400;
                }
                if (Oscilloscope.timeDivIndex == 10)
                {
                    propsedTriggerPosition = -1400;
                }
                if (Oscilloscope.timeDivIndex == 11)
                {
                    propsedTriggerPosition = -1450;
                }
                if (Oscilloscope.timeDivIndex == 12)
                {
                    propsedTriggerPosition = -1900;
                }
                if (Oscilloscope.timeDivIndex == 13)
                {
                    propsedTriggerPosition = -1900;
                }
                if (Oscilloscope.timeDivIndex == 14)
                {
                    propsedTriggerPosition = -1450;
                }
                if (Oscilloscope.timeDivIndex == 15)
                {
                    propsedTriggerPosition = -1900;
                }
                if (Oscilloscope.timeDivIndex == 16)
                {
                    propsedTriggerPosition = -1900;
                }
                if (Oscilloscope.timeDivIndex == 17)
                {
                    propsedTriggerPosition = -1450;
                }
                if (Oscilloscope.timeDivIndex == 18)
                {
                    propsedTriggerPosition = -1850;
                }
                if (Oscilloscope.timeDivIndex == 19)
                {
                    propsedTriggerPosition = -1850;
                }
                if (Oscilloscope.timeDivIndex == 20)
                {
                    propsedTriggerPosition = 3500;
                }


                TDRArbSamplingFrequency = TDRArbSamplingFrequency / 4;

            }

            // The frequency goes to the generator only when it differs from the last one sent, so
            // repeated calls at one setting send nothing.
            if (PreviousTDRArbSamplingFrequency != TDRArbSamplingFrequency)
            {
                bodeAnalyzer.sendfreq(TDRArbSamplingFrequency);
                PreviousTDRArbSamplingFrequency = TDRArbSamplingFrequency;
            }


            // The sampling rate is recomputed and the trigger marker reset only when the index
            // changed since the previous call.
            if (Oscilloscope.timeDivIndex != Oscilloscope.previousTimeDivIndex)
            {
                Oscilloscope.getsamplingRate();
                Oscilloscope.triggerMousePositionReset = true;
            }
            Oscilloscope.previousTimeDivIndex = Oscilloscope.timeDivIndex;

            // timeVals entries are scaled by 1000000 above index 20, by 1000 from 12 to 20, by 1
            // from 3 to 11 and by 0.001 below 3. getTDRInfoDll uses the resulting timeDiv to
            // derive the sample time.
            if (Oscilloscope.timeDivIndex > 20)
            {
                Oscilloscope.timeDiv = 1000000 * timeDivVals[Oscilloscope.timeDivIndex];
            }
            else if (Oscilloscope.timeDivIndex > 11)
            {
                Oscilloscope.timeDiv = 1000 * timeDivVals[Oscilloscope.timeDivIndex];
            }
            else if (Oscilloscope.timeDivIndex > 2)
            {
                Oscilloscope.timeDiv = 1 * timeDivVals[Oscilloscope.timeDivIndex];
            }
            else
            {
                Oscilloscope.timeDiv = 0.001 * timeDivVals[Oscilloscope.timeDivIndex];
            }
        }

        /// <summary>
        /// Uses the averaged delayThroughTheCable and impedanceOfTheCable, so the results follow
        /// the latest completed batch in getTDRInfoDll.
        /// </summary>
        public static void measureTheCapDll()
        {
            // C = delay / Z, which follows from delay = sqrt(LC) and Z = sqrt(L/C). Negative
            // results are clamped to 0. Z in ohms: the KOhms unit keeps impedanceOfTheCable in kOhm.
            double impedanceInOhms = impedanceOhms ? impedanceOfTheCable : 1000 * impedanceOfTheCable;
            capacitanceOfThecable = delayThroughTheCable / impedanceInOhms;
            if (capacitanceOfThecable < 0)
            {
                capacitanceOfThecable = 0;
            }
            // With picoF set, the capacitance is multiplied by 1000 before the inductance is
            // computed, so the inductance value follows the same unit choice.
            if (picoF)
            {
                capacitanceOfThecable = capacitanceOfThecable * 1000;
            }
            inductanceOfTheCable = impedanceInOhms * impedanceInOhms * capacitanceOfThecable / 1000000;
        }

        #region "IO"
        /// <summary>
        /// Does nothing while the scope is being calibrated. The index is kept below
        /// voltPerDivVals.Length; gain and scaling are pushed to the hardware and the label is
        /// refreshed. Clearing automatic stops getTDRInfoDll from changing the time base.
        /// </summary>
        private void ch2vMore_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                Oscilloscope.ch2VDivIndex += 1;
                if (Oscilloscope.ch2VDivIndex == Oscilloscope.voltPerDivVals.Length)
                {
                    Oscilloscope.ch2VDivIndex--;
                }

                Oscilloscope.getScaling();
                Oscilloscope.getCh2USBdataForTheGainSettings();

                ch2_volt_div.Content = Convert.ToString(Oscilloscope.ch2VerticalScalePerDiv) + Oscilloscope.ch2DivUnit + "/Div";
                automatic = false;
                getSetUp();
            }

        }

        /// <summary>
        /// Mirrors the increase handler but keeps the index at 1 or above, so index 0 is never
        /// selected from here.
        /// </summary>
        private void ch2vLess_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                Oscilloscope.ch2VDivIndex -= 1;

                if (Oscilloscope.ch2VDivIndex < 1)
                {
                    Oscilloscope.ch2VDivIndex = 1;
                }

                Oscilloscope.getScaling();
                Oscilloscope.getCh2USBdataForTheGainSettings();

                ch2_volt_div.Content = Convert.ToString(Oscilloscope.ch2VerticalScalePerDiv) + Oscilloscope.ch2DivUnit + "/Div";
                automatic = false;
                getSetUp();

            }
        }
        #endregion

        /// <summary>
        /// Closes this window before opening the TDRtester window, and sets Menu.TDR afterwards.
        /// </summary>
        private void autoTester_Click(object sender, RoutedEventArgs e)
        {
            Close();
            tdrTester = new TDRtester();
            tdrTester.Show();
            Menu.TDR = true;
        }

        /// <summary>
        /// Requests a garbage collection when this window object is finalized.
        /// </summary>
        ~TDRWindow()
        {
            GC.Collect();
        }
    }
}
