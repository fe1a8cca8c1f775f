using System;

namespace DorviVan
{
    class scopeFilter
    {
        public static int numberOfAveragingPoints;

        /// <summary>
        /// Boxcar-averages one channel. Above 45 MHz the averaging is skipped and the trace is
        /// scaled by (41e6 / f)^2, e.g. 82 MHz gives 0.25.
        /// </summary>
        public static int[] applySmoothFilter(int whichChannel)
        {
            int[] data = new int[SignalGenerator.numData];
            double smoothingWindoWidth = Oscilloscope.timeDiv / 51.2;

            /*the formulae is derived based on an estimation and the results are verified by the produced results.
             * the results shows that in typical sampling rates a smoothing width of 18 ns in length is the lower limit 
             * of a timeDiv that the averaging should still be performed. The three 0.5 and 50 is in place to show that 
             * adjusting windwo width in online mode does not need to follow the bandwidth adjustment. only signal frequency affects this.
             * the vertical division is 51.2 and is also hard coded. "2 +" in the formula is to prevent the zero of numberOfAveragingPoints
             * when frequency is low.
             **/
            double aveVertSmoothingWindoWidth = 18 + 0.5 * (50 - Oscilloscope.scopeBandwidth);

            // With timeDiv 512 the window is 10; with bandwidth 50 that gives 18 / 10 = 1 plus 2,
            // so 3 points.
            numberOfAveragingPoints = 2 + (int)(aveVertSmoothingWindoWidth / smoothingWindoWidth);
            if (numberOfAveragingPoints < 1) numberOfAveragingPoints = 1;

            //a dummy expansion is considered to handle buffer shift left
            int newDataNumber = SignalGenerator.numData + numberOfAveragingPoints;
            int[] oriData = new int[newDataNumber];

            if (whichChannel == 1)
            {
                if (SignalGenerator.ch1Frequency < 45e6)
                    oriData = signalInterpolation.getSincInterpolatedPoints(SignalGenerator.data1, SignalGenerator.ch1Noise, !Oscilloscope.ch2On, 1, 0);
                else
                {
                    double compensationFactor = Math.Pow(41e6 / SignalGenerator.ch1Frequency, 2);
                    data = arrangeScopeData.getDataPoints(1, SignalGenerator.data1, SignalGenerator.ch1NarrowPulse,0);
                    for (int i = 0; i < SignalGenerator.numData; i++) data[i] = (int)(data[i] * compensationFactor);
                    return data;
                }

            }
            if (whichChannel == 2)
            {
                if (SignalGenerator.ch2Frequency < 45e6)
                    oriData = signalInterpolation.getSincInterpolatedPoints(SignalGenerator.data2, SignalGenerator.ch2Noise, !Oscilloscope.ch1On, 2, 0);
                else
                {
                    double compensationFactor = Math.Pow(41e6 / SignalGenerator.ch2Frequency, 2);
                    data = arrangeScopeData.getDataPoints(2, SignalGenerator.data2, SignalGenerator.ch2NarrowPulse,0);
                    for (int i = 0; i < SignalGenerator.numData; i++) data[i] = (int)(data[i] * compensationFactor);
                    return data;
                }
            }

            int dcOffset = 0;
            if (Oscilloscope.timeDiv < 500) dcOffset = 5;
            data[0] = 0;
            double tmp = 0;
            // Running sum: each step drops the oldest sample and adds the newest, so data[k] is
            // the mean of oriData[k .. k + N - 1].
            for (int i = 0; i < numberOfAveragingPoints; i++)
                tmp = tmp + oriData[i];

            data[0] = (int)(tmp * 1.0 / numberOfAveragingPoints);
            
            //avg filter (boxcar)
            for (int i = numberOfAveragingPoints + 1; i < newDataNumber; i++)
            {                      
                tmp = tmp - oriData[i - numberOfAveragingPoints - 1] + oriData[i - 1];
                data[i - numberOfAveragingPoints] = (int)(tmp * 1.0 / numberOfAveragingPoints) + dcOffset;
            }

            // The static count is zeroed on return, so it holds the window size only while this
            // method runs.
            numberOfAveragingPoints = 0;
            return data;
        }
    }
}
