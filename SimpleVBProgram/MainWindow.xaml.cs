/*
 * Button handlers that drive an oscilloscope through the static Scope and InitializeTheInstrument
 * classes, and write progress and readings to the console. The two measurement handlers follow the
 * same order: power on and bandwidth, channel setup, time base, trigger, averaging, and then ten
 * passes that each acquire and measure. Every call runs synchronously on the UI thread, so the
 * window stays busy until the handler returns.
 */
using System;
using System.Windows;
using DorroVex;

namespace SimpleVBProgram
{
    public partial class MainWindow
    {
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Start Calibration. Please wait ...");
            // The completion message prints only after start returns, because the call is
            // synchronous.
            InitializeTheInstrument.start();
            Console.WriteLine("Calibration done!" + Environment.NewLine);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Scope.setTimePerDiv(10000.0);
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Scope.setCH1VoltsPerDiv(2.0);
        }

        private void measureCh1Voltage_Click(object sender, RoutedEventArgs e)
        {
            // This is overwritten on every pass, so after the loop it holds only the tenth
            // reading.
            double ch1Amplitude = 0;

            Scope.turnOnTheOscilloscope();
            Scope.setBandwidth(50);

            // Set up Channel 1
            Scope.setCH1Probe(1);
            Scope.setCH1VoltsPerDiv(0.2);
            Scope.setCH1Offset(0);
            Scope.ACcoupleCH1();

            // Set up time base
            Scope.setTimePerDiv(50000);

            // Set up trigger
            Scope.triggerOnCH1();
            Scope.autoTrigger();
            Scope.triggerOnRisingEdge();
            Scope.setTriggerThreshold(0.02); // 20mV

            Scope.setNumberOfDataToBeAveraged(10);

            // Three acquisitions are fetched before the loop and never measured; the CH2 handler
            // has no such step.
            Scope.getCH1NewData();
            Scope.getCH1NewData();
            Scope.getCH1NewData();

            Console.WriteLine("Amplitude Vpp Measurements:");
            // The loop runs for i = 1 through 10, so it prints ten pairs of amplitude and
            // frequency.
            for (int i = 1; i <= 10; i++)
            {
                Scope.getCH1NewData();

                // ============= Determine Vpp of CH1 =================
                ch1Amplitude = Scope.measureCH1Amplitude();

                Console.WriteLine("Amplitude = {0}", ch1Amplitude);
                Console.WriteLine("ch1Frequency = {0}", Scope.measureCH1Frequency());
            }

            // This waits on console input before the handler returns, which keeps the UI thread
            // occupied in the meantime.
            Console.Read();
        }

        private void measureCh2Voltage_Click(object sender, RoutedEventArgs e)
        {
            double ch2Amplitude = 0;

            Scope.turnOnTheOscilloscope();
            Scope.setBandwidth(50);

            // Set up Channel 2
            Scope.setCH2Probe(1);
            Scope.setCH2VoltsPerDiv(0.2);
            Scope.setCH2Offset(0);
            Scope.ACcoupleCH2();

            // Set up time base
            Scope.setTimePerDiv(50000);

            // Set up trigger
            Scope.triggerOnCH2();
            Scope.autoTrigger();
            Scope.triggerOnRisingEdge();
            Scope.setTriggerThreshold(0.02); // 20mV

            Scope.setNumberOfDataToBeAveraged(10);

            Console.WriteLine("Amplitude Vpp Measurements:");
            for (int i = 1; i <= 10; i++)
            {
                // Unlike CH1, the first measured pass here uses the first acquisition after setup.
                Scope.getCH2NewData();

                // ============= Determine Vpp of CH2 =================
                ch2Amplitude = Scope.measureCH2Amplitude();

                Console.WriteLine("Amplitude = {0}", ch2Amplitude);
                Console.WriteLine("ch2Frequency = {0}", Scope.measureCH2Frequency());
            }

            Console.Read();
        }
    }
}
