using System;

namespace DorviVan
{
    /// <summary>
    /// Finds the trigger sample index in one acquisition. It also sets
    /// SignalGenerator.isThereTigger as a side effect, so callers should read that flag rather than
    /// rely on the return value alone.
    /// </summary>
    class findTriggerIndex
    {
        //finds the trigger index. returns 0 if no triggering is possible, 100000 on error
        public static int getIndex(byte[] data, double period, int channel)
        {
            try
            {
                int triggerValue = SignalGenerator.trigValue;
                // Trigger mode 3 gives channel 2 its own trigger level.
                if (Oscilloscope.trigIndex == 3 && channel == 2)
                    triggerValue = SignalGenerator.trigValueA;

                double specialTimeDiv = 1e-5;
                if (Oscilloscope.timeDiv > 2000) specialTimeDiv = 1e-4;

                double periodT = period / SignalGenerator.samplingTime;  //to convert period to index resolution. index can be fractional

                // Clamping keeps Nper and the later offsets inside the sample memory for very long
                // periods.
                if (periodT > SignalGenerator.memoryLastIndex) periodT = SignalGenerator.memoryLastIndex;

                int Nper = (int)(periodT);
                int startingIndex = SignalGenerator.memorySize;
                // Long periods start right after the pre-trigger region. Short periods start at a
                // point aligned to the period grid. Example: with a pre-trigger length of 500 and
                // periodT = 40, index = (int)(1 + 12.5) = 13.
                if (period >= specialTimeDiv)
                {    //after this memory location, triggering data (slew rate compare) is safe from contaminating messy first 500 memory locations. To be safe, use Nper=10000
                    startingIndex = SignalGenerator.upToThisMemoryLocationIsThePreTiggeringData;
                    if (Nper > SignalGenerator.memorySize)
                        Nper = SignalGenerator.memorySize;
                }
                else
                {
                    int index = (int)(1 + SignalGenerator.upToThisMemoryLocationIsThePreTiggeringData / periodT);  //to match triggering memory location and avoid high low contaminaition
                    startingIndex = getSlewRateCompareInitialPoint(period, index);
                }
                if (Nper < 2048)
                    Nper = 2048;

                // From here on, Nper is an absolute end index, not a length.
                Nper = Nper + startingIndex;
                // Keeps 2 * startingIndex samples free at the end, because the narrow-pulse search
                // reads data[index1 + startingIndex].
                int lastIndexToWorryBeforEndOfDataMemoey = SignalGenerator.memoryLastIndex - 2 * startingIndex;   //make sure you have enough location after Nper to be able to look back at enough memory locations (pre triger data)
                if (Nper > lastIndexToWorryBeforEndOfDataMemoey)
                    Nper = lastIndexToWorryBeforEndOfDataMemoey;

                // These start outside the byte range 0..255, so the first sample always replaces
                // both. If the window is empty, they stay as they are, and the range check below
                // always returns 0.
                int max = -1000;
                int min = +1000;
                int minindex = 0;
                int tempIndex = 0;
                int index1;
                int index2;

                // Strict comparisons keep the first occurrence of each extreme. From here on,
                // tempIndex holds the position of the maximum.
                for (index1 = startingIndex; index1 < Nper; ++index1)
                {
                    if (data[index1] > max)
                    {
                        max = data[index1];
                        tempIndex = index1;
                    }
                    if (data[index1] < min)
                    {
                        min = data[index1];
                        minindex = index1;
                    }
                }
                int indexDiff = Math.Abs(tempIndex - minindex);
                // When both extremes fall within one period, the later one is moved to half a
                // period after the earlier one. Example: with periodT = 100, min at 300 and max at
                // 340, the max index becomes 350. It is then clamped to Nper - 1.
                if (indexDiff < periodT)
                {
                    if (minindex < tempIndex)
                        tempIndex = minindex + (int)(periodT / 2);
                    else
                        minindex = tempIndex + (int)(periodT / 2);
                    int safeMemoryLastindex = Nper - 1;
                    if (tempIndex > safeMemoryLastindex) tempIndex = safeMemoryLastindex;
                    if (minindex > safeMemoryLastindex) minindex = safeMemoryLastindex;
                }

                if (triggerValue > max || triggerValue < min)
                {   //no triggering is possible if triggerValue is outside the range of max and min in the data!
                    SignalGenerator.isThereTigger = false;
                    return 0;
                }

                int range = max - min;
                int finalTriggerIndex = startingIndex;

                //special configurations
                int startIndex = minindex;  //trigger on ref=rise past the middle signal
                if (!Oscilloscope.risingTrig) startIndex = tempIndex;  //trigger on ref=fall past the middle signal
                int pointIncrementer = 1;
                int incrementerPointPercentage = range;

                // decimator is the look-back and look-ahead distance: one twentieth of the gap
                // between the extremes (a gap of 400 gives 20). The end bound shrinks by the same
                // amount so index1 + decimator stays inside the array.
                int decimator = Math.Abs(tempIndex - minindex) / 20;
                lastIndexToWorryBeforEndOfDataMemoey -= decimator;
                int lastIndexToCoverForTriggering = lastIndexToWorryBeforEndOfDataMemoey - startingIndex;
                int startingIndexForTriggering = startIndex + startingIndex;
                // period == 1 selects the slew-rate mode, which uses a fixed window from the
                // pre-trigger length to three times that length.
                if (period == 1)
                {
                    lastIndexToCoverForTriggering = 3 * SignalGenerator.upToThisMemoryLocationIsThePreTiggeringData;
                    startingIndexForTriggering = SignalGenerator.upToThisMemoryLocationIsThePreTiggeringData;
                }

                // index2 runs from 1 to 5, so each side sums 5 neighbours, and the middle sample
                // is scaled by coef1 = 5 to compare with those sums.
                int pointsAroundTrigCoeficient = 6;

                if (period > specialTimeDiv)
                {
                    // Each pass widens the tolerance pointIncrementer by one count until a
                    // crossing is stored or the tolerance exceeds the signal range. Below 10% of
                    // the range the noise-tolerant test is used; above it, a plain level crossing
                    // is used.
                    while (finalTriggerIndex == startingIndex)
                    {
                        for (index1 = startingIndexForTriggering; index1 < lastIndexToCoverForTriggering; index1++)
                        {
                            if (period == 1)
                            {//for slew rate trigger locator
                                if (pointIncrementer < 0.1 * range)
                                {      //if the signal has noise, compare the mid points
                                    int aroundPointSum1 = 0;
                                    int aroundPointSum2 = 0;
                                    // A candidate must lie within pointIncrementer counts of the
                                    // trigger level.
                                    if (System.Math.Abs(data[index1] - triggerValue) < pointIncrementer)
                                    {
                                        for (index2 = 1; index2 < pointsAroundTrigCoeficient; ++index2)
                                        {
                                            aroundPointSum1 += data[index1 - index2];
                                            aroundPointSum2 += data[index1 + index2];
                                        }
                                        int coef1 = pointsAroundTrigCoeficient - 1;
                                        int middlePointValue = coef1 * data[index1];
                                        if (Oscilloscope.risingTrig)
                                        {
                                            if (middlePointValue > aroundPointSum1 || middlePointValue < aroundPointSum2)
                                            {
                                                finalTriggerIndex = index1;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (middlePointValue < aroundPointSum1 || middlePointValue > aroundPointSum2)
                                            {
                                                finalTriggerIndex = index1;
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {   //if the signal does not have noise
                                    if (Oscilloscope.risingTrig)
                                    {
                                        // In slew-rate mode the look-back distance grows with
                                        // pointIncrementer.
                                        if ((data[index1] > triggerValue) && (data[index1 - pointIncrementer] < triggerValue))
                                        {
                                            finalTriggerIndex = index1;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if ((data[index1] < triggerValue) && (data[index1 - pointIncrementer] > triggerValue))
                                        {
                                            finalTriggerIndex = index1;
                                            break;
                                        }
                                    }
                                }
                            }
                            else //for narrow pulses which can't look back at data[[index1-decimatePoints]], this is not for slew rate
                            {
                                if (pointIncrementer < 0.1 * range)
                                {   //if the signal has noise, different triggering scetion. to avoid false triggerpoint
                                    if (System.Math.Abs(data[index1] - triggerValue) < pointIncrementer)
                                    {
                                        if (Oscilloscope.risingTrig)
                                        {
                                            if ((data[index1 + decimator] > triggerValue + pointIncrementer) || (data[index1 - decimator] < triggerValue - pointIncrementer))
                                            {   //decimator = #of data point array around trigger point
                                                finalTriggerIndex = index1;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if ((data[index1 - decimator] > triggerValue + pointIncrementer) || (data[index1 + decimator] < triggerValue - pointIncrementer))
                                            {
                                                finalTriggerIndex = index1;
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {       //on signals without noise and narrow pulse, simple trigger condition
                                    if (Oscilloscope.risingTrig)
                                    {
                                        if ((data[index1] > triggerValue) && (data[index1 - decimator] < triggerValue))
                                        {
                                            finalTriggerIndex = index1;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if ((data[index1] < triggerValue) && (data[index1 - decimator] > triggerValue))
                                        {
                                            finalTriggerIndex = index1;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        pointIncrementer++;
                        if (pointIncrementer > incrementerPointPercentage)    //if reaches to the end of the data point, stop
                            break;
                    }
                }
                else
                {
                    // Short periods need a sample near the level with the right slope over
                    // startingIndex samples. A stored candidate that fails verification does not
                    // stop the for loop, so the last candidate in the pass is kept. The while loop
                    // ends once any index other than startingIndex is stored.
                    while (finalTriggerIndex == startingIndex)
                    {  //loop that increments, but also has as AND condition for rise or fall
                        for (index1 = startingIndexForTriggering; index1 < lastIndexToCoverForTriggering; index1++)
                        {  //for narrow pulse only
                            if (System.Math.Abs(data[index1] - triggerValue) < pointIncrementer)
                            {
                                if (Oscilloscope.risingTrig)
                                {
                                    if ((data[index1 + startingIndex] - data[index1]) > 0)
                                    {
                                        finalTriggerIndex = index1;
                                        // A rising edge is accepted when the later half of the
                                        // verification samples sums at least as high as the
                                        // earlier half.
                                        if (verifyTriggerPoint(period, data, finalTriggerIndex)) break;
                                    }
                                }
                                else
                                {
                                    if ((data[index1] - data[index1 + startingIndex]) > 0)
                                    {
                                        finalTriggerIndex = index1;
                                        // A falling edge stops at the first candidate that
                                        // verification rejects.
                                        if (!verifyTriggerPoint(period, data, finalTriggerIndex)) break;
                                    }
                                }
                            }
                        }
                        pointIncrementer++;
                        if (pointIncrementer > incrementerPointPercentage)
                            break;
                    }
                }
                SignalGenerator.isThereTigger = true;
                // The index is still returned when the flag is cleared, either because the
                // tolerance ran out or because the point lies inside the pre-trigger region.
                if (pointIncrementer > incrementerPointPercentage || finalTriggerIndex < SignalGenerator.upToThisMemoryLocationIsThePreTiggeringData)
                    SignalGenerator.isThereTigger = false;

                return finalTriggerIndex;
            }
            catch
            {
                SignalGenerator.isThereTigger = false;
                return 100000;
            }
        }

        /// <summary>
        /// Finds the first multiple of the period, shifted by unitRise of a period, that lands
        /// within tolerance of a whole sample index. It returns memorySize if none does before
        /// memorySize is reached. Example: periodT = 12.3 and unitRise = 0.1 give a shift of 1.23
        /// and a tolerance of 0.615. At mIndex 13 the value is 161.13, so 161 is returned.
        /// </summary>
        private static int getSlewRateCompareInitialPoint(double period, int startingPoint)
        {
            double unitRise = 0.1;
            if (period < 1e-8)
                unitRise = 0.25;   //for low freq, it has to look at larger T
            // The narrowPulse setting overrides both earlier unitRise values.
            if (SignalGenerator.narrowPulse)
                unitRise = 0.01;   //unitRiseCoeff = for yoda data to have look around distance smaller

            double periodT = period / SignalGenerator.samplingTime;  //to convert period to index resolution. index can be fractional
            if (periodT > SignalGenerator.memoryLastIndex) periodT = SignalGenerator.memoryLastIndex;

            double unitRiseIndex = periodT * unitRise;

            int index = SignalGenerator.memorySize;
            // Once the tolerance reaches 0.5, the first tried multiple always matches.
            double tolerance = 0.5 * unitRise * periodT;
            int mIndex = startingPoint;
            int value = 0;
            while (value < SignalGenerator.memorySize)
            {
                double value2 = mIndex * periodT + unitRiseIndex;
                value = (int)value2;
                if (Math.Abs(value2 - value) < tolerance)
                {
                    index = value;
                    break;
                }
                int value3 = value + 1;
                if (Math.Abs(value3 - value2) < tolerance)
                {
                    index = value3;
                    break;
                }
                ++mIndex;
            }

            return index;
        }


        /// <summary>
        /// to verify trigger is stable and was not a result of pulse width modulated signal
        /// was found as necesssity after updating firmware triggering as slew rate and during
        /// narrow width digital pulse triggers with the yoda, it triggered on inner negative to positive
        /// edge of the pulse. this is to avoid false triggering. 
        /// </summary>
        /// <param name="period"> periood of signal, trigger point*GMStime = t, period/t = Nper</param>
        /// <param name="data">triggered by period's trigger point on the signal wave</param>
        /// <param name="triggerPoint"> triggerpoint found by the trigger search</param>
        /// <returns>true if the points after the trigger point sum to at least the points before it</returns>
        static bool verifyTriggerPoint(double period, byte[] data, int triggerPoint)
        {
            int NperCopy = 20,
            NperCopyHalf = NperCopy / 2;
            int[] index = new int[NperCopy];
            double memoryTime = 10e-9;
            if (!SignalGenerator.narrowPulse) memoryTime = Oscilloscope.timeDiv * 10e-9;
            double spanOfTimeToCheck = memoryTime / SignalGenerator.numData; //yoda span of t
            double triggerPoint2 = triggerPoint;
            index[0] = (int)(triggerPoint2);  //digi ro convert double to int
            double periodT = period / SignalGenerator.samplingTime;  //to convert period to index resolution. index can be fractional
            double AcquisitionPredataToStabalize_SRC = 4.5e+8 * period;
            AcquisitionPredataToStabalize_SRC = (Math.Log(AcquisitionPredataToStabalize_SRC, 4) * 0.75 + 1) * Math.Pow(1.09, 1) * 3.8e-12;
            // Caps the adjacent-point tolerance at 4e-10 s before it is converted to samples.
            if (AcquisitionPredataToStabalize_SRC > 4e-10) AcquisitionPredataToStabalize_SRC = 4e-10;
            double SRCadjacentPointTolerance = AcquisitionPredataToStabalize_SRC / SignalGenerator.samplingTime;
            double ramger = 0.2 * period / spanOfTimeToCheck / NperCopy; //0.2 toleranc, this parameter control the distance between vertical the triggerpoink to next one going
            // With narrowPulse set, one step equals one spanOfTimeToCheck.
            if (SignalGenerator.narrowPulse) ramger = 1; //for very very very narrow pulse
            //the reason this is need is because large division multiply by the spanOfTimeToCheck(yoda using fpga idvider clk288MHz thus t total = 10ns/288MHz[which is max div rate][~36ns] -> 1000ps/36ns) < 290ps (below), and wont be large enough to when large memory choice is made  
            double ramgerT = ramger * spanOfTimeToCheck;
            // Subtracting restore centres the offsets: i = 1 gives -9 steps, i = 10 gives 0, and i
            // = 19 gives +9.
            double restore = NperCopyHalf * ramgerT;
            int tempNper;
            for (int i = 1; i < NperCopy; i++)
            {
                tempNper = SignalGenerator.memorySize;
                double tolerance = SRCadjacentPointTolerance;
                // This loop runs only if memorySize exceeds memoryLastIndex. It retries with
                // double the tolerance while the snapped index is still above memoryLastIndex.
                while (tempNper > SignalGenerator.memoryLastIndex)
                {// => +/-4000
                    double trigAdjV = i * ramgerT - restore;
                    index[i] = SignalGenerator.memorySize; //4000 db
                    double mTrigPoint = index[0] + trigAdjV / SignalGenerator.samplingTime;  //access the trigger point 
                    int JJJ = 0;
                    int value = 0;
                    while (value < SignalGenerator.memorySize)
                    {
                        double value2 = JJJ * periodT + mTrigPoint;
                        value = (int)value2;
                        // Snaps to the integer below or above value2, whichever lies within
                        // tolerance.
                        if (Math.Abs((int)value2 - value2) < tolerance)
                        {
                            index[i] = (int)value2;
                            break;
                        }
                        else
                        {
                            int value20 = (int)value2 + 1;
                            if (Math.Abs(value20 - value2) < tolerance)
                            {
                                index[i] = value20;
                                break;
                            }
                        }
                        // If no period multiple matches, the trigger point itself is used.
                        if (JJJ > SignalGenerator.memorySize)
                        {
                            index[i] = index[0];
                            break;
                        }
                        ++JJJ;
                    }
                    tempNper = index[i];
                    tolerance = 2 * tolerance;
                }
            }
            int SumPoints1 = 0,
                SumPoints2 = 0;
            int[] dataWithIndex = new int[NperCopy];

            for (int i = 0; i < NperCopy; ++i)
            {
                dataWithIndex[i] = data[index[i]];
            }

            for (int y = 0; y < NperCopyHalf; y++)
            {
                SumPoints1 = data[index[y]] + SumPoints1;
            }
            for (int y = NperCopyHalf; y < NperCopy; y++)
            {
                SumPoints2 = data[index[y]] + SumPoints2;
            }

            bool finalResult = true;

            // Ties count as verified.
            if (SumPoints2 < SumPoints1)
                finalResult = false;

            return finalResult;
        }

    }
}
