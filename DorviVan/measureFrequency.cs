/*
 * Estimates the frequency of a sampled waveform held in a byte buffer, using 1.0 as its failure
 * value. getRawFrequency first takes a short mean-removed window, which getRoughFrequency passes
 * through a Gaussian window and an FFT; the peak bin and flags about extra spectral peaks then
 * choose the path. Spectra with several peaks go to findFrequency, which picks a peak from a long
 * transform and confirms it by checking raw samples at equal phase with checkForFrequency.
 * Otherwise getFineFrequency unfolds aliased peaks from decimated transforms around the rough
 * estimate, and the two closest results are averaged. All state is static, so flags and
 * noiseThreshold written by one call steer the next, and N must be set before getFFTPoints runs.
 */
using System;
using System.Linq;

namespace DorviVan
{
    class measureFrequency
    {
        /// <summary>
        /// Set by getRoughFrequency when at least three local maxima above 10% of the peak appear
        /// in the lowest quarter of the transform's bins; getRawFrequency then routes to
        /// findFrequency.
        /// </summary>
        private static bool multiplePeaksInThelowerHalfOfSpectrum = false;
        /// <summary>
        /// Last frequency accepted by findFrequency's history check, returned in place of a new
        /// value that has not yet settled; it starts at 0.0.
        /// </summary>
        private static double previousFrequency = 0.0;
        /// <summary>
        /// History of the 14 most recent findFrequency results, newest at index 0; a new value is
        /// accepted only when all 13 older entries lie within 10000 of it.
        /// </summary>
        private static double[] narrowPulseFrequencies = new double[14];
        /// <summary>
        /// True after getRawFrequency routes to findFrequency, except on the first pass when only
        /// the lower-band flag was set.
        /// </summary>
        public static bool narrowPulse = false;
        private static bool narrowHighPulse = false;
        /// <summary>
        /// Set by getRoughFrequency when four local maxima above 10% of the peak appear in the
        /// second quarter of the bins; findFrequency then ranks candidate peaks instead of
        /// searching the low band.
        /// </summary>
        private static bool multiplePeaks = false;
        /// <summary>
        /// Set when the rough spectrum peak is below noiseThreshold or findFrequency sees too many
        /// strong bins; getRawFrequency reads it to decide whether to clear SignalGenerator.noise.
        /// </summary>
        public static bool signalIsNoisy = false;

        public static double frequencyEstimate = 1.0;

        private static int[] harmonicDivider = new int[10];
        /// <summary>
        /// Written by each getRoughFrequency call and reused by findFrequency as the floor a
        /// low-band peak must exceed, so findFrequency depends on a prior rough pass.
        /// </summary>
        private static double noiseThreshold;

        /// <summary>
        /// Number of samples getFFTPoints takes, and hence the transform size; getRawFrequency sets
        /// it to 1024, 4096 or 65536 before each stage.
        /// </summary>
        private static int N;

