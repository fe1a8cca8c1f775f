using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using System.Printing;
namespace DorroVex
{	public partial class MSOgroup : Window
	{	private int numberOfElements;
		private int[] groupIndexInTheAvaiableGroupWindow;
		private int[] groupIndexInTheAddedGroupWindow;
		private bool editMode;
		private bool distruct;
		private int groupIndexToBeDistructed;
		private bool isTheNameTextBoxFilled;
		public MSOgroup()
		{	InitializeComponent();
			borderTitleBar.Background = Menu.titleBackgroundBrush;
			// A reset requested while the dialog was closed is applied here. The flag is then
			// cleared so update does not close the new window at once.
			if (MSO.resetAndCloseGroupWindow)
			{	while (listBoxAvailableGroups.Items.Count > 0)
				{	listBoxAvailableGroups.Items.RemoveAt(0);
				}
				while(listBoxAddedGroups.Items.Count > 0)
				{	listBoxAddedGroups.Items.RemoveAt(0);
				}
				MSO.resetAndCloseGroupWindow = false;
			}
			// Both arrays are indexed by list box position, so neither list may hold more than
			// MSO.maxNumberOfGroups entries.
			groupIndexInTheAvaiableGroupWindow = new int[MSO.maxNumberOfGroups];
			groupIndexInTheAddedGroupWindow = new int[MSO.maxNumberOfGroups];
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
			buttonTransferAll.Background = paint.getUtilityBrush();
			// change the color of the selection bar when it does not have focus

			listBoxChannels.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(Color.FromArgb(0xFF, 0x7F, 0xDB, 0x14)));
			listBoxChannels.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.White);
			listBoxChannelsInTheGroup.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(Color.FromArgb(0xFF, 0x7F, 0xDB, 0x14)));
			listBoxChannelsInTheGroup.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.White);
			// fill up the signal list boxes
			fillSignalNames();
			// find the group names in the available groups and add them into the list box
			fillGroupNamesInTheAvailablegroupListBox();
			// find the group names in the groups on the screen list box and add them into the list box
			fillGroupNamesInTheAvddgroupListBox();
			timer.refresh += new EventHandler(update);
			// Unsubscribing is done only once the window is loaded and has closed. GetWindow(this)
			// returns this window itself.
			this.Loaded += (sender, e) =>  {  Window window = Window.GetWindow(this);
											  if(window != null)
												window.Closed += (sender2, e2) =>  {   timer.refresh -= new EventHandler(update);
																					   return;
																					};
											 };
			return;
		}
		private void writeNamesInTheGroupNameTextBox()
		{	int i = 0;
			// This picks the first default name that no group uses. Setting j to -1 makes the for
			// loop start again at 0 against the next default name. If every default name is taken,
			// i reaches MSO.maxNumberOfGroups and the index throws; getGroupName catches this as
			// "maximum number of groups".
			while (i < MSO.maxNumberOfGroups)
			{	for (int j = 0; j < MSO.maxNumberOfGroups; j++)
				{	// see if the group name is used
					if(MSO.defaultGroupNames[i] == MSO.groupNames[j])
					{	j = -1;
						i++; // add one to the index and search MSO.groupNames again.
					}
				}
				// if the MSO.defaultGroupNames[i] is not used then break and use that name.
				break;
			}
			textBoxGroupName.Text = MSO.defaultGroupNames[i];
		}
		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{	saveAndClose();
		}
		private void Window_Closed(object sender, EventArgs e)
		{	saveAndClose();
		}
		/// <summary>
		/// Closing commits the pending group only when the name is non-empty, differs from every
		/// existing group name and the group holds at least one channel. Otherwise the contents are
		/// dropped. The window closes either way, even after an exception.
		/// </summary>
		private void saveAndClose()
		{	bool result = false;
			string GroupName = null;
			try
			{	// check the group name
				GroupName = textBoxGroupName.Text;
				if (GroupName == "")
				{	result = true;
				}
				for (int i = 0; i < MSO.maxNumberOfGroups; i++)
				{	if (GroupName == MSO.groupNames[i])
					{	result = true;
						break;
					}
				}
				// check the items in the group list box
				if (listBoxChannelsInTheGroup.Items.Count < 1)
				{	result = true;
				}
				// create a group
				if (result != true)
				{	// find out the smallest index of the groups which are not built
					// The new group takes the lowest slot whose isTheGroupBuilt is false.
					int i = 0;
					int x = 0;
					// search for a group name which has not been used
					for(x = 0; x < MSO.maxNumberOfGroups; x++)
					{	if(MSO.isTheGroupBuilt[x] == false)
						{	// found one
							break;
						}
					}
					// the index of the name that has not been used
					i = x;
					// This must run before numberOfelementsInTheGroup is read, because it sets
					// numberOfElements.
					getTheChannelsInTheGroup(x);
					MSO.groupNames[i] = GroupName;
					// use the group names as an index later 
					MSO.isTheGroupBuilt[i] = true;
					MSO.numberOfBuiltGroups++;
					MSO.numberOfelementsInTheGroup[i] = numberOfElements;
					// add the group to the group list box
					listBoxAvailableGroups.Items.Add(MSO.groupNames[i]);
					editMode = false;
				}
			}
			catch (Exception)
			{	MSO.groupWindowIsAdded = false;
				Close();
			}
			MSO.groupWindowIsAdded = false;
			Close();
		}

		// use both list boxes as one and make them look like one
		private void listBoxChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{	listBoxName.SelectedIndex = listBoxChannels.SelectedIndex;
		}

		private void listBoxName_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{	listBoxChannels.SelectedIndex = listBoxName.SelectedIndex;
		}

		private void listBoxName_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{	ScrollViewer s = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;
			ScrollViewer s2 = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
			// Each list forwards its offset to its twin. The twin's ScrollChanged sends back the
			// same offset, so the pair settles instead of looping.
			s2.ScrollToVerticalOffset(s.VerticalOffset);
		}
		private void listBoxChannels_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{	ScrollViewer s = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
			ScrollViewer s2 = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;
			s2.ScrollToVerticalOffset(s.VerticalOffset);
		}
		/// <summary>
		/// This searches depth first and returns the first element whose type matches exactly, not
		/// a subclass. ApplyTemplate makes sure the template parts, such as the ScrollViewer, exist
		/// before the children are walked.
		/// </summary>
		public Visual GetDescendantByType(Visual element, Type type)
		{	if (element == null)
			{	return null;
			}

			if (element.GetType() == type)
			{	return element;
			}
			Visual foundElement = null;
			if (element is FrameworkElement)
				(element as FrameworkElement).ApplyTemplate();

			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
			{	Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
				foundElement = GetDescendantByType(visual, type);
				if (foundElement != null)
					break;
			}
			return foundElement;
		}

		private void buttonAddSignal_Click(object sender, RoutedEventArgs e)
		{	// find out where the items are sorted increasingly or decreasingly in the groups
			bool  ascending;
			// The order is taken from the first two entries only. A group with zero or one entry
			// counts as ascending.
			if (listBoxChannelsInTheGroup.Items.Count > 1)
			{	if (int.Parse(Convert.ToString(listBoxChannelsInTheGroup.Items[0]).Replace("CH2B", "").Replace("CH", "")) < int.Parse(Convert.ToString(listBoxChannelsInTheGroup.Items[1]).Replace("CH2B", "").Replace("CH", "")))
				{	ascending = true;
				}
				else
				{	ascending = false;
				}
			}
			else
			{	ascending = true;
			}
			// nothing is selected
			if(listBoxChannels.SelectedIndex < 0)
			{	MessageBox.Show("Please select a signal.", Title);
				return;
			}
			// where to insert 
			string channelString = Convert.ToString(listBoxChannels.SelectedItem);
			string str = channelString.Replace("CH2B", "").Replace("CH", "");
			int placeItBefore = int.Parse(str);
			// check to see where the items are sorted increasingly or decreasingly and insert the signal from the other list box by using the integer that each item provides
			int numder = 0;
			int j = 0;
			if (ascending == true)
			{	for (j = 0; listBoxChannelsInTheGroup.Items.Count > j; j++)
				{	string channelStringInTheGroup = Convert.ToString(listBoxChannelsInTheGroup.Items[j]);
					string strInTheGroup = channelStringInTheGroup.Replace("CH2B", "").Replace("CH", "");
					numder = int.Parse(strInTheGroup);
					if (numder > placeItBefore)
						break;
				}
			}
			else
			{	for (j = 0; listBoxChannelsInTheGroup.Items.Count > j; j++)
				{	string channelStringInTheGroup = Convert.ToString(listBoxChannelsInTheGroup.Items[j]);
					string strInTheGroup = channelStringInTheGroup.Replace("CH2B", "").Replace("CH", "");
					numder = int.Parse(strInTheGroup);
					if (numder < placeItBefore)
						break;
				}
			}
			// add at the index in the group list box
			listBoxNameInTheGroup.Items.Insert(j, listBoxName.SelectedItem);
			listBoxChannelsInTheGroup.Items.Insert(j, listBoxChannels.SelectedItem);
			// remove from the signal list box
			int tempSelectedIndex = listBoxChannels.SelectedIndex;
			listBoxName.Items.Remove(listBoxName.SelectedItem);
			listBoxChannels.SelectedIndex = tempSelectedIndex;
			listBoxChannels.Items.Remove(listBoxChannels.SelectedItem);
		}

		private void buttonDeleteSignal_Click(object sender, RoutedEventArgs e)
		{	// nothing is selected 
			if (listBoxChannelsInTheGroup.SelectedIndex < 0)
			{	MessageBox.Show("Please select a signal.", Title);
				return;
			}
			// where to insert 
			string channelString = Convert.ToString(listBoxChannelsInTheGroup.SelectedItem);
			string str = channelString.Replace("CH2B","").Replace("CH","");
			int placeItBefore = int.Parse(str);
			// break from the for loop below
			int numder = 0;
			// The signal goes back to its ascending position in the left list. For example, CH3
			// returns between CH2 and CH4.
			int i = 0;
			for (; listBoxChannels.Items.Count > i; i++)
			{	string channelStringInTheGroup = Convert.ToString(listBoxChannels.Items[i]);
				string strInTheGroup = channelStringInTheGroup.Replace("CH2B", "").Replace("CH", "");
				numder = int.Parse(strInTheGroup);
				if (numder > placeItBefore)
					break;
			}
			// add at the index in the signal list box
			listBoxName.Items.Insert(i, listBoxNameInTheGroup.SelectedItem);
			listBoxChannels.Items.Insert(i, listBoxChannelsInTheGroup.SelectedItem);
			// remove from the group
			int tempSelectedIndex = listBoxChannelsInTheGroup.SelectedIndex;
			listBoxNameInTheGroup.Items.Remove(listBoxNameInTheGroup.SelectedItem);
			listBoxChannelsInTheGroup.SelectedIndex = tempSelectedIndex;
			listBoxChannelsInTheGroup.Items.Remove(listBoxChannelsInTheGroup.SelectedItem);
		}
		// read the channel being added to the group
		// setMSO.groups[]
		private void getTheChannelsInTheGroup(int groupNumber)
		{	numberOfElements = listBoxChannelsInTheGroup.Items.Count;
			for (int i = 0; i < numberOfElements; i++)
			{	string channelString = Convert.ToString(listBoxChannelsInTheGroup.Items.GetItemAt(i));
				string str = channelString.Replace("CH2B", "").Replace("CH", "");
				// Channel labels start at 1 but MSO.groups stores 0-based numbers, so "CH3" is
				// stored as 2.
				int channelNumber = int.Parse(str) - 1;
				MSO.groups[groupNumber, i] = channelNumber;
			}
		}
		// fill up the list box with signal names
		private void fillSignalNames()
		{	// clear the list boxes
			while (listBoxChannels.Items.Count > 0)
			{	listBoxChannels.Items.RemoveAt(0);
			}
			while (listBoxName.Items.Count > 0)
			{	listBoxName.Items.RemoveAt(0);
			}
			int i = 0;
			// The signal lists get one entry for each index below MSO.maxNumberOfGroups, in the
			// order of MSO.channelNames.
			for (int j = i; j < MSO.maxNumberOfGroups; j++)
			{	listBoxChannels.Items.Add(MSO.channelNames[j]);
				listBoxName.Items.Add(MSO.modifiedChannelNames[j]);
			}
		}
		// clear the selection
		private void clearSelection()
		{	for (int i = 0; i < MSO.maxNumberOfGroups; i++)
			{	listBoxChannelsInTheGroup.Items.RemoveAt(i);
				listBoxNameInTheGroup.Items.RemoveAt(i);
			}
		}

		private void fillGroupNamesInTheAvailablegroupListBox()
		{	for (int i = 0; i < MSO.maxNumberOfGroups; i++)
			{	if (MSO.isTheGroupBuilt[i] && MSO.isTheGroupAProtocol[i] == false)
				{	listBoxAvailableGroups.Items.Add(MSO.groupNames[i]);
				}
			}
			// 1. for Remove() to remove a group from the added group in the real time
			// 2. to delete a group
			getTheIndexOfTheGroupsInTheAvailableGroupListBox();
		}
		private void fillGroupNamesInTheAvddgroupListBox()
		{	for (int i = 0; i < MSO.maxNumberOfGroups; i++)
			{	if (MSO.isTheGroupDisPlayed[i] && MSO.isTheGroupAProtocol[i] == false)
				{	listBoxAddedGroups.Items.Add(MSO.groupNames[i]);
				}
			}
			getTheIndexOfTheGroupsInTheAddedGroupListBox();
		}

		private void listBoxNameInTheGroup_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{	ScrollViewer s = GetDescendantByType(listBoxNameInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
			ScrollViewer s2 = GetDescendantByType(listBoxChannelsInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
			s2.ScrollToVerticalOffset(s.VerticalOffset);
		}

		private void listBoxChannelsInTheGroup_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{	ScrollViewer s = GetDescendantByType(listBoxChannelsInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
			ScrollViewer s2 = GetDescendantByType(listBoxNameInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
			s2.ScrollToVerticalOffset(s.VerticalOffset);
		}

		private void listBoxChannelsInTheGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{	listBoxNameInTheGroup.SelectedIndex = listBoxChannelsInTheGroup.SelectedIndex;
		}

		private void listBoxNameInTheGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{	listBoxChannelsInTheGroup.SelectedIndex = listBoxNameInTheGroup.SelectedIndex;
		}

		private void buttonClear_Click(object sender, RoutedEventArgs e)
		{	clear();
		}
		private void clear()
		{	fillSignalNames();
			// clear the list boxes
			while (listBoxChannelsInTheGroup.Items.Count > 0)
			{	listBoxChannelsInTheGroup.Items.RemoveAt(0);
			}
			while (listBoxNameInTheGroup.Items.Count > 0)
			{	listBoxNameInTheGroup.Items.RemoveAt(0);
			}
		}
		/// <summary>
		/// Creation also rejects a name that equals any modified channel name, so group and signal
		/// names stay apart.
		/// </summary>
		private void getGroupName()
		{	try
			{	string GroupName = textBoxGroupName.Text;
				if (GroupName == "")
				{	MessageBox.Show("This group does not have a name. Please enter a valid name.", Title);
				}
				else
				{	// check the existance of the group name
					bool result = false;
					for (int i = 0; i < MSO.maxNumberOfGroups; i++)
					{	// name is already taken
						if (GroupName == MSO.groupNames[i])
						{	result = true;
							break;
						}
					}
					// check the existence of the names in textBoxName -- make sure not to copy their names
					for (int i = 0; i < MSO.modifiedChannelNames.Length; i++)
					{	if (GroupName == MSO.modifiedChannelNames[i])
						{	result = true;
							break;
						}
					}
					if (result == false)
					{	if (listBoxChannelsInTheGroup.Items.Count > 0)
						{	// find out the smallest index of the groups which are not built
							int i = 0;
							int x = 0;
							// search for a group name which has not been used
							// this should be done before it creates a group
							for(x = 0; x < MSO.maxNumberOfGroups; x++)
							{	if(MSO.isTheGroupBuilt[x] == false)
								{	// found one
									break;
								}
							}
							// the index of the name that has not been used
							i = x;
							// get the channel
							getTheChannelsInTheGroup(x);
							MSO.groupNames[i] = GroupName;
							// use the group names as an index later 
							MSO.isTheGroupBuilt[i] = true;
							MSO.numberOfBuiltGroups++;
							MSO.numberOfelementsInTheGroup[i] = numberOfElements;
							// add the group to the group list box
							listBoxAvailableGroups.Items.Add(MSO.groupNames[i]);
							// get the index of the group names in the Available Group Window
							getTheIndexOfTheGroupsInTheAvailableGroupListBox();
							// change the group name again as the new group will be displayed in the available layout
							try
							{	// MSO.groupNames[i] contains the present group name and shouldn't be used in the next process
								// set up the number of the group window has been opend
								writeNamesInTheGroupNameTextBox();
							}
							catch
							{	MessageBox.Show("You have reached the maximum number of groups.", this.Title);
								textBoxGroupName.Text = "";
							}
							clear();
							editMode = false;
						}
						else
						{	MessageBox.Show("There are no elements in the group.", Title);
						}
					}
					else
					{	MessageBox.Show("The name '" + GroupName + "' is used for another group. Please enter a different name.", Title);
					}
				}
			}
			catch (Exception)
			{	MessageBox.Show("Please enter a valid name.", Title);
			}
		}

		// 1. for Remove() to remove a group from the added group in the real time
		// 2. to delete a group
		private void getTheIndexOfTheGroupsInTheAvailableGroupListBox()
		{	for (int i = 0; i < listBoxAvailableGroups.Items.Count; i++)
			{	for (int j = 0; j < MSO.maxNumberOfGroups; j++)
				{	if (Convert.ToString(listBoxAvailableGroups.Items[i]) == MSO.groupNames[j])
					{	groupIndexInTheAvaiableGroupWindow[i] = j;
						break;
					}
				}
			}
		}

		private void getTheIndexOfTheGroupsInTheAddedGroupListBox()
		{	for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
			{	for (int j = 0; j < MSO.maxNumberOfGroups; j++)
				{	if (Convert.ToString(listBoxAddedGroups.Items[i]) == MSO.groupNames[j])
					{	groupIndexInTheAddedGroupWindow[i] = j;
						break;
					}
				}
			}
		}

		private void buttonAddGroups_Click(object sender, RoutedEventArgs e)
		{	// get the indices of the available groups 
			// The map is refreshed here because groups may have been created or deleted since it
			// was last built.
			getTheIndexOfTheGroupsInTheAvailableGroupListBox();

			// nothing is selected
			if (listBoxAvailableGroups.SelectedIndex < 0)
			{	MessageBox.Show("Please select a group.", Title);
				return;
			}
			// which group is selected
			string SelectedGroup = Convert.ToString(listBoxAvailableGroups.Items[listBoxAvailableGroups.SelectedIndex]);
			// group is already in the list box 
			bool result = false;
			for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
			{	if (SelectedGroup == Convert.ToString(listBoxAddedGroups.Items[i]))
				{	result = true;
					break;
				}
			}
			if (result == false)
			{	// group is not added. so add the group.
				for (int i = 0; i < MSO.maxNumberOfGroups; i++)
				{	if (SelectedGroup == MSO.groupNames[i])
					{	MSO.groupIndexToBeAdded = i;
						// The addGroup flag is picked up by the main window to show the group.
						// isTheGroupDisPlayed keeps the state for the next time this dialog is
						// opened.
						MSO.addGroup[MSO.groupIndexToBeAdded] = true;
						MSO.isTheGroupDisPlayed[i] = true;
						break;
					}
				}
				listBoxAddedGroups.Items.Add(SelectedGroup);
			}
			else
			{ 	// group is added earlier
				MessageBox.Show("Group '" + SelectedGroup + "' is already displayed", "Groups...");
			}
		}

		private void buttonRemoveGroups_Click(object sender, RoutedEventArgs e)
		{	remove();
		}
		private void remove()
		{	// found the group which is selected to remove
			if (listBoxAddedGroups.SelectedIndex < 0)
			{	MessageBox.Show("Please select a group.", Title);
				return;
			}
			// get the index in the MSO.groupNames of the group being selected to remove
			getTheIndexOfTheGroupsInTheAddedGroupListBox();
			// The map is rebuilt just before use, because list positions shift when items are
			// removed.
			MSO.groupIndexToBeRemoved = groupIndexInTheAddedGroupWindow[listBoxAddedGroups.SelectedIndex];
			// tell the forms to remove the group
			MSO.removeGroup[MSO.groupIndexToBeRemoved] = true;
			// remove the group from the Added group
			listBoxAddedGroups.Items.RemoveAt(listBoxAddedGroups.SelectedIndex);
			// set the group away from being desplyed
			MSO.isTheGroupDisPlayed[MSO.groupIndexToBeRemoved] = false;
		}
		private void textBoxGroupName_KeyDown(object sender, KeyEventArgs e)
		{
		}
		private void buttonReverseOrder_Click(object sender, RoutedEventArgs e)
		{	int counter = listBoxChannelsInTheGroup.Items.Count;
			// The reversed copies are appended first, then the original block is removed. For
			// example, A,B,C becomes A,B,C,C,B,A. Remove by value drops the first equal item each
			// time, which leaves C,B,A.
			for (int i = 0; i < counter; i++)
			{	listBoxChannelsInTheGroup.Items.Add(listBoxChannelsInTheGroup.Items[counter - 1 - i]);
				listBoxNameInTheGroup.Items.Add(listBoxNameInTheGroup.Items[counter - 1 - i]);
			}
			for (int i = 0; i < counter; i++)
			{	listBoxChannelsInTheGroup.Items.Remove(listBoxChannelsInTheGroup.Items[i]);
				listBoxNameInTheGroup.Items.Remove(listBoxNameInTheGroup.Items[i]);
			}
		}
		private void buttonCreateGroup_Click(object sender, RoutedEventArgs e)
		{	if (MSO.numberOfBuiltGroups == MSO.maxNumberOfGroups)
			{	MessageBox.Show("You have reached the maximum number of groups.", this.Title);
				return;
			}
			getGroupName();
		}
		private void buttonModifyGroup_Click(object sender, RoutedEventArgs e)
		{	if (listBoxAvailableGroups.SelectedIndex < 0)
			{	MessageBox.Show("Please select a group.", Title);
				return;
			}
			// If a group is already loaded for editing, it is saved under its name before another
			// one is loaded.
			if (editMode == true)
			{	// save the group being edited
				getGroupName();
			}
			// clear the group list box
			clear();
			// the index of the group is the same as its index in the available group window
			getTheIndexOfTheGroupsInTheAvailableGroupListBox();
			int groupindex = groupIndexInTheAvaiableGroupWindow[listBoxAvailableGroups.SelectedIndex];
			// write the name of the group being edited back to the text box
			textBoxGroupName.Text = MSO.groupNames[groupindex];
			// write the elements of the group into the group list box
			for (int k = 0; k < MSO.numberOfelementsInTheGroup[groupindex]; k++)
			{	int channelNumber = MSO.groups[groupindex, k];
				// remove a channel from the signal names list box
				string channelName = MSO.channelNames[channelNumber];
				for (int x = 0; x < listBoxChannels.Items.Count; x++)
				{	if (Convert.ToString(listBoxChannels.Items[x]) == channelName)
					{	listBoxChannels.Items.RemoveAt(x);
						listBoxName.Items.RemoveAt(x);
						break;
					}
				}
				// add a channel in the channel list box
				listBoxChannelsInTheGroup.Items.Add(MSO.channelNames[channelNumber]);
				listBoxNameInTheGroup.Items.Add(MSO.modifiedChannelNames[channelNumber]);
			}
			deleteGroup();
			editMode = true;
		}
		private void buttonDeletegroup_Click(object sender, RoutedEventArgs e)
		{	// need it for the below function (2. to delete a group)
			getTheIndexOfTheGroupsInTheAvailableGroupListBox();
		deleteGroup();
		}
		/// <summary>
		/// Deletion is deferred. The distruct flag and MSO.groupIsTakenOutOfTheListBoxes make the
		/// next timer tick call distructTheGroup.
		/// </summary>
		private void deleteGroup()
		{	// delete the group from the available list box
			if (listBoxAvailableGroups.SelectedIndex < 0)
			{	MessageBox.Show("Please select a group.", Title);
				return;
			}
			groupIndexToBeDistructed = groupIndexInTheAvaiableGroupWindow[listBoxAvailableGroups.SelectedIndex];
			distruct = true;
			MSO.groupIsTakenOutOfTheListBoxes = true;
			// determine if the group is stored in the added group list box
			for(int i = 0; listBoxAddedGroups.Items.Count > i; i++)
			{	if(listBoxAddedGroups.Items[i] == listBoxAvailableGroups.SelectedItem)
				{	// remove the group from the added group list box in MSO form
					// let the MSO form know the group is about to be destructed
					MSO.groupIsTakenOutOfTheListBoxes = false;
					listBoxAddedGroups.SelectedIndex = i;
					remove();
					return;
				}
			}
		}
		private void distructTheGroup()
		{	// find the index of the group names in MSO.groupNames based on the available group window
			// The slot is the one deleteGroup stored.
			int index = groupIndexToBeDistructed;
			// remove the group from the available group list box in Group Window
			listBoxAvailableGroups.Items.Remove(MSO.groupNames[index]);
			// initialize all the information of a group
			MSO.numberOfelementsInTheGroup[index] = 0;
			MSO.groupNames[index] = "";
			// for now when delete a group 
			MSO.isTheGroupBuilt[index] = false;
			MSO.isGroupDisplayedInAnalogFormat[index] = false;
			MSO.isGroupDisplayedInHexFormat[index] = false;
			MSO.isGroupDisplayedInDecimalFormat[index] = false;
			MSO.isGroupDisplayedIn2sComplementFormat[index] = false;
			MSO.isGroupDisplayedInASCIIFormat[index] = false;
			MSO.isGroupDisplayedInOctalFormat[index] = false;
			MSO.isGroupDisplayedInHTMLFormat[index] = false;
			// A freed slot goes back to binary display with MSB first, so a later group that
			// reuses the slot starts from these settings.
			MSO.isGroupDisplayedInBinaryFormat[index] = true;
			MSO.isMsbMsb[index] = true;
			MSO.numberOfBuiltGroups--;
		}
		
		private void listBoxAvailableGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		private void listBoxAddedGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		// delegate from MSOgroup
		public void update(Object o, EventArgs sender)
		{
			// bringGroupWindowToFront raises the window once and is then cleared, so Topmost drops
			// again on the next tick.
			if (MSO.bringGroupWindowToFront == false)
			{	Topmost = false;
			}
			else
			{	Topmost = true;
				MSO.bringGroupWindowToFront = false;
			}
			if (MSO.aGroupIsRemoved)
			{	// remove the item who was selected to remove last time
				for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
				{	string groupName = Convert.ToString(listBoxAddedGroups.Items[i]);
					// The name is matched against the slot chosen by the main window, because list
					// positions may have changed since.
					if (MSO.groupNames[MSO.groupIndexToBeRemoved] == groupName)
					{	listBoxAddedGroups.SelectedIndex = i;
						listBoxAddedGroups.Items.RemoveAt(i);
						break;
					}
				}
				// boolean aGroupIsRemove has been turned ON before
				MSO.aGroupIsRemoved = false;
			}
			if (MSO.resetAndCloseGroupWindow)
			{	while (listBoxAvailableGroups.Items.Count > 0)
				{	listBoxAvailableGroups.Items.RemoveAt(0);
				}
				while (listBoxAddedGroups.Items.Count > 0)
				{	listBoxAddedGroups.Items.RemoveAt(0);
				}
				MSO.resetAndCloseGroupWindow = false;
				// A reset empties both group lists and closes the dialog.
				Close();
			}
			if (MSO.groupIsTakenOutOfTheListBoxes)
			{	// MSO has taken out the group out of the available and added group list box
				if (distruct)
				{	distructTheGroup();
					distruct = false;
				}
				// reset the MSO command
				MSO.groupIsTakenOutOfTheListBoxes = false;
			}
			if (MSO.closeGroupWindow)
			{	Close();
				MSO.closeGroupWindow = false;
			}
			// The default name is filled on the first tick rather than in the constructor. With
			// every default name taken it throws; the box is then left empty, as in getGroupName.
			if (isTheNameTextBoxFilled == false)
			{	try { writeNamesInTheGroupNameTextBox(); } catch { }
				isTheNameTextBoxFilled = true;
			}
		}
		private void closeTheApplication()
		{	saveAndClose();
		}
		~MSOgroup()
		{	// clean up
			GC.Collect();
		}
		private void buttonMinimize_Click(object sender, RoutedEventArgs e)
		{	WindowState = WindowState.Minimized;
		}

		private void buttonXout_Click(object sender, RoutedEventArgs e)
		{	closeTheApplication();
		}

		private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
		{	if (e.LeftButton == MouseButtonState.Pressed)
				DragMove();
		}
		private void buttonTransferAll_Click(object sender, RoutedEventArgs e)
		{	// clear the list box and fill the two boxes up
			clear();
			// do the same as the AddSignal button click all channels at one time
			for (int i = 0; i < MSO.maxNumberOfChannels; i++)
			{	// add at the index in the group list box
				// Index 0 is taken each time, so all channels move in list order. The number of
				// moves is MSO.maxNumberOfChannels.
				listBoxChannels.SelectedIndex = 0;
				listBoxNameInTheGroup.Items.Insert(i, listBoxName.SelectedItem);
				listBoxChannelsInTheGroup.Items.Insert(i, listBoxChannels.SelectedItem);
				// remove from the signal list box
				int tempSelectedIndex = listBoxChannels.SelectedIndex;
				listBoxName.Items.Remove(listBoxName.SelectedItem);
				listBoxChannels.SelectedIndex = tempSelectedIndex;
				listBoxChannels.Items.Remove(listBoxChannels.SelectedItem);
			}
		}
	}
}
