/*
 * Handles the pattern generator window's right-click column menu, the marker and display toggles,
 * the navigation buttons, and saving the window's settings and sample memory to a text file. Most
 * handlers only change shared flags such as addMarkers, addRefMarker, showStateList, showTime and
 * the per-column "added" flags, then call getSetUp. The navigation handlers move the visible
 * window through memory by setting memoryOffset, memorySpan or logicZoomFactor and then call
 * getLabels. The column heading handlers record which column was clicked in columnSelection, which
 * removeTheColumn_Click later reads, so a heading must be right-clicked before the remove command
 * acts on the right column. Saving flattens every setting array into one string array at fixed
 * computed offsets, ends it with one packed number per memory sample, and writes one value per
 * line.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using CyUSB;
using System.Timers;






namespace DorviVan
{
    /// <summary>
    /// Interaction logic for PatternGenerator.xaml
    /// </summary>
 
    public partial class PatternGenerator : System.Windows.Window
    {

        /// <summary>
        /// Records the ClockPatternEdgeA column as the target of the column menu, then shows the
        /// menu near the pointer. GetPosition(null) gives the pointer position relative to the
        /// window's root. The menu's left margin is X - 14 + 10, so a click at (200, 100) places
        /// the menu at left 196, top 56. mousePositionY is kept in a field while the X value is
        /// local.
        /// </summary>
        private void labelClockTriggerPatternEdgeAHeading_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            // removeTheColumn_Click reads this value later, so it must be set before the menu is
            // shown.
            columnSelection = (int)columns.ClockPatternEdgeA;
            removeAndAddColumnsMenu.Visibility = System.Windows.Visibility.Visible;
            // The 44 and 14 offsets shift the menu up and left from the pointer; all five heading
            // handlers use the same numbers, so the menu lands in the same place relative to the
            // click whichever heading is used.
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X -   14  ;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }


        /// <summary>
        /// Same pattern as the edge heading handler, but targets the ClockValueAtRef column. In
        /// removeTheColumn_Click that selection also turns the reference marker off.
        /// </summary>
        private void labelClockValueAtRefHeading_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            columnSelection = (int)columns.ClockValueAtRef;
            removeAndAddColumnsMenu.Visibility = System.Windows.Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        /// <summary>
        /// Targets the ClockValueAtTrigger column. removeTheColumn_Click has no case for this
        /// value, so choosing remove after this heading changes no flag and only calls getSetUp.
        /// </summary>
        private void labelClockValueAtTriggerHeading_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            columnSelection = (int)columns.ClockValueAtTrigger;
            removeAndAddColumnsMenu.Visibility = System.Windows.Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }



        /// <summary>
        /// The T1 heading maps to the ClockValueAtM1 column value. Removing it clears
        /// v1ColumnIsAdded and addMarkers.
        /// </summary>
        private void labelClockValueAtT1Heading_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            columnSelection = (int)columns.ClockValueAtM1;
            removeAndAddColumnsMenu.Visibility = System.Windows.Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y -44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY , 0, 0);
        }

        /// <summary>
        /// The T2 heading maps to the ClockValueAtM2 column value. Removing it clears
        /// v2ColumnIsAdded and addMarkers.
        /// </summary>
        private void labelClockValueAtT2Heading_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            columnSelection = (int)columns.ClockValueAtM2;
            removeAndAddColumnsMenu.Visibility = System.Windows.Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY  , 0, 0);
        }
        /// <summary>
        /// Removes the column last chosen through a heading right-click by clearing that column's
        /// flag. Any columnSelection value without a case falls through with no flag changed, but
        /// getSetUp still runs.
        /// </summary>
        private void removeTheColumn_Click(object sender, System.Windows.RoutedEventArgs e)
        {

          // columnSelection holds an int, so each case casts the columns enum to compare with it.
          switch (columnSelection)
            {
                case (int)columns.ChannelId:
                    chIdColumnAdded = false;
                break;

                case (int)columns.ChannelStatus:
                    chStatusColumnAdded = false;
                break;

                case (int)columns.ClockPatternA:
                    triggerPatternAColumnAdded = false;
                break;

                case (int)columns.ClockPatternEdgeA:
                    triggerPatternEdgeAColumnAdded = false;
                break;

                // Removing the reference column also clears addRefMarker, so the reference marker
                // goes away along with its column.
                case ((int)columns.ClockValueAtRef):
                    markerRefColumnIsAdded = false;
                    addRefMarker = false;

                break;

                // Clearing either the M1 or the M2 column also clears addMarkers, which the two
                // markers share. Removing one of them therefore hides both markers, while the
                // other column's own flag stays as it was.
                case ((int)columns.ClockValueAtM1):
                    v1ColumnIsAdded = false;
                    addMarkers = false;
                break;

                case ((int)columns.ClockValueAtM2):
                    v2ColumnIsAdded = false;
                 addMarkers = false;
                break;

            }


           // Runs after the flag change in every case, including the no-match case.
           getSetUp();
        }





        /// <summary>
        /// Replaces the remove/add menu with the column chooser; the first menu is hidden so the
        /// two are not shown together.
        /// </summary>
        private void addExtraColumns_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            columnMenu.Visibility = System.Windows.Visibility.Visible;
            removeAndAddColumnsMenu.Visibility = System.Windows.Visibility.Hidden;

        }

        /// <summary>
        /// The remove/add menu closes as soon as the pointer leaves it, so there is no separate
        /// close command.
        /// </summary>
        private void removeAndAddColumnsMenu_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            removeAndAddColumnsMenu.Visibility = System.Windows.Visibility.Hidden;
        }

        private void MenuMarkerA_Click(object sender, System.Windows.RoutedEventArgs e)
        {
          // The marker A menu item does all of its work in addMarkerLine.
          addMarkerLine();
        }


        /// <summary>
        /// Turns on the reference marker together with its column and clears signalColumnOnly.
        /// Unlike MenuMarkerRef_Click, it sets markerRefColumnIsAdded to true, so the column is
        /// added at once.
        /// </summary>
        void addMarkerLine()
        {

            markerRefColumnIsAdded = true;
            addRefMarker = true;
            signalColumnOnly = false;

            getSetUp();
        }

        /// <summary>
        /// The plotter menu, like the column menu, hides itself when the pointer leaves it.
        /// </summary>
        private void plotterMenu_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            plotterMenu.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Toggles the reference marker. Each path changes addRefMarker and then calls getSetUp.
        /// </summary>
        private void MenuMarkerRef_Click(object sender, System.Windows.RoutedEventArgs e)
        {
          
            // this is to toggle the reference marker
            if (addRefMarker == false)
            {
                // When the marker is turned on here, markerRefColumnIsAdded is cleared instead of
                // set. This differs from addMarkerLine, which sets the column flag to true.
                markerRefColumnIsAdded = false;
                addRefMarker = true;
            }
            else
            {
                    addRefMarker = false;
                    // Turning the marker off also calls getPlotterResizingSetUp, before getSetUp
                    // runs below. Turning it on does not make this call.
                    getPlotterResizingSetUp();

            }


            getSetUp();
        }

        /// <summary>
        /// Flips addMarkers, the one flag shared by both markers, so markers 1 and 2 are always
        /// shown or hidden together. The column flags v1ColumnIsAdded and v2ColumnIsAdded are not
        /// changed.
        /// </summary>
        private void menuMarkers1and2_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            // This is to toggle display of the markers
         
            if (addMarkers == false)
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
        /// Switches between the state list and the waveform view by inverting showStateList.
        /// buttonHome reads this flag and does nothing while the state list is shown.
        /// </summary>
        private void buttonStateWaveform_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            showStateList = !showStateList;
            getSetUp();

        }

        /// <summary>
        /// Calls only getPlotterResizingSetUp and changes no flag.
        /// </summary>
        private void button2_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            getPlotterResizingSetUp();
        }

        /// <summary>
        /// Runs forSomeReason when the pattern element has loaded.
        /// </summary>
        private void pattern_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            forSomeReason();
        }

        /// <summary>
        /// Calls getSetUp twice: first with addMarkers and v1ColumnIsAdded set to true, then with
        /// both set back to false. After it returns both flags are false, but getSetUp has run once
        /// with the marker and its column enabled.
        /// </summary>
        void forSomeReason()
        {
   

            addMarkers = true;
            v1ColumnIsAdded = true;
       
            getSetUp();

            addMarkers = false;
            v1ColumnIsAdded = false;
            
            getSetUp();
        }
        /// <summary>
        /// Sets the display to time units. It always sets showTime to true, even if it is already
        /// true.
        /// </summary>
        private void menuShowTime_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            showTime = true;
            getSetUp();
        }

        /// <summary>
        /// Sets the display back to sample units by clearing showTime.
        /// </summary>
        private void menuShowsamples_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            showTime = false;
            getSetUp();
        }

        /// <summary>
        /// Centers the visible window on the reference line and turns the reference marker on first
        /// if it is off.
        /// </summary>
        private void goToReference_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            if(!addRefMarker)
            {
                // Uses the same enabling steps as MenuMarkerRef_Click: the marker flag is set and
                // the column flag is cleared.
                markerRefColumnIsAdded = false;
                addRefMarker = true;
            }

            // Puts the reference line in the middle of the span. For example, reference at 1000
            // with span 400 gives offset 800, so samples 800 to 1199 are shown.
            memoryOffset = memoryLocationOfRefLine - memorySpan / 2;

            // A reference nearer the start than half a span gives a negative offset; reference 100
            // with span 400 gives -100, which is clamped to 0 so the window starts at the first
            // sample.
            if (memoryOffset < 0)
            {
                memoryOffset = 0;

            }
            // Uses getLabels rather than getSetUp, because only the position changes and no flags
            // do.
            getLabels();


        }



        /// <summary>
        /// Jumps to the first sample and keeps the current span.
        /// </summary>
        private void buttonGoToThebeginningOfTheMemory_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            memoryOffset = 0;
            getLabels();
        }

        private void buttonGoToTheEndOfTheMemory_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Places the window so that its last sample is the last sample in memory. For example,
            // with a memory size of 4096 and a span of 512, the offset becomes 3584. The span
            // itself is not changed.
            memoryOffset = SignalGenerator.memorySize - memorySpan;
            getLabels();
        }


        /// <summary>
        /// Resets the view to the whole memory at zoom 1 from offset 0. It only does this in the
        /// waveform view; while showStateList is true the click does nothing.
        /// </summary>
        private void buttonHome_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!showStateList)
            {
                logicZoomFactor = 1;
                memoryOffset = 0;
                // The span is set to the full memory size, so the whole memory fits in one view.
                memorySpan = SignalGenerator.memorySize;

                getLabels();
            }

        }
        /// <summary>
        /// Lets the user pick a .txt file, then writes the window's settings and sample memory to
        /// it with one value per line. Everything is written at fixed positions, so any reader must
        /// compute the same offsets from the same maxNumberOf values and memory size. Canceling the
        /// dialog writes nothing.
        /// </summary>
        private void saveSettings_Click(object sender, RoutedEventArgs e)
        {

            // Any exception thrown inside, from the dialog, the conversions, the array indexing or
            // the file write, is caught below and shown as a message box, and the window stays
            // open.
            try
            {
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                // The dialog opens in a PriveLia folder under the user's Documents folder, with a
                // suggested default file name.
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                // Only .txt files are offered in the dialog.
                saveFileDialog.Filter = "(*.txt)|*.txt";
                saveFileDialog.FileName = "PatternGeneratorSettings.txt";
                saveFileDialog.DefaultExt = ".txt";
                // ShowDialog returns a nullable bool, so comparing it with true treats both false
                // and null as a cancel.
                if (saveFileDialog.ShowDialog() == true)
                {





                    // Sized from the constant 45-slot header, the list-box, channel and group
                    // maxima and the memory size. The array is created with every slot null, so
                    // slots that are not assigned, such as 4, 9, 10, 12 to 14, 16 to 18, 21, 22,
                    // 31, 32 and 40, stay null and are written as empty lines.
                    string[] guaranteedDataItems = new string[45 + 5 * maxNumberOfItemsInTheListBox + 5 * maxNumberOfChannels + (maxNumberOfGroups * (29 + (2 * maxNumberOfChannels))) + SignalGenerator.memorySize];
                    string file_Name = saveFileDialog.FileName;

                    // The header occupies slots 0 to 44. Each value has a fixed slot, and the
                    // per-item sections start at 45.
                    guaranteedDataItems[0] = Convert.ToString(clockRate);
                    guaranteedDataItems[1] = Convert.ToString(clockPeriod);
                    guaranteedDataItems[2] = Convert.ToString(synchronizedSampling);
                    guaranteedDataItems[3] = Convert.ToString(clockRateIsNotKnown);

                    // Slots 5 and 6 store the current view position and width, which the
                    // navigation buttons change.
                    guaranteedDataItems[5] = Convert.ToString(memoryOffset);
                    guaranteedDataItems[6] = Convert.ToString(memorySpan);
                    guaranteedDataItems[7] = Convert.ToString(numberOfBuiltGroups);
                    guaranteedDataItems[8] = Convert.ToString(showStateList);
              
                    // Slot 11 stores showTime, which the time and samples menu items set.
                    guaranteedDataItems[11] = Convert.ToString(showTime);

                    guaranteedDataItems[15] = Convert.ToString(externalCk);

                    // Slots 19 and 20 store the two marker toggles.
                    guaranteedDataItems[19] = Convert.ToString(addMarkers);
                    guaranteedDataItems[20] = Convert.ToString(addRefMarker);
                   

                    
                    // Slots 23 to 30 store the sampling and column flags, including the "added"
                    // flags that removeTheColumn_Click clears. v2ColumnIsAdded is not among them.
                    guaranteedDataItems[23] = Convert.ToString(previousSynchronizedSampling);
                    guaranteedDataItems[24] = Convert.ToString(signalColumnOnly);
                    guaranteedDataItems[25] = Convert.ToString(chIdColumnAdded);
                    guaranteedDataItems[26] = Convert.ToString(chStatusColumnAdded);
                    guaranteedDataItems[27] = Convert.ToString(triggerPatternAColumnAdded);
                    guaranteedDataItems[28] = Convert.ToString(triggerPatternEdgeAColumnAdded);
                    guaranteedDataItems[29] = Convert.ToString(v1ColumnIsAdded);
                    guaranteedDataItems[30] = Convert.ToString(markerRefColumnIsAdded);
              
                    // Slots 33 to 35 store the normalized reference, starting-reference and
                    // trigger positions.
                    guaranteedDataItems[33] = Convert.ToString(startingRefPositionNormalized);
                    guaranteedDataItems[34] = Convert.ToString(refPositionInTheMemoryNormalized);
                    guaranteedDataItems[35] = Convert.ToString(triggerPositionInTheMemoryNormalized);

                    guaranteedDataItems[36] = Convert.ToString(memoryPreMarkerA);

                    // Slot 37 is read from PatterngeneratorStateList and not from a field of this
                    // window.
                    guaranteedDataItems[37] = Convert.ToString(PatterngeneratorStateList.referenceIsTrigger);

                    guaranteedDataItems[38] = Convert.ToString(numberOfItemsInTheListBox);
                    guaranteedDataItems[39] = Convert.ToString(scrollerOffset);

                    // Slots 41 to 44 are set to empty strings, so they are written as blank lines,
                    // as the null slots are.
                    guaranteedDataItems[41] = "";
                    guaranteedDataItems[42] = "";
                    guaranteedDataItems[43] = "";
                    guaranteedDataItems[44] = "";

                   


                    // The first per-item block holds maxNumberOfItemsInTheListBox entries of
                    // itemSize. It is written in full to the maximum count, not just up to
                    // numberOfItemsInTheListBox, so the layout does not depend on how many items
                    // are in use.
                    for (int i = 45; i < 45 + maxNumberOfItemsInTheListBox; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(itemSize[i - 45]);
                    }

                    // Each later block starts where the one before it ends. Here n = 45 + L, where
                    // L is the list-box maximum. The loop index minus n gives the position in the
                    // source array.
                    int n = 45 + maxNumberOfItemsInTheListBox;
                    for (int i = n; i < n + maxNumberOfItemsInTheListBox; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(inThisPositionIs[i - n]);
                    }

                    // The red, green and blue blocks follow at 45 + 2L, 45 + 3L and 45 + 4L, so
                    // each item's colour is stored as three separate parts.
                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox;
                    for (int i = n; i < n + maxNumberOfItemsInTheListBox; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(redC[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox;
                    for (int i = n; i < n + maxNumberOfItemsInTheListBox; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(greenC[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox;
                    for (int i = n; i < n + maxNumberOfItemsInTheListBox; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(blueC[i - n]);
                    }


                    // The channel-name block starts at 45 + 5L and holds one entry per channel, up
                    // to maxNumberOfChannels.
                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox;
                    for (int i = n; i < n + maxNumberOfChannels; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(modifiedChannelNames[i - n]);
                    }

                    // Group names follow the channel names, with one entry per possible group.
                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(groupNames[i - n]);
                    }

                    // The group-membership matrix is stored row by row, one row per group. Cell
                    // (i, j) goes to n + j + i × C. For example, with 32 channels, group 2 channel
                    // 5 lands at n + 69.
                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups;
                    for (int i = 0; i < maxNumberOfGroups; i++)
                    {
                        for (int j = 0; j < maxNumberOfChannels; j++)
                        {
                            int index = n + j + (i * maxNumberOfChannels);
                            guaranteedDataItems[index] = Convert.ToString(groups[i, j]);
                        }
                    }



                    // After the G × C matrix, each per-group or per-channel array is one block of
                    // its own length. Every offset repeats the sum of all earlier block lengths,
                    // so a new block must be inserted with the same added length in every offset
                    // that follows it.
                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels);
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isTheGroupBuilt[i - n]);
                    }

                    // This block is written with maxNumberOfChannels entries, so its length is C,
                    // and the next offset adds a C for it.
                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfChannels; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(numberOfelementsInTheGroup[i - n]);
                    }


                    // The channel display flags and then the group display flags follow, with
                    // lengths C and G in that order.
                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels;
                    for (int i = n; i < n + maxNumberOfChannels; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isTheChannelDisplayed[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isTheGroupDisPlayed[i - n]);
                    }

                    // The add-channels list-box contents, with one entry per channel, come before
                    // the per-group plotter-window flags.
                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfChannels; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(channelsIntheAddChannelsListBox[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(groupIsAddedToThePlotterWindow[i - n]);
                    }


                    // The second G × C matrix uses the same row-by-group layout as the groups
                    // matrix above. The protocol entries are stored as they are, without
                    // Convert.ToString.
                    n = 45 + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + (maxNumberOfGroups) + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups;
                    for (int i = 0; i < maxNumberOfGroups; i++)
                    {
                        for (int j = 0; j < maxNumberOfChannels; j++)
                        {
                            int index = n + j + (i * maxNumberOfChannels);
                            guaranteedDataItems[index] = protocol[i, j];
                        }
                    }

                    // From here the blocks are per-group settings with G entries each. First comes
                    // the protocol flag, then one display-format flag per block: analog, binary,
                    // ASCII, hex, octal, HTML, decimal and two's complement.
                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels);
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isTheGroupAProtocol[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isGroupDisplayedInAnalogFormat[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isGroupDisplayedInBinaryFormat[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isGroupDisplayedInASCIIFormat[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isGroupDisplayedInHexFormat[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isGroupDisplayedInOctalFormat[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isGroupDisplayedInHTMLFormat[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isGroupDisplayedInDecimalFormat[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isGroupDisplayedIn2sComplementFormat[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    // Bit-order flags, protocol codes and enable-synchronization flags follow the
                    // format blocks, with one entry per group each.
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isMsbMsb[i - n]);
                    }



                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(protocolCode[i - n]);
                    }





                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isProtocolSynchedWithEnable[i - n]);
                    }



                    // The SPI settings come next as six per-group blocks: chip-select polarity,
                    // bit count, starting clock edge, clock cycles between words, MSB-first and
                    // clock mode.
                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isSPIChipSelectActiveHigh[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(SPINumberOfBitsToDecode[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(SPIStartAtClockEdgeToDecode[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(SPIClockCyclesBetweenWords[i - n]);
                    }


                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isSPIMSBIstransferedFirst[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(isSPIModeRisingClock[i - n]);
                    }

                    // The I2C command-byte flag is followed by the SIM guard-time, convention and
                    // parity blocks, the 1-Wire rate block and the SIM baud rate block, each
                    // holding G entries.
                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(I2CdecodeCommandBytes[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(SIMGuardTimeIsOneBit[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(SIMConventionIsDirect[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(SIMReportParityErrors[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(oneWireDataTransferRateIsStandard[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfGroups; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(SIMBaudRate[i - n]);
                    }

                    // The two trigger-pattern blocks are per channel. The edge pattern is stored
                    // before the level pattern, with C entries each.
                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups;
                    for (int i = n; i < n + maxNumberOfChannels; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(triggerPatternEdgeA[i - n]);
                    }

                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfChannels;
                    for (int i = n; i < n + maxNumberOfChannels; i++)
                    {
                        guaranteedDataItems[i] = Convert.ToString(triggerPatternA[i - n]);
                    }

                    // n now marks the start of the sample section, which holds one packed value
                    // per memory location up to SignalGenerator.memorySize. It is the last section
                    // in the file.
                    n = (45 + maxNumberOfItemsInTheListBox) + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfItemsInTheListBox + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups + (maxNumberOfGroups * maxNumberOfChannels) + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfGroups + maxNumberOfChannels + maxNumberOfChannels;






                    // Both branches pack each sample the same way. The only difference is the
                    // element type of the temporary array, which decides how the packed value is
                    // written out.
                    if (calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer)
                    {
                        // Elements start at 0, so the sum below builds each sample's value from
                        // nothing.
                        uint[] tempInputToFile = new uint[SignalGenerator.memorySize];
                        for (int i = 0; i < SignalGenerator.memorySize; i++)
                        {
                            for (int j = 0; j < maxNumberOfChannels; j++)
                            {
                                // dataBits is indexed by channel first and sample second. Each
                                // channel whose bit is true adds 2 to the power of its index. For
                                // example, channels 0 and 3 high in one sample give 1 + 8 = 9.
                                if (dataBits[j, i])
                                {
                                    // Because the array is unsigned, a sample with only channel 31
                                    // high is stored as 2147483648.
                                    tempInputToFile[i] = tempInputToFile[i] + (uint)Math.Pow(2, j);
                                }

                            }
                        }


                        // The packed values are copied into the sample section in memory order,
                        // starting at n.
                        for (int i = n; i < n + SignalGenerator.memorySize; i++)
                        {
                            guaranteedDataItems[i] = Convert.ToString(tempInputToFile[i - n]);
                        }


                    }
                    else
                    {
                        // This branch packs into signed ints, so each value is written as an int.
                        int[] tempInputToFile = new int[SignalGenerator.memorySize];
                        for (int i = 0; i < SignalGenerator.memorySize; i++)
                        {
                            for (int j = 0; j < maxNumberOfChannels; j++)
                            {
                                if (dataBits[j, i])
                                {
                                    tempInputToFile[i] = tempInputToFile[i] + (int)Math.Pow(2, j);
                                }

                            }
                        }



                        // This is the same copy as in the unsigned branch; only the type of the
                        // source array differs.
                        for (int i = n; i < n + SignalGenerator.memorySize; i++)
                        {
                            guaranteedDataItems[i] = Convert.ToString(tempInputToFile[i - n]);
                        }



                    }


                    // Writes every slot in array order, one per line, and replaces the chosen file
                    // if it already exists.
                    System.IO.File.WriteAllLines(file_Name, guaranteedDataItems);

                }
            }
            catch (Exception excep)
            {
                // The error is shown with the window title as its caption, and no partial state is
                // rolled back.
                System.Windows.MessageBox.Show(excep.Message, this.Title);
            }


        }

    }
}
