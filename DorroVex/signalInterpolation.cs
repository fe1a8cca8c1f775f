using System;
using System.Windows;


namespace DorroVex
{
    /// <summary>
    /// Rebuilds display samples from raw capture bytes; keeps the window width, screen shift and
    /// mouse shift fix as static state shared by every call.
    /// </summary>
    class signalInterpolation
    {
        static int shiftForInterPolatedSignal;
        static double halfWidthOfThescreen;

        static int shiftDueToFiltering;
        static int width;
        public static int mouseShiftFix;

        /// <summary>
        ///  sincInterpolate
        /// </summary>
        /// <returns> a = sin(a)/a</returns>
        public static int[] getSincInterpolatedPoints(byte[] data, bool noise, bool fine, int channel, int numberOfAdditionalDataPointsRequired)
        {
            // The result array is numData plus the averaging points plus the extra points asked
            // for, so a later boxcar low-pass has input past the visible edge.
            int memPos = SignalGenerator.triggerMemoryIndex;
            // Kernel half-width in samples. Later checks override earlier ones, so bandwidth limit
            // beats noise, and noise beats fine.
            width = 20;
            if (fine)
                 width = 40;
            if(noise)
                width = 80;
            if (Oscilloscope.bandwidthLimit)
                width = 10;

            int numNewData = SignalGenerator.numData + scopeFilter.numberOfAveragingPoints + numberOfAdditionalDataPointsRequired;   // we are doing some calculation with scopeFilter incase for lowpass filtering

            int[] interpolateData = new int[numNewData];
            // Scales each byte by -2 to flip it upright; the bias is scaled the same way before it
            // is subtracted.
            int voltsPerDivFactor = -2;   // minus because we need to invert the data
            int biasFactor = voltsPerDivFactor * SignalGenerator.bias;

            // Above 200 only decimation is done: every reconstructionDecimationfactor-th byte from
            // the trigger index, clamped to the memory bounds.
            if (Oscilloscope.timeDiv > 200)   // just decimation + 1X decimation
            {
                for (int i = 0; i < numNewData; i++)
                {
                    int r = (int)(i * Oscilloscope.reconstructionDecimationfactor + memPos);

                    // catch the out of limits condition
                    if (r > SignalGenerator.memoryLastIndex)
                        r = SignalGenerator.memoryLastIndex;
                    if (r < 0)
                        r = 0;
                    interpolateData[i] = (int)(voltsPerDivFactor * (data[r]) - biasFactor);
                }
            }

            else       // sinc interpolation + 50X decimation
            {
                // In GTLT mode each channel reads its own trigger index, and the shared index is
                // overwritten with the last one used.
                if (Oscilloscope.trigIndex == (int)Oscilloscope.TriggerType.GTLT)    // hack to use channel sepecific trigger pointer for GTLD 
                {
                    if (channel == 1)
                        memPos = SignalGenerator.triggerMemoryIndex1;
                    else
                        memPos = SignalGenerator.triggerMemoryIndex2;

                    SignalGenerator.triggerMemoryIndex = memPos;
                }
                // Fixed time offset in samples; at 50 MS/s t0 is about 451, and the offset grows
                // in proportion to timeDiv.
                double t0 = 9.0234375e-06 / SignalGenerator.samplingTime;
                int memPosOffset = (int)(-t0 * Oscilloscope.timeDiv / 200);
                memPos += memPosOffset;  /* adding some offset from 0T trigger point. based on voltsEq
                                                        offset = 9.0234375e-06/SignalGenerator.samplingTime = 112.02; for 50MS/s voltsEq and 0.225 us -> y = -m x; 
                                                        hence added 112 for 10 us tiemDiv. Similarly for other tdiv, the shift is obtained and rounded to nearest integer 
                                                        uisng (int) typecasting 
                                                         */
                shiftDueToFiltering = 0;

                // Half the screen in samples: 5 divisions times timeDiv times the rate, with
                // timeDiv taken in nanoseconds.
                halfWidthOfThescreen = 5 * Oscilloscope.timeDiv * SignalGenerator.samplingRate * 1.0e-9;
                shiftForInterPolatedSignal = (int)halfWidthOfThescreen;
                  /*
                    The math calculated above is on screen width. Since we now return SignalGenerator.numData requested by the plotRawData function, shift it back by half afterwards
                    */

                if (Oscilloscope.bandwidthLimit)
                    shiftDueToFiltering = (int)(0.3 * (Oscilloscope.scopeBandwidth - 20) - 20);
                // Moves the read window left by half a screen so the trigger sits at the centre,
                // adjusted for the filter delay.
                memPos = memPos + shiftDueToFiltering - shiftForInterPolatedSignal;  // memPos is shifted towards left for +ve shift due to left usb connector. 



                double sincInterpolateInterval = (Oscilloscope.timeDiv * 1.0e-8) / SignalGenerator.numData;  // to get data at 10.4 pS timeDiv
                // Oversampling factor; for timeDiv of 1 or more the fraction truncates away,
                // giving 6.
                int dtIndexNormalized = (int)(1 / Oscilloscope.timeDiv + 6);   //  we need more interpolated points for large memory length // new formulation

                double startTime=-(SignalGenerator.halfNumData-1);
                /// Ge more data than requested so that if LPF by boxcar is used, there is enough data to process it. Otherwise additional data blocks shows artifacts

                int[] interpolatedData;
                // Asks for dtIndexNormalized times numNewData points; the copy below starts at the
                // middle plus 2*numNewData, so it needs a factor of at least 5 to stay in range.
                interpolatedData = getSincInterpolateData(data, sincInterpolateInterval, dtIndexNormalized * numNewData, memPos);

                /// For scopeFilter
                int startOfInterpolatedData = interpolatedData.Length *1/ 2 +2 * numNewData;
                for (int i = 0; i < numNewData; i++)
                {
                    interpolateData[i] = voltsPerDivFactor * interpolatedData[startOfInterpolatedData] - biasFactor;
                    // Clamps the scaled output from below at -(halfNumData-1).
                    if (interpolateData[i] < startTime)
                        interpolateData[i] = (int)startTime;
                    startOfInterpolatedData++;
                }
            }

            return interpolateData;
        }

