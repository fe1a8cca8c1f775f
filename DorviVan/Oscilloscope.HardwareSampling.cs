/*
 * Turns the current time-base index into a hardware sample rate, clock-divider flags and a
 * software decimation factor, and sends to the USB device only the settings that changed.
 * getDllSetUp copies the current front-panel settings into the device: it compares each current
 * value with its static "previous" copy, calls the matching update method, and then copies the
 * current values into the "previous" fields. Each comparison must run before its "previous" field
 * is overwritten, or the change is never sent. All state is static and shared through the
 * Oscilloscope, SignalGenerator and USBDevice classes.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using CyUSB;

namespace DorviVan
{
    public partial class Oscilloscope : Window
    {
        /// <summary>
        /// The previous* fields hold the values last applied, so a setting that has not changed
        /// does not cause another USB write. Most of them are updated at the end of getDllSetUp;
        /// the divider and clock fields are updated at the end of hardwareBasedgetsamplingRate.
        /// </summary>
        public static int previousAcDcIndexCh1;
        public static int previousAcDcIndexCh2;
        public static int previousTrigIndex;
        public static bool previousForNormalTrigger;
        public static bool previousEnableLOwFrequencyCondition;
        public static bool previousDontUseExternalTrigger;
        public static bool previousRisingTrig;
        public static bool enableLowFrequencyTriggerCondition;
        public static bool donotUseExternalTrigger;
        public static bool previousDivideByEight;
        public static bool risingTrig;
        public static bool ch1On;
        public static bool ch2On;
        public static bool singleTrigger;
        public static bool normalTrigger;
        public static bool previousCh1VoltageProbe;
        public static bool previousCh2VoltageProbe;
        public static double previousClockFromDDSForSampleRate;
        public static double previousCh1ProbeSetting;
        public static double previousCh2ProbeSetting;
        public static double previousTimeDivIndex;
        public static int previousDivideByFour;
        public static int previousch1VDivIndex;
        public static int previousch2VDivIndex;
        public static int ch1VDivIndex;
        public static int ch2VDivIndex;
        public static int timeDivIndex;
        public static int trigIndex;
        public static int acDcIndexCh1;
        public static int acDcIndexCh2;
        /// <summary>
        /// The software decimation applied on top of the hardware sample rate. It is set per
        /// time-div index and reset to 1 below index 12; an index with no matching case keeps its
        /// last value.
        /// </summary>
        public static double reconstructionDecimationfactor;
        public static bool previousDivideBYanother2;

        /// <summary>
        /// getDllSetUp clears both of these flags on every call.
        /// </summary>
        public static bool ch1IsTurnedOffAndOffset;
        public static bool ch2IsTurnedOffAndOffset;
        public static bool forNormalTrigger;
        public static bool ch1VoltageProbe;
        public static bool ch2VoltageProbe;
        public static double ch1ProbeSetting;
        public static double ch2ProbeSetting;
      


        /// <summary>
        /// Picks the DDS clock, the divide-by-eight and divide-by-four settings and the decimation
        /// for timeDivIndex, sends each one only if it differs from the last value, then updates
        /// the derived timing values and reapplies the trigger.
        /// </summary>
        public static void hardwareBasedgetsamplingRate()
        {
            if (Menu.Atmel == true)
            {

                // On Atmel hardware, a word with index 0 and a false flag is sent before any other
                // setting.
                USBDevice.getFirstWordByteLSB(0, false);

            }

            if (timeDivIndex > 13)
            {
                // For slow time bases the base rate is reset to originalSamplingRate, so the
                // divisions below always start from the same value.
                if (SignalGenerator.initialSamplingRate != SignalGenerator.originalSamplingRate)
                    SignalGenerator.initialSamplingRate = SignalGenerator.originalSamplingRate;
            }


            // Defaults for fast time bases: no divide-by-eight, divide-by-four byte 16 (0x10),
            // timeout 1000. Cases 22 to 27 raise the timeout to 3000.
            bool divideByEight = false;
            byte divideByFour = 16;
            USBDevice.timeOutTime = 1000;
            double clockFromDDSForSampleRate = SignalGenerator.initialSamplingRate;

            if (timeDivIndex < 12)
            {
                reconstructionDecimationfactor = 1;
            }

            // Index 11 enters the switch but has no case, so it keeps initialSamplingRate as both
            // rate and clock. Only indexes 10 and below use defaultSamplingRate.
            SignalGenerator.samplingRate = clockFromDDSForSampleRate;
            if (timeDivIndex >= 11)
            {

                // Cases 14 to 21 all divide the rate by 10 and differ only in decimation, from 1
                // up to 200. From case 22 onward, the clock sent is a multiple of samplingRate and
                // the divider flags make up the difference. For example, in case 25 the rate is
                // initial/160, the clock is rate*16 = initial/10, and both dividers are set.
                switch (timeDivIndex)
                {


                    case 12:
                        reconstructionDecimationfactor = 2;
                        break;

                    case 13:
                        reconstructionDecimationfactor = 4;
                        break;

                    case 14:
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 1;
                        break;

                    case 15:
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 2;
                        break;

                    case 16:
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 4;
                        break;

                    case 17:
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 10;
                        break;

                    case 18:
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 20;
                        break;

                    case 19:
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 40;
                        break;

                    case 20:
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 100;
                        break;

                    case 21:
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 200;
                        break;

                    case 22:
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 20;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate * 2;
                        // Divide-by-four byte 0x11 instead of the default 0x10. With samplingRate
                        // = initial/20 and clock = rate*2, the clock stays at initial/10.
                        divideByFour = 0x11;
                        reconstructionDecimationfactor = 200;
                        USBDevice.timeOutTime = 3000;
                        break;

                    case 23:
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 80;
                        // rate*8 gives initial/10 again, with divideByEight set.
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate * 8;
                        divideByEight = true;
                        reconstructionDecimationfactor = 125;
                        USBDevice.timeOutTime = 3000;
                        break;

                    case 24:
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 100;
                        // Here the clock is (initial/100)*8 = initial/12.5, not initial/10.
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate * 8;
                        divideByEight = true;
                        reconstructionDecimationfactor = 200;
                        USBDevice.timeOutTime = 3000;
                        break;

                    case 25:
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 160;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate * 16;
                        divideByFour = 0x11;
                        divideByEight = true;
                        reconstructionDecimationfactor = 250;
                        USBDevice.timeOutTime = 3000;
                        break;

                    case 26:
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 160;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate * 16;
                        divideByFour = 0x11;
                        divideByEight = true;
                        reconstructionDecimationfactor = 625;
                        USBDevice.timeOutTime = 3000;
                        break;

                    case 27:
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 250;
                        // (initial/250)*32 gives initial/7.8125 as the clock, with divide-by-four
                        // byte 0x12.
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate * 32;
                        divideByFour = 0x12;
                        divideByEight = true;
                        reconstructionDecimationfactor = 800;
                        USBDevice.timeOutTime = 3000;
                        break;

                }



            }
            else
            {
                // For indexes 10 and below, reconstructionDecimationfactor was already set to 1
                // above.
                SignalGenerator.samplingRate = SignalGenerator.defaultSamplingRate;
                clockFromDDSForSampleRate = SignalGenerator.defaultSamplingRate;
            }
            
            if (trigIndex == 0)
            {

                // Endpoints 0x02 and 0x86 are set only for trigger index 0 in normal or single
                // trigger mode.
                if (Oscilloscope.normalTrigger == true || Oscilloscope.singleTrigger == true)
                {
                    
                    USBDevice.setEndpoints(0x02, 0x86);

                }
            }

            // The divide-by-eight flag is written with index 0x02 on every call, but setScope is
            // called only when the flag has changed.
            USBDevice.getFirstWordByteLSB(0x02, divideByEight);
            if (divideByEight != previousDivideByEight)
            {
                
                    USBDevice.setScope();
            }
            // The command bytes are written into dataOut on every call, but send runs only when
            // the divide-by-four byte changed. The byte is compared with the int field through
            // numeric promotion.
            USBDevice.dataOut[1] = 0x1;
            USBDevice.dataOut[0] = 0x06;
            USBDevice.dataOut[3] = divideByFour;
           
            if (divideByFour != previousDivideByFour)
            {
                
                USBDevice.send();
            }


            // The sample rate drops by a factor of 10 between indexes 13 and 14, so crossing that
            // boundary in either direction triggers recalibration. previousTimeDivIndex is updated
            // in getDllSetUp, not here.
            if ((timeDivIndex >= 14 && previousTimeDivIndex < 14) || (timeDivIndex <= 13 && previousTimeDivIndex >13))
            {
                changeGainsAndCalibrate();
            }
            bool divideDownByTwo = false;
            if (Oscilloscope.normalTrigger == true || Oscilloscope.singleTrigger == true)
            {
         

                // On Atmel, with normal or single trigger, trigIndex not 3 and index above 25,
                // both rate and decimation are halved. For index 26: rate initial/160 becomes
                // initial/320, and decimation 625 becomes 312.5. The clock value is left
                // unchanged.
                if ((Menu.Atmel == true && trigIndex != 3) && timeDivIndex >25 )
                {
                    divideDownByTwo = true;
                    reconstructionDecimationfactor /= 2;
                    SignalGenerator.samplingRate /= 2;

                }
            }


            if (previousDivideBYanother2 != divideDownByTwo)
            {
                // The halving flag goes out with index 0x07, followed by setScope. Its "previous"
                // copy is updated here, inside the branch.
                USBDevice.getFirstWordByteLSB(0x07, divideDownByTwo);
                    USBDevice.setScope();

                previousDivideBYanother2 = divideDownByTwo;
            }


            // Worked out after any halving, so the values match the final rate. For example, a
            // rate of 1e6 gives Nyquist 5e5 and samplingTime 1e-6.
            SignalGenerator.Nyquist = SignalGenerator.samplingRate / 2;
            SignalGenerator.samplingTime = 1.0 / SignalGenerator.samplingRate;

            // Because the halving changes only samplingRate, the second comparison is what makes a
            // halved rate get resent.
            if (clockFromDDSForSampleRate != previousClockFromDDSForSampleRate || SignalGenerator.samplingRate != SignalGenerator.preiviousSamplingRate)
            {



                SignalGenerator.sendSampleRate(clockFromDDSForSampleRate);
            }

            // These are saved after every comparison in this method has run.
            previousClockFromDDSForSampleRate = clockFromDDSForSampleRate;
            previousDivideByEight = divideByEight;
            previousDivideByFour = divideByFour;

            // The trigger is reapplied on every call, after the rate settings.
            getTrigger();

        }


    

        /// <summary>
        /// Copies the current settings into the device, calling each hardware update only for
        /// values that changed since the last call.
        /// </summary>
        public static void getDllSetUp()
        {
            // While calibration is in progress, nothing is sent and no "previous" value is
            // updated.
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                //stupid option to get around the fact that triggering conditions are now part of measurements.
             
             

                if (scopeMeasurements.measurementsIsBeingDone && scopeMeasurements.auto)
                {
                    // During automatic measurements, the measurement's trigger edge and index
                    // replace the user's choice before the trigger comparison below.
                    risingTrig = scopeMeasurements.risingTrigger;
                    trigIndex = scopeMeasurements.triggeringIndex;
                }


                // Both channels are forced on at every call.
                ch1On = true;
                ch2On = true;
               
                ch1IsTurnedOffAndOffset = false;
                ch2IsTurnedOffAndOffset = false;
                // Scaling is read before any comparison.
                getScaling();

                // In high-speed transfer mode, the time base, sample rate and trigger are not
                // touched, though their "previous" values are still overwritten below.
                if (USBDevice.highSpeedTransferMode == false)
                {
                    getTimeDiv();

                    if (timeDivIndex != previousTimeDivIndex)
                    {
                        // The sample rate is recomputed only when the time-div index changed.
                        getsamplingRate();
                    }

                    if (trigIndex != previousTrigIndex || risingTrig != previousRisingTrig)
                        getTrigger();

         
                }
                if (ch1VDivIndex != previousch1VDivIndex)
                {
                    // Per-channel gain data is sent only for a channel whose V/div index changed.
                    getCh1USBdataForTheGainSettings();
                }

                if (ch2VDivIndex != previousch2VDivIndex)
                {
                    getCh2USBdataForTheGainSettings();
                }
                if (ch1VDivIndex != previousch1VDivIndex || ch2VDivIndex != previousch2VDivIndex ||
                    ch1ProbeSetting != previousCh1ProbeSetting || 
                ch2ProbeSetting != previousCh2ProbeSetting || ch1VoltageProbe != previousCh1VoltageProbe
                || ch2VoltageProbe != previousCh2VoltageProbe)
                {
                    // Any V/div or probe change leads to recalibration, which runs after the
                    // per-channel gain writes above.
                    changeGainsAndCalibrate();
                }
                if (acDcIndexCh1 != previousAcDcIndexCh1 || acDcIndexCh2 != previousAcDcIndexCh2)
                {
                    changeACDCSetting();
                }

                // Updated only after all comparisons have run. The normal-trigger, low-frequency
                // and external-trigger copies are saved here but are not compared in this method.
                previousCh1ProbeSetting = ch1ProbeSetting;
                previousCh2ProbeSetting = ch2ProbeSetting;
                previousCh1VoltageProbe = ch1VoltageProbe;
                previousCh2VoltageProbe = ch2VoltageProbe;
                previousch1VDivIndex = ch1VDivIndex;
                previousch2VDivIndex  = ch2VDivIndex;

                previousAcDcIndexCh1 = acDcIndexCh1;
                previousAcDcIndexCh2 = acDcIndexCh2;

                previousTrigIndex = trigIndex;
                previousTimeDivIndex = timeDivIndex;
                previousRisingTrig = risingTrig;

                previousForNormalTrigger = forNormalTrigger;
                previousEnableLOwFrequencyCondition = enableLowFrequencyTriggerCondition;
                previousDontUseExternalTrigger = donotUseExternalTrigger;


              


            }
        }
    }
}
