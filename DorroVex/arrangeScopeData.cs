/*
 * Turns the raw capture bytes of one scope channel into a display-ready integer trace that starts
 * at the trigger sample. getDataPoints is the entry point: it reads timing and channel state from
 * the static SignalGenerator and Oscilloscope classes. For a coarse timeDiv it keeps min/max pairs
 * from fixed memory windows; otherwise it rebuilds a finer time axis by picking, from many repeats
 * of a periodic signal, samples whose phase lands on each wanted instant, and
 * getReconstructionIdnecies does that picking. Afterwards it may scale the trace with
 * gainUPForFrequency, report problems through static flags, and despike the result.
 * getOneCycleOfTheSignalForAFinerTieDiv repeats the index search for one cycle and reduces it to
 * alternating extremes.
 */
using System;
using System.Linq;

namespace DorroVex
{
    /// <summary>
    /// Arranges data aquired by Cypress USB device before sending it to the Graph Generator to display the data.
    /// Helps Oscilloscope, Generator and Meter Classes.
    /// Plays an important role in making the scope (sampling rate of 4.16 GSa/sec): 
    /// reconstructs the signal from the data points which were digitized at different Start Times.
    /// </summary>
    class arrangeScopeData
    {
        /// <summary>
        /// getDataPoints sets this to true when the period is within 0.01 of a whole number of
        /// memory samples; nothing in this file sets it back to false.
        /// </summary>
        public static bool normalizedPeriodFault = false;/*No error condition unless debugged.*/
        /// <summary>
        /// Frequency (1/period) above which getDataPoints applies gainUPForFrequency.
        /// gainUPForFrequency also subtracts this value when building its gain.
        /// </summary>
        private static double gainAdjustFreqThreshold = 300.0E+6;
                