        /// <summary>
        /// Returns the estimate in the units of SignalGenerator.samplingRate. On failure it returns
        /// 1.0 and sets canNotFindFrequencyByThisMethod, which happens when the fine estimates
        /// disagree or noise remains. data must hold at least (N-1)*stride+1 bytes for every stride
        /// used.
        /// </summary>
        public static double getRawFrequency(byte[] data)
        {
            // Output flags are static, so they are reset first or they would carry the previous
            // call's outcome.
            narrowPulse = false;
            SignalGenerator.noise = false;
            SignalGenerator.canNotFindFrequencyByThisMethod = false;
            int freqDiv = 1;
            int refinementCycles = 10;
            double result1 = 1.0;
            // First pass: 1024 consecutive samples, giving a bin width of samplingRate/1024.
            N = 1024;
            double[] signal = getFFTPoints(data, freqDiv);
            result1 = getRoughFrequency(signal);
            // These flags come from the getRoughFrequency call just above, so that call must stay
            // immediately before this test.
            if (multiplePeaks || multiplePeaksInThelowerHalfOfSpectrum)
            {
                if (multiplePeaks)
                    narrowPulse = true;
                // A 65536-point transform has bins 64 times narrower than the 1024-point pass.
                N = 65536;
                signal = getFFTPoints(data, freqDiv);
                result1 = findFrequency(signal, data);
                return result1;
            }
            // A rough value below Nyquist/128 lies in the lowest 1/128 of the band. Taking every
            // 128th sample spans 128 times more time, so the same 1024 bins become 128 times finer
            // in absolute frequency.
            if (result1 < SignalGenerator.Nyquist / 128.0)
            {
                freqDiv = 128;
                signal = getFFTPoints(data, freqDiv);
                result1 = getRoughFrequency(signal);
                // Read again because getRoughFrequency rewrote it for the decimated data.
                // multiplePeaks is cleared so findFrequency uses its low-band search rather than
                // candidate ranking.
                if (multiplePeaksInThelowerHalfOfSpectrum)
                {
                    multiplePeaks = false;
                    narrowPulse = true;
                    freqDiv = 1;
                    N = 65536;
                    signal = getFFTPoints(data, freqDiv);
                    result1 = findFrequency(signal, data);
                    return result1;
                }
                // getRoughFrequency scales bins by the undecimated samplingRate, so dividing by
                // the stride gives the true frequency; e.g., 12800 at stride 128 becomes 100.
                result1 /= freqDiv;
                // Repeats at stride 64, whose alias limit is twice as high, and keeps the larger
                // of the two results.
                freqDiv = freqDiv / 2;
                signal = getFFTPoints(data, freqDiv);
                double result2 = getRoughFrequency(signal);
                if (multiplePeaksInThelowerHalfOfSpectrum)
                {
                    multiplePeaks = false;
                    narrowPulse = true;
                    freqDiv = 1;
                    N = 65536;
                    signal = getFFTPoints(data, freqDiv);
                    result1 = findFrequency(signal, data);
                    return result1;
                }
                result2 /= freqDiv;
                if (result2 > result1)
                    { result1 = result2; }
                
                N = 4096;
            }
            ////周波数の粗推定終了
            double[] result = new double[refinementCycles];
            // The starting stride makes N strided samples span the whole memory, and each cycle
            // lowers it by 3. E.g., if memorySize/N were 16, the strides would be 16, 13, 10, 7, 4
            // and 1, and the loop would stop after six results, leaving four slots at 0.
            freqDiv = SignalGenerator.memorySize / N;
            // noise starts true as a failure marker and is cleared only when the last rough pass
            // did not flag noise; getFineFrequency never changes signalIsNoisy.
            SignalGenerator.noise = true;
            for (int counter = 0; counter < refinementCycles; counter++)
            {
                result[counter] = getFineFrequency(data, result1, freqDiv);
                if (! signalIsNoisy)
                    SignalGenerator.noise = false;
                freqDiv -= 3;
                if (freqDiv < 0)
                    break;
            }
            // Sorting puts unused zero slots and 1.0 failure values first; the scan below only
            // takes a pair whose upper member is above 1.
            Array.Sort(result);
            double diff = 1000000;
            // Finds the adjacent pair with the smallest gap and averages it; e.g., 998, 1000.1,
            // 1000.4 and 1010 give the pair 1000.1 and 1000.4, and 1000.25. If no slot qualifies,
            // index stays 1 and diff stays 1000000, forcing the failure branch.
            int index = 1;
            for (int i = 1; i < refinementCycles; i++)
            {
                if (result[i] > 1)
                {
                    double diff1 = Math.Abs(result[i] - result[i - 1]);
                    if (diff1 < diff)
                    {
                        diff = diff1;
                        index = i;
                    }
                }
            }
            result1 = (result[index - 1] + result[index]) / 2.0;
            // A smallest gap above 100 means no two strides agreed, so the estimate is rejected.
            if ((diff > 100) || (SignalGenerator.noise))
            {
                SignalGenerator.canNotFindFrequencyByThisMethod = true;
                result1 = 1.0;
            }
            if (result1 < 0)
                result1 = 1.0;
            return result1;
        }

