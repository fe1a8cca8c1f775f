/*
 * Fills the shared sample buffer USBDevice.dataIn with synthetic demo data, two bytes per sample
 * index. getSignal writes two scaled 8-bit analog channels: channel 1 comes from the loaded
 * waveform signalForDemo, and channel 2 from the sine table that getSine fills, so getSine must
 * run first. getSineForLogicAnalyzer and getRandom write 16-bit or 8-bit streams, and a static
 * phase advances on every call. getI2C, getOneWire and getSIM draw bit patterns into rows of
 * demoBitValue and then pack rows 0–7 into bytes. All state is static, so rows and toggles left by
 * one call are still there for the next.
 */
using System;

namespace DorroVex
{
    /// <summary>
    /// Static-only holder: callers set the public fields, then call one generator method per buffer
    /// refresh.
    /// </summary>
    class signalsForDemo
    {
        /// <summary>
        /// Number of valid entries at the front of signalForDemo; getSignal wraps its index modulo
        /// this value. It must not exceed signalForDemo's length. Values of 1 or less make
        /// getSignal draw flat lines.
        /// </summary>
        public static int arbMemorySize = 1;
        /// <summary>
        /// Amplitude and offset of the loaded waveform. getSignal divides by sigAmplitude in both
        /// scaleShift and dataScale.
        /// </summary>
        public static double sigAmplitude = 1.0;
        public static double sigOffset = 1.0;
        /// <summary>
        /// One boolean row per logic channel (16 rows), one column per sample. Rows 8–15 are
        /// overwritten on every pack as copies of rows 0–7.
        /// </summary>
        public static bool[,] demoBitValue = new bool[16, SignalGenerator.memorySize];
        /// <summary>
        /// Raw waveform samples that getSignal reads for channel 1 and offsets against 2^13 and
        /// scaleShift.
        /// </summary>
        public static int[] signalForDemo = new int[arbSignalPlot.arbDataSize];
        /// <summary>
        /// Advanced by one on every logic-analyzer sine or random call and added directly to the
        /// sine argument, so each refresh shifts the wave by one radian.
        /// </summary>
        private static int phase = 0;
        private static int n = 0;
        /// <summary>
        /// k1 and k2 are the square-wave levels in getRandom; they stay static so the toggling
        /// continues across calls.
        /// </summary>
        private static int k1 = 0;
        private static int k2 = 0;
        private static int k3 = 0;
        private static int k4 = 0;
        private static int k5 = 0;
        private static int k6 = 0;
        private static int k7 = 0;
        private static int k8 = 0;
        /// <summary>
        /// Sine table filled by getSine, with values 16384..49152 around 32768; getSignal reads it
        /// for channel 2.
        /// </summary>
        private static int[] sinSignal = new int[SignalGenerator.memorySize];
         /// <summary>
         /// Builds one analog frame: channel 2 goes to even bytes and channel 1 to odd bytes of
         /// dataIn, each clamped to 0..255 after scaling by volt/div and vertical position.
         /// </summary>
         public static void getSignal()
         {
          

             double dataScale = 512;
             double formDataScale = 256;
             double ch1Shift = 0;
             double ch2Shift = 0;
      
             // Offset added to the raw samples before scaling. Example: sigOffset 1 and
             // sigAmplitude 1 give 16 × 1.5 × 1000 = 24000.
             double scaleShift = 16 * (signalsForDemo.sigOffset + signalsForDemo.sigAmplitude / 2.0) * (1000.0 / signalsForDemo.sigAmplitude);

            // Scope or spectrum view: the base scales are multiplied by the selected volt/div
            // entry, and each trace's vertical position becomes its centre level.
            if (Menu.scope == true || Menu.spectrum == true)
            {
                
                // The (int) cast drops any fraction of the product before the index-based
                // corrections below are applied.
                dataScale = (int)(dataScale * Oscilloscope.voltPerDivVals[Oscilloscope.ch1VDivIndex]);
                // Maps the DC position to a byte centre level; a position of 256 gives 255 − 128 =
                // 127.
                ch1Shift = 255 - OscilloscopeMouse.ch1DCPosition/2;
                // Low volt/div indices get a further division by 1000 for channel 1 only; in this
                // block channel 2 has no such step.
                if (Oscilloscope.ch1VDivIndex < 6) dataScale = dataScale / 1000;
                // Index 1 additionally gets a 1.2 factor on top of the division by 1000.
                if (Oscilloscope.ch1VDivIndex == 1) dataScale = dataScale * 1.2;
               

                formDataScale = (int)(formDataScale * Oscilloscope.voltPerDivVals[Oscilloscope.ch2VDivIndex]);
                ch2Shift = 255 - OscilloscopeMouse.ch2DCPosition/2;
                
            }

            // Logger view applies the same channel-1 scaling. Unlike the scope block, it also
            // divides channel 2's scale by 1000 for low indices.
            if (Menu.logger == true  )
            {
                dataScale = (int)(dataScale * Oscilloscope.voltPerDivVals[Oscilloscope.ch1VDivIndex]);
                ch1Shift = 255 - OscilloscopeMouse.ch1DCPosition / 2;
                if (Oscilloscope.ch1VDivIndex < 6) dataScale = dataScale / 1000;
                if (Oscilloscope.ch1VDivIndex == 1) dataScale = dataScale * 1.2;


                formDataScale = (int)(formDataScale * Oscilloscope.voltPerDivVals[Oscilloscope.ch2VDivIndex]);
                ch2Shift = 255 - OscilloscopeMouse.ch2DCPosition / 2;
                if (Oscilloscope.ch2VDivIndex < 6) formDataScale = formDataScale / 1000;
              
            }


            // Final channel-1 divisor. With no view flag set and amplitude 1 it is 512 × 1000 =
            // 512000. With amplitude 0 it becomes infinite, which is why the branch below checks
            // for that case.
            dataScale = dataScale * 1000.0 / signalsForDemo.sigAmplitude;
            

            // The first eight hex digits of a fresh Guid are parsed as a 32-bit int seed, so each
            // call gets its own seed rather than one based on the clock.
            var randomFromTime = new Random(Int32.Parse(Guid.NewGuid().ToString().Substring(0, 8), System.Globalization.NumberStyles.HexNumber));
            // Random start offset into the waveform, in [0, arbMemorySize); it is always 0 when
            // arbMemorySize is 1.
            int chA_phaseShift = randomFromTime.Next(0, arbMemorySize);
            var randomFromTime1 = new Random(Int32.Parse(Guid.NewGuid().ToString().Substring(0, 8), System.Globalization.NumberStyles.HexNumber));
            // Channel-2 start offset, drawn from the same generator over [0, 2·arbMemorySize) and
            // later wrapped modulo memorySize.
            int chB_phaseShift = randomFromTime.Next(0, 2 * arbMemorySize);

           
            Int32 tempValue;
            Double dataToSend;

            // Outside scope view, both traces are recentred at 127, which overrides the shifts
            // computed in the spectrum or logger blocks.
            if (Menu.scope == false)
            {
                ch1Shift = 127;
                ch2Shift = 127;
            }
            else
            {
                // With trigger index 0, channel 1 always starts at waveform sample 0, so
                // consecutive frames line up; channel 2 keeps its random offset.
                if (Oscilloscope.trigIndex == 0)
                {
                    chA_phaseShift = 0;
                }
            }
                

            
            // arbMemorySize of 1 or less means no waveform has been loaded, and a zero amplitude
            // (the generator turned off or closed) leaves nothing to divide by above (0 × ∞ is
            // NaN); both channels are then written as flat lines at their shift level.
            if (signalsForDemo.arbMemorySize > 1 && signalsForDemo.sigAmplitude > 0)
            {
                
                for (int dataCount = 0; dataCount < SignalGenerator.memorySize; dataCount++)
                {


                    // The modulo wraps the shifted index so the waveform repeats across the whole
                    // buffer. Example: arbMemorySize 100 and shift 30 make sample 75 read entry 5.
                    tempValue = dataCount + chA_phaseShift;
                    
                    // Higher raw values give higher bytes, because the sample is subtracted inside
                    // a term that is itself subtracted. Example: sample 8192, scaleShift 24000,
                    // dataScale 512000, ch1Shift 127 gives 127 + 24000/512000 ≈ 127.05, which
                    // becomes byte 127.
                    dataToSend = ch1Shift - (Math.Pow((double)2, 13) - (double)signalForDemo[tempValue % arbMemorySize] - scaleShift) / dataScale;
                    // Clamping keeps the byte cast within 0..255, so large excursions saturate
                    // instead of wrapping.
                    if (dataToSend > 255) dataToSend = 255;
                    if (dataToSend < 0) dataToSend = 0;
                            
                    // Odd byte of each pair holds channel 1.
                    USBDevice.dataIn[dataCount * 2 + 1] = (byte)dataToSend;


                    // Before getSine has run, sinSignal is all zero, so channel 2 sits
                    // 32768/formDataScale below centre; at scale 256 that is 127 + 128, clamped to
                    // 255.
                    tempValue = dataCount + chB_phaseShift;
                               
                    // Centres the table on 32768. Example: with formDataScale 256, the ±16384 sine
                    // swing becomes ±64, so the byte spans 63..191 around 127.
                    dataToSend = ch2Shift - (sinSignal[tempValue % SignalGenerator.memorySize] - 32768) / formDataScale;
                    if (dataToSend > 255) dataToSend = 255;
                    if (dataToSend < 0) dataToSend = 0;            
                    // Even byte of each pair holds channel 2.
                    USBDevice.dataIn[dataCount * 2] = (byte)dataToSend;

                

                        
                }
               
            }
            else
            {

                // Flat-line case: every sample pair is just the two clamped shift levels.
                for (int dataCount = 0; dataCount < SignalGenerator.memorySize; dataCount++)
                {

                    dataToSend = ch1Shift;

                    if (dataToSend > 255) dataToSend = 255;
                    if (dataToSend < 0) dataToSend = 0;

                    USBDevice.dataIn[dataCount * 2 + 1] = (byte)(dataToSend);


                    dataToSend = ch2Shift;

                    if (dataToSend > 255) dataToSend = 255;
                    if (dataToSend < 0) dataToSend = 0;

                    USBDevice.dataIn[dataCount * 2] = (byte)(dataToSend);

                }
            }

          

        }

