/*
 * A static timer event fires on the WPF dispatcher about every millisecond, and each dataPlotter
 * subscribes to it to redraw two scope channels. On every tick, update fetches sample arrays from
 * DorroVex.Scope, maps them to pixel rows and replaces the previous Line segments in a 512 by 512
 * grid. Since refresh is static, all plotters share one event, and ticks arrive only after some
 * timer instance has been constructed. A plotter unsubscribes when its host window closes.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Shapes;        // Line is in here
using System.Windows.Threading;     // DispatcherTimer() is here

namespace dll_Example
{
    class timer
    {
        /// <summary>
        /// Shared by every timer instance; each running timer raises it with itself as sender.
        /// </summary>
        public static event EventHandler refresh;

        public timer()
        {
            StartTimer(1);  // call at 1 mS intervals
        }

        private void StartTimer(int refreshRate)
        {

            // Only a local holds the timer, but once started, the dispatcher keeps it ticking
            // after StartTimer returns.
            DispatcherTimer timer = new DispatcherTimer();
            // The five-argument TimeSpan takes days, hours, minutes, seconds and milliseconds, so
            // refreshRate is in milliseconds.
            timer.Interval = new TimeSpan(0, 0, 0, 0, refreshRate);

            timer.Tick += new EventHandler(Each_Tick);

            timer.Start();


        }



        private void Each_Tick(object o, EventArgs sender)
        {
            // With no subscribers the event is null, and the tick does nothing.
            if (refresh != null)
                refresh(this, new EventArgs());
        }
    }


    public partial class dataPlotter : UserControl
    {
        /// <summary>
        /// Sample count per channel; it is also the plot width in pixels and the base of the
        /// vertical scale.
        /// </summary>
        int numData;
        Grid plotterGrid;
        System.Windows.Point ch1Normal_pOld;
        System.Windows.Point ch2Normal_pOld;
        Line[] ch1Line;
        Line[] ch2Line;


        public dataPlotter()
        {
            numData = 512; // # samples. Number of averages and databuffer size
            
            InitializeComponent();  // call to xaml's InitializeComponenet, which calls System.Windows.Application.LoadComponent

            ch1Line = new Line[numData + 1];
            ch2Line = new Line[numData + 1];
            
            plotterGrid = new Grid();
            plotterGrid.Height = 512;
            plotterGrid.Width = 512;
            plotterGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            plotterGrid.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            plotterGrid.Margin = new Thickness(0, 0, 0, 0);
            mainGrid.Children.Add(plotterGrid);

            ch1Normal_pOld = new Point(0, 0);
            ch2Normal_pOld = new Point(0, 0);
            timer.refresh += new EventHandler(update);     // Subscribe to timer
            // If the control is not hosted in a Window, GetWindow returns null and no unsubscribe
            // is ever attached.
            this.Loaded += (sender, e) =>                            // Does window close, either by exit button, or time?
            {
                Window windows = Window.GetWindow(this);    // get Window pointer
                if (windows != null)    // exit button
                {
                    windows.Closed += (sender2, e2) =>
                    {
                        timer.refresh -= new EventHandler(update);     // Unscribe to timer.
                    };
                }
            };
        }

        private void update(object sender, EventArgs e)    // call continuously by the timer...
        {
            // Exceptions are swallowed, so if plotCh1 throws, plotch2 is skipped for that tick and
            // the next tick retries.
            try
            {
                plotCh1();
                plotch2();

            }
            catch { }
        }

        private void plotCh1()   // connect to smooth shape, no points
        {
            double[] data = new double[numData];
            data = DorroVex.Scope.getCH1Data();
            double[] convertedData = new double[numData];      //  convert data to pixel values
            int i;
            // Takes the segments added on the previous tick off the grid before they are replaced.
            for (i = 0; i < numData; i++)   // erase old data
                plotterGrid.Children.Remove(ch1Line[i]);
            for (i = 0; i < numData; i++)
                convertedData[i] = -numData * data[i] / 8+numData/2; // convert to pixels

            ch1Normal_pOld.X = 0;
            // The first segment runs from (0, convertedData[0]) to itself, and its start point is
            // not clamped.
            ch1Normal_pOld.Y = convertedData[0];

            for (i = 0; i < numData; i++)
            {

                plotterGrid.Children.Remove(ch1Line[i]);
                ch1Line[i] = new Line();
                ch1Line[i].Stroke = System.Windows.Media.Brushes.Yellow;
                ch1Line[i].StrokeThickness = 2;
                ch1Line[i].X1 = ch1Normal_pOld.X;
                ch1Line[i].Y1 = ch1Normal_pOld.Y;
                ch1Line[i].X2 = i;
                ch1Line[i].Y2 = convertedData[i]; 
                // Only values above the top are clamped to row 0; rows past 512 are left as they
                // are.
                if (ch1Line[i].Y2 < 0)
                    ch1Line[i].Y2 = 0;
                // The next segment starts at this clamped end point, so the trace stays joined.
                ch1Normal_pOld.X = ch1Line[i].X2;
                ch1Normal_pOld.Y = ch1Line[i].Y2;
               

                plotterGrid.Children.Add(ch1Line[i]);
            }
        }

        /// <summary>
        /// Draws channel 2 with the same scaling and clamping as plotCh1, in light blue.
        /// </summary>
        private void plotch2()
        {
            double[] data = new double[numData];
            data = DorroVex.Scope.getCH2Data();
            double[] convertedData = new double[numData];      //  convert data to pixel values
            int i;
            for (i = 0; i < numData; i++)   // erase old data
                plotterGrid.Children.Remove(ch2Line[i]);
            for (i = 0; i < numData; i++)
                convertedData[i] = -numData * data[i] / 8+numData/2; // convert to pixels

            
            ch2Normal_pOld.X = 0;
            ch2Normal_pOld.Y = convertedData[0];

            for (i = 0; i < numData; i++)
            {

                plotterGrid.Children.Remove(ch2Line[i]);
                ch2Line[i] = new Line();
                ch2Line[i].Stroke = System.Windows.Media.Brushes.LightBlue;
                ch2Line[i].StrokeThickness = 2;
                ch2Line[i].X1 = ch2Normal_pOld.X;
                ch2Line[i].Y1 = ch2Normal_pOld.Y;
                ch2Line[i].X2 = i;
                ch2Line[i].Y2 = convertedData[i];
                if (ch2Line[i].Y2 < 0)
                    ch2Line[i].Y2 = 0;
                ch2Normal_pOld.X = ch2Line[i].X2;
                ch2Normal_pOld.Y = ch2Line[i].Y2;



                plotterGrid.Children.Add(ch2Line[i]);
            }

        }

        ~dataPlotter()  // destructor
        {
            GC.Collect();
        }

    }
}
