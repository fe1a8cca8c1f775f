/*
 * Handles the menu, button and column-heading events of the mixed-signal window, and saves its
 * settings to a text file. Most handlers only set or toggle shared boolean fields (marker flags,
 * column flags, display mode) and then call getSetUp, so every flag is changed before that call.
 * Navigation handlers instead move memoryOffset within the capture memory and then call getLabels.
 * Right-clicking a column heading stores a code in columnSelection and shows
 * removeAndAddColumnsMenu near the pointer, and removeTheColumn_Click later reads that code to
 * choose which column flag to clear. saveSettings_Click writes scalars, per-item, per-channel and
 * per-group arrays and both logic sample buffers at fixed line positions, one value per line.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for MixedSignal.xaml
    /// </summary>
    public partial class mixedSignal : Window
    {
        /// <summary>
        /// Turns on the markers together with the V1 column and leaves signal-only mode, calling
        /// getSetUp last so it runs with the new flags; the column is removed again through
        /// removeTheColumn_Click under columnSelection 7.
        /// </summary>
        private void menuMarker1_Click(object sender, RoutedEventArgs e)
        {
            addMarkers = true;
            v1ColumnIsAdded = true;
            signalColumnOnly = false;
            getSetUp();
        }

        /// <summary>
        /// Same as the marker 1 handler but for the V2 column; removeTheColumn_Click clears it
        /// under columnSelection 8, which also clears addMarkers.
        /// </summary>
        private void menuMarker2_Click(object sender, RoutedEventArgs e)
        {
            addMarkers = true;
            v2ColumnIsAdded = true;
            signalColumnOnly = false;
            getSetUp();
        }

        /// <summary>
        /// Adds the channel status column; it is removed under columnSelection 2.
        /// </summary>
        private void menuChStatus_Click(object sender, RoutedEventArgs e)
        {
            signalColumnOnly = false;
            chStatusColumnAdded = true;
            getSetUp();
        }

        private void menuEdge_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Adds the trigger pattern A column; it is removed under columnSelection 3.
        /// </summary>
        private void menuPatternA_Click(object sender, RoutedEventArgs e)
        {
            signalColumnOnly = false;
            triggerPatternAColumnAdded = true;
            getSetUp();
        }

        private void menuPatternB_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Makes sure the trigger marker is on, calls getSetUp, then moves the view so
        /// memoryPreTriggerFill sits in the middle of the visible span.
        /// </summary>
        private void goToTrigger_Click(object sender, RoutedEventArgs e)
        {
            if (!addTriggerMarker)
            {
                addTriggerMarker = true;
            }
            getSetUp();
            // Subtracting half the span centres the point. Example: memoryPreTriggerFill 1000 and
            // memorySpan 400 give an offset of 800, so samples 800 to 1200 are shown with 1000 in
            // the middle.
            memoryOffset = memoryPreTriggerFill - (memorySpan / 2);
            // Near the start of memory the centred window would begin before sample 0 (100 - 200 =
            // -100), so the offset is clamped to 0 and the point then appears left of centre; only
            // the lower bound is clamped here.
            if (memoryOffset < 0) memoryOffset = 0;
            // getLabels is called after the offset has been set so that it works from the new
            // offset.
            getLabels();


        }

        /// <summary>
        /// Adds the trigger edge A column; it is removed under columnSelection 4.
        /// </summary>
        private void menuTriggerEdgeA_Click(object sender, RoutedEventArgs e)
        {
            signalColumnOnly = false;
            triggerPatternEdgeAColumnAdded = true;
            getSetUp();
        }

        private void menuTriggerEdgeB_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Toggles between time and sample display; menuShowTime_Click and menuShowsamples_Click
        /// set the same flag to a fixed value instead.
        /// </summary>
        private void buttonSamplesOrTime_Click(object sender, RoutedEventArgs e)
        {
            showTime = !showTime;
            getSetUp();
        }

        /// <summary>
        /// Right-clicking a column heading records which column was hit and opens the remove/add
        /// menu at the pointer. The heading handlers that follow differ only in the code they store
        /// in columnSelection: 0 here, then 2 through 8. removeTheColumn_Click reads that code.
        /// </summary>
        private void labelClockChannelHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            columnSelection = 0;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            // The position is taken relative to the window root. The margin ends up 4 px left of
            // the pointer (minus 14, plus 10) and 44 px above it. Example: a click at (200, 300)
            // gives a left/top margin of (196, 256). mousePositionY is stored in a field, while
            // the X value stays local.
            mousePositionY = (e.GetPosition(null).Y) - 44;
            double mousePositionX = (e.GetPosition(null).X) - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        private void labelClockStatusHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Code 2 selects the channel status column.
            columnSelection = 2;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = (e.GetPosition(null).Y) - 44;
            double mousePositionX = (e.GetPosition(null).X) - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);

        }

        private void labelClockTriggerPatternAHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Code 3 selects the trigger pattern A column.
            columnSelection = 3;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = (e.GetPosition(null).Y) - 44;
            double mousePositionX = (e.GetPosition(null).X) - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);

        }

        private void labelClockTriggerPatternEdgeAHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Code 4 selects the trigger edge A column.
            columnSelection = 4;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = (e.GetPosition(null).Y) - 44;
            double mousePositionX = (e.GetPosition(null).X) - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);

        }

        private void labelClockValueAtRefHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Code 5 selects the value-at-reference column, which is removed together with the
            // reference marker.
            columnSelection = 5;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = (e.GetPosition(null).Y) - 44;
            double mousePositionX = (e.GetPosition(null).X) - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);

        }

        private void labelClockValueAtTriggerHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Code 6 has no matching case in removeTheColumn_Click, so choosing remove for this
            // heading changes no flag and only calls getSetUp.
            columnSelection = 6;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = (e.GetPosition(null).Y) - 44;
            double mousePositionX = (e.GetPosition(null).X) - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);

        }

        private void labelClockValueAtT1Heading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Code 7 selects the V1 column.
            columnSelection = 7;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = (e.GetPosition(null).Y) - 44;
            double mousePositionX = (e.GetPosition(null).X) - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);

        }

        private void labelClockValueAtT2Heading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Code 8 selects the V2 column.
            columnSelection = 8;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = (e.GetPosition(null).Y) - 44;
            double mousePositionX = (e.GetPosition(null).X) - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);

        }

        /// <summary>
        /// Clears the column flag picked by the last heading right-click, then calls getSetUp.
        /// Codes without a case (1 and 6) leave every flag unchanged.
        /// </summary>
        private void removeTheColumn_Click(object sender, RoutedEventArgs e)
        {
            switch (columnSelection)
            {
                case 0:
                    chIdColumnAdded = false;
                    break;
                case 2:
                    chStatusColumnAdded = false;
                    break;
                case 3:
                    triggerPatternAColumnAdded = false;
                    break;
                case 4:
                    triggerPatternEdgeAColumnAdded = false;
                    break;
                case 5:
                    // Removing the value-at-reference column also turns the reference marker off.
                    markerRefColumnIsAdded = false; addRefMarker = false;
                    break;
                case 7:
                    // addMarkers is shared by the V1 and V2 columns. Removing either one therefore
                    // clears it for both, while the other column's own flag stays set.
                    v1ColumnIsAdded = false; addMarkers = false;
                    break;
                case 8:
                    v2ColumnIsAdded = false; addMarkers = false;
                    break;
            }
            getSetUp();
        }

        /// <summary>
        /// Swaps the context menu for columnMenu so that only one of the two is visible.
        /// </summary>
        private void addExtraColumns_Click(object sender, RoutedEventArgs e)
        {
            columnMenu.Visibility = Visibility.Visible;
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// The menu hides as soon as the pointer leaves it, so it closes without a click elsewhere.
        /// </summary>
        private void removeAndAddColumnsMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
        }

        private void MenuMarkerA_Click(object sender, RoutedEventArgs e)
        {
            addMarkerLine();
        }

        /// <summary>
        /// Turns on the reference marker and its value column together. This differs from
        /// MenuMarkerRef_Click, which shows the marker without the column.
        /// </summary>
        void addMarkerLine()
        {

            markerRefColumnIsAdded = true;

            addRefMarker = true;
            signalColumnOnly = false;

            getSetUp();
        }

        private void plotterMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            plotterMenu.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Toggles the trigger marker; the go-to-trigger handlers only ever turn it on.
        /// </summary>
        private void menuTrigMarker_Click(object sender, RoutedEventArgs e)
        {
            if (!addTriggerMarker)
            {
                addTriggerMarker = true;

            }
            else
            {
                addTriggerMarker = false;

            }
            getSetUp();
        }

        /// <summary>
        /// Toggles the reference marker. Turning it on clears markerRefColumnIsAdded, so the marker
        /// line appears without its value column. Turning it off calls getPlotterResizingSetUp
        /// before getSetUp and leaves the column flag as it was.
        /// </summary>
        private void MenuMarkerRef_Click(object sender, RoutedEventArgs e)
        {
            if (!addRefMarker)
            {
                markerRefColumnIsAdded = false;
                addRefMarker = true;
                
            }
            else
            {
                addRefMarker = false;
                getPlotterResizingSetUp();
            }
            getSetUp();
        }

        /// <summary>
        /// Toggles addMarkers only; v1ColumnIsAdded and v2ColumnIsAdded keep their values.
        /// </summary>
        private void menuMarkers1and2_Click(object sender, RoutedEventArgs e)
        {
            if (!addMarkers)
            {
                addMarkers = true;

            }
            else
            {
                addMarkers = false;

            }
            getSetUp();
        }

        /// <summary>
        /// Toggles between the state list and the waveform view; buttonHome_Click does nothing
        /// while the state list is shown.
        /// </summary>
        private void buttonStateWaveform_Click(object sender, RoutedEventArgs e)
        {
            showStateList = !showStateList;
            getSetUp();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // Runs the plotter resizing set-up without changing any flag.
            getPlotterResizingSetUp();
        }

        private void mixedSignal_Loaded(object sender, RoutedEventArgs e)
        {
            forSomeReason();
        }
        void forSomeReason()
        {
            //Heads up! the next instructions try to correct
            //what seems to be a problem with the format render first
            //time the storage oscilloscope windows open.
            //Solution is to turn on and off addMarkers.
            addMarkers = true;
            v1ColumnIsAdded = true;
            getSetUp();
            // Both flags end up false whatever they were before loading, so the window always
            // opens without markers or the V1 column.
            addMarkers = false;
            v1ColumnIsAdded = false;
            getSetUp();
        }

        private void menuShowTime_Click(object sender, RoutedEventArgs e)
        {
            showTime = true;
            getSetUp();
        }

        private void menuShowsamples_Click(object sender, RoutedEventArgs e)
        {
            showTime = false;
            getSetUp();
        }

        /// <summary>
        /// Performs the same steps and arithmetic as goToTrigger_Click for a second control.
        /// </summary>
        private void goTTrigger_Click(object sender, RoutedEventArgs e)
        {
            if (!addTriggerMarker)
            {
                addTriggerMarker = true;
            }
            getSetUp();
            memoryOffset = memoryPreTriggerFill - (memorySpan / 2);
            if (memoryOffset < 0) memoryOffset = 0;
            getLabels();


        }

        /// <summary>
        /// Centres the view on the reference line, just as the trigger handlers do for the trigger,
        /// with the same clamp at 0. If the reference marker was off it is turned on without its
        /// column. Unlike the trigger handlers, getSetUp is not called here, only getLabels.
        /// </summary>
        private void goToReference_Click(object sender, RoutedEventArgs e)
        {
            if (!addRefMarker)
            {

                markerRefColumnIsAdded = false;
                addRefMarker = true;
               

              
            }
            // Example: memoryLocationOfRefLine 2500 and memorySpan 1000 give an offset of 2000,
            // showing 2000 to 3000.
            memoryOffset = memoryLocationOfRefLine - (memorySpan / 2);
            if (memoryOffset < 0) memoryOffset = 0;
            getLabels();

        }

        private void buttonGoToThebeginningOfTheMemory_Click(object sender, RoutedEventArgs e)
        {
            memoryOffset = 0;
            getLabels();
        }

        private void buttonGoToTheEndOfTheMemory_Click(object sender, RoutedEventArgs e)
        {
            // Moves the window so its last visible sample is the last one in memory. Example:
            // memory 4096 and memorySpan 512 give an offset of 3584, showing 3584 to 4095.
            memoryOffset = memory - memorySpan;
            getLabels();
        }

        private void buttonHome_Click(object sender, RoutedEventArgs e)
        {
            // Home resets the zoom so the whole memory is visible (factor 1, offset 0, span equal
            // to memory), but only in waveform view.
            if (!showStateList)
            {
                logicZoomFactor = 1;
                memoryOffset = 0;
                memorySpan = memory;
                getLabels();
            }
        }

        private void buttonAuto_Click(object sender, RoutedEventArgs e)
        {
            // Selects auto mode and clears single and normal, so only one of the three mode flags
            // is set.
            single = false;
            normal = false;
            auto = true;
            getSetUp();
        }


       
        /// <summary>
        /// Asks for a file name, then writes the window's settings and captured logic data one
        /// value per line. No keys are written, so a value's meaning is its line position: each
        /// block starts where the previous one ended. Any exception from the dialog, from building
        /// the array or from writing is shown in a message box. Because the file is written in a
        /// single call at the end, a failure while filling the array writes nothing.
        /// </summary>
        private void saveSettings_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                SaveFileDialog saveDialog = new SaveFileDialog();
                // The default folder is a subfolder of the user's documents folder.
                saveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                saveDialog.Filter = "(*.txt)|*.txt";
                saveDialog.FileName = "MixedSignalSettings.txt";
                saveDialog.DefaultExt = ".txt";
                // ShowDialog returns a nullable bool. Comparing it with true means both cancelling
                // and closing the dialog skip saving.
                if (saveDialog.ShowDialog() == true)
                {
                    // Array length must equal the sum of every block written below: 45 scalar
                    // slots, 5 per-list-item arrays, 6 per-channel arrays, per group 28 flag
                    // arrays plus the two group-by-channel tables, and two logic sample arrays of
                    // adjustedMemorySizeForTriggering each. Adding or removing a block without
                    // changing this sum shifts every later index or overruns the array.
                    string[] lines = new string[45 + (maxNumberOfItemsInTheListBox * 5) + (maxNumberOfChannels * 6) + (maxNumberOfGroups * (28 + (maxNumberOfChannels * 2))) + (adjustedMemorySizeForTriggering * 2)];
                    string path = saveDialog.FileName;
                    // Slots 0 to 39 hold scalars from this window and from mixedSignalPlotter,
                    // mixedSignalMouse, Oscilloscope and mixedSignalStateList, each written as
                    // text by Convert.ToString.
                    lines[0] = Convert.ToString(clockRate);
                    lines[1] = Convert.ToString(clockPeriod);
                    lines[2] = Convert.ToString(synchronizedSampling);
                    lines[3] = Convert.ToString(clockRateIsNotKnown);
                    lines[4] = Convert.ToString(mixedSignalPlotter.triggerIsFound);
                    lines[5] = Convert.ToString(memoryOffset);
                    lines[6] = Convert.ToString(memorySpan);
                    lines[7] = Convert.ToString(numberOfBuiltGroups);
                    lines[8] = Convert.ToString(showStateList);
                    lines[9] = Convert.ToString(isDCcoupled);
                    lines[10] = Convert.ToString(mixedSignalMouse.offset);
                    lines[11] = Convert.ToString(showTime);
                    lines[12] = Convert.ToString(normal);
                    lines[13] = Convert.ToString(single);
                    lines[14] = Convert.ToString(auto);
                    lines[15] = Convert.ToString(externalCk);
                    lines[16] = Convert.ToString(Oscilloscope.ch2VDivIndex);
                    lines[17] = Convert.ToString(mixedSignalMouse.ch2PreviousMousePosition);
                    lines[18] = Convert.ToString(is10X);
                    lines[19] = Convert.ToString(addMarkers);
                    lines[20] = Convert.ToString(addRefMarker);
                    lines[21] = Convert.ToString(addTriggerMarker);
                    lines[22] = Convert.ToString(logicStop);
                    lines[23] = Convert.ToString(previousSynchronizedSampling);
                    lines[24] = Convert.ToString(signalColumnOnly);
                    lines[25] = Convert.ToString(chIdColumnAdded);
                    lines[26] = Convert.ToString(chStatusColumnAdded);
                    lines[27] = Convert.ToString(triggerPatternAColumnAdded);
                    lines[28] = Convert.ToString(triggerPatternEdgeAColumnAdded);
                    lines[29] = Convert.ToString(v1ColumnIsAdded);
                    lines[30] = Convert.ToString(markerRefColumnIsAdded);
                    lines[31] = Convert.ToString(historyLogic);
                    lines[32] = Convert.ToString(comboBoxLogic.SelectedIndex);
                    lines[33] = Convert.ToString(startingRefPositionNormalized);
                    lines[34] = Convert.ToString(refPositionInTheMemoryNormalized);
                    lines[35] = Convert.ToString(triggerPositionInTheMemoryNormalized);
                    lines[36] = Convert.ToString(memoryPreMarkerA);
                    lines[37] = Convert.ToString(mixedSignalStateList.referenceIsTrigger);
                    lines[38] = Convert.ToString(numberOfItemsInTheListBox);
                    lines[39] = Convert.ToString(scrollerOffset);
                    // Slots 40 to 44 are written as empty lines so the array blocks still start at
                    // index 45.
                    lines[40] = "";
                    lines[41] = "";
                    lines[42] = "";
                    lines[43] = "";
                    lines[44] = "";
                   
                    // The five per-list-item arrays follow back to back. Example with
                    // maxNumberOfItemsInTheListBox 10: itemSize fills 45–54, inThisPositionIs
                    // 55–64, redC 65–74, greenC 75–84 and blueC 85–94.
                    for (int i = 45; i < 45 + maxNumberOfItemsInTheListBox; i++)
                    {
                        lines[i] = Convert.ToString(itemSize[i - (45)]);
                    }
                    // counter holds the first free index. Each loop indexes its source array with
                    // i - counter, and counter then grows by that block's length.
                    int counter = 45 + maxNumberOfItemsInTheListBox;
                    for (int i = counter; i < counter + maxNumberOfItemsInTheListBox; i++)
                    {
                        lines[i] = Convert.ToString(inThisPositionIs[i - (counter)]);
                    }
                    counter += maxNumberOfItemsInTheListBox;
                    for (int i = counter; i < counter + maxNumberOfItemsInTheListBox; i++)
                    {
                        lines[i] = Convert.ToString(redC[i  - (counter)]);
                    }
                    counter += maxNumberOfItemsInTheListBox;
                    for (int i = counter; i < counter + maxNumberOfItemsInTheListBox; i++)
                    {
                        lines[i] = Convert.ToString(greenC[i - (counter)]);
                    }
                    counter += maxNumberOfItemsInTheListBox;
                    for (int i = counter; i < counter + maxNumberOfItemsInTheListBox; i++)
                    {
                        lines[i] = Convert.ToString(blueC[i - (counter)]);
                    }
                    counter += maxNumberOfItemsInTheListBox;
                    for (int i = counter; i < counter + maxNumberOfChannels; i++)
                    {
                        lines[i] = Convert.ToString(modifiedChannelNames[i - (counter)]);
                    }

                    counter += maxNumberOfChannels;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(groupNames[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    // groups is written row by row at counter + j + i * maxNumberOfChannels.
                    // Example with 16 channels: groups[2, 3] goes to counter + 35.
                    for (int i = 0; i < maxNumberOfGroups; i++)
                    {
                        for (int j = 0; j < maxNumberOfChannels; j++)
                        { int index = counter + j + (i * maxNumberOfChannels); lines[index] = Convert.ToString(groups[i, j]); }
                    }

                    counter += maxNumberOfGroups * maxNumberOfChannels;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isTheGroupBuilt[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    // This block has maxNumberOfChannels entries rather than maxNumberOfGroups, so
                    // it counts among the per-channel blocks in the array size.
                    for (int i = counter; i < counter + maxNumberOfChannels; i++)
                    {
                        lines[i] = Convert.ToString(numberOfelementsInTheGroup[i - (counter)]);
                    }

                    counter += maxNumberOfChannels;
                    for (int i = counter; i < counter + maxNumberOfChannels; i++)
                    {
                        lines[i] = Convert.ToString(isTheChannelDisplayed[i - (counter)]);
                    }

                    counter += maxNumberOfChannels;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isTheGroupDisPlayed[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfChannels; i++)
                    {
                        lines[i] = Convert.ToString(channelsIntheAddChannelsListBox[i - (counter)]);
                    }

                    counter += maxNumberOfChannels;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(groupIsAddedToThePlotterWindow[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = 0; i < maxNumberOfGroups; i++)
                    {
                        for (int j = 0; j < maxNumberOfChannels; j++)
                        {
                            // protocol entries are stored without Convert.ToString, so the table
                            // already holds strings. It uses the same row-by-row layout as groups.
                            int index = counter + j + (i * maxNumberOfChannels); lines[index] = protocol[i, j];
                        }
                    }


                    counter += maxNumberOfGroups * maxNumberOfChannels;
                    // From here to SIMBaudRate, 24 more per-group blocks of maxNumberOfGroups
                    // lines follow, each holding one value per group in the order written.
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isTheGroupAProtocol[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isGroupDisplayedInAnalogFormat[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isGroupDisplayedInBinaryFormat[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isGroupDisplayedInASCIIFormat[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isGroupDisplayedInHexFormat[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isGroupDisplayedInOctalFormat[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isGroupDisplayedInHTMLFormat[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isGroupDisplayedInDecimalFormat[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isGroupDisplayedIn2sComplementFormat[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isMsbMsb[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(protocolCode[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isProtocolSynchedWithEnable[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isSPIChipSelectActiveHigh[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(SPINumberOfBitsToDecode[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(SPIStartAtClockEdgeToDecode[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(SPIClockCyclesBetweenWords[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isSPIMSBIstransferedFirst[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(isSPIModeRisingClock[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(I2CdecodeCommandBytes[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(SIMGuardTimeIsOneBit[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(SIMConventionIsDirect[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(SIMReportParityErrors[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(oneWireDataTransferRateIsStandard[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    for (int i = counter; i < counter + maxNumberOfGroups; i++)
                    {
                        lines[i] = Convert.ToString(SIMBaudRate[i - (counter)]);
                    }

                    counter += maxNumberOfGroups;
                    // Together with modifiedChannelNames, numberOfelementsInTheGroup,
                    // isTheChannelDisplayed and channelsIntheAddChannelsListBox, the two trigger
                    // pattern arrays make up the six per-channel blocks.
                    for (int i = counter; i < counter + maxNumberOfChannels; i++)
                    {
                        lines[i] = Convert.ToString(triggerPatternEdgeA[i - (counter)]);
                    }
                    counter += maxNumberOfChannels;
                    for (int i = counter; i < counter + maxNumberOfChannels; i++)
                    {
                        lines[i] = Convert.ToString(triggerPatternA[i - (counter)]);
                    }

                    counter += maxNumberOfChannels;
                    // A single loop fills both sample blocks: dataLogic1 from counter onward, and
                    // dataLogic2 exactly adjustedMemorySizeForTriggering lines later. Example with
                    // 1000 samples: dataLogic1[0] goes to counter and dataLogic2[0] to counter +
                    // 1000, and the last dataLogic2 sample lands in the final array slot.
                    for (int i = counter; i < counter + adjustedMemorySizeForTriggering; i++)
                    {
                        lines[i] = Convert.ToString(mixedSignalPlotter.dataLogic1[i - (counter)]);
                        lines[i + adjustedMemorySizeForTriggering] = Convert.ToString(mixedSignalPlotter.dataLogic2[i - (counter)]);
                    }

                    // WriteAllLines replaces any existing file at path with these lines.
                    File.WriteAllLines(path, lines);

                }
            }

            catch (Exception ex)
            {
                // The error is reported with the window title as caption instead of escaping the
                // click handler.
                MessageBox.Show(ex.Message, this.Title);
            }

        }
    
       

    }
}
