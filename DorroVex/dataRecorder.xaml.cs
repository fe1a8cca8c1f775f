/*
 * Logs both oscilloscope channels as data sets, either by hardware timing or by a software
 * MicroTimer whose ticks each call SignalGenerator.generateData. A save starts in
 * buttonSaveData_Click, which sizes internallySavedData, then requestADataSet picks the buffer
 * start and raises startSaving. When dataSavingCanBeDoneNow comes up, update (run on each
 * timer.refresh) stores the set, writes it through recorderDataFile.save and requests the next
 * until the count is reached. A load runs recorderDataFile.load, turning volts back into byte
 * samples with the current ranges and bias, and raises loadSignal for the plotter. Closing unhooks
 * the handlers, ends any save and returns to hardware timing.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;

namespace DorroVex
{
    /// <summary>
    /// The Data Recorder window. It logs both channels over time with the oscilloscope's
    /// acquisition (SignalGenerator.generateData in logger mode), plots them with
    /// dataLoggerPlotter and OscilloscopeMouse, saves data sets to files and to
    /// internallySavedData (shown by dataRecorderSaveDataPlotter) and loads a file back as an
    /// overlay. Its statics are the recorder settings that the plotters and SignalGenerator read.
    /// </summary>
    public partial class dataRecorder : Window
    {
        // timing: time/div in ms, points between new and old data in a sweep, software timer
        public static double timeDiv = 1000;
        /// <summary>
        /// Points left blank between new and old data in a sweep; the text box accepts 0 to numData
        /// - 1.
        /// </summary>
        public static int sweepGap = 10;
        public static long maxMicroTimerInterval = 1000;
        public static long timeIntervalMultiplier = 1;
        /// <summary>
        /// Stride, in buffer samples, between recorded points; setTiming sets it, 1 under software
        /// timing, and saved files divide the sampling rate by it.
        /// </summary>
        public static int decimationFactor = 1;
        /// <summary>
        /// timerIsReady gates OnTimedEvent, microTimerIsEnabled is applied to the timer by update,
        /// and setTiming raises timingIsChanged and settingIsChanged.
        /// </summary>
        public static bool timerIsReady, microTimerIsEnabled, timingIsChanged, settingIsChanged;
        public static bool forSlowTimeDivsDoBitMapPlotting, reduceActivity;
        /// <summary>
        /// sweepIsStopped is toggled by Run/Stop, and update keeps the micro timer off while it is
        /// set.
        /// </summary>
        public static bool sweepIsStopped, singleDataHasBeenCaptured, saveDataAtTheSecondRecieve, dataIsTriggered;

        // traces and colours
        public static bool ch1Order = true;
        /// <summary>
        /// Trace selections per channel, read back from the check boxes by trace_Click and painted
        /// by getSetUp.
        /// </summary>
        public static bool ch1NormalBool = true, ch1MaxBool, ch1MinBool, ch1AverageBool;
        public static bool ch2NormalBool = true, ch2MaxBool, ch2MinBool, ch2AverageBool;
        /// <summary>
        /// Defaults only; the constructor replaces them with the oscilloscope's colours.
        /// </summary>
        public static Color ch1C = Colors.Yellow, ch2C = Colors.Cyan;
        public static Brush ch1NormalSignalColor = Brushes.Yellow, ch2NormalSignalColor = Brushes.Cyan;

        // cursors of dataRecorderMouse
        public static bool measureTime, meausreVoltCh1, meausreVoltCh2;
        public static bool Dch1MousePositionReset, Dch2MousePositionReset, Dch1SettinghasChanged, Dch2SettinghasChanged, DRresetIsDone;
        public static int scrollStartingPoint;

        // saving and loading
        public static bool startSaving, dataSavingCanBeDoneNow, autoSavingInProgress, cancelSavingAndLoading;
        /// <summary>
        /// loadSignal is raised once a file is parsed, plotTheDataSet by Plot Saved Data, and
        /// plotterWindowIsAdded keeps a single plotter window.
        /// </summary>
        public static bool loadSignal, plotTheDataSet, plotterWindowIsAdded;
        /// <summary>
        /// saveDataStartingPoint is the buffer index where the set begins;
        /// numberOfDataSetThatIsBeingSaved counts stored sets and is the row the next set goes
        /// into.
        /// </summary>
        public static int saveDataStartingPoint, numberOfDataSetThatIsBeingSaved;
        /// <summary>
        /// Buffers for the set being captured; requestADataSet reallocates them at numData before
        /// each set.
        /// </summary>
        public static byte[] ch1SignalThatIsbeingsaved = new byte[SignalGenerator.numData], ch2SignalThatIsbeingsaved = new byte[SignalGenerator.numData];
        public static byte[] ch1SignalThatIsbeingLoaded = new byte[0], ch2SignalThatIsbeingLoaded = new byte[0];
        /// <summary>
        /// One row per set: CH1's numData samples then CH2's when both are on, otherwise the single
        /// channel's samples from column 0.
        /// </summary>
        public static byte[,] internallySavedData = new byte[0, 0];

        // gains and offsets are the oscilloscope's
        public static bool ch1Gain1 { get { return Oscilloscope.ch1Gain1; } }
        public static bool ch1Gain4 { get { return Oscilloscope.ch1Gain4; } }
        public static bool ch2Gain1 { get { return Oscilloscope.ch2Gain1; } }
        public static bool ch2Gain4 { get { return Oscilloscope.ch2Gain4; } }
        /// <summary>
        /// Writes go straight through to the oscilloscope, so both windows share one position per
        /// channel.
        /// </summary>
        public static double ch1PositionAdustValue { get { return Oscilloscope.ch1PositionAdustValue; } set { Oscilloscope.ch1PositionAdustValue = value; } }
        public static double ch2PositionAdustValue { get { return Oscilloscope.ch2PositionAdustValue; } set { Oscilloscope.ch2PositionAdustValue = value; } }

        public static void changeGainsAndCalibrate()
        {
            Oscilloscope.changeGainsAndCalibrate();
        }

        /// <summary>
        /// Fires OnTimedEvent; its interval and enabled state are refreshed on every tick of
        /// update.
        /// </summary>
        private MicroTimer microTimer = new MicroTimer();
        private string saveFileName;
        /// <summary>
        /// Target number of sets; Cancel and a failed write zero it so update stops requesting
        /// more.
        /// </summary>
        private int numberOfDataSetsToSave;
        private Window savedDataPlotter;

        public dataRecorder()
        {
            InitializeComponent();
            Title = Menu.recorderTitle;
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;
            // The recorder draws with the oscilloscope's channel colours, not its own defaults.
            ch1C = Oscilloscope.ch1C;
            ch2C = Oscilloscope.ch2C;
            ch1NormalSignalColor = new SolidColorBrush(ch1C);
            ch2NormalSignalColor = new SolidColorBrush(ch2C);

            microTimer.MicroTimerElapsed += new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
            // The recorder shows the oscilloscope's channels; before the oscilloscope has been
            // opened none is on and the volts/div is index 0, so its start-up CH1 at 200 mV/div is used.
            if (!Oscilloscope.ch1On && !Oscilloscope.ch2On) { Oscilloscope.ch1On = true; Oscilloscope.ch1VDivIndex = 7; Oscilloscope.ch2VDivIndex = 7; }
            // Scaling is read after the start-up channel and volts/div above may have been set, so
            // the ranges reflect them.
            Oscilloscope.getScaling();
            // The recorder uses time/div steps from 21 upward; a faster step left by the
            // oscilloscope is raised to 21.
            if (Oscilloscope.timeDivIndex < 21) Oscilloscope.timeDivIndex = 21;
            setTiming();
            getSetUp();

            // update runs on each refresh tick; it is removed on close so the closed window gets
            // no more ticks.
            timer.refresh += update;
            this.Closed += (sender, e) =>
            {
                timer.refresh -= update;
                // The micro timer is stopped before its handler is detached.
                microTimer.Enabled = false;
                microTimer.MicroTimerElapsed -= new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
                timerIsReady = false;
                microTimerIsEnabled = false;
                // A save in progress ends with the window (as Cancel does).
                startSaving = false;
                autoSavingInProgress = false;
                // Back to hardware timing, as the oscilloscope leaves it (the spectrum analyzer
                // opens only then); 100 makes the next getsamplingRate set the timing up again.
                if (!SignalGenerator.hardwareBasedTiming) USBDevice.doMemorySizeTransfer();
                SignalGenerator.hardwareBasedTiming = true;
                Oscilloscope.previousTimeDivIndex = 100;
                // A plotter opened from this window closes with it.
                if (savedDataPlotter != null) savedDataPlotter.Close();
                // Clears the logger mode and asks the menu to rebuild its set-up.
                Menu.logger = false;
                Menu.menuSetUpNeedsToBeChanged = true;
            };
        }

        /// <summary>
        /// Software-timed acquisition: one point per tick, as the oscilloscope's micro timer does.
        /// </summary>
        private void OnTimedEvent(object sender, MicroTimerEventArgs timerEventArgs)
        {
            // A tick acquires only under software timing, once setTiming has run, when no USB
            // transfer was just sent and the previous point is done; other ticks are dropped, not
            // queued.
            if (!SignalGenerator.hardwareBasedTiming && timerIsReady && !USBDevice.justSent && SignalGenerator.dataHasBeenGenerated)
            {
                SignalGenerator.generateData();
            }
        }

        /// <summary>
        /// Applies the oscilloscope's time/div step: sampling rate, hardware or software timing,
        /// and the recorder's time/div (ms) and decimation.
        /// </summary>
        private void setTiming()
        {
            Oscilloscope.getTimeDiv();
            Oscilloscope.getsamplingRate();
            // Recording the step as applied pairs with the close handler's 100, which forces the
            // next getsamplingRate to set timing up again.
            Oscilloscope.previousTimeDivIndex = Oscilloscope.timeDivIndex;
            // Scaled by 1e6 into the recorder's ms.
            timeDiv = Oscilloscope.timeDiv / 1e6;
            // Software timing logs one point per tick (decimation 1: the file's rate is
            // samplingRate itself).
            decimationFactor = SignalGenerator.hardwareBasedTiming ? Math.Max(1, (int)Oscilloscope.reconstructionDecimationfactor) : 1;
            // dataLoggerPlotter and requestADataSet centre the hardware-timed screen on this point:
            // a triggered block's trigger, right after the pretrigger ring, or later where the
            // screen's halfNumData decimated samples before it would reach past the buffer's start.
            SignalGenerator.dataRecorderTriggerPoint = Math.Max(SignalGenerator.pretriggerSize, SignalGenerator.halfNumData * decimationFactor);
            // Only software timing runs the micro timer; update applies this flag on its next
            // tick.
            microTimerIsEnabled = !SignalGenerator.hardwareBasedTiming;
            timerIsReady = true;
            timingIsChanged = true;
            settingIsChanged = true;
            // Shows the step's value with the oscilloscope's unit, for example "2 s/div".
            labelTimeDiv.Content = Convert.ToString(Oscilloscope.timeDivVals[Oscilloscope.timeDivIndex]) + " " + Oscilloscope.timeLabelUnit + "/div";
        }

        private void update(object sender, EventArgs e)
        {
            // The interval follows the oscilloscope's, with 1 as the floor when it is not
            // positive.
            microTimer.Interval = Oscilloscope.microTimerInterval > 0 ? Oscilloscope.microTimerInterval : 1;
            // Stop halts software acquisition by disabling the timer.
            microTimer.Enabled = microTimerIsEnabled && !sweepIsStopped;

            // SignalGenerator has filled one data set: keep it and write it to the file.
            if (dataSavingCanBeDoneNow)
            {
                // Cleared before storing so each captured set is stored once.
                dataSavingCanBeDoneNow = false;
                storeTheDataSet();
                // With 3 sets: after the first store the count is 1 < 3 and another set is
                // requested; after the third, 3 = 3 and saving ends.
                if (numberOfDataSetThatIsBeingSaved < numberOfDataSetsToSave)
                {
                    requestADataSet();
                }
                else
                {
                    autoSavingInProgress = false;
                    labelSaving.Content = Convert.ToString(numberOfDataSetThatIsBeingSaved) + " data sets saved";
                }
            }
        }

        private void requestADataSet()
        {
            // Each set is numData points whatever the decimation.
            int length = SignalGenerator.numData;
            ch1SignalThatIsbeingsaved = new byte[length];
            ch2SignalThatIsbeingsaved = new byte[length];
            // Example with numData 1000, halfNumData 500, decimation 4 and memorySize 10000: a
            // trigger point of 8000 starts at 6000 and ends at 6000 + 999 × 4 = 9996; one of 9000
            // would end at 10996, so the start drops to 9999 − 3996 = 6003.
            saveDataStartingPoint = Math.Max(0, SignalGenerator.dataRecorderTriggerPoint - SignalGenerator.halfNumData * decimationFactor);
            if (saveDataStartingPoint + (length - 1) * decimationFactor >= SignalGenerator.memorySize)
                saveDataStartingPoint = SignalGenerator.memorySize - 1 - (length - 1) * decimationFactor;
            // Capture fills from the first sample, and startSaving is raised last, after the
            // buffers and start point are ready.
            SignalGenerator.dataCounter = 0;
            startSaving = true;
            labelSaving.Content = "saving data set " + Convert.ToString(numberOfDataSetThatIsBeingSaved + 1);
        }

        private void storeTheDataSet()
        {
            // Channel states are read at store time and must match the row layout set up in
            // buttonSaveData_Click.
            bool ch1 = Oscilloscope.ch1On, ch2 = Oscilloscope.ch2On;
            int length = ch1SignalThatIsbeingsaved.Length;
            int index = numberOfDataSetThatIsBeingSaved;
            for (int i = 0; i < length; i++)
            {
                if (ch1) internallySavedData[index, i] = ch1SignalThatIsbeingsaved[i];
                // CH2 goes after CH1's block when both are on, else at column 0.
                if (ch2) internallySavedData[index, (ch1 ? length : 0) + i] = ch2SignalThatIsbeingsaved[i];
            }
            // The set stays in internallySavedData and counts even if the file write below fails.
            numberOfDataSetThatIsBeingSaved++;

            string fileName = saveFileName;
            // With several sets, RecordedData.txt becomes RecordedData_1.txt, RecordedData_2.txt
            // and so on; a single set keeps the chosen name.
            if (numberOfDataSetsToSave > 1)
                fileName = Path.Combine(Path.GetDirectoryName(saveFileName), Path.GetFileNameWithoutExtension(saveFileName) + "_" + Convert.ToString(index + 1) + Path.GetExtension(saveFileName));
            try
            {
                // Dividing by the decimation gives the spacing of the recorded points; an off
                // channel is passed as null, so its column is left out.
                recorderDataFile.save(fileName, Title, SignalGenerator.samplingRate / decimationFactor,
                    ch1 ? ch1SignalThatIsbeingsaved : null, ch2 ? ch2SignalThatIsbeingsaved : null,
                    Oscilloscope.ch1RangeInVolts, Oscilloscope.ch2RangeInVolts, SignalGenerator.bias);
            }
            catch (Exception ex)
            {
                // Zeroing the target makes update stop requesting sets after the failed write.
                autoSavingInProgress = false;
                numberOfDataSetsToSave = 0;
                MessageBox.Show(ex.Message, Title);
            }
        }

        /// <summary>
        /// Paints the buttons from the settings.
        /// </summary>
        private void getSetUp()
        {
            // The button names the action it will take: Run when stopped.
            buttonStart.Content = sweepIsStopped ? "Run" : "Stop";
            buttonStart.Background = sweepIsStopped ? paint.getOffBrush() : paint.getOnBrush();
            buttonCh1Order.Content = ch1Order ? "CH2 On Front" : "CH1 On Front"; // ch1Order draws CH1 first, CH2 over it
            // The two timing buttons always show opposite states.
            buttonHardwareTiming.Background = SignalGenerator.hardwareBasedTiming ? paint.getOnBrush() : paint.getOffBrush();
            buttonSoftwareTiming.Background = SignalGenerator.hardwareBasedTiming ? paint.getOffBrush() : paint.getOnBrush();
            checkBoxCh1Normal.IsChecked = ch1NormalBool;
            checkBoxCh1Max.IsChecked = ch1MaxBool;
            checkBoxCh1Min.IsChecked = ch1MinBool;
            checkBoxCh1Average.IsChecked = ch1AverageBool;
            checkBoxCh2Normal.IsChecked = ch2NormalBool;
            checkBoxCh2Max.IsChecked = ch2MaxBool;
            checkBoxCh2Min.IsChecked = ch2MinBool;
            checkBoxCh2Average.IsChecked = ch2AverageBool;
            textBoxSweepGap.Text = Convert.ToString(sweepGap);
            // The cursor buttons show the oscilloscope's flags, which these windows share.
            buttonMeasureTime.Background = Oscilloscope.measureTime ? paint.getOnBrush() : paint.getOffBrush();
            buttonMeasureCh1.Background = Oscilloscope.meausreVoltCh1 ? paint.getOnBrush() : paint.getOffBrush();
            buttonMeasureCh2.Background = Oscilloscope.meausreVoltCh2 ? paint.getOnBrush() : paint.getOffBrush();
        }

        private void timeLess_Click(object sender, RoutedEventArgs e)
        {
            // Same lower bound of 21 as the constructor.
            if (Oscilloscope.timeDivIndex > 21) Oscilloscope.timeDivIndex--;
            setTiming();
            getSetUp();
        }

        private void timeMore_Click(object sender, RoutedEventArgs e)
        {
            // Stops at the last step of timeDivVals.
            if (Oscilloscope.timeDivIndex < Oscilloscope.timeDivVals.Length - 1) Oscilloscope.timeDivIndex++;
            setTiming();
            getSetUp();
        }

        private void buttonHardwareTiming_Click(object sender, RoutedEventArgs e)
        {
            // hardware timing runs up to the oscilloscope's step 27
            if (Oscilloscope.timeDivIndex > 27) Oscilloscope.timeDivIndex = 27;
            // These buttons do not set hardwareBasedTiming themselves; they move the step into
            // that mode's range and leave setTiming to apply it.
            setTiming();
            getSetUp();
        }

        private void buttonSoftwareTiming_Click(object sender, RoutedEventArgs e)
        {
            // Software timing starts at step 28, right after hardware timing's last step 27.
            if (Oscilloscope.timeDivIndex < 28) Oscilloscope.timeDivIndex = 28;
            setTiming();
            getSetUp();
        }

        private void textBoxSweepGap_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Return commits the typed value.
            if (e.Key != System.Windows.Input.Key.Return) return;
            int gap;
            // With numData 1000, gaps 0 to 999 are accepted; anything else, or non-numeric text,
            // is refused.
            if (int.TryParse(textBoxSweepGap.Text, out gap) && gap >= 0 && gap < SignalGenerator.numData)
            {
                sweepGap = gap;
                settingIsChanged = true;
            }
            else
            {
                MessageBox.Show("The sweep gap must be a whole number from 0 to " + Convert.ToString(SignalGenerator.numData - 1) + ".", Title);
            }
            // Repainting puts the current sweepGap back into the box when the entry was refused.
            getSetUp();
        }

        private void buttonStart_Click(object sender, RoutedEventArgs e)
        {
            // The timer change takes effect on update's next tick.
            sweepIsStopped = !sweepIsStopped;
            getSetUp();
        }

        private void buttonCh1Order_Click(object sender, RoutedEventArgs e)
        {
            // settingIsChanged lets the plotters redraw in the new order.
            ch1Order = !ch1Order;
            settingIsChanged = true;
            getSetUp();
        }

        /// <summary>
        /// Time and volt cursors: each button switches the oscilloscope's flag, from which
        /// OscilloscopeMouse draws the cursors and their readouts (logger time in ms).
        /// </summary>
        private void measure_Click(object sender, RoutedEventArgs e)
        {
            // Any sender that is neither the time nor the CH1 button toggles CH2.
            if (sender == buttonMeasureTime) Oscilloscope.measureTime = !Oscilloscope.measureTime;
            else if (sender == buttonMeasureCh1) Oscilloscope.meausreVoltCh1 = !Oscilloscope.meausreVoltCh1;
            else Oscilloscope.meausreVoltCh2 = !Oscilloscope.meausreVoltCh2;
            getSetUp();
        }

        private void trace_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable; comparing with true treats an unset box as off.
            ch1NormalBool = checkBoxCh1Normal.IsChecked == true;
            ch1MaxBool = checkBoxCh1Max.IsChecked == true;
            ch1MinBool = checkBoxCh1Min.IsChecked == true;
            ch1AverageBool = checkBoxCh1Average.IsChecked == true;
            ch2NormalBool = checkBoxCh2Normal.IsChecked == true;
            ch2MaxBool = checkBoxCh2Max.IsChecked == true;
            ch2MinBool = checkBoxCh2Min.IsChecked == true;
            ch2AverageBool = checkBoxCh2Average.IsChecked == true;
            settingIsChanged = true;
        }

        private void buttonSaveData_Click(object sender, RoutedEventArgs e)
        {
            int sets;
            // Refused before the dialog opens, so nothing changes on bad input.
            if (!int.TryParse(textBoxNumberOfDataSets.Text, out sets) || sets < 1)
            {
                MessageBox.Show("The number of data sets must be a whole number above 0.", Title);
                return;
            }
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
            dialog.FileName = "RecordedData";
            dialog.DefaultExt = ".txt";
            dialog.Filter = " .txt|*.txt|.m|*.m";
            // Cancelling the dialog leaves the previous save state untouched.
            if (dialog.ShowDialog() != true) return;
            saveFileName = dialog.FileName;
            numberOfDataSetsToSave = sets;
            numberOfDataSetThatIsBeingSaved = 0;
            // With numData 1000 and both channels on, each row is 2000 bytes; with one channel,
            // 1000.
            internallySavedData = new byte[sets, (Oscilloscope.ch1On && Oscilloscope.ch2On ? 2 : 1) * SignalGenerator.numData];
            // Auto-saving is flagged only for runs of more than one set.
            autoSavingInProgress = sets > 1;
            requestADataSet();
        }

        private void buttonPlotSavedData_Click(object sender, RoutedEventArgs e)
        {
            if (numberOfDataSetThatIsBeingSaved == 0)
            {
                MessageBox.Show("No data set has been saved yet.", Title);
                return;
            }
            // One plotter window is reused; later clicks only ask it to redraw.
            if (!plotterWindowIsAdded)
            {
                savedDataPlotter = new dataRecorderSaveDataPlotter();
                savedDataPlotter.Show();
                plotterWindowIsAdded = true;
            }
            plotTheDataSet = true;
        }

        private void buttonLoadData_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
            dialog.Filter = " .txt|*.txt|.m|*.m";
            dialog.DefaultExt = ".txt";
            if (dialog.ShowDialog() != true) return;
            try
            {
                byte[] ch1, ch2;
                // Volts are turned back into samples with the current ranges and bias, so a file
                // recorded at another range is rescaled to the present one.
                recorderDataFile.load(dialog.FileName, Oscilloscope.ch1RangeInVolts, Oscilloscope.ch2RangeInVolts, SignalGenerator.bias, out ch1, out ch2);
                // A channel missing from the file becomes an empty array, not null.
                ch1SignalThatIsbeingLoaded = ch1 ?? new byte[0];
                ch2SignalThatIsbeingLoaded = ch2 ?? new byte[0];
                // Clearing signalIsloaded makes the plotter take the new arrays.
                dataLoggerPlotter.signalIsloaded = false;
                loadSignal = true;
                labelSaving.Content = Path.GetFileName(dialog.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Title);
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            startSaving = false;
            autoSavingInProgress = false;
            numberOfDataSetsToSave = 0;
            loadSignal = false;
            // cancelSavingAndLoading tells other readers that the user cancelled.
            cancelSavingAndLoading = true;
            labelSaving.Content = "";
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void borderTitleBar_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The window has its own title bar, so dragging it moves the window.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed) DragMove();
        }
    }

    /// <summary>
    /// The recorder's data file, in the form dataRecorderSaveDataPlotter reads: a title line,
    /// "%Sampling Rate = X Hz", "%Number of Samples = N", the channels, a column header, then one
    /// line per sample with the time and the volts of each channel.
    /// </summary>
    public static class recorderDataFile
    {
        public static void save(string fileName, string title, double samplingRate, byte[] ch1, byte[] ch2, double ch1RangeInVolts, double ch2RangeInVolts, int bias)
        {
            // The sample count comes from whichever channel is present.
            byte[] any = ch1 ?? ch2;
            CultureInfo c = CultureInfo.InvariantCulture;
            using (StreamWriter w = new StreamWriter(fileName))
            {
                w.WriteLine("%" + title);
                // Invariant culture writes '.' decimals, so load reads them back on any locale.
                w.WriteLine("%Sampling Rate = " + samplingRate.ToString(c) + " Hz");
                w.WriteLine("%Number of Samples = " + Convert.ToString(any.Length, c));
                w.WriteLine("%Channels =" + (ch1 != null ? " CH1" : "") + (ch2 != null ? " CH2" : ""));
                w.WriteLine("%Time (s)" + (ch1 != null ? ", CH1 (V)" : "") + (ch2 != null ? ", CH2 (V)" : ""));
                for (int i = 0; i < any.Length; i++)
                {
                    // Time is the index over the rate: at 1000 Hz, sample 250 is at 0.25 s.
                    string line = (i / samplingRate).ToString(c);
                    // Volts are the range spread over 255 codes around the bias: range 5.1 V, bias
                    // 100, code 150 gives 5.1 / 255 × 50 = 1.0 V.
                    if (ch1 != null) line += ", " + (ch1RangeInVolts / 255.0 * (ch1[i] - bias)).ToString(c);
                    if (ch2 != null) line += ", " + (ch2RangeInVolts / 255.0 * (ch2[i] - bias)).ToString(c);
                    w.WriteLine(line);
                }
            }
        }

        public static void load(string fileName, double ch1RangeInVolts, double ch2RangeInVolts, int bias, out byte[] ch1, out byte[] ch2)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            string[] lines = File.ReadAllLines(fileName);
            int length = int.Parse(lines[2].Replace("%Number of Samples =", "").Trim(), c);
            // The channels line reads " CH1", " CH2" or " CH1 CH2", so a digit marks each channel.
            bool hasCh1 = lines[3].Contains("1"), hasCh2 = lines[3].Contains("2");
            ch1 = hasCh1 ? new byte[length] : null;
            ch2 = hasCh2 ? new byte[length] : null;
            for (int i = 0; i < length; i++)
            {
                // Fields are time, then CH1, then CH2; with CH2 alone its volts are at index 1.
                string[] fields = lines[5 + i].Split(',');
                if (hasCh1) ch1[i] = toSample(double.Parse(fields[1], c), ch1RangeInVolts, bias);
                if (hasCh2) ch2[i] = toSample(double.Parse(fields[hasCh1 ? 2 : 1], c), ch2RangeInVolts, bias);
            }
        }

        static byte toSample(double volts, double rangeInVolts, int bias)
        {
            // The inverse of save's scaling: 1.0 V at range 5.1 and bias 100 gives 1.0 × 255 / 5.1
            // + 100 = 150.
            double sample = Math.Round(volts * 255.0 / rangeInVolts + bias);
            // Out-of-range volts are clamped: 4.0 V there gives 300, stored as 255.
            return (byte)Math.Max(0, Math.Min(255, sample));
        }
    }
}
