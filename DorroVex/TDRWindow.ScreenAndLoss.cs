using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DorroVex
{
    /// <summary>
    /// Members of the TDR window that its other files call: window size, label fill, marker lines,
    /// the arbitrary DAC set-up, the capacitance and loss measurements and the buttons that start them.
    /// </summary>
    public partial class TDRWindow : Window
    {
        /// <summary>
        /// The 920 x 720 layout with the full panels and a numData-square screen at (50, 50). No
        /// resize or maximize path calls addTheResizingButtons, so the view keeps the window at
        /// this size.
        /// </summary>
        private void normalizeTheWindow()
        {
            Oscilloscope.windowIsNormalized = true;
            this.Width = 920;
            this.Height = 720;
            this.WindowState = WindowState.Normal;
            double addWidth = Width - previousWindowWidth;
            double addHeight = Height - previousWindowHeight;
            mainGrid.Height = mainGrid.Height + addHeight;
            mainGrid.Width = mainGrid.Width + addWidth;
            borderTitleBar.Width = borderTitleBar.Width + addWidth;
            stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + addWidth;
            labelTime.Width = labelTime.Width + addWidth;
            removeResizedWindowStackPanels();
            removeWindowStackPanels();
            addWindowStackPanels();
            Oscilloscope.scopeScreenHeight = SignalGenerator.numData;
            Oscilloscope.scopeScreenWidth = SignalGenerator.numData;
            borderScreen.Margin = new Thickness(50, 50, 0, 0);
            bpTDR.Margin = new Thickness(50, 50, 0, 0);
            mTDR.Margin = new Thickness(50, 50, 0, 0);
            getGridLines();
            previousWindowWidth = Width;
            previousWindowHeight = Height;
            Oscilloscope.amplitudeFactorDueToWindowResizing = 1;
            Oscilloscope.decimationFactorDueToWindowResizing = 1;
        }

        private void removeResizedWindowStackPanels()
        {
            mainGrid.Children.Remove(stackPanelTopResizedWindow);
            mainGrid.Children.Remove(stackPanelBottomResizedWindow);
            mainGrid.Children.Remove(borderUtilityResizedWindow);
            mainGrid.Children.Remove(stackPanelCompanyLogo);
            mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
            mainGrid.Children.Remove(stackPanelCh2VoltDivLabels);
            mainGrid.Children.Remove(stackPanelTimeDivlabels);
        }

        private void getColors()
        {
            SolidColorBrush ch1Brush = new SolidColorBrush(Oscilloscope.ch1C);
            SolidColorBrush ch2Brush = new SolidColorBrush(Oscilloscope.ch2C);
            foreach (Label l in new Label[] { labelUnitCh1, labelv0Ch1, labelv1Ch1, labelv2Ch1, labelv3Ch1, labelv4Ch1, labelv5Ch1, labelv6Ch1, labelv7Ch1, labelv8Ch1 })
                l.Foreground = ch1Brush;
            foreach (Label l in new Label[] { labelUnitCh2, labelv0Ch2, labelv1Ch2, labelv2Ch2, labelv3Ch2, labelv4Ch2, labelv5Ch2, labelv6Ch2, labelv7Ch2, labelv8Ch2 })
                l.Foreground = ch2Brush;
            ch2_volt_div.Foreground = ch2Brush;
            ch2vMore.Foreground = ch2Brush;
            ch2vLess.Foreground = ch2Brush;
        }

        /// <summary>
        /// Ten time divisions across the screen, labelled in the unit of the current time/div index
        /// (the same index ranges as getTimingDll: ps, ns, us, ms).
        /// </summary>
        private void fillTheTimeLabels()
        {
            double screenWidth = Oscilloscope.scopeScreenWidth;
            if (screenWidth < 0) screenWidth = 0;
            double labelWidth = screenWidth / 10;
            stackPanelTimeDivlabels.Width = screenWidth + 50;
            Label[] labels = { labelt0, labelt1, labelt2, labelt3, labelt4, labelt5, labelt6, labelt7, labelt8, labelt9 };
            // Narrow screens keep every second, fifth or tenth label, as the volt labels do.
            int step = 1;
            if (labelWidth < 10) step = 10;
            else if (labelWidth < 20) step = 5;
            else if (labelWidth < 40) step = 2;
            for (int i = 0; i < labels.Length; i++)
                labels[i].Width = (i % step == 0) ? step * labelWidth : 0;

            string unit = "ps";
            if (Oscilloscope.timeDivIndex > 20) unit = "ms";
            else if (Oscilloscope.timeDivIndex > 11) unit = "us";
            else if (Oscilloscope.timeDivIndex > 2) unit = "ns";
            int perDiv = timeDivVals[Oscilloscope.timeDivIndex];
            labelt0.Content = "0" + unit;
            for (int i = 1; i < labels.Length; i++)
                labels[i].Content = String.Format("{0:0}", i * perDiv);
            labelt10.Content = String.Format("{0:0}", 10 * perDiv);
            time_label.Content = Convert.ToString(perDiv) + unit + "/Div";
            time_labelResizedWindow.Content = time_label.Content;
        }

        #region marker lines
        private void removeLines()
        {
            mainGrid.Children.Remove(vertical1);
            mainGrid.Children.Remove(vertical2);
            mainGrid.Children.Remove(horizontalTop);
            mainGrid.Children.Remove(horizontalBottom);
        }

        /// <summary>
        /// A sample value in screen pixels from the top of the main grid, as bitmapPlotter draws it:
        /// 0 on the middle row, larger counts lower, amplitudeFactorDueToWindowResizing scaling
        /// counts to pixels.
        /// </summary>
        private double getYCoordinate(int value)
        {
            return borderScreen.Margin.Top + Oscilloscope.scopeScreenHeight / 2 + value * Oscilloscope.amplitudeFactorDueToWindowResizing;
        }

        private void placeLine(Line line, double x1, double y1, double x2, double y2, Brush brush)
        {
            mainGrid.Children.Remove(line);
            line.X1 = x1; line.Y1 = y1; line.X2 = x2; line.Y2 = y2;
            line.Stroke = brush;
            line.StrokeThickness = 1;
            line.IsHitTestVisible = false;
            mainGrid.Children.Add(line);
        }

        /// <summary>The trace's maximum and minimum (TDRMax, TDRMin) as lines across the screen.</summary>
        private void getHorizontalLines()
        {
            double left = borderScreen.Margin.Left;
            double right = left + Oscilloscope.scopeScreenWidth;
            placeLine(horizontalTop, left, getYCoordinate(TDRMax), right, getYCoordinate(TDRMax), Brushes.Yellow);
            placeLine(horizontalBottom, left, getYCoordinate(TDRMin), right, getYCoordinate(TDRMin), Brushes.Yellow);
        }

        /// <summary>The incident edge and the far-end reflection found by getTDRInfo as vertical lines.</summary>
        private void getVerticalLines()
        {
            double top = borderScreen.Margin.Top;
            double bottom = top + Oscilloscope.scopeScreenHeight;
            double x1 = borderScreen.Margin.Left + TDRInitialVerticalPOint * Oscilloscope.decimationFactorDueToWindowResizing;
            double x2 = borderScreen.Margin.Left + TDRFinalVerticalPOint * Oscilloscope.decimationFactorDueToWindowResizing;
            placeLine(vertical1, x1, top, x1, bottom, Brushes.Lime);
            placeLine(vertical2, x2, top, x2, bottom, Brushes.Red);
        }
        #endregion

        /// <summary>Empties every measured value; the unit buttons keep their state.</summary>
        private void clear()
        {
            foreach (Label l in new Label[] { labelLengthValue, labelImpedanceValue, labelCapacitanceValue, labelCapacitancePerUnitLengthValue,
                labelInductanceValue, labelResistanceValue, labelConductanceValue, labelResistancePerUnitLengthValue,
                label1MHzLossValue, label2MHzLossValue, label3MHzLossValue, label6MHzLossValue, label12MHzLossValue, label24MHzLossValue, label50MHzLossValue,
                label1MHzValuePerLength, label2MHzValuePerLength, label3MHzValuePerLength, label6MHzValuePerLength, label12MHzValuePerLength,
                label24MHzValuePerLength, label50MHzValuePerLength, labelShort, labelShortResizedWindow })
                l.Content = "";
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            clear();
            removeLines();
        }

        #region arbitrary DAC
        /// <summary>
        /// The arbitrary generator plays one sample at a time and takes its clock from the signal
        /// generator (the same two control words as InitializeTheInstrument.initializeCableAnalyzer).
        /// </summary>
        private void setUpTheArbDDS()
        {
            USBDevice.dataOut[1] = 3;
            USBDevice.dataOut[0] = 1;
            USBDevice.dataOut[3] = 24;
            USBDevice.dataOut[2] = 0;
            USBDevice.dataOut[5] = 164;     // arb gen on, one sample
            USBDevice.send();

            USBDevice.dataOut[1] = 3;
            USBDevice.dataOut[0] = 0;
            USBDevice.dataOut[3] = 0;
            USBDevice.dataOut[2] = 0;
            USBDevice.dataOut[4] = 0;
            USBDevice.dataOut[5] = 0;       // signal gen is the clock
            USBDevice.send();
        }

        /// <summary>
        /// Loads the arbitrary DAC memory with the half-scale code (0 V at any amplitude), in the
        /// format of getTDRSignal1, so that the output holds still until a signal is loaded.
        /// </summary>
        public static void zeroTheOutputOfTheArbDac()
        {
            bool dsoMode = true;
            USBDevice.getSecondWordByteMSB(7, !dsoMode);
            USBDevice.getSecondWordByteMSB(6, !dsoMode);
            USBDevice.getSecondWordByteMSB(5, !dsoMode);
            USBDevice.getSecondWordByteMSB(4, !dsoMode);
            USBDevice.setScope();
            ArbitraryGenerator.hardwareMemorySize = 8;
            int halfScale = ArbitraryGenerator.digitalHalfScale;
            for (int i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++)
            {
                USBDevice.dataOut[2 * i + 3] = (byte)(halfScale >> 6);
                USBDevice.dataOut[2 * i + 2] = (byte)((halfScale / 4 % 64) << 4);
                if (i == ArbitraryGenerator.hardwareMemorySize - 2)
                    USBDevice.dataOut[2 * i + 2] += 4;
            }
            USBDevice.dataOut[1] = 0x06;
            USBDevice.send();
        }
        #endregion

        #region capacitance and loss
        /// <summary>
        /// C and L of the cable from the last TDR delay and impedance (measureTheCapDll), shown in
        /// the units the unit buttons select.
        /// </summary>
        private void measureTheCap()
        {
            if (impedanceOfTheCable == 0) return;
            measureTheCapDll();
            capacitanceOfTheCableInPicoF = picoF ? capacitanceOfThecable : 1000 * capacitanceOfThecable;
            double impedanceInOhms = impedanceOhms ? impedanceOfTheCable : 1000 * impedanceOfTheCable;
            inductanceOfTheCableInMicroH = impedanceInOhms * impedanceInOhms * capacitanceOfTheCableInPicoF / 1000000;
            inductanceOfTheCable = 1000 * inductanceOfTheCableInMicroH;

            double unitFactor = Meter ? 1 : footPerMeter;
            if (picoF) labelCapacitanceValue.Content = string.Format("{0:0}", capacitanceOfTheCableInPicoF);
            else labelCapacitanceValue.Content = string.Format("{0:0.00}", capacitanceOfTheCableInPicoF / 1000.0);
            if (LengthOfTheCableInMeter > 0)
                labelCapacitancePerUnitLengthValue.Content = string.Format("{0:0.00}", capacitanceOfTheCableInPicoF / (unitFactor * LengthOfTheCableInMeter));
            if (nanoHenry) labelInductanceValue.Content = string.Format("{0:0}", inductanceOfTheCable);
            else labelInductanceValue.Content = string.Format("{0:0.00}", inductanceOfTheCableInMicroH);
        }

        /// <summary>
        /// One loss step: the FFT peak of the source (ch1) against the far end (ch2, times the
        /// buffer gain of 3 as in measureResistanceOfTheCable) at the frequency of
        /// signalForLossNumber, in dB and dB per length; then the next frequency. The signal is
        /// given numberOfDataPointsTobeAveraged passes to settle at each frequency.
        /// </summary>
        private void measureTheLoss()
        {
            numberOfTimesGettingTheLossSignal++;
            if (numberOfTimesGettingTheLossSignal < numberOfDataPointsTobeAveraged) return;
            numberOfTimesGettingTheLossSignal = 0;

            calculateMaxAmplitudeSignal(SignalGenerator.getFFTDataPointsCh1(fftLength));
            double sourceAmplitude = fftMaxAmplitude;
            calculateMaxAmplitudeSignal(SignalGenerator.getFFTDataPointsCh2(fftLength));
            double receivedAmplitude = fftMaxAmplitude * 3 * 1.000124;
            if (receivedAmplitude <= 0) receivedAmplitude = 1;
            if (sourceAmplitude <= 0) sourceAmplitude = 1;
            double loss = 20 * Math.Log10(sourceAmplitude / receivedAmplitude);

            Label[] lossLabels = { label1MHzLossValue, label2MHzLossValue, label3MHzLossValue, label6MHzLossValue, label12MHzLossValue, label24MHzLossValue, label50MHzLossValue };
            Label[] perLengthLabels = { label1MHzValuePerLength, label2MHzValuePerLength, label3MHzValuePerLength, label6MHzValuePerLength, label12MHzValuePerLength, label24MHzValuePerLength, label50MHzValuePerLength };
            double unitFactor = Meter ? 1 : footPerMeter;
            if (signalForLossNumber >= 0 && signalForLossNumber < lossLabels.Length)
            {
                lossLabels[signalForLossNumber].Content = string.Format("{0:0.00} dB", loss);
                if (LengthOfTheCableInMeter > 0)
                    perLengthLabels[signalForLossNumber].Content = string.Format("{0:0.000}", loss / (unitFactor * LengthOfTheCableInMeter));
            }

            // The resistance measured at the start of the loss run is shown with the losses.
            resistanceOfTheCable = cableResistance;
            labelResistanceValue.Content = Ohms ? string.Format("{0:0.0}", resistanceOfTheCable) : string.Format("{0:0.00}", resistanceOfTheCable / 1000.0);
            if (resistanceOfTheCable > 0)
                labelConductanceValue.Content = mMhos ? string.Format("{0:0.00}", 1000 / resistanceOfTheCable) : string.Format("{0:0.00}", 1 / resistanceOfTheCable);
            if (LengthOfTheCableInMeter > 0)
                labelResistancePerUnitLengthValue.Content = string.Format("{0:0.00}", resistanceOfTheCable / (LengthOfTheCableInMeter * unitFactor));

            signalForLossNumber = (signalForLossNumber + 1) % lossLabels.Length;
        }

        private void buttonGetFreqLoss_Click(object sender, RoutedEventArgs e)
        {
            if (bodePlot != null) { bodePlot.Close(); }
            analyzeFreq = !analyzeFreq;
            analyzeTDR = false;
            measureCap = false;
            bode = false;
            if (analyzeFreq)
            {
                removeLines();
                resistanceHasBeenMeasured = false;
                numberOfTimesGettingTheLossSignal = 0;
                zeroTheOutputOfTheArbDac();
                ArbitraryGenerator.sendAmplitude(3600);
                // prepareForFrequencyAnalysis sets analyzeFreq again once the scope is set up.
                analyzeFreq = false;
                prepareForFrequencyAnalysis();
            }
            getSetUp();
        }

        /// <summary>The loss run's first frequency, between the bottom and top limits.</summary>
        private void textBoxLoss_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            TextBox box = (TextBox)sender;
            string badEntry = "For the loss start frequency, \"" + box.Text + "\" is not a valid entry. Please enter a value between "
                + Convert.ToString(bottomLimitLossStartingFrequency) + " and " + Convert.ToString(topLimitLossStartingFrequency) + " Hz.";
            try
            {
                double entry = Convert.ToDouble(box.Text);
                lossStartingFrequencyFault = entry < bottomLimitLossStartingFrequency || entry > topLimitLossStartingFrequency;
                if (!lossStartingFrequencyFault)
                {
                    startFrequencyForLossMeasurement = entry;
                    textBoxLossStartFrequency = box.Text;
                    textBoxLoss.Text = textBoxLossResizedWindow.Text = box.Text;
                    labelLossAt1MHz.Content = "Loss @ " + String.Format("{0:0.###}", entry / 1e6) + "MHz";
                    previousSignalForLossNumber = 1000;
                }
            }
            catch { lossStartingFrequencyFault = true; }
            if (lossStartingFrequencyFault)
            {
                MessageBox.Show(badEntry, Title);
                box.Text = Convert.ToString(startFrequencyForLossMeasurement);
            }
        }
        #endregion

        private void buttonAuto_Click(object sender, RoutedEventArgs e)
        {
            automatic = !automatic;
            getSetUp();
        }

        /// <summary>The frequency response analyzer over the same cable, in its own window.</summary>
        private void buttonFra_Click(object sender, RoutedEventArgs e)
        {
            bool open = !bode;
            if (bodePlot != null) { bodePlot.Close(); }
            bode = open;
            analyzeTDR = false;
            analyzeFreq = false;
            measureCap = false;
            if (bode)
            {
                removeLines();
                bodePlot = new bodeAnalyzer();
                bodePlot.Closed += (s, a) => { bode = false; bodePlot = null; };
                bodePlot.Show();
            }
            getSetUp();
        }
    }
}
