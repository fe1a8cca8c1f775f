/*
 * Restores the oscilloscope window to its default state and redraws its graticule. reset clears
 * channel, trigger, math, display and measurement state, passes the cleared clock flags to
 * USBDevice, applies 50 Ω probe and averaging defaults in the AC-coupled 50 Ω modes, then calls
 * getGridLines, getSetUp and the label fillers. getGridLines paints the grid into a transparent
 * Bgra32 bitmap the size of the scope screen, using the shared GColor, scopeScreenWidth,
 * scopeScreenHeight, fineGridIsOn and windowIsNormalized fields. Because reset sets fineGridIsOn
 * before calling getGridLines, the fine tick marks are drawn after a reset whenever the window is
 * normalized.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Printing;
using System.Windows.Xps;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;

namespace BrivoMex
{
    /// <summary>
    /// Interaction logic for Oscilloscope.xaml
    /// </summary>
    public partial class Oscilloscope : Window
    {
        /// <summary>
        /// Assigns defaults field by field, then calls getSetUp with
        /// settingHasChangedForLinePlotting raised and sets resetIsDone afterwards.
        /// </summary>
        public void reset()
        {
            stopTheTimer = false;
            hideMenus();                
            // On Atmel hardware the signal generator bias is copied into
            // USBDevice.secondWordByteMSB before setScope is called.
            if (Menu.Atmel)
            {
                USBDevice.secondWordByteMSB = (byte)SignalGenerator.bias;
                USBDevice.setScope();
            } 
            resetColors();
            fineGridIsOn = true;
            fineGrid.Header = "Remove Fine Grid";
            chOnTop.Header = "CH1 On Front";
            chOnTopResizedWindow.Header = "CH1 On Front";
            buttonRefSignal.Content = "Recall Ref";
            // Runs after fineGridIsOn is set to true, so the redrawn grid includes the fine ticks
            // when the window is normalized.
            getGridLines();
            
            
            if (windowIsNormalized)
            {
                removeResizedWindowStackPanels();
            }
            
            mainGrid.Children.Remove(textBlockCal);
            mainGrid.Children.Remove(c);


            textBoxNumberOfAverages.Text = "10";
            textBoxNumberOfAveragesResizedWindow.Text = "10";
            numberOfSamples = 10;
            externalClock = false;
            comboBoxResizedWindowTriggering.SelectedIndex = 0;

            LogicAnalyzer.samplingClockActive = false;
            // Both calls receive false here: index 4 with the sampling-clock flag, just cleared,
            // and index 5 with externalClock, cleared above.
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, externalClock);
            numberOfAverages = 1;
            numberOfSignalsInPeakDetectMode = 1;
            average = false;
            sampling = true;
            
            // In either AC-coupled 50 Ω mode the probes are fixed at 1X with their buttons
            // disabled, and averaging replaces sampling with 10 averages, overriding the value of
            // 1 set just above.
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
                average = true;
                sampling = false;//to activate anti-aliasing filter aggresive
                numberOfAverages =10;
            }

            SpectrumAnalyzer.refChannelIsCHangedFromSpectrum = false;
            SpectrumAnalyzer.SARangeHasBeenChanged = false;
            SpectrumAnalyzer.changeSamplingrate = false;
            // Clears any channel chosen as the frequency reference and zeroes refFrequency.
            if (!SpectrumAnalyzer.refChannelIsCHangedFromSpectrum)
            {
                ch1IsUsedAsTheRefFreq = false;
                ch2IsUsedAsTheRefFreq = false;
                refFrequency = 0;
            }
            // Trigger index defaults to 1, or to 0 when the calibration window is set up for demo
            // use.
            trigIndex = 1;
            if (calibrationWindow.setUpIsForDemo)
            {
                trigIndex = 0;
            }
            acDcIndexCh1 = 0;//dc
            acDcIndexCh2 = 0;//dc
            ch1On = true;
            ch2On = false;
            ch1VDivIndex = 7;//10mv
            ch2VDivIndex = 7;//10mv
            timeDivIndex = 15;//5us
            ch1ProbeSetting = 10;//10X
            ch2ProbeSetting = 10;//10X
            ch1VoltageProbe = true;
            ch2VoltageProbe = true;

            showRefSignal = false;
            meausreVoltCh1 = false;
            meausreVoltCh2 = false;
            measureTime = false;
            risingTrig = true;
            singleTrigger = false;
            autoTrigger = true;
            holdDataForTheExternalSingleTrigger = false;
            normalTriggerCommandIsSent = false;
            normalTrigger = false;
            stop = false;
            history = false;
            invCh1 = false;
            invCh2 = false;
            ch1PlusCh2 = false;
            ch1MinusCh2 = false;
            xy = false;
            yt = true;
            ch1Order = true;
            singleTrigger = false;
            triggerMousePositionReset = true;
            ch1MousePositionReset = true;
            ch2MousePositionReset = true;
            zoomIn = false;
            zoomOut = false;
            pk_detect = false;
            envelope = false;
            bandwidthLimit = false;

            

            screenColorIsDone = true;
            gridColorIsDone = true;
            ch1ColorIsDone = true;
            ch2ColorIsDone = true;

            ch1PositionAdustValue = 0;
            ch2PositionAdustValue = 0;            
            
            // Several previous-state fields are given values that differ from the defaults just
            // set, for example previousch1VDivIndex 1000 against ch1VDivIndex 7,
            // previousRisingTrig false against risingTrig true, and previousTrigIndex 100 against
            // trigIndex 1.
            triggerPointShift = 0;
            previousDivideBYanother2 = false;
            previousDivideByEight = false;
            previousRisingTrig = false;
            previousForNormalTrigger = true; 
            previousEnableLOwFrequencyCondition = false; 
            previousDontUseExternalTrigger = false;
            previousch1VDivIndex = 1000; 
            previousch2VDivIndex = 1000;
            previousAcDcIndexCh1 = 1000;
            previousAcDcIndexCh2 = 1000;
            previousTrigIndex = 100;
            previousClockFromDDSForSampleRate = 0;
            previousScopeBandwidth = 50;
            previousDivideByFour = 0;
            buttonAutoSet.Background = paint.getUtilityBrush();
            buttonRefSignal.Background = paint.getUtilityBrush();
            buttonSaveRefSignal.Background = paint.getUtilityBrush();
            buttonOptions.Background = paint.getUtilityBrush();
            print.Background = paint.getUtilityBrush();
            Help.Background = paint.getUtilityBrush();
            save.Background = paint.getUtilityBrush();
            Open.Background = paint.getUtilityBrush();
            print.Background = paint.getUtilityBrush();
            SaveSetting.Background = paint.getUtilityBrush();
            RecallSetting.Background = paint.getUtilityBrush();
            buttonCalibrate.Background = paint.getUtilityBrush();
            buttonReset.Background = paint.getUtilityBrush();

            // Raised before getSetUp so that call sees the settings as changed.
            settingHasChangedForLinePlotting = true;
            getSetUp();
            resetIsDone = true;

            // Axis labels are refilled only in the non-normalized layout.
            if (!windowIsNormalized)
            {
                fillCh1VoltLabels();
                fillTheTimeLabels();
            }
        }
        
        /// <summary>
        /// Draws the major grid as full-length 1-pixel lines and, in the normalized window, adds
        /// fine tick marks along the centre axes, then sets the result as gridImage's source.
        /// </summary>
        private void getGridLines()
        {
            
            // The white screen border is shown only when the window is not normalized, and it
            // supplies the outer frame that the grid loops leave out.
            if (windowIsNormalized)
            {
                borderScreen.BorderBrush = Brushes.Transparent;

            }
            else
            {
                borderScreen.BorderBrush = Brushes.White;

            }
            gridImage.Height = scopeScreenHeight;
            
            gridImage.Width = scopeScreenWidth;
            borderScreen.Height = scopeScreenHeight;
            borderScreen.Width = scopeScreenWidth;
           

            WriteableBitmap gridBitmap = new WriteableBitmap((int)gridImage.Width, (int)gridImage.Height, 96,
                 96, PixelFormats.Bgra32, null);
            Int32Rect W = new Int32Rect(0, 0, (int)gridImage.Width, (int)gridImage.Height);
            // Nearest-neighbour scaling keeps the 1-pixel grid lines sharp instead of blurring
            // them when the image is stretched.
            RenderOptions.SetBitmapScalingMode(gridImage, BitmapScalingMode.NearestNeighbor);

            // The array starts zeroed, so every pixel not written below stays fully transparent
            // and whatever lies behind gridImage shows through.
            byte[] pixels = new byte[(int)gridImage.Width * (int)gridImage.Height * gridBitmap.Format.BitsPerPixel / 4];
            int R = GColor.R;
            int G = GColor.G;
            int B = GColor.B;
            int index;
            // Horizontal lines lie at rows j·(height/8) for j from 0 to 7. With height 400 that
            // gives rows 0, 50, …, 350, and the centre row 200 (j = 4) is drawn brighter.
            for (int i = 0; i < scopeScreenWidth; i++)
            {
                for (int j = 0; j < 8; j++)//8 divison width major lines
                {
                    int alpha = 100;
                    if (j == 4)
                    {
                        alpha = 200;
                    }
                    // The top line at row 0 is written with zero alpha, leaving the edge to the
                    // border.
                    if (j == 0)
                    {
                        alpha = 000;
                    }

                    // Byte offset is column·4 plus row·4·width. With width 500, column 10 on row
                    // 50 gives 40 + 100000.
                    index = ((i) << 2) + ((j * (scopeScreenHeight / 8)) * 4 * scopeScreenWidth);

                    pixels[index] = (byte)B;
                    pixels[index + 1] = (byte)G;
                    pixels[index + 2] = (byte)R;
                    pixels[index + 3] = (byte)alpha;



                }
            }
            int index2;
            // Vertical lines lie at columns j·width/10 for j from 0 to 9. With width 500 that
            // gives 0, 50, …, 450, with the centre column 250 (j = 5) at alpha 200 and column 0
            // transparent.
            for (int i = 0; i < (scopeScreenHeight); i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    int alpha2 = 100;
                    if (j == 5)
                    {
                        alpha2 = 200;
                    }
                    if (j == 0)
                    {
                        alpha2 = 000;
                    }

                    // Multiplication comes before division here, while the horizontal loop divides
                    // first, so the two can round differently for widths and heights that are not
                    // multiples of 10 or 8.
                    index2 = ((j * scopeScreenWidth / 10) << 2) + (i) * 4 * scopeScreenWidth;

                    pixels[index2] = (byte)B;
                    pixels[index2 + 1] = (byte)G;
                    pixels[index2 + 2] = (byte)R;
                    pixels[index2 + 3] = (byte)alpha2;
                }
            }
            
            
            int index5;
            // Fine ticks are drawn only in the normalized window, and only while fineGridIsOn is
            // set.
            if (fineGridIsOn && windowIsNormalized)
            {
                // Columns from width/2−3 to width/2+3 form a 7-pixel band, so each tick is a short
                // horizontal dash across the vertical centre line. With width 500 that is columns
                // 247 to 253, at 32 rows spaced height/32 apart.
                for (int i = scopeScreenWidth / 2 - 3; i < ((scopeScreenWidth / 2) + 4); i++)
                {
                    for (int j = 0; j < 32; j++)
                    {
                        int alpha5 = 200;
                        if (j == 0)
                        {
                            alpha5 = 000;
                        }
                        index5 = ((i) << 2) + ((j * (scopeScreenHeight / 32)) * 4 * scopeScreenWidth);

                        pixels[index5] = (byte)B;
                        pixels[index5 + 1] = (byte)G;
                        pixels[index5 + 2] = (byte)R;
                        pixels[index5 + 3] = (byte)alpha5;



                    }
                }
                int index6;
                // Rows from height/2−3 to height/2+3 make 7-pixel vertical dashes across the
                // horizontal centre line, at 40 columns spaced width/40 apart.
                for (int i = scopeScreenHeight / 2 - 3; i < ((scopeScreenHeight / 2) + 4); i++)
                {
                    for (int j = 0; j < 40; j++)
                    {
                        int alpha6 = 200;
                        if (j == 0)
                        {
                            alpha6 = 000;
                        }
                        // Shift binds more loosely than arithmetic in C#, so this is
                        // (j·width/40)·4 + i·4·width. For example, width 400, j = 10 and i = 0
                        // give byte offset 400.
                        index6 = ((j * scopeScreenWidth / 40 << 2) + i * 4 * scopeScreenWidth);

                        pixels[index6] = (byte)B;
                        pixels[index6 + 1] = (byte)G;
                        pixels[index6 + 2] = (byte)R;
                        pixels[index6 + 3] = (byte)alpha6;



                    }
                }
            }
            

            // A stride of 4·width bytes per row matches the Bgra32 layout used in every index
            // calculation above.
            gridBitmap.WritePixels(W, pixels, 4 * scopeScreenWidth, 0);
            gridImage.Source = gridBitmap;
        }
    }

}
