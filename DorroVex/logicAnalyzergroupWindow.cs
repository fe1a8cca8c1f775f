/*
 * Edits logic analyzer channel groups through static LogicAnalyzer arrays indexed by group slot:
 * names, built and displayed flags, element counts, display formats and a table of zero-based
 * channel indexes. Channels move one at a time between a source pair and a group pair of list
 * boxes, each pair showing channel labels beside user names, kept in step for selection and
 * scrolling. Creating a group fills the first unbuilt slot, while showing, hiding and deleting set
 * LogicAnalyzer flags. A timer handler, update, polls those flags, carries out a delete that
 * deleteGroup recorded, and resets or closes the window.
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
    public partial class logicAnalyzergroupWindow : Window
    {
        /// <summary>
        /// Element count of the group being written, set by getTheChannelsInTheGroup and then
        /// copied into numberOfelementsInTheGroup by its callers.
        /// </summary>
        int numberOfElements;
        /// <summary>
        /// Maps each row of listBoxAvailableGroups to its LogicAnalyzer slot. Entries past the
        /// current row count keep old values, so the map is rebuilt before each read.
        /// </summary>
        int[] groupIndexInTheAvaiableGroupWindow;
        /// <summary>
        /// Maps each row of listBoxAddedGroups to its LogicAnalyzer slot, rebuilt the same way
        /// before use.
        /// </summary>
        int[] groupIndexInTheAddedGroupWindow;
        /// <summary>
        /// True after buttonModifyGroup loads a group into the editor. A second Modify click then
        /// saves the edited group through getGroupName before it loads the next one.
        /// </summary>
        bool editMode;
        /// <summary>
        /// Marks a pending delete. deleteGroup sets it, and update runs distructTheGroup on a later
        /// tick once groupIsTakenOutOfTheListBoxes is true.
        /// </summary>
        bool distruct;
        /// <summary>
        /// Slot captured by deleteGroup at click time, so the delete still hits that slot if the
        /// list selection changes before the next tick.
        /// </summary>
        int groupIndexToBeDistructed;

        public logicAnalyzergroupWindow()
        {
            InitializeComponent();                          
            borderTitleBar.Background = Menu.titleBackgroundBrush;

            // A shared reset request empties both group lists and clears the flag, so update does
            // not repeat the reset and close on its first tick.
            if (LogicAnalyzer.resetAndCloseGroupWindow==true)
            {                
                while (listBoxAvailableGroups.Items.Count > 0)
                {
                    listBoxAvailableGroups.Items.RemoveAt(0);
                }
                while (listBoxAddedGroups.Items.Count > 0)
                {
                    listBoxAddedGroups.Items.RemoveAt(0);
                }
                LogicAnalyzer.resetAndCloseGroupWindow = false;
            }            

            // Both maps are sized to maxNumberOfGroups, one entry per possible list row.
            groupIndexInTheAvaiableGroupWindow = new int[LogicAnalyzer.maxNumberOfGroups];
            groupIndexInTheAddedGroupWindow = new int[LogicAnalyzer.maxNumberOfGroups];
            buttonDeleteSignal.Background = paint.getUtilityBrush();
            buttonAddSignal.Background = paint.getUtilityBrush();
            buttonCancel.Background = paint.getOnBrush();
            buttonClear.Background = paint.getUtilityBrush();
            buttonReverseOrder.Background = paint.getUtilityBrush();
            buttonAddGroups.Background = paint.getUtilityBrush();
            buttonRemoveGroups.Background = paint.getUtilityBrush();
            buttonCreateGroup.Background = paint.getUtilityBrush();
            buttonModifyGroup.Background = paint.getUtilityBrush(); ;
            buttonDeletegroup.Background = paint.getUtilityBrush(); ;
            buttonTransferAll.Background = paint.getUtilityBrush();

            // Replaces the SystemColors control brushes inside these two list boxes with a green
            // fill and white text. The same pair is set on the source and group channel lists.
            listBoxChannels.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(Color.FromArgb(255, 127, 219, 20)));
            listBoxChannels.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.White);
            listBoxChannelsInTheGroup.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(Color.FromArgb(255, 127, 219, 20)));
            listBoxChannelsInTheGroup.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.White);
            // The source lists are filled first. The group lists start empty, and the two
            // group-name lists are built from the slot flags, each of which also rebuilds its
            // index map.
            fillSignalNames();            
            fillGroupNamesInTheAvailablegroupListBox();
            fillGroupNamesInTheAvddgroupListBox();

            // Registers update on the shared refresh timer. The handler is removed when the
            // hosting window closes, so the timer no longer drives a closed window. Removal works
            // with a new delegate because delegates to the same method on the same instance
            // compare equal.
            timer.refresh +=new EventHandler(update); 
            
            
            this.Loaded += (object sender, RoutedEventArgs e) =>
            {
                Window w = Window.GetWindow(this);
                if (w != null)
                    w.Closed += delegate(object sender2, EventArgs e2)
                    {
                        timer.refresh -= new EventHandler(update);

                    };
            };
            
        }

        /// <summary>
        /// Puts the first default name not already used by any group into the name box. On a match
        /// the inner loop sets i to -1 and advances w, so after i++ it rescans from slot 0 with the
        /// next default name. Example: groupNames holds defaultGroupNames[0] and [1], so w ends at
        /// 2 and the box shows defaultGroupNames[2]. The outer while never runs more than once
        /// because of the break.
        /// </summary>
        void writeNamesInTheGroupNameTextBox()
        {
            int w = 0;
            while (w < LogicAnalyzer.maxNumberOfGroups)
            {
                for (int i = 0; i < LogicAnalyzer.maxNumberOfGroups; i++)
                {
                    if (LogicAnalyzer.defaultGroupNames[w] == LogicAnalyzer.groupNames[i])
                    {
                        i = -1;
                        w++;
                    }
                }
                break;
            }
            textBoxGroupName.Text = LogicAnalyzer.defaultGroupNames[w];
            
        }
        
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            
            // Both Cancel and the window's Closed event go through saveAndClose, so a valid
            // pending group is kept either way.
            saveAndClose();            
        }
        private void Window_Closed(object sender, EventArgs e)
        {           
            saveAndClose();
        }

        /// <summary>
        /// Saves the group in the editor without prompts, then closes. It saves only when the name
        /// is non-empty, matches no existing group name and the group list has at least one
        /// channel. Otherwise nothing is written. The group takes the first slot whose
        /// isTheGroupBuilt is false, and the name, built flag, count and available list are updated
        /// as in getGroupName. Any exception still clears groupWindowIsAdded and closes the window.
        /// </summary>
        void saveAndClose()
        {
            bool groupIsAlreadyUsed = false;
            try
            {
                string name = textBoxGroupName.Text;
                if (name == "")
                    groupIsAlreadyUsed = true;
                
                for (int i = 0; i < LogicAnalyzer.maxNumberOfGroups; i++)
                {
                    if (name == LogicAnalyzer.groupNames[i])
                    {
                        groupIsAlreadyUsed = true;
                        break;
                    }
                }
                if (listBoxChannelsInTheGroup.Items.Count <1)
                {
                    groupIsAlreadyUsed = true;
                }
                if (!groupIsAlreadyUsed)
                {
                    int j = 0;
                    for (j = 0; j < LogicAnalyzer.maxNumberOfGroups; j++)
                    {
                        if (LogicAnalyzer.isTheGroupBuilt[j] == false)
                        {
                            break;
                        }
                    }
                    // The channels are written before the name and flags, because
                    // getTheChannelsInTheGroup sets numberOfElements, which is stored at the end.
                    int k = j;
                    getTheChannelsInTheGroup(j);
                    LogicAnalyzer.groupNames[k] = name;
                    LogicAnalyzer.isTheGroupBuilt[k] = true;
                    LogicAnalyzer.numberOfBuiltGroups++;
                    LogicAnalyzer.numberOfelementsInTheGroup[k] = numberOfElements;
                    listBoxAvailableGroups.Items.Add(LogicAnalyzer.groupNames[k]);
                    editMode = false;             
                }

            }
            catch (Exception)
            {
                // groupWindowIsAdded is cleared on both the normal and the exception path before
                // Close.
                LogicAnalyzer.groupWindowIsAdded = false;
                this.Close();
            }            
            LogicAnalyzer.groupWindowIsAdded = false;
            this.Close();

        }

        private void listBoxChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            // The channel list and the name list are parallel rows, so selecting in either selects
            // the same row in the other. A removal that drops the selection to -1 spreads -1 to
            // both lists.
            listBoxName.SelectedIndex = listBoxChannels.SelectedIndex;
        }

        private void listBoxName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {           
            listBoxChannels.SelectedIndex = listBoxName.SelectedIndex;
        }
        private void listBoxName_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Scroll sync finds each list box's internal ScrollViewer and copies the vertical
            // offset from the list that scrolled to its partner, keeping labels beside their
            // names. The reverse handler sets the source list to the same offset again, which ends
            // the feedback.
            ScrollViewer scrollViewer = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer scrollViewer2 = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer2.ScrollToVerticalOffset(scrollViewer.VerticalOffset);
        }
        private void listBoxChannels_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer scrollViewer2 = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewer2.ScrollToVerticalOffset(scrollViewer.VerticalOffset);
        }

        /// <summary>
        /// Depth-first search of the visual tree for the first element whose runtime type equals
        /// type exactly, so subclasses do not match. ApplyTemplate is called on each
        /// FrameworkElement so that templated children exist before they are counted. Returns null
        /// when element is null or nothing matches.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null)
                return null;
            if (element.GetType() == type)
            {
                return element;
            }

            Visual foundElement = null;
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                    break;
            }

            return foundElement;
        }


        private void buttonAddSignal_Click(object sender, RoutedEventArgs e)
        {
            // Works out the group list's current sort direction from its first two rows. A list
            // with 0 or 1 rows counts as ascending. Items are labels like "CH5", parsed by
            // dropping "CH".
            bool reverse = true;
            if (listBoxChannelsInTheGroup.Items.Count > 1)
            {
                int value1 = int.Parse(Convert.ToString(listBoxChannelsInTheGroup.Items[0]).Replace("CH", ""));
                int value2 = int.Parse(Convert.ToString(listBoxChannelsInTheGroup.Items[1]).Replace("CH", ""));
                if (value1 < value2)
                {
                    reverse = true;
                }
                else
                {
                    reverse = false;
                }
            }
            // The selection check comes after the direction check, so a group list whose labels do
            // not parse throws before this prompt appears.
            if (listBoxChannels.SelectedIndex<0)
            {
                MessageBox.Show("Please select a signal.", Title);
                return;
            }
            string name = Convert.ToString(listBoxChannels.SelectedItem);
            string bitNum = name.Replace("CH", "");
            int addThisChannelValue = int.Parse(bitNum);
            int removeValue = 0;                      
            int i = 0;

            // Ascending case: insert before the first channel with a larger number. Example: group
            // CH2, CH5, CH9 and adding CH7 stops at i = 2, giving CH2, CH5, CH7, CH9. When nothing
            // is larger, i ends at Count and the channel is appended.
            if (reverse)
            {
                for (i = 0; i < listBoxChannelsInTheGroup.Items.Count; i++)
                {
                    // identify where to insert
                    string k = Convert.ToString(listBoxChannelsInTheGroup.Items[i]).Replace("CH", "");
                    removeValue = int.Parse(k);
                    if (removeValue > addThisChannelValue)
                    {
                        break;
                    }

                }
            }
            else
            {
                // Descending case: insert before the first channel with a smaller number. Example:
                // CH9, CH5, CH2 and adding CH7 stops at i = 1, giving CH9, CH7, CH5, CH2.
                while (listBoxChannelsInTheGroup.Items.Count > i)
                {
                    // identify where to insert
                    string k = Convert.ToString(listBoxChannelsInTheGroup.Items[i]).Replace("CH", "");
                    removeValue = int.Parse(k);
                    if (removeValue < addThisChannelValue)
                    {
                        break;
                    }
                    i++;
                }
            }
            
            // Both selected items are read before any removal, while they are still selected.
            listBoxNameInTheGroup.Items.Insert(i, listBoxName.SelectedItem);
            listBoxChannelsInTheGroup.Items.Insert(i, listBoxChannels.SelectedItem);
            // Removing the name row drops its selection to -1, and listBoxName_SelectionChanged
            // copies -1 into listBoxChannels. The saved index is restored so SelectedItem still
            // points at the channel to remove.
            int selected = listBoxChannels.SelectedIndex;
            listBoxName.Items.Remove(listBoxName.SelectedItem);
            listBoxChannels.SelectedIndex = selected;
            listBoxChannels.Items.Remove(listBoxChannels.SelectedItem);
        }

        /// <summary>
        /// Moves the selected group channel back to the source lists. The source lists are kept in
        /// ascending channel order.
        /// </summary>
        private void buttonDeleteSignal_Click(object sender, RoutedEventArgs e)
        {
            if (listBoxChannelsInTheGroup.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a signal.", Title);
                return;

            }
            string name = Convert.ToString(listBoxChannelsInTheGroup.SelectedItem).Replace("CH", "");
            int removeThisChannelValue = int.Parse(name);
            int checkValue = 0;
            int i = 0;
            
            // Finds the first source channel with a larger number. Example: source CH1, CH3, CH8
            // and returning CH4 gives i = 2. With no larger channel, i equals Count and the row is
            // appended.
            for (i = 0; listBoxChannels.Items.Count > i; i++)
            {
                // identify where to insert
                string k = Convert.ToString(listBoxChannels.Items[i]).Replace("CH", "");
                checkValue = int.Parse(k);
                if (checkValue > removeThisChannelValue)
                {
                    break;
                }
                
            }          
            listBoxName.Items.Insert(i, listBoxNameInTheGroup.SelectedItem);
            listBoxChannels.Items.Insert(i, listBoxChannelsInTheGroup.SelectedItem);
            // The group lists use the same save-and-restore of the selected index as
            // buttonAddSignal, because removing the name row clears the shared selection.
            int selected = listBoxChannelsInTheGroup.SelectedIndex;
            listBoxNameInTheGroup.Items.Remove(listBoxNameInTheGroup.SelectedItem);
            listBoxChannelsInTheGroup.SelectedIndex = selected;
            listBoxChannelsInTheGroup.Items.Remove(listBoxChannelsInTheGroup.SelectedItem);           
        }

        /// <summary>
        /// Writes the group list's channels into row groupNumber of LogicAnalyzer.groups, in list
        /// order, as zero-based indexes. Example: "CH5" is stored as 4. Also sets numberOfElements
        /// to the row count for the caller.
        /// </summary>
        void getTheChannelsInTheGroup(int groupNumber)
        {
            numberOfElements = listBoxChannelsInTheGroup.Items.Count;
            for (int i = 0; i < numberOfElements; i++)
            {
                string name = Convert.ToString(listBoxChannelsInTheGroup.Items.GetItemAt(i)).Replace("CH", "");
                int value = int.Parse(name) - 1;
                LogicAnalyzer.groups[groupNumber, i] = value;                 
            }
        }

        /// <summary>
        /// Rebuilds the source lists from the shared channelNames and modifiedChannelNames arrays,
        /// starting at 0. In high-speed mode it starts at 8, so indexes 0 to 7 are not offered. The
        /// loop bound is maxNumberOfGroups, and both arrays are read at the same index so the rows
        /// stay paired.
        /// </summary>
        void fillSignalNames()
        {
            while (listBoxChannels.Items.Count > 0)
            {
                listBoxChannels.Items.RemoveAt(0);
            }
            while (listBoxName.Items.Count > 0)
            {
                listBoxName.Items.RemoveAt(0);
            }

            int hsOffset = 0;
            if (LogicAnalyzer.highSpeedMode == true)
            {
                hsOffset = 8;
            }
            for (int i = hsOffset; i < LogicAnalyzer.maxNumberOfGroups; i++)
            {
                listBoxChannels.Items.Add(LogicAnalyzer.channelNames[i]);
                listBoxName.Items.Add(LogicAnalyzer.modifiedChannelNames[i]);
            }
        }

        void clearSelection()
        {
            for (int i = 0; i < LogicAnalyzer.maxNumberOfGroups; i++)
            {
                listBoxChannelsInTheGroup.Items.RemoveAt(i);                
                listBoxNameInTheGroup.Items.RemoveAt(i);
            }
        }
        /// <summary>
        /// Lists every built slot that is not a protocol group, in slot order, then rebuilds the
        /// row-to-slot map for this list.
        /// </summary>
        void fillGroupNamesInTheAvailablegroupListBox()
        {
            for (int i = 0; i < LogicAnalyzer.maxNumberOfGroups; i++)
            {
                if (LogicAnalyzer.isTheGroupBuilt[i] && !LogicAnalyzer.isTheGroupAProtocol[i])
                {
                    listBoxAvailableGroups.Items.Add(LogicAnalyzer.groupNames[i]);
                }
                
            }
            getTheIndexOfTheGroupsInTheAvailableGroupListBox(); 
        }

        /// <summary>
        /// Lists every displayed slot that is not a protocol group, then rebuilds the map for the
        /// added list.
        /// </summary>
        void fillGroupNamesInTheAvddgroupListBox()
        {
            for (int i = 0; i < LogicAnalyzer.maxNumberOfGroups; i++)
            {
                if (LogicAnalyzer.isTheGroupDisPlayed[i] && !LogicAnalyzer.isTheGroupAProtocol[i])
                {
                    listBoxAddedGroups.Items.Add(LogicAnalyzer.groupNames[i]);
                }

            }
            getTheIndexOfTheGroupsInTheAddedGroupListBox();
        }

        private void listBoxNameInTheGroup_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollViewer scrollviewer = GetDescendantByType(listBoxNameInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer scrollviewer2 = GetDescendantByType(listBoxChannelsInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            scrollviewer2.ScrollToVerticalOffset(scrollviewer.VerticalOffset);
        }

        private void listBoxChannelsInTheGroup_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollViewer scrollviewer = GetDescendantByType(listBoxChannelsInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer scrollviewer2 = GetDescendantByType(listBoxNameInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            scrollviewer2.ScrollToVerticalOffset(scrollviewer.VerticalOffset);
        }

        private void listBoxChannelsInTheGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxNameInTheGroup.SelectedIndex = listBoxChannelsInTheGroup.SelectedIndex;
        }

        private void listBoxNameInTheGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxChannelsInTheGroup.SelectedIndex = listBoxNameInTheGroup.SelectedIndex;
        }

        /// <summary>
        /// Resets the editor: all channels go back to the source lists in their original order, and
        /// both group lists are emptied. The name box is left as is.
        /// </summary>
        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            clear();
        }

        void clear()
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
        /// Creates a group from the editor and reports each rejection in a message box. The name
        /// must be non-empty and must not equal any group name or any modified channel name, and
        /// the group must hold at least one channel. The group goes into the first unbuilt slot.
        /// </summary>
        void getGroupName()
        {
            try
            {
                string name = textBoxGroupName.Text;
                if (name == "")
                {
                    MessageBox.Show("This group does not have a name. Please enter a valid name.", Title);
                    return;
                }
                else
                {
                    bool groupIsAlreadyUsed = false;
                    for (int i = 0; i < LogicAnalyzer.maxNumberOfGroups; i++)
                    {
                        if (name == LogicAnalyzer.groupNames[i])
                        {
                            groupIsAlreadyUsed = true;
                            break;
                        }
                    }
                    for (int i = 0; i < LogicAnalyzer.modifiedChannelNames.Length; i++)
                    {
                        if (name == LogicAnalyzer.modifiedChannelNames[i])
                        {
                            groupIsAlreadyUsed = true;
                            break;
                        }
                    }
                    if (!groupIsAlreadyUsed)
                    {

                        if (listBoxChannelsInTheGroup.Items.Count > 0)
                        {
                            int SetIndex = 0;
                            int j = 0;
                            for (j = 0; j < LogicAnalyzer.maxNumberOfGroups; j++)
                            {
                                if (LogicAnalyzer.isTheGroupBuilt[j] == false)
                                {
                                    break;
                                }
                            }
                            // Slot choice example: isTheGroupBuilt false, true, false gives j = 0.
                            // With slots 0 and 1 built and slot 2 free, j = 2.
                            SetIndex = j;
                            getTheChannelsInTheGroup(j);                            
                            LogicAnalyzer.groupNames[SetIndex] = name;
                            LogicAnalyzer.isTheGroupBuilt[SetIndex] = true;
                            LogicAnalyzer.numberOfBuiltGroups++;
                            LogicAnalyzer.numberOfelementsInTheGroup[SetIndex] = numberOfElements;
                            listBoxAvailableGroups.Items.Add(LogicAnalyzer.groupNames[SetIndex]);
                            // The index map is rebuilt right after the new row is added, so later
                            // Modify and Delete clicks map this row to its slot.
                            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
                            try
                            {
                                // Proposes the next unused default name. When every default name
                                // is taken this throws, and the box is emptied after a
                                // maximum-groups message.
                                writeNamesInTheGroupNameTextBox();
                            }
                            catch
                            {
                                MessageBox.Show("You have reached the maximum number of groups.", Title);
                                textBoxGroupName.Text = "";
                            }
                            // The editor is cleared and edit mode ends only on success. On any
                            // rejection the channels stay in the editor.
                            clear();
                            editMode = false;
                            
                        }
                        else
                        {
                            MessageBox.Show("There are no elements in the group.", Title);

                        }
                    }
                    else
                    {
                        MessageBox.Show("The name '" + name + "' is used for another group. Please enter a different name.", Title);
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter a valid name.", Title);

            }
            
        }
        /// <summary>
        /// For each row, finds the first slot whose name equals the row text. Two slots with the
        /// same name both map to the lower slot. A row with no matching slot keeps its old map
        /// entry.
        /// </summary>
        void getTheIndexOfTheGroupsInTheAvailableGroupListBox () 
        {
            for (int i=0; i< listBoxAvailableGroups.Items.Count; i++)
            {
                for (int j = 0; j < LogicAnalyzer.maxNumberOfGroups; j++)
                {
                    if (Convert.ToString(listBoxAvailableGroups.Items[i]) == LogicAnalyzer.groupNames[j])
                    {
                        groupIndexInTheAvaiableGroupWindow[i] = j;
                        break;
                    }
                }
            }
        }

        void getTheIndexOfTheGroupsInTheAddedGroupListBox()
        {
            for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
            {
                for (int j = 0; j < LogicAnalyzer.maxNumberOfGroups; j++)
                {
                    if (Convert.ToString(listBoxAddedGroups.Items[i]) == LogicAnalyzer.groupNames[j])
                    {
                        groupIndexInTheAddedGroupWindow[i] = j;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the selected available group in the added list. The map refresh does not affect
        /// the slot lookup below, which matches by name. A group already in the added list gets a
        /// message instead of a second row.
        /// </summary>
        private void buttonAddGroups_Click(object sender, RoutedEventArgs e)
        {
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
            if (listBoxAvailableGroups.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a group.", Title);
                return;
            }
            string name = Convert.ToString(listBoxAvailableGroups.Items[listBoxAvailableGroups.SelectedIndex]);
            bool alreadyDisplayed = false;
            for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
            {
                if (name == Convert.ToString(listBoxAddedGroups.Items[i]))
                {
                    alreadyDisplayed = true;
                    break;
                }

            }
            if (!alreadyDisplayed)
            {
                // Flags the first slot with this name for display through LogicAnalyzer's
                // groupIndexToBeAdded and addGroup, and marks it displayed so a rebuilt added list
                // includes it.
                for (int i = 0; i < LogicAnalyzer.maxNumberOfGroups; i++)
                {
                    if (name == LogicAnalyzer.groupNames[i])
                    {
                        LogicAnalyzer.groupIndexToBeAdded = i;
                        LogicAnalyzer.addGroup[LogicAnalyzer.groupIndexToBeAdded] = true;
                        LogicAnalyzer.isTheGroupDisPlayed[i] = true;
                        break;
                    }
                }
                listBoxAddedGroups.Items.Add(name);
            }
            else
            {
                MessageBox.Show("Group '" + name + "' is already displayed", "Groups...");
            }
        }

        private void buttonRemoveGroups_Click(object sender, RoutedEventArgs e)
        {
            remove();
        }
        /// <summary>
        /// Hides the selected added group. The slot is read from the refreshed map before RemoveAt,
        /// because removing the row clears the selection the index comes from. The slot's
        /// removeGroup flag is set and its displayed flag cleared.
        /// </summary>
        void remove()
        {
            if (listBoxAddedGroups.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a group.", Title);
                return;
            }
            getTheIndexOfTheGroupsInTheAddedGroupListBox();
            LogicAnalyzer.groupIndexToBeRemoved = groupIndexInTheAddedGroupWindow[listBoxAddedGroups.SelectedIndex];            
            LogicAnalyzer.removeGroup[LogicAnalyzer.groupIndexToBeRemoved] = true;
            listBoxAddedGroups.Items.RemoveAt(listBoxAddedGroups.SelectedIndex);
            LogicAnalyzer.isTheGroupDisPlayed[LogicAnalyzer.groupIndexToBeRemoved] = false;
        }

        private void textBoxGroupName_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Reverses both group lists in place. Copies are first appended in reverse, so a, b, c
        /// becomes a, b, c, c, b, a. Then Items.Remove(Items[i]) removes the first equal item, not
        /// row i. For i = 0, 1, 2 this removes a, then c, then b, leaving c, b, a.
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
        /// Create is refused when every slot is built. getGroupName does the validation and the
        /// write.
        /// </summary>
        private void buttonCreateGroup_Click(object sender, RoutedEventArgs e)
        {
            if (LogicAnalyzer.numberOfBuiltGroups == LogicAnalyzer.maxNumberOfGroups)
            {
                MessageBox.Show("You have reached the maximum number of groups.", Title);
                return;
            }
            getGroupName();
        }

        /// <summary>
        /// Loads the selected available group into the editor for changes. A group already being
        /// edited is saved first through getGroupName.
        /// </summary>
        private void buttonModifyGroup_Click(object sender, RoutedEventArgs e)
        {
            if (listBoxAvailableGroups.SelectedIndex == -1)
            {
                MessageBox.Show("Please select a group.", Title);
                return;
            }
            if (editMode == true)
            {
                getGroupName();
            }
            clear();
            // The map is refreshed after any save above, so the selected row maps to its current
            // slot.
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
            int index = groupIndexInTheAvaiableGroupWindow[listBoxAvailableGroups.SelectedIndex];            
            textBoxGroupName.Text = LogicAnalyzer.groupNames[index];
            // Rebuilds the group lists from the stored zero-based indexes, keeping their stored
            // order. Each channel is removed from the source lists by matching its label. Example:
            // stored index 4 looks up channelNames[4] in listBoxChannels.
            for (int i = 0; i < LogicAnalyzer.numberOfelementsInTheGroup[index]; i++)
            {
                int value = LogicAnalyzer.groups[index, i];
                string itemName = LogicAnalyzer.channelNames[value];
                for (int j = 0; j < listBoxChannels.Items.Count; j++)
                {
                    if (Convert.ToString(listBoxChannels.Items[j]) == itemName)
                    {
                        listBoxChannels.Items.RemoveAt(j);
                        listBoxName.Items.RemoveAt(j);
                        break;
                    }
                }
                listBoxChannelsInTheGroup.Items.Add(LogicAnalyzer.channelNames[value]);
                listBoxNameInTheGroup.Items.Add(LogicAnalyzer.modifiedChannelNames[value]);
            }
            // The original slot is marked for deletion and is cleared on a later tick, so saving
            // the edit makes a new group. Until that tick the slot keeps its name, and that name
            // counts as taken in getGroupName.
            deleteGroup();
            editMode = true;
        }

        private void buttonDeletegroup_Click(object sender, RoutedEventArgs e)
        {
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
            deleteGroup();
        }
        /// <summary>
        /// Records the selected available group's slot for deletion, which update carries out
        /// later. If the group is also in the added list, it is first hidden through remove().
        /// groupIsTakenOutOfTheListBoxes is then left false, so the delete waits until that flag
        /// becomes true again.
        /// </summary>
        void deleteGroup()
        {
            if (listBoxAvailableGroups.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a group.", Title);
                return;
            }            
            groupIndexToBeDistructed = groupIndexInTheAvaiableGroupWindow[listBoxAvailableGroups.SelectedIndex];
            distruct = true;

            LogicAnalyzer.groupIsTakenOutOfTheListBoxes = true;
            for (int i = 0; listBoxAddedGroups.Items.Count > i; i++)
            {
                // This compares object references, not text, because Items holds object values.
                if (listBoxAddedGroups.Items[i] == listBoxAvailableGroups.SelectedItem)
                {
                    LogicAnalyzer.groupIsTakenOutOfTheListBoxes = false;
                    listBoxAddedGroups.SelectedIndex = i;
                    remove();
                    return;
                }

            }
        }

        /// <summary>
        /// Clears a slot back to its unbuilt state. The available row is removed by name before the
        /// name is blanked, because after that the lookup would no longer find it.
        /// </summary>
        void distructTheGroup()
        {
            // The slot is the one deleteGroup stored.
            int index = groupIndexToBeDistructed;
            listBoxAvailableGroups.Items.Remove(LogicAnalyzer.groupNames[index]);
            LogicAnalyzer.numberOfelementsInTheGroup[index] = 0;
            LogicAnalyzer.groupNames[index] = "";
            LogicAnalyzer.isTheGroupBuilt[index] = false;           
            // Display options are reset to defaults: only binary format on and isMsbMsb true, so a
            // group later built in this slot does not keep the old formats.
            LogicAnalyzer.isGroupDisplayedInAnalogFormat[index] = false;
            LogicAnalyzer.isGroupDisplayedInHexFormat[index] = false;
            LogicAnalyzer.isGroupDisplayedInDecimalFormat[index] = false;
            LogicAnalyzer.isGroupDisplayedIn2sComplementFormat[index] = false;
            LogicAnalyzer.isGroupDisplayedInASCIIFormat[index] = false;
            LogicAnalyzer.isGroupDisplayedInOctalFormat[index] = false;
            LogicAnalyzer.isGroupDisplayedInHTMLFormat[index] = false;
            LogicAnalyzer.isGroupDisplayedInBinaryFormat[index] = true;
            LogicAnalyzer.isMsbMsb[index] = true;
            LogicAnalyzer.numberOfBuiltGroups--;
            // Zeros the whole channel row up to maxNumberOfChannels, not just the old element
            // count.
            for (int i = 0; i < LogicAnalyzer.maxNumberOfChannels; i++)
            {
                LogicAnalyzer.groups[index, i] = 0;
            }
        }       
        private void listBoxAvailableGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void listBoxAddedGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Runs on each shared timer tick and acts on flags set in LogicAnalyzer. Topmost stays
        /// true for only one tick after bringGroupWindowToFront, then is cleared on the next. The
        /// checks run in order: removed group, reset, pending delete, close, then the default name.
        /// </summary>
        public void update (Object o, EventArgs sender)
        {
            if (LogicAnalyzer.bringGroupWindowToFront)
            {
                this.Topmost = true;
                LogicAnalyzer.bringGroupWindowToFront = false;
            }
            else
            {
                this.Topmost = false;
            }

            // Removes the added row whose text equals the name in the groupIndexToBeRemoved slot,
            // at most one row, then clears the flag.
            if (LogicAnalyzer.aGroupIsRemoved)
            {                
                for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
                {
                    string name = Convert.ToString(listBoxAddedGroups.Items[i]);
                    if (LogicAnalyzer.groupNames[LogicAnalyzer.groupIndexToBeRemoved] == name)
                    {
                        listBoxAddedGroups.SelectedIndex = i;
                        listBoxAddedGroups.Items.RemoveAt(i);
                        break;
                    }
                }
                LogicAnalyzer.aGroupIsRemoved = false;
            }

            // Unlike the constructor's check, this reset also closes the window after emptying
            // both lists.
            if (LogicAnalyzer.resetAndCloseGroupWindow == true)
            {               
                while (listBoxAvailableGroups.Items.Count > 0)
                {
                    listBoxAvailableGroups.Items.RemoveAt(0);
                }
                while (listBoxAddedGroups.Items.Count > 0)
                {
                    listBoxAddedGroups.Items.RemoveAt(0);
                }
                LogicAnalyzer.resetAndCloseGroupWindow = false;
                this.Close();
            }

            if (LogicAnalyzer.groupIsTakenOutOfTheListBoxes)
            {
                // The delete runs only when this window recorded one in deleteGroup. The shared
                // flag is cleared either way.
                if (distruct)
                {
                    distructTheGroup();                    
                    distruct = false;
                }
                                                    
                LogicAnalyzer.groupIsTakenOutOfTheListBoxes = false;
            }
            if (LogicAnalyzer.closeGroupWindow)
            {
                this.Close();
                LogicAnalyzer.closeGroupWindow = false;
            }
            // The default name is filled on the first tick rather than in the constructor. With
            // every default name taken it throws; the box is then left empty, as in getGroupName.
            if (!isTheNameTextBoxFilled)
            {
                try { writeNamesInTheGroupNameTextBox(); } catch { }
                isTheNameTextBoxFilled = true;
            }
           
        }

        
        /// <summary>
        /// The title-bar X button ends here and does the same save-then-close as Cancel.
        /// </summary>
        void closeTheApplication()
        {
            saveAndClose();

        }
        ~logicAnalyzergroupWindow()
        {
            GC.Collect();
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            closeTheApplication();
        }

        /// <summary>
        /// Dragging the custom title bar with the left button moves the window.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Moves every source channel into the group in source order, always taking row 0, until
        /// the source list is empty.
        /// </summary>
        private void buttonTransferAll_Click(object sender, RoutedEventArgs e)
        {
            // clear() first returns every channel to the source lists, so the group ends up as all
            // offered channels in source order.
            clear();
            for (int i = 0; listBoxChannels.Items.Count > 0; i++)
            {
                // Row 0 is selected each pass, and the index is saved and restored around the name
                // removal as in buttonAddSignal. The loop ends when the source list is empty, and
                // i tracks the append position.
                listBoxChannels.SelectedIndex = 0;
                listBoxNameInTheGroup.Items.Insert(i, listBoxName.SelectedItem);
                listBoxChannelsInTheGroup.Items.Insert(i, listBoxChannels.SelectedItem);
                int selected = listBoxChannels.SelectedIndex;
                listBoxName.Items.Remove(listBoxName.SelectedItem);
                listBoxChannels.SelectedIndex = selected;
                listBoxChannels.Items.Remove(listBoxChannels.SelectedItem);
            }

        }

        /// <summary>
        /// Set on the first update tick after the default group name has been tried, so the name
        /// box is filled only once per window.
        /// </summary>
        bool isTheNameTextBoxFilled;
    }
}
