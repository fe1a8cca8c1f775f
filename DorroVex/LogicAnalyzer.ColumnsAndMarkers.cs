/*
 * Handles the logic-analyzer window's menu and button events: it picks how a group's value is
 * shown, reverses a group's channel order, expands and collapses groups, adds and removes display
 * columns and marker lines, moves the visible sample window, and switches to auto trigger mode.
 * Most handlers only change shared fields of the partial class and then call getSetUp to rebuild
 * the display, or getLabels when only memoryOffset or memorySpan changed. List-box rows are found
 * through inThisPositionIs, whose entries pack a group index and a slot into one number based on
 * maxNumberOfChannels + 1. Handlers that act on a group read that entry at listBoxSelectionIndex,
 * so a row must be selected before they run. Opening the group, protocol or signal window asks the
 * other two to close by setting flags, not by closing them directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;


namespace DorroVex
{
    /// <summary>
    /// Interaction logic for LogicAnalyzer.xaml
    /// </summary>
    public partial class LogicAnalyzer : Window
    {
        private void ASCOption_Click(object sender, RoutedEventArgs e)
        {
            // The group comes from dividing the selected row's entry by maxNumberOfChannels + 1.
            // With maxNumberOfChannels at 32, an entry of 65 gives group 1, and its remainder of
            // 32 marks the group's heading row; an entry of 40 also gives group 1, as a member
            // row. After this handler, ASCII is the only format flag left true for that group.
            int g = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);

            isGroupDisplayedInASCIIFormat[g] = true;
            isGroupDisplayedInDecimalFormat[g] = false;
            isGroupDisplayedInHexFormat[g] = false;
            isGroupDisplayedInAnalogFormat[g] = false;
            isGroupDisplayedInBinaryFormat[g] = false;
            isGroupDisplayedInOctalFormat[g] = false;
            isGroupDisplayedInHTMLFormat[g] = false;
            getSetUp();

        }

        private void octalOption_Click(object sender, RoutedEventArgs e)
        {
            int g = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);

            // Same pattern as the ASCII handler: octal is the only format flag left set for the
            // group, and getSetUp redraws with it.
            isGroupDisplayedInOctalFormat[g] = true;
            isGroupDisplayedInASCIIFormat[g] = false;
            isGroupDisplayedInDecimalFormat[g] = false;
            isGroupDisplayedInHexFormat[g] = false;
            isGroupDisplayedInAnalogFormat[g] = false;
            isGroupDisplayedInBinaryFormat[g] = false;
            isGroupDisplayedInHTMLFormat[g] = false;
            getSetUp();
        }

        private void HTMLOption_Click(object sender, RoutedEventArgs e)
        {
            int g = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);

            // HTML is the only format flag left set for the group. The two's complement flag is
            // separate and is not touched here.
            isGroupDisplayedInHTMLFormat[g] = true;
            isGroupDisplayedInOctalFormat[g] = false;
            isGroupDisplayedInASCIIFormat[g] = false;
            isGroupDisplayedInDecimalFormat[g] = false;
            isGroupDisplayedInHexFormat[g] = false;
            isGroupDisplayedInAnalogFormat[g] = false;
            isGroupDisplayedInBinaryFormat[g] = false;
            getSetUp();
        }

        private void MSBOnTopption_Click(object sender, RoutedEventArgs e)
        {
            int g = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);

            // The reversal runs only when all of these hold: a row follows the selection, the
            // group has at least two channels, the next row is a member row of an expanded group
            // (above maxNumberOfChannels and not a heading), and the group is ascending, judged
            // only by its first two entries. Otherwise nothing changes, not even the menu
            // checkmarks.
            if ((listBoxSelectionIndex + 1 < numberOfItemsInTheListBox) && (numberOfelementsInTheGroup[g] > 1) && ((inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1)) != maxNumberOfChannels)
                && (inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels && (groups[g, 1] > groups[g, 0])))
            {
                MSBOnTopption.Header = "√ ID MSB On Top";
                LSBOnTopOption.Header = "ID LSB On Top";
                // The copy is needed because reversing in place from groups itself would overwrite
                // entries that the loop still has to read.
                int[] GroupChannelCopy = new int[numberOfelementsInTheGroup[g]];

                for (int i = 0; i < numberOfelementsInTheGroup[g]; i++)
                {
                    GroupChannelCopy[i] = groups[g, i];
                }

                for (int i = 0; i < numberOfelementsInTheGroup[g]; i++)
                {
                    // Element i takes the copy's element from the other end, so [0, 1, 2, 3]
                    // becomes [3, 2, 1, 0], and the highest ID ends up first.
                    groups[g, i] = GroupChannelCopy[numberOfelementsInTheGroup[g] - 1 - i];
                   
                }

                // Closing and then reopening the group rebuilds its member rows in the new channel
                // order.
                closeGroupInTheListBoxes(g);
                openGroupInTheListBoxes(g);
                
            }

        }

        private void LSBOnTopOption_Click(object sender, RoutedEventArgs e)
        {
            int g = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);

            // This is the mirror of the MSB handler. It runs only when the first entry is greater
            // than the second, so a group that is already ascending is left as it is.
            if ((listBoxSelectionIndex + 1 < numberOfItemsInTheListBox) && (numberOfelementsInTheGroup[g] > 1) && ((inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1)) != maxNumberOfChannels) 
                && (inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels && (groups[g, 1] < groups[g, 0])))
            {
                MSBOnTopption.Header = "ID MSB On Top";
                LSBOnTopOption.Header = "√  ID LSB On Top";
                int[] GroupChannelCopy = new int[numberOfelementsInTheGroup[g]];

                for (int i = 0; i < numberOfelementsInTheGroup[g]; i++)
                {
                    GroupChannelCopy[i] = groups[g, i];
                }

                for (int i = 0; i < numberOfelementsInTheGroup[g]; i++)
                {
                    // With the same reversal, [3, 2, 1, 0] becomes [0, 1, 2, 3].
                    groups[g, i] = GroupChannelCopy[numberOfelementsInTheGroup[g] - 1 - i];

                }

                closeGroupInTheListBoxes(g);
                openGroupInTheListBoxes(g);
            }
        }

        private void twosComplimentOption_Click(object sender, RoutedEventArgs e)
        {
            int g = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);

            // This flag toggles on each click and is separate from the seven format flags, which
            // the format handlers never clear.
            isGroupDisplayedIn2sComplementFormat[g] = !isGroupDisplayedIn2sComplementFormat[g];

            getSetUp();
        }

        private void MSBMSBption_Click(object sender, RoutedEventArgs e)
        {
            int g = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);

            // This is a per-group flag, which this handler and MSBLSBOption_Click set to opposite
            // values. getSetUp applies it.
            isMsbMsb[g] = true;


            getSetUp();

        }

        private void MSBLSBOption_Click(object sender, RoutedEventArgs e)
        {
            int g = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);

            isMsbMsb[g] = false;

            getSetUp();
        }
        private void mainGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A pending rename is committed first, so a click anywhere on the grid ends
                // editing.
                if (!isRenameDone)
                {
                    getRename();
                }

                chOptionMenu.Visibility = Visibility.Hidden;
                dataFormatMenu.Visibility = Visibility.Hidden;
                columnMenu.Visibility = Visibility.Hidden;
                removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
                // Setting Topmost and then clearing it raises the window above others without
                // leaving it pinned on top.
                Topmost = true;
                Topmost = false;

                // The dim highlight of the previously selected row is cleared. A value of -1 means
                // there was no earlier selection.
                if (previousListBoxSelectionIndex > -1) { dimColorChange[previousListBoxSelectionIndex] = false; }


                if (ColorPicker.coloringIsDone)
                {
                    clearScreen();
                }

            }
            catch { }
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
        /// Only one of the three side windows is meant to be open at a time. This sets close flags
        /// for the protocol and signal windows, shows a new group window and redraws. If the group
        /// window is already open, it only sets the bring-to-front flag.
        /// </summary>
        private void makeGroupWindow()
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
                logicAnalyzergroupWindow gW = new logicAnalyzergroupWindow();
                gW.Show();
                groupWindowIsAdded = true;
                getSetUp();

            }

            else
            {
                bringGroupWindowToFront = true;
            }

        }

        /// <summary>
        /// Same scheme as makeGroupWindow, with the protocol window as the one that stays open.
        /// </summary>
        private void makeProtocolWindow()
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
                logicAnalyzerProtocols pW = new logicAnalyzerProtocols();
                pW.Show();
                protocolWindowIsAdded = true;
                getSetUp();

            }

            else
            {
                bringProtocolWindowToFront = true;
            }

        }

        /// <summary>
        /// Same scheme again, with the signal window as the one that stays open.
        /// </summary>
        private void makeSignalWindow()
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
                logicAnalyzerSignalWindow sW = new logicAnalyzerSignalWindow();
                sW.Show();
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
        /// Clears every display state: no channel or group is shown or pending add or remove, and
        /// each list position maps back to itself with the default height.
        /// </summary>
        private void removeAll()
        {
            for (int i = 0; i < maxNumberOfChannels; i++)
            {
                addSignal[i] = false;
                removeSignal[i] = false;
                isTheChannelDisplayed[i] = false;
            }

            for (int h = 0; h < maxNumberOfGroups; h++)
            {
                removeGroup[h] = false;
                addGroup[h] = false;
                isTheGroupDisPlayed[h] = false;
            }

            // Each position maps to its own index, so position o again points to entry o, with
            // nothing moved and nothing dimmed.
            for (int o = 0; o < maxNumberOfItemsInTheListBox; o++)
            {
                inThisPositionIs[o] = o;
                itemSize[o] = defaultListBoxHeight;
                dimColorChange[o] = false;
            }


            // A value of -1 means no move is in progress and no row is selected. The handlers that
            // compute a group from listBoxSelectionIndex depend on a later selection.
            indexOfChannelToBeMoved = -1;
            indexOfDestinationOfChannelToBeMoved = -1;
            listBoxSelectionIndex = -1;
            numberOfItemsInTheListBox = 0;

            removeListBoxItems();
            resetListBoxesOffset();
            // This flag tells the group and signal windows that the display set changed.
            updategroupAndSignalWindowsForAChange = true;
        }

        private void menuSignalColumnOnly_Click(object sender, RoutedEventArgs e)
        {
            // This turns off all seven optional column flags, so only the signal column remains
            // after getSetUp.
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

        private void menuExpandAll_Click(object sender, RoutedEventArgs e)
        {
            //  this method will expand all groups to individuals

            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                // A remainder equal to maxNumberOfChannels marks a group heading row, and the
                // quotient is the group index.
                if ((inThisPositionIs[i] % (maxNumberOfChannels + 1)) == maxNumberOfChannels)
                {
                    int k = inThisPositionIs[i] / (maxNumberOfChannels + 1);

                    // A heading is treated as collapsed when it is the last row, or when the next
                    // row is a plain channel (below maxNumberOfChannels) or another heading. Only
                    // then is the group opened.
                    if (i + 1 == numberOfItemsInTheListBox || inThisPositionIs[i + 1] < maxNumberOfChannels || (inThisPositionIs[i + 1] % (maxNumberOfChannels + 1)) == maxNumberOfChannels)
                    {
                        // The selection is pointed at the heading before the group is opened. The
                        // loop condition reads numberOfItemsInTheListBox on every pass, so it sees
                        // the current count.
                        listBoxSelectionIndex = i;
                        openGroupInTheListBoxes(k);
                    }

                }


            }

        }

        private void menuCollapseAll_Click(object sender, RoutedEventArgs e)
        {
            //  this method will collapse all expanded groups

            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                if ((inThisPositionIs[i] % (maxNumberOfChannels + 1)) == maxNumberOfChannels)
                {
                    int k = inThisPositionIs[i] / (maxNumberOfChannels + 1);

                    // The reverse test: a heading followed by a member row (above
                    // maxNumberOfChannels and not a heading) is expanded, so it is closed.
                    if (i + 1 != numberOfItemsInTheListBox && inThisPositionIs[i + 1] > maxNumberOfChannels && (inThisPositionIs[i + 1] % (maxNumberOfChannels + 1)) != maxNumberOfChannels)
                    {
                        listBoxSelectionIndex = i;
                        closeGroupInTheListBoxes(k);
                    }

                }

            }

        }

        private void columnMenu_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void columnMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            // The column menu hides as soon as the pointer leaves it.
            columnMenu.Visibility = Visibility.Hidden;
        }

        private void menuChID_Click(object sender, RoutedEventArgs e)
        {
            // Adding any extra column clears signalColumnOnly, so the view is no longer limited to
            // the signal column.
            signalColumnOnly = false;
            chIdColumnAdded = true;
            getSetUp();
        }

        private void menuMarker1_Click(object sender, RoutedEventArgs e)
        {
            // addMarkers is shared by both marker columns, so adding either column turns the
            // marker pair on.
            addMarkers = true;
            v1ColumnIsAdded = true;
            signalColumnOnly = false;
            getSetUp();
        }

        private void menuMarker2_Click(object sender, RoutedEventArgs e)
        {
            addMarkers = true;
            v2ColumnIsAdded = true;
            signalColumnOnly = false;
            getSetUp();
        }

        private void menuChStatus_Click(object sender, RoutedEventArgs e)
        {
            signalColumnOnly = false;
            chStatusColumnAdded = true;
            getSetUp();
        }

        private void menuEdge_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void menuPatternA_Click(object sender, RoutedEventArgs e)
        {
            signalColumnOnly = false;
            triggerPatternAColumnAdded = true;
            getSetUp();
        }

        private void menuPatternB_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void goToTrigger_Click(object sender, RoutedEventArgs e)
        {
            // This makes sure the trigger marker is shown before the view is centred on it.
            if (!addTriggerMarker)
            {
                addTriggerMarker = true;
      
            }
            getSetUp();
            // This centres the window on the trigger point. A pre-trigger fill of 1000 with a span
            // of 400 gives an offset of 800, so samples 800 to 1200 are shown. A fill of 100 gives
            // -100, which is clamped to 0.
            memoryOffset = memoryPreTriggerFill - (memorySpan / 2);
            if (memoryOffset < 0) { memoryOffset = 0; }
            getLabels();

        }

        private void menuTriggerEdgeA_Click(object sender, RoutedEventArgs e)
        {
            signalColumnOnly = false;
            triggerPatternEdgeAColumnAdded = true;
            getSetUp();
        }

        private void menuTriggerEdgeB_Click(object sender, RoutedEventArgs e)
        {
            
        }
       
        private void buttonSamplesOrTime_Click(object sender, RoutedEventArgs e)
        {
            // This flips between showing time and showing sample counts. The two menu handlers
            // further down set the choice explicitly instead.
            showTime = !showTime;

            getSetUp();
        }

        private void labelClockChannelHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // columnSelection tells removeTheColumn_Click which column to remove. The codes are 0
            // for channel ID, 2 for status, 3 for pattern A and 4 for edge A.
            columnSelection = 0;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            // The position is taken relative to the window's root. The -44 and -14 offsets, plus
            // the +10 below, place the menu near the pointer. mousePositionY is stored in a field,
            // while X is local.
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;

            removeAndAddColumnsMenu.Margin = new Thickness((mousePositionX + 10), mousePositionY, 0, 0);
           
        }

        private void labelClockStatusHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            columnSelection = 2;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;


            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        private void labelClockTriggerPatternAHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            columnSelection = 3;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;


            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        private void labelClockTriggerPatternEdgeAHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            columnSelection = 4;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;


            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }


        private void labelClockValueAtRefHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The value columns use codes 5 for the reference marker, 6 for trigger, 7 for T1 and
            // 8 for T2. Each is positioned the same way as the channel heading.
            columnSelection = 5;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;


            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }


        private void labelClockValueAtTriggerHeading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            columnSelection = 6;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;


            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        private void labelClockValueAtT1Heading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            columnSelection = 7;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;


            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        private void labelClockValueAtT2Heading_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            columnSelection = 8;
            removeAndAddColumnsMenu.Visibility = Visibility.Visible;
            mousePositionY = e.GetPosition(null).Y - 44;
            double mousePositionX = e.GetPosition(null).X - 14;


            removeAndAddColumnsMenu.Margin = new Thickness(mousePositionX + 10, mousePositionY, 0, 0);
        }

        private void removeTheColumn_Click(object sender, RoutedEventArgs e)
        {
            switch (columnSelection)
            {
                case 0: chIdColumnAdded = false; break;
                case 2: chStatusColumnAdded = false; break;
                case 3: triggerPatternAColumnAdded = false; break;
                case 4: triggerPatternEdgeAColumnAdded = false; break;
                // Removing the reference column also removes the reference marker line.
                case 5: markerRefColumnIsAdded = false;  addRefMarker = false; break;
                // Both marker cases clear the shared addMarkers flag, so removing either column
                // turns off the marker pair, while the other column's own flag stays set.
                case 7: v1ColumnIsAdded = false; addMarkers = false; break;
                case 8: v2ColumnIsAdded = false; addMarkers = false; break;

                default: break;
            }

            getSetUp();

        }

        private void addExtraColumns_Click(object sender, RoutedEventArgs e)
        {
            // This swaps the add/remove menu for the column menu in the same spot.
            columnMenu.Visibility = Visibility.Visible;
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
        }

        private void removeAndAddColumnsMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
        }

        private void MenuMarkerA_Click(object sender, RoutedEventArgs e)
        {
            addMarkerLine();
        }

        private void addMarkerLine()
        {
            // This adds both the reference column and its marker line, and leaves signal-only
            // mode.
            markerRefColumnIsAdded = true;
            addRefMarker = true;
            signalColumnOnly = false;
            getSetUp();
       
        }

        private void plotterMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            plotterMenu.Visibility = Visibility.Hidden;
        }

        private void menuTrigMarker_Click(object sender, RoutedEventArgs e)
        {
            // This toggles the trigger marker on and off, then redraws.
            if (!addTriggerMarker)
            {
                addTriggerMarker = true;
  
            }
            else
            {
                addTriggerMarker = false;
            }
            getSetUp();
        }

        private void MenuMarkerRef_Click(object sender, RoutedEventArgs e)
        {
            if (!addRefMarker)
            {
                // Turning the reference marker on from here shows the line but clears its column
                // flag. Only addMarkerLine adds the column as well.
                markerRefColumnIsAdded = false;
                addRefMarker = true;

            }
            else
            { 
                addRefMarker = false; 
                // When the marker is turned off, the plotter layout is recomputed before getSetUp.
                getPlotterResizingSetUp();
            }
            getSetUp(); 

        }

        private void menuMarkers1and2_Click(object sender, RoutedEventArgs e)
        {
            // This toggles the marker pair without changing the v1 or v2 column flags.
            if (!addMarkers)
            {
                addMarkers = true;

            }
            else
            {
                addMarkers = false;
            }
            getSetUp(); 
        }

        private void buttonStateWaveform_Click(object sender, RoutedEventArgs e)
        {
            // This switches between the state list and the waveform view. buttonHome_Click does
            // nothing while the state list is shown.
            showStateList = !showStateList;
            getSetUp();
            
        }


        private void button2_Click(object sender, RoutedEventArgs e)
        {
            getPlotterResizingSetUp();
        }

        private void logic_Loaded(object sender, RoutedEventArgs e)
        {
            forSomeReason();
        }

        private void forSomeReason()
        {
            // The first getSetUp builds the layout with marker 1 and its column, and the second
            // builds it without them. The flags end false whatever they held before.
            addMarkers = true;
            v1ColumnIsAdded = true;
            getSetUp();
            addMarkers = false;
            v1ColumnIsAdded = false;
            getSetUp();
        }

        private void menuShowTime_Click(object sender, RoutedEventArgs e)
        {
            showTime = true;

            getSetUp();
        }

        private void menuShowsamples_Click(object sender, RoutedEventArgs e)
        {
            showTime = false;

            getSetUp();
        }

        private void goTTrigger_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as goToTrigger_Click.
            if (!addTriggerMarker)
            {
                addTriggerMarker = true;

            }
            getSetUp();
            memoryOffset = memoryPreTriggerFill - (memorySpan / 2);
            if (memoryOffset < 0) { memoryOffset = 0; }
            getLabels();
        }

        private void goToReference_Click(object sender, RoutedEventArgs e)
        {
            // The reference marker line is turned on without its column. The view moves only
            // through getLabels, with no getSetUp call.
            if (!addRefMarker)
            {
                markerRefColumnIsAdded = false;
                addRefMarker = true;

            }     
            // This centres on the reference line with the same clamp: a line at 300 with a span of
            // 400 gives -100, which becomes 0.
            memoryOffset = memoryLocationOfRefLine - (memorySpan / 2);
            if (memoryOffset < 0) { memoryOffset = 0; }
            getLabels();
        }

        private void buttonGoToThebeginningOfTheMemory_Click(object sender, RoutedEventArgs e)
        {
            memoryOffset = 0;
            getLabels();
        }

        private void buttonGoToTheEndOfTheMemory_Click(object sender, RoutedEventArgs e)
        {
            // This shows the last memorySpan samples. With a memory of 4000 and a span of 400, the
            // offset is 3600.
            memoryOffset = memory - memorySpan;
            getLabels();
        }

        private void buttonHome_Click(object sender, RoutedEventArgs e)
        {
            // This applies only in waveform mode. It resets zoom to 1 and shows the whole memory
            // from sample 0.
            if (!showStateList)
            {
                logicZoomFactor = 1;
                memoryOffset = 0;
                memorySpan = memory;
                getLabels();
            }
        }

        private void buttonAuto_Click(object sender, RoutedEventArgs e)
        {
            getAutoTrigger();
        }

        private void getAutoTrigger()
        {
            if (externalTriggerIsAvailable)// Oscilloscope can be triggered
            {
                // The trigger index is set and four device words are written, in this order,
                // before setScope sends the settings.
                Oscilloscope.trigIndex = 1;
                USBDevice.getThirdWordByteLSB(2, true);
                USBDevice.getFirstWordByteLSB(3, false);
                USBDevice.getFirstWordByteLSB(4, true);
                USBDevice.getThirdWordByteLSB(3, false);
                USBDevice.setScope();
            }

            // The three trigger modes are exclusive, so auto is left as the only mode set. This
            // runs whether or not the device part above ran.
            single = false;
            normal = false;
            auto = true;
            getSetUp();
        }
    }
}
