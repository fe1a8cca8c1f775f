using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using dctrl;
using CyUSB;


namespace DorviVan
{
    public partial class bodeAnalyzer : Window
    {



        /// <summary>
        /// Locks every setting during a sweep so the parameters cannot change while steps are being
        /// measured.
        /// </summary>
        void disableControls()
        {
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
        }

        /// <summary>
        /// Called when a sweep ends. Setting previousGainRegister to the opposite of gainRegister
        /// makes the next comparison see a change, so the gain register is sent again on the next
        /// sweep.
        /// </summary>
        void enableControls()
        {
            previousGainRegister = !gainRegister;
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
            
            processIsCompleted = true;

        }

        /// <summary>
        /// Each reader sets fault on bad input, and each later reader runs only while fault is
        /// still clear. The first error stops the rest.
        /// </summary>
        void getTextBoxes()
        {
            if (!Menu.TDR)
            {
                getAmplitude();
                if (!fault)
                {
                    getOffset();
                }

            }
            if (!fault)
            {
                getResolution();
            }

            if (!fault)
            {
                getStartFrequency();
            }

            if (!fault)
            {
                getStopFrequency();
            }

            if (!fault)
            {
                getDwelltime();
            }

            if (!fault)
            {
                getSenseResistor();

            }

            if (!fault)
            {
                getFFTResolution();

                // A finer measurement resolution selects a longer FFT; each halving of resolution
                // doubles the length. Example: 15 gives 262144.
                if (measurementResolution < 10d) { fftLength = 524288; }
                else if (measurementResolution < 20d) { fftLength = 262144; }
                else if (measurementResolution < 40d) { fftLength = 131072; }
                else if (measurementResolution < 80d) { fftLength = 65536; }
                else if (measurementResolution < 160d) { fftLength = 32768; }
                else if (measurementResolution < 320d) { fftLength = 16384; }
                else if (measurementResolution < 640d) { fftLength = 8192; }
                else if (measurementResolution < 1300d) { fftLength = 4096; }
                else { fftLength = 2048; }

            }

        }


        private void buttonStartSweep_Click(object sender, RoutedEventArgs e)
        {
            start();
            
        }

        void start()
        {
            

            // A click while a sweep is running does not restart it; it clears stopPlotting so a
            // paused sweep resumes.
            if (graphIscomplete)
            {
                if (!Oscilloscope.scopeIsbeingcalibrated)
                {
                    clearScreen();
                    disableControls();

                    step = 0;

                    fault = false;

                    getTextBoxes();

                    if (!fault)
                    {
                        theInputImpedanceHasBeenChecked = false;

                        graphIscomplete = false;
                        
                        frequencySpan = stopFrequency - startFrequency;

                        // In percent mode the step is a percentage of the span. Example: 1% of a
                        // 9900 Hz span gives 99 Hz steps.
                        resolution = sweepResolution * frequencySpan / 100d;

                        getGridLines();

                        double theNumberOfStepsRequiredDouble = frequencySpan / resolution;

                        int theNumberOfStepsRequiredInt = (int)theNumberOfStepsRequiredDouble;

                        // In steps mode sweepResolution is the number of steps, and the step size
                        // is derived from it. Example: 100 steps over 9900 Hz gives 99 Hz.
                        if (!frequencyIncrementisInPercent)
                        {
                            theNumberOfStepsRequiredInt = (int)sweepResolution;
                            resolution = frequencySpan / theNumberOfStepsRequiredInt;
                        }


                        // One point for the start frequency, plus one more when the span does not
                        // divide evenly so the stop frequency is still reached.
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

                        savedFrequency = new double[theNumberOfStepsRequired + 1];
                        savedGain = new double[theNumberOfStepsRequired + 1];
                        savedPhase = new double[theNumberOfStepsRequired + 1];
                        savedImpedance = new double[theNumberOfStepsRequired + 1];

                        System.GC.Collect();
                        
                        //timer
                        myDispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)dwellTime);
                        // Each start adds another Tick handler to the same timer.
                        myDispatcherTimer.Tick += new EventHandler(Each_Tick);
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
                stopPlotting = false;
            }


        }

        private void Each_Tick(object o, EventArgs sender)
        {
            // The generator is asked for data twice on every tick, before any sweep step runs.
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
                // Step 0 only sets the first frequency. Measurement starts from step 1 and reads
                // the result of the frequency set on the previous tick.
                if (step > 0)
                {
                    adjustRange();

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
                    theFrequency = startFrequency + step * resolution;
                }
                else
                {
                    double divisionRatio = stopFrequency / startFrequency;
                    double fracDecrease = Math.Log10(divisionRatio);
                    // In log mode sweepResolution is a percentage of the total decades per step.
                    // Example: 4 decades at 10% gives 0.4 decades per step.
                    double stepFracDecrease = step * (fracDecrease * sweepResolution / 100d);
                    double pow = Math.Pow(10d, stepFracDecrease);
                    if (pow == 0d)
                    {
                        theFrequency = startFrequency;

                    }
                    else
                    {
                        theFrequency = startFrequency * pow;
                    }

                    
                    // The first log step past the stop frequency is clamped to it once, so the
                    // last point lands exactly on the stop frequency. The following step then ends
                    // the sweep.
                    if ((theFrequency > stopFrequency) && !stopFrequencyHasBeenReachedBefore)
                    {
                        theFrequency = stopFrequency;
                        stopFrequencyHasBeenReachedBefore = true;
                    }

                }



                // The 1 Hz margin keeps rounding from dropping a linear sweep's final point. The
                // length check keeps step inside the saved arrays.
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
                    // the controls are unlocked.
                    setTheOutputOfTheGeneratorTo0();

                    refreshTheGainOrImpedanceAndPhasePlot();

                    processIsCompleted = true;

                    enableControls();
                }
            }
            else
            {
                // While the screen is refreshing, the step is not advanced; only the plot is
                // redrawn.
                refreshTheGainOrImpedanceAndPhasePlot();
                processIsCompleted = true;
            }
            

        }






    }
}
