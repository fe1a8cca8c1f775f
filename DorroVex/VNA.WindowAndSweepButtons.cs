/*
 * The VNA window's housekeeping and sweep controls: phase-colored controls, teardown on close,
 * locking and unlocking inputs, reading sweep parameters from the text boxes, and loop mode.
 * getTextBoxes chains the parameter getters so that the first one to raise the shared fault flag
 * stops the rest. It then picks an FFT length from measurementResolution and writes the signal
 * frequency label. enableControls also re-arms the first-time setting flags and sets
 * processIsCompleted. Loop mode allocates a pixel history buffer sized to the plot grid, and
 * window resizes skip resize() while the loop is on.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;
using CyUSB;
using Microsoft.Win32;
using System.Windows.Input;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for VNA.xaml
    /// </summary>
    public partial class VNA : Window
    {














        /// <summary>
        /// Paints each phase-related control in phaseC: the phase and phase zoom buttons, the
        /// eleven labelv0Ch2 to labelv10Ch2 axis labels, the overload label and the two phase
        /// offset buttons. Each control gets its own new brush.
        /// </summary>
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

        //==============================================
        private void getClosingSetUP()
        {
            // Stops the sample clock first (its thread would go on writing the shared signal
            // buffers under the next VNA's sweep), resets the sweep, then tells Menu its setup
            // has changed and that this window is closed, and lets the oscilloscope timer run
            // again with hardware timing, which a sweep below 1 Hz turned off.
            sampleClock.Enabled = false;
            reset();

            Menu.menuSetUpNeedsToBeChanged = true;

            // Takes mVNA and c out of mainGrid before normalizeTheWindow runs, so the restored
            // layout no longer holds them.
            mainGrid.Children.Remove(mVNA);
            mainGrid.Children.Remove(c);
            normalizeTheWindow();
            Menu.VNA = false;
            Oscilloscope.stopTheTimer = false;
            SignalGenerator.hardwareBasedTiming = true;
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
            // resize() is skipped while loop is on; historyPixels was sized from imagePlotGrid's
            // Height and Width when the loop started.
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
        /// Disables every sweep parameter text box, the frequency unit buttons, AC/DC, the files
        /// menu, the axis and zoom buttons, the reset/calibrate/help/display items and all
        /// S-parameter and Smith chart selectors.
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
            // Setting previousGainRegister to the negation of gainRegister forces the two to
            // differ, so any later comparison of them sees a change. The first-time flags below
            // likewise make the next settings be treated as initial ones.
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
            // processIsCompleted is set here along with re-enabling the inputs, so completion and
            // unlocked controls go together.
            processIsCompleted = true;
            buttonResetResizedWindow.IsEnabled = true;
            calibrateResizedWindow.IsEnabled = true;
            helpResizedWindow.IsEnabled = true;
            buttonS11.IsEnabled = true;
            buttonS12.IsEnabled = true;
            buttonS22.IsEnabled = true;
            buttonS21.IsEnabled = true;
            // The three Smith chart buttons come back only when calibrationWindow.setUpIsForDemo
            // is true; otherwise they stay disabled from disableControls.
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
            // Each later getter runs only while fault is still false, so the first one that sets
            // fault stops the chain. When that happens fftLength keeps its previous value, but the
            // frequency label below is still rewritten.
            getAmplitude();
            if (!fault) getOffset();
            if (!fault) getResolution();
            if (!fault) getStartFrequency();
            if (!fault) getStopFrequency();
            if (!fault) getDwelltime();
            if (!fault)
            {
                getFFTResolution();
                // fftLength halves as the resolution bound roughly doubles, from 524288 (2^19)
                // down to 2048 (2^11); the last bound is 1300 rather than 1280. Example:
                // measurementResolution 50 fails < 40 and passes < 80, giving 65536.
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
            // The unit is chosen from plotStartFrequency, but the value shown is
            // startingFrequency. The checks run in rising order with no else, so the last one that
            // passes wins. Example: plotStartFrequency 2500 passes >= 0.001, >= 1 and >= 1000 but
            // not >= 1000000, giving " KHz" and multiplier 0.001. A startingFrequency of 2500 then
            // shows "2.5000 KHz". Values below 0.001 stay in uHz, scaled by 1000000.
            tempString = " uHz";
            double multiplier;
            multiplier = 1000000;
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
            // Before start() runs, the stop button is reset to read "Pause" with the utility
            // brush, even if a previous pause had changed it.
            buttonStopSweep.Background = paint.getUtilityBrush();
            buttonStopSweep.Content = "Pause";
            start();
        }

        private void buttonInfiniteLoop_Click(object sender, RoutedEventArgs e)
        {

            // Each click flips loop; the pixel buffer and the button color below both follow the
            // new value.
            loop = !loop;
            if (loop)
            {
                // Four bytes per pixel of the plot grid, with the double product truncated by the
                // cast. Example: a 200 x 500 grid gives 400000 bytes. A new buffer is allocated on
                // every switch to loop mode.
                historyPixels = new byte[(int)(4 * imagePlotGrid.Height * imagePlotGrid.Width)];
            }
            else
            {
                // Leaving loop mode clears the history pixels and then redraws the grid lines.
                zeroHistoryPixels();
                getGridLines();
            }
            if (loop == true)
            {
                // The on/off brush shows the loop state on the button itself.
                buttonInfiniteLoop.Background = paint.getOnBrush();
            }
            else
            {
                buttonInfiniteLoop.Background = paint.getOffBrush();
            }

        }
    }
}
