using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.Threading;
using System.Windows.Input;
using Sanford.Multimedia.Timers;// assumes that you have downloaded the microtimer package from codeproject at: http://www.codeproject.com/Articles/98346/Microsecond-and-Millisecond-NET-Timer

// Timer: http://www.codeproject.com/Articles/98346/Microsecond-and-Millisecond-NET-Timer

namespace BrivoMex
{
    /// <summary>
    /// automates the measuring of a plant bode.
    /// </summary>
    public partial class bodeAnalyzer : Window
    {
        #region gain and phasePlotting
        /// <summary>
        /// This function provides the mechanism to zoom out on the phase plot. It makes the phase shown to be defaultPhaseRange, if it is of a smaller size currently
        /// </summary>
        private void zoomOutPhase()
        {
            // Acts only while the shown range is below defaultPhaseRange; each call widens it by
            // half, e.g. 90 to 135, until the limits clamp it.
            if (phaseRange < defaultPhaseRange)
            {
                double zoomRange = phaseRange / 2.0;//default scaling of phase plot by 2
                // When either edge sits at its limit, the zoom amount doubles so the free edge
                // alone supplies the growth. Top 180, bottom 90 (range 90) gives bottom 45 and
                // range 135, the same as an unclamped zoom from 45/-45.
                if ((phasePlotTopScale == phasePlotTopLimit) || (phasePlotBottomScale == phasePlotBottomLimit))
                {
                    zoomRange = phaseRange;//meaning that we scale by a factor of two
                }
                phasePlotTopScale += zoomRange / 2.0;//acceptable scaling;
                if (phasePlotTopScale > phasePlotTopLimit)
                {
                    phasePlotTopScale = phasePlotTopLimit;
                }

                phasePlotBottomScale -= zoomRange / 2.0;//acceptable scaling
                if (phasePlotBottomScale < phasePlotBottomLimit)
                {
                    phasePlotBottomScale = phasePlotBottomLimit;
                }
                phaseRange = phasePlotTopScale - phasePlotBottomScale;
                ch2MeausrePhase = false;
                getSetUp();//this adjusts the scales for the phase plot based on some trials and errors
                refreshTheGainOrImpedanceAndPhasePlot();
            }
        }
        #endregion

        private void buttonDoGain_Click(object sender, RoutedEventArgs e)
        {
            ImpedanceIsBeingMeasured = false;//set this to false as we are measuring the gain now
            ch1MeausreGain = false;
            getSetUp();
        }
        private void buttonDoImpedance_Click(object sender, RoutedEventArgs e)
        {
            ImpedanceIsBeingMeasured = true;
            ch1MeausreGain = false;
            getSetUp();
        }
        private void buttonDoRes_Click(object sender, RoutedEventArgs e)
        {
            // Exactly one of the three component flags is left true.
            bodeAnalyzer.resistance = true;
            bodeAnalyzer.capacitance = false;
            bodeAnalyzer.inductance = false;
            ch1MeausreGain = false;
            getSetUp();
        }
        private void buttonDoCap_Click(object sender, RoutedEventArgs e)
        {
            bodeAnalyzer.resistance = false;
            bodeAnalyzer.capacitance = true;
            bodeAnalyzer.inductance = false;
            ch1MeausreGain = false;

            getSetUp();
        }

