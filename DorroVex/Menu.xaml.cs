/*
 * Runs the main menu of an instrument program: it shows one button per instrument, opens that
 * instrument's window on a click, and greys out buttons whose instruments cannot run beside those
 * already open. Static flags shared with other classes record which instruments are running and
 * which are available. Window_Loaded removes unavailable buttons and shrinks the window. Each
 * click handler sets its running flag and then calls setUp to repaint the buttons. update, driven
 * by timer.refresh, redraws the layout and the USB-address colour on request. Closing the window
 * or pressing the exit button goes through closeTheApplication, which resets the USB device before
 * shutdown.
 */
namespace DorroVex
{
    using System;
    using System.Media;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Runtime.InteropServices;
    using System.Windows.Controls;


    public partial class Menu : Window
    {
        public static SolidColorBrush screenColorBrush = new SolidColorBrush(Colors.Black);
        /// <summary>
        /// Set to true at the end of Window_Loaded's title setup; this class never sets it back to
        /// false.
        /// </summary>
        public static bool menuIsLoaded = false;
        /// <summary>
        /// Running flags, one per instrument. Each click handler reads many of them to decide
        /// whether its window may open, and sets its own to true after showing the window. setUp
        /// reads them to pick button colours. This class only ever sets these flags to true.
        /// </summary>
        public static bool lockIn = false;
        public static bool Lam = false;
        public static bool mixed = false;
        public static bool scope = false;
        public static bool bode = false;
        public static bool VNA = false;
        public static bool logger = false;
        public static bool generator = false;
        public static bool spectrum = false;
        public static bool logic = false;
        public static bool pattern = false;
        public static bool TDR = false;
        public static bool dVM = false;
        public static bool freqPhase = false;
        public static bool LFRA = false;
        public static bool dataAcq = false;
        /// <summary>
        /// Each title is used twice: as a button caption in setUp, and as the caption that
        /// bringToFront passes to FindWindow. A lookup only finds a window whose caption equals the
        /// string exactly, so leading spaces such as those in freqTitle and VNATitle count.
        /// </summary>
        public static string locInTitle = "Lockin Amplifier";
        public static string mixedTitle = "Mixed Signal";
        public static string scopeTitle = "Oscilloscope";
        public static string lamTitle = "Signal Analyzer";
        public static string spectrumTitle = "Spectrum Analyzer";
        public static string bodeTitle = "Frequency Analyzer";
        public static string lfraTitle = "Low Frequency Analyzer";
        public static string PatternTitle = "Pattern Generator";
        public static string logicTitle = "Logic Analyzer";
        public static string recorderTitle = "Data Recorder";
        public static string arbTitle = "Arbitrary Generator";
        public static string patternTitle = "Pattern generator";
        public static string tdrTitle = "TDR";
        public static string freqTitle = " Freq / Phase Meter";
        public static string dVMTitle = "Digital Voltmeter";
        public static string VNATitle = " VNA";
        public static string dataAcqTitle = "Data Acquistion";
        /// <summary>
        /// Shown on productionCodeLabel in update, after the text "Product ID".
        /// </summary>
        public static string productID = "0000-0000-0000-0000";
        public static string applicationSpecificproductID;
        /// <summary>
        /// Becomes the window Title and the model label in Window_Loaded. Demo mode replaces it
        /// with "Demo" first.
        /// </summary>
        public static string productName = "SL987";
        /// <summary>
        /// update polls this on every timer tick. Setting it to true asks for one rebuild of
        /// captions, colours and the USB address text, after which update clears it.
        /// </summary>
        public static bool menuSetUpNeedsToBeChanged = false;

        public static bool Atmel = false;

        /// <summary>
        /// Availability flags. In this class they are read only in Window_Loaded, to remove
        /// buttons, so changing them after the window has loaded does not add or remove any button.
        /// Demo mode overwrites most of them before they are read.
        /// </summary>
        public static bool scopeIsAvailable = false;
        public static bool arbIsAvailable = false;
        public static bool signalAnalyzerIsAvailable = false;
        public static bool LogicAnalyzerIsAvailable = false;
        public static bool digitalVoltmeterIsAvailable = false;
        public static bool dataAcquisitionIsAvailable = false;
        public static bool mixedIsAvailable = false;
        public static bool lockInIsAvailable = false;
        public static bool applicationSpecificIsAvailable = false;
        public static bool TDRIsAvailable = false;
        public static bool bodeIsAvailable = false;
        public static bool VNAIsAvailable = false;

