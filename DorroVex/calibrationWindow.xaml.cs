/*
 * Drives a start-up window that waits for a USB connection, then runs instrument calibration on a
 * background thread while a timer-driven update handler writes progress lines to textBlock1. The
 * handler polls shared static state. calibrate.calibrationIndex, advanced by the worker, picks
 * which entry of the static comments array to print, and reaching the last index closes this
 * window and shows the Menu window created in the constructor. While no connection is found, the
 * handler counts failures, periodically prints a FAIL line, and after enough failures closes and
 * may shut the application down. The Yes button switches to a demo setup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace DorroVex
{
    /// <summary>
    /// Interaction logic for calibrationWindow.xaml
    /// </summary>
    public partial class calibrationWindow : Window
    {
        /// <summary>
        /// Sizes comments and commentIsAlreadyWritten; index numberOfComments - 1, which is 30, is
        /// the final step that closes the window.
        /// </summary>
        public static int numberOfComments = 31;
        /// <summary>
        /// Set from connection only in demo setup; once false, the next update closes the window
        /// and doCalibration skips calibration.
        /// </summary>
        private static bool Usb = true;
        private Window menuWin; 
        public static bool loadDefaultCalValues = false;
        public static bool calibration = true;
        public static bool setUpIsForDemo = false;
        private   timer start;
        private bool labelIsDone;
        private   SignalGenerator sg;
        private   System.Threading.Thread doCal;
        private   bool once;
        private bool usbTestIsDone;
        private bool menuWindowIsShown;
        /// <summary>
        /// Incremented once every 10 ticks while unconnected; reaching 200 ends the wait.
        /// </summary>
        private int numberOfFailures;
        /// <summary>
        /// Cycles 0 to 9 while unconnected. It is reset to 0 when the USB test passes and is not
        /// advanced afterwards, so the tick-9 block stops running.
        /// </summary>
        private int numberOfTicks;
        /// <summary>
        /// Last index printed, so skipped indices can be filled in when the worker advances more
        /// than one step between ticks.
        /// </summary>
        private int previousIndex;
   
        public static string[] comments;
        private bool[] commentIsAlreadyWritten;
        private bool connection;
  
        private string header;
        private string usbPass ;
        private string usbFail ;
        public static string copyRight = "09.17.2019 © Copyright 2012 - 2019 PriveLia Inc.";


        public calibrationWindow()
        {
            // Created now but shown only from update, after calibration ends or Usb is cleared;
            // menuWindowIsShown keeps it from being shown twice.
            menuWin = new Menu();
            // The thread is only created here; update starts it after the USB test passes.
            doCal = new System.Threading.Thread(new System.Threading.ThreadStart(doCalibration));

            header = "\n\n";
            usbPass = "                 USB Connection ..............PASS";
            usbFail = "                 USB Connection ..............FAIL";


            InitializeComponent();
            labelCopyRights.Content = copyRight;

            buttonNo.Background = Brushes.Transparent;
            buttonYes.Background = paint.getUtilityBrush();
            buttonNo.Foreground = Brushes.White;
            buttonYes.Foreground = Brushes.White;
            buttonDemo.Background = Brushes.White;
            buttonDemo.Foreground = Brushes.Black;
            // Both buttons start hidden; update re-adds buttonYes every tenth tick while no
            // connection is found.
            mainGrid.Children.Remove(buttonDemo);
            mainGrid.Children.Remove(buttonYes);



            USBDevice.getSecondWordByteLSB(0, false);
            if (Menu.VNAIsAvailable)  USBDevice.getSecondWordByteLSB(0, true);
            USBDevice.getThirdWordByteLSB(2, true);
            USBDevice.getFirstWordByteLSB(3, false);
            USBDevice.getThirdWordByteLSB(1, false);

            LogicAnalyzer.samplingClockActive = false;
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getFirstWordByteLSB(5, false);



            start = new timer();
            sg = new SignalGenerator();

            comments = new string[numberOfComments];
            comments[0] = "                 Starting Calibration Process (estimated time 30 seconds)......................";
            comments[1] = "                 Calibrating Channel1 High Bandwidth Settings.................................";
            comments[2] = "                 Channel1  High Bandwidth  Calibration Successful.............................";
            comments[3] = "                 Starting Channel1  Mid-Range  Calibration ...................................";
            comments[4] = "                 Channel1  Mid-Range  Calibration Successful..................................";
            comments[5] = "                 Starting Channel1  High Gain  Calibration ...................................";
            comments[6] = "                 Channel1  High Gain  Calibration Successful..................................";
            comments[7] = "                 Testing Channel2 Data Transfer ..............................................";
            comments[8] = "                 Calibrating Channel2 High Bandwidth Settings.................................";
            comments[9] = "                 Channel2  High bandwidth  Calibration Successful.............................";
            comments[10] = "                 Starting Channel2  Mid-Range  Calibration ...................................";
            comments[11] = "                 Channel2  Mid-Range  Calibration Successful .................................";
            comments[12] = "                 Starting Channel2  High Gain  Calibration ...................................";
            comments[13] = "                 Channel2  High Gain  Calibration Successful .................................";
            comments[14] = "                 Testing  Data Transfer At Lower Frequencies..................................";
            comments[15] = "                 Data Transfer Successful ....................................................";
            comments[16] = "                 Starting Channel1 Buffer Calibration.........................................";
            comments[17] = "                 Channel1 Buffer Calibration Successful.......................................";
            comments[18] = "                 Starting Channel1 Medium Gain Calibration ...................................";
            comments[19] = "                 Channel1 Medium Gain Calibration Successful .................................";
            comments[20] = "                 Starting Channel1 High Gain Calibration  ....................................";
            comments[21] = "                 Channel1 High Gain Calibration Successful ...................................";
            comments[22] = "                 Starting Channel2 Buffer Calibration ........................................";
            comments[23] = "                 Channel2 Buffer Calibration Successful ......................................";
            comments[24] = "                 Starting Channel2 Medium Gain Calibration ...................................";
            comments[25] = "                 Channel2  Medium Gain Calibration Successful.................................";
            comments[26] = "                 Starting Channel2 High Gain Calibration  ....................................";
            comments[27] = "                 Channel2 High Gain Calibration Successful ...................................";
            comments[28] = "                 Devices are being reset. ....................................................";
            comments[29] = "                 Testing and calibration is complete..........................................";
            comments[30] = "                 Devices are all reset........................................................";


            commentIsAlreadyWritten = new bool[numberOfComments];
            textBlock1.Text = header;
            labelUSBConnection.Background = Brushes.Transparent;
            labelUSBConnection.Foreground = Brushes.Transparent;
            labelUSBConnection.BorderBrush = Brushes.Transparent;

            // update runs on every timer.refresh. The Loaded handler removes it when the window
            // closes, and that removal works because delegates for the same method and target
            // compare equal.
            timer.refresh += new EventHandler(update);
            this.Loaded += (object sender, RoutedEventArgs e) =>
            {
                Window w = Window.GetWindow(this);
                if (w != null) w.Closed += (object sender2, EventArgs e2) =>
                {
                    timer.refresh -= new EventHandler(update);
                };
            };

        }

        private void update(object o, EventArgs sender)
        {
            // The title is set once, on the first tick after calibrate.idHasBeenGotten turns true.
            if (calibrate.idHasBeenGotten && !labelIsDone)
            {
                labelTitle.Content = Menu.productName;

                labelIsDone = true;
            }
            if (!Usb)
            {
                this.Close(); if (!menuWindowIsShown) { menuWin.Show(); menuWindowIsShown = true; }
            }

            image1.Opacity = 0;
            // Keeps the shared index bounded; with 31 comments the modulus is 32, so an index of
            // 33 is written back as 1.
            int wrappedIndex = (calibrate.calibrationIndex) % (numberOfComments + 1);
            if (wrappedIndex != calibrate.calibrationIndex) calibrate.calibrationIndex = wrappedIndex;


            // Because && short-circuits, USBDevice.connect() is tried on each tick only until the
            // test has passed.
            if (!usbTestIsDone && USBDevice.connect( )   )
            {
                connection = true;
                calibrate.reset();
                numberOfFailures = 0;

                USBDevice.getThirdWordByteLSB(5, true);
                USBDevice.getThirdWordByteMSB(5, true);
                USBDevice.getThirdWordByteMSB(4, true);

            
                USBDevice.setScope();
                USBDevice.setScope();
                USBDevice.setScope();
                USBDevice.setScope();

                USBDevice.getThirdWordByteLSB(5, false);
                USBDevice.getThirdWordByteMSB(5, false);
                USBDevice.getThirdWordByteMSB(4, false);

       
                USBDevice.setScope();
                textBlock1.Text = header;
                numberOfTicks = 0;
                usbTestIsDone = true;
            }


            if (!usbTestIsDone)
            {
                numberOfTicks++;
                // Wraps to 0 to 9, so numberOfFailures rises once per 10 ticks and the limit of
                // 200 is reached after about 2000 ticks.
                numberOfTicks = numberOfTicks % 10;

                if (numberOfFailures < 200)
                { if (numberOfTicks == 0) numberOfFailures++; }
                else
                {
                    Close();
                    // The application shuts down only when InitializeTheInstrument.dll is false;
                    // otherwise only this window closes.
                    if (!InitializeTheInstrument.dll) Application.Current.Shutdown();
                }

                int residue = numberOfFailures;
                // The failure count cycles through 0 to 30. While it is 2, 33, 64 and so on, the
                // FAIL line is appended on each tick. At 30, 61 and so on, the text goes back to
                // the header.
                residue = residue % numberOfComments;
                if (residue == 2) textBlock1.Text += "\n" + usbFail;

                if (residue == numberOfComments - 1)
                    textBlock1.Text = header;

            }
            else
            {
                mainGrid.Children.Remove(buttonYes);
                if (!once)
                {
                    textBlock1.Text += "\n" + usbPass;
                    once = true;
                    // Raised before the worker starts; doCalibration clears it only on its skip
                    // path.
                    SignalGenerator.calibrationIsBeingDone = true;
                    // Guarded by once because a Thread can be started only once; a second Start
                    // would throw ThreadStateException.
                    doCal.Start();

                    for (int j = 0; j < numberOfComments; j++) commentIsAlreadyWritten[j] = false;
                }

                if (!commentIsAlreadyWritten[calibrate.calibrationIndex])
                {

                    // Without a scope, every message after the first is replaced by a generic one,
                    // overwriting that entry in the static array.
                    if (!Menu.scopeIsAvailable && calibrate.calibrationIndex > 0)
                    {
                        comments[calibrate.calibrationIndex] = "                 Calibrating........................................................";
                    }

                    // If the worker advanced several steps between ticks, the skipped messages are
                    // printed first; for example, previousIndex 3 and index 6 append entries 4 and
                    // 5, then 6.
                    if (calibrate.calibrationIndex - previousIndex > 1)
                    {
                        for (int i = previousIndex + 1; i < calibrate.calibrationIndex; i++)
                        {
                            textBlock1.Text += "\n" + comments[i];
                            commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                        }
                    }


                    textBlock1.Text += "\n" + comments[calibrate.calibrationIndex];
                    commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                    previousIndex = calibrate.calibrationIndex;
                }

                // Reaching index 30 closes the window and shows the menu once; the skip path in
                // doCalibration jumps straight here by setting 30.
                if (calibrate.calibrationIndex == numberOfComments - 1)
                {
                    Close();
                    if (!menuWindowIsShown)
                    {
                        menuWin.Show();
                        menuWindowIsShown = true;
                    }

                }

            }

            // Runs on the tick before each failure increment: it clears the text and makes
            // labelUSBConnection's text visible.
            if (numberOfTicks == 9)
            {
                // Removing before adding avoids the exception WPF throws when an element that
                // already has a parent is added again.
                mainGrid.Children.Remove(buttonYes); mainGrid.Children.Add(buttonYes);

                if (setUpIsForDemo) {
                    Usb =  connection;
                    calibration = connection;
                }
                textBlock1.Text = header;
                labelUSBConnection.Background = Brushes.Transparent;
                labelUSBConnection.Foreground = Brushes.White;
                labelUSBConnection.BorderBrush = Brushes.Transparent;
            }

            // In demo setup, Usb and calibration follow the connection result, so without a
            // connection the next tick closes the window and opens the menu.
            if (setUpIsForDemo) {
                Usb =  connection;
                calibration = connection;
            }

            // labelUSBConnection stays invisible until the first failure is counted.
            if (numberOfFailures == 0)
            {
                labelUSBConnection.Background = Brushes.Transparent;
                labelUSBConnection.Foreground = Brushes.Transparent;
                labelUSBConnection.BorderBrush = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Runs on the doCal thread and shares state with update only through static fields,
        /// chiefly calibrate.calibrationIndex.
        /// </summary>
        private static   void doCalibration( )
        {
            if (!Usb) calibration = false;

            if (calibration)
            {
                DorroVex.calibrate.calibrateTheInstruemnet();

            }
            else
            {
                // Skipping calibration jumps to the final index, so update prints the last
                // message, closes the window and shows the menu.
                calibrate.calibrationIndex = 30;

                USBDevice.dataOut[1] = 3;
                USBDevice.send();
                SignalGenerator.calibrationIsBeingDone = false;
            }

        }

        private   void Window_Closed(object sender, EventArgs e)
        {
            // The calibration worker ends by itself after its last step; .NET cannot abort a
            // thread (Thread.Abort throws), so closing the window leaves it to finish.
        }


        ~calibrationWindow()
        {
            GC.Collect();
        }




        private  void buttonDemo_Click(object sender, RoutedEventArgs e)
        {
            setUpIsForDemo = true;
        }

        private void buttonYes_Click(object sender, RoutedEventArgs e)
        {
           // Caps both generator frequency limits at 10e6 before entering demo mode and loading a
           // sine signal.
           ArbitraryGenerator.arbFrequencyLimit =10e6;
            ArbitraryGenerator.signalFrequencyUpperLimit = 10e6;
            string s= "Please note: since the necessary  hardware is unavailable, the performance and the features of the instruments are compromised.";
            MessageBox.Show(s, "Demo Mode");
            setUpIsForDemo = true;
            signalsForDemo.getSine();
        }

        private void buttonNo_Click(object sender, RoutedEventArgs e)
        {
            // When InitializeTheInstrument.dll is true, this handler does nothing.
            if (!InitializeTheInstrument.dll) Application.Current.Shutdown();
        }
    }
}
