using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using System.Windows.Ink;
using Microsoft.Win32;
using System.IO;
using System.Printing;


namespace DorroVex
{
    public partial class lockIn : Window
    {
        public lockIn()
        {
            InitializeComponent();
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;
            buttonRefFreqUnit.Background = paint.getBrush();
            buttonRefAmpUnit.Background = paint.getBrush();
            print.Background = paint.getUtilityBrush();
            savePlot.Background = paint.getUtilityBrush();
            openPlot.Background = paint.getUtilityBrush();
            print.Background = paint.getUtilityBrush();
            resetButton.Background = paint.getUtilityBrush();
            saveSetting.Background = paint.getUtilityBrush();
            recallSetting.Background = paint.getUtilityBrush();
            buttonCalibrate.Background = paint.getUtilityBrush();
            buttonSaveRef.Background = paint.getUtilityBrush();
            buttonLoadRef.Background = paint.getUtilityBrush();
            help.Background = paint.getUtilityBrush();
            optionButton.Background = paint.getUtilityBrush();
            autoSetButton.Background = paint.getUtilityBrush();
            buttonDecreaseNyquist.Background = paint.getBrush();
            buttonIncreaseNyquist.Background = paint.getBrush();
            reset();
            // One flag for each of the 31 calibration comments, indexed by
            // calibrate.calibrationIndex.
            commentIsAlreadyWritten = new bool[31];
            getGridLines();
            timer.refresh += new EventHandler(update);
            Loaded += (sender, e) =>
            {
                var window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += (sender2, e2) =>
                    {
                        // On close the window unsubscribes from the timer with a new delegate of
                        // the same method. Delegate equality matches it to the handler added
                        // above.
                        timer.refresh -= new EventHandler(update);
                    };
                }
            };
        }