        /// <summary>
        /// Precomputes the sine table used by getSignal for channel 2. It has no phase state, so
        /// repeated calls give identical contents.
        /// </summary>
        public static void getSine()
        {
            Int32 amp = 16384;
            // The angular step 2π·0.005 gives a period of 200 samples.
            double w = 0.005 * 2.0 * Math.PI;
          
            
            for (int dataCount = 0; dataCount < SignalGenerator.memorySize; dataCount++)
            {
                
                  
                // Example: at dataCount 50 the argument is π/2, so the entry is 32768 + 16384 =
                // 49152.
                sinSignal[dataCount] = (Int32)(32768 + amp*Math.Sin(dataCount * w));
            

            }
            
        }

        /// <summary>
        /// Writes a sine as logic-analyzer data. Normal mode stores one 16-bit value per sample;
        /// high-speed mode stores one byte per sample over the full 2·memorySize bytes.
        /// </summary>
        public static void getSineForLogicAnalyzer()
        {
            Int32 amp = 32768;

            // The branch is chosen by the logic analyzer's speed flag, which decides both the
            // sample layout and the frequency.
            if (!LogicAnalyzer.highSpeedMode)
            {
                // The phase advances by one radian per call, so successive frames move.
                phase = phase + 1;
                // 2π·0.000005 per sample gives a period of 200000 samples, so one frame usually
                // shows only part of a cycle.
                double w = (0.00005 * 2.0 * Math.PI) / 10;
                int[] aux = new int[SignalGenerator.memorySize];


                for (int dataCount = 0; dataCount < SignalGenerator.memorySize; dataCount++)
                {

                    // Offset and amplitude are both 32768, so values span roughly 0..65536 around
                    // mid-scale.
                    aux[dataCount] = (Int32)(amp + amp * Math.Sin(dataCount * w + phase));
                }

                // Low byte goes to even positions and high byte to odd positions, a little-endian
                // pair. Example: 40000 splits into 64 (40000 % 256) and 156 (40000 / 256).
                for (int c = 0; c < SignalGenerator.memorySize; c++)
                {
                    USBDevice.dataIn[2 * c] = (byte)(aux[c] % 256);
                }


                for (int c = 0; c < SignalGenerator.memorySize; c++)
                {
                    USBDevice.dataIn[1 + 2 * c] = (byte)(aux[c] / 256);
                }
            }
            else
            {
                // High-speed layout: there are twice as many samples, one byte each, filling
                // dataIn from index 0 without gaps.
                phase = phase + 1;
                // 2π·0.0008/320 per sample gives a period of 400000 samples.
                double w = (0.0008 * 2.0 * Math.PI) / 320;
                int[] aux = new int[2 * SignalGenerator.memorySize];


                for (int dataCount = 0; dataCount < 2 * SignalGenerator.memorySize; dataCount++)
                {

                    aux[dataCount] = (Int32)(amp + amp * Math.Sin(dataCount * w + phase));
                }

                for (int c = 0; c < 2 * SignalGenerator.memorySize; c++)
                {
                    // Only the high byte is kept, so each sample is the value divided by 256.
                    USBDevice.dataIn[c] = (byte)(aux[c] / 256);
                }

            }

        }

