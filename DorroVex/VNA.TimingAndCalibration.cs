/*
 * Drives a network analyser window. It sets the generator's amplitude, offset and sampling clock
 * over USBDevice, collects scope samples, and keeps a 50 ohm load calibration table.
 * getAmplitudeAndOffsetOfTheSignal and sendSampleRate turn requested settings into USB commands.
 * Amplitude, offset and gain writes are sent only when their value changes. OnTimedEvent runs on
 * each micro-timer tick and, under software timing, calls collectDataForsoftwareBasedTiming to
 * average one block per point into signal1/signal2 until lowFreqFFtLength points are filled.
 * Button handlers pick one S-parameter, toggle traces and switch between Smith and rectangular
 * views, and updateScree redraws. Calibration sweeps calValueFrequency, stores a
 * channel-2/channel-1 gain ratio and phase difference per point, and saves them to a text file
 * that loadCalValues reads back; getCalValuesForEachFrequecy interpolates between stored points
 * for any frequency.
 */
using Microsoft.Win32;
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CyUSB;

namespace DorroVex
{
    public partial class VNA : Window
    {
        /// <summary>
        /// Turns amp and dc into two 12-bit DAC codes, one for the amplitude attenuator and one for
        /// the offset, and sends each over USB. Before that it sets the DC gain register. The
        /// previous... fields and the first-time flags persist between calls so unchanged values
        /// cause no USB traffic.
        /// </summary>
        void getAmplitudeAndOffsetOfTheSignal(double amp, double dc)
        {
            // Full scale for DAC_amp_value: attenuationFactor is 1 - DAC_amp_value/7000, so a
            // value of 7000 gives factor 0 and a value of 0 gives factor 1.
            int maxlimitDDSvalue = 7000;
            double refValue = ArbitraryGenerator.masterRefrence;
            double dcInput = 0;
            double ampInput = 0;

            dcInput = dc;
            ampInput = amp;

            double y_Intercept = 0;
            double DAC_amp_value = 0;

            if (arbGen)
            {
                refValue = ArbitraryGenerator.arbDacRefValue;

                // For the arbitrary generator the corrected amplitude selects the gain register:
                // above 2000 it is false, at or below 2000 it is true.
                DAC_amp_value = ampInput * ArbitraryGenerator.arbAmplitudeCorrectionFactor * ArbitraryGenerator.getAmplitudeCorrectionFactor();
                if (DAC_amp_value > 2000)
                {
                    gainRegister = false;
                }
                else
                {
                    gainRegister = true;
                }
            }

            else
            {
                // The DDS path always uses gainRegister false and rescales the corrected amplitude
                // so that DDSPeakToPeakAmplitudeMaxLimit maps to 7000.
                gainRegister = false;

                refValue = ArbitraryGenerator.DDSRefValue;
                DAC_amp_value = ampInput * ArbitraryGenerator.DDSAmplitudeCorrectionFactor * ArbitraryGenerator.getAmplitudeCorrectionFactorForDDS();
                DAC_amp_value = DAC_amp_value * maxlimitDDSvalue / (ArbitraryGenerator.DDSPeakToPeakAmplitudeMaxLimit);
            }

            // The two relay bits 3 and 6 are always written in opposite states and then applied
            // together by setDCGains. gainRegisterFirstSetting forces this write on the first call
            // even if the state matches previousGainRegister.
            if (previousGainRegister != gainRegister || gainRegisterFirstSetting)
            {

                USBDevice.getDCGainregister(3, gainRegister);
                USBDevice.getDCGainregister(6, !gainRegister);
                USBDevice.setDCGains();
                previousGainRegister = gainRegister;
                gainRegisterFirstSetting = false;
            }

            // For the arbitrary generator the intercept is dc minus half the amplitude, the lowest
            // level of a waveform centred on dc; the DDS path uses dc as it is.
            if (arbGen)
            {
                y_Intercept = (dcInput - 0.5 * ampInput);
            }

            else
            {
                y_Intercept = dcInput;
            }

            // Worked example: DAC_amp_value 3500 gives factor 0.5, and if refValue equals
            // masterRefrence, arbamp becomes (int)(0.5*4096) = 2048. A larger amplitude gives a
            // smaller code, and a DAC_amp_value above 7000 makes the factor negative, so the clamp
            // below sets it to 0.
            double attenuationFactor = (1 - DAC_amp_value / maxlimitDDSvalue);
            double refAmpValue = attenuationFactor * refValue;
            refAmpValue = attenuationFactor * refValue;

            // Amplitude value
            int attenuatorDACRange = 4096;
            int arbamp = (int)((refAmpValue / ArbitraryGenerator.masterRefrence) * attenuatorDACRange);

            // The clamps keep the code inside 12 bits, 0 to 4095, so it cannot spill into the
            // 4-bit prefix added below.
            if (arbamp > 4095)
            {
                arbamp = 4095;
            }
            if (arbamp < 0)
            {
                arbamp = 0;
            }
            if (arbamp != previousAmplitudeq || settingTheAndAmplitudeForTheFirstTime)
            {
                int arbampInput = 4096 * 10 + arbamp; // this brings 10 in the first byte and then gives the 12 bit amplitude value.
                // dataOut[1] = 4 marks this write, the high byte goes in dataOut[0] and the low
                // byte in dataOut[3]. With arbamp 2048 the word is 43008, giving bytes 168 and 0.
                USBDevice.dataOut[1] = 4;
                USBDevice.dataOut[0] = (byte)(arbampInput / 256);
                USBDevice.dataOut[3] = (byte)(arbampInput % 256);
                USBDevice.send();
                previousAmplitudeq = arbamp;
                settingTheAndAmplitudeForTheFirstTime = false;
            }

            //Offset Value
            arbamp = (int)(-(y_Intercept * attenuatorDACRange / (ArbitraryGenerator.calDacRange)));
            // The line above scales the intercept by 4096/calDacRange and negates it, so a higher
            // offset gives a lower code; this line shifts the result by the stored calibration
            // offset before clamping.
            arbamp = (int)(arbamp + ArbitraryGenerator.arbGenCalOffsetvalue);

            if (arbamp > 4095)
            {
                arbamp = 4095;
            }
            if (arbamp < 0)
            {
                arbamp = 0;
            }
            if (arbamp != previousOffsetq || settingTheOffsetForTheFirstTime)
            {
                // The prefix 14 gives 57344, so the high byte is 224 plus arbamp/256. Both writes
                // share dataOut, so the amplitude command must be sent before this one overwrites
                // the buffer.
                int arbampInput = 4096 * 14 + arbamp;
                USBDevice.dataOut[1] = 4;
                USBDevice.dataOut[0] = (byte)(arbampInput / 256);
                USBDevice.dataOut[3] = (byte)(arbampInput % 256);
                USBDevice.send();
                previousOffsetq = arbamp;
                settingTheOffsetForTheFirstTime = false;
            }
        }

