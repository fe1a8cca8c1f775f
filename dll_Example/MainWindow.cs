/*
 * Runs a bench instrument from a WPF window: most handlers forward a click or a typed value to
 * static members of Generator, Scope, FRA, Pattern and InitializeTheInstrument from the imported
 * instrument library. The constructor disables the main signal and scope entry controls, and
 * calibrate enables them again once it has started the instrument. Text boxes act only on Return.
 * Each one parses its text, checks a fixed range where there is one, and then calls a thin wrapper
 * around the matching library setter, or shows "Invalid entry". Turning on the generator or the
 * scope first turns off the FRA and the pattern generator, and the FRA button turns off the other
 * three. The demo methods fill Generator.signal in place with 14-bit sample codes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using DorroVex;

namespace dll_Example
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Both channel data handlers share this flag, so the first data click in either handler
        /// creates the one timer instance and later clicks skip that step.
        /// </summary>
        bool timerIsStarted = false;

        /// <summary>
        /// Holds that one timer instance. It stays null until a data button is first clicked.
        /// </summary>
        private timer start;

        public MainWindow() 
        {
            InitializeComponent();
            // This call must come after InitializeComponent, which creates the named controls.
            // Until calibrate succeeds, the signal and scope entry controls stay disabled.
            disableFunctions();
        }

        private void calibrate()
        {
            bool calibrationIsBeingDone = SignalGenerator.calibrationIsBeingDone;
            // This assignment replaces the value read from SignalGenerator, so only
            // InitializeTheInstrument.calibrationInProgress decides whether the block below runs.
            calibrationIsBeingDone = InitializeTheInstrument.calibrationInProgress;

            if(!calibrationIsBeingDone)
            {
                // The override flag is set before start is called, so start sees it. Controls are
                // enabled only on this path, so a click while calibration is in progress leaves
                // them as they were.
                InitializeTheInstrument.overRideUSBConnection = true;
                InitializeTheInstrument.start();

                enableFunctions();
            }            
        }

        private void buttonGeneratorOn_Click(object sender, RoutedEventArgs e)
        {
            // The FRA and the pattern generator are turned off before the generator is turned on.
            // Settings are loaded only after the generator is on.
            FRA.turnOffTheFRA();
            Pattern.turnOffThePatternGenerator();

            Generator.turnOnTheGenerator();
            // The settings path is built under the current user's desktop folder, so the same
            // build reads a different file for each Windows user.
            Generator.loadGeneratorSettings(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), @"New folder (6)\twotone_settings1"));
        }

        private void buttonGeneratorOff_Click(object sender, RoutedEventArgs e)
        {
            Generator.turnOffTheGenerator();           
        }


        private void buttonSineWave_Click(object sender, RoutedEventArgs e)
        {
            Generator.generateSine();
        }

        private void buttonPulse_Click(object sender, RoutedEventArgs e)
        {
            Generator.generatePulse();
        }

        private void buttonSquare_Click(object sender, RoutedEventArgs e)
        {
            Generator.generateSquare();            
        }

        /// <summary>
        /// getAmplitude calls this only after its 0.05 to 7.0 range check has passed.
        /// </summary>
        private void changeAmplitude(double amplitude)
        {
            Generator.setAmplitude(amplitude);
        }

        private void changeOffset(double offset)
        {
            Generator.setOffset(offset);
                
        }

        private void changeSignalFrequency(double signalFrequency)
        {
            Generator.setSignalFrequency(signalFrequency);
        }

        /// <summary>
        /// The value arriving here is a whole percentage that has already been checked to lie
        /// between 5 and 95.
        /// </summary>
        private void changeDutyCycle(int dutyCycle)
        {
            Generator.setDutyCycle(dutyCycle);
        }

        private void getContineousSignal()
        {
            Generator.makeTheSignalContinuous();
        }

        private void getSingleCycleSignal()
        {
            Generator.makeTheSignalSingleCycle();
        }

        private void sendOneCycleOfTheSignal()
        {
            Generator.generateOneCycleOfTheSignal();
        }

        private void buttonCalibrate_Click(object sender, RoutedEventArgs e)
        {
            calibrate();
            // The label is made invisible with a transparent brush once calibrate returns, whether
            // or not calibration was actually started.
            labelCalibrationIsTakingPlace.Foreground = Brushes.Transparent;
        }

        private void buttonUpdateSignal_Click(object sender, RoutedEventArgs e)
        {
            // makeADemoSignal only rewrites the elements of Generator.signal. This handler makes
            // no further Generator call after it.
            makeADemoSignal();
        }

        private void textBoxAmplitude_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Return commits the entry. Other keys fall through, so the text box keeps
            // editing normally.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                getAmplitude();
            }
        }

        private void textBoxOffset_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                getOffset();
            }
        }

        private void textBoxSignalFrequency_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                getSignalFrequency();
            }            
        }

        private void getAmplitude()
        {
            double maxAmplitude = 7.00;
            double minAmplitude = 0.050;
            string messageToFlagBadUserEntry = "Invalid entry";

            try
            {
                double amplitude;
                amplitude = System.Convert.ToDouble(textBoxAmplitude.Text);

                if ((amplitude >= minAmplitude) && (amplitude <= maxAmplitude))
                {
                    double amplitudeToUse = amplitude;
                    changeAmplitude(amplitudeToUse);
                }
                else
                {
                    MessageBox.Show(messageToFlagBadUserEntry);
                }
            }
            catch
            {
                MessageBox.Show(messageToFlagBadUserEntry);
            }
        }

        /// <summary>
        /// Follows the amplitude pattern with an inclusive range of -2.0 to 2.0, so negative
        /// entries such as "-1.5" are accepted.
        /// </summary>
        private void getOffset()
        {
            double maxOffset = 2.000;
            double minOffset = -2.000;
            string messageToFlagBadUserEntry = "Invalid entry";

            try
            {
                double offset;
                offset = System.Convert.ToDouble(textBoxOffset.Text);

                if ((offset >= minOffset) && (offset <= maxOffset))
                {
                    double offsetToUse = offset;
                    changeOffset(offsetToUse);
                }
                else
                {
                    MessageBox.Show(messageToFlagBadUserEntry);
                }
            }
            catch
            {
                MessageBox.Show(messageToFlagBadUserEntry);
            }
        }

        /// <summary>
        /// Accepts 0.1 up to 10,000,000 inclusive. Exponent forms parse, so "1e6" becomes 1,000,000
        /// and is applied.
        /// </summary>
        private void getSignalFrequency()
        {
            double maxSignalFrequency = 10000000.0;
            double minSignalFrequency = 0.1;
            string messageToFlagBadUserEntry = "Invalid entry";

            try
            {
                double signalFrequency;
                signalFrequency = System.Convert.ToDouble(textBoxSignalFrequency.Text);

                if ((signalFrequency >= minSignalFrequency) && (signalFrequency <= maxSignalFrequency))
                {
                    double signalFrequencyToUse = signalFrequency;
                    changeSignalFrequency(signalFrequencyToUse);
                }
                else
                {
                    MessageBox.Show(messageToFlagBadUserEntry);
                }
            }
            catch
            {
                MessageBox.Show(messageToFlagBadUserEntry);
            }
        }

        private void textBoxDutyCycle_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                getDutyCycle();
            }            
        }

        /// <summary>
        /// Convert.ToInt16 takes only whole numbers. "50" is applied, "50.5" throws a
        /// FormatException and "40000" throws an OverflowException, and both of those end in the
        /// message. The result is widened to int before the 5 to 95 check.
        /// </summary>
        private void getDutyCycle()
        {
            int maxDutyCycle = 95;
            int minDutyCycle = 5;
            string messageToFlagBadUserEntry = "Invalid entry";

            try
            {
                int dutyCycle;
                dutyCycle = System.Convert.ToInt16(textBoxDutyCycle.Text);

                if ((dutyCycle >= minDutyCycle) && (dutyCycle <= maxDutyCycle))
                {
                    int dutyCycleToUse = dutyCycle;
                    changeDutyCycle(dutyCycleToUse);
                }
                else
                {
                    MessageBox.Show(messageToFlagBadUserEntry);
                }
            }
            catch
            {
                MessageBox.Show(messageToFlagBadUserEntry);
            }
        }

        /// <summary>
        /// Writes one full sine period across Generator.signal as unsigned 14-bit codes. With 2^14
        /// = 16384 levels, the amplitude is 8191 and the midpoint 8192, so a sine of 1 gives 16383
        /// and -1 gives 1, and every sample stays within 1..16383. The angle step is 2π divided by
        /// the buffer length, so sample 0 starts at the midpoint and the wave closes at the
        /// buffer's end for any length. The int cast truncates toward zero.
        /// </summary>
        private void makeADemoSignal ()
        {
            int numberOfBits = 14; 
            int numberOfLevels = (int)Math.Pow(2.0, numberOfBits);
            double angle = 2.0 * Math.PI / Generator.signal.Length;
            double phase = 0.0;
            int amplitudeInBits = numberOfLevels/ 2 - 1;
            int offsetInBits = numberOfLevels / 2;

            for (int j = 0; j < Generator.signal.Length; j++)
            {
                Generator.signal[j] = (int)(amplitudeInBits * Math.Sin(angle * j +
                phase) + offsetInBits);
            }
        }

        /// <summary>
        /// Builds a triangle: samples rise linearly over the on part of the buffer and fall over
        /// the rest. For a 1000-sample buffer, on and off are 500 each and both ramps are 16383/500
        /// = 32.766. Sample 499 is then 16350, sample 500 is 16383 and sample 999 is about 32.
        /// </summary>
        private void makeADemoSignal1()
        {
            int numberOfBits = 14;
            int numberOfLevels = (int)Math.Pow(2.0, numberOfBits);
            double angle = 2.0 * Math.PI / Generator.signal.Length;
            int pulseHeight = numberOfLevels - 1;
            int onDutyCyclePercent = 50;
            // Integer division rounds the on count down, so an odd length puts the extra sample in
            // the falling part: 1001 samples give 500 on and 501 off.
            int numSamplesWhereIsON = onDutyCyclePercent * Generator.signal.Length / 100;
            int numSamplesWhereIsOFF =  Generator.signal.Length - numSamplesWhereIsON;
            double rampUp = 1.0 * pulseHeight / numSamplesWhereIsON;
            double rampDown = 1.0 * pulseHeight / numSamplesWhereIsOFF;
            // tempBit is where the falling line would cross j = 0. It is chosen so that tempBit -
            // j * rampDown equals pulseHeight at j = numSamplesWhereIsON, which joins the two
            // ramps at the peak.
            int tempBit = (int)(pulseHeight + rampDown*numSamplesWhereIsON);

            for (int j = 0; j < Generator.signal.Length; j++)
            {
                if (j < numSamplesWhereIsON)
                Generator.signal[j] = (int)(rampUp * j);
                else
                    Generator.signal[j] = (int)(tempBit - j * rampDown);
                
            }
        }

        /// <summary>
        /// Math.Abs keeps only the magnitude, so "-0.5" sets 0.5. There is no range check, so zero
        /// or very large values go straight to the Scope. Only a parse failure or an exception from
        /// the Scope call shows the message.
        /// </summary>
        private void textBoxCH1VoltPerDiv_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == System.Windows.Input.Key.Return)
            {
                string messageToFlagBadUserEntry = "Invalid entry";

                try
                {
                    double CH1VoltsPerDiv = System.Convert.ToDouble(textBoxCH1VoltPerDiv.Text);
                    double CH1VoltsPerDivToUse = Math.Abs(CH1VoltsPerDiv);                    
                    setCH1VoltPerDiv(CH1VoltsPerDivToUse);
                                      
                }
                catch
                {
                    MessageBox.Show(messageToFlagBadUserEntry);
                }
            }
        }

        private void setCH1VoltPerDiv(double CH1VoltsPerDiv)
        {
            Scope.setCH1VoltsPerDiv(CH1VoltsPerDiv);
        }

        /// <summary>
        /// Handled like channel 1: magnitude only and no range check.
        /// </summary>
        private void textBoxCH2VoltPerDiv_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                string messageToFlagBadUserEntry = "Invalid entry";

                try
                {
                    double CH2VoltsPerDiv = System.Convert.ToDouble(textBoxCH2VoltPerDiv.Text);
                    double CH2VoltsPerDivToUse = Math.Abs(CH2VoltsPerDiv);
                    setCH2VoltPerDiv(CH2VoltsPerDivToUse);

                }
                catch
                {
                    MessageBox.Show(messageToFlagBadUserEntry);
                }
            }
        }

        private void setCH2VoltPerDiv(double CH2VoltsPerDiv)
        {
            Scope.setCH2VoltsPerDiv(CH2VoltsPerDiv);
        }

        /// <summary>
        /// Handled like the volts-per-division boxes: a negative entry becomes positive and no
        /// limits are applied.
        /// </summary>
        private void textBoxTimePerDiv_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                string messageToFlagBadUserEntry = "Invalid entry";

                try
                {
                    double timePerDiv = System.Convert.ToDouble(textBoxTimePerDiv.Text);
                    double timePerDivToUse = Math.Abs(timePerDiv);
                    setTimePerDiv(timePerDivToUse);

                }
                catch
                {
                    MessageBox.Show(messageToFlagBadUserEntry);
                }
            }
        }

        private void setTimePerDiv(double timePerDiv)
        {
            Scope.setTimePerDiv(timePerDiv);
        }

        /// <summary>
        /// Covers seven controls. The duty cycle, position, trigger level and averages boxes, and
        /// all buttons except buttonUpdateSignal, stay usable before calibration.
        /// </summary>
        private void disableFunctions()
        {
            buttonUpdateSignal.IsEnabled = false;
            textBoxAmplitude.IsEnabled = false;
            textBoxOffset.IsEnabled = false;
            textBoxSignalFrequency.IsEnabled = false;
            textBoxCH1VoltPerDiv.IsEnabled = false;
            textBoxCH2VoltPerDiv.IsEnabled = false;
            textBoxTimePerDiv.IsEnabled = false;
        }

        /// <summary>
        /// Mirrors disableFunctions. The two lists must be kept in step so that calibration enables
        /// exactly what the constructor disabled.
        /// </summary>
        private void enableFunctions()
        {
            buttonUpdateSignal.IsEnabled = true;
            textBoxAmplitude.IsEnabled = true;
            textBoxOffset.IsEnabled = true;
            textBoxSignalFrequency.IsEnabled = true;
            textBoxCH1VoltPerDiv.IsEnabled = true;
            textBoxCH2VoltPerDiv.IsEnabled = true;
            textBoxTimePerDiv.IsEnabled = true;
        }

        private void buttonScopeOn_Click(object sender, RoutedEventArgs e)
        {
            FRA.turnOffTheFRA();
            Pattern.turnOffThePatternGenerator();

            // The same ordering as the generator button: the FRA and the pattern generator are
            // turned off before the scope is turned on.
            Scope.turnOnTheOscilloscope();
        }

        private void buttonScopeOff_Click(object sender, RoutedEventArgs e)
        {
            Scope.turnOffTheOscilloscope();
        }

        private void buttonDCcoupleCH1_Click(object sender, RoutedEventArgs e)
        {
            Scope.DCcoupleCH1();
        }

        private void buttonACcoupleCH1_Click(object sender, RoutedEventArgs e)
        {
            Scope.ACcoupleCH1();
        }

        private void buttonDCcoupleCH2_Click(object sender, RoutedEventArgs e)
        {
            Scope.DCcoupleCH2();
        }

        private void buttonACcoupleCH2_Click(object sender, RoutedEventArgs e)
        {
            Scope.ACcoupleCH2();
        }

        private void buttonTriggerOnExternal_Click(object sender, RoutedEventArgs e)
        {
            Scope.triggerOnExternal();
        }

        private void buttonCH1Trigger_Click(object sender, RoutedEventArgs e)
        {
            Scope.triggerOnCH1();
        }

        private void buttonCH2Trigger_Click(object sender, RoutedEventArgs e)
        {
            Scope.triggerOnCH2();
        }

        private void buttonCH1andCH2Trigger_Click(object sender, RoutedEventArgs e)
        {
            Scope.triggerOnCH1AndCH2();
        }

        private void buttonAutoTrigger_Click(object sender, RoutedEventArgs e)
        {
            Scope.autoTrigger();
        }

        private void buttonNormalTrigger_Click(object sender, RoutedEventArgs e)
        {
            Scope.normalTrigger();
        }

        private void buttonSingleTrigger_Click(object sender, RoutedEventArgs e)
        {
            Scope.singleTrigger();
        }

        private void buttonFallingEdgeTrigger_Click(object sender, RoutedEventArgs e)
        {
            Scope.triggerOnFallingEdge();
        }

        private void buttonRisingEdgeTrigger_Click(object sender, RoutedEventArgs e)
        {
            Scope.triggerOnRisingEdge();
        }

        private void buttongetCh1Data_Click(object sender, RoutedEventArgs e)
        {
            
            // Only the first data click in either channel handler creates the timer. Later clicks
            // reuse the flag and leave the stored instance as it is.
            if (!timerIsStarted)
            {
                start = new timer();
                timerIsStarted = true;
            }
            
            double[] dt = new double[512];
            // The 512-element array is replaced by the one getCH1Data returns, so the data's
            // length is whatever the Scope supplies.
            dt = Scope.getCH1Data();
        }

        private void buttongetCh2Data_Click(object sender, RoutedEventArgs e)
        {
            if (!timerIsStarted)
            {
                start = new timer();
                timerIsStarted = true;
            }
            double[] dt = new double[512];
            dt = Scope.getCH2Data();
        }

        private void buttonChangeCh1ProbeTo1_Click(object sender, RoutedEventArgs e)
        {
            // Sets a fixed probe factor of 1.0. No typed value is involved.
            Scope.setCH1Probe(1.0);
        }

        private void buttonChangeCh2ProbeTo1_Click(object sender, RoutedEventArgs e)
        {
            Scope.setCH2Probe(1.0);
        }

        /// <summary>
        /// The position is passed on as typed, with its sign kept. There is no Math.Abs and no
        /// range check, and only a parse failure or a Scope exception shows the message.
        /// </summary>
        private void textBoxCH1Position_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                string messageToFlagBadUserEntry = "Invalid entry";

                try
                {
                    double CH1Offset = System.Convert.ToDouble(textBoxCH1Position.Text);
                    double CH1OffsetToUse = CH1Offset;
                    setCH1Offset(CH1OffsetToUse);

                }
                catch
                {
                    MessageBox.Show(messageToFlagBadUserEntry);
                }
            }
        }

        private void setCH1Offset(double CH1Offset)
        {
            Scope.setCH1Offset(CH1Offset);
        }

        private void textBoxCH2Position_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                string messageToFlagBadUserEntry = "Invalid entry";

                try
                {
                    double CH2Offset = System.Convert.ToDouble(textBoxCH2Position.Text);
                    double CH2OffsetToUse = CH2Offset;
                    setCH2Offset(CH2OffsetToUse);

                }
                catch
                {
                    MessageBox.Show(messageToFlagBadUserEntry);
                }
            }
        }

        private void setCH2Offset(double CH1Offset)
        {
            Scope.setCH2Offset(CH1Offset);
        }

        /// <summary>
        /// The trigger level is parsed like the position boxes and goes to the Scope's threshold
        /// setter unchanged, including negative values.
        /// </summary>
        private void textBoxTriggerLvel_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                string messageToFlagBadUserEntry = "Invalid entry";

                try
                {
                    double triggerLevel = System.Convert.ToDouble(textBoxTriggerLvel.Text);
                    double triggerLevelToUse= triggerLevel;
                    setTriggerLevel(triggerLevelToUse);

                }
                catch
                {
                    MessageBox.Show(messageToFlagBadUserEntry);
                }
            }
        }

        /// <summary>
        /// The limits and the message are set up on every key press, but parsing happens only on
        /// Return. Convert.ToInt16 requires a whole number, and 1 to 256 inclusive is applied, so
        /// "256" passes while "0" or "300" shows the message.
        /// </summary>
        private void textBoxNumberOfAverages_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            int maxNumberOfAverages = 256;
            int minNumberOfAverages = 1;
            string messageToFlagBadUserEntry = "Invalid entry";

            if (e.Key == System.Windows.Input.Key.Return)
            {
                try
                {
                    int numberOfAverages = System.Convert.ToInt16(textBoxNumberOfAverages.Text);

                    if ((numberOfAverages >= minNumberOfAverages) && (numberOfAverages <= maxNumberOfAverages))
                    {
                        int numberOfAveragesToUse = numberOfAverages;
                        changeNumberOfAverages(numberOfAveragesToUse);
                    }
                    else
                    {
                        MessageBox.Show(messageToFlagBadUserEntry);
                    }
                }
                catch
                {
                    MessageBox.Show(messageToFlagBadUserEntry);
                }
            }
        }

        private void changeNumberOfAverages(int numberOfAverages)
        {
            Scope.setNumberOfDataToBeAveraged(numberOfAverages);
        }
        private void setTriggerLevel(double triggerLevel)
        {
            Scope.setTriggerThreshold(triggerLevel);
        }

        /// <summary>
        /// Each measurement button queries the Scope once per click and writes the number into its
        /// label. Convert.ToString formats it with the current culture, and nothing is cached
        /// between clicks.
        /// </summary>
        private void buttonCH1RiseTime_Click(object sender, RoutedEventArgs e)
        {
            double CH1RiseTime = Scope.measureCH1RiseTime();
            labelCH1RiseTime.Content = Convert.ToString(CH1RiseTime);
        }

        private void buttonCH2RiseTime_Click(object sender, RoutedEventArgs e)
        {
            double CH2RiseTime = Scope.measureCH2RiseTime();
            labelCH2RiseTime.Content = Convert.ToString(CH2RiseTime);
        }

        private void buttonCH1Amplitude_Click(object sender, RoutedEventArgs e)
        {
            double CH1Amplitude = Scope.measureCH1Amplitude();
            labelCH1Amplitude.Content = Convert.ToString(CH1Amplitude);
        }

        private void buttonCH2Amplitude_Click(object sender, RoutedEventArgs e)
        {
            double CH2Amplitude = Scope.measureCH2Amplitude();
            labelCH2Amplitude.Content = Convert.ToString(CH2Amplitude);
        }

        private void buttonCH1RMS_Click(object sender, RoutedEventArgs e)
        {
            double CH1RMS = Scope.measureCH1RMS();
            labelCH1RMS.Content = Convert.ToString(CH1RMS);
        }

        private void buttonCH2RMS_Click(object sender, RoutedEventArgs e)
        {
            double CH2RMS = Scope.measureCH2RMS();
            labelCH2RMS.Content = Convert.ToString(CH2RMS);
        }

        /// <summary>
        /// Reads both probe factors and then resets the Scope's trigger counter, so a later trigger
        /// count click counts from this reset.
        /// </summary>
        private void buttonGetFunctions_Click(object sender, RoutedEventArgs e)
        {
            double ch1Probe = Scope.getCH1Probe();
            double ch2Probe = Scope.getCH2Probe();

            Scope.resetTriggerCount();
        }

        private void buttonTrigCount_Click(object sender, RoutedEventArgs e)
        {
            int numberOftriggers = Scope.getTriggerCount();
            labelTrigCount.Content = Convert.ToString(numberOftriggers);
        }

        /// <summary>
        /// Turns off the scope, the generator and the pattern generator before turning the FRA on.
        /// It then applies amplitude 2.0, offset 0.0, both probes at 1.0, relative accuracy 10,
        /// dwell time 10.0 and a log vertical scale. All of these are set before the measurement
        /// call, so the measurement runs with them.
        /// </summary>
        private  void Button_Click(object sender, RoutedEventArgs e)
        {
            Scope.turnOffTheOscilloscope();
            Generator.turnOffTheGenerator();
            Pattern.turnOffThePatternGenerator();

            FRA.turnOnTheFRA();

            FRA.setAmplitude(2.0);
            FRA.setOffset(0.0);
           
            FRA.setCH1Probe(1.0);
            FRA.setCH2Probe(1.0);

            FRA.setRelativeAccuracy(10);
            FRA.setDwelltime(10.0);
            FRA.setVerticalScaleToLog();
            
            double[] gainAndphase = new double[2];
           
            // Element 0 of the returned array is printed as gain and element 1 as phase. The
            // results go only to the console, not to any label in the window.
            gainAndphase = FRA.getGainAndPhaseAtFrequency(2630267.9919);


            Console.WriteLine("gain=" + gainAndphase[0]);
            Console.WriteLine("phase=" + gainAndphase[1]);

        } 

    }
}
