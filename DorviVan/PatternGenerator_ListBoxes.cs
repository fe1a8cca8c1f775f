/*
 * Keeps a row of parallel WPF list boxes (channel column, names, status, trigger pattern and edge,
 * values at reference, trigger, T1 and T2, plus a right-hand column) in step with one shared
 * array, inThisPositionIs, whose entries encode each displayed row as a plain channel, a group
 * header or a member of an open group. The add, remove, open, close and drag methods only rewrite
 * that array and numberOfItemsInTheListBox, then raise fillListBoxes. fillSignalNames empties
 * every box and rebuilds one item per row in each. Clicks act through listBoxSelectionIndex, which
 * makeAllListBoxSelectionsTheSame copies to all boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Printing;

namespace DorviVan
{
    partial class PatternGenerator : Window
    {
        #region listBoxValueAtT1_SelectionChanged
        /// <summary>
        /// It gets the selection from the last listbox that had a selection
        /// and makes it common for all the listboxes
        /// </summary>
        /// <param name="sender">The object that is calling the method</param>
        /// <param name="e">Routed event information</param>
        private void listBoxValueAtT1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting SelectedIndex inside makeAllListBoxSelectionsTheSame raises this event again
            // on this box and on listBoxValueAtT2; the flag makes those nested calls return at
            // once, and the -1 test ignores the event raised when a selection is cleared, as
            // RemoveCh_Click does.
            if (!selectionFromListBoxesIsInitiated && listBoxValueAtT1.SelectedIndex > -1)
            {
                // The pattern generator uses several listboxes. As they are added signals,
                // they first get expanded and this causes all the listboxes to get
                // all the selected signals. Here is the to makes the listboxes to show 
                // the same selected signals by having only one to give the selection values.
                selectionFromListBoxesIsInitiated = true;
                // The index goes into the shared field before the sync because
                // makeAllListBoxSelectionsTheSame reads that field rather than a parameter, and
                // the remove, open and close methods later act on the same field.
                listBoxSelectionIndex = listBoxValueAtT1.SelectedIndex;
                makeAllListBoxSelectionsTheSame();
            }
        }
        #endregion listBoxValueAtT1_SelectionChanged

        #region listBoxValueAtT2_SelectionChanged
        /// <summary>
        /// It gets the selection from the last listbox that had a selection
        /// and makes it common for all the listboxes
        /// </summary>
        /// <param name="sender">The object that is calling the method</param>
        /// <param name="e">Routed event information</param>
        private void listBoxValueAtT2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as the T1 handler; whichever of the two boxes the user clicks supplies
            // the index, and the other is then set from it without re-entering.
            if (!selectionFromListBoxesIsInitiated && listBoxValueAtT2.SelectedIndex > -1)
            {
                // The pattern generator uses several listboxes. As they are added signals,
                // they first get expanded and this causes all the listboxes to get
                // all the selected signals. Here is the to makes the listboxes to show 
                // the same selected signals by having only one to give the selection values.
                selectionFromListBoxesIsInitiated = true;
                listBoxSelectionIndex = listBoxValueAtT2.SelectedIndex;
                makeAllListBoxSelectionsTheSame();
            }
        }
        #endregion listBoxValueAtT2_SelectionChanged

        #region makeAllListBoxSelectionsTheSame
        /// <summary>
        /// Because the  pattern generator uses several listboxes it is requiered
        /// to update all the list boxes with the selection from just one of them.
        /// </summary>
        private void makeAllListBoxSelectionsTheSame()
        {
            // Every box except listBoxAtTheRight gets the same row; a value of -1 clears the
            // selection in all of them. Each assignment can raise SelectionChanged on the T1 and
            // T2 boxes, which is why the flag is still set while these lines run.
            listBoxChannels.SelectedIndex = listBoxSelectionIndex;
            listBoxChannelNames.SelectedIndex = listBoxSelectionIndex;
            listBoxChannelStatus.SelectedIndex = listBoxSelectionIndex;
            listBoxChannelTriggerPatternA.SelectedIndex = listBoxSelectionIndex;
            listBoxChannelTriggerPatternEdgeA.SelectedIndex = listBoxSelectionIndex;
            listBoxValueAtRef.SelectedIndex = listBoxSelectionIndex;
            listBoxValueAtTrigger.SelectedIndex = listBoxSelectionIndex;
            listBoxValueAtT1.SelectedIndex = listBoxSelectionIndex;
            listBoxValueAtT2.SelectedIndex = listBoxSelectionIndex;
            // The flag is cleared only after all nine assignments, so the events they raise stay
            // suppressed, and the next user selection is accepted again.
            selectionFromListBoxesIsInitiated = false;
        }
        #endregion makeAllListBoxSelectionsTheSame

        #region addSignalsToTheListBoxes
        /// <summary>
        /// Because just one signal channel was selected from the channels combo box, 
        /// here is to update all the list boxes with the new signal
        /// </summary>
        /// <param name="chIndex"></param>
        private void addSignalsToTheListBoxes(int chIndex)
        {
            // First find which is the last position in all the list boxes to add the signal.
            // Because the the autother can be expanded, the list also can be expanded and 
            // this needs to be taking into account.
            if (numberOfItemsInTheListBox + 1 > (maxNumberOfItemsInTheListBox - 5))
            {
                // Refused when the new row would push the count past maxNumberOfItemsInTheListBox
                // - 5; with a maximum of 100, a count of 94 becomes 95, while a count of 95 is
                // refused.
                MessageBox.Show("You have exceeded the allowable number of signals In the display.", Title); ;
            }
            else
            {
                // A plain channel is stored as its own index, below maxNumberOfChannels, and
                // appended after the last row.
                inThisPositionIs[numberOfItemsInTheListBox] = chIndex;
                numberOfItemsInTheListBox++;
                fillListBoxes = true;
            }
            // Both flags change in either branch, so the add request is consumed and the channel
            // is marked displayed even when the limit refused the row.
            addSignal[chIndex] = false;
            isTheChannelDisplayed[chIndex] = true;
        }
        #endregion addSignalsToTheListBoxes

        #region removeSignalsFromTheListBoxes
        /// <summary>
        /// A channel signal was removed.
        /// Here is were it gets updated all the list boxes
        /// </summary>
        /// <param name="chIndex"></param>
        private void removeSignalsFromTheListBoxes(int chIndex)
        {
            // The removed row is the selected one, listBoxSelectionIndex, not one looked up from
            // chIndex; RemoveCh_Click passes the code of that same row. If anything throws, the
            // method ends quietly and the later steps, including clearing removeSignal, do not
            // run.
            try
            {
                // Colour and size arrays are indexed by the row's code, not its position, so this
                // returns that channel to green and the default height for the next time it is
                // shown.
                int inPosition = inThisPositionIs[listBoxSelectionIndex];
                redColor[inPosition] = 0;
                greenColor[inPosition] = 255;
                blueColor[inPosition] = 0;
                redC[inPosition] = 0;
                greenC[inPosition] = 255;
                blueC[inPosition] = 0;
                itemHeight[inPosition] = defaultListBoxHeight;
                itemSize[inPosition] = defaultListBoxHeight;
                // Clamped so an empty list stays at zero.
                numberOfItemsInTheListBox--;
                if (numberOfItemsInTheListBox < 0)
                {
                    numberOfItemsInTheListBox = 0;
                }
                // Later rows shift up one place over the removed row; rows [3, 7, 9] with the
                // selection at 0 become [7, 9] with a count of 2. The old last slot keeps its
                // value but lies beyond the count.
                for (int i = listBoxSelectionIndex; i < numberOfItemsInTheListBox; i++)
                {
                    inThisPositionIs[i] = inThisPositionIs[i + 1];
                }
                fillListBoxes = true;
                // chIndex is used only to clear these two per-channel flags.
                removeSignal[chIndex] = false;
                isTheChannelDisplayed[chIndex] = false;
            }
            catch (Exception)
            {
                // This is to catch a reactively small bug I could not find.
            }
        }
        #endregion removeSignalsFromTheListBoxes

        #region addGroupsToTheListBoxes
        /// <summary>
        /// This method goes over all the list boxes and 
        /// adds the names, values, digital effects
        /// of a group
        /// </summary>
        /// <param name="groupIndex">The index of the group</param>
        private void addGroupsToTheListBoxes(int groupIndex)
        {
            // The header and all the group's member rows must fit together under
            // maxNumberOfItemsInTheListBox - 5; otherwise nothing is added, though the flags below
            // still change.
            if (numberOfItemsInTheListBox + 1 + numberOfelementsInTheGroup[groupIndex] > (maxNumberOfItemsInTheListBox - 5))
            {
                // Too many signals were selected to be shown in the plotter
                MessageBox.Show("You have exceeded the allowable number of signals In the display.", Title); ;
            }
            else
            {
                // A group index always begins with maxNumberOfChannels (16) and has vayiable increments.
                // First, what is the initial number
                int addIndex = maxNumberOfChannels + (maxNumberOfChannels + 1) * groupIndex;

                // Here all the variables are updated
                inThisPositionIs[numberOfItemsInTheListBox] = addIndex;
                // The header code is maxNumberOfChannels + (maxNumberOfChannels + 1) * groupIndex,
                // so its remainder by maxNumberOfChannels + 1 is maxNumberOfChannels and its
                // quotient is groupIndex; with 16 channels, group 1's header is 33, 33 % 17 = 16
                // and 33 / 17 = 1.
                numberOfItemsInTheListBox++;
                // For the channels in the group the indexes are updated in both situations:
                // enlarged group and the group collapsed.
                for (int i = numberOfItemsInTheListBox + numberOfelementsInTheGroup[groupIndex], j = numberOfItemsInTheListBox; j < i; j++)
                {
                    // numberOfItemsInTheListBox does not change inside this loop, so k runs from 0
                    // to the group size minus 1 while j walks the rows right after the header, and
                    // groups[groupIndex, k] gives the k-th member's channel.
                    int k = j - numberOfItemsInTheListBox;
                    int moveP = groups[groupIndex, k];
                    // A member is the header code plus its channel plus one, that is
                    // (maxNumberOfChannels + 1) * (groupIndex + 1) + channel; with 16 channels,
                    // channel 5 of group 1 gives 39, where 39 % 17 = 5 recovers the channel and 39
                    // / 17 = 2 is groupIndex + 1. While the channel is below maxNumberOfChannels,
                    // the remainder differs from a header's.
                    inThisPositionIs[j] = addIndex + moveP + 1;
                }
                // The group is added already open; a count of 2 and a two-member group fill rows
                // 2, 3 and 4 and leave the count at 5.
                numberOfItemsInTheListBox = numberOfItemsInTheListBox + numberOfelementsInTheGroup[groupIndex];
                fillListBoxes = true;
            }
            // As in the single-channel case, these flags change whether or not the rows were
            // added.
            addGroup[groupIndex] = false;
            isTheGroupDisPlayed[groupIndex] = true;
        }
        #endregion addGroupsToTheListBoxes

        #region removeGroupsFromTheListBoxes
        /// <summary>
        /// A group signal was removed.
        /// Here is were it gets updated all the list boxes.
        /// </summary>
        /// <param name="groupIndex">The index of the group</param>
        private void removeGroupsFromTheListBoxes(int groupIndex)
        {
            // The colour and height reset runs over the header and, when the group is open, its
            // member rows, keyed by their encoded values, before any shifting.
            bool groupIsOpen = listBoxSelectionIndex + 1 < numberOfItemsInTheListBox && inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels && inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels;
            // Covers the header alone, or the header plus numberOfelementsInTheGroup rows when it
            // is open; a selected header at row 2 of an open three-member group resets the codes
            // found in rows 2 to 5.
            for (int i = listBoxSelectionIndex; i < (1 + listBoxSelectionIndex + (groupIsOpen ? numberOfelementsInTheGroup[groupIndex] : 0)); i++)
            {
                int inPosition = inThisPositionIs[i];
                redColor[inPosition] = 0;
                greenColor[inPosition] = 255;
                blueColor[inPosition] = 0;
                redC[inPosition] = 0;
                greenC[inPosition] = 255;
                blueC[inPosition] = 0;
                itemHeight[inPosition] = defaultListBoxHeight;
                itemSize[inPosition] = defaultListBoxHeight;
            }
            // The header row is removed first by shifting the later rows up one place, as
            // removeSignalsFromTheListBoxes does.
            numberOfItemsInTheListBox--;
            if (numberOfItemsInTheListBox < 0)
            {
                numberOfItemsInTheListBox = 0;
            }
            for (int i = listBoxSelectionIndex; i < numberOfItemsInTheListBox; i++)
            {
                inThisPositionIs[i] = inThisPositionIs[i + 1];
            }
            // After that shift, the selected row holds what followed the header. If that is a
            // member row (above maxNumberOfChannels without the header remainder), the group was
            // open and its members are dropped too.
            if (inThisPositionIs[listBoxSelectionIndex] > maxNumberOfChannels)
            {
                if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                {
                    // The count drops by the group size and the rest shifts up by as many; rows
                    // [H, m1, m2, X] with the selection at 0 become [m1, m2, X], then [X] with a
                    // count of 1.
                    numberOfItemsInTheListBox = numberOfItemsInTheListBox - numberOfelementsInTheGroup[groupIndex];
                    int moveP = numberOfelementsInTheGroup[groupIndex];
                    for (int i = listBoxSelectionIndex; i < numberOfItemsInTheListBox; i++)
                    {
                        inThisPositionIs[i] = inThisPositionIs[i + moveP];
                    }
                }
            }
            fillListBoxes = true;
            removeGroup[groupIndex] = false;
            groupIsTakenOutOfTheListBoxes = true;
            isTheGroupDisPlayed[groupIndex] = false;
        }
        #endregion removeGroupsFromTheListBoxes

        #region closeGroupInTheListBoxes
        /// <summary>
        /// Reduce the size of the listbox of a group that has been opened.
        /// Updates all the list boxes
        /// </summary>
        /// <param name="groupIndex"></param>
        private void closeGroupInTheListBoxes(int groupIndex)
        {
            // Assumes the group at listBoxSelectionIndex is open, which
            // listBoxChannels_MouseLeftButtonDown checks by finding a member row right after the
            // header; the member rows from selection + 1 onward are overwritten by the rows after
            // them.
            numberOfItemsInTheListBox = numberOfItemsInTheListBox - numberOfelementsInTheGroup[groupIndex];
            int index1 = listBoxSelectionIndex + 1;
            int moveP = numberOfelementsInTheGroup[groupIndex];
            // Rows [H, m1, m2, X, Y] with the header at 0 and two members: the count goes from 5
            // to 3 and rows 1 and 2 take X and Y, giving [H, X, Y].
            for (int i = index1; i < numberOfItemsInTheListBox; i++)
            {
                inThisPositionIs[i] = inThisPositionIs[i + moveP];
            }
            fillListBoxes = true;
        }
        #endregion closeGroupInTheListBoxes

        #region openGroupInTheListBoxes
        /// <summary>
        /// Increase the size of the listbox of a group that has not been opened.
        /// Updates all the list boxes
        /// </summary>
        /// <param name="groupIndex"></param>
        private void openGroupInTheListBoxes(int groupIndex)
        {
            // A copy is taken first because the loops below overwrite positions in
            // inThisPositionIs that must still be read.
            int[] storeValues = new int[numberOfItemsInTheListBox];
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                storeValues[i] = inThisPositionIs[i];
            }
            int moveP = numberOfelementsInTheGroup[groupIndex];
            numberOfItemsInTheListBox = numberOfItemsInTheListBox + moveP;
            // index1 is the first row after the header, and index2 the first row after the
            // inserted members.
            int index2 = listBoxSelectionIndex + moveP + 1;
            int index1 = listBoxSelectionIndex + 1;
            // Same header code as in addGroupsToTheListBoxes, so the member codes built here match
            // those made when the group was added.
            int addIndex = maxNumberOfChannels + (maxNumberOfChannels + 1) * groupIndex;
            for (int i = index1; i < index2; i++)
            {
                int k = i - index1;
                int moveP1 = groups[groupIndex, k];
                inThisPositionIs[i] = addIndex + moveP1 + 1;
            }
            // Rows that followed the header move down by the group size, read from the copy; [H,
            // X] with two members becomes [H, m1, m2, X] and the count goes from 2 to 4.
            for (int i = index2; i < numberOfItemsInTheListBox; i++)
            {
                inThisPositionIs[i] = storeValues[i - moveP];
            }
            fillListBoxes = true;
        }
        #endregion openGroupInTheListBoxes

        #region fillSignalNames
        /// <summary>
        /// Fill the signals names in all the list boxes
        /// </summary>
        private void fillSignalNames()
        {
            // Every box is emptied first, so each call rebuilds all rows from inThisPositionIs and
            // item positions in every box match row positions.
            removeListBoxItems();
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                bool channelNameToken = false;
                bool groupNameToken = false;
                // Decodes the row: the quotient is the group index for a header and groupIndex + 1
                // for a member, and the remainder is the channel for a plain channel or a member.
                int groupIndexForGettingTheName = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                int channelIndexForGettingTheName = inThisPositionIs[i] % (maxNumberOfChannels + 1);
                // Codes from maxNumberOfChannels up are group rows, with a remainder of
                // maxNumberOfChannels marking a header and any other remainder a member; lower
                // codes are plain channels and set neither token.
                if (inThisPositionIs[i] >= maxNumberOfChannels)
                {
                    if (inThisPositionIs[i] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    {
                        channelNameToken = true;
                    }
                    else
                    {
                        // protocoloIndex and isThisGroupAProtocol are fields set only on header
                        // rows, so the member rows after a header reuse that header's values when
                        // their names are chosen below.
                        protocoloIndex = groupIndexForGettingTheName;
                        groupNameToken = true;
                        isThisGroupAProtocol = isTheGroupAProtocol[protocoloIndex];
                    }
                }
                // All items of a row share one height taken from itemSize at the row's code, which
                // keeps rows aligned across the boxes.
                int itemSizeNow = itemSize[inThisPositionIs[i]];
                ListBoxItem item1 = new ListBoxItem();
                item1.Height = itemSizeNow;
                item1.Content = "";
                //get the right value of the channel
                listBoxAtTheRight.Items.Add(item1);
                // the channel signal index
                item1 = new ListBoxItem();
                item1.Height = itemSizeNow;
                item1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                item1.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                // Member rows are cyan and regular; headers and plain channels are bold, orange in
                // this column and gold in the names column.
                if (channelNameToken)
                {
                    item1.Foreground = System.Windows.Media.Brushes.Cyan;
                    item1.FontWeight = FontWeights.Regular;
                }
                else
                {
                    item1.Foreground = System.Windows.Media.Brushes.DarkOrange;
                    item1.FontWeight = FontWeights.Bold;
                }
                item1.Background = rang1;
                // A header shows contractSign when the next row is one of its members, meaning the
                // group is open, and expandSign when it is closed or is the last row.
                if (groupNameToken)
                {
                    if ((i + 1) == numberOfItemsInTheListBox)
                    {
                        item1.Content = expandSign;
                    }
                    else if (inThisPositionIs[i + 1] > maxNumberOfChannels && inThisPositionIs[i + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    {
                        item1.Content = contractSign;
                    }
                    else
                    {
                        item1.Content = expandSign;
                    }
                }
                else
                {
                    // Plain channels and members show the channelNames entry picked by the decoded
                    // remainder.
                    item1.Content = channelNames[channelIndexForGettingTheName];
                }
                item1.FontFamily = new System.Windows.Media.FontFamily("Arial");
                listBoxChannels.Items.Add(item1);
                item1.BorderThickness = new Thickness(0, 1, 0, 0);
                item1.BorderBrush = System.Windows.Media.Brushes.Black;

                item1 = new ListBoxItem();
                item1.Height = itemSizeNow;
                item1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                item1.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                if (channelNameToken)
                {
                    item1.Foreground = System.Windows.Media.Brushes.Cyan;
                    item1.FontWeight = FontWeights.Regular;
                }
                else
                {
                    item1.Foreground = System.Windows.Media.Brushes.Gold;
                    item1.FontWeight = FontWeights.Bold;
                }
                item1.Background = rang2;
                string contToInsert;
                // A header shows its groupNames entry, a member of a protocol group shows the
                // protocol entry for the group set on its header row, and other rows show
                // modifiedChannelNames for the channel.
                if (groupNameToken)
                {
                    contToInsert = groupNames[groupIndexForGettingTheName];
                }
                else
                {
                    if (channelNameToken && isThisGroupAProtocol)
                    {
                        contToInsert = protocol[protocoloIndex, channelIndexForGettingTheName];
                    }
                    else
                    {
                        contToInsert = modifiedChannelNames[channelIndexForGettingTheName];
                    }
                }
                item1.Content = contToInsert;
                item1.FontFamily = new System.Windows.Media.FontFamily("Arial");
                // The name's width is measured in Arial 12 plus 20 pixels and kept as a running
                // maximum in longestNameInPixels, limited to 40..200; a 250-pixel result gives
                // 200, and a 10-pixel one still leaves at least 40.
                System.Windows.Media.FormattedText ff = new System.Windows.Media.FormattedText(contToInsert, System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new System.Windows.Media.Typeface("Arial"), 12, System.Windows.Media.Brushes.Black);
                int sizeNow = (int)ff.Width + 20;
                if (sizeNow > longestNameInPixels)
                {
                    longestNameInPixels = sizeNow;
                }
                if (longestNameInPixels < 40)
                {
                    longestNameInPixels = 40;
                }
                if (longestNameInPixels > 200)
                {
                    longestNameInPixels = 200;
                }
                listBoxChannelNames.Items.Add(item1);
                item1.BorderThickness = new Thickness(0, 1, 0, 0);
                item1.BorderBrush = System.Windows.Media.Brushes.Black;

                //the output port's status
                item1 = new ListBoxItem();
                item1.Height = itemSizeNow;
                item1.BorderThickness = new Thickness(0, 1, 0, 0);
                item1.BorderBrush = System.Windows.Media.Brushes.Black;
                item1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                item1.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                item1.Content = "";
                item1.FontFamily = new System.Windows.Media.FontFamily("Arial");
                item1.Background = rang1;
                listBoxChannelStatus.Items.Add(item1);

                // The trigger pattern
                item1 = new ListBoxItem();
                item1.Height = itemSizeNow;
                item1.BorderThickness = new Thickness(0, 1, 0, 0);
                item1.BorderBrush = System.Windows.Media.Brushes.Black;
                item1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                item1.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                item1.Foreground = System.Windows.Media.Brushes.Lime;
                string cont1 = "";
                // Headers get empty trigger cells; other rows show the per-channel entry picked by
                // the remainder, so a channel shown alone and inside a group shows the same
                // pattern.
                if (!groupNameToken)
                {
                    cont1 = triggerPatternA[inThisPositionIs[i] % (maxNumberOfChannels + 1)];
                }
                item1.Content = cont1;
                item1.FontFamily = new System.Windows.Media.FontFamily("Arial");
                item1.Background = rang1;
                listBoxChannelTriggerPatternA.Items.Add(item1);
                // The trigger pattern edge(raising falling ...)
                item1 = new ListBoxItem();
                item1.Height = itemSizeNow;
                item1.BorderThickness = new Thickness(0, 1, 0, 0);
                item1.BorderBrush = System.Windows.Media.Brushes.Black;
                item1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                item1.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                item1.Foreground = System.Windows.Media.Brushes.Lime;
                string cont2 = "";
                if (!groupNameToken)
                {
                    cont2 = triggerPatternEdgeA[inThisPositionIs[i] % (maxNumberOfChannels + 1)];
                }
                // The edge column uses a larger font for the arrow values set by the edge click
                // handler.
                item1.FontSize = 18;
                item1.Content = cont2;
                item1.FontFamily = new System.Windows.Media.FontFamily("Arial");
                item1.Background = rang2;
                listBoxChannelTriggerPatternEdgeA.Items.Add(item1);
                //the ref value for when the tigger happen
                if (!addRefMarker)
                {
                    // The reference box only gets empty rows here while addRefMarker is false;
                    // when it is true, this method adds nothing to it after emptying it.
                    item1 = new ListBoxItem();
                    item1.Height = itemSizeNow;
                    item1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                    item1.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                    item1.Content = "";
                    listBoxValueAtRef.Items.Add(item1);
                }
                // the left and right marker values
                if (!addMarkers)
                {
                    // The T1 and T2 boxes follow the same rule with addMarkers.
                    item1 = new ListBoxItem();
                    item1.Height = itemSizeNow;
                    item1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                    item1.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                    item1.Content = "";
                    listBoxValueAtT1.Items.Add(item1);
                    item1 = new ListBoxItem();
                    item1.Height = itemSizeNow;
                    item1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                    item1.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                    item1.Content = "";
                    listBoxValueAtT2.Items.Add(item1);
                }
                // the value at the trigger
                item1 = new ListBoxItem();
                item1.Height = itemSizeNow;
                item1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                item1.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                item1.Content = "";
                listBoxValueAtTrigger.Items.Add(item1);
                // These two calls run once per row, inside the loop, after that row's items are
                // added.
                getPlotterResizingSetUp();
                getTheListForThePlotter();
            }
            // Runs once after all rows, so the pixel map is built from the final order and
            // heights.
            getinThisVerticalCoordinatesIs();
        }
        #endregion fillSignalNames

        #region getinThisVerticalCoordinatesIs
        /// <summary>
        /// Get the index of the signals to be used when
        /// resizing a signal.
        /// </summary>
        private void getinThisVerticalCoordinatesIs()
        {
            // Maps each vertical pixel of the display to the code of the row drawn there, starting
            // from the row at scrollerOffset with any fraction dropped.
            int offsetP = (int)scrollerOffset;
            int previousItemSize = itemSize[inThisPositionIs[offsetP]];
            for (int i = 0; i < inThisVerticalCoordinatesIs.Length; i++)
            {
                // previousItemSize is the running bottom edge of the current row; when i reaches
                // it, i / previousItemSize is exactly 1, so the next row begins and its height is
                // added. With heights 20 and 30, pixels 0-19 give row 0, 20-49 row 1, and 50
                // onward row 2. Row heights must be above zero for the division.
                int module = i / previousItemSize;
                if (module == 1)
                {
                    offsetP++;
                }
                inThisVerticalCoordinatesIs[i] = inThisPositionIs[offsetP];
                if (module == 1)
                {
                    previousItemSize = previousItemSize + itemSize[inThisPositionIs[offsetP]];
                }
            }
        }
        #endregion getinThisVerticalCoordinatesIs

        #region removeListBoxItems
        /// <summary>
        /// Empty all the list boxes to be filled with new information
        /// </summary>
        private void removeListBoxItems()
        {
            // Items are removed from the front until each of the ten boxes is empty, covering
            // every box fillSignalNames adds to.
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
        #endregion removeListBoxItems

        #region resetArbgenOffset
        private void resetArbgenOffset()
        {
            // The gain is split into two bytes, the high byte into dataOut[0] and the low byte
            // into dataOut[3]; 1000 gives 3 and 232, and values above 65535 do not fit. dataOut[1]
            // is set to 4, other bytes keep what they held, and send() transmits the buffer.
            int valueGain = calibrate.calValueForTheDDSGain;
            USBDevice.dataOut[1] = 4;
            USBDevice.dataOut[0] = (byte)(valueGain / 256);
            USBDevice.dataOut[3] = (byte)(valueGain % 256);
            USBDevice.send();
        }
        #endregion resetArbgenOffset

        #region listBoxChannels_MouseLeftButtonUp
        /// <summary>
        /// Stops taking in account the movement of the mouse for resizing.
        /// </summary>
        /// <param name="sender">The object that is calling the method</param>
        /// <param name="e">Routed event information</param>
        private void listBoxChannels_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Ends any drag-resize and requests a refill so the new heights appear.
            resizingIstakingPlace = false;
            fillListBoxes = true;
        }
        #endregion listBoxChannels_MouseLeftButtonUp

        #region listBoxChannels_MouseLeftButtonDown
        /// <summary>
        /// Start taking in account the movement of the mouse for resizing.
        /// </summary>
        /// <param name="sender">The object that is calling the method</param>
        /// <param name="e">Routed event information</param>
        private void listBoxChannels_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The cursor override stays until changed elsewhere: an arrow normally, a cross while
            // the editor is active.
            if (!editorIsActive)
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
            else
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Cross;
            }
            // While a rename is still pending (isRenameDone false), the click only calls
            // getRename.
            if (isRenameDone)
            {
                // Any exception from the toggling or the resize setup is caught and ignored.
                try
                {
                    ColorPicker.closeColorPallet = true;
                    if (!resizing)
                    {
                        if (listBoxSelectionIndex > -1)
                        {
                            // Only header rows toggle. A header followed by one of its members is
                            // open and gets closed; otherwise, including a header on the last row,
                            // it is opened.
                            if (inThisPositionIs[listBoxSelectionIndex] >= maxNumberOfChannels)
                            {
                                int groupIndexP = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                                if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                                {
                                    if ((listBoxSelectionIndex + 1) < numberOfItemsInTheListBox)
                                    {
                                        if (inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels && inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                                        {
                                            closeGroupInTheListBoxes(groupIndexP);
                                        }
                                        else
                                        {
                                            openGroupInTheListBoxes(groupIndexP);
                                        }
                                    }
                                    else
                                    {
                                        openGroupInTheListBoxes(groupIndexP);
                                    }
                                }
                            }
                        }
                        // Set on every click made while not resizing, whether or not a header was
                        // toggled.
                        positionIsTakingPlace = true;
                    }
                    else
                    {
                        // The resize starts from the click's window Y less 30.
                        initialResizingPoint = e.GetPosition(null).Y - 30;
                        getResizingInitialConditions();
                    }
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
        #endregion listBoxChannels_MouseLeftButtonDown

        #region listBoxChannelNames_MouseRightButtonDown
        /// <summary>
        /// Prepares and updates the menu for different circumstances
        /// </summary>
        /// <param name="sender">The object that is calling the method</param>
        /// <param name="e">Routed event information</param>
        private void listBoxChannelNames_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The menu is only prepared when a row is selected.
            if (listBoxSelectionIndex > -1)
            {
                bool isIndexBelowMaxNumberOfChannels = false;
                bool isIndexBelowMaxNumberOfChannels1 = false;
                int heightNow = 23;
                // Classifies the row: a code below maxNumberOfChannels is a plain channel, a
                // higher code without the header remainder is a member, and a header sets neither
                // flag.
                if (inThisPositionIs[listBoxSelectionIndex] < maxNumberOfChannels)
                {
                    isIndexBelowMaxNumberOfChannels = true;
                }
                else
                {
                    if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    {
                        isIndexBelowMaxNumberOfChannels1 = true;
                    }
                }
                if (isRenameDone)
                {
                    ColorPicker.closeColorPallet = true;
                    mousePositionY = e.GetPosition(null).Y - 44;
                    // The menu is reset to a height of 195 and a fixed order: six items are taken
                    // out, and rename, colour, remove, data format, MSB and LSB are removed and
                    // re-added so each appears once, at the end, in that order.
                    chOptionMenu.Height = 195;
                    chOptionMenu.Items.Remove(menuAddColumn);
                    chOptionMenu.Items.Remove(menuAddInterpreter);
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
                    // Each removed item takes 23 pixels off the height. A plain channel loses the
                    // format and both bit-order items, a member loses remove, format and rename,
                    // both leaving 195 - 69 = 126; a header keeps all six.
                    if (isIndexBelowMaxNumberOfChannels)
                    {
                        chOptionMenu.Items.Remove(dataFormat);
                        chOptionMenu.Height -= heightNow;
                        chOptionMenu.Items.Remove(MSBOnTopption);
                        chOptionMenu.Height -= heightNow;
                        chOptionMenu.Items.Remove(LSBOnTopOption);
                        chOptionMenu.Height -= heightNow;
                    }
                    if (isIndexBelowMaxNumberOfChannels1)
                    {
                        chOptionMenu.Items.Remove(RemoveCh);
                        chOptionMenu.Height -= heightNow;
                        chOptionMenu.Items.Remove(dataFormat);
                        chOptionMenu.Height -= heightNow;
                        chOptionMenu.Items.Remove(menuRename);
                        chOptionMenu.Height -= heightNow;
                    }
                    int offSetForThePostion = 0;

                    // If the menu would reach past the window's bottom, it moves up by the
                    // overflow: a window height of 600, a menu of 195, a mouse Y of 500 and a
                    // bottom margin of 0 give 95, so the top margin is 405.
                    offSetForThePostion = (int)(chOptionMenu.Height + mousePositionY + plotterGrid.Margin.Bottom - Height);
                    if (offSetForThePostion < 0) {
                        offSetForThePostion = 0;
                    }
                    chOptionMenu.Margin = new Thickness(90, (mousePositionY - offSetForThePostion), 0, 0);
                    chOptionMenu.Visibility = System.Windows.Visibility.Visible;
                    // Members decode to groupIndex + 1, hence the decrement; plain channels decode
                    // to 0, and anything at or above maxNumberOfGroups becomes maxNumberOfGroups.
                    int groupIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                    if (isIndexBelowMaxNumberOfChannels1)
                    {
                        groupIndex--;
                    }
                    if (groupIndex >= maxNumberOfGroups)
                    {
                        groupIndex = maxNumberOfGroups;
                    }
                    // The check marks show bit order. With more than one member, a second member
                    // channel higher than the first marks LSB on top; otherwise, single-member
                    // groups included, MSB on top is marked.
                    if (numberOfelementsInTheGroup[groupIndex] > 1)
                    {
                        if (groups[groupIndex, 1] > groups[groupIndex, 0])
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
                    dataFormatMenu.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    // While a rename is pending, a right click only calls getRename, as in the
                    // channel column.
                    getRename();
                }
            }
        }
        #endregion listBoxChannelNames_MouseRightButtonDown

        #region MenuItem_Click_1
        /// <summary>
        /// Opens the window for making a group
        /// </summary>
        /// <param name="sender">The object that is calling the method</param>
        /// <param name="e">Routed event information</param>
        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            // Hands straight to makeGroupWindow with no checks.
            makeGroupWindow();
        }
        #endregion MenuItem_Click_1

        #region listBoxChannelTriggerPatternEdgeA_MouseLeftButtonDown
        /// <summary>
        /// Change the signal trigger's edge pattern values
        /// </summary>
        /// <param name="sender">The object that is calling the method</param>
        /// <param name="e">Routed event information</param>
        private void listBoxChannelTriggerPatternEdgeA_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (listBoxChannelTriggerPatternA.SelectedIndex > -1)
            {
                ListBoxItem lItem = listBoxChannelTriggerPatternEdgeA.SelectedItem as ListBoxItem;
                string value = lItem.Content.ToString();
                // Cycles the edge cell through empty, ↑, ↓, ↨ and back to empty, and any other
                // content also becomes empty. Each test compares the old value, so only one of
                // them matches.
                string newValue = "";
                if (value == "")
                {
                    newValue = "↑";
                }
                if (value == "↑")
                {
                    newValue = "↓";
                }
                if (value == "↓")
                {
                    newValue = "↨";
                }
                if (value == "↨")
                {
                    newValue = "";
                }
                // Header rows have no edge. For other rows the value is stored per channel by the
                // code's remainder, so it applies wherever that channel is listed, and the refill
                // shows it.
                if ((inThisPositionIs[listBoxChannelTriggerPatternEdgeA.SelectedIndex] % (maxNumberOfChannels + 1)) != maxNumberOfChannels)
                {
                    triggerPatternEdgeA[inThisPositionIs[listBoxChannelTriggerPatternEdgeA.SelectedIndex] % (maxNumberOfChannels + 1)] = newValue;
                }
                fillListBoxes = true;
            }
        }
        #endregion listBoxChannelTriggerPatternEdgeA_MouseLeftButtonDown

        #region listBoxChannelTriggerPatternA_MouseLeftButtonDown
        /// <summary>
        /// Change the signal trigger's character pattern values
        /// </summary>
        /// <param name="sender">The object that is calling the method</param>
        /// <param name="e">Routed event information</param>
        private void listBoxChannelTriggerPatternA_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (listBoxChannelTriggerPatternA.SelectedIndex > -1)
            {
                ListBoxItem lItem = listBoxChannelTriggerPatternA.SelectedItem as ListBoxItem;
                string value = lItem.Content.ToString();
                // Cycles X to 1, 1 to 0, and anything else, including 0, back to X.
                string newValue = "X";
                if (value == "X")
                {
                    newValue = "1";
                }
                if (value == "1")
                {
                    newValue = "0";
                }
                // Stored per channel like the edge value; header rows are left unchanged.
                if ((inThisPositionIs[listBoxChannelTriggerPatternA.SelectedIndex] % (maxNumberOfChannels + 1)) != maxNumberOfChannels)
                {
                    triggerPatternA[inThisPositionIs[listBoxChannelTriggerPatternA.SelectedIndex] % (maxNumberOfChannels + 1)] = newValue;
                }
                fillListBoxes = true;
            }
        }
        #endregion listBoxChannelTriggerPatternA_MouseLeftButtonDown

        #region listBoxChannelNames_MouseLeftButtonDown
        /// <summary>
        /// Moves a channel position
        /// </summary>
        /// <param name="sender">The object that is calling the method</param>
        /// <param name="e">Routed event information</param>
        private void listBoxChannelNames_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A new row turns alternate on and the same row again flips it, so repeated clicks on
            // one row switch its dimColorChange highlight on and off.
            if (previousListBoxSelectionIndex != listBoxSelectionIndex)
            {
                alternate = true;
            }
            else
            {
                alternate = !alternate;
            }
            try
            {
                if (alternate)
                {
                    // Turning on highlights the selected row, clears the previously highlighted
                    // one, then remembers this row.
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
                    // Turning off clears only the selected row's highlight.
                    dimColorChange[listBoxSelectionIndex] = false;
                }
            }
            catch
            {
            }
            ColorPicker.closeColorPallet = true;
            // Without resizing, a drag starts: the source row is remembered and the button-up
            // handler decides the move.
            if (!resizing)
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.SizeAll;
                positionIsTakingPlace = true;
                indexOfChannelToBeMoved = listBoxSelectionIndex;
            }
            else
            {
                // While resizing, the start point is recorded and the resize is set up instead of
                // a drag.
                initialResizingPoint = e.GetPosition(null).Y - 30;
                getResizingInitialConditions();
            }
        }
        #endregion listBoxChannelNames_MouseLeftButtonDown

        #region listBoxChannelNames_MouseLeftButtonUp
        /// <summary>
        /// When stopping the movement, and if there was a movement
        /// the change in position of the channel is updated
        /// by calling the method geThePositionIndexOfTheSignalsWhenDragging();
        /// </summary>
        /// <param name="sender">The object that is calling the method</param>
        /// <param name="e">Routed event information</param>
        private void listBoxChannelNames_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The drag ends on release whatever follows; the refill is only requested when no
            // rename is pending.
            resizingIstakingPlace = false;
            if (isRenameDone)
            {
                fillListBoxes = true;
            }
            positionIsTakingPlace = false;
            try
            {
                bool thereIsMovenent = true;
                // The drop target is the row selected on release.
                indexOfDestinationOfChannelToBeMoved = listBoxSelectionIndex;
                if ((indexOfDestinationOfChannelToBeMoved - indexOfChannelToBeMoved) == 0)
                {
                    thereIsMovenent = false;
                }
                // A drop on a member row walks up to the first row above that is not a member;
                // since members are placed right after their header, that is their group's header.
                while (inThisPositionIs[indexOfDestinationOfChannelToBeMoved] > maxNumberOfChannels && inThisPositionIs[indexOfDestinationOfChannelToBeMoved] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                {
                    indexOfDestinationOfChannelToBeMoved--;
                }
                // A member cannot be dragged alone; only plain channels and headers, which carry
                // their open members, move.
                if (inThisPositionIs[indexOfChannelToBeMoved] > maxNumberOfChannels && inThisPositionIs[indexOfChannelToBeMoved] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                {
                    thereIsMovenent = false;
                }
                if (indexOfDestinationOfChannelToBeMoved < 0 || indexOfChannelToBeMoved < 0)
                {
                    thereIsMovenent = false;
                }
                if (resizingIstakingPlace)
                {
                    thereIsMovenent = false;
                }
                if (resizing)
                {
                    thereIsMovenent = false;
                }
                // A move happens only between distinct, non-negative rows while not resizing.
                if (thereIsMovenent)
                {
                    geThePositionIndexOfTheSignalsWhenDragging();
                }
            }
            catch
            { }
        }
        #endregion listBoxChannelNames_MouseLeftButtonUp

        #region geThePositionIndexOfTheSignalsWhenDragging
        /// <summary>
        /// Finds the proper position values of the list box variables
        /// </summary>
        private void geThePositionIndexOfTheSignalsWhenDragging()
        {
            // numberTemp1 becomes the member count dragged along when the source is an open
            // header, and numberTemp2 the member count of an open header at the drop row; a closed
            // header or a plain channel gives 0.
            int numberTemp = 0;
            int numberTemp1 = 0;
            int numberTemp2 = 0;
            // The copy keeps the old order so rows can be read after their slots are overwritten.
            int[] storeValues = new int[maxNumberOfItemsInTheListBox];
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                storeValues[i] = inThisPositionIs[i];
            }
            if (inThisPositionIs[indexOfDestinationOfChannelToBeMoved] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
            {
                numberTemp = inThisPositionIs[indexOfDestinationOfChannelToBeMoved] / (maxNumberOfChannels + 1);
                if (indexOfDestinationOfChannelToBeMoved + 1 < numberOfItemsInTheListBox)
                {
                    if (inThisPositionIs[indexOfDestinationOfChannelToBeMoved + 1] > maxNumberOfChannels && inThisPositionIs[indexOfDestinationOfChannelToBeMoved + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    {
                        numberTemp2 = numberOfelementsInTheGroup[numberTemp];
                    }
                }
            }
            if (inThisPositionIs[indexOfChannelToBeMoved] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
            {
                numberTemp = inThisPositionIs[indexOfChannelToBeMoved] / (maxNumberOfChannels + 1);
                if (indexOfChannelToBeMoved + 1 < numberOfItemsInTheListBox)
                {
                    if (inThisPositionIs[indexOfChannelToBeMoved + 1] > maxNumberOfChannels && inThisPositionIs[indexOfChannelToBeMoved + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    {
                        numberTemp1 = numberOfelementsInTheGroup[numberTemp];
                    }
                }
            }

            // moveP is the size of the dragged block: the row plus its open members.
            int moveP = numberTemp1 + 1;
            // Moving up writes the block at the drop row, and the rows from there to the old
            // position slide down by the block size; [A, B, C, H, m1, m2] with open header H
            // dragged from 3 to 1 gives [A, H, m1, m2, B, C].
            if (indexOfDestinationOfChannelToBeMoved < indexOfChannelToBeMoved)
            {
                for (int i = 0; i < moveP; i++)
                {
                    inThisPositionIs[indexOfDestinationOfChannelToBeMoved + i] = storeValues[indexOfChannelToBeMoved + i];
                }
                for (int i = indexOfDestinationOfChannelToBeMoved; i < indexOfChannelToBeMoved; i++)
                {
                    inThisPositionIs[i + moveP] = storeValues[i];
                }
            }
            else
            {
                {
                    // Moving down: indexp is the block's last row, and the drop row is pushed past
                    // the members of an open group there, but not before the block's own end, so
                    // the block is written ending at that row; [A, B, C, D] with A dragged from 0
                    // to 2 gives [B, C, A, D].
                    int indexp = indexOfChannelToBeMoved + numberTemp1;
                    indexOfDestinationOfChannelToBeMoved = Math.Max(indexOfDestinationOfChannelToBeMoved + numberTemp2, indexp);
                    for (int i = 0; i < moveP; i++)
                    {
                        inThisPositionIs[indexOfDestinationOfChannelToBeMoved - i] = storeValues[indexp - i];
                    }
                    numberTemp1 = numberTemp1 - numberTemp2;
                    numberTemp1 = 0;
                    // Rows between the old block end and the drop row slide up by the block size
                    // into the freed slots.
                    for (int i = indexOfDestinationOfChannelToBeMoved - numberTemp1; i > (indexp - numberTemp1); i--)
                    {
                        inThisPositionIs[i - moveP] = storeValues[i];
                    }
                }
            }
            fillListBoxes = true;
        }
        #endregion geThePositionIndexOfTheSignalsWhenDragging

        #region RemoveCh_Click
        /// <summary>
        /// Remove a signal from all the list boxes
        /// </summary>
        /// <param name="sender">The object that is calling the method</param>
        /// <param name="e">Routed event information</param>
        private void RemoveCh_Click(object sender, RoutedEventArgs e)
        {
            if (listBoxSelectionIndex > -1)
            {
                // A header row removes the whole group and a code up to maxNumberOfChannels
                // removes one channel; member rows are left in place, and the right-click menu
                // hides this item for them.
                if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    int groupIndexP = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                    groupIndexToBeRemoved = groupIndexP;
                    removeGroupsFromTheListBoxes(groupIndexToBeRemoved);
                    aGroupIsRemoved = true;
                }
                else
                {
                    if (inThisPositionIs[listBoxSelectionIndex] <= maxNumberOfChannels)
                    {
                        int channelIndexP = inThisPositionIs[listBoxSelectionIndex];
                        signalIndexToBeRemoved = channelIndexP;
                        removeSignalsFromTheListBoxes(signalIndexToBeRemoved);
                        aSignalIsRemoved = true;
                    }
                }
            }
            // The removers read listBoxSelectionIndex, so it is cleared only afterwards; syncing
            // -1 then clears the selection in every box, and the T1 and T2 handlers ignore it.
            listBoxSelectionIndex = -1;
            makeAllListBoxSelectionsTheSame();
        }
        #endregion RemoveCh_Click
    }
}
