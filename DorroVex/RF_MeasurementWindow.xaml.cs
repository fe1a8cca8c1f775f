/*
 * Shows an RF level reading for each enabled channel and lets the user set a frequency value per
 * channel. The constructor subscribes update to the shared timer.refresh event and removes it when
 * the window closes. On each refresh, update fetches that channel's sample block, applies a window
 * function, turns the block into a magnitude spectrum in place with calculateAmplitudePlot, and
 * asks signalToNoiseRatio for the peak. It then converts that peak into a dBm figure shown in the
 * channel's label.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for RFmeasurement.xaml
    /// </summary>
    public partial class RFmeasurement : Window
    {
        public RFmeasurement()
        {
            InitializeComponent();
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            // The frequencies are static, so a newly opened window shows the last values entered
            // in any earlier instance.
            textBoxRFFrequencyCH1.Text = Convert.ToString(RFFrequencyCh1);
            textBoxRFFrequencyCH2.Text = Convert.ToString(RFFrequencyCh2);
            timer.refresh += update;
            // Removing update when the window closes stops the timer from continuing to call into
            // a closed window.
            this.Loaded += delegate(object sender, RoutedEventArgs e)
            {
                Window window = GetWindow(this);
                if (window != null)
                    window.Closed += delegate(object sender2, EventArgs e2)
                    {
                        timer.refresh -= update;
                    };
            };
        }

        public static double RFFrequencyCh1 = 921000000.0;
        public static double RFFrequencyCh2 = 921000000.0;
        #region event hanlders

        private void textBoxRFFrequencyCH1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && !Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                string message = textBoxRFFrequencyCH1.Text + " is not a valid entry.";
                try
                {
                    double value = Double.Parse(textBoxRFFrequencyCH1.Text);
                    RFFrequencyCh1 = value;
                }
                catch (Exception)
                {
                    MessageBox.Show(message, this.Title);
                }
            }
        }

        /// <summary>
        /// Parses on every keystroke but ignores failures, so partly typed text such as "9e" leaves
        /// the last good value in place; only Return in the KeyDown handler reports an invalid
        /// entry.
        /// </summary>
        private void textBoxRFFrequencyCH1_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    double value = Double.Parse(textBoxRFFrequencyCH1.Text);
                    RFFrequencyCh1 = value;
                }
                catch (Exception)
                {
                }
            }
        }

        private void textBoxRFFrequencyCH2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && !Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                string message = textBoxRFFrequencyCH2.Text + " is not a valid entry.";
                try
                {
                    double value = Double.Parse(textBoxRFFrequencyCH2.Text);
                    RFFrequencyCh2 = value;
                }
                catch (Exception)
                {
                    MessageBox.Show(message, this.Title);
                }
            }
        }

        private void textBoxRFFrequencyCH2_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    double value = Double.Parse(textBoxRFFrequencyCH2.Text);
                    RFFrequencyCh2 = value;
                }
                catch (Exception)
                {
                }
            }
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            // Clears the flag Oscilloscope uses to track this window before the window closes.
            Oscilloscope.RFwindowIsAdded = false;
            this.Close();
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void update(object sender, EventArgs e)
        {
            int N = SpectrumAnalyzer.getN();
            // The block size is N times 512, so N = 2 gives 1024 points.
            int fftDataPoints = N << 9;

            // Ch1
            if (Oscilloscope.ch1On)
            {
                double[] temp = new double[fftDataPoints];
                temp = SignalGenerator.getFFTDataPointsCh1(fftDataPoints);
                windowFunction.Windows(4, temp);  // Flat top window function
                calculateAmplitudePlot(temp, N);
                // getSNR must run before the next lines, which read the peak it leaves in
                // signalToNoiseRatio.peakAmplitude.
                signalToNoiseRatio.getSNR(temp, 0, SignalGenerator.Nyquist);

                // S/H Gain
                double SH_Gain = 20 * Math.Log10(65536 * Math.Sqrt(2));

                // Correct for S/H Gain
                double FFT_AmplitudeVdBc = SH_Gain - 20 * Math.Log10(signalToNoiseRatio.peakAmplitude);

                // Raw amplitude
                double AmplitudeVdBm = SpectrumAnalyzer.dBVvals[Oscilloscope.ch1VDivIndex];

                // Add in analog gain
                double analogGainFactor = 20.0 * Math.Log10(Oscilloscope.ACcoupled1GHzVRange50OhmsGainFactor * Oscilloscope.ch1ProbeSetting / 10);
                AmplitudeVdBm += analogGainFactor;

                // Compute amplitude w/S/H gain
                double amplitude = AmplitudeVdBm - FFT_AmplitudeVdBc;
                // Adding 30 and subtracting 10·log10(50) ≈ 16.99 converts dBV to dBm into 50 ohms,
                // a net of about +13.01 dB, so 0 dBV is shown as 13.01.
                double amplitudeTable = amplitude + 30.0 - 10.0 * Math.Log10(50.0);
                labelCh1Amplitude.Content = string.Format("{0:0.00}", amplitudeTable);
            }

            // Ch2
            if (Oscilloscope.ch2On)
            {
                double[] temp = new double[fftDataPoints];
                temp = SignalGenerator.getFFTDataPointsCh2(fftDataPoints);
                windowFunction.Windows(4, temp);  // Flat top window function
                calculateAmplitudePlot(temp, N);
                // Same sequence as channel 1, using channel 2's data, volts-per-division index and
                // probe setting.
                signalToNoiseRatio.getSNR(temp, 0, SignalGenerator.Nyquist);

                // S/H Gain
                double SH_Gain = 20 * Math.Log10(65536 * Math.Sqrt(2));

                // Correct for S/H Gain
                double FFT_AmplitudeVdBc = SH_Gain - 20 * Math.Log10(signalToNoiseRatio.peakAmplitude);

                // Raw amplitude
                double AmplitudeVdBm = SpectrumAnalyzer.dBVvals[Oscilloscope.ch2VDivIndex];

                // Add in analog gain
                double analogGainFactor = 20.0 * Math.Log10(Oscilloscope.ACcoupled1GHzVRange50OhmsGainFactor * Oscilloscope.ch2ProbeSetting / 10);
                AmplitudeVdBm += analogGainFactor;

                // Compute amplitude w/S/H gain
                double amplitude = AmplitudeVdBm - FFT_AmplitudeVdBc;
                double amplitudeTable = amplitude + 30.0 - 10.0 * Math.Log10(50.0);
                labelCh2Amplitude.Content = string.Format("{0:0.00}", amplitudeTable);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Oscilloscope.RFwindowIsAdded = false;
            Close();
        }

        #endregion

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is called only while the left button is held, because it throws
                // otherwise.
                DragMove();
            }
        }

        /// <summary>
        /// Overwrites the real samples in signal with spectrum magnitudes, reusing the same array.
        /// </summary>
        private void calculateAmplitudePlot(double[] signal, int N)
        {
            // Packs each real sample as a (real, imaginary = 0) pair, so x is twice as long as
            // signal.
            double[] x = new double[2 * signal.Length];

            for (int i = 0; i < 2 * signal.Length; i = i + 2)
            {
                x[i] = signal[i / 2];
                x[i + 1] = 0;
            }

            fourierTransform.FFT(x, true);
            // Bin 0 is stored as the raw magnitude, without the 2/N and √2 scaling applied to the
            // other bins.
            signal[0] = Math.Sqrt((x[0] * x[0]) + (x[1] * x[1]));

            // Steps through pairs i = 2, 4, … below signal.Length, so bins 1 to Length/2 − 1 are
            // written; for 1024 samples that is bins 1 to 511, and later entries keep their
            // windowed sample values.
            for (int i = 2; i < signal.Length; i = i + 2)
            {
                int j1 = i / 2;
                int j2 = (i + 1);
                // Scales by 2/N and then by about √2. For a pair (3, 4) with N = 2, this gives
                // 2·5/2 = 5 and then about 7.07.
                signal[j1] = 2 * Math.Sqrt((x[i] * x[i]) + (x[j2] * x[j2])) / N;
                signal[j1] = 1.41421 * signal[j1];
                // A zero magnitude is stored as 1, so a logarithm of a peak taken from this array
                // stays finite.
                if (signal[j1] == 0)
                {
                    signal[j1] = 1;
                }
            }
        }

        ~RFmeasurement()
        {
            GC.Collect();
        }
    }
}