        /// <summary>
        /// Sends a sampling-clock tuning word equal to 2^32 * freq / 480E6. For example, freq 30E6
        /// gives 2^32/16 = 268435456. The word fits in an int only while freq is below 240E6.
        /// </summary>
        void sendSampleRate(double freq)
        {
            USBDevice.dataOut[1] = 2;
            USBDevice.dataOut[0] = 4;
            int sendSignal = (int)(Math.Pow(2, 32) * freq / 480E6);
            USBDevice.putTuningWord(sendSignal);
            USBDevice.send();
        }

        /// <summary>
        /// Runs on every micro-timer tick. lowFrequencyCounter counts ticks, and while
        /// waitFortheSignalToSettle is set, timerCounter measures the settling delay in units of
        /// microTimerInterval.
        /// </summary>
        private void OnTimedEvent(object sender, MicroTimerEventArgs timerEventArgs)
        {
            lowFrequencyCounter = lowFrequencyCounter + 1;

            if (waitFortheSignalToSettle == true)
            {
                timerCounter = timerCounter + 1;

                // Example: with microTimerInterval 100 and numberOfMictroSecondsToWait 1000, the
                // wait clears on the 11th tick, because 10*100 is not greater than 1000.
                if (timerCounter * microTimerInterval > numberOfMictroSecondsToWait)
                {
                    waitFortheSignalToSettle = false;
                    timerCounter = 0;
                }
            }

            if ((!graphIscomplete) && (!stopPlotting))
            {
                // A point is collected only under software timing, outside calibration, when no
                // USB send has just happened, while the current record is not yet full and after
                // settling. dataHasBeenCollected stays true until something else clears it, so
                // collection pauses after each full record.
                if ((!SignalGenerator.hardwareBasedTiming) && (!SignalGenerator.calibrationIsBeingDone) && (!USBDevice.justSent) && (dataHasBeenCollected == false) && (waitFortheSignalToSettle == false))
                {
                    collectDataForsoftwareBasedTiming();
                }
            }
            else
            {
                // Once the graph is complete or plotting stops, the record position and tick
                // counter return to zero, so the next run starts filling signal1/signal2 from
                // index 0.
                dataPoint = 0;
                lowFrequencyCounter = 0;

            }
        }


