/*
 * Estimates the frequency of a captured byte waveform with one of three strategies:
 * trigger-crossing timing when either channel is the reference, a snap to a theoretical harmonic
 * in TDR mode, and otherwise a chain of windowed FFT peak estimates. The general path takes a
 * coarse peak from a short FFT, re-runs it on decimated samples for low frequencies, then averages
 * the closest pair of up to ten de-aliased fine estimates. Spectra with many peaks go to
 * findFrequency instead, which tests candidates against the raw samples with checkForFrequency and
 * reconciles them with a 14-entry history. All state is static: N must be set before getFFTPoints
 * runs, getRoughFrequency sets the peak and noise flags that getRawFrequency reads next, and noise
 * limits come from getNoiseLimitAndNoiseFactor.
 */
using System;

namespace DorroVex
{
    /// <summary>
    /// All members are static and share the fields below, so flags, limits and history left by one
    /// call carry into the next.
    /// </summary>
    class measureFrequency
    {
        /// <summary>
        /// Spectral magnitude floor, 200000 times noisefactor, set by getRoughFrequency and reused
        /// by findFrequency as the starting maximum of its single-peak branch.
        /// </summary>
        private static double noiseThreshold;
        /// <summary>
        /// Callers assign this (1024, 4096, 65536 or 131072) before each getFFTPoints call; data
        /// must then hold more than (N - 1) times the decimation factor bytes.
        /// </summary>
        private static int N;      // for FFT 

        /// <summary>
        /// Returns 1 as the no-frequency value on noisy or unresolved input; the flags narrowPulse,
        /// signalIsNoisy, multiplePeaks and SignalGenerator.noise and
        /// canNotFindFrequencyByThisMethod report how the result was reached.
        /// </summary>
        public static double getRawFrequency(byte[] data)
        {
            // Reference-channel mode skips every spectral stage and uses trigger-crossing spacing.
            if (Scope.ch1IsTheRefrenceChannel || Scope.ch2IsTheRefrenceChannel)
            {
                return getTimingbasedFrequecy(data);
            }

            double[] fftPoints;
            double roughFrequency;

            int decimationFactor;

            if (Menu.TDR)
            {
                // One long FFT of undecimated samples gives a rough value, which is then snapped
                // to a harmonic of the generator's repetition frequency; this path reuses whatever
                // noise limits the previous call left.
                SignalGenerator.ch2Noise = false;
                N = 131072;
                fftPoints = getFFTPoints(data, 1);

                roughFrequency = getRoughFrequency(fftPoints, data);
                // When TDRWindow.recylePointClockPolarity is set, the divisor grows by one sample.
                double n = ArbitraryGenerator.hardwareMemorySize;

                if (TDRWindow.recylePointClockPolarity)
                {
                    n = n + 1;
                }
                double teoFrequency = TDRWindow.TDRArbSamplingFrequency / n;
                // Divides by the nearest whole harmonic: with teoFrequency 1000 and roughFrequency
                // 3000.2, harmonic is 3 and frequency 1000.067. A rough value below half of
                // teoFrequency rounds to harmonic 0, the double division gives infinity, and the
                // check below then falls back to teoFrequency.
                int harmonic = (int)Math.Round(((roughFrequency / teoFrequency)));
                double frequency = roughFrequency / harmonic;

                // The measured value is kept only within 1e-4 relative of the theoretical one; in
                // the example the limit is 0.1, so 1000.067 stays while 1000.2 would become 1000.
                if ((Math.Abs(frequency - teoFrequency) > (1e-4 * teoFrequency)))
                {
                    frequency = teoFrequency;
                }

                return frequency;
            }

            // Clears per-call flags; SignalGenerator.noise is later set true before the fine runs
            // and cleared only if the rough stage found a signal.
            narrowPulse = false;
            SignalGenerator.noise = false;
            SignalGenerator.canNotFindFrequencyByThisMethod = false;

            decimationFactor = 1;
            int numRuns = 10;
            double fRough = 1;

            // Must run before the first getRoughFrequency call, whose spread and peak tests read
            // noiseLimit and noisefactor.
            getNoiseLimitAndNoiseFactor();
            // A short 1024-point FFT gives the first coarse estimate and fills the peak flags.
            N = 1024;
            fftPoints = getFFTPoints(data, decimationFactor);

            fRough = getRoughFrequency(fftPoints, data);
            // When getRoughFrequency reports many peaks, a 65536-point spectrum goes to
            // findFrequency and its result is returned without the fine averaging below;
            // narrowPulse is set only for multiplePeaks.
            if (multiplePeaks || multiplePeaksInThelowerHalfOfSpectrum)
            {
                if (multiplePeaks)
                {
                    narrowPulse = true;
                }
                N = 65536;
                fftPoints = getFFTPoints(data, decimationFactor);

                fRough = findFrequency(fftPoints, data);
                return fRough;
            }

            // Below 1/128 of Nyquist, every 128th sample is used, stretching the 1024 points over
            // 128 times the time span so a low frequency falls on a higher bin.
            if (fRough < SignalGenerator.Nyquist / 128.0)
            {
                decimationFactor = 128;
                fftPoints = getFFTPoints(data, decimationFactor);

                fRough = getRoughFrequency(fftPoints, data);
                if (multiplePeaksInThelowerHalfOfSpectrum)
                {
                    multiplePeaks = false;
                    narrowPulse = true;
                    decimationFactor = 1;
                    N = 65536;
                    fftPoints = getFFTPoints(data, decimationFactor);

                    fRough = findFrequency(fftPoints, data);
                    return fRough;

                }
                // getRoughFrequency scales bins by the undecimated samplingRate, so the result is
                // divided by the decimation factor: 128000 at factor 128 means 1000.
                fRough = fRough / decimationFactor;
                // A second pass at factor 64 gives another estimate, and the larger of the two
                // scaled values is kept.
                decimationFactor = decimationFactor / 2;
                fftPoints = getFFTPoints(data, decimationFactor);

                double fRough1 = getRoughFrequency(fftPoints, data);
                if (multiplePeaksInThelowerHalfOfSpectrum)
                {
                    multiplePeaks = false;
                    narrowPulse = true;
                    decimationFactor = 1;
                    N = 65536;
                    fftPoints = getFFTPoints(data, decimationFactor);

                    fRough = findFrequency(fftPoints, data);
                    return fRough;
                }
                else
                {
                    fRough1 = fRough1 / decimationFactor;
                }
                if (fRough1 > fRough)
                {
                    fRough = fRough1;
                }

                // The fine stage uses 4096 points after this low-frequency path; otherwise N stays
                // 1024.
                N = 4096;
            }

            double[] freqs = new double[numRuns];
            // Fine runs start at the largest decimation that fits N samples into memorySize and
            // step down by 3, so each run sees a different alias; if memorySize were 65536 with N
            // 1024, the factors would be 64, 61, ..., 37.
            decimationFactor = SignalGenerator.memorySize / N;


            // noise stays true only if signalIsNoisy, left by the last getRoughFrequency call, is
            // true; getFineFrequency does not change that flag.
            SignalGenerator.noise = true;
            for (int j = 0; j < numRuns; j++)
            {
                freqs[j] = getFineFrequency(data, fRough, decimationFactor);
                if (!signalIsNoisy)
                {
                    SignalGenerator.noise = false;
                }

                decimationFactor = decimationFactor - 3;
                // Stops once the factor goes negative; slots not reached keep the value 0.
                if (decimationFactor < 0)
                {
                    break;
                }
            }

            // Ascending order makes the closest neighbouring pair stand for the agreement between
            // runs.
            Array.Sort(freqs);

            double diffMin = 1e6;

            // Only pairs whose upper member exceeds 1 are considered, so repeated no-frequency
            // results of 1 cannot win. Example: sorted values ..., 998, 1000, 1000.4, 1020 pick
            // 1000 and 1000.4, averaged to 1000.2. If no pair qualifies, diffMin stays 1e6 and the
            // test below rejects the result.
            int ind = 1;
            for (int j = 1; j < numRuns; j++)
            {
                if (freqs[j] > 1)
                {
                    double diff = Math.Abs(freqs[j] - freqs[j - 1]);
                    if (diff < diffMin)
                    {
                        diffMin = diff;
                        ind = j;
                    }
                }
            }

            fRough = (freqs[ind - 1] + freqs[ind]) / 2.0;


            // If even the closest pair differs by more than 100, or the signal was judged noise,
            // the result becomes 1 and canNotFindFrequencyByThisMethod is raised.
            if (diffMin > 1e2 || SignalGenerator.noise)
            {
                SignalGenerator.canNotFindFrequencyByThisMethod = true;
                fRough = 1.0;
            }

            if (fRough < 1)
            {
                fRough = 1;
            }

            // Truncated samples per period; at fRough 1 this equals samplingRate.
            int numberSamplesPerWaveLength = (int)((SignalGenerator.samplingRate / fRough));


            // Above the interpolation threshold the peak-to-peak span of the first four periods,
            // capped at data.Length, must reach noiseLimit. Example: 250 samples per period scans
            // 1000 samples, and a span of 8 against noiseLimit 10 sets signalIsNoisy and returns
            // 1.
            if (fRough > SignalGenerator.interpolationThresholdfreq)
            {
                int highMax = -10000;
                int lowMin = 10000;

                int tempIndex = 4 * numberSamplesPerWaveLength;
                if (tempIndex > data.Length)
                {
                    tempIndex = data.Length;
                }
                for (int i = 0; i < tempIndex; i++)
                {
                    if (data[i] > highMax)
                    {
                        highMax = data[i];
                    }
                    if (data[i] < lowMin)
                    {
                        lowMin = data[i];
                    }
                }


                int vpp = highMax - lowMin;

                if (vpp < noiseLimit)
                {
                    signalIsNoisy = true;

                    return 1;
                }
            }

            return fRough; 
        }

