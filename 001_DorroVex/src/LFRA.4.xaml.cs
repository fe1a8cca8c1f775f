using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO.Ports;
using System.Windows.Threading;
using System.Windows.Media.Effects;


namespace DorroVex
{
    /// <summary>
    /// Interaction logic for LFRA.xaml
    /// </summary>
    public partial class LFRA : Window
    {
        private void setTheOutputOfTheGeneratorTo0()
        {
            double ampl = 0;
            double offset = 0;

            updateTheDDSFrequency(1000000);

            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                stimulatingSignal[i] = 0;

            updateArbpoints();

            updateTheDDSFrequency(0);

            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;

            if (peakToPeakAmplitude > 0)
            {
                for (int i = 1; i < 11; i++)
                {
                    ampl = peakToPeakAmplitude - 0.1 * i * peakToPeakAmplitude;
                    getAmplitudeAndOffsetOfTheSignal(ampl, offset);
                }
            }
            else
            {
                getAmplitudeAndOffsetOfTheSignal(ampl, offset);
            }

            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;
        }

        #region getAmplitudeAndOffsetOfTheSignal
        ////////*********** getAmplitudeAndOffsetOfTheSignal ***********************///////////////////
        private void getAmplitudeAndOffsetOfTheSignal(double amp, double dc)
        {
            int fullScale = 7000;

            double masterReference = ArbitraryGenerator.masterRefrence;
            double DCoffset = 0;
            double DCamplitude = 0;
            double vopt = 0;

            if (inputImpedanceIs50)
            {
                DCoffset = 2.0 * dc;
                DCamplitude = 2.0 * amp;
            }
            else
            {
                DCoffset = dc;
                DCamplitude = amp;
            }

            double temp = 0;

            double tempOffset = 0;
            masterReference = ArbitraryGenerator.arbDacRefValue;
            temp = DCamplitude * ArbitraryGenerator.arbAmplitudeCorrectionFactor * ArbitraryGenerator.getAmplitudeCorrectionFactor();

            if (temp > 2000)
                gainRegister = false;
            else
                gainRegister = true;

            if ((previousGainRegister != gainRegister) || gainRegisterFirstSetting == true)
            {
                USBDevice.getDCGainregister(3, gainRegister);

                USBDevice.getDCGainregister(6, !(gainRegister));

                USBDevice.setDCGains();

                previousGainRegister = gainRegister;

                gainRegisterFirstSetting = false;
            }

            //**************** Offset Initialization ***********************

            tempOffset = DCoffset - 0.5 * DCamplitude;

            double fsVoltageRequiredForAmplitude = 1 - temp / fullScale;
            vopt = fsVoltageRequiredForAmplitude * masterReference;

            vopt = fsVoltageRequiredForAmplitude * masterReference;
            int data = 4096;
            int Arbdata = (int)(vopt / ArbitraryGenerator.masterRefrence * data);

            if (Arbdata > 4095) Arbdata = 4095;
            if (Arbdata < 0) Arbdata = 0;

            if ((Arbdata != previousAmplitudeq) || settingTheAndAmplitudeForTheFirstTime == true)
            {
                int AmplitudeQData = 40960 + Arbdata;

                USBDevice.dataOut[1] = 0x04;
                USBDevice.dataOut[0] = (byte)(AmplitudeQData / 0x100);
                USBDevice.dataOut[3] = (byte)(AmplitudeQData % 0x100);

                USBDevice.send();
                previousAmplitudeq = Arbdata;
                settingTheAndAmplitudeForTheFirstTime = false;
            }

            Arbdata = (int)(-(tempOffset * data / ArbitraryGenerator.calDacRange));
            Arbdata = (int)(Arbdata + ArbitraryGenerator.arbGenCalOffsetvalue);

            if (Arbdata > 4095) Arbdata = 4095;
            if (Arbdata < 0) Arbdata = 0;

            if ((Arbdata != previousOffsetq) || settingTheOffsetForTheFirstTime == true)
            {
                int OffsetQData = 57344 + Arbdata;

                USBDevice.dataOut[1] = 0x04;
                USBDevice.dataOut[0] = (byte)(OffsetQData / 0x100);
                USBDevice.dataOut[3] = (byte)(OffsetQData % 0x100);

                USBDevice.send();
                previousOffsetq = Arbdata;
                settingTheOffsetForTheFirstTime = false;
            }
        }
        #endregion