        private Window measure;
        private String previousTime = "";
        private int previousIndex = 0;
        /// <summary>
        /// These are the reference levels in dBV for each range index, 0..10. They are read through
        /// Oscilloscope.ch1VDivIndex.
        /// </summary>
        private int[] dBVvals = new int[] { -31, -25, -17, -11, -5, 3, 9, 15, 23, 29, 35 };
        private int[] DbDivVals = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 };
        /// <summary>
        /// These are the FFT length multipliers; getN returns NVals[chNIndex]. chNIndex is limited
        /// to 0..9 by the resolution buttons.
        /// </summary>
        private int[] NVals = new int[] { 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024 };
        private double previousWindowWidth = 920, previousWindowHeight = 720;
        private int pixelPerDiv = SignalGenerator.numData / 10;
        public static double refFrequency = 100.0e3;
        public static double refAmplitude = 1.0;
        private int refFrequencyUnitMultiplier = 1;
        private int refAmplitudeUnitMultiplier = 1;
        private bool SAwindowIsMaximized = false;
        private bool SAwimdowSizeIsNormalizedAtTheStart = true;
        public static string Lch1F0Voltage = "";
        public static string Lch1F0Unit = "";
        public static string Lch1Freq = "";
        public static string Lch1FreqUnit = "";
        private bool performAutoSet = false;
        public static double LamplitudeFactorDueToWindowResizing = 1.0;
        public static double LdecimationFactorDueToWindowResizing = 1.0;
        public static bool LwindowResizingIstakingPlaceForThePlotter = false;
        public static bool LwindowResizingIstakingPlaceForTheMouse = false;
        public static bool LspectrumMeasureWindowIsAdded = false;
        public static bool LRangeHasBeenChanged = false;
        public static bool LpeakHold = false;
        private bool once = false;
        public static bool LbandwidthOrTiminghasChanged = false;
        public static bool Lch1SettinghasChanged = false;
        public static bool LwindowIsNormalized = true;
        public static int LspectrumScreenWidth = (int)SignalGenerator.numData;
        public static int LspectrumScreenHeight = (int)SignalGenerator.numData;
        private int ch1dBDivIndex = 0;
        private int chNIndexMin = 0;
        private int NIndex = 0;
        private int chNIndex = 0;
        private int spanFrequencyFactor;
        private int centerFrequencyfactor;
        private int numberOfSamples;
        private bool lowestSpanPossible = false;
        private bool refSignalIsLoaded = false;
        private bool fineGridIsOn = true;
        private bool screenColorIsDone;
        private bool gridColorIsDone;
        private bool ch1ColorIsDone;
        private bool centerFrequencyEnterIsPressed = false;
        private bool bandWidthFrequencyEnterIsPressed = false;
        private bool numberOfAveragesEnterIsPressed = false;
        private bool[] commentIsAlreadyWritten;
        private double rangeCh1;
        private double centFreq;
        private double bandwidthFrequency;
        private double previousNyquist;
        private double centerFrequency;
        private double bandwidthFreqResolution;
        private double bandwidthLowerLimit;
        private double centerFreqResolution;
        private double centerLowerLimit;
        private double centerUpperLimit;
        public static int Lguass = 1;
        public static int Ltest = 1;
        public static double LstartFrequency = 0.0, LstopFrequency, Lspan;
        public static double Lch1PeakAmplitude = 0.0;
        public static bool LresetIsDone = false;
        public static bool Lhistory = false;
        public static bool LmeasureFreq = false;
        public static bool Lch1MeausreVolt = false;
        public static bool LhistographForever = false;
        public static bool Laverage = false;
        public static bool Lsampling = false;
        public static bool LshowRefSignal = false;
        public static bool LdBVTrue = false;
        public static bool LdBuTrue = false;
        public static bool LdBuVTrue = false;
        public static bool LdBuWTrue = false;
        public static bool LVRMSTrue = false;
        public static bool LdBm50True = false;
        public static bool LdBm600True = false;
        public static int Lch1WindowsIndex = 0;
        public static int[] LrefSignal = new int[SignalGenerator.numData];
        public static int Lstart = 0;
        public static int Lstop;
        public static int LnumberOfSignalsInSAhistoryMode = 0;
        public static int LnumberOfAverages = 0;
        private double labelWidthShortage = 0;
        private double mainGridHeightShoratge = 0;
        private double ch1ProbeSettingPreAutoSet;
        private bool ch1voltageProbePreAutoSet;
        public static double Lch1dBVRange = 0.0;
        public static double Lch1dBDiv = 0.0;
        SolidColorBrush screenBrush = new SolidColorBrush(Colors.Black);
        Color GColor = Colors.Silver;
        public static Color Lch1C = ColorConverter.getColor("#ffff00");
        ColorPicker c = new ColorPicker();
        public void reset()
        {
            refFrequency = 100.0e3;
            refAmplitude = 1.0;
            refFrequencyUnitMultiplier=1;
            refAmplitudeUnitMultiplier=1;
            hideMenus();
            resetColors();
            fineGrid.Header = "Remove Fine Grid";
            buttonLoadRef.Content ="Recall Ref";
            // Cleared with the label, so the next Recall Ref click loads a reference.
            refSignalIsLoaded = false;
            fineGridIsOn = true;
            getGridLines();
            if (LwindowIsNormalized)
            { 
                removeResizedWindowStackPanels(); 
            }
            mainGrid.Children.Remove(textBlockCal);
            mainGrid.Children.Remove(c);
            textBoxNumberOfAverages.Text = "";
            numberOfSamples = 10;
            Oscilloscope.externalClock = false;
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.onePacketTransfer = false;
            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);
            // The span step is 2 * Nyquist * numData / memorySize. The center step is the same
            // without the numData factor.
            bandwidthFreqResolution = 2 * SignalGenerator.Nyquist * SignalGenerator.numData / SignalGenerator.memorySize;
            bandwidthLowerLimit = bandwidthFreqResolution;
            centerFreqResolution = 2 * SignalGenerator.Nyquist / SignalGenerator.memorySize;
            // The center may not lie within half a screen of the center step from either edge. The
            // lower limit is also raised by 300 Hz.
            centerLowerLimit = centerFreqResolution * (SignalGenerator.numData * .5) + 300;
            centerUpperLimit = SignalGenerator.Nyquist - centerFreqResolution * (SignalGenerator.numData * .5);
            lowestSpanPossible = false;
            Lhistory = false;
            LpeakHold = false;
            Laverage = false;
            Lsampling = true;
            LshowRefSignal = false;
            Lch1MeausreVolt = false;
            LmeasureFreq = false;
            screenColorIsDone = true; gridColorIsDone = true; ch1ColorIsDone = true;
            LdBVTrue = true; LdBuTrue = false; LdBuVTrue = false; LdBuWTrue = false; LVRMSTrue = false; LdBm50True =false; LdBm600True =false;
            // After reset the full band from 0 to Nyquist is shown, centred at Nyquist / 2.
            Lspan = (int)SignalGenerator.Nyquist;
            centerFrequency = Lspan / 2;
            centFreq = centerFrequency;
            LstartFrequency = 0;
            LstopFrequency = SignalGenerator.Nyquist;
            ch1dBDivIndex = 9; 
            // previousTimeDivIndex is set one above the current index. Later code therefore sees a
            // change and re-applies the time base.
            Oscilloscope.timeDivIndex = 13; Oscilloscope.timeDiv = 1.0e3; Oscilloscope.getsamplingRate();Oscilloscope.previousTimeDivIndex = Oscilloscope.timeDivIndex+1;
            Oscilloscope.acDcIndexCh1 = 0;
            Oscilloscope.ch1VDivIndex = 7;
 	        Oscilloscope.timeDivIndex = 13;
            Oscilloscope.ch1ProbeSetting = 10;
            Oscilloscope.ch1VoltageProbe = true; 
            SignalGenerator.resetSamplingRateToDefault();
            Oscilloscope.autoTrigger = true; Oscilloscope.normalTrigger = false; Oscilloscope.singleTrigger = false;
            Oscilloscope.getTrigger(); Oscilloscope.getTimeDiv();
            Oscilloscope.getsamplingRate();
            USBDevice.getThirdWordByteLSB(2, true);
            // On the 50 Ω front ends the probe buttons are disabled and the probe is shown as a
            // fixed 50 Ω input.
            if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms)
            {
                buttonCh1AProbe.Content = "1X";
                buttonCh1AProbe.IsEnabled = false;
                buttonCh1VProbe.IsEnabled = false;
                labelCh1ProbeSetting.Content = "50 Ω";
            }
 	        NIndex = 0; chNIndex = 0; chNIndexMin = 0; 
            Ch1FFtWindows.SelectedIndex = 0;  Ch1FFtWindowsResizedWindow.SelectedIndex = 0; Lch1WindowsIndex = 0;
            numberOfSamples = 10; LnumberOfAverages = 1;
            DBV.Background = Brushes.Chartreuse; DBu.Background = Brushes.DarkBlue; VRMS.Background = Brushes.DarkBlue;
            previousNyquist = SignalGenerator.Nyquist;
            Oscilloscope.previousch1VDivIndex= 1000;
            getSetUp();
            LresetIsDone = true;
            if (!LwindowIsNormalized)
            {
                fillCh1VoltLabels();
                fillTheFreqLabels();
            }
        }

        private void getGridLines()
        {
            if (LwindowIsNormalized) { borderScreen.BorderBrush = Brushes.Transparent; }
            else { borderScreen.BorderBrush = Brushes.White; }                
            gridImage.Height = LspectrumScreenHeight; gridImage.Width = LspectrumScreenWidth;
            borderScreen.Height = LspectrumScreenHeight; borderScreen.Width = LspectrumScreenWidth;
            WriteableBitmap writeableBitmap = new WriteableBitmap((int)gridImage.Width,
                      (int)gridImage.Height, 96, 96, PixelFormats.Bgra32, null);
            Int32Rect rectangle = new Int32Rect(0, 0,(int)gridImage.Width,(int)gridImage.Height);
            RenderOptions.SetBitmapScalingMode(gridImage,BitmapScalingMode.NearestNeighbor);
            // The buffer is sized from BitsPerPixel / 4, which is larger than the 4 bytes per
            // pixel written. WritePixels uses a stride of 4 * width.
            byte[] colorArray = new byte[(((int)gridImage.Width) * ((int)gridImage.Height) * writeableBitmap.Format.BitsPerPixel) / 4];
            // The names are crossed, so r holds the blue channel. Bgra32 stores bytes as B, G, R,
            // A, and index 0 therefore receives blue.
            int b = GColor.R, g = GColor.G, r = GColor.B;
            for (int j = 0; j < LspectrumScreenWidth; ++j) //grid//////////////////////////
            {
                for(int i=0;i<10;++i)
                {
                    int alpha=100;if (i == 0) { alpha = 0; }
                    // j << 2 is the byte offset of pixel j. Adding row i * (height / 10) gives 10
                    // horizontal lines. Row 0 gets alpha 0, so the top edge stays clear.
                    int n = j << 2 ;n += i * (LspectrumScreenHeight/10) * 4 * LspectrumScreenWidth;
                    colorArray[n + 0] = (byte)r; colorArray[n + 1] = (byte)g; colorArray[n + 2] = (byte)b;
                    colorArray[n + 3] = (byte)alpha;
                }
            }
            for (int i = 0; i < LspectrumScreenHeight; ++i)
            {
                for (int j = 0; j < 10; ++j)
                {
                    int alpha = 100;if (j == 0) { alpha = 0; }
                    // The vertical lines fall at every tenth of the width. Column 0 is
                    // transparent.
                    int n = j * LspectrumScreenWidth / 10 << 2;n += i * 4 * LspectrumScreenWidth;
                    colorArray[n + 0] = (byte)r; colorArray[n + 1] = (byte)g; colorArray[n + 2] = (byte)b;
                    colorArray[n + 3] = (byte)alpha;
                }
            }
            // The fine ticks are drawn only in the normal window: 50 ticks down the first 6
            // columns and 50 along the last 6 rows, spaced numData / 50 apart.
            if (fineGridIsOn&&LwindowIsNormalized)
            {
                for (int j = 0; j < 6; ++j)//vertical
                {
                    for (int i = 0; i < 50; ++i)
                    {
                        int alpha = 200; if (i == 0) { alpha = 0; }
                        int n; n = j << 2; n += i * SignalGenerator.numData/50*4*SignalGenerator.numData;
                        colorArray[n + 0] = (byte)r; colorArray[n + 1] = (byte)g; colorArray[n + 2] = (byte)b;
                        colorArray[n + 3] = (byte)alpha;
                    }
                }
                for (int i = SignalGenerator.numData-6; i < SignalGenerator.numData; ++i)//horazontal
                {
                    for (int j = 0; j < 50; ++j)
                    {
                        int alpha = 200; if (j == 0) { alpha = 0; }
                        int n; n = j * SignalGenerator.numData/50 << 2; n += i * 4 * SignalGenerator.numData;
                        colorArray[n + 0] = (byte)r; colorArray[n + 1] = (byte)g; colorArray[n + 2] = (byte)b;
                        colorArray[n + 3] = (byte)alpha;
                    }
                }
            }
            // The first major row is redrawn fully opaque in the channel colour. This marks the
            // top division.
            for (int j = 0; j < LspectrumScreenWidth; ++j) //grid//////////////////////////
            {
                    int n = j << 2;n += LspectrumScreenHeight/10 * 4 * LspectrumScreenWidth;
                    colorArray[n + 0] = Lch1C.B; colorArray[n + 1] = Lch1C.G; colorArray[n + 2] = Lch1C.R;
                    colorArray[n + 3] = (byte)(255);
            }
            writeableBitmap.WritePixels(rectangle, colorArray, 4 * LspectrumScreenWidth, 0);
            gridImage.Source = writeableBitmap;
        }

        public void getSetUp()
        {
            ///////put back the settings  and also connect them together   *////////
            if (refFrequencyUnitMultiplier == 1000000) { buttonRefFreqUnit.Content = "MHz"; }
            if (refFrequencyUnitMultiplier == 1000) { buttonRefFreqUnit.Content = "KHz"; }
            if (refFrequencyUnitMultiplier == 1) { buttonRefFreqUnit.Content = "Hz"; }
            if (refAmplitudeUnitMultiplier == 1) { buttonRefAmpUnit.Content = "V"; }
            if (refAmplitudeUnitMultiplier == 1000) { buttonRefAmpUnit.Content = "mV"; }
            textBoxRefFrequency.Text = Convert.ToString(refFrequency/refFrequencyUnitMultiplier);
            textBoxRefAmplitude.Text = Convert.ToString(refAmplitude*refAmplitudeUnitMultiplier);
            
            
            ///////put back the settings  and also connect them together   *////////
            probeOptions.Visibility = Visibility.Hidden;
            if (!LwindowIsNormalized)
            {
                mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
            }
            labelCh1ProbeSetting.Content = Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X";
            probeSettingResizedWindowCh1.Header =" Probe " + Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X   >>>";
            if (!LwindowIsNormalized)
            {
                mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
                mainGrid.Children.Add(stackPanelCh1VoltDivLabels);
            }
            if (Oscilloscope.ch1VoltageProbe)
            {
                buttonCh1VProbe.Background = paint.getOnBrush(); buttonCh1AProbe.Background = paint.getOffBrush();
                VProbeResizedWindowCh1.Header = "√ Voltage Probe"; IProbeResizedWindowCh1.Header = "  Current Probe";
            }else
            {
                buttonCh1VProbe.Background = paint.getOffBrush(); buttonCh1AProbe.Background = paint.getOnBrush();
                VProbeResizedWindowCh1.Header = "  Voltage Probe"; IProbeResizedWindowCh1.Header = "√ Current Probe";
            }
            buttonCh1Probe.Background = paint.getBrush();
            mainGrid.Children.Remove(stackPanelCh1Ref);mainGrid.Children.Add(stackPanelCh1Ref);
            ch1More.Background = paint.getBrush(); ch1Less.Background = paint.getBrush();
            ch1RangeLess.Background = paint.getBrush(); ch1RangeMore.Background = paint.getBrush();
            Ch1FFtWindows.Background = paint.getBrush();
            Lch1WindowsIndex = Ch1FFtWindows.SelectedIndex;
            Lch1dBVRange = dBVvals[Oscilloscope.ch1VDivIndex];
            // The probe offset is taken relative to a 10X probe. Example: 10X adds 0 dB, 1X adds
            // -20 dB and 100X adds +20 dB to the reference level.
            double probesetting = 20 * Math.Log10(Oscilloscope.ch1ProbeSetting / 10.0);
            Lch1dBVRange += probesetting;
            string unit = "V";
            if (!Oscilloscope.ch1VoltageProbe) { unit = "A"; }
            Lch1dBDiv = DbDivVals[ch1dBDivIndex];
            String unitstr = " dB" + unit;rangeCh1=Lch1dBVRange;
            // dBu = dBV + 2.21, since 0 dBu is 0.775 V and 20 * log10(1 / 0.775) is about 2.21.
            if (LdBuTrue) { rangeCh1 = Lch1dBVRange + 2.21; unitstr = " dBu"; }
            // dBuV = dBV + 120, because 1 V is 10^6 µV and that is 120 dB.
            if (LdBuVTrue) { rangeCh1 = Lch1dBVRange + 120; unitstr = " dBu" + unit; }
            if (LdBuWTrue) { rangeCh1 = Lch1dBVRange + 43.01; unitstr = " dBuW"; }
            // In RMS mode the level is converted back to volts. Example: 3 dBV gives 10^(3/20),
            // about 1.41 V.
            if (LVRMSTrue) { unitstr = " " + unit + " RMS"; rangeCh1 =Math.Pow (10,Lch1dBVRange/20); }
            // dBm into 50 Ω = dBV + 30 - 10 * log10(50), an offset of about +13.01. The result is
            // rounded to the nearest whole dB. Example: 3 dBV gives 16.01, shown as 16.00.
            if (LdBm50True) { rangeCh1 = Lch1dBVRange + 30 - 10 * Math.Log10(50); if (rangeCh1-(int)rangeCh1 >.5) { rangeCh1 = 1 + (int)rangeCh1; } else { rangeCh1 = (int)rangeCh1; }  unitstr = " dBm/ 50"; }
            // dBm into 600 Ω = dBV + 30 - 10 * log10(600), an offset of about +2.22.
            if (LdBm600True) { rangeCh1 = Lch1dBVRange + 30 - 10 * Math.Log10(600); unitstr = " dBm/ 600"; }
            ch1Range.Content = " " + String.Format("{0:0.00}", rangeCh1) + unitstr;
            if (LdBm50True) { ch1Range.FontSize = 12; }else
            if (LdBm600True) { ch1Range.FontSize =11; }else { ch1Range.FontSize = 15; }
            ch1Ref.Content = "Ch1 Ref Level = " + String.Format("{0:0.00}", rangeCh1) + unitstr;
            // RMS values below 1 are shown in milli-units. Example: 0.28 V is shown as 280.00 mV.
            if(LVRMSTrue&&rangeCh1<1)
            {
               unitstr="m"+unit;ch1Range.Content = " " + String.Format("{0:0.00}", rangeCh1*1000) + unitstr;
               ch1Ref.Content = "Ch1 Ref Level = " + String.Format("{0:0.00}", rangeCh1*1000) + unitstr;
            }
            Lch1F0Unit = unitstr;

            ch1DbDiv.Content = " " + Convert.ToString(Lch1dBDiv) + " dB/Div";
            ch1_volt_divResizedWindow.Content = Convert.ToString(Lch1dBDiv) + " dB/Div";
            if (Lch1MeausreVolt) 
            { 
                ch1DeltaV.Background = paint.getOnBrush(); 
                ch1MarkerResizedWindow.Background = paint.getOnBrush(); 
            }
            else 
            { 
                ch1DeltaV.Background = paint.getOffBrush(); 
                ch1MarkerResizedWindow.Background = paint.getOffBrush(); 
            }
            if (!LwindowIsNormalized)
            {
                fillCh1VoltLabels();
            }
            textBoxNumberOfAverages.IsEnabled = true;
            textBoxNumberOfAveragesResizedWindow.IsEnabled = true;
            if (Lsampling) 
            {
                textBoxNumberOfAveragesResizedWindow.IsEnabled = false;
                textBoxNumberOfAverages.IsEnabled = false; 
                buttonRegularSampling.Background = paint.getOnBrush(); 
                buttonRegularSamplingResizedWindow.Background = paint.getOnBrush();
                textBoxNumberOfAverages.Text = "1";
                textBoxNumberOfAveragesResizedWindow.Text = "1";
            }
            else 
            {
                buttonRegularSampling.Background = paint.getOffBrush();
                buttonRegularSamplingResizedWindow.Background = paint.getOffBrush();
                if (!LhistographForever)
                {
                    textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                    textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
                }
                else 
                {
                    textBoxNumberOfAverages.Text = "infinity";
                    textBoxNumberOfAveragesResizedWindow.Text = "infinity";
                }
            }
            if (Lhistory) 
            {
                HistoryResizedWindow.Background = paint.getOnBrush(); buttonHistory.Background = paint.getOnBrush(); LnumberOfSignalsInSAhistoryMode = numberOfSamples;  
            }
            else 
            {
                    HistoryResizedWindow.Background = paint.getOffBrush(); buttonHistory.Background = paint.getOffBrush(); 
                    LhistographForever=false;
            }
            if (Laverage) 
            { 
                buttonChangeTheNumberOfDisplayAveragesResizedWindow.Background = paint.getOnBrush(); LnumberOfAverages = numberOfSamples;
                buttonChangeTheNumberOfDisplayAverages.Background = paint.getOnBrush(); LnumberOfAverages = numberOfSamples;
            }
            else 
            { 
                buttonChangeTheNumberOfDisplayAveragesResizedWindow.Background = paint.getOffBrush(); 
                buttonChangeTheNumberOfDisplayAverages.Background = paint.getOffBrush();
            }
            if (LpeakHold) 
            { 
                textBoxNumberOfAveragesResizedWindow.Text ="";
                textBoxNumberOfAverages.Text = "";
                textBoxNumberOfAverages.IsEnabled = false;
                textBoxNumberOfAveragesResizedWindow.IsEnabled = false;
                buttonPeakHoldResizedWindow.Background = paint.getOnBrush(); 
                buttonPeakHold.Background = paint.getOnBrush(); LnumberOfSignalsInSAhistoryMode = numberOfSamples; 
            }
            else 
            { 
                buttonPeakHoldResizedWindow.Background = paint.getOffBrush();
                buttonPeakHold.Background = paint.getOffBrush();
            }
            getN();
            // Gain data is only re-sent to the device when the range index has actually changed.
            // Setting previousch1VDivIndex to 1000 in reset forces one send.
            if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex) 
            { 
                Oscilloscope.getCh1USBdataForTheGainSettings(); 
            }
	        // Any change of range, probe factor or probe type triggers a recalibration of the
	        // gains. The three previous values are updated just below, so each change triggers it
	        // only once.
	        if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex || Oscilloscope.ch1ProbeSetting != Oscilloscope.previousCh1ProbeSetting ||
	 	        Oscilloscope.ch1VoltageProbe != Oscilloscope.previousCh1VoltageProbe) 
            { Oscilloscope.changeGainsAndCalibrate(); LRangeHasBeenChanged = true; 
            }
            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousCh1ProbeSetting = Oscilloscope.ch1ProbeSetting;
            Oscilloscope.previousCh1VoltageProbe = Oscilloscope.ch1VoltageProbe;
            buttonZoomOut.Background = paint.getBrush();
            buttonZoomIn.Background = paint.getBrush(); buttonZoomInResizedWindow.Background = paint.getBrush();
            buttonZoomOutResizedWindow.Background = paint.getBrush();
            buttonFFTResLess.Background = paint.getBrush(); buttonFFTResMore.Background = paint.getBrush(); 
            textBoxCenterFrequency.IsEnabled = true;TextBoxBandwidthFrequency.IsEnabled = true;
            string unitStart = " Hz", unitStop = " Hz", unitDiv = " Hz/Div", unitSpan = " (Hz)", unitCenter = " (Hz)",string3a = " (Hz)";
            // The Hz/Div label is the span over 10 divisions, scaled to MHz or KHz. Example: a 50
            // kHz span is shown as "5.00 KHz/Div".
            if (Lspan > 10.0e6) { unitDiv = " MHz/Div"; labelFeqDiv.Content = String.Format("{0:0.00}", Lspan / 10.0e6) + unitDiv; }
            else
                if (Lspan > 10.0e3) { unitDiv = " KHz/Div"; labelFeqDiv.Content = String.Format("{0:0.00}", Lspan / 10.0e3) + unitDiv; }
                else { unitDiv = "Hz/Div"; labelFeqDiv.Content = String.Format("{0:0.00}", Lspan / 10) + unitDiv; }
            if (Lspan > 1000000) { unitSpan = " (MHz)"; spanFrequencyFactor = 1000000; }
            else if (Lspan > 1000) { unitSpan = " (KHz)"; spanFrequencyFactor = 1000; }
            else { unitSpan = " (Hz)"; spanFrequencyFactor = 1; }
            labelSpan.Content = "Span" + unitSpan; labelSpanResizedWindow.Content = "Span" + unitSpan;
            if (centerFrequency > 1000000) { unitCenter = " (MHz)"; centerFrequencyfactor = 1000000; }
            else if (centerFrequency > 1000) { unitCenter = " (KHz)"; centerFrequencyfactor = 1000; }
            else { unitCenter = " (Hz)"; centerFrequencyfactor = 1; }
            labelCenter.Content = "Center" + unitCenter;
            labelCenterResizedWindow.Content = "Center" + unitCenter;
            // Start is recomputed from the center here. getStartAndStopFrequency below then snaps
            // start and stop to FFT bins.
            LstartFrequency = centerFrequency - Lspan / 2;
            if (LstartFrequency > 1.0e6) { unitStart = " MHz"; labelStartFreq.Content = String.Format("{0:0.00}", LstartFrequency / 1.0e6) + unitStart; }
            else if (LstartFrequency > 1000) { unitStart = " KHz"; labelStartFreq.Content = String.Format("{0:0.00}", LstartFrequency / 1.0e3) + unitStart; }
            else { unitStart = " Hz"; labelStartFreq.Content = String.Format("{0:0.00}", LstartFrequency) + unitStart; }
            LstopFrequency = LstartFrequency + Lspan;
            if (LstopFrequency > 1.0e6) { unitStop = " MHz"; labelStopFreq.Content = String.Format("{0:0.00}", LstopFrequency / 1.0e6) + unitStop; }
            else if (LstopFrequency > 1000) { unitStop = " KHz"; labelStopFreq.Content = String.Format("{0:0.00}", LstopFrequency / 1000) + unitStop; }
            else { unitStop = " Hz"; labelStopFreq.Content = String.Format("{0:0.00}", LstopFrequency) + unitStop; }
            // The RBW shown is 2 * Nyquist / (2^chNIndex * 1024). Example: Nyquist 1 MHz, chNIndex
            // 0 gives 1953.125 Hz, shown as "1.95 KHz"; each "-" press halves it.
            double rb = 2 * SignalGenerator.Nyquist / (Math.Pow(2, chNIndex) * 1024);
            int f = 1;
            if (rb > 1000000) { string3a = " MHz"; f = 1000000; }
            else
                if (rb > 1000) { string3a = " KHz"; f = 1000; }
                else { string3a ="Hz"; f = 1; }
            textBoxCenterFrequency.Text = String.Format("{0:0.00}", centerFrequency / centerFrequencyfactor);
            textBoxCenterFrequencyResizedWindow.Text = textBoxCenterFrequency.Text;
            TextBoxBandwidthFrequency.Text = String.Format("{0:0.00}", Lspan / spanFrequencyFactor);
            TextBoxBandwidthFrequencyResizedWindow.Text = TextBoxBandwidthFrequency.Text;
            if (LmeasureFreq ) 
            { 
                buttonMeasureFreq.Background = paint.getOnBrush();
                buttonMarkerResizedWindow.Background = paint.getOnBrush();
            }
            else { 
                buttonMeasureFreq.Background = paint.getOffBrush();
                buttonMarkerResizedWindow.Background = paint.getOffBrush();
            }
            LabelFFTResolution.Content = "  RBW " + String.Format("{0:0.00}", rb / f) + string3a;
            LabelFFTResolutionResizedWindow.Content = "  RBW " + String.Format("{0:0.00}", rb / f) + string3a;
            getStartAndStopFrequency();
            if (!LwindowIsNormalized)
            {
                fillTheFreqLabels();
            }
        }

        private void getStartAndStopFrequency()
        {
          // In the narrowest span the center is forced to half the span, so the view starts at 0
          // Hz.
          if(lowestSpanPossible)
          {
              centerFrequency = bandwidthFrequency / 2;
              Lspan = bandwidthFrequency;
          }
          else
          {
              centerFrequency = getCenterFrequency((int)centFreq);
          }
          LstartFrequency = centerFrequency - Lspan / 2;
          // The start is clamped at 0 because a negative frequency has no bin.
          if (LstartFrequency < 0) { LstartFrequency = 0; }
          LstopFrequency = centerFrequency + Lspan / 2;
          // fre is the width of one FFT bin: 2 * Nyquist / (N * numData). Start and stop are
          // snapped down to whole bins, so the plotter indices Lstart and Lstop match the labels.
          double fre = 2 * SignalGenerator.Nyquist / (getN() * SignalGenerator.numData);
          Lstart = (int)(LstartFrequency / fre);
          Lstop = (int)(LstopFrequency / fre);
          Lstart = (int)(LstartFrequency / fre);
          LstartFrequency = Lstart * fre;LstopFrequency = Lstop * fre;
          labelNyquist.Content = Convert.ToString(SignalGenerator.Nyquist);
          labelNyquistResizedWindow.Content = "BW= " + Convert.ToString(SignalGenerator.Nyquist) + " Hz";
        }

        /// <summary>
        /// chNIndex is pulled back to 0 if it has gone negative. NVals[0] = 2 is the smallest
        /// length, so indexing is always valid on the low side.
        /// </summary>
        public int getN() { if (chNIndex < 0) { chNIndex = 0; } return NVals[chNIndex]; }

        private void ch1More_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated &&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // The dB/Div index is kept inside DbDivVals (1 to 20 dB). A press past either end
                // undoes itself, and change flags are only raised inside the range.
                ++ch1dBDivIndex; if (ch1dBDivIndex < DbDivVals.Length) { Lch1SettinghasChanged = true;Oscilloscope.ch1SettinghasChanged = true; }
                if (ch1dBDivIndex == DbDivVals.Length) { --ch1dBDivIndex; }
                Lch1MeausreVolt = false; getSetUp();
            }
        }
        private void ch1Less_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                --ch1dBDivIndex; if (ch1dBDivIndex >= 0 ) { Lch1SettinghasChanged = true; Oscilloscope.ch1SettinghasChanged = true; }
                if (ch1dBDivIndex < 0) { ch1dBDivIndex = 0; }
                Lch1MeausreVolt = false; getSetUp();
            }
        }
        private void print_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    PrintDialog printDialog = new PrintDialog();
                    if ((bool)printDialog.ShowDialog().GetValueOrDefault())
                    {
                        PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
                       
                        double scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / this.ActualWidth,
                                       capabilities.PageImageableArea.ExtentHeight / this.ActualHeight);
                                       Size size = new Size(capabilities.PageImageableArea.ExtentWidth,
                                           capabilities.PageImageableArea.ExtentHeight * 56/99);//make sure window size and dialog box size agree
                        RenderTargetBitmap rtb = new RenderTargetBitmap((int)(this.ActualWidth), (int)(this.ActualHeight), 96d, 96d, PixelFormats.Pbgra32);
                        rtb.Render(this);
                        DrawingVisual dv = new DrawingVisual();
                        using(DrawingContext dc=dv.RenderOpen()) dc.DrawImage(rtb, new Rect(size));
                        printDialog.PrintVisual(dv, "PriveLiaLockInPlot ");
                    }
                }
                catch (Exception exp) { MessageBox.Show(exp.Message, Title); }
            }
        }
        private void savePlot_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog op = new SaveFileDialog();
                    op.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";op.FileName = "lockInPlot";
                    op.DefaultExt = ".bmp";
                    op.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";
                    if (op.ShowDialog() == true) 
                    {
                        int height=(int)this.ActualHeight;int width=(int)this.ActualWidth;
                        RenderTargetBitmap rtb = new RenderTargetBitmap((int)(width), (int)(height), 96d, 96d, PixelFormats.Pbgra32);
                        rtb.Render(this);
                        string im1BmpFile = op.FileName;string extension = System.IO.Path.GetExtension(op.FileName).ToLower();
                        BitmapEncoder encoder;
                        if (extension == ".bmp") { encoder = new BmpBitmapEncoder(); } else if (extension == ".gif") { encoder = new GifBitmapEncoder(); } else if (extension == ".png") { encoder = new PngBitmapEncoder(); } else if (extension == ".jpg") { encoder = new JpegBitmapEncoder(); } else { return; }
                        encoder.Frames.Add(BitmapFrame.Create(rtb));
                        using (var fs = System.IO.File.Create(im1BmpFile)){encoder.Save(fs);}
                    }
                }
                catch (Exception exp) { MessageBox.Show(exp.Message, Title); }
            }
        }
        private void openPlot_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";ofd.FileName = "lockInPlot";
                    ofd.DefaultExt = ".bmp";
                    ofd.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";
                    if (ofd.ShowDialog() == true) { string im1BmpFile = ofd.FileName; System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(im1BmpFile) { UseShellExecute = true }); }
                }
                catch (Exception exp) { MessageBox.Show(exp.Message, Title); }
            }
        }

        private void resetButton_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                reset();
            }
        }

        private void resetColors()
        {
            Lch1C = Colors.Yellow;
            screenBrush = new SolidColorBrush(Colors.Black);
            borderScreen.Background = screenBrush;
            GColor = Colors.Silver;
            getColors();
        }

        private void saveSetting_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog op = new SaveFileDialog();
                    op.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";op.Filter = "(*.txt)|*.txt";
                    op.FileName = "lockInSettings.txt";
                    op.DefaultExt = ".txt";
                    if (op.ShowDialog() == true)
                    {
                        // Settings are stored one per line at fixed positions. Unused slots are
                        // written as empty lines. Recall reads the same positions, so any new
                        // field needs a new index on both sides.
                        string[] writeString = new string[41];
                        string file = op.FileName;
                        writeString[1] = Convert.ToString(ch1dBDivIndex);
                        writeString[2] = Convert.ToString(chNIndex);
                        writeString[3] = Convert.ToString(Oscilloscope.ch1VDivIndex);
                        writeString[4] = Convert.ToString(chNIndexMin);
                        writeString[5] = Convert.ToString(Ch1FFtWindows.SelectedIndex);
                        writeString[6] = Convert.ToString(Lch1WindowsIndex);
                        writeString[7] = Convert.ToString(Lspan);
                        writeString[8] = Convert.ToString(centerFrequency);
                        writeString[9] = Convert.ToString(Lch1MeausreVolt);
                        writeString[10] = Convert.ToString(LmeasureFreq);
                        writeString[11] = Convert.ToString(refFrequency);
                        writeString[12] = Convert.ToString(refAmplitude);
                        writeString[13] = Convert.ToString(numberOfSamples);
                        writeString[15] = Convert.ToString(Laverage);
                        writeString[16] = Convert.ToString(refFrequencyUnitMultiplier);
                        writeString[17] = Convert.ToString(refAmplitudeUnitMultiplier);
                        writeString[18] = Convert.ToString(Lsampling);
                        writeString[21] = Convert.ToString(fineGridIsOn);
                        writeString[23] = Convert.ToString(Lhistory);
                        // Lines 24 and 26 both hold the channel colour.
                        writeString[24] = Convert.ToString(Lch1C);
                        writeString[26] = Convert.ToString(Lch1C);
                        writeString[28] = Convert.ToString(GColor);
                        writeString[29] = Convert.ToString(screenBrush);
                        writeString[30] = Convert.ToString(Oscilloscope.ch1ProbeSetting);
                        writeString[32] = Convert.ToString(LdBVTrue); writeString[33] = Convert.ToString(LdBuTrue); writeString[34] = Convert.ToString(LdBuVTrue);
                        writeString[35] = Convert.ToString(LdBuWTrue); writeString[36] = Convert.ToString(LVRMSTrue); writeString[37] = Convert.ToString(LdBm50True);
                        writeString[38] = Convert.ToString(LdBm600True);
                        writeString[39] = Convert.ToString(LpeakHold); 
                        writeString[40] = Convert.ToString(Oscilloscope.ch1VoltageProbe);
                         System.IO.File.WriteAllLines(file, writeString);
                    }
                }
                catch (Exception exp) { MessageBox.Show(exp.Message, Title); }
            }
        }

        private void recallSetting_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    OpenFileDialog op = new OpenFileDialog();
                    op.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";op.Filter = "(*.txt)|*.txt";
                    op.DefaultExt = ".txt";
                    if (op.ShowDialog() == true)
                    {
                        string file = op.FileName;
                        string[] readText = new string[41];
                        int count = 0;
                        // A file with more than 41 lines overruns readText and ends in the message
                        // box. The settings assigned before the failing line stay applied.
                        foreach (string line in System.IO.File.ReadAllLines(file))
                        {
                             readText[count] = line;
                            ++count;
                        }
                        ch1dBDivIndex = Convert.ToInt16(readText[1]);
                        chNIndex = Convert.ToInt16(readText[2]);
                        Oscilloscope.ch1VDivIndex = Convert.ToInt16(readText[3]);
                        chNIndexMin = Convert.ToInt16(readText[4]);
                        Ch1FFtWindows.SelectedIndex = Convert.ToInt16(readText[5]);  Ch1FFtWindowsResizedWindow.SelectedIndex = Convert.ToInt16(readText[5]);
                        Lch1WindowsIndex = Convert.ToInt16(readText[6]);
                        Lspan = Convert.ToDouble(readText[7]);
                        centerFrequency = Convert.ToDouble(readText[8]); centFreq = centerFrequency; lowestSpanPossible = false;
                        Lch1MeausreVolt = Convert.ToBoolean(readText[9]);
                        LmeasureFreq = Convert.ToBoolean(readText[10]);
                        refFrequency = Convert.ToDouble(readText[11]);
                        refAmplitude = Convert.ToDouble(readText[12]);
                        numberOfSamples = Convert.ToInt16(readText[13]);
                        Laverage = Convert.ToBoolean(readText[15]);
                        refFrequencyUnitMultiplier = Convert.ToInt32(readText[16]);
                        refAmplitudeUnitMultiplier = Convert.ToInt16(readText[17]);
                        Lsampling = Convert.ToBoolean(readText[18]);
                        fineGridIsOn = Convert.ToBoolean(readText[21]);
                        Lhistory = Convert.ToBoolean(readText[23]);
                        Lch1C = ColorConverter.getColor(readText[24]);
                        Lch1C = ColorConverter.getColor(readText[26]);
                        GColor = ColorConverter.getColor(readText[28]);
                        screenBrush = (SolidColorBrush)new BrushConverter().ConvertFromString(readText[29]);
                        Oscilloscope.ch1ProbeSetting =double.Parse(readText[30]);
                        LdBVTrue=Convert.ToBoolean(readText[32]); LdBuTrue=Convert.ToBoolean(readText[33]); LdBuVTrue=Convert.ToBoolean(readText[34]);
                        LdBuWTrue=Convert.ToBoolean(readText[35]); LVRMSTrue=Convert.ToBoolean(readText[36]); LdBm50True=Convert.ToBoolean(readText[37]);
                        LdBm600True=Convert.ToBoolean(readText[38]);
                        LpeakHold = Convert.ToBoolean(readText[39]);
                        Oscilloscope.ch1VoltageProbe= Convert.ToBoolean(readText[40]);
                        borderScreen.Background = screenBrush; 
                        // The grid is rebuilt before getSetUp, because the recalled grid colour
                        // and fine-grid flag are used when drawing.
                        getGridLines();getSetUp();getColors();
                    }
                }
                catch (Exception exp) { MessageBox.Show(exp.Message, Title); }
            }
        }

        private void ch1DeltaV_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                Lch1MeausreVolt = !Lch1MeausreVolt;getSetUp();
            }
        }

        private void ch1RangeLess_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                --Oscilloscope.ch1VDivIndex; if (Oscilloscope.ch1VDivIndex > 0 ) { Lch1SettinghasChanged = true; Oscilloscope.ch1SettinghasChanged = true; }
                if (Menu.ACcoupled500PS50Ohms|| Menu.ACcoupled1GHzVRange50Ohms)//Range 100mV per div (25 mv detectable) is limited by the gain of 150
                {
                    if (Oscilloscope.ch1VDivIndex == 4) { ++Oscilloscope.ch1VDivIndex; }//Range 100mV per div (25 mv detectable) is limited by the gain of 150
                }
                // The range index never goes below 1. Index 0 of dBVvals is not reachable from the
                // buttons.
                if (Oscilloscope.ch1VDivIndex < 1) { 
                    Oscilloscope.ch1VDivIndex = 1; 
                }
                Lch1MeausreVolt = false;getSetUp();
            }
        }

        private void ch1RangeMore_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                ++Oscilloscope.ch1VDivIndex; if (Oscilloscope.ch1VDivIndex < dBVvals.Length ) { Lch1SettinghasChanged = true; Oscilloscope.ch1SettinghasChanged = true; }
                if (Menu.ACcoupled500PS50Ohms|| Menu.ACcoupled1GHzVRange50Ohms) //Range 100mV per div (25 mv detectable) is limited by the gain of 150
                {
                    if (Oscilloscope.ch1VDivIndex == dBVvals.Length - 3) { --Oscilloscope.ch1VDivIndex; }//Range 100mV per div (25 mv detectable) is limited by the gain of 150
                }
                // The upper bound is the last dBVvals entry, 35 dBV.
                if (Oscilloscope.ch1VDivIndex == dBVvals.Length) { 
                    --Oscilloscope.ch1VDivIndex; 
                }
                Lch1MeausreVolt = false;getSetUp();
            }
        }

        private void Ch1FFtWindows_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                Lch1SettinghasChanged = true; Oscilloscope.ch1SettinghasChanged = true;
                Lch1WindowsIndex = Ch1FFtWindows.SelectedIndex;Ch1FFtWindowsResizedWindow.SelectedIndex = Lch1WindowsIndex;
                getSetUp();
            }
        }

        private void Ch1FFtWindowsResizedWindow_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                Lch1SettinghasChanged = true; Oscilloscope.ch1SettinghasChanged = true;
                Lch1WindowsIndex = Ch1FFtWindowsResizedWindow.SelectedIndex; Ch1FFtWindows.SelectedIndex = Lch1WindowsIndex;
                getSetUp();
            }
        }

        private double getCenterFrequency(double center)
        {
            double centerFreqResolution=this.centerFreqResolution;
            // nindex picks the FFT length tier from the distance between center and 0. The step is
            // then coarsened by 2^(9 - nindex). Example: Nyquist 1 MHz, center 100 kHz gives
            // log2(5) = 2.32, so nindex = 3 and the step is multiplied by 2^6 = 64.
            int nindex = (int)Math.Log(SignalGenerator.Nyquist / (2 * center), 2) + 1;
            centerFreqResolution *= Math.Pow(2, NVals.Length - 1 - nindex);
            int x = (int)(center / centerFreqResolution);
            // This rounds to the nearest multiple of the step instead of truncating: x is bumped
            // when the remainder above the lower multiple is larger than the gap to the next one.
            if ((double)(center % (x * centerFreqResolution)) > ((double)(x + 1) * centerFreqResolution % center)) x++;
            int centf = (int)(x * centerFreqResolution);
            // The span is set to twice the distance to the nearer edge, 0 or Nyquist, so that
            // start never goes below 0 and stop never exceeds Nyquist. Example: Nyquist 1 MHz,
            // center 700 kHz gives a span of 600 kHz.
            if (centf > SignalGenerator.Nyquist / 2) { bandwidthFrequency = (int)(2 * (SignalGenerator.Nyquist - centf)); } 
            else { bandwidthFrequency = 2 * centf; }
            return centf;
        }

        private double getBandwidthFrequency(double bandwidth)
        {try
            {
            double bandwidthFreqResolution = this.bandwidthFreqResolution;
            // NIndex grows by one for each halving of the span, or of the distance to Nyquist for
            // wide spans, so narrower spans get longer FFTs. Example: Nyquist 1 MHz, span 100 kHz
            // gives log2(10) = 3.32, so NIndex = 3 + 1 + 1 = 5.
            if (bandwidth < SignalGenerator.Nyquist / 2) { NIndex = (int)Math.Log(SignalGenerator.Nyquist / bandwidth, 2) + 1; ++NIndex; }
            else if ( SignalGenerator.Nyquist-bandwidth <= bandwidthFreqResolution) {  NIndex = 0; }
            else { NIndex = (int)Math.Log(SignalGenerator.Nyquist / (SignalGenerator.Nyquist - bandwidth), 2) + 1;++NIndex; }
            // NIndex is clamped to the last entry of NVals, because that is the largest FFT length
            // available.
            if (NIndex >= NVals.Length ) { NIndex = NVals.Length-1; }
            bandwidthFreqResolution *= Math.Pow(2, (NVals.Length - 1 - NIndex));
            int y = (int)(bandwidth / bandwidthFreqResolution);
            // y is at least one step, so a tiny request never gives a zero span.
            if (y == 0) { y = 1; }
            if ((double)(bandwidth % (y * bandwidthFreqResolution)) > ((double)(y + 1) * bandwidthFreqResolution % bandwidth)) { y++; }
            bandwidthFrequency = y * bandwidthFreqResolution;
            // The span is shrunk one step at a time until it fits inside twice the current center.
            // This keeps the start frequency at or above 0.
            while(bandwidthFrequency > 2*centFreq) { --y; bandwidthFrequency = y * bandwidthFreqResolution; }
            lowestSpanPossible = false;
            // At the minimum of one step, the view is re-anchored so that center = span / 2 (see
            // getStartAndStopFrequency).
            if (y == 1) { lowestSpanPossible = true; getStartAndStopFrequency(); }
            }
            catch (Exception){  MessageBox.Show("Limit of the zoom function.");}
            return bandwidthFrequency;
        }

        private void doCalibration()
        {
            calibrate.calibrateScope();//calibrate the scope
        }
        public void update(Object o, EventArgs sender)
        {
            string time = String.Format("{0,-155}", DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
            if (previousTime != time) { labelTime.Content = time; previousTime = time; }
            // The volt labels are rebuilt after the mouse layer changes its grid size. The flag is
            // cleared here so this runs once.
            if (lockInMouse.LmouseGridSizeIsChanged) { fillCh1VoltLabels(); lockInMouse.LmouseGridSizeIsChanged = false; }
            // Auto set finishes in two stages. The click sets the new sampling rate, and
            // getAutoSet runs on a later tick once the oscilloscope signals that it is ready. It
            // only runs if performAutoSet is set.
            if (Oscilloscope.nowStartTheSpectrumAnalyzerAutoSet)
            {
                Oscilloscope.nowStartTheSpectrumAnalyzerAutoSet = false;
                if (performAutoSet)
                {
                    getAutoSet();
                    performAutoSet = false;
                }
            }
            if (Oscilloscope.scopeRangeHasBeenChanged)
            {
                getSetUp();
                Oscilloscope.scopeRangeHasBeenChanged = false;
            }
           
            // Calibration runs on a worker thread started only on the first tick after the flag is
            // set; once guards against starting it again. Progress is polled from
            // calibrate.calibrationIndex on each timer tick.
            if (Oscilloscope.scopeIsbeingcalibrated && !Oscilloscope.calScope)
            {
                Thread startCal = new Thread(new ThreadStart(doCalibration));
                if (!once)
                {
                    once = true;
                    mainGrid.Children.Remove(textBlockCal); mainGrid.Children.Add(textBlockCal);
                    startCal.Start();
                    calibrate.calibrationIndex = 0;
                    textBlockCal.Text = textBlockCal.Text + "\n";
                    SignalGenerator.calibrationIsBeingDone = true;
                    for (int i = 0; i < 31; ++i) { commentIsAlreadyWritten[i] = false; }
                }
                if (!commentIsAlreadyWritten[calibrate.calibrationIndex])
                {
                    // If the index jumped by more than one since the last tick, the skipped
                    // comments are printed too, so no step is lost from the log.
                    if (calibrate.calibrationIndex - previousIndex > 1)
                    {
                        for (int i = previousIndex + 1; i < calibrate.calibrationIndex; ++i)
                        {
                            textBlockCal.Text = textBlockCal.Text + "\n" + calibrationWindow.comments[i];
                            commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                        }
                    }
                    textBlockCal.Text = textBlockCal.Text + "\n" + calibrationWindow.comments[calibrate.calibrationIndex];
                    commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                    previousIndex = calibrate.calibrationIndex;
                }
                // Index 30 is the last of the 31 comment slots. Reaching it ends calibration,
                // re-enables the inputs and resets the window.
                if (calibrate.calibrationIndex == 30)
                {
                    textBlockCal.Text = ""; once = false;
                    Oscilloscope.scopeIsbeingcalibrated = false;
                    textBoxCenterFrequency.IsEnabled = true; TextBoxBandwidthFrequency.IsEnabled = true; textBoxNumberOfAverages.IsEnabled = true;
                    calibrate.calibrationIndex = 0;
                    SignalGenerator.calibrationIsBeingDone = false;
                    reset();
                }
            }
	    // When the sampling rate changes, Nyquist moves. All the limits and steps that depend on
	    // it are recomputed, and the view returns to the full band.
	    if (previousNyquist != SignalGenerator.Nyquist)
            {
                bandwidthFreqResolution = 2 * SignalGenerator.Nyquist * SignalGenerator.numData / SignalGenerator.memorySize;
                bandwidthLowerLimit = bandwidthFreqResolution;
		        centerFreqResolution = 2 * SignalGenerator.Nyquist / SignalGenerator.memorySize;
                centerLowerLimit = centerFreqResolution * (SignalGenerator.numData * .5) + 300;
                centerUpperLimit = SignalGenerator.Nyquist - centerFreqResolution * (SignalGenerator.numData * .5);
                Lspan = (int)SignalGenerator.Nyquist;
                centerFrequency = Lspan / 2; Lspan = (int)SignalGenerator.Nyquist;centerFrequency = Lspan / 2;centFreq = centerFrequency;NIndex = 0; chNIndex = 0; chNIndexMin = 0; lowestSpanPossible = false;
                previousNyquist = SignalGenerator.Nyquist;
                getSetUp();
           }
            // The measurement readouts are only refreshed in the normal-size window.
            if (LwindowIsNormalized)//this is to avoid over heating of the small screen
            {
                updateMeasurementsInfo();
            }
            // While the colour picker is open, the selected colour is applied live on each tick.
            // When coloringIsDone is set, the picker is removed and all pending flags are cleared.
            if (ColorPicker.coloringIsDone == false)
            {
                refreshColors();
            }
            else
            {
                mainGrid.Children.Remove(c);
                screenColorIsDone = true; gridColorIsDone = true; ch1ColorIsDone = true;
            }
        }

        private void refreshColors()
        {
            if (ch1ColorIsDone == false)
            {
                Lch1C = c.SelectedColor;
                getCh1Colors();
            }
            if (screenColorIsDone == false)
            {
                screenBrush = new SolidColorBrush(c.SelectedColor);
                borderScreen.Background = screenBrush;
            }
            if (gridColorIsDone == false)
            {
                GColor = c.SelectedColor;
                getGridLines();
            }
        }

        private void buttonSaveRef_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog op = new SaveFileDialog();
                    op.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";op.Filter = "(*.txt)|*.txt";
                    op.FileName = "lockIn.txt";
                    op.DefaultExt = ".txt";
                    if (op.ShowDialog() == true)
                    {
                        // A reference is numData plotter values, one per line. Load reads them
                        // back into LrefSignal in the same order.
                        string[] writeString = new string[SignalGenerator.numData];
                        string file = op.FileName;
                        for (int i=0;i<SignalGenerator.numData;++i)
                        {
                            writeString[i] =Convert.ToString(lockInPlotter.Lch1SignalRef[i]);
                        }
                        System.IO.File.WriteAllLines(file, writeString);
                    }
                }
                catch (Exception exp) { MessageBox.Show(exp.Message, Title); }
            }
        }
        private void removeRefrenceResizedWindow_Click(object sender, RoutedEventArgs e)
        {
            LshowRefSignal = false;refSignalIsLoaded = false;
            buttonLoadRef.Content = "Recall Ref";
        }
        private void buttonLoadRef_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // The same button both loads and removes. The state is toggled first; a
                // cancelled dialog or a failed load clears it again, so the next press opens the
                // dialog.
                refSignalIsLoaded = !refSignalIsLoaded;
                if (!refSignalIsLoaded) 
                {
                    buttonLoadRef.Background = paint.getUtilityBrush();
                    buttonLoadRef.Content= "Recall Ref";
                }
                if (!refSignalIsLoaded) { LshowRefSignal = false; }
                if (refSignalIsLoaded)
                {
                    try
                    {
                        OpenFileDialog op = new OpenFileDialog();
                        op.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";op.Filter = "(*.txt)|*.txt";
                        op.DefaultExt = ".txt";
                        if (op.ShowDialog() == true)
                        {
                            string file = op.FileName;
                            int nData = SignalGenerator.numData;
                            int count = 0;
                            foreach (string line in System.IO.File.ReadAllLines(file))
                            {
                                 // Each line must parse as a 16-bit integer. A file longer than
                                 // numData lines overruns LrefSignal, which is caught and shown as
                                 // a message.
                                 LrefSignal[count] = Convert.ToInt16(line);
                                ++count;
                            }
                            LshowRefSignal = true; buttonLoadRef.Background = paint.getOnBrush();
                            buttonLoadRef.Content = "Remove Ref";
                        }
                        else { refSignalIsLoaded = false; }
                    }
                    catch (Exception exp) { refSignalIsLoaded = false; MessageBox.Show(exp.Message, Title); }
                }
            }
        }

        private void buttonCalibrate_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated && !calibrationWindow.setUpIsForDemo)
            {
                Oscilloscope.scopeIsbeingcalibrated = true; Oscilloscope.calScope = false;
                textBoxCenterFrequency.IsEnabled = false;textBoxNumberOfAverages.IsEnabled = false;TextBoxBandwidthFrequency.IsEnabled = false;
            }
        }

        private void optionButton_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                mainGrid.Children.Remove(menuOptions);mainGrid.Children.Add(menuOptions);
            }
        }

        private void menuOptions_MouseLeave(object sender, MouseEventArgs e)
        {
            mainGrid.Children.Remove(menuOptions);
        }

        private void help_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.instrument-docs.example/manuals/Spectrum%20Analyzer%20Manual.pdf") { UseShellExecute = true });
                }
                catch { }
            }
        }

        private void buttonZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // The first press only turns on marker mode, so the user can drag a range. The next
            // press zooms to the span between the two marker points.
            if (!LmeasureFreq) { LmeasureFreq = true; getSetUp(); }else
            {
                if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    LbandwidthOrTiminghasChanged = true;
                    if (lockInMouse.startPoint < lockInMouse.stopPoint)
                    {
                        LstartFrequency = lockInMouse.startPoint;
                        LstopFrequency = lockInMouse.stopPoint;
                    }
                    else
                    {
                        LstopFrequency = lockInMouse.startPoint;
                        LstartFrequency = lockInMouse.stopPoint;
                    }
                    int span = (int)(LstopFrequency - LstartFrequency);
                    centFreq = LstartFrequency + span / 2;
                    centerFrequency = getCenterFrequency((int)centFreq);
                    centFreq = centerFrequency;
                    Lspan = getBandwidthFrequency(span); 
                    chNIndex = NIndex; chNIndexMin = chNIndex;
                    LmeasureFreq = false;
                    // getSetUp runs twice. The second pass uses the unit factors and limits set by
                    // the first.
                    getSetUp();getSetUp();
                }
            }
        }
        private void buttonZoomOut_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                LbandwidthOrTiminghasChanged = true;
                // Zoom out widens by half a span on each side. If one side hits 0 or Nyquist, the
                // excess moves to the other side.
                LstartFrequency -= Lspan / 2;
                if (LstartFrequency < 0)
                {
                    LstopFrequency -= LstartFrequency;
                    LstartFrequency = 0;
                }
                LstopFrequency += Lspan / 2;
                if (LstopFrequency > SignalGenerator.Nyquist)
                {
                    LstartFrequency -= (LstopFrequency - SignalGenerator.Nyquist);
                    if (LstartFrequency < 0) { LstartFrequency = 0; }
                    LstopFrequency = SignalGenerator.Nyquist;
                }
                int span = (int)(LstopFrequency - LstartFrequency);
                centFreq = LstartFrequency + span / 2;
                centerFrequency = getCenterFrequency((int)centFreq);
                centFreq = centerFrequency;
                Lspan = getBandwidthFrequency(span);
                chNIndex = NIndex; chNIndexMin = chNIndex;
                LmeasureFreq = false;
                getSetUp();
            }
        }

        private void buttonFFTResLess_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                ++chNIndex;
                if (chNIndex < NVals.Length)
                {
                    LbandwidthOrTiminghasChanged = true;
                }
                if (chNIndex == NVals.Length) { --chNIndex; }
                getSetUp();
            }
        }

        private void buttonFFTResMore_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                --chNIndex;
                // The resolution cannot go finer than chNIndexMin, the FFT length chosen by the
                // last span change.
                if (chNIndex > chNIndexMin)
                {
                    LbandwidthOrTiminghasChanged = true;
                }
                if (chNIndex < chNIndexMin) { chNIndex = chNIndexMin; }
                getSetUp();
            }
        }

        private void buttonMeasureFreq_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                LmeasureFreq = !LmeasureFreq;
                getSetUp();
            }
        }

        private void textBoxCenterFrequency_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        private void textBoxCenterFrequency_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) { centerFrequencyEnterIsPressed = true;     getTextBoxCenterFrequency(); centerFrequencyEnterIsPressed = false; }
        }

        private void textBoxCenterFrequencyResizedWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) { centerFrequencyEnterIsPressed = true; getTextBoxCenterFrequencyResizedWindow(); centerFrequencyEnterIsPressed = false; }
        }

        private void textBoxCenterFrequencyResizedWindow_TextChanged(object sender, TextChangedEventArgs e)
        {
            
        }
        private void getTextBoxCenterFrequency()
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    double centf = double.Parse(textBoxCenterFrequency.Text);
                    // Center entries outside the limits, or any entry in history mode, are
                    // rejected. The message and restore only happen on Enter.
                    if ((centf * centerFrequencyfactor > centerUpperLimit) || (centf * centerFrequencyfactor < centerLowerLimit)||Lhistory)
                    {
                        if (centerFrequencyEnterIsPressed)
                        {
                            MessageBox.Show(textBoxCenterFrequency.Text + " is not valid.Center Frequency must be between " 
                                        + Convert.ToString(centerLowerLimit) + " and " + Convert.ToString(centerUpperLimit) + "Hz.", Title);
                            double curFre = centerFrequency / centerFrequencyfactor;
                            textBoxCenterFrequency.Text = String.Format("{0:0.00}", curFre);
                        }
                        LbandwidthOrTiminghasChanged = true;
                        textBoxCenterFrequencyResizedWindow.Text = textBoxCenterFrequency.Text;
                    }
                    else
                    {
                        centerFrequency = getCenterFrequency(centf * centerFrequencyfactor);
                        centFreq = centerFrequency;
                        // A new center recomputes the span from the bandwidth that
                        // getCenterFrequency left behind. The FFT length and its minimum then
                        // follow the span.
                        Lspan = getBandwidthFrequency(bandwidthFrequency);
                        chNIndex = NIndex; chNIndexMin = chNIndex;
                        LmeasureFreq = false;
                        getSetUp();
                    }
                }
                catch (Exception)
                {
                    if (centerFrequencyEnterIsPressed)
                    {
                        MessageBox.Show(textBoxCenterFrequency.Text + " is not valid.The number must be  between " + Convert.ToString(centerLowerLimit) + " and " + Convert.ToString(centerUpperLimit) + "Hz.", Title);
                        double curFre = centerFrequency / centerFrequencyfactor;
                        textBoxCenterFrequency.Text = String.Format("{0:0.00}", curFre);
                        textBoxCenterFrequencyResizedWindow.Text = textBoxCenterFrequency.Text;
                    }
                }
            }
        }

        private void getTextBoxCenterFrequencyResizedWindow()
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    double centf = double.Parse(textBoxCenterFrequencyResizedWindow.Text);
                    if ((centf * centerFrequencyfactor > centerUpperLimit) || (centf * centerFrequencyfactor < centerLowerLimit)|| Lhistory)
                    {
                        if (centerFrequencyEnterIsPressed)
                        {
                            MessageBox.Show(textBoxCenterFrequencyResizedWindow.Text + " is not valid.Center Frequency must be between " 
                                        + Convert.ToString(centerLowerLimit) + " and " + Convert.ToString(centerUpperLimit) + "Hz.", Title);
                            double curFre = centerFrequency / centerFrequencyfactor;
                            textBoxCenterFrequencyResizedWindow.Text = String.Format("{0:0.00}", curFre);
                        }
                        LbandwidthOrTiminghasChanged = true;
                        textBoxCenterFrequency.Text=textBoxCenterFrequencyResizedWindow.Text;
                    }
                    else
                    {
                        centerFrequency = getCenterFrequency(centf * centerFrequencyfactor);
                        centFreq = centerFrequency;
                        Lspan = getBandwidthFrequency(bandwidthFrequency);
                        chNIndex = NIndex; chNIndexMin = chNIndex;
                        LmeasureFreq = false;
                        getSetUp();
                    }
                }
                catch (Exception)
                {
                    if (centerFrequencyEnterIsPressed)
                    {
                        MessageBox.Show(textBoxCenterFrequencyResizedWindow.Text + " is not valid.The number must be  between " + Convert.ToString(centerLowerLimit) + " and " + Convert.ToString(centerUpperLimit) + "Hz.", Title);
                        double curFre = centerFrequency / centerFrequencyfactor;
                        textBoxCenterFrequencyResizedWindow.Text = String.Format("{0:0.00}", curFre);
                        textBoxCenterFrequency.Text=textBoxCenterFrequencyResizedWindow.Text;
                    }

                }
            }
        }

        private void TextBoxBandwidthFrequency_TextChanged(object sender, TextChangedEventArgs e)
        {
            
        }
        private void getTextBoxBandWidthFrequency()
        {
           if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
           {
                // The largest span is twice the distance from the center to the nearer edge, 0 or
                // Nyquist.
                double Uppperlimit = 2 * centerFrequency;
                if (centerFrequency > SignalGenerator.Nyquist / 2){Uppperlimit = 2 * (SignalGenerator.Nyquist-centerFrequency);}
                try
                {
                    double bandw = double.Parse(TextBoxBandwidthFrequency.Text);
                    if ((bandw * spanFrequencyFactor > Uppperlimit) || (bandw * spanFrequencyFactor < bandwidthLowerLimit)||Lhistory)
                    {
                        if (bandWidthFrequencyEnterIsPressed)
                        {
                            MessageBox.Show(TextBoxBandwidthFrequency.Text + " is not valid.The number must be between " 
                                        + Convert.ToString(bandwidthLowerLimit) + " and twice the center frequency, " +Convert.ToString(Uppperlimit) + ".", Title);
                            TextBoxBandwidthFrequency.Text = String.Format("{0:0.00}", Lspan / spanFrequencyFactor);
                        }
                        LbandwidthOrTiminghasChanged = true;
                        TextBoxBandwidthFrequencyResizedWindow.Text = TextBoxBandwidthFrequency.Text;

                    }
                    else
                    {
                        centFreq = centerFrequency;
                        Lspan = getBandwidthFrequency(bandw * spanFrequencyFactor);
                        chNIndex = NIndex; chNIndexMin = chNIndex;
                        LmeasureFreq = false;
                        getSetUp();
                    }
                }
                catch (Exception)
                {
                    if (bandWidthFrequencyEnterIsPressed)
                    {
                        MessageBox.Show(TextBoxBandwidthFrequency.Text + " is not valid.The number must be between " + Convert.ToString(bandwidthLowerLimit) + " and twice the center frequency, " + Convert.ToString(Uppperlimit) + ".", Title);
                        TextBoxBandwidthFrequency.Text = String.Format("{0:0.00}", Lspan / spanFrequencyFactor);
                        TextBoxBandwidthFrequencyResizedWindow.Text = TextBoxBandwidthFrequency.Text;
                    }
                }
            }
        }
        private void TextBoxBandwidthFrequency_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) { bandWidthFrequencyEnterIsPressed = true; getTextBoxBandWidthFrequency(); bandWidthFrequencyEnterIsPressed = false; }
        }

        private void TextBoxBandwidthFrequencyResizedWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) { bandWidthFrequencyEnterIsPressed = true; getTextBoxBandWidthFrequencyResizedWindow(); bandWidthFrequencyEnterIsPressed = false; }
        }

        private void getTextBoxBandWidthFrequencyResizedWindow()
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                double Uppperlimit = 2 * centerFrequency;
                if (centerFrequency > SignalGenerator.Nyquist / 2) { Uppperlimit = 2 * (SignalGenerator.Nyquist - centerFrequency); }
                try
                {
                    double bandw = double.Parse(TextBoxBandwidthFrequencyResizedWindow.Text);
                    if ((bandw * spanFrequencyFactor > Uppperlimit) || (bandw * spanFrequencyFactor < bandwidthLowerLimit)||Lhistory)
                    {
                        if (bandWidthFrequencyEnterIsPressed)
                        {
                            MessageBox.Show(TextBoxBandwidthFrequencyResizedWindow.Text + " is not valid.The number must be between "
                                        + Convert.ToString(bandwidthLowerLimit) + " and twice the center frequency, " + Convert.ToString(Uppperlimit) + ".", Title);
                            TextBoxBandwidthFrequencyResizedWindow.Text = String.Format("{0:0.00}", Lspan / spanFrequencyFactor);
                        }
                        LbandwidthOrTiminghasChanged = true;
                        TextBoxBandwidthFrequency.Text = TextBoxBandwidthFrequencyResizedWindow.Text;
                    }
                    else
                    {
                        centFreq = centerFrequency;
                        Lspan = getBandwidthFrequency(bandw * spanFrequencyFactor);
                        chNIndex = NIndex; chNIndexMin = chNIndex;
                        LmeasureFreq = false;
                        getSetUp();
                    }
                }
                catch (Exception)
                {
                    if (bandWidthFrequencyEnterIsPressed)
                    {
                        MessageBox.Show(TextBoxBandwidthFrequencyResizedWindow.Text + " is not valid.The number must be between " + Convert.ToString(bandwidthLowerLimit) + " and twice the center frequency, " + Convert.ToString(Uppperlimit) + ".", Title);
                        TextBoxBandwidthFrequencyResizedWindow.Text = String.Format("{0:0.00}", Lspan / spanFrequencyFactor);
                        TextBoxBandwidthFrequency.Text = TextBoxBandwidthFrequencyResizedWindow.Text;
                    }
                }
            }
        }

        private void TextBoxBandwidthFrequencyResizedWindow_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void buttonRegularSampling_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                textBoxNumberOfAverages.Text = "1";
                Lsampling = true; Laverage = false; Lhistory = false; LpeakHold = false;
                getSetUp();
            }
        }

        private void buttonChangeTheNumberOfDisplayAverages_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                textBoxNumberOfAverages.Text = Convert.ToString(10);
                LnumberOfAverages = 10;
                Lsampling = false; Lhistory = false; LpeakHold = false; Laverage = true;
                getSetUp();
            }
        }

        private void buttonPeakHold_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                Lch1SettinghasChanged = true; Oscilloscope.ch1SettinghasChanged = true;
                LnumberOfAverages = 10;
                Lsampling = false; Lhistory = false; LpeakHold = true; Laverage = false;
                getSetUp();
            }
        }

        private void textBoxNumberOfAverages_TextChanged(object sender, TextChangedEventArgs e)
        {
           // This runs on every keystroke. Errors only colour the text red, and the message box is
           // kept for Enter. In peak hold the box is disabled and getSetUp writes the count into
           // both boxes and then blanks them, so the box is read only outside peak hold.
           if (!LpeakHold) getnumberOfAverages();
      
        }
        private void getnumberOfAverages()
        {
            int min = 1;int max = Oscilloscope.maxNumberOfAveraging;
            string mess = "For the number of averages \"" + textBoxNumberOfAverages.Text + "\"  is not a valid entry. Please enter a value between "
                          + Convert.ToString(min) + "and " + Convert.ToString(max)+" A blank space represents infinity for the history mode.";
            try
            {
                // In history mode, 0, a blank box, "inf" or "infinity" (lower or upper case), or a
                // count of max + 1 means keep the history forever.
                if (Lhistory)
                {
                    LhistographForever = false;
                    if (textBoxNumberOfAverages.Text == "0"){LhistographForever = true; }
                    if (textBoxNumberOfAverages.Text == ""){LhistographForever = true; }
                    if (textBoxNumberOfAverages.Text == "inf") { LhistographForever = true; }
                    if (textBoxNumberOfAverages.Text == "infinity") { LhistographForever = true; }
                    if (textBoxNumberOfAverages.Text == "INF") { LhistographForever = true; }
                    if (textBoxNumberOfAverages.Text == "INFINITY") { LhistographForever = true; }
                    if (numberOfSamples ==max+1) { LhistographForever = true; }
                    if (LhistographForever) { textBoxNumberOfAverages.Text = "infinity";}
                }
                if (!LhistographForever)
                {
                    // Text that is not a whole 16-bit number throws here. In history mode that
                    // becomes infinity, and otherwise the box turns red.
                    int n = Convert.ToInt16(textBoxNumberOfAverages.Text);
                    if (n <= max && n >= min)
                    {
                        textBoxNumberOfAverages.Foreground = Brushes.DarkGreen; numberOfSamples = n; 
                        getSetUp();
                    }
                    else
                    {
                        textBoxNumberOfAverages.Foreground = Brushes.Red;
                        if (numberOfAveragesEnterIsPressed) 
                        { 
                            MessageBox.Show(mess, (Title));
                            textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                        }
                    }
                }
            }
            catch
            {
                if (Lhistory) { LhistographForever = true; textBoxNumberOfAverages.Text = "infinity"; }
                else{
                    textBoxNumberOfAverages.Foreground = Brushes.Red; 
                    if (numberOfAveragesEnterIsPressed) { MessageBox.Show(mess, (Title)); }
                }
            }
        }
        private void textBoxNumberOfAverages_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                numberOfAveragesEnterIsPressed = true;
                getnumberOfAverages();
                numberOfAveragesEnterIsPressed = false;
            }
        }

        private void buttonHistory_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                textBoxNumberOfAverages.Text =Convert.ToString( 10);
                LnumberOfSignalsInSAhistoryMode =10;
                Lhistory = true; Lsampling = false; Laverage = false; LpeakHold = false;
                getSetUp();
            }
        }

        private void screenColor_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false; screenColorIsDone = false;
            mainGrid.Children.Remove(c); mainGrid.Children.Add(c); c.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);
        }

        private void gridColor_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false; gridColorIsDone = false;
            mainGrid.Children.Remove(c); mainGrid.Children.Add(c); c.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);
        }

        private void ch1Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false; ch1ColorIsDone = false;
            mainGrid.Children.Remove(c); mainGrid.Children.Add(c); c.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);
        }

        private void fineGrid_Click(object sender, RoutedEventArgs e)
        {
            fineGridIsOn = !fineGridIsOn;
            if (fineGridIsOn) { fineGrid.Header = "Remove Fine Grid"; }
            else { fineGrid.Header = "Add Fine Grid"; }
            getGridLines();mainGrid.Children.Remove(menuOptions);
        }
        private void exit_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                mainGrid.Children.Remove(menuOptions);
            }
        }
        private void DBV_Click(object sender, RoutedEventArgs e)
        {
            LdBVTrue = true; LdBuTrue = false; LdBuVTrue = false; LdBuWTrue = false; LVRMSTrue = false; LdBm50True = false; LdBm600True = false;
            DBV.Background = Brushes.Chartreuse; DBu.Background = Brushes.DarkBlue; VRMS.Background = Brushes.DarkBlue;
            string fV = "A0 (dBV)"; LabelCh1Amplitude0.Content = fV; getSetUp(); 
            mainGrid.Children.Remove(menuOptions);
        }

        private void DBu_Click(object sender, RoutedEventArgs e)
        {
            LdBuTrue = true; LdBuVTrue = false; LdBuWTrue = false; LdBVTrue = false; LVRMSTrue = false; LdBm50True = false; LdBm600True = false;
            DBu.Background = Brushes.Chartreuse; DBV.Background = Brushes.DarkBlue; VRMS.Background = Brushes.DarkBlue;
            string fV = "A0 (dBu)";LabelCh1Amplitude0.Content = fV; getSetUp(); 
            mainGrid.Children.Remove(menuOptions);
         }

        private void DBuV_Click(object sender, RoutedEventArgs e)
        {
            LdBuTrue = false; LdBuVTrue = true; LdBuWTrue = false; LdBVTrue = false; LVRMSTrue = false; LdBm50True = false; LdBm600True = false;
            DBu.Background = Brushes.Chartreuse; DBV.Background = Brushes.DarkBlue; VRMS.Background = Brushes.DarkBlue;
            string fV = "A0 (dBuV)"; LabelCh1Amplitude0.Content = fV; getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }

        private void DBuW_Click(object sender, RoutedEventArgs e)
        {
            LdBuTrue = false; LdBuVTrue = false; LdBuWTrue = true; LdBVTrue = false; LVRMSTrue = false; LdBm50True = false; LdBm600True = false;
            DBu.Background = Brushes.Chartreuse; DBV.Background = Brushes.DarkBlue; VRMS.Background = Brushes.DarkBlue;
            string fV = "A0 (dBuW)"; LabelCh1Amplitude0.Content = fV; getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }

        private void VRMS_Click(object sender, RoutedEventArgs e)
        {
            LVRMSTrue = true; LdBVTrue = false; LdBuTrue = false; LdBuVTrue = false; LdBuWTrue = false; LdBm50True = false; LdBm600True = false;
            DBV.Background = Brushes.DarkBlue;DBu.Background = Brushes.DarkBlue; VRMS.Background = Brushes.Chartreuse;
            string fV = "A0 (VRMS)"; LabelCh1Amplitude0.Content = fV; getSetUp(); 
            mainGrid.Children.Remove(menuOptions);
        }

        private void DBM50_Click(object sender, RoutedEventArgs e)
        {
            LVRMSTrue = false;LdBVTrue = false; LdBuTrue = false; LdBuVTrue = false; LdBuWTrue = false; LdBm50True = true; LdBm600True = false;
            DBV.Background = Brushes.DarkBlue; DBu.Background = Brushes.DarkBlue; VRMS.Background = Brushes.Chartreuse;
            string fV = "A0 (dBm/50)"; LabelCh1Amplitude0.Content = fV; getSetUp(); 
            mainGrid.Children.Remove(menuOptions);
        }

        private void DBM600_Click(object sender, RoutedEventArgs e)
        {
            LVRMSTrue = false;LdBVTrue = false; LdBuTrue = false; LdBuVTrue = false; LdBuWTrue = false; LdBm50True = false; LdBm600True = true;
            DBV.Background = Brushes.DarkBlue; DBu.Background = Brushes.DarkBlue; VRMS.Background = Brushes.Chartreuse;
            string fV = "A0(dBm/600)"; LabelCh1Amplitude0.Content = fV; getSetUp(); 
            mainGrid.Children.Remove(menuOptions);
        }
        private void autoSetButton_Click(object sender, RoutedEventArgs e)
        {
            doTheAutoSetting();
        }
        private void doTheAutoSetting()
        {
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                LbandwidthOrTiminghasChanged = true;
                ch1ProbeSettingPreAutoSet = Oscilloscope.ch1ProbeSetting;
                ch1voltageProbePreAutoSet = Oscilloscope.ch1VoltageProbe;
                adjustSamplingrate();
             }
        }
        private void getAutoSet()
        {
            Oscilloscope.ch1ProbeSetting = ch1ProbeSettingPreAutoSet;
            Oscilloscope.ch1VoltageProbe = ch1voltageProbePreAutoSet;
            Oscilloscope.ch1VDivIndex = 1;
            double curSignal = SignalGenerator.ch1Frequency;
            // Frequencies below 600 Hz are treated as 600 Hz, so the chosen time base and center
            // stay within range.
            if (curSignal < 600) { curSignal = 600; }
            bandwidthFreqResolution = 2 * SignalGenerator.Nyquist * SignalGenerator.numData / SignalGenerator.memorySize;
            bandwidthLowerLimit = bandwidthFreqResolution;
            centerFreqResolution = 2 * SignalGenerator.Nyquist / SignalGenerator.memorySize;
            centerLowerLimit = centerFreqResolution * (SignalGenerator.numData * .5) + 300;
            centerUpperLimit = SignalGenerator.Nyquist - centerFreqResolution * (SignalGenerator.numData * .5);
            Lspan = (int)SignalGenerator.Nyquist;
            centerFrequency = Lspan / 2; Lspan = (int)SignalGenerator.Nyquist; centerFrequency = Lspan / 2; centFreq = centerFrequency; NIndex = 0;
            previousNyquist = SignalGenerator.Nyquist;
            centerFrequencyfactor = 1;
            // The measured frequency, at least 600 Hz and kept inside the center limits, is
            // written into both center boxes and submitted as if Enter were pressed.
            if (curSignal > centerUpperLimit) { curSignal = centerUpperLimit - 2; }
            if (curSignal < centerLowerLimit) { curSignal = centerLowerLimit + 2; }
            textBoxCenterFrequency.Text = Convert.ToString(curSignal);
            textBoxCenterFrequencyResizedWindow.Text = textBoxCenterFrequency.Text;
            centerFrequencyEnterIsPressed = true;
            getTextBoxCenterFrequency();
            getTextBoxCenterFrequencyResizedWindow();
            centerFrequencyEnterIsPressed = false;

            int max = 0, min = 1000; bool checkIfCorrect = false, first = false;
            // Four acquire and generate passes run before the range check, so that data1 holds
            // samples taken at the new settings.
            SignalGenerator.getData(); SignalGenerator.generateData(); SignalGenerator.getData(); SignalGenerator.generateData();
            SignalGenerator.getData(); SignalGenerator.generateData(); SignalGenerator.getData(); SignalGenerator.generateData();
            while (!checkIfCorrect)
            {
                if (!first)
                {
                    max = 0;min = 1000;
                    for (int i = 0; i < SignalGenerator.memorySize - 100; ++i)
                    {
                        if (SignalGenerator.data1[i] > max) { max = SignalGenerator.data1[i]; }
                        if (SignalGenerator.data1[i] < min) { min = SignalGenerator.data1[i]; }
                    }
                    // The range index is stepped up while the samples go above 220 or below 30,
                    // until index 10. This puts the signal inside the ADC window.
                    if (max > 220 || min < 30) { if (Oscilloscope.ch1VDivIndex < 10) { Oscilloscope.ch1VDivIndex++; getSetUp();
                            SignalGenerator.getData(); SignalGenerator.generateData(); SignalGenerator.getData(); SignalGenerator.generateData();
                            SignalGenerator.getData(); SignalGenerator.generateData(); SignalGenerator.getData(); SignalGenerator.generateData(); continue; } }
                    first = true;
                }
                checkIfCorrect = true;
            }
            Oscilloscope.changeGainsAndCalibrate();
            getSetUp();
        }

        private void adjustSamplingrate()
        {
            double curSignal = SignalGenerator.ch1Frequency;
            if (curSignal < 600) { curSignal = 600; }
            // One division is taken as a quarter period spread over numData points. timeDivg is
            // 1e9 divided by that figure, and it picks the first 1-2-5 step above it, from index 3
            // up to 28.
            curSignal = 4 * curSignal / SignalGenerator.numData;
            double timeDivg = (1 /curSignal )*1e9 ;
            if (timeDivg < 5) { Oscilloscope.timeDivIndex = 3; }
            else
                if (timeDivg < 10) { Oscilloscope.timeDivIndex = 4; }
                else
                    if (timeDivg < 20) { Oscilloscope.timeDivIndex = 5; }
                    else
                        if (timeDivg < 50) { Oscilloscope.timeDivIndex = 6; }
                        else
                            if (timeDivg < 100) { Oscilloscope.timeDivIndex = 7; }
                            else
                                if (timeDivg < 200) { Oscilloscope.timeDivIndex = 8; }
                                else //in microseconds
                                    if (timeDivg < 500) { Oscilloscope.timeDivIndex = 9; }
                                    else
                                        if (timeDivg < 1000) { Oscilloscope.timeDivIndex = 10; }
                                        else
                                            if (timeDivg < 2000) { Oscilloscope.timeDivIndex = 11; }
                                            else
                                                if (timeDivg < 5000) { Oscilloscope.timeDivIndex = 12; }
                                                else
                                                    if (timeDivg < 10000) { Oscilloscope.timeDivIndex = 13; }
                                                    else
                                                        if (timeDivg < 20000) { Oscilloscope.timeDivIndex = 14; }
                                                        else
                                                            if (timeDivg < 50000) { Oscilloscope.timeDivIndex = 15; }
                                                            else
                                                                if (timeDivg < 100000) { Oscilloscope.timeDivIndex = 16; }//in ms 
                                                                else
                                                                    if (timeDivg < 200000) { Oscilloscope.timeDivIndex = 17; }
                                                                    else
                                                                        if (timeDivg < 500000) { Oscilloscope.timeDivIndex = 18; }
                                                                        else
                                                                            if (timeDivg < 1000000) { Oscilloscope.timeDivIndex = 19; }
                                                                            else
                                                                                if (timeDivg < 2000000) { Oscilloscope.timeDivIndex = 20; }
                                                                                else //in s 
                                                                                    if (timeDivg < 5000000) { Oscilloscope.timeDivIndex = 21; }
                                                                                    else
                                                                                        if (timeDivg < 10000000) { Oscilloscope.timeDivIndex = 22; }
                                                                                        else
                                                                                            if (timeDivg < 20000000) { Oscilloscope.timeDivIndex = 23; }
                                                                                            else
                                                                                                if (timeDivg < 50000000) { Oscilloscope.timeDivIndex = 24; }
                                                                                                else
                                                                                                    if (timeDivg < 100000000) { Oscilloscope.timeDivIndex = 25; }//in s
                                                                                                    else
                                                                                                        if (timeDivg < 200000000) { Oscilloscope.timeDivIndex = 26; }
                                                                                                        else
                                                                                                            if (timeDivg < 500000000) { Oscilloscope.timeDivIndex = 27; }
                                                                                                            else if (timeDivg < 1000000000) { Oscilloscope.timeDivIndex = 28; }
            Oscilloscope.getTimeDiv(); Oscilloscope.getsamplingRate();
            // The spectrum analyzer picks up the new rate from this flag. getAutoSet then sets the
            // range and center for the new Nyquist.
            SpectrumAnalyzer.changeSamplingrate = true;
            getAutoSet();
        }
        private void buttonAutoCenter_Click(object sender, RoutedEventArgs e)
        {
            doTheAutoSetting();
        }

        private void buttonDecreaseNyquist_Click(object sender, RoutedEventArgs e)
        {
            // Decreasing the bandwidth jumps the time base to index 14, then 22, then 27. The
            // increase button steps back through 22, 14 and 13.
            if (Oscilloscope.timeDivIndex < 14 ) { Oscilloscope.timeDivIndex = 14; } 
            else if (Oscilloscope.timeDivIndex < 22 ) { Oscilloscope.timeDivIndex = 22; }else{Oscilloscope.timeDivIndex = 27;}
            Oscilloscope.getTimeDiv();Oscilloscope.getsamplingRate();SpectrumAnalyzer.changeSamplingrate = true;  
        }

        private void buttonIncreaseNyquist_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.timeDivIndex > 26) { Oscilloscope.timeDivIndex = 22; } 
            else if (Oscilloscope.timeDivIndex > 21) { Oscilloscope.timeDivIndex = 14; } else{Oscilloscope.timeDivIndex = 13; }
            Oscilloscope.getTimeDiv();Oscilloscope.getsamplingRate();SpectrumAnalyzer.changeSamplingrate = true;  
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            // The closing setup runs again after Close. lockInWindow_Closed already calls it, so
            // it runs on both paths.
            Close();
            getClosingSetUP();
        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            SAwindowIsMaximized = !SAwindowIsMaximized;
            if (SAwindowIsMaximized)
            {
                maximizeTheWindow();
                getSetUp();
            }
            else
            {
                normalizeTheWindow();
                getSetUp();
            }
        }

        private void maximizeTheWindow()
        {
            LwindowIsNormalized = false;
            this.Top = 0; this.Left = 0;
            this.Width = SystemParameters.WorkArea.Width; this.Height = SystemParameters.WorkArea.Height;
            addTheResizingButtons();
        }

        private void normalizeTheWindow()
        {
            LwindowIsNormalized = true;
            this.Width = 920;
            this.Height = 720;
            WindowState = WindowState.Normal;
            double dw = this.Width - previousWindowWidth;
            double dh = this.Height - previousWindowHeight;
            mainGrid.Height = mainGrid.Height + dh;
            mainGrid.Width = mainGrid.Width + dw;
            borderTitleBar.Width = borderTitleBar.Width + dw;
            stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + dw;
            labelTime.Width = labelTime.Width + dw;
            removeResizedWindowStackPanels();
            removeWindowStackPanels();
            addWindowStackPanels();
            LspectrumScreenHeight = (int)SignalGenerator.numData;
            LspectrumScreenWidth = (int)SignalGenerator.numData;
            borderScreen.Margin = new Thickness(50, 50, 0, 0);
            spb.Margin = new Thickness(50, 50, 0, 0);
            m.Margin = new Thickness(50, 50, 0, 0);
            getGridLines();
            previousWindowWidth = this.Width;
            previousWindowHeight = this.Height;
            LamplitudeFactorDueToWindowResizing = 1;
            LdecimationFactorDueToWindowResizing = 1;
        }

        private void resizeTheWindow()
        {
            if (this.Width != 920 || this.Height != 720)
            {
                LwindowIsNormalized = false;
            }
            else
            {
                LwindowIsNormalized = true;
            }
            if (LwindowIsNormalized) { normalizeTheWindow(); } else { addTheResizingButtons(); }
        }

        private void addTheResizingButtons()
        {
           try
            {
                // The window is kept at least 390 × 300.
                if (this.Width < 390) { this.Width = 390; }
                if (this.Height < 300) { this.Height = 300; }
                double dw = this.Width - previousWindowWidth;
                double dh = this.Height - previousWindowHeight;
                // Height and width that would go below zero are carried over in the shortage
                // fields. A later enlargement first pays back what was lost, so the panels return
                // to their original sizes.
                double hs = mainGrid.Height + dh+mainGridHeightShoratge;
                if (hs < 0) { mainGridHeightShoratge = hs;hs = 0; }else{mainGridHeightShoratge=0;}
                mainGrid.Height = hs;double ws = mainGrid.Width + dw;
                if (ws < 0) { ws = 0; }   mainGrid.Width = ws;
                borderTitleBar.Width = borderTitleBar.Width + dw;
                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + dw;
                double dlt = labelTime.Width + dw+labelWidthShortage;
                if (dlt < 0) { labelWidthShortage = dlt; dlt=0; }else{labelWidthShortage=0;}
                labelTime.Width = dlt;
                LspectrumScreenHeight = (int)this.Height;
                LspectrumScreenWidth = (int)this.Width;
                // The plot area is the window minus 120 px of width and 150 px of height, kept at
                // least 1 px. It is rounded up to an even number so that it halves evenly.
                LspectrumScreenHeight -= 150;
                LspectrumScreenWidth -= 120;
                if (LspectrumScreenHeight < 1) { LspectrumScreenHeight = 1; } if (LspectrumScreenWidth < 1) { LspectrumScreenWidth = 1; }
                if ((LspectrumScreenHeight % 2) == 1) { LspectrumScreenHeight++; } if ((LspectrumScreenWidth % 2) == 1) { LspectrumScreenWidth++; }
                getGridLines();
                removeWindowStackPanels();
                removeResizedWindowStackPanels();
                addResizedWindowStackPanels();
                getColors();
                locateThePanelsAtTheProperPlace();
                previousWindowWidth = this.Width;
                previousWindowHeight = this.Height;
                // The plotter scales by these ratios against the native numData × numData screen.
                // Example: a plot height twice numData gives an amplitude factor of 2.0.
                LamplitudeFactorDueToWindowResizing = 1.0 * LspectrumScreenHeight / SignalGenerator.numData;
                LdecimationFactorDueToWindowResizing = 1.0 * LspectrumScreenWidth / SignalGenerator.numData;
            }
            catch { }
        }

        private void locateThePanelsAtTheProperPlace()
        {
            borderScreen.Margin = new Thickness(50, 50, 0, 0);spb.Margin = new Thickness(50, 50, 0, 0);m.Margin = new Thickness(50, 50, 0, 0);
            stackPanelBottomResizedWindow.Margin = new Thickness(50, 0, 0, 5);stackPanelTopResizedWindow.Margin = new Thickness(50, 25, 0, 0);
            borderUtilityResizedWindow.Margin = new Thickness(50, 2, 0, 0);borderSamplingResizedWindow.Margin = new Thickness(900, 2, 0, 0);
            // Under 1350 px of width, the logo's right margin shrinks with the window.
            if (this.Width < 1350) { stackPanelCompanyLogo.Margin = new Thickness(0, 0, this.Width - 1290, 0); }
            else { stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0); }
            getTheLabels();
        }

        private void getTheLabels()
        {
            fillCh1VoltLabels();
            fillTheFreqLabels();
        }

        private void fillCh1VoltLabels()
        {
            if (Oscilloscope.ch1On)
            {
                double win = LspectrumScreenHeight; if (win < 0) { win = 0; }
                double wg = win / 10;
                stackPanelCh1VoltDivLabels.Height = win+50;
                double[] v = new double[10];
                string[] u = new string[10];
                for (int i = 0; i < 10; ++i)
                {
                    v[i] = Lch1dBVRange - i * Lch1dBDiv; u[i] = "dBV";
                    if (LdBuTrue) { u[i] = "dBu"; v[i] = v[i] + 2.21; }
                    if (LdBuVTrue) { u[i] = "dBu"; v[i] = v[i] + 120; }
                    if (LdBuWTrue) { u[i] = "dBu"; v[i] = v[i] + 43.01; }
                    if (LVRMSTrue) { u[i] = "V"; v[i] = Math.Pow(10,v[i]/20); }
                    if (LdBm50True) { v[i] = v[i] + 30 - 10 * Math.Log10(50); u[i] = "dBm"; }
                    if (LdBm600True) { v[i] = v[i] + 30 - 10 * Math.Log10(600); u[i] = "dBm"; }
                    if (LVRMSTrue&&v[i]<1)
                    { 
                        u[i] = "mV"; v[i] = 1000 * v[i];if(v[i]<1){u[i] = "uV"; v[i] = 1000 * v[i];}
                    }
                }
                if (Oscilloscope.acDcIndexCh1 == 0) { labelUnitCh1.Content = Oscilloscope.ch1DivUnit + "DC" + Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X"; }
                if (Oscilloscope.acDcIndexCh1 == 2) { labelUnitCh1.Content = Oscilloscope.ch1DivUnit + "AC" + Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X"; }
                labelv0Ch1.Content = String.Format("{0:0.0}", v[0])+u[0];
                labelv1Ch1.Content = String.Format("{0:0.0}", v[1])+u[1];
                labelv2Ch1.Content = String.Format("{0:0.0}", v[2])+u[2];
                labelv3Ch1.Content = String.Format("{0:0.0}", v[3])+u[3];
                labelv4Ch1.Content = String.Format("{0:0.0}", v[4])+u[4];
                labelv5Ch1.Content = String.Format("{0:0.0}", v[5])+u[5];
                labelv6Ch1.Content = String.Format("{0:0.0}", v[6])+u[6];
                labelv7Ch1.Content = String.Format("{0:0.0}", v[7])+u[7];
                labelv8Ch1.Content = String.Format("{0:0.0}", v[8])+u[8];
                labelv9Ch1.Content = String.Format("{0:0.0}", v[9])+u[9];
                labelUnitCh1.Height = wg; labelv0Ch1.Height = wg; labelv1Ch1.Height = wg; labelv2Ch1.Height = wg; labelv3Ch1.Height = wg;
                labelv4Ch1.Height = wg; labelv5Ch1.Height = wg; labelv6Ch1.Height = wg; labelv7Ch1.Height = wg; labelv8Ch1.Height = wg; labelv9Ch1.Height = wg;
                // Tick labels are thinned when rows get too small. Below 14 px only rows 0 and 5
                // show, below 28 px every third row shows, and below 55 px every second row shows.
                // Each visible label takes the height of the hidden ones.
                if (wg < 14) { wg = 6 * wg; labelUnitCh1.Height = wg; labelv0Ch1.Height = 0; labelv1Ch1.Height = 0; labelv2Ch1.Height = 0; labelv3Ch1.Height = 0; 
                               labelv4Ch1.Height= 0; labelv5Ch1.Height = wg; labelv6Ch1.Height = 0; labelv7Ch1.Height = 0; labelv8Ch1.Height = 0; 
                    return;
                } else
                    if (wg < 28) { wg = 3 * wg; labelUnitCh1.Height = wg; labelv0Ch1.Height = 0; labelv1Ch1.Height = 0; labelv2Ch1.Height = wg; labelv3Ch1.Height = 0; 
                                   labelv4Ch1.Height = 0; labelv5Ch1.Height = wg; labelv6Ch1.Height = 0; labelv7Ch1.Height = 0; labelv8Ch1.Height = wg; labelv9Ch1.Height = 0;
                    return;
                } else
                        if (wg < 55) { wg = 2 * wg; labelUnitCh1.Height = wg; labelv0Ch1.Height = 0; labelv1Ch1.Height = wg; labelv2Ch1.Height = 0; labelv3Ch1.Height = wg; 
                                       labelv4Ch1.Height = 0; labelv5Ch1.Height = wg; labelv6Ch1.Height = 0; labelv7Ch1.Height = wg; labelv8Ch1.Height = 0;
                        return;
                }
            }
            else 
            { 
                labelv0Ch1.Content = ""; labelv1Ch1.Content = ""; labelv2Ch1.Content = ""; labelv3Ch1.Content = ""; labelv4Ch1.Content = "";
                labelv5Ch1.Content = ""; labelv6Ch1.Content = ""; labelv7Ch1.Content = ""; labelv8Ch1.Content = ""; labelv9Ch1.Content = "";
                labelUnitCh1.Content = ""; 
            }
        }

        private void fillTheFreqLabels()
        {
            double win = LspectrumScreenWidth; if (win < 0) { win = 0; }
            double wg = win / 10;
            stackPanelFreqDivlabels.Width = win+60;
            labelt0.Width = wg; labelt1.Width = wg; labelt2.Width = wg; labelt3.Width = wg; labelt4.Width = wg; labelt5.Width = wg;
            labelt6.Width = wg; labelt7.Width = wg; labelt8.Width = wg; labelt9.Width = wg; labelt10.Width = wg;
            // Frequency labels are thinned the same way by column width: below 10 px only the
            // first one shows, below 20 px labels 0, 5 and 10 show, and below 40 px every second
            // one shows.
            if (wg < 10) { wg = 10 * wg; labelt0.Width = wg; labelt1.Width = 0; labelt2.Width = 0; labelt3.Width = 0; labelt4.Width = 0; 
                                         labelt5.Width = 0; labelt6.Width = 0; labelt7.Width = 0; labelt8.Width = 0; labelt9.Width = 0; labelt10.Width = 0;
            }else
                if (wg < 20) { wg = 5 * wg; labelt0.Width = wg; labelt1.Width = 0; labelt2.Width = 0; labelt3.Width = 0; labelt4.Width = 0;
                                            labelt5.Width = wg; labelt6.Width = 0; labelt7.Width = 0; labelt8.Width = 0; labelt9.Width = 0; labelt10.Width = wg;
                }else
                    if (wg < 40) { wg = 2 * wg; labelt0.Width = wg; labelt1.Width = 0; labelt2.Width = wg; labelt3.Width = 0; labelt4.Width = wg; 
                                                labelt5.Width = 0; labelt6.Width = wg; labelt7.Width = 0; labelt8.Width = wg; labelt9.Width = 0; labelt10.Width = wg;
                    }
            double diff = (LstopFrequency - LstartFrequency) / 10;
            string[] u = new string[11];double[] v = new double[11];
            for (int i = 0; i < 11; ++i) { v[i] = LstartFrequency + i * diff; }
            // Each tick is scaled to KHz at 1000 and to MHz at one million.
            for (int i = 0; i < 11; ++i) { u[i] = "Hz"; if (v[i] >= 1000) { u[i] = "KHz"; v[i] = v[i] / 1000; if (v[i] >= 1000) { u[i] = "MHz"; v[i] = v[i] / 1000; } } }
            labelt0.Content = String.Format("{0:0.0}", v[0]) + u[0]; labelt1.Content = String.Format("{0:0.0}", v[1]) + u[1]; labelt2.Content = String.Format("{0:0.0}", v[2]) + u[2];
            labelt3.Content = String.Format("{0:0.0}", v[3]) + u[3];labelt4.Content = String.Format("{0:0.0}", v[4]) + u[4];labelt5.Content = String.Format("{0:0.0}", v[5]) + u[5];
            labelt6.Content = String.Format("{0:0.0}", v[6]) + u[6];labelt7.Content = String.Format("{0:0.0}", v[7]) + u[7];labelt8.Content = String.Format("{0:0.0}", v[8]) + u[8];
            labelt9.Content = String.Format("{0:0.0}", v[9]) + u[9];labelt10.Content = String.Format("{0:0.0}", v[10]) + u[10];
        }

        private void lockInWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            hideMenus();
            // The first SizeChanged comes from the initial layout and is skipped, so the normal
            // 920 × 720 layout is not treated as a resize.
            if (!SAwimdowSizeIsNormalizedAtTheStart) { resizeTheWindow(); }
            SAwimdowSizeIsNormalizedAtTheStart = false;
            LwindowResizingIstakingPlaceForThePlotter = true;
            LwindowResizingIstakingPlaceForTheMouse = true;
        }

        private void removeWindowStackPanels()
        {
            mainGrid.Children.Remove(borderChannelsEveryThing);
            mainGrid.Children.Remove(stackPanelFrequencyEverything);
            mainGrid.Children.Remove(borderUtility);
            mainGrid.Children.Remove(screenButtomRightBorder);
            mainGrid.Children.Remove(screenleftTopBorder);
        }

        private void addWindowStackPanels()
        {
            // Returning to the normal layout closes the separate measurements window.
            if (LspectrumMeasureWindowIsAdded) { measure.Close(); }
            mainGrid.Children.Add(borderChannelsEveryThing);
            mainGrid.Children.Add(stackPanelFrequencyEverything);
            mainGrid.Children.Add(borderUtility);
            mainGrid.Children.Add(screenButtomRightBorder);
            mainGrid.Children.Add(screenleftTopBorder);
        }

        private void removeResizedWindowStackPanels()
        {
            hideMenus();
            mainGrid.Children.Remove(stackPanelTopResizedWindow);
            mainGrid.Children.Remove(stackPanelBottomResizedWindow);
            mainGrid.Children.Remove(borderUtilityResizedWindow);
            mainGrid.Children.Remove(borderSamplingResizedWindow);
            mainGrid.Children.Remove(stackPanelCompanyLogo);
            mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
            mainGrid.Children.Remove(stackPanelFreqDivlabels);
        }

        private void addResizedWindowStackPanels()
        {
            mainGrid.Children.Add(stackPanelTopResizedWindow);
            mainGrid.Children.Add(stackPanelBottomResizedWindow);
            mainGrid.Children.Add(borderUtilityResizedWindow);
            mainGrid.Children.Add(borderSamplingResizedWindow);
            mainGrid.Children.Add(stackPanelCompanyLogo);
            mainGrid.Children.Add(stackPanelCh1VoltDivLabels);
            mainGrid.Children.Add(stackPanelFreqDivlabels);
        }

        private void buttonCh1_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(menuCh1);
            buttonCh1.Background = Brushes.White;
        }

        private void lockInWindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            hideMenus();
        }

        private void hideMenus()
        {
            mainGrid.Children.Remove(probeOptions);
            mainGrid.Children.Remove(menuOptions);
            mainGrid.Children.Remove(menuCh1);
            mainGrid.Children.Remove(filesUtility);
            mainGrid.Children.Remove(menuResizedWindowOptions);
            displayResizedWindow.Background = Brushes.Khaki;
            files.Background = Brushes.Khaki;
            buttonCh1.Background = paint.getOnBrush();
        }

        private void files_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(filesUtility);
            files.Background = Brushes.White;
        }

        private void buttonResizedWindowOptions_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(menuResizedWindowOptions);
            displayResizedWindow.Background = Brushes.White;
        }
        private void textBoxNumberOfAveragesResizedWindow_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!LpeakHold) getNumberOfAveragesResizedWindow();
        }
        private void getNumberOfAveragesResizedWindow()
        {
            int min = 1; int max = Oscilloscope.maxNumberOfAveraging;
            string mess = "For the number of averages \"" + textBoxNumberOfAveragesResizedWindow.Text + "\"  is not a valid entry. Please enter a value between "
                          + Convert.ToString(min) + "and " + Convert.ToString(max) +" A blank space represents infinity for the history mode.";
            try
            {
                if (Lhistory) {
                    LhistographForever = false;
                    if (textBoxNumberOfAveragesResizedWindow.Text == "0") { LhistographForever = true; }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "") { LhistographForever = true; }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "inf") { LhistographForever = true; }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "infinity") { LhistographForever = true; }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "INF") { LhistographForever = true; }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "INFINITY") { LhistographForever = true; }
                    if (numberOfSamples ==max+1) { LhistographForever = true; }
                    if (LhistographForever) { textBoxNumberOfAveragesResizedWindow.Text = "infinity"; }
                }
                if (!LhistographForever)
                {
                    // The same parsing rules apply to the resized-window box.
                    int n = Convert.ToInt16(textBoxNumberOfAveragesResizedWindow.Text);
                    if (n <= max && n >= min)
                    {
                        textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.DarkGreen; numberOfSamples = n;
                        getSetUp();
                    }
                    else
                    {
                        textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Red;
                        if (numberOfAveragesEnterIsPressed) 
                        { MessageBox.Show(mess, (Title)); 
                          textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
                        }
                    }
                }
            }
            catch
            {
                if (Lhistory) { LhistographForever = true; textBoxNumberOfAveragesResizedWindow.Text = "infinity"; }
                else
                {
                    textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Red; 
                    if (numberOfAveragesEnterIsPressed) { MessageBox.Show(mess, (Title)); }
                }
            }
        }
        private void textBoxNumberOfAveragesResizedWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                numberOfAveragesEnterIsPressed = true;
                getNumberOfAveragesResizedWindow();
                numberOfAveragesEnterIsPressed = false;
            }

        }

        private void Measurements_Click(object sender, RoutedEventArgs e)
        {
            if (!LspectrumMeasureWindowIsAdded)
            {  
                measure=new spectrumMeasurements();
                measure.Closed += (s, a) => { LspectrumMeasureWindowIsAdded = false; };
                measure.Show();
                LspectrumMeasureWindowIsAdded = true;
            }
        }

        private void updateMeasurementsInfo()                      
        {
            double curFrequency = SignalGenerator.ch1Frequency;
            // The oscilloscope's reference frequency is used when channel 1 is the reference
            // source and it reads above 1 Hz. Values below 2 Hz are shown as NA.
            if (Oscilloscope.ch1IsUsedAsTheRefFreq && (Oscilloscope.refFrequency > 1)) { curFrequency = Oscilloscope.refFrequency; }
            string f0Freqstr = ""; LabelCh1Freq0.Content = "F0 (Hz)"; Lch1FreqUnit = " Hz";
            f0Freqstr = String.Format("{0:0.0}", curFrequency);
            if (curFrequency < 2) { f0Freqstr = "NA"; }
            if (curFrequency > 1000) { LabelCh1Freq0.Content = "F0 (KHz)"; f0Freqstr = String.Format("{0:0.0000}", curFrequency / 1000); Lch1FreqUnit = " KHz"; }
            if (curFrequency > 1000000) { LabelCh1Freq0.Content = "F0 (MHz)"; f0Freqstr = String.Format("{0:0.0000000}", curFrequency / 1.0e6); Lch1FreqUnit = " MHz"; }
            ch1Frequency.Content = f0Freqstr;Lch1Freq = f0Freqstr;

            // The peak is stored as dB below the reference level, so it is subtracted from the
            // range. It is then converted to the selected unit with the same offsets as getSetUp.
            double ch1PeakAmplitude = Lch1dBVRange - Lch1PeakAmplitude;
            if (LdBuTrue) { ch1PeakAmplitude += 2.21; }
            if (LdBuVTrue) { ch1PeakAmplitude += 120; }
            if (LdBuWTrue) { ch1PeakAmplitude += 43.01; }
            if (LVRMSTrue) { ch1PeakAmplitude = Math.Pow(10,ch1PeakAmplitude/20); }
            if (LdBm50True) { ch1PeakAmplitude = ch1PeakAmplitude + 30 - 10 * Math.Log10(50); }
            if (LdBm600True) { ch1PeakAmplitude = ch1PeakAmplitude + 30 - 10 * Math.Log10(600); }

            // A peak above the displayed reference level is reported as clip instead of a number.
            if (ch1PeakAmplitude > rangeCh1)
            {
                ch1PeakVoltageLabel.Content = "clip"; ch1PeakVoltageLabel.Foreground = Brushes.Red;
                Lch1F0Voltage ="clip";
            }
            else
            {
                ch1PeakVoltageLabel.Content = String.Format("{0:0.00}", ch1PeakAmplitude);
                ch1PeakVoltageLabel.Foreground = Brushes.Lime;
                Lch1F0Voltage = String.Format("{0:0.00}", ch1PeakAmplitude);
            }
        }

        private void getColors()
        {
            getCh1Colors();
        }
        private void getCh1Colors()
        {
            Ch1FFtWindowsResizedWindow.Foreground = new SolidColorBrush(Lch1C);
            ch1Ref.Foreground = new SolidColorBrush(Lch1C);
            ch1MarkerResizedWindow.Foreground = new SolidColorBrush(Lch1C);
            ch1RangeLessResizedWindow.Foreground = new SolidColorBrush(Lch1C);ch1RangeMoreResizedWindow.Foreground = new SolidColorBrush(Lch1C); 
            labelv0Ch1.Foreground = new SolidColorBrush(Lch1C); labelUnitCh1.Foreground = new SolidColorBrush(Lch1C); 
            labelv1Ch1.Foreground = new SolidColorBrush(Lch1C); labelv2Ch1.Foreground = new SolidColorBrush(Lch1C);
            labelv3Ch1.Foreground = new SolidColorBrush(Lch1C); labelv4Ch1.Foreground = new SolidColorBrush(Lch1C);
            labelv5Ch1.Foreground = new SolidColorBrush(Lch1C); labelv6Ch1.Foreground = new SolidColorBrush(Lch1C);
            labelv7Ch1.Foreground = new SolidColorBrush(Lch1C); labelv8Ch1.Foreground = new SolidColorBrush(Lch1C);
            labelv9Ch1.Foreground = new SolidColorBrush(Lch1C); ch1_volt_divResizedWindow.Foreground = new SolidColorBrush(Lch1C);
            ch1vLessResizedWindow.Foreground = new SolidColorBrush(Lch1C);ch1vMoreResizedWindow.Foreground = new SolidColorBrush(Lch1C);
            buttonCh1.Foreground = new SolidColorBrush(Lch1C);
        }
        private void probeOption_MouseLeave(object sender, MouseEventArgs e)
        {
            mainGrid.Children.Remove(probeOptions);
        }

        private void buttonCh1Probe_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated && Oscilloscope.ch1On)
            {
                mainGrid.Children.Remove(probeOptions);mainGrid.Children.Add(probeOptions);probeOptions.Visibility = Visibility.Visible;
                if (LwindowIsNormalized)
                {
                    probeOptions.Margin = new Thickness(804, 112, 0, 0);
                }
                else
                {
                    // In the resized window the probe list opens 110 px to the right of the
                    // channel menu.
                    probeOptions.Margin = new Thickness(menuCh1.Margin.Left+110, menuCh1.Margin.Top, 0, 0);
                }
            }
        }

        private void buttonCh1VProbe_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated && Oscilloscope.ch1On)
            {
                Oscilloscope.ch1VoltageProbe = true;
                getSetUp();
            }
        }

        private void buttonCh1AProbe_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated && Oscilloscope.ch1On)
            {
                Oscilloscope.ch1VoltageProbe = false;
                getSetUp();
            }
        }

        private void pp01_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = .01;
            getSetUp();
        }

        private void pp02_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = .02;
            getSetUp();
        }

        private void pp05_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = .05;
            getSetUp();
        }

        private void pp1_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = .1;
            getSetUp();
        }

        private void pp2_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = .2;
            getSetUp();
        }

        private void pp5_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = .5;
            getSetUp();
        }

        private void p1_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = 1;
            getSetUp();
        }

        private void p2_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = 2;
            getSetUp();
        }

        private void p5_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = 5;
            getSetUp();
        }

        private void p10_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = 10;
            getSetUp();
        }

        private void p20_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = 20;
            getSetUp();
        }

        private void p50_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = 50;
            getSetUp();
        }

        private void p100_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = 100;
            getSetUp();
        }

        private void p200_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = 200;
            getSetUp();
        }

        private void p500_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = 500;
            getSetUp();
        }

        private void p1000_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1ProbeSetting = 1000;
            getSetUp();
        }

        private void lockInWindow_Closed(object sender, EventArgs e)
        {
            getClosingSetUP();
        }
        private void getClosingSetUP()
        {
            Menu.menuSetUpNeedsToBeChanged = true;
            // Closing resets the shared instrument state and restores the normal size, so the next
            // window starts from defaults.
            reset();
            mainGrid.Children.Remove(m);
            mainGrid.Children.Remove(spb);
            mainGrid.Children.Remove(c);
            normalizeTheWindow();
            Menu.lockIn = false;
            GC.Collect();
        }
        ~lockIn()
        {
            GC.Collect();
        }

        private void textBoxRefFrequency_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) { getRefFrequency(); }
        }

        private void textBoxRefFrequency_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
        private void getRefFrequency()
        {
            double lowerLimit = 1; double upperLimit = 2.0e6; 
            string mess = textBoxRefFrequency.Text + " is not valid. Reference Frequency must be between "
                                               + Convert.ToString(lowerLimit) + " and " + Convert.ToString(upperLimit) + "Hz.";
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    double refFreq = double.Parse(textBoxRefFrequency.Text);
                    // The entry is multiplied by the unit factor before the check. Example: 2 in
                    // KHz gives 2000 Hz. It must be strictly between 1 Hz and 2 MHz.
                    refFreq = refFreq * refFrequencyUnitMultiplier;
                    if (refFreq > lowerLimit && refFreq < upperLimit) { refFrequency = refFreq; }
                    else { MessageBox.Show(mess, Title); }
                }
                catch (Exception)
                {
                    MessageBox.Show(mess, Title);
                }
            }
        }

        private void buttonRefFreqUnit_Click(object sender, RoutedEventArgs e)
        {
            // The unit button cycles Hz, KHz, MHz and back to Hz. getSetUp rewrites the box in the
            // new unit.
            if (refFrequencyUnitMultiplier == 1) { refFrequencyUnitMultiplier = 1000; }
            else if (refFrequencyUnitMultiplier == 1000) { refFrequencyUnitMultiplier = 1000000; }
            else { refFrequencyUnitMultiplier = 1; }
            getSetUp();
        }

        private void textBoxRefAmplitude_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) { getRefAmplitude(); }
        }
        private void getRefAmplitude()
        {
            double lowerLimit = .05; double upperLimit = 7;
            string mess = textBoxRefAmplitude.Text + " is not valid. Reference apmplitude y must be between "
                                               + Convert.ToString(lowerLimit) + " and " + Convert.ToString(upperLimit) + "V.";
            if (!Oscilloscope.scopeIsbeingcalibrated&&!ArbitraryGenerator.arbgenIsbeingcalibrated)
           {
                try
                {
                    // The amplitude entry is divided by the factor, since 1000 means mV. Example:
                    // 500 mV gives 0.5 V. It must be strictly between 0.05 and 7 V.
                    double refAmp = double.Parse(textBoxRefAmplitude.Text);refAmp=refAmp/refAmplitudeUnitMultiplier;
                    if (refAmp > lowerLimit && refAmp < upperLimit) { refAmplitude = refAmp;  }
                    else { MessageBox.Show(mess, Title); }
                }
                catch (Exception)
                {
                    MessageBox.Show(mess, Title);
                }
            }
        }

        private void textBoxRefAmplitude_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void buttonRefAmpUnit_Click(object sender, RoutedEventArgs e)
        {
            if (refAmplitudeUnitMultiplier == 1000) { refAmplitudeUnitMultiplier = 1; }
            else { refAmplitudeUnitMultiplier = 1000; }
            getSetUp();
        }

        static private void updateArbpoints() //if sampling rate and phase have been changed
        {
            // The scope and sync state are sent before the waveform is loaded, so the device is
            // configured when the new points arrive.
            bool noSync=false;USBDevice.getFirstWordByteLSB(7, noSync);USBDevice.setScope();
            int curN =1;
            double cursamplingRate = SignalGenerator.initialSamplingRate;
            // h is the number of DAC samples in one period of the reference: the initial sampling
            // rate divided by refFrequency, rounded. When one period would not fit in
            // arbSignalPlot.arbDataSize points, h is capped at arbDataSize - 1. Example: a rate
            // 4096 times refFrequency gives h = 4096.
            long h = (long)Math.Round (cursamplingRate / refFrequency);
            if (h >= arbSignalPlot.arbDataSize)//              number of points in one period//if memory smaller than 2048points sampling rate is so low that downsample is required.
            {
                int arbN1 = arbSignalPlot.arbDataSize - 1;
                double tau = 1.0 * h / arbN1;//larger tau smaller sampling rate for C number of points
                h = arbN1;
            }
            // C is the phase step per sample for one full sine period over curN points. With curN
            // = 1 the one sample is sin(0), the mid-scale value.
            double C = 2 * Math.PI / curN;
            double phaseDeg1 = 0.0;
            double phase1 = phaseDeg1 * Math.PI / 180.0;
            for (int i = 0; i < curN; ++i) { ArbitraryGenerator.signal[i] = (int)(ArbitraryGenerator.digitalPeak*Math.Sin(C * i + phase1) + ArbitraryGenerator.digitalHalfScale); }
            
              // nn and Nh come from curN. The loop below uses nn to choose which low byte gets the
              // extra +4 flag.
              int nn = curN; int Nh = (int)nn / 2;
              signalsForDemo.arbMemorySize = curN;
              // When the mapping starts at point 1, sample 0 goes out first in its own packet with
              // command 1. The loop below then starts from sample 1, so the indexing shifts by
              // dataMappingStartingPoint.
              if (calibrate.dataMappingStartingPoint == 1)
              {
                  USBDevice.dataOut[7] = (byte)(ArbitraryGenerator.signal[0] >> 8);
                  USBDevice.dataOut[6] = (byte)(ArbitraryGenerator.signal[0] % 256);
                  USBDevice.dataOut[1] = 1;USBDevice.send();
              }

              for (int i = 0; i < (arbSignalPlot.arbDataSize - calibrate.dataMappingStartingPoint); ++i)//because of no signals are ads to the oscilloscope
              {
                  // Each sample is split over two bytes. The high byte is signal >> 6. The low
                  // byte is bits 2..7 of the sample moved up by four bits. Example: a sample of
                  // 1000 gives a high byte of 15 and a low byte of ((250 % 64) << 4) = 160 before
                  // the flag bits are adjusted.
                  USBDevice.dataOut[2 * i + 3] = (byte)(ArbitraryGenerator.signal[i + calibrate.dataMappingStartingPoint] >> 6); USBDevice.dataOut[2 * i + 2] = (byte)(((ArbitraryGenerator.signal[i + calibrate.dataMappingStartingPoint] / 4) % 64) << 4);
                  // Bit 0 of every low byte is forced to 1 and bit 2 is forced to 0 (the next
                  // line). The device reads these flag bits from the low byte, so the data bits
                  // sit only in bits 4..7.
                  if (USBDevice.dataOut[2 * i + 2] % 2 == 0) { ++USBDevice.dataOut[2 * i + 2]; }
                  if ((USBDevice.dataOut[2 * i + 2] / 4) % 2 != 0) { USBDevice.dataOut[2 * i + 2] -= 4; }
              }
              for (int i = 0; i < arbSignalPlot.arbDataSize; ++i)//to make sure the rising edge of a square wave is seen by arb at one of the arbSamplingRates for interlieving
              {
                  if (i == (nn - 2))
                  {
                      USBDevice.dataOut[2 * i + 2] += 4;
                  }
              }
              // Command 6 sends the whole packed waveform. It must come after all the bytes above
              // are filled, because dataOut is a shared buffer.
              USBDevice.dataOut[1] = 6; USBDevice.send();
          }

        private void sendAmplitude(double value)
        {
            int offregRef = 7000;
            double masterRefrence = ArbitraryGenerator.masterRefrence;
            value *= ArbitraryGenerator.getAmplitudeCorrectionFactor();//for unity gain offset
            masterRefrence = ArbitraryGenerator.arbDacRefValue;
            value *= ArbitraryGenerator.arbAmplitudeCorrectionFactor; //other amplitude correction factors are involved here too.
            // Above 2000 (after the correction factors), gain register 6 is used instead of
            // register 3. The two registers are always set in opposite states, so exactly one path
            // is active.
            if (value > 2000) 
            { 
                USBDevice.getDCGainregister(3, false); 
                USBDevice.getDCGainregister(6, true); 
            }
            else 
            { 
                USBDevice.getDCGainregister(3, true); 
                USBDevice.getDCGainregister(6, false); 
            }
            USBDevice.setDCGains();
            double a2 = 0.0;
            // k scales the master reference down linearly with amplitude. Example: value = 1000
            // gives k = 1 - 2000000/7000, about -284.7. The clamp below then holds data2 in
            // 0..4095.
            double k = (1.0 - (((2 *1000.0) * value) / offregRef ));
            a2 = k * masterRefrence;
            int dacRes = 4096;
            double data2 = a2 / ArbitraryGenerator.masterRefrence * (double)dacRes;
            if (data2 > 4095) { data2 = 4095; };
            if (data2 < 0) { data2 = 0; }
            // 0xa000 is the command prefix in the top bits, and the 12-bit DAC code sits in the
            // low 12 bits. Example: code 2048 gives 0xa800, sent as 0xa8 in byte 0 and 0x00 in
            // byte 3.
            int sendData2 = 0xa000 + (int)data2;
            USBDevice.dataOut[1] = 4;
            USBDevice.dataOut[0] = (byte)(sendData2 / 0x100);
            USBDevice.dataOut[3] = (byte)(sendData2 % 0x100);
            USBDevice.send();
            // The offset is recomputed after every amplitude change. It depends on refAmplitude
            // through a1, so it must follow the amplitude write.
            sendOffset(0);
        }

        private void sendOffset(double value)
        {
           double a2 = 0.0;
            double a1 = 2000 * refAmplitude;//without Vdcref
            a1 *= ArbitraryGenerator.getAmplitudeCorrectionFactor();//for unity gain offset
            // The offset is shifted down by half the peak-to-peak drive, which centres the
            // waveform on the requested value. Example: refAmplitude 1 V gives a1 = 2000 before
            // correction and a2 = value - 1000.
            a2 = value - .5 * a1;
            int dacRes = 4096;
            double val = -a2 * dacRes / ArbitraryGenerator.calDacRange;
            val += ArbitraryGenerator.arbGenCalOffsetvalue;//dac=1100 mV/2/1.25mV//was programmed at zeroscale 2100 mV
            if (val > 4095) { val = 4095; }
            if (val < 0) { val = 0; }
            // 0xe000 selects the offset DAC, in the same 12-bit format as the amplitude word. The
            // value is clamped to 0..4095 first, so the prefix bits are never touched.
            int sendData1 = 0xe000 + (int)val;
            USBDevice.dataOut[1] = 4;
            USBDevice.dataOut[0] = (byte)(sendData1 / 0x100);
            USBDevice.dataOut[3] = (byte)(sendData1 % 0x100);
            USBDevice.send();
        }
    }
}
