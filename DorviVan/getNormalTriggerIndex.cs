/*
 * Finds a trigger point in a captured byte buffer: the first index where the data crosses
 * SignalGenerator.trigValue in the direction set by Oscilloscope.risingTrig, comparing each sample
 * with the one count samples earlier. The gap starts at 1 and grows by one per pass, for at most
 * 100 passes. The method returns the index or 0 and sets SignalGenerator.isThereTigger to match.
 */
namespace DorviVan
{
    class getNormalTriggerIndex
    {

        public static int getIndex(byte[] data, double frequency, int stopPoint)
        {
            try
            {
                int count = 1;
                int triggerIndex = 0;
                SignalGenerator.isThereTigger = true;
                while (triggerIndex == 0)
                {
                    // start is raised to at least count, so data[i - count] never reads below
                    // index 0; with stopPoint 5 and count 1, start becomes 1.
                    int start = count - stopPoint;
                    if (start < count)
                        start = count;

                    int end = SignalGenerator.memorySize / 2;

                    if (Oscilloscope.timeDiv == 100000000)
                        end = end + SignalGenerator.memorySize / 5;

                    end = end + stopPoint;
                    if (end < 0)
                        end = 0;

                    for (int i = start; i < SignalGenerator.memorySize / 2; i++)
                    {
                        if (Oscilloscope.risingTrig == true)
                        {
                            // Both tests are strict, so a sample equal to trigValue never
                            // triggers; with trigValue 128, samples 120 then 130 trigger at the
                            // 130.
                            if (data[i] > SignalGenerator.trigValue && data[i - count] < SignalGenerator.trigValue)
                            {
                                triggerIndex = i;
                                break;
                            }
                        }
                        else
                        {
                            if (data[i] < SignalGenerator.trigValue && data[i - count] > SignalGenerator.trigValue)
                            {
                                triggerIndex = i;
                                break;
                            }
                        }
                    }

                    count = count + 1;

                    if (OscilloscopeMouse.mouseDrag == true)
                    {
                        break;
                    }

                    // After the pass with count 100, count is 101 and the search ends; since start
                    // is at least 1, a found index is never 0, so 0 means no trigger.
                    if (count > 100)
                    {
                        triggerIndex = 0;
                        break;
                    }
                }

                if (OscilloscopeMouse.mouseDrag == true)
                    triggerIndex = 0;

                if (triggerIndex == 0)
                    SignalGenerator.isThereTigger = false;

                return triggerIndex;
            }
            catch
            {
                // Any exception, such as data shorter than memorySize / 2, returns 100000 rather
                // than 0 and clears the trigger flag.
                SignalGenerator.isThereTigger = false;
                return 100000;
            }
        }
    } 
}
