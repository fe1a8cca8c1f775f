/*
 * Builds the spectrum window's axis labels, pop-up menus, averages entry, peak readouts, channel
 * colours and probe selection. The window's screen size and the start and stop frequency, the
 * per-channel dB range and step, and one unit flag (dBu, dBuV, V RMS, dBm and so on) feed the code
 * that turns raw dB values into label and readout text. Pop-ups share the mainGrid children list:
 * hideMenus takes every pop-up off and resets the button colours, and each click handler calls it
 * before adding its own pop-up. Changes to the averages count, the probe type and the averaging
 * mode go through getSetUp.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Timers;
using CyUSB;
using System.Windows.Threading;
namespace DorroVex
{
    public partial class SpectrumAnalyzer : Window
    {
        //************************************       Volt/Div script      **************************************************************// 
        private void fillCh2VoltLabels()
        {
            // When channel 2 is off, the else branch blanks the text but keeps each label's
            // height, so the layout does not shift.
            if (Oscilloscope.ch2On)
            {
                //************ Volt Labels   ******************
                double verticalLabelSize = spectrumScreenHeight;
                // A screen height below zero is clamped so the label heights cannot go negative.
                if (verticalLabelSize < 0) verticalLabelSize = 0;
                // The screen spans ten vertical divisions, so each label gets a tenth of the
                // height. For example, a 400 pixel screen gives 40 per label.
                double heightParameter = verticalLabelSize / 10.0;
                // The 50 extra pixels in the panel height leave room for the unit label that sits
                // above the ten value labels.
                stackPanelCh2VoltDivLabels.Height = verticalLabelSize + 50.0;

                double[] ch2vTicks = new double[10];
                String[] ch2vUnits = new String[10];
                for (int i = 0; i < 10; i++)
                {
                    // Tick 0 is the top of the scale at ch2dBVRange, and each later tick is one
                    // ch2dBDiv lower. With a range of 0 and a step of 10, the ticks are 0, -10 …
                    // -90 dBV.
                    ch2vTicks[i] = ch2dBVRange - i * ch2dBDiv;
                    ch2vUnits[i] = "dBV";
                    // Each unit flag adds its fixed offset to the dBV value. The flags are tested
                    // in this order, so the dB offsets are applied before any V RMS conversion.
                    if (dBuTrue) { ch2vUnits[i] = "dBu"; ch2vTicks[i] = ch2vTicks[i] + 2.21; }
                    if (dBuVTrue) { ch2vUnits[i] = "dBuV"; ch2vTicks[i] = ch2vTicks[i] + 120; }
                    if (dBuWTrue) { ch2vUnits[i] = "dBu"; ch2vTicks[i] = ch2vTicks[i] + 43.01; }
                    if (VRMSTrue)
                    {
                        ch2vUnits[i] = "V";
                        // This turns dBV into volts as 10^(dB/20). For example, -20 dBV becomes
                        // 0.1 V.
                        ch2vTicks[i] = Math.Pow(10, ch2vTicks[i] / 20.0);
                    }
                    // This adds 30 dB and subtracts 10·log10(R) for the load. At 50 ohms that is
                    // about +13.01 dB, and at 600 ohms about +2.22 dB.
                    if (dBm50True) { ch2vTicks[i] = ch2vTicks[i] + 30.0 - 10.0 * Math.Log10(50.0); ch2vUnits[i] = "dBm"; }
                    if (dBm600True) { ch2vTicks[i] = ch2vTicks[i] + 30.0 - 10.0 * Math.Log10(600.0); ch2vUnits[i] = "dBm"; }
                    if (VRMSTrue)
                    {
                        // Small V RMS values are rescaled so that the one-decimal format still
                        // shows digits. 0.1 V becomes 100.0 mV, and -70 dBV (about 0.000316 V)
                        // becomes 0.316 mV and then 316.2 uV.
                        if (ch2vTicks[i] < 1)
                        {
                            ch2vUnits[i] = "mV";
                            ch2vTicks[i] = 1000 * ch2vTicks[i];
                            if (ch2vTicks[i] < 1)
                            {
                                ch2vUnits[i] = "uV";
                                ch2vTicks[i] = 1000 * ch2vTicks[i];
                            }
                        }
                    }
                }
                // The unit label joins the division unit, the coupling and the probe factor. The
                // coupling index 0 shows "DC" and 2 shows "AC", and any other index leaves the
                // previous text in place.
                if (Oscilloscope.acDcIndexCh2 == 0) labelUnitCh2.Content = Oscilloscope.ch2DivUnit + "DC" + Convert.ToString(Oscilloscope.ch2ProbeSetting) + "X";
                if (Oscilloscope.acDcIndexCh2 == 2) labelUnitCh2.Content = Oscilloscope.ch2DivUnit + "AC" + Convert.ToString(Oscilloscope.ch2ProbeSetting) + "X";
                // Each value is shown with one decimal place, followed by the unit chosen for that
                // tick.
                labelv0Ch2.Content = String.Format("{0:0.0}", ch2vTicks[0]) + ch2vUnits[0];
                labelv1Ch2.Content = String.Format("{0:0.0}", ch2vTicks[1]) + ch2vUnits[1];
                labelv2Ch2.Content = String.Format("{0:0.0}", ch2vTicks[2]) + ch2vUnits[2];
                labelv3Ch2.Content = String.Format("{0:0.0}", ch2vTicks[3]) + ch2vUnits[3];
                labelv4Ch2.Content = String.Format("{0:0.0}", ch2vTicks[4]) + ch2vUnits[4];
                labelv5Ch2.Content = String.Format("{0:0.0}", ch2vTicks[5]) + ch2vUnits[5];
                labelv6Ch2.Content = String.Format("{0:0.0}", ch2vTicks[6]) + ch2vUnits[6];
                labelv7Ch2.Content = String.Format("{0:0.0}", ch2vTicks[7]) + ch2vUnits[7];
                labelv8Ch2.Content = String.Format("{0:0.0}", ch2vTicks[8]) + ch2vUnits[8];
                labelv9Ch2.Content = String.Format("{0:0.0}", ch2vTicks[9]) + ch2vUnits[9];

                // With enough room, every label takes one division of height so that it lines up
                // with its grid line.
                labelUnitCh2.Height = heightParameter;
                labelv0Ch2.Height = heightParameter;
                labelv1Ch2.Height = heightParameter;
                labelv2Ch2.Height = heightParameter;
                labelv3Ch2.Height = heightParameter;
                labelv4Ch2.Height = heightParameter;
                labelv5Ch2.Height = heightParameter;
                labelv6Ch2.Height = heightParameter;
                labelv7Ch2.Height = heightParameter;
                labelv8Ch2.Height = heightParameter;

                // Below 14 pixels per division (a screen under 140 pixels), only the unit label
                // and label 5 stay visible. Each is six divisions tall, and a zero height hides
                // the other labels. For example, a 120 pixel screen gives 12 × 6 = 72 pixels each.
                if (heightParameter < 14)
                {
                    heightParameter = 6.0 * heightParameter;
                    labelUnitCh2.Height = heightParameter;
                    labelv0Ch2.Height = 0;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = 0;
                    labelv5Ch2.Height = heightParameter;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = 0;
                    labelv8Ch2.Height = 0;
                }
                else if (heightParameter < 28)
                {
                    heightParameter = 3.0 * heightParameter;
                    labelUnitCh2.Height = heightParameter;
                    labelv0Ch2.Height = 0;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = heightParameter;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = 0;
                    labelv5Ch2.Height = heightParameter;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = 0;
                    labelv8Ch2.Height = heightParameter;
                    labelv9Ch2.Height = 0;
                }
                else if (heightParameter < 55)
                {
                    heightParameter = 2.0 * heightParameter;
                    labelUnitCh2.Height = heightParameter;
                    labelv0Ch2.Height = 0;
                    labelv1Ch2.Height = heightParameter;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = heightParameter;
                    labelv4Ch2.Height = 0;
                    labelv5Ch2.Height = heightParameter;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = heightParameter;
                    labelv8Ch2.Height = 0;
                }

            }
            else
            {
                // Clearing only the Content leaves the heights set by the last layout, ready for
                // when channel 2 comes back on.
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
        /// Sizes and fills the eleven frequency labels along the horizontal axis. The label widths
        /// are thinned the same way as the volt labels, and the values are spread evenly between
        /// startFrequency and stopFrequency.
        /// </summary>
        private void fillTheFreqLabels() 
        {
            //************ Frequency Labels   ******************
            double horizantalLabelSize = spectrumScreenWidth;
            // A negative screen width is clamped to zero so the label widths stay valid. The name
            // heightParameter here holds a width.
            if (horizantalLabelSize < 0) horizantalLabelSize = 0;
            // Ten divisions across the screen give one label width per division. For example, a
            // 600 pixel screen gives 60 per label.
            double heightParameter = horizantalLabelSize / 10.0;
            // The 60 extra pixels in the panel width leave room for the last label (t10), which
            // sits past the tenth division.
            stackPanelFreqDivlabels.Width = horizantalLabelSize + 60.0;

            labelt0.Width = heightParameter;
            labelt1.Width = heightParameter;
            labelt2.Width = heightParameter;
            labelt3.Width = heightParameter;
            labelt4.Width = heightParameter;
            labelt5.Width = heightParameter;
            labelt6.Width = heightParameter;
            labelt7.Width = heightParameter;
            labelt8.Width = heightParameter;
            labelt9.Width = heightParameter;
            labelt10.Width = heightParameter;

            // Below 10 pixels per division only t0 stays visible, ten divisions wide. A zero width
            // hides the other labels.
            if (heightParameter < 10)
            {
                heightParameter = 10.0 * heightParameter;
                labelt0.Width = heightParameter;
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
            else if (heightParameter < 20)
            {
                heightParameter = 5.0 * heightParameter;
                labelt0.Width = heightParameter;
                labelt1.Width = 0;
                labelt2.Width = 0;
                labelt3.Width = 0;
                labelt4.Width = 0;
                labelt5.Width = heightParameter;
                labelt6.Width = 0;
                labelt7.Width = 0;
                labelt8.Width = 0;
                labelt9.Width = 0;
                labelt10.Width = heightParameter;
            }
            else if (heightParameter < 40)
            {
                heightParameter = 2.0 * heightParameter;
                labelt0.Width = heightParameter;
                labelt1.Width = 0;
                labelt2.Width = heightParameter;
                labelt3.Width = 0;
                labelt4.Width = heightParameter;
                labelt5.Width = 0;
                labelt6.Width = heightParameter;
                labelt7.Width = 0;
                labelt8.Width = heightParameter;
                labelt9.Width = 0;
                labelt10.Width = heightParameter;
            }

            //Here the frequency ticks are generated

            double frequencyResidual = (stopFrequency - startFrequency) / 10.0;

            String[] xTicksUnit = new String[11];
            double[] xTicksValue = new double[11];
            for (int i = 0; i < 11; i++) 
            { 
                // Tick i is start + i × (stop − start)/10. With a span from 0 to 20000 Hz, the
                // step is 2000, so t5 is 10000 Hz.
                xTicksValue[i] = startFrequency + i * frequencyResidual;
            }
            for (int i = 0; i < 11; i++)
            {
                xTicksUnit[i] = "Hz";
                // Values of 1000 or more are divided down to KHz, and values still at 1000 or more
                // after that go down to MHz. 10000 Hz shows as "10.0KHz", and 2,500,000 Hz as
                // "2.5MHz". Values below 1000, including negative ones, stay in Hz.
                if (xTicksValue[i] >= 1000.0)
                {
                    xTicksUnit[i] = "KHz";
                    xTicksValue[i] = xTicksValue[i] / 1000.0;
                    if (xTicksValue[i] >= 1000.0) { xTicksUnit[i] = "MHz"; xTicksValue[i] = xTicksValue[i] / 1000.0; }
                }
            }
            labelt0.Content = String.Format("{0:0.0}", xTicksValue[0]) + xTicksUnit[0];
            labelt1.Content = String.Format("{0:0.0}", xTicksValue[1]) + xTicksUnit[1];
            labelt2.Content = String.Format("{0:0.0}", xTicksValue[2]) + xTicksUnit[2];
            labelt3.Content = String.Format("{0:0.0}", xTicksValue[3]) + xTicksUnit[3];
            labelt4.Content = String.Format("{0:0.0}", xTicksValue[4]) + xTicksUnit[4];
            labelt5.Content = String.Format("{0:0.0}", xTicksValue[5]) + xTicksUnit[5];
            labelt6.Content = String.Format("{0:0.0}", xTicksValue[6]) + xTicksUnit[6];
            labelt7.Content = String.Format("{0:0.0}", xTicksValue[7]) + xTicksUnit[7];
            labelt8.Content = String.Format("{0:0.0}", xTicksValue[8]) + xTicksUnit[8];
            labelt9.Content = String.Format("{0:0.0}", xTicksValue[9]) + xTicksUnit[9];
            labelt10.Content = String.Format("{0:0.0}", xTicksValue[10]) + xTicksUnit[10];

        }

        //*************************************   Menu Script  ********************************************//

        private void spectrumWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Any open pop-up is closed first, because its position is set for the old window
            // size.
            hideMenus();
            //***** We adjust the menu configurations here
            if (!SAwimdowSizeIsNormalizedAtTheStart) resizeTheWindow();
            SAwimdowSizeIsNormalizedAtTheStart = false;

            //********* Mark that we are in the middle of a resizing operation so the graphs know not to re-do their calculations
            SAwindowResizingIstakingPlaceForThePlotter = true;
            // Both flags stay set after this handler; the plotter and the mouse handling read
            // them.
            SAwindowResizingIstakingPlaceForTheMouse = true;
        }

        /// <summary>
        /// Takes the full-size window's panels and borders out of mainGrid. It pairs with
        /// addWindowStackPanels when switching between the two layouts.
        /// </summary>
        private void removeWindowStackPanels()
        {
            mainGrid.Children.Remove(stackPanelChannelsEveryThing);
            mainGrid.Children.Remove(stackPanelFrequencyEverything);
            mainGrid.Children.Remove(borderUtility);
            mainGrid.Children.Remove(screenButtomRightBorder);
            mainGrid.Children.Remove(screenleftTopBorder);
        }
        private void addWindowStackPanels()
        {
            // If the measurements window is open, it is closed before the full-size layout is
            // restored.
            if (spectrumMeasureWindowIsAdded)
            {
                measure.Close();
            }
            // WPF does not allow an element to be added to a panel twice, so these adds need
            // removeWindowStackPanels to have run since the last add.
            mainGrid.Children.Add(stackPanelChannelsEveryThing);
            mainGrid.Children.Add(stackPanelFrequencyEverything);
            mainGrid.Children.Add(borderUtility);
            mainGrid.Children.Add(screenButtomRightBorder);
            mainGrid.Children.Add(screenleftTopBorder);
        }
        /// <summary>
        /// Closes the pop-ups and takes the resized layout's panels and axis label stacks out of
        /// mainGrid. It pairs with addResizedWindowStackPanels.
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
        /// These panels need to be off mainGrid when this runs, so a call to
        /// removeResizedWindowStackPanels has to come first.
        /// </summary>
        private void addResizedWindowStackPanels()
        {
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
        /// hideMenus runs first so that menuCh1 is not already a child when it is added again.
        /// Adding it last puts it above the earlier grid children.
        /// </summary>
        private void buttonCh1_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(menuCh1);
            // The white background marks the button whose menu is open; hideMenus restores the
            // normal colour.
            buttonCh1.Background = Brushes.White;
        }

        private void buttonCh2_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(menuCh2);
            buttonCh2.Background = Brushes.White;
        }
        private void spectrumWindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            hideMenus();
        }
        /// <summary>
        /// Removing a pop-up that is not currently shown does nothing, so this can be called at any
        /// time. Every handler that opens a pop-up calls it first.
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

            // The channel buttons go back to the on or off brush that matches the channel state,
            // which clears any white highlight from an open menu.
            if (Oscilloscope.ch1On)
            {
                buttonCh1.Background = paint.getOnBrush();
            }
            else
            {
                buttonCh1.Background = paint.getOffBrush();
            }

            if (Oscilloscope.ch2On)
            {
                buttonCh2.Background = paint.getOnBrush();
            }
            else
            {
                buttonCh2.Background = paint.getOffBrush();
            }
        }

        /// <summary>
        /// Opens the file pop-up in the same way as the channel menus: close the others, add this
        /// one, and highlight its button.
        /// </summary>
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

       

        
        //*********************************   Textboxes   **********************************//
        private void textBoxNumberOfAveragesResizedWindow_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Not in peak hold, as the main box (getSetUp writes the count into both boxes then).
            if (!peakHold) getNumberOfAveragesResizedWindow();
        }
        private void getNumberOfAveragesResizedWindow()
        {
            // The valid count runs from 1 up to the oscilloscope's maximum averaging count.
            int minSAsamples = 1;
            int maxSAsamples = Oscilloscope.maxNumberOfAveraging;

            string message = "For the number of averages \"" + textBoxNumberOfAveragesResizedWindow.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(minSAsamples) + "and " + Convert.ToString(maxSAsamples) + " A blank space represents infinity for the history mode.";


            try
            {
                // In history mode, "0", an empty box, the four listed spellings of infinity, or a
                // stored count of 257 switch on endless accumulation. The box is then rewritten as
                // "infinity". Outside history mode, SAhistographForever keeps its last value.
                if (SAhistory)
                {
                    SAhistographForever = false;
                    if (textBoxNumberOfAveragesResizedWindow.Text == "0") SAhistographForever = true;
                    if (textBoxNumberOfAveragesResizedWindow.Text == "") SAhistographForever = true;
                    if (textBoxNumberOfAveragesResizedWindow.Text == "inf") SAhistographForever = true;
                    if (textBoxNumberOfAveragesResizedWindow.Text == "infinity") SAhistographForever = true;
                    if (textBoxNumberOfAveragesResizedWindow.Text == "INF") SAhistographForever = true;
                    if (textBoxNumberOfAveragesResizedWindow.Text == "INFINITY") SAhistographForever = true;
                    if (numberOfSamples == 257) SAhistographForever = true;
                    if (SAhistographForever) textBoxNumberOfAveragesResizedWindow.Text = "infinity";
                }

                if (!SAhistographForever)
                {
                    // Convert.ToInt16 throws on non-numeric text and on values outside the Int16
                    // range, such as "abc" or "40000". Either case jumps to the catch block.
                    int temp = Convert.ToInt16(textBoxNumberOfAveragesResizedWindow.Text);
                    // A count in range is stored and applied straight away through getSetUp, and
                    // green text shows it was accepted. For example, "12" becomes numberOfSamples
                    // = 12 if the maximum is at least 12.
                    if (temp <= maxSAsamples && temp >= minSAsamples)
                    {
                        textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.DarkGreen;
                        numberOfSamples = temp;
                        getSetUp();

                    }
                    else
                    {
                        // Red text marks a number out of range while the user is still typing. The
                        // message and the reset to the last good count only happen when Enter is
                        // pressed.
                        textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Red;

                        if (numberOfAveragesEnterIsPressed)
                        {
                            MessageBox.Show(message, this.Title);
                            textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
                        }
                    }
                }
            }
            catch
            {
                // In history mode, any text that cannot be parsed is treated as infinity.
                // Otherwise the text is marked red, with the message shown only on Enter.
                if (SAhistory) { SAhistographForever = true; textBoxNumberOfAveragesResizedWindow.Text = "infinity"; }
                else
                {
                    textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Red;

                    if (numberOfAveragesEnterIsPressed)
                    {
                        MessageBox.Show(message, this.Title);

                    }
                }
            }
        }

        /// <summary>
        /// Enter raises the flag only for the length of one validation call, so error dialogs
        /// appear on Enter and not on every keystroke through TextChanged.
        /// </summary>
        private void textBoxNumberOfAveragesResizedWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                numberOfAveragesEnterIsPressed = true;
                getNumberOfAveragesResizedWindow();
                numberOfAveragesEnterIsPressed = false;
            }
        }

        //***********************************   Measurements  ***********************************//
        private void Measurements_Click(object sender, RoutedEventArgs e)
        {
            // The spectrumMeasureWindowIsAdded flag keeps a second measurements window from being
            // created while one is recorded as open.
            if (!spectrumMeasureWindowIsAdded)
            {
                measure = new spectrumMeasurements();
                measure.Show();
                spectrumMeasureWindowIsAdded = true;
            }
        }
        /// <summary>
        /// Works out the peak frequency and peak amplitude text for each active channel. It shows
        /// them on the readout labels and also keeps them in string fields together with their
        /// frequency units.
        /// </summary>
        private void updateMeasurementsInfo()
        {
            if (Oscilloscope.ch1On)
            {
                double ch1PeakFreqForCount = SignalGenerator.ch1Frequency;
                // When channel 1 is the reference, a reference frequency above 1 Hz replaces the
                // measured frequency directly.
                if (Oscilloscope.ch1IsUsedAsTheRefFreq && Oscilloscope.refFrequency > 1) ch1PeakFreqForCount = Oscilloscope.refFrequency;
                // When channel 2 is the reference and its frequency was found, channel 1 is scaled
                // by ref/ch2. For example, measured values of 1002 and 501 Hz with a 500 Hz
                // reference give 1002 × 500 / 501 = 1000 Hz.
                if (Oscilloscope.ch2IsUsedAsTheRefFreq && (!SignalGenerator.ch2CanNotFindFrequency) && (Oscilloscope.refFrequency > 1)) ch1PeakFreqForCount = SignalGenerator.ch1Frequency * Oscilloscope.refFrequency / SignalGenerator.ch2Frequency;

                String frequency = "";
                LabelCh1Freq0.Content = "F0 (Hz)";
                ch1FreqUnit = " Hz";
                frequency = String.Format("{0:0.0}", ch1PeakFreqForCount);
                // Below 2 Hz the text is "NA". Above 1000 Hz it switches to KHz with four
                // decimals, and above 1 MHz to MHz with seven decimals. For example, 1,234,567 Hz
                // shows as "1.2345670" MHz.
                if (ch1PeakFreqForCount < 2) frequency = "NA";
                if (ch1PeakFreqForCount > 1000.0)
                {
                    LabelCh1Freq0.Content = "F0 (KHz)";
                    frequency = String.Format("{0:0.0000}", (ch1PeakFreqForCount / 1000));
                    ch1FreqUnit = " KHz";
                }
                if (ch1PeakFreqForCount > 1000000.0)
                {
                    LabelCh1Freq0.Content = "F0 (MHz)";
                    frequency = String.Format("{0:0.0000000}", (ch1PeakFreqForCount / 1000000.0));
                    ch1FreqUnit = " MHz";
                }
                ch1Frequency.Content = frequency;
                ch1Freq = frequency;
                // The peak is stored as a dB distance below the top of the range, so subtracting
                // it from ch1dBVRange gives dBV. For example, a range of 0 and a stored value of
                // 20 give -20 dBV.
                double ch1PeakAmp = ch1dBVRange - ch1PeakAmplitude;

                // These are the same unit offsets and V RMS conversion that the axis labels use,
                // but the readout has no mV or uV rescaling.
                if (dBuTrue) ch1PeakAmp = ch1PeakAmp + 2.21;
                if (dBuVTrue) ch1PeakAmp = ch1PeakAmp + 120.0;
                if (dBuWTrue) ch1PeakAmp = ch1PeakAmp + 43.01;
                if (VRMSTrue) ch1PeakAmp = Math.Pow(10, ch1PeakAmp / 20.0);
                if (dBm50True) ch1PeakAmp = ch1PeakAmp + 30.0 - 10.0 * Math.Log10(50.0);
                if (dBm600True) ch1PeakAmp = ch1PeakAmp + 30.0 - 10.0 * Math.Log10(600.0);

                // The clip test compares the value after unit conversion with rangeCh1, so
                // rangeCh1 has to be in the selected unit.
                if (ch1PeakAmp > rangeCh1)
                {
                    ch1PeakVoltageLabel.Content = "clip";
                    ch1PeakVoltageLabel.Foreground = System.Windows.Media.Brushes.Red;
                    ch1F0Voltage = "clip";
                }
                else
                {
                    ch1PeakVoltageLabel.Content = String.Format("{0:0.00}", ch1PeakAmp);
                    ch1PeakVoltageLabel.Foreground = System.Windows.Media.Brushes.Lime;
                    ch1F0Voltage = String.Format("{0:0.00}", ch1PeakAmp);
                }
            }

            if (Oscilloscope.ch2On)
            {
                double ch2PeakFreqForCount = SignalGenerator.ch2Frequency;
                if (Oscilloscope.ch2IsUsedAsTheRefFreq && Oscilloscope.refFrequency > 1) ch2PeakFreqForCount = Oscilloscope.refFrequency;
                // Channel 2 mirrors channel 1. Its frequency is replaced by the reference when it
                // is the reference channel, or scaled by ref/ch1 when channel 1 is the reference.
                if (Oscilloscope.ch1IsUsedAsTheRefFreq && (!SignalGenerator.ch1CanNotFindFrequency) && (Oscilloscope.refFrequency > 1)) ch2PeakFreqForCount = SignalGenerator.ch2Frequency * Oscilloscope.refFrequency / SignalGenerator.ch1Frequency;

                String frequency = "";
                ch2FreqUnit = " Hz";
                LabelCh2Freq0.Content = "F0 (Hz)";
                frequency = String.Format("{0:0.0}", ch2PeakFreqForCount);
                ch2Freq = String.Format("{0:0.0}", ch2PeakFreqForCount);
                if (ch2PeakFreqForCount < 2) frequency = "NA";
                if (ch2PeakFreqForCount > 1000.0)
                {
                    LabelCh2Freq0.Content = "F0 (KHz)";
                    frequency = String.Format("{0:0.0000}", (ch2PeakFreqForCount / 1000));
                    ch2FreqUnit = " KHz";
                }
                if (ch2PeakFreqForCount > 1000000.0)
                {
                    LabelCh2Freq0.Content = "F0 (MHz)";
                    frequency = String.Format("{0:0.0000000}", (ch2PeakFreqForCount / 1000000.0));
                    ch2FreqUnit = " MHz";
                }
                ch2Frequency.Content = frequency;
                ch2Freq = frequency;
                // As for channel 1, the dBV value is the top of the range minus the stored peak
                // distance, and it is then converted to the selected unit.
                double ch2PeakAmp = ch2dBVRange - ch2PeakAmplitude;

                if (dBuTrue) ch2PeakAmp = ch2PeakAmp + 2.21;
                if (dBuVTrue) ch2PeakAmp = ch2PeakAmp + 120.0;
                if (dBuWTrue) ch2PeakAmp = ch2PeakAmp + 43.01;
                if (VRMSTrue) ch2PeakAmp = Math.Pow(10, ch2PeakAmp / 20.0);
                if (dBm50True) ch2PeakAmp = ch2PeakAmp + 30.0 - 10.0 * Math.Log10(50.0);
                if (dBm600True) ch2PeakAmp = ch2PeakAmp + 30.0 - 10.0 * Math.Log10(600.0);


                // Values above rangeCh2 are shown as a red "clip". Otherwise the value is shown in
                // lime with two decimals and copied into ch2F0Voltage.
                if (ch2PeakAmp > rangeCh2)
                {
                    ch2PeakVoltageLabel.Content = "clip";
                    ch2PeakVoltageLabel.Foreground = System.Windows.Media.Brushes.Red;
                    ch2F0Voltage = "clip";
                }
                else
                {
                    ch2PeakVoltageLabel.Content = String.Format("{0:0.00}", ch2PeakAmp);
                    ch2PeakVoltageLabel.Foreground = System.Windows.Media.Brushes.Lime;
                    ch2F0Voltage = String.Format("{0:0.00}", ch2PeakAmp);
                }

            }
        }


        /// <summary>
        /// Gives every control tied to a channel that channel's colour, so the buttons, axis labels
        /// and controls match the traces.
        /// </summary>
        private void getColors()
        {
            getCh1Colors();
            getCh2Colors();
        }
        private void getCh1Colors()
        {
            // A new SolidColorBrush is built from SAch1C for each control, so each control gets
            // its own brush.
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
        private void getCh2Colors()
        {
            // Applies SAch2C to the channel 2 controls, mirroring getCh1Colors.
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

        //*********************************  Probe attenuator setting  ***************************//
        private void probeOption_MouseLeave(object sender, MouseEventArgs e)
        {
            // The probe pop-up closes as soon as the pointer leaves it.
            mainGrid.Children.Remove(probeOptions);
        }

        private void buttonCh1Probe_Click(object sender, RoutedEventArgs e)
        {
            // The probe menu is blocked during scope or arbitrary generator calibration, and while
            // channel 1 is off.
            if ((!Oscilloscope.scopeIsbeingcalibrated) && (!ArbitraryGenerator.arbgenIsbeingcalibrated) && (Oscilloscope.ch1On))
            {
                // Removing before adding keeps the pop-up from being a child twice and moves it to
                // the top of the grid's drawing order.
                mainGrid.Children.Remove(probeOptions);
                mainGrid.Children.Add(probeOptions);
                probeOptions.Visibility = Visibility.Visible;

                // In the normalized window, the pop-up has a fixed position. Otherwise it sits 110
                // pixels to the right of the channel 1 menu, level with the menu's top.
                if (SAwindowIsNormalized)
                {
                    probeOptions.Margin = new Thickness(804.0, 112.0, 0.0, 0.0);
                }
                else
                {
                    probeOptions.Margin = new Thickness((menuCh1.Margin.Left + 110), (menuCh1.Margin.Top), 0.0, 0.0);
                }

                // One probeOptions pop-up serves both channels; ch1ProbeIsSelected records which
                // channel it was opened for.
                ch1ProbeIsSelected = true;
            }

        }
        private void buttonCh2Probe_Click(object sender, RoutedEventArgs e)
        {
            // The channel 2 probe menu has the same guard as channel 1, but it checks whether
            // channel 2 is on.
            if ((!Oscilloscope.scopeIsbeingcalibrated) && (!ArbitraryGenerator.arbgenIsbeingcalibrated) && (Oscilloscope.ch2On))
            {
                mainGrid.Children.Remove(probeOptions);
                mainGrid.Children.Add(probeOptions);
                probeOptions.Visibility = Visibility.Visible;

                if (SAwindowIsNormalized)
                {
                    // The fixed position for the normalized window matches channel 1's x but sits
                    // lower, beside the channel 2 menu.
                    probeOptions.Margin = new Thickness(804.0, 320.0, 0.0, 0.0);
                }
                else
                {
                    probeOptions.Margin = new Thickness( (menuCh2.Margin.Left + 110), (menuCh2.Margin.Top), 0.0, 0.0);
                }

                // Clearing the flag tells the shared pop-up that it now serves channel 2.
                ch1ProbeIsSelected = false;
            }

        }
        /// <summary>
        /// Marks channel 1's probe as a voltage probe. getSetUp then applies the change, under the
        /// same calibration and channel-on guard as the menu.
        /// </summary>
        private void buttonCh1VProbe_Click(object sender, RoutedEventArgs e)
        {
            if ((!Oscilloscope.scopeIsbeingcalibrated) && (!ArbitraryGenerator.arbgenIsbeingcalibrated) && (Oscilloscope.ch1On))
            {
                Oscilloscope.ch1VoltageProbe = true;
                getSetUp();
            }

        }
        /// <summary>
        /// Marks channel 1's probe as a non-voltage probe, and getSetUp applies the change.
        /// </summary>
        private void buttonCh1AProbe_Click(object sender, RoutedEventArgs e)
        {
            if ((!Oscilloscope.scopeIsbeingcalibrated) && (!ArbitraryGenerator.arbgenIsbeingcalibrated) && (Oscilloscope.ch1On))
            {
                Oscilloscope.ch1VoltageProbe = false;
                getSetUp();
            }
        }
        /// <summary>
        /// Marks channel 2's probe as a voltage probe, under the same calibration and channel-on
        /// guard, and getSetUp applies the change.
        /// </summary>
        private void buttonCh2VProbe_Click(object sender, RoutedEventArgs e)
        {
            if ((!Oscilloscope.scopeIsbeingcalibrated) && (!ArbitraryGenerator.arbgenIsbeingcalibrated) && (Oscilloscope.ch2On))
            {
                Oscilloscope.ch2VoltageProbe = true;
                getSetUp();
            }
        }

    }
}
