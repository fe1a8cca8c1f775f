/*
 * Keeps static cable settings shared by every TDRWindow, and on load ties the update handler's
 * removal from timer.refresh to the host window's Closed event, so updates stop once that window
 * closes.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Media;
using Microsoft.Win32;
using System.Printing;
using CyUSB;
using System.Windows.Xps.Packaging;



namespace BrivoMex
{
    public partial class TDRWindow : Window
    {
        public static double cpacitanceAtTheImputOfCh2 = 2.5132741228718345E-11;
        public static double cableVelocityFactor = 0.670;
        /// <summary>
        /// Feet in one meter, so 10 m gives about 32.8 ft.
        /// </summary>
        public static double footPerMeter = 3.28084;
        public static bool Meter = false;
        public static double TDRArbSamplingFrequency = 0;

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

            Window mainWindow = Window.GetWindow(this);
            // Without a host window there is no Closed event to hook.
            if (mainWindow == null) return;

            mainWindow.Closed += (sender2, e2) =>
            {
                // Detaching stops the timer calling update after the window has gone.
                timer.refresh -= update;

            };
        }
    }
}
