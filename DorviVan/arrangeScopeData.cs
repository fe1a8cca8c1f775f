/*
 * Turns a channel's raw sample memory into the int values the oscilloscope display plots, starting
 * at the trigger position. getDataPoints chooses memory indices by time base. At timeDiv 500 and
 * above it takes the minimum and maximum of each block; below that it uses equivalent-time
 * reconstruction through getReconstructionInecies, or, for narrow pulses,
 * getOneCycleOfTheSignalForAFinerTieDiv, which rebuilds one period and repeats it. Values are
 * inverted, doubled and centred on SignalGenerator.bias, and at fast time bases with long periods
 * a spike limiter may smooth isolated jumps. The methods read and write shared static state in
 * SignalGenerator and Oscilloscope, including the trigger index and two flags.
 */
using System;

namespace DorviVan
{
    class arrangeScopeData
    {
        /// <summary>
        /// Set to true when the period in samples is within 0.01 of a whole number; nothing here
        /// sets it back to false.
        /// </summary>
        public static bool normalizedPeriodFault = false;
        public static int[] getDataPoints(int channel, byte[] data,  bool isnarrowPulse, int numberOfAdditionalDataPointsRequired)
        {
            // The screen span is timeDiv scaled by 1e-8, split evenly into numData steps;
            // screenStepTime is the time one plotted point covers.
            double scopeTimeScreenRange = Oscilloscope.timeDiv * 1e-8;
            double screenStepTime = scopeTimeScreenRange / (double)SignalGenerator.numData;
            double realPeriod = SignalGenerator.ch1Period;

            if (channel == 2) realPeriod = SignalGenerator.ch2Period;

            int[] indexs = new int[SignalGenerator.numData + numberOfAdditionalDataPointsRequired];
            int[] res = new int[indexs.Length];
            // The period expressed in memory samples, e.g. a 10 ns period at a 1 ns sampling time
            // is 10 samples.
            double stepNumberOfSamplingPoints = realPeriod / SignalGenerator.samplingTime;

            if (stepNumberOfSamplingPoints > SignalGenerator.samplingRate)
                stepNumberOfSamplingPoints = SignalGenerator.samplingRate;

            // Output is -2 * (sample - bias): inverted and doubled about the bias, so a sample 10
            // above bias becomes -20.
            double gain = -2;
            double acOffset = gain * SignalGenerator.bias;
            // Time window within which a memory sample counts as lying at the wanted phase. It
            // grows with the base-4 log of 450e6 times the period and by a factor of 1.09 per unit
            // of timeDiv, is capped at 4e-10 s, and is then converted to samples.
            double normalizedSamplingTolerance = 3.8e-12 * (Math.Log(450e6 * realPeriod,4) * 0.75 + 1) * Math.Pow(1.09, Oscilloscope.timeDiv);
            if (normalizedSamplingTolerance > 4e-10) normalizedSamplingTolerance = 4E-10;
            double weightedNormalizedSamplingTolerance = normalizedSamplingTolerance / SignalGenerator.samplingTime;
            // A quarter period; screen steps longer than this are clamped to it below.
            double fullFrequencyTimePeriod = realPeriod / 4;  

            // With trigIndex 3, each channel uses its own stored trigger position, copied into the
            // shared triggerMemoryIndex that the rest of this call reads.
            if (Oscilloscope.trigIndex == 3 && channel == 1)
                SignalGenerator.triggerMemoryIndex = SignalGenerator.triggerMemoryIndex1;

            else if (Oscilloscope.trigIndex == 3 && channel == 2)
                SignalGenerator.triggerMemoryIndex = SignalGenerator.triggerMemoryIndex2;

            // Clamped so that reading data at the trigger stays within the last valid memory
            // index.
            if (SignalGenerator.triggerMemoryIndex > SignalGenerator.memoryLastIndex)
                SignalGenerator.triggerMemoryIndex = SignalGenerator.memoryLastIndex;

            // Point 0 is always the trigger sample; every path below places the remaining points
            // relative to it.
            res[0] = (int)(gain * data[SignalGenerator.triggerMemoryIndex] - acOffset);
            indexs[0] = (int)SignalGenerator.triggerMemoryIndex;
            

            // Slow time bases use peak detection: each output pair holds the smallest and largest
            // sample of one block, so narrow features stay visible when many samples map to one
            // point.
            if (Oscilloscope.timeDiv >= 500 )
            {
               
                // Block length h; it drops to 1 when the period spans fewer than 0.4 samples or
                // the factor is below 1.
                int currentWindowHeight = (int)Oscilloscope.reconstructionDecimationfactor;

                if (stepNumberOfSamplingPoints < 0.4) currentWindowHeight = 1;

                if (currentWindowHeight < 1) currentWindowHeight = 1;

                // Window i covers [trigger + (2i-1)h, trigger + 2ih) and yields two points, so
                // each point stands for h samples. With h = 4, window 1 reads trigger+4..trigger+7
                // and window 2 reads trigger+12..trigger+15.
                for (int i = 1; i < indexs.Length / 2 + 1; i++)
                {                  
                    int maxIndex = (int)SignalGenerator.triggerMemoryIndex;
                    int minIndex = (int)SignalGenerator.triggerMemoryIndex;
                    int max = 0;
                    // max starts at 0 and uses >=, so any sample that is read sets maxIndex. min
                    // starts at halfNumData, so if every sample exceeds it, minIndex stays at the
                    // trigger position, as both indices do when the window begins past
                    // memoryLastIndex.
                    int min = SignalGenerator.halfNumData;

                    int currentIndex = (int)SignalGenerator.triggerMemoryIndex + 2 * i * currentWindowHeight;

                    for (int j = currentIndex - currentWindowHeight; j < currentIndex; j++)
                    {                      

                        if (j > SignalGenerator.memoryLastIndex) break;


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

                    // The extreme that occurs first in memory goes first, keeping the pair in time
                    // order. When the array length is even, the last window's second slot would
                    // run past the end and is skipped.
                    if (minIndex <= maxIndex)
                    {
                        indexs[2 * i - 1] = minIndex;
                        if (2 * i < indexs.Length) indexs[2 * i] = maxIndex;
                    }

                    else
                    {
                        indexs[2 * i - 1] = maxIndex;
                        if (2 * i < indexs.Length) indexs[2 * i] = minIndex;
                    }


                }

               
                // This path also rewrites res[0], with the same trigger value.
                for (int i = 0; i < indexs.Length; i++)
                    res[i] = (int)(gain * data[indexs[i]] - acOffset);

            }
            else
            {
                // Screen step in memory samples, computed before the clamp below, so the clamp
                // only affects the narrow-pulse branch.
                double weightedScreenStepSize = screenStepTime / SignalGenerator.samplingTime;
            
                // Clamping to a quarter period keeps period / screenStepTime at 4 or more, so
                // numOfCyclesUsedForADataPoint is never 0 in the integer division that gives n.
                if (screenStepTime > fullFrequencyTimePeriod)
                    screenStepTime = fullFrequencyTimePeriod; 
                else
                {
                   // Near a whole-number period, j * normalizedPeriod keeps almost the same
                   // fraction for every cycle j, so reconstruction finds few distinct phases; this
                   // branch only raises the flag.
                   int numCycle = (int)stepNumberOfSamplingPoints;
                   if (stepNumberOfSamplingPoints - numCycle < 0.01 ||
                       1 + numCycle - stepNumberOfSamplingPoints < 0.01)
                        normalizedPeriodFault = true;  
                }


                if (!isnarrowPulse)             
                    indexs = getReconstructionInecies(stepNumberOfSamplingPoints, weightedScreenStepSize, weightedNormalizedSamplingTolerance, indexs);
                
                else
                {
                    // Narrow pulses are rebuilt on a fixed 20 ps grid. requiredNumOfDataPoints is
                    // the number of fine points per period, and n, after integer division, is the
                    // number of fine points per screen point. n equals the window width that
                    // getOneCycleOfTheSignalForAFinerTieDiv uses.
                    double normalizedMeasuredTimeRes = 20e-12;
                    int requiredNumOfDataPoints = (int)(realPeriod / normalizedMeasuredTimeRes);
                    int numOfCyclesUsedForADataPoint =(int)(realPeriod / screenStepTime);
                    double n = requiredNumOfDataPoints / numOfCyclesUsedForADataPoint;

                    // Since n holds a whole number, the fine path runs only for 3 to 399 fine
                    // points per screen point; otherwise standard reconstruction is used.
                    if (n > 2 && n < 400)
                        indexs = getOneCycleOfTheSignalForAFinerTieDiv(normalizedMeasuredTimeRes, requiredNumOfDataPoints, realPeriod, screenStepTime, indexs[0], data, indexs.Length);

                    else
                        indexs = getReconstructionInecies(stepNumberOfSamplingPoints, weightedScreenStepSize, weightedNormalizedSamplingTolerance, indexs);
                }
                
           
                // Starts at 1 because res[0] already holds the trigger value.
                for (int i = 1; i < indexs.Length; i++)
                    res[i] = (int)(gain * data[indexs[i]] - acOffset);                    
            }

            //instantaneous limiter (slew rate limiter)
            if (Oscilloscope.timeDiv < 200 && stepNumberOfSamplingPoints > 233)
            {
                //retyped flag
                bool flg = false;

                bool b = true;
                if (b)
                {
                    // tempInd holds output values, not indices, so each smoothing step averages
                    // the values as they were before that step changed them.
                    int[] tempInd = new int[indexs.Length];

                    // Reference points sit at the quarter marks of the screen, and each averages
                    // the six values ending at that point, which needs indexs.Length to be at
                    // least 21.
                    int mid = indexs.Length - 1;
                    int ch1ref = mid / 4;
                    int ch2ref = mid / 2;
                    int ch3ref = 3 * ch1ref;

                    int refCh0 = (res[0] + res[1] + res[2] + res[3] + res[4] + res[5]) / 6;
                    int refCh1 = (res[ch1ref] + res[ch1ref - 1] + res[ch1ref - 2] + res[ch1ref - 3] + res[ch1ref - 4] + res[ch1ref - 5]) / 6;
                    int refCh2 = (res[ch2ref] + res[ch2ref - 1] + res[ch2ref - 2] + res[ch2ref - 3] + res[ch2ref - 4] + res[ch2ref - 5]) / 6;
                    int refCh3 = (res[ch3ref] + res[ch3ref - 1] + res[ch3ref - 2] + res[ch3ref - 3] + res[ch3ref - 4] + res[ch3ref - 5]) / 6;
                    int refCh4 = (res[mid] + res[mid - 1] + res[mid - 2] + res[mid - 3] + res[mid - 4] + res[mid - 5]) / 6;

                    // A trace that rises or falls steadily across all five references, or whose
                    // two ends differ by 20 or less, is left unchanged.
                    if (refCh1 > refCh0 && refCh2 > refCh1 && refCh3 > refCh2 && refCh4 > refCh3 ||
                        refCh1 < refCh0 && refCh2 < refCh1 && refCh3 < refCh2 && refCh4 < refCh3)
                    { }
                    else
                    {
                        if (Math.Abs(refCh0 - refCh4) > 20)
                        {

                            for (int i = 0; i < indexs.Length; i++)
                                tempInd[i] = res[i];

                            // A point counts as a spike when it is more than 6 above its
                            // predecessor and not below its successor, or the mirror case
                            // downward. It gets a 7-point average and its neighbours 3-point
                            // averages: values 10, 10, 10, 40, 12, 10, 10 around i give res[i] 14
                            // and both neighbours 20.
                            for (int i = 3; i < indexs.Length - 3; i++)
                            {
                                int i1 = i - 1;
                                int i2 = i - 2;
                                int i3 = i - 3;
                                int j1 = i + 1;
                                int j2 = i + 2;
                                int j3 = i + 3;

                                if ((res[i] > res[i1] + 6 && res[i] >= res[j1]) ||
                                   (res[i] < res[i1] - 6 && res[i] <= res[j1]))
                                {
                                    res[i] = (tempInd[i1] + tempInd[i] + tempInd[j1] + tempInd[i2] + tempInd[j2] + tempInd[i3] + tempInd[j3]) / 7;
                                    res[i1] = (tempInd[i1] + tempInd[i] + tempInd[i2]) / 3;
                                    res[j1] = (tempInd[j1] + tempInd[i] + tempInd[j2]) / 3;
                                    tempInd[i1] = res[i1];
                                    tempInd[i] = res[i];
                                    tempInd[j1] = res[j1];

                                    // If the spike persists at a threshold of 5, it is averaged
                                    // again only when the period exceeds 870 samples. At a
                                    // threshold of 4 it is averaged again only when timeDiv is
                                    // below 100 or the period exceeds 1700 samples.
                                    if ((res[i] > res[i1] + 5 && res[i] >= res[j1]) ||
                                       (res[i] < res[i1] - 5 && res[i] <= res[j1]))
                                    {
                                        if (stepNumberOfSamplingPoints > 870)
                                        {
                                            res[i] = (tempInd[i1] + tempInd[i] + tempInd[j1] + tempInd[i2] + tempInd[j2] + tempInd[i3] + tempInd[j3]) / 7;
                                            res[i1] = (tempInd[i1] + tempInd[i] + tempInd[i2]) / 3;
                                            res[j1] = (tempInd[j1] + tempInd[i] + tempInd[j2]) / 3;
                                            tempInd[i1] = res[i1];
                                            tempInd[i] = res[i];
                                            tempInd[j1] = res[j1];

                                            if ((res[i] > res[i1] + 4 && res[i] >= res[j1]) ||
                                               (res[i] < res[i1] - 4 && res[i] <= res[j1]))
                                            {
                                                if (Oscilloscope.timeDiv < 100 || stepNumberOfSamplingPoints > 1700)
                                                {
                                                    res[i] = (tempInd[i1] + tempInd[i] + tempInd[j1] + tempInd[i2] + tempInd[j2] + tempInd[i3] + tempInd[j3]) / 7;
                                                    res[i1] = (tempInd[i1] + tempInd[i] + tempInd[i2]) / 3;
                                                    res[j1] = (tempInd[j1] + tempInd[i] + tempInd[j2]) / 3;
                                                    tempInd[i1] = res[i1];
                                                    tempInd[i] = res[i];
                                                    tempInd[j1] = res[j1];

                                                    // A point still more than 7 from its predecessor is
                                                    // replaced by the mean of its neighbours, and below
                                                    // timeDiv 50 this requests a second full pass.
                                                    if (res[i] > res[i1] + 7 || res[i] < res[i1] - 7)
                                                    {
                                                        res[i] = (tempInd[i1] + tempInd[j1]) / 2;
                                                        if (Oscilloscope.timeDiv < 50)
                                                            flg = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // The second pass re-copies the interior values and repeats the 6, 5,
                            // 4 cascade without the period and timeDiv conditions; it runs only
                            // once.
                            if (flg)
                            {
                                flg = false;
                                for (int i = 3; i < indexs.Length - 3; i++)
                                    tempInd[i] = res[i];

                                for (int i = 3; i < indexs.Length - 3; i++)
                                {

                                    int i1 = i - 1;
                                    int i2 = i - 2;
                                    int i3 = i - 3;
                                    int j1 = i + 1;
                                    int j2 = i + 2;
                                    int j3 = i + 3;

                                    if ((res[i] > res[i1] + 6 && res[i] >= res[j1]) ||
                                       (res[i] < res[i1] - 6 && res[i] <= res[j1]))
                                    {
                                        res[i] = (tempInd[i1] + tempInd[i] + tempInd[j1] + tempInd[i2] + tempInd[j2] + tempInd[i3] + tempInd[j3]) / 7;
                                        res[i1] = (tempInd[i1] + tempInd[i] + tempInd[i2]) / 3;
                                        res[j1] = (tempInd[j1] + tempInd[i] + tempInd[j2]) / 3;
                                        tempInd[i1] = res[i1];
                                        tempInd[i] = res[i];
                                        tempInd[j1] = res[j1];

                                        if ((res[i] > res[i1] + 5 && res[i] >= res[j1]) ||
                                           (res[i] < res[i1] - 5 && res[i] <= res[j1]))
                                        {
                                            res[i] = (tempInd[i1] + tempInd[i] + tempInd[j1] + tempInd[i2] + tempInd[j2] + tempInd[i3] + tempInd[j3]) / 7;
                                            res[i1] = (tempInd[i1] + tempInd[i] + tempInd[i2]) / 3;
                                            res[j1] = (tempInd[j1] + tempInd[i] + tempInd[j2]) / 3;
                                            tempInd[i1] = res[i1];
                                            tempInd[i] = res[i];
                                            tempInd[j1] = res[j1];

                                            if ((res[i] > res[i1] + 4 && res[i] >= res[j1]) ||
                                               (res[i] < res[i1] - 4 && res[i] <= res[j1]))
                                            {
                                                res[i] = (tempInd[i1] + tempInd[i] + tempInd[j1] + tempInd[i2] + tempInd[j2] + tempInd[i3] + tempInd[j3]) / 7;
                                                res[i1] = (tempInd[i1] + tempInd[i] + tempInd[i2]) / 3;
                                                res[j1] = (tempInd[j1] + tempInd[i] + tempInd[j2]) / 3;
                                                tempInd[i1] = res[i1];
                                                tempInd[i] = res[i];
                                                tempInd[j1] = res[j1];

                                                if (res[i] > res[i1] + 7 || res[i] < res[i1] - 7)
                                                {
                                                    res[i] = (tempInd[i1] + tempInd[j1]) / 2;
                                                    flg = true;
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
            return res;
        }


        /// <summary>
        /// Equivalent-time reconstruction: for each output point i, the wanted time is i steps
        /// after index[0], and the search moves forward whole periods j until j * normalizedPeriod
        /// + T lies within tolerance of an integer sample, which becomes index[i]. If no sample
        /// matches, the tolerance doubles and the search repeats.
        /// </summary>
        private static int[] getReconstructionInecies(double normalizedPeriod, double normalizedTimeResolution, double normalizedTolerance, int[] index)
        {
           for (int i = 1; i < index.Length; i++)
            {
                double targetTime = i * normalizedTimeResolution;
                int counter = 0;

                // memorySize marks "not found"; the outer loop treats any value above
                // memoryLastIndex as a miss.
                int indexValue = SignalGenerator.memorySize;
                double tolerance = normalizedTolerance;

                while (indexValue > SignalGenerator.memoryLastIndex)
                {
                    counter++;
                    index[i] = (int)SignalGenerator.memorySize;
                    // Example: with normalizedPeriod 10.3, index[0] 100, step 0.25 and tolerance
                    // 0.06, i = 1 tries z = 100.25, 110.55, 120.85, 131.15, 141.45, 151.75, 162.05
                    // and picks sample 162, six periods later at almost the same phase.
                    double T = index[0] + targetTime;
                    int j = 0;
                    int res = 0;
                    while (res < SignalGenerator.memoryLastIndex)
                    {
                        double z = j * normalizedPeriod + T;
                        res = (int)z;
                        if (Math.Abs(z - res) < tolerance)
                        {
                            index[i] = (int)res;
                            break;
                        }
                        int res2 = res + 1;
                        if (Math.Abs(res2 - z) < tolerance)
                        {
                            index[i] = (int)res2;
                            break;
                        }
                        j++;
                    }
                    indexValue = index[i];
                    tolerance = 2 * tolerance;
                    // A tolerance above 0.5 already matched the first z, so retrying cannot help.
                    if (indexValue > SignalGenerator.memoryLastIndex && tolerance > 1)
                    {
                        index[i] = (int)SignalGenerator.memoryLastIndex;
                        break;
                    }
                }

                // More than two attempts means the tolerance had to be at least quadrupled, which
                // sets the shared flag; it is never cleared here.
                if (counter > 2) SignalGenerator.changeFrequencyIsRequiedDueToMemoryReachingTheEnd = true;
            }

            // The array passed in is filled and returned, with index[0] left as given.
            return index;
        }


        /// <summary>
        /// Builds one period of a narrow pulse on a fine grid and repeats it to fill returnLength
        /// points. It first finds memory indices for requiredNumberOfPointsForOneCycleOfSignal
        /// phases spaced efectiveSamplingTime apart, using the same search as
        /// getReconstructionInecies. It then groups them into one window per screen point, keeps
        /// each window's minimum and maximum in time order, and picks one of them per point so that
        /// peaks survive the reduction.
        /// </summary>
        private static int[] getOneCycleOfTheSignalForAFinerTieDiv(double efectiveSamplingTime, int requiredNumberOfPointsForOneCycleOfSignal, double period, double timeResolution, int index0, byte[] data, int returnLength)
        {
            int[] indexs = new int[returnLength];

            double normalizedEffSamplingTolerance = efectiveSamplingTime / SignalGenerator.samplingTime;
            double normalizedTimeResolution = normalizedEffSamplingTolerance;
            double normalizedPeriod = period / SignalGenerator.samplingTime;

            int[] index = new int[requiredNumberOfPointsForOneCycleOfSignal];
            index[0] = index0;

            for (int i = 1; i < requiredNumberOfPointsForOneCycleOfSignal; i++)
            {
                double targetTime = i * normalizedEffSamplingTolerance;
                int counter = 0;

                int indexValue = SignalGenerator.memorySize;
                
                // Here the search tolerance starts at one fine step, converted to samples.
                double tolerance = normalizedTimeResolution;

                while (indexValue > SignalGenerator.memoryLastIndex)
                {
                    counter++;
                    index[i] = SignalGenerator.memorySize;
                    double T = index0 + targetTime;

                    int j = 0;
                    int res =  0;

                    while (res < SignalGenerator.memoryLastIndex)
                    {
                        double z = j * normalizedPeriod + T;
                        res = (int)z;
                        if (Math.Abs(z - res) < tolerance)
                        {
                            index[i] = (int)res;
                            break;
                        }
                        int res2 = (int)res + 1;
                        if (Math.Abs(res2 - z) < tolerance)
                        {
                            index[i] = (int)res2;
                            break;
                        }
                        j++;
                    }
                    indexValue = index[i];
                    tolerance = 2 * tolerance;
                    // A tolerance above 0.5 already matched the first z, so retrying cannot help.
                    if (indexValue > SignalGenerator.memoryLastIndex && tolerance > 1)
                    {
                        index[i] = (int)SignalGenerator.memoryLastIndex;
                        break;
                    }
                }

                if (counter > 2) SignalGenerator.changeFrequencyIsRequiedDueToMemoryReachingTheEnd = true;
            }

            // Screen points per period; at least 4, given the quarter-period clamp in
            // getDataPoints.
            int numberOfFineIndecies = (int)(period / timeResolution);

            // Integer division makes the width a whole number of fine points: 500 fine points and
            // 20 screen points give windows of 25, and the last window never reaches past the end
            // of index.
            double cycleWindowWidth = requiredNumberOfPointsForOneCycleOfSignal / numberOfFineIndecies;

            int[] indS = new int[numberOfFineIndecies];
            int[] minIndS = new int[numberOfFineIndecies];
            int[] maxIndS = new int[numberOfFineIndecies];
            bool[] maxDir = new bool[numberOfFineIndecies];

            int yDataTypeAdjustmentParameter = 0;

            //extracting the extrema of each cycle
            for (int i = 0; i < indS.Length; i++)
            {
                int indexInd = (int)(i * cycleWindowWidth);

                int index_i = index[indexInd];

                int localMinInd = data[index_i];
                int localMaxInd = data[index_i];
                minIndS[i] = index_i;
                maxIndS[i] = index_i;

                int minDiff = 0;
                int maxDiff = 0;

                // Strict comparisons keep the earliest index on ties; maxDir records whether the
                // minimum came before the maximum.
                for (int j = 1; j < cycleWindowWidth; j++)
                {
                    int index_i_j = index[indexInd + j];
                    if (data[index_i_j] > localMaxInd) { localMaxInd = data[index_i_j]; maxIndS[i] = index_i_j; maxDiff = j; }
                    if (data[index_i_j] < localMinInd) { localMinInd = data[index_i_j]; minIndS[i] = index_i_j; minDiff = j; }
                }

                if (localMaxInd > yDataTypeAdjustmentParameter) yDataTypeAdjustmentParameter = localMaxInd;

                if (minDiff < maxDiff) maxDir[i] = true;
                else maxDir[i] = false;

            }

            //combining the extracted extrema
            int[] totallL = new int[2 * numberOfFineIndecies];
            // Each window contributes two entries, earliest extreme first, so totallL is the whole
            // cycle's extremes in time order.
            for (int i = 0; i < totallL.Length; i += 2)
            {
                int ii = i / 2;
                int i_1 = i + 1;

                if (maxDir[ii])
                {
                    totallL[i] = minIndS[ii];
                    totallL[i_1] = maxIndS[ii];
                }

                else
                {
                    totallL[i] = maxIndS[ii];
                    totallL[i_1] = minIndS[ii];
                }
            }

            //extracting one cycle of signal
            indS[0] = index0;
            // Point i normally takes the first extreme of window i. If the second extreme of
            // window i-1 is higher or lower than both entries around it in totallL, that one is
            // used instead so a narrow peak is not lost.
            for (int i = 1; i < indS.Length; i++)
            {
                int index2 = 2 * i;   
                indS[i] = totallL[index2];

                int last1 = data[totallL[index2 - 2]];  
                int i_12 = index2 - 1;
                int ion = data[totallL[i_12]];              
                int ion_1 = data[totallL[index2]];

                if ((ion < ion_1 && ion < last1) ||
                    (ion > ion_1 && ion > last1))    
                    
                    indS[i] = totallL[i_12];               
            }

            int m = totallL.Length - 1;
            int last = data[totallL[m]];
            int first = data[indS[0]];
            int n = indS.Length - 1;
            int middle = data[indS[n]];

            // The last point likewise takes the final extreme of the last window when it lies
            // above or below both the first point and the current last point.
            if ((first < last && middle < last) ||
                (first > last && middle > last))   
                indS[n] = totallL[m];
            
            //full size
            for (int i = 0; i < indexs.Length; i++)
            {
                // Tiles the single cycle: with 8 fine indices and returnLength 20, entries 8..15
                // repeat indS[0..7] and entries 16..19 repeat indS[0..3].
                if (i < numberOfFineIndecies) indexs[i] = indS[i];
                else indexs[i] = indS[i % numberOfFineIndecies];
            }
            return indexs;
        }
    }
}
