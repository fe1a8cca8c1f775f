using System;
using BrivoMex;
using System.Windows;

namespace BrivoMex
{
    /// <summary>
    /// Static facade over ArbitraryGenerator and USBDevice for the waveform generator. Every setter
    /// skips its work while calibration is in progress and keeps a "previous" value so the
    /// generator DLL setup runs again only when a setting actually changes.
    /// </summary>
    public class Generator
    {
        #region Class Variables
        static Window arbGenerator;       
        public static bool reconstructionFilter = true;
        public static double samplingRate = 1000000;
        public static int[] signal = new int[arbSignalPlot.arbDataSize];
        public static double previousSamplingrate = -1;
        public static double previousSignalfrequency = -1;
        public static double previousBurstRate = -1;
        public static double burstRateDll = 1000; // in micro seconds
        /// <summary>
        /// The previous offset, amplitude and duty start at 10000 and the other previous values at
        /// -1, so the first real request differs from them and is applied.
        /// </summary>
        public static double previousOffset = 10000;
        public static double previousAmplitude = 10000;
        public static int previousDuty = 10000;

        // previous Index is set to an arbitray number(1000000) so that signalIndex and previousIndex are different atleast in the beginning
        // thus making the dll to load signal index 1(bypass mode) to the DAC.
        public static int previousIndex = 1000000; 

        // message signal index is set to an arbitray number(1000000) so that messageSignalIndexand previousMessageIndex are different atleast in the beginning
        // thus making the dll to load message signal index 0 to the DAC.
        public static int previousMessageSignalIndex = 1000000; 
        public static int previousBurstCount = -1;        
        #endregion Class Variables

