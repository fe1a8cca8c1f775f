/*
 * Keeps ten side-by-side WPF list boxes acting as one table of rows. Scrolling any of them moves
 * all ten to the same vertical offset, and selecting a row in any of nine of them selects the same
 * index in those nine. The rows come from the first numberOfItemsInTheListBox entries of
 * inThisPositionIs, which hold encoded values: a plain channel is its channel number below
 * maxNumberOfChannels; a group header is maxNumberOfChannels + (maxNumberOfChannels + 1) * group;
 * a group member is that header plus 1 plus the member's channel. The add, remove, open and close
 * methods edit that array and set fillListBoxes, and fillSignalNames clears the list boxes and
 * rebuilds them from it. A left click on listBoxChannels toggles the selected group header open or
 * closed, using the row held in listBoxSelectionIndex.
 */
using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Effects;
namespace DorroVex
{
    /// <summary>
    /// Interaction logic for MSO.xaml
    /// </summary>
    public partial class MSO : Window
    {
        /// <summary>
        /// Copies the vertical offset of _listboxScrollViewer, the ScrollViewer of whichever list
        /// box last scrolled, onto the ScrollViewer inside each of the ten list boxes, the source
        /// included, then records that offset in scrollerOffset. Each inner ScrollViewer is found
        /// again on every call by searching that list box's visual tree. A box whose offset really
        /// changes here can raise its own ScrollChanged handler, which then realigns everything
        /// from that box.
        /// </summary>
        private void alignListBoxes()
        {
            ScrollViewer scrollViewer;
            scrollViewer = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            scrollViewer = GetDescendantByType(listBoxChannelNames, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            scrollViewer = GetDescendantByType(listBoxChannelStatus, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            scrollViewer = GetDescendantByType(listBoxChannelTriggerPatternA, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            scrollViewer = GetDescendantByType(listBoxChannelTriggerPatternEdgeA, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            scrollViewer = GetDescendantByType(listBoxValueAtRef, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            scrollViewer = GetDescendantByType(listBoxValueAtTrigger, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            scrollViewer = GetDescendantByType(listBoxValueAtT1, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            scrollViewer = GetDescendantByType(listBoxValueAtT2, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            scrollViewer = GetDescendantByType(listBoxAtTheRight, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            // scrollerOffset keeps the shared offset once every box has been moved to it.
            scrollerOffset = _listboxScrollViewer.VerticalOffset;
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first element, starting with
        /// element itself, whose runtime type equals type exactly; an instance of a subclass of
        /// type does not match. Children are visited in index order, and each child's whole subtree
        /// is searched before the next child. Returns null for a null element or when nothing
        /// matches.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null) return null;
            if (element.GetType() == type) return element;
            Visual foundElement = null;

            // ApplyTemplate builds a templated control's visual children from its template if they
            // are not there yet, so that template parts such as a ListBox's inner ScrollViewer
            // exist to be searched.
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                // The first match in child order wins; later children are not searched.
                if (foundElement != null)
                    break;
            }

            return foundElement;
        }

        /// <summary>
        /// Each ScrollChanged handler makes its own list box's ScrollViewer the source and then
        /// aligns all ten boxes to it.
        /// </summary>
        private void listBoxChannels_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }

        private void listBoxChannelNames_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // e.VerticalChange is the change of this one event, not the total offset, so scrolling
            // 40 down and then 10 up leaves -10 here; only this handler records it.
            verticalDeltaFromDefault = e.VerticalChange;
            _listboxScrollViewer = GetDescendantByType(listBoxChannelNames, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }

        private void listBoxChannelStatus_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxChannelStatus, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }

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

        /// <summary>
        /// listBoxAtTheRight is scrolled with the others but is left out of selection syncing.
        /// </summary>
        private void listBoxAtTheRight_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxAtTheRight, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }

        /// <summary>
        /// The flag is set before makeAllListBoxSelectionsTheSame assigns SelectedIndex to the
        /// other boxes, so the SelectionChanged events those assignments raise return at the first
        /// test instead of re-entering. An index of -1, meaning the selection was cleared, is
        /// ignored and leaves listBoxSelectionIndex unchanged.
        /// </summary>
        private void listBoxChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxChannels.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxChannels.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        /// <summary>
        /// Same pattern as listBoxChannels_SelectionChanged; every one of the nine synced boxes has
        /// one of these handlers.
        /// </summary>
        private void listBoxChannelNames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxChannelNames.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxChannelNames.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        private void listBoxChannelStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxChannelStatus.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxChannelStatus.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        private void listBoxChannelTriggerPatternA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxChannelTriggerPatternA.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxChannelTriggerPatternA.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        private void listBoxChannelTriggerPatternEdgeA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxChannelTriggerPatternEdgeA.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxChannelTriggerPatternEdgeA.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        private void listBoxValueAtRef_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxValueAtRef.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxValueAtRef.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        private void listBoxValueAtTrigger_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxValueAtTrigger.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxValueAtTrigger.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        private void listBoxValueAtT1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxValueAtT1.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxValueAtT1.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        private void listBoxValueAtT2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxValueAtT2.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxValueAtT2.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        /// <summary>
        /// Assigns listBoxSelectionIndex to the nine synced boxes and then clears the re-entrancy
        /// flag. The flag must be cleared last: while it is set, the SelectionChanged events raised
        /// by these assignments are ignored, and clearing it earlier would let one of them start a
        /// second round of syncing.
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
        /// Appends one plain channel row, whose encoded value is just chIndex, at the end of
        /// inThisPositionIs. The last five slots of maxNumberOfItemsInTheListBox are held back:
        /// with a maximum of 100 and 94 rows, 95 &gt; 95 is false and the row is added, but at 95
        /// rows 96 &gt; 95 shows the message and nothing is appended.
        /// </summary>
        private void addSignalsToTheListBoxes(int chIndex)
        {
            if ((numberOfItemsInTheListBox + 1) > maxNumberOfItemsInTheListBox - 5)
            {
                MessageBox.Show("You have exceeded the allowable number of signals in the display.", Title);
            }
            else
            {
                // The new row goes into slot numberOfItemsInTheListBox, the first unused one,
                // before the count is raised.
                inThisPositionIs[numberOfItemsInTheListBox] = chIndex;
                numberOfItemsInTheListBox = numberOfItemsInTheListBox + 1;
                fillListBoxes = true;
            }

            // These flags are set in both branches, including when the limit message was shown.
            addSignal[chIndex] = false;
            isTheChannelDisplayed[chIndex] = true;
        }

        /// <summary>
        /// Removes the row at listBoxSelectionIndex rather than a row found from chIndex; chIndex
        /// only picks which removeSignal and isTheChannelDisplayed entries are cleared at the end.
        /// The colour and height arrays are indexed by the encoded value held in that row, and are
        /// reset to green (0, 255, 0) and defaultListBoxHeight.
        /// </summary>
        private void removeSignalsFromTheListBoxes(int chIndex)
        {
            // If listBoxSelectionIndex is -1 or past the array's end, the first read throws, the
            // empty catch discards the exception, and the rows, the count and the flags stay as
            // they were.
            try
            {
                int index = inThisPositionIs[listBoxSelectionIndex];
                redColor[index] = 0;
                greenColor[index] = 255;
                blueColor[index] = 0;
                redC[index] = 0;
                greenC[index] = 255;
                blueC[index] = 0;
                itemHeight[index] = defaultListBoxHeight;
                itemSize[index] = defaultListBoxHeight;

                numberOfItemsInTheListBox = numberOfItemsInTheListBox - 1;
                // Keeps the count from going below zero when it was already 0.
                if (numberOfItemsInTheListBox < 0)
                {
                    numberOfItemsInTheListBox = 0;
                }

                // Closes the gap by moving each later entry one slot left: rows [3, 7, 9] with the
                // selection at 1 become [3, 9], and the old last slot keeps a stale 9 beyond the
                // new count.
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
        /// Appends a group header followed by all of its member rows, so a newly added group starts
        /// out open. The limit counts the header plus numberOfelementsInTheGroup[groupIndex]
        /// members against maxNumberOfItemsInTheListBox minus the same five reserved slots as for
        /// single signals.
        /// </summary>
        private void addGroupsToTheListBoxes(int groupIndex)
        {
            if ((numberOfItemsInTheListBox + 1 + numberOfelementsInTheGroup[groupIndex]) > maxNumberOfItemsInTheListBox - 5)
            {
                MessageBox.Show("You have exceeded the allowable number of signals in the display.", Title);
            }
            else
            {
                int groupChannelIndex;
                int channelIndex;

                // Header encoding: the value always leaves remainder maxNumberOfChannels modulo
                // maxNumberOfChannels + 1, and its quotient is groupIndex. With 16 channels, group
                // 1's header is 16 + 17 = 33, 33 % 17 = 16 and 33 / 17 = 1.
                groupChannelIndex = maxNumberOfChannels + ((maxNumberOfChannels + 1) * groupIndex);
                inThisPositionIs[numberOfItemsInTheListBox] = groupChannelIndex;
                numberOfItemsInTheListBox++;
                // The count already includes the header, so j runs from 0 over the group's members
                // while i fills the slots right after the header.
                for (int i = numberOfItemsInTheListBox; i < numberOfItemsInTheListBox + numberOfelementsInTheGroup[groupIndex]; i++)
                {
                    int j = i - numberOfItemsInTheListBox;
                    channelIndex = groups[groupIndex, j];
                    // Member encoding: the remainder is the member's channel and the quotient is
                    // groupIndex + 1. With 16 channels, group 1 and channel 4 give 33 + 1 + 4 =
                    // 38, with 38 % 17 = 4. Starting from 2 rows, group 1 with members 4 and 7
                    // puts 33 in slot 2, 38 in slot 3 and 41 in slot 4, for a count of 5.
                    inThisPositionIs[i] = groupChannelIndex + 1 + channelIndex;
                }

                numberOfItemsInTheListBox = numberOfItemsInTheListBox + numberOfelementsInTheGroup[groupIndex];
                fillListBoxes = true;
            }

            // As with single signals, these flags are set even when the limit message was shown.
            addGroup[groupIndex] = false;
            isTheGroupDisPlayed[groupIndex] = true;
        }

        /// <summary>
        /// Removes the group whose header is the selected row, plus its member rows when the group
        /// is open.
        /// </summary>
        private void removeGroupsFromTheListBoxes(int groupIndex)
        {
            // This resets colours and heights for the header, plus numberOfelementsInTheGroup rows
            // when the group is open. It reads only indices that are still in use while
            // the list is long enough.
            bool groupIsOpen = listBoxSelectionIndex + 1 < numberOfItemsInTheListBox && inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels && inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels;
            for (int i = listBoxSelectionIndex; i < listBoxSelectionIndex + 1 + (groupIsOpen ? numberOfelementsInTheGroup[groupIndex] : 0); i++)
            {
                int index = inThisPositionIs[i];
                redColor[index] = 0;
                greenColor[index] = 255;
                blueColor[index] = 0;
                redC[index] = 0;
                greenC[index] = 255;
                blueC[index] = 0;
                itemHeight[index] = defaultListBoxHeight;
                itemSize[index] = defaultListBoxHeight;
            }

            // Worked example with 16 channels: rows [5, 33, 38, 41, 2], selection 1, two members.
            // The header is dropped first, leaving [5, 38, 41, 2] and a count of 4. The row now at
            // slot 1 is 38, a member, so two more rows go, leaving [5, 2] and a count of 2.
            numberOfItemsInTheListBox--;
            if (numberOfItemsInTheListBox < 0)
            {
                numberOfItemsInTheListBox = 0;
            }

            for (int i = listBoxSelectionIndex; i < numberOfItemsInTheListBox; i++)
            {
                inThisPositionIs[i] = inThisPositionIs[i + 1];
            }

            // If this group is open, its elements follow the removed header; remove them as well...
            if (inThisPositionIs[listBoxSelectionIndex] > maxNumberOfChannels && inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
            {
                // This Group is open.
                numberOfItemsInTheListBox -= numberOfelementsInTheGroup[groupIndex];
                int temp = numberOfelementsInTheGroup[groupIndex];
                
                // Shifts later rows left by the member count in one upward pass; each source slot
                // i + temp is read before the loop reaches it and overwrites it.
                for (int i = listBoxSelectionIndex; i < numberOfItemsInTheListBox; i++)
                {
                    inThisPositionIs[i] = inThisPositionIs[i + temp];
                }
            }

            fillListBoxes = true;
            removeGroup[groupIndex] = false;
            // Besides the flags the other edit methods set, removing a group also sets
            // groupIsTakenOutOfTheListBoxes.
            groupIsTakenOutOfTheListBoxes = true;
            isTheGroupDisPlayed[groupIndex] = false;
        }

        /// <summary>
        /// Collapses an open group by dropping the numberOfelementsInTheGroup rows right after the
        /// selected header and moving later rows left by that many. It does not test whether the
        /// group is open; listBoxChannels_MouseLeftButtonDown checks that before calling. With 16
        /// channels, rows [33, 38, 41, 5], selection 0 and two members become [33, 5] with a count
        /// of 2.
        /// </summary>
        private void closeGroupInTheListBoxes(int groupIndex)
        {
            numberOfItemsInTheListBox -= numberOfelementsInTheGroup[groupIndex];
            int k = listBoxSelectionIndex + 1;
            int temp = numberOfelementsInTheGroup[groupIndex];
            for (int i = k; i < numberOfItemsInTheListBox; i++)
            {
                inThisPositionIs[i] = inThisPositionIs[i + temp];
            }
            fillListBoxes = true;
        }

        /// <summary>
        /// Expands a closed group by inserting its member rows right after the selected header and
        /// moving every later row right by the member count. The current rows are copied into temp
        /// first, because writing the members in place would overwrite rows that still have to be
        /// moved. inThisPositionIs must have room for the raised count.
        /// </summary>
        private void openGroupInTheListBoxes(int groupIndex)
        {
            int[] temp = new int[numberOfItemsInTheListBox];
            int i;
            for (i = 0; i < numberOfItemsInTheListBox; i++)
            {
                temp[i] = inThisPositionIs[i];
            }

            int numberOfItems = numberOfelementsInTheGroup[groupIndex];
            numberOfItemsInTheListBox += numberOfItems;
            int tempLimit = listBoxSelectionIndex + numberOfItems + 1;
            int k = listBoxSelectionIndex + 1;
            int groupChannelIndex = maxNumberOfChannels + ((maxNumberOfChannels + 1) * groupIndex);
            int channelIndex;
            // Members go into slots listBoxSelectionIndex + 1 through tempLimit - 1, encoded the
            // same way as in addGroupsToTheListBoxes.
            for (i = k; i < tempLimit; i++)
            {
                int j = i - k;
                channelIndex = groups[groupIndex, j];
                inThisPositionIs[i] = groupChannelIndex + 1 + channelIndex;
            }

            // Rows that followed the header come back from temp shifted by numberOfItems. With 16
            // channels, rows [33, 5], selection 0 and members 4 and 7 give temp [33, 5], 38 and 41
            // in slots 1 and 2, and temp[1] = 5 in slot 3, so [33, 38, 41, 5].
            for (i = tempLimit; i < numberOfItemsInTheListBox; i++)
            {
                inThisPositionIs[i] = temp[i - numberOfItems];
            }

            fillListBoxes = true;
        }

        /// <summary>
        /// Empties the ten list boxes and then, for each row in inThisPositionIs, adds a
        /// ListBoxItem to the boxes, all with the height itemSize gives for the row's encoded
        /// value, so the columns line up row for row. Each row is classed from its value: below
        /// maxNumberOfChannels a plain channel, remainder maxNumberOfChannels a group header,
        /// anything else a group member. Along the way it widens longestNameInPixels to fit the
        /// longest name, kept within 40 to 200.
        /// </summary>
        private void fillSignalNames()
        {
            removeListBoxItems();
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                bool isProtocol = false;
                bool isGroup = false;
                // For a header the quotient is the group number (33 / 17 = 1 with 16 channels),
                // but for a member it is one more (38 / 17 = 2), so groupNo is only used on header
                // rows.
                int groupNo = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                int channelNo = inThisPositionIs[i] % (maxNumberOfChannels + 1);
                // The test uses >= because group 0's header equals maxNumberOfChannels, while
                // every member value is at least maxNumberOfChannels + 1.
                if (inThisPositionIs[i] >= maxNumberOfChannels)
                {
                    if (inThisPositionIs[i] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    {
                        isProtocol = true;
                    }
                    else
                    {
                        // protocoloIndex and isThisGroupAProtocol are fields, so they keep this
                        // header's values for the member rows that follow it; a member row's name
                        // lookup below relies on its header coming first.
                        protocoloIndex = groupNo;
                        isGroup = true;
                        isThisGroupAProtocol = isTheGroupAProtocol[protocoloIndex];
                    }
                }

                int size;
                size = itemSize[inThisPositionIs[i]];
                ListBoxItem itemP = new ListBoxItem();
                itemP.Height = size;
                itemP.Content = "";
                listBoxAtTheRight.Items.Add(itemP);

                itemP = new ListBoxItem();
                itemP.Height = size;
                itemP.HorizontalContentAlignment = HorizontalAlignment.Center;
                itemP.VerticalContentAlignment = VerticalAlignment.Center;
                if (isProtocol)
                {
                    itemP.Foreground = System.Windows.Media.Brushes.Cyan;
                    itemP.FontWeight = FontWeights.Regular;
                }
                else
                {
                    itemP.Foreground = System.Windows.Media.Brushes.DarkOrange;
                    itemP.FontWeight = FontWeights.Bold;
                }

                itemP.Background = rang1;
                if (isGroup)
                {
                    // A header on the last row, or one not followed by a member row, is closed and
                    // shows expandSign; one followed by a member row is open and shows
                    // contractSign.
                    if ((i + 1) == numberOfItemsInTheListBox)
                    {
                        itemP.Content = expandSign;
                    }
                    else
                    {
                        if (inThisPositionIs[i + 1] > maxNumberOfChannels && inThisPositionIs[i + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                        {
                            itemP.Content = contractSign;
                        }
                        else
                        {
                            itemP.Content = expandSign;
                        }
                    }
                }
                else
                {
                    // Non-header rows show channelNames indexed by the remainder, which for a
                    // member row is the member's channel number and for a plain channel is the
                    // value itself.
                    itemP.Content = channelNames[channelNo];
                }

                itemP.FontFamily = new FontFamily("Arial");
                listBoxChannels.Items.Add(itemP);
                itemP.BorderThickness = new Thickness(0, 1, 0, 0);
                itemP.BorderBrush = System.Windows.Media.Brushes.Black;
                itemP = new ListBoxItem();
                itemP.Height = size;
                itemP.HorizontalContentAlignment = HorizontalAlignment.Center;
                itemP.VerticalContentAlignment = VerticalAlignment.Center;
                if (isProtocol)
                {
                    itemP.Foreground = System.Windows.Media.Brushes.Cyan;
                    itemP.FontWeight = FontWeights.Regular;
                }
                else
                {
                    itemP.Foreground = System.Windows.Media.Brushes.Gold;
                    itemP.FontWeight = FontWeights.Bold;
                }

                itemP.Background = rang2;
                string retStr;
                if (isGroup)
                {
                    // Group names
                    retStr = groupNames[groupNo];
                }
                else
                {
                    // Member rows of a group marked in isTheGroupAProtocol take their name from
                    // protocol[group, channel]; members of other groups, like plain channels, use
                    // modifiedChannelNames.
                    if (isProtocol)
                    {
                        if (!isThisGroupAProtocol)
                        {
                            // Channel names
                            retStr = modifiedChannelNames[channelNo];
                        }
                        else
                        {
                            // Protocol names
                            retStr = protocol[protocoloIndex, channelNo];
                        }
                    }
                    else
                    {
                        // Channel names
                        retStr = modifiedChannelNames[channelNo];
                    }
                }

                itemP.Content = retStr;
                itemP.FontFamily = new FontFamily("Arial");
                // Measures the shown name as 12-point Arial in the en-us culture; the width plus
                // 20 is the candidate width for the names column.
                FormattedText fText = new FormattedText(retStr,
                                            System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                                            FlowDirection.LeftToRight,
                                            new Typeface("Arial"),
                                            /*font size*/12, System.Windows.Media.Brushes.Black);

                // longestNameInPixels is a running maximum that this method only raises before
                // clamping: a name 57.6 wide gives (int)57.6 + 20 = 77, which replaces an earlier
                // 60, and a 250-wide name gives 270, which the maximum cuts to 200.
                int tempInt = (int)fText.Width + 20;
                if (tempInt > longestNameInPixels)
                {
                    longestNameInPixels = tempInt;
                }

                // MINIMUM
                if (longestNameInPixels < 40)
                {
                    longestNameInPixels = 40;
                }

                // MAXIMUM
                if (longestNameInPixels > 200)
                {
                    longestNameInPixels = 200;
                }

                listBoxChannelNames.Items.Add(itemP);

                itemP.BorderThickness = new Thickness(0, 1, 0, 0);
                itemP.BorderBrush = System.Windows.Media.Brushes.Black;
                itemP = new ListBoxItem();
                itemP.Height = size;
                itemP.BorderThickness = new Thickness(0, 1, 0, 0);
                itemP.BorderBrush = System.Windows.Media.Brushes.Black;
                itemP.HorizontalContentAlignment = HorizontalAlignment.Center;
                itemP.VerticalContentAlignment = VerticalAlignment.Center;
                itemP.Content = "";
                itemP.FontFamily = new FontFamily("Arial");
                itemP.Background = rang1;
                listBoxChannelStatus.Items.Add(itemP);
                itemP = new ListBoxItem();
                itemP.Height = size;
                itemP.BorderThickness = new Thickness(0, 1, 0, 0);
                itemP.BorderBrush = System.Windows.Media.Brushes.Black;
                itemP.HorizontalContentAlignment = HorizontalAlignment.Center;
                itemP.VerticalContentAlignment = VerticalAlignment.Center;
                itemP.Foreground = System.Windows.Media.Brushes.Lime;
                retStr = "";
                if (!isGroup)
                {
                    // Header rows leave the trigger pattern cells empty; other rows look up the
                    // pattern by channel number, the remainder of the encoded value.
                    retStr = triggerPatternA[inThisPositionIs[i] % (maxNumberOfChannels + 1)];
                }

                itemP.Content = retStr;
                itemP.FontFamily = new FontFamily("Arial");
                itemP.Background = rang1;
                listBoxChannelTriggerPatternA.Items.Add(itemP);
                itemP = new ListBoxItem();
                itemP.Height = size;
                itemP.BorderThickness = new Thickness(0, 1, 0, 0);
                itemP.BorderBrush = System.Windows.Media.Brushes.Black;
                itemP.HorizontalContentAlignment = HorizontalAlignment.Center;
                itemP.VerticalContentAlignment = VerticalAlignment.Center;
                itemP.Foreground = System.Windows.Media.Brushes.Lime;
                retStr = "";
                if (!isGroup)
                {
                    retStr = triggerPatternEdgeA[inThisPositionIs[i] % (maxNumberOfChannels + 1)];
                }

                itemP.FontSize = 18;
                itemP.Content = retStr;
                itemP.FontFamily = new FontFamily("Arial");
                itemP.Background = rang2;
                listBoxChannelTriggerPatternEdgeA.Items.Add(itemP);
                // The reference and T1/T2 value columns get a blank row only while their marker
                // flags are false, whereas listBoxValueAtTrigger gets one on every row.
                if (!addRefMarker)
                {
                    itemP = new ListBoxItem();
                    itemP.Height = size;
                    itemP.HorizontalContentAlignment = HorizontalAlignment.Center;
                    itemP.VerticalContentAlignment = VerticalAlignment.Center;
                    itemP.Content = "";
                    listBoxValueAtRef.Items.Add(itemP);
                }

                if (!addMarkers)
                {
                    itemP = new ListBoxItem();
                    itemP.Height = size;
                    itemP.HorizontalContentAlignment = HorizontalAlignment.Center;
                    itemP.VerticalContentAlignment = VerticalAlignment.Center;
                    itemP.Content = "";
                    listBoxValueAtT1.Items.Add(itemP);
                    itemP = new ListBoxItem();
                    itemP.Height = size;
                    itemP.HorizontalContentAlignment = HorizontalAlignment.Center;
                    itemP.VerticalContentAlignment = VerticalAlignment.Center;
                    itemP.Content = "";
                    listBoxValueAtT2.Items.Add(itemP);
                }

                itemP = new ListBoxItem();
                itemP.Height = size;
                itemP.HorizontalContentAlignment = HorizontalAlignment.Center;
                itemP.VerticalContentAlignment = VerticalAlignment.Center;
                itemP.Content = "";
                listBoxValueAtTrigger.Items.Add(itemP);

                // These two calls run once per row inside the loop, not once after it, and are not
                // made at all when there are no rows.
                getPlotterResizingSetUp();
                getTheListForThePlotter();
            }
        }

        /// <summary>
        /// Empties each of the same ten list boxes that alignListBoxes scrolls, removing item 0
        /// until none is left.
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
        /// Ends a resize begun on mouse down and sets fillListBoxes so the rows get rebuilt.
        /// </summary>
        private void listBoxChannels_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            resizingIstakingPlace = false;
            fillListBoxes = true;
        }

        /// <summary>
        /// Picks one of three actions: when isRenameDone is false it calls getRename; when resizing
        /// is false it toggles a selected group header open or closed and sets
        /// positionIsTakingPlace; otherwise it records where a resize started. An exception in
        /// either of the last two paths is discarded by the empty catch, and any array edits
        /// already made stay in place.
        /// </summary>
        private void listBoxChannels_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
            if (isRenameDone)
            {
                try
                {
                    ColorPicker.closeColorPallet = true;
                    if (resizing == false)
                    {
                        // The selected row is a header or member when its value is at least
                        // maxNumberOfChannels; only a header, whose remainder is
                        // maxNumberOfChannels, is toggled, and its quotient is the group number.
                        if (listBoxSelectionIndex > -1 && inThisPositionIs[listBoxSelectionIndex] >= maxNumberOfChannels)
                        {
                            int groupIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                            if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                            {
                                // A header on the last row has nothing after it, so it counts as
                                // closed and is opened.
                                if (listBoxSelectionIndex + 1 < numberOfItemsInTheListBox)
                                {
                                    // Check if the group is open or close...
                                    // A group is open if the group header string is followed by a channel name or a protocol name
                                    //: inThisPositionIs[] < maxNumberOfChannels or inThisPositionIs[] % (maxNumberOfChannels+1) != maxNumberOfChannels
                                    if (inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels && inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                                    {
                                        // With 16 channels, header 33 followed by 38 (38 % 17 = 4)
                                        // is open, so the click closes it; followed by a plain
                                        // channel such as 5 or by another header such as 50 (50 %
                                        // 17 = 16), it is opened.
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

                        positionIsTakingPlace = true;
                    }
                    else
                    {
                        // GetPosition(null) measures from the root element of the window, so this
                        // is the pointer's Y in window coordinates minus 30.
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
    }
}
