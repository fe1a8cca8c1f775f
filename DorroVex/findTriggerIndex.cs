/*
 * Locates the trigger crossing in a captured sample buffer and reports through
 * SignalGenerator.isThereTigger whether one was found. getIndex picks a starting index and a scan
 * window from the signal period in samples, finds the window's extreme values and their indices,
 * and rejects trigger levels outside that range. It then widens a tolerance band pass by pass
 * until a sample meets the edge test. For periods at or below the slew threshold, the start index
 * comes from getSlewRateCompareInitialPoint, and each candidate's slope is confirmed by
 * verifyTriggerPoint. That check either looks at the previous sample or compares equivalent-time
 * samples before and after the candidate. All settings are read from static fields of
 * SignalGenerator, Oscilloscope and TDRtester, so those must be set before a call.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorroVex
{
    class findTriggerIndex
    {
        /// <summary>
        /// Returns the absolute buffer index of the trigger, 0 when the trigger level lies outside
        /// the signal's range, and 100000 when any exception is thrown; isThereTigger is set on
        /// every path.
        /// </summary>
        public static int getIndex(byte[] data, double period, int channel)
        {
            try
            {
                int trigValue = SignalGenerator.trigValue;
                if (Oscilloscope.trigIndex == 3 && channel == 2) // if source is channel B
                {
                    trigValue = SignalGenerator.trigValueA;
                }
                // Periods shorter than slewPeriod take the slew path; timeDiv above 2000 raises
                // the threshold tenfold.
                double slewPeriod = 0.00001;
                if (Oscilloscope.timeDiv > 2000) // for 2ms or 5ms/Div
                {
                    slewPeriod = 0.0001;
                }
                // Period expressed in samples, capped at memoryLastIndex so later window sizes
                // stay inside the buffer.
                double adjusted_period = period / SignalGenerator.samplingTime;
                if (adjusted_period > SignalGenerator.memoryLastIndex) adjusted_period = SignalGenerator.memoryLastIndex;
                int adjusted_period_int = (int)adjusted_period;
                int memorySizeCompareInitial_point = SignalGenerator.memorySize;
                int start_Index; int end_Index;
                // The slew path starts at the first whole period after the pre-trigger data; e.g.
                // 1000 pre-trigger samples and 2.2 samples per period give start_Index 455 (1 +
                // 454.5, truncated).
                if (period < slewPeriod) // for slew just compare initial point
                {
                    start_Index = (int)(1 + SignalGenerator.upToThisMemoryLocationIsThePreTiggeringData / adjusted_period);
                    memorySizeCompareInitial_point = getSlewRateCompareInitialPoint(period, start_Index);
                }
                else
                {
                    memorySizeCompareInitial_point = SignalGenerator.upToThisMemoryLocationIsThePreTiggeringData;
                    if (adjusted_period_int > SignalGenerator.memorySize) adjusted_period_int = SignalGenerator.memorySize;
                }
                // The window is at least 2048 samples long, shifted to start at the initial point
                // and clipped to end_Index; e.g. an initial point of 1000 and a 500-sample period
                // scan 1000 to 3048 unless end_Index is lower.
                if (adjusted_period_int < 2048) adjusted_period_int = 2048;
                adjusted_period_int += memorySizeCompareInitial_point;
                end_Index = SignalGenerator.memoryLastIndex - 2 * memorySizeCompareInitial_point;
                if (adjusted_period_int > end_Index) adjusted_period_int = end_Index; // calculate far end of Y to find max/min

                // Strict comparisons keep the first index of each extreme. If the window is empty,
                // maxY and minY keep their sentinels, and the range test below always returns 0.
                int maxY = -1000; int minY = 1000; int minY_Index = 0; int maxY_Index = 0;
                for (int i = memorySizeCompareInitial_point; i < adjusted_period_int; i++)
                {
                    if (data[i] > maxY)
                    {
                        maxY = data[i];
                        maxY_Index = i;
                    }
                    if (data[i] < minY)
                    {
                        minY = data[i];
                        minY_Index = i;
                    }
                }
                int mmTest;
                mmTest = System.Math.Abs(maxY_Index - minY_Index);
                // When the extremes lie closer than one period, the later one is moved half a
                // period past the earlier one, clipped to the window; e.g. a 300-sample period
                // with the min at 1100 and the max at 1150 moves the max to 1250. This spacing
                // feeds resolution below.
                if (mmTest < adjusted_period)
                {
                    if (minY_Index < maxY_Index)
                    {
                        maxY_Index = minY_Index + (int)(adjusted_period / 2);
                    }
                    else
                    {
                        minY_Index = maxY_Index + (int)(adjusted_period / 2);
                    }

                    int last_Index = adjusted_period_int - 1;
                    if (maxY_Index > last_Index) maxY_Index = last_Index;
                    if (minY_Index > last_Index) minY_Index = last_Index;
                }


                if (trigValue > maxY || trigValue < minY)
                {
                    SignalGenerator.isThereTigger = false;
                    return 0;
                }

                // diff bounds the tolerance passes: attenuation grows by one per pass until it
                // exceeds diff.
                int diff = maxY - minY;
                int triggerPoint = memorySizeCompareInitial_point;
                // Rising edges search upward from the minimum's index, falling edges from the
                // maximum's.
                int ltPoint = minY_Index;
                if (!Oscilloscope.risingTrig) ltPoint = maxY_Index;
                int attenuation = 1;
                int max_attenuation = diff;
                // resolution is the step used to look at neighbours: 1/200 of the spacing between
                // the extremes, but never below the decimation factor. end_Index is pulled back by
                // it so that data[i + resolution] stays within the scan range.
                int resolution = System.Math.Abs(maxY_Index - minY_Index) / 200;
                if (resolution < Oscilloscope.reconstructionDecimationfactor) resolution = (int)Oscilloscope.reconstructionDecimationfactor;
                end_Index = end_Index - resolution;
                // start_point is the exclusive upper bound and end_point the lower bound of the
                // candidate loop.
                int start_point = end_Index - memorySizeCompareInitial_point;
                int end_point = ltPoint + memorySizeCompareInitial_point;

                // A period of exactly 1 searches from the pre-trigger location up to three times
                // it.
                if (period == 1)
                {
                    start_point = (SignalGenerator.upToThisMemoryLocationIsThePreTiggeringData) * 3;
                    end_point = SignalGenerator.upToThisMemoryLocationIsThePreTiggeringData;
                }


                int averagingPoints = 6;
                if (period > slewPeriod)
                {
                    // triggerPoint still equal to its initial value means nothing was found; break
                    // only leaves the for loop, and this condition stops the outer one.
                    while (triggerPoint == memorySizeCompareInitial_point)
                    {
                        for (int i = end_point; i < start_point; i++)
                        {
                            if (period == 1.0)
                            {
                                // While attenuation is below a tenth of diff, a candidate must lie
                                // within attenuation of the level and agree with the slope of five
                                // summed samples on each side; continue skips the crossing test.
                                // E.g. a diff of 100 gives these tolerance passes for attenuation
                                // 1 to 9.
                                if (attenuation < 0.1 * diff)
                                {
                                    int sumBefore = 0; int sumAfter = 0;
                                    if (System.Math.Abs(data[i] - trigValue) < attenuation)
                                    {
                                        for (int k = 1; k < averagingPoints; k++)
                                        {
                                            sumBefore = data[i - k] + sumBefore;
                                            sumAfter = data[i + k] + sumAfter;
                                        }
                                        int avgWeight = averagingPoints - 1;
                                        int value = avgWeight * data[i];
                                        if (Oscilloscope.risingTrig == true)
                                        {
                                            if (value > sumBefore || value < sumAfter) { triggerPoint = i; break; }
                                        }
                                        else
                                        {
                                            if (value < sumBefore || value > sumAfter) { triggerPoint = i; break; }
                                        }
                                    }
                                    continue;
                                }

                                // Later passes need a true crossing between data[i - attenuation]
                                // and data[i].
                                if (Oscilloscope.risingTrig == true)
                                {
                                    if (data[i] > trigValue && data[i - attenuation] < trigValue) { triggerPoint = i; break; }
                                }
                                else
                                {
                                    if (data[i] < trigValue && data[i - attenuation] > trigValue) { triggerPoint = i; break; }
                                }

                            }
                            else
                            {
                                // Here the tolerance test asks that a neighbour resolution samples
                                // away lies beyond the band in the direction of the edge.
                                if (attenuation < 0.1 * diff)
                                {
                                    if (Oscilloscope.risingTrig == true)
                                    {
                                        if (System.Math.Abs(data[i] - trigValue) < attenuation && (data[i + resolution] > trigValue + attenuation || data[i - resolution] < trigValue - attenuation))
                                        { triggerPoint = i; break; }
                                    }
                                    else
                                    {
                                        if (System.Math.Abs(data[i] - trigValue) < attenuation && (data[i - resolution] > trigValue + attenuation || data[i + resolution] < trigValue - attenuation))
                                        { triggerPoint = i; break; }
                                    }
                                    continue;
                                }

                                // Crossing test over a step of resolution samples; it does not
                                // depend on attenuation, so later passes repeat it unchanged.
                                if (Oscilloscope.risingTrig == true)
                                {
                                    if (data[i] > trigValue && data[i - resolution] < trigValue) { triggerPoint = i; break; }
                                }
                                else
                                {
                                    if (data[i] < trigValue && data[i - resolution] > trigValue) { triggerPoint = i; break; }
                                }

                            }
                        }
                        attenuation = attenuation + 1;
                        if (attenuation > max_attenuation) { break; }
                    }
                }

                if (period <= slewPeriod)
                {
                    // Slew candidates must lie within attenuation of the level and have a slope,
                    // as judged by verifyTriggerPoint, that matches risingTrig.
                    while (triggerPoint == memorySizeCompareInitial_point)
                    {
                        for (int i = end_point; i < start_point; i++)
                        {
                            if (System.Math.Abs(data[i] - trigValue) < attenuation && verifyTriggerPoint(period, data, i) == Oscilloscope.risingTrig)
                            {
                                triggerPoint = i; break;
                            }
                        }
                        attenuation = attenuation + 1;
                        if (attenuation > max_attenuation) { break; }
                    }
                }

                SignalGenerator.isThereTigger = true;
                // A trigger counts only if the passes were not exhausted and it lies at or after
                // the pre-trigger data; triggerPoint is returned either way.
                if (attenuation > max_attenuation || triggerPoint < SignalGenerator.upToThisMemoryLocationIsThePreTiggeringData)
                {
                    SignalGenerator.isThereTigger = false;
                }

                return triggerPoint;
            }
            catch
            {
                // Any exception ends here and flags no trigger, such as an index past the buffer
                // from the neighbour reads at i ± k or i ± resolution.
                SignalGenerator.isThereTigger = false;
                return 100000;
            }
        }

        /// <summary>
        /// Walks whole periods from startingPoint, adding shiftPercent of a period, and returns the
        /// first position that falls within half that shift of an integer index. It returns
        /// memorySize if nothing matches before the index reaches memorySize. E.g. with 2.2 samples
        /// per period, a shift of 0.22, a tolerance of 0.11 and startingPoint 1, the positions
        /// 2.42, 4.62 and 6.82 miss, and 9.02 hits, so 9 is returned.
        /// </summary>
        private static int getSlewRateCompareInitialPoint(double period, int startingPoint)
        {
            double shiftPercent = 0.1;
            double fivePSLimitShift = 0.25; // this is to get the best accuracy getting 7.5 points per sample when the sampling time is 0.4ns
            if (period < 1E-8) shiftPercent = fivePSLimitShift;
            // narrowPulse overrides the short-period value.
            if (SignalGenerator.narrowPulse == true) shiftPercent = 0.01;
            double adjusted_period = period / SignalGenerator.samplingTime;
            if (adjusted_period > SignalGenerator.memoryLastIndex) adjusted_period = SignalGenerator.memoryLastIndex;
            double shiftValue = shiftPercent * adjusted_period;
            int memorySizeCompareInitial_point = SignalGenerator.memorySize;
            double incrementalResolution = 0.5 * shiftPercent * adjusted_period;
            int startIndex = startingPoint;
            int i = 0;
            while (i < SignalGenerator.memorySize)
            {
                double nextPointDouble = startIndex * adjusted_period + shiftValue;
                i = (int)nextPointDouble;
                if (System.Math.Abs(nextPointDouble - i) < incrementalResolution)
                {
                    memorySizeCompareInitial_point = i;
                    break;
                }
                else if (System.Math.Abs(i + 1 - nextPointDouble) < incrementalResolution)
                {
                    memorySizeCompareInitial_point = i + 1;
                    break;
                }
                startIndex = startIndex + 1;
            }
            return memorySizeCompareInitial_point;
        }
        /// <summary>
        /// Returns true for a rising edge at triggerPoint and false for a falling one; getIndex
        /// compares the result with risingTrig.
        /// </summary>
        private static bool verifyTriggerPoint(double period, byte[] data, int triggerPoint)
        {

            if (TDRtester.tester)
            {
                return verifyTriggerPointForTDRTester(period, data, triggerPoint);
            }
            else
            {
                return verifyTriggerPointForNoneTDR(period, data, triggerPoint);
            }
        }

        /// <summary>
        /// Builds N sample indices around the trigger by equivalent-time sampling. Each index is
        /// found by stepping whole periods forward or backward from a target time until the
        /// position lands within risetime_adjusted of an integer index. hold[0] is the trigger,
        /// hold[1..9] lie 9 to 1 shifts before it, and hold[10..19] lie 0 to 9 shifts after.
        /// Returns true when the later half sums to at least the earlier half.
        /// </summary>
        private static bool verifyTriggerPointForNoneTDR(double period, byte[] data, int triggerPoint)
        {
            int N = 20; // must be divisible by 2 (if not, then it will round to to lower integer)
            int halfN = N / 2;
            int[] hold = new int[N];
            double timePerDiv = 10E-9;
            if (SignalGenerator.narrowPulse == false) timePerDiv = Oscilloscope.timeDiv * 10E-9;
            double dT = timePerDiv / SignalGenerator.numData;

            hold[0] = triggerPoint;
            double adjusted_period = period / SignalGenerator.samplingTime;

            // The tolerance grows with the log of the period and is capped at 0.4 ns; e.g. a 1 ns
            // period gives about 2.35 ps.
            double risetime = 3.8E-12 * (System.Math.Log(450000000.0 * period, 4) * 0.75 + 1) * System.Math.Pow(1.09, 1);
            if (risetime > 4E-10) risetime = 4E-10;
            double risetime_adjusted = risetime / SignalGenerator.samplingTime;

            // Outside narrowPulse, dT cancels and shift is period / 100, so the offsets span 18
            // shifts, 0.18 of a period.
            double shiftPercent = 0.2 * period / dT /N;
            if (SignalGenerator.narrowPulse == true) shiftPercent = 1;
            double shift = shiftPercent * dT; // shift the values for interleaved sampling
            double incrementalResolution = halfN * shift;

            for (int k = 1; k < N; k++)
            {
                int nextPoint = SignalGenerator.memorySize; int exitCounter = 0;
                // The search repeats while the chosen index is past memoryLastIndex, doubling the
                // tolerance each time; the doubled tolerance carries over to later k. The third
                // attempt returns risingTrig whatever it finds, so the edge is then taken as
                // matching.
                while (nextPoint > SignalGenerator.memoryLastIndex)
                {
                    exitCounter++;
                    double iShiftValue = k * shift - incrementalResolution;
                    hold[k] = SignalGenerator.memorySize;
                    double firstPoint = hold[0] + iShiftValue / SignalGenerator.samplingTime;

                    int j = 0; int nextPointInt = 0;
                    while (nextPointInt < SignalGenerator.memorySize)
                    {
                        double nextPointDouble = j * adjusted_period + firstPoint;
                        nextPointInt = (int)nextPointDouble;
                        if (System.Math.Abs(nextPointDouble - nextPointInt) < risetime_adjusted)
                        {
                            hold[k] = nextPointInt;
                            break;
                        }
                        else if (System.Math.Abs((nextPointInt + 1) - nextPointDouble) < risetime_adjusted)
                        {
                            hold[k] = nextPointInt + 1;
                            break;
                        }

                        double previousPointDouble = -j * adjusted_period + firstPoint;
                        int previousPointInt = (int)previousPointDouble;
                        // Backward steps are accepted only at positive indices.
                        if (System.Math.Abs(previousPointDouble - previousPointInt) < risetime_adjusted && previousPointInt > 0)
                        {
                            hold[k] = previousPointInt;
                            break;
                        }
                        else if (System.Math.Abs((previousPointInt + 1) - previousPointDouble) < risetime_adjusted && (previousPointInt + 1) > 0)
                        {
                            hold[k] = previousPointInt + 1;
                            break;
                        }

                        // If no period lines up within memorySize steps, the trigger index itself
                        // is used.
                        if (j > SignalGenerator.memorySize)
                        {
                            hold[k] = hold[0];
                            break;
                        }
                        j++;
                    }
                    nextPoint = hold[k];
                    risetime_adjusted = 2 * risetime_adjusted; // increase the margin of error
                    if (exitCounter > 2)
                    {
                        return Oscilloscope.risingTrig;
                    }
                }
            }

            int sumH = 0;
            for (int j = 0; j < N / 2; j++)
            {
                sumH = data[hold[j]] + sumH;
            }
            int sumL = 0;
            for (int j = N / 2; j < N; j++)
            {
                sumL = data[hold[j]] + sumL;
            }

            // Equal sums count as rising.
            bool returnTest = true;
            if (sumL < sumH) returnTest = false;
            return returnTest;
        }

        /// <summary>
        /// Rising when the sample just before the trigger is below SignalGenerator.trigValue; a
        /// trigger at index 0 throws, and getIndex's catch handles it.
        /// </summary>
        private static bool verifyTriggerPointForTDRTester(double period, byte[] data, int triggerPoint)
        {
            if (data[triggerPoint - 1] < SignalGenerator.trigValue)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
