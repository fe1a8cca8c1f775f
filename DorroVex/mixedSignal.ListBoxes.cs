/*
 * Keeps a row of side-by-side WPF list boxes acting as one multi-column table of displayed
 * channels and channel groups. The table is driven by the shared array inThisPositionIs, where
 * each row holds a code: a channel index below maxNumberOfChannels, a group header
 * maxNumberOfChannels + (maxNumberOfChannels+1)*g, or a group member, which is that header plus 1
 * plus the member's channel index. The add, remove, open and close methods edit that array and
 * numberOfItemsInTheListBox, then set fillListBoxes; fillSignalNames empties every box and
 * rebuilds one row per code in each. Selection handlers copy one box's SelectedIndex to all the
 * others under a re-entrancy flag, and scroll handlers pass the scrolled box's ScrollViewer to
 * alignListBoxes. Mouse handlers toggle groups, trigger settings and highlights, start moves and
 * resizes, and place the context menu, while resetArbgenOffset sends a calibration value to the
 * USB device.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CyUSB;
namespace DorroVex
{
    public partial class mixedSignal : Window
    {
        #region Methods

        /// <summary>
        /// Every scroll handler below follows one pattern: it looks up the ScrollViewer inside the
        /// scrolled list box through GetDescendantByType and stores it in _listboxScrollViewer
        /// before calling alignListBoxes, so that call works from whichever box was just scrolled.
        /// If no ScrollViewer is found, the as-cast leaves the field null.
        /// </summary>
        private void listBoxChannelTriggerPatternA_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxChannelTriggerPatternA, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        private void listBoxChannelTriggerPatternEdgeA_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxChannelTriggerPatternEdgeA, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        private void listBoxValueAtRef_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxValueAtRef, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        private void listBoxValueAtTrigger_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxValueAtTrigger, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        private void listBoxValueAtT1_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxValueAtT1, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        private void listBoxValueAtT2_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxValueAtT2, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        private void listBoxAtTheRight_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxAtTheRight, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        /// <summary>
        /// Each SelectionChanged handler copies its box's index to every column through
        /// makeAllListBoxSelectionsTheSame. The flag is raised first because setting SelectedIndex
        /// on the other boxes raises their own SelectionChanged handlers; while it is true those
        /// nested calls do nothing. An index of -1, as when the selected item is removed while
        /// clearing the boxes, is ignored so it doesn't overwrite the stored row.
        /// </summary>
        private void listBoxChannels_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
                if(listBoxChannels.SelectedIndex>-1)
            {
                selectionFromListBoxesIsInitiated = true;
                listBoxSelectionIndex = listBoxChannels.SelectedIndex;
                makeAllListBoxSelectionsTheSame();
            }

        }
        private void listBoxChannelNames_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
                if (listBoxChannelNames.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxChannelNames.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
			
		}
        private void listBoxChannelStatus_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
                if (listBoxChannelStatus.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxChannelStatus.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
        }

        private void listBoxChannelTriggerPatternA_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
                if (listBoxChannelTriggerPatternA.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxChannelTriggerPatternA.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
        }

        private void listBoxChannelTriggerPatternEdgeA_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
                if (listBoxChannelTriggerPatternEdgeA.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxChannelTriggerPatternEdgeA.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
        }


        private void listBoxValueAtRef_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
                if (listBoxValueAtRef.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxValueAtRef.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
        }
        private void listBoxValueAtTrigger_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
                if (listBoxValueAtTrigger.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxValueAtTrigger.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
        }

        private void listBoxValueAtT1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
                if (listBoxValueAtT1.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxValueAtT1.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
        }

        private void listBoxValueAtT2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
                if (listBoxValueAtT2.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxValueAtT2.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
        }



        /// <summary>
        /// Applies listBoxSelectionIndex to the nine selectable columns; listBoxAtTheRight is not
        /// included. The flag reset at the end is what lets the next user selection through, so it
        /// must stay after all the assignments.
        /// </summary>
        private void makeAllListBoxSelectionsTheSame()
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
        /// Appends one channel code to the end of the row list. The limit keeps five slots of
        /// maxNumberOfItemsInTheListBox unused: with a maximum of 100, adding is refused once 95
        /// rows exist. The addSignal request is cleared whether or not the row was added.
        /// </summary>
        private void addSignalsToTheListBoxes(int chIndex)
        {

            if ((numberOfItemsInTheListBox + 1) > (maxNumberOfItemsInTheListBox-5))
            {
                MessageBox.Show("You have exceeded the allowable number of signals in the display.", Title);
            }
            else
            {
                // A plain channel's code is its own index, always below maxNumberOfChannels.
                inThisPositionIs[numberOfItemsInTheListBox] = chIndex;
                numberOfItemsInTheListBox++;
                fillListBoxes = true;
            }
            addSignal[chIndex] = false;
            isTheChannelDisplayed[chIndex] = true;
        }
        /// <summary>
        /// Removes the row at listBoxSelectionIndex, not a row found from chIndex; chIndex only
        /// names which request and display flags to clear, so the selection has to be on that
        /// channel's row. Colour goes back to green (0,255,0) and height to default, keyed by the
        /// row's code.
        /// </summary>
        private void removeSignalsFromTheListBoxes(int chIndex)
        {
            
            // Any exception is swallowed; if an index is out of range, for example with a
            // selection of -1, every step after the failing line, including clearing removeSignal,
            // is skipped.
            try
            {
                int jj = inThisPositionIs[listBoxSelectionIndex];
                redColor[jj] = 0;
                greenColor[jj] = 255;
                blueColor[jj] = 0;
                redC[jj] = 0;
                greenC[jj] = 255;
                blueC[jj] = 0;
                itemHeight[jj] = defaultListBoxHeight;
                itemSize[jj] = defaultListBoxHeight;
                numberOfItemsInTheListBox--;
                if (numberOfItemsInTheListBox < 0) numberOfItemsInTheListBox = 0;

                // Shifts the later codes one slot left over the removed row. Example: codes
                // [a,b,c,d,e] with selection 1 become count 4 and [a,c,d,e,e]; the stale last slot
                // lies past the count and is ignored.
                for (int i = listBoxSelectionIndex; i < numberOfItemsInTheListBox; i++)
                    inThisPositionIs[i] = inThisPositionIs[i + 1];

                fillListBoxes = true;
                removeSignal[chIndex] = false;
                isTheChannelDisplayed[chIndex] = false; ;
            }
            catch(Exception e)
            {
            }
        }
        /// <summary>
        /// Appends a group as its header followed by one row per member, in the open state. The
        /// limit counts the header and all members against the same five-slot margin used for
        /// single channels.
        /// </summary>
        private void addGroupsToTheListBoxes(int groupIndex)
        {

            if ((numberOfItemsInTheListBox + 1 + numberOfelementsInTheGroup[groupIndex]) > (maxNumberOfItemsInTheListBox - 5))
            {
                MessageBox.Show("You have exceeded the allowable number of signals in the display.", Title);
            }
            else
            {
                // Header code for group g. With maxNumberOfChannels 16, group 1 gives 16 + 17*1 =
                // 33; taken modulo 17 it gives 16, which is how the other methods recognise a
                // header, and divided by 17 it gives back 1.
                int grri  = maxNumberOfChannels + (maxNumberOfChannels+1) * groupIndex;
                inThisPositionIs[numberOfItemsInTheListBox] = grri;
                numberOfItemsInTheListBox++;
                int end = numberOfItemsInTheListBox + numberOfelementsInTheGroup[groupIndex];
                int begin = numberOfItemsInTheListBox;
                // numberOfItemsInTheListBox already counts the header here, so j runs 0..n-1 over
                // the group's members. Each member code is header + 1 + channel: in the example
                // above, channel 4 gives 38, and 38 % 17 = 4 recovers the channel.
                for (int i = begin; i < end; i++)
                {
                    int j = i - numberOfItemsInTheListBox;
                    int k = groups[groupIndex, j];
                    inThisPositionIs[i] = grri + 1 + k;
                }
                numberOfItemsInTheListBox += numberOfelementsInTheGroup[groupIndex];
                fillListBoxes = true;
            }
            addGroup[groupIndex] = false;
            isTheGroupDisPlayed[groupIndex] = true;
        }

        private void removeGroupsFromTheListBoxes(int groupIndex)
        {
            
            // This resets colour (green 0,255,0) and height for the header and, when the group is
            // open, the members that follow it. It assumes that the selection is on the header.
            bool groupIsOpen = listBoxSelectionIndex + 1 < numberOfItemsInTheListBox && inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels && inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels;
            // The loop covers the header alone, or the header plus numberOfelementsInTheGroup rows
            // when open, giving member entries the same reset as single channels get in
            // removeSignalsFromTheListBoxes.
            for (int i = listBoxSelectionIndex; i < listBoxSelectionIndex + 1 + (groupIsOpen ? numberOfelementsInTheGroup[groupIndex] : 0); i++)
            {
                int jj = inThisPositionIs[i];
                redColor[jj] = 0;
                greenColor[jj] = 255;
                blueColor[jj] = 0;
                redC[jj] = 0;
                greenC[jj] = 255;
                blueC[jj] = 0;
                itemHeight[jj] = defaultListBoxHeight;
                itemSize[jj] = defaultListBoxHeight;
            }


            // Removal takes two steps. This first shift drops the header and, if the group is
            // open, moves its first member into the selected row.
            numberOfItemsInTheListBox--;
            if (numberOfItemsInTheListBox < 0) numberOfItemsInTheListBox = 0;

            for (int i = listBoxSelectionIndex; i < numberOfItemsInTheListBox; i++)
                inThisPositionIs[i] = inThisPositionIs[i + 1];
            // After the header shift, a member code at the selected row means the group was open,
            // so its n members are dropped by a second shift of n. Example: [c0, H, m1, m2, c5]
            // with selection 1 and n = 2 becomes [c0, m1, m2, c5] after the first step and [c0,
            // c5] with count 2 after this one.
            if(inThisPositionIs[listBoxSelectionIndex] > maxNumberOfChannels && (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels))
            {
                numberOfItemsInTheListBox -= numberOfelementsInTheGroup[groupIndex];
                int little_n = numberOfelementsInTheGroup[groupIndex];
                for (int i = listBoxSelectionIndex; i < numberOfItemsInTheListBox; i++)
                    inThisPositionIs[i] = inThisPositionIs[i + little_n];

            }
            fillListBoxes = true;

            removeGroup[groupIndex] = false;

            groupIsTakenOutOfTheListBoxes = true;

            isTheGroupDisPlayed[groupIndex] = false;
        }
        /// <summary>
        /// Collapses an open group whose header is at listBoxSelectionIndex by moving everything
        /// after its members up by n over them. Example: [H, m1, m2, c5] with the header at 0 and n
        /// = 2 gives count 2 and [H, c5]. It doesn't check that the members are there; the click
        /// handler below checks the row after the header before calling.
        /// </summary>
        private void closeGroupInTheListBoxes(int groupIndex)
        {

            numberOfItemsInTheListBox -= numberOfelementsInTheGroup[groupIndex];

            int begin = listBoxSelectionIndex + 1;
            int numelements = numberOfelementsInTheGroup[groupIndex];
            for (int i = begin; i < numberOfItemsInTheListBox; i++)
                inThisPositionIs[i] = inThisPositionIs[i + numelements];
            fillListBoxes = true;

        }
        /// <summary>
        /// Expands the group whose header is at listBoxSelectionIndex by inserting its member codes
        /// directly after the header.
        /// </summary>
        private void openGroupInTheListBoxes(int groupIndex)
        {
            // The snapshot is needed because the member codes are written over slots whose old
            // contents still have to move down by n. Example: [H, c5] with the header at 0 and n =
            // 2 becomes count 4, slots 1 and 2 get member codes, and slot 3 takes saved[1] = c5,
            // giving [H, m, m, c5].
            int[] savedListBoxPositions = new int[numberOfItemsInTheListBox];
            int i;
            for (i = 0; i < numberOfItemsInTheListBox; i++)
            {
                savedListBoxPositions[i] = inThisPositionIs[i];
            }

            int numelements = numberOfelementsInTheGroup[groupIndex];
            numberOfItemsInTheListBox += numelements;
            int end = listBoxSelectionIndex + numelements + 1;
            int begin = listBoxSelectionIndex+ 1;

            int grri = maxNumberOfChannels + (maxNumberOfChannels + 1) * groupIndex;
            // Member codes are built as in addGroupsToTheListBoxes, in the order the groups array
            // stores them for this group.
            for (int i1 = begin; i1 < end; i1++)
            {
                int j1 = i1 - begin;
                int k1 = groups[groupIndex, j1];
                inThisPositionIs[i1] = grri + 1 + k1;
            }

            for (int i2 = end; i2 < numberOfItemsInTheListBox; i2++)
            {
                inThisPositionIs[i2] = savedListBoxPositions[i2 - numelements];
            }
            fillListBoxes = true;

        }
        /// <summary>
        /// Rebuilds every column from inThisPositionIs. All boxes are emptied, then each row code
        /// adds one ListBoxItem to each box, all with the same height so the columns line up row
        /// for row.
        /// </summary>
        private void fillSignalNames()
        {
            removeListBoxItems();
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                // ppp marks a group member row and gp a group header row; a plain channel row
                // leaves both false.
                bool ppp = false;
                bool gp = false;
                // For a header, division gives the group number and the remainder equals
                // maxNumberOfChannels. For a member, the remainder is the member's channel index,
                // so ii is a channel index for channels and members alike. With 16 channels,
                // header 33 gives gpi 1 and ii 16, and member 38 gives ii 4.
                int gpi = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                int ii = inThisPositionIs[i] % (maxNumberOfChannels + 1);


                if (inThisPositionIs[i] >= maxNumberOfChannels)
                {
                    if (inThisPositionIs[i] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                        ppp = true;
                    else
                    {
                        // protocoloIndex and isThisGroupAProtocol are set on a header and stay set
                        // for the member rows that follow it; that is how those rows find their
                        // protocol names further down.
                        protocoloIndex = gpi;
                        gp = true;
                        isThisGroupAProtocol = isTheGroupAProtocol[protocoloIndex];
                    }
                }


                // Height comes from itemSize indexed by the row's code, not its position, so a
                // size stays with its channel, header or member when rows move.
                int modItemIndex = itemSize[inThisPositionIs[i]];

                // listBoxAtTheRight gets only an empty spacer row of the same height.
                ListBoxItem chOfTheRight = new ListBoxItem();
                chOfTheRight.Height = modItemIndex;
                chOfTheRight.Content = "";
                listBoxAtTheRight.Items.Add(chOfTheRight);

                chOfTheRight = new ListBoxItem();
                chOfTheRight.Height = modItemIndex;
                chOfTheRight.HorizontalContentAlignment = HorizontalAlignment.Center;
                chOfTheRight.VerticalContentAlignment = VerticalAlignment.Center;
                if (ppp)
                {
                    chOfTheRight.Foreground = Brushes.Cyan; chOfTheRight.FontWeight = FontWeights.Regular;;
                }
                else
                {
                    chOfTheRight.Foreground = Brushes.DarkOrange; chOfTheRight.FontWeight = FontWeights.Bold;
                }
                chOfTheRight.Background = rang1;

                // A header shows contractSign when the next row is a member row, meaning the group
                // is open. It shows expandSign when it is the last row or is followed by anything
                // else.
                if (gp)
                {
                    if (i + 1 == numberOfItemsInTheListBox)
                        chOfTheRight.Content = expandSign;
                    else
                    if (inThisPositionIs[i + 1] > maxNumberOfChannels && (inThisPositionIs[i + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels))
                        chOfTheRight.Content = contractSign;
                    else
                        chOfTheRight.Content = expandSign;
                }
                else
                    chOfTheRight.Content = channelNames[ii];

                chOfTheRight.FontFamily = new FontFamily("Arial");
                listBoxChannels.Items.Add(chOfTheRight);
                chOfTheRight.BorderThickness = new Thickness(0, 1, 0, 0);
                chOfTheRight.BorderBrush = Brushes.Black;

                chOfTheRight = new ListBoxItem();
                chOfTheRight.Height = modItemIndex;
                chOfTheRight.HorizontalContentAlignment = HorizontalAlignment.Center;
                chOfTheRight.VerticalContentAlignment = VerticalAlignment.Center;
                if (ppp)
                {
                    chOfTheRight.Foreground = Brushes.Cyan; chOfTheRight.FontWeight = FontWeights.Regular;
                }
                else
                {
                    chOfTheRight.Foreground = Brushes.Gold; chOfTheRight.FontWeight = FontWeights.Bold;
                    
                }
                chOfTheRight.Background = rang2;

                // In the name column, a header shows its group name and a member of a protocol
                // group shows the protocol entry for its channel. Any other row shows
                // modifiedChannelNames for its channel index.
                string theName;
                if (gp)
                    theName = groupNames[gpi];
                else
                    if (ppp && isThisGroupAProtocol)
                    theName = protocol[protocoloIndex, ii];
                else
                    theName = modifiedChannelNames[ii];
                chOfTheRight.Content = theName;

                chOfTheRight.FontFamily = new FontFamily("Arial");
                // Measures the name at 12 pt Arial in en-US and adds 20 pixels.
                // longestNameInPixels keeps the largest value, clamped to 40..200, and nothing
                // here lowers it between rebuilds. A name 250 pixels wide gives 270, which is
                // stored as 200.
                FormattedText ft = new FormattedText(theName, System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight,
                                         new Typeface("Arial"),
                                         12, Brushes.Black);
                int nameLengthInPixel = (int)ft.Width + 20;
                if (nameLengthInPixel > longestNameInPixels)
                    longestNameInPixels = nameLengthInPixel;
                if (longestNameInPixels < 40)
                    longestNameInPixels = 40;
				if(longestNameInPixels > 200)
					longestNameInPixels = 200;
				listBoxChannelNames.Items.Add(chOfTheRight);
                chOfTheRight.BorderThickness = new Thickness(0, 1, 0, 0);
                chOfTheRight.BorderBrush = Brushes.Black;

                chOfTheRight = new ListBoxItem();
                chOfTheRight.Height = modItemIndex;
                chOfTheRight.BorderThickness = new Thickness(0, 1, 0, 0);
                chOfTheRight.BorderBrush = Brushes.Black;
                chOfTheRight.HorizontalContentAlignment = HorizontalAlignment.Center;
                chOfTheRight.VerticalContentAlignment = VerticalAlignment.Center;
                chOfTheRight.Content = "";
                chOfTheRight.FontFamily = new FontFamily("Arial");
                chOfTheRight.Background = rang1;
                listBoxChannelStatus.Items.Add(chOfTheRight);

                chOfTheRight = new ListBoxItem();
                chOfTheRight.Height = modItemIndex;
                chOfTheRight.BorderThickness = new Thickness(0, 1, 0, 0);
                chOfTheRight.BorderBrush = Brushes.Black;
                chOfTheRight.HorizontalContentAlignment = HorizontalAlignment.Center;
                chOfTheRight.VerticalContentAlignment = VerticalAlignment.Center;
                chOfTheRight.Foreground = Brushes.Lime;
                chOfTheRight.Content = "";
                // Header rows leave the trigger cells empty. Other rows show the value stored for
                // their channel index, so a channel and its appearance as a group member share one
                // setting.
                if(!gp)
                chOfTheRight.Content = triggerPatternA[inThisPositionIs[i] % (maxNumberOfChannels + 1)];
                chOfTheRight.FontFamily = new FontFamily("Arial");
                chOfTheRight.Background = rang1;
                listBoxChannelTriggerPatternA.Items.Add(chOfTheRight);

                chOfTheRight = new ListBoxItem();
                chOfTheRight.Height = modItemIndex;
                chOfTheRight.BorderThickness = new Thickness(0, 1, 0, 0);
                chOfTheRight.BorderBrush = Brushes.Black;
                chOfTheRight.HorizontalContentAlignment = HorizontalAlignment.Center;
                chOfTheRight.VerticalContentAlignment = VerticalAlignment.Center;
                chOfTheRight.Foreground = Brushes.Lime;
                chOfTheRight.Content = "";
                
                if (!gp)
                    chOfTheRight.Content = triggerPatternEdgeA[inThisPositionIs[i] % (maxNumberOfChannels + 1)];
                chOfTheRight.FontSize = 18;
                chOfTheRight.FontFamily = new FontFamily("Arial");
                chOfTheRight.Background = rang2;
                listBoxChannelTriggerPatternEdgeA.Items.Add(chOfTheRight);


                // The value-at-reference column gets placeholder rows only while addRefMarker is
                // false; when it is true, this method leaves that box empty after clearing it. T1
                // and T2 follow addMarkers the same way.
                if(!addRefMarker)
                {
                    chOfTheRight = new ListBoxItem();
                    chOfTheRight.Height = modItemIndex;
                    chOfTheRight.HorizontalContentAlignment = HorizontalAlignment.Center;
                    chOfTheRight.VerticalContentAlignment = VerticalAlignment.Center;
                    chOfTheRight.Content = "";
                    listBoxValueAtRef.Items.Add(chOfTheRight); 
                }

                if (!addMarkers)
                {
                    chOfTheRight = new ListBoxItem();
                    chOfTheRight.Height = modItemIndex;
                    chOfTheRight.HorizontalContentAlignment = HorizontalAlignment.Center;
                    chOfTheRight.VerticalContentAlignment = VerticalAlignment.Center;
                    chOfTheRight.Content = "";
                    listBoxValueAtT1.Items.Add(chOfTheRight);

                    chOfTheRight = new ListBoxItem();
                    chOfTheRight.Height = modItemIndex;
                    chOfTheRight.HorizontalContentAlignment = HorizontalAlignment.Center;
                    chOfTheRight.VerticalContentAlignment = VerticalAlignment.Center;
                    chOfTheRight.Content = "";
                    listBoxValueAtT2.Items.Add(chOfTheRight);
                }

                chOfTheRight = new ListBoxItem();
                chOfTheRight.Height = modItemIndex;
                chOfTheRight.HorizontalContentAlignment = HorizontalAlignment.Center;
                chOfTheRight.VerticalContentAlignment = VerticalAlignment.Center;
                chOfTheRight.Content = "";
                listBoxValueAtTrigger.Items.Add(chOfTheRight);


                // Both plotter calls run once for each row added, inside the loop, and not at all
                // when there are no rows.
                getPlotterResizingSetUp();
                getTheListForThePlotter();
            }
        }

        /// <summary>
        /// Empties all ten boxes, including listBoxAtTheRight, by removing the first item until
        /// none remain.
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
        /// Sends calibrate.calValueForTheDDSGain to the device split into two bytes: the high byte
        /// goes in dataOut[0] and the low byte in dataOut[3], with 4 in dataOut[1]. A code of 1000
        /// gives 3 and 232. Codes above 65535 lose their upper bits in the byte cast.
        /// </summary>
        private void resetArbgenOffset()
        {
            int code = calibrate.calValueForTheDDSGain;
            USBDevice.dataOut[1] = 4;
            USBDevice.dataOut[0] = (Byte)(code/256);
            USBDevice.dataOut[3] = (Byte)(code%256);
            USBDevice.send();
        }
        /// <summary>
        /// Releasing the button ends any resize and requests a rebuild of the columns.
        /// </summary>
        private void listBoxChannels_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            resizingIstakingPlace = false;
            fillListBoxes = true;
        }
        /// <summary>
        /// Handles a click on the channel column. Until isRenameDone is true, a click only calls
        /// getRename. Otherwise, outside resizing mode, a click on a header row toggles its group:
        /// closed if the next row is a member, opened if it isn't or the header is last. In
        /// resizing mode the click records the starting Y, less a 30-pixel offset, for
        /// getResizingInitialConditions. Exceptions in this branch are swallowed.
        /// </summary>
        private void listBoxChannels_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
            if (isRenameDone)
            {
                try
                {
                    
                        ColorPicker.closeColorPallet = true;
                        if (!resizing)
                        {
                            // Only codes at or above maxNumberOfChannels go further, and the
                            // remainder test then keeps only headers. For those, groupIndex is the
                            // header's own group number.
                            if (listBoxSelectionIndex > -1 && inThisPositionIs[listBoxSelectionIndex] >= maxNumberOfChannels)
                            {
                                int groupIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                                if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                                    if ((listBoxSelectionIndex + 1) < numberOfItemsInTheListBox)
                                    {
                                        if (inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels && (inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels))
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

                            // Set on every click outside resizing mode, after any group toggle.
                            positionIsTakingPlace = true;
                        }
                        else
                        {
                            initialResizingPoint = e.GetPosition(null).Y - 30.0;
                            getResizingInitialConditions();
                        }
                    
                }
                catch
                { }
            }
            else
            {
                getRename();
            }
        }

        /// <summary>
        /// A right-click on the name column builds and places the context menu for the selected
        /// row. isChannel is set for plain channel rows and isGroup for group member rows; a header
        /// row sets neither.
        /// </summary>
        private void listBoxChannelNames_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (listBoxSelectionIndex > -1)
            {
                bool isChannel = false;
                bool isGroup = false;
                int entrySize = 23;
                if (inThisPositionIs[listBoxSelectionIndex] < maxNumberOfChannels)
                {
                    isChannel = true;
                }
                else
                {
                    if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                        isGroup = true;
                }
                if (isRenameDone)
                {
                    ColorPicker.closeColorPallet = true;
                    mousePositionY = e.GetPosition(null).Y - 44.0;



                    // After the add-column, signal-column, remove-all, expand-all and collapse-all
                    // entries are taken off, each remaining entry is removed and re-added, so the
                    // six appear once each in a fixed order. The menu starts at 215 and loses 23
                    // per entry removed. Channel rows drop the three format entries and member
                    // rows drop remove, format and rename, both ending at 146; header rows keep
                    // 215.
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
                    if (isChannel)
                    {
                        chOptionMenu.Items.Remove(dataFormat);
                        chOptionMenu.Height = chOptionMenu.Height - entrySize;
                        chOptionMenu.Items.Remove(MSBOnTopption);
                        chOptionMenu.Height = chOptionMenu.Height - entrySize;
                        chOptionMenu.Items.Remove(LSBOnTopOption);
                        chOptionMenu.Height = chOptionMenu.Height - entrySize;
                    }
                    if (isGroup)
                    {
                        chOptionMenu.Items.Remove(RemoveCh);
                        chOptionMenu.Height = chOptionMenu.Height - entrySize;
                        chOptionMenu.Items.Remove(dataFormat);
                        chOptionMenu.Height = chOptionMenu.Height - entrySize;
                        chOptionMenu.Items.Remove(menuRename);
                        chOptionMenu.Height = chOptionMenu.Height - entrySize;
                    }


                    // If the menu would run past the bottom of the window, counting plotterGrid's
                    // bottom margin, it is moved up by the overflow. Example: height 215, mouse Y
                    // 600, margin 20 and window 700 give 135, so the top goes to 465.
                    int overFlowHeight = 0;
                      overFlowHeight = (int)(chOptionMenu.Height + mousePositionY +plotterGrid.Margin.Bottom - this.Height);
                    if (overFlowHeight < 0)
                        overFlowHeight = 0;
                    chOptionMenu.Margin = new Thickness(90, mousePositionY - overFlowHeight, 0, 0);
                    chOptionMenu.Visibility = System.Windows.Visibility.Visible;
                    // Indices at or above maxNumberOfGroups are clamped to maxNumberOfGroups, so
                    // numberOfelementsInTheGroup and groups must have that slot. For a header row
                    // this is its own group.
                    int groupIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                    if (groupIndex >= maxNumberOfGroups)
                        groupIndex = maxNumberOfGroups;
                    // The tick goes on LSB On Top when the group's second stored channel index is
                    // higher than its first. It goes on MSB On Top otherwise, including for groups
                    // of one member or none.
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
                    return;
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
        /// Cycles the edge trigger for the clicked row through empty, ↑, ↓, ↨ and back to empty;
        /// any other content becomes empty. Only one test can match, because each compares against
        /// the unchanged old text. The guard reads listBoxChannelTriggerPatternA's index, which
        /// makeAllListBoxSelectionsTheSame keeps equal to this box's.
        /// </summary>
        private void listBoxChannelTriggerPatternEdgeA_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (listBoxChannelTriggerPatternA.SelectedIndex > -1)
            {

                ListBoxItem chOfTheRight = (ListBoxItem)listBoxChannelTriggerPatternEdgeA.SelectedItem;
                string sss = chOfTheRight.Content.ToString();
                string nsss = "";
                if (sss == "")
                    nsss = "↑";
                if (sss == "↑")
                    nsss = "↓";
                if (sss == "↓")
                    nsss = "↨";
                if (sss == "↨")
                    nsss = "";
                // Header rows are skipped; other rows store the new value under their channel
                // index, and the rebuild requested below shows the change.
                if (inThisPositionIs[listBoxChannelTriggerPatternEdgeA.SelectedIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    triggerPatternEdgeA[inThisPositionIs[listBoxChannelTriggerPatternEdgeA.SelectedIndex] % (maxNumberOfChannels + 1)] = nsss;

                fillListBoxes = true;
            }
        }
        /// <summary>
        /// Cycles the level trigger X → 1 → 0 → X. Any other text, such as a header's empty cell,
        /// yields X, though header rows aren't stored.
        /// </summary>
        private void listBoxChannelTriggerPatternA_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (listBoxChannelTriggerPatternA.SelectedIndex > -1)
            {

                ListBoxItem chOfTheRight = (ListBoxItem)listBoxChannelTriggerPatternA.SelectedItem;
                string sss = chOfTheRight.Content.ToString();
                string nsss = "X";
                if (sss == "X")
                    nsss = "1";
                if (sss == "1")
                    nsss = "0";
                if (inThisPositionIs[listBoxChannelTriggerPatternA.SelectedIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    triggerPatternA[inThisPositionIs[listBoxChannelTriggerPatternA.SelectedIndex] % (maxNumberOfChannels + 1)] = nsss;

                fillListBoxes = true;
            }
        }
        /// <summary>
        /// A click on the name column toggles the per-row flag dimColorChange. Clicking a new row
        /// marks it and clears the previous row; clicking the same row again flips it. Example:
        /// clicking row 2 marks it, clicking row 4 marks 4 and clears 2, and clicking row 4 again
        /// clears 4.
        /// </summary>
        private void listBoxChannelNames_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (previousListBoxSelectionIndex != listBoxSelectionIndex)
                alternate = true;
            else
                alternate = !alternate;
            // Out-of-range indices, such as -1 with nothing selected, throw here and are
            // swallowed, so the move or resize setup below still runs.
            try
            {
                if (alternate)
                {
                    if (listBoxSelectionIndex > -1)
                    {
                        dimColorChange[listBoxSelectionIndex] = true;
                        if (previousListBoxSelectionIndex != listBoxSelectionIndex)
                            if (previousListBoxSelectionIndex > -1)
                                dimColorChange[previousListBoxSelectionIndex] = false;
                    }
                    previousListBoxSelectionIndex = listBoxSelectionIndex;
                }
                else
                    dimColorChange[listBoxSelectionIndex] = false;
            }
            catch
            { }
            ColorPicker.closeColorPallet = true;

            // Outside resizing mode the click starts a move of the selected row with the SizeAll
            // cursor. In resizing mode it records the starting Y just as
            // listBoxChannels_MouseLeftButtonDown does.
            if (!resizing)
            {
                Mouse.OverrideCursor = Cursors.SizeAll;
                positionIsTakingPlace = true;
                indexOfChannelToBeMoved = listBoxSelectionIndex;
            }
            else
            {
                initialResizingPoint = e.GetPosition(null).Y - 30.0;
				getResizingInitialConditions();
			}
        }
        #endregion
    }
}
