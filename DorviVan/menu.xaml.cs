/*
 * Runs the main instrument menu, from which most buttons open one instrument window as long as no
 * conflicting instrument is already open. Each handler records the open window in a public static
 * flag and then calls setUp, which repaints every button so that conflicting ones show the off
 * brush. A shared timer calls update on each refresh; when menuSetUpNeedsToBeChanged is set,
 * update repaints the buttons and picks a title-bar color from the USB address. On load the menu
 * removes the buttons of unavailable instruments and shrinks itself, and closing it clears timing
 * flags, resets the USB device and shuts the application down.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using System.Media;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Threading;

//the purpose of this file is to provide access to the various devices

namespace DorviVan
{
    ///<summary>
    ///Provides access to lower level devices
    ///<para>Devices available in the framework include:</para>
    ///<para>Oscilloscope</para>
    ///<para>Arbitrary Waveform Generator</para>
    ///<para>Logic Analyzer</para>
    ///<para>Spectrum Analyzer</para>
    ///<para>Data Recorder</para>
    ///<para>Pattern Generator</para>
    ///<para>Time Domain Reflectometry</para>
    ///<para>Frequency And Phase Meter</para>
    ///<para>Data Acquisition</para>
    ///<para>Mixed Signal Digital Analog</para>
    ///<para>Lock In Amplifier</para>
    ///<para>AC/DC Voltage Analyzer</para>
    ///<para>Frequency Analyzer</para>
    ///</summary>
    public partial class Menu : Window
    {
        /// <summary>
        /// Win32 calls used by bringToFront: FindWindow with a null class name matches a top-level
        /// window by its exact caption, and SetForegroundWindow raises the handle it returns.
        /// </summary>
        [DllImport("USER32.DLL", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
        public static extern IntPtr FindWindowByCaption(IntPtr ZeroOnly, string lpWindowName);
        #region
        /// <summary>
        /// Each open flag is set to true by its own click handler after the window is shown, and
        /// the handlers read the other flags to refuse instruments that conflict. menuIsLoaded
        /// becomes true near the end of Window_Loaded.
        /// </summary>
        public static
             bool menuIsLoaded = false, lockIn = false, mixed = false,
            scope = false, bode = false,
            logger = false,
            generator = false, spectrum = false, logic = false, pattern = false,
            TDR = false, dVM = false, freqPhase = false, dataAcq = false;//used to tell if these windows are open or closed
        /// <summary>
        /// These captions are passed to bringToFront, and FindWindow compares the whole caption.
        /// Each string must therefore equal its window's title exactly, including case and the
        /// leading space in freqTitle.
        /// </summary>
        public static string locInTitle = "Lockin Amplifier";
        public static string mixedTitle = "Mixed Signal", scopeTitle = "Oscilloscope",
            spectrumTitle = "Spectrum Analyzer", bodeTitle="Frequency Analyzer",
            PatternTitle = "Pattern Generator",
            logicTitle = "Logic Analyzer", recorderTitle = "Data Recorder", arbTitle = "Arbitrary Generator",
            patternTitle = "Pattern generator", tdrTitle = "TDR", freqTitle = " Frequency And Phase Meter", dVMTitle = "Digital Voltmeter",
            mathTitle = "MAth-Scope", phaseTitle = " Frequency And Phase Meter", dataAcqTitle = "Data Acquistion";
        public static string productID = "0000-0000-0000-0000";
        public static string applicationSpecificproductID;
        /// <summary>
        /// menuSetUpNeedsToBeChanged is what makes update run setUp and recolor the title bar, and
        /// update clears it after one pass.
        /// </summary>
        public static bool menuSetUpNeedsToBeChanged = false, Atmel = false;
        #endregion

        /// <summary>
        /// Holds the last window each handler created, so that a repeat click can restore it from
        /// minimized. Each field stays null until its button first opens an instrument.
        /// </summary>
        private Window oscilloscope, arbGenerator, spectrumAnalyzer, mixedSig, lockInAmp, bodePlot, logicAnalyzer, DataRecorder,
             patternGenerator, tdrWin, freqWin;
        public static string productName = "SL987";                       
        /// <summary>
        /// Window_Loaded reads these availability switches in calibration mode to decide which menu
        /// buttons are kept.
        /// </summary>
        public static bool    
            //production code booleans
            scopeIsAvailable = false, mixIsAvailable = false, arbIsAvailable = false,
            LogicAnalyzerIsAvailable = false, digitalVoltmeterIsAvailable = false,
            dataAcquisitionIsAvailable = false, mixedIsAvailable = false, lockInIsAvailable = false, applicationSpecificIsAvailable = false,
            TDRIsAvailable = false, bodeIsAvailable=false,
            sl907 = false,AMCarrierSignalIsIncreasedTo85MHz=false,
            ACcoupled500PS50Ohms=false,TDRScopeArb=false;

        /// <summary>
        /// Shared title-bar color, black until update replaces it based on the USB address. update
        /// applies it to the address label and the title bar on every timer tick.
        /// </summary>
        public static System.Windows.Media.SolidColorBrush titleBackgroundBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);

        public Menu()  //this is the constructor, it initializes the menu stuff
        {
            InitializeComponent();
            ColorPicker.coloringIsDone = true;  //turns off
            // Every instrument button starts with the utility brush, which is the same state setUp
            // produces when no instrument is open.
            menuExitBotton.Background = paint.getOnBrush() as Brush;
            buttonOscilloscope.Background = paint.getUtilityBrush() as Brush;
            buttonLockIn.Background = paint.getUtilityBrush() as Brush;
            buttonMixedSignal.Background = paint.getUtilityBrush() as Brush;
            buttonBodeAnalyzer.Background = paint.getUtilityBrush() as Brush;
            buttonFrequencyAndPhaseMeter.Background = paint.getUtilityBrush() as Brush;
            buttonDataRecorder.Background = paint.getUtilityBrush() as Brush;
            buttonArbitraryGenerator.Background = paint.getUtilityBrush() as Brush;
            buttonLogicAnalyzer.Background = paint.getUtilityBrush() as Brush;
            buttonSpectrumAnalyzer.Background = paint.getUtilityBrush() as Brush;
            buttonPatternGenerator.Background = paint.getUtilityBrush() as Brush;
            buttonTDR.Background = paint.getUtilityBrush() as Brush;
            buttonACDCVoltageAnalyzer.Background = paint.getUtilityBrush() as Brush;
            // The label is painted black on black, so it stays invisible unless Window_Loaded
            // finds applicationSpecificIsAvailable and switches its text to white.
            labelApplicationSpecific.Background = System.Windows.Media.Brushes.Black;
            labelApplicationSpecific.Foreground = System.Windows.Media.Brushes.Black;
            labelApplicationSpecific.BorderBrush = System.Windows.Media.Brushes.Black;
            buttonDataAquisition.Background = paint.getMenuBrush() as Brush;
            // update now runs on every timer.refresh event. The Loaded handler below detaches it
            // when the window closes, so the timer no longer calls update after the menu is gone.
            timer.refresh += new EventHandler(update); //event setup to for sending data to instruments
            this.Loaded += delegate(object sender, RoutedEventArgs e)
            {
                // For a Window, GetWindow(this) returns the window itself, so this hooks the
                // menu's own Closed event.
                Window wnd = Window.GetWindow(this);
                if (wnd != null)
                {
                    wnd.Closed += delegate(object sender2, EventArgs e2)
                    {
                        // A new delegate removes the earlier subscription, because delegates
                        // compare equal when they share the same target and method.
                        timer.refresh -= new EventHandler(update);
                    };
                }
            };
        }
        /// <summary>
        /// update does the full repaint and color choice only when flagged, but it re-applies
        /// titleBackgroundBrush to the label and title bar on every tick.
        /// </summary>
        private void update(object o, EventArgs sender)  // this function will be called periodically by the timer
        {
            if (menuSetUpNeedsToBeChanged)  //something in the setup has changed
            {
                setUp();
                USBaddress.Content = "USB Port Address        " + Convert.ToString(USBDevice.thisUSBAddress);
                // Addresses 0 and 1 both get DarkSlateGray, and each address from 2 to 12 has its
                // own color. Any other value leaves the previous brush, so address 13 keeps
                // whatever color the last recognized address set.
                switch (USBDevice.thisUSBAddress) //sets up the color of the title bar dependning upon the USBAddress
                {
                    case 0:
                        titleBackgroundBrush = new SolidColorBrush(Colors.DarkSlateGray);
                        break;
                    case 1:
                        titleBackgroundBrush = new SolidColorBrush(Colors.DarkSlateGray);
                        break;
                    case 2:
                        titleBackgroundBrush = new SolidColorBrush(Colors.Sienna);
                        break;
                    case 3:
                        titleBackgroundBrush = new SolidColorBrush(Colors.DarkGoldenrod);
                        break;
                    case 4:
                        titleBackgroundBrush = new SolidColorBrush(Colors.DarkKhaki);
                        break;
                    case 5:
                        titleBackgroundBrush = new SolidColorBrush(Colors.MidnightBlue);
                        break;
                    case 6:
                        titleBackgroundBrush = new SolidColorBrush(Colors.DarkCyan);
                        break;
                    case 7:
                        titleBackgroundBrush = new SolidColorBrush(Colors.Firebrick);
                        break;
                    case 8:
                        titleBackgroundBrush = new SolidColorBrush(Colors.DarkOliveGreen);
                        break;
                    case 9:
                        titleBackgroundBrush = new SolidColorBrush(Colors.Maroon);
                        break;
                    case 10:
                        titleBackgroundBrush = new SolidColorBrush(Colors.SeaGreen);
                        break;
                    case 11:
                        titleBackgroundBrush = new SolidColorBrush(Colors.LightBlue);
                        break;
                    case 12:
                        titleBackgroundBrush = new SolidColorBrush(Colors.Black);
                        break;
                }
                // Clearing the flag here makes later ticks skip setUp until other code sets it
                // again.
                menuSetUpNeedsToBeChanged = false;
            }
            USBaddress.Background = titleBackgroundBrush;
            borderTitleBar.Background = titleBackgroundBrush;
        }
        /// <summary>
        /// setUp recomputes every button's color from the open flags. It first resets all buttons
        /// to the utility brush, then each rule paints the buttons that the open instruments forbid
        /// with the off brush. It changes colors only: the buttons stay clickable, and each click
        /// handler makes its own checks. When calibrationWindow.setUpIsForDemo is set, nothing
        /// changes. Example: with only generator open, the first rule is false and the second
        /// paints the generator, logic, pattern and bode buttons off, while scope, spectrum and
        /// recorder stay on the utility brush.
        /// </summary>
        private void setUp()
        {
            if (!calibrationWindow.setUpIsForDemo)
            {
                buttonOscilloscope.Background = paint.getUtilityBrush() as Brush;
                buttonLockIn.Background = paint.getUtilityBrush() as Brush;
                buttonMixedSignal.Background = paint.getUtilityBrush() as Brush;
                buttonBodeAnalyzer.Background = paint.getUtilityBrush() as Brush;
                buttonDataRecorder.Background = paint.getUtilityBrush() as Brush;
                buttonArbitraryGenerator.Background = paint.getUtilityBrush() as Brush;
                buttonLogicAnalyzer.Background = paint.getUtilityBrush() as Brush;
                buttonSpectrumAnalyzer.Background = paint.getUtilityBrush() as Brush;
                buttonPatternGenerator.Background = paint.getUtilityBrush() as Brush;
                buttonTDR.Background = paint.getUtilityBrush() as Brush;
                buttonACDCVoltageAnalyzer.Background = paint.getUtilityBrush() as Brush;
                buttonFrequencyAndPhaseMeter.Background = paint.getUtilityBrush() as Brush;
                // Any of these instruments blocks the other exclusive instruments. The scope and
                // spectrum buttons are left to the later rules, so the scope or spectrum analyzer
                // being open does not by itself turn the generator button off.
                if (scope || spectrum || freqPhase || logger || mixed || logic || pattern || TDR || lockIn || bode)
                {
                    //arbgen can be running with the scope, spectrum analyzer, phase meter, data recorder or mixed signal.
                    buttonDataRecorder.Background = paint.getOffBrush() as Brush;
                    buttonFrequencyAndPhaseMeter.Background = paint.getOffBrush() as Brush;
                    buttonMixedSignal.Background = paint.getOffBrush() as Brush;
                    buttonLogicAnalyzer.Background = paint.getOffBrush() as Brush;
                    buttonPatternGenerator.Background = paint.getOffBrush() as Brush;
                    buttonBodeAnalyzer.Background = paint.getOffBrush() as Brush;
                    buttonLockIn.Background = paint.getOffBrush() as Brush;
                    buttonTDR.Background = paint.getOffBrush() as Brush;
                }
                // The generator, or any instrument that cannot share the hardware with it, turns
                // off the generator and the other exclusive generator-type buttons.
                if (generator || logic || pattern || TDR || lockIn || bode)
                {   //Arbgen and any of these can not be turned on at the same time
                    buttonArbitraryGenerator.Background = paint.getOffBrush() as Brush;
                    buttonLogicAnalyzer.Background = paint.getOffBrush() as Brush;
                    buttonPatternGenerator.Background = paint.getOffBrush() as Brush;
                    buttonBodeAnalyzer.Background = paint.getOffBrush() as Brush;
                }
                // The scope button goes off when the scope itself or any exclusive instrument is
                // open. An open spectrum analyzer or generator does not turn it off.
                if (scope || freqPhase || logger || mixed || logic || pattern || TDR || lockIn || bode)
                {
                    buttonOscilloscope.Background = paint.getOffBrush() as Brush;
                }
                // The spectrum button follows the same rule as the scope button: an open scope or
                // generator does not turn it off.
                if (spectrum || freqPhase || logger || mixed || logic || pattern || TDR || lockIn || bode)
                {
                    buttonSpectrumAnalyzer.Background = paint.getOffBrush() as Brush;
                }
            }
        }
        /// <summary>
        /// The click handlers share one pattern. Nothing happens while the scope or generator is
        /// being calibrated. Otherwise the handler opens its instrument if no conflicting flag is
        /// set; if one is set, it beeps and, when its own instrument is already open, brings that
        /// window forward. setUp then repaints the buttons. The oscilloscope may open while the
        /// generator or spectrum analyzer is running.
        /// </summary>
        private void buttonOscilloscope_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!scope && !logic && !pattern && !logger && !TDR && !freqPhase && !bode && !mixed && !lockIn)//starts the oscilloscope
                {
                    oscilloscope = new Oscilloscope();
                    oscilloscope.Show();
                    scope = true;
                }
                else
                {
                    System.Media.SystemSounds.Beep.Play();
                    if (scope) //given that only one scope can be open at a time we'll just need to check this control
                    {
                        // bringToFront raises the window by its caption, and setting WindowState
                        // to Normal restores the stored instance if it was minimized.
                        bringToFront(scopeTitle);
                        oscilloscope.WindowState = WindowState.Normal;
                    }
                }
                setUp();
            }
        }
       
        /// <summary>
        /// Unlike the scope, the mixed-signal window also refuses to open while the spectrum
        /// analyzer is open, but it may run alongside the generator.
        /// </summary>
        private void buttonMixedSignal_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!scope && !logic && !pattern && !logger && !spectrum && !TDR && !freqPhase && !bode && !mixed && !lockIn)//starts the mixed signal
                {
                    mixedSig = new mixedSignal();
                    mixedSig.Show();
                    mixed = true;
                }
                else
                {
                    System.Media.SystemSounds.Beep.Play();
                    if (mixed) //given that only one scope can be open at a time we'll just need to check this control
                    {
                        bringToFront(mixedTitle);
                        mixedSig.WindowState = WindowState.Normal;
                    }
                }
                setUp();
            }
           
        }
        /// <summary>
        /// The frequency analyzer refuses to open while any instrument flag checked here is set,
        /// including generator.
        /// </summary>
        private void buttonBodeAnalyzer_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!scope && !logic && !pattern && !logger && !spectrum && !TDR && !freqPhase && !bode && !mixed && !generator && !lockIn)//starts the frequency analyzer
                {
                    bodePlot = new bodeAnalyzer();
                    bodePlot.Show();
                    bode = true;
                }
                else
                {
                    System.Media.SystemSounds.Beep.Play();
                    if (bode) //given that only one scope can be open at a time we'll just need to check this control
                    {
                        bringToFront(bodeTitle);
                        bodePlot.WindowState = WindowState.Normal;
                    }
                }
                setUp();
            }

        }
        /// <summary>
        /// The data recorder uses the same exclusions as mixed signal, so the generator may already
        /// be running.
        /// </summary>
        private void buttonDataRecorder_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!scope && !logic && !pattern && !logger && !spectrum && !TDR && !freqPhase && !bode && !mixed && !lockIn)//starts the data recorder
                {
                    DataRecorder = new dataRecorder();
                    DataRecorder.Show();
                    logger = true;
                }
                else
                {
                    System.Media.SystemSounds.Beep.Play();
                    if (logger) //given that only one scope can be open at a time we'll just need to check this control
                    {
                        bringToFront(recorderTitle);
                        DataRecorder.WindowState = WindowState.Normal;
                    }
                }
                setUp();
            }

        }
        /// <summary>
        /// The generator checks only itself, logic, pattern, TDR, bode and lock-in. It can
        /// therefore open alongside the scope, spectrum analyzer, data recorder, phase meter or
        /// mixed signal.
        /// </summary>
        private void buttonArbitraryGenerator_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!generator && !logic && !pattern && !TDR && !bode && !lockIn)
                {
                    arbGenerator = new ArbitraryGenerator();
                    arbGenerator.Show();
                    generator = true;
                }
                else
                {
                    System.Media.SystemSounds.Beep.Play();
                    if (generator) //given that only one scope can be open at a time we'll just need to check this control
                    {
                        bringToFront(arbTitle);
                        arbGenerator.WindowState = WindowState.Normal;
                    }
                }
                setUp();
            }
        }
        /// <summary>
        /// The logic analyzer needs every other instrument window closed, including the generator.
        /// </summary>
        private void buttonLogicAnalyzer_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!pattern && !logic && !scope && !spectrum && !logger && !generator && !TDR && !freqPhase && !bode && !mixed && !lockIn)
                {
                    logicAnalyzer = new LogicAnalyzer();
                    logicAnalyzer.Show();
                    logic = true;
                }

                else
                {
                    System.Media.SystemSounds.Beep.Play();
                    if (logic) //given that only one scope can be open at a time we'll just need to check this control
                    {
                        bringToFront(logicTitle);
                        logicAnalyzer.WindowState = WindowState.Normal;
                    }
                }
                setUp();
            }
        }
        /// <summary>
        /// The spectrum analyzer may run with the scope or generator, and it also needs
        /// dataRecorder.hardwareBasedTiming. When that is false, the message is shown, no window is
        /// created and spectrum stays false, but setUp still repaints.
        /// </summary>
        private void buttonSpectrumAnalyzer_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!spectrum && !logic && !logger && !pattern && !TDR && !freqPhase && !bode && !mixed && !lockIn)
                {
                    if (!dataRecorder.hardwareBasedTiming)
                    {
                        MessageBox.Show("For oscilloscope time divisions bigger than 100 ms/Div, this instrument is not available.");
                    }
                    else
                    {
                        spectrumAnalyzer = new SpectrumAnalyzer();
                        spectrumAnalyzer.Show();
                        spectrum = true;
                    }
                }
                else
                {
                    System.Media.SystemSounds.Beep.Play();
                    if (spectrum) //given that only one scope can be open at a time we'll just need to check this control
                    {
                        bringToFront(spectrumTitle);
                        spectrumAnalyzer.WindowState = WindowState.Normal;
                    }
                }
                setUp();
           }
      }
        /// <summary>
        /// The pattern generator uses the same exclusions as the logic analyzer, including the
        /// generator.
        /// </summary>
        private void buttonPatternGenerator_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!pattern && !logic && !scope && !spectrum && !logger && !generator && !TDR && !freqPhase && !bode && !mixed && !lockIn)
                {
                    patternGenerator = new PatternGenerator();
                    patternGenerator.Show();
                    pattern = true;
                }
                else
                {
                    System.Media.SystemSounds.Beep.Play();
                    if (pattern) //given that only one scope can be open at a time we'll just need to check this control
                    {
                        bringToFront(patternTitle);
                        patternGenerator.WindowState = WindowState.Normal;
                    }
                }
                setUp();
            }
 
        }
        /// <summary>
        /// TDR opens only when no other instrument flag checked here is set.
        /// </summary>
        private void buttonTDR_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!TDR && !scope && !logic && !pattern && !logger && !spectrum && !freqPhase && !generator && !bode && !mixed && !lockIn)
                {
                    tdrWin = new TDRWindow();
                    tdrWin.Show();
                    TDR = true;
                }
                else
                {
                    System.Media.SystemSounds.Beep.Play();
                    if (TDR) //given that only one scope can be open at a time we'll just need to check this control
                    {
                        bringToFront(tdrTitle);
                        tdrWin.WindowState = WindowState.Normal;
                    }
                }
                setUp();
            }
        }
        /// <summary>
        /// This button opens no window. The first click sets dVM and later clicks only beep. No
        /// conflict test or setUp rule reads dVM, and Window_Loaded disables the button.
        /// </summary>
        private void buttonACDCVoltageAnalyzer_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!dVM)
                {
                    dVM = true;
                }
                else
                {
                    System.Media.SystemSounds.Beep.Play();
                }
                setUp();
            }

        }
        /// <summary>
        /// The phase meter uses the mixed-signal exclusions except the spectrum check, which is
        /// present too, so only the generator may already be running.
        /// </summary>
        private void buttonFrequencyAndPhaseMeter_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!TDR && !scope && !logic && !pattern && !logger && !spectrum && !freqPhase && !bode && !mixed && !lockIn)//starts the frequency and phase meter
                {
                    freqWin = new PhaseAndFrequency();
                    freqWin.Show();
                    freqPhase = true;
                }
                else
                {
                    System.Media.SystemSounds.Beep.Play();
                    if (freqPhase) //given that only one scope can be open at a time we'll just need to check this control
                    {
                        bringToFront(freqTitle);
                        freqWin.WindowState = WindowState.Normal;
                    }
                }
                setUp();
            }
        }
        /// <summary>
        /// The lock-in amplifier refuses to open while any instrument flag checked here is set,
        /// including generator.
        /// </summary>
        private void buttonLockIn_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!TDR && !scope && !logic && !pattern && !logger && !spectrum && !freqPhase && !bode && !mixed && !generator && !lockIn)//starts the lock-in amplifier
                {
                    lockInAmp = new lockIn();
                    lockInAmp.Show();
                    lockIn = true;
                }
                else
                {
                    System.Media.SystemSounds.Beep.Play();
                    if (lockIn) //given that only one scope can be open at a time we'll just need to check this control
                    {
                        bringToFront(locInTitle);
                        lockInAmp.WindowState = WindowState.Normal;
                    }
                }
                setUp();       
            }
        }
        private void buttonApplicationSpecific_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Outside calibration, a click only ends in a setUp repaint. Window_Loaded disables this
        /// button.
        /// </summary>
        private void buttonDataAquisition_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (dataAcq)
                {
                    dataAcq = true;
                }
                setUp();
            }
            
        }
        /// <summary>
        /// Closing the menu window by any means runs the full application shutdown below.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            closeTheApplication();
        }
        private void menuExitBotton_Click(object sender, RoutedEventArgs e)
        {
            closeTheApplication();
            }
        /// <summary>
        /// Shutdown runs in this order: clear the data-recorder timing flags, pass the cleared
        /// onePacketTransfer value to getFirstWordByteLSB and call setScope, close the menu, reset
        /// the USB device, then end the application.
        /// </summary>
        private void closeTheApplication()
        {
            dataRecorder.timerIsReady = false;
            dataRecorder.microTimerIsEnabled = false;
            USBDevice.onePacketTransfer = false;
            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.setScope();
            this.Close();
            // The reset is attempted only when at least one device is counted. Any exception it
            // throws is discarded, so the shutdown continues.
            if (USBDevice.numberOfConnectedDevices > 0)
            {
                try
                {
                    USBDevice.thisDevice.Reset();
                }
                catch { }
            }
            // When overRideUSBConnection is set, the application keeps running after the menu
            // closes.
            if (!InitializeTheInstrument.overRideUSBConnection)
            {
                Application.Current.Shutdown();
            }
        }
        /// <summary>
        /// Window_Loaded finishes setting up the menu. Demo setup replaces the product name and
        /// enables the logic analyzer's external trigger before the name is copied into the title
        /// and the model label.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (calibrationWindow.setUpIsForDemo)
            {
                productName = "Demo";
                LogicAnalyzer.externalTriggerIsAvailable = true;
            }
            Title = productName;
            labelModelNumber.Content = productName;
            menuIsLoaded = true;
            // In calibration mode, each button gets a local availability flag. The locals scope,
            // spectrum and dataAcq share names with the static open flags, and logicAnalyzer
            // shares its name with the window field; inside this block those names refer to the
            // locals.
            if (calibrationWindow.calibration)
            {
                bool
            //want these false so I can remove them one by one and calcuate new menu size
            scope = scopeIsAvailable;
                bool
                mix = mixIsAvailable;//starts the mixed signal;
                // The recorder and the phase meter need the scope and are hidden whenever TDR is
                // available. With both scope and TDR available, both buttons are removed.
                bool
                dataRec = scopeIsAvailable && !TDRIsAvailable;
                bool
                freqp = scopeIsAvailable && !TDRIsAvailable;
                bool
                spectrum = scopeIsAvailable;
                bool
                arb = arbIsAvailable;
                bool
                logicAnalyzer = LogicAnalyzerIsAvailable;
                bool
                patgen = LogicAnalyzerIsAvailable;
                bool
                tdrwin = TDRIsAvailable;
                bool
                acdc = digitalVoltmeterIsAvailable;
                bool
                dataAcq = dataAcquisitionIsAvailable;
                bool
                bodeAnaly = bodeIsAvailable;
                // No local lockIn is declared, so this writes the static open flag, and the test
                // below always removes the lock-in button in calibration mode.
                lockIn = false;//no lockIn is available except in a specfic setup and that is taken care of in the initializeTheUSBDriver procedure
                // Each removed button subtracts its Height plus its top margin; bottom margins are
                // not counted. Example: a 600-high menu that loses two buttons, each 40 high with
                // a top margin of 5, ends at 510.
                double menuHeight=this.Height;
                if (!scope)
                {
                    stackPanelMenu.Children.Remove(buttonOscilloscope);
                    menuHeight = menuHeight - buttonOscilloscope.Height - buttonOscilloscope.Margin.Top;
                }
                if (!mix)
                {
                    stackPanelMenu.Children.Remove(buttonMixedSignal);
                    menuHeight = menuHeight - buttonMixedSignal.Height - buttonMixedSignal.Margin.Top;
                }
                if (!dataRec)
                {
                    stackPanelMenu.Children.Remove(buttonDataRecorder);
                    menuHeight = menuHeight - buttonDataRecorder.Height - buttonDataRecorder.Margin.Top;
                }
                if (!freqp)
                {
                    stackPanelMenu.Children.Remove(buttonFrequencyAndPhaseMeter);
                    menuHeight = menuHeight - buttonFrequencyAndPhaseMeter.Height - buttonFrequencyAndPhaseMeter.Margin.Top;
                }
                if (!spectrum)
                {
                    stackPanelMenu.Children.Remove(buttonSpectrumAnalyzer);
                    menuHeight = menuHeight - buttonSpectrumAnalyzer.Height - buttonSpectrumAnalyzer.Margin.Top;
                }
                if (!arb)
                {
                    stackPanelMenu.Children.Remove(buttonArbitraryGenerator);
                    menuHeight = menuHeight - buttonArbitraryGenerator.Height - buttonArbitraryGenerator.Margin.Top;
                }
                if (!logicAnalyzer)
                {
                    stackPanelMenu.Children.Remove(buttonLogicAnalyzer);
                    menuHeight = menuHeight - buttonLogicAnalyzer.Height - buttonLogicAnalyzer.Margin.Top;
                }
                if (!patgen)
                {
                    stackPanelMenu.Children.Remove(buttonPatternGenerator);
                    menuHeight = menuHeight - buttonPatternGenerator.Height - buttonPatternGenerator.Margin.Top;
                }
                if (!tdrwin)
                {
                    stackPanelMenu.Children.Remove(buttonTDR);
                    menuHeight = menuHeight - buttonTDR.Height - buttonTDR.Margin.Top;
                }
                if (!acdc)
                {
                    stackPanelMenu.Children.Remove(buttonACDCVoltageAnalyzer);
                    menuHeight = menuHeight - buttonACDCVoltageAnalyzer.Height - buttonACDCVoltageAnalyzer.Margin.Top;
                }
                if (!dataAcq)
                {
                    stackPanelMenu.Children.Remove(buttonDataAquisition);
                    menuHeight = menuHeight - buttonDataAquisition.Height - buttonDataAquisition.Margin.Top;
                }
                if (!bodeAnaly)
                {
                    stackPanelMenu.Children.Remove(buttonBodeAnalyzer);
                    menuHeight = menuHeight - buttonBodeAnalyzer.Height - buttonBodeAnalyzer.Margin.Top;
                }
                if (!lockIn)
                {
                    stackPanelMenu.Children.Remove(buttonLockIn);
                    menuHeight = menuHeight - buttonLockIn.Height - buttonLockIn.Margin.Top;
                }
                // The same difference is subtracted from the grid and the border so they shrink
                // with the window; in the example above, each shrinks by 90.
                double heightDifference=this.Height-menuHeight;
                this.Height = menuHeight;       //now let's reposition that status bar
                mainGrid.Height = mainGrid.Height - heightDifference;
                mainBorder.Height = mainBorder.Height - heightDifference;
            }
            // The label becomes readable, white on black, only when the application-specific
            // feature is available; otherwise it keeps the constructor's black on black.
            if (applicationSpecificIsAvailable)
            {
                labelApplicationSpecific.Background = System.Windows.Media.Brushes.Black;
                labelApplicationSpecific.Foreground = System.Windows.Media.Brushes.White;
                labelApplicationSpecific.BorderBrush = System.Windows.Media.Brushes.White;
            }
            // These two buttons are disabled in every mode, so their click handlers cannot run
            // from a click.
            buttonACDCVoltageAnalyzer.IsEnabled = false;
            buttonDataAquisition.IsEnabled = false;
        }
        /// <summary>
        /// bringToFront does nothing when no top-level window has exactly this caption.
        /// </summary>
        private void bringToFront(string title)
        {
            IntPtr hwnd = FindWindow(null, title); //I will use this routine to get a selected window to the foreground
            if (hwnd == IntPtr.Zero)
                return;
            SetForegroundWindow(hwnd);
        }
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// Closes the window first, then calls closeTheApplication, which calls Close again.
        /// </summary>
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            Close();  //exits the window
            closeTheApplication();  //close other things, shutdown the device etc.
        }
        /// <summary>
        /// The custom title bar moves the window with DragMove while the left button is held.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
