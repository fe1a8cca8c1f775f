/*
 * Measures, stores and applies the gain and phase calibration of the two-channel frequency
 * response measurement, and handles the number of overlaid plots. getDCCalValues records one
 * straight-through gain ratio at 10 Hz. getCalValues sweeps a log-spaced frequency table and
 * records a gain ratio and a phase difference at each point, then saves them.
 * getCalValuesForEachFrequecy interpolates those tables for any measurement frequency. The tables
 * persist through a comma-separated file that saveCalValues writes and loadCalValues reads back,
 * with unity gain and zero phase as the fallback. The plot-count handlers accept 1 to 10 only
 * between multi-plot runs and rebuild the plot labels.
 */
using DorroVex;
using System;
using System.Collections.Generic;

using System.IO;
using System.Globalization;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DorroVex
{
    public partial class bodeAnalyzer : Window
    {
        /// <summary>
        /// Measures the channel-2 to channel-1 amplitude ratio for a 10 Hz signal with both
        /// channels at gain index 7. getCalValuesForEachFrequecy returns this value whenever either
        /// channel is at index 7 or lower.
        /// </summary>
        void getDCCalValues()
        {
            //DC Offset Calibration.
            ch1IsReference = true;
            ArbitraryGenerator.signalFrequency = 10;
            const double signalAmplitude = 1500;
            const double signalBias = 0;
            getAmplitudeAndOffsetOfTheSignal(signalAmplitude, signalBias);
            getSignal();
            Oscilloscope.ch1VDivIndex = 7;
            Oscilloscope.ch2VDivIndex = 7;
            // The gain settings are sent and calibrated before the previous indexes are updated,
            // so those indexes match the gains the hardware now uses.
            Oscilloscope.getCh1USBdataForTheGainSettings();
            Oscilloscope.getCh2USBdataForTheGainSettings();
            Oscilloscope.changeGainsAndCalibrate();
            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
            getHardwareBasedTimingData();
            adjustSamplingrate();
            // Timing data is read again after receive(), so the capture below uses the timing that
            // matches the new sampling rate.
            USBDevice.receive();
            getHardwareBasedTimingData();
            int len = SignalGenerator.memorySize;

            double[] ch1Data = new double[len];
            double[] ch2Data = new double[len];

            // Subtracting the generator bias centres both captured channels on zero before their
            // amplitude and phase are computed.
            for (int i = 0; i < len; i++) ch1Data[i] = SignalGenerator.data1[i] - SignalGenerator.bias;
            for (int i = 0; i < len; i++) ch2Data[i] = SignalGenerator.data2[i] - SignalGenerator.bias;

            calculateAmplitudeAndPhaseForTheReferenceSignal(ch1Data);

            // Both calculate methods report through the shared maxAmplitude and phase fields, so
            // each result must be copied before the next call overwrites it.
            ch1Amplitude = maxAmplitude;
            ch1Phase = phase;
            calculateAmplitudeAndPhaseForTheComparingSignal(ch2Data);
            ch2Amplitude = maxAmplitude;
            ch2Phase = phase;
            cal10HzGainStarightThroughPath = ch2Amplitude / ch1Amplitude;
        }
        /// <summary>
        /// Builds the calibration frequency table, then measures a gain ratio and a phase
        /// difference at each point with both channels at gain index 7 or above, and saves the
        /// results.
        /// </summary>
        void getCalValues()
        {
            double maxTheoriticalSinceWaveFrequenct = 2.5 * 1e6;
            calValueFrequency[0] = 100;
            double ratio = maxTheoriticalSinceWaveFrequenct / calValueFrequency[0];
            // The step is log10(ratio) divided by the point count, so the last point reaches 2.5e6
            // / 10^change rather than 2.5 MHz. For example, with 10 points the ratio is 25000,
            // change is about 0.4398 and the last frequency is about 908 kHz.
            double change = Math.Log10(ratio) / (gainCalValues.Length);

            for (int i = 1; i < gainCalValues.Length; i++)
            {
                double step = i * change;
                double multiplier = Math.Pow(10, step);
                calValueFrequency[i] = calValueFrequency[0] * multiplier;
            }

            const double signalAmplitude = 6000;
            const double signalBias = 0;
            getAmplitudeAndOffsetOfTheSignal(signalAmplitude, signalBias);

            // Index 9 is above 7, so the table measured here is the one
            // getCalValuesForEachFrequecy uses when both channels are above index 7.
            Oscilloscope.ch1VDivIndex = 9;
            Oscilloscope.ch2VDivIndex = 9;
            Oscilloscope.getCh1USBdataForTheGainSettings();
            Oscilloscope.getCh2USBdataForTheGainSettings();
            Oscilloscope.changeGainsAndCalibrate();
            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
            USBDevice.receive();
            getHardwareBasedTimingData();


            for (int j = 0; j < gainCalValues.Length; j++)
            {
                // Each point needs a fresh signal, sampling rate and capture, because the sampling
                // rate depends on the generator frequency.
                ArbitraryGenerator.signalFrequency = calValueFrequency[j];
                getSignal();

                adjustSamplingrate();
                USBDevice.receive();
                getHardwareBasedTimingData();
                int len = SignalGenerator.memorySize;
                double[] ch1Data = new double[len];
                double[] ch2Data = new double[len];

                for (int i = 0; i < len; i++) ch1Data[i] = SignalGenerator.data1[i] - SignalGenerator.bias;
                for (int i = 0; i < len; i++) ch2Data[i] = SignalGenerator.data2[i] - SignalGenerator.bias;


                calculateAmplitudeAndPhaseForTheReferenceSignal(ch1Data);

                ch1Amplitude = maxAmplitude;
                ch1Phase = phase;
                calculateAmplitudeAndPhaseForTheComparingSignal(ch2Data);

                ch2Amplitude = maxAmplitude;
                ch2Phase = phase;

                gainCalValues[j] = ch2Amplitude / ch1Amplitude;
                phaseCalValues[j] = ch2Phase - ch1Phase;
                // Phases below -π are shifted up by 2π, so -4 rad becomes about 2.283 rad. Values
                // above π are left as they are.
                while (phaseCalValues[j] < -Math.PI)
                {
                    phaseCalValues[j] = (2.0 * Math.PI) + phaseCalValues[j];
                }
            }

            saveCalValues();

        }
        /// <summary>
        /// Sets gainCalValue and phaseCalValue for the given frequency. calValueFrequency must be
        /// sorted ascending for BinarySearch. Below the first point or above the last, the end
        /// value is used without extrapolation.
        /// </summary>
        public static void getCalValuesForEachFrequecy(double frequency)
        {
            int index = Array.BinarySearch(calValueFrequency, frequency);
            int cmpIndex = calValueFrequency.Length - 1;
            // A miss gives the insertion point, the first larger element. Decrementing it gives
            // the point just below the frequency. On an exact hit at k, index becomes k-1 and the
            // nearer neighbour becomes k, so the interpolation still lands exactly on entry k.
            if (index < 0) index = ~index;
            index--;
            int leastCompareIndex = index - 1;
            int dummyIndex = index - 1;
            if (dummyIndex < 0) dummyIndex = 0;
            int dummyCmpIndex = index + 1;
            if (dummyCmpIndex > cmpIndex) dummyCmpIndex = cmpIndex;
            // The neighbour used for interpolation is whichever of index-1 and index+1 is nearer.
            // Both candidates, and the result, are kept within 0 to Length-1.
            if (Math.Abs(frequency - calValueFrequency[dummyCmpIndex]) < Math.Abs(frequency - calValueFrequency[dummyIndex])) leastCompareIndex = index + 1;
            if (leastCompareIndex > cmpIndex) leastCompareIndex = cmpIndex;
            if (leastCompareIndex < 0) leastCompareIndex = 0;
            if (index < 0) index = 0;

            double frequencydiff;
            // The sign of this difference selects the branch below. Both branches evaluate the
            // same straight line through entries index and leastCompareIndex. When the frequency
            // is close to the lower point, index-1 can be nearer, and the line through index-1 and
            // index is then extended.
            frequencydiff = calValueFrequency[index] - calValueFrequency[leastCompareIndex];



            if (Oscilloscope.ch1VDivIndex > 7 && Oscilloscope.ch2VDivIndex > 7)
            {

                if (frequency > calValueFrequency[calValueFrequency.Length - 1])
                {
                    gainCalValue = gainCalValues[calValueFrequency.Length - 1];
                    phaseCalValue = phaseCalValues[calValueFrequency.Length - 1];
                }
                else if (frequency < calValueFrequency[0])
                {
                    gainCalValue = gainCalValues[0];
                    phaseCalValue = phaseCalValues[0];
                }
                else if (frequencydiff == 0)
                {
                    gainCalValue = gainCalValues[index];
                    phaseCalValue = phaseCalValues[index];
                }
                else if (frequencydiff > 0)
                {
                    double frequencyDiffBetweenFPoints = frequency - calValueFrequency[leastCompareIndex];
                    double ratioBetweenDiff = frequencyDiffBetweenFPoints / frequencydiff;
                    double gainChange = ratioBetweenDiff * (gainCalValues[index] - gainCalValues[leastCompareIndex]);
                    double phaseChange = ratioBetweenDiff * (phaseCalValues[index] - phaseCalValues[leastCompareIndex]);

                    gainCalValue = gainCalValues[leastCompareIndex] + gainChange;
                    phaseCalValue = phaseCalValues[leastCompareIndex] + phaseChange;
                }
                else
                {
                    double frequencyDiffBetweenFPoints = frequency - calValueFrequency[index];
                    double ratioBetweenDiff = -frequencyDiffBetweenFPoints / frequencydiff;
                    double gainChange = ratioBetweenDiff * (gainCalValues[leastCompareIndex] - gainCalValues[index]);
                    double phaseChange = ratioBetweenDiff * (phaseCalValues[leastCompareIndex] - phaseCalValues[index]);

                    gainCalValue = gainCalValues[index] + gainChange;
                    phaseCalValue = phaseCalValues[index] + phaseChange;
                }
            }
            else
            {
                // With either channel at gain index 7 or lower, the single 10 Hz ratio applies at
                // every frequency, with zero phase correction.
                gainCalValue = cal10HzGainStarightThroughPath;
                phaseCalValue = 0;
            }



        }
        /// <summary>
        /// Restores unity gain and zero phase at every point, including the 10 Hz value. The
        /// frequency table is left unchanged.
        /// </summary>
        static void resetCalValues()
        {
            cal10HzGainStarightThroughPath = 1;
            for (int i = 0; i < gainCalValues.Length; i++)
            {
                gainCalValues[i] = 1;
                phaseCalValues[i] = 0;
            }
        }
        /// <summary>
        /// Writes one header line, "0,10,&lt;10 Hz gain&gt;,0", then one line per point as index,
        /// frequency, gain, phase. Numbers use the invariant culture, so the decimal separator does
        /// not depend on the system locale. Any exception is discarded and the values in memory
        /// stay in use.
        /// </summary>
        internal static void saveCalValues()
        {
            try
            {
                String[] temp = new String[1 + numberOfCalPoints];
                temp[0] = (Convert.ToString(0)) + "," + (Convert.ToString(10)) + "," + (cal10HzGainStarightThroughPath.ToString(CultureInfo.InvariantCulture)) + "," + (Convert.ToString(0));
                for (int i = 0; i < numberOfCalPoints; i++)
                {
                    temp[i + 1] = (Convert.ToString(i)) + "," + (calValueFrequency[i].ToString(CultureInfo.InvariantCulture)) + "," + (gainCalValues[i].ToString(CultureInfo.InvariantCulture)) + "," + (phaseCalValues[i].ToString(CultureInfo.InvariantCulture));
                }
                string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                string directory = documentsPath + @"\PriveLia\";
                string fileName = "FRACalibrationData";
                // The PriveLia folder under Documents is created by loadCalValues, not here, so
                // this write depends on the folder already existing.
                File.WriteAllLines(directory + fileName, temp);
            }
            catch
            {
            }

        }
        /// <summary>
        /// Reads the file that saveCalValues writes. Any exception sets gains to 1 and phases to 0
        /// through resetCalValues, including a missing file, a short line or a missing line, where
        /// ReadLine returns null and Split then fails. Frequencies already read before a failure
        /// are kept.
        /// </summary>
        public static void loadCalValues()
        {
            try
            {
                string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                string directory = documentsPath + @"\PriveLia\";
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                string fileName = "FRACalibrationData";



                using (StreamReader sr = new StreamReader(directory + fileName))
                {

                    String header = sr.ReadLine();
                    // The local names are shifted by one field. number holds field 1, frequency
                    // holds field 2, which is the gain, and gain holds field 3, which is the
                    // phase. The assignments below follow the field positions.
                    String number = header.Split(',')[1];
                    String frequency = header.Split(',')[2];
                    String gain = header.Split(',')[3];
                    cal10HzGainStarightThroughPath = Convert.ToDouble(frequency, CultureInfo.InvariantCulture);
                    for (int i = 0; i < numberOfCalPoints; i++)
                    {
                        header = sr.ReadLine();
                        number = header.Split(',')[1];
                        frequency = header.Split(',')[2];
                        gain = header.Split(',')[3];
                        calValueFrequency[i] = Convert.ToDouble(number, CultureInfo.InvariantCulture);
                        gainCalValues[i] = Convert.ToDouble(frequency, CultureInfo.InvariantCulture);
                        phaseCalValues[i] = Convert.ToDouble(gain, CultureInfo.InvariantCulture);


                    }
                }
            }
            catch (Exception)
            {
                resetCalValues();
            }
        }
        private void TextBoxnumberOfPlots_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The count can only change when no multi-plot run is in progress, that is when the
            // counter is 0 or has reached numberOfPlots. Otherwise the text is put back.
            if (multipleAnlysisPlotCounter == 0 || multipleAnlysisPlotCounter == numberOfPlots)
            {
                try
                {
                    // Non-numeric text and values outside the Int16 range throw and are ignored
                    // while typing, so partial input stays in the box. Only the Return key handler
                    // reports it.
                    int data = Convert.ToInt16(TextBoxnumberOfPlots.Text);
                    if (data >= 1 && data <= 10)
                    {
                        numberOfPlots = data;
                        getnumberOfPlotsLabel();
                    }
                    else
                    {
                        TextBoxnumberOfPlots.Text = Convert.ToString(numberOfPlots);
                    }

                }
                catch
                {
                }
            }
            else
            {
                TextBoxnumberOfPlots.Text = Convert.ToString(numberOfPlots);
            }
        }
        private void TextBoxnumberOfPlots_KeyDown(object sender, KeyEventArgs e)
        {
            if (multipleAnlysisPlotCounter == 0 || multipleAnlysisPlotCounter == numberOfPlots)
            {
                if (e.Key == Key.Return)
                {
                    try
                    {
                        // On Return the same 1 to 10 check runs, but invalid or unparseable input,
                        // including an empty box, is reported in a message box and then replaced
                        // with the current count.
                        int data = Convert.ToInt16(TextBoxnumberOfPlots.Text);
                        if (data >= 1 && data <= 10)
                        {
                            numberOfPlots = data;
                            getnumberOfPlotsLabel();
                        }
                        else
                        {
                            MessageBox.Show("\"" + TextBoxnumberOfPlots.Text + "\"  is not a valid entry. Please enter a number between " + Convert.ToString(1) + " and " + 10 + ".");
                            TextBoxnumberOfPlots.Text = Convert.ToString(numberOfPlots);
                        }

                    }
                    catch
                    {
                        MessageBox.Show("\"" + TextBoxnumberOfPlots.Text + "\"  is not a valid entry. Please enter a number between " + Convert.ToString(1) + " and " + 10 + ".");
                        TextBoxnumberOfPlots.Text = Convert.ToString(numberOfPlots);
                    }
                }
            }
            else
            {
                TextBoxnumberOfPlots.Text = Convert.ToString(numberOfPlots);
            }
        }
        /// <summary>
        /// Applies numberOfPlots. It normalises the text box, resets the counter to start a new run
        /// and removes every numbered colour label from the gain and phase panels.
        /// </summary>
        void getnumberOfPlotsLabel()
        {
			TextBoxnumberOfPlots.Text = Convert.ToString(numberOfPlots);
            multipleAnlysisPlotCounter = 0;

            for (int i = 0; i < multiPLotColorLablePhase.Length; i++)
            {
                stackpanelPColor.Children.Remove(multiPLotColorLablePhase[i]);
                stackpanelGColor.Children.Remove(multiPLotColorLableGain[i]);
            }

            if (numberOfPlots > 1)
            {
                labelAnalysis.Content = "Plots";
                // The history buffer holds 4 bytes for each unit of plot width times height. For
                // example, 400 by 300 gives 480,000 bytes.
                historyPixels = new byte[(int)(4.0 * imagePlotGrid.Height * imagePlotGrid.Width)];
                stackpanelGPOffseTAndColor.Children.Remove(stackpanelGPColor);
                // Removing the colour panel before adding it back means it is never added twice,
                // and it always ends up last in its parent.
                stackpanelGPOffseTAndColor.Children.Add(stackpanelGPColor);
            }
            else
            {

                stackpanelGPOffseTAndColor.Children.Remove(stackpanelGPColor);
                labelAnalysis.Content = "Plot";
            }

        }
        /// <summary>
        /// Creates one numbered label per slot in each of the phase and gain arrays. The two sets
        /// differ only in their left padding, 9 for phase and 0 for gain. The labels are built
        /// here, not placed in any panel.
        /// </summary>
        void getMultiPlotLabels()
        {
            for (int i = 0; i < multiPLotColorLablePhase.Length; i++)
            {
                multiPLotColorLablePhase[i] = new Label();
                multiPLotColorLablePhase[i].Height = 20;
                multiPLotColorLablePhase[i].Width = 17;
                multiPLotColorLablePhase[i].HorizontalAlignment = HorizontalAlignment.Left;
                multiPLotColorLablePhase[i].VerticalAlignment = VerticalAlignment.Top;
                multiPLotColorLablePhase[i].Content = Convert.ToString(i + 1);
                multiPLotColorLablePhase[i].Margin = new Thickness(1, 0, 0, 0);
                multiPLotColorLablePhase[i].Foreground = Brushes.Black;
                multiPLotColorLablePhase[i].FontSize = 15;
                multiPLotColorLablePhase[i].Padding = new Thickness(9, -2, 0, 0);
                multiPLotColorLablePhase[i].HorizontalContentAlignment = HorizontalAlignment.Center;
                stackpanelPColor.Children.Remove(multiPLotColorLablePhase[i]);

            }


            for (int i = 0; i < multiPLotColorLableGain.Length; i++)
            {
                multiPLotColorLableGain[i] = new Label();
                multiPLotColorLableGain[i].Height = 20;
                multiPLotColorLableGain[i].Width = 17;
                multiPLotColorLableGain[i].HorizontalAlignment = HorizontalAlignment.Left;
                multiPLotColorLableGain[i].VerticalAlignment = VerticalAlignment.Top;
                multiPLotColorLableGain[i].Content = Convert.ToString(i + 1);
                multiPLotColorLableGain[i].Margin = new Thickness(1, 0, 0, 0);
                multiPLotColorLableGain[i].Foreground = Brushes.Black;
                multiPLotColorLableGain[i].FontSize = 15;
                multiPLotColorLableGain[i].Padding = new Thickness(0, -2, 0, 0);
                multiPLotColorLableGain[i].HorizontalContentAlignment = HorizontalAlignment.Center;
                stackpanelGColor.Children.Remove(multiPLotColorLableGain[i]);

            }
        }
    }
}
