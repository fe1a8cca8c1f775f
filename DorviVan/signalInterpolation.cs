/*
 * Builds one channel's display samples from a raw byte capture memory, starting at a memory index
 * chosen by the trigger mode and time base. For slow time bases it takes samples straight from
 * memory by decimation. Otherwise it reconstructs the waveform with windowed sinc interpolation:
 * getSincInterpolateData evaluates sincInterpolate at evenly spaced times. The static width and
 * shiftDueToFiltering are set in getSincInterpolatedPoints and read by sincInterpolate, so that
 * call must run first for the current settings. Every output sample is inverted, doubled and
 * re-centred on the bias.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorviVan
{
    class signalInterpolation
    {

        static int shiftDueToFiltering = 0;
        static int width;
        public static int shiftFix=0;
        public static int mouseShiftFix = 0;
        public static int[] getSincInterpolatedPoints(byte[] data, bool noise,bool fine,int channel,int numberOfAdditionalDataPointsRequired)
        { // SINC interpolation 
            int MemIndex = SignalGenerator.triggerMemoryIndex;


            // With trigIndex 0, time-base indices 3 to 10 each pick a fixed start index; any other
            // index keeps the shared trigger index.
            if (Oscilloscope.trigIndex == 0)
            { 
                if (Oscilloscope.timeDivIndex == 10)
                    MemIndex = 64520;
                if (Oscilloscope.timeDivIndex == 9)
                    MemIndex = 65034;
                if (Oscilloscope.timeDivIndex == 8)
                    MemIndex = 65291;
                if (Oscilloscope.timeDivIndex == 7)
                    MemIndex = 65445;
                if (Oscilloscope.timeDivIndex == 6)
                    MemIndex = 65496;
                if (Oscilloscope.timeDivIndex == 5)
                    MemIndex = 65521;
                if (Oscilloscope.timeDivIndex == 4)
                    MemIndex = 65532;
                if (Oscilloscope.timeDivIndex == 3)
                    MemIndex = 65542;
            }
            // With trigIndex 3, the channel's own trigger index is used and written back to the
            // shared field, so later readers of that field see it.
            if (Oscilloscope.trigIndex == 3)
            {
                if (channel == 1)
                    MemIndex = SignalGenerator.triggerMemoryIndex1;
                else
                    MemIndex = SignalGenerator.triggerMemoryIndex2;
                SignalGenerator.triggerMemoryIndex = MemIndex;
            }
            
            // width is how many samples on each side feed one interpolated point: 20, or 40 if
            // fine, or 80 if noise (noise wins over fine), and 10 whenever the bandwidth limit is
            // on, overriding all.
            width = 20;
            if (fine)
                width = 40;
            if (noise)
                width = 80 ;

            if (Oscilloscope.bandwidthLimit)
                width=10;

            int actualNumData = SignalGenerator.numData+scopeFilter.numberOfAveragingPoints+ numberOfAdditionalDataPointsRequired;

            int[] interpolData = new int[actualNumData];
            int gainMultiply = -2;
            // A raw byte b becomes -2*b + 2*bias, that is -2*(b - bias); with bias 128, b = 130
            // gives -4.
            int offset = gainMultiply * SignalGenerator.bias;
            if (Oscilloscope.timeDiv >= 500)
            {
                for (int i = 0; i < actualNumData; i++)
                {
                    // Output i reads memory i decimation steps past the start index, clamped to
                    // [0, memoryLastIndex].
                    int j = (int)(i * Oscilloscope.reconstructionDecimationfactor + MemIndex);
                    if (j > SignalGenerator.memoryLastIndex) j = SignalGenerator.memoryLastIndex;
                    if (j < 0) j = 0;
                    interpolData[i] = gainMultiply*data[j] - offset;
                }
            }
            else
            {
                shiftDueToFiltering = 0;
                if (Oscilloscope.bandwidthLimit)
                {
                    // Stored in the static field so that sincInterpolate adds it to every memory
                    // index; scopeBandwidth 100 gives 0.3*80 - 20 = 4.
                    shiftDueToFiltering = (int)(0.3 * (Oscilloscope.scopeBandwidth - 20) - 20);
                }

                double dt = Oscilloscope.timeDiv * 0.00000001 / SignalGenerator.numData;
                int upsamplingFactor = (int)((1 / Oscilloscope.timeDiv) + 6);
                int min = -(SignalGenerator.halfNumData-1);
               
                int[] newData = getSincInterpolateData(data, dt, upsamplingFactor * actualNumData, MemIndex );

                // Copying starts 2*actualNumData past the buffer's middle; with an upsampling
                // factor of 6 and N outputs, the buffer holds 6N points and reading runs from 5N
                // to 6N-1, its last element.
                int initialIndex = newData.Length / 2 + 2 * actualNumData;
                for (int i = 0; i < actualNumData; i++)
                {
                    interpolData[i] = gainMultiply * newData[initialIndex] - offset;

                    // Only the lower bound is clamped; large values pass through.
                    if (interpolData[i] < min)
                        interpolData[i] = min;
                    initialIndex = initialIndex + 1;
                }

            }
            return interpolData;
        }
        /// <summary>
        /// Evaluates sincInterpolate at times dT*n for n from 0 to numPoints-1 over the interval 0
        /// to data.Length*samplingTime, truncating each result to int.
        /// </summary>
        public static int[] getSincInterpolateData(byte[] data, double dT, int numPoints, int memIndex )
        {
            int[] h = new int[(int)numPoints];
            for (int n = 0; n < numPoints; n++)
            {
                h[n]=(int)sincInterpolate(data, 0 ,data.Length*SignalGenerator.samplingTime, dT * n,memIndex);              
            }
            return h;
        
        
              
        }


        /// <summary>
        /// Sums samples weighted by sinc((T - n*dt)*π/dt), using only the width samples on each
        /// side of sample index tnn, limited to [0, data.Length).
        /// </summary>
        public static double sincInterpolate(byte[] data,double startT,double endT,double T, int memIndex)
        {

            int width = signalInterpolation.width;


            // Sample spacing is the interval divided by the sample count, nudged by shiftFix and
            // mouseShiftFix in units of 1e-12.
            double dt = (shiftFix+mouseShiftFix)*0.000000000001+(endT-startT)/ (data.Length);

                double d = 0;


            int tnn = (int)((T - startT) / dt);

            int n1 = tnn - width;
            int n2 = tnn + width;

            if (n1 < 0) n1 = 0;
            if (n2 > data.Length ) n2 = data.Length;

            for (int n = n1; n < n2; n++)
                {

                // The sample position is offset by the start index and the filter shift, minus
                // shiftForInterPolatedSignal, then clamped into memory.
                int tn = n+memIndex+shiftDueToFiltering-Oscilloscope.shiftForInterPolatedSignal;
                if (tn > SignalGenerator.memoryLastIndex) tn = SignalGenerator.memoryLastIndex;
                if (tn < 0) tn=0;

                double di = data[ tn];
                    d += (di * sinc(   (T - n * dt)* (Math.PI/dt)   ));
                }
 
            return d;       
        }



        
        public static double sinc(double a)
        {
            // Returns the limit 1 at zero, which avoids 0/0.
            if (a == 0)
                return 1;
            return Math.Sin(a) / a;

        }





    }
}
