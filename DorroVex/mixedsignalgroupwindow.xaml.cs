/*
 * Lets the user build named groups of signals from entries 8 to 15 of mixedSignal.channelNames,
 * store each group in the first unbuilt slot of the shared mixedSignal arrays, and pick which
 * built groups are displayed. Each side of the builder is a pair of list boxes, one for channel
 * labels and one for user names, kept row-aligned by the selection and scroll handlers. The window
 * talks to the rest of the program only through mixedSignal fields: it sets request flags such as
 * addGroup, removeGroup and groupIsTakenOutOfTheListBoxes. The update handler, subscribed to
 * timer.refresh until the window closes, polls those flags every tick to close the window, reset
 * the lists or finish deleting a group. Deleting is two-phase: deleteGroup records the slot and
 * sets distruct, and update calls distructTheGroup on a later tick when
 * groupIsTakenOutOfTheListBoxes is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace DorroVex
{    
    /// <summary>
    /// Interaction logic for mixedsignalgroupwindow.xaml
    /// </summary>
    public partial class mixedSignalGroupWindow : Window
    {
        /// <summary>
        /// Count of channels written by the last getTheChannelsInTheGroup call; callers read it
        /// straight after to fill numberOfelementsInTheGroup.
        /// </summary>
        int numberOfElements;
        /// <summary>
        /// Maps a row of listBoxAvailableGroups to its slot in the mixedSignal group arrays. Rows
        /// are matched by name, so the map must be rebuilt after rows are added or removed.
        /// </summary>
        int[] groupIndexInTheAvaiableGroupWindow;
        int[] groupIndexInTheAddedGroupWindow;
        /// <summary>
        /// Set by Modify after an existing group is loaded into the builder; the next Modify click
        /// first saves that edit through getGroupName.
        /// </summary>
        bool editMode = false;
        /// <summary>
        /// True while a deletion recorded by deleteGroup is waiting for update to run
        /// distructTheGroup.
        /// </summary>
        bool distruct = false;
        /// <summary>
        /// Slot of the group that deleteGroup marked; update clears this slot later.
        /// </summary>
        int groupIndexToBeDistructed;
        /// <summary>
        /// Lets update fill the default group name only on its first tick.
        /// </summary>
        bool isTheNameTextBoxFilled = false;

        public mixedSignalGroupWindow()
        {
            InitializeComponent();
            borderTitleBar.Background = Menu.titleBackgroundBrush;

            // Clearing the flag here keeps update from closing this new window on its first tick.
            if (mixedSignal.resetAndCloseGroupWindow)
            {
                while (listBoxAvailableGroups.Items.Count > 0)
                {
                    listBoxAvailableGroups.Items.RemoveAt(0);
                }
                while (listBoxAddedGroups.Items.Count > 0)
                {
                    listBoxAddedGroups.Items.RemoveAt(0);
                }

                mixedSignal.resetAndCloseGroupWindow = false;
            }
  
            // Sized to maxNumberOfGroups, while most loops below only visit slots 0 to
            // maxNumberOfGroups - 2.
            groupIndexInTheAvaiableGroupWindow = new int[mixedSignal.maxNumberOfGroups];
            groupIndexInTheAddedGroupWindow = new int[mixedSignal.maxNumberOfGroups];
   
            buttonDeleteSignal.Background = paint.getUtilityBrush();
            buttonAddSignal.Background = paint.getUtilityBrush();
            buttonCancel.Background = paint.getOnBrush();
            buttonClear.Background = paint.getUtilityBrush();
            buttonReverseOrder.Background = paint.getUtilityBrush();
            buttonAddGroups.Background = paint.getUtilityBrush();
            buttonRemoveGroups.Background = paint.getUtilityBrush();
            buttonCreateGroup.Background = paint.getUtilityBrush();
            buttonModifyGroup.Background = paint.getUtilityBrush();
            buttonDeletegroup.Background = paint.getUtilityBrush();

            // The selected ListBoxItem gets a green background and white text, since the SystemColors keys are replaced.
            listBoxChannels.Resources.Add(System.Windows.SystemColors.ControlBrushKey, new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 127, 219, 20)));
            listBoxChannels.Resources.Add(System.Windows.SystemColors.ControlTextBrushKey, System.Windows.Media.Brushes.White);

            // The selected ListBoxItem gets a green background and white text, since the SystemColors keys are replaced.
            listBoxChannelsInTheGroup.Resources.Add(System.Windows.SystemColors.ControlBrushKey, new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 127, 219, 20)));
            listBoxChannelsInTheGroup.Resources.Add(System.Windows.SystemColors.ControlTextBrushKey, System.Windows.Media.Brushes.White);

            fillSignalNames();
            fillGroupNamesInTheAvailablegroupListBox();
            fillGroupNamesInTheAvddgroupListBox();
            // The handler is removed when the window closes, so a closed window stops reacting to
            // ticks.
            timer.refresh += new EventHandler(update);
            this.Loaded += (sender, e) =>
                {
                    Window wnd = Window.GetWindow(this);
                    if (wnd != null)
                        wnd.Closed += (sender2, e2) => { timer.refresh -= update; };
                };
        }

        /// <summary>
        /// Puts the first default name not yet used by slots 0 to maxNumberOfGroups - 2 into the
        /// name box. Example: if defaultGroupNames starts "G1", "G2", "G3" and groupNames holds
        /// "G1" and "G2", the result is "G3". If every default name is taken, i runs past the end
        /// of defaultGroupNames and the indexing throws; the callers catch this.
        /// </summary>
        private void writeNamesInTheGroupNameTextBox()
        {
            int i = 0;
            // The while body runs once because of the break below; the loop bound on i is checked
            // only on entry.
            while (i < mixedSignal.maxNumberOfGroups - 1)
            {
                for (int j = 0; j < mixedSignal.maxNumberOfGroups - 1; j++)
                {
                    if (mixedSignal.defaultGroupNames[i] == mixedSignal.groupNames[j])
                    {
                        // On a match the scan restarts from slot 0 (j++ turns -1 into 0) for the
                        // next default name, so a name matching an earlier slot is still caught.
                        j = -1;
                        i++;
                    }
                }
                break;
            }
            textBoxGroupName.Text = mixedSignal.defaultGroupNames[i];
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            saveAndClose();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            saveAndClose();
        }
        /// <summary>
        /// Runs from Cancel, the X button and the Closed event. It saves the builder contents as a
        /// new group when the name is non-empty and unused and at least one channel is in the
        /// group, and otherwise closes without saving or showing any message.
        /// </summary>
        private void saveAndClose()
        {
            string name;
            bool flag;
            flag = false;
            try
            {
                name = textBoxGroupName.Text;

                // flag set to true means "do not save"; each of the three checks can set it.
                if (name == "") flag = true;

                // Only slots 0 to maxNumberOfGroups - 2 are compared, and channel names are not
                // checked here.
                for (int i = 0; i < mixedSignal.maxNumberOfGroups - 1; i++)
                {
                    if (name == mixedSignal.groupNames[i])
                    {
                        flag = true;
                        break;
                    }
                }

                if (listBoxChannelsInTheGroup.Items.Count < 1)
                {
                    flag = true;
                }

                if (!flag)
                {
                    int groupNumber = 0;
                    int selectedIndex = 0;
                    selectedIndex = 0;

                    // Picks the first slot whose isTheGroupBuilt is false. Example: built flags
                    // true, true, false give slot 2. If all checked slots are built, the index
                    // stops at maxNumberOfGroups - 1.
                    while (selectedIndex < (mixedSignal.maxNumberOfGroups - 1))
                    {
                        if (mixedSignal.isTheGroupBuilt[selectedIndex] == false) break;
                        selectedIndex++;
                    }

                    groupNumber = selectedIndex;

                    // This call must come before numberOfElements is read below, since it sets
                    // that field.
                    getTheChannelsInTheGroup(selectedIndex);
                    mixedSignal.groupNames[groupNumber] = name;
                    mixedSignal.isTheGroupBuilt[groupNumber] = true;
                    mixedSignal.numberOfBuiltGroups += 1;
                    mixedSignal.numberOfelementsInTheGroup[groupNumber] = numberOfElements;

                    listBoxAvailableGroups.Items.Add(mixedSignal.groupNames[(groupNumber)]);

                    editMode = false;
                }
            }
            catch (Exception)
            {
                mixedSignal.groupWindowIsAdded = false;
                this.Close();
            }

            mixedSignal.groupWindowIsAdded = false;
            this.Close();
        }

        /// <summary>
        /// Keeps the name row selected on the same index as the channel row; setting an unchanged
        /// index raises no further event, so the two handlers do not loop.
        /// </summary>
        private void listBoxChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxName.SelectedIndex = listBoxChannels.SelectedIndex;
        }

        private void listBoxName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxChannels.SelectedIndex = listBoxName.SelectedIndex;
        }

        /// <summary>
        /// Copies the vertical offset from the name list's inner ScrollViewer to the channel
        /// list's, so the paired rows stay lined up.
        /// </summary>
        private void listBoxName_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer scrollViewer1 = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer1.ScrollToVerticalOffset(scrollViewer.VerticalOffset);
        }
        private void listBoxChannels_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer scrollViewer1 = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer1.ScrollToVerticalOffset(scrollViewer.VerticalOffset);
        }
        /// <summary>
        /// Depth-first search of the visual tree for the first element whose runtime type is
        /// exactly type (subclasses do not match); it returns null when none is found.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null)
            {
                return null;
            }
            if (element.GetType() == type)
            {
                return element;
            }
            Visual foundElement = null;
            // Applying the template first creates the template's children, so they can be counted
            // and searched below.
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                {
                    break;
                }
            }
            return foundElement;
        }

        /// <summary>
        /// Moves the selected signal into the group list at a position that keeps the group's
        /// current order. The order counts as ascending when the group has fewer than two items or
        /// when its first channel number is lower than its second.
        /// </summary>
        private void buttonAddSignal_Click(object sender, RoutedEventArgs e)
        {
            bool descendingOrAscending = true;

            if (listBoxChannelsInTheGroup.Items.Count > 1)
            {
                if(int.Parse(Convert.ToString(listBoxChannelsInTheGroup.Items[0]).Replace("CH", "")) < int.Parse(Convert.ToString(listBoxChannelsInTheGroup.Items[1]).Replace("CH", ""))) descendingOrAscending = true;
                else descendingOrAscending = false;
            }

            if (listBoxChannels.SelectedIndex < 0)
            {
                System.Windows.MessageBox.Show("Please select a signal.", this.Title);
                return;
            }

            string buffer = Convert.ToString(listBoxChannels.SelectedItem);
            string buffer1 = buffer.Replace("CH", "");
            int channelNumber = int.Parse(buffer1);
            int bufferedInt = 0;
            int i = 0;

            // Ascending: insert before the first member with a higher number. Example: group CH9,
            // CH11, CH14 and new CH12 stops at CH14, so CH12 goes to index 2.
            if (descendingOrAscending)
            {
                while (listBoxChannelsInTheGroup.Items.Count > i)
                {
                    string a = Convert.ToString(listBoxChannelsInTheGroup.Items[i]).Replace("CH", "");
                    bufferedInt = int.Parse(a);

                    if (bufferedInt > channelNumber) break;

                    i++;
                }
            }
            else
            {
                // Descending: insert before the first member with a lower number. Example: group
                // CH14, CH11, CH9 and new CH12 stops at CH11, so CH12 goes to index 1.
                while (listBoxChannelsInTheGroup.Items.Count > i)
                {
                    string a = Convert.ToString(listBoxChannelsInTheGroup.Items[i]).Replace("CH", "");
                    bufferedInt = int.Parse(a);

                    if (bufferedInt < channelNumber) break;

                    i++;
                }
            }

            // The name goes in at the same index as the channel, so the two group lists stay
            // row-aligned.
            listBoxNameInTheGroup.Items.Insert(i, listBoxName.SelectedItem);
            listBoxChannelsInTheGroup.Items.Insert(i, listBoxChannels.SelectedItem);

            // Removing the selected name clears the linked selections through the SelectionChanged
            // handlers. Restoring oldIndex on the channel list reselects the matching row, so the
            // right channel item is removed next.
            int oldIndex = listBoxChannels.SelectedIndex;
            listBoxName.Items.Remove(listBoxName.SelectedItem);
            listBoxChannels.SelectedIndex = oldIndex;
            listBoxChannels.Items.Remove(listBoxChannels.SelectedItem);
        }

        /// <summary>
        /// Returns the selected group member to the available lists. The insert index is found the
        /// same way as in the ascending case of buttonAddSignal, so the available list stays sorted
        /// by channel number.
        /// </summary>
        private void buttonDeleteSignal_Click(object sender, RoutedEventArgs e)
        {
            if (listBoxChannelsInTheGroup.SelectedIndex < 0)
            {
                System.Windows.MessageBox.Show("Please select a signal.", this.Title);
                return;
            }
            string buffer = Convert.ToString(listBoxChannelsInTheGroup.SelectedItem).Replace("CH", "");
            int channelNumber = int.Parse(buffer);
            int bufferedInt = 0;
            int i = 0;
            while (listBoxChannels.Items.Count > i)
            {
                string a = Convert.ToString(listBoxChannels.Items[i]).Replace("CH", "");
                bufferedInt = int.Parse(a);

                if (bufferedInt > channelNumber) break;

                i++;
            }

            listBoxName.Items.Insert(i, listBoxNameInTheGroup.SelectedItem);
            listBoxChannels.Items.Insert(i, listBoxChannelsInTheGroup.SelectedItem);
            // Same reselect step as in buttonAddSignal: the saved index lets the matching channel
            // row be removed after the name removal cleared the selection.
            int oldColorIndex = listBoxChannelsInTheGroup.SelectedIndex;
            listBoxNameInTheGroup.Items.Remove(listBoxNameInTheGroup.SelectedItem);
            listBoxChannelsInTheGroup.SelectedIndex = oldColorIndex;
            listBoxChannelsInTheGroup.Items.Remove(listBoxChannelsInTheGroup.SelectedItem);

        }
        /// <summary>
        /// Writes each member's zero-based channel number, in list order, into row groupNumber of
        /// mixedSignal.groups. Example: members CH9 and CH12 store 8 and 11. buttonModifyGroup
        /// reads these back through channelNames[index].
        /// </summary>
        private void getTheChannelsInTheGroup(int groupNumber)
        {
            numberOfElements = listBoxChannelsInTheGroup.Items.Count;
            for (int i = 0; i < numberOfElements; i++)
            {
                string buffer = Convert.ToString(listBoxChannelsInTheGroup.Items.GetItemAt(i)).Replace("CH", "");
                int bufferedInt = int.Parse(buffer) - 1; // For example, the item CH1 has the number 0, CH2 has the number 1 and so on...
                mixedSignal.groups[groupNumber, i] = bufferedInt;
            }
        }
        /// <summary>
        /// Refills the available lists with entries 8 to 15 of channelNames and
        /// modifiedChannelNames, in index order. The other methods rely on that ascending order
        /// when they insert returned channels.
        /// </summary>
        private void fillSignalNames()
        {
            while (listBoxChannels.Items.Count > 0)
            {
                listBoxChannels.Items.RemoveAt(0);
            }
            while (listBoxName.Items.Count > 0)
            {
                listBoxName.Items.RemoveAt(0);
            }
            for (int i = 8; i < 16; i++)
            {
                listBoxChannels.Items.Add(mixedSignal.channelNames[i]);
                listBoxName.Items.Add(mixedSignal.modifiedChannelNames[i]);
            }
        }
        private void clearSelection()
        {
            for (int i = 0; i < (mixedSignal.maxNumberOfGroups - 1); i++)
            {
                listBoxChannelsInTheGroup.Items.RemoveAt(i);
                listBoxNameInTheGroup.Items.RemoveAt(i);
            }
        }

        /// <summary>
        /// Lists built slots that are not protocol groups, then rebuilds the row-to-slot map for
        /// that list.
        /// </summary>
        private void fillGroupNamesInTheAvailablegroupListBox()
        {
            for (int i = 0; i < mixedSignal.maxNumberOfGroups - 1; i++)
            {
                if (mixedSignal.isTheGroupBuilt[i] & !mixedSignal.isTheGroupAProtocol[i])
                {
                    listBoxAvailableGroups.Items.Add(mixedSignal.groupNames[i]);
                }
            }

            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
        }
        /// <summary>
        /// Lists displayed slots that are not protocol groups, then rebuilds the row-to-slot map
        /// for the added list.
        /// </summary>
        private void fillGroupNamesInTheAvddgroupListBox()
        {
            for (int i = 0; i < mixedSignal.maxNumberOfGroups - 1; i++)
            {
                if (mixedSignal.isTheGroupDisPlayed[i] & !mixedSignal.isTheGroupAProtocol[i])
                {
                    listBoxAddedGroups.Items.Add(mixedSignal.groupNames[i]);
                }
            }

            getTheIndexOfTheGroupsInTheAddedGroupListBox();
        }

        private void listBoxNameInTheGroup_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetDescendantByType(listBoxNameInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer scrollViewer1 = GetDescendantByType(listBoxChannelsInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer1.ScrollToVerticalOffset(scrollViewer.VerticalOffset);
        }

        private void listBoxChannelsInTheGroup_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetDescendantByType(listBoxChannelsInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer scrollViewer1 = GetDescendantByType(listBoxNameInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer1.ScrollToVerticalOffset(scrollViewer.VerticalOffset);
        }

        private void listBoxChannelsInTheGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxNameInTheGroup.SelectedIndex = listBoxChannelsInTheGroup.SelectedIndex;
        }

        private void listBoxNameInTheGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxChannelsInTheGroup.SelectedIndex = listBoxNameInTheGroup.SelectedIndex;
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            clear();
        }
        private void clear()
        {
            fillSignalNames();

            while (listBoxChannelsInTheGroup.Items.Count > 0)
            {
                listBoxChannelsInTheGroup.Items.RemoveAt(0);
            }
            while (listBoxNameInTheGroup.Items.Count > 0)
            {
                listBoxNameInTheGroup.Items.RemoveAt(0);
            }
        }

        /// <summary>
        /// Validates the name box and, on success, stores the builder contents as a new group,
        /// lists it, suggests the next default name and empties the builder. Each failure shows a
        /// message and leaves everything unchanged; any exception inside ends in the "valid name"
        /// message.
        /// </summary>
        private void getGroupName()
        {
            try
            {
                string name = textBoxGroupName.Text;

                if (name == "")
                {
                    System.Windows.MessageBox.Show("This group does not have a name. Please enter a valid name.", this.Title);
                }
                else
                {
                    // If a name has already been used for another group, this flag will turn to true.
                    // This is to prevent the ussage of a same group name.
                    bool isTheGroupNameUsedAlready = false;

                    // Checks all maxNumberOfGroups slots here, so the last slot is compared too.
                    for (int i = 0; i < mixedSignal.maxNumberOfGroups; i++)
                    {
                        if (name == mixedSignal.groupNames[i]) // If a group has the same name as the given name.
                        {
                            isTheGroupNameUsedAlready = true;
                            break;
                        }

                    }

                    // A group may not share a name with any channel's user name either.
                    for (int i = 0; i < mixedSignal.modifiedChannelNames.Length; i++)
                    {
                        if (name == mixedSignal.modifiedChannelNames[i]) // If a channel has the same name as the given name.
                        {
                            isTheGroupNameUsedAlready = true;
                            break;
                        }

                    }

                    // This is to prevent the ussage of a same group name.
                    if (!isTheGroupNameUsedAlready)
                    {
                        // If one or more signals are in the group.
                        if (listBoxChannelsInTheGroup.Items.Count > 0)
                        {
                            int indexOfTheGroup = 0;
                            int selectedIndex = 0;
                            selectedIndex = 0;

                            // Same first-free-slot search as in saveAndClose.
                            while (selectedIndex < (mixedSignal.maxNumberOfGroups - 1))
                            {
                                if (mixedSignal.isTheGroupBuilt[selectedIndex] == false) break;
                                selectedIndex++;
                            }

                            indexOfTheGroup = selectedIndex;

                            getTheChannelsInTheGroup(selectedIndex);
                            mixedSignal.groupNames[indexOfTheGroup] = name;
                            mixedSignal.isTheGroupBuilt[indexOfTheGroup] = true;
                            mixedSignal.numberOfBuiltGroups += 1;
                            mixedSignal.numberOfelementsInTheGroup[indexOfTheGroup] = numberOfElements;

                            listBoxAvailableGroups.Items.Add(mixedSignal.groupNames[(indexOfTheGroup)]);
                            // The map is rebuilt so the new row resolves to its slot for a later
                            // Modify or Delete.
                            getTheIndexOfTheGroupsInTheAvailableGroupListBox();

                            // A throw here means no default name is left, which is reported as the
                            // group limit.
                            try
                            {
                                writeNamesInTheGroupNameTextBox();
                            }
                            catch
                            {
                                System.Windows.MessageBox.Show("You have reached the maximum number of groups.", this.Title);
                                textBoxGroupName.Text = "";
                            }

                            // Empties the builder and returns all eight signals to the available
                            // lists, ready for the next group.
                            clear();
                            editMode = false;
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("There are no elements in the group.", this.Title);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("The name '" + name + "' is used for another group. Please enter a different name.", this.Title);
                    }
                }
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Please enter a valid name.", this.Title);
            }
        }
        /// <summary>
        /// For each row of listBoxAvailableGroups, stores the first slot in 0 to maxNumberOfGroups
        /// - 2 whose name equals the row text. Example: rows "A" and "C" with groupNames "A", "B",
        /// "C" give the map 0, 2. A row with no matching name keeps its old entry, so the map is
        /// only right while group names are unique.
        /// </summary>
        private void getTheIndexOfTheGroupsInTheAvailableGroupListBox()
        {
            for (int i = 0; i < listBoxAvailableGroups.Items.Count; i++)
            {
                for (int j = 0; j < mixedSignal.maxNumberOfGroups - 1; j++)
                {
                    if (Convert.ToString(listBoxAvailableGroups.Items[i]) == mixedSignal.groupNames[j])
                    {
                        groupIndexInTheAvaiableGroupWindow[i] = j;
                        break;
                    }
                }
            }
        }

        private void getTheIndexOfTheGroupsInTheAddedGroupListBox()
        {
            for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
            {
                for (int j = 0; j < mixedSignal.maxNumberOfGroups - 1; j++)
                {
                    if (Convert.ToString(listBoxAddedGroups.Items[i]) == mixedSignal.groupNames[j])
                    {
                        groupIndexInTheAddedGroupWindow[i] = j;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the selected built group for display: it sets groupIndexToBeAdded, addGroup and
        /// isTheGroupDisPlayed for its slot, then lists it as added. A group already in the added
        /// list is refused.
        /// </summary>
        private void buttonAddGroups_Click(object sender, RoutedEventArgs e)
        {
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
            if (listBoxAvailableGroups.SelectedIndex < 0)
            {
                System.Windows.MessageBox.Show("Please select a group.", this.Title);
                return;
            }
            string groupName = Convert.ToString(listBoxAvailableGroups.Items[listBoxAvailableGroups.SelectedIndex]);
            bool isTheGroupAlreadyAdded = false;
            // The loop has no break, so it scans the whole added list.
            for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
            {
                if (groupName == Convert.ToString(listBoxAddedGroups.Items[i])) isTheGroupAlreadyAdded = true;
            }

            if (!isTheGroupAlreadyAdded)
            {
                // The slot is found by name over all maxNumberOfGroups entries; if no name
                // matches, no flags are set but the row is still added.
                for (int i = 0; i < mixedSignal.maxNumberOfGroups; i++)
                {
                    if (groupName == mixedSignal.groupNames[i])
                    {
                        mixedSignal.groupIndexToBeAdded = i;
                        mixedSignal.addGroup[mixedSignal.groupIndexToBeAdded] = true;
                        mixedSignal.isTheGroupDisPlayed[i] = true;
                        break;
                    }
                }
                listBoxAddedGroups.Items.Add(groupName);
            }
            else
            {
                System.Windows.MessageBox.Show("Group '" + groupName + "' is already displayed", "Groups...");
            }
        }

        private void buttonRemoveGroups_Click(object sender, RoutedEventArgs e)
        {
            remove();
        }
        /// <summary>
        /// Takes the selected row out of the added list. It sets removeGroup and
        /// groupIndexToBeRemoved for the rest of the program and clears isTheGroupDisPlayed for
        /// that slot.
        /// </summary>
        private void remove()
        {
            if (listBoxAddedGroups.SelectedIndex < 0)
            {
                System.Windows.MessageBox.Show("Please select a group.", this.Title);
                return;
            }

            // The slot must be read through the fresh map before RemoveAt below shifts the rows.
            getTheIndexOfTheGroupsInTheAddedGroupListBox();
            mixedSignal.groupIndexToBeRemoved = groupIndexInTheAddedGroupWindow[listBoxAddedGroups.SelectedIndex];
            mixedSignal.removeGroup[mixedSignal.groupIndexToBeRemoved] = true;
            listBoxAddedGroups.Items.RemoveAt(listBoxAddedGroups.SelectedIndex);
            mixedSignal.isTheGroupDisPlayed[mixedSignal.groupIndexToBeRemoved] = false;
        }


        private void textBoxGroupName_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Key key;
            key = e.Key;
        }

        /// <summary>
        /// Reverses both group lists in place: it appends the items in reverse, then removes the
        /// originals. Items.Remove deletes the first equal item, which is the original. Example:
        /// CH9, CH10, CH11 becomes CH9, CH10, CH11, CH11, CH10, CH9 and then CH11, CH10, CH9. After
        /// this, buttonAddSignal sees the group as descending.
        /// </summary>
        private void buttonReverseOrder_Click(object sender, RoutedEventArgs e)
        {
            int numberOfElements = listBoxChannelsInTheGroup.Items.Count;
            for (int i = 0; i < numberOfElements; i++)
            {
                listBoxChannelsInTheGroup.Items.Add(listBoxChannelsInTheGroup.Items[numberOfElements - 1 - i]);
                listBoxNameInTheGroup.Items.Add(listBoxNameInTheGroup.Items[numberOfElements - 1 - i]);
            }
            for (int i = 0; i < numberOfElements; i++)
            {
                listBoxChannelsInTheGroup.Items.Remove(listBoxChannelsInTheGroup.Items[i]);
                listBoxNameInTheGroup.Items.Remove(listBoxNameInTheGroup.Items[i]);
            }
        }

        /// <summary>
        /// At most maxNumberOfGroups - 1 groups can be built, which matches the slot range the
        /// other loops use.
        /// </summary>
        private void buttonCreateGroup_Click(object sender, RoutedEventArgs e)
        {            
            if (mixedSignal.numberOfBuiltGroups == (mixedSignal.maxNumberOfGroups - 1))
            {
                System.Windows.MessageBox.Show("You have reached the maximum number of groups.", this.Title);
                return;
            }

            getGroupName();
        }
        /// <summary>
        /// Loads the selected group into the builder for editing and marks its old slot for
        /// deletion. Saving happens later through Create, another Modify or closing the window.
        /// </summary>
        private void buttonModifyGroup_Click(object sender, RoutedEventArgs e)
        {
            int indexOfTheGroup;
            if (listBoxAvailableGroups.SelectedIndex < 0)
            {
                System.Windows.MessageBox.Show("Please select a group.", this.Title);
                return;
            }

            // A group already being edited is saved first, so its channels are not lost when the
            // builder is cleared below.
            if (editMode) getGroupName();

            clear();
            // The index map is rebuilt first, so it follows the current available list.
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
            indexOfTheGroup = groupIndexInTheAvaiableGroupWindow[listBoxAvailableGroups.SelectedIndex];
            textBoxGroupName.Text = mixedSignal.groupNames[indexOfTheGroup];
            

            // Each stored zero-based index is turned back into its channel label. The same row is
            // removed from both available lists, so they stay aligned, and the label is appended
            // to the builder in the stored order.
            for (int i = 0; i < mixedSignal.numberOfelementsInTheGroup[indexOfTheGroup]; i++)
            {
                int index = mixedSignal.groups[indexOfTheGroup, i]; // The value that is stored in the group array is 1 less than the number in the CH Name.
                string c = mixedSignal.channelNames[index];

                for (int count = 0; count < listBoxChannels.Items.Count; count++)
                {
                    if (Convert.ToString(listBoxChannels.Items[count]) == c)
                    {
                        listBoxChannels.Items.RemoveAt(count);
                        listBoxName.Items.RemoveAt(count);
                        break;
                    }
                }
                
                listBoxChannelsInTheGroup.Items.Add(mixedSignal.channelNames[index]);
                listBoxNameInTheGroup.Items.Add(mixedSignal.modifiedChannelNames[index]);
            }
            // deleteGroup reads the same selected row, so the old slot is the one recorded for
            // destruction.
            deleteGroup();
            editMode = true;
        }

        private void buttonDeletegroup_Click(object sender, RoutedEventArgs e)
        {
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
            deleteGroup();
        }
        /// <summary>
        /// First phase of a deletion: it records the slot, sets distruct and raises
        /// groupIsTakenOutOfTheListBoxes so update runs distructTheGroup on its next tick.
        /// </summary>
        private void deleteGroup()
        {
            if (listBoxAvailableGroups.SelectedIndex < 0)
            {
                System.Windows.MessageBox.Show("Please select a group.", this.Title);
                return;
            }

            groupIndexToBeDistructed = groupIndexInTheAvaiableGroupWindow[listBoxAvailableGroups.SelectedIndex];
            distruct = true;
            mixedSignal.groupIsTakenOutOfTheListBoxes = true;
            // If the group is also in the added list, the flag is cleared again and the group is
            // removed from display through remove(). The destruction then waits until
            // groupIsTakenOutOfTheListBoxes is set true once more.
            for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
            {
                if (listBoxAddedGroups.Items[i] == listBoxAvailableGroups.SelectedItem)
                {
                    mixedSignal.groupIsTakenOutOfTheListBoxes = false;
                    listBoxAddedGroups.SelectedIndex = i;
                    remove();
                    break;
                }
            }
        }
        /// <summary>
        /// Removes the group's row, then resets the slot to an empty group with the default
        /// display settings. It uses the slot stored by deleteGroup.
        /// </summary>
        private void distructTheGroup()
        {
            int groupIndex = groupIndexToBeDistructed;
            // The row is removed by name, so this must happen before the name is cleared below.
            listBoxAvailableGroups.Items.Remove(mixedSignal.groupNames[groupIndex]);
            mixedSignal.numberOfelementsInTheGroup[groupIndex] = 0;
            mixedSignal.groupNames[groupIndex] = "";
            mixedSignal.isTheGroupBuilt[groupIndex] = false;
            mixedSignal.isGroupDisplayedInAnalogFormat[groupIndex] = false; // This group will not be displayed in the analog format.
            mixedSignal.isGroupDisplayedInHexFormat[groupIndex] = false; // This group will not be displayed in the Hex format.
            mixedSignal.isGroupDisplayedInDecimalFormat[groupIndex] = false; // This group will not be displayed in the Decimal format.
            mixedSignal.isGroupDisplayedIn2sComplementFormat[groupIndex] = false; // This group will not be displayed in the 2s Complement format.
            mixedSignal.isGroupDisplayedInASCIIFormat[groupIndex] = false; // This group will not be displayed in the ASCII format.
            mixedSignal.isGroupDisplayedInOctalFormat[groupIndex] = false; // This group will not be displayed in the Octal format.
            mixedSignal.isGroupDisplayedInHTMLFormat[groupIndex] = false; // This group will not be displayed in the HTML format.
            mixedSignal.isGroupDisplayedInBinaryFormat[groupIndex] = true; // Binary is the default.
            mixedSignal.isMsbMsb[groupIndex] = true; // Decimal will be msb to lsb.
            mixedSignal.numberOfBuiltGroups -= 1;
            // Rows after the removed one have shifted up, so the row-to-slot map is rebuilt.
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
        }

        private void listBoxAvailableGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void listBoxAddedGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// Timer tick handler that acts on the shared mixedSignal flags in a fixed order. A handled
        /// flag is cleared so each request runs once; the checks after a Close in this tick still
        /// run.
        /// </summary>
        public void update(Object o, EventArgs sender)
        {
            // Topmost stays on for a single tick after a bring-to-front request, then drops back
            // on the next tick.
            if (!mixedSignal.bringGroupWindowToFront) { Topmost = false; }
            else { Topmost = true; mixedSignal.bringGroupWindowToFront = false; }

            // Drops the row whose name matches slot groupIndexToBeRemoved from the added list,
            // then clears the request flag.
            if (mixedSignal.aGroupIsRemoved)
            {
                for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
                {
                    string a = Convert.ToString(listBoxAddedGroups.Items[i]);
                    if (mixedSignal.groupNames[mixedSignal.groupIndexToBeRemoved] == a)
                    {
                        listBoxAddedGroups.SelectedIndex = i;
                        listBoxAddedGroups.Items.RemoveAt(i);
                        break;
                    }
                }
                mixedSignal.aGroupIsRemoved = false;
            }

            // Empties both group lists and closes the window; the constructor handles the same
            // flag when a new window is opened.
            if (mixedSignal.resetAndCloseGroupWindow)
            {
                while (listBoxAvailableGroups.Items.Count > 0)
                {
                    listBoxAvailableGroups.Items.RemoveAt(0);
                }
                while (listBoxAddedGroups.Items.Count > 0)
                {
                    listBoxAddedGroups.Items.RemoveAt(0);
                }

                mixedSignal.resetAndCloseGroupWindow = false;
                this.Close();
            }
            // Second phase of a deletion started by deleteGroup; the flag is cleared even when no
            // destruction is pending.
            if (mixedSignal.groupIsTakenOutOfTheListBoxes)
            {
                if (distruct)
                {
                    distructTheGroup();
                    distruct = false;
                }

                mixedSignal.groupIsTakenOutOfTheListBoxes = false;
            }

            // A close request from outside this window.
            if (mixedSignal.closeGroupWindow)
            {
                this.Close();
                mixedSignal.closeGroupWindow = false;
            }

            // Done on the first tick rather than in the constructor. With every default name
            // taken it throws; the box is then left empty, as in getGroupName.
            if (!isTheNameTextBoxFilled)
            {
                try { writeNamesInTheGroupNameTextBox(); } catch { }
                isTheNameTextBoxFilled = true;
            }
        }

        /// <summary>
        /// The X button goes through saveAndClose, so a valid group still in the builder is saved
        /// before closing.
        /// </summary>
        private void closeTheApplication()
        {
            saveAndClose();
        }

        ~mixedSignalGroupWindow()
        {
            GC.Collect();
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            closeTheApplication();
        }

        /// <summary>
        /// DragMove is only called while the left button is down, since WPF requires that state for
        /// a window drag.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
