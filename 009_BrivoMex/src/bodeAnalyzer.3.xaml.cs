using CyUSB;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using System.IO.Ports;
using System.Printing;
using System.Timers;
using System.Windows.Controls.Primitives;

namespace BrivoMex
{
    /// <summary>
    /// The class shach performs the bode analysis
    /// </summary>
    public partial class bodeAnalyzer : Window
    {
        /// <summary>
        /// This functions fills the labels of the vertical axis
        /// </summary>
        private void fillCh1VoltLabels()
        {
            // WPF rejects a negative height, so the screen size is clamped at zero before any
            // label height is derived from it.
            double bodeScreen=bodeScreenHeight;
            if (bodeScreen < 0)
            {
                bodeScreen = 0;
            }
            double voltDivision = bodeScreen / 10;
            // The panel is 50 px taller than the screen. In every thinning case the shown labels
            // add up to 11 or 12 divisions, which is more than the screen height alone.
            stackPanelCh1VoltDivLabels.Height = bodeScreen+50d;
            double[] voltages = new double[11];
            string[] unit= new string[11];           
            if (ImpedanceIsBeingMeasured == false)
            {
                if (linearVerticalScale == true)
                {
                    for (int i = 0; i < 11; i++)
                    {
                        // Index 0 is the top label, so values run from the top of the range down
                        // in ten equal steps. Example: gainPlotBottom -40 with gainRange 80 gives
                        // 40, 32, and so on down to -40.
                        voltages[i] = gainPlotBottom + (10-i) * gainRange / 10d;
                        unit[i] = "";
                    }
                }
                else
                {
                    for (int i = 0; i < 11; i++)
                    {
                        // The dB scale uses the same spacing as the linear one. Only the unit and
                        // the decimals differ.
                        voltages[i] = gainPlotBottom + (10 - i) * gainRange / 10d;                        
                        unit[i] = "dB";
                    }
                }
                
            }
            else
            { 
                if (resistance == true)
                {
                    for (int i = 0; i < 11; i++)
                    {
                        voltages[i] = resistancePlotBottomScale + (10 - i) * resistanceRange / 10d;
                        unit[i] = "Ω";
                        // Only values of 1000 or more are rescaled, so negative values keep the
                        // base unit. Example: 1500 shows as 1.5 KΩ.
                        if(voltages[i]>=1000)
                        {
                            voltages[i] = voltages[i]/1000;
                            unit[i] = "KΩ";
                        }
                    }    
                }
                // The impedance branches are not exclusive. If more than one flag is set, the last
                // branch run overwrites the arrays. If none is set, every value stays 0 and every
                // unit stays null, which concatenates as an empty string.
                if (capacitance == true)
                {
                    for (int i = 0; i < 11; i++)
                    {
                        voltages[i] = capacitancePlotBottomScale + (10 - i) * capacitanceRange / 10d;
                        unit[i] = "pF";
                        // The larger threshold is tested first, so values of a million or more are
                        // not caught by the nF branch. Example: 2.5e6 pF shows as 2.5 uF, and 4700
                        // pF as 4.7 nF.
                        if(voltages[i]>=1e+6)
                        {
                            voltages[i] = voltages[i]/1e+6;
                            unit[i] = "uF";
                        }
                        else if(voltages[i] >= 1000d)
                        {
                            voltages[i] = voltages[i] / 1e+3;
                            unit[i]  = "nF";
                        }
                    }
                }
                if (inductance == true)
                {
                    for (int i = 0; i < 11; i++)
                    {
                        voltages[i] = inductancePlotBottomScale + (10 - i) * inductanceRange / 10d;
                        unit[i]  = "nH";
                        // Example: 2200 nH shows as 2.2 uH. Values below 1000 stay in nH.
                        if(voltages[i] >= 1000d)
                        {
                            voltages[i] = voltages[i] / 1000d;
                            unit[i]  = "uH";
                        }
                    }
                }
            }
            // The number of decimals follows linearVerticalScale alone, also in impedance mode:
            // five when it is set, one otherwise.
            if (linearVerticalScale == true)
            {
                labelv0Ch1.Content = String.Format("{0:0.00000}",voltages[0]) + unit[0];
                labelv1Ch1.Content = String.Format("{0:0.00000}",voltages[1]) + unit[1];
                labelv2Ch1.Content = String.Format("{0:0.00000}",voltages[2]) + unit[2];
                labelv3Ch1.Content = String.Format("{0:0.00000}",voltages[3]) + unit[3];
                labelv4Ch1.Content = String.Format("{0:0.00000}",voltages[4]) + unit[4];
                labelv5Ch1.Content = String.Format("{0:0.00000}",voltages[5]) + unit[5];
                labelv6Ch1.Content = String.Format("{0:0.00000}",voltages[6]) + unit[6];
                labelv7Ch1.Content = String.Format("{0:0.00000}",voltages[7]) + unit[7];
                labelv8Ch1.Content = String.Format("{0:0.00000}",voltages[8]) + unit[8];
                labelv9Ch1.Content = String.Format("{0:0.00000}",voltages[9]) + unit[9];
                labelv10Ch1.Content = String.Format("{0:0.00000}",voltages[10]) + unit[10];
            }
            else 
            {
                labelv0Ch1.Content = String.Format("{0:0.0}",voltages[0]) + unit[0];
                labelv1Ch1.Content = String.Format("{0:0.0}",voltages[1]) + unit[1];
                labelv2Ch1.Content = String.Format("{0:0.0}",voltages[2]) + unit[2];
                labelv3Ch1.Content = String.Format("{0:0.0}",voltages[3]) + unit[3];
                labelv4Ch1.Content = String.Format("{0:0.0}",voltages[4]) + unit[4];
                labelv5Ch1.Content = String.Format("{0:0.0}",voltages[5]) + unit[5];
                labelv6Ch1.Content = String.Format("{0:0.0}",voltages[6]) + unit[6];
                labelv7Ch1.Content = String.Format("{0:0.0}",voltages[7]) + unit[7];
                labelv8Ch1.Content = String.Format("{0:0.0}", voltages[8]) + unit[8];
                labelv9Ch1.Content = String.Format("{0:0.0}", voltages[9]) + unit[9];
                labelv10Ch1.Content = String.Format("{0:0.0}", voltages[10]) + unit[10];
            }
            labelv0Ch1.Height = voltDivision;
            labelv1Ch1.Height = voltDivision;
            labelv2Ch1.Height = voltDivision;
            labelv3Ch1.Height = voltDivision;
            labelv4Ch1.Height = voltDivision;
            labelv5Ch1.Height = voltDivision;
            labelv6Ch1.Height = voltDivision;
            labelv7Ch1.Height = voltDivision;
            labelv8Ch1.Height = voltDivision;
            labelv9Ch1.Height = voltDivision;
            labelv10Ch1.Height = voltDivision;
            // Labels stack top to bottom, so a collapsed label (height 0) gives its space to the
            // shown label above it. Below 14 px per division, every 4th label is kept at 4
            // divisions. Example: a 120 px screen gives 12 px divisions, so labels 0, 4 and 8
            // become 48 px tall and the rest collapse.
            if(voltDivision<14)
            {
                voltDivision=4*voltDivision;
                labelv0Ch1.Height = voltDivision;
                labelv1Ch1.Height = 0;
                labelv2Ch1.Height = 0;
                labelv3Ch1.Height = 0;
                labelv4Ch1.Height = voltDivision;
                labelv5Ch1.Height = 0;
                labelv6Ch1.Height = 0;
                labelv7Ch1.Height = 0;
                labelv8Ch1.Height = voltDivision;
                labelv9Ch1.Height = 0;
                labelv10Ch1.Height = 0;
                // voltDivision has just been multiplied, so without this return the next test
                // would check the enlarged value and could overwrite the heights just set. The
                // return in the next branch does the same.
                return;
            }
            // Below 28 px, every 3rd label is kept at 3 divisions, so labels 0, 3, 6 and 9 still
            // sit on their grid lines.
            if(voltDivision<28)
            {
                 voltDivision=3*voltDivision;
                 labelv0Ch1.Height = voltDivision;
                 labelv1Ch1.Height = 0;
                 labelv2Ch1.Height = 0;
                 labelv3Ch1.Height = voltDivision;
                 labelv4Ch1.Height = 0;
                 labelv5Ch1.Height = 0;
                 labelv6Ch1.Height = voltDivision;
                 labelv7Ch1.Height = 0;
                 labelv8Ch1.Height = 0;
                 labelv9Ch1.Height = voltDivision;
                 labelv10Ch1.Height = 0;
                 return;
            }
            // Below 55 px, every 2nd label is kept at 2 divisions. At 55 px or more, all 11 labels
            // keep the single-division height set above.
            if(voltDivision<55)
            {
                voltDivision = 2 * voltDivision;
                labelv0Ch1.Height = voltDivision;
                labelv1Ch1.Height = 0;
                labelv2Ch1.Height = voltDivision;
                labelv3Ch1.Height = 0;
                labelv4Ch1.Height = voltDivision;
                labelv5Ch1.Height = 0;
                labelv6Ch1.Height = voltDivision;
                labelv7Ch1.Height = 0;
                labelv8Ch1.Height = voltDivision;
                labelv9Ch1.Height = 0;
                labelv10Ch1.Height = voltDivision;            
            }
        }//End of the function fillCh1VoltLabels