        /// <summary>
        /// At this stride the true peak is aliased into 0..correctedNyquist. The method measures
        /// that alias and unfolds it using the rough signalFrequency, returning 1.0 when
        /// getFrequency fails.
        /// </summary>
        private static double getFineFrequency(byte[] data, double signalFrequency, int decimationFactor)
        {
            double[] signal = getFFTPoints(data, decimationFactor);
            double correctedNyquist = SignalGenerator.Nyquist / decimationFactor;
            // getFrequency scales by the undecimated rate, so it is divided by decimationFactor
            // below to get the aliased frequency.
            double frequncyFromSignalLeves = getFrequency(signal);
            if (frequncyFromSignalLeves == 1.0)
                return 1.0;
            // div counts the whole Nyquist zones below the rough estimate, and odd zones are
            // mirror images. E.g., with correctedNyquist 1000, a rough 1300 gives div 1 and alias
            // 700, so 2000 - 700 = 1300; a rough 2300 gives div 2 and alias 300, so 2000 + 300.
            int div = (int)(signalFrequency / correctedNyquist);
            double result;
            if (div == 0)
                result = frequncyFromSignalLeves / decimationFactor;
            else if (div % 2 == 1)
            {
                ++div;
                result = div * correctedNyquist - frequncyFromSignalLeves / decimationFactor;
            }
            else
                result = div * correctedNyquist + frequncyFromSignalLeves / decimationFactor;
            return result;
        }


        /// <summary>
        /// Copies N samples taken every freqDiv bytes into doubles and subtracts their mean, so the
        /// DC level does not dominate the spectrum.
        /// </summary>
        private static double[] getFFTPoints(byte[] data, int freqDiv)
        {
            double[] result = new double[N];
            double av = 0;
            for (int i = 0; i < N; ++i)
            {
                result[i] = (double)(data[i * freqDiv]);
                av = result[i] / N + av;
            }
            for (int i = 0; i < N; ++i)
                result[i] = result[i] - av;
            return result;
        }


