using System;

namespace DorroVex
{
    /// <summary>
    ///  This class contains all the required public methods for the
    ///  TDR Cable Analyzer part of the software development kit. 
    ///  In order to acquire and analyze data, 
    ///  methods in this class should be used. First you should initialized Menu 
    ///  table by calling the method turnOnTheTDRCableAanalyzer(). 
    /// </summary>
    public class CableAnalyzer
    {
        private static double timePerDiv = 5;
        private static int upperLimit = SignalGenerator.halfNumData - 1;
        private static int lowerLimit = 1 - SignalGenerator.halfNumData;
        private static int ch1NumberOfSignalSummation = 0;
        private static int ch2NumberOfSignalSummation = 0;
        /// <summary>
        /// This holds a history of captures per sample point: the first index is the sample and the
        /// second is the age, with 0 being the newest.
        /// </summary>
        private static int[,] signalTempCh1 = new int[SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];
        private static int[,] signalTempCh2 = new int[SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];
        public static int[] ch1Data = new int[SignalGenerator.numData];
        public static int[] ch2Data = new int[SignalGenerator.numData];

        /// <summary>
        /// This method set time per div for the time axis.
        /// </summary>
        /// <param name="time"></param>
        public static void setTimePerDiv(double time)
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                // The raw requested value is stored, not the snapped table value.
                timePerDiv = time;

                // These are the selectable time-per-div steps in a 1-2-5 sequence. The nearest one
                // to the requested value is chosen.
                double[] timeValues = new double[]{0.1, 0.2, 0.5, 1.0, 2.0, 5.0, 10.0, 20.0, 50.0,
                                 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000, 200000, 500000,
                                  1.0e6, 2.0e6, 5.0e6, 10.0e6, 20.0e6, 50.0e6, 100.0e6, 200.0e6, 500.0e6,
                                  1.0e9, 2.0e9, 5.0e9, 10.0e9, 20.0e9, 50.0e9};

                double[] diff = new double[timeValues.Length];
                for (int i = 0; i < timeValues.Length; i++)
                {
                    diff[i] = Math.Abs(timePerDiv - timeValues[i]);
                }

                int j = 0;
                // The starting minimum is larger than any possible difference, so the first entry
                // always replaces it. On ties the earlier, smaller value wins because the
                // comparison is strict.
                double diffMin = 1.0e13;
                for (int i = 0; i < timeValues.Length; i++)
                {
                    if (diff[i] < diffMin)
                    {
                        diffMin = diff[i];
                        j = i;
                    }
                }

                // The chosen index is limited to 5..27, which is 5.0 to 100e6 in the table above.
                // For example, a request of 0.3 matches 0.2 at index 1 and is raised to index 5.
                if (j < 5) j = 5;
                if (j > 27) j = 27;

                Oscilloscope.timeDivIndex = j;

