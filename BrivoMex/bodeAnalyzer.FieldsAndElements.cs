/*
 * Holds the sweep, scale and plot settings as static fields, which every bodeAnalyzer window
 * shares for the life of the process. It also holds the window's controls as instance fields and
 * builds them into a visual tree in code. InitializeComponent makes mainGrid the window content
 * and nests the plot screen, title bar, bottom bar, menus, axis labels and sweep panels under it.
 * It then subscribes each control's Click, MouseMove or MouseLeave event to its handler.
 * bodeAnalyzer_Loaded removes update from timer.refresh once the hosting window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BrivoMex
{
    public partial class bodeAnalyzer : Window
    {
        /// <summary>
        /// Static, so a value changed in one window is seen by every other bodeAnalyzer window and
        /// by any code that reads it.
        /// </summary>
        public static bool graphIscomplete = true;
        public static bool linearSweep = false;
        public static bool linearVerticalScale = false;
        public static bool defineSignal = false;
        /// <summary>
        /// Of these three flags, only resistance starts set.
        /// </summary>
        public static bool resistance = true;
        public static bool capacitance = false;
        public static bool inductance = false;
        /// <summary>
        /// The default of 2.0 lies inside the sweep amplitude limits declared below, 0.05 to 6.0.
        /// </summary>
        public static double defaultAmplitude = 2.0;
        /// <summary>
        /// The frequency bounds span 1.0 to 150000000.0, a ratio of 1.5e8.
        /// </summary>
        public static double maxFrequency = 150000000.0;
        public static double minFrequency = 1.0;
        public static double gainPlotTopScale = 10.0;
        /// <summary>
        /// 225.0 is half of phaseRange (450.0), while gainPlotTopScale (10.0) is a tenth of
        /// gainRange (100.0).
        /// </summary>
        public static double phasePlotTopScale = 225.0;
        public static double resistancePlotTopScale = 1000.0;
        public static double capacitancePlotTopScale = 20000.0;
        public static double inductancePlotTopScale = 20000.0;
        /// <summary>
        /// plotStartFrequency and startingFrequency both start at 1000000.0, and stopFrequency is
        /// ten times that, so the first span is one decade.
        /// </summary>
        public static double plotStartFrequency = 1000000.0;
        public static double stopFrequency = 10000000.0;
        private static double startingFrequency = 1000000.0;
        public static bool bodeWindowResizingIstakingPlaceForTheMouse = false;
        public static bool ImpedanceIsBeingMeasured = false;
        public static bool amplitudeWindowIsAdded = false;
        private static bool signalWindowIsAdded = false;
        /// <summary>
        /// Width and height both take SignalGenerator.numData when the class's statics are first
        /// initialized, so later changes to numData do not reach them.
        /// </summary>
        public static int bodeScreenWidth = SignalGenerator.numData;
        public static int bodeScreenHeight = SignalGenerator.numData;
        public static double gainRange = 100.0;
        public static double phaseRange = 450.0;
        /// <summary>
        /// The resistance, capacitance and inductance ranges each start equal to their matching top
        /// scale fields above.
        /// </summary>
        public static double resistanceRange = 1000.0;
        public static double capacitanceRange = 20000.0;
        public static double inductanceRange = 20000.0;
        public static double maxSweepAmp = 6.0;
        public static double minSweepAmp = 0.05;
        /// <summary>
        /// Sized to SignalGenerator.numData when the statics are initialized, the same count as
        /// bodeScreenWidth and bodeScreenHeight.
        /// </summary>
        public static int[] bodeRefSignal = new int[SignalGenerator.numData];
        /// <summary>
        /// Gain and phase trace colors are built from hex RGB strings by the project's
        /// ColorConverter.getColor.
        /// </summary>
        public static Color bodeGainC = ColorConverter.getColor("#ffff00");
        public static Color bodePhaseC = ColorConverter.getColor("#00ffff");

        /// <summary>
        /// Null until InitializeComponent runs, which sets it to this same instance.
        /// </summary>
        internal bodeAnalyzer bodeAnalyzerWindow;
        /// <summary>
        /// Becomes the window Content. No rows or columns are defined, so every panel and menu
        /// added to it shares one cell and overlaps the others unless margins or alignment place
        /// it. Later children draw on top of earlier ones.
        /// </summary>
        internal Grid mainGrid = new Grid();
        internal Border borderScreen = new Border();
        internal Grid gridImg = new Grid();
        internal Image imagePlotGrid = new Image();
        /// <summary>
        /// mBode is added to gridImg after imagePlotGrid, so it sits above the plot image and gets
        /// mouse input over it first. textBlockCal, added last, lies above both.
        /// </summary>
        internal bodeMouse mBode = new bodeMouse();
        internal TextBlock textBlockCal = new TextBlock();
        internal Border borderTitleBar = new Border();
        internal StackPanel stackPanelresizingTheWindow = new StackPanel();
        internal Image imageIcon = new Image();
        internal Label labelModelNumber = new Label();
        internal Label labelTime = new Label();
        internal Button buttonMinimize = new Button();
        internal Button buttonMaximize = new Button();
        internal Button buttonXout = new Button();
        internal StackPanel stackPanelBottomResizedWindow = new StackPanel();
        internal StackPanel stackPanelStartAndStartSweep = new StackPanel();
        internal Button butttomNotifyErrors = new Button();
        internal Button buttonStartSweep = new Button();
        internal Button buttonInfiniteLoop = new Button();
        internal Button buttonStopSweep = new Button();
        internal Button buttonClear = new Button();
        internal StackPanel stackPanelSignalFrequencyLabel = new StackPanel();
        internal Label labelSignalFrequencyTitle = new Label();
        internal Label labelSignalFrequency = new Label();
        internal Label labelProgressBar = new Label();
        internal StackPanel stackPanelMarkers = new StackPanel();
        internal Label labelMarkers = new Label();
        internal Button buttonFreq = new Button();
        internal Button buttonGainZoomIn = new Button();
        internal Button buttonGain = new Button();
        internal Button buttonGainZoomOut = new Button();
        internal Button buttonPhaseZoomIn = new Button();
        internal Button buttonPhase = new Button();
        internal Button buttonPhaseZoomOut = new Button();
        internal Menu filesUtility = new Menu();
        internal MenuItem saveRefrenceResizedWindow = new MenuItem();
        internal MenuItem recallRefrenceResizedWindow = new MenuItem();
        internal MenuItem removeRefrenceResizedWindow = new MenuItem();
        internal MenuItem savePlotResizedWindow = new MenuItem();
        internal MenuItem recallPlotResizedWindow = new MenuItem();
        internal MenuItem saveSettingsResizedWindow = new MenuItem();
        internal MenuItem recallSettingsResizedWindow = new MenuItem();
        internal MenuItem saveData = new MenuItem();
        internal MenuItem printResizedWindow = new MenuItem();
        internal Menu menuResizedWindowOptions = new Menu();
        internal MenuItem removeImpedance = new MenuItem();
        internal MenuItem removeGain = new MenuItem();
        internal MenuItem removePhase = new MenuItem();
        internal MenuItem removeNoisePhase = new MenuItem();
        internal MenuItem gridColorResizedWindow = new MenuItem();
        internal MenuItem chOnTopResizedWindow = new MenuItem();
        internal MenuItem screenColorResizedWindow = new MenuItem();
        internal MenuItem ch1ColorResizedWindow = new MenuItem();
        internal MenuItem ch2ColorResizedWindow = new MenuItem();
        internal MenuItem fineGrid = new MenuItem();
        internal MenuItem exitResizedWindow = new MenuItem();
        internal StackPanel stackPanelUtilityResizedWindow = new StackPanel();
        internal Button files = new Button();
        internal Button displayResizedWindow = new Button();
        internal Button buttonResetResizedWindow = new Button();
        internal Button calibrateResizedWindow = new Button();
        internal Button helpResizedWindow = new Button();
        internal StackPanel stackPanelImpedanceAndGain = new StackPanel();
        internal Button buttonDoGain = new Button();
        internal Button buttonDoImpedance = new Button();
        internal StackPanel stackPanelImpedance = new StackPanel();
        internal TextBox TextBoxSenseResistor = new TextBox();
        internal StackPanel stackPanelCompanyLogo = new StackPanel();
        internal Image logo = new Image();
        internal StackPanel stackPanelCompanyName = new StackPanel();
        internal Label labelCompanyName = new Label();
        internal Label labelBlackboard = new Label();
        internal StackPanel stackPanelCh1VoltDivLabels = new StackPanel();
        /// <summary>
        /// Eleven labels, numbered 0 through 10, are stacked vertically for each channel's scale.
        /// </summary>
        internal Label labelv0Ch1 = new Label();
        internal Label labelv1Ch1 = new Label();
        internal Label labelv2Ch1 = new Label();
        internal Label labelv3Ch1 = new Label();
        internal Label labelv4Ch1 = new Label();
        internal Label labelv5Ch1 = new Label();
        internal Label labelv6Ch1 = new Label();
        internal Label labelv7Ch1 = new Label();
        internal Label labelv8Ch1 = new Label();
        internal Label labelv9Ch1 = new Label();
        internal Label labelv10Ch1 = new Label();
        internal StackPanel stackPanelCh2VoltDivLabels = new StackPanel();
        internal Label labelv0Ch2 = new Label();
        internal Label labelv1Ch2 = new Label();
        internal Label labelv2Ch2 = new Label();
        internal Label labelv3Ch2 = new Label();
        internal Label labelv4Ch2 = new Label();
        internal Label labelv5Ch2 = new Label();
        internal Label labelv6Ch2 = new Label();
        internal Label labelv7Ch2 = new Label();
        internal Label labelv8Ch2 = new Label();
        internal Label labelv9Ch2 = new Label();
        internal Label labelv10Ch2 = new Label();
        internal StackPanel stackPanelFreqDivlabels = new StackPanel();
        /// <summary>
        /// labelt0 through labelt10 plus labelLogLastLabel make twelve labels in one horizontal
        /// row, with labelLogLastLabel at the end.
        /// </summary>
        internal Label labelt0 = new Label();
        internal Label labelt1 = new Label();
        internal Label labelt2 = new Label();
        internal Label labelt3 = new Label();
        internal Label labelt4 = new Label();
        internal Label labelt5 = new Label();
        internal Label labelt6 = new Label();
        internal Label labelt7 = new Label();
        internal Label labelt8 = new Label();
        internal Label labelt9 = new Label();
        internal Label labelt10 = new Label();
        internal Label labelLogLastLabel = new Label();
        internal StackPanel stackPanelAdjustments = new StackPanel();
        internal StackPanel stackPanelSignal = new StackPanel();
        internal Label labelrefrence = new Label();
        internal Label labelCoupling = new Label();
        internal Label labelXAxis = new Label();
        internal Label labelYAxis = new Label();
        internal Button buttonDefineSignal = new Button();
        internal TextBox TextBoxStartFreq = new TextBox();
        internal Button buttonStartFrequencyUnit = new Button();
        internal TextBox TextBoxStopFreq = new TextBox();
        internal Button buttonStopFrequencyUnit = new Button();
        internal Label labelInc = new Label();
        internal Button buttonSweepPercent = new Button();
        internal Button buttonSweepSteps = new Button();
        internal TextBox TextBoxSweepResolution = new TextBox();
        internal StackPanel stackPanelMeasurementsParameters = new StackPanel();
        internal StackPanel stackPanelRefCh1Ch2 = new StackPanel();
        internal Button buttonCh1IsRef = new Button();
        internal Button buttonCh1Probe = new Button();
        internal Button buttonCh2IsRef = new Button();
        internal Button buttonCh2Probe = new Button();
        internal StackPanel stackPanelACDC = new StackPanel();
        internal Button buttonDC = new Button();
        internal Button buttonAC = new Button();
        internal StackPanel stackPanelXAxis = new StackPanel();
        internal Button buttonLogSweep = new Button();
        internal Button buttonLinearSweep = new Button();
        internal StackPanel stackPanelYAxis = new StackPanel();
        internal Button buttonVerticalLogScale = new Button();
        internal Button buttonLinearScale = new Button();
        internal Label labelAmplitude = new Label();
        internal Button buttonDefineAmplitude = new Button();
        internal Button button50OhmImpedance = new Button();
        internal TextBox TextBoxSweepAmplitude = new TextBox();
        internal Label labelOffset = new Label();
        internal Label labelAmplitudeUnit = new Label();
        internal TextBox TextBoxSweepOffset = new TextBox();
        internal Label labelOffsetUnit = new Label();
        internal Label labelResolution = new Label();
        internal TextBox TextBoxMeasuremntResolution = new TextBox();
        internal Label labelResolutionUnitt = new Label();
        internal Label labelIntegrationTime = new Label();
        internal TextBox TextBoxIntegrationTime = new TextBox();
        internal Label labelTimeUnit = new Label();
        internal StackPanel stackpanelGainOffset = new StackPanel();
        internal Label labelOverloadUnderloadGainOrImpedance = new Label();
        internal Button increaseGainOffset = new Button();
        internal Button reduceGainOffset = new Button();
        internal StackPanel stackpanelPhaseOffset = new StackPanel();
        internal Label labelOverloadUnderloadPhase = new Label();
        internal Button increasePhaseOffset = new Button();
        internal Button reducePhaseOffset = new Button();
        /// <summary>
        /// Holds sixteen probe-factor items, six pp entries then ten p entries. Each has its own
        /// Click handler, and leaving the menu with the mouse raises probeOption_MouseLeave.
        /// </summary>
        internal Menu probeOptions = new Menu();
        internal MenuItem pp01 = new MenuItem();
        internal MenuItem pp02 = new MenuItem();
        internal MenuItem pp05 = new MenuItem();
        internal MenuItem pp1 = new MenuItem();
        internal MenuItem pp2 = new MenuItem();
        internal MenuItem pp5 = new MenuItem();
        internal MenuItem p1 = new MenuItem();
        internal MenuItem p2 = new MenuItem();
        internal MenuItem p5 = new MenuItem();
        internal MenuItem p10 = new MenuItem();
        internal MenuItem p20 = new MenuItem();
        internal MenuItem p50 = new MenuItem();
        internal MenuItem p100 = new MenuItem();
        internal MenuItem p200 = new MenuItem();
        internal MenuItem p500 = new MenuItem();
        internal MenuItem p1000 = new MenuItem();

        /// <summary>
        /// Must run once per instance. A second call would add controls that already have a parent,
        /// which WPF rejects with an exception, and it would attach every handler a second time.
        /// Order matters within a panel, because each StackPanel lays out its children in the order
        /// they are added. The marker buttons do not map to handlers of the same name: buttonGain
        /// goes to ch1DeltaV_Click, buttonPhase to ch2DeltaV_Click, and buttonFreq to
        /// buttonMeasureFreq_Click.
        /// </summary>
        public void InitializeComponent()
        {
            bodeAnalyzerWindow = this;
            bodeAnalyzerWindow.SizeChanged += new SizeChangedEventHandler(bodeAnalyzerWindow_SizeChanged);
            bodeAnalyzerWindow.MouseLeftButtonDown += new MouseButtonEventHandler(bodeAnalyzerWindowMouseLeftButtonDown);
            bodeAnalyzerWindow.Closed += new EventHandler(bodeAnalyzerWindow_Closed);
            Content = mainGrid;

            // plot screen
            mainGrid.Children.Add(borderScreen);
            borderScreen.Child = gridImg;
            gridImg.Children.Add(imagePlotGrid);
            gridImg.Children.Add(mBode);
            gridImg.Children.Add(textBlockCal);

            // title bar
            mainGrid.Children.Add(borderTitleBar);
            borderTitleBar.MouseMove += new MouseEventHandler(borderTitleBar_MouseMove);
            borderTitleBar.Child = stackPanelresizingTheWindow;
            stackPanelresizingTheWindow.Orientation = Orientation.Horizontal;
            stackPanelresizingTheWindow.Children.Add(imageIcon);
            stackPanelresizingTheWindow.Children.Add(labelModelNumber);
            stackPanelresizingTheWindow.Children.Add(labelTime);
            stackPanelresizingTheWindow.Children.Add(buttonMinimize);
            stackPanelresizingTheWindow.Children.Add(buttonMaximize);
            stackPanelresizingTheWindow.Children.Add(buttonXout);
            buttonMinimize.Click += new RoutedEventHandler(buttonMinimize_Click);
            buttonMaximize.Click += new RoutedEventHandler(buttonMaximize_Click);
            buttonXout.Click += new RoutedEventHandler(buttonXout_Click);

            // bottom bar
            mainGrid.Children.Add(stackPanelBottomResizedWindow);
            stackPanelBottomResizedWindow.Orientation = Orientation.Horizontal;
            stackPanelBottomResizedWindow.Children.Add(stackPanelStartAndStartSweep);
            stackPanelStartAndStartSweep.Orientation = Orientation.Horizontal;
            stackPanelStartAndStartSweep.Children.Add(butttomNotifyErrors);
            stackPanelStartAndStartSweep.Children.Add(buttonStartSweep);
            stackPanelStartAndStartSweep.Children.Add(buttonInfiniteLoop);
            stackPanelStartAndStartSweep.Children.Add(buttonStopSweep);
            stackPanelStartAndStartSweep.Children.Add(buttonClear);
            butttomNotifyErrors.Click += new RoutedEventHandler(butttomNotifyErrors_Click);
            buttonStartSweep.Click += new RoutedEventHandler(buttonStartSweep_Click);
            buttonInfiniteLoop.Click += new RoutedEventHandler(buttonInfiniteLoop_Click);
            buttonStopSweep.Click += new RoutedEventHandler(buttonStopSweep_Click);
            buttonClear.Click += new RoutedEventHandler(buttonClear_Click);

            stackPanelBottomResizedWindow.Children.Add(stackPanelSignalFrequencyLabel);
            stackPanelSignalFrequencyLabel.Children.Add(labelSignalFrequencyTitle);
            stackPanelSignalFrequencyLabel.Children.Add(labelSignalFrequency);
            stackPanelBottomResizedWindow.Children.Add(labelProgressBar);

            stackPanelBottomResizedWindow.Children.Add(stackPanelMarkers);
            stackPanelMarkers.Orientation = Orientation.Horizontal;
            stackPanelMarkers.Children.Add(labelMarkers);
            stackPanelMarkers.Children.Add(buttonFreq);
            stackPanelMarkers.Children.Add(buttonGainZoomIn);
            stackPanelMarkers.Children.Add(buttonGain);
            stackPanelMarkers.Children.Add(buttonGainZoomOut);
            stackPanelMarkers.Children.Add(buttonPhaseZoomIn);
            stackPanelMarkers.Children.Add(buttonPhase);
            stackPanelMarkers.Children.Add(buttonPhaseZoomOut);
            buttonFreq.Click += new RoutedEventHandler(buttonMeasureFreq_Click);
            buttonGainZoomIn.Click += new RoutedEventHandler(buttonGainZoomIn_Click);
            buttonGain.Click += new RoutedEventHandler(ch1DeltaV_Click);
            buttonGainZoomOut.Click += new RoutedEventHandler(buttonGainZoomOut_Click);
            buttonPhaseZoomIn.Click += new RoutedEventHandler(buttonPhaseZoomIn_Click);
            buttonPhase.Click += new RoutedEventHandler(ch2DeltaV_Click);
            buttonPhaseZoomOut.Click += new RoutedEventHandler(buttonPhaseZoomOut_Click);

            // files menu
            mainGrid.Children.Add(filesUtility);
            filesUtility.Items.Add(saveRefrenceResizedWindow);
            filesUtility.Items.Add(recallRefrenceResizedWindow);
            filesUtility.Items.Add(removeRefrenceResizedWindow);
            filesUtility.Items.Add(savePlotResizedWindow);
            filesUtility.Items.Add(recallPlotResizedWindow);
            filesUtility.Items.Add(saveSettingsResizedWindow);
            filesUtility.Items.Add(recallSettingsResizedWindow);
            filesUtility.Items.Add(saveData);
            filesUtility.Items.Add(printResizedWindow);
            saveRefrenceResizedWindow.Click += new RoutedEventHandler(buttonSaveRef_Click);
            recallRefrenceResizedWindow.Click += new RoutedEventHandler(buttonLoadRef_Click);
            removeRefrenceResizedWindow.Click += new RoutedEventHandler(removeRefrenceResizedWindow_Click);
            savePlotResizedWindow.Click += new RoutedEventHandler(savePlot_Click);
            recallPlotResizedWindow.Click += new RoutedEventHandler(openPlot_Click);
            saveSettingsResizedWindow.Click += new RoutedEventHandler(saveSetting_Click);
            recallSettingsResizedWindow.Click += new RoutedEventHandler(recallSetting_Click);
            saveData.Click += new RoutedEventHandler(saveData_Click);
            printResizedWindow.Click += new RoutedEventHandler(print_Click);

            // display options menu
            mainGrid.Children.Add(menuResizedWindowOptions);
            menuResizedWindowOptions.Items.Add(removeImpedance);
            menuResizedWindowOptions.Items.Add(removeGain);
            menuResizedWindowOptions.Items.Add(removePhase);
            menuResizedWindowOptions.Items.Add(removeNoisePhase);
            menuResizedWindowOptions.Items.Add(gridColorResizedWindow);
            menuResizedWindowOptions.Items.Add(chOnTopResizedWindow);
            menuResizedWindowOptions.Items.Add(screenColorResizedWindow);
            menuResizedWindowOptions.Items.Add(ch1ColorResizedWindow);
            menuResizedWindowOptions.Items.Add(ch2ColorResizedWindow);
            menuResizedWindowOptions.Items.Add(fineGrid);
            menuResizedWindowOptions.Items.Add(exitResizedWindow);
            removeImpedance.Click += new RoutedEventHandler(removeImpedance_Click);
            removeGain.Click += new RoutedEventHandler(removeGain_Click);
            removePhase.Click += new RoutedEventHandler(removePhase_Click);
            removeNoisePhase.Click += new RoutedEventHandler(removeNoisePhase_Click);
            gridColorResizedWindow.Click += new RoutedEventHandler(gridColor_Click);
            chOnTopResizedWindow.Click += new RoutedEventHandler(chOnTop_Click);
            screenColorResizedWindow.Click += new RoutedEventHandler(screenColor_Click);
            ch1ColorResizedWindow.Click += new RoutedEventHandler(ch1Color_Click);
            ch2ColorResizedWindow.Click += new RoutedEventHandler(ch2Color_Click);
            fineGrid.Click += new RoutedEventHandler(fineGrid_Click);
            exitResizedWindow.Click += new RoutedEventHandler(exit_Click);

            // utility buttons
            mainGrid.Children.Add(stackPanelUtilityResizedWindow);
            stackPanelUtilityResizedWindow.Children.Add(files);
            stackPanelUtilityResizedWindow.Children.Add(displayResizedWindow);
            stackPanelUtilityResizedWindow.Children.Add(buttonResetResizedWindow);
            stackPanelUtilityResizedWindow.Children.Add(calibrateResizedWindow);
            stackPanelUtilityResizedWindow.Children.Add(helpResizedWindow);
            files.Click += new RoutedEventHandler(files_Click);
            displayResizedWindow.Click += new RoutedEventHandler(buttonResizedWindowOptions_Click);
            buttonResetResizedWindow.Click += new RoutedEventHandler(resetButton_Click);
            calibrateResizedWindow.Click += new RoutedEventHandler(buttonCalibrate_Click);
            helpResizedWindow.Click += new RoutedEventHandler(help_Click);

            // gain or impedance selection
            mainGrid.Children.Add(stackPanelImpedanceAndGain);
            stackPanelImpedanceAndGain.Children.Add(buttonDoGain);
            stackPanelImpedanceAndGain.Children.Add(buttonDoImpedance);
            buttonDoGain.Click += new RoutedEventHandler(buttonDoGain_Click);
            buttonDoImpedance.Click += new RoutedEventHandler(buttonDoImpedance_Click);
            mainGrid.Children.Add(stackPanelImpedance);
            stackPanelImpedance.Children.Add(TextBoxSenseResistor);

            // logo and name
            mainGrid.Children.Add(stackPanelCompanyLogo);
            stackPanelCompanyLogo.Children.Add(logo);
            mainGrid.Children.Add(stackPanelCompanyName);
            stackPanelCompanyName.Children.Add(labelCompanyName);
            stackPanelCompanyName.Children.Add(labelBlackboard);

            // axis labels
            mainGrid.Children.Add(stackPanelCh1VoltDivLabels);
            stackPanelCh1VoltDivLabels.Children.Add(labelv0Ch1);
            stackPanelCh1VoltDivLabels.Children.Add(labelv1Ch1);
            stackPanelCh1VoltDivLabels.Children.Add(labelv2Ch1);
            stackPanelCh1VoltDivLabels.Children.Add(labelv3Ch1);
            stackPanelCh1VoltDivLabels.Children.Add(labelv4Ch1);
            stackPanelCh1VoltDivLabels.Children.Add(labelv5Ch1);
            stackPanelCh1VoltDivLabels.Children.Add(labelv6Ch1);
            stackPanelCh1VoltDivLabels.Children.Add(labelv7Ch1);
            stackPanelCh1VoltDivLabels.Children.Add(labelv8Ch1);
            stackPanelCh1VoltDivLabels.Children.Add(labelv9Ch1);
            stackPanelCh1VoltDivLabels.Children.Add(labelv10Ch1);

            mainGrid.Children.Add(stackPanelCh2VoltDivLabels);
            stackPanelCh2VoltDivLabels.Children.Add(labelv0Ch2);
            stackPanelCh2VoltDivLabels.Children.Add(labelv1Ch2);
            stackPanelCh2VoltDivLabels.Children.Add(labelv2Ch2);
            stackPanelCh2VoltDivLabels.Children.Add(labelv3Ch2);
            stackPanelCh2VoltDivLabels.Children.Add(labelv4Ch2);
            stackPanelCh2VoltDivLabels.Children.Add(labelv5Ch2);
            stackPanelCh2VoltDivLabels.Children.Add(labelv6Ch2);
            stackPanelCh2VoltDivLabels.Children.Add(labelv7Ch2);
            stackPanelCh2VoltDivLabels.Children.Add(labelv8Ch2);
            stackPanelCh2VoltDivLabels.Children.Add(labelv9Ch2);
            stackPanelCh2VoltDivLabels.Children.Add(labelv10Ch2);

            mainGrid.Children.Add(stackPanelFreqDivlabels);
            stackPanelFreqDivlabels.Orientation = Orientation.Horizontal;
            stackPanelFreqDivlabels.Children.Add(labelt0);
            stackPanelFreqDivlabels.Children.Add(labelt1);
            stackPanelFreqDivlabels.Children.Add(labelt2);
            stackPanelFreqDivlabels.Children.Add(labelt3);
            stackPanelFreqDivlabels.Children.Add(labelt4);
            stackPanelFreqDivlabels.Children.Add(labelt5);
            stackPanelFreqDivlabels.Children.Add(labelt6);
            stackPanelFreqDivlabels.Children.Add(labelt7);
            stackPanelFreqDivlabels.Children.Add(labelt8);
            stackPanelFreqDivlabels.Children.Add(labelt9);
            stackPanelFreqDivlabels.Children.Add(labelt10);
            stackPanelFreqDivlabels.Children.Add(labelLogLastLabel);

            // sweep settings
            mainGrid.Children.Add(stackPanelAdjustments);
            stackPanelAdjustments.Children.Add(stackPanelSignal);
            stackPanelSignal.Children.Add(labelrefrence);
            stackPanelSignal.Children.Add(labelCoupling);
            stackPanelSignal.Children.Add(labelXAxis);
            stackPanelSignal.Children.Add(labelYAxis);
            stackPanelSignal.Children.Add(buttonDefineSignal);
            stackPanelSignal.Children.Add(TextBoxStartFreq);
            stackPanelSignal.Children.Add(buttonStartFrequencyUnit);
            stackPanelSignal.Children.Add(TextBoxStopFreq);
            stackPanelSignal.Children.Add(buttonStopFrequencyUnit);
            stackPanelSignal.Children.Add(labelInc);
            stackPanelSignal.Children.Add(buttonSweepPercent);
            stackPanelSignal.Children.Add(buttonSweepSteps);
            stackPanelSignal.Children.Add(TextBoxSweepResolution);
            buttonDefineSignal.Click += new RoutedEventHandler(buttonDefineSignal_Click);
            buttonStartFrequencyUnit.Click += new RoutedEventHandler(buttonStartFrequencyUnit_Click);
            buttonStopFrequencyUnit.Click += new RoutedEventHandler(buttonStopFrequencyUnit_Click);
            buttonSweepPercent.Click += new RoutedEventHandler(buttonSweepPercent_Click);
            buttonSweepSteps.Click += new RoutedEventHandler(buttonSweepSteps_Click);

            // measurement parameters
            stackPanelAdjustments.Children.Add(stackPanelMeasurementsParameters);
            stackPanelMeasurementsParameters.Children.Add(stackPanelRefCh1Ch2);
            stackPanelRefCh1Ch2.Orientation = Orientation.Horizontal;
            stackPanelRefCh1Ch2.Children.Add(buttonCh1IsRef);
            stackPanelRefCh1Ch2.Children.Add(buttonCh1Probe);
            stackPanelRefCh1Ch2.Children.Add(buttonCh2IsRef);
            stackPanelRefCh1Ch2.Children.Add(buttonCh2Probe);
            buttonCh1IsRef.Click += new RoutedEventHandler(buttonCh1IsRef_Click);
            buttonCh1Probe.Click += new RoutedEventHandler(buttonCh1Probe_Click);
            buttonCh2IsRef.Click += new RoutedEventHandler(buttonCh2IsRef_Click);
            buttonCh2Probe.Click += new RoutedEventHandler(buttonCh2Probe_Click);

            stackPanelMeasurementsParameters.Children.Add(stackPanelACDC);
            stackPanelACDC.Orientation = Orientation.Horizontal;
            stackPanelACDC.Children.Add(buttonDC);
            stackPanelACDC.Children.Add(buttonAC);
            buttonDC.Click += new RoutedEventHandler(buttonDC_Click);
            buttonAC.Click += new RoutedEventHandler(buttonAC_Click);

            stackPanelMeasurementsParameters.Children.Add(stackPanelXAxis);
            stackPanelXAxis.Orientation = Orientation.Horizontal;
            stackPanelXAxis.Children.Add(buttonLogSweep);
            stackPanelXAxis.Children.Add(buttonLinearSweep);
            buttonLogSweep.Click += new RoutedEventHandler(buttonLogSweep_Click);
            buttonLinearSweep.Click += new RoutedEventHandler(buttonLinearSweep_Click);

            stackPanelMeasurementsParameters.Children.Add(stackPanelYAxis);
            stackPanelYAxis.Orientation = Orientation.Horizontal;
            stackPanelYAxis.Children.Add(buttonVerticalLogScale);
            stackPanelYAxis.Children.Add(buttonLinearScale);
            buttonVerticalLogScale.Click += new RoutedEventHandler(buttonVerticalLogScale_Click);
            buttonLinearScale.Click += new RoutedEventHandler(buttonLinearScale_Click);

            stackPanelMeasurementsParameters.Children.Add(labelAmplitude);
            stackPanelMeasurementsParameters.Children.Add(buttonDefineAmplitude);
            stackPanelMeasurementsParameters.Children.Add(button50OhmImpedance);
            stackPanelMeasurementsParameters.Children.Add(TextBoxSweepAmplitude);
            stackPanelMeasurementsParameters.Children.Add(labelOffset);
            stackPanelMeasurementsParameters.Children.Add(labelAmplitudeUnit);
            stackPanelMeasurementsParameters.Children.Add(TextBoxSweepOffset);
            stackPanelMeasurementsParameters.Children.Add(labelOffsetUnit);
            stackPanelMeasurementsParameters.Children.Add(labelResolution);
            stackPanelMeasurementsParameters.Children.Add(TextBoxMeasuremntResolution);
            stackPanelMeasurementsParameters.Children.Add(labelResolutionUnitt);
            stackPanelMeasurementsParameters.Children.Add(labelIntegrationTime);
            stackPanelMeasurementsParameters.Children.Add(TextBoxIntegrationTime);
            stackPanelMeasurementsParameters.Children.Add(labelTimeUnit);
            buttonDefineAmplitude.Click += new RoutedEventHandler(buttonDefineAmplitude_Click);
            button50OhmImpedance.Click += new RoutedEventHandler(button50OhmImpedance_Click);

            // offsets
            stackPanelAdjustments.Children.Add(stackpanelGainOffset);
            stackpanelGainOffset.Orientation = Orientation.Horizontal;
            stackpanelGainOffset.Children.Add(labelOverloadUnderloadGainOrImpedance);
            stackpanelGainOffset.Children.Add(increaseGainOffset);
            stackpanelGainOffset.Children.Add(reduceGainOffset);
            increaseGainOffset.Click += new RoutedEventHandler(increaseGainOffset_Click);
            reduceGainOffset.Click += new RoutedEventHandler(reduceGainOffset_Click);

            stackPanelAdjustments.Children.Add(stackpanelPhaseOffset);
            stackpanelPhaseOffset.Orientation = Orientation.Horizontal;
            stackpanelPhaseOffset.Children.Add(labelOverloadUnderloadPhase);
            stackpanelPhaseOffset.Children.Add(increasePhaseOffset);
            stackpanelPhaseOffset.Children.Add(reducePhaseOffset);
            increasePhaseOffset.Click += new RoutedEventHandler(increasePhaseOffset_Click);
            reducePhaseOffset.Click += new RoutedEventHandler(reducePhaseOffset_Click);

            // probe factors
            mainGrid.Children.Add(probeOptions);
            probeOptions.MouseLeave += new MouseEventHandler(probeOption_MouseLeave);
            probeOptions.Items.Add(pp01);
            probeOptions.Items.Add(pp02);
            probeOptions.Items.Add(pp05);
            probeOptions.Items.Add(pp1);
            probeOptions.Items.Add(pp2);
            probeOptions.Items.Add(pp5);
            probeOptions.Items.Add(p1);
            probeOptions.Items.Add(p2);
            probeOptions.Items.Add(p5);
            probeOptions.Items.Add(p10);
            probeOptions.Items.Add(p20);
            probeOptions.Items.Add(p50);
            probeOptions.Items.Add(p100);
            probeOptions.Items.Add(p200);
            probeOptions.Items.Add(p500);
            probeOptions.Items.Add(p1000);
            pp01.Click += new RoutedEventHandler(pp01_Click);
            pp02.Click += new RoutedEventHandler(pp02_Click);
            pp05.Click += new RoutedEventHandler(pp05_Click);
            pp1.Click += new RoutedEventHandler(pp1_Click);
            pp2.Click += new RoutedEventHandler(pp2_Click);
            pp5.Click += new RoutedEventHandler(pp5_Click);
            p1.Click += new RoutedEventHandler(p1_Click);
            p2.Click += new RoutedEventHandler(p2_Click);
            p5.Click += new RoutedEventHandler(p5_Click);
            p10.Click += new RoutedEventHandler(p10_Click);
            p20.Click += new RoutedEventHandler(p20_Click);
            p50.Click += new RoutedEventHandler(p50_Click);
            p100.Click += new RoutedEventHandler(p100_Click);
            p200.Click += new RoutedEventHandler(p200_Click);
            p500.Click += new RoutedEventHandler(p500_Click);
            p1000.Click += new RoutedEventHandler(p1000_Click);
        }

        /// <summary>
        /// Handles Loaded by hooking the hosting window's Closed event, so that the refresh
        /// subscription is dropped when that window goes away.
        /// </summary>
        private void bodeAnalyzer_Loaded(object sender, RoutedEventArgs e)
        {
            // Window.GetWindow returns null when the element is not hosted in a window.
            Window parentWindow = Window.GetWindow(this);
            // With no hosting window there is no Closed event to hook, so nothing is subscribed.
            if (parentWindow != null)
            {
                // The lambda keeps a reference to this instance, so the window stays reachable
                // until it closes.
                parentWindow.Closed += (closedSender, closedArgs) =>
                {
                    // Delegate removal compares target and method, so this fresh EventHandler
                    // matches an earlier subscription of update on this instance. If none exists,
                    // the removal does nothing. Without it, timer.refresh would keep a reference
                    // to the closed window and keep calling update.
                    timer.refresh -= new EventHandler(update);
                };
            }
        }
    }
}
