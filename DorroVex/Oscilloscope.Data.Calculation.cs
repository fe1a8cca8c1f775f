using System;

namespace DorroVex
{
    class calculateTriggerIndex
    {
        // CALCULATING INDEX OF TRIGGERING AND BEGINNING OF PREtrigger DATA IN ARRAY
        public static int getIndex(double period)  // returns part by which to slice array beginning (non-zero) of pullData[]
        {
            int upToThisMemoryLocationIsThePreTiggeringData = SignalGenerator.upToThisMemoryLocationIsThePreTiggeringData;
            // Uses the fixed pretriggerSize as the boundary when trigIndex is 0, or when normal or
            // single trigger is on and trigIndex is not 3.
            if (Menu.Atmel)
            {
                // no triggering available, therfore pre-trigigering data option disabled
                if (Oscilloscope.trigIndex == 0 || (Oscilloscope.trigIndex != 3 && (Oscilloscope.normalTrigger || Oscilloscope.singleTrigger)))
                    upToThisMemoryLocationIsThePreTiggeringData = SignalGenerator.pretriggerSize;
            }

            int zeroPointIndex = Oscilloscope.triggerPointShift - SignalGenerator.halfNumData;
            int triggeringAndPretriggerDataPartIndex = 1;
            // One time-axis interval is a tenth of the ten divisions spread over numData points;
            // the 1e-9 factor converts timeDiv to seconds.
            double timeAxisIntervals_seconds = ((10 * Oscilloscope.timeDiv / SignalGenerator.numData) * 1e-9);
            double zeroPoint = zeroPointIndex * timeAxisIntervals_seconds;
            if (Oscilloscope.timeDiv >= 500)
            {
                // Here the index is the screen shift scaled by the decimation factor, with no
                // period alignment.
                triggeringAndPretriggerDataPartIndex = (int)(Oscilloscope.reconstructionDecimationfactor * zeroPointIndex);// for time div above 500us no reconstruction
            }
            else
            {
                double zeropt = Math.Abs(zeroPoint); // postprocessing data shift from triggering position (trigger point)
                double signalperiods = period / SignalGenerator.samplingTime;
                                                                             // cannot apply correction by pixels for lower timeDiv values
                if (signalperiods > 1000)
                {
                    // if trigger below < 100mv limit is ~1050 
                    signalperiods = 10;
                }
                // Removes one period at most, so the search starts within the first period when
                // the shift is under two periods.
                if (zeropt > period)
                {
                    zeropt -= period;
                }
                double xx, err, err_p;
                int yy, j;
                double tmp;
                int yyTmp;
                double c = zeropt / SignalGenerator.samplingTime;
                // The tolerance starts at five time-axis intervals, converted into samples. For
                // example, with timeDiv 100, numData 1000 and samplingTime 1e-8, one interval is
                // 1e-9 s, so the tolerance starts at 5e-9 s, or 0.5 samples.
                double pixel_calculationError_s = 5 * timeAxisIntervals_seconds;
                double pixel_calculationError_px = pixel_calculationError_s / SignalGenerator.samplingTime;
                triggeringAndPretriggerDataPartIndex = upToThisMemoryLocationIsThePreTiggeringData;
                // Repeats the search with a tolerance 10% wider each pass until the result differs
                // from the pre-trigger boundary or the tolerance exceeds one sample; a search that
                // lands exactly on that boundary also counts as not found.
                while (triggeringAndPretriggerDataPartIndex == upToThisMemoryLocationIsThePreTiggeringData)
                {
                    int i = 0;
                    yy = 0;
                    while (yy < SignalGenerator.memorySize / 2)
                    {
                        if (i > SignalGenerator.memorySize) // just for prevention
                        {
                            break;
                        }
                        // Walks whole signal periods forward from the shift offset c (in samples)
                        // and accepts the first position that falls within tolerance of a whole
                        // sample index, so the trigger lines up with the same signal phase.
                        xx = i * signalperiods + c;
                        yy = (int)xx;
                        err = Math.Abs(xx - yy);
                        if (err < pixel_calculationError_px)
                        {
                            triggeringAndPretriggerDataPartIndex = yy;
                            break;
                        }

                        j = yy + 1;
                        err_p = Math.Abs(j - xx);
                        if (err_p < pixel_calculationError_px)
                        {
                            triggeringAndPretriggerDataPartIndex = j;
                            break;
                        }

                        // Tries the same step backwards from c; only positive indices are taken,
                        // so the slice start never goes before the array.
                        tmp = -i * signalperiods + c;
                        yyTmp = (int)tmp;
                        err = Math.Abs(tmp - yyTmp);
                        if (err < pixel_calculationError_px && yyTmp > 0)
                        {
                            triggeringAndPretriggerDataPartIndex = yyTmp;
                            break;
                        }

                        j = yyTmp + 1;
                        err_p = Math.Abs(j - tmp);
                        if (err_p < pixel_calculationError_px && j > 0)
                        {
                            triggeringAndPretriggerDataPartIndex = j;
                            break;
                        }
                        i++;
                    }
                    if (pixel_calculationError_px > 1)
                        break; // above one sample the first step always matches, so widening cannot change the result
                    pixel_calculationError_px *= 1.1; // if no suitable correction found satisfying error if will just try to expand it
                }
                // The search runs on the magnitude of the shift, so the sign is restored here.
                if (zeroPoint < 0)
                    triggeringAndPretriggerDataPartIndex = -triggeringAndPretriggerDataPartIndex;
            }
            if (Oscilloscope.normalTrigger || Oscilloscope.singleTrigger)
            {
                OscilloscopeMouse.reachedtriggerPositionMovementNegativeLimit = false; // for normal trigger mode try to still ensure that there will be no interractivity
                OscilloscopeMouse.reachedtriggerPositionMovementPositiveLimit = false;
            }
            else
            {
                // flag variable check
                if (triggeringAndPretriggerDataPartIndex < (-0.9) * upToThisMemoryLocationIsThePreTiggeringData)   // selsected -90 to +90%, not -98 to +98 % because it looks nicer    
                {
                    OscilloscopeMouse.reachedtriggerPositionMovementNegativeLimit = true;
                }
                else
                {
                    OscilloscopeMouse.reachedtriggerPositionMovementNegativeLimit = false;
                }

                if (triggeringAndPretriggerDataPartIndex > 0.9 * upToThisMemoryLocationIsThePreTiggeringData)
                {
                    OscilloscopeMouse.reachedtriggerPositionMovementPositiveLimit = true;
                }
                else
                {
                    OscilloscopeMouse.reachedtriggerPositionMovementPositiveLimit = false;
                }
            }
            return triggeringAndPretriggerDataPartIndex;
        }
    }
}
