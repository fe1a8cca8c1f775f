/*
 * Drives the signal generator behind the network analyzer sweep and handles the window's plot view
 * and input fields. getSignal chooses between the DDS and the arbitrary-waveform memory by
 * frequency. findSamplingRate, sendfreq and updateTheDDSFrequency then program clock bits and
 * tuning words through the shared USBDevice buffer, and getSine with updateArbpoints fill and
 * upload the waveform memory. The zoom, offset and toggle handlers change the shared gain and
 * phase scale fields, then call getSetUp and, once graphIscomplete is true, redraw. stopPlot and
 * setTheOutputOfTheGeneratorTo0 bring the hardware and the sweep flags back to an idle state.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;

namespace DorroVex
{
    /// <summary>
    /// VNA.xaml 的互動邏輯
    /// </summary>
    public partial class VNA : Window
    {
        /// <summary>
        /// Puts every non-null S12 gain line back on mainGrid; the other add/remove methods below
        /// follow the same pattern for their own arrays. A WPF element can have only one parent, so
        /// each add should come after the matching remove, or the line must not already be on the
        /// grid.
        /// </summary>
        private void addS12GainLines()
        {
            // A null array means the lines were never built; nothing is added, and no exception is
            // thrown.
            if (gainLineS12 != null)
            {
                for (int i = 0; i < gainLineS12.Length; i++)
                {
                    // Single entries may still be null, for example slots the trace never reached,
                    // so each one is checked before it goes into the children collection.
                    if (gainLineS12[i] != null)
                    {
                        mainGrid.Children.Add(gainLineS12[i]);
                    }
                }
            }
        }
        /// <summary>
        /// Takes the S21 gain lines off mainGrid without clearing the array, so addS21GainLines can
        /// show the same lines again later.
        /// </summary>
        private void removeS21GainLines()
        {
            if (gainLineS21 != null)
            {
                for (int i = 0; i < gainLineS21.Length; i++)
                {
                    if (gainLineS21[i] != null)
                    {
                        mainGrid.Children.Remove(gainLineS21[i]);
                    }
                }
            }
        }
        private void addS21GainLines()
        {
            if (gainLineS21 != null)
            {
                for (int i = 0; i < gainLineS21.Length; i++)
                {
                    if (gainLineS21[i] != null)
                    {
                        mainGrid.Children.Add(gainLineS21[i]);
                    }
                }
            }
        }
        private void removeS22GainLines()
        {
            if (gainLineS22 != null)
            {
                for (int i = 0; i < gainLineS22.Length; i++)
                {
                    if (gainLineS22[i] != null)
                    {
                        mainGrid.Children.Remove(gainLineS22[i]);
                    }
                }
            }
        }
        private void addS22GainLines()
        {
            if (gainLineS22 != null)
            {
                for (int i = 0; i < gainLineS22.Length; i++)
                {
                    if (gainLineS22[i] != null)
                    {
                        mainGrid.Children.Add(gainLineS22[i]);
                    }
                }
            }
        }
        /// <summary>
        /// Phase-line helpers work on the phaseLine arrays in the same way as the gain-line
        /// helpers, and clearScreen calls each remove method.
        /// </summary>
        private void removeS11PhaseLines()
        {
            if (phaseLineS11 != null)
            {
                for (int i = 0; i < phaseLineS11.Length; i++)
                {
                    if (phaseLineS11[i] != null)
                    {
                        mainGrid.Children.Remove(phaseLineS11[i]);
                    }
                }
            }
        }
        private void addS11PhaseLines()
        {
            if (phaseLineS11 != null)
            {
                for (int i = 0; i < phaseLineS11.Length; i++)
                {
                    if (phaseLineS11[i] != null)
                    {
                        mainGrid.Children.Add(phaseLineS11[i]);
                    }
                }
            }
        }
        private void removeS12PhaseLines()
        {
            if (phaseLineS12 != null)
            {
                for (int i = 0; i < phaseLineS12.Length; i++)
                {
                    if (phaseLineS12[i] != null)
                    {
                        mainGrid.Children.Remove(phaseLineS12[i]);
                    }
                }
            }
        }
        private void addS12PhaseLines()
        {
            if (phaseLineS12 != null)
            {
                for (int i = 0; i < phaseLineS12.Length; i++)
                {
                    if (phaseLineS12[i] != null)
                    {
                        mainGrid.Children.Add(phaseLineS12[i]);
                    }
                }
            }
        }
        private void removeS21PhaseLines()
        {
            if (phaseLineS21 != null)
            {
                for (int i = 0; i < phaseLineS21.Length; i++)
                {
                    if (phaseLineS21[i] != null)
                    {
                        mainGrid.Children.Remove(phaseLineS21[i]);
                    }
                }
            }
        }
        private void addS21PhaseLines()
        {
            if (phaseLineS21 != null)
            {
                for (int i = 0; i < phaseLineS21.Length; i++)
                {
                    if (phaseLineS21[i] != null)
                    {
                        mainGrid.Children.Add(phaseLineS21[i]);
                    }
                }
            }
        }
        private void removeS22PhaseLines()
        {
            if (phaseLineS22 != null)
            {
                for (int i = 0; i < phaseLineS22.Length; i++)
                {
                    if (phaseLineS22[i] != null)
                    {
                        mainGrid.Children.Remove(phaseLineS22[i]);
                    }
                }
            }
        }
        private void addS22PhaseLines()
        {
            if (phaseLineS22 != null)
            {
                for (int i = 0; i < phaseLineS22.Length; i++)
                {
                    if (phaseLineS22[i] != null)
                    {
                        mainGrid.Children.Add(phaseLineS22[i]);
                    }
                }
            }
        }
        /// <summary>
        /// Impedance (Z) line helpers cover all four S-parameters; clearScreen calls each remove
        /// method before a new plot is drawn.
        /// </summary>
        private void removeS11ZLines()
        {
            if (ZLineS11 != null)
            {
                for (int i = 0; i < ZLineS11.Length; i++)
                {
                    if (ZLineS11[i] != null)
                    {
                        mainGrid.Children.Remove(ZLineS11[i]);
                    }
                }
            }
        }
        private void addS11ZLines()
        {
            if (ZLineS11 != null)
            {
                for (int i = 0; i < ZLineS11.Length; i++)
                {
                    if (ZLineS11[i] != null)
                    {
                        mainGrid.Children.Add(ZLineS11[i]);
                    }
                }
            }
        }
        private void removeS12ZLines()
        {
            if (ZLineS12 != null)
            {
                for (int i = 0; i < ZLineS12.Length; i++)
                {
                    if (ZLineS12[i] != null)
                    {
                        mainGrid.Children.Remove(ZLineS12[i]);
                    }
                }
            }
        }
        private void addS12ZLines()
        {
            if (ZLineS12 != null)
            {
                for (int i = 0; i < ZLineS12.Length; i++)
                {
                    if (ZLineS12[i] != null)
                    {
                        mainGrid.Children.Add(ZLineS12[i]);
                    }
                }
            }
        }
        private void removeS22ZLines()
        {
            if (ZLineS22 != null)
            {
                for (int i = 0; i < ZLineS22.Length; i++)
                {
                    if (ZLineS22[i] != null)
                    {
                        mainGrid.Children.Remove(ZLineS22[i]);
                    }
                }
            }
        }
        private void addS22ZLines()
        {
            if (ZLineS22 != null)
            {
                for (int i = 0; i < ZLineS22.Length; i++)
                {
                    if (ZLineS22[i] != null)
                    {
                        mainGrid.Children.Add(ZLineS22[i]);
                    }
                }
            }
        }
        private void removeS21ZLines()
        {
            if (ZLineS21 != null)
            {
                for (int i = 0; i < ZLineS21.Length; i++)
                {
                    if (ZLineS21[i] != null)
                    {
                        mainGrid.Children.Remove(ZLineS21[i]);
                    }
                }
            }
        }
        private void addS21ZLines()
        {
            if (ZLineS21 != null)
            {
                for (int i = 0; i < ZLineS21.Length; i++)
                {
                    if (ZLineS21[i] != null)
                    {
                        mainGrid.Children.Add(ZLineS21[i]);
                    }
                }
            }
        }

        // ************************************************************************************************************
        private void clearScreen()
        {
            // Clears the whole plot area: the Smith chart start marker, the start/stop labels on
            // gridImg, the current traces and every gain, phase and Z line set for all four
            // S-parameters.
            mainGrid.Children.Remove(smithChartFirstPoint);
            gridImg.Children.Remove(labelStart);
            gridImg.Children.Remove(labelStop);

            // Traces are removed before the per-parameter line sets, and the line arrays
            // themselves stay intact, so a later add call can restore them.
            removeLines();

            // turn off linear x gains

            removeS11GainLines();
            removeS12GainLines();
            removeS21GainLines();
            removeS22GainLines();

            // turn off y phase
            removeS11PhaseLines();
            removeS12PhaseLines();
            removeS21PhaseLines();
            removeS22PhaseLines();

            // turn off linear x Zs
            removeS11ZLines();
            removeS12ZLines();
            removeS21ZLines();
            removeS22ZLines();
        }
        // ************************************************************************************************************
        private void stopPlot()
        {
            try
            {

                // stopPlotting stays true while the hardware is shut down and is set back to false
                // near the end of this block, so code that polls it sees the stop for the whole
                // shutdown.
                stopPlotting = true; // set it to false when starting

                // Switches the device to memory-size transfers before the register writes and the
                // waveform upload that follow.
                USBDevice.doMemorySizeTransfer();
                arbGen = true;
                // With arbGen true, !arbGen writes false into bits 7 to 4 of the second control
                // word; setScope then sends that word. This matches the bit pattern getSignal
                // writes when it switches to the arbitrary generator.
                USBDevice.getSecondWordByteMSB(7, !arbGen);
                USBDevice.getSecondWordByteMSB(6, !arbGen);
                USBDevice.getSecondWordByteMSB(5, !arbGen);
                USBDevice.getSecondWordByteMSB(4, !arbGen);
                USBDevice.setScope();

                dataHasBeenCollected = false;

                labelProgressBar.Content = "";
                labelSignalFrequencyTitle.Content = "";
                numberOfLines = 0;
                removeLines();

                // Both scope channels go back to volts-per-division index 7, and the gain settings
                // are read and recalibrated at that setting.
                Oscilloscope.ch1VDivIndex = 7;
                Oscilloscope.ch2VDivIndex = 7;
                Oscilloscope.getCh1USBdataForTheGainSettings();
                Oscilloscope.getCh2USBdataForTheGainSettings();
                Oscilloscope.changeGainsAndCalibrate();

                // The dispatcher timer is stopped and Each_Tick is unhooked. Removing a new
                // EventHandler works because delegates compare equal by target and method, and
                // clearing eackTickTimerIsBuilt lets getSignal hook the handler once again on the
                // next sweep.
                myDispatcherTimer.Stop();
                myDispatcherTimer.Tick -= new EventHandler(Each_Tick);

                eackTickTimerIsBuilt = false;

                graphIscomplete = true;

                stopPlotting = false;

                screenRefreshIsTakingPlace = false;
                savedGain = null;

                // Ramps the amplitude to zero and parks the frequency before the controls are
                // enabled again.
                setTheOutputOfTheGeneratorTo0();

                labelOverloadUnderloadGainOrImpedance.Content = "";
                labelOverloadUnderloadPhase.Content = "";
                enableControls();

                waitFortheSignalToSettle = true;

                buttonStopSweep.Background = paint.getUtilityBrush();
                buttonStopSweep.Content = "Pause";

                // hardwareMemorySize must be reset before getSine, because getSine spreads one
                // period over that many points. Without this, a size left by the last sweep would
                // shape the reloaded sine.
                ArbitraryGenerator.hardwareMemorySize = arbSignalPlot.arbDataSize - 1;

                // Reloads a default sine into the arbitrary memory after the output was zeroed, so
                // the memory does not stay empty once the sweep is stopped.
                getSine();
                updateArbpoints();

                // A failure while stopping skips the remaining steps here, and the catch below
                // still resets the sweep state and controls.
                GC.Collect();
            }
            catch
            {
                // Repeats the state reset from the normal path, so the timer is unhooked and the
                // controls are enabled even when a device call above throws.
                myDispatcherTimer.Stop();
                myDispatcherTimer.Tick -= new EventHandler(Each_Tick);
                eackTickTimerIsBuilt = false;
                graphIscomplete = true;
                stopPlotting = false;
                screenRefreshIsTakingPlace = false;
                // The generator reset has its own try, so a second failure here cannot stop the
                // controls and the Pause button from being restored.
                try { setTheOutputOfTheGeneratorTo0(); } catch { }
                enableControls();
                buttonStopSweep.Background = paint.getUtilityBrush();
                buttonStopSweep.Content = "Pause";
            }

        }
        // ************************************************************************************************************
        private void updateArbpoints()
        {
            // An upload needs memory-size transfer mode. If the device is in one-packet mode, it
            // is switched for this upload, and resetToOnePacketdataTransfer records that it must
            // be switched back at the end.
            if (USBDevice.onePacketTransfer == true)
            {
                USBDevice.doMemorySizeTransfer(); ;
                USBDevice.resetToOnePacketdataTransfer = true;
            }
            bool recyclePointClockPolarity = false;
            // Bit 7 of the first control word is cleared before the upload, and setScope sends
            // that word.
            USBDevice.getFirstWordByteLSB(7, recyclePointClockPolarity);
            USBDevice.setScope();

            signalsForDemo.arbMemorySize = ArbitraryGenerator.hardwareMemorySize;

            // Packs each sample into two bytes, starting at dataOut[2]. The high byte holds sample
            // bits 6 to 13 and the low byte holds bits 2 to 5 in its upper nibble, so the pair
            // forms (sample >> 2) << 4. For example, 1000 gives 15 and 160, which read as a 16-bit
            // word is 4000 = 250 * 16. The two lowest sample bits are dropped.
            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                USBDevice.dataOut[3 + i * 2] = (byte)(stimulatingSignal[i] >> 6);
                // (sample / 4 % 64) << 4 can exceed 255; the byte cast keeps only the low 8 bits,
                // which leaves bits 2 to 5 of the sample in the upper nibble. For 1000: 250 % 64 =
                // 58, and 58 << 4 = 928, which truncates to 160.
                USBDevice.dataOut[2 + i * 2] = (byte)(stimulatingSignal[i] / 4 % 64 << 4);
            }

            // The packed low nibble is always zero, so adding 4 at the point hardwareMemorySize -
            // 2 sets a flag bit that cannot disturb sample data. Which point gets the flag depends
            // on hardwareMemorySize, so that value must be set before this upload.
            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                if (i == ArbitraryGenerator.hardwareMemorySize - 2) //leaving memory size address blank for pointer reset
                {
                    USBDevice.dataOut[2 + i * 2] = (byte)(USBDevice.dataOut[2 + i * 2] + 4);
                }
            }

            // The command byte is written after the sample bytes and just before send, and
            // dataOut[0] is left as it was.
            USBDevice.dataOut[1] = 0x06;
            USBDevice.send();

            // Restores one-packet mode only when this method was the one that switched it off.
            if (USBDevice.resetToOnePacketdataTransfer == true)
            {
                USBDevice.doOnePacketTransfer();
                USBDevice.resetToOnePacketdataTransfer = false;
            }
        }
        // ************************************************************************************************************
        private void sendfreq(double value)
        {
            // Both clock bits default to false and are raised only in their own frequency band:
            // the bypass bit above the upper set-up threshold and below 90 MHz, and the polarity
            // bit below the lower threshold.
            bool samplingClockBypass = false;
            bool recyclePointClockPolarity = false;

            if (value > ArbitraryGenerator.samplingFrequencyUpperThresholdForHavingEnoughASetUpTime && value < 90000000)
            {
                samplingClockBypass = true;
            }
            if (value < ArbitraryGenerator.samplingFrequencyLowerThresholdForHavingEnoughASetUpTime)
            {
                recyclePointClockPolarity = true;
            }

            // The DDS tuning word is sent first; the two clock bits are then staged in the first
            // control word.
            updateTheDDSFrequency(value);
            USBDevice.getFirstWordByteLSB(1, samplingClockBypass);
            USBDevice.getFirstWordByteLSB(0, recyclePointClockPolarity);

            // setScope runs only when a clock bit differs from the last value sent. This spares a
            // transfer on every frequency step, but it depends on findSamplingRate and this method
            // being the only code that updates the two previous* fields.
            if (previousrecylePointClockPolarity != recyclePointClockPolarity || previousreDacCkPolarity != samplingClockBypass)
            {
                USBDevice.setScope();
            }
            previousrecylePointClockPolarity = recyclePointClockPolarity;
            previousreDacCkPolarity = samplingClockBypass;
        }
        // ************************************************************************************************************
        private void updateTheDDSFrequency(double value)
        {
            double registerValue = 1;

            // The tuning word is 2^32 * f / 480 MHz, so the DDS runs at 480 MHz. For 1 MHz:
            // 4294967296 * 1e6 / 480e6 = 8947848.53, and the int cast truncates this to 8947848.
            registerValue = Math.Pow(2, 32) * value / 480000000;
            // Command 0x03 with sub-byte 0x04 tells the device that the buffer carries a tuning
            // word.
            USBDevice.dataOut[1] = 0x03;
            USBDevice.dataOut[0] = 0x04;
            USBDevice.putTuningWord((int)registerValue);

            USBDevice.send();
        }
        // ************************************************************************************************************
        private void getSine()
        {
            // Spreads exactly one period across hardwareMemorySize points, centred on
            // digitalHalfScale with amplitude digitalPeak. With 4 points the samples are half,
            // half + peak, about half, and half - peak.
            double sinval = 2 * Math.PI / ArbitraryGenerator.hardwareMemorySize;

            for (int m = 0; m < ArbitraryGenerator.hardwareMemorySize; m++)
            {
                // The int cast truncates toward zero, so each sample lands at or below the exact
                // sine value for positive results.
                stimulatingSignal[m] = (int)(ArbitraryGenerator.digitalPeak * Math.Sin(sinval * m) + ArbitraryGenerator.digitalHalfScale);
            }
        }
        // ************************************************************************************************************
        private void getSignal()
        {
            // Above arbGenLimit the DDS makes the signal directly; at or below it, the
            // arbitrary-waveform memory plays a stored sine.
            if (ArbitraryGenerator.signalFrequency > arbGenLimit) // use the dds
            {
                // When leaving arbitrary mode, the waveform memory is first overwritten with
                // zeros, so stored samples cannot mix into the DDS output.
                if (arbGen == true)
                {
                    for (int m = 0; m < arbSignalPlot.arbDataSize; m++)
                    {
                        stimulatingSignal[m] = 0;
                    }
                    updateArbpoints();

                    arbGen = false;

                    // Now that arbGen is false, bit 7 is set and bits 6 to 4 are cleared, which is
                    // the DDS pattern; setScope sends it.
                    USBDevice.getSecondWordByteMSB(7, !arbGen);
                    USBDevice.getSecondWordByteMSB(6, arbGen);
                    USBDevice.getSecondWordByteMSB(5, arbGen);
                    USBDevice.getSecondWordByteMSB(4, arbGen);
                    USBDevice.setScope();

                }
                sendfreq(ArbitraryGenerator.signalFrequency);
            }
            else // use the arbgen
            {
                // Entering arbitrary mode clears bits 7 to 4 and sets DC gain register bits 3
                // (true) and 6 (false); this runs only when the mode actually changes.
                if (arbGen == false)
                {
                    arbGen = true;

                    USBDevice.getSecondWordByteMSB(7, !arbGen);
                    USBDevice.getSecondWordByteMSB(6, !arbGen);
                    USBDevice.getSecondWordByteMSB(5, !arbGen);
                    USBDevice.getSecondWordByteMSB(4, !arbGen);
                    USBDevice.setScope();
                    USBDevice.getDCGainregister(3, arbGen);
                    USBDevice.getDCGainregister(6, !arbGen);
                    USBDevice.setDCGains();
                }
                // Frequencies below the hardware-timing threshold use sampleClock and the
                // fixed-size table rate that findSamplingRate computes. Above it, the dispatcher
                // timer path is used and the table length is recomputed.
                if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold) // use the analog software based timimg
                {
                    sampleClock.Enabled = true;
                    findSamplingRate();
                }
                else
                {
                    sampleClock.Enabled = false;

                    // The 10 ms timer and its Each_Tick handler are hooked only once per sweep;
                    // eackTickTimerIsBuilt stops repeat calls from stacking handlers. stopPlot
                    // clears the flag again.
                    if (eackTickTimerIsBuilt == false)
                    {
                        sampleClock.Enabled = false;
                        if (USBDevice.onePacketTransfer == true)
                        {
                            USBDevice.doMemorySizeTransfer(); ;
                        }
                        myDispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                        myDispatcherTimer.Tick += new EventHandler(Each_Tick);
                        myDispatcherTimer.Start();
                        eackTickTimerIsBuilt = true;


                        arbGen = true;
                        USBDevice.getSecondWordByteMSB(7, !arbGen);
                        USBDevice.getSecondWordByteMSB(6, !arbGen);
                        USBDevice.getSecondWordByteMSB(5, !arbGen);
                        USBDevice.getSecondWordByteMSB(4, !arbGen);
                        USBDevice.setScope();
                    }
                    // Order matters: findSamplingRate sets hardwareMemorySize, getSine fills that
                    // many points, and updateArbpoints places the flag bit from the same size.
                    findSamplingRate();
                    getSine();
                    updateArbpoints();
                }
            }
            // Amplitude and offset are applied after the source and rate are chosen; the offset
            // is the Offset box's (getOffset), as the frequency analyzer's getSignal passes it.
            getAmplitudeAndOffsetOfTheSignal(peakToPeakAmplitude, offset);
        }
        // ************************************************************************************************************
        private void findSamplingRate()
        {
            // Both branches program a sampling clock so that the whole table plays once per signal
            // period, so the output frequency equals signalFrequency.
            bool samplingClockBypass;
            bool recyclePointClockPolarity;

            if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
            {

                // Low-frequency pattern for the second control word: bit 7 cleared, bits 6 and 5
                // set, bit 4 cleared.
                USBDevice.getSecondWordByteMSB(7, false);
                USBDevice.getSecondWordByteMSB(6, true);
                USBDevice.getSecondWordByteMSB(5, true);
                USBDevice.getSecondWordByteMSB(4, false);
                USBDevice.setScope();

                // In this branch the bypass bit is always off and the polarity bit always on,
                // whatever the rate.
                samplingClockBypass = false;
                recyclePointClockPolarity = true;

                USBDevice.getFirstWordByteLSB(1, samplingClockBypass);
                USBDevice.getFirstWordByteLSB(0, recyclePointClockPolarity);

                if (previousrecylePointClockPolarity != recyclePointClockPolarity || previousreDacCkPolarity != samplingClockBypass)
                {
                    USBDevice.setScope();
                }
                // The rate from before this update is saved in previousEditedSignalSamplingrate
                // before arbSamplingFreq is overwritten below.
                arbSignalPlot.previousEditedSignalSamplingrate = ArbitraryGenerator.arbSamplingFreq;
                previousrecylePointClockPolarity = recyclePointClockPolarity;
                previousreDacCkPolarity = samplingClockBypass;

                double upperLimit = ArbitraryGenerator.defaultSamplingFrequency;
                int powerHardwareMemorySize = arbSignalPlot.arbDataSize - 1;
                int temp = powerHardwareMemorySize;
                // The full table of arbDataSize - 1 points is used, so the sample rate is that
                // count times the signal frequency. For example, 1023 points at 10 Hz gives 10230
                // Hz.
                ArbitraryGenerator.arbSamplingFreq = temp * ArbitraryGenerator.signalFrequency;


                // The DDS is set to 64 times the sample rate, so 10230 Hz from the example above
                // becomes 654720 Hz. The DDS word is written here directly rather than through
                // sendfreq, so the clock bits set above are not recomputed.
                double temporaryDDS = 64 * ArbitraryGenerator.arbSamplingFreq;

                updateTheDDSFrequency(temporaryDDS);
            }
            else
            {
                double upperLimit = ArbitraryGenerator.defaultSamplingFrequency;
                // Table length = default sampling rate / signal frequency, rounded. For example, a
                // 1,000,000 Hz default and a 2,000 Hz signal give 500 points.
                long powerHardwareMemorySize = (long)Math.Round(upperLimit / ArbitraryGenerator.signalFrequency);
                // Capped at arbDataSize - 1, so the table fits in memory. When the cap applies,
                // the sample rate below drops under the default, so the period still matches the
                // signal.
                if (powerHardwareMemorySize >= arbSignalPlot.arbDataSize)
                {
                    int temp = arbSignalPlot.arbDataSize - 1;
                    powerHardwareMemorySize = temp;
                }

                ArbitraryGenerator.hardwareMemorySize = (int)powerHardwareMemorySize;

                // Recomputed from the rounded length, so the period of the played table is exactly
                // 1 / signalFrequency even after rounding. In the example, 500 * 2000 gives back
                // 1,000,000 Hz.
                ArbitraryGenerator.arbSamplingFreq = ArbitraryGenerator.hardwareMemorySize * ArbitraryGenerator.signalFrequency;


                // Goes through sendfreq so that the clock bits follow the new sample rate.
                sendfreq(ArbitraryGenerator.arbSamplingFreq);
            }
        }
        // ************************************************************************************************************
        private void getAmplitude()
        {
            // The limits are in volts, and the stored peakToPeakAmplitude is in millivolts.
            double upper = maxSweepAmp; // V
            double lower = minSweepAmp; // V

            // An empty box or a lone "." is treated as nothing typed yet: the amplitude stays
            // unchanged and fault is not set.
            if (TextBoxSweepAmplitude.Text != "" && TextBoxSweepAmplitude.Text != ".")
            {
                string Hello = "\"" + "" + TextBoxSweepAmplitude.Text + "" + "" + "" +
                    "" + "" + "" + "\"" + "  is not a valid entry. Please enter a value between " + System.Convert.ToString(lower) + " V and " + System.Convert.ToString(upper) + " V.";
                try
                {
                    double tempAmplitude = System.Convert.ToDouble(TextBoxSweepAmplitude.Text);

                    if (tempAmplitude <= upper && tempAmplitude >= lower)
                    {
                        // Only values inside the inclusive range are taken; for example, 2.5 V is
                        // stored as 2500.
                        peakToPeakAmplitude = 1000 * tempAmplitude;
                    }
                    else
                    {
                        // fault is only ever set here, never cleared, so the caller must reset it
                        // before it validates all fields.
                        fault = true;
                        MessageBox.Show(Hello, Title);
                    }
                }
                catch
                {
                    fault = true;
                    MessageBox.Show(Hello, Title);
                }
            }

        }
        // ************************************************************************************************************
        private void getResolution()
        {
            // Resolution is a percentage from 0.01 to 10 inclusive; anything else, including text
            // that cannot be parsed, sets fault and keeps the old value.
            double upper = 10;
            double lower = 0.01;

            string Hello = "\"" + TextBoxSweepResolution.Text + "\"  is not a valid entry. Please enter a value between " + System.Convert.ToString(lower) + " % and " + System.Convert.ToString(upper) + " %.";
            try
            {
                double tempSweepResolution = System.Convert.ToDouble(TextBoxSweepResolution.Text);

                if (tempSweepResolution <= upper && tempSweepResolution >= lower)
                {
                    sweepResolution = tempSweepResolution;
                }
                else
                {
                    fault = true;
                    MessageBox.Show(Hello, Title);
                }
            }
            catch
            {
                fault = true;
                MessageBox.Show(Hello, Title);
            }


        }
        // ************************************************************************************************************
        private void getStartFrequency()
        {
            double lower = minFrequency;
            // The start must stay at least minFrequency below the stop; by default the limit comes
            // from the stored stopFrequency.
            double upper = (stopFrequency - minFrequency);

            string Hello = "\"" + TextBoxStartFreq.Text + "\"  is not a valid entry. Please enter a value between " + System.Convert.ToString(lower) + " and " + System.Convert.ToString(upper) + " Hz.";
            try
            {
                // If the stop box holds a value inside [2 * minFrequency, maxFrequency], the typed
                // value replaces the stored one as the bound, so the two fields can be edited in
                // either order. For example, with minFrequency 1 Hz, "10" in the KHz unit gives
                // 10000 Hz and an upper bound of 9999 Hz.
                double customStopFrequency = System.Convert.ToDouble(TextBoxStopFreq.Text);
                customStopFrequency = customStopFrequency * stopFrequencyMultiplier;
                if (customStopFrequency <= maxFrequency && customStopFrequency >= 2 * minFrequency)
                {
                    upper = customStopFrequency - minFrequency;
                }

                double tempStartFrequency = System.Convert.ToDouble(TextBoxStartFreq.Text);
                // Box values are in the unit shown on the unit button; the multiplier turns them
                // into Hz before comparison.
                tempStartFrequency = tempStartFrequency * startFrequencyMultiplier;

                if (tempStartFrequency <= upper && tempStartFrequency >= lower)
                {
                    startingFrequency = tempStartFrequency;
                }
                else
                {
                    fault = true;
                    MessageBox.Show(Hello, Title);
                }
            }
            catch
            {
                fault = true;
                MessageBox.Show(Hello, Title);
            }
        }
        // ************************************************************************************************************
        private void getStopFrequency()
        {

            double upper = maxFrequency;
            // Mirrors getStartFrequency: the stop must be at least minFrequency above the start,
            // taken from the start box when that value is at least minFrequency.
            double lower = (startingFrequency + minFrequency);

            string Hello = "\"" + TextBoxStopFreq.Text + "\"  is not a valid entry. Please enter a value between " + System.Convert.ToString(lower) + " and " + System.Convert.ToString(upper) + " Hz.";
            try
            {
                double customStartFrequency = System.Convert.ToDouble(TextBoxStartFreq.Text);
                customStartFrequency = customStartFrequency * startFrequencyMultiplier;
                if (customStartFrequency >= minFrequency)
                {
                    lower = customStartFrequency + minFrequency;
                }

                double tempStopFrequency = System.Convert.ToDouble(TextBoxStopFreq.Text);
                tempStopFrequency = tempStopFrequency * stopFrequencyMultiplier;

                // stopFrequency changes only when the value fits; otherwise fault is set and the
                // message is shown.
                if (tempStopFrequency <= upper && tempStopFrequency >= lower)
                {
                    stopFrequency = tempStopFrequency;
                }
                else
                {
                    fault = true;
                    MessageBox.Show(Hello, Title);
                }
            }
            catch
            {
                fault = true;
                MessageBox.Show(Hello, Title);
            }
        }
        // ************************************************************************************************************
        private void increaseGainOffset_Click(object sender, RoutedEventArgs e)
        {
            // Offset buttons do nothing while loop is true.
            if (loop == false)
            {
                // Moves the gain window down by a tenth of its range, keeping the range. For
                // example, with range 100 and bottom -90 the new bottom is -100, clamped at
                // gainPlotBottomLimit.
                gainPlotBottom = gainPlotBottom - gainRange / 10;
                if (gainPlotBottom < gainPlotBottomLimit)
                {
                    gainPlotBottom = gainPlotBottomLimit;
                }
                gainPlotTopScale = gainPlotBottom + gainRange;

                // screenRefreshIsTakingPlace is raised before the grid is rebuilt; traces are
                // redrawn only once a sweep has finished.
                screenRefreshIsTakingPlace = true;
                getGridLines();
                if (graphIscomplete == true)
                {
                    refreshTheGainAndPhasePlotForSParameters();
                }
            }
        }
        // ************************************************************************************************************
        private void reduceGainOffset_Click(object sender, RoutedEventArgs e)
        {
            if (loop == false)
            {
                // Moves the window up by a tenth of the range; the bottom is clamped at
                // gainPlotTopLimit, which is a limit on the bottom edge.
                gainPlotBottom = gainPlotBottom + gainRange / 10;
                if (gainPlotBottom > gainPlotTopLimit)
                {
                    gainPlotBottom = gainPlotTopLimit;
                }
                gainPlotTopScale = gainPlotBottom + gainRange;

                screenRefreshIsTakingPlace = true;
                getGridLines();
                if (graphIscomplete == true)
                {
                    refreshTheGainAndPhasePlotForSParameters();
                }
            }
        }
        // ************************************************************************************************************
        private void increasePhaseOffset_Click(object sender, RoutedEventArgs e)
        {
            if (loop == false)
            {

                // Moves the phase window down by a tenth of its range. If that passes the bottom
                // limit, the view snaps to the bottom limit with the default range, so a zoomed
                // range is lost.
                phasePlotBottomScale = phasePlotBottomScale - phaseRange / 10;
                if (phasePlotBottomScale < phasePlotBottomLimit)
                {
                    phasePlotBottomScale = phasePlotBottomLimit;
                    phaseRange = defaultPhaseRange;
                }
                phasePlotTopScale = phasePlotBottomScale + phaseRange;

                screenRefreshIsTakingPlace = true;
                getGridLines();
                if (graphIscomplete == true)
                {
                    refreshTheGainAndPhasePlotForSParameters();
                }
            }
        }
        // ************************************************************************************************************
        private void reducePhaseOffset_Click(object sender, RoutedEventArgs e)
        {
            if (loop == false)
            {

                // Moves the phase window up by a tenth of its range; the limit test here reads the
                // top scale set by the previous step.
                phasePlotBottomScale = phasePlotBottomScale + phaseRange / 10;
                if (phasePlotTopScale > phasePlotTopLimit)
                {
                    phasePlotBottomScale = phasePlotBottomLimit;
                    phaseRange = defaultPhaseRange;
                }
                phasePlotTopScale = phasePlotBottomScale + phaseRange;

                screenRefreshIsTakingPlace = true;
                getGridLines();
                if (graphIscomplete == true)
                {
                    refreshTheGainAndPhasePlotForSParameters();
                }
            }
        }
        // ************************************************************************************************************
        private void buttonStopFrequencyUnit_Click(object sender, RoutedEventArgs e)
        {
            // Cycles the stop-frequency unit and rescales the box text, so the frequency in Hz
            // stays the same.
            string Message = "\"" + TextBoxStopFreq.Text + "\"  is not a valid entry.";
            // If the box text cannot be parsed, 1 Hz is used as the value to carry over, after the
            // error message.
            double textBoxValue = 1;
            try
            {
                double tempStopFrequency = System.Convert.ToDouble(TextBoxStopFreq.Text);
                textBoxValue = tempStopFrequency * stopFrequencyMultiplier;
            }
            catch
            {
                fault = true;
                MessageBox.Show(Message, Title);
            }

            // The units cycle upward by a factor of 1000; past MHz they wrap to uHz. The loop
            // below then raises any multiplier under minFrequency, so units below the device
            // minimum are skipped.
            stopFrequencyMultiplier *= 1000;
            if (stopFrequencyMultiplier > 1000000)
            {
                stopFrequencyMultiplier = 0.000001;
            }

            while (stopFrequencyMultiplier < minFrequency)
            {
                stopFrequencyMultiplier *= 1000;

            }

            // Labels are chosen by the strict thresholds below, with the last match winning; these
            // are the same steps the multiplier moves through.
            buttonStopFrequencyUnit.Content = "uHz";
            if (stopFrequencyMultiplier > 0.000001)
            {
                buttonStopFrequencyUnit.Content = "mHz";
            }
            if (stopFrequencyMultiplier > 0.001)
            {
                buttonStopFrequencyUnit.Content = "Hz";
            }
            if (stopFrequencyMultiplier > 1)
            {
                buttonStopFrequencyUnit.Content = "KHz";
            }
            if (stopFrequencyMultiplier > 1000)
            {
                buttonStopFrequencyUnit.Content = "MHz";
            }

            // For example, "5" in Hz gives 5 Hz; after the switch to KHz the box shows 0.005. The
            // new text is then checked by getStopFrequency.
            TextBoxStopFreq.Text = System.Convert.ToString(textBoxValue / stopFrequencyMultiplier);
            getStopFrequency();
        }
        // ************************************************************************************************************
        private void buttonStartFrequencyUnit_Click(object sender, RoutedEventArgs e)
        {
            string Message = "\"" + TextBoxStartFreq.Text + "\"  is not a valid entry.";
            double textBoxValue = 1;
            try
            {
                // Same unit cycle as the stop-frequency button, using the start box and its own
                // multiplier, then checked by getStartFrequency.
                double tempStopFrequency = System.Convert.ToDouble(TextBoxStartFreq.Text);
                textBoxValue = tempStopFrequency * startFrequencyMultiplier;
            }
            catch
            {
                fault = true;
                MessageBox.Show(Message, Title);
            }


            startFrequencyMultiplier *= 1000;
            if (startFrequencyMultiplier > 1000000)
            {
                startFrequencyMultiplier = 0.000001;
            }

            while (startFrequencyMultiplier < minFrequency)
            {
                startFrequencyMultiplier *= 1000;

            }

            buttonStartFrequencyUnit.Content = "uHz";
            if (startFrequencyMultiplier > 0.000001)
            {
                buttonStartFrequencyUnit.Content = "mHz";
            }
            if (startFrequencyMultiplier > 0.001)
            {
                buttonStartFrequencyUnit.Content = "Hz";
            }
            if (startFrequencyMultiplier > 1)
            {
                buttonStartFrequencyUnit.Content = "KHz";
            }
            if (startFrequencyMultiplier > 1000)
            {
                buttonStartFrequencyUnit.Content = "MHz";
            }

            TextBoxStartFreq.Text = System.Convert.ToString(textBoxValue / startFrequencyMultiplier);
            getStartFrequency();
        }
        // ************************************************************************************************************
        private void buttonDC_Click(object sender, RoutedEventArgs e)
        {
            // Sets the coupling flag and lets getSetUp apply it; no redraw happens here.
            DCCoupled = true;
            getSetUp();
        }
        // ************************************************************************************************************
        private void buttonAC_Click(object sender, RoutedEventArgs e)
        {
            DCCoupled = false;
            getSetUp();
        }
        // ************************************************************************************************************
        private void removeGain_Click(object sender, RoutedEventArgs e)
        {
            // Each toggle flips its flag, rebuilds the setup and redraws the stored sweep only
            // when the graph is complete.
            removeGainFromThePlot = !removeGainFromThePlot;
            getSetUp();
            if (graphIscomplete == true)
            {
                refreshTheGainAndPhasePlotForSParameters();

            }
        }
        // ************************************************************************************************************
        private void removePhase_Click(object sender, RoutedEventArgs e)
        {
            removePhaseFromThePlot = !removePhaseFromThePlot;
            getSetUp();
            if (graphIscomplete == true)
            {
                refreshTheGainAndPhasePlotForSParameters();

            }
        }
        // ************************************************************************************************************
        private void removeNoisePhase_Click(object sender, RoutedEventArgs e)
        {
            removeNoisePhaseFromThePlot = !removeNoisePhaseFromThePlot;
            getSetUp();
            if (graphIscomplete == true)
            {
                refreshTheGainAndPhasePlotForSParameters();

            }
        }
        // ************************************************************************************************************
        private void buttonPhaseZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Zooming is locked while the scope or the analyzer is calibrating.
            if (Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false)
            {
                // The first press only arms the marker so that a range can be selected with the
                // mouse; the second press zooms to that range.
                if (phaseMarker == false)
                {
                    phaseMarker = true;
                }
                else
                {
                    zoomInPhase();
                }
                getSetUp();
            }
        }
        // ************************************************************************************************************
        private void buttonPhaseZoomOut_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false)
            {
                zoomOutPhase();
            }
        }
        // ************************************************************************************************************
        private void buttonGainZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Same two-step marker-then-zoom sequence as the phase button, for the gain axis.
            if (Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false)
            {
                if (gainMarker == false)
                {
                    gainMarker = true;
                }
                else
                {
                    zoomInGain();
                }
                getSetUp();
            }
        }
        // ************************************************************************************************************
        private void buttonGainZoomOut_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false)
            {
                zoomOutGain();
            }
        }
        // ************************************************************************************************************
        private void zoomInGain()
        {
            // The two mouse Y values are sorted so that temp is the upper pixel row (smaller y)
            // and temp2 the lower one.
            double temp = VNAMouse.gainY1;
            double temp2 = VNAMouse.gainY2;
            if (temp > temp2)
            {
                temp2 = VNAMouse.gainY1;
                temp = VNAMouse.gainY2;
            }
            double tempgraphScale = temp2 - temp;
            double minPlotHeight = 1; ;
            // Gain zoom-in is refused once the range is 1 unit or less, or when the selection has
            // no height. The marker is still cleared either way.
            if (gainRange > minPlotHeight && tempgraphScale > 0)
            {
                // Screen y grows downward, so (screenHeight - y) / screenHeight is the fraction of
                // the range above the bottom. For example, with bottom -90, range 100, height 400
                // and a selection from 100 to 300: top = -15, bottom = -65, range = 50.
                gainPlotTopScale = gainPlotBottom + gainRange * (screenHeight - temp) / screenHeight;
                gainPlotBottom = gainPlotBottom + gainRange * (screenHeight - temp2) / screenHeight;
                gainRange = tempgraphScale / screenHeight * gainRange;
            }

            gainMarker = false;
            getSetUp();
            if (graphIscomplete == true)
            {
                refreshTheGainAndPhasePlotForSParameters();
            }
        }
        // ************************************************************************************************************
        private void zoomOutGain()
        {
            // Each zoom-out roughly doubles the gain range, up to defaultGainRangeLog; at the full
            // range it does nothing except clear the marker.
            double maxGainRange = defaultGainRangeLog; //default plot range for gain
            if (gainRange < maxGainRange)
            {
                // The bottom moves down by a quarter of the old range, or by half when it is
                // pinned at a limit. For example, range 20 and bottom -50 give bottom -55, range
                // 40 and top -15.
                double tempZoomOut = (gainRange) / 2;
                if (gainPlotBottom == gainPlotTopLimit || gainPlotBottom == gainPlotBottomLimit)
                {
                    tempZoomOut = gainRange;
                }
                gainPlotBottom = gainPlotBottom - tempZoomOut / 2;
                if (gainPlotBottom < gainPlotBottomLimit)
                {
                    gainPlotBottom = gainPlotBottomLimit;
                }
                if (gainPlotBottom > gainPlotTopLimit)
                {
                    gainPlotBottom = gainPlotTopLimit;
                }


                gainRange = 2 * gainRange;

                if (gainRange > maxGainRange)
                {
                    gainRange = maxGainRange;
                }

                gainPlotTopScale = gainPlotBottom + gainRange;
                gainRange = gainPlotTopScale - gainPlotBottom;

                // Within 5 units of the full range, the view snaps to the full default range with
                // a bottom of -90.
                if (maxGainRange - gainRange < 5)
                {
                    gainRange = maxGainRange;
                    gainPlotBottom = -90;
                    gainPlotTopScale = maxGainRange - 90;
                }
            }

            gainMarker = false;
            getSetUp();
            if (graphIscomplete == true)
            {
                refreshTheGainAndPhasePlotForSParameters();
            }
        }
        // ************************************************************************************************************
        private void zoomInPhase()
        {
            // The zoom needs a range above 1 degree and a selection with height; otherwise nothing
            // changes and the marker stays armed.
            if (phaseRange > 1 && VNAMouse.phaseY1 != VNAMouse.phaseY2)
            {
                double temp = VNAMouse.phaseY1;
                double temp2 = VNAMouse.phaseY2;
                if (temp > temp2)
                {
                    temp2 = VNAMouse.phaseY1;
                    temp = VNAMouse.phaseY2;
                }
                double tempgraphScale = temp2 - temp;

                // Same pixel-to-scale mapping as zoomInGain, applied to the phase axis.
                phasePlotTopScale = phasePlotBottomScale + phaseRange * (screenHeight - temp) / screenHeight;
                phasePlotBottomScale = phasePlotBottomScale + phaseRange * (screenHeight - temp2) / screenHeight;
                phaseRange = tempgraphScale / screenHeight * phaseRange;
                phaseMarker = false;
                getSetUp();
                if (graphIscomplete == true)
                {
                    refreshTheGainAndPhasePlotForSParameters();

                }
            }
        }
        // ************************************************************************************************************
        private void zoomOutPhase()
        {
            // Each edge grows by a quarter of the range, so the range becomes 1.5 times as large,
            // or by half when an edge is at its limit. For example, top 30 and bottom -30 become
            // 45 and -45, a range of 90, before clamping.
            if (phaseRange < defaultPhaseRange)
            {
                double tempZoomOut = (phaseRange) / 2;

                if (phasePlotTopScale == phasePlotTopLimit || phasePlotBottomScale == phasePlotBottomLimit)
                {
                    tempZoomOut = phaseRange;
                }

                phasePlotTopScale = phasePlotTopScale + tempZoomOut / 2;
                if (phasePlotTopScale > phasePlotTopLimit)
                {
                    phasePlotTopScale = phasePlotTopLimit;
                }
                phasePlotBottomScale = phasePlotBottomScale - tempZoomOut / 2;
                if (phasePlotBottomScale < phasePlotBottomLimit)
                {
                    phasePlotBottomScale = phasePlotBottomLimit;
                }

                // The range is taken from the clamped edges, so it stays consistent when a limit
                // cut the expansion short.
                phaseRange = phasePlotTopScale - phasePlotBottomScale;

                phaseMarker = false;
                getSetUp();
                if (graphIscomplete == true)
                {
                    refreshTheGainAndPhasePlotForSParameters();
                }
            }
        }
        // ************************************************************************************************************
        private void removeImpedance_Click(object sender, RoutedEventArgs e)
        {

            // Only rebuilds the setup; no flag is changed and no redraw is made.
            getSetUp();
        }
        // ************************************************************************************************************
        private void setTheOutputOfTheGeneratorTo0()
        {
            double offsetTEMP = 0.0;
            double setAmp = 0.0;

            // Sets the generator to 1 MHz, uploads an all-zero waveform, then sets a tuning word
            // of 0, so neither the DDS nor the waveform memory keeps producing the old signal.
            sendfreq(1000000);

            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                stimulatingSignal[i] = 0;
            }
            updateArbpoints();

            sendfreq(0);

            // Both first-time flags are set before the amplitude ramp and again after it, so the
            // next real amplitude and offset setting starts with them set whatever the ramp calls
            // left.
            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;

            if (peakToPeakAmplitude > 0)
            {
                // Ramps down in ten equal steps rather than jumping; with 2000 mV this sends 1800,
                // 1600 and so on down to 0, all with zero offset.
                for (int i = 1; i < 11; i++)
                {
                    setAmp = peakToPeakAmplitude - 0.1 * i * peakToPeakAmplitude;
                    getAmplitudeAndOffsetOfTheSignal(setAmp, offsetTEMP);
                }
            }
            else
            {
                // With no positive amplitude stored, a single zero-amplitude, zero-offset setting
                // is sent.
                getAmplitudeAndOffsetOfTheSignal(setAmp, offsetTEMP);
            }


            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;
        }

    }
}
