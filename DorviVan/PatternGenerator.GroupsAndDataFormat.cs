/*
 * Handles the pattern generator window's list-box interaction: finding rows, drag-resizing rows at
 * their separator lines, building random test groups or a fixed SPI protocol group, setting
 * per-group display format and bit order, and opening menus and companion windows. Rows are
 * addressed through inThisPositionIs, which maps each list position to an item id. Ids below
 * maxNumberOfChannels are plain channels, ids whose remainder by maxNumberOfChannels + 1 equals
 * maxNumberOfChannels are group headers, and dividing an id by maxNumberOfChannels + 1 gives its
 * group. Row heights are kept in itemSize by id, and the mouse handlers share the pointer, resize
 * and cursor fields with getTheResizedValue. Most option handlers change flags and then call
 * getSetUp.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.TextFormatting;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using System.Windows.Automation;
using System.Windows.Automation.Peers;

namespace DorviVan
{
    /// <summary>
    /// Interaction logic for PatternGenerator.xaml
    /// </summary>
    public partial class PatternGenerator : System.Windows.Window {
        #region find index for list box
        /// <summary>
        /// Sets listBoxSelectionIndex to the first row whose id is the header id of groupIndex,
        /// which is maxNumberOfChannels + (maxNumberOfChannels + 1) * groupIndex. With
        /// maxNumberOfChannels at 16, group 2 is looked up as 16 + 17 * 2 = 50. If no row matches,
        /// the selection index keeps its previous value.
        /// </summary>
        private void findGroupSelectionIndex(int groupIndex) {
            for (int i = 0; i < numberOfItemsInTheListBox; i++) {
                if (inThisPositionIs[i] == maxNumberOfChannels + (maxNumberOfChannels + 1) * groupIndex) {
                    listBoxSelectionIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Same scan as for groups, but it matches the raw channel number, so it finds a channel
        /// listed on its own row. The first match wins, and no match leaves the index unchanged.
        /// </summary>
        private void findSignalSelectionIndex(Int32 chNumber) {
            for (int i = 0; i < numberOfItemsInTheListBox; i++) {
                if (inThisPositionIs[i] == chNumber) {
                    listBoxSelectionIndex = i;
                    break;
                }
            }
        }
        #endregion find index for list box

        private void MenuItem_Click_3(object sender, RoutedEventArgs e) {
            makeSignalWindow();
        }

        /// <summary>
        /// A right-click on the signal heading opens the channel option menu with only list-wide
        /// entries. If a rename is still pending, the click commits it through getRename instead.
        /// </summary>
        private void labelClockSignalHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            if (isRenameDone) {
                try {
                    ColorPicker.closeColorPallet = true;
                    // The pointer height, taken relative to the window, is moved up 44 to give the
                    // menu's top margin. The left margin is fixed at 90.
                    mousePositionY = e.GetPosition(null).Y - 44;
                    chOptionMenu.Margin = new Thickness(90, mousePositionY, 0, 0);   
                    chOptionMenu.Height=180;
                    // Per-item entries (rename, remove, data format, bit order, color) are taken
                    // out because they apply to a selected row. Removing an entry that is not in
                    // the menu does nothing.
                    chOptionMenu.Items.Remove(menuRename);
                    chOptionMenu.Items.Remove(RemoveCh);
                    chOptionMenu.Items.Remove(dataFormat);
                    chOptionMenu.Items.Remove(MSBOnTopption);
                    chOptionMenu.Items.Remove(LSBOnTopOption);
                    chOptionMenu.Items.Remove(menuColor);
                    // Each list-wide entry is removed before it is added. WPF throws when an
                    // element already in the items collection is added again. This also puts the
                    // six entries at the end in a fixed order, however the menu was last built.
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
                catch {
                }
            }
            else {
                getRename();
            }
        }

        /// <summary>
        /// Tracks the pointer over the name list to find separator lines and to drive drag-resizing
        /// of rows. It does nothing while positionIsTakingPlace is set.
        /// </summary>
        private void listBoxChannelNames_MouseMove(object sender, MouseEventArgs e) {
            if (!positionIsTakingPlace) {
                // The 30 here and the spaceAboveList of 188 below turn the window-relative pointer
                // Y into a distance from the top of the first visible row.
                listBoxesMouseVerticalPosition = e.GetPosition(null).Y - 30;

                // A pointer more than 600 below the shifted origin ends any drag in progress.
                if (listBoxesMouseVerticalPosition > 600) {
                    resizingIstakingPlace = false;
                }

                bool nearSeparatorLine = false;
                int spaceAboveList = 188;
                int shift = 0;
                // shift adds up the heights of the rows scrolled out of view (the first
                // scrollerOffset positions). This makes position count from the top of the whole
                // list, not just its visible part.
                for (int i = 0; i < scrollerOffset; i++) {
                    shift = itemSize[inThisPositionIs[i]] + shift;
                }
                // Example: scrollerOffset 1 with a first row 30 high gives shift 30. A window Y of
                // 250 becomes 220, and 220 - 188 + 30 = 62.
                int position = (int)(listBoxesMouseVerticalPosition - spaceAboveList + shift);
                int line = 0;
                // line builds up each row's bottom edge, and the pointer counts as on a separator
                // within 3 pixels of it. Continuing the example with two rows of 30, the bottoms
                // are 30 and 60. Since |62 - 60| = 2, row index 1 is the target.
                for (int i = 0; i < numberOfItemsInTheListBox; i++) {
                    line = line + itemSize[inThisPositionIs[i]];
                    if (Math.Abs(position - line) < 4) {
                        nearSeparatorLine = true;
                        // While a drag is in progress the target row stays fixed, so passing over
                        // another separator does not switch rows.
                        if (resizingIstakingPlace) {
                            break;
                        }

                        resizingIndex = i; 
                        break;
                    }
                }
                if (isRenameDone) {
                    if (listBoxesMouseVerticalPosition < 200 && listBoxesMouseVerticalPosition > 600) {
                        resizing = false;
                        resizingIstakingPlace = false;
                        if (!editorIsActive) {
                            System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
                        }
                        else {
                            System.Windows.Input.Mouse.OverrideCursor = Cursors.Cross;
                        }
                    }
                    // getTheResizedValue must run before previousListBoxesMouseVerticalPosition is
                    // updated below, because it measures the movement since the previous event
                    // from that field.
                    try {
                        getTheResizedValue();
                        // Near a separator the resize cursor shows and resizing is flagged.
                        // Elsewhere the cursor returns to Arrow, or to Cross while editorIsActive.
                        if (nearSeparatorLine) {
                            resizing = true;                          
                            System.Windows.Input.Mouse.OverrideCursor = Cursors.SizeNS;
                        }
                        else {                            
                            if (!editorIsActive) {
                                System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
                            }
                            else {
                                System.Windows.Input.Mouse.OverrideCursor = Cursors.Cross;
                            }
                            resizing = false;
                        }
                        previousListBoxesMouseVerticalPosition = listBoxesMouseVerticalPosition;
                    }
                    catch {
                        // An exception during the resize step ends the drag instead of leaving the
                        // handler.
                        resizingIstakingPlace = false;
                    }
                }
            }
        }

        /// <summary>
        /// Same separator detection for the channel list, with two differences. The cursor is reset
        /// first on every move, and resizingIndex follows any nearby separator even during a drag.
        /// </summary>
        private void listBoxChannels_MouseMove(object sender, MouseEventArgs e) {
            if (!editorIsActive) {
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
            }
            else {
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Cross;
            }
            if (!positionIsTakingPlace) {
                listBoxesMouseVerticalPosition = e.GetPosition(null).Y - 30;

                if (listBoxesMouseVerticalPosition > 600) {
                    resizingIstakingPlace = false;
                }

                bool nearSeparatorLine = false;
                int spaceAboveList = 188;
                int shift = 0;
                for (int i = 0; i < scrollerOffset; i++) {
                    shift = itemSize[inThisPositionIs[i]] + shift;
                }
                int position = (int)(listBoxesMouseVerticalPosition - spaceAboveList + shift);
                int line = 0;
                for (int i = 0; i < numberOfItemsInTheListBox; i++) {
                    line = line + itemSize[inThisPositionIs[i]];
                    if (Math.Abs(position - line) < 4) {
                        nearSeparatorLine = true;
                        // There is no drag check here, so the target row becomes whichever
                        // separator is under the pointer.
                        resizingIndex = i;
                        break;
                    }
                }
                if (isRenameDone) {
                    if (listBoxesMouseVerticalPosition < 200 && listBoxesMouseVerticalPosition > 600) {
                        resizing = false;
                        resizingIstakingPlace = false;
                        if (!editorIsActive) {
                            System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
                        }
                        else {
                            System.Windows.Input.Mouse.OverrideCursor = Cursors.Cross; 
                        }

                    }
                    try {
                        getTheResizedValue();
                        if (nearSeparatorLine) {
                            resizing = true;                              
                            System.Windows.Input.Mouse.OverrideCursor = Cursors.SizeNS;
                        }
                        else {
                            resizing = false;
                            if (!editorIsActive) {
                                System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
                            }
                            else {
                                System.Windows.Input.Mouse.OverrideCursor = Cursors.Cross;
                            }
                        }
                        // Stored after getTheResizedValue for the same reason as in the name-list
                        // handler.
                        previousListBoxesMouseVerticalPosition = listBoxesMouseVerticalPosition;
                    }
                    catch {
                        resizingIstakingPlace = false;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the drag to the row at resizingIndex while resizingIstakingPlace is set.
        /// Otherwise it only restores the normal cursor.
        /// </summary>
        private void getTheResizedValue() {
            if (resizingIstakingPlace) {
                // Movement since the previous mouse event, truncated to whole pixels.
                int resizingShift = (int)(listBoxesMouseVerticalPosition - previousListBoxesMouseVerticalPosition);
                // Until a nonzero movement has been seen, a downward move (positive shift) records
                // the row's current height as the base through getResizingInitialConditions. An
                // upward first move keeps the earlier base. In both cases the direction counts as
                // found once the shift is nonzero.
                if (!resizingDirectionIsFound) {
                    if (resizingShift > 0) {
                        getResizingInitialConditions();
                    }
                    //we must wait until mouse move makes the move in axis-y being differnet from zero!!!
                    //it may take on multiple mouse-move buat it gets resized
                    if (resizingShift != 0) {
                        resizingDirectionIsFound = true;
                    }
                }

                // New height = height before the drag + total movement since initialResizingPoint.
                // Example: base 40, initialResizingPoint 300 and pointer at 320 give a height of
                // 60.
                resizingAmount = listBoxesMouseVerticalPosition - initialResizingPoint;
                itemSize[inThisPositionIs[resizingIndex]] = itemSizeBeforeResizing + (int)resizingAmount;

                // Rows cannot shrink below defaultListBoxHeight. Reaching that floor clamps the
                // height and ends the drag. With base 40 and pointer at 270, the computed 10
                // becomes the default height.
                if (itemSize[inThisPositionIs[resizingIndex]] < defaultListBoxHeight) {
                    itemSize[inThisPositionIs[resizingIndex]] = defaultListBoxHeight;
                    resizingIstakingPlace = false;
                }
                // Only moves of more than 2 pixels between events request a refill of the list
                // boxes, so small jitters do not trigger one.
                if (Math.Abs(resizingShift) > 2) {
                    fillListBoxes = true;
                }
            }
            else {
                if (!editorIsActive) {
                    System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
                }
                else {
                    System.Windows.Input.Mouse.OverrideCursor = Cursors.Cross;
                }

            }
        }

        /// <summary>
        /// Resets the cursor when the pointer enters the option menu, so a resize cursor does not
        /// stay over it.
        /// </summary>
        private void chOptionMenu_MouseEnter(object sender, MouseEventArgs e) {
            if (!editorIsActive) {
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
            }
            else {
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Cross;
            }
        }

        private void getResizingInitialConditions() {
            // The base height is stored by item id, not by position, so it stays with the row if
            // positions change. The direction is reset to unknown.
            itemSizeBeforeResizing = itemSize[inThisPositionIs[resizingIndex]];
            resizingIstakingPlace = true;
            resizingDirectionIsFound = false;
        }

        /// <summary>
        /// Fills per-position arrays for the plotter: each display row gets its item's height,
        /// color components and id. All of these arrays are therefore ordered as the rows appear on
        /// screen.
        /// </summary>
        private void getTheListForThePlotter() {
            for (int i = 0; i < numberOfItemsInTheListBox; i++) {
                itemHeight[i] = itemSize[inThisPositionIs[i]];
                redColor[i] = redC[inThisPositionIs[i]];
                greenColor[i] = greenC[inThisPositionIs[i]];
                blueColor[i] = blueC[inThisPositionIs[i]];
                plotterList[i] = inThisPositionIs[i];
                // Group member ids (above maxNumberOfChannels and not a header) are reduced modulo
                // maxNumberOfChannels + 1 to their channel number. With maxNumberOfChannels at 16,
                // id 39 plots channel 39 % 17 = 5. Headers and plain channels keep their id.
                if (inThisPositionIs[i] > (maxNumberOfChannels) && inThisPositionIs[i] % (maxNumberOfChannels + 1) != (maxNumberOfChannels)) {
                    plotterList[i] = inThisPositionIs[i] % (maxNumberOfChannels + 1);
                }
            }
        }

        /// <summary>
        /// Copies a selection in the right-hand list to all list boxes. Row 0 of this list is not
        /// an item position, so index n maps to listBoxSelectionIndex n - 1. Selecting row 0, or
        /// clearing the selection (-1), is ignored.
        /// </summary>
        private void listBoxAtTheRight_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (!selectionFromListBoxesIsInitiated) {
                if (listBoxAtTheRight.SelectedIndex > 0) {
                    // The flag is raised before makeAllListBoxSelectionsTheSame, so the selection
                    // changes that call causes do not repeat this work.
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxAtTheRight.SelectedIndex - 1;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        private void ListBoxItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e) {
            // Marking the request handled stops WPF from scrolling the list box to an item when it
            // asks to be brought into view.
            e.Handled = true;
        }

        private void buttonGroup_Click(object sender, RoutedEventArgs e) {
            getGroups();
        }

        /// <summary>
        /// Builds maxNumberOfGroups random test groups the first time it runs. Once groupsAreMade
        /// is set, later calls only reset numberOfBuiltGroups.
        /// </summary>
        private void getGroups() {
            numberOfBuiltGroups = maxNumberOfGroups;

            if (!groupsAreMade) {
                Guid MyGuid = Guid.NewGuid();
                // The generator is seeded from the first 8 hex digits of a new GUID parsed as a
                // 32-bit integer, so each run gets different groups.
                Random r = new Random(Int32.Parse(MyGuid.ToString().Substring(0, 8), System.Globalization.NumberStyles.HexNumber));
                
                int[] numberOfsignalsInAGroup = new int[maxNumberOfGroups];
                int tempRandomSize;

                for (int i = 0; i < numberOfBuiltGroups; i++) {
                    // Next(1, 16) excludes 16, giving each group 1 to 15 members. Group 0 is then
                    // forced to 16 members.
                    tempRandomSize = r.Next(1, 16);
                    numberOfsignalsInAGroup[i] = tempRandomSize;
                }

                numberOfsignalsInAGroup[0] = 16;


                for (int i = 0; i < numberOfBuiltGroups; i++) {
                    MyGuid = Guid.NewGuid();
                    // Each group name is the first 8 characters of a fresh GUID string.
                    groupNames[i] = MyGuid.ToString().Substring(0, 8);
                    isTheGroupBuilt[i] = true;
                    isTheGroupAProtocol[i] = false;
                    numberOfelementsInTheGroup[i] = numberOfsignalsInAGroup[i];
                    int tempSignal;
                    int counter;
                    // Members are distinct channels 0 to 15, picked by rejection. A draw already
                    // present among the first j members is thrown away, and j is decremented so
                    // the same slot is drawn again. Group 0 needs 16 distinct values out of 16, so
                    // it ends up holding every channel.
                    tempSignal = r.Next(0, 16);
                    groups[i, 0] = tempSignal;
                    for (int j = 1; j < numberOfsignalsInAGroup[i]; j++) {
                        tempSignal = r.Next(0, 16);
                        counter = 0;
                        while (tempSignal != groups[i, counter] && counter < j) {
                            counter++; 
                        }
                        if (counter == j) {
                            groups[i, j] = tempSignal;
                        }
                        else {
                            j--; 
                        }
                    }

                    // Selection sort into descending order: for each slot m, otherMax ends at the
                    // index of the largest value from m onward, starting at m, and that value is
                    // swapped into m. Example: 3, 9, 7 becomes 9, 7, 3, so slot 0 holds the
                    // highest channel.
                    int max=0;
                    int otherMax = 0;
                    int m = 0, n=0;
                    for (m = 0; m < numberOfsignalsInAGroup[i]; m++) {
                        for (n = m; n < numberOfsignalsInAGroup[i]; n++) {
                            if (groups[i, n] > max) {
                                max = groups[i, n];
                                otherMax = n;
                            }
                        }
                        max = groups[i, otherMax];
                        groups[i, otherMax] = groups[i, m];
                        groups[i, m] = max;
                        max = 0;
                        otherMax = m + 1;
                    }

                    // Each finished group is added to the list boxes, and the side windows are
                    // flagged to refresh.
                    addGroupsToTheListBoxes(i);
                    updategroupAndSignalWindowsForAChange = true;
                    groupsAreMade = true;
                }
            } 
        }

        /// <summary>
        /// Replaces everything in the list boxes with a single SPI protocol group: channel 9 as SS,
        /// 0 as SCLK and 8 as MOSI, stored in that member order.
        /// </summary>
        private void getProtocols() {
            removeAll();
            numberOfBuiltGroups = 1;
            isTheGroupBuilt[0] = true;
            groups[0, 0] = 9;
            groups[0, 1] = 0;
            groups[0, 2] = 8;
            // Protocol labels are indexed by channel number, not by the channel's slot in the
            // group.
            protocol[0, 9] = "SS";
            protocol[0, 0] = "SCLK";
            protocol[0, 8] = "MOSI";
            numberOfelementsInTheGroup[0] = 3;
            isTheGroupAProtocol[0] = true;
            // The protocol settings are chip select active low, MSB first, rising-clock mode,
            // synchronised with enable, and hex display.
            isSPIChipSelectActiveHigh[0] = false;
            isSPIMSBIstransferedFirst[0] = true;
            isSPIModeRisingClock[0] = true;
            isProtocolSynchedWithEnable[0] = true;
            isGroupDisplayedInHexFormat[0] = true;
            addGroupsToTheListBoxes(0);
            updategroupAndSignalWindowsForAChange = true;
            // Setting groupsAreMade means a later getGroups call will not add random groups next
            // to this protocol.
            groupsAreMade = true;
        }

        /// <summary>
        /// Leaving either list ends any drag and restores the normal cursor.
        /// </summary>
        private void listBoxChannels_MouseLeave(object sender, MouseEventArgs e) {
            resizingIstakingPlace = false;
            if (!editorIsActive) {
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
            }
            else {
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Cross;
            }
        }

        private void listBoxChannelNames_MouseLeave(object sender, MouseEventArgs e) {
            resizingIstakingPlace = false;
            if (!editorIsActive) {
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
            }
            else {
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Cross;
            }
        }

        /// <summary>
        /// Releasing the left button anywhere on the grid ends the drag.
        /// </summary>
        private void mainGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            resizingIstakingPlace = false;
            if (!editorIsActive) {
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
            }
            else {
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Cross;
            }
        }

        private void labelClockSignal_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {

        }

        private void dataFormat_Click(object sender, RoutedEventArgs e) {
            // The data format submenu opens 200 from the left and 30 above the option menu's top,
            // and then getSetUp runs.
            dataFormatMenu.Margin = new Thickness(200, chOptionMenu.Margin.Top - 30, 0, 0);
            dataFormatMenu.Visibility = Visibility.Visible;
            getSetUp();
        }

        /// <summary>
        /// The submenu hides as soon as the pointer leaves it.
        /// </summary>
        private void dataFormatMenu_MouseLeave(object sender, MouseEventArgs e) {
            dataFormatMenu.Visibility = Visibility.Hidden; 
        }

        private void dataFormatMenu_MouseEnter(object sender, MouseEventArgs e) {

        }

        #region radio buttons options

        /// <summary>
        /// All seven display-format handlers work the same way. The selected row's id divided by
        /// maxNumberOfChannels + 1 gives its group: a header id of 50 with maxNumberOfChannels 16
        /// gives 50 / 17 = 2. Exactly one format flag is set for that group, the other six are
        /// cleared, and getSetUp runs. listBoxSelectionIndex must point at a row; at -1 the lookup
        /// throws.
        /// </summary>
        private void analogOption_Click(object sender, RoutedEventArgs e) {
            int groupIndix = (int)inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInAnalogFormat[groupIndix] = true;
            isGroupDisplayedInBinaryFormat[groupIndix] = false;
            isGroupDisplayedInHexFormat[groupIndix] = false;
            isGroupDisplayedInDecimalFormat[groupIndix] = false;
            isGroupDisplayedInASCIIFormat[groupIndix] = false;
            isGroupDisplayedInOctalFormat[groupIndix] = false;
            isGroupDisplayedInHTMLFormat[groupIndix] = false;
            getSetUp();
        }

        /// <summary>
        /// Binary format: the same pattern, leaving only the binary flag set.
        /// </summary>
        private void binaryOption_Click(object sender, RoutedEventArgs e) {
            int groupIndix = (int)inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInBinaryFormat[groupIndix] = true;
            isGroupDisplayedInAnalogFormat[groupIndix] = false;
            isGroupDisplayedInHexFormat[groupIndix] = false;
            isGroupDisplayedInDecimalFormat[groupIndix] = false;
            isGroupDisplayedInASCIIFormat[groupIndix] = false;
            isGroupDisplayedInOctalFormat[groupIndix] = false;
            isGroupDisplayedInHTMLFormat[groupIndix] = false;
            getSetUp();
        }

        /// <summary>
        /// Hex format: the same pattern, leaving only the hex flag set.
        /// </summary>
        private void HexlOption_Click(object sender, RoutedEventArgs e) {
            int groupIndix = (int)inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInHexFormat[groupIndix] = true;
            isGroupDisplayedInAnalogFormat[groupIndix] = false;
            isGroupDisplayedInBinaryFormat[groupIndix] = false;
            isGroupDisplayedInDecimalFormat[groupIndix] = false;
            isGroupDisplayedInASCIIFormat[groupIndix] = false;
            isGroupDisplayedInOctalFormat[groupIndix] = false;
            isGroupDisplayedInHTMLFormat[groupIndix] = false;
            getSetUp();
        }

        /// <summary>
        /// Decimal format: the same pattern.
        /// </summary>
        private void DecimalOption_Click(object sender, RoutedEventArgs e) {
            int groupIndix = (int)inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInDecimalFormat[groupIndix] = true;
            isGroupDisplayedInHexFormat[groupIndix] = false;
            isGroupDisplayedInAnalogFormat[groupIndix] = false;
            isGroupDisplayedInBinaryFormat[groupIndix] = false;
            isGroupDisplayedInASCIIFormat[groupIndix] = false;
            isGroupDisplayedInOctalFormat[groupIndix] = false;
            isGroupDisplayedInHTMLFormat[groupIndix] = false;
            getSetUp();
        }

        /// <summary>
        /// ASCII format: the same pattern.
        /// </summary>
        private void ASCOption_Click(object sender, RoutedEventArgs e) {
            int groupIndix = (int)inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInASCIIFormat[groupIndix] = true;
            isGroupDisplayedInDecimalFormat[groupIndix] = false;
            isGroupDisplayedInHexFormat[groupIndix] = false;
            isGroupDisplayedInAnalogFormat[groupIndix] = false;
            isGroupDisplayedInBinaryFormat[groupIndix] = false;
            isGroupDisplayedInOctalFormat[groupIndix] = false;
            isGroupDisplayedInHTMLFormat[groupIndix] = false;
            getSetUp();
        }

        /// <summary>
        /// Octal format: the same pattern.
        /// </summary>
        private void octalOption_Click(object sender, RoutedEventArgs e) {
            int groupIndix = (int)inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInOctalFormat[groupIndix] = true;
            isGroupDisplayedInASCIIFormat[groupIndix] = false;
            isGroupDisplayedInDecimalFormat[groupIndix] = false;
            isGroupDisplayedInHexFormat[groupIndix] = false;
            isGroupDisplayedInAnalogFormat[groupIndix] = false;
            isGroupDisplayedInBinaryFormat[groupIndix] = false;
            isGroupDisplayedInHTMLFormat[groupIndix] = false;
            getSetUp();
        }

        /// <summary>
        /// HTML format: the same pattern.
        /// </summary>
        private void HTMLOption_Click(object sender, RoutedEventArgs e) {
            int groupIndix = (int)inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedInHTMLFormat[groupIndix] = true;
            isGroupDisplayedInOctalFormat[groupIndix] = false;
            isGroupDisplayedInASCIIFormat[groupIndix] = false;
            isGroupDisplayedInDecimalFormat[groupIndix] = false;
            isGroupDisplayedInHexFormat[groupIndix] = false;
            isGroupDisplayedInAnalogFormat[groupIndix] = false;
            isGroupDisplayedInBinaryFormat[groupIndix] = false;
            getSetUp();
        }

        /// <summary>
        /// Reverses the selected group's member order so the higher channel number comes first. It
        /// acts only when all of these hold: the group is expanded (the next row exists and is a
        /// member row, not a header or plain channel), it has more than one member, and it is
        /// ascending by its first two members. Otherwise nothing changes, including the check
        /// marks.
        /// </summary>
        private void MSBOnTopption_Click(object sender, RoutedEventArgs e) {
            int groupIndix = (int)inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            if ((listBoxSelectionIndex + 1) < numberOfItemsInTheListBox && numberOfelementsInTheGroup[groupIndix]>1
                && inThisPositionIs[(listBoxSelectionIndex + 1)] % (maxNumberOfChannels + 1) != (maxNumberOfChannels)
                && inThisPositionIs[(listBoxSelectionIndex + 1)] > maxNumberOfChannels 
                && groups[groupIndix, 1] > groups[groupIndix, 0]){
                MSBOnTopption.Header = "√ ID MSB On Top";
                LSBOnTopOption.Header = "ID LSB On Top";
                // The reversal goes through a temporary copy: 3, 7, 9 becomes 9, 7, 3.
                int[] tempGroup = new int[numberOfelementsInTheGroup[groupIndix]];
                for (int i = 0; i < numberOfelementsInTheGroup[groupIndix]; i++) {
                    tempGroup[i] = groups[groupIndix, i];
                }
                for (int i = 0; i < numberOfelementsInTheGroup[groupIndix]; i++) {
                    groups[groupIndix, i] = tempGroup[numberOfelementsInTheGroup[groupIndix] - 1 - i];
                }
                // Closing and reopening the group rebuilds its rows in the new order.
                closeGroupInTheListBoxes(groupIndix);
                openGroupInTheListBoxes(groupIndix);
            }
        }

        /// <summary>
        /// The mirror of MSB on top. It acts when the first member is higher than the second and
        /// reverses the group to ascending, so 9, 7, 3 becomes 3, 7, 9.
        /// </summary>
        private void LSBOnTopOption_Click(object sender, RoutedEventArgs e) {
            int groupIndix = (int)inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            if ((listBoxSelectionIndex + 1) < numberOfItemsInTheListBox && numberOfelementsInTheGroup[groupIndix] > 1
                && inThisPositionIs[(listBoxSelectionIndex + 1)] % (maxNumberOfChannels + 1) != (maxNumberOfChannels)
                && inThisPositionIs[(listBoxSelectionIndex + 1)] > maxNumberOfChannels
                && groups[groupIndix, 1] < groups[groupIndix, 0]){
                MSBOnTopption.Header = "ID MSB On Top";
                LSBOnTopOption.Header = "√  ID LSB On Top";
                int[] tempGroup = new int[numberOfelementsInTheGroup[groupIndix]];
                for (int i = 0; i < numberOfelementsInTheGroup[groupIndix]; i++) {
                    tempGroup[i] = groups[groupIndix, i];
                }
                for (int i = 0; i < numberOfelementsInTheGroup[groupIndix]; i++) {
                    groups[groupIndix, i] = tempGroup[numberOfelementsInTheGroup[groupIndix] - 1 - i];
                }
                closeGroupInTheListBoxes(groupIndix);
                openGroupInTheListBoxes(groupIndix);
            }
        }

        /// <summary>
        /// Two's complement is a toggle, separate from the seven exclusive formats.
        /// </summary>
        private void twosComplimentOption_Click(object sender, RoutedEventArgs e) {
            int groupIndix = (int)inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isGroupDisplayedIn2sComplementFormat[groupIndix] = !isGroupDisplayedIn2sComplementFormat[groupIndix];
            getSetUp();
        }

        /// <summary>
        /// Sets isMsbMsb for the selected group; MSBLSBOption_Click clears it. Both then run
        /// getSetUp.
        /// </summary>
        private void MSBMSBption_Click(object sender, RoutedEventArgs e) {
            int groupIndix = (int)inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isMsbMsb[groupIndix] = true;
            getSetUp();
        }

        private void MSBLSBOption_Click(object sender, RoutedEventArgs e) {
            int groupIndix = (int)inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            isMsbMsb[groupIndix] = false;
            getSetUp();
        }

        #endregion radio buttons options

        /// <summary>
        /// A left click on the grid commits any pending rename, hides all four pop-up menus and
        /// turns off the dimmed color of the previously selected row. Any exception is swallowed.
        /// </summary>
        private void mainGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            try {
                if (!isRenameDone) {
                    getRename();
                }
                chOptionMenu.Visibility = Visibility.Hidden;
                dataFormatMenu.Visibility = Visibility.Hidden;
                columnMenu.Visibility = Visibility.Hidden;
                removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
                // Setting Topmost true and then false brings the window to the front without
                // leaving it always on top.
                Topmost = true;
                Topmost = false;
                // previousListBoxSelectionIndex is -1 when nothing was selected before, so this
                // check avoids indexing with -1.
                if (previousListBoxSelectionIndex >-1) {
                    dimColorChange[previousListBoxSelectionIndex] = false;
                }  
                // clearScreen runs only after the color picker reports that coloring is done.
                if (ColorPicker.coloringIsDone) { 
                    clearScreen();                
                }
            }
            catch {
            }
        }

        private void menuAddColumn_Click(object sender, RoutedEventArgs e) {
            columnMenu.Visibility = Visibility.Visible;
        }

        private void menuAddInterpreter_Click(object sender, RoutedEventArgs e) {
            makeProtocolWindow();
        }

        /// <summary>
        /// The group, protocol and signal windows exclude each other. Opening one sets the close
        /// flag of any other that is open instead of closing it directly, then shows the new window
        /// and runs getSetUp. If this window is already open, only its bring-to-front flag is set.
        /// </summary>
        private void makeGroupWindow() {
            if (!groupWindowIsAdded) {
                if (protocolWindowIsAdded) {
                    closeProtocolWindow = true; 
                }

                if (signalWindowIsAdded ) {
                    closeSignalWindow = true;
                }

                Window groupWindow = new patterngeneratorGroupWindow();
                groupWindow.Show();
                groupWindowIsAdded = true;
                getSetUp();
            }
            else {
                bringGroupWindowToFront = true; 
            }
        }

        /// <summary>
        /// The same exclusion rule for the protocol window.
        /// </summary>
        private void makeProtocolWindow() {
            if (!protocolWindowIsAdded) {
                if (groupWindowIsAdded) {
                    closeGroupWindow = true;
                }
                if (signalWindowIsAdded) {
                    closeSignalWindow = true;
                }

                Window protocolWindow = new patternGeneratorProtocols();
                protocolWindow.Show();
                protocolWindowIsAdded = true;
                getSetUp();
            }
            else {
                bringProtocolWindowToFront = true;
            }
        }

        /// <summary>
        /// The same exclusion rule for the signal window.
        /// </summary>
        private void makeSignalWindow() {
            if (!signalWindowIsAdded) {
                if (groupWindowIsAdded) {
                    closeGroupWindow = true; 
                }
                if (protocolWindowIsAdded) {
                    closeProtocolWindow = true; 
                }

                Window signalWindow = new patterngeneratorSignalWindow();
                signalWindow.Show();
                signalWindowIsAdded = true;
                getSetUp();
            }
            else {
                bringSignalWindowToFront = true; 
            }
        }

        private void menuRemoveAll_Click(object sender, RoutedEventArgs e) {
            removeAll();
        }

        /// <summary>
        /// Empties the list boxes. Every channel and group is marked not displayed with no pending
        /// add or remove. The position map becomes the identity, every slot gets the default
        /// height, the selection and move indices go to -1, and the item count goes to 0.
        /// </summary>
        private void removeAll() {
            for (int i = 0; i < maxNumberOfChannels; i++) {
                addSignal[i] = false;
                removeSignal[i] = false;
                isTheChannelDisplayed[i] = false;
            }
            for (int i = 0; i < maxNumberOfGroups; i++) {
                removeGroup[i] = false;
                addGroup[i] = false;
                isTheGroupDisPlayed[i] = false;
            }         
            
            for (int i = 0; i < maxNumberOfItemsInTheListBox; i++) {
                inThisPositionIs[i] = i;
                itemSize[i] = defaultListBoxHeight;
                dimColorChange[i] = false;
            }
            indexOfChannelToBeMoved = -1;
            indexOfDestinationOfChannelToBeMoved = -1;
            listBoxSelectionIndex = -1; 
            numberOfItemsInTheListBox = 0;         
            // After the state is reset, the visible items are removed, the scroll offset is reset,
            // and the side windows are flagged to refresh.
            removeListBoxItems();
            resetListBoxesOffset();
            updategroupAndSignalWindowsForAChange = true;             
        }

        /// <summary>
        /// Leaves only the signal column by clearing every optional column flag before getSetUp.
        /// </summary>
        private void menuSignalColumnOnly_Click(object sender, RoutedEventArgs e) {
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
        /// A header row counts as collapsed when the row after it is a plain channel, another
        /// header, or there is no next row. Each such group is opened with the selection index on
        /// its header, so afterwards listBoxSelectionIndex points at the last header handled.
        /// </summary>
        private void menuExpandAll_Click(object sender, RoutedEventArgs e) {
            for (int i = 0; i < numberOfItemsInTheListBox; i++) {
                if ((inThisPositionIs[i] % (maxNumberOfChannels + 1)) == (maxNumberOfChannels)) {
                    int groupIndx = (int)inThisPositionIs[i] / (maxNumberOfChannels + 1);
                    if (inThisPositionIs[i + 1] < maxNumberOfChannels || inThisPositionIs[i + 1] % (maxNumberOfChannels + 1) == (maxNumberOfChannels)
                        || i + 1 == numberOfItemsInTheListBox ) {
                        listBoxSelectionIndex = i;
                        openGroupInTheListBoxes(groupIndx);
                    }
                }
            }
        }

        /// <summary>
        /// The inverse test: a header followed by a member row is expanded, and that group is
        /// closed.
        /// </summary>
        private void menuCollapseAll_Click(object sender, RoutedEventArgs e) {
            for (int i = 0; i < numberOfItemsInTheListBox; i++) {
                if ((inThisPositionIs[i] % (maxNumberOfChannels + 1)) == (maxNumberOfChannels)) {
                    int groupIndx = (int)inThisPositionIs[i] / (maxNumberOfChannels + 1);
                    if (inThisPositionIs[i + 1] > maxNumberOfChannels && inThisPositionIs[i + 1] % (maxNumberOfChannels + 1) != (maxNumberOfChannels)
                        && i + 1 != numberOfItemsInTheListBox) {
                        listBoxSelectionIndex = i;
                        closeGroupInTheListBoxes(groupIndx);
                    }
                }
            }
        }

        private void columnMenu_MouseEnter(object sender, MouseEventArgs e) {
        }

        private void columnMenu_MouseLeave(object sender, MouseEventArgs e) {
            // The column menu hides as soon as the pointer leaves it.
            columnMenu.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Each column menu entry turns its column on, turns off signal-column-only mode and runs
        /// getSetUp.
        /// </summary>
        private void menuChID_Click(object sender, RoutedEventArgs e) {
            signalColumnOnly = false;
            chIdColumnAdded = true;
            getSetUp();
        }

        private void menuMarker1_Click(object sender, RoutedEventArgs e) {
            // The marker columns also set addMarkers.
            addMarkers = true; 
            v1ColumnIsAdded = true;
            signalColumnOnly = false;
            getSetUp();
        }

        private void menuMarker2_Click(object sender, RoutedEventArgs e) {
            addMarkers = true;
            v2ColumnIsAdded = true;
            signalColumnOnly = false;
            getSetUp();
        }

        private void menuChStatus_Click(object sender, RoutedEventArgs e) {
            signalColumnOnly = false;
            chStatusColumnAdded = true;
            getSetUp();
        }

        private void menuEdge_Click(object sender, RoutedEventArgs e) {

        }

        private void menuPatternA_Click(object sender, RoutedEventArgs e) {
            signalColumnOnly = false;
            triggerPatternAColumnAdded = true;
            getSetUp();
        }

        private void menuPatternB_Click(object sender, RoutedEventArgs e) {

        }

        private void menuTriggerEdgeA_Click(object sender, RoutedEventArgs e) {
            signalColumnOnly = false;
            triggerPatternEdgeAColumnAdded = true;
            getSetUp();
        }

        private void menuTriggerEdgeB_Click(object sender, RoutedEventArgs e) {

        }

        private void buttonSamplesOrTime_Click(object sender, RoutedEventArgs e) {
            // Flips showTime and runs getSetUp.
            showTime = !showTime;
            getSetUp();
        }

        private void labelClockChannelHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            // Right-clicking a column heading records which column was chosen in columnSelection
            // (0 here, 2 for status, 3 for trigger pattern A). It then opens the remove/add column
            // menu at the pointer, moved 44 up and 4 to the left.
            columnSelection = 0;  
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        private void labelClockStatusHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            // The same menu, with status as the chosen column.
            columnSelection = 2; 
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        private void labelClockTriggerPatternAHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            // The same menu, with trigger pattern A as the chosen column.
            columnSelection = 3;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;
            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }
    }
}