        /// <summary>
        /// Returns the de-aliased frequency of the samples taken every decimationFactor steps,
        /// using signalFrequency only to pick the Nyquist zone; returns 10 when the samples never
        /// spread by noiseLimit and 1 when getFrequency finds no peak.
        /// </summary>
        private static double getFineFrequency(byte[] data, double signalFrequency, int decimationFactor)
        {
            int i, j;
            double[] fftPoints = getFFTPoints(data, decimationFactor);

            #region Noise Check

            // High and low accumulate over windows [2^index, 1.5 times 2^index) of the
            // mean-removed samples, that is 2, then 4 to 5, 8 to 11, 16 to 23, and stop once high
            // minus low exceeds noiseLimit; the int casts truncate fractions.
            int high = -10000, low = 10000;


            int difference = high - low;
            int decFactor = 2;
            i = 0;
            int index = 1;
            // i is left at the end of each window, so the outer loop ends when a window start
            // passes the array end minus 5.
            while (i < fftPoints.Length - 5)
            {
                decFactor = (int)Math.Pow(2, index);

                for (i = decFactor; i < 1.5 * decFactor; i++)
                {
                    if (i > fftPoints.Length - 4)
                    {
                        break;
                    }
                    if (fftPoints[i] > high)
                    {
                        high = (int)fftPoints[i];
                    }
                    if (fftPoints[i] < low)
                    {
                        low = (int)fftPoints[i];
                    }

                    difference = high - low;

                    if (difference > noiseLimit)
                    {
                        break;
                    }
                }
                if (difference > noiseLimit)
                {
                    break;
                }
                index++;
            }

            difference = high - low;
            if (difference < noiseLimit)
            {
                return 10;
            }
            #endregion

            double f;
            // Nyquist of the decimated stream, in the same units as signalFrequency.
            double Nyq = SignalGenerator.Nyquist / decimationFactor;

            double fFine = getFrequency(fftPoints);   // get fine frequency (no peak matching)
            // fFine will still be aliased since fftPoints are what gets aliased
            if (fFine == 1)
            {
                return 1;
            }

            // j counts whole decimated-Nyquist zones below the coarse estimate. Example with Nyq
            // 10 and alias 7: near 13, j is 1, odd zones are mirrored, j becomes 2 and f = 20 - 7
            // = 13; near 27, j is 2 and f = 20 + 7 = 27; below 10 the alias itself is returned.
            j = (int)(signalFrequency / Nyq);
            if (j == 0)
            {
                // fFine was scaled by the full samplingRate, so dividing by decimationFactor gives
                // the alias in real units.
                f = fFine / decimationFactor;
            }
            else
            {
                if (j % 2 == 1)
                {
                    j = j + 1;
                    f = ((j) * Nyq - fFine / decimationFactor);
                }
                else
                {
                    f = ((j) * Nyq + fFine / decimationFactor);
                }
            }

            // return the dealiased frequency as a final estimate
            return f;
        }

