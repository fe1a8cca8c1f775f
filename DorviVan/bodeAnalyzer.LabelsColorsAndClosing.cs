/*
 * Lays out and colors the Bode window's axis labels, handles its menus and tears it down on close.
 * Two vertical columns show eleven evenly spaced values from the top of the scale down: gain or
 * impedance for channel 1, degrees for channel 2. The frequency row shows linear steps or one
 * label per decade. When space is short, all three rows thin out by zeroing the size of skipped
 * labels and enlarging the kept ones, so each kept label stays at its own slot in the stack panel.
 * The menu handlers call hideMenus before adding a menu back to mainGrid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Ink;
using CyUSB;

namespace DorviVan
{
    public partial class bodeAnalyzer : Window
    {

//display the label for channel 1

        void fillCh1VoltLabels() { 

            double theHeight = bodeScreenHeight;
            // A negative screen height is clamped to zero, which leaves every label zero high.
            if (theHeight < 0)
            {
                theHeight = 0d;
            }

            double labelHeight = theHeight / 10d;
            stackPanelCh1VoltDivLabels.Height = theHeight + 50d;

            // Index 0 is the top of the scale and index 10 the bottom.
            double[] universalVoltageValues = new double[10+1];
            string[] theUnit = new string[10+1];

            // In gain mode both branches use gainPlotBottom and ch1GainRange; only the unit
            // differs.
            if (!ImpedanceIsBeingMeasured)
            {
                if (linearVerticalScale) { //do not append anything
                    for (int i = 0; i <= 10; i++)
                    {
                        // Value i = bottom + (10 − i) × range / 10. With gainPlotBottom −40 and
                        // ch1GainRange 80, label 0 reads 40, label 5 reads 0 and label 10 reads
                        // −40.
                        universalVoltageValues[i] = gainPlotBottom + (10 - i) * ch1GainRange / 10d;
                        theUnit[i] = "";
                    }
                }
                else
                {
                    for (int i = 0; i <= 10; i++)
                    {
                        universalVoltageValues[i] = gainPlotBottom + (10 - i) * ch1GainRange / 10d;
                        theUnit[i] = "dB";
                    }
                }




            }
            else
            {
                //do the labeling for resistance
                if (resistance)
                {
                    // Resistance switches to KΩ from 1000 Ω, so 2500 reads 2.5 KΩ. If more than
                    // one impedance flag is set, the last block run overwrites the earlier values.
                    // With none set, the values stay 0 and the null units add no text.
                    for (int i = 0; i <= 10; i++)
                    {
                        universalVoltageValues[i] = resistancePlotBottomScale + (10 - i) * resistanceRange / 10d;
                        theUnit[i] = "Ω";
                        if (universalVoltageValues[i] >= 1000d)
                        {
                            universalVoltageValues[i] = universalVoltageValues[i] / 1000d;
                            theUnit[i] = "KΩ";
                        }
                    }
                }

                //do the labeling for capacitance
                if (capacitance)
                {
                    for (int i = 0; i <= 10; i++)
                    {
                        universalVoltageValues[i] = capacitancePlotBottomScale + (10 - i) * capacitanceRange / 10d;
                        theUnit[i] = "pF";


                        // Capacitance is held in pF. The larger threshold is tested first, so from
                        // 10^6 it shows as uF and from 1000 as nF; 4700 reads 4.7 nF.
                        if (universalVoltageValues[i] >= 1000000d)
                        {
                            universalVoltageValues[i] = universalVoltageValues[i] / 1000000d;
                            theUnit[i] = "uF";
                        }
                        else if (universalVoltageValues[i] >= 1000d)
                        {
                            universalVoltageValues[i] = universalVoltageValues[i] / 1000d;
                            theUnit[i] = "nF";

                        }
                    }
                }

                //do the labeling for inductance
                if (inductance)
                {
                    for (int i = 0; i <= 10; i++)
                    {
                        // Inductance is held in nH and switches to uH from 1000, so 2200 reads 2.2
                        // uH.
                        universalVoltageValues[i] = inductancePlotBottomScale + (10 - i) * inductanceRange / 10d;
                        theUnit[i] = "nH";
                        if (universalVoltageValues[i] >= 1000d)
                        {
                            universalVoltageValues[i] = universalVoltageValues[i] / 1000d;
                            theUnit[i] = "uH";

                        }
                    }
                }
            }


            // The number of decimals follows linearVerticalScale even in impedance mode: five
            // places for a linear scale, one place otherwise.
            if (linearVerticalScale) {
                labelv0Ch1.Content = String.Format("{0:0.00000}", universalVoltageValues[0]) + theUnit[0];
                labelv1Ch1.Content = String.Format("{0:0.00000}", universalVoltageValues[1]) + theUnit[1];
                labelv2Ch1.Content = String.Format("{0:0.00000}", universalVoltageValues[2]) + theUnit[2];
                labelv3Ch1.Content = String.Format("{0:0.00000}", universalVoltageValues[3]) + theUnit[3];
                labelv4Ch1.Content = String.Format("{0:0.00000}", universalVoltageValues[4]) + theUnit[4];
                labelv5Ch1.Content = String.Format("{0:0.00000}", universalVoltageValues[5]) + theUnit[5];
                labelv6Ch1.Content = String.Format("{0:0.00000}", universalVoltageValues[6]) + theUnit[6];
                labelv7Ch1.Content = String.Format("{0:0.00000}", universalVoltageValues[7]) + theUnit[7];
                labelv8Ch1.Content = String.Format("{0:0.00000}", universalVoltageValues[8]) + theUnit[8];
                labelv9Ch1.Content = String.Format("{0:0.00000}", universalVoltageValues[9]) + theUnit[9];
                labelv10Ch1.Content = String.Format("{0:0.00000}", universalVoltageValues[10]) + theUnit[10];
            }
            else
            {
                labelv0Ch1.Content = String.Format("{0:0.0}", universalVoltageValues[0]) + theUnit[0];
                labelv1Ch1.Content = String.Format("{0:0.0}", universalVoltageValues[1]) + theUnit[1];
                labelv2Ch1.Content = String.Format("{0:0.0}", universalVoltageValues[2]) + theUnit[2];
                labelv3Ch1.Content = String.Format("{0:0.0}", universalVoltageValues[3]) + theUnit[3];
                labelv4Ch1.Content = String.Format("{0:0.0}", universalVoltageValues[4]) + theUnit[4];
                labelv5Ch1.Content = String.Format("{0:0.0}", universalVoltageValues[5]) + theUnit[5];
                labelv6Ch1.Content = String.Format("{0:0.0}", universalVoltageValues[6]) + theUnit[6];
                labelv7Ch1.Content = String.Format("{0:0.0}", universalVoltageValues[7]) + theUnit[7];
                labelv8Ch1.Content = String.Format("{0:0.0}", universalVoltageValues[8]) + theUnit[8];
                labelv9Ch1.Content = String.Format("{0:0.0}", universalVoltageValues[9]) + theUnit[9];
                labelv10Ch1.Content = String.Format("{0:0.0}", universalVoltageValues[10]) + theUnit[10];
            }

            // All eleven labels first get an equal tenth of the height; the checks below thin them
            // out when that slot is too small to read.
            labelv0Ch1.Height = labelHeight;
            labelv1Ch1.Height = labelHeight;
            labelv2Ch1.Height = labelHeight;
            labelv3Ch1.Height = labelHeight;
            labelv4Ch1.Height = labelHeight;
            labelv5Ch1.Height = labelHeight;
            labelv6Ch1.Height = labelHeight;
            labelv7Ch1.Height = labelHeight;
            labelv8Ch1.Height = labelHeight;
            labelv9Ch1.Height = labelHeight;
            labelv10Ch1.Height = labelHeight;
            


            // Below 14 units only labels 0, 4 and 8 stay, each four slots high, so label 4 still
            // starts where the fifth slot begins. A 120-unit plot gives 12-unit slots and 48-unit
            // labels.
            if (labelHeight < 14d) {
                labelHeight = 4d * labelHeight;
                labelv0Ch1.Height = labelHeight;
                labelv1Ch1.Height = 0d;
                labelv2Ch1.Height = 0d;
                labelv3Ch1.Height = 0d;
                labelv4Ch1.Height = labelHeight;
                labelv5Ch1.Height = 0d;
                labelv6Ch1.Height = 0d;
                labelv7Ch1.Height = 0d;
                labelv8Ch1.Height = labelHeight;
                labelv9Ch1.Height = 0d;
                labelv10Ch1.Height = 0d;
                
                return;
            }

            // Below 28 units every third label (0, 3, 6, 9) stays, at triple height.
            if (labelHeight < 28d) {
                labelHeight = 3d * labelHeight;
                labelv0Ch1.Height = labelHeight;
                labelv1Ch1.Height = 0d;
                labelv2Ch1.Height = 0d;
                labelv3Ch1.Height = labelHeight;
                labelv4Ch1.Height = 0d;
                labelv5Ch1.Height = 0d;
                labelv6Ch1.Height = labelHeight;
                labelv7Ch1.Height = 0d;
                labelv8Ch1.Height = 0d;
                labelv9Ch1.Height = labelHeight;
                labelv10Ch1.Height = 0d;
                return;
            }

            // Below 55 units the even labels stay, at double height; from 55 up all eleven keep
            // their own slot.
            if (labelHeight < 55d) {
                labelHeight = 2d * labelHeight;
                labelv0Ch1.Height = labelHeight;
                labelv1Ch1.Height = 0d;
                labelv2Ch1.Height = labelHeight;
                labelv3Ch1.Height = 0d;
                labelv4Ch1.Height = labelHeight;
                labelv5Ch1.Height = 0d;
                labelv6Ch1.Height = labelHeight;
                labelv7Ch1.Height = 0d;
                labelv8Ch1.Height = labelHeight;
                labelv9Ch1.Height = 0d;
                labelv10Ch1.Height = labelHeight;
               
            } 
            



        }



        //display the label for channel 2
                void fillCh2VoltLabels()
        {

            double theHeight = bodeScreenHeight;
            if (theHeight < 0)
            {
                theHeight = 0d;
            }

            double labelHeight = theHeight / 10d;
            stackPanelCh2VoltDivLabels.Height = theHeight +50d;

            double[] universalVoltageValues = new double[10 + 1];
            string[] theUnit = new string[10 + 1];

            for (int i = 0; i <= 10; i++)
            {
                // Same layout as channel 1, with phase values from phasePlotBottomScale over
                // ch2PhaseRange. A bottom of −180 and a range of 360 put 180° at the top and 0° in
                // the middle.
                universalVoltageValues[i] = phasePlotBottomScale + (10 - i) * ch2PhaseRange / 10d;
                theUnit[i] = "°";

            }

            labelv0Ch2.Content = String.Format("{0:0.0}", universalVoltageValues[0]) + theUnit[0];
            labelv1Ch2.Content = String.Format("{0:0.0}", universalVoltageValues[1]) + theUnit[1];
            labelv2Ch2.Content = String.Format("{0:0.0}", universalVoltageValues[2]) + theUnit[2];
            labelv3Ch2.Content = String.Format("{0:0.0}", universalVoltageValues[3]) + theUnit[3];
            labelv4Ch2.Content = String.Format("{0:0.0}", universalVoltageValues[4]) + theUnit[4];
            labelv5Ch2.Content = String.Format("{0:0.0}", universalVoltageValues[5]) + theUnit[5];
            labelv6Ch2.Content = String.Format("{0:0.0}", universalVoltageValues[6]) + theUnit[6];
            labelv7Ch2.Content = String.Format("{0:0.0}", universalVoltageValues[7]) + theUnit[7];
            labelv8Ch2.Content = String.Format("{0:0.0}", universalVoltageValues[8]) + theUnit[8];
            labelv9Ch2.Content = String.Format("{0:0.0}", universalVoltageValues[9]) + theUnit[9];
            labelv10Ch2.Content = String.Format("{0:0.0}", universalVoltageValues[10]) + theUnit[10];

            labelv0Ch2.Height = labelHeight;
            labelv1Ch2.Height = labelHeight;
            labelv2Ch2.Height = labelHeight;
            labelv3Ch2.Height = labelHeight;
            labelv4Ch2.Height = labelHeight;
            labelv5Ch2.Height = labelHeight;
            labelv6Ch2.Height = labelHeight;
            labelv7Ch2.Height = labelHeight;
            labelv8Ch2.Height = labelHeight;
            labelv9Ch2.Height = labelHeight;
            labelv10Ch2.Height = labelHeight;

            // Thinning uses the same thresholds and spacing as channel 1.
            if (labelHeight < 14d)
            {
                labelHeight = 4d * labelHeight;
                labelv0Ch2.Height = labelHeight;
                labelv1Ch2.Height = 0d;
                labelv2Ch2.Height = 0d;
                labelv3Ch2.Height = 0d;
                labelv4Ch2.Height = labelHeight;
                labelv5Ch2.Height = 0d;
                labelv6Ch2.Height = 0d;
                labelv7Ch2.Height = 0d;
                labelv8Ch2.Height = labelHeight;
                labelv9Ch2.Height = 0d;
                labelv10Ch2.Height = 0d;
                
                return;
            }

            if (labelHeight < 28d)
            {
                labelHeight = 3d * labelHeight;
                labelv0Ch2.Height = labelHeight;
                labelv1Ch2.Height = 0d;
                labelv2Ch2.Height = 0d;
                labelv3Ch2.Height = labelHeight;
                labelv4Ch2.Height = 0d;
                labelv5Ch2.Height = 0d;
                labelv6Ch2.Height = labelHeight;
                labelv7Ch2.Height = 0d;
                labelv8Ch2.Height = 0d;
                labelv9Ch2.Height = labelHeight;
                labelv10Ch2.Height = 0d;
                return;
            }

            if (labelHeight < 55d)
            {
                labelHeight = 2d * labelHeight;
                labelv0Ch2.Height = labelHeight;
                labelv1Ch2.Height = 0d;
                labelv2Ch2.Height = labelHeight;
                labelv3Ch2.Height = 0d;
                labelv4Ch2.Height = labelHeight;
                labelv5Ch2.Height = 0d;
                labelv6Ch2.Height = labelHeight;
                labelv7Ch2.Height = 0d;
                labelv8Ch2.Height = labelHeight;
                labelv9Ch2.Height = 0d;
                labelv10Ch2.Height = labelHeight;
               
            } 
            

        }


                void fillTheFreqLabels()
                {



                    // The extra stop-frequency label is taken off first and added back only when
                    // the log-scale check below passes, so repeated calls never add it twice.
                    mainGrid.Children.Remove(labelLogLastLabel);


                    double theWidth = bodeScreenWidth;
                    if (theWidth < 0)
                    {
                        theWidth = 0d;
                    }

                    double labelWidth = theWidth / 10d;

                    stackPanelFreqDivlabels.Width = theWidth + 60d;

                    labelt0.Width = labelWidth;
                    labelt1.Width = labelWidth;
                    labelt2.Width = labelWidth;
                    labelt3.Width = labelWidth;
                    labelt4.Width = labelWidth;
                    labelt5.Width = labelWidth;
                    labelt6.Width = labelWidth;
                    labelt7.Width = labelWidth;
                    labelt8.Width = labelWidth;
                    labelt9.Width = labelWidth;
                    labelt10.Width = labelWidth;

                    // Under 10 units per slot only the first label remains, spanning the whole
                    // row.
                    if (labelWidth < 10d)
                    {
                        labelWidth = 10d * labelWidth;
                        labelt0.Width = labelWidth;
                        labelt1.Width = 0d;
                        labelt2.Width = 0d;
                        labelt3.Width = 0d;
                        labelt4.Width = 0d;
                        labelt5.Width = 0d;
                        labelt6.Width = 0d;
                        labelt7.Width = 0d;
                        labelt8.Width = 0d;
                        labelt9.Width = 0d;
                        labelt10.Width = 0d;
                    }

                    else if (labelWidth < 20d)
                    {
                        // Under 20 units labels 0, 5 and 10 stay, at five slots each.
                        labelWidth = 5d * labelWidth;
                        labelt0.Width = labelWidth;
                        labelt1.Width = 0d;
                        labelt2.Width = 0d;
                        labelt3.Width = 0d;
                        labelt4.Width = 0d;
                        labelt5.Width = labelWidth;
                        labelt6.Width = 0d;
                        labelt7.Width = 0d;
                        labelt8.Width = 0d;
                        labelt9.Width = 0d;
                        labelt10.Width = labelWidth;
                    }

                    else if (labelWidth < 40d)
                    {
                        // Under 40 units the even labels stay, at double width.
                        labelWidth = 2d * labelWidth;
                        labelt0.Width = labelWidth;
                        labelt1.Width = 0d;
                        labelt2.Width = labelWidth;
                        labelt3.Width = 0d;
                        labelt4.Width = labelWidth;
                        labelt5.Width = 0d;
                        labelt6.Width = labelWidth;
                        labelt7.Width = 0d;
                        labelt8.Width = labelWidth;
                        labelt9.Width = 0d;
                        labelt10.Width = labelWidth;
                    }





                    // lowestFreq is a tenth of the span: 100 Hz to 1100 Hz gives labels 100, 200,
                    // … 1100 Hz, the last shown as 1.1 KHz.
                    double lowestFreq = (stopFrequency - startFrequency) / 10d;
                   

                    string[] theUnit = new string[10 + 1];
                    double[] universalFreqValues = new double[10 + 1];


                    if (linearSweep)
                    {

                        for (int i = 0; i <= 10; i++)
                        {

                            universalFreqValues[i] = startFrequency + (i) * lowestFreq;
                        }

                    }
                    else
                    {
                        for (int i = 0; i <= 10; i++)
                        {

                            // In log mode label i marks start × 10^i, one label per decade.
                            universalFreqValues[i] = Math.Pow(10d, i) * startFrequency;
                        }

                        double divisionRatio = stopFrequency / startFrequency;
                        double fracDecrease = Math.Log10(divisionRatio);

                        // The row is shared out per decade, and every width set above is replaced.
                        // Label i shows only when there are at least i decades. Width 600 over 10
                        // Hz to 100 kHz (4 decades) gives 150-unit labels 0 to 4: 10 Hz, 100 Hz, 1
                        // KHz, 10 KHz and 100 KHz.
                        double theAdjustedWidth = theWidth / fracDecrease;

                        // Label 0 is always shown in log mode.
                        labelt0.Width = theAdjustedWidth;

                        if (fracDecrease >= 1)
                        {
                            labelt1.Width = theAdjustedWidth;

                        }
                        else
                        {
                            labelt1.Width = 0;
                        }

                        if (fracDecrease >= 2)
                        
                        {
                            labelt2.Width = theAdjustedWidth;
                        }
                        else
                        {
                            labelt2.Width = 0;
                        }

                        if (fracDecrease >= 3)
                        {
                            labelt3.Width = theAdjustedWidth;
                        }
                        else
                        {
                            labelt3.Width = 0;
                        }

                        if (fracDecrease >= 4)
                        {
                            labelt4.Width = theAdjustedWidth;
                        }
                        else
                        {
                            labelt4.Width = 0;
                        }

                        if (fracDecrease >= 5)
                        {
                            labelt5.Width = theAdjustedWidth;
                        }
                        else
                        {
                            labelt5.Width = 0;
                        }

                        if (fracDecrease >= 6)
                        {
                            labelt6.Width = theAdjustedWidth;
                        }
                        else
                        {
                            labelt6.Width = 0;
                        }

                        if (fracDecrease >= 7)
                        {
                            labelt7.Width = theAdjustedWidth;
                        }
                        else
                        {
                            labelt7.Width = 0;
                        }

                        if (fracDecrease >= 8)
                        {
                            labelt8.Width = theAdjustedWidth;
                        }
                        else
                        {
                            labelt8.Width = 0;
                        }

                        if (fracDecrease >= 9)
                        {
                            labelt9.Width = theAdjustedWidth;
                        }
                        else
                        {
                            labelt9.Width = 0;
                        }


                        if (fracDecrease >= 10)
                        {
                            labelt10.Width = theAdjustedWidth;
                        }
                        else
                        {
                            labelt10.Width = 0;
                        }

                        // When the range ends more than 0.2 decade past its last whole decade, and
                        // there is room (over 45 units per decade, window over 700 wide), an extra
                        // label shows the stop frequency itself. 10 Hz to 50 kHz is 3.7 decades,
                        // so 50.0KHz is added.
                        if (((fracDecrease - (int)(fracDecrease) > 0.2) && (theAdjustedWidth > 45) && (this.Width > 700)))
                        {
                            mainGrid.Children.Add(labelLogLastLabel);
                                                        double originalStopFrequency = stopFrequency;
                            string theUnitOfStopFreq="";

                            // The stop frequency is divided by 1000 per unit step: KHz from 1000
                            // Hz, MHz from 1000 kHz.
                            if (originalStopFrequency >= 1000d)
                            {
                                theUnitOfStopFreq = "KHz";
                                originalStopFrequency = originalStopFrequency / 1000d;
                                if (originalStopFrequency >= 1000d)
                                {
                                    theUnitOfStopFreq = "MHz";
                                    originalStopFrequency = originalStopFrequency / 1000d;
                                }


                            }
                            labelLogLastLabel.Content = String.Format("{0:0.0}", originalStopFrequency) + theUnitOfStopFreq;

                        }
                        


                    }

                    // Each label gets Hz, KHz or MHz by the same stepwise division; 2500000 Hz
                    // becomes 2500 kHz and then 2.5 MHz.
                    for (int i = 0; i <= 10; i++)
                    {
                        theUnit[i] = "Hz";

                        if (universalFreqValues[i] >= 1000d)
                        {
                            theUnit[i] = "KHz";
                            universalFreqValues[i] = universalFreqValues[i] / 1000d;
                            if (universalFreqValues[i] >= 1000d)
                            {
                                theUnit[i] = "MHz";
                                universalFreqValues[i] = universalFreqValues[i] / 1000d;
                            }

                        }


                    }

                    // The first label has two decimals, the rest one.
                    labelt0.Content = String.Format("{0:0.00}", universalFreqValues[0]) + theUnit[0];
                    labelt1.Content = String.Format("{0:0.0}", universalFreqValues[1]) + theUnit[1];
                    labelt2.Content = String.Format("{0:0.0}", universalFreqValues[2]) + theUnit[2];
                    labelt3.Content = String.Format("{0:0.0}", universalFreqValues[3]) + theUnit[3];
                    labelt4.Content = String.Format("{0:0.0}", universalFreqValues[4]) + theUnit[4];
                    labelt5.Content = String.Format("{0:0.0}", universalFreqValues[5]) + theUnit[5];
                    labelt6.Content = String.Format("{0:0.0}", universalFreqValues[6]) + theUnit[6];
                    labelt7.Content = String.Format("{0:0.0}", universalFreqValues[7]) + theUnit[7];
                    labelt8.Content = String.Format("{0:0.0}", universalFreqValues[8]) + theUnit[8];
                    labelt9.Content = String.Format("{0:0.0}", universalFreqValues[9]) + theUnit[9];
                    labelt10.Content = String.Format("{0:0.0}", universalFreqValues[10]) + theUnit[10];
                    
         
                }

      


                /// <summary>
                /// Closes every pop-up menu and resets both menu buttons to the utility brush. Each
                /// Click handler calls it before adding its own menu, so that menu is never added
                /// to mainGrid while it is still there. probeOptions stays in the grid and is only
                /// hidden.
                /// </summary>
                void hideMenus()
                {
                    
                    mainGrid.Children.Remove(filesUtility);
                    probeOptions.Visibility = Visibility.Hidden;
                    mainGrid.Children.Remove(menuResizedWindowOptions);
            displayResizedWindow.Background = paint.getUtilityBrush();
            files.Background = paint.getUtilityBrush();

                }

                private void files_Click(object sender, RoutedEventArgs e)
                {
                    hideMenus();
                    mainGrid.Children.Add(filesUtility);
                    // The white background marks the files button as the open menu until hideMenus
                    // restores it.
                    files.Background = Brushes.White;

                }

        private void buttonResizedWindowOptions_Click(object sender, RoutedEventArgs e)
        {

            hideMenus();
                mainGrid
                    .Children.Add(menuResizedWindowOptions);

                // The white background marks this button as the open menu until hideMenus restores
                // it.
                displayResizedWindow.Background = Brushes.White;

        }


        /// <summary>
        /// Applies both channel colors to their buttons, scale labels, overload labels and offset
        /// buttons.
        /// </summary>
        void getColors()
        {
            getCh1Colors();
            getCh2Colors();
        }


        void getCh1Colors()
        {

            // Each control gets its own new brush in the channel 1 color.
            buttonGain.Foreground = new SolidColorBrush(bodeCh1C);
            buttonGainZoomIn.Foreground = new SolidColorBrush(bodeCh1C);
            buttonGainZoomOut.Foreground = new SolidColorBrush(bodeCh1C);

            labelv0Ch1.Foreground = new SolidColorBrush(bodeCh1C);
            labelv1Ch1.Foreground = new SolidColorBrush(bodeCh1C);
            labelv2Ch1.Foreground = new SolidColorBrush(bodeCh1C);
            labelv3Ch1.Foreground = new SolidColorBrush(bodeCh1C);
            labelv4Ch1.Foreground = new SolidColorBrush(bodeCh1C);
            labelv5Ch1.Foreground = new SolidColorBrush(bodeCh1C);
            labelv6Ch1.Foreground = new SolidColorBrush(bodeCh1C);
            labelv7Ch1.Foreground = new SolidColorBrush(bodeCh1C);
            labelv8Ch1.Foreground = new SolidColorBrush(bodeCh1C);
            labelv9Ch1.Foreground = new SolidColorBrush(bodeCh1C);
            labelv10Ch1.Foreground = new SolidColorBrush(bodeCh1C);


            labelOverloadUnderloadGainOrImpedance.Foreground = new SolidColorBrush(bodeCh1C);

            increaseGainOffset.Foreground= new SolidColorBrush(bodeCh1C);
            reduceGainOffset.Foreground = new SolidColorBrush(bodeCh1C);


        }

        void getCh2Colors()
        {

            Color ch2Color=bodeCh2C;
            
                        // In TDR mode the channel 2 controls take the color from
                        // ColorConverter.getColor instead of bodeCh2C.
                        if (Menu.TDR)
            {
                ch2Color = ColorConverter.getColor("#00000000");
            }
            
            buttonPhase.Foreground = new SolidColorBrush(ch2Color);
            buttonPhaseZoomIn.Foreground = new SolidColorBrush(ch2Color);
            buttonPhaseZoomOut.Foreground = new SolidColorBrush(ch2Color);

            labelv0Ch2.Foreground = new SolidColorBrush(ch2Color);
            labelv1Ch2.Foreground = new SolidColorBrush(ch2Color);
            labelv2Ch2.Foreground = new SolidColorBrush(ch2Color);
            labelv3Ch2.Foreground = new SolidColorBrush(ch2Color);
            labelv4Ch2.Foreground = new SolidColorBrush(ch2Color);
            labelv5Ch2.Foreground = new SolidColorBrush(ch2Color);
            labelv6Ch2.Foreground = new SolidColorBrush(ch2Color);
            labelv7Ch2.Foreground = new SolidColorBrush(ch2Color);
            labelv8Ch2.Foreground = new SolidColorBrush(ch2Color);
            labelv9Ch2.Foreground = new SolidColorBrush(ch2Color);
            labelv10Ch2.Foreground = new SolidColorBrush(ch2Color);
             
            labelOverloadUnderloadPhase.Foreground = new SolidColorBrush(ch2Color);
            
            increasePhaseOffset.Foreground =    new SolidColorBrush(ch2Color);
            reducePhaseOffset.Foreground = new SolidColorBrush(ch2Color);

        }


        /// <summary>
        /// Teardown run when the window closes. It resets the analyzer, flags that the menu setup
        /// must change, removes mBody and c from the grid, restores the window and clears
        /// Menu.bode.
        /// </summary>
        void getClosingSetUP() {

            reset();
             
            Menu.menuSetUpNeedsToBeChanged = true;

            mainGrid.Children.Remove(mBody);
            mainGrid.Children.Remove(c);

            normalizeTheWindow();

            Menu.bode = false;

            // Outside TDR mode, six bytes are written to USBDevice.dataOut and sent to the device.
            if (!Menu.TDR)
            {
                USBDevice.dataOut[1] = 3;
                USBDevice.dataOut[0] = 0;

                USBDevice.dataOut[3] = 0;
                USBDevice.dataOut[2] = 0;

                USBDevice.dataOut[4] = 0x80;
                USBDevice.dataOut[5] = 0;
                USBDevice.send();
            }
            // Oscilloscope.stopTheTimer is cleared only after the device command has been sent.
            Oscilloscope.stopTheTimer = false;

            System.GC.Collect();

        }

        /// <summary>
        /// Runs when the collector finalizes the window and requests another collection.
        /// </summary>
        ~bodeAnalyzer()
        {
            System.GC.Collect();
        }

        private void bodeAnalyzerWindow_Closed(object sender, EventArgs e)
        {
           
            // Closing the window always runs the full teardown.
            getClosingSetUP();

        }

        private void bodeAnalyzerWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Any resize closes open menus before resize recomputes the layout.
            hideMenus();
            resize();
        }

        private void bodeAnalyzerWindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left click anywhere in the window closes open menus.
            hideMenus();
        }

        private void exit_Click(object sender, RoutedEventArgs e)
        {
            // This handler only closes the open menus.
            hideMenus();
        }

    }
}
