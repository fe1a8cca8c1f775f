/*
 * Drives a frequency-sweep analyzer window: it rescales the gain, impedance and phase plot axes,
 * reacts to mode, probe and pop-up window buttons, programs the signal generator's amplitude DAC,
 * offset DAC and sample-rate tuning word through USBDevice, gathers averaged samples on a timer
 * tick, and picks scope ranges and a sampling rate before a sweep. Most handlers change shared
 * fields of the partial class and then call getSetUp; the zoom handlers also call
 * refreshTheGainOrImpedanceAndPhasePlot. Generator writes are cached in previousAmplitudeq,
 * previousOffsetq and previousGainRegister, so the first-time flags must be set whenever a write
 * has to go out regardless of the cache. Sampling is paced by OnTimedEvent, which waits out a
 * settle period and then collects one averaged point per tick until lowFreqFFtLength points exist.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.IO.Ports;
using CyUSB;
using System.Windows.Threading;

namespace DorroVex
{
    public partial class bodeAnalyzer
    {
        /// <summary>
        /// Widens the vertical axis of whichever plot is active: the gain plot when
        /// ImpedanceIsBeingMeasured is false, otherwise each of the resistance, capacitance and
        /// inductance axes whose flag is set. These flags are tested one after another, not as
        /// alternatives, so every set flag has its axis widened. Nothing changes once a range has
        /// reached its cap.
        /// </summary>
        private void zoomOutGain()
        {
            if (!ImpedanceIsBeingMeasured)
            {
                // Linear gain: the window grows by increment, split evenly between bottom and top,
                // then each edge is clamped to 0..maxlinearGainRange. Example: bottom 20, top 30,
                // range 10 and a cap of 100 give increment 5, bottom 17.5, top 32.5 and range 15.
                if (linearVerticalScale)// linear verticale scale
                {
                    if (gainRange < maxlinearGainRange)
                    {
                        double increment;
                        increment = gainRange / 2;
                        // Past half the cap the step is the whole range, so a range of 60 with a
                        // cap of 100 would grow by 60 and is then clamped to the limits.
                        if (gainRange > maxlinearGainRange / 2)
                            increment = gainRange;
                        gainPlotBottom -= increment / 2;
                        if(gainPlotBottom <0)
                             gainPlotBottom = 0;
                        gainPlotTopScale += increment / 2;
                        if(gainPlotTopScale >=maxlinearGainRange)
                            gainPlotTopScale = maxlinearGainRange; 
                        // The range is recomputed from the clamped edges, so the clamping on
                        // either side shrinks the actual growth.
                        gainRange = gainPlotTopScale - gainPlotBottom;
                    }
                }
                else
                {
                    // Log gain: only the bottom moves down by increment/2, and the range doubles
                    // up to defaultGainRangeLog. The top is then placed at bottom plus range.
                    // Example: bottom -40 and range 20 give increment 10, bottom -45, range 40 and
                    // top -5.
                    if (gainRange <defaultGainRangeLog)
                    {
                        double increment;
                        increment = gainRange / 2;
                        // When the bottom already sits on one of its limits, the step becomes the
                        // full range. Both limits clamp the bottom edge here, so the bottom can
                        // never leave the band between them.
                        if (gainPlotBottom == gainPlotTopLimit || gainPlotBottom == gainPlotBottomLimit)
                            increment = gainRange;
                        gainPlotBottom -= increment / 2;
                        if(gainPlotBottom <gainPlotBottomLimit)
                             gainPlotBottom = gainPlotBottomLimit;
                        if (gainPlotBottom > gainPlotTopLimit)
                             gainPlotBottom = gainPlotTopLimit;
                        gainRange = 2 * gainRange;
                        if (gainRange > defaultGainRangeLog)
                            gainRange = defaultGainRangeLog;
                        gainPlotTopScale = gainPlotBottom + gainRange;
                        gainRange = gainPlotTopScale - gainPlotBottom;
                        // A range that ends up within 5 of the default snaps to the full default
                        // view, with the bottom fixed at -90 and the top at defaultGainRangeLog -
                        // 90.
                        if(defaultGainRangeLog - gainRange <5)
                        {
                            gainRange = defaultGainRangeLog;
                            gainPlotBottom = -90;
                            gainPlotTopScale = defaultGainRangeLog - 90;
                        }
                       
                    }
                }
            }
            else
            {
                // Each impedance axis uses the same symmetric growth as the linear gain branch.
                // The step becomes the full range as soon as either edge touches its limit, so the
                // free edge then moves further. After the edges are clamped, a range within 5 of
                // the top limit snaps to the whole limit span.
                if(resistance)
                {
                    if (resistanceRange < resistancePlotTopLimit)
                    {
                        double increment;
                        increment = resistanceRange / 2;
                        if (resistancePlotTopScale == resistancePlotTopLimit || resistancePlotBottomScale == resistancePlotBottomLimit)
                            increment = resistanceRange;
                        resistancePlotBottomScale -= increment / 2;
                        resistancePlotTopScale += increment / 2;
                        if (resistancePlotBottomScale < resistancePlotBottomLimit)
                            resistancePlotBottomScale = resistancePlotBottomLimit;
                        if (resistancePlotTopScale > resistancePlotTopLimit)
                            resistancePlotTopScale = resistancePlotTopLimit;
                        resistanceRange = resistancePlotTopScale - resistancePlotBottomScale;
                        if (resistancePlotTopLimit - resistanceRange < 5)
                        {
                            resistanceRange = resistancePlotTopLimit;
                            resistancePlotBottomScale = resistancePlotBottomLimit;
                            resistancePlotTopScale = resistancePlotTopLimit;
                        }
                    }
                }
                if(capacitance)
                {
                    if (capacitanceRange < capacitancePlotTopLimit)
                    {
                        double increment;
                        increment = capacitanceRange / 2;
                        if (capacitancePlotTopScale == capacitancePlotTopLimit || capacitancePlotBottomScale == capacitancePlotBottomLimit)
                            increment = capacitanceRange;
                        capacitancePlotBottomScale -= increment / 2;
                        capacitancePlotTopScale += increment / 2;
                        if (capacitancePlotBottomScale < capacitancePlotBottomLimit)
                            capacitancePlotBottomScale = capacitancePlotBottomLimit;
                        if (capacitancePlotTopScale > capacitancePlotTopLimit)
                            capacitancePlotTopScale = capacitancePlotTopLimit;
                        capacitanceRange = capacitancePlotTopScale - capacitancePlotBottomScale;
                        if (capacitancePlotTopLimit - capacitanceRange < 5)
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
                        double increment;
                        increment = inductanceRange / 2;
                        if (inductancePlotTopScale == inductancePlotTopLimit || inductancePlotBottomScale == inductancePlotBottomLimit)
                            increment = inductanceRange;
                        inductancePlotBottomScale -= increment / 2;
                        inductancePlotTopScale += increment / 2;
                        if (inductancePlotBottomScale < inductancePlotBottomLimit)
                            inductancePlotBottomScale = inductancePlotBottomLimit;
                        if (inductancePlotTopScale > inductancePlotTopLimit)
                            inductancePlotTopScale = inductancePlotTopLimit;
                        inductanceRange = inductancePlotTopScale - inductancePlotBottomScale;
                        if (inductancePlotTopLimit - inductanceRange < 5)
                        {
                            inductanceRange = inductancePlotTopLimit;
                            inductancePlotBottomScale = inductancePlotBottomLimit;
                            inductancePlotTopScale = inductancePlotTopLimit;

                        }
                    }
                }
            }
            // Each handler here that changes the gain or impedance view or the measured quantity
            // clears ch1MeausreGain before getSetUp; the phase zoom handlers clear ch2MeausrePhase
            // instead.
            ch1MeausreGain=false;
            getSetUp();
            refreshTheGainOrImpedanceAndPhasePlot();
        }//zoomOutGain end

        /// <summary>
        /// Zooms the phase axis to the band between two screen rows read from bodeMouse. A row y
        /// maps to bottom + range * (bodeScreenHeight - y) / bodeScreenHeight, so row 0 is the top
        /// of the axis. Example: a height of 400, bottom -180, range 360 and rows 100 and 300 give
        /// top 90, bottom -90 and range 180.
        /// </summary>
        private void zoomInPhase()
        {
            // Zooming stops once the span is 1 or less. Two equal rows collapse the span to zero,
            // after which this guard refuses any further zoom-in.
            if(phaseRange>1)
            {
                double modY1, modY2, temp;
                modY1 = bodeMouse.phaseY1;
                modY2= bodeMouse.phaseY2;
                // Swapping puts the smaller row, which lies higher on screen, in modY1, so it
                // becomes the top of the new scale.
                if (modY1 > modY2)
                {
                    temp = modY2;
                    modY2 = modY1;
                    modY1 = temp;
                }
                double newRange;
                newRange = modY2 - modY1;
                
                // The top must be computed before the bottom is overwritten, because both lines
                // map rows through the old bottom. phaseRange is updated last for the same reason.
                phasePlotTopScale = phasePlotBottomScale + phaseRange * (bodeScreenHeight- modY1)/bodeScreenHeight;
                phasePlotBottomScale = phasePlotBottomScale + phaseRange * (bodeScreenHeight- modY2)/bodeScreenHeight;

                phaseRange= newRange /bodeScreenHeight*phaseRange;
                ch2MeausrePhase =false;
                getSetUp();
                refreshTheGainOrImpedanceAndPhasePlot();
            }

        }//zoomInPhase method end
        /// <summary>
        /// Widens the phase axis by half the range on each side, clamping each edge to its limit.
        /// When an edge already sits on its limit the step is the full range. Example: top at a
        /// limit of 180, bottom 90 and range 90 give increment 90, top 180, bottom 45 and range
        /// 135.
        /// </summary>
        private void zoomOutPhase()
        {
            if(phaseRange < defaultPhaseRange)
            {
                double increment;
                increment= phaseRange/2;
               if (phasePlotTopScale == phasePlotTopLimit || phasePlotBottomScale == phasePlotBottomLimit)
                            increment = phaseRange;

                phasePlotTopScale += increment / 2;
                if (phasePlotTopScale > phasePlotTopLimit)
                    phasePlotTopScale = phasePlotTopLimit;

                phasePlotBottomScale -= increment / 2;
                 if (phasePlotBottomScale < phasePlotBottomLimit)
                    phasePlotBottomScale = phasePlotBottomLimit;

               phaseRange = phasePlotTopScale - phasePlotBottomScale;
               ch2MeausrePhase = false;
               getSetUp();
               refreshTheGainOrImpedanceAndPhasePlot();
            }

        }//zoomOutPhase method end

        /// <summary>
        /// Switches the view back to gain; zoomOutGain and the plotting code branch on
        /// ImpedanceIsBeingMeasured.
        /// </summary>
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

        /// <summary>
        /// The three impedance-quantity buttons make resistance, capacitance and inductance
        /// mutually exclusive, so zoomOutGain, which tests each flag separately, only widens one
        /// impedance axis after any of these buttons.
        /// </summary>
        private void buttonDoRes_Click(object sender, RoutedEventArgs e)
        {
            resistance = true;
            capacitance = false;
            inductance = false;
            ch1MeausreGain=false;
            getSetUp();
        }

        private void buttonDoCap_Click(object sender, RoutedEventArgs e)
        {
            resistance = false;
            capacitance = true;
            inductance = false;
            ch1MeausreGain=false;
            getSetUp();
        }

        private void buttonDoInductance_Click(object sender, RoutedEventArgs e)
        {
            resistance = false;
            capacitance = false;
            inductance = true;
            ch1MeausreGain=false;
            getSetUp();
        }
        /// <summary>
        /// Changes no flag; it only re-runs getSetUp with the current state.
        /// </summary>
        private void removeImpedance_Click(object sender, RoutedEventArgs e)
        {
            getSetUp();
        }
        /// <summary>
        /// getAmplitude and getOffset refresh peakToPeakAmplitude and offset before they are
        /// scaled. The text boxes show the stored values divided by 1000, so a stored 2000 becomes
        /// 1000 on the switch to 50 ohm and is shown as 1. getAmplitudeAndOffsetOfTheSignal doubles
        /// amplitude and bias when inputImpedanceIs50 is set, so the value sent to the generator
        /// stays the same across the toggle.
        /// </summary>
        private void button50OhmImpedance_Click(object sender, RoutedEventArgs e)
        {
            getAmplitude();
            getOffset();
            inputImpedanceIs50 = !inputImpedanceIs50;
            if (inputImpedanceIs50)
            {
                // Moving to 50 ohm halves the offset and the amplitude, and toggling back doubles
                // both.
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
                button50OhmImpedance.Background = (Brush)paint.getOnBrush();
            else
                button50OhmImpedance.Background = (Brush)paint.getOffBrush();

        }      
           /// <summary>
           /// Removing before adding keeps probeOptions from being added twice, since WPF throws if
           /// an element is already a child. Re-adding also puts it last in the grid, so it is
           /// drawn above the other children. The two probe handlers differ only in the left margin
           /// and in which channel ch1ProbeIsSelected points to.
           /// </summary>
           private void buttonCh1Probe_Click(object sender, RoutedEventArgs e)
        {
             mainGrid.Children.Remove(probeOptions);
            mainGrid.Children.Add(probeOptions);
            probeOptions.Visibility = Visibility.Visible;
            probeOptions.Margin = new Thickness(345, 26, 0, 0);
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
        /// <summary>
        /// Every probe-factor handler writes its factor to the channel chosen by the last probe
        /// button. adjustRangepriorToStart divides peakToPeakAmplitude by this factor, so a larger
        /// factor selects a more sensitive range.
        /// </summary>
        private void pp01_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 0.01;
            else
                Oscilloscope.ch2ProbeSetting = 0.01;
            getSetUp();
        }

        private void pp02_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 0.02;
            else
                Oscilloscope.ch2ProbeSetting = 0.02;
            getSetUp();
        }

        private void pp05_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 0.05;
            else
                Oscilloscope.ch2ProbeSetting = 0.05;
            getSetUp();
        }

        private void pp1_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 0.1;
            else
                Oscilloscope.ch2ProbeSetting = 0.1;
            getSetUp();
        }

        private void pp2_Click(object sender, RoutedEventArgs e)
        {
           if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 0.2;
            else
                Oscilloscope.ch2ProbeSetting = 0.2;
            getSetUp();
        }

        private void pp5_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 0.5;
            else
                Oscilloscope.ch2ProbeSetting = 0.5;
            getSetUp();
        }

        private void p1_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 1;
            else
                Oscilloscope.ch2ProbeSetting = 1;
            getSetUp();
        }

        private void p2_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 2;
            else
                Oscilloscope.ch2ProbeSetting = 2;
            getSetUp();
        }

        private void p5_Click(object sender, RoutedEventArgs e)
        {
           if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 5;
            else
                Oscilloscope.ch2ProbeSetting = 5;
            getSetUp();
        }

        private void p10_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 10;
            else
                Oscilloscope.ch2ProbeSetting = 10;
            getSetUp();
        }

        private void p20_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 20;
            else
                Oscilloscope.ch2ProbeSetting = 20;
            getSetUp();
        }

        private void p50_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 50;
            else
                Oscilloscope.ch2ProbeSetting = 50;
            getSetUp();
        }

        private void p100_Click(object sender, RoutedEventArgs e)
        {
             if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 100;
            else
                Oscilloscope.ch2ProbeSetting = 100;
            getSetUp();
        }

        private void p200_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 200;
            else
                Oscilloscope.ch2ProbeSetting = 200;
            getSetUp();
        }

        private void p500_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 500;
            else
                Oscilloscope.ch2ProbeSetting = 500;
            getSetUp();
        }

        private void p1000_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
                Oscilloscope.ch1ProbeSetting = 1000;
            else
                Oscilloscope.ch2ProbeSetting = 1000;
            getSetUp();
        }
        /// <summary>
        /// Leaving the pop-up removes it from the grid; the probe buttons add it again, so it
        /// cannot pile up.
        /// </summary>
        private void probeOption_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
             mainGrid.Children.Remove(probeOptions);
        }

        private void butttomNotifyErrors_Click(object sender, RoutedEventArgs e)
        {
            notifyFaults = !notifyFaults;
            getSetUp();
        }

         /// <summary>
         /// The amplitude and signal windows are both bodeAmplitudeDefinition instances and exclude
         /// each other: opening one closes the other and clears that window's flag.
         /// amplitudeWindowIsAdded keeps a second window from opening while one is shown.
         /// </summary>
         private void buttonDefineAmplitude_Click(object sender, RoutedEventArgs e)
        {
            defineAmplitude = !defineAmplitude;
            //pop winodw here
            if (defineAmplitude == true)
            {
                if (signalWindowIsAdded == true)
                {
                    defineSignalWindow.Close();
                    signalWindowIsAdded = false;
                    defineSignal = false;
                }
                if (amplitudeWindowIsAdded == false)
                {
                    defineAmplitudeWindow = new bodeAmplitudeDefinition();
                    defineAmplitudeWindow.Show();
                    amplitudeWindowIsAdded = true;
                }
            }
            else
            {
                if (amplitudeWindowIsAdded == true)
                {
                    defineAmplitudeWindow.Close();
                    amplitudeWindowIsAdded = false;
                }
            }
            getSetUp();
        }//buttonDefineAmplitude_Click method end

        /// <summary>
        /// Acts only once graphIscomplete is true; otherwise the click does nothing, not even
        /// getSetUp. skipTextBoxes is set before getSetUp runs.
        /// </summary>
        private void buttonDefineSignal_Click(object sender, RoutedEventArgs e)
        {
            if (graphIscomplete == true)
            {
                defineSignal = !defineSignal;
                //pop winodw here
                if (defineSignal == true)
                {
                    if (amplitudeWindowIsAdded == true)
                    {
                        defineAmplitudeWindow.Close();
                        amplitudeWindowIsAdded = false;
                        defineAmplitude = false;
                    }
                    if (signalWindowIsAdded == false)
                    {
                        defineSignalWindow = new bodeAmplitudeDefinition();
                        defineSignalWindow.Show();
                        signalWindowIsAdded = true;
                    }

                }
                else
                {
                    if (signalWindowIsAdded == true)
                    {
                        defineSignalWindow.Close();
                        signalWindowIsAdded = false;
                    }
                }
                skipTextBoxes = true;    //saves a bunch of time
                getSetUp();
            }
        }//buttonDefineSignal_Click method end

        /// <summary>
        /// Fills the first 1000 entries of the break tables, so both arrays need at least 1000
        /// elements. Entry 0 is fixed at frequency 1 and amplitude 2. Entries 1 to 999 are spaced
        /// evenly so that entry 999 equals maxFrequency; with maxFrequency 999000 the step is 1000.
        /// </summary>
        private void setDefaultAmplitude()
        {
            breakFrequency[0] = 1;
            breakAmplitude[0] = 2;
            for (int i = 1; i < 1000; i++)
            {
                breakFrequency[i] = i * (maxFrequency / 999.0);
                breakAmplitude[i] = defaultAmplitude;
            }
        }
        /// <summary>
        /// Drives the generator output to ground: in TDR mode it first switches to the arbitrary
        /// generator, clears four register bits and pushes the scope and DC gain settings. It then
        /// loads an all-zero arb table between two sendfreq calls and ramps the amplitude DAC down.
        /// The dc bias stays 0 throughout.
        /// </summary>
        private void setTheOutputOfTheGeneratorTo0()
        {
            double tempAmp = 0, tempdc = 0;
            if (Menu.TDR == true)//  set arbgen data in registers 
            {
                arbGen = true;
                USBDevice.getSecondWordByteMSB(7, !arbGen);
                USBDevice.getSecondWordByteMSB(6, !arbGen);
                USBDevice.getSecondWordByteMSB(5, !arbGen);
                USBDevice.getSecondWordByteMSB(4, !arbGen);
                USBDevice.setScope();
                USBDevice.setDCGains();
                tempAmp = 3600;
            }
            sendfreq(1000000);
            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                stimulatingSignal[i] = 0;
            // The arb table is zeroed and sent while the frequency is 1000000; the frequency is
            // then set to 0.
            updateArbpoints();  //   setting the arb to ground
            sendfreq(0);
            // The first-time flags force the first ramp call to write both DACs. Later calls write
            // only when a DAC code changes.
            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;
            // Ten steps of 10 percent: an amplitude of 2000 is sent as 1800, 1600 and so on down
            // to 0. With no positive amplitude a single call sends tempAmp, which is 3600 in TDR
            // mode and 0 otherwise.
            if (peakToPeakAmplitude > 0)
            {
                for (int j = 1; j < 11; j++)
                {
                    tempAmp = peakToPeakAmplitude - 0.1 * j * peakToPeakAmplitude;
                    getAmplitudeAndOffsetOfTheSignal(tempAmp, tempdc);
                }
            }
            else
                getAmplitudeAndOffsetOfTheSignal(tempAmp, tempdc);
            // Setting the flags again makes the next call to getAmplitudeAndOffsetOfTheSignal
            // write both DACs whatever the cached codes are.
            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;
        }//setTheOutputOfTheGeneratorTo0

        /// <summary>
        /// Turns a requested amplitude and dc bias into a gain-register setting and two 12-bit DAC
        /// codes, and sends each only when it differs from the last one sent. The 50-ohm setting
        /// doubles both inputs first. The arbitrary generator path applies two amplitude correction
        /// factors. The DDS path applies its own factors and rescales the amplitude by 7000 /
        /// DDSPeakToPeakAmplitudeMaxLimit.
        /// </summary>
        public static void getAmplitudeAndOffsetOfTheSignal(double amp, double dc)
        {
            int signedDataType = 7000;
            double Vref = ArbitraryGenerator.masterRefrence;
            double biasB = 0;
            double ampB = 0;
            if (inputImpedanceIs50)
            {
                biasB = 2 * dc;  //// dc bias in back emf
                ampB = 2 * amp;   //  amplitude in back emf
            }
            else
            {
                biasB = dc;
                ampB = amp;
            }

            double biasG = 0;  //  dc bias in generator 
            double ampG = 0;   //  amplitude in generator
            if (arbGen)      // the following factors are getting applied to compensate for cable length
            {
                Vref = ArbitraryGenerator.arbDacRefValue;
                ampG = ampB * ArbitraryGenerator.arbAmplitudeCorrectionFactor * ArbitraryGenerator.getAmplitudeCorrectionFactor();
                // Arbitrary-generator amplitudes up to 2000 after correction set gainRegister;
                // larger ones clear it. The DDS path always clears it.
                if (ampG > 2000)
                {
                    gainRegister = false;
                }
                else
                {
                    gainRegister = true;
                }
            }
            else
            {
                gainRegister = false;
                Vref = ArbitraryGenerator.DDSRefValue;
                ampG = ampB * ArbitraryGenerator.DDSAmplitudeCorrectionFactor * ArbitraryGenerator.getAmplitudeCorrectionFactorForDDS();
                ampG = ampG * signedDataType / ArbitraryGenerator.DDSPeakToPeakAmplitudeMaxLimit; // to compensate for the 100 mV limit, we set the amplitude closes to requirement using 0.1 v and later scale this.
            }

            // Bits 3 and 6 are always written as opposites. The hardware is touched only when the
            // setting changes or when gainRegisterFirstSetting forces the write.
            if (previousGainRegister != gainRegister||gainRegisterFirstSetting)
            {
                USBDevice.getDCGainregister(3, gainRegister);
                USBDevice.getDCGainregister(6, !gainRegister);
                USBDevice.setDCGains();
                previousGainRegister = gainRegister;
                gainRegisterFirstSetting = false;
            }

            if (arbGen)// modOffset is overdifferential zero..bias need not contaibn the amplitudeG/2 value
            {
                // With the arbitrary generator the bias is lowered by half the amplitude. When dc
                // is 0, the offset code therefore follows the amplitude.
                biasG = biasB - (ampB * 0.5);
            }
            else
                biasG = biasB;
            //**********   amplitude

            double modA = 1 - ampG / signedDataType;  //change the amplitude to DAC range

            // modA runs from 1 at zero amplitude to 0 at 7000, so a larger amplitude gives a
            // smaller DAC code. Amplitudes above 7000 make it negative and are clamped to code 0
            // below.
            double volA = modA * Vref;

            volA = modA * Vref;  // change the amplitude to DAC  voltage

            int resolutionA = 4096;
            // Scales by the ratio of the chosen reference to masterRefrence and by 4096, then
            // clamps to 0..4095. Example: equal references and an amplitude of 3500 give modA 0.5
            // and code 2048.
            int tempA = (int)((volA / ArbitraryGenerator.masterRefrence) * resolutionA);
            if (tempA > (resolutionA - 1))
                tempA = resolutionA - 1;
            if (tempA < 0)
                tempA = 0;

            if (tempA != previousAmplitudeq || settingTheAndAmplitudeForTheFirstTime)//only if cal value has changed
            {
                // 40960 is a multiple of 4096, so the code occupies the low 12 bits. Code 2048
                // gives 43008, sent as high byte 168 in dataOut[0] and low byte 0 in dataOut[3],
                // with 4 in dataOut[1].
                int tempOutA = 40960 + tempA;
                USBDevice.dataOut[1] = 4;
                USBDevice.dataOut[0] = (byte)(tempOutA / 256);
                USBDevice.dataOut[3] = (byte)(tempOutA % 256);
                USBDevice.send();
                previousAmplitudeq = tempA;
                settingTheAndAmplitudeForTheFirstTime = false;
            }
            //*********************      offset
            //calibration DAC

            int tempoffset = (int)(-(biasG * resolutionA / ArbitraryGenerator.calDacRange));
            tempoffset = (int)(tempoffset + ArbitraryGenerator.arbGenCalOffsetvalue);
            if (tempoffset > (resolutionA - 1))
                tempoffset = resolutionA - 1;
            if (tempoffset < 0)
                tempoffset = 0;

            if (tempoffset != previousOffsetq || settingTheOffsetForTheFirstTime)
            {
                // Same packing with base 57344, which is also a multiple of 4096: code 100 becomes
                // 57444, sent as 224 and 100.
                int tempOut = 57344 + tempoffset;
                USBDevice.dataOut[1] = 4;
                USBDevice.dataOut[0] = (byte)(tempOut / 256);
                USBDevice.dataOut[3] = (byte)(tempOut % 256);
                USBDevice.send();
                previousOffsetq = tempoffset;
                settingTheOffsetForTheFirstTime = false;
            }
        }//getAmplitudeAndOffsetOfTheSignal method end

        /// <summary>
        /// Tuning word = 2^32 * freq / 480e6, truncated to int. Example: 30e6 gives 2^32 / 16 =
        /// 268435456. The header bytes are set before putTuningWord adds the word, and send pushes
        /// the whole buffer.
        /// </summary>
        private static void sendSampleRate(double freq)
        {

            USBDevice.dataOut[1] = 2;
            USBDevice.dataOut[0] = 4;
            int massager = (int)(Math.Pow(2, 32) * freq / (240.0e6 * 2));
            USBDevice.putTuningWord(massager);
            USBDevice.send();
        }

        /// <summary>
        /// Runs on every micro-timer tick. The settle wait is 300 * dwellTime * 1000 in the timer's
        /// interval units: with dwellTime 0.01 and an interval of 100 it ends on the 31st tick,
        /// because 30 * 100 equals 3000 and the test is strictly greater.
        /// </summary>
        private void OnTimedEvent(object sender, MicroTimerEventArgs timerEventArgs)
        {
            double waittime = 300 * dwellTime * 1000;
            lowFrequencyCounter++;
            if (waitFortheSignalToSettle == true)
            {
                timerCounter++;
                if (timerCounter * microTimerInterval > waittime)
                {
                    waitFortheSignalToSettle = false;
                    timerCounter = 0;
                }
            }
            if (graphIscomplete == false && stopPlotting == false)
            {
                // A point is collected only while the sweep runs under software timing, no
                // calibration is under way, nothing was just sent over USB, the buffer is not yet
                // full and the settle wait is over.
                if (SignalGenerator.hardwareBasedTiming == false && SignalGenerator.calibrationIsBeingDone == false && USBDevice.justSent == false && dataHasBeenCollected == false && waitFortheSignalToSettle == false)
                {
                    collectDataForsoftwareBasedTiming();
                }
            }
            else
            {
                // Whenever the graph is complete or plotting is stopped, the sample index is reset
                // so the next sweep fills signal1 and signal2 from index 0.
                dataPoint = 0;
                lowFrequencyCounter = 0;
            }

        }//OnTimedEvent method end

        /// <summary>
        /// The receive buffer interleaves the channels: odd bytes go to data1 and even bytes to
        /// data2. dataIn must hold at least 2 * memorySize bytes. The result of receive is not
        /// checked.
        /// </summary>
        public static void getHardwareBasedTimingData()
        {
            USBDevice.receive();
            for (int i = 0; i < SignalGenerator.memorySize; i++)
            {
                int j = 2 * i;
                SignalGenerator.data1[i] = USBDevice.dataIn[j + 1];
                SignalGenerator.data2[i] = USBDevice.dataIn[j];
            }
        }//getHardwareBasedTimingData method end

        /// <summary>
        /// Each call adds one averaged point per channel: halfNumData interleaved samples are
        /// scaled by the channel gain factor, averaged and reduced by SignalGenerator.bias. When
        /// the buffer reaches lowFreqFFtLength points, dataHasBeenCollected is set, and that stops
        /// OnTimedEvent from calling this method again.
        /// </summary>
        private void collectDataForsoftwareBasedTiming()
        {
            if (calibrationWindow.setUpIsForDemo == false)
            {
                // A failed receive re-sends the scope setup and returns without advancing
                // dataPoint, so the same slot is filled on a later tick.
                if (USBDevice.receive() == false)
                {
                    USBDevice.setScope();
                    return;
                }
                double temp1 = 0;
                double temp2 = 0;
                for (int i = 0; i < SignalGenerator.halfNumData; i++)
                {
                    int j = 2 * i;
                    temp1 = temp1 + Oscilloscope.ch1GainFactor * USBDevice.dataIn[j + 1];
                    temp2 = temp2 + Oscilloscope.ch2GainFactor * USBDevice.dataIn[j];
                }
                signal1[dataPoint] = temp1 / SignalGenerator.halfNumData - SignalGenerator.bias;
                signal2[dataPoint] = temp2 / SignalGenerator.halfNumData - SignalGenerator.bias;
                // The running extremes only widen here; this method never resets them.
                if (signal1[dataPoint] > maxampCh1)
                    maxampCh1 = signal1[dataPoint];
                if (signal1[dataPoint] < minampCh1)
                    minampCh1 = signal1[dataPoint];
                if (signal2[dataPoint] > maxampCh2)
                    maxampCh2 = signal2[dataPoint];
                if (signal2[dataPoint] < minampCh2)
                    minampCh2 = signal2[dataPoint];

                dataPoint++;
                if (dataPoint == lowFreqFFtLength)
                {
                    dataPoint = 0;
                    dataHasBeenCollected = true;
                    lowFrequencyCounter = 0;
                }

                return;
            }
            else  //goes foward only when setUpIsForDemo=true;
            {
                // The demo branch skips receive and the gain factors and sums into ints, so the
                // average is truncated: a sum of 1001 over 10 samples gives 100.
                int temp1 = 0;
                int temp2 = 0;
                for (int i = 0; i < SignalGenerator.halfNumData; i++)
                {
                    int j = 2 * i;
                    temp1 = temp1 + USBDevice.dataIn[j + 1];
                    temp2 = temp2 + USBDevice.dataIn[j];
                }
                signal1[dataPoint] = temp1 / SignalGenerator.halfNumData - SignalGenerator.bias;
                signal2[dataPoint] = temp2 / SignalGenerator.halfNumData - SignalGenerator.bias;
                if (signal1[dataPoint] > maxampCh1)
                    maxampCh1 = signal1[dataPoint];
                if (signal1[dataPoint] < minampCh1)
                    minampCh1 = signal1[dataPoint];
                if (signal2[dataPoint] > maxampCh2)
                    maxampCh2 = signal2[dataPoint];
                if (signal2[dataPoint] < minampCh2)
                    minampCh2 = signal2[dataPoint];

                dataPoint++;
                if (dataPoint == lowFreqFFtLength)
                {
                    dataPoint = 0;
                    dataHasBeenCollected = true;
                    lowFrequencyCounter = 0;
                }
            }
        }//collectDataForsoftwareBasedTiming method end

        /// <summary>
        /// Picks each channel's volts-per-division index before a sweep. TDR mode fixes both at 7.
        /// Otherwise the amplitude is divided by 2 when 50 ohm is selected and by the probe factor,
        /// and every threshold it falls under moves the index one step further down from the last
        /// entry. Example: 2000 with probe 1 passes 7800 and 3900 but not 1500, giving
        /// voltVals.Length - 3; with probe 10 it becomes 200 and reaches voltVals.Length - 6.
        /// voltVals needs at least six entries.
        /// </summary>
        private void adjustRangepriorToStart()
        {
            if (Menu.TDR == true)
            {
                Oscilloscope.ch1VDivIndex = 7;
                Oscilloscope.ch2VDivIndex = 7;
            }
            else
            {
                int imp = 1;
                if (inputImpedanceIs50)
                    imp = 2;
                double modCh1Amp = peakToPeakAmplitude / (imp * Oscilloscope.ch1ProbeSetting);  // this amplitude we get in DUT
                double modCh2Amp = peakToPeakAmplitude / (imp * Oscilloscope.ch2ProbeSetting);
                Oscilloscope.ch1VDivIndex = voltVals.Length - 1;
                Oscilloscope.ch2VDivIndex = voltVals.Length - 1;

                if (modCh1Amp < 7800) // approx 3900*2
                    Oscilloscope.ch1VDivIndex = voltVals.Length - 2;
                if (modCh1Amp < 3900)
                    Oscilloscope.ch1VDivIndex = voltVals.Length - 3;
                if (modCh1Amp < 1500)
                    Oscilloscope.ch1VDivIndex = voltVals.Length - 4;
                if (modCh1Amp < 750)
                    Oscilloscope.ch1VDivIndex = voltVals.Length - 5;
                if (modCh1Amp < 375)
                    Oscilloscope.ch1VDivIndex = voltVals.Length - 6;

                if (modCh2Amp < 7800) // approx 3900*2
                    Oscilloscope.ch2VDivIndex = voltVals.Length - 2;
                if (modCh2Amp < 3900)
                    Oscilloscope.ch2VDivIndex = voltVals.Length - 3;
                if (modCh2Amp < 1500)
                    Oscilloscope.ch2VDivIndex = voltVals.Length - 4;
                if (modCh2Amp < 750)
                    Oscilloscope.ch2VDivIndex = voltVals.Length - 5;
                if (modCh2Amp < 375)
                    Oscilloscope.ch2VDivIndex = voltVals.Length - 6;
            }
            // The gains are reprogrammed and recalibrated only when either index changed. The
            // previous indices are updated afterwards in every case.
            if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex || Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex)
            {
                Oscilloscope.getCh1USBdataForTheGainSettings();
                Oscilloscope.getCh2USBdataForTheGainSettings();
                Oscilloscope.changeGainsAndCalibrate();
            }
            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
        }//adjustRangepriorToStart

        /// <summary>
        /// Searches for a sampling rate strictly between 10 MHz and 40 MHz. ar is computed from the
        /// field fftLength, not from fft_points. Below 2.5 MHz the rate is 2 * f * fft_points /
        /// teresa, with teresa visiting N/2+ar, N/2-ar, N/2+ar+1, N/2-ar-1 and so on, where N is
        /// fft_points. Example: a 1 MHz input with both lengths 1024 gives ar 78 and starts at 590
        /// and 434; the first hit comes at 204, about 10.04 MHz. If teresa reaches 0 first, 10 MHz
        /// is returned.
        /// </summary>
        private double get_sampling_rate(double input_freq, int fft_points)
        {
            int ar = (fftLength) / 13;
            int teresa, forest;
            if (input_freq < 2.5e6)
            {
                teresa = ar + fft_points / 2;
                forest = -2 * (ar);
                while (teresa != 0)
                {
                    double charles = 2 * input_freq * fft_points / teresa;
                    if (charles > 10.0e6 && charles < 40.0e6)
                        return charles;
                    teresa = teresa + forest;
                    if (forest > 0)
                        forest = forest + 1;
                    else
                        forest = forest - 1;
                    forest = forest * (-1);
                }
                if (teresa == 0)
                    return 10.0e6;
            }
            // From 2.5 MHz upward, each j starting at f / 20e6 tries 2f / (j + 0.5 ± ar /
            // fft_points), taking the + form first. Example: 30 MHz with ar 78 and 1024 points
            // returns about 38.07 MHz at j = 1. The search ends with 0 once both candidates are
            // below 10 MHz.
            int down = (int)(input_freq / 20e6);
            int alex = down;
            while (1 == 1)
            {
                double freq1;
                double freq2;
                freq1 = 2 * input_freq / (alex + 0.5 + (ar + 0.0) / (fft_points));
                freq2 = 2 * input_freq / (alex + 0.5 - (ar + 0.0) / (fft_points));
                if (freq1 > 10.0e6 && freq1 < 40.0e6)
                {
                    return freq1;
                }
                if (freq2 > 10.0e6 && freq2 < 40.0e6)
                {
                    return freq2;
                }
                if (freq1 < 10.0e6 && freq2 < 10.0e6)
                    break;
                alex = alex + 1;
            }
            return 0;
        }//get_sampling_rate method end

        /// <summary>
        /// Same search without the ar offset. Below 2.5 MHz the step alternates between +1 and -2,
        /// so teresa walks down from fft_points/2, and most divisors are tried twice. From 2.5 MHz
        /// upward the rate is 2f / (j + 0.5): at 30 MHz, j = 1 gives exactly 40 MHz, which the
        /// strict bound rejects, so j = 2 returns 24 MHz.
        /// </summary>
        private double get_sampling_rate1(double input_freq, int fft_points)
        {
            if (input_freq < 2.5e6)
            {
                int teresa = fft_points / 2;
                int forest = 1;
                while (teresa != 0)
                {
                    double charles = 2 * input_freq * fft_points / teresa;
                    if (charles > 10.0e6 && charles < 40.0e6)
                        return charles;
                    teresa = teresa + forest;
                    forest = forest + 1;
                    forest = forest * (-1);
                }
                if (teresa == 0)
                    return 10.0e6;
            }
            int down = (int)(input_freq / 20e6);
            int j = down;
            while (1 == 1)
            {
                double freq1;
                freq1 = 2 * input_freq / (j + 0.5);
                if (freq1 > 10.0e6 && freq1 < 40.0e6)
                {
                    return freq1;
                }
                if (freq1 < 10.0e6)
                    break;
                j = j + 1;
            }
            return 0;
        }//get_sampling_rate1 method end

        private void zeroHistoryPixels()
        {
            for (int i = 0; i < historyPixels.Length; i++)
                historyPixels[i] = 0;
        }//zeroHistoryPixels method end

        /// <summary>
        /// fitToSizePlot is cleared before getSetUp. For a log sweep the plot then starts at the
        /// power of ten at or below startingFrequency: 0.035 takes two multiplications and gives
        /// 0.01, and 2500 takes three divisions and gives 1000. The plot is redrawn before the grid
        /// lines and labels are rebuilt.
        /// </summary>
        private void normalizedLogPlot_Click(object sender, RoutedEventArgs e)
        {
            fitToSizePlot = false;
            getSetUp();
            if (linearSweep)
            {
                plotStartFrequency = startingFrequency;
            }
            else
            {
                if (fitToSizePlot)
                {
                    plotStartFrequency = startingFrequency;
                }
                else
                {
                    double diff = startingFrequency;
                    int variableB = 0;  //bias for negative power
                    int variableP = 0;  //positive power
                    while (diff < 1)
                    {
                        diff = 10 * diff;
                        variableB++;
                    }
                    while (diff >= 10)
                    {
                        diff = diff / 10;
                        variableP++;
                    }
                    if (variableB > 0)
                    {
                        plotStartFrequency = Math.Pow(10, -variableB);
                    }
                    else
                        plotStartFrequency = Math.Pow(10, variableP);
                }
            }
            refreshTheGainOrImpedanceAndPhasePlot();
            getGridLines();
            getTheLabels();
        }//  normalizedLogPlot_Click

        /// <summary>
        /// With fitToSizePlot set, the log branch starts the plot exactly at startingFrequency,
        /// just as a linear sweep does, so the rounding code below runs only if getSetUp clears the
        /// flag.
        /// </summary>
        private void fitToSizeLogPlot_Click(object sender, RoutedEventArgs e)
        {
            fitToSizePlot = true;
            getSetUp();
            if (linearSweep)
            {
                plotStartFrequency = startingFrequency;
            }
            else
            {
                if (fitToSizePlot)
                {
                    plotStartFrequency = startingFrequency;
                }
                else
                {
                    double diff = startingFrequency;
                    int variableB = 0;  //bias for negative power
                    int variableP = 0;  //positive power
                    while (diff < 1)
                    {
                        diff = 10 * diff;
                        variableB++;
                    }
                    while (diff >= 10)
                    {
                        diff = diff / 10;
                        variableP++;
                    }
                    if (variableB > 0)
                    {
                        plotStartFrequency = Math.Pow(10, -variableB);
                    }
                    else
                        plotStartFrequency = Math.Pow(10, variableP);
                }
            }
            refreshTheGainOrImpedanceAndPhasePlot();
            getGridLines();
            getTheLabels();
        }//  fitToSizeLogPlot_Click

        /// <summary>
        /// scopeIsbeingcalibrated is held true around the DC and gain calibration steps and cleared
        /// before the generator amplitude and offset are applied again. The DAC caches mean the
        /// final call sends only codes that differ from the last ones written.
        /// </summary>
        private void calibrateGainAndPhase()
        {
            Oscilloscope.scopeIsbeingcalibrated = true;
            getDCCalValues();
            getCalValues();
            enableControls();
            Oscilloscope.scopeIsbeingcalibrated = false;
            labelProgressBar.Content = "";
            getAmplitudeAndOffsetOfTheSignal(peakToPeakAmplitude, offset);
        }

    }//bodeAnalyzer class end
}//namespace DorroVex
