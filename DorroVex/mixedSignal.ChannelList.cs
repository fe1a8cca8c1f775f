/*
 * Manages the rows of the mixed signal channel list. Each row holds a code in inThisPositionIs
 * that is a plain channel, a group header or a group member, and the code is decoded with modulus
 * maxNumberOfChannels + 1. Mouse handlers detect drops and row borders, then either reorder the
 * codes in geThePositionIndexOfTheSignalsWhenDragging or change a row's height in itemSize through
 * getTheResizedValue; both rewrite shared arrays and set fillListBoxes. Context menu handlers
 * change per-group display flags, reverse member order, remove items or open one of three side
 * windows, most ending with getSetUp. getTheListForThePlotter flattens the order into per-row
 * drawing arrays, and getGroups and getProtocols build test groups.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyUSB;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for Window1.xaml. It is broken down into different sections.
    /// 1. This window is for the Mixed Signal Viewer. It contains the layout logic as well as the connection to the 
    /// driver.
    ///2.The controls and datastructures needed for the graphic window are in MixedSignalPainter.cs
    ///3.The controls needed for the context menu are in MixedSignalContextMenu.cs.
    ///4.The controls needed for the SPI, I2C and the Arbitrary Protocol are in MixedSignalProtocol.cs
    ///5.The controls related to the saving of the XML setup files are in MixedSignalSetup.cs
    ///6.The controls related to the opening of the XML setup files are in MiexedSignalReadSetUpFiles.cs.
    ///</summary>
    public partial class mixedSignal : Window
    {
        /// <summary>
        /// This part of the mixedSginal window has the code that is to bring up the context menu manages the positioning of the
        /// signals list boxes and the context menu itself.
        /// </summary>
   
        private void listBoxChannelNames_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button ends any border drag and lets the move handlers hit-test again
            // before a drop is considered. The drop target is the row now selected and the source
            // is indexOfChannelToBeMoved. Any index error from stale state lands in the empty
            // catch and leaves the order untouched.
            resizingIstakingPlace = false;
            //if the resizing is not done before the mouse is dropped, getSetUp
            if (isRenameDone)
            {
                fillListBoxes = true;
            }
            positionIsTakingPlace = false;
            try
            {
                Boolean isValueValid = true;
                indexOfDestinationOfChannelToBeMoved = listBoxSelectionIndex;
                
                // Dropping a row onto itself is not a move.
                if ((indexOfDestinationOfChannelToBeMoved - indexOfChannelToBeMoved) == 0)
                {
                    isValueValid = false;
                }

                //if the signal is dropped in the middle of a group, then make the destination the top of that group
                while (inThisPositionIs[indexOfDestinationOfChannelToBeMoved] > maxNumberOfChannels
                    && inThisPositionIs[indexOfDestinationOfChannelToBeMoved] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                {
                    // Walks up one row at a time until the code is a header; a member code is
                    // above maxNumberOfChannels and its remainder is not maxNumberOfChannels.
                    // Example with maxNumberOfChannels 16: header 33 at row 4 with members 22 and
                    // 23 at rows 5 and 6, so a drop on row 6 walks back to row 4.
                    indexOfDestinationOfChannelToBeMoved--;
                }

                //if the signal being moved is in the middle of a group, then make it invalid
                if (inThisPositionIs[indexOfChannelToBeMoved] > maxNumberOfChannels
                   && inThisPositionIs[indexOfChannelToBeMoved] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                {
                    // Members can't be dragged alone; only their header carries the whole group.
                    isValueValid = false;
                }

                //wrong indexes can generate crash. This will prevent it.
                if (indexOfDestinationOfChannelToBeMoved < 0 || indexOfChannelToBeMoved < 0)
                {
                    isValueValid = false;
                }

                if (resizingIstakingPlace)
                {
                    isValueValid = false;
                }

                if (resizing)
                {
                    isValueValid = false;
                }

                //if everything is good, then get the signals switched.
                if (isValueValid)
                {
                    geThePositionIndexOfTheSignalsWhenDragging();
                }
            }

            catch
            {
                //if nothing is there to refresh, then don't do anything
            }
        }
        /// <summary>
        /// Moves the dragged block, either a single row or a header plus its expanded members, to
        /// the drop row. inThisPositionIs is rewritten from a snapshot of the old order, so no read
        /// sees a half-moved value. The rows between source and destination slide by the block
        /// length to close the gap.
        /// </summary>
        private void geThePositionIndexOfTheSignalsWhenDragging()
        {
            Int32 whichGroup = 0, whichGroup2 = 0, groupOffset = 0;
            // The snapshot is sized to the array's capacity, but only the occupied rows are
            // copied.
            Int32[] arrayToBeRearranged = new Int32[maxNumberOfItemsInTheListBox];
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                arrayToBeRearranged[i] = inThisPositionIs[i];
            }
            //if it is sent to the group, move it to the beginning of the group
            if (inThisPositionIs[indexOfDestinationOfChannelToBeMoved] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
            {
                // Dropping onto an expanded group header, one whose next row is a member, sets
                // groupOffset to that group's member count. A downward move then lands after the
                // group's members instead of splitting the group.
                whichGroup = inThisPositionIs[indexOfDestinationOfChannelToBeMoved] / (maxNumberOfChannels + 1);
                if ((indexOfDestinationOfChannelToBeMoved + 1 < numberOfItemsInTheListBox)
                    && inThisPositionIs[indexOfDestinationOfChannelToBeMoved + 1] > maxNumberOfChannels
                    && (inThisPositionIs[indexOfDestinationOfChannelToBeMoved + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels))
                {
                    groupOffset = numberOfelementsInTheGroup[whichGroup];
                }
            }
            if (inThisPositionIs[indexOfChannelToBeMoved] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
            {
                // When the dragged row is an expanded header, whichGroup2 becomes its member
                // count, so the block is the header plus its members. For a collapsed header or a
                // plain signal it stays 0.
                whichGroup = inThisPositionIs[indexOfChannelToBeMoved] / (maxNumberOfChannels + 1);
                if ((indexOfChannelToBeMoved + 1 < numberOfItemsInTheListBox)
                    && inThisPositionIs[indexOfChannelToBeMoved + 1] > maxNumberOfChannels)
                {
                    if (inThisPositionIs[indexOfChannelToBeMoved + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    {
                        whichGroup2 = numberOfelementsInTheGroup[whichGroup];
                    }
                }
            }
            // dotShvitch is the block length; for example, a header with 2 expanded members gives
            // 3.
            Int32 dotShvitch = whichGroup2 + 1;

            // Moving up: the block is written starting at the destination, then the rows from the
            // old destination up to the source shift down by the block length. Example: rows
            // A,B,C,H,m1,m2 with H at 3 dropped at 1 become A,H,m1,m2,B,C.
            if (indexOfDestinationOfChannelToBeMoved < indexOfChannelToBeMoved)
            {
                for (int i = 0; i < dotShvitch; i++)
                {
                    inThisPositionIs[indexOfDestinationOfChannelToBeMoved + i] = arrayToBeRearranged[indexOfChannelToBeMoved + i];
                }
                for (int i = indexOfDestinationOfChannelToBeMoved; i < indexOfChannelToBeMoved; i++)
                {
                    inThisPositionIs[i + dotShvitch] = arrayToBeRearranged[i];
                }
            }
            else
            {
                // Moving down: switcherPosition is the block's last row, and the block is copied
                // backwards so that it ends on the destination row. The rows after the block up to
                // the destination then move up by the block length. Example: H,m1,B,C with H at 0
                // dropped at 3 become B,C,H,m1.
                Int32 switcherPosition = indexOfChannelToBeMoved + whichGroup2;
                indexOfDestinationOfChannelToBeMoved = indexOfDestinationOfChannelToBeMoved + groupOffset;
                for (int i = 0; i < dotShvitch; i++)
                {
                    inThisPositionIs[indexOfDestinationOfChannelToBeMoved - i] = arrayToBeRearranged[switcherPosition - i];
                }
                Int32 groupOffset2 = whichGroup2 - groupOffset;
                groupOffset2 = 0;
                for (int i = indexOfDestinationOfChannelToBeMoved - groupOffset2; i > switcherPosition - groupOffset2; i--)
                {
                    inThisPositionIs[i - dotShvitch] = arrayToBeRearranged[i];
                }
            }
            // Only inThisPositionIs changed here; fillListBoxes flags that the rows are to be
            // rebuilt from it.
            fillListBoxes = true;
        }
        /// <summary>
        /// This part of the mixedSginal window has the code that is to bring up the context menu manages the menu items
        /// </summary>

        private void RemoveCh_Click(object sender, RoutedEventArgs e)
        {
            // What is removed depends on the kind of the selected row. The header test comes first
            // because group 0's header code equals maxNumberOfChannels, which would also pass the
            // plain signal test. Member rows match neither branch and are not removed.
            if (listBoxSelectionIndex > -1)
            {
                if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    Int32 whichGroup = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                    groupIndexToBeRemoved = whichGroup;

                    removeGroupsFromTheListBoxes(groupIndexToBeRemoved);
                    aGroupIsRemoved = true;
                }
                else if (inThisPositionIs[listBoxSelectionIndex] <= maxNumberOfChannels)
                {
                    Int32 whichSgnal = inThisPositionIs[listBoxSelectionIndex];
                    signalIndexToBeRemoved = whichSgnal;

                    removeSignalsFromTheListBoxes(signalIndexToBeRemoved);
                    aSignalIsRemoved = true;
                }
            }
            // The selection is cleared in every case, even when nothing was selected, and the
            // cleared selection is pushed to all list boxes.
            listBoxSelectionIndex = -1;
            makeAllListBoxSelectionsTheSame();
        }


        /// <summary>
        /// Linear search for the row showing the header of groupIndex. Header codes are
        /// maxNumberOfChannels + (maxNumberOfChannels + 1) * groupIndex, for example 33 for group 1
        /// when maxNumberOfChannels is 16. If no row matches, listBoxSelectionIndex keeps its old
        /// value.
        /// </summary>
        void findGroupSelectionIndex(Int32 groupIndex)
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
        /// Same search for a plain channel, whose code is its channel number. The first match wins,
        /// and a missing channel leaves the selection unchanged.
        /// </summary>
        void findSignalSelectionIndex(Int32 chNumber)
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
        
        private void MenuItem_Click_3(object sender, RoutedEventArgs e)
        {
            makeSignalWindow();
        }
        
        /// <summary>
        /// this is the listbox responsible for the setup of the context menu
        /// </summary>

        private void labelClockSignalHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right-click on the heading shows the menu with only list-wide entries. The
            // per-item entries are taken out, and each list-wide entry is removed and added again
            // so it appears once and in this order at the end. While a rename is still open, the
            // click finishes the rename instead.
            if (isRenameDone)
            {
                try
                {
                    ColorPicker.closeColorPallet = true;
                    // The menu's top follows the click point, shifted 44 pixels up in window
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

                    // The data format submenu is hidden so it doesn't stay beside a menu that no
                    // longer lists its entry.
                    dataFormatMenu.Visibility = Visibility.Hidden;
                }
                catch
                {
                    //the list boxes might be refreshed too much 
                    //hence error might occur. We leave it be.
                }
            }
            else
            {
                getRename();
            }
        }
        /// <summary>
        /// Hit-tests the mouse against row borders on every move, and is skipped entirely while a
        /// drag move is in progress. The mouse Y is converted into the list's content coordinates,
        /// then the rows' cumulative bottoms are walked. A bottom within 4 pixels marks the lower
        /// border of row i as grabbable.
        /// </summary>
        private void listBoxChannelNames_MouseMove(object sender, MouseEventArgs e)
        {
            //in order not not overlap any changes in the listbox here we check the process is in progress.
            if (!positionIsTakingPlace)
            {
                listBoxesMouseVerticalPosition = e.GetPosition(null).Y - 30;//the 30 is the locatin of the header bar in the window
                if (listBoxesMouseVerticalPosition > 600)
                {
                    resizingIstakingPlace = false;
                }
                Boolean isTheMouseAtTheResizeBorderPosition = false;
                Int32 defaultListBoxOffset = 188;//the beginning of the listbox is 188 from the upper window border.
                Int32 offcetAdjuster = 0;
                // offcetAdjuster adds back the heights of the scrollerOffset rows scrolled above
                // the view, so positions match the full list.
                for (int i = 0; i < (Int32)scrollerOffset; i++)
                {
                    offcetAdjuster = itemSize[inThisPositionIs[i]] + offcetAdjuster;
                }
                // Example: rows 20, 20 and 40 high, scrollerOffset 1, mouse Y 246 after the header
                // offset gives 246 - 188 + 20 = 78. The bottoms are 20, 40 and 80, and only |78 -
                // 80| < 4, so resizingIndex becomes 2.
                Int32 resizingCalibrator = (Int32)(listBoxesMouseVerticalPosition - defaultListBoxOffset + offcetAdjuster);
                Int32 resizingPosition = 0;
                for (int i = 0; i < numberOfItemsInTheListBox; i++)
                {
                    resizingPosition = resizingPosition + itemSize[inThisPositionIs[i]];
                    if (Math.Abs(resizingCalibrator - resizingPosition) < 4)
                    {
                        isTheMouseAtTheResizeBorderPosition = true;
                        // While a resize is running, the row being resized stays fixed even if the
                        // pointer passes another border.
                        if (resizingIstakingPlace) { break; }
                        resizingIndex = i;
                        break;
                    }
                }

                if (isRenameDone)
                {
                    if (listBoxesMouseVerticalPosition < 200 && listBoxesMouseVerticalPosition > 600)
                    {
                        resizing = false;
                        resizingIstakingPlace = false;
                        Mouse.OverrideCursor = Cursors.Arrow;
                    }
                    try
                    {
                        // getTheResizedValue runs before the cursor is chosen, so an ongoing
                        // resize follows the mouse even after it has left the border band.
                        getTheResizedValue();
                        if (isTheMouseAtTheResizeBorderPosition)
                        {
                            resizing = true;
                            Mouse.OverrideCursor = Cursors.SizeNS;
                        }
                        else { Mouse.OverrideCursor = Cursors.Arrow; resizing = false; }
                        // The position is stored after each event, which gives getTheResizedValue
                        // the movement per event.
                        previousListBoxesMouseVerticalPosition = listBoxesMouseVerticalPosition;
                    }
                    catch
                    {
                        resizingIstakingPlace = false;//the getResizedValue section might have contradiction with lisbox position
                    }
                }
            }
        }
        /// <summary>
        /// Same border hit-test for the channel list box. Unlike the names list, it resets the
        /// cursor to an arrow first and updates resizingIndex whenever a border is found, even
        /// during a resize.
        /// </summary>
        private void listBoxChannels_MouseMove(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
            //in order not not overlap any changes in the listbox here we check the process is in progress.
            if (!positionIsTakingPlace)
            {
                listBoxesMouseVerticalPosition = e.GetPosition(null).Y - 30;
                if (listBoxesMouseVerticalPosition > 600)
                {
                    resizingIstakingPlace = false;
                }
                Boolean isTheMouseAtTheResizeBorderPosition = false;
                Int32 defaultListBoxOffset = 188;//the beginning of the listbox is 188 from the upper window border.
                Int32 offcetAdjuster = 0;
                for (int i = 0; i < (Int32)scrollerOffset; i++)
                {
                    offcetAdjuster = itemSize[inThisPositionIs[i]] + offcetAdjuster;
                }
                Int32 resizingCalibrator = (Int32)(listBoxesMouseVerticalPosition - defaultListBoxOffset + offcetAdjuster);
                Int32 resizingPosition = 0;
                for (int i = 0; i < numberOfItemsInTheListBox; i++)
                {
                    resizingPosition = resizingPosition + itemSize[inThisPositionIs[i]];
                    if (Math.Abs(resizingCalibrator - resizingPosition) < 4)
                    {
                        isTheMouseAtTheResizeBorderPosition = true;
                        resizingIndex = i;
                        break;
                    }
                }
                if (isRenameDone)
                {
                    if (listBoxesMouseVerticalPosition < 200 && listBoxesMouseVerticalPosition > 600)
                    {
                        resizing = false;
                        resizingIstakingPlace = false;
                        Mouse.OverrideCursor = Cursors.Arrow;
                    }
                    try
                    {
                        getTheResizedValue();
                        if (isTheMouseAtTheResizeBorderPosition)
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
                        resizingIstakingPlace = false;//the getResizedValue section might have contradiction with lisbox position
                    }
                }
            }
        }
        /// <summary>
        /// Applies a border drag to the height of row resizingIndex. The new height is the height
        /// captured at the start plus the total travel from initialResizingPoint, not a sum of the
        /// steps between events.
        /// </summary>
        void getTheResizedValue()
        {
            if (resizingIstakingPlace)
            {
                Int32 ins = (Int32)(listBoxesMouseVerticalPosition - previousListBoxesMouseVerticalPosition);
                // Until a direction is found, the first nonzero step decides it. Only a downward
                // first step recaptures the starting height through getResizingInitialConditions.
                if (!resizingDirectionIsFound)
                {
                    if (ins > 0)
                    {
                        getResizingInitialConditions();
                    }
                    if (ins != 0)
                    {
                        resizingDirectionIsFound = true;
                    }
                }
                // Example: a height of 40 at the start, initialResizingPoint 300 and the mouse now
                // at 315 give a resizingAmount of 15 and a new height of 55.
                resizingAmount = listBoxesMouseVerticalPosition - initialResizingPoint;
                itemSize[inThisPositionIs[resizingIndex]] = itemSizeBeforeResizing + (Int32)resizingAmount;
                // Heights never drop below defaultListBoxHeight. Reaching that floor also ends the
                // resize, so further upward moves fall into the else branch and are ignored.
                if (itemSize[inThisPositionIs[resizingIndex]] < defaultListBoxHeight) { itemSize[inThisPositionIs[resizingIndex]] = defaultListBoxHeight; resizingIstakingPlace = false; }
                // Rows are refreshed only for steps larger than 2 pixels, which limits rebuilds on
                // small jitter.
                if (Math.Abs(ins) > 2) { fillListBoxes = true; }
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// The cursor override is application-wide, so the menu resets it to an arrow when it is
        /// entered from a resize border.
        /// </summary>
        private void chOptionMenu_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
        }
        /// <summary>
        /// Captures the row's current height as the base for getTheResizedValue, and marks the
        /// resize as running with its direction still open.
        /// </summary>
        void getResizingInitialConditions()
        {
            itemSizeBeforeResizing = itemSize[inThisPositionIs[resizingIndex]];
            resizingIstakingPlace = true;
            resizingDirectionIsFound = false;
        }
        /// <summary>
        /// Flattens the display order into per-row arrays for drawing. Row i gets the height and
        /// colour stored under its code, and plotterList gets the code itself.
        /// </summary>
        void getTheListForThePlotter()
        {
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                itemHeight[i] = itemSize[inThisPositionIs[i]];
                redColor[i] = redC[inThisPositionIs[i]];
                greenColor[i] = greenC[inThisPositionIs[i]];
                blueColor[i] = blueC[inThisPositionIs[i]];
                plotterList[i] = inThisPositionIs[i];
                //we give the group channels a channel number of 17 for the plotter to use a normal text orientation
                if (inThisPositionIs[i] > maxNumberOfChannels && (inThisPositionIs[i] % (maxNumberOfChannels + 1) != maxNumberOfChannels))
                {
                    // A member code becomes its channel number through the remainder; for example,
                    // 22 with maxNumberOfChannels 16 gives 5. Headers and plain channels keep
                    // their codes.
                    plotterList[i] = inThisPositionIs[i] % (maxNumberOfChannels + 1);
                }
            }
        }
        /// <summary>
        /// Indexes in this list box are one higher than positions in inThisPositionIs, and index 0
        /// is ignored. The flag is set before syncing, so selection changes raised while syncing
        /// don't come back through this branch while the flag stays set.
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
        /// Marking the request handled stops WPF from scrolling a list box to an item when that
        /// item is selected or focused, so the list boxes keep their own offsets.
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
        /// Builds maxNumberOfGroups random test groups, once while groupsAreMade is false. Each
        /// group gets a random size, distinct random channels sorted highest first and a random
        /// name, and is then added to the list boxes.
        /// </summary>
        void getGroups()
        {
            numberOfBuiltGroups = maxNumberOfGroups;
            {
                if (!groupsAreMade)
                {
                    System.Random randomGroupSize;
                    Guid g;
                    g = Guid.NewGuid();
                    // The seed is the first 8 hex digits of a new Guid. These always fit
                    // Int32.Parse with HexNumber, and values above 7FFFFFFF parse as negative.
                    randomGroupSize = new System.Random(Int32.Parse(g.ToString().Substring(0, 8), System.Globalization.NumberStyles.HexNumber));
                    var rNIHP = new Int32[maxNumberOfGroups];
                    for (int i = 0; i < numberOfBuiltGroups; i++)
                    {
                        // Sizes run from 1 to 15 because the upper bound of Next is exclusive;
                        // group 0 is then forced to 16.
                        var rN = randomGroupSize.Next(1, 16);
                        rNIHP[i] = rN;
                    }
                    rNIHP[0] = 16;//for testing
                    for (int i = 0; i < numberOfBuiltGroups; i++)
                    {
                        groupNames[i] = Guid.NewGuid().ToString().Substring(0, 8);
                        isTheGroupBuilt[i] = true;
                        isTheGroupAProtocol[i] = false;
                        numberOfelementsInTheGroup[i] = rNIHP[i];
                        // Channels are drawn from 0 to 15. A value already in the group repeats
                        // the draw by stepping j back, so the loop ends only when enough distinct
                        // values are found; for 16 members that means all of 0 to 15.
                        var rN = randomGroupSize.Next(0, 16);
                        groups[i, 0] = rN;
                        for (int j = 1; j < rNIHP[i]; j++)
                        {
                            rN = randomGroupSize.Next(0, 16);
                            int k = 0;
                            while (rN != groups[i, k] && k < j)
                            {
                                k++;
                            }
                            if (k == j)
                            {
                                groups[i, j] = rN;
                            }
                            else
                            {
                                j--;
                            }
                        }
                        // Selection sort, highest first: for each position m, the largest of the
                        // remaining values is swapped in. Example: 3, 9, 1 becomes 9, 3, 1. This
                        // descending order is the state that MSBOnTopption_Click produces.
                        int tempMax = 0;
                        int m = 0;
                        int tempMaxIndex = m;
                        while (m < rNIHP[i])
                        {
                            for (int j = m; j < rNIHP[i]; j++)
                            {
                                if (groups[i, j] > tempMax)
                                {
                                    tempMax = groups[i, j]; tempMaxIndex = j;
                                }
                            }
                            tempMax = groups[i, tempMaxIndex];
                            groups[i, tempMaxIndex] = groups[i, m];
                            groups[i, m] = tempMax;
                            tempMax = 0;
                            m = m + 1;
                            tempMaxIndex = m;
                        }
                        addGroupsToTheListBoxes(i);
                        updategroupAndSignalWindowsForAChange = true;
                        groupsAreMade = true;
                    }
                }
            }
        }
        //testing is done on these protocols
        void getProtocols()
        {
            // Clears the list, then builds one protocol group of channels 9, 0 and 8. The protocol
            // names are stored by channel number, not by position in the group, and the SPI
            // settings below apply to group 0.
            removeAll();

            numberOfBuiltGroups = 1;
            isTheGroupBuilt[0] = true;
            groups[0, 0] = 9;
            groups[0, 1] = 0;
            groups[0, 2] = 8;
            protocol[0, 9] = "SS";//we are commming at words from right, so the last input is the first one displayed
            protocol[0, 0] = "SCLK";
            protocol[0, 8] = "MOSI";
            numberOfelementsInTheGroup[0] = 3;
            isTheGroupAProtocol[0] = true;
            isSPIChipSelectActiveHigh[0] = false;
            isSPIMSBIstransferedFirst[0] = true;
            isSPIModeRisingClock[0] = true;
            isProtocolSynchedWithEnable[0] = true;
            isGroupDisplayedInHexFormat[0] = true;
            addGroupsToTheListBoxes(0);
            updategroupAndSignalWindowsForAChange = true;
            groupsAreMade = true;
        }
        /// <summary>
        /// The cursor override is application-wide, so leaving either list box ends a resize and
        /// restores the arrow.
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
        /// <summary>
        /// Releasing the mouse anywhere on the grid also ends a resize that started in the lists.
        /// </summary>
        private void mainGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            resizingIstakingPlace = false;
            Mouse.OverrideCursor = Cursors.Arrow;
        }
        private void labelClockSignal_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        private void dataFormat_Click(object sender, RoutedEventArgs e)
        {
            // The submenu opens to the right of the context menu, 30 pixels above its top.
            dataFormatMenu.Margin = new Thickness(200, chOptionMenu.Margin.Top - 30, 0, 0);
            dataFormatMenu.Visibility = Visibility.Visible;
            getSetUp();
        }
        private void dataFormatMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            dataFormatMenu.Visibility = Visibility.Hidden;
        }
        private void dataFormatMenu_MouseEnter(object sender, MouseEventArgs e)
        {
        }
        private void analogOption_Click(object sender, RoutedEventArgs e)
        {
            // The group is the selected row's code divided by maxNumberOfChannels + 1, which gives
            // the group index for a header row. The seven format flags are set so that exactly one
            // is true, then getSetUp is called; the other format handlers below follow the same
            // pattern.
            Int32 whichGroup = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInAnalogFormat[whichGroup] = true;
            isGroupDisplayedInBinaryFormat[whichGroup] = false;
            isGroupDisplayedInHexFormat[whichGroup] = false;
            isGroupDisplayedInDecimalFormat[whichGroup] = false;
            isGroupDisplayedInASCIIFormat[whichGroup] = false;
            isGroupDisplayedInOctalFormat[whichGroup] = false;
            isGroupDisplayedInHTMLFormat[whichGroup] = false;
            getSetUp();
        }
        private void binaryOption_Click(object sender, RoutedEventArgs e)
        {
            Int32 whichGroup = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInBinaryFormat[whichGroup] = true;
            isGroupDisplayedInAnalogFormat[whichGroup] = false;
            isGroupDisplayedInHexFormat[whichGroup] = false;
            isGroupDisplayedInDecimalFormat[whichGroup] = false;
            isGroupDisplayedInASCIIFormat[whichGroup] = false;
            isGroupDisplayedInOctalFormat[whichGroup] = false;
            isGroupDisplayedInHTMLFormat[whichGroup] = false;
            getSetUp();
        }
        private void HexlOption_Click(object sender, RoutedEventArgs e)
        {
            Int32 whichGroup = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInHexFormat[whichGroup] = true;
            isGroupDisplayedInAnalogFormat[whichGroup] = false;
            isGroupDisplayedInBinaryFormat[whichGroup] = false;
            isGroupDisplayedInDecimalFormat[whichGroup] = false;
            isGroupDisplayedInASCIIFormat[whichGroup] = false;
            isGroupDisplayedInOctalFormat[whichGroup] = false;
            isGroupDisplayedInHTMLFormat[whichGroup] = false;
            getSetUp();
        }
        private void DecimalOption_Click(object sender, RoutedEventArgs e)
        {
            Int32 whichGroup = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInDecimalFormat[whichGroup] = true;
            isGroupDisplayedInHexFormat[whichGroup] = false;
            isGroupDisplayedInAnalogFormat[whichGroup] = false;
            isGroupDisplayedInBinaryFormat[whichGroup] = false;
            isGroupDisplayedInASCIIFormat[whichGroup] = false;
            isGroupDisplayedInOctalFormat[whichGroup] = false;
            isGroupDisplayedInHTMLFormat[whichGroup] = false;
            getSetUp();
        }
        private void ASCOption_Click(object sender, RoutedEventArgs e)
        {
            Int32 whichGroup = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInASCIIFormat[whichGroup] = true;
            isGroupDisplayedInDecimalFormat[whichGroup] = false;
            isGroupDisplayedInHexFormat[whichGroup] = false;
            isGroupDisplayedInAnalogFormat[whichGroup] = false;
            isGroupDisplayedInBinaryFormat[whichGroup] = false;
            isGroupDisplayedInOctalFormat[whichGroup] = false;
            isGroupDisplayedInHTMLFormat[whichGroup] = false;
            getSetUp();
        }
        private void octalOption_Click(object sender, RoutedEventArgs e)
        {
            Int32 whichGroup = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInOctalFormat[whichGroup] = true;
            isGroupDisplayedInASCIIFormat[whichGroup] = false;
            isGroupDisplayedInDecimalFormat[whichGroup] = false;
            isGroupDisplayedInHexFormat[whichGroup] = false;
            isGroupDisplayedInAnalogFormat[whichGroup] = false;
            isGroupDisplayedInBinaryFormat[whichGroup] = false;
            isGroupDisplayedInHTMLFormat[whichGroup] = false;
            getSetUp();
        } 
        private void HTMLOption_Click(object sender, RoutedEventArgs e)
        {
            Int32 whichGroup = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInHTMLFormat[whichGroup] = true;
            isGroupDisplayedInOctalFormat[whichGroup] = false;
            isGroupDisplayedInASCIIFormat[whichGroup] = false;
            isGroupDisplayedInDecimalFormat[whichGroup] = false;
            isGroupDisplayedInHexFormat[whichGroup] = false;
            isGroupDisplayedInAnalogFormat[whichGroup] = false;
            isGroupDisplayedInBinaryFormat[whichGroup] = false;
            getSetUp();
        }
        private void MSBOnTopption_Click(object sender, RoutedEventArgs e)
        {
            // Reverses the group's member order only when the group is expanded (its next row is a
            // member), has at least two members and its first two channels are ascending. Example:
            // 2, 5, 7 becomes 7, 5, 2. A copy is needed because the reversal reads and writes the
            // same row of groups.
            Int32 whichGroup = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            if (listBoxSelectionIndex + 1 < numberOfItemsInTheListBox
                && numberOfelementsInTheGroup[whichGroup] > 1
                && inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels
                && inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels
                && groups[whichGroup, 1] > groups[whichGroup, 0])
            {
                MSBOnTopption.Header = "√ ID MSB On Top";
                LSBOnTopOption.Header = "ID LSB On Top";
                Int32[] grp = new Int32[numberOfelementsInTheGroup[whichGroup]];
                for (int j = 0; j < numberOfelementsInTheGroup[whichGroup]; j++)
                {
                    grp[j] = groups[whichGroup, j];
                }
                for (int i = 0; i < numberOfelementsInTheGroup[whichGroup]; i++)
                {
                    groups[whichGroup, i] = grp[numberOfelementsInTheGroup[whichGroup] - i - 1];
                }
                // Closing and reopening the group rebuilds its member rows in the new order.
                closeGroupInTheListBoxes(whichGroup);
                openGroupInTheListBoxes(whichGroup);
            }
        }
        private void LSBOnTopOption_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of MSBOnTopption_Click. It acts only when the first two channels are
            // descending, turning 7, 5, 2 into 2, 5, 7.
            Int32 whichGroup = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            if (listBoxSelectionIndex + 1 < numberOfItemsInTheListBox
                && numberOfelementsInTheGroup[whichGroup] > 1
                && inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels
                && inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels
                && groups[whichGroup, 1] < groups[whichGroup, 0])
            {
                MSBOnTopption.Header = "ID MSB On Top";
                LSBOnTopOption.Header = "√  ID LSB On Top";
                Int32[] grp = new Int32[numberOfelementsInTheGroup[whichGroup]];
                for (int j = 0; j < numberOfelementsInTheGroup[whichGroup]; j++)
                {
                    grp[j] = groups[whichGroup, j];
                }
                for (int i = 0; i < numberOfelementsInTheGroup[whichGroup]; i++)
                {
                    groups[whichGroup, i] = grp[numberOfelementsInTheGroup[whichGroup] - i - 1];
                }
                closeGroupInTheListBoxes(whichGroup);
                openGroupInTheListBoxes(whichGroup);
            }
        }
        private void twosComplimentOption_Click(object sender, RoutedEventArgs e)
        {
            Int32 whichGroup = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            // Two's complement is a toggle kept alongside the chosen format, not one of the
            // exclusive format flags.
            isGroupDisplayedIn2sComplementFormat[whichGroup] = !isGroupDisplayedIn2sComplementFormat[whichGroup];
            getSetUp();
        }
        private void MSBMSBption_Click(object sender, RoutedEventArgs e)
        {
            Int32 whichGroup = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            // isMsbMsb is set true here and false by MSBLSBOption_Click; neither handler touches
            // the member order in groups.
            isMsbMsb[whichGroup] = true;
            getSetUp();
        }
        private void MSBLSBOption_Click(object sender, RoutedEventArgs e)
        {
            Int32 whichGroup = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isMsbMsb[whichGroup] = false;
            getSetUp();
        }
        /// <summary>
        /// A click on empty grid space finishes any open rename and hides all menus. Setting
        /// Topmost true and then false raises the window without leaving it on top. Errors are
        /// swallowed.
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
                this.Topmost = true;
                this.Topmost = false;
                // The previous selection loses its dim highlight.
                if (previousListBoxSelectionIndex > -1) { dimColorChange[previousListBoxSelectionIndex] = false; }
                if (ColorPicker.coloringIsDone) { clearScreen(); }
            }
            catch
            {
            }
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
        /// Only one of the group, protocol and signal windows is meant to be open, so opening one
        /// raises the close flags of the other two. If this window is already open, its
        /// bring-to-front flag is raised instead of a second window being created.
        /// </summary>
        void makeGroupWindow()
        {
            if (!groupWindowIsAdded)
            {
                if (protocolWindowIsAdded) { closeProtocolWindow = true; }
                if (signalWindowIsAdded) { closeSignalWindow = true; }
                Window SG = new mixedSignalGroupWindow();
                SG.Show();
                groupWindowIsAdded = true;
                getSetUp();
            }
            else { bringGroupWindowToFront = true; }
        }
        /// <summary>
        /// Same scheme as makeGroupWindow, for the protocol window.
        /// </summary>
        void makeProtocolWindow()
        {
            if (!protocolWindowIsAdded)
            {
                if (groupWindowIsAdded) { closeGroupWindow = true; }
                if (signalWindowIsAdded) { closeSignalWindow = true; }
                Window PR = new mixedSignalProtocol();
                PR.Show();
                protocolWindowIsAdded = true;
                getSetUp();
            }
            else { bringProtocolWindowToFront = true; }
        }
        /// <summary>
        /// Same scheme as makeGroupWindow, for the signal window.
        /// </summary>
        void makeSignalWindow()
        {
            if (!signalWindowIsAdded)
            {
                if (groupWindowIsAdded) { closeGroupWindow = true; }
                if (protocolWindowIsAdded) { closeProtocolWindow = true; }
                Window SG = new mixedSignalSignalWindow();
                SG.Show();
                signalWindowIsAdded = true;
                getSetUp();
            }
            else { bringSignalWindowToFront = true; }
        }

        private void menuRemoveAll_Click(object sender, RoutedEventArgs e)
        {
            removeAll();
        }
        /// <summary>
        /// Empties the list. Every channel and group flag is cleared and the position table is
        /// reset to identity with default heights. The count goes to zero and the indexes to -1
        /// before the list box items and scroll offset are reset.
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
                inThisPositionIs[i] = i;
                itemSize[i] = defaultListBoxHeight;
                dimColorChange[i] = false;
            }

            // -1 marks no drag source, no drop target and no selection; RemoveCh_Click and the
            // drop handler check for it before acting.
            indexOfChannelToBeMoved = -1;
            indexOfDestinationOfChannelToBeMoved = -1;
            listBoxSelectionIndex = -1;
            numberOfItemsInTheListBox = 0;
            removeListBoxItems();
            resetListBoxesOffset();
            updategroupAndSignalWindowsForAChange = true;
        }

        private void menuSignalColumnOnly_Click(object sender, RoutedEventArgs e)
        {
            // Turns off every extra column flag; menuChID_Click clears signalColumnOnly again when
            // the ID column is added back.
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
        /// Opens each collapsed group, meaning a header whose next row is a plain channel below
        /// maxNumberOfChannels, another header or the end of the list. Rows inserted by opening are
        /// members rather than headers, so the loop passes over them, and the loop bound is reread
        /// on each pass.
        /// </summary>
        private void menuExpandAll_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    Int32 whichGroup = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                    if (((inThisPositionIs[i + 1] < maxNumberOfChannels) || (inThisPositionIs[i + 1] % (maxNumberOfChannels + 1) == maxNumberOfChannels) || (i + 1 == numberOfItemsInTheListBox)))
                    {
                        listBoxSelectionIndex = i;
                        openGroupInTheListBoxes(whichGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Closes each expanded group, recognised by a member row right after its header. The
        /// selection is left on the last header handled.
        /// </summary>
        private void menuCollapseAll_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                if ((inThisPositionIs[i] % (maxNumberOfChannels + 1)) == maxNumberOfChannels)
                {
                    Int32 whichGroup = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                    if (inThisPositionIs[i + 1] > maxNumberOfChannels
                    && (inThisPositionIs[i + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    && (i + 1 != numberOfItemsInTheListBox))
                    {
                        listBoxSelectionIndex = i;
                        closeGroupInTheListBoxes(whichGroup);
                    }
                }
            }
        }

        private void columnMenu_MouseEnter(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// The column submenu hides as soon as the mouse leaves it.
        /// </summary>
        private void columnMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            columnMenu.Visibility = Visibility.Hidden;
        }
        private void menuChID_Click(object sender, RoutedEventArgs e)
        {
            // Adding the ID column leaves signal-only mode.
            signalColumnOnly = false;
            chIdColumnAdded = true;
            getSetUp();
        }
    }
}
