/*
 * When the application starts, this creates a calibrationWindow and shows it as the first window.
 */
using System.Windows;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Window w = new calibrationWindow();
            w.Show();

        }
    }
}
