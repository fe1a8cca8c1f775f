using System;
using System.Windows;
using System.Printing;
using System.Windows.Threading;
using System.Windows.Controls;
using CyUSB;
using MicroTimerTest;

namespace DorviVan
{
	public class Scope
	{
        static MicroTimer finetimer = new MicroTimer();//the micro second timer for the high sample rate mode
        static ulong timeInMicroseconnds = 0;//this is the time that micro timer is counting
        static ulong preRecieveTimeInMicroseconnds = 0;//this is the time that last usb rewceive started
        static uint signalProcessingTimeInMicroseconnds = 0;//this is the time that it took to process a data packet
        static ulong postRecieveTimeInMicroseconnds = 0;//this is the time that last usb rewceive successfully returned a data packet
        static int numberOfMeasurements = 1;
        static int previousTriggerThreshold = 128;//base 8 bit value
        static double ch1Offset = 0, ch2Offset = 0;//in the instrument 
        static double previousCh1Offset = 0, previousCh2Offset = 0;//in the instrument 
        static double ch1PreviousTriggerLevel = 0, ch2PreviousTriggerLevel = 0;//traigger volatge in the range
        static double trigVoltage = 0;//trigger voltage in volt
        public static bool closeTheOscilloscope = false;
        public static int positionChange = 0;//in some mode the trigger position is not 0
        public static int triggerCounter = 0;
        static int upperLimit = SignalGenerator.halfNumData - 1;//max data to show in the graph plot
        static int lowerLimit = 1 - SignalGenerator.halfNumData;//min data to show in the graph plot
        static int ch1NumberOfSignalSummation = 0;
        static int ch2NumberOfSignalSummation = 0;
        static double previousch1VoltagePerDiv = 0, previousch2VoltagePerDiv = 0;
        static double previousch1Probe = 0, previousch2Probe = 0;
        static double previousTime = 0;
        static int previousCh1ACDCIndex = 1000, previousCh2ACDCIndex = 1000, previousTriggerIndex = 1000;
        static double previousch1Offset = 0, previousch2Offset = 0;
        static int[,] signalTempCh1 = new int[SignalGenerator.numData, 
            Oscilloscope.maxNumberOfAveraging];
        static int[,] signalTempCh2 = new int[SignalGenerator.numData,
            Oscilloscope.maxNumberOfAveraging];
        static int[] ch1Data = new int[SignalGenerator.numData];
        static int[] ch2Data = new int[SignalGenerator.numData];
        static int numberOfAdditionalDataPointsRequired = 0;