        /// <summary>
        /// dataIn holds interleaved sample pairs: even bytes go to data2 and odd bytes to data1.
        /// dataIn must therefore hold at least 2*memorySize entries.
        /// </summary>
        static void getHardwareBasedTimingData()
        {
            USBDevice.receive();

            for (int i = 0; i < SignalGenerator.memorySize; i++)
            {

                int j = 2 * i;
                SignalGenerator.data2[i] = USBDevice.dataIn[j];
                SignalGenerator.data1[i] = USBDevice.dataIn[j + 1];
            }
        }

        /// <summary>
        /// Adds one averaged point per call to signal1/signal2 at dataPoint and widens the running
        /// min/max of each channel. After lowFreqFFtLength points it wraps dataPoint to 0 and sets
        /// dataHasBeenCollected.
        /// </summary>
        void collectDataForsoftwareBasedTiming()
        {


            if (!(calibrationWindow.setUpIsForDemo))
            {

                // On a failed receive the scope is set up again and no point is stored, so
                // dataPoint stays put and the next tick retries.
                if (USBDevice.receive() == false)
                {
                    USBDevice.setScope();
                }
                else
                {
                    double ms1 = 0;
                    double ms2 = 0;

                    // Averages halfNumData pairs: odd bytes scaled by ch1GainFactor feed channel 1
                    // and even bytes scaled by ch2GainFactor feed channel 2, then bias is
                    // subtracted.
                    for (int i = 0; i < SignalGenerator.halfNumData; i++)
                    {
                        int j = 2 * i;
                        ms1 = ms1 + Oscilloscope.ch1GainFactor * USBDevice.dataIn[j + 1];
                        ms2 = ms2 + Oscilloscope.ch2GainFactor * USBDevice.dataIn[j];
                    }

                    signal1[dataPoint] = (ms1 / SignalGenerator.halfNumData) - SignalGenerator.bias;
                    signal2[dataPoint] = (ms2 / SignalGenerator.halfNumData) - SignalGenerator.bias;

                    // The min/max values only widen here and are never reset in this method, so
                    // they span every point since they were last reset elsewhere.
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
                    dataPoint = dataPoint + 1;

                    if (dataPoint == lowFreqFFtLength)
                    {
                        dataPoint = 0;
                        dataHasBeenCollected = true;
                        lowFrequencyCounter = 0;
                    }
                }
            }
            else
            {
                // The demo branch reads dataIn without receiving and uses no gain factors. The int
                // sums make the average an integer division, so a sum of 1001 over 2 samples gives
                // 500.
                int ms1 = 0;
                int ms2 = 0;

                for (int i = 0; i < SignalGenerator.halfNumData; i++)
                {
                    int j = 2 * i;
                    ms1 = ms1 + USBDevice.dataIn[j + 1];
                    ms2 = ms2 + USBDevice.dataIn[j];
                }

                signal1[dataPoint] = (ms1 / SignalGenerator.halfNumData) - SignalGenerator.bias;
                signal2[dataPoint] = (ms2 / SignalGenerator.halfNumData) - SignalGenerator.bias;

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

                dataPoint = dataPoint + 1;

                if (dataPoint == lowFreqFFtLength)
                {
                    dataPoint = 0;
                    dataHasBeenCollected = true;
                    lowFrequencyCounter = 0;

                }
            }
        }

        /// <summary>
        /// Fixes both channels at volts-per-division index 7. It reprograms the gains and
        /// recalibrates only when either index differs from the stored previous one, so a second
        /// call in a row sends nothing.
        /// </summary>
        void adjustRangepriorToStart()
        {
            Oscilloscope.ch1VDivIndex = 7;
            Oscilloscope.ch2VDivIndex = 7;

            if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex ||
                Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex)
            {
                Oscilloscope.getCh1USBdataForTheGainSettings();
                Oscilloscope.getCh2USBdataForTheGainSettings();
                Oscilloscope.changeGainsAndCalibrate();
            }

            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;

        }


