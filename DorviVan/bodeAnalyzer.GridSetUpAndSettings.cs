/*
 * Builds and refreshes the Bode analyzer's display and settings. It draws the background grid into
 * a bitmap, linear or logarithmic, with an optional fine grid. It syncs every button, menu header
 * and text box with the current flag and number fields. It also prints or saves the window as an
 * image, opens a saved image, and saves or recalls the settings as a text file. getSetUp is the
 * hub: the toggle handlers and the recall path change fields and then call it, and it finishes by
 * redrawing the grid through getGridLines. Each user action is ignored while
 * Oscilloscope.scopeIsbeingcalibrated is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;
using System.Printing;
using System.Diagnostics;
using System.Reflection;  //version

namespace DorviVan
{
    /// <summary>
    /// Interaction logic for bodeAnalyzer.xaml
    /// </summary>
    /// 

    public partial class bodeAnalyzer : Window
    {

        /// <summary>
        /// Paints the grid pixel by pixel into a Bgra32 bitmap that covers the whole screen area,
        /// then shows it in gridImage and redraws the labels. Each pixel starts as all zero bytes,
        /// which means transparent, so only grid pixels cover the border background. Horizontal
        /// lines are always drawn in ten equal bands. Vertical lines follow linearSweep: ten equal
        /// columns when it is set, or one column per decade of the start-to-stop frequency span
        /// otherwise.
        /// </summary>
        private void getGridLines()  //the color hides removal of labels
        {
            // Alpha for the fine grid; the major lines later use 200, so the fine lines show
            // fainter in the same colour.
            byte h = 100;
            byte v;
            int i;
            int wh;
            int wv;
            int xs;
            int ys;



            // The bitmap, image and border are all sized from bodeScreenWidth and
            // bodeScreenHeight, so the pixel indexing below stays inside the buffer.
            borderScreen.BorderBrush = Brushes.White;
            gridImage.Height = bodeScreenHeight;
            gridImage.Width = bodeScreenWidth;
            borderScreen.Height = bodeScreenHeight;
            borderScreen.Width = bodeScreenWidth;
            WriteableBitmap mybitmap = new WriteableBitmap((int)gridImage.Width, (int)gridImage.Height, 96, 96, PixelFormats.Bgra32, null);
            Int32Rect rectangle = new Int32Rect(0, 0, (int)gridImage.Width, (int)gridImage.Height);
            // Nearest-neighbour scaling keeps the one-pixel lines sharp instead of blurred if the
            // image is stretched.
            RenderOptions.SetBitmapScalingMode(gridImage, BitmapScalingMode.NearestNeighbor);


            byte[] pixels = new byte[(int)gridImage.Width * (int)gridImage.Height * mybitmap.Format.BitsPerPixel / 4];


            // The grid colour is split into its channel bytes once. Each pixel write below stores
            // them in Bgra32 order: blue, green, red, alpha.
            v = GColor.R;
            byte a = GColor.G;
            byte b = GColor.B;
            int spot;   
            // Height of one of the ten horizontal bands. The label positions use the same spacing.
            double y = bodeScreenHeight / 10;   //labels
            int ds = 1;
            // Fine horizontal lines: nine lines inside each of the ten bands, one per tenth of a
            // band. For example, a height of 500 gives a band of 50, so band 2 gets rows 105, 110
            // … 145. The ds thinning below applies only to the vertical lines, so this loop always
            // draws all nine.
            if (fineGridIsOn)
            {

                for (xs = 0; xs < bodeScreenWidth; xs++)
                    for (ys = 0; ys < 10; ys++)
                        for (wv = 1; wv < 10; wv += ds)
                        {

                            // Byte offset of pixel (column xs, row r) is 4·xs + r·4·width, because
                            // each pixel is 4 bytes and each row is 4·width bytes.
                            spot = (xs << 2) + (int)((wv * y / 10f) + (ys * y)) * 4 * bodeScreenWidth;

                            pixels[spot] = b;        // B
                            pixels[spot + 1] = a;    // G
                            pixels[spot + 2] = v;    // R
                            pixels[spot + 3] = h;    // A

                        }
            }
            // Major horizontal lines at the top of each band, rows 0, y, 2y … 9y. They are drawn
            // after the fine lines, so any shared row ends up with the stronger alpha.
            h = 200;
            for (xs = 0; xs < bodeScreenWidth; xs++)
                for (ys = 0; ys < 10; ys++)
                {

                    spot = (xs << 2) + (int)((ys * y)) * 4 * bodeScreenWidth;

                    pixels[spot] = b;        // B
                    pixels[spot + 1] = a;    // G
                    pixels[spot + 2] = v;    // R
                    pixels[spot + 3] = h;    // A

                }

            // Linear sweep: ten equal frequency columns. For example, a width of 1000 gives
            // columns of 100 and fine spacing of 10.
            if (linearSweep)
            {
                h = 100;
                // bodeScreenWidth is an integer (it feeds the integer stride), so this is integer
                // division. For example, 750 gives 75.
                y = bodeScreenWidth / 10;
                double yy = y / 10f;  //labels
                ds = 1;
                // On narrow screens the fine vertical lines are thinned. Below 800 pixels, ds = 2
                // draws only tenths 1, 3, 5, 7, 9. Below 400 pixels, ds = 4 draws 1, 5, 9.
                if (bodeScreenWidth < 800)
                    ds = 2;
                if (bodeScreenWidth < 400)
                    ds = 4;
                if (fineGridIsOn)
                {
                    for (wh = 0; wh < bodeScreenHeight; wh++)
                        for (xs = 0; xs < 10; xs++)
                            for (wv = 1; wv < 10; wv += ds)
                            {

                                // Column (int)(wv·yy + xs·y) is shifted left by 2 to turn it into
                                // a byte offset within the row. Adding wh rows of stride selects
                                // the row.
                                spot = ((int)((wv * yy) + (xs * y)) << 2) + wh * 4 * bodeScreenWidth;

                                pixels[spot] = b;        // B
                                pixels[spot + 1] = a;    // G
                                pixels[spot + 2] = v;    // R
                                pixels[spot + 3] = h;    // A

                            }
                }
                h = 200;
                for (wh = 0; wh < bodeScreenHeight; wh++)
                    for (ys = 0; ys < 10; ys++)
                    {

                        // Major vertical lines at columns 0, width/10 … 9·width/10. The right
                        // edge, column = width, would fall outside the row, so no line is drawn
                        // there.
                        spot = ((ys * bodeScreenWidth / 10) << 2) + wh * 4 * bodeScreenWidth;

                        pixels[spot] = b;        // B
                        pixels[spot + 1] = a;    // G
                        pixels[spot + 2] = v;    // R
                        pixels[spot + 3] = h;    // A

                    }
            }
            else
            {

                // Log sweep: the plot spans log10(stop/start) decades across the width. For
                // example, start 10 Hz and stop 100 kHz give ratio 10000, so 4 decades. With a
                // width of 800, that is 200 pixels per decade.
                double ratio = stopFrequency / startFrequency;
                double decades = Math.Log10(ratio);
                // Pixels per decade. If decades is 0 (start equals stop) this becomes infinity,
                // and if it is negative (stop below start) the lines land at negative positions.
                double vinc = (double)bodeScreenWidth / decades; //spot increment for 10 horizontal decades


                h = 100;
                ds = 1;
                if (bodeScreenWidth < 800)
                    ds = 2;
                if (bodeScreenWidth < 400)
                    ds = 4;
                if (fineGridIsOn)
                {
                    // Fine log lines sit at log10(2) … log10(9) of each decade. With 200 pixels
                    // per decade, wv = 2 lands at 60.2, so column 60 plus 200·i. The loop over i
                    // runs while i < decades, so a fractional span such as 3.5 also draws a
                    // partial last decade.
                    for (wh = 0; wh < bodeScreenHeight; wh++)   //vertical lines
                        for (i = 0; i < decades; i++)
                            for (wv = 1; wv < 10; wv += ds)
                            {
                                double ye = Math.Log10(wv);  //<= points at y location  for decade multiplier
                                double yep = ye * vinc + i * vinc;  //total y pixel location including decade multiplier and decade ydecadewidth
                                // In a partial last decade, positions beyond the right edge would
                                // index past the row. Breaking here stops the remaining
                                // multipliers of that decade only; the outer loops keep going.
                                if ((int)(yep) >= bodeScreenWidth)
                                    break;
                                spot = ((int)yep << 2) + wh * 4 * bodeScreenWidth;
                                pixels[spot] = b;        // B
                                pixels[spot + 1] = a;    // G
                                pixels[spot + 2] = v;    // R
                                pixels[spot + 3] = h;    // A

                            }
                }
                h = 200;
                 // Major lines at each decade start, i·vinc. Multiplier 1 of the fine pass lands
                 // on the same column (log10 1 = 0), and these later writes set it to the stronger
                 // alpha.
                 for (wh = 0; wh < bodeScreenHeight; wh++)   //vertical  lines
                        for (i = 0; i < decades; i++)
                        {

                                
                                spot = ((int)(i * vinc) << 2) + wh * 4 * bodeScreenWidth;
                                pixels[spot] = b;        // B
                                pixels[spot + 1] = a;    // G
                                pixels[spot + 2] = v;    // R
                                pixels[spot + 3] = h;    // A

                            }

                
               


            }
            h = 255; //alpha
            // Copies the whole buffer into the bitmap with a stride of 4·width bytes per row,
            // matching the offsets computed above.
            mybitmap.WritePixels(rectangle, pixels, 4 * bodeScreenWidth, 0);
            gridImage.Source = mybitmap;
            // Labels are refreshed after the grid so they match the current sweep type and span.
            getTheLabels();
        }

        /// <summary>
        /// Pushes the current setting fields into every on-screen control, sets the channel
        /// coupling indexes, updates the hardware DC gain registers when the coupling has changed,
        /// and then redraws the grid. Callers change a field first and then call this to make the
        /// screen match.
        /// </summary>
        public void getSetUp()
        {
            
            probeOptions.Visibility = Visibility.Visible;
            // skipTextBoxes is a one-shot flag. The recall path sets it so getTextBoxes is not
            // called on this pass, and it is cleared again straight away, so the next call behaves
            // normally.
            if (!skipTextBoxes)
                getTextBoxes();
            skipTextBoxes = false;
            // Probe buttons show the attenuation factor with an X suffix, for example 10 shows as
            // "10X".
            buttonCh1Probe.Content = Convert.ToString(ch1ProbeSetting) + "X";
            buttonCh2Probe.Content = Convert.ToString(ch2ProbeSetting) + "X";


            if (defineAmplitude)

                buttonDefineAmplitude.Background = paint.getOnBrush();
            else
                buttonDefineAmplitude.Background = paint.getOffBrush();

            if (notifyFaults)
                butttomNotifyErrors.Background = paint.getOnBrush();
            else
                butttomNotifyErrors.Background = paint.getOffBrush();



            // Coupling sets both channels together: index 0 for DC and 2 for AC. The two coupling
            // buttons always show opposite states.
            if (DCCoupled)
            {
                buttonDC.Background = paint.getOnBrush();
                buttonAC.Background = paint.getOffBrush();
                Oscilloscope.acDcIndexCh1 = 0;
                Oscilloscope.acDcIndexCh2 = 0;
            }
            else
            {
                buttonAC.Background = paint.getOnBrush();
                buttonDC.Background = paint.getOffBrush();
                Oscilloscope.acDcIndexCh1 = 2;
                Oscilloscope.acDcIndexCh2 = 2;
            }

            // The gain registers are rewritten only when DCCoupled differs from previousDCCoupled,
            // so refreshing the screen alone does not touch the device. Registers 4 and 5 get the
            // inverse of DCCoupled, then setDCGains applies them.
            if (previousDCCoupled != DCCoupled)
            {
                USBDevice.getDCGainregister(4, !DCCoupled);
                USBDevice.getDCGainregister(5, !DCCoupled);
                USBDevice.setDCGains();
            }


            if (ImpedanceIsBeingMeasured)
            {
                buttonDoGain.Background = paint.getOffBrush();
                buttonDoImpedance.Background = paint.getOnBrush();
                // The impedance panel is removed before it is added back. A WPF element can have
                // only one parent, so adding it while it is still a child would throw. Doing it
                // this way also puts it at the end of the stack. In gain mode it is only removed,
                // and removing a panel that is not there has no effect.
                stackPanelImpedanceAndGain.Children.Remove(this.stackPanelImpedance);
                stackPanelImpedanceAndGain.Children.Add(this.stackPanelImpedance);
            }
            else
            {
                buttonDoGain.Background = paint.getOnBrush();
                buttonDoImpedance.Background = paint.getOffBrush();
                stackPanelImpedanceAndGain.Children.Remove(this.stackPanelImpedance);
            }

            if (ch1IsReference)
                buttonCh1IsRef.Background = paint.getOnBrush();
            else
                buttonCh1IsRef.Background = paint.getOffBrush();

            if (ch2IsReference)
                buttonCh2IsRef.Background = paint.getOnBrush();
            else
                buttonCh2IsRef.Background = paint.getOffBrush();


            if (measureSpan)
                buttonFreq.Background = paint.getOnBrush();
            else
                buttonFreq.Background = paint.getOffBrush();


            // In impedance mode the checks run in order R, C, L, so if more than one flag is set
            // the last one that is true decides the letter shown. If none is set, the button keeps
            // its previous content.
            if (!ImpedanceIsBeingMeasured)
                buttonGain.Content = "G";
            else
            {
                if (resistance)
                {
                    buttonGain.Content = "R";
                }
                if (capacitance)
                {
                    buttonGain.Content = "C";
                }
                if (inductance)
                {
                    buttonGain.Content = "L";
                }

            }


            // The zoom buttons follow their measurement button: normal brush when gain is
            // measured, off brush otherwise. The phase block below uses the same pattern.
            if (ch1MeausreGain)
            {
                buttonGain.Background = paint.getOnBrush();
                buttonGainZoomIn.Background = paint.getBrush();
                buttonGainZoomOut.Background = paint.getBrush();
            }
            else
            {
                buttonGain.Background = paint.getOffBrush();
                buttonGainZoomIn.Background = paint.getOffBrush();
                buttonGainZoomOut.Background = paint.getOffBrush();
            }



            if (ch2MeausrePhase)
            {
                buttonPhase.Background = paint.getOnBrush();
                buttonPhaseZoomIn.Background = paint.getBrush();
                buttonPhaseZoomOut.Background = paint.getBrush();
            }
            else
            {
                buttonPhase.Background =paint.getOffBrush();
                buttonPhaseZoomIn.Background = paint.getOffBrush();
                buttonPhaseZoomOut.Background = paint.getOffBrush();
            }



            if (linearSweep)
            {
                buttonLinearSweep.Background =paint.getOnBrush();
                buttonLogSweep.Background = paint.getOffBrush();
            }
            else
            {
                buttonLogSweep.Background = paint.getOnBrush();
                buttonLinearSweep.Background =paint.getOffBrush();
            }


            if (frequencyIncrementisInPercent)
            {
                buttonSweepPercent.Background = paint.getOnBrush();
                buttonSweepSteps.Background = paint.getOffBrush();
            }
            else
            {
                buttonSweepPercent.Background =paint.getOffBrush();
                buttonSweepSteps.Background = paint.getOnBrush();
            }

            if (linearVerticalScale)
            {
                buttonLinearScale.Background =paint.getOnBrush();
                buttonVerticalLogScale.Background = paint.getOffBrush();
            }
            else
            {
                buttonVerticalLogScale.Background =paint.getOnBrush();
                buttonLinearScale.Background =paint.getOffBrush();
            }

            // Menu headers describe the action a click would take, so each header shows the
            // opposite of the current state.
            if (bodeCh1Order)
                chOnTopResizedWindow.Header = "Gain On Front";
            else
                chOnTopResizedWindow.Header = "Phase On Front";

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

            // The unit label comes from the multiplier: 1 shows Hz, above 1 (for example 1000)
            // shows KHz, and above 1000 (for example 1000000) shows MHz. The start and stop units
            // are set independently.
            buttonStartFrequencyUnit.Content = "Hz";
            if (startFrequencyMultiplier > 1)
                buttonStartFrequencyUnit.Content = "KHz";
            if (startFrequencyMultiplier > 1000)
                buttonStartFrequencyUnit.Content = "MHz";

            buttonStopFrequencyUnit.Content = "Hz";
            if (stopFrequencyMultiplier > 1)
                buttonStopFrequencyUnit.Content = "KHz";
            if (stopFrequencyMultiplier > 1000)
                buttonStopFrequencyUnit.Content = "MHz";

            // Text boxes show the frequency in the chosen unit. For example, 25000 Hz with
            // multiplier 1000 shows 25.
            TextBoxStartFreq.Text = Convert.ToString(startFrequency / startFrequencyMultiplier);
            TextBoxStopFreq.Text = Convert.ToString(stopFrequency / stopFrequencyMultiplier);
            TextBoxSenseResistor.Text = Convert.ToString(senseResistor);
            TextBoxIntegrationTime.Text = Convert.ToString(dwellTime);
            TextBoxMeasuremntResolution.Text = Convert.ToString(measurementResolution);
            labelSignalFrequency.Content = Convert.ToString(startFrequency);
            // The span is recalculated from the current start and stop frequencies every time the
            // screen is synced.
            frequencySpan = stopFrequency - startFrequency;
            TextBoxSweepResolution.Text = Convert.ToString(sweepResolution);
            // Amplitude and offset are stored 1000 times larger than shown, so 2500 shows as 2.5.
            TextBoxSweepAmplitude.Text = Convert.ToString(peakToPeakAmplitude / 1000.0);
            TextBoxSweepOffset.Text = Convert.ToString(offset / 1000.0);
            

            // The grid is redrawn after the sweep fields are settled, because getGridLines reads
            // linearSweep, the frequencies and fineGridIsOn.
            getGridLines();
            // The multipliers in effect are recorded as the previous values once the screen shows
            // them.
            previousStartFrequencyMultiplier = startFrequencyMultiplier;
            previousStopFrequencyMultiplier = stopFrequencyMultiplier;

        }

        /// <summary>
        /// Prints a snapshot of the whole window. It is rendered at 96 DPI to a bitmap, then drawn
        /// into a visual that is sized to the printable width and 56/99 of the printable height, so
        /// the picture is stretched to that box.
        /// </summary>
        private void print_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false)
            {
                try
                {

                    PrintDialog printDialog = new PrintDialog();

                    // ShowDialog returns a nullable bool, and only an explicit OK continues.
                    // Cancel or a closed dialog prints nothing.
                    if (true == (bool)printDialog.ShowDialog())
                    {
                        PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);


                        Size printSize = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight * 56f / 99f);
                        // The bitmap is sized from the window's actual size, in device-independent
                        // units cast to int, so it captures the window exactly as it is laid out
                        // now.
                        RenderTargetBitmap bitmap = new RenderTargetBitmap((int)this.ActualWidth, (int)(this.ActualHeight), 96, 96, PixelFormats.Pbgra32);
                        bitmap.Render(this);

                        DrawingVisual dv = new DrawingVisual();
                        DrawingContext dc = dv.RenderOpen();

                        dc.DrawImage(bitmap, new Rect(printSize));
                        dc.Close();
                        printDialog.PrintVisual(dv, "PriveLiaSpectrumPlot ");



                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, this.Title);
                }
            }
        }

        /// <summary>
        /// Saves a snapshot of the window as an image file. The encoder is chosen from the file
        /// name's extension.
        /// </summary>
        private void savePlot_Click(object sender, RoutedEventArgs e)
        {
            // Menus are hidden before the snapshot is taken, so they do not appear in the saved
            // image.
            hideMenus();

            if (Oscilloscope.scopeIsbeingcalibrated == false)
            {
                try
                {


                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

                    // The dialog starts in a PriveLia folder under the user's documents folder.
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    
                    dlg.FileName = "FrequencyAndPhasePlot";
                    dlg.DefaultExt = ".bmp";
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";
 
                    Nullable<bool> result = dlg.ShowDialog();
 
                    if (result == true)
                    {
                        Int32  h = (int)this.ActualHeight; //double to int
                        Int32  w = (int)this.ActualWidth;
                        // The window is rendered at 96 DPI with premultiplied alpha, at its
                        // current size. The same bitmap is then fed to whichever encoder matches
                        // the extension.
                        RenderTargetBitmap bitmap = new RenderTargetBitmap(w, h, 96, 96, PixelFormats.Pbgra32);
                        bitmap.Render(this);

                        string directory = dlg.FileName;
                        // The extension is lower-cased so ".PNG" and ".png" choose the same
                        // encoder. Any extension other than .bmp, .gif, .png or .jpg writes no
                        // file.
                        string extension = System.IO.Path.GetExtension(dlg.FileName).ToLower();
                        

                        BitmapEncoder encoder;

                        if (extension == ".bmp")
                        {
                            encoder = new BmpBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(bitmap));
                            // File.Create overwrites an existing file of the same name. The using
                            // block closes the stream once the encoder has written it.
                            using (Stream stream = File.Create(directory))
                                encoder.Save(stream);
                        }
                        else if (extension == ".gif")
                        {
                            encoder = new GifBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(bitmap));
                            using (Stream stream = File.Create(directory))
                                encoder.Save(stream);
                        }
                        else if (extension == ".png")
                        {
                            encoder = new PngBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(bitmap));
                            using (Stream stream = File.Create(directory))
                                encoder.Save(stream);
                        }
 
                        else if (extension == ".jpg") 
                        {
                      
                            var encoder1 = new JpegBitmapEncoder();
                            encoder1.Frames.Add(BitmapFrame.Create(bitmap));
                            using (Stream stream = File.Create(directory))
                                encoder1.Save(stream);
                        }
 
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, this.Title);
                }
            }
        }


        /// <summary>
        /// Lets the user pick a saved plot image and hands its path to Process.Start, which opens
        /// it outside this program.
        /// </summary>
        private void openPlot_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false)
            {
                try
                {
                    Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();


                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.FileName = "FrequencyAndPhasePlot";
                    dlg.DefaultExt = ".bmp";
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";

                    Nullable<bool> result = dlg.ShowDialog();

                    if (result == true)
                    {
                        string directory = dlg.FileName;
                        // Errors from Process.Start, such as a missing file or no program to open
                        // it, reach the catch below and are shown in a message box.
                        Process.Start(directory);
                    }
                }

                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, this.Title);
                }
            }
        }

        /// <summary>
        /// Resets only when no calibration is running. Otherwise the click is ignored.
        /// </summary>
        private void resetButton_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false)
                reset();

        }

        /// <summary>
        /// Restores the default colours: yellow for channel 1, sky blue for channel 2, a black
        /// screen background and a silver grid. It sets the border background directly and then
        /// calls getColors.
        /// </summary>
        private void resetColors()
        {
            bodeCh1C = Colors.Yellow;
            bodeCh2C = Colors.SkyBlue;
            screenBrush = new SolidColorBrush(Colors.Black);
            borderScreen.Background = screenBrush;
            GColor = Colors.Silver;
            getColors();

        }

        /// <summary>
        /// Writes the settings as a text file of 52 lines. Each line has a fixed index, and
        /// recallSetting_Click reads the same indexes back, so both methods must be changed
        /// together. Indexes 10, 11 and 25 are not assigned.
        /// </summary>
        private void saveSetting_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false)
            {
                try
                {

                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();


                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.Filter = "(*.txt)|*.txt";

                    dlg.FileName = "FrequencyAndPhaseSettings.txt";
                    dlg.DefaultExt = ".txt";

                    Nullable<bool> result = dlg.ShowDialog();



                    // Process save file dialog box results 
                    if (result == true)
                    {
                        // write the settings ....

                        string[] lines = new string[52];



                        string directory = dlg.FileName;

                        // Values are written with Convert.ToString, which uses the current
                        // culture. Booleans come out as True or False, and colours and brushes as
                        // their #AARRGGBB text.
                        lines[0] = Convert.ToString(fineGridIsOn);
                        lines[1] = Convert.ToString(internalIsRefrence);
                        lines[2] = Convert.ToString(ch2IsReference);
                        lines[3] = Convert.ToString(ch1IsReference);
                        lines[4] = Convert.ToString(linearSweep);
                        lines[5] = Convert.ToString(ch1MeausreGain);
                        lines[6] = Convert.ToString(measureSpan);
                        lines[7] = Convert.ToString(DCCoupled);
                        lines[8] = Convert.ToString(ch2MeausrePhase);
                        lines[9] = Convert.ToString(bodeCh1Order);
                        lines[12] = Convert.ToString(dwellTime);
                        lines[13] = Convert.ToString(senseResistor);
                        lines[14] = Convert.ToString(measurementResolution);
                        lines[15] = Convert.ToString(startFrequencyMultiplier);
                        lines[16] = Convert.ToString(stopFrequencyMultiplier);
                        lines[17] = Convert.ToString(startFrequency);
                        lines[18] = Convert.ToString(stopFrequency);
                        lines[19] = Convert.ToString(sweepResolution);
                        lines[20] = Convert.ToString(peakToPeakAmplitude);
                        lines[21] = Convert.ToString(offset);
                        lines[22] = Convert.ToString(bodeCh1C);
                        lines[23] = Convert.ToString(bodeCh2C);
                        lines[24] = Convert.ToString(screenBrush);
                        lines[26] = Convert.ToString(GColor);
                        lines[27] = Convert.ToString(ImpedanceIsBeingMeasured);
                        lines[28] = Convert.ToString(resistance);
                        lines[29] = Convert.ToString(capacitance);
                        lines[30] = Convert.ToString(inductance);
                        lines[31] = Convert.ToString(gainPlotTopScale);
                        lines[32] = Convert.ToString(gainPlotBottom);
                        lines[33] = Convert.ToString(phasePlotTopScale);
                        lines[34] = Convert.ToString(phasePlotBottomScale);
                        lines[35] = Convert.ToString(resistancePlotTopScale);
                        lines[36] = Convert.ToString(resistancePlotBottomScale);
                        lines[37] = Convert.ToString(capacitancePlotTopScale);
                        lines[38] = Convert.ToString(capacitancePlotBottomScale);
                        lines[39] = Convert.ToString(inductancePlotTopScale);
                        lines[40] = Convert.ToString(inductancePlotBottomScale);
                        lines[41] = Convert.ToString(ch1GainRange);
                        lines[42] = Convert.ToString(ch2PhaseRange);
                        lines[43] = Convert.ToString(resistanceRange);
                        lines[44] = Convert.ToString(capacitanceRange);
                        lines[45] = Convert.ToString(inductanceRange);
                        lines[46] = Convert.ToString(inputImpedanceIs50);
                        lines[47] = Convert.ToString(ch1ProbeSetting);
                        lines[48] = Convert.ToString(ch2ProbeSetting);
                        lines[49] = Convert.ToString(notifyFaults);
                        lines[50] = Convert.ToString(linearVerticalScale);
                        lines[51] = Convert.ToString(frequencyIncrementisInPercent);

                        // WriteAllLines creates or overwrites the chosen file in one call.
                        File.WriteAllLines(directory, lines);
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, this.Title);
                }
            }
        }

        /// <summary>
        /// Reads a settings file written by saveSetting_Click back into the fields, then rebuilds
        /// the screen. It runs only when no calibration is in progress and graphIscomplete is true.
        /// </summary>
        private void recallSetting_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && graphIscomplete)
            {
                try
                {
                    Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.Filter = "(*.txt)|*.txt";



                    dlg.DefaultExt = ".txt";

                    Nullable<bool> result = dlg.ShowDialog();



                    // Process open file dialog box results 
                    if (result == true)
                    {
                        // read the settings ....

                        string directory = dlg.FileName;
                        // The file is read line by line into a fixed array of 52 entries. A file
                        // with more than 52 lines throws at the 53rd line, and the catch below
                        // reports it. Shorter files leave the later entries null.
                        string[] recalledLines = new string[52];
                        int n = 0;
                        foreach (var line in File.ReadAllLines(directory))
                        {
                            recalledLines[n] = line;
                            n++;
                        }
                        // Booleans are parsed from True or False text. A null entry gives false,
                        // and any other text throws. The numeric conversions below give 0 for null
                        // and throw on text that cannot be parsed.
                        fineGridIsOn = Convert.ToBoolean(recalledLines[0]);
                        internalIsRefrence = Convert.ToBoolean(recalledLines[1]);
                        ch2IsReference = Convert.ToBoolean(recalledLines[2]);
                        ch1IsReference = Convert.ToBoolean(recalledLines[3]);
                        linearSweep = Convert.ToBoolean(recalledLines[4]);
                        ch1MeausreGain = Convert.ToBoolean(recalledLines[5]);
                        measureSpan = Convert.ToBoolean(recalledLines[6]);
                        DCCoupled = Convert.ToBoolean(recalledLines[7]);
                        ch2MeausrePhase = Convert.ToBoolean(recalledLines[8]);
                        bodeCh1Order = Convert.ToBoolean(recalledLines[9]);
                        dwellTime = Convert.ToDouble(recalledLines[12]);
                        senseResistor = Convert.ToDouble(recalledLines[13]);
                        measurementResolution = Convert.ToDouble(recalledLines[14]);
                        // Multipliers and probe settings are parsed as integers, so a saved value
                        // with a fractional part throws here.
                        startFrequencyMultiplier = Convert.ToInt32(recalledLines[15]);
                        stopFrequencyMultiplier = Convert.ToInt32(recalledLines[16]);
                        startFrequency = Convert.ToDouble(recalledLines[17]);
                        stopFrequency = Convert.ToDouble(recalledLines[18]);
                        sweepResolution = Convert.ToDouble(recalledLines[19]);
                        peakToPeakAmplitude = Convert.ToDouble(recalledLines[20]);
                        offset = Convert.ToDouble(recalledLines[21]);
                        bodeCh1C = ColorConverter.getColor(recalledLines[22]);
                        bodeCh2C = ColorConverter.getColor(recalledLines[23]);
                        // The screen brush is parsed from its colour text and applied straight
                        // away to the border background. The channel and grid colours are only
                        // stored here.
                        screenBrush = (SolidColorBrush)new BrushConverter().ConvertFromString(recalledLines[24]);
                        borderScreen.Background = screenBrush;
                        GColor = ColorConverter.getColor(recalledLines[26]);
                        ImpedanceIsBeingMeasured = Convert.ToBoolean(recalledLines[27]);
                        resistance = Convert.ToBoolean(recalledLines[28]);
                        capacitance = Convert.ToBoolean(recalledLines[29]);
                        inductance = Convert.ToBoolean(recalledLines[30]);
                        gainPlotTopScale = Convert.ToDouble(recalledLines[31]);
                        gainPlotBottom = Convert.ToDouble(recalledLines[32]);
                        phasePlotTopScale = Convert.ToDouble(recalledLines[33]);
                        phasePlotBottomScale = Convert.ToDouble(recalledLines[34]);
                        resistancePlotTopScale = Convert.ToDouble(recalledLines[35]);
                        resistancePlotBottomScale = Convert.ToDouble(recalledLines[36]);
                        capacitancePlotTopScale = Convert.ToDouble(recalledLines[37]);
                        capacitancePlotBottomScale = Convert.ToDouble(recalledLines[38]);
                        inductancePlotTopScale = Convert.ToDouble(recalledLines[39]);
                        inductancePlotBottomScale = Convert.ToDouble(recalledLines[40]);
                        ch1GainRange = Convert.ToDouble(recalledLines[41]);
                        ch2PhaseRange = Convert.ToDouble(recalledLines[42]);
                        resistanceRange = Convert.ToDouble(recalledLines[43]);
                        capacitanceRange = Convert.ToDouble(recalledLines[44]);
                        inductanceRange = Convert.ToDouble(recalledLines[45]);
                        inputImpedanceIs50 = Convert.ToBoolean(recalledLines[46]);
                        ch1ProbeSetting = Convert.ToInt32(recalledLines[47]);
                        ch2ProbeSetting = Convert.ToInt32(recalledLines[48]);
                        notifyFaults = Convert.ToBoolean(recalledLines[49]);
                        linearVerticalScale = Convert.ToBoolean(recalledLines[50]);
                        frequencyIncrementisInPercent = Convert.ToBoolean(recalledLines[51]);
                        // Setting this before getSetUp makes it skip getTextBoxes on this one
                        // pass, so the recalled numbers are what get written into the text boxes.
                        skipTextBoxes = true;
                        getSetUp();
                        // Then the grid is drawn again and the plot area is cleared, so traces
                        // from the previous settings are not left over the new axes.
                        getGridLines();
                        clearScreen();

                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, this.Title);
                }
            }
        }

        /// <summary>
        /// Flips the flag and calls getSetUp to update the button colour. The two handlers below
        /// use the same pattern for gain and phase measurement.
        /// </summary>
        private void buttonMeasureFreq_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false)
            {
                measureSpan = !measureSpan;
                getSetUp();
            }
        }

        private void ch1DeltaV_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false)
            {

                ch1MeausreGain = !ch1MeausreGain;
                getSetUp();
            }
        }

        private void ch2DeltaV_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false)
            {

                ch2MeausrePhase = !ch2MeausrePhase;
                getSetUp();
            }
        }

        /// <summary>
        /// Runs the scope calibration through the calibrate object.
        /// </summary>
        private void doCalibration()
        {
            calibrate.calibrateScope();

        }
    }
}
