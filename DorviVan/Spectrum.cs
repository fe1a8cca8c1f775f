using System;
using DorviVan;

namespace DorviVan
{
    public  class Spectrum
    {
        #region spectrum variables

        /// <summary>
        /// The "previous" fields cache the last applied settings so repeated calls with the same
        /// values skip the hardware setup calls.
        /// </summary>
        private static int numberOfMeasurements = 1;
        private static int previousTriggerThreshold = 128;
        private static double ch1Offset = 0.0;
        private static double ch2Offset = 0.0;
        private static double previousCh1Offset = 0.0;
        private static double previousCh2Offset = 0.0;
        private static double ch1PreviousTriggerLevel = 0.0;
        private static double ch2PreviousTriggerLevel = 0.0;
        private static double trigVoltage = 0.0;
        public static int positionChange = 0;
        private static double previousch1VoltagePerDiv = 0;
        private static double previousch2VoltagePerDiv = 0;
        private static double previousch1Probe = 0;
        private static double previousch2Probe = 0;
        private static double previousTime = 0;
        /// <summary>
        /// 1000 matches no real index, so the first call always pushes the setup.
        /// </summary>
        private static int previousCh1ACDCIndex = 1000;
        private static int previousCh2ACDCIndex = 1000;
        private static int previousTriggerIndex = 1000;
        private static double previousch1Offset = 0.0;
        private static double previousch2Offset = 0.0;
        private static int[,] signalTempCh1 = new int[SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];
        private static int[,] signalTempCh2 = new int[SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];
        private static double[] ch1Data = new double[SignalGenerator.numData];
        private static double[] ch2Data = new double[SignalGenerator.numData];
        #endregion

        /// <summary>
        /// Sets the volts per division for ch 1.  This calls a sub-routine that finds the correct volts per division setting from a 
        /// list of voltage values.
        /// </summary>
        /// <param name="ch1VoltagePerDiv">Volts per division in volts</param>
        public static void setCH1VoltsPerDiv(double ch1VoltagePerDiv)
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                double thisValue = ch1VoltagePerDiv;

                // The setting is re-applied when the probe changed even if V/div did not.
                // setCH1Probe relies on this, because it calls this method before updating
                // previousch1Probe.
                if (thisValue != previousch1VoltagePerDiv || Oscilloscope.ch1ProbeSetting != previousch1Probe)
                {
                    // The request is divided by the probe factor so the nearest match is found in
                    // instrument volts. For example, 1 V/div on a x10 probe is looked up as 0.1.
                    ch1VoltagePerDiv /= Oscilloscope.ch1ProbeSetting;
                    double[] voltageDifferences = new double[Oscilloscope.voltPerDivVals.Length];
                    int index = 0;
                    // The search starts at 1, so entry 0 of voltPerDivVals is never chosen.
                    for (int i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                        voltageDifferences[i] = Math.Abs(ch1VoltagePerDiv - Oscilloscope.voltPerDivVals[i]);
                    {
                        double minValue = 1.0E+6;
                        int minIndex = 0;
                        for (int i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                            if (voltageDifferences[i] < minValue) { minValue = voltageDifferences[i]; minIndex = i; }
                        index = minIndex;
                    }
                    Oscilloscope.ch1VDivIndex = index;
                    Oscilloscope.getDllSetUp();
                    // The offset and trigger are pushed again after the range changes, because the
                    // offset scaling depends on ch1RangeInVolts. Then the dB range is recomputed
                    // for the new index.
                    previousch1Offset = double.NaN;
                    setCH1Offset(ch1Offset);
                    Scope.setTriggerThreshold(trigVoltage);
                    getCh1Range();
                }
                // The unscaled request is stored, so setCH1Probe can re-apply it for a new probe.
                previousch1VoltagePerDiv = thisValue;
            }
        }

        /// <summary>
        /// Sets the volts per division for ch 2.  This calls a sub-routine that finds the correct volts per division setting from a 
        /// list of voltage values.
        /// </summary>
        /// <param name="ch2VoltagePerDiv">Volts per division in volts</param>
        public static void setCH2VoltsPerDiv(double ch2VoltagePerDiv)
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                double thisValue = ch2VoltagePerDiv;

