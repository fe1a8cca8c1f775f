/*
 * On load, finds the hosting window and unhooks update from the timer's refresh event when that
 * window closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO.Ports;
using System.Windows.Interop;
using System.Printing;

namespace DorroVex
{
public partial class ArbitraryGenerator : Window
{

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        Window w = Window.GetWindow(this);

        if (w != null)
        {
            // Without this, refresh would keep calling update after the window has closed.
            w.Closed += (sender2, e2) => { timer.refresh -= update; };
        }
    }
}
}
