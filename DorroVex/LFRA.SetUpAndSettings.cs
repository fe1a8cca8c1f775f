/*
 * Builds the settings side of the LFRA window and keeps it consistent with the bodeAnalyzer state.
 * getSetUp copies the sweep, measurement and display flags into button colours, captions and text
 * boxes, then calls getGridLines, which paints the grid into a WriteableBitmap as horizontal lines
 * plus linear or logarithmic vertical lines. The toggle handlers flip one flag and call getSetUp
 * again, so each toggle also redraws the grid. Settings go to and come back from a 53-line text
 * file in which each line index is a fixed field. The click handlers do nothing while
 * Oscilloscope.scopeIsbeingcalibrated is set, though savePlot still calls hideMenus first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for LFRA.xaml
    /// </summary>
    public partial class LFRA : Window
    {
        /// <summary>
        /// Draws the screen grid into a fresh BGRA bitmap sized to bodeScreenWidth by
        /// bodeScreenHeight and makes it the source of gridImage. Horizontal lines are always
        /// linear, ten major divisions with nine fine lines each. Vertical lines follow the sweep
        /// mode: ten even divisions for a linear sweep, or one major line per decade with fine
        /// lines at log10(1..9) for a log sweep. Fine lines are drawn at alpha 100 and major lines
        /// at alpha 200, all in GColor. It ends by calling getTheLabels.
        /// </summary>
        private void getGridLines()
        {

            borderScreen.BorderBrush = Brushes.White;
            // The image and its border take the analyzer's screen size, so the bitmap below covers
            // exactly the plotted area.
            gridImage.Height = bodeAnalyzer.bodeScreenHeight;
            gridImage.Width = bodeAnalyzer.bodeScreenWidth;
            borderScreen.Height = bodeAnalyzer.bodeScreenHeight;
            borderScreen.Width = bodeAnalyzer.bodeScreenWidth;

            // 96 dpi matches WPF device-independent units, so one bitmap pixel maps to one layout
            // unit at default scaling.
            WriteableBitmap wb = new WriteableBitmap((int)gridImage.Width, (int)gridImage.Height, 96, 96, PixelFormats.Bgra32, null);

            // The rectangle covers the whole bitmap, so the single WritePixels call at the end
            // replaces every pixel, including the fully transparent ones left at zero.
            Int32Rect rect = new Int32Rect(0, 0, (int)gridImage.Width, (int)gridImage.Height);

            // Nearest-neighbour scaling keeps the one-pixel lines sharp if the image is stretched,
            // instead of being blurred by interpolation.
            System.Windows.Media.RenderOptions.SetBitmapScalingMode(gridImage, System.Windows.Media.BitmapScalingMode.NearestNeighbor);

            // The buffer starts all zero, which is fully transparent in Bgra32, so only the pixels
            // written below are visible over the border's background brush.
            byte[] pixels = new byte[(int)gridImage.Width * (int)gridImage.Height * (wb.Format.BitsPerPixel / 4)];

            // temp is used as the alpha byte of each written pixel: 100 for fine lines here, then
            // 200 for major lines.
            int temp = 100;

            int R = GColor.R;
            int G = GColor.G;
            int B = GColor.B;

            int pixelLocation;

            // Spacing in pixels between major horizontal lines, one tenth of the screen height;
            // for a height of 400 it is 40.
            Double width = bodeAnalyzer.bodeScreenHeight / 10;

            int inc = 1;

            // Fine horizontal lines sit at k tenths inside each of the ten major bands, with k
            // from 1 to 9, so they never land on a major row except by rounding.
            if (fineGridIsOn)
            {
                for (int i = 0; i < bodeAnalyzer.bodeScreenWidth; i++)
                {//each width pixel
                    for (int j = 0; j < 10; j++)
                    {//width division
                        for (int k = 1; k < 10; k += inc)
                        {// width division interior
                            // Each pixel takes 4 bytes and each row takes 4 * bodeScreenWidth
                            // bytes, so the offset is column * 4 + row * stride. With height 400
                            // (width 40), j = 2 and k = 3, the row is 3 * 40 / 10 + 2 * 40 = 92.
                            pixelLocation = ((i << 2) + (int)((k * width) / 10 + j * width) * 4 * bodeAnalyzer.bodeScreenWidth);
                            pixels[pixelLocation] = (byte)B;
                            pixels[pixelLocation + 1] = (byte)G;
                            pixels[pixelLocation + 2] = (byte)R;
                            pixels[pixelLocation + 3] = (byte)temp;
                        }
                    }
                }
            }

            // Major lines are drawn after the fine ones, so where both hit the same pixel the
            // stronger alpha of 200 wins.
            temp = 200;

            for (int i = 0; i < bodeAnalyzer.bodeScreenWidth; i++)
            {//width
                for (int j = 0; j < 10; j++)
                {//width division
                    // Major horizontal rows are at j * width for j from 0 to 9, which gives 0, 40,
                    // ..., 360 for a height of 400. The row at the full height is not drawn,
                    // because it would lie outside the buffer.
                    pixelLocation = ((i << 2) + (int)(j * width) * 4 * bodeAnalyzer.bodeScreenWidth);
                    pixels[pixelLocation] = (byte)B;
                    pixels[pixelLocation + 1] = (byte)G;
                    pixels[pixelLocation + 2] = (byte)R;
                    pixels[pixelLocation + 3] = (byte)temp;
                }
            }

            // now do the graph area
            if (bodeAnalyzer.linearSweep)
            {
                // In the linear branch, width is reused as the pixel spacing between major
                // vertical lines.
                temp = 100;

                width = bodeAnalyzer.bodeScreenWidth / 10;

                // Spacing of the fine vertical lines, one tenth of a major division; for a screen
                // width of 600 it is 6.
                Double horzWidth = width / 10;

                inc = 1;

                // Fine vertical lines are thinned on narrow screens. Below 800 pixels only odd k
                // (1, 3, 5, 7, 9) are drawn, and below 400 only k = 1, 5, 9 are drawn, so that the
                // lines do not merge.
                if (bodeAnalyzer.bodeScreenWidth < 800) inc = 2;
                if (bodeAnalyzer.bodeScreenWidth < 400) inc = 4;

                if (fineGridIsOn)
                {
                    for (int i = 0; i < bodeAnalyzer.bodeScreenHeight; i++)
                    {//height
                        for (int j = 0; j < 10; j++)
                        {//height division
                            for (int k = 1; k < 10; k += inc)
                            {// width division interior
                                // The column is k * horzWidth + j * width, converted to bytes by
                                // << 2, plus the row offset i * stride. With width 600, j = 3 and
                                // k = 5, the column is 30 + 180 = 210.
                                pixelLocation = ((int)(k * horzWidth + j * width) << 2) + i * 4 * bodeAnalyzer.bodeScreenWidth;
                                pixels[pixelLocation] = (byte)B;
                                pixels[pixelLocation + 1] = (byte)G;
                                pixels[pixelLocation + 2] = (byte)R;
                                pixels[pixelLocation + 3] = (byte)temp;
                            }
                        }
                    }
                }

                temp = 200;

                for (int i = 0; i < bodeAnalyzer.bodeScreenHeight; i++)
                {//height
                    for (int j = 0; j < 10; j++)
                    {//width division
                        // Major vertical columns use integer arithmetic, j * bodeScreenWidth / 10,
                        // so for width 750 and j = 3 the column is 2250 / 10 = 225.
                        pixelLocation = ((j * bodeAnalyzer.bodeScreenWidth / 10) << 2) + i * 4 * bodeAnalyzer.bodeScreenWidth;
                        pixels[pixelLocation] = (byte)B;
                        pixels[pixelLocation + 1] = (byte)G;
                        pixels[pixelLocation + 2] = (byte)R;
                        pixels[pixelLocation + 3] = (byte)temp;
                    }
                }

            }
            else
            {// log sweep

                // The ratio of stop to start frequency decides how many decades the horizontal
                // axis spans. For 10 Hz to 100 kHz the ratio is 10000, which gives 4 decades.
                Double orderOfMagnitude = bodeAnalyzer.stopFrequency / bodeAnalyzer.startingFrequency;
                Double decades = Math.Log10(orderOfMagnitude);
                // Pixels per decade. With 4 decades on an 800-pixel screen each decade is 200
                // pixels wide. A non-whole count such as log10(500) ≈ 2.7 leaves a partial last
                // decade.
                Double decadeWidthInPixels = bodeAnalyzer.bodeScreenWidth / decades;
                temp = 100;

                inc = 1;

                if (bodeAnalyzer.bodeScreenWidth < 800) inc = 2;
                if (bodeAnalyzer.bodeScreenWidth < 400) inc = 4;

                if (fineGridIsOn)
                {
                    for (int i = 0; i < bodeAnalyzer.bodeScreenHeight; i++)
                    {//height
                        // j runs while it is below the fractional decade count, so a partial last
                        // decade still gets its fine lines, clipped by the break below.
                        for (int j = 0; j < decades; j++)
                        {//height division
                            for (int k = 1; k < 10; k += inc)
                            {// width division interior
                                // A fine line for multiple k of a decade sits at log10(k) of the
                                // decade width. k = 2 gives 0.301, which is about 60 pixels into a
                                // 200-pixel decade, so 260 in decade 1. k = 1 gives 0, which falls
                                // on the decade's major line.
                                Double gridlineLocation = Math.Log10(k);
                                Double locInPixels = gridlineLocation * decadeWidthInPixels + (j * decadeWidthInPixels);
                                // Lines in a partial last decade can fall past the right edge.
                                // Because log10(k) rises with k, every later k in that decade
                                // would also be off screen, so the inner loop stops here.
                                if (locInPixels >= bodeAnalyzer.bodeScreenWidth)
                                {
                                    break;
                                }
                                pixelLocation = ((int)(locInPixels) << 2) + i * 4 * bodeAnalyzer.bodeScreenWidth;
                                pixels[pixelLocation] = (byte)B;
                                pixels[pixelLocation + 1] = (byte)G;
                                pixels[pixelLocation + 2] = (byte)R;
                                pixels[pixelLocation + 3] = (byte)temp;
                            }
                        }
                    }
                }

                // The major decade lines are drawn after the fine ones, so they overwrite the
                // faint k = 1 line at each decade start with alpha 200.
                temp = 200;

                for (int i = 0; i < bodeAnalyzer.bodeScreenHeight; i++)
                {//height
                    for (int j = 0; j < decades; j++)
                    {//width division
                        // One major vertical line per decade start, at j * decadeWidthInPixels.
                        // Since j < decades, each of these columns is inside the screen.
                        pixelLocation = ((int)(j * decadeWidthInPixels) << 2) + i * 4 * bodeAnalyzer.bodeScreenWidth;
                        pixels[pixelLocation] = (byte)B;
                        pixels[pixelLocation + 1] = (byte)G;
                        pixels[pixelLocation + 2] = (byte)R;
                        pixels[pixelLocation + 3] = (byte)temp;
                    }
                }

            }// end 
            // The stride must match the 4-bytes-per-pixel row layout used for every offset above.
            // Offset 0 means the buffer is read from its first byte.
            wb.WritePixels(rect, pixels, 4 * bodeAnalyzer.bodeScreenWidth, 0);

            gridImage.Source = wb;

            getTheLabels();
        }
        //setup screen based on all the setup information available
        public void getSetUp()
        {
            // Brings the screen in line with every flag and value. Call it after changing any of
            // them.
            probeOptions.Visibility = Visibility.Visible;

            // skipTextBoxes suppresses getTextBoxes for exactly one call and is cleared right
            // after. recallSetting sets it just before calling here, so values loaded from file
            // reach the refresh without getTextBoxes running first.
            if (!skipTextBoxes)
            {
                getTextBoxes();
            }
            skipTextBoxes = false;

            // Probe settings are shown as a multiplier caption; for example, 10 is shown as "10X".
            buttonCh1Probe.Content = Convert.ToString(ch1ProbeSetting) + "X";
            buttonCh2Probe.Content = Convert.ToString(ch2ProbeSetting) + "X";

            if (defineSignal)
            {
                buttonDefineSignal.Background = paint.getOnBrush();
            }
            else
            {
                buttonDefineSignal.Background = paint.getOffBrush();
            }

            if (bodeAnalyzer.ImpedanceIsBeingMeasured)
            {
                buttonDoGain.Background = paint.getOffBrush();
                buttonDoImpedance.Background = paint.getOnBrush();
                // The panel is removed before it is added. WPF rejects adding an element that is
                // already a child, and Remove does nothing when it is absent, so this pair shows
                // it exactly once however often getSetUp runs.
                stackPanelImpedanceAndGain.Children.Remove(stackPanelImpedance);
                stackPanelImpedanceAndGain.Children.Add(stackPanelImpedance);
            }
            else
            {
                buttonDoGain.Background = paint.getOnBrush();
                buttonDoImpedance.Background = paint.getOffBrush();
                // In gain mode the impedance panel is only removed, which again is harmless if it
                // is already gone.
                stackPanelImpedanceAndGain.Children.Remove(stackPanelImpedance);
            }

            if (ch1IsReference)
            {
                buttonCh1IsRef.Background = paint.getOnBrush();
            }
            else
            {
                buttonCh1IsRef.Background = paint.getOffBrush();
            }

            if (ch2IsReference)
            {
                buttonCh2IsRef.Background = paint.getOnBrush();
            }
            else
            {
                buttonCh2IsRef.Background = paint.getOffBrush();
            }



            if (bodeAnalyzer.measureSpan)
            {
                buttonFreq.Background = paint.getOnBrush();
            }
            else
            {
                buttonFreq.Background = paint.getOffBrush();
            }

             
            // The gain button's caption names what the vertical trace shows: G for gain, or R, C
            // or L in impedance mode.
            if (!bodeAnalyzer.ImpedanceIsBeingMeasured)
            {
                buttonGain.Content = "G";
            }
            else
            {
                // The three impedance checks are independent, so if more than one flag is set, the
                // last true one (L over C over R) decides the caption. If none is set, the caption
                // keeps its previous text.
                if (bodeAnalyzer.resistance)
                {
                    buttonGain.Content = "R";
                }
                if (bodeAnalyzer.capacitance)
                {
                    buttonGain.Content = "C";
                }
                if (bodeAnalyzer.inductance)
                {
                    buttonGain.Content = "L";
                }
            }

            if (bodeAnalyzer.ch1MeausreGain)
            {
                buttonGain.Background = paint.getOnBrush();
                // Zoom buttons get paint.getBrush() when their trace is measured and the off brush
                // otherwise, so they look disabled together with their trace.
                buttonGainZoomIn.Background = paint.getBrush();
                buttonGainZoomOut.Background = paint.getBrush();
            }
            else
            {
                buttonGain.Background = paint.getOffBrush();
                buttonGainZoomIn.Background = paint.getOffBrush();
                buttonGainZoomOut.Background = paint.getOffBrush();
            }

            if (bodeAnalyzer.ch2MeausrePhase)
            {
                buttonPhase.Background = paint.getOnBrush();
                buttonPhaseZoomIn.Background = paint.getBrush();
                buttonPhaseZoomOut.Background = paint.getBrush();
            }
            else
            {
                buttonPhase.Background = paint.getOffBrush();
                buttonPhaseZoomIn.Background = paint.getOffBrush();
                buttonPhaseZoomOut.Background = paint.getOffBrush();
            }

            if (bodeAnalyzer.linearSweep)
            {
                buttonLinearSweep.Background = paint.getOnBrush();
                buttonLogSweep.Background = paint.getOffBrush();
            }
            else
            {
                buttonLogSweep.Background = paint.getOnBrush();
                buttonLinearSweep.Background = paint.getOffBrush();
            }

            if (frequencyIncrementisInPercent) 
            {
                buttonSweepPercent.Background = paint.getOnBrush();
                buttonSweepSteps.Background = paint.getOffBrush();
            } 
            else 
            {
                buttonSweepPercent.Background = paint.getOffBrush();
                buttonSweepSteps.Background = paint.getOnBrush();
            }

            if (bodeAnalyzer.linearVerticalScale)
            {
                buttonLinearScale.Background = paint.getOnBrush();
                buttonVerticalLogScale.Background = paint.getOffBrush();
            }
            else
            {
                buttonVerticalLogScale.Background = paint.getOnBrush();
                buttonLinearScale.Background = paint.getOffBrush();
            }

            if (bodeCh1Order)
            {
                chOnTopResizedWindow.Header = "Gain On Front";
            }
            else
            {
                chOnTopResizedWindow.Header = "Phase On Front";
            }

            if (fineGridIsOn)
            {
                fineGrid.Header = "Remove Fine Grid";
            }
            else
            {
                fineGrid.Header = "Add Fine Grid";
            }

            if (removeGainFromThePlot)
            {
                removeGain.Header = "Add Gain";
            }
            else
            {
                removeGain.Header = "Remove Gain";
            }

            if (removePhaseFromThePlot)
            {
                removePhase.Header = "Add Phase";
            }
            else
            {
                removePhase.Header = "Remove Phase";
            }

            if (removeNoisePhaseFromThePlot)
            {
                removeNoisePhase.Header = "Add Noise Phase ";
            }
            else
            {
                removeNoisePhase.Header = "Remove Noise Phase ";
            }

            if (removeImpedanceFromThePlot)
            {
                removeImpedance.Header = "Add Impedance ";
            }
            else
            {
                removeImpedance.Header = "Remove Impedance";
            }

            // The unit caption is chosen from the multiplier. 1 or more gives Hz, below 1 gives
            // mHz, and below 0.001 gives uHz. A multiplier of exactly 0.001 stays mHz.
            buttonStartFrequencyUnit.Content = "Hz";
            if (startFrequencyMultiplier < 1)
            {
                buttonStartFrequencyUnit.Content = "mHz";
            }
            if (startFrequencyMultiplier < 0.001)
            {
                buttonStartFrequencyUnit.Content = "uHz";
            }

            buttonStopFrequencyUnit.Content = "Hz";
            if (stopFrequencyMultiplier < 1)
            {
                buttonStopFrequencyUnit.Content = "mHz";
            }
            if (stopFrequencyMultiplier < 0.001)
            {
                buttonStopFrequencyUnit.Content = "uHz";
            }

            // The text box shows the frequency in the chosen unit. A starting frequency of 0.05
            // with multiplier 0.001 is shown as 50, next to an mHz caption.
            TextBoxStartFreq.Text = Convert.ToString(bodeAnalyzer.startingFrequency / startFrequencyMultiplier);
            TextBoxStopFreq.Text = Convert.ToString(bodeAnalyzer.stopFrequency / stopFrequencyMultiplier);
            TextBoxSenseResistor.Text = Convert.ToString(senseResistor);

            labelSignalFrequency.Content = String.Format("{0:0.000}", ArbitraryGenerator.signalFrequency);

            // The span is recomputed on every refresh from the current start and stop frequencies.
            frequencySpan = bodeAnalyzer.stopFrequency - bodeAnalyzer.startingFrequency;

            TextBoxSweepResolution.Text = Convert.ToString(sweepResolution);
            // Amplitude and offset are held 1000 times larger than the number shown in their text
            // boxes.
            TextBoxSweepAmplitude.Text = Convert.ToString(peakToPeakAmplitude / 1000);
            TextBoxSweepOffset.Text = Convert.ToString(offset / 1000);

            getGridLines();//must be last!!! setup needs to be finished

            // The multipliers are recorded only after the refresh, so they reflect what this pass
            // put on screen.
            previousStartFrequencyMultiplier = startFrequencyMultiplier;
            previousStopFrequencyMultiplier = stopFrequencyMultiplier;

        }//end getSetup

        // print the graph, whole window
        private void print_Click(object sender, RoutedEventArgs e)
        {
            // Prints a snapshot of the whole window, not just the plot. Nothing happens while the
            // scope is being calibrated.
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    System.Windows.Controls.PrintDialog pntDlg = new PrintDialog();

                    if (pntDlg.ShowDialog() == true)
                    {
                        // The printable area comes from the selected printer and ticket. The image
                        // is fitted to its full width and to 56/99 of its height; for an imageable
                        // height of 990 that is 560.
                        PrintCapabilities pc = pntDlg.PrintQueue.GetPrintCapabilities(pntDlg.PrintTicket);
                        System.Windows.Size printSize = new System.Windows.Size(pc.PageImageableArea.ExtentWidth, pc.PageImageableArea.ExtentHeight * (56.0 / 99.0));
                        // The window is rendered at its current actual size and 96 dpi, so the
                        // snapshot matches what is on screen.
                        RenderTargetBitmap bmp = new RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                        bmp.Render(this as Visual);
                        DrawingVisual drawingVisual = new DrawingVisual();
                        DrawingContext drawingContext = drawingVisual.RenderOpen();
                        // Drawing the bitmap into a DrawingVisual with the target rectangle scales
                        // it to the page size computed above.
                        drawingContext.DrawImage(bmp, new Rect(printSize));
                        drawingContext.Close();
                        pntDlg.PrintVisual(drawingVisual, "PriveLiaSpectrumPlot ");
                    }
                }
                catch (Exception ex)
                {
                    // Printer or dialog errors are shown in a message box titled with the window
                    // title, rather than propagating.
                    MessageBox.Show(ex.Message, this.Title);
                }
            }
        }//end printfile


        //save the graph as an image, whole window
        private void savePlot_Click(object sender, RoutedEventArgs e)
        {
            // hideMenus runs before the calibration check, so menus are hidden even when the save
            // is refused.
            hideMenus();
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

                    // The dialog opens in a fixed subfolder of the user's Documents folder.
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"\\PriveLia\\";
                    dlg.FileName = "FrequencyAndPhasePlot";
                    dlg.DefaultExt = ".bmp";
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";

                    // Show save file dialog box
                    Nullable<bool> result = dlg.ShowDialog();

                    // Process save file dialog box results
                    if (result == true)
                    {
                        int height = (int)this.ActualHeight;
                        int width = (int)this.ActualWidth;


                        // The whole window is captured at its current size. Pbgra32 is the pixel
                        // format RenderTargetBitmap accepts.
                        RenderTargetBitmap bmp = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                        bmp.Render(this as Visual);
                        string fn = dlg.FileName;
                        // The encoder is chosen from the lower-cased extension the user typed or
                        // selected, so ".PNG" works too.
                        string extension = System.IO.Path.GetExtension(dlg.FileName).ToLower();
                        BitmapEncoder encoder;
                        if (extension == ".bmp")
                        {
                            encoder = new System.Windows.Media.Imaging.BmpBitmapEncoder();
                        }
                        else if (extension == ".gif")
                        {
                            encoder = new System.Windows.Media.Imaging.GifBitmapEncoder();
                        }
                        else if (extension == ".png")
                        {
                            encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                        }
                        else if (extension == ".jpg")
                        {
                            encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                        }
                        else
                        {
                            // Any extension other than the four listed returns without writing a
                            // file or showing a message.
                            return;
                        }
                        // Each encoder takes the snapshot as its single frame.
                        encoder.Frames.Add(BitmapFrame.Create(bmp));

                        // Save the image to the chosen file.
                        using (System.IO.Stream stm = System.IO.File.Create(fn))
                        {
                            // File.Create replaces an existing file of the same name.
                            encoder.Save(stm);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.Title);
                }
            }
        }


        //open a saved graph image
        private void openPlot_Click(object sender, RoutedEventArgs e)
        {
            // Does not load the image into this window; it hands the chosen file to the shell's
            // associated program.
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.FileName = "FrequencyAndPhasePlot";
                    dlg.DefaultExt = ".bmp";
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";

                    // Show open file dialog box
                    Nullable<bool> result = dlg.ShowDialog();

                    // Process open file dialog box results
                    if (result == true)
                    {
                        string fileName = dlg.FileName;
                        // UseShellExecute lets the operating system pick the viewer by file type.
                        // Without it, Process.Start would try to run the image as an executable.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fileName) { UseShellExecute = true });
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.Title);
                }
            }

        }



        //reset the default settings for the screen
        private void resetButton_Click(object sender, RoutedEventArgs e)
        {
            // The reset runs only when no calibration is in progress.
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                reset();
            }
        }


        /// <summary>
        /// Restores the default trace, background and grid colours, then applies them through
        /// getColors. The grid bitmap is only recoloured the next time getGridLines runs.
        /// </summary>
        private void resetColors()
        {
            bodeAnalyzer.bodeGainC = Colors.Yellow;
            bodeAnalyzer.bodePhaseC = Colors.SkyBlue;
            // A new brush is created and assigned to both the field and the border, so saveSetting
            // later writes this brush's colour.
            screenBrush= new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            borderScreen.Background = screenBrush;
            GColor = Colors.Silver;

            getColors();
        }


        //save settings to a .txt file
        private void saveSetting_Click(object sender, RoutedEventArgs e)
        {
            // Writes the settings as one value per line at fixed indexes. recallSetting reads by
            // the same indexes, so both lists must change together.
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"\\PriveLia\\";
                    dlg.Filter = "(*.txt)|*.txt";
                    dlg.FileName = "FrequencyAndPhaseSettings.txt";
                    dlg.DefaultExt = ".txt";
                    // Show save file dialog box
                    Nullable<bool> result = dlg.ShowDialog();

                    // Process save file dialog box results
                    if (result == true)
                    {
                        //save settings to file
                        string[] lines = new string[53];
                        string fileName = dlg.FileName;
                      
                        // Booleans are written as "True" or "False", which Convert.ToBoolean
                        // parses back.
                        lines[0] = Convert.ToString(fineGridIsOn);
                        lines[1] = Convert.ToString(internalIsRefrence);
                        lines[2] = Convert.ToString(ch2IsReference);
                        lines[3] = Convert.ToString(ch1IsReference);

                        lines[4] = Convert.ToString(bodeAnalyzer.linearSweep);
                        lines[5] = Convert.ToString(bodeAnalyzer.ch1MeausreGain);
                        lines[6] = Convert.ToString(bodeAnalyzer.measureSpan);
                        lines[7] = Convert.ToString(DCCoupled);
                        lines[8] = Convert.ToString(bodeAnalyzer.ch2MeausrePhase);
                        lines[9] = Convert.ToString(bodeCh1Order);
                        
                        //added for compatibility with impedance data archive version
                        lines[12] = Convert.ToString(10);

                        // Slots 10 and 11 are never assigned here. Unassigned slots stay null, and
                        // File.WriteAllLines writes them as empty lines, so later indexes keep
                        // their positions.
                        lines[13] = Convert.ToString(senseResistor);

                        lines[14] = Convert.ToString(10);

                        lines[15] = Convert.ToString(startFrequencyMultiplier);
                        lines[16] = Convert.ToString(stopFrequencyMultiplier);

                        lines[17] = Convert.ToString(bodeAnalyzer.startingFrequency);
                        lines[18] = Convert.ToString(bodeAnalyzer.stopFrequency);

                        lines[19] = Convert.ToString(sweepResolution);
                        lines[20] = Convert.ToString(peakToPeakAmplitude);
                        lines[21] = Convert.ToString(offset);

                        // Colours are written in their #AARRGGBB text form, which the recall side
                        // turns back into colours.
                        lines[22] = Convert.ToString(bodeAnalyzer.bodeGainC);
                        lines[23] = Convert.ToString(bodeAnalyzer.bodePhaseC);

                        // A SolidColorBrush writes its colour text, which BrushConverter can parse
                        // back into a brush on recall. Slot 25 is left empty.
                        lines[24] = Convert.ToString(screenBrush);
                        lines[26] = Convert.ToString(GColor);

                        lines[27] = Convert.ToString(bodeAnalyzer.ImpedanceIsBeingMeasured);
                        lines[28] = Convert.ToString(bodeAnalyzer.resistance);
                        lines[29] = Convert.ToString(bodeAnalyzer.capacitance);
                        lines[30] = Convert.ToString(bodeAnalyzer.inductance);

                        lines[31] = Convert.ToString(bodeAnalyzer.gainPlotTopScale);
                        lines[32] = Convert.ToString(gainPlotBottom);

                        lines[33] = Convert.ToString(bodeAnalyzer.phasePlotTopScale);
                        lines[34] = Convert.ToString(phasePlotBottomScale);

                        lines[35] = Convert.ToString(bodeAnalyzer.resistancePlotTopScale);
                        lines[36] = Convert.ToString(resistancePlotBottomScale);

                        lines[37] = Convert.ToString(bodeAnalyzer.capacitancePlotTopScale);
                        lines[38] = Convert.ToString(capacitancePlotBottomScale);

                        lines[39] = Convert.ToString(bodeAnalyzer.inductancePlotTopScale);
                        lines[40] = Convert.ToString(inductancePlotBottomScale);

                        lines[41] = Convert.ToString(bodeAnalyzer.gainRange);
                        lines[42] = Convert.ToString(bodeAnalyzer.phaseRange);
                        lines[43] = Convert.ToString(bodeAnalyzer.resistanceRange);
                        lines[44] = Convert.ToString(bodeAnalyzer.capacitanceRange);
                        lines[45] = Convert.ToString(bodeAnalyzer.inductanceRange);

                        lines[46] = Convert.ToString(inputImpedanceIs50);
                        lines[47] = Convert.ToString(ch1ProbeSetting);
                        lines[48] = Convert.ToString(ch2ProbeSetting);
                        // Slots 49 and 52 are always written as False and are not read back by
                        // recallSetting.
                        lines[49] = Convert.ToString(false);
                        lines[50] = Convert.ToString(bodeAnalyzer.linearVerticalScale);
                        lines[51] = Convert.ToString(frequencyIncrementisInPercent);
                        lines[52] = Convert.ToString(false);

                        // WriteAllLines creates the file or overwrites it.
                        File.WriteAllLines(fileName, lines);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.Title);
                }
            }
        }


        //open a settings .txt file
        private void recallSetting_Click(object sender, RoutedEventArgs e)
        {
            // Recall also waits until graphIscomplete is true, so settings are not replaced in the
            // middle of a graph.
            if (!Oscilloscope.scopeIsbeingcalibrated && graphIscomplete)
            {
                try
                {
                    Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.Filter = "(*.txt)|*.txt";
                    dlg.DefaultExt = ".txt";

                    // Show open file dialog box
                    Nullable<bool> result = dlg.ShowDialog();

                    // Process open file dialog box results
                    if (result == true)
                    {
                        //get data from file
                        string fileName = dlg.FileName;

                        string[] lines = new string[53];
                        int sentinal = 0;
                        foreach (string line in System.IO.File.ReadAllLines(fileName))
                        {
                            lines[sentinal] = line;
                            sentinal++;
                        }

                        // Values are assigned in file order. If a line fails to parse, the fields
                        // assigned before it keep their new values, and the refresh calls below
                        // are skipped.
                        fineGridIsOn = Convert.ToBoolean(lines[0]);
   
                        internalIsRefrence = Convert.ToBoolean(lines[1]);
                        ch2IsReference = Convert.ToBoolean(lines[2]);
                        ch1IsReference = Convert.ToBoolean(lines[3]);

                        bodeAnalyzer.linearSweep = Convert.ToBoolean(lines[4]);
                        bodeAnalyzer.ch1MeausreGain = Convert.ToBoolean(lines[5]);
                        bodeAnalyzer.measureSpan = Convert.ToBoolean(lines[6]);
                        DCCoupled = Convert.ToBoolean(lines[7]);
                        bodeAnalyzer.ch2MeausrePhase = Convert.ToBoolean(lines[8]);
                        bodeCh1Order = Convert.ToBoolean(lines[9]);

                        //proper offset for compatibility with impedance measurement archive version
                        senseResistor = Convert.ToDouble(lines[13]);

                        // The multipliers are restored before the frequencies, and getSetUp later
                        // divides the frequencies by them for display.
                        startFrequencyMultiplier = Convert.ToDouble(lines[15]);
                        stopFrequencyMultiplier = Convert.ToDouble(lines[16]);

                        bodeAnalyzer.startingFrequency = Convert.ToDouble(lines[17]);
                        bodeAnalyzer.stopFrequency = Convert.ToDouble(lines[18]);

                        sweepResolution = Convert.ToDouble(lines[19]);
                        peakToPeakAmplitude = Convert.ToDouble(lines[20]);
                        offset = Convert.ToDouble(lines[21]);

                        bodeAnalyzer.bodeGainC = ColorConverter.getColor(lines[22]);
                        bodeAnalyzer.bodePhaseC = ColorConverter.getColor(lines[23]);

                        // The background brush is rebuilt from its saved text, cast to
                        // SolidColorBrush, and applied to the border straight away.
                        screenBrush = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFromString(lines[24]);
                        borderScreen.Background = screenBrush;
                        GColor = ColorConverter.getColor(lines[26]);

                        bodeAnalyzer.ImpedanceIsBeingMeasured = Convert.ToBoolean(lines[27]);
                        bodeAnalyzer.resistance = Convert.ToBoolean(lines[28]);
                        bodeAnalyzer.capacitance = Convert.ToBoolean(lines[29]);
                        bodeAnalyzer.inductance = Convert.ToBoolean(lines[30]);

                        bodeAnalyzer.gainPlotTopScale = Convert.ToDouble(lines[31]);
                        gainPlotBottom = Convert.ToDouble(lines[32]);
              
                        bodeAnalyzer.phasePlotTopScale = Convert.ToDouble(lines[33]);
                        phasePlotBottomScale = Convert.ToDouble(lines[34]);
               
                        bodeAnalyzer.resistancePlotTopScale = Convert.ToDouble(lines[35]);
                        resistancePlotBottomScale = Convert.ToDouble(lines[36]);
                 
                        bodeAnalyzer.capacitancePlotTopScale = Convert.ToDouble(lines[37]);
                        capacitancePlotBottomScale = Convert.ToDouble(lines[38]);
                      
                        bodeAnalyzer.inductancePlotTopScale = Convert.ToDouble(lines[39]);
                        inductancePlotBottomScale = Convert.ToDouble(lines[40]);
                       
                        bodeAnalyzer.gainRange = Convert.ToDouble(lines[41]);
                        bodeAnalyzer.phaseRange = Convert.ToDouble(lines[42]);
                        bodeAnalyzer.resistanceRange = Convert.ToDouble(lines[43]);
                        bodeAnalyzer.capacitanceRange = Convert.ToDouble(lines[44]);
                        bodeAnalyzer.inductanceRange = Convert.ToDouble(lines[45]);

                        inputImpedanceIs50 = Convert.ToBoolean(lines[46]);
                        ch1ProbeSetting = Convert.ToDouble(lines[47]);
                        ch2ProbeSetting = Convert.ToDouble(lines[48]);
                        // Slots 10 to 12, 14, 25, 49 and 52 are not read; only the indexes that
                        // saveSetting fills with live values are used.
                        bodeAnalyzer.linearVerticalScale = Convert.ToBoolean(lines[50]);
                        frequencyIncrementisInPercent = Convert.ToBoolean(lines[51]);

                        // Set last so that getSetUp shows the recalled values instead of running
                        // getTextBoxes first.
                        skipTextBoxes = true;

                        // getSetUp already draws the grid. The second getGridLines call and
                        // getColors run after it, and clearScreen runs last.
                        getSetUp();
                        getGridLines();
                        getColors();

                        clearScreen();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.Title);
                }
            }
        }//end recall settings



        //select span measurement, true for span, false for stop
        private void buttonMeasureFreq_Click(object sender, RoutedEventArgs e)
        {
            // Switches the frequency measurement between span and stop, then refreshes the screen
            // so the button colour matches.
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                bodeAnalyzer.measureSpan = !bodeAnalyzer.measureSpan;
                getSetUp();
            }
        }


        //toggle the gain measurement on or off
        private void ch1DeltaV_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                // Flipping the gain flag and calling getSetUp also turns the gain zoom buttons on
                // or off through their brushes.
                bodeAnalyzer.ch1MeausreGain = !bodeAnalyzer.ch1MeausreGain;
                getSetUp();
            }

        }

        //toggle the phase measurement on or off
        private void ch2DeltaV_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                // Flipping the phase flag and calling getSetUp also updates the phase zoom button
                // brushes.
                bodeAnalyzer.ch2MeausrePhase = !bodeAnalyzer.ch2MeausrePhase;
                getSetUp();
            }
        }

        /// <summary>
        /// Delegates to calibrate.calibrateScope.
        /// </summary>
        private void doCalibration()
        {
            calibrate.calibrateScope();
        }



    }//end

}//end namespace