        /// <summary>
        /// Takes N samples at stride freqDiv from index 0 and subtracts their mean, accumulated as
        /// a sum of points[i]/N, so the DC bin does not dominate; a fresh array is returned, and
        /// the estimators then overwrite it in place.
        /// </summary>
        private static double[] getFFTPoints(byte[] data, int freqDiv)
        {
            double[] points = new double[N];
            double mean;
            mean = 0;
            for (int i = 0; i < N; i++)
            {
                points[i] = data[i * freqDiv];
                mean = points[i] / N + mean;
            }
            for (int j = 0; j < N; j++)
            {
                points[j] = points[j] - mean;
            }
            return points;
        }

        /// <summary>
        /// Windowed FFT peak estimate in samplingRate units plus classification: returns 1 with
        /// signalIsNoisy set when the raw bytes barely move, the peak is below noiseThreshold, or
        /// two lower-quarter peaks are under 4 bins apart; otherwise sets the peak flags from
        /// counts of local maxima. Overwrites signal with weighted samples and then magnitudes.
        /// </summary>
        public static double getRoughFrequency(double[] signal, byte[] data)
        {
            int size = signal.Length;
            int largest = size - 1;

            // Same growing-window spread test as getFineFrequency, but on the raw bytes and
            // bounded by memorySize rather than the FFT length.
            int high = -10000, low = 10000;


            int difference = high - low;
            int decFactor = 2;
            int memory = SignalGenerator.memorySize;
            int i = 0;
            int index = 1;
            while (i < memory - 5)
            {
                decFactor = (int)Math.Pow(2, index);

                for (i = decFactor; i < 1.5 * decFactor; i++)
                {
                    if (i > memory - 4)
                    {
                        break;
                    }
                    if (data[i] > high)
                    {
                        high = (int)data[i];
                    }
                    if (data[i] < low)
                    {
                        low = (int)data[i];
                    }

                    difference = high - low;

                    if (difference > noiseLimit)
                    {
                        break;
                    }
                }
                if (difference > noiseLimit)
                {
                    break;
                }
                index++;
            }
            difference = high - low;
            if (difference < noiseLimit)
            {
                signalIsNoisy = true;
                return 1;
            }

            // Flags are reset only after the spread test passes, so that early return leaves the
            // peak flags from the previous call.
            multiplePeaks = false;
            multiplePeaksInThelowerHalfOfSpectrum = false;
            signalIsNoisy = false;


            // Weight exp(-32 times (x squared minus x)) with x = i/largest is 1 at both ends and
            // exp(8), about 2981, at the centre, tapering the edges to reduce spectral leakage.
            int odr = 32;
            double frequencyIndex, frequencyEstimate;
            double alpha = (double)-odr;
            for (i = 0; i < size; i++)
            {
                signal[i] = signal[i] * (double)Math.Exp(alpha * (((double)i / (double)largest) * ((double)i / (double)largest) - (double)i / (double)largest));
            }

            // Buffer of real, imaginary pairs with zero imaginary parts; the transform result is
            // read back pairwise from the same buffer.
            double[] data1 = new double[2 * size];
            for (i = 0; i < 2 * size; i = i + 2)
            {
                data1[i] = (double)signal[i >> 1];
                data1[i + 1] = 0.0;
            }

            fourierTransform.FFT(data1, true);

            int j, k;
            // Magnitudes of bins 0 to size/2 - 1 fill the lower half of signal; the upper half
            // keeps weighted samples and is not searched here.
            for (i = 0; i < size; i += 2)
            {
                j = i + 1;
                k = i >> 1;
                signal[k] = Math.Sqrt(data1[i] * data1[i] + data1[j] * data1[j]);
            }

            #region Detect all the peaks in the FFT and detect multiple peaks
            int maxIndex = 1;
            double peak = signal[1];
            int indx;
            double a;
            double num;

            // Main peak over bins 1 to size/2 - 2, skipping the DC bin.
            for (indx = 1; indx < size / 2 - 1; indx++)
            {
                a = signal[indx];
                if (a > peak)
                {
                    peak = a;
                    maxIndex = indx;
                }
            }

            // Example: 200000 at noisefactor 1, 12800000 at 64.
            noiseThreshold = 200000 * noisefactor;

            if (peak < noiseThreshold)
            {
                signalIsNoisy = true;
                return 1.0;
            }

            // The lower-quarter scan runs only when the main peak is above bin 3; each local
            // maximum above 10% of the peak and above noiseThreshold is counted in indP, which
            // starts at 1.
            double thresh = 0.1 * peak;
            int indP = 1;
            int counterCase1 = 1;
            int prevInd = -10000;
            bool peakIsMaxOfTheLowerHalf = true;
            double peakMaxValueOfTheLowerHalf = peak;
            if (maxIndex > 3)
            {
                for (indx = 1; indx < size / 4 - 1; indx++)
                {
                    if (signal[indx] > thresh && signal[indx] > signal[indx - 1] && signal[indx] > signal[indx + 1] && signal[indx] > noiseThreshold)
                    {
                        // prevInd starts far negative so the first maximum never trips this
                        // spacing test.
                        if (((indx - prevInd) < 4)) { signalIsNoisy = true; return 1.0; }
                        prevInd = indx;
                        indP++;
                        if (indP > 5)
                        {
                            multiplePeaksInThelowerHalfOfSpectrum = true;
                        }

                        if (signal[indx] > peakMaxValueOfTheLowerHalf)
                        {
                            peakIsMaxOfTheLowerHalf = false;
                            peakMaxValueOfTheLowerHalf = signal[indx];
                        }
                    }
                }
            }

            // The lower-half flag and indP are cleared unless some lower-quarter maximum exceeded
            // the value of peak.
            if (peakIsMaxOfTheLowerHalf == true)
            {
                multiplePeaksInThelowerHalfOfSpectrum = false;
                indP = 0;
            }


            // The upper-quarter scan, from size/4 to size/2 - 2, counts maxima into counterCase1,
            // which also starts at 1; more than 5 sets multiplePeaks.
            thresh = 0.1 * peak;
            for (indx = size / 4; indx < size / 2 - 1; indx++)
            {
                if (signal[indx] > thresh && signal[indx] > signal[indx - 1] && signal[indx] > signal[indx + 1] && signal[indx] > noiseThreshold)
                {
                    counterCase1 = counterCase1 + 1;
                    if (counterCase1 > 5)
                    {
                        multiplePeaks = true;
                    }
                }
            }

            // A combined count above 5 also sets multiplePeaks when the main peak itself lies in
            // the upper quarter; more than 200 maxima are treated as noise and clear both flags.
            int peakCnt = indP + counterCase1;
            if (peakCnt > 5)
            {
                if (maxIndex > size / 4)
                {
                    multiplePeaks = true;
                }
            }

            if (indP > 5 && counterCase1 < 5)
            {
                multiplePeaks = false;
            }

            if (peakCnt > 200)
            {
                signalIsNoisy = true;
                multiplePeaksInThelowerHalfOfSpectrum = false;
                multiplePeaks = false;
            }

            #endregion


            // Gaussian interpolation on the peak and its neighbours: offset = 0.5 ln(c/b) /
            // ln(peak squared / (b c)). Example: b 1, peak 4, c 2 gives 0.5 ln2 / ln8, about
            // 0.167, so bin 10 becomes 10.167 and the estimate is samplingRate times 10.167 /
            // size. A zero in the product skips interpolation so no logarithm of zero is taken.
            int b = maxIndex - 1;
            if (b < 0) { b = 0; }
            int c = maxIndex + 1;
            if (c > (size / 2) - 1) { c = (size / 2) - 1; }

            if (peak * signal[b] * signal[c] != 0)
            {
                num = 0.5 * Math.Log(Math.Abs(signal[c] / signal[b])) / (Math.Log((peak * peak) / (Math.Abs(signal[c] * signal[b]))));

                frequencyIndex = (double)maxIndex + num;
                frequencyEstimate = (SignalGenerator.samplingRate * frequencyIndex) / size;

            }
            else
            {
                num = 0;
                frequencyIndex = (double)maxIndex + num;
                frequencyEstimate = (SignalGenerator.samplingRate * frequencyIndex) / size;
            }

            // A non-positive estimate is reported as 1, the shared no-frequency value.
            if (frequencyEstimate <= 0)
            {
                return 1;
            }

            return frequencyEstimate;
        }