        #region Functions
        /// <summary>
        /// Uploads the custom samples in signal[] to the generator memory and then sets amplitude
        /// and offset. Calling it during calibration does nothing.
        /// </summary>
        public static void updateSignal()
        {
            if(InitializeTheInstrument.calibrationInProgress==false)
            {
                ArbitraryGenerator.standard = false;
                // signalIndex 1000 matches none of the standard shape indices, so a later shape
                // selection differs from it and runs the DLL setup again.
                ArbitraryGenerator.signalIndex = 1000;
                previousIndex = ArbitraryGenerator.signalIndex;
                ArbitraryGenerator.arbgen = true;
                // The four MSB bits of the second word take !arbgen, which is false here, and
                // setScope pushes the changed control words to the device.
                USBDevice.getSecondWordByteMSB(7, !ArbitraryGenerator.arbgen);
                USBDevice.getSecondWordByteMSB(6, !ArbitraryGenerator.arbgen);
                USBDevice.getSecondWordByteMSB(5, !ArbitraryGenerator.arbgen);
                USBDevice.getSecondWordByteMSB(4, !ArbitraryGenerator.arbgen);
                USBDevice.setScope();
                USBDevice.getDCGainregister(3, ArbitraryGenerator.arbgen);
                USBDevice.getDCGainregister(6, !ArbitraryGenerator.arbgen);
                USBDevice.setDCGains();

                // n Packet Transfer - Used in Calibration
                if (USBDevice.onePacketTransfer == true)
                {
                    // During calibration the device runs in n packet mode, so the transfer size is
                    // widened for the upload and the flag makes sure one packet mode is restored
                    // afterwards.
                    USBDevice.doMemorySizeTransfer();
                    USBDevice.resetToOnePacketdataTransfer = true;
                }
                
                ArbitraryGenerator.filterBypass = Generator.reconstructionFilter;

                // dictates whether the reconstruction filter is On or Off
                USBDevice.getFirstWordByteLSB(7, ArbitraryGenerator.filterBypass);
                //SendSamplingFrequency
                USBDevice.getThirdWordByteLSB(1, false);
                // The filter bit and the sampling frequency must reach the hardware before the
                // samples are sent.
                USBDevice.setScope();
                ArbitraryGenerator.sendSamplingfreq(Generator.samplingRate);
                previousSamplingrate = Generator.samplingRate;
                int[] dataArray=new int[arbSignalPlot.arbDataSize];

                // Both branches copy signal[] unchanged, so the filter setting does not change the
                // uploaded data.
                if(ArbitraryGenerator.filterBypass)
                {
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                        dataArray[i] = signal[i];
                }
                    
                else
                {
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                        dataArray[i] = signal[i];
                }

                int memsize =  arbSignalPlot.signalPlotMemorySize;

                // When the mapping starts at 1, sample 0 goes out by itself first as a high byte
                // and a low byte under command 0x01, and the main loop starts at sample 1.
                if (calibrate.dataMappingStartingPoint == 1)
                {
                    USBDevice.dataOut[7] = (byte)(dataArray[0] >> 8);
                    USBDevice.dataOut[6] = (byte)(dataArray[0] % 256);
                    USBDevice.dataOut[1] = 0x01;
                    USBDevice.send();
                }
                
                // Each sample takes two bytes starting at dataOut[2]. The high byte is the sample
                // shifted right by 6. The low byte holds bits 2 to 7 of the sample in its upper
                // nibble. For example, 1000 gives 1000>>6 = 15, and (250 % 64) << 4 = 58 << 4 =
                // 928, which is cast to byte as 160.
                for (int counter = 0; counter < (arbSignalPlot.arbDataSize-calibrate.dataMappingStartingPoint); counter++)
                {
                    USBDevice.dataOut[(2 * counter) + 3] = (byte)(dataArray[counter+calibrate.dataMappingStartingPoint] >> 6);
                    USBDevice.dataOut[(2 * counter) + 2] = (byte)((((dataArray[counter + calibrate.dataMappingStartingPoint] / 4) % 64) << 4));

                    // Bit 0 of the low byte marks which half of memory the sample falls in: it is
                    // set for the first memsize/2 samples and cleared for the rest.
                    if (counter < memsize / 2)
                    {
                        if (USBDevice.dataOut[(2 * counter) + 2] % 2 == 0)
                            USBDevice.dataOut[(2 * counter) + 2]++;
                    }
                    else if (USBDevice.dataOut[(2 * counter) + 2] % 2 == 1)
                    {
                        USBDevice.dataOut[(2 * counter) + 2]--;
                    }

                    // Bit 2 of the low byte is cleared for every sample, so only the marker in the
                    // loop below ever sets it.
                    if ((USBDevice.dataOut[(2 * counter) + 2] / 4) % 2 != 0)
                    {
                        USBDevice.dataOut[(2 * counter) + 2] = (byte)(USBDevice.dataOut[(2 * counter) + 2] - 4);
                    }
                } 

                // Only the word at index memsize-2 gets +4, which sets bit 2 on that one word.
                // This works because the loop above cleared bit 2 everywhere.
                for (int counter = 0; counter < arbSignalPlot.arbDataSize; counter++)
                {
                    if (counter == memsize - 2)
                    {
                        USBDevice.dataOut[(2 * counter) + 2] = (byte)(USBDevice.dataOut[(2 * counter) + 2] + 4);
                    }
                }
                
                // Command 0x06 sends the whole packed sample buffer in one transfer.
                USBDevice.dataOut[1] = 0x06;
                USBDevice.send();  

                // n Packet Transfer - Used in Calibration
                if (USBDevice.resetToOnePacketdataTransfer == true)
                {
                    USBDevice.doOnePacketTransfer();
                    USBDevice.resetToOnePacketdataTransfer = false;
                }
                
                //Set the User defined amplitude and Offset
                ArbitraryGenerator.peakToPeakAmplitude = 2000;
                // This passes 2 to setAmplitude, which multiplies by 1000 back to 2000. It only
                // takes effect when the value differs from previousAmplitude.
                setAmplitude(ArbitraryGenerator.peakToPeakAmplitude / 1000);
                ArbitraryGenerator.offset = 0;//users choice default value is 0 Volts
                setOffset(1000 * ArbitraryGenerator.offset);
            }
        }

        /// <summary>
        /// Value is scaled by 1000 into peakToPeakAmplitude. Any exception from the DLL setup is
        /// discarded, and previousAmplitude is left unchanged when that happens.
        /// </summary>
        public static void setAmplitude(double value)
        {
            try
            {
                if (InitializeTheInstrument.calibrationInProgress == false && value != previousAmplitude)
                {
                    ArbitraryGenerator.peakToPeakAmplitude = 1000 * value; 
                    ArbitraryGenerator.getDllSetUp();
                    previousAmplitude = value;
                }
            }
            catch { }
        }

