using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO.Ports;
using System.Windows.Threading;
using System.Windows.Media.Effects;


namespace DorroVex
{
    /// <summary>
    /// Interaction logic for LFRA.xaml
    /// </summary>
    public partial class LFRA : Window
    {
        /// <summary>
        /// Zeroes the waveform points, then steps the amplitude down to 0 in tenths while the
        /// offset stays at 0.
        /// </summary>
        private void setTheOutputOfTheGeneratorTo0()
        {
            double ampl = 0;
            double offset = 0;

            updateTheDDSFrequency(1000000);

            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                stimulatingSignal[i] = 0;

            updateArbpoints();

            updateTheDDSFrequency(0);

            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;

            if (peakToPeakAmplitude > 0)
            {
                // With an amplitude of 2000 the steps are 1800, 1600 and so on down to 0. Only the
                // first call sends both words whatever their codes. Later calls send a word only
                // when its code changes.
                for (int i = 1; i < 11; i++)
                {
                    ampl = peakToPeakAmplitude - 0.1 * i * peakToPeakAmplitude;
                    getAmplitudeAndOffsetOfTheSignal(ampl, offset);
                }
            }
            else
            {
                getAmplitudeAndOffsetOfTheSignal(ampl, offset);
            }

            // The flags are raised again so the next amplitude and offset are sent even if their
            // codes match the last ones.
            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;
        }

        #region getAmplitudeAndOffsetOfTheSignal
        ////////*********** getAmplitudeAndOffsetOfTheSignal ***********************///////////////////
        private void getAmplitudeAndOffsetOfTheSignal(double amp, double dc)
        {
            int fullScale = 7000;

            double masterReference = ArbitraryGenerator.masterRefrence;
            double DCoffset = 0;
            double DCamplitude = 0;
            double vopt = 0;

            if (inputImpedanceIs50)
            {
                DCoffset = 2.0 * dc;
                DCamplitude = 2.0 * amp;
            }
            else
            {
                DCoffset = dc;
                DCamplitude = amp;
            }

            double temp = 0;

            double tempOffset = 0;
            masterReference = ArbitraryGenerator.arbDacRefValue;
            temp = DCamplitude * ArbitraryGenerator.arbAmplitudeCorrectionFactor * ArbitraryGenerator.getAmplitudeCorrectionFactor();

            // Above 2000 the gain register is cleared. Registers 3 and 6 always get opposite
            // values, and they are written only when the choice changes or on the first setting.
            if (temp > 2000)
                gainRegister = false;
            else
                gainRegister = true;

            if ((previousGainRegister != gainRegister) || gainRegisterFirstSetting == true)
            {
                USBDevice.getDCGainregister(3, gainRegister);

                USBDevice.getDCGainregister(6, !(gainRegister));

                USBDevice.setDCGains();

                previousGainRegister = gainRegister;

                gainRegisterFirstSetting = false;
            }

            //**************** Offset Initialization ***********************

            tempOffset = DCoffset - 0.5 * DCamplitude;

            // A temp of 0 gives 1 and a temp of 3500 gives 0.5. Above 7000 the value goes
            // negative.
            double fsVoltageRequiredForAmplitude = 1 - temp / fullScale;
            vopt = fsVoltageRequiredForAmplitude * masterReference;

            vopt = fsVoltageRequiredForAmplitude * masterReference;
            int data = 4096;
            int Arbdata = (int)(vopt / ArbitraryGenerator.masterRefrence * data);

            if (Arbdata > 4095) Arbdata = 4095;
            if (Arbdata < 0) Arbdata = 0;

            if ((Arbdata != previousAmplitudeq) || settingTheAndAmplitudeForTheFirstTime == true)
            {
                // 40960 is 0xA000, so the 12 bit code fills the low bits. A code of 2048 gives
                // 0xA800, sent as 0xA8 in byte 0 and 0x00 in byte 3.
                int AmplitudeQData = 40960 + Arbdata;

                USBDevice.dataOut[1] = 0x04;
                USBDevice.dataOut[0] = (byte)(AmplitudeQData / 0x100);
                USBDevice.dataOut[3] = (byte)(AmplitudeQData % 0x100);

                USBDevice.send();
                previousAmplitudeq = Arbdata;
                settingTheAndAmplitudeForTheFirstTime = false;
            }

            Arbdata = (int)(-(tempOffset * data / ArbitraryGenerator.calDacRange));
            Arbdata = (int)(Arbdata + ArbitraryGenerator.arbGenCalOffsetvalue);

            if (Arbdata > 4095) Arbdata = 4095;
            if (Arbdata < 0) Arbdata = 0;

            if ((Arbdata != previousOffsetq) || settingTheOffsetForTheFirstTime == true)
            {
                // 57344 is 0xE000, and the word is packed the same way as the amplitude word.
                int OffsetQData = 57344 + Arbdata;

                USBDevice.dataOut[1] = 0x04;
                USBDevice.dataOut[0] = (byte)(OffsetQData / 0x100);
                USBDevice.dataOut[3] = (byte)(OffsetQData % 0x100);

                USBDevice.send();
                previousOffsetq = Arbdata;
                settingTheOffsetForTheFirstTime = false;
            }
        }
        #endregion

        #region sendSampleRate
        /////////*********** sendSampleRate ***********************///////
        private void sendSampleRate(double freq)
        {
            USBDevice.dataOut[1] = 0x2;
            USBDevice.dataOut[0] = 0x4;

            // A 1 MHz rate gives 8947848. From 240 MHz up the word no longer fits an int.
            int fs = (int)(Math.Pow(2.0, 32.0) * freq / 480000000.0);

            USBDevice.putTuningWord(fs);
            USBDevice.send();
        }
        #endregion

        #region Button_Click (for doimpedance and dogain)
        ////**********************Button_Click (for doimpedance and dogain)*******************////////////////////////
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            bodeAnalyzer.savedGain = null;
            graphIscomplete = true;
            Oscilloscope.ch1VDivIndex = 7;
            Oscilloscope.ch2VDivIndex = 7;
            Oscilloscope.getCh1USBdataForTheGainSettings();
            Oscilloscope.getCh2USBdataForTheGainSettings();
            Oscilloscope.changeGainsAndCalibrate();
            Oscilloscope.previousch1VDivIndex = 1000;
            Oscilloscope.previousch2VDivIndex = 1000;
            getSetUp();
            bodeAnalyzer.bodeResetIsDone = true;
        }
        #endregion




        static double time = 0;

        void unhookUpdateOnClose(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
                window.Closed += (closedSender, e2) =>
                {
                    // Removal matches by target and method, so a new delegate for update takes off
                    // the one that was added.
                    timer.refresh -= new EventHandler(update);
                };
        }
        public static bool graphIscomplete = true;
    }
}
