using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CyUSB;
using System.Windows.Threading;
using System.Runtime;
using System.Collections.Concurrent;
// <summary>
//
// The code contained in this file defines Bode Analyzer
// Bode analyzer is a windowed application that is used to
// measure the frequency response/ bode plot of a device
//
// </summary>

namespace DorroVex
{
    // BodeAnalyzer is based on another window
    public partial class bodeAnalyzer : Window
    {
        //Constants defined for measurement process
        static private MicroTimer sampleClock = new MicroTimer();
        static int microTimerInterval = 1000;
        static int numberOfCalPoints= 200;
        /// <summary>
        /// Static field initializers run in textual order, so numberOfCalPoints must stay declared
        /// above these three arrays. If it moved below them, it would still be 0 here and all three
        /// calibration arrays would be created empty.
        /// </summary>
        static double[] gainCalValues = new double[numberOfCalPoints];
        /// <summary>
        /// Has the same length as gainCalValues. Index i in the gain, phase and frequency arrays
        /// describes the same calibration point, so the three arrays must be resized together.
        /// </summary>
        static double[] phaseCalValues = new double[numberOfCalPoints];
        /// <summary>
        /// Holds the frequency for each calibration point, with one entry per gainCalValues and
        /// phaseCalValues slot.
        /// </summary>
        static double[] calValueFrequency = new double[numberOfCalPoints];
        /// <summary>
        /// breakFrequency and breakAmplitude are parallel arrays with 1000 entries each. An index
        /// past 999 throws IndexOutOfRangeException.
        /// </summary>
        public static double[] breakFrequency = new double[1000];
        public static double[] breakAmplitude = new double[1000];
        public static double dwellTime = 10;
        static double hardbasedTimingFrequencyThresold = 1;
        static int previousDivFour = 0;
        static int previousOffsetq = 0;
        static int previousAmplitudeq=0;
        static int nyquistNumberOfFolds = 1;
        public static double cal10HzGainStarightThroughPath = 1;
        /// <summary>
        /// Evaluates to 2 * 10^-4 = 0.0002.
        /// </summary>
        static double maxFrequencyError = 2 * Math.Pow(10, -4);
        static int lowFreqFFtLength = 4096;
        static bool previousDivEight = false;
        // Private fields for Bode
        public static bool graphIscomplete = true;
        /// <summary>
        /// Has 11 steps, indices 0 to 10, in ascending order. Code that steps through it must stop
        /// at index 10.
        /// </summary>
        public static double[] voltVals = new double[] { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000};
        static int maxIndexBin = 0;
        /// <summary>
        /// False means the sweep is logarithmic by default.
        /// </summary>
        public static bool linearSweep = false;

        /// <summary>
        /// False means the vertical scale is logarithmic by default.
        /// </summary>
        public static bool linearVerticalScale = false;
        // Variables that determine what needs to be measured
        // Default variables assume that ch1 is the reference and ch2 is the device under
        // test
        public static bool defineSignal = false;
        static bool settingTheOffsetForTheFirstTime = true;
        static bool settingTheAndAmplitudeForTheFirstTime = true;
        static bool gainRegisterFirstSetting = true;
        static bool gainRegister = true;
        static bool previousGainRegister = false;
        static bool inputImpedanceIs50 = false;
        public static bool arbGen = true;
        /// <summary>
        /// By default ch1 is the reference and ch2 is the device under test. These three flags are
        /// meant to have only one set at a time, so keep them in step when changing the reference.
        /// </summary>
        public static bool ch1IsReference = true;
        public static bool ch2IsReference = false;
        public static bool internalIsRefrence = false;
        static bool previousrecylePointClockPolarity = false;
        static bool previousreDacCkPolarity = false;
        public static bool DCCoupled = true;
        /// <summary>
        /// Resistance is the default impedance quantity, with capacitance and inductance cleared.
        /// </summary>
        public static bool resistance = true;
        public static bool capacitance = false;
        public static bool inductance = false;
        static double previousDDSFreq = 0;
        public static double defaultAmplitude = 2;
        /// <summary>
        /// 150 * 10^6 = 150 MHz is the upper frequency bound.
        /// </summary>
        public static double maxFrequency = 150 * Math.Pow(10, 6);
        public static double minFrequency = 1;
        public static double gainPlotTopScale = 10;
        /// <summary>
        /// 2.25 * 10^2 = 225.
        /// </summary>
        public static double phasePlotTopScale = 2.25 * Math.Pow(10, 2);
        /// <summary>
        /// Evaluates to 1 * 10^3 = 1000.
        /// </summary>
        public static double resistancePlotTopScale = 1 * Math.Pow(10, 3);
        /// <summary>
        /// Evaluates to 20 * 10^3 = 20000, the same as capacitanceRange.
        /// </summary>
        public static double capacitancePlotTopScale = 20 * Math.Pow(10, 3);
        public static double inductancePlotTopScale = 20 * Math.Pow(10, 3);
        
