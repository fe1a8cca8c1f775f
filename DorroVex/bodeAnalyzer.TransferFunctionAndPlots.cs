/*
 * Measures a two-channel frequency response one sweep step at a time and draws it as gain, phase
 * or impedance line segments. checkForInputImpedance first compares the raw reference-channel
 * swing with the requested amplitude and sets theConnectionsAreProper. getTransferFunction then
 * transforms both channels and derives amplitudes, phases and an unknown impedance, capacitance or
 * inductance. At the first step it only fixes the starting points of each trace; from step 2 on,
 * plot draws one segment per trace from the previous end point to the new one. The two static FFT
 * helpers share maxAmplitude, phase and maxIndexBin, so the reference signal must be analysed
 * before the comparing signal.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using CyUSB;
using System.Printing;

namespace DorroVex
{
    public partial class bodeAnalyzer : Window
    {
        /// <summary>
        /// Segments of a second phase trace that uses the unwrapped phase; indexed by step - 2 like
        /// phaseLine.
        /// </summary>
        Line[] prirevexLine;
        /// <summary>
        /// End X of the last impedance segment; the next segment starts here, and the first step
        /// resets it to the left margin.
        /// </summary>
        double impedanceLinePreviousX;
        double gainLinePreviousX;
        double phaseLinePreviousX;
        double prirevexLinePreviousX;
        /// <summary>
        /// Set by checkForInputImpedance; false after either warning message has been shown.
        /// </summary>
        bool theConnectionsAreProper;

        /// <summary>
        /// Estimates the reference channel's peak-to-peak voltage from raw samples and warns if it
        /// is far below the requested amplitude or suggests the wrong 50 Ohm setting.
        /// </summary>
        private void checkForInputImpedance()
        {
            //we are figuring out the amplitude of the input signal from samples
            int count = SignalGenerator.memorySize;

            // The later tests override the earlier ones, so 50 kHz scans memorySize/100 samples
            // and 2 MHz scans memorySize/1000.
            if(ArbitraryGenerator.signalFrequency > 10)
                count = SignalGenerator.memorySize/10;

            if(ArbitraryGenerator.signalFrequency > 10000)
                count = SignalGenerator.memorySize/100;

            if(ArbitraryGenerator.signalFrequency > 1000000)
                count = SignalGenerator.memorySize/1000;

            double temp = 0;
            double total_impedance = 1;
            int min, max, data;
            if(ch1IsReference)
            {
                total_impedance = Oscilloscope.ch1ProbeSetting;
                max = 0;
                // Starting min at 1000 and max at 0 assumes every raw sample lies inside that
                // range.
                min = 1000;
                for(int i = 0; i < count; i++)
                {
                    data = SignalGenerator.data1[i];
                    if(data > max)
                        max = data;
                    if(data < min)
                        min = data;
                }
                // The raw span is scaled as 256 counts over 8 divisions: max 200 and min 72 give
                // 128 counts, so 4 divisions, times the volts per division.
                temp = 8 * (max - min);
                temp *= voltVals[Oscilloscope.ch1VDivIndex];
                temp = temp/256;

            }
            else
            {
                total_impedance = Oscilloscope.ch2ProbeSetting;
                int max2, min2, data2;
                max2 = 0;
                min2 = 1000;
                for (int i = 0; i < count; i++)
                {
                    data2 = SignalGenerator.data2[i];
                    if (data2 > max2)
                        max2 = data2;
                    if (data2 < min2)
                        min2 = data2;
                }
                temp = 8 * (max2 - min2);
                temp *= voltVals[Oscilloscope.ch2VDivIndex];
                temp = temp/256;
            }
            // Multiplied by the probe attenuation so the value matches the voltage at the probe
            // tip.
            temp *= total_impedance;
            // The reading may fall to a third of the requested amplitude, or to a quarter above
            // 1000, before the connections are reported as improper.
            int temp_val = 3;
            if (peakToPeakAmplitude > 1000) // mV
                temp_val = 4;

            theConnectionsAreProper = true;
            // Example: a requested amplitude of 600 gives a threshold of 200, so a measured 150
            // shows the message and clears the screen.
            if(temp < (peakToPeakAmplitude/temp_val))
            {
                string message = " Please make sure the connections are proper.";
                MessageBox.Show(message, this.Title);
                clearScreen();
                theConnectionsAreProper = false;
            }

            if (theConnectionsAreProper)
            {
                // Ratio of requested to measured amplitude: about 1 when the load matches the
                // setting.
                double gain = peakToPeakAmplitude / temp;
                // A reading well below the request with 50 Ohm off suggests turning it on; a
                // reading above the request with it on suggests turning it off.
                if ((gain > 1.7 && !inputImpedanceIs50) || (gain < 0.9 && inputImpedanceIs50))
                {
                    string message = " Please turn on the 50 Ohms impedance setting for an accurate setting.";
                    if (gain < 0.9)
                        message = " Please turn off the 50 Ohms impedance setting for an accurate setting.";
                    MessageBox.Show(message, this.Title);
                    clearScreen();
                    theConnectionsAreProper = false;
                }
            }
            // Set even when a warning was shown, so the check runs once.
            theInputImpedanceHasBeenChecked = true;
        }

        /// <summary>
        /// Turns one sweep step's captures into amplitudes, phases and an unknown impedance, then
        /// either draws the step or, at the first step, sets the start point of every trace.
        /// </summary>
        private void getTransferFunction()
        {
            int length = fftLength;
            // Below 10 Hz the whole memory is read and transformed, so the record spans enough
            // cycles.
            if (ArbitraryGenerator.signalFrequency < 10)
                length = SignalGenerator.memorySize;

            // Each term has the form 1/(constant + 2*pi*f*C), with C given in picofarads divided
            // by 1e12; the value shrinks as the frequency rises.
            double parallel_capacitance = 1.0/(1.111111111111111e-06 + 2 * Math.PI * ArbitraryGenerator.signalFrequency *
                            90 / 1e12) +
                            1 / (1e-05 + 2 * Math.PI * ArbitraryGenerator.signalFrequency *
                            10 / 1e12);



            // Adds a further 3 pF admittance-like term in the reciprocal domain before the value
            // is used as the parallel element to remove.
            parallel_capacitance = 1.0/((1/parallel_capacitance) + 2 * Math.PI * ArbitraryGenerator.signalFrequency *
                3 / 1e12);

            double temp = 0;
            double[] reference = new double[length];
            double[] comparing = new double[length];
            // Both arrays are replaced by the returned capture data; their length is set by length
            // above.
            reference = SignalGenerator.getFFTDataPointsCh1(length);
            comparing = SignalGenerator.getFFTDataPointsCh2(length);
            // The reference is analysed first because
            // calculateAmplitudeAndPhaseForTheComparingSignal reads maxIndexBin, which the
            // reference call sets.
            if (ch1IsReference)
            {
                // Rescales the comparing channel's raw FFT amplitude to the reference channel's
                // volts-per-division so the two can be compared.
                double voltage_ratio = voltVals[Oscilloscope.ch2VDivIndex] / voltVals[Oscilloscope.ch1VDivIndex];
                calculateAmplitudeAndPhaseForTheReferenceSignal(reference);
                ch1Amplitude = maxAmplitude;
                // Copied now because the next call overwrites the static phase and maxAmplitude.
                ch1Phase = phase;
                
                calculateAmplitudeAndPhaseForTheComparingSignal(comparing);
                ch2Amplitude = maxAmplitude*voltage_ratio;

                // TDR mode multiplies ch2 by 1.5 * 1.000124 * (1 + 124*C*f), where C is
                // cpacitanceAtTheImputOfCh2, so the correction grows with frequency.
                if (Menu.TDR)
                {
                   double temp1 = 1.0/(TDRWindow.cpacitanceAtTheImputOfCh2 * ArbitraryGenerator.signalFrequency);
                   double converted_tdr_mode = (temp1 + 124) / temp1;
                   ch2Amplitude = ch2Amplitude * 3 * 1.000124 * converted_tdr_mode;
                   ch2Amplitude /= 2.0;  
                }

                ch1Amplitude *= Oscilloscope.ch1ProbeSetting;
                ch2Amplitude *= Oscilloscope.ch2ProbeSetting;

                ch2Phase = phase;

                // The difference is the drop across senseResistor, so temp / senseResistor is the
                // current. Example: 1.0 and 0.5 with 1000 Ohms give 0.5 mA, so the ratio is 0.5 /
                // 0.0005 = 1000.
                temp = ch1Amplitude - ch2Amplitude;
                double ratio = ch2Amplitude / (temp / senseResistor);

                // Removes the parallel element as 1/(1/ratio - 1/parallel); at or above it that
                // difference would be zero or negative, so the result is pinned at 100000.
                if (ratio >= parallel_capacitance)
                    unknownImpedance = 100000;
                else
                    unknownImpedance  = 1/((1/ratio) - (1/parallel_capacitance));

            }//end if
            else
            {
                // Mirror of the branch above with ch2 as reference: ch2 keeps its raw scale and
                // ch1 is rescaled and treated as the voltage across the unknown.
                double voltage_ratio = voltVals[Oscilloscope.ch1VDivIndex] / voltVals[Oscilloscope.ch2VDivIndex];
                calculateAmplitudeAndPhaseForTheReferenceSignal(comparing);
                ch2Amplitude = maxAmplitude;
                ch2Phase = phase;

                calculateAmplitudeAndPhaseForTheComparingSignal(reference);
                ch1Amplitude = maxAmplitude * voltage_ratio;

                if (Menu.TDR)
                {
                    double temp1 = 1.0 / (TDRWindow.cpacitanceAtTheImputOfCh2 * ArbitraryGenerator.signalFrequency);
                    double converted_tdr_mode = (temp1 + 124) / temp1;
                    ch2Amplitude = ch2Amplitude * 3 * 1.000124 * converted_tdr_mode;
                    ch2Amplitude /= 2.0;
                }

                ch1Amplitude *= Oscilloscope.ch1ProbeSetting;
                ch2Amplitude *= Oscilloscope.ch2ProbeSetting;

                ch1Phase = phase;

                temp = ch2Amplitude - ch1Amplitude;
                double ratio = ch1Amplitude / (temp / senseResistor);

                if (ratio >= parallel_capacitance)
                    unknownImpedance = 100000;
                else
                    unknownImpedance = 1/((1/ratio) - (1/parallel_capacitance));
            }//end else

            // Negated for a ch2 reference so the difference is always taken in the same sense
            // relative to the reference.
            double phase_difference = ch1Phase - ch2Phase;
            
            if (ch2IsReference)
                phase_difference = -phase_difference;

            // Capacitance and inductance modes replace the resistive result: C =
            // tan(-dphi)/(2*pi*f*R) shown in pico units, L = R/(2*pi*f*tan(dphi)) shown in nano
            // units.
            if (capacitance)
            {
                double tempC = Math.Tan(-phase_difference) / (senseResistor * 2 * Math.PI * ArbitraryGenerator.signalFrequency);
                unknownImpedance = tempC * 1e12;
            }

            else if (inductance)
            {
                double tempL = senseResistor / (2 * Math.PI * ArbitraryGenerator.signalFrequency * Math.Tan(phase_difference));
                unknownImpedance = tempL * 1e9;
            }

            // From the second step on, the values above are drawn as new segments; the code below
            // runs only at the first step to set start points.
            if (step > 1)
            {
                plot();
                return;
            }//end if (step > 1)

            // A zero amplitude is replaced by 1, which avoids a log of zero and a division by
            // zero.
            if (ch1Amplitude == 0)
                ch1Amplitude = 1;

            if (ch2Amplitude == 0)
                ch2Amplitude = 1;

            // Comparing over reference in dB: ch2 0.5 over ch1 1.0 gives -6.02 dB, with the sign
            // flipped when ch2 is the reference.
            double gain = 20 * Math.Log10(ch2Amplitude / ch1Amplitude);
            if (ch2IsReference)
                gain = -gain;

            // In linear mode the plain ratio is used instead, inverted for a ch2 reference, so 0.5
            // stays 0.5.
            if (linearVerticalScale)
            {
                gain = ch2Amplitude / ch1Amplitude;
                if (ch2IsReference)
                    gain = 1 / gain;
            }

            // Index 0 holds the first step; later steps write to step - 1.
            savedGain[0] = gain;
            savedImpedance[0] = unknownImpedance;

            //Impedance
            impedanceLinePreviousX = borderScreen.Margin.Left;
            // Maps a value to a screen Y, with the top scale at the top margin and top minus range
            // at the bottom. Example: height 400, range 80, top 20 and value -20 give 5 * 40 = 200
            // below the margin.
            impedanceLinePreviousY = -(bodeScreenHeight / resistanceRange) *
                (unknownImpedance - resistancePlotTopScale) + borderScreen.Margin.Top;

            if (capacitance)
                impedanceLinePreviousY = -(bodeScreenHeight / capacitanceRange) *
                (unknownImpedance - capacitancePlotTopScale) + borderScreen.Margin.Top;

            if (inductance)
                impedanceLinePreviousY = -(bodeScreenHeight / inductanceRange) *
                (unknownImpedance - inductancePlotTopScale) + borderScreen.Margin.Top;

            // Start points outside the plot area are clamped to its top or bottom edge.
            if (impedanceLinePreviousY > bodeScreenHeight + borderScreen.Margin.Top)
                impedanceLinePreviousY = bodeScreenHeight + borderScreen.Margin.Top;

            if (impedanceLinePreviousY < borderScreen.Margin.Top)
                impedanceLinePreviousY = borderScreen.Margin.Top;

            //Gain
            gainLinePreviousX = borderScreen.Margin.Left;
            gainLinePreviousY = -(bodeScreenHeight / gainRange) * (gain - gainPlotTopScale) + borderScreen.Margin.Top;

            if (gainLinePreviousY > bodeScreenHeight + borderScreen.Margin.Top)
                gainLinePreviousY = bodeScreenHeight + borderScreen.Margin.Top;
            if (gainLinePreviousY < borderScreen.Margin.Top)
                gainLinePreviousY = borderScreen.Margin.Top;

            //Phase
            double phase_difference_2 = ch1Phase - ch2Phase;
            if(ch2IsReference)
                phase_difference_2 = -phase_difference_2;

            // Converts to degrees and wraps into -180..180, so 200 becomes -160.
            phase_difference_2 = 180 * phase_difference_2 / Math.PI;
            while (phase_difference_2 < -180)
                phase_difference_2 += 360;
            while (phase_difference_2 > 180)
                phase_difference_2 -= 360;
            // This counts the half-sample-rate folds of the signal frequency. An odd fold count
            // means an aliased tone whose measured phase is mirrored, so the sign is flipped back.
            int temp2 = (int)(2.0 * ArbitraryGenerator.signalFrequency / SignalGenerator.samplingRate);
            // Example: 700 kHz sampled at 1 MHz gives (int)1.4 = 1, which is odd, so the sign is
            // flipped.
            if (temp2 % 2 == 1)
                phase_difference_2 = -phase_difference_2;

            // The wrapped, fold-corrected phase of the first step.
            savedPhase[0] = phase_difference_2;

            phaseLinePreviousX = borderScreen.Margin.Left;
            phaseLinePreviousY = -(bodeScreenHeight / phaseRange) *
                (phase_difference_2 - phasePlotTopScale) + borderScreen.Margin.Top;

            if (phaseLinePreviousY > bodeScreenHeight + borderScreen.Margin.Top)
                phaseLinePreviousY = bodeScreenHeight + borderScreen.Margin.Top;
            if(phaseLinePreviousY < borderScreen.Margin.Top)
                phaseLinePreviousY = borderScreen.Margin.Top;

            // Same phase computation repeated to start the red unwrapped phase trace.
            double phase_difference_1 = ch1Phase - ch2Phase;
            if (ch2IsReference)
                phase_difference_1 = -phase_difference_1;

            phase_difference_1 = 180 * phase_difference_1 / Math.PI;
            while (phase_difference_1 < -180)
                phase_difference_1 += 360;
            while (phase_difference_1 > 180)
                phase_difference_1 -= 360;
            if (temp2 % 2 == 1)
                phase_difference_1 = -phase_difference_1;

            prirevexLinePreviousX = borderScreen.Margin.Left;
            prirevexLinePreviousY = -(bodeScreenHeight / phaseRange) *
                (phase_difference_1 - phasePlotTopScale) + borderScreen.Margin.Top;

            // This start point is held between twice the top margin and bodeScreenHeight.
            if (prirevexLinePreviousY < borderScreen.Margin.Top + borderScreen.Margin.Top)
                prirevexLinePreviousY = borderScreen.Margin.Top + borderScreen.Margin.Top;
            if (prirevexLinePreviousY > bodeScreenHeight)
                prirevexLinePreviousY = bodeScreenHeight;

        }

        /// <summary>
        /// Stores gain, phase and impedance for the current step into the saved arrays without
        /// adding segments, then redraws through refreshTheGainOrImpedanceAndPhasePlot.
        /// </summary>
        private void plot1()
        {
            savedImpedance[step - 1] = unknownImpedance;

            if (ch1Amplitude == 0)
                ch1Amplitude = 1;

            if (ch2Amplitude == 0)
                ch2Amplitude = 1;

            double gain = 20 * Math.Log10(ch2Amplitude / ch1Amplitude);
            if (ch2IsReference)
                gain = -gain;



            if (linearVerticalScale)
            {
                gain = ch2Amplitude / ch1Amplitude;

                if (ch2IsReference)
                    gain = 1 / gain;
            }

            savedGain[step - 1] = gain;

            // Same half-sample-rate fold count used in getTransferFunction and plotPhase.
            int temp2 = (int)(2.0 * ArbitraryGenerator.signalFrequency / SignalGenerator.samplingRate);

            double phase_difference = ch1Phase - ch2Phase;

            if (ch2IsReference)
                phase_difference = -phase_difference;


            phase_difference = 180 * phase_difference / Math.PI;
            while (phase_difference < -180)
                phase_difference += 360;
            while (phase_difference > 180)
                phase_difference -= 360;
            if (temp2 % 2 == 1)
                phase_difference = -phase_difference;

            savedPhase[step - 1] = phase_difference;

            // Redraws from the saved arrays that were just updated.
            refreshTheGainOrImpedanceAndPhasePlot();
        }

        /// <summary>
        /// Draws one step: gain and phase, or impedance and phase, skipping any trace the user
        /// removed.
        /// </summary>
        private void plot()
        {
            if (!ImpedanceIsBeingMeasured)
            {
                // The order decides which trace is added to mainGrid later and so is drawn over
                // the other.
                if (bodeCh1Order)
                {
                    if (!removeGainFromThePlot)
                        plotAmplitude();
                    if (!removePhaseFromThePlot)
                        plotPhase();
                }
                else
                {
                    if (!removePhaseFromThePlot)
                        plotPhase();
                    if (!removeGainFromThePlot)
                        plotAmplitude();
                }

            }//end if (!ImpedanceIsBeingMeasured)
            else
            {
                if (bodeCh1Order)
                {
                    if (!removeImpedanceFromThePlot)
                        plotImpedance();
                    if (!removePhaseFromThePlot)
                        plotPhase();
                }
                else
                {
                    if (!removePhaseFromThePlot)
                        plotPhase();
                    if (!removeImpedanceFromThePlot)
                        plotImpedance();
                }
            }
        }

        /// <summary>
        /// Adds one impedance segment from the previous end point to this step's value and records
        /// that end point for the next call.
        /// </summary>
        private void plotImpedance()
        {
            savedImpedance[step - 1] = unknownImpedance;

            SolidColorBrush bodeBrush = new SolidColorBrush(bodeGainC);
            // Step 2 draws segment 0, since step 1 only set the start point.
            int the_step = step - 2;
            ImpedanceLine[the_step] = new Line();

            ImpedanceLine[the_step].Stroke = bodeBrush;
            ImpedanceLine[the_step].StrokeThickness = 2;

            ImpedanceLine[the_step].X1 = impedanceLinePreviousX;
            ImpedanceLine[the_step].Y1 = impedanceLinePreviousY;

            double temp = 0;

            // Log sweep: sweepResolution is the percent of width per step. Linear sweep: it is the
            // number of steps across the width. With width 500 and resolution 2, segment 0 ends 10
            // px from the left margin.
            if (!linearSweep)
                temp = (the_step + 1) * bodeScreenWidth * sweepResolution / 100 + borderScreen.Margin.Left;
            else
                temp = (the_step + 1) * bodeScreenWidth / sweepResolution + borderScreen.Margin.Left;

            ImpedanceLine[the_step].X2 = temp;
            ImpedanceLine[the_step].Y2 = -(bodeScreenHeight / resistanceRange) *
                (unknownImpedance - resistancePlotTopScale) + borderScreen.Margin.Top;

            if (capacitance)
                ImpedanceLine[the_step].Y2 = -(bodeScreenHeight / capacitanceRange) *
                (unknownImpedance - capacitancePlotTopScale) + borderScreen.Margin.Top;

            if (inductance)
                ImpedanceLine[the_step].Y2 = -(bodeScreenHeight / inductanceRange) *
                (unknownImpedance - inductancePlotTopScale) + borderScreen.Margin.Top;

            // A value below the bottom is clamped and flagged "UL", one above the top "OL"; the
            // label is not cleared here.
            if (ImpedanceLine[the_step].Y2 > bodeScreenHeight + borderScreen.Margin.Top)
            {
                ImpedanceLine[the_step].Y2 = bodeScreenHeight + borderScreen.Margin.Top;
                labelOverloadUnderloadGainOrImpedance.Content = "UL";
            }
            if (ImpedanceLine[the_step].Y2 < borderScreen.Margin.Top)
            {
                ImpedanceLine[the_step].Y2 = borderScreen.Margin.Top;
                labelOverloadUnderloadGainOrImpedance.Content = "OL";
            }

            // Stored after clamping, so the next segment starts at the drawn point.
            impedanceLinePreviousX = ImpedanceLine[the_step].X2;
            impedanceLinePreviousY = ImpedanceLine[the_step].Y2;

            this.mainGrid.Children.Add(ImpedanceLine[the_step]);
        }


        /// <summary>
        /// Computes this step's gain the same way as getTransferFunction, saves it and adds one
        /// gain segment joined to the previous one.
        /// </summary>
        private void plotAmplitude()
        {
            if (ch1Amplitude == 0)
                ch1Amplitude = 1;

            if (ch2Amplitude == 0)
                ch2Amplitude = 1;
            double gain = 20 * Math.Log10(ch2Amplitude / ch1Amplitude);

            if (ch2IsReference)
                gain = -gain;

            if (linearVerticalScale)
            {
                gain = ch2Amplitude / ch1Amplitude;

                if (ch2IsReference)
                    gain = 1 / gain;
            }

            // Saved before drawing; plotPhase reads this value to decide whether to show noisy
            // phase.
            savedGain[step - 1] = gain;

            SolidColorBrush bodeBrush = new SolidColorBrush(bodeGainC);
            int the_step = step - 2;
            gainLine[the_step] = new Line();

            //Gain
            gainLine[the_step].Stroke = bodeBrush;
            gainLine[the_step].StrokeThickness = 2;

            //Gain
            gainLine[the_step].X1 = gainLinePreviousX;
            gainLine[the_step].Y1 = gainLinePreviousY;

            double temp = 0;

            if (!linearSweep)
                temp = (the_step + 1) * bodeScreenWidth * sweepResolution / 100 + borderScreen.Margin.Left;
            else
                temp = (the_step + 1) * bodeScreenWidth / sweepResolution + borderScreen.Margin.Left;

            gainLine[the_step].X2 = temp;
            // Same value-to-Y mapping as the start point, using gainRange and gainPlotTopScale.
            gainLine[the_step].Y2 = -(bodeScreenHeight / gainRange) * (gain - gainPlotTopScale) + borderScreen.Margin.Top;
            if (gainLine[the_step].Y2 > bodeScreenHeight + borderScreen.Margin.Top)
            {
                gainLine[the_step].Y2 = bodeScreenHeight + borderScreen.Margin.Top;
                labelOverloadUnderloadGainOrImpedance.Content = "UL";
            }

            if (gainLine[the_step].Y2 < borderScreen.Margin.Top)
            {
                gainLine[the_step].Y2 = borderScreen.Margin.Top;
                labelOverloadUnderloadGainOrImpedance.Content = "OL";
            }

            // End point after clamping becomes the next segment's start.
            gainLinePreviousX = gainLine[the_step].X2;
            gainLinePreviousY = gainLine[the_step].Y2;

            this.mainGrid.Children.Add(gainLine[the_step]);
        }

        /// <summary>
        /// Draws two phase segments per step: the wrapped phase within -180..180 and a red trace
        /// unwrapped against the previous value.
        /// </summary>
        private void plotPhase()
        {
            // Number of half-sample-rate folds; an odd count means the aliased tone's phase is
            // mirrored.
            int multiplierCountsTheNumberOfHalfCycles = (int)(2.0 * ArbitraryGenerator.signalFrequency / SignalGenerator.samplingRate);

            double phase_difference = ch1Phase - ch2Phase;

            if (ch2IsReference)
                phase_difference = -phase_difference;


            phase_difference = 180 * phase_difference / Math.PI;

            while (phase_difference < -180)
                phase_difference += 360;
            while (phase_difference > 180)
                phase_difference -= 360;
            if (multiplierCountsTheNumberOfHalfCycles % 2 == 1)
                phase_difference = -phase_difference;

            savedPhase[step - 1] = phase_difference;
            double temp = phase_difference;
            // Shifts by whole turns until within 180 degrees of the previous value. Example:
            // previous 170 and new -175 differ by 345, so temp becomes 185.
            while (previousPhaseDifference - temp < -180)
                temp -= 360;
            while (previousPhaseDifference - temp > 180)
                temp += 360;
            previousPhaseDifference = temp;


            SolidColorBrush phaseBrush = new SolidColorBrush(bodePhaseC);
            int the_step = step - 2;
            phaseLine[the_step] = new Line();

            phaseLine[the_step].Stroke = phaseBrush;
            phaseLine[the_step].StrokeThickness = 2;

            //Phase
            phaseLine[the_step].X1 = phaseLinePreviousX;
            phaseLine[the_step].Y1 = phaseLinePreviousY;

            double temp2 = 0;
            if (!linearSweep)
                temp2 = (the_step + 1) * bodeScreenWidth * sweepResolution / 100 + borderScreen.Margin.Left;
            else
                temp2 = (the_step + 1) * bodeScreenWidth / sweepResolution + borderScreen.Margin.Left;

            phaseLine[the_step].X2 = temp2;
            phaseLine[the_step].Y2 = -(bodeScreenHeight / phaseRange) *
                (phase_difference - phasePlotTopScale) + borderScreen.Margin.Top;
            if (phaseLine[the_step].Y2 > bodeScreenHeight + borderScreen.Margin.Top)
            {
                phaseLine[the_step].Y2 = bodeScreenHeight + borderScreen.Margin.Top;
                labelOverloadUnderloadPhase.Content = "UL";
            }

            if (phaseLine[the_step].Y2 < borderScreen.Margin.Top)
            {
                phaseLine[the_step].Y2 = borderScreen.Margin.Top;
                labelOverloadUnderloadPhase.Content = "OL";
            }

            phaseLinePreviousX = phaseLine[the_step].X2;
            phaseLinePreviousY = phaseLine[the_step].Y2;
            
            
            // With noise removal on, phase is shown only where this step's saved gain is above
            // -50.
            if(!removeNoisePhaseFromThePlot)
                this.mainGrid.Children.Add(phaseLine[the_step]);
            else if(savedGain[step-1] > -50)
                this.mainGrid.Children.Add(phaseLine[the_step]);
            
            // Red trace segment, using temp (the unwrapped phase) rather than the wrapped value.
            prirevexLine[the_step] = new Line();

            prirevexLine[the_step].Stroke = new SolidColorBrush(ColorConverter.getColor("#ff0000"));
            prirevexLine[the_step].StrokeThickness = 2;

            //Phase
            prirevexLine[the_step].X1 = prirevexLinePreviousX;
            prirevexLine[the_step].Y1 = prirevexLinePreviousY;

            if (!linearSweep)
                temp2 = (the_step + 1) * bodeScreenWidth * sweepResolution / 100 + borderScreen.Margin.Left;
            else
                temp2 = (the_step + 1) * bodeScreenWidth / sweepResolution + borderScreen.Margin.Left;

            prirevexLine[the_step].X2 = temp2;
            // Because temp is unwrapped, it can move past the phase range and is then clamped to
            // the plot edge.
            prirevexLine[the_step].Y2 = -(bodeScreenHeight / phaseRange) *
                (temp - phasePlotTopScale) + borderScreen.Margin.Top;
            if (prirevexLine[the_step].Y2 > bodeScreenHeight + borderScreen.Margin.Top)
                prirevexLine[the_step].Y2 = bodeScreenHeight + borderScreen.Margin.Top;
            if(prirevexLine[the_step].Y2 < borderScreen.Margin.Top)
                prirevexLine[the_step].Y2 = borderScreen.Margin.Top;

            prirevexLinePreviousX = prirevexLine[the_step].X2;
            prirevexLinePreviousY = prirevexLine[the_step].Y2;
            
        }


        /// <summary>
        /// Finds the strongest FFT bin near the expected, possibly aliased, signal frequency and
        /// stores its magnitude, phase and array position in static fields.
        /// </summary>
        public static void calculateAmplitudeAndPhaseForTheReferenceSignal(double[] signal)
        {
            int fftLength = signal.Length;
            double halfSampleRate = SignalGenerator.samplingRate / 2.0;
            double ratio = ArbitraryGenerator.signalFrequency / halfSampleRate;
            int frequencyIndex;
            // Example: 700 Hz at 1000 Hz sampling gives ratio 1.4; odd integer part, so the index
            // is N - 0.4N = 0.6N, which is bin 0.3N, the 300 Hz alias.
            int integerPart = (int)ratio;
            double fractionalPart = ratio - integerPart;

            if (integerPart % 2 == 0)//n is even
                frequencyIndex = (int)(fractionalPart * fftLength);
            else
                frequencyIndex = fftLength - (int)(fractionalPart * fftLength);

            // Search window of plus or minus N * maxFrequencyError around the expected position.
            int temp21 = (int)(fftLength * maxFrequencyError);
            int lowRange1 = frequencyIndex - temp21;
            if (lowRange1 % 2 == 1) // we need an even number because of the structure of Fourier Transform index
                lowRange1--;
            // Positions 0 to 3 hold bins 0 and 1, so the search normally starts at bin 2.
            if (lowRange1 < 4)
                lowRange1 = 4;

            if (ArbitraryGenerator.signalFrequency < 2)
                lowRange1 = 2; // 2 because we are neglecting the DC bin

            int highRange1 = frequencyIndex + temp21;
            // Capped at N, the midpoint of the 2N interleaved array, so only the first half of the
            // bins is searched.
            if (highRange1 > fftLength)
                highRange1 = fftLength;
            double[] ch1FFTResult = new double[fftLength];
            // Interleaved real/imaginary pairs: bin k sits at positions 2k and 2k+1, so
            // frequencyIndex is a position, not a bin number.
            double[] FFTData = new double[2 * fftLength];
            int i;
            for (i = 0; i < 2 * fftLength; i += 2)
            {
                FFTData[i] = signal[i / 2];
                FFTData[i + 1] = 0;
            }

            // Results are read back from the same array.
            fourierTransform.FFT(FFTData, true);

            // The search starts from the window's first bin, so a later bin must be strictly
            // larger to replace it.
            int j = lowRange1;
            maxAmplitude = Math.Sqrt(FFTData[j] * FFTData[j] + FFTData[j + 1] * FFTData[j + 1]);
            // i stays even, pointing at real parts; magnitudes are stored by bin number i / 2.
            for (i = lowRange1; i < highRange1; i += 2)
            {
                int ii = i / 2;
                int ii_1 = i + 1;
                ch1FFTResult[ii] = Math.Sqrt(FFTData[i] * FFTData[i] + FFTData[ii_1] * FFTData[ii_1]);
                if (ch1FFTResult[ii] > maxAmplitude)
                {
                    maxAmplitude = ch1FFTResult[ii];
                    j = i;
                }
            }

            // Phase in radians of the chosen bin.
            phase = Math.Atan2(FFTData[j + 1], FFTData[j]);
            // Stored as an array position so the comparing call can read the same bin.
            maxIndexBin = j;
        }


        /// <summary>
        /// Transforms the second channel and reads magnitude and phase at maxIndexBin from the last
        /// reference call, so both channels are compared at the same frequency; it needs the same
        /// length.
        /// </summary>
        public static void calculateAmplitudeAndPhaseForTheComparingSignal(double[] signal)
        {
            int fftLength = signal.Length;
            double[] FFTData = new double[2 * fftLength];

            for (int i = 0; i < 2 * fftLength; i += 2)
            {
                FFTData[i] = signal[i / 2];
                FFTData[i + 1] = 0;
            }

            fourierTransform.FFT(FFTData, true);

            
            // Overwrites the shared maxAmplitude and phase, so callers copy the reference results
            // before calling.
            maxAmplitude = Math.Sqrt(FFTData[maxIndexBin]* FFTData[maxIndexBin] + FFTData[maxIndexBin + 1] * FFTData[maxIndexBin + 1]);
            phase = Math.Atan2(FFTData[maxIndexBin + 1], FFTData[maxIndexBin]);
            
        }

    }//end of bodeAnalyzer
}
