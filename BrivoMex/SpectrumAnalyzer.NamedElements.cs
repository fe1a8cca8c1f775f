/*
 * Builds the spectrum analyzer window's named elements in code and connects them to event handlers
 * in the rest of this partial class. InitializeComponent makes the window reference itself through
 * spectrumWindow, puts a new Grid in as the window's Content, and then creates each control field
 * in turn. Many controls come in pairs: a normal-layout control and a "ResizedWindow" button or
 * menu item subscribed to the same handler, so the same action runs whichever layout is used. The
 * text boxes and FFT window combo boxes are the exception, because each one has its own handlers.
 * Every field is assigned inside InitializeComponent, so these fields stay null until it has run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Printing;                          // Needed for printer queue and related
using System.Windows.Shapes;                    // Needed for graphic shapes
using System.Windows.Media.Imaging;             // Needed for BitmapImage

namespace BrivoMex
{
    /// <summary>
    /// Interaction logic for the spectrum analyzer window
    /// </summary>
    public partial class SpectrumAnalyzer : Window
    {
        /// <summary>
        /// Set to this inside InitializeComponent, so it is a second reference to the window itself
        /// rather than a separate window.
        /// </summary>
        internal SpectrumAnalyzer spectrumWindow;
        internal Grid mainGrid;
        internal Border borderScreen;
        /// <summary>
        /// Fully qualified because System.Windows.Shapes is also imported, and that namespace has
        /// its own Image-free shape types; the qualifier keeps the control type explicit.
        /// </summary>
        internal System.Windows.Controls.Image gridImage;
        internal bitmapSAPlotter spb;
        internal SpectrumAnalyzerMouse m;
        internal Border borderUtility;
        internal StackPanel stackPanelUtility;
        internal Button resetButton;
        internal Button autoSetButton;
        /// <summary>
        /// Its Click goes to freeze_Click, which buttonStopResizedWindow in the resized bottom bar
        /// also uses, so both buttons toggle the same state.
        /// </summary>
        internal Button freeze;
        /// <summary>
        /// saveSetting and recallSetting share their handlers with the saveSettingsResizedWindow
        /// and recallSettingsResizedWindow items in the files menu.
        /// </summary>
        internal Button saveSetting;
        internal Button recallSetting;
        /// <summary>
        /// savePlot, openPlot, buttonSaveData, buttonSaveRef and buttonLoadRef each share their
        /// Click handler with a matching item in the resized files menu.
        /// </summary>
        internal Button savePlot;
        internal Button openPlot;
        internal Button buttonSaveData;
        internal Button buttonSaveRef;
        internal Button buttonLoadRef;
        /// <summary>
        /// Shares buttonCalibrate_Click with calibrateResizedWindow.
        /// </summary>
        internal Button buttonCalibrate;
        /// <summary>
        /// Uses optionButton_Click, but the resized layout's displayResizedWindow uses
        /// buttonResizedWindowOptions_Click, so these two buttons do not share a handler.
        /// </summary>
        internal Button optionButton;
        internal Button print;
        internal Button help;
        internal Border screenButtomRightBorder;
        internal Border screenleftTopBorder;
        internal TextBlock textBlockCal;
        /// <summary>
        /// Only this border has a MouseMove handler in the title bar. The window's own
        /// MouseLeftButtonDown, SizeChanged and Closed handlers are subscribed separately at the
        /// start of InitializeComponent.
        /// </summary>
        internal Border borderTitleBar;
        internal StackPanel stackPanelresizingTheWindow;
        internal System.Windows.Controls.Image imageIcon;
        internal Label labelModelNumber;
        internal Label labelTime;
        internal Button buttonMinimize;
        internal Button buttonMaximize;
        internal Button buttonXout;
        internal StackPanel borderChannelsEveryThing;
        /// <summary>
        /// Subscribed to Measurements_Click, the same handler as the resized layout's Measurements
        /// button.
        /// </summary>
        internal Button buttonMeausreNormalSize;
        internal Border borderCh1;
        internal StackPanel stackPanelCh1Everything;
        internal StackPanel stackPanelCh1On;
        /// <summary>
        /// Subscribed to ch1_Click, as is the ch1ResizedWindow menu item. buttonCh1 in the resized
        /// top bar uses buttonCh1_Click instead.
        /// </summary>
        internal Button ch1;
        /// <summary>
        /// Uses Ch1FFtWindows_SelectionChanged, while Ch1FFtWindowsResizedWindow has its own
        /// handler, so a selection made in one combo box does not go through the other's handler by
        /// this wiring.
        /// </summary>
        internal ComboBox Ch1FFtWindows;
        internal StackPanel stackPanelCh1Adjustments;
        internal StackPanel stackPanelCh1DBPerDiv;
        /// <summary>
        /// Shares ch1DeltaV_Click with ch1MarkerResizedWindow.
        /// </summary>
        internal Button ch1DeltaV;
        /// <summary>
        /// ch1More and ch1Less share their handlers with ch1vMoreResizedWindow and
        /// ch1vLessResizedWindow, and ch1DbDiv sits between them.
        /// </summary>
        internal Button ch1More;
        internal Label ch1DbDiv;
        internal Button ch1Less;
        internal StackPanel stackPanelCh1RefLevel;
        internal Label labelCh1ReferenceLevel1;
        /// <summary>
        /// ch1RangeMore and ch1RangeLess share handlers with ch1RangeMoreResizedWindow and
        /// ch1RangeLessResizedWindow in stackPanelCh1Ref.
        /// </summary>
        internal Button ch1RangeMore;
        internal Label ch1Range;
        internal Button ch1RangeLess;
        internal StackPanel stackPane2Ch1Info;
        internal StackPanel stackPanelCh1Probe;
        internal StackPanel stackPanelCh1ProbeSettting;
        /// <summary>
        /// Shares buttonCh1Probe_Click with the probeSettingResizedWindowCh1 menu item.
        /// </summary>
        internal Button buttonCh1Probe;
        internal Label labelCh1ProbeSetting;
        internal StackPanel stackPanelCh1ProbeVA;
        /// <summary>
        /// The V and A probe buttons share their handlers with VProbeResizedWindowCh1 and
        /// IProbeResizedWindowCh1. The resized item is named I, but it uses the A handler.
        /// </summary>
        internal Button buttonCh1VProbe;
        internal Button buttonCh1AProbe;
        internal StackPanel stackPanelCh1Amplitude;
        internal Label LabelCh1Amplitude0;
        internal Label ch1PeakVoltageLabel;
        internal StackPanel stackPanelCh1Freq;
        internal Label LabelCh1Freq0;
        internal Label ch1Frequency;
        internal Border borderSpanAndCenter;
        internal StackPanel stackPanelFreqSpanAndCenterAndEverything;
        internal StackPanel stackPanelSpanAndCenter;
        internal StackPanel stackPanelCenterFreq;
        internal Label labelCenter;
        /// <summary>
        /// Both KeyDown and TextChanged are subscribed, so handlers run on each edit as well as on
        /// key presses. textBoxCenterFrequencyResizedWindow has its own separate pair of handlers.
        /// </summary>
        internal TextBox textBoxCenterFrequency;
        internal StackPanel stackPanelFreqSpan;
        internal Label labelSpan;
        /// <summary>
        /// Wired the same way as the center box, with KeyDown and TextChanged, and its resized
        /// counterpart TextBoxSpanResizedWindow has its own handlers.
        /// </summary>
        internal TextBox TextBoxSpanFrequency;
        internal StackPanel stackPanelNyquistLabel;
        internal Label labelNyquistTitle;
        internal StackPanel stackPanelNyquist;
        /// <summary>
        /// The decrease and increase buttons share their handlers with the
        /// buttonDecreaseNyquistResizedWindow and buttonIncreaseNyquistResizedWindow buttons.
        /// </summary>
        internal Button buttonDecreaseNyquist;
        internal Label labelNyquist;
        internal Button buttonIncreaseNyquist;
        internal Border borderCh2;
        internal StackPanel stackPanelCh2Everything;
        internal StackPanel stackPanelCh2On;
        /// <summary>
        /// Channel 2 controls mirror channel 1 one for one, subscribing ch2-named handlers and
        /// pairing with the ch2 resized-layout controls in the same way.
        /// </summary>
        internal Button ch2;
        /// <summary>
        /// Like channel 1, this combo box and Ch2FFtWindowsResizedWindow have separate
        /// SelectionChanged handlers.
        /// </summary>
        internal ComboBox Ch2FFtWindows;
        internal StackPanel stackPanelCh2Adjustments;
        internal StackPanel stackPanelCh2DBPerDiv;
        internal Button ch2DeltaV;
        internal Button ch2More;
        internal Label ch2DbDiv;
        internal Button ch2Less;
        internal StackPanel stackPanelCh2RefLevel;
        internal Label labelCh2ReferenceLevel1;
        internal Button ch2RangeMore;
        internal Label ch2Range;
        internal Button ch2RangeLess;
        internal StackPanel stackPane2Ch2Info;
        internal StackPanel stackPanelCh2Probe;
        internal StackPanel stackPanelCh2ProbeSettting;
        internal Button buttonCh2Probe;
        internal Label labelCh2ProbeSetting;
        internal StackPanel stackPanelCh2ProbeVA;
        internal Button buttonCh2VProbe;
        internal Button buttonCh2AProbe;
        internal StackPanel stackPanelCh2Amplitude;
        internal Label LabelCh2Amplitude0;
        internal Label ch2PeakVoltageLabel;
        internal StackPanel stackPanelCh2Freq;
        internal Label LabelCh2Freq0;
        internal Label ch2Frequency;
        internal StackPanel stackPanelFrequencyEverything;
        internal Border borderFrequencyEverything;
        internal StackPanel stackPanelFreqEverything;
        internal StackPanel stackPanelFreqlabelsEverything;
        internal Label labelStartFreq;
        internal Label labelFeqDiv;
        internal Label labelStopFreq;
        internal StackPanel stackPanelRBWZoom;
        internal StackPanel stackPanelRBW;
        /// <summary>
        /// buttonFFTResLess and buttonFFTResMore share their handlers with their ResizedWindow
        /// counterparts in the bottom bar.
        /// </summary>
        internal Button buttonFFTResLess;
        internal Label LabelFFTResolution;
        internal Button buttonFFTResMore;
        internal StackPanel stackPanelZoom;
        /// <summary>
        /// buttonZoomIn, buttonMeasureFreq and buttonZoomOut share their handlers with
        /// buttonZoomInResizedWindow, buttonMarkerResizedWindow and buttonZoomOutResizedWindow. The
        /// marker button uses buttonMeasureFreq_Click.
        /// </summary>
        internal Button buttonZoomIn;
        internal Button buttonMeasureFreq;
        internal Button buttonZoomOut;
        internal Border borderSampling;
        internal StackPanel stackPanelAllSampling;
        internal StackPanel stackPanelSampling;
        /// <summary>
        /// The regular-sampling, history, averages and peak-hold buttons each share a handler with
        /// the matching button in the resized sampling group.
        /// </summary>
        internal Button buttonRegularSampling;
        internal Button buttonHistory;
        internal StackPanel stackPanelAverage;
        internal Button buttonChangeTheNumberOfDisplayAverages;
        internal Button buttonPeakHold;
        internal StackPanel stackPanelNumberOfSamples;
        internal Label LabeNumberOfsampling;
        /// <summary>
        /// Has KeyDown and TextChanged handlers that are not shared with
        /// textBoxNumberOfAveragesResizedWindow, which has its own pair.
        /// </summary>
        internal TextBox textBoxNumberOfAverages;
        internal StackPanel stackPanelBottomResizedWindow;
        internal Border borderRunAndStopResizedWindow;
        internal StackPanel stackPanelRunAndStopResizedWindow;
        internal Button buttonStopResizedWindow;
        internal Label labelStopResizedWindow;
        internal Border borderFreqResolutionResizedWindow;
        internal StackPanel stackPanelRBWResizedWindow;
        internal Button buttonFFTResLessResizedWindow;
        internal Label LabelFFTResolutionResizedWindow;
        internal Button buttonFFTResMoreResizedWindow;
        internal Border borderZoomResizedWindow;
        internal StackPanel stackPanelZoomResizedWindow;
        internal Button buttonZoomInResizedWindow;
        internal Button buttonMarkerResizedWindow;
        internal Button buttonZoomOutResizedWindow;
        internal Border borderTimeResizedWindow;
        internal Border borderCh1VoltageResizedWindow;
        internal StackPanel stackPanelCh1VoltageResizedWindow;
        internal Button ch1MarkerResizedWindow;
        internal Button ch1vLessResizedWindow;
        internal Label ch1_volt_divResizedWindow;
        internal Button ch1vMoreResizedWindow;
        internal ComboBox Ch1FFtWindowsResizedWindow;
        internal Border borderCh2VoltageResizedWindow;
        internal StackPanel stackPanelCh2VoltageResizedWindow;
        internal Button ch2MarkerResizedWindow;
        internal Button ch2vLessResizedWindow;
        internal Label ch2_volt_divResizedWindow;
        internal Button ch2vMoreResizedWindow;
        internal ComboBox Ch2FFtWindowsResizedWindow;
        internal StackPanel stackPanelTopResizedWindow;
        internal Border borderChannelsResizedWindow;
        internal StackPanel stackPanelCh1ResizedWindow;
        /// <summary>
        /// buttonCh1 and buttonCh2 use buttonCh1_Click and buttonCh2_Click. These differ from the
        /// ch1_Click and ch2_Click used by ch1, ch2 and the channel menu items.
        /// </summary>
        internal Button buttonCh1;
        internal Border borderCh2ResizedWindow;
        internal StackPanel stackPanelCh2ResizedWindow;
        internal Button buttonCh2;
        internal Border borderSpanAndCenterResizedWindow;
        internal StackPanel stackPanelCenterFreqResizedWindow;
        internal Label labelCenterResizedWindow;
        internal TextBox textBoxCenterFrequencyResizedWindow;
        internal Border borderFreqSpanResizedWindow;
        internal StackPanel stackPanelFreqSpanResizedWindow;
        internal Label labelSpanResizedWindow;
        internal TextBox TextBoxSpanResizedWindow;
        internal Border borderNyquistResizedWindow;
        internal StackPanel stackPanelNyquistResizedWindow;
        internal Button buttonDecreaseNyquistResizedWindow;
        internal Label labelNyquistResizedWindow;
        internal Button buttonIncreaseNyquistResizedWindow;
        /// <summary>
        /// The menu itself gets no handler; only its four items are wired, to the channel 1 on/off,
        /// V probe, A probe and probe-setting handlers.
        /// </summary>
        internal Menu menuCh1;
        internal MenuItem ch1ResizedWindow;
        internal MenuItem VProbeResizedWindowCh1;
        internal MenuItem IProbeResizedWindowCh1;
        internal MenuItem probeSettingResizedWindowCh1;
        internal Menu menuCh2;
        internal MenuItem ch2ResizedWindow;
        internal MenuItem VProbeResizedWindowCh2;
        internal MenuItem IProbeResizedWindowCh2;
        internal MenuItem probeSettingResizedWindowCh2;
        /// <summary>
        /// Opened through the files button, which uses files_Click. Its items reuse the
        /// utility-panel handlers, except removeRefrenceResizedWindow.
        /// </summary>
        internal Menu filesUtility;
        internal MenuItem recallSettingsResizedWindow;
        internal MenuItem saveSettingsResizedWindow;
        internal MenuItem saveDataResizedWindow;
        internal MenuItem saveRefrenceResizedWindow;
        internal MenuItem recallRefrenceResizedWindow;
        /// <summary>
        /// The only files-menu item with a handler of its own, removeRefrenceResizedWindow_Click.
        /// No normal-layout button is subscribed to it.
        /// </summary>
        internal MenuItem removeRefrenceResizedWindow;
        internal MenuItem savePlotResizedWindow;
        internal MenuItem recallPlotResizedWindow;
        internal MenuItem printResizedWindow;
        /// <summary>
        /// Its items reuse the menuOptions handlers, for colors, channel on top and the level
        /// units, and exitResizedWindow uses exit_Click. fineGrid has no counterpart here.
        /// </summary>
        internal Menu menuResizedWindowOptions;
        internal MenuItem gridColorResizedWindow;
        internal MenuItem chOnTopResizedWindow;
        internal MenuItem screenColorResizedWindow;
        internal MenuItem ch1ColorResizedWindow;
        internal MenuItem ch2ColorResizedWindow;
        internal MenuItem DBVResizedWindow;
        internal MenuItem DBuResizedWindow;
        internal MenuItem DBuVResizedWindow;
        internal MenuItem DBuWResizedWindow;
        internal MenuItem VRMSResizedWindow;
        internal MenuItem DBM50ResizedWindow;
        internal MenuItem DBM600ResizedWindow;
        internal MenuItem exitResizedWindow;
        internal Border borderUtilityResizedWindow;
        internal StackPanel stackPanelUtilityResizedWindow;
        /// <summary>
        /// In the resized utility panel, only files and displayResizedWindow have handlers that no
        /// normal-layout button uses.
        /// </summary>
        internal Button files;
        internal Button displayResizedWindow;
        internal Button calibrateResizedWindow;
        internal Button buttonResetResizedWindow;
        internal Button buttonAutosetResizedWindow;
        internal Button Measurements;
        internal Button helpResizedWindow;
        internal Border borderSamplingResizedWindow;
        internal StackPanel stackPanelAllSamplingResizedWindow;
        internal StackPanel stackPanelSamplingResizedWindow;
        internal Button buttonRegularSamplingResizedWindow;
        internal Button HistoryResizedWindow;
        internal Label LabeNumberOfsamplingResizedWindow;
        internal StackPanel stackPanelAverageResizedWindow;
        internal Button buttonChangeTheNumberOfDisplayAveragesResizedWindow;
        internal Button buttonPeakHoldResizedWindow;
        internal TextBox textBoxNumberOfAveragesResizedWindow;
        internal StackPanel stackPanelCompanyLogo;
        internal System.Windows.Controls.Image logo;
        internal StackPanel stackPanelCompanyName;
        internal Label labelCompanyName;
        internal Label labelBlackboard;
        /// <summary>
        /// This panel holds a unit label plus ten level labels, labelv0Ch1 through labelv9Ch1.
        /// </summary>
        internal StackPanel stackPanelCh1VoltDivLabels;
        internal Label labelUnitCh1;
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
        /// <summary>
        /// Holds the same set of eleven labels as channel 1, for channel 2.
        /// </summary>
        internal StackPanel stackPanelCh2VoltDivLabels;
        internal Label labelUnitCh2;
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
        /// <summary>
        /// Holds eleven frequency labels, labelt0 through labelt10, one more than each channel's
        /// level-label count.
        /// </summary>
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
        /// <summary>
        /// Has a MouseLeave handler, menuOptions_MouseLeave, in addition to its items' Click
        /// handlers.
        /// </summary>
        internal Menu menuOptions;
        internal MenuItem chOnTop;
        internal MenuItem screenColor;
        internal MenuItem gridColor;
        internal MenuItem ch1Color;
        internal MenuItem ch2Color;
        /// <summary>
        /// Appears only in menuOptions; the resized options menu has no fine-grid item.
        /// </summary>
        internal MenuItem fineGrid;
        internal MenuItem VRMS;
        internal MenuItem DBV;
        internal MenuItem DBu;
        internal MenuItem DBuV;
        internal MenuItem DBuW;
        internal MenuItem DBM50;
        internal MenuItem DBM600;
        internal MenuItem exit;
        /// <summary>
        /// Holds the ResizedWindow range buttons for channel 1 around the ch1Ref label. They reuse
        /// ch1RangeLess_Click and ch1RangeMore_Click.
        /// </summary>
        internal StackPanel stackPanelCh1Ref;
        internal Button ch1RangeLessResizedWindow;
        internal Label ch1Ref;
        internal Button ch1RangeMoreResizedWindow;
        /// <summary>
        /// The channel 2 counterpart of stackPanelCh1Ref, wired to ch2RangeLess_Click and
        /// ch2RangeMore_Click.
        /// </summary>
        internal StackPanel stackPanelCh2Ref;
        internal Button ch2RangeLessResizedWindow;
        internal Label ch2Ref;
        internal Button ch2RangeMoreResizedWindow;
        /// <summary>
        /// Its MouseLeave handler is named probeOption_MouseLeave, without the trailing s.
        /// </summary>
        internal Menu probeOptions;
        /// <summary>
        /// Each of the sixteen items from pp01 through p1000 has its own Click handler named after
        /// the item. None of them shares a handler with another control.
        /// </summary>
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

        // Creates the named elements of the window and hooks up their handlers
        private void InitializeComponent()
        {
            // Window
            spectrumWindow = this;
            SizeChanged += spectrumWindow_SizeChanged;
            MouseLeftButtonDown += spectrumWindowMouseLeftButtonDown;
            Closed += spectrumWindow_Closed;

            mainGrid = new Grid();
            Content = mainGrid;

            // Screen
            borderScreen = new Border();
            gridImage = new System.Windows.Controls.Image();
            spb = new bitmapSAPlotter();
            m = new SpectrumAnalyzerMouse();

            // Utility buttons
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
            buttonSaveData = new Button();
            buttonSaveData.Click += buttonSaveData_Click;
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

            // Title bar
            borderTitleBar = new Border();
            borderTitleBar.MouseMove += borderTitleBar_MouseMove;
            stackPanelresizingTheWindow = new StackPanel();
            imageIcon = new System.Windows.Controls.Image();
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

            // Channel 1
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

            // Span and center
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

            // Channel 2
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

            // Frequency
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

            // Sampling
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

            // Resized window, bottom bar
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

            // Resized window, top bar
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

            // Resized window, channel menus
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

            // Resized window, files menu
            filesUtility = new Menu();
            recallSettingsResizedWindow = new MenuItem();
            recallSettingsResizedWindow.Click += recallSetting_Click;
            saveSettingsResizedWindow = new MenuItem();
            saveSettingsResizedWindow.Click += saveSetting_Click;
            saveDataResizedWindow = new MenuItem();
            saveDataResizedWindow.Click += buttonSaveData_Click;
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

            // Resized window, display options menu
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

            // Resized window, utility buttons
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

            // Resized window, sampling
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

            // Logo
            stackPanelCompanyLogo = new StackPanel();
            logo = new System.Windows.Controls.Image();
            stackPanelCompanyName = new StackPanel();
            labelCompanyName = new Label();
            labelBlackboard = new Label();

            // Channel 1 division labels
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

            // Channel 2 division labels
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

            // Frequency division labels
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

            // Options menu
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

            // Reference levels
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

            // Probe menu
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