        /// <summary>
        /// This functions fills the labels of the vertical axis
        /// </summary>
        private void fillCh2VoltLabels()
        {
            // This is clamped at zero for the same reason as in fillCh1VoltLabels.
            double bodeScreen=bodeScreenHeight;
            if (bodeScreen < 0)
            {
                bodeScreen = 0;
            }
            double voltDivision = bodeScreen / 10;
            stackPanelCh2VoltDivLabels.Height = bodeScreen+50d;
            double[] voltages = new double[11];
            string[] unit= new string[11];
            for (int i = 0; i < 11; i++)
            {
                // Phase labels also run top down. Example: phasePlotBottomScale -180 with
                // phaseRange 360 gives 180, 144, and so on down to -180.
                voltages[i] = phasePlotBottomScale + (10 - i) * phaseRange / 10d;
                unit[i] = "°";
            }
            labelv0Ch2.Content = String.Format("{0:0.0}", voltages[0]) + unit[0];
            labelv1Ch2.Content = String.Format("{0:0.0}",voltages[1]) + unit[1];
            labelv2Ch2.Content = String.Format("{0:0.0}",voltages[2]) + unit[2];
            labelv3Ch2.Content = String.Format("{0:0.0}",voltages[3]) + unit[3];
            labelv4Ch2.Content = String.Format("{0:0.0}",voltages[4]) + unit[4];
            labelv5Ch2.Content = String.Format("{0:0.0}",voltages[5]) + unit[5];
            labelv6Ch2.Content = String.Format("{0:0.0}",voltages[6]) + unit[6];
            labelv7Ch2.Content = String.Format("{0:0.0}",voltages[7]) + unit[7];
            labelv8Ch2.Content = String.Format("{0:0.0}", voltages[8]) + unit[8];
            labelv9Ch2.Content = String.Format("{0:0.0}", voltages[9]) + unit[9];
            labelv10Ch2.Content = String.Format("{0:0.0}", voltages[10]) + unit[10];
            labelv0Ch2.Height = voltDivision;
            labelv1Ch2.Height = voltDivision;
            labelv2Ch2.Height = voltDivision;
            labelv3Ch2.Height = voltDivision;
            labelv4Ch2.Height = voltDivision;
            labelv5Ch2.Height = voltDivision;
            labelv6Ch2.Height = voltDivision;
            labelv7Ch2.Height = voltDivision;
            labelv8Ch2.Height = voltDivision;
            labelv9Ch2.Height = voltDivision;
            labelv10Ch2.Height = voltDivision;
            // This uses the same thinning as fillCh1VoltLabels. The returns stop the enlarged
            // voltDivision from being tested again.
            if(voltDivision<14)
            {
                voltDivision=4*voltDivision;
                labelv0Ch2.Height = voltDivision;
                labelv1Ch2.Height = 0;
                labelv2Ch2.Height = 0;
                labelv3Ch2.Height = 0;
                labelv4Ch2.Height = voltDivision;
                labelv5Ch2.Height = 0;
                labelv6Ch2.Height = 0;
                labelv7Ch2.Height = 0;
                labelv8Ch2.Height = voltDivision;
                labelv9Ch2.Height = 0;
                labelv10Ch2.Height = 0;
                return;
            }
            if(voltDivision<28)
            {
                voltDivision = 3 * voltDivision;
                labelv0Ch2.Height = voltDivision;
                labelv1Ch2.Height = 0;
                labelv2Ch2.Height = 0;
                labelv3Ch2.Height = voltDivision;
                labelv4Ch2.Height = 0;
                labelv5Ch2.Height = 0;
                labelv6Ch2.Height = voltDivision;
                labelv7Ch2.Height = 0;
                labelv8Ch2.Height = 0;
                labelv9Ch2.Height = voltDivision;
                labelv10Ch2.Height = 0;
                return;
            }
            if(voltDivision<55)
            {
                voltDivision = 2 * voltDivision;
                labelv0Ch2.Height = voltDivision;
                labelv1Ch2.Height = 0;
                labelv2Ch2.Height = voltDivision;
                labelv3Ch2.Height = 0;
                labelv4Ch2.Height = voltDivision;
                labelv5Ch2.Height = 0;
                labelv6Ch2.Height = voltDivision;
                labelv7Ch2.Height = 0;
                labelv8Ch2.Height = voltDivision;
                labelv9Ch2.Height = 0;
                labelv10Ch2.Height = voltDivision;            
            }
        }//End of the function fillCh2VoltLables

