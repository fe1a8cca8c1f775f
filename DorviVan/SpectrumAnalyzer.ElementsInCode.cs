/*
 * Creates the spectrum analyzer window's controls in code and subscribes each one to its event
 * handler, in place of markup-generated initialization. The fields are the window's shared
 * references to those controls. They stay null until InitializeComponent runs, so any code that
 * reads them depends on it having run first. Most controls exist twice: once for the normal layout
 * and once with a ResizedWindow suffix. Many of those pairs subscribe the same handler, so a click
 * in either layout takes the same path. This method only constructs and subscribes; it sets no
 * sizes, text or parent-child placement.
 */
using System.Windows;
using System.Windows.Controls;

namespace DorviVan {
    public partial class SpectrumAnalyzer : Window {

        /// <summary>
        /// Assigned this in InitializeComponent, so it refers to the window itself rather than to a
        /// second window.
        /// </summary>
        internal SpectrumAnalyzer spectrumWindow;
        internal Grid mainGrid;
        internal Image gridImage, imageIcon, logo;
        /// <summary>
        /// spb is a fresh bitmapSAPlotter instance created in InitializeComponent alongside
        /// mainGrid and gridImage.
        /// </summary>
        internal bitmapSAPlotter spb;
        internal SpectrumAnalyzerMouse m;
        internal TextBlock textBlockCal;

        /// <summary>
        /// Borders whose names end in ResizedWindow belong to the alternate layout; the rest frame
        /// the normal layout.
        /// </summary>
        internal Border borderScreen, borderUtility, screenButtomRightBorder, screenleftTopBorder, borderTitleBar,
            borderCh1, borderSpanAndCenter, borderCh2, borderFrequencyEverything, borderSampling,
            borderRunAndStopResizedWindow, borderFreqResolutionResizedWindow, borderZoomResizedWindow,
            borderTimeResizedWindow, borderCh1VoltageResizedWindow, borderCh2VoltageResizedWindow,
            borderChannelsResizedWindow, borderCh2ResizedWindow, borderSpanAndCenterResizedWindow,
            borderFreqSpanResizedWindow, borderNyquistResizedWindow, borderUtilityResizedWindow,
            borderSamplingResizedWindow;

        /// <summary>
        /// borderChannelsEveryThing is declared and created as a StackPanel, not a Border, despite
        /// its prefix.
        /// </summary>
        internal StackPanel stackPanelUtility, stackPanelresizingTheWindow, borderChannelsEveryThing,
            stackPanelCh1Everything, stackPanelCh1On, stackPanelCh1Adjustments, stackPanelCh1DBPerDiv,
            stackPanelCh1RefLevel, stackPane2Ch1Info, stackPanelCh1Probe, stackPanelCh1ProbeSettting,
            stackPanelCh1ProbeVA, stackPanelCh1Amplitude, stackPanelCh1Freq,
            stackPanelFreqSpanAndCenterAndEverything, stackPanelSpanAndCenter, stackPanelCenterFreq,
            stackPanelFreqSpan, stackPanelNyquistLabel, stackPanelNyquist,
            stackPanelCh2Everything, stackPanelCh2On, stackPanelCh2Adjustments, stackPanelCh2DBPerDiv,
            stackPanelCh2RefLevel, stackPane2Ch2Info, stackPanelCh2Probe, stackPanelCh2ProbeSettting,
            stackPanelCh2ProbeVA, stackPanelCh2Amplitude, stackPanelCh2Freq,
            stackPanelFrequencyEverything, stackPanelFreqEverything, stackPanelFreqlabelsEverything,
            stackPanelRBWZoom, stackPanelRBW, stackPanelZoom, stackPanelAllSampling, stackPanelSampling,
            stackPanelAverage, stackPanelNumberOfSamples, stackPanelBottomResizedWindow,
            stackPanelRunAndStopResizedWindow, stackPanelRBWResizedWindow, stackPanelZoomResizedWindow,
            stackPanelCh1VoltageResizedWindow, stackPanelCh2VoltageResizedWindow, stackPanelTopResizedWindow,
            stackPanelCh1ResizedWindow, stackPanelCh2ResizedWindow, stackPanelCenterFreqResizedWindow,
            stackPanelFreqSpanResizedWindow, stackPanelNyquistResizedWindow, stackPanelUtilityResizedWindow,
            stackPanelAllSamplingResizedWindow, stackPanelSamplingResizedWindow, stackPanelAverageResizedWindow,
            stackPanelCompanyLogo, stackPanelCompanyName, stackPanelCh1VoltDivLabels, stackPanelCh2VoltDivLabels,
            stackPanelFreqDivlabels, stackPanelCh1Ref, stackPanelCh2Ref;