        /// <summary>
        /// Snaps the requested volts/div, after dividing by the probe factor, to the nearest entry
        /// in voltPerDivVals, skipping index 0. The offset and trigger are then reapplied, because
        /// both depend on the new range.
        /// </summary>
        public static void setCH1VoltsPerDiv(double ch1VoltagePerDiv)
		{
			if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
			{
                double requestedVoltagePerDiv = ch1VoltagePerDiv;
                // The check is done on the requested value before the probe division, so changing
                // only the probe still triggers the update through the second condition.
                if (ch1VoltagePerDiv != previousch1VoltagePerDiv
                    || Oscilloscope.ch1ProbeSetting != previousch1Probe)
                {
                    ch1VoltagePerDiv = ch1VoltagePerDiv / Oscilloscope.ch1ProbeSetting;//taking od voltage probe
                    double[] delta = new double[Oscilloscope.voltPerDivVals.Length];
                    int i = 0;
                    for (i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                    {
                        delta[i] = Math.Abs(ch1VoltagePerDiv - Oscilloscope.voltPerDivVals[i]);
                    }

                    int index = 0;
                    double min = 1e6;
                    // Index 0 is never selected, and delta[0] stays 0 but is never compared.
                    for (int j = 1; j < Oscilloscope.voltPerDivVals.Length; j++)//no need to go from zero to one since the last 2 are the same
                    {
                        if (delta[j] < min)
                        {
                            min = delta[j];
                            index = j;
                        }
                    }

                    Oscilloscope.ch1VDivIndex = index;
                    Oscilloscope.getDllSetUp();
                    //this will make any change in the ch1 vertical settings to reflect the ch1 position offset
                    previousch1Offset = double.NaN;
                    setCH1Offset(ch1Offset);
                    setTriggerThreshold(trigVoltage);//reset the trigger threshold accodingly
                }

                // The requested value is stored, not the snapped one, so setCH1Probe can pass it
                // back in for a re-snap.
                previousch1VoltagePerDiv = requestedVoltagePerDiv;//for processor performance
			}
		}

        public static void setCH2VoltsPerDiv(double ch2VoltagePerDiv)
		{
			if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
			{
                double requestedVoltagePerDiv = ch2VoltagePerDiv;
                if (ch2VoltagePerDiv != previousch2VoltagePerDiv
                    || Oscilloscope.ch2ProbeSetting != previousch2Probe)
                {
                    ch2VoltagePerDiv = ch2VoltagePerDiv / Oscilloscope.ch2ProbeSetting;//taking od voltage probe

                    double[] delta = new double[Oscilloscope.voltPerDivVals.Length];
                    int i = 0;
                    for (i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                    {
                        delta[i] = Math.Abs(ch2VoltagePerDiv - Oscilloscope.voltPerDivVals[i]);
                    }

                    int index = 0;
                    double min = 1e6;
                    for (int j = 1; j < Oscilloscope.voltPerDivVals.Length; j++)//no need to go from zero to one since the last 2 are the same
                    {
                        if (delta[j] < min)
                        {
                            min = delta[j];
                            index = j;
                        }
                    }

                    Oscilloscope.ch2VDivIndex = index;
                    Oscilloscope.getDllSetUp();
                    //this will make any change in the ch2 vertical settings to reflect the ch2 position offset
                    previousch2Offset = double.NaN;
                    setCH2Offset(ch2Offset);
                    setTriggerThreshold(trigVoltage);//reset the trigger threshold accodingly
                }

                previousch2VoltagePerDiv = requestedVoltagePerDiv;//for processor performance
			}
		}

		/// <summary>
		/// In high-speed mode the clock is always recomputed and previousTime is not updated. In
		/// normal mode the value is snapped to the nearest entry in the table and clamped to index
		/// 3..27. When sl907 is set, the lower bound is 6 and it is always applied.
		/// </summary>
		public static void setTimePerDiv(double timePerDiv)
		{
			if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
			{
                if (USBDevice.highSpeedTransferMode == true)
                {
                    getTimePerDivForTheHighSpeedMode(timePerDiv);//micro second timer are used for determining the sampling rate
                    return;
                }
                else if (timePerDiv != previousTime)//normal mode
                {
                    //this index is based on this array which is defined in defaultsSetting file
                    double[] timeDivvals = { 0.1, 0.2, 0.5, 1, 2, 5, 10, 20, 50, 100, 200, 500, 
                                               1e3, 2e3, 5e3, 10e3, 20e3, 50e3, 100e3, 200e3,
                                               500e3, 1e6, 2e6, 5e6, 10e6,
                                               20e6, 50e6, 100e6, 200e6,
                                               500e6, 1e9, 2e9, 5e9, 10e9, 20e9, 50e9};
                    double[] delta = new double[timeDivvals.Length];
                    int i = 0;
                    for (i = 0; i < timeDivvals.Length; i++)
                    {
                        delta[i] = Math.Abs(timePerDiv - timeDivvals[i]);
                    }

                    int index = 0;
                    double min = 1e13;
                    for (int j = 0; j < timeDivvals.Length; j++)
                    {
                        if (delta[j] < min)
                        {
                            min = delta[j];
                            index = j;
                        }
                    }

                    int lowestIndex = 3;//limitations of the fpga
                    if (Menu.sl907 == true)
                    {
                        lowestIndex = 6;//limitations of the sampling rate
                        if (index < lowestIndex)
                        {
                            index = lowestIndex;
                        }
                    }

                    // When ACcoupled500PS50Ohms is true and sl907 is false, indexes below 3 remain
                    // reachable.
                    if (Menu.ACcoupled500PS50Ohms == false)
                    {
                        if (index < lowestIndex)
                        {
                            index = lowestIndex;
                        }
                    }

                    // Index 27 (100e6) is the top of the usable range; entries above it can be
                    // matched but are never applied.
                    if (index > 27)
                    {
                        index = 27;
                    }

                    Oscilloscope.timeDivIndex = index;
                    Oscilloscope.getDllSetUp();
                }

				previousTime = timePerDiv;//for processor performance
			}
		}

		public static void DCcoupleCH1()
		{
			if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
			{
				Oscilloscope.acDcIndexCh1 = 0;
                if (Oscilloscope.acDcIndexCh1 != previousCh1ACDCIndex)
                {
                    Oscilloscope.getDllSetUp();
                }

                previousCh1ACDCIndex = Oscilloscope.acDcIndexCh1;
			}
		}

		public static void DCcoupleCH2()
		{
			if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
			{
				Oscilloscope.acDcIndexCh2 = 0;
                if (Oscilloscope.acDcIndexCh2 != previousCh2ACDCIndex)
                {
                    Oscilloscope.getDllSetUp();
                }

                previousCh2ACDCIndex = Oscilloscope.acDcIndexCh2;
			}
		}

		public static void ACcoupleCH1()
		{
			if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
			{
                Oscilloscope.acDcIndexCh1 = 0b00000010;
                if (Oscilloscope.acDcIndexCh1 != previousCh1ACDCIndex)
                {
                    Oscilloscope.getDllSetUp();
                }

                previousCh1ACDCIndex = Oscilloscope.acDcIndexCh1;
			}
		}

		public static void ACcoupleCH2()
		{
			if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
			{
                Oscilloscope.acDcIndexCh2 = 0b00000010;
                if (Oscilloscope.acDcIndexCh2 != previousCh2ACDCIndex)
                {
                    Oscilloscope.getDllSetUp();
                }

                previousCh2ACDCIndex = Oscilloscope.acDcIndexCh2;
			}
		}

		public static void setTriggerPosition(int triggerPosition)
		{
			if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
			{
                Oscilloscope.triggerPointShift = -triggerPosition;//determines where the trigger point comes up
			}
		}

		public static void triggererOnExternal()
		{
			if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
			{
                Oscilloscope.trigIndex = 0;//bit 0 and bit 1 is controlled by trigIndex
                if (Oscilloscope.trigIndex != previousTriggerIndex)
                {
                    if (USBDevice.highSpeedTransferMode == true)
                    {
                        USBDevice.getThirdWordByteLSB(2, false);
                        USBDevice.setScope();
                    }
                    else
                    {
                        Oscilloscope.getDllSetUp();
                    }
                }

                previousTriggerIndex = Oscilloscope.trigIndex;
			}
		}

		public static void triggerOnCH1()
		{
			if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
			{
                Oscilloscope.trigIndex = 1;
                if (Oscilloscope.trigIndex != previousTriggerIndex)
                {
                    Oscilloscope.getDllSetUp();
                }

                previousTriggerIndex = Oscilloscope.trigIndex;
                setTriggerThreshold(trigVoltage);
			}
		}

		public static void triggerOnCH2()
		{
			if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
			{
                Oscilloscope.trigIndex = 2;
                if (Oscilloscope.trigIndex != previousTriggerIndex)
                {
                    Oscilloscope.getDllSetUp();
                }

                previousTriggerIndex = Oscilloscope.trigIndex;
                setTriggerThreshold(trigVoltage);
			}
		}

		public static void triggerOnCH1AndCH2()
		{
			if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
			{
                Oscilloscope.trigIndex = 3;
                if (Oscilloscope.trigIndex != previousTriggerIndex)
                {
                    Oscilloscope.getDllSetUp();
                }

                previousTriggerIndex = Oscilloscope.trigIndex;
			}
		}

		public static void triggerOnRisingEdge()
		{
			if (InitializeTheInstrument.calibrationInProgress == false && Oscilloscope.risingTrig == false)//the instrument needs to be calibrated before doing this
            {//in high speed mode bits sent are always from firs word byte so no need to use the second
                Oscilloscope.risingTrig = true; //signal rise at the trigger crossing point
                if (USBDevice.highSpeedTransferMode == true)
                {
                    USBDevice.getThirdWordByteLSB(3, !Oscilloscope.risingTrig);
                    USBDevice.setScope();
                }
                else
                {
                    Oscilloscope.getDllSetUp();
                }

            }
		}

		public static void triggerOnFallingEdge()
		{
			if (InitializeTheInstrument.calibrationInProgress == false && Oscilloscope.risingTrig == true)//the instrument needs to be calibrated before doing this
            {//in high speed mode bits sent are always from firs word byte so no need to use the second
                Oscilloscope.risingTrig = false;//signal falling at the trigger crossing point 
                if (USBDevice.highSpeedTransferMode == true)
                {
                    USBDevice.getThirdWordByteLSB(3, !Oscilloscope.risingTrig);
                    USBDevice.setScope();
                }
                else
                {
                    Oscilloscope.getDllSetUp();
                }

			}
		}

		public static void autoTrigger()
		{
            if (InitializeTheInstrument.calibrationInProgress == false && Oscilloscope.autoTrigger == false)
            {
                Oscilloscope.autoTrigger = true;
                Oscilloscope.normalTrigger = false;
                Oscilloscope.singleTrigger = false;

                if (USBDevice.highSpeedTransferMode == true)
                {
                    USBDevice.getFirstWordByteLSB(3, Oscilloscope.normalTrigger);
                    USBDevice.setScope();
                }
                else
                {
                    Oscilloscope.getDllSetUp();
                    Oscilloscope.getTrigger();
                    Oscilloscope.getsamplingRate();
                }
            }
		}

		public static void normalTrigger()
		{
            if (InitializeTheInstrument.calibrationInProgress == false && Oscilloscope.normalTrigger == false)
            {//in high speed mode bits sent are always from firs word byte so no need to use the second
                Oscilloscope.autoTrigger = false;
                Oscilloscope.normalTrigger = true;
                Oscilloscope.singleTrigger = false;

                if (USBDevice.highSpeedTransferMode == true)
                {
                    USBDevice.getFirstWordByteLSB(3, Oscilloscope.normalTrigger);
                    USBDevice.setScope();
                }
                else
                {
                    Oscilloscope.getDllSetUp();
                    Oscilloscope.getTrigger();
                    Oscilloscope.getsamplingRate();
                }
            }
		}

		/// <summary>
		/// In high-speed mode single trigger changes only the flags and sends nothing to the
		/// device.
		/// </summary>
		public static void singleTrigger()
		{
            if (InitializeTheInstrument.calibrationInProgress == false && Oscilloscope.singleTrigger == false)
            {//in high speed mode bits sent are always from firs word byte so no need to use the second
                Oscilloscope.autoTrigger = false;
                Oscilloscope.normalTrigger = false;
                Oscilloscope.singleTrigger = true;
                if (USBDevice.highSpeedTransferMode == false)
                {
                    Oscilloscope.getDllSetUp();
                    Oscilloscope.getTrigger();
                    Oscilloscope.getsamplingRate();
                }
            }
		}

        /// <summary>
        /// In high-speed mode the samples come from the packet; in normal mode they come from the
        /// processed frame. After a failed receive, every point is 1e6 as a failure marker, and
        /// callers must test for it.
        /// </summary>
        public static double[] getCH1Data()
        {

            if (USBDevice.highSpeedTransferMode == true)
            {
                getHighSpeedCH1Data();
            }
            else
            {
                updateDataForDLL();
            }

            double[] data1 = new double[ch1Data.Length];
            if (SignalGenerator.USBRecieveHasFailed == false)
            {
                for (int i = 0; i < ch1Data.Length; i++)
                {
                    // Converts counts to volts: the negated count × range / numData, minus the DC
                    // offset set with the mouse. The negation inverts the scale so that higher
                    // counts give lower volts.
                    data1[i] = (-ch1Data[i] * Oscilloscope.ch1RangeInVolts) / SignalGenerator.numData -
                                OscilloscopeMouse.ch1DCOffset;//xaxis
                }
            }
            else
            {
                for (int i = 0; i < ch1Data.Length; i++)
                {
                    data1[i] = 1e6;//fake float to signal a recieve failure
                }
            }

            return data1;

        }

        /// <summary>
        /// The result is ch1 followed by ch2, each ch1Data.Length long.
        /// </summary>
        public static double[] getSychronizedCH1AndCh2Data()
        {

            if (USBDevice.highSpeedTransferMode == true)
            {
                getHighSpeedSychronizedCH1AndCh2Data();
            }
            else
            {
                updateDataForDLL();
            }

            double[] data1 = new double[2 * ch1Data.Length];
            if (SignalGenerator.USBRecieveHasFailed == false)
            {
                for (int i = 0; i < ch1Data.Length; i++)
                {
                    data1[i] = (-ch1Data[i] * Oscilloscope.ch1RangeInVolts) / SignalGenerator.numData - 
                                OscilloscopeMouse.ch1DCOffset;//xaxis
                    data1[i + ch1Data.Length] = (-ch2Data[i] * Oscilloscope.ch2RangeInVolts) / SignalGenerator.numData - 
                                                OscilloscopeMouse.ch2DCOffset;//xaxis
                }
            }
            else
            {
                for (int i = 0; i < 2 * ch1Data.Length; i++)
                {
                    data1[i] = 1e6;//fake float to signal a recieve failure
                }
            }


            return data1;

        }

        public static double[] getCH2Data()
        {
            
            if (USBDevice.highSpeedTransferMode == true)
            {
                getHighSpeedCH2Data();
            }
            else
            {
                updateDataForDLL();
            }
            double[] data1 = new double[ch2Data.Length];
            if (SignalGenerator.USBRecieveHasFailed == false)
            {
                for (int i = 0; i < ch2Data.Length; i++)
                {
                    data1[i] = (-ch2Data[i] * Oscilloscope.ch2RangeInVolts) / SignalGenerator.numData - 
                                OscilloscopeMouse.ch2DCOffset;//xaxis
                }
            }
            else
            {
                for (int i = 0; i < ch2Data.Length; i++)
                {
                    data1[i] = 1e6;//fake float to signal a recieve failure
                }
            }

            return data1;

        }

		/// <summary>
		/// A probe change reapplies the offset and re-snaps volts/div using the last requested
		/// value. That call detects the change because previousch1Probe is updated only after it.
		/// </summary>
		public static void setCH1Probe(double value)
		{
			if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
			{
				Oscilloscope.ch1ProbeSetting = value;
                if (Oscilloscope.ch1ProbeSetting != previousch1Probe)
                {
                    Oscilloscope.getDllSetUp();
                    setCH1Offset(ch1Offset);//this will make any change in the ch1 probe settings to reflect the ch1 position offset
                    setCH1VoltsPerDiv(previousch1VoltagePerDiv);
                }
                previousch1Probe = Oscilloscope.ch1ProbeSetting;//for processor performance
			}
		}

		public static void setCH2Probe(double value)
		{
			if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
			{
				Oscilloscope.ch2ProbeSetting = value;
                if (Oscilloscope.ch2ProbeSetting != previousch2Probe)
                {
                    Oscilloscope.getDllSetUp();
                    setCH2Offset(ch2Offset);//this will make any change in the ch2 probe settings to reflect the ch2 position offset
                    setCH2VoltsPerDiv(previousch2VoltagePerDiv);
                }
                previousch2Probe = Oscilloscope.ch2ProbeSetting;//for processor performance
			}
		}

		/// <summary>
		/// Offset in volts is converted to a position adjust value: -1.5 × 1000 × offset / (range ×
		/// gain × fine gain). Gain is 2 by default; ch1Gain1 wins over ch1Gain4. For example, with
		/// range 1, gain 2, fine gain 1 and an offset of 0.5 V, the result is -375.
		/// </summary>
		public static void setCH1Offset(double value)
		{
            if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
            {
                ch1Offset = value;//in volts
                if (ch1Offset != previousch1Offset && InitializeTheInstrument.calibrationInProgress == false)
                {
                    ch1Offset = value;
                    double gainFactor = 2;//currently there are only three gains that can be set, this is the default
                    if (Oscilloscope.ch1Gain4 == true)
                    {
                        gainFactor = 4;
                    }

                    if (Oscilloscope.ch1Gain1 == true)
                    {
                        gainFactor = 1;
                    }

                    // A zero range or zero fine gain makes the divisor zero, and the result
                    // becomes infinity or NaN.
                    double unit = -1.5 / (Oscilloscope.ch1RangeInVolts * gainFactor * Oscilloscope.ch1GainFactor);
                    Oscilloscope.ch1PositionAdustValue = 1000 * unit * ch1Offset;
                    Oscilloscope.changeGainsAndCalibrate();
                    setTriggerThreshold(trigVoltage);//reset the trigger threshold accodingly
                }

                previousch1Offset = ch1Offset;//for processor performance
            }
            
		}

		public static void setCH2Offset(double value)
		{
            if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
            {
                ch2Offset = value;//in volts
                if (ch2Offset != previousch2Offset && InitializeTheInstrument.calibrationInProgress == false)
                {
                    ch2Offset = value;
                    double gainFactor = 2;//currently there are only three gains that can be set, this is the default
                    if (Oscilloscope.ch2Gain4 == true)
                    {
                        gainFactor = 4;
                    }

                    if (Oscilloscope.ch2Gain1 == true)
                    {
                        gainFactor = 1;
                    }

                    double unit = -1.5 / (Oscilloscope.ch2RangeInVolts * gainFactor * Oscilloscope.ch2GainFactor);
                    Oscilloscope.ch2PositionAdustValue = 1000 * unit * ch2Offset;
                    Oscilloscope.changeGainsAndCalibrate();
                    setTriggerThreshold(trigVoltage);//reset the trigger threshold accodingly
                }

                previousch2Offset = ch2Offset;//for processor performance
            }
		}

		/// <summary>
		/// The value is clamped to 1..256, and averaging is on only when the value is above 1.
		/// maxNumberOfAveraging must be at least 256, or the history shift will index outside
		/// signalTempCh1.
		/// </summary>
		public static void setNumberOfAverages(int value)//average on or off only depends on number of averages set here
		{
			if (value > 256)
			{
				value = 256;
			}

			if (value < 1)
			{
				value = 1;
			}

			if (value > 1)
			{
				Oscilloscope.average = true;
			}
			else
			{
				Oscilloscope.average = false;
			}

			Oscilloscope.numberOfAverages = value;
		}

		//the trigger voltage needs to be in the range
		public static void setTriggerThreshold(double value)
		{
			trigVoltage = value;//voltage measured based on trigger channel, positive and negative crossing of this voltage triggers the data

			if (Oscilloscope.trigIndex == 1)
			{
				//the signal is offset by this factor after picking up the ch1 offset
				//a possive ch1offset voltage lowers the wave form so the trigger must be at a lower value
				double offset = trigVoltage + ch1Offset;
				SignalGenerator.trigValue = 
                    (int)(offset * SignalGenerator.halfNumData / Oscilloscope.ch1RangeInVolts) 
                    + SignalGenerator.bias;
			}

			if (Oscilloscope.trigIndex == 2)
			{
				//the signal is offset by this factor after picking up the ch2 offset
				//a possive ch2offset voltage lowers the wave form so the trigger must be at a lower value
				double offset = trigVoltage + ch2Offset; 
                SignalGenerator.trigValue = 
                    (int)(offset * SignalGenerator.halfNumData / Oscilloscope.ch2RangeInVolts) 
                    + SignalGenerator.bias;
			}

            if (Menu.Atmel == true)
            {
                // The byte cast wraps values outside 0..255. It is sent only when the value
                // changed.
                USBDevice.secondWordByteMSB = (byte)SignalGenerator.trigValue;
                if (previousTriggerThreshold != SignalGenerator.trigValue)
                {
                    USBDevice.setScope();
                }
            
                previousTriggerThreshold = SignalGenerator.trigValue;//to help processors
            }
		}

        public static void makeMeaurementsAutomatic()
        {
            scopeMeasurements.auto = true;
        }

        public static void makeMeaurementsManual()
        {
            scopeMeasurements.auto = false;
        }
		public static double measureCH1RiseTime()
		{
            scopeMeasurements.ch1VoltageMeasurements = false;
			scopeMeasurements.Ch1FallTimeMeasurement = false;
			scopeMeasurements.Ch1RiseTimeMeasurement = true;
            scopeMeasurements.ch1Ch2RiseDelayMeasurement = false;
            scopeMeasurements.ch1Ch2FallDelayMeasurement = false;
            scopeMeasurements.ch2VoltageMeasurements = false;
			scopeMeasurements.Ch2RiseTimeMeasurement = false;
			scopeMeasurements.Ch2FallTimeMeasurement = false;


			// Each measurement refreshes the data before computing, and only the result of the
			// last pass is returned.
			for (int i = 0; i < numberOfMeasurements; i++)
			{
				updateDataForDLL(); //normal case
                scopeMeasurements.getRiseCh1();
			}

			double x = scopeMeasurements.CH1RiseTime;
			// Ch1 rise time is truncated to one decimal place; the other measurements are
			// truncated to three.
			x = Math.Truncate(x * 10) / 10;
			return x;
		}

		public static double measureCH2RiseTime()
		{
            scopeMeasurements.ch1VoltageMeasurements = false;
			scopeMeasurements.Ch1FallTimeMeasurement = false;
			scopeMeasurements.Ch1RiseTimeMeasurement = false;
            scopeMeasurements.ch1Ch2RiseDelayMeasurement = false;
            scopeMeasurements.ch1Ch2FallDelayMeasurement = false;
            scopeMeasurements.ch2VoltageMeasurements = false;
			scopeMeasurements.Ch2RiseTimeMeasurement = true;
			scopeMeasurements.Ch2FallTimeMeasurement = false;


			for (int i = 0; i < numberOfMeasurements; i++)
			{
				updateDataForDLL();//normal case
                scopeMeasurements.getRiseCh2();
			}

			double x = scopeMeasurements.CH2RiseTime;
			x = Math.Truncate(x * 1000) / 1000;//3 significat wont be accurate
			return x;
		}

        public static double measureCH1Amplitude()
        {
            scopeMeasurements.ch1VoltageMeasurements = true;
			scopeMeasurements.Ch1FallTimeMeasurement = false;
			scopeMeasurements.Ch1RiseTimeMeasurement = false;
            scopeMeasurements.ch1Ch2RiseDelayMeasurement = false;
            scopeMeasurements.ch1Ch2FallDelayMeasurement = false;
            scopeMeasurements.ch2VoltageMeasurements = false;
			scopeMeasurements.Ch2RiseTimeMeasurement = false;
			scopeMeasurements.Ch2FallTimeMeasurement = false;


			for (int i = 0; i < numberOfMeasurements; i++)
			{
				updateDataForDLL(); //normal case
                scopeMeasurements.getVCh1();
			}

            double x = scopeMeasurements.CH1Amplitude;//max - min
			x = Math.Truncate(x * 1000) / 1000;//3 significat wont be accurate
			return x;  
        }

        public static double measureCH2Amplitude()
        {
            scopeMeasurements.ch1VoltageMeasurements = false;
			scopeMeasurements.Ch1FallTimeMeasurement = false;
			scopeMeasurements.Ch1RiseTimeMeasurement = false;
            scopeMeasurements.ch1Ch2RiseDelayMeasurement = false;
            scopeMeasurements.ch1Ch2FallDelayMeasurement = false;
            scopeMeasurements.ch2VoltageMeasurements = true;
			scopeMeasurements.Ch2RiseTimeMeasurement = false;
			scopeMeasurements.Ch2FallTimeMeasurement = false;

			for (int i = 0; i < numberOfMeasurements; i++)
			{
				updateDataForDLL();//normal case
                scopeMeasurements.getVCh2();
			}

            double x = scopeMeasurements.CH2Amplitude;//max-min
			x = Math.Truncate(x * 1000) / 1000;//3 significat wont be accurate
			return x;
        }

        public static double measureCH1RMS()
        {
            scopeMeasurements.ch1VoltageMeasurements = true;
			scopeMeasurements.Ch1FallTimeMeasurement = false;
			scopeMeasurements.Ch1RiseTimeMeasurement = false;
            scopeMeasurements.ch1Ch2RiseDelayMeasurement = false;
            scopeMeasurements.ch1Ch2FallDelayMeasurement = false;
            scopeMeasurements.ch2VoltageMeasurements = false;
			scopeMeasurements.Ch2RiseTimeMeasurement = false;
			scopeMeasurements.Ch2FallTimeMeasurement = false;

			for (int i = 0; i < numberOfMeasurements; i++)
			{
				updateDataForDLL(); //normal case
                scopeMeasurements.getVCh1();
			}
            
            double x = scopeMeasurements.CH1Rms;
			x = Math.Truncate(x * 1000) / 1000;//3 significat wont be accurate
			return x;
        }

        public static double measureCH2RMS()
        {
            scopeMeasurements.ch1VoltageMeasurements = false;
			scopeMeasurements.Ch1FallTimeMeasurement = false;
			scopeMeasurements.Ch1RiseTimeMeasurement = false;
            scopeMeasurements.ch1Ch2RiseDelayMeasurement = false;
            scopeMeasurements.ch1Ch2FallDelayMeasurement = false;
            scopeMeasurements.ch2VoltageMeasurements = true;
			scopeMeasurements.Ch2RiseTimeMeasurement = false;
			scopeMeasurements.Ch2FallTimeMeasurement = false;

			for (int i = 0; i < numberOfMeasurements; i++)
			{
				updateDataForDLL(); //normal case
                scopeMeasurements.getVCh2();
			}

            double x = scopeMeasurements.CH2Rms;
			x = Math.Truncate(x * 1000) / 1000;//3 significat wont be accurate
			return x;
        }

		public static void turnOnTheOscilloscope()
		{
            if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
            {
                InitializeTheInstrument.initializeScope();//calling this subroutine again will turn the scope on
            }
		}

        
		public static void turnOffTheOscilloscope()//just getout of the scope GUI
		{
			Menu.scope = false;
		}

		public static string getTimePerDiv()
		{
            return Convert.ToString(Oscilloscope.timeDivVals[Oscilloscope.timeDivIndex])
                   + Oscilloscope.timeLabelUnit + "/Div";
		}

		public static string getCH1VoltsPerDiv()
		{
            return Convert.ToString(Oscilloscope.ch1VerticalScalePerDiv)
                   + Oscilloscope.ch1DivUnit + "/Div";
		}

		public static string getCH2VoltsPerDiv()
		{
            return Convert.ToString(Oscilloscope.ch2VerticalScalePerDiv)
                   + Oscilloscope.ch2DivUnit + "/Div";
		}

		public static string getTriggerChannel()
		{
			string st = "";
			if (Oscilloscope.trigIndex == 0)
			{
				st = "External";
			}

			if (Oscilloscope.trigIndex == 1)
			{
				st = "CH1";
			}

			if (Oscilloscope.trigIndex == 2)
			{
				st = "CH2";
			}

			if (Oscilloscope.trigIndex == 3)
			{
				st = "Alt.";
			}

			return st;
		}

		public static string getTriggerType()
		{
			string st = "";

			if (Oscilloscope.autoTrigger)
			{
				st = "Auto";
			}

			if (Oscilloscope.normalTrigger)
			{
				st = "Normal";
			}

			if (Oscilloscope.singleTrigger)
			{
				st = "Single";
			}

			return st;
		}

		public static string getTriggerPolarity()
		{
			string st = "";

			if (Oscilloscope.risingTrig)
			{
				st = "Rising";
			}
			else
			{
				st = "Falling";
			}

			return st;
		}

		/// <summary>
		/// Returns the trigger voltage last set for the trigger channel, and 1 for external or
		/// both-channel triggering.
		/// </summary>
		public static double getTriggerLevel()
		{
			if (Oscilloscope.trigIndex == 1)
			{
				double triggerLevelCH1 = trigVoltage;
				return triggerLevelCH1;
			}
			else if (Oscilloscope.trigIndex == 2)
			{
				double triggerLevelCH2 = trigVoltage;
				return triggerLevelCH2;
			}
			else
			{
				return 1;
			}
		}

		public static double getCH1Probe()
		{
			return Oscilloscope.ch1ProbeSetting;
		}

		public static double getCH2Probe()
		{
			return Oscilloscope.ch2ProbeSetting;
		}

        /// <summary>
        /// These return the offset last set, in volts.
        /// </summary>
        public static double getCH1Offset()
        {
            return Scope.ch1Offset;
        }

        public static double getCH2Offset()
        {
            return Scope.ch2Offset;
        }

		/// <summary>
		/// In single mode the count is capped at 1.
		/// </summary>
		public static int getTriggerCount()
		{
			if (Oscilloscope.singleTrigger && triggerCounter > 1)
			{
				triggerCounter = 1;
			}

			return triggerCounter;
		}

		public static void resetTriggerCount()
		{
			triggerCounter = 0;
		}

        /// <summary>
        /// Finds the first rise of more than 20 counts across 10 samples. The search for the next
        /// one starts 1000 samples later. The result is the gap divided by (samplingRate ×
        /// decimation), converted to ns. If either edge is not found, or an edge sits at index 0,
        /// it returns 1e14, which is 100000 s in ns.
        /// </summary>
        public static double getCH1RiseToRise()
        {
            updateDataForDLL();
            int riseThreshold = 20;

            int timeArraylocation1 = 0;
            int timeArraylocation2 = 0;

            // The loop stops 100 samples short of memorySize, so i+10 stays inside the array.
            for (int i = 0; i < SignalGenerator.memorySize - 100; i++)
            {
                if (SignalGenerator.data1[i+10] > SignalGenerator.data1[i] + riseThreshold)
                {
                    timeArraylocation1 = i;
                    break;
                }
            }

            for (int i = timeArraylocation1 + 1000; i < SignalGenerator.memorySize - 100; i++)
            {
                if (SignalGenerator.data1[i+10] > SignalGenerator.data1[i] + riseThreshold)
                {
                    timeArraylocation2 = i;
                    break;
                }
            }

            int difference = timeArraylocation2 - timeArraylocation1;

            double samRate = SignalGenerator.samplingRate
                            * Oscilloscope.reconstructionDecimationfactor;//this is the new sampling rate after reconstruction

            double rst = (double)difference / samRate;

            if (timeArraylocation1 == 0 || timeArraylocation2 == 0)
            {
                rst = 100000;
            }

            return rst * 1e9;//to nano second
        }

        public static double getCH1FallToFall()
        {
            updateDataForDLL();
            int riseThreshold = 20;

            int timeArraylocation1 = 0;
            int timeArraylocation2 = 0;

            for (int i = 0; i < SignalGenerator.memorySize - 100; i++)
            {
                if (SignalGenerator.data1[i + 10] < SignalGenerator.data1[i] - riseThreshold)
                {
                    timeArraylocation1 = i;
                    break;
                }
            }

            for (int i = timeArraylocation1 + 1000; i < SignalGenerator.memorySize - 100; i++)
            {
                if (SignalGenerator.data1[i + 10] < SignalGenerator.data1[i] - riseThreshold)
                {
                    timeArraylocation2 = i;
                    break;
                }
            }

            int difference = timeArraylocation2 - timeArraylocation1;

            double samRate = SignalGenerator.samplingRate
                            * Oscilloscope.reconstructionDecimationfactor;//this is the new sampling rate after reconstruction

            double rst = (double)difference / samRate;

            if (timeArraylocation1 == 0 || timeArraylocation2 == 0)
            {
                rst = 100000;
            }

            return rst * 1e9;//to nano second
        }

        public static double getCH2RiseToRise()
        {
            updateDataForDLL();
            int riseThreshold = 20;

            int timeArraylocation1 = 0;
            int timeArraylocation2 = 0;

            for (int i = 0; i < SignalGenerator.memorySize - 100; i++)
            {
                if (SignalGenerator.data2[i + 10] > SignalGenerator.data2[i] + riseThreshold)
                {
                    timeArraylocation1 = i;
                    break;
                }
            }

            for (int i = timeArraylocation1 + 1000; i < SignalGenerator.memorySize - 100; i++)
            {
                if (SignalGenerator.data2[i + 10] > SignalGenerator.data2[i] + riseThreshold)
                {
                    timeArraylocation2 = i;
                    break;
                }
            }

            int difference = timeArraylocation2 - timeArraylocation1;

            double samRate = SignalGenerator.samplingRate
                            * Oscilloscope.reconstructionDecimationfactor;//this is the new sampling rate after reconstruction
            double rst = (double)difference / samRate;

            if (timeArraylocation1 == 0 || timeArraylocation2 == 0)
            {
                rst = 100000;
            }

            return rst * 1e9;//to nano second
        }

        public static double getCH2FallToFall()
        {
            updateDataForDLL();
            int riseThreshold = 20;

            int timeArraylocation1 = 0;
            int timeArraylocation2 = 0;

            for (int i = 0; i < SignalGenerator.memorySize - 100; i++)
            {
                if (SignalGenerator.data2[i + 10] < SignalGenerator.data2[i] - riseThreshold)
                {
                    timeArraylocation1 = i;
                    break;
                }
            }

            for (int i = timeArraylocation1 + 1000; i < SignalGenerator.memorySize - 100; i++)
            {
                if (SignalGenerator.data2[i + 10] < SignalGenerator.data2[i] - riseThreshold)
                {
                    timeArraylocation2 = i;
                    break;
                }
            }

            int difference = timeArraylocation2 - timeArraylocation1;

            double samRate = SignalGenerator.samplingRate
                            * Oscilloscope.reconstructionDecimationfactor;//this is the new sampling rate after reconstruction
            double rst = (double)difference / samRate;

            if (timeArraylocation1 == 0 || timeArraylocation2 == 0)
            {
                rst = 100000;
            }

            return rst * 1e9;//to nano second
        }

        /// <summary>
        /// In normal mode this fetches one frame through the timer operation and fills ch1Data and
        /// ch2Data, with numData + numberOfAdditionalDataPointsRequired points each. It does
        /// nothing during calibration or when dataIsGood is false, so ch1Data and ch2Data keep the
        /// previous frame.
        /// </summary>
        public static void updateDataForDLL()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)//the instrument needs to be calibrated before doing this
            {
                timer.PerformOperation();

                if (SignalGenerator.dataIsGood == true)
                {
                    // The helpers that produce the data must return at least numberOfPoints
                    // values, because the loops below index up to that count.
                    int numberOfPoints = SignalGenerator.numData + numberOfAdditionalDataPointsRequired;

                    int[] ch1DataTemp = new int[numberOfPoints];
                    int[] ch2DataTemp = new int[numberOfPoints];

                    //**********************************************************************************************
                    if (Oscilloscope.bandwidthLimit)
                    {
                        ch1DataTemp = scopeFilter.applySmoothFilter(1);
                    }
                    else
                    {
                        // Sinc interpolation is used when the frequency is unknown or below the
                        // interpolation threshold. Otherwise the data is rearranged directly. The
                        // fourth argument tells the interpolator whether the other channel is off.
                        if (SignalGenerator.ch1CanNotFindFrequency ||
                                    SignalGenerator.ch1Frequency < SignalGenerator.interpolationThresholdfreq)
                        {
                            ch1DataTemp = signalInterpolation.getSincInterpolatedPoints(
                                    SignalGenerator.data1, SignalGenerator.ch1Noise,
                                    !Oscilloscope.ch2On, 1, numberOfAdditionalDataPointsRequired);
                        }
                        else
                        {
                            ch1DataTemp = arrangeScopeData.getDataPoints(1, SignalGenerator.data1,
                                    SignalGenerator.ch1NarrowPulse, numberOfAdditionalDataPointsRequired);
                        }
                    }

                    // The noise flag is cleared every frame, so a single noisy frame does not lock
                    // interpolation out for the frames that follow.
                    SignalGenerator.ch1Noise = false;//we want to give another chanse to the interpolation

                    //**********************************************************************************************

                    //applying vertical factors
                    if (Oscilloscope.ch1VDivIndex == 0 || Oscilloscope.ch1VDivIndex == 1)
                    {
                        for (int i = 0; i < numberOfPoints; i++)
                        {
                            ch1DataTemp[i] = (int)(Oscilloscope.ch1GainFactor * ch1DataTemp[i]);
                        }
                    }

                    //------------- summation of signals is done here -----------------------
                    if (Oscilloscope.average ||
                        (scopeMeasurements.measurementsIsBeingDone && scopeMeasurements.auto))
                    {
                        if (scopeMeasurements.measurementsIsBeingDone)
                        {
                            Oscilloscope.numberOfAverages = 10;//for scope measurements minimu averging is 10
                        }
                        //reset number of sigals summation if there is a setting change
                        if ((Oscilloscope.ch1SettinghasChanged == false)
                            && Oscilloscope.triggerOrTiminghasChanged == false)
                        {
                            ch1NumberOfSignalSummation++;
                            if (ch1NumberOfSignalSummation > Oscilloscope.numberOfAverages)
                            {
                                ch1NumberOfSignalSummation = Oscilloscope.numberOfAverages;
                            }
                        }
                        else//if there is a setting change average starts again
                        {
                            ch1NumberOfSignalSummation = 1;
                        }

                        // This shifts the history one slot toward older frames; slot
                        // numberOfAverages-1 is discarded. It goes through a copy because an
                        // in-place forward shift would smear slot 0 across every slot.
                        for (int j = 0; j < numberOfPoints; j++)
                        {
                            int[] signalShiftHoldrer = new int[Oscilloscope.numberOfAverages];

                            for (int i = 1; i < Oscilloscope.numberOfAverages; i++)
                            {
                                signalShiftHoldrer[i] = signalTempCh1[j, i - 1];
                            }

                            for (int i = 1; i < Oscilloscope.numberOfAverages; i++)
                            {
                                signalTempCh1[j, i] = signalShiftHoldrer[i];
                            }
                        }

                        // The newest frame goes into slot 0, and the temp array is reused as the
                        // accumulator.
                        for (int i = 0; i < numberOfPoints; i++)
                        {
                            signalTempCh1[i, 0] = ch1DataTemp[i];
                            ch1DataTemp[i] = 0;
                        }

                        for (int i = 0; i < numberOfPoints; i++)
                        {
                            for (int j = 0; j < ch1NumberOfSignalSummation; j++)
                            {
                                ch1DataTemp[i] = signalTempCh1[i, j] + ch1DataTemp[i];
                            }
                        }

                        // Integer division truncates toward zero. For example, a sum of -7 over 2
                        // frames gives -3.
                        for (int i = 0; i < numberOfPoints; i++)
                        {
                            ch1Data[i] = ch1DataTemp[i] / ch1NumberOfSignalSummation;
                        }
                    }
                    else
                    {
                        ch1NumberOfSignalSummation = 1;
                        for (int i = 0; i < numberOfPoints; i++)
                        {
                            ch1Data[i] = ch1DataTemp[i];
                        }
                    }

                    //**********************************************************************************************
                    if (Oscilloscope.bandwidthLimit)
                    {
                        ch2DataTemp = scopeFilter.applySmoothFilter(2);
                    }
                    else
                    {
                        // Ch2 follows the same steps as ch1, but only Oscilloscope.average enables
                        // its averaging, not the measurement mode.
                        if (SignalGenerator.ch2CanNotFindFrequency ||
                                    SignalGenerator.ch2Frequency < SignalGenerator.interpolationThresholdfreq)
                        {
                            ch2DataTemp = signalInterpolation.getSincInterpolatedPoints(
                                        SignalGenerator.data2, SignalGenerator.ch2Noise,
                                        !Oscilloscope.ch1On, 2, numberOfAdditionalDataPointsRequired);
                        }
                        else
                        {
                            ch2DataTemp = arrangeScopeData.getDataPoints(
                                    2, SignalGenerator.data2, SignalGenerator.ch2NarrowPulse, numberOfAdditionalDataPointsRequired);
                        }

                        SignalGenerator.ch2Noise = false;//we want to give another chanse to the interpolation

                    }

                    //**********************************************************************************************
                    //applying vertical factors
                    if (Oscilloscope.ch2VDivIndex == 0 || Oscilloscope.ch2VDivIndex == 1)
                    {
                        for (int i = 0; i < numberOfPoints; i++)
                        {
                            ch2DataTemp[i] = (int)(Oscilloscope.ch2GainFactor * ch2DataTemp[i]);
                        }
                    }

                    //------------- summation of signals is done here -----------------------
                    if (Oscilloscope.average)
                    {
                        //reset number of sigals summation if there is a setting change
                        if ((Oscilloscope.ch2SettinghasChanged == false)
                            && Oscilloscope.triggerOrTiminghasChanged == false)
                        {
                            ch2NumberOfSignalSummation++;
                            if (ch2NumberOfSignalSummation > Oscilloscope.numberOfAverages)
                            {
                                ch2NumberOfSignalSummation = Oscilloscope.numberOfAverages;
                            }
                        }
                        else//if there is a setting change average starts again
                        {
                            ch2NumberOfSignalSummation = 1;
                        }

                        for (int j = 0; j < numberOfPoints; j++)
                        {
                            int[] signalShiftHoldrer = new int[Oscilloscope.numberOfAverages];

                            for (int i = 1; i < Oscilloscope.numberOfAverages; i++)
                            {
                                signalShiftHoldrer[i] = signalTempCh2[j, i - 1];
                            }

                            for (int i = 1; i < Oscilloscope.numberOfAverages; i++)
                            {
                                signalTempCh2[j, i] = signalShiftHoldrer[i];
                            }
                        }

                        for (int i = 0; i < numberOfPoints; i++)
                        {
                            signalTempCh2[i, 0] = ch2DataTemp[i];
                            ch2DataTemp[i] = 0;
                        }

                        for (int i = 0; i < numberOfPoints; i++)
                        {
                            for (int j = 0; j < ch2NumberOfSignalSummation; j++)
                            {
                                ch2DataTemp[i] = signalTempCh2[i, j] + ch2DataTemp[i];
                            }
                        }

                        for (int i = 0; i < numberOfPoints; i++)
                        {
                            ch2Data[i] = ch2DataTemp[i] / ch2NumberOfSignalSummation;
                        }
                    }
                    else
                    {
                        ch2NumberOfSignalSummation = 1;
                        for (int i = 0; i < numberOfPoints; i++)
                        {
                            ch2Data[i] = ch2DataTemp[i];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The timer must be running before the mode flag is set, because the first high-speed
        /// receive takes timestamps. The clock is then re-derived from the last normal
        /// time-per-div, and the buffers are shrunk back to numData points.
        /// </summary>
        public static void activateHighSpeedDataTransfer()
        {

            startMicroTimer();
            USBDevice.highSpeedTransferMode = true;
            USBDevice.getSecondWordByteLSB(0, USBDevice.highSpeedTransferMode);
            USBDevice.setScope();
            getTimePerDivForTheHighSpeedMode(previousTime);
            numberOfAdditionalDataPointsRequired = 0;
            changeDataLength();//return back the number of points to the default
        }

        /// <summary>
        /// setTimePerDiv is first called with 500, or 1000 when the stored value is 500, so that
        /// previousTime differs from it. The second call then passes the change check and resends
        /// the normal-mode time base.
        /// </summary>
        public static void deActivateHighSpeedDataTransfer()
        {
            stopMicroTimer();
            USBDevice.highSpeedTransferMode = false;
            USBDevice.getSecondWordByteLSB(0, USBDevice.highSpeedTransferMode);
            USBDevice.setScope();
            double previousTimePerDiv = previousTime;
            setTimePerDiv(previousTimePerDiv == 500 ? 1000 : 500);
            setTimePerDiv(previousTimePerDiv);
        }

        /// <summary>
        /// startMicroTimer and stopMicroTimer must stay paired. Each start adds one handler, and a
        /// second start without a stop would count each tick twice.
        /// </summary>
        private static void startMicroTimer()
        {
            finetimer.MicroTimerElapsed += new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
            // The interval is 10 µs, so one count of timeInMicroseconnds equals 10 µs, not 1 µs.
            finetimer.Interval = 10;//micro seconds
            finetimer.Enabled = true;
        }

        /// <summary>
        /// Returns the measured time for one receive and processing cycle in high-speed mode, or
        /// 1e6 in normal mode. Each timer tick is 10 µs, which is why the sum of the tick counts is
        /// multiplied by 10.
        /// </summary>
        public static double getDeltaTimeBetweenTriggers()
        {
            if (USBDevice.highSpeedTransferMode == true)
            {
                // The tick counts are ulong. The difference is cast to uint and wraps if the
                // post-receive time is older than the pre-receive time, for example after the
                // timer has been reset.
                uint usbTransferTime = (uint)(postRecieveTimeInMicroseconnds -
                                             preRecieveTimeInMicroseconnds);
                uint rawReading = 10 * (usbTransferTime + signalProcessingTimeInMicroseconnds);

                double time = rawReading;

                return time;
            }
            else
            {
                return 1e6;
            }
        }

        private static void stopMicroTimer()
        {
            finetimer.Enabled = false;
            finetimer.MicroTimerElapsed -= new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
            // The counter restarts from zero, so timestamps left from the previous session become
            // larger than the new count until the next receive.
            timeInMicroseconnds = 0;//once micro timer stops reset it before it starts again
        }

        /// <summary>
        /// Runs on the MicroTimer's thread. The increment is not atomic against reads from the
        /// receive path.
        /// </summary>
        private static void OnTimedEvent(Object sender, MicroTimerEventArgs timerEventArgs)
        {
            timeInMicroseconnds++;
        }

        /// <summary>
        /// In high-speed mode the sampling clock is chosen from the time-per-div value, taking 10
        /// divisions across numData samples. For example, with time = 1000 and numData = 500, the
        /// period is 20 and the rate is 1e9/20 = 50e6.
        /// </summary>
        private static void getTimePerDivForTheHighSpeedMode(double time)
        {
            bool halfRateMode = false;
            byte dddClock = 16;

            // time is treated as nanoseconds per division, since the rate is 1e9 divided by the
            // period.
            double samplingPeriod = 10 * time / SignalGenerator.numData;

            double samplingRate = 1e9 / samplingPeriod;
            // This is a two-stage boost for slow rates. Below 15e6 the rate is multiplied by 4 and
            // the dddClock divider is changed. If it is still below 15e6 it is multiplied by 8 and
            // half-rate mode is set. For example, 1e6 becomes 4e6 and then 32e6.
            if (samplingRate < 15e6)
            {
                samplingRate = 4 * samplingRate;
                dddClock = 18;
            }

            if (samplingRate < 15e6)
            {
                samplingRate = 8 * samplingRate;
                halfRateMode = true;
            }

            // The half-rate bit must reach the scope word before the clock command is sent. The
            // clock command reuses dataOut and overwrites bytes 0, 1 and 3.
            USBDevice.getFirstWordByteLSB(2, halfRateMode);
            USBDevice.setScope();
            USBDevice.dataOut[1] = 1;
            USBDevice.dataOut[0] = 6;
            USBDevice.dataOut[3] = dddClock;
            USBDevice.send();
            SignalGenerator.sendSampleRate(samplingRate);
        }

        /// <summary>
        /// Sets external, normal trigger state in the flags and sends the rising-edge, normal and
        /// auto bits together in one update.
        /// </summary>
        private static void setExternalTriggerForHoghSpeedhighspeed()
        {
            Oscilloscope.trigIndex = 0;//bit 0 and bit 1 is controlled by trigIndex: LSB
            Oscilloscope.autoTrigger = false;
            Oscilloscope.normalTrigger = true;
            Oscilloscope.singleTrigger = false;

            bool risingTrig = true;//'0' is low or falling edge; 1 is high or rising
            bool normalTrig = true;//This will work in alt mode so both normal and auto trigger mode are set
            bool autoTrig = true;

            USBDevice.getThirdWordByteLSB(2, risingTrig);
            USBDevice.getFirstWordByteLSB(3, normalTrig);
            USBDevice.getFirstWordByteLSB(4, autoTrig);
            USBDevice.setScope();
        }

        /// <summary>
        /// Reads one packet of 2048 bytes or more and turns it into trigger-aligned samples in
        /// SignalGenerator.data1/data2. When USBDevice.receive fails, the data arrays keep the
        /// previous capture and the timing stamps for the post-receive time are not advanced.
        /// </summary>
        private static void getHighSpeedData()
        {
            // The processing time is the span from the end of the previous receive to the start of
            // this one, in timer ticks. The uint cast wraps if the timer was reset in between.
            signalProcessingTimeInMicroseconnds = (uint)(timeInMicroseconnds -
                                                        postRecieveTimeInMicroseconnds);
            preRecieveTimeInMicroseconnds = timeInMicroseconnds;
            // It can fail if the threshold has disappeared; in that case no sample is touched.
            if (USBDevice.receive() == true)//it can fail if the threshold has disapered
            {
                postRecieveTimeInMicroseconnds = timeInMicroseconnds;

                int dataOfArrays = 1024;
                byte[] data1 = new byte[dataOfArrays];
                byte[] data2 = new byte[dataOfArrays];

                // The bytes are interleaved: odd indexes belong to ch1 and even indexes to ch2.
                // For example, dataIn[0] goes to ch2 sample 0 and dataIn[1] goes to ch1 sample 0.
                // This reads dataIn[0..2047], so dataIn must hold at least 2048 bytes.
                for (int i = 0; i < dataOfArrays; i++)
                {
                    int input = 2 * i;
                    data1[i] = USBDevice.dataIn[input + 1];//odd indexes
                    data2[i] = USBDevice.dataIn[input];//even indexes
                }

                // Byte 2046 holds the write position of a circular buffer. The oldest sample is
                // the one just after it.
                int rollOverCounter = USBDevice.dataIn[2046];
                int sizeOfPackets = 256;
                byte[] ch1PacketRealy = new byte[sizeOfPackets];
                byte[] ch2PacketRealy = new byte[sizeOfPackets];

                // This unrolls the first 256 samples so the oldest comes first. For example, with
                // rollOverCounter = 10, output 0 takes input 11 and output 245 takes input 0. Only
                // 256 samples are reordered; samples 256..1023 stay in received order.
                for (int i = 0; i < sizeOfPackets; i++)
                {
                    int ch12Index = (rollOverCounter + i + 1) % sizeOfPackets;
                    ch1PacketRealy[i] = data1[ch12Index];//data is rolled over
                    ch2PacketRealy[i] = data2[ch12Index];//this corrects it so they comes up in right order
                }

                for (int i = 0; i < sizeOfPackets; i++)
                {
                    data1[i] = ch1PacketRealy[i];
                    data2[i] = ch2PacketRealy[i];
                }

                //this is the data point which the time to reference zero
                int shift = -Oscilloscope.triggerPointShift;//Used to set trigger point position
                if (shift > 0)
                {
                    shift = 0;
                }

                if (shift < -512)
                {
                    shift = -512;
                }

                // outputIndex reaches at most numData - 1 + 512. It has to stay below 1024, so
                // numData must not exceed 512 here.
                for (int i = 0; i < SignalGenerator.numData; i++)
                {
                    int outputIndex = i - shift;
                    SignalGenerator.data1[i] = data1[outputIndex];
                    SignalGenerator.data2[i] = data2[outputIndex];
                }
            }
        }

        /// <summary>
        /// The high-speed value is converted to the same signed scale as the normal path: sample ×
        /// (-2 × gain) minus the bias term, which equals -2 × gain × (sample - bias).
        /// </summary>
        private static void getHighSpeedCH1Data()
        {
            getHighSpeedData(); //sets SignalGenerator.data1 and SignalGenerator.data2
            double ch1Gain = -2.0 * Oscilloscope.ch1GainFactor;
            double bias = ch1Gain * SignalGenerator.bias;

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                ch1Data[i] = (int)(ch1Gain * SignalGenerator.data1[i] - bias);
            }
        }

        private static void getHighSpeedCH2Data()
        {
            getHighSpeedData(); //sets SignalGenerator.data1 and SignalGenerator.data2

            double ch2Gain = -2.0 * Oscilloscope.ch2GainFactor;
            double bias = ch2Gain * SignalGenerator.bias;

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                ch2Data[i] = (int)(ch2Gain * SignalGenerator.data2[i] - bias);
            }
        }

        private static void getHighSpeedSychronizedCH1AndCh2Data()
        {
            getHighSpeedData(); //sets SignalGenerator.data1 and SignalGenerator.data2

            double ch1Gain = -2.0 * Oscilloscope.ch1GainFactor;
            double bias = ch1Gain * SignalGenerator.bias;

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                // Subtracting the scaled bias centres the unsigned byte on zero.
                ch1Data[i] = (int)(ch1Gain * SignalGenerator.data1[i] - bias);//signed to unsigned adjustment
            }

            double ch2Gain = -2.0 * Oscilloscope.ch2GainFactor;
            bias = ch2Gain * SignalGenerator.bias;

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                ch2Data[i] = (int)(ch2Gain * SignalGenerator.data2[i] - bias);//signed to unsigned adjustment
            }
        }

        /// <summary>
        /// The point count becomes 2 × numData.
        /// </summary>
        public static void setTheDataSizeTo1K()
        {
            numberOfAdditionalDataPointsRequired = SignalGenerator.numData;
            changeDataLength();
        }

        public static void setTheDataSizeToDefault()
        {
            numberOfAdditionalDataPointsRequired = 0;
            changeDataLength();
        }

        /// <summary>
        /// Reallocating the buffers discards the averaging history and the last frame.
        /// </summary>
        private static void changeDataLength()
        {
            int numberOfPoints = SignalGenerator.numData + numberOfAdditionalDataPointsRequired;
            signalTempCh1 = new int[numberOfPoints, Oscilloscope.maxNumberOfAveraging];
            signalTempCh2 = new int[numberOfPoints, Oscilloscope.maxNumberOfAveraging];
            ch1Data = new int[numberOfPoints];
            ch2Data = new int[numberOfPoints];
        }

		~Scope()
		{
			GC.Collect();
		}
	}
}
