/*
 * Builds and maintains the signal list of the logic analyzer window: ten list boxes laid side by
 * side as columns (channel, name, status, trigger pattern, trigger edge, value at reference,
 * trigger, T1 and T2, and a blank right-hand column) whose rows must stay aligned. The row order
 * is held in inThisPositionIs as item codes for plain channels, group headers and group members.
 * The add, remove, open and close methods edit that array and its count and set fillListBoxes.
 * fillSignalNames rebuilds every column from the array. The scroll and selection handlers copy one
 * box's offset or selected row to the others, and resetSignalsAndgroupsNames returns all channel
 * and group settings to their defaults.
 */
using CyUSB;
using System;
using System.CodeDom.Compiler;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
namespace DorroVex
{
    public partial class LogicAnalyzer : Window
    {
        /// <summary>
        /// Restores every per-channel, per-group and per-row setting to its default and empties the
        /// display. The loops run to maxNumberOfItemsInTheListBox, maxNumberOfChannels and
        /// maxNumberOfGroups, so every array they touch must already be allocated at least that
        /// large.
        /// </summary>
        private void resetSignalsAndgroupsNames()
        {
            // chTitle takes contractSign, the same marker that fillSignalNames puts on the header
            // of an open group.
            chTitle = contractSign;
            for (int j = 0; j < maxNumberOfItemsInTheListBox; j++)
            {
                plotterList[j] = 0;
            }
            for (int i = 0; i < maxNumberOfChannels; i++)
            {
                // Default names are one-based: channel index 0 becomes "Data1" in the name column
                // and "CH1" in the channel column.
                modifiedChannelNames[i] = "Data" + Convert.ToString((int)(i + 1));
                channelNames[i] = "CH" + Convert.ToString((int)(i + 1));
                addSignal[i] = false;
                removeSignal[i] = false;
                // Every channel's trigger pattern defaults to "X" and its edge entry to blank;
                // fillSignalNames copies both into the two trigger columns.
                triggerPatternA[i] = "X";
                triggerPatternEdgeA[i] = "";
            }
            for (int j = 0; j < maxNumberOfGroups; j++)
            {
                // Each group starts undisplayed, unbuilt and not a protocol, with binary display
                // on and the other formats off. Its decoding defaults include 4 bits, 9600 baud
                // and MSB first.
                removeGroup[j] = false;
                addGroup[j] = false;
                isTheGroupDisPlayed[j] = false;
                protocolCode[j] = 0;
                numberOfBitsToDecode[j] = 4;
                SPIStartAtClockEdgeToDecode[j] = 0;
                SPIClockCyclesBetweenWords[j] = 0;
                isTheGroupAProtocol[j] = false;
                isSPIChipSelectActiveHigh[j] = false;
                isMSBTranferedFirst[j] = true;
                isSPIModeRisingClock[j] = true;
                isProtocolSynchedWithEnable[j] = true;
                isProtocolCAN2A[j] = true;
                I2CdecodeCommandBytes[j] = true;
                SIMConventionIsDirect[j] = true;
                SIMReportParityErrors[j] = true;
                SIMGuardTimeIsOneBit[j] = true;
                IsRS232LogicPolarityIsPositive[j] = false;
                isRS232NumberOfStopBitsIs1[j] = false;
                isRS232GlitchFiltered[j] = true;
                RS232ParityIndex[j] = 0;
                RS232ChIndexInProtocol[j] = 0;
                baudRate[j] = 9600;
                oneWireDataTransferRateIsStandard[j] = true;
                isTheGroupBuilt[j] = false;
                isGroupDisplayedInAnalogFormat[j] = false;
                isGroupDisplayedInHexFormat[j] = false;
                isGroupDisplayedInDecimalFormat[j] = false;
                isGroupDisplayedIn2sComplementFormat[j] = false;
                isGroupDisplayedInASCIIFormat[j] = false;
                isGroupDisplayedInOctalFormat[j] = false;
                isGroupDisplayedInHTMLFormat[j] = false;
                isGroupDisplayedInBinaryFormat[j] = true;
                isMsbMsb[j] = true;
            }
            for (int i = 0; i < maxNumberOfItemsInTheListBox; i++)
            {
                // The position map is reset to the identity, but the count is zeroed below, so no
                // row is shown until something is added.
                inThisPositionIs[i] = i;
                // itemSize is indexed by item code, not by row, so every possible code goes back
                // to the default height.
                this.itemSize[i] = this.defaultListBoxHeight;
                dimColorChange[i] = false;
            }
            for (int i = 0; i < maxNumberOfGroups; i++)
            {
                defaultGroupNames[i] = "Group" + Convert.ToString((int)(i + 1));
                // groupNames is blanked, while defaultGroupNames gets the generated names
                // "Group1", "Group2" and so on.
                groupNames[i] = "";
                numberOfelementsInTheGroup[i] = 0;
                groupIsAddedToThePlotterWindow[i] = false;
                for (int j = 0; j < maxNumberOfChannels; j++)
                {
                    // The protocol labels and the membership table are cleared for every group and
                    // channel slot. Because numberOfelementsInTheGroup is zeroed too, no member
                    // entries are read until a group is built again.
                    protocol[i, j] = "";
                    groups[i, j] = 0;
                }
            }
            // -1 in both move indexes means no row move is pending.
            this.indexOfChannelToBeMoved = -1;
            this.indexOfDestinationOfChannelToBeMoved = -1;
            // The count is zeroed before the list boxes are cleared and the channel-count reset
            // runs, and the scroll offsets are reset only after the boxes are empty.
            numberOfItemsInTheListBox = 0;
            this.removeListBoxItems();
            resetForThechangeInTheNumberOfChannels();
            resetListBoxesOffset();

        }
        /// <summary>
        /// Scrolls each of the ten list boxes to its top. The ScrollViewer inside each box's
        /// template is found with GetDescendantByType and used without a null check, so every box
        /// must contain one. An offset of -1 lies below the smallest valid offset, so each box ends
        /// up at its top.
        /// </summary>
        private void resetListBoxesOffset()
        {

            ScrollViewer scrollChannels = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            scrollChannels.ScrollToVerticalOffset(-1);
            ScrollViewer scrollChNames = GetDescendantByType(listBoxChannelNames, typeof(ScrollViewer)) as ScrollViewer;
            scrollChNames.ScrollToVerticalOffset(-1);
            ScrollViewer scrollChStatus = GetDescendantByType(listBoxChannelStatus, typeof(ScrollViewer)) as ScrollViewer;
            scrollChStatus.ScrollToVerticalOffset(-1);
            ScrollViewer scrollTriggerPatternA = GetDescendantByType(listBoxChannelTriggerPatternA, typeof(ScrollViewer)) as ScrollViewer;
            scrollTriggerPatternA.ScrollToVerticalOffset(-1);
            ScrollViewer scrollTriggerPatternEdgeA = GetDescendantByType(listBoxChannelTriggerPatternEdgeA, typeof(ScrollViewer)) as ScrollViewer;
            scrollTriggerPatternEdgeA.ScrollToVerticalOffset(-1);
            ScrollViewer scrollValueAtRef = GetDescendantByType(listBoxValueAtRef, typeof(ScrollViewer)) as ScrollViewer;
            scrollValueAtRef.ScrollToVerticalOffset(-1);
            ScrollViewer scrollValueAtTrigger = GetDescendantByType(listBoxValueAtTrigger, typeof(ScrollViewer)) as ScrollViewer;
            scrollValueAtTrigger.ScrollToVerticalOffset(-1);
            ScrollViewer scrollValueAtT1 = GetDescendantByType(listBoxValueAtT1, typeof(ScrollViewer)) as ScrollViewer;
            scrollValueAtT1.ScrollToVerticalOffset(-1);
            ScrollViewer scrollValueAtT2 = GetDescendantByType(listBoxValueAtT2, typeof(ScrollViewer)) as ScrollViewer;
            scrollValueAtT2.ScrollToVerticalOffset(-1);
            ScrollViewer scrollRightBox = GetDescendantByType(listBoxAtTheRight, typeof(ScrollViewer)) as ScrollViewer;
            scrollRightBox.ScrollToVerticalOffset(-1);
        }