        static double conversionRate = 1000;
        // Private variables defined
        public static double plotStartFrequency = Math.Pow(10, 6);
        /// <summary>
        /// The default sweep runs up to 10^7 = 10 MHz, one decade above the start.
        /// </summary>
        public static double stopFrequency = Math.Pow(10, 7);
        public static double startingFrequency = Math.Pow(10, 6);
        public static bool bodeWindowResizingIstakingPlaceForTheMouse = false;
        public static bool ImpedanceIsBeingMeasured = false;
        //Bool that will be used to track if the impedance and gain window for DUT and refrence are added or not using
        //turnAmplitudeWindowOnOff
        public static bool amplitudeWindowIsAdded = false;
        // Static variable to make sure that the section of the code that determines if the output signal is
        // defined using the arbitrary waveform generator is added to the window or not
        static bool signalWindowIsAdded = false;
        /// <summary>
        /// Reading SignalGenerator.numData runs that class's static initialization first. The
        /// screen width and height therefore follow whatever numData is at that moment and do not
        /// update if it changes later.
        /// </summary>
        public static int bodeScreenWidth = SignalGenerator.numData;
        public static int bodeScreenHeight = SignalGenerator.numData;
        public static double gainRange = 100;
        public static double phaseRange = 450; // 450 degrees
        public static double resistanceRange = 1000; //1 MOhm
        public static double capacitanceRange = 20000; //20uF
        public static double inductanceRange = 20000;
        public static double maxSweepAmp = 6;
        public static double minSweepAmp = 0.05;
        /// <summary>
        /// Has one sample for each SignalGenerator.numData point, sized when this class is first
        /// initialized.
        /// </summary>
        public static int[] bodeRefSignal = new int[SignalGenerator.numData];
        /// <summary>
        /// Sized from arbSignalPlot.arbDataSize, not numData, so its length can differ from
        /// bodeRefSignal.
        /// </summary>
        public static int[] stimulatingSignal = new int[arbSignalPlot.arbDataSize];
        /// <summary>
        /// Parsed once from hex strings as the default gain and phase trace colours.
        /// </summary>
        public static Color bodeGainC = ColorConverter.getColor("#ffff00");
        public static Color bodePhaseC = ColorConverter.getColor("#00ffff");
        #region bodeEventTriggers
        /// <summary>
        /// The constructor builds the controls in code. It also arranges for update to be detached
        /// from timer.refresh when the window closes.
        /// </summary>
        public bodeAnalyzer()
        {
            // This InitializeComponent is the one defined below. It creates every control and
            // wires its handlers before anything else runs.
            InitializeComponent();
            //Bode data display
            this.Loaded += (object sender, RoutedEventArgs e) =>
            {
                // The handler is attached in Loaded rather than in the constructor, so the hosting
                // window can be found once the element is in the tree. For a Window this normally
                // returns the window itself; the null check guards the case where none is found.
                Window window = Window.GetWindow(this);
                // A newly constructed EventHandler over the same target and method compares equal
                // to the subscribed one, so this removal works. Without it, update would keep
                // being called through timer.refresh after the window has closed. The window would
                // also stay referenced by that event.
                if (window != null)
                    window.Closed += delegate { timer.refresh -= new EventHandler(update); };
            };

        }
        #endregion