        /// <summary>
        /// Several buttons share one handler. For example, buttonStopResizedWindow runs
        /// freeze_Click, buttonMarkerResizedWindow runs buttonMeasureFreq_Click, and both
        /// buttonMeausreNormalSize and Measurements run Measurements_Click. Changing such a handler
        /// therefore changes both layouts.
        /// </summary>
        internal Button resetButton, autoSetButton, freeze, saveSetting, recallSetting, savePlot, openPlot,
            buttonSaveRef, buttonLoadRef, buttonCalibrate, optionButton, print, help,
            buttonMinimize, buttonMaximize, buttonXout, buttonMeausreNormalSize,
            ch1, ch1DeltaV, ch1More, ch1Less, ch1RangeMore, ch1RangeLess, buttonCh1Probe, buttonCh1VProbe, buttonCh1AProbe,
            buttonDecreaseNyquist, buttonIncreaseNyquist,
            ch2, ch2DeltaV, ch2More, ch2Less, ch2RangeMore, ch2RangeLess, buttonCh2Probe, buttonCh2VProbe, buttonCh2AProbe,
            buttonFFTResLess, buttonFFTResMore, buttonZoomIn, buttonMeasureFreq, buttonZoomOut,
            buttonRegularSampling, buttonHistory, buttonChangeTheNumberOfDisplayAverages, buttonPeakHold,
            buttonStopResizedWindow, buttonFFTResLessResizedWindow, buttonFFTResMoreResizedWindow,
            buttonZoomInResizedWindow, buttonMarkerResizedWindow, buttonZoomOutResizedWindow,
            ch1MarkerResizedWindow, ch1vLessResizedWindow, ch1vMoreResizedWindow,
            ch2MarkerResizedWindow, ch2vLessResizedWindow, ch2vMoreResizedWindow,
            buttonCh1, buttonCh2, buttonDecreaseNyquistResizedWindow, buttonIncreaseNyquistResizedWindow,
            files, displayResizedWindow, calibrateResizedWindow, buttonResetResizedWindow, buttonAutosetResizedWindow,
            Measurements, helpResizedWindow, buttonRegularSamplingResizedWindow, HistoryResizedWindow,
            buttonChangeTheNumberOfDisplayAveragesResizedWindow, buttonPeakHoldResizedWindow,
            ch1RangeLessResizedWindow, ch1RangeMoreResizedWindow, ch2RangeLessResizedWindow, ch2RangeMoreResizedWindow;

        /// <summary>
        /// Each channel has a unit label plus ten scale labels, labelv0 to labelv9. The frequency
        /// axis has eleven, labelt0 to labelt10. ch1Ref and ch2Ref are the ResizedWindow
        /// reference-level labels, sitting between the matching range buttons.
        /// </summary>
        internal Label labelModelNumber, labelTime, ch1DbDiv, labelCh1ReferenceLevel1, ch1Range, labelCh1ProbeSetting,
            LabelCh1Amplitude0, ch1PeakVoltageLabel, LabelCh1Freq0, ch1Frequency, labelCenter, labelSpan,
            labelNyquistTitle, labelNyquist, ch2DbDiv, labelCh2ReferenceLevel1, ch2Range, labelCh2ProbeSetting,
            LabelCh2Amplitude0, ch2PeakVoltageLabel, LabelCh2Freq0, ch2Frequency,
            labelStartFreq, labelFeqDiv, labelStopFreq, LabelFFTResolution, LabeNumberOfsampling,
            labelStopResizedWindow, LabelFFTResolutionResizedWindow, ch1_volt_divResizedWindow, ch2_volt_divResizedWindow,
            labelCenterResizedWindow, labelSpanResizedWindow, labelNyquistResizedWindow, LabeNumberOfsamplingResizedWindow,
            labelCompanyName, labelBlackboard,
            labelUnitCh1, labelv0Ch1, labelv1Ch1, labelv2Ch1, labelv3Ch1, labelv4Ch1,
            labelv5Ch1, labelv6Ch1, labelv7Ch1, labelv8Ch1, labelv9Ch1,
            labelUnitCh2, labelv0Ch2, labelv1Ch2, labelv2Ch2, labelv3Ch2, labelv4Ch2,
            labelv5Ch2, labelv6Ch2, labelv7Ch2, labelv8Ch2, labelv9Ch2,
            labelt0, labelt1, labelt2, labelt3, labelt4, labelt5, labelt6, labelt7, labelt8, labelt9, labelt10,
            ch1Ref, ch2Ref;

        /// <summary>
        /// Unlike most pairs, the ResizedWindow combo boxes subscribe their own SelectionChanged
        /// handlers instead of reusing the normal-layout ones.
        /// </summary>
        internal ComboBox Ch1FFtWindows, Ch2FFtWindows, Ch1FFtWindowsResizedWindow, Ch2FFtWindowsResizedWindow;

