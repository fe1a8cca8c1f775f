/*
 * Two button handlers set where the logarithmic gain and phase plot starts on the frequency axis,
 * then redraw it. Each sets fitToSizePlot, calls getSetUp, picks plotStartFrequency from
 * startingFrequency, then calls refreshTheGainAndPhasePlot, getGridLines and getTheLabels in that
 * order. The branch is tested after getSetUp, so that call can change the outcome.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for VNA.xaml
    /// </summary>
    public partial class VNA : Window
    {














        private void normalizedLogPlot_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before getSetUp runs, and the branch below reads it only after that
            // call returns.
            fitToSizePlot = false;
            getSetUp();

            if (fitToSizePlot)
            {
                plotStartFrequency = startingFrequency;
            }
            else
            {
                // temp1 is scaled into [1, 10) while counting decades: 0.035 needs two
                // multiplications to reach 3.5, so divideTime is 2; 3500 needs three divisions, so
                // multiplyTime is 3.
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



                // At most one counter is nonzero, because the first loop leaves temp1 below 10. So
                // 0.035 gives 0.01, 3500 gives 1000, and exactly 1 gives 1.
                if (divideTime > 0)
                {
                    plotStartFrequency = Math.Pow(10, -divideTime);
                }
                else
                {
                    plotStartFrequency = Math.Pow(10, multiplyTime);
                }
            }






            // The redraw comes after plotStartFrequency is set, and the grid lines and labels are
            // built after it.
            refreshTheGainAndPhasePlot();

            getGridLines();
            getTheLabels();
        }

        private void fitToSizeLogPlot_Click(object sender, RoutedEventArgs e)
        {
            // Unless getSetUp clears this flag, the plot starts exactly at startingFrequency.
            fitToSizePlot = true;

            getSetUp();

            if (fitToSizePlot)
            {
                plotStartFrequency = startingFrequency;
            }
            else
            {
                // This decade scaling runs only if getSetUp cleared the flag.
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






















    }
}