        private void buttonDoInductance_Click(object sender, RoutedEventArgs e)
        {
            bodeAnalyzer.resistance = false;
            bodeAnalyzer.capacitance = false;
            bodeAnalyzer.inductance = true;
            ch1MeausreGain = false;
            getSetUp();
        }
        private void removeImpedance_Click(object sender, RoutedEventArgs e)
        {
            getSetUp();
        }
        private void button50OhmImpedance_Click(object sender, RoutedEventArgs e)
        {
            //first get the amplitude and offset of the signal being sent
            getAmplitude();
            getOffset();
            //toggle the impedance setting
            inputImpedanceIs50 = !inputImpedanceIs50;
            if (inputImpedanceIs50)
            {
                // Switching to 50 ohms halves both the amplitude and the offset.
                peakToPeakAmplitude /= 2.0;
                offset /= 2.0;
            }
            else
            {
                peakToPeakAmplitude = 2.0 * peakToPeakAmplitude;
                offset = 2.0 * offset;
            }
            // The internal values are in thousandths of the text-box units, so 2000 is shown as 2.
            TextBoxSweepAmplitude.Text = Convert.ToString(peakToPeakAmplitude / 1000.0);
            TextBoxSweepOffset.Text = Convert.ToString(offset / 1000.0);
            if (inputImpedanceIs50)
            {
                button50OhmImpedance.Background = (Brush)(paint.getOnBrush());
            }
            else
            {
                button50OhmImpedance.Background = (Brush)(paint.getOffBrush());
            }
        }
        #region probeSettings
        private void buttonCh1Probe_Click(object sender, RoutedEventArgs e)
        {
            //pop a menu when the user clicks on the CH1 probe option and ask to define the voltage scale accordingly.
            mainGrid.Children.Remove(probeOptions);//remove if it is already there
            mainGrid.Children.Add(probeOptions);
            probeOptions.Visibility = Visibility.Visible;
            probeOptions.Margin = new Thickness(345, 26, 0, 0);
            // Records which channel the shared popup applies to; every probe button below writes
            // to that channel only.
            ch1ProbeIsSelected = true;
        }
        private void buttonCh2Probe_Click(object sender, RoutedEventArgs e)
        {
            //pop a menu when the user clicks on the CH2 probe option and ask to define the voltage scale accordingly.
            mainGrid.Children.Remove(probeOptions);//remove if it is already there
            mainGrid.Children.Add(probeOptions);
            probeOptions.Visibility = Visibility.Visible;
            probeOptions.Margin = new Thickness(425, 26, 0, 0);
            ch1ProbeIsSelected = false;
        }

