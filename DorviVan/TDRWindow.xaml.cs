/*
 * Runs the window's cable tests on a shared oscilloscope and signal generator: time-domain
 * reflectometry (TDR), capacitance and resistance measurement, and the unit toggles for the shown
 * results. Button handlers flip mode flags, set static Oscilloscope indices and call getSetUp to
 * apply them. getTiming maps the time/div index to a generator sampling frequency and a trigger
 * shift, and resends the frequency only when it changes. getTDRSignal builds an eight-sample step,
 * packs it into USBDevice.dataOut and sends it. Each getTDRInfo call reads the current channel 2
 * capture, finds the launch edge and the reflection, and turns their spacing into length and
 * impedance. It averages ten passes before updating labels and steps the time base so the
 * reflection stays on screen.
 */
namespace DorviVan
{
    using System;
    using System.Collections.Generic;
    using DorviVan;
    using System.Printing;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Windows.Input.StylusPlugIns;

    /// <summary>
    /// Interaction logic for TDRWindow.xaml
    /// </summary>
    public partial class TDRWindow : System.Windows.Window
    {

        /// <summary>
        /// Clears the picker's shared done flag and this channel's own flag, then removes and
        /// re-adds colorPicker. Removing first means Add never meets an element that is already a
        /// child of the grid, which WPF rejects. Adding last also puts the picker after the grid's
        /// other children.
        /// </summary>
        private void ch1Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            ch1ColorIsDone = false;
            mainGrid.Children.Remove(colorPicker);
            mainGrid.Children.Add(colorPicker);
            colorPicker.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);

        }

        /// <summary>
        /// Same steps as ch1Color_Click; only the channel whose done flag is cleared differs.
        /// </summary>
        private void ch2Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            ch2ColorIsDone = false;
            mainGrid.Children.Remove(colorPicker);
            mainGrid.Children.Add(colorPicker);
            colorPicker.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions); 
        }

        /// <summary>
        /// Flips which channel is drawn in front, sets the menu text to match the new state, and
        /// reapplies the scope setup before closing the menu.
        /// </summary>
        private void chOnTop_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1Order = !Oscilloscope.ch1Order;
            if (Oscilloscope.ch1Order)
            {
                chOnTop.Header = "Ch1 On Front";
            }
            else
            {
                chOnTop.Header = "Ch2 On front";
            }
            getSetUp();
            mainGrid.Children.Remove(menuOptions); 
       
        }

        /// <summary>
        /// Flips the fine grid, relabels the menu item for the next click, and redraws the grid
        /// lines through getGridLines.
        /// </summary>
        private void fineGrid_Click(object sender, RoutedEventArgs e)
        {
            fineGridIsOn = !fineGridIsOn;
            if (fineGridIsOn)
            {
                fineGrid.Header = "Remove Fine Grid";
            }
            else
            {
                fineGrid.Header = "Add Fine Grid";
            }
            getGridLines();
            mainGrid.Children.Remove(menuOptions);  
        }

        /// <summary>
        /// Acts as a start/stop toggle for TDR. Any open Bode plot window is closed and the other
        /// analysis modes are switched off, whichever way analyzeTDR flips.
        /// </summary>
        private void buttonGetTDRData_Click(object sender, RoutedEventArgs e)
        {
            if (bodePlot != null)
            {
                bodePlot.Close();
            }
            // Enables the automatic time base stepping at the end of getTDRInfo.
            automatic = true;
            analyzeTDR = !analyzeTDR;
            measureCap = false;
            analyzeFreq = false;
            bode = false; 
            if (analyzeTDR)
            {
                reset();
                // Set again after reset() so the flag is surely true when prepareForTDR and later
                // passes run, whatever reset() leaves behind.
                analyzeTDR = true;
                prepareForTDR();
                clear();
     
            }
            // Runs on both start and stop, so the scope reflects the new mode either way.
            getSetUp();
        }

        /// <summary>
        /// Zeroes the warm-up counter so getTDRInfo repeats its settling passes, enables only
        /// channel 2, and sets scale and coupling for both channels.
        /// </summary>
        private void prepareForTDR()
        {
            numberOfPassesThroughTDRAnalysis = 0;
            Oscilloscope.ch1On = false;
            Oscilloscope.ch2On = true;
            Oscilloscope.ch1VDivIndex = 7;
            Oscilloscope.ch2VDivIndex = 7;
            Oscilloscope.trigIndex = 2;
            Oscilloscope.acDcIndexCh1 = 0;
            Oscilloscope.acDcIndexCh2 = 0;
            Oscilloscope.trigIndex = 0;
            // The step is sent with the sampling frequency currently stored. getTiming, called
            // next, resends the frequency only if the new time base needs a different one.
            getTDRSignal();
            Oscilloscope.timeDivIndex = 18;
            // getTiming has to follow the time/div change so the matching sampling frequency and
            // trigger shift take effect.
            getTiming();
         }

        /// <summary>
        /// Leaves TDR mode, returns to channel 1 only, and takes the four cursor lines off the
        /// grid.
        /// </summary>
        private void finishTDR()
        {
            analyzeTDR = false;
            Oscilloscope.ch1On = true;
            Oscilloscope.ch2On = false;
            getSetUp();
            mainGrid.Children.Remove(vertical1);
            mainGrid.Children.Remove(vertical2);
            mainGrid.Children.Remove(horizontalTop);
            mainGrid.Children.Remove(horizontalBottom);
        }

        /// <summary>
        /// Applies the pending trigger shift and scans all numData channel 2 samples for their
        /// extremes. The seeds 0 and 1000 assume samples in that span; with numData at 0, TDRMax
        /// stays 0 and TDRMin stays 1000.
        /// </summary>
        private void getAbsoluteMaxAndMin()
        {
            Oscilloscope.triggerPointShift = propsedTriggerPosition;
            TDRMax = 0;
            TDRMin = 1000; 
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                if (bitmapPlotter.ch2SignalRef[i] > TDRMax)
                {
                    TDRMax = bitmapPlotter.ch2SignalRef[i]; 
                }
                if (bitmapPlotter.ch2SignalRef[i] < TDRMin)
                {
                    TDRMin = bitmapPlotter.ch2SignalRef[i]; 
                }
            }
            // The lowest level is kept as TDRTopRef, the reference that getTDRInfo later uses for
            // channel1MaxRef, the open-cable test and the time base decisions.
            TDRTopRef = TDRMin;
        }

        private void getTDRInfo()
        {
            // propsedTriggerPosition is set by getTiming for each time base, so the trigger shift
            // always follows the latest timing choice.
            Oscilloscope.triggerPointShift = propsedTriggerPosition;
            removeLines();

            // The first seven calls only record extremes; the eighth call starts the analysis.
            // getAbsoluteMaxAndMin is called only here, so TDRTopRef is fixed during these warm-up
            // passes and then kept.
            if (numberOfPassesThroughTDRAnalysis < 7)
            {
                numberOfPassesThroughTDRAnalysis++;
                getAbsoluteMaxAndMin();
                // The third pass jumps to time index 22. The seventh pass reads its extremes
                // before switching to index 5, so TDRTopRef comes from a capture at the wide time
                // base.
                if (numberOfPassesThroughTDRAnalysis == 3)
                {
                    Oscilloscope.timeDivIndex = 22;
                    getTiming();
                }
                if (numberOfPassesThroughTDRAnalysis == 7)
                {
                    Oscilloscope.timeDivIndex = 5;
                    getTiming();
                }
            }
            else
            {
                // Extremes are recomputed on every analysis pass, but TDRTopRef is left as set
                // during warm-up.
                TDRMax = 0;
                TDRMin = 1000;
                for (int i = 0; i < SignalGenerator.numData; i++)
                {
                    if (bitmapPlotter.ch2SignalRef[i] > TDRMax)
                    {
                        TDRMax = bitmapPlotter.ch2SignalRef[i];
                    }
                    if (bitmapPlotter.ch2SignalRef[i] < TDRMin)
                    {
                        TDRMin = bitmapPlotter.ch2SignalRef[i];
                    }
                }
                // The extremes are published to Oscilloscope before getHorizontalLines runs.
                Oscilloscope.ch2Peak = TDRMax;
                Oscilloscope.ch2Min = TDRMin;
                getHorizontalLines();
                // Launch edge: the first index where the level dropped by more than 10 over the
                // last 5 samples and drops by more than 10 again over the next 5. For example,
                // samples 800, 780, 760 at i-5, i, i+5 qualify. Above time index 13 only the first
                // drop is needed. Starting at 5 and stopping 5 short keeps i-5 and i+5 inside the
                // buffer.
                int minimumDifference = 10;
                for (int i = 5; i < SignalGenerator.numData - 5; i++)
                {
                    if (bitmapPlotter.ch2SignalRef[i - 5] - bitmapPlotter.ch2SignalRef[i] > minimumDifference)
                    {
                        if (bitmapPlotter.ch2SignalRef[i] - bitmapPlotter.ch2SignalRef[i + 5] > minimumDifference || Oscilloscope.timeDivIndex > 13)
                        {
                            TDRInitialVerticalPOint = i;
                            break;
                        }
                    }
                }

                // If no edge is found, the value from the previous call stays. Either way the edge
                // is capped at sample 150.
                if (TDRInitialVerticalPOint > 150)
                {
                    TDRInitialVerticalPOint = 150;
                }

                // Time indices up to 6 use step 20, start the search 40 samples past the edge and
                // use a threshold of 10. Slower indices use step 10, a start offset of 20 and a
                // threshold of 20.
                int step = 20;
                int stepLimit = 40;
                int step2Limit = 10;
                if (Oscilloscope.timeDivIndex > 6)
                {
                    step = 10;
                    stepLimit = 20;
                    step2Limit = 20; 
                }
                aShortHasbeenFound = false;
                // Default reflection point just past the edge. If nothing is found, the decrement
                // below leaves pointsDifference at 1.
                TDRFinalVerticalPOint = TDRInitialVerticalPOint + 2;
                // The start offset is at least twice the step, so i-step and i-5 stay
                // non-negative. The upper bound keeps i+2*step below numData.
                for (int i = TDRInitialVerticalPOint + stepLimit; i < SignalGenerator.numData - 2 * step; i++)
                {
                    // Short test: a rise of more than 3*step2Limit over one step and over the span
                    // from i-step to i+2*step. With step 10 and step2Limit 20, both rises must
                    // exceed 60. It is checked before the fall test at each index, so a short wins
                    // when both match.
                    if (bitmapPlotter.ch2SignalRef[i + step] - bitmapPlotter.ch2SignalRef[i] > 3 * step2Limit && bitmapPlotter.ch2SignalRef[i + 2 * step] - bitmapPlotter.ch2SignalRef[i - step] > 3 * step2Limit)
                    {
                        TDRFinalVerticalPOint = i;
                        aShortHasbeenFound = true;
                        break;
                    }

                    // Otherwise a fall like the launch edge also ends the search: && binds tighter
                    // than ||, so above time index 13 the sustained-fall test over one step and
                    // over three steps is waived.
                    if (bitmapPlotter.ch2SignalRef[i - 5] - bitmapPlotter.ch2SignalRef[i] > minimumDifference)
                    {
                        if (bitmapPlotter.ch2SignalRef[i] - bitmapPlotter.ch2SignalRef[i + step] > step2Limit && bitmapPlotter.ch2SignalRef[i - step] - bitmapPlotter.ch2SignalRef[i + 2 * step] > step2Limit || Oscilloscope.timeDivIndex > 13)
                        {
                            TDRFinalVerticalPOint = i;
                            break;
                        }
                    }
                }
                TDRFinalVerticalPOint--;
                int pointsDifference = TDRFinalVerticalPOint - TDRInitialVerticalPOint;
                // The 10 screen divisions spread over numData samples give the time per sample.
                // The sample gap is halved because the step travels to the discontinuity and back.
                double tdrDeltaTime = Oscilloscope.timeDiv * 10 / SignalGenerator.numData;
                double locationOfTheDiscontinuity = pointsDifference * tdrDeltaTime / 2;
                // 0.299792458 is the speed of light in metres per nanosecond, so the delay is
                // taken in nanoseconds. With a gap of 200 samples at 1 ns each, 100 ns × 0.2998 ×
                // a velocity factor of 0.66 gives 19.79 m.
                double locationOfTheDiscontinuityInMeter = (locationOfTheDiscontinuity)*0.299792458 * cableVelocityFactor;
                // Length, delay and impedance are summed over passes and averaged once ten have
                // run.
                totalLength = totalLength + locationOfTheDiscontinuityInMeter;
                totalDelay = totalDelay + locationOfTheDiscontinuity;
                // The window starts 20 samples before the reflection; a negative start is raised
                // to 1.
                int logStartingPoint = TDRFinalVerticalPOint - 20;
                if (logStartingPoint < 0)
                {
                    logStartingPoint = 1;
                }

                double[] logref = new double[SignalGenerator.numData];

                // logref holds 1 + e^(-t/sourceRiseTime) for that window, with t measured from the
                // launch edge.
                for (int i = logStartingPoint; i < TDRFinalVerticalPOint; i++)
                {
                    double t;
                    t = (i - TDRInitialVerticalPOint) * tdrDeltaTime;
                    logref[i] = 1 + (Math.Pow(Math.E, (-t / sourceRiseTime)));
                }

                int sumCh2TDRData = 0;
                int counter = 0;

                // Picks the level of the line itself. When a sample spans more than 5 time units,
                // it uses the sample just after the launch edge; otherwise it uses the sample 10
                // before the reflection, with the reflection point raised to 10 so the index
                // cannot go negative. counter is 1 either way, so the division leaves the value
                // unchanged.
                if (tdrDeltaTime > 5)
                {
                    sumCh2TDRData = bitmapPlotter.ch2SignalRef[TDRInitialVerticalPOint + 1];
                    counter = 1;
                }
                else
                {
                    if (TDRFinalVerticalPOint < 10)
                    {
                        TDRFinalVerticalPOint = 10;
                    }
                    sumCh2TDRData = bitmapPlotter.ch2SignalRef[TDRFinalVerticalPOint - 10];
                    counter = 1;
                }

                // Both references are measured down from the first sample. A full-step reference
                // below 300 is replaced by 380.
                double channel1ZeroRef = bitmapPlotter.ch2SignalRef[0] - (1 * sumCh2TDRData) / counter;
                int channel1MaxRef = bitmapPlotter.ch2SignalRef[0] - TDRTopRef;
                if (channel1MaxRef < 300)
                {
                    channel1MaxRef = 380;
                }
                // rho is the full step over the step seen on the line. With channel1MaxRef 400 and
                // channel1ZeroRef 200, rho is 2, so the impedance equals sourceOutputResistance. A
                // zero channel1ZeroRef makes rho infinite and the impedance 0.
                double rho = (1 * channel1MaxRef) / (channel1ZeroRef);
                double impedance = sourceOutputResistance / (rho - 1);
                // The impedance is kept in kOhm while impedanceOhms is off, so its stored unit
                // follows the display unit.
                if (!impedanceOhms)
                {
                    impedance = impedance / 1000;
                }
  
                totalImpedance = totalImpedance + impedance;
                // On every tenth pass the averages are shown and all totals and the counter go
                // back to zero.
                int numberOftriesHasToBe = 10;
                numberOftries++;
                string onesOrFeet;
                if (numberOftries == numberOftriesHasToBe)
                {
                    // "Open" is shown first and replaced below only if the tenth pass itself found
                    // a short; earlier passes do not set this flag.
                    labelShort.Content = ("Cable is open. ");
                    labelShort.Foreground = Brushes.Lime;
                    labelShortResizedWindow.Content = ("Cable is open. ");
                    labelShortResizedWindow.Foreground = Brushes.Lime;
                    impedanceOfTheCable = totalImpedance / numberOftriesHasToBe;
                    LengthOfTheCableInMeter = totalLength / numberOftriesHasToBe;
                    delayThroughTheCable = totalDelay / numberOftriesHasToBe;
                    // The displayed location is the average length less 0.01 m, converted to feet
                    // when Meter is off. LengthOfTheCableInMeter itself stays in metres.
                    locationOfTheDiscontinuityInMeter = LengthOfTheCableInMeter - 0.01;
                    if (!Meter)
                    {
                        locationOfTheDiscontinuityInMeter = locationOfTheDiscontinuityInMeter * footPerMeter;
                    }
 
                    labelImpedanceValue.Content = (string.Format($"{impedanceOfTheCable:0}"));
                    labelLengthValue.Content = (string.Format($"{locationOfTheDiscontinuityInMeter:0.00}"));
                    totalDelay = 0;
                    totalLength = 0;
                    totalImpedance = 0;
                    numberOftries = 0;
                    labelImpedanceValue.Foreground = Brushes.Lime;
                    labelLengthValue.Foreground = Brushes.Lime;
    
                    // impedanceOfTheCable changes only on tenth passes, so this compares two
                    // consecutive ten-pass averages. A jump of more than 4 shows "Measuring" in
                    // red instead of the values.
                    if (Math.Abs(previousImpedanceOfTheCable - impedanceOfTheCable) > 4)
                    {
                        labelImpedanceValue.Foreground = Brushes.Red;
                        labelImpedanceValue.Content = ("Measuring");
                        labelLengthValue.Foreground = Brushes.Red;
                        labelLengthValue.Content = ("Measuring");

                    }

                    

                    if (aShortHasbeenFound)
                    {
                        clear();
                        onesOrFeet = "m .";
                        if (!Meter)
                        {
                            onesOrFeet = "ft .";
                        }
                        labelShort.Content = ("Cable is shorted at " + string.Format($"{locationOfTheDiscontinuityInMeter:0.00}") + onesOrFeet);
                        labelShort.Foreground = Brushes.Red;
                        labelShortResizedWindow.Content = ("Cable is shorted at " + string.Format($"{locationOfTheDiscontinuityInMeter:0.00}") + onesOrFeet);
                        labelShortResizedWindow.Foreground = Brushes.Red;
                    }
                 
                }
                previousImpedanceOfTheCable = impedanceOfTheCable;
                // Counts passes since the time base last had a chance to change.
                numberOfpassesForWait++;
                bool isOpenCable = false;
                // Open cable: the first sample is within 20 of zero and the last is within 20 of
                // TDRTopRef.
                if (Math.Abs(bitmapPlotter.ch2SignalRef[0]) < 20 && Math.Abs(bitmapPlotter.ch2SignalRef[SignalGenerator.numData - 1] - TDRTopRef) < 20)
                {
                    isOpenCable = true; 
                }

                // Only in automatic mode, and only after 5 + numberOfAverages passes, so several
                // captures (more with heavier averaging) are taken at one time base before it
                // moves.
                if (automatic && numberOfpassesForWait > 4 + Oscilloscope.numberOfAverages)
                {
                    // Widen when the reflection lies beyond sample 450, when it is under 20
                    // samples away while the minimum sits more than 10 above the reference, or
                    // when the cable reads open. Index 20 is the ceiling; for example, index 10
                    // with the reflection at 470 moves to 11.
                    if (TDRFinalVerticalPOint > 450 || (pointsDifference < 20 && TDRMin - TDRTopRef > 10) || isOpenCable)
                    {
                        Oscilloscope.timeDivIndex++;
                        if (Oscilloscope.timeDivIndex > 20)
                        {
                            Oscilloscope.timeDivIndex--;
                        }

                        getTiming();
                    }
                    else if ((pointsDifference < 100) && (TDRMin - TDRTopRef < 10))
                    {
                        Oscilloscope.timeDivIndex--;
                        if (Oscilloscope.timeDivIndex < 5)
                        {
                            Oscilloscope.timeDivIndex++;
                        }
                        getTiming();
                    }

                    // The wait counter restarts after every check, whether or not the time base
                    // changed.
                    numberOfpassesForWait = 0; 
                }
                getVerticalLines();
            }
        }

        /// <summary>
        /// Maps the time index to a generator sampling frequency and trigger shift. Indices below 7
        /// use 10 MHz. Because the ≥10 rule follows, indices 10 to 22 all get a shift of 200, and
        /// 21 and 22 keep the previous frequency. For example, index 18 gives 1 kHz and a shift of
        /// 200.
        /// </summary>
        private void getTiming()
        {
            if (Oscilloscope.timeDivIndex == 3)
            {
                propsedTriggerPosition = -3300;
            }
            if (Oscilloscope.timeDivIndex == 4)
            {
                propsedTriggerPosition = -1600;
            }
            if (Oscilloscope.timeDivIndex == 5)
            {
                propsedTriggerPosition = -350;
            }
            if (Oscilloscope.timeDivIndex == 6)
            {
                propsedTriggerPosition = -100;
            }
            if (Oscilloscope.timeDivIndex < 7)
            {
                TDRArbSamplingFrequency = 10e6;
            }
            if (Oscilloscope.timeDivIndex == 7)
            {
                TDRArbSamplingFrequency = 5e6;
                propsedTriggerPosition = -100;
            }
            if (Oscilloscope.timeDivIndex == 8)
            {
                TDRArbSamplingFrequency = 2.5e6;
                propsedTriggerPosition = -15;
            }
            if (Oscilloscope.timeDivIndex == 9)
            {
                TDRArbSamplingFrequency = 1e6;
                propsedTriggerPosition = -65;
            }
            if (Oscilloscope.timeDivIndex == 10)
            {
                TDRArbSamplingFrequency = 5e5;
            }
            if (Oscilloscope.timeDivIndex >= 10)
            {
                propsedTriggerPosition = 200;
            }
            if (Oscilloscope.timeDivIndex == 11)
            {
                TDRArbSamplingFrequency = 2.5e5;
            }
            if (Oscilloscope.timeDivIndex == 12)
            {
                TDRArbSamplingFrequency = 1e5;
            }
            if (Oscilloscope.timeDivIndex == 13)
            {
                TDRArbSamplingFrequency = 5e4;
            }
            if (Oscilloscope.timeDivIndex == 14)
            {
                TDRArbSamplingFrequency = 2.5e4;
            }
            if (Oscilloscope.timeDivIndex == 15)
            {
                TDRArbSamplingFrequency = 1e4;
            }
            if (Oscilloscope.timeDivIndex == 16)
            {
                TDRArbSamplingFrequency = 5e3;
            }
            if (Oscilloscope.timeDivIndex == 17)
            {
                TDRArbSamplingFrequency = 2.5e3;
            }
            if (Oscilloscope.timeDivIndex == 18)
            {
                TDRArbSamplingFrequency = 1e3;
            }
            if (Oscilloscope.timeDivIndex == 19)
            {
                TDRArbSamplingFrequency = 5e2;
            }
            if (Oscilloscope.timeDivIndex == 20)
            {
                TDRArbSamplingFrequency = 2.5e2;
            }

            // The frequency goes to the device only when it differs from the last one sent, but
            // getSetUp runs on every call.
            if (PreviousTDRArbSamplingFrequency != TDRArbSamplingFrequency)
            {
                sendfreq(TDRArbSamplingFrequency);
                PreviousTDRArbSamplingFrequency = TDRArbSamplingFrequency;
            }

            getSetUp();
        }
     
        private void getTDRSignal()
        {
            // The four calls below pass false.
            bool useFirstWordAsLastWord = true;
            //these are turned off by default  and will remain off. 
            // The firmware handles them on its own now... 
            // These signals are needed in in the proper order ... to avoid overlap of signals. 
            USBDevice.getSecondWordByteMSB(7, !useFirstWordAsLastWord);
            USBDevice.getSecondWordByteMSB(6, !useFirstWordAsLastWord);
            USBDevice.getSecondWordByteMSB(5, !useFirstWordAsLastWord);
            USBDevice.getSecondWordByteMSB(4, !useFirstWordAsLastWord);

            USBDevice.setScope();
            // The buffer is sized to arbDataSize, but only the first hardwareMemorySize (8)
            // entries are filled and sent.
            int[] data = new int[arbSignalPlot.arbDataSize];
            sendfreq(TDRArbSamplingFrequency);
            ArbitraryGenerator.hardwareMemorySize = 8;
            // The first four samples get the high level and the last four the low level, giving
            // one square period.
            int passHalf = ArbitraryGenerator.hardwareMemorySize / 2;
            int peak = ArbitraryGenerator.digitalPeak + ArbitraryGenerator.digitalHalfScale;
            int minate = -ArbitraryGenerator.digitalPeak + ArbitraryGenerator.digitalHalfScale;
            for (int i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++)
            {
                if (i >= passHalf)
                {
                    data[i] = minate;

                }
                else
                {
                    data[i] = peak;
                }
            }
            bool notOutOfPhase = true;
            peakToPeakAmplitude = 3600;
            sendAmplitude(peakToPeakAmplitude);
            if (notOutOfPhase)
            {
                // notOutOfPhase is always true here, so every sample is mirrored as 2^14 − value,
                // which swaps the high and low levels.
                int scaleSize = (int)(Math.Pow(2, 14));
                for (int i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++)
                {
                    data[i] = scaleSize - data[i];
                }
            }

            USBDevice.getFirstWordByteLSB(7, notOutOfPhase);
            USBDevice.setScope();
            // Each sample takes two bytes from dataOut[2] on. The odd byte gets the value shifted
            // right by 6, and the even byte gets bits 2 to 7 shifted left by 4, cut to a byte by
            // the cast.
            for (int i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++)
            {
                USBDevice.dataOut[2 * i + 3] = (byte)(data[i] >> 6);
                USBDevice.dataOut[2 * i + 2] = (byte)(((data[i] / 4) % 64) << 4);
                //the next instruction determines the rise time ... smaller values corresponds to a fast edge ... and higher values correspond to a slower rise time. 
                int loc = (i + ArbitraryGenerator.hardwareMemorySize - 2) % ArbitraryGenerator.hardwareMemorySize;
                // Bit 0 of the even byte two samples back (circularly, so sample 0 marks 6 and
                // sample 1 marks 7) is set when this sample is above half scale and cleared
                // otherwise.
                if (data[i] > ArbitraryGenerator.digitalHalfScale)
                {
                    if (USBDevice.dataOut[2 * loc + 2] % 2 == 0)
                    {
                        USBDevice.dataOut[2 * loc + 2]++;
                    }

                }
                else
                {
                    if (USBDevice.dataOut[2 * loc + 2] % 2 == 1)
                    {
                        USBDevice.dataOut[2 * loc + 2]--;
                    }
                }
                // Bit 2 of each sample's even byte is cleared here; the loop below sets it only
                // for sample hardwareMemorySize − 2.
                if (((USBDevice.dataOut[2 * i + 2] / 4) % 2) != 0)
                {
                    USBDevice.dataOut[2 * i + 2] = (byte)(USBDevice.dataOut[2 * i + 2] - 4);
                }
            }

            for (int i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++)
            {
                if (i == ArbitraryGenerator.hardwareMemorySize -2)
                {
                    USBDevice.dataOut[2 * i + 2] = (byte)(USBDevice.dataOut[2 * i + 2] + 4);
                }
            }

            // The sample loops start at index 2, so byte 1 is filled only here before send().
            USBDevice.dataOut[1] = 0x06;
            // now the instructions are ready to be sent to the device.
            USBDevice.send();
        }

        /// <summary>
        /// Flips the length unit and relabels the units. footOrOne is the factor from stored metres
        /// to the shown unit: 1 for metres, footPerMeter for feet.
        /// </summary>
        private void buttonCableLengthUnit_Click(object sender, RoutedEventArgs e)
        {
            Meter = !Meter;
            double footOrOne = 1;
            if (Meter)
            {
                buttonCableLengthUnit.Content = "Meters";
                labelCapacitancePerLength.Content = ("Capacitance/m");
                labelResistancePerLength.Content = ("Resistance/m");
                labelCapPerLength.Content = ("pF/m");
                labelResPerLength.Content = ("   Ohm/m");
            }
            else
            {
                buttonCableLengthUnit.Content = "Feet";
                labelCapacitancePerLength.Content = ("Capacitance/ft");
                labelResistancePerLength.Content = ("Resistance/ft");
                labelCapPerLength.Content = ("pF/ft");
                footOrOne = footPerMeter;
                labelResPerLength.Content = ("   Ohm/ft");
            }

            // The length is stored in metres, so the display is rebuilt from it rather than
            // converted from the shown text.
            labelLengthValue.Content = (string.Format($"{(footOrOne * LengthOfTheCableInMeter):0.00}"));

            // Capacitance here is divided by the length in the chosen unit, then shown in nF when
            // picoF is off.
            double capacitanceInLengthUnit = capacitanceOfTheCableInPicoF / (footOrOne * LengthOfTheCableInMeter);
            if (!picoF)
            {
                capacitanceInLengthUnit = capacitanceInLengthUnit / 1000;
            }
            // Per-length values are refreshed only when their label already shows something.
            // prepareForFrequencyAnalysis blanks the resistance one, and it stays blank. A zero
            // length makes these quotients infinite.
            if (labelCapacitancePerUnitLengthValue.Content != "")
            {
                labelCapacitancePerUnitLengthValue.Content = (string.Format($"{capacitanceInLengthUnit:0.00}"));
            }

            if (labelResistancePerUnitLengthValue.Content != "")
            {
                labelResistancePerUnitLengthValue.Content = (string.Format($"{(resistanceOfTheCable / (LengthOfTheCableInMeter * footOrOne)):0.00}"));
            }

        }

        /// <summary>
        /// Converts the stored impedance itself, so its unit always matches impedanceOhms. For
        /// example, 50 Ω becomes 0.050 kOhm. measureResistanceOfTheCable relies on this flag to get
        /// back to ohms.
        /// </summary>
        private void buttonImpedanceUnit_Click(object sender, RoutedEventArgs e)
        {
            impedanceOhms = !impedanceOhms;
            if (impedanceOhms)
            {
                buttonImpedanceUnit.Content = "Ohms";
                impedanceOfTheCable = 1000 * impedanceOfTheCable;
                labelImpedanceValue.Content = (string.Format($"{impedanceOfTheCable:0}"));
            }
            else
            {
                impedanceOfTheCable = impedanceOfTheCable / 1000;
                buttonImpedanceUnit.Content = "KOhms";
                labelImpedanceValue.Content = (string.Format($"{impedanceOfTheCable:0.000}"));
            }
        }

        /// <summary>
        /// The capacitance is stored in pF; only the display is divided by 1000.
        /// </summary>
        private void buttonCapacitanceUnit_Click(object sender, RoutedEventArgs e)
        {
            picoF = !picoF;
            if (picoF)
            {
                buttonCapacitanceUnit.Content = "pF";
                labelCapacitanceValue.Content = (string.Format($"{capacitanceOfTheCableInPicoF:0}"));
            }
            else
            {
                labelCapacitanceValue.Content = (string.Format($"{(capacitanceOfTheCableInPicoF / 1000):0.00}"));
                buttonCapacitanceUnit.Content = "nF";
            }
        }

        /// <summary>
        /// Each unit shows its own field, inductanceOfTheCableInMicroH or inductanceOfTheCable,
        /// rather than converting one value.
        /// </summary>
        private void buttonInductanceUnit_Click(object sender, RoutedEventArgs e)
        {
            nanoHenry = !nanoHenry;
            if (!nanoHenry)
            {
                buttonInductanceUnit.Content = "uH";
                labelInductanceValue.Content = (string.Format($"{inductanceOfTheCableInMicroH:0.00}"));
            }
            else
            {
                buttonInductanceUnit.Content = "nH";
                labelInductanceValue.Content = (string.Format($"{inductanceOfTheCable:0}"));
            }
        }

        /// <summary>
        /// The resistance is stored in ohms; the kOhm view only divides for display.
        /// </summary>
        private void buttonResistanceUnit_Click(object sender, RoutedEventArgs e)
        {
            Ohms = !Ohms;
            if (Ohms)
            {
                buttonResistanceUnit.Content = "Ohms";
                labelResistanceValue.Content = (string.Format($"{resistanceOfTheCable:0.0}"));
            }
            else
            {
                buttonResistanceUnit.Content = "KOhms";
                labelResistanceValue.Content = (string.Format($"{(1 * resistanceOfTheCable / 1000):0.00}"));
            }
        }

        /// <summary>
        /// The conductance is derived from resistanceOfTheCable each time; 1000/R gives mMhos and
        /// 1/R gives Mhos, so a zero resistance shows infinity.
        /// </summary>
        private void buttonConductanceUnit_Click(object sender, RoutedEventArgs e)
        {
            mMhos = !mMhos;
            if (mMhos)
            {
                buttonConductanceUnit.Content = "mMhos";
                labelConductanceValue.Content = (string.Format($"{(1000 / resistanceOfTheCable):0.00}"));
           }
            else
            {
                buttonConductanceUnit.Content = "Mhos";
                labelConductanceValue.Content = (string.Format($"{(1 / resistanceOfTheCable):0.00}"));
            }
        }       

        private void textBoxvelocityFactor_KeyDown(object sender, KeyEventArgs e)
        {
            if (textBoxvelocityFactor.Text != "" && textBoxvelocityFactor.Text != ".")
            {
                string message = textBoxvelocityFactor.Text + "\"" + "is not a valid entry.";
                try
                {
                    double input = Convert.ToDouble(textBoxvelocityFactor.Text);
                    // Only 0 to 1 is accepted, and the value is copied into the resized window's
                    // box. A rejected or unparsable entry shows a message and puts the last good
                    // factor back.
                    if (0 <= input && input <= 1)
                    {
                        cableVelocityFactor = input;
                        textBoxvelocityFactorResizedWindow.Text = Convert.ToString(cableVelocityFactor);
                    }
                    else
                    {
                        MessageBox.Show(message, Title);
                        textBoxvelocityFactor.Text = Convert.ToString(cableVelocityFactor);
                    }
                }
                catch
                {
                    MessageBox.Show(message, Title);
                    textBoxvelocityFactor.Text = Convert.ToString(cableVelocityFactor);
                }
            }
        }

        /// <summary>
        /// Toggles capacitance mode. Turning it on clears the TDR cursors and calls finishTDR,
        /// which turns channel 1 back on, so channel 2 only is set again afterwards.
        /// </summary>
        private void buttonMeausreCapacitance_Click(object sender, RoutedEventArgs e)
        {
            if (bodePlot != null)
            {
                bodePlot.Close();
            }
            measureCap = !measureCap;
            analyzeTDR = false;
            analyzeFreq = false;
            bode = false; 
            if (measureCap)
            {
                removeLines();
                finishTDR();
                Oscilloscope.ch1On = false;
                Oscilloscope.ch2On = true;
                Oscilloscope.acDcIndexCh1 = 2;
                Oscilloscope.acDcIndexCh2 = 2;
                Oscilloscope.timeDivIndex = 10;
                Oscilloscope.trigIndex = 2;
                Oscilloscope.ch1VDivIndex = 7;
                Oscilloscope.ch2VDivIndex = 7;
                // The time index set here stands only until getAutoTiming below picks one from
                // capDDSFrequency.
                Oscilloscope.timeDivIndex = 16;  
                SignalGenerator.trigValue = 128; 
                zeroTheOutputOfTheArbDac();
                updateTheDDSFrequency(capDDSFrequency);
                sendAmplitude(3600);
                getAutoTiming(capDDSFrequency);

            }
            getSetUp();
        }

        private void getAutoTiming(double freq)
        {
            // The period is in nanoseconds. For example, 1 MHz gives 1000 ns, which fails < 1000
            // and passes < 2000, so index 11. A zero frequency gives an infinite period and index
            // 22.
            double period = 1 / freq * Math.Pow(10, 9);
            if (period < 5)
            {
                Oscilloscope.timeDivIndex = 3;
            }
            else if (period < 10)
            {
                Oscilloscope.timeDivIndex = 4;
            }
            else if (period < 20)
            {
                Oscilloscope.timeDivIndex = 5;
            }
            if (period < 50)
            {
                Oscilloscope.timeDivIndex = 6;
            }
            else if (period < 100)
            {
                Oscilloscope.timeDivIndex = 7;
            }
            else if (period < 200)
            {
                Oscilloscope.timeDivIndex = 8;
            }
            else if (period < 500)
            {
                Oscilloscope.timeDivIndex = 9;
            }
            else if (period < 1000)
            {
                Oscilloscope.timeDivIndex = 10;
            }
            else if (period < 2000)
            {
                Oscilloscope.timeDivIndex = 11;
            }
            else if (period < 5000)
            {
                Oscilloscope.timeDivIndex = 12;
            }
            else if (period < 10000)
            {
                Oscilloscope.timeDivIndex = 13;

            }
            else if (period < 20000)
            {
                Oscilloscope.timeDivIndex = 14;

            }
            else if (period < 50000)
            {
                Oscilloscope.timeDivIndex = 15;

            }
            else if (period < 100000)
            {
                Oscilloscope.timeDivIndex = 16;

            }
            else if (period < 200000)
            {
                Oscilloscope.timeDivIndex = 17;

            }
            else if (period < 500000)
            {
                Oscilloscope.timeDivIndex = 18;

            }
            else if (period < 1000000)
            {
                Oscilloscope.timeDivIndex = 19;

            }
            else if (period < 2000000)
            {
                Oscilloscope.timeDivIndex = 20;

            }
            else if (period < 5000000)
            {
                Oscilloscope.timeDivIndex = 21;

            }
            else
            {
                Oscilloscope.timeDivIndex = 22;

            }
            
            // getSetUp runs only when the chosen index differs from the last one this method
            // applied.
            if (Oscilloscope.timeDivIndex != previousTimedivIndex)
            {
                previousTimedivIndex = Oscilloscope.timeDivIndex;
                getSetUp(); 
            }
        }

        private void prepareForFrequencyAnalysis()
        {
            // Blanks every resistance and loss label. Blank labels are also what
            // buttonCableLengthUnit_Click checks before refreshing a per-length value.
            labelResistanceValue.Content = "";
            labelConductanceValue.Content = "";
            labelResistancePerUnitLengthValue.Content = "";
            label1MHzLossValue.Content = "";
            label2MHzLossValue.Content = "";
            label3MHzLossValue.Content = "";
            label6MHzLossValue.Content = "";
            label12MHzLossValue.Content = "";
            label24MHzLossValue.Content = "";
            label50MHzLossValue.Content = "";
            label1MHzValuePerLength.Content = "";
            label2MHzValuePerLength.Content = "";
            label3MHzValuePerLength.Content = "";
            label6MHzValuePerLength.Content = "";
            label12MHzValuePerLength.Content = "";
            label24MHzValuePerLength.Content = "";
            label50MHzValuePerLength.Content = "";
            signalForLossNumber = 0;
            previousSignalForLossNumber = 1000;
            Oscilloscope.ch1VDivIndex = 8;
            Oscilloscope.ch2VDivIndex = 8;
            Oscilloscope.timeDivIndex = 9;
            Oscilloscope.trigIndex = 2;
            Oscilloscope.acDcIndexCh1 = 0;
            Oscilloscope.acDcIndexCh2 = 0;
            Oscilloscope.ch2On = true;
            Oscilloscope.ch1On = true;
            Oscilloscope.trigIndex = 2;
            getSetUp();
            analyzeFreq = true; // only now can the frequency domain be measured. 
        }

       
        /// <summary>
        /// Calculate the max aplitude of a signals' frequency domain data (fft processed).
        /// </summary>
        /// <param name="signal"> The current signal that has already been processed by an fft algorithm. </param>
        private void calculateMaxAmplitudeSignal(double[] signal)
        {
            // Builds a buffer of 2*fftLength values with each real sample followed by a zero
            // imaginary part, transforms it, then reads the magnitudes back from it.
            double[] TempCh3Array = new double[fftLength];
            double[] TempCh3ComplexArray = new double[2 * fftLength];
            for (int i = 0; i < 2 * fftLength; i = i + 2)
            {
                TempCh3ComplexArray[i] = signal[i / 2];
                TempCh3ComplexArray[i + 1] = 0;
            }
            fourierTransform.FFT(TempCh3ComplexArray, true);
            // The DC magnitude overwrites signal[0], so the caller's array changes.
            signal[0] = Math.Sqrt(TempCh3ComplexArray[0] * TempCh3ComplexArray[0] + TempCh3ComplexArray[1] * TempCh3ComplexArray[1]);
            // The maximum starts at bin 1 and the loop covers bins 1 to fftLength/2 − 1, so DC is
            // never a candidate. For example, fftLength 8 visits i = 2, 4, 6, which are bins 1, 2
            // and 3.
            fftMaxAmplitude = Math.Sqrt(TempCh3ComplexArray[2] * TempCh3ComplexArray[2] + TempCh3ComplexArray[3] * TempCh3ComplexArray[3]);
            for (int i = 2; i < fftLength; i = i + 2)
            {
                int j = i / 2;
                int k = i + 1;
                TempCh3Array[j] = Math.Sqrt(TempCh3ComplexArray[i] * TempCh3ComplexArray[i] + TempCh3ComplexArray[k] * TempCh3ComplexArray[k]);
                if (TempCh3Array[j] > fftMaxAmplitude)
                {
                    fftMaxAmplitude = TempCh3Array[j];
                }
            }
        }

        /// <summary>
        /// Measure the resistance of the cable ... while short circuited.
        /// </summary> 
        private void measureResistanceOfTheCable()
        {
            // First make the arb DDS generator output is zero for the definition of resistance. 
            updateTheDDSFrequency(0);
            // The offset of 2000 holds only for this measurement; it is set back to 0 on the way
            // out.
            sendOffset(2000); 
            // need to break up the get frequency into more sub sections so as not to lose any datga points. 
            // there is no smoothing done here.
            // so no averaging is done ... and each 1024 points are unique. so all points are collected this way... and averaged only in this section of code.
            // the lack of filters ... makes this measurement smooth. 
            SignalGenerator.getData();
            SignalGenerator.generateData();
            SignalGenerator.getData();
            SignalGenerator.generateData();
            SignalGenerator.getData();
            SignalGenerator.generateData();
            SignalGenerator.getData();
            SignalGenerator.generateData();
            SignalGenerator.getData();
            SignalGenerator.generateData();
            SignalGenerator.getData();
            SignalGenerator.generateData();
            SignalGenerator.getData();
            SignalGenerator.generateData();
            SignalGenerator.getData();
            SignalGenerator.generateData();
            // These arrays are replaced by the two calls below. Both calls request fftLength
            // points, so the loop indexes both with ch1FFTOutput's length.
            double[] ch1FFTOutput = new double[fftLength];
            double[] ch2FFTOutput = new double[fftLength];
            double ch1Points = 0;
            double ch2Points = 0;
            ch1FFTOutput = SignalGenerator.getFFTDataPointsCh1(fftLength);
            ch2FFTOutput = SignalGenerator.getFFTDataPointsCh2(fftLength);
            for (int i = 0; i < ch1FFTOutput.Length; i++)
            {
                if (ch1FFTOutput[i] > ch1Points)
                {
                    ch1Points = ch1FFTOutput[i];
                }
                if (ch2FFTOutput[i] > ch2Points)
                {
                    ch2Points = ch2FFTOutput[i];
                }
            }

            ch2Points = ch2Points * 3 * 1.000124; //3 for the buffer gain. worst case gain error for differential amp.
            // A zero channel 1 peak becomes 1 to avoid dividing by zero.
            if (ch1Points == 0)
            {
                ch1Points = 1;
            }
            double rho = ch2Points / ch1Points;
            
            // The impedance is brought back to ohms when it is stored in kOhm, then R = Z·(rho −
            // 2) is taken. For example, 50 Ω with rho 2.1 gives 5 Ω; a negative result is clamped
            // to 0.
            cableResistance = (impedanceOhms ? impedanceOfTheCable : impedanceOfTheCable * 1000) * (rho - 2);
            if (cableResistance < 0)
            {
                cableResistance = 0;
            }
            resistanceHasBeenMeasured = true;
            sendOffset(0);
        }
    }
}
