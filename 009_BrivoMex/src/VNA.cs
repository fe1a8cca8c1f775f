using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;
using CyUSB;
using FFTW;
using Microsoft.Win32;
using System.Windows.Input;

namespace BrivoMex
{
    /// <summary>
    /// Interaction logic for VNA.xaml
    /// </summary>
    public partial class VNA : Window
    {
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            // getClosingSetUP also runs from VNAWindow_Closed, so after this button it runs twice
            // and must tolerate that.
            Close();
            getClosingSetUP();
        }

        private void borderTitleBar_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed) DragMove();
        }

        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            // Ignored while a sweep is unfinished or the loop runs, because resizing would redraw
            // the plot under it.
            if (graphIscomplete == true && loop == false)
            {
                VNAWindowIsMaximized = !VNAWindowIsMaximized;
                if (VNAWindowIsMaximized == true)
                {
                    maximizeTheWindow();
                    getSetUp();
                }
                else
                {
                    normalizeTheWindow();
                    getSetUp();
                }
            }
            
        }

        private void maximizeTheWindow()
        {
            // Fills the work area from its top left corner, so the taskbar stays visible.
            this.Top = 0;
            this.Left = 0;
            this.Width = System.Windows.SystemParameters.WorkArea.Width;
            this.Height = System.Windows.SystemParameters.WorkArea.Height;
            resize();
        }

        private void normalizeTheWindow()
        {
            this.Top = 0;
            this.Left = 0;
            // Fixed normal size; the window also goes back to the top left corner.
            this.Width = 920;
            this.Height = 720;
            resize();
        }

        private void resize()
        {
            try
            {
                //minimum window size condition
                if (this.Width < 390) this.Width = 390;
                if (this.Height < 300) this.Height = 300;
                //=========================================
                if (step > 0)
                {
                    screenRefreshIsTakingPlace = true;
                }

                //=====================================================
                //resizing the main grid 
                //=============================================================
                windowResizingIstakingPlaceForTheMouse = true;
                // Growth is measured against the size stored at the end of the last successful
                // resize. If anything throws before that store, the catch swallows it and the next
                // call measures against the older size.
                double increaseInWindowWidth = this.Width - previousWindowWidth;
                double increaseInWindowHeight = this.Height - previousWindowHeight;
                //////////////////
                /// adjusting the grid Height
                /// ///////////////////////
                double mainGridHeightRoom = mainGrid.Height + increaseInWindowHeight + mainGridHeightShortage;
                // A shrink larger than the grid's remaining height is kept as a negative shortage,
                // so later growth first pays it back. Example: grid 100, window shrinks 150, so
                // room is -50, the grid gets 0 and the shortage is -50; a later growth of 80 gives
                // 0 + 80 - 50 = 30.
                if (mainGridHeightRoom < 0)
                {
                    mainGridHeightShortage = mainGridHeightRoom;
                    mainGridHeightRoom = 0;
                }
                else
                {
                    mainGridHeightShortage = 0;
                }
                mainGrid.Height = mainGridHeightRoom;
                /////////////////////////
                //// adjusting the grid width
                //////////////////////
                double mainGridWidthRoom = mainGrid.Width + increaseInWindowWidth;
                // Width keeps no shortage, so a shrink past zero is lost and later growth starts
                // again from zero.
                if (mainGridWidthRoom < 0)
                {
 
                    mainGridWidthRoom = 0;
                }
                mainGrid.Width = mainGridWidthRoom;
                ///////////////////////
                //adjusting the title bar width
                ////////////////////////
                borderTitleBar.Width = borderTitleBar.Width + increaseInWindowWidth;
                /////////////////////////////
                //locating the panels at the proper places after resizing the window
                ///////////////////////////////
                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + increaseInWindowWidth;
                //====================================
                //adjusting the width of the label time
                //================================
                double gridBottomLabelsRoom = labelTime.Width + increaseInWindowWidth + labelWidthShortage;
                // Same carry-over as the grid height, so the time label gets back exactly the
                // width it lost below zero.
                if (gridBottomLabelsRoom < 0)
                {

                    labelWidthShortage = gridBottomLabelsRoom;
                    gridBottomLabelsRoom = 0;
                }
                else
                {
                    labelWidthShortage = 0;
                }
                labelTime.Width = gridBottomLabelsRoom;
                //=========================================
                //adjusting the screen width and height
                //========================================
                screenHeight = (int)this.Height;
                screenWidth = (int)this.Width;
                screenHeight = screenHeight - 150;
                screenWidth = screenWidth - 120;
                if (screenHeight < 1) screenHeight = 1;
                if (screenWidth < 1) screenWidth = 1;
                // The plot area is the window less 150 by 120, at least 1, and rounded up to even.
                // Example: width 921 gives 801, then 802.
                if (screenHeight % 2 == 1) screenHeight++;
                if (screenWidth % 2 == 1) screenWidth++;
                // Colours and grid lines are rebuilt before the plot is redrawn on them.
                getColors();
                getGridLines();
                // An unfinished graph is not redrawn here; only the grid and the colours are.
                if (graphIscomplete == true)
                {
                    refreshTheGainAndPhasePlot();
                }
                locateThePanelsAtTheProperPlace();
                //====================================
                previousWindowWidth = this.Width;
                previousWindowHeight = this.Height;
            }
            catch
            {
            }
        }

        private void locateThePanelsAtTheProperPlace()
        {
            borderScreen.Margin = new Thickness(50, 50, 0, 0);
            labelLogLastLabel.Margin = new Thickness(0, 50, 0, 25);
            stackPanelBottomResizedWindow.Margin = new Thickness(50, 0, 0, 5);
            stackpanelPhaseOffset.Margin = new Thickness(0, 50, 50, 0);
            if (this.Width < 1580)
            {
                // For windows narrower than 1580 the right margin is Width - 1520, which meets the
                // fixed margin of 60 at exactly 1580. Example: width 920 gives -600.
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, this.Width - 1520, 0);
            }
            else
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0);
            }

           //----------- fixing the labels at the right places
            getTheLabels();
        }

        //=======================================================================
        #region getting the spacing between the labels
        private void getTheLabels()
        {
            fillCh1VoltLabels();
            fillCh2VoltLabels();
            fillTheFreqLabels();
        }

        private void fillCh1VoltLabels()
        {
            double value;
            double height;
            int i;
            height = screenHeight;
            if (height < 0) height = 0;
            // One tenth of the plot height per division; the panel is 50 taller to fit the label
            // text.
            value = height / 10;
            stackPanelCh1VoltDivLabels.Height = height + (double)50;
            double[] doubleValues = new double[11];
            string[] stringValues = new string[11];
            for (i = 0; i < 11; i++)
            {
                // Label 0 is the top of the gain axis (bottom + range) and label 10 the bottom, in
                // tenths of gainRange.
                doubleValues[i] = gainPlotBottom + (double)(10 - i) * gainRange / (double)10;
                stringValues[i] = "dB";
            }
            labelv0Ch1.Content = string.Format("{0:0.0}", doubleValues[0]) + stringValues[0];
            labelv1Ch1.Content = string.Format("{0:0.0}", doubleValues[1]) + stringValues[1];
            labelv2Ch1.Content = string.Format("{0:0.0}", doubleValues[2]) + stringValues[2];
            labelv3Ch1.Content = string.Format("{0:0.0}", doubleValues[3]) + stringValues[3];
            labelv4Ch1.Content = string.Format("{0:0.0}", doubleValues[4]) + stringValues[4];
            labelv5Ch1.Content = string.Format("{0:0.0}", doubleValues[5]) + stringValues[5];
            labelv6Ch1.Content = string.Format("{0:0.0}", doubleValues[6]) + stringValues[6];
            labelv7Ch1.Content = string.Format("{0:0.0}", doubleValues[7]) + stringValues[7];
            labelv8Ch1.Content = string.Format("{0:0.0}", doubleValues[8]) + stringValues[8];
            labelv9Ch1.Content = string.Format("{0:0.0}", doubleValues[9]) + stringValues[9];
            labelv10Ch1.Content = string.Format("{0:0.0}", doubleValues[10]) + stringValues[10];
            ///////
            labelv0Ch1.Height = value;
            labelv1Ch1.Height = value;
            labelv2Ch1.Height = value;
            labelv3Ch1.Height = value;
            labelv4Ch1.Height = value;
            labelv5Ch1.Height = value;
            labelv6Ch1.Height = value;
            labelv7Ch1.Height = value;
            labelv8Ch1.Height = value;
            labelv9Ch1.Height = value;
            labelv10Ch1.Height = value;
            // With less than 14 per division, only labels 0, 4 and 8 are shown, each four
            // divisions tall. Below 28, every third label is shown, and below 55 every second. At
            // 55 or more all eleven are shown. Example: screenHeight 200 gives 20 per division, so
            // labels 0, 3, 6 and 9 are shown, each 60 high.
            if (value < 14)
            {
                value = 4 * value;
                labelv0Ch1.Height = value;
                labelv1Ch1.Height = 0;
                labelv2Ch1.Height = 0;
                labelv3Ch1.Height = 0;
                labelv4Ch1.Height = value;
                labelv5Ch1.Height = 0;
                labelv6Ch1.Height = 0;
                labelv7Ch1.Height = 0;
                labelv8Ch1.Height = value;
                labelv9Ch1.Height = 0;
                labelv10Ch1.Height = 0;
            }
            else if (value < 28)
            {
                value = 3 * value;
                labelv0Ch1.Height = value;
                labelv1Ch1.Height = 0;
                labelv2Ch1.Height = 0;
                labelv3Ch1.Height = value;
                labelv4Ch1.Height = 0;
                labelv5Ch1.Height = 0;
                labelv6Ch1.Height = value;
                labelv7Ch1.Height = 0;
                labelv8Ch1.Height = 0;
                labelv9Ch1.Height = value;
                labelv10Ch1.Height = 0;
            }
            else if (value < 55)
            {
                value = 2 * value;
                labelv0Ch1.Height = value;
                labelv1Ch1.Height = 0;
                labelv2Ch1.Height = value;
                labelv3Ch1.Height = 0;
                labelv4Ch1.Height = value;
                labelv5Ch1.Height = 0;
                labelv6Ch1.Height = value;
                labelv7Ch1.Height = 0;
                labelv8Ch1.Height = value;
                labelv9Ch1.Height = 0;
                labelv10Ch1.Height = value;
            }
        }
        private void fillCh2VoltLabels()
        {
            double value;
            double height;
            int i;
            height = screenHeight;
            if (height < 0) height = 0;
            value = height / 10;
            stackPanelCh2VoltDivLabels.Height = height + (double)50;
            double[] doubleValues = new double[11];
            string[] stringValues = new string[11];
            for (i = 0; i < 11; i++)
            {
                // Same layout as the gain axis: label 0 at phasePlotBottomScale + phaseRange, down
                // to label 10 at the bottom.
                doubleValues[i] = phasePlotBottomScale + (double)(10 - i) * phaseRange / (double)10;
                stringValues[i] = "°";
            }
            labelv0Ch2.Content = string.Format("{0:0.0}", doubleValues[0]) + stringValues[0];
            labelv1Ch2.Content = string.Format("{0:0.0}", doubleValues[1]) + stringValues[1];
            labelv2Ch2.Content = string.Format("{0:0.0}", doubleValues[2]) + stringValues[2];
            labelv3Ch2.Content = string.Format("{0:0.0}", doubleValues[3]) + stringValues[3];
            labelv4Ch2.Content = string.Format("{0:0.0}", doubleValues[4]) + stringValues[4];
            labelv5Ch2.Content = string.Format("{0:0.0}", doubleValues[5]) + stringValues[5];
            labelv6Ch2.Content = string.Format("{0:0.0}", doubleValues[6]) + stringValues[6];
            labelv7Ch2.Content = string.Format("{0:0.0}", doubleValues[7]) + stringValues[7];
            labelv8Ch2.Content = string.Format("{0:0.0}", doubleValues[8]) + stringValues[8];
            labelv9Ch2.Content = string.Format("{0:0.0}", doubleValues[9]) + stringValues[9];
            labelv10Ch2.Content = string.Format("{0:0.0}", doubleValues[10]) + stringValues[10];
            ///////
            labelv0Ch2.Height = value;
            labelv1Ch2.Height = value;
            labelv2Ch2.Height = value;
            labelv3Ch2.Height = value;
            labelv4Ch2.Height = value;
            labelv5Ch2.Height = value;
            labelv6Ch2.Height = value;
            labelv7Ch2.Height = value;
            labelv8Ch2.Height = value;
            labelv9Ch2.Height = value;
            labelv10Ch2.Height = value;
            // Same thinning steps as the gain labels, so both axes keep matching heights.
            if (value < 14)
            {
                value = 4 * value;
                labelv0Ch2.Height = value;
                labelv1Ch2.Height = 0;
                labelv2Ch2.Height = 0;
                labelv3Ch2.Height = 0;
                labelv4Ch2.Height = value;
                labelv5Ch2.Height = 0;
                labelv6Ch2.Height = 0;
                labelv7Ch2.Height = 0;
                labelv8Ch2.Height = value;
                labelv9Ch2.Height = 0;
                labelv10Ch2.Height = 0;
            }
            else if (value < 28)
            {
                value = 3 * value;
                labelv0Ch2.Height = value;
                labelv1Ch2.Height = 0;
                labelv2Ch2.Height = 0;
                labelv3Ch2.Height = value;
                labelv4Ch2.Height = 0;
                labelv5Ch2.Height = 0;
                labelv6Ch2.Height = value;
                labelv7Ch2.Height = 0;
                labelv8Ch2.Height = 0;
                labelv9Ch2.Height = value;
                labelv10Ch2.Height = 0;
            }
            else if (value < 55)
            {
                value = 2 * value;
                labelv0Ch2.Height = value;
                labelv1Ch2.Height = 0;
                labelv2Ch2.Height = value;
                labelv3Ch2.Height = 0;
                labelv4Ch2.Height = value;
                labelv5Ch2.Height = 0;
                labelv6Ch2.Height = value;
                labelv7Ch2.Height = 0;
                labelv8Ch2.Height = value;
                labelv9Ch2.Height = 0;
                labelv10Ch2.Height = value;

            }
        }

        private void fillTheFreqLabels()
        {
            //----------this will remove the last label when the graph goes back to the linear plotting mode
            //----------this will prevent the overlapping of the last label at the right lower corner of the plot
            //------------------------------------------
            mainGrid.Children.Remove(labelLogLastLabel);
            //----------this will set the starting point of the stack panel for the gain plot
            stackPanelFreqDivlabels.Margin = new Thickness((double)45 + positionShiftOfTheFreqStackPanel, 0, 0, 19);
            double value;
            double width;
            int i;
            width = screenWidth;
            if (width < 0) width = 0;
            // One tenth of the plot width per division; the stack panel is 60 wider to fit the
            // text of the last label.
            value = width / 10;
            stackPanelFreqDivlabels.Width = width + (double)60;
            labelt0.Width = value;
            labelt1.Width = value;
            labelt2.Width = value;
            labelt3.Width = value;
            labelt4.Width = value;
            labelt5.Width = value;
            labelt6.Width = value;
            labelt7.Width = value;
            labelt8.Width = value;
            labelt9.Width = value;
            labelt10.Width = value;
            // The equal widths set here only last until the decade widths below replace all eleven
            // of them.
            if (value < 10)
            {
                value = 10 * value;
                labelt0.Width = value;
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
            else if (value < 20)
            {
                value = 5 * value;
                labelt0.Width = value;
                labelt1.Width = 0;
                labelt2.Width = 0;
                labelt3.Width = 0;
                labelt4.Width = 0;
                labelt5.Width = value;
                labelt6.Width = 0;
                labelt7.Width = 0;
                labelt8.Width = 0;
                labelt9.Width = 0;
                labelt10.Width = value;
            }
            else if (value < 40)
            {
                value = 2 * value;
                labelt0.Width = value;
                labelt1.Width = 0;
                labelt2.Width = value;
                labelt3.Width = 0;
                labelt4.Width = value;
                labelt5.Width = 0;
                labelt6.Width = value;
                labelt7.Width = 0;
                labelt8.Width = value;
                labelt9.Width = 0;
                labelt10.Width = value;
            }
            //------------
            double div;
            // Decade labels: log10(stop/start) gives the number of decades shown, and each visible
            // label is one decade wide. Example: start 10 Hz, stop 100 kHz and screenWidth 800
            // give 4 decades, 200 per label, and labels 0 to 4 shown.
            div = (stopFrequency - startingFrequency) / 10;
            string[] unitStrings = new string[11];
            double[] values = new double[11];
            int powers = 1;
            // Label values start at virtualStartFrequency, or one decade above it when the sweep
            // starts above that value, and rise by a factor of ten per label.
            if (startingFrequency > virtualStartFrequency)
            {
                powers = 10;
            }
            else
            {
                powers = 1;
            }
            for (i = 0; i < 11; i++)
            {
                values[i] = (powers * System.Math.Pow(10, i)) * virtualStartFrequency;
            }
            //------------------
            double orderOfMagnitude;
            double tempOrderOfMagnitude;
            tempOrderOfMagnitude = stopFrequency / startingFrequency;
            orderOfMagnitude = System.Math.Log10(tempOrderOfMagnitude);
            double divWidth;
            divWidth = screenWidth / orderOfMagnitude;
            labelt0.Width = divWidth;
            if (orderOfMagnitude >= 1) labelt1.Width = divWidth;
            else labelt1.Width = 0;
            if (orderOfMagnitude >= 2) labelt2.Width = divWidth;
            else labelt2.Width = 0;
            if (orderOfMagnitude >= 3) labelt3.Width = divWidth;
            else labelt3.Width = 0;
            if (orderOfMagnitude >= 4) labelt4.Width = divWidth;
            else labelt4.Width = 0;
            if (orderOfMagnitude >= 5) labelt5.Width = divWidth;
            else labelt5.Width = 0;
            if (orderOfMagnitude >= 6) labelt6.Width = divWidth;
            else labelt6.Width = 0;
            if (orderOfMagnitude >= 7) labelt7.Width = divWidth;
            else labelt7.Width = 0;
            if (orderOfMagnitude >= 8) labelt8.Width = divWidth;
            else labelt8.Width = 0;
            if (orderOfMagnitude >= 9) labelt9.Width = divWidth;
            else labelt9.Width = 0;
            if (orderOfMagnitude >= 10) labelt10.Width = divWidth;
            else labelt10.Width = 0;
            ////////
            ///////// the lastLabel will appear for frequencies between 10^0 and 10^10
            ///////// or for any frequency provided that the resolution is fine enough to display the lastlabel
            //////// or for any frequency provided that the overlapping between labels is not going to occur
            string tempString;
            double multiplier;
            tempString = " Hz";
            multiplier = 1;
            // The stop value gets its own label only when at least 0.2 of a decade is left past
            // the last whole decade, that part is over 45 wide, and the window is over 700 wide.
            // Example: 10 Hz to 50 kHz is 3.7 decades, so the label shows "50.0 KHz".
            if (orderOfMagnitude - (int)orderOfMagnitude > 0.2
                && divWidth > 45 && this.Width > 700)
            {
                tempString = " uHz";
                multiplier = 1000000;
                if (stopFrequency >= 1.0 / 1000.0)
                {
                    tempString = " mHz";
                    multiplier = 1000;
                }
                if (stopFrequency >= 1)
                {
                    tempString = " Hz";
                    multiplier = 1;
                }
                if (stopFrequency >= 1000)
                {
                    tempString = " KHz";
                    multiplier = 1 / 1000.0;
                }
                if (stopFrequency >= 1000000)
                {
                    tempString = " MHz";
                    multiplier = 1 / 1000000.0;
                }
                //-------------------------------------
                labelLogLastLabel.Content = string.Format("{0:0.0}", stopFrequency * multiplier) + tempString;
            }
            else if (System.Math.Log10(stopFrequency / plotStartFrequency) > 11)
            {
                string tempString1;
                double multiplier1;
                tempString1 = " uHz";
                multiplier1 = 1000000;
                if (stopFrequency >= 1.0 / 1000.0)
                {
                    tempString1 = " mHz";
                    multiplier1 = 1000;
                }
                if (stopFrequency >= 1)
                {
                    tempString1 = " Hz";
                    multiplier1 = 1;
                }
                if (stopFrequency >= 1000)
                {
                    tempString1 = " KHz";
                    multiplier1 = 1 / 1000.0;
                }
                if (stopFrequency >= 1000000)
                {
                    tempString1 = " MHz";
                    multiplier1 = 1 / 1000000.0;
                }
                //-------------------------------------
                labelLogLastLabel.Content = string.Format("{0:0.0}", stopFrequency * multiplier1) + tempString1;
            }
            //=============
            string[] tempStringArray = new string[11];
            double[] tempMultiplierArray = new double[11];
            for (i = 0; i < 11; i++)
            {
                tempString = " uHz";
                multiplier = 1000000;
                tempStringArray[i] = "{0:0.0}";
                // Each later test overrides the earlier one, so the tests must stay in ascending
                // order; the largest unit not above the value wins. Example: 2500 gives " KHz" and
                // 1/1000, shown as "2.5 KHz". Values below 1/1000 stay in uHz.
                if (values[i] >= 1.0 / 1000.0)
                {
                    tempString = " mHz";
                    multiplier = 1000;
                    tempStringArray[i] = "{0:0.0}";
                }
                if (values[i] >= 1)
                {
                    tempString = " Hz";
                    multiplier = 1;
                    tempStringArray[i] = "{0:0.0}";
                }
                if (values[i] >= 1000)
                {
                    tempString = " KHz";
                    multiplier = 1 / 1000.0;
                    tempStringArray[i] = "{0:0.0}";
                }
                if (values[i] >= 1000000)
                {
                    tempString = " MHz";
                    multiplier = 1 / 1000000.0;
                    tempStringArray[i] = "{0:0.0}";
                }
                unitStrings[i] = tempString;
                tempMultiplierArray[i] = multiplier;

            }
            // A format failure here is only written to the console, so the labels keep whatever
            // text was set before the failing one.
            try
            {
                labelt0.Content = string.Format(tempStringArray[0], values[0] * tempMultiplierArray[0]) + unitStrings[0];
                labelt1.Content = string.Format(tempStringArray[1], values[1] * tempMultiplierArray[1]) + unitStrings[1];
                labelt2.Content = string.Format(tempStringArray[2], values[2] * tempMultiplierArray[2]) + unitStrings[2];
                labelt3.Content = string.Format(tempStringArray[3], values[3] * tempMultiplierArray[3]) + unitStrings[3];
                labelt4.Content = string.Format(tempStringArray[4], values[4] * tempMultiplierArray[4]) + unitStrings[4];
                labelt5.Content = string.Format(tempStringArray[5], values[5] * tempMultiplierArray[5]) + unitStrings[5];
                labelt6.Content = string.Format(tempStringArray[6], values[6] * tempMultiplierArray[6]) + unitStrings[6];
                labelt7.Content = string.Format(tempStringArray[7], values[7] * tempMultiplierArray[7]) + unitStrings[7];
                labelt8.Content = string.Format(tempStringArray[8], values[8] * tempMultiplierArray[8]) + unitStrings[8];
                labelt9.Content = string.Format(tempStringArray[9], values[9] * tempMultiplierArray[9]) + unitStrings[9];
                labelt10.Content = string.Format(tempStringArray[10], values[10] * tempMultiplierArray[10]) + unitStrings[10];

            }
            catch
            {
                Console.WriteLine("fillTheFreqLabels()");
            }


        }
        #endregion
        //==========================================================================
        #region getting the colors
        private void hideMenus()
        {
            // Both menus are removed before either is added, because WPF throws when an element
            // that already has a parent is added again.
            mainGrid.Children.Remove(filesUtility);
            mainGrid.Children.Remove(menuResizedWindowOptions);
            displayResizedWindow.Background = paint.getUtilityBrush();
            files.Background = paint.getUtilityBrush();
        }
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

        private void getColors()
        {
            getGainColor();
            getPhaseColor();
        }

        private void getGainColor()
        {
            // Each control gets its own brush built from gainC, so a colour change is seen only
            // after this runs again.
            buttonGain.Foreground = new SolidColorBrush(gainC);
            buttonGainZoomIn.Foreground = new SolidColorBrush(gainC);
            buttonGainZoomOut.Foreground = new SolidColorBrush(gainC);
            labelv0Ch1.Foreground = new SolidColorBrush(gainC);
            labelv1Ch1.Foreground = new SolidColorBrush(gainC);
            labelv2Ch1.Foreground = new SolidColorBrush(gainC);
            labelv3Ch1.Foreground = new SolidColorBrush(gainC);
            labelv4Ch1.Foreground = new SolidColorBrush(gainC);
            labelv5Ch1.Foreground = new SolidColorBrush(gainC);
            labelv6Ch1.Foreground = new SolidColorBrush(gainC);
            labelv7Ch1.Foreground = new SolidColorBrush(gainC);
            labelv8Ch1.Foreground = new SolidColorBrush(gainC);
            labelv9Ch1.Foreground = new SolidColorBrush(gainC);
            labelv10Ch1.Foreground = new SolidColorBrush(gainC);
            labelOverloadUnderloadGainOrImpedance.Foreground = new SolidColorBrush(gainC);
            increaseGainOffset.Foreground = new SolidColorBrush(gainC);
            reduceGainOffset.Foreground = new SolidColorBrush(gainC);
        }

        private void getPhaseColor()
        {
            buttonPhase.Foreground = new SolidColorBrush(phaseC);
            buttonPhaseZoomIn.Foreground = new SolidColorBrush(phaseC);
            buttonPhaseZoomOut.Foreground = new SolidColorBrush(phaseC);
            labelv0Ch2.Foreground = new SolidColorBrush(phaseC);
            labelv1Ch2.Foreground = new SolidColorBrush(phaseC);
            labelv2Ch2.Foreground = new SolidColorBrush(phaseC);
            labelv3Ch2.Foreground = new SolidColorBrush(phaseC);
            labelv4Ch2.Foreground = new SolidColorBrush(phaseC);
            labelv5Ch2.Foreground = new SolidColorBrush(phaseC);
            labelv6Ch2.Foreground = new SolidColorBrush(phaseC);
            labelv7Ch2.Foreground = new SolidColorBrush(phaseC);
            labelv8Ch2.Foreground = new SolidColorBrush(phaseC);
            labelv9Ch2.Foreground = new SolidColorBrush(phaseC);
            labelv10Ch2.Foreground = new SolidColorBrush(phaseC);
            labelOverloadUnderloadPhase.Foreground = new SolidColorBrush(phaseC);
            increasePhaseOffset.Foreground = new SolidColorBrush(phaseC);
            reducePhaseOffset.Foreground = new SolidColorBrush(phaseC);
        }

        #endregion
        //==============================================
        private void getClosingSetUP()
        {
            // Resets the sweep, then tells Menu its setup has changed and that this window is
            // closed, and lets the oscilloscope timer run again.
            reset();

            Menu.menuSetUpNeedsToBeChanged = true;

            mainGrid.Children.Remove(mVNA);
            mainGrid.Children.Remove(c);
            normalizeTheWindow();
            Menu.VNA = false;
            Oscilloscope.stopTheTimer = false;
            GC.Collect();
        }
        //------ called automatically on garbage collection

        ~VNA()
        {
            GC.Collect();
        }
        private void VNAWindow_Closed(object sender, EventArgs e)
        {
            getClosingSetUP();
        }

        private void VNAWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            hideMenus();
            // No resize while looping, so historyPixels keeps the size it was given when the loop
            // started.
            if (!loop)
                resize();
        }
        private void VNAWindowMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            hideMenus();
        }
        private void exit_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
        }

        /// <summary>
        /// Locks every input that could change the sweep while it is running; enableControls undoes
        /// it.
        /// </summary>
        private void disableControls()
        {
            TextBoxIntegrationTime.IsEnabled = false;
            TextBoxMeasuremntResolution.IsEnabled = false;
            TextBoxStartFreq.IsEnabled = false;
            TextBoxStopFreq.IsEnabled = false;
            TextBoxSweepAmplitude.IsEnabled = false;
            TextBoxSweepOffset.IsEnabled = false;
            TextBoxSweepResolution.IsEnabled = false;
            buttonStartFrequencyUnit.IsEnabled = false;
            buttonStopFrequencyUnit.IsEnabled = false;
            buttonAC.IsEnabled = false;
            buttonDC.IsEnabled = false;
            files.IsEnabled = false;
            buttonFreq.IsEnabled = false;
            buttonGain.IsEnabled = false;
            buttonPhase.IsEnabled = false;
            buttonGainZoomIn.IsEnabled = false;
            buttonGainZoomOut.IsEnabled = false;
            buttonPhaseZoomIn.IsEnabled = false;
            buttonPhaseZoomOut.IsEnabled = false;
            displayResizedWindow.IsEnabled = false;
            buttonResetResizedWindow.IsEnabled = false;
            calibrateResizedWindow.IsEnabled = false;
            helpResizedWindow.IsEnabled = false;
            buttonS11.IsEnabled = false;
            buttonS12.IsEnabled = false;
            buttonS22.IsEnabled = false;
            buttonS21.IsEnabled = false;
            buttonSmithChart.IsEnabled = false;
            buttonSmithZ.IsEnabled = false;
            buttonSmithY.IsEnabled = false;
            buttonS11Gain.IsEnabled = false;
            buttonS12Gain.IsEnabled = false;
            buttonS22Gain.IsEnabled = false;
            buttonS21Gain.IsEnabled = false;
            buttonS11Phase.IsEnabled = false;
            buttonS12Phase.IsEnabled = false;
            buttonS22Phase.IsEnabled = false;
            buttonS21Phase.IsEnabled = false;
        }
        private void enableControls()
        {
            // Inverting the register makes the stored value differ from the current one, so the
            // next comparison of the two sees a change.
            previousGainRegister = !gainRegister;
            gainRegisterFirstSetting = true;
            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;
            TextBoxIntegrationTime.IsEnabled = true;
            TextBoxMeasuremntResolution.IsEnabled = true;
            TextBoxStartFreq.IsEnabled = true;
            TextBoxStopFreq.IsEnabled = true;
            TextBoxSweepAmplitude.IsEnabled = true;
            TextBoxSweepOffset.IsEnabled = true;
            TextBoxSweepResolution.IsEnabled = true;
            buttonStartFrequencyUnit.IsEnabled = true;
            buttonStopFrequencyUnit.IsEnabled = true;
            buttonAC.IsEnabled = true;
            buttonDC.IsEnabled = true;
            files.IsEnabled = true;
            buttonFreq.IsEnabled = true;
            buttonGain.IsEnabled = true;
            buttonPhase.IsEnabled = true;
            buttonGainZoomIn.IsEnabled = true;
            buttonGainZoomOut.IsEnabled = true;
            buttonPhaseZoomIn.IsEnabled = true;
            buttonPhaseZoomOut.IsEnabled = true;
            displayResizedWindow.IsEnabled = true;
            processIsCompleted = true;
            buttonResetResizedWindow.IsEnabled = true;
            calibrateResizedWindow.IsEnabled = true;
            helpResizedWindow.IsEnabled = true;
            buttonS11.IsEnabled = true;
            buttonS12.IsEnabled = true;
            buttonS22.IsEnabled = true;
            buttonS21.IsEnabled = true;
            // The Smith chart buttons come back only for the demo setup; disableControls always
            // turns them off.
            if (calibrationWindow.setUpIsForDemo == true)
            {
                buttonSmithChart.IsEnabled = true;
                buttonSmithZ.IsEnabled = true;
                buttonSmithY.IsEnabled = true;
            }
            buttonS11Gain.IsEnabled = true;
            buttonS12Gain.IsEnabled = true;
            buttonS22Gain.IsEnabled = true;
            buttonS21Gain.IsEnabled = true;
            buttonS11Phase.IsEnabled = true;
            buttonS12Phase.IsEnabled = true;
            buttonS22Phase.IsEnabled = true;
            buttonS21Phase.IsEnabled = true;

        }
        private void getTextBoxes()
        {
            // Each reader runs only while no earlier one has set fault, so the first bad field
            // stops the rest. On a fault, fftLength keeps its previous value.
            getAmplitude();
            if (!fault) getOffset();
            if (!fault) getResolution();
            if (!fault) getStartFrequency();
            if (!fault) getStopFrequency();
            if (!fault) getDwelltime();
            if (!fault)
            {
                getFFTResolution();
                // The FFT length halves each time the resolution doubles, from 2^19 down to 2^11.
                // Example: resolution 50 falls under 80, so 65536. The last step breaks at 1300,
                // not 1280.
                if (measurementResolution < 10)
                {
                    fftLength = 524288;
                }
                else if (measurementResolution < 20)
                {
                    fftLength = 262144;
                }
                else if (measurementResolution < 40)
                {
                    fftLength = 131072;
                }
                else if (measurementResolution < 80)
                {
                    fftLength = 65536;
                }
                else if (measurementResolution < 160)
                {
                    fftLength = 32768;
                }
                else if (measurementResolution < 320)
                {
                    fftLength = 16384;
                }
                else if (measurementResolution < 640)
                {
                    fftLength = 8192;
                }
                else if (measurementResolution < 1300)
                {
                    fftLength = 4096;
                }
                else fftLength = 2048;

            }
            //-----------
            string tempString;
            tempString = " uHz";
            double multiplier;
            multiplier = 1000000;
            // The unit is picked from plotStartFrequency, while the shown number is
            // startingFrequency shown with four decimals.
            if (plotStartFrequency >= 1.0 / 1000.0)
            {
                tempString = " mHz";
                multiplier = 1000;
            }
            if (plotStartFrequency >= 1)
            {
                tempString = " Hz";
                multiplier = 1;
            }
            if (plotStartFrequency >= 1000)
            {
                tempString = " KHz";
                multiplier = 1 / 1000.0;
            }
            if (plotStartFrequency >= 1000000)
            {
                tempString = " MHz";
                multiplier = 1 / 1000000.0;
            }
            //-------------------------------------
            labelSignalFrequency.Content = string.Format("{0:0.0000}", startingFrequency * multiplier) + tempString;
            //--------------
        }

        private void buttonStartSweep_Click(object sender, RoutedEventArgs e)
        {
            // Whatever the stop button showed before, it is set back to Pause before a new sweep
            // starts.
            buttonStopSweep.Background = paint.getUtilityBrush();
            buttonStopSweep.Content = "Pause";
            start();
        }

        private void buttonInfiniteLoop_Click(object sender, RoutedEventArgs e)
        {

            loop = !loop;
            if (loop)
            {
                // Four bytes for each pixel of the plot grid at the moment the loop starts.
                // Example: 400 by 800 gives 1,280,000 bytes. Resizing and maximizing are blocked
                // while the loop runs, so the buffer keeps matching the grid.
                historyPixels = new byte[(int)(4 * imagePlotGrid.Height * imagePlotGrid.Width)];
            }
            else
            {
                // Leaving the loop clears the stored history and redraws an empty grid.
                zeroHistoryPixels();
                getGridLines();
            }
            if (loop == true)
            {
                buttonInfiniteLoop.Background = paint.getOnBrush();
            }
            else
            {
                buttonInfiniteLoop.Background = paint.getOffBrush();
            }

        }
    }
}
