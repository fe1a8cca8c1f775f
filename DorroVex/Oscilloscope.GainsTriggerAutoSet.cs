/*
 * Translates the scope's vertical-scale, coupling and trigger choices into bit calls on USBDevice,
 * and applies per-range offset calibration. It also drives the trigger-mode buttons, an auto-set
 * routine, and saving and recalling reference waveforms as text files. Nearly all state is shared
 * static fields of the partial class, such as ch1VDivIndex, ch2VDivIndex, trigIndex and the
 * trigger-mode flags, which these methods read and overwrite. The button handlers set their flags
 * first and then call getSetUp, getTrigger and getsamplingRate in that order, so getTrigger sees
 * the new mode. changeGainsAndCalibrate and getTrigger follow their bit calls with setDCGains or
 * setScope.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;


namespace DorroVex
{
    /// <summary>
    /// Interaction logic for Oscilloscope.xaml
    /// </summary>
    public partial class Oscilloscope : Window
    {
        /// <summary>
        /// Clears channel 1's five gain bits (MSB bits 7 to 3 of the third word) and resets the
        /// factor to 1.0, then turns on only the bits for the current ch1VDivIndex. Clearing first
        /// keeps bits from an earlier range from lingering. Index 6 and any unlisted index reach
        /// the default case and leave all five bits off with factor 1.0.
        /// </summary>
        public static void getCh1USBdataForTheGainSettings()
        {
            // Both flags are reset before being passed to bits 5 and 4 below, so those calls clear
            // the bits rather than repeat a previous range.
            ch1Gain4 = false;
            ch1Gain1 = false;
            USBDevice.getThirdWordByteMSB(7, false);
            USBDevice.getThirdWordByteMSB(6, false);
            USBDevice.getThirdWordByteMSB(5, ch1Gain4);
            USBDevice.getThirdWordByteMSB(4, ch1Gain1);
            USBDevice.getThirdWordByteMSB(3, false);
            // Only indices 0 (2.5) and 1 (1.25) change this factor; indices 3 to 11 keep 1.0.
            ch1GainFactor = 1.0;
            // With channel 1 off the switch is skipped and only bit 3 is set in the else branch.
            if (ch1On)
            {
                switch (ch1VDivIndex)
                {
                    // Index 0 is the only range besides index 1 that sets three bits (5, 6 and 7)
                    // together.
                    case 0:
                        ch1GainFactor = 2.5; // 2.5 for 1 M  2.5 for 50
                        ch1Gain4 = true; // used CL_GAIN = 400 Ohm
                        USBDevice.getThirdWordByteMSB(5, ch1Gain4);   // 0    40mV/div(1 MOhms) 100mV/div(50)
                        USBDevice.getThirdWordByteMSB(6, true);     // 0.3 
                        USBDevice.getThirdWordByteMSB(7, true);    // 0.5
                        break;
                    case 1:
                        ch1GainFactor = 1.25; ;      // 1.25 for 1 M  2.5 for 50
                        ch1Gain4 = true; // used CL_GAIN = 400 Ohm 
                        USBDevice.getThirdWordByteMSB(5, ch1Gain4);   // 0.1    100 mV/div(1 M) 25mV/div (50)
                        USBDevice.getThirdWordByteMSB(6, true);    // 0.3 
                        USBDevice.getThirdWordByteMSB(7, true);    // 0.5 
                        break;
                    case 2:
                        ch1GainFactor = 1.0;    // 1 for both
                        USBDevice.getThirdWordByteMSB(6, true);     // 0.3 
                        USBDevice.getThirdWordByteMSB(7, true);     // 0.5
                        break;
                    case 3:
                        ch1Gain4 = true; // CL_GAIN = 400 Ohm
                        USBDevice.getThirdWordByteMSB(5, ch1Gain4);   // 0.1   200 mV/div (1 M or 50)
                        USBDevice.getThirdWordByteMSB(6, true);    // 0.3  
                        break;
                    case 4:
                        USBDevice.getThirdWordByteMSB(6, true);     // 0 100 mv/div)   200mV/div(50)
                        break;
                    case 5:
                        ch1Gain4 = true; // CL_GAIN = 400 Ohm
                        USBDevice.getThirdWordByteMSB(5, ch1Gain4);   // 0.1    500mV/div (1MOhms)  1000mv/div(50)
                        break;
                    // Worked case: index 7 sets only bit 4 (ch1Gain1), while index 8 sets bits 3
                    // and 5.
                    case 7:        // extra 10. explicit
                        ch1Gain1 = true; // CL_GAIN = 100 Ohm
                        USBDevice.getThirdWordByteMSB(4, ch1Gain1);    // 0.4  1500mv/div(50 0hms)
                        break;
                    case 8:         // extra 20. ignore
                        USBDevice.getThirdWordByteMSB(3, true);     // 0 2V/div(50) 
                        ch1Gain4 = true; // CL_GAIN = 400 Ohm
                        USBDevice.getThirdWordByteMSB(5, ch1Gain4);   // 0.1   (all)
                        break;
                    case 9:         // extra 40. ignore
                        USBDevice.getThirdWordByteMSB(3, true);     // 0 4V/div (50ohms)
                        break;
                    case 10:         // extra 100. ignore  
                        USBDevice.getThirdWordByteMSB(3, true);     // 0  
                        ch1Gain1 = true; // CL_GAIN = 100
                        USBDevice.getThirdWordByteMSB(4, ch1Gain1);    // 0.4  10V/div(50ohms)
                        break;
                    case 11:         // extra 200. ignore
                        USBDevice.getThirdWordByteMSB(3, true);     // 0  
                        ch1Gain4 = true; // CL_GAIN = 400
                        USBDevice.getThirdWordByteMSB(5, ch1Gain4);   // 0.1   (all)
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // An off channel gets bit 3 on and bits 7 to 4 off, as cleared above.
                USBDevice.getThirdWordByteMSB(3, true);    // 0  
            }
        }
        /// <summary>
        /// Mirrors the channel 1 routine, but channel 2's five bits straddle two bytes: MSB bits 2
        /// to 0 and LSB bits 7 and 6. Index 2 keeps the factor 1.0 set at the top instead of
        /// setting it again, and index 6 falls to the default with all bits cleared.
        /// </summary>
        public static void getCh2USBdataForTheGainSettings()
        {
            ch2Gain4 = false;
            ch2Gain1 = false;
            USBDevice.getThirdWordByteMSB(2, false);
            USBDevice.getThirdWordByteMSB(1, false);
            USBDevice.getThirdWordByteMSB(0, ch2Gain4);
            // ch2Gain1 is LSB bit 7, not an MSB bit like channel 1's gain-1 flag.
            USBDevice.getThirdWordByteLSB(7, ch2Gain1);
            USBDevice.getThirdWordByteLSB(6, false);
            ch2GainFactor = 1.0;
            // Menu.mixed makes channel 2's gain bits follow ch2VDivIndex even when ch2On is false.
            if (ch2On || Menu.mixed)
            {
                switch (ch2VDivIndex)
                {

                    case 0:
                        ch2GainFactor = 2.5; // 2.5 for 1 M  2.5 for 50 
                        ch2Gain4 = true; // used CL_GAIN = 400 Ohm 
                        USBDevice.getThirdWordByteMSB(0, ch2Gain4);     // det 2 
                        USBDevice.getThirdWordByteMSB(1, true);            //det 1    40mV/div(1 MOhms)
                        USBDevice.getThirdWordByteMSB(2, true);              //det 0     100mV/div(50)
                        break;
                    case 1:
                        ch2GainFactor = 1.25; ;      // 1.25 for 1 M  2.5 for 50                       
                        ch2Gain4 = true; // used CL_GAIN = 400 Ohm 
                        USBDevice.getThirdWordByteMSB(0, ch2Gain4);     // det 2
                        USBDevice.getThirdWordByteMSB(1, true);            // det 1   100 mV/div(1 M)
                        USBDevice.getThirdWordByteMSB(2, true);            // det 0    25mV/div (50)
                        break;

                    case 2:
                        USBDevice.getThirdWordByteMSB(1, true);     // det 1  0.2
                        USBDevice.getThirdWordByteMSB(2, true);     // det 0  0.4    50 (500 mv/div)
                        break;
                    case 3:
                        ch2Gain4 = true; // used CL_GAIN = 400 Ohm
                        USBDevice.getThirdWordByteMSB(0, ch2Gain4);     // det 2 
                        USBDevice.getThirdWordByteMSB(1, true);    // det 1     200 mV/div (1 M or 50 )     
                        break;
                    case 4:
                        USBDevice.getThirdWordByteMSB(1, true);     // det 1  0.2
                        break;
                    case 5:
                        ch2Gain4 = true; // used CL_GAIN = 400 Ohm
                        USBDevice.getThirdWordByteMSB(0, ch2Gain4);     // det 2  0.4 500 mV/div(1Mohms) 1000mv/div(50)
                        break;
                    case 7:
                        ch2Gain1 = true;   //used CL_GAIN = 100 Ohm
                        USBDevice.getThirdWordByteLSB(7, ch2Gain1);          // left 0 0.6  1500mv/div(50ohms)
                        break;
                    case 8:
                        ch2GainFactor = 1.0;    
                        ch2Gain4 = true; // CL_GAIN = 400 Ohm
                        USBDevice.getThirdWordByteMSB(0, ch2Gain4);     // det 2
                        // Here LSB bit 6 plays the role MSB bit 3 plays for channel 1 at index 8.
                        USBDevice.getThirdWordByteLSB(6, true);    // left 1    2V/div(50 ohms)
                        break;
                    case 9:
                        USBDevice.getThirdWordByteLSB(6, true);      // left 1  0.6  4V/div (50ohms)
                        break;
                    case 10:
                        USBDevice.getThirdWordByteLSB(6, true);    // left 1
                        ch2Gain1 = true; // CL_GAIN = 100
                        USBDevice.getThirdWordByteLSB(7, ch2Gain1);     // left 0  0.6   10V/div(50 ohms)
                        break;
                    case 11:
                        // extra 200. ignore
                        ch2Gain4 = true; // used CL_GAIN = 400 Ohm
                        USBDevice.getThirdWordByteMSB(0, ch2Gain4);     // det 2 
                        USBDevice.getThirdWordByteLSB(6, true);    // left 1  0.6   20V/div(50ohms)
                        break;

                    default:
                        break;
                }

            }
            else
            {
                // An off channel 2 (without mixed mode) gets only LSB bit 6 set.
                USBDevice.getThirdWordByteLSB(6, true);    // left 1
            }
        }
        
        /// <summary>
        /// Sets DC gain registers from each channel's V/div band, sends them and the scope words,
        /// then applies an offset per channel. Indices 0 to 2 use the gain-80 amounts, 3 to 4 the
        /// gain-20 amounts, and anything else the gain-4 amount. Each amount is added to the
        /// channel's position value.
        /// </summary>
        public static void changeGainsAndCalibrate()
        {
            // All four registers are cleared first, so indices 0 to 2 leave both of a channel's
            // registers off.
            USBDevice.getDCGainregister(1, false);
            USBDevice.getDCGainregister(2, false);
            USBDevice.getDCGainregister(8, false);
            USBDevice.getDCGainregister(7, false);

            // Example: ch1VDivIndex 4 sets only register 2, while 7 sets registers 1 and 2;
            // channel 2 does the same with registers 7 and 8.
            if (ch1VDivIndex != 0 && ch1VDivIndex != 1 && ch1VDivIndex != 2)
            {

                if (ch1VDivIndex == 3 || ch1VDivIndex == 4)
                {
                    USBDevice.getDCGainregister(2, true);
                }
                else
                {
                    USBDevice.getDCGainregister(1, true);
                    USBDevice.getDCGainregister(2, true);
                }
            }
            if (ch2VDivIndex != 0 && ch2VDivIndex != 1 && ch2VDivIndex != 2)
            {
                if (ch2VDivIndex == 3 || ch2VDivIndex == 4)
                {
                    USBDevice.getDCGainregister(7, true);
                }
                else
                {
                    USBDevice.getDCGainregister(8, true);
                    USBDevice.getDCGainregister(7, true);
                }
            }
            // The register bits go out before the offsets below are adjusted.
            USBDevice.setDCGains();
            USBDevice.setScope();


            // timeDivIndex 14 through 27 inclusive select the LowerSamplingRate amounts; any index
            // below 14 or above 27 uses the standard set.
            if (timeDivIndex < 14 || timeDivIndex > 27)
            {
                double ch1Gain20Adjust = ch1Gain20CalAdjustmentAmount;
                double ch1Gain80Adjust = ch1Gain80CalAdjustmentAmount;
                double ch2Gain20Adjust = ch2Gain20CalAdjustmentAmount;
                double ch2Gain80Adjust = ch2Gain80CalAdjustmentAmount;
                // Only the 20 and 80 amounts are swapped for the both-channels set; the gain-4
                // amount is not. Both channels must be on with both indices below 5, so ch1 at 3
                // with ch2 at 5 keeps the single-channel amounts for both.
                if (ch1On && ch2On && ch1VDivIndex < 5 && ch2VDivIndex < 5)
                {
                    ch1Gain20Adjust = ch1Gain20CalAdjustmentAmountBothChOn;
                    ch1Gain80Adjust = ch1Gain80CalAdjustmentAmountBothChOn;
                    ch2Gain20Adjust = ch2Gain20CalAdjustmentAmountBothChOn;
                    ch2Gain80Adjust = ch2Gain80CalAdjustmentAmountBothChOn;
                }

                if (ch1On)
                {
                    if (ch1VDivIndex == 0 || ch1VDivIndex == 1 || ch1VDivIndex == 2)
                    {
                        // Offset is the band's amount plus the user position, e.g. index 1 uses
                        // ch1Gain80Adjust + ch1PositionAdustValue.
                        calibrate.adjustCh1Offset(ch1Gain80Adjust + ch1PositionAdustValue);
                    }
                    else if (ch1VDivIndex == 3 || ch1VDivIndex == 4)
                    {
                        calibrate.adjustCh1Offset(ch1Gain20Adjust + ch1PositionAdustValue);
                    }
                    else
                    {
                        calibrate.adjustCh1Offset(ch1Gain4CalAdjustmentAmount + ch1PositionAdustValue);
                    }
                }

                // In mixed mode channel 2's offset is applied even if ch2On is false.
                if (ch2On || Menu.mixed)
                {

                    if (ch2VDivIndex == 0 || ch2VDivIndex == 1 || ch2VDivIndex == 2)
                    {
                        calibrate.adjustCh2Offset(ch2Gain80Adjust + ch2PositionAdustValue);
                    }
                    else if (ch2VDivIndex == 3 || ch2VDivIndex == 4)
                    {
                        calibrate.adjustCh2Offset(ch2Gain20Adjust + ch2PositionAdustValue);
                    }
                    else
                    {
                        calibrate.adjustCh2Offset(ch2Gain4CalAdjustmentAmount + ch2PositionAdustValue);
                    }

                }
            }
            else
            {
                double ch1Gain20Adjust = ch1Gain20LowerSamplingRateCalAdjustmentAmount;
                double ch1Gain80Adjust = ch1Gain80LowerSamplingRateCalAdjustmentAmount;
                double ch2Gain20Adjust = ch2Gain20LowerSamplingRateCalAdjustmentAmount;
                double ch2Gain80Adjust = ch2Gain80LowerSamplingRateCalAdjustmentAmount;
                // Same both-channels rule as the standard branch, applied to the lower-rate
                // amounts.
                if (ch1On && ch2On && ch1VDivIndex < 5 && ch2VDivIndex < 5)
                {
                    ch1Gain20Adjust = ch1Gain20LowerSamplingRateCalAdjustmentAmountBothChOn;
                    ch1Gain80Adjust = ch1Gain80LowerSamplingRateCalAdjustmentAmountBothChOn;
                    ch2Gain20Adjust = ch2Gain20LowerSamplingRateCalAdjustmentAmountBothChOn;
                    ch2Gain80Adjust = ch2Gain80LowerSamplingRateCalAdjustmentAmountBothChOn;
                }

                if (ch1On)
                {
                    if (ch1VDivIndex == 0 || ch1VDivIndex == 1 || ch1VDivIndex == 2)
                    {
                        calibrate.adjustCh1Offset(ch1Gain80Adjust + ch1PositionAdustValue);
                    }
                    else if (ch1VDivIndex == 3 || ch1VDivIndex == 4)
                    {
                        calibrate.adjustCh1Offset(ch1Gain20Adjust + ch1PositionAdustValue);
                    }
                    else
                    {
                        // The gain-4 band here uses the lower-rate gain-4 amount, not
                        // ch1Gain4CalAdjustmentAmount.
                        calibrate.adjustCh1Offset(ch1Gain4LowerSamplingRateCalAdjustmentAmount + ch1PositionAdustValue);
                    }
                }

                if (ch2On || Menu.mixed)
                {

                    if (ch2VDivIndex == 0 || ch2VDivIndex == 1 || ch2VDivIndex == 2)
                    {
                        calibrate.adjustCh2Offset(ch2Gain80Adjust + ch2PositionAdustValue);
                    }
                    else if (ch2VDivIndex == 3 || ch2VDivIndex == 4)
                    {
                        calibrate.adjustCh2Offset(ch2Gain20Adjust + ch2PositionAdustValue);
                    }
                    else
                    {
                        calibrate.adjustCh2Offset(ch2Gain4LowerSamplingRateCalAdjustmentAmount + ch2PositionAdustValue);
                    }

                }
            }

            // An off channel gets the standard gain-4 amount minus 600, whatever the time/div
            // band. Neither block runs when both channels are on or both are off.
            if (!ch1On && ch2On)
            {
                calibrate.adjustCh1Offset(ch1Gain4CalAdjustmentAmount - 100 * 6);
            }
            // This runs after the band offsets, so with ch1 on, ch2 off and Menu.mixed set, it
            // replaces the channel 2 offset set above.
            if (!ch2On && ch1On)
            {
                calibrate.adjustCh2Offset(ch2Gain4CalAdjustmentAmount - 100 * 6);
            }
        }

        /// <summary>
        /// Maps each channel's coupling index to one register bit: indices 0 and 1 give false, and
        /// any other value, e.g. 2 or -1, gives true. Registers 4 and 5 are then sent together
        /// through setDCGains.
        /// </summary>
        private static void changeACDCSetting()
        {
            bool ch1AC = false;
            if (acDcIndexCh1 == 0)
            {
                ch1AC = false;

            }
            else if (acDcIndexCh1 == 1)
            {
                ch1AC = false;
            }
            else
            {
                ch1AC = true;
            }
            bool ch2AC = false;
            if (acDcIndexCh2 == 0)
            {
                ch2AC = false;
            }
            else if (acDcIndexCh2 == 1)
            {
                ch2AC = false;
            }
            else
            {
                ch2AC = true;
            }
            USBDevice.getDCGainregister(4, ch1AC);
            USBDevice.getDCGainregister(5, ch2AC);
            USBDevice.setDCGains();
        }




        /// <summary>
        /// Does nothing unless SignalGenerator.hardwareBasedTiming is true. Otherwise it derives
        /// forNormalTrigger, enableLowFrequencyTriggerCondition and donotUseExternalTrigger from
        /// trigIndex and the mode flags, and writes them with the edge bit. It compares them
        /// against the previous* fields, which this method only reads.
        /// </summary>
        public static void getTrigger()
        {
            if (SignalGenerator.hardwareBasedTiming)
            {
                // With both channels off the source is forced to index 0.
                if (!ch1On && !ch2On)
                {
                    trigIndex = 0;
                }

                enableLowFrequencyTriggerCondition = false;
                bool changeExtTrigModeToEdge = true;
                bool changeExtTrigModeToLevel = true;
                doNotUseTriggering = false;
                forNormalTrigger = false;
                // Index 0 clears both mode flags, so the else branch below yields
                // donotUseExternalTrigger = false for it.
                if (trigIndex == 0)  // ch1
                {
                    changeExtTrigModeToEdge = false;
                    changeExtTrigModeToLevel = false;
                    if (normalTrigger || singleTrigger)
                    {
                        forNormalTrigger = true;
                    }
                }

                bool thirdWordByte1 = false;
                bool thirdWordByte0 = false;
                // change ext trigger
                if (trigIndex != 3 && Menu.Atmel && (normalTrigger || singleTrigger))
                {
                    // This branch runs for every trigIndex except 3 under Menu.Atmel in normal or
                    // single mode, including index 0. Index 1 sets LSB bit 1, index 2 sets bit 0,
                    // and index 0 clears both.
                    USBDevice.timeOutTime = 3000;
                    donotUseExternalTrigger = false;
                    if (trigIndex == 1)
                    {
                        thirdWordByte1 = true;

                    }
                    if (trigIndex == 2)
                    {
                        thirdWordByte0 = true;
                    }
                    USBDevice.getThirdWordByteLSB(1, thirdWordByte1);
                    USBDevice.getThirdWordByteLSB(0, thirdWordByte0);
                    if (normalTrigger || singleTrigger)
                    {
                        forNormalTrigger = true;
                    }
                }
                else
                {
                    // Index 1 leaves only the edge flag and index 2 only the level flag. A value
                    // such as 3 keeps both true from their initial values, and index 0 has both
                    // false, so only index 0 ends with donotUseExternalTrigger false.
                    if (trigIndex == 1)
                    {
                        changeExtTrigModeToEdge = true;
                        changeExtTrigModeToLevel = false;
                    }
                    if (trigIndex == 2)
                    {
                        changeExtTrigModeToEdge = false;
                        changeExtTrigModeToLevel = true;
                    }

                    donotUseExternalTrigger = changeExtTrigModeToEdge || changeExtTrigModeToLevel;
                    if (trigIndex == 1 || trigIndex == 2)
                    {
                        if (normalTrigger)
                        {
                            doNotUseTriggering = false;
                        }
                    }
                }

                // The hold flag survives only in single mode.
                if (!singleTrigger)
                {
                    holdDataForTheExternalSingleTrigger = false;
                }


                // Example: timeDiv 1000 in auto mode enables the condition, as does any timeDiv in
                // normal or single mode.
                if (timeDiv > 500 || normalTrigger || singleTrigger)
                {
                    enableLowFrequencyTriggerCondition = true;
                }



                USBDevice.getFirstWordByteLSB(3, forNormalTrigger);
                USBDevice.getFirstWordByteLSB(4, enableLowFrequencyTriggerCondition);
                // The bit is the inverse of risingTrig, so it is set for a falling edge.
                USBDevice.getThirdWordByteLSB(3, !risingTrig);
                // Checked before bit 2 is written, so above 20000000 in auto mode the written bit
                // is true.
                if (timeDiv > 20000000 && (!normalTrigger && !singleTrigger))
                {
                    donotUseExternalTrigger = true;
                    doNotUseTriggering = true;
                }
                USBDevice.getThirdWordByteLSB(2, donotUseExternalTrigger);

                // The extra setScope, and for normal triggering a receive, happen only when any of
                // the five values differs from its previous* counterpart.
                if ((trigIndex != previousTrigIndex || risingTrig != previousRisingTrig) || forNormalTrigger != previousForNormalTrigger || enableLowFrequencyTriggerCondition != previousEnableLOwFrequencyCondition || donotUseExternalTrigger != previousDontUseExternalTrigger)
                {
                    USBDevice.setScope();
                    if (forNormalTrigger)
                    {

                        USBDevice.receive();
                    }
                }

                if (forNormalTrigger)
                {
                    normalTriggerCommandIsSent = true;
                }
                else
                {
                    normalTriggerCommandIsSent = false;
                }
                // This setScope is sent on every call that gets this far, whether or not anything
                // changed.
                USBDevice.setScope();
                // The 3000 timeout is set again here for source 0, which the Atmel branch may
                // already have done.
                if (trigIndex == 0)
                {
                    if (normalTrigger || singleTrigger)
                    {
                        USBDevice.timeOutTime = 3000;
                    }
                }

                // For source 0 in this menu mode, LSB bit 2 and first-word bits 3 and 4 are forced
                // on and resent. This comes after the comparisons above had already used the
                // earlier values.
                if (Menu.ACcoupled1GHzVRange50Ohms && trigIndex == 0)
                {
                    bool thirdNibbleBit2 = true;
                    bool firstWordBit3 = true;
                    enableLowFrequencyTriggerCondition = true;
                    USBDevice.getThirdWordByteLSB(2, thirdNibbleBit2);
                    USBDevice.getFirstWordByteLSB(3, firstWordBit3);
                    USBDevice.getFirstWordByteLSB(4, enableLowFrequencyTriggerCondition);
                    USBDevice.setScope();
                }
            }
        }
        /// <summary>
        /// The change flags are set only when leaving another mode, and they are set even if
        /// calibration then blocks the switch. getTrigger runs after the flags are set because it
        /// reads them.
        /// </summary>
        private void buttonAutoTriggering_Click(object sender, RoutedEventArgs e)
        {
            if (!autoTrigger)
            {
                triggerOrTiminghasChanged = true;
                SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
            }
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                autoTrigger = true;
                normalTrigger = false;
                singleTrigger = false;

                getSetUp();
                getTrigger();
                getsamplingRate();
            }
        }

        /// <summary>
        /// Entering single mode also zeroes the mouse offset counters; the capture counters and
        /// slowTimeDivTriggerHasOccured are cleared on every accepted press.
        /// </summary>
        private void buttonSingleTrigger_Click(object sender, RoutedEventArgs e)
        {
            if (!singleTrigger)
            {
                triggerOrTiminghasChanged = true;
                SpectrumAnalyzer.bandwidthOrTiminghasChanged = true; //for  SA
                OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh1 = 0;
                OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh2 = 0;
            }

            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                SignalGenerator.slowTimeDivTriggerHasOccured = false;
                SignalGenerator.pretrigDataCounter = 0;
                SignalGenerator.dataCollectorPointCounter = 0;
                singleTrigger = true;
                autoTrigger = false;
                normalTrigger = false;
                getSetUp();
                getTrigger();
                getsamplingRate();
            }
        }

        /// <summary>
        /// Like the single-trigger handler, but slowTimeDivTriggerHasOccured is left as it is.
        /// </summary>
        private void buttonNormalTrigger_Click(object sender, RoutedEventArgs e)
        {
            if (!normalTrigger)
            {
                OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh1 = 0;
                OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh2 = 0;
                triggerOrTiminghasChanged = true;
                SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
            }
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                SignalGenerator.pretrigDataCounter = 0;
                SignalGenerator.dataCollectorPointCounter = 0;
                normalTrigger = true;
                autoTrigger = false;
                singleTrigger = false;

                getSetUp();
                getTrigger();
                getsamplingRate();
            }
        }

        private void buttonAutoSet_Click(object sender, RoutedEventArgs e)
        {
            needToDoAutoSet();
        }
        /// <summary>
        /// Requires at least one channel on and no calibration running. The pre-auto-set snapshot
        /// is taken before reset() because getAutoSet restores channel and probe settings from
        /// those fields.
        /// </summary>
        private void needToDoAutoSet()
        {
            if (ch1On || ch2On)
            {
                if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    triggerOrTiminghasChanged = true;
                    SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
                    isCh2OnPreAutoSet = ch2On;
                    isCh1OnPreAutoSet = ch1On;
                    ch1index = ch1VDivIndex;
                    ch2index = ch2VDivIndex;
                    isCh2ACPreAutoSet = acDcIndexCh2;
                    isCh1ACPreAutoSet = acDcIndexCh1;

                    ch1ProbeSettingPreAutoSet = ch1ProbeSetting;
                    ch2ProbeSettingPreAutoSet = ch2ProbeSetting;
                    ch1voltageProbePreAutoSet = ch1VoltageProbe;
                    ch2voltageProbePreAutoSet = ch2VoltageProbe;


                    USBDevice.doMemorySizeTransfer();
                    reset();
                    getAutoSet();
                }
            }
        }



        /// <summary>
        /// Starts every enabled channel at V/div index 10 and time/div index 11, captures, then
        /// steps each channel's V/div index down one at a time while its signal stays small. It
        /// then picks time/div from the slower channel's period and sets the trigger source and
        /// level. Gains and offsets are applied with the final indices.
        /// </summary>
        public void getAutoSet()
        {
            SignalGenerator.resetSamplingRateToDefault();


            triggerPointShift = 0;
            risingTrig = true;
            acDcIndexCh1 = 0;
            acDcIndexCh2 = 0;
            ch1On = isCh1OnPreAutoSet;
            ch2On = isCh2OnPreAutoSet;
            ch1ProbeSetting = ch1ProbeSettingPreAutoSet;
            ch2ProbeSetting = ch2ProbeSettingPreAutoSet;
            ch2ProbeSetting = ch2ProbeSettingPreAutoSet;
            ch1VoltageProbe = ch1voltageProbePreAutoSet;
            // Copies kept so ch1On and ch2On can be put back after changeGainsAndCalibrate.
            bool tmpCh1On = ch1On;
            bool tmpCh2On = ch2On;
            timeDivIndex = 11;
            if (ch1On)
            {
                ch1VDivIndex = 10;

            }
            if (ch2On)
            {
                ch2VDivIndex = 10;
            }

            getSetUp();
            SignalGenerator.getData();
            SignalGenerator.generateData();
            SignalGenerator.getData();
            SignalGenerator.generateData();

            int sum1 = 0;           //10V/div
            int highestCh1Val = 1000;
            int sum2 = 0;           //10V/div
            int highestCh2val = 1000;
            bool keepReducingVDiv = false;

            // Off channels are marked finished before the loop, so only enabled channels are
            // narrowed.
            bool ch1TooMuchToAutosSet = false;
            if (!ch1On)
            {
                ch1TooMuchToAutosSet = true;
            }
            bool ch2TooMuchToAutosSet = false;
            if (!ch2On)
            {
                ch2TooMuchToAutosSet = true;
            }

            // The loop runs while keepReducingVDiv is false; it turns true once both channels are
            // marked finished.
            while (!keepReducingVDiv)
            {

                if (!ch1TooMuchToAutosSet)
                {
                    // Samples are scaled by 1.25 only at index 1 and by 1.0 otherwise.
                    ch1GainFactor = 1.0;
                    if (ch1VDivIndex == 1)
                    {
                        ch1GainFactor = 1.25;
                    }
                    sum1 = 0; //10 V/div range
                    highestCh1Val = 1000;
                    // The scan skips the last 100 samples. sum1 ends as the largest scaled sample
                    // (never below 0) and highestCh1Val as the smallest (never above 1000).
                    for (int i = 0; i < (SignalGenerator.memorySize - 100); i++)
                    {
                        int index = (int)(SignalGenerator.data1[i] * ch1GainFactor);
                        if (index > sum1)
                        {
                            sum1 = index;
                        }
                        if (index < highestCh1Val)
                        {
                            highestCh1Val = index;
                        }
                    }
                    // Example: max 150 and min 100 give a span of 50, so index 10 becomes 9. A max
                    // of 200, a min of 30 or a span of 90 ends channel 1 instead. The index never
                    // goes below 2.
                    if (((sum1 - highestCh1Val) < 90 && sum1 < 192 && highestCh1Val > 32 && (ch1VDivIndex > 2)))
                    {
                        ch1VDivIndex = ch1VDivIndex - 1;
                    }
                    else
                    {
                        ch1TooMuchToAutosSet = true;
                    }
                }

                if (!ch2TooMuchToAutosSet)
                {
                    ch2GainFactor = 1.0;
                    if (ch2VDivIndex == 1)
                    {
                        ch2GainFactor = 1.25;
                    }
                    sum2 = 0; //10 V/div range
                    highestCh2val = 1000;

                    for (int i = 0; i < (SignalGenerator.memorySize - 100); i++)
                    {
                        int index = (int)(SignalGenerator.data2[i] * ch2GainFactor);
                        if (index > sum2)
                        {
                            sum2 = index;
                        }
                        if (index < highestCh2val)
                        {
                            highestCh2val = index;
                        }
                    }
                    if ((sum2 - highestCh2val) < 90 && sum2 < 192 && highestCh2val > 32 && (ch2VDivIndex > 2))
                    {
                        ch2VDivIndex = ch2VDivIndex - 1;
                    }
                    else
                    {
                        ch2TooMuchToAutosSet = true;
                    }
                }
                // Each pass recaptures with the new indices, even for a channel that already
                // finished.
                getSetUp();
                SignalGenerator.getData();
                SignalGenerator.generateData();
                SignalGenerator.getData();
                SignalGenerator.generateData();
                keepReducingVDiv = (ch1TooMuchToAutosSet && ch2TooMuchToAutosSet);
            }
            // A frequency of 0 makes the period positive infinity in double arithmetic, which
            // falls through every test below to index 22.
            double timePerCyclesCh1 = 1 / SignalGenerator.ch1Frequency;
            double timePerCyclesCh2 = 1 / SignalGenerator.ch2Frequency;
            // With both channels on, the longer period (lower frequency) wins; with only channel 2
            // on, its period is used.
            double dc = timePerCyclesCh1;
            if (ch1On && ch2On)
            {
                if (SignalGenerator.ch2Frequency < SignalGenerator.ch1Frequency)
                {
                    dc = timePerCyclesCh2;
                }
            }
            else if (ch2On)
            {
                dc = timePerCyclesCh2;
            }

            // Example: 1 MHz gives 1000 ns, which fails < 1000 and passes < 2000, so index 11; 50
            // kHz gives 20000 ns and index 15.
            double desiredns = dc * 1e9;

            if (desiredns < 5)
            {
                timeDivIndex = 3;
            }
            else if (desiredns < 10)
            {
                timeDivIndex = 4;
            }
            else if (desiredns < 20)
            {
                timeDivIndex = 5;
            }
            else if (desiredns < 50)
            {
                timeDivIndex = 6;
            }
            else if (desiredns < 100)
            {
                timeDivIndex = 7;
            }
            else if (desiredns < 200)
            {
                timeDivIndex = 8;
            }
            else if (desiredns < 500)
            {
                timeDivIndex = 9;
            }
            else if (desiredns < 1000)
            {
                timeDivIndex = 10;
            }
            else if (desiredns < 2000)
            {
                timeDivIndex = 11;
            }
            else if (desiredns < 5000)
            {
                timeDivIndex = 12;
            }
            else if (desiredns < 10000)
            {
                timeDivIndex = 13;
            }
            else if (desiredns < 20000)
            {
                timeDivIndex = 14;
            }
            else if (desiredns < 50000)
            {
                timeDivIndex = 15;
            }
            else if (desiredns < 100000)
            {
                timeDivIndex = 16;
            }
            else if (desiredns < 200000)
            {
                timeDivIndex = 17;
            }
            else if (desiredns < 500000)
            {
                timeDivIndex = 18;
            }
            else if (desiredns < 1000000)
            {
                timeDivIndex = 19;
            }
            else if (desiredns < 2000000)
            {
                timeDivIndex = 20;
            }
            else if (desiredns < 5000000)
            {
                timeDivIndex = 21;
            }
            else
            {
                timeDivIndex = 22;
            }

            // With both channels on, channel 2 is the source only if its final V/div index is
            // strictly larger; ties go to channel 1.
            if (ch1On && ch2On)
            {
                if (ch2VDivIndex > ch1VDivIndex)
                {
                    trigIndex = 2;
                }
                else
                {
                    trigIndex = 1;
                }
            }
            else
            {
                if (ch1On)
                {
                    trigIndex = 1;
                }
                if (ch2On)
                {
                    trigIndex = 2;
                }
            }

            // The level is the source channel's max plus min from the last scan, e.g. 150 + 100 =
            // 250.
            if (trigIndex == 1)
            {
                triglevelFromAutoset = sum1 + highestCh1Val;
            }

            else
            {
                triglevelFromAutoset = sum2 + highestCh2val;
            }


            // Gains and offsets are applied before the channel flags and off-channel indices are
            // restored below.
            changeGainsAndCalibrate();
            ch1On = tmpCh1On;
            ch2On = tmpCh2On;
            // Off channels get their pre-auto-set index back; enabled channels keep the narrowed
            // one.
            if (!ch1On)
            {
                ch1VDivIndex = ch1index;
            }
            if (!ch2On)
            {
                ch2VDivIndex = ch2index;
            }
            getSetUp();
            // The flag is raised only after the final getSetUp.
            autoSetIsCalling = true;
        }

        /// <summary>
        /// Clears both reference flags and the label, but does not reset the button background as
        /// buttonRefSignal_Click does.
        /// </summary>
        private void removeRefrenceResizedWindow_Click(object sender, RoutedEventArgs e)
        {
            showRefSignal = false;
            refSignalIsLoaded = false;
            buttonRefSignal.Content = "Recall Ref";
        }

        private void buttonRefSignal_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!SignalGenerator.hardwareBasedTiming)
                {
                    MessageBox.Show("This feature is only available  for a timing of less than 200 ms/div.");
                    return;
                }
                refSignalIsLoaded = !refSignalIsLoaded;
                if (!refSignalIsLoaded)
                {
                    buttonRefSignal.Background = paint.getUtilityBrush();
                    buttonRefSignal.Content = "Recall Ref";
                }
                if (!refSignalIsLoaded)
                {
                    showRefSignal = false;
                }
                if (refSignalIsLoaded)
                {
                    try
                    {
                        Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                        // Starts in a subfolder of the user's Documents folder.
                        dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                        dlg.Filter = "(*.txt)|*.txt";
                        dlg.DefaultExt = ".txt";
                        bool? result = dlg.ShowDialog();

                        if (result == true)
                        {
                            int startingIndex = 3;
                            string filename = dlg.FileName;
                            // A file with more lines than this array holds throws
                            // IndexOutOfRangeException, and a sample outside Int16 range throws
                            // OverflowException. Both land in the catch, which clears the flag.
                            string[] array = new string[2 * SignalGenerator.numData + startingIndex];
                            int i = 0;
                            // Line i is stored at array[i]; a shorter file leaves the trailing
                            // entries null.
                            foreach (string s in File.ReadAllLines(@filename))
                            {
                                array[i] = s;
                                i++;
                            }
                            // A null entry converts to false here and to 0 for the numeric
                            // conversions below, so a short file loads zeros rather than failing.
                            wasCh1OnWhenRefWasSaved = Convert.ToBoolean(array[0]);
                            wasCh2OnWhenRefWasSaved = Convert.ToBoolean(array[1]);
                            double t = Convert.ToDouble(array[2]);

                            for (int j = 0; j < SignalGenerator.numData; j++)
                            {
                                int index = startingIndex + j;
                                Ch1RefSignalToBeShown[j] = Convert.ToInt16(array[index]);
                                Ch2RefSignalToBeShown[j] = Convert.ToInt16(array[index + SignalGenerator.numData]);
                            }
                            showRefSignal = true;

                            buttonRefSignal.Background = paint.getOnBrush();
                            buttonRefSignal.Content = "Remove Ref";
                        }
                        // A cancelled dialog or a failed load clears the flag again, so the
                        // button (still "Recall Ref") opens the dialog on the next press.
                        else { refSignalIsLoaded = false; }
                    }
                    catch (Exception ex)
                    {
                        refSignalIsLoaded = false;
                        MessageBox.Show(ex.Message, Title);
                    }

                }

            }

        }

        /// <summary>
        /// Writes the file layout that buttonRefSignal_Click reads. With only one channel on, that
        /// channel's samples fill both halves. With both off, only the three header lines get
        /// values.
        /// </summary>
        private void buttonSaveRefSignal_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!SignalGenerator.hardwareBasedTiming)
                {
                    MessageBox.Show("This feature is only available  for a timing of less than 200 ms/div.");
                    return;
                }
                try
                {
                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                    dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.Filter = "(*.txt)|*.txt";
                    dlg.FileName = "ScopeRefSignal.txt";
                    dlg.DefaultExt = ".txt";
                    Nullable<bool> result = dlg.ShowDialog();

                    if (result == true)
                    {
                        int startingIndex = 3;
                        string[] array = new string[2 * SignalGenerator.numData + startingIndex];
                        array[0] = Convert.ToString(ch1On);
                        array[1] = Convert.ToString(ch2On);
                        array[2] = Convert.ToString(timeDiv);
                        string filename = dlg.FileName;
                        if (ch1On && ch2On)
                        {
                            for (int i = 0; i < SignalGenerator.numData; i++)
                            {
                                int index = startingIndex + i;
                                array[index] = Convert.ToString(bitmapPlotter.ch1SignalRef[i]);
                                array[index + SignalGenerator.numData] = Convert.ToString(bitmapPlotter.ch2SignalRef[i]);
                            }
                        }
                        else
                        {
                            if (ch1On)
                            {
                                for (int i = 0; i < SignalGenerator.numData; i++)
                                {
                                    int index = startingIndex + i;
                                    array[index] = Convert.ToString(bitmapPlotter.ch1SignalRef[i]);
                                    array[index + SignalGenerator.numData] = Convert.ToString(bitmapPlotter.ch1SignalRef[i]);
                                }
                            }
                            if (ch2On)
                            {
                                for (int i = 0; i < SignalGenerator.numData; i++)
                                {
                                    int index = startingIndex + i;
                                    array[index] = Convert.ToString(bitmapPlotter.ch2SignalRef[i]);
                                    array[index + SignalGenerator.numData] = Convert.ToString(bitmapPlotter.ch2SignalRef[i]);
                                }
                            }
                        }
                        System.IO.File.WriteAllLines(@filename, array);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.Title);
                }
            }
        }
        /// <summary>
        /// Toggles yt, then rebuilds the setup and grid lines so the change shows.
        /// </summary>
        private void buttonYT_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                yt = !yt;
                getSetUp();
                getGridLines();
            }
        }
        /// <summary>
        /// Sets only the flags that request calibration and disables two text boxes; calibrateScope
        /// is not called here. A stopped scope or a demo setup blocks the request.
        /// </summary>
        private void buttonCalibrate_Click(object sender, RoutedEventArgs e)
        {
            if (!stop && !scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated && !calibrationWindow.setUpIsForDemo)
            {
                scopeIsbeingcalibrated = true;
                calScope = true;
                textBoxBandwidth.IsEnabled = false;
                textBoxNumberOfAverages.IsEnabled = false;
            }
        }

        /// <summary>
        /// Without hardware-based timing, a memory-size transfer runs first; calibrateScope runs in
        /// both cases.
        /// </summary>
        private void doCalibration()
        {
            if (SignalGenerator.hardwareBasedTiming)
            {
                calibrate.calibrateScope();
                return;
            }

            USBDevice.doMemorySizeTransfer();
            calibrate.calibrateScope();
        }
    }
}
