/*
 * Keeps the scope window's readouts and layout in step with the instrument state. It sizes and
 * fills the channel 2 volt labels and the time labels along the screen edges, swaps two sets of
 * panels in mainGrid for the normal and resized layouts, and opens or closes popup menus by adding
 * them to or removing them from mainGrid. Every menu handler calls hideMenus before adding its own
 * menu, so at most one popup sits in the grid and no element is added while it already has a
 * parent, which WPF rejects with an exception. The averaging and bandwidth text boxes are checked
 * on each edit but show an error dialog only when Enter is pressed, and each valid entry is
 * mirrored into the matching normal-window box before getSetUp is called. updateMeasurementsInfo
 * turns raw channel minimum, peak and frequency values into formatted min, max, peak-to-peak and
 * F0 labels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Input;
using CyUSB;
using System.Printing;
using System.Windows.Xps;
using System.Windows.Markup;

namespace DorroVex
{
     public partial class Oscilloscope : Window
     {
        /// <summary>
        /// Labels the nine channel 2 grid lines from top to bottom and sizes them to line up with
        /// the eight vertical divisions. The top value comes from the volts per division and the
        /// channel's DC position. With scopeScreenHeight 400, a scale of 1 per division and
        /// ch2DCPosition 200, zero is 8*1*(200-200)/400 = 0 and baseline is 4, so the labels read
        /// 4.0 down to -4.0. With ch2DCPosition 100, zero is 2 and they read 2.0 down to -6.0.
        /// </summary>
        private void fillCh2VoltLabels() 
         {
	        if(ch2On)
            {
                double screenHeight = scopeScreenHeight;
                if (screenHeight < 0) screenHeight = 0;
		        // hg is the height of one of the eight divisions, so a 400 pixel screen gives 50
		        // per label; the panel is made 50 pixels taller than the screen.
		        double hg = screenHeight / 8;
                stackPanelCh2VoltDivLabels.Height = screenHeight + 50;
                double zero = 8 * ch2VerticalScalePerDiv * ((scopeScreenHeight / 2) - OscilloscopeMouse.ch2DCPosition) / scopeScreenHeight;
                double baseline = 4 * ch2VerticalScalePerDiv - zero;
                // Only index 0 (DC) and index 2 (AC) rewrite the unit text, as the unit, the
                // coupling and the probe factor, for example ch2DivUnit followed by DC10X for a
                // 10X probe. Any other index leaves the previous text in place.
                if (acDcIndexCh2 == 0) labelUnitCh2.Content = ch2DivUnit + "DC" + Convert.ToString(ch2ProbeSetting) + "X" ;
                if (acDcIndexCh2 == 2) labelUnitCh2.Content = ch2DivUnit + "AC" + Convert.ToString(ch2ProbeSetting) + "X" ;
		        // Each label is baseline minus its index times the scale, shown with one decimal,
		        // so label n sits n divisions below the top line.
		        labelv0Ch2.Content = String.Format("{0:0.0}", baseline);
                labelv1Ch2.Content = String.Format("{0:0.0}", baseline - ch2VerticalScalePerDiv);
                labelv2Ch2.Content = String.Format("{0:0.0}", baseline - 2 * ch2VerticalScalePerDiv);
                labelv3Ch2.Content = String.Format("{0:0.0}", baseline - 3 * ch2VerticalScalePerDiv);
                labelv4Ch2.Content = String.Format("{0:0.0}", baseline - 4 * ch2VerticalScalePerDiv);
                labelv5Ch2.Content = String.Format("{0:0.0}", baseline - 5 * ch2VerticalScalePerDiv);
                labelv6Ch2.Content = String.Format("{0:0.0}", baseline - 6 * ch2VerticalScalePerDiv);
                labelv7Ch2.Content = String.Format("{0:0.0}", baseline - 7 * ch2VerticalScalePerDiv);
                labelv8Ch2.Content = String.Format("{0:0.0}", baseline - 8 * ch2VerticalScalePerDiv);
                // The top label and the unit label share the first division, half each, and labels
                // 1 to 7 get one division each, so the heights add up to eight divisions.
                // labelv8's height is not set anywhere in this method.
                labelv0Ch2.Height = hg / 2;
                labelUnitCh2.Height = hg / 2;
                labelv1Ch2.Height = hg;
                labelv2Ch2.Height = hg;
                labelv3Ch2.Height = hg;
                labelv4Ch2.Height = hg;
                labelv5Ch2.Height = hg;
                labelv6Ch2.Height = hg;
                labelv7Ch2.Height = hg;
		        // Short screens hide labels by giving them zero height, and the labels that stay
		        // absorb the space so the total is still eight divisions. Below 14 pixels per
		        // division (a screen under 112) only the top value and label v4 remain, each
		        // spanning four divisions: a 96 pixel screen gives hg 12 and heights of 48 and 48.
		        if(hg<14)
		        {
			        hg = 4 * hg ;
			        labelv0Ch2.Height = hg;
			        labelUnitCh2.Height = 0;
			        labelv1Ch2.Height = 0;
			        labelv2Ch2.Height = 0;
			        labelv3Ch2.Height = 0;
			        labelv4Ch2.Height = hg;
			        labelv5Ch2.Height = 0;
			        labelv6Ch2.Height = 0;
			        labelv7Ch2.Height = 0;
			        return;
		        }
                else if (hg < 28)
		        {
			        hg = 4 * hg;
			        labelv0Ch2.Height = hg/2;
			        labelUnitCh2.Height = hg/2;
			        labelv1Ch2.Height = 0;
			        labelv2Ch2.Height = 0;
			        labelv3Ch2.Height = 0;
			        labelv4Ch2.Height = hg;
			        labelv5Ch2.Height = 0;
			        labelv6Ch2.Height = 0;
			        labelv7Ch2.Height = 0;
			        return;
		        }
                else if (hg < 55)
		        {
			        hg = 2 * hg ;
			        labelv0Ch2.Height = hg/2;
			        labelUnitCh2.Height = hg/2;
			        labelv1Ch2.Height = 0;
			        labelv2Ch2.Height = hg;
			        labelv3Ch2.Height = 0;
			        labelv4Ch2.Height = hg;
			        labelv5Ch2.Height = 0;
			        labelv6Ch2.Height = hg;
			        labelv7Ch2.Height = 0;
		        }

	        }
            else
            {
                // With channel 2 off, the labels are emptied, but their heights are not touched,
                // so the column keeps its layout.
                labelv0Ch2.Content = "";
                labelv1Ch2.Content = "";
                labelv2Ch2.Content = "";
                labelv3Ch2.Content = "";
                labelv4Ch2.Content = "";
                labelv5Ch2.Content = "";
                labelv6Ch2.Content = "";
                labelv7Ch2.Content = "";
                labelv8Ch2.Content = "";
                labelUnitCh2.Content = "";
            }
        }
        /// <summary>
        /// Sizes and fills the eleven time labels under the screen, one per vertical grid line. The
        /// width is split into ten divisions. As with the volt labels, narrow screens hide labels
        /// by giving them zero width, and the remaining labels widen so the total stays ten
        /// divisions.
        /// </summary>
        private void fillTheTimeLabels()
         {
             double screenWidth = scopeScreenWidth;
             if (screenWidth < 0) screenWidth = 0;
             double hg = screenWidth / 10;
             stackPanelTimeDivlabels.Width = screenWidth + 50;
             // Only t0 to t9 take part in the spacing; labelt10's width is never set here.
             labelt0.Width = hg;
             labelt1.Width = hg;
             labelt2.Width = hg;
             labelt3.Width = hg;
             labelt4.Width = hg;
             labelt5.Width = hg;
             labelt6.Width = hg;
             labelt7.Width = hg;
             labelt8.Width = hg;
             labelt9.Width = hg;
             // Under 10 pixels per division only t0 stays, spanning the whole width. Under 20, t0
             // and t5 each span five divisions, so hg 15 gives 75 and 75. Under 40, the even
             // labels each span two divisions. From 40 up, every label keeps one division.
             if (hg < 10)
             {  hg = 10 * hg;
                labelt0.Width = hg;
                labelt1.Width = 0;
                labelt2.Width = 0;
                labelt3.Width = 0;
                labelt4.Width = 0;
                labelt5.Width = 0;
                labelt6.Width = 0;
                labelt7.Width = 0;
                labelt8.Width = 0;
                labelt9.Width = 0;
             }
             else if (hg < 20)
             {   hg = 5 * hg;
                 labelt0.Width = hg;
                 labelt1.Width = 0;
                 labelt2.Width = 0;
                 labelt3.Width = 0;
                 labelt4.Width = 0;
                 labelt5.Width = hg;
                 labelt6.Width = 0;
                 labelt7.Width = 0;
                 labelt8.Width = 0;
                 labelt9.Width = 0;
             }
             else if (hg < 40)
            {    hg = 2 * hg;
                 labelt0.Width = hg;
                 labelt1.Width = 0;
                 labelt2.Width = hg;
                 labelt3.Width = 0;
                 labelt4.Width = hg;
                 labelt5.Width = 0;
                 labelt6.Width = hg;
                 labelt7.Width = 0;
                 labelt8.Width = hg;
                 labelt9.Width = 0;
             }
             // getTimeDiv is called before any time text is written, and the labels below depend
             // on timeDivVals, timeDivIndex and timeLabelUnit as they stand after that call.
             getTimeDiv();
             // Only t0 carries the unit. The others show n times the per-division value, rounded
             // to a whole number, so a value of 20 gives 20, 40 and so on up to 200 at t10, and
             // fractional per-division values lose their decimals.
             labelt0.Content = "0" + timeLabelUnit;
             labelt1.Content = String.Format("{0:0}", timeDivVals[timeDivIndex]);
             labelt2.Content = String.Format("{0:0}", 2*timeDivVals[timeDivIndex]);
             labelt3.Content = String.Format("{0:0}", 3 * timeDivVals[timeDivIndex]);
             labelt4.Content = String.Format("{0:0}", 4 * timeDivVals[timeDivIndex]);
             labelt5.Content = String.Format("{0:0}", 5 * timeDivVals[timeDivIndex]);
             labelt6.Content = String.Format("{0:0}", 6 * timeDivVals[timeDivIndex]);
             labelt7.Content = String.Format("{0:0}", 7 * timeDivVals[timeDivIndex]);
             labelt8.Content = String.Format("{0:0}", 8 * timeDivVals[timeDivIndex]);
             labelt9.Content = String.Format("{0:0}", 9 * timeDivVals[timeDivIndex]);
             labelt10.Content = String.Format("{0:0}", 10 * timeDivVals[timeDivIndex]);
        }
        /// <summary>
        /// Any resize closes open popups. wimdowSizeIsNormalizedAtTheStart skips resizeTheWindow
        /// for one SizeChanged event only: it is cleared right after, so every later size change
        /// calls resizeTheWindow. The two windowResizing flags are raised on every size change, and
        /// nothing in this method lowers them.
        /// </summary>
        private void scopeWindow_SizeChanged(object sender, SizeChangedEventArgs e)
         {   hideMenus();
             if (!wimdowSizeIsNormalizedAtTheStart) resizeTheWindow();
             wimdowSizeIsNormalizedAtTheStart = false;
             windowResizingIstakingPlaceForThePlotter = true;
             windowResizingIstakingPlaceForTheMouse = true;
        }
        /// <summary>
        /// Takes the five normal-layout panels out of mainGrid, and addWindowStackPanels puts the
        /// same five back. The two calls must alternate: removing an absent child does nothing, but
        /// adding a child that is already in the grid throws.
        /// </summary>
        private void removeWindowStackPanels()
        {   mainGrid.Children.Remove(borderChannelsEveryThing);
            mainGrid.Children.Remove(stackPanelTimingEverything);
            mainGrid.Children.Remove(borderUtility);
            mainGrid.Children.Remove(screenButtomRightBorder);
            mainGrid.Children.Remove(screenleftTopBorder);
         }
        /// <summary>
        /// Before restoring the normal layout, it closes the measurements window when
        /// scopeMeasureWindowIsAdded is true, unless InitializeTheInstrument.dll is set.
        /// scopeMeasureWindowIsAdded itself is not changed here.
        /// </summary>
        private void addWindowStackPanels()
        {   if (scopeMeasureWindowIsAdded && !InitializeTheInstrument.dll) measure.Close();
            mainGrid.Children.Add(borderChannelsEveryThing);
            mainGrid.Children.Add(stackPanelTimingEverything);
            mainGrid.Children.Add(borderUtility);
            mainGrid.Children.Add(screenButtomRightBorder);
            mainGrid.Children.Add(screenleftTopBorder);
         }
        /// <summary>
        /// Counterpart of removeWindowStackPanels for the resized layout. The channel 1 and channel
        /// 2 volt label panels and the time label panel belong to this set, so the axis labels
        /// appear only while the resized panels are in the grid.
        /// </summary>
        private void removeResizedWindowStackPanels()
        {   hideMenus();
            mainGrid.Children.Remove(stackPanelTopResizedWindow);
            mainGrid.Children.Remove(stackPanelBottomResizedWindow);
            mainGrid.Children.Remove(borderUtilityResizedWindow);
            mainGrid.Children.Remove(borderSamplingResizedWindow);
            mainGrid.Children.Remove(stackPanelCompanyLogo);
            mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
            mainGrid.Children.Remove(stackPanelCh2VoltDivLabels);
            mainGrid.Children.Remove(stackPanelTimeDivlabels);
        }
        /// <summary>
        /// Adds back the same eight panels that removeResizedWindowStackPanels takes out. Calling
        /// it twice without a removal in between throws on the first panel that is already in the
        /// grid.
        /// </summary>
        private void addResizedWindowStackPanels()
        {   mainGrid.Children.Add(stackPanelTopResizedWindow);
            mainGrid.Children.Add(stackPanelBottomResizedWindow);
            mainGrid.Children.Add(borderUtilityResizedWindow);
            mainGrid.Children.Add(borderSamplingResizedWindow);
            mainGrid.Children.Add(stackPanelCompanyLogo);
            mainGrid.Children.Add(stackPanelCh1VoltDivLabels);
            mainGrid.Children.Add(stackPanelCh2VoltDivLabels);
            mainGrid.Children.Add(stackPanelTimeDivlabels);
        }
        /// <summary>
        /// hideMenus must come first. It removes any open popup, so menuCh1 can be added even if it
        /// was already showing. It also resets buttonCh1's background to the on or off brush, which
        /// the White highlight then overrides.
        /// </summary>
        private void buttonCh1_Click(object sender, RoutedEventArgs e)
        {   hideMenus();
            mainGrid.Children.Add(menuCh1);
            buttonCh1.Background = Brushes.White;
         }
        /// <summary>
        /// Same sequence as buttonCh1_Click, for channel 2's menu and button.
        /// </summary>
        private void buttonCh2_Click(object sender, RoutedEventArgs e)
        {   hideMenus();
            mainGrid.Children.Add(menuCh2);
            buttonCh2.Background = Brushes.White;
         }
        /// <summary>
        /// A left click on the window closes whichever popup is open.
        /// </summary>
        private void scopeWinowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
         {  hideMenus();}
        /// <summary>
        /// Removes every popup from mainGrid, whether or not it is shown, then resets the menu
        /// buttons. displayResizedWindow and files go back to Khaki, and each channel button takes
        /// paint's on or off brush according to ch1On or ch2On. Each menu handler relies on this
        /// reset to clear the previous highlight.
        /// </summary>
        private void hideMenus()
        {   mainGrid.Children.Remove(probeOptions);
            mainGrid.Children.Remove(menuOptions);
            mainGrid.Children.Remove(menuCh2);
            mainGrid.Children.Remove(menuCh1);
            mainGrid.Children.Remove(filesUtility);
            mainGrid.Children.Remove(menuResizedWindowOptions);
            displayResizedWindow.Background = Brushes.Khaki;
            files.Background = Brushes.Khaki;
            if (ch1On) buttonCh1.Background = paint.getOnBrush();
            else buttonCh1.Background = paint.getOffBrush();
            if (ch2On) buttonCh2.Background = paint.getOnBrush();
            else buttonCh2.Background = paint.getOffBrush();
         }
        /// <summary>
        /// Opens the resized-window options menu and highlights its button in White after hideMenus
        /// has reset it to Khaki.
        /// </summary>
        private void buttonResizedWindowOptions_Click(object sender, RoutedEventArgs e)
        {   hideMenus();
            mainGrid.Children.Add(menuResizedWindowOptions);
            displayResizedWindow.Background = Brushes.White;
        }
        /// <summary>
        /// Opens filesUtility the same way and highlights files.
        /// </summary>
        private void files_Click(object sender, RoutedEventArgs e)
        {   hideMenus();
            mainGrid.Children.Add(filesUtility);
            files.Background = Brushes.White;
        }
        /// <summary>
        /// Selecting a trigger source does nothing while windowIsNormalized is true. Indexes 0 to 3
        /// map to external, channel 1, channel 2 and alternate triggering; a cleared selection (-1)
        /// falls to default and changes nothing.
        /// </summary>
        private void comboBoxResizedWindowTriggering_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {   if(!windowIsNormalized)
            switch (comboBoxResizedWindowTriggering.SelectedIndex)
            {   case 0: getExternalTrigger(); break;
                case 1: getCh1Trigger(); break;
                case 2: getCh2Trigger(); break;
                case 3: getAltTrigger(); break;
                default: break;
            }
        }
        private void comboBoxResizedWindowTriggeringType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Indexes 0 to 2 leave exactly one of autoTrigger, normalTrigger and singleTrigger
            // true; any other index leaves all three unchanged.
            switch (comboBoxResizedWindowTriggeringType.SelectedIndex)
            {   case 0: autoTrigger = true; normalTrigger = false; singleTrigger = false; break;
                case 1: autoTrigger = false; normalTrigger = true; singleTrigger = false; break;
                case 2: autoTrigger = false; normalTrigger = false; singleTrigger = true; break;
            }
            // As the Auto/Normal/Single buttons do, the mode is sent to the instrument through
            // getTrigger and getsamplingRate; getSetUp resends the trigger only on a source or edge change.
            if (comboBoxResizedWindowTriggeringType.SelectedIndex != previousTriggeringTypeCmboBoxIndex)
            { getSetUp(); getTrigger(); getsamplingRate(); previousTriggeringTypeCmboBoxIndex = comboBoxResizedWindowTriggeringType.SelectedIndex;}
        }
        /// <summary>
        /// Every edit re-validates the text, but errors pop up only while numberOfAveragesIsPressed
        /// is set by the Enter handler.
        /// </summary>
        private void textBoxNumberOfAveragesResizedWindow_TextChanged(object sender, TextChangedEventArgs e)
        {   getNumberOfAveragesResizedWindow();
        }
        /// <summary>
        /// Reads the averaging count from the resized-window box and, when it is valid, stores it
        /// in numberOfSamples and mirrors it into textBoxNumberOfAverages. The accepted range is 1
        /// to maxNumberOfAveraging inclusive. The error text is built before parsing, so it quotes
        /// the entry exactly as typed.
        /// </summary>
        private void getNumberOfAveragesResizedWindow()
        {   int minNumberOfAveraging = 1;
            int numberOfAveraging = maxNumberOfAveraging;
            string errorMessage = "For the number of averages \"" + textBoxNumberOfAveragesResizedWindow.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(minNumberOfAveraging) + "and " + Convert.ToString(numberOfAveraging) + " A blank space represents infinity for the history mode.";
            try
            {   if (history)
                {
                    // histographForever is recomputed from scratch on each call in history mode.
                    // It becomes true when either box holds 0, a blank, inf, infinity, INF or
                    // INFINITY, or when numberOfSamples is already 257; then both boxes are
                    // rewritten to show the endless setting.
                    histographForever = false;
                    if (textBoxNumberOfAverages.Text == "0") histographForever = true;
                    if (textBoxNumberOfAverages.Text == "") histographForever = true;
                    if (textBoxNumberOfAverages.Text == "inf") histographForever = true;
                    if (textBoxNumberOfAverages.Text == "infinity") histographForever = true;
                    if (textBoxNumberOfAverages.Text == "INF") histographForever = true;
                    if (textBoxNumberOfAverages.Text == "INFINITY") histographForever = true;
                    if (textBoxNumberOfAveragesResizedWindow.Text == "0") histographForever = true;
                    if (textBoxNumberOfAveragesResizedWindow.Text == "") histographForever = true;
                    if (textBoxNumberOfAveragesResizedWindow.Text == "inf") histographForever = true;
                    if (textBoxNumberOfAveragesResizedWindow.Text == "infinity") histographForever = true;
                    if (textBoxNumberOfAveragesResizedWindow.Text == "INF") histographForever = true;
                    if (textBoxNumberOfAveragesResizedWindow.Text == "INFINITY") histographForever = true;
                    if (numberOfSamples == 257) histographForever = true;
                    // Writing the boxes raises their TextChanged events, so this method can be
                    // entered again with the new text.
                    if (histographForever == true)
                     {   textBoxNumberOfAverages.Text = "infinite";
                         textBoxNumberOfAveragesResizedWindow.Text = "inf";
                     }
                }
                // Convert.ToInt16 throws on text that is not a whole number or that lies outside
                // -32768 to 32767, and the catch below handles both cases. So in history mode any
                // non-numeric entry, such as abc, also ends up as the endless setting.
                if(!histographForever)
                { int value = Convert.ToInt16(textBoxNumberOfAveragesResizedWindow.Text);
                  // If maxNumberOfAveraging is at least 8, an entry of 8 turns both boxes black,
                  // sets numberOfSamples to 8, copies 8 into the normal-window box and sends the
                  // setup through getSetUp.
                  if (value <= numberOfAveraging && value >= minNumberOfAveraging)
                    {   textBoxNumberOfAverages.Foreground = Brushes.Black;
                        textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Black;
                        numberOfSamples = value;
                        textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                        getSetUp();
                    }
                  else
                    {   textBoxNumberOfAverages.Foreground = Brushes.Red;
                        // Out of range, only the normal-window box turns red. On Enter the dialog
                        // appears and the resized box is put back to the last accepted
                        // numberOfSamples, and that write re-runs this method through TextChanged.
                        if (numberOfAveragesIsPressed)
                        {   MessageBox.Show(errorMessage, Title);
                            textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
                        }
                    }
                }
            }
            catch
            {   if (history)
                {   histographForever = true;
                    // In history mode a parse failure sets histographForever, and both boxes are
                    // rewritten to show the endless setting.
                    textBoxNumberOfAverages.Text = "infinte";
                    textBoxNumberOfAveragesResizedWindow.Text = "inf";
                }
                else
                {   textBoxNumberOfAverages.Foreground = Brushes.Red;
                    // Outside history mode a parse failure turns both boxes red, where an
                    // out-of-range number colours only one. On Enter, both boxes are reset to
                    // numberOfSamples.
                    textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Red;
                    if (numberOfAveragesIsPressed)
                    {   MessageBox.Show(errorMessage, Title);
                        textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                        textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
            }   }   }
        }
        /// <summary>
        /// Enter sets numberOfAveragesIsPressed only for the length of one validation, so the error
        /// dialog and the text reset happen on Enter and never on plain typing.
        /// </summary>
        private void textBoxNumberOfAveragesResizedWindow_KeyDown(object sender, KeyEventArgs e)
        {   if (e.Key == Key.Return) {numberOfAveragesIsPressed = true; getNumberOfAveragesResizedWindow(); numberOfAveragesIsPressed = false;}
        }
        /// <summary>
        /// Same pattern for the bandwidth box, using bandwidthIsPressed.
        /// </summary>
        private void textBoxBandwidthResizedWindow_KeyDown(object sender, KeyEventArgs e)
        {   if (e.Key == Key.Return) { bandwidthIsPressed = true; getbandwidthResizedWindow(); bandwidthIsPressed = false; }
        }
        private void textBoxBandwidthResizedWindow_TextChanged(object sender, TextChangedEventArgs e)
        {   getbandwidthResizedWindow();
        }
        /// <summary>
        /// Accepts a bandwidth from 20 to 50 inclusive. The text is parsed as a double with the
        /// current culture's number format and stored truncated: 33.7 is accepted and becomes 33 in
        /// scopeBandwidth before getSetUp sends the setup. Valid input turns both bandwidth boxes
        /// black.
        /// </summary>
        private void getbandwidthResizedWindow()
        {   int minBandwidth = 20;
            int maxBandwidth = 50;
            string errorMessage = "For the bandwidth \"" + textBoxBandwidthResizedWindow.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(minBandwidth) + "and " + Convert.ToString(maxBandwidth) + ".";
            try
            {   double value = Convert.ToDouble(textBoxBandwidthResizedWindow.Text);
                if (value <= maxBandwidth && value >= minBandwidth)
                {   textBoxBandwidthResizedWindow.Foreground = Brushes.Black;
                    textBoxBandwidth.Foreground = Brushes.Black;
                    scopeBandwidth = (int)value;
                    getSetUp();
                 }
                else
                {   if(bandwidthLimit)
                    {   textBoxBandwidth.Foreground = Brushes.Red;
                        textBoxBandwidthResizedWindow.Foreground = Brushes.Red;
                    }
                    // Out-of-range values turn red only while bandwidthLimit is true. On Enter the
                    // dialog appears either way, and both boxes return to scopeBandwidth, which
                    // re-enters this method through TextChanged.
                    if (bandwidthIsPressed)
                    {   MessageBox.Show(errorMessage, Title);
                        textBoxBandwidth.Text = Convert.ToString(scopeBandwidth);
                        textBoxBandwidthResizedWindow.Text = Convert.ToString(scopeBandwidth);
                    }
                }
             }
             catch
             {   textBoxBandwidth.Foreground = Brushes.Red;
                 // Text that is not a number, such as an empty box, lands here. Only the
                 // normal-window box is coloured red, and on Enter both boxes are reset.
                 if (bandwidthIsPressed)
                 {   MessageBox.Show(errorMessage, Title);
                     textBoxBandwidth.Text = Convert.ToString(scopeBandwidth);
                     textBoxBandwidthResizedWindow.Text = Convert.ToString(scopeBandwidth);
                 }
            }
        }
        /// <summary>
        /// Opens at most one measurement window: nothing happens while either window flag is set or
        /// while in xy mode. Menu.ACcoupled1GHzVRange50Ohms chooses the RF window over the standard
        /// one, and measure holds whichever is created. The matching flag then blocks further
        /// clicks while it stays true.
        /// </summary>
        private void Measurements_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeMeasureWindowIsAdded && !RFwindowIsAdded && !xy)
            {
                if (!Menu.ACcoupled1GHzVRange50Ohms)
                {   measure = new scopeMeasurements();
                    measure.Show();
                    scopeMeasureWindowIsAdded = true;
                }
                else
                {
                    measure = new RFmeasurement();
                    measure.Show();
                    RFwindowIsAdded = true;
                }
            }
        }
        /// <summary>
        /// For each enabled channel, converts the latest raw minimum and peak to scaled values and
        /// formats them with units, and shows the channel's frequency, optionally corrected against
        /// a reference. The whole update is skipped while SignalGenerator.calibrationIsBeingDone is
        /// true.
        /// </summary>
        private void updateMeasurementsInfo()
        {
            if (!SignalGenerator.calibrationIsBeingDone)
            {
                if (ch1On)
                {
                    double max, min;

                    double ch1Shift;
                    // ch1Shift converts the channel's DC position from pixels to sample units and
                    // measures it from halfNumData. With numData 512, halfNumData 256 and
                    // scopeScreenHeight 400, a position of 200 gives -(200*1.28 - 256) = 0, and a
                    // position of 100 gives -(128 - 256) = 128.
                    ch1Shift = -((OscilloscopeMouse.ch1DCPosition) * (SignalGenerator.numData / (double)scopeScreenHeight) - SignalGenerator.halfNumData);
                    // Removing the shift and scaling by ch1RangeInVolts/numData gives the physical
                    // value. With shift 0, range 8 and numData 512, a raw minimum of -128 gives -2
                    // and a raw peak of 32 gives 0.5.
                    min = (ch1Min - ch1Shift) * ch1RangeInVolts / SignalGenerator.numData;
                    max = (ch1Peak - ch1Shift) * ch1RangeInVolts / SignalGenerator.numData;
                    string voltageUnit = "V";
                    // With a non-voltage probe, the same numbers are labelled in amperes.
                    if (!ch1VoltageProbe) voltageUnit = "A";
                    double pp = Math.Abs(max - min);
                    // A raw minimum beyond 253 in either direction is shown as Clip in red instead
                    // of a value.
                    if (ch1Min > 253 || ch1Min < -253)
                    {
                        labelCh1Min.Content = "Clip";
                        labelCh1Min.Foreground = Brushes.Red;
                    }
                    else
                    {   if (Math.Abs(min) >= 1)
                        {
                            // Magnitudes of 1 or more show two decimals in the base unit; smaller
                            // ones switch to the milli unit with no decimals. So -2 shows as -2.00
                            // under Min. (V), and 0.5 shows as 500 under Max. (mV).
                            labelCh1MinLabel.Content = "Min. (" + voltageUnit + ")";
                            labelCh1Min.Content = String.Format("{0:0.00}", min);
                        }
                        else
                        {
                            labelCh1MinLabel.Content = "Min. (m" + voltageUnit + ")";
                            min = 1000 * min;
                            labelCh1Min.Content = String.Format("{0:0}", min);
                        }
                        // Lime marks a valid reading and restores the colour after an earlier
                        // Clip.
                        labelCh1Min.Foreground = Brushes.Lime;
                    }
                    if (ch1Peak > 253 || ch1Peak < -253)
                    {
                        labelCh1Max.Content = "Clip";
                        labelCh1Max.Foreground = Brushes.Red;
                    }
                    else
                    {   if (Math.Abs(max) >= 1)
                        {
                            labelCh1MaxLabel.Content = "Max. (" + voltageUnit + ")";
                            labelCh1Max.Content = String.Format("{0:0.00}", max);
                        }
                        else
                        {
                            labelCh1MaxLabel.Content = "Max. (m" + voltageUnit + ")";
                            max = 1000 * max;
                            labelCh1Max.Content = String.Format("{0:0}", max);
                        }
                        labelCh1Max.Foreground = Brushes.Lime;
                    }

                    // Peak-to-peak shows Clip only when the raw minimum is below -253 or the raw
                    // peak is above 253. With the example values, pp is |0.5 - (-2)| = 2.5, shown
                    // as 2.50.
                    if (ch1Min < -253 || ch1Peak > 253)
                    {
                        labelCh1PeakToPeak.Content = "Clip";
                        labelCh1PeakToPeak.Foreground = Brushes.Red;
                    }
                    else
                    {   if (pp >= 1)
                        {
                            labelCh1PeakToPeakLabel.Content = voltageUnit + "p-p";
                            labelCh1PeakToPeak.Content = String.Format("{0:0.00}", pp);
                        }
                        else
                        {
                            labelCh1PeakToPeakLabel.Content = "m" + voltageUnit + "p-p";
                            pp = 1000 * pp;
                            labelCh1PeakToPeak.Content = String.Format("{0:0}", pp);
                        }
                        labelCh1PeakToPeak.Foreground = Brushes.Lime;
                    }

                    // F0 starts from the measured channel 1 frequency. If channel 1 is the
                    // reference, refFrequency replaces it outright. If channel 2 is the reference
                    // and its frequency was found, channel 1 is scaled by the same ratio: 2000 Hz
                    // measured on channel 1, 1000 Hz on channel 2 and a reference of 1005 Hz give
                    // 2010 Hz. A refFrequency of 1 or less disables both corrections.
                    double ch1Freq = SignalGenerator.ch1Frequency;
                    if (ch1IsUsedAsTheRefFreq && refFrequency > 1) ch1Freq = refFrequency;
                    if (ch2IsUsedAsTheRefFreq && !SignalGenerator.ch2CanNotFindFrequency && refFrequency > 1)
                        ch1Freq = SignalGenerator.ch1Frequency * refFrequency / SignalGenerator.ch2Frequency;
                    labelCh1FreqLabel.Content = "F0 (Hz)";
                    labelCh1Freq.Content = String.Format("{0:0.0}", ch1Freq);
                    // NA is written when no channel 1 frequency could be found.
                    if (SignalGenerator.ch1CanNotFindFrequency) labelCh1Freq.Content = "NA";
                    // Above 1000 the value is shown in kHz with four decimals, and above 1000000
                    // in MHz with seven; the second test overrides the first, so 2500000 Hz shows
                    // as 2.5000000 under F0 (MHz).
                    if (ch1Freq > 1000)
                    {
                        labelCh1FreqLabel.Content = "F0 (KHz)";
                        labelCh1Freq.Content = String.Format("{0:0.0000}", ch1Freq / 1000);
                    }
                    if (ch1Freq > 1000000)
                    {
                        labelCh1FreqLabel.Content = "F0 (MHz)";
                        labelCh1Freq.Content = String.Format("{0:0.0000000}", ch1Freq / 1000000);
                    }
                }
                // Channel 2 follows the same steps as channel 1 with its own raw values, DC
                // position, range and probe type. For frequency the roles are swapped, so channel
                // 2 is rescaled when channel 1 is the reference.
                if (ch2On)
                {
                    double max, min;
                    double ch2Shift;
                    // Same pixel-to-sample conversion as ch1Shift, using ch2DCPosition.
                    ch2Shift = -((OscilloscopeMouse.ch2DCPosition) * (SignalGenerator.numData / (double)scopeScreenHeight) - SignalGenerator.halfNumData);
                    min = (ch2Min - ch2Shift) * ch2RangeInVolts / SignalGenerator.numData;
                    max = (ch2Peak - ch2Shift) * ch2RangeInVolts / SignalGenerator.numData;
                    string voltageUnit = "V";
                    if (!ch2VoltageProbe) voltageUnit = "A";
                    double pp = Math.Abs(max - min);
                    if (ch2Min > 253 || ch2Min < -253)
                    {
                        labelCh2Min.Content = "Clip";
                        labelCh2Min.Foreground = Brushes.Red;
                    }
                    else
                    {   if (Math.Abs(min) >= 1)
                        {
                            labelCh2MinLabel.Content = "Min. (" + voltageUnit + ")";
                            labelCh2Min.Content = String.Format("{0:0.00}", min);
                        }
                        else
                        {
                            labelCh2MinLabel.Content = "Min. (m" + voltageUnit + ")";
                            min = 1000 * min;
                            labelCh2Min.Content = String.Format("{0:0}", min);
                        }
                        labelCh2Min.Foreground = Brushes.Lime;
                    }
                    if (ch2Peak > 253 || ch2Peak < -253)
                    {
                        labelCh2Max.Content = "Clip";
                        labelCh2Max.Foreground = Brushes.Red;
                    }
                    else
                    {   if (Math.Abs(max) >= 1)
                        {
                            labelCh2MaxLabel.Content = "Max. (" + voltageUnit + ")";
                            labelCh2Max.Content = String.Format("{0:0.00}", max);
                        }
                        else
                        {
                            labelCh2MaxLabel.Content = "Max. (m" + voltageUnit + ")";
                            max = 1000 * max;
                            labelCh2Max.Content = String.Format("{0:0}", max);
                        }
                        labelCh2Max.Foreground = Brushes.Lime;
                    }

                    // As for channel 1, the peak-to-peak clip test looks only at the low side of
                    // the minimum and the high side of the peak.
                    if (ch2Min < -253 || ch2Peak > 253)
                    {
                        labelCh2PeakToPeak.Content = "Clip";
                        labelCh2PeakToPeak.Foreground = Brushes.Red;
                    }
                    else
                    {   if (pp >= 1)
                        {
                            labelCh2PeakToPeakLabel.Content = voltageUnit + "p-p";
                            labelCh2PeakToPeak.Content = String.Format("{0:0.00}", pp);
                        }
                        else
                        {
                            labelCh2PeakToPeakLabel.Content = "m" + voltageUnit + "p-p";
                            pp = 1000 * pp;
                            labelCh2PeakToPeak.Content = String.Format("{0:0}", pp);
                        }
                        labelCh2PeakToPeak.Foreground = Brushes.Lime;
                    }
                    double ch2Freq = SignalGenerator.ch2Frequency;
                    if (ch2IsUsedAsTheRefFreq && refFrequency > 1) ch2Freq = refFrequency;
                    // With channel 1 as the reference, channel 2 is scaled by refFrequency over
                    // the measured channel 1 frequency.
                    if (ch1IsUsedAsTheRefFreq && !SignalGenerator.ch1CanNotFindFrequency && refFrequency > 1)
                        ch2Freq = SignalGenerator.ch2Frequency * refFrequency / SignalGenerator.ch1Frequency;
                    labelCh2FreqLabel.Content = "F0 (Hz)";
                    labelCh2Freq.Content = String.Format("{0:0.0}", ch2Freq);
                    if (SignalGenerator.ch2CanNotFindFrequency) labelCh2Freq.Content = "NA";
                    if (ch2Freq > 1000)
                    {
                        labelCh2FreqLabel.Content = "F0 (KHz)";
                        labelCh2Freq.Content = String.Format("{0:0.0000}", ch2Freq / 1000);
                    }
                    if (ch2Freq > 1000000)
                    {
                        labelCh2FreqLabel.Content = "F0 (MHz)";
                        labelCh2Freq.Content = String.Format("{0:0.0000000}", ch2Freq / 1000000);
                    }
                }
            }
        }
        /// <summary>
        /// Applies the trace colours to the labels and controls, channel 1 first and then channel
        /// 2.
        /// </summary>
        private void getColors()
        {   getCh1Colors();
            getCh2Colors();
        }
        /// <summary>
        /// Gives each channel 1 volt label, the resized-window channel 1 controls and buttonCh1's
        /// text the colour ch1C, each with its own new SolidColorBrush. Only the foreground is set,
        /// so the background that hideMenus and the menu handlers manage is left alone.
        /// </summary>
        private void getCh1Colors()
        {   labelv0Ch1.Foreground = new SolidColorBrush(ch1C);
            labelUnitCh1.Foreground = new SolidColorBrush(ch1C);
            labelv1Ch1.Foreground = new SolidColorBrush(ch1C);
            labelv2Ch1.Foreground = new SolidColorBrush(ch1C);
            labelv3Ch1.Foreground = new SolidColorBrush(ch1C);
            labelv4Ch1.Foreground = new SolidColorBrush(ch1C);
            labelv5Ch1.Foreground = new SolidColorBrush(ch1C);
            labelv6Ch1.Foreground = new SolidColorBrush(ch1C);
            labelv7Ch1.Foreground = new SolidColorBrush(ch1C);
            labelv8Ch1.Foreground = new SolidColorBrush(ch1C);
            ch1_volt_divResizedWindow.Foreground = new SolidColorBrush(ch1C);
            ch1MarkerResizedWindow.Foreground = new SolidColorBrush(ch1C);
            ch1vLessResizedWindow.Foreground = new SolidColorBrush(ch1C);
            ch1vMoreResizedWindow.Foreground = new SolidColorBrush(ch1C);

            
            buttonCh1.Foreground = new SolidColorBrush(ch1C);
        }
    }
}  
