/*
 * Handles the spectrum analyzer window's probe scaling, its close-down and the export of the
 * plotted spectrum to a file. The probe handlers write a fixed factor into the shared static
 * Oscilloscope probe setting of channel 1 or channel 2, depending on ch1ProbeIsSelected, and then
 * call getSetUp. When the window closes, getClosingSetUP flags the menu, closes the measurement
 * window if it was added, removes the child elements m, spb and c from mainGrid and clears
 * Menu.spectrum. The save handler builds bin, frequency and amplitude columns from
 * bitmapSAPlotter's amplitude arrays and picks a unit label from the active display-mode flags. It
 * then writes text, CSV, raw binary or bracketed MATLAB-style output, chosen by the extension of
 * the file name the user picks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Printing;
using System.Globalization;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for SpectrumAnalyzer.xaml
    /// </summary>
    public partial class SpectrumAnalyzer : Window
    {

        /// <summary>
        /// Puts channel 2 into current-probe mode by clearing Oscilloscope.ch2VoltageProbe. The
        /// save code later reads this flag and labels channel 2 with "A" instead of "V". The
        /// handler does nothing while the oscilloscope or the arbitrary generator is being
        /// calibrated, or while channel 2 is off.
        /// </summary>
        private void buttonCh2AProbe_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false)
            {
                // Only a channel that is on can be switched; otherwise getSetUp is not called
                // either.
                if (Oscilloscope.ch2On == true)
                {
                    Oscilloscope.ch2VoltageProbe = false;
                    getSetUp();
                }
            }
        }

        /// <summary>
        /// Stores probe factor 0.01 for the channel picked by ch1ProbeIsSelected: true means
        /// channel 1, and false always means channel 2. Unlike buttonCh2AProbe_Click, this handler
        /// and the ones after it check neither calibration state nor whether the channel is on.
        /// </summary>
        private void pp01_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 0.01;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 0.01;
            }
            // getSetUp runs after the factor is stored, so it sees the new value; every probe
            // handler in this file keeps this order.
            getSetUp();
        }

        /// <summary>
        /// Same pattern with factor 0.02 for the selected channel.
        /// </summary>
        private void pp02_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 0.02;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 0.02;
            }
            getSetUp();
        }

        /// <summary>
        /// Same pattern with factor 0.05 for the selected channel.
        /// </summary>
        private void pp05_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 0.05;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 0.05;
            }
            getSetUp();
        }

        /// <summary>
        /// Same pattern with factor 0.1 for the selected channel.
        /// </summary>
        private void pp1_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 0.1;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 0.1;
            }
            getSetUp();
        }

        /// <summary>
        /// Same pattern with factor 0.2 for the selected channel.
        /// </summary>
        private void pp2_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 0.2;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 0.2;
            }
            getSetUp();
        }

        /// <summary>
        /// Same pattern with factor 0.5 for the selected channel.
        /// </summary>
        private void pp5_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 0.5;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 0.5;
            }
            getSetUp();
        }

        /// <summary>
        /// Factor 1 for the selected channel. Within this group of handlers the factors run 0.01 to
        /// 1000 in 1, 2, 5 steps per decade.
        /// </summary>
        private void p1_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 1;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 1;
            }
            getSetUp();
        }

        /// <summary>
        /// Same pattern with factor 2 for the selected channel.
        /// </summary>
        private void p2_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 2;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 2;
            }
            getSetUp();
        }

        /// <summary>
        /// Same pattern with factor 5 for the selected channel.
        /// </summary>
        private void p5_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 5;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 5;
            }
            getSetUp();
        }

        /// <summary>
        /// Same pattern with factor 10 for the selected channel.
        /// </summary>
        private void p10_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 10;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 10;
            }
            getSetUp();
        }

        /// <summary>
        /// Same pattern with factor 20 for the selected channel.
        /// </summary>
        private void p20_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 20;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 20;
            }
            getSetUp();
        }

        /// <summary>
        /// Same pattern with factor 50 for the selected channel.
        /// </summary>
        private void p50_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 50;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 50;
            }
            getSetUp();
        }

        /// <summary>
        /// Same pattern with factor 100 for the selected channel.
        /// </summary>
        private void p100_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 100;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 100;
            }
            getSetUp();
        }

        /// <summary>
        /// Same pattern with factor 200 for the selected channel.
        /// </summary>
        private void p200_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 200;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 200;
            }
            getSetUp();
        }

        /// <summary>
        /// Same pattern with factor 500 for the selected channel.
        /// </summary>
        private void p500_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 500;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 500;
            }
            getSetUp();
        }

        /// <summary>
        /// Factor 1000, the largest in this set, for the selected channel.
        /// </summary>
        private void p1000_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                Oscilloscope.ch1ProbeSetting = 1000;
            }
            else
            {
                Oscilloscope.ch2ProbeSetting = 1000;
            }
            getSetUp();
        }

        /// <summary>
        /// Runs all of the window's cleanup from the Closed event through getClosingSetUP.
        /// </summary>
        private void spectrumWindow_Closed(object sender, EventArgs e)
        {

            getClosingSetUP();
        }
        /// <summary>
        /// Tears down the analyzer's state in a fixed order: menu flag, measurement window, reset,
        /// removal of the three child elements, normalizeTheWindow, clearing Menu.spectrum, and
        /// finally a forced collection.
        /// </summary>
        private void getClosingSetUP()
        {
            // Set before anything else, so the menu is marked for an update even though the
            // analyzer is still being torn down.
            Menu.menuSetUpNeedsToBeChanged = true;
            // The measurements window closes with the analyzer.
            if (spectrumMeasureWindowIsAdded)
            {
                measure.Close();
            }

            // reset() runs while m, spb and c are still children of mainGrid; the removals come
            // after it.
            reset();
            mainGrid.Children.Remove(m);
            mainGrid.Children.Remove(spb);
            mainGrid.Children.Remove(c);
            normalizeTheWindow();
            // Cleared near the end, after the window's elements have been removed.
            Menu.spectrum = false;
            // Forces a full garbage collection once the removed elements are no longer referenced
            // by the grid.
            GC.Collect();
        }

        /// <summary>
        /// Exports the current spectrum when neither instrument is calibrating. Nothing is written
        /// unless hardware-based timing is active and the user confirms the dialog. Only one file
        /// is written per click, in the format named by the chosen extension.
        /// </summary>
        private void buttonSaveData_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false)
            {
                // With software timing the user only gets a message, and no dialog is opened.
                if (SignalGenerator.hardwareBasedTiming == false)
                {
                    MessageBox.Show("This feature is only avialable for a timing of less than 200 ms/div.");
                }
                else
                {
                    // Any exception during the dialog or the file writing lands in the catch
                    // below. The save then stops and the user is shown the error message.
                    try
                    {
                        Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                        // Starts the dialog in the user's Documents folder plus a fixed subfolder
                        // name; the user can still browse elsewhere.
                        dlg.InitialDirectory = Environment.GetFolderPath
                        (Environment.SpecialFolder.Personal)
                        + "\\PriveLia\\";
                        // Four filter entries, in pairs of label and pattern. The format is
                        // decided further down from the extension of the chosen name, not from
                        // which filter entry is active.
                        dlg.Filter = " .txt|*.txt|.csv|*.csv|.bin|*.bin|.m|*.m";
                        dlg.FileName = "SpectrumPlotData.txt"; // Default file name

                        dlg.DefaultExt = ".txt"; // Default file extension

                        // ShowDialog returns a nullable bool, and it is true only when the user
                        // confirms a file name.
                        Nullable<bool> result = dlg.ShowDialog();


                        // These are fields, so all four are cleared on every call; a flag set by
                        // an earlier save cannot leak into this one.
                        saveText = false;
                        saveBinary = false;
                        saveMatlab = false;
                        saveCSV = false;

                        // A cancelled dialog gives false, so no file is written and the method
                        // ends quietly.
                        if ((result == true) && result != null)
                        {
                            // GetExtension returns the extension with its dot and keeps its case.
                            // ".txt" matches below, but ".TXT" matches none of the four
                            // comparisons, so then no file is written.
                            string ext = System.IO.Path.GetExtension(dlg.FileName);

                            string filenameToPlot = dlg.FileName;

                            // The bin count is taken from channel 1's array, and channel 2's array
                            // is read with the same indices, so both arrays are expected to hold
                            // at least this many values.
                            int length = bitmapSAPlotter.signal1Amplitude.Length;
                            string[] frequencyColumn = new string[length];
                            string[] ch1Column = new string[length];
                            string[] ch2Column = new string[length];



                            // Spreads the bins evenly from startFrequency to stopFrequency
                            // inclusive. Example: start 0, stop 1000, length 5 gives step 250 and
                            // bin frequencies 0, 250, 500, 750, 1000.
                            double step = (stopFrequency - startFrequency) / (length - 1);
                            for (int i = 0; i < length; i++)
                            {
                                double binFrequency = startFrequency + i * step;
                                // Invariant culture keeps '.' as the decimal mark in every locale,
                                // so the commas that join the columns below stay unambiguous.
                                frequencyColumn[i] = Convert.ToString(binFrequency, CultureInfo.InvariantCulture);
                            }

                            for (int i = 0; i < length; i++)
                            {
                                // Amplitudes are formatted as stored, in whatever unit the plotter
                                // holds them; only the header names that unit.
                                ch1Column[i] = Convert.ToString(bitmapSAPlotter.signal1Amplitude[i], CultureInfo.InvariantCulture);
                            }
                            for (int i = 0; i < length; i++)
                            {
                                ch2Column[i] = Convert.ToString(bitmapSAPlotter.signal2Amplitude[i], CultureInfo.InvariantCulture);
                            }

                            // The comparisons are exact and case-sensitive, so at most one flag is
                            // set.
                            if (ext == ".txt") saveText = true;
                            if (ext == ".bin") saveBinary = true;
                            if (ext == ".m") saveMatlab = true;
                            if (ext == ".csv") saveCSV = true;


                            // " dBV" is the fallback label when none of the mode flags below is
                            // true.
                            string ch1Unit = " dBV";
                            string ch2Unit = " dBV";
                            string ch1VorA = "V";
                            // A channel whose probe is not in voltage mode gets "A", and this
                            // letter is then used in the dBV, dBuV and RMS labels.
                            if (Oscilloscope.ch1VoltageProbe == false)
                            {
                                ch1VorA = "A";
                            }
                            string ch2VorA = "V";
                            if (Oscilloscope.ch2VoltageProbe == false)
                            {
                                ch2VorA = "A";
                            }
                            // The mode checks run in sequence and each true one overwrites the
                            // labels, so if several flags were true the last one wins. Example:
                            // dBuVTrue with channel 1 in current mode gives " dBuA" for channel 1
                            // and " dBuV" for a channel 2 in voltage mode.
                            if (dBVTrue == true)
                            {
                                ch1Unit = " dB" + ch1VorA;
                                ch2Unit = " dB" + ch2VorA;
                            }
                            if (dBuTrue == true)
                            {
                                ch1Unit = " dBu";
                                ch2Unit = " dBu";
                            }
                            if (dBuVTrue == true)
                            {
                                ch1Unit = " dBu" + ch1VorA;
                                ch2Unit = " dBu" + ch2VorA;
                            }
                            if (dBuWTrue == true)
                            {
                                ch1Unit = " dBuW";
                                ch2Unit = " dBuW";
                            }
                            if (VRMSTrue == true)
                            {
                                ch1Unit = " " + ch1VorA + "RMS";
                                ch2Unit = " " + ch2VorA + "RMS";
                            }
                            if (dBm50True == true)
                            {
                                ch1Unit = " dBm";
                                ch2Unit = " dBm";
                            }
                            // The 50-ohm and 600-ohm dBm modes produce the same label, so the file
                            // does not record which load applied.
                            if (dBm600True == true)
                            {
                                ch1Unit = " dBm";
                                ch2Unit = " dBm";
                            }


                            // Text layout: five header lines starting with '%', then one line per
                            // bin holding the bin index, frequency and the data of each active
                            // channel, joined by commas. Example row with both channels:
                            // "3,750,-20.5,-31".
                            if (saveText == true)
                            {
                                // The array holds five header lines plus one line per bin. If
                                // neither channel is on, no branch below fills it and every entry
                                // stays null.
                                string[] strings = new string[length + 5];
                                if (Oscilloscope.ch1On == true && Oscilloscope.ch2On == true)
                                {
                                    strings[0] = "%Filename:" + filenameToPlot;
                                    // Unlike the columns, the start and stop frequencies here use
                                    // the current culture's number format.
                                    strings[1] = "%Spectrum Start Frequency = " + Convert.ToString(startFrequency) + " Hz";
                                    strings[2] = "%Spectrum Stop Frequency = " + Convert.ToString(stopFrequency) + " Hz";
                                    strings[3] = "%Channels: 1,2";
                                    // The header names the column order and each channel's unit
                                    // label chosen above.
                                    strings[4] = "%Bin///Frequency(Hz)///// Ch1 Data Unit; " +ch1Unit+ "///// Ch2 Data Unit; "+ch2Unit;
                                    for (int i = 5; i < (length + 5); i++)
                                    {
                                        int j = i - 5;
                                        strings[i] = Convert.ToString(j) + "," + frequencyColumn[j] + "," + ch1Column[j] + "," + ch2Column[j];

                                    }
                                }
                                else if (Oscilloscope.ch1On == true)
                                {
                                    strings[0] = "%Filename:" + filenameToPlot;
                                    strings[1] = "%Spectrum Start Frequency = " + Convert.ToString(startFrequency) + " Hz";
                                    strings[2] = "%Spectrum Stop Frequency = " + Convert.ToString(stopFrequency) + " Hz";
                                    strings[3] = "%Channels: 1";
                                    strings[4] = "%Bin///Frequency(Hz)///// Ch1 Data Unit; " + ch1Unit;
                                    for (int i = 5; i < (length + 5); i++)
                                    {
                                        int j = i - 5;
                                        strings[i] = Convert.ToString(j) + "," + frequencyColumn[j] + "," + ch1Column[j];

                                    }
                                }
                                else if (Oscilloscope.ch2On == true)
                                {
                                    strings[0] = "%Filename:" + filenameToPlot;
                                    strings[1] = "%Spectrum Start Frequency = " + Convert.ToString(startFrequency) + " Hz";
                                    strings[2] = "%Spectrum Stop Frequency = " + Convert.ToString(stopFrequency) + " Hz";
                                    strings[3] = "%Channels: 2";
                                    strings[4] = "%Bin///Frequency(Hz)///// Ch2 Data Unit; " + ch2Unit;
                                    for (int i = 5; i < (length + 5); i++)
                                    {
                                        int j = i - 5;
                                        strings[i] = Convert.ToString(j) + "," + frequencyColumn[j] + "," + ch2Column[j];

                                    }
                                }


                                // WriteAllLines creates the file or overwrites an existing one.
                                System.IO.File.WriteAllLines(filenameToPlot, strings);
                            }
                      



                         // CSV output writes the same header text and columns as the text format,
                         // but through CsvFileWriter, one CsvRow per line.
                         if (saveCSV == true)
                            {
                                if (Oscilloscope.ch1On == true && Oscilloscope.ch2On == true)
                                {

                                    string ln1 = "%Filename:" + filenameToPlot;
                                    string ln2 = "%Spectrum Start Frequency = " + Convert.ToString(startFrequency) + " Hz";
                                    string ln3 = "%Spectrum Stop Frequency = " + Convert.ToString(stopFrequency) + " Hz";
                                    string ln4 = "%Channels: 1,2";
                                    string ln5 = "%Bin///Frequency(Hz)///// Ch1 Data Unit; " + ch1Unit + "///// Ch2 Data Unit; " + ch2Unit;


                                    // The using block disposes the writer when the block ends,
                                    // including when an exception leaves it early.
                                    using (var writer = new CsvFileWriter(filenameToPlot))
                                    {
                                        CsvRow row2 = new CsvRow();

                                        // ln1 holds no format item, so string.Format gets the
                                        // extra argument 0 but passes the text through unchanged.
                                        // The same holds for the other header lines.
                                        row2.Add(string.Format(ln1, 0));
                                        writer.WriteRow(row2);
                                        row2 = new CsvRow();
                                        row2.Add(string.Format(ln2, 0));
                                        writer.WriteRow(row2);
                                        row2 = new CsvRow();
                                        row2.Add(string.Format(ln3, 0));
                                        writer.WriteRow(row2);
                                        row2 = new CsvRow();
                                        row2.Add(string.Format(ln4, 0));
                                        writer.WriteRow(row2);
                                        row2 = new CsvRow();
                                        row2.Add(string.Format(ln5, 0));
                                        writer.WriteRow(row2);


                                        // The loop runs from 5 only to match the header offset; i
                                        // - 5 turns it back into the bin index, running 0 to
                                        // length - 1.
                                        for (int i = 5; i < (length + 5); i++)
                                        {
                                            CsvRow row = new CsvRow();
                                            
                                            // Each row gets one cell per column. The numeric
                                            // strings have no format items, so the extra double
                                            // arguments are unused.
                                            row.Add(string.Format(Convert.ToString(i - 5), (double)0));
                                            row.Add(string.Format(frequencyColumn[i - 5], (double)1));
                                            row.Add(string.Format(ch1Column[i - 5], (double)2));
                                            row.Add(string.Format(ch2Column[i - 5], (double)3));

                                            writer.WriteRow(row);

                                        }
                                    }
                                }

                                else if (Oscilloscope.ch1On == true)
                                {

                                    // Channel-1-only variant, with three cells per row and channel
                                    // 1's unit in the header.
                                    string ln1 = "%Filename:" + filenameToPlot;
                                    string ln2 = "%Spectrum Start Frequency = " + Convert.ToString(startFrequency) + " Hz";
                                    string ln3 = "%Spectrum Stop Frequency = " + Convert.ToString(stopFrequency) + " Hz";
                                    string ln4 = "%Channels: 1";
                                    string ln5 = "%Bin///Frequency(Hz)///// Ch1 Data Unit; " + ch1Unit;


                                    using (var writer = new CsvFileWriter(filenameToPlot))
                                    {
                                        CsvRow row2 = new CsvRow();

                                        row2.Add(string.Format(ln1, 0));
                                        writer.WriteRow(row2);
                                        row2 = new CsvRow();
                                        row2.Add(string.Format(ln2, 0));
                                        writer.WriteRow(row2);
                                        row2 = new CsvRow();
                                        row2.Add(string.Format(ln3, 0));
                                        writer.WriteRow(row2);
                                        row2 = new CsvRow();
                                        row2.Add(string.Format(ln4, 0));
                                        writer.WriteRow(row2);
                                        row2 = new CsvRow();
                                        row2.Add(string.Format(ln5, 0));
                                        writer.WriteRow(row2);


                                        for (int i = 5; i < (length + 5); i++)
                                        {
                                            CsvRow row = new CsvRow();

                                            row.Add(string.Format(Convert.ToString(i - 5), (double)0));
                                            row.Add(string.Format(frequencyColumn[i - 5], (double)1));
                                            // Only channel 1's amplitude column is added in this
                                            // branch.
                                            row.Add(string.Format(ch1Column[i - 5], (double)2));      

                                            writer.WriteRow(row);

                                        }
                                    }
                                }

                                else if (Oscilloscope.ch2On== true)
                                {

                                    // Channel-2-only variant; its data comes from ch2Column and
                                    // sits in the third cell.
                                    string ln1 = "%Filename:" + filenameToPlot;
                                    string ln2 = "%Spectrum Start Frequency = " + Convert.ToString(startFrequency) + " Hz";
                                    string ln3 = "%Spectrum Stop Frequency = " + Convert.ToString(stopFrequency) + " Hz";
                                    string ln4 = "%Channels: 2";
                                    string ln5 = "%Bin///Frequency(Hz)///// Ch2 Data Unit; " + ch2Unit;


                                    using (var writer = new CsvFileWriter(filenameToPlot))
                                    {
                                        CsvRow row2 = new CsvRow();

                                        row2.Add(string.Format(ln1, 0));
                                        writer.WriteRow(row2);
                                        row2 = new CsvRow();
                                        row2.Add(string.Format(ln2, 0));
                                        writer.WriteRow(row2);
                                        row2 = new CsvRow();
                                        row2.Add(string.Format(ln3, 0));
                                        writer.WriteRow(row2);
                                        row2 = new CsvRow();
                                        row2.Add(string.Format(ln4, 0));
                                        writer.WriteRow(row2);
                                        row2 = new CsvRow();
                                        row2.Add(string.Format(ln5, 0));
                                        writer.WriteRow(row2);


                                        for (int i = 5; i < (length + 5); i++)
                                        {
                                            CsvRow row = new CsvRow();

                                            row.Add(string.Format(Convert.ToString(i - 5), (double)0));
                                            row.Add(string.Format(frequencyColumn[i - 5], (double)1));
                                            // Only channel 2's amplitude column is added in this
                                            // branch.
                                            row.Add(string.Format(ch2Column[i - 5], (double)2));

                                            writer.WriteRow(row);

                                        }
                                    }
                                }

                            }



                            // The binary output has no header and no frequency column. It holds
                            // amplitude samples only, one 8-byte double each, and both channels are
                            // interleaved ch1, ch2 per bin when both are on.
                            if (saveBinary == true)
                            {
                                // FileMode.Create overwrites any existing file of that name.
                                System.IO.FileStream fs = new System.IO.FileStream(filenameToPlot, System.IO.FileMode.Create);
                                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fs);

                                if (Oscilloscope.ch1On == true && Oscilloscope.ch2On == true)
                                {
                                    for (int i = 0; i < length; i++)
                                    {

                                        // BinaryWriter writes each double as 8 little-endian
                                        // bytes. With both channels on, the file is length × 16
                                        // bytes; with one channel it is length × 8. A reader must
                                        // know the channel count, since the file does not record
                                        // it.
                                        writer.Write(bitmapSAPlotter.signal1Amplitude[i]);
                                        writer.Write(bitmapSAPlotter.signal2Amplitude[i]);

                                    }
                                }
                                else if (Oscilloscope.ch1On == true)
                                {
                                    for (int i = 0; i < length; i++)
                                    {

                                        writer.Write(bitmapSAPlotter.signal1Amplitude[i]);

                                    }
                                }
                                else if (Oscilloscope.ch2On == true)
                                {
                                    for (int i = 0; i < length; i++)
                                    {

                                        writer.Write(bitmapSAPlotter.signal2Amplitude[i]);

                                    }
                                }



                                // Closing the BinaryWriter also closes the stream under it, and
                                // the following fs.Close has no further effect.
                                writer.Close();
                                fs.Close();
                            }

                            // The MATLAB-style file has the same five '%' header lines, then an
                            // opening line ending in '[', the bin rows, and a closing "];".
                            if (saveMatlab == true)
                            {
                                // Five header lines, one opener, one row per bin and one closer.
                                // Example: length 4 gives 11 entries, with rows at indices 6 to 9
                                // and "];" at index 10.
                                string[] strings = new string[length + 7];
                                if (Oscilloscope.ch1On == true && Oscilloscope.ch2On == true)
                                {
                                    strings[0] = "%Filename:" + filenameToPlot;
                                    strings[1] = "%Spectrum Start Frequency = " + Convert.ToString(startFrequency) + " Hz";
                                    strings[2] = "%Spectrum Stop Frequency = " + Convert.ToString(stopFrequency) + " Hz";
                                    strings[3] = "%Channels: 1,2";
                                    strings[4] = "%Bin///Frequency(Hz)///// Ch1 Data Unit; " + ch1Unit + "///// Ch2 Data Unit; " + ch2Unit;
                                    // The opening line names the channel columns being written in
                                    // this branch.
                                    strings[5] = "Ch1,Ch2=[";

                                    for (int i = 6; i < (length + 6); i++)
                                    {
                                        int j = i - 6;


                                        // Rows keep the text format's layout of bin index,
                                        // frequency and data, joined by commas; only the offset
                                        // changes from 5 to 6.
                                        strings[i] = Convert.ToString(j) + "," + frequencyColumn[j] + "," + ch1Column[j] + "," + ch2Column[j];
                                    }

                                    // The closer goes in the last slot, right after the final row
                                    // at index length + 5.
                                    strings[length + 6] = "];";
                                }
                                else if (Oscilloscope.ch1On == true)
                                {
                                    strings[0] = "%Filename:" + filenameToPlot;
                                    strings[1] = "%Spectrum Start Frequency = " + Convert.ToString(startFrequency) + " Hz";
                                    strings[2] = "%Spectrum Stop Frequency = " + Convert.ToString(stopFrequency) + " Hz";
                                    strings[3] = "%Channels: 1";
                                    strings[4] = "%Bin///Frequency(Hz)///// Ch1 Data Unit; " + ch1Unit;
                                    strings[5] = "Ch1=[";
                                    for (int i = 6; i < (length + 6); i++)
                                    {
                                        int j = i - 6;


                                        strings[i] = Convert.ToString(j) + "," + frequencyColumn[j] + "," + ch1Column[j];
                                    }
                                    strings[length + 6] = "];";
                                }
                                else if (Oscilloscope.ch2On == true)
                                {
                                    strings[0] = "%Filename:" + filenameToPlot;
                                    strings[1] = "%Spectrum Start Frequency = " + Convert.ToString(startFrequency) + " Hz";
                                    strings[2] = "%Spectrum Stop Frequency = " + Convert.ToString(stopFrequency) + " Hz";
                                    strings[3] = "%Channels: 2";
                                    strings[4] = "%Bin///Frequency(Hz)///// Ch2 Data Unit; " + ch2Unit;
                                    strings[5] = "Ch2=[";
                                    for (int i = 6; i < (length + 6); i++)
                                    {
                                        int j = i - 6;


                                        strings[i] = Convert.ToString(j) + "," + frequencyColumn[j] + "," + ch2Column[j];
                                    }
                                    strings[length + 6] = "];";
                                }


                                // As with the text format, the file is created or overwritten in
                                // one call.
                                System.IO.File.WriteAllLines(filenameToPlot, strings);




                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the dialog, in building the columns or in writing the
                        // file ends the save. Only the exception's message text is shown to the
                        // user.
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// The finalizer runs on the finalizer thread when this window object is collected, and it
        /// forces one more full collection.
        /// </summary>
        ~SpectrumAnalyzer()
        {
            GC.Collect();
        }
    }
}
