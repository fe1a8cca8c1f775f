/*
 * Handles the MSO window's menu, mouse and button events. Each handler changes shared fields of
 * the partial class, such as group order and number format, visible columns and markers, the
 * memory offset and span of the view, or which side window is open. It then calls getSetUp or
 * getLabels with the new state. Group handlers find the selected group through inThisPositionIs,
 * whose codes are read as group*(maxNumberOfChannels+1)+slot, where a slot equal to
 * maxNumberOfChannels marks a group header. Heading right-clicks store a columnSelection code that
 * removeTheColumn reads later.
 */
using Microsoft.Win32;
using System.IO.Ports;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DorroVex
{
    public partial class MSO
    {
        /// <summary>
        /// Reverses the member order of the selected group, but only when the group has more than
        /// one member and is shown expanded, meaning the next list item is a non-header member of a
        /// group above zero. The first member must also hold a higher channel index than the
        /// second. For example, [7,6,5] becomes [5,6,7]. If the group is already ascending, nothing
        /// changes, not even the menu check marks.
        /// </summary>
        private void LSBOnTopOption_Click(object sender, RoutedEventArgs e)
        {
            // Integer division drops the slot part of the code. With maxNumberOfChannels 16 the
            // stride is 17, so code 35 gives group 2 and slot 1.
            int groupNumber = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            if (listBoxSelectionIndex + 1 < numberOfItemsInTheListBox && numberOfelementsInTheGroup[groupNumber] > 1)
                if (inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels && inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels)
                    if (groups[groupNumber, 1] < groups[groupNumber, 0])
                    {
                        MSBOnTopption.Header = "ID MSB On Top";
                        LSBOnTopOption.Header = "√  ID LSB On Top";
                        // The group is copied to a temporary array before it is rewritten, because
                        // reversing in place from the front would overwrite entries that are still
                        // needed.
                        int tempNumberOfMembers = numberOfelementsInTheGroup[groupNumber];
                        int[] tempGroup = new int[tempNumberOfMembers];
                        for (int i = 0; i < tempNumberOfMembers; i++)
                        {
                            tempGroup[i] = groups[groupNumber, i];
                        }
                        for (int i = 0; i < tempNumberOfMembers; i++)
                        {
                            groups[groupNumber, i] = tempGroup[tempNumberOfMembers - i - 1];
                        }
                        // Closing and then reopening the group rebuilds its rows in the list boxes
                        // in the new member order.
                        closeGroupInTheListBoxes(groupNumber);
                        openGroupInTheListBoxes(groupNumber);
                    }
        }
        private void twosComplimentOption_Click(object sender, RoutedEventArgs e)
        {
            int groupNumber = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            // This flips the current setting, so choosing the option twice returns the group to
            // plain binary.
            isGroupDisplayedIn2sComplementFormat[groupNumber] = !isGroupDisplayedIn2sComplementFormat[groupNumber];
            getSetUp();
        }
        private void MSBMSBption_Click(object sender, RoutedEventArgs e)
        {
            // This handler and the next differ only in the isMsbMsb value they store for the
            // selected group.
            int groupNumber = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isMsbMsb[groupNumber] = true;
            getSetUp();
        }
        private void MSBLSBOption_Click(object sender, RoutedEventArgs e)
        {
            int groupNumber = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isMsbMsb[groupNumber] = false;
            getSetUp();
        }
        /// <summary>
        /// A left click anywhere on the grid finishes any pending rename, hides all four pop-up
        /// menus and clears the highlight on the previously selected row. Every exception in these
        /// steps is swallowed, so a failure in one step silently skips the rest.
        /// </summary>
        private void mainGrid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (isRenameDone == false)
                    getRename();
                chOptionMenu.Visibility = Visibility.Hidden;
                dataFormatMenu.Visibility = Visibility.Hidden;
                columnMenu.Visibility = Visibility.Hidden;
                removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
                // Setting Topmost and then clearing it brings the window to the front without
                // leaving it pinned above other windows.
                this.Topmost = true;
                this.Topmost = false;
                // A value of -1 means nothing was selected before, so there is no row highlight to
                // clear.
                if (previousListBoxSelectionIndex > -1)
                    dimColorChange[previousListBoxSelectionIndex] = false;
                if (ColorPicker.coloringIsDone)
                    clearScreen();
            }
            catch { }
        }
        private void menuAddColumn_Click(object sender, RoutedEventArgs e)
        {
            columnMenu.Visibility = Visibility.Visible;
        }
        private void menuAddInterpreter_Click(object sender, RoutedEventArgs e)
        {
            makeProtocolWindow();
        }
        /// <summary>
        /// Keeps the group, protocol and signal windows exclusive. Opening one raises the close
        /// flags of any other that is open, instead of closing it directly. If this window is
        /// already open, it only raises a bring-to-front flag and creates no second instance.
        /// </summary>
        private void makeGroupWindow()
        {
            if (!groupWindowIsAdded)
            {
                if (protocolWindowIsAdded)
                    closeProtocolWindow = true;
                if (signalWindowIsAdded)
                    closeSignalWindow = true;
                Window groupMenu = new MSOgroup();
                groupMenu.Show();
                groupWindowIsAdded = true;
                // getSetUp runs only after the window is created and the added flag is set, so it
                // sees the new window state.
                getSetUp();
            }
            else
            {
                bringGroupWindowToFront = true;
            }
        }
        /// <summary>
        /// Follows the same pattern as makeGroupWindow, but for the protocol window.
        /// </summary>
        private void makeProtocolWindow()
        {
            if (!protocolWindowIsAdded)
            {
                if (groupWindowIsAdded)
                    closeGroupWindow = true;
                if (signalWindowIsAdded)
                    closeSignalWindow = true;
                Window protocolMenu = new MSOprotocol();
                protocolMenu.Show();
                protocolWindowIsAdded = true;
                getSetUp();
            }
            else
            {
                bringProtocolWindowToFront = true;
            }
        }
        /// <summary>
        /// Follows the same pattern as makeGroupWindow, but for the signal window.
        /// </summary>
        private void makeSignalWindow()
        {
            if (!signalWindowIsAdded)
            {
                if (groupWindowIsAdded)
                    closeGroupWindow = true;
                if (protocolWindowIsAdded)
                    closeProtocolWindow = true;
                Window signalMenu = new MSOsignal();
                signalMenu.Show();
                signalWindowIsAdded = true;
                getSetUp();
            }
            else
            {
                bringSignalWindowToFront = true;
            }
        }
        private void menuRemoveAll_Click(object sender, RoutedEventArgs e)
        {
            removeAll();
        }
        /// <summary>
        /// Clears every channel and group from the display and returns the list box bookkeeping to
        /// its starting state.
        /// </summary>
        private void removeAll()
        {
            for (int i = 0; i < maxNumberOfChannels; i++)
            {
                addSignal[i] = false;
                removeSignal[i] = false;
                isTheChannelDisplayed[i] = false;
            }
            for (int i = 0; i < maxNumberOfGroups; i++)
            {
                removeGroup[i] = false;
                addGroup[i] = false;
                isTheGroupDisPlayed[i] = false;
            }
            for (int i = 0; i < maxNumberOfItemsInTheListBox; i++)
            {
                // Restores the identity mapping, in which each list position holds its own code,
                // along with the default row height and no dimming.
                inThisPositionIs[i] = i;
                itemSize[i] = defaultListBoxHeight;
                dimColorChange[i] = false;
            }
            indexOfChannelToBeMoved = -1;
            indexOfDestinationOfChannelToBeMoved = -1;
            // A selection index of -1 and an item count of 0 make the list empty before the list
            // box items and offsets are cleared.
            listBoxSelectionIndex = -1;
            numberOfItemsInTheListBox = 0;
            removeListBoxItems();
            resetListBoxesOffset();
            // This flag asks the group and signal windows to pick up the change.
            updategroupAndSignalWindowsForAChange = true;
        }
        /// <summary>
        /// Shows the signal column alone by clearing every optional column flag, including both
        /// marker value columns and the reference column.
        /// </summary>
        private void menuSignalColumnOnly_Click(object sender, RoutedEventArgs e)
        {
            signalColumnOnly = true;
            chIdColumnAdded = false;
            chStatusColumnAdded = false;
            triggerPatternAColumnAdded = false;
            triggerPatternEdgeAColumnAdded = false;
            v1ColumnIsAdded = false;
            v2ColumnIsAdded = false;
            markerRefColumnIsAdded = false;
            getSetUp();
        }
        /// <summary>
        /// Opens every collapsed group. A header counts as collapsed when the next item is a plain
        /// channel (code below maxNumberOfChannels), another header, or when the header is the last
        /// item.
        /// </summary>
        private void menuExpandAll_Click(object sender, RoutedEventArgs e)
        {
            for (int item = 0; item < numberOfItemsInTheListBox; item++)
            {
                if (inThisPositionIs[item] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    int groupNumber = inThisPositionIs[item] / (maxNumberOfChannels + 1);
                    // The loop bound numberOfItemsInTheListBox is read again on each pass, so rows
                    // added by opening a group are still visited.
                    if (inThisPositionIs[item + 1] < maxNumberOfChannels || inThisPositionIs[item + 1] % (maxNumberOfChannels + 1) == maxNumberOfChannels || item + 1 == numberOfItemsInTheListBox)
                    {
                        // The header's position becomes the selection before each call, and the
                        // helpers are given only the group number.
                        listBoxSelectionIndex = item;
                        openGroupInTheListBoxes(groupNumber);
                    }
                }
            }
        }
        /// <summary>
        /// Closes every expanded group, the reverse test of menuExpandAll. A header counts as
        /// expanded when it is followed by a member code above maxNumberOfChannels that is not
        /// itself a header.
        /// </summary>
        private void menuCollapseAll_Click(object sender, RoutedEventArgs e)
        {
            for (int item = 0; item < numberOfItemsInTheListBox; item++)
            {
                if (inThisPositionIs[item] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    int groupNumber = inThisPositionIs[item] / (maxNumberOfChannels + 1);
                    if (inThisPositionIs[item + 1] > maxNumberOfChannels && inThisPositionIs[item + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels && item + 1 != numberOfItemsInTheListBox)
                    {
                        listBoxSelectionIndex = item;
                        closeGroupInTheListBoxes(groupNumber);
                    }
                }
            }
        }
        private void columnMenu_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }
        /// <summary>
        /// The column menu hides as soon as the pointer leaves it, so it needs no separate close
        /// action.
        /// </summary>
        private void columnMenu_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            columnMenu.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Adding any extra column clears signalColumnOnly, so the signal-only layout is left.
        /// </summary>
        private void menuChID_Click(object sender, RoutedEventArgs e)
        {
            signalColumnOnly = false;
            chIdColumnAdded = true;
            getSetUp();
        }
        /// <summary>
        /// The V1 column also turns on the marker pair, because its values depend on the markers
        /// being shown.
        /// </summary>
        private void menuMarker1_Click(object sender, RoutedEventArgs e)
        {
            addMarkers = true;
            v1ColumnIsAdded = true;
            signalColumnOnly = false;
            getSetUp();
        }
        private void menuMarker2_Click(object sender, RoutedEventArgs e)
        {
            addMarkers = true;
            v2ColumnIsAdded = true;
            signalColumnOnly = false;
            getSetUp();
        }
        private void menuChStatus_Click(object sender, RoutedEventArgs e)
        {
            signalColumnOnly = false;
            chStatusColumnAdded = true;
            getSetUp();
        }
        private void menuEdge_Click(object sender, RoutedEventArgs e)
        {

        }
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
        /// Turns the trigger marker on if needed and centres the view on the trigger sample. For
        /// example, with memoryPreTriggerFill 1000 and memorySpan 400, the offset is 1000-200 =
        /// 800. With a fill of 100 the result, -100, is clamped to 0.
        /// </summary>
        private void goToTrigger_Click(object sender, RoutedEventArgs e)
        {
            if (addTriggerMarker == false)
                addTriggerMarker = true;
            getSetUp();
            memoryOffset = memoryPreTriggerFill - memorySpan / 2;
            if (memoryOffset < 0)
                memoryOffset = 0;
            // getLabels runs after the offset change so the labels match the new view position.
            getLabels();
        }
        private void menuTriggerEdgeA_Click(object sender, RoutedEventArgs e)
        {
            signalColumnOnly = false;
            triggerPatternEdgeAColumnAdded = true;
            getSetUp();
        }
        private void menuTriggerEdgeB_Click(object sender, RoutedEventArgs e)
        {

        }
        private void buttonSamplesOrTime_Click(object sender, RoutedEventArgs e)
        {
            showTime = !showTime;
            getSetUp();
        }
        /// <summary>
        /// Each heading's right-click handler stores its own columnSelection code (0 and 2 to 8)
        /// for removeTheColumn and opens the column pop-up near the pointer. The pointer position
        /// is taken relative to the window and shifted by fixed offsets.
        /// </summary>
        private void labelClockChannelHeading_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            columnSelection = 0;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new System.Windows.Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }
        private void labelClockStatusHeading_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            columnSelection = 2;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new System.Windows.Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }
        private void labelClockTriggerPatternAHeading_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            columnSelection = 3;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new System.Windows.Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }
        private void labelClockTriggerPatternEdgeAHeading_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            columnSelection = 4;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new System.Windows.Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }
        private void labelClockValueAtRefHeading_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            columnSelection = 5;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new System.Windows.Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }
        private void labelClockValueAtTriggerHeading_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            columnSelection = 6;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new System.Windows.Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }
        private void labelClockValueAtT1Heading_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            columnSelection = 7;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new System.Windows.Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }
        private void labelClockValueAtT2Heading_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            columnSelection = 8;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new System.Windows.Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }
        /// <summary>
        /// Clears the flag of the column whose heading was right-clicked. Removing the reference
        /// column also hides the reference marker. Removing either V1 or V2 turns off the marker
        /// pair, even if the other column is still added. Selection 6 and any other code change
        /// nothing before the redraw.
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
                    markerRefColumnIsAdded = false;
                    addRefMarker = false;
                    break;
                case 7:
                    v1ColumnIsAdded = false;
                    addMarkers = false;
                    break;
                case 8:
                    v2ColumnIsAdded = false;
                    addMarkers = false;
                    break;
                default:
                    break;
            }
            getSetUp();
        }
        /// <summary>
        /// Swaps the remove/add pop-up for the column menu, so only one of the two is visible.
        /// </summary>
        private void addExtraColumns_Click(object sender, RoutedEventArgs e)
        {
            columnMenu.Visibility = Visibility.Visible;
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
        }
        private void removeAndAddColumnsMenu_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
        }
        private void MenuMarkerA_Click(object sender, RoutedEventArgs e)
        {
            addMarkerLine();
        }
        /// <summary>
        /// Turns on the reference marker and its value column, which also leaves the signal-only
        /// layout.
        /// </summary>
        private void addMarkerLine()
        {
            markerRefColumnIsAdded = true;
            addRefMarker = true;
            signalColumnOnly = false;
            getSetUp();
        }
        private void plotterMenu_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            plotterMenu.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Toggles the trigger marker on or off before the redraw.
        /// </summary>
        private void menuTrigMarker_Click(object sender, RoutedEventArgs e)
        {
            if (addTriggerMarker == false)
                addTriggerMarker = true;
            else
                addTriggerMarker = false;
            getSetUp();
        }
        /// <summary>
        /// Turning the reference marker on leaves its value column off. Turning it off runs the
        /// plotter resizing set-up before the general set-up.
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
        /// Switches between the state list and waveform views. buttonHome checks this flag and does
        /// nothing while the state list is shown.
        /// </summary>
        private void buttonStateWaveform_Click(object sender, RoutedEventArgs e)
        {
            showStateList = !showStateList;
            getSetUp();
        }
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            getPlotterResizingSetUp();
        }
        private void MSO_Loaded(object sender, RoutedEventArgs e)
        {
            forSomeReason();
        }
        /// <summary>
        /// Runs the set-up once with the marker pair and the V1 column enabled, then again with
        /// both disabled. The result is that both flags are false whatever their values were on
        /// load.
        /// </summary>
        private void forSomeReason()
        {
            addMarkers = true;
            v1ColumnIsAdded = true;
            getSetUp();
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
        /// Does the same as goToTrigger: turns the trigger marker on, then centres on
        /// memoryPreTriggerFill with the offset clamped at zero.
        /// </summary>
        private void goTTrigger_Click(object sender, RoutedEventArgs e)
        {
            if (addTriggerMarker == false)
                addTriggerMarker = true;
            getSetUp();
            memoryOffset = memoryPreTriggerFill - memorySpan / 2;
            if (memoryOffset < 0)
                memoryOffset = 0;
            getLabels();
        }
        /// <summary>
        /// Centres the view on memoryLocationOfRefLine in the same way as the trigger jump, and
        /// turns the reference marker on if it was off. Unlike the trigger jump, it calls no
        /// getSetUp and refreshes only the labels.
        /// </summary>
        private void goToReference_Click(object sender, RoutedEventArgs e) 
        {
            if (addRefMarker == false)
            {
                markerRefColumnIsAdded = false;
                addRefMarker = true;
            }
            // For example, with the reference line at 300 and a span of 1000, 300-500 = -200, so
            // the offset is clamped to 0.
            memoryOffset = memoryLocationOfRefLine - memorySpan / 2;
            if (memoryOffset < 0)
                memoryOffset = 0;
            getLabels();
        }
        private void buttonGoToThebeginningOfTheMemory_Click(object sender, RoutedEventArgs e)
        {
            memoryOffset = 0;
            getLabels();
        }
        private void buttonGoToTheEndOfTheMemory_Click(object sender, RoutedEventArgs e)
        {
            // Places the view window over the last memorySpan samples. For example, with memory
            // 4000 and span 500, the offset is 3500.
            memoryOffset = memory - memorySpan;
            getLabels();
        }
        /// <summary>
        /// Resets to zoom 1 with the whole memory in view, and only acts in the waveform view.
        /// </summary>
        private void buttonHome_Click(object sender, RoutedEventArgs e)
        {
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
            getAutoTrigger();
        }
        /// <summary>
        /// Sends an auto-trigger setting to the device. The locals give a name to each flag passed
        /// with a position number to USBDevice, and the auto-level flag is sent inverted. setScope
        /// is called only after all four values are set. The single, normal and auto mode fields
        /// are then left with only auto true before the redraw.
        /// </summary>
        private void getAutoTrigger()
        {
            Oscilloscope.trigIndex = 1;
            bool normalTrig4CH1 = true;
            bool fourChan = false;
            bool singleSeq = true;
            bool autoLevel = true;
            USBDevice.getThirdWordByteLSB(2,normalTrig4CH1);
            USBDevice.getFirstWordByteLSB(3, fourChan);
            USBDevice.getFirstWordByteLSB(4, singleSeq);
            USBDevice.getThirdWordByteLSB(3, !autoLevel);
            USBDevice.setScope();
            single = false;
            normal = false;
            auto = true;
            getSetUp();
        }
    }
}