        /// <summary>
        /// Picks a sampling rate strictly between 10 MHz and 40 MHz for input_freq. The segment
        /// size n comes from the fftLength field, not from fft_points.
        /// </summary>
        private double get_sampling_rate(double input_freq, int fft_points)
        {
            int num_points_per_segment = fftLength / 13;
            int integer_scale, integer_scale_1, i;
            double sampling_rate;

            if (input_freq < 2500000)
            {
                integer_scale = num_points_per_segment + fft_points / 2;
                integer_scale_1 = -2 * num_points_per_segment;

                // The divisor alternates outward around fft_points/2: fft_points/2 + n, then
                // fft_points/2 - n, then +(n+1), then -(n+1), and so on. Example: fft_points 1000
                // and n 100 try 600, 400, 601, 399 and so on; for 1 MHz the lower side reaches
                // 199, giving about 10.05 MHz, since 200 gives exactly 10 MHz, which fails the
                // strict test.
                while (integer_scale != 0)
                {
                    sampling_rate = 2 * input_freq * fft_points / integer_scale;
                    if (sampling_rate > 10E6 && sampling_rate < 40E6)
                    {
                        return sampling_rate;
                    }
                    else
                    {
                        integer_scale += integer_scale_1;
                        if (integer_scale_1 > 0)
                        {
                            integer_scale_1++;
                        }
                        else
                        {
                            integer_scale_1--;
                        }
                        integer_scale_1 *= -1;
                    }
                }
                // The loop leaves only when the divisor hits 0, so below 2.5 MHz a rate is always
                // returned, 10 MHz when nothing fits.
                if (integer_scale == 0)
                {
                    return 10E6;
                }
            }

            // From 2.5 MHz up, i starts at input_freq/20E6 and each step tries 2*input_freq/(i +
            // 0.5 ± n/fft_points), the plus form first. Example: 100 MHz with n/fft_points 0.1
            // starts at i = 5 and returns 200E6/5.6, about 35.7 MHz.
            int integer_num = (int)(input_freq / 20E6);
            i = integer_num;
            while (true)
            {
                double sample_rate_1, sample_rate_2;
                sample_rate_1 = 2 * input_freq / ((double)i + 0.5 + ((double)(num_points_per_segment)) / fft_points);
                sample_rate_2 = 2 * input_freq / ((double)i + 0.5 - ((double)(num_points_per_segment)) / fft_points);

                if (sample_rate_1 > 10E6 && sample_rate_1 < 40E6)
                {
                    return sample_rate_1;
                }
                else if (sample_rate_2 > 10E6 && sample_rate_2 < 40E6)
                {
                    return sample_rate_2;
                }
                else if (sample_rate_1 < 10E6 && sample_rate_2 < 10E6)
                {
                    // Rates only fall as i grows, so once both are below 10 MHz no later i can
                    // fit, and 0 is returned.
                    break;
                }
                else
                {
                    i++;
                }
            }

            return 0;
        }

        /// <summary>
        /// Same search as get_sampling_rate without the segment offset.
        /// </summary>
        private double get_sampling_rate1(double input_freq, int fft_points)
        {
            int integer_scale, integer_scale_1, i;
            double sampling_rate;

            if (input_freq < 2500000)
            {
                integer_scale = fft_points / 2;
                integer_scale_1 = 1;

                // The divisor sequence is fft_points/2, then +1, -1, 0, -2, -1, -3 relative to it,
                // drifting down by one every two tries. If nothing fits it reaches 0 and 10 MHz is
                // returned.
                while (integer_scale != 0)
                {
                    sampling_rate = 2 * input_freq * fft_points / integer_scale;
                    if (sampling_rate > 10E6 && sampling_rate < 40E6)
                    {
                        return sampling_rate;
                    }
                    else
                    {
                        integer_scale += integer_scale_1;
                        integer_scale_1 += 1;
                        integer_scale_1 *= -1;
                    }
                }
                if (integer_scale == 0)
                {
                    return 10E6;
                }
            }

            int integer_num = (int)(input_freq / 20E6);

            i = integer_num;
            while (true)
            {
                // Example: 100 MHz starts at i = 5 and returns 200E6/5.5, about 36.4 MHz; 0 is
                // returned once the rate drops below 10 MHz.
                double sample_rate_1 = 2 * input_freq / ((double)i + 0.5);

                if (sample_rate_1 > 10E6 && sample_rate_1 < 40E6)
                {
                    return sample_rate_1;
                }
                else if (sample_rate_1 < 10E6)
                {
                    break;
                }
                else
                {
                    i++;
                }
            }

            return 0;
        }

        void zeroHistoryPixels()
        {
            for (int k = 0; k < historyPixels.Length; k++)
            {
                historyPixels[k] = 0;
            }
        }

        /// <summary>
        /// A different S-parameter stops the running plot first; clicking the one already chosen
        /// keeps it running. Exactly one of the four flags is left set, and getSetUp applies the
        /// choice.
        /// </summary>
        private void buttonS11_Click(object sender, RoutedEventArgs e)
        {
            if (ES11 == false)
            {
                stopPlot();
            }

            ES11 = true;
            ES12 = false;
            ES21 = false;
            ES22 = false;
            getSetUp();
        }

        private void buttonS21_Click(object sender, RoutedEventArgs e)
        {
            if (ES21 == false)
            {
                stopPlot();
            }
            ES11 = false;
            ES12 = false;
            ES21 = true;
            ES22 = false;
            getSetUp();
        }

