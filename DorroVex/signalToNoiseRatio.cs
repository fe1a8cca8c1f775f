using System;

namespace DorroVex
{
    /// <summary>
    /// SNR from a spectrum; only the first half of the array is searched.
    /// </summary>
    class signalToNoiseRatio
    {
        public static int delta=10;
        public static double peakAmplitude;
        public static int peakIndex;
        /// <summary>
        ///  <param name="delta">delta+1 is excluded from 2*delta data</param> 
        /// </summary>
        public static double getSNR(double[] signal, double startFreq, double stopFreq)
        {
            // Half-width of the peak band scales with length, e.g. 4096 bins gives 16. Arrays
            // shorter than 256 give 0.
            delta = signal.Length / 256;

            double accumulatedSignalPower = 0.0;
            double accumulatedNoisePower = 0.0;
            double signalToNoiseRatio = 0.0;

            /// //get the max power. Skip the first 10 elements
            double maxPower = signal[1];
            int indexPeak = 1;
            peakAmplitude = 0;
            for (int i = 10; i < signal.Length / 2; i++)
            {
                if (signal[i] > maxPower)
                {
                    maxPower = signal[i];
                    indexPeak = i;
                }
            }

            peakIndex = indexPeak;
            peakAmplitude = maxPower;


            // calculate signalPower
            int start = indexPeak - delta;
            if (start < 0)
                start = 0;

            int end = indexPeak + delta;
            // When clamped, end becomes length/2-2, one below the bound that was tested.
            if (end > signal.Length / 2 - 1)
                end = signal.Length / 2 - 2;

            for (int i = start; i < end + 1; i++)
                accumulatedSignalPower += signal[i] * signal[i] / (2 * delta + 1) * (2 * delta + 1);

            /// Now calculate noise power for distortions 3 and5 under an assumption that the first few points are not included
            /// Also convert the frequency range into index range to find and skip the peak
            int length = signal.Length / 2;
            // Converts frequency to a bin index over half the array; p1 and p2 are then kept at
            // least 10 bins from either end.
            int p1 = (int)(startFreq * length / SignalGenerator.Nyquist);
            int p2 = (int)(stopFreq * length / SignalGenerator.Nyquist);

            if (p1 < 10)
                p1 = 10;
            if (p2 > length - 10)
                p2 = length - 10;

            // Noise skips the peak band; the bin at indexPeak+delta is counted as noise as well as
            // signal.
            for (int i = p1; i < indexPeak - delta; i++)
                accumulatedNoisePower += signal[i] * signal[i] / signal.Length * signal.Length / 4.0;

            for (int i = indexPeak + delta; i < p2; i++)         // include delta + 1
                accumulatedNoisePower += signal[i] * signal[i] / signal.Length * signal.Length / 4.0;


            // An empty noise range gives a zero denominator, so the ratio becomes infinity or NaN.
            signalToNoiseRatio = 10 * Math.Log10(accumulatedSignalPower / accumulatedNoisePower);

            return signalToNoiseRatio;
        }
    }
}