        /// <summary>
        /// Same window, FFT, peak search and Gaussian interpolation as getRoughFrequency, with no
        /// noise or peak-count tests and no flags set; overwrites signal in place and returns 1 for
        /// a non-positive estimate.
        /// </summary>
        public static double getFrequency(double[] signal)
        {
            int size = signal.Length;
            int largest = size - 1;

            double frequencyIndex, frequencyEstimate, val;
            double peak;

            double alpha = (double)-32;
            for (int i = 0; i < size; i++)
            {
                signal[i] = signal[i] * (double)Math.Exp(alpha * (((double)i / (double)largest) * ((double)i / (double)largest) - (double)i / (double)largest));
            }

            double[] data1 = new double[2 * size];
            for (int i = 0; i < 2 * size; i = i + 2)
            {
                data1[i] = (double)signal[i >> 1];
                data1[i + 1] = 0.0;
            }

            fourierTransform.FFT(data1, true);

            int j, k;
            for (int i = 0; i < size; i += 2)
            {
                j = i + 1;
                k = i >> 1;
                signal[k] = Math.Sqrt(data1[i] * data1[i] + data1[j] * data1[j]);
            }

            int maxIndex = 1;

            peak = signal[1];
            for (int i = 1; i < size / 2 - 1; i++)
            {
                val = signal[i];
                if (val > peak)
                {
                    peak = val;
                    maxIndex = i;
                }
            }

            int b = maxIndex - 1;
            if (b < 0) { b = 0; }
            int c = maxIndex + 1;
            if (c > (size / 2) - 1) { c = (size / 2) - 1; }

            double num;

            if (peak * signal[b] * signal[c] != 0)
            {
                num = 0.5 * Math.Log(Math.Abs(signal[c] / signal[b])) / (Math.Log((peak * peak) / (Math.Abs(signal[c] * signal[b]))));

                frequencyIndex = (double)maxIndex + num;
                frequencyEstimate = (SignalGenerator.samplingRate * frequencyIndex) / size;

            }
            else
            {
                num = 0;
                frequencyIndex = (double)maxIndex + num;
                frequencyEstimate = (SignalGenerator.samplingRate * frequencyIndex) / size;
            }


            if (frequencyEstimate <= 0)
            {
                return 1;
            }
            return frequencyEstimate;
        }

