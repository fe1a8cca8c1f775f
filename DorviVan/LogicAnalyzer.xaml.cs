/*
 * Handles the logic-analyzer window's shutdown and its toolbar and menu actions. Closing runs
 * getClosingSetUP, which resets acquisition, writes a fixed command into USBDevice.dataOut,
 * reapplies scope bits, removes plot elements and clears Menu.logic so other code sees the
 * analyzer as gone. The histogram and spectrum buttons each toggle a child window, and a bool per
 * window decides whether a click opens or closes it. Auto-save runs getAutoSaveInfo to choose a
 * format and file name, then getTheLengthOfTheDataSetsTobeSaved, which arms the saving flags only
 * for a whole number of at least one.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Input;
using System.Windows.Shapes;


namespace DorviVan
{
    public partial class LogicAnalyzer : Window
    {
        /// <summary>
        /// Restores device and shared state on close; it also raises the three close flags for the
        /// group, signal and protocol windows and marks the window as just closed.
        /// </summary>
        private void getClosingSetUP()
        {
            Menu.menuSetUpNeedsToBeChanged = true;
            reset();
            send(0.0);

            resetArbgenOffset();
            closeGroupWindow = true;
            closeSignalWindow = true;
            closeProtocolWindow = true;
            // Bytes 1, 0 and 3 are filled before send() so the command goes out in one transfer;
            // other bytes of dataOut keep whatever earlier code left in them.
            USBDevice.dataOut[1] = (byte)(1);
            USBDevice.dataOut[0] = (byte)(0);
            USBDevice.dataOut[3] = (byte)(0x33);
            USBDevice.send();



            // Bit 0 of the third word follows invertClock and bit 4 is cleared; neither reaches
            // the device until setScope() runs.
            USBDevice.getThirdWordByteLSB((byte)0, invertClock);
            USBDevice.getThirdWordByteLSB((byte)4, false);
            USBDevice.setScope();
            plotterGrid.Children.Remove(m);
            plotterGrid.Children.Remove(lp);
            mainGrid.Children.Remove(c);
            mainGrid.Children.Remove(lsl);
            USBDevice.timeOutTime = 1000;
            Menu.logic = false;
            GC.Collect();
            thelogicWindowHasJustBeenClosed = true;

        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Close() runs first, so the device reset in getClosingSetUP happens after the window has
        /// begun closing.
        /// </summary>
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            this.getClosingSetUP();

        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// The finalizer runs on the garbage collector's thread at no set time, so
        /// samplingClockActive is cleared only when the object is actually collected.
        /// </summary>
        ~LogicAnalyzer()
        {
            GC.Collect();
            samplingClockActive = false;
        }


        private void buttonSpectrumAnalysis_Click(object sender, RoutedEventArgs e)
        {

        }

        private void menuHistogram_Click(object sender, RoutedEventArgs e)
        {
            menuSignalAnalysis.Visibility = System.Windows.Visibility.Hidden;
            // The histogram field keeps the opened window so the next click can close that same
            // instance.
            if (!logicHistogramIsOn)
            {
                logicHistogramIsOn = true;
                menuHistogram.Background = paint.getOnBrush();
                histogram = new logicHistogram();
                histogram.Show();
            }
            else
            {
                logicHistogramIsOn = false;
                menuHistogram.Background = paint.getBrush();
                histogram.Close();
            }
        }

        private void menuSpectrumAnalyzer_Click(object sender, RoutedEventArgs e)
        {
            menuSignalAnalysis.Visibility = System.Windows.Visibility.Hidden;
            // Same toggle pattern as the histogram, with its own flag and window field.
            if (!logicSpectrumAnalyzerIsOn)
            {
                logicSpectrumAnalyzerIsOn = true;
                menuSpectrumAnalyzer.Background = paint.getOnBrush();
                logicSpectrumAnalyzer = new LogicAnalyzerSpectrumAnalyzer();
                logicSpectrumAnalyzer.Show();
            }
            else
            {
                logicSpectrumAnalyzerIsOn = false;
                menuSpectrumAnalyzer.Background = paint.getBrush();
                logicSpectrumAnalyzer.Close();
            }
        }

        private void buttonSignalAnalysis_Click(object sender, RoutedEventArgs e)
        {
            menuSignalAnalysis.Visibility = System.Windows.Visibility.Visible;
        }


        private void menuSignalAnalysis_MouseLeave(object sender, MouseEventArgs e)
        {
            menuSignalAnalysis.Visibility = System.Windows.Visibility.Hidden;
        }

        private void buttomSignalEditor_Click(object sender, RoutedEventArgs e)
        {
            EditorchOptionMenu.Visibility = System.Windows.Visibility.Visible;
        }

        private void EditorchOptionMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            hideEditorchOptionMenu();
        }

        private void hideEditorchOptionMenu()
        {
            EditorchOptionMenu.Visibility = System.Windows.Visibility.Hidden;
        }

        private void EditorchOptionMenu_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// getSetUp reads the flipped flag and applies it to the device.
        /// </summary>
        private void buttonInvertClock_Click(object sender, RoutedEventArgs e)
        {
            invertClock = !invertClock;
            getSetUp();
        }

        /// <summary>
        /// Forces normal trigger mode at index 0 before the trigger bits are written, so getSetUp
        /// does not send the old mode.
        /// </summary>
        private void buttonExternalTrigger_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.trigIndex = 0;
            normal = true;
            single = false;
            auto = false;
            getSetUp();

            bool bnc = true;
            bool internalTrigger = true;
            bool noDelay = true;
            bool pretrigger = true;
            // With these values, third-word bit 2 and first-word bits 3 and 4 are set, while
            // third-word bit 3 is cleared because pretrigger is negated.
            USBDevice.getThirdWordByteLSB((byte)2, bnc);
            USBDevice.getFirstWordByteLSB((byte)3, internalTrigger);
            USBDevice.getFirstWordByteLSB((byte)4, noDelay);
            USBDevice.getThirdWordByteLSB((byte)3, !pretrigger);
            USBDevice.setScope();
        }

        private void buttonAutoSave_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from folder creation or the dialog is swallowed, leaving the save
            // flags as getAutoSaveInfo last set them.
            try
            {
                getAutoSaveInfo();
            }
            catch
            {

            }

        }

        private void getAutoSaveInfo()
        {

            // The notice appears only on the first call, because the flag is cleared right after.
            if (letTheUserKnowAboutSave)
            {
                MessageBox.Show("Please note that the data must be saved in the PriveLia folder(Documents). Be aware that there is a timing gap between data sets. Therfore, a host-PC time stamp will be included in the file name.");
            }
            letTheUserKnowAboutSave = false;


            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            string subPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            // The folder sits under the user's Documents and is created when missing, so the
            // dialog can open in it.
            directoryPath = subPath + "\\PriveLia\\";
            // Determine whether the directory exists;
            if (!Directory.Exists(directoryPath))
            {
                // Try to create the directory.
                Directory.CreateDirectory(directoryPath);

            }
            saveFileDialog.InitialDirectory = directoryPath;
            string customFileName = "PriveLia_LogicAnalyzerData";
            saveFileDialog.Filter = " .txt|*.txt|.bin|*.bin|.m|.m";
            // The 16- and 32-channel calibrate options offer only .bin, and DefaultExt below
            // follows the same rule.
            if (calibrate.applicationSpecific125MHz16ChannelLogicAnalyzer || calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer)
            {
                saveFileDialog.Filter = " .bin|*.bin";
            }
            // The stamp joins year, month, day, hour, minute, second and milliseconds with
            // underscores and is then wrapped in square brackets.
            string dateTime = DateTime.Now.ToString("yyyy") + "_" + DateTime.Now.ToString("MM") + "_" +
                DateTime.Now.ToString("dd") + "_" + DateTime.Now.ToString("hh") + "_" +
                 DateTime.Now.ToString("mm") + "_" + DateTime.Now.ToString("ss") + "_" + DateTime.Now.ToString("fff");
            dateTime = "[" + dateTime + "]";
            string fileNameToBeSaved = dateTime + "_" + customFileName;


            saveFileDialog.FileName = fileNameToBeSaved;
            if (calibrate.applicationSpecific125MHz16ChannelLogicAnalyzer || calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer)
            {
                saveFileDialog.DefaultExt = ".bin";
            }
            else
                saveFileDialog.DefaultExt = ".txt";
            // All three formats are cleared before the dialog opens, so a cancelled dialog leaves
            // none selected.
            saveBinary = false;
            saveText = false;
            saveMatlab = false;
            Nullable<bool> result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                string fileName = System.IO.Path.GetExtension(saveFileDialog.FileName);
             
                // Example: a path of directoryPath + "[stamp]_" + default name + ".txt" becomes
                // "_" + default name + ".txt" once the folder and the bracketed stamp are removed;
                // a name saved elsewhere or with the stamp edited keeps those parts.
                autoSaveFilePostfix = saveFileDialog.FileName.Replace(directoryPath, "");

                autoSaveFilePostfix = autoSaveFilePostfix.Replace(dateTime, "");

              

                // The comparisons are exact and case-sensitive, so ".TXT" sets none of the three
                // flags.
                if (fileName == ".txt")
                {
                    saveText = true;
                }
                if (fileName == ".bin")
                {
                    saveBinary = true;
                }
                if (fileName == ".m")
                {
                    saveMatlab = true;
                }

                // The length is read only after a file was chosen; a cancelled dialog starts no
                // saving.
                getTheLengthOfTheDataSetsTobeSaved();



            }




        }

        private void getTheLengthOfTheDataSetsTobeSaved()
        {

            try
            {
                // "5" sets the count to 5 and arms saving; "0" is rejected here, and "abc" throws
                // and is handled by the catch below with the same message.
                Int32 a = Convert.ToInt32(textBoxDataLengthAutoSave.Text);
                if (a >= 1)
                {
                    autoSaveNumberOfDataSetsToBeSaved = a;
                    autoSavingLogicAnalyzerInProgress = true;

                    startSavingLogicAnalyzerData = true;
                    // Saving is requested but not yet allowed; the acquisition loop clears the way
                    // by setting dataLogicAnalyzerSavingCanBeDoneNow.
                    dataLogicAnalyzerSavingCanBeDoneNow = false;
                }
                else
                {
                    MessageBox.Show(textBoxDataLengthAutoSave.Text + " is not a valid entry. Data Length is kept at " + Convert.ToString(autoSaveNumberOfDataSetsToBeSaved));
                    // The text box is reset to the count still in use, so the field always shows
                    // the active value.
                    textBoxDataLengthAutoSave.Text = Convert.ToString(autoSaveNumberOfDataSetsToBeSaved);

                }

            }
            catch
            {
                MessageBox.Show(textBoxDataLengthAutoSave.Text + " is not a valid entry. Data Length is kept at " + Convert.ToString(autoSaveNumberOfDataSetsToBeSaved));
                textBoxDataLengthAutoSave.Text = Convert.ToString(autoSaveNumberOfDataSetsToBeSaved);


            }

        }

        /// <summary>
        /// Cancelling delegates all flag clearing to resetSavingConditions.
        /// </summary>
        private void buttonAutoSaveCancel_Click(object sender, RoutedEventArgs e)
        {
            resetSavingConditions();
        }


    }




}
