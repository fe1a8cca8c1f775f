/*
 * Reads the sweep settings from the window's text boxes, or takes them from the frequency
 * definition, and shows the start frequency in a label. It also handles two buttons: one restarts
 * the sweep and one turns the looping mode on and off. getTextBoxes reads each value only while no
 * earlier step has set the shared fault flag. The loop button allocates or clears a pixel buffer
 * for the plot history.
 */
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

namespace DorroVex
{
    /// <summary>
    /// The class shach performs the bode analysis
    /// </summary>
    public partial class bodeAnalyzer : Window
    {






        



         




        /// <summary>
        /// This function gets the parameters from the graphical user interface.
        /// </summary>
        private void getTextBoxes()
        {
            // When no signal definition is used, values come from the text boxes. Otherwise,
            // start, stop and resolution come from the definition and are written back to the
            // boxes.
            if (defineSignal == false)
            {
                if (Menu.TDR == false)
                {
                    getAmplitude();
                    // Each later reading runs only while fault is still false, so the first
                    // failing field stops the rest.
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
                    // Picks a power-of-two FFT length that roughly halves each time
                    // measurementResolution doubles. For example, 50 falls under 80 and gives
                    // 65536, and anything 1300 or above gives 2048.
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
                // With numberOfTestFrequenciesPlusOne = 5, resolution becomes 3 and the sweep runs
                // from breakFrequency[0] to breakFrequency[3]. The boxes show these values divided
                // by their unit multipliers.
                if (bodeAmplitudeDefinition.numberOfTestFrequenciesPlusOne > 2)
                {
                    resolution = bodeAmplitudeDefinition.numberOfTestFrequenciesPlusOne - 2;
                    TextBoxSweepResolution.Text = Convert.ToString(resolution);
                    startingFrequency = breakFrequency[0];
                    TextBoxStartFreq.Text = Convert.ToString(startingFrequency / startFrequencyMultiplier);
                    stopFrequency = breakFrequency[bodeAmplitudeDefinition.numberOfTestFrequenciesPlusOne - 2];
                    TextBoxStopFreq.Text = Convert.ToString(stopFrequency / stopFrequencyMultiplier);
                    getGridLines();
                }
                else
                {
                    // Marks the input as invalid so callers that check fault can stop.
                    fault = true;
                    string alert = ""+
                    " The number of test frequencies must be 2 or higher.";
                    MessageBox.Show(alert, Title);
                }
            }
            // This runs whether or not fault was set. The checks go from small to large, so the
            // last one that passes sets the unit. Below 0.001 the label stays in uHz.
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
            // The unit is picked from plotStartFrequency, but the number shown is
            // startingFrequency. For example, 2500 for both shows "2.5000 KHz".
            labelSignalFrequency.Content = String.Format("{0:0.0000}",startingFrequency * mfac)+unit;
        }//end of the function getTextBoxes

        /// <summary>
        /// This function starts the sweep after a pause
        /// </summary>
        private void buttonStartSweep_Click(object sender, RoutedEventArgs e)
        {
            // Labels the stop button "Pause" before the sweep starts again.
            buttonStopSweep.Background = paint.getBrush();
            buttonStopSweep.Content = "Pause";
            start();
        }//End of the function buttonStartSweep_Click
        
        /// <summary>
        /// This functions toggles the state of the spectrum plot
        /// </summary>
        private void buttonInfiniteLoop_Click(object sender, RoutedEventArgs e)
        {
            loop = !loop;
            if (loop == true)
            {
                 // Uses 4 bytes for each plot pixel, so a 400 by 600 grid needs 960000 bytes. The
                 // product is cast to int.
                 historyPixels = new byte[(int)(4 * imagePlotGrid.Height * imagePlotGrid.Width)];
            }
            else
            {
                // Turning the loop off clears the stored history and redraws the grid.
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
