using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;





namespace DorroVex
{
    /// <summary>
    /// getSincInterpolatedPoints sets width and shiftDueToFiltering, and sincInterpolate reads
    /// them, so it must run first.
    /// </summary>
    class interpolation
    {
        static int shiftDueToFiltering = 0;
        static int width;
        public static int shiftFix = 0;
        public static int mouseShiftFix = 0;

        public static int[] getSincInterpolatedPoints(byte[] data, bool invert, bool noise, bool fine, int channel)
        {
            if (Oscilloscope.trigIndex == 3 && channel == 1) SignalGenerator.triggerMemoryIndex = SignalGenerator.triggerMemoryIndex1;
            else if (Oscilloscope.trigIndex == 3 && channel == 2) SignalGenerator.triggerMemoryIndex = SignalGenerator.triggerMemoryIndex2;

            // Half-width of the sinc window in samples. Later checks win, so bandwidthLimit always
            // gives 10.
            width = 20; // for memory.
            if (fine == true) { width = 40; }
            if (noise == true) { width = 80; }
            if (Oscilloscope.bandwidthLimit == true) { width = 10; }

            int dataSize = SignalGenerator.numData + scopeFilter.numberOfAveragingPoints;
            int[] increasedData = new int[dataSize];
            // Samples are scaled by 2, negated unless inverted, and the bias is scaled the same
            // way.
            int sign = 2;
            if (invert == false) sign = -1 * sign;
            int shiftVertically = sign * SignalGenerator.bias;

            // Each block of decimation-factor samples after the trigger gives its min and max in
            // time order, filling slots 2i-1 and 2i.
            if (Oscilloscope.timeDivIndex > 10)  // for above 20ns/Div. (the +1 in index X=0 is a trigger hold off point placeholder)
            {
                int[] newIndex = new int[dataSize];
                increasedData[0] = sign * data[SignalGenerator.triggerMemoryIndex] - shiftVertically;      // skip the first point to make odd pattern that can be easily matched

                for (int i = 1; i < 1 + dataSize / 2; i++)
                {
                    int startPoint = (int)(i * Oscilloscope.reconstructionDecimationfactor + SignalGenerator.triggerMemoryIndex);
                    if (startPoint > SignalGenerator.memoryLastIndex) startPoint = SignalGenerator.memoryLastIndex;
                    int startPointToEdge = (int)(startPoint - Oscilloscope.reconstructionDecimationfactor);
                    // If the block holds no samples, the min and max indices stay at the block
                    // start.
                    int edgeMaxIndex = startPointToEdge; int edgeMinIndex = startPointToEdge; int edgeMax = 0; int edgeMin = byte.MaxValue;
                    for (int j = startPointToEdge; j < startPoint; j++)
                    {
                        if (j > SignalGenerator.memoryLastIndex) break;
                        if (data[j] >= edgeMax) { edgeMax = data[j]; edgeMaxIndex = j; }
                        if (data[j] <= edgeMin) { edgeMin = data[j]; edgeMinIndex = j; }
                    }
                    if (edgeMinIndex <= edgeMaxIndex)
                    {
                        newIndex[2 * i - 1] = edgeMinIndex;
                        // Skipping slot 2i when i reaches halfNumData keeps the index inside
                        // newIndex.
                        if (i != SignalGenerator.halfNumData) newIndex[2 * i] = edgeMaxIndex;
                    }
                    else
                    {
                        newIndex[2 * i - 1] = edgeMaxIndex;
                        if (i != SignalGenerator.halfNumData) newIndex[2 * i] = edgeMinIndex;
                    }
                }

                for (int i = 1; i < dataSize; i++) increasedData[i] = sign * data[newIndex[i]] - shiftVertically;
            }

            else
            {
                shiftDueToFiltering = 0;
                if (Oscilloscope.bandwidthLimit == true)
                {
                    // A scopeBandwidth of 200 gives a 34-sample shift.
                    shiftDueToFiltering =
                      (int)(0.3 * (Oscilloscope.scopeBandwidth - 20) - 20);
                }
                double dT = Oscilloscope.timeDiv * 10E-9 / SignalGenerator.numData;
                int numPointsPerDiv = (int)((1 / Oscilloscope.timeDiv) + 6);
                // this sets the limit for decimation (scatter plot) so user can set MV below 0 (limit: -255) and this will not go lower
                int decimationLimit = -(SignalGenerator.halfNumData - 1);
                // Only dataSize points starting at half the length plus 2 × dataSize are copied
                // out; the rest are discarded.
                int[] dataPoints = getSincInterpolateData(data, dT, numPointsPerDiv * dataSize);
                int dataIndex = dataPoints.Length / 2 + 2 * dataSize; //2nd * maintains pre-trigger view; * 2 for screen segment X div size (**for 5ns/DIV X div size is 10)
                int i_data = 0;
                while (dataIndex < dataPoints.Length / 2 + 3 * dataSize)
                {
                    increasedData[i_data] = sign * dataPoints[dataIndex] - shiftVertically;
                    // Clamps the output so an offset below zero cannot push points under
                    // decimationLimit.
                    if (increasedData[i_data] < decimationLimit) increasedData[i_data] = decimationLimit;
                    dataIndex++; i_data++;
                }
            }

            return increasedData;
        }



        public static int[] getSincInterpolateData(byte[] data, double dT, int numPoints)
        {
            int[] dataPoints = new int[numPoints];
            for (int i = 0; i < numPoints; i++)
            {
                dataPoints[i] = (int)sincInterpolate(data, 0, data.Length * SignalGenerator.samplingTime, dT * i);
            }
            return dataPoints;
        }


        /// <summary>
        /// Sums trigger-aligned samples weighted by sinc over ±width samples around time T.
        /// </summary>
        public static double sincInterpolate(byte[] data, double startT, double endT, double T)
        {
            // this calculates a the sinc interpolation at point T given the sampled data.  It requires the starting and ending 
            // time of the window that was sampled and encompasses time T.  
            // based on: http://www.codeproject.com/Articles/163120/De-jitter-and-Oversampling

            int width_local = width;
            // The sample step plus a picosecond offset from shiftFix and mouseShiftFix.
            double dt = (shiftFix + mouseShiftFix) * 1E-12 + (endT - startT) / (data.Length);
            double sum = 0;
            int centerIndex = (int)((T - startT) / dt);

            int start = centerIndex - width_local;
            int end = centerIndex + width_local;
            if (start < 0) start = 0;
            if (end > data.Length) end = data.Length;

            for (int k = start; k < end; k++)
            {
                // k = 0 maps to the trigger sample; clamping repeats the edge samples.
                int kk = k + SignalGenerator.triggerMemoryIndex + shiftDueToFiltering; // to stop triggering delay
                if (kk > SignalGenerator.memoryLastIndex) kk = SignalGenerator.memoryLastIndex;
                if (kk < 0) kk = 0;
                double temp = data[kk];
                sum += temp * sinc((T - k * dt) * (Math.PI / dt));
            }
            return sum;
        }

        public static double sinc(double a)
        {
            // returns the sinc function value -- see http://en.wikipedia.org/wiki/Sinc_function
            if (a == 0) return 1;
            return Math.Sin(a) / a;
        }
    }
}
