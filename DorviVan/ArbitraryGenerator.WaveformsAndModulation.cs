/*
 * Builds the sample tables that the arbitrary generator loads into its waveform memory.
 * findSamplingRate picks a per-period sample count (hardwareMemorySize) and a sampling rate, and
 * then a generator method fills the shared static signal array, usually over hardwareMemorySize
 * entries around digitalHalfScale. getModulatingSignal routes modulated output to the
 * high-frequency AM path, the analog path (AM, FM or burst) or the shift-keying path (PSK, FSK,
 * ASK). Each of these first builds a message or carrier period with the same generators and then
 * rebuilds signal and hardwareMemorySize around it. Much of the state is shared static fields
 * (hardwareMemorySize, arbSamplingFreq, messageSignalPhase, modualtionMessageSignal), so the size
 * and rate must be set before a generator runs, and several methods overwrite them as they go.
 * Rate and divider changes reach the device through sendSamplingfreq and the USBDevice calls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;

namespace DorviVan
{
    public partial class ArbitraryGenerator : Window
    {
        /// <summary>
        /// Derives hardwareMemorySize, the samples in one period, as round(sampling frequency /
        /// signal frequency), then sets arbSamplingFreq = hardwareMemorySize * frequency so one
        /// period fits the memory exactly, and sends that rate. Example: at 100 MHz and 30 kHz the
        /// count is 3333 and the rate becomes 3333 * 30000 = 99.99 MHz. Generators called
        /// afterwards read hardwareMemorySize, arbSamplingFreq and sineIsSpreadOverManyCycles from
        /// here.
        /// </summary>
        private static void findSamplingRate()
        {
            double localSignalFrequency = signalFrequency;

            // In demo setup without the logger the frequency is rescaled by
            // defaultSamplingFrequency / SignalGenerator.samplingRate, so outside burst mode the
            // count below comes out as SignalGenerator.samplingRate / signalFrequency.
            if (calibrationWindow.setUpIsForDemo == true && Menu.logger == false)
            {
                localSignalFrequency = signalFrequency * (defaultSamplingFrequency / SignalGenerator.samplingRate);
            }
            double localSamplingFrequency = defaultSamplingFrequency;
            // Burst output uses its own sampling frequency, which getBurst may change before it
            // regenerates the buffer.
            if (burst == true)
            {
                localSamplingFrequency = burstSamplingFrequency;
            }
            // When the frequency is zero this value is not used, because the branch below returns
            // first.
            long localMemorySize = (long)Math.Round(localSamplingFrequency / localSignalFrequency);
            // A zero frequency or signalIndex 10000 takes the whole memory (arbDataSize - 1
            // samples) at the default rate and skips all period fitting.
            if (localSignalFrequency == 0 || signalIndex == 10000)
            {
                hardwareMemorySize = arbSignalPlot.arbDataSize - 1;
                arbSamplingFreq = defaultSamplingFrequency;
                
                sendSamplingfreq(arbSamplingFreq);
                return;
            }
            // A period longer than the memory is cut to arbDataSize - 1 samples, so the final rate
            // N * f falls below the default and one period still fills the memory.
            if (localMemorySize >= arbSignalPlot.arbDataSize)
            {
                long localMemorySizeL = arbSignalPlot.arbDataSize - 1;
                localMemorySize = localMemorySizeL;
            }
            // Message indices 1, 2 and 3 are square, pulse and triangle in the switch further
            // down; these and signal indices 1, 20 and 44 get an even count so the two halves of
            // the period can be equal. If the even count pushes the rate past maxRate, two samples
            // are dropped and the count stays even.
            if (signalIndex == 1 || signalIndex == 20 || signalIndex == 44 ||
                messageSignalIndex == 1 || messageSignalIndex == 2 || messageSignalIndex == 3)
            {
                if (localMemorySize % 2 == 1)
                {
                    localMemorySize++;
                }
                arbSamplingFreq = localMemorySize * localSignalFrequency;
                if (arbSamplingFreq > maxRate)
                {
                    localMemorySize = localMemorySize - 2;
                }
            }
            // Sinc (message index 6) and signalIndex 40 need an odd count, because getSinc mirrors
            // around a centre sample; the +1 is taken back by 2 if it would exceed the memory.
            if (localMemorySize % 2 == 0)
            {
                if (messageSignalIndex == 6 || signalIndex == 40)
                {
                    localMemorySize = localMemorySize + 1;
                    if (localMemorySize > arbSignalPlot.arbDataSize)
                    {
                        localMemorySize = localMemorySize - 2;
                    }
                }
            }

            hardwareMemorySize = (int)localMemorySize;
            arbSamplingFreq = hardwareMemorySize * localSignalFrequency;
            sineIsSpreadOverManyCycles = false;
            int sineSignalPeriod = 1;
            // Sine (signalIndex 0) with a period shorter than the memory fills the whole memory
            // with several cycles instead. The rate is chosen so the memory holds a whole number
            // of cycles: cycles = (int)(N / ratio), rate = f * N / cycles. Example with N = 4095,
            // a 100 MHz default and f = 3 MHz: ratio 33.33 has a fraction below 0.5 and becomes
            // 33.83, cycles = 121, rate = 3e6 * 4095 / 121 ≈ 101.5 MHz.
            if (signalIndex == 0 && hardwareMemorySize < arbSignalPlot.arbDataSize - 1)
            {
                hardwareMemorySize = arbSignalPlot.arbDataSize - 1;
                double modifyingSamplingRate = defaultSamplingFrequency;               
                double ratio = modifyingSamplingRate / localSignalFrequency;
                sineSignalPeriod = (int)(hardwareMemorySize / ratio);

                // Adding 0.5 to a ratio whose fraction is below one half lowers the cycle count
                // computed next, which raises the resulting rate.
                if ((ratio - (int)ratio) < 0.5)
                {
                    double tempRatio = ratio + 0.5;
                    modifyingSamplingRate = localSignalFrequency * tempRatio;
                }
                ratio = modifyingSamplingRate / localSignalFrequency;
                sineSignalPeriod = (int)(hardwareMemorySize / ratio);

                arbSamplingFreq = localSignalFrequency * hardwareMemorySize / sineSignalPeriod;
                sineIsSpreadOverManyCycles = true;
                // If the many-cycle rate is above maxRate, the one-period count is recomputed and
                // the flag is cleared, so the block below restores the single-period layout.
                if (arbSamplingFreq > maxRate)
                {
                    localMemorySize = (long)Math.Round(localSamplingFrequency / localSignalFrequency);
                    sineIsSpreadOverManyCycles = false;
                }
            }
            if (sineIsSpreadOverManyCycles == false)
            {
                hardwareMemorySize = (int)localMemorySize;
                arbSamplingFreq = hardwareMemorySize * localSignalFrequency;
            }            
            sendSamplingfreq(arbSamplingFreq);
            // A count of at least 1 keeps the generators' loops and divisions by
            // hardwareMemorySize valid; the rate has already been sent, so this floor does not
            // change it.
            if (hardwareMemorySize == 0)
            {
                hardwareMemorySize = 1;
            }
        }
        /// <summary>
        /// Fills one period with a constant DAC code; entries past hardwareMemorySize keep their
        /// old values.
        /// </summary>
        private static void getDC(int inputToTheArbDac)
        {
            for (int i = 0; i < hardwareMemorySize; i++)
            {
                signal[i] = inputToTheArbDac;
            }
        }
        /// <summary>
        /// Writes digitalPeak * sin(...) + digitalHalfScale, so codes span digitalHalfScale ±
        /// digitalPeak, with messageSignalPhase in degrees as the start phase.
        /// </summary>
        private static void getSine()
        {
            // In spread mode, set by findSamplingRate, the step is 2π * f / arbSamplingFreq and
            // all arbDataSize entries are written, giving the whole number of cycles that rate was
            // chosen for; otherwise one cycle covers hardwareMemorySize samples.
            if (sineIsSpreadOverManyCycles == true)
            {
                double phaseRadians = messageSignalPhase * Math.PI / 180.0;
                double tmpArg = 2.0 * Math.PI / (arbSamplingFreq / signalFrequency);
                for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                {
                    signal[i] = (int)(digitalPeak * Math.Sin(tmpArg * i + phaseRadians) + digitalHalfScale);
                }
                
                return;
            }
            double arg = 2.0 * Math.PI / hardwareMemorySize;
            double phaseRadian = messageSignalPhase * Math.PI / 180.0;           
            for (int i = 0; i < hardwareMemorySize; i++)
            {
                signal[i] = (int)(digitalPeak * Math.Sin(arg * i + phaseRadian) + digitalHalfScale);
            }
        }
        /// <summary>
        /// Quantises the duty cycle to whole samples: adjustedData = round(duty% * N), and
        /// adjustedDutyCycle = 100 * adjustedData / N with integer division. The two loops move the
        /// requested duty one percent at a time until the quantised value lies between
        /// dutyCycleLowerLimit and dutyCycleUpperLimit. Example with N = 7 and 50 %: 3.5 rounds to
        /// 4, adjusted = 400 / 7 = 57, mark = 57 * 7 / 100 = 3, so 3 high samples and 4 low ones.
        /// </summary>
        private static void getSquare()
        {
            int localSquareDutyCycle = dutyCycle;
            double tempData = 0.01 * localSquareDutyCycle * hardwareMemorySize;
            int adjustedData = (int)Math.Round(tempData);
            adjustedDutyCycle = 100 * adjustedData / hardwareMemorySize;
            while (adjustedDutyCycle > dutyCycleUpperLimit)
            {
                localSquareDutyCycle--;
                tempData = 0.01 * localSquareDutyCycle * hardwareMemorySize;
                adjustedData = (int)Math.Round(tempData);
                adjustedDutyCycle = 100 * adjustedData / hardwareMemorySize;
            }
            while (adjustedDutyCycle < dutyCycleLowerLimit)
            {
                localSquareDutyCycle++;
                tempData = 0.01 * localSquareDutyCycle * hardwareMemorySize;
                adjustedData = (int)Math.Round(tempData);
                adjustedDutyCycle = 100 * adjustedData / hardwareMemorySize;
            }
            int mark = (adjustedDutyCycle * hardwareMemorySize) / 100;
            // The output is bipolar around digitalHalfScale: samples before mark sit at
            // +digitalPeak, the rest at -digitalPeak.
            int dataPointAbove = digitalPeak + digitalHalfScale;
            int dataPointBelow = -digitalPeak + digitalHalfScale;
            for (int i = 0; i < hardwareMemorySize; i++)
            {
                if (i >= mark)
                {
                    signal[i] = dataPointBelow;
                }
                else
                {
                    signal[i] = dataPointAbove;
                }
            }
            // previousDutyCycle records the requested duty, not the quantised one.
            previousDutyCycle = dutyCycle;

        }
        /// <summary>
        /// Uses the same duty quantisation as getSquare; only the low level differs.
        /// </summary>
        private static void getPulse()
        {
            int localSquareDutyCycle = dutyCycle;
            double tempData = 0.01 * localSquareDutyCycle * hardwareMemorySize;
            int adjustedData = (int)Math.Round(tempData);
            adjustedDutyCycle = 100 * adjustedData / hardwareMemorySize;
            while (adjustedDutyCycle > dutyCycleUpperLimit)
            {
                localSquareDutyCycle--;
                tempData = 0.01 * localSquareDutyCycle * hardwareMemorySize;
                adjustedData = (int)Math.Round(tempData);
                adjustedDutyCycle = 100 * adjustedData / hardwareMemorySize;
            }
            while (adjustedDutyCycle < dutyCycleLowerLimit)
            {
                localSquareDutyCycle++;
                tempData = 0.01 * localSquareDutyCycle * hardwareMemorySize;
                adjustedData = (int)Math.Round(tempData);
                adjustedDutyCycle = 100 * adjustedData / hardwareMemorySize;
            }
            int mark = (adjustedDutyCycle * hardwareMemorySize) / 100;
            int dataPointAbove = digitalPeak + digitalHalfScale;
            // The low level is digitalHalfScale rather than the negative peak, so the pulse swings
            // only between midscale and digitalHalfScale + digitalPeak.
            int dataPointBelow = digitalHalfScale;
            for (int i = 0; i < hardwareMemorySize; i++)
            {
                if (i >= mark)
                {
                    signal[i] = dataPointBelow;
                }
                else
                {
                    signal[i] = dataPointAbove;
                }
            }
            previousDutyCycle = dutyCycle;

        }
        /// <summary>
        /// Noise runs at a fixed rate 5 MHz above the default sampling frequency, sent here,
        /// whatever findSamplingRate chose. Outside burst mode it takes the whole memory; in burst
        /// mode hardwareMemorySize is kept, but all arbDataSize entries are written in both cases.
        /// </summary>
        private static void getNoise()
        {
            arbSamplingFreq = defaultSamplingFrequency + 5000000;
            sendSamplingfreq(arbSamplingFreq);
            Random r = new Random();
            if (burst == false)
            {
                hardwareMemorySize = arbSignalPlot.arbDataSize - 1;
            }
            for (int i = 0; i < arbSignalPlot.arbDataSize ; i++)
            {
                // NextDouble() - 0.5 lies in [-0.5, 0.5), so the codes are uniform over about
                // digitalHalfScale ± 1.57 * digitalPeak (π / 2 times the peak).
                signal[i] = (int)(Math.PI * (r.NextDouble() - 0.5) * digitalPeak) + digitalHalfScale;
            }
            
        }
        /// <summary>
        /// Rises from 0 to digitalPeakToPeak over the first dutyCycle percent of the period and
        /// falls back toward 0 over the rest; unlike sine and square, it starts at code 0 rather
        /// than around digitalHalfScale.
        /// </summary>
        private static void getTriangle()
        {
            int dutyCycleAmp = dutyCycle * hardwareMemorySize / 100;
            int AbDutyCycleA = (hardwareMemorySize - dutyCycleAmp);
            double aS = (1.0 * digitalPeakToPeak) / dutyCycleAmp;
            double dS = (1.0 * digitalPeakToPeak) / AbDutyCycleA;
            // tmp2 puts the falling line through digitalPeakToPeak at i = dutyCycleAmp and through
            // 0 at i = N, since tmp2 - N * dS = digitalPeakToPeak - dS * (N - dutyCycleAmp) = 0.
            // Example: N = 100 at 25 % rises by ptp / 25 per sample, then falls from ptp at i = 25
            // by ptp / 75 per sample.
            int tmp2 = (int)(digitalPeakToPeak + (dS * dutyCycleAmp));
            for (int i = 0; i < hardwareMemorySize; i++)
            {
                if (i < dutyCycleAmp)
                {
                    signal[i] = (int)(aS * i);
                }
                else
                {
                    signal[i] = (int)(tmp2 - i * dS);
                }
            }
            previousDutyCycle = dutyCycle;
        }
        /// <summary>
        /// Steps down from digitalPeakToPeak by ptp / N per sample, so the last sample is one step
        /// above 0 and the next period restarts at the top.
        /// </summary>
        private static void getRampFalling()
        {
            double dS = (1.0 * digitalPeakToPeak) / hardwareMemorySize;
            for (int i = 0; i < hardwareMemorySize; i++)
            {
                signal[i] = (int)(digitalPeakToPeak - dS * i);
            }
        }
        /// <summary>
        /// Starts at 0 and ends one step below digitalPeakToPeak, so repeated periods join without
        /// a doubled sample.
        /// </summary>
        private static void getRampRising()
        {
            double dS = (1.0 * digitalPeakToPeak) / hardwareMemorySize;
            for (int i = 0; i < hardwareMemorySize; i++)
            {
                signal[i] = (int)(dS * i);
            }
        }
        /// <summary>
        /// Builds sin(x)/x centred at halfIndex, with x stepping by 2π * zeroCrossings / N, so each
        /// side reaches about x = π * zeroCrossings and holds that many zero crossings. The right
        /// half is computed and copied to the left, and these writes reach index 2 * halfIndex,
        /// which lies inside the buffer when N is odd, as findSamplingRate and
        /// getHighFrequencyAMSignal arrange for message index 6. Example: N = 9, halfIndex = 4, i =
        /// 1..4 fills indices 5..8 and 3..0.
        /// </summary>
        private static void getSinc()
        {
            int[] tempSignal = new int[hardwareMemorySize];
            double arg = 2 * Math.PI * zeroCrossings / hardwareMemorySize;
            int halfIndex = hardwareMemorySize / 2;
            int maximum = digitalPeak + digitalHalfScale;
            int halfRange = halfIndex + 1;

            tempSignal[halfIndex] = maximum;
            double x;
            for (int i = 1; i < halfRange; i++)
            {
                x = i * arg;
                tempSignal[halfIndex + i] = (int)(digitalPeak * Math.Sin(x) / x + digitalHalfScale);
                tempSignal[halfIndex - i] = tempSignal[i + halfIndex];
            }
            // The smallest code is searched only on the right half, because the left is a copy;
            // the search starts from the peak and stops before the last sample.
            int minimum = maximum;
            for (int i = 1; i < halfIndex; i++)
            {
                if (tempSignal[i + halfIndex] < minimum)
                {
                    minimum = tempSignal[i + halfIndex];
                }
            }
            // Shifting by the minimum puts the lowest lobe at code 0;
            // sincFunctionAmplitudeCorrectionFactor then scales the whole curve.
            for (int i = 0; i < hardwareMemorySize; i++)
            {
                signal[i] = tempSignal[i] - minimum;
                signal[i] = (int)(signal[i] * sincFunctionAmplitudeCorrectionFactor);
            }
            previousZeroCrossings = zeroCrossings;
        }
        /// <summary>
        /// Rises as digitalPeakToPeak * (1 - e^(-i * tmpP)) from 0, where tmpP = dampingFactor / N
        /// sets how close to full scale the curve gets within one period.
        /// </summary>
        private static void getExponentRising()
        {
            double tmpP = dampingFactor / hardwareMemorySize;
            for (int i = 0; i < hardwareMemorySize; i++)
            {
                signal[i] = (int)((digitalPeakToPeak) - (digitalPeakToPeak) * Math.Pow(Math.E, -i * tmpP));
            }
            previousDampingfactor = dampingFactor;
        }
        /// <summary>
        /// Decays from digitalPeakToPeak as digitalPeakToPeak * e^(-i * tmpP), the mirror of
        /// getExponentRising with the same per-sample rate.
        /// </summary>
        private static void getExponentFalling()
        {
            double tmpP = dampingFactor / hardwareMemorySize;
            for (int i = 0; i < hardwareMemorySize; i++)
            {
                signal[i] = (int)((digitalPeakToPeak) * Math.Pow(Math.E, -i * tmpP));
            }
            previousDampingfactor = dampingFactor;
        }
        /// <summary>
        /// Assembles one heartbeat from fractions of the period: P wave over 7.5 to 17.5 % (0.15
        /// and 0.35 of half the period), Q dip 40 to 45 %, R rise 45 to 50 %, R fall 50 to 55 %, S
        /// return 55 to 60 %, baseline 60 to 65 %, T wave 65 to 85 %, and baseline everywhere else.
        /// Segments join without steps: Q ends near -0.07 peak where the R rise starts, R peaks at
        /// digitalPeak, and the fall ends near -0.15 peak where the S return begins.
        /// </summary>
        private static void getCardiac()
        {
            int[] tempSignal = new int[hardwareMemorySize];

            // Define regions for P, QRS, and T waves
            int halfIndex = hardwareMemorySize / 2;
            int pStart = (int)(0.15 * halfIndex); // P wave start
            int pEnd = (int)(0.35 * halfIndex);   // P wave end
            int qStart = (int)(0.40 * (hardwareMemorySize)); // QRS start
            int qEnd = (int)(0.45 * (hardwareMemorySize));   // QRS Q peak
            int rStart = (int)(0.50 * (hardwareMemorySize)); // QRS R peak
            int rEnd = (int)(0.55 * (hardwareMemorySize));   // QRS S+ Peak
            int sStart = (int)(0.60 * (hardwareMemorySize)); // S
            int tStart = (int)(0.65 * (hardwareMemorySize)); // T wave start
            int tEnd = (int)(0.85 * (hardwareMemorySize));   // T wave end

            // Generate PQRST waveform
            double pWaveFraction = 0.1;
            double qWaveFraction = 0.07; // Reduced Q amplitude
            double rWaveFraction = 0.15;
            double tWaveFraction = 0.2;

            for (int i = 0; i < hardwareMemorySize; i++)
            {
                tempSignal[i] = digitalHalfScale; // Baseline

                if (i >= pStart && i < pEnd)
                {
                    // Smooth P wave
                    double localArg = (i - pStart) / (double)(pEnd - pStart + 1);
                    // sin(π * (1 - a)^0.8) is 0 at both ends of the segment and peaks where (1 -
                    // a)^0.8 = 0.5, about a = 0.58, so the P and T bumps lean toward their later
                    // side.
                    tempSignal[i] += (int)(pWaveFraction * digitalPeakToPeak * Math.Sin(Math.PI * Math.Pow(1 - localArg, 0.8)));
                }
                else if (i >= qStart && i < qEnd)
                {
                    // Small Q dip
                    double localArg = (i - qStart) / (double)(qEnd - qStart + 1);
                    tempSignal[i] += (int)(-qWaveFraction * digitalPeak * localArg);
                }
                else if (i >= qEnd && i < rStart)
                {
                    // R wave rise
                    double localArg = (i - qEnd) / (double)(rStart - qEnd + 1);
                    tempSignal[i] += (int)((1 + qWaveFraction) * digitalPeak * localArg - qWaveFraction * digitalPeak);
                }
                else if (i >= rStart && i < rEnd)
                {
                    // R wave fall
                    double localArg = (i - rStart) / (double)(rEnd - rStart + 1);
                    tempSignal[i] += (int)((1 + rWaveFraction) * digitalPeak * (1 - localArg) - rWaveFraction * digitalPeak);
                }
                else if (i >= rEnd && i < sStart)
                {
                    // Go back to S dip
                    double localArg = (i - rEnd) / (double)(sStart - rEnd + 1);
                    tempSignal[i] += (int)(-rWaveFraction * digitalPeak * (1 - localArg));
                }
                else if (i >= tStart && i < tEnd)
                {
                    // Smooth T wave
                    double localArg = (i - tStart) / (double)(tEnd - tStart + 1);
                    tempSignal[i] += (int)(tWaveFraction * digitalPeak * Math.Sin(Math.PI * Math.Pow(1 - localArg, 0.8)));
                }
            }
            // Shift signal to align minimum to 0
            int minimum = digitalPeakToPeak;
            // The search starts at digitalPeakToPeak and finds the deepest point, near the end of
            // the R fall; shifting by it moves that point to 0 before
            // cardiacFunctionAmplitudeCorrectionFactor scales the result.
            for (int i = 0; i < hardwareMemorySize; i++)
            {
                if (tempSignal[i] < minimum)
                {
                    minimum = tempSignal[i];
                }
            }
            for (int i = 0; i < hardwareMemorySize; i++)
            {
                signal[i] = tempSignal[i] - minimum; // Shift signal so minimum is 0.0
                signal[i] = (int)(signal[i] * cardiacFunctionAmplitudeCorrectionFactor);
            }
        }
        /// <summary>
        /// Produces conventional AM over proposedHardwareMemorySize samples: (digitalPeak +
        /// message) * sin(i * fCarrier), scaled by 1 / (1 + mHat) and offset by digitalHalfScale.
        /// getAnalogModulatingSignal prepares the message (already multiplied by mHat), fCarrier
        /// and proposedHardwareMemorySize first. Example with mHat = 0.5: the envelope peaks at 1.5
        /// * digitalPeak, and the factor 1 / 1.5 brings it back to digitalPeak.
        /// </summary>
        private static void getAM()
        {
            double mHat = modulationIndex / 100.0;
            double[] cmHardwareMemorySize = new double[arbSignalPlot.arbDataSize]; // This is the carrier signal after being contaminated with the mesage signal

            // Conventional Am modulation
            double localMessageSignalDisplacement = messageSignalPhase / 360.0 * hardwareMemorySize;
            // The phase is applied as a sample shift of phase / 360 * N; it is zeroed for sine,
            // which applies its phase inside getSine, and for noise and user data.
            if (messageSignalIndex == 0)
            {
                localMessageSignalDisplacement = 0;   // in the case of a sine wave restore it to 0 
            }
            if (messageSignalIndex == 10 || messageSignalIndex == 11)
            {
                localMessageSignalDisplacement = 0;
            }
            // Rotates the message into a new arbDataSize-long array, reading
            // modualtionMessageSignal modulo its own length, then replaces the field with it, so
            // later reads at i % N see the shifted message.
            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                int j = (int)((i + localMessageSignalDisplacement) % hardwareMemorySize);
                int k = j % modualtionMessageSignal.Length;
                cmHardwareMemorySize[i] = (int)(modualtionMessageSignal[k]);
            }
            modualtionMessageSignal = cmHardwareMemorySize;
            for (int i = 0; i < proposedHardwareMemorySize; i++)
            {
                signal[i] = (int)((digitalPeak + modualtionMessageSignal[i % hardwareMemorySize]) * Math.Sin(i * fCarrier));
                signal[i] = (int)(signal[i] * (1 / (1 + mHat))) + digitalHalfScale;
            }
            // The message period is stored as the trigger location before hardwareMemorySize is
            // widened to the whole multi-period buffer; the other order would store the widened
            // value.
            modulationTriggerMemoryLocation = hardwareMemorySize;
            hardwareMemorySize = proposedHardwareMemorySize;
        }
        /// <summary>
        /// Adds the message to the carrier's phase, sin(i * fCarrier + message / digitalPeak), so a
        /// message of ±mHat * digitalPeak moves the phase by ±mHat radians while the amplitude
        /// stays digitalPeak around digitalHalfScale. The rotated message fills only the first N
        /// entries of a fresh array, which are the only ones the i % N lookups read.
        /// </summary>
        private void getFM()
        {
            double[] tempSignal = new double[arbSignalPlot.arbDataSize];
            double localMessageSignalDisplacement = messageSignalPhase / 360.0 * hardwareMemorySize;
            if (messageSignalIndex == 0)
            {
                localMessageSignalDisplacement = 0;   // in the case of a sine wave restore it to 0 
            }
            if (messageSignalIndex == 10 || messageSignalIndex == 11)
            {
                localMessageSignalDisplacement = 0;
            }

            for (int i = 0; i < hardwareMemorySize; i++)
            {
                int j = (int)((i + localMessageSignalDisplacement) % hardwareMemorySize);
                tempSignal[i] = (int)(modualtionMessageSignal[j]);
            }
            modualtionMessageSignal = tempSignal;
            for (int i = 0; i < proposedHardwareMemorySize; i++)
            {
                signal[i] = (int)((digitalPeak * (Math.Sin(i * fCarrier + modualtionMessageSignal[i % hardwareMemorySize] / digitalPeak))) + digitalHalfScale);
            }
            modulationTriggerMemoryLocation = hardwareMemorySize;
            hardwareMemorySize = proposedHardwareMemorySize;
        }
        /// <summary>
        /// PSK, FSK and ASK all run getshiftkeyingSignal; the PSK and ASK flags read there tell
        /// them apart.
        /// </summary>
        private void getPSK()
        {
            getshiftkeyingSignal();
        }
        private void getFSK()
        {
            getshiftkeyingSignal();
        }
        /// <summary>
        /// Fills the memory with one keying cycle: the first half holds the carrier waveform and
        /// the second half the hop waveform, each tiled from one of its own periods. It picks the
        /// sampling rate so a state fits the memory, sends it when it changed, sizes each period
        /// with the same even and odd rules as findSamplingRate, and reuses
        /// getSignalSelectedFromArbMessageSignal for both halves, overwriting hardwareMemorySize
        /// and messageSignalPhase along the way. In gated mode the split is exactly half of
        /// arbDataSize.
        /// </summary>
        private void getshiftkeyingSignal()
        {
            double localShiftKeyingRate = shiftKeyingRate;

            int activeStateWidth;

            // Free-running PSK snaps the keying rate so each state holds a whole, even number of
            // carrier cycles, at least 2. Example: a 1 MHz carrier keyed at 300 kHz gives 3
            // cycles, raised to 4, so the rate becomes 250 kHz.
            if (PSK && shiftKeyingGated == false)
            {
                activeStateWidth = (int)(digitalModulationCarrierFrequency / localShiftKeyingRate);
                if (activeStateWidth == 0)
                {
                    activeStateWidth = 2;
                }
                if (activeStateWidth % 2 == 1)
                {
                    activeStateWidth++;
                }
                    localShiftKeyingRate = digitalModulationCarrierFrequency / activeStateWidth;
            }

            int localActiveStateWidth = (int)(arbSamplingFreq / localShiftKeyingRate);

            if (shiftKeyingGated == false)
            {
                // If one state would exceed the memory, the rate is scaled by arbDataSize / width
                // so the state fills the memory exactly.
                if (localActiveStateWidth > arbSignalPlot.arbDataSize)
                {
                    double sFactor = 1.0 * arbSignalPlot.arbDataSize / localActiveStateWidth;
                    arbSamplingFreq *= sFactor;
                }
            }
            else
            {
                double localCarrierFrequency = digitalModulationCarrierFrequency;
                
                // Gated mode sizes from the lower of carrier and hop frequency, whose period is
                // the longer one, and scales the rate so that period fits half the memory.
                if (digitalModulationHopFrequency < localCarrierFrequency)
                {
                    localCarrierFrequency = digitalModulationHopFrequency;
                }
 
                int localCarrierOrHopActiveStateWidth = (int)(arbSamplingFreq / localCarrierFrequency);

                if (localCarrierOrHopActiveStateWidth > (arbSignalPlot.arbDataSize / 2))
                {
                    // The scale is computed from the width compared on the line above.
                    double sFactor = 1.0 * ((arbSignalPlot.arbDataSize / 2)) / localCarrierOrHopActiveStateWidth;
                    arbSamplingFreq *= sFactor;
                }

            }


            // The rate is sent only when it differs from the last value sent from here, so
            // regenerating at an unchanged rate writes nothing to the device.
            if (arbSamplingFreq != previousShiftKeyingSamplingRate)
            {
                sendSamplingfreq(arbSamplingFreq);
            }

            previousShiftKeyingSamplingRate = arbSamplingFreq;


            // Recomputed with the rate as it stands after any scaling above.
            localActiveStateWidth = (int)(arbSamplingFreq / localShiftKeyingRate);

            if (shiftKeyingGated == true)
            {
                localActiveStateWidth = arbSignalPlot.arbDataSize;    // so when gating, the carrier spans the whole memory size
            }

            int localHalfActiveStateWidth = localActiveStateWidth / 2;

            if (localHalfActiveStateWidth % 2 == 1)
            {
                localHalfActiveStateWidth = localHalfActiveStateWidth + 1;      // so if it happes that floor's result is odd, we wil use the next even number instead
            }

            //otherwise localHalfActiveStateWidth is already even
            if (shiftKeyingGated == true)
            {
                localHalfActiveStateWidth = arbSignalPlot.arbDataSize / 2;          // always
            }

            int[] tempSignalCarrier = new int[localHalfActiveStateWidth];
            int[] tempSignalHop = new int[localHalfActiveStateWidth];


            // the received late hardWareMemorySize is a function of the carrier frequency only
            shiftKeyCarrierHardWareMemorySize = (int)(arbSamplingFreq / digitalModulationCarrierFrequency);
            // Carrier samples per period = rate / carrier frequency; square, pulse and triangle
            // get an even count, sinc an odd one, and each is cut by 2 when that rounding makes it
            // longer than the half state.
            if (shiftKeyingCarrierSignalIndex == 1 || shiftKeyingCarrierSignalIndex == 2 || shiftKeyingCarrierSignalIndex == 3)
            {
                if (shiftKeyCarrierHardWareMemorySize % 2 == 1)
                {
                    shiftKeyCarrierHardWareMemorySize++;          // since it is going to symmetric
                }
                if (shiftKeyCarrierHardWareMemorySize > localHalfActiveStateWidth)
                {
                    shiftKeyCarrierHardWareMemorySize = shiftKeyCarrierHardWareMemorySize - 2;  // allow for bottom and top memory segments
                }
            }
            if (shiftKeyCarrierHardWareMemorySize % 2 == 0 && shiftKeyingCarrierSignalIndex == 6)
            {
                shiftKeyCarrierHardWareMemorySize++;          // since it is going to symmetric, so odd is better than even
                if (shiftKeyCarrierHardWareMemorySize > localHalfActiveStateWidth)
                {
                    shiftKeyCarrierHardWareMemorySize = shiftKeyCarrierHardWareMemorySize - 2;  // allow for bottom and top memory segments
                }
            }


            // the received late hardWareMemorySize is a function of the hop frequency only
            shiftKeyHopHardWareMemorySize = (int)(arbSamplingFreq / digitalModulationHopFrequency);
            // The hop waveform gets the same period sizing, taken from the hop frequency.
            if (shiftKeyingHopSignalIndex == 1 || shiftKeyingHopSignalIndex == 2 || shiftKeyingHopSignalIndex == 3)
            {
                if (shiftKeyHopHardWareMemorySize % 2 == 1)
                {
                    shiftKeyHopHardWareMemorySize++;          // since it is going to symmetric
                }
                if (shiftKeyHopHardWareMemorySize > localHalfActiveStateWidth)
                {
                    shiftKeyHopHardWareMemorySize = shiftKeyHopHardWareMemorySize - 2;  // allow for bottom and top memory segments
                }
            }
            if (shiftKeyHopHardWareMemorySize % 2 == 0 && shiftKeyingHopSignalIndex == 6)
            {
                shiftKeyHopHardWareMemorySize++;          // since it is going to symmetric, so odd is better than even
                if (shiftKeyHopHardWareMemorySize > localHalfActiveStateWidth)
                {
                    shiftKeyHopHardWareMemorySize = shiftKeyHopHardWareMemorySize - 2;  // allow for bottom and top memory segments
                }
            }

            // Prepare the the carrier part of the signal
            hardwareMemorySize = shiftKeyCarrierHardWareMemorySize;
            // The generators apply messageSignalPhase themselves only for sine; for the other
            // waveforms the phase is applied below as a sample shift.
            messageSignalPhase = digitalModulationCarrierPhase;   // so the memory will be filled in phase          
            // The carrier period is written into signal and copied out below before the hop
            // generation reuses the same array.
            getSignalSelectedFromArbMessageSignal(shiftKeyingCarrierSignalIndex);           
            double localCarriertMessageSignalDisplacement = (digitalModulationCarrierPhase / 360.0) * shiftKeyCarrierHardWareMemorySize;
            if (shiftKeyingCarrierSignalIndex == 0)
            {
                localCarriertMessageSignalDisplacement = 0;   // in the case of a sine wave restore it to 0 
            }

            int loopCounter = localHalfActiveStateWidth;

            // Point at which data is uploaded to be displayed, after shift
            for (int i = 0; i < localHalfActiveStateWidth; i++)
            {
                // The phase shift is in samples, wrapped modulo the carrier period; for example
                // 90° on a 40-sample period starts the copy at sample 10.
                int j = (int)(i + localCarriertMessageSignalDisplacement);
                tempSignalCarrier[i] = signal[j % shiftKeyCarrierHardWareMemorySize];
            }



            // Prepare the hop part of the signal
            hardwareMemorySize = shiftKeyHopHardWareMemorySize;
            messageSignalPhase = digitalModulationHopPhase;   // so the memory will be filled in phase          
            getSignalSelectedFromArbMessageSignal(shiftKeyingHopSignalIndex);
            double localHopMessageSignalDisplacement = (digitalModulationHopPhase / 360.0) * shiftKeyHopHardWareMemorySize;
            if (shiftKeyingHopSignalIndex == 0)
            {
                localHopMessageSignalDisplacement = 0;   // in the case of a sine wave restore it to 0 
            }
            

            // determine how many points to shift
            loopCounter = localHalfActiveStateWidth;
            // In gated mode only one hop period is copied; the merge loop repeats it through i %
            // period.
            if (shiftKeyingGated == true)
            {
                loopCounter = shiftKeyHopHardWareMemorySize;
            }
            // Point at which data is uploaded to be displayed, after shift

            for (int i = 0; i < loopCounter; i++)
            {
                int j = (int)(i + localHopMessageSignalDisplacement);
                tempSignalHop[i] = signal[j % shiftKeyHopHardWareMemorySize];
            }


            // Now, fill the overall array with the zero and one states
            // the top portion is always for the carrier
            // the bottom portion is for the hop, which can be an actual signal frequncy, a modulated one, or just zero
            if (shiftKeyingGated == true)
            {
                localHalfActiveStateWidth = arbSignalPlot.arbDataSize / 2;          // always
            }

            // For ASK the carrier half is pulled toward amplitudeResolution / 2 by a =
            // ASKZeroAmplitude / peakToPeakAmplitude: value = a * carrier + (1 - a) *
            // amplitudeResolution / 2. Example with a = 0.25 and a carrier code equal to
            // amplitudeResolution R: 0.25R + 0.375R = 0.625R.
            double attenuation = 1.0;
            if (ASK)
            {
                attenuation = ASKZeroAmplitude / peakToPeakAmplitude;
            }


            // The carrier goes to indices 0..half-1 and the hop to half..2*half-1, so one pass
            // over the memory plays one carrier state followed by one hop state.
            for (int i = 0; i < localHalfActiveStateWidth; i++)
            {
                signal[i] = (int)(attenuation * (tempSignalCarrier[i % shiftKeyCarrierHardWareMemorySize]) + (1 - attenuation) * ((1.0 * arbSignalPlot.amplitudeResolution) / 2.0));
                signal[i + localHalfActiveStateWidth] = tempSignalHop[i % shiftKeyHopHardWareMemorySize];
            }


            // finally return to the usual value
            hardwareMemorySize = localActiveStateWidth;
            // messageSignalPhase was last set to the hop phase; it is put back to the carrier
            // phase when the carrier settings are the ones being edited.
            if (arbMessageSignal.digitalModulationCarrierIsActive == true)
            {
                messageSignalPhase = digitalModulationCarrierPhase;
            }
            // The buffer is pushed out only after both halves are merged and hardwareMemorySize
            // holds the whole state length.
            updateArbpoints();
            getTheSymbolOfTheSignal();
            updateModulatingSignal = false;
        }
        private void getASK()
        {
            getshiftkeyingSignal();
        }
        /// <summary>
        /// Entry point for modulated output; highFrequencyAM is checked first, so it wins over
        /// shiftKeying.
        /// </summary>
        private void getModulatingSignal()
        {
            if (highFrequencyAM)
            {
                getHighFrequencyAMSignal();
            }
            else if (shiftKeying == false)
            {
                getAnalogModulatingSignal();
            }
            else
            {
                getDigitalModulatingSignal();
            }
        }
        /// <summary>
        /// Starts from the default rate and copies the current frequency, phase, duty,
        /// zero-crossing and damping settings into either the carrier slot or the hop slot, as
        /// digitalModulationCarrierIsActive selects; the other slot keeps its earlier values.
        /// signalIndex 330, 331 or 332 then builds the PSK, FSK or ASK buffer, and any other index
        /// only stores the settings.
        /// </summary>
        private void getDigitalModulatingSignal()
        {
            arbSamplingFreq = defaultSamplingFrequency;
            if (arbMessageSignal.digitalModulationCarrierIsActive == true)
            {
                digitalModulationCarrierFrequency = signalFrequency;
                digitalModulationCarrierPhase = messageSignalPhase;
                digitalModulationCarrierDutyCycle = dutyCycle;
                digitalModulationCarrierZeroCrossings = zeroCrossings;
                digitalModulationCarrierdampingFactor = dampingFactor;
                shiftKeyingCarrierSignalIndex = messageSignalIndex;
            }
            else
            {
                digitalModulationHopFrequency = signalFrequency;
                digitalModulationHopPhase = messageSignalPhase;
                digitalModulationHopDutyCycle = dutyCycle;
                digitalModulationHopZeroCrossings = zeroCrossings;
                digitalModulationHopdampingFactor = dampingFactor;
                shiftKeyingHopSignalIndex = messageSignalIndex;
            }

            switch (signalIndex)
            {
                case 330:
                    getPSK();
                    break;

                case 331:
                    getFSK();
                    break;

                case 332:
                    getASK();
                    break;
            }
        }

        /// <summary>
        /// Maps a message index to its generator, which writes into signal using the current
        /// hardwareMemorySize, so callers set that first. An index outside 0 to 11 leaves signal
        /// unchanged.
        /// </summary>
        private static void getSignalSelectedFromArbMessageSignal(int index)
        {
            switch (index)
            {
                case 0: //sine
                    getSine();
                    break;
                case 1: //square
                    getSquare();
                    break;
                case 2: //pulse
                    // In burst mode the pulse also resends the peak-to-peak amplitude to the
                    // device before generating, and marks that the last burst message was a pulse.
                    if (burst)
                    {
                        sendAmplitude(peakToPeakAmplitude);
                    }
                    previousBurstMessageSignalWasPulse = true;
                    getPulse();
                    break;
                case 3: //triangle
                    getTriangle();
                    break;
                case 4: //Ramp rising
                    getRampRising();
                    break;
                case 5://Ramp falling
                    getRampFalling();
                    break;
                case 6://sinc
                    getSinc();
                    break;
                case 7://cardiac
                    getCardiac();
                    break;
                case 8://exponent rising
                    getExponentRising();
                    break;
                case 9://exponent falling
                    getExponentFalling();
                    break;
                case 10://noise
                    getNoise();
                    burstCount = 1;
                    break;
                // User data is copied over the whole memory, whatever hardwareMemorySize is.
                case 11://user
                    burstCount = 1;
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                    {
                        signal[i] = editedMessageSignal[i];
                    }
                    break;
            }
        }
        /// <summary>
        /// Builds the message period for high-frequency AM, with carrierFrequency sent as the
        /// sampling frequency. The message is clocked from 48 MHz divided by 2^k, where k is the
        /// smallest power that lets one message period fit in arbDataSize - 1 samples, and k goes
        /// to the CPLD as its divider selector. The samples then become an envelope amplitude:
        /// carrierAmplitude minus a scaled copy of the message.
        /// </summary>
        private static void getHighFrequencyAMSignal()
        {
            sineIsSpreadOverManyCycles = false;
            sendSamplingfreq(carrierFrequency);

            double localSignalFrequency = signalFrequency;
            double testFrequency = 48000000.0;
            int maxIndex = arbSignalPlot.arbDataSize - 1;
            double floorFreq = testFrequency / maxIndex;
            double ratio = floorFreq / localSignalFrequency;
            int localMemoryIndex = 0;

            // k = ceil(log2(ratio)) when the message is slower than the floor frequency. Example
            // with arbDataSize 4096: floorFreq = 48e6 / 4095 ≈ 11722 Hz, so a 1 kHz message gives
            // ratio 11.72, log2 3.55, k = 4, a 3 MHz clock and 3000 samples.
            if (ratio > 1)
            {
                double log2Ratio = Math.Log(ratio, 2.0);
                localMemoryIndex = (int)log2Ratio;
                double modding = log2Ratio - localMemoryIndex;
                if (modding > 0)
                {
                    localMemoryIndex = localMemoryIndex + 1;
                }
            }
            double localTestFrequency = testFrequency / Math.Pow(2.0, localMemoryIndex);

            // this function takes the selector as an argument
            getTheProperFrequencyDiviionInsideTheCPLD(localMemoryIndex);

            hardwareMemorySize = (int)(localTestFrequency / localSignalFrequency);
            if (hardwareMemorySize % 2 == 0)
            {
                if (messageSignalIndex == 6 || (signalIndex == 40))
                {
                    hardwareMemorySize--;
                }
            }

            getSignalSelectedFromArbMessageSignal(messageSignalIndex);

            // Both amplitudes scale by peakToPeakAmplitude / DDSPeakToPeakAmplitudeMaxLimit. The
            // message depth uses 2m / (1 + m): with m = 0.5 that is 0.667 of the carrier
            // amplitude, and with m = 1 it equals the carrier amplitude.
            double attenuationForUMV = peakToPeakAmplitude / DDSPeakToPeakAmplitudeMaxLimit;
            double carrierAmplitude = attenuationForUMV * arbSignalPlot.amplitudeResolution;
            double mHat = modulationIndex / 100.0;
            double umvToAmplitudeFactor = 2.0 * mHat / (1 + mHat); // Might be better to modify DAC output range instead on adjust ampltitude resolution
            double messageSignalAmplitude = umvToAmplitudeFactor * arbSignalPlot.amplitudeResolution * attenuationForUMV; // Might be better to modify DAC output range instead on adjust ampltitude resolution
            // Each raw code, offset included, is multiplied by messageSignalAmplitude / (2 *
            // digitalPeak) before the next loop subtracts it from carrierAmplitude.
            for (int i = 0; i < hardwareMemorySize; i++)
            {
                signal[i] = (int)(messageSignalAmplitude * signal[i] / (2 * digitalPeak));
            }


            for (int i = 0; i < hardwareMemorySize; i++)
            {
                signal[i] = (int)(carrierAmplitude - signal[i]);            // One value will be negative, so split them
            }

            // The trigger location is the single message period, since this path leaves
            // hardwareMemorySize at one period.
            modulationTriggerMemoryLocation = hardwareMemorySize;
            updateArbpoints();
            updateModulatingSignal = false;

            previousCarrierFrequency = carrierFrequency;
        }
        /// <summary>
        /// Prepares AM, FM and burst output: it fixes the rate and proposedHardwareMemorySize,
        /// derives the carrier step fCarrier, fills modualtionMessageSignal with the message scaled
        /// by mHat around zero, and then dispatches on signalIndex 30, 31 or 34.
        /// </summary>
        private void getAnalogModulatingSignal()
        {
            double mHat = modulationIndex / 100.0;

            // User data (index 11) is already a full-memory table, so it runs at the default rate
            // over the whole memory.
            if (messageSignalIndex == 11)
            {
                arbSamplingFreq = defaultSamplingFrequency;
                hardwareMemorySize = arbSignalPlot.arbDataSize;
                proposedHardwareMemorySize = hardwareMemorySize;
                sendSamplingfreq(arbSamplingFreq);
            }
            else
            {
                getSamplingRate();
                // The largest whole number of message periods that fits: with arbDataSize 4096 and
                // a 1000-sample period this gives 4 * 1000 = 4000.
                proposedHardwareMemorySize = (arbSignalPlot.arbDataSize / hardwareMemorySize) * hardwareMemorySize;
            }
            // adjust it because when updating regsiters with i = 0, the initial point may be non zero
            double totalActiveStateLength = (1.0 * proposedHardwareMemorySize) / arbSamplingFreq;
            // The carrier is rounded down to a whole number of cycles across the proposed length,
            // so it ends in phase with its start when the buffer repeats. Example: 4000 samples at
            // 100 MHz last 40 µs, and a 1.23 MHz carrier gives 49.2 cycles, cut to 49, so fCarrier
            // = 49 * 2π / 4000.
            int carrierCycles = (int)(totalActiveStateLength * carrierFrequency);
            fCarrier = carrierCycles * 2.0 * Math.PI / proposedHardwareMemorySize;
            
            if (messageSignalIndex == 11)
            {
                for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                {
                    int j = i % modualtionMessageSignal.Length;
                    modualtionMessageSignal[j] = mHat * (editedMessageSignal[i] - digitalHalfScale);
                }
            }
            else
            {
                getSignalSelectedFromArbMessageSignal(messageSignalIndex);
                if (signalIndex == 34)
                {
                    //leave full amplitude when using burst
                    mHat = 1.0;
                }

                // Each sample becomes mHat * (code - digitalHalfScale), a zero-centred message
                // peaking at mHat * digitalPeak that getAM and getFM measure against digitalPeak;
                // indices wrap modulo the array's length.
                for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                {
                    int j = i % modualtionMessageSignal.Length;
                    modualtionMessageSignal[j] = mHat * (signal[i] - digitalHalfScale);
                }
            }
            switch (signalIndex)
            {
                case 30://Amplitude modulation
                    getAM();
                    break;
                // FM only 
                case 31:
                    getFM();
                    break;
                case 34:
                    getBurst();
                    break;
            }
            updateArbpoints();
            getTheSymbolOfTheSignal();
            updateModulatingSignal = false;
            previousCarrierFrequency = carrierFrequency;
        }
        /// <summary>
        /// Turns a divider selector into on/off flags for positions 7, 6, 5 and 4 through
        /// getSecondWordByteMSB and then calls setScope. getHighFrequencyAMSignal and getBurst both
        /// pass a power-of-two exponent; a selector outside 0 to 11 matches no case, so only
        /// setScope runs.
        /// </summary>
        private static void getTheProperFrequencyDiviionInsideTheCPLD(int selector)
        {
            switch (selector)
            {
                case 0:
                    USBDevice.getSecondWordByteMSB(7, false);   //D7 lsb place value holder
                    USBDevice.getSecondWordByteMSB(6, false);    // D6
                    USBDevice.getSecondWordByteMSB(5, false);     //D5
                    USBDevice.getSecondWordByteMSB(4, false);     //D4 msb place value holder
                    break;
                case 1:
                    USBDevice.getSecondWordByteMSB(7, false);   
                    USBDevice.getSecondWordByteMSB(6, false);   
                    USBDevice.getSecondWordByteMSB(5, false);    
                    USBDevice.getSecondWordByteMSB(4, true);     
                    break;
                case 2:
                    USBDevice.getSecondWordByteMSB(7, false);    
                    USBDevice.getSecondWordByteMSB(6, false);    
                    USBDevice.getSecondWordByteMSB(5, true);    
                    USBDevice.getSecondWordByteMSB(4, false);     
                    break;
                case 3:
                    USBDevice.getSecondWordByteMSB(7, false);    
                    USBDevice.getSecondWordByteMSB(6, false);    
                    USBDevice.getSecondWordByteMSB(5, true);   
                    USBDevice.getSecondWordByteMSB(4, true);    
                    break;
                case 4:
                    USBDevice.getSecondWordByteMSB(7, false);   
                    USBDevice.getSecondWordByteMSB(6, true);    
                    USBDevice.getSecondWordByteMSB(5, false);    
                    USBDevice.getSecondWordByteMSB(4, false);     
                    break;
                case 5:
                    USBDevice.getSecondWordByteMSB(7, false);    
                    USBDevice.getSecondWordByteMSB(6, true);    
                    USBDevice.getSecondWordByteMSB(5, false);    
                    USBDevice.getSecondWordByteMSB(4, true);   
                    break;
                case 6:
                    USBDevice.getSecondWordByteMSB(7, false);    
                    USBDevice.getSecondWordByteMSB(6, true);    
                    USBDevice.getSecondWordByteMSB(5, true);    
                    USBDevice.getSecondWordByteMSB(4, false);    
                    break;
                case 7:
                    USBDevice.getSecondWordByteMSB(7, false);    
                    USBDevice.getSecondWordByteMSB(6, true);    
                    USBDevice.getSecondWordByteMSB(5, true);    
                    USBDevice.getSecondWordByteMSB(4, true);    
                    break;
                case 8:
                    USBDevice.getSecondWordByteMSB(7, true);    
                    USBDevice.getSecondWordByteMSB(6, false);    
                    USBDevice.getSecondWordByteMSB(5, false);    
                    USBDevice.getSecondWordByteMSB(4, true);     
                    break;
                case 9:
                    USBDevice.getSecondWordByteMSB(7, true);     
                    USBDevice.getSecondWordByteMSB(6, false);    
                    USBDevice.getSecondWordByteMSB(5, true);     
                    USBDevice.getSecondWordByteMSB(4, false);    
                    break;
                case 10:
                    USBDevice.getSecondWordByteMSB(7, true);     
                    USBDevice.getSecondWordByteMSB(6, false);    
                    USBDevice.getSecondWordByteMSB(5, true);    
                    USBDevice.getSecondWordByteMSB(4, true);    
                    break;
                case 11:
                    USBDevice.getSecondWordByteMSB(7, true);    
                    USBDevice.getSecondWordByteMSB(6, true);    
                    USBDevice.getSecondWordByteMSB(5, false);    
                    USBDevice.getSecondWordByteMSB(4, false);    
                    break;
            }
            USBDevice.setScope();
        }
        /// <summary>
        /// Builds a burst: burstCount message periods at the start of memory, then a hold level for
        /// the rest of the burst interval. The interval, episodeMemorySize = rate / burstRate, is
        /// made to fit the memory by a power-of-two divider in the CPLD. When the burst no longer
        /// fits that interval, burstSamplingFrequency is rescaled and the buffer regenerated
        /// through getModulatingSignal. Gated bursts write just one period.
        /// </summary>
        private void getBurst()
        {
            int[] tempSignal = new int[arbSignalPlot.arbDataSize];

            // this is the index of the datamemory where the burst signal ends
            burstsignalMemoryEndingPoint = burstCount * hardwareMemorySize;

            // in the case the number of bursts requested will out run the memory, we must adjust this
            
            if (burstsignalMemoryEndingPoint > arbSignalPlot.arbDataSize)
            {
                // When the requested bursts run past the memory, the burstCountFault flag is set
                // and a single period is used instead.
                burstCountFault = true;
                burstCount = 1;
                burstsignalMemoryEndingPoint = hardwareMemorySize;
            }

            double localMessageSignalDisplacement = messageSignalPhase / 360.0 * hardwareMemorySize;
            if (messageSignalIndex == 0)
            {
                localMessageSignalDisplacement = 0;   // in the case of a sine wave restore it to 0 
            }
            if (messageSignalIndex == 10 || messageSignalIndex == 11)
            {
                localMessageSignalDisplacement = 0;
            }

            // This is the same phase rotation as in getAM, read modulo the message period.
            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                int j = (int)((i + localMessageSignalDisplacement) % hardwareMemorySize);
                tempSignal[i] = (int)(modualtionMessageSignal[j]);
            }
            if (burstGated == false)
            {
                // The message is zero-centred, so digitalHalfScale is added back here.
                for (int i = 0; i < burstsignalMemoryEndingPoint; i++)
                {
                    signal[i] = tempSignal[i % hardwareMemorySize] + digitalHalfScale;
                }

                // Samples per burst repetition; a single burst uses the whole memory, and a
                // nonzero divider left from a previous pass shortens it.
                double episodeMemorySize = arbSamplingFreq / burstRate;
                if (singleBurst == true)
                {
                    episodeMemorySize = arbSignalPlot.arbDataSize;
                }
                if (burstMemoryCycleDivider != 0)
                {
                    episodeMemorySize = episodeMemorySize / burstMemoryCycleDivider;
                }

                // the current sample rate is too high so lower it
                // we will decimate the signal by changing the DDS while keeping the dataMemorySize as fixed
                if (burstSamplingFrequency == burstDefaultSamplingFrequency)
                {
                    // When the interval is too long for the memory, the divider doubles until
                    // arbDataSize * burstRate * divider reaches 55e6, then keeps doubling, halving
                    // the interval each time, until it fits.
                    if (episodeMemorySize > arbSignalPlot.arbDataSize)
                    {
                        double tmpRate = (arbSignalPlot.arbDataSize * burstRate);
                        double lowestRate = 55.0e6;
                        while (tmpRate * burstMemoryCycleDivider < lowestRate)
                        {
                            burstMemoryCycleDivider = burstMemoryCycleDivider * 2;
                        }
                        episodeMemorySize = episodeMemorySize / burstMemoryCycleDivider;
                        while (episodeMemorySize > arbSignalPlot.arbDataSize)
                        {
                            burstMemoryCycleDivider = burstMemoryCycleDivider * 2;
                            episodeMemorySize = episodeMemorySize / 2;
                        }
                    }
                    // If the burst is longer than the shortened interval, the divider is halved,
                    // the interval stretched to the whole memory, and burstSamplingFrequency
                    // multiplied by the same stretch factor (halved again above 100 MHz). Example:
                    // an interval of 1500 becomes 3000, so with arbDataSize 4096 the rate rises by
                    // 4096 / 3000 ≈ 1.37. getModulatingSignal then regenerates the buffer at that
                    // rate.
                    if (episodeMemorySize < burstsignalMemoryEndingPoint)
                    {
                        burstMemoryCycleDivider = burstMemoryCycleDivider / 2;
                        episodeMemorySize = 2 * episodeMemorySize;
                        double tempFactor = arbSignalPlot.arbDataSize / episodeMemorySize;
                        episodeMemorySize = arbSignalPlot.arbDataSize;
                        burstSamplingFrequency = burstSamplingFrequency * tempFactor;
                        double highestBurstSamplingFrequency = 100000000;
                        if (burstSamplingFrequency > highestBurstSamplingFrequency)
                        {
                            burstSamplingFrequency = burstSamplingFrequency / 2;
                            burstMemoryCycleDivider = burstMemoryCycleDivider / 2;
                        }
                        getModulatingSignal();
                    }

                }
                // After any regeneration the memory length becomes one interval minus one sample,
                // and the burst rate returns to the default for the next call.
                hardwareMemorySize = (int)episodeMemorySize - 1;
                burstSamplingFrequency = burstDefaultSamplingFrequency;
                // The divider is passed as a power of two. Only powers 0 to 11 set bits in the
                // divider selector, so the power is capped at 11.
                int burstMemoryCycleDividerPower = (int)(Math.Log(burstMemoryCycleDivider, 2.0));
                if (burstMemoryCycleDividerPower > 11)
                {
                    burstMemoryCycleDividerPower = 11;
                }
                getTheProperFrequencyDiviionInsideTheCPLD(burstMemoryCycleDividerPower);

                // Noise bursts overwrite the whole memory with fresh random codes, so noise does
                // not keep the burst-then-hold layout.
                if (messageSignalIndex == 10)
                {
                    Random r = new Random();
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                    {
                        signal[i] = (int)(Math.PI * (r.NextDouble() - 0.5) * digitalPeak) + digitalHalfScale;
                    }
                }
                else
                {
                    int tmpIndex = 0;           // will work for sine so the data in memory will all be zero
                    // The rest of memory after the burst holds one level, signal[0] for sine and
                    // the last burst sample otherwise, so the output waits at the level where the
                    // burst stopped.
                    if (messageSignalIndex != 0)
                    {
                        tmpIndex = (int)(burstsignalMemoryEndingPoint - 1);           // for other signals it will work , no need to repat
                        if (tmpIndex < 0)
                        {
                            tmpIndex = 0;                                       // this is to handle cases where the data memory ending point = 1, and the tmpIndex = 0
                        }
                    }


                    for (int i = burstsignalMemoryEndingPoint; i < arbSignalPlot.arbDataSize; i++)
                    {
                        signal[i] = signal[tmpIndex];
                    }
                }

            }
            else // this is the gated version
            {
                // In gated mode only one period is written, with the offset restored, and
                // hardwareMemorySize stays at that period.
                for (int i = 0; i < hardwareMemorySize; i++)
                {
                    signal[i] = tempSignal[i] + digitalHalfScale;
                }
            }

            // These record the settings this buffer was built from.
            previousBurstRate = burstRate;
            previousBurstCount = burstCount;
            previousBurstPhase = messageSignalPhase;
        }
    }
}
