/*
 * Lays out and fills the oscilloscope's axis labels, and manages the window's panels, popup menus
 * and resized-layout input controls. The two channel methods turn the screen height, the
 * volts-per-division scale and the DC trace position into nine voltage labels. The time method
 * spreads ten divisions across the screen width. Each of these hides labels in groups when the
 * screen is too small for all of them. Full-layout and resized-layout panel sets have matching
 * remove and add methods. Each menu button calls hideMenus before adding its own menu, so that
 * menu is not added to mainGrid while it is already there. The averaging and bandwidth text boxes
 * validate typed text, write the accepted value into shared fields and call getSetUp; they show a
 * message only while their KeyDown handler holds the matching "IsPressed" flag after Enter.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CyUSB;
using System.Windows.Threading;



namespace DorviVan
{
    public partial class Oscilloscope : Window

    {

        /// <summary>
        /// Writes the channel 1 voltage scale beside the screen: nine values from labelv0Ch1 at the
        /// top to labelv8Ch1 at the bottom, one division apart and shifted by the trace's DC
        /// position. A unit label shares the top slot with labelv0Ch1. When channel 1 is off, only
        /// the text is cleared.
        /// </summary>
        private void fillCh1VoltLabels()
        {
            if (Oscilloscope.ch1On)
            {
                double voltageTowerHeight = Oscilloscope.scopeScreenHeight;
                if (voltageTowerHeight < 0) { voltageTowerHeight = 0; }
                double voltLabelHeight = voltageTowerHeight / 8;
                // The stack panel gets 50 pixels beyond the eight divisions, leaving room for
                // labelv8Ch1, whose height is not set in this method.
                stackPanelCh1VoltDivLabels.Height = voltageTowerHeight + 50;
                // Converts the DC position from pixels to volts. Eight divisions span
                // scopeScreenHeight pixels, so the offset is ch1DCPosition's pixel distance from
                // the screen centre times volts per pixel. Example: height 400, 1 V/div and
                // position 100 give 8 * (200 - 100) / 400 = 2.
                double imageOffSet = (8 * ch1VerticalScalePerDiv) * ((scopeScreenHeight / 2) - OscilloscopeMouse.ch1DCPosition) / scopeScreenHeight;
                // Top value is four divisions above centre minus the offset. With the numbers
                // above, v0 is 4 - 2 = 2 and the labels read 2.0 down to -6.0; at position 200 the
                // offset is 0 and they read 4.0 to -4.0.
                double v0 = 4 * ch1VerticalScalePerDiv - imageOffSet;
                // mod 8/7/19 for probe settings
                if (acDcIndexCh1 == 0)
                {
                    // Unit text joins the division unit, the coupling and the probe factor. Index
                    // 0 gives DC and index 2 gives AC; any other index leaves the previous text in
                    // place.
                    labelUnitCh1.Content = ch1DivUnit + "DC" + Convert.ToString(ch1ProbeSetting) + "X";
                }
                if (acDcIndexCh1 == 2)
                {
                    labelUnitCh1.Content = ch1DivUnit + "AC" + Convert.ToString(ch1ProbeSetting) + "X";
                }

                // Values are rounded to one decimal, so at 0.04 per division the first steps show
                // 0.0 and 0.1 rather than exact multiples.
                labelv0Ch1.Content = (String.Format("{0:0.0}", v0));
                labelv1Ch1.Content = (String.Format("{0:0.0}", v0 - ch1VerticalScalePerDiv));
                labelv2Ch1.Content = (String.Format("{0:0.0}", v0 - 2 * ch1VerticalScalePerDiv));
                labelv3Ch1.Content = (String.Format("{0:0.0}", v0 - 3 * ch1VerticalScalePerDiv));
                labelv4Ch1.Content = (String.Format("{0:0.0}", v0 - 4 * ch1VerticalScalePerDiv));
                labelv5Ch1.Content = (String.Format("{0:0.0}", v0 - 5 * ch1VerticalScalePerDiv));
                labelv6Ch1.Content = (String.Format("{0:0.0}", v0 - 6 * ch1VerticalScalePerDiv));
                labelv7Ch1.Content = (String.Format("{0:0.0}", v0 - 7 * ch1VerticalScalePerDiv));
                labelv8Ch1.Content = (String.Format("{0:0.0}", v0 - 8 * ch1VerticalScalePerDiv));
                // Default layout when no thinning applies: labelv0Ch1 and the unit label each take
                // half a division, and v1 to v7 a full one. That adds up to exactly
                // voltageTowerHeight.
                labelv0Ch1.Height = voltLabelHeight / 2;
                labelUnitCh1.Height = voltLabelHeight / 2;
                labelv1Ch1.Height = voltLabelHeight;
                labelv2Ch1.Height = voltLabelHeight;
                labelv3Ch1.Height = voltLabelHeight;
                labelv4Ch1.Height = voltLabelHeight;
                labelv5Ch1.Height = voltLabelHeight;
                labelv6Ch1.Height = voltLabelHeight;
                labelv7Ch1.Height = voltLabelHeight;

                // Below 14 pixels per division only the top and centre values are kept, each
                // spanning four divisions, and the unit label is dropped; 4h + 4h still totals the
                // tower height. A 100-pixel screen (12.5 per division) lands here.
                if (voltLabelHeight < 14)
                {
                    voltLabelHeight = 4 * voltLabelHeight;
                    labelv0Ch1.Height = voltLabelHeight;
                    labelUnitCh1.Height = 0;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = voltLabelHeight;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = 0;

                }
                else if (voltLabelHeight < 28)
                {
                    // From 14 to under 28 pixels the same two values are kept at four divisions
                    // each, but the top slot is split between labelv0Ch1 and the unit label so the
                    // unit stays visible.
                    voltLabelHeight = 4 * voltLabelHeight;
                    labelv0Ch1.Height = voltLabelHeight / 2;
                    labelUnitCh1.Height = voltLabelHeight / 2;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = voltLabelHeight;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = 0;
                }
                else if (voltLabelHeight < 55)
                {
                    // From 28 to under 55 pixels every second value (v0, v2, v4, v6) is shown at
                    // two divisions each. Example: a 300-pixel screen gives 37.5 per division and
                    // 75-pixel labels. At 55 or more the default layout above stays.
                    voltLabelHeight = 2 * voltLabelHeight;
                    labelv0Ch1.Height = voltLabelHeight / 2;
                    labelUnitCh1.Height = voltLabelHeight / 2;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = voltLabelHeight;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = voltLabelHeight;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = voltLabelHeight;
                    labelv7Ch1.Height = 0;
                }

            }
            else
            {
                // Channel off: texts are emptied but heights keep their last values, so the column
                // keeps its size.
                labelv0Ch1.Content = "";
                labelv1Ch1.Content = "";
                labelv2Ch1.Content = "";
                labelv3Ch1.Content = "";
                labelv4Ch1.Content = "";
                labelv5Ch1.Content = "";
                labelv6Ch1.Content = "";
                labelv7Ch1.Content = "";
                labelv8Ch1.Content = "";
                labelUnitCh1.Content = "";

            }





        }

        /// <summary>
        /// Channel 2 counterpart of fillCh1VoltLabels, with the same offset arithmetic, unit text
        /// and thresholds (14, 28, 55 pixels per division). It uses ch2VerticalScalePerDiv,
        /// ch2DCPosition and acDcIndexCh2. A layout change in one method needs the same change in
        /// the other to keep the two columns matching.
        /// </summary>
        private void fillCh2VoltLabels()
        {
            if (Oscilloscope.ch2On)
            {
                double voltageTowerHeight = Oscilloscope.scopeScreenHeight;
                if (voltageTowerHeight < 0) { voltageTowerHeight = 0; }
                double voltLabelHeight = voltageTowerHeight / 8;
                stackPanelCh2VoltDivLabels.Height = voltageTowerHeight + 50;
                // Example: height 400, 2 V/div and ch2DCPosition 300 give 16 * (200 - 300) / 400 =
                // -4. So v0 is 8 + 4 = 12 and the labels run from 12.0 to -4.0.
                double imageOffSet = (8 * ch2VerticalScalePerDiv) * ((scopeScreenHeight / 2) - OscilloscopeMouse.ch2DCPosition ) / scopeScreenHeight;
                double v0 = 4 * ch2VerticalScalePerDiv - imageOffSet ;

                // mod 8/7/19 for probe settings
                if (acDcIndexCh2 == 0)
                {
                    labelUnitCh2.Content = ch2DivUnit + "DC" + Convert.ToString(ch2ProbeSetting) + "X";
                }
                if (acDcIndexCh2 == 2)
                {
                    labelUnitCh2.Content = ch2DivUnit + "AC" + Convert.ToString(ch2ProbeSetting) + "X";
                }
                
                labelv0Ch2.Content = (String.Format("{0:0.0}", v0));
                labelv1Ch2.Content = (String.Format("{0:0.0}", v0 - ch2VerticalScalePerDiv));
                labelv2Ch2.Content = (String.Format("{0:0.0}", v0 - 2 * ch2VerticalScalePerDiv));
                labelv3Ch2.Content = (String.Format("{0:0.0}", v0 - 3 * ch2VerticalScalePerDiv));
                labelv4Ch2.Content = (String.Format("{0:0.0}", v0 - 4 * ch2VerticalScalePerDiv));
                labelv5Ch2.Content = (String.Format("{0:0.0}", v0 - 5 * ch2VerticalScalePerDiv));
                labelv6Ch2.Content = (String.Format("{0:0.0}", v0 - 6 * ch2VerticalScalePerDiv));
                labelv7Ch2.Content = (String.Format("{0:0.0}", v0 - 7 * ch2VerticalScalePerDiv));
                labelv8Ch2.Content = (String.Format("{0:0.0}", v0 - 8 * ch2VerticalScalePerDiv));
                labelv0Ch2.Height = voltLabelHeight / 2;
                labelUnitCh2.Height = voltLabelHeight / 2;
                labelv1Ch2.Height = voltLabelHeight;
                labelv2Ch2.Height = voltLabelHeight;
                labelv3Ch2.Height = voltLabelHeight;
                labelv4Ch2.Height = voltLabelHeight;
                labelv5Ch2.Height = voltLabelHeight;
                labelv6Ch2.Height = voltLabelHeight;
                labelv7Ch2.Height = voltLabelHeight;

                if (voltLabelHeight < 14)
                {
                    voltLabelHeight = 4 * voltLabelHeight;
                    labelv0Ch2.Height = voltLabelHeight;
                    labelUnitCh2.Height = 0;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = voltLabelHeight;
                    labelv5Ch2.Height = 0;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = 0;

                }
                else if (voltLabelHeight < 28)
                {
                    voltLabelHeight = 4 * voltLabelHeight;
                    labelv0Ch2.Height = voltLabelHeight / 2;
                    labelUnitCh2.Height = voltLabelHeight / 2;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = voltLabelHeight;
                    labelv5Ch2.Height = 0;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = 0;
                }
                else if (voltLabelHeight < 55)
                {
                    voltLabelHeight = 2 * voltLabelHeight;
                    labelv0Ch2.Height = voltLabelHeight / 2;
                    labelUnitCh2.Height = voltLabelHeight / 2;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = voltLabelHeight;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = voltLabelHeight;
                    labelv5Ch2.Height = 0;
                    labelv6Ch2.Height = voltLabelHeight;
                    labelv7Ch2.Height = 0;
                }

            }
            else
            {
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
        /// Writes the horizontal time scale under the screen: ten columns of width scopeScreenWidth
        /// / 10, thinned when narrow, and eleven values from 0 to ten divisions. Unlike the voltage
        /// methods, it fills the labels without checking any channel state.
        /// </summary>
        private void fillTheTimeLabels()
        {

            double timeTowerWidth = Oscilloscope.scopeScreenWidth;
            if (timeTowerWidth < 0) { timeTowerWidth = 0; }

            double timeLabelWidth = timeTowerWidth / 10;
            // The extra 50 pixels leave room for labelt10, whose width is not set here.
            stackPanelTimeDivlabels.Width = timeTowerWidth + 50;




            // Default: all ten columns at one division each, so labelt0 to labelt9 together span
            // the screen width.
            labelt0.Width = timeLabelWidth;
            labelt1.Width = timeLabelWidth;
            labelt2.Width = timeLabelWidth;
            labelt3.Width = timeLabelWidth;
            labelt4.Width = timeLabelWidth;
            labelt5.Width = timeLabelWidth;
            labelt6.Width = timeLabelWidth;
            labelt7.Width = timeLabelWidth;
            labelt8.Width = timeLabelWidth;
            labelt9.Width = timeLabelWidth;
          
            // Under 10 pixels per division only labelt0 stays, spanning all ten divisions. Every
            // thinning branch keeps the total at ten divisions (10w, then 5w + 5w, then five
            // labels of 2w).
            if (timeLabelWidth < 10)
            {
                timeLabelWidth = 10 * timeLabelWidth;
                labelt0.Width = timeLabelWidth;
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
            else if (timeLabelWidth < 20)
            {
                // From 10 to under 20 pixels labelt0 and labelt5 each span five divisions; a
                // 150-pixel screen gives 15 per column and two 75-pixel labels.
                timeLabelWidth = 5 * timeLabelWidth;
                labelt0.Width = timeLabelWidth;
                labelt1.Width = 0;
                labelt2.Width = 0;
                labelt3.Width = 0;
                labelt4.Width = 0;
                labelt5.Width = timeLabelWidth;
                labelt6.Width = 0;
                labelt7.Width = 0;
                labelt8.Width = 0;
                labelt9.Width = 0;
            }
            else if (timeLabelWidth < 40)
            {
                // From 20 to under 40 pixels every second label spans two divisions; at 40 or more
                // the default layout is kept.
                timeLabelWidth = 2 * timeLabelWidth;
                labelt0.Width = timeLabelWidth;
                labelt1.Width = 0;
                labelt2.Width = timeLabelWidth;
                labelt3.Width = 0;
                labelt4.Width = timeLabelWidth;
                labelt5.Width = 0;
                labelt6.Width = timeLabelWidth;
                labelt7.Width = 0;
                labelt8.Width = timeLabelWidth;
                labelt9.Width = 0;
            }

            // getTimeDiv runs before any text is written, so the values below use timeDivIndex,
            // timeDivVals and timeLabelUnit as they stand after that call.
            getTimeDiv();



            // Only the first label carries the unit; the others are bare multiples of the
            // per-division value.
            labelt0.Content = ("0" + timeLabelUnit);
            // "{0:0}" rounds to whole numbers. At 0.4 per division, labelt1 to labelt4 show 0, 1,
            // 1, 2 rather than exact multiples.
            labelt1.Content = String.Format("{0:0}", timeDivVals[timeDivIndex]);
            labelt2.Content = String.Format("{0:0}", 2 * timeDivVals[timeDivIndex]);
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
        /// Runs on every size change: it closes open menus, resizes the layout unless the start-up
        /// flag says otherwise, and raises flags for the plotter and mouse code.
        /// </summary>
        private void scopeWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {




            hideMenus();
            if (!wimdowSizeIsNormalizedAtTheStart) { resizeTheWindow(); } // else window was loaded at full size so no need to resize
            // Cleared after each call, so the skip above happens for at most one size change until
            // the flag is set true again.
            wimdowSizeIsNormalizedAtTheStart = false;

            // Raised on every size change, including one where resizeTheWindow was skipped.
            Oscilloscope.windowResizingIstakingPlaceForThePlotter = true;
            Oscilloscope.windowResizingIstakingPlaceForTheMouse = true;






        }

        /// <summary>
        /// Takes the five full-layout panels off mainGrid, and addWindowStackPanels puts the same
        /// five back. A WPF element can have only one parent, so adding one still in mainGrid
        /// throws; that makes the two methods a pair.
        /// </summary>
        void removeWindowStackPanels()
        {
            mainGrid.Children.Remove(borderChannelsEveryThing);
            mainGrid.Children.Remove(stackPanelTimingEverything);
            mainGrid.Children.Remove(borderUtility);
            mainGrid.Children.Remove(screenButtomRightBorder);
            mainGrid.Children.Remove(screenleftTopBorder);

        }
        /// <summary>
        /// Before the full-layout panels are restored, an open measurements window is closed,
        /// except while InitializeTheInstrument.dll is set.
        /// </summary>
        void addWindowStackPanels()
        {

            if (Oscilloscope.scopeMeasureWindowIsAdded && !InitializeTheInstrument.dll)
            {

                measure.Close();

            }

            mainGrid.Children.Add(borderChannelsEveryThing);
            mainGrid.Children.Add(stackPanelTimingEverything);
            mainGrid.Children.Add(borderUtility);
            mainGrid.Children.Add(screenButtomRightBorder);
            mainGrid.Children.Add(screenleftTopBorder);

        }
        // here is where the resized window stackpanels are written all to the window. 
        void removeResizedWindowStackPanels()
        {
            // hideMenus runs first, so any open menu leaves mainGrid together with the
            // resized-layout panels.
            hideMenus();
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
        /// Counterpart of removeResizedWindowStackPanels, adding the same eight elements, including
        /// the three axis-label stack panels filled by the methods above.
        /// </summary>
        void addResizedWindowStackPanels()
        {
            mainGrid.Children.Add(stackPanelTopResizedWindow);
            mainGrid.Children.Add(stackPanelBottomResizedWindow);
            mainGrid.Children.Add(borderUtilityResizedWindow);
            mainGrid.Children.Add(borderSamplingResizedWindow);
            mainGrid.Children.Add(stackPanelCompanyLogo);
            mainGrid.Children.Add(stackPanelCh1VoltDivLabels);
            mainGrid.Children.Add(stackPanelCh2VoltDivLabels);
            mainGrid.Children.Add(stackPanelTimeDivlabels);
            
        }

        /// <summary>
        /// hideMenus first removes every menu, including menuCh1 if already open, so the Add below
        /// cannot add it twice. White marks the button whose menu is showing until hideMenus
        /// repaints it.
        /// </summary>
        private void buttonCh1_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(menuCh1);
            buttonCh1.Background = Brushes.White;

        }

        /// <summary>
        /// Same pattern as buttonCh1_Click, for channel 2.
        /// </summary>
        private void buttonCh2_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(menuCh2);
            buttonCh2.Background = Brushes.White;

        }

        /// <summary>
        /// Any left button press on the window closes open menus and restores the button colours.
        /// </summary>
        private void scopeWinowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            hideMenus();
        }

        /// <summary>
        /// Removes every popup menu from mainGrid, whichever is open, then resets button colours.
        /// The display and files buttons go back to Khaki; each channel button takes paint's on or
        /// off brush according to ch1On or ch2On. The menu handlers call this before adding their
        /// own menu.
        /// </summary>
        private void hideMenus()
        {
            mainGrid.Children.Remove(probeOptions); // mod 7/24/19
            mainGrid.Children.Remove(menuOptions);
            mainGrid.Children.Remove(menuCh2);
            mainGrid.Children.Remove(menuCh1);
            mainGrid.Children.Remove(filesUtility);
            mainGrid.Children.Remove(menuResizedWindowOptions);
            displayResizedWindow.Background = Brushes.Khaki;
            files.Background = Brushes.Khaki;
            if (ch1On)
            {
                buttonCh1.Background = paint.getOnBrush();
            }
            else
            {
                buttonCh1.Background = paint.getOffBrush();
            }
            if (ch2On)
            {
                buttonCh2.Background = paint.getOnBrush();
            }
            else
            {
                buttonCh2.Background = paint.getOffBrush();
            }

        }


        /// <summary>
        /// Opens the resized-window options menu and highlights its button, in the same pattern as
        /// the channel buttons.
        /// </summary>
        private void buttonResizedWindowOptions_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(menuResizedWindowOptions);
            displayResizedWindow.Background = Brushes.White;

        }
        /// <summary>
        /// Opens the files menu the same way.
        /// </summary>
        private void files_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(filesUtility);
            files.Background = Brushes.White;

        }
        /// <summary>
        /// Picks the trigger source from the resized-layout combo box: 0 calls getExternalTrigger,
        /// 1 getCh1Trigger, 2 getCh2Trigger, 3 getAltTrigger. Any other index, such as -1 with
        /// nothing selected, does nothing, and the whole handler is ignored while
        /// windowIsNormalized is true.
        /// </summary>
        private void comboBoxResizedWindowTriggering_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!windowIsNormalized)
            {

                if (comboBoxResizedWindowTriggering.SelectedIndex == 0)
                {
                    getExternalTrigger();
                }
                if (comboBoxResizedWindowTriggering.SelectedIndex == 1)
                {
                    getCh1Trigger();
                }
                if (comboBoxResizedWindowTriggering.SelectedIndex == 2)
                {
                    getCh2Trigger();
                }
                if (comboBoxResizedWindowTriggering.SelectedIndex == 3)
                {
                    getAltTrigger();
                }
            }
        }

        private void comboBoxResizedWindowTriggeringType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Indexes 0, 1 and 2 set exactly one of autoTrigger, normalTrigger and singleTrigger;
            // any other index leaves all three unchanged.
            if (comboBoxResizedWindowTriggeringType.SelectedIndex == 0) { autoTrigger = true; normalTrigger = false; singleTrigger = false; }
            if (comboBoxResizedWindowTriggeringType.SelectedIndex == 1) { autoTrigger = false; normalTrigger = true; singleTrigger = false; }
            if (comboBoxResizedWindowTriggeringType.SelectedIndex == 2) { autoTrigger = false; normalTrigger = false; singleTrigger = true; }

            // The comparison and the store both use previousTriggeringTypeCmboBoxIndex.
            if (comboBoxResizedWindowTriggeringType.SelectedIndex != previousTriggeringTypeCmboBoxIndex)
            {
                // getSetUp runs only when the type differs from the one last applied, so
                // reselecting the same entry rewrites the flags without calling it.
                getSetUp();
                previousTriggeringTypeCmboBoxIndex = comboBoxResizedWindowTriggeringType.SelectedIndex;
            }
        }




        /// <summary>
        /// Runs on every keystroke. Messages appear only when the Enter handler has set
        /// numberOfAveragesIsPressed, so partial input is at most coloured.
        /// </summary>
        private void textBoxNumberOfAveragesResizedWindow_TextChanged(object sender, TextChangedEventArgs e)
        {
            getNumberOfAveragesResizedWindow();
        }
        /// <summary>
        /// Reads the averaging count from the resized-layout box and mirrors it into
        /// textBoxNumberOfAverages. In history mode, "0", an empty box or an inf word in either
        /// box, or numberOfSamples of 257, selects endless accumulation. Otherwise the text must
        /// parse to a whole number from 1 to maxNumberOfAveraging, which becomes numberOfSamples
        /// and is applied through getSetUp.
        /// </summary>
        private void getNumberOfAveragesResizedWindow()
        {
            {



                // The whole method does nothing while InitializeTheInstrument.dll is set.
                if (!InitializeTheInstrument.dll) 
                {
                    int textBoxMin = 1;
                    int textBoxMax = maxNumberOfAveraging;
                    string message = "For the number of averages \"" + textBoxNumberOfAveragesResizedWindow.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(textBoxMin) + "and " + Convert.ToString(textBoxMax + " A blank space represents infinity for the history mode.");

                    try
                    {
                        if (history)
                        {
                            // Reset first, so history mode becomes endless only if one of the
                            // tests below matches on this call.
                            histographForever = false;
                            if (textBoxNumberOfAverages.Text == "0") { histographForever = true; }
                            if (textBoxNumberOfAverages.Text == "") { histographForever = true; }
                            if (textBoxNumberOfAverages.Text == "inf") { histographForever = true; }
                            if (textBoxNumberOfAverages.Text == "infinity") { histographForever = true; }
                            if (textBoxNumberOfAverages.Text == "INF") { histographForever = true; }
                            if (textBoxNumberOfAverages.Text == "INFINITY") { histographForever = true; }
                            if (textBoxNumberOfAveragesResizedWindow.Text == "0") { histographForever = true; }
                            if (textBoxNumberOfAveragesResizedWindow.Text == "") { histographForever = true; }
                            if (textBoxNumberOfAveragesResizedWindow.Text == "inf") { histographForever = true; }
                            if (textBoxNumberOfAveragesResizedWindow.Text == "infinity") { histographForever = true; }
                            if (textBoxNumberOfAveragesResizedWindow.Text == "INF") { histographForever = true; }
                            if (textBoxNumberOfAveragesResizedWindow.Text == "INFINITY") { histographForever = true; }
                            // This forces endless mode even when both boxes hold an ordinary
                            // number.
                            if (numberOfSamples == 257) { histographForever = true; }
                            // Setting the resized box's Text to a different value raises its
                            // TextChanged handler and re-enters this method. "inf" then matches
                            // again, so the re-entry ends in the same state.
                            if (histographForever)
                            {
                                textBoxNumberOfAverages.Text = "infinite";
                                textBoxNumberOfAveragesResizedWindow.Text = "inf";

                            }

                        }

                        if (histographForever == false)
                        {
                            // Convert.ToInt16 throws on empty or non-numeric text and on values
                            // outside -32768 to 32767, all of which land in the catch rather than
                            // the range check. For example, "12" parses, while "12.5" and "40000"
                            // throw.
                            int newValue = System.Convert.ToInt16(textBoxNumberOfAveragesResizedWindow.Text);
                            // Example outside history mode with maxNumberOfAveraging 64: "64" is
                            // accepted, while "65" and "0" go to the else branch.
                            if ((newValue <= textBoxMax) && (newValue >= textBoxMin))
                            {

                                textBoxNumberOfAverages.Foreground = Brushes.Black;
                                textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Black;
                                numberOfSamples = newValue;
                                textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                                getSetUp();
                            }
                            else
                            {

                                // Out of range: only textBoxNumberOfAverages turns red and
                                // numberOfSamples is unchanged. Only after Enter is the message
                                // shown and the resized box reset to numberOfSamples.
                                textBoxNumberOfAverages.Foreground = Brushes.Red;
                                if (numberOfAveragesIsPressed)
                                {
                                    System.Windows.MessageBox.Show(message, Title);
                                    textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Unparseable text in history mode is taken as endless accumulation
                        // instead of an error.
                        if (history)
                        {
                            histographForever = true;
                            textBoxNumberOfAverages.Text = "infinte";
                            textBoxNumberOfAveragesResizedWindow.Text = "inf";
                        }
                        else
                        {
                            // Outside history mode both boxes turn red; after Enter the message is
                            // shown and both are reset to numberOfSamples.
                            textBoxNumberOfAverages.Foreground = Brushes.Red;
                            textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Red;
                            if (numberOfAveragesIsPressed)
                            {
                                System.Windows.MessageBox.Show(message, Title);
                                textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                                textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
                            }
                        }
                    }
                }
            }
        }
        private void textBoxNumberOfAveragesResizedWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // The flag stays up only for this one validation call, which is what enables the
                // message box and the reset of the text.
                numberOfAveragesIsPressed = true;
                getNumberOfAveragesResizedWindow();
                numberOfAveragesIsPressed = false;
            }
        
        }






        private void textBoxBandwidthResizedWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Same Enter pattern as the averaging box, using bandwidthIsPressed.
                bandwidthIsPressed = true;
                getbandwidthResizedWindow();
                bandwidthIsPressed = false;
            }

        }
        private void textBoxBandwidthResizedWindow_TextChanged(object sender, TextChangedEventArgs e)
        {

            getbandwidthResizedWindow();
        }
        /// <summary>
        /// Validates the bandwidth typed in the resized layout against 20 to 50 and applies it
        /// through getSetUp. Unlike the averaging check, it runs whatever
        /// InitializeTheInstrument.dll holds.
        /// </summary>
        private void getbandwidthResizedWindow()
        {


            int textBoxMin = 20;
            int textBoxMax = 50;
            string message = "For the bandwidth \"" + textBoxBandwidthResizedWindow.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(textBoxMin) + "and " + Convert.ToString(textBoxMax + ".");

            try
            {

                // Text that is not a number, including an empty box, throws into the catch below.
                double newValue = System.Convert.ToDouble(textBoxBandwidthResizedWindow.Text);
                if ((newValue <= textBoxMax) && (newValue >= textBoxMin))
                {

                    textBoxBandwidthResizedWindow.Foreground = Brushes.Black;
                    textBoxBandwidth.Foreground = Brushes.Black;

                    // The cast drops the fraction, so 35.7 is stored as 35; 50.5 already fails the
                    // range check.
                    scopeBandwidth = (int)newValue;
                    getSetUp();

                }
                else
                {
                    // Out-of-range input is coloured red only while bandwidthLimit is set. The
                    // message and the reset of both boxes to scopeBandwidth still need Enter.
                    if (bandwidthLimit)
                    {
                        textBoxBandwidth.Foreground = Brushes.Red;
                        textBoxBandwidthResizedWindow.Foreground = Brushes.Red;
                    }
                    if (bandwidthIsPressed)
                    {
                        System.Windows.MessageBox.Show(message, Title);
                        textBoxBandwidth.Text = Convert.ToString(scopeBandwidth);
                        textBoxBandwidthResizedWindow.Text = Convert.ToString(scopeBandwidth);
                    }

                }
            }
            catch
            {
                // Unparseable text turns only textBoxBandwidth red, whatever bandwidthLimit holds.
                textBoxBandwidth.Foreground = Brushes.Red;
                if (bandwidthIsPressed)
                {
                    System.Windows.MessageBox.Show(message, Title);
                    textBoxBandwidth.Text = Convert.ToString(scopeBandwidth);
                    textBoxBandwidthResizedWindow.Text = Convert.ToString(scopeBandwidth);
                }
            }
        }
        /// <summary>
        /// Opens a measurements window only when none is marked added and xy is false. Setting
        /// scopeMeasureWindowIsAdded then stops further clicks from opening another while it stays
        /// set.
        /// </summary>
        private void Measurements_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeMeasureWindowIsAdded && xy == false)
            {
                measure = new scopeMeasurements();
                measure.Show();
                scopeMeasureWindowIsAdded = true;
            }
        }


    }


}
