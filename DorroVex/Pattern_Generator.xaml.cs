/*
 * Keeps the PatternGenerator window's signal table in step: ten ListBoxes act as the columns of
 * one table whose row order is the inThisPositionIs array of keys, counted by
 * numberOfItemsInTheListBox. Keys below maxNumberOfChannels are plain channels; a key whose
 * remainder modulo maxNumberOfChannels + 1 equals maxNumberOfChannels heads a group, and other
 * keys above that bound are group members whose remainder is a signal index. The add, remove, open
 * and close methods only edit this array and set fillListBoxes, while fillSignalNames rebuilds
 * every column's items from it and then the pixel-to-key map. Mouse handlers toggle groups, build
 * the context menu, cycle trigger-pattern cells and start and finish row drags, and the selection
 * handlers keep one selected index across the columns. resetArbgenOffset separately sends a
 * calibration value through USBDevice.
 */
using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace DorroVex
{
    public partial class PatternGenerator : Window
    {
        private void listBoxChannelTriggerPatternA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each of these six handlers copies its list's selection to every column through
            // makeAllListBoxSelectionsTheSame. Setting SelectedIndex on the other lists raises
            // their own SelectionChanged, so the flag is raised first and those nested calls fall
            // through. The index test skips the -1 a list reports when it loses its selection, for
            // example while its items are cleared, so an emptied column cannot clear the others.
            if (selectionFromListBoxesIsInitiated == false && listBoxChannelTriggerPatternA.SelectedIndex > -1)
            {
                selectionFromListBoxesIsInitiated = true;
                listBoxSelectionIndex = listBoxChannelTriggerPatternA.SelectedIndex;
                makeAllListBoxSelectionsTheSame();
            }
        }

        private void listBoxChannelTriggerPatternEdgeA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (selectionFromListBoxesIsInitiated == false && listBoxChannelTriggerPatternEdgeA.SelectedIndex > -1)
            {
                selectionFromListBoxesIsInitiated = true;
                listBoxSelectionIndex = listBoxChannelTriggerPatternEdgeA.SelectedIndex;
                makeAllListBoxSelectionsTheSame();
            }
        }

        private void listBoxValueAtRef_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (selectionFromListBoxesIsInitiated == false && listBoxValueAtRef.SelectedIndex > -1)
            {
                selectionFromListBoxesIsInitiated = true;
                listBoxSelectionIndex = listBoxValueAtRef.SelectedIndex;
                makeAllListBoxSelectionsTheSame();
            }
        }

        private void listBoxValueAtTrigger_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (selectionFromListBoxesIsInitiated == false && listBoxValueAtTrigger.SelectedIndex > -1)
            {
                selectionFromListBoxesIsInitiated = true;
                listBoxSelectionIndex = listBoxValueAtTrigger.SelectedIndex;
                makeAllListBoxSelectionsTheSame();
            }
        }

        private void listBoxValueAtT1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (selectionFromListBoxesIsInitiated == false && listBoxValueAtT1.SelectedIndex > -1)
            {
                selectionFromListBoxesIsInitiated = true;
                listBoxSelectionIndex = listBoxValueAtT1.SelectedIndex;
                makeAllListBoxSelectionsTheSame();
            }
        }

        private void listBoxValueAtT2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (selectionFromListBoxesIsInitiated == false && listBoxValueAtT2.SelectedIndex > -1)
            {
                selectionFromListBoxesIsInitiated = true;
                listBoxSelectionIndex = listBoxValueAtT2.SelectedIndex;
                makeAllListBoxSelectionsTheSame();
            }
        }

        /// <summary>
        /// Pushes listBoxSelectionIndex into the nine synchronised columns (listBoxAtTheRight is
        /// not one of them). The re-entry flag is lowered only after every assignment, so each
        /// nested SelectionChanged raised here is ignored.
        /// </summary>
        void makeAllListBoxSelectionsTheSame()
        {
            listBoxChannels.SelectedIndex = listBoxSelectionIndex;
            listBoxChannelNames.SelectedIndex = listBoxSelectionIndex;
            listBoxChannelStatus.SelectedIndex = listBoxSelectionIndex;
            listBoxChannelTriggerPatternA.SelectedIndex = listBoxSelectionIndex;
            listBoxChannelTriggerPatternEdgeA.SelectedIndex = listBoxSelectionIndex;
            listBoxValueAtRef.SelectedIndex = listBoxSelectionIndex;
            listBoxValueAtTrigger.SelectedIndex = listBoxSelectionIndex;
            listBoxValueAtT1.SelectedIndex = listBoxSelectionIndex;
            listBoxValueAtT2.SelectedIndex = listBoxSelectionIndex;
            selectionFromListBoxesIsInitiated = false;
        }
        
        /// <summary>
        /// Appends one plain channel key after the last row. The limit keeps five slots of
        /// maxNumberOfItemsInTheListBox free: with a capacity of 100, a table already holding 95
        /// rows rejects the add because 96 &gt; 95.
        /// </summary>
        void addSignalsToTheListBoxes(int chIndex)
        {
            if (numberOfItemsInTheListBox + 1 > maxNumberOfItemsInTheListBox - 5)
            {
                MessageBox.Show("You have exceeded the allowable number of signals in the display.", Title);
            }
            else 
            {
                inThisPositionIs[numberOfItemsInTheListBox] = chIndex;
                numberOfItemsInTheListBox++;
                fillListBoxes = true;
            }
            // In both branches the add request is cleared and the channel is marked displayed.
            addSignal[chIndex] = false;
            isTheChannelDisplayed[chIndex] = true;
         }

        /// <summary>
        /// Removes the row at listBoxSelectionIndex, not a row looked up from chIndex; chIndex only
        /// picks which removeSignal and isTheChannelDisplayed entries are cleared. The removed
        /// key's colours go back to (0, 255, 0) in both colour sets and its heights to
        /// defaultListBoxHeight.
        /// </summary>
        void removeSignalsFromTheListBoxes(int chIndex)
        {
            try
            {
                // With no row selected, index -1 throws here before anything has changed, and the
                // empty catch leaves all state as it was.
                int removeKey = inThisPositionIs[listBoxSelectionIndex];
                redColor[removeKey] = 0;
                greenColor[removeKey] = 255;
                blueColor[removeKey] = 0;
                redC[removeKey] = 0;
                greenC[removeKey] = 255;
                blueC[removeKey] = 0;
                itemHeight[removeKey] = defaultListBoxHeight;
                itemSize[removeKey] = defaultListBoxHeight;
                numberOfItemsInTheListBox--;
                if (numberOfItemsInTheListBox < 0)
                {
                    numberOfItemsInTheListBox = 0;
                }
                // Shifts later rows up by one. Example: rows [a, b, c, d] with row 1 removed
                // become [a, c, d] with a count of 3; the old last slot keeps its value beyond the
                // count.
                for (int i = listBoxSelectionIndex; i < numberOfItemsInTheListBox; i++)
                {
                    inThisPositionIs[i] = inThisPositionIs[i + 1];
                }
                fillListBoxes = true;
                removeSignal[chIndex] = false;
                isTheChannelDisplayed[chIndex] = false;
            }
            catch (Exception)
            {

            }
            
        }


        /// <summary>
        /// Appends a group as a header row followed by one row per member, so a newly added group
        /// shows expanded. The size check counts the header plus every member against the same
        /// five-slot margin used for single channels.
        /// </summary>
        void addGroupsToTheListBoxes(int groupIndex)
        {
            if (numberOfItemsInTheListBox + 1 + numberOfelementsInTheGroup[groupIndex] > maxNumberOfItemsInTheListBox - 5)
            {
                MessageBox.Show("You have exceeded the allowable number of signals in the display.",Title);
            }
            else
            {
                // The header key divides by maxNumberOfChannels + 1 back to groupIndex with
                // remainder maxNumberOfChannels. With maxNumberOfChannels at 16, group 1's header
                // is 16 + 17 = 33, and 33 / 17 = 1 with remainder 16.
                int chIndex = maxNumberOfChannels + (maxNumberOfChannels + 1) * groupIndex;
                inThisPositionIs[numberOfItemsInTheListBox] = chIndex;
                numberOfItemsInTheListBox++;
                // j walks the slots right after the header while k counts members from 0. Each
                // member key is header + 1 + signal index, which divides to groupIndex + 1 and
                // leaves the signal index as remainder: with header 33 and members 0 and 2 the
                // rows become 34 and 36 (34 % 17 = 0, 36 % 17 = 2).
                for (int i = numberOfItemsInTheListBox + numberOfelementsInTheGroup[groupIndex], j = numberOfItemsInTheListBox; j < i; j++)
                {
                    int k = j - numberOfItemsInTheListBox;
                    int signalIndex = groups[groupIndex, k];
                    inThisPositionIs[j] = 1 + chIndex + signalIndex;
                }
                // The count moves past the members only now, because the loop bounds are measured
                // from the count just after the header.
                numberOfItemsInTheListBox = numberOfItemsInTheListBox + numberOfelementsInTheGroup[groupIndex];
                fillListBoxes = true;
            }
            // The request is cleared and the group marked displayed even when the size check
            // rejected it.
            addGroup[groupIndex] = false;
            isTheGroupDisPlayed[groupIndex] = true;

        }

        /// <summary>
        /// Removes the group whose header is the selected row, and its member rows as well when the
        /// group is open.
        /// </summary>
        void removeGroupsFromTheListBoxes(int groupIndex)
        {
            // The selected row is taken to be the group header, and the loop resets the colour and
            // height of the header plus numberOfelementsInTheGroup keys after it. When the group
            // is closed, only the header's colour and height are reset, because the following
            // rows belong to other entries.
            bool groupIsOpen = listBoxSelectionIndex + 1 < numberOfItemsInTheListBox && inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels && inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels;
            for (int i = listBoxSelectionIndex; i < 1 + listBoxSelectionIndex + (groupIsOpen ? numberOfelementsInTheGroup[groupIndex] : 0); i++)
                    {
                        int removeKey = inThisPositionIs[i];
                        redColor[removeKey] = 0;
                        greenColor[removeKey] = 255;
                        blueColor[removeKey] = 0;
                        redC[removeKey] = 0;
                        greenC[removeKey] = 255;
                        blueC[removeKey] = 0;
                        itemHeight[removeKey] = defaultListBoxHeight;
                        itemSize[removeKey] = defaultListBoxHeight;
                    }
            // The header row is dropped first by shifting every later row up one place.
            numberOfItemsInTheListBox--;
            if (numberOfItemsInTheListBox < 0)
            {
                numberOfItemsInTheListBox = 0;
            }
            for (int i = listBoxSelectionIndex; i < numberOfItemsInTheListBox; i++)
            {
                inThisPositionIs[i] = inThisPositionIs[i + 1];
            }
            // After that shift the selected slot holds whatever followed the header; a member key
            // there means the group was open, so its numberOfelementsInTheGroup rows go in a
            // second shift. Example with maxNumberOfChannels 16: rows [33, 34, 36, 5], selection
            // 0, two members; the first shift gives [34, 36, 5] with count 3, and since 34 % 17 is
            // 0 the count drops to 1 and the table becomes [5].
            if (inThisPositionIs[listBoxSelectionIndex] > (maxNumberOfChannels ) && inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    {
                        numberOfItemsInTheListBox = numberOfItemsInTheListBox - numberOfelementsInTheGroup[groupIndex];
                        int j = numberOfelementsInTheGroup[groupIndex];
                        for (int i = listBoxSelectionIndex; i < numberOfItemsInTheListBox; i++)
                        {
                            inThisPositionIs[i] = inThisPositionIs[i + j];
                        }
                    }
            fillListBoxes = true;
            removeGroup[groupIndex] = false;
            groupIsTakenOutOfTheListBoxes = true;
            isTheGroupDisPlayed[groupIndex] = false;

         }

        /// <summary>
        /// Collapses the open group whose header is the selected row by removing the member rows
        /// directly below it; the header row stays. The caller only calls this when the next row is
        /// a member. Example: [H, m, m, 5] with selection 0 and two members gives a count of 2 and
        /// rows [H, 5].
        /// </summary>
        void closeGroupInTheListBoxes(int groupIndex)
        {
            numberOfItemsInTheListBox = numberOfItemsInTheListBox - numberOfelementsInTheGroup[groupIndex];
            int j = listBoxSelectionIndex + 1;
            int k = numberOfelementsInTheGroup[groupIndex];
            for (int i = j; i < numberOfItemsInTheListBox; i++)
            {
                inThisPositionIs[i] = inThisPositionIs[i + k];
            }
            fillListBoxes = true;

        }

        /// <summary>
        /// Expands the group at the selected header by inserting its member keys directly below it.
        /// The current rows are copied first because writing the members overwrites slots that the
        /// later rows must still be read from.
        /// </summary>
        void openGroupInTheListBoxes(int groupIndex)
        {
            int[] inThisPositionIs2 = new int[numberOfItemsInTheListBox];
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                inThisPositionIs2[i] = inThisPositionIs[i];
            }
            int gr = numberOfelementsInTheGroup[groupIndex];
            numberOfItemsInTheListBox = numberOfItemsInTheListBox + gr;
            int t1 = listBoxSelectionIndex + gr + 1;
            int t2 = listBoxSelectionIndex + 1;
            // Same header formula as addGroupsToTheListBoxes, so the members get the same keys
            // they had when the group was added.
            int chIndex = maxNumberOfChannels + (maxNumberOfChannels + 1) * groupIndex;
            for (int i = t2; i < t1; i++)
            {
                int j = i - t2;
                int signalIndex = groups[groupIndex, j];
                inThisPositionIs[i] = 1 + chIndex + signalIndex;
            }
           
            // Rows after the inserted block come from the copy, shifted back by gr. Example with
            // maxNumberOfChannels 16: [33, 5], selection 0, members 0 and 2: t2 = 1 and t1 = 3,
            // rows 1 and 2 become 34 and 36, and row 3 takes copy[1] = 5, giving [33, 34, 36, 5].
            for (int i = t1; i < numberOfItemsInTheListBox; i++)
            {
                inThisPositionIs[i] = inThisPositionIs2[i - gr];
            }
            fillListBoxes = true;
        }


        /// <summary>
        /// Rebuilds every column from nothing: each list is emptied, then for each of the first
        /// numberOfItemsInTheListBox keys one ListBoxItem is added per column, all with the height
        /// itemSize gives for that key, so the rows stay aligned across lists.
        /// </summary>
        void fillSignalNames()
        {
            removeListBoxItems();

            for (int i2 = 0; i2 < numberOfItemsInTheListBox; i2++)
            {
                bool isItAGroup = false;
                bool imSeeingAGroupName = false; 

                int groupIndex = inThisPositionIs[i2] / (maxNumberOfChannels + 1);
                int chIndex = inThisPositionIs[i2] % (maxNumberOfChannels + 1);
                // Keys at or above maxNumberOfChannels belong to groups. A header stores its group
                // in protocoloIndex and isThisGroupAProtocol; these are fields, not locals, so the
                // member rows after that header read its protocol state.
                if (inThisPositionIs[i2] >= maxNumberOfChannels )
                {
                    if (inThisPositionIs[i2] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    {
                        isItAGroup = true;
                    }
                    else
                    {
                        protocoloIndex = groupIndex;
                        imSeeingAGroupName = true;
                        isThisGroupAProtocol = isTheGroupAProtocol[protocoloIndex];
                    }
                }
                int h = itemSize[inThisPositionIs[i2]];
                ListBoxItem rowAtTheRight = new ListBoxItem();
                rowAtTheRight.Height = h;
                rowAtTheRight.Content = "";
                listBoxAtTheRight.Items.Add(rowAtTheRight);

                rowAtTheRight = new ListBoxItem();
                rowAtTheRight.Height = h;
                rowAtTheRight.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                rowAtTheRight.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                if (isItAGroup)
                {
                    rowAtTheRight.Foreground = Brushes.Cyan;
                    rowAtTheRight.FontWeight = FontWeights.Regular;
                }
                else
                {
	                rowAtTheRight.Foreground = Brushes.DarkOrange;
	                rowAtTheRight.FontWeight = FontWeights.Bold;
                }

                rowAtTheRight.Background = rang1;
                // A header shows contractSign when the next row is a member (group open) and
                // expandSign when it is the last row or is followed by anything else.
                if (imSeeingAGroupName)
                {
	                if (i2 + 1 == numberOfItemsInTheListBox)
	                {
	                    rowAtTheRight.Content = expandSign;
	                }
	                else
	                {
		                if (inThisPositionIs[i2 + 1] > maxNumberOfChannels && inThisPositionIs[i2 + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
		                {
		                    rowAtTheRight.Content = contractSign;
		                }
		                else
		                {
		                    rowAtTheRight.Content = expandSign;
		                }
		            }

	            }
                else
                {
	                // Plain and member rows show channelNames at the key's remainder, which for a
	                // member is its signal index.
	                rowAtTheRight.Content = channelNames[chIndex];
                }
                rowAtTheRight.FontFamily = new FontFamily("Arial");
                listBoxChannels.Items.Add(rowAtTheRight);
                rowAtTheRight.BorderThickness = new Thickness(0, 1, 0, 0);
                rowAtTheRight.BorderBrush = Brushes.Black;
					 
                rowAtTheRight = new ListBoxItem();
                rowAtTheRight.Height = h;
                rowAtTheRight.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                rowAtTheRight.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                if (isItAGroup)
                {
                    rowAtTheRight.Foreground = Brushes.Cyan;
                    rowAtTheRight.FontWeight = FontWeights.Regular;
                }
                else
                {
	                rowAtTheRight.Foreground = Brushes.Gold;
	                rowAtTheRight.FontWeight = FontWeights.Bold;
	            }
                rowAtTheRight.Background = rang2;
                string groupNameP;
                if (imSeeingAGroupName)
                {
	                groupNameP = groupNames[groupIndex];
	            }
                else
                {
	                // Members of a protocol group take their name from protocol at the last
	                // header's group and their signal index; other members and plain channels use
	                // modifiedChannelNames.
	                if (isItAGroup & isThisGroupAProtocol)
	                {
	                    groupNameP = protocol[protocoloIndex, chIndex];
	                }
	                else
	                {
	                    groupNameP = modifiedChannelNames[chIndex];
	                }
	            }
                rowAtTheRight.Content = groupNameP;
                rowAtTheRight.FontFamily = new FontFamily("Arial");

                // The name is measured in 12-point Arial and padded by 20 px; longestNameInPixels
                // is only ever raised here, then kept within 40..200. A 150 px name gives 170; a
                // 250 px name gives 270, cut to 200; an empty name still leaves at least 40.
                FormattedText formattedText = new FormattedText(groupNameP, System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Arial"), 12, Brushes.Black);
                int tamPixels = (int)formattedText.Width + 20;
                if (tamPixels > longestNameInPixels)
                {
	                longestNameInPixels = tamPixels;
	            }
                if (longestNameInPixels < 40)
                {
	                longestNameInPixels = 40;
	            }
                if (longestNameInPixels > 200)
                {
	                longestNameInPixels = 200;
	            }

                listBoxChannelNames.Items.Add(rowAtTheRight);
                rowAtTheRight.BorderThickness = new Thickness(0, 1, 0, 0);
                rowAtTheRight.BorderBrush = Brushes.Black;

                rowAtTheRight = new ListBoxItem();
                rowAtTheRight.Height = h;
                rowAtTheRight.BorderThickness = new Thickness(0, 1, 0, 0);
                rowAtTheRight.BorderBrush = Brushes.Black;

                rowAtTheRight.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                rowAtTheRight.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                rowAtTheRight.Content = "";
                rowAtTheRight.FontFamily = new FontFamily("Arial");

                rowAtTheRight.Background = rang1;
                listBoxChannelStatus.Items.Add(rowAtTheRight);

                rowAtTheRight = new ListBoxItem();
                rowAtTheRight.Height = h;
                rowAtTheRight.BorderThickness = new Thickness(0, 1, 0, 0);
                rowAtTheRight.BorderBrush = Brushes.Black;

                rowAtTheRight.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                rowAtTheRight.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                rowAtTheRight.Foreground = Brushes.Lime;
                // Header rows leave the trigger-pattern cells blank; other rows show the entry at
                // their signal index, so a plain channel and a group member with the same index
                // show the same pattern.
                string T = "";
                if (imSeeingAGroupName == false)
                {
                    T = triggerPatternA[inThisPositionIs[i2] % (maxNumberOfChannels + 1)];
                }
                rowAtTheRight.Content = T;
                rowAtTheRight.FontFamily = new FontFamily("Arial");

                rowAtTheRight.Background = rang1;
                listBoxChannelTriggerPatternA.Items.Add(rowAtTheRight);

                rowAtTheRight = new ListBoxItem();
                rowAtTheRight.Height = h;
                rowAtTheRight.BorderThickness = new Thickness(0, 1, 0, 0);
                rowAtTheRight.BorderBrush = Brushes.Black;
                rowAtTheRight.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                rowAtTheRight.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                rowAtTheRight.Foreground = Brushes.Lime;
                T = "";
                if (imSeeingAGroupName == false)
                {
                     T = triggerPatternEdgeA[inThisPositionIs[i2] % (maxNumberOfChannels + 1)];
                }
                rowAtTheRight.FontSize = 18;
                rowAtTheRight.Content = T;
                rowAtTheRight.FontFamily = new FontFamily("Arial");

                rowAtTheRight.Background = rang2;
                listBoxChannelTriggerPatternEdgeA.Items.Add(rowAtTheRight);

                // The Ref, T1 and T2 columns get blank rows only while addRefMarker or addMarkers
                // is false; when true, this method adds no row to those columns.
                if (addRefMarker == false)
                {
                    rowAtTheRight = new ListBoxItem();
                    rowAtTheRight.Height = h;
                    rowAtTheRight.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                    rowAtTheRight.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                    rowAtTheRight.Content = "";
                    listBoxValueAtRef.Items.Add(rowAtTheRight);
                }

                if (addMarkers == false )
                {
                    rowAtTheRight = new ListBoxItem();
                    rowAtTheRight.Height = h;
                    rowAtTheRight.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                    rowAtTheRight.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                    rowAtTheRight.Content = "";
                    listBoxValueAtT1.Items.Add(rowAtTheRight);

                    rowAtTheRight = new ListBoxItem();
                    rowAtTheRight.Height = h;
                    rowAtTheRight.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                    rowAtTheRight.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                    rowAtTheRight.Content = "";
                    listBoxValueAtT2.Items.Add(rowAtTheRight);
                }

                rowAtTheRight = new ListBoxItem();
                rowAtTheRight.Height = h;
                rowAtTheRight.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                rowAtTheRight.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                rowAtTheRight.Content = "";
                listBoxValueAtTrigger.Items.Add(rowAtTheRight);
                // Both calls run once per row, inside the loop.
                getPlotterResizingSetUp();
                getTheListForThePlotter();
            }
            // Once all rows exist, the pixel-to-key map is rebuilt from the new heights.
            getinThisVerticalCoordinatesIs();
        }

        /// <summary>
        /// Fills inThisVerticalCoordinatesIs so each vertical pixel j holds the key of the row
        /// covering it, starting at row (int)scrollerOffset. currentPosition is the bottom edge of
        /// the current row; j / currentPosition turns 1 exactly when j reaches that edge, then the
        /// row advances and the edge moves down by the next row's height. Example with heights 20
        /// and 30: pixels 0–19 map to the first row, 20–49 to the second, 50 onward to the third.
        /// </summary>
        void getinThisVerticalCoordinatesIs()
        {
            int i = (int)scrollerOffset;
            int currentPosition = itemSize[inThisPositionIs[i]];

            for (int j = 0; j < inThisVerticalCoordinatesIs.Length; j++)
            {
                int y2 = j / currentPosition;
                if (y2 == 1)
                {
                    i++;
                }
                inThisVerticalCoordinatesIs[j] = inThisPositionIs[i];
                if (y2 == 1)
                {
                    currentPosition += itemSize[inThisPositionIs[i]];
                }
                 
            }
        }

        /// <summary>
        /// Empties all ten columns by removing the first item until none remain. A list whose
        /// selected item is removed reports SelectedIndex -1, which the SelectionChanged handlers
        /// above ignore.
        /// </summary>
        void removeListBoxItems()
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
        /// Sends the DDS gain calibration value as two bytes, high byte in dataOut[0] and low byte
        /// in dataOut[3], with a fixed value in dataOut[1]; only these three bytes are written here
        /// before send. A value of 1000 goes out as 3 and 232.
        /// </summary>
        private void resetArbgenOffset()
        {
            int DDSGainCalibrationValue = calibrate.calValueForTheDDSGain;
            USBDevice.dataOut[1] = 0x04;
            USBDevice.dataOut[0] = (byte)(DDSGainCalibrationValue / 256);
            USBDevice.dataOut[3] = (byte)(DDSGainCalibrationValue % 256);
            USBDevice.send();
        }

        private void listBoxChannels_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button ends any resize and sets fillListBoxes so the rows are rebuilt.
            resizingIstakingPlace = false;
            fillListBoxes = true;
        }

        private void listBoxChannels_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Cross cursor while the editor is active, arrow otherwise. When isRenameDone is false
            // the click only calls getRename.
            if (editorIsActive == false)
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Cross;
            }
            if (isRenameDone == true)
            {
                try
                {
                    ColorPicker.closeColorPallet = true;
                    if (resizing == false)
                    {
                        // Only group headers toggle: >= maxNumberOfChannels admits headers (group
                        // 0's header equals maxNumberOfChannels) and members, and the remainder
                        // test keeps just the headers. An open group (member on the next row) is
                        // closed; a closed group, or a header on the last row, is opened.
                        if (listBoxSelectionIndex > -1 && inThisPositionIs[listBoxSelectionIndex] >= maxNumberOfChannels)
                        {
                            int groupIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                            if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                            {
                                if (listBoxSelectionIndex + 1 < numberOfItemsInTheListBox)
                                {
                                    if (inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels && inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                                    {
                                        closeGroupInTheListBoxes(groupIndex);
                                    }
                                    else
                                    {
                                        openGroupInTheListBoxes(groupIndex);
                                    }
                                }
                                else
                                {
                                    openGroupInTheListBoxes(groupIndex);
                                }
                            }
                        }
                        // Set whether or not the clicked row was a header.
                        positionIsTakingPlace = true;
                    }
                    else
                    {
                        // In resize mode the click's window Y minus 30 becomes the starting point
                        // for getResizingInitialConditions. Any exception in this block is
                        // discarded.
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

        private void listBoxChannelNames_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Builds the context menu for the selected row. Plain channel rows (key below
            // maxNumberOfChannels) lose the three data-format items, member rows lose RemoveCh,
            // dataFormat and menuRename, and header rows keep all six; each removal takes 23 off
            // the 195 start, so plain and member rows both end at 126.
            if (listBoxSelectionIndex > -1)
            {
                bool canThisGroupFormat = false;
                bool isThisAnInterpreterGroup = false;
                int p = 23;
                if (inThisPositionIs[listBoxSelectionIndex] < maxNumberOfChannels)
                {
                    canThisGroupFormat = true;
                }
                else
                {
                    if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    {
                        isThisAnInterpreterGroup = true;
                    }
                }
                if (isRenameDone == true)
                {
                    ColorPicker.closeColorPallet = true;
                    mousePositionY = e.GetPosition(null).Y - 44;
                    chOptionMenu.Height = 195;
                    chOptionMenu.Items.Remove(menuAddColumn);
                    chOptionMenu.Items.Remove(menuAddInterpreter);
                    chOptionMenu.Items.Remove(menuSignalColumnOnly);
                    chOptionMenu.Items.Remove(menuRemoveAll);
                    chOptionMenu.Items.Remove(menuExpandAll);
                    chOptionMenu.Items.Remove(menuCollapseAll);

                    // Each item is removed before it is added, so it appears once and the six
                    // items always come in this order.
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

                    if (canThisGroupFormat)
                    {
                        chOptionMenu.Items.Remove(dataFormat);
                        chOptionMenu.Height = chOptionMenu.Height - p;
                        chOptionMenu.Items.Remove(MSBOnTopption);
                        chOptionMenu.Height = chOptionMenu.Height - p;
                        chOptionMenu.Items.Remove(LSBOnTopOption);
                        chOptionMenu.Height = chOptionMenu.Height - p;
                    }
                    if (isThisAnInterpreterGroup)
                    {
                        chOptionMenu.Items.Remove(RemoveCh);
                        chOptionMenu.Height = chOptionMenu.Height - p;
                        chOptionMenu.Items.Remove(dataFormat);
                        chOptionMenu.Height = chOptionMenu.Height - p;
                        chOptionMenu.Items.Remove(menuRename);
                         chOptionMenu.Height = chOptionMenu.Height - p;
                    }
                    int u = 0;
                    // u is how far the menu's bottom would reach past the window, counting
                    // plotterGrid's bottom margin; the menu moves up by that much and never down.
                    // Example: window height 600, menu 195, mouse Y 500, margin 0 give u = 95 and
                    // a top of 405.
                    u = (int)(chOptionMenu.Height + mousePositionY + plotterGrid.Margin.Bottom - this.Height);
                    if (u < 0)
                    {
                        u = 0;
                    }
                    chOptionMenu.Margin = new Thickness(90, (mousePositionY - u), 0, 0);
                    chOptionMenu.Visibility = Visibility.Visible;
                    // Member keys divide to their group plus one, hence the decrement; plain
                    // channel keys divide to 0. The result is capped at maxNumberOfGroups.
                    int groupIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                    if (isThisAnInterpreterGroup)
                    {
                        groupIndex--;
                    }
                    if (groupIndex >= maxNumberOfGroups)
                    {
                        groupIndex = maxNumberOfGroups;
                    }
                    // When the group's first two signal indexes ascend, LSB-on-top is checked;
                    // when they descend, or the group has fewer than two members, MSB-on-top is
                    // checked.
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

         // Opens the group window.
         makeGroupWindow();
         }

        private void listBoxChannelTriggerPatternEdgeA_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each click cycles the selected row's edge symbol blank → ↑ → ↓ → ↨ → blank; any
            // other text becomes blank. The checks all compare the original text, so exactly one
            // can match. The selection is tested on listBoxChannelTriggerPatternA, which holds the
            // same index because all selections are kept in step.
            if (listBoxChannelTriggerPatternA.SelectedIndex > -1)
            {
                ListBoxItem rowAtTheRight = listBoxChannelTriggerPatternEdgeA.SelectedItem as ListBoxItem;
                string transient = rowAtTheRight.Content.ToString();
                string PatternEdgeTrigger = "";
                if (transient == PatternEdgeTrigger)
                {
                    PatternEdgeTrigger = "↑";
                }
                if (transient == "↑")
                {
                    PatternEdgeTrigger = "↓";
                }
                if (transient == "↓")
                {
                    PatternEdgeTrigger = "↨";
                }
                if (transient == "↨")
                {
                    PatternEdgeTrigger = "";
                }
                // Header rows are skipped; other rows store the symbol at their signal index,
                // shared by a plain channel and any member with that index. The cell itself
                // changes only when the rows are rebuilt.
                if (inThisPositionIs[listBoxChannelTriggerPatternEdgeA.SelectedIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                {
                    triggerPatternEdgeA[inThisPositionIs[listBoxChannelTriggerPatternEdgeA.SelectedIndex] % (maxNumberOfChannels + 1)] = PatternEdgeTrigger;
                }
                fillListBoxes = true;
            }
        }

        private void listBoxChannelTriggerPatternA_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Cycles X → 1 → 0 → X. "X" matches the first check and becomes "1"; "1" becomes "0";
            // "0", or any other text including a blank cell, matches neither and keeps the default
            // "X".
            if (listBoxChannelTriggerPatternA.SelectedIndex > -1)
            {
                ListBoxItem rowAtTheRight = listBoxChannelTriggerPatternA.SelectedItem as ListBoxItem;
                string transient = rowAtTheRight.Content.ToString();
                string PatternTrigger = "X";
                if (transient == PatternTrigger)
                {
                    PatternTrigger = "1";
                }
                if (transient == "1")
                {
                    PatternTrigger = "0";
                }
                if (inThisPositionIs[listBoxChannelTriggerPatternA.SelectedIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                {
                    triggerPatternA[inThisPositionIs[listBoxChannelTriggerPatternA.SelectedIndex] % (maxNumberOfChannels + 1)] = PatternTrigger;
                }
                fillListBoxes = true;
            }
        }

        private void listBoxChannelNames_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Click-to-dim toggle by row position: clicking a new row sets alternate, clicking the
            // same row again flips it. When set, the row is marked and the previous row unmarked;
            // when cleared, the row is unmarked. Example: clicking row 2 after row 1 marks 2 and
            // unmarks 1, a second click on row 2 unmarks it, a third marks it again. Exceptions
            // from an out-of-range index are discarded.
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
                if (alternate == true)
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
            {}
            
            ColorPicker.closeColorPallet = true;
            // Outside resize mode the press starts a drag from the selected row;
            // indexOfChannelToBeMoved is read again by the button-up handler.
            if (resizing == false)
            {
                Mouse.OverrideCursor = Cursors.SizeAll;
                positionIsTakingPlace = true;
                indexOfChannelToBeMoved = listBoxSelectionIndex;
            }
            else
            {
                initialResizingPoint = e.GetPosition(null).Y - 30;
                getResizingInitialConditions();
            }
        }

        private void listBoxChannelNames_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            resizingIstakingPlace = false;
            // On release the selected row is the drop target. IO takes the protocol entry for the
            // row's signal index, with protocoloIndex moved to the row's group first when the row
            // is a header.
            int groupIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            int chIndex = inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1);
            string startsWithX = channelNames[chIndex];
            if (inThisPositionIs[listBoxSelectionIndex] >= maxNumberOfChannels && inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
            {
                protocoloIndex = groupIndex;
            }
            IO = protocol[protocoloIndex, chIndex];
           
            if (isRenameDone == true)
            {
                fillListBoxes = true;
            }
            positionIsTakingPlace = false;
            try
            {
                bool cabec = true;
                indexOfDestinationOfChannelToBeMoved = listBoxSelectionIndex;
                // The move runs only if cabec stays true: the drop row differs from the start row,
                // the dragged row is not a group member, both indexes are non-negative and no
                // resize is active.
                if ((indexOfDestinationOfChannelToBeMoved - indexOfChannelToBeMoved) == 0)
                {
                    cabec = false;
                }
                // A drop inside an open group walks up past the member rows to that group's
                // header, so nothing lands between a header and its members. If the walk leaves
                // the array, the exception is discarded and no move happens.
                while (inThisPositionIs[indexOfDestinationOfChannelToBeMoved] > maxNumberOfChannels && inThisPositionIs[indexOfDestinationOfChannelToBeMoved] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                {
                    indexOfDestinationOfChannelToBeMoved--;
                }
                if (inThisPositionIs[indexOfChannelToBeMoved] > maxNumberOfChannels && inThisPositionIs[indexOfChannelToBeMoved] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                {
                    cabec = false;
                }
                if (indexOfDestinationOfChannelToBeMoved < 0 || indexOfChannelToBeMoved < 0)
                {
                    cabec = false;
                }
                if (resizingIstakingPlace)
                {
                    cabec = false;
                }
                if (resizing)
                {
                    cabec = false;
                }
                if (cabec)
                {
                    geThePositionIndexOfTheSignalsWhenDragging();
                }
            }
            catch
            {}
        }
    }

}
