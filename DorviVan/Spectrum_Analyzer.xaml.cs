/*
 * Builds the spectrum analyzer window's on-screen furniture and reacts to its controls. Every
 * popup menu is shown by adding it to mainGrid and hidden by removing it. hideMenus is the single
 * place that takes all of them down and resets the button highlights, and each opener calls it
 * first. Layout switches by swapping two groups of panels in and out of mainGrid. Channel and
 * probe choices are written into static fields on Oscilloscope and then applied through getSetUp.
 * Readouts are formatted from values shared with SignalGenerator and Oscilloscope, and closing the
 * window hands control back to Menu.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Input.StylusPlugIns;
using System.Printing;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;

namespace DorviVan
{
    public partial class SpectrumAnalyzer : Window
    {

        /// <summary>
        /// Lays out and fills eleven labels, 0 to 10, one per division of the frequency axis, with
        /// the span from startFrequency to stopFrequency cut into ten equal steps. Each label first
        /// gets a tenth of the screen width. When that tenth is narrow, only some labels keep a
        /// width and the rest get zero, so the text does not overlap.
        /// </summary>
        private void fillTheFreqLabels()
        {

            double spectrumScreenWidth1 = spectrumScreenWidth;
            // A negative width is clamped to zero. A tenth of zero then falls into the first
            // branch below, and every label ends up zero wide.
            if (spectrumScreenWidth1 < 0) { spectrumScreenWidth1 = 0; }
            double spectrumScreenWidth10 = spectrumScreenWidth1 / 10;
            // The panel holding the labels is made 60 wider than the screen width itself.
            stackPanelFreqDivlabels.Width = spectrumScreenWidth1 + 60;
            labelt0.Width =  spectrumScreenWidth10;
            labelt1.Width =  spectrumScreenWidth10;
            labelt2.Width =  spectrumScreenWidth10;
            labelt3.Width =  spectrumScreenWidth10;
            labelt4.Width =  spectrumScreenWidth10;
            labelt5.Width =  spectrumScreenWidth10;
            labelt6.Width =  spectrumScreenWidth10;
            labelt7.Width =  spectrumScreenWidth10;
            labelt8.Width =  spectrumScreenWidth10;
            labelt9.Width =  spectrumScreenWidth10;
            labelt10.Width =  spectrumScreenWidth10;

            // Thinning by division width w/10. Below 10, only label 0 shows, at 10 × w/10. Below
            // 20, labels 0, 5 and 10 show at 5 × w/10. Below 40, the even labels show at 2 × w/10.
            // At 40 or more, all eleven keep w/10. For example, a width of 300 gives 30, so labels
            // 0, 2, 4, 6, 8 and 10 each get 60 and the odd ones get 0.
            if (spectrumScreenWidth10 < 10)
            {
                // Each shown label is widened to span up to the next shown one. Set side by side
                // with the zero-width ones, every visible label then starts at its own division.
                spectrumScreenWidth10 = 10 * spectrumScreenWidth10;
                labelt0.Width =  spectrumScreenWidth10;
               
                labelt1.Width = 0;
                labelt2.Width = 0;
                labelt3.Width =0;
                labelt4.Width = 0;
                labelt5.Width = 0;
                labelt6.Width =0;
                labelt7.Width = 0;
                labelt8.Width = 0;
                labelt9.Width = 0;
                labelt10.Width = 0;
            }
            else if(spectrumScreenWidth10 < 20)
            {
                spectrumScreenWidth10 = 5 * spectrumScreenWidth10;
                labelt0.Width =  spectrumScreenWidth10;
                labelt1.Width = 0;
                labelt2.Width = 0;
                labelt3.Width = 0;
                labelt4.Width = 0;
                labelt5.Width = spectrumScreenWidth10;
                labelt6.Width = 0;
                labelt7.Width = 0;
                labelt8.Width =0;
                labelt9.Width = 0;
                labelt10.Width =spectrumScreenWidth10;
            }
            else if (spectrumScreenWidth10 < 40)
            {
                spectrumScreenWidth10 = 2 * spectrumScreenWidth10;
                labelt0.Width =spectrumScreenWidth10;
                labelt1.Width = 0;
                labelt2.Width = spectrumScreenWidth10;
                labelt3.Width = 0;
                labelt4.Width = spectrumScreenWidth10;
                labelt5.Width = 0;
                labelt6.Width = spectrumScreenWidth10;
                labelt7.Width = 0;
                labelt8.Width = spectrumScreenWidth10;
                labelt9.Width = 0;
                labelt10.Width = spectrumScreenWidth10;
            }

            // Step between labels, for example start 0 and stop 20000 give 2000. Label i is then
            // start + i × 2000, so label 5 reads 10000 before scaling. An inverted span gives a
            // negative step and falling labels.
            double freqDiv =  (stopFrequency -  startFrequency) / 10;
            string[] freqTHZ = new string[11];
            double[] f1 = new double[11];

            for (int i = 0; i < 11; i++)
            {
                f1[i] = startFrequency + i * freqDiv;
            }

            // Scales each value into a unit. A value of 1000 or more is divided by 1000 and marked
            // KHz, and if it is still 1000 or more it is divided again and marked MHz. For
            // example, 1,500,000 becomes 1500 then 1.5, shown as "1.5MHz", and 10000 becomes
            // "10.0KHz". Values below 1000, negatives included, stay in Hz.
            for (int i = 0; i < 11; i++)
            {
                freqTHZ[i] = "Hz";
                if (f1[i] >= 1000)
                {
                    freqTHZ[i] = "KHz";
                    f1[i] = f1[i] / 1000;
                    if (f1[i] >= 1000)
                    {
                        freqTHZ[i] = "MHz";
                        f1[i] = f1[i] / 1000;
                    }
                }
            }
            // One decimal place is always shown, so 999 prints as "999.0Hz".
            labelt0.Content = String.Format("{0:0.0}", f1[0]) + freqTHZ[0];
            labelt1.Content = String.Format("{0:0.0}", f1[1]) + freqTHZ[1];
            labelt2.Content = String.Format("{0:0.0}", f1[2]) + freqTHZ[2];
            labelt3.Content = String.Format("{0:0.0}", f1[3]) + freqTHZ[3];
            labelt4.Content = String.Format("{0:0.0}", f1[4]) + freqTHZ[4];
            labelt5.Content = String.Format("{0:0.0}", f1[5]) + freqTHZ[5];
            labelt6.Content = String.Format("{0:0.0}", f1[6]) + freqTHZ[6];
            labelt7.Content = String.Format("{0:0.0}", f1[7]) + freqTHZ[7];
            labelt8.Content = String.Format("{0:0.0}", f1[8]) + freqTHZ[8];
            labelt9.Content = String.Format("{0:0.0}", f1[9]) + freqTHZ[9];
            labelt10.Content = String.Format("{0:0.0}", f1[10]) + freqTHZ[10];

            return;
        }

        /// <summary>
        /// Runs on every size change of the window. It closes any open menu, and it re-runs
        /// resizeTheWindow unless SAwimdowSizeIsNormalizedAtTheStart was set. Because that flag is
        /// cleared straight after, it only skips the first size change that follows setting it.
        /// </summary>
        private void spectrumWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            hideMenus();
            if (SAwimdowSizeIsNormalizedAtTheStart == false) { resizeTheWindow(); }
            SAwimdowSizeIsNormalizedAtTheStart = false;
            // Both flags are raised on every resize so the plotting and mouse code know the
            // geometry changed. Nothing in this file clears them.
            SAwindowResizingIstakingPlaceForThePlotter = true;
            SAwindowResizingIstakingPlaceForTheMouse = true;
            return;
        }

        /// <summary>
        /// Takes the normal-layout panels out of mainGrid. Removing a child that is not present
        /// does nothing, so this is harmless when the normal layout is not showing.
        /// </summary>
        private void removeWindowStackPanels()
        {
            mainGrid.Children.Remove(borderChannelsEveryThing);
            mainGrid.Children.Remove(stackPanelFrequencyEverything);
            mainGrid.Children.Remove(borderUtility);
            mainGrid.Children.Remove(screenButtomRightBorder);
            mainGrid.Children.Remove(screenleftTopBorder);
            return;
        }

        private void addWindowStackPanels()
        {
            // Any measurement window that was opened is closed before the normal-layout panels
            // come back.
            if (spectrumMeasureWindowIsAdded) { measure.Close(); }


            // UIElementCollection.Add throws if the element is already a child. Each add* method
            // must therefore only run after its matching remove* method.
            mainGrid.Children.Add(borderChannelsEveryThing);
            mainGrid.Children.Add(stackPanelFrequencyEverything);
            mainGrid.Children.Add(borderUtility);
            mainGrid.Children.Add(screenButtomRightBorder);
            mainGrid.Children.Add(screenleftTopBorder);
            return;
        }

        /// <summary>
        /// Takes the resized-layout panels out, including the axis label panels. Menus are hidden
        /// first so no popup is left floating over the other layout.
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
            return;
        }

        /// <summary>
        /// Counterpart of removeResizedWindowStackPanels. It adds the same eight panels back in the
        /// same order, so later-added ones draw on top.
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
            return;
        }

        private void buttonCh1_Click(object sender, RoutedEventArgs e)
        {
            // hideMenus removes menuCh1 before it is added here. This keeps a second click from
            // adding the same element twice, which would throw. The white background marks the
            // open menu until hideMenus restores the on/off brush.
            hideMenus();
            mainGrid.Children.Add(menuCh1);
            buttonCh1.Background  = Brushes.White;
            return;
        }

        private void buttonCh2_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(menuCh2);
             buttonCh2.Background = Brushes.White;
             return;
        }       

        /// <summary>
        /// Clicking anywhere in the window with the left button dismisses whatever menu is open.
        /// </summary>
        private void spectrumWindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            hideMenus();
        }
        /// <summary>
        /// Closes every popup and undoes the highlight its button got when opened. Because Remove
        /// of an absent child does nothing, this can be called at any time and any number of times,
        /// which is why every opener calls it first.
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

            // Channel buttons go back to the on or off brush according to the shared Oscilloscope
            // channel state, not to a fixed colour.
            if (Oscilloscope.ch1On) { buttonCh1.Background = paint.getOnBrush(); }
            else { buttonCh1.Background = paint.getOffBrush(); }
            if (Oscilloscope.ch2On) { buttonCh2.Background = paint.getOnBrush(); }
            else { buttonCh2.Background = paint.getOffBrush(); }
        }

        private void files_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(filesUtility);
            files.Background = Brushes.White;
            return;
        }

        private void buttonResizedWindowOptions_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(menuResizedWindowOptions);
            displayResizedWindow.Background = Brushes.White;
            return;
        }

        private void textBoxNumberOfAveragesResizedWindow_TextChanged(object sender, TextChangedEventArgs e)
        {
            getNumberOfAveragesResizedWindow();
            return;
        }

        /// <summary>
        /// Parses the averages box. In history mode, "0", an empty box, "inf", "infinity", "INF" or
        /// "INFINITY" means history without limit, and so does a stored numberOfSamples of 257.
        /// Otherwise the text must be a whole number from 1 to Oscilloscope.maxNumberOfAveraging.
        /// Only a valid number reaches numberOfSamples and getSetUp.
        /// </summary>
        private void getNumberOfAveragesResizedWindow()
        {
            int minNumberOfAverages = 1;
            int maxNumberOfAverages = Oscilloscope.maxNumberOfAveraging;
            // The error text is built up front from the current box contents so that both the
            // range check and the catch block can show it.
            string wrongEntryError = "For the number of averages " + '"' + textBoxNumberOfAveragesResizedWindow.Text + '"' + "  is not a valid entry." + " Please enter a value between " +
                Convert.ToString(minNumberOfAverages) + "and " + Convert.ToString(maxNumberOfAverages) + " A blank space represents infinity for the history mode.";

            try
            {
                if (SAhistory == true)
                {
                    SAhistographForever = false;
                    if (textBoxNumberOfAveragesResizedWindow.Text == "0") { SAhistographForever = true; }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "") { SAhistographForever = true; }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "inf") { SAhistographForever = true; }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "infinity") { SAhistographForever = true; }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "INF") { SAhistographForever = true; }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "INFINITY") { SAhistographForever = true; }
                    if (numberOfSamples == 257) { SAhistographForever = true; }
                    // Writing "infinity" into the box raises TextChanged again when the text
                    // differs, re-entering this method. That second pass matches "infinity" and
                    // takes the same branch.
                    if (SAhistographForever == true) { textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString("infinity"); }
                }
                if(SAhistographForever == false)
                {
                    // Convert.ToInt16 throws a FormatException on text that is not a number and an
                    // OverflowException outside -32768 to 32767. For example, "abc" or "40000"
                    // both land in the catch block rather than the range check.
                    int v = Convert.ToInt16(textBoxNumberOfAveragesResizedWindow.Text);

                    // In range, the box turns dark green, numberOfSamples takes the value and
                    // getSetUp applies it. For example, "16" with a maximum of 64 is accepted.
                    if (v <= maxNumberOfAverages && v >= minNumberOfAverages)
                    {
                        textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.DarkGreen;
                        numberOfSamples = v;

                        getSetUp();
                    }
                    else
                    {
                        textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Red;
                        // While typing, an out-of-range value only turns red. Only when Enter was
                        // pressed is the message shown and the box put back to the last accepted
                        // numberOfSamples, which re-enters this method with a valid value.
                        if (numberOfAveragesEnterIsPressed)
                        {
                            MessageBox.Show(wrongEntryError, Title);
                            textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
                        }
                    }
                }
            }
            catch
            {
                // In history mode, any unparsable text becomes unlimited history. Outside it, the
                // box turns red, and the message appears only on Enter.
                if(SAhistory == true) { 
                    SAhistographForever = true;
                    textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString("infinity");
                }
                else
                {
                    textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Red;
                    if (numberOfAveragesEnterIsPressed) { MessageBox.Show(wrongEntryError, Title); }
                }
            }
        }

        private void textBoxNumberOfAveragesResizedWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // The flag is raised only around this call, so error boxes come up on Enter and never
            // on each keystroke handled by the TextChanged path.
            if (e.Key == Key.Return)
            {
                numberOfAveragesEnterIsPressed = true;
                getNumberOfAveragesResizedWindow();
                numberOfAveragesEnterIsPressed = false;
            }
            return;
        }

        private void Measurements_Click(object sender, RoutedEventArgs e)
        {
            // Only one measurement window is created while spectrumMeasureWindowIsAdded is set.
            // Later clicks do nothing.
            if (spectrumMeasureWindowIsAdded == false)
            {
                measure = new spectrumMeasurements();
                measure.Show();
                spectrumMeasureWindowIsAdded = true;
            }
            return;
        }

        /// <summary>
        /// Refreshes the F0 frequency and amplitude readouts for each channel that is on. It also
        /// stores the same text in ch1Freq/ch2Freq, ch1F0Voltage/ch2F0Voltage and the unit strings
        /// for other code to read.
        /// </summary>
        private void updateMeasurementsInfo()
        {
            if (Oscilloscope.ch1On)
            {
                double ch1Freq0 = SignalGenerator.ch1Frequency;
                // The base frequency is SignalGenerator's measured value. If this channel is the
                // reference and refFrequency is above 1, the reference replaces it. If the other
                // channel is the reference and found its frequency, this channel is scaled by the
                // ratio reference/other. For example, ch1 at 2000, ch2 at 1000 and a reference of
                // 1001 give 2002.
                if (Oscilloscope.ch1IsUsedAsTheRefFreq == true && Oscilloscope.refFrequency > 1) { ch1Freq0 = Oscilloscope.refFrequency; }
                if ((Oscilloscope.ch2IsUsedAsTheRefFreq == true) && (SignalGenerator.ch2CanNotFindFrequency == false) && Oscilloscope.refFrequency > 1) { ch1Freq0 = SignalGenerator.ch1Frequency * Oscilloscope.refFrequency/SignalGenerator.ch2Frequency; }

                string strFreq = "";
                LabelCh1Freq0.Content = "F0 (Hz)";
                ch1FreqUnit = " Hz";
                strFreq = String.Format("{0:0.0}", ch1Freq0);
                // Below 2 Hz the reading is "NA". Above 1e3 and 1e6 the value switches to KHz with
                // 4 decimals and MHz with 7 decimals, and the heading label follows. For example,
                // 2,500,000 shows "2.5000000" under "F0 (MHz)".
                if (ch1Freq0 < 2) { strFreq = "NA"; }
                if (ch1Freq0 > 1E3) { LabelCh1Freq0.Content = "F0 (KHz)"; strFreq = String.Format("{0:0.0000}", ch1Freq0 / 1E3); ch1FreqUnit = " KHz"; }
                if (ch1Freq0 > 1E6) { LabelCh1Freq0.Content = "F0 (MHz)"; strFreq = String.Format("{0:0.0000000}", ch1Freq0 / 1E6); ch1FreqUnit = " MHz"; }
                ch1Frequency.Content = strFreq;
                ch1Freq = strFreq;


                // Amplitude starts as ch1dBVRange minus ch1PeakAmplitude. Each unit flag is then
                // tested on its own in this order. dBu adds 2.21 and dBuV adds 120. VRMS turns dB
                // into linear 10^(x/20), so -20 gives 0.1. dBm50 adds 30 − 10·log10(50) ≈ 13.01,
                // and dBm600 adds 30 − 10·log10(600) ≈ 2.22.
                double ampdB = ch1dBVRange - ch1PeakAmplitude;
                if (dBuTrue) { ampdB = ampdB + 2.21; }
                if (dBuVTrue) { ampdB = ampdB + 120.0; }
                if (dBuWTrue) { ampdB = ampdB + 43.01; }
                if (VRMSTrue) { ampdB = Math.Pow(10, ampdB / 20); }
                if (dBm50True) { ampdB = ampdB + 30.0 - 10 * Math.Log10(50.0); }
                if (dBm600True) { ampdB = ampdB + 30.0 - 10 * Math.Log10(600.0); }             


                // The clip test compares rangeCh1 with the value after unit conversion, so it is
                // made in whichever unit is selected.
                if (ampdB > rangeCh1)
                {
                    ch1PeakVoltageLabel.Content = "clip";
                    ch1PeakVoltageLabel.Foreground = Brushes.Red;
                    ch1F0Voltage = "clip";
                }
                else
                {
                    ch1PeakVoltageLabel.Content = String.Format("{0:0.00}", ampdB);
                    ch1PeakVoltageLabel.Foreground = Brushes.Lime;
                    ch1F0Voltage = String.Format("{0:0.00}", ampdB);
                }
            }
            if (Oscilloscope.ch2On)
            {
                // Same derivation as channel 1, with the channel roles swapped.
                double ch2Freq0 = SignalGenerator.ch2Frequency;
                if (Oscilloscope.ch2IsUsedAsTheRefFreq == true && Oscilloscope.refFrequency > 1) { ch2Freq0 = Oscilloscope.refFrequency; }
                if ((Oscilloscope.ch1IsUsedAsTheRefFreq == true) && (SignalGenerator.ch1CanNotFindFrequency == false) && Oscilloscope.refFrequency > 1) { ch2Freq0 = SignalGenerator.ch2Frequency * Oscilloscope.refFrequency/SignalGenerator.ch1Frequency; }
                string strFreq = "";
                ch2FreqUnit = " Hz";
                LabelCh2Freq0.Content = "F0 (Hz)";
                strFreq = String.Format("{0:0.0}", ch2Freq0);
                // ch2Freq is set here and then overwritten further down by the same text that goes
                // to the label, "NA" and scaled units included.
                ch2Freq = String.Format("{0:0.0}", ch2Freq0);
                if (ch2Freq0 < 2) { strFreq = "NA"; }
                if (ch2Freq0 > 1E3) { LabelCh2Freq0.Content = "F0 (KHz)"; strFreq = String.Format("{0:0.0000}", ch2Freq0 / 1E3); ch2FreqUnit = " KHz"; }
                if (ch2Freq0 > 1E6) { LabelCh2Freq0.Content = "F0 (MHz)"; strFreq = String.Format("{0:0.0000000}", ch2Freq0 / 1E6); ch2FreqUnit = " MHz"; }
                ch2Frequency.Content = strFreq;
                ch2Freq = strFreq;


                // Same unit conversion chain and clip test as channel 1, using ch2dBVRange,
                // ch2PeakAmplitude and rangeCh2.
                double ampdB = ch2dBVRange - ch2PeakAmplitude;
                if (dBuTrue) { ampdB = ampdB + 2.21; }
                if (dBuVTrue) { ampdB = ampdB + 120.0; }
                if (dBuWTrue) { ampdB = ampdB + 43.01; }
                if (VRMSTrue) { ampdB = Math.Pow(10, ampdB / 20); }
                if (dBm50True) { ampdB = ampdB + 30.0 - 10 * Math.Log10(50.0); }
                if (dBm600True) { ampdB = ampdB + 30.0 - 10 * Math.Log10(600.0); }

                

                if (ampdB > rangeCh2)
                {
                    ch2PeakVoltageLabel.Content = "clip";
                    ch2PeakVoltageLabel.Foreground = Brushes.Red;
                    ch2F0Voltage = "clip";
                }
                else
                {
                    ch2PeakVoltageLabel.Content = String.Format("{0:0.00}", ampdB);
                    ch2PeakVoltageLabel.Foreground = Brushes.Lime;
                    ch2F0Voltage = String.Format("{0:0.00}", ampdB);
                }
                return;
            }
        }

        /// <summary>
        /// Re-applies the two channel colours SAch1C and SAch2C to every control tied to each
        /// channel. Call it after either colour changes.
        /// </summary>
        private void getColors()
        {
            getCh1Colors();
            getCh2Colors();
        }

        private void getCh1Colors()
        {
            // Each control gets its own new SolidColorBrush built from the same colour.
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
            return;
        }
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
            return;
        }

        /// <summary>
        /// The probe menu is removed as soon as the mouse leaves it.
        /// </summary>
        private void probeOption_MouseLeave(object sender, MouseEventArgs e)
        {
            mainGrid.Children.Remove(probeOptions);
            return;
        }

        private void buttonCh1Probe_Click(object sender, RoutedEventArgs e)
        {
            // The probe menu opens only while neither the scope nor the arbitrary generator is
            // being calibrated and channel 1 is on. Remove then Add keeps it from being added
            // twice, which would throw.
            if (Oscilloscope.scopeIsbeingcalibrated ==false  && ArbitraryGenerator.arbgenIsbeingcalibrated == false && Oscilloscope.ch1On )
            {
                mainGrid.Children.Remove(probeOptions);
                mainGrid.Children.Add(probeOptions);
                probeOptions.Visibility = Visibility.Visible;

                // In the normal layout the menu sits at a fixed margin. In the resized layout it
                // is placed 110 to the right of the channel 1 menu.
                if (SAwindowIsNormalized) { probeOptions.Margin = new Thickness(804, 112, 0, 0); }
                else { probeOptions.Margin = new Thickness(menuCh1.Margin.Left + 110, menuCh1.Margin.Top, 0, 0); }
                // ch1ProbeIsSelected tells the probe setting handlers which channel a chosen probe
                // setting applies to.
                ch1ProbeIsSelected = true;
            }
            return;
        }

        private void buttonCh2Probe_Click(object sender, RoutedEventArgs e)
        {
            // Same guards as for channel 1, checked against channel 2. Clearing ch1ProbeIsSelected
            // routes the next probe setting to channel 2.
            if (Oscilloscope.scopeIsbeingcalibrated ==false && ArbitraryGenerator.arbgenIsbeingcalibrated == false  && Oscilloscope.ch2On)
            {
                mainGrid.Children.Remove(probeOptions);
                mainGrid.Children.Add(probeOptions);
                probeOptions.Visibility = Visibility.Visible;

                if (SAwindowIsNormalized) { probeOptions.Margin = new Thickness(804, 320, 0, 0); }
                else { probeOptions.Margin = new Thickness(menuCh2.Margin.Left + 110, menuCh2.Margin.Top, 0, 0); }
                ch1ProbeIsSelected = false;
            }
        }

        private void buttonCh1VProbe_Click(object sender, RoutedEventArgs e)
        {
            // Sets channel 1 to a voltage probe, under the same calibration and channel-on guards
            // as the probe menu, then getSetUp applies it.
            if (Oscilloscope.scopeIsbeingcalibrated ==false && ArbitraryGenerator.arbgenIsbeingcalibrated == false && Oscilloscope.ch1On )
            {
                Oscilloscope.ch1VoltageProbe = true;
                getSetUp();
            }
            return;
        }

        private void buttonCh1AProbe_Click(object sender, RoutedEventArgs e)
        {
            // Same guards as the voltage choice. This clears ch1VoltageProbe for channel 1.
            if (Oscilloscope.scopeIsbeingcalibrated==false && ArbitraryGenerator.arbgenIsbeingcalibrated == false  && Oscilloscope.ch1On)
            {
                Oscilloscope.ch1VoltageProbe = false;
                getSetUp();
            }
            return;
        }

        private void buttonCh2VProbe_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false && Oscilloscope.ch2On)
            {
                Oscilloscope.ch2VoltageProbe = true;
                getSetUp();
            }
            return;
        }

        private void buttonCh2AProbe_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false && Oscilloscope.ch2On)
            {
                Oscilloscope.ch2VoltageProbe = false;
                getSetUp();
            }
            return;
        }

        /// <summary>
        /// Each probe setting button writes its fixed value, here 0.01, to the channel picked when
        /// the probe menu was opened, then calls getSetUp. Unlike the probe-type buttons, these
        /// apply without checking calibration or channel state.
        /// </summary>
        private void pp01_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 0.01; } else { Oscilloscope.ch2ProbeSetting = 0.01; }
            getSetUp();
            return;
        }

        private void pp02_Click(object sender, RoutedEventArgs e)
        { 
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 0.02; } else { Oscilloscope.ch2ProbeSetting = 0.02; }
            getSetUp();
            return;
        }

        private void pp05_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 0.05; } else { Oscilloscope.ch2ProbeSetting = 0.05; }
            getSetUp();
            return;
        }

        private void pp1_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 0.1; } else { Oscilloscope.ch2ProbeSetting = 0.1; }
            getSetUp();
            return;
        }

        private void pp2_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 0.2; } else { Oscilloscope.ch2ProbeSetting = 0.2; }
            getSetUp();
            return;
        }

        private void pp5_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 0.5; } else { Oscilloscope.ch2ProbeSetting = 0.5; }
            getSetUp();
            return;
        }

        private void p1_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 1.0; } else { Oscilloscope.ch2ProbeSetting = 1.0; }
            getSetUp();
            return;
        }

        private void p2_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 2.0; } else { Oscilloscope.ch2ProbeSetting = 2.0; }
            getSetUp();
            return;
        }

        private void p5_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 5.0; } else { Oscilloscope.ch2ProbeSetting = 5.0; }
            getSetUp();
            return;
        }

        /// <summary>
        /// For example, after the channel 2 probe button, this sets Oscilloscope.ch2ProbeSetting to
        /// 10.0.
        /// </summary>
        private void p10_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 10.0; } else { Oscilloscope.ch2ProbeSetting = 10.0; }
            getSetUp();
            return;
        }

        private void p20_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 20.0; } else { Oscilloscope.ch2ProbeSetting = 20.0; }
            getSetUp();
            return;
        }

        private void p50_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 50.0; } else { Oscilloscope.ch2ProbeSetting = 50.0; }
            getSetUp();
            return;
        }

        private void p100_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 100.0; } else { Oscilloscope.ch2ProbeSetting = 100.0; }
            getSetUp();
            return;
        }

        private void p200_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 200.0; } else { Oscilloscope.ch2ProbeSetting = 200.0; }
            getSetUp();
            return;
        }

        private void p500_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 500.0; } else { Oscilloscope.ch2ProbeSetting = 500.0; }
            getSetUp();
            return;
        }

        private void p1000_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected) { Oscilloscope.ch1ProbeSetting = 1000.0; } else { Oscilloscope.ch2ProbeSetting = 1000.0; }
            getSetUp();
            return;
        }

        /// <summary>
        /// Closing the window runs the shared teardown in getClosingSetUP.
        /// </summary>
        private void spectrumWindow_Closed(object sender, EventArgs e)
        {
            getClosingSetUP();
            return;
        }

        /// <summary>
        /// Tells Menu its setup must be rebuilt, resets the analyzer, takes m, spb and c out of
        /// mainGrid, and restores the normal layout. It then clears Menu.spectrum so other code
        /// sees the analyzer as closed.
        /// </summary>
        private void getClosingSetUP()
        {
            Menu.menuSetUpNeedsToBeChanged = true;
            reset();
            mainGrid.Children.Remove(m);
            mainGrid.Children.Remove(spb);
            mainGrid.Children.Remove(c);
            normalizeTheWindow();
            Menu.spectrum = false;
            // A full collection is requested right away once the window's state has been released.
            GC.Collect();
            return;
        }
        /// <summary>
        /// Runs when this window object is finalized and requests another collection.
        /// </summary>
        ~SpectrumAnalyzer()
        {
            GC.Collect();
        }
    }
}