                TDRWindow.getTimingDll();
            }
        }

        /// <summary>
        /// To set the velocity factor, which is used for calculating the velocity of the signal
        /// through the cable under test.
        /// </summary>
        /// <param name="value"></param>
        public static void setVelocityFactorTo(double value)
        {
            // Values outside 0..1 are ignored silently, and the previous factor is kept.
            if ((0 <= value) && (value <= 1))
            {
                TDRWindow.cableVelocityFactor = value;
            }
        }

        /// <summary>
        /// To set the measurements to automatic.
        /// </summary>
        public static void setMeasurementsToAuto()
        {
            TDRWindow.automatic = true;
        }

        /// <summary>
        /// To set the measurements to manual.
        /// </summary>
        public static void setMeasurementsToManual()
        {
            TDRWindow.automatic = false;
        }

        /// <summary>
        /// This private method set the signal and scope mesurements to that
        /// of TDR signal generation and analysis.
        /// </summary>
        private static void setMeasurementsToTDR()
        {         
            TDRWindow.analyzeTDR = true;
            TDRWindow.measureCap = false;
            TDRWindow.analyzeFreq = false;

            // The accumulated length, delay and impedance totals and the short flags are cleared,
            // so each TDR session starts its estimates afresh.
            TDRWindow.numberOftries = 0;
            TDRWindow.totalLength = 0;
            TDRWindow.totalDelay = 0;
            TDRWindow.totalImpedance = 0;
            TDRWindow.aShortHasbeenFound = false;
            TDRWindow.cableIsShortedLengthIsNotKnown = false;

            Oscilloscope.average = true;
            Oscilloscope.sampling = false;
            Oscilloscope.acDcIndexCh1 = 0;
            Oscilloscope.acDcIndexCh2 = 0;

            // Both gain registers are fetched before setDCGains applies them.
            USBDevice.getDCGainregister(4, false);
            USBDevice.getDCGainregister(5, false);

            USBDevice.setDCGains();

            // The arbitrary DAC output is zeroed before the amplitude and the 500000 DDS frequency
            // are programmed for the TDR step.
            TDRWindow.zeroTheOutputOfTheArbDac();
            ArbitraryGenerator.sendAmplitude(3600);
            ArbitraryGenerator.updateTheDDSFrequency(500000);
            TDRWindow.numberOfPassesThroughTDRAnalysis = 0;

            Oscilloscope.ch1On = false;
            Oscilloscope.ch2On = true;
            Oscilloscope.ch1VDivIndex = 7;
            Oscilloscope.ch2VDivIndex = 7;
            Oscilloscope.trigIndex = 0;

            TDRWindow.getTDRSignal();
            // timeDivIndex is set after getTDRSignal and before getTimingDll, so the timing setup
            // uses index 18.
            Oscilloscope.timeDivIndex = 18;

            // The gain settings are re-read only for a channel whose V/div index or on/off state
            // differs from the last applied settings. Calibration runs if either channel changed.
            if ((Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex) || (Oscilloscope.ch1On != TDRWindow.previousCh1On))
            {
                Oscilloscope.getCh1USBdataForTheGainSettings();
                Oscilloscope.ch1PositionAdustValue = 0;
            }
            if ((Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex) || (Oscilloscope.ch2On != TDRWindow.previousCh2On))
            {
                Oscilloscope.getCh2USBdataForTheGainSettings();
                Oscilloscope.ch2PositionAdustValue = 0;
            }
            if ((Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex) || (Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex)
                || (Oscilloscope.ch1On != TDRWindow.previousCh1On) || (Oscilloscope.ch2On != TDRWindow.previousCh2On))
            {
                Oscilloscope.changeGainsAndCalibrate();
            }

            TDRWindow.getTimingDll();

            // The applied settings are recorded so that later comparisons can detect changes.
            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
            Oscilloscope.previousTimeDivIndex = Oscilloscope.timeDivIndex;
            TDRWindow.previousCh1On = Oscilloscope.ch1On;
            TDRWindow.previousCh2On = Oscilloscope.ch2On;

            Oscilloscope.previousRisingTrig = Oscilloscope.risingTrig;
            Oscilloscope.previousForNormalTrigger = Oscilloscope.forNormalTrigger;
            Oscilloscope.previousEnableLOwFrequencyCondition = Oscilloscope.enableLowFrequencyTriggerCondition;
            Oscilloscope.previousDontUseExternalTrigger = Oscilloscope.donotUseExternalTrigger;
        }
        
        /// <summary>
        /// The method set the measurement type of this class to frequency analyzer.
        /// </summary>
        private static void setMeasurementsToLoss()
        {
            TDRWindow.resistanceHasBeenMeasured = false;

            TDRWindow.analyzeTDR = false;
            TDRWindow.measureCap = false;
            TDRWindow.analyzeFreq = true;

            TDRWindow.zeroTheOutputOfTheArbDac();

            Oscilloscope.ch1VDivIndex = 8;
            Oscilloscope.ch2VDivIndex = 8;
            Oscilloscope.timeDivIndex = 9;
            Oscilloscope.acDcIndexCh1 = 0;
            Oscilloscope.acDcIndexCh2 = 0;
            Oscilloscope.ch2On = true;
            Oscilloscope.ch1On = true;
            Oscilloscope.trigIndex = 2;

        }

        /// <summary>
        /// To set the number of the waveforms to be averaged to improve S/N ,
        /// in other words reduce the noise in the captured waveform.
        /// </summary>
        /// <param name="value"></param>
        public static void setNumberOfDataToBeAveraged(int value)
        {
            try
            {
                // The count is clamped to 1..256. Averaging is switched on only when more than one
                // waveform is requested.
                if (value > 256) value = 256;
                if (value < 1) value = 1;
                if (value > 1) Oscilloscope.average = true;
                else Oscilloscope.average = false;
                Oscilloscope.numberOfAverages = value;
            }
            catch { }
        }

        /// <summary>
        /// A private method to determine measurement type
        /// </summary>
        /// <returns></returns>
        private static string getMeasurementType()
        {
            if (TDRWindow.analyzeTDR)  return "TDR";
            else if (TDRWindow.measureCap) return "Cap";
            else if (TDRWindow.analyzeFreq) return "Loss";
            else return "";
        }

        /// <summary>
        /// To get the set number of the waformforms to be used in the calculation
        /// of the averages.
        /// </summary>
        /// <returns></returns>
        public static int getNumberOfDataToBeAveraged()
        {
            return Oscilloscope.numberOfAverages;
        }

        /// <summary>
        /// To get the cable velocity factor
        /// </summary>
        /// <returns></returns>
        public static double getVelocityFactor()
        {
            return TDRWindow.cableVelocityFactor;
        }

        /// <summary>
        /// The array returned by this method can be used to plot the step response
        /// of the cable under test.
        /// </summary>
        /// <returns></returns>
        public static double[] getCableStepResponseData()
        {
            // Every getter that reads cable results switches into TDR mode first if another mode
            // is active. That switch resets the accumulated results.
            if (!TDRWindow.analyzeTDR) setMeasurementsToTDR();
            return getCH2Data();
        }

        /// <summary>
        /// A private method to return CH2 data to calculate the step response.
        /// </summary>
        /// <returns></returns>
        private static double[] getCH2Data()
        {
            double[] dataForTheCH2 = new double[ch2Data.Length];

            if (!SignalGenerator.USBRecieveHasFailed)
            {
                for (int i = 0; i < ch2Data.Length; i++)
                {
                    // Counts are negated and scaled by the channel range over numData, and then
                    // the DC offset is removed. For example, with a range of 8 V and 1024 points,
                    // a count of -128 gives 1.0 V before the offset.
                    dataForTheCH2[i] = -(double)ch2Data[i] * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData - OscilloscopeMouse.ch2DCOffset;
                }
            }
            else
            {
                for (int i = 0; i < ch2Data.Length; i++)
                {
                    // When the USB receive has failed, every point is set to 1000000. This fills
                    // the whole array so a caller can recognise the failure.
                    dataForTheCH2[i] = 1000000;
                }
            }
            return dataForTheCH2;
        }

        /// <summary>
        /// The method returns a string containing the time per division.
        /// </summary>
        /// <returns></returns>
        public static string getTimePerDiv()
        {
            Oscilloscope.getTimeDiv();
            return Convert.ToString(Oscilloscope.timeDivVals[Oscilloscope.timeDivIndex]) + Oscilloscope.timeLabelUnit + "/Div";
        }

        /// <summary>
        /// To check whether the TDR analysis in in manual or auto mode.
        /// </summary>
        /// <returns></returns>
        public static string getOperationType()
        {
            if (TDRWindow.automatic) return "Auto";
            else return "Manual";
        }

        /// <summary>
        /// To get the cable length in meter.
        /// </summary>
        /// <returns></returns>
        public static double getCableLengthInMeter()
        {
            if (!TDRWindow.analyzeTDR) setMeasurementsToTDR();
            return (TDRWindow.LengthOfTheCableInMeter);           
        }

        /// <summary>
        /// To get the cable length in feet.
        /// </summary>
        /// <returns></returns>
        public static double getCableLengthInFoot()
        {
            if (!TDRWindow.analyzeTDR) setMeasurementsToTDR();
            // 0.01 m is subtracted before the conversion to feet. The metre getter does not
            // subtract it.
            double length = TDRWindow.LengthOfTheCableInMeter - 0.01;
            length *= TDRWindow.footPerMeter;
            return length;
        }

        /// <summary>
        /// To get the cable impedance.
        /// </summary>
        /// <returns></returns>
        public static double getCableImpedance()
        {
            if (!TDRWindow.analyzeTDR) setMeasurementsToTDR();
            return TDRWindow.impedanceOfTheCable;
        }

        /// <summary>
        /// To get the cable capacitance in nano-farad.
        /// </summary>
        /// <returns></returns>
        public static double getCableCapacitanceInNanoF()
        {
            if (!TDRWindow.analyzeTDR) setMeasurementsToTDR();
            // The capacitance measurement runs on every call before the stored value is returned.
            // The inductance getter runs the same measurement.
            TDRWindow.measureTheCapDll();
            return TDRWindow.capacitanceOfThecable;
        }

        /// <summary>
        /// To get the cable inductance in nano-Henry.
        /// </summary>
        /// <returns></returns>
        public static double getCableInductanceInNanoH()
        {
            if (!TDRWindow.analyzeTDR) setMeasurementsToTDR();
            TDRWindow.measureTheCapDll();
            return TDRWindow.inductanceOfTheCable;
        }

        /// <summary>
        /// To find whether the cable is open or short.
        /// </summary>
        /// <returns></returns>
        public static string getCableTerminationInfo()
        {
            string information = "";

            if (!TDRWindow.analyzeTDR) setMeasurementsToTDR();

            // The unknown-length short takes precedence, and no length is reported for it. A known
            // short reports its length in metres and also in feet at two decimals.
            if (TDRWindow.aShortHasbeenFound || TDRWindow.cableIsShortedLengthIsNotKnown)
            {
                if (TDRWindow.cableIsShortedLengthIsNotKnown)
                {
                    information = "Cable is shorted/terminated.";
                }
                else
                {
                    information = "Cable is shorted at " + string.Format("{0:0.00}", TDRWindow.LengthOfTheCableInMeter) + "m, " +
                            string.Format("{0:0.00}", TDRWindow.LengthOfTheCableInMeter * TDRWindow.footPerMeter) + "ft";
                }
            }
            else
                information = "Cable is open.";

            return information;
        }

        /// <summary>
        /// A private method to update the captured and processed signals.
        /// </summary>
        /// <param name="o"></param>
        /// <param name="sender"></param>
        private static void update(Object o, EventArgs sender)
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                // One acquisition runs unconditionally; the loop below then retries while the
                // generator reports bad data. It makes at most 11 further attempts and then
                // proceeds with whatever data is current.
                timer.PerformOperation();

                int ntry = 0;
                while (!SignalGenerator.dataIsGood)
                {
                    timer.PerformOperation();
                    ntry++;
                    if (ntry > 10) break;
                }

                int numData = SignalGenerator.numData;
                int[] dataPointsCh1 = new int[numData];
                int[] dataPointsCh2 = new int[numData];

                dataPointsCh1 = arrangeScopeData.getDataPoints(1, SignalGenerator.data1, SignalGenerator.ch1NarrowPulse, 0);
                ch1NumberOfSignalSummation++;
                // The running count of averaged captures grows by one per update and is capped at
                // numberOfAverages. For example, with 4 averages the first three updates divide by
                // 1, 2 and 3, and from the fourth on they divide by 4.
                if (ch1NumberOfSignalSummation > Oscilloscope.numberOfAverages)  ch1NumberOfSignalSummation = Oscilloscope.numberOfAverages;
                for (int i = 0; i < numData; i++)
                {
                    // This shifts each sample's history one slot toward older so that slot 0 can
                    // hold the newest capture. Only slots below the current count are shifted, so
                    // the oldest kept capture drops out once the count is capped. The shift runs
                    // from the oldest slot down, so each capture moves up one slot.
                    for (int j = ch1NumberOfSignalSummation - 1; j > 0; j--)
                    {
                        signalTempCh1[i, j] = signalTempCh1[i, j - 1];
                    }
                    signalTempCh1[i, 0] = dataPointsCh1[i];
                }

                int[] sum1 = new int[numData];
                for (int i = 0; i < numData; i++)
                {
                    for (int j = 0; j < ch1NumberOfSignalSummation; j++)
                    {
                        // The sum is taken in int, so numberOfAverages (at most 256) times the
                        // sample magnitude must fit in Int32.
                        sum1[i] = signalTempCh1[i, j] + sum1[i];
                    }
                }

                for (int i = 0; i < numData; i++)
                {
                    // Integer division truncates toward zero. The averaged sample is therefore a
                    // whole ADC count.
                    dataPointsCh1[i] = sum1[i] / ch1NumberOfSignalSummation;
                }
                for (int i = 0; i < numData; i++)
                {
                    ch1Data[i] = dataPointsCh1[i];
                }

                dataPointsCh2 = arrangeScopeData.getDataPoints(2, SignalGenerator.data2, SignalGenerator.ch2NarrowPulse, 0);
                ch2NumberOfSignalSummation++;
                if (ch2NumberOfSignalSummation > Oscilloscope.numberOfAverages) ch2NumberOfSignalSummation = Oscilloscope.numberOfAverages;
                for (int i = 0; i < numData; i++)
                {
                    for (int j = ch2NumberOfSignalSummation - 1; j > 0; j--)
                    {
                        signalTempCh2[i, j] = signalTempCh2[i, j - 1];
                    }
                    signalTempCh2[i, 0] = dataPointsCh2[i];
                }

                int[] sumTemp = new int[numData];
                for (int i = 0; i < numData; i++)
                {
                    for (int j = 0; j < ch2NumberOfSignalSummation; j++)
                    {
                        sumTemp[i] = signalTempCh2[i, j] + sumTemp[i];
                    }
                }
                for (int i = 0; i < numData; i++)
                {
                    dataPointsCh2[i] = sumTemp[i] / ch2NumberOfSignalSummation;
                }
                for (int i = 0; i < numData; i++)
                {
                    ch2Data[i] = dataPointsCh2[i];
                }

                // Only channel 2 is clamped to the signed range lowerLimit..upperLimit, which is
                // symmetric about zero (±(halfNumData-1)). Channel 1 is not clamped.
                for (int i = 0; i < numData; i++)
                {
                    if (ch2Data[i] < lowerLimit) ch2Data[i] = lowerLimit;
                    if (ch2Data[i] > upperLimit) ch2Data[i] = upperLimit;
                }
                // The plot buffers take references to ch1Data and ch2Data, not copies. Later
                // updates therefore change what is plotted in place.
                SignalGenerator.ch1SignalToBePlotted = ch1Data;
                SignalGenerator.ch2SignalToBePlotted = ch2Data;

            }
            // This runs on every tick, even while calibration is in progress and no new data was
            // captured.
            TDRWindow.getTDRInfoDll();
        }

        /// <summary>
        /// This method turns the TDR modus of this class.
        /// This method should be used before acquiring and processing TDR data.
        /// Also, once this data processor is no longer needed, the memory resources it uses
        /// should be released by running GC.Collect()
        /// </summary>
        public static void turnOnTheTDRCableAanalyzer()
        {
            // TDR mode starts only when no other instrument mode is active, no calibration is
            // running and TDR is available. Otherwise the call does nothing.
            if (!Menu.TDR && !Menu.scope && !Menu.logic && !Menu.pattern && !Menu.logger && !Menu.spectrum && !Menu.freqPhase && !Menu.generator
                && !Menu.bode && !Menu.VNA && !Menu.mixed && !Menu.lockIn && !InitializeTheInstrument.calibrationInProgress && Menu.TDRIsAvailable)
            {

                InitializeTheInstrument.initializeCableAnalyzer();

                setMeasurementsToTDR();

                Menu.TDR = true;
                // The handler is attached after setup, so the first update sees TDR settings.
                // Calling this again after a successful start does nothing because Menu.TDR is
                // already true, so update is never attached twice.
                timer.refresh += update;
            }

        }

        /// <summary>
        /// This method turns the TDR modus off.
        /// </summary>
        public static void turnOffTheTDRCAbleAnalyzer()
        {
            // The handler is removed before the flag is cleared. Removing a handler that is not
            // attached has no effect.
            timer.refresh -= update;
            Menu.TDR = false;
            GC.Collect();

        }

        ~CableAnalyzer()
        {
            GC.Collect();
        }
    }
}