        /// <summary>
        /// Fills the even bytes with noisy values and the odd bytes with two square waves on bits 0
        /// and 1. High-speed mode writes the same moving sine as getSineForLogicAnalyzer.
        /// </summary>
        public static void getRandom()
        {
            Int32 amp = 32768;

            // Unseeded generator, used only for the even-byte noise.
            Random r = new Random();

   


            if (!LogicAnalyzer.highSpeedMode)
            {

                phase = phase + 1;
                double w = (0.005 * 2.0 * Math.PI) / 10;

                int[] aux = new int[SignalGenerator.memorySize];

                int[] aux1 = new int[SignalGenerator.memorySize];


                for (int dataCount = 0; dataCount < SignalGenerator.memorySize; dataCount++)
                {

                    aux1[dataCount] = (Int32)(amp + amp * Math.Sin(dataCount * w + phase));
                }

                for (int dataCount = 0; dataCount < SignalGenerator.memorySize; dataCount++)
                {

                    // The product of two uniform draws divided by a third is skewed toward small
                    // values with occasional large peaks. Example: 0.5·0.5/0.5 gives 32768 + 16384
                    // = 49152.
                    aux[dataCount] = (Int32)(amp + amp * r.NextDouble() * r.NextDouble() / r.NextDouble());
                }

                // Even bytes take the value divided by 256 and truncated to a byte; 49152 gives
                // 192.
                for (int c = 0; c < SignalGenerator.memorySize; c++)
                {
                    USBDevice.dataIn[2 * c] = (byte)(aux[c] / 256);
                }


                // Odd bytes carry two square waves whose levels persist in k1 and k2 between
                // calls.
                for (int c = 0; c < SignalGenerator.memorySize; c++)
                {
                    // k1 flips every 10 samples, giving bit 0 a period of 20 samples. It also
                    // flips at c = 0, so each call begins by inverting the previous call's last
                    // level.
                    if (c % 10 == 0)
                    {
                        if (k1 == 0) k1 = 1; else k1 = 0;
                    }
                    // k2 flips every 320 samples (10·8·4) and holds 0 or 2, giving bit 1 a period
                    // of 640 samples.
                    if (c % (10 * 8 * 4) == 0)
                    {
                        if (k2 == 0) k2 = 2; else k2 = 0;
                    }



                    // The sum is always 0..3, since k1 is 0 or 1 and k2 is 0 or 2.
                    USBDevice.dataIn[1 + 2 * c] = (byte)(k1 + k2);
                }
            }
            else
            {
                // High-speed branch is identical to getSineForLogicAnalyzer's high-speed output
                // and shares the same phase counter.
                phase = phase + 1;
                double w = (0.0008 * 2.0 * Math.PI) / 320;
                int[] aux = new int[2 * SignalGenerator.memorySize];


                for (int dataCount = 0; dataCount < 2 * SignalGenerator.memorySize; dataCount++)
                {

                    aux[dataCount] = (Int32)(amp + amp * Math.Sin(dataCount * w + phase));
                }

                for (int c = 0; c < 2 * SignalGenerator.memorySize; c++)
                {
                    USBDevice.dataIn[c] = (byte)(aux[c] / 256);
                }

            }
        }