        /// <summary>
        /// Copies the vertical offset of _listboxScrollViewer, which the ScrollChanged handler that
        /// just fired pointed at its own box, onto all ten boxes, the source included. Moving a box
        /// raises ScrollChanged on it, and that box then comes back here as the source with the
        /// same offset. A ScrollViewer raises ScrollChanged only when something changes, so the
        /// cascade stops once every offset matches.
        /// </summary>
        private void alignListBoxes()
        {
            ScrollViewer scrollChannels = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            scrollChannels.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);
            ScrollViewer scrollChNames = GetDescendantByType(listBoxChannelNames, typeof(ScrollViewer)) as ScrollViewer;
            scrollChNames.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);
            ScrollViewer scrollChStatus = GetDescendantByType(listBoxChannelStatus, typeof(ScrollViewer)) as ScrollViewer;
            scrollChStatus.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);
            ScrollViewer scrollTriggerPatternA = GetDescendantByType(listBoxChannelTriggerPatternA, typeof(ScrollViewer)) as ScrollViewer;
            scrollTriggerPatternA.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);
            ScrollViewer scrollTriggerPatternEdgeA = GetDescendantByType(listBoxChannelTriggerPatternEdgeA, typeof(ScrollViewer)) as ScrollViewer;
            scrollTriggerPatternEdgeA.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);
            ScrollViewer scrollValueAtRef = GetDescendantByType(listBoxValueAtRef, typeof(ScrollViewer)) as ScrollViewer;
            scrollValueAtRef.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);
            ScrollViewer scrollValueAtTrigger = GetDescendantByType(listBoxValueAtTrigger, typeof(ScrollViewer)) as ScrollViewer;
            scrollValueAtTrigger.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);
            ScrollViewer scrollValueAtT1 = GetDescendantByType(listBoxValueAtT1, typeof(ScrollViewer)) as ScrollViewer;
            scrollValueAtT1.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);
            ScrollViewer scrollValueAtT2 = GetDescendantByType(listBoxValueAtT2, typeof(ScrollViewer)) as ScrollViewer;
            scrollValueAtT2.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);
            ScrollViewer scrollRightBox = GetDescendantByType(listBoxAtTheRight, typeof(ScrollViewer)) as ScrollViewer;
            scrollRightBox.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);
            // scrollerOffset keeps the last offset that all boxes were set to.
            scrollerOffset = _listboxScrollViewer.VerticalOffset;
        }
        /// <summary>
        /// Depth-first search of the visual tree that returns the first element whose runtime type
        /// equals the given type. Subclasses do not match. It returns null when element is null or
        /// when nothing matches.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null)
                return null;
            // The starting element itself counts as a match.
            if (element.GetType() == type)
                return element;
            Visual foundElement = null;
            // ApplyTemplate creates the template's visual children, so the ScrollViewer inside a
            // ListBox can be found even before the box has been laid out.
            if (element is FrameworkElement)
                (element as FrameworkElement).ApplyTemplate();
            // Children are visited in order and the loop stops at the first match, so the match
            // found first in depth-first order wins.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                    break;
            }
            return foundElement;
        }
        /// <summary>
        /// Every ScrollChanged handler makes its own box the offset source and realigns the others,
        /// so scrolling any one column scrolls them all.
        /// </summary>
        private void listBoxChannels_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        private void listBoxChannelNames_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only the name column stores e.VerticalChange, which is the change from this single
            // event, in verticalDeltaFromDefault.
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
        private void listBoxAtTheRight_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxAtTheRight, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }

        /// <summary>
        /// Mirrors a selection made in this box into the nine boxes that take selections; the
        /// right-hand box is not one of them. selectionFromListBoxesIsInitiated is a re-entry
        /// guard. Setting SelectedIndex on the other boxes raises their SelectionChanged handlers,
        /// which find the flag set and return. A SelectedIndex of -1, meaning nothing is selected,
        /// is ignored, so clearing the items does not spread a deselection.
        /// </summary>
        private void listBoxChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(selectionFromListBoxesIsInitiated) && (listBoxChannels.SelectedIndex > -1))
            {
                this.selectionFromListBoxesIsInitiated = true;
                this.listBoxSelectionIndex = this.listBoxChannels.SelectedIndex;
                this.makeAllListBoxSelectionsTheSame();
            }
        }

        /// <summary>
        /// This handler follows the same guarded pattern as the other selection handlers.
        /// </summary>
        private void listBoxChannelNames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(selectionFromListBoxesIsInitiated) && (listBoxChannelNames.SelectedIndex > -1))
            {
                this.selectionFromListBoxesIsInitiated = true;
                listBoxSelectionIndex = this.listBoxChannelNames.SelectedIndex;
                makeAllListBoxSelectionsTheSame();
            }
        }


        private void listBoxChannelStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(selectionFromListBoxesIsInitiated) && (listBoxChannelStatus.SelectedIndex > -1))
            {
                this.selectionFromListBoxesIsInitiated = true;
                this.listBoxSelectionIndex = this.listBoxChannelStatus.SelectedIndex;
                this.makeAllListBoxSelectionsTheSame();
            }
        }


        private void listBoxChannelTriggerPatternA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(selectionFromListBoxesIsInitiated) && (listBoxChannelTriggerPatternA.SelectedIndex > -1))
            {
                this.selectionFromListBoxesIsInitiated = true;
                this.listBoxSelectionIndex = this.listBoxChannelTriggerPatternA.SelectedIndex;
                this.makeAllListBoxSelectionsTheSame();
            }
        }

        private void listBoxChannelTriggerPatternEdgeA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(selectionFromListBoxesIsInitiated) && (listBoxChannelTriggerPatternEdgeA.SelectedIndex > -1))
            {
                this.selectionFromListBoxesIsInitiated = true;
                this.listBoxSelectionIndex = this.listBoxChannelTriggerPatternEdgeA.SelectedIndex;
                this.makeAllListBoxSelectionsTheSame();
            }
        }
        private void listBoxValueAtRef_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(selectionFromListBoxesIsInitiated) && (listBoxValueAtRef.SelectedIndex > -1))
            {
                this.selectionFromListBoxesIsInitiated = true;
                this.listBoxSelectionIndex = this.listBoxValueAtRef.SelectedIndex;
                this.makeAllListBoxSelectionsTheSame();
            }
        }

        private void listBoxValueAtTrigger_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(selectionFromListBoxesIsInitiated) && (listBoxValueAtTrigger.SelectedIndex > -1))
            {
                this.selectionFromListBoxesIsInitiated = true;
                this.listBoxSelectionIndex = this.listBoxValueAtTrigger.SelectedIndex;
                this.makeAllListBoxSelectionsTheSame();
            }
        }

        private void listBoxValueAtT1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(selectionFromListBoxesIsInitiated) && (listBoxValueAtT1.SelectedIndex > -1))
            {
                this.selectionFromListBoxesIsInitiated = true;
                this.listBoxSelectionIndex = this.listBoxValueAtT1.SelectedIndex;
                this.makeAllListBoxSelectionsTheSame();
            }
        }
        private void listBoxValueAtT2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(selectionFromListBoxesIsInitiated) && (listBoxValueAtT2.SelectedIndex > -1))
            {
                this.selectionFromListBoxesIsInitiated = true;
                this.listBoxSelectionIndex = this.listBoxValueAtT2.SelectedIndex;
                this.makeAllListBoxSelectionsTheSame();
            }
        }



        /// <summary>
        /// Writes listBoxSelectionIndex into the nine selectable boxes. The guard flag is cleared
        /// only here, after every assignment, so the handler calls raised by those assignments all
        /// return early.
        /// </summary>
        private void makeAllListBoxSelectionsTheSame()
        {
            this.listBoxChannels.SelectedIndex = this.listBoxSelectionIndex;
            this.listBoxChannelNames.SelectedIndex = this.listBoxSelectionIndex;
            this.listBoxChannelStatus.SelectedIndex = this.listBoxSelectionIndex;
            this.listBoxChannelTriggerPatternA.SelectedIndex = this.listBoxSelectionIndex;
            this.listBoxChannelTriggerPatternEdgeA.SelectedIndex = this.listBoxSelectionIndex;
            this.listBoxValueAtRef.SelectedIndex = this.listBoxSelectionIndex;
            this.listBoxValueAtTrigger.SelectedIndex = this.listBoxSelectionIndex;
            this.listBoxValueAtT1.SelectedIndex = this.listBoxSelectionIndex;
            this.listBoxValueAtT2.SelectedIndex = this.listBoxSelectionIndex;
            this.selectionFromListBoxesIsInitiated = false;
        }

        /// <summary>
        /// Appends the channel as a plain row whose code is the channel index itself, which stays
        /// below maxNumberOfChannels. Five slots of maxNumberOfItemsInTheListBox are held back:
        /// with 100 slots, a row is accepted only while the count is below 95.
        /// </summary>
        private void addSignalsToTheListBoxes(int chIndex)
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
            // Both flags are updated whether or not the row was appended.
            addSignal[chIndex] = false;
            isTheChannelDisplayed[chIndex] = true;
        }

        /// <summary>
        /// Removes the row at listBoxSelectionIndex, not a row looked up from chIndex. chIndex only
        /// chooses which flags are cleared, so the caller must have that channel's row selected.
        /// </summary>
        private void removeSignalsFromTheListBoxes(int chIndex)
        {
            // If the first lookup throws, for example because listBoxSelectionIndex is outside
            // inThisPositionIs, the exception is swallowed and nothing is changed.
            try
            {
                // Colour and height are reset by item code, so if the same code is added again
                // later it starts green at the default height.
                int iTem = inThisPositionIs[listBoxSelectionIndex];
                redColor[iTem] = 0;
                greenColor[iTem] = 255;
                blueColor[iTem] = 0;
                redC[iTem] = 0;
                greenC[iTem] = 255;
                blueC[iTem] = 0;
                itemHeight[iTem] = defaultListBoxHeight;
                itemSize[iTem] = defaultListBoxHeight;
                // The clamp keeps the count from going negative when this is called on an empty
                // list.
                numberOfItemsInTheListBox--;
                if (numberOfItemsInTheListBox < 0)
                {
                    numberOfItemsInTheListBox = 0;
                }
                // Shifting each later code one slot left closes the gap. For example, codes
                // [3,7,5] with row 1 selected become [3,5] with a count of 2.
                for (int jj = listBoxSelectionIndex; jj < numberOfItemsInTheListBox; jj++)
                {
                    inThisPositionIs[jj] = inThisPositionIs[jj + 1];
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
        /// Appends a group as a header row followed by one row for each member. With N =
        /// maxNumberOfChannels, the header code N + (N+1)*g leaves remainder N when divided by N+1,
        /// and a member code of header + 1 + ch leaves remainder ch. For example, with N = 16 and
        /// group 2, the header is 50 (50 % 17 = 16) and the member for channel 3 is 54 (54 % 17 =
        /// 3). fillSignalNames and the open/closed tests decode these codes.
        /// </summary>
        private void addGroupsToTheListBoxes(int groupIndex)
        {
            // The header and all of its members must fit under maxNumberOfItemsInTheListBox minus
            // five, or nothing is added.
            if ((numberOfItemsInTheListBox + 1 + numberOfelementsInTheGroup[groupIndex]) > (maxNumberOfItemsInTheListBox - 5))
            {
                MessageBox.Show("You have exceeded the allowable number of signals in the display.", Title);
            }
            else
            {
                int offsetValue = maxNumberOfChannels + (maxNumberOfChannels + 1) * groupIndex;
                inThisPositionIs[numberOfItemsInTheListBox] = offsetValue;
                numberOfItemsInTheListBox++;
                // i marks the end of the member rows, and k runs from 0 to the member count minus
                // 1, reading the group's channels in the order they are stored in groups.
                for (int i = (numberOfItemsInTheListBox + numberOfelementsInTheGroup[groupIndex]), j = numberOfItemsInTheListBox; j < i; j++)
                {
                    int k = j - numberOfItemsInTheListBox;
                    int signalChannel = groups[groupIndex, k];
                    inThisPositionIs[j] = 1 + offsetValue + signalChannel;
                }
                // The count is raised only after the loop, because the loop uses the count as the
                // slot of the first member.
                numberOfItemsInTheListBox += numberOfelementsInTheGroup[groupIndex];
                fillListBoxes = true;
            }
            // As with channels, these flags change even when the group was rejected.
            addGroup[groupIndex] = false;
            isTheGroupDisPlayed[groupIndex] = true;
        }

        /// <summary>
        /// Expects the selected row to be the group header. It resets colour and height for the
        /// header and, when the group is open, the member rows that follow it.
        /// </summary>
        private void removeGroupsFromTheListBoxes(int groupIndex)
        {
            // The group is open when the row after the header is a member, meaning its code is
            // above N with a remainder other than N. The header of group 0 has code N itself and
            // every other header has remainder N, so neither counts as a member. The bounds check
            // comes first so that nothing past the last row is read.
            bool groupIsOpen = listBoxSelectionIndex + 1 < numberOfItemsInTheListBox && inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels && inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels;
            // The header and, when the group is open, its member rows are all reset to green at
            // the default height.
            for (int j = listBoxSelectionIndex; j < 1 + listBoxSelectionIndex + (groupIsOpen ? numberOfelementsInTheGroup[groupIndex] : 0); j++)
            {
                int iTem = inThisPositionIs[j];
                redColor[iTem] = 0;
                greenColor[iTem] = 255;
                blueColor[iTem] = 0;
                redC[iTem] = 0;
                greenC[iTem] = 255;
                blueC[iTem] = 0;
                itemHeight[iTem] = defaultListBoxHeight;
                itemSize[iTem] = defaultListBoxHeight;
            }
            // This first step removes only the header row, by shifting every later row one slot
            // left.
            numberOfItemsInTheListBox--;
            if (numberOfItemsInTheListBox < 0)
            {
                numberOfItemsInTheListBox = 0;
            }
            for (int i = listBoxSelectionIndex; i < numberOfItemsInTheListBox; i++)
            {
                inThisPositionIs[i] = inThisPositionIs[i + 1];
            }
            // If the row now at the selection is a member, the group was open, and a second shift
            // of m slots removes its members. For example, codes [0,50,52,53,5] with row 1
            // selected and two members become [0,52,53,5] after the first shift and [0,5] after
            // the second, with a count of 2.
            if ((inThisPositionIs[listBoxSelectionIndex] > maxNumberOfChannels) && (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) != maxNumberOfChannels))
            {
                numberOfItemsInTheListBox -= numberOfelementsInTheGroup[groupIndex];
                int m = numberOfelementsInTheGroup[groupIndex];
                for (int jj = listBoxSelectionIndex; jj < numberOfItemsInTheListBox; jj++)
                {
                    inThisPositionIs[jj] = inThisPositionIs[jj + m];
                }
            }
            fillListBoxes = true;
            removeGroup[groupIndex] = false;
            // groupIsTakenOutOfTheListBoxes is only set here and is left for other code to read.
            groupIsTakenOutOfTheListBoxes = true;
            isTheGroupDisPlayed[groupIndex] = false;
        }

        /// <summary>
        /// Hides an open group's members. The header stays at listBoxSelectionIndex and the rows
        /// after the members slide up over them. This assumes the header is selected and the group
        /// is open; neither is checked. For example, 7 rows with the header at 2 and three members
        /// become 4 rows, with the old row 6 moved to slot 3.
        /// </summary>
        private void closeGroupInTheListBoxes(int groupIndex)
        {
            numberOfItemsInTheListBox -= numberOfelementsInTheGroup[groupIndex];
            int currentIndex = listBoxSelectionIndex + 1;
            int numberOfItemsToRemove = numberOfelementsInTheGroup[groupIndex];
            for (int jj = currentIndex; jj < numberOfItemsInTheListBox; jj++)
            {
                inThisPositionIs[jj] = inThisPositionIs[jj + numberOfItemsToRemove];
            }
            fillListBoxes = true;
        }

        /// <summary>
        /// Shows a group's members directly below its header at listBoxSelectionIndex. The current
        /// codes are copied first, because inserting in place would overwrite rows before they had
        /// been moved down.
        /// </summary>
        private void openGroupInTheListBoxes(int groupIndex)
        {
            int[] indexOfGroupsToAdd = new int[numberOfItemsInTheListBox];//by default allocation
            int jj;
            for (jj = 0; jj < numberOfItemsInTheListBox; jj++)//storing table of groups to add
            {
                indexOfGroupsToAdd[jj] = inThisPositionIs[jj];
            }
            int NumberOfChannelsInGroup = numberOfelementsInTheGroup[groupIndex];
            numberOfItemsInTheListBox += NumberOfChannelsInGroup;
            // Members fill the slots from header + 1 up to, but not including, destinationIndex,
            // and the rows that were after the header resume at destinationIndex. For example, 5
            // rows with the header at 1 and two members put the members at 2 and 3, move the old
            // rows 2 to 4 into 4 to 6, and give a count of 7.
            int destinationIndex = listBoxSelectionIndex + NumberOfChannelsInGroup + 1;//on laisse le groupe en place et inserer ses channels en vue de creer le group
            int currentIndex = listBoxSelectionIndex + 1;
            int offsetValue = maxNumberOfChannels + (maxNumberOfChannels + 1) * groupIndex;
            for (int i = currentIndex; i < destinationIndex; i++)
            {
                int k = i - currentIndex;
                int signalChannel = groups[groupIndex, k];
                inThisPositionIs[i] = 1 + offsetValue + signalChannel;
            }
            // The copy is read at j minus the member count, which stays below the old count and so
            // inside the copied array.
            for (int j = destinationIndex; j < numberOfItemsInTheListBox; j++)
            {
                inThisPositionIs[j] = indexOfGroupsToAdd[j - NumberOfChannelsInGroup];
            }
            fillListBoxes = true;
        }

        /// <summary>
        /// Clears the boxes and adds one item per row to each column, so that rows line up across
        /// columns. Each row's kind is decoded from its code: a code below N is a plain channel, a
        /// remainder of N is a group header, and anything else is a group member.
        /// </summary>
        private void fillSignalNames()
        {
            removeListBoxItems();
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                bool isAchannel = false;
                bool isAProtocol = false;
                // The quotient and remainder by N+1 give the group and channel. A plain channel
                // has quotient 0 and remainder equal to its code, a header has quotient g, and a
                // member has remainder equal to its channel.
                int fixedGroupPosition = (int)(inThisPositionIs[i] / (maxNumberOfChannels + 1));
                int chPosition = (int)(inThisPositionIs[i] % (maxNumberOfChannels + 1));
                // Plain channels leave both flags false, so below they get the bold orange and
                // gold styling and their own names. Only group member rows set isAchannel.
                if (inThisPositionIs[i] >= maxNumberOfChannels)
                {
                    if (inThisPositionIs[i] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                    {
                        isAchannel = true;
                    }
                    else
                    {
                        //display a group
                        protocoloIndex = fixedGroupPosition;
                        // protocoloIndex and isThisGroupAProtocol are fields set only on header
                        // rows, so the member rows that follow read the values of their own
                        // header.
                        isAProtocol = true;
                        isThisGroupAProtocol = isTheGroupAProtocol[fixedGroupPosition];

                    }
                }
                // Row height is taken from itemSize by item code, so a channel's height stays with
                // it when it moves to another row.
                int rowheight = this.itemSize[inThisPositionIs[i]];
                ListBoxItem item1 = new ListBoxItem();
                item1.Height = ((double)rowheight);
               
                // The right-hand column gets a blank item of the same height, only to keep its row
                // count in step with the other columns.
                item1.Content = "";
                this.listBoxAtTheRight.Items.Add(item1);

                item1 = new ListBoxItem();
                item1.Height = ((double)rowheight);
                item1.HorizontalContentAlignment = HorizontalAlignment.Center;
                item1.VerticalContentAlignment = VerticalAlignment.Center;
                if (isAchannel)
                {
                    item1.Foreground = System.Windows.Media.Brushes.Cyan;
                    item1.FontWeight = FontWeights.Regular;
                }
                else
                {
                    item1.Foreground = System.Windows.Media.Brushes.DarkOrange;
                    item1.FontWeight = FontWeights.Bold;
                }
                item1.Background = this.rang1;
                // A header shows contractSign when the next row is a group member, meaning the
                // group is open. It shows expandSign when it is the last row or the next row is
                // anything else.
                if (isAProtocol)
                {
                    if ((i + 1) == numberOfItemsInTheListBox)//corresponding to consecutive group channels interesting to open or close
                    {
                        item1.Content = expandSign;
                    }
                    else if (((inThisPositionIs[i + 1] > maxNumberOfChannels) && (inThisPositionIs[i + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)))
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
                    item1.Content = channelNames[chPosition];
                }
                item1.FontFamily = new System.Windows.Media.FontFamily("Arial");
                this.listBoxChannels.Items.Add(item1);
                item1.BorderThickness = new Thickness(0, 1, 0, 0);
                item1.BorderBrush = System.Windows.Media.Brushes.Black;

                item1 = new ListBoxItem();
                item1.Height = ((double)rowheight);
                item1.HorizontalContentAlignment = HorizontalAlignment.Center;
                item1.VerticalContentAlignment = VerticalAlignment.Center;
                if (isAchannel)
                {
                    item1.Foreground = System.Windows.Media.Brushes.Cyan;
                    item1.FontWeight = FontWeights.Regular;
                }
                else
                {
                    item1.Foreground = System.Windows.Media.Brushes.Gold;
                    item1.FontWeight = FontWeights.Bold;
                }
                item1.Background = this.rang2;
                string stringToDisplay;
                if (isAProtocol)
                {
                    // A header takes its name from groupNames, and a member of a protocol group
                    // takes its label from protocol[group, channel]. Every other row uses
                    // modifiedChannelNames.
                    stringToDisplay = groupNames[fixedGroupPosition];
                }
                else if ((isAchannel) && (isThisGroupAProtocol))
                {
                    stringToDisplay = protocol[this.protocoloIndex, chPosition];
                }
                else
                {
                    stringToDisplay = modifiedChannelNames[chPosition];
                }
                item1.Content = stringToDisplay;
                item1.FontFamily = new System.Windows.Media.FontFamily("Arial");
                // The width is measured in 12-point Arial plus 20 pixels. longestNameInPixels
                // keeps the widest value seen so far, is not reset here, and is clamped to the
                // range 40 to 200. For example, a 150-pixel name gives 170, while a 250-pixel name
                // is capped at 200.
                FormattedText fmText = new FormattedText(stringToDisplay, System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Arial"), 12.0, System.Windows.Media.Brushes.Black);
                int _longestNameInPixels = (int)fmText.Width + 20;
                if (_longestNameInPixels > longestNameInPixels)
                {
                    longestNameInPixels = _longestNameInPixels;
                }
                if (longestNameInPixels < 40)
                {
                    longestNameInPixels = 40;
                }
                if (longestNameInPixels > 200)
                {
                    longestNameInPixels = 200;
                }
                this.listBoxChannelNames.Items.Add(item1);
                item1.BorderThickness = new Thickness(0, 1, 0, 0);
                item1.BorderBrush = System.Windows.Media.Brushes.Black;


                item1 = new ListBoxItem();
                item1.Height = ((double)rowheight);
                item1.BorderThickness = new Thickness(0, 1, 0, 0);
                item1.BorderBrush = System.Windows.Media.Brushes.Black;
                item1.HorizontalContentAlignment = HorizontalAlignment.Center;
                item1.VerticalContentAlignment = VerticalAlignment.Center;
                item1.Content = "";
                item1.FontFamily = new System.Windows.Media.FontFamily("Arial");
                item1.Background = this.rang1;
                // The status column gets a blank item for each row.
                this.listBoxChannelStatus.Items.Add(item1);

                item1 = new ListBoxItem();
                item1.Height = ((double)rowheight);
                item1.BorderThickness = new Thickness(0, 1, 0, 0);
                item1.BorderBrush = System.Windows.Media.Brushes.Black;
                item1.HorizontalContentAlignment = HorizontalAlignment.Center;
                item1.VerticalContentAlignment = VerticalAlignment.Center;
                item1.Foreground = System.Windows.Media.Brushes.Lime;
                stringToDisplay = "";
                if (!(isAProtocol))
                {
                    // Header rows leave the trigger cells blank. Other rows index triggerPatternA
                    // by the remainder, which is the channel number for plain channels and members
                    // alike, so a channel shows the same pattern wherever it appears.
                    stringToDisplay = triggerPatternA[inThisPositionIs[i] % (maxNumberOfChannels + 1)];
                }
                item1.Content = stringToDisplay;
                item1.FontFamily = new System.Windows.Media.FontFamily("Arial");
                item1.Background = this.rang1;
                this.listBoxChannelTriggerPatternA.Items.Add(item1);

                item1 = new ListBoxItem();
                item1.Height = ((double)rowheight);
                item1.BorderThickness = new Thickness(0, 1, 0, 0);
                item1.BorderBrush = System.Windows.Media.Brushes.Black;
                item1.HorizontalContentAlignment = HorizontalAlignment.Center;
                item1.VerticalContentAlignment = VerticalAlignment.Center;
                item1.Foreground = System.Windows.Media.Brushes.Lime;
                stringToDisplay = "";
                if (!isAProtocol)
                {
                    stringToDisplay = triggerPatternEdgeA[inThisPositionIs[i] % (maxNumberOfChannels + 1)];
                }
                // The edge column uses a larger font than the other columns.
                item1.FontSize = 18;
                item1.Content = stringToDisplay;
                item1.FontFamily = new System.Windows.Media.FontFamily("Arial");
                item1.Background = this.rang2;
                this.listBoxChannelTriggerPatternEdgeA.Items.Add(item1);
                // The reference column gets a blank placeholder only while addRefMarker is false,
                // and T1 and T2 only while addMarkers is false. When those flags are set, these
                // boxes get no items here.
                if (!addRefMarker)
                {
                    item1 = new ListBoxItem();
                    item1.Height = ((double)rowheight);
                    item1.HorizontalContentAlignment = HorizontalAlignment.Center;
                    item1.VerticalContentAlignment = VerticalAlignment.Center;
                    item1.Content = "";
                    this.listBoxValueAtRef.Items.Add(item1);
                }
                if (!addMarkers)
                {
                    item1 = new ListBoxItem();
                    item1.Height = ((double)rowheight);
                    item1.HorizontalContentAlignment = HorizontalAlignment.Center;
                    item1.VerticalContentAlignment = VerticalAlignment.Center;
                    item1.Content = "";
                    this.listBoxValueAtT1.Items.Add(item1);
                    item1 = new ListBoxItem();
                    item1.Height = ((double)rowheight);
                    item1.HorizontalContentAlignment = HorizontalAlignment.Center;
                    item1.VerticalContentAlignment = VerticalAlignment.Center;
                    item1.Content = "";
                    this.listBoxValueAtT2.Items.Add(item1);
                }
                item1 = new ListBoxItem();
                item1.Height = ((double)rowheight);
                item1.HorizontalContentAlignment = HorizontalAlignment.Center;
                item1.VerticalContentAlignment = VerticalAlignment.Center;
                item1.Content = "";
                // The trigger value column always gets a blank item, whatever the marker flags
                // are.
                this.listBoxValueAtTrigger.Items.Add(item1);
                // Both calls sit inside the loop, so they run once after each row is added, as
                // many times as there are rows.
                this.getPlotterResizingSetUp();
                this.getTheListForThePlotter();

            }

        }
    }
}
