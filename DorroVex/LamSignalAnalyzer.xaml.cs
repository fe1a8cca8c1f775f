/*
 * Runs a WPF window that, on every timer tick, reads a two-channel capture from the USB device and
 * shows either power figures at two frequencies or burst timing for channel 1. Each tick, update
 * copies the interleaved USB buffer into SignalGenerator.data1 and data2 through getData, then
 * calls doPowerTests or doBurstTests. doPowerTests runs getTransferFunction at each rough
 * frequency: the reference FFT finds the peak bin and stores it in maxIndexBin, and the comparing
 * FFT reads that same bin. These methods pass results through instance fields such as phase,
 * maxAmplitude and calculatedFrequency rather than return values, so their call order matters.
 * reset reprograms gains, clocks and the sampling rate on the device, and calibration runs on its
 * own thread while update streams its progress text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;
using Microsoft.Win32;  //has the SaveFileDialog
using System.Windows.Media.Imaging; //Used to save the graphics in different formats.
using System.Windows.Input;  //used for mouse left button to drag the window.
using System.Threading;  
using System.Printing;
using System.IO;
using System.Diagnostics;

namespace DorroVex {
    /// <summary>
    /// Interaction logic for LamSignalAnalyzer.xaml
    /// </summary>
    public partial class LamSignalAnalyzer : Window {
        //------------------
        String previousTime="";
        /// <summary>
        /// Below this frequency, the reference analysis skips the peak search and takes bin 1
        /// (interleaved index 2) directly.
        /// </summary>
        double hardbasedTimingFrequencyThresold = 1;
        /// <summary>
        /// Set by the reference analysis as the whole part of frequency / SignalGenerator.Nyquist;
        /// getTransferFunction flips the phase sign when it is odd.
        /// </summary>
        int nyquistNumberOfFolds = 1;
        /// <summary>
        /// Output of the calculateAmplitudeAndPhase methods, read by getTransferFunction right
        /// after each call and scaled to volts there.
        /// </summary>
        double maxAmplitude = 1;
        /// <summary>
        /// Fraction of the FFT length used as the half-width of the peak search window; 0.2 with
        /// 4096 samples gives ±819 interleaved entries.
        /// </summary>
        double maxFrequencyError = 0.2;
        /// <summary>
        /// Number of samples copied from data1/data2 into each FFT, so the capture buffers must
        /// hold at least this many samples.
        /// </summary>
        int fftLength = 4096;
        /// <summary>
        /// Volts per division, indexed by Oscilloscope.ch1VDivIndex and ch2VDivIndex; index 10, set
        /// by reset, gives 2.0 V.
        /// </summary>
        double[] voltVals = new double[] { 1.0 / 1000, 2.0 / 1000, 5.0 / 1000, 10.0 / 1000, 20.0 / 1000, 50.0 / 1000, 100.0 / 1000, 200.0 / 1000, 500.0 / 1000, 1.0, 2.0 };  //11 elements
        int[] NVals = new int[] { 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024 };  //there is now way to set these values, only 4, 8, ..., 512, 1024 are available. (2*2, 4*2, ..., 512*2, 1024*2 decimation)
        double previousWindowWidth = 920;
        double previousWindowHeight = 720;
        /// <summary>
        /// Index into the interleaved real/imaginary FFT array (entry l is bin l/2) of the
        /// reference peak; the comparing analysis reads the same entry so both channels are
        /// measured at one frequency.
        /// </summary>
        int maxIndexBin = 0;
        int previousIndex = 0; //Used for the text block when commenting the calibration process.
        /// <summary>
        /// Multiplies the measured current phase in doPowerTests; it is replaced whenever the text
        /// box holds a number.
        /// </summary>
        double currentFactor=1;
        /// <summary>
        /// Selects which analysis update runs each tick: true for power, false for burst.
        /// </summary>
        bool powerTest = true;
        /// <summary>
        /// Set when a calibration run has been started, so update starts the calibration thread and
        /// clears the flags only once per run.
        /// </summary>
        bool once = false;
        bool LamWindowIsMaximized = false;
        /// <summary>
        /// One flag per calibration step, indices 0 to 30, marking which progress comments are
        /// already in the text block.
        /// </summary>
        bool[] commentIsAlreadyWritten = new bool[31];
        /// <summary>
        /// Rough frequencies that center the FFT peak searches; frequency1/frequency2 are reset to
        /// them and then replaced by measured values.
        /// </summary>
        double signal1RoughFrequency = 400000;
        double signal2RoughFrequency = 13560000;
        double ch1ProbeSetting=1;
        double ch2ProbeSetting=1;
        /// <summary>
        /// Holds a negative width left over when labelTime would shrink below zero, so that growing
        /// the window back restores the original width.
        /// </summary>
        double labelWidthShortage = 0;
        /// <summary>
        /// Shared outputs of the reference/comparing analyses: phase in radians from Math.Atan2,
        /// and the frequency of the peak bin.
        /// </summary>
        double phase=0;
        double calculatedFrequency=0;
        double ch1Amplitude=0;
        double ch1Phase=0;
        double ch2Amplitude=0;
        double ch2Phase=0;
        /// <summary>
        /// Negative height carried over when mainGrid would shrink below zero, used in the same way
        /// as labelWidthShortage.
        /// </summary>
        double mainGridHeightShortage = 0;
        /// <summary>
        /// Latest power-test results for the two frequencies; phases are in degrees.
        /// </summary>
        double frequency1 = 1, frequency2 = 1;
        double frequency1VoltageAmplitude = 1, frequency2VoltageAmplitude = 1;
        double frequency1CurrentAmplitude = 1, frequency2CurrentAmplitude = 1;
        double frequency1VoltagePhase, frequency2VoltagePhase;
        double frequency1CurrentPhase, frequency2CurrentPhase;
        /// <summary>
        /// Real power per frequency, V·I·cos(Δφ), filled by doPowerTests.
        /// </summary>
        double frequency1Power = 1, frequency2Power = 1;
        /// <summary>
        /// Result of getTransferFunction: channel amplitudes in volts, phase1 set to 0, phase2 the
        /// channel 1 minus channel 2 phase in degrees, and freq the frequency of the peak bin.
        /// </summary>
        struct freuencyResult {
            public double amp1;
            public double amp2;
            public double phase1;
            public double phase2;
            public double freq;
        }

        /// <summary>
        /// Result of getBurstInfo: pulse count, total pulse time in microseconds, reported signal
        /// frequency, bursts per second, and duty in percent.
        /// </summary>
        struct burstResult {
            public int numberOfPulses;
            public double signalWidth;
            public double freq;
            public double burstRate;
            public double duty;
        }
        /// <summary>
        /// Burst-test results for channel 1 that fillBurstlabels displays; only channel 1 is
        /// analyzed by doBurstTests.
        /// </summary>
        double ch1BurstDutyCycle, ch1BburstNumberOfBursts, ch1BurstWidth = 1, ch1BurstSignalFrequency = 1, ch1BurstRate = 1;
        double ch2BurstDutyCycle, ch2BburstNumberOfBursts, ch2BurstWidth = 1, ch2BurstRate = 1;
        //-------------------
        private int LamScreenWidth = SignalGenerator.numData;
        private int LamScreenHeight = SignalGenerator.numData;

        /// <summary>
        /// Sets up the device and window, then subscribes update to the shared timer so that
        /// analysis runs on every refresh.
        /// </summary>
        public LamSignalAnalyzer() {

            InitializeComponent();
            // USB receive timeout used by the USBDevice calls that follow.
            USBDevice.timeOutTime = 1000;
            files.Background  = paint.getUtilityBrush();
            calibrateResizedWindow.Background  = paint.getUtilityBrush();
            buttonResetResizedWindow.Background  = paint.getUtilityBrush();
            helpResizedWindow.Background = paint.getUtilityBrush();
            buttonCh1BurstCountReset.Background = paint.getUtilityBrush();
            buttonCh2BurstCountReset.Background = paint.getUtilityBrush();
            // Puts the device in scope mode and transfers the memory size before reset reads
            // captures of that size.
            USBDevice.setScope();
            USBDevice.doMemorySizeTransfer();
            // Raised here and cleared again in getClosingSetUP, so it stays set for as long as
            // this window is open.
            Oscilloscope.stopTheTimer = true;
            maximizeTheWindow();
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;
            // reset also ends by calling normalizeTheWindow, so the window opens at 920×720 after
            // the maximize above.
            this.reset();
            commentIsAlreadyWritten = new bool[31];
            timer.refresh += new EventHandler(update);
            // The handler is removed when the window closes so update stops running against a
            // closed window; -= works because a new delegate to the same target and method
            // compares equal.
            Loaded += delegate(object sender, RoutedEventArgs e) {
                Window window = Window.GetWindow(this);
                if (window != null) window.Closed += delegate {
                    timer.refresh -= new EventHandler(update); 
                };
            };
        }

        /// <summary>
        /// Brings the device and the UI back to defaults: clocks off, DC coupling, 2 V/div on both
        /// channels, a 48 MHz sampling rate, power-test mode and the normal window size.
        /// </summary>
        public void reset() {
            hideMenus();
            emptyAlllabels();
            // Shows the search centers until the first measurement replaces them.
            frequency1 = signal1RoughFrequency;
            frequency2 = signal2RoughFrequency;
            ch1ProbeSetting = 1;
            ch2ProbeSetting = 1;
            //Remove TextBlock
            mainGrid.Children.Remove(textBlockCal);
            // Clears the clock and transfer flags, then writes each one into its bit in the device
            // control words.
            Oscilloscope.externalClock = false;
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.onePacketTransfer = false;
            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);
            powerTest = true;
            fftLength = 4096;
            //Setting the GAINS of the scope, horizontal and vertical, is necessary before adjusting the range.
            Oscilloscope.acDcIndexCh1 = 0;
            Oscilloscope.acDcIndexCh2 = 0;
            USBDevice.getDCGainregister(4, false);
            USBDevice.getDCGainregister(5, false);
            USBDevice.setDCGains();
                        
            // Index 10 selects 2.0 V in voltVals, the coarsest range, before the gain data is sent
            // and calibrated.
            Oscilloscope.ch1VDivIndex = 10;
            Oscilloscope.ch2VDivIndex = 10;
            Oscilloscope.getCh1USBdataForTheGainSettings();
            Oscilloscope.getCh2USBdataForTheGainSettings();
            Oscilloscope.changeGainsAndCalibrate();
            Oscilloscope.ch1On = true;
            Oscilloscope.ch2On = true;
            Oscilloscope.timeDivIndex = 11; 
            Oscilloscope.hardwareBasedgetsamplingRate();   //Setting the administration to set up the sampling rates.
            //--------Don't use the externalClock for this application since we are producing a timing signal like the 10MHz hard-puts out.
            bool temp = false;
            USBDevice.getFirstWordByteLSB(2, temp);
            USBDevice.setScope();
            // This rate also converts peak bin indexes into frequencies in the reference analysis.
            SignalGenerator.samplingRate = 48000000;
            SignalGenerator.sendSampleRate(SignalGenerator.samplingRate);
            // 1000 is never a valid index, so the next comparison in adjustRange always sees a
            // change and reprograms the gains.
            Oscilloscope.previousch1VDivIndex = 1000;
            Oscilloscope.previousch2VDivIndex = 1000;
            //----------
            
            USBDevice.getThirdWordByteLSB(2, true);
            USBDevice.setScope();
            //----------
            normalizeTheWindow();
            getSetUp();
       }

        /// <summary>
        /// Colors the power and burst buttons to show which mode powerTest selects.
        /// </summary>
        public void getSetUp() {
        if (this.powerTest) {
                buttonPowerTest.Background = paint.getOnBrush();
                buttonBurstTest.Background = paint.getOffBrush();
            } else {
                buttonBurstTest.Background = paint.getOnBrush();
                buttonPowerTest.Background = paint.getOffBrush();
            }
         }
         #region printAndSave
        ////Methods to save, print and open files.
        //opens the print dialog.
        private void print_Click(object sender, RoutedEventArgs e) {
            // Printing, saving, opening a plot, help and reset are ignored while calibration runs.
            if (!Oscilloscope.scopeIsbeingcalibrated) {
                try {
                    PrintDialog printDialog = new PrintDialog();
                    if (printDialog.ShowDialog() == true) {
                        PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
                        double scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / this.ActualWidth, capabilities.PageImageableArea.ExtentHeight / this.ActualHeight);
                        Size sizeOfPrintedArea = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight * 56 / 99);
                        RenderTargetBitmap bmp = new RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                        bmp.Render(this); // now bmp contains the lamed picture  of Scope
                        DrawingVisual drawvisual = new DrawingVisual();
                        DrawingContext drawcontext = drawvisual.RenderOpen();
                        drawcontext.DrawImage(bmp, new Rect(sizeOfPrintedArea));
                        drawcontext.Close();
                        printDialog.PrintVisual(drawvisual, "PriveLiaSpectrumPlot ");
                    }
                } catch (Exception ex) {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        //Shows the save file dialog box. 
        private void savePlot_Click(object sender, RoutedEventArgs e) {
            hideMenus();
            if (!Oscilloscope.scopeIsbeingcalibrated) {
                try {
                    SaveFileDialog dlg = new SaveFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.FileName = "SignalAnalyzerPlot";
                    dlg.DefaultExt = ".bmp"; // Default file extension
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";
                    Nullable<bool> result = dlg.ShowDialog();
                    if (result == true) {
                        int height = (int)this.ActualHeight;
                        int width = (int)this.ActualWidth;
                        RenderTargetBitmap bmp = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                        bmp.Render(this);
                        BitmapEncoder encoder;
                        string ext = System.IO.Path.GetExtension(dlg.FileName).ToLower();
                        if (ext == ".bmp") encoder = new BmpBitmapEncoder();  //BmpBitmapEncoder
                        else if (ext == ".gif") encoder = new GifBitmapEncoder();
                        else if (ext == ".png") encoder = new PngBitmapEncoder();
                        else if (ext == ".jpg") encoder = new JpegBitmapEncoder();
                        else
                            return;
                        encoder.Frames.Add(BitmapFrame.Create(bmp));
                        // File.Create overwrites an existing file; the using block closes the
                        // stream even when Save throws.
                        using (var fs = File.Create(dlg.FileName))
                            encoder.Save(fs);
                    }
                } catch (Exception ex) {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        //Opens the default application for the opened document..
        private void openPlot_Click(object sender, RoutedEventArgs e) {
            if (!Oscilloscope.scopeIsbeingcalibrated) {
                try {
                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.FileName = "SignalAnalyzerPlot";
                    dlg.DefaultExt = ".bmp"; // Default file extension
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";
                    Nullable<bool> result = dlg.ShowDialog();
                    if (result == true) {
                        string path = dlg.FileName;
                        Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
                    }
                } catch (Exception ex) {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }
        #endregion printAndSave
       

        //Resets the analyzer settings.
        private void resetButton_Click(object sender, RoutedEventArgs e) {
            if (!Oscilloscope.scopeIsbeingcalibrated) {
                reset();
            }
        }
        
        //starts the calibration
        private void doCalibration() {
            calibrate.calibrateScope();
        }



        //the method update gets involked by timer.refresh. 
        public void update(Object o, EventArgs sender) {
            //Show Time. Time is shown firstly in order to check the satus of the graphics card or what has been caching while the program is doing something. 
            String temp = String.Format("{0,-155}", DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
            if (previousTime != temp) {
                labelTime.Content = temp;
                previousTime = temp;
            }

            //Calibration if in progress.
            if (Oscilloscope.scopeIsbeingcalibrated) {  //Calibration
                Oscilloscope.stopTheTimer = false;
                // A thread object is built on every tick while calibrating, but it is started only
                // on the first tick of a run.
                Thread calibration = new Thread(new ThreadStart(doCalibration));
                if (!once) {
                    once = true;
                    // Removing before adding keeps the text block a single child of the grid,
                    // since WPF throws when adding an element that already has a parent, and
                    // places it last so it draws on top.
                    mainGrid.Children.Remove(textBlockCal);  //the Text everlaps with the Text of the text block.
                    mainGrid.Children.Add(textBlockCal);  //the Text everlaps with the Text of the text block.
                    calibration.Start();
                    calibrate.calibrationIndex = 0;
                    textBlockCal.Text = textBlockCal.Text + "\n";  //go to the next line of the calibration text block.
                    SignalGenerator.calibrationIsBeingDone = true;

                    for (int j = 0; j < 31; ++j) commentIsAlreadyWritten[j] = false;  //Initializing the 31 bool variables;
                }
                // Each step's comment is appended once, even though update runs many times while
                // the step is in progress.
                if (!commentIsAlreadyWritten[calibrate.calibrationIndex]) {
                    // When the calibration index has moved more than one step since the last tick,
                    // the comments for the skipped steps are appended first so the log stays in
                    // order.
                    if ((calibrate.calibrationIndex - previousIndex) > 1) {
                        for (int j = previousIndex + 1; j < calibrate.calibrationIndex; ++j) {
                            textBlockCal.Text = textBlockCal.Text + "\n" + calibrationWindow.comments[j];
                            commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                        }

                    }
                    textBlockCal.Text = textBlockCal.Text + "\n" + calibrationWindow.comments[calibrate.calibrationIndex];  //Adding the comment corresponding to the calibration index to the text block.
                    commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                    previousIndex = calibrate.calibrationIndex;
                }
                //End of Calibration.
                if (calibrate.calibrationIndex == 30) {
                    textBlockCal.Text = "";
                    once = false;
                    Oscilloscope.scopeIsbeingcalibrated = false;
                    calibrate.calibrationIndex = 0;
                    SignalGenerator.calibrationIsBeingDone = false;
                    reset();
                        Oscilloscope.stopTheTimer = true;
                }
            }

            // Captures run on every tick, also during calibration.
            getData();
            if (this.powerTest){
                doPowerTests();
            }else {
                doBurstTests();
            }
        }

        /// <summary>
        /// Measures voltage (channel 1) and current (channel 2) at both rough frequencies and
        /// computes real power as V·I·cos(Δφ) in degrees. Since phase1 is 0, with V = 10, I = 2 and
        /// a current phase of 60°, power = 10·2·0.5 = 10.
        /// </summary>
        private void doPowerTests() {
            freuencyResult result1 = getTransferFunction(signal1RoughFrequency);
            frequency1 = result1.freq;
            frequency1VoltageAmplitude = result1.amp1;
            frequency1CurrentAmplitude = result1.amp2;
            frequency1VoltagePhase = result1.phase1;
            // currentFactor scales the measured phase itself, not the current amplitude.
            frequency1CurrentPhase = result1.phase2*currentFactor;
            freuencyResult result2 = getTransferFunction(signal2RoughFrequency);
            frequency2 = result2.freq;
            frequency2VoltageAmplitude = result2.amp1;
            frequency2CurrentAmplitude = result2.amp2;
            frequency2VoltagePhase = result2.phase1;
            frequency2CurrentPhase = result2.phase2 * currentFactor;
            frequency1Power = frequency1VoltageAmplitude * frequency1CurrentAmplitude * Math.Cos((frequency1CurrentPhase - frequency1VoltagePhase) * Math.PI / 180);
            frequency2Power = frequency2VoltageAmplitude * frequency2CurrentAmplitude * Math.Cos((frequency2CurrentPhase - frequency2VoltagePhase) * Math.PI / 180);
            fillPowerlabels();
        }
        private void doBurstTests() {
            // Only channel 1 is analyzed; the channel 2 burst fields keep their initial values.
            burstResult burstCh1 = getBurstInfo(SignalGenerator.data1);
            ch1BburstNumberOfBursts = burstCh1.numberOfPulses;
            ch1BurstWidth = burstCh1.signalWidth;
            ch1BurstSignalFrequency = burstCh1.freq;
            ch1BurstRate = burstCh1.burstRate;
            ch1BurstDutyCycle = burstCh1.duty;
            fillBurstlabels();
        }

        /// <summary>
        /// Finds burst timing in a byte capture with two threshold scans. The first scan stops at
        /// the first gap of more than 10000 samples between rising crossings; the second starts
        /// 1000 samples before that gap ends and stops at the next gap, which marks one burst
        /// period. Pulse and burst counts come from both scans.
        /// </summary>
        private burstResult getBurstInfo(byte[] data) {
            int size = SignalGenerator.memorySize;
            int min = 10000;
            int max = -10000;
            // The last sample of the buffer is left out of the min/max search.
            for (int i = 0; i < size - 1; ++i) {
                if (data[i] < min) min = data[i];
                if (data[i] > max) max = data[i];
            }
            // max - min is halved in integer arithmetic, and the thresholds sit a further half of
            // that in from each extreme: with min 20 and max 220, range = 100, high = 170 and low
            // = 70.
            double range = (max - min) / 2;

            double high = max - range / 2;  //50% over the minimum.
            double low = min + range / 2; //50% over the minimim.
            // The borders of the transition times are found here.
            int burstToPulseDetection= 0;
            // A distance between rising crossings larger than this many samples is treated as the
            // gap between bursts.
            int burstTolerence = 10000;

            int startOfBurst = 0;
            int startOfPulse= 0;
            int startOfFourthPulse= 0;
            int startOfFifthPulse= 0;

            bool isInBurst = false;
            bool hasStarted = false;
            // startWithZero lets the first sample beyond either threshold count as a transition,
            // whatever the state of isInBurst.
            bool startWithZero = true;
            int numberOfBursts = 0;
            int numberOfPulses= 0;

                // Hysteresis scan: a sample below low after a high state counts in numberOfPulses,
                // and a sample above high after a low state counts in numberOfBursts. This keeps
                // noise between the thresholds from adding crossings.
                for (int i = 1; i < size - 1; ++i) {
                    if (data[i] < low) {
                        if (isInBurst || startWithZero) {   // zero - to - one transition detected.
                            startWithZero = false;
                            isInBurst = false;
                            ++numberOfPulses;
                        }
                    }
                    if (data[i] > high) {
                        if (!isInBurst || startWithZero) {   // one - to - zero transition detected.
                            startWithZero = false;
                            isInBurst=true;
                            ++numberOfBursts;
                            if (!hasStarted) {
                                startOfBurst = i;
                                hasStarted = true;
                            }
                            // startOfPulse holds the previous rising crossing, so a distance
                            // larger than the tolerance marks the end of a burst
                            // (startOfFourthPulse) and the start of the next (startOfFifthPulse).
                            if ( startOfPulse > 0) {
                                burstToPulseDetection = i - startOfPulse;
                                if (burstToPulseDetection > burstTolerence) {
                                    startOfFourthPulse = startOfPulse;
                                    startOfFifthPulse = i;
                                    break;
                                }
                            }
                            startOfPulse = i;
                        }                        
                    }
                }
                int ignorance = 1000;
                // The floor keeps startOfFifthPulse - ignorance from going negative when the first
                // scan found no gap; the second scan then starts at 0.
                if (startOfFifthPulse < ignorance) startOfFifthPulse = ignorance;
                int numberOfBurstsSecondPass = 0;
                int numberOfPulsesSecondPass = 0;
                int startOfPulseSecondPass = 0;
                int startOfLastPulse = size - 1;
                int startOfSecondBurst = 0;
                // Record whether the second scan met a low sample or a high sample first, which
                // decides whether one pulse is subtracted from the count below.
                bool startsWithPulse = false;
                bool startsWithBurst = false;
                startWithZero = true;
                hasStarted = false;
                // The second scan stores the last rising crossing before the next long gap in
                // startOfLastPulse; it stays size - 1 when no gap is found.
                for (int i = startOfFifthPulse - ignorance; i < size; ++i) {
                    if (data[i] < low) {
                        if (isInBurst || startWithZero) {   // zero - to - one transition detected.
                            startWithZero = false;
                            isInBurst = false;
                            ++numberOfPulsesSecondPass;
                            if (!startsWithBurst) startsWithPulse = true;
                        }
                    }
                    if (data[i] > high) {
                        if (!isInBurst || startWithZero) {   // one - to - zero transition detected.
                            startWithZero = false;
                            isInBurst = true;
                            ++numberOfBurstsSecondPass;
                            if (!startsWithPulse) startsWithBurst = true;
                            if (!hasStarted) {
                                startOfSecondBurst = i;
                                hasStarted = true;
                            }
                            if (startOfPulseSecondPass > 0) {
                                burstToPulseDetection = i - startOfPulseSecondPass;
                                if (burstToPulseDetection > burstTolerence) {
                                    startOfLastPulse = startOfPulseSecondPass;
                                    break;
                                }
                            }
                            startOfPulseSecondPass = i;
                        }
                    }
                }
            
            // Counts from both scans are combined: the larger of each kind is taken, and the
            // smaller of those two becomes the pulse count.
            int max1 = numberOfPulses;
            if (max1 < numberOfPulsesSecondPass) max1 = numberOfPulsesSecondPass;
            int max2 = numberOfBursts;
            if (max2 < numberOfBurstsSecondPass) max2 = numberOfBurstsSecondPass;
            
            // Samples between the last rising crossing of one burst and of the next, which is one
            // burst period; without a second gap, the distance between the first high crossings of
            // the two scans is used instead.
            int signalWidth = startOfLastPulse - startOfFourthPulse;
            if (startOfLastPulse == size - 1) signalWidth = startOfSecondBurst - startOfBurst;
            // For example, 48000 samples at a sampling time of 1/48,000,000 s give 1 ms, so
            // burstRate = 1000 bursts per second.
            double rawInterval = SignalGenerator.samplingTime*signalWidth;
            // A zero period is replaced by 10,000,000 so the divisions below stay finite.
            if (rawInterval == 0) rawInterval= 10000000;  //Avoiding the divide by zero error
            double burstRate = 1.0/rawInterval;
            int numberOfPulsesDetermined = max1;
            if (numberOfPulsesDetermined > max2) numberOfPulsesDetermined = max2;
            if (startsWithPulse) --numberOfPulsesDetermined;  // one less becuase of the burst out process.
                //---------------------------
                // Setting the frequency and the pulse count.
                //---------------
                double roughFrequency = frequency2;
                // The measured frequency2 is reported unless it is more than 1 MHz from the 13.56
                // MHz rough value; in that case the rough value is reported.
                if (Math.Abs(roughFrequency - signal2RoughFrequency) > 1000000) roughFrequency = signal2RoughFrequency;
            // Pulse count times the period of frequency2, in seconds: 10 pulses at 13.56 MHz give
            // about 7.37e-7 s, which is 0.737 µs in pulseWidth. With a 1 ms period, duty =
            // 100·7.37e-7/1e-3 ≈ 0.074%.
            double freq = 1.0 * numberOfPulsesDetermined / frequency2;
            double pulseWidth = 1000000 * freq;
            double duty = 100 * freq / rawInterval;
            return new burstResult {
                                    numberOfPulses=numberOfPulsesDetermined,
                                    signalWidth=pulseWidth, 
                                    freq=roughFrequency, 
                                    burstRate=burstRate, 
                                    duty=duty
            };

        }

        /// <summary>
        /// Only raises the flag; update starts the calibration thread on its next tick. Nothing
        /// happens in the demo setup or while a calibration is already running.
        /// </summary>
        private void buttonCalibrate_Click(object sender, RoutedEventArgs e) {
            if (!Oscilloscope.scopeIsbeingcalibrated && !calibrationWindow.setUpIsForDemo) {
                Oscilloscope.scopeIsbeingcalibrated = true;
            }
        }

        //Opens the help document
        private void help_Click(object sender, RoutedEventArgs e) {
            // Opens the manual with the shell's default handler; any failure is ignored.
            if (!Oscilloscope.scopeIsbeingcalibrated) {
                try {
                    Process.Start(new ProcessStartInfo("http://www.privelia.example/images/PriveLia/PDFs/Frequency%20Response%20Analyzer%20Manual.pdf") { UseShellExecute = true });
                } catch {}
            }
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e) {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Closes the window, then restores the device and menu state for the rest of the program.
        /// </summary>
        private void buttonXout_Click(object sender, RoutedEventArgs e) {
            Close();
            getClosingSetUP();
        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) DragMove();
        }

        /// <summary>
        /// Toggles between the full work area and the 920×720 default, then recolors the mode
        /// buttons.
        /// </summary>
        private void buttonMaximize_Click(object sender, RoutedEventArgs e) {
            LamWindowIsMaximized = !LamWindowIsMaximized;
            if (LamWindowIsMaximized) {
                maximizeTheWindow();
                getSetUp();
            }
            else {
                normalizeTheWindow();
                getSetUp();
            }

        }
        /// <summary>
        /// Fills the work area from the top-left corner; resize then applies the size change to the
        /// layout.
        /// </summary>
        private void maximizeTheWindow() {
            this.Top = 0;
            this.Left = 0;
            this.Width = SystemParameters.WorkArea.Width;
            this.Height = SystemParameters.WorkArea.Height;
            resize();
        }
        /// <summary>
        /// These sizes match the initial previousWindowWidth/Height, so the layout deltas in resize
        /// return to zero here.
        /// </summary>
        private void normalizeTheWindow() {
            this.Top = 0;
            this.Left = 0;
            this.Width = 920;
            this.Height = 720;
            resize();
        }

        #region resizeTheWindow
        //using the resize icon the user can resize the window to any size he wants. 
        private void resize() { //This method adjusts everything when the window gets resized. It is also called by the window loaded.
            try {
                if (this.Width < 390) this.Width = 390;  //setting the minimum value.
                if (this.Height < 300) this.Height = 300;  //setting the minimum value.
                double deltaWidth = this.Width - previousWindowWidth;
                double deltaHeight = this.Height - previousWindowHeight;
                // A negative height is carried in mainGridHeightShortage. For example, a height of
                // 50 shrunk by 80 becomes 0 with -30 carried, and growing by 80 later gives 0 + 80
                // - 30 = 50.
                double element = mainGrid.Height + deltaHeight+mainGridHeightShortage;
                
                if (element < 0) {
                    mainGridHeightShortage = element;
                    element = 0;
                }else {
                    mainGridHeightShortage = 0;
                }
                mainGrid.Height = element;
                element = mainGrid.Width + deltaWidth;
                if (element < 0) element = 0;
                mainGrid.Width = element;
 

                //Applying the resizing to all the objects in the GUI.
                borderTitleBar.Width = borderTitleBar.Width + deltaWidth;
                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + deltaWidth;
                element = labelTime.Width + deltaWidth+labelWidthShortage;
                if (element < 0) {
                    labelWidthShortage = element;
                    element = 0;
                }else {
                    labelWidthShortage = 0;
                }
                labelTime.Width = element;
                //adjusting the scope window to the gridMain height and width.
                LamScreenHeight = (int)this.Height;
                LamScreenWidth = (int)this.Width;
                LamScreenHeight -= 150;
                        LamScreenWidth -= 120;
                        if (LamScreenHeight < 1) LamScreenHeight = 1;
                        if (LamScreenWidth < 1) LamScreenWidth = 1;
                        if (LamScreenHeight % 2 == 1) ++ LamScreenHeight;
                        if (LamScreenWidth % 2 == 1) ++LamScreenWidth;
                        locateThePanelsAtTheProperPlace();
                previousWindowWidth = this.Width;
                previousWindowHeight = this.Height;
                borderScreen.BorderBrush = Brushes.White;
                borderScreen.Height = LamScreenHeight;
                borderScreen.Width = LamScreenWidth;
            } catch {
            }
        }

        /// <summary>
        /// Right margin for the logo panel: Width - 1520 below 1580 pixels wide, otherwise 60. The
        /// two rules meet at 1580, and 920 gives -600.
        /// </summary>
        private void locateThePanelsAtTheProperPlace() {  // location is called from the resize() method whenever the window resizes. 
            //Need to locate these buttons nicely at the right side of the menu.
            if (this.Width < 1580) {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, this.Width-1520, 0);
            } else {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0);
            }
    }
        #endregion
        /// <summary>
        /// Closes the files menu, if it is open, and restores its button color; removing a child
        /// that is not present does nothing.
        /// </summary>
        private void hideMenus() {
            mainGrid.Children.Remove(filesUtility);
            files.Background = paint.getUtilityBrush();
        }
        private void files_Click(object sender, RoutedEventArgs e) {
            // hideMenus runs first so the menu is never added to the grid twice.
            hideMenus();
            mainGrid.Children.Add(filesUtility);
            files.Background = Brushes.White;
}

        /// <summary>
        /// Runs reset so the device returns to its default settings, clears stopTheTimer again,
        /// tells Menu to rebuild its setup, and returns the window to normal size for the next
        /// opening.
        /// </summary>
        private void getClosingSetUP() {
            reset();
            Oscilloscope.stopTheTimer = false;
            Menu.menuSetUpNeedsToBeChanged = true;
            normalizeTheWindow();  //needed so that the next time comes, the window size comes back to normal.
            Menu.Lam = false;
            GC.Collect(); 

        }
        ~LamSignalAnalyzer() {
            GC.Collect(); 
        }

        private void LamSignalAnalyzerWindow_Closed(object sender, EventArgs e) {
            getClosingSetUP();
        }


        private void LamSignalAnalyzerWindow_SizeChanged(object sender, SizeChangedEventArgs e) {
            hideMenus();
            resize();
        }

        private void LamSignalAnalyzerWindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            hideMenus();
        }

        private void exit_Click(object sender, RoutedEventArgs e) {
            hideMenus();
        }
        /// <summary>
        /// Measures both channels at the bin nearest the given rough frequency. It converts counts
        /// to volts, runs the reference FFT on channel 1, then runs the comparing FFT on channel 2
        /// at the same bin, and returns both amplitudes and their phase difference in degrees.
        /// </summary>
        private freuencyResult getTransferFunction(double frequency) {
            double[] signal1 = new double[fftLength], signal2 = new double[fftLength];
            int nm = fftLength;
            // Removes the byte offset so the FFT sees a signal centered on zero.
            for (int lp = 0; lp < nm; lp++) signal1[lp] = SignalGenerator.data1[lp] - SignalGenerator.bias;
            for (int lp = 0; lp < nm; lp++) signal2[lp] = SignalGenerator.data2[lp] - SignalGenerator.bias;
            int offsetMax = 255;
            // Volts per count from eight divisions over the 0–255 byte range: at 2 V/div with a
            // probe setting of 1, 8·2/255 ≈ 0.0627 V per count.
            double signal1Scale = 8 * ch1ProbeSetting * voltVals[Oscilloscope.ch1VDivIndex] / (offsetMax);//signal1 data is converted to volt.
            double signal2Scale = 8 * ch2ProbeSetting * voltVals[Oscilloscope.ch2VDivIndex] / (offsetMax);//signal2 data is converted to volt. 
            // This call must come first: it sets maxIndexBin, nyquistNumberOfFolds and
            // calculatedFrequency, which the comparing call and the result depend on.
            calculateAmplitudeAndPhaseForTheReferenceSignal(signal1, frequency);
            ch1Amplitude = maxAmplitude * signal1Scale;
            ch1Phase = phase;
            calculateAmplitudeAndPhaseForTheComparingSignal(signal2);
            ch2Amplitude = maxAmplitude * signal2Scale;
            ch2Phase = phase;
            double deltaPhase = ch1Phase - ch2Phase;
            // Converts to degrees and wraps into [-180, 180]: 0.5 - (-2.9) = 3.4 rad ≈ 194.8°,
            // which becomes -165.2°.
            deltaPhase = 180 * deltaPhase / Math.PI;
            for (; deltaPhase < -180; deltaPhase += 360) { };  // -180/+180 does not make that much difference the scope might not show -180.
            for (; deltaPhase > 180; deltaPhase -= 360) { }; // -180/+180 does not make that much difference the scope might not show -180.
            if (nyquistNumberOfFolds % 2 == 1) deltaPhase = -deltaPhase;  //odd number nyquist zones inverts the sign of the phase.
            freuencyResult frequencyResult = new freuencyResult { 
                                                    amp1=ch1Amplitude, 
                                                    amp2=ch2Amplitude, 
                                                    phase1=0, 
                                                    phase2=deltaPhase, 
                                                    freq=calculatedFrequency};
            return frequencyResult;
        }

        /// <summary>
        /// Single-bin form of the reference analysis: it uses the peak bin's magnitude alone and
        /// caps the search end at the signal length.
        /// </summary>
        private void calculateAmplitudeAndPhaseForTheReferenceSignalx(double[] signal, double frequency) {
            double nyquistIndex = frequency / SignalGenerator.Nyquist;
            nyquistNumberOfFolds = (int)nyquistIndex;
            int indexForMaximumInNyquistZonesFilter;
            double nyquistNumberOfFoldsPointDecimal = nyquistIndex - nyquistNumberOfFolds;
            if (nyquistNumberOfFolds % 2 == 0) indexForMaximumInNyquistZonesFilter = (int)(signal.Length * nyquistNumberOfFoldsPointDecimal);
            else indexForMaximumInNyquistZonesFilter = signal.Length - (int)(signal.Length * nyquistNumberOfFoldsPointDecimal);
            int someTolerance = (int)(signal.Length*maxFrequencyError);// assuming that maxFrequenceError is already defined as percentage. i.e. 0.2 = 20%.
            int FFtThresoldIndex = indexForMaximumInNyquistZonesFilter-someTolerance;
            if (FFtThresoldIndex % 2 == 1) --FFtThresoldIndex;  //Leave the odd index number.
            if (FFtThresoldIndex < 4) FFtThresoldIndex = 4;  //Avoid DC and other low frequency noises.
            if (frequency < 2) FFtThresoldIndex = 2;  //Avoid DC and other low frequency noises.
            int lastIndex = indexForMaximumInNyquistZonesFilter+someTolerance;
            if (lastIndex > signal.Length) lastIndex = signal.Length ;
            double[] sin_or_fit = new double[signal.Length];
            double[] yin = new double[2 * signal.Length];
            for (int l = 0; l < 2 * signal.Length; l += 2) {
                yin[l] = signal[l / 2];  //the window is already used for the signal.
                yin[l + 1] = 0;
            }
            fourierTransform.FFT(yin, true);
            int indexForTheMaximumInAMpltidue = FFtThresoldIndex;
            if (frequency < hardbasedTimingFrequencyThresold) {
                indexForTheMaximumInAMpltidue = 2;
                maxAmplitude = Math.Sqrt(yin[indexForTheMaximumInAMpltidue] * yin[indexForTheMaximumInAMpltidue] + yin[indexForTheMaximumInAMpltidue + 1] * yin[indexForTheMaximumInAMpltidue + 1]);
            } else {
                maxAmplitude = Math.Sqrt(yin[indexForTheMaximumInAMpltidue] * yin[indexForTheMaximumInAMpltidue] + yin[indexForTheMaximumInAMpltidue + 1] * yin[indexForTheMaximumInAMpltidue + 1]);
                for (int l = FFtThresoldIndex; l < lastIndex; l += 2) {
                    int lh = l / 2;
                    int lhh = l + 1;
                    sin_or_fit[lh] = Math.Sqrt(yin[l] * yin[l] + yin[lhh] * yin[lhh]);
                    if (sin_or_fit[lh] > maxAmplitude) {
                        maxAmplitude = sin_or_fit[lh];
                        indexForTheMaximumInAMpltidue = l;
                    }
                }
            }
            calculatedFrequency = SignalGenerator.samplingRate * indexForTheMaximumInAMpltidue / yin.Length;
            phase = Math.Atan2(yin[indexForTheMaximumInAMpltidue + 1], yin[indexForTheMaximumInAMpltidue]);
            maxIndexBin = indexForTheMaximumInAMpltidue;  //making its global visible for the next time use. 
            maxAmplitude = 2.0 * maxAmplitude * Math.Sqrt(2) / signal.Length;
        }

        /// <summary>
        /// Single-bin form of the comparing analysis: it reads maxIndexBin from the reference run
        /// and scales that bin's magnitude alone.
        /// </summary>
        private void calculateAmplitudeAndPhaseForTheComparingSignalx(double[] signal) {  //Finding the frequency components of the second signal. 
            double[] yin = new double[2 * signal.Length];
            for (int l = 0; l < 2 * signal.Length; l += 2) {
                yin[l] = signal[l / 2];  //the window is already used for the signal.
                yin[l + 1] = 0;
            }
            fourierTransform.FFT(yin, true);
            maxAmplitude = Math.Sqrt(yin[maxIndexBin] * yin[maxIndexBin] + yin[maxIndexBin + 1] * yin[maxIndexBin + 1]);
            phase = Math.Atan2(yin[maxIndexBin + 1], yin[maxIndexBin]);
            maxAmplitude = 2.0 * maxAmplitude * Math.Sqrt(2) / signal.Length;
        }

        /// <summary>
        /// Finds the spectral peak of the reference signal near the expected frequency. The
        /// expected position is folded into the first Nyquist zone, the search window is
        /// ±maxFrequencyError of the length around it, and the peak bin is stored in maxIndexBin.
        /// The amplitude sums the power of the peak and its two neighbors on each side.
        /// </summary>
        private void calculateAmplitudeAndPhaseForTheReferenceSignal(double[] signal, double frequency) {
            double nyquistIndex = frequency / SignalGenerator.Nyquist;
            nyquistNumberOfFolds = (int)nyquistIndex;
            int indexForMaximumInNyquistZonesFilter;
            double nyquistNumberOfFoldsPointDecimal = nyquistIndex - nyquistNumberOfFolds;
            // The fractional part of the zone gives the expected interleaved index, mirrored in
            // odd zones. With a ratio of 2.3 and 4096 samples, the index is (int)(0.3·4096) =
            // 1228; with 1.3 it is 4096 - 1228 = 2868.
            if (nyquistNumberOfFolds % 2 == 0) indexForMaximumInNyquistZonesFilter = (int)(signal.Length * nyquistNumberOfFoldsPointDecimal);
            else indexForMaximumInNyquistZonesFilter = signal.Length - (int)(signal.Length * nyquistNumberOfFoldsPointDecimal);
            int someTolerance = (int)(signal.Length * maxFrequencyError);// assuming that maxFrequenceError is already defined as percentage. i.e. 0.2 = 20%.
            // Continuing 2.3: tolerance 819, so the search runs from 409, made even as 408, up to
            // 2047.
            int FFtThresoldIndex = indexForMaximumInNyquistZonesFilter - someTolerance;
            // Real parts sit at even interleaved indexes, so the search starts on one.
            if (FFtThresoldIndex % 2 == 1) --FFtThresoldIndex;  //Leave the odd index number.
            if (FFtThresoldIndex < 4) FFtThresoldIndex = 4;  //Avoid DC and other low frequency noises.
            if (frequency < 2) FFtThresoldIndex = 2;  //Avoid DC and other low frequency noises.
            int lastIndex = indexForMaximumInNyquistZonesFilter + someTolerance;
            // The cap keeps room for the neighbor reads at maxIndexBin + 5.
            if (lastIndex > signal.Length-4) lastIndex = signal.Length-4;
            double[] sin_or_fit = new double[signal.Length];
            double[] yin = new double[2 * signal.Length];
            // Packs the real signal as interleaved real/imaginary pairs with zero imaginary parts,
            // the layout fourierTransform.FFT works on.
            for (int l = 0; l < 2 * signal.Length; l += 2) {
                yin[l] = signal[l / 2];  //the window is already used for the signal.
                yin[l + 1] = 0;
            }
            fourierTransform.FFT(yin, true);
            int indexForTheMaximumInAMplitude = FFtThresoldIndex;
            double peakAmpltude =0;
            if (frequency < hardbasedTimingFrequencyThresold) {
                indexForTheMaximumInAMplitude = 2;
                peakAmpltude = Math.Sqrt(yin[indexForTheMaximumInAMplitude] * yin[indexForTheMaximumInAMplitude] + yin[indexForTheMaximumInAMplitude + 1] * yin[indexForTheMaximumInAMplitude + 1]);
            } else {
                peakAmpltude = Math.Sqrt(yin[indexForTheMaximumInAMplitude] * yin[indexForTheMaximumInAMplitude] + yin[indexForTheMaximumInAMplitude + 1] * yin[indexForTheMaximumInAMplitude + 1]);
                 for (int l = FFtThresoldIndex; l < lastIndex; l += 2) {
                    int lh = l / 2;
                    int lhh = l + 1;
                    sin_or_fit[lh] = Math.Sqrt(yin[l] * yin[l] + yin[lhh] * yin[lhh]);
                    if (sin_or_fit[lh] > peakAmpltude) {
                        peakAmpltude = sin_or_fit[lh];
                        indexForTheMaximumInAMplitude = l;
                    }
                }
            }
            // Entry l is bin l/2 of N samples, so the frequency is samplingRate·(l/2)/N: at 48
            // MHz, entry 68 of 8192 gives about 398.4 kHz.
            calculatedFrequency = SignalGenerator.samplingRate * indexForTheMaximumInAMplitude / yin.Length;
            phase = Math.Atan2(yin[indexForTheMaximumInAMplitude + 1], yin[indexForTheMaximumInAMplitude]);
            maxIndexBin = indexForTheMaximumInAMplitude;  //making its global visible for the next time use. 
            // Magnitudes of the two bins below and two above the peak, so energy spread by leakage
            // into nearby bins is still counted.
            double ampltude2 = Math.Sqrt(yin[maxIndexBin - 4] * yin[maxIndexBin - 4] + yin[maxIndexBin - 3] * yin[maxIndexBin - 3]);  //finding others negative side
            double ampltude1 = Math.Sqrt(yin[maxIndexBin - 2] * yin[maxIndexBin - 2] + yin[maxIndexBin - 1] * yin[maxIndexBin - 1]);  //finding others negative side
            double ampltude3 = Math.Sqrt(yin[maxIndexBin + 2] * yin[maxIndexBin + 2] + yin[maxIndexBin + 3] * yin[maxIndexBin + 3]);  //finding others positive side
            double ampltude4 = Math.Sqrt(yin[maxIndexBin + 4] * yin[maxIndexBin + 4] + yin[maxIndexBin + 5] * yin[maxIndexBin + 5]);  //finding others positive sidee
            // Each bin magnitude is scaled by 2·√2/N; a magnitude of 1024 with 4096 samples gives
            // about 0.707.
            double amp2 = 2.0 * ampltude2 * Math.Sqrt(2) / signal.Length;
            double amp1 = 2.0 * ampltude1 * Math.Sqrt(2) / signal.Length;
            double amp3 = 2.0 * peakAmpltude * Math.Sqrt(2) / signal.Length;
            double amp4 = 2.0 * ampltude3 * Math.Sqrt(2) / signal.Length;
            double amp5 = 2.0 * ampltude4 * Math.Sqrt(2) / signal.Length;
            maxAmplitude = Math.Sqrt(amp1 * amp1 + amp2 * amp2 + amp3 * amp3 + amp4 * amp4 +amp5*amp5);   //Calculating the sqrt of the sqaures of the signal and the surrounding frequencies.
        }


        /// <summary>
        /// Measures the second signal at the bin the reference analysis chose, so it must run after
        /// calculateAmplitudeAndPhaseForTheReferenceSignal on a capture of the same length. The
        /// phase comes from the center bin, and the amplitude from the same five-bin sum.
        /// </summary>
        private void calculateAmplitudeAndPhaseForTheComparingSignal(double[] signal) {  //Finding the frequency components of the second signal. 
            double[] yin = new double[2 * signal.Length];
            for (int l = 0; l < 2 * signal.Length; l += 2) {
                yin[l] = signal[l / 2];  //the window is already used for the signal.
                yin[l + 1] = 0;
            }
            fourierTransform.FFT(yin, true);
            phase = Math.Atan2(yin[maxIndexBin + 1], yin[maxIndexBin]);
            double ampltude2 = Math.Sqrt(yin[maxIndexBin - 4] * yin[maxIndexBin - 4] + yin[maxIndexBin - 3] * yin[maxIndexBin - 3]);  //finding others negative side
            double ampltude1 = Math.Sqrt(yin[maxIndexBin - 2] * yin[maxIndexBin - 2] + yin[maxIndexBin - 1] * yin[maxIndexBin - 1]);  //finding others negative side
            double ampltude3 = Math.Sqrt(yin[maxIndexBin] * yin[maxIndexBin] + yin[maxIndexBin + 1] * yin[maxIndexBin + 1]);  //finding others positive side
            double ampltude4 = Math.Sqrt(yin[maxIndexBin + 2] * yin[maxIndexBin + 2] + yin[maxIndexBin + 3] * yin[maxIndexBin + 3]);  //finding others positive sidee
            double ampltude5 = Math.Sqrt(yin[maxIndexBin + 4] * yin[maxIndexBin + 4] + yin[maxIndexBin + 5] * yin[maxIndexBin + 5]);  //finding others positive sidee
            double amp2 = 2.0 * ampltude2 * Math.Sqrt(2) / signal.Length;
            double amp1 = 2.0 * ampltude1 * Math.Sqrt(2) / signal.Length;
            double amp3 = 2.0 * ampltude3 * Math.Sqrt(2) / signal.Length;
            double amp4 = 2.0 * ampltude4 * Math.Sqrt(2) / signal.Length;
            double amp5 = 2.0 * ampltude5 * Math.Sqrt(2) / signal.Length;
            maxAmplitude = Math.Sqrt(amp1 * amp1 + amp2 * amp2 + amp3 * amp3 + amp4 * amp4 + amp5*amp5);   //Calculating the sqrt of the sqaures of the signal and the surrounding frequencies.
        }



 
        /// <summary>
        /// Auto-ranges both channels until neither clips nor is too small. A capture touching 0 or
        /// 255 moves to a coarser volts/div index; a span under 90 counts moves to a finer one,
        /// down to index 5 (50 mV).
        /// </summary>
        private void adjustRange() {
            int memorySize=SignalGenerator.memorySize;
            int max1 = 0, min1 = 1000, max2 = 0, min2 = 1000;
            bool firstTime = false;
            bool decreased1 = false;
            bool decreased2 = false;
            bool finiSheded1 = false;
            bool finiSheded2 = false;
            while (!firstTime) {
                if (!finiSheded1) {
                    max1 = 0; min1 = 1000;
                    for (int index = 0; index < SignalGenerator.memorySize; index++) {
                        int data = SignalGenerator.data1[index];
                        if (data > max1) max1 = data;
                        if (data < min1) min1 = data;
                    }
                    // A channel that must coarsen again after it was made finer stops, so the loop
                    // cannot swing back and forth between two ranges.
                    if ((max1 == 0 || min1 == 0 || max1 == 255 || min1 == 255) && (Oscilloscope.ch1VDivIndex) < voltVals.Length - 1) {
                        ++Oscilloscope.ch1VDivIndex;
                        if (decreased1) finiSheded1 = true;
                    } else {
                        int voltageLimit = 5;
                        // For example, a span of 40 counts at index 7 steps to 6, and then to 5,
                        // where the limit ends the search.
                        if (((max1 - min1) < 90) && Oscilloscope.ch1VDivIndex > voltageLimit) {
                            --Oscilloscope.ch1VDivIndex;
                            decreased1 = true;
                        } else
                            finiSheded1 = true;
                    }
                }
                if (!finiSheded2) {
                    max2 = 0; min2 = 1000;
                    for (int index = 0; index < memorySize; index++) {
                        int data = SignalGenerator.data2[index];
                        if (data > max2) max2 = data;
                        if (data < min2) min2 = data;
                    }
                    if ((max2 == 0 || min2 == 0 || max2 == 255 || min2 == 255) && (Oscilloscope.ch2VDivIndex) < voltVals.Length - 1) {
                        ++Oscilloscope.ch2VDivIndex;
                        if (decreased2) finiSheded2 = true;
                    } else {
                        int voltageLimit = 5;
                        if (((max2 - min2) < 90) && Oscilloscope.ch2VDivIndex > voltageLimit) {
                            --Oscilloscope.ch2VDivIndex;
                            decreased2 = true;
                        } else
                            finiSheded2 = true;
                    }
                }

                // Gains are reprogrammed and a new capture taken only when an index actually
                // changed; otherwise the next pass checks the same data.
                if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex || Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex) {
                    Oscilloscope.getCh1USBdataForTheGainSettings();
                    Oscilloscope.getCh2USBdataForTheGainSettings();
                    Oscilloscope.changeGainsAndCalibrate();
                    Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
                    Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
                    USBDevice.receive();
                    getData();
                }
                firstTime = finiSheded1 && finiSheded2;
            }
        }

        /// <summary>
        /// Fetches a capture and splits the interleaved USB bytes: odd bytes go to data1 and even
        /// bytes to data2, so [a0, b0, a1, b1] gives data2 = [a0, a1] and data1 = [b0, b1].
        /// </summary>
        private static void getData() {
            //Sending the USB data.
            USBDevice.receive();

            for (int j = 0; j < SignalGenerator.memorySize; ++j) { ////memorySize is always even.
                int j2 = 2 * j;
                SignalGenerator.data1[j] = USBDevice.dataIn[j2 + 1];
                SignalGenerator.data2[j] = USBDevice.dataIn[j2];
            }
        }

        /// <summary>
        /// KeyDown fires before the key changes Text, so the parse is queued at background priority
        /// to read the updated text.
        /// </summary>
        private void textBoxCurrentFactor_KeyDown(object sender, KeyEventArgs e) {
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate {
            // Partial entries that cannot parse yet, such as a lone minus sign or point, are
            // skipped without an error message.
            if (textBoxCurrentFactor.Text != "" && textBoxCurrentFactor.Text != "." && textBoxCurrentFactor.Text != "-" && textBoxCurrentFactor.Text != "-.") {
                String error = textBoxCurrentFactor.Text + "\"is not a valid entry.";
                try {
                    double value = Convert.ToDouble(textBoxCurrentFactor.Text);
                    currentFactor = value;
                } catch {
                    MessageBox.Show(error, Title);
                }
            }
            }));
        }

        /// <summary>
        /// Switches update to burst analysis from the next tick on.
        /// </summary>
        private void buttonBurstTest_Click(object sender, RoutedEventArgs e) {
            powerTest = false;
            getSetUp();
        }

        private void buttonPowerTest_Click(object sender, RoutedEventArgs e) {
            powerTest = true;
            getSetUp();
        }

        /// <summary>
        /// Clears every result label so that no values from a previous mode or run remain after
        /// reset.
        /// </summary>
        private void emptyAlllabels() {
            labelCh1Frequency1.Content = "";
            labelCh1Frequency2.Content = "";
            labelCh2Frequency1.Content = "";
            labelCh2Frequency2.Content = "";
            labelCh1Voltage1.Content = "";
            labelCh1Voltage2.Content = "";
            labelCh2Current1.Content = "";
            labelCh2Current2.Content = "";
            labelCh1Phase1.Content = "";
            labelCh1Phase2.Content = "";
            labelCh2Phase1.Content = "";
            labelCh2Phase2.Content = "";
            labelFrequency1.Content = "";
            labelFrequency2.Content = "";
            labelPower1.Content = "";
            labelPower2.Content = "";
            labelDutyCycleCH1.Content = "";
            labelBurstWidthCH1.Content = "";
            labelNumberOfBurstsCH1.Content = "";
            labelBurstSignalFrequencyCH1.Content = "";
            labelBurstRateCH1.Content = "";
            labelDutyCycleCH2.Content = "";
            labelBurstWidthCH2.Content = "";
            labelNumberOfBurstsCH2.Content = "";
            labelBurstSignalFrequencyCH2.Content = "";
            labelBurstRateCH2.Content = "";
        }

        /// <summary>
        /// Shows the power-test results with two decimals for frequencies, amplitudes and power,
        /// and one decimal for phases in degrees. The channel 2 frequency labels repeat the channel
        /// 1 values, because both channels are measured at the reference bin.
        /// </summary>
        private void fillPowerlabels() {
             labelCh1Frequency1.Content = String.Format("{0:0.00}", frequency1);
             labelCh1Frequency2.Content = String.Format("{0:0.00}", frequency2);
             labelCh2Frequency1.Content = String.Format("{0:0.00}", frequency1);
             labelCh2Frequency2.Content = String.Format("{0:0.00}", frequency2);
             labelCh1Voltage1.Content = String.Format("{0:0.00}", frequency1VoltageAmplitude);
             labelCh1Voltage2.Content = String.Format("{0:0.00}", frequency2VoltageAmplitude);
             labelCh2Current1.Content = String.Format("{0:0.00}", frequency1CurrentAmplitude);
             labelCh2Current2.Content = String.Format("{0:0.00}", frequency2CurrentAmplitude);
             labelCh1Phase1.Content = String.Format("{0:0.0}", frequency1VoltagePhase);
             labelCh1Phase2.Content = String.Format("{0:0.0}", frequency2VoltagePhase);
             labelCh2Phase1.Content = String.Format("{0:0.0}", frequency1CurrentPhase);
             labelCh2Phase2.Content = String.Format("{0:0.0}", frequency2CurrentPhase);
             labelFrequency1.Content = String.Format("{0:0.00}", frequency1);
             labelFrequency2.Content = String.Format("{0:0.00}", frequency2);
             labelPower1.Content = String.Format("{0:0.00}", frequency1Power);
             labelPower2.Content = String.Format("{0:0.00}", frequency2Power);
        }

        private void fillBurstlabels() {
            // The displayed signal frequency is always taken from frequency2, whatever
            // getBurstInfo returned in freq.
            ch1BurstSignalFrequency = frequency2;
            labelDutyCycleCH1.Content = String.Format("{0:0.0}", ch1BurstDutyCycle);
            labelBurstWidthCH1.Content = String.Format("{0:0.00}", ch1BurstWidth);
            labelNumberOfBurstsCH1.Content = String.Format("{0:0}", ch1BburstNumberOfBursts);
            labelBurstSignalFrequencyCH1.Content = String.Format("{0:0.00}", ch1BurstSignalFrequency);
            labelBurstRateCH1.Content = String.Format("{0:0.00}", ch1BurstRate);
        }
        private void buttonCh1BurstCountReset_Click(object sender, RoutedEventArgs e) {

        }

        private void buttonCh2BurstCountReset_Click(object sender, RoutedEventArgs e) {

        }
    }
}
