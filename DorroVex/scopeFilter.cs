/*
 * Builds one channel's displayed trace from the shared SignalGenerator and Oscilloscope state.
 * Below 45 MHz, the channel's samples are sinc-interpolated with noise and then smoothed by a
 * moving average. The average's length grows with scope bandwidth below 50 and shrinks as timeDiv
 * grows. At 45 MHz and above, points from arrangeScopeData are scaled by the square of 41 MHz over
 * the frequency and returned without averaging.
 */
using System;

namespace DorroVex
{
    class scopeFilter
    {
        /// <summary>
        /// Holds the averaging length while applySmoothFilter runs. The averaging path resets it to
        /// 0 before returning, but the high-frequency path returns with the computed value still
        /// set.
        /// </summary>
        public static int numberOfAveragingPoints = 0;
        public static int[] applySmoothFilter(int whichChannel)
        {
            int[] data = new int[SignalGenerator.numData];
            // Example: timeDiv 512 and scopeBandwidth 50 give cycle 10, window 18 and 2 + 1 = 3
            // points. A bandwidth above 86 makes the window negative, and the clamp below can then
            // hold the count at 1.
            double cycle = Oscilloscope.timeDiv / 51.2;
            double smoothingWindow = 18 + 0.5*(50- Oscilloscope.scopeBandwidth);
            numberOfAveragingPoints = 2 + (int)(smoothingWindow / cycle);
            if (numberOfAveragingPoints < 1)
            {
                numberOfAveragingPoints = 1;
            }
            int N1 = SignalGenerator.numData + numberOfAveragingPoints;
            int[] data1 = new int[N1];
            if (whichChannel == 1)
            {
                if (SignalGenerator.ch1Frequency < 45e6)
                {
                    data1 = signalInterpolation.getSincInterpolatedPoints(SignalGenerator.data1, SignalGenerator.ch1Noise, !Oscilloscope.ch2On, 1, 0);
                }
                else
                { 
                    // At 82 MHz the factor is (41 / 82) squared = 0.25.
                    double f = Math.Pow(41e6 / (double)SignalGenerator.ch1Frequency, 2);
                    data = arrangeScopeData.getDataPoints(1, SignalGenerator.data1, SignalGenerator.ch1NarrowPulse, 0);
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        data[i] = (int)(data[i] * f);
                    }
                    return data;
                }
            }
            if (whichChannel == 2)
            {
                if (SignalGenerator.ch2Frequency < 45e6)
                {
                    data1 = signalInterpolation.getSincInterpolatedPoints(SignalGenerator.data2, SignalGenerator.ch2Noise, !Oscilloscope.ch1On, 2, 0);
                }
                else
                {
                    double f = Math.Pow(41e6 / (double)SignalGenerator.ch2Frequency, 2);
                    data = arrangeScopeData.getDataPoints(2, SignalGenerator.data2, SignalGenerator.ch2NarrowPulse, 0);
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        data[i] = (int)(data[i] * f);
                    }
                    return data;
                }
            }
            // When timeDiv is below 500, 5 is added to every averaged output except data[0].
            int smallOffsetCorrection = 0;
            if (Oscilloscope.timeDiv < 500)
            {
                smallOffsetCorrection = 5;
            }
            data[0] = 0;
            double sum = 0;
            // data[k] is the mean of data1[k] through data1[k + numberOfAveragingPoints - 1]. The
            // running sum drops one sample and adds the next on each step, so data1 must hold at
            // least N1 - 1 points. A whichChannel other than 1 or 2 averages the zero-filled
            // data1.
            for (int i = 0; i < numberOfAveragingPoints; i++)
            {
                sum += data1[i];
            }
            data[0] = (int)(sum * 1.0 / numberOfAveragingPoints);
            for (int n = numberOfAveragingPoints + 1; n < N1; n++)
            {
                sum = sum - data1[n - numberOfAveragingPoints - 1] + data1[n - 1];
                
                data[n - numberOfAveragingPoints] = (int)(sum * 1.0 / numberOfAveragingPoints) + smallOffsetCorrection;
            }
            numberOfAveragingPoints = 0;
            return data;
        }
    }
}
