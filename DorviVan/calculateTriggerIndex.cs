/*
 * Works out a signed sample index that lines the drawn trace up with the trigger point. It uses
 * the trigger point shift, the time per division and the signal period, all read from static state
 * on Oscilloscope, SignalGenerator and Menu. Slow timebases divide the shift by the sampling time.
 * Fast signals without bandwidth limit search for a sample lying near a whole number of periods
 * past the shift. Other cases combine a whole-sample offset with a fractional correction written
 * to signalInterpolation.mouseShiftFix. The OscilloscopeMouse limit flags are updated on the way
 * out.
 */
using System;

namespace DorviVan
{
    class calculateTriggerIndex
    {
        
        public static int getIndex(double period)
        {
            // The pretrigger length is multiplied by four when Menu.Atmel is set, trigIndex is not
            // 3 and normal or single trigger is active; it later bounds the limit flags.
            int pretriggerdatalength = SignalGenerator.upToThisMemoryLocationIsThePreTiggeringData;
            if (Menu.Atmel && Oscilloscope.trigIndex != 3)
            {
                if (Oscilloscope.normalTrigger || Oscilloscope.singleTrigger)
                { pretriggerdatalength = 4 * pretriggerdatalength; }
            }

            double f = 1 / period;
            int aj = 0;
            if (SignalGenerator.narrowPulse)
            {  if (Oscilloscope.timeDiv == 5)  { aj = 41;}  if (Oscilloscope.timeDiv == 10) { aj = 20; }   if (Oscilloscope.timeDiv == 50) { aj = -1; }  if (Oscilloscope.timeDiv == 100) { aj = -6; }   if (Oscilloscope.timeDiv == 200) { aj = -11; } }

            // The shift is taken relative to halfNumData, the record centre, plus the narrow-pulse
            // offset aj for the listed timebases.
            int trigshiftE = Oscilloscope.triggerPointShift - SignalGenerator.halfNumData + aj;


            int trigtimingIndex;
            // dt is one display point in seconds: ten divisions of timeDiv nanoseconds spread over
            // numData points, for example timeDiv 100 and numData 1000 give 1e-9.
            double dt = (10 * Oscilloscope.timeDiv / SignalGenerator.numData) * 1e-9;
            double shiftE = trigshiftE * dt;

            if (Oscilloscope.timeDiv >= 500)
            {
                trigtimingIndex = (int)(shiftE / SignalGenerator.samplingTime);
            }

            else
            {
                if ((f >= SignalGenerator.interpolationThresholdfreq) && !Oscilloscope.bandwidthLimit)
                {
                  
                    double atE = Math.Abs(shiftE);
                    // xT is the number of samples in one period; above 1000 it is replaced by 10,
                    // and atE is folded back by at most one period.
                    double xT = period / SignalGenerator.samplingTime;
                    if (xT > 1000) { xT = 10; }
                    if (atE > period) { atE = atE - period; }

                    trigtimingIndex = pretriggerdatalength;
                    double indexatE = atE / SignalGenerator.samplingTime;
                    double F1 = 5 * dt;
                    double indexF1 = F1 / SignalGenerator.samplingTime;

                    // trigtimingIndex keeps its starting value until the inner search accepts a
                    // candidate, and each failed pass widens the tolerance by 10%.
                    while (trigtimingIndex == pretriggerdatalength)
                    {
                        int bq = 0, triggerindex = 0;

                        while (triggerindex < (SignalGenerator.memorySize / 2))
                        {
                            // This caps bq so the scan ends even if triggerindex never reaches
                            // half the memory.
                            if (bq > SignalGenerator.memorySize) { break; }
                            // Candidates sit one period apart. For example, with xT 12.5, indexatE
                            // 3.2 and indexF1 0.3, bq 0 gives 3.2, which is within 0.3 of 3, so
                            // the index becomes 3.
                            double accurateindex = (bq * xT) + indexatE;
                            triggerindex = (int)accurateindex;
                            if (Math.Abs(accurateindex - triggerindex) < indexF1) { trigtimingIndex = triggerindex; break; }
                            int triggerindex1 = (int)triggerindex + 1;
                            if (Math.Abs(triggerindex1 - accurateindex) < indexF1) { trigtimingIndex = triggerindex1; break; }
                            bq++;
                        }
                        indexF1 = indexF1 * 1.1;
                    }
                    // The search ran on the absolute shift, so the sign of shiftE is applied again
                    // here.
                    if (shiftE < 0)
                    { trigtimingIndex = -trigtimingIndex; }
                }

                else
                {
                    // This path uses the raw triggerPointShift, not the centred one, splitting it
                    // into an integer sample count and a fraction scaled by timeDiv.
                    double floattrigtimingIndex = (Oscilloscope.triggerPointShift * dt) / SignalGenerator.samplingTime;
                    int inttrigtimingIndex1 = (int)floattrigtimingIndex;
                    double floattrigtimingIndex2 = (floattrigtimingIndex - inttrigtimingIndex1) / Oscilloscope.timeDiv;

                    // trigPositioning is used to determine where to start drawing the mask waveform on the scope screen
                    int trigPositioning = (int)(-1024 * Oscilloscope.timeDiv / 200.0);
                    // At timeDiv 200, trigPositioning is -1024, and the whole-sample part of the
                    // shift is added to it.
                    trigtimingIndex = trigPositioning + inttrigtimingIndex1;

                    // The leftover fraction goes to the interpolation stage as mouseShiftFix, at
                    // -2000 per unit of scaled fraction.
                    signalInterpolation.mouseShiftFix = (int)(-2000 * floattrigtimingIndex2);

                    if (Oscilloscope.bandwidthLimit)
                    {
                        int triggerFix2 = 50 - Oscilloscope.scopeBandwidth; // As the bandwidth is decreased, mouseShiftFix must be lowered.
                        // Each timebase index from 3 to 10 gets its own fixed offset and slope on
                        // triggerFix2; other indices leave mouseShiftFix as is. For example,
                        // scopeBandwidth 40 gives triggerFix2 10, so case 3 subtracts 1440 + 60.
                        switch (Oscilloscope.timeDivIndex)
                        {

                            case 3:
                                signalInterpolation.mouseShiftFix = signalInterpolation.mouseShiftFix - 1440 - (int)(6 * triggerFix2); 
                                break;
                            case 4:
                                signalInterpolation.mouseShiftFix = signalInterpolation.mouseShiftFix - 460 - (int)(3 * triggerFix2);
                                break;
                            case 5:
                                signalInterpolation.mouseShiftFix = signalInterpolation.mouseShiftFix - 300 - (int)(5 * triggerFix2);
                                break;
                            case 6:
                                signalInterpolation.mouseShiftFix = signalInterpolation.mouseShiftFix - 100 - (int)(2.3333333333333335 * triggerFix2);
                                break;
                            case 7:
                                signalInterpolation.mouseShiftFix = signalInterpolation.mouseShiftFix - 40 - (int)(1.3333333333333333 * triggerFix2);
                                break;
                            case 8:
                                signalInterpolation.mouseShiftFix = signalInterpolation.mouseShiftFix - 2 - (int)(0.6 * triggerFix2);
                                break;
                            case 9:
                                signalInterpolation.mouseShiftFix = signalInterpolation.mouseShiftFix + 10 - (int)(0.5 * triggerFix2);
                                break;
                            case 10:
                                signalInterpolation.mouseShiftFix = signalInterpolation.mouseShiftFix + 15 - (int)(0.16666666666666666 * triggerFix2);
                                break;
                        }
                    }
                }
            }


            // In free-running mode the flags mark an index beyond 90% of the pretrigger length
            // either way, for example outside -900 to 900 for a length of 1000.
            if (Oscilloscope.normalTrigger || Oscilloscope.singleTrigger)
            {
                OscilloscopeMouse.reachedtriggerPositionMovementNegativeLimit = false;
                OscilloscopeMouse.reachedtriggerPositionMovementPositiveLimit = false;
            }
            else
            {
                if (trigtimingIndex < -0.9 * pretriggerdatalength) { OscilloscopeMouse.reachedtriggerPositionMovementNegativeLimit = true; } else { OscilloscopeMouse.reachedtriggerPositionMovementNegativeLimit = false; }
                if (trigtimingIndex > 0.9 * pretriggerdatalength) { OscilloscopeMouse.reachedtriggerPositionMovementPositiveLimit = true; } else { OscilloscopeMouse.reachedtriggerPositionMovementPositiveLimit = false; }
            }
            return trigtimingIndex;

        }


    }
}
