/*
 * Drives the channel list of the logic analyzer window, a set of parallel list boxes whose rows
 * all follow the shared inThisPositionIs array, which maps each display position to a loose
 * channel, a group header or a channel inside a group. Mouse handlers on these list boxes select
 * rows, drag-reorder them and resize their heights. They mostly change shared fields such as
 * inThisPositionIs, itemSize and the trigger arrays, then set fillListBoxes instead of redrawing
 * directly. Dragging and resizing are spread across button-down, mouse-move and button-up or leave
 * handlers: the down handlers arm positionIsTakingPlace, resizing and resizingIstakingPlace, the
 * move handlers act on them, and the up and leave handlers clear them. Right-click handlers
 * rebuild the shared chOptionMenu either for one row or for the column heading, and the format
 * options store one display format per group.
 */
namespace DorroVex
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Printing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media.Effects;

    public partial class LogicAnalyzer : Window
    {
        /// <summary>
        /// Empties all ten list boxes that make up the channel table by removing index 0 until each
        /// count reaches zero, so every column is cleared before the rows are rebuilt.
        /// </summary>
        private void removeListBoxItems()
        {
            while (listBoxChannels.Items.Count > 0)
            {
                listBoxChannels.Items.RemoveAt(0);
            }
            while (listBoxChannelNames.Items.Count > 0)
            {
                listBoxChannelNames.Items.RemoveAt(0);
            }
            while (listBoxChannelStatus.Items.Count > 0)
            {
                listBoxChannelStatus.Items.RemoveAt(0);
            }
            while (listBoxChannelTriggerPatternA.Items.Count > 0)
            {
                listBoxChannelTriggerPatternA.Items.RemoveAt(0);
            }
            while (listBoxChannelTriggerPatternEdgeA.Items.Count > 0)
            {
                listBoxChannelTriggerPatternEdgeA.Items.RemoveAt(0);
            }
            while (listBoxValueAtRef.Items.Count > 0)
            {
                listBoxValueAtRef.Items.RemoveAt(0);
            }
            while (listBoxValueAtTrigger.Items.Count > 0)
            {
                listBoxValueAtTrigger.Items.RemoveAt(0);
            }
            while (listBoxValueAtT1.Items.Count > 0)
            {
                listBoxValueAtT1.Items.RemoveAt(0);
            }
            while (listBoxValueAtT2.Items.Count > 0)
            {
                listBoxValueAtT2.Items.RemoveAt(0);
            }
            while (listBoxAtTheRight.Items.Count > 0)
            {
                listBoxAtTheRight.Items.RemoveAt(0);
            }
        }

        /// <summary>
        /// Sends the calibrated DDS gain to the device as a 16-bit value split across two bytes,
        /// with the command byte in dataOut[1].
        /// </summary>
        private void resetArbgenOffset()
        {
            int gain = calibrate.calValueForTheDDSGain;
            USBDevice.dataOut[1] = 0x4;
            // High byte in dataOut[0] and low byte in dataOut[3]: a gain of 1000 sends 1000 / 256
            // = 3 and 1000 % 256 = 232.
            USBDevice.dataOut[0] = (byte)(gain / 256);
            USBDevice.dataOut[3] = (byte)(gain % 256);
            USBDevice.send();
        }

        /// <summary>
        /// Releasing the button ends any resize drag and asks for the list boxes to be refilled, so
        /// a new row height becomes visible.
        /// </summary>
        private void listBoxChannels_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            resizingIstakingPlace = false;
            fillListBoxes = true;
        }

        /// <summary>
        /// Clicking a row in the channel column either toggles a group open or closed, or starts a
        /// resize when the pointer is over a row border. While a rename is pending, the click
        /// finishes the rename instead.
        /// </summary>
        private void listBoxChannels_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            if (isRenameDone == true)
            {
                try
                {
                    ColorPicker.closeColorPallet = true;
                    if (resizing == false)
                    {
                        // Each entry of inThisPositionIs encodes a row with stride
                        // maxNumberOfChannels + 1. A group header is group * stride +
                        // maxNumberOfChannels. A channel inside a group is (group + 1) * stride +
                        // channel. A loose channel is the bare channel number. For example, with
                        // maxNumberOfChannels = 16 the stride is 17: group 2's header is 50, and
                        // channel 5 in group 2 is 56 (56 / 17 = 3, 56 % 17 = 5).
                        if (listBoxSelectionIndex > -1 && inThisPositionIs[listBoxSelectionIndex] >= maxNumberOfChannels)
                        {
                            // gr is the group number of the clicked header, from the integer
                            // division by the stride.
                            int gr = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                            if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                            {
                                // A group counts as open when the row below its header is one of
                                // its member channels. Such a group is closed; otherwise it is
                                // opened. A header on the last row has nothing below it, so it is
                                // always opened.
                                if (listBoxSelectionIndex + 1 < numberOfItemsInTheListBox)
                                {
                                    if (inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels && inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != (maxNumberOfChannels))
                                        closeGroupInTheListBoxes(gr);
                                    else
                                        openGroupInTheListBoxes(gr);
                                }
                                else
                                    openGroupInTheListBoxes(gr);
                            }
                        }

                        // Marks a drag as started, so the mouse-move handlers stop resize
                        // hit-testing until the button-up handler clears the flag.
                        positionIsTakingPlace = true;
                    }
                    else
                    {
                        // The 30-pixel offset matches the one the mouse-move handlers apply, so
                        // resizingAmount in getTheResizedValue starts at zero.
                        initialResizingPoint = e.GetPosition(null).Y - 30;
                        getResizingInitialConditions();
                    }
                }
                catch { }
            }
            else
                getRename();
        }

        /// <summary>
        /// Shows the row context menu next to the pointer. Items are first removed and then
        /// re-added so they always end up in the same order, and the menu height is reduced by 23
        /// pixels for each item that is dropped.
        /// </summary>
        private void listBoxChannelNames_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (listBoxSelectionIndex > -1)
            {
                bool isGroup = false;
                bool isProbablyInGroup = false;
                int menuItemGapSize = 23;
                // A value below maxNumberOfChannels is a loose channel row and sets isGroup. Any
                // other value that is not a header is a member of a group and sets
                // isProbablyInGroup. The two flags are never set together.
                if (inThisPositionIs[listBoxSelectionIndex] < maxNumberOfChannels)
                    isGroup = true;
                else if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    isProbablyInGroup = true;
                
                if (isRenameDone == true)
                {
                    ColorPicker.closeColorPallet = true;
                    mousePositionY = e.GetPosition(null).Y - 44;
                    // 215 pixels is the height with all six row items present, and each item
                    // removed below subtracts menuItemGapSize from it. For example, a member row
                    // loses three items and ends at 215 - 3 * 23 = 146.
                    chOptionMenu.Height = 215;
                    chOptionMenu.Items.Remove(menuAddColumn);
                    chOptionMenu.Items.Remove(menuSignalColumnOnly);
                    chOptionMenu.Items.Remove(menuRemoveAll);
                    chOptionMenu.Items.Remove(menuExpandAll);
                    chOptionMenu.Items.Remove(menuCollapseAll);
                    chOptionMenu.Items.Remove(menuRename);
                    chOptionMenu.Items.Add(menuRename);
                    chOptionMenu.Items.Remove(menuColor);
                    chOptionMenu.Items.Add(menuColor);
                    chOptionMenu.Items.Remove(RemoveCh);
                    chOptionMenu.Items.Add(RemoveCh);
                    chOptionMenu.Items.Remove(dataFormat);
                    chOptionMenu.Items.Add(dataFormat);
                    chOptionMenu.Items.Remove(MSBOnTopption);
                    chOptionMenu.Items.Add(MSBOnTopption);
                    chOptionMenu.Items.Remove(LSBOnTopOption);
                    chOptionMenu.Items.Add(LSBOnTopOption);

                    // Rows flagged isGroup lose the format and bit-order items. This leaves
                    // dataFormat in the menu only for group header rows.
                    if (isGroup)
                    {
                        chOptionMenu.Items.Remove(dataFormat);
                        chOptionMenu.Height = chOptionMenu.Height - menuItemGapSize;
                        chOptionMenu.Items.Remove(MSBOnTopption);
                        chOptionMenu.Height = chOptionMenu.Height - menuItemGapSize;
                        chOptionMenu.Items.Remove(LSBOnTopOption);
                        chOptionMenu.Height = chOptionMenu.Height - menuItemGapSize;
                    }

                    // Member rows cannot be removed, renamed or given a format on their own, so
                    // these three items are dropped.
                    if (isProbablyInGroup)
                    {
                        chOptionMenu.Items.Remove(RemoveCh);
                        chOptionMenu.Height = chOptionMenu.Height - menuItemGapSize;
                        chOptionMenu.Items.Remove(dataFormat);
                        chOptionMenu.Height = chOptionMenu.Height - menuItemGapSize;
                        chOptionMenu.Items.Remove(menuRename);
                        chOptionMenu.Height = chOptionMenu.Height - menuItemGapSize; 
                    }

                    int moveOptionMenuUp = 0;
                    // Works out how far the menu would extend past the bottom of the window and
                    // lifts it by that amount. For example, a height of 215, a pointer at 600, a
                    // zero bottom margin and a window of 700 give 115, so the menu top goes to
                    // 485. A negative result means the menu fits and is left at the pointer.
                    moveOptionMenuUp = (int)(chOptionMenu.Height + mousePositionY + plotterGrid.Margin.Bottom - this.Height);
                    if (moveOptionMenuUp < 0)
                        moveOptionMenuUp = 0;
                    chOptionMenu.Margin = new Thickness(90, mousePositionY - moveOptionMenuUp, 0, 0);
                    chOptionMenu.Visibility = System.Windows.Visibility.Visible;

                    // For a header row this is the group's number. The result is capped at
                    // maxNumberOfGroups before it is used as an index.
                    int groupNumberNow = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);

                    if (groupNumberNow >= maxNumberOfGroups)
                        groupNumberNow = maxNumberOfGroups;

                    if (numberOfelementsInTheGroup[groupNumberNow] > 1)
                    {
                        // A tick marks the current bit order. The group counts as LSB-on-top only
                        // when its second channel number is larger than its first. Single-channel
                        // groups always show MSB on top.
                        if (groups[groupNumberNow, 1] > groups[groupNumberNow, 0])
                        {
                            MSBOnTopption.Header = "  ID MSB On Top";
                            LSBOnTopOption.Header = "√ ID LSB On Top";
                        }
                        else
                        {
                            MSBOnTopption.Header = "√ ID MSB On Top";
                            LSBOnTopOption.Header = "  ID LSB On Top";
                        }
                    }
                    else
                    {
                        MSBOnTopption.Header = "√ ID MSB On Top";
                        LSBOnTopOption.Header = "  ID LSB On Top";
                    }

                    dataFormatMenu.Visibility = Visibility.Hidden;
                }
                else
                    getRename();
            }
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            makeGroupWindow();
        }

        /// <summary>
        /// Each click moves the clicked channel's edge trigger one step through the cycle none,
        /// rising, falling, either, and back to none. Header rows are ignored, and the list is
        /// refilled so the new symbol is shown.
        /// </summary>
        private void listBoxChannelTriggerPatternEdgeA_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (listBoxChannelTriggerPatternA.SelectedIndex > -1)
            {
                ListBoxItem selectedItem = listBoxChannelTriggerPatternEdgeA.SelectedItem as ListBoxItem;
                string tempContent = selectedItem.Content.ToString(); string tempContent2 = "";

                // Every test reads the old value and writes only tempContent2, so exactly one step
                // is taken. Any unexpected content falls back to none.
                if (tempContent == "") tempContent2 = "↑";
                if (tempContent == "↑") tempContent2 = "↓";
                if (tempContent == "↓") tempContent2 = "↨";
                if (tempContent == "↨") tempContent2 = "";

                // The remainder by the stride gives the bare channel number for both loose
                // channels and group members, so a trigger is always stored per physical channel.
                if (inThisPositionIs[listBoxChannelTriggerPatternEdgeA.SelectedIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    triggerPatternEdgeA[inThisPositionIs[listBoxChannelTriggerPatternEdgeA.SelectedIndex] % (maxNumberOfChannels + 1)] = tempContent2;
                fillListBoxes = true;
            }
        }

        /// <summary>
        /// Cycles the level trigger of the clicked channel through X, 1 and 0. Any content other
        /// than X or 1, including 0, returns to X.
        /// </summary>
        private void listBoxChannelTriggerPatternA_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (listBoxChannelTriggerPatternA.SelectedIndex > -1)
            {
                ListBoxItem selectedItem = listBoxChannelTriggerPatternA.SelectedItem as ListBoxItem;
                string tempContent = selectedItem.Content.ToString(); string tempContent2="X";

                if ( tempContent=="X") tempContent2="1";
                if (tempContent == "1") tempContent2="0";

                if (inThisPositionIs[listBoxChannelTriggerPatternA.SelectedIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    triggerPatternA[inThisPositionIs[listBoxChannelTriggerPatternA.SelectedIndex] % (maxNumberOfChannels + 1)] = tempContent2;
                fillListBoxes = true;
            }
        }

        /// <summary>
        /// Handles a click on a channel name: it toggles a dimmed highlight on that row and starts
        /// either a drag-reorder or a border resize.
        /// </summary>
        private void listBoxChannelNames_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicking the same row again flips alternate, so repeated clicks switch the highlight
            // on and off. Clicking a different row always turns the highlight on.
            if (previousListBoxSelectionIndex != listBoxSelectionIndex)
                alternate = true;
            else
                alternate = !alternate;
            try
            {
                if (alternate)
                {
                    if (listBoxSelectionIndex > -1)
                    {
                        // Highlights the newly clicked row and clears the highlight on the
                        // previous row, so at most one row is dimmed by this handler.
                        dimColorChange[listBoxSelectionIndex] = true;
                        if (previousListBoxSelectionIndex != listBoxSelectionIndex && previousListBoxSelectionIndex > -1)
                            dimColorChange[previousListBoxSelectionIndex] = false;
                    }
                    previousListBoxSelectionIndex = listBoxSelectionIndex;
                }
                else
                    dimColorChange[listBoxSelectionIndex] = false;
            }
            catch { }
            ColorPicker.closeColorPallet = true;
            if (resizing == false)
            {
                // Not over a border, so a drag begins. The source row is remembered for the
                // button-up handler.
                Mouse.OverrideCursor = System.Windows.Input.Cursors.SizeAll;
                positionIsTakingPlace = true;
                indexOfChannelToBeMoved = listBoxSelectionIndex;
            }
            else
            {
                initialResizingPoint = e.GetPosition(null).Y - 30;
                getResizingInitialConditions();
            }
        }

        /// <summary>
        /// Ends a drag started in listBoxChannelNames_MouseLeftButtonDown by moving the dragged row
        /// to the row under the pointer, provided the drop is valid.
        /// </summary>
        private void listBoxChannelNames_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            resizingIstakingPlace = false;
            if (isRenameDone)
                fillListBoxes = true;
            positionIsTakingPlace = false;
            try
            {
                bool placeChannelBoolean = true;
                indexOfDestinationOfChannelToBeMoved = listBoxSelectionIndex;

                // These while loops with an immediate break act as plain if tests. Dropping on the
                // starting row means no move.
                while (indexOfDestinationOfChannelToBeMoved - indexOfChannelToBeMoved == 0)
                {
                    placeChannelBoolean = false;
                    break;
                }
                // A drop onto a member row is walked back to that group's header, so a dragged
                // block never lands inside an open group.
                while (inThisPositionIs[indexOfDestinationOfChannelToBeMoved] > maxNumberOfChannels && inThisPositionIs[indexOfDestinationOfChannelToBeMoved] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    indexOfDestinationOfChannelToBeMoved--;

                // Only loose channels and group headers can be dragged. A member row as the source
                // cancels the move.
                if (inThisPositionIs[indexOfChannelToBeMoved] > maxNumberOfChannels && inThisPositionIs[indexOfChannelToBeMoved] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    placeChannelBoolean = false;

                while (indexOfDestinationOfChannelToBeMoved < 0 || indexOfChannelToBeMoved < 0)
                {
                    placeChannelBoolean = false;
                    break;
                }

                // If a resize is in progress, or the pointer is over a border, the release belongs
                // to resizing and no reorder takes place.
                if (resizingIstakingPlace == true)
                    placeChannelBoolean = false;
                if (resizing == true)
                    placeChannelBoolean = false;

                if (placeChannelBoolean == true)
                    geThePositionIndexOfTheSignalsWhenDragging();
            }
            catch { }
        }

        /// <summary>
        /// Moves the dragged row from indexOfChannelToBeMoved to
        /// indexOfDestinationOfChannelToBeMoved. An open group moves as one block made of its
        /// header plus its members, and the rows in between shift to fill the gap.
        /// </summary>
        private void geThePositionIndexOfTheSignalsWhenDragging()
        {
            int groupNumber = 0;
            int previousGroupSize = 0;
            int presentGroupSize = 0;
            // A snapshot of the current order, so the shifting below reads the old positions while
            // inThisPositionIs is overwritten in place.
            int[] tempholderOFChannelPosition = new int[maxNumberOfItemsInTheListBox];

            for (int q = 0; q < (numberOfItemsInTheListBox); q++)
                tempholderOFChannelPosition[q] = inThisPositionIs[q];

            // If the drop target is an open group header, presentGroupSize holds its member count,
            // so a downward move can land after the whole group.
            if (inThisPositionIs[indexOfDestinationOfChannelToBeMoved] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
            {
                groupNumber = inThisPositionIs[indexOfDestinationOfChannelToBeMoved] / (maxNumberOfChannels + 1);

                if (indexOfDestinationOfChannelToBeMoved + 1 < numberOfItemsInTheListBox && inThisPositionIs[indexOfDestinationOfChannelToBeMoved + 1] > maxNumberOfChannels && inThisPositionIs[indexOfDestinationOfChannelToBeMoved + 1] % (maxNumberOfChannels + 1) != (maxNumberOfChannels))
                    presentGroupSize = numberOfelementsInTheGroup[groupNumber];
            }
            // If the dragged row is an open group header, previousGroupSize holds its member
            // count, so the members travel with it. A closed group or a loose channel leaves this
            // at zero.
            if (inThisPositionIs[indexOfChannelToBeMoved] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
            {
                groupNumber = inThisPositionIs[indexOfChannelToBeMoved] / (maxNumberOfChannels + 1);

                if (indexOfChannelToBeMoved + 1 < numberOfItemsInTheListBox && inThisPositionIs[indexOfChannelToBeMoved + 1] > maxNumberOfChannels && inThisPositionIs[indexOfChannelToBeMoved + 1] % (maxNumberOfChannels + 1) != (maxNumberOfChannels))
                    previousGroupSize = numberOfelementsInTheGroup[groupNumber];
            }

            int moveElementsByThisMuch = previousGroupSize + 1;

            // Moving up: the block is copied to the destination, then the rows that were between
            // destination and source move down by the block size. For example, with
            // [A,B,C,H,h1,h2] and H (index 3, open with two members) dropped on 1, the block size
            // is 3 and the result is [A,H,h1,h2,B,C].
            if (indexOfDestinationOfChannelToBeMoved < indexOfChannelToBeMoved)
            {
                for (int q = 0; q < moveElementsByThisMuch; q++)
                    inThisPositionIs[indexOfDestinationOfChannelToBeMoved + q] = tempholderOFChannelPosition[indexOfChannelToBeMoved + q];

                for (int q = indexOfDestinationOfChannelToBeMoved; q < indexOfChannelToBeMoved; q++)
                    inThisPositionIs[q + (moveElementsByThisMuch)] = tempholderOFChannelPosition[q];
            }
            else
            {
                // Moving down: temp is the last row of the dragged block. The destination moves
                // past any open target group, the block is written backwards so it ends there, and
                // the rows after the old block move up by the block size. For example, [H,h1,X,Y]
                // with H dropped on Y gives [X,Y,H,h1].
                int temp = indexOfChannelToBeMoved + previousGroupSize;

                indexOfDestinationOfChannelToBeMoved = indexOfDestinationOfChannelToBeMoved + presentGroupSize;

                for (int q = 0; q < moveElementsByThisMuch; q++)
                    inThisPositionIs[indexOfDestinationOfChannelToBeMoved - q] = tempholderOFChannelPosition[temp - q];

                int gap = previousGroupSize - presentGroupSize;
                gap = 0;
                for (int q = indexOfDestinationOfChannelToBeMoved - gap; q > temp - gap; q--)
                    inThisPositionIs[q - (moveElementsByThisMuch)] = tempholderOFChannelPosition[q];
            }
            fillListBoxes = true;
        }

        /// <summary>
        /// Removes the selected group or loose channel from the list boxes and records what was
        /// removed. Member rows are left alone. Afterwards no row is selected in any list box.
        /// </summary>
        private void RemoveCh_Click(object sender, RoutedEventArgs e)
        {
            if (listBoxSelectionIndex > -1)
            {
                // This test comes first because group 0's header equals maxNumberOfChannels, which
                // the <= test below would otherwise treat as a loose channel.
                if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    int groupIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                    groupIndexToBeRemoved = groupIndex;

                    removeGroupsFromTheListBoxes(groupIndexToBeRemoved);
                    aGroupIsRemoved = true;
                }
                else if (inThisPositionIs[listBoxSelectionIndex] <= maxNumberOfChannels)
                {
                    int signalIndex = inThisPositionIs[listBoxSelectionIndex];
                    signalIndexToBeRemoved = signalIndex;

                    removeSignalsFromTheListBoxes(signalIndexToBeRemoved);
                    aSignalIsRemoved = true;
                }
            }
            // Clears the selection and pushes that state to every list box, so no column keeps a
            // stale highlighted row.
            listBoxSelectionIndex = -1;
            makeAllListBoxSelectionsTheSame();
        }

        /// <summary>
        /// Selects the row of a group's header, which is stored as maxNumberOfChannels + stride *
        /// group. With 16 channels, group 2 gives 16 + 17 * 2 = 50. If no row matches, the current
        /// selection is left unchanged.
        /// </summary>
        private void findGroupSelectionIndex(int groupIndex)
        {
            for (int q = 0; q < numberOfItemsInTheListBox; q++)
                if (inThisPositionIs[q] == maxNumberOfChannels + (maxNumberOfChannels + 1) * groupIndex)
                {
                    listBoxSelectionIndex = q;
                    return;
                }
        }

        /// <summary>
        /// Selects the row whose value is the bare channel number. This only matches loose
        /// channels, because member rows hold larger encoded values.
        /// </summary>
        private void findSignalSelectionIndex(int chNumber)
        {
            for (int q = 0; q < numberOfItemsInTheListBox; q++)
                if (inThisPositionIs[q] == chNumber)
                {
                    listBoxSelectionIndex = q;
                    return;
                }
        }

        private void MenuItem_Click_3(object sender, RoutedEventArgs e)
        {
            makeSignalWindow();
        }

        /// <summary>
        /// Right-clicking the column heading shows the same chOptionMenu with column-wide actions
        /// instead of row actions: the row items are removed and the column items are appended in a
        /// fixed order. The height is set to 180, and the menu is not moved up to fit the window.
        /// </summary>
        private void labelClockSignalHeading_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (isRenameDone == true)
            {
                try
                {
                    ColorPicker.closeColorPallet = true;

                    mousePositionY = e.GetPosition(null).Y - 44;

                    chOptionMenu.Margin = new Thickness(90, mousePositionY, 0, 0);
                    chOptionMenu.Height = 180;
                    chOptionMenu.Items.Remove(menuRename);
                    chOptionMenu.Items.Remove(RemoveCh);
                    chOptionMenu.Items.Remove(dataFormat);
                    chOptionMenu.Items.Remove(MSBOnTopption);
                    chOptionMenu.Items.Remove(LSBOnTopOption);

                    chOptionMenu.Items.Remove(menuColor);

                    chOptionMenu.Items.Remove(menuAddColumn);
                    chOptionMenu.Items.Add(menuAddColumn);

                    chOptionMenu.Items.Remove(menuAddInterpreter);
                    chOptionMenu.Items.Add(menuAddInterpreter);

                    chOptionMenu.Items.Remove(menuSignalColumnOnly);
                    chOptionMenu.Items.Add(menuSignalColumnOnly);
                    chOptionMenu.Items.Remove(menuRemoveAll);

                    chOptionMenu.Items.Add(menuRemoveAll);
                    chOptionMenu.Items.Remove(menuExpandAll);

                    chOptionMenu.Items.Add(menuExpandAll);
                    chOptionMenu.Items.Remove(menuCollapseAll);

                    chOptionMenu.Items.Add(menuCollapseAll);

                    chOptionMenu.Visibility = System.Windows.Visibility.Visible;
                    dataFormatMenu.Visibility = Visibility.Hidden;
                }
                catch { }
            }
            else
                getRename();
        }

        /// <summary>
        /// Hit-tests the pointer against row borders to choose between an arrow and a resize
        /// cursor, and passes ongoing resize drags to getTheResizedValue. It does nothing while a
        /// row is being dragged.
        /// </summary>
        private void listBoxChannelNames_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (positionIsTakingPlace == false)
            {
                listBoxesMouseVerticalPosition = e.GetPosition(null).Y - 30;

                // Near the bottom of the grid, any resize in progress is cancelled.
                if (listBoxesMouseVerticalPosition > mainGrid.Height - 70)
                    resizingIstakingPlace = false;

                bool isOverResizeMark = false;
                int adjustment = 188;
                int sumOfDisplacements = 0;
                // Adds up the heights of the rows scrolled out above the view, so the pointer
                // position can be converted to a position in the full list.
                for (int q = 0; q < (int)scrollerOffset; q++)
                    sumOfDisplacements = itemSize[inThisPositionIs[q]] + sumOfDisplacements;

                // 188 is the offset from the window-relative pointer Y to the top of the first
                // row. The marker is therefore the distance from the top of the list content.
                int marker = (int)(listBoxesMouseVerticalPosition - adjustment + sumOfDisplacements);
                int itemSizeSum = 0;

                // The running sum is the bottom edge of row q. A pointer within 4 pixels of it
                // counts as over that border. For example, with heights 30 and 40 and no
                // scrolling, Y = 256 gives a marker of 68, which is within 2 pixels of row 1's
                // edge at 70.
                for (int q = 0; q < numberOfItemsInTheListBox; q++)
                {
                    itemSizeSum = itemSizeSum + itemSize[inThisPositionIs[q]];
                    if (Math.Abs(marker - itemSizeSum) < 4)
                    {
                        isOverResizeMark = true;
                        // Once a resize has started, resizingIndex is kept, so the drag stays with
                        // the row that was grabbed even when the pointer passes other borders.
                        if (resizingIstakingPlace == true)
                            break;
                        resizingIndex = q;
                        break;
                    }
                }

                if (isRenameDone == true)
                {
                    if (listBoxesMouseVerticalPosition < 200)
                        if (listBoxesMouseVerticalPosition > mainGrid.Height - 70)
                        {
                            resizing = false;
                            resizingIstakingPlace = false;
                            Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                        }

                    try
                    {
                        // Updates the height of the row being resized before the cursor is chosen.
                        // A failure anywhere in this block cancels the resize.
                        getTheResizedValue();

                        if (isOverResizeMark == true)
                        {
                            resizing = true;
                            Mouse.OverrideCursor = System.Windows.Input.Cursors.SizeNS;
                        }
                        else
                        {
                            Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                            resizing = false;
                        }
                        // Stored so the next move can compute its direction and step size in
                        // getTheResizedValue.
                        previousListBoxesMouseVerticalPosition = listBoxesMouseVerticalPosition;
                    }
                    catch
                    {
                        resizingIstakingPlace = false;
                    }
                }
            }
        }

        /// <summary>
        /// Does the same hit-test as listBoxChannelNames_MouseMove, but here resizingIndex is
        /// updated on every border hit, even during a resize.
        /// </summary>
        private void listBoxChannels_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            if (positionIsTakingPlace == false)
            {
                listBoxesMouseVerticalPosition = e.GetPosition(null).Y - 30;

                if (listBoxesMouseVerticalPosition > mainGrid.Height - 70)
                    resizingIstakingPlace = false;

                bool isOverResizeMark = false;
                int adjustment = 188;
                int sumOfDisplacements = 0;
                for (int q = 0; q < (int)scrollerOffset; q++)
                    sumOfDisplacements = itemSize[inThisPositionIs[q]] + sumOfDisplacements;

                int marker = (int)(listBoxesMouseVerticalPosition - adjustment + sumOfDisplacements);
                int itemSizeSum = 0;

                for (int q = 0; q < numberOfItemsInTheListBox; q++)
                {
                    itemSizeSum = itemSizeSum + itemSize[inThisPositionIs[q]];
                    if (Math.Abs(marker - itemSizeSum) < 4)
                    {
                        isOverResizeMark = true;
                        resizingIndex = q;
                        break;
                    }
                }

                if (isRenameDone == true)
                {
                    if (listBoxesMouseVerticalPosition < 200)
                        if (listBoxesMouseVerticalPosition > mainGrid.Height - 70)
                        {
                            resizing = false;
                            resizingIstakingPlace = false;
                            Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                        }

                    try
                    {
                        getTheResizedValue();

                        if (isOverResizeMark == true)
                        {
                            resizing = true;
                            Mouse.OverrideCursor = System.Windows.Input.Cursors.SizeNS;
                        }
                        else
                        {
                            resizing = false;
                            Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                        }
                        previousListBoxesMouseVerticalPosition = listBoxesMouseVerticalPosition;
                    }
                    catch
                    {
                        resizingIstakingPlace = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the height of row resizingIndex from how far the pointer has moved since the resize
        /// started, and clamps it to defaultListBoxHeight. It runs only while resizingIstakingPlace
        /// is set.
        /// </summary>
        private void getTheResizedValue()
        {
            if (resizingIstakingPlace)
            {
                // Pointer movement since the previous move event, used to detect the first drag
                // direction and to limit how often the rows are refilled.
                int direction = (int)(listBoxesMouseVerticalPosition - previousListBoxesMouseVerticalPosition);

                if (resizingDirectionIsFound == false)
                {
                    // On the first downward step the starting height is captured again. Any
                    // nonzero step then fixes the direction for the rest of the drag.
                    if (direction > 0)
                        getResizingInitialConditions();
                    if (direction != 0)
                        resizingDirectionIsFound = true;
                }

                // New height is the height before the drag plus the total displacement. For
                // example, a height of 40, a start at 300 and a pointer at 325 give 65.
                resizingAmount = listBoxesMouseVerticalPosition - initialResizingPoint;
                itemSize[inThisPositionIs[resizingIndex]] = itemSizeBeforeResizing + (int)resizingAmount;

                // Shrinking below the default height clamps the row to that height and ends the
                // resize, so a row can never collapse.
                if (itemSize[inThisPositionIs[resizingIndex]] < defaultListBoxHeight)
                {
                    itemSize[inThisPositionIs[resizingIndex]] = defaultListBoxHeight;
                    resizingIstakingPlace = false;
                }

                // Refills only on steps larger than 2 pixels, so small pointer jitter does not
                // rebuild the list boxes.
                if (Math.Abs(direction) > 2)
                    fillListBoxes = true;
            }
            else
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }

        private void chOptionMenu_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Captures the current height of row resizingIndex as the base for getTheResizedValue and
        /// arms the resize. resizingIndex must already point at the grabbed row.
        /// </summary>
        private void getResizingInitialConditions()
        {
            itemSizeBeforeResizing = itemSize[inThisPositionIs[resizingIndex]];
            resizingIstakingPlace = true;
            resizingDirectionIsFound = false;
        }

        /// <summary>
        /// Copies height, colour and identity for each display position into the per-row arrays the
        /// plotter reads. Member rows are reduced to their physical channel number, so 56 with a
        /// stride of 17 becomes 5. Headers keep their encoded value.
        /// </summary>
        private void getTheListForThePlotter()
        {
            for (int q = 0; q < numberOfItemsInTheListBox; q++)
            {
                itemHeight[q] = itemSize[inThisPositionIs[q]];
                redColor[q] = redC[inThisPositionIs[q]];
                greenColor[q] = greenC[inThisPositionIs[q]];
                blueColor[q] = blueC[inThisPositionIs[q]];
                plotterList[q] = inThisPositionIs[q];

                if (inThisPositionIs[q] > maxNumberOfChannels && inThisPositionIs[q] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    plotterList[q] = inThisPositionIs[q] % (maxNumberOfChannels + 1);
            }
        }

        /// <summary>
        /// Mirrors a selection made in the right-hand list box to all other list boxes. That box
        /// has one extra item at index 0, so its indices are shifted down by one and item 0 is
        /// never used.
        /// </summary>
        private void listBoxAtTheRight_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated && listBoxAtTheRight.SelectedIndex > 0)
            {
                // The handler acts only while this flag is false and sets it before syncing. It
                // does not clear the flag itself.
                selectionFromListBoxesIsInitiated = true;
                listBoxSelectionIndex = listBoxAtTheRight.SelectedIndex - 1;

                makeAllListBoxSelectionsTheSame();
            }
        }

        /// <summary>
        /// Marking the event handled stops the ScrollViewer from scrolling to an item when it is
        /// selected or focused, so the parallel list boxes stay aligned.
        /// </summary>
        private void ListBoxItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }

        private void buttonGroup_Click(object sender, RoutedEventArgs e)
        {
            getGroups();
        }

        /// <summary>
        /// Builds maxNumberOfGroups groups of randomly chosen distinct channels, once only, and
        /// adds each one to the list boxes.
        /// </summary>
        private void getGroups()
        {
            numberOfBuiltGroups = maxNumberOfGroups;

            if (groupsAreMade == false)
            {
                Random randomNumber;
                int[] numberOfChannelsInEachGroup;
                Guid G = Guid.NewGuid();
                // The seed is the first eight hex digits of a new GUID, which fit in 32 bits and
                // are parsed with NumberStyles.HexNumber.
                randomNumber = new Random(int.Parse(G.ToString().Substring(0, 8), System.Globalization.NumberStyles.HexNumber));

                numberOfChannelsInEachGroup = new int[maxNumberOfGroups];
                // Each group gets between 1 and 15 channels, because Random.Next excludes its
                // upper bound. Group 0 is then set to all 16.
                for (int q = 0; q < numberOfBuiltGroups; q++)
                {
                    int tempInt = randomNumber.Next(1, 16);
                    numberOfChannelsInEachGroup[q] = tempInt;
                }

                numberOfChannelsInEachGroup[0] = 16;
                for (int i = 0; i < numberOfBuiltGroups; i++)
                {
                    groupNames[i] = Guid.NewGuid().ToString().Substring(0, 8);
                    isTheGroupBuilt[i] = true;
                    isTheGroupAProtocol[i] = false;
                    numberOfelementsInTheGroup[i] = numberOfChannelsInEachGroup[i];
                    int tempInt = randomNumber.Next(0, 16);
                    groups[i, 0] = tempInt;

                    // Rejection sampling: a channel number already in the group decrements j, so
                    // that slot is drawn again. This keeps members distinct, and group 0 ends up
                    // with every value from 0 to 15.
                    for (int j = 1; j < (numberOfChannelsInEachGroup[i]); j++)
                    {
                        tempInt = randomNumber.Next(0, 16);
                        int check = 0;
                        while (tempInt != groups[i, check] && check < j)
                            check++;
                        if (check == j)
                            groups[i, j] = tempInt;
                        else
                            j--;
                    }
                    // Selection sort in descending order: each pass finds the largest remaining
                    // channel and swaps it into position numberHolder. This leaves the MSB on top,
                    // which is what the row menu's tick reports.
                    int valueHolder = 0;
                    int numberHolder = 0;
                    int index = numberHolder;
                    while (numberHolder < numberOfChannelsInEachGroup[i])
                    {
                        for (int k = numberHolder; k < numberOfChannelsInEachGroup[i]; k++)
                        {
                            if (groups[i, k] > valueHolder)
                            {
                                valueHolder = groups[i, k];
                                index = k;
                            }
                        }
                        valueHolder = groups[i, index];
                        groups[i, index] = groups[i, numberHolder];
                        groups[i, numberHolder] = valueHolder;
                        valueHolder = 0;
                        numberHolder++;
                        index = numberHolder;
                    }
                    addGroupsToTheListBoxes(i);
                    updategroupAndSignalWindowsForAChange = true;
                    groupsAreMade = true;
                }
            }
        }

        /// <summary>
        /// Clears the list and builds a single protocol group 0 with channels 9, 0 and 8, labelled
        /// SS, SCLK and MOSI by channel number, along with fixed SPI settings and hex display.
        /// </summary>
        private void getProtocols()
        {
            removeAll();

            numberOfBuiltGroups = 1;

            isTheGroupBuilt[0] = true;
            groups[0, 0] = 9; groups[0, 1] = 0; groups[0, 2] = 8;
            protocol[0, 9] = "SS"; protocol[0, 0] = "SCLK"; protocol[0, 8] = "MOSI";

            numberOfelementsInTheGroup[0] = 3;
            isTheGroupAProtocol[0] = true;
            isSPIChipSelectActiveHigh[0] = false;
            isMSBTranferedFirst[0] = true;
            isSPIModeRisingClock[0] = true;
            isProtocolSynchedWithEnable[0] = true;
            isProtocolCAN2A[0] = true;
            isGroupDisplayedInHexFormat[0] = true;

            addGroupsToTheListBoxes(0);
            updategroupAndSignalWindowsForAChange = true;
            groupsAreMade = true;
        }

        /// <summary>
        /// Leaving either list box, or releasing the button over the grid, ends any resize. The
        /// cursor is reset because Mouse.OverrideCursor applies to the whole application until it
        /// is replaced.
        /// </summary>
        private void listBoxChannels_MouseLeave(object sender, MouseEventArgs e)
        {
            resizingIstakingPlace = false;
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }

        private void listBoxChannelNames_MouseLeave(object sender, MouseEventArgs e)
        {
            resizingIstakingPlace = false;
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }

        private void mainGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            resizingIstakingPlace = false;
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }

        private void labelClockSignal_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Opens the format submenu 30 pixels above the option menu's top and to its right.
        /// </summary>
        private void dataFormat_Click(object sender, RoutedEventArgs e)
        {
            dataFormatMenu.Margin = new Thickness(200,chOptionMenu.Margin.Top-30,0,0);
            dataFormatMenu.Visibility = System.Windows.Visibility.Visible;
            getSetUp();
        }

        private void dataFormatMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            dataFormatMenu.Visibility = System.Windows.Visibility.Hidden;
        }

        private void dataFormatMenu_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// The row menu keeps dataFormat only for group header rows, so the division yields the
        /// selected header's group number. Each format handler sets its own flag and clears the six
        /// others, so one format holds per group.
        /// </summary>
        private void analogOption_Click(object sender, RoutedEventArgs e)
        {
            int indexOfGroupToDisplay = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);

            isGroupDisplayedInAnalogFormat[indexOfGroupToDisplay] = true;

            isGroupDisplayedInBinaryFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInHexFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInDecimalFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInASCIIFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInOctalFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInHTMLFormat[indexOfGroupToDisplay] = false;

            getSetUp();
        }

        /// <summary>
        /// Same pattern as analogOption_Click: the group under the selected header is switched to
        /// binary and the other six formats are cleared.
        /// </summary>
        private void binaryOption_Click(object sender, RoutedEventArgs e)
        {
            int indexOfGroupToDisplay = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);

            isGroupDisplayedInBinaryFormat[indexOfGroupToDisplay] = true;

            isGroupDisplayedInAnalogFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInHexFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInDecimalFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInASCIIFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInOctalFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInHTMLFormat[indexOfGroupToDisplay] = false;
            getSetUp();
        }

        /// <summary>
        /// Switches the selected header's group to hex display and clears the other six format
        /// flags.
        /// </summary>
        private void HexlOption_Click(object sender, RoutedEventArgs e)
        {
            int indexOfGroupToDisplay = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);

            isGroupDisplayedInHexFormat[indexOfGroupToDisplay] = true;

            isGroupDisplayedInAnalogFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInBinaryFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInDecimalFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInASCIIFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInOctalFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInHTMLFormat[indexOfGroupToDisplay] = false;
            getSetUp();
        }

        /// <summary>
        /// Switches the selected header's group to decimal display and clears the other six format
        /// flags.
        /// </summary>
        private void DecimalOption_Click(object sender, RoutedEventArgs e)
        {
            int indexOfGroupToDisplay = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);

            isGroupDisplayedInDecimalFormat[indexOfGroupToDisplay] = true;

            isGroupDisplayedInHexFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInAnalogFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInBinaryFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInASCIIFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInOctalFormat[indexOfGroupToDisplay] = false;
            isGroupDisplayedInHTMLFormat[indexOfGroupToDisplay] = false;
            getSetUp();
        }
    }
}