        /// <summary>
        /// Returns the interpolated peak frequency scaled by samplingRate/length, or 1.0 for noise
        /// or a non-positive result. It overwrites signal in place and sets multiplePeaks,
        /// multiplePeaksInThelowerHalfOfSpectrum and signalIsNoisy.
        /// </summary>
        public static double getRoughFrequency(double[] signal)
        {
            multiplePeaks = false;
            multiplePeaksInThelowerHalfOfSpectrum = false;
            signalIsNoisy = false;
            int length = signal.Length;



            int maxIndexForGaussian = length - 1;

            double result1, result2;

            double maxIndex = 0.0;
            double spectrumAmp;
            double max;///ピークの高さ
            double exponent = -32.0;

            // The window is exp(8 - 32(x - 0.5)^2) with x = i/(length-1): 1 at both ends and e^8
            // (about 2981) at the centre. A Gaussian window gives a roughly Gaussian peak, which
            // the log interpolation below relies on.
            for (int i = 0; i < length; ++i)///ガウス窓
                signal[i] *= Math.Exp(exponent * ((double)i / (double)maxIndexForGaussian * (double)i / (double)maxIndexForGaussian - (double)i / (double)maxIndexForGaussian));

            double[] arrayPackedByRealAndImaginary = new double[length * 2];///realとimaginaryの交互にしたもの
            for (int i = 0; i < 2 * length; i += 2)///realとimaginaryの交互にする
            {
                arrayPackedByRealAndImaginary[i] = signal[i / 2];
                arrayPackedByRealAndImaginary[i + 1] = 0.0;
            }

            fourierTransform.FFT(arrayPackedByRealAndImaginary, true);///パワースペルトル

            // Steps through the interleaved array two at a time, so bins 0 to length/2-1 overwrite
            // the first half of signal. The upper half still holds windowed samples and is never
            // searched.
            for (int i = 0; i < length; i += 2)
            {
                int iPlus1 = i + 1;
                int half = i / 2;
                signal[half] = Math.Sqrt(arrayPackedByRealAndImaginary[i] * arrayPackedByRealAndImaginary[i] + arrayPackedByRealAndImaginary[iPlus1] * arrayPackedByRealAndImaginary[iPlus1]);
            }
            int index0 = 0;
            // Searches bins 1 to length/2-2, skipping DC; only a strictly larger value moves
            // index0, so it stays 0 if bin 1 is the largest.
            max = signal[1];
            for (int counter = 1; counter < length / 2 - 1; counter++)
            {
                spectrumAmp = signal[counter];
                if (spectrumAmp > max)
                {
                    max = spectrumAmp;
                    index0 = counter;
                }
            }

            // Scales inversely with chDiv and is floored at 750000; e.g., chDiv 0.01 gives
            // 3000000, while chDiv 0.04 or more gives 750000.
            noiseThreshold = 1.5e7 * (0.002 / SignalGenerator.chDiv);
            if (noiseThreshold < 750000)
                noiseThreshold = 750000;
            if (max < noiseThreshold)
            {
                signalIsNoisy = true;
                return 1.0;
            }

            // Counts local maxima above 10% of the peak; valley starts at 1, so the third such
            // maximum sets the flag.
            double threshold = 0.1 * max;
            int valley = 1;
            for (int counter = 1; counter < length / 4 - 1; counter++)
            {
                
                if (signal[counter] > threshold)
                {
                    if ((signal[counter] > signal[counter - 1]) && (signal[counter] > signal[counter + 1]))
                    {
                        ++valley;
                        if (valley > 3)
                        {
                            multiplePeaksInThelowerHalfOfSpectrum = true;
                            break;
                        }
                    }
                }
            }

            threshold = 0.1 * max;
            // Same count over the second quarter of the bins, where the fourth maximum sets
            // multiplePeaks.
            valley = 1;
            for (int counter = length / 4; counter < length / 2 - 1; counter++)
            {
                if (signal[counter] > threshold)
                {
                    if ((signal[counter] > signal[counter - 1]) && (signal[counter] > signal[counter + 1]))
                    {
                        ++valley;
                        if (valley > 4)
                        {
                            multiplePeaks = true;
                            break;
                        }
                    }
                }
            }

           
            int indexMinus1 = index0 - 1;
            if (indexMinus1 < 0)
                indexMinus1 = 0;
            
            int indexPlus1 = index0 + 1;
            if (indexPlus1 > length / 2 - 1)
                indexPlus1 = length / 2 - 1;
            // Log-parabolic interpolation: with neighbour magnitudes a and b around peak p, offset
            // = 0.5 ln(b/a) / ln(p²/(ab)). E.g., a=1, p=4, b=2 gives 0.5·0.693/2.079 ≈ 0.167 bins;
            // it is skipped if any magnitude is zero, keeping the logs finite.
            if (max * signal[indexMinus1] * signal[indexPlus1] != 0)
            {
                double nume = Math.Log(Math.Abs(signal[indexPlus1] / signal[indexMinus1]));
                double denom = Math.Log(max * max / Math.Abs(signal[indexPlus1] * signal[indexMinus1]));
                maxIndex = 0.5 * nume / denom;
            }
            double indexInFreqSpec = index0 + maxIndex;



            // E.g., bin 10.167 in a 1024-point transform gives 10.167 × samplingRate / 1024.
            result2 = indexInFreqSpec * SignalGenerator.samplingRate  / length;
            if (result2 <= 0)
                return 1.0;
            return result2;
        }


