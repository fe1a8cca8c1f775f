/*
 * Builds the spectrum analyzer window and keeps its display, its grid and the shared instrument
 * settings in step. The constructor sets defaults and strips controls that do not apply in logger
 * mode or on a TDR unit. It then paints the buttons, runs reset outside logger mode, draws the
 * grid, and hooks update to timer.refresh until the window closes. reset writes default timebase,
 * trigger, probe and sampling values into the static Oscilloscope and SignalGenerator state and
 * derives the frequency limits from SignalGenerator.Nyquist, then calls resetVariables and
 * getSetUp in that order. resetVariables restores display flags and units and redraws the grid
 * through getGridLines, which paints the grid into a WriteableBitmap.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace DorroVex
{
    /// <summary>
    /// Interaction logic for SpectrumAnalyzer.xaml
    /// </summary>
    public partial class SpectrumAnalyzer : Window
    {
        /// <summary>
        /// Creates the uses interface for Spectrum Analyzer.
        /// </summary>
        public SpectrumAnalyzer()
        {
            // Field defaults are set before the controls are touched; c is a ColorPicker that is
            // only created here and that resetVariables keeps out of mainGrid.
            SaveDataFormat = ".txt";
            autoSaveFilePostfix = "";
            previousWindowWidth = 920;
            previousWindowHeight = 720;
            // One of ten divisions measured in data points; with numData 500 this is 50.
            pixelPerDiv = SignalGenerator.numData / 10;
            previousTime = "";
            letTheUserKnowAboutSave = true;
            SAwimdowSizeIsNormalizedAtTheStart = true;
            fineGridIsOn = true;
            screenBrush = Menu.screenColorBrush;
            GColor = Colors.Silver;
            c = new ColorPicker();
            InitializeComponent();

            // Logger mode keeps the auto-save controls and drops the span, the Nyquist controls
            // and most utility buttons from both the normal and resized layouts. It calls only
            // resetVariables, not reset, so the static Oscilloscope settings are left as they are.
            if (Menu.logger == true)
            {
                // Both auto-save times start 100 days after now and are shown in black in the
                // normal and resized text boxes.
                autoSaveStartingTime = System.DateTime.Now.AddDays(100);
                autoSaveStoppingTime = System.DateTime.Now.AddDays(100);
                string autoSaveStartString = autoSaveStartingTime.ToString();
                textBoxAutoSaveStartTime.Text = autoSaveStartString;
                textBoxAutoSaveStartTimeResized.Text = autoSaveStartString;
                string autoSaveStoppingString = autoSaveStoppingTime.ToString();
                textBoxAutoSaveStopTime.Text = autoSaveStoppingString;
                textBoxAutoSaveStopTimeResized.Text = autoSaveStoppingString;
                textBoxAutoSaveStartTime.Foreground = Brushes.Black;
                textBoxAutoSaveStartTimeResized.Foreground = Brushes.Black;
                textBoxAutoSaveStopTime.Foreground = Brushes.Black;
                textBoxAutoSaveStopTimeResized.Foreground = Brushes.Black;
                stackPanelSpanAndCenter.Children.Remove(stackPanelFreqSpan);
                stackPanelFreqSpanAndCenterAndEverything.Children.Remove(stackPanelNyquistLabel);
                stackPanelFreqSpanAndCenterAndEverything.Children.Remove(stackPanelNyquist);
                stackPanelTopResizedWindow.Children.Remove(borderFreqSpanResizedWindow);
                stackPanelTopResizedWindow.Children.Remove(borderNyquistResizedWindow);
                // With the span and Nyquist panels gone, channel 2's border is pushed down 120 and
                // the center frequency panel is indented 50.
                borderCh2.Margin = new Thickness(0, 120, 0, 0);
                stackPanelUtility.Children.Remove(savePlot);
                stackPanelUtility.Children.Remove(openPlot);
                stackPanelUtility.Children.Remove(buttonSaveRef);
                stackPanelUtility.Children.Remove(buttonLoadRef);
                stackPanelUtility.Children.Remove(print);
                stackPanelUtility.Children.Remove(freeze);
                stackPanelUtility.Children.Remove(buttonSaveData);
                stackPanelUtility.Children.Remove(autoSetButton);
                stackPanelUtility.Children.Remove(buttonCalibrate);
                stackPanelUtility.Children.Remove(help);
                stackPanelUtility.Children.Remove(resetButton);
                stackPanelUtilityResizedWindow.Children.Remove(buttonResetResizedWindow);
                stackPanelUtilityResizedWindow.Children.Remove(buttonAutosetResizedWindow);
                stackPanelUtilityResizedWindow.Children.Remove(calibrateResizedWindow);
                stackPanelUtilityResizedWindow.Children.Remove(helpResizedWindow);
                stackPanelCenterFreq.Margin = new Thickness(50, 0, 0, 0);
                resetVariables();
            }
            else
            {
                // Outside logger mode the auto-save panels are removed from both layouts instead.
                stackPanelUtility.Children.Remove(stackPanelAutoSave);
                stackPanelUtilityResizedWindow.Children.Remove(stackPanelAutoSaveResized);
            }
            // On a TDR unit, unless the setup is the demo one, channel 2 is removed from every
            // layout and two entries are removed from each options menu.
            if (Menu.TDRIsAvailable && !calibrationWindow.setUpIsForDemo)
            {
                stackPanelChannelsEveryThing.Children.Remove(borderCh2);
                borderCh1.Margin = new Thickness(0, 50, 0, 0);
                borderSampling.Margin = new Thickness(30, 0, 0, 0);
                // RemoveAt shifts later items down, so this pair removes the items first at
                // indices 0 and 4; the resized-menu pair below removes those first at indices 1
                // and 4.
                menuOptions.Items.RemoveAt(0);
                menuOptions.Items.RemoveAt(3);
                stackPanelBottomResizedWindow.Children.Remove(borderCh2VoltageResizedWindow);
                stackPanelTopResizedWindow.Children.Remove(borderCh2ResizedWindow);
                menuResizedWindowOptions.Items.RemoveAt(1);
                menuResizedWindowOptions.Items.RemoveAt(3);
            }
            // Utility buttons take paint.getUtilityBrush, while the Nyquist and measure buttons
            // take paint.getBrush.
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;
            print.Background = paint.getUtilityBrush();
            savePlot.Background = paint.getUtilityBrush();
            openPlot.Background = paint.getUtilityBrush();
            print.Background = paint.getUtilityBrush();
            resetButton.Background = paint.getUtilityBrush();
            saveSetting.Background = paint.getUtilityBrush();
            recallSetting.Background = paint.getUtilityBrush();
            buttonCalibrate.Background = paint.getUtilityBrush();
            buttonSaveData.Background = paint.getUtilityBrush();
            buttonSaveRef.Background = paint.getUtilityBrush();
            buttonLoadRef.Background = paint.getUtilityBrush();
            help.Background = paint.getUtilityBrush();
            optionButton.Background = paint.getUtilityBrush();
            autoSetButton.Background = paint.getUtilityBrush();
            buttonDecreaseNyquist.Background = paint.getBrush();
            buttonIncreaseNyquist.Background = paint.getBrush();
            buttonMeausreNormalSize.Background = paint.getBrush();
            buttonAutoSaveData.Background = paint.getUtilityBrush();
            buttonPlotData.Background = paint.getUtilityBrush();
            buttonAutoSaveDataResized.Background = paint.getUtilityBrush();
            buttonPlotDataResized.Background = paint.getUtilityBrush();
            // reset runs after the buttons exist and are painted because it changes probe buttons
            // and labels; in logger mode it is skipped.
            if (Menu.logger == false)
            {
                reset();
            }
            // 31 flags, all false at start.
            commentIsAlreadyWritten = new bool[31];
            // Draws the grid once using the defaults above and the size fields as they stand.
            getGridLines();

            // update runs on every timer.refresh. The Loaded handler removes it when the hosting
            // window closes; otherwise the event would keep calling update and keep this window
            // referenced after it closes.
            timer.refresh += update;
            Loaded += (sender, e) =>
            {
                Window w = Window.GetWindow(this);
                if (w != null)
                    w.Closed += (sender2, e2) =>
                    {
                        timer.refresh -= update;
                    };
            };
        }
        /// <summary>
        /// Returns instrument and view to defaults: timeDiv 1000 at index 13, auto trigger, channel
        /// 1 on and channel 2 off at volt/div index 7, 10X voltage probes, coupling index 0, and a
        /// full 0 to Nyquist span.
        /// </summary>
        public void reset()
        {
            hideMenus();
            Oscilloscope.timeDivIndex = 13;
            Oscilloscope.timeDiv = 1000;
            Oscilloscope.getsamplingRate();
            // previousTimeDivIndex is set one above the current index so that the two differ after
            // a reset.
            Oscilloscope.previousTimeDivIndex = Oscilloscope.timeDivIndex + 1;
            Oscilloscope.externalClock = false;
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);
            // Frequency steps scale with Nyquist over memorySize. With Nyquist 1000000, numData
            // 500 and memorySize 10000, the bandwidth step is 2*1000000*500/10000 = 100000, which
            // is also the lowest bandwidth allowed.
            bandwidthFreqResolution = 2 * SignalGenerator.Nyquist * SignalGenerator.numData / SignalGenerator.memorySize;
            bandwidthLowerLimit = bandwidthFreqResolution;
            // The center step is one memory point: 2*1000000/10000 = 200. The center must stay
            // half a screen of points (250*200 = 50000) from either end, which gives 50300 at the
            // low end with the extra 300 and 950000 at the top.
            centerFreqResolution = 2 * SignalGenerator.Nyquist / SignalGenerator.memorySize;
            centerLowerLimit = centerFreqResolution * (SignalGenerator.numData * 0.5) + 300; 
            centerUpperLimit = SignalGenerator.Nyquist - centerFreqResolution * (SignalGenerator.numData * 0.5); 
            // span is truncated to int and the center is half of it, so the view starts by
            // covering 0 to Nyquist.
            span = (int)SignalGenerator.Nyquist;
            centerFrequency = span / 2;
            centFreq = centerFrequency;
            startFrequency = 0;
            stopFrequency = SignalGenerator.Nyquist;
            Oscilloscope.acDcIndexCh1 = 0;
            Oscilloscope.acDcIndexCh2 = 0;
            Oscilloscope.ch1On = true;
            Oscilloscope.ch2On = false;
            Oscilloscope.ch1VDivIndex = 7;
            Oscilloscope.ch2VDivIndex = 7;
            Oscilloscope.timeDivIndex = 13;
            Oscilloscope.ch1ProbeSetting = 10;
            Oscilloscope.ch2ProbeSetting = 10;
            Oscilloscope.ch1VoltageProbe = true;
            Oscilloscope.ch2VoltageProbe = true;
            SignalGenerator.resetSamplingRateToDefault();
            Oscilloscope.autoTrigger = true;
            Oscilloscope.normalTrigger = false;
            Oscilloscope.singleTrigger = false;
            Oscilloscope.getTrigger();
            Oscilloscope.getTimeDiv();
            Oscilloscope.getsamplingRate();
            USBDevice.getThirdWordByteLSB(2, true);

            // On the 50 Ω AC-coupled models the probes are fixed at 1X, so the probe buttons are
            // disabled and the labels read 50 Ω.
            if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms)
            {
                buttonCh1AProbe.Content = "1X";
                buttonCh2AProbe.Content = "1X";
                buttonCh1AProbe.IsEnabled = false;
                buttonCh1VProbe.IsEnabled = false;
                buttonCh2AProbe.IsEnabled = false;
                buttonCh2VProbe.IsEnabled = false;
                labelCh1ProbeSetting.Content = "50 Ω";
                labelCh2ProbeSetting.Content = "50 Ω";
            }
            // resetVariables runs after the probe and sampling settings and before getSetUp.
            resetVariables();
            previousNyquist = SignalGenerator.Nyquist;
            // No index set in this code reaches 1000, so the stored previous volt/div indices
            // cannot equal the current ones.
            Oscilloscope.previousch1VDivIndex = 1000;
            Oscilloscope.previousch2VDivIndex = 1000;
            getSetUp();
            // Records that a reset has completed; the volt and frequency labels are refilled here
            // only when SAwindowIsNormalized is false.
            SAresetIsDone = true;
            if (!SAwindowIsNormalized)
            {
                fillCh1VoltLabels();
                fillTheFreqLabels();
            }
        }

        /// <summary>
        /// Resets all the SA variables.
        /// </summary>
        void resetVariables()
        {
            // Restores display-only state. This covers colors, menu headers and the fine grid, FFT
            // window index 0 on both channels in both layouts, dB/div index 9 and one average. dBV
            // becomes the only active unit and its button is highlighted.
            resetColors();
            chOnTop.Header = "Ch1 On Front";
            fineGrid.Header = "Remove Fine Grid";
            buttonLoadRef.Content = "Recall Ref";
            // Cleared with the label, so the next Recall Ref click loads a reference.
            refSignalIsLoaded = false;
            // fineGridIsOn must be set before getGridLines so that the fine ticks are drawn in the
            // normalized layout.
            fineGridIsOn = true;
            getGridLines();
            // When SAwindowIsNormalized is true the resized-window stack panels are taken off.
            if (SAwindowIsNormalized)
                removeResizedWindowStackPanels();
            mainGrid.Children.Remove(textBlockCal);
            mainGrid.Children.Remove(c);
            textBoxNumberOfAverages.Text = "";
            ch1dBDivIndex = 9;
            ch2dBDivIndex = 9;
            NIndex = 0;
            chNIndex = 0;
            chNIndexMin = 0;
            Ch1FFtWindows.SelectedIndex = 0;
            Ch1FFtWindowsResizedWindow.SelectedIndex = 0;
            ch1WindowsIndex = 0;
            Ch2FFtWindows.SelectedIndex = 0;
            Ch2FFtWindowsResizedWindow.SelectedIndex = 0;
            ch2WindowsIndex = 0;
            numberOfSamples = 10;
            SAnumberOfAverages = 1;
            // DBV is highlighted to match dBVTrue below; the other unit buttons get the plain
            // color.
            DBV.Background = Brushes.Chartreuse;
            DBu.Background = Brushes.DarkBlue;
            VRMS.Background = Brushes.DarkBlue;


            numberOfSamples = 10;
            lowestSpanPossible = false;
            SAch1Order = true;
            SAstop = false;
            SAhistory = false;
            peakHold = false;
            SAaverage = false;
            SAsampling = true;
            SAshowRefSignal = false;
            highRes = false;
            ch1MeausreVolt = false;
            ch2MeausreVolt = false;
            measureFreq = false;
            screenColorIsDone = true;
            gridColorIsDone = true;
            ch1ColorIsDone = true;
            ch2ColorIsDone = true;
            dBVTrue = true;
            dBuTrue = false;
            dBuVTrue = false;
            dBuWTrue = false;
            VRMSTrue = false;
            dBm50True = false;
            dBm600True = false;
        }

        /// <summary>
        /// Draws the grid lines on the screen.
        /// </summary>
        void getGridLines()
        {
            // The border is white only when SAwindowIsNormalized is false. The image and border
            // are sized to spectrumScreenWidth by spectrumScreenHeight, and the bitmap is built at
            // that size.
            if (SAwindowIsNormalized)
            {
                borderScreen.BorderBrush = Brushes.Transparent;
            }
            else
            {
                borderScreen.BorderBrush = Brushes.White;
            }
            gridImage.Height = spectrumScreenHeight;
            gridImage.Width = spectrumScreenWidth;
            borderScreen.Height = spectrumScreenHeight;
            borderScreen.Width = spectrumScreenWidth;


            // Pixels are Bgra32 at four bytes each, so a row is 4*spectrumScreenWidth bytes and
            // pixel (x, y) starts at 4*x + y*stride.
            WriteableBitmap bmp = new WriteableBitmap((int)(gridImage.Width), (int)(gridImage.Height), 96, 96, PixelFormats.Bgra32, null);
            Int32Rect rect = new Int32Rect(0, 0, (int)gridImage.Width, (int)gridImage.Height);
            // Nearest neighbour scaling keeps the one-pixel lines sharp when the image is
            // stretched.
            RenderOptions.SetBitmapScalingMode(gridImage, BitmapScalingMode.NearestNeighbor);
            int stride = 4 * spectrumScreenWidth;
            byte[] pixels = new byte[(int)gridImage.Width * (int)gridImage.Height * bmp.Format.BitsPerPixel / 4];
            int R = GColor.R, G = GColor.G, B = GColor.B;

            int j, i, k, index;

            // Ten horizontal lines sit at rows k*(spectrumScreenHeight/10); with height 500 these
            // are rows 0, 50, ... 450. The top line for k==0 gets alpha 0 and so is invisible,
            // while the others get alpha 100; untouched pixels stay zero and fully transparent.
            for (i = 0; i < spectrumScreenWidth; i++)
            {
                for (k = 0; k < 10; k++)
                {
                    int value = 100;
                    if (k == 0)
                        value = 0;

                    index = (i << 2) + k * (spectrumScreenHeight / 10) * 4 * spectrumScreenWidth;
                    pixels[index] = (byte)B;
                    pixels[index + 1] = (byte)G;
                    pixels[index + 2] = (byte)R;
                    pixels[index + 3] = (byte)value;
                }
            }
            // Ten vertical lines sit at columns k*spectrumScreenWidth/10, and again the left-edge
            // line for k==0 is transparent.
            for (j = 0; j < spectrumScreenHeight; j++)
            {
                for (k = 0; k < 10; k++)
                {
                    int value = 100;
                    if (k == 0)
                        value = 0;

                    index = ((k * spectrumScreenWidth / 10) << 2) + j * 4 * spectrumScreenWidth;
                    pixels[index] = (byte)B;
                    pixels[index + 1] = (byte)G;
                    pixels[index + 2] = (byte)R;
                    pixels[index + 3] = (byte)value;
                }
            }
            // Fine ticks are added only in the normalized layout with the fine grid on. They step
            // by SignalGenerator.numData/50 and use numData as the row width, so they line up only
            // when the screen is numData pixels wide and high. With numData 500 that gives a tick
            // every 10 pixels, five per division.
            if (fineGridIsOn == true && SAwindowIsNormalized == true)
            {
                int j2, i2, k2;
                // Six-pixel ticks run along the left edge, one at each fine row; the tick at row 0
                // has alpha 0.
                for (j2 = 0; j2 < 6; j2++)
                {
                    for (k2 = 0; k2 < 50; k2++)
                    {
                        int value = 200;
                        if (k2 == 0)
                            value = 0;
                        index = (j2 << 2) + 4 * SignalGenerator.numData * (k2 * SignalGenerator.numData / 50);
                        pixels[index] = (byte)B;
                        pixels[index + 1] = (byte)G;
                        pixels[index + 2] = (byte)R;
                        pixels[index + 3] = (byte)value;
                    }
                }

                // Six-pixel ticks sit in the bottom six rows, one at each fine column; the tick at
                // column 0 has alpha 0.
                for (i2 = SignalGenerator.numData - 6; i2 < SignalGenerator.numData; i2++)
                {
                    for (k2 = 0; k2 < 50; k2++)
                    {
                        int value = 200;
                        if (k2 == 0)
                            value = 0;
                        index = ((k2 * SignalGenerator.numData / 50) << 2) + i2 * 4 * SignalGenerator.numData;
                        pixels[index] = (byte)B;
                        pixels[index + 1] = (byte)G;
                        pixels[index + 2] = (byte)R;
                        pixels[index + 3] = (byte)value;
                    }
                }
            }

            int xx;
            // The second major horizontal line is overwritten with opaque dots. Channel 1 color
            // goes at x = 0, 8, 16 ... and channel 2 color at x = 4, 12, 20 ..., so the line
            // alternates between the two trace colors.
            for (xx = 0; xx < spectrumScreenWidth; xx++)
            {
                if (xx % 8 == 0)
                {
                    index = (xx << 2) + spectrumScreenHeight / 10 * 4 * spectrumScreenWidth;
                    pixels[index] = SAch1C.B;
                    pixels[index + 1] = SAch1C.G;
                    pixels[index + 2] = SAch1C.R;
                    pixels[index + 3] = 255;
                }
                else if ((xx + 4) % 8 == 0)
                {
                    index = (xx << 2) + spectrumScreenHeight / 10 * 4 * spectrumScreenWidth;
                    pixels[index] = SAch2C.B;
                    pixels[index + 1] = SAch2C.G;
                    pixels[index + 2] = SAch2C.R;
                    pixels[index + 3] = 255;
                }
            }
            
            // WritePixels copies the buffer into the whole bitmap, which then becomes the grid
            // image source.
            bmp.WritePixels(rect, pixels, stride, 0);
            gridImage.Source = bmp;
        }
    }
}