        public static bool sl907 = false;
        public static bool AMCarrierSignalIsIncreasedTo85MHz = false;
        public static bool ACcoupled500PS50Ohms = false;
        public static bool ACcoupled1GHzVRange50Ohms = false;
        public static bool TDRScopeArb = false;
        /// <summary>
        /// Chosen from the USB address in update and painted on the title bar and the USB label on
        /// every tick. It stays black until a rebuild picks a colour.
        /// </summary>
        public static SolidColorBrush titleBackgroundBrush = new SolidColorBrush(Colors.Black);

        /// <summary>
        /// With lpClassName null, FindWindow matches on the caption alone. It returns IntPtr.Zero
        /// when no top-level window has that caption.
        /// </summary>
        [DllImport("USER32.DLL", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Activates the window and brings it to the foreground. bringToFront calls it with the
        /// handle FindWindow returned.
        /// </summary>
        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// The same user32 FindWindow entry point, with the class-name parameter typed as IntPtr so
        /// that IntPtr.Zero can be passed in place of a class name.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
        public static extern IntPtr FindWindowByCaption(IntPtr ZeroOnly, string lpWindowName);

        public Menu()
        {
            // Must run first: the named buttons, labels and panels below only exist after the XAML
            // has loaded.
            this.InitializeComponent();

            ColorPicker.coloringIsDone = true;

            // The exit button gets the on brush. Every instrument button starts with the utility
            // brush, the same all-available state that setUp paints before it greys out conflicts.
            this.menuExitBotton.Background = paint.getOnBrush();
            this.buttonOscilloscope.Background = paint.getUtilityBrush();
            this.buttonLockIn.Background = paint.getUtilityBrush();
            this.buttonMixedSignal.Background = paint.getUtilityBrush();
            this.buttonBodeAnalyzer.Background = paint.getUtilityBrush();
            this.buttonVNA.Background = paint.getUtilityBrush();
            this.buttonFrequencyAndPhaseMeter.Background = paint.getUtilityBrush();
            this.buttonDataRecorder.Background = paint.getUtilityBrush();
            this.buttonArbitraryGenerator.Background = paint.getUtilityBrush();
            this.buttonLogicAnalyzer.Background = paint.getUtilityBrush();
            this.buttonSpectrumAnalyzer.Background = paint.getUtilityBrush();
            this.buttonPatternGenerator.Background = paint.getUtilityBrush();
            this.buttonTDR.Background = paint.getUtilityBrush();
            this.buttonACDCVoltageAnalyzer.Background = paint.getUtilityBrush();
            // Background, text and border of the application-specific label are all black.
            // Window_Loaded switches the text and border to white only when
            // applicationSpecificIsAvailable is set.
            this.labelApplicationSpecific.Background = Brushes.Black;
            this.labelApplicationSpecific.Foreground = Brushes.Black;
            this.labelApplicationSpecific.BorderBrush = Brushes.Black;
            // The data-acquisition button uses the menu brush rather than the utility brush. setUp
            // never repaints it.
            this.buttonDataAquisition.Background = paint.getMenuBrush();

            // update is attached to the static timer.refresh event. The Loaded handler attaches a
            // Closed handler that detaches it again, so once this window closes the timer stops
            // calling update and no longer holds a reference to the window. Window.GetWindow on a
            // Window returns that window.
            timer.refresh += this.update;
            this.Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += (sender2, e2) =>
                     {
                         timer.refresh -= this.update;
                     };
                }
            };
        }