        private void buttonS12_Click(object sender, RoutedEventArgs e)
        {
            if (ES12 == false)
            {
                stopPlot();
            }
            ES11 = false;
            ES12 = true;
            ES21 = false;
            ES22 = false;
            getSetUp();
        }

        private void buttonS22_Click(object sender, RoutedEventArgs e)
        {
            if (ES22 == false)
            {
                stopPlot();
            }
            ES11 = false;
            ES12 = false;
            ES21 = false;
            ES22 = true;
            getSetUp();
        }

        private void buttonSmithZ_Click(object sender, RoutedEventArgs e)
        {
            // Sets the Z form and redraws the chart only while the Smith view is on; otherwise the
            // flag just waits for the next switch to that view.
            clearScreen();
            ZsmithChart = true;

            if (smithChart)
            {
                if (ZsmithChart)
                {
                    getSmithChartZ();
                }
                else
                {
                    getSmithChartY();
                }
            }
            getSetUp();
        }
        private void buttonSmithY_Click(object sender, RoutedEventArgs e)
        {
            clearScreen();
            ZsmithChart = false;

            if (smithChart)
            {
                if (ZsmithChart)
                {
                    getSmithChartZ();
                }
                else
                {
                    getSmithChartY();
                }
            }
            getSetUp();
        }

