/*
 * Runs a frequency-response sweep in the LFRA window. The entry boxes are validated first, then a
 * DispatcherTimer tick steps the generator through linear or log-spaced frequencies. At each step
 * both channels' FFT amplitude and phase are measured, and the gain or impedance and the phase are
 * drawn as WPF Line segments on mainGrid. State is shared through instance fields and the static
 * bodeAnalyzer arrays: start sizes savedFrequency, savedGain, savedPhase and savedImpedance,
 * performProcess fills them one step at a time, and refreshTheGainOrImpedanceAndPhasePlot redraws
 * from them after a resize, a colour change or the end of a sweep. clearScreen resets the hardware
 * and the flags (graphIscomplete, stopPlotting, eackTickTimerIsBuilt) that start and getSignal
 * check before they hook Each_Tick. The same partial class also saves and loads data and reference
 * files, lays out the axis labels, resizes the window, and runs a gain and phase calibration that
 * fills bodeAnalyzer's calibration table.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for LFRA.xaml: sweep, plot, reference, colour and window members, in the
    /// form of their bodeAnalyzer counterparts.
    /// </summary>
    public partial class LFRA : Window
    {
        /// <summary>
        /// This function gets the parameters from the graphical user interface.
        /// </summary>
        private void getTextBoxes()
        {
            // There are two ways to get the sweep settings. Normally each box is parsed in a fixed
            // order. With defineSignal, the sweep is derived from bodeAnalyzer.breakFrequency
            // instead. Every getter sets fault and shows one message on a bad entry, and every
            // later getter is skipped once fault is set, so a single call shows at most one
            // message. The caller must clear fault first, as start() does.
            if (defineSignal == false)
            {
                // In TDR mode the amplitude and offset boxes are not read at all.
                // peakToPeakAmplitude and offset keep whatever values they already hold, and
                // validation starts at the resolution box.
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
                    // getResolution fills sweepResolution. Its allowed range depends on
                    // bodeAnalyzer.linearSweep: a percentage (0.01 to 10) for a log sweep, a point
                    // count (1 to 10000) for a linear one. So the sweep mode must be chosen before
                    // this runs.
                    getResolution();
                }
                if (fault == false)
                {
                    // Start is read before stop. Each getter parses the other box again to build
                    // its own limit, so the start check does not depend on the stop getter having
                    // run first.
                    getStartFrequency();
                }
                if (fault == false)
                {
                    getStopFrequency();
                }
                if (fault == false)
                {
                    // The sense resistor is the divisor that getTransferFunction uses to turn the
                    // voltage across it into a current. It is read last, only if every earlier
                    // entry passed.
                    getSenseResistor();
                }
            }
            else
            {
                // With a defined signal, let n be numberOfTestFrequenciesPlusOne. The sweep is
                // then taken from bodeAnalyzer.breakFrequency: resolution n-2, start at index 0 and stop at
                // index n-2. Example: n = 5 gives resolution 3 and stop bodeAnalyzer.breakFrequency[3].
                if (bodeAmplitudeDefinition.numberOfTestFrequenciesPlusOne > 2)
                {
                    resolution = bodeAmplitudeDefinition.numberOfTestFrequenciesPlusOne - 2;
                    // The derived values are written back into the boxes so the user sees the
                    // sweep that will actually run. Start and stop are divided by their unit
                    // multipliers, so the text is in the unit currently selected for each box.
                    TextBoxSweepResolution.Text = Convert.ToString(resolution);
                    bodeAnalyzer.startingFrequency = bodeAnalyzer.breakFrequency[0];
                    TextBoxStartFreq.Text = Convert.ToString(bodeAnalyzer.startingFrequency / startFrequencyMultiplier);
                    bodeAnalyzer.stopFrequency = bodeAnalyzer.breakFrequency[bodeAmplitudeDefinition.numberOfTestFrequenciesPlusOne - 2];
                    TextBoxStopFreq.Text = Convert.ToString(bodeAnalyzer.stopFrequency / stopFrequencyMultiplier);
                    // The grid is redrawn because the span may have changed to the first and last
                    // break frequencies.
                    getGridLines();
                }
                else
                {
                    // A value of 2 or less leaves fewer than two test frequencies. Setting fault
                    // stops start() before it sizes any arrays or starts the timer.
                    fault = true;
                    string alert = ""+
                    " The number of test frequencies must be 2 or higher.";
                    MessageBox.Show(alert, Title);
                }
            }
            // The thresholds are tested in ascending order and the last one passed wins. For
            // example, plotStartFrequency 2500 passes 0.001, 1 and 1000, so the unit becomes "
            // KHz" and mfac 1e-3. The unit is picked from bodeAnalyzer.plotStartFrequency but
            // applied to bodeAnalyzer.startingFrequency below.
            string unit=" uHz";
            double mfac=1e+6;
            if(bodeAnalyzer.plotStartFrequency>=0.001)
            {
                unit=" mHz";
                mfac=1000d;
            }
            if(bodeAnalyzer.plotStartFrequency>=1)
            {
                unit=" Hz";
                mfac=1;
            }
            if(bodeAnalyzer.plotStartFrequency>=1000)
            {
                unit=" KHz";
                mfac=1e-3;
            }
            if(bodeAnalyzer.plotStartFrequency>=1000000)
            {
                unit=" MHz";
                mfac=1e-6;
            }
            // Example: startingFrequency 2500 with mfac 1e-3 shows "2.5000 KHz". performProcess
            // later overwrites this label with the plain Hz value of each step.
            labelSignalFrequency.Content = String.Format("{0:0.0000}",bodeAnalyzer.startingFrequency * mfac)+unit;
        }

        /// <summary>
        /// This function starts the sweep after a pause
        /// </summary>
        private void buttonStartSweep_Click(object sender, RoutedEventArgs e)
        {
            // This restores the look that buttonStopSweep_Click gave the Pause button. start()
            // then either begins a new sweep or, if one is already under way, only clears
            // stopPlotting so the paused sweep carries on from its current step.
            buttonStopSweep.Background = paint.getBrush();
            buttonStopSweep.Content = "Pause";
            start();
        }









        /// <summary>
        /// Begins a sweep only when the previous graph is complete and no scope calibration is
        /// running. If a graph is still in progress, the call just resumes it. Resuming keeps step,
        /// the saved arrays and the timer as they are.
        /// </summary>
        void start()
        {
            

            // graphIscomplete is false for the whole life of a sweep, paused or not. clearScreen
            // and the end of performProcess are the places that set it true again.
            if (graphIscomplete)
            {
                if (!Oscilloscope.scopeIsbeingcalibrated)
                {
                    // clearScreen stops the timer, unhooks Each_Tick, resets the hardware and sets
                    // graphIscomplete true. It must run before the flags below are set, or it
                    // would undo them. disableControls then locks the entry boxes for the duration
                    // of the sweep.
                    clearScreen();
                    disableControls();

                    // step counts the frequencies that have been programmed. With step 0, the next
                    // performProcess call only programs the start frequency and measures nothing.
                    step = 0;

                    fault = false;

                    // The start and stop getters write bodeAnalyzer.startingFrequency and
                    // bodeAnalyzer.stopFrequency, which every computation below depends on.
                    getTextBoxes();

                    if (!fault)
                    {
                        // This forces checkForInputImpedance to run once, on the first measured
                        // point of this sweep, unless notifyFaults is off.
                        theInputImpedanceHasBeenChecked = false;

                        graphIscomplete = false;
                        
                        // frequencySpan is also the denominator of the linear X mapping in
                        // refreshTheGainOrImpedanceAndPhasePlot, so it must describe the sweep
                        // currently on screen.
                        frequencySpan = bodeAnalyzer.stopFrequency - bodeAnalyzer.startingFrequency;
                        // The trace and the markers are placed from plotStartFrequency, the grid and labels from
                        // startingFrequency; LFRA has no normalized plot, so the two are the same.
                        bodeAnalyzer.plotStartFrequency = bodeAnalyzer.startingFrequency;

                        // In a log sweep, sweepResolution is a percentage. As a fraction of the
                        // span, the step count becomes 100 / sweepResolution. For example,
                        // sweepResolution 1 over any span gives 100 intervals.
                        resolution = sweepResolution * frequencySpan / 100d;

                        getGridLines();

                        double theNumberOfStepsRequiredDouble = frequencySpan / resolution;

                        int theNumberOfStepsRequiredInt = (int)theNumberOfStepsRequiredDouble;

                        // In a linear sweep, sweepResolution is the number of intervals, and
                        // resolution becomes the frequency step. Example: 100 intervals over a
                        // 9900 Hz span gives 99 Hz per step.
                        if (bodeAnalyzer.linearSweep)
                        {
                            theNumberOfStepsRequiredInt = (int)sweepResolution;
                            resolution = frequencySpan / theNumberOfStepsRequiredInt;
                        }


                        // One point more than the number of intervals, because the start frequency
                        // is a point of its own. Example: 100 intervals give 101 points.
                        theNumberOfStepsRequired = 1 + theNumberOfStepsRequiredInt;

                        // A fractional interval count earns one more point, so the clamped stop
                        // frequency still has a slot. Example: sweepResolution 3 gives 33.33,
                        // truncated to 33, plus 1 for the start, plus 1 for the fraction: 35
                        // points. Log step 34 would pass 100 % of the decades and is clamped to
                        // the stop.
                        if (theNumberOfStepsRequiredDouble > theNumberOfStepsRequiredInt)
                        {
                            theNumberOfStepsRequired++;
                        }

                        //these will be used to plot the graph
                        ImpedanceLine = new Line[theNumberOfStepsRequired + 1];
                        gainLine = new Line[theNumberOfStepsRequired + 1];
                        phaseLine = new Line[theNumberOfStepsRequired + 1];
                        prirevexLine = new Line[theNumberOfStepsRequired + 1];

                        // All four saved arrays are one longer than the point count. Their length
                        // is the upper bound on step in performProcess, and
                        // refreshTheGainOrImpedanceAndPhasePlot, saveData_Click and
                        // buttonSaveRef_Click read them.
                        bodeAnalyzer.savedFrequency = new double[theNumberOfStepsRequired + 1];
                        bodeAnalyzer.savedGain = new double[theNumberOfStepsRequired + 1];
                        bodeAnalyzer.savedPhase = new double[theNumberOfStepsRequired + 1];
                        bodeAnalyzer.savedImpedance = new double[theNumberOfStepsRequired + 1];

                        // A full collection runs here, after the previous sweep's arrays have been
                        // replaced and before sampling starts.
                        System.GC.Collect();
                        
                        //timer
                        myDispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)bodeAnalyzer.dwellTime);
                        // clearScreen above unhooked Each_Tick; the flag keeps getSignal from hooking it twice.
                        myDispatcherTimer.Tick += new EventHandler(Each_Tick);
                        // The flag tells getSignal that Each_Tick is already hooked. Without it,
                        // getSignal would add the handler a second time and every tick would run
                        // performProcess twice.
                        eackTickTimerIsBuilt = true;
                        // From here on, Each_Tick fires every dwellTime milliseconds. The (int)
                        // cast drops any fractional part of dwellTime.
                        myDispatcherTimer.Start();

                        
                    }
                    else
                    {
                        // After a bad entry, clearScreen leaves the controls enabled and
                        // graphIscomplete true, so the user can correct the box and press start
                        // again.
                        clearScreen();
                    }
                }
            }
            else
            {
                // This is the resume path: Each_Tick and OnTimedEvent start acting again on the
                // next tick.
                stopPlotting = false;
            }


        }

        /// <summary>
        /// Runs on each tick of myDispatcherTimer, on the dispatcher thread, so the WPF controls
        /// that performProcess touches can be used directly.
        /// </summary>
        private void Each_Tick(object o, EventArgs sender)
        {
            // SignalGenerator.generateData runs twice on every tick, whether or not a sweep is
            // active or paused.
            SignalGenerator.generateData();
            SignalGenerator.generateData();

            // The sweep advances only while a graph is in progress and not paused. Once the sweep
            // ends, ticks still arrive, but they only generate data.
            if (!graphIscomplete)
            {
                if (!stopPlotting)
                {
                    performProcess();
                    

                }
            }

        }


        /// <summary>
        /// Each call finishes the point programmed on the previous call and then programs the next
        /// one. For step &gt; 0, the record taken at the previous frequency is range-checked and
        /// turned into gain, phase and impedance for point step-1. The next frequency is then
        /// worked out from step, stored in savedFrequency[step], sent to the generator, and step
        /// goes up by one. When the next frequency is past the stop, or the arrays are full, the
        /// sweep ends instead.
        /// </summary>
        void performProcess()
        {
            // processIsCompleted is false while a call is in progress and is set true on every way
            // out of this method.
            processIsCompleted = false;

            // While resize is redrawing, the step is not advanced. The saved points are redrawn at
            // the new size instead.
            if (!screenRefreshIsTakingPlace)
            {
                // At step 0 no record exists yet, so the first call only programs the start
                // frequency.
                if (step > 0)
                {
                    // adjustRange may change either channel's volts per division and read a fresh
                    // record, so the transfer function below uses unclipped data.
                    adjustRange();

                    // With notifyFaults off, both the connection check and the 50-ohm check are
                    // skipped, and every point is measured.
                    if (!notifyFaults)
                    {
                        theInputImpedanceHasBeenChecked = true;
                        theConnectionsAreProper = true;
                    }

                    if (!theInputImpedanceHasBeenChecked)
                    {
                        // A demo setup has no real input to check, so the connections are taken as
                        // proper.
                        if (!calibrationWindow.setUpIsForDemo)
                        {
                            checkForInputImpedance();
                        }
                        else
                        {
                            theConnectionsAreProper = true;
                        }
                    }
                   

                    

                    // This is false after a failed check. In that case checkForInputImpedance has
                    // already called clearScreen, which sets graphIscomplete and nulls savedGain.
                    if (theConnectionsAreProper)
                    {
                        getTransferFunction();
                    }

                }

                double theFrequency = 0;

                if (bodeAnalyzer.linearSweep)
                {
                    // Linear: f = start + step × resolution. Example: start 100 Hz with a 99 Hz
                    // resolution gives 397 Hz at step 3.
                    theFrequency = bodeAnalyzer.startingFrequency + step * resolution;
                }
                else
                {
                    // Log: each step raises f by sweepResolution percent of the decades between
                    // start and stop. Example: start 10, stop 10000, sweepResolution 1. That is 3
                    // decades at 0.03 decades per step, so step 10 gives 10 × 10^0.3 ≈ 19.95 Hz.
                    double divisionRatio = bodeAnalyzer.stopFrequency / bodeAnalyzer.startingFrequency;
                    double fracDecrease = Math.Log10(divisionRatio);
                    double stepFracDecrease = step * (fracDecrease * sweepResolution / 100d);
                    double pow = Math.Pow(10d, stepFracDecrease);
                    // 10 to any power is zero only if the power underflows. In that case the start
                    // frequency is kept.
                    if (pow == 0d)
                    {
                        theFrequency = bodeAnalyzer.startingFrequency;

                    }
                    else
                    {
                        theFrequency = bodeAnalyzer.startingFrequency * pow;
                    }

                    
                    // The first frequency past the stop is pulled back to exactly the stop, once
                    // per sweep, so the last point lands on the stop. The flag lets the next step
                    // go past it and end the sweep.
                    if ((theFrequency > bodeAnalyzer.stopFrequency) && !stopFrequencyHasBeenReachedBefore)
                    {
                        theFrequency = bodeAnalyzer.stopFrequency;
                        stopFrequencyHasBeenReachedBefore = true;
                    }

                }



                // A frequency up to 1 Hz above the stop is still measured, and step must stay
                // inside the saved arrays. Example: stop 10000 Hz and a next frequency of 10233
                // Hz: 10232 is not below 10000, so the sweep ends.
                if (theFrequency - 1d < bodeAnalyzer.stopFrequency && step < bodeAnalyzer.savedGain.Length)
                {
                    bodeAnalyzer.savedFrequency[step] = theFrequency;

                    // ArbitraryGenerator.signalFrequency is the value that getSignal,
                    // adjustSamplingrate, the FFT bin search and the phase fold count all read for
                    // this point.
                    ArbitraryGenerator.signalFrequency = theFrequency;

                    // getSignal picks the generator mode for this frequency and sends the
                    // amplitude and offset. With defineSignal, the amplitude comes from
                    // bodeAnalyzer.breakAmplitude[step].
                    getSignal();

                    // This sets SignalGenerator.samplingRate for the new frequency.
                    // getTransferFunction reads that rate on the next call, when this point is
                    // measured.
                    adjustSamplingrate();

                    labelSignalFrequency.Content = String.Format("{0:0.0}", ArbitraryGenerator.signalFrequency);

                    // After the increment, point step-1 is the one waiting to be measured on the
                    // next call.
                    step++;


                    processIsCompleted = true;

                    

                }
                else
                {
                    //at the end

                    stopFrequencyHasBeenReachedBefore = false;

                    graphIscomplete = true;

                    stopFrequencyHasBeenReachedBefore = false;

                    graphIscomplete = true;

                    // At the end the generator output goes to zero, the final plot is drawn, and
                    // the controls are unlocked. The redraw of a complete graph runs to
                    // numberOfLines, the count of points measured (0 to step-1).
                    numberOfLines = step;

                    // The end of the sweep is handled in order: generator to zero, final redraw
                    // from the saved arrays, then controls unlocked.
                    setTheOutputOfTheGeneratorTo0();

                    // A complete graph is redrawn from the saved arrays with numberOfLines as its
                    // length, replacing the segments drawn one at a time during the sweep.
                    refreshTheGainOrImpedanceAndPhasePlot();

                    processIsCompleted = true;

                    enableControls();
                }
            }
            else
            {
                // During a resize, only the redraw runs. step is untouched, so the sweep continues
                // at the same point afterwards.
                refreshTheGainOrImpedanceAndPhasePlot();
                processIsCompleted = true;
            }
            

        }

        /// <summary>
        /// Rebuilds every trace segment from the bodeAnalyzer saved arrays rather than from the
        /// incremental plot state. That is why resize, the colour picker and the end of the sweep
        /// all call it. An exception anywhere in the body is caught and ignored, leaving whatever
        /// was drawn so far.
        /// </summary>
        private void refreshTheGainOrImpedanceAndPhasePlot()
        {
            try    
            {
                // The overload and underload labels are cleared here. The clamping in the loop
                // sets them again for any point that falls outside the plot.
                labelOverloadUnderloadGainOrImpedance.Content = "";
                labelOverloadUnderloadPhase.Content = "";
                // removeLines takes the old segments off mainGrid and resets previousXCoordinate.
                // The loop below starts its first segment from that X.
                removeLines();
                // A loaded reference is redrawn too, so it follows the current scales, size and
                // colours.
                if (referenceIsLoaded)
                {
                    removeRef();
                    loadRef();
                }
                System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush(bodeAnalyzer.bodeGainC);
                System.Windows.Media.SolidColorBrush brush1 = new System.Windows.Media.SolidColorBrush(bodeAnalyzer.bodePhaseC);
                // savedGain is null after clearScreen, and then nothing is drawn.
                if (bodeAnalyzer.savedGain != null)
                {
                    // Log X position = width × log10(f / plotStart) / log10(stop / plotStart) +
                    // left margin. Example: plotStart 10, stop 10000, f 100 lands one third
                    // across. Because start() sets plotStartFrequency to startingFrequency, the
                    // first X here is the left margin.
                    if (!bodeAnalyzer.linearSweep)
                    {
                        double totalResidue = bodeAnalyzer.stopFrequency / bodeAnalyzer.plotStartFrequency;
                        double totalOrderOFMagnitute = Math.Log10(totalResidue);

                        double presentResidue = bodeAnalyzer.startingFrequency / bodeAnalyzer.plotStartFrequency;
                        double presentOrderOFmagnitute = Math.Log10(presentResidue);
                        previousXCoordinate = (bodeAnalyzer.bodeScreenWidth * presentOrderOFmagnitute / totalOrderOFMagnitute + borderScreen.Margin.Left);
                    }
                    else
                    {
                        previousXCoordinate = borderScreen.Margin.Left;
                    }
                    // Y = top margin − (height / gainRange) × (value − gainPlotTopScale). A value
                    // equal to the top scale sits on the top margin, and one gainRange below it
                    // sits on the bottom edge. Example: height 400, gainRange 80, top 10, gain −30
                    // gives 200 below the top margin. The result is then clamped into the plot
                    // box.
                    gainLinePreviousY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.gainRange) * (bodeAnalyzer.savedGain[0] - bodeAnalyzer.gainPlotTopScale) + borderScreen.Margin.Top;
                    if (gainLinePreviousY > (bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
                    {
                        gainLinePreviousY = bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top;
                    }
                    if (gainLinePreviousY < borderScreen.Margin.Top)
                    {
                        gainLinePreviousY = borderScreen.Margin.Top;
                    }

                    // The impedance start point uses the same mapping with the resistance scale.
                    // The capacitance and inductance tests below replace it when those modes are
                    // set.
                    impedanceLinePreviousY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.resistanceRange) * (bodeAnalyzer.savedImpedance[0] - bodeAnalyzer.resistancePlotTopScale) + borderScreen.Margin.Top;
                    if (bodeAnalyzer.capacitance)
                    {
                        // The bodeAnalyzer.capacitance and bodeAnalyzer.inductance scales replace the bodeAnalyzer.resistance scale. If
                        // both flags are set, bodeAnalyzer.inductance wins.
                        impedanceLinePreviousY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.capacitanceRange) * (bodeAnalyzer.savedImpedance[0] - bodeAnalyzer.capacitancePlotTopScale) + borderScreen.Margin.Top;
                    }
                    if (bodeAnalyzer.inductance)
                    {
                        impedanceLinePreviousY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.inductanceRange) * (bodeAnalyzer.savedImpedance[0] - bodeAnalyzer.inductancePlotTopScale) + borderScreen.Margin.Top;
                    }
                    if (impedanceLinePreviousY > (bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
                    {
                        impedanceLinePreviousY = bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top;
                    }
                    if (impedanceLinePreviousY < borderScreen.Margin.Top)
                    {
                        impedanceLinePreviousY = borderScreen.Margin.Top;
                    }

                    // Phase uses the same mapping with phaseRange and phasePlotTopScale, clamped
                    // the same way.
                    phaseLinePreviousY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.phaseRange) * (bodeAnalyzer.savedPhase[0] - bodeAnalyzer.phasePlotTopScale) + borderScreen.Margin.Top;
                    if (phaseLinePreviousY > (bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
                    {
                        phaseLinePreviousY = bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top;
                    }
                    if (phaseLinePreviousY < borderScreen.Margin.Top)
                    {
                        phaseLinePreviousY = borderScreen.Margin.Top;
                    }

                    // During a sweep, the loop stops at step. When the graph is complete, it runs
                    // to numberOfLines + 1, capped at the array length.
                    int endPoint = step;
                    if (graphIscomplete)
                    {
                        endPoint = numberOfLines + 1;
                        if (bodeAnalyzer.savedGain.Length < endPoint)
                        {
                            endPoint = bodeAnalyzer.savedGain.Length;
                        }
                    }
                    // Segment i-2 runs from saved point i-2 to saved point i-1. That is the same
                    // index plotAmplitude, plotImpedance and plotPhase use for the_step = step-2,
                    // so each array slot keeps one segment.
                    for (int i = 2; i < endPoint; i++)
                    {
                        // lineNumber is a field, so after the loop it holds the index of the last
                        // segment drawn.
                        lineNumber = i-2;
                        gainLine[lineNumber] = new System.Windows.Shapes.Line();
                        gainLine[lineNumber].Stroke = brush;
                        gainLine[lineNumber].StrokeThickness = 2;
                        gainLine[lineNumber].X1 = previousXCoordinate;
                        gainLine[lineNumber].Y1 = gainLinePreviousY;

                        ImpedanceLine[lineNumber] = new System.Windows.Shapes.Line();
                        ImpedanceLine[lineNumber].Stroke = brush;
                        ImpedanceLine[lineNumber].StrokeThickness = 2;
                        ImpedanceLine[lineNumber].X1 = previousXCoordinate;
                        ImpedanceLine[lineNumber].Y1 = impedanceLinePreviousY;

                        phaseLine[lineNumber] = new System.Windows.Shapes.Line();
                        phaseLine[lineNumber].Stroke = brush1;
                        phaseLine[lineNumber].StrokeThickness = 2;
                        phaseLine[lineNumber].X1 = previousXCoordinate;
                        phaseLine[lineNumber].Y1 = phaseLinePreviousY;
                        double screenXCoordinate = 0;
                        if (!bodeAnalyzer.linearSweep)
                        {
                            double totalResidue = bodeAnalyzer.stopFrequency / bodeAnalyzer.plotStartFrequency;
                            double totalOrderOFMagnitute = Math.Log10(totalResidue);

                            double presentResidue = bodeAnalyzer.savedFrequency[i-1] / bodeAnalyzer.plotStartFrequency;
                            double presentOrderOFmagnitute = Math.Log10(presentResidue);
                            screenXCoordinate = (bodeAnalyzer.bodeScreenWidth * presentOrderOFmagnitute / totalOrderOFMagnitute + borderScreen.Margin.Left);
                        }
                        else
                        {
                            // Linear X is the fraction of frequencySpan above plotStartFrequency,
                            // times the plot width.
                            screenXCoordinate = (bodeAnalyzer.bodeScreenWidth * (bodeAnalyzer.savedFrequency[i-1] - bodeAnalyzer.plotStartFrequency) / frequencySpan + borderScreen.Margin.Left);
                        }
                        gainLine[lineNumber].X2 = screenXCoordinate;
                        gainLine[lineNumber].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.gainRange) * (bodeAnalyzer.savedGain[i-1] - bodeAnalyzer.gainPlotTopScale) + borderScreen.Margin.Top;

                        // A point below the bottom edge shows "UL" and one above the top shows
                        // "OL". Gain and impedance share one label, so it keeps whichever of them
                        // was clamped last in the loop.
                        if (gainLine[lineNumber].Y2 > (bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
                        {
                            gainLine[lineNumber].Y2 = bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top;
                            labelOverloadUnderloadGainOrImpedance.Content = "UL";
                        }
                        if (gainLine[lineNumber].Y2 < borderScreen.Margin.Top)
                        {
                            gainLine[lineNumber].Y2 = borderScreen.Margin.Top;
                            labelOverloadUnderloadGainOrImpedance.Content = "OL";
                        }
                        gainLinePreviousY = gainLine[lineNumber].Y2;

                        ImpedanceLine[lineNumber].X2 = screenXCoordinate;
                        ImpedanceLine[lineNumber].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.resistanceRange) * (bodeAnalyzer.savedImpedance[i-1] - bodeAnalyzer.resistancePlotTopScale) + borderScreen.Margin.Top;
                        if (bodeAnalyzer.capacitance)
                        {
                            ImpedanceLine[lineNumber].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.capacitanceRange) * (bodeAnalyzer.savedImpedance[i-1] - bodeAnalyzer.capacitancePlotTopScale) + borderScreen.Margin.Top;
                        }
                        if (bodeAnalyzer.inductance)
                        {
                            ImpedanceLine[lineNumber].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.inductanceRange) * (bodeAnalyzer.savedImpedance[i-1] - bodeAnalyzer.inductancePlotTopScale) + borderScreen.Margin.Top;
                        }
                        if (ImpedanceLine[lineNumber].Y2 > (bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
                        {
                            ImpedanceLine[lineNumber].Y2 = bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top;
                            labelOverloadUnderloadGainOrImpedance.Content = "UL";
                        }
                        if (ImpedanceLine[lineNumber].Y2 < borderScreen.Margin.Top)
                        {
                            ImpedanceLine[lineNumber].Y2 = borderScreen.Margin.Top;
                            labelOverloadUnderloadGainOrImpedance.Content = "OL";
                        }
                        impedanceLinePreviousY = ImpedanceLine[lineNumber].Y2;

                        phaseLine[lineNumber].X2 = screenXCoordinate;
                        phaseLine[lineNumber].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.phaseRange) * (bodeAnalyzer.savedPhase[i-1] - bodeAnalyzer.phasePlotTopScale) + borderScreen.Margin.Top;
                        if (phaseLine[lineNumber].Y2 > (bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
                        {
                            phaseLine[lineNumber].Y2 = bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top;
                            labelOverloadUnderloadPhase.Content = "UL";
                        }
                        if (phaseLine[lineNumber].Y2 < borderScreen.Margin.Top)
                        {
                            phaseLine[lineNumber].Y2 = borderScreen.Margin.Top;
                            labelOverloadUnderloadPhase.Content = "OL";
                        }
                        phaseLinePreviousY = phaseLine[lineNumber].Y2;

                        previousXCoordinate = screenXCoordinate;
                        // Each line is drawn over the children added before it. With bodeCh1Order,
                        // phase is added first, so gain or impedance lies on top; otherwise phase
                        // lies on top.
                        if (bodeCh1Order)
                        {
                            if (!removePhaseFromThePlot)
                            {
                                if (!removeNoisePhaseFromThePlot)
                                {
                                    mainGrid.Children.Add(phaseLine[lineNumber]);
                                }
                                else
                                {
                                    // With removeNoisePhaseFromThePlot set, a phase segment is
                                    // shown only where the saved gain at its end point is above
                                    // −50. The low-gain points are treated as noise.
                                    if (bodeAnalyzer.savedGain[i - 1] > -50)
                                    {
                                        mainGrid.Children.Add(phaseLine[lineNumber]);
                                    }
                                }
                            }
                            if (!bodeAnalyzer.ImpedanceIsBeingMeasured)
                            {
                                if (!removeGainFromThePlot)
                                {
                                    mainGrid.Children.Add(gainLine[lineNumber]);
                                }
                            }
                            else
                            {
                                if (!removeImpedanceFromThePlot)
                                {
                                    mainGrid.Children.Add(ImpedanceLine[lineNumber]);
                                }
                            }
                        }
                        else
                        {
                            if (!bodeAnalyzer.ImpedanceIsBeingMeasured)
                            {
                                if (!removeGainFromThePlot)
                                {
                                    mainGrid.Children.Add(gainLine[lineNumber]);
                                }
                            }
                            else
                            {
                                if (!removeImpedanceFromThePlot)
                                {
                                    mainGrid.Children.Add(ImpedanceLine[lineNumber]);
                                }
                            }
                            if (!removePhaseFromThePlot)
                            {
                                if (!removeNoisePhaseFromThePlot)
                                {
                                    mainGrid.Children.Add(phaseLine[lineNumber]);
                                }
                                else
                                {
                                    if (bodeAnalyzer.savedGain[i - 1] > -50)
                                    {
                                        mainGrid.Children.Add(phaseLine[lineNumber]);
                                    }
                                }
                            }
                        }
                        // screenRefreshIsTakingPlace is set by resize. It is cleared here, inside
                        // the loop, so performProcess can advance again once a segment has been
                        // redrawn.
                        screenRefreshIsTakingPlace = false;
                    }
                }
            }
            catch
            {
            }
        }

        private void buttonStopSweep_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Pausing only sets stopPlotting. Each_Tick and OnTimedEvent stop acting on it, while
            // step, the saved arrays and the timer stay as they are, so start() can resume.
            stopPlotting = true;
            buttonStopSweep.Background = paint.getOnBrush();
            buttonStopSweep.Content = "Paused";
        }

        private void buttonClear_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            clearScreen();
        }

        /// <summary>
        /// Takes every trace segment off mainGrid and puts previousXCoordinate back at the X of
        /// startingFrequency, ready for the next redraw.
        /// </summary>
        private void removeLines()
        {
            // give it a start x- cordinate of the screen
            if (!bodeAnalyzer.linearSweep)
            {
                double totalResidue = bodeAnalyzer.stopFrequency / bodeAnalyzer.plotStartFrequency;
                double totalOrderOFMagnitute = Math.Log10(totalResidue);

                double presentResidue = bodeAnalyzer.startingFrequency / bodeAnalyzer.plotStartFrequency;
                double presentOrderOFmagnitute = Math.Log10(presentResidue);
                previousXCoordinate = (bodeAnalyzer.bodeScreenWidth * presentOrderOFmagnitute / totalOrderOFMagnitute + borderScreen.Margin.Left);
            }
            else
            {
                previousXCoordinate = borderScreen.Margin.Left;
            }
            if (gainLine != null)
            {
                // The loop indexes all three arrays by the length of gainLine. start() allocates
                // all three with the same length.
                for (int i = 0; i < gainLine.Length; i++)
                {
                    if (gainLine[i] != null)
                    {
                        mainGrid.Children.Remove(gainLine[i]);

                    }
                    if (phaseLine[i] != null)
                    {
                        mainGrid.Children.Remove(phaseLine[i]);
                    }

                    if (ImpedanceLine[i] != null)
                    {
                        mainGrid.Children.Remove(ImpedanceLine[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Software-timed capture for frequencies below the hardware-timing threshold. It fires
        /// every microTimerInterval, which adjustSamplingrate sets from the conversion rate, and it
        /// takes at most one point per call.
        /// </summary>
        private void OnTimedEvent(object sender, MicroTimerEventArgs timerEventArgs)
        {
            // The settle time is 300 times bodeAnalyzer.dwellTime times 1000 in timer units. It is counted in
            // microTimerInterval steps while waitFortheSignalToSettle is set.
            double waittime = 300 * bodeAnalyzer.dwellTime * 1000;
            // lowFrequencyCounter counts calls since the buffer was last filled. Both a full
            // buffer and the idle branch reset it.
            lowFrequencyCounter++;
            if (waitFortheSignalToSettle == true)
            {
                timerCounter++;
                // Example: dwellTime 10 gives a settle time of 3,000,000. With microTimerInterval
                // 1000, that takes 3001 calls before capture starts. clearScreen sets the flag.
                if (timerCounter * microTimerInterval > waittime)
                {
                    waitFortheSignalToSettle = false;
                    timerCounter = 0;
                }
            }
            // Capture runs only during an active, unpaused sweep. Otherwise the buffer index goes
            // back to 0, so the next sweep fills a fresh buffer from its start.
            if (graphIscomplete == false && stopPlotting == false)
            {
                // A point is taken only when the device is free for it: no hardware timing, no
                // calibration, no send pending, the buffer not yet full, and the settle wait over.
                if (SignalGenerator.hardwareBasedTiming == false && SignalGenerator.calibrationIsBeingDone == false && USBDevice.justSent == false && dataHasBeenCollected == false && waitFortheSignalToSettle == false)
                {
                    collectDataForsoftwareBasedTiming();
                }
            }
            else
            {
                dataPoint = 0;
                lowFrequencyCounter = 0;
            }

        }

        /// <summary>
        /// Each call reduces one USB block to one point per channel. The point is the mean of
        /// halfNumData interleaved samples, scaled by the channel gain factor, minus the bias. So
        /// signal1 and signal2 fill at one sample per timer call, and the running maxima and minima
        /// track each channel's amplitude.
        /// </summary>
        private void collectDataForsoftwareBasedTiming()
        {
            if (calibrationWindow.setUpIsForDemo == false)
            {
                // If receive fails, the scope settings are sent again and this call adds no point.
                // dataPoint is unchanged, so the next call retries the same slot.
                if (USBDevice.receive() == false)
                {
                    USBDevice.setScope();
                    return;
                }
                double temp1 = 0;
                double temp2 = 0;
                for (int i = 0; i < SignalGenerator.halfNumData; i++)
                {
                    // dataIn is interleaved: the odd byte of each pair belongs to channel 1 and
                    // the even byte to channel 2.
                    int j = 2 * i;
                    temp1 = temp1 + Oscilloscope.ch1GainFactor * USBDevice.dataIn[j + 1];
                    temp2 = temp2 + Oscilloscope.ch2GainFactor * USBDevice.dataIn[j];
                }
                // Example: halfNumData 100 and a channel-1 sum of 12800 give 128 − bias.
                signal1[dataPoint] = temp1 / SignalGenerator.halfNumData - SignalGenerator.bias;
                signal2[dataPoint] = temp2 / SignalGenerator.halfNumData - SignalGenerator.bias;
                if (signal1[dataPoint] > maxampCh1)
                    maxampCh1 = signal1[dataPoint];
                if (signal1[dataPoint] < minampCh1)
                    minampCh1 = signal1[dataPoint];
                if (signal2[dataPoint] > maxampCh2)
                    maxampCh2 = signal2[dataPoint];
                if (signal2[dataPoint] < minampCh2)
                    minampCh2 = signal2[dataPoint];

                dataPoint++;
                // After fftLength points the buffer is flagged full. This stops further
                // collection until dataHasBeenCollected is cleared elsewhere.
                if (dataPoint == fftLength)
                {
                    dataPoint = 0;
                    dataHasBeenCollected = true;
                    lowFrequencyCounter = 0;
                }

                return;
            }
            else  //goes foward only when setUpIsForDemo=true;
            {
                // In demo mode the sums are integers and no gain factor is applied. The division
                // by halfNumData truncates before the bias is subtracted.
                int temp1 = 0;
                int temp2 = 0;
                for (int i = 0; i < SignalGenerator.halfNumData; i++)
                {
                    int j = 2 * i;
                    temp1 = temp1 + USBDevice.dataIn[j + 1];
                    temp2 = temp2 + USBDevice.dataIn[j];
                }
                signal1[dataPoint] = temp1 / SignalGenerator.halfNumData - SignalGenerator.bias;
                signal2[dataPoint] = temp2 / SignalGenerator.halfNumData - SignalGenerator.bias;
                if (signal1[dataPoint] > maxampCh1)
                    maxampCh1 = signal1[dataPoint];
                if (signal1[dataPoint] < minampCh1)
                    minampCh1 = signal1[dataPoint];
                if (signal2[dataPoint] > maxampCh2)
                    maxampCh2 = signal2[dataPoint];
                if (signal2[dataPoint] < minampCh2)
                    minampCh2 = signal2[dataPoint];

                dataPoint++;
                if (dataPoint == fftLength)
                {
                    dataPoint = 0;
                    dataHasBeenCollected = true;
                    lowFrequencyCounter = 0;
                }
            }
        }

        /// <summary>
        /// Three jobs on each call: process a full software-timed buffer, update the clock label,
        /// and apply the colour picker's choice. The performProcess call here covers the
        /// low-frequency sweep, which fills its buffer through OnTimedEvent.
        /// </summary>
        public void update(object o, EventArgs sender)
        {                    
            // Below the threshold the sample clock is re-enabled each tick. Collected data is
            // processed only once bodeAnalyzer.savedGain exists. The flag is cleared first so that the same
            // batch is never processed twice.
            if(ArbitraryGenerator.signalFrequency < bodeAnalyzer.hardbasedTimingFrequencyThresold)
            {
                sampleClock.Enabled = true;
                if (dataHasBeenCollected && bodeAnalyzer.savedGain != null)
                {
                    dataHasBeenCollected = false;
                    performProcess();
                }
            }
        
            // The format has minute resolution, so the text changes once a minute. The label is
            // written only then. The string is padded to 155 characters.
            string currentTime = string.Format("{0,-155}", System.DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
            if (previousTime != currentTime)
            {
                labelTime.Content = currentTime;
                previousTime = currentTime;
            }
             // While the picker c is open, each call applies its colour and redraws the plot, so
             // the change shows at once. Once ColorPicker.coloringIsDone is true, the picker is
             // removed and all four flags are set, so refreshColors does nothing until the next
             // colour button.
             if (!ColorPicker.coloringIsDone)
            {
                refreshColors();
                refreshTheGainOrImpedanceAndPhasePlot();
            }
            else
            {
                mainGrid.Children.Remove(c);
                screenColorIsDone = true;
                gridColorIsDone = true;
                ch1ColorIsDone = true;               
                ch2ColorIsDone = true;
            }
            
        }

        /// <summary>
        /// Each flag is cleared by its own colour button, and only the targets whose flags are
        /// clear take c.SelectedColor. Several can be clear at once if more than one button was
        /// pressed before the picker closed.
        /// </summary>
        private void refreshColors()
        {
            if (!ch1ColorIsDone)
            {
                bodeAnalyzer.bodeGainC = c.SelectedColor;
                getGainColor();
            }
            if (!ch2ColorIsDone)
            {
                bodeAnalyzer.bodePhaseC = c.SelectedColor;
                getPhaseColor();
            }
            if (!screenColorIsDone)
            {
                screenBrush = new SolidColorBrush(c.SelectedColor);
                this.borderScreen.Background = screenBrush;
            }           
            if (!gridColorIsDone)
            {
                // The grid lines are rebuilt in the new colour. The picker is then removed and
                // added again, so it is the last child of mainGrid and stays on top of the new
                // lines.
                GColor = c.SelectedColor;
                getGridLines();
                mainGrid.Children.Remove(c);
                mainGrid.Children.Add(c);
            }
        }

        /// <summary>
        /// Writes the saved points either as semicolon text, with a header line, or as CSV with
        /// three cells per row. The file extension decides which. Nothing happens while the scope
        /// is being calibrated.
        /// </summary>
        private void saveData_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    // The dialog opens in a PriveLia folder under the user's Documents folder.
                    saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    saveFileDialog.Filter = "(*.txt)|*.txt|(*.csv)|*.csv";
                    saveFileDialog.FileName = "FRA_data.txt";
                    saveFileDialog.DefaultExt = ".txt";
                    // GetValueOrDefault turns a null dialog result into false, so a cancelled or
                    // closed dialog writes nothing.
                    if ((bool)saveFileDialog.ShowDialog().GetValueOrDefault())
                    {
                        hideMenus();
                        string fileName = saveFileDialog.FileName;
                        string extenstion = System.IO.Path.GetExtension(saveFileDialog.FileName).ToLower();
                        string gainUnit = " (dB)";
                        // The unit is " (dB)" unless the vertical scale is linear, where the gain
                        // is a plain ratio. Impedance mode replaces it with ohms.
                        if (bodeAnalyzer.linearVerticalScale)
                        {
                            gainUnit = "";
                        }
                        if (bodeAnalyzer.ImpedanceIsBeingMeasured)
                        {
                            gainUnit = " (Ω)";
                        }
                        // N1 points are written, one fewer than bodeAnalyzer.savedFrequency holds. If
                        // bodeAnalyzer.savedFrequency is empty, N is 0 and the header assignment throws, which
                        // the catch reports.
                        int N1 = bodeAnalyzer.savedFrequency.Length - 1;
                        // Example: a 101-slot array writes a header plus 100 points, from
                        // savedFrequency[0] to [99]. The last slot is never written.
                        int N = 1 + N1;
                        if (extenstion == ".txt")
                        {
                            string[] data = new string[N];
                            data[0] = "Frequency (Hz); Gain" + gainUnit + "; Phase (°)";
                            if (bodeAnalyzer.ImpedanceIsBeingMeasured)
                            {
                                data[0] = "Frequency (Hz); Impedance" + gainUnit + "; Phase (°)";
                            }
                            if (!bodeAnalyzer.ImpedanceIsBeingMeasured) 
                            {
                                for (int i = 0; i < N1; i++)
                                {
                                   data[i + 1] = string.Format("{0:0.0000}", bodeAnalyzer.savedFrequency[i]) + ";" + string.Format("{0:0.0}", bodeAnalyzer.savedGain[i]) + ";" + string.Format("{0:0.0}", bodeAnalyzer.savedPhase[i]);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < N1; i++)
                                {
                                    data[i + 1] = string.Format("{0:0.0000}", bodeAnalyzer.savedFrequency[i]) + ";" + string.Format("{0:0.0}", bodeAnalyzer.savedImpedance[i]) + ";" + string.Format("{0:0.0}", bodeAnalyzer.savedPhase[i]);
                                }
                            }
                            System.IO.File.WriteAllLines(fileName, data);
                        }
                        else
                        {
                            // The CSV branch writes the header row first, then one row per point.
                            using (CsvFileWriter csvFileWriter = new CsvFileWriter(fileName))
                            {
                                int i = 0;
                                string[] header = new string[3];
                                header[0] = "F (HZ)";
                                header[1] = "G (dB)";
                                if (bodeAnalyzer.linearVerticalScale)
                                {
                                    header[1] = "G ";
                                }
                                if (bodeAnalyzer.ImpedanceIsBeingMeasured)
                                {
                                    header[1] = "I (Ohm)";
                                }
                                header[2] = "P (°)";
                                // The inner loop adds three cells and moves i to 3, so this while
                                // runs once. The header texts contain no format items, so
                                // string.Format returns them unchanged.
                                while (i < 3)
                                {
                                    CsvRow row = new CsvRow();
                                    for (int j = 0; j < 3; j++)
                                    {                                        
                                        row.Add(string.Format(header[i], j));
                                        ++i;
                                    }
                                    csvFileWriter.WriteRow(row);
                                }
                                // total = 3 header slots + 3 × N1 data slots. Row k = i / 3 − 1,
                                // because the first three slots belong to the header. Example: i 3
                                // gives point 0, and i 6 gives point 1.
                                int total = i + 3 * N1;
                                string[] data = new string[total];
                                while (i < total)
                                {
                                    int k = i / 3 - 1;
                                    data[i] = string.Format("{0:0.0000}", bodeAnalyzer.savedFrequency[k]);
                                    if (!bodeAnalyzer.ImpedanceIsBeingMeasured)
                                    {
                                        data[i + 1] = string.Format("{0:0.0}", bodeAnalyzer.savedGain[k]);
                                    }
                                    else 
                                    {
                                        data[i + 1] = string.Format("{0:0.0}", bodeAnalyzer.savedImpedance[k]);
                                    }
                                    data[i + 2] = string.Format("{0:0.0}", bodeAnalyzer.savedPhase[k]);
                                    CsvRow row = new CsvRow();
                                    for (int j = 0; j < 3; j++)
                                    {
                                        row.Add(string.Format(data[i], j));
                                        ++i;
                                    }
                                    csvFileWriter.WriteRow(row);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, from the dialog, the file write or an index, is shown with
                    // its message and a file-name hint as the caption.
                    MessageBox.Show(ex.Message, "Please make sure the file name is correct.");
                }
            }
        }

        /// <summary>
        /// Puts the window back into idle: hardware reset, sweep state cleared, trace removed,
        /// generator at zero and controls enabled. Any exception is caught and ignored, which can
        /// leave the reset part done.
        /// </summary>
        private void clearScreen()
        {
            // stopPlotting is set first, so any tick or timer call during the reset does nothing.
            // It is cleared again near the end.
            stopPlotting = true;

            try
            {
                //if impedance is being measured set the amplitude back to its default value

                if (defineSignal)
                {
                    // Default 2000 mV peak to peak. bodeAnalyzer.defaultAmplitude holds the same value in
                    // volts, 2.0.
                    peakToPeakAmplitude = 2000.0;
                    bodeAnalyzer.defaultAmplitude = peakToPeakAmplitude / 1000.0;

                    TextBoxSweepAmplitude.Text = System.Convert.ToString(peakToPeakAmplitude / 1000.0);
                    // With defineSignal, both channels go to range index 10, and the gains are
                    // sent before the rest of the reset.
                    Oscilloscope.ch1VDivIndex = 10;
                    Oscilloscope.ch2VDivIndex = 10;

                    Oscilloscope.getCh1USBdataForTheGainSettings();
                    Oscilloscope.getCh2USBdataForTheGainSettings();

                    Oscilloscope.changeGainsAndCalibrate();
                }

                //reset the memory size to maximum
                USBDevice.doMemorySizeTransfer();

                // Switching back to the arbitrary generator. The four mode bits get !bodeAnalyzer.arbGen, so
                // all of them are false here.
                bodeAnalyzer.arbGen = true;

                USBDevice.getSecondWordByteMSB(7, !bodeAnalyzer.arbGen);
                USBDevice.getSecondWordByteMSB(6, !bodeAnalyzer.arbGen);
                USBDevice.getSecondWordByteMSB(5, !bodeAnalyzer.arbGen);
                USBDevice.getSecondWordByteMSB(4, !bodeAnalyzer.arbGen);

                USBDevice.setScope();

                //invalidate data
                dataHasBeenCollected = false;

                //resets progress bar
                labelSignalFrequencyTitle.Content = "";

                //resets the number of lines to zero
                numberOfLines = 0;

                //emptying the screen
                removeLines();

                //resets this value after every sweep
                previousPhaseDifference = 0;

                // Both channels go back to range index 10, or 7 in TDR, before the next sweep.
                // adjustRange moves them from there.
                Oscilloscope.ch1VDivIndex = 10;
                Oscilloscope.ch2VDivIndex = 10;

                if (Menu.TDR)
                {
                    Oscilloscope.ch1VDivIndex = 7;
                    Oscilloscope.ch2VDivIndex = 7;
                }

                Oscilloscope.getCh1USBdataForTheGainSettings();
                Oscilloscope.getCh2USBdataForTheGainSettings();

                Oscilloscope.changeGainsAndCalibrate();

                // set-up the wait
                myDispatcherTimer.Stop();
                // Removing a new delegate to the same method on this instance unhooks the one
                // added by start or getSignal. If none is hooked, this has no effect.
                myDispatcherTimer.Tick -= new EventHandler(Each_Tick);
                eackTickTimerIsBuilt = false;
                graphIscomplete = true;
                stopPlotting = false;
                screenRefreshIsTakingPlace = false;
                // A null savedGain stops refreshTheGainOrImpedanceAndPhasePlot from drawing, and
                // stops update() from processing a buffer.
                bodeAnalyzer.savedGain = null;

                setTheOutputOfTheGeneratorTo0();

                labelOverloadUnderloadGainOrImpedance.Content = "";
                labelOverloadUnderloadPhase.Content = "";

                enableControls();

                // The next software-timed capture waits for the settle time in OnTimedEvent.
                waitFortheSignalToSettle = true;

                buttonStopSweep.Background = paint.getBrush();
                buttonStopSweep.Content = "Pause";

                // For the idle sine, the arbitrary buffer uses every sample but one of
                // arbDataSize.
                ArbitraryGenerator.hardwareMemorySize = arbSignalPlot.arbDataSize - 1;

                // getSine fills stimulatingSignal for hardwareMemorySize, and updateArbpoints
                // uploads it. That order is required.
                getSine();
                updateArbpoints();

                GC.Collect();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Packs stimulatingSignal into USBDevice.dataOut two bytes per sample, from index 2 on,
        /// marks one sample near the end of the memory, and sends the whole buffer.
        /// </summary>
        private void updateArbpoints()
        {
            //reset the timeout to one packet data transfer
            if (USBDevice.onePacketTransfer)
            {
                // In one-packet mode, the transfer is switched to the full memory size for this
                // upload. The flag makes the end of the method switch it back.
                USBDevice.doMemorySizeTransfer();
                USBDevice.resetToOnePacketdataTransfer = true;
            }
            //disable trigger generator stopping
            bool generatorStopperDelay = false;
            // Clearing this bit before setScope keeps the generator from stopping on the trigger
            // while the buffer is uploaded.
            USBDevice.getFirstWordByteLSB(7, generatorStopperDelay);

            //following setScope sets the trigger generator stopping
            USBDevice.setScope();

            //for data recording
            signalsForDemo.arbMemorySize = ArbitraryGenerator.hardwareMemorySize;

            int bit6;
            int bit5_4;

            //form the 16 bit data
            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                // Sample i goes to dataOut[2i + 2] and dataOut[2i + 3]. The odd byte gets the
                // sample shifted right by 6, and the even byte gets the value computed below.
                bit6 = stimulatingSignal[i] >> 6;
                USBDevice.dataOut[2 * i + 3] = (byte)bit6;
                bit5_4 = (stimulatingSignal[i] / 4) - (64 * (stimulatingSignal[i] >> 6));
                bit5_4 = bit5_4 << 4;
                USBDevice.dataOut[2 * i + 2] = (byte)bit5_4;
            }

            //mark the sample two before the end of the memory
            for (int j = 0; j < arbSignalPlot.arbDataSize; j++)
            {
                // The loop tests every j, but only j = hardwareMemorySize − 2 gets 4 added to its
                // even byte. Example: hardwareMemorySize 1023 marks sample 1021, at dataOut[2044].
                if (j == ArbitraryGenerator.hardwareMemorySize - 2)
                {
                    USBDevice.dataOut[2 * j + 2] = (byte)(USBDevice.dataOut[2 * j + 2] + 4); ;
                }
            }

            USBDevice.dataOut[1] = 6;

            USBDevice.send();

            // One-packet mode is restored only if it was switched off at the top of this method.
            if (USBDevice.resetToOnePacketdataTransfer)
            {
                USBDevice.doOnePacketTransfer();
                USBDevice.resetToOnePacketdataTransfer = false;
            }
        }

        /// <summary>
        /// Turns a frequency into a 32-bit tuning word against a 4.8e8 clock and sends it with a
        /// fixed two-byte command. findSamplingRate passes 64 times the arbitrary sample rate.
        /// </summary>
        private void updateTheDDSFrequency(double value)
        {
            double ddsControlWordD = 1;

            // word = 2^32 × value / 4.8e8. Example: value 4.8e6 gives about 42,949,673. The word
            // fits an int only while value is below 2.4e8.
            ddsControlWordD = (Math.Pow(2, 32) * value / 4.8e8);
            USBDevice.dataOut[1] = 3;
            USBDevice.dataOut[0] = 4;
            USBDevice.putTuningWord((int)ddsControlWordD);
            USBDevice.send();
        }

        /// <summary>
        /// The box is in volts and the stored amplitude in millivolts. Example: 1.5 gives
        /// peakToPeakAmplitude 1500.
        /// </summary>
        private void getAmplitude()
        {
            double maxAmp = bodeAnalyzer.maxSweepAmp;
            double minAmp = bodeAnalyzer.minSweepAmp;

            // A 50-ohm input lowers the upper limit to 3 V regardless of bodeAnalyzer.maxSweepAmp.
            if (inputImpedanceIs50) maxAmp = 3;

            // An empty box or a lone "." keeps the previous amplitude and raises no fault.
            if (TextBoxSweepAmplitude.Text != "" && TextBoxSweepAmplitude.Text != ".")
            {
                string message = "\"" + TextBoxSweepAmplitude.Text + "\"  is not a valid entry. Please enter a value between "
                               + System.Convert.ToString(minAmp) + " V and " + System.Convert.ToString(maxAmp) + " V.";
                try
                {
                    double entry = System.Convert.ToDouble(TextBoxSweepAmplitude.Text);

                    if ((entry <= maxAmp) && (entry >= minAmp))
                    {
                        peakToPeakAmplitude = 1000 * entry;
                    }
                    else
                    {
                        fault = true;
                        MessageBox.Show(message, Title);
                    }
                }
                catch
                {
                    fault = true;
                    MessageBox.Show(message, Title);
                }
            }
        }

        private void getOffset()
        {
            double maxOffset = 1; double minOffset = -1;
            if (inputImpedanceIs50) { maxOffset = 0.5; minOffset = -0.5;}

            string message = "\"" + TextBoxSweepOffset.Text + "\"  is not a valid entry. Please enter a value between "
                             + System.Convert.ToString(minOffset) + " V and " + System.Convert.ToString(maxOffset) + " V.";

            try
            {
                double entry = System.Convert.ToDouble(TextBoxSweepOffset.Text);

                if ((entry <= maxOffset) && (entry >= minOffset))//1V offset
                {
                    offset = 1000 * entry;
                }
                else
                {
                    fault = true;
                    MessageBox.Show(message, Title);
                }
            }
            catch
            {
                fault = true;
                MessageBox.Show(message, Title);
            }
        }

        /// <summary>
        /// The start must lie between bodeAnalyzer.minFrequency and the stop minus minFrequency,
        /// after the box value is converted to Hz with startFrequencyMultiplier.
        /// </summary>
        private void getStartFrequency()
        {
            double lowestFrequency = bodeAnalyzer.minFrequency;
            // The start frequency must be at least bodeAnalyzer.minFrequency below the stop frequency. The stop
            // box is parsed again here so its current text counts even before getStopFrequency
            // runs.
            double groundFrequencyLimit = bodeAnalyzer.stopFrequency - bodeAnalyzer.minFrequency;//this for groundfrequencyLimit
            // The message is built before the stop box is read, so it quotes the limit from the
            // stored stop frequency.
            string message = "\"" + TextBoxStartFreq.Text + "\"  is not a valid entry. Please enter a value between "
                             + System.Convert.ToString(lowestFrequency) + " and " + System.Convert.ToString(groundFrequencyLimit) + " Hz.";

            // Text in the stop box that is not a number throws here and is reported as a bad start
            // entry.
            try
            {
                //Below code is purly for updateing the groundFrequencyLimit on the fly
                double entry2 = System.Convert.ToDouble(TextBoxStopFreq.Text);

                // The multiplier turns the box value into Hz. Example: "5" with a multiplier of
                // 1000 gives 5000 Hz.
                entry2 *= stopFrequencyMultiplier;

                // The typed stop value is used only if it is itself valid, at least twice
                // bodeAnalyzer.minFrequency. Otherwise the stored bodeAnalyzer.stopFrequency limits the start.
                if ((entry2 <= bodeAnalyzer.maxFrequency) && (entry2 >= (2 * bodeAnalyzer.minFrequency)))
                {
                    groundFrequencyLimit = (entry2 - bodeAnalyzer.minFrequency);
                }

                //The actual code Start
                double entry = System.Convert.ToDouble(TextBoxStartFreq.Text);

                entry *= startFrequencyMultiplier;

                // Example: a valid stop box of 10 kHz makes the limit 10000 − minFrequency. A
                // start of 10000 Hz is then rejected.
                if ((entry <= groundFrequencyLimit) && (entry >= lowestFrequency))
                {
                    bodeAnalyzer.startingFrequency = entry;
                }
                else
                {
                    fault = true;
                    MessageBox.Show(message, Title);
                }
            }
            catch
            {
                fault = true;
                MessageBox.Show(message, Title);
            }
        }

        /// <summary>
        /// The stop must lie between the start plus minFrequency and bodeAnalyzer.maxFrequency,
        /// after the box value is converted to Hz with stopFrequencyMultiplier.
        /// </summary>
        private void getStopFrequency()
        {
            double upperFrequencyLimit = bodeAnalyzer.maxFrequency;
            // Stop must be at least bodeAnalyzer.minFrequency above start. The start box is parsed again for
            // the same reason.
            double lowerFrequencyLimit = bodeAnalyzer.startingFrequency + bodeAnalyzer.minFrequency;
            string message = "\"" + TextBoxStopFreq.Text + "\"  is not a valid entry. Please enter a value between "
                             + System.Convert.ToString(lowerFrequencyLimit) + " and " + System.Convert.ToString(upperFrequencyLimit) + " Hz.";
            // Text in the start box that is not a number throws here and is reported as a bad stop
            // entry.
            try
            {
                //Below code is purly for updateing the lowerFrequencyLimit on the fly
                double entry2 = System.Convert.ToDouble(TextBoxStartFreq.Text);

                entry2 *= startFrequencyMultiplier;

                // The typed start is used for the lower limit whenever it is at least
                // minFrequency. It is not checked against any upper bound here.
                if ((entry2 >= bodeAnalyzer.minFrequency))
                {
                    lowerFrequencyLimit = (entry2 + bodeAnalyzer.minFrequency);
                }

                //Below code is tge actual code.
                double entry = System.Convert.ToDouble(TextBoxStopFreq.Text);

                entry *= stopFrequencyMultiplier;

                // Only a value that passes is stored. A failed entry leaves the previous
                // bodeAnalyzer.stopFrequency in place.
                if ((entry <= upperFrequencyLimit) && (entry >= lowerFrequencyLimit))
                {
                    bodeAnalyzer.stopFrequency = entry;
                }
                else
                {
                    fault = true;
                    MessageBox.Show(message, Title);
                }
            }
            catch
            {
                fault = true;
                MessageBox.Show(message, Title);
            }
        }

        private void buttonLinearSweep_Click(object sender, RoutedEventArgs e)
        {
            getLinearSweep();
        }

        private void getLinearSweep()
        {
            // This local resolution only sets the box to 100 points. The field of the same name is
            // set again in start().
            int resolution = 100;
            //not displayed, assigned. this resolution most match with horizontal gridline.  
            TextBoxSweepResolution.Text = System.Convert.ToString(resolution);

            bodeAnalyzer.linearSweep = true;

            // clearScreen resets the plot before the start and stop getters run. The getters can
            // still show messages and set fault, and nothing here clears fault.
            clearScreen();

            getStartFrequency();
            getStopFrequency();
            getGridLines();//resolution is used
            getSetUp();
        }

        private void buttonLogSweep_Click(object sender, RoutedEventArgs e)
        {
            getLogSweep();
        }

        /// <summary>
        /// The log sweep writes 1 percent into the box and clears linearSweep before the same
        /// clear, validate and redraw steps as the linear button.
        /// </summary>
        private void getLogSweep()
        {
            double resolution = 1;

            TextBoxSweepResolution.Text = System.Convert.ToString(resolution);
            bodeAnalyzer.linearSweep = false;

            clearScreen();

            getStartFrequency();
            getStopFrequency();

            getGridLines();

            getSetUp();
        }

        /// <summary>
        /// Switches the gain axis to dB, with the log default range and a top of 10, then rebuilds
        /// the plot area.
        /// </summary>
        private void buttonVerticalLogScale_Click(object sender, RoutedEventArgs e)
        {
            bodeAnalyzer.gainRange = defaultGainRangeLog;
            gainPlotBottom = gainPlotBottomScaleLog;
            bodeAnalyzer.gainPlotTopScale = 10;
            bodeAnalyzer.linearVerticalScale = false;
            clearScreen();
            getStartFrequency();
            getStopFrequency();

            getGridLines();

            getSetUp();
        }

        /// <summary>
        /// Writes a reference file. Gain, phase and impedance come as three blocks of
        /// savedGain.Length lines, then 18 setting lines. buttonLoadRef_Click expects the same 18.
        /// Slots 6 and 17 of the settings are never assigned and come out as empty lines. The
        /// loader does not read them.
        /// </summary>
        private void buttonSaveRef_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {

                try
                {
                    Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog();
                    saveFile.InitialDirectory = System.Environment.GetFolderPath(
                        System.Environment.SpecialFolder.Personal) + @"\PriveLia\";
                    saveFile.Filter = "(*.txt)|*.txt";
                    saveFile.FileName = "FrequencyAnalyzerRefSignal.txt";
                    saveFile.DefaultExt = ".txt";
                    bool? result = saveFile.ShowDialog();

                    if (result == true)
                    {
                        // savedGain is null after clearScreen. The NullReferenceException that
                        // follows is shown by the catch, and no file is written.
                        int length = bodeAnalyzer.savedGain.Length;
                        int k = 18;   // number of extra parameters we want to save

                        
                        int j = 3 * length;
                        string[] outputString = new string[j + k];
                        string file = saveFile.FileName;


                        for (int i = 0; i < length; ++i)
                        {
                            outputString[i] = Convert.ToString(bodeAnalyzer.savedGain[i]);
                            outputString[i + length] = Convert.ToString(bodeAnalyzer.savedPhase[i]);
                            outputString[i + (2 * length)] = Convert.ToString(bodeAnalyzer.savedImpedance[i]);
                        }

                        // The order of these settings is the file format. buttonLoadRef_Click
                        // reads them back by the same indexes.
                        outputString[j] = Convert.ToString(internalIsRefrence);
                        outputString[1 + j] = Convert.ToString(ch2IsReference);
                        outputString[2 + j] = Convert.ToString(ch1IsReference);
                        outputString[3 + j] = Convert.ToString(bodeAnalyzer.linearSweep);
                        outputString[4 + j] = Convert.ToString(DCCoupled);
                        outputString[5 + j] = Convert.ToString(bodeAnalyzer.dwellTime);
                                                    outputString[7 + j] = Convert.ToString(bodeAnalyzer.startingFrequency);
                                                    outputString[8 + j] = Convert.ToString(bodeAnalyzer.stopFrequency);
                                                    outputString[9 + j] = Convert.ToString(sweepResolution);
                                                    // Amplitude and offset are saved from the box text,
                                                    // in millivolts. Text that is not a number throws
                                                    // here and no file is written.
                                                    double d = (1000 * Convert.ToDouble(TextBoxSweepAmplitude.Text));
                                                    outputString[10 + j] = Convert.ToString(d);
                                                    double d1 = (1000 * Convert.ToDouble(TextBoxSweepOffset.Text));
                                                    outputString[11 + j] = Convert.ToString(d1);
                                                    outputString[12 + j] = Convert.ToString(bodeAnalyzer.ImpedanceIsBeingMeasured);
                                                    outputString[13 + j] = Convert.ToString(bodeAnalyzer.resistance);
                                                    outputString[14 + j] = Convert.ToString(bodeAnalyzer.capacitance);
                                                    outputString[15 + j] = Convert.ToString(bodeAnalyzer.inductance);
                                                    outputString[16 + j] = Convert.ToString(bodeAnalyzer.linearVerticalScale);

                        File.WriteAllLines(file, outputString);
                    


                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.Title);
                }
            }
        }

        private void removeRefrenceResizedWindow_Click(object sender, RoutedEventArgs e)
        {
            removeRef();
        }

        /// <summary>
        /// Loads a reference file in one of two layouts. It then warns about each setting that
        /// differs from the current one, and draws the reference only if the file and the window
        /// agree on gain versus impedance.
        /// </summary>
        private void buttonLoadRef_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                                    getGridLines();   // make sure that it uses the right ppscreenwidth for the saved case
                                    getTheLabels();
                                    Microsoft.Win32.OpenFileDialog openFile = new Microsoft.Win32.OpenFileDialog();
                                    openFile.InitialDirectory = System.Environment.GetFolderPath(
                                        System.Environment.SpecialFolder.Personal) + @"\PriveLia\";
                                    openFile.Filter = "(*.txt)|*.txt";
                                    openFile.DefaultExt = ".txt";
                                    bool? result = openFile.ShowDialog();                    

                                    if (result == true)
                                    {
                        // Any earlier reference is removed before the new file is read, so a
                        // failed read leaves no reference on screen.
                        removeRef();
                                                string file = openFile.FileName;
                                                int cnt = 0;
                                                int k = 18;    // number of extra parameters we expect to read
                                                string[] strArray = new string[k];

                                                // Single-plot layout: every line before the last 18
                                                // must parse as a number. A bad line throws and
                                                // falls through to the multi-plot layout.
                                                try    // get gain and phase traces
                                                {
                                                    numberOfRefPlots = 1;
                                                    foreach (string str in File.ReadAllLines(file))
                                                    {
                                                        cnt++;
                                                    }

                                                    // Example: a file of 321 lines gives 303 values,
                                                    // which are three blocks of 101.
                                                    int length = cnt - k;
                                                    refData = new double[length];
                                                    int i = 0;
                                                    foreach (string str in File.ReadAllLines(file))
                                                    {
                                                        if (i < length)
                                                        {
                                                            refData[i] = Convert.ToDouble(str);
                                                        }
                                                        else
                                                        {
                                                            strArray[i - length] = str;    // save external parameters;
                                                        }
                                                        ++i;
                                                    }
                                                }
                                                catch   // case of multiplots
                                                {
                                                    // Multi-plot layout: a boolean line, a plot count,
                                                    // the values, then 18 settings. Any failure here is
                                                    // ignored, leaving strArray partly null. Convert
                                                    // reads a null string as false or 0 in the checks
                                                    // below.
                                                    try
                                                    {
                                                        cnt = 0;
                                                        foreach (string str in File.ReadAllLines(file))
                                                        {
                                                            cnt++;
                                                        }
                                                        int length = cnt - k - 2;
                                                        string[] tempStr = new string[cnt];
                                                        refData = new double[length];
                                                        int i = 0;
                                                        foreach (string str in File.ReadAllLines(file))
                                                        {
                                                            tempStr[i] = str;
                                                            ++i;
                                                        }

                                                        // The first header line must parse as a boolean for
                                                        // this layout, but its value is not used.
                                                        Convert.ToBoolean(tempStr[0]);
                                                        numberOfRefPlots = Convert.ToInt16(tempStr[1]);
                                                        int j;
                                                        for (j = 0; j < length; ++j)
                                                        {
                                                            refData[j] = Convert.ToDouble(tempStr[j + 2]);
                                                        }

                                                        int n = 2 + length;
                                                        for (i = n; i < n + k; ++i)
                                                        {
                                                            strArray[i - n] = tempStr[i];    // save external parameters;
                                                        }
                                                    }
                                                    catch
                                                    { }
                                                }

                                                #region extracting external data
                                                // Each setting that differs shows a message, but the
                                                // load goes on regardless.
                                                bool internalRef = Convert.ToBoolean(strArray[0]);
                                                if (internalRef != internalIsRefrence)
                                                {
                                                    if (internalRef)
                                                    { MessageBox.Show(" The reference plot used the internal reference.", this.Title); }
                                                    else
                                                    { MessageBox.Show(" The reference plot did not use the internal reference.", this.Title); }
                                                }
                                                bool refIsCH2 = Convert.ToBoolean(strArray[1]);
                                                if (refIsCH2 != ch2IsReference)
                                                {
                                                    if (refIsCH2)
                                                    { MessageBox.Show(" The reference plot used CH2 as the reference.", this.Title); }
                                                    else
                                                    { MessageBox.Show(" The reference plot did not use CH2 as the reference.", this.Title); }
                                                }
                                                bool refIsCH1 = Convert.ToBoolean(strArray[2]);
                                                if (refIsCH1 != ch1IsReference)
                                                {
                                                    if (refIsCH1)
                                                    { MessageBox.Show(" The reference plot used CH1 as the reference.", this.Title); }
                                                    else
                                                    { MessageBox.Show(" The reference plot did not use CH1 as the reference.", this.Title); }
                                                }
                                                bool linear = Convert.ToBoolean(strArray[3]);
                                                if (linear != bodeAnalyzer.linearSweep)
                                                {
                                                    if (linear)
                                                    { MessageBox.Show(" The reference plot used linear sweep.", this.Title); }
                                                    else
                                                    { MessageBox.Show(" The reference plot did not use log sweep.", this.Title); }
                                                }
                                                bool dc = Convert.ToBoolean(strArray[4]);
                                                if (dc != DCCoupled)
                                                {
                                                    if (dc)
                                                    { MessageBox.Show(" The reference plot used DC coupling.", this.Title); }
                                                    else
                                                    { MessageBox.Show(" The reference plot used AC coupling.", this.Title); }
                                                }

                                                double d1 = Convert.ToDouble(strArray[7]);
                                                // Start and stop are compared as text. The saved Hz
                                                // value, divided by the box's multiplier, must match
                                                // the box exactly. Example: 1000 Hz with multiplier
                                                // 1000 gives "1", so a box showing "1.0" counts as
                                                // different.
                                                if (Convert.ToString(d1/startFrequencyMultiplier) != TextBoxStartFreq.Text)
                                                { MessageBox.Show(" The reference plot sweep start frequency was " + strArray[7]
                                                    + "Hz.", this.Title); }
                                                double d2 = Convert.ToDouble(strArray[8]);
                                                if (Convert.ToString(d2/stopFrequencyMultiplier) != TextBoxStopFreq.Text)
                                                { MessageBox.Show(" The reference plot sweep stop frequency was " + strArray[8]
                                                    + "Hz.", this.Title); }

                                                double d3 = Convert.ToDouble(strArray[9]);
                                                // The sweep increment is compared as the raw saved
                                                // string against the box text.
                                                if (strArray[9] != TextBoxSweepResolution.Text)
                                                { MessageBox.Show(" The reference plot sweep increment was " + strArray[9]
                                                    + "%.", this.Title); }
                                                double d4 = Convert.ToDouble(strArray[10]);
                                                // Amplitude and offset were saved in millivolts, so
                                                // they are divided by 1000 before being compared
                                                // with the volt boxes.
                                                if (Convert.ToString(d4/1000) != TextBoxSweepAmplitude.Text)
                                                { MessageBox.Show(" The reference plot sweep signal amplitude was " 
                                                    + Convert.ToString(d4/1000) + "V.", this.Title); }
                                                double d5 = Convert.ToDouble(strArray[11]);
                                                if (Convert.ToString(d5/1000) != TextBoxSweepOffset.Text)
                                                { MessageBox.Show(" The reference plot sweep signal offset was " 
                                                    + Convert.ToString(d5/1000) + "V.", this.Title); }

                                                bool linearY = Convert.ToBoolean(strArray[16]);
                                                if (linearY != bodeAnalyzer.linearVerticalScale)
                                                {
                                                    if (linearY)
                                                    { MessageBox.Show(" The Y axis in the reference plot was linear.", this.Title); }
                                                    else
                                                    { MessageBox.Show(" The Y axis in the reference plot was logarithmic.", this.Title); }
                                                }
                                                #endregion

                                                // Slot 12 says whether the reference is an impedance
                                                // plot. Slots 13 to 15 are its resistance,
                                                // capacitance and inductance flags.
                                                bool impedanceIsMeasured = Convert.ToBoolean(strArray[12]);
                                                bool resistanceColor;
                                                resistanceColor = Convert.ToBoolean(strArray[13]);
                                                bool inductanceColor = Convert.ToBoolean(strArray[15]);
                                                bool capacitanceColor = Convert.ToBoolean(strArray[14]);
                                                // The bodeAnalyzer.resistance, bodeAnalyzer.capacitance and bodeAnalyzer.inductance
                                                // mismatch warnings only apply when impedance is
                                                // currently being measured.
                                                if (bodeAnalyzer.ImpedanceIsBeingMeasured)
                                                {
                                                    if (resistanceColor != bodeAnalyzer.resistance
                                                        || inductanceColor != bodeAnalyzer.inductance || capacitanceColor != bodeAnalyzer.capacitance)
                                                    {
                                                        if (resistanceColor)
                                                        { MessageBox.Show(" The reference is a bodeAnalyzer.resistance " 
                                + " plot. Please make the appropriate setting changes to"
                                + " reflect this.", this.Title); }
                                                        if (capacitanceColor)
                                                        { MessageBox.Show(" The reference is a bodeAnalyzer.capacitance plot."
                                + " Please make the appropriate setting changes to"
                                + " reflect this.", this.Title); }
                                                        if (inductanceColor)
                                                        { MessageBox.Show(" The reference is an bodeAnalyzer.inductance"
                                + " plot. Please make the appropriate setting changes to"
                                + " reflect this.", this.Title); }
                                                    }
                                                }


                                                ////////// Load the references
                                                if (impedanceIsMeasured != bodeAnalyzer.ImpedanceIsBeingMeasured)
                                                {
                                                    if (bodeAnalyzer.ImpedanceIsBeingMeasured)
                                                    { MessageBox.Show("The reference is a gain plot. Please"
                            + " make the appropriate setting"
                            + " changes to reflect this.", this.Title); }

                                                    else
                                                    { MessageBox.Show("The reference is an impedance plot."
                            + " Please make the appropriate setting"
                            + " changes to reflect this.", this.Title); }

                                                }
                                                else
                                                {
                                                    if (numberOfRefPlots > 1)
                                                    { loadMultiPlots(); }
                                                    else
                                                    { loadRef(); }
                                                }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.Title);
                }
            }
        }

        /// <summary>
        /// gainLineRef and phaseLineRef always have the same length, since both loaders create them
        /// together. impedanceLineRef exists only for a single-plot reference.
        /// </summary>
        private void removeRef()
        {
            if (gainLineRef != null)
            {
                for (int i = 0; i < gainLineRef.Length; ++i)
                {
                    if (gainLineRef[i] != null)
                    { mainGrid.Children.Remove(gainLineRef[i]); }
                    if (phaseLineRef[i] != null)
                    { mainGrid.Children.Remove(phaseLineRef[i]); }
                }

                // loadMultiPlots does not create impedance lines, so these are removed only when
                // one plot is loaded.
                if (numberOfRefPlots == 1 && impedanceLineRef != null)
                {
                    for (int i = 0; i < (impedanceLineRef.Length); ++i)
                    {
                        if (impedanceLineRef[i] != null)
                        { mainGrid.Children.Remove(impedanceLineRef[i]); }
                    }
                }
            }
            referenceIsLoaded = false;
        }

        private void buttonCalibrate_Click(object sender, RoutedEventArgs e)
        {
            calibrateSetUp();
        }

        /// <summary>
        /// The manual opens through the shell. Any failure to start it is ignored.
        /// </summary>
        private void help_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.manuals.example/PDFs/Frequency%20Response%20Analyzer%20Manual.pdf") { UseShellExecute = true });
                }
                catch
                { }
            }
        }

        private void chOnTop_Click(object sender, RoutedEventArgs e)
        {
            // Flipping bodeCh1Order changes which trace is added last and therefore drawn on top.
            // getSetUp applies the change.
            bodeCh1Order = !bodeCh1Order;
            getSetUp();
        }

        private void screenColor_Click(object sender, RoutedEventArgs e)
        {
            // Opening the picker clears coloringIsDone and this target's flag, so update() starts
            // applying c.SelectedColor to the screen background.
            ColorPicker.coloringIsDone = false;
            screenColorIsDone = false;
            // Adding an element that is already a child of mainGrid throws, so the picker is
            // removed first. The add then makes it the top child.
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10);
        }

        private void gridColor_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            gridColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10);
        }

        private void ch1Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            ch1ColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10);
        }

        private void ch2Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            ch2ColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10);
        }

        private void fineGrid_Click(object sender, RoutedEventArgs e)
        {
            fineGridIsOn = !fineGridIsOn;
            getGridLines();
            getSetUp();
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;            
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            // Maximising or restoring is allowed only while no sweep is running, because resize
            // redraws from the saved arrays.
            if (graphIscomplete)
            {
                bodeWindowIsMaximized = !bodeWindowIsMaximized;
                if (bodeWindowIsMaximized)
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
            this.Top = 0;
            this.Left = 0;
            this.Width = SystemParameters.WorkArea.Width;
            this.Height = SystemParameters.WorkArea.Height;
            resize();
        }

        private void normalizeTheWindow()
        {
            this.Top = 0;
            this.Left = 0;
            // The restored size is fixed at 920 by 720 and placed at the top-left corner. resize
            // then recomputes the plot area for it.
            this.Width = 920;
            this.Height = 720;
            resize();
        }

        /// <summary>
        /// An instance method of class Bode.
        /// This method will get the screen labels.
        /// </summary>
        private void getTheLabels()
        {
            fillCh1VoltLabels();
            fillCh2VoltLabels();
            fillTheFreqLabels();
        }

        /// <summary>
        /// An instance method of class Bode.
        /// This method will hide the Files Utility Menu.
        /// </summary>
        private void hideMenus()
        {
            // Removing a menu that is not on mainGrid has no effect, so this is called before
            // every menu is opened.
            mainGrid.Children.Remove(filesUtility);
            probeOptions.Visibility = Visibility.Hidden;
            mainGrid.Children.Remove(menuResizedWindowOptions);

            displayResizedWindow.Background = paint.getUtilityBrush();
            files.Background = paint.getUtilityBrush();
        }

        /// <summary>
        /// Instance method of LFRA Class.
        /// This method will show the Files Utility Menu.
        /// </summary>
        private void files_Click(object sender, RoutedEventArgs e)
        {
            // hideMenus runs first, so the menu is never added to mainGrid twice.
            hideMenus();
            mainGrid.Children.Add(filesUtility);
            files.Background = Brushes.White;
        }

        /// <summary>
        /// Instance method of LFRA Class.
        /// This method will show the display options menu.
        /// </summary>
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

        /// <summary>
        /// Instance method of LFRA Class.
        /// This method will perform the setup tasks required before exiting the virtual instrument.
        /// </summary>
        private void LFRAWindow_Closed(object sender, EventArgs e)
        {
            getClosingSetUP();
        }

        /// <summary>
        /// Instance method of LFRA Class.
        /// </summary>
        private void LFRAWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            hideMenus();
            resize();
        }

        /// <summary>
        /// Instance method of LFRA Class.
        /// </summary>
        private void LFRAWindowWindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            hideMenus();
        }

        /// <summary>
        /// Instance method of LFRA Class.
        /// </summary>
        private void exit_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
        }

        /// <summary>
        /// Fills stimulatingSignal with one sine cycle over hardwareMemorySize samples, centred on
        /// digitalHalfScale with amplitude digitalPeak.
        /// </summary>
        private void getSine()
        {
            // Example: a memory size of 1000 puts the positive peak at sample 250, where the angle
            // is π/2.
            double increment = 2 * Math.PI / ArbitraryGenerator.hardwareMemorySize;

            for (int i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++)
            {
                stimulatingSignal[i] = (int)((ArbitraryGenerator.digitalPeak * Math.Sin(increment * i)) + ArbitraryGenerator.digitalHalfScale);
            }
        }

        /// <summary>
        /// Picks the generator path for the current frequency and sends the amplitude and offset
        /// last. Above arbFrequencyLimit, the frequency goes through bodeAnalyzer.sendfreq on every
        /// step. Below it, the arbitrary generator plays a sine buffer, timed either by the sample
        /// clock or by the hardware.
        /// </summary>
        private void getSignal()
        {
            //getting the impedance measurement signal for a break point

            if (defineSignal)
            {
                // With defineSignal, the amplitude for this step is breakAmplitude[step] in volts,
                // doubled with a 50-ohm input, in millivolts. Example: 0.5 V gives 500 mV, or 1000
                // mV at 50 ohms.
                int maximumImpedance = 1;
                if (inputImpedanceIs50) maximumImpedance = 2;

                peakToPeakAmplitude = maximumImpedance * 1000 * bodeAnalyzer.breakAmplitude[step];
                // The box shows the unscaled break amplitude, with two decimals.
                TextBoxSweepAmplitude.Text = string.Format("{0:0.00}", bodeAnalyzer.breakAmplitude[step]);
            }

            // Above arbFrequencyLimit the arbitrary sample buffer is zeroed and uploaded before
            // bodeAnalyzer.arbGen is cleared. This way no stale waveform is left playing when the mode bits
            // switch.
            if (ArbitraryGenerator.signalFrequency > ArbitraryGenerator.arbFrequencyLimit)
            {
                // The switch-over happens only once, when coming from arbitrary mode. Later steps
                // in this range only send the new frequency.
                if (bodeAnalyzer.arbGen)
                {
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                    {
                        stimulatingSignal[i] = 0;
                    }

                    updateArbpoints();

                    bodeAnalyzer.arbGen = false;

                    // Bit 7 gets !bodeAnalyzer.arbGen while bits 6..4 get bodeAnalyzer.arbGen. This pattern differs from the
                    // arbitrary-mode pattern, where all four get !bodeAnalyzer.arbGen.
                    USBDevice.getSecondWordByteMSB(7, !bodeAnalyzer.arbGen);
                    USBDevice.getSecondWordByteMSB(6, bodeAnalyzer.arbGen);
                    USBDevice.getSecondWordByteMSB(5, bodeAnalyzer.arbGen);
                    USBDevice.getSecondWordByteMSB(4, bodeAnalyzer.arbGen);
                    USBDevice.setScope();
                }

                bodeAnalyzer.sendfreq(ArbitraryGenerator.signalFrequency);
            }

            //arbitrary generator range
            else
            {
                // Coming back from the high range, the mode bits are cleared and the two DC gain
                // register bits are set opposite to each other before setDCGains sends them.
                if (!bodeAnalyzer.arbGen)
                {
                    bodeAnalyzer.arbGen = true;

                    USBDevice.getSecondWordByteMSB(7, !bodeAnalyzer.arbGen);
                    USBDevice.getSecondWordByteMSB(6, !bodeAnalyzer.arbGen);
                    USBDevice.getSecondWordByteMSB(5, !bodeAnalyzer.arbGen);
                    USBDevice.getSecondWordByteMSB(4, !bodeAnalyzer.arbGen);

                    USBDevice.setScope();

                    USBDevice.getDCGainregister(3, bodeAnalyzer.arbGen);
                    USBDevice.getDCGainregister(6, !bodeAnalyzer.arbGen);
                    USBDevice.setDCGains();
                }

                //This is the limit for hardware based trigger timing in the signal generator.
                if (ArbitraryGenerator.signalFrequency < bodeAnalyzer.hardbasedTimingFrequencyThresold)
                {
                    sampleClock.Enabled = true;
                    findSamplingRate();
                }
                else
                {
                    // Above the hardware-timing threshold the sample clock is off. Each_Tick is
                    // hooked here only if start() has not already hooked it.
                    sampleClock.Enabled = false;

                    //it is important to have eackTickTimerIsBuilt check here. 
                    if (!eackTickTimerIsBuilt)
                    {
                        sampleClock.Enabled = false;

                        //reset the memory size to maximum
                        if (USBDevice.onePacketTransfer)
                        {
                            USBDevice.doMemorySizeTransfer();
                        }

                        //DispatcherTimer setup
                        myDispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)bodeAnalyzer.dwellTime);
                        myDispatcherTimer.Tick += new EventHandler(Each_Tick);

                        //Start the timer
                        myDispatcherTimer.Start();
                        eackTickTimerIsBuilt = true;
                        // Arbitrary mode is set again, with all four mode bits cleared, as in
                        // clearScreen.
                        bodeAnalyzer.arbGen = true;

                        USBDevice.getSecondWordByteMSB(7, !bodeAnalyzer.arbGen);
                        USBDevice.getSecondWordByteMSB(6, !bodeAnalyzer.arbGen);
                        USBDevice.getSecondWordByteMSB(5, !bodeAnalyzer.arbGen);
                        USBDevice.getSecondWordByteMSB(4, !bodeAnalyzer.arbGen);

                        USBDevice.setScope();
                    }

                    // findSamplingRate sets ArbitraryGenerator.hardwareMemorySize, which getSine
                    // and updateArbpoints use, so it must run before them.
                    findSamplingRate();

                    getSine();

                    updateArbpoints();
                }
            }

            // Amplitude and offset are sent on every path, after the frequency and the mode are
            // set.
            getAmplitudeAndOffsetOfTheSignal(peakToPeakAmplitude, offset);
        }

        /// <summary>
        /// A log sweep takes a step of 0.01 to 10 percent of the decades, and a linear sweep 1 to
        /// 10000 points. A failed entry keeps the previous sweepResolution.
        /// </summary>
        private void getResolution()
        {
            double maxResolution = 10.0; double minResolution = 0.01;//for log sweep resolution percenatge
            string message = "\"" + TextBoxSweepResolution.Text + "\"  is not a valid entry. Please enter a value between "
                             + System.Convert.ToString(minResolution) + " % and " + System.Convert.ToString(maxResolution) + " %.";

            if (bodeAnalyzer.linearSweep) { maxResolution = 10000; minResolution = 1; message = "\"" + TextBoxSweepResolution.Text + "\"  is not a valid entry. Please enter a value between "
  + System.Convert.ToString(minResolution) + " and " + System.Convert.ToString(maxResolution) + " ."; }//for linear sweep resoultion in points
            try
            {
                double entry = System.Convert.ToDouble(TextBoxSweepResolution.Text);

                if ((entry <= maxResolution) && (entry >= minResolution))
                {
                    sweepResolution = entry;
                }
                else
                {
                    fault = true;
                    MessageBox.Show(message, Title);
                }
            }
            catch
            {
                fault = true;
                MessageBox.Show(message, Title);
            }
        }

        /// <summary>
        /// Accepts 1 to 50000 ohms. A failed entry keeps the previous senseResistor and sets fault.
        /// </summary>
        private void getSenseResistor()
        {
            double maxResolution = 50000; double minResolution = 1;
            string message = "\"" + TextBoxSenseResistor.Text + "\"  is not a valid entry. Please enter a value between "
                             + System.Convert.ToString(minResolution) + " Ohms and " + System.Convert.ToString(maxResolution) + " Ohms.";
            try
            {
                double entry = System.Convert.ToDouble(TextBoxSenseResistor.Text);

                if ((entry <= maxResolution) && (entry >= minResolution))
                {
                    senseResistor = entry;
                }
                else
                {
                    fault = true;
                    MessageBox.Show(message, Title);
                }
            }
            catch
            {
                fault = true;
                MessageBox.Show(message, Title);
            }
        }

        /// <summary>
        /// Draws a single reference from refData as three equal blocks: gain, phase and impedance.
        /// Points are spaced evenly across the plot from the start position, not placed by their
        /// saved frequencies.
        /// </summary>
        private void loadRef()
        {
            int s = refData.Length;
            // Integer division drops any extra values. Example: 303 values give L = 101, with
            // phase from index 101 and impedance from index 202.
            int L = s / 3;
            gainLineRef = new Line[L];
            phaseLineRef = new Line[L];
            impedanceLineRef = new Line[L];

            double[] g1 = new double[L];
            double[] p1 = new double[L];
            double[] m1 = new double[L];

            int j;
            for (j = 0; j < L; ++j)
            {
                g1[j] = refData[j];
                p1[j] = refData[j + L];
                m1[j] = refData[j + (2 * L)];
            }

            // The reference uses the current gain and phase colours, drawn at thickness 1 against
            // the live trace's 2.
            SolidColorBrush b = new System.Windows.Media.SolidColorBrush(bodeAnalyzer.bodeGainC);
            SolidColorBrush c = new System.Windows.Media.SolidColorBrush(bodeAnalyzer.bodePhaseC);

            double xInit = 0;
            // On a log sweep the trace starts where bodeAnalyzer.startingFrequency falls on a log axis running
            // from bodeAnalyzer.plotStartFrequency to bodeAnalyzer.stopFrequency. For example, with plotStart 10, start 100
            // and stop 10000: a = 3 and b1 = 1, so xInit = width/3 + left margin.
            if (!bodeAnalyzer.linearSweep)
            {
                // If plotStartFrequency lies above the stop, it is reset to the start so the
                // logarithms below stay positive.
                if (bodeAnalyzer.plotStartFrequency > bodeAnalyzer.stopFrequency)
                {
                    bodeAnalyzer.plotStartFrequency = bodeAnalyzer.startingFrequency;
                }
                double firstFreq = bodeAnalyzer.stopFrequency / bodeAnalyzer.plotStartFrequency;
                double a = System.Math.Log10(firstFreq);

                double secondFreq = (bodeAnalyzer.startingFrequency / bodeAnalyzer.plotStartFrequency);
                double b1 = System.Math.Log10(secondFreq);

                xInit = (bodeAnalyzer.bodeScreenWidth * b1 / a) + borderScreen.Margin.Left;
            }
            else
            {
                xInit = borderScreen.Margin.Left;
            }

            double x1 = xInit;
            // screenMapWidth is the width left to the right of the start position. The points are
            // spread over that width.
            double screenMapWidth = ((double)bodeAnalyzer.bodeScreenWidth) - (x1 - borderScreen.Margin.Left);
            // Maps a value to screen Y. A value equal to bodeAnalyzer.gainPlotTopScale lands on the top margin,
            // and each bodeAnalyzer.gainRange step spans the full screen height. The result is clamped to the
            // screen.
            double gY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.gainRange) * (g1[0] - bodeAnalyzer.gainPlotTopScale) + borderScreen.Margin.Top;
            if (gY > ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
            { gY = ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top); }
            if (gY < borderScreen.Margin.Top)
            { gY = borderScreen.Margin.Top; }

            // The impedance scale depends on the current bodeAnalyzer.resistance, bodeAnalyzer.capacitance or bodeAnalyzer.inductance
            // mode. Inductance wins if more than one of them is set.
            double imY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.resistanceRange) * (m1[0] - bodeAnalyzer.resistancePlotTopScale) 
                + borderScreen.Margin.Top;
            if (bodeAnalyzer.capacitance)
            {
                imY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.capacitanceRange) * (m1[0] - bodeAnalyzer.capacitancePlotTopScale) 
                    + borderScreen.Margin.Top;
            }
            if (bodeAnalyzer.inductance)
            {
                imY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.inductanceRange) * (m1[0] - bodeAnalyzer.inductancePlotTopScale) 
                    + borderScreen.Margin.Top;
            }
            if (imY > ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
            { imY = ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top); }
            if (imY < borderScreen.Margin.Top)
            { imY = borderScreen.Margin.Top; }

            double pY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.phaseRange) * (p1[0] - bodeAnalyzer.phasePlotTopScale) + borderScreen.Margin.Top;
            if (pY > ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
            { pY = ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top); }
            if (pY < borderScreen.Margin.Top)
            { pY = borderScreen.Margin.Top; }

            
            // x2 = (count − 1) × screenMapWidth / (L − 2) + xInit. Example: L 101 and a width of
            // 600 put count 51 at 50 × 600 / 99 ≈ 303 px from the start. Segment k ends at point
            // count − 1, so the first segment goes from point 0 to point 0.
            for (int count = 1; count < L; ++count)
            {
                int k = count - 1;
                double x2 = ((((double)(count - 1)) * screenMapWidth) / (L - 2)) + xInit;   // L-2 points to be plotted

                // Gain lines are built only while gain is shown, and are added only when impedance
                // is not being measured.
                if (!removeGainFromThePlot)
                {
                    gainLineRef[k] = new Line();
                    gainLineRef[k].Stroke = b;
                    gainLineRef[k].StrokeThickness = 1;
                    gainLineRef[k].X1 = x1;
                    gainLineRef[k].Y1 = gY;
                    gainLineRef[k].X2 = x2;
                    gainLineRef[k].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.gainRange) * (g1[count - 1] - bodeAnalyzer.gainPlotTopScale)
                        + borderScreen.Margin.Top;
                    if (gainLineRef[k].Y2 > ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
                    { gainLineRef[k].Y2 = ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top); }
                    if (gainLineRef[k].Y2 < borderScreen.Margin.Top)
                    { gainLineRef[k].Y2 = borderScreen.Margin.Top; }
                    gY = gainLineRef[k].Y2;
                    if (!bodeAnalyzer.ImpedanceIsBeingMeasured)
                    { mainGrid.Children.Add(gainLineRef[k]); }
                }

                // Impedance lines are always built, so removeRef can take them off, but they are
                // added only in impedance mode.
                impedanceLineRef[k] = new Line();
                impedanceLineRef[k].Stroke = b;
                impedanceLineRef[k].StrokeThickness = 1;
                impedanceLineRef[k].X1 = x1;
                impedanceLineRef[k].Y1 = imY;
                impedanceLineRef[k].X2 = x2;
                impedanceLineRef[k].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.resistanceRange) * (m1[count - 1] - bodeAnalyzer.resistancePlotTopScale) 
                    + borderScreen.Margin.Top;
                if (bodeAnalyzer.capacitance)
                {
                    impedanceLineRef[k].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.capacitanceRange) * (m1[count - 1] - bodeAnalyzer.capacitancePlotTopScale)
                        + borderScreen.Margin.Top;
                }
                if (bodeAnalyzer.inductance)
                {
                    impedanceLineRef[k].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.inductanceRange) * (m1[count - 1] - bodeAnalyzer.inductancePlotTopScale)
                        + borderScreen.Margin.Top;
                }
                if (impedanceLineRef[k].Y2 > ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
                { impedanceLineRef[k].Y2 = ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top); }
                if (impedanceLineRef[k].Y2 < borderScreen.Margin.Top)
                { impedanceLineRef[k].Y2 = borderScreen.Margin.Top; }
                imY = impedanceLineRef[k].Y2;
                if (bodeAnalyzer.ImpedanceIsBeingMeasured)
                { mainGrid.Children.Add(impedanceLineRef[k]); }
                // A phase line is added whenever phase is shown, whatever the measurement mode.
                if (!removePhaseFromThePlot)
                {
                    phaseLineRef[k] = new Line();
                    phaseLineRef[k].Stroke = c;
                    phaseLineRef[k].StrokeThickness = 1;
                    phaseLineRef[k].X1 = x1;
                    phaseLineRef[k].Y1 = pY;
                    phaseLineRef[k].X2 = x2;
                    phaseLineRef[k].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.phaseRange) * (p1[count - 1] - bodeAnalyzer.phasePlotTopScale) 
                        + borderScreen.Margin.Top;
                    if (phaseLineRef[k].Y2 > ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
                    { phaseLineRef[k].Y2 = ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top); }
                    if (phaseLineRef[k].Y2 < borderScreen.Margin.Top)
                    { phaseLineRef[k].Y2 = borderScreen.Margin.Top; }
                    pY = phaseLineRef[k].Y2;
                    mainGrid.Children.Add(phaseLineRef[k]);
                }
                x1 = x2;
            }
            referenceIsLoaded = true;
        }

        /// <summary>
        /// Draws several gain and phase references from one file. Each is laid out as a gain block
        /// followed by a phase block of L values. Every plot but the last gets a shade stepped by
        /// its index, and the last uses the oscilloscope channel colours.
        /// </summary>
        private void loadMultiPlots()
        {
            int s = refData.Length;
            // Example: 2 plots of 101 points take 404 values, so L = 404 / 4 = 101, and plot i
            // starts at 2 × i × L.
            int L = s / (2 * numberOfRefPlots);   // number of points per plot
            // The arrays hold count × L slots. Index k = i × (L − 1) + count never goes beyond
            // count × (L − 1), so it always fits.
            gainLineRef = new Line[s / 2];
            phaseLineRef = new Line[s / 2];

            double[] g1 = new double[L];
            double[] p1 = new double[L];

            Color g11 = new Color();
            g11.A = 255;
            Color p11 = new Color();
            p11.A = 255;
            // 255 / numberOfRefPlots is integer division before the conversion to double. Example:
            // 4 plots give 63.
            double inc = 255 / numberOfRefPlots;
            for (int i = 0; i < numberOfRefPlots; ++i)
            {
                int ii = 2 * i * L;
                for (int j = 0; j < L; ++j)
                {
                    int jj = j + ii;               
                    g1[j] = refData[jj];
                    p1[j] = refData[jj + L];
                }

                // Example with 4 plots: temp runs 192, 129, 66, 3. Only the first is above 150 and
                // gets the pale scheme. The others use temp2 = 63, 126, 189, 252 (the last cast to
                // a byte).
                byte temp = (byte)(255 - (inc * (i + 1)));
                if (temp > 150)
                {
                    g11.R = temp;    // in the case of many plots make sure that the colors are clear
                    g11.G = 255;
                    if (removePhaseFromThePlot)
                    { g11.B = temp; } // this is the case where gain is turned off and phase is turned on
                    p11.B = temp;
                    p11.G = 255;
                    if (removeGainFromThePlot)
                    { p11.R = temp; } // this is the case where phase is turned off and gain is turned on
                }
                else
                {
                    byte temp2 = (byte)((inc) * (i + 1));
                    g11.R = 255;
                    g11.G = temp2;
                    if (removePhaseFromThePlot)
                    { g11.B = temp2; }// this is the case where gain is turned off and phase is turned on
                    p11.B = 255;
                    p11.G = temp2;
                    if (removeGainFromThePlot)
                    { p11.R = temp2; }// this is the case where phase is turned off and gain is turned on
                }

                // The last, most recent plot takes Oscilloscope.ch1C and ch2C instead of a
                // computed shade.
                if (i == numberOfRefPlots - 1)
                {
                    g11 = Oscilloscope.ch1C;
                    p11 = Oscilloscope.ch2C;
                }

                SolidColorBrush b = new System.Windows.Media.SolidColorBrush(g11);
                SolidColorBrush c = new System.Windows.Media.SolidColorBrush(p11);
                
                double xInit = 0;
                if (!bodeAnalyzer.linearSweep)
                {
                    if (bodeAnalyzer.plotStartFrequency > bodeAnalyzer.stopFrequency)
                    {
                        bodeAnalyzer.plotStartFrequency = bodeAnalyzer.startingFrequency;
                    }
                    double firstFreq = bodeAnalyzer.stopFrequency / bodeAnalyzer.plotStartFrequency;
                    double a = System.Math.Log10(firstFreq);

                    double secondFreq = (bodeAnalyzer.startingFrequency / bodeAnalyzer.plotStartFrequency);
                    double b1 = System.Math.Log10(secondFreq);

                    xInit = (bodeAnalyzer.bodeScreenWidth * b1 / a) + borderScreen.Margin.Left;
                }
                else
                {
                    xInit = borderScreen.Margin.Left;
                }

                double x1 = xInit;
                double screenMapWidth = ((double)bodeAnalyzer.bodeScreenWidth) - (x1 - borderScreen.Margin.Left);
                double gY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.gainRange) * (g1[0] - bodeAnalyzer.gainPlotTopScale) + borderScreen.Margin.Top;
                if (gY > ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
                { gY = ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top); }
                if (gY < borderScreen.Margin.Top)
                { gY = borderScreen.Margin.Top; }
                double pY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.phaseRange) * (p1[0] - bodeAnalyzer.phasePlotTopScale) + borderScreen.Margin.Top;
                if (pY > ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
                { pY = ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top); }
                if (pY < borderScreen.Margin.Top)
                { pY = borderScreen.Margin.Top; }

                // ik is plot i's offset into the shared line arrays.
                int ik = i * (L - 1);
                for (int count = 1; count < L; ++count)
                {
                    int k = ik + count;
                    double x2 = ((((double)(count - 1)) * screenMapWidth) / (L - 2)) + xInit;   // L-2 points to be plotted

                    if (!removeGainFromThePlot)
                    {
                        gainLineRef[k] = new Line();
                        gainLineRef[k].Stroke = b;
                        gainLineRef[k].StrokeThickness = 1;
                        gainLineRef[k].X1 = x1;
                        gainLineRef[k].Y1 = gY;
                        gainLineRef[k].X2 = x2;
                        gainLineRef[k].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.gainRange) * (g1[count - 1] - bodeAnalyzer.gainPlotTopScale)
                            + borderScreen.Margin.Top;
                        if (gainLineRef[k].Y2 > ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
                        { gainLineRef[k].Y2 = ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top); }
                        if (gainLineRef[k].Y2 < borderScreen.Margin.Top)
                        { gainLineRef[k].Y2 = borderScreen.Margin.Top; }
                        gY = gainLineRef[k].Y2;
                        if (!bodeAnalyzer.ImpedanceIsBeingMeasured)
                        { mainGrid.Children.Add(gainLineRef[k]); }
                    }
                    if (!removePhaseFromThePlot)
                    {
                        phaseLineRef[k] = new Line();
                        phaseLineRef[k].Stroke = c;
                        phaseLineRef[k].StrokeThickness = 1;
                        phaseLineRef[k].X1 = x1;
                        phaseLineRef[k].Y1 = pY;
                        phaseLineRef[k].X2 = x2;
                        phaseLineRef[k].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.phaseRange) * (p1[count - 1] - bodeAnalyzer.phasePlotTopScale)
                            + borderScreen.Margin.Top;
                        if (phaseLineRef[k].Y2 > ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top))
                        { phaseLineRef[k].Y2 = ((double)bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top); }
                        if (phaseLineRef[k].Y2 < borderScreen.Margin.Top)
                        { phaseLineRef[k].Y2 = borderScreen.Margin.Top; }
                        pY = phaseLineRef[k].Y2;
                        mainGrid.Children.Add(phaseLineRef[k]);
                    }
                    x1 = x2;
                }
            }
            referenceIsLoaded = true;
        }

        /// <summary>
        /// Calibration runs inside the click handler, and scopeIsbeingcalibrated keeps the other
        /// actions out until it is done.
        /// </summary>
        private void calibrateSetUp()
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !calibrationWindow.setUpIsForDemo)
            {
                clearScreen();
                disableControls();
                string str = " Please connect CH1 and CH2 to the output of the generator."
                    + " Note that this process calibrates evrything in the signal path."
                    + " The process takes about 4 minutes to complete.";
                MessageBox.Show(str, " FRA Connections Instructions");
                // The large FFT length holds for the calibration. adjustSamplingrate resets
                // fftLength only in its software-timed branch.
                fftLength = 524288;   // for calibrating
                calibrateGainAndPhase();
            }
        }

        /// <summary>
        /// This method will resize the Window.
        /// </summary>
        private void resize()
        {
            // Grows or shrinks the grid, the title bar, the panel and the clock label by the
            // change in window size since the last call, then recomputes the plot area and
            // redraws. Any exception is caught and ignored.
            try
            {
                // The window is kept to at least 390 by 300.
                if (Width < 390)
                {
                    Width = 390;
                }
                if (Height < 300)
                {
                    Height = 300;
                }

                if (step > 0)
                {
                    // With points already measured, this flag makes performProcess redraw instead
                    // of stepping until the refresh clears it.
                    screenRefreshIsTakingPlace = true;
                }
                
                bodeAnalyzer.bodeWindowResizingIstakingPlaceForTheMouse = true;
                double differenceWidth = (Width - previousWindowWidth);
                double differenceHeight = (Height - previousWindowHeight);
                // A shrink past zero is carried in mainGridHeightShortage, so growing back
                // restores the same size. Example: grid 100, shrink 150 gives −50, so the grid
                // becomes 0 and the shortage −50. Growing 150 gives 0 + 150 − 50 = 100.
                double heightmainGrid = mainGrid.Height + differenceHeight + mainGridHeightShortage;
                if (heightmainGrid < 0)
                {
                    mainGridHeightShortage = heightmainGrid;
                    heightmainGrid = 0;
                }
                else
                {
                    mainGridHeightShortage = 0;
                }
                mainGrid.Height = heightmainGrid;
                double widthMainGrid = mainGrid.Width + differenceWidth;
                if (widthMainGrid < 0)
                {
                    widthMainGrid = 0;
                }
                mainGrid.Width = widthMainGrid;
                borderTitleBar.Width = borderTitleBar.Width + differenceWidth;
                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + differenceWidth;
                double widthTime = labelTime.Width + differenceWidth + labelWidthShortage;
                if (widthTime < 0)
                {
                    labelWidthShortage = widthTime;
                    widthTime = 0;
                }
                else
                {
                    labelWidthShortage = 0;
                }
                labelTime.Width = widthTime;

                // The plot area is the window minus 150 by 120, at least 1, and rounded up to an
                // even number. Example: 920 by 720 gives 800 wide and 570 high.
                bodeAnalyzer.bodeScreenHeight = (int)Height;
                bodeAnalyzer.bodeScreenWidth = (int)Width;
                bodeAnalyzer.bodeScreenHeight = bodeAnalyzer.bodeScreenHeight - 150;
                bodeAnalyzer.bodeScreenWidth = bodeAnalyzer.bodeScreenWidth - 120;
                if (bodeAnalyzer.bodeScreenHeight < 1)
                {
                    bodeAnalyzer.bodeScreenHeight = 1;
                }
                if (bodeAnalyzer.bodeScreenWidth < 1)
                {
                    bodeAnalyzer.bodeScreenWidth = 1;
                }
                if (bodeAnalyzer.bodeScreenHeight % 2 == 1)
                {
                    bodeAnalyzer.bodeScreenHeight++;
                }
                if (bodeAnalyzer.bodeScreenWidth % 2 == 1)
                {
                    bodeAnalyzer.bodeScreenWidth++;
                }

                getGridLines();
                getColors();

                // Only a complete graph is redrawn here. During a sweep, performProcess redraws on
                // its next call because screenRefreshIsTakingPlace is set.
                if (graphIscomplete)
                {
                    refreshTheGainOrImpedanceAndPhasePlot();
                }

                locateThePanelsAtTheProperPlace();

                previousWindowWidth = Width;
                previousWindowHeight = Height;
            }
            catch
            {
            }
        }

        /// <summary>
        /// An instance method of class bodeAnalyzer.
        /// This method will place the stackpanels at the proper place.
        /// </summary>
        private void locateThePanelsAtTheProperPlace()
        {
            // Every plot computation adds borderScreen.Margin, so this 50, 50 margin fixes the
            // plot origin.
            borderScreen.Margin = new Thickness(50, 50, 0, 0);
            labelLogLastLabel.Margin = new Thickness(0, 50, 0, 25);
            stackPanelBottomResizedWindow.Margin = new Thickness(50, 0, 0, 5);
            stackpanelPhaseOffset.Margin = new Thickness(0, 50, 50, 0);

            // The right margin Width − 1520 is negative below that width. Example: a 920-wide
            // window gives −600.
            if (Width < 1580)
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, (Width - 1520), 0);
            }
            else
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0);
            }

            getTheLabels();
        }

        /// <summary>
        /// An instance method of class Bode.
        /// This method will fill the vertical labels on screen with gain or impedance numbers.
        /// </summary>
        private void fillCh1VoltLabels()
        {
            // Eleven labels split the plot height into ten steps, with index 0 at the top. The
            // height is copied into the variable screenWidth.
            double screenWidth;
            screenWidth = bodeAnalyzer.bodeScreenHeight;
            if (screenWidth < 0)
            {
                screenWidth = 0;
            }

            double widthPerLabel = screenWidth / 10;
            stackPanelCh1VoltDivLabels.Height = screenWidth + 50;

            double[] gainLabelValue = new double[11];
            string[] gainUnit = new string[11];

            if (!bodeAnalyzer.ImpedanceIsBeingMeasured)
            {
                // In a gain plot, the values run from gainPlotBottom + gainRange at the top down
                // to gainPlotBottom. The scale only changes the unit text.
                if (bodeAnalyzer.linearVerticalScale)
                {
                    for (int i = 0; i < 11; i++)
                    {
                        // Index 0 is the top of the scale. With gainPlotBottom -40 and bodeAnalyzer.gainRange
                        // 80, the labels run 40, 32, 24, ... , -40.
                        gainLabelValue[i] = (gainPlotBottom) + (10 - i) * bodeAnalyzer.gainRange / 10;
                        gainUnit[i] = "";
                    }
                }
                else
                {
                    for (int i = 0; i < 11; i++)
                    {
                        gainLabelValue[i] = (gainPlotBottom) + (10 - i) * bodeAnalyzer.gainRange / 10;
                        gainUnit[i] = "dB";
                    }
                }
            }
            else
            {
                // The three impedance flags are tested in turn, and each overwrites the arrays. If
                // more than one is set, bodeAnalyzer.inductance wins over bodeAnalyzer.capacitance, and bodeAnalyzer.capacitance over
                // bodeAnalyzer.resistance. If none is set, every value stays 0 and the unit stays null, which
                // the string concatenation shows as an empty string.
                if (bodeAnalyzer.resistance)
                {
                    // Resistance is shown in ohms, switching to kilohms from 1000. Example: 2500
                    // shows as "2.5KΩ".
                    for (int i = 0; i < 11; i++)
                    {
                        gainLabelValue[i] = (resistancePlotBottomScale) + (10 - i) * bodeAnalyzer.resistanceRange / 10;
                        gainUnit[i] = "Ω";
                        if (gainLabelValue[i] >= 1e3)
                        {
                            gainLabelValue[i] = gainLabelValue[i] / 1e3;
                            gainUnit[i] = "KΩ";
                        }
                    }
                }
                if (bodeAnalyzer.capacitance)
                {
                    for (int i = 0; i < 11; i++)
                    {
                        gainLabelValue[i] = (capacitancePlotBottomScale) + (10 - i) * bodeAnalyzer.capacitanceRange / 10;
                        gainUnit[i] = "pF";
                        // Capacitance is stored in pF and shown as nF from 1e3 and as uF from 1e6.
                        // Example: 4700 shows as "4.7nF".
                        if (gainLabelValue[i] >= 1e3 * 1e3)
                        {
                            gainLabelValue[i] = gainLabelValue[i] / 1e6;
                            gainUnit[i] = "uF";
                        }
                        else
                        {
                            if (gainLabelValue[i] >= 1e3)
                            {
                                gainLabelValue[i] = gainLabelValue[i] / 1e3;
                                gainUnit[i] = "nF";
                            }
                        }
                    }
                }
                if (bodeAnalyzer.inductance)
                {
                    for (int i = 0; i < 11; i++)
                    {
                        // Inductance is stored in nH and shown as uH from 1000.
                        gainLabelValue[i] = (inductancePlotBottomScale) + (10 - i) * bodeAnalyzer.inductanceRange / 10;
                        gainUnit[i] = "nH";
                        if (gainLabelValue[i] >= 1e3)
                        {
                            gainLabelValue[i] = gainLabelValue[i] / 1e3;
                            gainUnit[i] = "uH";
                        }

                    }
                }
            }

            // A linear scale uses five decimals, since ratios can be small. Every other scale uses
            // one.
            if (bodeAnalyzer.linearVerticalScale)
            {
                labelv0Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[0]) + gainUnit[0];
                labelv1Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[1]) + gainUnit[1];
                labelv2Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[2]) + gainUnit[2];
                labelv3Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[3]) + gainUnit[3];
                labelv4Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[4]) + gainUnit[4];
                labelv5Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[5]) + gainUnit[5];
                labelv6Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[6]) + gainUnit[6];
                labelv7Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[7]) + gainUnit[7];
                labelv8Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[8]) + gainUnit[8];
                labelv9Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[9]) + gainUnit[9];
                labelv10Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[10]) + gainUnit[10];
            }
            else
            {
                labelv0Ch1.Content = string.Format("{0:0.0}", gainLabelValue[0]) + gainUnit[0];
                labelv1Ch1.Content = string.Format("{0:0.0}", gainLabelValue[1]) + gainUnit[1];
                labelv2Ch1.Content = string.Format("{0:0.0}", gainLabelValue[2]) + gainUnit[2];
                labelv3Ch1.Content = string.Format("{0:0.0}", gainLabelValue[3]) + gainUnit[3];
                labelv4Ch1.Content = string.Format("{0:0.0}", gainLabelValue[4]) + gainUnit[4];
                labelv5Ch1.Content = string.Format("{0:0.0}", gainLabelValue[5]) + gainUnit[5];
                labelv6Ch1.Content = string.Format("{0:0.0}", gainLabelValue[6]) + gainUnit[6];
                labelv7Ch1.Content = string.Format("{0:0.0}", gainLabelValue[7]) + gainUnit[7];
                labelv8Ch1.Content = string.Format("{0:0.0}", gainLabelValue[8]) + gainUnit[8];
                labelv9Ch1.Content = string.Format("{0:0.0}", gainLabelValue[9]) + gainUnit[9];
                labelv10Ch1.Content = string.Format("{0:0.0}", gainLabelValue[10]) + gainUnit[10];
            }

            labelv0Ch1.Height = widthPerLabel;
            labelv1Ch1.Height = widthPerLabel;
            labelv2Ch1.Height = widthPerLabel;
            labelv3Ch1.Height = widthPerLabel;
            labelv4Ch1.Height = widthPerLabel;
            labelv5Ch1.Height = widthPerLabel;
            labelv6Ch1.Height = widthPerLabel;
            labelv7Ch1.Height = widthPerLabel;
            labelv8Ch1.Height = widthPerLabel;
            labelv9Ch1.Height = widthPerLabel;
            labelv10Ch1.Height = widthPerLabel;

            // When labels get cramped, some are given zero height. Below 14 px, every fourth label
            // is kept at four times the height; below 28, every third; below 55, every second.
            // Example: a height of 200 gives 20 px, so every third label at 60 px.
            if (widthPerLabel < 14)
            {
                widthPerLabel = 4.0 * widthPerLabel;
                labelv0Ch1.Height = widthPerLabel;
                labelv1Ch1.Height = 0;
                labelv2Ch1.Height = 0;
                labelv3Ch1.Height = 0;
                labelv4Ch1.Height = widthPerLabel;
                labelv5Ch1.Height = 0;
                labelv6Ch1.Height = 0;
                labelv7Ch1.Height = 0;
                labelv8Ch1.Height = widthPerLabel;
                labelv9Ch1.Height = 0;
                labelv10Ch1.Height = 0;
            }
            else
            {
                if (widthPerLabel < 28)
                {
                    widthPerLabel = 3.0 * widthPerLabel;
                    labelv0Ch1.Height = widthPerLabel;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = widthPerLabel;
                    labelv4Ch1.Height = 0;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = widthPerLabel;
                    labelv7Ch1.Height = 0;
                    labelv8Ch1.Height = 0;
                    labelv9Ch1.Height = widthPerLabel;
                    labelv10Ch1.Height = 0;
                }
                else
                {
                    if (widthPerLabel < 55)
                    {
                        widthPerLabel = 2.0 * widthPerLabel;
                        labelv0Ch1.Height = widthPerLabel;
                        labelv1Ch1.Height = 0;
                        labelv2Ch1.Height = widthPerLabel;
                        labelv3Ch1.Height = 0;
                        labelv4Ch1.Height = widthPerLabel;
                        labelv5Ch1.Height = 0;
                        labelv6Ch1.Height = widthPerLabel;
                        labelv7Ch1.Height = 0;
                        labelv8Ch1.Height = widthPerLabel;
                        labelv9Ch1.Height = 0;
                        labelv10Ch1.Height = widthPerLabel;
                    }
                }
            }
        }

        /// <summary>
        /// An instance method of class Bode.
        /// This method will fill the vertical labels on screen with phase numbers.
        /// </summary>
        private void fillCh2VoltLabels()
        {
            // Phase labels use the same eleven-step layout and thinning as the gain labels, with
            // the degree sign on each.
            double screenWidth;
            screenWidth = bodeAnalyzer.bodeScreenHeight;
            if (screenWidth < 0)
            {
                screenWidth = 0;
            }

            double labelHeight = screenWidth / 10;
            stackPanelCh2VoltDivLabels.Height = screenWidth + 50;

            double[] phaseLabelValue = new double[11];
            string[] phaseUnit = new string[11];

            for (int i = 0; i < 11; i++)
            {
                // The phase scale has the same top-down order as the gain scale. With
                // phasePlotBottomScale -180 and bodeAnalyzer.phaseRange 360, the labels run 180, 144, ... ,
                // -180.
                phaseLabelValue[i] = (phasePlotBottomScale) + (10 - i) * bodeAnalyzer.phaseRange / 10;
                phaseUnit[i] = "°";
            }

            labelv0Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[0]) + phaseUnit[0];
            labelv1Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[1]) + phaseUnit[1];
            labelv2Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[2]) + phaseUnit[2];
            labelv3Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[3]) + phaseUnit[3];
            labelv4Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[4]) + phaseUnit[4];
            labelv5Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[5]) + phaseUnit[5];
            labelv6Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[6]) + phaseUnit[6];
            labelv7Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[7]) + phaseUnit[7];
            labelv8Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[8]) + phaseUnit[8];
            labelv9Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[9]) + phaseUnit[9];
            labelv10Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[10]) + phaseUnit[10];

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

            // The same thinning as the gain labels. Example: a height of 500 gives 50 px, so every
            // second label at 100 px.
            if (labelHeight < 14)
            {
                labelHeight = 4.0 * labelHeight;
                labelv0Ch2.Height = labelHeight;
                labelv1Ch2.Height = 0;
                labelv2Ch2.Height = 0;
                labelv3Ch2.Height = 0;
                labelv4Ch2.Height = labelHeight;
                labelv5Ch2.Height = 0;
                labelv6Ch2.Height = 0;
                labelv7Ch2.Height = 0;
                labelv8Ch2.Height = labelHeight;
                labelv9Ch2.Height = 0;
                labelv10Ch2.Height = 0;
            }
            else
            {
                if (labelHeight < 28)
                {
                    labelHeight = 3.0 * labelHeight;
                    labelv0Ch2.Height = labelHeight;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = labelHeight;
                    labelv4Ch2.Height = 0;
                    labelv5Ch2.Height = 0;
                    labelv6Ch2.Height = labelHeight;
                    labelv7Ch2.Height = 0;
                    labelv8Ch2.Height = 0;
                    labelv9Ch2.Height = labelHeight;
                    labelv10Ch2.Height = 0;
                }
                else
                {
                    if (labelHeight < 55)
                    {
                        labelHeight = 2.0 * labelHeight;
                        labelv0Ch2.Height = labelHeight;
                        labelv1Ch2.Height = 0;
                        labelv2Ch2.Height = labelHeight;
                        labelv3Ch2.Height = 0;
                        labelv4Ch2.Height = labelHeight;
                        labelv5Ch2.Height = 0;
                        labelv6Ch2.Height = labelHeight;
                        labelv7Ch2.Height = 0;
                        labelv8Ch2.Height = labelHeight;
                        labelv9Ch2.Height = 0;
                        labelv10Ch2.Height = labelHeight;
                    }
                }
            }
        }

        /// <summary>
        /// An instance method of class Bode.
        /// This method will fill the horizontal labels on screen with frequency numbers.
        /// </summary>
        private void fillTheFreqLabels()
        {
            // The end label is taken off mainGrid on every call. Only its Content is set further
            // down.
            mainGrid.Children.Remove(labelLogLastLabel);

            stackPanelFreqDivlabels.Margin = new Thickness(45 + positionShiftOfTheFreqStackPanel, 0, 0, 19);

            double width;
            width = bodeAnalyzer.bodeScreenWidth;
            if (width < 0)
            {
                width = 0;
            }

            // Eleven labels split the width into ten steps. The log branch below then replaces
            // these widths with one width per decade.
            double widthPerLabel = width / 10;
            stackPanelFreqDivlabels.Width = width + 60;

            labelt0.Width = widthPerLabel;
            labelt1.Width = widthPerLabel;
            labelt2.Width = widthPerLabel;
            labelt3.Width = widthPerLabel;
            labelt4.Width = widthPerLabel;
            labelt5.Width = widthPerLabel;
            labelt6.Width = widthPerLabel;
            labelt7.Width = widthPerLabel;
            labelt8.Width = widthPerLabel;
            labelt9.Width = widthPerLabel;
            labelt10.Width = widthPerLabel;

            // When the width gets cramped, some labels are given zero width. Below 10 px only the
            // first label is kept; below 20, every fifth; below 40, every second. Example: a width
            // of 300 gives 30 px, so every second label at 60 px.
            if (widthPerLabel < 10.0)
            {
                widthPerLabel = 10.0 * widthPerLabel;
                labelt0.Width = widthPerLabel;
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
                if (widthPerLabel < 20.0)
                {
                    widthPerLabel = 5.0 * widthPerLabel;
                    labelt0.Width = widthPerLabel;
                    labelt1.Width = 0;
                    labelt2.Width = 0;
                    labelt3.Width = 0;
                    labelt4.Width = 0;
                    labelt5.Width = widthPerLabel;
                    labelt6.Width = 0;
                    labelt7.Width = 0;
                    labelt8.Width = 0;
                    labelt9.Width = 0;
                    labelt10.Width = widthPerLabel;
                }
                else
                {
                    if (widthPerLabel < 40.0)
                    {
                        widthPerLabel = 2.0 * widthPerLabel;
                        labelt0.Width = widthPerLabel;
                        labelt1.Width = 0;
                        labelt2.Width = widthPerLabel;
                        labelt3.Width = 0;
                        labelt4.Width = widthPerLabel;
                        labelt5.Width = 0;
                        labelt6.Width = widthPerLabel;
                        labelt7.Width = 0;
                        labelt8.Width = widthPerLabel;
                        labelt9.Width = 0;
                        labelt10.Width = widthPerLabel;
                    }
                }
            }

            double xAxisDeltaF = (bodeAnalyzer.stopFrequency - bodeAnalyzer.startingFrequency) / 10;
            string[] unit = new string[11];
            double[] xAxiValue = new double[11];

            // Linear labels divide the span into ten equal steps. Example: 100 to 1100 Hz gives
            // 100, 200, ... , 1100.
            if (bodeAnalyzer.linearSweep)
            {
                for (int i = 0; i < 11; i++)
                {
                    xAxiValue[i] = (bodeAnalyzer.startingFrequency + (i) * (xAxisDeltaF));
                }
            }
            else
            {
                // Log labels are powers of ten times virtualStartFrequency, with an extra factor
                // of 10 when the start is above it. Example: virtualStartFrequency 1 with start 5
                // gives 10, 100, 1000, ...
                int numberMultiplier;
                if (bodeAnalyzer.startingFrequency > virtualStartFrequency)
                {
                    numberMultiplier = 10;
                }
                else
                {
                    numberMultiplier = 1;
                }
                for (int i = 0; i < 11; i++)
                {
                    xAxiValue[i] = (numberMultiplier * (Math.Pow(10.0, i))) * (virtualStartFrequency);
                }
                double pow;
                double pow10;
                pow = (bodeAnalyzer.stopFrequency) / (bodeAnalyzer.startingFrequency);
                pow10 = Math.Log10(pow);
                double widthPerDivision;
                // Each decade gets width / decades. Example: 800 px from 10 Hz to 100 kHz is 4
                // decades of 200 px. labelt0 always has that width, and label i keeps it only
                // while pow10 ≥ i, so labels 1 to 4 show and 5 to 10 get zero width.
                widthPerDivision = width / pow10;

                labelt0.Width = widthPerDivision;
                if (pow10 >= 1.0)
                {
                    labelt1.Width = widthPerDivision;
                }
                else
                {
                    labelt1.Width = 0;
                }
                if (pow10 >= 2.0)
                {
                    labelt2.Width = widthPerDivision;
                }
                else
                {
                    labelt2.Width = 0;
                }
                if (pow10 >= 3.0)
                {
                    labelt3.Width = widthPerDivision;
                }
                else
                {
                    labelt3.Width = 0;
                }
                if (pow10 >= 4.0)
                {
                    labelt4.Width = widthPerDivision;
                }
                else
                {
                    labelt4.Width = 0;
                }
                if (pow10 >= 5.0)
                {
                    labelt5.Width = widthPerDivision;
                }
                else
                {
                    labelt5.Width = 0;
                }
                if (pow10 >= 6.0)
                {
                    labelt6.Width = widthPerDivision;
                }
                else
                {
                    labelt6.Width = 0;
                }
                if (pow10 >= 7.0)
                {
                    labelt7.Width = widthPerDivision;
                }
                else
                {
                    labelt7.Width = 0;
                }
                if (pow10 >= 8.0)
                {
                    labelt8.Width = widthPerDivision;
                }
                else
                {
                    labelt8.Width = 0;
                }
                if (pow10 >= 9.0)
                {
                    labelt9.Width = widthPerDivision;
                }
                else
                {
                    labelt9.Width = 0;
                }
                if (pow10 >= 10.0)
                {
                    labelt10.Width = widthPerDivision;
                }
                else
                {
                    labelt10.Width = 0;
                }
                // The stop frequency gets its own end label when the sweep ends a fifth of a
                // decade or more past a whole decade and there is room for it, or when the span
                // from bodeAnalyzer.plotStartFrequency exceeds 11 decades.
                if ((((pow10 - (int)pow10) > 0.2 && widthPerDivision > 45 && Width > 700)) || (Math.Log10(bodeAnalyzer.stopFrequency / bodeAnalyzer.plotStartFrequency) > 11))
                {
                    string fhertZ = " uHz";
                    string lastLabelFormat = "{0:0.0}";
                    double unitFactor = 1e6;
                    if (bodeAnalyzer.stopFrequency >= 1e-3) { fhertZ = " mHz"; unitFactor = 1e3; }
                    if (bodeAnalyzer.stopFrequency >= 1e0) { fhertZ = " Hz"; unitFactor = 1e0; }
                    if (bodeAnalyzer.stopFrequency >= 1e3) { fhertZ = " KHz"; unitFactor = 1e-3; }
                    if (bodeAnalyzer.stopFrequency >= 1e6) { fhertZ = " MHz"; unitFactor = 1e-6; }
                    labelLogLastLabel.Content = string.Format(lastLabelFormat, bodeAnalyzer.stopFrequency * unitFactor) + fhertZ;
                }
            }

            string[] format = new string[11];
            double[] multiplier1 = new double[11];
            // The thresholds are tested in ascending order and the last one passed wins. Every
            // format shows one decimal. Example: 25000 gives "25.0 KHz".
            for (int i = 0; i < 11; i++)
            {
                unit[i] = " uHz";
                multiplier1[i] = 1e6;
                format[i] = "{0:0.0}";
                if (xAxiValue[i] >= 1e-3) { unit[i] = " mHz"; multiplier1[i] = 1e3; format[i] = "{0:0.0}"; }
                if (xAxiValue[i] >= 1e0) { unit[i] = " Hz"; multiplier1[i] = 1e0; format[i] = "{0:0.0}"; }
                if (xAxiValue[i] >= 1e3) { unit[i] = " KHz"; multiplier1[i] = 1e-3; format[i] = "{0:0.0}"; }
                if (xAxiValue[i] >= 1e6) { unit[i] = " MHz"; multiplier1[i] = 1e-6; format[i] = "{0:0.0}"; }
            }

            try
            {
                labelt0.Content = string.Format(format[0], xAxiValue[0] * multiplier1[0]) + unit[0];
                labelt1.Content = string.Format(format[1], xAxiValue[1] * multiplier1[1]) + unit[1];
                labelt2.Content = string.Format(format[2], xAxiValue[2] * multiplier1[2]) + unit[2];
                labelt3.Content = string.Format(format[3], xAxiValue[3] * multiplier1[3]) + unit[3];
                labelt4.Content = string.Format(format[4], xAxiValue[4] * multiplier1[4]) + unit[4];
                labelt5.Content = string.Format(format[5], xAxiValue[5] * multiplier1[5]) + unit[5];
                labelt6.Content = string.Format(format[6], xAxiValue[6] * multiplier1[6]) + unit[6];
                labelt7.Content = string.Format(format[7], xAxiValue[7] * multiplier1[7]) + unit[7];
                labelt8.Content = string.Format(format[8], xAxiValue[8] * multiplier1[8]) + unit[8];
                labelt9.Content = string.Format(format[9], xAxiValue[9] * multiplier1[9]) + unit[9];
                labelt10.Content = string.Format(format[10], xAxiValue[10] * multiplier1[10]) + unit[10];
            }
            catch
            {
                // A formatting failure leaves the labels partly filled and writes the method name
                // to the console.
                Console.WriteLine("fillTheFreqLabels()");
            }
        }

        private void getGainColor()
        {
            // Every gain control and label shares bodeAnalyzer.bodeGainC, so the scale matches its curve. A new
            // brush is made for each control.
            buttonGain.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            buttonGainZoomIn.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            buttonGainZoomOut.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            labelv0Ch1.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            labelv1Ch1.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            labelv2Ch1.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            labelv3Ch1.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            labelv4Ch1.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            labelv5Ch1.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            labelv6Ch1.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            labelv7Ch1.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            labelv8Ch1.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            labelv9Ch1.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            labelv10Ch1.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            labelOverloadUnderloadGainOrImpedance.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            increaseGainOffset.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            reduceGainOffset.Foreground = new SolidColorBrush(bodeAnalyzer.bodeGainC);
        }

        private void getPhaseColor()
        {
            Color phaseColor = bodeAnalyzer.bodePhaseC;
            // In TDR mode, the phase controls take the colour parsed from a fixed eight-digit
            // string instead of bodeAnalyzer.bodePhaseC.
            if (Menu.TDR)
            {
                phaseColor = ColorConverter.getColor("#00000000");
            }

            buttonPhase.Foreground = new SolidColorBrush(phaseColor);
            buttonPhaseZoomIn.Foreground = new SolidColorBrush(phaseColor);
            buttonPhaseZoomOut.Foreground = new SolidColorBrush(phaseColor);
            labelv0Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv1Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv2Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv3Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv4Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv5Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv6Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv7Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv8Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv9Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv10Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelOverloadUnderloadPhase.Foreground = new SolidColorBrush(phaseColor);
            increasePhaseOffset.Foreground = new SolidColorBrush(phaseColor);
            reducePhaseOffset.Foreground = new SolidColorBrush(phaseColor);
        }

        /// <summary>
        /// Instance method of LFRA Class.
        /// This method will perform the setup tasks required before exiting the virtual instrument.
        /// </summary>
        private void getClosingSetUP()
        {
            // Runs as the window closes: resets the instrument state, removes the message body and
            // picker, restores the normal size, and clears Menu.bode so the menu set-up is redone.
            reset();
            Menu.menuSetUpNeedsToBeChanged = true;
            mainGrid.Children.Remove(mBody);
            mainGrid.Children.Remove(c);
            normalizeTheWindow();
            Menu.bode = false;
            // Outside TDR, a fixed six-byte command goes to the device before the window goes. The
            // bytes are set directly in dataOut and sent.
            if (!Menu.TDR)
            {
                USBDevice.dataOut[1] = 0x03;
                USBDevice.dataOut[0] = 0x00;
                USBDevice.dataOut[3] = 0x00;
                USBDevice.dataOut[2] = 0x00;
                USBDevice.dataOut[4] = 0x80;
                USBDevice.dataOut[5] = 0x00;
                USBDevice.send();
            }
            // Oscilloscope.stopTheTimer is cleared as the last device step, so the oscilloscope's
            // own timer can run again.
            Oscilloscope.stopTheTimer = false;
            GC.Collect();
        }

        /// <summary>
        /// An instance method of class bodeAnalyzer.
        /// This method will disable the controls.
        /// </summary>
        private void disableControls()
        {
            // During a sweep or a calibration, every entry box and every button that changes sweep
            // settings, scales or files is locked, so the shared fields stay fixed while in use.
            TextBoxStartFreq.IsEnabled = false;
            TextBoxStopFreq.IsEnabled = false;
            TextBoxSenseResistor.IsEnabled = false;
            TextBoxSweepAmplitude.IsEnabled = false;
            TextBoxSweepOffset.IsEnabled = false;
            TextBoxSweepResolution.IsEnabled = false;
            buttonStartFrequencyUnit.IsEnabled = false;
            buttonStopFrequencyUnit.IsEnabled = false;
            buttonLinearSweep.IsEnabled = false;
            buttonLinearScale.IsEnabled = false;
            buttonVerticalLogScale.IsEnabled = false;
            buttonSweepPercent.IsEnabled = false;
            buttonSweepSteps.IsEnabled = false;
            buttonLogSweep.IsEnabled = false;
            buttonCh1IsRef.IsEnabled = false;
            buttonCh2IsRef.IsEnabled = false;
            files.IsEnabled = false;
            buttonFreq.IsEnabled = false;
            buttonGain.IsEnabled = false;
            buttonPhase.IsEnabled = false;
            buttonGainZoomIn.IsEnabled = false;
            buttonGainZoomOut.IsEnabled = false;
            buttonPhaseZoomIn.IsEnabled = false;
            buttonPhaseZoomOut.IsEnabled = false;
            displayResizedWindow.IsEnabled = false;
            buttonDoGain.IsEnabled = false;
            buttonDoImpedance.IsEnabled = false;
            button50OhmImpedance.IsEnabled = false;
            buttonCh1Probe.IsEnabled = false;
            buttonCh2Probe.IsEnabled = false;
            buttonResetResizedWindow.IsEnabled = false;
            calibrateResizedWindow.IsEnabled = false;
            helpResizedWindow.IsEnabled = false;
        }

        /// <summary>
        /// An instance method of class bodeAnalyzer.
        /// This method will enable the controls.
        /// </summary>
        private void enableControls()
        {
            // previousGainRegister is set to the opposite of gainRegister, so the two differ. The
            // three first-time flags are set again for the next sweep.
            previousGainRegister = !gainRegister;
            gainRegisterFirstSetting = true;
            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;

            TextBoxStartFreq.IsEnabled = true;
            TextBoxStopFreq.IsEnabled = true;
            TextBoxSenseResistor.IsEnabled = true;
            TextBoxSweepAmplitude.IsEnabled = true;
            TextBoxSweepOffset.IsEnabled = true;
            TextBoxSweepResolution.IsEnabled = true;
            buttonStartFrequencyUnit.IsEnabled = true;
            buttonStopFrequencyUnit.IsEnabled = true;
            buttonLinearSweep.IsEnabled = true;
            buttonLogSweep.IsEnabled = true;
            buttonLinearScale.IsEnabled = true;
            buttonVerticalLogScale.IsEnabled = true;
            buttonSweepPercent.IsEnabled = true;
            buttonSweepSteps.IsEnabled = true;
            buttonCh1IsRef.IsEnabled = true;
            buttonCh2IsRef.IsEnabled = true;
            files.IsEnabled = true;
            buttonFreq.IsEnabled = true;
            buttonGain.IsEnabled = true;
            buttonPhase.IsEnabled = true;
            buttonGainZoomIn.IsEnabled = true;
            buttonGainZoomOut.IsEnabled = true;
            buttonPhaseZoomIn.IsEnabled = true;
            buttonPhaseZoomOut.IsEnabled = true;
            displayResizedWindow.IsEnabled = true;
            buttonDoGain.IsEnabled = true;
            buttonDoImpedance.IsEnabled = true;
            button50OhmImpedance.IsEnabled = true;
            buttonCh1Probe.IsEnabled = true;
            buttonCh2Probe.IsEnabled = true;
            // processIsCompleted is set true here as well, so an end of sweep or a finished
            // calibration always leaves it true.
            processIsCompleted = true;
            buttonResetResizedWindow.IsEnabled = true;
            calibrateResizedWindow.IsEnabled = true;
            helpResizedWindow.IsEnabled = true;
        }

        /// <summary>
        /// Estimates the reference channel's peak-to-peak from raw samples and compares it with the
        /// requested amplitude. Too small a reading means bad connections, and a ratio outside the
        /// limits means the wrong 50-ohm setting. Either failure shows a message and calls
        /// clearScreen, which ends the sweep.
        /// </summary>
        private void checkForInputImpedance()
        {
            //we are figuring out the amplitude of the input signal from samples
            int count = SignalGenerator.memorySize;

            // Fewer samples are scanned at higher frequencies: all of memorySize, a tenth above 10
            // Hz, a hundredth above 10 kHz and a thousandth above 1 MHz.
            if(ArbitraryGenerator.signalFrequency > 10)
                count = SignalGenerator.memorySize/10;

            if(ArbitraryGenerator.signalFrequency > 10000)
                count = SignalGenerator.memorySize/100;

            if(ArbitraryGenerator.signalFrequency > 1000000)
                count = SignalGenerator.memorySize/1000;

            double temp = 0;
            double total_impedance = 1;
            int min, max, data;
            // Only the reference channel is measured. Its probe setting scales the reading.
            if(ch1IsReference)
            {
                total_impedance = Oscilloscope.ch1ProbeSetting;
                max = 0;
                min = 1000;
                for(int i = 0; i < count; i++)
                {
                    data = SignalGenerator.data1[i];
                    if(data > max)
                        max = data;
                    if(data < min)
                        min = data;
                }
                // Reading = 8 × (max − min) × voltVals[range] / 256 × probe. Example: a span of
                // 128 codes, voltVals 0.5 and probe 1 give 2.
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
            temp *= total_impedance;
            int temp_val = 3;
            // The reading must be at least a third of the requested peak-to-peak, or a quarter
            // above 1000 mV. Example: 2000 mV fails below 500.
            if (peakToPeakAmplitude > 1000) // mV
                temp_val = 4;

            theConnectionsAreProper = true;
            if(temp < (peakToPeakAmplitude/temp_val))
            {
                string message = " Please make sure the connections are proper.";
                MessageBox.Show(message, this.Title);
                clearScreen();
                theConnectionsAreProper = false;
            }

            if (theConnectionsAreProper)
            {
                // gain = requested / measured. Above 1.7 without the 50-ohm setting, or below 0.9
                // with it, the user is asked to switch it. Example: 2000 requested and 1000
                // measured gives 2, so the message asks to turn it on.
                double gain = peakToPeakAmplitude / temp;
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
            theInputImpedanceHasBeenChecked = true;
        }

        /// <summary>
        /// Measures point step-1 from the record taken at the previous frequency: channel
        /// amplitudes and phases, then the unknown impedance, capacitance or inductance. From step
        /// 2 on, plot() stores and draws the point. For step 1, only index 0 is stored and the
        /// previous-point Y values are set up for the first segment.
        /// </summary>
        private void getTransferFunction()
        {
            int length = fftLength;
            // Below 10 Hz the full memory is analysed instead of fftLength samples.
            if (ArbitraryGenerator.signalFrequency < 10)
                length = SignalGenerator.memorySize;

            // Fixed shunt terms for the input, worked out with real numbers. There are two
            // branches, each 1 / (a + 2πf × C), with C of 90e-12 and 10e-12, added together. The
            // sum is then combined with a 3e-12 term below. Example: at low f, the terms are about
            // 900000 and 100000, about 1e6 in all.
            double parallel_capacitance = 1.0/(1.111111111111111e-06 + 2 * Math.PI * ArbitraryGenerator.signalFrequency *
                            90 / 1e12) +
                            1 / (1e-05 + 2 * Math.PI * ArbitraryGenerator.signalFrequency *
                            10 / 1e12);



            parallel_capacitance = 1.0/((1/parallel_capacitance) + 2 * Math.PI * ArbitraryGenerator.signalFrequency *
                3 / 1e12);

            double temp = 0;
            double[] reference = new double[length];
            double[] comparing = new double[length];
            reference = SignalGenerator.getFFTDataPointsCh1(length);
            comparing = SignalGenerator.getFFTDataPointsCh2(length);
            // The reference channel's FFT picks the signal bin, and the other channel is read at
            // that same bin. voltage_ratio scales the second channel's magnitude to the reference
            // channel's range.
            if (ch1IsReference)
            {
                double voltage_ratio = voltVals[Oscilloscope.ch2VDivIndex] / voltVals[Oscilloscope.ch1VDivIndex];
                calculateAmplitudeAndPhaseForTheReferenceSignal(reference);
                ch1Amplitude = maxAmplitude;
                ch1Phase = phase;
                
                calculateAmplitudeAndPhaseForTheComparingSignal(comparing);
                ch2Amplitude = maxAmplitude*voltage_ratio;

                if (Menu.TDR)
                {
                   // The TDR correction depends on the channel-2 input bodeAnalyzer.capacitance at this
                   // frequency. It is applied only to ch2Amplitude, whichever channel is the
                   // reference.
                   double temp1 = 1.0/(TDRWindow.cpacitanceAtTheImputOfCh2 * ArbitraryGenerator.signalFrequency);
                   double converted_tdr_mode = (temp1 + 124) / temp1;
                   ch2Amplitude = ch2Amplitude * 3 * 1.000124 * converted_tdr_mode;
                   ch2Amplitude /= 2.0;  
                }

                // Probe settings are applied after the TDR correction, so both amplitudes are in
                // the same units before the difference is taken.
                ch1Amplitude *= Oscilloscope.ch1ProbeSetting;
                ch2Amplitude *= Oscilloscope.ch2ProbeSetting;

                ch2Phase = phase;

                // The difference is the voltage across the sense resistor, and dividing by R gives
                // the current. ratio = device voltage / current. Example: ch1 1.0, ch2 0.5 and R
                // 1000 give a current of 0.0005 and a ratio of 1000.
                temp = ch1Amplitude - ch2Amplitude;
                double ratio = ch2Amplitude / (temp / senseResistor);

                // At or above the shunt value, the impedance is reported as 100000. Below it, the
                // shunt is taken out by subtracting reciprocals.
                if (ratio >= parallel_capacitance)
                    unknownImpedance = 100000;
                else
                    unknownImpedance  = 1/((1/ratio) - (1/parallel_capacitance));

            }//end if
            else
            {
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

            // The phase difference is in radians here, with its sign flipped when channel 2 is the
            // reference.
            double phase_difference = ch1Phase - ch2Phase;
            
            if (ch2IsReference)
                phase_difference = -phase_difference;

            // Capacitance = tan(−φ) / (R × 2πf), stored in pF. Inductance = R / (2πf × tan φ),
            // stored in nH. Either replaces the impedance worked out above, matching the pF and nH
            // label units.
            if (bodeAnalyzer.capacitance)
            {
                double tempC = Math.Tan(-phase_difference) / (senseResistor * 2 * Math.PI * ArbitraryGenerator.signalFrequency);
                unknownImpedance = tempC * 1e12;
            }

            else if (bodeAnalyzer.inductance)
            {
                double tempL = senseResistor / (2 * Math.PI * ArbitraryGenerator.signalFrequency * Math.Tan(phase_difference));
                unknownImpedance = tempL * 1e9;
            }

            // plot() saves the point at step − 1 and draws segment step − 2, so this path never
            // touches index 0.
            if (step > 1)
            {
                plot();
                return;
            }//end if (step > 1)

            // A zero amplitude becomes 1, so the ratio and its logarithm stay finite.
            if (ch1Amplitude == 0)
                ch1Amplitude = 1;

            if (ch2Amplitude == 0)
                ch2Amplitude = 1;

            // gain = 20 × log10(ch2 / ch1). Example: a ratio of 0.1 gives −20 dB. The sign flips
            // when channel 2 is the reference.
            double gain = 20 * Math.Log10(ch2Amplitude / ch1Amplitude);
            if (ch2IsReference)
                gain = -gain;

            // A linear scale stores the plain ratio, inverted when channel 2 is the reference.
            if (bodeAnalyzer.linearVerticalScale)
            {
                gain = ch2Amplitude / ch1Amplitude;
                if (ch2IsReference)
                    gain = 1 / gain;
            }

            bodeAnalyzer.savedGain[0] = gain;
            bodeAnalyzer.savedImpedance[0] = unknownImpedance;

            //Impedance
            impedanceLinePreviousX = borderScreen.Margin.Left;
            // Value to Y pixel: the top-scale value maps to the top margin, and it goes down
            // bodeAnalyzer.bodeScreenHeight/range pixels per unit. It is then clamped inside the plot box.
            impedanceLinePreviousY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.resistanceRange) *
                (unknownImpedance - bodeAnalyzer.resistancePlotTopScale) + borderScreen.Margin.Top;

            if (bodeAnalyzer.capacitance)
                impedanceLinePreviousY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.capacitanceRange) *
                (unknownImpedance - bodeAnalyzer.capacitancePlotTopScale) + borderScreen.Margin.Top;

            if (bodeAnalyzer.inductance)
                impedanceLinePreviousY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.inductanceRange) *
                (unknownImpedance - bodeAnalyzer.inductancePlotTopScale) + borderScreen.Margin.Top;

            if (impedanceLinePreviousY > bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top)
                impedanceLinePreviousY = bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top;

            if (impedanceLinePreviousY < borderScreen.Margin.Top)
                impedanceLinePreviousY = borderScreen.Margin.Top;

            //Gain
            gainLinePreviousX = borderScreen.Margin.Left;
            gainLinePreviousY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.gainRange) * (gain - bodeAnalyzer.gainPlotTopScale) + borderScreen.Margin.Top;

            if (gainLinePreviousY > bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top)
                gainLinePreviousY = bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top;
            if (gainLinePreviousY < borderScreen.Margin.Top)
                gainLinePreviousY = borderScreen.Margin.Top;

            //Phase
            double phase_difference_2 = ch1Phase - ch2Phase;
            if(ch2IsReference)
                phase_difference_2 = -phase_difference_2;

            // Radians become degrees, then the value is wrapped into −180 to 180. Example: 200°
            // becomes −160°.
            phase_difference_2 = 180 * phase_difference_2 / Math.PI;
            while (phase_difference_2 < -180)
                phase_difference_2 += 360;
            while (phase_difference_2 > 180)
                phase_difference_2 -= 360;
            // This counts the half-sample-rate folds of the signal frequency. An odd fold count
            // means an aliased tone whose measured phase is mirrored, so the sign is flipped back.
            int temp2 = (int)(2.0 * ArbitraryGenerator.signalFrequency / SignalGenerator.samplingRate);
            if (temp2 % 2 == 1)
                phase_difference_2 = -phase_difference_2;

            bodeAnalyzer.savedPhase[0] = phase_difference_2;

            phaseLinePreviousX = borderScreen.Margin.Left;
            phaseLinePreviousY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.phaseRange) *
                (phase_difference_2 - bodeAnalyzer.phasePlotTopScale) + borderScreen.Margin.Top;

            if (phaseLinePreviousY > bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top)
                phaseLinePreviousY = bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top;
            if(phaseLinePreviousY < borderScreen.Margin.Top)
                phaseLinePreviousY = borderScreen.Margin.Top;

            // This recomputes the same wrapped phase, to seed the start point of the second phase
            // trace that plotPhase draws.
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
            prirevexLinePreviousY = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.phaseRange) *
                (phase_difference_1 - bodeAnalyzer.phasePlotTopScale) + borderScreen.Margin.Top;

            if (prirevexLinePreviousY < borderScreen.Margin.Top + borderScreen.Margin.Top)
                prirevexLinePreviousY = borderScreen.Margin.Top + borderScreen.Margin.Top;
            if (prirevexLinePreviousY > bodeAnalyzer.bodeScreenHeight)
                prirevexLinePreviousY = bodeAnalyzer.bodeScreenHeight;

        }

        /// <summary>
        /// Draws the newest segment of each visible trace, in the order set by bodeCh1Order. A
        /// hidden trace's value is not saved for this point, because only plotAmplitude,
        /// plotImpedance and plotPhase write the saved arrays.
        /// </summary>
        private void plot()
        {
            if (!bodeAnalyzer.ImpedanceIsBeingMeasured)
            {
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

            }//end if (!bodeAnalyzer.ImpedanceIsBeingMeasured)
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
        /// Saves unknownImpedance at step − 1 and draws segment step − 2 from the previous
        /// impedance point.
        /// </summary>
        private void plotImpedance()
        {
            bodeAnalyzer.savedImpedance[step - 1] = unknownImpedance;

            SolidColorBrush bodeBrush = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            int the_step = step - 2;
            ImpedanceLine[the_step] = new Line();

            ImpedanceLine[the_step].Stroke = bodeBrush;
            ImpedanceLine[the_step].StrokeThickness = 2;

            ImpedanceLine[the_step].X1 = impedanceLinePreviousX;
            ImpedanceLine[the_step].Y1 = impedanceLinePreviousY;

            double temp = 0;

            // X comes from the step count, not from the frequency. Log: (k + 1) × width ×
            // sweepResolution / 100. Linear: (k + 1) × width / sweepResolution. Example: width 800
            // at 1 percent places points 8 px apart. refreshTheGainOrImpedanceAndPhasePlot
            // recomputes X from savedFrequency.
            if (!bodeAnalyzer.linearSweep)
                temp = (the_step + 1) * bodeAnalyzer.bodeScreenWidth * sweepResolution / 100 + borderScreen.Margin.Left;
            else
                temp = (the_step + 1) * bodeAnalyzer.bodeScreenWidth / sweepResolution + borderScreen.Margin.Left;

            ImpedanceLine[the_step].X2 = temp;
            ImpedanceLine[the_step].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.resistanceRange) *
                (unknownImpedance - bodeAnalyzer.resistancePlotTopScale) + borderScreen.Margin.Top;

            if (bodeAnalyzer.capacitance)
                ImpedanceLine[the_step].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.capacitanceRange) *
                (unknownImpedance - bodeAnalyzer.capacitancePlotTopScale) + borderScreen.Margin.Top;

            if (bodeAnalyzer.inductance)
                ImpedanceLine[the_step].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.inductanceRange) *
                (unknownImpedance - bodeAnalyzer.inductancePlotTopScale) + borderScreen.Margin.Top;

            if (ImpedanceLine[the_step].Y2 > bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top)
            {
                ImpedanceLine[the_step].Y2 = bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top;
                labelOverloadUnderloadGainOrImpedance.Content = "UL";
            }
            if (ImpedanceLine[the_step].Y2 < borderScreen.Margin.Top)
            {
                ImpedanceLine[the_step].Y2 = borderScreen.Margin.Top;
                labelOverloadUnderloadGainOrImpedance.Content = "OL";
            }

            impedanceLinePreviousX = ImpedanceLine[the_step].X2;
            impedanceLinePreviousY = ImpedanceLine[the_step].Y2;

            this.mainGrid.Children.Add(ImpedanceLine[the_step]);
        }

        /// <summary>
        /// Gain is computed as in getTransferFunction for step 1, then saved at step − 1 and drawn
        /// as segment step − 2.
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

            if (bodeAnalyzer.linearVerticalScale)
            {
                gain = ch2Amplitude / ch1Amplitude;

                if (ch2IsReference)
                    gain = 1 / gain;
            }

            // savedGain is written only here and in getTransferFunction's first point. With the
            // gain trace hidden, later points keep their initial value.
            bodeAnalyzer.savedGain[step - 1] = gain;

            SolidColorBrush bodeBrush = new SolidColorBrush(bodeAnalyzer.bodeGainC);
            int the_step = step - 2;
            gainLine[the_step] = new Line();

            //Gain
            gainLine[the_step].Stroke = bodeBrush;
            gainLine[the_step].StrokeThickness = 2;

            //Gain
            gainLine[the_step].X1 = gainLinePreviousX;
            gainLine[the_step].Y1 = gainLinePreviousY;

            double temp = 0;

            if (!bodeAnalyzer.linearSweep)
                temp = (the_step + 1) * bodeAnalyzer.bodeScreenWidth * sweepResolution / 100 + borderScreen.Margin.Left;
            else
                temp = (the_step + 1) * bodeAnalyzer.bodeScreenWidth / sweepResolution + borderScreen.Margin.Left;

            gainLine[the_step].X2 = temp;
            gainLine[the_step].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.gainRange) * (gain - bodeAnalyzer.gainPlotTopScale) + borderScreen.Margin.Top;
            if (gainLine[the_step].Y2 > bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top)
            {
                gainLine[the_step].Y2 = bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top;
                labelOverloadUnderloadGainOrImpedance.Content = "UL";
            }

            if (gainLine[the_step].Y2 < borderScreen.Margin.Top)
            {
                gainLine[the_step].Y2 = borderScreen.Margin.Top;
                labelOverloadUnderloadGainOrImpedance.Content = "OL";
            }

            gainLinePreviousX = gainLine[the_step].X2;
            gainLinePreviousY = gainLine[the_step].Y2;

            this.mainGrid.Children.Add(gainLine[the_step]);
        }

        /// <summary>
        /// Saves the wrapped phase at step − 1, draws segment step − 2, and builds a second segment
        /// that follows the phase without the ±180 wrap.
        /// </summary>
        private void plotPhase()
        {
            // The number of half sampling-rate folds. When it is odd, the alias mirrors the phase,
            // so the sign is flipped back. Example: 10 MHz at 13107200 Hz gives 1.52, truncated to
            // 1, so the sign flips.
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

            bodeAnalyzer.savedPhase[step - 1] = phase_difference;
            double temp = phase_difference;
            // temp is moved by whole turns until it lies within 180° of the previous value.
            // Example: previous 170 and new −175 give temp 185. That keeps the second trace
            // continuous.
            while (previousPhaseDifference - temp < -180)
                temp -= 360;
            while (previousPhaseDifference - temp > 180)
                temp += 360;
            previousPhaseDifference = temp;


            SolidColorBrush phaseBrush = new SolidColorBrush(bodeAnalyzer.bodePhaseC);
            int the_step = step - 2;
            phaseLine[the_step] = new Line();

            phaseLine[the_step].Stroke = phaseBrush;
            phaseLine[the_step].StrokeThickness = 2;

            //Phase
            phaseLine[the_step].X1 = phaseLinePreviousX;
            phaseLine[the_step].Y1 = phaseLinePreviousY;

            double temp2 = 0;
            if (!bodeAnalyzer.linearSweep)
                temp2 = (the_step + 1) * bodeAnalyzer.bodeScreenWidth * sweepResolution / 100 + borderScreen.Margin.Left;
            else
                temp2 = (the_step + 1) * bodeAnalyzer.bodeScreenWidth / sweepResolution + borderScreen.Margin.Left;

            phaseLine[the_step].X2 = temp2;
            phaseLine[the_step].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.phaseRange) *
                (phase_difference - bodeAnalyzer.phasePlotTopScale) + borderScreen.Margin.Top;
            if (phaseLine[the_step].Y2 > bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top)
            {
                phaseLine[the_step].Y2 = bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top;
                labelOverloadUnderloadPhase.Content = "UL";
            }

            if (phaseLine[the_step].Y2 < borderScreen.Margin.Top)
            {
                phaseLine[the_step].Y2 = borderScreen.Margin.Top;
                labelOverloadUnderloadPhase.Content = "OL";
            }

            phaseLinePreviousX = phaseLine[the_step].X2;
            phaseLinePreviousY = phaseLine[the_step].Y2;
            
            
            // With removeNoisePhaseFromThePlot set, the segment is shown only where the saved gain
            // is above −50.
            if(!removeNoisePhaseFromThePlot)
                this.mainGrid.Children.Add(phaseLine[the_step]);
            else if(bodeAnalyzer.savedGain[step-1] > -50)
                this.mainGrid.Children.Add(phaseLine[the_step]);
            
            // The second segment is opaque red (six digits, as ColorConverter reads them) and has
            // its own previous-point fields.
            prirevexLine[the_step] = new Line();

            prirevexLine[the_step].Stroke = new SolidColorBrush(ColorConverter.getColor("#ff0000"));
            prirevexLine[the_step].StrokeThickness = 2;

            //Phase
            prirevexLine[the_step].X1 = prirevexLinePreviousX;
            prirevexLine[the_step].Y1 = prirevexLinePreviousY;

            if (!bodeAnalyzer.linearSweep)
                temp2 = (the_step + 1) * bodeAnalyzer.bodeScreenWidth * sweepResolution / 100 + borderScreen.Margin.Left;
            else
                temp2 = (the_step + 1) * bodeAnalyzer.bodeScreenWidth / sweepResolution + borderScreen.Margin.Left;

            prirevexLine[the_step].X2 = temp2;
            prirevexLine[the_step].Y2 = -(bodeAnalyzer.bodeScreenHeight / bodeAnalyzer.phaseRange) *
                (temp - bodeAnalyzer.phasePlotTopScale) + borderScreen.Margin.Top;
            if (prirevexLine[the_step].Y2 > bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top)
                prirevexLine[the_step].Y2 = bodeAnalyzer.bodeScreenHeight + borderScreen.Margin.Top;
            if(prirevexLine[the_step].Y2 < borderScreen.Margin.Top)
                prirevexLine[the_step].Y2 = borderScreen.Margin.Top;

            prirevexLinePreviousX = prirevexLine[the_step].X2;
            prirevexLinePreviousY = prirevexLine[the_step].Y2;
            
        }

        /// <summary>
        /// Finds the FFT bin of the signal frequency, allowing for aliasing, then takes the largest
        /// magnitude within a window around it. The bin index is stored in maxIndexBin for the
        /// comparing signal, so this must run first.
        /// </summary>
        private void calculateAmplitudeAndPhaseForTheReferenceSignal(double[] signal)
        {
            int fftLength = signal.Length;
            double halfSampleRate = SignalGenerator.samplingRate / 2.0;
            double ratio = ArbitraryGenerator.signalFrequency / halfSampleRate;
            int frequencyIndex;
            int integerPart = (int)ratio;
            double fractionalPart = ratio - integerPart;

            // ratio = f / (fs / 2). An even fold count maps to fraction × N, and an odd one
            // mirrors to N − fraction × N. In the interleaved array that value is the index of the
            // expected bin's real part. Example: fs 1000, f 100, N 1024 give 204, which is bin
            // 102.
            if (integerPart % 2 == 0)//n is even
                frequencyIndex = (int)(fractionalPart * fftLength);
            else
                frequencyIndex = fftLength - (int)(fractionalPart * fftLength);

            // The search window is ± fftLength × maxFrequencyError. Its low end is made even and
            // kept at 4 or more, skipping the DC bin, or at 2 below 2 Hz. The high end stops at
            // fftLength, the positive-frequency half.
            int temp21 = (int)(fftLength * maxFrequencyError);
            int lowRange1 = frequencyIndex - temp21;
            if (lowRange1 % 2 == 1) // we need an even number because of the structure of Fourier Transform index
                lowRange1--;
            if (lowRange1 < 4)
                lowRange1 = 4;

            if (ArbitraryGenerator.signalFrequency < 2)
                lowRange1 = 2; // 2 because we are neglecting the DC bin

            int highRange1 = frequencyIndex + temp21;
            if (highRange1 > fftLength)
                highRange1 = fftLength;
            double[] ch1FFTResult = new double[fftLength];
            double[] FFTData = new double[2 * fftLength];
            int i;
            // The real samples go into even slots with zero imaginary parts, ready for the complex
            // transform.
            for (i = 0; i < 2 * fftLength; i += 2)
            {
                FFTData[i] = signal[i / 2];
                FFTData[i + 1] = 0;
            }

            // The transform works in place on FFTData. Real parts sit at even indexes and
            // imaginary parts at the next odd one.
            fourierTransform.FFT(FFTData, true);

            // The search starts from the low-end bin and keeps the largest magnitude. j ends as
            // the interleaved index of the peak, and ch1FFTResult is indexed by bin number, i / 2.
            int j = lowRange1;
            maxAmplitude = Math.Sqrt(FFTData[j] * FFTData[j] + FFTData[j + 1] * FFTData[j + 1]);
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

            // phase = atan2(imaginary, real) at the peak, in radians.
            phase = Math.Atan2(FFTData[j + 1], FFTData[j]);
            maxIndexBin = j;
        }

        /// <summary>
        /// Transforms the other channel and reads magnitude and phase at maxIndexBin, with no
        /// search of its own. The two channels are compared at the same bin.
        /// </summary>
        private void calculateAmplitudeAndPhaseForTheComparingSignal(double[] signal)
        {
            int fftLength = signal.Length;
            double[] FFTData = new double[2 * fftLength];

            for (int i = 0; i < 2 * fftLength; i += 2)
            {
                FFTData[i] = signal[i / 2];
                FFTData[i + 1] = 0;
            }

            fourierTransform.FFT(FFTData, true);

            
            maxAmplitude = Math.Sqrt(FFTData[maxIndexBin]* FFTData[maxIndexBin] + FFTData[maxIndexBin + 1] * FFTData[maxIndexBin + 1]);
            phase = Math.Atan2(FFTData[maxIndexBin + 1], FFTData[maxIndexBin]);
            
        }

        /// <summary>
        /// Auto-ranges both channels. A clipped record, with any sample at 0 or 255, moves the
        /// range index up. A small one, under 90 codes peak to peak, moves it down to a floor of 5,
        /// or 8 for a reference channel above 100 MHz. After each change a new record is read, and
        /// the loop repeats until both channels are done.
        /// </summary>
        private void adjustRange()
        {
            int ADCvalues = SignalGenerator.memorySize;

            bool ch1done = false;

            bool ch2done = false;

            int ch1PeakPeakValue = 0;

            int ch2PeakPeakValue = 0;

            int max = 0;

            int min = 1000;

            int max1 = 0;

            int min1 = 1000;

            bool done = false;

            bool ch1RangeWasReduced = false;

            bool ch2RangeWasReduced = false;

            // A channel that was reduced and is then clipped is raised once and marked done. That
            // ends any back-and-forth between two ranges.
            while (!done)
            {
                if (ch1done == false)
                {
                    // check if the signal is overunder ranged and adjust the range
                    max = 0;
                    min = 1000;

                    for (int kkkk = 0; kkkk < SignalGenerator.memorySize; kkkk++)
                    {
                        int z = SignalGenerator.data1[kkkk];

                        if (z > max)
                        {
                            max = z;
                        }
                        if (z < min)
                        {
                            min = z;
                        }
                    }
                    ch1PeakPeakValue = max - min;

                    bool ch1RangeWasIncreased = false;
                    // A sample on either edge of the byte range counts as clipped. At the top
                    // index the range cannot rise, and the reduce check decides instead.
                    if ((max == 0) || (min == 0) || (max == byte.MaxValue) || (min == byte.MaxValue))
                    {
                        if (Oscilloscope.ch1VDivIndex < (voltVals.Length - 1))
                        {
                            Oscilloscope.ch1VDivIndex++;
                            ch1RangeWasIncreased = true;
                            if (ch1RangeWasReduced == true)
                            {
                                ch1done = true;
                            }
                        }
                    }
                    if (!ch1RangeWasIncreased)
                    {
                        int limit = 5;
                        if ((ch1IsReference == true) && (ArbitraryGenerator.signalFrequency > 100000000))
                        {
                            limit = 8;
                        }
                        // A lower index gives a finer range, taken only while the record spans
                        // under 90 codes and the index is above the floor.
                        if ((ch1PeakPeakValue < 90) && (Oscilloscope.ch1VDivIndex > limit))
                        {
                            Oscilloscope.ch1VDivIndex--;
                            ch1RangeWasReduced = true;
                        }
                        else
                        {
                            ch1done = true;
                        }
                    }
                }
                if (ch2done == false)
                {
                    // check if the signal is overunder ranged and adjust the range
                    max1 = 0;
                    min1 = 1000;

                    for (int kkkk = 0; kkkk < ADCvalues; kkkk++)
                    {
                        int z1 = SignalGenerator.data2[kkkk];

                        if (z1 > max1)
                        {
                            max1 = z1;
                        }
                        if (z1 < min1)
                        {
                            min1 = z1;
                        }
                    }
                    ch2PeakPeakValue = max1 - min1;

                    bool ch2RangeWasIncreased = false;
                    if ((max1 == 0) || (min1 == 0) || (max1 == byte.MaxValue) || (min1 == byte.MaxValue))
                    {
                        if (Oscilloscope.ch2VDivIndex < (voltVals.Length - 1))
                        {
                            Oscilloscope.ch2VDivIndex++;
                            ch2RangeWasIncreased = true;
                            if (ch2RangeWasReduced == true)
                            {
                                ch2done = true;
                            }
                        }
                    }
                    if (!ch2RangeWasIncreased)
                    {
                        int limit = 5;
                        if ((ch2IsReference == true) && (ArbitraryGenerator.signalFrequency > 100000000))
                        {
                            limit = 8;
                        }
                        if ((ch2PeakPeakValue < 90) && (Oscilloscope.ch2VDivIndex > limit))
                        {
                            Oscilloscope.ch2VDivIndex--;
                            ch2RangeWasReduced = true;
                        }
                        else
                        {
                            ch2done = true;
                        }
                    }
                }

                // Only when either index changed are the new gains sent and a fresh record read,
                // so the next pass tests data taken at the new ranges.
                if ((Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex) || (Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex))
                {
                    Oscilloscope.getCh1USBdataForTheGainSettings();
                    Oscilloscope.getCh2USBdataForTheGainSettings();
                    Oscilloscope.changeGainsAndCalibrate();

                    Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
                    Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;

                    USBDevice.receive();

                    bodeAnalyzer.getHardwareBasedTimingData();
                }

                done = ((ch1done) && (ch2done));
            }
        }

        /// <summary>
        /// Sets the capture timing for the current frequency and publishes the rate in
        /// SignalGenerator.samplingRate. Below the threshold, timing is in software through the
        /// micro timer. Above it, a hardware clock is raised until the signal's alias clears DC and
        /// Nyquist. The previous-value fields make each setting go to the device only when it
        /// changes.
        /// </summary>
        private void adjustSamplingrate()
        {
            bool sendEightSampleClocksBetweenFourDivbool = false;
            int divFourCount = 16;
            double freq = 0.0;
            // Software timing: the sample clock rate is fixed at 30000000, and the divider byte is
            // 18.
            if (ArbitraryGenerator.signalFrequency < bodeAnalyzer.hardbasedTimingFrequencyThresold)
            {
                sendEightSampleClocksBetweenFourDivbool = false;
                divFourCount = 18;
                freq = 30000000;
                if (freq != previousDDSFreq)
                {
                    sendSampleRate(freq);
                }
                USBDevice.getFirstWordByteLSB(2, sendEightSampleClocksBetweenFourDivbool);
                if (sendEightSampleClocksBetweenFourDivbool != previousDivEight)
                {
                    USBDevice.setScope();
                }
                USBDevice.dataOut[1] = (byte)01;
                USBDevice.dataOut[0] = (byte)06;
                USBDevice.dataOut[3] = (byte)divFourCount;
                if (divFourCount != previousDivFour)
                {
                    USBDevice.send();
                }
                SignalGenerator.hardwareBasedTiming = false;
                // fftLength is halved until f × fftLength is 4096 or less. Example: memorySize
                // 8192 and f 1 Hz give 4096 samples at 4096 per second. At 0.1 Hz no halving is
                // needed, and the rate is 819.2.
                fftLength = SignalGenerator.memorySize;
                conversionRate = ArbitraryGenerator.signalFrequency * fftLength;
                while (conversionRate > 4096)
                {
                    fftLength /= 2;
                    conversionRate = ArbitraryGenerator.signalFrequency * fftLength;
                }
                conversionRate = ArbitraryGenerator.signalFrequency * fftLength;
                // Example: a rate of 4096 gives 1e6 / 4096 = 244 after truncation.
                double period = (1000000.0 / conversionRate);
                microTimerInterval = (int)period;
                sampleClock.Interval = microTimerInterval;
                signal1 = new double[fftLength];
                signal2 = new double[fftLength];
            }
            else
            {
                SignalGenerator.hardwareBasedTiming = true;
                // Hardware timing below 100 Hz: rate = memorySize × f / 2^floor(log2 f), with the
                // clock at 32 times that. Example: memorySize 8192 and f 50 give 8192 × 50 / 32 =
                // 12800, and a clock of 409600.
                if (ArbitraryGenerator.signalFrequency < 100)
                {
                    double scalingFrequency = (SignalGenerator.memorySize * ArbitraryGenerator.signalFrequency);
                    // The cast truncates toward zero, so a frequency below 1 Hz gives a negative
                    // count and the division multiplies.
                    int count = (int)Math.Log(ArbitraryGenerator.signalFrequency, 2);
                    scalingFrequency = scalingFrequency / Math.Pow(2, count);
                    sendEightSampleClocksBetweenFourDivbool = true;
                    divFourCount = 18;
                    freq = 32 * scalingFrequency;
                    conversionRate = scalingFrequency;
                }
                else
                {
                    // From 100 Hz up, the clock starts at 13107200 and the loop below raises it.
                    freq = 13107200;
                    nyquist = freq / 2;
                    double rem1 = ArbitraryGenerator.signalFrequency % nyquist;
                    double rem = Math.Abs(nyquist - rem1);
                    double limit = 0.005 * ArbitraryGenerator.signalFrequency;
                    // Raise the rate by 10 % until the signal is more than 0.5 % of its own
                    // frequency away from any multiple of nyquist, so its alias lands neither near
                    // DC nor near Nyquist. For 1 MHz the margin is 5 kHz. The first check uses
                    // nyquist of the 13107200 Hz starting rate.
                    while ((rem1 < limit) || (rem < limit))
                    {
                        freq = 1.1 * freq;
                        nyquist = freq / 2;
                        rem1 = ArbitraryGenerator.signalFrequency % nyquist;
                        rem = Math.Abs(nyquist - rem1);
                    }
                    conversionRate = freq;
                }
                USBDevice.getFirstWordByteLSB(2, sendEightSampleClocksBetweenFourDivbool);
                if (sendEightSampleClocksBetweenFourDivbool != previousDivEight)
                {
                    USBDevice.setScope();
                }
                USBDevice.dataOut[1] = (byte)01;
                USBDevice.dataOut[0] = (byte)06;
                USBDevice.dataOut[3] = (byte)divFourCount;
                if (divFourCount != previousDivFour)
                {
                    USBDevice.send();
                    USBDevice.receive();
                    bodeAnalyzer.getHardwareBasedTimingData();
                }
                // After a rate change, four receives are done before the timing data is read
                // again.
                if (freq != previousDDSFreq)
                {
                    sendSampleRate(freq);
                    USBDevice.receive();
                    USBDevice.receive();
                    USBDevice.receive();
                    USBDevice.receive();
                    bodeAnalyzer.getHardwareBasedTimingData();
                }
                // taking care of the commicartions the afer the resive commmands
                USBDevice.setEndpoints(2, 0x86);
            }
            // These values are compared on the next call, so unchanged settings are not sent
            // again.
            previousDivEight = sendEightSampleClocksBetweenFourDivbool;
            previousDivFour = divFourCount;
            previousDDSFreq = freq;
            // The bin search and the alias fold count read the rate as SignalGenerator.samplingRate
            // (twice nyquist), so it must be set before a record is analysed.
            SignalGenerator.samplingRate = conversionRate;
            // nyquist is half of the rate finally used. The rate-search loop above moved it as it
            // went.
            nyquist = conversionRate / 2;
        }

        /// <summary>
        /// Programs the arbitrary generator's clock for the current frequency. Below the
        /// hardware-timing threshold, a tuning word for 64 times the arbitrary sample rate is sent.
        /// Above it, the samples per cycle are set and the rate goes through bodeAnalyzer.sendfreq.
        /// </summary>
        private void findSamplingRate()
        {
            if (ArbitraryGenerator.signalFrequency < bodeAnalyzer.hardbasedTimingFrequencyThresold)
            {
                // Mode bits 7 to 4 are set to false, true, true, false for the sample-clock path.
                USBDevice.getSecondWordByteMSB(7, false);
                USBDevice.getSecondWordByteMSB(6, true);
                USBDevice.getSecondWordByteMSB(5, true);
                USBDevice.getSecondWordByteMSB(4, false);

                USBDevice.setScope();
                //sending the DDS clock and the reload point clock to the signal generator
                bool dac_ck = false; bool reload = true;

                USBDevice.getFirstWordByteLSB(1, dac_ck);
                USBDevice.getFirstWordByteLSB(0, reload);

                // setScope is sent a second time only when the clock and reload bits differ from
                // the last call.
                if (previousrecylePointClockPolarity != reload || previousreDacCkPolarity != dac_ck)
                {
                    USBDevice.setScope();
                }

                arbSignalPlot.previousEditedSignalSamplingrate = ArbitraryGenerator.arbSamplingFreq;
                previousrecylePointClockPolarity = reload;
                previousreDacCkPolarity = dac_ck;

                // Example: an arbDataSize of 1024 at 10 Hz gives an arbitrary rate of 10230 and a
                // value of 654720, about 5.86 million as a tuning word.
                int hardwareMemorySize = arbSignalPlot.arbDataSize - 1;

                ArbitraryGenerator.arbSamplingFreq = (hardwareMemorySize * ArbitraryGenerator.signalFrequency);

                double ddsControlWord = (64 * ArbitraryGenerator.arbSamplingFreq);
                updateTheDDSFrequency(ddsControlWord);
            }
            else
            {
                // Samples per cycle = round(defaultSamplingFrequency / f), capped at arbDataSize −
                // 1. Example: 1e6 at 3000 Hz gives 333 samples and a rate of 999000.
                double resolutionFull = ArbitraryGenerator.defaultSamplingFrequency;
                long resolution = (long)Math.Round((resolutionFull / ArbitraryGenerator.signalFrequency));

                //resolution can not exceed the digital limit
                if (resolution >= arbSignalPlot.arbDataSize)
                {
                    int hardwareMemorySize = arbSignalPlot.arbDataSize - 1;
                    resolution = hardwareMemorySize;
                }

                ArbitraryGenerator.hardwareMemorySize = (int)resolution;
                ArbitraryGenerator.arbSamplingFreq = ArbitraryGenerator.hardwareMemorySize * ArbitraryGenerator.signalFrequency;

                bodeAnalyzer.sendfreq(ArbitraryGenerator.arbSamplingFreq);
            }
        }

        /// <summary>
        /// Measures the straight-through gain at 10 Hz, at 1500 mV, with both channels on range 7.
        /// The channel-2 to channel-1 amplitude ratio is stored in cal10HzGainStarightThroughPath.
        /// ch1IsReference is left true afterwards.
        /// </summary>
        void getDCCalValues()
        {
            //DC Offset Calibration.
            ch1IsReference = true;
            ArbitraryGenerator.signalFrequency = 10;
            const double signalAmplitude = 1500;
            const double signalBias = 0;
            getAmplitudeAndOffsetOfTheSignal(signalAmplitude, signalBias);
            getSignal();
            Oscilloscope.ch1VDivIndex = 7;
            Oscilloscope.ch2VDivIndex = 7;
            Oscilloscope.getCh1USBdataForTheGainSettings();
            Oscilloscope.getCh2USBdataForTheGainSettings();
            Oscilloscope.changeGainsAndCalibrate();
            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
            bodeAnalyzer.getHardwareBasedTimingData();
            adjustSamplingrate();
            USBDevice.receive();
            bodeAnalyzer.getHardwareBasedTimingData();
            int len = SignalGenerator.memorySize;

            double[] ch1Data = new double[len];
            double[] ch2Data = new double[len];

            // The raw samples minus the bias go to the FFT directly, without the range scaling
            // used during a sweep.
            for (int i = 0; i < len; i++) ch1Data[i] = SignalGenerator.data1[i] - SignalGenerator.bias;
            for (int i = 0; i < len; i++) ch2Data[i] = SignalGenerator.data2[i] - SignalGenerator.bias;

            // The reference is analysed first, because the comparing call reads the bin it stores.
            calculateAmplitudeAndPhaseForTheReferenceSignal(ch1Data);

            ch1Amplitude = maxAmplitude;
            ch1Phase = phase;
            calculateAmplitudeAndPhaseForTheComparingSignal(ch2Data);
            ch2Amplitude = maxAmplitude;
            ch2Phase = phase;
            bodeAnalyzer.cal10HzGainStarightThroughPath = ch2Amplitude / ch1Amplitude;
        }
        /// <summary>
        /// Sweeps log-spaced frequencies from 100 Hz, measures the channel 2 to channel 1 gain and
        /// phase at each one, and saves the table (the frequency analyzer's calibration table, which both windows share).
        /// </summary>
        void getCalValues()
        {
            // Calibration frequencies are log-spaced from 100 Hz, with change = log10(25000) / n.
            // The top point stays below 2.5 MHz. Example: n 10 gives 100, 275, 758, ... up to
            // about 908 kHz.
            double maxTheoriticalSinceWaveFrequenct = 2.5 * 1e6;
            bodeAnalyzer.calValueFrequency[0] = 100;
            double ratio = maxTheoriticalSinceWaveFrequenct / bodeAnalyzer.calValueFrequency[0];
            double change = Math.Log10(ratio) / (bodeAnalyzer.gainCalValues.Length);

            for (int i = 1; i < bodeAnalyzer.gainCalValues.Length; i++)
            {
                double step = i * change;
                double multiplier = Math.Pow(10, step);
                bodeAnalyzer.calValueFrequency[i] = bodeAnalyzer.calValueFrequency[0] * multiplier;
            }

            // A 6000 mV signal with both channels on range 9 is used for the whole table.
            const double signalAmplitude = 6000;
            const double signalBias = 0;
            getAmplitudeAndOffsetOfTheSignal(signalAmplitude, signalBias);

            Oscilloscope.ch1VDivIndex = 9;
            Oscilloscope.ch2VDivIndex = 9;
            Oscilloscope.getCh1USBdataForTheGainSettings();
            Oscilloscope.getCh2USBdataForTheGainSettings();
            Oscilloscope.changeGainsAndCalibrate();
            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
            USBDevice.receive();
            bodeAnalyzer.getHardwareBasedTimingData();


            // Each frequency goes through the same path as a sweep step: generator, sample rate,
            // receive. Then the ratio and phase difference of one record are stored.
            for (int j = 0; j < bodeAnalyzer.gainCalValues.Length; j++)
            {
                ArbitraryGenerator.signalFrequency = bodeAnalyzer.calValueFrequency[j];
                getSignal();

                adjustSamplingrate();
                USBDevice.receive();
                bodeAnalyzer.getHardwareBasedTimingData();
                int len = SignalGenerator.memorySize;
                double[] ch1Data = new double[len];
                double[] ch2Data = new double[len];

                for (int i = 0; i < len; i++) ch1Data[i] = SignalGenerator.data1[i] - SignalGenerator.bias;
                for (int i = 0; i < len; i++) ch2Data[i] = SignalGenerator.data2[i] - SignalGenerator.bias;


                calculateAmplitudeAndPhaseForTheReferenceSignal(ch1Data);

                ch1Amplitude = maxAmplitude;
                ch1Phase = phase;
                calculateAmplitudeAndPhaseForTheComparingSignal(ch2Data);

                ch2Amplitude = maxAmplitude;
                ch2Phase = phase;

                bodeAnalyzer.gainCalValues[j] = ch2Amplitude / ch1Amplitude;
                bodeAnalyzer.phaseCalValues[j] = ch2Phase - ch1Phase;
                // The phase is raised by 2π until it is at least −π. No upper wrap is applied.
                while (bodeAnalyzer.phaseCalValues[j] < -Math.PI)
                {
                    bodeAnalyzer.phaseCalValues[j] = (2.0 * Math.PI) + bodeAnalyzer.phaseCalValues[j];
                }
            }

            bodeAnalyzer.saveCalValues();

        }
        /// <summary>
        /// Runs the 10 Hz check and then the table sweep, with scopeIsbeingcalibrated set
        /// throughout. That flag keeps start, save, load and help out while it runs.
        /// </summary>
        private void calibrateGainAndPhase()
        {
            Oscilloscope.scopeIsbeingcalibrated = true;
            getDCCalValues();
            getCalValues();
            enableControls();
            Oscilloscope.scopeIsbeingcalibrated = false;
            // The calibration changed the generator's amplitude. The user's amplitude and offset
            // are sent again at the end.
            getAmplitudeAndOffsetOfTheSignal(peakToPeakAmplitude, offset);
        }
    }
}
