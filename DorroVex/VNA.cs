/*
 * Draws and manages a frequency-response display window. It lays a stored reference sweep over the
 * plot as WPF lines, either as gain and phase traces against a log frequency axis or as a path
 * across a Smith chart, and it can remove them again. resize recomputes screenWidth and
 * screenHeight from the window size, then redraws the grid or chart and any finished plot, and
 * then places the panels and rebuilds the axis labels. getSetUp brings buttons, menu headers and
 * text boxes in line with the window's fields and redraws the active screen. getGridLines and
 * drawSmithChart paint into the shared pixels buffer through setGridPixel, and the origin and
 * virtual start frequency that the grid finds feed the frequency labels built after it. The other
 * handlers open menus and the colour picker, and print, save or open pictures of the window,
 * several of them only while no calibration is running.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Win32;

namespace DorroVex
{
    public partial class VNA : Window
    {


        //The path associated with a line
        //position, angle, length

        private void loadRef()
        {
            // Builds the reference overlay from refData. The array holds blocks of numberOfSteps
            // values: magnitudes in dB first, then phases in degrees; nothing after the second
            // block is read here. For example, 300 values give 100 steps, with magnitudes at 0..99
            // and phases at 100..199. All three line arrays get the same length so that removeRef
            // can walk them together, and each branch fills only some slots. The lines go straight
            // into mainGrid and stay there until removeRef takes them out.
            int numberOfElements = refData.Length;
            int numberOfSteps = numberOfElements / 3;
            gainLineRef = new Line[numberOfSteps];
            phaseLineRef = new Line[numberOfSteps];
            ZLineRef = new Line[numberOfSteps];
            //Get the magnitude ref and phase ref
            double[] magDB = new double[numberOfSteps];
            double[] phaseDegrees = new double[numberOfSteps];

            // Splits the first two blocks into separate magnitude and phase arrays, indexed by
            // step.
            for (int i = 0; i < numberOfSteps; i++)
            {
                magDB[i] = refData[i];
                phaseDegrees[i] = refData[i + numberOfSteps];
            }

            // The gain colour strokes both the gain trace and the Smith chart path; the phase
            // colour strokes only the phase trace.
            SolidColorBrush lineBrush = new SolidColorBrush(gainC);
            SolidColorBrush lineBrush1 = new SolidColorBrush(phaseC);
                       
            // On the Smith chart each step becomes one point, placed inside the circle of radius
            // SmithChartbiggestRealRadius that drawSmithChart uses, and consecutive points are
            // joined by lines.
            if (smithChart)
            {
                double[] realz = new double[numberOfSteps];
                double[] imgz = new double[numberOfSteps];

                for (int i = 0; i < numberOfSteps; i++)
                {
                    // The dB magnitude becomes a linear ratio and the phase becomes radians before
                    // normalizing; for example, -6 dB gives about 0.501 and 90 degrees gives pi/2.
                    double m = Math.Pow(10, magDB[i] / 20);
                    double a = phaseDegrees[i] * Math.PI / 180;
                    impedance z = getNormalizedImpedance(m, a);
                    realz[i] = z.realPart;
                    imgz[i] = z.imgPart;
                }

                // R/(1+r) is the radius of the constant-resistance circle and R/x that of the
                // reactance arc, the same circles drawSmithChart draws; the point is where they
                // cross. With R = 100, r = 1 and x = 1: zReal = 50, imgDevideOne = 100, firstHalf
                // = 0.5, and secondHalf = 2 atan(0.5), whose cosine is 0.6 and sine 0.8. The point
                // sits 100 - (50 + 30) = 20 pixels right of the centre and 40 above it, which is
                // 100 times the reflection coefficient (1 + 2j) / 5.
                double zReal = 1 * SmithChartbiggestRealRadius / (1 + realz[0]);
                double imgDevideOne = 1 * SmithChartbiggestRealRadius / imgz[0]; //I think one should not be dived by anything here
                double imgLength = System.Math.Abs(imgDevideOne);

                // A sign of -1 moves the point up the screen for positive reactance, and +1 moves
                // it down for negative reactance. When imgz is 0, the double division gives
                // infinity, firstHalf becomes 0, and the point falls on the real axis at R -
                // 2R/(1+r) from the centre.
                double sign = -1;

                if (imgDevideOne < 0)
                {
                    sign = 1;
                }

                double firstHalf = zReal / imgLength;
                double secondHalf = 2 * Math.Atan(firstHalf);

                // The point of step 0 is the start of the first segment.
                double lineY1 = borderScreen.Margin.Top + screenHeight / 2 + (sign * zReal * Math.Sin(secondHalf));
                double lineX1 = borderScreen.Margin.Left + screenWidth / 2 + SmithChartbiggestRealRadius - (zReal + zReal * Math.Cos(secondHalf));

               // Segment i - 2 runs from the previous point to the point of step i - 1. The path
               // therefore covers steps 0 to numberOfSteps - 2, and the last two slots of ZLineRef
               // stay null, which removeRef's null checks allow.
               for(int i = 2; i < ZLineRef.Length; i++)
                 {
                       // lineNumber is not a local, so its last value remains set after this
                       // method returns.
                       lineNumber = i - 2;
                      
                      ZLineRef[lineNumber] = new Line();
                      
                    // Applies the same mapping as for the first point, this time to step i - 1.
                    zReal = 1 * SmithChartbiggestRealRadius / (1 + realz[i - 1]);
                    imgDevideOne = 1 * SmithChartbiggestRealRadius / imgz[i - 1]; //I think one should not be dived by anything here
                    imgLength = Math.Abs(imgDevideOne);

                    sign = -1;

                    if (imgDevideOne < 0)
                    {
                        sign = 1;
                    }

                    firstHalf = zReal / imgLength;
                    secondHalf = 2 * Math.Atan(firstHalf);

                    double lineY2 = borderScreen.Margin.Top + screenHeight / 2 + (sign * zReal * Math.Sin(secondHalf));
                    double lineX2 = borderScreen.Margin.Left + screenWidth / 2 + SmithChartbiggestRealRadius - (zReal + zReal * Math.Cos(secondHalf));

                    ZLineRef[lineNumber] = new Line();

                    ZLineRef[lineNumber].Stroke = lineBrush;
                    ZLineRef[lineNumber].StrokeThickness = 1;

                    ZLineRef[lineNumber].X1 = lineX1;
                    ZLineRef[lineNumber].Y1 = lineY1;
                    ZLineRef[lineNumber].X2 = lineX2;
                    ZLineRef[lineNumber].Y2 = lineY2;


                    // The end of this segment becomes the start of the next, so the segments join
                    // into one continuous path.
                    lineY1 = lineY2;
                    lineX1 = lineX2;

                    mainGrid.Children.Add(ZLineRef[lineNumber]);
               }
            }
            else
            {
                //This n places the first point
                double n = 0;

                // The first point is placed on a log axis running from plotStartFrequency to
                // stopFrequency across screenWidth. With plotStartFrequency 10 Hz,
                // startingFrequency 100 Hz and stopFrequency 100 kHz, b = 4 and d = 1, so n is a
                // quarter of the width in from the left border.
                double a = stopFrequency / plotStartFrequency;

                double b = Math.Log10(a);

                double c1 = startingFrequency / plotStartFrequency;

                double d = Math.Log10(c1);

                n = ((screenWidth * d) / b) + borderScreen.Margin.Left;

                double lineX1 = n;
                // The width that remains right of the first point is shared evenly between the
                // steps; in the example above, plotWidth is three quarters of screenWidth.
                double plotWidth = screenWidth - (lineX1 - borderScreen.Margin.Left);

                //Get the starting points
                double gainLine2Y1 = (-screenHeight / gainRange) * (magDB[0] - gainPlotTopScale) + borderScreen.Margin.Top;

                if (gainLine2Y1 > screenHeight + borderScreen.Margin.Top)
                {
                    gainLine2Y1 = screenHeight + borderScreen.Margin.Top;
                }

                if (gainLine2Y1 < borderScreen.Margin.Top)
                {
                    gainLine2Y1 = borderScreen.Margin.Top;
                }

                // The phase start uses the same mapping and clamping, with phaseRange and
                // phasePlotTopScale.
                double phaseLine2Y1 = (-screenHeight / phaseRange) * (phaseDegrees[0] - phasePlotTopScale) + borderScreen.Margin.Top;
                
                if (phaseLine2Y1 > screenHeight + borderScreen.Margin.Top)
                {
                    phaseLine2Y1 = screenHeight + borderScreen.Margin.Top;
                }

                if (phaseLine2Y1 < borderScreen.Margin.Top)
                {
                    phaseLine2Y1 = borderScreen.Margin.Top;
                }

                // Segment f ends at x = n + f * plotWidth / (numberOfSteps - 2) with the value of
                // step f, so f = numberOfSteps - 2 reaches n + plotWidth, the right edge. The
                // first segment starts and ends at x = n.
                for (int i = 1; i < numberOfSteps; i++)
                {
                    int f = i - 1;

                    double lineX2 = (double)1 * f * plotWidth / (numberOfSteps - 2) + n;

                    // While gain is removed from the plot, these slots of gainLineRef stay null
                    // and nothing is added to the grid.
                    if (!removeGainFromThePlot)
                    {
                        gainLineRef[f] = new Line();

                        gainLineRef[f].Stroke = lineBrush;
                        gainLineRef[f].StrokeThickness = 1;

                        gainLineRef[f].X1 = lineX1;
                        gainLineRef[f].Y1 = gainLine2Y1;
                        gainLineRef[f].X2 = lineX2;
                        gainLineRef[f].Y2 = (-screenHeight / gainRange) * (magDB[i - 1] - gainPlotTopScale) + borderScreen.Margin.Top;

                        if (gainLineRef[f].Y2 > screenHeight + borderScreen.Margin.Top)
                        {
                            gainLineRef[f].Y2 = screenHeight + borderScreen.Margin.Top;
                        }

                        if (gainLineRef[f].Y2 < borderScreen.Margin.Top)
                        {
                            gainLineRef[f].Y2 = borderScreen.Margin.Top;
                        }

                        // The clamped end point is carried over as the next segment's start.
                        gainLine2Y1 = gainLineRef[f].Y2;

                        mainGrid.Children.Add(gainLineRef[f]);
                    }

                    // Phase segments follow the same steps as gain, with their own carried start
                    // and their own null slots when phase is removed.
                    if (!removePhaseFromThePlot)
                    {
                        phaseLineRef[f] = new Line();

                        phaseLineRef[f].Stroke = lineBrush1;
                        phaseLineRef[f].StrokeThickness = 1;

                        phaseLineRef[f].X1 = lineX1;
                        phaseLineRef[f].Y1 = phaseLine2Y1;
                        phaseLineRef[f].X2 = lineX2;
                        phaseLineRef[f].Y2 = (-screenHeight / phaseRange) * (phaseDegrees[i - 1] - phasePlotTopScale) + borderScreen.Margin.Top;

                        if (phaseLineRef[f].Y2 > screenHeight + borderScreen.Margin.Top)
                        {
                            phaseLineRef[f].Y2 = screenHeight + borderScreen.Margin.Top;
                        }

                        if (phaseLineRef[f].Y2 < borderScreen.Margin.Top)
                        {
                            phaseLineRef[f].Y2 = borderScreen.Margin.Top;
                        }

                        phaseLine2Y1 = phaseLineRef[f].Y2;

                        mainGrid.Children.Add(phaseLineRef[f]);
                    }

                    // The x position advances on every step, even when both traces are hidden, so
                    // a trace shown later still lines up with the axis.
                    lineX1 = lineX2;
                }
            }

            // Set in both modes; only removeRef clears it.
            referenceIsLoaded = true;
        }

        private void removeRef()
        {
            // loadRef sized the three arrays together, so gainLineRef's length bounds all three;
            // null slots are lines that were never drawn. If no reference was ever loaded, nothing
            // is removed, but the flag is still cleared.
            if (gainLineRef != null)
            {
                for (int i = 0; i < gainLineRef.Length; i++)
                {
                    if (gainLineRef[i] != null)
                    {
                        mainGrid.Children.Remove(gainLineRef[i]);
                    }

                    if (phaseLineRef[i] != null)
                    {
                        mainGrid.Children.Remove(phaseLineRef[i]);
                    }

                    if (ZLineRef[i] != null)
                    {
                        mainGrid.Children.Remove(ZLineRef[i]);
                    }
                }
            }

            referenceIsLoaded = false;
        }



        #region "Define the interactions happening between the user and the buttons"
        //This function is the help
        private void help_Click(object sender, RoutedEventArgs e)
        {
            // The manual opens only while neither the oscilloscope nor this window is calibrating.
            // The shell starts whatever handler the system associates with the address, and any
            // failure to start it is ignored.
            if ((!Oscilloscope.scopeIsbeingcalibrated) && (!calibrationInProgress))
            {
                try
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://docs.example/PDFs/Frequency%20Response%20Analyzer%20Manual.pdf") { UseShellExecute = true });
                }
                catch
                {
                }
            }
        }
        //This function brings up the screen color menu
        private void screenColor_Click(object sender, RoutedEventArgs e)
        {
            // Clearing ColorPicker.coloringIsDone and screenColorIsDone, and no other flag, is
            // what tells this button apart from the other colour buttons. The picker c is removed
            // before it is added because WPF refuses to add an element that already has a parent.
            // Adding it last also draws it above the other children of mainGrid.
            ColorPicker.coloringIsDone = false;
            screenColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);

            c.Margin = new Thickness(10, 10, 10, 10);
        }
        //This function brings up the screen grid color menu
        private void gridColor_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as screenColor_Click, with gridColorIsDone as the flag that is cleared.
            ColorPicker.coloringIsDone = false;
            gridColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);

            c.Margin = new Thickness(10, 10, 10, 10);
        }

        private void ch1Color_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as the other colour buttons, with gainColorIsDone as the flag that is
            // cleared.
            ColorPicker.coloringIsDone = false;
            gainColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);

            c.Margin = new Thickness(10, 10, 10, 10);
        }

        private void ch2Color_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as the other colour buttons, with phaseColorIsDone as the flag that is
            // cleared.
            ColorPicker.coloringIsDone = false;
            phaseColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);

            c.Margin = new Thickness(10, 10, 10, 10);
        }

        private void fineGrid_Click(object sender, RoutedEventArgs e)
        {
            fineGridIsOn = !fineGridIsOn; //Invert the value associated with this button
            // getGridLines redraws the gain and phase grid at once. getSetUp then redraws
            // whichever screen is active, so on the Smith chart the chart image replaces that
            // grid.
            getGridLines();
            getSetUp();
        }

        //////////////////////////////
        //ResizedWindowButton interactions the mouse have with the VNA
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        //The user x's out the program
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        //VNA window title bar's mouse move response
        //The mouse interaction the user has with the VNA window b title bar
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is valid only while the left button is down, so it is called only then.
            if (e.LeftButton == MouseButtonState.Pressed) this.DragMove();
        }

        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            // The click does nothing until graphIscomplete is set, and nothing at all while loop
            // is on.
            if (graphIscomplete && (!loop))
            {
                VNAWindowIsMaximized = !VNAWindowIsMaximized; //Invert

                if (VNAWindowIsMaximized == true)
                {
                    // Both branches call getSetUp after resizing, so the buttons, text boxes and
                    // screen are refreshed at the new size.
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
            this.Top = 0; //This plays a major role in maximizing the window
            this.Left = 0;

            // WorkArea is the desktop minus the taskbar, so the window fills the usable screen
            // without covering it.
            this.Width = SystemParameters.WorkArea.Width;
            this.Height = SystemParameters.WorkArea.Height;

            resize();
        }

        private void normalizeTheWindow()
        {
            this.Top = 0;
            this.Left = 0;

            // At 920 by 720, resize subtracts 120 and 150, giving an 800 by 570 plot screen.
            this.Width = 920;
            this.Height = 720;

            resize();
        }
        #endregion

        #region "Resize the window and locate the proper elements according to the size of the window, also, set the pixel size for screenWidth and screenHeight"
        //The main job of this function is to resize the screen and set the screenHeight and screenWidth variables and then
        //calculate the new set-up
        private void resize()
        {
            // Any exception ends the resize silently. Because previousWindowWidth and
            // previousWindowHeight are stored only at the end, the next resize then measures its
            // change from the older size.
            try
            {
                // The smallest window is 390 by 300, which gives a plot screen of 270 by 150
                // pixels.
                if (this.Width < 390)
                {
                    this.Width = 390;
                }

                if (this.Height < 300)
                {
                    this.Height = 300;
                }

                if(step > 0)
                {
                    // This flag is raised only when step is above zero, and resize itself never
                    // lowers it.
                    screenRefreshIsTakingPlace = true;
                }


                // Raised on every resize and not cleared within this method.
                windowResizingIstakingPlaceForTheMouse = true;

                // The changes are measured against the size saved by the last completed resize, so
                // each panel grows or shrinks by exactly the amount the window did.
                double changeInWidth = this.Width - previousWindowWidth;

                double changeInHeight = this.Height - previousWindowHeight;


                // A height that would fall below zero is clamped, and the deficit is carried in
                // mainGridHeightShortage. For example, a height of 100 shrunk by 150 becomes 0
                // with a shortage of -50, and a later growth of 80 gives 0 + 80 - 50 = 30. A
                // shrink followed by an equal growth therefore returns to the old height.
                double newMainGridHeight = mainGrid.Height + changeInHeight + mainGridHeightShortage;

                if (newMainGridHeight < 0)
                {
                    mainGridHeightShortage = newMainGridHeight;
                    newMainGridHeight = 0;
                }
                else
                {
                    mainGridHeightShortage = 0;
                }

                mainGrid.Height = newMainGridHeight;

                // Unlike the height, the width keeps no shortage: a negative result is simply
                // clamped to 0.
                double newMainGridWidth = mainGrid.Width + changeInWidth;

                if (newMainGridWidth < 0)
                {
                    newMainGridWidth = 0;
                }

                mainGrid.Width = newMainGridWidth;

                borderTitleBar.Width = borderTitleBar.Width + changeInWidth;

                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + changeInWidth;

                // labelTime uses the same carried-shortage scheme as the grid height, through
                // labelWidthShortage.
                double newLabelWidth = labelTime.Width + changeInWidth + labelWidthShortage;

                if (newLabelWidth < 0)
                {
                    labelWidthShortage = newLabelWidth;
                    newLabelWidth = 0;
                }
                else
                {
                    labelWidthShortage = 0;
                }

                labelTime.Width = newLabelWidth;

                // The plot screen is the window less 150 pixels of height and 120 of width, at
                // least 1 in each direction, then rounded up to an even number: a 921-wide window
                // gives 801, which becomes 802. Even sizes make the halving done by drawSmithChart
                // and loadRef exact.
                screenHeight = (int)this.Height;
                screenWidth = (int)this.Width;

                screenHeight = screenHeight - 150;
                screenWidth = screenWidth - 120;

                if (screenHeight < 1)
                {
                    screenHeight = 1;
                }

                if (screenWidth < 1)
                {
                    screenWidth = 1;
                }

                if (screenHeight % 2 == 1)
                {
                    screenHeight++;
                }

                if (screenWidth % 2 == 1)
                {
                    screenWidth++;
                }

                // Colours are reapplied first, and then the grid or the Z or Y Smith chart is
                // redrawn in the bitmap at the new size.
                getColors();

                if (!smithChart) //S-parameters
                {
                    getGridLines();
                }
                else //smithChart
                {
                    if (ZsmithChart)
                    {
                        getSmithChartZ();
                    }
                    else
                    {
                        getSmithChartY();
                    }

                }

                // Finished traces are redrawn in the current mode only when a graph is complete.
                if(graphIscomplete)
                {
                    if(smithChart)
                    {
                        refreshTheGainAndPhasePlotForSmithChart();
                    }
                    else
                    {
                        refreshTheGainAndPhasePlotForSParameters();
                    }
                }
                
                
                // Panels and labels are placed last, once screenWidth and screenHeight are final,
                // because the labels are sized from them.
                locateThePanelsAtTheProperPlace();
                previousWindowWidth = this.Width;                
                previousWindowHeight = this.Height;
            }
            catch
            {
            }
        }

        //Locate all the windows at the proper position
        private void locateThePanelsAtTheProperPlace()
        {
            //Put the border of the screen where it supposed to be
            borderScreen.Margin = new Thickness(50, 50, 0, 0);

            labelLogLastLabel.Margin = new Thickness(0, 50, 0, 25);

            stackPanelBottomResizedWindow.Margin = new Thickness(50, 0, 0, 5);

            stackpanelPhaseOffset.Margin = new Thickness(0, 50, 50, 0);

            // Below 1580 pixels the logo's right margin is Width - 1520, which is negative for
            // narrow windows (-600 at 920 wide); at 1580 both branches give 60, so the logo does
            // not jump.
            if (this.Width < 1580)
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, (this.Width) - 1520, 0);//StackPanel dragging
            }
            else
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0);
            }

            //Get the V/DIV
            getTheLabels();
        }

        //Both y axis labels and the x axis labels
        private void getTheLabels()
        {
            //Get the labels
            fillCh1VoltLabels();
            fillCh2VoltLabels();
            fillTheFreqLabels();
        }

        private void fillCh1VoltLabels()
        {
              // The eleven labels share the height of ten divisions, and the panel is 50 pixels
              // taller than the screen. A negative screenHeight is treated as 0.
              double height = screenHeight;
              if (height < 0)
              {
                    height = 0;
              } 
              double divHeight = height / 10;
                
              stackPanelCh1VoltDivLabels.Height = height + 50;
                
              //Get the numbers  
              double[] numbers = new double[11];
              string[] unit = new string[11];

              //Get the unit and the numbers
             for (int i = 0; i < 11; i++)
             {                     
                    // Label 0 is the top of the scale. With gainPlotBottom -80 and gainRange 100,
                    // the labels run from 20 dB down to -80 dB in 10 dB steps.
                    numbers[i] = gainPlotBottom + ((10 - i) * gainRange / 10); 
                    unit[i] = "dB";
             }

             labelv0Ch1.Content = string.Format("{0:0.0}", numbers[0]) + unit[0];
             labelv1Ch1.Content = string.Format("{0:0.0}", numbers[1]) + unit[1];
             labelv2Ch1.Content = string.Format("{0:0.0}", numbers[2]) + unit[2];
             labelv3Ch1.Content = string.Format("{0:0.0}", numbers[3]) + unit[3];
             labelv4Ch1.Content = string.Format("{0:0.0}", numbers[4]) + unit[4];
             labelv5Ch1.Content = string.Format("{0:0.0}", numbers[5]) + unit[5];
             labelv6Ch1.Content = string.Format("{0:0.0}", numbers[6]) + unit[6];
             labelv7Ch1.Content = string.Format("{0:0.0}", numbers[7]) + unit[7];
             labelv8Ch1.Content = string.Format("{0:0.0}", numbers[8]) + unit[8];
             labelv9Ch1.Content = string.Format("{0:0.0}", numbers[9]) + unit[9];
             labelv10Ch1.Content = string.Format("{0:0.0}", numbers[10]) + unit[10];
     
             //Get the heights
             labelv0Ch1.Height = divHeight;
             labelv1Ch1.Height = divHeight;
             labelv2Ch1.Height = divHeight;
             labelv3Ch1.Height = divHeight;
             labelv4Ch1.Height = divHeight;
             labelv5Ch1.Height = divHeight;
             labelv6Ch1.Height = divHeight;
             labelv7Ch1.Height = divHeight;
             labelv8Ch1.Height = divHeight;
             labelv9Ch1.Height = divHeight;
             labelv10Ch1.Height = divHeight;
             
             //The plot of 4 and below...
            if (divHeight < 14)
            {
                // Below 14 pixels per division only labels 0, 4 and 8 show, each four divisions
                // tall. Below 28, every third label shows at three divisions; below 55, every
                // second label shows at two. From 55 up, all eleven keep one division each. The
                // minimum screen of 150 gives 15 per division and the every-third case; the
                // default 570 gives 57, so all labels show.
                divHeight = 4 * divHeight;

                labelv0Ch1.Height = divHeight;
                labelv1Ch1.Height = 0;
                labelv2Ch1.Height = 0;
                labelv3Ch1.Height = 0;
                labelv4Ch1.Height = divHeight;
                labelv5Ch1.Height = 0;
                labelv6Ch1.Height = 0;
                labelv7Ch1.Height = 0;
                labelv8Ch1.Height = divHeight;
                labelv9Ch1.Height = 0;
                labelv10Ch1.Height = 0;
            }
            else
            {
                //The plot of 10 and below
                if (divHeight < 28)
                {
                    divHeight = 3 * divHeight;

                    labelv0Ch1.Height = divHeight;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = divHeight;
                    labelv4Ch1.Height = 0;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = divHeight;
                    labelv7Ch1.Height = 0;
                    labelv8Ch1.Height = 0;
                    labelv9Ch1.Height = divHeight;
                    labelv10Ch1.Height = 0;
                }
                else
                {
                    if (divHeight < 55)
                    {
                        divHeight = 2 * divHeight;

                        labelv0Ch1.Height = divHeight;
                        labelv1Ch1.Height = 0;
                        labelv2Ch1.Height = divHeight;
                        labelv3Ch1.Height = 0;
                        labelv4Ch1.Height = divHeight;
                        labelv5Ch1.Height = 0;
                        labelv6Ch1.Height = divHeight;
                        labelv7Ch1.Height = 0;
                        labelv8Ch1.Height = divHeight;
                        labelv9Ch1.Height = 0;
                        labelv10Ch1.Height = divHeight;  
                    }
                }

            }
        }

        private void fillCh2VoltLabels()
        {
            // Same layout rules as fillCh1VoltLabels, applied to the phase scale, which runs from
            // phasePlotBottomScale up by phaseRange.
            double height = screenHeight;
            if (height < 0)
            {
                height = 0;
            }
            double divHeight = height / 10;

            stackPanelCh2VoltDivLabels.Height = height + 50;

            //Get the numbers  
            double[] numbers = new double[11];
            string[] unit = new string[11];

            //Get the unit and the numbers
            for (int i = 0; i < 11; i++)
            {
                // With phasePlotBottomScale -180 and phaseRange 360, the labels run from 180
                // degrees down to -180 degrees in 36-degree steps.
                numbers[i] = phasePlotBottomScale + ((10 - i) * phaseRange / 10);
                unit[i] = "°";
            }

            labelv0Ch2.Content = string.Format("{0:0.0}", numbers[0]) + unit[0];
            labelv1Ch2.Content = string.Format("{0:0.0}", numbers[1]) + unit[1];
            labelv2Ch2.Content = string.Format("{0:0.0}", numbers[2]) + unit[2];
            labelv3Ch2.Content = string.Format("{0:0.0}", numbers[3]) + unit[3];
            labelv4Ch2.Content = string.Format("{0:0.0}", numbers[4]) + unit[4];
            labelv5Ch2.Content = string.Format("{0:0.0}", numbers[5]) + unit[5];
            labelv6Ch2.Content = string.Format("{0:0.0}", numbers[6]) + unit[6];
            labelv7Ch2.Content = string.Format("{0:0.0}", numbers[7]) + unit[7];
            labelv8Ch2.Content = string.Format("{0:0.0}", numbers[8]) + unit[8];
            labelv9Ch2.Content = string.Format("{0:0.0}", numbers[9]) + unit[9];
            labelv10Ch2.Content = string.Format("{0:0.0}", numbers[10]) + unit[10];

            //Get the heights
            labelv0Ch2.Height = divHeight;
            labelv1Ch2.Height = divHeight;
            labelv2Ch2.Height = divHeight;
            labelv3Ch2.Height = divHeight;
            labelv4Ch2.Height = divHeight;
            labelv5Ch2.Height = divHeight;
            labelv6Ch2.Height = divHeight;
            labelv7Ch2.Height = divHeight;
            labelv8Ch2.Height = divHeight;
            labelv9Ch2.Height = divHeight;
            labelv10Ch2.Height = divHeight;

            //The plot of 4 and below
            if (divHeight < 14)
            {
                divHeight = 4 * divHeight;

                labelv0Ch2.Height = divHeight;
                labelv1Ch2.Height = 0;
                labelv2Ch2.Height = 0;
                labelv3Ch2.Height = 0;
                labelv4Ch2.Height = divHeight;
                labelv5Ch2.Height = 0;
                labelv6Ch2.Height = 0;
                labelv7Ch2.Height = 0;
                labelv8Ch2.Height = divHeight;
                labelv9Ch2.Height = 0;
                labelv10Ch2.Height = 0;
            }
            else
            {
                //The plot of 10 and below
                if (divHeight < 28)
                {
                    divHeight = 3 * divHeight;

                    labelv0Ch2.Height = divHeight;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = divHeight;
                    labelv4Ch2.Height = 0;
                    labelv5Ch2.Height = 0;
                    labelv6Ch2.Height = divHeight;
                    labelv7Ch2.Height = 0;
                    labelv8Ch2.Height = 0;
                    labelv9Ch2.Height = divHeight;
                    labelv10Ch2.Height = 0;
                }
                else
                {
                    if (divHeight < 55)
                    {
                        divHeight = 2 * divHeight;

                        labelv0Ch2.Height = divHeight;
                        labelv1Ch2.Height = 0;
                        labelv2Ch2.Height = divHeight;
                        labelv3Ch2.Height = 0;
                        labelv4Ch2.Height = divHeight;
                        labelv5Ch2.Height = 0;
                        labelv6Ch2.Height = divHeight;
                        labelv7Ch2.Height = 0;
                        labelv8Ch2.Height = divHeight;
                        labelv9Ch2.Height = 0;
                        labelv10Ch2.Height = divHeight;
                    }
                }
            }
        }        

        private void fillTheFreqLabels()
        {
            //Get rid of labelLogLastLabel all the time, except for the log plot time

            mainGrid.Children.Remove(labelLogLastLabel);

            // The panel starts at the first decade line on screen, offset by
            // positionShiftOfTheFreqStackPanel, which getGridLines sets. getGridLines must
            // therefore run first for the labels to sit on the grid lines.
            stackPanelFreqDivlabels.Margin = new Thickness(45 + positionShiftOfTheFreqStackPanel, 0, 0, 19);

            double width = screenWidth; if (width < 0) { width = 0; } //This prevents wild width numbers
            double divWidth = width / 10;

            stackPanelFreqDivlabels.Width = width + 60;

            //Get the widths
            labelt0.Width = divWidth;
            labelt1.Width = divWidth;
            labelt2.Width = divWidth;
            labelt3.Width = divWidth;
            labelt4.Width = divWidth;
            labelt5.Width = divWidth;
            labelt6.Width = divWidth;
            labelt7.Width = divWidth;
            labelt8.Width = divWidth;
            labelt9.Width = divWidth;
            labelt10.Width = divWidth;

            //The plot of 4 and below
            if (divWidth < 10)
            {
                divWidth = 10 * divWidth;

                labelt0.Width = divWidth;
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
            else
            {
                //The plot of 10 and below
                if (divWidth < 20)
                {
                    divWidth = 5 * divWidth;

                    labelt0.Width = divWidth;
                    labelt1.Width = 0;
                    labelt2.Width = 0;
                    labelt3.Width = 0;
                    labelt4.Width = 0;
                    labelt5.Width = divWidth;
                    labelt6.Width = 0;
                    labelt7.Width = 0;
                    labelt8.Width = 0;
                    labelt9.Width = 0;
                    labelt10.Width = divWidth;
                }
                else
                {
                    if (divWidth < 40)
                    {
                        divWidth = 2 * divWidth;

                        labelt0.Width = divWidth;
                        labelt1.Width = 0;
                        labelt2.Width = divWidth;
                        labelt3.Width = 0;
                        labelt4.Width = divWidth;
                        labelt5.Width = 0;
                        labelt6.Width = divWidth;
                        labelt7.Width = 0;
                        labelt8.Width = divWidth;
                        labelt9.Width = 0;
                        labelt10.Width = divWidth;
                    }
                }
            }



            //Print the frequency array
            string[] unit = new string[11];
            double[] numbers = new double[11];

            //Get the frequency value and the multiplier
            int k = 1;

            // When the sweep starts above the virtual start frequency, the first label moves up
            // one decade. With plotStartFrequency 3.5 kHz, virtualStartFrequency is 1 kHz; a
            // startingFrequency of 5 kHz then gives k = 10 and labels of 10 kHz, 100 kHz, 1 MHz
            // and so on.
            if (startingFrequency > virtualStartFrequency)
            {
                k = 10;
            }

            for (int i = 0; i < 11; i++)
            {
                numbers[i] = k * System.Math.Pow(10, i) * virtualStartFrequency;
            }
            //End                  

            //Put all the elements in the frequency array at the right position at the correct screen width
            double newDevision = stopFrequency / startingFrequency;

            double numberOfIntervals = Math.Log10(newDevision);

            double newWidth = width / numberOfIntervals;

            labelt0.Width = newWidth;

            if (numberOfIntervals >= 1)
                labelt1.Width = newWidth;
            else
                labelt1.Width = 0;

            if (numberOfIntervals >= 2)
                labelt2.Width = newWidth;
            else
                labelt2.Width = 0;

            if (numberOfIntervals >= 3)
                labelt3.Width = newWidth;
            else
                labelt3.Width = 0;

            if (numberOfIntervals >= 4)
                labelt4.Width = newWidth;
            else
                labelt4.Width = 0;

            if (numberOfIntervals >= 5)
                labelt5.Width = newWidth;
            else
                labelt5.Width = 0;

            if (numberOfIntervals >= 6)
                labelt6.Width = newWidth;
            else
                labelt6.Width = 0;

            if (numberOfIntervals >= 7)
                labelt7.Width = newWidth;
            else
                labelt7.Width = 0;

            if (numberOfIntervals >= 8)
                labelt8.Width = newWidth;
            else
                labelt8.Width = 0;

            if (numberOfIntervals >= 9)
                labelt9.Width = newWidth;
            else
                labelt9.Width = 0;

            if (numberOfIntervals >= 10)
                labelt10.Width = newWidth;
            else
                labelt10.Width = 0;//10 cases
            //End
            //Write down the last label at the end of the plot     
            if (((numberOfIntervals - (int)numberOfIntervals) > 0.2) && (newWidth > 45) && (this.Width>700) || (System.Math.Log10(stopFrequency / plotStartFrequency) > 11))
            {
                // Each later check overrides the earlier ones, so the largest matching unit wins:
                // 2.5e6 Hz reads 2.5 MHz. Anything below 0.001, including zero and negative
                // values, stays in uHz with a factor of one million.
                string unit2 = " uHz";
                string sof = "{0:0.0}";
                double f = 1000000;

                if (stopFrequency >= 0.001)
                {
                    unit2 = " mHz";
                    f = 1000;
                }

                if (stopFrequency >= 1)
                {
                    unit2 = " Hz";
                    f = 1;

                }

                if (stopFrequency >= 1000)
                {
                    unit2 = " KHz";
                    f = 0.001;
                }

                if (stopFrequency >= 1000000)
                {
                    unit2 = " MHz";
                    f = 0.000001;
                }

                labelLogLastLabel.Content = string.Format(sof, stopFrequency * f) + unit2;
            }

            //End            
                        
            //The other frequency labels
            //1 Hz case
            string[] stringArray = new string[11]; 
            double[] freqMultiply = new double[11];

            // Each label goes through the same unit ladder as the stop label: 10000 Hz passes the
            // KHz check but not the MHz one and reads 10.0 KHz.
            for (int i = 0; i < 11; i++)
            {
                unit[i] = " uHz";
                freqMultiply[i] = 1000000;
                stringArray[i] = "{0:0.0}";


                if (numbers[i] >= 0.001)
                {
                    unit[i] = " mHz";
                    freqMultiply[i] = 1000;
                    stringArray[i] = "{0:0.0}";
                }

                if (numbers[i] >= 1)
                {
                    unit[i] = " Hz";
                    freqMultiply[i] = 1;
                    stringArray[i] = "{0:0.0}";
                }

                if (numbers[i] >= 1000)
                {
                    unit[i] = " KHz";
                    freqMultiply[i] = 0.001;
                    stringArray[i] = "{0:0.0}";               
                }

                if (numbers[i] >= 1000000)
                {
                    unit[i] = " MHz";
                    freqMultiply[i] = 0.000001;
                    stringArray[i] = "{0:0.0}";
                }
            }

            // A formatting failure is written to the console, and the labels after the failing one
            // keep their old content.
            try
            {
                labelt0.Content = string.Format(stringArray[0], numbers[0] * freqMultiply[0]) + unit[0];
                labelt1.Content = string.Format(stringArray[1], numbers[1] * freqMultiply[1]) + unit[1];
                labelt2.Content = string.Format(stringArray[2], numbers[2] * freqMultiply[2]) + unit[2];
                labelt3.Content = string.Format(stringArray[3], numbers[3] * freqMultiply[3]) + unit[3];
                labelt4.Content = string.Format(stringArray[4], numbers[4] * freqMultiply[4]) + unit[4];
                labelt5.Content = string.Format(stringArray[5], numbers[5] * freqMultiply[5]) + unit[5];
                labelt6.Content = string.Format(stringArray[6], numbers[6] * freqMultiply[6]) + unit[6];
                labelt7.Content = string.Format(stringArray[7], numbers[7] * freqMultiply[7]) + unit[7];
                labelt8.Content = string.Format(stringArray[8], numbers[8] * freqMultiply[8]) + unit[8];
                labelt9.Content = string.Format(stringArray[9], numbers[9] * freqMultiply[9]) + unit[9];
                labelt10.Content = string.Format(stringArray[10], numbers[10] * freqMultiply[10]) + unit[10];
            }
            catch
            {
                System.Console.WriteLine("fillTheFreqLabels()");
            }
        }

        //Hide all the utility panels

        private void hideMenus()
        {
            // Both menus are removed and their buttons repainted with the utility brush, so at
            // most one menu is open. The handlers below call this before adding a menu, because
            // adding an element that is already in mainGrid would throw.
            mainGrid.Children.Remove(filesUtility);
            mainGrid.Children.Remove(menuResizedWindowOptions);

            displayResizedWindow.Background = paint.getUtilityBrush();
            files.Background = paint.getUtilityBrush();
        }

        private void files_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            mainGrid.Children.Add(filesUtility);
            // White marks the button of the menu that is open.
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
            // Recolours the gain controls here, and the phase controls through getPhaseColor.
            getGainColor();
            getPhaseColor();
        }


        private void getGainColor()
        {
            // Each control gets its own SolidColorBrush built from gainC.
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
        #endregion
        #region "Set-up, grid, Smith chart, labels, plot files"
        /// <summary>
        /// Brings every button, menu header and text box in line with the current fields, then
        /// redraws the screen (the Smith chart or the gain and phase grid). A settings recall sets
        /// skipTextBoxes so that the values just loaded are not overwritten by the text boxes;
        /// the flag lasts for one call.
        /// </summary>
        public void getSetUp()
        {
            if (!skipTextBoxes)
            {
                getTextBoxes();
            }
            skipTextBoxes = false;

            buttonInfiniteLoop.Background = loop ? paint.getOnBrush() : paint.getOffBrush();

            // Coupling index 0 is DC and 2 is AC, the same on both channels. The gain registers
            // are written only when the coupling has changed since the last write.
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
            if (previousDCCoupled != DCCoupled)
            {
                USBDevice.getDCGainregister(4, !DCCoupled);
                USBDevice.getDCGainregister(5, !DCCoupled);
                USBDevice.setDCGains();
                previousDCCoupled = DCCoupled;
            }

            // The markers: the zoom buttons of a marker take the plain brush while it is on.
            buttonFreq.Background = frequencyMarker ? paint.getOnBrush() : paint.getOffBrush();
            buttonGain.Background = gainMarker ? paint.getOnBrush() : paint.getOffBrush();
            buttonGainZoomIn.Background = gainMarker ? paint.getBrush() : paint.getOffBrush();
            buttonGainZoomOut.Background = gainMarker ? paint.getBrush() : paint.getOffBrush();
            buttonPhase.Background = phaseMarker ? paint.getOnBrush() : paint.getOffBrush();
            buttonPhaseZoomIn.Background = phaseMarker ? paint.getBrush() : paint.getOffBrush();
            buttonPhaseZoomOut.Background = phaseMarker ? paint.getBrush() : paint.getOffBrush();

            // The measured S-parameter and the screen (S-parameters or Smith chart, Z or Y).
            buttonS11.Background = ES11 ? paint.getOnBrush() : paint.getOffBrush();
            buttonS12.Background = ES12 ? paint.getOnBrush() : paint.getOffBrush();
            buttonS21.Background = ES21 ? paint.getOnBrush() : paint.getOffBrush();
            buttonS22.Background = ES22 ? paint.getOnBrush() : paint.getOffBrush();
            buttonSmithChart.Background = smithChart ? paint.getOnBrush() : paint.getOffBrush();
            buttonSmithZ.Background = ZsmithChart ? paint.getOnBrush() : paint.getOffBrush();
            buttonSmithY.Background = ZsmithChart ? paint.getOffBrush() : paint.getOnBrush();

            // A trace that is shown has its button in the trace colour with black text, as
            // refreshColors paints them; a hidden one takes the off brush with white text.
            Button[] traceButtons = { buttonS11Gain, buttonS12Gain, buttonS21Gain, buttonS22Gain, buttonS11Phase, buttonS12Phase, buttonS21Phase, buttonS22Phase };
            bool[] traceIsShown = { s11Gain, s12Gain, s21Gain, s22Gain, s11Phase, s12Phase, s21Phase, s22Phase };
            Color[] traceColors = { gainCS11, gainCS12, gainCS21, gainCS22, phaseCS11, phaseCS12, phaseCS21, phaseCS22 };
            // Index i means the same trace in all three arrays, so the order of each list must
            // match the others.
            for (int i = 0; i < traceButtons.Length; i++)
            {
                if (traceIsShown[i])
                {
                    traceButtons[i].Background = new SolidColorBrush(traceColors[i]);
                    traceButtons[i].Foreground = Brushes.Black;
                }
                else
                {
                    traceButtons[i].Background = paint.getOffBrush();
                    traceButtons[i].Foreground = Brushes.White;
                }
            }

            // Each header names the action a click will take, which is the opposite of the current
            // state.
            fineGrid.Header = fineGridIsOn ? "Remove Fine Grid" : "Add Fine Grid";
            removeGain.Header = removeGainFromThePlot ? "Add Gain" : "Remove Gain";
            removePhase.Header = removePhaseFromThePlot ? "Add Phase" : "Remove Phase";
            removeNoisePhase.Header = removeNoisePhaseFromThePlot ? "Add Noise Phase" : "Remove Noise Phase";

            // Each check overrides the one before, so a multiplier of 1000 reads KHz.
            buttonStartFrequencyUnit.Content = "uHz";
            if (startFrequencyMultiplier > 0.000001) buttonStartFrequencyUnit.Content = "mHz";
            if (startFrequencyMultiplier > 0.001) buttonStartFrequencyUnit.Content = "Hz";
            if (startFrequencyMultiplier > 1) buttonStartFrequencyUnit.Content = "KHz";
            if (startFrequencyMultiplier > 1000) buttonStartFrequencyUnit.Content = "MHz";
            buttonStopFrequencyUnit.Content = "uHz";
            if (stopFrequencyMultiplier > 0.000001) buttonStopFrequencyUnit.Content = "mHz";
            if (stopFrequencyMultiplier > 0.001) buttonStopFrequencyUnit.Content = "Hz";
            if (stopFrequencyMultiplier > 1) buttonStopFrequencyUnit.Content = "KHz";
            if (stopFrequencyMultiplier > 1000) buttonStopFrequencyUnit.Content = "MHz";

            // The text boxes show the frequencies in their units, the amplitude and offset (kept
            // in mV) in V.
            TextBoxStartFreq.Text = Convert.ToString(startingFrequency / startFrequencyMultiplier);
            TextBoxStopFreq.Text = Convert.ToString(stopFrequency / stopFrequencyMultiplier);
            TextBoxSweepResolution.Text = Convert.ToString(sweepResolution);
            TextBoxSweepAmplitude.Text = Convert.ToString(peakToPeakAmplitude / 1000);
            TextBoxSweepOffset.Text = Convert.ToString(offset / 1000);
            TextBoxIntegrationTime.Text = Convert.ToString(dwellTime);
            TextBoxMeasuremntResolution.Text = Convert.ToString(measurementResolution);
            // The span is measured from plotStartFrequency, not from startingFrequency.
            frequencySpan = stopFrequency - plotStartFrequency;

            // Drawing comes last, after the text boxes have been read back into the fields.
            if (smithChart)
            {
                if (ZsmithChart)
                {
                    getSmithChartZ();
                }
                else
                {
                    getSmithChartY();
                }
            }
            else
            {
                getGridLines();
            }
        }

        /// <summary>
        /// Draws the gain and phase grid into the plot image: ten horizontal divisions (each split
        /// in ten when the fine grid is on) and a vertical line at each decade of the log
        /// frequency axis (with the 2..9 lines inside a decade when the fine grid is on). The axis
        /// starts at plotStartFrequency and ends at stopFrequency, as the traces do. Major lines
        /// are written with alpha 200, fine lines with 100.
        /// </summary>
        private void getGridLines()
        {
            borderScreen.BorderBrush = Brushes.White;
            imagePlotGrid.Height = screenHeight;
            imagePlotGrid.Width = screenWidth;
            borderScreen.Height = screenHeight;
            borderScreen.Width = screenWidth;

            // Each call makes a new bitmap and a zeroed pixels buffer, so nothing from the
            // previous size survives. pixels is a field because setGridPixel writes into it.
            WriteableBitmap wb = new WriteableBitmap(screenWidth, screenHeight, 96, 96, PixelFormats.Bgra32, null);
            Int32Rect rect = new Int32Rect(0, 0, screenWidth, screenHeight);
            RenderOptions.SetBitmapScalingMode(imagePlotGrid, BitmapScalingMode.NearestNeighbor);
            pixels = new byte[4 * screenWidth * screenHeight];

            // Horizontal lines: k = 0 is the major line of division j.
            double divHeight = screenHeight / 10.0;
            // With screenHeight 570 a division is 57 pixels, so major rows fall at 0, 57, ...,
            // 513, and fine rows follow every 5.7 pixels, truncated. This loop writes no row on
            // the bottom edge.
            for (int j = 0; j < 10; j++)
            {
                // The condition stops the inner loop after k = 0 unless the fine grid is on.
                for (int k = 0; k < 10 && (k == 0 || fineGridIsOn); k++)
                {
                    int row = (int)(j * divHeight + k * divHeight / 10);
                    for (int i = 0; i < screenWidth; i++)
                    {
                        setGridPixel(i, row, k == 0 ? (byte)200 : (byte)100);
                    }
                }
            }

            // The decade lines fall on powers of ten: virtualStartFrequency is the power of ten at
            // or below plotStartFrequency, e.g. 1 MHz for 3.5 MHz.
            double temp = plotStartFrequency;
            int lessThanOne = 0, moreThanTen = 0;
            // plotStartFrequency must be above zero, since zero never reaches 1 in the first loop.
            // For example, 0.05 is multiplied twice to reach 5, giving 10^-2 = 0.01; 3500 is
            // divided three times to reach 3.5, giving 1000.
            while (temp < 1)
            {
                temp *= 10;
                lessThanOne++;
            }
            while (temp >= 10)
            {
                temp /= 10;
                moreThanTen++;
            }
            virtualStartFrequency = (lessThanOne > 0) ? Math.Pow(10, -lessThanOne) : Math.Pow(10, moreThanTen);

            // When stopFrequency is at or below plotStartFrequency, the number of decades is not
            // positive, no vertical lines are drawn, and positionOfTheOrigion and the label shift
            // keep their previous values.
            double numberOfDecades = Math.Log10(stopFrequency / plotStartFrequency);
            if (numberOfDecades > 0)
            {
                // The origin (the virtual start) lies at or left of the screen's left edge; the
                // frequency labels start at the first decade line on the screen.
                double baseDistance = screenWidth / numberOfDecades;
                // With plotStartFrequency 3.5 MHz, stopFrequency 350 MHz and an 800-pixel screen,
                // there are 2 decades of 400 pixels each. The origin is -log10(3.5) * 400, about
                // -217.6, and the shift is 400 - 217.6 = 182.4, which is where the 10 MHz line
                // lands.
                positionOfTheOrigion = -Math.Log10(plotStartFrequency / virtualStartFrequency) * baseDistance;
                positionShiftOfTheFreqStackPanel = (positionOfTheOrigion == 0) ? 0 : baseDistance + positionOfTheOrigion;

                for (int j = 0; j < numberOfDecades + 1; j++)
                {
                    // m = 1 draws the decade line; 2 to 9 sit at log10(m) of a decade, so the 2
                    // line is 0.301 of the way along.
                    for (int m = 1; m < 10 && (m == 1 || fineGridIsOn); m++)
                    {
                        double x = positionOfTheOrigion + (j + Math.Log10(m)) * baseDistance;
                        // Lines move rightward as m grows, so the first one past the edge ends
                        // this decade. Lines left of 0 fall in the part of the first decade below
                        // plotStartFrequency and are skipped.
                        if (x >= screenWidth)
                        {
                            break;
                        }
                        if (x >= 0)
                        {
                            for (int i = 0; i < screenHeight; i++)
                            {
                                setGridPixel((int)x, i, m == 1 ? (byte)200 : (byte)100);
                            }
                        }
                    }
                }
            }

            // The stride is 4 bytes times the width, because the buffer is packed one row after
            // another.
            wb.WritePixels(rect, pixels, 4 * screenWidth, 0);
            imagePlotGrid.Source = wb;

            // The labels are built after the grid, from the scales and the origin found above.
            getTheLabels();
        }

        /// <summary>
        /// Writes one pixel of the grid colour GColor into pixels (4 bytes, BGRA, per pixel).
        /// Points off the screen are skipped.
        /// </summary>
        private void setGridPixel(int column, int row, byte alpha)
        {
            if (column < 0 || column >= screenWidth || row < 0 || row >= screenHeight)
            {
                return;
            }
            // For example, column 3 and row 2 on an 800-wide screen start at byte 4 * (3 + 1600) =
            // 6412.
            int location = 4 * (column + row * screenWidth);
            // Bytes are written blue, green, red, then alpha, as Bgra32 requires. Each write
            // replaces whatever the pixel held before.
            pixels[location] = GColor.B;
            pixels[location + 1] = GColor.G;
            pixels[location + 2] = GColor.R;
            pixels[location + 3] = alpha;
        }

        private void getSmithChartZ()
        {
            drawSmithChart(false);
        }

        private void getSmithChartY()
        {
            drawSmithChart(true);
        }

        /// <summary>
        /// Draws the Smith chart into the plot image, centred on the screen: the outer circle
        /// (r = 0), the real axis, the constant-resistance circles and the constant-reactance arcs
        /// of 0.2, 0.5, 1, 2 and 5 (and of the values between them, fainter, when the fine grid is
        /// on), and labels the circles. Its outer radius, SmithChartbiggestRealRadius, is the one
        /// the traces are mapped with. The admittance (Y) chart is the impedance chart turned by
        /// 180 degrees (its circles are conductance and susceptance).
        /// </summary>
        private void drawSmithChart(bool admittance)
        {
            // Labels from the previous drawing are taken off mainGrid first; otherwise each redraw
            // would add 15 more.
            removeSmithLabels();

            borderScreen.BorderBrush = Brushes.White;
            imagePlotGrid.Height = screenHeight;
            imagePlotGrid.Width = screenWidth;
            borderScreen.Height = screenHeight;
            borderScreen.Width = screenWidth;

            WriteableBitmap wb = new WriteableBitmap(screenWidth, screenHeight, 96, 96, PixelFormats.Bgra32, null);
            Int32Rect rect = new Int32Rect(0, 0, screenWidth, screenHeight);
            RenderOptions.SetBitmapScalingMode(imagePlotGrid, BitmapScalingMode.NearestNeighbor);
            pixels = new byte[4 * screenWidth * screenHeight];

            // The chart fills the smaller side of the screen.
            SmithChartbiggestRealRadius = Math.Min(screenWidth, screenHeight) / 2 - 1;
            double radius = SmithChartbiggestRealRadius;
            int centreX = screenWidth / 2;
            int centreY = screenHeight / 2;
            // Multiplying both coordinates by -1 is the 180-degree turn that produces the
            // admittance chart.
            double sign = admittance ? -1 : 1;

            // A circle around (x0, y0), relative to the centre, with y growing downward; only the
            // part inside the outer circle is drawn, one point per pixel of its length.
            void drawCircle(double x0, double y0, double r, byte alpha)
            {
                // There is roughly one point per pixel of circumference, plus 8 so that small
                // circles still get enough points. The +1 on the squared radius lets points on the
                // outer circle pass the test despite rounding.
                int points = (int)(2 * Math.PI * r) + 8;
                for (int i = 0; i < points; i++)
                {
                    double x = x0 + r * Math.Cos(2 * Math.PI * i / points);
                    double y = y0 + r * Math.Sin(2 * Math.PI * i / points);
                    if (x * x + y * y <= radius * radius + 1)
                    {
                        setGridPixel(centreX + (int)(sign * x), centreY + (int)(sign * y), alpha);
                    }
                }
            }

            // Resistance r: centre (R - R/(1+r), 0), radius R/(1+r). Reactance x: centre (R, -R/x),
            // radius R/|x|, so positive reactance lies above the axis.
            void drawValue(double value, byte alpha)
            {
                // For value 1 the resistance circle has centre R/2 and radius R/2, so it passes
                // through the centre and the right end of the axis. The reactance circles have
                // centres (R, -R) and (R, R) and radius R, and they touch the axis at its right
                // end.
                drawCircle(radius - radius / (1 + value), 0, radius / (1 + value), alpha);
                drawCircle(radius, -radius / value, radius / value, alpha);
                drawCircle(radius, radius / value, radius / value, alpha);
            }

            if (fineGridIsOn)
            {
                // Fine circles are drawn before the outer circle and the major values, so where
                // lines cross, the later alpha of 200 overwrites the 100.
                double[] fineValues = { 0.1, 0.3, 0.4, 0.7, 1.5, 3, 4, 10 };
                foreach (double value in fineValues)
                {
                    drawValue(value, 100);
                }
            }

            drawCircle(0, 0, radius, 200);
            // The real axis spans the full diameter through the centre.
            for (int i = -(int)radius; i <= radius; i++)
            {
                setGridPixel(centreX + i, centreY, 200);
            }

            double[] values = { 0.2, 0.5, 1, 2, 5 };
            // There are three labels per value (resistance, +j and -j), stored at 3 * i + k so
            // that removeSmithLabels can find all of them.
            smithLabels = new Label[3 * values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                drawValue(values[i], 200);

                // The resistance label sits where its circle crosses the axis on the left; the
                // reactance labels where the arcs meet the outer circle, at the angle pi - 2
                // atan(x) above and below the axis.
                double angle = Math.PI - 2 * Math.Atan(values[i]);
                double[] labelX = { radius - 2 * radius / (1 + values[i]), radius * Math.Cos(angle), radius * Math.Cos(angle) };
                double[] labelY = { 0, -radius * Math.Sin(angle), radius * Math.Sin(angle) };
                string[] labelText = { Convert.ToString(values[i]), "+j" + Convert.ToString(values[i]), "-j" + Convert.ToString(values[i]) };
                for (int k = 0; k < 3; k++)
                {
                    Label label = new Label();
                    label.Content = labelText[k];
                    label.FontSize = 10;
                    label.Padding = new Thickness(0);
                    label.Foreground = new SolidColorBrush(GColor);
                    label.HorizontalAlignment = HorizontalAlignment.Left;
                    label.VerticalAlignment = VerticalAlignment.Top;
                    // With hit testing off, mouse input passes through the labels to whatever lies
                    // beneath them.
                    label.IsHitTestVisible = false;
                    // Label positions get the same sign flip as the circles, so on the Y chart
                    // they turn with it; the 2-pixel offset sets the text just beside its point.
                    label.Margin = new Thickness(borderScreen.Margin.Left + centreX + sign * labelX[k] + 2, borderScreen.Margin.Top + centreY + sign * labelY[k] + 2, 0, 0);
                    smithLabels[3 * i + k] = label;
                    mainGrid.Children.Add(label);
                }
            }

            wb.WritePixels(rect, pixels, 4 * screenWidth, 0);
            imagePlotGrid.Source = wb;
        }

        private void removeSmithLabels()
        {
            // The array is dropped after its labels are removed, so a second call does nothing.
            if (smithLabels != null)
            {
                foreach (Label label in smithLabels)
                {
                    mainGrid.Children.Remove(label);
                }
            }
            smithLabels = null;
        }

        /// <summary>
        /// The gain, phase and frequency scales of the S-parameter screen. Each panel is removed
        /// before it is added, so repeated toggles never give a panel two parents.
        /// </summary>
        private void addVNALabels()
        {
            // Removing the panels first makes this call safe to repeat.
            removeVNALabels();
            mainGrid.Children.Add(stackPanelCh1VoltDivLabels);
            mainGrid.Children.Add(stackPanelCh2VoltDivLabels);
            mainGrid.Children.Add(stackPanelFreqDivlabels);
            getTheLabels();
        }

        private void removeVNALabels()
        {
            mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
            mainGrid.Children.Remove(stackPanelCh2VoltDivLabels);
            mainGrid.Children.Remove(stackPanelFreqDivlabels);
        }

        /// <summary>
        /// Restores the default trace, screen and grid colours. The screen colour comes from the
        /// main menu's current brush.
        /// </summary>
        private void resetColors()
        {
            // gainC and phaseC get the same colours as the S11 traces.
            gainC = ColorConverter.getColor("#ffff00");
            phaseC = ColorConverter.getColor("#00ffff");
            gainCS11 = ColorConverter.getColor("#ffff00");
            phaseCS11 = ColorConverter.getColor("#00ffff");
            gainCS21 = ColorConverter.getColor("#Fea801");
            phaseCS21 = ColorConverter.getColor("#44ee24");
            gainCS22 = ColorConverter.getColor("#ea07fe");
            phaseCS22 = ColorConverter.getColor("#9baffe");
            gainCS12 = ColorConverter.getColor("#FFFFD993");
            phaseCS12 = ColorConverter.getColor("#FFD9A1FF");
            screenBrush = Menu.screenColorBrush;
            borderScreen.Background = screenBrush;
            GColor = Colors.White;
            // getColors recolours the gain and phase controls; getSetUp paints the trace buttons
            // from the S-parameter colours the next time it runs.
            getColors();
        }

        private void resetButton_Click(object sender, RoutedEventArgs e)
        {
            // reset runs only while neither the oscilloscope nor this window is calibrating.
            if (Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false)
            {
                reset();
            }
        }

        /// <summary>
        /// Prints a bitmap of the whole window, stretched to the printable width and 56/99 of the
        /// printable height.
        /// </summary>
        private void print_Click(object sender, RoutedEventArgs e)
        {
            // Menus are hidden first so they do not appear in the printout.
            hideMenus();
            if (Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false)
            {
                try
                {
                    PrintDialog printDialog = new PrintDialog();
                    if (printDialog.ShowDialog() == true)
                    {
                        System.Printing.PrintCapabilities printCapabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
                        // For example, an imageable area of 768 by 1056 gives a target of 768 by
                        // about 597. The window picture is stretched to that size whatever its own
                        // aspect ratio.
                        Size size = new Size(printCapabilities.PageImageableArea.ExtentWidth, printCapabilities.PageImageableArea.ExtentHeight * 56.0 / 99.0);
                        // The window is rendered at 96 dpi at its actual size, including the title
                        // bar and panels.
                        RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)ActualWidth, (int)ActualHeight, 96, 96, PixelFormats.Pbgra32);
                        renderTargetBitmap.Render(this);
                        DrawingVisual drawingVisual = new DrawingVisual();
                        using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                        {
                            drawingContext.DrawImage(renderTargetBitmap, new Rect(size));
                        }
                        printDialog.PrintVisual(drawingVisual, "VNAPlot");
                    }
                }
                catch (Exception ex)
                {
                    // Errors from the dialog, the printer or rendering are shown in a message box
                    // titled with the window title.
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        /// <summary>
        /// Saves a picture of the window; the encoder follows the extension chosen (bmp, gif, jpg,
        /// png). Menus are hidden first so they are not in the picture.
        /// </summary>
        private void savePlot_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            if (Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false)
            {
                try
                {
                    SaveFileDialog saveFile = new SaveFileDialog();
                    // The dialog starts in a folder under the user's documents folder.
                    saveFile.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + "PriveLia\\";
                    saveFile.FileName = "VNAPlot";
                    saveFile.DefaultExt = ".png";
                    saveFile.Filter = "(*.png)|*.png|(*.bmp)|*.bmp|(*.gif)|*.gif|(*.jpg)|*.jpg";
                    if (saveFile.ShowDialog() == true)
                    {
                        RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)ActualWidth, (int)ActualHeight, 96, 96, PixelFormats.Pbgra32);
                        renderTargetBitmap.Render(this);
                        // Lowercasing lets .PNG or .Jpg choose the right encoder; any other
                        // extension, .jpeg included, falls through to PNG.
                        string extension = System.IO.Path.GetExtension(saveFile.FileName).ToLower();
                        BitmapEncoder encoder;
                        if (extension == ".bmp")
                        {
                            encoder = new BmpBitmapEncoder();
                        }
                        else if (extension == ".gif")
                        {
                            encoder = new GifBitmapEncoder();
                        }
                        else if (extension == ".jpg")
                        {
                            encoder = new JpegBitmapEncoder();
                        }
                        else
                        {
                            encoder = new PngBitmapEncoder();
                        }
                        encoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
                        // File.Create overwrites an existing file of the same name, and the using
                        // block closes the stream even if saving throws.
                        using (System.IO.Stream stream = System.IO.File.Create(saveFile.FileName))
                        {
                            encoder.Save(stream);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        /// <summary>
        /// Opens a saved plot picture with the program the system associates with it.
        /// </summary>
        private void openPlot_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            if (Oscilloscope.scopeIsbeingcalibrated == false && calibrationInProgress == false)
            {
                try
                {
                    OpenFileDialog openFile = new OpenFileDialog();
                    openFile.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + "PriveLia\\";
                    // Only the four picture types that savePlot_Click can write are offered.
                    openFile.Filter = "(*.png;*.bmp;*.gif;*.jpg)|*.png;*.bmp;*.gif;*.jpg";
                    if (openFile.ShowDialog() == true)
                    {
                        // The shell opens the file with whatever program the system associates
                        // with its type.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(openFile.FileName) { UseShellExecute = true });
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }
        #endregion
    }
}