        /// <summary>
        /// Every probe option sets the scaling for the channel chosen last and then rebuilds the
        /// setup with getSetUp.
        /// </summary>
        private void pp01_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 0.01;
            }
            else
            {
                ch2ProbeSetting = 0.01;
            }
            getSetUp();
        }
        private void pp02_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 0.02;
            }
            else
            {
                ch2ProbeSetting = 0.02;
            }
            getSetUp();
        }
        private void pp05_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 0.05;
            }
            else
            {
                ch2ProbeSetting = 0.05;
            }
            getSetUp();
        }
        private void pp1_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 0.1;
            }
            else
            {
                ch2ProbeSetting = 0.1;
            }
            getSetUp();
        }
        private void pp2_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 0.2;
            }
            else
            {
                ch2ProbeSetting = 0.2;
            }
            getSetUp();
        }
        private void pp5_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 0.5;
            }
            else
            {
                ch2ProbeSetting = 0.5;
            }
            getSetUp();
        }
        private void p1_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 1.0;
            }
            else
            {
                ch2ProbeSetting = 1.0;
            }
            getSetUp();
        }
        private void p2_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 2.0;
            }
            else
            {
                ch2ProbeSetting = 2.0;
            }
            getSetUp();
        }
        private void p5_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 5.0;
            }
            else
            {
                ch2ProbeSetting = 5.0;
            }
            getSetUp();
        }
        private void p10_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 10.0;
            }
            else
            {
                ch2ProbeSetting = 10.0;
            }
            getSetUp();
        }
        private void p20_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 20.0;
            }
            else
            {
                ch2ProbeSetting = 20.0;
            }
            getSetUp();
        }
        private void p50_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 50.0;
            }
            else
            {
                ch2ProbeSetting = 50.0;
            }
            getSetUp();
        }
        private void p100_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 100.0;
            }
            else
            {
                ch2ProbeSetting = 100.0;
            }
            getSetUp();
        }
        private void p200_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 200.0;
            }
            else
            {
                ch2ProbeSetting = 200.0;
            }
            getSetUp();
        }
        private void p500_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 500.0;
            }
            else
            {
                ch2ProbeSetting = 500.0;
            }
            getSetUp();
        }
        private void p1000_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 1000.0;
            }
            else
            {
                ch2ProbeSetting = 1000.0;
            }
            getSetUp();
        }
        private void probeOption_MouseLeave(object sender, MouseEventArgs e)
        {
            mainGrid.Children.Remove(probeOptions);
        }
        #endregion
        //setting up the instrument
        private void butttomNotifyErrors_Click(object sender, RoutedEventArgs e)
        {
            notifyFaults = !notifyFaults;
            getSetUp();
        }
        private void buttonDefineAmplitude_Click(object sender, RoutedEventArgs e)
        {
            defineAmplitude = !defineAmplitude;
            if (defineAmplitude)
            {
                if (signalWindowIsAdded)
                {
                    // The amplitude and signal windows are never open together; opening one closes
                    // the other and clears its flag.
                    defineSignalWindow.Close();
                    signalWindowIsAdded = false;
                    defineSignal = false;
                }
                if (!amplitudeWindowIsAdded)
                {
                    defineAmplitudeWindow = new bodeAmplitudeDefinition();
                    defineAmplitudeWindow.Show();
                    amplitudeWindowIsAdded = true;
                }
            }
            else
            {
                if (amplitudeWindowIsAdded)
                {
                    defineAmplitudeWindow.Close();
                    amplitudeWindowIsAdded = false;
                }
            }
            getSetUp();
        }
        private void buttonDefineSignal_Click(object sender, RoutedEventArgs e)
        {
            // Defining a signal is allowed only after a sweep has completed.
            if (graphIscomplete)
            {
                defineSignal = !defineSignal;
                if (defineSignal)
                {
                    if (amplitudeWindowIsAdded)
                    {
                        defineAmplitudeWindow.Close();
                        amplitudeWindowIsAdded = false;
                        defineAmplitude = false;
                    }
                    if (!signalWindowIsAdded)
                    {
                        defineSignalWindow = new bodeAmplitudeDefinition();
                        defineSignalWindow.Show();
                        signalWindowIsAdded = true;
                    }
                }
                else
                {
                    if (signalWindowIsAdded)
                    {
                        defineSignalWindow.Close();
                        signalWindowIsAdded = false;
                    }
                }
                // skipTextBoxes is set before getSetUp so that this setup pass runs with it on.
                skipTextBoxes = true;
                getSetUp();
            }
        }
        private void setDefaultAmplitude()
        {
            // Index 0 is fixed at 1 with amplitude 2.0. Indices 1..999 are evenly spaced up to
            // maxFrequency, so maxFrequency 999e3 gives 1 kHz steps. Both arrays need at least
            // 1000 entries.
            breakFrequency[0] = 1;
            breakAmplitude[0] = 2.0;
            for (int i = 1; i < 1000; i++)//divide the entire range into 999 divisions
            {                    
                breakFrequency[i] = i * (maxFrequency / 999.0);
                breakAmplitude[i] = defaultAmplitude;
            }
        }
        #region ArbGenMethods
        /// <summary>
        /// into the usb it writes 0 as the output signal
        /// </summary>
        private void setTheOutputOfTheGeneratorTo0()
        {
            double amp = 0;
            double dc = 0;
            if (Menu.TDR)
            {
                //this has to be done regardless 
                arbGen = true; //this value is saved through the session
                USBDevice.getSecondWordByteMSB(7, !arbGen);
                USBDevice.getSecondWordByteMSB(6, !arbGen);
                USBDevice.getSecondWordByteMSB(5, !arbGen);
                USBDevice.getSecondWordByteMSB(4, !arbGen);
                USBDevice.setScope();
                USBDevice.setDCGains();
                amp = 3600.0;
            }
            sendfreq(1e6);
            // Clears the whole arb buffer, so updateArbpoints loads a flat zero waveform.
            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                stimulatingSignal[i] = 0;
            }
            updateArbpoints();
            sendfreq(0.0);
            // Forces the next amplitude and offset words to be written even if their codes equal
            // the previous ones.
            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;
            // Steps the amplitude down in tenths of the current value, e.g. 1000 gives 900, 800,
            // ... 0, so the output reaches 0 in ten writes instead of one jump. In this branch any
            // TDR amp of 3600 is replaced.
            if (peakToPeakAmplitude > 0)
            {
                for (int i = 1; i < 11; i++)
                {
                    amp = peakToPeakAmplitude - 0.1 * i * peakToPeakAmplitude;
                    getAmplitudeAndOffsetOfTheSignal(amp, dc);
                }
            }
            else
            {
                getAmplitudeAndOffsetOfTheSignal(amp, dc);
            }
            // Set again so the first real setting after this is always sent to the device.
            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;
        }
        #endregion
        #region amp dc routine
        //########## - this general routine is common for arb gen and DDS/sin gen. Just make sure that you utilize the 
        //master ref values as well as the amplitude and offset correction factors appropriately
        /// <summary>
        /// seting the amplitude and offset of the signal being generated to be amp and DC
        /// </summary>
        /// <param name="amp"></param>
        /// <param name="dc"></param>
        private void getAmplitudeAndOffsetOfTheSignal(double amp, double dc)
        {
            int resoultion = 7000;
            double refVal = ArbitraryGenerator.masterRefrence; //first set it to this. Calibrate it later for the Function gen and/or arb gen
            double offset = 0;
            double ampl = 0;
            // With 50-ohm termination the requested amplitude and offset are doubled before
            // coding. This matches the halving of the shown values when the 50-ohm button is
            // turned on.
            if (inputImpedanceIs50)
            {
                offset = 2.0 * dc;
                ampl = 2.0 * amp;
            }
            else
            {
                //make sure that the switch is set to 1 M otherwise there will be an anomaly. Also the matching network does not have to be removed anymore
                offset = dc;
                ampl = amp;
            }
            double calDcOffset = 0;
            double calAmpl = 0;
            if (arbGen)
            {
                refVal = ArbitraryGenerator.arbDacRefValue;
                calAmpl = ampl * ArbitraryGenerator.arbAmplitudeCorrectionFactor * ArbitraryGenerator.getAmplitudeCorrectionFactor();
                // Arb amplitudes above 2000, i.e. 0.4 of 5000, clear gainRegister, and smaller
                // ones set it. The DDS path always clears it.
                if (calAmpl > 0.4 * 5000) // set gain to be higher than 0.4 of the maximum value.
                {
                    gainRegister = false;// this indicates that the gain need to be lowered for this amplitude
                }
                else
                {
                    gainRegister = true;
                }
            }
            else
            {

                gainRegister = false;
                refVal = ArbitraryGenerator.DDSRefValue;
                calAmpl = ampl * ArbitraryGenerator.DDSAmplitudeCorrectionFactor * ArbitraryGenerator.getAmplitudeCorrectionFactorForDDS();//correction ratio to take into account the mismatches from the ideal circuit and the actual circuit which is fed to the arb gen or teh signal gen
                
                // Rescales the DDS amplitude into resolution units (7000 =
                // DDSPeakToPeakAmplitudeMaxLimit), so the amplitude formula below is the same for
                // both generators.
                calAmpl = calAmpl * resoultion / ArbitraryGenerator.DDSPeakToPeakAmplitudeMaxLimit;
            }
           
            // The gain registers are written only when the state flips or on the very first call.
            // Registers 3 and 6 always receive opposite states.
            if ((previousGainRegister != gainRegister) || gainRegisterFirstSetting)
            {
                //set reg 0x03 on AD8362 high. Chip auto selects so just the one reg 0x03 is needed
                USBDevice.getDCGainregister(3, gainRegister);
                USBDevice.getDCGainregister(6, !gainRegister);
                USBDevice.setDCGains();
                
                previousGainRegister = gainRegister;
                gainRegisterFirstSetting = false;
                
            }
            
            if(arbGen)
            {             
                // In arb mode the offset is lowered by half the amplitude, so offset 0 with ampl
                // 1000 gives -500.
                calDcOffset = calDcOffset = offset - 0.5 * ampl;
            }
            else
            {
                calDcOffset = offset;
            }
            
            #region amplitude setting
             //now set the amplitude via. val. Use same routine whether it is arbgen or the Function gen
            double val = (1 - calAmpl / resoultion);
            double target = val * refVal;
            target = val * refVal;
            int range = 4096;//12 bit range for the DAC            
            // The target is scaled against masterRefrence into the 12-bit range, so the result is
            // kept within 0..4095 below.
            int amplQ = (int)(target / ArbitraryGenerator.masterRefrence * range);
            if (amplQ > (range - 1)) { amplQ = range - 1; }
            if (amplQ < 0) { amplQ = 0; }
            //now adjust
            if ((amplQ != previousAmplitudeq) || settingTheAndAmplitudeForTheFirstTime)
            {
                // The bank-select bits and the 12-bit code share one word: amplQ 2048 gives
                // 0xA800, sent as high byte 0xA8 in dataOut[0] and low byte 0x00 in dataOut[3].
                int value0 = 0xA000 + amplQ;//set to write to bank a
                USBDevice.dataOut[1] = 0x04;
                USBDevice.dataOut[0] = (byte)(value0 / 256);
                USBDevice.dataOut[3] = (byte)(value0 % 256);
                USBDevice.send();
                previousAmplitudeq = amplQ;
                settingTheAndAmplitudeForTheFirstTime = false;
            }
            #endregion
            #region offset setting
            // The offset code is the negated offset over calDacRange, moved by
            // arbGenCalOffsetvalue, then kept within 0..4095 like the amplitude.
            amplQ = (int)(-(calDcOffset * range / ArbitraryGenerator.calDacRange));
            amplQ = (int)(amplQ + ArbitraryGenerator.arbGenCalOffsetvalue);
            if (amplQ > (range - 1)) { amplQ = range - 1; }
            if (amplQ < 0) { amplQ = 0; }
            //now adjust
            if ((amplQ != previousOffsetq) || settingTheOffsetForTheFirstTime)
            {

                // Same layout as the amplitude word but with 0xE000, so amplQ 2048 gives 0xE800.
                int value0 = 0xE000 + amplQ;// set this to write to dac b
                USBDevice.dataOut[1] = 0x04;
                USBDevice.dataOut[0] = (byte)(value0 / 256);
                USBDevice.dataOut[3] = (byte)(value0 % 256);
                USBDevice.send();
                previousOffsetq = amplQ;
                settingTheOffsetForTheFirstTime = false;
            }
            #endregion
        }

        /// <summary>
        /// sets the sample rate of the sineout module
        /// </summary>
        /// <param name="freq"></param>
        private void sendSampleRate(double freq)
        {
            USBDevice.dataOut[1] = 2;
            USBDevice.dataOut[0] = 4;
            // The rate is sent as a 32-bit fraction of 480 MHz: val = 2^32 * freq / 480e6, so 1
            // MHz gives about 8947848. freq must stay below 240 MHz or the word no longer fits in
            // an int.
            double val = (Math.Pow(2, 32) * freq) / 480000000.0;
            int intOut = (int)val;
            USBDevice.putTuningWord(intOut);
            USBDevice.send();
        }
        #endregion
        #region timing and data collection
        /// <summary>
        ///  main software timing logic. Most of the data collection and setting happen within here
        /// The benefits of this approach is that it provides us with a really fast GUI as well as 
        /// fast data collection. Additionally accurate timing can be done with the microtimer package
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="timerEventArgs"></param>
        private void OnTimedEvent(object sender, MicroTimerEventArgs timerEventArgs)
        {
            
            
                
                // Settling time grows with dwellTime: dwellTime 0.01 gives 3000, and with
                // microTimerInterval 10 the wait ends on the 301st tick.
                double timeToSetALineInTheGraphMillisec = 300 * dwellTime * 1000;
                lowFrequencyCounter++;
                if (waitFortheSignalToSettle)
                {
                    //make sure that the timers are running long enough. Else the last value that is used for the plotting might not be the steady state value
                    //This variable is calculated from the dwell time. 
                    timerCounter++;
                    if (timerCounter * microTimerInterval > timeToSetALineInTheGraphMillisec)//make sure that the value this point is captured after the signal has settled
                    {
                        waitFortheSignalToSettle = false;
                        timerCounter = 0;// reset to 0 for next loop
                    }
                }
                if (!graphIscomplete && !stopPlotting)
                {
                    // A sample is taken only when none of these conditions hold;
                    // dataHasBeenCollected blocks further samples until it is cleared elsewhere.
                    if (!(SignalGenerator.hardwareBasedTiming || SignalGenerator.calibrationIsBeingDone || USBDevice.justSent || dataHasBeenCollected || waitFortheSignalToSettle))
                    {
                        collectDataForsoftwareBasedTiming();// this call the next get data region, which does the same thing for the software based timing.
                    }
                }
                else
                {
                    // With the graph complete or plotting stopped, the sample index restarts from
                    // 0 for the next run.
                    dataPoint = 0;//reset the counter to 0
                    lowFrequencyCounter = 0;
                }
           
            
        }
        /// <summary>
        /// hardware based timing data collection code. May be used only for very high speed data collection
        /// </summary>
        private static void getHardwareBasedTiminData()
        {
            USBDevice.receive();
            // Same interleaving as the software path. dataIn must hold at least 2 * memorySize
            // bytes.
            for (int i = 0; i < SignalGenerator.memorySize; i++)
            {
                int jkl = 2 * i;
                SignalGenerator.data1[i] = USBDevice.dataIn[jkl + 1];
                SignalGenerator.data2[i] = USBDevice.dataIn[jkl];
            }
        }
        /// <summary>
        /// software based timing data colleciton for generating the plan. Running in the Microtimer object
        /// </summary>
        private void collectDataForsoftwareBasedTiming()
        {
            if (!calibrationWindow.setUpIsForDemo)
            {

                //now getting data
                if (!USBDevice.receive())
                {
                    USBDevice.setScope();//if the usb transfer process frezes, then this call resets the usb connection. This prevents the program from hanging
                    return; //returns as there is nothing to plot
                }
                //average the signal between the first and the second sample...
                double sum1 = 0;
                double sum2 = 0;



                // dataIn is interleaved: odd bytes are channel 1 and even bytes are channel 2,
                // each averaged over halfNumData samples before bias is removed.
                for (int i = 0; i < SignalGenerator.halfNumData; i++)
                {
                    int jkl = 2 * i;
                    sum1 += Oscilloscope.ch1GainFactor * USBDevice.dataIn[jkl + 1];
                    sum2 += Oscilloscope.ch2GainFactor * USBDevice.dataIn[jkl];
                }
                signal1[dataPoint] = sum1 / SignalGenerator.halfNumData - SignalGenerator.bias;
                signal2[dataPoint] = sum2 / SignalGenerator.halfNumData - SignalGenerator.bias;
                //check these values for min and max...
                if (signal1[dataPoint] > maxampCh1)
                {
                    maxampCh1 = signal1[dataPoint];
                }
                if (signal1[dataPoint] < minampCh1)
                {
                    minampCh1 = signal1[dataPoint];
                }
                if (signal2[dataPoint] > maxampCh2)
                {
                    maxampCh2 = signal2[dataPoint];
                }
                if (signal2[dataPoint] < minampCh2)
                {
                    minampCh2 = signal2[dataPoint];
                }



                dataPoint++;//move on to the next fft point
                // After lowFreqFFtLength samples, the index wraps to 0 and the block is marked
                // complete.
                if (dataPoint == lowFreqFFtLength)
                {
                    dataPoint = 0;//this resets preparing to colect data in the next reuired data range
                    dataHasBeenCollected = true;
                    lowFrequencyCounter = 0;
                }
            }
            else
            {
                // Demo mode sums raw bytes with no channel gain factor, so the averages are
                // integer quotients before bias is removed.
                int sum1 = 0;
                int sum2 = 0;
                //for DEMO mode when there is no hardware comm
                for (int i = 0; i < SignalGenerator.halfNumData; i++)
                {
                    int jkl = 2 * i;
                    sum1 += USBDevice.dataIn[jkl + 1];
                    sum2 += USBDevice.dataIn[jkl];
                }
                signal1[dataPoint] = sum1 / SignalGenerator.halfNumData - SignalGenerator.bias;
                signal2[dataPoint] = sum2 / SignalGenerator.halfNumData - SignalGenerator.bias;
                //check these values for min and max...
                if (signal1[dataPoint] > maxampCh1)
                {
                    maxampCh1 = signal1[dataPoint];
                }
                if (signal1[dataPoint] < minampCh1)
                {
                    minampCh1 = signal1[dataPoint];
                }
                if (signal2[dataPoint] > maxampCh2)
                {
                    maxampCh2 = signal2[dataPoint];
                }
                if (signal2[dataPoint] < minampCh2)
                {
                    minampCh2 = signal2[dataPoint];
                }



                dataPoint++;//move on to the next fft point
                if (dataPoint == lowFreqFFtLength)
                {
                    dataPoint = 0;//this resets preparing to colect data in the next reuired data range
                    dataHasBeenCollected = true;
                    lowFrequencyCounter = 0;
                }
            }
        }

        #endregion
        #region gain control menu

        /// <summary>
        /// //setting the gain for the oscilloscope before we can get started with the measurements
        /// </summary>        
        private void adjustRangepriorToStart()
        {
            //based on the amplitude and maximum amplification that is available determine the gain that is required.
            int factor = 1;
            if (inputImpedanceIs50)
            {
                factor = 2;
            }
            // Expected swing at the scope input: 2000 p-p with a 1x probe gives 2000, and with
            // 50-ohm termination gives 1000.
            double vol1 = peakToPeakAmplitude / (factor * ch1ProbeSetting);
            double vol2 = peakToPeakAmplitude / (factor * ch2ProbeSetting);
            Oscilloscope.ch1VDivIndex = voltVals.Length - 1;//to default the voltage settings accordingly
            Oscilloscope.ch2VDivIndex = voltVals.Length - 1;
            // The thresholds are checked from largest to smallest, so the last one that holds
            // wins: 2000 gives Length-3, 1000 gives Length-4. voltVals needs at least six entries.
            if (vol1 < 7800)
            {
                Oscilloscope.ch1VDivIndex = voltVals.Length - 2;
            }
            if (vol1 < 3900)
            {
                Oscilloscope.ch1VDivIndex = voltVals.Length - 3;
            }
            if (vol1 < 1500)
            {
                Oscilloscope.ch1VDivIndex = voltVals.Length - 4;
            }
            if (vol1 < 750)
            {
                Oscilloscope.ch1VDivIndex = voltVals.Length - 5;
            }
            if (vol1 < 375)
            {
                Oscilloscope.ch1VDivIndex = voltVals.Length - 6;
            }


            if (vol2 < 7800)
            {
                Oscilloscope.ch2VDivIndex = voltVals.Length - 2;
            }
            if (vol2 < 3900)
            {
                Oscilloscope.ch2VDivIndex = voltVals.Length - 3;
            }
            if (vol2 < 1500)
            {
                Oscilloscope.ch2VDivIndex = voltVals.Length - 4;
            }
            if (vol2 < 750)
            {
                Oscilloscope.ch2VDivIndex = voltVals.Length - 5;
            }
            if (vol2 < 375)
            {
                Oscilloscope.ch2VDivIndex = voltVals.Length - 6;
            }
            // Calibration runs only when either channel's index changed; the previous indices are
            // stored afterwards for the next comparison.
            if ((Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex) || (Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex))
            {
                //then calibration is required, else skip. Calibration takes a long time, so do it only whenever it is absolutely necessary
                Oscilloscope.getCh1USBdataForTheGainSettings();
                Oscilloscope.getCh2USBdataForTheGainSettings();
                Oscilloscope.changeGainsAndCalibrate();

            }
            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
        }
        #endregion
        #region others
        //calculating the sampling rate required to provide accuracy
        /// <summary>
        /// calculates the required rate for sampling for the low frequency loop
        /// </summary>
        /// <param name="input_freq"></param>
        /// <param name="fft_points"></param>
        /// <returns></returns>
        double get_sampling_rate(double input_freq, Int32 fft_points)
        {
            int r_fft_60; //the minimum fft points required to get the low frequency output signal
            Int32 sr_try2;
            double sampling_rate;
            double sr_allowed1;
            double sr_allowed2;
            // Candidate divisors start at fftLength/13 + fft_points/2. The rate is 2 * f *
            // fft_points / r and must fall strictly between 10 MHz and 40 MHz.
            r_fft_60 = (fftLength / 13) + (fft_points / 2);
            sr_try2 = -2 * (fftLength / 13);
            if (2500000 > input_freq)
            {
                while (r_fft_60 != 0)
                {
                    sampling_rate = (2.0 * input_freq * fft_points) / r_fft_60;
                    if ((sampling_rate > 10000000) && (sampling_rate < 40000000))
                    {
                        return sampling_rate;
                    }
                    else
                    {
                        // The steps grow in size and alternate in sign, so candidates fan out on
                        // both sides of fft_points/2. If r lands on exactly 0, 10 MHz is returned.
                        r_fft_60 = r_fft_60 + sr_try2;
                        if (sr_try2 > 0)
                        {
                            sr_try2 = sr_try2 + 1;
                        }
                        else
                        {
                            sr_try2 = sr_try2 - 1;
                        }
                        sr_try2 = sr_try2 * -1;
                    }
                }
                if (r_fft_60 == 0)
                {
                    return 10000000;
                }
            }
            // For 2.5 MHz and above, rates 2f / (p + 0.5 ± (fftLength/13)/fft_points) are tried
            // for rising p, with the + form first. The method returns 0 once both fall below 10
            // MHz.
            int p = (int)(input_freq / 20000000);
            for (; ; p++)
            {
                sr_allowed1 = (2 * input_freq) / ((double)(p + 0.5) + ((double)(fftLength / 13) / (double)fft_points));
                sr_allowed2 = (2 * input_freq) / ((double)(p + 0.5) - ((double)(fftLength / 13) / (double)fft_points));
                if ((sr_allowed1 > 10000000) && ((sr_allowed1 < 40000000)))
                {

                    return sr_allowed1;

                }
                else
                {
                    if ((sr_allowed2 > 10000000) && (sr_allowed2 < 40000000))
                    {
                        return sr_allowed2;
                    }
                    else
                    {
                        if ((sr_allowed1 < 10000000) && (sr_allowed2 < 10000000)) break;
                    }
                }

            }
            return 0;
        }

        /// <summary>
        /// calculates the required rate for sampling for high frequency data collection. i.e., > 2.5 MHz
        /// </summary>
        /// <param name="input_freq"></param>
        /// <param name="fft_points"></param>
        /// <returns></returns>
        double get_sampling_rate1(double input_freq, Int32 fft_points)
        {

            Int32 r_fft_60, sr_try2;
            double sampling_rate;
            if (2500000 > input_freq)
            {
                // For f = 1 MHz and 64 points, r runs 32, 33, 31, 32, 30, ... because the steps
                // alternate +1 and -2. The first rate in range is at r = 12, which gives about
                // 10.67 MHz.
                r_fft_60 = (fft_points / 2);
                sr_try2 = 1;
                while (r_fft_60 != 0)
                {
                    sampling_rate = (2.0 * input_freq * fft_points) / r_fft_60;
                    if ((sampling_rate > 10000000) && (sampling_rate < 40000000))
                    {
                        return sampling_rate;
                    }
                    else
                    {
                        r_fft_60 = r_fft_60 + sr_try2;
                        sr_try2 = sr_try2 + 1;
                        sr_try2 = sr_try2 * -1;
                    }
                }
                if (r_fft_60 == 0)
                {
                    return 10000000;
                }
            }
            // For f = 30 MHz, p starts at 1: 60/1.5 = 40 MHz is not below 40, so p = 2 gives 24
            // MHz. Exactly 2.5 MHz yields 0, because 10 MHz is not above the lower bound.
            int p = (int)(input_freq / 20000000);
            for (; ; p++)
            {
                sampling_rate = (2 * input_freq) / ((double)(p + 0.5));
                if ((sampling_rate > 10000000) && (sampling_rate < 40000000))
                {
                    return sampling_rate;
                }
                else
                {
                    if (sampling_rate < 10000000) break;
                }

            }
            return 0;
        }


        private void zeroHistoryPixels()
        {
            for (int i = 0; i < historyPixels.Length; i++)
            {
                historyPixels[i] = 0;
            }
        }

        #endregion

         #region log normalized fit to size response buttons 

        private void normalizedLogPlot_Click(object sender, RoutedEventArgs e)
        {
            // With fitToSizePlot false, the inner check always takes the decade-rounding branch.
            fitToSizePlot = false;
            getSetUp();
            if (linearSweep)
            {
                plotStartFrequency = startingFrequency;
            }
            else
            {
                if (fitToSizePlot)
                {
                    plotStartFrequency = startingFrequency;
                }
                else
                {
                    double scalingVal = startingFrequency;
                    int count = 0;
                    int count1 = 0;
                    // Rounds startingFrequency down to its decade: 0.035 gives 0.01, 350 gives
                    // 100, 3 gives 1. startingFrequency must be above zero for this loop to end.
                    while (scalingVal < 1)
                    {
                        scalingVal = 10.0 * scalingVal;
                        count++;
                    }
                    while (scalingVal >= 10)
                    {
                        scalingVal = scalingVal / 10.0;
                        count1++;
                    }

                    if (count > 0)
                    {
                        plotStartFrequency = Math.Pow(10.0, -1 * count);
                    }
                    else
                    {
                        plotStartFrequency = Math.Pow(10.0, count1);
                    }

                }
            }
            // The plot is redrawn before the grid lines and labels are rebuilt, after getSetUp has
            // applied the new flag.
            refreshTheGainOrImpedanceAndPhasePlot();
            getGridLines();
            getTheLabels();

        }

        private void fitToSizeLogPlot_Click(object sender, RoutedEventArgs e)
        {
            // With fitToSizePlot true, the plot always starts at startingFrequency whether the
            // sweep is linear or log.
            fitToSizePlot = true;
            getSetUp();
            if (linearSweep)
            {
                plotStartFrequency = startingFrequency;
            }
            else
            {
                if (fitToSizePlot)
                {
                    plotStartFrequency = startingFrequency;
                }
                else
                {
                    double scalingVal = startingFrequency;
                    int count = 0;
                    int count1 = 0;
                    while (scalingVal < 1)
                    {
                        scalingVal = 10.0 * scalingVal;
                        count++;
                    }
                    while (scalingVal >= 10)
                    {
                        scalingVal = scalingVal / 10.0;
                        count1++;
                    }

                    if (count > 0)
                    {
                        plotStartFrequency = Math.Pow(10.0, -1 * count);
                    }
                    else
                    {
                        plotStartFrequency = Math.Pow(10.0, count1);
                    }

                }
            }
            refreshTheGainOrImpedanceAndPhasePlot();
            getGridLines();
            getTheLabels();
        }

        #endregion        

    }
}
