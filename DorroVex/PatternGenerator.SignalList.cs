/*
 * Manages the pattern generator's signal list through a position map, inThisPositionIs, which
 * gives the item code shown at each list box row; nearly every handler here reads or rewrites that
 * map. A code at or below maxNumberOfChannels is a plain channel. A code whose remainder modulo
 * maxNumberOfChannels + 1 equals maxNumberOfChannels is a group header, and its group is the
 * quotient. Any other larger code is an expanded group member, and its channel is the remainder.
 * Dragging, removal, expand and collapse, bit-order reversal, and random or protocol group
 * building rewrite the map or the group tables, then raise flags or call helpers so the list boxes
 * and plotter arrays follow. Mouse moves over the lists find row edges and drive row-height
 * resizing through shared resizing fields, and menu handlers set per-group display flags before
 * calling getSetUp.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO.Ports;
using System.Printing;
using CyUSB;



namespace DorroVex
{
    /// <summary>
    /// Interaction logic for PatternGenerator.xaml
    /// </summary>
    public partial class PatternGenerator : Window
    {
        /// <summary>
        /// Moves the dragged row from indexOfChannelToBeMoved to
        /// indexOfDestinationOfChannelToBeMoved, taking along its expanded member rows when it is
        /// an open group header, and shifts the rows in between by the block size. It works from a
        /// snapshot so no shift reads a row that has already been overwritten.
        /// </summary>
        private void geThePositionIndexOfTheSignalsWhenDragging()
        {

            int channelIndex = 0;
            int channelsPosition = 0;
            int groupsPosition = 0;
            // Snapshot of the map; only the first numberOfItemsInTheListBox entries are copied and
            // read.
            int[] inThisPositionIsReference = new int[maxNumberOfItemsInTheListBox];

            for (int p = 0; p < numberOfItemsInTheListBox; p++)
            {
                inThisPositionIsReference[p] = inThisPositionIs[p];
            }

            // When the drop target is an expanded group header (the next row is one of its member
            // codes), groupsPosition becomes that group's member count, so a downward drop lands
            // after those members.
            if (inThisPositionIs[indexOfDestinationOfChannelToBeMoved] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
            {
                channelIndex = inThisPositionIs[indexOfDestinationOfChannelToBeMoved] / (maxNumberOfChannels + 1);
                if ((indexOfDestinationOfChannelToBeMoved + 1 < numberOfItemsInTheListBox)
                 && (inThisPositionIs[indexOfDestinationOfChannelToBeMoved + 1] > maxNumberOfChannels)
                 && (inThisPositionIs[indexOfDestinationOfChannelToBeMoved + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels))
                {
                    groupsPosition = numberOfelementsInTheGroup[channelIndex];
                }
            }

            // Same test for the dragged row: an open header carries its numberOfelementsInTheGroup
            // member rows along, so channelsPosition counts them. A plain channel or a closed
            // group leaves it at 0.
            if (inThisPositionIs[indexOfChannelToBeMoved] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
            {
                channelIndex = inThisPositionIs[indexOfChannelToBeMoved] / (maxNumberOfChannels + 1);
                if ((indexOfChannelToBeMoved + 1 < numberOfItemsInTheListBox)
                 && (inThisPositionIs[indexOfChannelToBeMoved + 1] > maxNumberOfChannels)
                 && (inThisPositionIs[indexOfChannelToBeMoved + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels))
                {
                    channelsPosition = numberOfelementsInTheGroup[channelIndex];
                }
            }

            // Block size is 1 for a single row, or 1 plus the member count for an open group; for
            // example, a header with three expanded members gives 4.
            int channelIndexOffset = channelsPosition + 1;

            // Moving up: the block is written from the destination onward, and the rows from the
            // destination to the old position slide down by the block size. With rows A,B,C,D,
            // moving D from 3 to 1 with offset 1: row 1 takes D, then rows 2 and 3 take B and C,
            // giving A,D,B,C.
            if (indexOfDestinationOfChannelToBeMoved < indexOfChannelToBeMoved)
            {
                for (int i = 0; i < channelIndexOffset; i++)
                {
                    inThisPositionIs[indexOfDestinationOfChannelToBeMoved + i]
                        = inThisPositionIsReference[indexOfChannelToBeMoved + i];
                }

                for (int i = indexOfDestinationOfChannelToBeMoved; i < indexOfChannelToBeMoved; i++)
                {
                    inThisPositionIs[i + channelIndexOffset] = inThisPositionIsReference[i];
                }
            }
            else
            {
                // Moving down: this is the snapshot index of the last row of the dragged block,
                // and the copy below runs backwards from it.
                int startingPositionForReference = indexOfChannelToBeMoved + channelsPosition;
                // The destination is pushed past the target group's expanded members, so the block
                // is dropped after them.
                // A drop inside the dragged block's own span leaves the block where it is.
                indexOfDestinationOfChannelToBeMoved = Math.Max(indexOfDestinationOfChannelToBeMoved + groupsPosition, startingPositionForReference);
                // The block's last row lands on the destination and its earlier rows go above it.
                for (int i = 0; i < channelIndexOffset; i++)
                {
                    inThisPositionIs[indexOfDestinationOfChannelToBeMoved - i]
                        = inThisPositionIsReference[startingPositionForReference - i];
                }

                int diff = 0;

                // Rows between the old block end and the destination slide up by the block size.
                // With A,B,C,D, moving A from 0 to 2: row 2 takes A, then rows 1 and 0 take C and
                // B, giving B,C,A,D.
                for (int i = indexOfDestinationOfChannelToBeMoved - diff; i > startingPositionForReference - diff; i--)
                {
                    inThisPositionIs[i - channelIndexOffset] = inThisPositionIsReference[i];
                }

            }
            // Only the map changes here; fillListBoxes is raised to signal the new order, and no
            // list box is touched directly.
            fillListBoxes = true;
        }

        /// <summary>
        /// Removes the selected row. A group header removes the whole group and a plain channel
        /// removes that signal; an expanded member row has a code above maxNumberOfChannels that is
        /// not a header, so it matches neither test and nothing is removed. In every case,
        /// including no selection, the selection is cleared and synchronised across the list boxes.
        /// </summary>
        private void RemoveCh_Click(object sender, RoutedEventArgs e)
        {
            if (listBoxSelectionIndex > -1)
            {
                if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    int groupIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                    groupIndexToBeRemoved = groupIndex;
                    removeGroupsFromTheListBoxes(groupIndexToBeRemoved);
                    aGroupIsRemoved = true;
                }
                else if (inThisPositionIs[listBoxSelectionIndex] <= maxNumberOfChannels)
                {
                    int chIndex = inThisPositionIs[listBoxSelectionIndex];
                    signalIndexToBeRemoved = chIndex;
                    removeSignalsFromTheListBoxes(signalIndexToBeRemoved);
                    aSignalIsRemoved = true;
                }
            }
            listBoxSelectionIndex = -1;
            makeAllListBoxSelectionsTheSame();
        }
        /// <summary>
        /// Sets listBoxSelectionIndex to the first row holding the header code maxNumberOfChannels
        /// + (maxNumberOfChannels + 1) * groupIndex. For example, with maxNumberOfChannels 16 and
        /// group 2 the code is 16 + 34 = 50. If no row matches, the selection is left unchanged.
        /// </summary>
        private void findGroupSelectionIndex(int groupIndex)
        {
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                if (inThisPositionIs[i] == maxNumberOfChannels + (maxNumberOfChannels + 1) * groupIndex)
                {
                    listBoxSelectionIndex = i;
                    return;
                }
            }
        }
        /// <summary>
        /// Same search for a plain channel, whose code is its channel number; expanded member rows
        /// of that channel have larger codes and are not found.
        /// </summary>
        private void findSignalSelectionIndex(int chNumber)
        {
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                if (inThisPositionIs[i] == chNumber)
                {
                    listBoxSelectionIndex = i;
                    return;
                }
            }
        }
        /// <summary>
        /// Opens the signal window, or only flags it to come forward if it is already open.
        /// </summary>
        private void MenuItem_Click_3(object sender, RoutedEventArgs e)
        {
            makeSignalWindow();
        }
        /// <summary>
        /// A right-click on the signal heading shows the option menu with only the list-wide
        /// entries. Row-specific entries are removed, and each list-wide entry is removed and
        /// re-added so it appears exactly once and in this order at the end. While a rename is
        /// pending, the click finishes the rename instead, and any exception while building the
        /// menu is swallowed.
        /// </summary>
        private void labelClockSignalHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isRenameDone)
            {
                try
                {
                    ColorPicker.closeColorPallet = true;
                    // The menu's top follows the mouse, set 44 pixels higher in window
                    // coordinates.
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
        /// Tracks the mouse over the name list to find a row edge for height resizing; it is
        /// skipped while a drag reposition is running. Unlike listBoxChannels_MouseMove, it does
        /// not change the edge row while a resize is already running, so a drag keeps resizing the
        /// row it started on.
        /// </summary>
        private void listBoxChannelNames_MouseMove(object sender, MouseEventArgs e)
        {
            if (!positionIsTakingPlace)
            {
                // Window Y less 30; getTheResizedValue also reads this value and compares it with
                // the previous event's.
                listBoxesMouseVerticalPosition = e.GetPosition(null).Y - 30;
                // Past mainGrid.Height - 70, any running resize stops.
                if (listBoxesMouseVerticalPosition > (mainGrid.Height - 70))
                {
                    resizingIstakingPlace = false;
                }

                Boolean isMouseInEdge = false;
                int resizingErrorCorrectionOffset = 188;
                int totalSumofItemsBeforeTheScrollingViewposition = 0;
                // The heights of rows scrolled out of view (the whole-number part of
                // scrollerOffset) are added, so the position is measured from the top of the full
                // list rather than the visible part.
                for (int i = 0; i < (int)scrollerOffset; i++)
                {
                    totalSumofItemsBeforeTheScrollingViewposition = itemSize[inThisPositionIs[i]] + totalSumofItemsBeforeTheScrollingViewposition;
                }

                // Mouse position within the full list: adjusted Y, less 188, plus the hidden
                // height.
                int inScrollingFrameMouseVerticalposition = (int)(listBoxesMouseVerticalPosition - resizingErrorCorrectionOffset + totalSumofItemsBeforeTheScrollingViewposition);
                // A running sum of row heights gives each row's bottom edge, and the mouse is on
                // an edge when within 3 pixels of one. Example: heights 20 and 30 with no scroll
                // and an adjusted Y of 236 give 236 - 188 = 48; the edges are 20 and 50, and |48 -
                // 50| = 2, so row 1 is the edge.
                int sumApproacher = 0;
                for (int i = 0; i < numberOfItemsInTheListBox; i++)
                {
                    sumApproacher = sumApproacher + itemSize[inThisPositionIs[i]];
                    if ((Math.Abs(inScrollingFrameMouseVerticalposition - sumApproacher) < 4))
                    {
                        isMouseInEdge = true;
                        if (resizingIstakingPlace)
                        {
                            break;
                        }
                        resizingIndex = i;
                        break;
                    }
                }


                if (isRenameDone)
                {

                    // Both bounds must hold, so this reset happens only when mainGrid.Height - 70
                    // is below 200. The cursor returns to Cross in editor mode and to Arrow
                    // otherwise.
                    if ((listBoxesMouseVerticalPosition < 200) && (listBoxesMouseVerticalPosition > mainGrid.Height - 70))
                    {
                        resizing = false;
                        resizingIstakingPlace = false;

                        if (!editorIsActive)
                        {
                            Mouse.OverrideCursor = Cursors.Arrow;
                        }
                        else
                        {
                            Mouse.OverrideCursor = Cursors.Cross;
                        }
                    }
                    try
                    {
                        // A running resize is applied before the cursor is chosen; any exception
                        // stops resizing.
                        getTheResizedValue();

                        if (isMouseInEdge)
                        {
                            resizing = true;
                            Mouse.OverrideCursor = Cursors.SizeNS;
                        }
                        else
                        {
                            if (!editorIsActive)
                            {
                                Mouse.OverrideCursor = Cursors.Arrow;
                            }
                            else
                            {
                                Mouse.OverrideCursor = Cursors.Cross;
                            }
                            resizing = false;
                        }
                        // Saved so the next move event can measure how far the mouse travelled in
                        // between.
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
        /// Same edge detection for the signal list. The cursor is reset first on every move, and
        /// resizingIndex follows the edge under the mouse even during a resize.
        /// </summary>
        private void listBoxChannels_MouseMove(object sender, MouseEventArgs e)
        {
            if (!editorIsActive)
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Cross;
            }
            if (!positionIsTakingPlace)
            {

                listBoxesMouseVerticalPosition = e.GetPosition(null).Y - 30;
                if (listBoxesMouseVerticalPosition > (mainGrid.Height - 70))
                {
                    resizingIstakingPlace = false;
                }
                Boolean isMouseInEdge = false;
                int resizingErrorCorrectionOffset = 188;
                int totalSumofItemsBeforeTheScrollingViewposition = 0;
                for (int i = 0; i < (int)scrollerOffset; i++)
                {
                    totalSumofItemsBeforeTheScrollingViewposition = itemSize[inThisPositionIs[i]] + totalSumofItemsBeforeTheScrollingViewposition;
                }

                int inScrollingFrameMouseVerticalposition = (int)(listBoxesMouseVerticalPosition - resizingErrorCorrectionOffset + totalSumofItemsBeforeTheScrollingViewposition);
                int sumApproacher = 0;
                for (int i = 0; i < numberOfItemsInTheListBox; i++)
                {
                    sumApproacher = sumApproacher + itemSize[inThisPositionIs[i]];
                    if ((Math.Abs(inScrollingFrameMouseVerticalposition - sumApproacher) < 4))
                    {
                        isMouseInEdge = true;
                        resizingIndex = i;
                        break;
                    }
                }

                if (isRenameDone)
                {

                    if ((listBoxesMouseVerticalPosition < 200) && (listBoxesMouseVerticalPosition > mainGrid.Height - 70))
                    {
                        resizing = false;
                        resizingIstakingPlace = false;

                        if (!editorIsActive)
                        {
                            Mouse.OverrideCursor = Cursors.Arrow;
                        }
                        else
                        {
                            Mouse.OverrideCursor = Cursors.Cross;
                        }
                    }
                    try
                    {
                        getTheResizedValue();

                        if (isMouseInEdge)
                        {
                            resizing = true;
                            Mouse.OverrideCursor = Cursors.SizeNS;
                        }
                        else
                        {
                            resizing = false;
                            if (!editorIsActive)
                            {
                                Mouse.OverrideCursor = Cursors.Arrow;
                            }
                            else
                            {
                                Mouse.OverrideCursor = Cursors.Cross;
                            }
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
        /// Applies a running resize: the row's new height is its height at resize start plus the
        /// mouse travel since initialResizingPoint. Example: a start height of 30 with
        /// initialResizingPoint 200 and the mouse at 215 gives 45. With the mouse at 180 it gives
        /// 10, which is clamped up to defaultListBoxHeight when that is larger, and the resize then
        /// ends.
        /// </summary>
        private void getTheResizedValue()
        {
            if (resizingIstakingPlace)
            {
                // Travel since the previous move event, truncated to whole pixels.
                int numberOfPixelsMovedInBetween = (int)(listBoxesMouseVerticalPosition - previousListBoxesMouseVerticalPosition);
                // The first nonzero move fixes the direction. Only a downward first move
                // re-captures the starting height through getResizingInitialConditions, which
                // clears the found flag before it is set again just below.
                if (!resizingDirectionIsFound)
                {
                    if (numberOfPixelsMovedInBetween > 0)
                    {
                        getResizingInitialConditions();
                    }
                    if (numberOfPixelsMovedInBetween != 0)
                    {
                        resizingDirectionIsFound = true;
                    }
                }

                resizingAmount = listBoxesMouseVerticalPosition - initialResizingPoint;
                // Height is stored per item code, not per row, so it moves with the item when rows
                // are reordered.
                itemSize[inThisPositionIs[resizingIndex]] = itemSizeBeforeResizing + (int)resizingAmount;

                // Rows never shrink below defaultListBoxHeight; reaching it ends the resize.
                if (itemSize[inThisPositionIs[resizingIndex]] < defaultListBoxHeight)
                {
                    itemSize[inThisPositionIs[resizingIndex]] = defaultListBoxHeight;
                    resizingIstakingPlace = false;
                }

                // Moves of 2 pixels or less change the height without raising fillListBoxes.
                if (Math.Abs(numberOfPixelsMovedInBetween) > 2)
                {
                    fillListBoxes = true;
                }
            }
            else
            {
                if (!editorIsActive)
                {
                    Mouse.OverrideCursor = Cursors.Arrow;
                }
                else
                {
                    Mouse.OverrideCursor = Cursors.Cross;
                }
            }
        }

        /// <summary>
        /// Entering the option menu restores the normal cursor: Cross in editor mode, Arrow
        /// otherwise.
        /// </summary>
        private void chOptionMenu_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!editorIsActive)
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Cross;
            }
        }

        /// <summary>
        /// Captures the current height of the row at resizingIndex as the baseline and marks a
        /// resize as running with its direction not yet found. getTheResizedValue measures every
        /// later height from this baseline.
        /// </summary>
        private void getResizingInitialConditions()
        {
            itemSizeBeforeResizing = itemSize[inThisPositionIs[resizingIndex]];
            resizingIstakingPlace = true;
            resizingDirectionIsFound = false;
        }

        /// <summary>
        /// Builds per-row arrays for the plotter from the position map. Height and color come from
        /// each row's item code, and plotterList holds that code, except that an expanded member
        /// row is mapped back to its channel by the remainder. With maxNumberOfChannels 16, member
        /// code 39 gives 39 % 17 = 5, channel 5, while header code 50 stays 50.
        /// </summary>
        private void getTheListForThePlotter()
        {
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                itemHeight[i] = itemSize[inThisPositionIs[i]];
                redColor[i] = redC[inThisPositionIs[i]];
                greenColor[i] = greenC[inThisPositionIs[i]];
                blueColor[i] = blueC[inThisPositionIs[i]];
                plotterList[i] = inThisPositionIs[i];


                if ((inThisPositionIs[i] > maxNumberOfChannels) && (inThisPositionIs[i] % (maxNumberOfChannels + 1) != maxNumberOfChannels))
                {
                    plotterList[i] = inThisPositionIs[i] % (maxNumberOfChannels + 1);
                }


            }
        }

        /// <summary>
        /// A selection in the right list drives the shared selection index. Index 0 of this list is
        /// never taken as a data row, so row n maps to position n - 1. The flag is set before
        /// syncing, and while it stays set, further changes here are ignored.
        /// </summary>
        private void listBoxAtTheRight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (!selectionFromListBoxesIsInitiated && listBoxAtTheRight.SelectedIndex > 0)
            {
                selectionFromListBoxesIsInitiated = true;
                listBoxSelectionIndex = listBoxAtTheRight.SelectedIndex - 1;
                makeAllListBoxSelectionsTheSame();
            }
        }

        /// <summary>
        /// Marking the request handled stops the enclosing ScrollViewer from scrolling a selected
        /// or focused row into view.
        /// </summary>
        private void ListBoxItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Builds the random demo groups; nothing is built once groupsAreMade is set.
        /// </summary>
        private void buttonGroup_Click(object sender, RoutedEventArgs e)
        {
            getGroups();
        }
        /// <summary>
        /// Fills every group slot with a random set of distinct channels 0 to 15 and adds each
        /// group to the list boxes, but only if no groups were made before. Group 0 always gets 16
        /// members and so holds all 16 channels; the other groups get 1 to 15.
        /// </summary>
        void getGroups()
        {
            // numberOfBuiltGroups is set to every slot even when the rest is skipped.
            numberOfBuiltGroups = maxNumberOfGroups;
            if (!groupsAreMade)
            {
                Random rand;
                Guid g1 = Guid.NewGuid();
                // Seeds Random from the first 8 hex digits of a fresh GUID, so each call gets a
                // different sequence.
                rand = new Random(int.Parse(g1.ToString().Substring(0, 8), System.Globalization.NumberStyles.HexNumber));

                int[] randomList = new int[maxNumberOfGroups];
                for (int i = 0; i < numberOfBuiltGroups; i++)
                {
                    // Next(1, 16) excludes 16, so these sizes run from 1 to 15.
                    int aRand = rand.Next(1, 16);
                    randomList[i] = aRand;
                }
                randomList[0] = 16;

                for (int i = 0; i < numberOfBuiltGroups; i++)
                {
                    // Group names are 8 random hex characters.
                    groupNames[i] = Guid.NewGuid().ToString().Substring(0, 8);
                    isTheGroupBuilt[i] = true;
                    isTheGroupAProtocol[i] = false;
                    numberOfelementsInTheGroup[i] = randomList[i];

                    int aRand = rand.Next(0, 16);
                    groups[i, 0] = aRand;
                    // Draws until a channel not already in the group comes up: the scan stops at a
                    // match, and a match found before j repeats this j. Because sizes never exceed
                    // 16 and channels run 0 to 15, a free value always exists.
                    for (int j = 1; j < randomList[i]; j++)
                    {
                        aRand = rand.Next(0, 16);
                        int k = 0;
                        for (; aRand != groups[i, k] && k < j; k++)
                        {
                        }
                        if (k == j)
                        {
                            groups[i, j] = aRand;
                        }
                        else
                        {
                            j = j - 1;
                        }
                    }

                    // Selection sort into descending order: each pass swaps the largest remaining
                    // channel into slot i_, so groups[i, 0] ends up as the highest channel.
                    // Example: 3,9,1 becomes 9,3,1. The MSB and LSB handlers test this order.
                    int max = 0;
                    int i_ = 0;
                    int index = i_;
                    while (i_ < randomList[i])
                    {
                        for (int j_ = i_; j_ < randomList[i]; j_++)
                        {
                            if (groups[i, j_] > max)
                            {
                                max = groups[i, j_];
                                index = j_;
                            }
                        }
                        max = groups[i, index];
                        groups[i, index] = groups[i, i_];
                        groups[i, i_] = max;
                        max = 0;
                        i_++;
                        index = i_;
                    }


                    // Each group is added, and the change flags are raised, inside the loop, once
                    // per group.
                    addGroupsToTheListBoxes(i);
                    updategroupAndSignalWindowsForAChange  = true;
                    groupsAreMade = true;
                }
            }
        }
        /// <summary>
        /// Replaces the whole list with a single protocol group whose rows are channels 9, 0 and 8
        /// in that order. The SPI settings make chip select active low, send MSB first, use the
        /// rising clock, synchronise with enable and show the group in hex.
        /// </summary>
        void getProtocols()
        {
            removeAll();
            numberOfBuiltGroups = 1;
            isTheGroupBuilt[0] = true;

            groups[0, 0] = 9;
            groups[0, 1] = 0;
            groups[0, 2] = 8;

            // protocol is indexed by group and channel number, not by member slot.
            protocol[0, 9] = "SS";
            protocol[0, 0] = "SCLK";
            protocol[0, 8] = "MOSI";

            numberOfelementsInTheGroup[0] = 3;
            isTheGroupAProtocol[0] = true;
            isSPIChipSelectActiveHigh[0] = false;
            isMSBTranferedFirst[0] = true;
            isSPIModeRisingClock[0] = true;
            isProtocolSynchedWithEnable[0] = true;
            isGroupDisplayedInHexFormat[0] = true;
            addGroupsToTheListBoxes(0);
            updategroupAndSignalWindowsForAChange = true;
            groupsAreMade = true;
        }
        /// <summary>
        /// Leaving either list, or releasing the left button on the grid, ends any running resize
        /// and restores the cursor.
        /// </summary>
        private void listBoxChannels_MouseLeave(object sender, MouseEventArgs e)
        {
            resizingIstakingPlace = false;
            if (!editorIsActive)
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Cross;
            }
        }

        /// <summary>
        /// Same reset as for the signal list.
        /// </summary>
        private void listBoxChannelNames_MouseLeave(object sender, MouseEventArgs e)
        {
            resizingIstakingPlace = false;
            if (!editorIsActive)
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Cross;
            }
        }

        /// <summary>
        /// Same reset on button release anywhere on the grid.
        /// </summary>
        private void mainGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            resizingIstakingPlace = false;
            if (!editorIsActive)
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Cross;
            }
        }

        private void labelClockSignal_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Opens the data-format submenu beside the option menu, at x 200 and 30 pixels above its
        /// top, then re-runs getSetUp.
        /// </summary>
        private void dataFormat_Click(object sender, RoutedEventArgs e)
        {
            dataFormatMenu.Margin = new Thickness(200, chOptionMenu.Margin.Top - 30, 0, 0);
            dataFormatMenu.Visibility = Visibility.Visible;
            getSetUp();
        }

        /// <summary>
        /// The submenu hides as soon as the mouse leaves it.
        /// </summary>
        private void dataFormatMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            dataFormatMenu.Visibility = Visibility.Hidden;
        }

        private void dataFormatMenu_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Each format option makes its own format the only one of the seven set for the selected
        /// group, then re-runs getSetUp. The group is the selected row's code divided by
        /// maxNumberOfChannels + 1. For header or member rows this is the group index, while any
        /// code at or below maxNumberOfChannels gives 0.
        /// </summary>
        private void analogOption_Click(object sender, RoutedEventArgs e)
        {
            int channlIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInAnalogFormat[channlIndex] = true;
            isGroupDisplayedInBinaryFormat[channlIndex] = false;
            isGroupDisplayedInHexFormat[channlIndex] = false;
            isGroupDisplayedInDecimalFormat[channlIndex] = false;
            isGroupDisplayedInASCIIFormat[channlIndex] = false;
            isGroupDisplayedInOctalFormat[channlIndex] = false;
            isGroupDisplayedInHTMLFormat[channlIndex] = false;
            getSetUp();
        }

        /// <summary>
        /// Binary display only; the other six format flags are cleared.
        /// </summary>
        private void binaryOption_Click(object sender, RoutedEventArgs e)
        {
            int channlIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInBinaryFormat[channlIndex] = true;
            isGroupDisplayedInAnalogFormat[channlIndex] = false;
            isGroupDisplayedInHexFormat[channlIndex] = false;
            isGroupDisplayedInDecimalFormat[channlIndex] = false;
            isGroupDisplayedInASCIIFormat[channlIndex] = false;
            isGroupDisplayedInOctalFormat[channlIndex] = false;
            isGroupDisplayedInHTMLFormat[channlIndex] = false;
            getSetUp();
        }

        /// <summary>
        /// Hex display only; the other six format flags are cleared.
        /// </summary>
        private void HexlOption_Click(object sender, RoutedEventArgs e)
        {
            int channlIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInHexFormat[channlIndex] = true;
            isGroupDisplayedInAnalogFormat[channlIndex] = false;
            isGroupDisplayedInBinaryFormat[channlIndex] = false;
            isGroupDisplayedInDecimalFormat[channlIndex] = false;
            isGroupDisplayedInASCIIFormat[channlIndex] = false;
            isGroupDisplayedInOctalFormat[channlIndex] = false;
            isGroupDisplayedInHTMLFormat[channlIndex] = false;
            getSetUp();
        }

        /// <summary>
        /// Decimal display only; the other six format flags are cleared.
        /// </summary>
        private void DecimalOption_Click(object sender, RoutedEventArgs e)
        {
            int channlIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInDecimalFormat[channlIndex] = true;
            isGroupDisplayedInHexFormat[channlIndex] = false;
            isGroupDisplayedInAnalogFormat[channlIndex] = false;
            isGroupDisplayedInBinaryFormat[channlIndex] = false;
            isGroupDisplayedInASCIIFormat[channlIndex] = false;
            isGroupDisplayedInOctalFormat[channlIndex] = false;
            isGroupDisplayedInHTMLFormat[channlIndex] = false;
            getSetUp();
        }

        /// <summary>
        /// ASCII display only; the other six format flags are cleared.
        /// </summary>
        private void ASCOption_Click(object sender, RoutedEventArgs e)
        {
            int channlIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInASCIIFormat[channlIndex] = true;
            isGroupDisplayedInDecimalFormat[channlIndex] = false;
            isGroupDisplayedInHexFormat[channlIndex] = false;
            isGroupDisplayedInAnalogFormat[channlIndex] = false;
            isGroupDisplayedInBinaryFormat[channlIndex] = false;
            isGroupDisplayedInOctalFormat[channlIndex] = false;
            isGroupDisplayedInHTMLFormat[channlIndex] = false;
            getSetUp();
        }

        /// <summary>
        /// Octal display only; the other six format flags are cleared.
        /// </summary>
        private void octalOption_Click(object sender, RoutedEventArgs e)
        {
            int channlIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInOctalFormat[channlIndex] = true;
            isGroupDisplayedInASCIIFormat[channlIndex] = false;
            isGroupDisplayedInDecimalFormat[channlIndex] = false;
            isGroupDisplayedInHexFormat[channlIndex] = false;
            isGroupDisplayedInAnalogFormat[channlIndex] = false;
            isGroupDisplayedInBinaryFormat[channlIndex] = false;
            isGroupDisplayedInHTMLFormat[channlIndex] = false;
            getSetUp();
        }

        /// <summary>
        /// HTML display only; the other six format flags are cleared.
        /// </summary>
        private void HTMLOption_Click(object sender, RoutedEventArgs e)
        {
            int channlIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInHTMLFormat[channlIndex] = true;
            isGroupDisplayedInOctalFormat[channlIndex] = false;
            isGroupDisplayedInASCIIFormat[channlIndex] = false;
            isGroupDisplayedInDecimalFormat[channlIndex] = false;
            isGroupDisplayedInHexFormat[channlIndex] = false;
            isGroupDisplayedInAnalogFormat[channlIndex] = false;
            isGroupDisplayedInBinaryFormat[channlIndex] = false;
            getSetUp();
        }

        /// <summary>
        /// Puts the highest channel first by reversing the member order. It acts only when the
        /// selected group is expanded (the next row is a member code), has more than one member and
        /// is currently ascending (second member above the first). Example: 2,5,9 becomes 9,5,2.
        /// Closing and reopening the group rebuilds its member rows in the new order.
        /// </summary>
        private void MSBOnTopption_Click(object sender, RoutedEventArgs e)
        {
            int channlIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            if ((listBoxSelectionIndex + 1 < numberOfItemsInTheListBox)
                && (numberOfelementsInTheGroup[channlIndex] > 1)
                && (inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                && (inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels)
                && (groups[channlIndex, 1] > groups[channlIndex, 0]))
            {
                MSBOnTopption.Header = "√ ID MSB On Top";
                LSBOnTopOption.Header = "ID LSB On Top";
                // The members are copied first so the reversal reads the original order.
                int[] dummyList = new int[numberOfelementsInTheGroup[channlIndex]];
                for (int i = 0; i < numberOfelementsInTheGroup[channlIndex]; i++)
                {
                    dummyList[i] = groups[channlIndex, i];
                }
                for (int i = 0; i < numberOfelementsInTheGroup[channlIndex]; i++)
                {
                    groups[channlIndex, i] = dummyList[numberOfelementsInTheGroup[channlIndex] - i - 1];
                }
                closeGroupInTheListBoxes(channlIndex);
                openGroupInTheListBoxes(channlIndex);
            }
        }

        /// <summary>
        /// Mirror of MSBOnTopption_Click: it reverses a descending group into ascending order, for
        /// example 9,5,2 into 2,5,9, under the same expanded and size tests.
        /// </summary>
        private void LSBOnTopOption_Click(object sender, RoutedEventArgs e)
        {
            int channlIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            if ((listBoxSelectionIndex + 1 < numberOfItemsInTheListBox)
                && (numberOfelementsInTheGroup[channlIndex] > 1)
                && (inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                && (inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels)
                && (groups[channlIndex, 1] < groups[channlIndex, 0]))
            {
                MSBOnTopption.Header = "ID MSB On Top";
                LSBOnTopOption.Header = "√  ID LSB On Top";
                int[] dummyList = new int[numberOfelementsInTheGroup[channlIndex]];
                for (int i = 0; i < numberOfelementsInTheGroup[channlIndex]; i++)
                {
                    dummyList[i] = groups[channlIndex, i];
                }
                for (int i = 0; i < numberOfelementsInTheGroup[channlIndex]; i++)
                {
                    groups[channlIndex, i] = dummyList[numberOfelementsInTheGroup[channlIndex] - i - 1];
                }
                closeGroupInTheListBoxes(channlIndex);
                openGroupInTheListBoxes(channlIndex);
            }
        }

        /// <summary>
        /// Toggles two's-complement display for the selected group and leaves the seven format
        /// flags alone.
        /// </summary>
        private void twosComplimentOption_Click(object sender, RoutedEventArgs e)
        {
            int channlIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedIn2sComplementFormat[channlIndex] = !isGroupDisplayedIn2sComplementFormat[channlIndex];
            getSetUp();
        }

        /// <summary>
        /// Sets isMsbMsb for the selected group; MSBLSBOption_Click clears it.
        /// </summary>
        private void MSBMSBption_Click(object sender, RoutedEventArgs e)
        {
            int channlIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isMsbMsb[channlIndex] = true;
            getSetUp();
        }

        private void MSBLSBOption_Click(object sender, RoutedEventArgs e)
        {
            int channlIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isMsbMsb[channlIndex] = false;
            getSetUp();
        }

        /// <summary>
        /// A left click on the grid finishes a pending rename, hides all four popup menus and
        /// clears the dim highlight of the previously selected row. When colouring has finished, it
        /// also clears the screen. Any exception is swallowed.
        /// </summary>
        private void mainGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!isRenameDone)
                {
                    getRename();
                }
                chOptionMenu.Visibility = Visibility.Hidden;
                dataFormatMenu.Visibility = Visibility.Hidden;
                columnMenu.Visibility = Visibility.Hidden;
                removeAndAddColumnsMenu.Visibility = Visibility.Hidden;

                // Setting Topmost on and then straight off brings the window to the front without
                // leaving it always on top.
                Topmost = true;
                Topmost = false;
                if (previousListBoxSelectionIndex > -1)
                {
                    dimColorChange[previousListBoxSelectionIndex] = false;
                }
                if (ColorPicker.coloringIsDone)
                {
                    clearScreen();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the column menu; columnMenu_MouseLeave hides it again.
        /// </summary>
        private void menuAddColumn_Click(object sender, RoutedEventArgs e)
        {
            columnMenu.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Opens, or flags forward, the protocol window.
        /// </summary>
        private void menuAddInterpreter_Click(object sender, RoutedEventArgs e)
        {
            makeProtocolWindow();
        }

        /// <summary>
        /// The group, protocol and signal windows are kept exclusive. Opening one sets the close
        /// flags of the other two rather than closing them here, shows a new window, records it as
        /// added and re-runs getSetUp. If it is already added, only its bring-to-front flag is set.
        /// </summary>
        void makeGroupWindow()
        {
            if (!groupWindowIsAdded)
            {
                if (protocolWindowIsAdded)
                {
                    closeProtocolWindow = true;
                }
                if (signalWindowIsAdded)
                {
                    closeSignalWindow = true;
                }
                Window patternGenerator = new patterngeneratorGroupWindow();
                patternGenerator.Show();
                groupWindowIsAdded = true;
                getSetUp();
            }
            else
            {
                bringGroupWindowToFront = true;
            }
        }

        /// <summary>
        /// Same pattern as makeGroupWindow, for the protocol window.
        /// </summary>
        void makeProtocolWindow()
        {
            if (!protocolWindowIsAdded)
            {
                if (groupWindowIsAdded)
                {
                    closeGroupWindow = true;
                }
                if (signalWindowIsAdded)
                {
                    closeSignalWindow = true;
                }
                Window patternGenerator = new patternGeneratorProtocols();
                patternGenerator.Show();
                protocolWindowIsAdded = true;
                getSetUp();
            }
            else
            {
                bringProtocolWindowToFront = true;
            }
        }
        /// <summary>
        /// Same pattern as makeGroupWindow, for the signal window.
        /// </summary>
        void makeSignalWindow()
        {
            if (!signalWindowIsAdded)
            {
                if (groupWindowIsAdded)
                {
                    closeGroupWindow = true;
                }
                if (protocolWindowIsAdded)
                {
                    closeProtocolWindow = true;
                }
                Window patternGenerator = new patterngeneratorSignalWindow();
                patternGenerator.Show();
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
        /// Resets the list to empty. Every channel and group loses its add, remove and displayed
        /// flags, the position map becomes the identity with default heights and no dimming, and
        /// the drag and selection indices return to -1. The list box items and scroll offsets are
        /// then cleared, and updategroupAndSignalWindowsForAChange is raised.
        /// </summary>
        void removeAll()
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
                // The reset covers the full capacity, not just the old count.
                inThisPositionIs[i] = i;
                itemSize[i] = defaultListBoxHeight;
                dimColorChange[i] = false;
            }
            indexOfChannelToBeMoved = -1;

            indexOfDestinationOfChannelToBeMoved = -1;

            listBoxSelectionIndex = -1;
            numberOfItemsInTheListBox = 0;

            removeListBoxItems();
            resetListBoxesOffset();
            updategroupAndSignalWindowsForAChange = true;
        }

        /// <summary>
        /// Shows the signal column alone: the other column flags are cleared before getSetUp.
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
        /// Opens every collapsed group. A header counts as collapsed when the next row is a plain
        /// channel or another header, or when the header is the last row. The selection is pointed
        /// at the header before openGroupInTheListBoxes is called.
        /// </summary>
        private void menuExpandAll_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    int index = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                    // The loop bound is read on each pass, so rows added by opening are walked
                    // too; they are member codes and never pass the header test.
                    if ((inThisPositionIs[i + 1] < maxNumberOfChannels)
                    || (inThisPositionIs[i + 1] % (maxNumberOfChannels + 1) == maxNumberOfChannels) || (i + 1 == numberOfItemsInTheListBox))
                    {
                        listBoxSelectionIndex = i;
                        openGroupInTheListBoxes(index);
                    }
                }
            }
        }

        /// <summary>
        /// Closes every expanded group, that is, each header followed by one of its member codes,
        /// pointing the selection at the header first.
        /// </summary>
        private void menuCollapseAll_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    int index = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                    if ((inThisPositionIs[i + 1] > maxNumberOfChannels)
                    && (inThisPositionIs[i + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels) && (i + 1 != numberOfItemsInTheListBox))
                    {
                        listBoxSelectionIndex = i;
                        closeGroupInTheListBoxes(index);
                    }
                }
            }
        }

        private void columnMenu_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// The column menu hides as soon as the mouse leaves it.
        /// </summary>
        private void columnMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            columnMenu.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Turns off signal-only mode and adds the channel ID column; the other column flags are
        /// kept as they are.
        /// </summary>
        private void menuChID_Click(object sender, RoutedEventArgs e)
        {
            signalColumnOnly = false;
            chIdColumnAdded = true;
            getSetUp();
        }
    }
}