        private void update(object o, EventArgs sender)
        {
            // The full rebuild runs only when another part of the program raises the flag. On
            // every other tick only the two background assignments at the end run.
            if (Menu.menuSetUpNeedsToBeChanged)
            {
                // setUp runs first because it sets USBaddress.Content to a bare label. The line
                // after it then replaces that label with the label plus the actual address number.
                this.setUp();
                USBaddress.Content = "USB Port Address        " + System.Convert.ToString(USBDevice.thisUSBAddress);
                this.productionCodeLabel.Content = "Product ID   " + Menu.productID;

                // Maps the USB address to a title colour. For example, address 5 gives
                // MidnightBlue and address 2 gives Sienna. Addresses 0 and 1 share DarkSlateGray.
                // Any value outside 0 to 12 matches no case and leaves the previous brush in
                // place.
                switch (USBDevice.thisUSBAddress)
                {
                    case 0:
                        Menu.titleBackgroundBrush = new SolidColorBrush(Colors.DarkSlateGray);
                        break;

                    case 1:
                        Menu.titleBackgroundBrush = new SolidColorBrush(Colors.DarkSlateGray);
                        break;

                    case 2:
                        Menu.titleBackgroundBrush = new SolidColorBrush(Colors.Sienna);
                        break;

                    case 3:
                        Menu.titleBackgroundBrush = new SolidColorBrush(Colors.DarkGoldenrod);
                        break;

                    case 4:
                        Menu.titleBackgroundBrush = new SolidColorBrush(Colors.DarkKhaki);
                        break;

                    case 5:
                        Menu.titleBackgroundBrush = new SolidColorBrush(Colors.MidnightBlue);
                        break;

                    case 6:
                        Menu.titleBackgroundBrush = new SolidColorBrush(Colors.DarkCyan);
                        break;

                    case 7:
                        Menu.titleBackgroundBrush = new SolidColorBrush(Colors.Firebrick);
                        break;

                    case 8:
                        Menu.titleBackgroundBrush = new SolidColorBrush(Colors.DarkOliveGreen);
                        break;

                    case 9:
                        Menu.titleBackgroundBrush = new SolidColorBrush(Colors.Maroon);
                        break;

                    case 10:
                        Menu.titleBackgroundBrush = new SolidColorBrush(Colors.SeaGreen);
                        break;

                    case 11:
                        Menu.titleBackgroundBrush = new SolidColorBrush(Colors.LightBlue);
                        break;

                    case 12:
                        Menu.titleBackgroundBrush = new SolidColorBrush(Colors.Black);
                        break;
                }
                // Cleared after the rebuild, so later ticks skip it until the flag is raised
                // again.
                Menu.menuSetUpNeedsToBeChanged = false;
            }

            // Applied on every tick, whether or not a rebuild happened, so a brush chosen earlier
            // keeps being painted.
            USBaddress.Background = Menu.titleBackgroundBrush;
            this.borderTitleBar.Background = Menu.titleBackgroundBrush;
        }

