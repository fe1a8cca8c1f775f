/*
 * Finds a trigger sample in a captured byte block. getIndex scans from the start point up to
 * memorySize/2 for a sample near the shared trigger value, or for a crossing of it.
 * verifyTriggerPoint then checks the slope around each candidate by comparing sample sums before
 * and after it. The search loosens its match tolerance on each pass and reports the outcome
 * through the shared SignalGenerator.isThereTigger flag as well as the returned index.
 */
using System;

namespace BrivoMex
{
    class getNormalTriggerIndex
    {
        public static int getIndex(byte[] data, int stopPoint)
        {
            try
            {
                int triggerIndex = 0;
                // Tolerance for the near-value test; the outer loop tries 1, 2 and 3 before giving
                // up.
                int threshold = 1;
                SignalGenerator.isThereTigger = true;
                //A subroutine that looks for the Trigger point / value in a subsection of a block of data
                //until a trigger is detected 
                while (triggerIndex == 0)
                {
                    
                    // A negative stopPoint moves the scan start forward to -stopPoint, while zero
                    // or a positive value starts at sample 0.
                    int startpoint = -stopPoint;
                    if (startpoint < 0)
                        startpoint = 0;
                    for (int counter = startpoint; counter < SignalGenerator.memorySize/2; counter++)
                    {
                        if (Oscilloscope.risingTrig == true)
                        {
                            // At counter 0 there is no earlier sample, so only the first condition
                            // can match there.
                            if ((Math.Abs(data[counter] - SignalGenerator.trigValue) < threshold) || (counter > 0 && data[counter + 1] > SignalGenerator.trigValue && data[counter - 1] < SignalGenerator.trigValue))
                            {
                                // A rising trigger keeps a candidate only when verification
                                // reports a non-falling slope.
                                bool checkTrigerPoint = verifyTriggerPoint(data, counter);
                                if (checkTrigerPoint == false)
                                    continue;
                                triggerIndex = counter;
                                break;
                            }
                        }
                        else
                        {
                            if ((Math.Abs(data[counter] - SignalGenerator.trigValue) < threshold) || (counter > 0 && data[counter + 1] < SignalGenerator.trigValue && data[counter - 1] > SignalGenerator.trigValue))
                            {
                                // The falling branch takes a candidate only when verification
                                // returns false, that is, when the later samples sum lower than
                                // the earlier ones.
                                bool checkTrigerPoint = verifyTriggerPoint(data, counter);
                                if (checkTrigerPoint == false)
                                {
                                    triggerIndex = counter;
                                    break;
                                }
                            }
                        }
                    }
                    // A mouse drag ends the search, and the check below then forces the result to
                    // 0.
                    if (OscilloscopeMouse.mouseDrag == true)
                        break;
                    threshold++;
                    if (threshold > 3)
                        break;
                }
                if (OscilloscopeMouse.mouseDrag == true)
                    triggerIndex = 0;
                // Index 0 is the no-trigger result, so the flag is cleared for it.
                if (triggerIndex == 0)
                {
                    SignalGenerator.isThereTigger = false;
                }
                


                return triggerIndex;
            }
            catch
            {
                SignalGenerator.isThereTigger = false;
                // Any exception, such as reading data[counter + 1] past the end of the buffer,
                // yields 100000 with the flag cleared.
                return 100000;
            }
        }

        private static bool verifyTriggerPoint(byte[] data, int triggerPoint)
        {
            int numberOfSamples = 40;
            int centre = numberOfSamples / 2;
            int[] indexArray = new int[numberOfSamples];
            indexArray[0] = triggerPoint;
            int[] point = new int[numberOfSamples];
            for (int counter = 1; counter < numberOfSamples; counter++)
            {
                // Slot 0 holds the candidate, and slots 1..39 step by the decimation factor around
                // it; with factor 2 and candidate 100, slots 1..19 are 62..98, slot 20 is 100 and
                // slot 39 is 138.
                indexArray[counter] = triggerPoint + (int)(((counter - centre)) * Oscilloscope.reconstructionDecimationfactor);
            }
            for (int counter = 0; counter < numberOfSamples; counter++)
            {
                // A candidate too close to the buffer start is rejected in either trigger direction.
                if (indexArray[counter] < 0)
                    return !Oscilloscope.risingTrig;
                point[counter] = data[indexArray[counter]];
            }

            // minAvg sums slots 0..19 (the candidate and the samples before it) and maxAvg sums
            // slots 20..39 (the candidate and the samples after it); both are totals, not
            // averages.
            int minAvg = 0;
            int maxAvg = 0;
            for (int counter = 0; counter < numberOfSamples / 2; counter++)
            {
                minAvg = data[indexArray[counter]] + minAvg;
            }

            for (int counter = numberOfSamples / 2; counter < numberOfSamples; counter++)
            {
                maxAvg = data[indexArray[counter]] + maxAvg;
            }
            bool verifiedTriggerPoint = true;
            // Equal sums count as verified.
            if (maxAvg < minAvg)
            {
                verifiedTriggerPoint = false;
            }
            return verifiedTriggerPoint;
        }
      
        
    }
}
