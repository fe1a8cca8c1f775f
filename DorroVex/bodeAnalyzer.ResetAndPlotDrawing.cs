/*
 * Returns the Bode analyzer window and its USB device to default settings, and redraws the plot
 * area as a bitmap. reset clears UI extras and sends cleared flags to USBDevice. It then restores
 * sweep, scale and text-box defaults, reprograms both scope channels, applies TDR overrides and
 * calls getSetUp. getGridLines fills a BGRA byte buffer with horizontal divisions and either
 * linear or decade-based vertical lines. It copies that buffer into a WriteableBitmap shown by
 * imagePlotGrid and restacks the overlay panels above it. Saved traces are scaled to screen rows
 * by addPlotHistoryToTheScreen or addMultipleAnalysisPlotToScreen and drawn into historyPixels by
 * makeThePixels. When looping or showing several plots, pixels and historyPixels are the same
 * array, so grid and traces share one buffer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CyUSB;

namespace DorroVex
{
    public partial class bodeAnalyzer : System.Windows.Window
    {
        /// <summary>
        /// Resets in a fixed order: menus and UI extras first, then a grid redraw, then cleared
        /// device flags sent to USBDevice, then sweep, scale and text-box defaults, then scope gain
        /// reprogramming and TDR overrides, with getSetUp last before bodeResetIsDone is raised.
        /// </summary>
        public void reset()
        {
            //Add
            stackpanelGPOffseTAndColor.Children.Remove(stackpanelGPColor);

            hideMenus();
            resetColors();
            clearScreen();

            // Removing a child that is not in the panel does nothing, so reset can run more than
            // once without error.
            stackPanelStartAndStartSweep.Children.Remove(stackPanelKeep);
            Oscilloscope.ch1ProbeSetting = 1;
            Oscilloscope.ch2ProbeSetting = 1;
            chOnTopResizedWindow.Header = "Gain On Front";
            fineGrid.Header = "Remove Fine Grid";
            // fineGridIsOn is set before getGridLines runs so the redraw includes the fine grid;
            // the menu header offers the opposite action.
            fineGridIsOn = true;

            // getGridLines reads loop, numberOfPlots, linearSweep, startingFrequency and
            // stopFrequency, which at this point still hold their values from before the reset;
            // their defaults are assigned further down.
            getGridLines();
            mainGrid.Children.Remove(c);

            removeRef();

            //Reset to defauilt settings
            Oscilloscope.externalClock = false;
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.onePacketTransfer = false;
            // Each flag is cleared first and then handed to USBDevice with the index shown, so the
            // device receives the cleared state of one-packet transfer, sampling clock and
            // external clock.
            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);

            // The define windows are closed only when their flags say they were opened; the flags
            // are cleared right after, so a second reset does not call Close on them again.
            if (amplitudeWindowIsAdded)
                defineAmplitudeWindow.Close();
            if (signalWindowIsAdded)
                defineSignalWindow.Close();
            defineAmplitude = false;
            defineSignal = false;
            amplitudeWindowIsAdded = false;
            signalWindowIsAdded = false;
            // Setting previousGainRegister to the negation of gainRegister guarantees the two
            // differ, so any later comparison between them sees a change.
            previousGainRegister = !gainRegister;
            gainRegisterFirstSetting = true;
            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;
            inputImpedanceIs50 = false;
            button50OhmImpedance.Background = paint.getOffBrush();
            notifyFaults = false;
            savedGain = null;
            screenRefreshIsTakingPlace = false;
            stopPlotting = false;
            internalIsRefrence = false;
            ch2IsReference = false;
            // After these three assignments exactly one reference flag is true: channel 1.
            ch1IsReference = true;
            previousrecylePointClockPolarity = false;
            previousreDacCkPolarity = false;
            // Two more indexes are sent to USBDevice as false, next to clearing the stored clock
            // polarity flags.
            USBDevice.getFirstWordByteLSB(1, false);
            USBDevice.getFirstWordByteLSB(0, false);
            multiPlotIsDone = true;
            linearSweep = false;
            linearVerticalScale = false;
            measureSpan = false;
            ch1MeausreGain = false;
            ch2MeausrePhase = false;
            bodeCh1Order = true;
            screenColorIsDone = true;
            gridColorIsDone = true;
            gainColorIsDone = true;
            phaseColorIsDone = true;
            graphIscomplete = true;
            previousDCCoupled = false;
            // previousDCCoupled is left opposite to DCCoupled, so the two differ after reset.
            DCCoupled = true;
            removeGainFromThePlot = false;
            removePhaseFromThePlot = false;
            removeNoisePhaseFromThePlot = false;
            removeImpedanceFromThePlot = false;
            ImpedanceIsBeingMeasured = false;
            resistance = true;
            capacitance = false;
            inductance = false;
            loop = false;
            fitToSizePlot = true;
            // Each restored value is written to its text box right after it is set, keeping the
            // field and the displayed text in step.
            dwellTime = 10;
            TextBoxIntegrationTime.Text = Convert.ToString(dwellTime);
            // 32768 is 2 to the 15th power.
            fftLength = 32768;
            senseResistor = 50;
            gainRange = defaultGainRangeLog;
            phaseRange = defaultPhaseRange;
            resistanceRange = defaultResitanceRange;
            capacitanceRange = defaultCapacitanceRange;
            inductanceRange = defaultInductanceRange;
            // The phase scale is split evenly around zero: top and bottom are plus and minus half
            // of defaultPhaseRange.
            gainPlotTopScale = defaultGainRangeLog - 90;
            gainPlotBottom = gainPlotBottomScaleLog;
            phasePlotTopScale = defaultPhaseRange / 2;
            phasePlotBottomScale = -defaultPhaseRange / 2;
            resistancePlotTopScale = 1000;
            resistancePlotBottomScale = 0;
            capacitancePlotTopScale = 20000;
            capacitancePlotBottomScale = 0;
            inductancePlotTopScale = 20000;
            inductancePlotBottomScale = 0;
            TextBoxSenseResistor.Text = Convert.ToString(senseResistor);
            measurementResolution = 10;
            numberOfPlots = 1;
            multipleAnlysisPlotCounter = 0;
            TextBoxnumberOfPlots.Text = Convert.ToString(numberOfPlots);
            labelAnalysis.Content = "Plot";
            TextBoxMeasuremntResolution.Text = Convert.ToString(measurementResolution);
            // Frequencies are stored in hertz and shown divided by their multiplier: the start
            // shows 1e6 / 1e6 = 1, the stop shows 1e7 / 1e6 = 10, and frequencySpan becomes 9e6
            // Hz.
            startFrequencyMultiplier = 1e6;
            stopFrequencyMultiplier = 1e6;
            startingFrequency = 1e6; //Hz
            plotStartFrequency = startingFrequency;
            TextBoxStartFreq.Text = Convert.ToString(startingFrequency / startFrequencyMultiplier);
            ArbitraryGenerator.signalFrequency = 1000;
            labelSignalFrequency.Content = Convert.ToString(startingFrequency);
            stopFrequency = 1e7; //Hz
            TextBoxStopFreq.Text = Convert.ToString(stopFrequency / stopFrequencyMultiplier);
            sweepResolution = 1; //Hz
            frequencySpan = stopFrequency - startingFrequency;
            TextBoxSweepResolution.Text = Convert.ToString(sweepResolution);
            // peakToPeakAmplitude is kept in mV but shown in volts: 2000 / 1000 gives both
            // defaultAmplitude and the text box value 2.
            peakToPeakAmplitude = 2000; //mV
            defaultAmplitude = peakToPeakAmplitude / 1000;
            setDefaultAmplitude();
            TextBoxSweepAmplitude.Text = Convert.ToString(peakToPeakAmplitude / 1000);
            offset = 0; //mV
            TextBoxSweepOffset.Text = Convert.ToString(offset / 1000);

            //The No. 10 index is 1 V
            Oscilloscope.ch1VDivIndex = 10;
            Oscilloscope.ch2VDivIndex = 10;

            // Both channels' gain data are prepared with index 10 before changeGainsAndCalibrate
            // runs.
            Oscilloscope.getCh1USBdataForTheGainSettings();
            Oscilloscope.getCh2USBdataForTheGainSettings();
            Oscilloscope.changeGainsAndCalibrate();

            Oscilloscope.ch1On = true;
            Oscilloscope.ch2On = true;

            previousDDSFreq = 0;

            USBDevice.getThirdWordByteLSB(2, true);
            USBDevice.setScope();

            //Keep these variabels out of reach
            Oscilloscope.previousch1VDivIndex = 1000;
            Oscilloscope.previousch2VDivIndex = 1000;

            // TDR mode overrides some defaults: only gain stays on the plot, channel 2 becomes the
            // reference instead of channel 1, and both channels get index 7. The gain and scope
            // calls above have already run with index 10; index 7 is only present from getSetUp
            // on.
            if (Menu.TDR)
            {
                peakToPeakAmplitude = 2000; //mV
                offset = 0; //mV
                DCCoupled = true;
                removeGainFromThePlot = false;
                removePhaseFromThePlot = true;
                removeNoisePhaseFromThePlot = true;
                removeImpedanceFromThePlot = true;
                ch1IsReference = false;
                ch2IsReference = true;
                measurementResolution = 1; //degree
                Oscilloscope.ch1VDivIndex = 7;
                Oscilloscope.ch2VDivIndex = 7;
            }

            getSetUp();

            // bodeResetIsDone is raised only after getSetUp returns.
            bodeResetIsDone = true;
        }

        /// <summary>
        /// Sizes the image and border to bodeScreenWidth by bodeScreenHeight and picks the pixel
        /// buffer. It then draws the grid, optionally adds saved traces, restacks the overlay
        /// panels, writes the buffer into a new WriteableBitmap and refreshes labels through
        /// getTheLabels.
        /// </summary>
        private void getGridLines()
        {
            // In multi-plot mode the saved traces are drawn into historyPixels before the grid, so
            // the grid lines drawn later land on top of those traces.
            if (numberOfPlots > 1 && multipleAnlysisPlotCounter < numberOfPlots)
                addMultipleAnalysisPlotToScreen();

            //I need a border around the Screen.
            borderScreen.BorderBrush = System.Windows.Media.Brushes.White;

            imagePlotGrid.Height = bodeScreenHeight;
            imagePlotGrid.Width = bodeScreenWidth;

            borderScreen.Height = bodeScreenHeight;
            borderScreen.Width = bodeScreenWidth;

            //I have to create an array with 4 bytes containing ARGB for EACH pixel

            //1. Create the Writable Bitmap image, with the appropriate resolution and size.
            //This is where you set the resolution (dpi).
            WriteableBitmap wb;
            double imageDpi = 96;
            // Bgra32 stores each pixel as four bytes in blue, green, red, alpha order, which is
            // why every write below sets offsets +0 to +3 as B, G, R, A.
            wb = new WriteableBitmap((int)imagePlotGrid.Width, (int)imagePlotGrid.Height, imageDpi, imageDpi, PixelFormats.Bgra32, null);
            Int32Rect rect = new Int32Rect(0, 0, (int)imagePlotGrid.Width, (int)imagePlotGrid.Height);

            //Assign the WriteableBitmap to the Image control, set the scaling mode property of the control
            RenderOptions.SetBitmapScalingMode(imagePlotGrid, BitmapScalingMode.NearestNeighbor);

            // BitsPerPixel is 32 for Bgra32, so this allocates width × height × 8 bytes;
            // WritePixels later reads width × height × 4 of them. The byte offset of column x, row
            // y is x × 4 + y × 4 × bodeScreenWidth.
            pixels = new byte[(int)imagePlotGrid.Width * (int)imagePlotGrid.Height * wb.Format.BitsPerPixel / 4];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = 0;

            // With one plot and no loop, zeroHistoryPixels is called and the grid goes into the
            // new array. Otherwise the new array is dropped and pixels refers to historyPixels
            // itself, so grid lines are written into the history buffer and its traces are shown
            // with the grid.
            if (!loop && numberOfPlots == 1)
                zeroHistoryPixels();
            else
                pixels = historyPixels;

            //Set fine grid: 10 horizontal lines and 10 vectial lines
            int pixelPosition, colorAlpha = 100, red = GColor.R, green = GColor.G, blue = GColor.B ;
            // horizontalDivFine is one tenth of the height. With a height of 400 it is 40: major
            // lines fall on rows 0, 40 … 360, and fine lines on rows 4, 8 … 36 inside each
            // division, skipping the major rows.
            double horizontalDivFine = bodeScreenHeight / 10;
            int fineGridResoluionDivider = 1;

            int i2, j2;
            // Fine horizontal lines use alpha 100 and always step m by 1; only the vertical fine
            // lines below thin out on narrow screens.
            if (fineGridIsOn)
            {
                for (i2 = 0; i2 < bodeScreenWidth; i2++)
                {
                    for (j2 = 0; j2 < 10; j2++)
                    {
                        for (int m = 1; m < 10; m += fineGridResoluionDivider)
                        {
                            pixelPosition = (i2 << 2) + (int)(m * horizontalDivFine / 10 + j2 * horizontalDivFine) * 4 * bodeScreenWidth;
                            pixels[pixelPosition] = (byte)blue;
                            pixels[pixelPosition + 1] = (byte)green;
                            pixels[pixelPosition + 2] = (byte)red;
                            pixels[pixelPosition + 3] = (byte)colorAlpha;
                        }
                    }
                }
            }

            //Grid lines
            colorAlpha = 200;
            //Horizontal lines
            for (i2 = 0; i2 < bodeScreenWidth; i2++)
            {
                for (j2 = 0; j2 < 10; j2++)
                {
                    // Major horizontal lines use the same colour at alpha 200, so they stand out
                    // from the alpha 100 fine lines; row 0 is drawn, but j2 stops at 9, so the
                    // bottom edge gets no line.
                    pixelPosition = (i2 << 2) + (int)(j2 * horizontalDivFine) * 4 * bodeScreenWidth;
                    pixels[pixelPosition] = (byte)blue;
                    pixels[pixelPosition + 1] = (byte)green;
                    pixels[pixelPosition + 2] = (byte)red;
                    pixels[pixelPosition + 3] = (byte)colorAlpha;
                }
            }


            //Linear or Log Sweep processing
            int j;
            // Linear sweep splits the width into ten equal divisions. bodeScreenWidth is an int,
            // so bodeScreenWidth / 10 is an integer division before it becomes a double; a width
            // of 800 gives 80-pixel divisions and 8-pixel fine steps.
            if (linearSweep)
            {
                colorAlpha = 100;
                horizontalDivFine = bodeScreenWidth / 10;
                double verticalDivFine = horizontalDivFine / 10;
                fineGridResoluionDivider = 1;
                // Below 800 pixels m steps by 2 (fine lines at m = 1, 3, 5, 7, 9), and below 400
                // by 4 (m = 1, 5, 9), so fewer fine lines are drawn per division.
                if (bodeScreenWidth < 800) fineGridResoluionDivider = 2;
                if (bodeScreenWidth < 400) fineGridResoluionDivider = 4;
                if (fineGridIsOn)
                {
                    for (int i = 0; i < bodeScreenHeight; i++)
                    {
                        for (j = 0; j < 10; j++)
                        {
                            for (int m = 1; m < 10; m += fineGridResoluionDivider)
                            {
                                pixelPosition = ((int)(m * verticalDivFine + j * horizontalDivFine) << 2) + i * 4 * bodeScreenWidth;
                                pixels[pixelPosition] = (byte)blue;
                                pixels[pixelPosition + 1] = (byte)green;
                                pixels[pixelPosition + 2] = (byte)red;
                                pixels[pixelPosition + 3] = (byte)colorAlpha;
                            }
                        }
                    }
                }

                //Grid lines
                colorAlpha = 200;
                //Vertical lines
                for (int i = 0; i < bodeScreenHeight; i++)
                {
                    for (j = 0; j < 10; j++)
                    {
                        //Important: Dont forget to multiply all the locations by 4
                        pixelPosition = (j * bodeScreenWidth / 10 << 2) + i * 4 * bodeScreenWidth;
                        pixels[pixelPosition] = (byte)blue;
                        pixels[pixelPosition + 1] = (byte)green;
                        pixels[pixelPosition + 2] = (byte)red;
                        pixels[pixelPosition + 3] = (byte)colorAlpha;
                    }
                }

            }
            else //Log Sweep
            {
                //1. Find the virtual Start Frequency
                double logPlotTopFreq = startingFrequency;
                virtualStartFrequency = startingFrequency;
                int tempCounter1 = 0, tempCounter2 = 0;
                while (logPlotTopFreq < 1)
                {
                    logPlotTopFreq *= 10;
                    tempCounter1++;
                }
                while (logPlotTopFreq >= 10)
                {
                    logPlotTopFreq /= 10;
                    tempCounter2++;
                }

                if (tempCounter1 > 0)
                    virtualStartFrequency = Math.Pow(10, -tempCounter1);
                else
                    virtualStartFrequency = Math.Pow(10, tempCounter2);

                //2. Now that I have the virtual start Freq, I can shift the plots (Gain and Phase) on the X axis to fit on the screen.
                //I need to calculate the number of decades of the plot first
                //3. Find the position of the origion
                double totalSpan = stopFrequency / startingFrequency;
                double numberOfDecades = Math.Log10(totalSpan);
                double spanBetweenVirtualStartFreqAndStartFreq = Math.Log10(startingFrequency / virtualStartFrequency);

                positionOfTheOrigion = -(spanBetweenVirtualStartFreqAndStartFreq / numberOfDecades) * bodeScreenWidth;

                double baseDistance = bodeScreenWidth / numberOfDecades;
                //Shift the plot to fit on the screen
                double pixelPositionX;

                //Fine grid lines
                colorAlpha = 100;
                fineGridResoluionDivider = 1;
                if (bodeScreenWidth < 800) fineGridResoluionDivider = 2;
                if (bodeScreenWidth < 400) fineGridResoluionDivider = 4;
                // Each fine log line sits log10(m) of a decade past a decade line; m = 2 is 30.1%
                // and m = 5 is 69.9% of baseDistance. Positions at or left of column 0 are
                // skipped, and reaching the right edge breaks out of the m loop. j runs while
                // below numberOfDecades, so a fractional last decade still gets its fine lines.
                if (fineGridIsOn)
                {
                    for (int i = 0; i < bodeScreenHeight; i++)
                    {
                        for (j = 0; j < numberOfDecades; j++)
                        {
                            for (int m = 1; m < 10; m += fineGridResoluionDivider)
                            {
                                double grindNumber = Math.Log10(m);
                                double positionY = grindNumber * baseDistance + j * baseDistance;
                                positionY += positionOfTheOrigion;
                                if (positionY > 0)
                                {
                                    if (positionY >= bodeScreenWidth)
                                        break;
                                    else
                                    {
                                        pixelPosition = ((int)positionY << 2) + i * 4 * bodeScreenWidth;
                                        pixels[pixelPosition] = (byte)blue;
                                        pixels[pixelPosition + 1] = (byte)green;
                                        pixels[pixelPosition + 2] = (byte)red;
                                        pixels[pixelPosition + 3] = (byte)colorAlpha;
                                    }

                                }
                            }
                        }
                    }
                }

                //Vertical lines
                colorAlpha = 200;
                // positionShiftOfTheFreqStackPanel records where the first decade line right of
                // the origin falls (240.8 in the example above), or 0 when the start frequency is
                // itself a power of ten.
                if (positionOfTheOrigion == 0)
                    positionShiftOfTheFreqStackPanel = 0;
                else
                    positionShiftOfTheFreqStackPanel = baseDistance + positionOfTheOrigion;

                for (int i = 0; i < bodeScreenHeight; i++)
                {
                    // j runs to numberOfDecades + 1 to include the line at the stop end. A line
                    // exactly at column 0 fails the > 0 test, and one at or past the width ends
                    // the row's loop. With the defaults the only candidates are column 0 and the
                    // width, so no decade line is drawn.
                    for (j = 0; j < numberOfDecades + 1; j++)
                    {
                        pixelPositionX = j * baseDistance + positionOfTheOrigion;
                        if (pixelPositionX > 0)
                        {
                            if (pixelPositionX >= bodeScreenWidth)
                                break;
                            else
                            {
                                pixelPosition = ((int)pixelPositionX << 2) + i * 4 * bodeScreenWidth;
                                pixels[pixelPosition] = (byte)blue;
                                pixels[pixelPosition + 1] = (byte)green;
                                pixels[pixelPosition + 2] = (byte)red;
                                pixels[pixelPosition + 3] = (byte)colorAlpha;
                            }
                        }
                    }
                }
            }

            colorAlpha = 255;
            // With loop on, pixels and historyPixels are the same array here, so
            // addPlotHistoryToTheScreen paints the saved traces over the grid just drawn.
            if (loop)
                addPlotHistoryToTheScreen();

            // WPF throws when an element that already has a parent is added again, so each element
            // is removed before being re-added; Remove on a missing child does nothing. Re-adding
            // puts mBode and the offset panels last in mainGrid.Children, which draws them above
            // earlier children of equal ZIndex.
            mainGrid.Children.Remove(mBode);
            mainGrid.Children.Remove(stackpanelGPOffseTAndColor);
            mainGrid.Children.Remove(stackpanelPhaseOffset);


            gridImg.Children.Remove(imagePlotGrid);
            gridImg.Children.Add(imagePlotGrid);

            mainGrid.Children.Add(mBode);
            mainGrid.Children.Add(stackpanelGPOffseTAndColor);
            mainGrid.Children.Add(stackpanelPhaseOffset);

            //Here I copy the original array of data to the bitmap.
            wb.WritePixels(rect, pixels, 4 * bodeScreenWidth, 0);

            // stackPanelBottomResizedWindow is moved to the end of mainGrid's children so it draws
            // above the panels re-added just before.
            mainGrid.Children.Remove(stackPanelBottomResizedWindow);
            mainGrid.Children.Add(stackPanelBottomResizedWindow);

            imagePlotGrid.Source = wb;

            getTheLabels();
        }

        //Carry all History plots to the next screen
        private void addPlotHistoryToTheScreen()
        {
            // Each saved series is mapped to screen rows as −(height / range) × (value − top), so
            // the top-scale value lands on row 0 and a value one full range lower lands on the
            // bottom edge. Example: height 400, gain range 100, top 10: a value of 10 goes to row
            // 0, −40 to row 200, −90 to row 400. History traces are drawn at alpha 200.
            double[] data;
            if (savedGain != null)
            {
                // data is sized from savedGain and reused for every series, and makeThePixels
                // reads savedFrequency for toBePlot.Length entries. savedImpedance and savedPhase
                // must be no longer than savedGain, and savedFrequency at least as long.
                data = new double[savedGain.Length];
                // bodeCh1Order sets the drawing order: false draws gain then phase, true draws
                // phase then gain. makeThePixels overwrites colour bytes, so the later series
                // shows where the two traces cross.
                if (!bodeCh1Order)
                {
                    if (!removeGainFromThePlot)
                    {
                        //.................Gain................
                        if (!ImpedanceIsBeingMeasured)
                        {
                            for (int i = 0; i < savedGain.Length; i++)
                                data[i] = -(bodeScreenHeight / gainRange) * (savedGain[i] - gainPlotTopScale);
                        }
                        else //Impedance Was Measured
                        {
                            // Capacitance and inductance add their top scale, where resistance and
                            // gain subtract it. If both capacitance and inductance are set, the
                            // inductance loop runs second and its rows are the ones drawn.
                            if (capacitance)
                                for (int i2 = 0; i2 < savedImpedance.Length; i2++)
                                    data[i2] = -(bodeScreenHeight / capacitanceRange) * (savedImpedance[i2] + capacitancePlotTopScale);
                            if (inductance)
                                for (int i2 = 0; i2 < savedImpedance.Length; i2++)
                                    data[i2] = -(bodeScreenHeight / inductanceRange) * (savedImpedance[i2] + inductancePlotTopScale);
                            if (!capacitance && !inductance)
                                for (int i2 = 0; i2 < savedImpedance.Length; i2++)
                                    data[i2] = -(bodeScreenHeight / resistanceRange) * (savedImpedance[i2] - resistancePlotTopScale);
                        }
                        makeThePixels(bodeGainC.R, bodeGainC.G, bodeGainC.B, data, 200);
                    }
                    if (!removePhaseFromThePlot)
                    {
                        //................Phase................
                        for (int j = 0; j < savedPhase.Length; j++)
                            data[j] = -(bodeScreenHeight / phaseRange) * (savedPhase[j] - phasePlotTopScale);

                        makeThePixels(bodePhaseC.R, bodePhaseC.G, bodePhaseC.B, data, 200);
                    }
                }
                else //SwapOrder
                {
                    //................Phase................
                    if (!removePhaseFromThePlot)
                    {
                        for (int j = 0; j < savedPhase.Length; j++)
                            data[j] = -(bodeScreenHeight / phaseRange) * (savedPhase[j] - phasePlotTopScale);
                        makeThePixels(bodePhaseC.R, bodePhaseC.G, bodePhaseC.B, data, 200);
                    }
                    //................Gain..................
                    if (!removeGainFromThePlot)
                    {
                        if (!ImpedanceIsBeingMeasured)
                        {
                            for (int i = 0; i < savedGain.Length; i++)
                                data[i] = -(bodeScreenHeight / gainRange) * (savedGain[i] - gainPlotTopScale);

                            makeThePixels(bodeGainC.R, bodeGainC.G, bodeGainC.B, data, 200);
                        }
                        else
                        {
                            if (capacitance)
                                for (int i2 = 0; i2 < savedImpedance.Length; i2++)
                                    data[i2] = -(bodeScreenHeight / capacitanceRange) * (savedImpedance[i2] + capacitancePlotTopScale);
                            if (inductance)
                                for (int i2 = 0; i2 < savedImpedance.Length; i2++)
                                    data[i2] = -(bodeScreenHeight / inductanceRange) * (savedImpedance[i2] + inductancePlotTopScale);
                            if (!capacitance && !inductance)
                                for (int i2 = 0; i2 < savedImpedance.Length; i2++)
                                    data[i2] = -(bodeScreenHeight / resistanceRange) * (savedImpedance[i2] - resistancePlotTopScale);
                            makeThePixels(bodeGainC.R, bodeGainC.G, bodeGainC.B, data, 200);
                        }
                    }
                }
            }
        }

        //In the multiple analysis functions, you can specify the number of Gain/Phase plots.
        //So, each time that the user change the number of Plots, the second to last plot should come to the screen
        private void addMultipleAnalysisPlotToScreen()
        {
            // Draws the current saved traces in a shade chosen from multipleAnlysisPlotCounter:
            // gain uses myColor2, phase uses myColor4, both at alpha 255, and phase is drawn after
            // gain. getGridLines calls this only when numberOfPlots > 1 and the counter is below
            // numberOfPlots, so the divisor is non-zero and b stays above zero.
            if (savedGain != null)
            {
                //Plot each Gain on the screen
                System.Windows.Media.Color myColor2;
                myColor2 = new System.Windows.Media.Color();
                myColor2.A = 255;
                System.Windows.Media.Color myColor4;
                myColor4 = new System.Windows.Media.Color();
                myColor4.A = 255;
                // Example with numberOfPlots 5: colorIntensity is 51. Counters 0, 1 and 2 give b =
                // 255, 204 and 153, all above 150, so gain gets R = b, G = 255 and phase gets G =
                // 255, B = b. Counters 3 and 4 give b = 102 and 51, so b2 = 153 and 204; gain gets
                // R = 255, G = b2 and phase gets B = 255, G = b2.
                double colorIntensity = 255 / numberOfPlots;
                byte b = (byte)(255 - colorIntensity * multipleAnlysisPlotCounter);
                byte b2;
                if (b <= 150)
                {
                    b2 = (byte)(colorIntensity * multipleAnlysisPlotCounter);
                    myColor2.R = 255;
                    myColor2.G = b2;
                    // The gain colour's blue and the phase colour's red are filled only when the
                    // other trace is hidden; otherwise they keep the 0 from new Color().
                    if (removePhaseFromThePlot)
                        myColor2.B = b2;
                    myColor4.B = 255;
                    myColor4.G = b2;
                    if (removeGainFromThePlot)
                        myColor4.R = b2;
                }
                else
                {
                    myColor2.R = b;
                    myColor2.G = 255;
                    if (removePhaseFromThePlot)
                        myColor2.B = b;
                    myColor4.B = b;
                    myColor4.G = 255;
                    if (removeGainFromThePlot)
                        myColor4.R = b;
                }
                double[] data;
                data = new double[savedGain.Length];

                //................Gain................
                if (!removeGainFromThePlot)
                {
                    if (!ImpedanceIsBeingMeasured)
                    {
                        for (int i = 0; i < savedGain.Length; i++)
                            data[i] = -(bodeScreenHeight / gainRange) * (savedGain[i] - gainPlotTopScale);
                        makeThePixels(myColor2.R, myColor2.G, myColor2.B, data, 255);
                    }
                    else //Impedance Was Measured
                    {
                        if (capacitance)
                            for (int i2 = 0; i2 < savedImpedance.Length; i2++)
                                data[i2] = -(bodeScreenHeight / capacitanceRange) * (savedImpedance[i2] + capacitancePlotTopScale);
                        if (inductance)
                            for (int i2 = 0; i2 < savedImpedance.Length; i2++)
                                data[i2] = -(bodeScreenHeight / inductanceRange) * (savedImpedance[i2] + inductancePlotTopScale);
                        if (!capacitance && !inductance)
                            for (int i2 = 0; i2 < savedImpedance.Length; i2++)
                                data[i2] = -(bodeScreenHeight / resistanceRange) * (savedImpedance[i2] - resistancePlotTopScale);
                        makeThePixels(myColor2.R, myColor2.G, myColor2.B, data, 255);
                    }
                }
                //................Phase................
                if (!removePhaseFromThePlot)
                {
                    for (int j = 0; j < savedPhase.Length; j++)
                        data[j] = -(bodeScreenHeight / phaseRange) * (savedPhase[j] - phasePlotTopScale);

                    makeThePixels(myColor4.R, myColor4.G, myColor4.B, data, 255);
                }
                // multiPlotIsDone is set only when savedGain exists, and
                // multipleAnlysisPlotCounter is not changed here.
                multiPlotIsDone = true;
            }
        }

        //Convert the measured values to Pixels and add them to the history
        private void makeThePixels(int redColor, int greenColor, int blueColor, double[] toBePlot, int colorIntensity)
        {
            // Draws one trace into historyPixels in three stages. It maps each sample's frequency
            // to a column (indexArr), then interpolates the sample rows to one row per column
            // (data). It then walks the columns, drawing flat runs and vertical steps with partly
            // transparent neighbours for a smoother line. toBePlot holds rows, with 0 at the top,
            // and needs at least two entries.
            int[] data = new int[(int)imagePlotGrid.Width];
            int[] indexArr = new int[toBePlot.Length];
            //Set this variable = the biggest index of the History Pixes array.
            int pixelIndex = (int)(2 * imagePlotGrid.Height * imagePlotGrid.Width);
            // pixelIndex is 0 from here on, so it adds nothing to the offsets below.
            pixelIndex = 0;

            //---------Summerize: Prepare the plot to be written----------
            //2.2.1. Initialize the 4 pixel values of (ARGB)
            int alfaValue = colorIntensity;
            int incrementValue = 0;
            //Prepare for color variations.
            int red = redColor, green = greenColor, blue = blueColor;

            //2.2.2 The plot of each frequency happens above the previous frequency.
            //Meaning that, if have a 2V peak-to-peak sine wave (vertical plot), two adjacent pixels on the plot might be non-consecutive

            //2. Fill up the 'data' integer array of all the Frequency which would be ploted in logarithmic scale
            /***************RULE*****************/
            //Note that each value in this array corresponds the position of that frequency in the linear scale which would be converted to logarithmic scale later.
            //IN THIS WAY, THE SCALING (LOGARIT SCALING) CAN BE DONE VISUALY.
            /***********************************/
            int i, tempInt1, tempInt2;
            int tempCounter1, tempCounter2;
            int pixelPosition;
            int pixelPosition1;
            int pixelPosition2 = 0;
            int pixelCounter2 = 1, pixelCounter3 = 1;
            int accessTheFistIndex = 0;

            /***************First Access (This is outside the big loop)*************/
            //For some reason (I think because of the arrangement of the READ/WRITE pointers) the first pixel was not write right.
            //So I have to take care of it here.
            int x = data[accessTheFistIndex] * 4 * (int)imagePlotGrid.Width + pixelIndex;
            historyPixels[x] = (byte)blue;
            historyPixels[x + 1] = (byte)green;
            historyPixels[x + 2] = (byte)red;
            historyPixels[x + 3] = (byte)alfaValue;

            /************Second Access***********/
            int plotWidth = (int)imagePlotGrid.Width - 1;
            // Log mapping: column = width × log10(f / plotStartFrequency) / numberOfDecades,
            // clamped to the last column. With width 800 and 1 MHz to 10 MHz, 1 MHz maps to 0,
            // about 3.16 MHz to 400, and 10 MHz to 800, clamped to 799. Only the upper end is
            // clamped, so savedFrequency values must not be below plotStartFrequency.
            if (!linearSweep)
            {
                double totalSpan = stopFrequency / plotStartFrequency;
                double numberOfDecades = Math.Log10(totalSpan);
                for (int i2 = 0; i2 < toBePlot.Length; i2++)
                {
                    double currentFreqSpan = savedFrequency[i2] / plotStartFrequency;
                    double numberOfDecadesFreqSpanWise = Math.Log10(currentFreqSpan);
                    indexArr[i2] = (int)(imagePlotGrid.Width * numberOfDecadesFreqSpanWise / numberOfDecades);
                    if (indexArr[i2] > plotWidth) indexArr[i2] = plotWidth;
                }
            }
            else
            {
                // The linear mapping divides by frequencySpan, which reset sets to stopFrequency −
                // startingFrequency, and measures from plotStartFrequency. Example: start 1 MHz,
                // span 9 MHz, width 900: 4 MHz maps to column 300.
                for (int i2 = 0; i2 < toBePlot.Length; i2++)
                {
                    indexArr[i2] = (int)(imagePlotGrid.Width * (savedFrequency[i2] - plotStartFrequency) / (frequencySpan));
                    if (indexArr[i2] > plotWidth) indexArr[i2] = plotWidth;
                }
            }

            int tempCounter100;
            int tempCounter200;
            int tempCounter20, tempCounter40;
            // Each pair of samples fills the columns from indexArr[i − 1] up to, but not
            // including, indexArr[i] with a straight-line row. Example: columns 10 to 14 with rows
            // 100 to 120 give slope 5 and data[10..13] = 100, 105, 110, 115. Samples in the same
            // column fill nothing; the zero gap is forced to 1 only to avoid dividing by zero.
            // Columns never reached keep row 0.
            for (i = 1; i < toBePlot.Length; i++)
            {              //This part is for consecutive x or pixels that could be separated vertically
                tempCounter20 = indexArr[i] - indexArr[i - 1];
                if (tempCounter20 == 0) tempCounter20 = 1;
                double slope = ((toBePlot[i] - toBePlot[i - 1]) / (tempCounter20));
                double tempDouble3 = 0;
                for(tempCounter40=indexArr[i-1];tempCounter40<indexArr[i];tempCounter40++)
                {
                    data[tempCounter40] = (int)(toBePlot[i - 1] + (tempDouble3) * (slope));
                    tempDouble3++;
                }
            }

            //Plot the last pixel!
            data[(int)(imagePlotGrid.Width) - 1] = (int)toBePlot[(toBePlot.Length) - 2];


            // pixelPosition1 is the byte offset of this column's point, tempInt1 the row change
            // from the previous column, and tempCounter1 its direction (+1 down, −1 up). Equal
            // rows only lengthen the pending flat run counted in pixelCounter2. On the last column
            // a zero change is forced to 1, so a pending run is still drawn.
            for (i = 1; i < imagePlotGrid.Width; i++)
            {

                //This part is for consecutive x or pixels that could be separated vertically
                tempCounter1 = 1;
                pixelPosition1 = (i << 2) + data[i] * 4 * (int)imagePlotGrid.Width + pixelIndex;
                tempInt1 = data[i] - data[i - 1];
                if (i == imagePlotGrid.Width - 1 && tempInt1 == 0) tempInt1 = 1;
                if (tempInt1 < 0)
                    tempCounter1 = -1;
                if (tempInt1 == 0)
                    pixelCounter2++;
                else
                {


                    // A flat run is drawn starting pixelCounter2 columns back, at that column's
                    // row. Each pass writes the trace pixel and shades the rows just below and
                    // above. When the direction matches the previous step (pixelCounter3), the
                    // neighbour on the new side fades in and the other fades out; each alpha is
                    // only raised, never lowered. Example: alpha 200 and a run of 4 give increment
                    // 50, so the leading neighbour gets 0, 50, 100, 150 and the trailing one 200,
                    // 150, 100, 50.
                    pixelPosition2 = ((i - pixelCounter2) << 2) + data[i - pixelCounter2] * 4 * (int)imagePlotGrid.Width + pixelIndex;
                    pixelPosition = pixelPosition2;
                    incrementValue = alfaValue / pixelCounter2;

                    for (tempCounter2 = 0; tempCounter2 < pixelCounter2; tempCounter2++)
                    {

                        // Any offset outside historyPixels ends the run early instead of being
                        // written; this also stops rows from out-of-range values from writing past
                        // the buffer.
                        if (pixelPosition2 + 5 > historyPixels.Length || pixelPosition2 < 0) break;
                        historyPixels[pixelPosition2] = (byte)blue;
                        historyPixels[pixelPosition2 + 1] = (byte)green;
                        historyPixels[pixelPosition2 + 2] = (byte)red;
                        historyPixels[pixelPosition2 + 3] = (byte)alfaValue;

                        /**************/
                        pixelPosition2 = pixelPosition + (tempCounter2 << 2);
                        tempInt2 = pixelPosition2 + tempCounter1 * 4 * (int)imagePlotGrid.Width;
                        if (tempInt2 + 5 > historyPixels.Length || tempInt2 < 0) break;
                        if (pixelCounter3 == tempCounter1) 
                        {
                            historyPixels[tempInt2] = (byte)blue;
                            historyPixels[tempInt2 + 1] = (byte)green;
                            historyPixels[tempInt2 + 2] = (byte)red;
                            tempCounter100 = (byte)(tempCounter2 * incrementValue);
                            if (historyPixels[tempInt2 + 3] < tempCounter100)
                            {
                                historyPixels[tempInt2 + 3] = (byte)tempCounter100;
                            }

                            tempInt2 = pixelPosition2 - tempCounter1 * 4 * (int)imagePlotGrid.Width;
                            if (tempInt2 + 5 > historyPixels.Length || tempInt2 < 0) break;
                            historyPixels[tempInt2] = (byte)blue;
                            historyPixels[tempInt2 + 1] = (byte)green;
                            historyPixels[tempInt2 + 2] = (byte)red;

                           tempCounter200 = (byte) (alfaValue -tempCounter100);
                            if (historyPixels[tempInt2 + 3] < tempCounter200)
                            {
                                historyPixels[tempInt2 + 3] = (byte)tempCounter200;
                            }
                        }
                        else
                        {
                            // When the direction has changed, the neighbour on the new side gets
                            // full alpha and the opposite side is left untouched.
                            historyPixels[tempInt2] = (byte)blue;
                            historyPixels[tempInt2 + 1] = (byte)green;
                            historyPixels[tempInt2 + 2] = (byte)red;
                            historyPixels[tempInt2 + 3] = (byte)alfaValue;
                        }
                        /******************/
                      
                        pixelPosition2 = pixelPosition + (tempCounter2 << 2);

                    }
                    // pixelCounter3 stores this step's direction for the next run, and
                    // pixelCounter2 returns to 1 because the run has been drawn.
                    pixelCounter3 = tempCounter1;  //save the Up/Down movment orientation
                    pixelCounter2 = 1;

                    pixelPosition2 = ((i - 1) << 2) + data[i - 1] * 4 * (int)imagePlotGrid.Width + pixelIndex;
                    pixelPosition=pixelPosition2;
                    // incrementValue is alpha divided by the absolute row change (tempCounter1 ×
                    // tempInt1). Multiplying both offsets by tempCounter1 in the loop test turns
                    // it into "below the target" going down and "above the target" going up.
                    incrementValue = alfaValue / (tempCounter1 * tempInt1);
                    tempCounter40 = 0;
                    tempCounter20 = 0;
                    while (pixelPosition2 * tempCounter1 < pixelPosition1 * tempCounter1)
                    {


                        tempInt2 = pixelPosition2;
                        // The +10 margin covers the next-column write at +4 to +7 as well as this
                        // pixel.
                        if (tempInt2 + 10 > historyPixels.Length || tempInt2 < 0) break;
                        historyPixels[tempInt2] = (byte)blue;
                        historyPixels[tempInt2 + 1] = (byte)green;
                        historyPixels[tempInt2 + 2] = (byte)red;
                        historyPixels[tempInt2 + 3] = (byte)colorIntensity;

                        //Fill in the next column too
                        tempCounter200 = (byte)(tempCounter40 * incrementValue);
                        tempInt2 = pixelPosition2 + 4;
                        historyPixels[tempInt2] = (byte)blue;
                        historyPixels[tempInt2 + 1] = (byte)green;
                        historyPixels[tempInt2 + 2] = (byte)red;
                        if (historyPixels[tempInt2 + 3] < tempCounter200)
                        {
                            historyPixels[tempInt2 + 3] = (byte)tempCounter200;
                        }

                        // When i is 1 the previous-column colour write is skipped, and tempInt2
                        // still points at the next column, so the alpha test below falls on that
                        // column.
                        if(i>1) //Fill in the previous column if is not the second data point
                        {
                         tempInt2 = pixelPosition2 - 4;
                         historyPixels[tempInt2] = (byte)blue;
                         historyPixels[tempInt2 + 1] = (byte)green;
                         historyPixels[tempInt2 + 2] = (byte)red;
                        }

                        tempCounter200 = (byte)(alfaValue - tempCounter200);
                        if (historyPixels[tempInt2 + 3] < tempCounter200)
                        {
                            historyPixels[tempInt2 + 3] = (byte)tempCounter200;
                        }

                        // tempCounter20 counts rows in the step's direction, and tempCounter20 /
                        // tempInt1 stays 0 until it equals the full change. So the segment runs
                        // down column i − 1, and only the final step jumps to column i at row
                        // data[i], which equals pixelPosition1 and ends the loop. Example: a
                        // change of +3 from row r writes rows r, r, r+1 and r+2 in column i − 1.
                        // With alpha 200, the next column's alpha ramps 0, 66, 132, 198 and the
                        // previous column's goes 200, 134, 68, 2.
                        pixelPosition2 = pixelPosition + ((tempCounter20 / tempInt1) << 2) + tempCounter20 * 4 * (int)imagePlotGrid.Width;
                        tempCounter40++;
                        tempCounter20 += tempCounter1;
                    }

                }

            }
        }//End of makeThePixels function

    }
}