        /// <summary>
        /// Every text box subscribes both KeyDown and TextChanged. Each layout's box has its own
        /// pair of handlers, so edits in one box are not routed through the other's code.
        /// </summary>
        internal TextBox textBoxCenterFrequency, TextBoxSpanFrequency, textBoxNumberOfAverages,
            textBoxCenterFrequencyResizedWindow, TextBoxSpanResizedWindow, textBoxNumberOfAveragesResizedWindow;

        /// <summary>
        /// Only menuOptions and probeOptions subscribe MouseLeave; the other menus have no
        /// menu-level handler.
        /// </summary>
        internal Menu menuCh1, menuCh2, filesUtility, menuResizedWindowOptions, menuOptions, probeOptions;

        /// <summary>
        /// The ResizedWindow menu items mostly reuse button handlers, such as
        /// VProbeResizedWindowCh1 running buttonCh1VProbe_Click. removeRefrenceResizedWindow has a
        /// handler with no normal-layout counterpart. The sixteen pp and p items each subscribe a
        /// separate Click handler.
        /// </summary>
        internal MenuItem ch1ResizedWindow, VProbeResizedWindowCh1, IProbeResizedWindowCh1, probeSettingResizedWindowCh1,
            ch2ResizedWindow, VProbeResizedWindowCh2, IProbeResizedWindowCh2, probeSettingResizedWindowCh2,
            recallSettingsResizedWindow, saveSettingsResizedWindow, saveRefrenceResizedWindow, recallRefrenceResizedWindow,
            removeRefrenceResizedWindow, savePlotResizedWindow, recallPlotResizedWindow, printResizedWindow,
            gridColorResizedWindow, chOnTopResizedWindow, screenColorResizedWindow, ch1ColorResizedWindow,
            ch2ColorResizedWindow, DBVResizedWindow, DBuResizedWindow, DBuVResizedWindow, DBuWResizedWindow,
            VRMSResizedWindow, DBM50ResizedWindow, DBM600ResizedWindow, exitResizedWindow,
            chOnTop, screenColor, gridColor, ch1Color, ch2Color, fineGrid, VRMS, DBV, DBu, DBuV, DBuW,
            DBM50, DBM600, exit,
            pp01, pp02, pp05, pp1, pp2, pp5, p1, p2, p5, p10, p20, p50, p100, p200, p500, p1000;