        /// <summary>
        /// This function fills the labels of the horizontal axis
        /// </summary>
        private void fillTheFreqLabels()
        {
            // The extra last label is taken off the grid on every call. This method only updates
            // its text.
            mainGrid.Children.Remove(labelLogLastLabel);
            stackPanelFreqDivlabels.Margin = new Thickness(45 + positionShiftOfTheFreqStackPanel, 0, 0, 19);
            double bodeScreen=bodeScreenWidth;
            // This is clamped at zero so that no label width comes out negative.
            if (bodeScreen < 0)
            {
                bodeScreen = 0;
            }
            double freqDivision = bodeScreen / 10;
            stackPanelFreqDivlabels.Width = bodeScreen+60d;
            labelt0.Width=freqDivision;
            labelt1.Width=freqDivision;
            labelt2.Width=freqDivision;
            labelt3.Width=freqDivision;
            labelt4.Width=freqDivision;
            labelt5.Width=freqDivision;
            labelt6.Width=freqDivision;
            labelt7.Width=freqDivision;
            labelt8.Width=freqDivision;
            labelt9.Width=freqDivision;
            labelt10.Width=freqDivision;
            // Labels stack left to right, so a collapsed label gives its width to the shown one
            // before it. Below 10 px per division only the first label is kept, at 10 divisions
            // wide. These widths only last in a linear sweep, because the log branch below sets
            // all eleven widths again.
            if(freqDivision<10)
            {
                freqDivision = freqDivision * 10;
                labelt0.Width = freqDivision;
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
            else if (freqDivision < 20)
            {
                freqDivision = freqDivision * 5;
                labelt0.Width = freqDivision;
                labelt1.Width = 0;
                labelt2.Width = 0;
                labelt3.Width = 0;
                labelt4.Width = 0;
                labelt5.Width = freqDivision;
                labelt6.Width = 0;
                labelt7.Width = 0;
                labelt8.Width = 0;
                labelt9.Width = 0;
                labelt10.Width = freqDivision;
            }
            else if (freqDivision < 40)
            {
                freqDivision = freqDivision * 2;
                labelt0.Width = freqDivision;
                labelt1.Width = 0;
                labelt2.Width = freqDivision;
                labelt3.Width = 0;
                labelt4.Width = freqDivision;
                labelt5.Width = 0;
                labelt6.Width = freqDivision;
                labelt7.Width = 0;
                labelt8.Width = freqDivision;
                labelt9.Width = 0;
                labelt10.Width = freqDivision;
            }
            // Linear example: 100 Hz to 1100 Hz gives a step of 100 Hz and labels 100, 200, and so
            // on up to 1100 Hz.
            double stepFreq = (stopFrequency - startingFrequency) / 10d;
            double[] f=new double[11];
            if (linearSweep == true)
            {
                for (int i = 0; i < 11; i++)
                {
                    f[i] = startingFrequency + (double)i * stepFreq;
                }
            }
            else
            {
                // Each log label is ten times the one before, starting at virtualStartFrequency.
                // When the sweep starts above virtualStartFrequency, it starts at ten times that
                // value. Example: virtualStartFrequency 1 with a start of 5 gives 10, 100, 1000
                // and so on.
                int divisor=1;
                if (startingFrequency > virtualStartFrequency)
                {
                    divisor=10;
                }
                for (int i = 0; i < 11; i++)
                {                    
                    f[i] = divisor*Math.Pow(10, i) * virtualStartFrequency;
                }
                double multiplier = stopFrequency / startingFrequency;
                // This holds log10(stop/start), one unit per factor of ten. Example: 10 Hz to 100
                // kHz gives 4, so each shown label spans a quarter of bodeScreenWidth.
                double numberOfOctaves = Math.Log10(multiplier);
                double screenDivider = bodeScreenWidth / numberOfOctaves;
                labelt0.Width = screenDivider;
                // A label is kept only while its factor of ten lies within the sweep, so labels 0
                // up to the whole part of numberOfOctaves are shown. The rest collapse to zero
                // width.
                if(numberOfOctaves>=1)
                {
                    labelt1.Width = screenDivider;
                }
                else
                {
                    labelt1.Width = 0;
                }
                if(numberOfOctaves>=2)
                {
                    labelt2.Width = screenDivider;
                }
                else
                {
                    labelt2.Width = 0;
                }
                if(numberOfOctaves>=3)
                {
                    labelt3.Width = screenDivider;
                }
                else
                {
                    labelt3.Width = 0;
                }
                if(numberOfOctaves>=4)
                {
                    labelt4.Width = screenDivider;
                }
                else
                {
                    labelt4.Width = 0;
                }
                if(numberOfOctaves>=5)
                {
                    labelt5.Width = screenDivider;
                }
                else
                {
                    labelt5.Width = 0;
                }
                if(numberOfOctaves>=6)
                {
                    labelt6.Width = screenDivider;
                }
                else
                {
                    labelt6.Width = 0;
                }
                if(numberOfOctaves>=7)
                {
                    labelt7.Width = screenDivider;
                }
                else
                {
                    labelt7.Width = 0;
                }
                if(numberOfOctaves>=8)
                {
                    labelt8.Width = screenDivider;
                }
                else
                {
                    labelt8.Width = 0;
                }
                if(numberOfOctaves>=9)
                {
                    labelt9.Width = screenDivider;
                }
                else
                {
                    labelt9.Width = 0;
                }
                if(numberOfOctaves>=10)
                {
                    labelt10.Width = screenDivider;
                }
                else
                {
                    labelt10.Width = 0;
                }
                // The stop frequency gets its own text when the sweep ends more than 0.2 past a
                // whole factor of ten and there is room for it. Room means a division over 45 px
                // in a window wider than 700. It also gets its own text when stop lies more than
                // eleven factors of ten above plotStartFrequency. Example: 10 Hz to 250 kHz is
                // 4.4, whose fractional part 0.4 passes the first test.
                if (((numberOfOctaves - (int)numberOfOctaves > 0.2) && screenDivider>45d && this.Width>700)||Math.Log10(stopFrequency/plotStartFrequency)>11)
                {
                    string unitlast=" uHz";
                    string rull="{0:0.0}";
                    double mfaclast=1e+6;
                    // The thresholds ascend, so the last match wins. Example: 250000 shows as
                    // 250.0 KHz.
                    if(stopFrequency>=0.001)
                    {
                        unitlast=" mHz";
                        mfaclast=1000d;
                    }
                    if(stopFrequency>=1)
                    {
                        unitlast=" Hz";
                        mfaclast=1d;
                    }
                    if(stopFrequency>=1000)
                    {
                        unitlast=" KHz";
                        mfaclast=1e-3;
                    }
                    if(stopFrequency>=1000000)
                    {
                        unitlast=" MHz";
                        mfaclast=1e-6;
                    }
                    labelLogLastLabel.Content = string.Format(rull,stopFrequency*mfaclast)+unitlast;
                }
            }

            string[] r=new string[11];
            double[] mfac=new double[11];
            string[] formats=new string[11];
            for (int i = 0; i < 11; i++)
            {
                r[i] = " uHz";
                mfac[i] = 1e+6;
                formats[i]="{0:0.0}";
                // The same unit ladder is applied to each label, and each later threshold
                // overrides the one before. Values below 0.001, including zero and negatives, stay
                // in uHz. Example: 0.0005 shows as 500.0 uHz, and 2500 as 2.5 KHz.
                if (f[i] >= 0.001)
                {
                    r[i] = " mHz";
                    mfac[i] = 1000;
                    formats[i]="{0:0.0}";
                }
                if (f[i] >= 1)
                {
                    r[i] = " Hz";
                    mfac[i] = 1;
                    formats[i]="{0:0.0}";
                }
                if (f[i] >= 1000)
                {
                    r[i] = " KHz";
                    mfac[i] = 1e-3;
                    formats[i]="{0:0.0}";
                }
                if (f[i] >= 1000000)
                {
                    r[i] = " MHz";
                    mfac[i] = 1e-6;
                    formats[i]="{0:0.0}";
                }
            }

            // Any exception is only written to the console. Labels after the one that failed keep
            // their previous text.
            try
            {
                labelt0.Content = string.Format(formats[0], f[0] * mfac[0]) + r[0];
                labelt1.Content = string.Format(formats[1], f[1] * mfac[1]) + r[1];
                labelt2.Content = string.Format(formats[2], f[2] * mfac[2]) + r[2];
                labelt3.Content = string.Format(formats[3], f[3] * mfac[3]) + r[3];
                labelt4.Content = string.Format(formats[4], f[4] * mfac[4]) + r[4];
                labelt5.Content = string.Format(formats[5], f[5] * mfac[5]) + r[5];
                labelt6.Content = string.Format(formats[6], f[6] * mfac[6]) + r[6];
                labelt7.Content = string.Format(formats[7], f[7] * mfac[7]) + r[7];
                labelt8.Content = string.Format(formats[8], f[8] * mfac[8]) + r[8];
                labelt9.Content = string.Format(formats[9], f[9] * mfac[9]) + r[9];
                labelt10.Content = string.Format(formats[10], f[10] * mfac[10]) + r[10];
            }
            catch
            {
                System.Console.WriteLine("fillTheFreqLabels()");
            }
        }//End of the function fillTheFreqLabels

        /// <summary>
        /// This function hides the menus
        /// </summary>
        private void hideMenus()
        {
            // Removing an element that is not in the collection does nothing, so this can run
            // whether or not a menu is open.
            mainGrid.Children.Remove(filesUtility);
            probeOptions.Visibility = System.Windows.Visibility.Hidden;
            mainGrid.Children.Remove(menuResizedWindowOptions);
            // Both menu buttons go back to the utility brush. The click handlers then highlight
            // only the menu they open.
            displayResizedWindow.Background = paint.getUtilityBrush();
            files.Background = paint.getUtilityBrush();
        }//Ens of the function hideMenus

        /// <summary>
        /// This function show the files related menu upon clicking on the file button
        /// </summary>
        private void files_Click(object sender, RoutedEventArgs e)
        {
            // hideMenus removes any open menu before this Add. Adding an element that is already a
            // child of mainGrid would throw.
            hideMenus();
            mainGrid.Children.Add(filesUtility);
            files.Background = Brushes.White;
        }//End of the function files_Click

        /// <summary>
        /// This function show the resize related menu upon clicking on the displayResizedWindow.
        /// </summary>
        private void buttonResizedWindowOptions_Click(object sender, RoutedEventArgs e)
        {
            // hideMenus runs first for the same reason as in files_Click, so the menu is never
            // added twice.
            hideMenus();
            mainGrid.Children.Add(menuResizedWindowOptions);
            displayResizedWindow.Background = Brushes.White;
        }//End of the function buttonResizedWindowOptions_Click

        /// <summary>
        /// This function gets the colors from the preferences
        /// </summary>
        private void getColors()
        {
            // The gain and phase colours are applied separately, so the phase colour can follow
            // TDR mode on its own.
            getGainColor();
            getPhaseColor();
        }//End of the function getColors
        
        private void getGainColor()
        {
                // Every gain control and label gets the same colour. Each one receives its own
                // brush instance.
                buttonGain.Foreground = new SolidColorBrush(bodeGainC);
                buttonGainZoomIn.Foreground = new SolidColorBrush(bodeGainC);
                buttonGainZoomOut.Foreground = new SolidColorBrush(bodeGainC);
                labelv0Ch1.Foreground = new SolidColorBrush(bodeGainC);
                labelv1Ch1.Foreground = new SolidColorBrush(bodeGainC);
                labelv2Ch1.Foreground = new SolidColorBrush(bodeGainC);
                labelv3Ch1.Foreground = new SolidColorBrush(bodeGainC);
                labelv4Ch1.Foreground = new SolidColorBrush(bodeGainC);
                labelv5Ch1.Foreground = new SolidColorBrush(bodeGainC);
                labelv6Ch1.Foreground = new SolidColorBrush(bodeGainC);
                labelv7Ch1.Foreground = new SolidColorBrush(bodeGainC);
                labelv8Ch1.Foreground = new SolidColorBrush(bodeGainC);
                labelv9Ch1.Foreground = new SolidColorBrush(bodeGainC);
                labelv10Ch1.Foreground = new SolidColorBrush(bodeGainC);
                labelOverloadUnderloadGainOrImpedance.Foreground = new SolidColorBrush(bodeGainC);
                increaseGainOffset.Foreground = new SolidColorBrush(bodeGainC);
                reduceGainOffset.Foreground = new SolidColorBrush(bodeGainC);
        }

        private void getPhaseColor()
        {
                var ph = bodePhaseC;
                // In TDR mode the phase buttons, labels and offset controls are drawn with a fixed
                // colour instead of bodePhaseC.
                if (Menu.TDR==true)
                {
                    ph = ColorConverter.getColor("#00000000");
                }
                buttonPhase.Foreground = new SolidColorBrush(ph);
                buttonPhaseZoomIn.Foreground = new SolidColorBrush(ph);
                buttonPhaseZoomOut.Foreground = new SolidColorBrush(ph);
                labelv0Ch2.Foreground = new SolidColorBrush(ph);
                labelv1Ch2.Foreground = new SolidColorBrush(ph);
                labelv2Ch2.Foreground = new SolidColorBrush(ph);
                labelv3Ch2.Foreground = new SolidColorBrush(ph);
                labelv4Ch2.Foreground = new SolidColorBrush(ph);
                labelv5Ch2.Foreground = new SolidColorBrush(ph);
                labelv6Ch2.Foreground = new SolidColorBrush(ph);
                labelv7Ch2.Foreground = new SolidColorBrush(ph);
                labelv8Ch2.Foreground = new SolidColorBrush(ph);
                labelv9Ch2.Foreground = new SolidColorBrush(ph);
                labelv10Ch2.Foreground = new SolidColorBrush(ph);
                labelOverloadUnderloadPhase.Foreground = new SolidColorBrush(ph);
                increasePhaseOffset.Foreground = new SolidColorBrush(ph);
                reducePhaseOffset.Foreground = new SolidColorBrush(ph);
        }

        /// <summary>
        /// Graph Anayzer closed
        /// </summary>
        private void getClosingSetUP()
        {
            // This runs from the Closed handler. It resets state, flags the menu for a new set-up,
            // restores the window and lets the oscilloscope timer run again.
            reset();
            Menu.menuSetUpNeedsToBeChanged = true;
            mainGrid.Children.Remove(mBode);            
            mainGrid.Children.Remove(c);
            normalizeTheWindow();
            Menu.bode = false;
            // The device command goes out only outside TDR mode. All six bytes are written before
            // send().
            if (Menu.TDR==false)
            {
                USBDevice.dataOut[1] = 3;
                USBDevice.dataOut[0] = 0;
                USBDevice.dataOut[3] = 0;
                USBDevice.dataOut[2] = 0;
                USBDevice.dataOut[4] = 128;
                USBDevice.dataOut[5] = 0;
                USBDevice.send();
            }            
            Oscilloscope.stopTheTimer = false;
            System.GC.Collect();
        }
        ~bodeAnalyzer()
        {
            System.GC.Collect();
        }
        private void bodeAnalyzerWindow_Closed(object sender, EventArgs e)
        {
            getClosingSetUP();
        }

        /// <summary>
        /// This functions sets the parameters when the main window is resezed
        /// </summary>
        private void bodeAnalyzerWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            hideMenus();
            // historyPixels is sized from imagePlotGrid when looping starts, so the plot is not
            // resized while loop is on. The menus are hidden either way.
            if (loop == false)
            {
                resize();
            }            
        }//End of the function bodeAnalyzerWindow_SizeChanged
         