                // Also re-run when the probe changed. setCH2Probe depends on previousch2Probe
                // still holding the old value at this point.
                if (thisValue != previousch2VoltagePerDiv || Oscilloscope.ch2ProbeSetting != previousch2Probe)
                {
                    // Converted to instrument volts before the nearest-match search, which skips
                    // entry 0.
                    ch2VoltagePerDiv /= Oscilloscope.ch2ProbeSetting;
                    double[] voltageDifferences = new double[Oscilloscope.voltPerDivVals.Length];
                    int index = 0;
                    for (int i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                        voltageDifferences[i] = Math.Abs(ch2VoltagePerDiv - Oscilloscope.voltPerDivVals[i]);
                    {
                        double minValue = 1.0E+6;
                        int minIndex = 0;
                        for (int i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                            if (voltageDifferences[i] < minValue) { minValue = voltageDifferences[i]; minIndex = i; }
                        index = minIndex;
                    }
                    Oscilloscope.ch2VDivIndex = index;
                    Oscilloscope.getDllSetUp();
                    // The offset and trigger are re-applied because the offset scale depends on
                    // the new range.
                    previousch2Offset = double.NaN;
                    setCH2Offset(ch2Offset);
                    Scope.setTriggerThreshold(trigVoltage);
                    getCh2Range();
                }
                previousch2VoltagePerDiv = thisValue;
            }
        }

