using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;
using System.Windows.Media.Imaging;
using System.Printing;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Markup;
using Microsoft.Win32;


namespace DorroVex
{
    public partial class mixedSignal : Window
    {
        #region renameMethod
        /// <summary>
        /// Checks the text in textBoxRename against every channel name and group name, then writes
        /// it into the channel or group slot that list position renameSelectionIndex maps to
        /// through inThisPositionIs. Success sets flags that make other code rebuild the list boxes
        /// and the group and signal windows.
        /// </summary>
        private void getRename()
        {
            try
            {
                // Empty text is rejected before the duplicate scan, so an empty name never reaches
                // the name arrays.
                if (textBoxRename.Text == "")
                {
                    MessageBox.Show("Please enter a valid name.");
                    return;
                }
                bool found = false;
                for (int i = 0; i < maxNumberOfChannels; i++)
                {
                    // A match equal to selectedName is ignored, so confirming the entry's current
                    // name does not count as a duplicate.
                    if (textBoxRename.Text == modifiedChannelNames[i]  && textBoxRename.Text != selectedName )
                    {
                        found = true;
                        break;
                    }
                }
                // Group names are scanned too, so a channel cannot take a group's name and a group
                // cannot take a channel's name.
                for (int i = 0; i < maxNumberOfGroups; i++)
                {
                    if (textBoxRename.Text == groupNames[i] && textBoxRename.Text != selectedName )
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    MessageBox.Show("The name '" + textBoxRename.Text + "' is a duplicate. Please enter a different name.", Title);
                    return;
                }
                // Values in inThisPositionIs at or above maxNumberOfChannels are handled as group
                // entries. A group's slot is recovered by integer division by (maxNumberOfChannels
                // + 1). For example, with 16 channels, the value 33 gives 33 / 17 = group 1.
                if (inThisPositionIs[renameSelectionIndex] >= maxNumberOfChannels)
                {
                    int index = inThisPositionIs[renameSelectionIndex] / (maxNumberOfChannels + 1);
                    groupNames[index] = textBoxRename.Text;

                }
                else
                {
                    // Values below maxNumberOfChannels are the channel index itself, so they index
                    // modifiedChannelNames directly.
                    int index = inThisPositionIs[renameSelectionIndex]; 
                    modifiedChannelNames[index] = textBoxRename.Text;

                }              
                // get the new names and set the listBox again
                fillListBoxes = true; 
                // On success the text turns black, and isRenameDone and
                // updategroupAndSignalWindowsForAChange tell other code that names changed.
                textBoxRename.Foreground = Brushes.Black;
                isRenameDone = true;
                updategroupAndSignalWindowsForAChange = true;
             }
            catch (Exception)
            {
                // Any exception, such as an index outside the name arrays, turns the text red. The
                // dialog appears only when a Return press triggered the call.
                textBoxRename.Foreground = Brushes.Red;
                if (renameIsPressed)
                {
                    MessageBox.Show("Please enter a valid name.");
                }
            }


        }

