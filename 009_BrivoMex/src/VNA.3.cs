using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace BrivoMex
{
    /// <summary>
    /// Interaction logic for VNA.xaml
    /// </summary>
    public partial class VNA : Window
    {
        /// <summary>
        /// Returns a sampling rate strictly between 10 MHz and 40 MHz for the given input
        /// frequency, or 0.0 if the search finds none. The offset int1 keeps the tone off the exact
        /// centre bin.
        /// </summary>
        private double get_sampling_rate(double input_freq, int fft_points)
        {


            int int1 = fftLength /13;


            int temp;

            
            double fs;
            // Below 2.5 MHz the tone is sampled directly. fs = 2*f*N/temp puts it at bin temp/2,
            // so the divisor search starts near N/2 plus the offset.
            if (input_freq < 2.5e6)
            {

                temp = int1 + fft_points / 2;
                // The divisor zigzags outward. With int1 = 10: 522, 502, 523, 501, 524, and so on.
                // Each step grows by one and flips sign, so the probes alternate on both sides.
                int sign = -2 * int1;
                while (temp != 0)
                {
                    fs = 2 * input_freq * fft_points / temp;
                    if (fs > 10.0e6 && fs < 40e6) { return fs; }
                    temp += sign;

                    if (sign > 0)
                    {
                        sign++;
                    }
                    else
                    {
                        sign--;
                    }
                    sign *= -1;
                }


                // After the loop temp is always 0, so the slow path ends with the fixed 10 MHz.
                if (temp == 0) { return 10e6; }



            }



            // Above 2.5 MHz the tone is undersampled. The search starts at the alias order m =
            // floor(f/20e6) and takes the first order whose rate falls in range.
            int n = (int)(input_freq / 20e6);
            int tempmn = n;




            while (true)
            {
                // fs1 and fs2 put the alias just above and just below a quarter of the rate,
                // shifted by int1/N. Example with a negligible offset: f = 50 MHz gives m = 2 and
                // 100e6/2.5 = 40 MHz, which the strict limit rejects. m = 3 then gives about 28.57
                // MHz.
                double fs1 = 2 * input_freq / (tempmn + 0.5 + ((double)int1) / fft_points);
                double fs2 = 2 * input_freq / (tempmn + 0.5 - ((double)int1) / fft_points);




                if (fs1 > 10e6 && fs1 < 40e6) { return fs1; }
                if (fs2 > 10e6 && fs2 < 40e6) { return fs2; }
                // Raising m only lowers both rates, so once both are under 10 MHz none can come
                // back into range.
                if (fs1 < 10E6 && fs2 < 10e6) { break; }
                tempmn++;
            }


            return 0.0;

        }






        /// <summary>
        /// Same search with no offset. The tone is aimed at bin N/2, or exactly a quarter of the
        /// rate when undersampled.
        /// </summary>
        private double get_sampling_rate1(double input_freq, int fft_points)
        {





            int temp;
            double fs;
            if (input_freq < 2.5e6)
            {


                temp = fft_points / 2;
                int sign = 1;
                while (temp != 0)
                {
                    fs = 2 * input_freq * fft_points / temp;
                    if (fs > 10.0e6 && fs < 40e6) { return fs; }
                    temp += sign;
                    // The step magnitude grows by one and flips sign, so the probes run N/2,
                    // N/2+1, N/2-1, N/2+2, and so on.
                    sign++;

                    sign *= -1;
                }

                if (temp == 0) { return 10e6; }



            }



            int n = (int)(input_freq / 20e6);
            int tempmn = n;




            while (true)
            {
                double fs1 = 2 * input_freq / (tempmn + 0.5);



                if (fs1 > 10e6 && fs1 < 40e6) { return fs1; }

                if (fs1 < 10E6) { break; }
                tempmn++;
            }


            return 0.0;

        }







        void zeroHistoryPixels()
        {
            for (int i = 0; i < historyPixels.Length; i++)
            {
                historyPixels[i] = 0;
            }
        }

        private void normalizedLogPlot_Click(object sender, RoutedEventArgs e)
        {
            fitToSizePlot = false;
            getSetUp();

            if (fitToSizePlot)
            {
                plotStartFrequency = startingFrequency;
            }
            else
            {
                // Rounds the start frequency down to a power of ten, so the axis begins on a
                // decade. For example 0.035 gives 0.01 and 3500 gives 1000.
                double temp1 = startingFrequency;
                int divideTime = 0;
                int multiplyTime = 0;

                while (temp1 < 1)
                {
                    temp1 = temp1 * 10;
                    divideTime++;
                }

                while (temp1 >= 10)
                {
                    temp1 = temp1 / 10;
                    multiplyTime++;
                }



                if (divideTime > 0)
                {
                    plotStartFrequency = Math.Pow(10, -divideTime);
                }
                else
                {
                    plotStartFrequency = Math.Pow(10, multiplyTime);
                }
            }






            // Grid lines and labels are rebuilt after the plot refresh so they match the new start
            // frequency.
            refreshTheGainAndPhasePlot();

            getGridLines();
            getTheLabels();
        }

        private void fitToSizeLogPlot_Click(object sender, RoutedEventArgs e)
        {
            fitToSizePlot = true;

            getSetUp();

            if (fitToSizePlot)
            {
                plotStartFrequency = startingFrequency;
            }
            else
            {
                double temp1 = startingFrequency;
                int divideTime = 0;
                int multiplyTime = 0;

                while (temp1 < 1)
                {
                    temp1 = temp1 * 10;
                    divideTime++;
                }

                while (temp1 >= 10)
                {
                    temp1 = temp1 / 10;
                    multiplyTime++;
                }



                if (divideTime > 0)
                {
                    plotStartFrequency = Math.Pow(10, -divideTime);
                }
                else
                {
                    plotStartFrequency = Math.Pow(10, multiplyTime);
                }
            }





            refreshTheGainAndPhasePlot();

            getGridLines();
            getTheLabels();
        }

        private void buttonS11_Click(object sender, RoutedEventArgs e)
        {
            // Stops the running plot only when the measurement actually changes. Afterwards
            // exactly one of the four ES flags is set.
            if (ES11 == false) { stopPlot(); }
            ES11 = true;
            ES12 = false;
            ES21 = false;
            ES22 = false;

            getSetUp();


        }

        private void buttonS21_Click(object sender, RoutedEventArgs e)
        {
            if (ES21 == false) { stopPlot(); }
            ES11 = false;
            ES12 = false;
            ES21 = true;
            ES22 = false;

            getSetUp();

        }

        private void buttonS12_Click(object sender, RoutedEventArgs e)
        {
            if (ES12 == false) { stopPlot(); }
            ES11 = false;
            ES12 = true;
            ES21 = false;
            ES22 = false;

            getSetUp();

        }

        private void buttonS22_Click(object sender, RoutedEventArgs e)
        {
            if (ES22 == false) { stopPlot(); }
            ES11 = false;
            ES12 = false;
            ES21 = false;
            ES22 = true;
            getSetUp();
        }

        private void buttonSmithZ_Click(object sender, RoutedEventArgs e)
        {
            ZsmithChart = true;

            if (smithChart == true)
            {
                if (ZsmithChart)
                {
                    getSmithChartZ();
                }
                else
                {
                    getSmithChartY();
                }
            }

            getSetUp();

        }

        private void buttonSmithY_Click(object sender, RoutedEventArgs e)
        {
            ZsmithChart = false;

            if (smithChart == true)
            {
                if (ZsmithChart)
                {
                    getSmithChartZ();
                }
                else
                {
                    getSmithChartY();
                }
            }

            getSetUp();

        }

        private void buttonSmithChart_Click_1(object sender, RoutedEventArgs e)
        {
            smithChart = !smithChart;

            if (smithChart == true)
            {
                // The frequency-response labels are removed before the chart is drawn, so they
                // don't overlap it.
                removeFRALabels();

                if (ZsmithChart)
                {
                    getSmithChartZ();
                }
                else
                {
                    getSmithChartY();
                }
            }
            else
            {


                // Both label sets are removed before the frequency-response labels are added
                // again, so repeated toggles never stack duplicate labels.
                removeSmithLabels();
                removeFRALabels();
                addFRALabels();
                getGridLines();
            }

            getSetUp();

        }

        private void buttonSetUpInstructions_Click(object sender, RoutedEventArgs e)
        {
            // If no measurement flag is set, the box shows empty text.
            string txt = "";

            // Later checks overwrite earlier ones, so with several flags set S12 wins.
            if (ES11 == true) { txt = " For S11, connect the Synch(Ref) BNC to the CH2 BNC. Also, connect the Out BNC to the input of the DUT and to the CH1 BNC. "; }
            if (ES22 == true) { txt = " For S22, connect the Synch(Ref) BNC to the CH2 BNC. Also, connect the Out BNC to the output of the DUT and to the CH1 BNC. "; }
            if (ES21 == true) { txt = " For S21, connect the Synch(Ref) BNC to the CH2 BNC. Also, connect  the input of the DUT to the the Out BNC to and the output of the DUT to the CH1 BNC. "; }
            if (ES12 == true) { txt = " For S12, connect the Synch(Ref) BNC to the CH2 BNC. Also, connect  the output of the DUT to the the Out BNC to and the input of the DUT to the CH1 BNC. "; }

            MessageBox.Show(txt, " VNA Connections Instructions");
        }

        private void buttonS11Gain_Click(object sender, RoutedEventArgs e)
        {
            s11Gain = !s11Gain;

            getSetUp();
        }

        private void buttonS11Phase_Click(object sender, RoutedEventArgs e)
        {
            s11Phase = !s11Phase;

            getSetUp();
        }

        private void buttonS21Gain_Click(object sender, RoutedEventArgs e)
        {
            s21Gain = !s21Gain;

            getSetUp();
        }

        private void buttonS21Phase_Click(object sender, RoutedEventArgs e)
        {
            s21Phase = !s21Phase;

            getSetUp();
        }

        private void buttonS22Gain_Click(object sender, RoutedEventArgs e)
        {
            s22Gain = !s22Gain;

            getSetUp();
        }

        private void buttonS22Phase_Click(object sender, RoutedEventArgs e)
        {
            s22Phase = !s22Phase;

            getSetUp();
        }

        private void buttonS12Gain_Click(object sender, RoutedEventArgs e)
        {
            s12Gain = !s12Gain;

            getSetUp();
        }

        private void buttonS12Phase_Click(object sender, RoutedEventArgs e)
        {
            s12Phase = !s12Phase;

            getSetUp();
        }



        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            stopPlot();
            clearScreen();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Detaches update from timer.refresh when the window closes, so the timer stops
            // calling into a closed window.
            Window parentWindow = Window.GetWindow(this);
            if (parentWindow != null)
            {
                parentWindow.Closed += (closedSender, closedArgs) =>
                {
                    timer.refresh -= update;
                };
            }
        }


    }
}
