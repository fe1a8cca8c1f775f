using System;
using System.Windows;

namespace DorroVex
{
    /// <summary>
    /// Auto tester opened from the TDR window: runs the TDR cable measurement with the tester
    /// trigger check (findTriggerIndex) and shows the termination, length and impedance found.
    /// </summary>
    public partial class TDRtester : Window
    {
        public static bool tester = false;

        public TDRtester()
        {
            InitializeComponent();
            tester = true;
            // The TDR window closes before this one opens, so the cable analyzer can take over.
            Menu.TDR = false;
            CableAnalyzer.turnOnTheTDRCableAanalyzer();
            timer.refresh += update;
        }

        private void update(object o, EventArgs sender)
        {
            textBlockTermination.Text = CableAnalyzer.getCableTerminationInfo();
            textBlockLength.Text = "Length: " + string.Format("{0:0.00}", CableAnalyzer.getCableLengthInMeter()) + " m";
            textBlockImpedance.Text = "Impedance: " + string.Format("{0:0.0}", CableAnalyzer.getCableImpedance()) + (TDRWindow.impedanceOhms ? " Ohm" : " kOhm");
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            timer.refresh -= update;
            CableAnalyzer.turnOffTheTDRCAbleAnalyzer();
            tester = false;
            // As when the TDR window closes: the menu re-enables the other instruments.
            Menu.menuSetUpNeedsToBeChanged = true;
        }
    }
}