        //  This adjusts the button titles so that the instruments that can run simultaneously are enabled.
        private void setUp()
        {
            //  ==================================================================================== Local variables

            //start with the Basic setUp

            //  String defnes
            string endSession = "End Session";

            // setUp first writes all button captions. Outside demo mode it then paints every
            // instrument button with the utility brush and repaints with the off brush those that
            // conflict with running instruments. Only the colour changes, not IsEnabled, so a
            // click on a greyed button still reaches its handler, and the handler's own flag
            // checks decide whether to launch.
            string usbAddress = "USB Port Address ";

            //  Sets Titles
            this.buttonOscilloscope.Content = scopeTitle;
            this.buttonFrequencyAndPhaseMeter.Content = freqTitle;
            this.buttonMixedSignal.Content = mixedTitle;
            this.buttonBodeAnalyzer.Content = Menu.bodeTitle;
            this.buttonVNA.Content = Menu.VNATitle;
            this.buttonDataRecorder.Content = recorderTitle;
            this.buttonArbitraryGenerator.Content = arbTitle;
            this.buttonLogicAnalyzer.Content = logicTitle;
            this.buttonSpectrumAnalyzer.Content = spectrumTitle;
            this.buttonPatternGenerator.Content = PatternTitle;
            this.buttonTDR.Content = tdrTitle;
            this.menuExitBotton.Content = endSession;
            // When setUp is called from update, this bare label is overwritten immediately
            // afterwards with the address number.
            this.USBaddress.Content = usbAddress;

            //  In the demo mode everthing is on.
            if (!calibrationWindow.setUpIsForDemo)
            {
                //  All the instruments that could be running at once.  Start with all enabled.
                this.buttonOscilloscope.Background = paint.getUtilityBrush();
                // This colour block runs only outside demo mode. In demo mode it is skipped and
                // buttons keep whatever colour they already had.
                this.buttonLockIn.Background = paint.getUtilityBrush();
                this.buttonMixedSignal.Background = paint.getUtilityBrush();
                this.buttonBodeAnalyzer.Background = paint.getUtilityBrush();
                this.buttonVNA.Background = paint.getUtilityBrush();
                this.buttonDataRecorder.Background = paint.getUtilityBrush();
                this.buttonArbitraryGenerator.Background = paint.getUtilityBrush();
                this.buttonLogicAnalyzer.Background = paint.getUtilityBrush();
                this.buttonSpectrumAnalyzer.Background = paint.getUtilityBrush();
                this.buttonPatternGenerator.Background = paint.getUtilityBrush();
                this.buttonTDR.Background = paint.getUtilityBrush();
                this.buttonACDCVoltageAnalyzer.Background = paint.getUtilityBrush();
                this.buttonFrequencyAndPhaseMeter.Background = paint.getUtilityBrush();

                //  Turn off the instruments that cannot run together with the ones already running.
                if ((scope) || (spectrum) || (freqPhase) || (logger) || (mixed) || (logic) || (pattern) || (TDR) || (lockIn) || (bode) || (VNA))
                {
                    // If any instrument other than the arbitrary generator is running, the
                    // instruments in this group turn grey: recorder, frequency meter, mixed
                    // signal, logic, pattern, Bode, VNA, lock-in and TDR. The generator on its own
                    // does not trigger this group.
                    this.buttonDataRecorder.Background = paint.getOffBrush();
                    this.buttonFrequencyAndPhaseMeter.Background = paint.getOffBrush();
                    this.buttonMixedSignal.Background = paint.getOffBrush();
                    this.buttonLogicAnalyzer.Background = paint.getOffBrush();
                    this.buttonPatternGenerator.Background = paint.getOffBrush();
                    this.buttonBodeAnalyzer.Background = paint.getOffBrush();
                    this.buttonVNA.Background = paint.getOffBrush();
                    this.buttonLockIn.Background = paint.getOffBrush();
                    this.buttonTDR.Background = paint.getOffBrush();
                }
                // The generator, or any of the fully exclusive instruments, greys out the
                // generator itself plus logic, pattern, Bode, VNA and TDR. For example, with only
                // the generator running, the scope, spectrum, recorder, frequency meter and
                // mixed-signal buttons keep the utility colour.
                if ((generator) || (logic) || (pattern) || (TDR) || (lockIn) || (bode) || (VNA))
                {
                    this.buttonArbitraryGenerator.Background = paint.getOffBrush();
                    this.buttonLogicAnalyzer.Background = paint.getOffBrush();
                    this.buttonPatternGenerator.Background = paint.getOffBrush();
                    this.buttonBodeAnalyzer.Background = paint.getOffBrush();
                    this.buttonVNA.Background = paint.getOffBrush();
                    this.buttonTDR.Background = paint.getOffBrush();
                }

                // Neither spectrum nor the generator is in this list, so the scope button stays
                // available while those run. This matches the scope click handler, which does not
                // check them.
                if ((scope) || (freqPhase) || (logger) || (mixed) || (logic) || (pattern) || (TDR) || (lockIn) || (bode) || (VNA))
                {
                    this.buttonOscilloscope.Background = paint.getOffBrush();
                }

                // Likewise, scope is not in this list, so with only the scope running the spectrum
                // button keeps the utility colour and both can run together.
                if ((spectrum) || (freqPhase) || (logger) || (mixed) || (logic) || (pattern) || (TDR) || (lockIn) || (bode) || (VNA))
                {
                    this.buttonSpectrumAnalyzer.Background = paint.getOffBrush();
                }
            }
        }