        /// <summary>
        /// Value is scaled by 1000 into offset. It is skipped when equal to the last applied
        /// offset, and failures are discarded.
        /// </summary>
        public static void setOffset(double value)
        {
            try
            {
                if (InitializeTheInstrument.calibrationInProgress == false && value != previousOffset)
                {
                    ArbitraryGenerator.offset = value * 1000;
                    ArbitraryGenerator.getDllSetUp();
                    previousOffset = value;
                }
            }
            catch { }
        }

        /// <summary>
        /// Clamps the rate to the plot's minimum and maximum before sending. The unclamped
        /// comparison is done against the last clamped value sent.
        /// </summary>
        public static void setSamplingRate(double value)
        {
            try
            {
                if (InitializeTheInstrument.calibrationInProgress == false && value != previousSamplingrate)
                {
				   //Above Max Sampling Frequency          
                   if (value > arbSignalPlot.maxSamplingRate)
                        value = arbSignalPlot.maxSamplingRate;
                    //Below Minimum Sampling Frequency
                    if (value < arbSignalPlot.minimumSamplingRate)
                    
                        value = arbSignalPlot.minimumSamplingRate;

                    ArbitraryGenerator.sendSamplingfreq(value);
                    previousSamplingrate = value;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clamps the duty cycle to the generator limits before the DLL setup. previousDuty holds
        /// the clamped value.
        /// </summary>
        public static void setDutyCycle(int value)
        {
            try
            {
                if (InitializeTheInstrument.calibrationInProgress == false && value != previousDuty)
                {
                    if (value < ArbitraryGenerator.dutyCycleLowerLimit)
                    {
                        value = ArbitraryGenerator.dutyCycleLowerLimit;
                    }
                    if (value > ArbitraryGenerator.dutyCycleUpperLimit)
                    {
                        value = ArbitraryGenerator.dutyCycleUpperLimit;
                    }
                    ArbitraryGenerator.dutyCycle = value;
                    ArbitraryGenerator.getDllSetUp();
                    previousDuty = value;
                }
            }
            catch { }
        }

        /// <summary>
        /// Clears the single cycle mode bit and the trigger reset bit so the output runs
        /// continuously.
        /// </summary>
        public static void makeTheSignalContinueous()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                bool singleCycle = false;//Generator mode
                bool inbetweenCycles = false;//Trigger Reset

                USBDevice.getSecondWordByteLSB(0, singleCycle);
                USBDevice.getFirstWordByteLSB(6, inbetweenCycles);
                USBDevice.setScope();
            }
        }

        /// <summary>
        /// Sets both the single cycle and trigger reset bits. After this, each cycle is produced by
        /// generateOneCycleOfTheSignal.
        /// </summary>
        public static void makeTheSignalSingleCycle()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                bool singleCycle = true;
                bool inbetweenCycles = true;//Trigger Reset
                USBDevice.getSecondWordByteLSB(0, singleCycle);
                USBDevice.getFirstWordByteLSB(6, inbetweenCycles);
                USBDevice.setScope();
            }
        }