        /// <summary>
        /// Builds a repeating two-line pattern in rows 1 and 2 from a reference square wave in row
        /// 0, then packs rows 0–7 into both bytes of every sample. It writes up to index 4619, so
        /// memorySize must be at least 4620.
        /// </summary>
        public static void getI2C()
        {
            // Samples per half-period of the row-0 square wave; every segment length below is a
            // multiple of this value.
            int I2C_ClockFactor = 20;

            // Base offset for all segments. At 0, the loops that fill rows 1 and 2 before k do
            // nothing.
            int k = 0;

            bool bitValue = false;
            // bitValue flips at index 0, so row 0 is high for samples 0–19 and low for 20–39, a
            // 40-sample period.
            for (int k1 = 0; k1 < SignalGenerator.memorySize; k1++)
            {
                if (k1 % I2C_ClockFactor == 0) bitValue = !bitValue;
                demoBitValue[0, k1] = bitValue;
               
            }

            for (int k1 = 0; k1 < k; k1++)
            {
               
                demoBitValue[1, k1] = true;
               
            }

            // Row 1, samples 0–759 (38 × 20): follows row 0.
            for (int k1 = k; k1 < k + 38 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[1, k1] = demoBitValue[0, k1];

            }

            // Row 1, samples 760–1359: held low for 30 units.
            for (int k1 = k + 38 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[1, k1] = false;

            }

            // Row 1, samples 1360–1419: held high for 3 units.
            for (int k2 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor; k2 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor; k2++)
            {
                
                demoBitValue[1, k2] = true;

            }

            // Row 1, samples 1420–3619: follows row 0 again for 110 units.
            for (int k2 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor; k2 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 110 * I2C_ClockFactor; k2++)
            {
                
                demoBitValue[1, k2] = demoBitValue[0, k2];

            }

            // Row 1, samples 3620–4619: high for 1000 samples. This closes the 4620-sample segment
            // that later repeats.
            for (int k2 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 110 * I2C_ClockFactor; k2 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 110 * I2C_ClockFactor + 1000; k2++)
            {
                
                demoBitValue[1, k2] = true;
                
                
            }

            for (int k1 = 0; k1 < k; k1++)
            {

                demoBitValue[2, k1] = true;

            }
            // Row 2 alternates low and high in 20/40-sample steps from sample 0, then stays low
            // from 140 to 1339.
            for (int k1 = k; k1 < k + 1 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[2, k1] = false;
            }

            for (int k1 = k + 1 * I2C_ClockFactor; k1 < k + 3 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[2, k1] = true;
            }

            for (int k1 = k + 3 * I2C_ClockFactor; k1 < k + 5 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[2, k1] = false;
            }

            for (int k1 = k + 5 * I2C_ClockFactor; k1 < k + 7 * I2C_ClockFactor; k1++)
            {
               
                demoBitValue[2, k1] = true;

            }


            // The upper bound (38 + 30 + 3 − 4)·20 = 1340 places the next edge 80 samples before
            // base 1420, the point where row 1 resumes following row 0.
            for (int k1 = k + 7 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor - 4 * I2C_ClockFactor; k1++)
            {

                demoBitValue[2, k1] = false;

            }

            // Samples 1340–1399 are high and 1400–1419 are low; after that, each segment is
            // measured from base 1420.
            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor - 4 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor - 1 * I2C_ClockFactor; k1++)
            {

                demoBitValue[2, k1] = true;

            }
            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor - 1 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[2, k1] = false;
            }

