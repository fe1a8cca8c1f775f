/*
 * Handles the analyzer window's life cycle, resizing, helper menus, external trigger setup and
 * auto-save setup. getClosingSetUP tears the window down: it flags helper windows to close, resets
 * the device through USBDevice, removes shared controls and finally raises
 * thelogicWindowHasJustBeenClosed. resize applies the change in window size since the last call to
 * every sized control, carrying any negative remainder forward so shrinking and growing stay
 * balanced. Auto-save runs in two steps: getAutoSaveInfo picks a file and turns its extension into
 * one of three save flags, then getTheLengthOfTheDataSetsTobeSaved reads the data-set count and
 * arms the saving flags.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.IO;
using CyUSB;


namespace DorroVex
{
    public partial class LogicAnalyzer : Window
    {
        /***
	     * Name: getClosingSetUP()
	     * Synopsis: Initializes the needed parameters and closes the Logic Analyzer windows.
	    ***/

        private void getClosingSetUP()
        {
            // Flags the menu for a rebuild before any other teardown step runs.
            Menu.menuSetUpNeedsToBeChanged = true;
            // Only an open helper window reads and clears its close flag; asked before reset
            // clears the ...IsAdded flags, as update asks them.
            if (groupWindowIsAdded) closeGroupWindow = true;
            if (signalWindowIsAdded) closeSignalWindow = true;
            if (protocolWindowIsAdded) closeProtocolWindow = true;
            reset();
            send(0);
            resetArbgenOffset();
            // The analysis windows close with the analyzer; the just-closed flags their Closed
            // raises are cleared here, as update clears them, since no tick of this window reads them.
            if (logicSpectrumAnalyzerIsOn) logicSpectrumAnalyzer.Close();
            if (logicHistogramIsOn) histogram.Close();
            LogicAnalyzerSpectrumAnalyzer.logicSpectrmWindowHasJustClosed = false;
            logicHistogram.histogramWindowHasJustClosed = false;

            // Bytes 1, 0 and 3 of the output buffer are written before send transmits them, so all
            // three are in place for that one packet.
            USBDevice.dataOut[1] = (1);
            USBDevice.dataOut[0] = (0);
            USBDevice.dataOut[3] = (51);
            USBDevice.send();
            // Both clock bits are staged and then sent together by setScope; samplingClockActive
            // is cleared first so its staged bit is false.
            USBDevice.getThirdWordByteLSB(0, invertClock);
            samplingClockActive = false;
            USBDevice.getThirdWordByteLSB(4, samplingClockActive);
            USBDevice.setScope();

            // Takes the shared controls out of the plotter and main grids as part of the teardown.
            plotterGrid.Children.Remove(m);
            plotterGrid.Children.Remove(lp);
            mainGrid.Children.Remove(colorPallet);
            mainGrid.Children.Remove(lsl);
            // The state list unhooks its timer handler on Closed from its Loaded, which it never
            // gets when reset took it out of the grid before the window loaded.
            timer.refresh -= new EventHandler(lsl.update);

            // Puts the USB timeout back to 2000 and clears Menu.logic before the forced
            // collection.
            USBDevice.timeOutTime = 2000;
            Menu.logic = false;
            GC.Collect();

            // Set last, after every teardown step, so code that reads this flag sees the analyzer
            // already torn down.
            thelogicWindowHasJustBeenClosed = true;
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            windowIsMaximized = !windowIsMaximized;
            if (windowIsMaximized)
            {
                maximizeTheWindow();
            }
            else
            {
                normalizeTheWindow();
            }
            // getSetUp runs after either size change so the setup is reapplied at the new size.
            getSetUp();
        }

        private void maximizeTheWindow()
        {
            Top = 0;
            Left = 0;
            // WorkArea is the screen area outside the taskbar, so the maximized window fills it
            // from its top-left corner.
            Width = SystemParameters.WorkArea.Width;
            Height = SystemParameters.WorkArea.Height;
            resize();
        }

        private void normalizeTheWindow()
        {
            // Restoring uses a fixed 1175 by 720 size, not the size the window had before it was
            // maximized.
            Width = 1175;
            Height = 720;
            resize();
        }

        private void LogicAnalyzer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            hideMenus();
            resize();
        }

        /***
	     * Name: resize()
	     * Synopsis: Resizes the controls and grid on the LA Window according to the window size.
	    ***/
        private void resize()
        {
            // Any exception in the resize is swallowed; previousWindowWidth and
            // previousWindowHeight are then not updated, so the next call measures from the older
            // size.
            try
            {
                // Clamps the window to at least 390 by 300 before the deltas are taken.
                if (Width < 390)
                {
                    Width = 390;
                }
                if (Height < 300)
                {
                    Height = 300;
                }

                // Deltas since the last resize; for example going from width 1175 to 1275 gives w
                // = 100, and each control below grows by 100.
                double w = Width - previousWindowWidth;
                double h = Height - previousWindowHeight;
                // A height that would go negative is stored as a shortage and paid back on the
                // next growth: grid height 50 with h = -80 gives -30, so height becomes 0 and the
                // shortage -30; a later h = +50 gives 0 + 50 - 30 = 20.
                double mainGridHeight = mainGrid.Height + h + mainGridHeightShoratge;
                if (mainGridHeight < 0)
                {
                    mainGridHeightShoratge = mainGridHeight;
                    mainGridHeight = 0;
                }
                else
                {
                    mainGridHeightShoratge = 0;
                }
                mainGrid.Height = mainGridHeight;
                double mainGridWidth = mainGrid.Width + w;
                if (mainGridWidth < 0)
                {
                    mainGridWidth = 0;
                }
                mainGrid.Width = mainGridWidth;
                borderTitleBar.Width += w;
                stackPanelresizingTheWindow.Width += w;
                // labelTime carries its own shortage the same way, so it regains its width only
                // after the window regrows past the point where the label reached zero.
                double labelTimeWidth = labelTime.Width + w + labelWidthShortage;
                if (labelTimeWidth < 0)
                {
                    labelWidthShortage = labelTimeWidth;
                    labelTimeWidth = 0;
                }
                else
                {
                    labelWidthShortage = 0;
                }
                labelTime.Width = labelTimeWidth;
                borderLabel.Width += w;
                borderScreen.Width += w;
                borderScreen.Height += h;
                plotterGrid.Width += w;
                plotterGrid.Height += h;
                // Screen sizes are kept at least 1 and then rounded up to an even number, so 721
                // becomes 722.
                logicAnalyzerScreenHeight = (int)this.Height;
                logicAnalyzerScreenWidth = (int)this.Width;

                if (logicAnalyzerScreenHeight < 1)
                {
                    logicAnalyzerScreenHeight = 1;
                }
                if (logicAnalyzerScreenWidth < 1)
                {
                    logicAnalyzerScreenWidth = 1;
                }
                if (logicAnalyzerScreenHeight % 2 == 1)
                {
                    logicAnalyzerScreenHeight++;
                }
                if (logicAnalyzerScreenWidth % 2 == 1)
                {
                    logicAnalyzerScreenWidth++;
                }
                // Only the stack panel takes the delta; the channel list boxes and the rename box
                // are all set to its new height.
                stackPanelListBoxes.Height += h;
                listBoxChannelNames.Height = stackPanelListBoxes.Height;
                textBoxRename.Height = listBoxChannelNames.Height;
                listBoxChannels.Height = listBoxChannelNames.Height;
                listBoxValueAtRef.Height = listBoxChannelNames.Height;
                listBoxValueAtT1.Height = listBoxChannelNames.Height;
                listBoxValueAtT2.Height = listBoxChannelNames.Height;
                listBoxValueAtTrigger.Height = listBoxChannelNames.Height;
                listBoxChannelStatus.Height = listBoxChannelNames.Height;
                listBoxChannelTriggerPatternA.Height = listBoxChannelNames.Height;
                listBoxChannelTriggerPatternEdgeA.Height = listBoxChannelNames.Height;
                logicPlotter.plotterHeight += h;
                borderListBoxes.Height += h;
                listBoxAtTheRight.Height += h;
                adjustDimensions();
                // Stored only after all controls are adjusted, so the next call's delta starts
                // from this size.
                previousWindowWidth = this.Width;
                previousWindowHeight = this.Height;
            }
            catch
            {
            }
        }
        private void hideMenus()
        {
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // Drags the window only while the left button is held over the title bar.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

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
            // Hides the signal-analysis menu, then toggles the histogram; each opening creates a
            // new histogram window and colors the menu item with the on brush.
            menuSignalAnalysis.Visibility = Visibility.Hidden;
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
            // Same toggle for the spectrum analyzer: a new window on each opening, and the item's
            // background follows the on state.
            menuSignalAnalysis.Visibility = Visibility.Hidden;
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
            // The signal-analysis menu is shown by this button and hidden again when the mouse
            // leaves it.
            menuSignalAnalysis.Visibility = Visibility.Visible;
        }

        private void menuSignalAnalysis_MouseLeave(object sender, MouseEventArgs e)
        {
            menuSignalAnalysis.Visibility = Visibility.Hidden;
        }

        private void buttomSignalEditor_Click(object sender, RoutedEventArgs e)
        {
            // The editor option menu is shown here and hidden through hideEditorchOptionMenu when
            // the mouse leaves it.
            EditorchOptionMenu.Visibility = Visibility.Visible;
        }

        private void EditorchOptionMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            hideEditorchOptionMenu();
        }

        private void EditorchOptionMenu_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void hideEditorchOptionMenu()
        {
            EditorchOptionMenu.Visibility = Visibility.Hidden;
        }

        private void buttonInvertClock_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the clock inversion and lets getSetUp reapply the setup with the new value.
            invertClock = !invertClock;
            getSetUp();
        }

        private void buttonExternalTrigger_Click(object sender, RoutedEventArgs e)
        {
            // Switches to normal trigger mode with trigIndex 0 before getSetUp, so the setup is
            // applied in that mode before the trigger bits are staged.
            Oscilloscope.trigIndex = 0;

            normal = true;
            single = false;
            auto = false;

            getSetUp();

            //setting trigger logic
            bool trigUpsamplingLogic = true;
            bool trigTcqDelayLogic = true;
            bool trigHystCh2Logic = true;
            bool trigMuxLogic = true;

            // Four trigger bits are staged, the mux one passed inverted so it goes out false, and
            // setScope sends them together.
            USBDevice.getThirdWordByteLSB(2, trigUpsamplingLogic);
            USBDevice.getFirstWordByteLSB(3, trigTcqDelayLogic);
            USBDevice.getFirstWordByteLSB(4, trigHystCh2Logic);
            USBDevice.getThirdWordByteLSB(3, !trigMuxLogic);
            USBDevice.setScope();
        }
        private void buttonAutoSave_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from the dialog, the folder creation or the count parsing is swallowed
            // here.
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
            // The notice appears only while letTheUserKnowAboutSave is true, and this method
            // clears that flag right after.
            if (letTheUserKnowAboutSave)
            {
                MessageBox.Show("Please note that the data must be saved in the PriveLia folder(Documents). Be aware that there is a timing gap between data sets. Therefore, a host-PC time stamp will be included in the file name.");
            }
            letTheUserKnowAboutSave = false;
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            // Personal is the user's Documents folder; the PriveLia subfolder is created if it is
            // missing.
            string myDocPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            directoryPath = myDocPath + @"\PriveLia\";
            if (!System.IO.Directory.Exists(directoryPath))
            {
                System.IO.Directory.CreateDirectory(directoryPath);
            }
            dlg.InitialDirectory = directoryPath;
            string fileBaseName = "PriveLia_LogicAnalyzerData";
            dlg.Filter = " .txt|*.txt|.bin|*.bin|.m|*.m";
            // The application-specific 125 MHz builds offer only .bin, and their default extension
            // is .bin as well.
            if (calibrate.applicationSpecific125MHz16ChannelLogicAnalyzer || calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer)
            {
                dlg.Filter = " .bin|*.bin";
            }
            // The stamp has the form [yyyy_MMdd_hhmmss_fff]; hh is a 12-hour clock, so morning and
            // afternoon hours give the same digits.
            string dateAndTime = "[" + DateTime.Now.ToString("yyyy") + "_" + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd") + "_" + DateTime.Now.ToString("hh") + DateTime.Now.ToString("mm") + DateTime.Now.ToString("ss") + "_" + DateTime.Now.ToString("fff") + "]";
            string fileName = dateAndTime + "_" + fileBaseName;
            dlg.FileName = fileName;
            if (calibrate.applicationSpecific125MHz16ChannelLogicAnalyzer || calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer)
            {
                dlg.DefaultExt = ".bin";
            }
            else
            {
                dlg.DefaultExt = ".txt";
            }

            // All three format flags are cleared before the dialog, so a cancelled dialog leaves
            // none of them set.
            saveBinary = false;
            saveText = false;
            saveMatlab = false;
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                String extension;
                extension = System.IO.Path.GetExtension(dlg.FileName);
                // Strips the folder and the stamp from the chosen path, so
                // "[stamp]_PriveLia_LogicAnalyzerData.txt" leaves
                // "_PriveLia_LogicAnalyzerData.txt"; a path in another folder keeps its folder
                // part.
                autoSaveFilePostfix = dlg.FileName.Replace(directoryPath, "");
                autoSaveFilePostfix = autoSaveFilePostfix.Replace(dateAndTime, "");
                // The comparisons are case-sensitive, so an extension such as ".TXT" sets no
                // format flag.
                if (extension == ".txt")
                {
                    saveText = true;
                }
                if (extension == ".bin")
                {
                    saveBinary = true;
                }
                if (extension == ".m")
                {
                    saveMatlab = true;
                }
                // Saving is armed only after a file was chosen.
                getTheLengthOfTheDataSetsTobeSaved();
            }
        }

        private void getTheLengthOfTheDataSetsTobeSaved()
        {
            try
            {
                // Non-numeric text or a value beyond the int range throws; zero or a negative
                // count goes to the else branch; both paths show the same message and restore the
                // previous count.
                int tmp = Convert.ToInt32(textBoxDataLengthAutoSave.Text);
                if (tmp >= 1)
                {
                    autoSaveNumberOfDataSetsToBeSaved = tmp;
                    // The three flags are set together: saving in progress, start requested, and
                    // saving not yet allowed at this moment.
                    autoSavingLogicAnalyzerInProgress = true;
                    startSavingLogicAnalyzerData = true;
                    dataLogicAnalyzerSavingCanBeDoneNow = false;
                }
                else
                {
                    MessageBox.Show(textBoxDataLengthAutoSave.Text + " is not a valid entry. Data Length is kept at " + Convert.ToString(autoSaveNumberOfDataSetsToBeSaved));
                    textBoxDataLengthAutoSave.Text = Convert.ToString(autoSaveNumberOfDataSetsToBeSaved);
                }
            }
            catch
            {
                MessageBox.Show(textBoxDataLengthAutoSave.Text + " is not a valid entry. Data Length is kept at " + Convert.ToString(autoSaveNumberOfDataSetsToBeSaved));
                textBoxDataLengthAutoSave.Text = Convert.ToString(autoSaveNumberOfDataSetsToBeSaved);
            }
        }

        private void buttonAutoSaveCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling hands the whole reset of the saving state to resetSavingConditions.
            resetSavingConditions();
        }
    }
}