        /// <summary>
        /// Sends the current dataOut buffer as it stands. This only produces one cycle while single
        /// cycle mode is set.
        /// </summary>
        public static void generateOneCycleOfTheSignal()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                //Generate Signal Use Only in the SingleCycle option
                USBDevice.send();
            }
        }

        public static void setSignalFrequency(double value)
        {
            try
            {
                if (InitializeTheInstrument.calibrationInProgress == false && value != previousSignalfrequency)
                {
                    ArbitraryGenerator.signalFrequency = value;
                    ArbitraryGenerator.getDllSetUp();
                    previousSignalfrequency = value;
                }
            }
            catch { }
        }

        public static void generateSine()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                // Each shape selector runs the DLL setup only when the shape index changes. A
                // repeat selection only records the index.
                ArbitraryGenerator.signalIndex = (int)ArbitraryGenerator.Signal_Index.Sine;
                //Call setupDll for only First time or When the signal type is changed
                if (ArbitraryGenerator.signalIndex != previousIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousIndex = ArbitraryGenerator.signalIndex;
            }
        }
       
        public static void generatePulse()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                ArbitraryGenerator.signalIndex = (int)ArbitraryGenerator.Signal_Index.Pulse;
                //Call setupDll for only First time or When the signal type is changed
                if (ArbitraryGenerator.signalIndex != previousIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousIndex = ArbitraryGenerator.signalIndex;
            }
        }

        public static void generateSquare()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                ArbitraryGenerator.signalIndex = (int)ArbitraryGenerator.Signal_Index.Square;
                //Call setupDll for only First time or When the signal type is changed
                if (ArbitraryGenerator.signalIndex != previousIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }

                previousIndex = ArbitraryGenerator.signalIndex;
            }
        }

        public static void generateTriangle()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                ArbitraryGenerator.signalIndex = (int)ArbitraryGenerator.Signal_Index.Triangle;
                //Call setupDll for only First time or When the signal type is changed
                if (ArbitraryGenerator.signalIndex != previousIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousIndex = ArbitraryGenerator.signalIndex;
            }
        }

        public static void generateRisingRamp()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                ArbitraryGenerator.signalIndex = (int)ArbitraryGenerator.Signal_Index.Rising_Ramp;
                //Call setupDll for only First time or When the signal type is changed
                if (ArbitraryGenerator.signalIndex != previousIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousIndex = ArbitraryGenerator.signalIndex;
            }
        }

        public static void generateFallingRamp()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                ArbitraryGenerator.signalIndex = (int)ArbitraryGenerator.Signal_Index.Falling_Ramp;
                //Call setupDll for only First time or When the signal type is changed
                if (ArbitraryGenerator.signalIndex != previousIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousIndex = ArbitraryGenerator.signalIndex;
            }
        }

        #region Burst Generate Functions
        //Set the Signal Index to Burst
        //Set the Range of the Signal Frequency 
        //So the Burst will be generated only in the frequency range that is set
        private static void generateBurst()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                ArbitraryGenerator.signalIndex = (int)ArbitraryGenerator.Signal_Index.BURST;
                //Call setupDll for only First time or When the signal type is changed
                if (ArbitraryGenerator.signalIndex != previousIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousIndex = ArbitraryGenerator.signalIndex;

                //Set the User to generate the Burst Only in the FrequencyRange that is set
                int frequencyUpperLimit = 20000000;//20 Mhz is the upper limit
                int frequencyLowerLimit = 1000;

                //If the frequency of the burst is set below the burst generation frequency then
                //Set the burst to generate at the burst generation frequency
                if (ArbitraryGenerator.signalFrequency < frequencyLowerLimit)
                {
                    setSignalFrequency(frequencyLowerLimit);
                }
                //If the frequency of the burst is set above the burst generation frequency then
                //Set the burst to generate at the burst generation frequency
                if (ArbitraryGenerator.signalFrequency > frequencyUpperLimit)
                {
                    setSignalFrequency(frequencyUpperLimit);
                }
            }
        }
        /// <summary>
        /// Each burst variant selects burst mode first and then the message shape. The DLL setup
        /// runs again only if the message index changed.
        /// </summary>
        public static void generateSineBurst()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                //Generate the Burst Message before making the call to the dll
                generateBurst();
                //User Selection of the Message
                ArbitraryGenerator.messageSignalIndex = (int)ArbitraryGenerator.Message_Signal_Index.Sine;
                //Call setupDll for only First time or When the Message type is changed
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;
            }
        }
        public static void generateSquareBurst()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                //Generate the Burst Message before making the call to the dll
                generateBurst();
                //User Selection of the Message
                ArbitraryGenerator.messageSignalIndex = (int)ArbitraryGenerator.Message_Signal_Index.Square;
                //Call setupDll for only First time or When the Message type is changed
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;
            }
        }
        public static void generatePulseBurst()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                //Generate the Burst Message before making the call to the dll
                generateBurst();
                //User Selection of the Message
                ArbitraryGenerator.messageSignalIndex = (int)ArbitraryGenerator.Message_Signal_Index.Pulse;
                //Call setupDll for only First time or When the Message type is changed
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;
            }
        }
        public static void generateTriangleBurst()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                //Generate the Burst Message before making the call to the dll
                generateBurst();
                //User Selection of the Message
                ArbitraryGenerator.messageSignalIndex = (int)ArbitraryGenerator.Message_Signal_Index.Triangle;
                //Call setupDll for only First time or When the Message type is changed
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;
            }
        }
        public static void generateRisingRampBurst()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                //Generate the Burst Message before making the call to the dll
                generateBurst();
                //User Selection of the Message
                ArbitraryGenerator.messageSignalIndex = (int)ArbitraryGenerator.Message_Signal_Index.Rising_Ramp;
                //Call setupDll for only First time or When the Message type is changed
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;
            }
        }
        public static void generateFallingRampBurst()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                //Generate the Burst Message before making the call to the dll
                generateBurst();
                //User Selection of the Message
                ArbitraryGenerator.messageSignalIndex = (int)ArbitraryGenerator.Message_Signal_Index.Falling_Ramp;
                //Call setupDll for only First time or When the Message type is changed
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;
            }
        }

        public static void generateSincBurst()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                //Generate the Burst Message before making the call to the dll
                generateBurst();
                //User Selection of the Message
                ArbitraryGenerator.messageSignalIndex = (int)ArbitraryGenerator.Message_Signal_Index.Sinc;
                //Call setupDll for only First time or When the Message type is changed
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;
            }
        }

        public static void generateCardiacBurst()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                //Generate the Burst Message before making the call to the dll
                generateBurst();
                //User Selection of the Message
                ArbitraryGenerator.messageSignalIndex = (int)ArbitraryGenerator.Message_Signal_Index.Cardiac;
                //Call setupDll for only First time or When the Message type is changed
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;
            }
        }
        public static void generateRisingExponentialBurst()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                //Generate the Burst Message before making the call to the dll
                generateBurst();
                //User Selection of the Message
                ArbitraryGenerator.messageSignalIndex = (int)ArbitraryGenerator.Message_Signal_Index.Rising_Exponential;
                //Call setupDll for only First time or When the Message type is changed
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;
            }
        }
        public static void generateFallingExponentialBurst()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                //Generate the Burst Message before making the call to the dll
                generateBurst();
                //User Selection of the Message
                ArbitraryGenerator.messageSignalIndex = (int)ArbitraryGenerator.Message_Signal_Index.Falling_Exponential;
                //Call setupDll for only First time or When the Message type is changed
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;
            }
        }
        #endregion Burst Generate Functions

        /// <summary>
        /// Sets the Count of the Bust
        /// </summary>
        /// <param name="value">User specified value for the Burst Count</param>
        public static void setBurstCount(int value)
        {
            // The count is clamped to 1 to 500. Unlike the other setters, this one does not check
            // for calibration and does not catch exceptions.
            int minimumBurstCount = 1;
            int maximumBurstCount = 500;
            if (value < minimumBurstCount)
            {
                value = minimumBurstCount;
            }
            if (value > maximumBurstCount)
            {
                value = maximumBurstCount;
            }

            ArbitraryGenerator.burstCount = value;

            //Call setupDll for only First time or When  burst count is changed
            if (ArbitraryGenerator.burstCount != previousBurstCount)
            {
                ArbitraryGenerator.getDllSetUp();
            }
            previousBurstCount = ArbitraryGenerator.burstCount;
        }

        /// <summary>
        /// Sets the Rate of the Burst Count(Frequency of the Burst - not Frequency in the Burst)
        /// </summary>
        /// <param name="value">User specified value for the Burst Rate</param>
        public static void setBurstRate(double value)
        {
            try
            {
                if (InitializeTheInstrument.calibrationInProgress == false && value != previousBurstRate)
                {
                    // An out of range rate leaves burstRateDll unchanged, but the DLL setup still
                    // runs and previousBurstRate records the rejected value.
                    if (value >= ArbitraryGenerator.burstRateLowerLimit && value <= ArbitraryGenerator.burstRateUpperLimit)
                    {
                        burstRateDll = value;
                    }
                    ArbitraryGenerator.getDllSetUp();
                    previousBurstRate = value;
                }
            }
            catch { }
        }
        public static void turnOnTheGenerator()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                //Initialize the Hardware
                InitializeTheInstrument.initializeGenerator();
                // The generator flag is raised only after the hardware initialisation returns.
                Menu.generator = true;
                //The User can now change the Amplitude, Offset and Sampling Rates from the main window
            }
        }
        
        /// <summary>
        /// Zero amplitude and offset stop the output. A sampling rate of 0 is clamped up to the
        /// minimum rate.
        /// </summary>
        public static void turnOffTheGenerator()
        {
            Menu.generator = false;
            setAmplitude(0.0);
            setOffset(0.0);
            setSamplingRate(0.0);
            //The Signal being generated will cease 
        }
        #endregion Functions

        ~Generator()
        {
            GC.Collect();
        }

    }
}