        /// <summary>
        /// Same windowed transform and interpolated peak as getRoughFrequency, but it sets no
        /// flags; getFineFrequency uses it.
        /// </summary>
        public static double getFrequency(double[] signal)
        {
            int length = signal.Length;
            int maxIndexForGaussian = length - 1;
            double result1, result2;

            double maxIndex = 0.0;
            double spectrumAmp;
            double max;///ピークの高さ


            double exponent;
            exponent = -32.0;
            for (int i = 0; i < length; ++i)///ガウス窓
                signal[i] *= Math.Exp(exponent * ((double)i / (double)maxIndexForGaussian * (double)i / (double)maxIndexForGaussian - (double)i / (double)maxIndexForGaussian));

            double[] arrayPackedByRealAndImaginary = new double[length * 2];///realとimaginaryの交互にしたもの
            for (int i = 0; i < 2 * length; i += 2)///realとimaginaryの交互にする
            {
                arrayPackedByRealAndImaginary[i] = signal[i / 2];
                arrayPackedByRealAndImaginary[i + 1] = 0.0;
            }

            fourierTransform.FFT(arrayPackedByRealAndImaginary, true);///パワースペルトル

            for (int i = 0; i < length; i += 2)
            {
                int iPlus1 = i + 1;
                signal[i / 2] = Math.Sqrt(arrayPackedByRealAndImaginary[i] * arrayPackedByRealAndImaginary[i] + arrayPackedByRealAndImaginary[iPlus1] * arrayPackedByRealAndImaginary[iPlus1]);
            }
            int index0 = 0;
            max = signal[1];
            for (int counter = 1; counter < length / 2 - 1; counter++)
            {
                spectrumAmp = signal[counter];
                if (spectrumAmp > max)
                {
                    max = spectrumAmp;
                    index0 = counter;
                }
            }
            
            int indexMinus1 = index0 - 1;
            if (indexMinus1 < 0)
                indexMinus1 = 0;

            int indexPlus1 = index0 + 1;
            if (indexPlus1 > length / 2 - 1)
                indexPlus1 = length / 2 - 1;
            if (max * signal[indexMinus1] * signal[indexPlus1] != 0)
            {
                double nume = Math.Log(Math.Abs(signal[indexPlus1] / signal[indexMinus1]));
                double denom = Math.Log(max * max / Math.Abs(signal[indexPlus1] * signal[indexMinus1]));
                maxIndex = 0.5 * nume / denom;
            }
            double indexInFreqSpec = index0 + maxIndex;
            result2 = indexInFreqSpec * SignalGenerator.samplingRate / length;

            if (result2 <= 0)
                return 1.0;
            return result2;
        }