        /// <summary>
        /// /// Get sinc interpolated points on screen
        /// </summary>
        /// <returns> y(x) = sin(ax)/ax</returns>
        public static int[] getSincInterpolateData(byte[] data, double dT, int numPoints, int memIndex)
        {
            // Point i is evaluated at time dT*i; each call sums at most 2*width taps.
            int[] signal=new int[numPoints];
            for (int i = 0; i < numPoints; i++)
                signal[i] = (int)sincInterpolate(data, 0, data.Length * SignalGenerator.samplingTime, dT * i, memIndex);
            return signal;
        }

        /// <summary>
        /// sincInterpolate
        /// </summary>
        /// <returns> a = sin(a)/a</returns>
        public static double sincInterpolate(byte[] data, double startT, double endT, double T, int memIndex)
        {
            int length = width;
            // The spacing is the true sample time plus mouseShiftFix picoseconds, so changing
            // mouseShiftFix stretches the time base.
            double deltaT = mouseShiftFix * 1.0e-12  + (endT - startT) / data.Length;
            double result = 0.0;

            int index = (int)((T - startT) / deltaT);
            int start = index - length;
            int end = index + length;

            // Tap indices are clamped to the array, and r is clamped again to the memory bounds,
            // so reads at the edges repeat the end sample.
            if (start < 0)
                start = 0;
            if (end > data.Length)
                end = data.Length;
            for (int i = start; i < end; i++)
            {
                //I am setting the data bytes between 0 to 255
                int r = i + memIndex;
                if (r > SignalGenerator.memoryLastIndex)
                    r = SignalGenerator.memoryLastIndex;
                if (r < 0)
                    r = 0;
                double temp = data[r];
                result += temp * sinc((T - i * deltaT) * (Math.PI / deltaT));
            }

            return result;
        }

        /// <summary>
        /// sinc
        /// </summary>
        /// <returns> a = sin(a)/a</returns>
        public static double sinc(double a)
        {
            double result;
            // The limit of sin(a)/a at zero, which also avoids a divide by zero.
            if (a == 0)
                result = 1;
            else
                result = Math.Sin(a) / a;

            return result;
        }
    }
}