        /// <summary>
        /// Every launch handler has the same shape. It does nothing while the scope or the
        /// arbitrary generator is being calibrated. If none of its conflicting flags is set, it
        /// creates and shows a new window and sets its own flag. Otherwise it beeps and, if its own
        /// instrument is the one already running, brings that window forward and restores it. It
        /// always ends by calling setUp to repaint.
        /// </summary>
        private void buttonOscilloscope_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // The scope refuses to open beside spectrum-exclusive instruments, but not beside
                // spectrum or the generator, in line with setUp's colouring.
                if ((!scope) && (!logic) && (!pattern) && (!logger) && (!TDR) && (!freqPhase) && (!bode) && (!VNA) && (!mixed) && (!lockIn))
                {
                    this.oscilloscope = new Oscilloscope();
                    this.oscilloscope.Show();
                    scope = true;
                }
                else
                {
                    SystemSounds.Beep.Play();
                    if (scope)
                    {
                        this.bringToFront(scopeTitle);
                        // Set after the foreground call. If the caption lookup found nothing, the
                        // window is still restored to Normal but not activated.
                        this.oscilloscope.WindowState = WindowState.Normal;
                    }
                }
                this.setUp();
            }
        }

        /// <summary>
        /// The most recently opened window of each instrument, assigned only by the click handlers.
        /// A handler uses it to restore the window when its flag shows the instrument is already
        /// running.
        /// </summary>
        private Window oscilloscope;
        private Window lamSignalAnalyzer;
        private Window arbGenerator;
        private Window spectrumAnalyzer;
        private Window mixedSig;
        private Window lockInAmp;
        private Window bodePlot;
        private Window vector;
        private Window logicAnalyzer;
        private Window DataRecorder;
        private Window patternGenerator;
        private Window tdrWin;
        private Window freqWin;

        private void buttonMixedSignal_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if ((!scope) && (!spectrum) && (!logic) && (!pattern) && (!logger) && (!TDR) && (!freqPhase) && (!bode) && (!VNA) && (!mixed) && (!lockIn))
                {
                    // Before the MSO window is built, the device is set to scope mode and the
                    // transfer buffers are reallocated. For example, a memorySize of 1000 gives
                    // 4000-byte dataIn and dataOut arrays and 1000-byte data3 and data4 arrays.
                    // Each successful click replaces any earlier arrays.
                    USBDevice.setScope();
                    USBDevice.dataIn = new byte[4 * SignalGenerator.memorySize];
                    USBDevice.dataOut = new byte[4 * SignalGenerator.memorySize];
                    SignalGenerator.data3 = new byte[SignalGenerator.memorySize];
                    SignalGenerator.data4 = new byte[SignalGenerator.memorySize];
                    calibrate.twoMByteDataTransfer = true;

                    this.mixedSig = new MSO();
                    this.mixedSig.Show();
                    mixed = true;
                }
                else
                {
                    SystemSounds.Beep.Play();
                    if (mixed)
                    {
                        this.bringToFront(mixedTitle);
                        this.mixedSig.WindowState = WindowState.Normal;
                    }
                }
                this.setUp();
            }
        }

        private void buttonBodeAnalyzer_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Bode and VNA also refuse to open while the arbitrary generator runs, which
                // matches setUp's second group.
                if ((!scope) && (!logic) && (!pattern) && (!logger) && (!spectrum) && (!TDR)
                    && (!freqPhase) && (!bode) && (!VNA) && (!mixed) && (!generator) && (!lockIn))
                {
                    bodePlot = new bodeAnalyzer();
                    bodePlot.Show();
                    bode = true;
                }
                else
                {
                    SystemSounds.Beep.Play();
                    if (bode)
                    {
                        this.bringToFront(bodeTitle);
                        this.bodePlot.WindowState = WindowState.Normal;
                    }
                }
                this.setUp();
            }
        }

        private void buttonVNA_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if ((!scope) && (!logic) && (!pattern) && (!logger) && (!spectrum) && (!TDR)
                    && (!freqPhase) && (!bode) && (!VNA) && (!mixed) && (!generator) && (!lockIn))
                {
                    vector = new VNA();
                    vector.Show();
                    VNA = true;
                }
                else
                {
                    SystemSounds.Beep.Play();
                    if (VNA)
                    {
                        this.bringToFront(Menu.VNATitle);
                        this.vector.WindowState = WindowState.Normal;
                    }
                }
                this.setUp();
            }
        }

        private void buttonDataRecorder_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if ((!scope) && (!logic) && (!pattern) && (!logger) && (!spectrum) && (!TDR) && (!freqPhase) && (!bode) && (!VNA) && (!mixed) && (!lockIn))
                {
                    DataRecorder = new dataRecorder();
                    DataRecorder.Show();
                    logger = true;
                }
                else
                {
                    SystemSounds.Beep.Play();
                    if (logger)
                    {
                        this.bringToFront(recorderTitle);
                        this.DataRecorder.WindowState = WindowState.Normal;
                    }
                }
                setUp();
            }
        }

        private void buttonArbitraryGenerator_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // The generator checks fewer flags than the other handlers, so it can open beside
                // the scope, spectrum, recorder, frequency meter or mixed signal, but not beside
                // itself or the exclusive instruments.
                if ((!generator) && (!logic) && (!pattern) && (!TDR) && (!bode) && (!VNA) && (!lockIn))
                {
                    this.arbGenerator = new ArbitraryGenerator();
                    this.arbGenerator.Show();
                    generator = true;
                }
                else
                {
                    SystemSounds.Beep.Play();
                    if (generator)
                    {
                        this.bringToFront(Menu.arbTitle);
                        this.arbGenerator.WindowState = WindowState.Normal;
                    }
                }
                setUp();
            }
        }

        private void buttonLogicAnalyzer_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // The logic analyzer and pattern generator check every other instrument flag, so
                // either one opens only when nothing else is running.
                if ((!pattern) && (!logic) && (!scope) && (!spectrum) && (!logger) && (!generator) && (!TDR) && (!freqPhase) && (!bode) && (!VNA) && (!mixed) && (!lockIn))
                {
                    this.logicAnalyzer = new LogicAnalyzer();
                    this.logicAnalyzer.Show();
                    logic = true;
                }
                else
                {
                    SystemSounds.Beep.Play();
                    if (logic)
                    {
                        this.bringToFront(Menu.logicTitle);
                        this.logicAnalyzer.WindowState = WindowState.Normal;
                    }
                }
                setUp();
            }
        }

        private void buttonSpectrumAnalyzer_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if ((!spectrum) && (!logic) && (!logger) && (!pattern) && (!TDR) && (!freqPhase) && (!bode) && (!VNA) && (!mixed) && (!lockIn))
                {
                    // The spectrum analyzer opens only with hardware-based timing. Otherwise a
                    // message is shown and the spectrum flag stays false, so the button remains
                    // available for a later attempt.
                    if (!SignalGenerator.hardwareBasedTiming)
                    {
                        MessageBox.Show("Please use the data recorder's spectrum  analyzer for  time divisions bigger than 100 ms/Div.");
                    }
                    else
                    {
                        this.spectrumAnalyzer = new SpectrumAnalyzer();
                        this.spectrumAnalyzer.Show();
                        spectrum = true;
                    }
                }
                else
                {
                    SystemSounds.Beep.Play();
                    if (spectrum)
                    {
                        this.bringToFront(spectrumTitle);
                        this.spectrumAnalyzer.WindowState = WindowState.Normal;
                    }
                }
                this.setUp();
            }
        }

        private void buttonPatternGenerator_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if ((!pattern) && (!logic) && (!scope) && (!spectrum) && (!logger) && (!generator) && (!TDR) && (!freqPhase) && (!bode) && (!VNA) && (!mixed) && (!lockIn))
                {
                    this.patternGenerator = new PatternGenerator();
                    this.patternGenerator.Show();
                    pattern = true;
                }
                else
                {
                    SystemSounds.Beep.Play();
                    if (pattern)
                    {
                        this.bringToFront(Menu.patternTitle);
                        this.patternGenerator.WindowState = WindowState.Normal;
                    }
                }
                this.setUp();
            }
        }

        private void buttonTDR_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if ((!TDR) && (!scope) && (!logic) && (!pattern) && (!logger) && (!spectrum) && (!freqPhase) && (!generator) && (!bode) && (!VNA) && (!mixed) && (!lockIn))
                {
                    this.tdrWin = new TDRWindow();
                    this.tdrWin.Show();
                    TDR = true;
                }
                else
                {
                    SystemSounds.Beep.Play();
                    if (TDR)
                    {
                        this.bringToFront(Menu.tdrTitle);
                        this.tdrWin.WindowState = WindowState.Normal;
                    }
                }
                this.setUp();
            }
        }

        private void buttonACDCVoltageAnalyzer_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Only sets the flag: no window is created, and setUp does not read dVM.
                // Window_Loaded disables this button, so a click normally does not reach this
                // handler.
                if (!dVM)
                {
                    dVM = true;
                }
                else
                {
                    SystemSounds.Beep.Play();
                }
                this.setUp();
            }
        }

        private void buttonFrequencyAndPhaseMeter_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if ((!TDR) && (!scope) && (!logic) && (!pattern) && (!logger) && (!spectrum) && (!freqPhase) && (!bode) && (!VNA) && (!mixed) && (!lockIn))
                {
                    this.freqWin = new PhaseAndFrequency();
                    this.freqWin.Show();
                    freqPhase = true;
                }
                else
                {
                    SystemSounds.Beep.Play();
                    if (freqPhase)
                    {
                        this.bringToFront(freqTitle);
                        this.freqWin.WindowState = WindowState.Normal;
                    }
                }
                this.setUp();
            }
        }

        private void buttonLockIn_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if ((!TDR) && (!scope) && (!logic) && (!pattern) && (!logger) && (!spectrum) && (!freqPhase) && (!bode) && (!VNA) && (!mixed) && (!generator) && (!lockIn))
                {
                    this.lockInAmp = new lockIn();
                    this.lockInAmp.Show();
                    lockIn = true;
                }
                else
                {
                    SystemSounds.Beep.Play();
                    if (lockIn)
                    {
                        this.bringToFront(locInTitle);
                        this.lockInAmp.WindowState = WindowState.Normal;
                    }
                }
                this.setUp();
            }
        }

        private void buttonApplicationSpecific_Click(object sender, RoutedEventArgs e)
        {
        }

        private void buttonDataAquisition_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (dataAcq)
                {
                    dataAcq = true;
                }

                this.setUp();
            }
        }

        /// <summary>
        /// Closing the window by any route, including buttonXout calling Close, runs the same
        /// hardware shutdown as the exit button.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            this.closeTheApplication();
        }

        private void menuExitBotton_Click(object sender, RoutedEventArgs e)
        {
            this.closeTheApplication();
        }

        private void closeTheApplication()
        {
            // The recorder's timer flags are cleared before the USB device is touched. The device
            // is then returned to scope mode and reset, and only after that is this window closed.
            dataRecorder.timerIsReady = false;
            dataRecorder.microTimerIsEnabled = false;
            USBDevice.onePacketTransfer = false;
            // Passes the single-packet flag that was just cleared, so this call always sees false.
            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.setScope();
            USBDevice.resetDevice();
            this.Close();

            // A device reset is tried only when at least one device is counted. Any exception from
            // it is caught and discarded, so the shutdown continues.
            if (USBDevice.numberOfConnectedDevices > 0)
            {
                try
                {
                    USBDevice.thisDevice.Reset();
                }
                catch
                {
                }
            }

            // When InitializeTheInstrument.dll is true, Application.Current.Shutdown is not called
            // from here.
            if (!InitializeTheInstrument.dll)
            {
                Application.Current.Shutdown();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Demo mode overrides the availability flags before any removal check below reads
            // them, so demo shows the scope, generator, logic, pattern, mixed, TDR, Bode and VNA
            // buttons.
            if (calibrationWindow.setUpIsForDemo)
            {
                productName = "Demo";
                LogicAnalyzer.externalTriggerIsAvailable = true;
                scopeIsAvailable = true;
                arbIsAvailable = true;
                signalAnalyzerIsAvailable = false;
                LogicAnalyzerIsAvailable = true;
                digitalVoltmeterIsAvailable = false;
                dataAcquisitionIsAvailable = false;
                mixedIsAvailable = true;
                lockInIsAvailable = false;
                applicationSpecificIsAvailable = false;
                TDRIsAvailable = true;
                bodeIsAvailable = true;
                VNAIsAvailable = true;
            }

            this.Title = productName;

            this.labelModelNumber.Content = productName;
            menuIsLoaded = true;

            // size tracks the target window height. Each removed button subtracts its own Height
            // plus its top margin.
            double size = this.Height;

            if (!scopeIsAvailable)
            {
                this.stackPanelMenu.Children.Remove(this.buttonOscilloscope);
                size = size - this.buttonOscilloscope.Height - this.buttonOscilloscope.Margin.Top;
            }

            if (!mixedIsAvailable)
            {
                this.stackPanelMenu.Children.Remove(this.buttonMixedSignal);
                size = size - this.buttonMixedSignal.Height - this.buttonMixedSignal.Margin.Top;
            }

            // The recorder and frequency-meter buttons are removed when there is no scope or when
            // TDR is present. In demo mode both stay, even though demo sets TDRIsAvailable.
            if ((!scopeIsAvailable) || (TDRIsAvailable))
            {
                if (!calibrationWindow.setUpIsForDemo)
                {
                    this.stackPanelMenu.Children.Remove(this.buttonDataRecorder);
                    size = size - this.buttonDataRecorder.Height - this.buttonDataRecorder.Margin.Top;
                }
            }

            if ((!scopeIsAvailable) || (TDRIsAvailable))
            {
                if (!calibrationWindow.setUpIsForDemo)
                {
                    this.stackPanelMenu.Children.Remove(this.buttonFrequencyAndPhaseMeter);
                    size = size - this.buttonFrequencyAndPhaseMeter.Height - this.buttonFrequencyAndPhaseMeter.Margin.Top;
                }
            }

            if (!scopeIsAvailable)
            {
                this.stackPanelMenu.Children.Remove(this.buttonSpectrumAnalyzer);
                size = size - this.buttonFrequencyAndPhaseMeter.Height - this.buttonFrequencyAndPhaseMeter.Margin.Top;
            }

            if (!arbIsAvailable)
            {
                this.stackPanelMenu.Children.Remove(this.buttonArbitraryGenerator);
                size = size - this.buttonArbitraryGenerator.Height - this.buttonArbitraryGenerator.Margin.Top;
            }

            // LogicAnalyzerIsAvailable governs two buttons: the logic analyzer here and the
            // pattern generator in the next block.
            if (!LogicAnalyzerIsAvailable)
            {
                this.stackPanelMenu.Children.Remove(this.buttonLogicAnalyzer);
                size = size - this.buttonLogicAnalyzer.Height - this.buttonLogicAnalyzer.Margin.Top;
            }

            if (!LogicAnalyzerIsAvailable)
            {
                this.stackPanelMenu.Children.Remove(this.buttonPatternGenerator);
                size = size - this.buttonPatternGenerator.Height - this.buttonPatternGenerator.Margin.Top;
            }

            if (!TDRIsAvailable)
            {
                this.stackPanelMenu.Children.Remove(this.buttonTDR);
                size = size - this.buttonTDR.Height - this.buttonTDR.Margin.Top;
            }

            if (!digitalVoltmeterIsAvailable)
            {
                this.stackPanelMenu.Children.Remove(this.buttonACDCVoltageAnalyzer);
                size = size - this.buttonACDCVoltageAnalyzer.Height - this.buttonACDCVoltageAnalyzer.Margin.Top;
            }

            if (!dataAcquisitionIsAvailable)
            {
                this.stackPanelMenu.Children.Remove(this.buttonDataAquisition);
                size = size - this.buttonDataAquisition.Height - this.buttonDataAquisition.Margin.Top;
            }

            if (!bodeIsAvailable)
            {
                this.stackPanelMenu.Children.Remove(this.buttonBodeAnalyzer);
                size = size - this.buttonBodeAnalyzer.Height - this.buttonBodeAnalyzer.Margin.Top;
            }

            if (!VNAIsAvailable)
            {
                this.stackPanelMenu.Children.Remove(this.buttonVNA);
                size = size - this.buttonVNA.Height - this.buttonVNA.Margin.Top;
            }

            if (!lockInIsAvailable)
            {
                this.stackPanelMenu.Children.Remove(this.buttonLockIn);
                size = size - this.buttonLockIn.Height - this.buttonLockIn.Margin.Top;
            }

            // delta is the total height removed. The grid and border shrink by the same amount so
            // the content fits the shorter window. For example, with Height 600 and two removed
            // buttons 30 high with a top margin of 5, size is 530, delta is 70, and a 580 grid
            // becomes 510.
            double delta = Height - size;
            this.Height = size;
            mainGrid.Height = mainGrid.Height - delta;
            mainBorder.Height = mainBorder.Height - delta;

            // Only here does the application-specific label get white text and border; otherwise
            // it keeps the constructor's all-black look.
            if (applicationSpecificIsAvailable)
            {
                this.labelApplicationSpecific.Background = Brushes.Black;
                this.labelApplicationSpecific.Foreground = Brushes.White;
                this.labelApplicationSpecific.BorderBrush = Brushes.White;
            }

            // The voltmeter and data-acquisition buttons are disabled whenever they remain in the
            // panel, so their click handlers are not reached.
            this.buttonACDCVoltageAnalyzer.IsEnabled = false;
            this.buttonDataAquisition.IsEnabled = false;
        }

        private void bringToFront(string title)
        {
            // Looks up a top-level window by exact caption, with no class filter.
            IntPtr hWnd = FindWindow(null, title);

            // If no window has that caption, nothing happens and the caller carries on.
            if (hWnd == IntPtr.Zero)
            {
                return;
            }

            SetForegroundWindow(hWnd);
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            // Minimises only the menu. Instrument windows are separate windows and keep their own
            // state.
            this.WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            // Close raises Closed, which runs Window_Closed and so closeTheApplication.
            this.Close();
        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is called only while the left button is held, as WPF requires. This lets
            // the window be moved by dragging the title-bar border.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