        private void textBoxRename_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The flag is raised only for this call and cleared afterwards, so getRename runs
                // silently when anything else calls it.
                renameIsPressed = true;
                getRename();
                renameIsPressed = false;
            }
        }
        #endregion


        #region nextEdge
        /// <summary>
        /// The four edge buttons only forward to the matching search method.
        /// </summary>
        private void nextRisingEdge_Click(object sender, RoutedEventArgs e)
        {
            getNextRisingPoint();            
        }

        private void lastRisingEdge_Click(object sender, RoutedEventArgs e)
        {
            getLastRisingPoint();

        }

        private void nextFallingEdge_Click(object sender, RoutedEventArgs e)
        {
            getNextFallingPoint();

        }

        private void lastFallingEdge_Click(object sender, RoutedEventArgs e)
        {
            getLastFallingPoint();


        }
        /// <summary>
        /// Scans forward from the first sample after the visible window (memoryOffset + memorySpan)
        /// for an index i whose bit is low while bit i+1 is high. The loop stops at memory-2 so
        /// that i+1 stays inside the buffer. If no edge exists, memoryShiftToFindTheRequiredEdge
        /// keeps its previous value and the view recentres there.
        /// </summary>
        private void getNextRisingPoint()
        { 
            getSelectedDataBits();
            for (int i = (int)(memoryOffset + memorySpan); i < memory-1; i++)
            {
                if ( (!selectedBits[i]) &&( selectedBits[i + 1]))
                {
                    memoryShiftToFindTheRequiredEdge = i;
                    break;
                }
            }  
            getTheRequiredViewNowThatTheEdgeHasBeenFound();
            
        }
        /// <summary>
        /// Works the same as the rising search but looks for high followed by low, again reporting
        /// the sample before the change.
        /// </summary>
        private void getNextFallingPoint()
        {            
            getSelectedDataBits();
            for (int i = (int)(memoryOffset + memorySpan); i < memory-1; i++)
            {
                if ((selectedBits[i]) && (!selectedBits[i + 1]))
                {
                    memoryShiftToFindTheRequiredEdge = i;
                    break;
                }
            }
            getTheRequiredViewNowThatTheEdgeHasBeenFound();

        }
        /// <summary>
        /// Scans backward from the sample just before the window start. The loop stops at 1 so that
        /// i-1 stays in range. Here i is the high sample that follows a low one, so a backward
        /// search reports the sample after the edge, while a forward search reports the sample
        /// before it.
        /// </summary>
        private void getLastRisingPoint()
        {
            getSelectedDataBits();
            for (int i = (int)memoryOffset -1 ; i >0; i--)
            {
                if ((selectedBits[i]) && (!selectedBits[i - 1]))
                {
                    memoryShiftToFindTheRequiredEdge = i;
                    break;
                }
            }
            getTheRequiredViewNowThatTheEdgeHasBeenFound();
        }
        /// <summary>
        /// Mirrors the backward rising search and reports the low sample that follows a high one.
        /// </summary>
        private void getLastFallingPoint()
        {
            getSelectedDataBits();
            for (int i = (int)memoryOffset - 1; i >0; i--)
            {
                if ((!selectedBits[i]) && (selectedBits[i - 1]))
                {
                    memoryShiftToFindTheRequiredEdge = i;
                    break;
                }
            }
            getTheRequiredViewNowThatTheEdgeHasBeenFound();

        }
      
        /// <summary>
        /// Centres the window on the found sample with offset = edge - span/2 + 2. For example, an
        /// edge at 1000 with a span of 200 gives an offset of 902 and a right end id of 1102. The
        /// result is then clamped so the window stays inside 0..memory-1.
        /// </summary>
        private void getTheRequiredViewNowThatTheEdgeHasBeenFound()
        {

            memoryOffset = memoryShiftToFindTheRequiredEdge - memorySpan / 2 + 2;
            int id = (int)(memorySpan + memoryOffset);
            // An edge near the start would give a negative offset, so the window is pinned to
            // sample 0.
            if (memoryOffset < 0)
            {
                memoryOffset = 0;
                id = (int)(memorySpan + memoryOffset);
                
            }
            // If the right end passes the last sample, the window is shifted left so it ends at
            // memory-1. For example, with memory 4096, a span of 200 and an edge at 4050, the
            // offset is first 3952 and id is 4152; id is then set to 4095 and the offset to 3895.
            // If the span is wider than the buffer, the offset is pinned to 0 again.
            if (id > memory - 1)
            {
                id = memory - 1;
                memoryOffset = (int)(id  - memorySpan);
                if (memoryOffset < 0)
                {
                    memoryOffset = 0;
                    id = (int)(memorySpan + memoryOffset);
                }
            }
            // The pop-up menus are hidden so that they do not stay over the redrawn plot.
            chOptionMenu.Visibility = Visibility.Hidden;
            dataFormatMenu.Visibility = Visibility.Hidden;
            columnMenu.Visibility = Visibility.Hidden;
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;

            getSetUp();
        }
        /// <summary>
        /// Decodes the selected list entry. A value whose remainder modulo (maxNumberOfChannels+1)
        /// equals maxNumberOfChannels is a group, and groups leave selectedBits unchanged. Any
        /// other value's remainder is the channel number. With no selection (index -1),
        /// selectedBits also stays as it was, so the edge searches run on the last bits that were
        /// filled.
        /// </summary>
        private void getSelectedDataBits()
        {
            if (listBoxSelectionIndex > -1)
            {
                bool selectionIsAGroup = false;
                
                // For example, with 16 channels, the value 33 gives 33 % 17 = 16, so it is a
                // group. The value 20 gives 20 % 17 = 3, so it is channel 3 even though 20 is at
                // least 16.
                if (inThisPositionIs[listBoxSelectionIndex] >= maxNumberOfChannels && inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    selectionIsAGroup = true;
                }
                int chNumber = inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1);
                if (!selectionIsAGroup)
                {
                    // yes, this is not a group, this is a bit
                    if (chNumber > 7)
                    {
                        // get the next set of 8 bits
                        for (int i = 0; i < memory; i++)
                        {
                            // Channels 8 and above come from dataLogic1 at bit chNumber-8, so
                            // channel 10 reads bit 2. Shifting right and taking % 2 isolates that
                            // bit for each sample.
                            if (((mixedSignalPlotter.dataLogic1[i] >> (chNumber - 8)) % 2) == 1)
                            {
                                selectedBits[i] = true;
                            }
                            else
                            {
                                selectedBits[i] = false;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < memory; i++)
                        {
                            // Channels 0 to 7 read bit chNumber of dataLogic2 in the same way.
                            if (((mixedSignalPlotter.dataLogic2[i] >> (chNumber)) % 2) == 1)
                            {
                                selectedBits[i] = true;
                            }
                            else
                            {
                                selectedBits[i] = false;
                            }
                        }
                        
                    }
                }
                
            }
            
        }
        

        #endregion

        
        #region chOptionMenues
        /// <summary>
        /// Moving the mouse out of the channel option menu closes it.
        /// </summary>
        private void chOptionMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            hideOptionMenu();
        }
        private void hideOptionMenu()
        {
            this.chOptionMenu.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// A left click on the plot clears the list selection in every list box and removes the dim
        /// flag from the previously selected item. When the color picker reports that it has
        /// finished, clearScreen also closes the menus.
        /// </summary>
        private void plotterGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            listBoxSelectionIndex = -1;
            makeAllListBoxSelectionsTheSame();
            if (previousListBoxSelectionIndex > -1)
            {
                dimColorChange[previousListBoxSelectionIndex] = false;
            }
            if (ColorPicker.coloringIsDone == true)
            {
                clearScreen();

            }

        }
        /// <summary>
        /// A right click opens plotterMenu at the cursor. The top margin is the click Y minus 44,
        /// capped at 500. The left margin is the click X minus 14, capped at plotterFullWidth - 150
        /// so the menu stays inside the plot width.
        /// </summary>
        private void plotterGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            double itemHeight,xItem;
            Point pointOffset;
            pointOffset = e.GetPosition(null);
            itemHeight = pointOffset.Y - 44;
            if (itemHeight > 500)
            {
                itemHeight = 500;
            }

            xItem = e.GetPosition(null).X - 14;
            if (xItem > (plotterFullWidth - 150))
            {
                xItem = plotterFullWidth - 150;
            }

            plotterMenu.Margin = new Thickness(xItem, itemHeight, 0, 0);
            plotterMenu.Visibility = Visibility.Visible;
            
        }

        /// <summary>
        /// Removes the element c from mainGrid and hides every menu. isColorHighLightDone is set
        /// before resetChColor because that method clears the clock highlight only when this flag
        /// is true.
        /// </summary>
        private void clearScreen()
        {
            hideOptionMenu();
            mainGrid.Children.Remove(c);
            EditorchOptionMenu.Visibility = Visibility.Hidden;
            chOptionMenu.Visibility = Visibility.Hidden;
            dataFormatMenu.Visibility = Visibility.Hidden;
            columnMenu.Visibility = Visibility.Hidden;
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
            isColorHighLightDone = true;
            resetChColor();
            colorIsDone = true;            
        }

        /// <summary>
        /// clockColorChange is cleared only after highlighting has been marked done.
        /// </summary>
        private void resetChColor()
        {
            if (isColorHighLightDone == true)
            {
                clockColorChange = false;
            }
        }

        /// <summary>
        /// Sets the clock color and the components of every list item in both the redColor and redC
        /// array sets to pure green (0, 255, 0).
        /// </summary>
        private void resetColors()
        {
            redColorClock = 0;
            greenColorClock = 255;
            blueColorClock = 0;
            for (int i = 0; i < maxNumberOfItemsInTheListBox; i++)
            {
                redColor[i] = 0;
                greenColor[i] = 255;
                blueColor[i] = 0;

                redC[i] = 0;
                greenC[i] = 255;
                blueC[i] = 0;

            }

        }
        private void textBoxOriginalName_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void textBoxOriginalName_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        #endregion
        #region onClicks

        #region helpClick
        private void buttonHelp_Click(object sender, RoutedEventArgs e)
        {
            
            // Opens a separate WebBrowser window and records in the static
            // Oscilloscope.webIsActive that it is active.
            Window webBrowser = new WebBrowser();
            webBrowser.Show();
            Oscilloscope.webIsActive = true;
        }

        #endregion

        #region persistClick
        /// <summary>
        /// Toggles the persistence display and redraws. The click is ignored while the state list
        /// is shown.
        /// </summary>
        private void buttonPersist_Click(object sender, RoutedEventArgs e)
        {
            if (!showStateList)
            {
                historyLogic = !historyLogic;
                getSetUp();
            }
            

        }
        #endregion

        #region printClicks
        /// <summary>
        /// Renders the whole window at 96 DPI into a bitmap the size of its actual width and
        /// height, then encodes it in the format chosen by the file extension. Any failure,
        /// including a file I/O error, is reported in a message box.
        /// </summary>
        private void buttonSavePlot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveFileDialog saveFileDialogMain = new SaveFileDialog();
                // The dialog starts in a subfolder of the user's Documents folder.
                saveFileDialogMain.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                saveFileDialogMain.FileName = "MixedSignalPlot";
                saveFileDialogMain.DefaultExt = ".bmp";
                saveFileDialogMain.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";


                Nullable<bool> result = saveFileDialogMain.ShowDialog();
                string filename;
                // Process save file dialog box results
                if (result == true)
                {
                    int height = (int)this.ActualHeight;
                    int width = (int)this.ActualWidth;
                    RenderTargetBitmap rtb = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render(this);

                    filename = saveFileDialogMain.FileName;
                    // The extension is lower-cased so that names such as "Plot.PNG" still match an
                    // encoder.
                    string extension = System.IO.Path.GetExtension(saveFileDialogMain.FileName).ToLower();
                    BitmapEncoder encoder;
                    if (extension == ".bmp")
                    {
                        encoder = new BmpBitmapEncoder();
                    }
                    else if (extension == ".gif")
                    {
                        encoder = new GifBitmapEncoder();
                    }
                    else if (extension == ".png")
                    {
                        encoder = new PngBitmapEncoder();

                    }
                    else if (extension == ".jpg")
                    {
                        encoder = new JpegBitmapEncoder();
                    }
                    else
                    {
                        // An extension outside the four supported ones ends the method without
                        // writing a file.
                        return;
                    }
                    encoder.Frames.Add(BitmapFrame.Create(rtb));

                    // File.Create overwrites any existing file with the same name.
                    using (Stream stm = File.Create(filename))
                    {
                        encoder.Save(stm);
                    }


                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Title);
            }
        }

        /// <summary>
        /// Opens the chosen image with the shell's default application through UseShellExecute. The
        /// image is not loaded into this window.
        /// </summary>
        private void buttonRecallPlot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog saveFileDialog = new OpenFileDialog();
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                saveFileDialog.FileName = "MixedSignalPlot";
                saveFileDialog.DefaultExt = ".bmp";
                saveFileDialog.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";


                Nullable<bool> result = saveFileDialog.ShowDialog();
                string fileName;
                if (result == true)
                {
                    fileName = saveFileDialog.FileName;
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fileName) { UseShellExecute = true });

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Title);
            }
        }
        /// <summary>
        /// Renders the window to a bitmap and draws it into a rectangle that is the printer's full
        /// imageable width and 56/99 of its imageable height, so the aspect ratio follows the page
        /// and not the window. For example, an imageable height of 990 gives a height of 560.
        /// </summary>
        private void buttonPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PrintDialog printDialog = new PrintDialog();
                if (printDialog.ShowDialog() == true)
                {
                    PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
                    double scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / this.ActualWidth, capabilities.PageImageableArea.ExtentHeight / this.ActualHeight);
                    Size sizePrint = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight * 56.0 / 99.0);

                    RenderTargetBitmap rtb = new RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render(this);
                    DrawingVisual dv = new DrawingVisual();
                    DrawingContext dc = dv.RenderOpen();
                    dc.DrawImage(rtb, new Rect(sizePrint));
                    // The drawing context must be closed before PrintVisual so that the image is
                    // committed to the visual.
                    dc.Close(); 
                    printDialog.PrintVisual(dv, "MixedSignalPlot " );
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Title);
            }
        }
        #endregion

        #region synchAsynchClick
        /// <summary>
        /// Acts only when switching from asynchronous mode. Setting the external rate box to "NA"
        /// raises its TextChanged event if the text changes. Because synchronizedSampling is
        /// already true at that point, getExternalClockRate runs and takes its unknown-rate branch
        /// before reset.
        /// </summary>
        private void buttonSynchronized_Click(object sender, RoutedEventArgs e)
        {
            if (synchronizedSampling == false)
            {
                synchronizedSampling = true;

                this.textBoxExternalClockrate.Text = "NA";
                clockRateIsNotKnown = true;
                doNotChangeTheSynchStatus = true;
                reset();
            }
        }

        /// <summary>
        /// Unlike the synchronized button, this handler always runs, clearing the synchronized and
        /// unknown-rate flags before reset.
        /// </summary>
        private void buttonAsynchronized_Click(object sender, RoutedEventArgs e)
        {

            doNotChangeTheSynchStatus = false;
            synchronizedSampling = false;

            clockRateIsNotKnown = false;
            reset();

        }
        #endregion
        #region singleClick
        private void buttonSingle_Click(object sender, RoutedEventArgs e)
        {
            // single, normal and auto are kept exclusive, so picking one clears the other two
            // before the redraw.
            single = true;
            normal = false;
            auto = false;
            getSetUp();

        }
        #endregion
        #region normalClick
        private void buttonNormal_Click(object sender, RoutedEventArgs e)
        {
            normal = true;
            single = false;
            auto = false;
            getSetUp();
        }
        #endregion

        #region getTrigger
        private void getTrigger()
        {

        }


        #endregion
        #region clockrateBox
        /// <summary>
        /// Validates on every edit. Because clockRateIsPressed is false here, a bad value only
        /// turns the text red, with no dialog.
        /// </summary>
        private void textBoxClockrate_TextChanged(object sender, TextChangedEventArgs e)
        {
            getClockRate();
        }

        private void textBoxClockrate_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                clockRateIsPressed = true;
                getClockRate();
                clockRateIsPressed = false;
            }
        }

        private void getClockRate()
        {
            try
            {
                double myclockRate = Convert.ToDouble(this.textBoxClockrate.Text);

                if (myclockRate >= minClockRate && myclockRate <= maxClockThreshold)
                {
                    this.textBoxClockrate.Foreground = Brushes.Black;
                    clockRate = myclockRate;

                    getSetUp();
                    // The span and offset are reset after getSetUp, so the new rate always starts
                    // from a full-buffer view at offset 0.
                    memorySpan = memory;
                    memoryOffset = 0;
                    contract();

                }
                else
                {
                    this.textBoxClockrate.Foreground = Brushes.Red;

                    if (clockRateIsPressed)
                    {
                        // The limits are shown divided by 1000 and 1000000 to express them in kHz
                        // and MHz.
                        MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate / 1000) + " KHz " + " and " + Convert.ToString(maxClockThreshold / 1000000) + " MHz", Title);
                        // Writing the previous rate back raises TextChanged again, which
                        // re-validates the old value and restores the black text.
                        this.textBoxClockrate.Text = Convert.ToString(clockRate);
                    }

                }

            }

            catch (Exception)
            {
                // Parse failures, such as empty or non-numeric text, land here, and the dialog
                // shows the limits in raw Hz.
                this.textBoxClockrate.Foreground = Brushes.Red;
                if (clockRateIsPressed)
                {
                    MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate) + " and " + Convert.ToString(maxClockThreshold), Title);
                }
            }
        }
        #endregion
        #region externalClockrateBox

        private void textBoxExternalClockrate_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The external rate box is only validated while synchronized sampling is on.
            if (synchronizedSampling)
            {
                getExternalClockRate();
            }
        }

        private void textBoxExternalClockrate_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                externalClockRateIsPressed = true;
                getExternalClockRate();
                externalClockRateIsPressed = false;
            }
        }

        /// <summary>
        /// An empty box, "NA" or "na" marks the rate as unknown and sets clockRate to 1000.
        /// Otherwise the text is range-checked like the internal clock box, and a value in range
        /// becomes clockRate, followed by a redraw and a full-buffer view.
        /// </summary>
        private void getExternalClockRate()
        {
            try
            {
                if (this.textBoxExternalClockrate.Text == "" || this.textBoxExternalClockrate.Text == "NA" || this.textBoxExternalClockrate.Text == "na")
                {
                    clockRateIsNotKnown = true;
                    clockRate = 1000;
                    getSetUp();

                    memorySpan = memory;
                    memoryOffset = 0;
                    contract();

                }
                else
                {
                    // The unknown-rate flag is cleared before parsing, so text that fails to parse
                    // leaves it false.
                    clockRateIsNotKnown = false;

                    double myExternalclockRate = Convert.ToDouble(this.textBoxExternalClockrate.Text);

                    if (myExternalclockRate >= minClockRate && myExternalclockRate <= maxClockThreshold)
                    {
                        this.textBoxExternalClockrate.Foreground = Brushes.Black;

                        clockRate = myExternalclockRate;                            

                        getSetUp();

                        memorySpan = memory;
                        memoryOffset = 0;
                        contract();


                    }
                    else
                    {
                        this.textBoxExternalClockrate.Foreground = Brushes.Red;

                        if (externalClockRateIsPressed)
                        {
                            MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate) + " and " + Convert.ToString(maxClockThreshold), Title);
                            // Resetting the box to "NA" raises TextChanged, which returns to the
                            // unknown-rate branch above.
                            this.textBoxExternalClockrate.Text = "NA";
                        }



                    }

                }                    
            }

            catch (Exception)
            {
                this.textBoxExternalClockrate.Foreground = Brushes.Red;
                if (externalClockRateIsPressed)
                {
                    MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate) + " and " + Convert.ToString(maxClockThreshold), Title);
                }
            }


        }
        #endregion
        #endregion

        #region refreshedtriggerPulsewidthMeasurementSpan
        private void labelMemory_MouseEnter(object sender, MouseEventArgs e)
        {
            // Shows a hand cursor over the memory label to indicate that it can be dragged.
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void labelMemory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            // Ends a drag in the memory label. It stores the release X, clears the drag delta and
            // every moving flag, and saves the current normalized trigger and ref positions as the
            // starting points for the next drag.
            finalpositionAtTheclickOfMouseleftButtonInTheBufferLabel = (int)(e.GetPosition(null).X);
            bufferLabelMouseMovementdelta = 0;
            mouseInTheBufferLabelIsPressedDown = false;
            movingMiniTriggeringLine = false;
            movingMiniRefLine = false;
            minimemoryIsMoving = false;
            startingTriggerPositionNormalized = triggerPositionInTheMemoryNormalized;
            startingRefPositionNormalized = refPositionInTheMemoryNormalized;

        }

        private void labelMemory_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the label cancels the press, the trigger-line drag and the delta, but not
            // movingMiniRefLine or minimemoryIsMoving.
            Mouse.OverrideCursor = Cursors.Arrow;
            mouseInTheBufferLabelIsPressedDown = false;
            movingMiniTriggeringLine = false;
            bufferLabelMouseMovementdelta = 0;

        }

        private void labelMemory_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records memoryOffset and the X position at the press so that later movement can be
            // measured from them.
            timeOriginAtTheClickOfTheMouseLeftButton = memoryOffset;
            initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel = (int)(e.GetPosition(null).X);
            // A press within 10 pixels of the mini trigger line grabs that line. Otherwise, a
            // press within 10 pixels of the mini ref line grabs the ref line. When both lines are
            // that close, the trigger line wins.
            if ((Math.Abs(borderMiniTriggerHorzitontalPosition - initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel)) < 10)
            {
                movingMiniTriggeringLine = true;
                movingMiniRefLine = false;

            }
            else
            {
                movingMiniTriggeringLine = false;
                if ((Math.Abs(borderMiniRefHorzitontalPosition - initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel)) < 10)
                {
                    movingMiniRefLine = true;
                }
                else
                {
                    movingMiniRefLine = false;
                }
            }
            mouseInTheBufferLabelIsPressedDown = true;
        }

        private void labelMemory_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseInTheBufferLabelIsPressedDown)
            {


                double labelWidth = this.labelMemory.Width;


                // The delta is the start X minus the current X as a fraction of the label width,
                // so it is positive when dragging left. For example, a start of 300, a current X
                // of 250 and a width of 500 give 0.1.
                bufferLabelMouseMovementdelta = initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel - e.GetPosition(null).X;
                bufferLabelMouseMovementdelta = bufferLabelMouseMovementdelta / labelWidth;
            }


        }

        #endregion
        #region resetMixedSignalNames


        /// <summary>
        /// Restores defaults for every channel, group and list position. Channels get the names
        /// Data1.. and CH1.. and a trigger pattern of "X". Groups are unbuilt, shown in binary
        /// only, and get protocol defaults such as 4 SPI bits and 9600 baud. The method then clears
        /// the list items, resets for the channel count and scrolls the list boxes to the top.
        /// </summary>
        private void resetSignalsAndgroupsNames()
        {
            chTitle = contractSign;
            for (int i = 0; i < maxNumberOfItemsInTheListBox; i++)
            {
                plotterList[i] = 0;
            }
            for (int i = 0; i < maxNumberOfChannels; i++)
            {
                modifiedChannelNames[i] = "Data" + Convert.ToString(i + 1);
                addSignal[i] = false;
                removeSignal[i] = false;

                channelNames[i] = "CH" + Convert.ToString(i + 1);
                triggerPatternA[i] = "X";
                triggerPatternEdgeA[i] = "";
            }
            for (int i = 0; i < maxNumberOfGroups; i++)
            {
                removeGroup[i] = false;
                addGroup[i] = false;

                isTheGroupDisPlayed[i] = false;
                protocolCode[i] = 0;
                SPINumberOfBitsToDecode[i] = 4;
                SPIStartAtClockEdgeToDecode[i] = 0;
                SPIClockCyclesBetweenWords[i] = 0;
                isTheGroupAProtocol[i] = false;
                isSPIChipSelectActiveHigh[i] = false;
                isSPIMSBIstransferedFirst[i] = true;
                isSPIModeRisingClock[i] = true;
                isProtocolSynchedWithEnable[i] = true;
                I2CdecodeCommandBytes[i] = true;
                SIMConventionIsDirect[i] = true;
                SIMReportParityErrors[i] = true;
                SIMGuardTimeIsOneBit[i] = true;
                SIMBaudRate[i] = 9600;
                oneWireDataTransferRateIsStandard[i] = true;

                isTheGroupBuilt[i] = false;
                isGroupDisplayedInAnalogFormat[i] = false;
                isGroupDisplayedInHexFormat[i] = false;
                isGroupDisplayedInDecimalFormat[i] = false;
                isGroupDisplayedIn2sComplementFormat[i] = false;
                isGroupDisplayedInASCIIFormat[i] = false;
                isGroupDisplayedInOctalFormat[i] = false;
                isGroupDisplayedInHTMLFormat[i] = false;
                isGroupDisplayedInBinaryFormat[i] = true;
                isMsbMsb[i] = true;

            }

            for (int i = 0; i < maxNumberOfItemsInTheListBox; i++)
            {
                // The identity mapping makes list position i show entry i. Values at or above
                // maxNumberOfChannels are read elsewhere in this window as groups.
                inThisPositionIs[i] = i;
                itemSize[i] = defaultListBoxHeight;
                dimColorChange[i] = false;
            }
            for (int i = 0; i < maxNumberOfGroups; i++)
            {
                defaultGroupNames[i] = "Group" + Convert.ToString(i + 1);                
                groupNames[i] = "";

                numberOfelementsInTheGroup[i] = 0;
                groupIsAddedToThePlotterWindow[i] = false;                
            }
            // -1 marks that no channel move is pending.
            indexOfChannelToBeMoved = -1;
            indexOfDestinationOfChannelToBeMoved = -1;
            numberOfItemsInTheListBox = 0;
            removeListBoxItems();
            resetForThechangeInTheNumberOfChannels();
            resetListBoxesOffset();

        }        
        #endregion

        #region alignListBoxes
        /// <summary>
        /// Scrolls the inner ScrollViewer of each of the ten list boxes to the top. ScrollViewer
        /// clamps offsets below zero, so -1 lands at 0.
        /// </summary>
        private void resetListBoxesOffset()
        {

            ScrollViewer sv = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            sv.ScrollToVerticalOffset(-1);

             sv = GetDescendantByType(listBoxChannelNames, typeof(ScrollViewer)) as ScrollViewer;
            sv.ScrollToVerticalOffset(-1);

             sv = GetDescendantByType(listBoxChannelStatus, typeof(ScrollViewer)) as ScrollViewer;
            sv.ScrollToVerticalOffset(-1);

             sv = GetDescendantByType(listBoxChannelTriggerPatternA, typeof(ScrollViewer)) as ScrollViewer;
            sv.ScrollToVerticalOffset(-1);

            sv = GetDescendantByType(listBoxChannelTriggerPatternEdgeA, typeof(ScrollViewer)) as ScrollViewer;
            sv.ScrollToVerticalOffset(-1);

            sv = GetDescendantByType(listBoxValueAtRef, typeof(ScrollViewer)) as ScrollViewer;
            sv.ScrollToVerticalOffset(-1);

            sv = GetDescendantByType(listBoxValueAtTrigger, typeof(ScrollViewer)) as ScrollViewer;
            sv.ScrollToVerticalOffset(-1);

            sv = GetDescendantByType(listBoxValueAtT1, typeof(ScrollViewer)) as ScrollViewer;
            sv.ScrollToVerticalOffset(-1);

            sv = GetDescendantByType(listBoxValueAtT2, typeof(ScrollViewer)) as ScrollViewer;
            sv.ScrollToVerticalOffset(-1);

            sv = GetDescendantByType(listBoxAtTheRight, typeof(ScrollViewer)) as ScrollViewer;
            sv.ScrollToVerticalOffset(-1);

            
        }

        /// <summary>
        /// Copies the vertical offset of _listboxScrollViewer, the box that just scrolled, to all
        /// ten list boxes including itself, so their rows stay lined up. The offset is also stored
        /// in scrollerOffset.
        /// </summary>
        private void alignListBoxes()
        {
            ScrollViewer sv = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            sv.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

             sv = GetDescendantByType(listBoxChannelNames, typeof(ScrollViewer)) as ScrollViewer;
            sv.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

             sv = GetDescendantByType(listBoxChannelStatus, typeof(ScrollViewer)) as ScrollViewer;
             sv.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

             sv = GetDescendantByType(listBoxChannelTriggerPatternA, typeof(ScrollViewer)) as ScrollViewer;
             sv.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

             sv = GetDescendantByType(listBoxChannelTriggerPatternEdgeA, typeof(ScrollViewer)) as ScrollViewer;
             sv.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

             sv = GetDescendantByType(listBoxValueAtRef, typeof(ScrollViewer)) as ScrollViewer;
             sv.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

             sv = GetDescendantByType(listBoxValueAtTrigger, typeof(ScrollViewer)) as ScrollViewer;
             sv.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

             sv = GetDescendantByType(listBoxValueAtT1, typeof(ScrollViewer)) as ScrollViewer;
            sv.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

             sv = GetDescendantByType(listBoxValueAtT2, typeof(ScrollViewer)) as ScrollViewer;
             sv.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

             sv = GetDescendantByType(listBoxAtTheRight, typeof(ScrollViewer)) as ScrollViewer;
             sv.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            scrollerOffset = _listboxScrollViewer.VerticalOffset;

        }

        /// <summary>
        /// Searches the visual tree depth-first and returns the first element whose exact runtime
        /// type equals type, so subclasses do not match. It returns null if no element matches.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null)
            {
                return null;
            }
            if (element.GetType() == type)
            {
                return element;
            }
            Visual foundElement = null;
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                {
                    break;
                }
            }
            return foundElement;
        }

        private void listBoxChannels_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Each of the three scroll handlers makes its own box the source of the offset before
            // aligning the rest to it.
            _listboxScrollViewer = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }

        private void listBoxChannelNames_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only the names box records the size of each vertical scroll change.
            verticalDeltaFromDefault = e.VerticalChange;
            _listboxScrollViewer = GetDescendantByType(listBoxChannelNames, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }

        private void listBoxChannelStatus_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxChannelStatus, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        #endregion

    }
}
