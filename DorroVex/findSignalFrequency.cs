/*
 * Finds a signal's fundamental frequency and reports, through two static flags, whether several
 * strong peaks or a noisy spectrum were seen. It windows the caller's array in place, runs a
 * forward FFT and overwrites the first half with magnitudes. A peak must exceed 2,000,000, or the
 * call flags noise and returns 1.0. When three near-equal local maxima appear, the lowest of them
 * is taken as the fundamental. The chosen bin is interpolated and scaled by
 * SignalGenerator.samplingRate over the sample count.
 */
using System;

namespace DorroVex
{
    class findSignalFrequency
    {
        public static bool multiplePeaks = false;
        public static bool signalIsNoisy = false;

        public static double getFrequency(double[] signal)
        {
            // The flags are static and shared, so each call clears them first, and they hold only
            // the latest call's result.
            multiplePeaks = false;
            signalIsNoisy = false;

            int numBins = signal.Length;
            int lowestPeakBin = 0; // Index of strongest maximum
            int minbin = 1;
            double peakAmpl;
            double xindex = 0;
            double frequency, k_plus_x;

            double factor = -32.0;
            for (int i = 0; i < numBins; ++i)
            {
                // With t = i/(N−1) this is exp(32·t(1−t)), which is 1 at both ends and rises to
                // e^8 at the middle sample.
                signal[i] *= (double)Math.Exp((double)factor * (((double)(double)i / (double)(numBins - 1)) * ((double)i / (double)(numBins - 1)) - (double)i / (double)(numBins - 1)));
            }

            double[] complexSignal = new double[2 * numBins];

            for (int i = 0; i < (2 * numBins); i += 2)
            {
                complexSignal[i] = signal[i / 2];
                complexSignal[i + 1] = 0.0;
            }
            fourierTransform.FFT(complexSignal, true); // forward is true

            int i1;
            for (int i = 0; i < numBins; i += 2)
            {
                i1 = (i + 1);
                signal[i / 2] = Math.Sqrt(complexSignal[i] * complexSignal[i] + complexSignal[i1] * complexSignal[i1]);
            }

            lowestPeakBin = 0;
            double fundamental = 2000000.0;
            peakAmpl = fundamental;
            for (int i = minbin; i < ((numBins / 2) - minbin); i++)
            {
                if (signal[i] > peakAmpl)
                {
                    peakAmpl = signal[i];
                    lowestPeakBin = i;
                }
            }
            if (peakAmpl <= fundamental)
            {
                signalIsNoisy = true;
                return 1.0;
            }
            double threshold = .30 * peakAmpl;
            double fourbins = 1;
            double count = 1;
            // Counts local maxima within 30% of the global peak, and because count starts at 1,
            // the third such maximum ends the search.
            for (int i = minbin; i < ((numBins / 2) - minbin); i++)
            {
                // The neighbours at i−1 and i+1 stay inside the magnitude half because i runs from
                // 1 to numBins/2−2.
                if (((threshold) > (double)(peakAmpl - signal[i])) && (signal[i] > signal[i - 1]) && (signal[i] > signal[i + 1]))
                {
                    if (count == 1)
                    {
                        fourbins = i;
                    }
                    count = count + 1;
                    if (count > 3) // Stop searching: found a clear maximum
                    {
                        multiplePeaks = true;
                        lowestPeakBin = (int)fourbins;

                        int h = 0; // This counts the number of bins with amplitudes greater than the peak amplitude/50;
                        // If more than numBins/4 bins lie above 2% of the peak, the spectrum is
                        // marked as noisy.
                        double amp = peakAmpl / 50;
                        for (int j = 0; j < (numBins / 2); j++)
                        {
                            if (signal[j] > amp)
                            {
                                h++;
                                if (h > (numBins / 4))
                                {
                                    break;
                                }
                            }
                        }
                        if (h > (numBins / 4))
                        {
                            signalIsNoisy = true;
                        }
                        break;
                    }
                }
            }

            int lowbin = lowestPeakBin - 1;
            if (lowbin < 0)
            {
                lowbin = 0;
            }

            int hibin = lowestPeakBin + 1;
            if (hibin > ((numBins / 2) - 1))
            {
                hibin = ((numBins / 2) - 1);
            }

            // peakAmpl is still the global maximum even when lowestPeakBin has moved to a lower
            // peak, so the interpolation pairs it with that bin's neighbours. A zero product skips
            // the interpolation and leaves xindex at 0.
            if ((peakAmpl * signal[lowbin] * signal[hibin]) != 0)
            {
                xindex = 0.5 * (Math.Log(Math.Abs(signal[hibin] / signal[lowbin]))) / (Math.Log((peakAmpl * peakAmpl) / Math.Abs(signal[hibin] * signal[lowbin])));
            }

            k_plus_x = (double)lowestPeakBin + xindex;
            frequency = SignalGenerator.samplingRate * k_plus_x / (double)numBins;
            if (frequency <= 0) return 1.0;
            return frequency;
        }
    }
}