        #region layout
        /// <summary>
        /// These fields hold the controls that InitializeComponent creates. bodeAnalyzerWindow is
        /// set to this instance.
        /// </summary>
        internal bodeAnalyzer bodeAnalyzerWindow;
        internal Grid mainGrid;
        internal Border borderScreen;
        internal Grid gridImg;
        internal Image imagePlotGrid;
        internal bodeMouse mBode;
        internal Border borderTitleBar;
        internal StackPanel stackPanelresizingTheWindow;
        internal Image imageIcon;
        internal Label labelModelNumber;
        internal Label labelTime;
        internal Button buttonMinimize;
        internal Button buttonMaximize;
        internal Button buttonXout;
        internal StackPanel stackPanelBottomResizedWindow;
        internal StackPanel stackPanelStartAndStartSweep;
        internal Button butttomNotifyErrors;
        /// <summary>
        /// buttonStartSweep and buttonStopSweep sit in the same panel, on either side of the Keep
        /// count box and the analysis label.
        /// </summary>
        internal Button buttonStartSweep;
        internal Button buttonInfiniteLoop;
        internal StackPanel stackPanelKeep;
        internal Label labelKeep;
        /// <summary>
        /// TextBoxnumberOfPlots handles both KeyDown and TextChanged, so typed keys and any other
        /// text changes both reach its handlers.
        /// </summary>
        internal TextBox TextBoxnumberOfPlots;
        internal Label labelAnalysis;
        internal Button buttonStopSweep;
        internal Button buttonClear;
        internal StackPanel stackPanelSignalFrequencyLabel;
        internal Label labelSignalFrequencyTitle;
        internal Label labelSignalFrequency;
        internal Label labelProgressBar;
        internal StackPanel stackPanelMarkers;
        internal Label labelMarkers;
        internal Button buttonFreq;
        internal Button buttonGainZoomIn;
        internal Button buttonGain;
        internal Button buttonGainZoomOut;
        internal Button buttonPhaseZoomIn;
        internal Button buttonPhase;
        internal Button buttonPhaseZoomOut;
        internal Menu filesUtility;
        internal MenuItem saveRefrenceResizedWindow;
        internal MenuItem recallRefrenceResizedWindow;
        internal MenuItem removeRefrenceResizedWindow;
        internal MenuItem savePlotResizedWindow;
        internal MenuItem recallPlotResizedWindow;
        internal MenuItem saveSettingsResizedWindow;
        internal MenuItem recallSettingsResizedWindow;
        internal MenuItem saveData;
        internal MenuItem printResizedWindow;
        internal Menu menuResizedWindowOptions;
        internal MenuItem removeImpedance;
        internal MenuItem removeGain;
        internal MenuItem removePhase;
        internal MenuItem removeNoisePhase;
        internal MenuItem gridColorResizedWindow;
        internal MenuItem chOnTopResizedWindow;
        internal MenuItem screenColorResizedWindow;
        internal MenuItem ch1ColorResizedWindow;
        internal MenuItem ch2ColorResizedWindow;
        internal MenuItem fineGrid;
        internal MenuItem exitResizedWindow;
        internal StackPanel stackPanelUtilityResizedWindow;
        internal Button files;
        internal Button displayResizedWindow;
        internal Button buttonResetResizedWindow;
        internal Button calibrateResizedWindow;
        internal Button helpResizedWindow;
        internal StackPanel stackPanelImpedanceAndGain;
        internal Button buttonDoGain;
        internal Button buttonDoImpedance;
        internal StackPanel stackPanelImpedance;
        /// <summary>
        /// TextBoxSenseResistor has no handlers attached here. Its text is only taken up by code
        /// that reads it directly.
        /// </summary>
        internal TextBox TextBoxSenseResistor;
        internal StackPanel stackPanelCompanyLogo;
        internal Image logo;
        internal StackPanel stackPanelCompanyName;
        internal Label labelCompanyName;
        internal Label labelBlackboard;
        internal StackPanel stackPanelCh1VoltDivLabels;
        internal Label labelv0Ch1;
        internal Label labelv1Ch1;
        internal Label labelv2Ch1;
        internal Label labelv3Ch1;
        internal Label labelv4Ch1;
        internal Label labelv5Ch1;
        internal Label labelv6Ch1;
        internal Label labelv7Ch1;
        internal Label labelv8Ch1;
        internal Label labelv9Ch1;
        internal Label labelv10Ch1;
        internal StackPanel stackPanelCh2VoltDivLabels;
        internal Label labelv0Ch2;
        internal Label labelv1Ch2;
        internal Label labelv2Ch2;
        internal Label labelv3Ch2;
        internal Label labelv4Ch2;
        internal Label labelv5Ch2;
        internal Label labelv6Ch2;
        internal Label labelv7Ch2;
        internal Label labelv8Ch2;
        internal Label labelv9Ch2;
        internal Label labelv10Ch2;
        internal StackPanel stackPanelFreqDivlabels;
        internal Label labelt0;
        internal Label labelt1;
        internal Label labelt2;
        internal Label labelt3;
        internal Label labelt4;
        internal Label labelt5;
        internal Label labelt6;
        internal Label labelt7;
        internal Label labelt8;
        internal Label labelt9;
        internal Label labelt10;
        internal Label labelLogLastLabel;
        internal StackPanel stackPanelAdjustments;
        internal StackPanel stackPanelSignal;
        internal Label labelrefrence;
        internal Label labelCoupling;
        internal Label labelXAxis;
        internal Label labelYAxis;
        internal Button buttonDefineSignal;
        /// <summary>
        /// Like TextBoxSenseResistor, these sweep and measurement text boxes have no handlers wired
        /// here. Their values are read where they are used.
        /// </summary>
        internal TextBox TextBoxStartFreq;
        internal Button buttonStartFrequencyUnit;
        internal TextBox TextBoxStopFreq;
        internal Button buttonStopFrequencyUnit;
        internal Label labelInc;
        internal Button buttonSweepPercent;
        internal Button buttonSweepSteps;
        internal TextBox TextBoxSweepResolution;
        internal StackPanel stackPanelMeasurementsParameters;
        internal StackPanel stackPanelRefCh1Ch2;
        internal Button buttonCh1IsRef;
        internal Button buttonCh1Probe;
        internal Button buttonCh2IsRef;
        internal Button buttonCh2Probe;
        internal StackPanel stackPanelACDC;
        internal Button buttonDC;
        internal Button buttonAC;
        internal StackPanel stackPanelXAxis;
        internal Button buttonLogSweep;
        internal Button buttonLinearSweep;
        internal StackPanel stackPanelYAxis;
        internal Button buttonVerticalLogScale;
        internal Button buttonLinearScale;
        internal Label labelAmplitude;
        internal Button buttonDefineAmplitude;
        internal Button button50OhmImpedance;
        internal TextBox TextBoxSweepAmplitude;
        internal Label labelOffset;
        internal Label labelAmplitudeUnit;
        internal TextBox TextBoxSweepOffset;
        internal Label labelOffsetUnit;
        internal Label labelResolution;
        internal TextBox TextBoxMeasuremntResolution;
        internal Label labelResolutionUnit;
        internal Label labelIntegrationTime;
        internal TextBox TextBoxIntegrationTime;
        internal Label labelTimeUnit;
        internal StackPanel stackpanelGPOffseTAndColor;
        internal StackPanel stackpanelGainOffset;
        internal Label labelOverloadUnderloadGainOrImpedance;
        internal Button increaseGainOffset;
        internal Button reduceGainOffset;
        internal StackPanel stackpanelGPColor;
        internal StackPanel stackpanelGColor;
        internal Label labelGainColor;
        internal StackPanel stackpanelPColor;
        internal Label labelPhaseColor;
        internal StackPanel stackpanelPhaseOffset;
        internal Label labelOverloadUnderloadPhase;
        internal Button increasePhaseOffset;
        internal Button reducePhaseOffset;
        /// <summary>
        /// The probe menu has 16 items, each with its own click handler. Leaving the menu raises
        /// probeOption_MouseLeave.
        /// </summary>
        internal Menu probeOptions;
        internal MenuItem pp01;
        internal MenuItem pp02;
        internal MenuItem pp05;
        internal MenuItem pp1;
        internal MenuItem pp2;
        internal MenuItem pp5;
        internal MenuItem p1;
        internal MenuItem p2;
        internal MenuItem p5;
        internal MenuItem p10;
        internal MenuItem p20;
        internal MenuItem p50;
        internal MenuItem p100;
        internal MenuItem p200;
        internal MenuItem p500;
        internal MenuItem p1000;

