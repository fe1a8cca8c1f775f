/*
 * Handles mouse and menu interaction for the MSO window's channel list. Each list row is described
 * by a code in inThisPositionIs: a code whose remainder modulo maxNumberOfChannels + 1 equals
 * maxNumberOfChannels marks a group header, codes below maxNumberOfChannels are standalone
 * channels, and other codes above maxNumberOfChannels are group members whose channel is that
 * remainder. A left-button press on the names starts either a drag or a row-height resize, and the
 * release finishes the drag by reordering the codes in inThisPositionIs. Meanwhile the mouse-move
 * handlers detect when the pointer sits on a row's bottom edge and call getTheResizedValue to
 * apply a running resize. Right-clicks rebuild one shared context menu for a row or for the column
 * heading, and its items set per-group display formats and bit order. Most handlers only change
 * shared arrays and set fillListBoxes, and one routine fills random demo groups while another
 * builds a fixed SPI-style protocol group.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Media;
using System.Runtime.InteropServices;
using System.Printing;
using Microsoft.Win32;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for MSO.xaml
    /// </summary>
    public partial class MSO : Window
    {
        /// <summary>
        /// Builds the context menu for the selected row. Group headers get rename, color, remove,
        /// data format and both bit-order items. Standalone channels lose the three format and
        /// order items, and group members lose remove, data format and rename. Each removal takes
        /// 23 from the 215 height, so both reduced menus end at 146. While isRenameDone is false,
        /// getRename is called instead of showing the menu.
        /// </summary>
        private void listBoxChannelNames_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (listBoxSelectionIndex > -1)
            {
                Boolean showDatFormat = false;
                Boolean showDatFormatSelect = false;
                Int32 hightDiff = 23;
                // Codes below maxNumberOfChannels are standalone channels; otherwise any code that
                // is not a header is a group member. A header code, including maxNumberOfChannels
                // itself for group 0, sets neither flag and keeps the full menu.
                if (inThisPositionIs[listBoxSelectionIndex] < maxNumberOfChannels)
                {
                    showDatFormatSelect = true;
                }
                else if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                {
                    showDatFormat = true;
                }
                if (isRenameDone)
                {
                    ColorPicker.closeColorPallet = true;
                    // The same 44 offset is used when the column heading menu is placed.
                    mousePositionY = e.GetPosition(null).Y - 44;
                    chOptionMenu.Height = 215;
                    // Items that only the column heading menu shows are dropped first.
                    chOptionMenu.Items.Remove(menuAddColumn);
                    chOptionMenu.Items.Remove(menuSignalColumnOnly);
                    chOptionMenu.Items.Remove(menuRemoveAll);
                    chOptionMenu.Items.Remove(menuExpandAll);
                    chOptionMenu.Items.Remove(menuCollapseAll);
                    // Each item is removed before it is added back, so it appears exactly once and
                    // the items end in the fixed order rename, color, remove, data format, MSB,
                    // LSB, whatever the menu held before.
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

                    // Standalone channel: no data format or bit order choices, so 215 - 3 × 23 =
                    // 146.
                    if (showDatFormatSelect)
                    {
                        chOptionMenu.Items.Remove(dataFormat);
                        chOptionMenu.Height = chOptionMenu.Height - hightDiff;
                        chOptionMenu.Items.Remove(MSBOnTopption);
                        chOptionMenu.Height = chOptionMenu.Height - hightDiff;
                        chOptionMenu.Items.Remove(LSBOnTopOption);
                        chOptionMenu.Height = chOptionMenu.Height - hightDiff;
                    }
                    // Group member: it cannot be renamed, removed or formatted on its own, which
                    // leaves color and the two bit-order items.
                    if (showDatFormat)
                    {
                        chOptionMenu.Items.Remove(RemoveCh);
                        chOptionMenu.Height = chOptionMenu.Height - hightDiff;
                        chOptionMenu.Items.Remove(dataFormat);
                        chOptionMenu.Height = chOptionMenu.Height - hightDiff;
                        chOptionMenu.Items.Remove(menuRename);
                        chOptionMenu.Height = chOptionMenu.Height - hightDiff;
                    }
                    int adjust = 0;
                    // adjust is how far the menu's bottom would run past the window, counting the
                    // plotter grid's bottom margin. For a 146-high menu at Y 700 with a 20 margin
                    // in an 800 window it is 66, so the menu is raised by 66. A negative value
                    // means the menu fits and is clamped to 0.
                    adjust = (int)(chOptionMenu.Height + mousePositionY + plotterGrid.Margin.Bottom - Height);
                    if (adjust < 0)
                    {
                        adjust = 0;
                    }
                    chOptionMenu.Margin = new Thickness(90, mousePositionY - adjust, 0, 0);
                    chOptionMenu.Visibility = Visibility.Visible;

                    // The code divided by maxNumberOfChannels + 1 gives the group index, capped at
                    // maxNumberOfGroups.
                    Int32 tempGroupNumber = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                    if (tempGroupNumber >= maxNumberOfGroups)
                    {
                        tempGroupNumber = maxNumberOfGroups;
                    }
                    if (numberOfelementsInTheGroup[tempGroupNumber] > 1)
                    {
                        // A group's channels are kept in order in groups. If the second channel is
                        // higher than the first, the list ascends and is shown as LSB on top;
                        // otherwise it is shown as MSB on top. A one-element group has no order
                        // and shows MSB on top.
                        if (groups[tempGroupNumber, 1] > groups[tempGroupNumber, 0])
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
                    // A data format submenu left open from an earlier row is hidden.
                    dataFormatMenu.Visibility = Visibility.Hidden;
                }
                else
                {
                    getRename();
                }
            }
        }
        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            makeGroupWindow();
        }
        /// <summary>
        /// Cycles the clicked row's edge trigger symbol from empty to rising arrow, falling arrow,
        /// both-edge arrow and back to empty. The symbol is stored in triggerPatternEdgeA under the
        /// channel number (code modulo maxNumberOfChannels + 1), so a group member writes to its
        /// channel's entry. Header rows are not stored.
        /// </summary>
        private void listBoxChannelTriggerPatternEdgeA_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (listBoxChannelTriggerPatternEdgeA.SelectedIndex > -1)
            {
                ListBoxItem triggerItem = listBoxChannelTriggerPatternEdgeA.SelectedItem as ListBoxItem;
                String tem = triggerItem.Content.ToString();
                // This starts as empty, so any unrecognized content resets the symbol to empty.
                // Each check compares the original text, so only one of them applies.
                String tempRedCharacter = "";

                if (tem == tempRedCharacter)
                {
                    tempRedCharacter = "↑";
                }
                if (tem == "↑")
                {
                    tempRedCharacter = "↓";
                }
                if (tem == "↓")
                {
                    tempRedCharacter = "↨";
                }
                if (tem == "↨")
                {
                    tempRedCharacter = "";
                }

                if (inThisPositionIs[listBoxChannelTriggerPatternEdgeA.SelectedIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                {
                    triggerPatternEdgeA[inThisPositionIs[listBoxChannelTriggerPatternEdgeA.SelectedIndex] % (maxNumberOfChannels + 1)] = tempRedCharacter;
                }
                fillListBoxes = true;
            }
        }
        /// <summary>
        /// Cycles the row's pattern trigger value X → 1 → 0 → X. X becomes 1, 1 becomes 0, and any
        /// other text, 0 included, falls back to the X default. Header rows are skipped.
        /// </summary>
        private void listBoxChannelTriggerPatternA_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (listBoxChannelTriggerPatternA.SelectedIndex > -1)
            {
                ListBoxItem triggerItem = listBoxChannelTriggerPatternA.SelectedItem as ListBoxItem;
                String tem = triggerItem.Content.ToString();
                String tempCharacter = "X";
                if (tem == tempCharacter)
                {
                    tempCharacter = "1";
                }
                if (tem == "1")
                {
                    tempCharacter = "0";
                }
                if (inThisPositionIs[listBoxChannelTriggerPatternA.SelectedIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                {
                    triggerPatternA[inThisPositionIs[listBoxChannelTriggerPatternA.SelectedIndex] % (maxNumberOfChannels + 1)] = tempCharacter;
                }
                fillListBoxes = true;
            }
        }
        /// <summary>
        /// A click on a new row highlights it through dimColorChange and clears the previous row's
        /// highlight. Repeated clicks on the same row toggle its highlight off and on. The click
        /// then starts either a drag of the row or, when a mouse-move handler has set resizing
        /// because the pointer is on a row edge, a height resize.
        /// </summary>
        private void listBoxChannelNames_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (previousListBoxSelectionIndex != listBoxSelectionIndex)
            {
                alternate = true;
            }
            else
            {
                alternate = !alternate;
            }

            // The empty catch ignores out-of-range indexes, such as a -1 selection reaching the
            // else branch, so the drag or resize setup below still runs.
            try
            {
                if (alternate)
                {
                    if (listBoxSelectionIndex > -1)
                    {
                        dimColorChange[listBoxSelectionIndex] = true;
                        if (previousListBoxSelectionIndex != listBoxSelectionIndex && previousListBoxSelectionIndex > -1)
                        {
                            dimColorChange[previousListBoxSelectionIndex] = false;
                        }
                    }
                    previousListBoxSelectionIndex = listBoxSelectionIndex;
                }
                else
                {
                    dimColorChange[listBoxSelectionIndex] = false;
                }
            }
            catch
            {
            }
            ColorPicker.closeColorPallet = true;
            if (resizing == false)
            {
                // positionIsTakingPlace stops the mouse-move handlers from looking for resize
                // edges while a row is being dragged.
                Mouse.OverrideCursor = Cursors.SizeAll;
                positionIsTakingPlace = true;
                indexOfChannelToBeMoved = listBoxSelectionIndex;
            }
            else
            {
                // The 30 offset matches the one the mouse-move handlers subtract, so the later
                // resize amount compares like with like.
                initialResizingPoint = e.GetPosition(null).Y - 30;
                getResizingInitialConditions();
            }
        }
        /// <summary>
        /// Ends a drag, with the row under the pointer as the drop target. The move is applied only
        /// if source and target differ and both are valid. The source must also not be a group
        /// member, since members move only with their header, and no resize may be active.
        /// </summary>
        private void listBoxChannelNames_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            resizingIstakingPlace = false;
            if (isRenameDone)
            {
                fillListBoxes = true;
            }
            positionIsTakingPlace = false;
            // The empty catch drops the move if any index falls outside inThisPositionIs.
            try
            {
                Boolean result = true;
                indexOfDestinationOfChannelToBeMoved = listBoxSelectionIndex;
                if ((indexOfDestinationOfChannelToBeMoved - indexOfChannelToBeMoved) == 0)
                {
                    result = false;
                }
                // A drop on a group member walks up row by row until it reaches a non-member row,
                // normally that group's header, so a dragged row never lands among a group's
                // members.
                while (inThisPositionIs[indexOfDestinationOfChannelToBeMoved] > maxNumberOfChannels && inThisPositionIs[indexOfDestinationOfChannelToBeMoved] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                {
                    indexOfDestinationOfChannelToBeMoved = indexOfDestinationOfChannelToBeMoved - 1;
                }
                if (inThisPositionIs[indexOfChannelToBeMoved] > maxNumberOfChannels && inThisPositionIs[indexOfChannelToBeMoved] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                {
                    result = false;
                }

                if (indexOfDestinationOfChannelToBeMoved < 0 || indexOfChannelToBeMoved < 0)
                {
                    result = false;
                }
                if (resizingIstakingPlace == true)
                {
                    result = false;
                }
                if (resizing == true)
                {
                    result = false;
                }

                if (result == true)
                {
                    geThePositionIndexOfTheSignalsWhenDragging();
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// Moves a block of rows within inThisPositionIs, reading from a snapshot so that
        /// overlapping source and target ranges don't overwrite values still to be read. The block
        /// is one row, or a header plus its expanded members. When moving down onto an expanded
        /// group, the target is pushed to that group's last member so the group stays together.
        /// </summary>
        private void geThePositionIndexOfTheSignalsWhenDragging()
        {
            Int32 movingGroup;
            Int32 destinationGroup;
            Int32 movingGroupDifference;
            Int32 movingGroupDifferenceDestination;
            Int32 numberOfItemsToBeMoved;
            movingGroup = 0;
            destinationGroup = 0;
            movingGroupDifference = 0;
            movingGroupDifferenceDestination = 0;
            Int32[] copyPositions = new Int32[maxNumberOfItemsInTheListBox];
            for (Int32 copy = 0; copy < numberOfItemsInTheListBox; copy++)
            {
                copyPositions[copy] = inThisPositionIs[copy];
            }

            // This test looks at the drop target: if it is a header followed by member rows,
            // movingGroupDifferenceDestination becomes that group's element count.
            if (inThisPositionIs[indexOfDestinationOfChannelToBeMoved] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
            {
                movingGroup = inThisPositionIs[indexOfDestinationOfChannelToBeMoved] / (maxNumberOfChannels + 1);
                if (indexOfDestinationOfChannelToBeMoved + 1 < numberOfItemsInTheListBox)
                {
                    if (inThisPositionIs[indexOfDestinationOfChannelToBeMoved + 1] > maxNumberOfChannels)
                    {
                        if (inThisPositionIs[indexOfDestinationOfChannelToBeMoved + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                        {
                            movingGroupDifferenceDestination = numberOfelementsInTheGroup[movingGroup];
                        }
                    }
                }

            }
            // The same test on the dragged row: an expanded header carries its members along, so
            // movingGroupDifference becomes its element count.
            if (inThisPositionIs[indexOfChannelToBeMoved] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
            {
                destinationGroup = inThisPositionIs[indexOfChannelToBeMoved] / (maxNumberOfChannels + 1);
                if (indexOfChannelToBeMoved + 1 < numberOfItemsInTheListBox)
                {
                    if (inThisPositionIs[indexOfChannelToBeMoved + 1] > maxNumberOfChannels)
                    {
                        if (inThisPositionIs[indexOfChannelToBeMoved + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                        {
                            movingGroupDifference = numberOfelementsInTheGroup[destinationGroup];
                        }
                    }
                }
            }

            // Rows to move: 1 for a single row, or header plus members, for example 4 for an
            // expanded three-member group.
            numberOfItemsToBeMoved = movingGroupDifference + 1;

            // Moving up: the block is placed at the target, then the rows from the target to the
            // old source shift down by the block size. For rows A,B,C,D,E, moving D (3) to 1 gives
            // A,D,B,C,E.
            if ((indexOfDestinationOfChannelToBeMoved) < indexOfChannelToBeMoved)
            {
                for (Int32 destinationIndex = 0; destinationIndex < numberOfItemsToBeMoved; destinationIndex++)
                {
                    inThisPositionIs[indexOfDestinationOfChannelToBeMoved + destinationIndex] = copyPositions[indexOfChannelToBeMoved + destinationIndex];
                }
                for (Int32 i = indexOfDestinationOfChannelToBeMoved; i < indexOfChannelToBeMoved; i++)
                {
                    inThisPositionIs[i + numberOfItemsToBeMoved] = copyPositions[i];
                }
            }

            else
            {
                // Moving down works from the last row of each block. The source block ends at
                // source plus its member count, the target at target plus its member count, and
                // the block is copied backwards. Rows in between shift up by the block size, so
                // moving B (1) to 3 in A,B,C,D,E gives A,C,D,B,E.
                Int32 indexOfChannelToBeMoved2 = indexOfChannelToBeMoved + movingGroupDifference;
                indexOfDestinationOfChannelToBeMoved += movingGroupDifferenceDestination;
                for (Int32 destinationIndex = 0; destinationIndex < numberOfItemsToBeMoved; destinationIndex++)
                {
                    inThisPositionIs[indexOfDestinationOfChannelToBeMoved - destinationIndex] = copyPositions[indexOfChannelToBeMoved2 - destinationIndex];
                }
                Int32 offset = movingGroupDifference - movingGroupDifferenceDestination;
                offset = 0;
                for (Int32 i = indexOfDestinationOfChannelToBeMoved - offset; i > indexOfChannelToBeMoved2 - offset; i--)
                {
                    inThisPositionIs[i - numberOfItemsToBeMoved] = copyPositions[i];
                }
            }
            fillListBoxes = true;
        }
        /// <summary>
        /// Removes the selected row's item: a header removes the whole group, a standalone channel
        /// removes that signal, and a group member is left in place. In every case the selection is
        /// then cleared and passed to all list boxes.
        /// </summary>
        private void RemoveCh_Click(object sender, RoutedEventArgs e)
        {
            if (listBoxSelectionIndex > -1)
            {
                if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    Int32 groupIndexTobeRemoved = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                    groupIndexToBeRemoved = groupIndexTobeRemoved;
                    removeGroupsFromTheListBoxes(groupIndexToBeRemoved);
                    aGroupIsRemoved = true;
                }
                else if (inThisPositionIs[listBoxSelectionIndex] <= maxNumberOfChannels)
                {
                    Int32 signalIndexTobeRemoved = inThisPositionIs[listBoxSelectionIndex];
                    signalIndexToBeRemoved = signalIndexTobeRemoved;
                    removeSignalsFromTheListBoxes(signalIndexToBeRemoved);
                    aSignalIsRemoved = true;
                }
            }
            listBoxSelectionIndex = -1;
            makeAllListBoxSelectionsTheSame();
        }
        /// <summary>
        /// Selects the row holding group groupIndex's header code, maxNumberOfChannels +
        /// (maxNumberOfChannels + 1) × groupIndex. If maxNumberOfChannels were 16, group 2's code
        /// would be 16 + 17 × 2 = 50. When no row matches, listBoxSelectionIndex is left unchanged.
        /// </summary>
        private void findGroupSelectionIndex(Int32 groupIndex)
        {
            for (Int32 i = 0; i < numberOfItemsInTheListBox; i++)
            {
                if (inThisPositionIs[i] == maxNumberOfChannels + (maxNumberOfChannels + 1) * groupIndex)
                {
                    listBoxSelectionIndex = i;
                    return;
                }
            }
        }
        /// <summary>
        /// Selects the first row whose code equals chNumber; when no row matches, the selection is
        /// left unchanged.
        /// </summary>
        private void findSignalSelectionIndex(Int32 chNumber)
        {
            for (Int32 i = 0; i < numberOfItemsInTheListBox; i++)
            {
                if (inThisPositionIs[i] == chNumber)
                {
                    listBoxSelectionIndex = i;
                    return;
                }
            }
        }
        private void MenuItem_Click_3(object sender, RoutedEventArgs e)
        {
            makeSignalWindow();
        }
        /// <summary>
        /// Shows the column-level menu for the heading. Row items are removed and the column items
        /// are appended once each in a fixed order. The menu has a fixed 180 height and none of the
        /// bottom clamping used for rows.
        /// </summary>
        private void labelClockSignalHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isRenameDone)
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
                    chOptionMenu.Visibility = Visibility.Visible;
                    dataFormatMenu.Visibility = Visibility.Hidden;
                }
                catch
                {
                }
            }
            else
            {
                getRename();
            }
        }
        /// <summary>
        /// While no drag is in progress, checks whether the pointer lies within 3 pixels of a row's
        /// bottom edge. If so, that row becomes the resize target and the cursor changes to
        /// vertical resize. getTheResizedValue then applies any resize already under way.
        /// </summary>
        private void listBoxChannelNames_MouseMove(object sender, MouseEventArgs e)
        {
            if (positionIsTakingPlace == false)
            {
                listBoxesMouseVerticalPosition = e.GetPosition(null).Y - 30;
                if (listBoxesMouseVerticalPosition > mainGrid.Height - 70)
                {
                    // Near the bottom of the grid, any running resize is cancelled.
                    resizingIstakingPlace = false;
                }

                Boolean foundHoveringPosition = false;
                Int32 tempAdjust = 134 + 54;
                Int32 hoverYscrolledCompensation = 0;
                // Adds the heights of the scrollerOffset rows scrolled above the view, so hoverY
                // is measured from the top of the whole list rather than the visible part.
                for (Int32 j = 0; j < (Int32)scrollerOffset; j++)
                {
                    hoverYscrolledCompensation = itemSize[inThisPositionIs[j]] + hoverYscrolledCompensation;
                }

                Int32 hoverY = (Int32)(listBoxesMouseVerticalPosition - tempAdjust + hoverYscrolledCompensation);
                Int32 runningItemSize = 0;
                // runningItemSize is the bottom edge of row j. With heights 30 and 40 the edges
                // are 30 and 70, and hoverY 68 matches row 1 because |68 - 70| = 2 < 4.
                for (Int32 j = 0; j < numberOfItemsInTheListBox; j++)
                {
                    runningItemSize = runningItemSize + itemSize[inThisPositionIs[j]];
                    if (Math.Abs(hoverY - runningItemSize) < 4)
                    {
                        foundHoveringPosition = true;
                        // During a resize the target row is kept, so the dragged edge stays with
                        // its row even when the pointer passes another edge.
                        if (resizingIstakingPlace == true)
                        {
                            break;
                        }
                        resizingIndex = j;
                        break;
                    }
                }
                if (isRenameDone)
                {
                    if (listBoxesMouseVerticalPosition < 200 && listBoxesMouseVerticalPosition > mainGrid.Height - 70)
                    {
                        resizing = false;
                        resizingIstakingPlace = false;
                        Mouse.OverrideCursor = Cursors.Arrow;
                    }

                    try
                    {
                        getTheResizedValue();
                        if (foundHoveringPosition)
                        {
                            resizing = true;
                            Mouse.OverrideCursor = Cursors.SizeNS;
                        }
                        else
                        {
                            Mouse.OverrideCursor = Cursors.Arrow;
                            resizing = false;
                        }
                        // Saved after getTheResizedValue, so the next call measures the movement
                        // between two consecutive events.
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
        /// Uses the same edge detection as the names list, except that the cursor is reset to an
        /// arrow on every move and resizingIndex is updated even while a resize runs.
        /// </summary>
        private void listBoxChannels_MouseMove(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
            if (positionIsTakingPlace == false)
            {
                listBoxesMouseVerticalPosition = e.GetPosition(null).Y - 30;
                if (listBoxesMouseVerticalPosition > mainGrid.Height - 70)
                {
                    resizingIstakingPlace = false;
                }

                Boolean foundHoveringPosition = false;
                Int32 tempAdjust = 134 + 54;
                Int32 hoverYscrolledCompensation = 0;
                for (Int32 j = 0; j < (Int32)scrollerOffset; j++)
                {
                    hoverYscrolledCompensation = itemSize[inThisPositionIs[j]] + hoverYscrolledCompensation;
                }

                Int32 hoverY = (Int32)(listBoxesMouseVerticalPosition - tempAdjust + hoverYscrolledCompensation);
                Int32 runningItemSize = 0;
                for (Int32 j = 0; j < numberOfItemsInTheListBox; j++)
                {
                    runningItemSize = runningItemSize + itemSize[inThisPositionIs[j]];
                    if (Math.Abs(hoverY - runningItemSize) < 4)
                    {
                        foundHoveringPosition = true;
                        resizingIndex = j;
                        break;
                    }
                }
                if (isRenameDone)
                {
                    if (listBoxesMouseVerticalPosition < 200 && listBoxesMouseVerticalPosition > mainGrid.Height - 70)
                    {
                        resizing = false;
                        resizingIstakingPlace = false;
                        Mouse.OverrideCursor = Cursors.Arrow;
                    }
                    try
                    {
                        getTheResizedValue();
                        if (foundHoveringPosition)
                        {
                            resizing = true;
                            Mouse.OverrideCursor = Cursors.SizeNS;
                        }
                        else
                        {
                            resizing = false;
                            Mouse.OverrideCursor = Cursors.Arrow;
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
        /// Applies a running resize: the row's new height is its height when the resize began plus
        /// the pointer's travel since initialResizingPoint. A 30-pixel row started at 300 with the
        /// pointer now at 320 becomes 50. Heights below defaultListBoxHeight snap to it and end the
        /// resize.
        /// </summary>
        private void getTheResizedValue()
        {
            Int32 direction;
            if (resizingIstakingPlace == true)
            {
                direction = (Int32)(listBoxesMouseVerticalPosition - previousListBoxesMouseVerticalPosition);
                // The direction is fixed on the first nonzero movement; if that movement is
                // downward, the starting height is read again from the current size.
                if (resizingDirectionIsFound == false)
                {
                    if (direction > 0)
                    {
                        getResizingInitialConditions();
                    }
                    if (direction != 0)
                    {
                        resizingDirectionIsFound = true;
                    }
                }
                resizingAmount = listBoxesMouseVerticalPosition - initialResizingPoint;

                // Heights are stored by item code, not by row, so a resized item keeps its height
                // when rows are reordered.
                itemSize[inThisPositionIs[resizingIndex]] = itemSizeBeforeResizing + (Int32)resizingAmount;
                if (itemSize[inThisPositionIs[resizingIndex]] < defaultListBoxHeight)
                {
                    itemSize[inThisPositionIs[resizingIndex]] = defaultListBoxHeight;
                    resizingIstakingPlace = false; // if it is less than the default height, then set to default and get out of resizing mode
                }

                // A refresh is requested only when the pointer moved more than 2 pixels since the
                // previous event.
                if (Math.Abs(direction) > 2)
                {
                    fillListBoxes = true;
                }
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        private void chOptionMenu_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
        }
        /// <summary>
        /// Snapshots the target row's height and enters resize mode with no direction found yet;
        /// resizingIndex must already point at the row.
        /// </summary>
        private void getResizingInitialConditions()
        {
            itemSizeBeforeResizing = itemSize[inThisPositionIs[resizingIndex]];
            resizingIstakingPlace = true;
            resizingDirectionIsFound = false;
        }
        /// <summary>
        /// Flattens per-code data into display order for the plotter. Row j gets the height and RGB
        /// color stored under its code, and plotterList holds the code, except for group members,
        /// which are replaced by their channel number (code modulo maxNumberOfChannels + 1).
        /// </summary>
        private void getTheListForThePlotter()
        {
            for (Int32 j = 0; j < numberOfItemsInTheListBox; j++)
            {
                itemHeight[j] = itemSize[inThisPositionIs[j]];
                redColor[j] = redC[inThisPositionIs[j]];
                greenColor[j] = greenC[inThisPositionIs[j]];
                blueColor[j] = blueC[inThisPositionIs[j]];
                plotterList[j] = inThisPositionIs[j];
                if (inThisPositionIs[j] > maxNumberOfChannels)
                {
                    if (inThisPositionIs[j] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    {
                        plotterList[j] = inThisPositionIs[j] % (maxNumberOfChannels + 1);
                    }
                }
            }

        }
        /// <summary>
        /// The right-hand list has one extra row at the top, so its index is shifted down by one
        /// and index 0 is ignored. selectionFromListBoxesIsInitiated is set before the other lists
        /// are synced, so selection changes raised meanwhile don't re-enter here; nothing in this
        /// handler clears it.
        /// </summary>
        private void listBoxAtTheRight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (selectionFromListBoxesIsInitiated == false)
            {
                if (listBoxAtTheRight.SelectedIndex > 0)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxAtTheRight.SelectedIndex - 1;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        /// <summary>
        /// Marking the request handled keeps the surrounding ScrollViewer from scrolling when an
        /// item asks to be brought into view.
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
        /// Fills every group slot once with random demo data, each group being a set of distinct
        /// channels 0 to 15 sorted in descending order, then adds it to the list boxes. Once
        /// groupsAreMade is set, later calls do nothing.
        /// </summary>
        private void getGroups()
        {
            numberOfBuiltGroups = maxNumberOfGroups;
            if (groupsAreMade == false)
            {
                Random random;
                Int32[] numberOfElementsChoice;
                Guid myGUID = Guid.NewGuid();
                // Seeds from the first 8 hex digits of a new GUID, parsed as a signed 32-bit
                // value, so each run gives different groups.
                random = new Random(Int32.Parse(myGUID.ToString().Substring(0, 8), System.Globalization.NumberStyles.HexNumber));

                numberOfElementsChoice = new Int32[maxNumberOfGroups];
                for (Int32 i = 0; i < numberOfBuiltGroups; i++)
                {
                    // Next's upper bound is exclusive, so counts fall in 1 to 15 and the channels
                    // drawn below fall in 0 to 15.
                    Int32 val = random.Next(1, 16);
                    numberOfElementsChoice[i] = val;
                }
                // Group 0 always has 16 elements, so with 16 distinct channels 0 to 15 available
                // it holds all of them.
                numberOfElementsChoice[0] = 16;

                for (Int32 i = 0; i < numberOfBuiltGroups; i++)
                {
                    groupNames[i] = Guid.NewGuid().ToString().Substring(0, 8);
                    isTheGroupBuilt[i] = true;
                    isTheGroupAProtocol[i] = false;
                    numberOfelementsInTheGroup[i] = numberOfElementsChoice[i];
                    Int32 getChannleNumber = random.Next(0, 16);
                    groups[i, 0] = getChannleNumber;
                    for (Int32 j = 1; j < numberOfElementsChoice[i]; j++)
                    {
                        getChannleNumber = random.Next(0, 16);
                        Int32 k = 0;
                        // Rejection sampling: k scans the channels already chosen. If one equals
                        // the new draw, k stops short of j and j is stepped back so the slot is
                        // drawn again.
                        while (getChannleNumber != groups[i, k] && k < j)
                        {
                            k = k + 1;
                        }
                        if (k == j)
                        {
                            groups[i, j] = getChannleNumber;
                        }
                        else
                        {
                            j = j - 1;
                        }
                    }

                    // Selection sort, largest first: each pass swaps the largest remaining channel
                    // into position start, so 3, 9, 1 becomes 9, 3, 1. The menus show descending
                    // order as MSB on top.
                    Int32 max = 0;
                    Int32 start = 0;
                    Int32 index = start;
                    while (start < numberOfElementsChoice[i])
                    {
                        for (Int32 j = start; j < numberOfElementsChoice[i]; j++)
                        {
                            if (groups[i, j] > max)
                            {
                                max = groups[i, j];
                                index = j;
                            }
                        }
                        max = groups[i, index];
                        groups[i, index] = groups[i, start];
                        groups[i, start] = max;
                        max = 0;
                        start = start + 1;
                        index = start;
                    }
                    addGroupsToTheListBoxes(i);

                    updategroupAndSignalWindowsForAChange = true;
                    groupsAreMade = true;
                }
            }
        }

        /// <summary>
        /// Replaces all list content with one protocol group of channels 9, 0 and 8, named SS, SCLK
        /// and MOSI by channel. Its SPI options are set to chip select active low, MSB sent first,
        /// rising-clock mode, synced with enable, the CAN 2A flag and hex display.
        /// </summary>
        private void getProtocols()
        {
            removeAll();
            numberOfBuiltGroups = 1;
            isTheGroupBuilt[0] = true;
            groups[0, 0] = 9;
            groups[0, 1] = 0;
            groups[0, 2] = 8;
            protocol[0, 9] = "SS";
            protocol[0, 0] = "SCLK";
            protocol[0, 8] = "MOSI";
            numberOfelementsInTheGroup[0] = 3;
            isTheGroupAProtocol[0] = true;

            isSPIChipSelectActiveHigh[0] = false;
            isSPIMSBIstransferedFirst[0] = true;
            isSPIModeRisingClock[0] = true;
            isProtocolSynchedWithEnable[0] = true;
            isProtocolCAN2A[0] = true;
            isGroupDisplayedInHexFormat[0] = true;

            addGroupsToTheListBoxes(0);

            updategroupAndSignalWindowsForAChange = true;
            groupsAreMade = true;
        }

        /// <summary>
        /// Leaving either list, or releasing the button anywhere on the grid, ends any resize and
        /// restores the arrow cursor, so a resize cannot continue once the pointer is released or
        /// gone.
        /// </summary>
        private void listBoxChannels_MouseLeave(object sender, MouseEventArgs e)
        {
            resizingIstakingPlace = false;
            Mouse.OverrideCursor = Cursors.Arrow;
        }
        private void listBoxChannelNames_MouseLeave(object sender, MouseEventArgs e)
        {
            resizingIstakingPlace = false;
            Mouse.OverrideCursor = Cursors.Arrow;
        }
        private void mainGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            resizingIstakingPlace = false;
            Mouse.OverrideCursor = Cursors.Arrow;
        }
        private void labelClockSignal_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// Opens the data format submenu to the right of the option menu, 30 pixels above its top,
        /// then calls getSetUp.
        /// </summary>
        private void dataFormat_Click(object sender, RoutedEventArgs e)
        {
            dataFormatMenu.Margin = new Thickness(200, chOptionMenu.Margin.Top - 30, 0, 0);
            dataFormatMenu.Visibility = Visibility.Visible;

            getSetUp();
        }
        /// <summary>
        /// The submenu hides as soon as the pointer leaves it.
        /// </summary>
        private void dataFormatMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            dataFormatMenu.Visibility = Visibility.Hidden;
        }
        private void dataFormatMenu_MouseEnter(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// Each format option sets its own flag for the selected row's group and clears the other
        /// six, so each group keeps exactly one display format; a new format would have to be
        /// cleared in every handler. The group index is the row code divided by maxNumberOfChannels
        /// + 1.
        /// </summary>
        private void analogOption_Click(object sender, RoutedEventArgs e)
        {
            Int32 temGroupNumber = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInAnalogFormat[temGroupNumber] = true;
            isGroupDisplayedInBinaryFormat[temGroupNumber] = false;
            isGroupDisplayedInHexFormat[temGroupNumber] = false;
            isGroupDisplayedInDecimalFormat[temGroupNumber] = false;
            isGroupDisplayedInASCIIFormat[temGroupNumber] = false;
            isGroupDisplayedInOctalFormat[temGroupNumber] = false;
            isGroupDisplayedInHTMLFormat[temGroupNumber] = false;

            getSetUp();
        }
        private void binaryOption_Click(object sender, RoutedEventArgs e)
        {
            Int32 temGroupNumber = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInBinaryFormat[temGroupNumber] = true;
            isGroupDisplayedInAnalogFormat[temGroupNumber] = false;
            isGroupDisplayedInHexFormat[temGroupNumber] = false;
            isGroupDisplayedInDecimalFormat[temGroupNumber] = false;
            isGroupDisplayedInASCIIFormat[temGroupNumber] = false;
            isGroupDisplayedInOctalFormat[temGroupNumber] = false;
            isGroupDisplayedInHTMLFormat[temGroupNumber] = false;
            getSetUp();
        }
        private void HexlOption_Click(object sender, RoutedEventArgs e)
        {
            Int32 temGroupNumber = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInHexFormat[temGroupNumber] = true;
            isGroupDisplayedInAnalogFormat[temGroupNumber] = false;
            isGroupDisplayedInBinaryFormat[temGroupNumber] = false;
            isGroupDisplayedInDecimalFormat[temGroupNumber] = false;
            isGroupDisplayedInASCIIFormat[temGroupNumber] = false;
            isGroupDisplayedInOctalFormat[temGroupNumber] = false;
            isGroupDisplayedInHTMLFormat[temGroupNumber] = false;
            getSetUp();
        }
        private void DecimalOption_Click(object sender, RoutedEventArgs e)
        {
            Int32 temGroupNumber = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInDecimalFormat[temGroupNumber] = true;
            isGroupDisplayedInHexFormat[temGroupNumber] = false;
            isGroupDisplayedInAnalogFormat[temGroupNumber] = false;
            isGroupDisplayedInBinaryFormat[temGroupNumber] = false;
            isGroupDisplayedInASCIIFormat[temGroupNumber] = false;
            isGroupDisplayedInOctalFormat[temGroupNumber] = false;
            isGroupDisplayedInHTMLFormat[temGroupNumber] = false;
            getSetUp();
        }
        private void ASCOption_Click(object sender, RoutedEventArgs e)
        {
            Int32 temGroupNumber = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInASCIIFormat[temGroupNumber] = true;
            isGroupDisplayedInDecimalFormat[temGroupNumber] = false;
            isGroupDisplayedInHexFormat[temGroupNumber] = false;
            isGroupDisplayedInAnalogFormat[temGroupNumber] = false;
            isGroupDisplayedInBinaryFormat[temGroupNumber] = false;
            isGroupDisplayedInOctalFormat[temGroupNumber] = false;
            isGroupDisplayedInHTMLFormat[temGroupNumber] = false;
            getSetUp();
        }
        private void octalOption_Click(object sender, RoutedEventArgs e)
        {
            Int32 temGroupNumber = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInOctalFormat[temGroupNumber] = true;
            isGroupDisplayedInASCIIFormat[temGroupNumber] = false;
            isGroupDisplayedInDecimalFormat[temGroupNumber] = false;
            isGroupDisplayedInHexFormat[temGroupNumber] = false;
            isGroupDisplayedInAnalogFormat[temGroupNumber] = false;
            isGroupDisplayedInBinaryFormat[temGroupNumber] = false;
            isGroupDisplayedInHTMLFormat[temGroupNumber] = false;
            getSetUp();
        }
        private void HTMLOption_Click(object sender, RoutedEventArgs e)
        {
            Int32 temGroupNumber = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInHTMLFormat[temGroupNumber] = true;
            isGroupDisplayedInOctalFormat[temGroupNumber] = false;
            isGroupDisplayedInASCIIFormat[temGroupNumber] = false;
            isGroupDisplayedInDecimalFormat[temGroupNumber] = false;
            isGroupDisplayedInHexFormat[temGroupNumber] = false;
            isGroupDisplayedInAnalogFormat[temGroupNumber] = false;
            isGroupDisplayedInBinaryFormat[temGroupNumber] = false;
            getSetUp();
        }
        /// <summary>
        /// Switches a group from ascending (LSB on top) to descending channel order by reversing
        /// groups in place through a copy, so 2, 5, 7 becomes 7, 5, 2. It then closes and reopens
        /// the group to rebuild its rows. It acts only when the group has more than one element and
        /// the next row is a member row; a group already descending is left unchanged.
        /// </summary>
        private void MSBOnTopption_Click(object sender, RoutedEventArgs e)
        {
            Int32 temGroupNumber = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            if (
                ((listBoxSelectionIndex + 1) < numberOfItemsInTheListBox) &&
                (numberOfelementsInTheGroup[temGroupNumber] > 1) &&
                (inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels) &&
                (inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels)
                )
            {
                if (groups[temGroupNumber, 1] > groups[temGroupNumber, 0])
                {
                    MSBOnTopption.Header = "√ ID MSB On Top";
                    LSBOnTopOption.Header = "ID LSB On Top";
                    Int32[] reverseArrayFormat = new Int32[numberOfelementsInTheGroup[temGroupNumber]];
                    for (Int32 i = 0; i < numberOfelementsInTheGroup[temGroupNumber]; i++)
                    {
                        reverseArrayFormat[i] = groups[temGroupNumber, i];
                    }
                    for (Int32 i = 0; i < numberOfelementsInTheGroup[temGroupNumber]; i++)
                    {
                        groups[temGroupNumber, i] = reverseArrayFormat[numberOfelementsInTheGroup[temGroupNumber] - 1 - i];
                    }
                    closeGroupInTheListBoxes(temGroupNumber);
                    openGroupInTheListBoxes(temGroupNumber);
                }
            }
        }

    }
}