        /// <summary>
        /// Works on a 65536-point getFFTPoints result, verifying candidates against raw data
        /// through checkForFrequency. It reads data[1..9999] and uses multiplePeaks and
        /// noiseThreshold from the last getRoughFrequency call. It may return previousFrequency, or
        /// 1.0 for noise.
        /// </summary>
        public static double findFrequency(double[] signal, byte[] data)
        {
            int searchTime = 10000;
            int min = 1000;
            int max = -1000;
            int centerIndex = 0;
            int indexMax = 0;
            int indexMin = 0;
            int index0 = 0;
            for (int counter = 1; counter < searchTime; ++counter)
            {
                if (data[counter] > max)
                {
                    max = data[counter];
                    indexMax = counter;
                }
                if ((data[counter] < min))
                {
                    min = data[counter];
                    indexMin = counter;
                }
            }

            // Integer midpoint of the extremes found in the first 10000 samples.
            int center = (max + min) / 2;

            int regionBelowCenter = 0, regionUpperCenter = 0;

            // regionBelowCenter counts samples above center and regionUpperCenter those below.
            // centerIndex becomes the extreme on the less populated side; e.g., a waveform sitting
            // low with brief high pulses uses the maximum.
            for (int counter = 1; counter < searchTime; ++counter)
            {
                if (data[counter] > center)
                    ++regionBelowCenter;
                if (data[counter] < center)
                    ++regionUpperCenter;
            }
            centerIndex = indexMax;
            if (regionBelowCenter > regionUpperCenter)
            {
                centerIndex = indexMin;
                narrowHighPulse = false;
            }



            int length = signal.Length;
            int maxIndexForGaussian = length - 1;
            double result2 = 1.0;

            double maxIndex = 0.0;
            double spectrumAmp;
            double maxAmp;///ピークの高さ


            double exponent;
            exponent = -32.0;
            for (int i = 0; i < length; ++i)///ガウス窓
                signal[i] *= Math.Exp(exponent * ((double)i / (double)maxIndexForGaussian * (double)i / (double)maxIndexForGaussian - (double)i / (double)maxIndexForGaussian));



            double[] arrayPackedByRealAndImaginary = new double[length * 2];///realとimaginaryの交互にしたもの
            for (int i = 0; i < 2 * length; i += 2)///realとimaginaryの交互にする
            {
                arrayPackedByRealAndImaginary[i] = signal[i / 2];
                arrayPackedByRealAndImaginary[i + 1] = 0.0;
            }

            fourierTransform.FFT(arrayPackedByRealAndImaginary, true);///パワースペルトル

            for (int i = 0; i < length; i += 2)
            {
                int iPlus1 = i + 1;
                signal[i / 2] = Math.Sqrt(arrayPackedByRealAndImaginary[i] * arrayPackedByRealAndImaginary[i] + arrayPackedByRealAndImaginary[iPlus1] * arrayPackedByRealAndImaginary[iPlus1]);
            }


            // Copies bins 1 to length/2-2 and sorts the magnitudes ascending while carrying the
            // bin numbers. Reversing only the bin numbers makes digitizedSpectrumIndex list bins
            // from strongest to weakest.
            if ((multiplePeaks) && (Oscilloscope.timeDiv < 1000))
            {
                double[] digitizedSpectrum = new double[length / 2];
                for (int i = 1; i < digitizedSpectrum.Length - 1; i++)
                    digitizedSpectrum[i] = signal[i];
                int[] digitizedSpectrumIndex = new int[digitizedSpectrum.Length];
                for (int i = 0; i < digitizedSpectrum.Length; i++)
                    digitizedSpectrumIndex[i] = i;
                Array.Sort(digitizedSpectrum, digitizedSpectrumIndex);
                Array.Reverse(digitizedSpectrumIndex);
                index0 = digitizedSpectrumIndex[0];
                maxAmp = digitizedSpectrum[0];
                // Bins at or below 1% of the transform length (655 for 65536 points) are skipped.
                int minIndex = signal.Length / 100;
                for (int counter = 0; counter < 5000; counter++)
                {
                    int index000 = digitizedSpectrumIndex[counter];
                    if (index000 > minIndex)
                    {
                        index0 = index000;
                        maxAmp = signal[index000];
                        int indexMinus1 = index0 - 1;
                        if (indexMinus1 < 0)
                            indexMinus1 = 0;

                        int indexPlus1 = index0 + 1;
                        if (indexPlus1 > length / 2 - 1)
                            indexPlus1 = length / 2 - 1;
                        if (maxAmp * signal[indexMinus1] * signal[indexPlus1] != 0)
                        {
                            double nume = Math.Log(Math.Abs(signal[indexPlus1] / signal[indexMinus1]));
                            double denom = Math.Log(maxAmp * maxAmp / Math.Abs(signal[indexPlus1] * signal[indexMinus1]));
                            maxIndex = 0.5 * nume / denom;
                        }
                        double indexInFreqSpec = index0 + maxIndex;
                        result2 = indexInFreqSpec * SignalGenerator.samplingRate / length;
                        int reductionFactor = 1;
                        bool notFound = false;
                        // A candidate above 1000000 is checked against the samples; on failure it
                        // is divided by 2, then 3, cumulatively (12000000 → 6000000 → 2000000 →
                        // 500000). notFound turning true means a candidate passed and ends the
                        // search; otherwise result2 keeps the last candidate's value.
                        while (result2 > 1000000)
                        {
                            if (checkForFrequency(result2, data, centerIndex, center))//検証
                            {
                                notFound = true;
                                break;
                            }
                            reductionFactor++;
                            result2 /= reductionFactor;
                        }
                        if (notFound)
                            break;
                    }
                }
            }
            else
            {
                index0 = 1;
                maxAmp = noiseThreshold;

                // Low-band path: the strongest bin from 2 to length/8-1 above noiseThreshold; if
                // none exceeds it, index0 stays 1 with maxAmp at the threshold.
                for (int counter = 2; counter < length / 8; counter++)
                {
                    spectrumAmp = signal[counter];
                    if (spectrumAmp > maxAmp)
                    {
                        maxAmp = spectrumAmp;
                        index0 = counter;
                    }
                }


                // Local maxima above 70% of maxAmp are counted. From the third such peak on,
                // index0 becomes the first, lowest-frequency one, while maxAmp keeps the strongest
                // bin's value for interpolation.
                double threshold = 0.3 * maxAmp;
                int indexOfPlateau = 1;
                int counterOfPeaks = 1;
                for (int counter = 2; counter < length / 2; counter++)
                {
                    if (maxAmp - signal[counter] < threshold)
                    {
                        if ((signal[counter] > signal[counter - 1]) && (signal[counter] > signal[counter + 1]))
                        {
                            if (counterOfPeaks == 1)
                                indexOfPlateau = counter;
                            counterOfPeaks++;
                            if (counterOfPeaks > 3)
                            {
                                index0 = indexOfPlateau;

                                // Counts bins in the half spectrum above maxAmp/50; more than
                                // length/4, i.e. over half of them, marks the signal noisy and
                                // returns 1.0.
                                int counterForNoise = 0;
                                for (int i = 0; i < length / 2; ++i)
                                {
                                    if (signal[i] > maxAmp / 50)
                                    {
                                        counterForNoise++;
                                        if (counterForNoise > length / 4)
                                            break;
                                    }
                                }


                                if (counterForNoise > length / 4)
                                {
                                    signalIsNoisy = true;
                                    return 1.0;
                                }
                            }
                        }
                    }
                }

                int indexMinus1 = index0 - 1;
                if (indexMinus1 < 0)
                    indexMinus1 = 0;

                int indexPlus1 = index0 + 1;
                if (indexPlus1 > length / 2 - 1)
                    indexPlus1 = length / 2 - 1;
                if (maxAmp * signal[indexMinus1] * signal[indexPlus1] != 0)
                {
                    double nume = Math.Log(Math.Abs(signal[indexPlus1] / signal[indexMinus1]));
                    double denom = Math.Log(maxAmp * maxAmp / Math.Abs(signal[indexPlus1] * signal[indexMinus1]));
                    maxIndex = 0.5 * nume / denom;
                }
                double indexInFreqSpec = index0 + maxIndex;
                result2 = indexInFreqSpec * SignalGenerator.samplingRate / length;
                // This path returns directly, skipping the harmonic test and the history filter.
                return result2;
            }


            // Tests multiples 2 to 9 of result2 below Nyquist; the largest that passes
            // checkForFrequency is used.
            int multiple = 1;
            for (int counter = 2; counter < 10; counter++)
            {
                double fre = counter * result2;
                if (fre < SignalGenerator.Nyquist)
                    if (checkForFrequency(fre, data, centerIndex, center))
                        multiple = counter;
            }



            double frequency = multiple * result2;


            // Shifts the history one place, dropping the oldest value.
            double[] temp = new double[narrowPulseFrequencies.Length];
            for (int n = 0; n < narrowPulseFrequencies.Length; ++n)
                temp[n] = narrowPulseFrequencies[n];

            for (int n = 1; n < narrowPulseFrequencies.Length; ++n)
                narrowPulseFrequencies[n] = temp[n - 1];

            narrowPulseFrequencies[0] = frequency;
            bool change = false;
            // Any older value more than 10000 away rejects the new one, so a value is accepted
            // only after 14 consecutive calls agree. Because the history starts at zero, the first
            // 13 calls return previousFrequency unless the frequency is at most 10000.
            for (int n = 1; n < narrowPulseFrequencies.Length; ++n)
                if (Math.Abs(frequency - narrowPulseFrequencies[n]) > 10000)
                    change = true;
            if (change)
            {
                return previousFrequency;
            }

            previousFrequency = frequency;
            return frequency;
        }


