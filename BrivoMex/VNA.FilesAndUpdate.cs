/*
 * Saves and restores instrument settings, measured sweep data and reference traces as text files,
 * and drives the periodic UI refresh. recallSetting_Click reads a settings file by fixed line
 * positions into the window's fields and then redraws. saveData_Click writes the S-parameter
 * arrays as semicolon text or CSV. buttonSaveRef_Click writes gain, phase and impedance plus sweep
 * parameters; buttonLoadRef_Click reads that layout back, warns on parameter mismatches and hands
 * the data to loadRef, which draws it as Line segments that removeRef later takes off mainGrid.
 * update runs per timer tick: it reports progress, steps the calibration text through its comment
 * indices, and applies colours chosen in the picker c until ColorPicker.coloringIsDone is set.
 */
using System;
using System.IO;
using CyUSB;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.Threading;
using System.Printing;

namespace BrivoMex
{
    public partial class VNA : Window
    {
        /// <summary>
        /// Loads a settings file chosen by the user. It is ignored while the scope is calibrating
        /// or before a graph has completed.
        /// </summary>
        private void recallSetting_Click(object sender, RoutedEventArgs e)
        {

            if (!Oscilloscope.scopeIsbeingcalibrated && graphIscomplete)
            {
                // Any parse or IO failure, including a value that Convert or the colour converters
                // reject, lands in the catch and is shown as a message box. Fields assigned before
                // the failing line keep their new values.
                try
                {

                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + System.IO.Path.DirectorySeparatorChar + "PriveLia" + System.IO.Path.DirectorySeparatorChar;
                    dlg.Filter = "(*.txt)|*.txt";
                    dlg.DefaultExt = ".txt";
                    Nullable<bool> result = dlg.ShowDialog();
                    if (result == true)
                    {
                        string filename = dlg.FileName;
                        // Each line of the file goes into the slot with the same index, so a file
                        // with more than 58 lines throws IndexOutOfRangeException on the 59th
                        // line. A shorter file leaves later slots null, which fail or default in
                        // the conversions below, depending on the converter.
                        string[] recalledStates = new string[58];
                        int lineCounter = 0;
                        foreach (string line in System.IO.File.ReadAllLines(filename))
                        {
                            recalledStates[lineCounter] = line;
                            lineCounter++;
                        }
                        // Lines are read by fixed position, so the order here is the file format.
                        // Only some indices are read: 13, 25 and 43 to 45 are not assigned to
                        // anything.
                        fineGridIsOn = Convert.ToBoolean(recalledStates[0]);
                        gainCS11 = ColorConverter.getColor(recalledStates[1]);
                        gainCS21 = ColorConverter.getColor(recalledStates[2]);
                        gainCS22 = ColorConverter.getColor(recalledStates[3]);
                        gainCS12 = ColorConverter.getColor(recalledStates[4]);

                        gainMarker = Convert.ToBoolean(recalledStates[5]);
                        frequencyMarker = Convert.ToBoolean(recalledStates[6]);
                        DCCoupled = Convert.ToBoolean(recalledStates[7]);
                        phaseMarker = Convert.ToBoolean(recalledStates[8]);
                        smithChart = Convert.ToBoolean(recalledStates[9]);
                        fitToSizePlot = Convert.ToBoolean(recalledStates[10]);
                        ZsmithChart = Convert.ToBoolean(recalledStates[11]);
                        dwellTime = Convert.ToDouble(recalledStates[12]);
                        measurementResolution = Convert.ToDouble(recalledStates[14]);
                        startFrequencyMultiplier = Convert.ToDouble(recalledStates[15]);
                        stopFrequencyMultiplier = Convert.ToDouble(recalledStates[16]);
                        startingFrequency = Convert.ToDouble(recalledStates[17]);
                        stopFrequency = Convert.ToDouble(recalledStates[18]);
                        sweepResolution = Convert.ToDouble(recalledStates[19]);
                        peakToPeakAmplitude = Convert.ToDouble(recalledStates[20]);
                        offset = Convert.ToDouble(recalledStates[21]);
                        gainC = ColorConverter.getColor(recalledStates[22]);
                        phaseC = ColorConverter.getColor(recalledStates[23]);

                        // BrushConverter parses the stored string, which may be a colour name or a
                        // hex value, and the result is cast to SolidColorBrush. A string that
                        // yields another brush type throws at the cast.
                        screenBrush = (SolidColorBrush)new BrushConverter().ConvertFromString(recalledStates[24]);
                        borderScreen.Background = screenBrush;

                        GColor = ColorConverter.getColor(recalledStates[26]);
                        phaseCS11 = ColorConverter.getColor(recalledStates[27]);
                        phaseCS21 = ColorConverter.getColor(recalledStates[28]);
                        phaseCS22 = ColorConverter.getColor(recalledStates[29]);
                        phaseCS12 = ColorConverter.getColor(recalledStates[30]);
                        gainPlotTopScale = Convert.ToDouble(recalledStates[31]);
                        gainPlotBottom = Convert.ToDouble(recalledStates[32]);
                        phasePlotTopScale = Convert.ToDouble(recalledStates[33]);
                        phasePlotBottomScale = Convert.ToDouble(recalledStates[34]);
                        resistancePlotTopScale = Convert.ToDouble(recalledStates[35]);
                        resistancePlotBottomScale = Convert.ToDouble(recalledStates[36]);
                        capacitancePlotTopScale = Convert.ToDouble(recalledStates[37]);
                        capacitancePlotBottomScale = Convert.ToDouble(recalledStates[38]);
                        inductancePlotTopScale = Convert.ToDouble(recalledStates[39]);
                        inductancePlotBottomScale = Convert.ToDouble(recalledStates[40]);
                        gainRange = Convert.ToDouble(recalledStates[41]);
                        phaseRange = Convert.ToDouble(recalledStates[42]);

                        ES11 = Convert.ToBoolean(recalledStates[46]);
                        ES12 = Convert.ToBoolean(recalledStates[47]);
                        ES22 = Convert.ToBoolean(recalledStates[48]);
                        ES21 = Convert.ToBoolean(recalledStates[49]);
                        s11Gain = Convert.ToBoolean(recalledStates[50]);
                        s12Gain = Convert.ToBoolean(recalledStates[51]);
                        s21Gain = Convert.ToBoolean(recalledStates[52]);
                        s22Gain = Convert.ToBoolean(recalledStates[53]);
                        s11Phase = Convert.ToBoolean(recalledStates[54]);
                        s12Phase = Convert.ToBoolean(recalledStates[55]);
                        s21Phase = Convert.ToBoolean(recalledStates[56]);
                        s22Phase = Convert.ToBoolean(recalledStates[57]);
                        // skipTextBoxes is set before the refresh calls that follow, so they run
                        // with it already true.
                        skipTextBoxes = true;
                        getSetUp();
                        getGridLines();
                        stopPlot();
                        clearScreen();
                        nullifyParameters();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.Title);
                }

            }


        }