        /// <summary>
        /// Estimate for spectra with many peaks: picks a candidate bin, checks or scales it with
        /// checkForFrequency against the raw bytes, and reconciles the answer with the last 14
        /// results. Reads data indices 1 to 9999, so data must hold at least 10000 bytes.
        /// </summary>
        public static double findFrequency(double[] signal, byte[] data)
        {

            // Extremes of the first 10000 samples and their positions; av is their integer
            // midpoint and serves as the level test in checkForFrequency.
            int index0 = 10000;
            int lowm = 1000;
            int highM = -1000;
            int ind1 = 0;
            int ind2 = 0;
            int index = 0;
            for (int i = 1; i < index0; i++)
            {
                if (data[i] > highM)
                {
                    highM = data[i];
                    ind1 = i;
                }
                if (data[i] < lowm)
                {
                    lowm = data[i];
                    ind2 = i;
                }
            }
            int av = (highM + lowm) / 2;

            int peakCounter = 0, lowCounter = 0;
            for (int i = 1; i < index0; i++)
            {
                if (data[i] > av)
                { peakCounter++; }
                if (data[i] < av)
                { lowCounter++; }
            }

            // The reference index is the maximum, unless more samples sit above av than below, in
            // which case the minimum is used, so the rarer extreme is chosen; a signal high for
            // 90% of the time uses its minimum.
            index = ind1;
            if (peakCounter > lowCounter)
            {
                index = ind2;
                narrowHighPulse = false;
            }

            int size = signal.Length;
            int largest = size - 1;

            double frequencyIndex, frequencyEstimate = 1;
            double peak;

            // Same window and transform as getRoughFrequency.
            double alpha = (double)-32;
            for (int i = 0; i < size; i++)
            {
                signal[i] = signal[i] * (double)Math.Exp(alpha * (((double)i / (double)largest) * ((double)i / (double)largest) - (double)i / (double)largest));
            }

            double[] data1 = new double[2 * size];
            for (int i = 0; i < 2 * size; i = i + 2)
            {
                data1[i] = (double)signal[i >> 1];
                data1[i + 1] = 0.0;
            }

            fourierTransform.FFT(data1, true);

            int j, k;
            for (int i = 0; i < size; i += 2)
            {
                j = i + 1;
                k = i >> 1;
                signal[k] = Math.Sqrt(data1[i] * data1[i] + data1[j] * data1[j]);
            }

            int maxIndex = 1;

            double[] sortedSignal;
            int[] indexes;

            int tempInd, k1, count;

            // With many upper-quarter peaks and timeDiv below 500, candidate bins are tried in
            // order of descending magnitude.
            if (multiplePeaks && (Oscilloscope.timeDiv < 500))
            {
                sortedSignal = new double[size / 2];

                // Bins 1 to size/2 - 2 are copied and the first and last slots stay 0; sorting
                // carries indexes along with magnitudes, and reversing only indexes puts the
                // strongest bin first.
                for (k1 = 1; k1 < sortedSignal.Length - 1; k1++)
                {
                    sortedSignal[k1] = signal[k1];
                }

                indexes = new int[sortedSignal.Length];

                for (k1 = 0; k1 < sortedSignal.Length; k1++)
                {
                    indexes[k1] = k1;
                }

                Array.Sort(sortedSignal, indexes);
                Array.Reverse(indexes);

                tempInd = indexes[0];
                peak = sortedSignal[0];

                // Up to 5000 candidates are read, so size/2 must be at least 5000; bins at or
                // below 1% of the signal length are skipped.
                int thvalue = signal.Length / 100;

                for (int jj = 0; jj < 5000; jj++)
                {
                    k1 = indexes[jj];
                    if (k1 > thvalue)
                    {
                        tempInd = k1;
                        peak = signal[k1];

                        #region Caculate Frequency Estimate using the local peak
                        int b = tempInd - 1;
                        if (b < 0) { b = 0; }
                        int c = tempInd + 1;
                        if (c > (size / 2) - 1) { c = (size / 2) - 1; }

                        double num;

                        if (peak * signal[b] * signal[c] != 0)
                        {
                            num = 0.5 * Math.Log(Math.Abs(signal[c] / signal[b])) / (Math.Log((peak * peak) / (Math.Abs(signal[c] * signal[b]))));

                            frequencyIndex = (double)tempInd + num;
                            frequencyEstimate = (SignalGenerator.samplingRate * frequencyIndex) / size;
                        }
                        else
                        {
                            num = 0;
                            frequencyIndex = (double)tempInd + num;
                            frequencyEstimate = (SignalGenerator.samplingRate * frequencyIndex) / size;
                        }
                        #endregion

                        #region Fix Frequency
                        // A candidate above 1e6 that fails checkForFrequency is divided by 2, then
                        // that result by 3, then by 4, and so on: 48e6 goes to 24e6, 8e6, 2e6, and
                        // 4e5 ends the loop. Only a pass while above 1e6 stops the search;
                        // otherwise the last candidate's estimate is carried on.
                        count = 1;
                        bool largeDivider = false;
                        while (frequencyEstimate > 1e6)
                        {
                            if (checkForFrequency(frequencyEstimate, data, index, av))
                            {
                                largeDivider = true;
                                break;
                            }
                            count++;
                            frequencyEstimate = frequencyEstimate / count;
                        }
                        if (largeDivider)
                        {
                            break;
                        }
                        #endregion
                    }
                }
            }
            else
            {
                // Single-peak branch: the maximum of bins 2 to size/8 - 1 starts from
                // noiseThreshold, so if no bin beats it maxIndex stays 1 and max is
                // noiseThreshold.
                peak = noiseThreshold;
                double max = peak;
                int prevInd = 1;
                int count1 = 1;
                for (int i = 2; i < size / 8; i++)
                {
                    if (signal[i] > max)
                    {
                        max = signal[i];
                        maxIndex = i;
                    }
                }
                // Local maxima within 30% of max over the lower half are counted; the first is
                // remembered, and from the third on maxIndex moves back to that first one.
                double htsldValue = 0.3 * max;

                for (int i = 2; i < size / 2; i++)
                {
                    if (max - signal[i] < htsldValue)
                    {
                        if (signal[i] > signal[i - 1] && signal[i] > signal[i + 1])
                        {
                            if (count1 == 1)
                            {
                                prevInd = i;
                            }
                            count1++;
                            if (count1 > 3)
                            {
                                maxIndex = prevInd;

                                // If more than a quarter of the lower-half bins exceed max/50, the
                                // spectrum is declared noise and 1 is returned.
                                int counter = 0;
                                for (int in1 = 0; in1 < size / 2; in1++)
                                {
                                    if (signal[in1] > (max / 50))
                                    {
                                        counter++;
                                        if (counter > size / 4)
                                        {
                                            break;
                                        }
                                    }
                                }
                                if (counter > size / 4)
                                {
                                    signalIsNoisy = true;
                                    return 1;
                                }
                            }
                        }
                    }
                }

                #region Caculate Frequency Estimate using the local peak
                int b = maxIndex - 1;
                if (b < 0) { b = 0; }
                int c = maxIndex + 1;
                if (c > (size / 2) - 1) { c = (size / 2) - 1; }

                double num;

                if (max * signal[b] * signal[c] != 0)
                {
                    num = 0.5 * Math.Log(Math.Abs(signal[c] / signal[b])) / (Math.Log((max * max) / (Math.Abs(signal[c] * signal[b]))));

                    frequencyIndex = (double)maxIndex + num;
                    frequencyEstimate = (SignalGenerator.samplingRate * frequencyIndex) / size;
                }
                else
                {
                    num = 0;
                    frequencyIndex = (double)maxIndex + num;
                    frequencyEstimate = (SignalGenerator.samplingRate * frequencyIndex) / size;
                }

                // This branch returns here, bypassing the harmonic test and history below.
                return frequencyEstimate;
                #endregion
            }


            // The highest multiple k from 2 to 9 that stays under Nyquist and passes
            // checkForFrequency multiplies the estimate; if none passes, counter1 stays 1.
            int counter1 = 1;

            for (k = 2; k < 10; k++)
            {
                double tempFreq = k * frequencyEstimate;
                if (tempFreq < SignalGenerator.Nyquist && checkForFrequency(tempFreq, data, index, av))
                {
                    counter1 = k;
                }
            }

            double freqEsti = counter1 * frequencyEstimate;

            // History is shifted by one, dropping the oldest of 14 entries, and the new estimate
            // is stored at index 0 before any correction.
            double[] tempFreqs = new double[narrowPulseFrequencies.Length];
            for (int jj = 0; jj < narrowPulseFrequencies.Length; jj++)
            {
                tempFreqs[jj] = narrowPulseFrequencies[jj];
            }
            for (int jj = 1; jj < narrowPulseFrequencies.Length; jj++)
            {
                narrowPulseFrequencies[jj] = tempFreqs[jj - 1];
            }
            narrowPulseFrequencies[0] = freqEsti;

            bool flagForFreqestimate = false;
            // For each past value differing by more than 10000: if the new value rounds to at
            // least twice it, the past value is returned instead; if the past value rounds to at
            // least twice the new one, that entry is overwritten. Example: new 30000 against past
            // 10000 gives ratio 3, so 10000 is used; against past 100000, 100000/30000 rounds to
            // 3, so that entry becomes 30000. Convert.ToInt32 rounds to nearest, ties to even.
            for (int jj = 1; jj < narrowPulseFrequencies.Length; jj++)
            {
                double diffff = Math.Abs(freqEsti - narrowPulseFrequencies[jj]);
                if (diffff > 10e3 && narrowPulseFrequencies[jj] > 0)
                {
                    int tempInt = (int)(Convert.ToInt32(freqEsti / narrowPulseFrequencies[jj]));
                    if (tempInt >= 2)
                    {
                        freqEsti = narrowPulseFrequencies[jj];
                    }
                    else
                    {
                        int tempInt2 = (int)(Convert.ToInt32(narrowPulseFrequencies[jj] / freqEsti));
                        if (tempInt2 >= 2)
                        {
                            narrowPulseFrequencies[jj] = freqEsti;
                        }
                        else
                        {
                            flagForFreqestimate = false;
                        }
                    }
                }
            }
            // While the flag is set the previous answer is returned, and once such results
            // outnumber the history length the fault flag is raised and previousFrequency resets
            // to 1; otherwise the counter clears and the new value is remembered.
            if (flagForFreqestimate)
            {
                numberOfTimesFrequencyIsWrong = numberOfTimesFrequencyIsWrong + 1;
                if (numberOfTimesFrequencyIsWrong > narrowPulseFrequencies.Length)
                {
                    numberOfTimesFrequencyIsWrong = 0;
                    SignalGenerator.ch1ReconstructionFault = true;
                    previousFrequency = 1;
                }
                return previousFrequency;
            }
            else
            {
                numberOfTimesFrequencyIsWrong = 0;
                previousFrequency = freqEsti;
                return freqEsti;
            }
        }