        /// <summary>
        /// Starting at sample index0, looks for nine more samples whose times fall whole periods
        /// later, each with a small offset. Returns true only if none of those nine lies below
        /// average; the local N shadows the field.
        /// </summary>
        private static bool checkForFrequency(double frequnecy, byte[] data, int index0, double average)
        {
            int N = 10;
            double period = 1.0 / frequnecy;
            int[] result = new int[N];
            int[] index = new int[N];

            double samplingTime0 = 1e-8;
            double  samplingInterval = samplingTime0 / SignalGenerator.numData;

            index[0] = index0;
            result[0] = data[index[0]];
            // Period expressed in samples.
            double phase1000 = period / SignalGenerator.samplingTime;

            // Tolerance in seconds grows with log base 4 of the period, capped at 4e-10. E.g., a
            // 1e-6 period gives log4(450) ≈ 4.41, so 3.8e-12 × (0.75·4.41 + 1) × 1.09 ≈ 1.78e-11.
            double acceptanceAngle = 3.8e-12 * (Math.Log(450000000.0 * period, 4.0) * 0.75 + 1.0) * Math.Pow(1.09, 1);
            if (acceptanceAngle > 4e-10)
                acceptanceAngle = 4e-10;
            double acceptableRange = acceptanceAngle / SignalGenerator.samplingTime;
            for (int counter = 1; counter < N; ++counter)
            {
                int newIndex = SignalGenerator.memorySize;
                double acceptableRange1 = acceptableRange;

                // Shifts the start by (counter - 5) sampling intervals, -4 to +4, then steps whole
                // periods until a position lies within acceptableRange1 of a whole index. If none
                // is found before memorySize, the slot stays memorySize and the search repeats
                // with double tolerance.
                while (newIndex > SignalGenerator.memoryLastIndex)
                {
                    double a = counter * samplingInterval - 5 * samplingInterval;
                    index[counter] = SignalGenerator.memorySize;
                    double newIndex1 = index[0] + a / SignalGenerator.samplingTime;
                    int newIndexCounter = 0;
                    int newIndex2 = 0;
                    while (newIndex2 < SignalGenerator.memorySize)
                    {
                        double currectNewIndex = newIndexCounter * phase1000 + newIndex1;
                        newIndex2 = (int)currectNewIndex;
                        if (Math.Abs(currectNewIndex - newIndex2) < acceptableRange1)
                        {
                            index[counter] = newIndex2;
                            break;
                        }
                        int newIndex3 = newIndex2 + 1;
                        if (Math.Abs(newIndex3 - currectNewIndex) < acceptableRange1)
                        {
                            index[counter] = newIndex3;
                            break;
                        }
                        // Stepping more than memorySize periods falls back to the reference sample
                        // itself.
                        if (newIndexCounter > SignalGenerator.memorySize)
                        {
                            index[counter] = index[0];
                            break;
                        }
                        ++newIndexCounter;
                    }
                    newIndex = index[counter];
                    acceptableRange1 *= 2;
                }
            }

            for (int counter = 0; counter < N; ++counter)
                result[counter] = data[index[counter]];

            int lowCounter = 0;
            // factor is 0, so a single sample below average fails the test.
            int factor = 0;
            for (int counter = 1; counter < N; ++counter)
            {
                if (result[counter] < average)
                    lowCounter++;
                if (lowCounter > factor)
                    break;
            }
            if (lowCounter > factor)
                return false;

            return true;
        }
    }
}
