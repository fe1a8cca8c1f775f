/*
 * Estimates a signal's dominant frequency from its spectrum. The caller's array is overwritten:
 * first it is tapered by a Gaussian that decays from sample 0, then, after a forward FFT by
 * fourierTransform, its first half is filled with bin magnitudes. The strongest bin is refined by
 * interpolation and scaled by SignalGenerator.samplingRate over the sample count.
 */
using System;

namespace DorroVex
{
    class findHarmonicFrequency
    {
        public static double getHarmonicFrequency(double[] signal)
        {
            int numBins = signal.Length;
            int index;

            double period = 1.0 / numBins;
            double k_plus_x, frequency;
            double xindex = 0;
            double peak;
            double excludingFactor;

            for (int i = 0; i < numBins; ++i)
                signal[i] *= Math.Exp(-32.0 * Math.Pow((i * period), 2.0));

            double[] complexSignal = new double[2 * numBins];

            for (int i = 0; i < (2 * numBins); i += 2)
            {
                complexSignal[i] = signal[i / 2];
                complexSignal[i + 1] = 0.0;
            }
            fourierTransform.FFT(complexSignal, true); // forward is true

            // Because the loop steps by 2 up to numBins, only bins 0 to numBins/2−1 get
            // magnitudes.
            for (int i = 0; i < numBins; i += 2)
                signal[i / 2] = Math.Sqrt(complexSignal[i] * complexSignal[i] + complexSignal[i + 1] * complexSignal[i + 1]);

            excludingFactor = 7;
            index = 1;
            peak = signal[index];

            for (int i = 1; i < numBins / 2; i++)
            {
                if (signal[i] > peak)
                {
                    peak = signal[i];
                    index = i;
                }
            }


            double maxamp = Math.Pow(10.0, 21.0);
            // Any bin above 1e21 replaces the peak, and since maxamp stays fixed, the last such
            // bin wins.
            for (int i = (int)excludingFactor; i < ((numBins / 2) - excludingFactor); i++)
            {
                if (signal[i] > maxamp)
                {
                    peak = signal[i];
                    index = i;
                }
            }


            if ((peak * signal[index - 1] * signal[index + 1]) != 0)
            {
                // This is a Gaussian interpolation offset: neighbours 1 and e around a peak of e
                // give 0.5·ln(e)/ln(e) = 0.5, half a bin toward the higher side.
                xindex = 0.5 * (Math.Log(Math.Abs(signal[index + 1] / signal[index - 1]))) / (Math.Log((peak * peak) / Math.Abs(signal[index + 1] * signal[index - 1])));
            }

            k_plus_x = (double)index + xindex;
            // For example, a rate of 8000, 1024 samples and k+x of 12.5 give about 97.7 Hz.
            frequency = SignalGenerator.samplingRate * k_plus_x / (double)numBins;
            if (frequency <= 0) return 1.0;
            if (frequency > 0.99 * SignalGenerator.Nyquist) return 1.0;
            return frequency;
        }
    }
}
