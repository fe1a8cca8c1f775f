using System;

namespace DorviVan
{
    /// <summary>
    /// width and shiftDueToFiltering are static state set by getSincInterpolatedPoints and read by
    /// sincInterpolate, so every call shares them.
    /// </summary>
    class interpolation
    {

        static int shiftDueToFiltering = 0;
        static int width;

        // for test
        public static int shiftFix = 0;
        public static int mouseShiftFix = 0;

        // process all of the above points, including filtering

        public static int[] getSincInterpolatedPoints(byte[] data, bool invert, bool noise, bool fine, int channel)
        {
            // Trigger mode 3 selects the per-channel trigger memory index before any data is read.
            if (Oscilloscope.trigIndex == 3)
            {
                if (channel == 1)
                {
                    SignalGenerator.triggerMemoryIndex = SignalGenerator.triggerMemoryIndex1;
                }
                else if (channel == 2)
                {
                    SignalGenerator.triggerMemoryIndex = SignalGenerator.triggerMemoryIndex2;
                }
            }
            
            // The later assignments override the earlier ones, so bandwidthLimit wins (10), then
            // noise (80), then fine (40).
            width = 20;
            if (fine) width = 40;          // when you zoom in you need to diplay more points and we have to reduce the noise
            if (noise) width = 80;
            if (Oscilloscope.bandwidthLimit) width = 10;    // for slower speeds in particular 5ns we don't have to have hi resolution

            int numPointsNeeded = SignalGenerator.numData + (scopeFilter.numberOfAveragingPoints);

            int[] adjustedArray = new int[numPointsNeeded];

            // Each output is inverter * (sample - bias). Non-inverted output uses -2: a sample of
            // 138 with bias 128 gives -276 + 256 = -20.
            int inverter = 2;

            if (!invert)   // if we are not displaying inverted signal
                inverter *= -1;

            int adjust = inverter * SignalGenerator.bias;

            // Slow time bases keep the minimum and maximum of each decimation block in time order,
            // two slots per block after the trigger sample in slot 0.
            if (Oscilloscope.timeDivIndex > 10)
            { // above 1000ns division

                // keep all extrema within decimation region
                int[] extremumArray = new int[numPointsNeeded];
                adjustedArray[0] = inverter * data[SignalGenerator.triggerMemoryIndex] - adjust;
                for (int i = 1; i < 1 + numPointsNeeded / 2; i++)
                {
                    int index1 = (int)(i * Oscilloscope.reconstructionDecimationfactor + SignalGenerator.triggerMemoryIndex);
                    // Clamping near the end of memory makes the last blocks repeat the same
                    // samples.
                    if (index1 > SignalGenerator.memoryLastIndex)
                        index1 = SignalGenerator.memoryLastIndex;

                    int start = (int)(index1 - Oscilloscope.reconstructionDecimationfactor);

                    // Ties take the latest index. A block with every sample above halfNumData
                    // keeps minIndex at start.
                    int max = 0;
                    int min = SignalGenerator.halfNumData;
                    int maxIndex = start;
                    int minIndex = start;
                    for (int j = start; j < index1; j++)
                    {
                        if (j > SignalGenerator.memoryLastIndex)
                            break;

                        if (data[j] >= max)
                        {
                            max = data[j];
                            maxIndex = j;
                        }

                        if (data[j] <= min)
                        {
                            min = data[j];
                            minIndex = j;
                        }
                    }
                    if (minIndex <= maxIndex)
                    {
                        extremumArray[2 * i - 1] = minIndex;

                        if (i != SignalGenerator.halfNumData)
                            extremumArray[2 * i] = maxIndex;
                    }
                    else
                    {
                        extremumArray[2 * i - 1] = maxIndex;

                        if (i != SignalGenerator.halfNumData)
                            extremumArray[2 * i] = minIndex;
                    }
                }
                for (int i = 1; i < numPointsNeeded; ++i)
                {
                    adjustedArray[i] = inverter * data[extremumArray[i]] - adjust;
                }
            }
            else
            {

                // Reset on every call so the shift applies only while bandwidthLimit is on.
                // Example: a scopeBandwidth of 100 gives 0.3 * 80 - 20 = 4.
                shiftDueToFiltering = 0;

                if (Oscilloscope.bandwidthLimit)  // for slower speeds in particular 5ns we don't have to have hi resolution
                    shiftDueToFiltering = (int)(0.3 * (Oscilloscope.scopeBandwidth - 20) - 20);

                double T = (Oscilloscope.timeDiv * 10e-9) / SignalGenerator.numData;

                // minZoom is at least 6, so the copy window (half the length plus 2N up to half
                // plus 3N) fits. With 6, it is 5N..6N of a 6N buffer.
                int minZoom = (int)(1 / Oscilloscope.timeDiv + 6);

                // Clamps the floor of the output.
                int thresholdValue = -(SignalGenerator.halfNumData - 1);

                int[] interpolateData = getSincInterpolateData(data, T, minZoom * numPointsNeeded);    // sinc interpolation here.

                //copy from where we want it into the screen

                for (int i = (interpolateData.Length / 2 + 2 * numPointsNeeded), j = 0;
                     i < (interpolateData.Length / 2 + 3 * numPointsNeeded);
                     i++, j++)
                {
                    adjustedArray[j] = inverter * interpolateData[i] - adjust;
                    
                    if (adjustedArray[j] < thresholdValue)
                    {
                        adjustedArray[j] = thresholdValue;
                    }
                }
            }
            return adjustedArray;
        }

