/*
 * Restores the Bode analyzer window to its default state and draws its plot grid into a BGRA32
 * bitmap. reset clears flags, sweep limits, plot scales, probe and channel settings, and pushes
 * the cleared clock and transfer flags to USBDevice and Oscilloscope before calling getSetUp.
 * getGridLines fills a pixel buffer with horizontal amplitude lines and vertical lines spaced
 * either linearly or by frequency decades, then shows it in imagePlotGrid. When loop is set, that
 * buffer is the shared historyPixels array, and addPlotHistoryToTheScreen redraws the saved gain,
 * phase or impedance traces into it through makeThePixels, which maps each saved frequency to a
 * column and joins the points into a shaded line.
 */
namespace BrivoMex
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Controls.Primitives;
    using System.Printing;
    using System.Windows.Markup;

    public partial class bodeAnalyzer : System.Windows.Window
    {
        /// <summary>
        /// Returns every measurement, display and hardware setting to its default, then applies the
        /// TDR overrides when Menu.TDR is set, and sets bodeResetIsDone last.
        /// </summary>
        public void reset()
        {
            // Menus, colors and the screen are cleared before any field changes so nothing is
            // drawn with a half-reset state.
            hideMenus();
            resetColors();
            clearScreen();

            ch1ProbeSetting = 1;
            ch2ProbeSetting = 1;

            chOnTopResizedWindow.Header = "Gain On Front";

            fineGrid.Header = "Remove Fine Grid";
            fineGridIsOn = true;

            // getGridLines runs here with the sweep limits, linearSweep and loop values left from
            // before reset, because those fields are only reassigned further down; fineGridIsOn is
            // already true, so the fine grid is drawn.
            getGridLines();

            mainGrid.Children.Remove(textBlockCal);
            mainGrid.Children.Remove(c);
            removeRef();

            // Each clock and transfer flag is cleared first and then passed to the USBDevice call
            // below, so the device-side setting matches the static field.
            Oscilloscope.externalClock = false;
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.onePacketTransfer = false;

            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);

            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);

            // A define window is closed only if its added flag says it exists; the flags are
            // cleared right after, so a second reset does not try to close it again.
            if (amplitudeWindowIsAdded)
                defineAmplitudeWindow.Close();

            if (signalWindowIsAdded)
                defineSignalWindow.Close();

            defineAmplitude = false;
            defineSignal = false;

            amplitudeWindowIsAdded = false;
            signalWindowIsAdded = false;

            // Setting the previous value to the opposite of gainRegister guarantees the two
            // differ, so any comparison between them sees a change after a reset.
            previousGainRegister = !gainRegister;
            gainRegisterFirstSetting = true;


            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;


            inputImpedanceIs50 = false;
            button50OhmImpedance.Background = paint.getOffBrush();

            notifyFaults = false;

            // With savedGain null, addPlotHistoryToTheScreen draws no trace until a new sweep
            // stores data.
            savedGain = null;




            screenRefreshIsTakingPlace = false;

            stopPlotting = false;


            // Channel 1 becomes the only reference; the TDR branch below switches it to channel 2.
            internalIsRefrence = false;
            ch2IsReference = false;
            ch1IsReference = true;



            previousrecylePointClockPolarity = false;

            previousreDacCkPolarity = false;

            // Positions 1 and 0 of the first word are both written as false, matching the two
            // cleared polarity fields above.
            USBDevice.getFirstWordByteLSB(1, false);
            USBDevice.getFirstWordByteLSB(0, false);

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

            // The same dwell value is shown in TextBoxIntegrationTime so the box and field agree.
            dwellTime = 10.0;

            TextBoxIntegrationTime.Text = Convert.ToString(dwellTime);

            fftLength = 32768;

            senseResistor = 50;

            gainRange = defaultGainRangeLog;
            phaseRange = defaultPhaseRange;
            resistanceRange = defaultResitanceRange;

            capacitanceRange = defaultCapacitanceRange;

            inductanceRange = defaultInductanceRange;

            // The gain top is 90 below the default log range; the phase scale is centered on zero,
            // so a range of 360 would give a top of 180 and a bottom of -180.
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

            TextBoxMeasuremntResolution.Text = Convert.ToString(measurementResolution);


            // Both multipliers are 1e6, so the start of 1000000 shows as 1 in TextBoxStartFreq and
            // the stop of 10000000 shows as 10 in TextBoxStopFreq.
            startFrequencyMultiplier = 1e6;
            stopFrequencyMultiplier = 1e6;

            startingFrequency = 1000000;

            // plotStartFrequency is the left edge makeThePixels uses when it maps saved
            // frequencies to columns.
            plotStartFrequency = startingFrequency;

            TextBoxStartFreq.Text = Convert.ToString(startingFrequency / startFrequencyMultiplier);

            ArbitraryGenerator.signalFrequency = 1000;


            labelSignalFrequency.Content = Convert.ToString(startingFrequency);

            stopFrequency = 10000000;


            TextBoxStopFreq.Text = Convert.ToString(stopFrequency / stopFrequencyMultiplier);

            sweepResolution = 1.0;

            // With the defaults the span is 10000000 - 1000000 = 9000000; makeThePixels divides by
            // this in linear mode.
            frequencySpan = stopFrequency - startingFrequency;
            TextBoxSweepResolution.Text = Convert.ToString(sweepResolution);






            // 2000 divided by 1000 gives 2 for defaultAmplitude and for TextBoxSweepAmplitude;
            // offset 0 shows as 0.
            peakToPeakAmplitude = 2000;

            defaultAmplitude = peakToPeakAmplitude / 1000;

            setDefaultAmplitude();

            TextBoxSweepAmplitude.Text = Convert.ToString(peakToPeakAmplitude / 1000);

            offset = 0;

            TextBoxSweepOffset.Text = Convert.ToString(offset / 1000);


            // Both channels go to index 10 and their USB gain data is rebuilt before
            // changeGainsAndCalibrate uses it.
            Oscilloscope.ch1VDivIndex = 10;
            Oscilloscope.ch2VDivIndex = 10;



            Oscilloscope.getCh1USBdataForTheGainSettings();
            Oscilloscope.getCh2USBdataForTheGainSettings();

            Oscilloscope.changeGainsAndCalibrate();

            Oscilloscope.ch1On = true;
            Oscilloscope.ch2On = true;


            previousDDSFreq = 0.0;

            USBDevice.getThirdWordByteLSB(2, true);
            USBDevice.setScope();

            // 1000 differs from the index 10 set above, so any comparison of current and previous
            // index sees a change on the next update.
            Oscilloscope.previousch1VDivIndex = 1000;
            Oscilloscope.previousch2VDivIndex = 1000;


            // In TDR mode the amplitude is raised to 6000, only the gain trace stays visible,
            // channel 2 becomes the reference and the resolution drops to 1.
            if (Menu.TDR)
            {

                peakToPeakAmplitude = 6000;
                offset = 0;

                DCCoupled = true;

                removeGainFromThePlot = false;
                removePhaseFromThePlot = true;
                removeNoisePhaseFromThePlot = true;
                removeImpedanceFromThePlot = true;


                ch1IsReference = false;
                ch2IsReference = true;

                measurementResolution = 1;
            }

            // getSetUp runs after every field, including the TDR overrides, holds its final value.
            getSetUp();


            bodeResetIsDone = true;
        }

        /// <summary>
        /// Builds a new bitmap sized to bodeScreenWidth by bodeScreenHeight, draws horizontal lines
        /// and then linear or decade vertical lines into the byte buffer, overlays saved traces
        /// when loop is set, and shows the result.
        /// </summary>
        private void getGridLines()
        {
            borderScreen.BorderBrush = Brushes.White;

            imagePlotGrid.Height = bodeScreenHeight;
            imagePlotGrid.Width = bodeScreenWidth;

            borderScreen.Height = bodeScreenHeight;
            borderScreen.Width = bodeScreenWidth;

            WriteableBitmap x = new WriteableBitmap((int)imagePlotGrid.Width, (int)imagePlotGrid.Height, 96, 96, PixelFormats.Bgra32, null);
            Int32Rect viewport = new Int32Rect(0, 0, (int)imagePlotGrid.Width, (int)imagePlotGrid.Height);

            RenderOptions.SetBitmapScalingMode(imagePlotGrid, BitmapScalingMode.NearestNeighbor);

            // With Bgra32, BitsPerPixel is 32, so the length is width * height * 8 bytes;
            // WritePixels below reads rows of 4 * width bytes from it.
            pixels = new byte[((int)imagePlotGrid.Width) * ((int)imagePlotGrid.Height) * x.Format.BitsPerPixel / 4];

            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = 0;
            }

            // Outside loop mode the history is zeroed and the grid starts blank; in loop mode
            // pixels becomes the same array as historyPixels, so the grid is drawn over the kept
            // history and the redrawn traces land in the buffer that is shown.
            if (loop == false)
            {
                zeroHistoryPixels();
            }
            else
                pixels = historyPixels;


            // All grid lines take their color from GColor; only the alpha byte differs, 100 for
            // fine lines and 200 for major ones.
            int gridColorIntensity = 100;
            int red = GColor.R;
            int green = GColor.G;
            int blue = GColor.B;

            int p;


            // s is the height of one of ten bands; a height of 500 gives 50.
            double s = bodeScreenHeight / 10;

            int c = 1;

            // For every column, nine fine rows are drawn inside each band at z * s + j * s / 10;
            // with s = 50 the first band gets rows 5, 10 up to 45. The byte index is 4 per column
            // plus 4 * width per row, in B, G, R, A order.
            if (fineGridIsOn)
            for (int k = 0; k < bodeScreenWidth; k++)
            {

                for (int z = 0; z < 10; z++)
                {
                    for (int j = 1; j < 10; j += c)
                    {
                        p = (k << 2) + ((int)((j * s / 10.0) + z * s) * 4 * bodeScreenWidth);
                        pixels[p] = (byte)blue;
                        pixels[p + 1] = (byte)green;
                        pixels[p + 2] = (byte)red;
                        pixels[p + 3] = (byte)gridColorIntensity;
                    }
                }

            }

            // Major rows sit at j * s for j from 0 to 9, so the top edge gets a line and no row is
            // written at 10 * s, which lies past the last row.
            gridColorIntensity = 200;
            for (int k = 0; k < bodeScreenWidth; k++)
            {

                for (int j = 0; j < 10; j++)
                {
                    p = (k << 2) + (int)(j * s) * 4 * bodeScreenWidth;
                    pixels[p] = (byte)blue;
                    pixels[p + 1] = (byte)green;
                    pixels[p + 2] = (byte)red;
                    pixels[p + 3] = (byte)gridColorIntensity;
                }
            }

            // In linear sweep mode the width is split into ten columns with fine lines at tenths
            // of each column.
            if (linearSweep)
            {
                gridColorIntensity = 100;
                s = bodeScreenWidth / 10;
                double d = s / 10;

                // Step c skips fine lines on narrow screens: below 800 pixels j takes 1, 3, 5, 7,
                // 9, and below 400 it takes 1, 5, 9.
                c = 1;
                if (bodeScreenWidth < 800)
                    c = 2;

                if (bodeScreenWidth < 400)
                    c = 4;

                if (fineGridIsOn)
                for (int k = 0; k < bodeScreenHeight; k++)
                {

                    for (int z = 0; z < 10; z++)
                    {
                        for (int j = 1; j < 10; j += c)
                        {
                            p = (((int)((j * d) + z * s)) << 2) + k * 4 * bodeScreenWidth;
                            pixels[p] = (byte)blue;
                            pixels[p + 1] = (byte)green;
                            pixels[p + 2] = (byte)red;
                            pixels[p + 3] = (byte)gridColorIntensity;
                        }
                    }
                }

                gridColorIntensity = 200;


                for (int j = 0; j < bodeScreenHeight; j++)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        // Major vertical lines fall at i * width / 10 for i from 0 to 9, so x 0 is
                        // included and the right edge is not.
                        p = ((i * bodeScreenWidth / 10) << 2) + j * 4 * bodeScreenWidth;
                        pixels[p] = (byte)blue;
                        pixels[p + 1] = (byte)green;
                        pixels[p + 2] = (byte)red;
                        pixels[p + 3] = (byte)gridColorIntensity;
                    }
                }
            }
            else
            {
                // The start frequency is scaled by tens into the range 1 to below 10, counting the
                // steps, so virtualStartFrequency becomes the power of ten at or below it: 2500
                // gives 1000, 0.05 gives 0.01, 1000000 stays 1000000.
                double start = startingFrequency;
                virtualStartFrequency = startingFrequency;

                int negativeExpodent = 0;
                int positiveExpodent = 0;
                while (start < 1)
                {
                    start *= 10;
                    negativeExpodent++;
                }

                while (start >= 10)
                {
                    start /= 10;
                    positiveExpodent++;
                }

                if (negativeExpodent > 0)
                {
                    virtualStartFrequency = Math.Pow(10.0, -negativeExpodent);
                }

                else
                {
                    virtualStartFrequency = Math.Pow(10.0, positiveExpodent);
                }




                // xxx is the number of decades across the screen and yyy how far into its decade
                // the start sits; for 2500 to 250000 on 800 pixels xxx is 2, yyy is log10(2.5) =
                // 0.398, what is 400 pixels per decade and the origin is -159.2.
                double xx = stopFrequency / startingFrequency;

                double xxx = Math.Log10(xx);

                double yyy = Math.Log10(startingFrequency / virtualStartFrequency);

                positionOfTheOrigion = -(yyy / xxx) * bodeScreenWidth;

                double what = bodeScreenWidth / xxx;


                gridColorIntensity = 100;


                c = 1;
                if (bodeScreenWidth < 800)
                    c = 2;

                if (bodeScreenWidth < 400)
                    c = 4;

                // Fine lines mark log10(j) inside each decade, shifted by the origin; positions at
                // or left of 0 are skipped, and reaching the right edge ends that decade's loop.
                if (fineGridIsOn)
                for (int k = 0; k < bodeScreenHeight; k++)
                {
                    for (int i = 0; i < xxx; i++)
                    {
                        for (int j = 1; j < 10; j += c)
                        {
                            double yyyy = Math.Log10(j);
                            double z = (yyyy * what);

                            z += (i * what);
                            z += positionOfTheOrigion;

                            if (z > 0)
                            {
                                if (z >= bodeScreenWidth)
                                    break;

                                p = (((int)z) << 2) + k * 4 * bodeScreenWidth;
                                pixels[p] = (byte)blue;
                                pixels[p + 1] = (byte)green;
                                pixels[p + 2] = (byte)red;
                                pixels[p + 3] = (byte)gridColorIntensity;
                            }
                        }
                    }

                }

                gridColorIntensity = 200;

                // With the example above the shift is 400 - 159.2 = 240.8, the x of the first
                // decade line right of the left edge; when the start is itself a power of ten the
                // shift is 0.
                if (positionOfTheOrigion == 0)
                {
                    positionShiftOfTheFreqStackPanel = 0;

                }
                else
                {
                    positionShiftOfTheFreqStackPanel = what + positionOfTheOrigion;

                }
                // Decade lines run for i up to 1 + xxx so a partial decade at the right is still
                // covered; a line exactly at x 0 is skipped by the greater-than test.
                for (int k = 0; k < bodeScreenHeight; k++)
                {
                    for (int i = 0; i < 1 + xxx; i++)
                    {
                        double positionHoriGrid = i * what + positionOfTheOrigion;
                        if (positionHoriGrid > 0)
                        {
                            if (positionHoriGrid >= bodeScreenWidth)
                                break;

                            p = (((int)(positionHoriGrid)) << 2) + k * 4 * bodeScreenWidth;
                            pixels[p] = (byte)blue;
                            pixels[p + 1] = (byte)green;
                            pixels[p + 2] = (byte)red;
                            pixels[p + 3] = (byte)gridColorIntensity;
                        }
                    }

                }
            }

            gridColorIntensity = 255;

            // Traces are written into historyPixels, which in loop mode is the same array as
            // pixels, so they appear on top of the grid just drawn.
            if (loop == true)
            {
                addPlotHistoryToTheScreen();

            }

            // Removing and re-adding puts the image back in gridImg and moves the marker and
            // offset panels to the end of mainGrid's children, where WPF renders them above
            // earlier children.
            mainGrid.Children.Remove(mBode);
            mainGrid.Children.Remove(stackpanelGainOffset);
            mainGrid.Children.Remove(stackpanelPhaseOffset);

            gridImg.Children.Remove(imagePlotGrid);
            gridImg.Children.Add(imagePlotGrid);

            mainGrid.Children.Add(mBode);
            mainGrid.Children.Add(stackpanelGainOffset);
            mainGrid.Children.Add(stackpanelPhaseOffset);

            // Stride is 4 * width bytes, one Bgra32 pixel per column.
            x.WritePixels(viewport, pixels, 4 * bodeScreenWidth, 0);



            mainGrid.Children.Remove(stackPanelBottomResizedWindow);

            mainGrid.Children.Add(stackPanelBottomResizedWindow);
            imagePlotGrid.Source = x;

            getTheLabels();
        }

        /// <summary>
        /// Converts the saved gain, phase or impedance arrays into screen rows and draws them into
        /// historyPixels; nothing is drawn while savedGain is null.
        /// </summary>
        private void addPlotHistoryToTheScreen()
        {
            if (savedGain != null)
            {
                double[] toBePlot = new double[savedGain.Length];

                // bodeCh1Order picks the drawing order: false draws gain then phase, true draws
                // phase then gain, so the later trace is written over the earlier one where they
                // cross.
                if (!bodeCh1Order)
                {

                    if (!removeGainFromThePlot)
                    {
                        if (ImpedanceIsBeingMeasured == false)
                        {
                            for (int i = 0; i < savedGain.Length; i++)
                            {
                                // Row = -(height / range) * (value - top); with height 500, range
                                // 100 and top 10, a value of 10 maps to row 0 and -40 to row 250.
                                toBePlot[i] = -(bodeScreenHeight / gainRange) * (savedGain[i] - gainPlotTopScale);
                            }

                            makeThePixels(bodeGainC.R, bodeGainC.G, bodeGainC.B, toBePlot, 200);
                        }
                        else
                        {
                            // Capacitance and inductance add their top scale instead of
                            // subtracting it; if both flags are set, the inductance rows overwrite
                            // the capacitance rows before drawing.
                            if (capacitance)
                            {
                                for (int i = 0; i < savedImpedance.Length; i++)
                                {
                                    toBePlot[i] = -(bodeScreenHeight / capacitanceRange) * (savedImpedance[i] - (-capacitancePlotTopScale));
                                }
                            }
                            if (inductance)
                            {
                                for (int i = 0; i < savedImpedance.Length; i++)
                                {
                                    toBePlot[i] = -(bodeScreenHeight / inductanceRange) * (savedImpedance[i] - (-inductancePlotTopScale));
                                }
                            }

                            // Resistance is used only when neither capacitance nor inductance is
                            // selected.
                            if (capacitance == false && inductance == false)
                            {
                                for (int i = 0; i < savedImpedance.Length; i++)
                                {
                                    toBePlot[i] = -(bodeScreenHeight / resistanceRange) * (savedImpedance[i] - resistancePlotTopScale);
                                }
                            }

                            makeThePixels(bodeGainC.R, bodeGainC.G, bodeGainC.B, toBePlot, 200);
                        }
                    }

                    if (!removePhaseFromThePlot)
                    {
                        for (int i = 0; i < savedPhase.Length; i++)
                        {
                            toBePlot[i] = -(bodeScreenHeight / phaseRange) * (savedPhase[i] - phasePlotTopScale);
                        }
                        makeThePixels(bodePhaseC.R, bodePhaseC.G, bodePhaseC.B, toBePlot, 200);
                    }

                }
                else
                {
                    if (!removePhaseFromThePlot)
                    {
                        for (int i = 0; i < savedPhase.Length; i++)
                        {
                            toBePlot[i] = -(bodeScreenHeight / phaseRange) * (savedPhase[i] - phasePlotTopScale);
                        }
                        makeThePixels(bodePhaseC.R, bodePhaseC.G, bodePhaseC.B, toBePlot, 200);
                    }

                    if (!removeGainFromThePlot)
                    {
                        if (ImpedanceIsBeingMeasured == false)
                        {
                            for (int i = 0; i < savedGain.Length; i++)
                            {
                                toBePlot[i] = -(bodeScreenHeight / gainRange) * (savedGain[i] - gainPlotTopScale);
                            }

                            makeThePixels(bodeGainC.R, bodeGainC.G, bodeGainC.B, toBePlot, 200);
                        }
                        else
                        {
                            if (capacitance)
                            {
                                for (int i = 0; i < savedImpedance.Length; i++)
                                {
                                    toBePlot[i] = -(bodeScreenHeight / capacitanceRange) * (savedImpedance[i] - (-capacitancePlotTopScale));
                                }
                            }
                            if (inductance)
                            {
                                for (int i = 0; i < savedImpedance.Length; i++)
                                {
                                    toBePlot[i] = -(bodeScreenHeight / inductanceRange) * (savedImpedance[i] - (-inductancePlotTopScale));
                                }
                            }

                            if (capacitance == false && inductance == false)
                            {
                                for (int i = 0; i < savedImpedance.Length; i++)
                                {
                                    toBePlot[i] = -(bodeScreenHeight / resistanceRange) * (savedImpedance[i] - resistancePlotTopScale);
                                }
                            }

                            makeThePixels(bodeGainC.R, bodeGainC.G, bodeGainC.B, toBePlot, 200);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Maps each saved frequency to a column, interpolates one row per column, then draws the
        /// line into historyPixels with neighbor pixels given graded alpha so steps look smoother.
        /// w stays 0 and is added to every index.
        /// </summary>
        private void makeThePixels(int redColor, int greenColor, int blueColor, double[] toBePlot, int colorIntensity)
        {
            int[] xCordinate = new int[(int)imagePlotGrid.Width];
            int[] xCordinates = new int[toBePlot.Length];

            int w = 0;

            int ci = colorIntensity;

            int which = 0;

            int red = redColor;
            int green = greenColor;
            int blue = blueColor;

            int p;

            int turtle = 0;
            int haraTourist = 0;
            int previousDirection = 1;

            int leader = xCordinate[0] * 4 * (int)imagePlotGrid.Width + w;

            historyPixels[leader] = (byte)blue;
            historyPixels[leader + 1] = (byte)green;
            historyPixels[leader + 2] = (byte)red;
            historyPixels[leader + 3] = (byte)ci;

            int f = 1;

            int decide = (int)imagePlotGrid.Width - 1;
            if (!linearSweep)
            {
                // Log mode: column = width * log10(f / plotStart) / log10(stop / plotStart); with
                // width 800, start 1e6 and stop 1e7, f = 3.16e6 gives about 400. Columns past the
                // right edge are clamped to width - 1.
                double newStart = stopFrequency / plotStartFrequency;
                double log = Math.Log10(newStart);
                for (int i = 0; i < toBePlot.Length; i++)
                {
                    double subtractStart = savedFrequency[i] / plotStartFrequency;
                    double toTake = Math.Log10(subtractStart);
                    xCordinates[i] = (int)((imagePlotGrid.Width * toTake) / log);

                    if (xCordinates[i] > decide)
                        xCordinates[i] = decide;
                }
            }
            else
            {
                for (int i = 0; i < toBePlot.Length; i++)
                {
                    // Linear mode places f at width * (f - plotStart) / frequencySpan, with the
                    // same clamp.
                    xCordinates[i] = (int)((imagePlotGrid.Width * (savedFrequency[i] - plotStartFrequency)) / frequencySpan);

                    if (xCordinates[i] > decide)
                        xCordinates[i] = decide;
                }
            }



            // Between each pair of mapped points the rows are filled in linearly; points at 100
            // row 50 and 104 row 70 give slope 5 and rows 50, 55, 60, 65 for columns 100 to 103. A
            // zero distance is set to 1 so the slope never divides by zero.
            for (int i = 1; i < toBePlot.Length; i++)
            {
                int distance = xCordinates[i] - xCordinates[i - 1];
                if (distance == 0)
                    distance = 1;

                double slope = (toBePlot[i] - toBePlot[i - 1]) / distance;

                int runner = 0;
                for (int j = xCordinates[i - 1]; j < xCordinates[i]; j++)
                {
                    xCordinate[j] = (int)(toBePlot[i - 1] + runner * slope);
                    runner++;
                }
            }

            // The last column has no following point, so it takes the row of the second-to-last
            // sample.
            xCordinate[(int)imagePlotGrid.Width - 1] = (int)(toBePlot[toBePlot.Length - 2]);


            // For each column, haraTourist is the row change from the previous column; flat
            // columns only grow the run count f, and a change draws the pending flat run and then
            // the connecting segment.
            for (int i = 1; i < imagePlotGrid.Width; i++)
            {
                int direction = 1;

                leader = (i << 2) + xCordinate[i] * 4 * (int)imagePlotGrid.Width + w;
                haraTourist = xCordinate[i] - xCordinate[i - 1];

                if ((i == imagePlotGrid.Width - 1) && (haraTourist == 0))
                    haraTourist = 1;
                if (haraTourist < 0)
                    direction = -1;

                if (haraTourist == 0)
                {
                    f++;
                }
                else
                {
                    // The flat run of f columns is redrawn from column i - f; when the direction
                    // matches the previous segment, the rows above and below get complementary
                    // alpha that rises and falls along the run, otherwise one neighbor is painted
                    // at full intensity.
                    turtle = ((i - f) << 2) + xCordinate[i - f] * 4 * (int)imagePlotGrid.Width + w;
                    which = turtle;
                    ci = colorIntensity / f;
                    for (int br = 0; br < f; br++)
                    {
                        if ((turtle + 5 > historyPixels.Length) || (turtle < 0)) break;
                        historyPixels[turtle] = (byte)blue;
                        historyPixels[turtle + 1] = (byte)green;
                        historyPixels[turtle + 2] = (byte)red;
                        historyPixels[turtle + 3] = (byte)colorIntensity;

                        turtle = which + (br << 2);
                        p = turtle + (direction * 4 * (int)imagePlotGrid.Width);
                        if ((p + 5 > historyPixels.Length) || (p < 0))
                            break;

                        if (previousDirection == direction)
                        {
                            historyPixels[p] = (byte)blue;
                            historyPixels[p + 1] = (byte)green;
                            historyPixels[p + 2] = (byte)red;


                            byte intensityTester = (byte)(br * ci);

                            // Alpha is only ever raised, so a fainter edge never dims a pixel
                            // already drawn brighter.
                            if (historyPixels[p + 3] < intensityTester)
                                historyPixels[p + 3] = intensityTester;


                            p = turtle - (direction * 4 * (int)imagePlotGrid.Width);
                            if ((p + 5 > historyPixels.Length) || (p < 0))
                                break;

                            historyPixels[p] = (byte)blue;
                            historyPixels[p + 1] = (byte)green;
                            historyPixels[p + 2] = (byte)red;

                            intensityTester = (byte)(colorIntensity - intensityTester);

                            if (historyPixels[p + 3] < intensityTester)
                                historyPixels[p + 3] = intensityTester;
                        }

                        else
                        {

                            historyPixels[p] = (byte)blue;
                            historyPixels[p + 1] = (byte)green;
                            historyPixels[p + 2] = (byte)red;
                            historyPixels[p + 3] = (byte)colorIntensity;
                        }


                        turtle = which + (br << 2);
                    }

                    previousDirection = direction;
                    f = 1;

                    turtle = ((i - 1) << 2) + xCordinate[i - 1] * 4 * (int)imagePlotGrid.Width + w;

                    which = turtle;

                    // ci spreads the intensity over the row change; with intensity 200 and a
                    // change of 4, the right neighbor gets alpha 0, 50, 100, 150 and the left
                    // neighbor the complement.
                    ci = colorIntensity / (direction * haraTourist);
                    int intensityIndex = 0;

                    int stepToTake = 0;
                    // The segment walks rows from the previous column's pixel toward leader;
                    // stepToTake / haraTourist stays 0 until the last step, so the run stays in
                    // the previous column and moves one column right only at the end.
                    while ((turtle * direction) < (leader * direction))
                    {
                        p = turtle;
                        // Any index outside historyPixels ends the segment early instead of
                        // writing out of range.
                        if ((turtle + 10 > historyPixels.Length) || (turtle < 0))
                            break;

                        historyPixels[p] = (byte)blue;
                        historyPixels[p + 1] = (byte)green;
                        historyPixels[p + 2] = (byte)red;

                        historyPixels[p + 3] = (byte)colorIntensity;

                        byte intensityTester = (byte)(intensityIndex * ci);

                        p = turtle + 4;
                        historyPixels[p] = (byte)blue;
                        historyPixels[p + 1] = (byte)green;
                        historyPixels[p + 2] = (byte)red;

                        if (historyPixels[p + 3] < intensityTester)
                            historyPixels[p + 3] = intensityTester;

                        // The left neighbor is colored only after the first column so the index
                        // does not fall before column 0.
                        if (i > 1)
                        {
                            p = turtle - 4;

                            historyPixels[p] = (byte)blue;
                            historyPixels[p + 1] = (byte)green;
                            historyPixels[p + 2] = (byte)red;
                        }

                        intensityTester = (byte)(colorIntensity - intensityTester);

                        if (historyPixels[p + 3] < intensityTester)
                            historyPixels[p + 3] = intensityTester;

                        turtle = which + ((stepToTake / haraTourist) << 2) + (stepToTake * 4 * (int)imagePlotGrid.Width);

                        intensityIndex += 1;
                        stepToTake += direction;
                    }
                }
            }
        }
    }
}
