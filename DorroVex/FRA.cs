using System;
using System.Linq;


namespace DorroVex
{
    /// <summary>
    /// Static facade for the frequency response analyser. All state lives in static fields here and
    /// in bodeAnalyzer, so there is one measurement setup per process and calls are not isolated
    /// from one another.
    /// </summary>
    public class FRA
    {
        // Initialize variables for FRA
        private static int measurementResolution;
        private static double ch1Amplitude;
        private static double ch1Phase;
        private static double ch2Amplitude;
        private static double ch2Phase;

        private static int numberOfSweepFrequencies = 100;
        private static int fftLength = 32768;

        // Set the specified channel as reference
        private static void setCH1AsTheRefrence()
        {
            bodeAnalyzer.ch1IsReference = true;
            bodeAnalyzer.ch2IsReference = false;
        }
        private static void setCH2AsTheRefrence()
        {
            bodeAnalyzer.ch1IsReference = false;
            bodeAnalyzer.ch2IsReference = true;
        }

        // Set the input coupling to be either AC or DC coupling
        public static void setCouplingToDC()
        {
            // Coupling is left untouched while calibration runs. Index 0 and index 2 are the DC
            // and AC entries the oscilloscope uses for both channels.
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                Oscilloscope.acDcIndexCh1 = 0;
                Oscilloscope.acDcIndexCh2 = 0;
                bodeAnalyzer.DCCoupled = true;
                // Bits 4 and 5 of the DC gain register are staged for the two channels, and then
                // setDCGains sends them in a single write.
                USBDevice.getDCGainregister(4, false);
                USBDevice.getDCGainregister(5, false);
                USBDevice.setDCGains();
            }

        }
        public static void setCouplingToAC()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                Oscilloscope.acDcIndexCh1 = 2;
                Oscilloscope.acDcIndexCh2 = 2;
                bodeAnalyzer.DCCoupled = false;
                USBDevice.getDCGainregister(4, true);
                USBDevice.getDCGainregister(5, true);
                USBDevice.setDCGains();
            }

        }

        // Vertical scale options
        /// <summary>
        /// Sets the vertical scale to display the ratio instead of dB.
        /// </summary>
        public static void setVerticalScaleToLinear() // Linear scale
        {
            bodeAnalyzer.linearVerticalScale = true;
        }
        public static void setVerticalScaleToLog() // Dec scale
        {
            bodeAnalyzer.linearVerticalScale = false;
        }

        // Choose linear or decade scale
        /// <summary>
        /// Sets the scale to display linear-scale.
        /// </summary>
        private static void setSweepToLinear()
        {
            bodeAnalyzer.linearSweep = true;
            bodeAnalyzer.sweepResolution = numberOfSweepFrequencies;
        }
        private static void setSweepToLog()
        {
            bodeAnalyzer.linearSweep = false;
            // Keeps the same log versus linear encoding of sweepResolution as
            // setNumberOfSweepFrequencies.
            bodeAnalyzer.sweepResolution = 1.0 / numberOfSweepFrequencies;
        }

        /// <summary>
        /// Sets the specified number of sweep frequencies.
        /// </summary>
        /// <param name="numberOfFrequencies"></param>
        private static void setNumberOfSweepFrequencies(int numberOfFrequencies)
        {
            try
            {
                // Only 2 to 9999 frequencies are accepted, and anything else is ignored. A log
                // sweep stores the reciprocal as sweepResolution, so 100 points gives 0.01, while
                // a linear sweep stores the count itself.
                if ((numberOfFrequencies > 1) && (numberOfFrequencies < 10000))
                {
                    numberOfSweepFrequencies = numberOfFrequencies;
                    if (!bodeAnalyzer.linearSweep)
                    {
                        bodeAnalyzer.sweepResolution = 1.0 / numberOfFrequencies;
                    }
                    else
                    {
                        bodeAnalyzer.sweepResolution = numberOfFrequencies;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Sets the specified relative accuracy.
        /// </summary>
        /// <param name="resolution"></param>
        public static void setRelativeAccuracy(int resolution)
        {
            measurementResolution = resolution;
            // A smaller accuracy number selects a longer capture for each fit. For example, 50
            // gives 65536 samples and 1000 gives 4096. Each step halves the length, and anything
            // of 1300 or more falls to 2048.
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

        // Set the probe factor for each channel.
        public static void setCH1Probe(double value)
        {

                try
                {
                    if (!InitializeTheInstrument.calibrationInProgress)
                    {
                        Oscilloscope.ch1ProbeSetting = value;
                    }
                }
                catch
                { }
            


        }
        public static void setCH2Probe(double value)
        {

                try
                {
                    if (!InitializeTheInstrument.calibrationInProgress)
                    {
                        Oscilloscope.ch2ProbeSetting = value;
                    }
                }
                catch
                { }
         
 
        }


        /// <summary>
        /// Sets the start frequency.
        /// </summary>
        /// <param name="frequency"></param>
        private static void setStartFrequency(double frequency)
        {
            double minfreq = bodeAnalyzer.minFrequency;
            double tempMaxFreq = bodeAnalyzer.stopFrequency - bodeAnalyzer.minFrequency;
            try
            {
                double stop = bodeAnalyzer.stopFrequency;
                // The upper bound on start is stop minus minFrequency, which keeps at least
                // minFrequency between start and stop. The fallback uses the current stop only
                // when stop is within range. Out-of-range values are ignored silently.
                if (stop <= bodeAnalyzer.maxFrequency && stop >= 2.0 * bodeAnalyzer.minFrequency)
                {
                    tempMaxFreq = stop - bodeAnalyzer.minFrequency;
                }
                if (frequency <= tempMaxFreq && frequency >= minfreq)
                {
                    bodeAnalyzer.startingFrequency = frequency;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Sets the frequency at which the measurement stops.
        /// </summary>
        /// <param name="frequency"></param>
        private static void setStopFrequency(double frequency)
        {
            double maxfreq = bodeAnalyzer.maxFrequency;
            double tempMinFreq = bodeAnalyzer.startingFrequency + bodeAnalyzer.minFrequency;
            try
            {
                // Symmetric to the start check: stop must be at least start plus minFrequency and
                // no more than maxFrequency. Rejected values leave the old stop unchanged.
                if (bodeAnalyzer.startingFrequency >= bodeAnalyzer.minFrequency)
                {
                    tempMinFreq = bodeAnalyzer.startingFrequency + bodeAnalyzer.minFrequency;
                }
                if (frequency <= maxfreq && frequency >= tempMinFreq)
                {
                    bodeAnalyzer.stopFrequency = frequency;
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Sets the dwell time: time in milliseconds to wait before each measurement.
        /// </summary>
        /// <param name="time"></param>
        public static void setDwelltime(double time)
        {
            double maxTime = 10000;
            double minTime = 1.0;
            try
            {
                // The dwell time must be between 1 and 10000 ms. Values outside that range are
                // dropped without notice.
                if (time <= maxTime && time >= minTime)
                {
                    bodeAnalyzer.dwellTime = time;
                }
            }
            catch
            { }

        }



        /// <summary>
        /// Sets the signal amplitude.
        /// </summary>
        /// <param name="amplitude"></param>
        public static void setAmplitude(double amplitude)
        {
            double max = bodeAnalyzer.maxSweepAmp;
            double min = bodeAnalyzer.minSweepAmp;
            try
            {
                if (amplitude <= max && amplitude >= min)
                {
                    // Accepted in volts but stored in millivolts. getAmplitude multiplies by 0.001
                    // to undo this, so 0.5 is stored as 500.
                    bodeAnalyzer.peakToPeakAmplitude = amplitude * 1000;
                }
            }
            catch
            { }
        }

        /// Sets the signal offset.
        public static void setOffset(double offset)
        {
            double max = 1.0;
            double min = -1.0;
            try
            {
                if (offset <= max && offset >= min)
                {
                    // The offset is limited to ±1 V and stored in millivolts, so -0.25 becomes
                    // -250.
                    bodeAnalyzer.offset = offset * 1000;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Gets the gain and phase at the specified frequency.
        /// </summary>
        /// <param name="frequency"></param>
        /// <returns></returns>
        public static double[] getGainAndPhaseAtFrequency(double frequency)
        {
            // The order of these steps matters. The stimulus must be set before the sampling rate
            // is adjusted and the capture is received, and the capture must be stitched and ranged
            // before the fit reads SignalGenerator.data1 and data2.
            getSignal(frequency);  // Get the signal at the given frequency
            bodeAnalyzer.adjustSamplingrate(); // Sampling rate calculation for each frequency
            USBDevice.receive(); //Transfer the data from PSoC to C#. These are 2 sets of ADC values.
            bodeAnalyzer.getHardwareBasedTimingData(); // Stitches the data taken continuously
            bodeAnalyzer.adjustRange();
            getTransferFunction();
            // A zero fit on either channel is forced to 1.0 before the ratio is taken. If both are
            // zero the gain reads 0 dB, and if only one is zero the gain is the other amplitude
            // itself and not an error value.
            if (ch1Amplitude == 0.0)
            {
                ch1Amplitude = 1.0; // To avoid division by zero errors.
            }
            if (ch2Amplitude == 0.0)
            {
                ch2Amplitude = 1.0;// To avoid division by zero errors.
            }

                // Gain is 20*log10(ch2/ch1) in dB, so CH1 is always the denominator whatever the
                // reference flags say. Equal amplitudes give 0 dB, and ch2 at half of ch1 gives
                // about -6.02 dB.
                double tempGain = 20 * System.Math.Log10(ch2Amplitude / ch1Amplitude);
                if (bodeAnalyzer.linearVerticalScale)
                {
                    // The linear scale replaces the dB value with the plain ratio, so a value of
                    // 0.5 stands for -6.02 dB.
                    tempGain = ch2Amplitude / ch1Amplitude;
                }
                // Phases are in radians. The CH1 minus CH2 difference is converted to degrees,
                // then wrapped into [-180, 180]. For example, 200 degrees becomes -160.
                double tempPhase = ch1Phase - ch2Phase;
                tempPhase = 180 / System.Math.PI * tempPhase;
                while (tempPhase < -180)
                {
                    tempPhase = tempPhase + 360;
                }
                while (tempPhase > 180)
                {
                    tempPhase = tempPhase - 360;
                }
                double[] TempData = { tempGain, tempPhase };
                return TempData;

        }

        /// <summary>
        /// Gets the refrence channel.
        /// </summary>
        /// <returns></returns>
        private static String getRefrenceChannel()
        {
            if ((bodeAnalyzer.ch1IsReference))
            {
                return "CH1";
            }
            else
            {
                return "CH2";
            }
        }

        /// Returns the input coupling state.
        public static String getCoupling()
        {
            if ((bodeAnalyzer.DCCoupled))
            {
                return "DC";
            }
            else
            {
                return "AC";
            }
        }

        /// <summary>
        /// Gets the vertical scale type.
        /// </summary>
        /// <returns></returns>
        public static String getVerticalScaleType()
        {
            if ((bodeAnalyzer.linearVerticalScale))
            {
                return "Linear";
            }
            else
            {
                return "Log";
            }
        }
        /// <summary>
        /// Gets the sweep scale.
        /// </summary>
        /// <returns></returns>
        private static String getSweepType()
        {
            if ((bodeAnalyzer.linearSweep))
            {
                return "Linear";
            }
            else
            {
                return "Log";
            }
        }

        /// <summary>
        /// Gets the number of frequencies to measure.
        /// </summary>
        /// <returns></returns>
        private static int getNumberOfSweepFrequencies()
        {
            return numberOfSweepFrequencies;
        }
        /// <summary>
        /// Gets the relative accuracy.
        /// </summary>
        /// <returns></returns>
        public static int getRelativeAccuracy()
        {
            return measurementResolution;
        }
        /// <summary>
        /// Returns the set probe value of channel 1.
        /// </summary>
        /// <returns></returns>
        public static double getCH1Probe()
        {
            return (Oscilloscope.ch1ProbeSetting);
        }
        /// <summary>
        /// Returns the set probe value of channel 2.
        /// </summary>
        /// <returns></returns>
        public static double getCH2Probe()
        {
            return (Oscilloscope.ch2ProbeSetting);
        }

        /// <summary>
        /// Returns the start frequency.
        /// </summary>
        /// <returns></returns>
        private static double getStartFrequency()
        {
            return bodeAnalyzer.startingFrequency;
        }
        /// <summary>
        /// Returns the stop frequency.
        /// </summary>
        /// <returns></returns>
        private static double getStopFrequency()
        {
            return bodeAnalyzer.stopFrequency;
        }
        /// <summary>
        /// Returns the dwell time.
        /// </summary>
        /// <returns></returns>
        public static double getDwelltime()
        {
            return (bodeAnalyzer.dwellTime);
        }
        /// <summary>
        /// Returns the signal amplitude.
        /// </summary>
        /// <returns></returns>
        public static double getAmplitude()
        {
            
                    return (0.001 * bodeAnalyzer.peakToPeakAmplitude);
    
        }
        /// <summary>
        /// Returns the signal offset.
        /// </summary>
        /// <returns></returns>
        public static double getOffset()
        {
                        return (0.001 * bodeAnalyzer.offset);
        }

        // Turn the instrument ON
        public static void turnOnTheFRA()
        {
            // The FRA starts only when no other instrument mode is active and calibration is idle.
            // Otherwise the call does nothing.
            if (!Menu.scope && !Menu.spectrum && !Menu.logic && !Menu.pattern && !Menu.logger && !Menu.TDR && !Menu.freqPhase &&
                !Menu.bode && !Menu.VNA && !Menu.mixed && !Menu.lockIn && !Menu.generator && !InitializeTheInstrument.calibrationInProgress)
            {
                InitializeTheInstrument.initializeFRA();
                Menu.bode = true;
            }
        }

        /// <summary>
        /// Turns the instrument OFF
        /// </summary>
        public static void turnOffTheFRA()
        {
            Menu.bode = false;
            // Turning off clears the bode flag and zeroes the device memory size. The call to
            // GC.Collect frees the large capture arrays allocated for each frequency.
            SignalGenerator.hardwareBasedTiming = true;
            USBDevice.doMemorySizeTransfer();//Set memory size to zero.
            GC.Collect();
        }

        /// <summary>
        /// Gets a sine signal of the given frequency.
        /// </summary>
        /// <param name="frequency"></param>
        private static void getSignal(double frequency)
        {
            // Get sine over the full range
            ArbitraryGenerator.signalFrequency = frequency;

            // Above arbFrequencyLimit the dedicated sine generator is used. At or below it, a sine
            // is written into the arbitrary waveform buffer. The hardware is only reconfigured
            // when the mode actually changes.
            if (ArbitraryGenerator.signalFrequency > ArbitraryGenerator.arbFrequencyLimit)
            {
                // Stop the arb generator
                if (bodeAnalyzer.arbGen)
                {
                    // The arb buffer is zeroed and uploaded before the arb generator is disabled,
                    // so it does not keep driving the output alongside the sine generator.
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                    {
                        bodeAnalyzer.stimulatingSignal[i] = 0;
                    }
                    bodeAnalyzer.updateArbpoints();
                    bodeAnalyzer.arbGen = false;
                    // Turn the signal generator on and the arbitrary generator off
                    USBDevice.getSecondWordByteMSB(7, !(bodeAnalyzer.arbGen));
                    USBDevice.getSecondWordByteMSB(6, (bodeAnalyzer.arbGen));
                    USBDevice.getSecondWordByteMSB(5, bodeAnalyzer.arbGen);
                    USBDevice.getSecondWordByteMSB(4, bodeAnalyzer.arbGen);
                    USBDevice.setScope();
                }
                bodeAnalyzer.sendfreq(ArbitraryGenerator.signalFrequency);
            }
            else
            {
                // Start the arb generator
                if (!bodeAnalyzer.arbGen)
                {
                    bodeAnalyzer.arbGen = true;
                    // Turn the signal generator off and the arbitrary generator on
                    USBDevice.getSecondWordByteMSB(7, !(bodeAnalyzer.arbGen));
                    USBDevice.getSecondWordByteMSB(6, !(bodeAnalyzer.arbGen));
                    USBDevice.getSecondWordByteMSB(5, !bodeAnalyzer.arbGen);
                    USBDevice.getSecondWordByteMSB(4, !bodeAnalyzer.arbGen);
                    USBDevice.setScope();
                    USBDevice.getDCGainregister(3, bodeAnalyzer.arbGen);
                    USBDevice.getDCGainregister(6, !(bodeAnalyzer.arbGen));
                    USBDevice.setDCGains();
                }

                // Establish the sampling rate
                bodeAnalyzer.findSamplingRate();

                bodeAnalyzer.getSine();
                bodeAnalyzer.updateArbpoints();
            }
            // This runs in both modes, so the current amplitude and offset (held in millivolts)
            // are reapplied on every frequency step.
            bodeAnalyzer.getAmplitudeAndOffsetOfTheSignal(bodeAnalyzer.peakToPeakAmplitude, bodeAnalyzer.offset);
        }

        // Gets the amplitude and phase of the transmitted and refrence signals.
        private static void getTransferFunction()
        {
            bodeAnalyzer.getCalValuesForEachFrequecy(ArbitraryGenerator.signalFrequency);
            //Calculating the amplitude and phase for both channel signals
            // Subtract bias from data so that sine fitting will be accurate. 
            double[] fNum1;
            double[] fNum2;
            int MemorySize = fftLength;
            // The length chosen by setRelativeAccuracy is handed on to bodeAnalyzer.
            bodeAnalyzer.fftLength = fftLength;
            // Below 10 Hz the fit uses the whole captured memory (SignalGenerator.memorySize)
            // instead of fftLength. Both lengths must fit within data1 and data2, or the loops
            // throw.
            if (ArbitraryGenerator.signalFrequency < 10)
            {
                MemorySize = SignalGenerator.memorySize;
            }
            fNum1 = new double[MemorySize];
            fNum2 = new double[MemorySize];
            for (int i = 0; i < MemorySize; i++)
            {
                fNum1[i] = (SignalGenerator.data1[i] - SignalGenerator.bias);
            }
            for (int i = 0; i < MemorySize; i++)
            {
                fNum2[i] = (SignalGenerator.data2[i] - SignalGenerator.bias);
            }
            // This ratio of the volts-per-division settings brings the CH2 amplitude onto the CH1
            // scale before they are compared. It is taken before the fits, and the fits may leave
            // the indices unchanged.
            double tempGain = bodeAnalyzer.voltVals[Oscilloscope.ch2VDivIndex] / bodeAnalyzer.voltVals[Oscilloscope.ch1VDivIndex];
            bodeAnalyzer.calculateAmplitudeAndPhaseForTheReferenceSignal(fNum1); // also gets values for the comparing channel                            
            // maxAmplitude and phase are shared outputs that the next call overwrites, so CH1's
            // values must be copied here before the comparing-signal fit runs.
            ch1Amplitude = bodeAnalyzer.maxAmplitude;
            ch1Phase = bodeAnalyzer.phase;
            bodeAnalyzer.calculateAmplitudeAndPhaseForTheComparingSignal(fNum2); // Calculates values for the comparing signal                            
            // The CH2 amplitude is corrected by the range ratio and by the per-frequency gain
            // calibration loaded above. A gainCalValue of zero would make this infinite.
            ch2Amplitude = bodeAnalyzer.maxAmplitude * tempGain / bodeAnalyzer.gainCalValue;

            // The probe factors are applied after fitting, so a 10x probe on one channel scales
            // only that side of the gain ratio.
            ch1Amplitude = ch1Amplitude * Oscilloscope.ch1ProbeSetting;
            ch2Amplitude = ch2Amplitude * Oscilloscope.ch2ProbeSetting;
            // Only CH2 gets the calibration phase correction, so the calibration describes the CH2
            // path relative to CH1.
            ch2Phase = bodeAnalyzer.phase - bodeAnalyzer.phaseCalValue;
        }

    }
}
