/*
 * Hosts a browser control in a window that, once built, loads a fixed address after checking that
 * it parses as absolute. Closing or finalizing the window clears Oscilloscope.webIsActive and
 * requests a garbage collection.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for WebBrowser.xaml
    /// </summary>
    public partial class WebBrowser : Window
    {
        public WebBrowser()
        {
            InitializeComponent();
            navigate();
        }

        private void navigate()
        {
            Uri addr = new Uri("http://www.scope-maker.example", UriKind.RelativeOrAbsolute);
            // RelativeOrAbsolute lets a relative string parse without throwing, so this check is
            // what keeps Navigate from being handed a relative Uri.
            if (addr.IsAbsoluteUri == false)
            {
                MessageBox.Show("The Address URI must be absolute eg 'http://www.microsoft.com'");
                return;
            }
            this.myWebBrowser.Navigate(addr);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Oscilloscope.webIsActive = false;
            GC.Collect();
        }
        ~WebBrowser()
        {
            Oscilloscope.webIsActive = false;
            GC.Collect();
        }
    }
}