        /// <summary>
        /// Returns numData + numberOfAdditionalDataPointsRequired values, each taken as the byte at
        /// a chosen memory index and scaled as -2 × (byte - SignalGenerator.bias). The first value
        /// comes from the trigger sample.
        /// </summary>
        public static int[] getDataPoints(int channel, byte[] data, bool isnarrowPulse, int numberOfAdditionalDataPointsRequired)
        {
            double tie = Oscilloscope.timeDiv * 1e-08;
            // samplingTime is the span of the display window divided by numData, the time between
            // output points before any clamping.
            double samplingTime = tie / SignalGenerator.numData;
            double period = SignalGenerator.ch1Period;
            double amplitude = Oscilloscope.ch1Peak - Oscilloscope.ch1Min;
            // A step between neighbouring output values larger than a fifth of the channel's
            // peak-to-minimum span counts as a large step in the reconstruction check below; a
            // span of 100 gives 20.
            double thereshold = amplitude / 5;
            if (channel == 2)
            {
                period = SignalGenerator.ch2Period;
                amplitude = Oscilloscope.ch2Peak - Oscilloscope.ch2Min;
                thereshold = amplitude / 5;
            }
            // Whole periods across the window, truncated: a 1.0E-6 window over a 2.5E-7 period
            // gives 4.
            int decimationFactor = (int)(tie / period);
            int[] signalDataIndex = new int[SignalGenerator.numData + numberOfAdditionalDataPointsRequired];
            int[] voltageData = new int[signalDataIndex.Length];
            // The period expressed in memory samples (period divided by the memory sample
            // spacing), capped at SignalGenerator.samplingRate.
            double efectiveSamplingTime = period / SignalGenerator.samplingTime;

            if (efectiveSamplingTime > SignalGenerator.samplingRate)
            {
                efectiveSamplingTime = SignalGenerator.samplingRate;
            }

            double buffer1 = -2;
            // Since voltageReference is -2 × bias, each value is -2 × data - (-2 × bias) = -2 ×
            // (data - bias). This inverts the byte around bias and doubles it: a byte of 140 with
            // bias 128 gives -24.
            double voltageReference = buffer1 * SignalGenerator.bias;

            // The allowed timing error grows with log base 4 of 4.5E+8 × period and by a factor of
            // 1.09 per unit of timeDiv, and it is capped at 4E-10 just below.
            double voltageValueOfTolerancing = 3.8E-12 * (Math.Log(4.5E+8 * period, 4) * 0.75 + 1) * Math.Pow(1.09, Oscilloscope.timeDiv);
            if (voltageValueOfTolerancing > 4E-10)
            {
                voltageValueOfTolerancing = 4E-10;
            }

            // Expressed in memory samples, which is the unit getReconstructionIdnecies uses to
            // compare fractional positions against whole samples.
            double normalizedTolerance = voltageValueOfTolerancing / SignalGenerator.samplingTime;
            // A quarter period is the coarsest output spacing the reconstruction branch allows, so
            // every cycle keeps at least four points.
            double period4 = period / 4.0;

            // In dual-trigger mode each channel has its own trigger position. The chosen one is
            // copied into the shared SignalGenerator.triggerMemoryIndex, which the rest of this
            // method reads.
            if (Oscilloscope.trigIndex == 3 && channel == 1)//trigIndex ==3 => dual mode.
            {
                SignalGenerator.triggerMemoryIndex = SignalGenerator.triggerMemoryIndex1;
            }
            else if (Oscilloscope.trigIndex == 3 && channel == 2)
            {
                SignalGenerator.triggerMemoryIndex = SignalGenerator.triggerMemoryIndex2;
            }
            // Clamping keeps data[triggerMemoryIndex] inside the capture.
            if (SignalGenerator.triggerMemoryIndex > SignalGenerator.memoryLastIndex)
            {
                SignalGenerator.triggerMemoryIndex = SignalGenerator.memoryLastIndex;
            }
            voltageData[0] = (int)(buffer1 * data[SignalGenerator.triggerMemoryIndex] - voltageReference);
            signalDataIndex[0] = SignalGenerator.triggerMemoryIndex;
            int halfLength = signalDataIndex.Length / 2;
            // Above 200 the capture is decimated into min/max pairs instead of being reconstructed
            // from several cycles.
            if (Oscilloscope.timeDiv > 200)
            {
                // Yields roughly one output point per factor memory samples. factor is forced to 1
                // when the period is under 0.4 memory samples, or when the configured factor
                // truncates below 1.
                int factor = (int)Oscilloscope.reconstructionDecimationfactor;
                if (efectiveSamplingTime < 0.4)
                {
                    factor = 1;
                }
                //generate pairs 
                if (factor < 1)
                {
                    factor = 1;
                }
                // Pass i scans the factor samples from trigger + (2i - 1) × factor through trigger
                // + 2i × factor - 1, stopping at memoryLastIndex. With factor 4 and trigger 100, i
                // = 1 scans 104 to 107 and i = 2 scans 112 to 115.
                for (int i = 1; i < 1 + halfLength; i++)
                {
                    int ceilingVoltageIndex = SignalGenerator.triggerMemoryIndex;
                    int florVoltageIndex = SignalGenerator.triggerMemoryIndex;
                    int ceiling = 0;
                    // ceiling starts at 0 and floor at halfNumData, and ties move to the later
                    // sample. If every byte in the window is above halfNumData, the floor index
                    // stays at the trigger index, as both indices do when the window starts past
                    // memoryLastIndex.
                    int floor = SignalGenerator.halfNumData;

                    int tempIndex1 = SignalGenerator.triggerMemoryIndex + 2 * i * factor;
                    int tempIndex0 = tempIndex1 - factor;
                    for (int k = tempIndex0; k < tempIndex1; k++)
                    {
                        if (k > SignalGenerator.memoryLastIndex)
                        {
                            break;
                        }
                        if (data[k] >= ceiling)
                        {
                            ceiling = data[k];
                            ceilingVoltageIndex = k;
                        }
                        if (data[k] <= floor)
                        {
                            floor = data[k];
                            florVoltageIndex = k;
                        }
                    }
                    // The extreme with the smaller memory index goes first, so each pair keeps
                    // time order.
                    if (florVoltageIndex <= ceilingVoltageIndex)
                    {
                        signalDataIndex[2 * i - 1] = florVoltageIndex;
                        // On the last pass, slot 2i equals 2 × halfLength, which is past the end
                        // when the length is even, so only one point is stored.
                        if (i != halfLength)
                        {
                            signalDataIndex[2 * i] = ceilingVoltageIndex;
                        }
                    }
                    else
                    {
                        signalDataIndex[2 * i - 1] = ceilingVoltageIndex;

                        if (i != halfLength)
                        {
                            signalDataIndex[2 * i] = florVoltageIndex;
                        }
                    }
                }
                for (int i = 0; i < signalDataIndex.Length; i++)
                {
                    voltageData[i] = (int)(buffer1 * data[signalDataIndex[i]] - voltageReference);
                }
            }
            else
            {
                // Output spacing in memory samples. A value below 1 asks for points finer than the
                // capture itself, which must come from different cycles.
                double normalizedTimeResolution = samplingTime / SignalGenerator.samplingTime;
                //These lines address the condition that the frequency correction process runs in 
                //to a plateau due to rounding up of the reconstruction samplingTime (normalizedTimeResolution) 
                int efectiveNormalSamplingTime;
                if (samplingTime > period4)
                {
                    samplingTime = period4;
                    normalizedTimeResolution = samplingTime / SignalGenerator.samplingTime;
                }
                else
                {
                    efectiveNormalSamplingTime = (int)efectiveSamplingTime;
                    // Flags a period within 0.01 of a whole number of samples, such as 250.005 or
                    // 249.995. In that case successive cycles start at almost the same sample
                    // phase, so they offer few new instants.
                    if (efectiveSamplingTime - efectiveNormalSamplingTime < 0.01 || (efectiveNormalSamplingTime + 1) - efectiveSamplingTime < 0.01)
                    {
                        normalizedPeriodFault = true;
                    }

                }


                signalDataIndex = getReconstructionIdnecies(efectiveSamplingTime, normalizedTimeResolution, normalizedTolerance, signalDataIndex);
                // Starts at 1 because slot 0 already holds the trigger sample.
                for (int i = 1; i < signalDataIndex.Length; i++)
                {
                    voltageData[i] = (int)(buffer1 * data[signalDataIndex[i]] - voltageReference);
                }


                // High-frequency gain correction applies only for FreqCode 3 and for frequencies
                // above gainAdjustFreqThreshold.
                if (calibrate.FreqCode == 3)  // Gain Up for new Frequencies
                {
                    double freq = 1 / period;
                    if (freq > gainAdjustFreqThreshold)
                    { voltageData = gainUPForFrequency(voltageData, freq, channel); }
                }

                // With amplitude over 50 and fewer than 25 periods in the window, this counts
                // neighbour steps larger than thereshold among the first numData points. More than
                // decimationFactor + 10 such steps sets a reconstruction fault and stops the scan.
                // With 4 periods, the 15th large step trips it; channel 1 sets the ch1 flag and
                // any other channel sets the ch2 flag.
                int modulatedData = 0;
                //this loop is to get ride of the modulated data : gate lower than 25 and amplitude bigger than 50
                if (amplitude > 50 && decimationFactor < 25)
                {
                    for (int i = 1; i < SignalGenerator.numData; i++)
                    {
                        if (Math.Abs(voltageData[i] - voltageData[i - 1]) > thereshold)
                        {
                            modulatedData++;
                        }
                        if (modulatedData > decimationFactor + 10)
                        {
                            if (channel == 1)
                            {
                                SignalGenerator.ch1ReconstructionFault = true;
                                break;
                            }
                            else
                            {
                                SignalGenerator.ch2ReconstructionFault = true;
                                break;
                            }
                        }
                    }
                }
            }//end of else
            // Despiking runs only when timeDiv is below 200 and the period exceeds 233 memory
            // samples. It needs at least 21 points, because the averages below reach five samples
            // back from a quarter of the last index.
            if (Oscilloscope.timeDiv < 200 && efectiveSamplingTime > 233)
            {
                bool temp = false;
                bool ddd = true;
                if (ddd)
                {
                    int[] q = new int[signalDataIndex.Length];
                    int w = signalDataIndex.Length - 1;
                    int e = w / 4;
                    int r = w / 2;
                    int t = 3 * e;
                    // Six-sample means are taken at the start, then ending at the quarter, half
                    // and three-quarter marks, and at the last point. If these five rise or fall
                    // steadily the trace is left unchanged.
                    int y2 = (voltageData[0] + voltageData[1] + voltageData[2] + voltageData[3] + voltageData[4] + voltageData[5]) / 6;
                    int y1 = (voltageData[e] + voltageData[e - 1] + voltageData[e - 2] + voltageData[e - 3] + voltageData[e - 4] + voltageData[e - 5]) / 6;
                    int y0 = (voltageData[r] + voltageData[r - 1] + voltageData[r - 2] + voltageData[r - 3] + voltageData[r - 4] + voltageData[r - 5]) / 6;
                    int yminus1 = (voltageData[t] + voltageData[t - 1] + voltageData[t - 2] + voltageData[t - 3] + voltageData[t - 4] + voltageData[t - 5]) / 6;
                    int yminus2 = (voltageData[w] + voltageData[w - 1] + voltageData[w - 2] + voltageData[w - 3] + voltageData[w - 4] + voltageData[w - 5]) / 6;

                    if (!(y1 > y2 && y0 > y1 && yminus1 > y0 && yminus2 > yminus1))
                    {
                        if (!(y1 < y2 && y0 < y1 && yminus1 < y0 && yminus2 < yminus1))
                        {
                            // Smoothing also requires the start and end means to differ by more
                            // than 20.
                            if (Math.Abs(y2 - yminus2) > 20)
                            {
                                // q is a working copy, so the averages read values that stay fixed
                                // while voltageData is rewritten.
                                for (int i = 0; i < signalDataIndex.Length; i++)
                                {
                                    q[i] = voltageData[i];
                                }
                                // Bounds of 3 and Length - 4 keep the indices i - 3 through i + 3
                                // inside the array.
                                for (int i = 3; i < signalDataIndex.Length - 3; i++)
                                {
                                    int m = i - 1;
                                    int m1 = i - 2;
                                    int m2 = i - 3;
                                    int n = i + 1;
                                    int n1 = i + 2;
                                    int n2 = i + 3;
                                    // A sample more than 6 above its left neighbour and not below
                                    // its right one, or the mirror case for valleys, is a spike.
                                    // It becomes the mean of seven q values around it, and its
                                    // neighbours become three-point means. q takes the new values
                                    // so later points see them, and integer division truncates
                                    // each mean.
                                    if ((voltageData[i] > voltageData[m] + 6 && voltageData[i] >= voltageData[n]) || (voltageData[i] < voltageData[m] - 6 && voltageData[i] <= voltageData[n]))
                                    {
                                        voltageData[i] = (q[m] + q[i] + q[n] + q[m1] + q[n1] + q[m2] + q[n2]) / 7;
                                        voltageData[m] = (q[m] + q[i] + q[m1]) / 3;
                                        voltageData[n] = (q[n] + q[i] + q[n1]) / 3;
                                        q[m] = voltageData[m];
                                        q[i] = voltageData[i];
                                        q[n] = voltageData[n];
                                        // If the point still stands out, now by more than 5,
                                        // another round runs only when the period exceeds 870
                                        // samples. A third round, at a margin of 4, follows only
                                        // for timeDiv below 100 or periods above 1700.
                                        if ((voltageData[i] > voltageData[m] + 5 && voltageData[i] >= voltageData[n]) || (voltageData[i] < voltageData[m] - 5 && voltageData[i] <= voltageData[n]))
                                        {
                                            if (efectiveSamplingTime > 870)
                                            {
                                                voltageData[i] = (q[m] + q[i] + q[n] + q[m1] + q[n1] + q[m2] + q[n2]) / 7;
                                                voltageData[m] = (q[m] + q[i] + q[m1]) / 3;
                                                voltageData[n] = (q[n] + q[i] + q[n1]) / 3;
                                                q[m] = voltageData[m];
                                                q[i] = voltageData[i];
                                                q[n] = voltageData[n];
                                                if ((voltageData[i] > voltageData[m] + 4 && voltageData[i] >= voltageData[n]) || (voltageData[i] < voltageData[m] - 4 && voltageData[i] <= voltageData[n]))
                                                {
                                                    if (Oscilloscope.timeDiv < 100 || efectiveSamplingTime > 1700)
                                                    {
                                                        voltageData[i] = (q[m] + q[i] + q[n] + q[m1] + q[n1] + q[m2] + q[n2]) / 7;
                                                        voltageData[m] = (q[m] + q[i] + q[m1]) / 3;
                                                        voltageData[n] = (q[n] + q[i] + q[n1]) / 3;
                                                        q[m] = voltageData[m];
                                                        q[i] = voltageData[i];
                                                        q[n] = voltageData[n];
                                                        // As a last resort the sample becomes the mean of
                                                        // its two neighbours. At timeDiv below 50 this also
                                                        // marks the trace for the second pass.
                                                        if (voltageData[i] > voltageData[m] + 7 || voltageData[i] < voltageData[m] - 7)
                                                        {
                                                            voltageData[i] = (q[m] + q[n]) / 2;
                                                            if (Oscilloscope.timeDiv < 50)
                                                            {
                                                                temp = true;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // The second pass refreshes q from the smoothed trace and repeats
                                // the same rounds without the 870 and 1700 gates. It runs at most
                                // once.
                                if (temp)
                                {
                                    temp = false;
                                    for (int i = 3; i < signalDataIndex.Length - 3; i++)
                                    {
                                        q[i] = voltageData[i];
                                    }

                                    for (int i = 3; i < signalDataIndex.Length - 3; i++)
                                    {
                                        int m = i - 1;
                                        int m1 = i - 2;
                                        int m2 = i - 3;
                                        int n = i + 1;
                                        int n1 = i + 2;
                                        int n2 = i + 3;
                                        if ((voltageData[i] > voltageData[m] + 6 && voltageData[i] >= voltageData[n]) || (voltageData[i] < voltageData[m] - 6 && voltageData[i] <= voltageData[n]))
                                        {
                                            voltageData[i] = (q[m] + q[i] + q[n] + q[m1] + q[n1] + q[m2] + q[n2]) / 7;
                                            voltageData[m] = (q[m] + q[i] + q[m1]) / 3;
                                            voltageData[n] = (q[n] + q[i] + q[n1]) / 3;
                                            q[m] = voltageData[m];
                                            q[i] = voltageData[i];
                                            q[n] = voltageData[n];
                                            if ((voltageData[i] > voltageData[m] + 5 && voltageData[i] >= voltageData[n]) || (voltageData[i] < voltageData[m] - 5 && voltageData[i] <= voltageData[n]))
                                            {
                                                voltageData[i] = (q[m] + q[i] + q[n] + q[m1] + q[n1] + q[m2] + q[n2]) / 7;
                                                voltageData[m] = (q[m] + q[i] + q[m1]) / 3;
                                                voltageData[n] = (q[n] + q[i] + q[n1]) / 3;
                                                q[m] = voltageData[m];
                                                q[i] = voltageData[i];
                                                q[n] = voltageData[n];
                                                if ((voltageData[i] > voltageData[m] + 4 && voltageData[i] >= voltageData[n]) || (voltageData[i] < voltageData[m] - 4 && voltageData[i] <= voltageData[n]))
                                                {
                                                    voltageData[i] = (q[m] + q[i] + q[n] + q[m1] + q[n1] + q[m2] + q[n2]) / 7;
                                                    voltageData[m] = (q[m] + q[i] + q[m1]) / 3;
                                                    voltageData[n] = (q[n] + q[i] + q[n1]) / 3;
                                                    q[m] = voltageData[m];
                                                    q[i] = voltageData[i];
                                                    q[n] = voltageData[n];
                                                    if (voltageData[i] > voltageData[m] + 7 || voltageData[i] < voltageData[m] - 7)
                                                    {
                                                        voltageData[i] = (q[m] + q[n]) / 2;
                                                        temp = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return voltageData;
        } // End of getDataPoints
        /// <summary>
        /// Gets the location of the index of each data point on the data set 
        /// that must be saved in order to reconstruct a high fidelity Renew Scope display. 
        /// </summary>
        /// <param name="normalizedPeriod">Number of discrete samples in one cycle of the input waveform.</param>
        /// <param name="normalizedTimeResolution">Number of discrete samples per the local time and a valid voltage value in the new constructed data set. </param>
        /// <param name="normalizedTolerance">Amount of jitter in terms of number of discrete samples that we can live with.</param>
        /// <param name="index">Keeps the indexes of all the data points</param>
        /// <returns>Array of index of data points in the original data.</returns>
        private static int[] getReconstructionIdnecies(double normalizedPeriod, double normalizedTimeResolution, double normalizedTolerance, int[] index)
        {
            // index[0] must already hold the starting memory index. Each later slot k aims at
            // local time index[0] + k × normalizedTimeResolution.
            for (int k = 1; k < index.Length; k++)
            {
                double m = k * normalizedTimeResolution;//m represents the local time index
                int counter = 0;
                // memorySize acts as the not-found value. The outer loop repeats, doubling the
                // tolerance each time, while the chosen index lies beyond memoryLastIndex, whether
                // it is that value or a match found past the end.
                int t = SignalGenerator.memorySize;
                double tolerance = normalizedTolerance;
                //Starting form 0 go through the original time line (memory) 
                while (t > SignalGenerator.memoryLastIndex)
                {
                    counter++;
                    index[k] = SignalGenerator.memorySize;
                    double tm = index[0] + m;
                    int n = 0;// n selects the nth cycle of the waveform
                    int xr = 0;//the temporay index
                    // Searches n = 0, 1, 2 and so on for a copy of the target one period later (x)
                    // or earlier (x1) that lies within tolerance of a whole sample, trying the
                    // lower sample and then the next. For example, with a period of 250.3, a
                    // target of 1000.4 and a tolerance of 0.05, n = 0 and n = 1 fail, then n = 2
                    // gives 1501.0 and picks 1501.
                    while (xr < SignalGenerator.memoryLastIndex)
                    {
                        double x = n * normalizedPeriod + tm;
                        xr = (int)x;
                        if (Math.Abs(x - xr) < tolerance)
                        //the condition must be satisfied otherwise we have a time index from the original waveform that does not 
                        //have a valid time component within the reconstucted data set!!
                        {
                            index[k] = xr;
                            break;
                        }
                        int xc = xr + 1;
                        if (Math.Abs(xc - x) < tolerance)
                        {
                            index[k] = xc;
                            break;
                        }
                        double x1 = -n * normalizedPeriod + tm;
                        int x1r = (int)x1;
                        // Earlier copies may not land on sample 0 or below.
                        if (Math.Abs(x1 - x1r) < tolerance && x1r > 0)
                        //this condtion also makes sure the real time value in the reconstucted signal could not be negative.
                        {
                            index[k] = x1r;
                            break;
                        }
                        int x1c = x1r + 1;
                        if (Math.Abs(x1c - x1) < tolerance && x1c > 0)
                        {
                            index[k] = x1c;
                            break;
                        }
                        n++;
                    }
                    t = index[k];
                    tolerance = 2 * tolerance; //raising the tolerance so the loop for n can be run for more data points
                }
                // More than two attempts (or four, when either scope channel is a reference) means
                // the tolerance had to be doubled at least twice (or four times). In that case
                // SignalGenerator is told a frequency change is required; this method only ever
                // sets that flag.
                int tempr = 2;
                if (Scope.ch1IsTheRefrenceChannel || Scope.ch2IsTheRefrenceChannel)
                {
                    tempr = 4;
                }
                if (counter > tempr)
                {
                    SignalGenerator.changeFrequencyIsRequiedDueToMemoryReachingTheEnd = true;
                }
            }// End of for
            return index;
        }
        /// <summary>
        /// Gets one cycle of the signal with the given effective sampling time, with a tie/div which is finer than 50 GSa
        /// </summary>
        private static int[] getOneCycleOfTheSignalForAFinerTieDiv(
            double efectiveSamplingTime, 
            int requiredNumberOfPointsForOneCycleOfSignal, 
            double period, 
            double timeResolution, 
            int index0, 
            byte[] data, 
            int returnLength)
        {
            // returnLength must be at least requiredNumberOfPointsForOneCycleOfSignal, because the
            // final loop fills that many entries.
            int[] retValues = new int[returnLength];
            
            double normalizedTimeResolution = efectiveSamplingTime / SignalGenerator.samplingTime;
            // The tolerance starts equal to the output spacing itself, so the first attempt
            // accepts any candidate within one output step of a whole sample.
            double normalizedTolerance = normalizedTimeResolution;
            double normalizedPeriod = period / SignalGenerator.samplingTime;

            #region One cycle reconstruction

            int[] signalDataIndex = new int[requiredNumberOfPointsForOneCycleOfSignal];
            signalDataIndex[0] = index0;

            // Same search as getReconstructionIdnecies, anchored at index0 and with a fixed limit
            // of two attempts before the frequency-change flag is set.
            for (int k = 1; k < requiredNumberOfPointsForOneCycleOfSignal; k++)
            {
                
                    double m = k * normalizedTimeResolution;//m represents the local time index
                    int counter = 0;
                    int t = SignalGenerator.memorySize;
                    double tolerance = normalizedTolerance;
                    //Starting form 0 go through the original time line (memory) 
                    while (t > SignalGenerator.memoryLastIndex)
                    {
                        counter++;
                        signalDataIndex[k] = SignalGenerator.memorySize;
                        double tm = index0 + m;
                        int n = 0;// n selects the nth cycle of the waveform
                        int xr = 0;//the temporay index
                        while (xr < SignalGenerator.memoryLastIndex)
                        {
                            double x = n * normalizedPeriod + tm;
                            xr = (int)x;
                            if (Math.Abs(x - xr) < tolerance)
                            {
                                signalDataIndex[k] = xr;
                                break;
                            }
                            int xc = xr + 1;
                            if (Math.Abs(xc - x) < tolerance)
                            {
                                signalDataIndex[k] = xc;
                                break;
                            }
                            double x1 = -n * normalizedPeriod + tm;
                            int x1r = (int)x1;
                            if (Math.Abs(x1 - x1r) < tolerance && x1r > 0)
                            //this condtion also makes sure the real time value in the reconstucted signal could not be negative.
                            {
                                signalDataIndex[k] = x1r;
                                break;
                            }
                            int x1c = x1r + 1;
                            if (Math.Abs(x1c - x1) < tolerance && x1c > 0)
                            {
                                signalDataIndex[k] = x1c;
                                break;
                            }
                            n++;
                        }
                        t = signalDataIndex[k];
                        tolerance = 2 * tolerance; //raising the tolerance so the loop for n can be run for more data points
                    }
                    if (counter > 2)
                    {
                        SignalGenerator.changeFrequencyIsRequiedDueToMemoryReachingTheEnd = true;
                    }
                
            }

            int tieFunctionPeriodLength = (int)(period / timeResolution);
            // Both operands are int, so modulus is an integer quotient: 1000 points with a
            // 300-entry tie period give 3, not 3.33, and the groups cover 900 points. A
            // tieFunctionPeriodLength of 0, which happens when the period is shorter than
            // timeResolution, throws DivideByZeroException.
            double modulus = (requiredNumberOfPointsForOneCycleOfSignal) / tieFunctionPeriodLength;

            int[] tieFunction = new int[tieFunctionPeriodLength];
            int[] indexMax = new int[tieFunctionPeriodLength];
            int[] indexMin = new int[tieFunctionPeriodLength];
            bool[] rightDataIsEarlier = new bool[tieFunctionPeriodLength]; //to determine whether the maxValueIndex should be first in the pair

            int maxAmplitude = 0;

            // go through the tie functions and find the max values

            for (int i = 0; i < tieFunction.Length; i++)
            {
                // Group i covers reconstruction slots i × modulus through i × modulus + modulus -
                // 1. This stays inside signalDataIndex because modulus × tieFunctionPeriodLength
                // never exceeds the point count. Strict comparisons keep the first maximum and
                // minimum; mMin records the maximum's offset and mMax the minimum's offset.
                int ind = (int)(i * modulus);
                int desiredIndex = signalDataIndex[ind];
                int tiltMany = data[desiredIndex];
                int valMany = data[desiredIndex];
                indexMax[i] = desiredIndex;
                indexMin[i] = desiredIndex;
                int mMax = 0;
                int mMin = 0;
                for (int j = 1; j < modulus; j++)
                {
                    int ind2 = signalDataIndex[ind + j];
                    if (data[ind2] > tiltMany)
                    {
                        tiltMany = data[ind2];
                        indexMax[i] = ind2;
                        mMin = j;
                    }
                    if (data[ind2] < valMany)
                    {
                        valMany = data[ind2];
                        indexMin[i] = ind2;
                        mMax = j;
                    }

                }
                if (tiltMany > maxAmplitude)
                {
                    maxAmplitude = tiltMany;
                }

                // True when the minimum came earlier in the group than the maximum, so the merge
                // puts the minimum first. Equal offsets put the maximum first.
                if (mMax < mMin)
                {
                    rightDataIsEarlier[i] = true;//the data point is found on the right hand side of the data set.
                }
                else
                {
                    rightDataIsEarlier[i] = false;
                }
            }
            // merge the max values into one array
            int[] merginIndicies = new int[2 * tieFunctionPeriodLength];
            for (int i = 0; i < merginIndicies.Length; i += 2)
            {
                int p = i / 2;
                int pp = i + 1;
                if (rightDataIsEarlier[p])
                {
                    merginIndicies[i] = indexMin[p];//indexMin[p] is the index of the valley of the tie function
                    merginIndicies[pp] = indexMax[p];//indexMax[p] is the index of the hilly of the tie function
                }
                else
                {
                    merginIndicies[i] = indexMax[p];
                    merginIndicies[pp] = indexMin[p];
                }
            }
            //gets rid of the extra data point created at the end of the reconstruction (no sure why)
            tieFunction[0] = index0;
            // Entry 0 is index0. Entry w normally takes the first index of pair w, but the second
            // index of pair w - 1 replaces it when that value is above or below both of its merged
            // neighbours.
            for (int w = 1; w < tieFunction.Length; w++)
            {
                int ww = 2 * w;
                tieFunction[w] = merginIndicies[ww];
                int o1 = data[merginIndicies[ww - 2]];
                int o2 = ww - 1;
                int o = data[merginIndicies[o2]];
                int o3 = data[merginIndicies[ww]];
                if ((o < o3 && o < o1) || (o > o3 && o > o1))
                {
                    tieFunction[w] = merginIndicies[o2];
                }
            }


            int oo = merginIndicies.Length - 1;
            int o0 = data[merginIndicies[oo]];
            int oo0 = data[tieFunction[0]];
            int oo1 = tieFunction.Length - 1;
            int oo2 = data[tieFunction[oo1]];
            // The last entry becomes the final merged index when that value is above both the
            // first and last selected values, or when the first selected value is above it.
            if ((oo0 < o0 && oo2 < o0) || (oo0 > o0 && oo0 > o0))
            {
                tieFunction[oo1] = merginIndicies[oo];
            }

            // Fills the output by repeating tieFunction cyclically: with 300 entries, k = 650
            // reads entry 50.
            for (int k = 0; k < requiredNumberOfPointsForOneCycleOfSignal; k++)
            {
                if (k < tieFunctionPeriodLength)
                {
                    retValues[k] = tieFunction[k];
                }
                else
                {
                    retValues[k] = tieFunction[k % tieFunctionPeriodLength];
                }
            }


            #endregion
            return retValues;
        }
        /// <summary>
        /// Gain adjustment to improve HF response 
        /// </summary>
        /// <param name="data"></param>
        /// <param name="freq"></param>
        /// <param name="channel"></param>
        /// <returns></returns>
        private static int[] gainUPForFrequency(int[] data, double freq, int channel)
        {

            // Each output is avg + qp × (input - avg), so the mean stays in place and only
            // deviations from it are scaled.
            double sum = 0;
            for (int i = 0; i < data.Length; i++)
            { sum += data[i]; }
            double avg = sum / data.Length;
            int[] adjData = new int[data.Length];

            ////////////////////// settings gain adjustment 

            double dd = 2 * Math.PI * freq * 6 / 10000000000.0;
            // qp starts as 1 + ((freq - gainAdjustFreqThreshold) / freq) × (1 + 2π × freq ×
            // 6E-10). At 500 MHz, dd is about 1.885, d0 about 2.885, and qp about 1 + 0.4 × 2.885
            // ≈ 2.154.
            double d0 = 1 + dd;
            double qq = freq - gainAdjustFreqThreshold;
            double qp = (1 + (qq / freq) * d0);

            // The interpolation below overwrites q3 for any freq that is not NaN, so only q0 to q2
            // decide its final value.
            double q0 = 1.4;//new second frequency channel 1
            double q0p = 1.3;//new second frequency channel 1 Small  1.27
            double q1 = 1.58; // Gains for channel 2 for d = 600 1.565
            double q1p = 1.92; // Gains for channel 2  channel 2 Small 1.85
            double q2 = 4.9; // Gains for Cpannel 2 for d = 50;
            double q3 = 0.706; // Gains for Cpannel 2 for small d;

            /////////////////////////////////////////////  CALCULATION OF MIN AND MAX
            int maxValue = -1000; int minValue = 1000;
            for (int i = 0; i < data.Length; i++)
            {
                if (adjData[i] > maxValue) { maxValue = adjData[i]; }
                if (adjData[i] < minValue) { minValue = adjData[i]; }
            }
            int lastCorrection = 1;

            // q3 is interpolated in 100 MHz bands. At 400 MHz it is 1.4; at 500 MHz it is 1.3,
            // then it climbs through 1.58 at 600 MHz and 1.92 at 700 MHz. Above 700 MHz the slope
            // is measured from 700 MHz.
            if (freq <= 500.0E+6)
            { q3 = q0 + (Math.Abs(freq - 400.0E+6) * (q0p - q0) / 100.0E+6); }
            else if (freq <= 600.0E+6)
            { q3 = q0p + ((freq - 500.0E+6) * (q1 - q0p) / 100.0E+6); }
            else if (freq <= 700.0E+6)
            { q3 = q1 + ((freq - 600.0E+6) * (q1p - q1) / 100.0E+6); }
            else if (freq > 700.0E+6)
            { q3 = q1p + ((freq - 700.0E+6) * (q2 - q1p) / 100.0E+6); }

            // The first band uses the distance from 400 MHz, so below 400 MHz q3 also drops toward
            // 1.3; at 350 MHz it is 1.35. At 500 MHz q3 is 1.3, so qp becomes about 2.154 × 1.3 ≈
            // 2.80, and a sample 10 above the mean ends about 28 above it.
            qp = qp * q3 * lastCorrection;
            for (int i = 0; i < data.Length; i++)
            {
                // The cast truncates toward zero, so 27.99 becomes 27 and -27.99 becomes -27.
                adjData[i] = (int)((qp * (data[i] - avg)) + avg);
            }
            return adjData;
        }

    }// End of class
}// End of namespace
