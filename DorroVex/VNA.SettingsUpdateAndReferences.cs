/*
 * Saves and recalls display and sweep settings, exports measured S-parameter data, and saves and
 * loads reference traces, all as plain text files. Most click handlers first check that neither
 * the oscilloscope nor the analyser is being calibrated, and otherwise do nothing. The settings
 * and reference files are positional: the save and load handlers use the same line indices, so
 * both sides must change together. The update event handler reports low-frequency progress and
 * starts processing once new data has been collected. It also refreshes the clock label and
 * applies colours from the picker c while colouring is still open.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Windows.Media.Effects;
using CyUSB;
using Microsoft.Win32;
using System.Timers;

namespace DorroVex
{
    public partial class VNA : Window
    {

        /// <summary>
        /// Writes each setting on its own line at a fixed index, which recallSetting_Click reads
        /// back by the same position. Booleans and doubles go through Convert.ToString with the
        /// current culture. Colours and the screen brush are stored as their ToString text.
        /// </summary>
        private void saveSetting_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false)
            {
                try
                {
                    SaveFileDialog saveFile = new SaveFileDialog();
                    // The dialog starts in a PriveLia folder under the user's documents folder,
                    // but the user may pick any path.
                    saveFile.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + "PriveLia\\";

                    saveFile.Filter = "(*.txt)|*.txt";
                    saveFile.FileName = "VNASettings.txt";
                    saveFile.DefaultExt = ".txt";
                    // Nothing is written when the dialog is cancelled.
                    if (saveFile.ShowDialog() == true)
                    {
                        // Several of the 58 slots are never assigned. WriteAllLines writes those
                        // null slots as empty lines, so every later value keeps its line position.
                        string[] currentSettings = new string[58];
                        string path = saveFile.FileName;

                        currentSettings[0] = Convert.ToString(fineGridIsOn);
                        currentSettings[1] = Convert.ToString(gainCS11);
                        currentSettings[2] = Convert.ToString(gainCS21);
                        currentSettings[3] = Convert.ToString(gainCS22);
                        currentSettings[4] = Convert.ToString(gainCS12);
                        currentSettings[5] = Convert.ToString(gainMarker);
                        currentSettings[6] = Convert.ToString(frequencyMarker);
                        currentSettings[7] = Convert.ToString(DCCoupled);
                        currentSettings[8] = Convert.ToString(phaseMarker);
                        currentSettings[9] = Convert.ToString(smithChart);
                        currentSettings[10] = Convert.ToString(fitToSizePlot);
                        currentSettings[11] = Convert.ToString(ZsmithChart);
                        // blank line
                        // blank line 
                        // blank line
                        currentSettings[15] = Convert.ToString(startFrequencyMultiplier);
                        currentSettings[16] = Convert.ToString(stopFrequencyMultiplier);
                        currentSettings[17] = Convert.ToString(startingFrequency);
                        currentSettings[18] = Convert.ToString(stopFrequency);
                        currentSettings[19] = Convert.ToString(sweepResolution);
                        currentSettings[20] = Convert.ToString(peakToPeakAmplitude);
                        // blank line
                        currentSettings[22] = Convert.ToString(gainC);
                        currentSettings[23] = Convert.ToString(phaseC);
                        currentSettings[24] = Convert.ToString(screenBrush);
                        // blank line
                        currentSettings[26] = Convert.ToString(GColor);
                        currentSettings[27] = Convert.ToString(phaseCS11);
                        currentSettings[28] = Convert.ToString(phaseCS21);
                        currentSettings[29] = Convert.ToString(phaseCS22);
                        currentSettings[30] = Convert.ToString(phaseCS12);
                        currentSettings[31] = Convert.ToString(gainPlotTopScale);
                        currentSettings[32] = Convert.ToString(gainPlotBottom);
                        currentSettings[33] = Convert.ToString(phasePlotTopScale);
                        currentSettings[34] = Convert.ToString(phasePlotBottomScale);
                        currentSettings[35] = Convert.ToString(resistancePlotTopScale);
                        currentSettings[36] = Convert.ToString(resistancePlotBottomScale);
                        currentSettings[37] = Convert.ToString(capacitancePlotTopScale);
                        currentSettings[38] = Convert.ToString(capacitancePlotBottomScale);
                        currentSettings[39] = Convert.ToString(inductancePlotTopScale);
                        currentSettings[40] = Convert.ToString(inductancePlotBottomScale);
                        currentSettings[41] = Convert.ToString(gainRange);
                        currentSettings[42] = Convert.ToString(phaseRange);
                        currentSettings[46] = Convert.ToString(ES11);
                        currentSettings[47] = Convert.ToString(ES12);
                        currentSettings[48] = Convert.ToString(ES22);
                        currentSettings[49] = Convert.ToString(ES21);
                        currentSettings[50] = Convert.ToString(s11Gain);
                        currentSettings[51] = Convert.ToString(s12Gain);
                        currentSettings[52] = Convert.ToString(s21Gain);
                        currentSettings[53] = Convert.ToString(s22Gain);
                        currentSettings[54] = Convert.ToString(s11Phase);
                        currentSettings[55] = Convert.ToString(s12Phase);
                        currentSettings[56] = Convert.ToString(s21Phase);
                        currentSettings[57] = Convert.ToString(s22Phase);

                        // WriteAllLines creates or overwrites the file. Any I/O error goes to the
                        // catch below and is shown with the window title as caption.
                        File.WriteAllLines(path, currentSettings);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }
        /// <summary>
        /// Reads a file written by saveSetting_Click back into the same fields by index, then
        /// rebuilds the display. It is ignored unless graphIscomplete is also true.
        /// </summary>
        private void recallSetting_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false && graphIscomplete == true)
            {
                try
                {
                    OpenFileDialog saveFile = new OpenFileDialog();
                    saveFile.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + "PriveLia\\";
                    saveFile.Filter = "(*.txt)|*.txt";
                    saveFile.DefaultExt = ".txt";
                    Nullable<bool> result = saveFile.ShowDialog();
                    if (result == true)
                    {
                        string path = saveFile.FileName;

                        string[] currentSettings = new string[58];
                        int linePosition = 0;
                        foreach (string line in File.ReadAllLines(path))
                        {
                            currentSettings[linePosition] = line;
                            linePosition++;
                        }
                        // Each field is assigned as soon as its line converts, so a bad value
                        // stops the method part way. Fields before it already hold recalled
                        // values, and the redraw calls at the end are skipped.
                        fineGridIsOn = Convert.ToBoolean(currentSettings[0]);
                        gainCS11 = ColorConverter.getColor(currentSettings[1]);
                        gainCS21 = ColorConverter.getColor(currentSettings[2]);
                        gainCS22 = ColorConverter.getColor(currentSettings[3]);
                        gainCS12 = ColorConverter.getColor(currentSettings[4]);
                        gainMarker = Convert.ToBoolean(currentSettings[5]);
                        frequencyMarker = Convert.ToBoolean(currentSettings[6]);
                        DCCoupled = Convert.ToBoolean(currentSettings[7]);
                        phaseMarker = Convert.ToBoolean(currentSettings[8]);
                        smithChart = Convert.ToBoolean(currentSettings[9]);
                        fitToSizePlot = Convert.ToBoolean(currentSettings[10]);
                        ZsmithChart = Convert.ToBoolean(currentSettings[11]);
                        // blank line
                        // blank line 
                        // blank line
                        startFrequencyMultiplier = Convert.ToDouble(currentSettings[15]);
                        stopFrequencyMultiplier = Convert.ToDouble(currentSettings[16]);
                        startingFrequency = Convert.ToDouble(currentSettings[17]);
                        stopFrequency = Convert.ToDouble(currentSettings[18]);
                        sweepResolution = Convert.ToDouble(currentSettings[19]);
                        peakToPeakAmplitude = Convert.ToDouble(currentSettings[20]);
                        // blank line 
                        gainC = ColorConverter.getColor(currentSettings[22]);
                        phaseC = ColorConverter.getColor(currentSettings[23]);
                        // The screen colour was saved as brush text, so BrushConverter rebuilds
                        // it, and it is applied to borderScreen at once.
                        screenBrush = (SolidColorBrush)new BrushConverter().ConvertFromString(currentSettings[24]);
                        borderScreen.Background = screenBrush;
                        // blank line
                        GColor = ColorConverter.getColor(currentSettings[26]);
                        phaseCS11 = ColorConverter.getColor(currentSettings[27]);
                        phaseCS21 = ColorConverter.getColor(currentSettings[28]);
                        phaseCS22 = ColorConverter.getColor(currentSettings[29]);
                        phaseCS12 = ColorConverter.getColor(currentSettings[30]);
                        gainPlotTopScale = Convert.ToDouble(currentSettings[31]);
                        gainPlotBottom = Convert.ToDouble(currentSettings[32]);
                        phasePlotTopScale = Convert.ToDouble(currentSettings[33]);
                        phasePlotBottomScale = Convert.ToDouble(currentSettings[34]);
                        resistancePlotTopScale = Convert.ToDouble(currentSettings[35]);
                        resistancePlotBottomScale = Convert.ToDouble(currentSettings[36]);
                        capacitancePlotTopScale = Convert.ToDouble(currentSettings[37]);
                        capacitancePlotBottomScale = Convert.ToDouble(currentSettings[38]);
                        inductancePlotTopScale = Convert.ToDouble(currentSettings[39]);
                        inductancePlotBottomScale = Convert.ToDouble(currentSettings[40]);
                        gainRange = Convert.ToDouble(currentSettings[41]);
                        phaseRange = Convert.ToDouble(currentSettings[42]);
                        ES11 = Convert.ToBoolean(currentSettings[46]);
                        ES12 = Convert.ToBoolean(currentSettings[47]);
                        ES22 = Convert.ToBoolean(currentSettings[48]);
                        ES21 = Convert.ToBoolean(currentSettings[49]);
                        s11Gain = Convert.ToBoolean(currentSettings[50]);
                        s12Gain = Convert.ToBoolean(currentSettings[51]);
                        s21Gain = Convert.ToBoolean(currentSettings[52]);
                        s22Gain = Convert.ToBoolean(currentSettings[53]);
                        s11Phase = Convert.ToBoolean(currentSettings[54]);
                        s12Phase = Convert.ToBoolean(currentSettings[55]);
                        s21Phase = Convert.ToBoolean(currentSettings[56]);
                        s22Phase = Convert.ToBoolean(currentSettings[57]);
                        // All recalled values are in place before this sequence runs. Settings,
                        // grid lines and colours are reapplied first; then the plot is stopped,
                        // the screen cleared and parameters reset before updateScree.
                        skipTextBoxes = true;
                        getSetUp();
                        getGridLines();
                        // The recalled gain/phase colours reach the labels, as Reset Colors does.
                        getColors();
                        stopPlot();
                        clearScreen();
                        nullifyParameters();
                        updateScree();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }
        /// <summary>
        /// Toggles the frequency marker and lets getSetUp reapply the markers; a second click
        /// restores the previous state.
        /// </summary>
        private void buttonMeasureFreq_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false)
            {
                frequencyMarker = !frequencyMarker;
                getSetUp();
            }
        }
        /// <summary>
        /// Same pattern as the frequency marker, toggling gainMarker.
        /// </summary>
        private void ch1DeltaV_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false)
            {
                gainMarker = !gainMarker;
                getSetUp();
            }
        }
        /// <summary>
        /// Same pattern again, toggling phaseMarker.
        /// </summary>
        private void ch2DeltaV_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false)
            {
                phaseMarker = !phaseMarker;
                getSetUp();
            }
        }
        /// <summary>
        /// Only delegates to calibrate.calibrateScope; no calibration guard is checked here.
        /// </summary>
        private void doCalibration()
        {
            calibrate.calibrateScope();
        }
        /// <summary>
        /// Does three independent jobs on each call: low-frequency progress and processing, the
        /// clock label, and the colour picker. All three run on every call, so each must return
        /// quickly.
        /// </summary>
        public void update(Object o, EventArgs sender)
        {
            // Progress is shown only when the generator frequency is below
            // hardbasedTimingFrequencyThresold. For example, dataPoint 512 of lowFreqFFtLength
            // 2048 gives 100 × 512 / 2048 = 25, shown as "Progress 25.0000%". The double literal
            // comes first so the division is never an integer one.
            if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
            {
                double progress = 100d * dataPoint / lowFreqFFtLength;
                labelProgressBar.Content = "Progress " + string.Format("{0:0.0000}", progress) + "%";
                // sampleClock is enabled again on every call while the frequency stays below the
                // threshold.
                sampleClock.Enabled = true;
                // The flag is cleared before performProcess so that one collection is processed
                // once. Processing waits until savedGain exists.
                if (dataHasBeenCollected == true && savedGain != null)
                {
                    dataHasBeenCollected = false;
                    performProcess();
                }
            }
            // The date and time text gets literal leading spaces and is left-aligned in a
            // 155-character field. Its finest unit is the minute, so the comparison below changes
            // the label at most once a minute rather than on every call.
            string time = String.Format("{0,-155}", System.DateTime.Now.ToString("'                  '   dddd" + "  hh:mm tt   MM-dd-yyyy"));
            if (previousTime != time)
            {
                labelTime.Content = time;
                previousTime = time;
            }
            // While the picker is not done, its current colour is applied on every call, so the
            // screen follows the selection live. Once it is done, c is taken off mainGrid and all
            // four done flags are set.
            if (ColorPicker.coloringIsDone == false)
            {
                refreshColors();
                // The Smith chart is redrawn only on the Smith chart screen; on the S-parameter
                // screen it would replace the grid just drawn in the new colour.
                if (smithChart == true)
                {
                    refreshTheGainAndPhasePlotForSmithChart();
                    if (ZsmithChart == true)
                    {
                        getSmithChartZ();
                    }
                    else
                    {
                        getSmithChartY();
                    }
                }
                else
                {
                    refreshTheGainAndPhasePlotForSParameters();
                }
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
        /// Copies the picker's SelectedColor into each colour field whose done flag is still false,
        /// then repaints the eight trace buttons. Every parameter whose ES flag is true gets the
        /// same colour, so with ES11 and ES21 both set, one pick recolours both traces.
        /// </summary>
        private void refreshColors()
        {
            Console.WriteLine(c.SelectedColor);
            if (ES11 == true)
            {
                if (gainColorIsDone == false)
                {
                    gainCS11 = c.SelectedColor;
                    getGainColor();
                    Console.WriteLine(c.SelectedColor);
                }
                if (phaseColorIsDone == false)
                {
                    phaseCS11 = c.SelectedColor;
                    getPhaseColor();
                }
            }
            if (ES21 == true)
            {
                if (gainColorIsDone == false)
                {
                    gainCS21 = c.SelectedColor;
                    getGainColor();
                }
                if (phaseColorIsDone == false)
                {
                    phaseCS21 = c.SelectedColor;
                    getPhaseColor();
                }
            }
            if (ES12 == true)
            {
                if (gainColorIsDone == false)
                {
                    gainCS12 = c.SelectedColor;
                    getGainColor();
                }
                if (phaseColorIsDone == false)
                {
                    phaseCS12 = c.SelectedColor;
                    getPhaseColor();
                }
            }
            if (ES22 == true)
            {
                if (gainColorIsDone == false)
                {
                    gainCS22 = c.SelectedColor;
                    getGainColor();
                }
                if (phaseColorIsDone == false)
                {
                    phaseCS22 = c.SelectedColor;
                    getPhaseColor();
                }
            }
            // The screen brush is replaced, not edited, and set straight onto borderScreen.
            if (screenColorIsDone == false)
            {
                screenBrush = new SolidColorBrush(c.SelectedColor);
                borderScreen.Background = screenBrush;
            }
            if (gridColorIsDone == false)
            {
                GColor = c.SelectedColor;
                getGridLines();
                // After getGridLines redraws the grid, c is removed and added again. It becomes
                // mainGrid's last child and, with equal ZIndex, is rendered above the new grid
                // lines.
                mainGrid.Children.Remove(c);
                mainGrid.Children.Add(c);
            }
            // Each trace button shows its trace colour with black text when that trace is on. When
            // it is off, it shows the shared off brush with white text. A new brush is built on
            // each call, so a colour change shows at once.
            if (s11Gain == true)
            {
                SolidColorBrush gainC11 = new SolidColorBrush(gainCS11);
                buttonS11Gain.Background = gainC11;
                buttonS11Gain.Foreground = Brushes.Black;
            }
            else
            {
                buttonS11Gain.Background = paint.getOffBrush();
                buttonS11Gain.Foreground = Brushes.White;
            }
            if (s12Gain == true)
            {
                SolidColorBrush gainC12 = new SolidColorBrush(gainCS12);
                buttonS12Gain.Background = gainC12;
                buttonS12Gain.Foreground = Brushes.Black;
            }
            else
            {
                buttonS12Gain.Background = paint.getOffBrush();
                buttonS12Gain.Foreground = Brushes.White;
            }
            if (s21Gain == true)
            {
                SolidColorBrush gainC21 = new SolidColorBrush(gainCS21);
                buttonS21Gain.Background = gainC21;
                buttonS21Gain.Foreground = Brushes.Black;
            }
            else
            {
                buttonS21Gain.Background = paint.getOffBrush();
                buttonS21Gain.Foreground = Brushes.White;
            }
            if (s22Gain == true)
            {
                SolidColorBrush gainC22 = new SolidColorBrush(gainCS22);
                buttonS22Gain.Background = gainC22;
                buttonS22Gain.Foreground = Brushes.Black;
            }
            else
            {
                buttonS22Gain.Background = paint.getOffBrush();
                buttonS22Gain.Foreground = Brushes.White;
            }
            if (s11Phase == true)
            {
                SolidColorBrush phaseC11 = new SolidColorBrush(phaseCS11);
                buttonS11Phase.Background = phaseC11;
                buttonS11Phase.Foreground = Brushes.Black;
            }
            else
            {
                buttonS11Phase.Background = paint.getOffBrush();
                buttonS11Phase.Foreground = Brushes.White;
            }
            if (s12Phase == true)
            {
                SolidColorBrush phaseC12 = new SolidColorBrush(phaseCS12);
                buttonS12Phase.Background = phaseC12;
                buttonS12Phase.Foreground = Brushes.Black;
            }
            else
            {
                buttonS12Phase.Background = paint.getOffBrush();
                buttonS12Phase.Foreground = Brushes.White;
            }
            if (s21Phase == true)
            {
                SolidColorBrush phaseC21 = new SolidColorBrush(phaseCS21);
                buttonS21Phase.Background = phaseC21;
                buttonS21Phase.Foreground = Brushes.Black;
            }
            else
            {
                buttonS21Phase.Background = paint.getOffBrush();
                buttonS21Phase.Foreground = Brushes.White;
            }
            if (s22Phase == true)
            {
                SolidColorBrush phaseC22 = new SolidColorBrush(phaseCS22);
                buttonS22Phase.Background = phaseC22;
                buttonS22Phase.Foreground = Brushes.Black;
            }
            else
            {
                buttonS22Phase.Background = paint.getOffBrush();
                buttonS22Phase.Foreground = Brushes.White;
            }
        }
        /// <summary>
        /// Exports frequency, amplitude and phase columns. A .txt name gives semicolon-separated
        /// lines, and any other extension takes the CSV path. If savedGain is null, its Length
        /// access throws and the catch reports it.
        /// </summary>
        private void saveData_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false)
            {
                try
                {
                    SaveFileDialog saveFile = new SaveFileDialog();
                    saveFile.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + "PriveLia\\";
                    saveFile.Filter = "(*.txt)|*.txt|(*.csv)|*.csv";
                    saveFile.FileName = "VNA_data.txt";
                    saveFile.DefaultExt = ".txt";
                    Nullable<bool> result = saveFile.ShowDialog();
                    if (result == true)
                    {
                        // Menus are hidden as soon as a file is chosen, before anything is
                        // written.
                        hideMenus();
                        string path = saveFile.FileName;

                        string extension = System.IO.Path.GetExtension(path).ToLower();
                        // One fewer row than savedGain.Length is exported, so the last point is
                        // never written. lineCount adds one line for the header.
                        // A parameter not yet measured (null) leaves its columns empty.
                        int dataLength = savedGain.Length - 1;
                        int lineCount = 1 + dataLength;
                        if (extension == ".txt")
                        {
                            // The header takes slot 0, so point k lands in slot k + 1. Columns run
                            // S11, S21, S22, S12, each as amplitude then phase. Frequency gets
                            // four decimals and the rest one, so 1500 and -3.27 are written as
                            // 1500.0000 and -3.3.
                            string[] data = new string[lineCount];
                            data[0] = "Frequency (Hz); S11 Amplitude (dB); S11 Phase (°); S21 Amplitude (dB); S21 Phase (°); S22 Amplitude (dB); S22 Phase (°); S12 Amplitude (dB); S12 Phase (°) ";
                            for (int line = 0; line < dataLength; line++)
                            {
                                data[line + 1] =
                                    string.Format("{0:0.0000}", savedFrequency[line]) + ";" +
                                    string.Format("{0:0.0}", S11?[line]) + ";" + string.Format("{0:0.0}", P11?[line]) + ";" +
                                    string.Format("{0:0.0}", S21?[line]) + ";" + string.Format("{0:0.0}", P21?[line]) + ";" +
                                    string.Format("{0:0.0}", S22?[line]) + ";" + string.Format("{0:0.0}", P22?[line]) + ";" +
                                    string.Format("{0:0.0}", S12?[line]) + ";" + string.Format("{0:0.0}", P12?[line]);
                            }
                            File.WriteAllLines(path, data);
                        }
                        else
                        {
                            using (var w = new CsvFileWriter(path))
                            {
                                int lineNumber = 0;
                                string[] dataTitle = new string[9];
                                dataTitle[0] = "F (HZ)";
                                dataTitle[1] = "S11 Amplitude (dB)";
                                dataTitle[2] = "S11 Phase (°)";
                                dataTitle[3] = "S21 Amplitude (dB)";
                                dataTitle[4] = "S21 Phase (°)";
                                dataTitle[5] = "S22 Amplitude (dB)";
                                dataTitle[6] = "S22 Phase (°)";
                                dataTitle[7] = "S12 Amplitude (dB)";
                                dataTitle[8] = "S12 Phase (°)";
                                // This loop runs once. The inner loop adds all nine titles and
                                // leaves lineNumber at 9. The titles hold no format items, so
                                // string.Format returns them unchanged and j is not used.
                                while (lineNumber < 9)
                                {
                                    var rowTitle = new CsvRow();
                                    for (int j = 0; j < 9; j++)
                                    {
                                        rowTitle.Add(string.Format(dataTitle[lineNumber], j));
                                        lineNumber++;
                                    }
                                    w.WriteRow(rowTitle);
                                }
                                // csvData is indexed by the running lineNumber, so its first nine
                                // slots stay unused and each row fills the next nine. For example,
                                // dataLength 3 gives dataFinish 9 + 27 = 36, with rows starting at
                                // 9, 18 and 27.
                                int dataFinish = lineNumber + 9 * dataLength;
                                string[] csvData = new string[dataFinish];

                                while (lineNumber < dataFinish)
                                {
                                    // lineNumber is a multiple of nine at the top of each pass, so
                                    // 9 maps to point 0 and 18 to point 1; the minus one skips the
                                    // header block.
                                    int dataNumber = lineNumber / 9 - 1;
                                    csvData[lineNumber] = string.Format("{0:0.0000}", savedFrequency[dataNumber]);
                                    csvData[lineNumber + 1] = string.Format("{0:0.0}", S11?[dataNumber]);
                                    csvData[lineNumber + 2] = string.Format("{0:0.0}", P11?[dataNumber]);
                                    csvData[lineNumber + 3] = string.Format("{0:0.0}", S21?[dataNumber]);
                                    csvData[lineNumber + 4] = string.Format("{0:0.0}", P21?[dataNumber]);
                                    csvData[lineNumber + 5] = string.Format("{0:0.0}", S22?[dataNumber]);
                                    csvData[lineNumber + 6] = string.Format("{0:0.0}", P22?[dataNumber]);
                                    csvData[lineNumber + 7] = string.Format("{0:0.0}", S12?[dataNumber]);
                                    csvData[lineNumber + 8] = string.Format("{0:0.0}", P12?[dataNumber]);
                                    var row = new CsvRow();
                                    for (int j = 0; j < 9; j++)
                                    {
                                        // The value strings contain no braces, so using them as
                                        // format strings returns them unchanged.
                                        row.Add(string.Format(csvData[lineNumber], j));
                                        lineNumber++;
                                    }
                                    w.WriteRow(row);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The second argument is the message box caption, not part of the message.
                    MessageBox.Show(ex.Message, "Please make sure the file name is correct.");
                }
            }
        }
        /// <summary>
        /// Writes three blocks of savedGain.Length lines each: gain, phase, then the impedance real
        /// part. An 18-line preamble follows, in which only offsets 4, 7, 8, 9 and 10 are set and
        /// the rest are written as empty lines. buttonLoadRef_Click reads the preamble at these
        /// same offsets.
        /// </summary>
        private void buttonSaveRef_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false)
            {
                try
                {
                    SaveFileDialog saveFile = new SaveFileDialog();
                    saveFile.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + "PriveLia\\";
                    saveFile.Filter = "(*.txt)|*.txt";
                    saveFile.FileName = "VNARefSignal.txt";
                    saveFile.DefaultExt = ".txt";
                    Nullable<bool> result = saveFile.ShowDialog();
                    if (result == true)
                    {
                        int dataLine = savedGain.Length;
                        int preambleLine = 18;
                        int fullSize = 3 * dataLine;
                        string[] refValues = new string[fullSize + preambleLine];
                        string path = saveFile.FileName;

                        for (int i = 0; i < dataLine; i++)
                        {
                            // savedPhase and savedImpedanceRealPart are read with the same index,
                            // so each must be at least as long as savedGain or this loop throws.
                            refValues[i] = Convert.ToString(savedGain[i]);
                            refValues[i + dataLine] = Convert.ToString(savedPhase[i]);
                            refValues[i + 2 * dataLine] = Convert.ToString(savedImpedanceRealPart[i]);
                        }
                        refValues[4 + fullSize] = Convert.ToString(DCCoupled);
                        refValues[7 + fullSize] = Convert.ToString(startingFrequency);
                        refValues[8 + fullSize] = Convert.ToString(stopFrequency);
                        refValues[9 + fullSize] = Convert.ToString(sweepResolution);
                        // The amplitude comes from the text box, not from peakToPeakAmplitude, and
                        // is stored times 1000, so 0.5 in the box is saved as 500. Text that does
                        // not parse throws before the file is written.
                        double peakToPeakAmplitudeV = 1000 * Convert.ToDouble(TextBoxSweepAmplitude.Text);
                        refValues[10 + fullSize] = Convert.ToString(peakToPeakAmplitudeV);
                        File.WriteAllLines(path, refValues);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }
        /// <summary>
        /// Removes the reference trace through removeRef; unlike the other handlers, no calibration
        /// check is made.
        /// </summary>
        private void removeRefrenceResizedWindow_Click(object sender, RoutedEventArgs e)
        {
            removeRef();
        }
        /// <summary>
        /// Loads a file laid out as buttonSaveRef_Click writes it and keeps its numeric block in
        /// refData. It warns, without stopping, about each preamble setting that differs from the
        /// present one, then calls loadRef.
        /// </summary>
        private void buttonLoadRef_Click(object sender, RoutedEventArgs e)
        {

            // The start and stop boxes are parsed first. fault stays true when either one fails,
            // and then no file dialog opens. It is cleared first, so only the boxes' present
            // entries decide.
            fault = false;
            getStartFrequency();
            if (fault == false)
            {
                getStopFrequency();
            }
            if (fault == false && Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false)
            {
                try
                {
                    getTextBoxes();
                    OpenFileDialog saveFile = new OpenFileDialog();
                    saveFile.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + "PriveLia\\";
                    saveFile.Filter = "(*.txt)|*.txt";
                    saveFile.DefaultExt = ".txt";
                    Nullable<bool> result = saveFile.ShowDialog();
                    if (result == true)
                    {
                        // The present reference is removed as soon as a file is picked, so a file
                        // that then fails to parse leaves no reference shown.
                        removeRef();
                        string path = saveFile.FileName;
                        int lineCount = 0;
                        foreach (string line in File.ReadAllLines(path))
                        {
                            lineCount++;
                        }
                        // The first pass only counts lines; every line before the last 18 counts
                        // as data. For a 318-line file, dataLine is 300, so refData holds the
                        // gain, phase and impedance blocks of 100 each back to back. A file under
                        // 18 lines makes dataLine negative, and the allocation throws into the
                        // catch.
                        int preambleLine = 18;
                        int dataLine = lineCount - preambleLine;
                        refData = new double[dataLine];

                        string[] refValues = new string[preambleLine];

                        int linePosition = 0;
                        foreach (string line in File.ReadAllLines(path))
                        {
                            if (linePosition < dataLine)
                            {
                                refData[linePosition] = Convert.ToDouble(line);
                            }
                            else
                            {
                                refValues[linePosition - dataLine] = line;
                            }
                            linePosition++;
                        }
                        // Each mismatch only shows a message; the current coupling setting is left
                        // unchanged.
                        bool dataDCCoupled = Convert.ToBoolean(refValues[4]);
                        if (dataDCCoupled != DCCoupled)
                        {
                            if (dataDCCoupled)
                            {
                                MessageBox.Show(" The reference plot used DC coupling.", Title);
                            }
                            else
                            {
                                MessageBox.Show(" The reference plot used AC coupling.", Title);
                            }
                        }
                        double refStartingFrequency = Convert.ToDouble(refValues[7]);
                        // The comparison is textual: the stored Hz value is divided by the current
                        // multiplier and its string compared with the box. For example, 10000 /
                        // 1000 gives "10", which matches "10" but not "10.0", so the same value
                        // typed differently still shows the message.
                        if (Convert.ToString(refStartingFrequency / startFrequencyMultiplier) != TextBoxStartFreq.Text)
                        {
                            MessageBox.Show(" The reference plot sweep start frequency was " + refValues[7] + "Hz.", Title);
                        }
                        double refStopFrequency = Convert.ToDouble(refValues[8]);
                        if (Convert.ToString(refStopFrequency / stopFrequencyMultiplier) != TextBoxStopFreq.Text)
                        {
                            MessageBox.Show(" The reference plot sweep stop frequency was " + refValues[8] + "Hz.", Title);
                        }
                        // refSweepResolution is parsed only so that a non-numeric line throws; the
                        // comparison uses the raw text.
                        double refSweepResolution = Convert.ToDouble(refValues[9]);
                        if (refValues[9] != TextBoxSweepResolution.Text)
                        {
                            MessageBox.Show(" The reference plot sweep increment was " + refValues[9] + "%.", Title);
                        }
                        double refSignalAmplitude = Convert.ToDouble(refValues[10]);
                        // Dividing by 1000 undoes the scaling applied on saving, so 500 becomes
                        // "0.5" and is compared with the box text.
                        if (Convert.ToString(refSignalAmplitude / 1000) != TextBoxSweepAmplitude.Text)
                        {
                            MessageBox.Show(" The reference plot sweep signal amplitude was " + Convert.ToString(refSignalAmplitude / 1000) + "V.", Title);
                        }
                        // loadRef runs whether or not any warning was shown.
                        loadRef();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }
    }
}
