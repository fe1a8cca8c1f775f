/*
 * Runs a frequency sweep one dispatcher-timer tick at a time. start reads and checks the settings,
 * then works out how many points the sweep needs. It sizes the line and saved-value arrays to that
 * count and hooks Each_Tick to the timer, with the dwell time as the interval. Each tick feeds the
 * signal generator and, while a sweep runs and is not paused, calls performProcess. performProcess
 * measures the frequency applied on the previous tick, then picks and applies the next one. The
 * shared step counter indexes the saved arrays and drives the frequency formula until the stop
 * frequency or the array end is passed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using CyUSB;


namespace DorroVex
{
    public partial class bodeAnalyzer : Window
    {








        void start()
        {
            

            if (graphIscomplete)
            {
                // No sweep is started while the oscilloscope is being calibrated.
                if (!Oscilloscope.scopeIsbeingcalibrated)
                {
                    clearScreen();
                    disableControls();

                    step = 0;

                    fault = false;

                    // getTextBoxes may set fault; the sweep is only built when fault stays false.
                    getTextBoxes();

                    if (!fault)
                    {
                        theInputImpedanceHasBeenChecked = false;

                        graphIscomplete = false;
                        
                        frequencySpan = stopFrequency - startingFrequency;
                        // The trace and the markers are placed from plotStartFrequency, the grid and labels from
                        // startingFrequency: unless the normalized log plot is chosen, they start together.
                        if (fitToSizePlot || linearSweep)
                            plotStartFrequency = startingFrequency;

                        // resolution is sweepResolution percent of the span, e.g. a 1000 Hz span
                        // at 3 gives 30 Hz per step.
                        resolution = sweepResolution * frequencySpan / 100d;

                        getGridLines();

                        double theNumberOfStepsRequiredDouble = frequencySpan / resolution;

                        int theNumberOfStepsRequiredInt = (int)theNumberOfStepsRequiredDouble;

                        if (linearSweep)
                        {
                            // In linear mode sweepResolution is taken as the number of intervals,
                            // and resolution becomes the span divided by that count.
                            theNumberOfStepsRequiredInt = (int)sweepResolution;
                            resolution = frequencySpan / theNumberOfStepsRequiredInt;
                        }


                        // Points run from step 0 to the last whole step, plus one more when the
                        // division leaves a remainder, so the stop end is covered: 1000 / 30 =
                        // 33.3 gives 1 + 33 + 1 = 35 points.
                        theNumberOfStepsRequired = 1 + theNumberOfStepsRequiredInt;

                        if (theNumberOfStepsRequiredDouble > theNumberOfStepsRequiredInt)
                        {
                            theNumberOfStepsRequired++;
                        }

                        //these will be used to plot the graph
                        ImpedanceLine = new Line[theNumberOfStepsRequired + 1];
                        gainLine = new Line[theNumberOfStepsRequired + 1];
                        phaseLine = new Line[theNumberOfStepsRequired + 1];
                        prirevexLine = new Line[theNumberOfStepsRequired + 1];

                        // The saved arrays share the extra slot; performProcess writes
                        // savedFrequency[step] and ends the sweep once step reaches
                        // savedGain.Length.
                        savedFrequency = new double[theNumberOfStepsRequired + 1];
                        savedGain = new double[theNumberOfStepsRequired + 1];
                        savedPhase = new double[theNumberOfStepsRequired + 1];
                        savedImpedance = new double[theNumberOfStepsRequired + 1];

                        System.GC.Collect();
                        
                        //timer
                        myDispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)dwellTime);
                        // clearScreen above unhooked Each_Tick; the flag keeps getSignal from hooking it twice.
                        myDispatcherTimer.Tick += new EventHandler(Each_Tick);
                        eackTickTimerIsBuilt = true;
                        myDispatcherTimer.Start();

                        
                    }
                    else
                    {
                        clearScreen();
                    }
                }
            }
            else
            {
                // A sweep is already in progress, so clearing stopPlotting only lets Each_Tick
                // call performProcess again.
                stopPlotting = false;
            }


        }

        private void Each_Tick(object o, EventArgs sender)
        {
            // The generator is fed on every tick, whether or not a sweep is running or paused.
            SignalGenerator.generateData();
            SignalGenerator.generateData();

            if (!graphIscomplete)
            {
                if (!stopPlotting)
                {
                    performProcess();
                    

                }
            }

        }

        void performProcess()
        {
            processIsCompleted = false;

            if (!screenRefreshIsTakingPlace)
            {
                // At step 0 no frequency has been applied yet. From then on, each tick first
                // measures the frequency set on the previous tick, one dwell interval earlier, and
                // only then chooses the next one.
                if (step > 0)
                {
                    adjustRange();

                    // With fault notification off, the input check is skipped and the connections
                    // are taken as proper.
                    if (!notifyFaults)
                    {
                        theInputImpedanceHasBeenChecked = true;
                        theConnectionsAreProper = true;
                    }

                    if (!theInputImpedanceHasBeenChecked)
                    {
                        if (!calibrationWindow.setUpIsForDemo)
                        {
                            checkForInputImpedance();
                        }
                        else
                        {
                            theConnectionsAreProper = true;
                        }
                    }
                   

                    

                    if (theConnectionsAreProper)
                    {
                        getTransferFunction();
                    }

                }

                double theFrequency = 0;

                if (linearSweep)
                {
                    theFrequency = startingFrequency + step * resolution;
                }
                else
                {
                    // Each log step advances sweepResolution percent of the decades between start
                    // and stop. For 10 Hz to 10 kHz (3 decades) at 10, step 5 gives 10 × 10^(5 ×
                    // 0.3) ≈ 316 Hz.
                    double divisionRatio = stopFrequency / startingFrequency;
                    double fracDecrease = Math.Log10(divisionRatio);
                    double stepFracDecrease = step * (fracDecrease * sweepResolution / 100d);
                    double pow = Math.Pow(10d, stepFracDecrease);
                    if (pow == 0d)
                    {
                        theFrequency = startingFrequency;

                    }
                    else
                    {
                        theFrequency = startingFrequency * pow;
                    }

                    
                    // The first frequency past the stop is pulled back to it once, so the stop end
                    // gets a point. The next step then lies beyond it and ends the sweep.
                    if ((theFrequency > stopFrequency) && !stopFrequencyHasBeenReachedBefore)
                    {
                        theFrequency = stopFrequency;
                        stopFrequencyHasBeenReachedBefore = true;
                    }

                }



                // A point is taken while the frequency is below stop plus 1 Hz and the arrays
                // still have room.
                if (theFrequency - 1d < stopFrequency && step < savedGain.Length)
                {
                    savedFrequency[step] = theFrequency;

                    ArbitraryGenerator.signalFrequency = theFrequency;

                    getSignal();

                    adjustSamplingrate();

                    labelSignalFrequency.Content = String.Format("{0:0.0}", ArbitraryGenerator.signalFrequency);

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

                    setTheOutputOfTheGeneratorTo0();

                    refreshTheGainOrImpedanceAndPhasePlot();

                    processIsCompleted = true;

                    enableControls();
                }
            }
            else
            {
                // While the screen is being refreshed the tick only redraws, and step does not
                // move, so the same frequency is handled on a later tick.
                refreshTheGainOrImpedanceAndPhasePlot();
                processIsCompleted = true;
            }
            

        }






    }
}