        public static int[] getSincInterpolateData(byte[] data, double dT, int numPoints)
        {
            int[] interpolatedData = new int[numPoints];    //reconstrunct the signal using sinc equation

            for (int i = 0; i < numPoints; ++i)
            {
                // With endT equal to data.Length * samplingTime, the sample spacing in
                // sincInterpolate is samplingTime plus the picosecond shifts.
                interpolatedData[i] = (int)sincInterpolate(data, 0, data.Length * SignalGenerator.samplingTime, dT * i);
            }
            return interpolatedData;
        }

        // returns a one pt interpolation
        public static double sincInterpolate(byte[] data, double startT, double endT, double T)
        {
            int width = interpolation.width;
            // shiftFix and mouseShiftFix are in picoseconds and stretch the sample spacing.
            double samplingTime = (shiftFix + mouseShiftFix) * 1e-12 + (endT - startT) / data.Length;    //Number of ADC counts per record divided by current memory setting       //shiftFix needed here
            double value = 0;
            int index = (int)((T - startT) / samplingTime);   //find the array we want from the data set passed in

            // Sums width samples on each side of T, clamped to the array.
            int bottom = index - width;
            int top = index + width;

            if (bottom < 0)  // add flat edges to array if needed
                bottom = 0;

            if (top > data.Length)
                top = data.Length;

            for (int i = bottom; i < top; ++i)
            {
                int indexNow = i + SignalGenerator.triggerMemoryIndex + shiftDueToFiltering - Oscilloscope.shiftForInterPolatedSignal;      //Shift left or right

                // Shifted indices are clamped, so samples near the memory edges repeat.
                if (indexNow > SignalGenerator.memoryLastIndex)
                    indexNow = SignalGenerator.memoryLastIndex;
                if (indexNow < 0)
                    indexNow = 0;

                double currentData = (double)data[indexNow];

                value += currentData * sinc((T - i * samplingTime) * (Math.PI / samplingTime));    //Sinc weight effect using the array we found from the data set.
                                                                                                  //Each smaple is sinc weighted based on each sample's locatin
            }
            return value;
        }

        public static double sinc(double a)           // aka x
        {
            // This returns the limit at 0, which avoids dividing by zero.
            if (a == 0) return 1;
            return (Math.Sin(a))/a;         //Sine Cardinal   
        }

    }
}