        /// <summary>
        /// Sets the time per division.  This calls a sub-routine that finds the correct time per division setting from a list of
        /// time values.
        /// </summary>
        /// <param name="timePerDiv">Time per division</param>
        public static void setTimePerDiv(double timePerDiv)
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                double thisValue = timePerDiv;
                if (thisValue != previousTime)
                {
                    // The table runs from 0.1 to 5.0E+10 in 1-2-5 steps. The chosen value is the
                    // nearest entry by absolute difference, with ties going to the lower index.
                    double[] timeVals = new double[] { 0.1, 0.2, 0.5, 1.0, 2.0, 5.0, 10.0,
         20.0, 50.0, 100.0, 200.0, 500.0, 1000.0, 2000.0, 5000.0, 1.0E+4, 2.0E+4, 5.0E+4,
            1.0E+5, 2.0E+5, 5.0E+5, 1.0E+6, 2.0E+6, 5.0E+6, 1.0E+7, 2.0E+7, 5.0E+7, 1.0E+8, 2.0E+8, 5.0E+8,
            1.0E+9, 2.0E+9, 5.0E+9, 1.0E+10, 2.0E+10, 5.0E+10
            };
                    double[] timeDifferences = new double[timeVals.Length];
                    for (int i = 0; i < timeVals.Length; i++)
                        timeDifferences[i] = Math.Abs(timePerDiv - timeVals[i]);
                    int index = 0;
                    {
                        double minValue = 1.0E+13;
                        int minIndex = 0;
                        for (int i = 0; i < timeVals.Length; i++)
                            if (timeDifferences[i] < minValue) { minValue = timeDifferences[i]; minIndex = i; }
                        index = minIndex;
                    }
                    // Timebase indices are clamped to at least 3, or at least 6 when sl907 is set.
                    // The cap of 27 (5.0E+8 in the table) also applies.
                    int min = 3;
                    if (Menu.sl907) { min = 6; if (index < min) index = min; }
                    // Without the AC-coupled 50-ohm mode, indices below the minimum are also
                    // raised to it.
                    if (!Menu.ACcoupled500PS50Ohms && index < min) index = min;
                    if (index > 27) index = 27;
                    Oscilloscope.timeDivIndex = index;
                    Oscilloscope.getDllSetUp();
                }
                // The unrounded request is stored, so repeating the same request skips the
                // hardware setup.
                previousTime = thisValue;
            }
        }

        /// <summary>
        /// DC couples the amplifier on channel 1.  The default setting is for DC coupling, but this
        /// gives it a chance to switch from AC coupling.
        ///
        /// This routine changes the acdc variables in the Oscilloscope class.  Note that AC coupling is
        /// overwritten when the instrument is calibrated.
        /// </summary>
        public static void DCcoupleCH1()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                // Index 0 is DC and 2 is AC. The starting previous value of 1000 matches neither,
                // so the first call always pushes the setup.
                Oscilloscope.acDcIndexCh1 = 0;
                if (Oscilloscope.acDcIndexCh1 != previousCh1ACDCIndex)
                {
                    Oscilloscope.getDllSetUp();
                }
                previousCh1ACDCIndex = Oscilloscope.acDcIndexCh1;
            }
        }

        /// <summary>
        /// DC couples the amplifier on channel 2.  The default setting is for DC coupling, but this
        /// gives it a chance to switch from AC coupling.
        ///
        /// This routine changes the acdc variables in the Oscilloscope class.  Note that AC coupling is
        /// overwritten when the instrument is calibrated.
        /// </summary>
        public static void DCcoupleCH2()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                Oscilloscope.acDcIndexCh2 = 0;
                if (Oscilloscope.acDcIndexCh2 != previousCh2ACDCIndex)
                {
                    Oscilloscope.getDllSetUp();
                }
                previousCh2ACDCIndex = Oscilloscope.acDcIndexCh2;
            }
        }

        /// <summary>
        /// AC couples the amplifier on channel 1.  The default setting is for DC coupling, so this
        /// function is necessary if you want the instrument to use AC coupling.
        ///
        /// This routine changes the acdc variables in the Oscilloscope class.  Note that AC coupling is
        /// overwritten when the instrument is calibrated.
        /// </summary>
        public static void ACcoupleCH1()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                Oscilloscope.acDcIndexCh1 = 2;
                if (Oscilloscope.acDcIndexCh1 != previousCh1ACDCIndex)
                {
                    Oscilloscope.getDllSetUp();
                }
                previousCh1ACDCIndex = Oscilloscope.acDcIndexCh1;
            }
        }

        /// <summary>
        /// AC couples the amplifier on channel 2.  The default setting is for DC coupling, so this
        /// function is necessary if you want the instrument to use AC coupling.
        ///
        /// This routine changes the acdc variables in the Oscilloscope class.  Note that AC coupling is
        /// overwritten when the instrument is calibrated.
        /// </summary>
        public static void ACcoupleCH2()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                Oscilloscope.acDcIndexCh2 = 2;
                if (Oscilloscope.acDcIndexCh2 != previousCh2ACDCIndex)
                {
                    Oscilloscope.getDllSetUp();
                }
                previousCh2ACDCIndex = Oscilloscope.acDcIndexCh2;
            }
        }

        /// <summary>
        /// Refreshes and gets the spectrum data for ch 1.
        /// </summary>
        /// <returns>Spectrum amplitudes for ch 1</returns>
        public static double[] getCH1Data()
        {
            updateDataForDLL();
            // This returns the same static array instance every time, not a copy.
            return ch1Data;
        }

        /// <summary>
        /// Refreshes and gets the spectrum data for ch 2.
        /// </summary>
        /// <returns>Spectrum amplitudes for ch 2</returns>
        public static double[] getCH2Data()
        {
            updateDataForDLL();
            // This returns the shared static ch2Data array, which is refreshed in place.
            return ch2Data;
        }

        /// <summary>
        /// Gets the amplitude of ch 1 at the specified frequency.
        /// 
        /// Example: Spectrum.setCH1VoltsPerDiv(.01);
        ///          Spectrum.setCH1Offset(0.0);
        ///          double ch1AmplitudeAtFrequency = 
        ///               Spectrum.getCH1AmplitudeAtFrequency(2000.0);
        /// </summary>
        /// <param name="frequency">The frequency of the fundamental harmonic in Hertz</param>
        /// <returns>The current amplitude in dBV</returns>
        public static double getCH1AmplitudeAtFrequency(double frequency)
        {
			double val = 0.0;
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                // A fresh acquisition is used only when dataIsGood is set. Otherwise val stays 0.
                timer.PerformOperation();
                if(SignalGenerator.dataIsGood)
                {
                    int numDataPoints = 16384;
                    SpectrumAnalyzer.ch1dBDiv = 10;
                    // The full-scale reference in dB is 20*log10(65536*sqrt(2)), about 99.03.
                    double matchingVoltage = 20.0*Math.Log10(Math.Pow(2,16)*Math.Sqrt(2));
                    double yShift = SignalGenerator.numData/10;
                    double[] data = new double[numDataPoints];
                    data = SignalGenerator.getFFTDataPointsCh1(numDataPoints);
                    SpectrumAnalyzer.ch1WindowsIndex = 3;// blackman-harris
                    windowFunction.Windows(SpectrumAnalyzer.ch1WindowsIndex, data);
                    calculateAmplitude(data, numDataPoints);
                    // Converts frequency to an FFT bin: N*f/(2*Nyquist), truncated. For example,
                    // Nyquist 50000 Hz and 2000 Hz give 16384*2000/100000 = 327. The frequency
                    // must be below Nyquist, because bins at or above N/2 hold raw samples rather
                    // than magnitudes.
                    int index = (int)((numDataPoints*frequency)/(2*SignalGenerator.Nyquist));
                    // Maps the bin to a screen y position at dBDiv dB per division, with yShift
                    // pixels per division.
                    val = (matchingVoltage - 20.0*Math.Log10(data[index]))/SpectrumAnalyzer.ch1dBDiv*yShift+yShift;
                    // Maps that y position back to dB relative to the channel's dBV range, so the
                    // result matches the value plotted at this bin.
                    val = SpectrumAnalyzer.ch1dBVRange-(val-SignalGenerator.numData/10)*(SpectrumAnalyzer.ch1dBDiv/(SignalGenerator.numData/10));
                }
            }
            // Returns 0.0 during calibration or when the data was not good, which cannot be told
            // apart from a real 0 dBV reading.
            return val;
        }

        /// <summary>
        /// Gets the amplitude of ch 2 at the specified frequency.
        /// 
        /// Example: Spectrum.setCH2VoltsPerDiv(.01);
        ///          Spectrum.setCH2Offset(0.0);
        ///          double ch2AmplitudeAtFrequency = 
        ///               Spectrum.getCH2AmplitudeAtFrequency(2000.0);
        /// </summary>
        /// <param name="frequency">The frequency of the fundamental harmonic in Hertz</param>
        /// <returns>The current amplitude in dBV</returns>
        public static double getCH2AmplitudeAtFrequency(double frequency)
        {
			// Same as the ch 1 version. It returns 0.0 during calibration or when the data is not
			// good.
			double val = 0.0;
			if (InitializeTheInstrument.calibrationInProgress == false)
            {
                timer.PerformOperation();
                if(SignalGenerator.dataIsGood)
                {
                    int numDataPoints = 16384;
                    SpectrumAnalyzer.ch2dBDiv = 10;
                    double matchingVoltage = 20.0*Math.Log10(Math.Pow(2,16)*Math.Sqrt(2));
                    double yShift = SignalGenerator.numData/10;
                    double[] data = new double[numDataPoints];
                    data = SignalGenerator.getFFTDataPointsCh2(numDataPoints);
                    SpectrumAnalyzer.ch2WindowsIndex = 3;// blackman-harris
                    windowFunction.Windows(SpectrumAnalyzer.ch2WindowsIndex, data);
                    calculateAmplitude(data, numDataPoints);
                    // The bin is N*f/(2*Nyquist), truncated. The frequency must stay below
                    // Nyquist.
                    int index = (int)((numDataPoints*frequency)/(2*SignalGenerator.Nyquist));
                    val = (matchingVoltage - 20.0*Math.Log10(data[index]))/SpectrumAnalyzer.ch2dBDiv*yShift+yShift;
                    val = SpectrumAnalyzer.ch2dBVRange-(val-SignalGenerator.numData/10)*(SpectrumAnalyzer.ch2dBDiv/(SignalGenerator.numData/10));
                }
            }
			return val;
        }

        /// <summary>
        /// Sets the probe setting for channel 1.  
        /// 
        /// Example: Spectrum.setCH1Probe(10);
        /// </summary>
        /// <param name="value">10, 100, or 1000</param>
        public static void setCH1Probe(double value)
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                Oscilloscope.ch1ProbeSetting = value;
                if (Oscilloscope.ch1ProbeSetting != previousch1Probe)
                {
                    Oscilloscope.getDllSetUp();
                    setCH1Offset(ch1Offset);
                    // This must run before previousch1Probe is updated below. Otherwise the probe
                    // check inside setCH1VoltsPerDiv would see no change and skip the update.
                    setCH1VoltsPerDiv(previousch1VoltagePerDiv);
                }
                previousch1Probe = Oscilloscope.ch1ProbeSetting;
            }
        }

        /// <summary>
        /// Sets the probe setting for channel 2.
        /// 
        /// Example: Spectrum.setCH2Probe(10);
        /// </summary>
        /// <param name="value">10, 100, or 1000</param>
        public static void setCH2Probe(double value)
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                Oscilloscope.ch2ProbeSetting = value;
                if (Oscilloscope.ch2ProbeSetting != previousch2Probe)
                {
                    Oscilloscope.getDllSetUp();
                    setCH2Offset(ch2Offset);
                    // This must run before previousch2Probe is updated so setCH2VoltsPerDiv
                    // detects the probe change.
                    setCH2VoltsPerDiv(previousch2VoltagePerDiv);
                }
                previousch2Probe = Oscilloscope.ch2ProbeSetting;
            }
        }

        /// <summary>
        /// Sets the offset for Channel 1.  Volts per division is used to
        /// determine what the DC offset is.  If the volts per division changes
        /// you must call this function again to re-adjust the offset.
        /// 
        /// Example: Spectrum.setCH1Offset(-0.5);
        /// </summary>
        /// <param name="value">offset in volts</param>
        public static void setCH1Offset(double value)
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                ch1Offset = value;
                if (ch1Offset != previousch1Offset && InitializeTheInstrument.calibrationInProgress == false)
                {
                    ch1Offset = value;

                    double v2drange = 2;
                    // Gain1 is tested last, so it wins if both gain flags are set.
                    if (Oscilloscope.ch1Gain4)
                        v2drange = 4;
                    if (Oscilloscope.ch1Gain1)
                        v2drange = 1;
                    // Converts volts to a position value. For example, range 1 V, v2drange 2 and
                    // gain factor 1 give A = -0.75, so an offset of -0.5 V gives
                    // 1000*(-0.75)*(-0.5) = 375.
                    double A = -1.5/(Oscilloscope.ch1RangeInVolts*v2drange*Oscilloscope.ch1GainFactor);
                    Oscilloscope.ch1PositionAdustValue = 1000.0*A*ch1Offset;

                    Oscilloscope.changeGainsAndCalibrate();
                    Scope.setTriggerThreshold(trigVoltage);
                }
                // Stored after the update, so repeating the same offset makes no hardware call.
                previousch1Offset = ch1Offset;
            }            
        }

        /// <summary>
        /// Sets the offset for Channel 2.  Volts per division is used to
        /// determine what the DC offset is.  If the volts per division changes
        /// you must call this function again to re-adjust the offset.
        /// 
        /// Example: Spectrum.setCH2Offset(-0.5);
        /// </summary>
        /// <param name="value">offset in volts</param>
        public static void setCH2Offset(double value)
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                ch2Offset = value;
                if (ch2Offset != previousch2Offset && InitializeTheInstrument.calibrationInProgress == false)
                {
                    ch2Offset = value;

                    double v2drange = 2;
                    if (Oscilloscope.ch2Gain4)
                        v2drange = 4;
                    if (Oscilloscope.ch2Gain1)
                        v2drange = 1;
                    // Same scaling as ch 1. Range 1 V, v2drange 2 and gain 1 with an offset of
                    // -0.5 V give 375.
                    double A = -1.5/(Oscilloscope.ch2RangeInVolts*v2drange*Oscilloscope.ch2GainFactor);
                    Oscilloscope.ch2PositionAdustValue = 1000.0*A*ch2Offset;
                    Oscilloscope.changeGainsAndCalibrate();
                    Scope.setTriggerThreshold(trigVoltage);
                }
                previousch2Offset = ch2Offset;
            }
        }

        /// <summary>
        /// Sets the amplitude unit to dBV. The default amplitude unit
		/// is dBV.
		/// 
        /// Example: Spectrum.setAmplitudeUnitTodBV();
        /// </summary>
        public static void setAmplitudeUnitTodBV()
        {
            // Exactly one unit flag is set, and both channel ranges are recomputed so the
            // displayed scale follows the new unit.
            SpectrumAnalyzer.dBVTrue = true;
            SpectrumAnalyzer.dBuTrue = false;
            SpectrumAnalyzer.dBuVTrue = false;
            SpectrumAnalyzer.dBuWTrue = false;
            SpectrumAnalyzer.VRMSTrue = false;
            SpectrumAnalyzer.dBm50True = false;
            SpectrumAnalyzer.dBm600True = false;
            getCh1Range();
            getCh2Range();
        }
        /// <summary>
        /// Sets the amplitude unit to dBu.  
		/// 
        /// Example: Spectrum.setAmplitudeUnitTodBu();
        /// </summary>
        public static void setAmplitudeUnitTodBu()
        {
            SpectrumAnalyzer.dBVTrue = false;
            SpectrumAnalyzer.dBuTrue = true;
            SpectrumAnalyzer.dBuVTrue = false;
            SpectrumAnalyzer.dBuWTrue = false;
            SpectrumAnalyzer.VRMSTrue = false;
            SpectrumAnalyzer.dBm50True = false;
            SpectrumAnalyzer.dBm600True = false;
            getCh1Range();
            getCh2Range();
        }

        /// <summary>
        /// Sets the amplitude unit to dBuV.
		/// 
        /// Example: Spectrum.setAmplitudeUnitTodBuV();
        /// </summary>
        public static void setAmplitudeUnitTodBuV()
        {
            SpectrumAnalyzer.dBVTrue = false;
            SpectrumAnalyzer.dBuTrue = false;
            SpectrumAnalyzer.dBuVTrue = true;
            SpectrumAnalyzer.dBuWTrue = false;
            SpectrumAnalyzer.VRMSTrue = false;
            SpectrumAnalyzer.dBm50True = false;
            SpectrumAnalyzer.dBm600True = false;
            getCh1Range();
            getCh2Range();
        }

        /// <summary>
        /// Sets the amplitude unit to dBuW
		/// 
        /// Example: Spectrum.setAmplitudeUnitTodBuW();
        /// </summary>
        public static void setAmplitudeUnitTodBuW()
        {
            SpectrumAnalyzer.dBVTrue = false;
            SpectrumAnalyzer.dBuTrue = false;
            SpectrumAnalyzer.dBuVTrue = false;
            SpectrumAnalyzer.dBuWTrue = true;
            SpectrumAnalyzer.VRMSTrue = false;
            SpectrumAnalyzer.dBm50True = false;
            SpectrumAnalyzer.dBm600True = false;
            getCh1Range();
            getCh2Range();
        }

        /// <summary>
        /// Sets the amplitude unit to VRMS.
		/// 
        /// Example: Spectrum.setAmplitudeUnitTodBVRMS();
        /// </summary>
        public static void setAmplitudeUnitTodBVRMS()
        {
            SpectrumAnalyzer.dBVTrue = false;
            SpectrumAnalyzer.dBuTrue = false;
            SpectrumAnalyzer.dBuVTrue = false;
            SpectrumAnalyzer.dBuWTrue = false;
            SpectrumAnalyzer.VRMSTrue = true;
            SpectrumAnalyzer.dBm50True = false;
            SpectrumAnalyzer.dBm600True = false;
            getCh1Range();
            getCh2Range();
        }

        /// <summary>
        /// Sets the amplitude unit to dBm50 (impedance = 50 Ohms)
		/// 
        /// Example: Spectrum.setAmplitudeUnitTodBm50();
        /// </summary>
        public static void setAmplitudeUnitTodBm50()
        {
            SpectrumAnalyzer.dBVTrue = false;
            SpectrumAnalyzer.dBuTrue = false;
            SpectrumAnalyzer.dBuVTrue = false;
            SpectrumAnalyzer.dBuWTrue = false;
            SpectrumAnalyzer.VRMSTrue = false;
            SpectrumAnalyzer.dBm50True = true;
            SpectrumAnalyzer.dBm600True = false;
            getCh1Range();
            getCh2Range();
        }

        /// <summary>
        /// Sets the amplitude unit to dBm600 (impedance = 600 Ohms)
		/// 
        /// Example: Spectrum.setAmplitudeUnitTodBm600();
        /// </summary>
        public static void setAmplitudeUnitTodBm600()
        {
            SpectrumAnalyzer.dBVTrue = false;
            SpectrumAnalyzer.dBuTrue = false;
            SpectrumAnalyzer.dBuVTrue = false;
            SpectrumAnalyzer.dBuWTrue = false;
            SpectrumAnalyzer.VRMSTrue = false;
            SpectrumAnalyzer.dBm50True = false;
            SpectrumAnalyzer.dBm600True = true;
            getCh1Range();
            getCh2Range();
        }

        /// <summary>
        /// Sets the number of averages.
		/// 
        /// Example: Spectrum.setNumberOfAverages(4);
        /// </summary>
        /// <param name="value">An integer between 1 and 256</param>
        public static void setNumberOfAverages(int value)
        {
            // The count is clamped to 1..256. Averaging is enabled only for counts above 1.
            if (value > 256)
                value = 256;
            if (value < 1)
                value = 1;
            if (value > 1)
                Oscilloscope.average = true;
            else
                Oscilloscope.average = false;
            Oscilloscope.numberOfAverages = value;
        }

        /// <summary>
        /// Turns the spectrum analyzer on.
		/// 
        /// Example: Spectrum.turnOnTheSpectrumAnalyzer();
		/// </summary>
		public static void turnOnTheSpectrumAnalyzer()
        {
            // Spectrum setup is skipped while calibration is running.
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                InitializeTheInstrument.initializeSpectrum();
            }
        }

        /// <summary>
        /// Turns the spectrum analyzer off.
		/// 
        /// Example: Spectrum.turnOffTheSpectrumAnalyzer();
		/// </summary>
        public static void turnOffTheSpectrumAnalyzer()
        {
            // This only clears the menu flag and does not touch the hardware.
            Menu.spectrum = false;
        }

        /// <summary>
        /// Overwrites the caller's array in place with bin magnitudes. The array must hold at least
        /// fftLength elements.
        /// </summary>
        private static void calculateAmplitude(double[] signal, int fftLength)
        {
            // The transform takes interleaved real/imaginary pairs, so sample n goes to Y[2n] and
            // Y[2n+1] is zero.
            double[] Y = new double[2 * fftLength]; // Need doubled length for complex Fourier routine
            for (int i = 0; i < 2 * fftLength; i += 2)
            {
                Y[i] = signal[i / 2];
                Y[i + 1] = 0.0;// the imaginary part is zero
            }
            fourierTransform.FFT(Y, true);// transform
            // Bin 0 (DC) is written as a plain magnitude, without the doubling and scaling applied
            // to the other bins.
            signal[0] = Math.Sqrt(Y[0] * Y[0] + Y[1] * Y[1]);// magnitude of the first bin
            // Only bins 1 to fftLength/2 - 1 are written back, at index i/2. The upper half of the
            // array keeps the windowed samples, so callers must read only the lower half. Example:
            // 16384 points give bins 1..8191.
            for (int i = 2; i < fftLength; i += 2)
            {
                int j = i / 2;
                int k = i + 1;
                // fftLength >> 9 is 32 for the 16384-point transform, so each bin is doubled
                // (one-sided spectrum) and then divided by 32. The next line scales by about the
                // square root of two.
                signal[j] = 2.0 * Math.Sqrt(Y[i] * Y[i] + Y[k] * Y[k]) / (fftLength >> 9);
                signal[j] = 1.41421 * signal[j];
                // A zero magnitude is replaced by 1 so the later 20*Log10 of this bin stays finite
                // instead of becoming negative infinity.
                if (signal[j] == 0.0) signal[j] = 1.0;
            }
        }

        private static void getCh1Range()
        {
            SpectrumAnalyzer.ch1dBVRange = SpectrumAnalyzer.dBVvals[Oscilloscope.ch1VDivIndex];
            // The dB ranges are referenced to a x10 probe. For example, x10 adds 0 dB, x100 adds
            // +20 and x1000 adds +40.
            double probeAdjustment = 20.0 * Math.Log10(Oscilloscope.ch1ProbeSetting / 10.0);
            SpectrumAnalyzer.ch1dBVRange += probeAdjustment;
            SpectrumAnalyzer.rangeCh1 = SpectrumAnalyzer.ch1dBVRange;
            // Only one unit flag is expected to be true. If several are set, the last matching
            // branch wins.
            if (SpectrumAnalyzer.dBuTrue) SpectrumAnalyzer.rangeCh1 = SpectrumAnalyzer.ch1dBVRange + 2.2100;
            if (SpectrumAnalyzer.dBuVTrue) SpectrumAnalyzer.rangeCh1 = SpectrumAnalyzer.ch1dBVRange + 120.0;
            if (SpectrumAnalyzer.dBuWTrue) SpectrumAnalyzer.rangeCh1 = SpectrumAnalyzer.ch1dBVRange + 43.0100;
            // In VRMS mode the dBV range is converted to volts: 10^(dB/20).
            if (SpectrumAnalyzer.VRMSTrue) SpectrumAnalyzer.rangeCh1 = Math.Pow(10.0, SpectrumAnalyzer.ch1dBVRange / 20.0);
            if (SpectrumAnalyzer.dBm50True) 
            {
                // In dBm50 mode, dBV + 30 - 16.99 (that is, +13.01) is rounded half-up to a whole
                // number. dBm600 (+2.22) is not rounded.
                SpectrumAnalyzer.rangeCh1 = SpectrumAnalyzer.ch1dBVRange + 30.0 - 10.0 * Math.Log10(50.0);
				if((SpectrumAnalyzer.rangeCh1 - (int)SpectrumAnalyzer.rangeCh1) > 0.5)
					SpectrumAnalyzer.rangeCh1 = 1+(int)SpectrumAnalyzer.rangeCh1;
				else
					SpectrumAnalyzer.rangeCh1 = (int)SpectrumAnalyzer.rangeCh1;
            }
            if (SpectrumAnalyzer.dBm600True) SpectrumAnalyzer.rangeCh1 = SpectrumAnalyzer.ch1dBVRange + 30.0 - 10.0 * Math.Log10(600.0);
        }

        private static void getCh2Range()
        {
            SpectrumAnalyzer.ch2dBVRange = SpectrumAnalyzer.dBVvals[Oscilloscope.ch2VDivIndex];
            double probeAdjustment = 20.0 * Math.Log10(Oscilloscope.ch2ProbeSetting / 10.0);
            SpectrumAnalyzer.ch2dBVRange += probeAdjustment;
            SpectrumAnalyzer.rangeCh2 = SpectrumAnalyzer.ch2dBVRange;
            if (SpectrumAnalyzer.dBuTrue) SpectrumAnalyzer.rangeCh2 = SpectrumAnalyzer.ch2dBVRange + 2.2100;
            if (SpectrumAnalyzer.dBuVTrue) SpectrumAnalyzer.rangeCh2 = SpectrumAnalyzer.ch2dBVRange + 120.0;
            if (SpectrumAnalyzer.dBuWTrue) SpectrumAnalyzer.rangeCh2 = SpectrumAnalyzer.ch2dBVRange + 43.0100;
            if (SpectrumAnalyzer.VRMSTrue) SpectrumAnalyzer.rangeCh2 = Math.Pow(10.0, SpectrumAnalyzer.ch2dBVRange / 20.0);
            if (SpectrumAnalyzer.dBm50True)
            {
                SpectrumAnalyzer.rangeCh2 = SpectrumAnalyzer.ch2dBVRange + 30.0 - 10.0 * Math.Log10(50.0);
                if((SpectrumAnalyzer.rangeCh2 - (int)SpectrumAnalyzer.rangeCh2) > 0.5)
					SpectrumAnalyzer.rangeCh2 = 1+(int)SpectrumAnalyzer.rangeCh2;
				else
					SpectrumAnalyzer.rangeCh2 = (int)SpectrumAnalyzer.rangeCh2;
            }
            if (SpectrumAnalyzer.dBm600True) SpectrumAnalyzer.rangeCh2 = SpectrumAnalyzer.ch2dBVRange + 30.0 - 10.0 * Math.Log10(600.0);
        }

        private static void decimate(double[] signal, int start, int stop)
        {
            // Peak-hold decimation. The 8192 half-spectrum bins are folded into numData points,
            // each keeping the largest bin in its group. For example, numData = 1024 gives step 8.
            // Integer division drops any leftover bins.
            int step = (stop - start) / SignalGenerator.numData;
            // With a step of 1 or less nothing is folded, and the first numData bins are used as
            // they are.
            if (step > 1)
            {
                for (int i = start; i < stop; )
                {
                    int index = (i - start) / step;
                    // Working in place is possible because the write index (i - start)/step never
                    // exceeds the read index i.
                    signal[index] = signal[i];
                    for (int j = 0; j < step; j++)
                    {
                        int idx = i + j;
                        if (signal[idx] > signal[index])
                            signal[index] = signal[idx];
                    }
                    i += step;
                }
            }            
        }

         /// <summary>
        /// Updates the current data with fresh data.  Done this way to decrease the
        /// amount of hardware calls.
		/// 
        /// Example: Spectrum.updateDataForDLL();
        /// </summary>
       
        public static void updateDataForDLL()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                timer.PerformOperation();
                if(SignalGenerator.dataIsGood)
                {
                    int numDataPoints = 16384;
                    // Only the lower half (bins 0..8191) holds magnitudes after
                    // calculateAmplitude, so stop is N/2.
                    SpectrumAnalyzer.start = 0;
                    SpectrumAnalyzer.stop = numDataPoints / 2;
                    SpectrumAnalyzer.ch1dBDiv = 10;
                    SpectrumAnalyzer.ch2dBDiv = 10;
                    double matchingVoltage = 20.0 * Math.Log10(Math.Pow(2, 16) * Math.Sqrt(2));
                    double yShift = SignalGenerator.numData / 10;
                    double[] dataCh1 = new double[numDataPoints];
                    double[] dataCh2 = new double[numDataPoints];
                    dataCh1 = SignalGenerator.getFFTDataPointsCh1(numDataPoints);
                    SpectrumAnalyzer.ch1WindowsIndex = 3;// blackman-harris
                    windowFunction.Windows(SpectrumAnalyzer.ch1WindowsIndex, dataCh1);
                    calculateAmplitude(dataCh1, numDataPoints);
                    decimate(dataCh1, SpectrumAnalyzer.start, SpectrumAnalyzer.stop);
                    // Writes numData points into the shared ch1Data array. Each refresh overwrites
                    // the array that earlier getCH1Data calls returned.
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        dataCh1[i] = (matchingVoltage - 20.0 * Math.Log10(dataCh1[i])) / SpectrumAnalyzer.ch1dBDiv * yShift + yShift;
                        ch1Data[i] = SpectrumAnalyzer.ch1dBVRange - (dataCh1[i] - SignalGenerator.numData / 10) * (SpectrumAnalyzer.ch1dBDiv / (SignalGenerator.numData / 10));
                    }
                    dataCh2 = SignalGenerator.getFFTDataPointsCh2(numDataPoints);
                    SpectrumAnalyzer.ch2WindowsIndex = 3;// blackman-harris
                    windowFunction.Windows(SpectrumAnalyzer.ch2WindowsIndex, dataCh2);
                    calculateAmplitude(dataCh2, numDataPoints);
                    decimate(dataCh2, SpectrumAnalyzer.start, SpectrumAnalyzer.stop);
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        dataCh2[i] = (matchingVoltage - 20.0 * Math.Log10(dataCh2[i])) / SpectrumAnalyzer.ch2dBDiv * yShift + yShift;
                        ch2Data[i] = SpectrumAnalyzer.ch2dBVRange - (dataCh2[i] - SignalGenerator.numData / 10) * (SpectrumAnalyzer.ch2dBDiv / (SignalGenerator.numData / 10));
                    }
                }
            }
        }
        
        ~Spectrum()
        {
            GC.Collect();
        }
    }
}
