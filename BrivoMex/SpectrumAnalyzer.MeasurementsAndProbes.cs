/*
 * Turns the spectrum analyzer's current settings into on-screen text, and manages which overlay
 * panels sit in the main grid. The axis-label methods split the plot area into ten slices and
 * compute a value for each gridline in the selected amplitude unit or in frequency. When the
 * slices become too small to read, they widen some labels and hide others. Menus, probe pop-ups
 * and the two panel layouts are shown by adding elements to mainGrid.Children and hidden by
 * removing them, so each menu button calls hideMenus before it adds its own menu. The measurement
 * readouts and the averaging box read shared static state from Oscilloscope and SignalGenerator,
 * and write fields such as numberOfSamples before calling getSetUp.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Printing;
namespace BrivoMex
{
    /// <summary>
    /// Interaction logic for SpectrumAnalyzer.xaml
    /// </summary>
    public partial class SpectrumAnalyzer : Window
    {
        /// <summary>
        /// Labels the ten channel-2 gridlines from the top, or blanks them when channel 2 is off.
        /// Each label is the top-of-screen level minus i divisions, then converted to the chosen
        /// unit. Example: ch2dBVRange 0 and ch2dBDiv 10 give 0, -10 ... -90 dBV. In V RMS the -20
        /// line becomes 10^(-20/20) = 0.1 V, shown as 100.0mV.
        /// </summary>
        private void fillCh2VoltLabels()
        {
            if (Oscilloscope.ch2On)
            {
                double hCh2 = spectrumScreenHeight;
                // A negative screen height is clamped to zero so the label heights below never go
                // negative, which WPF rejects.
                if (hCh2 < 0) { hCh2 = 0; }
                // Each label gets one tenth of the screen height, one slice per gridline.
                double h0Ch2 = hCh2 / 10;
                stackPanelCh2VoltDivLabels.Height = hCh2 + 50;//50(label height) is verticalgetBody/10
                double[] val = new double[10];
                string[] unit = new string[10];
                int i;
                for (i = 0; i < 10; i++)
                {
                    // Level of gridline i in dBV, stepping down from the range value at the top by
                    // one division per line.
                    val[i] = ch2dBVRange - i * ch2dBDiv;
                    unit[i] = "dBV";
                    // The unit flags are tested in this order, each acting on the value left by
                    // the previous one, so the VRMS conversion comes before either dBm offset.
                    if (dBuTrue)
                    {
                        unit[i] = "dBu";
                        // Adding 2.21 dB converts dBV to dBu, so 0 dBV reads about 2.2 dBu.
                        val[i] = val[i] + 2.21;
                    }
                    if (dBuVTrue)
                    {
                        unit[i] = "dBuV";
                        // 1 V is 10^6 uV and 20*log10(10^6) = 120, so 0 dBV reads 120 dBuV.
                        val[i] = val[i] + 120;
                    }
                    if (dBuWTrue)
                    {
                        unit[i] = "dBu";
                        val[i] = val[i] + 43.01;
                    }
                    if (VRMSTrue)
                    {
                        unit[i] = "V";
                        // Inverse of 20*log10, turning dBV into volts RMS; -6 dBV gives about
                        // 0.501 V.
                        val[i] = Math.Pow(10.0, val[i] / 20);
                    }
                    if (dBm50True)
                    {
                        // Adds 30 dB for watts to milliwatts and subtracts 10*log10(50) ≈ 16.99 dB
                        // for the 50-ohm load, so 0 dBV reads about 13.0 dBm.
                        val[i] = val[i] + 30 - 10 * Math.Log10(50);
                        unit[i] = "dBm";
                    }
                    if (dBm600True)
                    {
                        // Same as the 50-ohm case with 600 ohms: 30 - 27.78 ≈ +2.22 dB, so 0 dBV
                        // reads about 2.2 dBm.
                        val[i] = val[i] + 30 - 10 * Math.Log10(600);
                        unit[i] = "dBm";
                    }
                    // Small RMS values are rescaled so the one-decimal format still shows digits:
                    // 0.0005 V becomes 0.5 mV, which is still below 1 and so becomes 500.0uV.
                    if ((VRMSTrue) && (val[i] < 1))
                    {
                        unit[i] = "mV";
                        val[i] = 1000 * val[i];
                        if (val[i] < 1)
                        {
                            unit[i] = "uV";
                            val[i] = 1000 * val[i];
                        }
                    }
                }
                // The unit caption joins the per-division unit, the coupling and the probe factor.
                // Index 0 gives DC and index 2 gives AC; for any other index the caption keeps its
                // previous text.
                if (Oscilloscope.acDcIndexCh2 == 0)
                {
                    labelUnitCh2.Content = Oscilloscope.ch2DivUnit + "DC" + Convert.ToString(Oscilloscope.ch2ProbeSetting) + "X";
                }
                if (Oscilloscope.acDcIndexCh2 == 2)
                {
                    labelUnitCh2.Content = Oscilloscope.ch2DivUnit + "AC" + Convert.ToString(Oscilloscope.ch2ProbeSetting) + "X";
                }
                // One decimal place, so in dB units a value like -12.34 shows as -12.3dBV.
                labelv0Ch2.Content = String.Format("{0:0.0}", val[0]) + unit[0];
                labelv1Ch2.Content = String.Format("{0:0.0}", val[1]) + unit[1];
                labelv2Ch2.Content = String.Format("{0:0.0}", val[2]) + unit[2];
                labelv3Ch2.Content = String.Format("{0:0.0}", val[3]) + unit[3];
                labelv4Ch2.Content = String.Format("{0:0.0}", val[4]) + unit[4];
                labelv5Ch2.Content = String.Format("{0:0.0}", val[5]) + unit[5];
                labelv6Ch2.Content = String.Format("{0:0.0}", val[6]) + unit[6];
                labelv7Ch2.Content = String.Format("{0:0.0}", val[7]) + unit[7];
                labelv8Ch2.Content = String.Format("{0:0.0}", val[8]) + unit[8];
                labelv9Ch2.Content = String.Format("{0:0.0}", val[9]) + unit[9];

                // Default layout: every label one slice tall, before any thinning below.
                labelUnitCh2.Height = h0Ch2;
                labelv0Ch2.Height = h0Ch2;
                labelv1Ch2.Height = h0Ch2;
                labelv2Ch2.Height = h0Ch2;
                labelv3Ch2.Height = h0Ch2;
                labelv4Ch2.Height = h0Ch2;
                labelv5Ch2.Height = h0Ch2;
                labelv6Ch2.Height = h0Ch2;
                labelv7Ch2.Height = h0Ch2;
                labelv8Ch2.Height = h0Ch2;

                if (h0Ch2 < 14)
                {
                    h0Ch2 = 6 * h0Ch2;
                    labelUnitCh2.Height = h0Ch2;
                    labelv0Ch2.Height = 0;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = 0;
                    labelv5Ch2.Height = h0Ch2;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = 0;
                    labelv8Ch2.Height = 0;
                    
                }
                else if (h0Ch2 < 28)
                {
                    h0Ch2 = 3 * h0Ch2;
                    labelUnitCh2.Height = h0Ch2;
                    labelv0Ch2.Height = 0;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = h0Ch2;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = 0;
                    labelv5Ch2.Height = h0Ch2;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = 0;
                    labelv8Ch2.Height = h0Ch2;
                    labelv9Ch2.Height = 0;
                }
                else if (h0Ch2 < 55)
                {
                    h0Ch2 = 2 * h0Ch2;
                    labelUnitCh2.Height = h0Ch2;
                    labelv0Ch2.Height = 0;
                    labelv1Ch2.Height = h0Ch2;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = h0Ch2;
                    labelv4Ch2.Height = 0;
                    labelv5Ch2.Height = h0Ch2;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = h0Ch2;
                    labelv8Ch2.Height = 0;

                }
            }
            else
            {
                // With channel 2 off only the text is cleared; the heights set on an earlier call
                // are left as they were.
                labelv0Ch2.Content = "";
                labelv1Ch2.Content = "";
                labelv2Ch2.Content = "";
                labelv3Ch2.Content = "";
                labelv4Ch2.Content = "";
                labelv5Ch2.Content = "";
                labelv6Ch2.Content = "";
                labelv7Ch2.Content = "";
                labelv8Ch2.Content = "";
                labelv9Ch2.Content = "";
                labelUnitCh2.Content = "";
            }
        }

        /// <summary>
        /// Lays out eleven frequency labels across the screen width, one at each edge of the ten
        /// divisions, running from startFrequency to stopFrequency.
        /// </summary>
        private void fillTheFreqLabels()
        {
            //This is for horizontal as frequency;
            double wL = spectrumScreenWidth;

            // Clamped for the same reason as the height in fillCh2VoltLabels: widths cannot be
            // negative.
            if (wL < 0) { wL = 0; }
            double w0 = wL / 10;
            stackPanelFreqDivlabels.Width = wL + 60; //This 60 is just a little space to stick the labels to the screens. It has no function.
            labelt0.Width = w0;
            labelt1.Width = w0;
            labelt2.Width = w0;
            labelt3.Width = w0;
            labelt4.Width = w0;
            labelt5.Width = w0;
            labelt6.Width = w0;
            labelt7.Width = w0;
            labelt8.Width = w0;
            labelt9.Width = w0;
            labelt10.Width = w0;
            // Thinning mirrors the vertical case. Below 10 per division only label 0 remains, ten
            // divisions wide. Below 20, labels 0, 5 and 10 remain at five divisions. Below 40, the
            // even labels remain at two divisions. Example: a 300-wide screen gives w0 = 30, so
            // labels 0, 2, ..., 10 get width 60 and the odd ones 0.
            if (w0 < 10)
            {
                w0 = 10 * w0;
                labelt0.Width = w0;
                labelt1.Width = 0;
                labelt2.Width = 0;
                labelt3.Width = 0;
                labelt4.Width = 0;
                labelt5.Width = 0;
                labelt6.Width = 0;
                labelt7.Width = 0;
                labelt8.Width = 0;
                labelt9.Width = 0;
                labelt10.Width = 0;
            }
            else if (w0 < 20)
            {
                w0 = 5 * w0;
                labelt0.Width = w0;
                labelt1.Width = 0;
                labelt2.Width = 0;
                labelt3.Width = 0;
                labelt4.Width = 0;
                labelt5.Width = w0;
                labelt6.Width = 0;
                labelt7.Width = 0;
                labelt8.Width = 0;
                labelt9.Width = 0;
                labelt10.Width = w0;
            }
            else if (w0 < 40)
            {
                w0 = 2 * w0;
                labelt0.Width = w0;
                labelt1.Width = 0;
                labelt2.Width = w0;
                labelt3.Width = 0;
                labelt4.Width = w0;
                labelt5.Width = 0;
                labelt6.Width = w0;
                labelt7.Width = 0;
                labelt8.Width = w0;
                labelt9.Width = 0;
                labelt10.Width = w0;
            }
            // Frequency step per division. With start 0 and stop 20000 the step is 2000, and label
            // 5 holds 10000 Hz before scaling.
            double fRange = (stopFrequency - startFrequency) / 10;
            string[] unit=new string[11];
            double[] val = new double[11];
            int i = 0;
            for (i = 0; i < 11; i++)
            {
                val[i] = startFrequency + i * fRange;
            }
            for (i = 0; i < 11; i++)
            {
                unit[i] = "Hz";
                // Scaling to KHz and then MHz uses >=, so exactly 1000 Hz prints as 1.0KHz and
                // 20000 Hz as 20.0KHz.
                if (val[i] >= 1000)
                {
                    unit[i] = "KHz";
                    val[i] = val[i] / 1000;
                    if (val[i] >= 1000)
                    {
                        unit[i] = "MHz";
                        val[i] = val[i] / 1000;
                    }
                }
            }
            labelt0.Content = String.Format("{0:0.0}", val[0]) + unit[0];
            labelt1.Content = String.Format("{0:0.0}", val[1]) + unit[1];
            labelt2.Content = String.Format("{0:0.0}", val[2]) + unit[2];
            labelt3.Content = String.Format("{0:0.0}", val[3]) + unit[3];
            labelt4.Content = String.Format("{0:0.0}", val[4]) + unit[4];
            labelt5.Content = String.Format("{0:0.0}", val[5]) + unit[5];
            labelt6.Content = String.Format("{0:0.0}", val[6]) + unit[6];
            labelt7.Content = String.Format("{0:0.0}", val[7]) + unit[7];
            labelt8.Content = String.Format("{0:0.0}", val[8]) + unit[8];
            labelt9.Content = String.Format("{0:0.0}", val[9]) + unit[9];
            labelt10.Content = String.Format("{0:0.0}", val[10]) + unit[10];
        }

        /// <summary>
        /// Each size change hides open menus and reflows the layout, except the first change after
        /// SAwimdowSizeIsNormalizedAtTheStart was set. That flag is cleared here, so later changes
        /// resize again.
        /// </summary>
        private void spectrumWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            hideMenus();
            if (!SAwimdowSizeIsNormalizedAtTheStart) { resizeTheWindow(); }
            SAwimdowSizeIsNormalizedAtTheStart = false;
            SAwindowResizingIstakingPlaceForThePlotter = true; //This will trigger a new history rst to be set
            // A second flag, separate from the plotter's, marks the same resize for the mouse
            // code.
            SAwindowResizingIstakingPlaceForTheMouse = true;
        }

        /// <summary>
        /// Takes the normal-layout panels out of the grid. Removing an element that is not a child
        /// does nothing, so this can run in either layout.
        /// </summary>
        private void removeWindowStackPanels()
        {

            mainGrid.Children.Remove(borderChannelsEveryThing);
            mainGrid.Children.Remove(stackPanelFrequencyEverything);
            mainGrid.Children.Remove(borderUtility);
            mainGrid.Children.Remove(screenButtomRightBorder);
            mainGrid.Children.Remove(screenleftTopBorder);
        }
        /// <summary>
        /// Restores the normal-layout panels and first closes an open measurements window. WPF
        /// throws if an element that is already a child is added again, so the matching remove must
        /// have run first.
        /// </summary>
        private void addWindowStackPanels()
        {
            if (spectrumMeasureWindowIsAdded)
            {
                measure.Close();
            }//make sure it is not there

            mainGrid.Children.Add(borderChannelsEveryThing);
            mainGrid.Children.Add(stackPanelFrequencyEverything);
            mainGrid.Children.Add(borderUtility);
            mainGrid.Children.Add(screenButtomRightBorder);
            mainGrid.Children.Add(screenleftTopBorder);
        }
        /// <summary>
        /// Closes any open menu, then takes the resized-layout panels out of the grid, including
        /// the three axis-label panels.
        /// </summary>
        private void removeResizedWindowStackPanels()
        {
            hideMenus();
            mainGrid.Children.Remove(stackPanelTopResizedWindow);
            mainGrid.Children.Remove(stackPanelBottomResizedWindow);
            mainGrid.Children.Remove(borderUtilityResizedWindow);
            mainGrid.Children.Remove(borderSamplingResizedWindow);
            mainGrid.Children.Remove(stackPanelCompanyLogo);
            mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
            mainGrid.Children.Remove(stackPanelCh2VoltDivLabels);
            mainGrid.Children.Remove(stackPanelFreqDivlabels);
        }
        /// <summary>
        /// Adds the resized-layout panels, which hold the axis labels filled by fillCh2VoltLabels,
        /// fillTheFreqLabels and the channel 1 equivalent.
        /// </summary>
        private void addResizedWindowStackPanels()
        {
            //I have to make sure that all of the stackpanles below can not be added at the same time as the ones above
            //That is why this sub is running always after "removeWindowStackPanels".
            mainGrid.Children.Add(stackPanelTopResizedWindow);
            mainGrid.Children.Add(stackPanelBottomResizedWindow);
            mainGrid.Children.Add(borderUtilityResizedWindow);
            mainGrid.Children.Add(borderSamplingResizedWindow);
            mainGrid.Children.Add(stackPanelCompanyLogo);
            mainGrid.Children.Add(stackPanelCh1VoltDivLabels);
            mainGrid.Children.Add(stackPanelCh2VoltDivLabels);
            mainGrid.Children.Add(stackPanelFreqDivlabels);
        }

        /// <summary>
        /// Opens the channel 1 menu. hideMenus first removes any open menu, so menuCh1 is never
        /// added twice. The button stays white until the next hideMenus restores its on/off color.
        /// </summary>
        private void buttonCh1_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(menuCh1);
            buttonCh1.Background = Brushes.White;         
        }

        /// <summary>
        /// Channel 2 counterpart of buttonCh1_Click.
        /// </summary>
        private void buttonCh2_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(menuCh2);
            buttonCh2.Background = Brushes.White;   
        }
        /// <summary>
        /// A left click anywhere on the window closes every open menu.
        /// </summary>
        private void spectrumWindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            hideMenus();       
        }

        /// <summary>
        /// Closes all pop-up menus and undoes the highlights the click handlers set. The two menu
        /// buttons go back to khaki, and each channel button gets the on or off brush from paint,
        /// depending on its channel's state.
        /// </summary>
        private void hideMenus()
        {
            mainGrid.Children.Remove(probeOptions);
            mainGrid.Children.Remove(menuOptions);
            mainGrid.Children.Remove(menuCh2);
            mainGrid.Children.Remove(menuCh1);
            mainGrid.Children.Remove(filesUtility);
            mainGrid.Children.Remove(menuResizedWindowOptions);
            displayResizedWindow.Background = Brushes.Khaki;
            files.Background = Brushes.Khaki;
            if (Oscilloscope.ch1On) { buttonCh1.Background = paint.getOnBrush(); }
            else { buttonCh1.Background = paint.getOffBrush(); }
            if (Oscilloscope.ch2On) { buttonCh2.Background = paint.getOnBrush(); }
            else { buttonCh2.Background = paint.getOffBrush(); }
        }
        /// <summary>
        /// Opens the file menu after closing any other, marking the files button white.
        /// </summary>
        private void files_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(filesUtility);
            files.Background = Brushes.White;

        }
        /// <summary>
        /// Opens the resized-window options menu after closing any other, marking its button white.
        /// </summary>
        private void buttonResizedWindowOptions_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(menuResizedWindowOptions);
            displayResizedWindow.Background = Brushes.White;
        }
        /// <summary>
        /// Validation runs on every keystroke. Error dialogs appear only on the Enter path of the
        /// KeyDown handler.
        /// </summary>
        private void textBoxNumberOfAveragesResizedWindow_TextChanged(object sender, TextChangedEventArgs e)
        {
            getNumberOfAveragesResizedWindow();
        }

        /// <summary>
        /// Reads the averaging count from the text box. In history mode, 0, a blank or any listed
        /// infinity spelling sets SAhistographForever. Otherwise a count from 1 to
        /// Oscilloscope.maxNumberOfAveraging is stored in numberOfSamples and applied with
        /// getSetUp, and any other value turns the text red.
        /// </summary>
        private void getNumberOfAveragesResizedWindow()
        {
            int minVal = 1;
            int maxVal = Oscilloscope.maxNumberOfAveraging;
            string s1 = "For the number of averages " + "\"" + textBoxNumberOfAveragesResizedWindow.Text
            + "\"" + "  is not a valid entry. " + "Please enter a value between " + Convert.ToString(minVal) +
            "and " + Convert.ToString(maxVal) + " A blank space " + "represents infinity for the history mode.";
            try
            {
                if (SAhistory)
                {
                    SAhistographForever = false;
                    if (textBoxNumberOfAveragesResizedWindow.Text == "0") { SAhistographForever = true; }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "") { SAhistographForever = true; }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "inf") { SAhistographForever = true; }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "infinity") { SAhistographForever = true; }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "INF") { SAhistographForever = true; }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "INFINITY") { SAhistographForever = true; }
                    // A stored numberOfSamples of 257 also forces forever mode.
                    if (numberOfSamples == 257) { SAhistographForever = true; }
                    // Setting Text raises TextChanged, which calls this method again. The rerun
                    // sees "infinity", writes the same text and raises no further change, so it
                    // settles after one extra pass.
                    if (SAhistographForever) { textBoxNumberOfAveragesResizedWindow.Text = "infinity"; }
                }
                if (!SAhistographForever)
                {
                    // Convert.ToInt16 throws on non-numeric text or on values outside
                    // -32768..32767, for example "abc" or "40000". Either case jumps to the catch
                    // block.
                    int num = Convert.ToInt16(textBoxNumberOfAveragesResizedWindow.Text);
                    // Example: with a maximum of 100, "50" turns green and becomes
                    // numberOfSamples, while "0" outside history mode turns red.
                    if (num <= maxVal & num >= minVal)
                    {
                        textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.DarkGreen;
                        numberOfSamples = num;
                        getSetUp();
                    }
                    else
                    {
                        textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Red;
                        if (numberOfAveragesEnterIsPressed)
                        {
                            MessageBox.Show(s1, this.Title);
                            // Restoring the last accepted count raises TextChanged again, so the
                            // box is checked once more against the restored value.
                            textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
                        }
                    }
                }
            }
            catch
            {
                // Unparseable text counts as infinity in history mode. Outside it the text is
                // marked red, and a dialog explains the rule only when Enter was pressed.
                if (SAhistory)
                {
                    SAhistographForever = true;
                    textBoxNumberOfAveragesResizedWindow.Text = "infinity";
                }
                else
                {
                    textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Red;
                    if (numberOfAveragesEnterIsPressed) { MessageBox.Show(s1, Title); }
                }
            }
        }
        private void textBoxNumberOfAveragesResizedWindow_KeyDown(object sender, KeyEventArgs e)
        {

            // Only Return opens the dialog path. The flag is cleared straight after, so later
            // TextChanged runs stay silent.
            if (e.Key == Key.Return)
            {
                numberOfAveragesEnterIsPressed = true;//This makes sure that we don't get the msg box everytime we are typing in the range.
                getNumberOfAveragesResizedWindow();
                numberOfAveragesEnterIsPressed = false;
            }

        }

        /// <summary>
        /// Opens at most one measurements window; a second is blocked while
        /// spectrumMeasureWindowIsAdded is set.
        /// </summary>
        private void Measurements_Click(object sender, RoutedEventArgs e)
        {
            if (!spectrumMeasureWindowIsAdded)
            {
                measure = new spectrumMeasurements();
                measure.Show();
                spectrumMeasureWindowIsAdded = true;
            }
        }
        /// <summary>
        /// Updates the F0 and peak readouts for each channel that is on. It also keeps string
        /// copies (ch1Freq, ch1FreqUnit, ch1F0Voltage and the channel 2 equivalents) next to the
        /// labels.
        /// </summary>
        private void updateMeasurementsInfo()
        {
            if (Oscilloscope.ch1On)
            {
                double frequency = SignalGenerator.ch1Frequency;
                // By default the frequency comes from the generator's channel setting. It switches
                // to the measured reference frequency when this channel is the reference and that
                // value exceeds 1 Hz.
                if (Oscilloscope.ch1IsUsedAsTheRefFreq)
                {
                    if (Oscilloscope.refFrequency > 1)
                    {
                        frequency = Oscilloscope.refFrequency;
                    }
                }
                // When the other channel is the reference and its frequency was found, this
                // channel's set frequency is scaled by that reference's measured-to-set ratio.
                // Example: ch1 set to 1000 Hz, ch2 set to 2000 Hz and a measured reference of 1990
                // Hz give 1000 * 1990 / 2000 = 995 Hz.
                if ((Oscilloscope.ch2IsUsedAsTheRefFreq) && (SignalGenerator.ch2CanNotFindFrequency == false))
                {
                    if (Oscilloscope.refFrequency > 1)
                    {
                        frequency = SignalGenerator.ch1Frequency * Oscilloscope.refFrequency / SignalGenerator.ch2Frequency;
                    }
                }
                string fStr = "";
                LabelCh1Freq0.Content = "F0 (Hz)";
                ch1FreqUnit = " Hz";
                fStr = String.Format("{0:0.0}", frequency);

                // Below 2 Hz the readout shows NA. The KHz and MHz checks that follow use > rather
                // than >=, so exactly 1000 Hz prints as 1000.0 in Hz, while 1500 Hz prints 1.5000
                // in KHz.
                if (frequency < 2)
                {
                    fStr = "NA";
                }
                if (frequency > 1000)
                {
                    LabelCh1Freq0.Content = "F0 (KHz)";
                    fStr = String.Format("{0:0.0000}", frequency / 1000);
                    ch1FreqUnit = " KHz";
                }
                if (frequency > 1000000)
                {
                    LabelCh1Freq0.Content = "F0 (MHz)";
                    // Seven decimals in MHz keep 0.1 Hz resolution: 12345678 Hz shows as
                    // 12.3456780.
                    fStr = String.Format("{0:0.0000000}", frequency / 1000000);
                    ch1FreqUnit = " MHz";
                }
                ch1Frequency.Content = fStr;
                ch1Freq = fStr;
                // The peak level is the top-of-screen range minus the peak amplitude. It is
                // converted with the same offsets and in the same order as the axis labels, so the
                // readout matches the scale.
                double vStr = (ch1dBVRange - ch1PeakAmplitude);
                if (dBuTrue) { vStr = vStr + 2.21; }
                if (dBuVTrue) { vStr = vStr + 120; }
                if (dBuWTrue) { vStr = vStr + 43.01; }
                if (VRMSTrue) { vStr = Math.Pow(10.0, vStr / 20); }
                if (dBm50True)
                {
                    vStr = vStr + 30 - 10 * Math.Log10(50);
                }
                if (dBm600True)
                {
                    vStr = vStr + 30 - 10 * Math.Log10(600);
                }
                // After conversion the value is compared with rangeCh1. Above it, the readout
                // shows a red "clip" instead of a number, and the string copy holds "clip" too.
                if (vStr > rangeCh1)
                {
                    ch1PeakVoltageLabel.Content = "clip";
                    ch1PeakVoltageLabel.Foreground = Brushes.Red;
                    ch1F0Voltage = "clip";
                }
                else
                {
                    ch1PeakVoltageLabel.Content = string.Format("{0:0.00}", vStr);
                    ch1PeakVoltageLabel.Foreground = Brushes.Lime;
                    ch1F0Voltage = string.Format("{0:0.00}", vStr);
                }
            }
            if (Oscilloscope.ch2On)
            {
                // Channel 2 mirrors channel 1, with the channels' roles swapped in the
                // reference-frequency scaling.
                double frequency = SignalGenerator.ch2Frequency;
                if (Oscilloscope.ch2IsUsedAsTheRefFreq)
                {
                    if (Oscilloscope.refFrequency > 1)
                    {
                    frequency = Oscilloscope.refFrequency;
                    }
                }
                if ((Oscilloscope.ch1IsUsedAsTheRefFreq) && (SignalGenerator.ch1CanNotFindFrequency == false))
                {
                    if (Oscilloscope.refFrequency > 1)
                    {
                    frequency = SignalGenerator.ch2Frequency * Oscilloscope.refFrequency / SignalGenerator.ch1Frequency;
                    }
                }
                string fStr = "";
                ch2FreqUnit = " Hz";
                LabelCh2Freq0.Content = "F0 (Hz)";
                fStr = String.Format("{0:0.0}", frequency);
                ch2Freq = String.Format("{0:0.0}", frequency);
                if (frequency < 2)
                {
                    fStr = "NA";
                }
                if (frequency > 1000)
                {
                    LabelCh2Freq0.Content = "F0 (KHz)";
                    fStr = String.Format("{0:0.0000}", frequency / 1000);
                    ch2FreqUnit = " KHz";
                }
                if (frequency > 1000000)
                {
                    LabelCh2Freq0.Content = "F0 (MHz)";
                    fStr = String.Format("{0:0.0000000}", frequency / 1000000);
                    ch2FreqUnit = " MHz";
                }
                ch2Frequency.Content = fStr;
                ch2Freq = fStr;
                double vStr = (ch2dBVRange - ch2PeakAmplitude);
                if (dBuTrue) { vStr = vStr + 2.21; }
                if (dBuVTrue) { vStr = vStr + 120; }
                if (dBuWTrue) { vStr = vStr + 43.01; }
                if (VRMSTrue) { vStr = Math.Pow(10.0, vStr / 20); }
                if (dBm50True)
                {
                    vStr = vStr + 30 - 10 * Math.Log10(50);
                }
                if (dBm600True)
                {
                    vStr = vStr + 30 - 10 * Math.Log10(600);
                }
                if (vStr > rangeCh2)
                {
                    ch2PeakVoltageLabel.Content = "clip";
                    ch2PeakVoltageLabel.Foreground = Brushes.Red;
                    ch2F0Voltage = "clip";
                }
                else
                {
                    ch2PeakVoltageLabel.Content = string.Format("{0:0.00}", vStr);
                    ch2PeakVoltageLabel.Foreground = Brushes.Lime;
                    ch2F0Voltage = string.Format("{0:0.00}", vStr);
                }
            }

        }

        /// <summary>
        /// Recolors every channel-specific control. Each control gets a new SolidColorBrush built
        /// from the current color, so a change to SAch1C or SAch2C shows only after this runs.
        /// </summary>
        private void getColors()
        {
            getCh1Colors();
            getCh2Colors();
        }
        private void getCh1Colors()
        {
            Ch1FFtWindowsResizedWindow.Foreground = new SolidColorBrush(SAch1C);
            ch1Ref.Foreground = new SolidColorBrush(SAch1C);
            ch1MarkerResizedWindow.Foreground = new SolidColorBrush(SAch1C);
            ch1RangeLessResizedWindow.Foreground = new SolidColorBrush(SAch1C);
            ch1RangeMoreResizedWindow.Foreground = new SolidColorBrush(SAch1C);
            labelv0Ch1.Foreground = new SolidColorBrush(SAch1C);
            labelUnitCh1.Foreground = new SolidColorBrush(SAch1C);
            labelv1Ch1.Foreground = new SolidColorBrush(SAch1C);
            labelv2Ch1.Foreground = new SolidColorBrush(SAch1C);
            labelv3Ch1.Foreground = new SolidColorBrush(SAch1C);
            labelv4Ch1.Foreground = new SolidColorBrush(SAch1C);
            labelv5Ch1.Foreground = new SolidColorBrush(SAch1C);
            labelv6Ch1.Foreground = new SolidColorBrush(SAch1C);
            labelv7Ch1.Foreground = new SolidColorBrush(SAch1C);
            labelv8Ch1.Foreground = new SolidColorBrush(SAch1C);
            labelv9Ch1.Foreground = new SolidColorBrush(SAch1C);
            ch1_volt_divResizedWindow.Foreground = new SolidColorBrush(SAch1C);
            ch1vLessResizedWindow.Foreground = new SolidColorBrush(SAch1C);
            ch1vMoreResizedWindow.Foreground = new SolidColorBrush(SAch1C);
            buttonCh1.Foreground = new SolidColorBrush(SAch1C);
        }
        /// <summary>
        /// Same set of controls as getCh1Colors, colored for channel 2 with SAch2C.
        /// </summary>
        private void getCh2Colors()
        {
            Ch2FFtWindowsResizedWindow.Foreground = new SolidColorBrush(SAch2C);
            ch2Ref.Foreground = new SolidColorBrush(SAch2C);
            ch2MarkerResizedWindow.Foreground = new SolidColorBrush(SAch2C);
            ch2RangeLessResizedWindow.Foreground = new SolidColorBrush(SAch2C);
            ch2RangeMoreResizedWindow.Foreground = new SolidColorBrush(SAch2C);
            labelv0Ch2.Foreground = new SolidColorBrush(SAch2C);
            labelUnitCh2.Foreground = new SolidColorBrush(SAch2C);
            labelv1Ch2.Foreground = new SolidColorBrush(SAch2C);
            labelv2Ch2.Foreground = new SolidColorBrush(SAch2C);
            labelv3Ch2.Foreground = new SolidColorBrush(SAch2C);
            labelv4Ch2.Foreground = new SolidColorBrush(SAch2C);
            labelv5Ch2.Foreground = new SolidColorBrush(SAch2C);
            labelv6Ch2.Foreground = new SolidColorBrush(SAch2C);
            labelv7Ch2.Foreground = new SolidColorBrush(SAch2C);
            labelv8Ch2.Foreground = new SolidColorBrush(SAch2C);
            labelv9Ch2.Foreground = new SolidColorBrush(SAch2C);
            ch2_volt_divResizedWindow.Foreground = new SolidColorBrush(SAch2C);
            ch2vLessResizedWindow.Foreground = new SolidColorBrush(SAch2C);
            ch2vMoreResizedWindow.Foreground = new SolidColorBrush(SAch2C);
            buttonCh2.Foreground = new SolidColorBrush(SAch2C);
        }

        /// <summary>
        /// Moving the pointer off the probe pop-up closes it.
        /// </summary>
        private void probeOption_MouseLeave(object sender, MouseEventArgs e)
        {
            mainGrid.Children.Remove(probeOptions);
        }
        /// <summary>
        /// Shows the probe pop-up for channel 1, unless the scope or the arbitrary generator is
        /// being calibrated or the channel is off.
        /// </summary>
        private void buttonCh1Probe_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                if (!ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    if (Oscilloscope.ch1On)
                    {
                        // Removing before adding avoids WPF's exception for adding an element that
                        // is already a child. It also moves the pop-up to the end of the grid's
                        // child list, so it draws above the other children.
                        mainGrid.Children.Remove(probeOptions);
                        mainGrid.Children.Add(probeOptions);
                        probeOptions.Visibility = Visibility.Visible;
                        if (SAwindowIsNormalized)
                        {
                            //I don't know why the menus don't respond to theh children but at least
                            //I can do this 
                            probeOptions.Margin = new Thickness(804.0, 112, 0, 0);
                        }
                        else
                        {
                            // In the resized layout the pop-up sits 110 units to the right of the
                            // channel 1 menu, level with its top.
                            probeOptions.Margin = new Thickness(menuCh1.Margin.Left + 110, menuCh1.Margin.Top, 0, 0);
                        }

                        // Records that the pop-up now serves channel 1; buttonCh2Probe_Click sets
                        // it back to false.
                        ch1ProbeIsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Channel 2 counterpart of buttonCh1Probe_Click, with its own fixed position in the
        /// normalized layout.
        /// </summary>
        private void buttonCh2Probe_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                if (!ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    if (Oscilloscope.ch2On)
                    {
                        mainGrid.Children.Remove(probeOptions);
                        mainGrid.Children.Add(probeOptions);
                        probeOptions.Visibility = Visibility.Visible;
                        if (SAwindowIsNormalized)
                        {
                            //I don't know why the menus don't respond to theh children but at least
                            //I can do this 
                            probeOptions.Margin = new Thickness(804.0, 320, 0, 0);
                        }
                        else
                        {
                            probeOptions.Margin = new Thickness(menuCh2.Margin.Left + 110, menuCh2.Margin.Top, 0, 0);
                        }
                        ch1ProbeIsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Marks channel 1 as using a voltage probe and reapplies the setup. It is blocked under
        /// the same calibration and channel-on conditions as the pop-up.
        /// </summary>
        private void buttonCh1VProbe_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                if (!ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    if (Oscilloscope.ch1On)
                    {
                        Oscilloscope.ch1VoltageProbe = true;
                        getSetUp();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the channel 1 voltage-probe flag and reapplies the setup, under the same guards.
        /// </summary>
        private void buttonCh1AProbe_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                if (!ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    if (Oscilloscope.ch1On)
                    {
                        Oscilloscope.ch1VoltageProbe = false;
                        getSetUp();
                    }
                }
            }
        }

        /// <summary>
        /// Channel 2 counterpart of buttonCh1VProbe_Click.
        /// </summary>
        private void buttonCh2VProbe_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                if (!ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    if (Oscilloscope.ch2On)
                    {
                        Oscilloscope.ch2VoltageProbe = true;
                        getSetUp();
                    }
                }
            }
        }
    }
}
