/*
 * Searches an oscilloscope byte buffer for a trigger crossing and returns its index, or 0 when
 * none qualifies. getIndex finds samples near SignalGenerator.trigValue or straddled by their
 * neighbours. verifyTriggerPoint then checks each candidate's edge direction, and
 * windowStartsInBuffer confirms the checked window starts at index 0 or later.
 * SignalGenerator.isThereTigger reports whether a trigger was found.
 */
using System;

namespace DorroVex
{
    class getNormalTriggerIndex
    {
        /// <summary>
        /// Only a negative stopPoint moves the start: -25 starts the scan at 25, and any positive
        /// value starts it at 0. The tolerance grows 1, 2, 3, so there are at most three passes. A
        /// mouse drag ends the search and forces 0. Any exception clears isThereTigger and returns
        /// 100000.
        /// </summary>
        public static int getIndex(byte[] data, int stopPoint)
        {
            try
            {
                int tI = 0;//triggerIndex initialized to zero ensure that any trigger value not found
                int thrsld = 1;
                SignalGenerator.isThereTigger = true;
                while (tI == 0)
                {
                    int firstDataIndex = -stopPoint;//adding delay option for the reconstruction filter
                    if (firstDataIndex < 0)
                    { firstDataIndex = 0; }

                    for (int j = firstDataIndex; j < SignalGenerator.memorySize / 2; j++)
                    {
                        if (Oscilloscope.risingTrig)
                        {
                            if ((Math.Abs(data[j] - SignalGenerator.trigValue) < thrsld || (j > 0 && data[j + 1] > SignalGenerator.trigValue && data[j - 1] < SignalGenerator.trigValue)) && windowStartsInBuffer(j))
                            {
                                bool verify = verifyTriggerPoint(data, j);
                                if (verify)
                                {
                                    tI = j;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A falling edge uses the reversed neighbour test. It accepts a
                            // candidate when verification fails, meaning the later half of the
                            // window sums below the earlier half.
                            if ((Math.Abs(data[j] - SignalGenerator.trigValue) < thrsld || (j > 0 && data[j + 1] < SignalGenerator.trigValue && data[j - 1] > SignalGenerator.trigValue)) && windowStartsInBuffer(j))
                            {
                                bool verify = verifyTriggerPoint(data, j);
                                if (!verify)
                                {
                                    tI = j;
                                    break;
                                }
                            }
                        }
                    }
                    if (OscilloscopeMouse.mouseDrag)
                    { break; }
                    thrsld++;
                    if (thrsld > 3)
                    { break; }
                }
                if (OscilloscopeMouse.mouseDrag)
                { tI = 0; }

                if (tI == 0)
                { SignalGenerator.isThereTigger = false; }

                return tI;
            }
            catch
            {
                SignalGenerator.isThereTigger = false;
                return 100000;
            }
        }

        /// <summary>
        /// Reads 40 points spaced by reconstructionDecimationfactor: slot 0 is the trigger, and
        /// slots 1 to 39 are trigger + (i - 20) * factor. With factor 1 and trigger 100, setOne
        /// sums 100 and 81..99, and setTwo sums 100..119. The result is true when setTwo is not
        /// below setOne.
        /// </summary>
        private static bool verifyTriggerPoint(byte[] data, int triggerPoint)
        {
            int totalPtsChecked = 40;
            int step = (totalPtsChecked) / 2;

            var checkIdx = new int[totalPtsChecked];
            checkIdx[0] = triggerPoint;
            var verifyData = new int[totalPtsChecked];

            for (int i = 1; i < totalPtsChecked; i++)
            {
                checkIdx[i] = triggerPoint + (int)((i - step) * Oscilloscope.reconstructionDecimationfactor);
            }

            for (int i = 0; i < totalPtsChecked; i++)
            {
                verifyData[i] = data[checkIdx[i]];
            }


            int setOne = 0;
            int setTwo = 0;
            for (int i = 0; i < totalPtsChecked / 2; i++)
            { setOne = data[checkIdx[i]] + setOne; }
            for (int i = totalPtsChecked / 2; i < totalPtsChecked; i++)
            { setTwo = data[checkIdx[i]] + setTwo; }

            bool validTrigger = true;
            if (setTwo < setOne)
            {
                validTrigger = false;
            }

            return validTrigger;
        }

        /// <summary>
        /// Tests slot 1, the lowest index verifyTriggerPoint reads, at trigger - 19 * factor. With
        /// factor 2, the trigger must be at least 38.
        /// </summary>
        private static bool windowStartsInBuffer(int triggerPoint)
        {
            return triggerPoint + (int)((1 - 40 / 2) * Oscilloscope.reconstructionDecimationfactor) >= 0;
        }
    }
}