        #region sendSampleRate
        /////////*********** sendSampleRate ***********************///////
        private void sendSampleRate(double freq)
        {
            USBDevice.dataOut[1] = 0x2;
            USBDevice.dataOut[0] = 0x4;

            int fs = (int)(Math.Pow(2.0, 32.0) * freq / 480000000.0);

            USBDevice.babaislazy(fs);
            USBDevice.send();
        }
        #endregion

        #region Button_Click (for doimpedance and dogain)
        ////**********************Button_Click (for doimpedance and dogain)*******************////////////////////////
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            bodeAnalyzer.savedGain = null;
            graphIscomplete = true;
            Oscilloscope.ch1VDivIndex = 7;
            Oscilloscope.ch2VDivIndex = 7;
            Oscilloscope.getCh1USBdataForTheGainSettings();
            Oscilloscope.getCh2USBdataForTheGainSettings();
            Oscilloscope.changeGainsAndCalibrate();
            Oscilloscope.previousch1VDivIndex = 1000;
            Oscilloscope.previousch2VDivIndex = 1000;
            getSetUp();
            bodeAnalyzer.bodeResetIsDone = true;
        }
        #endregion

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/DorroVex;component/lfra.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.LFRAWindow = ((DorroVex.LFRA)(target));

                    #region Mouse double click on full screen, it goes to the resized window
                    this.LFRAWindow.SizeChanged += new SizeChangedEventHandler(LFRAWindow_SizeChanged);
                    #endregion

                    #region Mouse click on the Screen once it is resized
                    this.LFRAWindow.MouseLeftButtonDown += new MouseButtonEventHandler(LFRAWindowWindowMouseLeftButtonDown);
                    #endregion

                    this.LFRAWindow.Closed += new EventHandler(LFRAWindow_Closed);

