/*
 * Shows live per-channel spectrum measurements and lets the user set a noise band. A shared
 * refresh timer calls update on each tick. update reads static values kept by SpectrumAnalyzer,
 * SignalGenerator, Oscilloscope and lockIn, derives an SNR figure from SINAD and THD, and fills
 * the labels for the fundamental, SNR, THD, SINAD and harmonics 2 to 10. Every tenth tick it also
 * pulls the noise band back inside the current Nyquist frequency. The band edges are static, so
 * they outlive the window and are shown again when a new one opens; the two text boxes write them
 * back after range checks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorroVex
{
    public partial class spectrumMeasurements : Window
    {
        /// <summary>
        /// Tick counter that update keeps in 0..9. The Nyquist check runs only when it wraps to 0,
        /// which is once every ten refresh ticks.
        /// </summary>
        private int n;
        /// <summary>
        /// Nyquist value last shown in the band boxes. Because it starts at 0, the first check on
        /// the tenth tick refreshes the boxes whenever Nyquist is non-zero.
        /// </summary>
        private double previousNyquist = 0;
        /// <summary>
        /// Lower edge of the noise band in Hz. It is static, so it survives closing the window and
        /// the constructor reads it back. Text box edits keep it at or above 0 and below the stop
        /// edge.
        /// </summary>
        public static double noiseStartFrequecy = 0;
        /// <summary>
        /// Upper edge of the noise band. Its initial value is SignalGenerator.Nyquist as read when
        /// this type is first initialized, not on each window open. update lowers it later if
        /// Nyquist falls below it.
        /// </summary>
        public static double noiseStopFrequecy = SignalGenerator.Nyquist;

        /// <summary>
        /// Set once a channel's labels have been blanked, so they are cleared on the first tick
        /// after the channel goes off and not on every tick after. It is reset when the channel is
        /// shown again, and it is static, so all instances share it.
        /// </summary>
        private static Boolean ch1IsOffIsDone = false; 
        private static Boolean ch2IsOffIsDone = false;

        public spectrumMeasurements()
        {
            InitializeComponent();
            this.textBoxStart.Text = Convert.ToString(noiseStartFrequecy);
            this.textBoxStop.Text = Convert.ToString(noiseStopFrequecy);
            this.labelBandwidth.Content = Convert.ToString(noiseStopFrequecy - noiseStartFrequecy);
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            // Subscribes to the shared refresh event. The handler is removed when the hosting
            // window closes; otherwise the event would keep calling update on a closed window and
            // keep that window reachable.
            timer.refresh += new System.EventHandler(this.update);
            this.Loaded += (sender, e) =>
           {
               Window window = Window.GetWindow(this);

               if (window != null)
               {
                   window.Closed += (sender2, e2) =>
                   {
                       // A new delegate over the same target and method compares equal, so this
                       // removes the one added in the constructor.
                       timer.refresh -= new System.EventHandler(this.update);
                   };
               }
           };

        }

        /// <summary>
        /// Runs on each refresh tick. The band refresh runs every tenth tick. The measurement block
        /// runs on every tick unless a signal generator calibration is in progress, and in that
        /// case the labels keep their last values.
        /// </summary>
        private void update(object sender, EventArgs e)
        {
            n++;
            n = n % 10;
            if (n == 0)
            {
                if (previousNyquist != SignalGenerator.Nyquist)
                {
                    // If the stop edge is now above Nyquist, the band resets to the full range
                    // 0..Nyquist. For example, if Nyquist drops from 96000 to 24000 with stop at
                    // 50000, the band becomes 0..24000. A stop edge still within range leaves both
                    // edges unchanged, and the boxes are only rewritten.
                    if (noiseStopFrequecy > SignalGenerator.Nyquist)
                    {
                        noiseStopFrequecy = SignalGenerator.Nyquist;
                        noiseStartFrequecy = 0;
                    }

                    this.textBoxStart.Text = Convert.ToString(noiseStartFrequecy);
                    this.textBoxStop.Text = Convert.ToString(noiseStopFrequecy);
                    // Bandwidth is stop minus start; for example, 24000 − 1000 gives 23000.
                    this.labelBandwidth.Content = Convert.ToString(noiseStopFrequecy - noiseStartFrequecy);
                    previousNyquist = SignalGenerator.Nyquist;
                }
            }        
            if (SignalGenerator.calibrationIsBeingDone == false)
            {
                // A channel is shown only when it is switched on and its generator frequency is
                // above 1 Hz. Otherwise its labels are blanked.
                if ((Oscilloscope.ch1On) && (SignalGenerator.ch1Frequency > 1.0))
                {
                    // The last element of the harmonic array is the THD in dB. As the label writes
                    // below show, indices 0 to 8 hold harmonics 2 to 10.
                    double highestH = SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1];
                    // The result is 10^(−SINAD/10) − 10^(THD/10), in linear power. If THD is −70
                    // dB and SINAD is 60 dB, that gives 1e-6 − 1e-7 = 9e-7, so noise is 60.46 dB.
                    // The next checks keep it no lower than SINAD.
                    double noiseRatio = Math.Pow(10.0, (-SpectrumAnalyzer.ch1Noise / 10.0)) - Math.Pow(10.0, (highestH / 10.0));
                    double noise=-10*Math.Log10(noiseRatio);
                    // A negative ratio makes Log10 return NaN, so SINAD is shown instead. For
                    // example, THD −50 dB with SINAD 60 dB gives 1e-6 − 1e-5.
                    if(noiseRatio<0)
                    {
                        noise = SpectrumAnalyzer.ch1Noise;
                    }
                    if (noise < SpectrumAnalyzer.ch1Noise)
                    {
                        noise = SpectrumAnalyzer.ch1Noise;
                    }
                    // In lock-in mode, channel 1's peak and frequency come from lockIn instead of
                    // SpectrumAnalyzer. Channel 2 always uses SpectrumAnalyzer.
                    this.labelCh1Peak.Content = Menu.lockIn ? lockIn.Lch1F0Voltage + lockIn.Lch1F0Unit : SpectrumAnalyzer.ch1F0Voltage + SpectrumAnalyzer.ch1F0Unit;
                    this.labelCh1Freq.Content = Menu.lockIn ? lockIn.Lch1Freq + lockIn.Lch1FreqUnit : SpectrumAnalyzer.ch1Freq + SpectrumAnalyzer.ch1FreqUnit;
                    // Values are shown with two decimals, so 60.457 appears as 60.46 dB.
                    this.labelCh1SNR.Content = String.Format("{0:0.00}", noise) + " dB";
                    this.labelCh1THD.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1]) + " dB";
                    this.labelCh1SINAD.Content = String.Format("{0:0.00}", SpectrumAnalyzer.ch1Noise) + " dB";
                    this.labelCh1H2.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH1[0]) + " dB";
                    this.labelCh1H3.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH1[1]) + " dB";
                    this.labelCh1H4.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH1[2]) + " dB";
                    this.labelCh1H5.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH1[3]) + " dB";
                    this.labelCh1H6.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH1[4]) + " dB";
                    this.labelCh1H7.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH1[5]) + " dB";
                    this.labelCh1H8.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH1[6]) + " dB";
                    this.labelCh1H9.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH1[7]) + " dB";
                    this.labelCh1H10.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH1[8]) + " dB";
                    // Clearing the flag lets the labels be blanked again the next time the channel
                    // turns off.
                    ch1IsOffIsDone = false;
                }
                else
                {
                    if (ch1IsOffIsDone == false)
                    {
                        this.labelCh1Freq.Content = "";
                        this.labelCh1Peak.Content = "";
                        this.labelCh1SNR.Content = "";
                        this.labelCh1THD.Content = "";
                        this.labelCh1SINAD.Content = "";
                        this.labelCh1H2.Content = "";
                        this.labelCh1H3.Content = "";
                        this.labelCh1H4.Content = "";
                        this.labelCh1H5.Content = "";
                        this.labelCh1H6.Content = "";
                        this.labelCh1H7.Content = "";
                        this.labelCh1H8.Content = "";
                        this.labelCh1H9.Content = "";
                        this.labelCh1H10.Content = "";

                    }
                    ch1IsOffIsDone = true;
                }
                if ((Oscilloscope.ch2On) && (SignalGenerator.ch2Frequency > 1.0))
                {
                    double highestH = SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1];
                    // Same power subtraction as channel 1, using channel 2's SINAD and its last
                    // harmonic entry as THD.
                    double powerRatio = Math.Pow(10.0, (-SpectrumAnalyzer.ch2Noise / 10.0)) - Math.Pow(10.0, (highestH / 10.0));
                    double noise = -10.0 * Math.Log10(powerRatio);
                    this.labelCh2Peak.Content = SpectrumAnalyzer.ch2F0Voltage + SpectrumAnalyzer.ch2F0Unit;
                    this.labelCh2Freq.Content = SpectrumAnalyzer.ch2Freq + SpectrumAnalyzer.ch2FreqUnit;
                    this.labelCh2SNR.Content = String.Format("{0:0.00}", noise) + " dB";
                    this.labelCh2THD.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1]) + " dB";
                    this.labelCh2SINAD.Content = String.Format("{0:0.00}", SpectrumAnalyzer.ch2Noise) + " dB";
                    this.labelCh2H2.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH2[0]) + " dB";
                    this.labelCh2H3.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH2[1]) + " dB";
                    this.labelCh2H4.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH2[2]) + " dB";
                    this.labelCh2H5.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH2[3]) + " dB";
                    this.labelCh2H6.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH2[4]) + " dB";
                    this.labelCh2H7.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH2[5]) + " dB";
                    this.labelCh2H8.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH2[6]) + " dB";
                    this.labelCh2H9.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH2[7]) + " dB";
                    this.labelCh2H10.Content = String.Format("{0:0.00}", SpectrumAnalyzer.harmonicCH2[8]) + " dB";
                    ch2IsOffIsDone = false;
                }
                else
                {
                    if (ch2IsOffIsDone == false)
                    {
                        this.labelCh2Freq.Content = "";
                        this.labelCh2Peak.Content = "";
                        this.labelCh2SNR.Content = "";
                        this.labelCh2THD.Content = "";
                        this.labelCh2SINAD.Content = "";
                        this.labelCh2H2.Content = "";
                        this.labelCh2H3.Content = "";
                        this.labelCh2H4.Content = "";
                        this.labelCh2H5.Content = "";
                        this.labelCh2H6.Content = "";
                        this.labelCh2H7.Content = "";
                        this.labelCh2H8.Content = "";
                        this.labelCh2H9.Content = "";
                        this.labelCh2H10.Content = "";

                    }
                    ch2IsOffIsDone = true;
                }
            }   
        }

        /// <summary>
        /// Minimizes the window from its own title bar button.
        /// </summary>
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            // Resets SpectrumAnalyzer.spectrumMeasureWindowIsAdded before closing. Window_Closed
            // resets it too, so the flag is cleared whichever way the window closes.
            SpectrumAnalyzer.spectrumMeasureWindowIsAdded = false;
            this.Close();
        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging the custom title bar moves the window. DragMove requires the left mouse
            // button to be down, which is why the state is checked first.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Runs after the window has closed, including closes that do not go through the X button.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            SpectrumAnalyzer.spectrumMeasureWindowIsAdded = false;
            this.Close();
        }

        /// <summary>
        /// Accepts each edit as it is typed when it parses and lies in 0 ≤ value &lt; stop. Text
        /// that fails to parse, such as an empty box or a lone minus sign, throws and is ignored
        /// silently, as are out-of-range values. Parsing follows the current culture's number
        /// format.
        /// </summary>
        private void textBoxStart_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Edits are ignored while the oscilloscope or arbitrary generator calibration flag is
            // set.
            if ((Oscilloscope.scopeIsbeingcalibrated == false) && (ArbitraryGenerator.arbgenIsbeingcalibrated == false))
            {
                try
                {
                    Double ch = System.Convert.ToDouble(textBoxStart.Text);
                    if ((ch >= 0.0) && (ch < noiseStopFrequecy))
                    {
                        noiseStartFrequecy = ch;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// On Return, repeats the TextChanged check but reports a rejected value. For example, with
        /// stop at 20000, 5000 is stored, while 20000 is rejected because start must be strictly
        /// below stop.
        /// </summary>
        private void textBoxStart_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if ((Oscilloscope.scopeIsbeingcalibrated == false) && (ArbitraryGenerator.arbgenIsbeingcalibrated == false))
                {
                    // Built before parsing, so the out-of-range path and the parse-failure path
                    // both show the same text, with the current stop edge as the bound.
                    string message = textBoxStart.Text + " is not valid.The value must be  between " + Convert.ToString(0) + " and " + Convert.ToString(noiseStopFrequecy) + "Hz.";
                    try
                    {
                        Double ch = System.Convert.ToDouble(textBoxStart.Text);
                        if ((ch >= 0.0) && (ch < noiseStopFrequecy))
                        {
                            noiseStartFrequecy = ch;
                        }
                        else
                        {
                            MessageBox.Show(message, this.Title);
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(message, this.Title);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a stop edge when 0 &lt; value ≤ Nyquist; the start edge is not part of this
        /// check. Invalid text is ignored in the same way as for the start box.
        /// </summary>
        private void textBoxStop_TextChanged(object sender, TextChangedEventArgs e)
        {
            if ((Oscilloscope.scopeIsbeingcalibrated == false) && (ArbitraryGenerator.arbgenIsbeingcalibrated == false))
            {
                try
                {
                    Double ch = System.Convert.ToDouble(textBoxStop.Text);
                    if ((ch > 0.0) && (ch <= SignalGenerator.Nyquist))
                    {
                        noiseStopFrequecy = ch;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// On Return, applies the same range as textBoxStop_TextChanged and shows the message when
        /// the value is out of range or does not parse. For example, with Nyquist at 24000, 24000
        /// is accepted and 0 is rejected.
        /// </summary>
        private void textBoxStop_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if ((Oscilloscope.scopeIsbeingcalibrated == false) && (ArbitraryGenerator.arbgenIsbeingcalibrated == false))
                {
                    // The message is built from the current start edge and Nyquist before the new
                    // text is parsed.
                    string message = textBoxStop.Text + " is not valid. The value must be  between " + Convert.ToString(noiseStartFrequecy) + " and " + Convert.ToString(SignalGenerator.Nyquist) + "Hz.";
                    try
                    {
                        Double ch = System.Convert.ToDouble(textBoxStop.Text);
                        if ((ch > 0.0) && (ch <= SignalGenerator.Nyquist))
                        {
                            noiseStopFrequecy = ch;
                        }
                        else
                        {
                            MessageBox.Show(message, this.Title);
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(message, this.Title);
                    }
                }
            }
        }

        ~spectrumMeasurements()
        {
            GC.Collect();
        }
    }
}
