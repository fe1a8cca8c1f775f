/*
 * Runs cable time-domain reflectometry on the scope's channel 2, and also handles TDRWindow's
 * display-menu and unit buttons. Turning analysis on resets the window and switches to channel 2
 * alone. It then loads a square step into the arbitrary generator with getTDRSignal and picks a
 * time base with getTiming, which sets the trigger offset and generator rate together for one
 * timeDivIndex. Each call of getTDRInfo examines the current channel-2 trace: seven warm-up calls
 * fix TDRTopRef, and later calls locate the incident edge and the reflection, turn their spacing
 * into delay, length and impedance, and average these over numberOfSamples calls before labelling
 * the cable open, shorted or terminated. In automatic mode the same method steps timeDivIndex up
 * or down through getTiming to keep the reflection on screen, while the unit buttons only rescale
 * or reformat values already measured.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace DorroVex
{
    public partial class TDRWindow : Window
    {
        /// <summary>
        /// Moving the pointer off the options menu hides it by taking it out of mainGrid, so no
        /// menu choice is applied.
        /// </summary>
        private void menuOptions_MouseLeave(object sender, MouseEventArgs e)
        {
                mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// This event handler closes the setup screen having no effect on the settings being displayed on the screen.
        /// </summary>
        /// <param name="sender">Button sending a Click event</param>
        /// <param name="e">RoutedEventArgs</param>
        private void exit_Click(object sender, RoutedEventArgs e)
        {
            // No *IsDone flag or color is touched here, unlike the color handlers below, which
            // clear a flag before showing c.
            mainGrid.Children.Remove(menuOptions);
            mainGrid.Children.Remove(c);
        }

        /// <summary>
        /// The four color handlers differ only in which *IsDone flag they clear. Each also clears
        /// ColorPicker.coloringIsDone, so both flags are false before c is shown.
        /// </summary>
        private void screenColor_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            screenColorIsDone = false;
            // Removing c before adding it matters because WPF throws when an element that already
            // has a parent is added again, so a second click does not fail. Re-adding also puts c
            // last in Children, where a Grid draws it above its other children.
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// Same steps as screenColor_Click, but gridColorIsDone is the flag cleared.
        /// </summary>
        private void gridColor_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            gridColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// Same steps as screenColor_Click, but ch1ColorIsDone is the flag cleared.
        /// </summary>
        private void ch1Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            ch1ColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// Same steps as screenColor_Click, but ch2ColorIsDone is the flag cleared.
        /// </summary>
        private void ch2Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            ch2ColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// Flips Oscilloscope.ch1Order, and the header names the channel now in front. getSetUp is
        /// then called so the new order is applied before the menu closes.
        /// </summary>
        private void chOnTop_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1Order = !Oscilloscope.ch1Order;
            if (Oscilloscope.ch1Order)
                chOnTop.Header = "Ch1 On Front";
            else
                chOnTop.Header = "Ch2 On front";
            getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// Flips fineGridIsOn and relabels the item for its next use. getGridLines redraws the grid
        /// in the new state.
        /// </summary>
        private void fineGrid_Click(object sender, RoutedEventArgs e)
        {
            fineGridIsOn = !fineGridIsOn;
            if (fineGridIsOn)
                fineGrid.Header = "Remove Fine Grid";
            else
                fineGrid.Header = "Add Fine Grid";
            getGridLines();
            mainGrid.Children.Remove(menuOptions);
        }


        /// <summary>
        /// Each click toggles analyzeTDR, while capacitance, frequency and Bode analysis are always
        /// switched off and any open bodePlot is closed, so TDR never runs alongside them. Channel
        /// 1 is turned off on both paths. Only when TDR becomes active are the window reset, the
        /// hardware prepared and the screen cleared. getSetUp runs either way.
        /// </summary>
        private void buttonGetTDRData_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1On = false;
            if (bodePlot != null) { bodePlot.Close(); }
            automatic = true;
            analyzeTDR = !analyzeTDR;
            measureCap = false;
            analyzeFreq = false;
            bode = false;
            if (analyzeTDR)
            {
                reset();
                // analyzeTDR is assigned true again after reset(), so it stays on whatever reset
                // leaves in it.
                analyzeTDR = true;
                prepareForTDR();
                clear();
            }
            getSetUp();
        }

        /// <summary>
        /// Zeroing numberOfPassesThroughTDRAnalysis restarts the seven warm-up passes in
        /// getTDRInfo. The step pattern is loaded before getTiming runs, and getTiming then sends
        /// the generator rate for timeDivIndex 18 and reapplies the scope setup.
        /// </summary>
        private void prepareForTDR()
        {
            numberOfPassesThroughTDRAnalysis = 0;

            Oscilloscope.ch1On = false;
            Oscilloscope.ch2On = true;

            Oscilloscope.ch1VDivIndex = 7;
            Oscilloscope.ch2VDivIndex = 7;
            Oscilloscope.trigIndex = 0;
            Oscilloscope.acDcIndexCh1 = 0;
            Oscilloscope.acDcIndexCh2 = 0;
            getTDRSignal();
            Oscilloscope.timeDivIndex = 18;
            getTiming();
        }

        /// <summary>
        /// Hands the scope back to channel 1 alone and removes the two vertical and two horizontal
        /// cursor lines that getTDRInfo draws.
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
        /// One pass over the first numData samples of the channel-2 trace gives its highest and
        /// lowest values, starting from 0 and 1000. A trace whose samples all exceed 1000 therefore
        /// leaves TDRMin at 1000. For samples 400, 380, 10, 12 the result is TDRMax 400 and TDRMin
        /// 10, and TDRTopRef becomes 10. TDRTopRef is kept as the reference floor for the
        /// peak-to-peak and empty-screen tests in getTDRInfo.
        /// </summary>
        private static void getAbsoluteMaxAndMin()
        {
            Oscilloscope.triggerPointShift = propsedTriggerPosition;
            TDRMax = 0;
            TDRMin = 1000;
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                if (SignalGenerator.ch2SignalToBePlotted[i] > TDRMax)
                    TDRMax = SignalGenerator.ch2SignalToBePlotted[i];
                if (SignalGenerator.ch2SignalToBePlotted[i] < TDRMin)
                    TDRMin = SignalGenerator.ch2SignalToBePlotted[i];
            }
            TDRTopRef = TDRMin;
        }
        /// <summary>
        /// Analyses one captured trace per call. The first seven calls only record extremes and, in
        /// automatic mode, change the time base on calls 3 and 7. Later calls find the edges,
        /// accumulate length, delay and impedance, publish averages every numberOfSamples calls,
        /// classify the cable, auto-range, and redraw the cursors. Results depend on fields kept
        /// between calls: the pass counters, the running totals and numberOftries.
        /// </summary>
        private void getTDRInfo()
        {
            Oscilloscope.triggerPointShift = propsedTriggerPosition;
            removeLines();
            // Warm-up phase: the counter stops at 7, so every call after the seventh goes to the
            // full analysis below. The return on call 7 skips nothing else in this branch.
            if (numberOfPassesThroughTDRAnalysis < 7)
            {
                numberOfPassesThroughTDRAnalysis++;
                getAbsoluteMaxAndMin();
                if (numberOfPassesThroughTDRAnalysis == 3 && automatic) { Oscilloscope.timeDivIndex = 22; getTiming(); }
                if (numberOfPassesThroughTDRAnalysis == 7 && automatic) { Oscilloscope.timeDivIndex = 5; getTiming(); return; }
            }
            else
            {
                // The extremes are recomputed here without touching TDRTopRef, which keeps the
                // floor recorded during warm-up.
                TDRMax = 0;
                TDRMin = 1000;
                int i;
                for (i = 0; i < SignalGenerator.numData; i++)
                {
                    if (SignalGenerator.ch2SignalToBePlotted[i] > TDRMax)
                        TDRMax = SignalGenerator.ch2SignalToBePlotted[i];
                    if (SignalGenerator.ch2SignalToBePlotted[i] < TDRMin)
                        TDRMin = SignalGenerator.ch2SignalToBePlotted[i];
                }
                Oscilloscope.ch2Peak = TDRMax;
                Oscilloscope.ch2Min = TDRMin;
                getHorizontalLines();
                // Finds the incident edge at the first sample that fell by more than 10 over the
                // previous 5 samples and falls by more than 10 over the next 5. For example,
                // values 300, 280 and 260 at i-5, i and i+5 qualify. When timeDivIndex exceeds 13,
                // the first drop alone is enough. If nothing qualifies, TDRInitialVerticalPOint
                // keeps its value from the previous call.
                int delta = 10;
                for (i = 5; i < SignalGenerator.numData - 5; i++)
                {

                    if (SignalGenerator.ch2SignalToBePlotted[i - 5] - SignalGenerator.ch2SignalToBePlotted[i] > delta)
                        if (SignalGenerator.ch2SignalToBePlotted[i] - SignalGenerator.ch2SignalToBePlotted[i + 5] > delta || Oscilloscope.timeDivIndex > 13)
                        {
                            TDRInitialVerticalPOint = i;
                            break;
                        }
                }

                // Capping the edge at sample 150 keeps the reflection search below it starting
                // early in the trace.
                if (TDRInitialVerticalPOint > 150)
                    TDRInitialVerticalPOint = 150;


                // Window widths in samples and the step threshold used by the reflection search:
                // 20, 40 and 10 for timeDivIndex up to 6, and 10, 20 and 20 above it.
                int gap = 20;
                int gap2 = 40;
                int delta2 = 10;
                if (Oscilloscope.timeDivIndex > 6) { gap = 10; gap2 = 20; delta2 = 20; }

                // Flags are recomputed on every pass, so the classification below reflects only
                // the latest trace. If no reflection is found, the final point stays at the edge
                // plus 2, which the decrement further down turns into a distance of 1 sample.
                cableIsTerminated = false; bool find = false;
                aShortHasbeenFound = false;
                cableIsShortedLengthIsNotKnown = false;
                TDRFinalVerticalPOint = TDRInitialVerticalPOint + 2;
                // Finds the lowest sample, ignoring the last 50. The strict less-than keeps the
                // earliest of equal minima.
                int minVal = 1000; int minPoint = 0;
                for (i = 0; i < SignalGenerator.numData - 50; i++)
                {
                    if (SignalGenerator.ch2SignalToBePlotted[i] < minVal)
                    { minVal = SignalGenerator.ch2SignalToBePlotted[i]; minPoint = i; }
                }
                // Terminated-cable test: the minimum lies in the second half, the last sample is
                // under 185 in magnitude, and it differs from the first sample by more than 10 but
                // sits within 10 of the middle sample. In other words, the trace has settled flat
                // from mid-screen on, at a level away from its start.
                if (minPoint > SignalGenerator.halfNumData
                    && Math.Abs(SignalGenerator.ch2SignalToBePlotted[SignalGenerator.numData - 1]) < 185
                     && Math.Abs(SignalGenerator.ch2SignalToBePlotted[SignalGenerator.numData - 1] - SignalGenerator.ch2SignalToBePlotted[0]) > 10
                    && Math.Abs(SignalGenerator.ch2SignalToBePlotted[SignalGenerator.numData - 1] - SignalGenerator.ch2SignalToBePlotted[SignalGenerator.halfNumData]) < 10
                    )
                {
                    // A real dip must differ by more than 2 from the samples 30 before and 30
                    // after it. The reflection is then placed 10 samples ahead of the minimum.
                    if (Math.Abs(SignalGenerator.ch2SignalToBePlotted[minPoint] - SignalGenerator.ch2SignalToBePlotted[minPoint - 30]) > 2
                        && Math.Abs(SignalGenerator.ch2SignalToBePlotted[minPoint + 30] - SignalGenerator.ch2SignalToBePlotted[minPoint]) > 2)
                    { find = true; cableIsTerminated = true; TDRFinalVerticalPOint = minPoint - 10; }
                    // When the settled shape has no dip, automatic mode steps timeDivIndex up by
                    // one, capped at 20. For example, 20 goes to 21 and back to 20.
                    if (!find && automatic) { Oscilloscope.timeDivIndex++; if (Oscilloscope.timeDivIndex > 20) Oscilloscope.timeDivIndex--; getTiming(); }
                }
                else
                {
                    // Scans from gap2 samples past the incident edge for the reflection. At each j
                    // the rising (short) test is tried before the falling one, so a rise wins.
                    // With timeDivIndex above 6 a short needs a rise of more than 60 over 10
                    // samples and over the span j-10 to j+20.
                    int j;
                    for (j = TDRInitialVerticalPOint + gap2; j < SignalGenerator.numData - 2 * gap; j++)
                    {
                        if (SignalGenerator.ch2SignalToBePlotted[j + gap] - SignalGenerator.ch2SignalToBePlotted[j] > 3*delta2 
                            && SignalGenerator.ch2SignalToBePlotted[j + 2*gap] - SignalGenerator.ch2SignalToBePlotted[j - gap] > 3* delta2 
                            )
                        {
                            TDRFinalVerticalPOint = j;
                            aShortHasbeenFound = true;
                            break;
                        }
                        // Falling reflection: a drop of more than 10 over the previous 5 samples,
                        // plus drops of more than delta2 over the next gap and across j-gap to
                        // j+2*gap. Because && binds tighter than ||, a timeDivIndex above 13
                        // replaces both of those tests.
                        if (SignalGenerator.ch2SignalToBePlotted[j - 5] - SignalGenerator.ch2SignalToBePlotted[j] > delta)
                            if (SignalGenerator.ch2SignalToBePlotted[j] - SignalGenerator.ch2SignalToBePlotted[j + gap] > delta2
                                && SignalGenerator.ch2SignalToBePlotted[j - gap] - SignalGenerator.ch2SignalToBePlotted[j + 2 * gap] > delta2 || Oscilloscope.timeDivIndex > 13)
                            {
                                TDRFinalVerticalPOint = j;
                                break;
                            }
                    }
                }
                // With no short or termination found and a first sample under 100, the cable is
                // reported shorted or terminated without a length.
                if (!aShortHasbeenFound && !cableIsTerminated && SignalGenerator.ch2SignalToBePlotted[0] < 100) { cableIsShortedLengthIsNotKnown = true; }
                TDRFinalVerticalPOint--;

                // Spacing in samples becomes time: t_b is the sweep of 10 divisions spread over
                // numData samples, and the spacing is halved for the round trip. 0.299792458 is
                // the speed of light in metres per nanosecond, scaled by the velocity factor. For
                // example, timeDiv 100 with 1000 samples gives t_b 1, a distance of 200 gives t
                // 100, and a factor of 0.66 gives 19.79.
                int distance = TDRFinalVerticalPOint - TDRInitialVerticalPOint;
                double t_b =Oscilloscope.timeDiv * 10 / SignalGenerator.numData;
                double t = distance * t_b / 2;
                double length = t * 0.299792458 * cableVelocityFactor;
                totalLength += length;
                totalDelay += t;

                int initialIndex = TDRFinalVerticalPOint - 20;
                if (initialIndex < 0) initialIndex = 1;
                double[] y = new double[SignalGenerator.numData];
                int j1; double x;
                for (j1 = initialIndex; j1 < TDRFinalVerticalPOint; j1++)
                {
                    x = (j1 - TDRInitialVerticalPOint) * t_b;
                    y[j1] = (1 + Math.Pow(Math.E, -x / sourceRiseTime));

                }
                // The reference level is the sample just after the incident edge when t_b exceeds
                // 5, or else 10 samples before the reflection. Clamping TDRFinalVerticalPOint to
                // 10 keeps that index at or above 0, and the clamped value is also used by the
                // checks further down.
                int initialVal = 0; int pointVal = 0;
                if (t_b > 5)
                {
                    initialVal = SignalGenerator.ch2SignalToBePlotted[TDRInitialVerticalPOint + 1];
                    pointVal = 1;
                }
                else
                {
                    if (TDRFinalVerticalPOint < 10) TDRFinalVerticalPOint = 10;
                    initialVal = SignalGenerator.ch2SignalToBePlotted[TDRFinalVerticalPOint - 10];
                    pointVal = 1;
                }
                // Impedance comes from a step ratio: the net step is the first sample minus the
                // reference level minus 2, and the full swing is the first sample minus TDRTopRef,
                // floored at 390. Example: first 400, reference 200 and TDRTopRef 0 give 198 and
                // 400. The ratio is then 2.0202, and a 50 source resistance gives 50/1.0202, about
                // 49.01.
                double netTopeakVolt = (1 * SignalGenerator.ch2SignalToBePlotted[0] - 1 * initialVal / (pointVal));
                netTopeakVolt = netTopeakVolt - (2);
                peakTopeakValue = SignalGenerator.ch2SignalToBePlotted[0] - TDRTopRef;
                if (peakTopeakValue < 390) peakTopeakValue = 390;
                double totalAlphaChange = (1 * peakTopeakValue / netTopeakVolt);
                double impedance = sourceOutputResistance / (totalAlphaChange - 1);
                // With impedanceOhms off the per-pass value is added in kilo-ohms, which matches
                // the unit shown in labelImpedanceValue.
                if (!impedanceOhms) impedance = impedance/1000;
                totalImpedance += impedance;

                // Once numberOftries reaches numberOfSamples, the sums are averaged and then
                // cleared. Dividing by numberOftries means a numberOfSamples of 0 or less still
                // divides by at least 1. Each published result starts as open, and the short and
                // terminated checks may overwrite it. The averaged impedance is scaled by 0.98,
                // and 0.01 m is taken off the length before any feet conversion.
                int aveMeasurement = numberOfSamples;
                numberOftries++;
                if (numberOftries >= aveMeasurement)
                {
                    aveMeasurement = numberOftries;
                    labelShort.Content = "Cable is open. ";
                    labelShort.Foreground = Brushes.Lime;
                    labelShortResizedWindow.Content = "Cable is open. ";
                    labelShortResizedWindow.Foreground = Brushes.Lime;
                    impedanceOfTheCable = totalImpedance / aveMeasurement;
                    impedanceOfTheCable = .98 * impedanceOfTheCable;
                    LengthOfTheCableInMeter = totalLength / aveMeasurement;
                    delayThroughTheCable = totalDelay / aveMeasurement;
                    length = LengthOfTheCableInMeter - 0.01;
                    if (!Meter) length *= footPerMeter;
                    labelImpedanceValue.Content = string.Format(impedanceOhms ? "{0:0}" : "{0:0.000}", impedanceOfTheCable);
                    labelLengthValue.Content = string.Format("{0:0.00}", length);
                    totalDelay = totalLength = totalImpedance = 0; numberOftries = 0;
                    labelImpedanceValue.Foreground = Brushes.Lime;
                    labelLengthValue.Foreground = Brushes.Lime;
                    if (aShortHasbeenFound || cableIsShortedLengthIsNotKnown)
                    {
                        // A short of unknown length takes precedence over a located short. Both
                        // are shown in red in both labels.
                        clear(); string m;
                        m = "m .";
                        if (!Meter) m = "ft .";
                        if (cableIsShortedLengthIsNotKnown) { labelShortResizedWindow.Content = "Cable is shorted/terminated."; labelShort.Content = "Cable is shorted/terminated."; }
                        else
                        {
                            labelShortResizedWindow.Content = "Cable is shorted at " + string.Format("{0:0.00}", length) + m; labelShort.Content = "Cable is shorted at " + string.Format("{0:0.00}", length) + m;
                        }
                        labelShortResizedWindow.Foreground = Brushes.Red;
                        labelShort.Foreground = Brushes.Red;
                    }
                    if (cableIsTerminated)
                    {
                        // V0 is the level just before the incident edge minus the final settled
                        // level. The terminating resistor is estimated with sourceOutputResistance as the
                        // divider reference. This indexes TDRInitialVerticalPOint-4, so the
                        // initial point must be at least 4.
                        double V0 = SignalGenerator.ch2SignalToBePlotted[TDRInitialVerticalPOint - 4] - SignalGenerator.ch2SignalToBePlotted[SignalGenerator.numData - 1];
                        // The int cast truncates. For example, a source resistance of 50 with a
                        // swing of 400 and V0 of 200 gives 50.
                        int terminatingResistor = (int)(sourceOutputResistance * V0 / (peakTopeakValue - V0));
                        labelShortResizedWindow.Content = "Cable is terminated with " + Convert.ToString(terminatingResistor) + " Ω.";
                        labelShort.Content = "Cable is terminated with " + Convert.ToString(terminatingResistor) + " Ω.";
                        labelShortResizedWindow.Foreground = Brushes.Yellow;
                        labelShort.Foreground = Brushes.Yellow;

                        // A terminated reflection in the first half of the screen makes automatic
                        // mode step timeDivIndex down by one, with a floor of 5.
                        if (TDRFinalVerticalPOint < SignalGenerator.halfNumData && automatic) { Oscilloscope.timeDivIndex--; if (Oscilloscope.timeDivIndex < 5) Oscilloscope.timeDivIndex++; getTiming(); }
                    }
                }
                // Stored on every full pass, even when no new average was published, so it repeats
                // the last average.
                previousImpedanceOfTheCable = impedanceOfTheCable;
                // Auto-ranging waits until the counter exceeds 4 plus numberOfAverages, so with 2
                // averages it acts on the 7th pass and then restarts. checkEmptyScreen is set when
                // the first sample is near 0 and the last sample is within 20 of TDRTopRef.
                numberOfpassesForWait++;
                bool checkEmptyScreen = false;
                if (Math.Abs(SignalGenerator.ch2SignalToBePlotted[0]) < 20 && Math.Abs(SignalGenerator.ch2SignalToBePlotted[SignalGenerator.numData - 1] - TDRTopRef) < 20)
                    checkEmptyScreen = true;
                if (automatic && numberOfpassesForWait > 4 + Oscilloscope.numberOfAverages)
                {

                    // Terminated cables are ranged only at the dip test and after labelling,
                    // above. For other cables: an unlocated short steps timeDivIndex down. A
                    // reflection past sample 450, a short spacing with the minimum more than 10
                    // above TDRTopRef, or an empty screen steps it up, capped at 20. Otherwise a
                    // short spacing with the minimum near TDRTopRef, or a reflection in the first
                    // half, steps it down, with a floor of 5.
                    if (!cableIsTerminated)
                    {
                        if (cableIsShortedLengthIsNotKnown) { Oscilloscope.timeDivIndex--; if (Oscilloscope.timeDivIndex < 5) Oscilloscope.timeDivIndex++; getTiming(); }
                        else if (TDRFinalVerticalPOint > 450 || (distance < 20 && TDRMin - TDRTopRef > 10 || checkEmptyScreen))
                        { Oscilloscope.timeDivIndex++; if (Oscilloscope.timeDivIndex > 20) Oscilloscope.timeDivIndex--; getTiming(); }
                        else if ((distance < 100 && TDRMin - TDRTopRef < 10) || TDRFinalVerticalPOint < SignalGenerator.halfNumData)
                        { Oscilloscope.timeDivIndex--; if (Oscilloscope.timeDivIndex < 5) Oscilloscope.timeDivIndex++; getTiming(); }
                    }

                    numberOfpassesForWait = 0;
                }
                // Redraws the cursor lines at the edge and reflection points found on this pass.
                getVerticalLines();
            }
        }
        /// <summary>
        /// Maps timeDivIndex to a trigger offset and a generator sampling rate. Indices outside a
        /// table leave the earlier value in place. For calibrate.VT995 or XT995 the rate for
        /// indices up to 10 and the trigger for 5 to 20 come from a second table, and every rate is
        /// then divided by 4. For example, index 5 gives 13e6/4 = 3.25e6, and index 12 gives
        /// 100000/4 = 25000.
        /// </summary>
        private void getTiming()
        {
            if (Oscilloscope.timeDivIndex == 3) { propsedTriggerPosition = -3300; }
            if (Oscilloscope.timeDivIndex == 4) { propsedTriggerPosition = -1600; }
            if (Oscilloscope.timeDivIndex == 5) { propsedTriggerPosition = -900; }
            if (Oscilloscope.timeDivIndex == 6) { propsedTriggerPosition = -400; }
            if (Oscilloscope.timeDivIndex == 7) { propsedTriggerPosition = -350; }
            if (Oscilloscope.timeDivIndex == 8) { propsedTriggerPosition = -220; }
            if (Oscilloscope.timeDivIndex == 9) { propsedTriggerPosition = -320; }
            if (Oscilloscope.timeDivIndex == 10) { propsedTriggerPosition = -320; }
            if (Oscilloscope.timeDivIndex == 11) { propsedTriggerPosition = -220; }
            if (Oscilloscope.timeDivIndex == 12) { propsedTriggerPosition = -320; }
            if (Oscilloscope.timeDivIndex == 13) { propsedTriggerPosition = -320; }
            if (Oscilloscope.timeDivIndex == 14) { propsedTriggerPosition = -220; }
            if (Oscilloscope.timeDivIndex == 15) { propsedTriggerPosition = -320; }
            if (Oscilloscope.timeDivIndex == 16) { propsedTriggerPosition = -320; }
            if (Oscilloscope.timeDivIndex == 17) { propsedTriggerPosition = -220; }
            if (Oscilloscope.timeDivIndex == 18) { propsedTriggerPosition = -320; }
            if (Oscilloscope.timeDivIndex == 19) { propsedTriggerPosition = -320; }
            if (Oscilloscope.timeDivIndex == 20) { propsedTriggerPosition = -220; }
            if (Oscilloscope.timeDivIndex == 21) { propsedTriggerPosition = -220; }
            if (Oscilloscope.timeDivIndex == 22) { propsedTriggerPosition = 100; }

            if (Oscilloscope.timeDivIndex < 7) TDRArbSamplingFrequency = 1e7;
            if (Oscilloscope.timeDivIndex == 7) TDRArbSamplingFrequency = 5e6;
            if (Oscilloscope.timeDivIndex == 8) TDRArbSamplingFrequency = 2.5e6;
            if (Oscilloscope.timeDivIndex == 9) TDRArbSamplingFrequency = 1e6;
            if (Oscilloscope.timeDivIndex == 10) TDRArbSamplingFrequency = 500000;
            if (Oscilloscope.timeDivIndex == 11) TDRArbSamplingFrequency = 250000;
            if (Oscilloscope.timeDivIndex == 12) TDRArbSamplingFrequency = 100000;
            if (Oscilloscope.timeDivIndex == 13) TDRArbSamplingFrequency = 50000;
            if (Oscilloscope.timeDivIndex == 14) TDRArbSamplingFrequency = 25000;
            if (Oscilloscope.timeDivIndex == 15) TDRArbSamplingFrequency = 10000;
            if (Oscilloscope.timeDivIndex == 16) TDRArbSamplingFrequency = 5000;
            if (Oscilloscope.timeDivIndex == 17) TDRArbSamplingFrequency = 2500;
            if (Oscilloscope.timeDivIndex == 18) TDRArbSamplingFrequency = 1000;
            if (Oscilloscope.timeDivIndex == 19) TDRArbSamplingFrequency = 500;
            if (Oscilloscope.timeDivIndex == 20) TDRArbSamplingFrequency = 250;
            if (calibrate.VT995 || calibrate.XT995)
            {
                if (Oscilloscope.timeDivIndex < 7) TDRArbSamplingFrequency = 12.5e6 + .5e6;
                if (Oscilloscope.timeDivIndex == 7) TDRArbSamplingFrequency = 6.25e6 + .25e6;
                if (Oscilloscope.timeDivIndex == 8) TDRArbSamplingFrequency = 3e6;
                if (Oscilloscope.timeDivIndex == 9) TDRArbSamplingFrequency = 1.3e6;
                if (Oscilloscope.timeDivIndex == 10) TDRArbSamplingFrequency = 650000;

                if (Oscilloscope.timeDivIndex == 5) { propsedTriggerPosition = -3100; }
                if (Oscilloscope.timeDivIndex == 6) { propsedTriggerPosition = -1450; }
                if (Oscilloscope.timeDivIndex == 7) { propsedTriggerPosition = -1450; }
                if (Oscilloscope.timeDivIndex == 8) { propsedTriggerPosition = -1200; }
                if (Oscilloscope.timeDivIndex == 9) { propsedTriggerPosition = -1400; }
                if (Oscilloscope.timeDivIndex == 10) { propsedTriggerPosition = -1400; }
                if (Oscilloscope.timeDivIndex == 11) { propsedTriggerPosition = -1450; }
                if (Oscilloscope.timeDivIndex == 12) { propsedTriggerPosition = -1900; }
                if (Oscilloscope.timeDivIndex == 13) { propsedTriggerPosition = -1900; }
                if (Oscilloscope.timeDivIndex == 14) { propsedTriggerPosition = -1450; }
                if (Oscilloscope.timeDivIndex == 15) { propsedTriggerPosition = -1900; }
                if (Oscilloscope.timeDivIndex == 16) { propsedTriggerPosition = -1900; }
                if (Oscilloscope.timeDivIndex == 17) { propsedTriggerPosition = -1450; }
                if (Oscilloscope.timeDivIndex == 18) { propsedTriggerPosition = -1850; }
                if (Oscilloscope.timeDivIndex == 19) { propsedTriggerPosition = -1850; }
                if (Oscilloscope.timeDivIndex == 20) { propsedTriggerPosition = 3500; }

                TDRArbSamplingFrequency /= 4;
            }
            // The rate goes to the hardware only when it differs from the last one sent, which
            // PreviousTDRArbSamplingFrequency records. getSetUp then reapplies the whole scope
            // setup.
            if (PreviousTDRArbSamplingFrequency != TDRArbSamplingFrequency) { bodeAnalyzer.sendfreq(TDRArbSamplingFrequency); PreviousTDRArbSamplingFrequency = TDRArbSamplingFrequency; }
            getSetUp();
        }
        /// <summary>
        /// Builds the generator pattern as hardwareMemorySize two-byte words: 8 words, or 2 for
        /// VT995/XT995. Word i sits at dataOut[2i+2] (low byte) and dataOut[2i+3] (high byte). The
        /// first half is 0 and the second 255, or the reverse for VT995/XT995. The buffer is sent
        /// only after every word is filled and dataOut[1] is set.
        /// </summary>
        public static void getTDRSignal()
        {
            bool dsoMode = true;
            USBDevice.getSecondWordByteMSB(7, !dsoMode);
            USBDevice.getSecondWordByteMSB(6, !dsoMode);
            USBDevice.getSecondWordByteMSB(5, !dsoMode);
            USBDevice.getSecondWordByteMSB(4, !dsoMode);
            USBDevice.setScope();
            int iterations = 8;
            if (calibrate.VT995 || calibrate.XT995) iterations = 2;
            ArbitraryGenerator.hardwareMemorySize = iterations;
            int halfIterations = iterations / 2;
            bool normOrInverted = true;
            peakToPeakAmplitude = 3600;
            ArbitraryGenerator.sendAmplitude(peakToPeakAmplitude);
            USBDevice.getFirstWordByteLSB(7, normOrInverted);
            USBDevice.setScope();
            int i;
            for (i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++)
            {
                // t is the word two places before i, wrapping around. With 8 words, i 0, 1 and 2
                // give t 6, 7 and 0. Bit 0 of that word's low byte is cleared during the first
                // half of the loop and set during the second.
                int t = (i + ArbitraryGenerator.hardwareMemorySize - 2) % ArbitraryGenerator.hardwareMemorySize;
                if (calibrate.VT995 || calibrate.XT995)
                {
                    if (i >= halfIterations) { USBDevice.dataOut[2 * i + 3] = 0; USBDevice.dataOut[2 * i + 2] = 0; }
                    else { USBDevice.dataOut[2 * i + 3] = 255; USBDevice.dataOut[2 * i + 2] = 255; }
                }

                else
                {
                    if (i >= halfIterations) { USBDevice.dataOut[2 * i + 3] = 255; USBDevice.dataOut[2 * i + 2] = 255; }
                    else { USBDevice.dataOut[2 * i + 3] = 0; USBDevice.dataOut[2 * i + 2] = 0; }
                }
                if (iterations < 2)
                {
                    if (i < halfIterations)
                    {
                        if (USBDevice.dataOut[2 * t + 2] % 2 == 1)
                            USBDevice.dataOut[2 * t + 2] -= 1;
                    }
                    else
                    {
                        if (USBDevice.dataOut[2 * t + 2] % 2 == 0)
                            USBDevice.dataOut[2 * t + 2] += 1;
                    }
                }
                else
                if (i < halfIterations)
                {
                    if (USBDevice.dataOut[2 * t + 2] % 2 == 1)
                        USBDevice.dataOut[2 * t + 2] -= 1;
                }
                else
                {
                    if (USBDevice.dataOut[2 * t + 2] % 2 == 0)
                        USBDevice.dataOut[2 * t + 2] += 1;
                }
                // Bit 2 of each word's low byte is cleared, and afterwards it is set again only on
                // the last word. In the default layout the last word's low byte goes from 255 to
                // 251 and back to 255.
                if ((USBDevice.dataOut[2 * i + 2] / 4) % 2 != 0)
                    USBDevice.dataOut[2 * i + 2] -= 4;
            }
            int extraZeroAtTheEnd = 1;
            for (int i1 = 0; i1 < ArbitraryGenerator.hardwareMemorySize; i1++)
                if (i1 == ArbitraryGenerator.hardwareMemorySize - extraZeroAtTheEnd)
                    USBDevice.dataOut[2 * i1 + 2] += 4;

            USBDevice.dataOut[1] = 0x06;
            USBDevice.send();
        }
        /// <summary>
        /// Builds the same kind of step from magnitudes instead of fixed bytes. Eight words run
        /// from maxMagnitude to minMagnitude, and each is inverted as 2^14 minus the value. High
        /// byte is value&gt;&gt;6, and the low byte takes bits 2 to 7 shifted up by 4. For example,
        /// 10000 packs to 156 and 64. The sampling rate is sent before the data.
        /// </summary>
        public static void getTDRSignal1()
        {
            bool dsoMode = true;
            USBDevice.getSecondWordByteMSB(7, !dsoMode);
            USBDevice.getSecondWordByteMSB(6, !dsoMode);
            USBDevice.getSecondWordByteMSB(5, !dsoMode);
            USBDevice.getSecondWordByteMSB(4, !dsoMode);
            USBDevice.setScope();
            int[] A_Data = new int[arbSignalPlot.arbDataSize];
            bodeAnalyzer.sendfreq(TDRArbSamplingFrequency);
            ArbitraryGenerator.hardwareMemorySize = 8;
             int halfIterations = ArbitraryGenerator.hardwareMemorySize / 2;

            // define max and min magnitude values for a signal
            int maxMagnitude = (ArbitraryGenerator.digitalPeak + ArbitraryGenerator.digitalHalfScale);
            int minMagnitude = (-ArbitraryGenerator.digitalPeak + ArbitraryGenerator.digitalHalfScale);

            for (int i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++)
            {
                if (i >= halfIterations)
                {
                    A_Data[i] = minMagnitude;
                }
                else
                {
                    A_Data[i] = maxMagnitude;
                }
            }
            bool normOrInverted = true;
            peakToPeakAmplitude = 3600;
            ArbitraryGenerator.sendAmplitude(peakToPeakAmplitude);
            if (normOrInverted)
            {
                int maxScale = (int)Math.Pow(2, 14);
                for (int i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++)
                {
                    A_Data[i] = maxScale - A_Data[i];

                }
            }
            USBDevice.getFirstWordByteLSB(7, normOrInverted);
            USBDevice.setScope();
            int i1;
            for (i1 = 0; i1 < ArbitraryGenerator.hardwareMemorySize; i1++)
            {
                USBDevice.dataOut[2 * i1 + 3] = (byte)(A_Data[i1] >> 6);
                USBDevice.dataOut[2 * i1 + 2] = (byte)((A_Data[i1] / 4 % 64) << 4);
                int t = (i1 + ArbitraryGenerator.hardwareMemorySize - 2) % ArbitraryGenerator.hardwareMemorySize;
                // Bit 0 of the word two places earlier follows whether this word's inverted value
                // lies above digitalHalfScale. Here the bit 2 mark goes on the second-to-last
                // word, not the last.
                if (A_Data[i1] > ArbitraryGenerator.digitalHalfScale)
                {
                    if (USBDevice.dataOut[2 * t + 2] % 2 == 0)
                        USBDevice.dataOut[2 * t + 2] ++;
                }
                else
                {
                    if (USBDevice.dataOut[2 * t + 2] % 2 == 1)
                        USBDevice.dataOut[2 * t + 2] --;
                }
                if ((USBDevice.dataOut[2 * i1 + 2] / 4) % 2 != 0)
                    USBDevice.dataOut[2 * i1 + 2] -= 4;
            }
            for (int i11 = 0; i11 < ArbitraryGenerator.hardwareMemorySize; i11++)
                if (i11 == ArbitraryGenerator.hardwareMemorySize - 2)
                    USBDevice.dataOut[2 * i11 + 2] += 4;
            USBDevice.dataOut[1] = 0x06;
            USBDevice.send();
        }
        /// <summary>
        /// Toggles between metres and feet and relabels the per-length units. Lengths are stored in
        /// metres and only scaled for display, with footPerMeter as the factor in feet mode. A
        /// length of 0 gives Infinity or NaN in the per-length values, because these are double
        /// divisions.
        /// </summary>
        private void buttonCableLengthUnit_Click(object sender, RoutedEventArgs e)
        {
            Meter = !Meter;
            double footToM = 1;
            if (Meter) { buttonCableLengthUnit.Content = "Meters"; labelCapacitancePerLength.Content = "Capacitance/m"; labelResistancePerLength.Content = "Resistance/m"; labelCapPerLength.Content = "pF/m"; labelResPerLength.Content = "   Ohm/m"; }
            else { buttonCableLengthUnit.Content = "Feet"; labelCapacitancePerLength.Content = "Capacitance/ft"; labelResistancePerLength.Content = "Resistance/ft"; labelCapPerLength.Content = "pF/ft"; footToM = footPerMeter; labelResPerLength.Content = "   Ohm/ft"; }
            labelLengthValue.Content = string.Format("{0:0.00}", footToM * LengthOfTheCableInMeter);
            // The capacitance and resistance labels are refreshed only if they already show a
            // value. The empty-string test compares object references, because Content is typed as
            // object.
            // Per length in pF, as measureTheCap shows it (labelCapPerLength reads pF/m or pF/ft).
            double Cap = capacitanceOfTheCableInPicoF / (footToM * LengthOfTheCableInMeter);
            if (labelCapacitancePerUnitLengthValue.Content != "") labelCapacitancePerUnitLengthValue.Content = string.Format("{0:0.00}", Cap);
            if (labelResistancePerUnitLengthValue.Content != "") labelResistancePerUnitLengthValue.Content = string.Format("{0:0.00}", resistanceOfTheCable / (LengthOfTheCableInMeter * footToM));
        }
        /// <summary>
        /// Rescales the stored impedance by 1000 so it always holds the value in the displayed
        /// unit. For example, 50 Ω becomes 0.050 kΩ, which keeps later toggles consistent.
        /// </summary>
        private void buttonImpedanceUnit_Click(object sender, RoutedEventArgs e)
        {
            impedanceOhms = !impedanceOhms;
            if (impedanceOhms)
            {
                buttonImpedanceUnit.Content = "Ohms";
                impedanceOfTheCable = 1000 * impedanceOfTheCable;
                labelImpedanceValue.Content = string.Format("{0:0}", impedanceOfTheCable);
            }
            else
            {
                impedanceOfTheCable = impedanceOfTheCable / 1000;
                buttonImpedanceUnit.Content = "KOhms";
                labelImpedanceValue.Content = string.Format("{0:0.000}", impedanceOfTheCable);
            }
        }
        /// <summary>
        /// Capacitance is always stored in pF and only divided for display, so 1500 pF shows as
        /// 1500 or 1.50 nF.
        /// </summary>
        private void buttonCapacitanceUnit_Click(object sender, RoutedEventArgs e)
        {
            picoF = !picoF;
            if (picoF)
            {
                buttonCapacitanceUnit.Content = "pF";
                labelCapacitanceValue.Content = string.Format("{0:0}", capacitanceOfTheCableInPicoF);
            }
            else
            {
                labelCapacitanceValue.Content = string.Format("{0:0.00}", capacitanceOfTheCableInPicoF / 1000);
                buttonCapacitanceUnit.Content = "nF";
            }
        }
        /// <summary>
        /// Shows one of two separately stored fields instead of rescaling one value:
        /// inductanceOfTheCableInMicroH for uH, inductanceOfTheCable for nH.
        /// </summary>
        private void buttonInductanceUnit_Click(object sender, RoutedEventArgs e)
        {
            nanoHenry = !nanoHenry;
            if (!nanoHenry)
            {
                buttonInductanceUnit.Content = "uH";
                labelInductanceValue.Content = string.Format("{0:0.00}", inductanceOfTheCableInMicroH);
            }
            else
            {
                buttonInductanceUnit.Content = "nH";
                labelInductanceValue.Content = string.Format("{0:0}", inductanceOfTheCable);
            }
        }
       
    }
}