        /// <summary>
        /// This function hides the menus if the mouse is left clicked when the cursor is not over a deboonad object
        /// </summary>
        private void bodeAnalyzerWindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            hideMenus();
        }//End of the function bodeAnalyzerWindowMouseLeftButtonDown

        /// <summary>
        /// This function hides the menus when the exit icon is clicked
        /// </summary>
        private void exit_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
        }//End of the function exit_Click

        /// <summary>
        /// This function disables the controls while measurements are being done
        /// </summary>
        private void disableControls()
        {
            // Keep this list matching enableControls. A control left out of one list would stay
            // locked or unlocked after a sweep.
            TextBoxIntegrationTime.IsEnabled = false;
            TextBoxMeasuremntResolution.IsEnabled = false;
            TextBoxStartFreq.IsEnabled = false;
            TextBoxStopFreq.IsEnabled = false;
            TextBoxSenseResistor.IsEnabled = false;
            TextBoxSweepAmplitude.IsEnabled = false;
            TextBoxSweepOffset.IsEnabled = false;
            TextBoxSweepResolution.IsEnabled = false;
            buttonStartFrequencyUnit.IsEnabled = false;
            buttonStopFrequencyUnit.IsEnabled = false;
            buttonAC.IsEnabled = false;
            buttonDC.IsEnabled = false;
            buttonLinearSweep.IsEnabled = false;
            buttonLinearScale.IsEnabled = false;
            buttonVerticalLogScale.IsEnabled = false;
            buttonSweepPercent.IsEnabled = false;
            buttonSweepSteps.IsEnabled = false;
            buttonLogSweep.IsEnabled = false;
            buttonCh1IsRef.IsEnabled = false;
            buttonCh2IsRef.IsEnabled = false;
            files.IsEnabled = false;
            buttonFreq.IsEnabled=false;
            buttonGain.IsEnabled=false;
            buttonPhase.IsEnabled=false;
            buttonGainZoomIn.IsEnabled=false;
            buttonGainZoomOut.IsEnabled=false;
            buttonPhaseZoomIn.IsEnabled=false;
            buttonPhaseZoomOut.IsEnabled=false;
            displayResizedWindow.IsEnabled=false;
            buttonDoGain.IsEnabled=false;
            buttonDoImpedance.IsEnabled=false;
            button50OhmImpedance.IsEnabled=false;
            buttonCh1Probe.IsEnabled=false;
            buttonCh2Probe.IsEnabled=false;
            buttonResetResizedWindow.IsEnabled=false;
            calibrateResizedWindow.IsEnabled=false;
            helpResizedWindow.IsEnabled = false;
        }

        /// <summary>
        /// This function enables the controls after measurements are completed
        /// </summary>
        private void enableControls()
        {
            // This stores the opposite of gainRegister, so previous and current never match right
            // after this call. Example: gainRegister true leaves previousGainRegister false.
            previousGainRegister=gainRegister==false;
            // These flags are raised again on every enable, so the next sweep sets gain, offset
            // and amplitude as if for the first time.
            gainRegisterFirstSetting = true;
            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;
            TextBoxIntegrationTime.IsEnabled = true;
            TextBoxMeasuremntResolution.IsEnabled = true;
            TextBoxStartFreq.IsEnabled = true;
            TextBoxStopFreq.IsEnabled = true;
            TextBoxSenseResistor.IsEnabled = true;
            TextBoxSweepAmplitude.IsEnabled = true;
            TextBoxSweepOffset.IsEnabled = true;
            TextBoxSweepResolution.IsEnabled = true;
            buttonStartFrequencyUnit.IsEnabled = true;
            buttonStopFrequencyUnit.IsEnabled = true;
            buttonAC.IsEnabled = true;
            buttonDC.IsEnabled = true;
            buttonLinearSweep.IsEnabled = true;            
            buttonLogSweep.IsEnabled = true;
            buttonLinearScale.IsEnabled = true;
            buttonVerticalLogScale.IsEnabled = true;
            buttonSweepPercent.IsEnabled = true;
            buttonSweepSteps.IsEnabled = true;
            buttonCh1IsRef.IsEnabled = true;
            buttonCh2IsRef.IsEnabled = true;
            files.IsEnabled = true;
            buttonFreq.IsEnabled=true;
            buttonGain.IsEnabled=true;
            buttonPhase.IsEnabled=true;
            buttonGainZoomIn.IsEnabled=true;
            buttonGainZoomOut.IsEnabled=true;
            buttonPhaseZoomIn.IsEnabled=true;
            buttonPhaseZoomOut.IsEnabled=true;
            displayResizedWindow.IsEnabled=true;
            buttonDoGain.IsEnabled=true;
            buttonDoImpedance.IsEnabled=true;
            button50OhmImpedance.IsEnabled=true;
            buttonCh1Probe.IsEnabled=true;
            buttonCh2Probe.IsEnabled=true;
            // processIsCompleted is set here, together with unlocking the controls.
            processIsCompleted = true;
            buttonResetResizedWindow.IsEnabled =true;
            calibrateResizedWindow.IsEnabled=true;
            helpResizedWindow.IsEnabled=true;
        }//end of the function enableControls

        /// <summary>
        /// This function gets the parameters from the graphical user interface.
        /// </summary>
        private void getTextBoxes()
        {
            // Each reader runs only while fault is still false, so the first failure skips the
            // rest, and fault is never cleared here. In TDR mode, amplitude and offset are not
            // read. Offset is read only after amplitude has been read.
            if (defineSignal == false)
            {
                if (Menu.TDR == false)
                {
                    getAmplitude();
                    if (fault == false)
                    {
                        getOffset();
                    }
                }
                if (fault == false)
                {
                    getResolution();
                }
                if (fault == false)
                {
                    getStartFrequency();
                }
                if (fault == false)
                {
                    getStopFrequency();
                }
                if (fault == false)
                {
                    getDwelltime();
                }
                if (fault == false)
                {
                    getSenseResistor();
                }
                if (fault == false)
                {
                    getFFTResolution();
                    // FFT length halves each time the resolution band doubles. Example: 50 gives
                    // 65536, 5 gives 524288, and 1300 or more gives 2048.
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
                    else
                    {
                        fftLength = 2048;
                    }
                }
            }
            else
            {
                // With a defined signal, let n be numberOfTestFrequenciesPlusOne. The sweep is
                // then taken from breakFrequency: resolution n-2, start at index 0 and stop at
                // index n-2. Example: n = 5 gives resolution 3 and stop breakFrequency[3].
                if (bodeAmplitudeDefinition.numberOfTestFrequenciesPlusOne > 2)
                {
                    resolution = bodeAmplitudeDefinition.numberOfTestFrequenciesPlusOne - 2;
                    TextBoxSweepResolution.Text = Convert.ToString(resolution);
                    startingFrequency = breakFrequency[0];
                    // The value is written back divided by its multiplier, so the box shows it in
                    // the unit selected for it.
                    TextBoxStartFreq.Text = Convert.ToString(startingFrequency / startFrequencyMultiplier);
                    stopFrequency = breakFrequency[bodeAmplitudeDefinition.numberOfTestFrequenciesPlusOne - 2];
                    TextBoxStopFreq.Text = Convert.ToString(stopFrequency / stopFrequencyMultiplier);
                    getGridLines();
                }
                else
                {
                    fault = true;
                    string alert = ""+
                    " The number of test frequencies must be 2 or higher.";
                    MessageBox.Show(alert, Title);
                }
            }
            // The thresholds ascend, so the last match sets the unit. The value is shown with four
            // decimals.
            string unit=" uHz";
            double mfac=1e+6;
            if(plotStartFrequency>=0.001)
            {
                unit=" mHz";
                mfac=1000d;
            }
            if(plotStartFrequency>=1)
            {
                unit=" Hz";
                mfac=1;
            }
            if(plotStartFrequency>=1000)
            {
                unit=" KHz";
                mfac=1e-3;
            }
            if(plotStartFrequency>=1000000)
            {
                unit=" MHz";
                mfac=1e-6;
            }
            labelSignalFrequency.Content = String.Format("{0:0.0000}",startingFrequency * mfac)+unit;
        }//end of the function getTextBoxes

        /// <summary>
        /// This function starts the sweep after a pause
        /// </summary>
        private void buttonStartSweep_Click(object sender, RoutedEventArgs e)
        {
            // The stop button is relabelled Pause before start() runs, so it reads correctly once
            // the sweep is going.
            buttonStopSweep.Background = paint.getBrush();
            buttonStopSweep.Content = "Pause";
            start();
        }//End of the function buttonStartSweep_Click
        
        /// <summary>
        /// This functions toggles the state of the spectrum plot
        /// </summary>
        private void buttonInfiniteLoop_Click(object sender, RoutedEventArgs e)
        {
            // The flag is flipped first, and both branches below act on the new value.
            loop = !loop;
            if (loop == true)
            {
                 // The buffer holds four bytes per pixel of imagePlotGrid. Example: 200 by 500
                 // gives 400,000 bytes.
                 historyPixels = new byte[(int)(4 * imagePlotGrid.Height * imagePlotGrid.Width)];
            }
            else
            {
                // Turning loop off clears the collected history and redraws the grid lines.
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
        }//End of the functionn buttonInfiniteLoop_Click
    }//End of the class bodeAnalizer
}//End of the namespace BrivoMex
