/*
 * Tool window hosting the logic histogram plot. It takes its title-bar brush and model label from
 * Menu and lets the user drag, minimize and close it. On close it removes the plot control lhp
 * from its grid and sets a static flag.
 */
using System.Windows;
using System.Windows.Input;
using System.Printing;
using System.Windows.Controls;
using System.Collections.Generic;


namespace DorroVex
{
    /// <summary>
    /// Interaction logic for logicHistogram.xaml
    /// </summary>
    public partial class logicHistogram : Window
    {
        /// <summary>
        /// Set when the window closes; nothing in this class clears it again.
        /// </summary>
        public static bool histogramWindowHasJustClosed = false;

      
        public logicHistogram()
        {
            InitializeComponent();
                        borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;
     
        }
        
        private void reset()
        {
        }

        private void histogramWindow_Closed(object sender, System.EventArgs e)
        {
            getClosingSetUP();
        }

        private void getClosingSetUP()
        {
            histogramWindowHasJustClosed = true;
            mainGrid.Children.Remove(lhp);
            System.GC.Collect();
        }

        ~logicHistogram()
        {
            System.GC.Collect();
        }


        //////////////////////////////////////////////
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Dragging starts only while the left button is held, which DragMove requires.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
        
       

    }
}
