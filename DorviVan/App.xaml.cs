/*
 * Handles application startup by creating a calibrationWindow and showing it as the first window.
 */
using System.Windows;
using System.Windows.Interop;
namespace DorviVan
{
    public partial class App : Application
    {
      
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Window mainWindow = new calibrationWindow();
            mainWindow.Show();
        }   
    }
}