            // From base 1420, row 2 takes fixed high/low runs at multiples of 20 samples up to
            // 1420 + 2200 = 3620. That span matches the window where row 1 follows row 0.
            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 2 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[2, k1] = true;
            }

            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 2 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 4 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[2, k1] = false;
            }

            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 4 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 6 * I2C_ClockFactor; k1++)
            {

                demoBitValue[2, k1] = true;

            }

            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 6 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 14 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[2, k1] = false;
            }

            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 14 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 16 * I2C_ClockFactor; k1++)
            {
               
                demoBitValue[2, k1] = true;

            }

            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 16 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 50 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[2, k1] = false;
            }

            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 50 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 52 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[2, k1] = true;
            }

            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 52 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 66 * I2C_ClockFactor; k1++)
            {
               
                demoBitValue[2, k1] = false;
            }

            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 66 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 68 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[2, k1] = true;
            }

            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 68 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 84 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[2, k1] = false;
            }

            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 84 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 88 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[2, k1] = true;
            }

            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 88 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 100 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[2, k1] = false;
            }
            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 100 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 102 * I2C_ClockFactor; k1++)
            {


                demoBitValue[2, k1] = true;
            }

            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 102 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 106 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[2, k1] = false;
            }

            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 106 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 108 * I2C_ClockFactor; k1++)
            {
               
                demoBitValue[2, k1] = true;
            }

            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 108 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 110 * I2C_ClockFactor; k1++)
            {
                
                demoBitValue[2, k1] = false;
            }

            // Samples 3620–4619 are high, matching row 1's idle end.
            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 110 * I2C_ClockFactor; k1 < k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 110 * I2C_ClockFactor + 1000; k1++)
            {
                
                demoBitValue[2, k1] = true;
            }

            // Tiles rows 1 and 2 with period 4620 up to memorySize. Each target index reads an
            // earlier index that is already filled. Example: sample 5000 copies sample 380.
            for (int k1 = k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 110 * I2C_ClockFactor + 1000; k1 < SignalGenerator.memorySize; k1++)
            {

                int k2 = k1 % (k + 38 * I2C_ClockFactor + 30 * I2C_ClockFactor + 3 * I2C_ClockFactor + 110 * I2C_ClockFactor + 1000);

                demoBitValue[1, k1] = demoBitValue[1, k2];
                demoBitValue[2, k1] = demoBitValue[2, k2];
            }




              double xd;
            
              // Packing step, shared verbatim with getOneWire and getSIM.
              for (int p1 = 0; p1 < SignalGenerator.memorySize; p1++)
              {
                  // Rows 8–15 become copies of rows 0–7, so the odd byte always equals the even
                  // byte.
                  for (int p2 = 0; p2 < 8; p2++)
                  {
                      demoBitValue[p2 + 8, p1] = demoBitValue[p2, p1];
                  }

                  xd = 0;
                  for (int p2 = 0; p2 < 8; p2++)
                  {

                      // Row p2 supplies bit p2. Example: rows 0 and 1 high and row 2 low give 1 +
                      // 2 = 3. Rows never written here keep their earlier values, false from
                      // construction.
                      if (demoBitValue[p2, p1]) xd = xd + Math.Pow(2.0, (double)p2);

                  }

                  // Even byte comes from rows 0–7.
                  USBDevice.dataIn[2 * p1] = (byte)xd;

                  xd = 0;
                  for (int p2 = 0; p2 < 8; p2++)
                  {

                      if (demoBitValue[p2 + 8, p1]) xd = xd + Math.Pow(2.0, (double)p2);

                  }

                  // Odd byte comes from the copied rows 8–15.
                  USBDevice.dataIn[1 + 2 * p1] = (byte)xd;

              }
                
        }

        /// <summary>
        /// Writes a timed pulse pattern on row 0 only, then packs rows 0–7. Because demoBitValue is
        /// shared, rows 1 and 2 keep whatever getI2C last stored there. The pattern ends near
        /// sample 104758, so memorySize must reach that far.
        /// </summary>
        public static void getOneWire()
        {
            var randomFromTime = new Random(Int32.Parse(Guid.NewGuid().ToString().Substring(0, 8), System.Globalization.NumberStyles.HexNumber));
            double microSec = 1000000.0;
            double sampleTime = 1.0 / microSec;// in sec
            // Evaluates to about 1, so each microsecond in the durations below maps to about one
            // sample.
            double sampleTimeUs = 1000000.0 * sampleTime;
            // Each segment starts at the previous end, and its end is truncated to an int.
            int initPulsePartitionSize1 = ((int)(500 / sampleTimeUs));

            int chanValueIndex;
            for (int kkk = 0; kkk < initPulsePartitionSize1; kkk++) //idle
            {
                demoBitValue[0, kkk] = true;
            }
            // Samples 500–999 are low, after 500 high samples.
            chanValueIndex = (int)(initPulsePartitionSize1 + 500 / sampleTimeUs);

            for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++)
            {
                demoBitValue[0, kkk] = false;
            }

            initPulsePartitionSize1 = chanValueIndex;
            chanValueIndex = (int)(initPulsePartitionSize1 + 50 / sampleTimeUs);
            for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++)
            {
                demoBitValue[0, kkk] = true;
            }

            initPulsePartitionSize1 = chanValueIndex;
            chanValueIndex = (int)(initPulsePartitionSize1 + 100 / sampleTimeUs);
            for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++)
            {
                demoBitValue[0, kkk] = false;
            }

            initPulsePartitionSize1 = chanValueIndex;
            // Samples 1000–1049 are high, 1050–1149 low, and 1150–11149 high, a long idle stretch.
            chanValueIndex = (int)(initPulsePartitionSize1 + 10000 / sampleTimeUs);
            for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++)
            {
                demoBitValue[0, kkk] = true;
            }

            initPulsePartitionSize1 = chanValueIndex;
            // This 8-sample low at 11150 runs straight into the first slot's own 8-sample low, so
            // the first random level follows 16 low samples.
            chanValueIndex = (int)(initPulsePartitionSize1 + 8 / sampleTimeUs);
            for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++)
            {
                demoBitValue[0, kkk] = false;
            }

            // There are 60 groups of 8 slots. Each slot is 8 low, 52 random-level and 10 high
            // samples (70 in total), and each group ends with 1000 high samples: 1560 per group,
            // 93600 overall.
            for (int k0 = 0; k0 < 60; k0++)
            {
                for (int k1 = 0; k1 < 8; k1++)
                {
                    initPulsePartitionSize1 = chanValueIndex;
                    chanValueIndex = (int)(initPulsePartitionSize1 + 8 / sampleTimeUs);
                    for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++)
                    {
                        demoBitValue[0, kkk] = false;
                    }

                    initPulsePartitionSize1 = chanValueIndex;
                    chanValueIndex = (int)(initPulsePartitionSize1 + 52 / sampleTimeUs);

                    // Next(0,16) yields 0..15. Values 0–8 (9 of 16) give high and 9–15 (7 of 16)
                    // give low.
                    int randValue = randomFromTime.Next(0, 16);
                    bool randBoolValue = true;
                    if (randValue > 8) randBoolValue = false;
                    for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++)
                    {
                        demoBitValue[0, kkk] = randBoolValue;
                    }

                    initPulsePartitionSize1 = chanValueIndex;
                    chanValueIndex = (int)(initPulsePartitionSize1 + 10 / sampleTimeUs);
                    for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++)
                    {
                        demoBitValue[0, kkk] = true;
                    }

                }

                // 1000-sample high gap after every group of eight slots.
                initPulsePartitionSize1 = chanValueIndex;
                chanValueIndex = (int)(initPulsePartitionSize1 + 1000 / sampleTimeUs);
                for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++)
                {
                    demoBitValue[0, kkk] = true;
                }

            }

            // Everything after the last group, from about 104758, stays high.
            for (int kkk = chanValueIndex; kkk < SignalGenerator.memorySize; kkk++)
            {
                demoBitValue[0, kkk] = true;
            }



              double xd;
            
              for (int p1 = 0; p1 < SignalGenerator.memorySize; p1++)
              {
                  for (int p2 = 0; p2 < 8; p2++)
                  {
                      demoBitValue[p2 + 8, p1] = demoBitValue[p2, p1];
                  }

                  xd = 0;
                  for (int p2 = 0; p2 < 8; p2++)
                  {

                      if (demoBitValue[p2, p1]) xd = xd + Math.Pow(2.0, (double)p2);

                  }

                  USBDevice.dataIn[2 * p1] = (byte)xd;

                  xd = 0;
                  for (int p2 = 0; p2 < 8; p2++)
                  {

                      if (demoBitValue[p2 + 8, p1]) xd = xd + Math.Pow(2.0, (double)p2);

                  }

                  USBDevice.dataIn[1 + 2 * p1] = (byte)xd;

              }
            


        }

        /// <summary>
        /// Writes a serial-frame pattern on row 0 at about 104 samples per bit, then packs rows
        /// 0–7. The fixed header ends at 12852, and 60 frames of 1144 samples end at 81492, so
        /// memorySize must reach that far.
        /// </summary>
        public static void getSIM()
        {
            var randomFromTime = new Random(Int32.Parse(Guid.NewGuid().ToString().Substring(0, 8), System.Globalization.NumberStyles.HexNumber));
            double microSec = 1000000.0;
            double sampleTime = 1.0 / microSec;// in sec
            double sampleTimeUs = 1000000.0 * sampleTime;
            int initPulsePartitionSize1 = ((int)(1500/ sampleTimeUs));
            // The bit rate sets the samples per bit: 1,000,000/9600 ≈ 104.17.
            double BaudRateFactor = 9600;
            double SampleTimeFactor = 1 / BaudRateFactor * 1000000;// 104.1667 us
            double PulsePartition = SampleTimeFactor / sampleTimeUs;

            int chanValueIndex;
            for (int kkk = 0; kkk < initPulsePartitionSize1; kkk++) //idle
            {
                demoBitValue[0, kkk] = true;
            }
            // Each end index is truncated once per segment. Samples 1500–1603 are low, 1604–1811
            // high (2 bits) and 1812–1915 low.
            chanValueIndex = (int)(initPulsePartitionSize1 + PulsePartition);
            
            for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++) //startBit
            {
                demoBitValue[0, kkk] = false;
            }

            initPulsePartitionSize1 = chanValueIndex;
            chanValueIndex = (int)(initPulsePartitionSize1 + 2 * PulsePartition);
            for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++) //c1
            {
                demoBitValue[0, kkk] = true;
            }

            initPulsePartitionSize1 = chanValueIndex;
            chanValueIndex = (int)(initPulsePartitionSize1 + PulsePartition);
            for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++) //c0
            {
                demoBitValue[0, kkk] = false;
            }

            initPulsePartitionSize1 = chanValueIndex;
            // 1916 + 312.5 truncates to 2228, then 2228 + 208.33 truncates to 2436, so multi-bit
            // runs lose fractions differently from single bits.
            chanValueIndex = (int)(initPulsePartitionSize1 + 3 * PulsePartition);
            for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++) //c1
            {
                demoBitValue[0, kkk] = true;
            }

            initPulsePartitionSize1 = chanValueIndex;
            chanValueIndex = (int)(initPulsePartitionSize1 + 2 * PulsePartition);
            for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++) //c0
            {
                demoBitValue[0, kkk] = false;
            }

            initPulsePartitionSize1 = chanValueIndex;
            // 100 bit-times of high, from 2436 to 12852.
            chanValueIndex = (int)(initPulsePartitionSize1 + 100 * PulsePartition);
            for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++)
            {
                demoBitValue[0, kkk] = true;
            }

            // Each frame has 1 low start bit, 9 random bits and 1 high stop bit. Frames follow
            // each other with no gap.
            for (int k0 = 0; k0 < 60; k0++)
            {
                initPulsePartitionSize1 = chanValueIndex;
                chanValueIndex = (int)(initPulsePartitionSize1 + 1 * PulsePartition);
                for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++) //start
                {
                    demoBitValue[0, kkk] = false;
                }

                // Every per-bit step starts at an integer, so each bit is exactly 104 samples
                // long, and a frame is 11 × 104 = 1144.
                for (int k1 = 0; k1 < 9; k1++)
                {
                    initPulsePartitionSize1 = chanValueIndex;
                    chanValueIndex = (int)(initPulsePartitionSize1 + 1 * PulsePartition);
                    

                    // Same bias as the other generators: high with probability 9/16.
                    int randValue = randomFromTime.Next(0, 16);
                    bool randBoolValue = true;
                    if (randValue > 8) randBoolValue = false;
                    for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++) //data word
                    {
                        demoBitValue[0, kkk] = randBoolValue;
                    }

                }

                initPulsePartitionSize1 = chanValueIndex;
                chanValueIndex = (int)(initPulsePartitionSize1 + 1 * PulsePartition);
                for (int kkk = initPulsePartitionSize1; kkk < chanValueIndex; kkk++) //stop
                {
                    demoBitValue[0, kkk] = true;
                }

            }

            // After the 60th frame, at sample 81492, the line stays high to the end of the buffer.
            for (int kkk = chanValueIndex; kkk < SignalGenerator.memorySize; kkk++)
            {
                demoBitValue[0, kkk] = true;
            }



              // Packing identical to getI2C and getOneWire; rows 1–7 carry whatever earlier calls
              // left in them.
              double xd;
            
              for (int p1 = 0; p1 < SignalGenerator.memorySize; p1++)
              {
                  for (int p2 = 0; p2 < 8; p2++)
                  {
                      demoBitValue[p2 + 8, p1] = demoBitValue[p2, p1];
                  }

                  xd = 0;
                  for (int p2 = 0; p2 < 8; p2++)
                  {

                      if (demoBitValue[p2, p1]) xd = xd + Math.Pow(2.0, (double)p2);

                  }

                  USBDevice.dataIn[2 * p1] = (byte)xd;

                  xd = 0;
                  for (int p2 = 0; p2 < 8; p2++)
                  {

                      if (demoBitValue[p2 + 8, p1]) xd = xd + Math.Pow(2.0, (double)p2);

                  }

                  USBDevice.dataIn[1 + 2 * p1] = (byte)xd;

              }
            


        }



    }
}
