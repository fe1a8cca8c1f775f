using DorviVan.customFunctions;
using PriveLiaToolKit;
using CyUSB;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorviVan
{
    /// <summary>
    /// Interaction logic for bodeAnalyzer.xaml
    /// </summary>
    public partial class bodeAnalyzer : Window
    {
        private void zoomInGain()
        {

            double gainY1 = bodeMouse.gainY1;
            double gainY2 = bodeMouse.gainY2;

            // The drag can go either way; the swap makes gainY1 the smaller pixel so the range
            // stays positive.
            if (gainY1 > gainY2)
            {
                gainY2 = bodeMouse.gainY1;
                gainY1 = bodeMouse.gainY2;
            }
            double gainRange = gainY2 - gainY1;

            if (!ImpedanceIsBeingMeasured)
            {

                //if the gain is defined in log 180 is min range (|-90| - |90|)

                double zoomLimit = 1;//dB(log) or V/V(linear)-should not zoom below 1 dB(log) 
                if (linearVerticalScale)
                    zoomLimit = minlinearGainRange;//dont zoom below minlinearGainRange



                // Once the range is at or below the limit, zooming in does nothing, but the plot
                // is still refreshed.
                if (ch1GainRange > zoomLimit)//there is a limit for zooming in
                {
                    // Screen y grows downward, so gainY1 (the upper pixel) sets the new top.
                    // Worked example: height 400, bottom -90, range 180, y1 100, y2 300 gives top
                    // = -90 + 180*300/400 = 45, bottom = -90 + 180*100/400 = -45, and range 90.
                    // Top must be computed before bottom, and range last, because each line reads
                    // the old values.
                    gainPlotTopScale = gainPlotBottom + ch1GainRange * (bodeScreenHeight - gainY1) / bodeScreenHeight;
                    gainPlotBottom = gainPlotBottom + ch1GainRange * (bodeScreenHeight - gainY2) / bodeScreenHeight;
                    ch1GainRange = (gainY2 - gainY1) / bodeScreenHeight * ch1GainRange;
                }





            }
            else
            {

                // In impedance mode, only the quantity whose flag is set is rescaled, using the
                // same mapping as the gain plot.
                if (resistance && resistanceRange > 1)//should not zoom below a range of 1
                {
                    resistancePlotTopScale = resistancePlotBottomScale + resistanceRange * (bodeScreenHeight - gainY1) / bodeScreenHeight;
                    resistancePlotBottomScale = resistancePlotBottomScale + resistanceRange * (bodeScreenHeight - gainY2) / bodeScreenHeight;
                    resistanceRange = (gainY2 - gainY1) / bodeScreenHeight * resistanceRange;
                }

                if (capacitance && capacitanceRange > 1)//should not zoom below a range of 1
                {
                    capacitancePlotTopScale = capacitancePlotBottomScale + capacitanceRange * (bodeScreenHeight - gainY1) / bodeScreenHeight;
                    capacitancePlotBottomScale = capacitancePlotBottomScale + capacitanceRange * (bodeScreenHeight - gainY2) / bodeScreenHeight;
                    capacitanceRange = (gainY2 - gainY1) / bodeScreenHeight * capacitanceRange;
                }

                if (inductance && inductanceRange > 1)//should not zoom below a range of 1
                {
                    inductancePlotTopScale = inductancePlotBottomScale + inductanceRange * (bodeScreenHeight - gainY1) / bodeScreenHeight;
                    inductancePlotBottomScale = inductancePlotBottomScale + inductanceRange * (bodeScreenHeight - gainY2) / bodeScreenHeight;
                    inductanceRange = (gainY2 - gainY1) / bodeScreenHeight * inductanceRange;
                }

            }

            // ch1MeausreGain is cleared before getSetUp, as in every handler here that changes the
            // plot setup.
            ch1MeausreGain = false;
            getSetUp();

            refreshTheGainOrImpedanceAndPhasePlot();

        }

        private void zoomOutGain()
        {


            if (!ImpedanceIsBeingMeasured)
            {
                if (linearVerticalScale)//vertical axis is linear
                {
                    if (ch1GainRange < maxlinearGainRange)
                    {
                        // Each side grows by a quarter of the range. Once the range passes half
                        // the maximum, each side grows by half, so the next step reaches the cap.
                        double zoomRange = ch1GainRange / 2;
                        if (ch1GainRange > maxlinearGainRange / 2)
                        {
                            zoomRange = ch1GainRange;
                        }
                        gainPlotBottom = gainPlotBottom - zoomRange / 2;//reduce bottom scale by half of the current range
                        // The linear bottom is kept at 0 or above.
                        if (gainPlotBottom < 0)//dont let bottom scale be less than 0
                            gainPlotBottom = 0;
                        gainPlotTopScale = gainPlotTopScale + zoomRange / 2;//increase top scale by half the current range

                        if (gainPlotTopScale >= maxlinearGainRange)//not let the top scale be more than that
                            gainPlotTopScale = maxlinearGainRange;

                        ch1GainRange = gainPlotTopScale - gainPlotBottom;//get new range
                    }
                }
                //if the gain is defined in log 180 is min range (|-90| - |90|)
                else
                {
                    if (ch1GainRange < defaultGainRangeLog)
                    {
                        double zoomRange = ch1GainRange / 2;
                        // When the bottom sits at a limit it cannot move, so the full range is
                        // used to widen faster.
                        if (gainPlotBottom == gainPlotTopLimit || gainPlotBottom == gainPlotBottomLimit)
                        {
                            zoomRange = ch1GainRange;
                        }
                        gainPlotBottom = gainPlotBottom - zoomRange / 2;//reduce bottom scale by half of the current range
                        if (gainPlotBottom < gainPlotBottomLimit)//dont let bottom scale be less than gainPlotBottomLimit
                            gainPlotBottom = gainPlotBottomLimit;

                        if (gainPlotBottom > gainPlotTopLimit)
                        {
                            gainPlotBottom = gainPlotTopLimit;
                        }
                        // The log range doubles per step and is capped at defaultGainRangeLog. The
                        // top is derived from the bottom, so only the bottom was clamped above.
                        ch1GainRange = 2 * ch1GainRange; //double the range

                        if (ch1GainRange > defaultGainRangeLog)
                            ch1GainRange = defaultGainRangeLog;
                        gainPlotTopScale = gainPlotBottom + ch1GainRange;//find the top Y2 on the new range
                        ch1GainRange = gainPlotTopScale - gainPlotBottom;//find the new range
                        // Within 5 of the full range, the view snaps to the default span starting
                        // at -90.
                        if ((defaultGainRangeLog - ch1GainRange) < 5)
                        {
                            ch1GainRange = defaultGainRangeLog;
                            gainPlotBottom = -90;
                            gainPlotTopScale = defaultGainRangeLog - 90;
                        }
                    }
                }
            }
            else
            {
                if (resistance)
                {
                    if (resistanceRange < resistancePlotTopLimit)
                    {
                        double zoomRange = resistanceRange / 2;
                        // When either edge is pinned at its limit, the step grows to the whole
                        // range so the free side can catch up.
                        if (resistancePlotTopScale == resistancePlotTopLimit || resistancePlotBottomScale == resistancePlotBottomLimit)
                        {
                            zoomRange = resistanceRange;
                        }
                        resistancePlotBottomScale = resistancePlotBottomScale - zoomRange / 2;//reduce bottom scale by half of the current range
                        resistancePlotTopScale = resistancePlotTopScale + zoomRange / 2;//increase top scale by half of the current range


                        if (resistancePlotBottomScale < resistancePlotBottomLimit)//dont let bottom scale be less than resistancePlotBottomLimit
                            resistancePlotBottomScale = resistancePlotBottomLimit;

                        if (resistancePlotTopScale > resistancePlotTopLimit)//do not let top be more than resistancePlotTopLimit
                            resistancePlotTopScale = resistancePlotTopLimit;

                        resistanceRange = resistancePlotTopScale - resistancePlotBottomScale;

                        // Within 5 of the top limit, the view snaps to the full limits.
                        if ((resistancePlotTopLimit - resistanceRange) < 5)
                        {
                            resistanceRange = resistancePlotTopLimit;
                            resistancePlotBottomScale = resistancePlotBottomLimit;
                            resistancePlotTopScale = resistancePlotTopLimit;
                        }

                    }



                }

                if (capacitance)
                {
                    if (capacitanceRange < capacitancePlotTopLimit)
                    {
                        double zoomRange = capacitanceRange / 2;
                        if (capacitancePlotTopScale == capacitancePlotTopLimit || capacitancePlotBottomScale == capacitancePlotBottomLimit)
                        {
                            zoomRange = capacitanceRange;
                        }
                        capacitancePlotBottomScale = capacitancePlotBottomScale - zoomRange / 2;//reduce bottom scale by half of the current range
                        capacitancePlotTopScale = capacitancePlotTopScale + zoomRange / 2;//increase top scale by half of the current range


                        if (capacitancePlotBottomScale < capacitancePlotBottomLimit)//dont let bottom scale be less than capacitancePlotBottomLimit
                            capacitancePlotBottomScale = capacitancePlotBottomLimit;

                        if (capacitancePlotTopScale > capacitancePlotTopLimit)//do not let top be more than capacitancePlotTopLimit
                            capacitancePlotTopScale = capacitancePlotTopLimit;

                        capacitanceRange = capacitancePlotTopScale - capacitancePlotBottomScale;

                        if ((capacitancePlotTopLimit - capacitanceRange) < 5)
                        {
                            capacitanceRange = capacitancePlotTopLimit;
                            capacitancePlotBottomScale = capacitancePlotBottomLimit;
                            capacitancePlotTopScale = capacitancePlotTopLimit;
                        }

                    }



                }
                if (inductance)
                {
                    if (inductanceRange < inductancePlotTopLimit)
                    {
                        double zoomRange = inductanceRange / 2;
                        if (inductancePlotTopScale == inductancePlotTopLimit || inductancePlotBottomScale == inductancePlotBottomLimit)
                        {
                            zoomRange = inductanceRange;
                        }
                        inductancePlotBottomScale = inductancePlotBottomScale - zoomRange / 2;//reduce bottom scale by half of the current range
                        inductancePlotTopScale = inductancePlotTopScale + zoomRange / 2;//increase top scale by half of the current range


                        if (inductancePlotBottomScale < inductancePlotBottomLimit)//dont let bottom scale be less than inductancePlotBottomLimit
                            inductancePlotBottomScale = inductancePlotBottomLimit;

                        if (inductancePlotTopScale > inductancePlotTopLimit)//do not let top be more than inductancePlotTopLimit
                            inductancePlotTopScale = inductancePlotTopLimit;

                        inductanceRange = inductancePlotTopScale - inductancePlotBottomScale;

                        if ((inductancePlotTopLimit - inductanceRange) < 5)
                        {
                            inductanceRange = inductancePlotTopLimit;
                            inductancePlotBottomScale = inductancePlotBottomLimit;
                            inductancePlotTopScale = inductancePlotTopLimit;
                        }

                    }



                }
            }
            ch1MeausreGain = false;
            getSetUp();

            refreshTheGainOrImpedanceAndPhasePlot();

        }

        private void zoomInPhase()
        {

            // Zooming in stops at a phase range of 1; smaller drags are ignored entirely.
            if (ch2PhaseRange > 1)
            {
                double phaseY1 = bodeMouse.phaseY1;
                double phaseY2 = bodeMouse.phaseY2;
                if (phaseY1 > phaseY2)
                {
                    phaseY2 = bodeMouse.phaseY1;
                    phaseY1 = bodeMouse.phaseY2;
                }
                double phaseRange = phaseY2 - phaseY1;
                // This uses the same pixel-to-scale mapping as zoomInGain, computing top first
                // from the old bottom.
                phasePlotTopScale = phasePlotBottomScale + ch2PhaseRange * (bodeScreenHeight - phaseY1) / bodeScreenHeight;
                phasePlotBottomScale = phasePlotBottomScale + ch2PhaseRange * (bodeScreenHeight - phaseY2) / bodeScreenHeight;
                ch2PhaseRange = (phaseY2 - phaseY1) / bodeScreenHeight * ch2PhaseRange;
                ch2MeausrePhase = false;
                getSetUp();
                refreshTheGainOrImpedanceAndPhasePlot();
            }


        }
        private void zoomOutPhase()
        {
            if (ch2PhaseRange < defaultPhaseRange)
            {
                double zoomRange = ch2PhaseRange / 2;
                // An edge pinned at its limit doubles the step. Both edges are clamped separately,
                // so the new range can be smaller than intended.
                if (phasePlotTopScale == phasePlotTopLimit || phasePlotBottomScale == phasePlotBottomLimit)
                {
                    zoomRange = ch2PhaseRange;
                }
                phasePlotTopScale = phasePlotTopScale + zoomRange / 2;//increase top scale by half of the current range

                if (phasePlotTopScale > phasePlotTopLimit)//do not let top be more than phasePlotTopLimit
                    phasePlotTopScale = phasePlotTopLimit;

                phasePlotBottomScale = phasePlotBottomScale - zoomRange / 2;//reduce bottom scale by half the current range

                if (phasePlotBottomScale < phasePlotBottomLimit)//dont let bottom scale be less than phasePlotBottomLimit
                    phasePlotBottomScale = phasePlotBottomLimit;


                ch2PhaseRange = phasePlotTopScale - phasePlotBottomScale;//get new range
                ch2MeausrePhase = false;
                getSetUp();
                refreshTheGainOrImpedanceAndPhasePlot();
            }
        }

        private void buttonDoGain_Click(object sender, RoutedEventArgs e)
        {
            ImpedanceIsBeingMeasured = false;
          
            ch1MeausreGain = false;
            getSetUp();


        }

        private void buttonDoImpedance_Click(object sender, RoutedEventArgs e)
        {
            ImpedanceIsBeingMeasured = true;
            ch1MeausreGain = false;
            getSetUp();

        }

        private void buttonDoRes_Click(object sender, RoutedEventArgs e)
        {
            resistance = true;
            capacitance = false;
            inductance = false;
            ch1MeausreGain = false;
            getSetUp();

        }

        private void buttonDoCap_Click(object sender, RoutedEventArgs e)
        {
            resistance = false;
            capacitance = true;
            inductance = false;
            ch1MeausreGain = false;
            getSetUp();

        }

        private void buttonDoInductance_Click(object sender, RoutedEventArgs e)
        {
            resistance = false;
            capacitance = false;
            inductance = true;
            ch1MeausreGain = false;
            getSetUp();
        }

        private void removeImpedance_Click(object sender, RoutedEventArgs e)
        {
            getSetUp();
        }




        private void button50OhmImpedance_Click(object sender, RoutedEventArgs e)
        {
            getAmplitude();
            getOffset();
            // Amplitude and offset are in mV, as the /1000 for the text boxes shows. Switching to
            // 50 ohms halves both, and switching back doubles both.
            inputImpedanceIs50 = !inputImpedanceIs50;
            if (inputImpedanceIs50)
            {
                peakToPeakAmplitude = peakToPeakAmplitude / 2;
                offset = offset / 2;
            }
            else
            {
                peakToPeakAmplitude = 2 * peakToPeakAmplitude;
                offset = 2 * offset;
            }
            TextBoxSweepAmplitude.Text = Convert.ToString(peakToPeakAmplitude / 1000);
            TextBoxSweepOffset.Text = Convert.ToString(offset / 1000);
            if (inputImpedanceIs50)
                button50OhmImpedance.Background = paint.getOnBrush();
            else button50OhmImpedance.Background = paint.getOffBrush();

        }


        private void buttonCh1Probe_Click(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps probeOptions from being a duplicate child and puts it
            // last, so it draws on top.
            mainGrid.Children.Remove(probeOptions);
            mainGrid.Children.Add(probeOptions);
            probeOptions.Visibility = Visibility.Visible;
            probeOptions.Margin = new Thickness(345, 26, 0, 0);
            // This records which channel the next probe button (pp01 to p1000) applies to.
            ch1ProbeIsSelected = true;
        }

        private void buttonCh2Probe_Click(object sender, RoutedEventArgs e)
        {
            mainGrid.Children.Remove(probeOptions);
            mainGrid.Children.Add(probeOptions);
            probeOptions.Visibility = Visibility.Visible;
            probeOptions.Margin = new Thickness(425, 26, 0, 0);
            ch1ProbeIsSelected = false;
        }

        private void pp01_Click(object sender, RoutedEventArgs e)
        {

            // The probe factor goes to the channel chosen by the last Ch1 or Ch2 probe button. It
            // defaults to channel 2 if Ch2 or neither was pressed.
            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 0.01;
            else ch2ProbeSetting = 0.01;
            getSetUp();
        }

        private void pp02_Click(object sender, RoutedEventArgs e)
        {

            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 0.02;
            else ch2ProbeSetting = 0.02;
            getSetUp();
        }

        private void pp05_Click(object sender, RoutedEventArgs e)
        {

            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 0.05;
            else ch2ProbeSetting = 0.05;
            getSetUp();
        }
        private void pp1_Click(object sender, RoutedEventArgs e)
        {

            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 0.1;
            else ch2ProbeSetting = 0.1;
            getSetUp();
        }
        private void pp2_Click(object sender, RoutedEventArgs e)
        {

            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 0.2;
            else ch2ProbeSetting = 0.2;
            getSetUp();
        }
        private void pp5_Click(object sender, RoutedEventArgs e)
        {

            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 0.5;
            else ch2ProbeSetting = 0.5;
            getSetUp();
        }
        private void p1_Click(object sender, RoutedEventArgs e)
        {

            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 1;
            else ch2ProbeSetting = 1;
            getSetUp();
        }
        private void p2_Click(object sender, RoutedEventArgs e)
        {

            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 2;
            else ch2ProbeSetting = 2;
            getSetUp();
        }
        private void p5_Click(object sender, RoutedEventArgs e)
        {

            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 5;
            else ch2ProbeSetting = 5;
            getSetUp();
        }
        private void p10_Click(object sender, RoutedEventArgs e)
        {

            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 10;
            else ch2ProbeSetting = 10;
            getSetUp();
        }
        private void p20_Click(object sender, RoutedEventArgs e)
        {

            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 20;
            else ch2ProbeSetting = 20;
            getSetUp();
        }
        private void p50_Click(object sender, RoutedEventArgs e)
        {

            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 50;
            else ch2ProbeSetting = 50;
            getSetUp();
        }
        private void p100_Click(object sender, RoutedEventArgs e)
        {

            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 100;
            else ch2ProbeSetting = 100;
            getSetUp();
        }
        private void p200_Click(object sender, RoutedEventArgs e)
        {

            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 200;
            else ch2ProbeSetting = 200;
            getSetUp();
        }
        private void p500_Click(object sender, RoutedEventArgs e)
        {

            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 500;
            else ch2ProbeSetting = 500;
            getSetUp();
        }
        private void p1000_Click(object sender, RoutedEventArgs e)
        {

            if (ch1ProbeIsSelected)
                ch1ProbeSetting = 1000;
            else ch2ProbeSetting = 1000;
            getSetUp();
        }

        private void probeOption_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            mainGrid.Children.Remove(probeOptions);
        }

        private void butttomNotifyErrors_Click(object sender, RoutedEventArgs e)
        {
            notifyFaults = !notifyFaults;
            getSetUp();
        }

        private void buttonDefineAmplitude_Click(object sender, RoutedEventArgs e)
        {
            // The definition window is created only once while it is open. Toggling off closes it
            // and clears the flag so a fresh window is made next time.
            defineAmplitude = !defineAmplitude;//define the amplitude
            if (defineAmplitude == true)//if you want to change the amplitude then
            {
                if (amplitudeWindowIsAdded == false)
                {
                    // The window is not owned by this one, so it is closed only through this
                    // toggle.
                    defineAmplitudeWindow = new bodeAmplitudeDefinition();
                    defineAmplitudeWindow.Show();
                    amplitudeWindowIsAdded = true;
                }
            }
            else
                if (amplitudeWindowIsAdded == true)
                {
                    defineAmplitudeWindow.Close();
                    amplitudeWindowIsAdded = false;
                }
            getSetUp();

        }

        private void setDefaultAmplitude()
        {

            // Point 0 is fixed at 1 and 2. Points 1..999 are spaced evenly; for example,
            // maxFrequency 999000 gives n*1000.
            breakFrequency[0] = 1;
            breakAmplitude[0] = 2;
            for (int n = 1; n < 1000; n++)
            {
                breakFrequency[n] = n * (maxFrequency / 999);
                breakAmplitude[n] = defaultAmplitude;

            }
        }

        private void setTheOutputOfTheGeneratorTo0()
        {


            // The amplitude is saved before being zeroed so the ramp below can use it.
            double amp = peakToPeakAmplitude;//save current peakToPeak

            offset = 0;//set the offset to 0
            // In TDR mode, four bits are cleared and the scope and DC gains are reapplied. The
            // amplitude is set to 3600 instead of 0.
            if (Menu.TDR)
            {
                USBDevice.getSecondWordByteMSB(7, false);
                USBDevice.getSecondWordByteMSB(6, false);
                USBDevice.getSecondWordByteMSB(5, false);
                USBDevice.getSecondWordByteMSB(4, false); 
                USBDevice.setScope();
                USBDevice.setDCGains();
                peakToPeakAmplitude = 3600;
                getAmplitudeAndOffsetOfTheSignal(peakToPeakAmplitude, offset);
            }
            else
            {
                peakToPeakAmplitude = 0;//set output to 0

                if (amp > 0)
                {
                    for (int n = 1; n < 11; n++)
                    {
                        double reducedAmp = amp - 0.1 * n * amp;
                        getAmplitudeAndOffsetOfTheSignal(reducedAmp, offset);
                    }

                }
                else
                    getAmplitudeAndOffsetOfTheSignal(amp, offset);
            }

            // After the DACs are set, the generator is reloaded at 1 and the frequency is sent as
            // 0.
            ArbitraryGenerator.signalFrequency = 1;
            getSignal();
            sendfreq(0);
        }







        /// <summary>
        /// Converts a peak-to-peak amplitude and a DC offset, both in the same mV units as
        /// peakToPeakAmplitude and offset, into two 12-bit DAC words and sends each over USB only
        /// when its word has changed.
        /// </summary>
        private void getAmplitudeAndOffsetOfTheSignal(double amp, double dc)//amp is peak-peak and dc is the offset
        {
            int gainModeGain = 7000;//this is the gain on the digiatl summing amplifier

            double DAC_ref_value = ArbitraryGenerator.masterRefrence;//master reference
            double offsetVoltage = 0;//irrgardless of AC or DC coupling offset=dc
            double outputAmp = 0;//irrespective of whether it is arb or ddsthe amplitude of that siganl is altered to make it go through gain amplfier which is in mV and .4 mV step size

            // With 50-ohm output, both amplitude and offset are doubled before they reach the
            // DACs.
            if (inputImpedanceIs50)
            {
                offsetVoltage = 2 * dc;//should we divid these by 7 we would be getting actual peak to peak and dc but with the gains at the digital output we need to keep it the way it is
                outputAmp = 2 * amp;//why should we multipuly amp for 2? That is because to recover the amplitude, besides the attenuation at the interface circuit, we need to account for the attenuation by the internal circuit of the bode analyzer
            }
            else
            {
                offsetVoltage = dc;
                outputAmp = amp;
            }


            double cal_plus_value = 0;
            double amplitude = 0;

            if (arbGen)
            {
                DAC_ref_value = ArbitraryGenerator.arbDacRefValue;

                amplitude = outputAmp * ArbitraryGenerator.arbAmplitudeCorrectionFactor * ArbitraryGenerator.getAmplitudeCorrectionFactor();//amplitude must be within -2 to +2 V for generator

                // With the arbitrary generator, corrected amplitudes above 2000 use the 1x path
                // and smaller ones use the 20x path.
                if (amplitude > 2000)
                {
                    gainRegister = false; //use 1x
                }
                else
                {
                    gainRegister = true; //use 20x
                }
            }
            else
            {
                gainRegister = false; //use 1x
                DAC_ref_value = ArbitraryGenerator.DDSRefValue;
                amplitude = outputAmp * ArbitraryGenerator.DDSAmplitudeCorrectionFactor * ArbitraryGenerator.getAmplitudeCorrectionFactorForDDS();//amplitude must be within -2 to +2 V for generator
                // The DDS amplitude is rescaled to the 7000 gain-mode scale, so cal_plus_value
                // uses the same formula for both generators.
                amplitude = amplitude * gainModeGain / ArbitraryGenerator.DDSPeakToPeakAmplitudeMaxLimit;
            }
            // The gain register is rewritten only on a change or on the first call. Register 3 and
            // register 6 always receive opposite states, and setDCGains must follow both writes.
            if (previousGainRegister != gainRegister || gainRegisterFirstSetting == true)
            {
                USBDevice.getDCGainregister(3, gainRegister);

                    USBDevice.getDCGainregister(6, !gainRegister);

                USBDevice.setDCGains();
                previousGainRegister = gainRegister;
                gainRegisterFirstSetting = false;
            }



            double cal_minus_value;

            if (arbGen)
            {
                // Only the arbitrary generator subtracts half the peak-to-peak value from the
                // offset DAC. For DDS the offset passes through unchanged.
                cal_minus_value = (offsetVoltage - 0.5 * outputAmp);
            }
            else
            {
                cal_minus_value = offsetVoltage;
            }


            cal_plus_value = (1 - amplitude / gainModeGain);

            // DAC_value depends only on cal_plus_value and the selected reference.
            double DAC_value = cal_plus_value * DAC_ref_value;//actual voltage that is going to determine the gian coefficient

            DAC_value = cal_plus_value * DAC_ref_value;




            //value to write to DAC
            int DAC_register_bit = 4096;//should be 4096 for 20k R2R ladder


            // Worked example: amplitude 3500 gives cal_plus_value 1 - 3500/7000 = 0.5. If
            // DAC_ref_value equals masterRefrence, the step is 0.5 * 4096 = 2048. A larger
            // amplitude gives a smaller step.
            int AnalogGainStep = (int)(DAC_value / ArbitraryGenerator.masterRefrence * DAC_register_bit);//this is the decimal value that we intend to send for writing topteh DAC



            // The clamps keep the step within the 12-bit range 0..4095. Out-of-range amplitudes
            // saturate instead of wrapping into the bytes below.
            if ((AnalogGainStep) > 4095)
            {

                AnalogGainStep = 4095;
            }
            if (AnalogGainStep < 0)
                AnalogGainStep = 0;


            // The word is written only when the step differs from the last one sent. Setting
            // settingTheAndAmplitudeForTheFirstTime back to true forces a resend, for example
            // after the device is reset.
            if (AnalogGainStep != previousAmplitudeq || settingTheAndAmplitudeForTheFirstTime)//if we are setting the range for the first time enter(if the range has not yet been set)
            {
                // Worked example: step 100 gives 40960 + 100 = 41060, so dataOut[0] = 41060 / 256
                // = 160 and dataOut[3] = 41060 % 256 = 100. Steps above 4095 would spill into the
                // high byte, which is why the clamp runs first.
                int amplitude_low_byte = 40960 + AnalogGainStep;

                USBDevice.dataOut[1] = 4;
                USBDevice.dataOut[0] = (byte)(amplitude_low_byte / 256);
                USBDevice.dataOut[3] = (byte)(amplitude_low_byte % 256);
                USBDevice.send();
                previousAmplitudeq = AnalogGainStep;
                settingTheAndAmplitudeForTheFirstTime = false;
            }






            // The offset word is the negated offset scaled to 4096 counts over calDacRange,
            // shifted by the calibration offset. A positive offset lowers the step.
            AnalogGainStep = (int)(-(cal_minus_value * DAC_register_bit / ArbitraryGenerator.calDacRange));

            AnalogGainStep = (int)(AnalogGainStep + ArbitraryGenerator.arbGenCalOffsetvalue);


            // The clamp is applied after the calibration shift, so the shift can push a value to
            // either end of the range.
            if ((AnalogGainStep) > 4095)
            {

                AnalogGainStep = 4095;
            }
            if (AnalogGainStep < 0)
                AnalogGainStep = 0;




            // This follows the same send-on-change rule as the amplitude word, with its own
            // first-time flag and its own previous value.
            if (AnalogGainStep != previousOffsetq || settingTheOffsetForTheFirstTime)
            {
                // Worked example: step 100 gives 57344 + 100 = 57444, so dataOut[0] = 224 and
                // dataOut[3] = 100.
                int offset_low_byte_DAC = 57344 + AnalogGainStep;

                USBDevice.dataOut[1] = 4;
                USBDevice.dataOut[0] = (byte)(offset_low_byte_DAC / 256);
                USBDevice.dataOut[3] = (byte)(offset_low_byte_DAC % 256);
                USBDevice.send();
                previousOffsetq = AnalogGainStep;

                settingTheOffsetForTheFirstTime = false;
            }




        }
    }
}