                    return;
                case 2:
                    this.mainGrid = ((System.Windows.Controls.Grid)(target));
                    return;
                case 3:
                    this.borderScreen = ((System.Windows.Controls.Border)(target));
                    return;
                case 4:
                    this.gridImage = ((System.Windows.Controls.Image)(target));
                    return;
                case 5:
                    this.mBody = ((DorroVex.bodeMouse)(target));
                    return;
                case 6:
                    this.textBlockCal = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 7:
                    this.borderTitleBar = ((System.Windows.Controls.Border)(target));
                    this.borderTitleBar.MouseMove += new System.Windows.Input.MouseEventHandler(this.borderTitleBar_MouseMove);
                    return;
                case 8:
                    this.stackPanelresizingTheWindow = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 9:
                    this.imageIcon = ((System.Windows.Controls.Image)(target));
                    return;
                case 10:
                    this.labelModelNumber = ((System.Windows.Controls.Label)(target));
                    return;
                case 11:
                    this.labelTime = ((System.Windows.Controls.Label)(target));
                    return;
                case 12:
                    this.buttonMinimize = ((System.Windows.Controls.Button)(target));
                    this.buttonMinimize.Click += new System.Windows.RoutedEventHandler(this.buttonMinimize_Click);
                    return;
                case 13:
                    this.buttonMaximize = ((System.Windows.Controls.Button)(target));
                    this.buttonMaximize.Click += new System.Windows.RoutedEventHandler(this.buttonMaximize_Click);
                    return;
                case 14:
                    this.buttonXout = ((System.Windows.Controls.Button)(target));
                    this.buttonXout.Click += new System.Windows.RoutedEventHandler(this.buttonXout_Click);
                    return;
                case 15:
                    this.stackPanelBottomResizedWindow = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 16:
                    this.stackPanelStartAndStartSweep = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 17:
                    this.buttonStartSweep = ((System.Windows.Controls.Button)(target));
                    this.buttonStartSweep.Click += new System.Windows.RoutedEventHandler(this.buttonStartSweep_Click);
                    return;
                case 18:
                    this.buttonStopSweep = ((System.Windows.Controls.Button)(target));
                    this.buttonStopSweep.Click += new System.Windows.RoutedEventHandler(this.buttonStopSweep_Click);
                    return;
                case 19:
                    this.buttonClear = ((System.Windows.Controls.Button)(target));
                    this.buttonClear.Click += new System.Windows.RoutedEventHandler(this.buttonClear_Click);
                    return;
                case 20:
                    this.labelSignalFrequencyTitle = ((System.Windows.Controls.Label)(target));
                    return;
                case 21:
                    this.labelSignalFrequency = ((System.Windows.Controls.Label)(target));
                    return;
                case 22:
                    this.stackPanelMarkers = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 23:
                    this.labelMarkers = ((System.Windows.Controls.Label)(target));
                    return;
                case 24:
                    this.buttonFreq = ((System.Windows.Controls.Button)(target));
                    this.buttonFreq.Click += new System.Windows.RoutedEventHandler(this.buttonMeasureFreq_Click);
                    return;
                case 25:
                    this.buttonGainZoomIn = ((System.Windows.Controls.Button)(target));
                    this.buttonGainZoomIn.Click += new System.Windows.RoutedEventHandler(this.buttonGainZoomIn_Click);
                    return;
                case 26:
                    this.buttonGain = ((System.Windows.Controls.Button)(target));
                    this.buttonGain.Click += new System.Windows.RoutedEventHandler(this.ch1DeltaV_Click);
                    return;
                case 27:
                    this.buttonGainZoomOut = ((System.Windows.Controls.Button)(target));
                    this.buttonGainZoomOut.Click += new System.Windows.RoutedEventHandler(this.buttonGainZoomOut_Click);
                    return;
                case 28:
                    this.buttonPhaseZoomIn = ((System.Windows.Controls.Button)(target));
                    this.buttonPhaseZoomIn.Click += new System.Windows.RoutedEventHandler(this.buttonPhaseZoomIn_Click);
                    return;
                case 29:
                    this.buttonPhase = ((System.Windows.Controls.Button)(target));
                    this.buttonPhase.Click += new System.Windows.RoutedEventHandler(this.ch2DeltaV_Click);
                    return;
                case 30:
                    this.buttonPhaseZoomOut = ((System.Windows.Controls.Button)(target));
                    this.buttonPhaseZoomOut.Click += new System.Windows.RoutedEventHandler(this.buttonPhaseZoomOut_Click);
                    return;
                case 31:
                    this.filesUtility = ((System.Windows.Controls.Menu)(target));
                    return;
                case 32:
                    this.saveRefrenceResizedWindow = ((System.Windows.Controls.MenuItem)(target));
                    this.saveRefrenceResizedWindow.Click += new System.Windows.RoutedEventHandler(this.buttonSaveRef_Click);
                    return;
                case 33:
                    this.recallRefrenceResizedWindow = ((System.Windows.Controls.MenuItem)(target));
                    this.recallRefrenceResizedWindow.Click += new System.Windows.RoutedEventHandler(this.buttonLoadRef_Click);
                    return;
                case 34:
                    this.removeRefrenceResizedWindow = ((System.Windows.Controls.MenuItem)(target));
                    this.removeRefrenceResizedWindow.Click += new System.Windows.RoutedEventHandler(this.removeRefrenceResizedWindow_Click);
                    return;
                case 35:
                    this.savePlotResizedWindow = ((System.Windows.Controls.MenuItem)(target));
                    this.savePlotResizedWindow.Click += new System.Windows.RoutedEventHandler(this.savePlot_Click);
                    return;
                case 36:
                    this.recallPlotResizedWindow = ((System.Windows.Controls.MenuItem)(target));
                    this.recallPlotResizedWindow.Click += new System.Windows.RoutedEventHandler(this.openPlot_Click);
                    return;
                case 37:
                    this.saveSettingsResizedWindow = ((System.Windows.Controls.MenuItem)(target));
                    this.saveSettingsResizedWindow.Click += new System.Windows.RoutedEventHandler(this.saveSetting_Click);
                    return;
                case 38:
                    this.recallSettingsResizedWindow = ((System.Windows.Controls.MenuItem)(target));
                    this.recallSettingsResizedWindow.Click += new System.Windows.RoutedEventHandler(this.recallSetting_Click);
                    return;
                case 39:
                    this.saveData = ((System.Windows.Controls.MenuItem)(target));
                    this.saveData.Click += new System.Windows.RoutedEventHandler(this.saveData_Click);
                    return;
                case 40:
                    this.printResizedWindow = ((System.Windows.Controls.MenuItem)(target));
                    this.printResizedWindow.Click += new System.Windows.RoutedEventHandler(this.print_Click);
                    return;
                case 41:
                    this.menuResizedWindowOptions = ((System.Windows.Controls.Menu)(target));
                    return;
                case 42:
                    this.removeImpedance = ((System.Windows.Controls.MenuItem)(target));
                    this.removeImpedance.Click += new System.Windows.RoutedEventHandler(this.removeImpedance_Click);
                    return;
                case 43:
                    this.removeGain = ((System.Windows.Controls.MenuItem)(target));
                    this.removeGain.Click += new System.Windows.RoutedEventHandler(this.removeGain_Click);
                    return;
                case 44:
                    this.removePhase = ((System.Windows.Controls.MenuItem)(target));
                    this.removePhase.Click += new System.Windows.RoutedEventHandler(this.removePhase_Click);
                    return;
                case 45:
                    this.removeNoisePhase = ((System.Windows.Controls.MenuItem)(target));
                    this.removeNoisePhase.Click += new System.Windows.RoutedEventHandler(this.removeNoisePhase_Click);
                    return;
                case 46:
                    this.gridColorResizedWindow = ((System.Windows.Controls.MenuItem)(target));
                    this.gridColorResizedWindow.Click += new System.Windows.RoutedEventHandler(this.gridColor_Click);
                    return;
                case 47:
                    this.chOnTopResizedWindow = ((System.Windows.Controls.MenuItem)(target));
                    this.chOnTopResizedWindow.Click += new System.Windows.RoutedEventHandler(this.chOnTop_Click);
                    return;
                case 48:
                    this.screenColorResizedWindow = ((System.Windows.Controls.MenuItem)(target));
                    this.screenColorResizedWindow.Click += new System.Windows.RoutedEventHandler(this.screenColor_Click);
                    return;
                case 49:
                    this.ch1ColorResizedWindow = ((System.Windows.Controls.MenuItem)(target));
                    this.ch1ColorResizedWindow.Click += new System.Windows.RoutedEventHandler(this.ch1Color_Click);
                    return;
                case 50:
                    this.ch2ColorResizedWindow = ((System.Windows.Controls.MenuItem)(target));
                    this.ch2ColorResizedWindow.Click += new System.Windows.RoutedEventHandler(this.ch2Color_Click);
                    return;
                case 51:
                    this.fineGrid = ((System.Windows.Controls.MenuItem)(target));
                    this.fineGrid.Click += new System.Windows.RoutedEventHandler(this.fineGrid_Click);
                    return;
                case 52:
                    this.exitResizedWindow = ((System.Windows.Controls.MenuItem)(target));
                    this.exitResizedWindow.Click += new System.Windows.RoutedEventHandler(this.exit_Click);
                    return;
                case 53:
                    this.stackPanelUtilityResizedWindow = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 54:
                    this.files = ((System.Windows.Controls.Button)(target));
                    this.files.Click += new System.Windows.RoutedEventHandler(this.files_Click);
                    return;
                case 55:
                    this.displayResizedWindow = ((System.Windows.Controls.Button)(target));
                    this.displayResizedWindow.Click += new System.Windows.RoutedEventHandler(this.buttonResizedWindowOptions_Click);
                    return;
                case 56:
                    this.buttonResetResizedWindow = ((System.Windows.Controls.Button)(target));
                    this.buttonResetResizedWindow.Click += new System.Windows.RoutedEventHandler(this.resetButton_Click);
                    return;
                case 57:
                    this.calibrateResizedWindow = ((System.Windows.Controls.Button)(target));
                    this.calibrateResizedWindow.Click += new System.Windows.RoutedEventHandler(this.buttonCalibrate_Click);
                    return;
                case 58:
                    this.helpResizedWindow = ((System.Windows.Controls.Button)(target));
                    this.helpResizedWindow.Click += new System.Windows.RoutedEventHandler(this.help_Click);
                    return;
                case 59:
                    this.stackPanelImpedanceAndGain = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 60:
                    this.buttonDoGain = ((System.Windows.Controls.Button)(target));
                    this.buttonDoGain.Click += new System.Windows.RoutedEventHandler(this.buttonDoGain_Click);
                    return;
                case 61:
                    this.buttonDoImpedance = ((System.Windows.Controls.Button)(target));
                    this.buttonDoImpedance.Click += new System.Windows.RoutedEventHandler(this.buttonDoImpedance_Click);
                    return;
                case 62:
                    this.stackPanelImpedance = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 63:
                    this.TextBoxSenseResistor = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 64:
                    this.stackPanelCompanyLogo = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 65:
                    this.logo = ((System.Windows.Controls.Image)(target));
                    return;
                case 66:
                    this.stackPanelCompanyName = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 67:
                    this.labelCompanyName = ((System.Windows.Controls.Label)(target));
                    return;
                case 68:
                    this.labelBlackboard = ((System.Windows.Controls.Label)(target));
                    return;
                case 69:
                    this.stackPanelCh1VoltDivLabels = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 70:
                    this.labelv0Ch1 = ((System.Windows.Controls.Label)(target));
                    return;
                case 71:
                    this.labelv1Ch1 = ((System.Windows.Controls.Label)(target));
                    return;
                case 72:
                    this.labelv2Ch1 = ((System.Windows.Controls.Label)(target));
                    return;
                case 73:
                    this.labelv3Ch1 = ((System.Windows.Controls.Label)(target));
                    return;
                case 74:
                    this.labelv4Ch1 = ((System.Windows.Controls.Label)(target));
                    return;
                case 75:
                    this.labelv5Ch1 = ((System.Windows.Controls.Label)(target));
                    return;
                case 76:
                    this.labelv6Ch1 = ((System.Windows.Controls.Label)(target));
                    return;
                case 77:
                    this.labelv7Ch1 = ((System.Windows.Controls.Label)(target));
                    return;
                case 78:
                    this.labelv8Ch1 = ((System.Windows.Controls.Label)(target));
                    return;
                case 79:
                    this.labelv9Ch1 = ((System.Windows.Controls.Label)(target));
                    return;
                case 80:
                    this.labelv10Ch1 = ((System.Windows.Controls.Label)(target));
                    return;
                case 81:
                    this.stackPanelCh2VoltDivLabels = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 82:
                    this.labelv0Ch2 = ((System.Windows.Controls.Label)(target));
                    return;
                case 83:
                    this.labelv1Ch2 = ((System.Windows.Controls.Label)(target));
                    return;
                case 84:
                    this.labelv2Ch2 = ((System.Windows.Controls.Label)(target));
                    return;
                case 85:
                    this.labelv3Ch2 = ((System.Windows.Controls.Label)(target));
                    return;
                case 86:
                    this.labelv4Ch2 = ((System.Windows.Controls.Label)(target));
                    return;
                case 87:
                    this.labelv5Ch2 = ((System.Windows.Controls.Label)(target));
                    return;
                case 88:
                    this.labelv6Ch2 = ((System.Windows.Controls.Label)(target));
                    return;
                case 89:
                    this.labelv7Ch2 = ((System.Windows.Controls.Label)(target));
                    return;
                case 90:
                    this.labelv8Ch2 = ((System.Windows.Controls.Label)(target));
                    return;
                case 91:
                    this.labelv9Ch2 = ((System.Windows.Controls.Label)(target));
                    return;
                case 92:
                    this.labelv10Ch2 = ((System.Windows.Controls.Label)(target));
                    return;
                case 93:
                    this.stackPanelFreqDivlabels = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 94:
                    this.labelt0 = ((System.Windows.Controls.Label)(target));
                    return;
                case 95:
                    this.labelt1 = ((System.Windows.Controls.Label)(target));
                    return;
                case 96:
                    this.labelt2 = ((System.Windows.Controls.Label)(target));
                    return;
                case 97:
                    this.labelt3 = ((System.Windows.Controls.Label)(target));
                    return;
                case 98:
                    this.labelt4 = ((System.Windows.Controls.Label)(target));
                    return;
                case 99:
                    this.labelt5 = ((System.Windows.Controls.Label)(target));
                    return;
                case 100:
                    this.labelt6 = ((System.Windows.Controls.Label)(target));
                    return;
                case 101:
                    this.labelt7 = ((System.Windows.Controls.Label)(target));
                    return;
                case 102:
                    this.labelt8 = ((System.Windows.Controls.Label)(target));
                    return;
                case 103:
                    this.labelt9 = ((System.Windows.Controls.Label)(target));
                    return;
                case 104:
                    this.labelt10 = ((System.Windows.Controls.Label)(target));
                    return;
                case 105:
                    this.labelLogLastLabel = ((System.Windows.Controls.Label)(target));
                    return;
                case 106:
                    this.stackPanelAdjustments = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 107:
                    this.stackPanelSignal = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 108:
                    this.labelrefrence = ((System.Windows.Controls.Label)(target));
                    return;
                case 109:
                    this.labelXAxis = ((System.Windows.Controls.Label)(target));
                    return;
                case 110:
                    this.labelYAxis = ((System.Windows.Controls.Label)(target));
                    return;
                case 111:
                    this.TextBoxStartFreq = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 112:
                    this.buttonStartFrequencyUnit = ((System.Windows.Controls.Button)(target));
                    this.buttonStartFrequencyUnit.Click += new System.Windows.RoutedEventHandler(this.buttonStartFrequencyUnit_Click);
                    return;
                case 113:
                    this.TextBoxStopFreq = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 114:
                    this.buttonStopFrequencyUnit = ((System.Windows.Controls.Button)(target));
                    this.buttonStopFrequencyUnit.Click += new System.Windows.RoutedEventHandler(this.buttonStopFrequencyUnit_Click);
                    return;
                case 115:
                    this.buttonDefineSignal = ((System.Windows.Controls.Button)(target));
                    this.buttonDefineSignal.Click += new System.Windows.RoutedEventHandler(this.buttonDefineSignal_Click);
                    return;
                case 116:
                    this.stackPanelMeasurementsParameters = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 117:
                    this.stackPanelRefCh1Ch2 = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 118:
                    this.buttonCh1IsRef = ((System.Windows.Controls.Button)(target));
                    this.buttonCh1IsRef.Click += new System.Windows.RoutedEventHandler(this.buttonCh1IsRef_Click);
                    return;
                case 119:
                    this.buttonCh1Probe = ((System.Windows.Controls.Button)(target));
                    this.buttonCh1Probe.Click += new System.Windows.RoutedEventHandler(this.buttonCh1Probe_Click);
                    return;
                case 120:
                    this.buttonCh2IsRef = ((System.Windows.Controls.Button)(target));
                    this.buttonCh2IsRef.Click += new System.Windows.RoutedEventHandler(this.buttonCh2IsRef_Click);
                    return;
                case 121:
                    this.buttonCh2Probe = ((System.Windows.Controls.Button)(target));
                    this.buttonCh2Probe.Click += new System.Windows.RoutedEventHandler(this.buttonCh2Probe_Click);
                    return;
                case 122:
                    this.stackPanelXAxis = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 123:
                    this.buttonLogSweep = ((System.Windows.Controls.Button)(target));
                    this.buttonLogSweep.Click += new System.Windows.RoutedEventHandler(this.buttonLogSweep_Click);
                    return;
                case 124:
                    this.buttonLinearSweep = ((System.Windows.Controls.Button)(target));
                    this.buttonLinearSweep.Click += new System.Windows.RoutedEventHandler(this.buttonLinearSweep_Click);
                    return;
                case 125:
                    this.stackPanelYAxis = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 126:
                    this.buttonVerticalLogScale = ((System.Windows.Controls.Button)(target));
                    this.buttonVerticalLogScale.Click += new System.Windows.RoutedEventHandler(this.buttonVerticalLogScale_Click);
                    return;
                case 127:
                    this.buttonLinearScale = ((System.Windows.Controls.Button)(target));
                    this.buttonLinearScale.Click += new System.Windows.RoutedEventHandler(this.buttonLinearScale_Click);
                    return;
                case 128:
                    this.labelInc = ((System.Windows.Controls.Label)(target));
                    return;
                case 129:
                    this.buttonSweepPercent = ((System.Windows.Controls.Button)(target));
                    this.buttonSweepPercent.Click += new System.Windows.RoutedEventHandler(this.buttonSweepPercent_Click);
                    return;
                case 130:
                    this.buttonSweepSteps = ((System.Windows.Controls.Button)(target));
                    this.buttonSweepSteps.Click += new System.Windows.RoutedEventHandler(this.buttonSweepSteps_Click);
                    return;
                case 131:
                    this.TextBoxSweepResolution = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 132:
                    this.labelAmplitude = ((System.Windows.Controls.Label)(target));
                    return;
                case 133:
                    this.button50OhmImpedance = ((System.Windows.Controls.Button)(target));
                    this.button50OhmImpedance.Click += new System.Windows.RoutedEventHandler(this.button50OhmImpedance_Click);
                    return;
                case 134:
                    this.TextBoxSweepAmplitude = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 135:
                    this.labelOffset = ((System.Windows.Controls.Label)(target));
                    return;
                case 136:
                    this.labelAmplitudeUnit = ((System.Windows.Controls.Label)(target));
                    return;
                case 137:
                    this.TextBoxSweepOffset = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 138:
                    this.labelOffsetUnit = ((System.Windows.Controls.Label)(target));
                    return;
                case 139:
                    this.stackpanelGainOffset = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 140:
                    this.labelOverloadUnderloadGainOrImpedance = ((System.Windows.Controls.Label)(target));
                    return;
                case 141:
                    this.increaseGainOffset = ((System.Windows.Controls.Button)(target));
                    this.increaseGainOffset.Click += new System.Windows.RoutedEventHandler(this.increaseGainOffset_Click);
                    return;
                case 142:
                    this.reduceGainOffset = ((System.Windows.Controls.Button)(target));
                    this.reduceGainOffset.Click += new System.Windows.RoutedEventHandler(this.reduceGainOffset_Click);
                    return;
                case 143:
                    this.stackpanelPhaseOffset = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 144:
                    this.labelOverloadUnderloadPhase = ((System.Windows.Controls.Label)(target));
                    return;
                case 145:
                    this.increasePhaseOffset = ((System.Windows.Controls.Button)(target));
                    this.increasePhaseOffset.Click += new System.Windows.RoutedEventHandler(this.increasePhaseOffset_Click);
                    return;
                case 146:
                    this.reducePhaseOffset = ((System.Windows.Controls.Button)(target));
                    this.reducePhaseOffset.Click += new System.Windows.RoutedEventHandler(this.reducePhaseOffset_Click);
                    return;
                case 147:
                    this.probeOptions = ((System.Windows.Controls.Menu)(target));
                    this.probeOptions.MouseLeave += new System.Windows.Input.MouseEventHandler(this.probeOption_MouseLeave);
                    return;
                case 148:
                    this.pp01 = ((System.Windows.Controls.MenuItem)(target));
                    this.pp01.Click += new System.Windows.RoutedEventHandler(this.pp01_Click);
                    return;
                case 149:
                    this.pp02 = ((System.Windows.Controls.MenuItem)(target));
                    this.pp02.Click += new System.Windows.RoutedEventHandler(this.pp02_Click);
                    return;
                case 150:
                    this.pp05 = ((System.Windows.Controls.MenuItem)(target));
                    this.pp05.Click += new System.Windows.RoutedEventHandler(this.pp05_Click);
                    return;
                case 151:
                    this.pp1 = ((System.Windows.Controls.MenuItem)(target));
                    this.pp1.Click += new System.Windows.RoutedEventHandler(this.pp1_Click);
                    return;
                case 152:
                    this.pp2 = ((System.Windows.Controls.MenuItem)(target));
                    this.pp2.Click += new System.Windows.RoutedEventHandler(this.pp2_Click);
                    return;
                case 153:
                    this.pp5 = ((System.Windows.Controls.MenuItem)(target));
                    this.pp5.Click += new System.Windows.RoutedEventHandler(this.pp5_Click);
                    return;
                case 154:
                    this.p1 = ((System.Windows.Controls.MenuItem)(target));
                    this.p1.Click += new System.Windows.RoutedEventHandler(this.p1_Click);
                    return;
                case 155:
                    this.p2 = ((System.Windows.Controls.MenuItem)(target));
                    this.p2.Click += new System.Windows.RoutedEventHandler(this.p2_Click);
                    return;
                case 156:
                    this.p5 = ((System.Windows.Controls.MenuItem)(target));
                    this.p5.Click += new System.Windows.RoutedEventHandler(this.p5_Click);
                    return;
                case 157:
                    this.p10 = ((System.Windows.Controls.MenuItem)(target));
                    this.p10.Click += new System.Windows.RoutedEventHandler(this.p10_Click);
                    return;
                case 158:
                    this.p20 = ((System.Windows.Controls.MenuItem)(target));
                    this.p20.Click += new System.Windows.RoutedEventHandler(this.p20_Click);
                    return;
                case 159:
                    this.p50 = ((System.Windows.Controls.MenuItem)(target));
                    this.p50.Click += new System.Windows.RoutedEventHandler(this.p50_Click);
                    return;
                case 160:
                    this.p100 = ((System.Windows.Controls.MenuItem)(target));
                    this.p100.Click += new System.Windows.RoutedEventHandler(this.p100_Click);
                    return;
                case 161:
                    this.p200 = ((System.Windows.Controls.MenuItem)(target));
                    this.p200.Click += new System.Windows.RoutedEventHandler(this.p200_Click);
                    return;
                case 162:
                    this.p500 = ((System.Windows.Controls.MenuItem)(target));
                    this.p500.Click += new System.Windows.RoutedEventHandler(this.p500_Click);
                    return;
                case 163:
                    this.p1000 = ((System.Windows.Controls.MenuItem)(target));
                    this.p1000.Click += new System.Windows.RoutedEventHandler(this.p1000_Click);
                    return;
            }
            this._contentLoaded = true;
        }

        static double time = 0;

        void ad(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
                window.Closed += (sender222, e2) =>
                {
                    timer.refresh -= new EventHandler(update);
                };
        }
        public static bool graphIscomplete = true;
    }
}