        /// <summary>
        /// Toggles the frequency marker and rebuilds the display. It is ignored during calibration.
        /// </summary>
        private void buttonMeasureFreq_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {

                frequencyMarker = !(frequencyMarker);
                getSetUp();

            }

        }

        /// <summary>
        /// Toggles the gain marker and rebuilds the display. It is ignored during calibration.
        /// </summary>
        private void ch1DeltaV_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                gainMarker = !(gainMarker);
                getSetUp();

            }
        }

        /// <summary>
        /// Toggles the phase marker and rebuilds the display. It is ignored during calibration.
        /// </summary>
        private void ch2DeltaV_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                phaseMarker = !(phaseMarker);
                getSetUp();
            }
        }



        /// <summary>
        /// Entry point for the background calibration thread started from update.
        /// </summary>
        private void doCalibration()
        {


            calibrate.calibrateScope();
        }


        /// <summary>
        /// Timer tick handler; the object/EventArgs signature matches an EventHandler. Each call
        /// does four independent jobs in order: sweep progress, clock label, calibration progress
        /// text, and colour picker updates.
        /// </summary>
        public void update(object o, EventArgs sender)
        {
            // Progress is reported only below hardbasedTimingFrequencyThresold. Example: dataPoint
            // 250 of lowFreqFFtLength 1000 gives percent 25, shown as "Progress 25.0000%".
            if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
            {
                double percent = 100.0 * dataPoint / lowFreqFFtLength;
                labelProgressBar.Content = "Progress " + string.Format("{0:0.0000}", percent) + "%";
                sampleClock.Enabled = true;

                // The flag is cleared before performProcess so that later ticks do not process the
                // same collected data again. The savedGain null check holds processing back until
                // that array exists.
                if (dataHasBeenCollected && savedGain != null)
                {
                    dataHasBeenCollected = false;
                    performProcess();
                }
            }
            // The date string is left-aligned and padded to 155 characters. It changes at most
            // once per minute because only hours and minutes are shown.
            string time = string.Format("{0,-155}", DateTime.Now.ToString("'                  '" + "   dddd" + "  hh:mm tt" + "   MM-dd-yyyy"));

            // The label is written only when the text differs, so most ticks skip the UI update.
            if (previousTime != time)
            {
                labelTime.Content = time;
                previousTime = time;
            }

            if (Oscilloscope.scopeIsbeingcalibrated)
            {
                Oscilloscope.stopTheTimer = false;


                disableControls();
                // A new Thread object is created on every calibrating tick, but only the one
                // created on the first tick, while once is false, is started.
                Thread t = new Thread(doCalibration);
                if (!once)
                {
                    once = true;
                    mainGrid.Children.Remove(textBlockCal);
                    mainGrid.Children.Add(textBlockCal);
                    t.Start();
                    calibrate.calibrationIndex = 0;
                    textBlockCal.Text = textBlockCal.Text + "\n";

                    SignalGenerator.calibrationIsBeingDone = true;


                    // The 31 flags match calibration indices 0 to 30, and clearing them lets each
                    // comment be printed again in a new calibration run.
                    for (int droppedVariable = 0; droppedVariable < 31; droppedVariable++)
                    {
                        commentIsAlreadyWritten[droppedVariable] = false;
                    }

                }

                // Appends the comment for the current calibration step once. If the index jumped,
                // for example from 3 to 6, the comments for 4 and 5 are appended first, then 6, so
                // no step's text is lost between ticks.
                if (!commentIsAlreadyWritten[calibrate.calibrationIndex])
                {
                    if (calibrate.calibrationIndex - previousIndex > 1)
                    {
                        for (int droppedVariable = previousIndex + 1; droppedVariable < calibrate.calibrationIndex; droppedVariable++)
                        {
                            textBlockCal.Text = textBlockCal.Text + "\n" + calibrationWindow.comments[droppedVariable];
                            commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                        }
                    }
                    textBlockCal.Text = textBlockCal.Text + "\n" + calibrationWindow.comments[calibrate.calibrationIndex];
                    commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                    previousIndex = calibrate.calibrationIndex;
                }



                // Index 30 is the final step. The block clears the text, resets once and the
                // calibration flags so a later run starts fresh, then resets the instrument and
                // re-enables the controls.
                if (calibrate.calibrationIndex == 30)
                {
                    textBlockCal.Text = "";
                    once = false;
                    Oscilloscope.scopeIsbeingcalibrated = false;
                    calibrate.calibrationIndex = 0;
                    t.Abort();
                    SignalGenerator.calibrationIsBeingDone = false;
                    reset();
                    enableControls();
                    Oscilloscope.stopTheTimer = true;
                }
            }

            // While the picker is open, each tick copies its selected colour into whichever
            // targets are not yet done and repaints. Once the picker reports done, it is removed
            // and all four targets are marked done, so later ticks stop repainting.
            if (!ColorPicker.coloringIsDone)
            {
                refreshColors();
                refreshTheGainAndPhasePlot();

            }
            else
            {

                mainGrid.Children.Remove(c);
                screenColorIsDone = true;
                gridColorIsDone = true;
                gainColorIsDone = true;
                phaseColorIsDone = true;
            }

        }
        /// <summary>
        /// Applies c.SelectedColor to every target whose done flag is false. Gain and phase colours
        /// go only to the S-parameters whose ES flag is set, so selecting several ES flags
        /// recolours all of them at once. It then repaints the eight trace buttons from the current
        /// colours.
        /// </summary>
        private void refreshColors()
        {
            System.Console.WriteLine((Color)c.SelectedColor);
            if (ES11)
            {
                if (!gainColorIsDone)
                {
                    gainCS11 = (Color)c.SelectedColor;
                    getGainColor();
                    System.Console.WriteLine((Color)c.SelectedColor);
                }
                if (!phaseColorIsDone)
                {
                    phaseCS11 = (Color)c.SelectedColor;
                    getPhaseColor();
                }
            }

            if (ES21)
            {
                if (!gainColorIsDone)
                {
                    gainCS21 = (Color)c.SelectedColor;
                    getGainColor();
                }
                if (!phaseColorIsDone)
                {
                    phaseCS21 = (Color)c.SelectedColor;
                    getPhaseColor();
                }
            }

            if (ES12)
            {
                if (!gainColorIsDone)
                {
                    gainCS12 = (Color)c.SelectedColor;
                    getGainColor();
                }
                if (!phaseColorIsDone)
                {
                    phaseCS12 = (Color)c.SelectedColor;
                    getPhaseColor();
                }
            }

            if (ES22)
            {
                if (!gainColorIsDone)
                {
                    gainCS22 = (Color)c.SelectedColor;
                    getGainColor();
                }
                if (!phaseColorIsDone)
                {
                    phaseCS22 = (Color)c.SelectedColor;
                    getPhaseColor();
                }
            }

            if (!screenColorIsDone)
            {
                screenBrush = new SolidColorBrush((Color)c.SelectedColor);
                borderScreen.Background = screenBrush;
            }


            // Re-adding c after getGridLines makes the picker the last child of mainGrid again, so
            // it draws above the other children.
            if (!gridColorIsDone)
            {
                GColor = (Color)c.SelectedColor;
                getGridLines();
                mainGrid.Children.Remove(c);
                mainGrid.Children.Add(c);
            }
            // Each trace button shows its trace colour with black text when that trace is on, and
            // the shared off brush with white text when it is off.
            if (s11Gain)
            {
                SolidColorBrush brushS11Gain = new SolidColorBrush((Color)gainCS11);
                buttonS11Gain.Background = brushS11Gain;
                buttonS11Gain.Foreground = Brushes.Black;
            }
            else
            {
                buttonS11Gain.Background = paint.getOffBrush();
                buttonS11Gain.Foreground = Brushes.White;
            }


            if (s12Gain)
            {
                SolidColorBrush colorS12Gain = new SolidColorBrush((Color)gainCS12);
                buttonS12Gain.Background = colorS12Gain;
                buttonS12Gain.Foreground = Brushes.Black;
            }
            else
            {
                buttonS12Gain.Background = paint.getOffBrush();
                buttonS12Gain.Foreground = Brushes.White;
            }

            if (s21Gain)
            {
                SolidColorBrush colorS21Gain = new SolidColorBrush((Color)gainCS21);
                buttonS21Gain.Background = colorS21Gain;
                buttonS21Gain.Foreground = Brushes.Black;
            }
            else
            {
                buttonS21Gain.Background = paint.getOffBrush();
                buttonS21Gain.Foreground = Brushes.White;
            }

            if (s22Gain)
            {
                SolidColorBrush colorS22Gain = new SolidColorBrush((Color)gainCS22);
                buttonS22Gain.Background = colorS22Gain;
                buttonS22Gain.Foreground = Brushes.Black;
            }
            else
            {
                buttonS22Gain.Background = paint.getOffBrush();
                buttonS22Gain.Foreground = Brushes.White;
            }

            if (s11Phase)
            {
                SolidColorBrush colorS11Phase = new SolidColorBrush((Color)phaseCS11);
                buttonS11Phase.Background = colorS11Phase;
                buttonS11Phase.Foreground = Brushes.Black;
            }
            else
            {
                buttonS11Phase.Background = paint.getOffBrush();
                buttonS11Phase.Foreground = Brushes.White;
            }

            if (s12Phase)
            {
                SolidColorBrush colorS12Phase = new SolidColorBrush((Color)phaseCS12);
                buttonS12Phase.Background = colorS12Phase;
                buttonS12Phase.Foreground = Brushes.Black;
            }
            else
            {
                buttonS12Phase.Background = paint.getOffBrush();
                buttonS12Phase.Foreground = Brushes.White;
            }

            if (s21Phase)
            {
                SolidColorBrush colorS21Phase = new SolidColorBrush((Color)phaseCS21);
                buttonS21Phase.Background = colorS21Phase;
                buttonS21Phase.Foreground = Brushes.Black;
            }
            else
            {
                buttonS21Phase.Background = paint.getOffBrush();
                buttonS21Phase.Foreground = Brushes.White;
            }

            if (s22Phase)
            {
                SolidColorBrush colorS22Phase = new SolidColorBrush((Color)phaseCS22);
                buttonS22Phase.Background = colorS22Phase;
                buttonS22Phase.Foreground = Brushes.Black;
            }
            else
            {
                buttonS22Phase.Background = paint.getOffBrush();
                buttonS22Phase.Foreground = Brushes.White;
            }


        }
        /// <summary>
        /// Exports the measured sweep as .txt (semicolon-separated) or .csv, chosen by the
        /// extension of the file the user picks. Errors, including savedGain still being null, are
        /// reported in the catch.
        /// </summary>
        private void saveData_Click(object sender, RoutedEventArgs e)
        {

            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog dlg = new SaveFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + System.IO.Path.DirectorySeparatorChar + "PriveLia" + System.IO.Path.DirectorySeparatorChar;
                    dlg.Filter = "(*.txt)|*.txt|(*.csv)|*.csv";
                    dlg.FileName = "VNA_data.txt";
                    dlg.DefaultExt = ".txt";

                    Nullable<bool> result = dlg.ShowDialog();
                    if (result == true)
                    {
                        hideMenus();
                        string filename = dlg.FileName;
                        string extension = System.IO.Path.GetExtension(filename);
                        // count is one less than savedGain.Length, and it sets how many frequency
                        // rows are written. Example: 101 samples give count 100, so the .txt file
                        // has a header plus 100 rows, 101 lines in all.
                        int count = savedGain.Length - 1;
                        int countPlus1 = 1 + count;

                        if (extension.ToLower() == ".txt")
                        {
                            string[] data = new string[countPlus1];
                            data[0] = "Frequency (Hz); S11 Gain (dB); S11 Phase (°); S21 Gain (dB); S21 Phase (°); S22 Gain (dB); S22 Phase (°); S12 Gain (dB); S12 Phase (°) ";
                            // Row i+1 holds sample i: frequency to four decimals, then gain and
                            // phase to one decimal in the order S11, S21, S22, S12. This order
                            // matches the header.
                            for (int droppedVariable = 0; droppedVariable < count; droppedVariable++)
                            {
                                data[droppedVariable + 1] = string.Format("{0:0.0000}", savedFrequency[droppedVariable]) + ";" + string.Format("{0:0.0}", S11[droppedVariable]) + ";" + string.Format("{0:0.0}", P11[droppedVariable]) + ";" + string.Format("{0:0.0}", S21[droppedVariable]) + ";" + string.Format("{0:0.0}", P21[droppedVariable]) + ";" + string.Format("{0:0.0}", S22[droppedVariable]) + ";" + string.Format("{0:0.0}", P22[droppedVariable]) + ";" + string.Format("{0:0.0}", S12[droppedVariable]) + ";" + string.Format("{0:0.0}", P12[droppedVariable]);
                            }
                            System.IO.File.WriteAllLines(filename, data);
                        }
                        else
                        {
                            // The CSV header goes out first as one row of these nine names.
                            // totalEntries ends at 9, which is also where sample rows start in the
                            // data index space.
                            string[] columNames = new string[9] { "F (HZ)", "S11 Gain (dB)", "S11 Phase (°)", "S21 Gain (dB)", "S21 Phase (°)", "S22 Gain (dB)", "S22 Phase (°)", "S12 Gain (dB)", "S12 Phase (°)" };
                            using (CsvFileWriter writer = new CsvFileWriter(filename))
                            {
                                int totalEntries = 0;
                                while (totalEntries < 9)
                                {
                                    CsvRow row = new CsvRow();
                                    for (int droppedVariable = 0; droppedVariable < 9; droppedVariable++)
                                    {
                                        // The names contain no braces, so string.Format leaves
                                        // them unchanged; the index argument has no effect.
                                        row.Add(string.Format(Convert.ToString(columNames[totalEntries]), droppedVariable));
                                        totalEntries++;
                                    }
                                    writer.WriteRow(row);
                                }

                                // data is indexed by totalEntries, which starts at 9, so slots 0
                                // to 8 stay unused. Example: count 100 gives 9 + 900 = 909 slots,
                                // and rows cover samples 0 to 99.
                                count = totalEntries + 9 * count;
                                string[] data = new string[count];
                                while (totalEntries < count)
                                {
                                    // Each sample uses nine consecutive slots. At totalEntries 9
                                    // this gives sample 0, and at 18 it gives sample 1.
                                    int entryNumber = totalEntries / 9 - 1;

                                    data[totalEntries] = string.Format("{0:0.0000}", savedFrequency[entryNumber]);
                                    data[totalEntries + 1] = string.Format("{0:0.0}", S11[entryNumber]);
                                    data[totalEntries + 2] = string.Format("{0:0.0}", P11[entryNumber]);
                                    data[totalEntries + 3] = string.Format("{0:0.0}", S21[entryNumber]);
                                    data[totalEntries + 4] = string.Format("{0:0.0}", P21[entryNumber]);
                                    data[totalEntries + 5] = string.Format("{0:0.0}", S22[entryNumber]);
                                    data[totalEntries + 6] = string.Format("{0:0.0}", P22[entryNumber]);
                                    data[totalEntries + 7] = string.Format("{0:0.0}", S12[entryNumber]);
                                    data[totalEntries + 8] = string.Format("{0:0.0}", P12[entryNumber]);
                                    CsvRow row = new CsvRow();
                                    for (int droppedVariable = 0; droppedVariable < 9; droppedVariable++)
                                    {
                                        // Formatted numbers contain no braces, so string.Format
                                        // returns them unchanged. The inner loop advances
                                        // totalEntries by nine, one full row per pass.
                                        row.Add(string.Format(Convert.ToString(data[totalEntries]), droppedVariable));
                                        totalEntries++;
                                    }
                                    writer.WriteRow(row);

                                }

                            }


                        }
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Please make sure the file name is correct");
                }
            }
        }

        /// <summary>
        /// Writes the current sweep as a reference file. The layout is all gains, then all phases,
        /// then all impedances, each savedGain.Length long, followed by 18 parameter lines.
        /// </summary>
        private void buttonSaveRef_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog dlg = new SaveFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + System.IO.Path.DirectorySeparatorChar + "PriveLia" + System.IO.Path.DirectorySeparatorChar;
                    dlg.Filter = "(*.txt)|*.txt";
                    dlg.FileName = "FrequencyAnalyzerRefSignal.txt";
                    dlg.DefaultExt = ".txt";
                    Nullable<bool> result = dlg.ShowDialog();
                    if (result == true)
                    {

                        int arraySize = savedGain.Length;
                        int parameters = 18;
                        int size = 3 * arraySize;
                        // Parameters sit at fixed offsets past the three data blocks, which
                        // buttonLoadRef_Click reads back from the last 18 lines. Only offsets 4 to
                        // 11 are assigned.
                        string[] writeData = new string[size + parameters];
                        string filename = dlg.FileName;
                        for (int droppedVariable = 0; droppedVariable < arraySize; droppedVariable++)
                        {
                            writeData[droppedVariable] = Convert.ToString(savedGain[droppedVariable]);
                            writeData[droppedVariable + arraySize] = Convert.ToString(savedPhase[droppedVariable]);
                            writeData[droppedVariable + 2 * arraySize] = Convert.ToString(savedImpedance[droppedVariable]);
                        }





                        writeData[4 + size] = Convert.ToString(DCCoupled);
                        writeData[5 + size] = Convert.ToString(dwellTime);
                        writeData[6 + size] = Convert.ToString(measurementResolution);
                        writeData[7 + size] = Convert.ToString(startingFrequency);
                        writeData[8 + size] = Convert.ToString(stopFrequency);
                        writeData[9 + size] = Convert.ToString(sweepResolution);
                        // Amplitude and offset are read from the text boxes in volts and stored in
                        // millivolts. Example: "2" becomes 2000. A text box that does not parse
                        // throws and reaches the catch.
                        double peakToPeakAmplitudeInmV = 1000.0 * Convert.ToDouble(TextBoxSweepAmplitude.Text);
                        writeData[10 + size] = Convert.ToString(peakToPeakAmplitudeInmV);
                        double offsetInmV = 1000.0 * Convert.ToDouble(TextBoxSweepOffset.Text);
                        writeData[11 + size] = Convert.ToString(offsetInmV);


                        System.IO.File.WriteAllLines(filename, writeData);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.Title);
                }
            }

        }



        /// <summary>
        /// Removes the drawn reference trace.
        /// </summary>
        private void removeRefrenceResizedWindow_Click(object sender, RoutedEventArgs e)
        {

            removeRef();
        }

        /// <summary>
        /// Validates the start and stop frequency text first, and stops unless both pass and no
        /// calibration is running. getTextBoxes then refreshes the current settings that the
        /// reference parameters are compared against.
        /// </summary>
        private void buttonLoadRef_Click(object sender, RoutedEventArgs e)
        {
            getStartFrequency();
            if (!fault)
            {
                getStopFrequency();
            }
            if (!fault && !Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    getTextBoxes();
                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + System.IO.Path.DirectorySeparatorChar + "PriveLia" + System.IO.Path.DirectorySeparatorChar;
                    dlg.Filter = "(*.txt)|*.txt";
                    dlg.DefaultExt = ".txt";
                    Nullable<bool> result = dlg.ShowDialog();
                    if (result == true)
                    {
                        // Any previously drawn reference is removed before the new file is parsed,
                        // so it is gone even if parsing then fails.
                        removeRef();
                        string filename = dlg.FileName;
                        int entries = 0;
                        // The file is read once only to count lines, because the count of data
                        // lines is the total minus the 18 trailing parameter lines. Example: 321
                        // lines give 303 data values.
                        foreach (string line in File.ReadAllLines(filename))
                        {
                            entries++;
                        }

                        int numberOfParameters = 18;
                        int numberOfData = entries - numberOfParameters;
                        refData = new Double[numberOfData];
                        string[] refParameters = new string[numberOfParameters];
                        int indexCounter = 0;
                        foreach (string line in File.ReadAllLines(filename))
                        {
                            // Lines before the last 18 must be numbers, or Convert throws and the
                            // load stops in the catch.
                            if (indexCounter < numberOfData)
                            { refData[indexCounter] = Convert.ToDouble(line); }
                            else
                            { refParameters[indexCounter - numberOfData] = line; }
                            indexCounter++;
                        }

                        // Indices 4 to 11 mirror the offsets written by buttonSaveRef_Click. Each
                        // mismatch with the current setting shows its own message, but loading
                        // continues either way.
                        bool dcCoupling = Convert.ToBoolean(refParameters[4]);
                        if (dcCoupling != DCCoupled)
                        {
                            if (dcCoupling)
                            {
                                MessageBox.Show(" The reference plot used DC coupling.", Title);
                            }
                            else
                            {
                                MessageBox.Show(" The reference plot used AC coupling.", Title);
                            }
                        }
                        double refDwellTime = Convert.ToDouble(refParameters[5]);
                        if (refDwellTime != dwellTime)
                        {
                            MessageBox.Show(" The reference plot integration time was " + Convert.ToString(refDwellTime) + "ms.", Title);
                        }

                        double refMeasurementResolution = Convert.ToDouble(refParameters[6]);
                        if (refMeasurementResolution != measurementResolution)
                        {
                            MessageBox.Show(" The reference plot measurement resoultion was " + Convert.ToString(refMeasurementResolution) + "ppm.", Title);
                        }

                        double refStartFrequency = Convert.ToDouble(refParameters[7]);
                        if (refStartFrequency != startingFrequency)
                        {
                            MessageBox.Show(" The reference plot sweep start frequency was " + Convert.ToString(refStartFrequency) + "Hz.", Title);
                        }


                        double refStopFrequency = Convert.ToDouble(refParameters[8]);
                        if (refStopFrequency != stopFrequency)
                        {
                            MessageBox.Show(" The reference plot sweep stop frequency was " + Convert.ToString(refStopFrequency) + "Hz.", Title);
                        }


                        double refSweepResolution = Convert.ToDouble(refParameters[9]);
                        if (refSweepResolution != sweepResolution)
                        {
                            MessageBox.Show(" The reference plot sweep increment was " + Convert.ToString(refSweepResolution) + "%.", Title);
                        }


                        double refSweepAmplitude = Convert.ToDouble(refParameters[10]);
                        if (refSweepAmplitude != peakToPeakAmplitude)
                        {
                            // The stored amplitude is in millivolts and is divided by 1000 to show
                            // volts. Example: 2000 is shown as 2V.
                            MessageBox.Show(" The reference plot sweep signal amplitude was " + Convert.ToString(refSweepAmplitude / 1000.0) + "V.", Title);
                        }

                        double refSweepOffset = Convert.ToDouble(refParameters[11]);
                        if (refSweepOffset != offset)
                        {
                            MessageBox.Show(" The reference plot sweep signal offset was " + Convert.ToString(refSweepOffset / 1000.0) + "V.", Title);
                        }








                        // Draws the reference only after all mismatch messages have been
                        // dismissed.
                        loadRef();

                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.Title);
                }
            }


        }

        /// <summary>
        /// Segments of the reference trace, kept so removeRef can take them off mainGrid. Both
        /// arrays have the same length because loadRef allocates them together.
        /// </summary>
        private Line[] gainLineRef;
        private Line[] phaseLineRef;
        /// <summary>
        /// Splits refData into three equal blocks of gain, phase and impedance, then draws the gain
        /// and phase blocks as connected Line segments on mainGrid. The impedance block is split
        /// out but not drawn.
        /// </summary>
        private void loadRef()
        {

            int dataLength = refData.Length;
            // Integer division: 303 values give 101 points per block. Any remainder values at the
            // end of refData are ignored.
            int dataSize = dataLength / 3;
            gainLineRef = new Line[dataSize];
            phaseLineRef = new Line[dataSize];

            double[] gainRef = new Double[dataSize];
            double[] phaseRef = new Double[dataSize];
            double[] impedanceRef = new Double[dataSize];

            for (int droppedVariable = 0; droppedVariable < dataSize; droppedVariable++)
            {
                gainRef[droppedVariable] = refData[droppedVariable];
                phaseRef[droppedVariable] = refData[droppedVariable + dataSize];
                impedanceRef[droppedVariable] = refData[droppedVariable + 2 * dataSize];
            }
            SolidColorBrush colorGain = new SolidColorBrush((Color)gainC);
            SolidColorBrush colorPhase = new SolidColorBrush((Color)phaseC);

            double screenStartX = 0;
            double frequencyRatio = stopFrequency / plotStartFrequency;
            double logrithmicfrequencyRatio = Math.Log10(frequencyRatio);
            double startFrequencyRatio = startingFrequency / plotStartFrequency;
            double logarithmicStartFrequencyRatio = Math.Log10(startFrequencyRatio);
            // The trace's left edge is placed on the logarithmic axis that runs from
            // plotStartFrequency to stopFrequency. Example: plotStart 10, start 100 and stop 10000
            // give log10(10)/log10(1000) = 1/3, so the trace begins a third of screenWidth in from
            // the border.
            screenStartX = (screenWidth * logarithmicStartFrequencyRatio / logrithmicfrequencyRatio) + borderScreen.Margin.Left;
            double startX = screenStartX;
            double plotWidth = screenWidth - (screenStartX - borderScreen.Margin.Left);
            // Maps a value to pixels so that gainPlotTopScale sits at the top border and lower
            // values fall by screenHeight/gainRange per unit. Example: top 20, range 80 and height
            // 400 put -20 at 200 pixels below the top.
            double gainStartY = -screenHeight / gainRange * (gainRef[0] - gainPlotTopScale) + borderScreen.Margin.Top;

            // Points are clamped to the screen area between Margin.Top and Margin.Top plus
            // screenHeight, so out-of-range values draw along the edge. The phase clamp below
            // works the same way.
            if (gainStartY > screenHeight + borderScreen.Margin.Top)
            {
                gainStartY = screenHeight + borderScreen.Margin.Top;
            }
            if (gainStartY < borderScreen.Margin.Top)
            {
                gainStartY = borderScreen.Margin.Top;
            }
            double phaseStartY = -screenHeight / phaseRange * (phaseRef[0] - phasePlotTopScale) + borderScreen.Margin.Top;
            if (phaseStartY > screenHeight + borderScreen.Margin.Top)
            {
                phaseStartY = screenHeight + borderScreen.Margin.Top;
            }
            if (phaseStartY < borderScreen.Margin.Top)
            {
                phaseStartY = borderScreen.Margin.Top;
            }


            // Draws dataSize-1 segments. Each starts where the previous one ended, using startX
            // and the running start Y. Point m is spaced evenly over plotWidth with dataSize-2
            // intervals, so segment m ends at point m.
            for (int droppedVariable = 1; droppedVariable < dataSize; droppedVariable++)
            {
                int m = droppedVariable - 1;
                double stopX = 1.0 * m * plotWidth / (dataSize - 2) + screenStartX;
                // When gain or phase is hidden, its segments are not created and stay null in the
                // array. removeRef skips null entries.
                if (!removeGainFromThePlot)
                {
                    gainLineRef[m] = new Line();
                    gainLineRef[m].Stroke = colorGain;
                    gainLineRef[m].StrokeThickness = 1;
                    gainLineRef[m].X1 = startX;
                    gainLineRef[m].Y1 = gainStartY;
                    gainLineRef[m].X2 = stopX;
                    gainLineRef[m].Y2 = -screenHeight / gainRange * (gainRef[droppedVariable - 1] - gainPlotTopScale) + borderScreen.Margin.Top;
                    if (gainLineRef[m].Y2 > screenHeight + borderScreen.Margin.Top)
                    {
                        gainLineRef[m].Y2 = screenHeight + borderScreen.Margin.Top;
                    }
                    if (gainLineRef[m].Y2 < borderScreen.Margin.Top)
                    {
                        gainLineRef[m].Y2 = borderScreen.Margin.Top;
                    }
                    // Carries the clamped end point forward as the next segment's start, so the
                    // trace stays continuous.
                    gainStartY = gainLineRef[m].Y2;


                    mainGrid.Children.Add(gainLineRef[m]);
                }
                if (!removePhaseFromThePlot)
                {
                    phaseLineRef[m] = new Line();
                    phaseLineRef[m].Stroke = colorPhase;
                    phaseLineRef[m].StrokeThickness = 1;
                    phaseLineRef[m].X1 = startX;
                    phaseLineRef[m].Y1 = phaseStartY;
                    phaseLineRef[m].X2 = stopX;

                    phaseLineRef[m].Y2 = -screenHeight / phaseRange * (phaseRef[droppedVariable - 1] - phasePlotTopScale) + borderScreen.Margin.Top;
                    if (phaseLineRef[m].Y2 > screenHeight + borderScreen.Margin.Top)
                    {
                        phaseLineRef[m].Y2 = screenHeight + borderScreen.Margin.Top;
                    }
                    if (phaseLineRef[m].Y2 < borderScreen.Margin.Top)
                    {
                        phaseLineRef[m].Y2 = borderScreen.Margin.Top;
                    }
                    phaseStartY = phaseLineRef[m].Y2;



                    mainGrid.Children.Add(phaseLineRef[m]);
                }
                startX = stopX;

            }
            referenceIsLoaded = true;

        }



        /// <summary>
        /// Removes every non-null reference segment from mainGrid and clears referenceIsLoaded.
        /// With no reference drawn yet, only the flag changes.
        /// </summary>
        private void removeRef()
        {
            if (gainLineRef != null)
            {
                for (int droppedVariable = 0; droppedVariable < gainLineRef.Length; droppedVariable++)
                {
                    if (gainLineRef[droppedVariable] != null)
                    {
                        mainGrid.Children.Remove(gainLineRef[droppedVariable]);
                    }
                    if (phaseLineRef[droppedVariable] != null)
                    {
                        mainGrid.Children.Remove(phaseLineRef[droppedVariable]);
                    }

                }
            }

            referenceIsLoaded = false;
        }

        /// <summary>
        /// Stops plotting, then requests calibration unless one is already running or the setup is
        /// a demo. The update tick sees the flag and starts the calibration thread.
        /// </summary>
        private void buttonCalibrate_Click(object sender, RoutedEventArgs e)
        {

            stopPlot();
            if (!Oscilloscope.scopeIsbeingcalibrated && !calibrationWindow.setUpIsForDemo)
            {

                Oscilloscope.scopeIsbeingcalibrated = true;
            }
        }

        /// <summary>
        /// Asks the shell to open the manual document. Any failure, such as no registered handler,
        /// is silently ignored.
        /// </summary>
        private void help_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    System.Diagnostics.Process.Start("http://www.privelia.com/images/PriveLia/PDFs/Frequency%20Response%20Analyzer%20Manual.pdf");
                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Each colour button clears the shared done flag and its own target flag, then raises the
        /// picker c above the other mainGrid children. From then on update applies the picker's
        /// colour to that target every tick.
        /// </summary>
        private void screenColor_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            screenColorIsDone = false;

            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
        }

        private void gridColor_Click(object sender, RoutedEventArgs e)
        {

            ColorPicker.coloringIsDone = false;
            gridColorIsDone = false;

            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
        }

        private void ch1Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            gainColorIsDone = false;

            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
        }


        private void ch2Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            phaseColorIsDone = false;


            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
        }
        /// <summary>
        /// Toggles the fine grid, redraws the grid lines, then rebuilds the display. Unlike the
        /// other toggles, it also works during calibration.
        /// </summary>
        private void fineGrid_Click(object sender, RoutedEventArgs e)
        {
            fineGridIsOn = !(fineGridIsOn);
            getGridLines();
            getSetUp();
        }



    }
}