        private void buttonSmithChart_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between Smith and rectangular views on a cleared screen.
            clearScreen();
            smithChart = !smithChart;
            updateScree();
        }


        /// <summary>
        /// Rebuilds the background for the current view and replots. In the Smith view, saved
        /// traces are replotted only when savedGain exists. In the rectangular view, both label
        /// sets are removed before the VNA labels are added back, so they are not duplicated.
        /// </summary>
        void updateScree()
        {
            if (smithChart)
            {
                removeVNALabels();
                if (ZsmithChart)
                {
                    getSmithChartZ();
                }
                else
                {
                    getSmithChartY();
                }

                if (savedGain != null)
                {
                    refreshTheGainAndPhasePlotForSmithChart();
                }
            }
            else
            {
                removeSmithLabels();
                removeVNALabels();
                addVNALabels();
                getGridLines();

                refreshTheGainAndPhasePlotForSParameters();

            }
            getSetUp();

            // A loaded reference is removed and loaded again so it is drawn over the new
            // background.
            if (referenceIsLoaded)
            {
                removeRef();
                loadRef();
            }
        }

        /// <summary>
        /// Later checks overwrite earlier ones. The S-parameter buttons leave only one flag set,
        /// and with none set the message box shows an empty string.
        /// </summary>
        private void buttonSetUpInstructions_Click(object sender, RoutedEventArgs e)
        {
            string setUpinstructions = "";

            if (ES11)
            {
                setUpinstructions = " For S11, connect the input of DUT to CH1 and the output of the generator. Make sure the output port of DUT is properly terminated.";
            }

            if (ES22)
            {
                setUpinstructions = " For S22, connect the output of DUT to CH1 and the output of the generator. Make sure the input port of DUT is properly terminated.";
            }

            if (ES21)
            {
                setUpinstructions = " For S21, connect the input of DUT to  the output of the generator and connect the output of DUT to CH1.  Make sure the output port of DUT is properly terminated.";
            }

            if (ES12)
            {
                setUpinstructions = " For S12, connect the output of DUT to  the output of the generator and connect the input of DUT to CH1.  Make sure the input port of DUT is properly terminated.";
            }


            MessageBox.Show(setUpinstructions, " VNA Connections Instructions");
        }

        // A trace button shows or hides its trace at once: updateScree redraws the stored traces.
        private void buttonS11Gain_Click(object sender, RoutedEventArgs e)
        {
            s11Gain = !s11Gain;
            updateScree();
        }

        private void buttonS11Phase_Click(object sender, RoutedEventArgs e)
        {
            s11Phase = !s11Phase;
            updateScree();
        }

        private void buttonS21Gain_Click(object sender, RoutedEventArgs e)
        {
            s21Gain = !s21Gain;
            updateScree();
        }

        private void buttonS21Phase_Click(object sender, RoutedEventArgs e)
        {
            s21Phase = !s21Phase;
            updateScree();
        }

        private void buttonS22Gain_Click(object sender, RoutedEventArgs e)
        {
            s22Gain = !s22Gain;
            updateScree();
        }

        private void buttonS22Phase_Click(object sender, RoutedEventArgs e)
        {
            s22Phase = !s22Phase;
            updateScree();
        }

        private void buttonS12Gain_Click(object sender, RoutedEventArgs e)
        {
            s12Gain = !s12Gain;
            updateScree();
        }

        private void buttonS12Phase_Click(object sender, RoutedEventArgs e)
        {
            s12Phase = !s12Phase;
            updateScree();
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            stopPlot();
            clearScreen();
        }

        /// <summary>
        /// Treats gain as the magnitude and phase, in radians, of the reflection coefficient Γ, and
        /// returns z = (1+Γ)/(1-Γ) normalised to the reference impedance.
        /// </summary>
        impedance getNormalizedImpedance(double gain, double phase)
        {
            double Gamma_real = gain * Math.Cos(phase);
            double Gamma_imaginary = gain * Math.Sin(phase);
            // Real part (1-|Γ|²)/|1-Γ|² and imaginary part 2·Im Γ/|1-Γ|². Gain 0 gives z = 1, and
            // gain 0.5 at phase 0 gives 0.75/0.25 = 3. Gain 1 at phase 0 divides 0 by 0, giving
            // NaN.
            double NormalizedRealZ = (1 - Gamma_real * Gamma_real - Gamma_imaginary * Gamma_imaginary) / ((1 - Gamma_real) * (1 - Gamma_real) + Gamma_imaginary * Gamma_imaginary);
            double NormalizedImageZ = 2 * Gamma_imaginary / ((1 - Gamma_real) * (1 - Gamma_real) + Gamma_imaginary * Gamma_imaginary);
            impedance Z = new impedance { realPart = NormalizedRealZ, imgPart = NormalizedImageZ };

            return Z;
        }

        /*******************Calibration**************************************************/

        private void buttonCalibrate_Click(object sender, RoutedEventArgs e)
        {
            stopPlot();
            calibrateFor50OhmsLoad();
        }

        /// <summary>
        /// Runs only when neither the scope nor the VNA is already calibrating and the set-up is
        /// not a demo. The message box blocks until the user confirms the wiring.
        /// </summary>
        void calibrateFor50OhmsLoad()
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !calibrationInProgress && !calibrationWindow.setUpIsForDemo)
            {
                string setUpinstructions = "Please connect the output of the generator to CH1 with a 50 Ohm termination resistor.";

                MessageBox.Show(setUpinstructions, " VNA Connections Instructions");

                Oscilloscope.scopeIsbeingcalibrated = true;
                calibrationInProgress = true;
                reset();
                fftLength = 262144;
                labelSignalFrequency.Content = "Calibrating...";
                get50OhmsCalValues();
                // The sweep above runs to its end before this returns, so the flags are lowered
                // here and the controls that wait on them work again.
                Oscilloscope.scopeIsbeingcalibrated = false;
                calibrationInProgress = false;
            }
        }

        /// <summary>
        /// Sets every point to a gain ratio of 1 and a phase of 0. The loop uses the gain array's
        /// length, so the phase array must be at least as long.
        /// </summary>
        static void reset50OhmsCalValues()
        {
            for (int i = 0; i < fiftyOhmsGainCalValues.Length; i++)
            {
                fiftyOhmsGainCalValues[i] = 1.0;
                fiftyOhmsPhaseCalValues[i] = 0.0;
            }
        }

        /// <summary>
        /// Sweeps every calibration frequency with a fixed 1500 amplitude and zero offset. The
        /// gains are reprogrammed unconditionally at index 7 for both channels, unlike
        /// adjustRangepriorToStart.
        /// </summary>
        void get50OhmsCalValues()
        {
            double amplitude = 1500;
            double dcOffset = 0;
            getAmplitudeAndOffsetOfTheSignal(amplitude, dcOffset);
            getSignal();

            Oscilloscope.ch1VDivIndex = 7;
            Oscilloscope.ch2VDivIndex = 7;
            Oscilloscope.getCh1USBdataForTheGainSettings();
            Oscilloscope.getCh2USBdataForTheGainSettings();
            Oscilloscope.changeGainsAndCalibrate();
            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;

            // The first point is 1000 Hz and point i is i*maxFrequency/N. With N = 100 and
            // maxFrequency 10 MHz the grid is 1000, 100e3, 200e3 up to 9.9e6, stopping one step
            // below maxFrequency.
            calValueFrequency[0] = 1000;
            double tempCal = maxFrequency / fiftyOhmsGainCalValues.Length;

            for (int i = 1; i < fiftyOhmsGainCalValues.Length; i++)
            {
                calValueFrequency[i] = i * tempCal;
            }
            for (int j = 0; j < fiftyOhmsGainCalValues.Length; j++)
            {
                if (j % 2 == 0)
                {
                    labelSignalFrequency.Content = "Calibrating...";
                }
                if (j % 2 == 1)
                {
                    labelSignalFrequency.Content = "Calibrating...  " + Convert.ToString(j);
                }

                ArbitraryGenerator.signalFrequency = calValueFrequency[j];
                getSignal();
                adjustSamplingrate();

                // getHardwareBasedTimingData calls receive itself before unpacking data1/data2.
                USBDevice.receive();
                getHardwareBasedTimingData();

                int memsize = SignalGenerator.memorySize;
                double[] file1 = new double[memsize];
                double[] file2 = new double[memsize];

                for (int i = 0; i < memsize; i++)
                {
                    file1[i] = SignalGenerator.data1[i] - SignalGenerator.bias;
                }
                for (int i = 0; i < memsize; i++)
                {
                    file2[i] = SignalGenerator.data2[i] - SignalGenerator.bias;
                }

                // Both calculate methods leave their result in the shared maxAmplitude and phase
                // fields, so each result is copied out before the next call overwrites it.
                calculateAmplitudeAndPhaseForTheReferenceSignal(file2);
                ch2Amplitude = maxAmplitude;
                ch2Phase = phase;
                calculateAmplitudeAndPhaseForTheComparingSignal(file1);
                ch1Amplitude = maxAmplitude;
                ch1Phase = phase;

                // Stores the channel-2 to channel-1 amplitude ratio; a zero channel-1 amplitude
                // makes it infinite or NaN.
                fiftyOhmsGainCalValues[j] = ch2Amplitude / ch1Amplitude;

                // Both phases are first moved into [0, 2π).
                if (ch1Phase < 0)
                {
                    ch1Phase = ch1Phase + 2 * Math.PI;
                }

                if (ch2Phase < 0)
                {
                    ch2Phase = ch2Phase + 2 * Math.PI;
                }

                double temPhase = ch2Phase - ch1Phase;

                // The difference is kept in (-2π, 0]: for example, 1.0 and 0.5 give 0.5 - 2π,
                // about -5.78, while 0.5 and 1.0 stay -0.5.
                if (temPhase > 0)
                {
                    temPhase = temPhase - 2 * Math.PI;
                }

                fiftyOhmsPhaseCalValues[j] = temPhase; 
            }

            saveCalValues();
        }

        /// <summary>
        /// Sets gainCalValue and phaseCalValue for frequency by linear interpolation between two
        /// calibration points. calValueFrequency must be sorted ascending for BinarySearch.
        /// </summary>
        void getCalValuesForEachFrequecy(double frequency)
        {
            // An exact hit at k returns k and a miss returns the complement of the first larger
            // entry, so after the decrement below, index is k-1 for a hit at k or for frequencies
            // between entries k-1 and k.
            int index = Array.BinarySearch(calValueFrequency, frequency);
            int offeset = calValueFrequency.Length - 1;

            if (index < 0)
            {
                index = ~index;

            }
            index = index - 1;


            int nearestIndex = index - 1;
            int beforeIndex = index - 1;
            int afterIndex = index + 1;

            if (beforeIndex < 0)
            {
                beforeIndex = 0;
            }
            // The neighbour index is capped at Length-1 so index+1 lookups stay inside the arrays.
            if (afterIndex > offeset)
            {
                afterIndex = offeset;
            }

            // nearestIndex becomes index+1 when the entry above is closer than the entry below,
            // otherwise index-1, then both are clamped into the arrays.
            if (Math.Abs(frequency - calValueFrequency[afterIndex]) < Math.Abs(frequency - calValueFrequency[beforeIndex]))
            {
                nearestIndex = index + 1;
            }

            if (nearestIndex > offeset)
            {
                nearestIndex = offeset;
            }
            if (nearestIndex < 0)
            {
                nearestIndex = 0;
            }

            if (index < 0)
            {
                index = 0;
            }

            double interval = calValueFrequency[index] - calValueFrequency[nearestIndex];

            // Frequencies outside the grid take the end values without extrapolation.
            if (frequency > (calValueFrequency[calValueFrequency.Length - 1]))
            {
                gainCalValue = fiftyOhmsGainCalValues[calValueFrequency.Length - 1];
                phaseCalValue = fiftyOhmsPhaseCalValues[calValueFrequency.Length - 1];
            }
            else if (frequency < calValueFrequency[0])
            {
                gainCalValue = fiftyOhmsGainCalValues[0];
                phaseCalValue = fiftyOhmsPhaseCalValues[0];
            }
            else
            {
                // A zero interval, as when index and nearestIndex both clamp to 0, uses the stored
                // values directly.
                if (interval == 0)
                {
                    gainCalValue = fiftyOhmsGainCalValues[index];
                    phaseCalValue = fiftyOhmsPhaseCalValues[index];
                }
                else if (interval > 0)
                {
                    // This branch runs when nearestIndex lies below index.
                    double tempPartialInterval = frequency - calValueFrequency[nearestIndex];
                    double proportion = tempPartialInterval / interval;
                    double gainTemp2 = proportion * (fiftyOhmsGainCalValues[index] - fiftyOhmsGainCalValues[nearestIndex]);
                    double phaseTemp2 = proportion * (fiftyOhmsPhaseCalValues[index] - fiftyOhmsPhaseCalValues[nearestIndex]);
                    gainCalValue = fiftyOhmsGainCalValues[nearestIndex] + gainTemp2;
                    phaseCalValue = fiftyOhmsPhaseCalValues[nearestIndex] + phaseTemp2;
                }
                else
                {
                    // Example with grid 1000, 100e3, 200e3: 150e3 misses with insertion 2, so
                    // index is 1 and nearestIndex is 2. The interval is -100e3 and the proportion
                    // -50e3/-100e3 = 0.5, giving the midpoint of points 1 and 2; an exact 200e3
                    // gives proportion 1, so point 2.
                    double tempPartialInterval = frequency - calValueFrequency[index];
                    double proportion = -tempPartialInterval / interval;
                    double gainTemp2 = proportion * (fiftyOhmsGainCalValues[nearestIndex] - fiftyOhmsGainCalValues[index]);
                    double phaseTemp2 = proportion * (fiftyOhmsPhaseCalValues[nearestIndex] - fiftyOhmsPhaseCalValues[index]);
                    gainCalValue = fiftyOhmsGainCalValues[index] + gainTemp2;
                    phaseCalValue = fiftyOhmsPhaseCalValues[index] + phaseTemp2;
                }
            }
        }

        /// <summary>
        /// Writes one line per point as index,frequency,gain,phase; any exception is caught and
        /// discarded, so a failed write leaves no file and no message.
        /// </summary>
        void saveCalValues()
        {
            try
            {
                string[] lines = new string[numberOfCalPoints];

                for (int i = 0; i < numberOfCalPoints; i++)
                {
                    // Invariant culture keeps '.' as the decimal mark so commas only separate
                    // fields.
                    lines[i] = Convert.ToString(i) + ',' + calValueFrequency[i].ToString(CultureInfo.InvariantCulture) + ',' + fiftyOhmsGainCalValues[i].ToString(CultureInfo.InvariantCulture) + ',' + fiftyOhmsPhaseCalValues[i].ToString(CultureInfo.InvariantCulture);
                }

                string dataDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                string priveLiaFiles = dataDirectory + @"\PriveLia\";
                string currDirName = "VNACalibrationData";
                // The file goes to a PriveLia folder under the user's Documents folder; this
                // method does not create that folder, and loadCalValues does.
                System.IO.File.WriteAllLines(priveLiaFiles + currDirName, lines);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills the calibration arrays from the saved file, creating the PriveLia folder first if
        /// needed.
        /// </summary>
        public static void loadCalValues()
        {
            try
            {
                string dataDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                string priveLiaFiles = dataDirectory + @"\PriveLia\";

                if (!Directory.Exists(priveLiaFiles))
                {
                    Directory.CreateDirectory(priveLiaFiles);
                }

                string ddsValueFileName = "VNACalibrationData";

                using (StreamReader sr = new StreamReader(priveLiaFiles + ddsValueFileName))
                {

                    // Reads numberOfCalPoints lines, ignoring the index column. A missing file, a
                    // short file (ReadLine gives null) or a bad number throws, and gain and phase
                    // are reset while calValueFrequency keeps whatever was already read.
                    for (int i = 0; i < numberOfCalPoints; i++)
                    {
                        string line = sr.ReadLine();
                        string stringFrequency = line.Split(',')[1];
                        string gainCal = line.Split(',')[2];
                        string phaseCal = line.Split(',')[3];
                        calValueFrequency[i] = Convert.ToDouble(stringFrequency, CultureInfo.InvariantCulture);
                        fiftyOhmsGainCalValues[i] = Convert.ToDouble(gainCal, CultureInfo.InvariantCulture);
                        fiftyOhmsPhaseCalValues[i] = Convert.ToDouble(phaseCal, CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception)
            {
                reset50OhmsCalValues();
            }
        }

        /// <summary>
        /// Each click alternates between neutral values, unit gain and zero phase, and values
        /// reloaded from the saved file.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            test = !test;
            if (test)
            {
                reset50OhmsCalValues();
            }
            else
            {
                loadCalValues();
            }
        }
    }
}
