/*
 * Runs a stepped, log-spaced frequency sweep for the VNA window and turns each step's two
 * oscilloscope channels into gain and phase. start checks that no sweep or calibration is running
 * and sizes the per-step arrays. Under software timing it then runs the first step directly;
 * otherwise it starts a dispatcher timer whose Each_Tick calls performProcess. Each performProcess
 * call measures the frequency the previous call issued, through getTransferFunction, and then
 * issues the next one, so step, savedFrequency and the saved gain and phase arrays advance
 * together. Measured steps are drawn as line segments joined through the previous-coordinate
 * fields, or stored for the Smith chart, and the refresh method redraws them from the saved
 * arrays.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.Win32;

namespace DorroVex
{
    public partial class VNA : Window
    {
        /// <summary>
        /// Begins a new sweep only when graphIscomplete is true and the oscilloscope is not being
        /// calibrated. A call while a sweep is still running only clears stopPlotting, which lets
        /// Each_Tick carry on. stopPlot and disableControls run before any sweep state is reset.
        /// </summary>
        void start()
        {
            if (graphIscomplete)
            {
                if (!Oscilloscope.scopeIsbeingcalibrated)
                {
                    stopPlot();
                    disableControls();
                    // step counts the frequencies issued; at 0 the first performProcess call
                    // programs the first frequency without measuring anything.
                    step = 0;
                    // fault is cleared here and read again after getTheLabels; if it is true by
                    // then, no arrays are allocated and the screen is cleared instead of sweeping.
                    fault=false;
                    getTextBoxes();
                    // With fitToSizePlot the log axis starts at the starting frequency; otherwise
                    // it starts at the decade at or below it.
                    if(fitToSizePlot)
                    plotStartFrequency = startingFrequency;
                    else
                    {
                        // Finds the decade by scaling start into [1, 10) and counting the moves.
                        // For 0.035, two multiplications give 3.5, so lessThanOne is 2 and
                        // plotStartFrequency is 0.01. For 2500, three divisions give 2.5, so the
                        // axis starts at 1000. For exactly 1 neither loop runs and the axis starts
                        // at 10^0 = 1.
                        double start = startingFrequency;
                        int lessThanOne = 0, moreThanTen = 0;
                        while (start < 1)
                        {
                            start *= 10;
                            lessThanOne++;
                        }
                        while (start >= 10)
                        {
                            start /= 10;
                            moreThanTen++;
                        }
                        if (lessThanOne > 0)
                            plotStartFrequency = Math.Pow(10, -lessThanOne);
                        else
                            plotStartFrequency = Math.Pow(10, moreThanTen);
                    }
                    
                    getTheLabels();
                    if (fault == false)
                    {
                        graphIscomplete = false;
                        // Span is measured from the axis start, not from the starting frequency,
                        // and resolution is sweepResolution percent of it: span 1000 with
                        // sweepResolution 2 gives resolution 20.
                        frequencySpan = stopFrequency - plotStartFrequency;
                        resolution = sweepResolution * frequencySpan /100;
                        if (!smithChart)
                            getGridLines();
                        else if (ZsmithChart)
                            getSmithChartZ();
                        else
                            getSmithChartY();
                        // noOfSteps reduces to 100 / sweepResolution. For sweepResolution 3 it is
                        // 33.33 and temp is 33; one is added for the starting point and one more
                        // for the fraction, giving 35 steps. Every per-step array below gets one
                        // extra slot, for 36.
                        double noOfSteps = frequencySpan / resolution;
                        int temp = (int)noOfSteps;
                        theNumberOfStepsRequired = 1 + temp;
                        if (noOfSteps > temp)
                            theNumberOfStepsRequired++;

                        // Lines and saved values are indexed by step, so these arrays must exist
                        // before performProcess writes savedFrequency[step].
                        gainLine = new Line[theNumberOfStepsRequired + 1];
                        phaseLine = new Line[theNumberOfStepsRequired + 1];
                        ZLine = new Line[theNumberOfStepsRequired + 1];
                        savedFrequency = new double[theNumberOfStepsRequired + 1];
                        savedGain = new double[theNumberOfStepsRequired + 1];
                        savedPhase = new double[theNumberOfStepsRequired + 1];
                        savedImpedance = new double[theNumberOfStepsRequired + 1];
                        savedImpedanceRealPart = new double[theNumberOfStepsRequired + 1];
                        savedImpedanceImgPart = new double[theNumberOfStepsRequired + 1];
                        // The previous sweep's arrays were just dropped by these assignments;
                        // collecting now reclaims them before sampling starts.
                        GC.Collect();
                        // The timing mode is chosen once, from the starting frequency. Below the
                        // threshold the sample clock drives acquisition, the arbitrary generator
                        // is loaded with a sine and the first step runs at once. Otherwise the
                        // dispatcher timer calls Each_Tick every dwellTime milliseconds, and the
                        // steps run from there.
                        if (startingFrequency < hardbasedTimingFrequencyThresold)
                        {                        
                                USBDevice.getSecondWordByteMSB(7, false);//control input:(RELAY OFF)
                                USBDevice.getSecondWordByteMSB(6, true);//control input:(DC)
                                USBDevice.getSecondWordByteMSB(5, true);//control input:(AC)
                                USBDevice.getSecondWordByteMSB(4, false);//control input:(TO CH1)
                                USBDevice.setScope();
                                SignalGenerator.hardwareBasedTiming = false;
                                sampleClock.Enabled = true;
                                ArbitraryGenerator.hardwareMemorySize = arbSignalPlot.arbDataSize - 1;//memory size description is in the firmware
                                getSine();
                                updateArbpoints();
                                // This path switches to single-packet transfer if it is not
                                // already in that mode, while the hardware-timed path below
                                // switches back to the memory-size transfer.
                                if (!USBDevice.onePacketTransfer)
                                    USBDevice.doOnePacketTransfer();
                                performProcess();
                        }
                        else
                        {
                            SignalGenerator.hardwareBasedTiming = true;
                            sampleClock.Enabled = false;
                            if (USBDevice.onePacketTransfer)
                                USBDevice.doMemorySizeTransfer();//additional transfer for writing memory size for oscilloscope timing
                            // dwellTime is read as milliseconds and truncated to an int, so 12.9
                            // gives a 12 ms tick.
                            myDispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)dwellTime);
                            // stopPlot at the top of start removed the last Tick subscription, so
                            // the timer holds one handler.
                            myDispatcherTimer.Tick += new EventHandler(Each_Tick);
                            myDispatcherTimer.Start();
                            eackTickTimerIsBuilt = true;
                        }
                    }
                    else
                        clearScreen();
                }
            }
            else
            {
                stopPlotting = false;
            }
        }

        /// <summary>
        /// Runs on the dispatcher thread once per tick. Data are received and unpacked on every
        /// tick, but the next step runs only while the sweep is unfinished and not stopped, and
        /// only once processIsCompleted shows the previous step has returned.
        /// </summary>
        private void Each_Tick(object o, System.EventArgs sender)
        {            
            USBDevice.receive();
            getHardwareBasedTimingData();                        
                if (!graphIscomplete && !stopPlotting)
                    if(processIsCompleted)
                    performProcess();
        }
        void performProcess()
        {
            // Cleared on entry so Each_Tick does not start another step. It is set true again
            // after a frequency is issued or after a refresh, but not when the sweep ends.
            processIsCompleted = false;
            // While a screen refresh is flagged no step is taken; the plot is redrawn and
            // processIsCompleted is set, so the next tick tries again with the same step.
            if (screenRefreshIsTakingPlace == false)
            {
                // Each call first measures the frequency issued by the previous call
                // (savedFrequency[step - 1]) and then issues the next. At step 0 nothing has been
                // generated yet, so nothing is measured.
                if (step > 0)
                {
                    // ArbitraryGenerator.signalFrequency still holds the previous step's frequency
                    // here, so the range is adjusted for the data about to be measured, and only
                    // in hardware-timed mode.
                    if (ArbitraryGenerator.signalFrequency >= hardbasedTimingFrequencyThresold)//hardware timing
                    adjustRange();
                getTransferFunction();
                }
                    double signalFrequency = 0;
                // Frequencies are spaced evenly on a log scale: f = start * 10^(step *
                // log10(stop/start) * sweepResolution / 100). With start 10, stop 10000 and
                // sweepResolution 10, each step multiplies by 10^0.3, about 1.995, so step 1 is
                // about 19.95 and step 10 is 10000.
                double a = stopFrequency / startingFrequency;
                double log = Math.Log10(a);
                double exponent = step*(log*sweepResolution/100);                
                double difference = Math.Pow(10, exponent);
                if (difference == 0)
                    signalFrequency = startingFrequency;
                else
                    signalFrequency = startingFrequency * difference;
                // The first step that overshoots is pulled back to stopFrequency, so the last
                // point sits on it. The flag then lets the following step fail the check below and
                // end the sweep. With sweepResolution 3, step 34 computes start *
                // (stop/start)^1.02 and is clamped, and step 35 ends the sweep, matching the 35
                // steps sized in start.
                if (signalFrequency > stopFrequency && stopFrequencyHasBeenReachedBefore == false)
                {
                    signalFrequency = stopFrequency;
                    stopFrequencyHasBeenReachedBefore = true;
                }

                // The length check ends the sweep rather than writing past the arrays allocated in
                // start.
                if (signalFrequency <= stopFrequency && step < savedGain.Length)
                {
                    // numberOfLines counts the issued frequencies; refreshTheGainAndPhasePlotX
                    // uses it to decide how many saved points to redraw once the sweep is
                    // complete.
                    numberOfLines++;
                    savedFrequency[step] = signalFrequency;
                    // Below the threshold the low-frequency range adjustment runs now, before the
                    // signal is generated. Above it, range adjustment happens in adjustRange on
                    // the next call.
                    if (signalFrequency < hardbasedTimingFrequencyThresold)
                    {
                        ArbitraryGenerator.signalFrequency = signalFrequency;
                        adjustRangeForLowFrequency();
                    }
                    else
                    {
                        labelProgressBar.Content = "";
                        ArbitraryGenerator.signalFrequency = signalFrequency;
                    }                    
                    getSignal();
                    adjustSamplingrate();
                    // The unit checks run from small to large and the last one that holds wins.
                    // 2500 Hz ends in KHz with multiplier 0.001 and shows 2.5000 KHz; 0.0005 stays
                    // in uHz and shows 500.0000 uHz.
                    string units = " uHz";
                    double multiplier = 1000000;
                    if (signalFrequency >= 0.001)
                    {
                        units = " mHz";
                        multiplier = 1000;
                    }
                    if (signalFrequency >= 1)
                    {
                        units = " Hz";
                        multiplier = 1;
                    }
                    if (signalFrequency >= 1000)
                    {
                        units = " KHz";
                        multiplier = 0.001;
                    }
                    if (signalFrequency >= 1000000)
                    {
                        units = " MHz";
                        multiplier = 0.000001;
                    }
                    labelSignalFrequency.Content = String.Format("{0:0.0000}", signalFrequency * multiplier) + units;
                    // After the increment, savedFrequency[step - 1] is the frequency just issued,
                    // which is the index that measurement and plotting use on the next call.
                    step++;
                    processIsCompleted = true;
                    waitFortheSignalToSettle = true;
                }
                else
                {
                    // At the end of the sweep the flag is reset for the next sweep, the generator
                    // output is set to zero, the traces are redrawn from the saved arrays and the
                    // controls are enabled again. With loop on, start is called again; it accepts
                    // the call because graphIscomplete was just set.
                    stopFrequencyHasBeenReachedBefore = false;
                    graphIscomplete = true;
                    setTheOutputOfTheGeneratorTo0();
                    // A sweep on the Smith chart screen is drawn as Smith chart traces.
                    if (smithChart)
                        refreshTheGainAndPhasePlotForSmithChart();
                    else
                        refreshTheGainAndPhasePlot();                    
                    enableControls();
                    if (loop)
                    {
                        getGridLines();
                        start();
                    }
                }
            }
            else
            { 
                refreshTheGainAndPhasePlot();
                processIsCompleted = true;
            }
        }

        //gamma_mag is the magnitude of the reflection coefficient,
        //gamma_deg is the phase of the reflection coefficient in degrees,
        //the result is the impedance (1 + gamma) / (1 - gamma) * Zo
        static Point impedanceFromReflection(double Zo, double gamma_mag, double gamma_deg) 
        {
            const double pi = 3.141592653589793;

            // convert gamma mag, deg to mag, radians
            double gamma_rad = gamma_deg * pi / 180;
            double goreal = gamma_mag * Math.Cos(gamma_rad);
            double goimag = gamma_mag * Math.Sin(gamma_rad);
            double top_real = (1.0 + goreal); // (1 + go)
            double top_imag = (0.0 + goimag);

            double bottom_real = (1.0 - goreal); // (1 - go)
            double bottom_imag = (0.0 - goimag);

            double top_mag = Math.Sqrt(top_real * top_real + top_imag * top_imag);
            double top_phs = Math.Atan2(top_imag, top_real);

            double bottom_mag = Math.Sqrt(bottom_real * bottom_real + bottom_imag * bottom_imag);
            double bottom_phs = Math.Atan2(bottom_imag, bottom_real);

            // Division is done in polar form: the magnitudes are divided and the angles
            // subtracted, then the result is turned back into real and imaginary parts, returned
            // as the X and Y of the Point. With Zo 50 and gamma 0.5 at 0 degrees, (1 + 0.5) / (1 -
            // 0.5) = 3, giving (150, 0). Gamma 0 gives (Zo, 0), and gamma 1 at 180 degrees gives
            // about (0, 0).
            double ratio_mag = top_mag / bottom_mag;
            double ratio_phs = top_phs - bottom_phs;

            double result_mag = ratio_mag * Zo; // (1 + go) / (1 - go) * Zo
            double result_phs = ratio_phs;

            double Za = result_mag * Math.Cos(result_phs);
            double Zb = result_mag * Math.Sin(result_phs);
            return new Point(Za,Zb);
        }

        /// <summary>
        /// Prints the real and imaginary parts of the impedance for the given reflection to the
        /// console; nothing is stored.
        /// </summary>
        void calculateImpedanceFromRefelction(double Zo, double radiusOfGamma, double angleOfGamma)
        {
            Point p = impedanceFromReflection(Zo, radiusOfGamma, angleOfGamma);
            Console.WriteLine("x=" + p.X + "y=" + p.Y);
        }
        /// <summary>
        /// Every measurement goes through getTransferFunctionPrirevexMethod;
        /// getTransferFunctionXMethod has the same structure with a different reflection formula.
        /// </summary>
        void getTransferFunction()
        {
                getTransferFunctionPrirevexMethod();        
        }

        /// <summary>
        /// Turns the two captured channels into amplitude and phase for the step being measured and
        /// rescales channel 2 to channel 1's scale. It reshapes both for reflection measurements.
        /// It then either draws the step (step &gt; 1) or stores the first point and the start
        /// coordinates that every later segment begins from.
        /// </summary>
        void getTransferFunctionPrirevexMethod()
        {
            double[] x1;
            double[] x2;
            if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
            {
                //timing is based on microtimer
                //the data have been already collected in two large arrays
                //no need to collect new set of data for each test frequency change
                x1 = new double[lowFreqFFtLength];
                x2 = new double[lowFreqFFtLength];
                // In this mode x1 and x2 refer to the signal1 and signal2 arrays themselves; the
                // samples are not copied or bias-corrected here.
                x1 = signal1;
                x2 = signal2;
            }
            else
            {
                //timing is based on 12Mhz cycle based clock in the oscilloscope firmware
                //obtain and process only the data for the test frequency that was just generated
                int arraySize = fftLength;
                // Below 10 Hz the full generator memory is analysed instead of fftLength samples.
                // In both cases the bias is subtracted so the samples are centred on zero before
                // analysis.
                if (ArbitraryGenerator.signalFrequency < 10)//arbitrary generator can generate low frequencies
                    arraySize = SignalGenerator.memorySize;
                x1 = new double[arraySize];
                x2 = new double[arraySize];
                for (int i = 0; i < arraySize; i++)
                    x1[i] = SignalGenerator.data1[i] - SignalGenerator.bias;
                for (int i = 0; i < arraySize; i++)
                    x2[i] = SignalGenerator.data2[i] - SignalGenerator.bias;
            }


            // Channel 2's amplitude is brought into channel 1's scale by the ratio of their
            // voltVals entries; for example, 2 over 0.5 multiplies it by 4.
            double cH2vsCh1 = voltVals[Oscilloscope.ch2VDivIndex] / voltVals[Oscilloscope.ch1VDivIndex];

            // Both calculate methods leave their results in maxAmplitude and phase, so each result
            // must be read right after its own call. Channel 2, from data2, is the reference.
            calculateAmplitudeAndPhaseForTheReferenceSignal(x2);
            ch2Amplitude = maxAmplitude * cH2vsCh1;
            ch2Phase = phase;

            calculateAmplitudeAndPhaseForTheComparingSignal(x1);
            ch1Amplitude = maxAmplitude;
            ch1Phase = phase;
            ch2Amplitude = ch2Amplitude / 2; //attenuation by two

            // For ES11 or ES22, channel 1 is replaced by the phasor difference ch1 - ch2, with ch2
            // as the zero-phase reference. temp is |ch1|^2 - 2|ch1||ch2|cos(delta) + |ch2|^2, the
            // squared magnitude by the law of cosines. The angle is the acos of the real part over
            // that magnitude, with its sign taken from the imaginary part.
            if (ES11 == true || ES22 == true)
            {
                double R = ch1Amplitude / ch2Amplitude;
                double temp = (R * R) - 2 * R * Math.Cos(ch1Phase - ch2Phase) + 1;
                temp = temp * ch2Amplitude * ch2Amplitude;
                // Rounding can push temp slightly below zero; it is held at zero so Sqrt does not
                // return NaN, and a zero magnitude gets angle 0 to avoid dividing by it.
                if (temp < 0) { temp = 0; }
                double temp2 = Math.Sqrt(temp);
                double angle;
                if (temp2 == 0) {angle = 0;} 
                else   
                {
                    double Cos = (R * Math.Cos(ch1Phase - ch2Phase) - 1) / (temp2 / ch2Amplitude);
                    // Cos is held in [-1, 1] because rounding can push it just outside, and Acos
                    // would then return NaN. Example: ch1 at 1 and 0 rad with ch2 at 0.5 and 0 rad
                    // give R 2, temp 0.25, magnitude 0.5 and Cos 1, so angle 0.
                    if (Cos > 1.0) { Cos = 1.0; }
                    if (Cos < -1.0) { Cos = -1.0; }
                    angle = Math.Acos(Cos);
                    if (R * Math.Sin(ch1Phase - ch2Phase) < 0) { angle = -angle; }
                }

                ch1Amplitude = temp2;
                ch2Phase = 0;
                ch1Phase = angle;
                
            }
            // Only step 1 measures the first point. It is stored at index 0 and sets the previous
            // coordinates that the segment drawn at step 2 starts from.
            if (step > 1)
            plot();
            else
            {
                // A zero amplitude is replaced by 1 so the ratio and Log10 stay finite.
                if (ch1Amplitude == 0)
                    ch1Amplitude = 1;
                if (ch2Amplitude == 0)
                    ch2Amplitude = 1;
                // Gain in dB: a ratio of 0.5 gives about -6.02.
                double ampl = 20 * Math.Log10(ch1Amplitude / ch2Amplitude);
                savedGain[0] = ampl; 
                double a = stopFrequency / plotStartFrequency;
                double lgHighestFreq = Math.Log10(a);
                double b = startingFrequency / plotStartFrequency;
                double lgStarFreq = Math.Log10(b);
                // X is logarithmic, from plotStartFrequency at the left margin to stopFrequency at
                // screenWidth past it. With axis start 10, stop 10000, starting frequency 20 and
                // width 600, log10(2)/3 * 600 gives about 60.2 pixels right of the margin.
                previousXCoordinate = screenWidth * lgStarFreq / lgHighestFreq + this.borderScreen.Margin.Left;
                // Y puts gainPlotTopScale at the top margin and moves down screenHeight pixels for
                // every gainRange dB. With height 400, range 100 and top 20, -30 dB lands 200
                // pixels below the top; the result is then clamped into the screen.
                gainLinePreviousY = -(screenHeight / gainRange) * (ampl - gainPlotTopScale) + this.borderScreen.Margin.Top;
                if (gainLinePreviousY > screenHeight + this.borderScreen.Margin.Top)
                    gainLinePreviousY = screenHeight + this.borderScreen.Margin.Top;
                if (gainLinePreviousY < this.borderScreen.Margin.Top)
                    gainLinePreviousY = this.borderScreen.Margin.Top;
                // Phase is ch2 minus ch1 in degrees, wrapped into [-180, 180]: -630 degrees
                // becomes -270 and then 90. An odd nyquistNumberOfFolds flips the sign.
                double phs = ch2Phase - ch1Phase;
                phs = 180 * phs / 3.141592653589793;
                while (phs < -180)
                    phs = phs + 360;
                while (phs > 180)
                    phs = phs - 360;
                if (nyquistNumberOfFolds % 2 == 1)
                    phs = -phs;
                savedPhase[0] = phs;
                phaseLinePreviousY = -(screenHeight / phaseRange) * (phs - phasePlotTopScale) + this.borderScreen.Margin.Top;
                if (phaseLinePreviousY > screenHeight + this.borderScreen.Margin.Top)
                    phaseLinePreviousY = screenHeight + this.borderScreen.Margin.Top;
                if (phaseLinePreviousY < this.borderScreen.Margin.Top)
                    phaseLinePreviousY = this.borderScreen.Margin.Top;
                // phs2 is computed the same way as phs and sets prirevexLinePreviousY. That value
                // is clamped between twice the top margin and screenHeight, rather than to the
                // screen bounds used above.
                double phs2 = ch2Phase - ch1Phase;
                phs2 = 180 * phs2 / 3.141592653589793;
                while (phs2 < -180)
                    phs2 = phs2 + 360;
                while (phs2 > 180)
                    phs2 = phs2 - 360;
                if (nyquistNumberOfFolds % 2 == 1)
                    phs2 = -phs2;
                prirevexLinePreviousY = -(screenHeight / phaseRange) * (phs2 - phasePlotTopScale) + this.borderScreen.Margin.Top;
                if (prirevexLinePreviousY < this.borderScreen.Margin.Top + this.borderScreen.Margin.Top)
                    prirevexLinePreviousY = this.borderScreen.Margin.Top + this.borderScreen.Margin.Top;
                if (prirevexLinePreviousY > screenHeight)
                    prirevexLinePreviousY = screenHeight;
            }
        }

        /// <summary>
        /// Follows the same flow as getTransferFunctionPrirevexMethod except in the reflection
        /// branch.
        /// </summary>
        void getTransferFunctionXMethod()
        {
            double[] x1;
            double[] x2;
            if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
            {
                //timing is based on microtimer
                //the data have been already collected in two large arrays
                //no need to collect new set of data for each test frequency change
                x1 = new double[lowFreqFFtLength];
                x2 = new double[lowFreqFFtLength];
                x1 = signal1;
                x2 = signal2;
            }
            else
            {
                //timing is based on 12Mhz cycle based clock in the oscilloscope firmware
                //obtain and process only the data for the test frequency that was just generated
                int arraySize = fftLength;
                if (ArbitraryGenerator.signalFrequency < 10)//arbitrary generator can generate low frequencies
                    arraySize = SignalGenerator.memorySize;
                x1 = new double[arraySize];
                x2 = new double[arraySize];
                for (int i = 0; i < arraySize; i++)
                    x1[i] = SignalGenerator.data1[i] - SignalGenerator.bias;
                for (int i = 0; i < arraySize; i++)
                    x2[i] = SignalGenerator.data2[i] - SignalGenerator.bias;
            }


            double cH2vsCh1 = voltVals[Oscilloscope.ch2VDivIndex] / voltVals[Oscilloscope.ch1VDivIndex];

            calculateAmplitudeAndPhaseForTheReferenceSignal(x2);
            ch2Amplitude = maxAmplitude * cH2vsCh1;
            ch2Phase = phase;

            calculateAmplitudeAndPhaseForTheComparingSignal(x1);
            ch1Amplitude = maxAmplitude;
            ch1Phase = phase;
            ch2Amplitude = ch2Amplitude / 2; //attenuation by two

            // Here D is 2·ch1/ch2 as a phasor at the channels' phase difference. Channel 1 becomes
            // |ch1|·|D - 1| at the angle of D - 1, while ch2 is halved once more and given zero
            // phase. With both amplitudes 0.5 at equal phase, D is 2 and D - 1 is 1, so ch1 stays
            // 0.5 and ch2 becomes 0.25, a gain of about 6.02 dB.
            if (ES11 == true || ES22 == true)
            {
                double temp= 2 * ch1Amplitude / ch2Amplitude ;
                double phaseDifference = (ch1Phase - ch2Phase);
                double dre=temp*Math.Cos(phaseDifference);
                double dim=temp *Math.Sin(phaseDifference);
                double top_real = (dre - 1.0); 
                double top_imag = (0.0 + dim) ;
                 double top_mag = Math.Sqrt(top_real * top_real + top_imag * top_imag);
                double top_phs = Math.Atan2(top_imag, top_real);
                ch2Amplitude = ch2Amplitude / 2; 
                ch2Phase = 0;
                ch1Amplitude = top_mag*ch1Amplitude;
                ch1Phase = top_phs;
            }
            
            if (step > 1)
                plot();
            else
            {
                if (ch1Amplitude == 0)
                    ch1Amplitude = 1;
                if (ch2Amplitude == 0)
                    ch2Amplitude = 1;
                double ampl = 20 * Math.Log10(ch1Amplitude / ch2Amplitude);
                savedGain[0] = ampl; 
                double a = stopFrequency / plotStartFrequency;
                double lgHighestFreq = Math.Log10(a);
                double b = startingFrequency / plotStartFrequency;
                double lgStarFreq = Math.Log10(b);
                previousXCoordinate = screenWidth * lgStarFreq / lgHighestFreq + this.borderScreen.Margin.Left;
                gainLinePreviousY = -(screenHeight / gainRange) * (ampl - gainPlotTopScale) + this.borderScreen.Margin.Top;
                if (gainLinePreviousY > screenHeight + this.borderScreen.Margin.Top)
                    gainLinePreviousY = screenHeight + this.borderScreen.Margin.Top;
                if (gainLinePreviousY < this.borderScreen.Margin.Top)
                    gainLinePreviousY = this.borderScreen.Margin.Top;
                double phs = ch2Phase - ch1Phase;
                phs = 180 * phs / 3.141592653589793;
                while (phs < -180)
                    phs = phs + 360;
                while (phs > 180)
                    phs = phs - 360;
                if (nyquistNumberOfFolds % 2 == 1)
                    phs = -phs;
                savedPhase[0] = phs;
                phaseLinePreviousY = -(screenHeight / phaseRange) * (phs - phasePlotTopScale) + this.borderScreen.Margin.Top;
                if (phaseLinePreviousY > screenHeight + this.borderScreen.Margin.Top)
                    phaseLinePreviousY = screenHeight + this.borderScreen.Margin.Top;                
                if (phaseLinePreviousY < this.borderScreen.Margin.Top)
                    phaseLinePreviousY = this.borderScreen.Margin.Top;
                double phs2 = ch2Phase - ch1Phase;
                phs2 = 180 * phs2 / 3.141592653589793;
                while (phs2 < -180)
                    phs2 = phs2 + 360;
                while (phs2 > 180)
                    phs2 = phs2 - 360;
                if (nyquistNumberOfFolds % 2 == 1)
                    phs2 = -phs2;
                prirevexLinePreviousY = -(screenHeight / phaseRange) * (phs2 - phasePlotTopScale) + this.borderScreen.Margin.Top;
                if (prirevexLinePreviousY < this.borderScreen.Margin.Top + this.borderScreen.Margin.Top)
                    prirevexLinePreviousY = this.borderScreen.Margin.Top + this.borderScreen.Margin.Top;
                if (prirevexLinePreviousY > screenHeight)
                    prirevexLinePreviousY = screenHeight;
            }
        }

        /// <summary>
        /// Chooses between storing the step for the Smith chart and drawing it as gain and phase
        /// segments.
        /// </summary>
        void plot()
        {
            if (smithChart == true)
                smithPlot();
            else            
                regularPlot();
        }
        /// <summary>
        /// On the Smith chart screen a step is stored, not drawn: its gain (dB) and phase
        /// (degrees, wrapped as plotPhase wraps them) and the normalized impedance they give. The
        /// traces are drawn from these by refreshTheGainAndPhasePlotForSmithChart when the sweep
        /// ends. The first point (index 0) was stored by getTransferFunctionPrirevexMethod; its
        /// impedance is found with the second.
        /// </summary>
        void smithPlot()
        {
            if (ch1Amplitude == 0)
                ch1Amplitude = 1;
            if (ch2Amplitude == 0)
                ch2Amplitude = 1;
            savedGain[step - 1] = 20 * Math.Log10(ch1Amplitude / ch2Amplitude);
            double phs = 180 * (ch2Phase - ch1Phase) / Math.PI;
            while (phs < -180)
                phs = phs + 360;
            while (phs > 180)
                phs = phs - 360;
            if (nyquistNumberOfFolds % 2 == 1)
                phs = -phs;
            savedPhase[step - 1] = phs;
            // At step 2, index 0 is filled as well, since the first point stored at step 1 has
            // gain and phase but no impedance; later steps fill only step - 1.
            for (int i = (step == 2) ? 0 : step - 1; i < step; i++)
            {
                // The stored dB and degree values are turned back into a linear ratio and radians:
                // -6.02 dB gives about 0.5 and 90 degrees gives pi/2.
                impedance z = getNormalizedImpedance(Math.Pow(10, savedGain[i] / 20), savedPhase[i] * Math.PI / 180);
                savedImpedanceRealPart[i] = z.realPart;
                savedImpedanceImgPart[i] = z.imgPart;
            }
        }
        void regularPlot()
        {
            try
            {
                // Segment k joins point k to point k + 1, so the segment ending at
                // savedFrequency[step - 1] is number step - 2; step 2 draws segment 0.
                lineNumber = step - 2;                
                double highestFreq = stopFrequency / plotStartFrequency;
                double lgHighestFreq = Math.Log10(highestFreq);
                double nextFreq = savedFrequency[step - 1] / plotStartFrequency;
                double lgTheNextFreq = Math.Log10(nextFreq);
                // Uses the same log mapping as the first point, applied to the frequency measured
                // at this step.
                lineHorizontalCoordinate = screenWidth * lgTheNextFreq / lgHighestFreq + this.borderScreen.Margin.Left;                
                if (removePhaseFromThePlot == false)
                    plotPhase();
                if (removeGainFromThePlot == false)
                    plotAmplitude();
                // Both plot methods read previousXCoordinate as the segment's start, so it moves
                // forward only after both have drawn.
                previousXCoordinate = lineHorizontalCoordinate;
            }
            catch
            {
            }
        }
        void plotAmplitude()
        {
            // Zero amplitudes become 1 so the dB value stays finite. The value is saved before
            // drawing so later redraws can use it.
            if (ch1Amplitude == 0)
                ch1Amplitude = 1;
            if (ch2Amplitude == 0)
                ch2Amplitude = 1;
            double ampl = 20 * Math.Log10(ch1Amplitude / ch2Amplitude);
            savedGain[step - 1] = ampl;
            // The colour follows the measured parameter. The checks run in order, so if several
            // flags are true ES21 wins over ES22, which wins over ES12, and the S11 colour is the
            // default.
            SolidColorBrush brush1 = new SolidColorBrush(gainCS11);
            if (ES12 == true)
                brush1 = new SolidColorBrush(gainCS12);
            if (ES22 == true)
                brush1 = new SolidColorBrush(gainCS22);
            if (ES21 == true)
                brush1 = new SolidColorBrush(gainCS21);
            gainLine[lineNumber] = new Line();
            gainLine[lineNumber].Stroke = brush1;
            gainLine[lineNumber].StrokeThickness = 2;
            gainLine[lineNumber].X1 = previousXCoordinate;
            gainLine[lineNumber].Y1 = gainLinePreviousY;
            gainLine[lineNumber].X2 = lineHorizontalCoordinate;
            // Values below the bottom of the screen are clamped and marked UL, and values above
            // the top are clamped and marked OL. The clamped Y becomes the start of the next
            // segment.
            gainLine[lineNumber].Y2 = -(screenHeight / gainRange) * (ampl - gainPlotTopScale) + this.borderScreen.Margin.Top;
            if (gainLine[lineNumber].Y2 > screenHeight + this.borderScreen.Margin.Top)
            {
                gainLine[lineNumber].Y2 = screenHeight + this.borderScreen.Margin.Top;
                labelOverloadUnderloadGainOrImpedance.Content = "UL";
            }
            if (gainLine[lineNumber].Y2 < this.borderScreen.Margin.Top)
            {
                gainLine[lineNumber].Y2 = this.borderScreen.Margin.Top;
                labelOverloadUnderloadGainOrImpedance.Content = "OL";
            }
            gainLinePreviousY = gainLine[lineNumber].Y2;
            mainGrid.Children.Add(gainLine[lineNumber]); 
        }
        void plotPhase()
        {
            // Degrees are wrapped into [-180, 180] and sign-flipped for an odd fold count, as for
            // the first point.
            double phs = ch2Phase - ch1Phase;
            phs = 180 * phs / 3.141592653589793;
            while (phs < -180)
                phs = phs + 360;
            while (phs > 180)
                phs = phs - 360;
            if (nyquistNumberOfFolds % 2 == 1)
                phs = -phs;
            savedPhase[step - 1] = phs;
            // previousPhaseDifference tracks an unwrapped phase: temp is shifted by whole turns
            // until it lies within 180 degrees of the last value, so a previous 170 and phs -175
            // give temp 185. The segment itself is drawn from the wrapped phs.
            double temp = phs;
            while (previousPhaseDifference - temp < -180)
                temp = temp - 360;
            while (previousPhaseDifference - temp > 180)
                temp = temp + 360;
            previousPhaseDifference = temp;
            SolidColorBrush brush2 = new SolidColorBrush(phaseCS11);
            if (ES12 == true)
                brush2 = new SolidColorBrush(phaseCS12);
            if (ES22 == true)
                brush2 = new SolidColorBrush(phaseCS22);
            if (ES21 == true)
                brush2 = new SolidColorBrush(phaseCS21);
            phaseLine[lineNumber] = new Line();
            phaseLine[lineNumber].Stroke = brush2;
            phaseLine[lineNumber].StrokeThickness = 2;
            phaseLine[lineNumber].X1 = previousXCoordinate;
            phaseLine[lineNumber].Y1 = phaseLinePreviousY;
            phaseLine[lineNumber].X2 = lineHorizontalCoordinate;
            phaseLine[lineNumber].Y2 = -(screenHeight / phaseRange) * (phs - phasePlotTopScale) + this.borderScreen.Margin.Top;
            if (phaseLine[lineNumber].Y2 > screenHeight + this.borderScreen.Margin.Top)
            {
                phaseLine[lineNumber].Y2 = screenHeight + this.borderScreen.Margin.Top;
                labelOverloadUnderloadPhase.Content = "UL";
            }
            if (phaseLine[lineNumber].Y2 < this.borderScreen.Margin.Top)
            {
                phaseLine[lineNumber].Y2 = this.borderScreen.Margin.Top;
                labelOverloadUnderloadPhase.Content = "OL";
            }
            phaseLinePreviousY = phaseLine[lineNumber].Y2;
            // With noise removal on, the phase segment is added only if savedGain at this step is
            // above -50 dB.
            if (removeNoisePhaseFromThePlot == false)
                mainGrid.Children.Add(phaseLine[lineNumber]);
            else if(savedGain[step-1] > -50)
            mainGrid.Children.Add(phaseLine[lineNumber]);
        }
        /// <summary>
        /// For each S-parameter whose flag is set, copies the current sweep's saved gain and phase
        /// into that parameter's arrays. It removes that parameter's earlier lines and hands the
        /// copies to keepTheGainAndPhasePlot with fresh Line arrays; several blocks run if several
        /// flags are true. It then redraws the live trace from savedFrequency, savedGain and
        /// savedPhase, using the same mappings as the step-by-step plot.
        /// </summary>
        void refreshTheGainAndPhasePlotX()
        {
            try
            {
                if (ES11 == true)    //S11Data = ch1Vrms / ch2Vrms;
                {
                    // The values are copied element by element, so the kept trace does not change
                    // when a later sweep assigns new saved arrays.
                    S11 = new double[savedGain.Length];
                    P11 = new double[savedPhase.Length];
                    for (int i = 0; i < savedGain.Length; i++)
                    {
                        S11[i] = savedGain[i];
                        P11[i] = savedPhase[i];
                    }
                    removeS11GainLines();            
                    removeS11PhaseLines();
                    gainLineS11 = new Line[theNumberOfStepsRequired + 1];
                    phaseLineS11 = new Line[theNumberOfStepsRequired + 1];
                    this.keepTheGainAndPhasePlot(S11, P11, s11Gain, s11Phase, gainCS11, phaseCS11, gainLineS11, phaseLineS11);
                }
                if (ES21 == true)    //S21Data = ch2Vrms / ch1Vrms ;
                {
                    S21 = new double[savedGain.Length];
                    P21 = new double[savedPhase.Length];
                    for (int i = 0; i < savedGain.Length; i++)
                    {
                        S21[i] = savedGain[i];
                        P21[i] = savedPhase[i];
                    }
                    removeS21GainLines();
                    removeS21PhaseLines();
                    gainLineS21 = new Line[theNumberOfStepsRequired + 1];
                    phaseLineS21 = new Line[theNumberOfStepsRequired + 1];
                    this.keepTheGainAndPhasePlot(S21, P21, s21Gain, s21Phase, gainCS21, phaseCS21, gainLineS21, phaseLineS21);
                }
                if (ES22 == true)    //S22Data = ch2Vrms / ch1Vrms ;
                {
                    S22 = new double[savedGain.Length];
                    P22 = new double[savedPhase.Length];
                    for (int i = 0; i < savedGain.Length; i++)
                    {
                        S22[i] = savedGain[i];
                        P22[i] = savedPhase[i];
                    }
                    removeS22GainLines();
                    removeS22PhaseLines();
                    gainLineS22 = new Line[theNumberOfStepsRequired + 1];
                    phaseLineS22 = new Line[theNumberOfStepsRequired + 1];
                    this.keepTheGainAndPhasePlot(S22, P22, s22Gain, s22Phase, gainCS22, phaseCS22, gainLineS22, phaseLineS22);
                }
                if (ES12 == true)     //S12Data = ch1Vrms / ch2Vrms ;
                {
                    S12 = new double[savedGain.Length];
                    P12 = new double[savedPhase.Length];
                    for (int i = 0; i < savedGain.Length; i++)
                    {
                        S12[i] = savedGain[i];
                        P12[i] = savedPhase[i];
                    }
                    removeS12GainLines();
                    removeS12PhaseLines();
                    gainLineS12 = new Line[theNumberOfStepsRequired + 1];
                    phaseLineS12 = new Line[theNumberOfStepsRequired + 1];
                    this.keepTheGainAndPhasePlot(S12, P12, s12Gain, s12Phase, gainCS12, phaseCS12, gainLineS12, phaseLineS12);
                }
                labelOverloadUnderloadGainOrImpedance.Content = "";
                labelOverloadUnderloadPhase.Content = "";
                // After the kept traces are handed over, removeLines is called; a loaded reference
                // is then removed and loaded again so it is drawn after that.
                removeLines();
                if (referenceIsLoaded == true)
                {
                    removeRef();
                    loadRef();
                }
                // Colours follow the same flag order as in plotAmplitude and plotPhase.
                SolidColorBrush brushGain = new SolidColorBrush(gainCS11);
                if (ES12 == true)
                    brushGain = new SolidColorBrush(gainCS12);
                if (ES22 == true)
                    brushGain = new SolidColorBrush(gainCS22);
                if (ES21 == true)
                    brushGain = new SolidColorBrush(gainCS21);
                SolidColorBrush brushPhase = new SolidColorBrush(phaseCS11);
                if (ES12 == true)
                    brushPhase = new SolidColorBrush(phaseCS12);
                if (ES22 == true)
                    brushPhase = new SolidColorBrush(phaseCS22);
                if (ES21 == true)
                    brushPhase = new SolidColorBrush(phaseCS21);
                if (savedGain != null)
                {
                    double highestFreq = stopFrequency / plotStartFrequency;
                    double lgHighestFreq = Math.Log10(highestFreq);
                    double firstFreq = startingFrequency / plotStartFrequency;
                    double lgStarFreq = Math.Log10(firstFreq);
                    previousXCoordinate = screenWidth * lgStarFreq / lgHighestFreq + this.borderScreen.Margin.Left;
                    gainLinePreviousY = -(screenHeight / gainRange) * (savedGain[0] - gainPlotTopScale) + this.borderScreen.Margin.Top;
                    if (gainLinePreviousY > screenHeight + this.borderScreen.Margin.Top)
                        gainLinePreviousY = screenHeight + this.borderScreen.Margin.Top;
                    if (gainLinePreviousY < this.borderScreen.Margin.Top)
                        gainLinePreviousY = this.borderScreen.Margin.Top;
                    phaseLinePreviousY = -(screenHeight / phaseRange) * (savedPhase[0] - phasePlotTopScale) + this.borderScreen.Margin.Top;
                    if (phaseLinePreviousY > screenHeight + this.borderScreen.Margin.Top)
                        phaseLinePreviousY = screenHeight + this.borderScreen.Margin.Top;
                    if (phaseLinePreviousY < this.borderScreen.Margin.Top)
                        phaseLinePreviousY = this.borderScreen.Margin.Top;
                    // While sweeping, the redraw covers the points up to step. Once the sweep is
                    // complete it covers numberOfLines points, capped at the array length. With
                    // numberOfLines 35, limit is 36 and i runs from 2 to 35, drawing segments 0 to
                    // 33.
                    int limit = step;
                    if (graphIscomplete)
                    {
                        limit = 1 + numberOfLines;
                        if (savedGain.Length < limit)
                            limit = savedGain.Length;
                    }
                    // Each pass draws segment i - 2 from the previous point to point i - 1. It
                    // clamps both Y values with the UL/OL labels and carries them and the X
                    // forward, just as the per-step plot does.
                    for (int i = 2; i < limit; i++)
                    {
                        lineNumber = i - 2;
                        gainLine[lineNumber] = new Line();
                        gainLine[lineNumber].Stroke = brushGain;
                        gainLine[lineNumber].StrokeThickness = 2;
                        gainLine[lineNumber].X1 = previousXCoordinate;
                        gainLine[lineNumber].Y1 = gainLinePreviousY;
                        double lineHorizontalCoord = 0;
                        highestFreq = stopFrequency / plotStartFrequency;
                        lgHighestFreq = Math.Log10(highestFreq);
                        double nextFreq = savedFrequency[i - 1] / plotStartFrequency;
                        double lgTheNextFreq = Math.Log10(nextFreq);
                        lineHorizontalCoord = screenWidth * lgTheNextFreq / lgHighestFreq + this.borderScreen.Margin.Left;
                        gainLine[lineNumber].X2 = lineHorizontalCoord;
                        gainLine[lineNumber].Y2 = -(screenHeight / gainRange) * (savedGain[i - 1] - gainPlotTopScale) + this.borderScreen.Margin.Top;
                        if (gainLine[lineNumber].Y2 > screenHeight + this.borderScreen.Margin.Top)
                        {
                            gainLine[lineNumber].Y2 = screenHeight + this.borderScreen.Margin.Top;
                            labelOverloadUnderloadGainOrImpedance.Content = "UL";
                        }
                        if (gainLine[lineNumber].Y2 < this.borderScreen.Margin.Top)
                        {
                            gainLine[lineNumber].Y2 = this.borderScreen.Margin.Top;
                            labelOverloadUnderloadGainOrImpedance.Content = "OL";
                        }
                        gainLinePreviousY = gainLine[lineNumber].Y2;
                        phaseLine[lineNumber] = new Line();
                        phaseLine[lineNumber].Stroke = brushPhase;
                        phaseLine[lineNumber].StrokeThickness = 2;
                        phaseLine[lineNumber].X1 = previousXCoordinate;
                        phaseLine[lineNumber].Y1 = phaseLinePreviousY;
                        phaseLine[lineNumber].X2 = lineHorizontalCoord;
                        phaseLine[lineNumber].Y2 = -(screenHeight / phaseRange) * (savedPhase[i - 1] - phasePlotTopScale) + this.borderScreen.Margin.Top;
                        if (phaseLine[lineNumber].Y2 > screenHeight + this.borderScreen.Margin.Top)
                        {
                            phaseLine[lineNumber].Y2 = screenHeight + this.borderScreen.Margin.Top;
                            labelOverloadUnderloadPhase.Content = "UL";
                        }
                        if (phaseLine[lineNumber].Y2 < this.borderScreen.Margin.Top)
                        {
                            phaseLine[lineNumber].Y2 = this.borderScreen.Margin.Top;
                            labelOverloadUnderloadPhase.Content = "OL";
                        }
                        phaseLinePreviousY = phaseLine[lineNumber].Y2;
                        previousXCoordinate = lineHorizontalCoord;//refersh state variables
                        // Phase and gain segments are added under the same removal flags and -50
                        // dB noise rule as the per-step plot.
                        if (removePhaseFromThePlot == false)
                        {
                            if (removeNoisePhaseFromThePlot == false)
                                mainGrid.Children.Add(phaseLine[lineNumber]);
                            else if(savedGain[i-1]>-50)
                                mainGrid.Children.Add(phaseLine[lineNumber]);
                        }
                        if (removeGainFromThePlot == false)
                            mainGrid.Children.Add(gainLine[lineNumber]);
                        // The refresh flag is cleared inside the loop body, so only a redraw that
                        // draws at least one segment clears it.
                        screenRefreshIsTakingPlace = false;
                    }
                }
            }
            catch
            {
            }
        }
    }
}
