namespace DorroVex
{
    using DorroVex;
    using CyUSB;
    using Microsoft.Win32;
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Printing;
    using System.Runtime;
    using System.Runtime.Versioning;
    using System.Security.Cryptography;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;


    public partial class VNA : Window, IComponentConnector
    {
        /// <summary>
        /// numberOfCalPoints is 1000. calValueFrequency has room for 2000 entries, and the two
        /// 50-ohm tables have room for 200 each. Any loop bounded by numberOfCalPoints must stay
        /// inside the array it indexes.
        /// </summary>
        private static int numberOfCalPoints = 0x3e8;
        private static double[] fiftyOhmsGainCalValues = new double[200];
        private static double[] fiftyOhmsPhaseCalValues = new double[200];
        /// <summary>
        /// 0x7d0 is 2000 entries.
        /// </summary>
        private static double[] calValueFrequency = new double[0x7d0];
        /// <summary>
        /// Starts true, so the window begins in the state of having no sweep in progress.
        /// </summary>
        public static bool graphIscomplete = true;
        /// <summary>
        /// The default amplitude equals maxSweepAmp (2.0). A sweep started with no user entry runs
        /// at the top of the allowed range.
        /// </summary>
        public static double defaultAmplitude = 2.0;
        /// <summary>
        /// The sweep limits run from 1 Hz to 150 MHz (1.5e+08). Start and stop entries are expected
        /// to lie within this span.
        /// </summary>
        public static double maxFrequency = 1.5e+08;
        public static double minFrequency = 1.0;
        public static double gainPlotTopScale = 10.0;
        public static double phasePlotTopScale = 225.0;
        public static double resistancePlotTopScale = 1000.0;
        public static double capacitancePlotTopScale = 20000.0;
        public static double inductancePlotTopScale = 20000.0;
        /// <summary>
        /// The initial plot runs from 1 MHz to 10 MHz, one decade. startingFrequency holds the same
        /// 1 MHz start value separately.
        /// </summary>
        public static double plotStartFrequency = 1e+06;
        public static double stopFrequency = 1e+07;
        private static double startingFrequency = 1e+06;
        public static bool windowResizingIstakingPlaceForTheMouse = false;
        /// <summary>
        /// Both screen dimensions and refSignal are sized from SignalGenerator.numData. Changing
        /// that count resizes the plot area and the reference buffer together.
        /// </summary>
        public static int screenWidth = SignalGenerator.numData;
        public static int screenHeight = SignalGenerator.numData;
        public static double gainRange = 100.0;
        public static double phaseRange = 450.0;
        /// <summary>
        /// Sweep amplitude is kept between 0.05 and 2.0, and defaultAmplitude sits at the upper
        /// bound.
        /// </summary>
        public static double maxSweepAmp = 2.0;
        public static double minSweepAmp = 0.05;
        public static int[] refSignal = new int[SignalGenerator.numData];
        /// <summary>
        /// gainC and phaseC start equal to the S11 colours (#ffff00 and #00ffff), so the first
        /// traces drawn use the S11 pair.
        /// </summary>
        public static System.Windows.Media.Color gainC = ColorConverter.getColor("#ffff00");
        public static System.Windows.Media.Color phaseC = ColorConverter.getColor("#00ffff");
        private static System.Windows.Media.Color gainCS11 = ColorConverter.getColor("#ffff00");
        private static System.Windows.Media.Color phaseCS11 = ColorConverter.getColor("#00ffff");
        private static System.Windows.Media.Color gainCS21 = ColorConverter.getColor("#Fea801");
        private static System.Windows.Media.Color phaseCS21 = ColorConverter.getColor("#44ee24");
        private static System.Windows.Media.Color gainCS22 = ColorConverter.getColor("#ea07fe");
        private static System.Windows.Media.Color phaseCS22 = ColorConverter.getColor("#9baffe");
        /// <summary>
        /// These two use the eight-digit form with alpha first, while the other colours are
        /// six-digit RGB.
        /// </summary>
        private static System.Windows.Media.Color gainCS12 = ColorConverter.getColor("#FFFFD993");
        private static System.Windows.Media.Color phaseCS12 = ColorConverter.getColor("#FFD9A1FF");

        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            // Each id binds one named element of the window's markup to its field and, for most,
            // hooks its event handlers. The ids must stay in step with the markup: a shifted
            // number hands this method an element of another type, and the cast throws
            // InvalidCastException.
            switch(connectionId)
            {
                // Case 1 is the window itself. Resize, title-bar drag and close handling are all
                // attached to this one instance.
                case 1:
                    this.VNAWindow = (VNA) target;
                    this.VNAWindow.SizeChanged += new SizeChangedEventHandler(this.VNAWindow_SizeChanged);
                    this.VNAWindow.MouseLeftButtonDown += new MouseButtonEventHandler(this.VNAWindowMouseLeftButtonDown);
                    this.VNAWindow.Closed += new EventHandler(this.VNAWindow_Closed);
                    return;

                case 2:
                    this.mainGrid = (Grid) target;
                    return;

                case 3:
                    this.borderScreen = (Border) target;
                    return;

                case 4:
                    this.gridImg = (Grid) target;
                    return;

                case 5:
                    this.imagePlotGrid = (System.Windows.Controls.Image) target;
                    return;

                case 6:
                    this.mVNA = (VNAMouse) target;
                    return;

                case 7:
                    this.textBlockCal = (TextBlock) target;
                    return;

                case 8:
                    this.borderTitleBar = (Border) target;
                    this.borderTitleBar.MouseMove += new MouseEventHandler(this.borderTitleBar_MouseMove);
                    return;

                case 9:
                    this.stackPanelresizingTheWindow = (StackPanel) target;
                    return;

                case 10:
                    this.imageIcon = (System.Windows.Controls.Image) target;
                    return;

                case 11:
                    this.labelModelNumber = (System.Windows.Controls.Label) target;
                    return;

                case 12:
                    this.labelTime = (System.Windows.Controls.Label) target;
                    return;

                case 13:
                    this.buttonMinimize = (Button) target;
                    this.buttonMinimize.Click += new RoutedEventHandler(this.buttonMinimize_Click);
                    return;

                case 14:
                    this.buttonMaximize = (Button) target;
                    this.buttonMaximize.Click += new RoutedEventHandler(this.buttonMaximize_Click);
                    return;

                case 15:
                    this.buttonXout = (Button) target;
                    this.buttonXout.Click += new RoutedEventHandler(this.buttonXout_Click);
                    return;

                case 0x10:
                    this.stackPanelBottomResizedWindow = (StackPanel) target;
                    return;

                case 0x11:
                    this.stackPanelStartAndStartSweep = (StackPanel) target;
                    return;

                case 0x12:
                    this.buttonStartSweep = (Button) target;
                    this.buttonStartSweep.Click += new RoutedEventHandler(this.buttonStartSweep_Click);
                    return;

                case 0x13:
                    this.buttonInfiniteLoop = (Button) target;
                    this.buttonInfiniteLoop.Click += new RoutedEventHandler(this.buttonInfiniteLoop_Click);
                    return;

                case 20:
                    this.buttonStopSweep = (Button) target;
                    this.buttonStopSweep.Click += new RoutedEventHandler(this.buttonStopSweep_Click);
                    return;

                case 0x15:
                    this.buttonStop = (Button) target;
                    this.buttonStop.Click += new RoutedEventHandler(this.buttonStop_Click);
                    return;

                case 0x16:
                    this.stackPanelSignalFrequencyLabel = (StackPanel) target;
                    return;

                case 0x17:
                    this.labelSignalFrequencyTitle = (System.Windows.Controls.Label) target;
                    return;

                case 0x18:
                    this.labelSignalFrequency = (System.Windows.Controls.Label) target;
                    return;

                case 0x19:
                    this.labelProgressBar = (System.Windows.Controls.Label) target;
                    return;

                case 0x1a:
                    this.stackPanelMarkers = (StackPanel) target;
                    return;

                case 0x1b:
                    this.labelMarkers = (System.Windows.Controls.Label) target;
                    return;

                // The button named buttonFreq is wired to buttonMeasureFreq_Click. The handler
                // name differs from the field name, so search by handler when tracing this button.
                case 0x1c:
                    this.buttonFreq = (Button) target;
                    this.buttonFreq.Click += new RoutedEventHandler(this.buttonMeasureFreq_Click);
                    return;

                case 0x1d:
                    this.buttonGainZoomIn = (Button) target;
                    this.buttonGainZoomIn.Click += new RoutedEventHandler(this.buttonGainZoomIn_Click);
                    return;

                // buttonGain and buttonPhase reuse the channel handlers ch1DeltaV_Click and
                // ch2DeltaV_Click, so gain maps to channel 1 and phase to channel 2.
                case 30:
                    this.buttonGain = (Button) target;
                    this.buttonGain.Click += new RoutedEventHandler(this.ch1DeltaV_Click);
                    return;

                case 0x1f:
                    this.buttonGainZoomOut = (Button) target;
                    this.buttonGainZoomOut.Click += new RoutedEventHandler(this.buttonGainZoomOut_Click);
                    return;

                case 0x20:
                    this.buttonPhaseZoomIn = (Button) target;
                    this.buttonPhaseZoomIn.Click += new RoutedEventHandler(this.buttonPhaseZoomIn_Click);
                    return;

                case 0x21:
                    this.buttonPhase = (Button) target;
                    this.buttonPhase.Click += new RoutedEventHandler(this.ch2DeltaV_Click);
                    return;

                case 0x22:
                    this.buttonPhaseZoomOut = (Button) target;
                    this.buttonPhaseZoomOut.Click += new RoutedEventHandler(this.buttonPhaseZoomOut_Click);
                    return;

                case 0x23:
                    this.filesUtility = (Menu) target;
                    return;

                // The save, recall and remove reference items use the same handlers as the save
                // and load reference buttons, so a change to either handler affects both ways in.
                case 0x24:
                    this.saveRefrenceResizedWindow = (MenuItem) target;
                    this.saveRefrenceResizedWindow.Click += new RoutedEventHandler(this.buttonSaveRef_Click);
                    return;

                case 0x25:
                    this.recallRefrenceResizedWindow = (MenuItem) target;
                    this.recallRefrenceResizedWindow.Click += new RoutedEventHandler(this.buttonLoadRef_Click);
                    return;

                case 0x26:
                    this.removeRefrenceResizedWindow = (MenuItem) target;
                    this.removeRefrenceResizedWindow.Click += new RoutedEventHandler(this.removeRefrenceResizedWindow_Click);
                    return;

                case 0x27:
                    this.savePlotResizedWindow = (MenuItem) target;
                    this.savePlotResizedWindow.Click += new RoutedEventHandler(this.savePlot_Click);
                    return;

                case 40:
                    this.recallPlotResizedWindow = (MenuItem) target;
                    this.recallPlotResizedWindow.Click += new RoutedEventHandler(this.openPlot_Click);
                    return;

                case 0x29:
                    this.saveSettingsResizedWindow = (MenuItem) target;
                    this.saveSettingsResizedWindow.Click += new RoutedEventHandler(this.saveSetting_Click);
                    return;

                case 0x2a:
                    this.recallSettingsResizedWindow = (MenuItem) target;
                    this.recallSettingsResizedWindow.Click += new RoutedEventHandler(this.recallSetting_Click);
                    return;

                case 0x2b:
                    this.saveData = (MenuItem) target;
                    this.saveData.Click += new RoutedEventHandler(this.saveData_Click);
                    return;

                case 0x2c:
                    this.printResizedWindow = (MenuItem) target;
                    this.printResizedWindow.Click += new RoutedEventHandler(this.print_Click);
                    return;

                case 0x2d:
                    this.menuResizedWindowOptions = (Menu) target;
                    return;

                case 0x2e:
                    this.removeGain = (MenuItem) target;
                    this.removeGain.Click += new RoutedEventHandler(this.removeGain_Click);
                    return;

                case 0x2f:
                    this.removePhase = (MenuItem) target;
                    this.removePhase.Click += new RoutedEventHandler(this.removePhase_Click);
                    return;

                case 0x30:
                    this.gridColorResizedWindow = (MenuItem) target;
                    this.gridColorResizedWindow.Click += new RoutedEventHandler(this.gridColor_Click);
                    return;

                case 0x31:
                    this.screenColorResizedWindow = (MenuItem) target;
                    this.screenColorResizedWindow.Click += new RoutedEventHandler(this.screenColor_Click);
                    return;

                case 50:
                    this.ch1ColorResizedWindow = (MenuItem) target;
                    this.ch1ColorResizedWindow.Click += new RoutedEventHandler(this.ch1Color_Click);
                    return;

                case 0x33:
                    this.ch2ColorResizedWindow = (MenuItem) target;
                    this.ch2ColorResizedWindow.Click += new RoutedEventHandler(this.ch2Color_Click);
                    return;

                case 0x34:
                    this.fineGrid = (MenuItem) target;
                    this.fineGrid.Click += new RoutedEventHandler(this.fineGrid_Click);
                    return;

                case 0x35:
                    this.exitResizedWindow = (MenuItem) target;
                    this.exitResizedWindow.Click += new RoutedEventHandler(this.exit_Click);
                    return;

                case 0x36:
                    this.stackPanelUtilityResizedWindow = (StackPanel) target;
                    return;

                case 0x37:
                    this.files = (Button) target;
                    this.files.Click += new RoutedEventHandler(this.files_Click);
                    return;

                case 0x38:
                    this.displayResizedWindow = (Button) target;
                    this.displayResizedWindow.Click += new RoutedEventHandler(this.buttonResizedWindowOptions_Click);
                    return;

                case 0x39:
                    this.buttonResetResizedWindow = (Button) target;
                    this.buttonResetResizedWindow.Click += new RoutedEventHandler(this.resetButton_Click);
                    return;

                case 0x3a:
                    this.calibrateResizedWindow = (Button) target;
                    this.calibrateResizedWindow.Click += new RoutedEventHandler(this.buttonCalibrate_Click);
                    return;

                case 0x3b:
                    this.buttonSetUpInstructions = (Button) target;
                    this.buttonSetUpInstructions.Click += new RoutedEventHandler(this.buttonSetUpInstructions_Click);
                    return;

                case 60:
                    this.helpResizedWindow = (Button) target;
                    this.helpResizedWindow.Click += new RoutedEventHandler(this.help_Click);
                    return;

                case 0x3d:
                    this.stackPanelPhaseAndGain = (StackPanel) target;
                    return;

                case 0x3e:
                    this.stackPanelSParameters = (StackPanel) target;
                    return;

                case 0x3f:
                    this.buttonS11 = (Button) target;
                    this.buttonS11.Click += new RoutedEventHandler(this.buttonS11_Click);
                    return;

                case 0x40:
                    this.buttonS11Gain = (Button) target;
                    this.buttonS11Gain.Click += new RoutedEventHandler(this.buttonS11Gain_Click);
                    return;

                case 0x41:
                    this.buttonS11Phase = (Button) target;
                    this.buttonS11Phase.Click += new RoutedEventHandler(this.buttonS11Phase_Click);
                    return;

                case 0x42:
                    this.buttonS21 = (Button) target;
                    this.buttonS21.Click += new RoutedEventHandler(this.buttonS21_Click);
                    return;

                case 0x43:
                    this.buttonS21Gain = (Button) target;
                    this.buttonS21Gain.Click += new RoutedEventHandler(this.buttonS21Gain_Click);
                    return;

                case 0x44:
                    this.buttonS21Phase = (Button) target;
                    this.buttonS21Phase.Click += new RoutedEventHandler(this.buttonS21Phase_Click);
                    return;

                case 0x45:
                    this.buttonS22 = (Button) target;
                    this.buttonS22.Click += new RoutedEventHandler(this.buttonS22_Click);
                    return;

                case 70:
                    this.buttonS22Gain = (Button) target;
                    this.buttonS22Gain.Click += new RoutedEventHandler(this.buttonS22Gain_Click);
                    return;

                case 0x47:
                    this.buttonS22Phase = (Button) target;
                    this.buttonS22Phase.Click += new RoutedEventHandler(this.buttonS22Phase_Click);
                    return;

                case 0x48:
                    this.buttonS12 = (Button) target;
                    this.buttonS12.Click += new RoutedEventHandler(this.buttonS12_Click);
                    return;

                case 0x49:
                    this.buttonS12Gain = (Button) target;
                    this.buttonS12Gain.Click += new RoutedEventHandler(this.buttonS12Gain_Click);
                    return;

                case 0x4a:
                    this.buttonS12Phase = (Button) target;
                    this.buttonS12Phase.Click += new RoutedEventHandler(this.buttonS12Phase_Click);
                    return;

                case 0x4b:
                    this.buttonSmithChart = (Button) target;
                    this.buttonSmithChart.Click += new RoutedEventHandler(this.buttonSmithChart_Click);
                    return;

                case 0x4c:
                    this.buttonSmithZ = (Button) target;
                    this.buttonSmithZ.Click += new RoutedEventHandler(this.buttonSmithZ_Click);
                    return;

                case 0x4d:
                    this.buttonSmithY = (Button) target;
                    this.buttonSmithY.Click += new RoutedEventHandler(this.buttonSmithY_Click);
                    return;

                case 0x4e:
                    this.stackPanelCompanyLogo = (StackPanel) target;
                    return;

                case 0x4f:
                    this.logo = (System.Windows.Controls.Image) target;
                    return;

                case 80:
                    this.stackPanelCompanyName = (StackPanel) target;
                    return;

                case 0x51:
                    this.labelCompanyName = (System.Windows.Controls.Label) target;
                    return;

                case 0x52:
                    this.labelBlackboard = (System.Windows.Controls.Label) target;
                    return;

                case 0x53:
                    this.stackPanelCh1VoltDivLabels = (StackPanel) target;
                    return;

                case 0x54:
                    this.labelv0Ch1 = (System.Windows.Controls.Label) target;
                    return;

                case 0x55:
                    this.labelv1Ch1 = (System.Windows.Controls.Label) target;
                    return;

                case 0x56:
                    this.labelv2Ch1 = (System.Windows.Controls.Label) target;
                    return;

                case 0x57:
                    this.labelv3Ch1 = (System.Windows.Controls.Label) target;
                    return;

                case 0x58:
                    this.labelv4Ch1 = (System.Windows.Controls.Label) target;
                    return;

                case 0x59:
                    this.labelv5Ch1 = (System.Windows.Controls.Label) target;
                    return;

                case 90:
                    this.labelv6Ch1 = (System.Windows.Controls.Label) target;
                    return;

                case 0x5b:
                    this.labelv7Ch1 = (System.Windows.Controls.Label) target;
                    return;

                case 0x5c:
                    this.labelv8Ch1 = (System.Windows.Controls.Label) target;
                    return;

                case 0x5d:
                    this.labelv9Ch1 = (System.Windows.Controls.Label) target;
                    return;

                case 0x5e:
                    this.labelv10Ch1 = (System.Windows.Controls.Label) target;
                    return;

                case 0x5f:
                    this.stackPanelCh2VoltDivLabels = (StackPanel) target;
                    return;

                case 0x60:
                    this.labelv0Ch2 = (System.Windows.Controls.Label) target;
                    return;

                case 0x61:
                    this.labelv1Ch2 = (System.Windows.Controls.Label) target;
                    return;

                case 0x62:
                    this.labelv2Ch2 = (System.Windows.Controls.Label) target;
                    return;

                case 0x63:
                    this.labelv3Ch2 = (System.Windows.Controls.Label) target;
                    return;

                case 100:
                    this.labelv4Ch2 = (System.Windows.Controls.Label) target;
                    return;

                case 0x65:
                    this.labelv5Ch2 = (System.Windows.Controls.Label) target;
                    return;

                case 0x66:
                    this.labelv6Ch2 = (System.Windows.Controls.Label) target;
                    return;

                case 0x67:
                    this.labelv7Ch2 = (System.Windows.Controls.Label) target;
                    return;

                case 0x68:
                    this.labelv8Ch2 = (System.Windows.Controls.Label) target;
                    return;

                case 0x69:
                    this.labelv9Ch2 = (System.Windows.Controls.Label) target;
                    return;

                case 0x6a:
                    this.labelv10Ch2 = (System.Windows.Controls.Label) target;
                    return;

                case 0x6b:
                    this.stackPanelFreqDivlabels = (StackPanel) target;
                    return;

                case 0x6c:
                    this.labelt0 = (System.Windows.Controls.Label) target;
                    return;

                case 0x6d:
                    this.labelt1 = (System.Windows.Controls.Label) target;
                    return;

                case 110:
                    this.labelt2 = (System.Windows.Controls.Label) target;
                    return;

                case 0x6f:
                    this.labelt3 = (System.Windows.Controls.Label) target;
                    return;

                case 0x70:
                    this.labelt4 = (System.Windows.Controls.Label) target;
                    return;

                case 0x71:
                    this.labelt5 = (System.Windows.Controls.Label) target;
                    return;

                case 0x72:
                    this.labelt6 = (System.Windows.Controls.Label) target;
                    return;

                case 0x73:
                    this.labelt7 = (System.Windows.Controls.Label) target;
                    return;

                case 0x74:
                    this.labelt8 = (System.Windows.Controls.Label) target;
                    return;

                case 0x75:
                    this.labelt9 = (System.Windows.Controls.Label) target;
                    return;

                case 0x76:
                    this.labelt10 = (System.Windows.Controls.Label) target;
                    return;

                case 0x77:
                    this.labelLogLastLabel = (System.Windows.Controls.Label) target;
                    return;

                case 120:
                    this.stackPanelAdjustments = (StackPanel) target;
                    return;

                case 0x79:
                    this.stackPanelSignal = (StackPanel) target;
                    return;

                case 0x7a:
                    this.TextBoxStartFreq = (System.Windows.Controls.TextBox) target;
                    return;

                case 0x7b:
                    this.buttonStartFrequencyUnit = (Button) target;
                    this.buttonStartFrequencyUnit.Click += new RoutedEventHandler(this.buttonStartFrequencyUnit_Click);
                    return;

                case 0x7c:
                    this.TextBoxStopFreq = (System.Windows.Controls.TextBox) target;
                    return;

                case 0x7d:
                    this.buttonStopFrequencyUnit = (Button) target;
                    this.buttonStopFrequencyUnit.Click += new RoutedEventHandler(this.buttonStopFrequencyUnit_Click);
                    return;

                case 0x7e:
                    this.labelInc = (System.Windows.Controls.Label) target;
                    return;

                case 0x7f:
                    this.TextBoxSweepResolution = (System.Windows.Controls.TextBox) target;
                    return;

                case 0x80:
                    this.stackPanelMeasurementsParameters = (StackPanel) target;
                    return;

                case 0x81:
                    this.labelAmplitude = (System.Windows.Controls.Label) target;
                    return;

                case 130:
                    this.TextBoxSweepAmplitude = (System.Windows.Controls.TextBox) target;
                    return;

                case 0x83:
                    this.labelAmplitudeUnit = (System.Windows.Controls.Label) target;
                    return;

                case 0x84:
                    this.stackpanelGainOffset = (StackPanel) target;
                    return;

                case 0x85:
                    this.labelOverloadUnderloadGainOrImpedance = (System.Windows.Controls.Label) target;
                    return;

                case 0x86:
                    this.increaseGainOffset = (Button) target;
                    this.increaseGainOffset.Click += new RoutedEventHandler(this.increaseGainOffset_Click);
                    return;

                case 0x87:
                    this.reduceGainOffset = (Button) target;
                    this.reduceGainOffset.Click += new RoutedEventHandler(this.reduceGainOffset_Click);
                    return;

                case 0x88:
                    this.stackpanelPhaseOffset = (StackPanel) target;
                    return;

                case 0x89:
                    this.labelOverloadUnderloadPhase = (System.Windows.Controls.Label) target;
                    return;

                case 0x8a:
                    this.increasePhaseOffset = (Button) target;
                    this.increasePhaseOffset.Click += new RoutedEventHandler(this.increasePhaseOffset_Click);
                    return;

                case 0x8b:
                    this.reducePhaseOffset = (Button) target;
                    this.reducePhaseOffset.Click += new RoutedEventHandler(this.reducePhaseOffset_Click);
                    return;
            }
            // Every matched case returns before this line, so _contentLoaded is set here only when
            // connectionId falls outside all the cases above.
            this._contentLoaded = true;
        }

        /// <summary>
        /// Unhooks update from timer.refresh once the owning window closes. Without this the timer
        /// event would still hold a delegate to this instance and call update after the window is
        /// gone.
        /// </summary>
        private void fx(object sender, RoutedEventArgs e)
        {
            // Window.GetWindow returns null when this element is not hosted in a window. In that
            // case no close hook is added and the subscription is never removed here.
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                // The delegate's parameters are named sender2 and e2 because sender and e are
                // already in scope from the enclosing method.
                window.Closed += delegate (object sender2, EventArgs e2) {
                    timer.refresh -= new EventHandler(this.update);
                };
            }
        }

        /// <summary>
        /// Holds one complex impedance value as its real and imaginary parts.
        /// </summary>
        private struct impedance
        {
            public double realPart;
            public double imgPart;
        }
    }
}