        /// <summary>
        /// Window-level SizeChanged, MouseLeftButtonDown and Closed are subscribed before any child
        /// control exists. Calling this method a second time would replace every control field with
        /// new instances and add those window subscriptions again, so each window handler would
        /// then run twice per event.
        /// </summary>
        public void InitializeComponent()
        {
            // window
            spectrumWindow = this;
            spectrumWindow.SizeChanged += spectrumWindow_SizeChanged;
            spectrumWindow.MouseLeftButtonDown += spectrumWindowMouseLeftButtonDown;
            spectrumWindow.Closed += spectrumWindow_Closed;

            mainGrid = new Grid();
            borderScreen = new Border();
            gridImage = new Image();
            spb = new bitmapSAPlotter();
            m = new SpectrumAnalyzerMouse();

            // utility buttons
            borderUtility = new Border();
            stackPanelUtility = new StackPanel();
            resetButton = new Button();
            resetButton.Click += resetButton_Click;
            autoSetButton = new Button();
            autoSetButton.Click += autoSetButton_Click;
            freeze = new Button();
            freeze.Click += freeze_Click;
            saveSetting = new Button();
            saveSetting.Click += saveSetting_Click;
            recallSetting = new Button();
            recallSetting.Click += recallSetting_Click;
            savePlot = new Button();
            savePlot.Click += savePlot_Click;
            openPlot = new Button();
            openPlot.Click += openPlot_Click;
            buttonSaveRef = new Button();
            buttonSaveRef.Click += buttonSaveRef_Click;
            buttonLoadRef = new Button();
            buttonLoadRef.Click += buttonLoadRef_Click;
            buttonCalibrate = new Button();
            buttonCalibrate.Click += buttonCalibrate_Click;
            optionButton = new Button();
            optionButton.Click += optionButton_Click;
            print = new Button();
            print.Click += print_Click;
            help = new Button();
            help.Click += help_Click;
            screenButtomRightBorder = new Border();
            screenleftTopBorder = new Border();
            textBlockCal = new TextBlock();

            // title bar
            borderTitleBar = new Border();
            borderTitleBar.MouseMove += borderTitleBar_MouseMove;
            stackPanelresizingTheWindow = new StackPanel();
            imageIcon = new Image();
            labelModelNumber = new Label();
            labelTime = new Label();
            buttonMinimize = new Button();
            buttonMinimize.Click += buttonMinimize_Click;
            buttonMaximize = new Button();
            buttonMaximize.Click += buttonMaximize_Click;
            buttonXout = new Button();
            buttonXout.Click += buttonXout_Click;
            borderChannelsEveryThing = new StackPanel();
            buttonMeausreNormalSize = new Button();
            buttonMeausreNormalSize.Click += Measurements_Click;

            // channel 1
            borderCh1 = new Border();
            stackPanelCh1Everything = new StackPanel();
            stackPanelCh1On = new StackPanel();
            ch1 = new Button();
            ch1.Click += ch1_Click;
            Ch1FFtWindows = new ComboBox();
            Ch1FFtWindows.SelectionChanged += Ch1FFtWindows_SelectionChanged;
            stackPanelCh1Adjustments = new StackPanel();
            stackPanelCh1DBPerDiv = new StackPanel();
            ch1DeltaV = new Button();
            ch1DeltaV.Click += ch1DeltaV_Click;
            ch1More = new Button();
            ch1More.Click += ch1More_Click;
            ch1DbDiv = new Label();
            ch1Less = new Button();
            ch1Less.Click += ch1Less_Click;
            stackPanelCh1RefLevel = new StackPanel();
            labelCh1ReferenceLevel1 = new Label();
            ch1RangeMore = new Button();
            ch1RangeMore.Click += ch1RangeMore_Click;
            ch1Range = new Label();
            ch1RangeLess = new Button();
            ch1RangeLess.Click += ch1RangeLess_Click;
            stackPane2Ch1Info = new StackPanel();
            stackPanelCh1Probe = new StackPanel();
            stackPanelCh1ProbeSettting = new StackPanel();
            buttonCh1Probe = new Button();
            buttonCh1Probe.Click += buttonCh1Probe_Click;
            labelCh1ProbeSetting = new Label();
            stackPanelCh1ProbeVA = new StackPanel();
            buttonCh1VProbe = new Button();
            buttonCh1VProbe.Click += buttonCh1VProbe_Click;
            buttonCh1AProbe = new Button();
            buttonCh1AProbe.Click += buttonCh1AProbe_Click;
            stackPanelCh1Amplitude = new StackPanel();
            LabelCh1Amplitude0 = new Label();
            ch1PeakVoltageLabel = new Label();
            stackPanelCh1Freq = new StackPanel();
            LabelCh1Freq0 = new Label();
            ch1Frequency = new Label();

            // span and center
            borderSpanAndCenter = new Border();
            stackPanelFreqSpanAndCenterAndEverything = new StackPanel();
            stackPanelSpanAndCenter = new StackPanel();
            stackPanelCenterFreq = new StackPanel();
            labelCenter = new Label();
            textBoxCenterFrequency = new TextBox();
            textBoxCenterFrequency.KeyDown += textBoxCenterFrequency_KeyDown;
            textBoxCenterFrequency.TextChanged += textBoxCenterFrequency_TextChanged;
            stackPanelFreqSpan = new StackPanel();
            labelSpan = new Label();
            TextBoxSpanFrequency = new TextBox();
            TextBoxSpanFrequency.KeyDown += TextBoxSpanFrequency_KeyDown;
            TextBoxSpanFrequency.TextChanged += TextBoxSpanFrequency_TextChanged;
            stackPanelNyquistLabel = new StackPanel();
            labelNyquistTitle = new Label();
            stackPanelNyquist = new StackPanel();
            buttonDecreaseNyquist = new Button();
            buttonDecreaseNyquist.Click += buttonDecreaseNyquist_Click;
            labelNyquist = new Label();
            buttonIncreaseNyquist = new Button();
            buttonIncreaseNyquist.Click += buttonIncreaseNyquist_Click;

            // channel 2
            borderCh2 = new Border();
            stackPanelCh2Everything = new StackPanel();
            stackPanelCh2On = new StackPanel();
            ch2 = new Button();
            ch2.Click += ch2_Click;
            Ch2FFtWindows = new ComboBox();
            Ch2FFtWindows.SelectionChanged += Ch2FFtWindows_SelectionChanged;
            stackPanelCh2Adjustments = new StackPanel();
            stackPanelCh2DBPerDiv = new StackPanel();
            ch2DeltaV = new Button();
            ch2DeltaV.Click += ch2DeltaV_Click;
            ch2More = new Button();
            ch2More.Click += ch2More_Click;
            ch2DbDiv = new Label();
            ch2Less = new Button();
            ch2Less.Click += ch2Less_Click;
            stackPanelCh2RefLevel = new StackPanel();
            labelCh2ReferenceLevel1 = new Label();
            ch2RangeMore = new Button();
            ch2RangeMore.Click += ch2RangeMore_Click;
            ch2Range = new Label();
            ch2RangeLess = new Button();
            ch2RangeLess.Click += ch2RangeLess_Click;
            stackPane2Ch2Info = new StackPanel();
            stackPanelCh2Probe = new StackPanel();
            stackPanelCh2ProbeSettting = new StackPanel();
            buttonCh2Probe = new Button();
            buttonCh2Probe.Click += buttonCh2Probe_Click;
            labelCh2ProbeSetting = new Label();
            stackPanelCh2ProbeVA = new StackPanel();
            buttonCh2VProbe = new Button();
            buttonCh2VProbe.Click += buttonCh2VProbe_Click;
            buttonCh2AProbe = new Button();
            buttonCh2AProbe.Click += buttonCh2AProbe_Click;
            stackPanelCh2Amplitude = new StackPanel();
            LabelCh2Amplitude0 = new Label();
            ch2PeakVoltageLabel = new Label();
            stackPanelCh2Freq = new StackPanel();
            LabelCh2Freq0 = new Label();
            ch2Frequency = new Label();

            // frequency, resolution and zoom
            stackPanelFrequencyEverything = new StackPanel();
            borderFrequencyEverything = new Border();
            stackPanelFreqEverything = new StackPanel();
            stackPanelFreqlabelsEverything = new StackPanel();
            labelStartFreq = new Label();
            labelFeqDiv = new Label();
            labelStopFreq = new Label();
            stackPanelRBWZoom = new StackPanel();
            stackPanelRBW = new StackPanel();
            buttonFFTResLess = new Button();
            buttonFFTResLess.Click += buttonFFTResLess_Click;
            LabelFFTResolution = new Label();
            buttonFFTResMore = new Button();
            buttonFFTResMore.Click += buttonFFTResMore_Click;
            stackPanelZoom = new StackPanel();
            buttonZoomIn = new Button();
            buttonZoomIn.Click += buttonZoomIn_Click;
            buttonMeasureFreq = new Button();
            buttonMeasureFreq.Click += buttonMeasureFreq_Click;
            buttonZoomOut = new Button();
            buttonZoomOut.Click += buttonZoomOut_Click;

            // sampling
            borderSampling = new Border();
            stackPanelAllSampling = new StackPanel();
            stackPanelSampling = new StackPanel();
            buttonRegularSampling = new Button();
            buttonRegularSampling.Click += buttonRegularSampling_Click;
            buttonHistory = new Button();
            buttonHistory.Click += buttonHistory_Click;
            stackPanelAverage = new StackPanel();
            buttonChangeTheNumberOfDisplayAverages = new Button();
            buttonChangeTheNumberOfDisplayAverages.Click += buttonChangeTheNumberOfDisplayAverages_Click;
            buttonPeakHold = new Button();
            buttonPeakHold.Click += buttonPeakHold_Click;
            stackPanelNumberOfSamples = new StackPanel();
            LabeNumberOfsampling = new Label();
            textBoxNumberOfAverages = new TextBox();
            textBoxNumberOfAverages.KeyDown += textBoxNumberOfAverages_KeyDown;
            textBoxNumberOfAverages.TextChanged += textBoxNumberOfAverages_TextChanged;

            // resized window, bottom
            stackPanelBottomResizedWindow = new StackPanel();
            borderRunAndStopResizedWindow = new Border();
            stackPanelRunAndStopResizedWindow = new StackPanel();
            buttonStopResizedWindow = new Button();
            buttonStopResizedWindow.Click += freeze_Click;
            labelStopResizedWindow = new Label();
            borderFreqResolutionResizedWindow = new Border();
            stackPanelRBWResizedWindow = new StackPanel();
            buttonFFTResLessResizedWindow = new Button();
            buttonFFTResLessResizedWindow.Click += buttonFFTResLess_Click;
            LabelFFTResolutionResizedWindow = new Label();
            buttonFFTResMoreResizedWindow = new Button();
            buttonFFTResMoreResizedWindow.Click += buttonFFTResMore_Click;
            borderZoomResizedWindow = new Border();
            stackPanelZoomResizedWindow = new StackPanel();
            buttonZoomInResizedWindow = new Button();
            buttonZoomInResizedWindow.Click += buttonZoomIn_Click;
            buttonMarkerResizedWindow = new Button();
            buttonMarkerResizedWindow.Click += buttonMeasureFreq_Click;
            buttonZoomOutResizedWindow = new Button();
            buttonZoomOutResizedWindow.Click += buttonZoomOut_Click;
            borderTimeResizedWindow = new Border();
            borderCh1VoltageResizedWindow = new Border();
            stackPanelCh1VoltageResizedWindow = new StackPanel();
            ch1MarkerResizedWindow = new Button();
            ch1MarkerResizedWindow.Click += ch1DeltaV_Click;
            ch1vLessResizedWindow = new Button();
            ch1vLessResizedWindow.Click += ch1Less_Click;
            ch1_volt_divResizedWindow = new Label();
            ch1vMoreResizedWindow = new Button();
            ch1vMoreResizedWindow.Click += ch1More_Click;
            Ch1FFtWindowsResizedWindow = new ComboBox();
            Ch1FFtWindowsResizedWindow.SelectionChanged += Ch1FFtWindowsResizedWindow_SelectionChanged;
            borderCh2VoltageResizedWindow = new Border();
            stackPanelCh2VoltageResizedWindow = new StackPanel();
            ch2MarkerResizedWindow = new Button();
            ch2MarkerResizedWindow.Click += ch2DeltaV_Click;
            ch2vLessResizedWindow = new Button();
            ch2vLessResizedWindow.Click += ch2Less_Click;
            ch2_volt_divResizedWindow = new Label();
            ch2vMoreResizedWindow = new Button();
            ch2vMoreResizedWindow.Click += ch2More_Click;
            Ch2FFtWindowsResizedWindow = new ComboBox();
            Ch2FFtWindowsResizedWindow.SelectionChanged += Ch2FFtWindowsResizedWindow_SelectionChanged;

            // resized window, top
            stackPanelTopResizedWindow = new StackPanel();
            borderChannelsResizedWindow = new Border();
            stackPanelCh1ResizedWindow = new StackPanel();
            buttonCh1 = new Button();
            buttonCh1.Click += buttonCh1_Click;
            borderCh2ResizedWindow = new Border();
            stackPanelCh2ResizedWindow = new StackPanel();
            buttonCh2 = new Button();
            buttonCh2.Click += buttonCh2_Click;
            borderSpanAndCenterResizedWindow = new Border();
            stackPanelCenterFreqResizedWindow = new StackPanel();
            labelCenterResizedWindow = new Label();
            textBoxCenterFrequencyResizedWindow = new TextBox();
            textBoxCenterFrequencyResizedWindow.KeyDown += textBoxCenterFrequencyResizedWindow_KeyDown;
            textBoxCenterFrequencyResizedWindow.TextChanged += textBoxCenterFrequencyResizedWindow_TextChanged;
            borderFreqSpanResizedWindow = new Border();
            stackPanelFreqSpanResizedWindow = new StackPanel();
            labelSpanResizedWindow = new Label();
            TextBoxSpanResizedWindow = new TextBox();
            TextBoxSpanResizedWindow.KeyDown += TextBoxSpanResizedWindow_KeyDown;
            TextBoxSpanResizedWindow.TextChanged += TextBoxSpanResizedWindow_TextChanged;
            borderNyquistResizedWindow = new Border();
            stackPanelNyquistResizedWindow = new StackPanel();
            buttonDecreaseNyquistResizedWindow = new Button();
            buttonDecreaseNyquistResizedWindow.Click += buttonDecreaseNyquist_Click;
            labelNyquistResizedWindow = new Label();
            buttonIncreaseNyquistResizedWindow = new Button();
            buttonIncreaseNyquistResizedWindow.Click += buttonIncreaseNyquist_Click;

            // resized window menus
            menuCh1 = new Menu();
            ch1ResizedWindow = new MenuItem();
            ch1ResizedWindow.Click += ch1_Click;
            VProbeResizedWindowCh1 = new MenuItem();
            VProbeResizedWindowCh1.Click += buttonCh1VProbe_Click;
            IProbeResizedWindowCh1 = new MenuItem();
            IProbeResizedWindowCh1.Click += buttonCh1AProbe_Click;
            probeSettingResizedWindowCh1 = new MenuItem();
            probeSettingResizedWindowCh1.Click += buttonCh1Probe_Click;
            menuCh2 = new Menu();
            ch2ResizedWindow = new MenuItem();
            ch2ResizedWindow.Click += ch2_Click;
            VProbeResizedWindowCh2 = new MenuItem();
            VProbeResizedWindowCh2.Click += buttonCh2VProbe_Click;
            IProbeResizedWindowCh2 = new MenuItem();
            IProbeResizedWindowCh2.Click += buttonCh2AProbe_Click;
            probeSettingResizedWindowCh2 = new MenuItem();
            probeSettingResizedWindowCh2.Click += buttonCh2Probe_Click;
            filesUtility = new Menu();
            recallSettingsResizedWindow = new MenuItem();
            recallSettingsResizedWindow.Click += recallSetting_Click;
            saveSettingsResizedWindow = new MenuItem();
            saveSettingsResizedWindow.Click += saveSetting_Click;
            saveRefrenceResizedWindow = new MenuItem();
            saveRefrenceResizedWindow.Click += buttonSaveRef_Click;
            recallRefrenceResizedWindow = new MenuItem();
            recallRefrenceResizedWindow.Click += buttonLoadRef_Click;
            removeRefrenceResizedWindow = new MenuItem();
            removeRefrenceResizedWindow.Click += removeRefrenceResizedWindow_Click;
            savePlotResizedWindow = new MenuItem();
            savePlotResizedWindow.Click += savePlot_Click;
            recallPlotResizedWindow = new MenuItem();
            recallPlotResizedWindow.Click += openPlot_Click;
            printResizedWindow = new MenuItem();
            printResizedWindow.Click += print_Click;
            menuResizedWindowOptions = new Menu();
            gridColorResizedWindow = new MenuItem();
            gridColorResizedWindow.Click += gridColor_Click;
            chOnTopResizedWindow = new MenuItem();
            chOnTopResizedWindow.Click += chOnTop_Click;
            screenColorResizedWindow = new MenuItem();
            screenColorResizedWindow.Click += screenColor_Click;
            ch1ColorResizedWindow = new MenuItem();
            ch1ColorResizedWindow.Click += ch1Color_Click;
            ch2ColorResizedWindow = new MenuItem();
            ch2ColorResizedWindow.Click += ch2Color_Click;
            DBVResizedWindow = new MenuItem();
            DBVResizedWindow.Click += DBV_Click;
            DBuResizedWindow = new MenuItem();
            DBuResizedWindow.Click += DBu_Click;
            DBuVResizedWindow = new MenuItem();
            DBuVResizedWindow.Click += DBuV_Click;
            DBuWResizedWindow = new MenuItem();
            DBuWResizedWindow.Click += DBuW_Click;
            VRMSResizedWindow = new MenuItem();
            VRMSResizedWindow.Click += VRMS_Click;
            DBM50ResizedWindow = new MenuItem();
            DBM50ResizedWindow.Click += DBM50_Click;
            DBM600ResizedWindow = new MenuItem();
            DBM600ResizedWindow.Click += DBM600_Click;
            exitResizedWindow = new MenuItem();
            exitResizedWindow.Click += exit_Click;

            // resized window utility
            borderUtilityResizedWindow = new Border();
            stackPanelUtilityResizedWindow = new StackPanel();
            files = new Button();
            files.Click += files_Click;
            displayResizedWindow = new Button();
            displayResizedWindow.Click += buttonResizedWindowOptions_Click;
            calibrateResizedWindow = new Button();
            calibrateResizedWindow.Click += buttonCalibrate_Click;
            buttonResetResizedWindow = new Button();
            buttonResetResizedWindow.Click += resetButton_Click;
            buttonAutosetResizedWindow = new Button();
            buttonAutosetResizedWindow.Click += autoSetButton_Click;
            Measurements = new Button();
            Measurements.Click += Measurements_Click;
            helpResizedWindow = new Button();
            helpResizedWindow.Click += help_Click;

            // resized window sampling
            borderSamplingResizedWindow = new Border();
            stackPanelAllSamplingResizedWindow = new StackPanel();
            stackPanelSamplingResizedWindow = new StackPanel();
            buttonRegularSamplingResizedWindow = new Button();
            buttonRegularSamplingResizedWindow.Click += buttonRegularSampling_Click;
            HistoryResizedWindow = new Button();
            HistoryResizedWindow.Click += buttonHistory_Click;
            LabeNumberOfsamplingResizedWindow = new Label();
            stackPanelAverageResizedWindow = new StackPanel();
            buttonChangeTheNumberOfDisplayAveragesResizedWindow = new Button();
            buttonChangeTheNumberOfDisplayAveragesResizedWindow.Click += buttonChangeTheNumberOfDisplayAverages_Click;
            buttonPeakHoldResizedWindow = new Button();
            buttonPeakHoldResizedWindow.Click += buttonPeakHold_Click;
            textBoxNumberOfAveragesResizedWindow = new TextBox();
            textBoxNumberOfAveragesResizedWindow.KeyDown += textBoxNumberOfAveragesResizedWindow_KeyDown;
            textBoxNumberOfAveragesResizedWindow.TextChanged += textBoxNumberOfAveragesResizedWindow_TextChanged;

            // logo and message board
            stackPanelCompanyLogo = new StackPanel();
            logo = new Image();
            stackPanelCompanyName = new StackPanel();
            labelCompanyName = new Label();
            labelBlackboard = new Label();

            // grid labels
            stackPanelCh1VoltDivLabels = new StackPanel();
            labelUnitCh1 = new Label();
            labelv0Ch1 = new Label();
            labelv1Ch1 = new Label();
            labelv2Ch1 = new Label();
            labelv3Ch1 = new Label();
            labelv4Ch1 = new Label();
            labelv5Ch1 = new Label();
            labelv6Ch1 = new Label();
            labelv7Ch1 = new Label();
            labelv8Ch1 = new Label();
            labelv9Ch1 = new Label();
            stackPanelCh2VoltDivLabels = new StackPanel();
            labelUnitCh2 = new Label();
            labelv0Ch2 = new Label();
            labelv1Ch2 = new Label();
            labelv2Ch2 = new Label();
            labelv3Ch2 = new Label();
            labelv4Ch2 = new Label();
            labelv5Ch2 = new Label();
            labelv6Ch2 = new Label();
            labelv7Ch2 = new Label();
            labelv8Ch2 = new Label();
            labelv9Ch2 = new Label();
            stackPanelFreqDivlabels = new StackPanel();
            labelt0 = new Label();
            labelt1 = new Label();
            labelt2 = new Label();
            labelt3 = new Label();
            labelt4 = new Label();
            labelt5 = new Label();
            labelt6 = new Label();
            labelt7 = new Label();
            labelt8 = new Label();
            labelt9 = new Label();
            labelt10 = new Label();

            // options menu
            menuOptions = new Menu();
            menuOptions.MouseLeave += menuOptions_MouseLeave;
            chOnTop = new MenuItem();
            chOnTop.Click += chOnTop_Click;
            screenColor = new MenuItem();
            screenColor.Click += screenColor_Click;
            gridColor = new MenuItem();
            gridColor.Click += gridColor_Click;
            ch1Color = new MenuItem();
            ch1Color.Click += ch1Color_Click;
            ch2Color = new MenuItem();
            ch2Color.Click += ch2Color_Click;
            fineGrid = new MenuItem();
            fineGrid.Click += fineGrid_Click;
            VRMS = new MenuItem();
            VRMS.Click += VRMS_Click;
            DBV = new MenuItem();
            DBV.Click += DBV_Click;
            DBu = new MenuItem();
            DBu.Click += DBu_Click;
            DBuV = new MenuItem();
            DBuV.Click += DBuV_Click;
            DBuW = new MenuItem();
            DBuW.Click += DBuW_Click;
            DBM50 = new MenuItem();
            DBM50.Click += DBM50_Click;
            DBM600 = new MenuItem();
            DBM600.Click += DBM600_Click;
            exit = new MenuItem();
            exit.Click += exit_Click;

            // reference level, resized window
            stackPanelCh1Ref = new StackPanel();
            ch1RangeLessResizedWindow = new Button();
            ch1RangeLessResizedWindow.Click += ch1RangeLess_Click;
            ch1Ref = new Label();
            ch1RangeMoreResizedWindow = new Button();
            ch1RangeMoreResizedWindow.Click += ch1RangeMore_Click;
            stackPanelCh2Ref = new StackPanel();
            ch2RangeLessResizedWindow = new Button();
            ch2RangeLessResizedWindow.Click += ch2RangeLess_Click;
            ch2Ref = new Label();
            ch2RangeMoreResizedWindow = new Button();
            ch2RangeMoreResizedWindow.Click += ch2RangeMore_Click;

            // probe menu
            probeOptions = new Menu();
            probeOptions.MouseLeave += probeOption_MouseLeave;
            pp01 = new MenuItem();
            pp01.Click += pp01_Click;
            pp02 = new MenuItem();
            pp02.Click += pp02_Click;
            pp05 = new MenuItem();
            pp05.Click += pp05_Click;
            pp1 = new MenuItem();
            pp1.Click += pp1_Click;
            pp2 = new MenuItem();
            pp2.Click += pp2_Click;
            pp5 = new MenuItem();
            pp5.Click += pp5_Click;
            p1 = new MenuItem();
            p1.Click += p1_Click;
            p2 = new MenuItem();
            p2.Click += p2_Click;
            p5 = new MenuItem();
            p5.Click += p5_Click;
            p10 = new MenuItem();
            p10.Click += p10_Click;
            p20 = new MenuItem();
            p20.Click += p20_Click;
            p50 = new MenuItem();
            p50.Click += p50_Click;
            p100 = new MenuItem();
            p100.Click += p100_Click;
            p200 = new MenuItem();
            p200.Click += p200_Click;
            p500 = new MenuItem();
            p500.Click += p500_Click;
            p1000 = new MenuItem();
            p1000.Click += p1000_Click;
        }
    }
}
