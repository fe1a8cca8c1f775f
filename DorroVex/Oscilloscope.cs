/*
 * Restores the oscilloscope window to its default settings and then redraws its graticule. reset
 * clears the acquisition, trigger, channel, math, measurement and display fields shared across the
 * Oscilloscope class, as well as static flags on the SpectrumAnalyzer and LogicAnalyzer types. It
 * sends a scope setup and clock flags to USBDevice, reseeds the previous-value fields, and then
 * calls getSetUp. Last of all it calls getGridLines. getGridLines paints major divisions, a
 * brighter centre cross and, when enabled, centre-axis ticks into a Bgra32 bitmap sized
 * scopeScreenWidth by scopeScreenHeight.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Printing;

namespace DorroVex
{
    public partial class Oscilloscope : Window
    {        
        /// <summary>
        /// Overwrites shared state field by field. Only the tail has a required order: getSetUp
        /// runs after every default is assigned, resetIsDone is set after that, and the grid is
        /// redrawn last.
        /// </summary>
        public void reset()
        {
            stopTheTimer = false;      

            hideMenus();

            if (Menu.Atmel)
            {
                // On Atmel hardware the signal generator bias becomes the MSB of the second word
                // before setScope sends the setup.
                USBDevice.secondWordByteMSB = (byte)SignalGenerator.bias;
                USBDevice.setScope();                
            }

            amplitudeFactorDueToWindowResizing = 1;
            decimationFactorDueToWindowResizing = 1;

            resetColors();

            fineGridIsOn = true;
            fineGrid.Header = "Remove Fine Grid";            
            chOnTop.Header = "CH1 On Front";
            chOnTopResizedWindow.Header = "CH1 On Front"; 
          
            buttonRefSignal.Content = "Recall Ref"; 
            // Cleared with the label, so the next Recall Ref click loads a reference.
            refSignalIsLoaded = false;
            
            if (windowIsNormalized)
            {
                // The resized-window stack panels are removed only when windowIsNormalized is
                // true.
                removeResizedWindowStackPanels();
            }

            mainGrid.Children.Remove(textBlockCal);                
            mainGrid.Children.Remove(c);   

            // Both average text boxes show 10, the same value given to numberOfSamples, while
            // numberOfAverages itself drops to 1 below.
            textBoxNumberOfAverages.Text = "10";
            textBoxNumberOfAveragesResizedWindow.Text = "10";
            numberOfSamples = 10;
          

            externalClock = false;
            comboBoxResizedWindowTriggering.SelectedIndex = 0;
            LogicAnalyzer.samplingClockActive = false;
            // Both flags are cleared just above, so the device receives false with position 4 for
            // the sampling clock and with position 5 for the external clock.
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, externalClock);
            numberOfAverages = 1;
            numberOfSignalsInPeakDetectMode = 1;

            average = false;
            sampling = true;

            // In either 50-ohm RF input mode the probe buttons are disabled, both probe labels
            // read 1X and the measure button is relabelled for RF.
            if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms)
            {                
                buttonCh1AProbe.IsEnabled = false;
                buttonCh1VProbe.IsEnabled = false;
                buttonCh2AProbe.IsEnabled = false;
                buttonCh2VProbe.IsEnabled = false;
               
                labelCh1ProbeSetting.Content = "1X";
                labelCh2ProbeSetting.Content = "1X";

                average = false;
                sampling = true;
                
                buttonMeausre.Content = "RF Measurements";
            }

            SpectrumAnalyzer.refChannelIsCHangedFromSpectrum = false;
            SpectrumAnalyzer.SARangeHasBeenChanged = false;
            SpectrumAnalyzer.changeSamplingrate = false;
            

            // With the spectrum flag just cleared, neither channel stays the reference-frequency
            // source and refFrequency returns to 0.
            if (!SpectrumAnalyzer.refChannelIsCHangedFromSpectrum)
            {
                ch1IsUsedAsTheRefFreq = false;
                ch2IsUsedAsTheRefFreq = false;
                refFrequency = 0;
            }

            // Trigger index defaults to 1, or to 0 when the calibration window's setup is for
            // demo.
            trigIndex = 1;           

            if (calibrationWindow.setUpIsForDemo)
            {
                trigIndex = 0;                
            }
           

            acDcIndexCh1 = 0;
            acDcIndexCh2 = 0;

            ch1On = true;
            ch2On = false;
            

            // Index values, not volts or seconds: 7 for each channel's V/div and 15 for time/div.
            ch1VDivIndex = 7;
            ch2VDivIndex = 7;
            timeDivIndex = 15;         
            
            ch1ProbeSetting = 10;
            ch2ProbeSetting = 10;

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
            triggerPointShift = 0;
            

            previousDivideBYanother2 = false;
            previousDivideByEight = false;
            previousRisingTrig = false;
            previousForNormalTrigger = true; // there is an xor with the NOT in the processing // So, set previous to true....
            previousEnableLOwFrequencyCondition = false;
            previousDontUseExternalTrigger = false;

            // The previous-value fields get values that no current setting now holds. For example,
            // the V/div and AC/DC indices get 1000 against 7 and 0, and the trigger index gets 100
            // against 0 or 1.
            previousch1VDivIndex = 1000;
            previousch2VDivIndex = 1000;
            previousAcDcIndexCh1 = 1000;
            previousAcDcIndexCh2 = 1000;
            previousTrigIndex = 100;
            previousClockFromDDSForSampleRate = 0;
            previousScopeBandwidth = 50;
            previousDivideByFour = 0;

            // Every utility button gets the brush from paint.getUtilityBrush again.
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

            settingHasChangedForLinePlotting = true;
                     

            // Runs only once all defaults above are in place.
            getSetUp();

            resetIsDone = true;

            // Voltage and time labels are filled only when the window is not normalized.
            if (!windowIsNormalized)
            {
                fillCh1VoltLabels();
                fillTheTimeLabels();                
            }
            // Redraws the graticule with fineGridIsOn now true, at the current screen size.
            getGridLines();
        }

        /// <summary>
        /// Rebuilds the graticule bitmap from scratch on each call and replaces gridImage.Source.
        /// Lines use GColor and differ only in alpha: 100 for ordinary lines, 200 for the centre
        /// line and the fine ticks, and 0 for the first line of each set, which leaves the top row
        /// and left column clear.
        /// </summary>
        private void getGridLines()
        {
            
            // In the normalized window the white screen border is hidden.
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

            // Bgra32 keeps each pixel as four bytes in B, G, R, A order. That is why every write
            // fills arrInd to arrInd + 3 in that order and the row stride is 4 * width.
            WriteableBitmap wb = new WriteableBitmap((int)gridImage.Width,
                                                (int)gridImage.Height,
                                                96,
                                                96,
                                                PixelFormats.Bgra32,
                                                null);


            Int32Rect rect = new Int32Rect(0, 0, (int)gridImage.Width, (int)gridImage.Height);

            // Nearest-neighbour scaling keeps the one-pixel lines sharp if gridImage is stretched.
            RenderOptions.SetBitmapScalingMode(gridImage, BitmapScalingMode.NearestNeighbor);

            byte[] pixelData = new byte[(int)gridImage.Width * (int)gridImage.Height * wb.Format.BitsPerPixel / 4];

            int Rc = (int)GColor.R;
            int Gc = (int)GColor.G;
            int Bc = (int)GColor.B;

            int arrInd;

            // Horizontal lines: 8 rows spaced height / 8 apart. With width 800 and height 400, row
            // i = 4 sits at y = 200, so for column 10 the index is 40 + 200 * 3200 = 640040.
            for (int j = 0; j < (int)scopeScreenWidth; j++)
            {
                for (int i = 0; i < 8; i++)
                {
                    int k = 100;
                    if (i == 4)
                    {
                        k = k * 2;
                    }

                    if (i == 0)
                    {
                        k = 0;
                    }

                    arrInd = (j * 4) + (i * (int)(scopeScreenHeight / 8) * 4 * (int)scopeScreenWidth);
                    pixelData[arrInd] = (byte)Bc;
                    pixelData[arrInd + 1] = (byte)Gc;
                    pixelData[arrInd + 2] = (byte)Rc;
                    pixelData[arrInd + 3] = (byte)k;
                }
            }


            // Vertical divisions: 10 across in YT mode, 8 in XY mode, so the XY screen is square
            // in divisions.
            int Div = 10;

            if (xy)
            {
                Div = 8;
            }

            for (int i = 0; i < scopeScreenHeight; i++)
            {
                for (int j = 0; j < Div; j++)
                {
                    int k = 100;
                    // Div / 2 marks the centre column: 5 of 10, or 4 of 8.
                    if (j == Div/2)
                    {
                        k = k * 2;
                    }

                    if (j == 0)
                    {
                        k = 0;
                    }
                      
                    // The multiplication runs before the division, so with width 800 and Div 10
                    // the columns fall at 0, 80, ... 720, and the centre column is at 400.
                    arrInd = (j * (int)scopeScreenWidth / Div * 4) + (i * 4 * (int)scopeScreenWidth);
                    pixelData[arrInd] = (byte)Bc;
                    pixelData[arrInd + 1] = (byte)Gc;
                    pixelData[arrInd + 2] = (byte)Rc;
                    pixelData[arrInd + 3] = (byte)k;
                }
            }

            // Fine ticks are drawn only in the normalized window with the fine grid on. They form
            // a 7-pixel-wide band centred on each axis, from middle - 3 to middle + 3.
            if (fineGridIsOn && windowIsNormalized)
            {                
                for (int j = (int)scopeScreenWidth / 2 - 3; j < (int)scopeScreenWidth / 2 + 4; j++)
                {
                    // 32 tick rows give 4 ticks per major horizontal division, spaced height / 32
                    // apart.
                    for (int i = 0; i < 32; i++)
                    {
                        int k = 200;
                        if (i == 0)
                        {
                            k = 0;
                        }

                        arrInd = (j * 4) + (i * (int)(scopeScreenHeight / 32) * 4 * (int)scopeScreenWidth);
                        pixelData[arrInd] = (byte)Bc;
                        pixelData[arrInd + 1] = (byte)Gc;
                        pixelData[arrInd + 2] = (byte)Rc;
                        pixelData[arrInd + 3] = (byte)k;
                    }
                }

                // Div * 4 gives 40 ticks along the horizontal axis in YT mode and 32 in XY mode,
                // again 4 per division.
                int mult = Div * 4;

                for (int i = (int)scopeScreenHeight / 2 - 3; i < (int)scopeScreenHeight / 2 + 4; i++)
                {
                    for (int j = 0; j < mult; j++)
                    {
                        int k = 200;
                        if (j == 0)
                        {
                            k = 0;
                        }

                        arrInd = (j * (int)scopeScreenWidth / mult * 4) + (i * 4 * (int)scopeScreenWidth);
                        pixelData[arrInd] = (byte)Bc;
                        pixelData[arrInd + 1] = (byte)Gc;
                        pixelData[arrInd + 2] = (byte)Rc;
                        pixelData[arrInd + 3] = (byte)k;
                    }
                }
            }   
            
            // The whole buffer is copied in one call with stride 4 * width, then the bitmap is
            // assigned to gridImage.
            wb.WritePixels(rect, pixelData, 4 * (int)scopeScreenWidth, 0);
            gridImage.Source = wb;          
        }       
        
    }
}
