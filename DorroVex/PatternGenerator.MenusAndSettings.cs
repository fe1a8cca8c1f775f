/*
 * Handles the pattern generator window's menus, its right-click column menus and its navigation
 * buttons, and saves or recalls the window's whole configuration as a text file. Each handler
 * changes shared fields such as addMarkers, the *ColumnAdded flags, showTime, memoryOffset and
 * memorySpan, and then calls getSetUp or getLabels to redraw from them, so a field must be set
 * before that call. Right-clicking a column heading stores a code in columnSelection and opens a
 * small menu, and that menu's remove item reads the code later. Saving flattens the settings, the
 * group and channel arrays and the sampled data into one string per line. Recalling reads a file
 * through loadSettings and then rebuilds the labels and layout.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace DorroVex
{
    /// <summary>
    /// Interaction logic for PatternGenerator.xaml
    /// </summary>
    public partial class PatternGenerator : Window
    {
        /// <summary>
        /// Sample index of the reference line. It is static, so every instance shares it.
        /// goToReference centres the visible span on this index.
        /// </summary>
        public static int memoryLocationOfRefLine;
       
       #region Add markers and a reference line to the plotter window
        /// <summary>
        /// Shows marker 1: turns on the marker drawing and marker 1's column and leaves signal-only
        /// mode, then getSetUp rebuilds the layout so the new column appears.
        /// </summary>
        private void menuMarker1_Click(object sender, RoutedEventArgs e)
        {
            addMarkers = true;
            v1ColumnIsAdded = true;
            signalColumnOnly = false;
            getSetUp();
        }

        /// <summary>
        /// Works like marker 1 but for marker 2's column. Both markers use the same addMarkers
        /// flag.
        /// </summary>
        private void menuMarker2_Click(object sender, RoutedEventArgs e)
        {
            addMarkers = true;
            v2ColumnIsAdded = true;
            signalColumnOnly = false;
            getSetUp();
        }

        /// <summary>
        /// Adds the channel status column and leaves signal-only mode; getSetUp then lays the
        /// columns out again.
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
        /// Adds the trigger pattern A column; getSetUp runs after the flags are set so the column
        /// is included.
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
        /// Adds the trigger pattern edge A column, in the same order as the other column handlers:
        /// flags first, then getSetUp.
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
        #endregion

        /// <summary>
        /// Flips between time and sample units; getSetUp redraws with the new choice. menuShowTime
        /// and menuShowsamples set the same flag to a fixed value instead.
        /// </summary>
        private void buttonSamplesOrTime_Click(object sender, RoutedEventArgs e)
        {
            showTime = !showTime;
            getSetUp();
        }
        #region Removing and replacing the Marker and the mouse position
        /// <summary>
        /// Opens the remove/add column menu beside the pointer and stores code 0 for
        /// removeTheColumn. GetPosition(null) is measured from the window's root, and the menu's
        /// top-left margin ends up at X − 4 and Y − 44. For example, a right-click at (200, 150)
        /// places the menu at (196, 106). mousePositionY is a field, so it keeps the last click's
        /// value.
        /// </summary>
        private void labelClockChannelHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            columnSelection = 0;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        /// <summary>
        /// Uses the same positioning as the channel heading, with code 2 for the channel status
        /// column.
        /// </summary>
        private void labelClockStatusHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            columnSelection = 2;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        /// <summary>
        /// Uses code 3 for the trigger pattern A column; the menu placement matches the other
        /// headings.
        /// </summary>
        private void labelClockTriggerPatternAHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            columnSelection = 3;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        /// <summary>
        /// Uses code 4 for the trigger pattern edge A column.
        /// </summary>
        private void labelClockTriggerPatternEdgeAHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            columnSelection = 4;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        /// <summary>
        /// Uses code 5, which removeTheColumn maps to the reference marker and its column.
        /// </summary>
        private void labelClockValueAtRefHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            columnSelection = 5;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        /// <summary>
        /// Uses code 6. removeTheColumn has no case for this code.
        /// </summary>
        private void labelClockValueAtTriggerHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            columnSelection = 6;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        /// <summary>
        /// Uses code 7, which removeTheColumn maps to marker 1's column.
        /// </summary>
        private void labelClockValueAtT1Heading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            columnSelection = 7;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        /// <summary>
        /// Uses code 8, which removeTheColumn maps to marker 2's column.
        /// </summary>
        private void labelClockValueAtT2Heading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            columnSelection = 8;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        /// <summary>
        /// Clears the flag of the column picked by the last heading right-click, then redraws.
        /// Codes 5, 7 and 8 also clear a drawing flag: code 5 clears the reference marker, and
        /// codes 7 and 8 clear addMarkers, which both markers use. Code 6, and any code not listed,
        /// changes no flag, so only getSetUp runs.
        /// </summary>
        private void removeTheColumn_Click(object sender, RoutedEventArgs e)
        {
            switch (columnSelection)
            {
                case (0): chIdColumnAdded = false; break;
                case (2): chStatusColumnAdded = false; break;
                case (3): triggerPatternAColumnAdded = false; break;
                case (4): triggerPatternEdgeAColumnAdded = false; break;
                case (5): markerRefColumnIsAdded = false; addRefMarker = false; break;
                case (7): v1ColumnIsAdded = false; addMarkers = false; break;
                case (8): v2ColumnIsAdded = false; addMarkers = false; break;
            }
            getSetUp();
        }

        /// <summary>
        /// Swaps the small heading menu for the full column menu, so only one of the two is
        /// visible.
        /// </summary>
        private void addExtraColumns_Click(object sender, RoutedEventArgs e)
        {
            columnMenu.Visibility = Visibility.Visible;
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The heading menu closes as soon as the pointer leaves it.
        /// </summary>
        private void removeAndAddColumnsMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
        }

        #endregion

        #region plotter menu
        /// <summary>
        /// Toggles only the marker drawing. The v1 and v2 column flags are left as they are, so the
        /// columns keep their state.
        /// </summary>
        private void menuMarkers1and2_Click(object sender, RoutedEventArgs e)
        {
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
        /// Shows the reference marker through addMarkerLine.
        /// </summary>
        private void MenuMarkerA_Click(object sender, RoutedEventArgs e)
        {
            addMarkerLine();
        }

        /// <summary>
        /// Turns on the reference marker and its column and leaves signal-only mode before getSetUp
        /// redraws.
        /// </summary>
        private void addMarkerLine()
        {
            markerRefColumnIsAdded = true;
            addRefMarker = true;
            signalColumnOnly = false;
            getSetUp();
        }

        /// <summary>
        /// The plotter menu hides when the pointer leaves it.
        /// </summary>
        private void plotterMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            plotterMenu.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Toggles the reference marker. Turning it on also clears markerRefColumnIsAdded. Turning
        /// it off runs getPlotterResizingSetUp first and then getSetUp, so the resizing step comes
        /// before the layout is rebuilt.
        /// </summary>
        private void MenuMarkerRef_Click(object sender, RoutedEventArgs e)
        {
            if (addRefMarker == false)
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
        #endregion
        #region Button clicks
        
        /// <summary>
        /// Switches between the state list and the waveform view; getSetUp redraws for the chosen
        /// view.
        /// </summary>
        private void buttonStateWaveform_Click(object sender, RoutedEventArgs e)
        {
            showStateList = !showStateList;
            getSetUp();
        }

        /// <summary>
        /// Runs when the window raises Loaded and calls forSomeReason.
        /// </summary>
        private void pattern_Loaded(object sender, RoutedEventArgs e)
        {
            forSomeReason();
        }
        //For some reason the first display of the Pattern window does not show the labels
        private void forSomeReason()
        {
            // Lays the window out once with marker 1 and its column on, then again with both off.
            // The window therefore always ends with addMarkers and v1ColumnIsAdded false, whatever
            // they were before.
            addMarkers = true;
            v1ColumnIsAdded = true;
            getSetUp();
            addMarkers = false;
            v1ColumnIsAdded = false;
            getSetUp();
        }

        /// <summary>
        /// Sets time units rather than toggling them, so choosing this item twice leaves time
        /// shown.
        /// </summary>
        private void menuShowTime_Click(object sender, RoutedEventArgs e)
        {
            showTime = true;
            getSetUp();
        }

        /// <summary>
        /// Sets sample units, the counterpart of menuShowTime.
        /// </summary>
        private void menuShowsamples_Click(object sender, RoutedEventArgs e)
        {
            showTime = false;
            getSetUp();
        }

        /// <summary>
        /// Centres the visible span on the reference line: the offset is the line's index minus
        /// half the span, with a floor of 0. With the line at 1000 and a span of 400 the view
        /// starts at 800; with the line at 100 it starts at 0. If the marker was off, it is
        /// switched on with its column flag cleared, as MenuMarkerRef does. Only getLabels runs
        /// here, not getSetUp.
        /// </summary>
        private void goToReference_Click(object sender, RoutedEventArgs e)
        {
            if (addRefMarker == false)
            {
                markerRefColumnIsAdded = false;
                addRefMarker = true;
            }
            memoryOffset = memoryLocationOfRefLine - memorySpan/2;
            if (memoryOffset < 0) { memoryOffset = 0; }
            
            getLabels();
        }

        /// <summary>
        /// Moves the view to sample 0 and keeps the current span.
        /// </summary>
        private void buttonGoToThebeginningOfTheMemory_Click(object sender, RoutedEventArgs e)
        {
            memoryOffset = 0;
            getLabels();
        }

        /// <summary>
        /// Shows the last memorySpan samples. For example, with 4096 samples and a span of 512 the
        /// offset is 3584.
        /// </summary>
        private void buttonGoToTheEndOfTheMemory_Click(object sender, RoutedEventArgs e)
        {
            memoryOffset = SignalGenerator.memorySize - memorySpan;
            getLabels();
        }

        /// <summary>
        /// Resets the zoom to 1 and shows the whole memory from sample 0. In the state-list view
        /// the button does nothing.
        /// </summary>
        private void buttonHome_Click(object sender, RoutedEventArgs e)
        {
            if (showStateList == false)
            {
                logicZoomFactor = 1;
                memoryOffset = 0;
                memorySpan = SignalGenerator.memorySize;
                getLabels();
            }
        }
        #endregion
        #region save and recall settings
        /// <summary>
        /// Save the settings to a text file, by default PriveLia/PatternGeneratorSettings.txt
        /// </summary>
        private void saveSettings_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from the dialog, the conversions or the write is shown in a message
            // box titled with the window's Title, and the handler then returns.
            try
            {
                String[] allSettings;

                int offset, offset1, sizeOfAllSettings;
                String filename;
                {

                    // The dialog opens in a subfolder of the user's Personal folder with a default
                    // name, and it offers only .txt files.
                    Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();

                    saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    saveFileDialog.Filter = "(*.txt)|*.txt";
                    saveFileDialog.FileName = "PatternGeneratorSettings.txt";
                    saveFileDialog.DefaultExt = ".txt";
                    bool? userClickedOK = saveFileDialog.ShowDialog();

                    // If the dialog is cancelled or closed, ShowDialog does not return true and
                    // nothing is written.
                    if (userClickedOK == true)
                    {
                        // The array holds one string per line of the file. The first 45 slots hold
                        // single values. Next come five arrays sized by the list-box item count,
                        // then the per-channel and per-group blocks, two group-by-channel tables,
                        // and one packed number per memory sample. The memory samples are why
                        // memorySize is added.
                        sizeOfAllSettings = 45 + maxNumberOfItemsInTheListBox * 5
                            + maxNumberOfChannels * 5
                            + maxNumberOfGroups * (33 + 2 * maxNumberOfChannels) + SignalGenerator.memorySize;
                        allSettings = new String[sizeOfAllSettings];
                        filename = saveFileDialog.FileName;
                        // Single settings sit at fixed indices. Because a value's line in the file
                        // equals its index, any reader of the file must use the same positions.
                        allSettings[0] = Convert.ToString(clockRate);
                        allSettings[1] = Convert.ToString(clockPeriod);

                        allSettings[2] = Convert.ToString(synchronizedSampling);
                        allSettings[3] = Convert.ToString(clockRateIsNotKnown);
                        allSettings[5] = Convert.ToString(memoryOffset);
                        allSettings[6] = Convert.ToString(memorySpan);
                        allSettings[7] = Convert.ToString(numberOfBuiltGroups);
                        allSettings[8] = Convert.ToString(showStateList);
                        allSettings[11] = Convert.ToString(showTime);
                        allSettings[15] = Convert.ToString(externalCk);
                        allSettings[19] = Convert.ToString(addMarkers);
                        allSettings[20] = Convert.ToString(addRefMarker);
                        allSettings[23] = Convert.ToString(previousSynchronizedSampling);
                        allSettings[24] = Convert.ToString(signalColumnOnly);
                        allSettings[25] = Convert.ToString(chIdColumnAdded);
                        allSettings[26] = Convert.ToString(chStatusColumnAdded);
                        allSettings[27] = Convert.ToString(triggerPatternAColumnAdded);
                        allSettings[28] = Convert.ToString(triggerPatternEdgeAColumnAdded);
                        allSettings[29] = Convert.ToString(v1ColumnIsAdded);
                        allSettings[30] = Convert.ToString(markerRefColumnIsAdded);
                        allSettings[33] = Convert.ToString(startingRefPositionNormalized);
                        allSettings[34] = Convert.ToString(refPositionInTheMemoryNormalized);
                        allSettings[35] = Convert.ToString(triggerPositionInTheMemoryNormalized);
                        allSettings[36] = Convert.ToString(memoryPreMarkerA);
                        allSettings[37] = Convert.ToString(PatterngeneratorStateList.referenceIsTrigger);
                        allSettings[38] = Convert.ToString(numberOfItemsInTheListBox);
                        allSettings[39] = Convert.ToString(scrollerOffset);

                        allSettings[41] = Convert.ToString(single);

                        allSettings[42] = "";
                        allSettings[43] = "";
                        allSettings[44] = "";

                        // From index 45 on, each array is written as one block right after the one
                        // before, and offset marks where the next block begins. For example, with
                        // 10 list-box items, itemSize fills 45–54 and inThisPositionIs fills
                        // 55–64.
                        for (int m = 45; m < 45 + maxNumberOfItemsInTheListBox; m++)
                        { allSettings[m] = Convert.ToString(itemSize[m - 45]); }

                        offset = 45 + maxNumberOfItemsInTheListBox;
                        for (int m = offset; m < offset + maxNumberOfItemsInTheListBox; m++)
                        { allSettings[m] = Convert.ToString(inThisPositionIs[m - offset]); }

                        offset += maxNumberOfItemsInTheListBox;
                        for (int m = offset; m < offset + maxNumberOfItemsInTheListBox; m++)
                        { allSettings[m] = Convert.ToString(redC[m - offset]); }

                        offset += maxNumberOfItemsInTheListBox;
                        for (int m = offset; m < offset + maxNumberOfItemsInTheListBox; m++)
                        { allSettings[m] = Convert.ToString(greenC[m - offset]); }

                        offset += maxNumberOfItemsInTheListBox;
                        for (int m = offset; m < offset + maxNumberOfItemsInTheListBox; m++)
                        { allSettings[m] = Convert.ToString(blueC[m - offset]); }

                        offset += maxNumberOfItemsInTheListBox;
                        for (int m = offset; m < offset + maxNumberOfChannels; m++)
                        { allSettings[m] = Convert.ToString(modifiedChannelNames[m - offset]); }

                        offset += maxNumberOfChannels;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(groupNames[m - offset]); }

                        offset += maxNumberOfGroups;
                        // Writes the group membership table row by row: entry [m, k] goes to
                        // offset + m × maxNumberOfChannels + k. With 32 channels, group 1, channel
                        // 3 lands at offset + 35.
                        for (int m = 0; m < maxNumberOfGroups; m++)
                        {
                            for (int k = 0; k < maxNumberOfChannels; k++)
                            {
                                offset1 = offset + k + m * maxNumberOfChannels;
                                allSettings[offset1] = Convert.ToString(groups[m, k]);
                            }
                        }

                        // Skips past the whole table before the next per-group block starts.
                        offset += maxNumberOfGroups * maxNumberOfChannels;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isTheGroupBuilt[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfChannels; m++)
                        { allSettings[m] = Convert.ToString(numberOfelementsInTheGroup[m - offset]); }

                        offset += maxNumberOfChannels;
                        for (int m = offset; m < offset + maxNumberOfChannels; m++)
                        { allSettings[m] = Convert.ToString(isTheChannelDisplayed[m - offset]); }

                        offset += maxNumberOfChannels;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isTheGroupDisPlayed[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfChannels; m++)
                        { allSettings[m] = Convert.ToString(channelsIntheAddChannelsListBox[m - offset]); }

                        offset += maxNumberOfChannels;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(groupIsAddedToThePlotterWindow[m - offset]); }

                        offset += maxNumberOfGroups;
                        // Writes the protocol table in the same row-by-row layout as groups. Its
                        // entries are already strings, so they are stored without conversion.
                        for (int m = 0; m < maxNumberOfGroups; m++)
                        {
                            for (int k = 0; k < maxNumberOfChannels; k++)
                            {
                                offset1 = offset + k + m * maxNumberOfChannels;
                                allSettings[offset1] = protocol[m, k];
                            }
                        }

                        // The per-group format, protocol and decoder settings follow, one block
                        // each in a fixed order. Changing the order moves every later block.
                        offset += maxNumberOfGroups * maxNumberOfChannels;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isTheGroupAProtocol[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isGroupDisplayedInAnalogFormat[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isGroupDisplayedInBinaryFormat[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isGroupDisplayedInASCIIFormat[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isGroupDisplayedInHexFormat[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isGroupDisplayedInOctalFormat[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isGroupDisplayedInHTMLFormat[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isGroupDisplayedInDecimalFormat[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isGroupDisplayedIn2sComplementFormat[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isMsbMsb[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(protocolCode[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isProtocolSynchedWithEnable[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(IsRS232LogicPolarityIsPositive[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isRS232NumberOfStopBitsIs1[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isRS232GlitchFiltered[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(RS232ParityIndex[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isSPIChipSelectActiveHigh[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(numberOfBitsToDecode[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(SPIStartAtClockEdgeToDecode[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(SPIClockCyclesBetweenWords[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isMSBTranferedFirst[m - offset]); }

                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(isSPIModeRisingClock[m - offset]); }


                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(I2CdecodeCommandBytes[m - offset]); }


                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(SIMGuardTimeIsOneBit[m - offset]); }
                        
                        
                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(SIMConventionIsDirect[m - offset]); }
                        
                        
                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(SIMReportParityErrors[m - offset]); }
                        
                        
                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(oneWireDataTransferRateIsStandard[m - offset]); }


                        offset += maxNumberOfGroups;
                        for (int m = offset; m < offset + maxNumberOfGroups; m++)
                        { allSettings[m] = Convert.ToString(baudRate[m - offset]); }

                        offset += maxNumberOfGroups;
                        // The two trigger patterns are written as one value per channel.
                        for (int m = offset; m < offset + maxNumberOfChannels; m++)
                        { allSettings[m] = Convert.ToString(triggerPatternEdgeA[m - offset]); }

                        offset += maxNumberOfChannels;
                        for (int m = offset; m < offset + maxNumberOfChannels; m++)
                        { allSettings[m] = Convert.ToString(triggerPatternA[m - offset]); }

                        //For faster recalling of the settings
                        offset += maxNumberOfChannels;
                        // Packs each sample into one number: bit o2 is set when channel o2 is
                        // high. For example, if only channels 0 and 3 are high, the value is 1 + 8
                        // = 9. This gives one line per sample rather than one per channel per
                        // sample. calibrate.CH32Bits selects an unsigned 32-bit array.
                        if (calibrate.CH32Bits)
                        {
                            UInt32[] dataBitsForSaving32bits = new UInt32[SignalGenerator.memorySize];
                            for (int o1 = 0; o1 < SignalGenerator.memorySize; o1++)
                            {
                                for (int o2 = 0; o2 < maxNumberOfChannels; o2++)
                                {
                                    if (dataBits[o2, o1] == true)
                                    { dataBitsForSaving32bits[o1] += (UInt32)Math.Pow(2, o2); }
                                }
                            }
                            for (int o = offset; o < offset + SignalGenerator.memorySize; o++)
                            { allSettings[o] = Convert.ToString(dataBitsForSaving32bits[o - offset]); }
                        }
                        else
                        {
                            // Uses the same packing as the 32-bit branch, but into an int array.
                            int[] dataBitsForSaving64bits = new int[SignalGenerator.memorySize];
                            for (int o1 = 0; o1 < SignalGenerator.memorySize; o1++)
                            {
                                for (int o2 = 0; o2 < maxNumberOfChannels; o2++)
                                {
                                    if (dataBits[o2, o1] == true)
                                    { dataBitsForSaving64bits[o1] += (int)Math.Pow(2, o2); }
                                }
                            }
                            // The packed samples go in after the trigger patterns, one line per
                            // sample in memory order.
                            for (int o = offset; o < offset + SignalGenerator.memorySize; o++)
                            { allSettings[o] = Convert.ToString(dataBitsForSaving64bits[o - offset]); }
                        }

                        // WriteAllLines creates or overwrites the chosen file and writes one array
                        // element per line.
                        File.WriteAllLines(filename, allSettings);
                    }
                }
            }
            catch (Exception er) { MessageBox.Show(er.Message, Title); }
        }
        /// <summary>
        /// Recall code: connected to buttonRecallSettings to load and repopulate settings
        /// </summary>
        private void buttonRecallSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This flag marks a recall in progress while the labels and layout are rebuilt
                // below, and is cleared by the finally, also when the load throws.
                settingsAreRecalled = true;
                // The open dialog starts in the same folder the save dialog uses and lists only
                // .txt files.
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                openFileDialog.Filter = "(*.txt)|*.txt";
                openFileDialog.DefaultExt = ".txt";
                bool? userClickedOK = openFileDialog.ShowDialog();
                // If the dialog is cancelled, no file is read, but the steps below still run and
                // refresh the display from the current settings.
                if (userClickedOK == true)
                {
                    String fname = openFileDialog.FileName;
                    loadSettings(fname);
                }
                // With synchronized sampling, the external clock-rate box is filled and shows NA
                // when clockRateIsNotKnown is true. Otherwise the internal clock-rate box is
                // filled. doNotChangeTheSynchStatus is set to match synchronizedSampling.
                if (synchronizedSampling == true)
                {
                    doNotChangeTheSynchStatus = true;
                    if (clockRateIsNotKnown == true)
                    {
                        textBoxExternalClockrate.Text = "NA";
                    }
                    else
                    {
                        textBoxExternalClockrate.Text = Convert.ToString(clockRate);
                    }
                }
                else
                {
                    doNotChangeTheSynchStatus = false;
                    textBoxClockrate.Text = Convert.ToString(clockRate);
                }
                
                // Rebuilds the labels, the layout and the small reference line in that order,
                // using the loaded values. fillListBoxes is set only after all three succeed; if
                // one throws, it keeps its old value and the message box shows the error.
                getLabels();
                getSetUp();
                getMiniRefLine();
                fillListBoxes = true;
            }
            catch (Exception er) { MessageBox.Show(er.Message, Title); }
            finally { settingsAreRecalled = false; }
        }
        #endregion // end save and recall settings
    }//***END OF CLASS PatternGenerator ***
}//END OF NAMESPACE