        static bool multiplePeaksInThelowerHalfOfSpectrum = false;
        /// <summary>
        /// Last accepted result, shared by findFrequency and getTimingbasedFrequecy, and returned
        /// by the latter when a measurement is rejected.
        /// </summary>
        private static double previousFrequency = 1;
        /// <summary>
        /// Rolling history of findFrequency results, newest at index 0; zero entries are ignored in
        /// the comparisons.
        /// </summary>
        static double[] narrowPulseFrequencies = new double[14];
        /// <summary>
        /// Public flags set during getRawFrequency and getRoughFrequency for callers to read after
        /// a call.
        /// </summary>
        public static bool narrowPulse = false;
        static bool narrowHighPulse = false;
        public static bool multiplePeaks = false;
        public static bool signalIsNoisy = false;
        public static double frequencyEstimate = 1;
        static int[] harmonicDivider = new int[10];
        static int numberOfTimesFrequencyIsWrong = 0;

        /// <summary>
        /// noiseLimit is a byte-span threshold on samples, noisefactor scales the spectral
        /// noiseThreshold; getNoiseLimitAndNoiseFactor sets both.
        /// </summary>
        static int noiseLimit = 0;
        static int noisefactor = 1;

        #region Noise Estimation
        /// <summary>
        /// Maps SignalGenerator.chDiv to the two limits: 10 or 7 gives 10 and 1, 9 or 6 gives 15
        /// and 2, 8 or 5 gives 20 and 4, then 4, 3 and 2 give 30 and 8, 40 and 16, 50 and 32, and
        /// any other value gives 60 and 64. The factor doubles at each step.
        /// </summary>
        private static void getNoiseLimitAndNoiseFactor()
        {
            if (SignalGenerator.chDiv == 10 || SignalGenerator.chDiv == 7)
            {
                noiseLimit = 10;
            }
            else
            {
                if (SignalGenerator.chDiv == 9 || SignalGenerator.chDiv == 6)
                {
                    noiseLimit = 15;
                }
                else
                {
                    if (SignalGenerator.chDiv == 8 || SignalGenerator.chDiv == 5)
                    {
                        noiseLimit = 20;
                    }
                    else
                    {
                        if (SignalGenerator.chDiv == 4)
                        {
                            noiseLimit = 30;
                        }
                        else
                        {
                            if (SignalGenerator.chDiv == 3)
                            {
                                noiseLimit = 40;
                            }
                            else
                            {
                                if (SignalGenerator.chDiv == 2)
                                {
                                    noiseLimit = 50;
                                }
                                else
                                {
                                    noiseLimit = 60;
                                }
                            }
                        }
                    }
                }
            }
            if (SignalGenerator.chDiv == 10 || SignalGenerator.chDiv == 7)
            {
                noisefactor = 1;
            }
            else
            {
                if (SignalGenerator.chDiv == 9 || SignalGenerator.chDiv == 6)
                {
                    noisefactor = 2;
                }
                else
                {
                    if (SignalGenerator.chDiv == 8 || SignalGenerator.chDiv == 5)
                    {
                        noisefactor = 4;
                    }
                    else
                    {
                        if (SignalGenerator.chDiv == 4)
                        {
                            noisefactor = 8;
                        }
                        else
                        {
                            if (SignalGenerator.chDiv == 3)
                            {
                                noisefactor = 16;
                            }
                            else
                            {
                                if (SignalGenerator.chDiv == 2)
                                {
                                    noisefactor = 32;
                                }
                                else
                                {
                                    noisefactor = 64;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion


        #region Timing Based Frequecy Estimation

        /// <summary>
        /// Finds five crossings of SignalGenerator.trigValue leaving the first sample's side,
        /// averages the four gaps and converts the average to frequency with samplingTime; results
        /// outside 100 to 10000 or with uneven gaps are replaced by previousFrequency.
        /// </summary>
        private static double getTimingbasedFrequecy(byte[] data)
        {
            double trigVal = SignalGenerator.trigValue;
            // Minimum gap before the next crossing search: 5000 samples for the second crossing,
            // then 95% of the first measured gap, so each search skips most of a period and
            // ignores re-crossings near the last one.
            int diff = 5000;
            int index1, index2, index3, index4, index5;
            index1 = 0;
            index2 = 0;
            index3 = 0;
            index4 = 0;
            index5 = 0;

            // Strict comparisons mean a sample exactly at trigVal does not form a crossing on
            // either side.
            if (data[0] < trigVal)
            {
                for (int i = 1; i < SignalGenerator.memorySize; i++)
                {
                    if (data[i] > trigVal && data[i - 1] < trigVal)
                    {
                        index1 = i;
                        break;
                    }
                }
                for (int i = index1 + diff; i < SignalGenerator.memorySize - 1; i++)
                {
                    if (data[i] > trigVal && data[i - 1] < trigVal)
                    {
                        index2 = i;
                        break;
                    }
                }
                // If no second crossing is found, index2 stays 0 and diff keeps 5000.
                if (index2 > index1)
                {
                    diff = (int)(0.95 * (index2 - index1));
                }

                for (int i = index2 + diff; i < SignalGenerator.memorySize; i++)
                {
                    if (data[i] > trigVal && data[i - 1] < trigVal)
                    {
                        index3 = i;
                        break;
                    }
                }
                for (int i = index3 + diff; i < SignalGenerator.memorySize - 1; i++)
                {
                    if (data[i] > trigVal && data[i - 1] < trigVal)
                    {
                        index4 = i;
                        break;
                    }
                }
                for (int i = index4 + diff; i < SignalGenerator.memorySize - 1; i++)
                {
                    if (data[i] > trigVal && data[i - 1] < trigVal)
                    {
                        index5 = i;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 1; i < SignalGenerator.memorySize; i++)
                {
                    if (data[i] < trigVal && data[i - 1] > trigVal)
                    {
                        index1 = i;
                        break;
                    }
                }
                for (int i = index1 + diff; i < SignalGenerator.memorySize - 1; i++)
                {
                    if (data[i] < trigVal && data[i - 1] > trigVal)
                    {
                        index2 = i;
                        break;
                    }
                }
                if (index2 > index1)
                {
                    diff = (int)(0.95 * (index2 - index1));
                }
                for (int i = index2 + diff; i < SignalGenerator.memorySize; i++)
                {
                    if (data[i] < trigVal && data[i - 1] > trigVal)
                    {
                        index3 = i;
                        break;
                    }
                }
                for (int i = index3 + diff; i < SignalGenerator.memorySize - 1; i++)
                {
                    if (data[i] < trigVal && data[i - 1] > trigVal)
                    {
                        index4 = i;
                        break;
                    }
                }
                for (int i = index4 + diff; i < SignalGenerator.memorySize - 1; i++)
                {
                    if (data[i] < trigVal && data[i - 1] > trigVal)
                    {
                        index5 = i;
                        break;
                    }
                }
            }

            #region Measure the Distance between timing points (at least 4 points here)
            bool multiplefrequencyDetected = false;
            int ind1diff = index2 - index1;
            int ind2diff = index3 - index2;
            int ind3diff = index4 - index3;
            int ind4diff = index5 - index4;

            // Example: gaps 1000, 1000, 1000 and 1150 average 1037.5, and 1150 deviates by 112.5,
            // more than 100, so the capture is flagged.
            double averaged = 1.0 * (ind1diff + ind2diff + ind3diff + ind4diff) / 4.0;

            if ((Math.Abs(ind1diff - averaged) > 100.0))
            {
                multiplefrequencyDetected = true;
            }
            if ((Math.Abs(ind2diff - averaged) > 100.0))
            {
                multiplefrequencyDetected = true;
            }
            if ((Math.Abs(ind3diff - averaged) > 100.0))
            {
                multiplefrequencyDetected = true;
            }
            if ((Math.Abs(ind4diff - averaged) > 100.0))
            {
                multiplefrequencyDetected = true;
            }

            // Convert distance between the Timing points into Frequency
            double perioad = averaged * SignalGenerator.samplingTime;
            // Example: an average gap of 100000 samples at samplingTime 1e-8 s gives a period of
            // 1e-3 s and a frequency of 1000.
            double frequee = 1 / perioad;

            #endregion

            #region Unreliable Estimation Cunterplan
            // Rejected values fall back to the previous result, which is then stored again below.
            if ((frequee < 100) || (frequee > 10000) || multiplefrequencyDetected)
            {
                frequee = previousFrequency;
            }
            #endregion
            // Values more than 10 away from 1000 are written to the console; the result is
            // unaffected.
            if (System.Math.Abs(1000-frequee)>10)
            {
                System.Console.WriteLine(frequee);
            }
            previousFrequency = frequee;
            return frequee;
        }
        #endregion

        #region Check whether frequency is true frequency using glide method
        /// <summary>
        /// Accepts frequnecy when, from index0, sample positions a whole number of periods away at
        /// nine small time offsets mostly stay at or above average; at most one of those nine
        /// samples may fall below it.
        /// </summary>
        private static bool checkForFrequency(double frequnecy, byte[] data, int index0, double average)
        {
            int glideIndex = 10; //number of indices to glide
            double tempT;
            tempT = 1 / frequnecy;
            int[] glideValues = new int[glideIndex];
            int[] samplingIndex = new int[glideIndex];
            double totDur = 10e-9;   // total time duration of the run in sec
            double glideStep = totDur / SignalGenerator.numData;       // temporal steps for each index glide
            samplingIndex[0] = index0;
            glideValues[0] = data[samplingIndex[0]];
            // slope is the period in samples, so k times slope plus sIndex steps whole periods
            // from the offset start.
            double slope = tempT / SignalGenerator.samplingTime;
            // sigDev grows with the logarithm of the period and is capped at 0.4e-9 s; divided by
            // samplingTime it becomes the fractional-sample tolerance count.
            double sigDev = 3.8e-12 * ((Math.Log(4.5e8 * tempT, 4.0) * 0.75 + 1.0) * Math.Pow(1.09, 1.0));
            if (sigDev > 0.4e-9)
            {
                sigDev = 0.4e-9;
            }
            double effectiveGlideTime = sigDev / SignalGenerator.samplingTime;
            int oldI = SignalGenerator.memorySize;
            double count;
            int k;
            int j1;
            double sIndex;
            for (int j = 1; j < glideIndex; j++)
            {
                oldI = SignalGenerator.memorySize;
                count = effectiveGlideTime;
                // Retries with double the tolerance while the chosen index is above
                // SignalGenerator.memoryLastIndex; samplingIndex[j] is preset to memorySize so a
                // search that finds nothing forces a retry.
                while (oldI > SignalGenerator.memoryLastIndex)
                {
                    // Offset for index j is (j - 5) glide steps, so j from 1 to 9 covers -4 to +4
                    // steps around index0.
                    double tpucrt = (j * glideStep - (5.0 * glideStep));
                    samplingIndex[j] = SignalGenerator.memorySize;
                    sIndex = (double)(samplingIndex[0]) + (tpucrt / SignalGenerator.samplingTime);
                    k = 0;
                    j1 = 0;
                    while (j1 < SignalGenerator.memorySize)
                    {
                        // Forward then backward period multiples are tried at each k, and a
                        // position whose fractional part lies within count of an integer is taken;
                        // k 0 accepts sIndex itself. Example: slope 1000.4, sIndex 49.3, count
                        // 0.2: k 0 and k 1 miss, k 2 gives 2050.1 and picks 2050. Backward matches
                        // must be positive.
                        tempT = k * slope + sIndex;
                        j1 = (int)tempT;
                        if (Math.Abs(tempT - j1) < count)
                        {
                            samplingIndex[j] = j1;
                            break;
                        }
                        if (Math.Abs((j1 + 1) - tempT) < count)
                        {
                            samplingIndex[j] = j1 + 1;
                            break;
                        }
                        else
                        {
                            double bruh = (-k * slope + sIndex);
                            int bruh1 = (int)bruh;
                            if (Math.Abs(bruh - bruh1) < count && (bruh1 > 0))
                            {
                                samplingIndex[j] = bruh1;
                                break;
                            }
                            else
                            {
                                int bruh2 = bruh1 + 1;
                                if (Math.Abs(bruh2 - bruh) < count && (bruh2 > 0))
                                {
                                    samplingIndex[j] = bruh2;
                                    break;
                                }
                                else
                                {
                                    // After more than memorySize steps without a match, the
                                    // reference index itself is used.
                                    if (k > SignalGenerator.memorySize)
                                    {
                                        samplingIndex[j] = samplingIndex[0];
                                        break;
                                    }
                                    k++;
                                }
                            }
                        }
                    }
                    oldI = samplingIndex[j];
                    count = count * 2.0;
                }
            }
            for (int j = 0; j < glideIndex; j++)
            {
                glideValues[j] = data[samplingIndex[j]];
            }
            // Counts glided samples 1 to 9 below average and rejects once two are found; the
            // reference sample at slot 0 is not counted.
            int averageCounter = 0;
            float count1 = 1;
            for (int jj = 1; jj < glideIndex; jj++)
            {
                if (glideValues[jj] < average)
                {
                    averageCounter++;
                }
                if (averageCounter > count1)
                {
                    break;
                }
            }
            if (averageCounter > count1)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