        // Builds the controls of the window and hooks up their events
        private void InitializeComponent()
        {
            bodeAnalyzerWindow = this;
            bodeAnalyzerWindow.SizeChanged += bodeAnalyzerWindow_SizeChanged;
            bodeAnalyzerWindow.MouseLeftButtonDown += bodeAnalyzerWindowMouseLeftButtonDown;
            bodeAnalyzerWindow.Closed += bodeAnalyzerWindow_Closed;

            mainGrid = new Grid();
            Content = mainGrid;

            // Plot screen
            borderScreen = new Border();
            mainGrid.Children.Add(borderScreen);
            gridImg = new Grid();
            borderScreen.Child = gridImg;
            imagePlotGrid = new Image();
            gridImg.Children.Add(imagePlotGrid);
            mBode = new bodeMouse();
            gridImg.Children.Add(mBode);

            // Title bar
            borderTitleBar = new Border();
            borderTitleBar.MouseMove += borderTitleBar_MouseMove;
            mainGrid.Children.Add(borderTitleBar);
            stackPanelresizingTheWindow = new StackPanel();
            borderTitleBar.Child = stackPanelresizingTheWindow;
            imageIcon = new Image();
            stackPanelresizingTheWindow.Children.Add(imageIcon);
            labelModelNumber = new Label();
            stackPanelresizingTheWindow.Children.Add(labelModelNumber);
            labelTime = new Label();
            stackPanelresizingTheWindow.Children.Add(labelTime);
            buttonMinimize = new Button();
            buttonMinimize.Click += buttonMinimize_Click;
            stackPanelresizingTheWindow.Children.Add(buttonMinimize);
            buttonMaximize = new Button();
            buttonMaximize.Click += buttonMaximize_Click;
            stackPanelresizingTheWindow.Children.Add(buttonMaximize);
            buttonXout = new Button();
            buttonXout.Click += buttonXout_Click;
            stackPanelresizingTheWindow.Children.Add(buttonXout);

            // Bottom bar
            stackPanelBottomResizedWindow = new StackPanel();
            mainGrid.Children.Add(stackPanelBottomResizedWindow);
            stackPanelStartAndStartSweep = new StackPanel();
            stackPanelBottomResizedWindow.Children.Add(stackPanelStartAndStartSweep);
            butttomNotifyErrors = new Button();
            butttomNotifyErrors.Click += butttomNotifyErrors_Click;
            stackPanelStartAndStartSweep.Children.Add(butttomNotifyErrors);
            buttonStartSweep = new Button();
            buttonStartSweep.Click += buttonStartSweep_Click;
            stackPanelStartAndStartSweep.Children.Add(buttonStartSweep);
            buttonInfiniteLoop = new Button();
            buttonInfiniteLoop.Click += buttonInfiniteLoop_Click;
            stackPanelStartAndStartSweep.Children.Add(buttonInfiniteLoop);
            stackPanelKeep = new StackPanel();
            stackPanelStartAndStartSweep.Children.Add(stackPanelKeep);
            labelKeep = new Label();
            stackPanelKeep.Children.Add(labelKeep);
            TextBoxnumberOfPlots = new TextBox();
            TextBoxnumberOfPlots.KeyDown += TextBoxnumberOfPlots_KeyDown;
            TextBoxnumberOfPlots.TextChanged += TextBoxnumberOfPlots_TextChanged;
            stackPanelKeep.Children.Add(TextBoxnumberOfPlots);
            labelAnalysis = new Label();
            stackPanelStartAndStartSweep.Children.Add(labelAnalysis);
            buttonStopSweep = new Button();
            buttonStopSweep.Click += buttonStopSweep_Click;
            stackPanelStartAndStartSweep.Children.Add(buttonStopSweep);
            buttonClear = new Button();
            buttonClear.Click += buttonClear_Click;
            stackPanelStartAndStartSweep.Children.Add(buttonClear);

            stackPanelSignalFrequencyLabel = new StackPanel();
            stackPanelBottomResizedWindow.Children.Add(stackPanelSignalFrequencyLabel);
            labelSignalFrequencyTitle = new Label();
            stackPanelSignalFrequencyLabel.Children.Add(labelSignalFrequencyTitle);
            labelSignalFrequency = new Label();
            stackPanelSignalFrequencyLabel.Children.Add(labelSignalFrequency);
            labelProgressBar = new Label();
            stackPanelBottomResizedWindow.Children.Add(labelProgressBar);

            // Markers
            stackPanelMarkers = new StackPanel();
            stackPanelBottomResizedWindow.Children.Add(stackPanelMarkers);
            labelMarkers = new Label();
            stackPanelMarkers.Children.Add(labelMarkers);
            buttonFreq = new Button();
            buttonFreq.Click += buttonMeasureFreq_Click;
            stackPanelMarkers.Children.Add(buttonFreq);
            buttonGainZoomIn = new Button();
            buttonGainZoomIn.Click += buttonGainZoomIn_Click;
            stackPanelMarkers.Children.Add(buttonGainZoomIn);
            buttonGain = new Button();
            buttonGain.Click += ch1DeltaV_Click;
            stackPanelMarkers.Children.Add(buttonGain);
            buttonGainZoomOut = new Button();
            buttonGainZoomOut.Click += buttonGainZoomOut_Click;
            stackPanelMarkers.Children.Add(buttonGainZoomOut);
            buttonPhaseZoomIn = new Button();
            buttonPhaseZoomIn.Click += buttonPhaseZoomIn_Click;
            stackPanelMarkers.Children.Add(buttonPhaseZoomIn);
            buttonPhase = new Button();
            buttonPhase.Click += ch2DeltaV_Click;
            stackPanelMarkers.Children.Add(buttonPhase);
            buttonPhaseZoomOut = new Button();
            buttonPhaseZoomOut.Click += buttonPhaseZoomOut_Click;
            stackPanelMarkers.Children.Add(buttonPhaseZoomOut);

            // Files menu
            filesUtility = new Menu();
            stackPanelBottomResizedWindow.Children.Add(filesUtility);
            saveRefrenceResizedWindow = new MenuItem();
            saveRefrenceResizedWindow.Click += buttonSaveRef_Click;
            filesUtility.Items.Add(saveRefrenceResizedWindow);
            recallRefrenceResizedWindow = new MenuItem();
            recallRefrenceResizedWindow.Click += buttonLoadRef_Click;
            filesUtility.Items.Add(recallRefrenceResizedWindow);
            removeRefrenceResizedWindow = new MenuItem();
            removeRefrenceResizedWindow.Click += removeRefrenceResizedWindow_Click;
            filesUtility.Items.Add(removeRefrenceResizedWindow);
            savePlotResizedWindow = new MenuItem();
            savePlotResizedWindow.Click += savePlot_Click;
            filesUtility.Items.Add(savePlotResizedWindow);
            recallPlotResizedWindow = new MenuItem();
            recallPlotResizedWindow.Click += openPlot_Click;
            filesUtility.Items.Add(recallPlotResizedWindow);
            saveSettingsResizedWindow = new MenuItem();
            saveSettingsResizedWindow.Click += saveSetting_Click;
            filesUtility.Items.Add(saveSettingsResizedWindow);
            recallSettingsResizedWindow = new MenuItem();
            recallSettingsResizedWindow.Click += recallSetting_Click;
            filesUtility.Items.Add(recallSettingsResizedWindow);
            saveData = new MenuItem();
            saveData.Click += saveData_Click;
            filesUtility.Items.Add(saveData);
            printResizedWindow = new MenuItem();
            printResizedWindow.Click += print_Click;
            filesUtility.Items.Add(printResizedWindow);

            // Display options menu
            menuResizedWindowOptions = new Menu();
            stackPanelBottomResizedWindow.Children.Add(menuResizedWindowOptions);
            removeImpedance = new MenuItem();
            removeImpedance.Click += removeImpedance_Click;
            menuResizedWindowOptions.Items.Add(removeImpedance);
            removeGain = new MenuItem();
            removeGain.Click += removeGain_Click;
            menuResizedWindowOptions.Items.Add(removeGain);
            removePhase = new MenuItem();
            removePhase.Click += removePhase_Click;
            menuResizedWindowOptions.Items.Add(removePhase);
            removeNoisePhase = new MenuItem();
            removeNoisePhase.Click += removeNoisePhase_Click;
            menuResizedWindowOptions.Items.Add(removeNoisePhase);
            gridColorResizedWindow = new MenuItem();
            gridColorResizedWindow.Click += gridColor_Click;
            menuResizedWindowOptions.Items.Add(gridColorResizedWindow);
            chOnTopResizedWindow = new MenuItem();
            chOnTopResizedWindow.Click += chOnTop_Click;
            menuResizedWindowOptions.Items.Add(chOnTopResizedWindow);
            screenColorResizedWindow = new MenuItem();
            screenColorResizedWindow.Click += screenColor_Click;
            menuResizedWindowOptions.Items.Add(screenColorResizedWindow);
            ch1ColorResizedWindow = new MenuItem();
            ch1ColorResizedWindow.Click += ch1Color_Click;
            menuResizedWindowOptions.Items.Add(ch1ColorResizedWindow);
            ch2ColorResizedWindow = new MenuItem();
            ch2ColorResizedWindow.Click += ch2Color_Click;
            menuResizedWindowOptions.Items.Add(ch2ColorResizedWindow);
            fineGrid = new MenuItem();
            fineGrid.Click += fineGrid_Click;
            menuResizedWindowOptions.Items.Add(fineGrid);
            exitResizedWindow = new MenuItem();
            exitResizedWindow.Click += exit_Click;
            menuResizedWindowOptions.Items.Add(exitResizedWindow);

            // Utility buttons
            stackPanelUtilityResizedWindow = new StackPanel();
            stackPanelBottomResizedWindow.Children.Add(stackPanelUtilityResizedWindow);
            files = new Button();
            files.Click += files_Click;
            stackPanelUtilityResizedWindow.Children.Add(files);
            displayResizedWindow = new Button();
            displayResizedWindow.Click += buttonResizedWindowOptions_Click;
            stackPanelUtilityResizedWindow.Children.Add(displayResizedWindow);
            buttonResetResizedWindow = new Button();
            buttonResetResizedWindow.Click += resetButton_Click;
            stackPanelUtilityResizedWindow.Children.Add(buttonResetResizedWindow);
            calibrateResizedWindow = new Button();
            calibrateResizedWindow.Click += buttonCalibrate_Click;
            stackPanelUtilityResizedWindow.Children.Add(calibrateResizedWindow);
            helpResizedWindow = new Button();
            helpResizedWindow.Click += help_Click;
            stackPanelUtilityResizedWindow.Children.Add(helpResizedWindow);

            // Gain or impedance selection
            stackPanelImpedanceAndGain = new StackPanel();
            mainGrid.Children.Add(stackPanelImpedanceAndGain);
            buttonDoGain = new Button();
            buttonDoGain.Click += buttonDoGain_Click;
            stackPanelImpedanceAndGain.Children.Add(buttonDoGain);
            buttonDoImpedance = new Button();
            buttonDoImpedance.Click += buttonDoImpedance_Click;
            stackPanelImpedanceAndGain.Children.Add(buttonDoImpedance);
            stackPanelImpedance = new StackPanel();
            mainGrid.Children.Add(stackPanelImpedance);
            TextBoxSenseResistor = new TextBox();
            stackPanelImpedance.Children.Add(TextBoxSenseResistor);

            // Logo and name
            stackPanelCompanyLogo = new StackPanel();
            mainGrid.Children.Add(stackPanelCompanyLogo);
            logo = new Image();
            stackPanelCompanyLogo.Children.Add(logo);
            stackPanelCompanyName = new StackPanel();
            mainGrid.Children.Add(stackPanelCompanyName);
            labelCompanyName = new Label();
            stackPanelCompanyName.Children.Add(labelCompanyName);
            labelBlackboard = new Label();
            stackPanelCompanyName.Children.Add(labelBlackboard);

            // Channel 1 division labels
            stackPanelCh1VoltDivLabels = new StackPanel();
            mainGrid.Children.Add(stackPanelCh1VoltDivLabels);
            labelv0Ch1 = new Label();
            stackPanelCh1VoltDivLabels.Children.Add(labelv0Ch1);
            labelv1Ch1 = new Label();
            stackPanelCh1VoltDivLabels.Children.Add(labelv1Ch1);
            labelv2Ch1 = new Label();
            stackPanelCh1VoltDivLabels.Children.Add(labelv2Ch1);
            labelv3Ch1 = new Label();
            stackPanelCh1VoltDivLabels.Children.Add(labelv3Ch1);
            labelv4Ch1 = new Label();
            stackPanelCh1VoltDivLabels.Children.Add(labelv4Ch1);
            labelv5Ch1 = new Label();
            stackPanelCh1VoltDivLabels.Children.Add(labelv5Ch1);
            labelv6Ch1 = new Label();
            stackPanelCh1VoltDivLabels.Children.Add(labelv6Ch1);
            labelv7Ch1 = new Label();
            stackPanelCh1VoltDivLabels.Children.Add(labelv7Ch1);
            labelv8Ch1 = new Label();
            stackPanelCh1VoltDivLabels.Children.Add(labelv8Ch1);
            labelv9Ch1 = new Label();
            stackPanelCh1VoltDivLabels.Children.Add(labelv9Ch1);
            labelv10Ch1 = new Label();
            stackPanelCh1VoltDivLabels.Children.Add(labelv10Ch1);

            // Channel 2 division labels
            stackPanelCh2VoltDivLabels = new StackPanel();
            mainGrid.Children.Add(stackPanelCh2VoltDivLabels);
            labelv0Ch2 = new Label();
            stackPanelCh2VoltDivLabels.Children.Add(labelv0Ch2);
            labelv1Ch2 = new Label();
            stackPanelCh2VoltDivLabels.Children.Add(labelv1Ch2);
            labelv2Ch2 = new Label();
            stackPanelCh2VoltDivLabels.Children.Add(labelv2Ch2);
            labelv3Ch2 = new Label();
            stackPanelCh2VoltDivLabels.Children.Add(labelv3Ch2);
            labelv4Ch2 = new Label();
            stackPanelCh2VoltDivLabels.Children.Add(labelv4Ch2);
            labelv5Ch2 = new Label();
            stackPanelCh2VoltDivLabels.Children.Add(labelv5Ch2);
            labelv6Ch2 = new Label();
            stackPanelCh2VoltDivLabels.Children.Add(labelv6Ch2);
            labelv7Ch2 = new Label();
            stackPanelCh2VoltDivLabels.Children.Add(labelv7Ch2);
            labelv8Ch2 = new Label();
            stackPanelCh2VoltDivLabels.Children.Add(labelv8Ch2);
            labelv9Ch2 = new Label();
            stackPanelCh2VoltDivLabels.Children.Add(labelv9Ch2);
            labelv10Ch2 = new Label();
            stackPanelCh2VoltDivLabels.Children.Add(labelv10Ch2);

            // Frequency division labels
            stackPanelFreqDivlabels = new StackPanel();
            mainGrid.Children.Add(stackPanelFreqDivlabels);
            labelt0 = new Label();
            stackPanelFreqDivlabels.Children.Add(labelt0);
            labelt1 = new Label();
            stackPanelFreqDivlabels.Children.Add(labelt1);
            labelt2 = new Label();
            stackPanelFreqDivlabels.Children.Add(labelt2);
            labelt3 = new Label();
            stackPanelFreqDivlabels.Children.Add(labelt3);
            labelt4 = new Label();
            stackPanelFreqDivlabels.Children.Add(labelt4);
            labelt5 = new Label();
            stackPanelFreqDivlabels.Children.Add(labelt5);
            labelt6 = new Label();
            stackPanelFreqDivlabels.Children.Add(labelt6);
            labelt7 = new Label();
            stackPanelFreqDivlabels.Children.Add(labelt7);
            labelt8 = new Label();
            stackPanelFreqDivlabels.Children.Add(labelt8);
            labelt9 = new Label();
            stackPanelFreqDivlabels.Children.Add(labelt9);
            labelt10 = new Label();
            stackPanelFreqDivlabels.Children.Add(labelt10);
            labelLogLastLabel = new Label();
            stackPanelFreqDivlabels.Children.Add(labelLogLastLabel);

            // Sweep adjustments
            stackPanelAdjustments = new StackPanel();
            mainGrid.Children.Add(stackPanelAdjustments);
            stackPanelSignal = new StackPanel();
            stackPanelAdjustments.Children.Add(stackPanelSignal);
            labelrefrence = new Label();
            stackPanelSignal.Children.Add(labelrefrence);
            labelCoupling = new Label();
            stackPanelSignal.Children.Add(labelCoupling);
            labelXAxis = new Label();
            stackPanelSignal.Children.Add(labelXAxis);
            labelYAxis = new Label();
            stackPanelSignal.Children.Add(labelYAxis);
            buttonDefineSignal = new Button();
            buttonDefineSignal.Click += buttonDefineSignal_Click;
            stackPanelSignal.Children.Add(buttonDefineSignal);
            TextBoxStartFreq = new TextBox();
            stackPanelSignal.Children.Add(TextBoxStartFreq);
            buttonStartFrequencyUnit = new Button();
            buttonStartFrequencyUnit.Click += buttonStartFrequencyUnit_Click;
            stackPanelSignal.Children.Add(buttonStartFrequencyUnit);
            TextBoxStopFreq = new TextBox();
            stackPanelSignal.Children.Add(TextBoxStopFreq);
            buttonStopFrequencyUnit = new Button();
            buttonStopFrequencyUnit.Click += buttonStopFrequencyUnit_Click;
            stackPanelSignal.Children.Add(buttonStopFrequencyUnit);
            labelInc = new Label();
            stackPanelSignal.Children.Add(labelInc);
            buttonSweepPercent = new Button();
            buttonSweepPercent.Click += buttonSweepPercent_Click;
            stackPanelSignal.Children.Add(buttonSweepPercent);
            buttonSweepSteps = new Button();
            buttonSweepSteps.Click += buttonSweepSteps_Click;
            stackPanelSignal.Children.Add(buttonSweepSteps);
            TextBoxSweepResolution = new TextBox();
            stackPanelSignal.Children.Add(TextBoxSweepResolution);

            // Measurement parameters
            stackPanelMeasurementsParameters = new StackPanel();
            stackPanelAdjustments.Children.Add(stackPanelMeasurementsParameters);
            stackPanelRefCh1Ch2 = new StackPanel();
            stackPanelMeasurementsParameters.Children.Add(stackPanelRefCh1Ch2);
            buttonCh1IsRef = new Button();
            buttonCh1IsRef.Click += buttonCh1IsRef_Click;
            stackPanelRefCh1Ch2.Children.Add(buttonCh1IsRef);
            buttonCh1Probe = new Button();
            buttonCh1Probe.Click += buttonCh1Probe_Click;
            stackPanelRefCh1Ch2.Children.Add(buttonCh1Probe);
            buttonCh2IsRef = new Button();
            buttonCh2IsRef.Click += buttonCh2IsRef_Click;
            stackPanelRefCh1Ch2.Children.Add(buttonCh2IsRef);
            buttonCh2Probe = new Button();
            buttonCh2Probe.Click += buttonCh2Probe_Click;
            stackPanelRefCh1Ch2.Children.Add(buttonCh2Probe);
            stackPanelACDC = new StackPanel();
            stackPanelMeasurementsParameters.Children.Add(stackPanelACDC);
            buttonDC = new Button();
            buttonDC.Click += buttonDC_Click;
            stackPanelACDC.Children.Add(buttonDC);
            buttonAC = new Button();
            buttonAC.Click += buttonAC_Click;
            stackPanelACDC.Children.Add(buttonAC);
            stackPanelXAxis = new StackPanel();
            stackPanelMeasurementsParameters.Children.Add(stackPanelXAxis);
            buttonLogSweep = new Button();
            buttonLogSweep.Click += buttonLogSweep_Click;
            stackPanelXAxis.Children.Add(buttonLogSweep);
            buttonLinearSweep = new Button();
            buttonLinearSweep.Click += buttonLinearSweep_Click;
            stackPanelXAxis.Children.Add(buttonLinearSweep);
            stackPanelYAxis = new StackPanel();
            stackPanelMeasurementsParameters.Children.Add(stackPanelYAxis);
            buttonVerticalLogScale = new Button();
            buttonVerticalLogScale.Click += buttonVerticalLogScale_Click;
            stackPanelYAxis.Children.Add(buttonVerticalLogScale);
            buttonLinearScale = new Button();
            buttonLinearScale.Click += buttonLinearScale_Click;
            stackPanelYAxis.Children.Add(buttonLinearScale);
            labelAmplitude = new Label();
            stackPanelMeasurementsParameters.Children.Add(labelAmplitude);
            buttonDefineAmplitude = new Button();
            buttonDefineAmplitude.Click += buttonDefineAmplitude_Click;
            stackPanelMeasurementsParameters.Children.Add(buttonDefineAmplitude);
            button50OhmImpedance = new Button();
            button50OhmImpedance.Click += button50OhmImpedance_Click;
            stackPanelMeasurementsParameters.Children.Add(button50OhmImpedance);
            TextBoxSweepAmplitude = new TextBox();
            stackPanelMeasurementsParameters.Children.Add(TextBoxSweepAmplitude);
            labelOffset = new Label();
            stackPanelMeasurementsParameters.Children.Add(labelOffset);
            labelAmplitudeUnit = new Label();
            stackPanelMeasurementsParameters.Children.Add(labelAmplitudeUnit);
            TextBoxSweepOffset = new TextBox();
            stackPanelMeasurementsParameters.Children.Add(TextBoxSweepOffset);
            labelOffsetUnit = new Label();
            stackPanelMeasurementsParameters.Children.Add(labelOffsetUnit);
            labelResolution = new Label();
            stackPanelMeasurementsParameters.Children.Add(labelResolution);
            TextBoxMeasuremntResolution = new TextBox();
            stackPanelMeasurementsParameters.Children.Add(TextBoxMeasuremntResolution);
            labelResolutionUnit = new Label();
            stackPanelMeasurementsParameters.Children.Add(labelResolutionUnit);
            labelIntegrationTime = new Label();
            stackPanelMeasurementsParameters.Children.Add(labelIntegrationTime);
            TextBoxIntegrationTime = new TextBox();
            stackPanelMeasurementsParameters.Children.Add(TextBoxIntegrationTime);
            labelTimeUnit = new Label();
            stackPanelMeasurementsParameters.Children.Add(labelTimeUnit);

            // Gain and phase offsets and colors
            stackpanelGPOffseTAndColor = new StackPanel();
            mainGrid.Children.Add(stackpanelGPOffseTAndColor);
            stackpanelGainOffset = new StackPanel();
            stackpanelGPOffseTAndColor.Children.Add(stackpanelGainOffset);
            labelOverloadUnderloadGainOrImpedance = new Label();
            stackpanelGainOffset.Children.Add(labelOverloadUnderloadGainOrImpedance);
            increaseGainOffset = new Button();
            increaseGainOffset.Click += increaseGainOffset_Click;
            stackpanelGainOffset.Children.Add(increaseGainOffset);
            reduceGainOffset = new Button();
            reduceGainOffset.Click += reduceGainOffset_Click;
            stackpanelGainOffset.Children.Add(reduceGainOffset);
            stackpanelGPColor = new StackPanel();
            stackpanelGPOffseTAndColor.Children.Add(stackpanelGPColor);
            stackpanelGColor = new StackPanel();
            stackpanelGPColor.Children.Add(stackpanelGColor);
            labelGainColor = new Label();
            stackpanelGColor.Children.Add(labelGainColor);
            stackpanelPColor = new StackPanel();
            stackpanelGPColor.Children.Add(stackpanelPColor);
            labelPhaseColor = new Label();
            stackpanelPColor.Children.Add(labelPhaseColor);
            stackpanelPhaseOffset = new StackPanel();
            stackpanelGPOffseTAndColor.Children.Add(stackpanelPhaseOffset);
            labelOverloadUnderloadPhase = new Label();
            stackpanelPhaseOffset.Children.Add(labelOverloadUnderloadPhase);
            increasePhaseOffset = new Button();
            increasePhaseOffset.Click += increasePhaseOffset_Click;
            stackpanelPhaseOffset.Children.Add(increasePhaseOffset);
            reducePhaseOffset = new Button();
            reducePhaseOffset.Click += reducePhaseOffset_Click;
            stackpanelPhaseOffset.Children.Add(reducePhaseOffset);

            // Probe options menu
            probeOptions = new Menu();
            probeOptions.MouseLeave += probeOption_MouseLeave;
            mainGrid.Children.Add(probeOptions);
            pp01 = new MenuItem();
            pp01.Click += pp01_Click;
            probeOptions.Items.Add(pp01);
            pp02 = new MenuItem();
            pp02.Click += pp02_Click;
            probeOptions.Items.Add(pp02);
            pp05 = new MenuItem();
            pp05.Click += pp05_Click;
            probeOptions.Items.Add(pp05);
            pp1 = new MenuItem();
            pp1.Click += pp1_Click;
            probeOptions.Items.Add(pp1);
            pp2 = new MenuItem();
            pp2.Click += pp2_Click;
            probeOptions.Items.Add(pp2);
            pp5 = new MenuItem();
            pp5.Click += pp5_Click;
            probeOptions.Items.Add(pp5);
            p1 = new MenuItem();
            p1.Click += p1_Click;
            probeOptions.Items.Add(p1);
            p2 = new MenuItem();
            p2.Click += p2_Click;
            probeOptions.Items.Add(p2);
            p5 = new MenuItem();
            p5.Click += p5_Click;
            probeOptions.Items.Add(p5);
            p10 = new MenuItem();
            p10.Click += p10_Click;
            probeOptions.Items.Add(p10);
            p20 = new MenuItem();
            p20.Click += p20_Click;
            probeOptions.Items.Add(p20);
            p50 = new MenuItem();
            p50.Click += p50_Click;
            probeOptions.Items.Add(p50);
            p100 = new MenuItem();
            p100.Click += p100_Click;
            probeOptions.Items.Add(p100);
            p200 = new MenuItem();
            p200.Click += p200_Click;
            probeOptions.Items.Add(p200);
            p500 = new MenuItem();
            p500.Click += p500_Click;
            probeOptions.Items.Add(p500);
            p1000 = new MenuItem();
            p1000.Click += p1000_Click;
            probeOptions.Items.Add(p1000);
        }
        #endregion
    }

}
