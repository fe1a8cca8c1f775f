/*
 * Reads the offset, dwell time and resolution text boxes, parses each as a double, and checks it
 * against fixed inclusive bounds. A valid value is stored in its field. On bad input the method
 * sets fault and shows a message box instead. These methods only ever set fault and never clear
 * it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DorroVex
{
    /// <summary>
    /// VectorNetworkAnalyzer.xaml 的交互逻辑
    /// </summary>
    public partial class VNA : Window
    {







        private void getOffset()
        {
            double maxOffset = 1.0;
            double minOffset = -1.0;

            // The message is built before parsing so a parse failure and an out-of-range value
            // show the same text.
            string message = "\"" + TextBoxSweepOffset.Text + "\"  is not a valid entry. Please enter a value between "
                + Convert.ToString(minOffset) + " V and " + Convert.ToString(maxOffset) + " V.";

            try
            {
                double val = Convert.ToDouble(TextBoxSweepOffset.Text);
                // Both bounds are inclusive. "NaN" parses but fails both comparisons, so it goes
                // to the else branch. For example, "0.25" is stored as offset 250.
                if ((val <= maxOffset) && (val >= minOffset))
                {
                    //offset in Volts
                    offset = 1000 * val;
                }

                else
                {
                    // On rejection, offset keeps its previous value.
                    fault = true;
                    System.Windows.MessageBox.Show(message, this.Title);

                }
            }

            catch
            {
                fault = true;
                System.Windows.MessageBox.Show(message, this.Title);
            }
        }




        private void getDwelltime()
        {
            // The bounds are in milliseconds, so 1 ms to 10 s are accepted.
            double maxTime = 10000.0;//10s
            double minTime = 1.0;

            string message = "\"" + TextBoxIntegrationTime.Text + "\"  is not a valid entry. Please enter a value between "
                + Convert.ToString(minTime) + " ms and " + Convert.ToString(maxTime) + " ms.";

            try
            {
                double val = Convert.ToDouble(TextBoxIntegrationTime.Text);
                if ((val <= maxTime) && (val >= minTime))
                {

                    // Unlike offset, the dwell time is stored unscaled, in ms as entered.
                    dwellTime = val;
                }

                else
                {
                    fault = true;
                    System.Windows.MessageBox.Show(message, this.Title);

                }
            }

            catch
            {
                fault = true;
                System.Windows.MessageBox.Show(message, this.Title);
            }

        }

        private void getFFTResolution()
        {
            double maxResolution = 2000.0;
            double minResolution = 1.0;

            string message = "\"" + TextBoxMeasuremntResolution.Text + "\"  is not a valid entry. Please enter a value between "
                + Convert.ToString(minResolution) + " ppm and " + Convert.ToString(maxResolution) + " ppm.";
            try
            {
                double val = Convert.ToDouble(TextBoxMeasuremntResolution.Text);
                if ((val <= maxResolution) && (val >= minResolution))
                {

                    // Stored unscaled, in ppm.
                    measurementResolution = val;
                }

                else
                {
                    fault = true;
                    System.Windows.MessageBox.Show(message, this.Title);

                }
            }

            catch
            {
                // Non-numeric text ends here with the same message as an out-of-range value.
                fault = true;
                System.Windows.MessageBox.Show(message, this.Title);
            }

        }

































    }
}
