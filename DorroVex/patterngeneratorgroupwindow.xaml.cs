/*
 * Lets the user build named groups of pattern-generator channels, edit or delete them, and choose
 * which groups are displayed. All group data lives in static arrays on PatternGenerator, indexed
 * by group slot. Channels move between a pair of available lists and a pair of in-group lists, and
 * selection and scroll handlers keep each pair row for row in step. A new group goes into the
 * first slot whose isTheGroupBuilt entry is false, and two row-to-slot maps translate list rows
 * back to slots by name. Deletion takes two steps: deleteGroup records the slot and raises flags,
 * and update, run on each timer.refresh tick, later calls distructTheGroup and also reacts to
 * close, reset, removal and bring-to-front flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DorroVex
{
  /// <summary>
  /// Interaction logic for patterngeneratorGroupWindow.xaml
  /// </summary>
  public partial class patterngeneratorGroupWindow : Window
  {
    /// <summary>
    /// Count of channels last written by getTheChannelsInTheGroup; it is copied into
    /// numberOfelementsInTheGroup for the slot being saved.
    /// </summary>
    int numberOfElements;
    /// <summary>
    /// Maps a row of listBoxAvailableGroups to its PatternGenerator slot, one entry per slot; it is
    /// rebuilt by getTheIndexOfTheGroupsInTheAvailableGroupListBox before it is read.
    /// </summary>
    int [] groupIndexInTheAvaiableGroupWindow;
    /// <summary>
    /// The same row-to-slot map for listBoxAddedGroups, rebuilt by
    /// getTheIndexOfTheGroupsInTheAddedGroupListBox.
    /// </summary>
    int [] groupIndexInTheAddedGroupWindow;
    /// <summary>
    /// True after Modify has loaded a group into the editor; a second Modify first saves the edited
    /// group through getGroupName.
    /// </summary>
    bool editMode;
    /// <summary>
    /// Set by deleteGroup and cleared once update has run distructTheGroup; together with
    /// groupIndexToBeDistructed it holds the one pending deletion.
    /// </summary>
    bool distruct;
    int groupIndexToBeDistructed;
    /// <summary>
    /// Lets update write the suggested group name only on its first tick.
    /// </summary>
    bool isTheNameTextBoxFilled;
    /// <summary>
    /// Set only by the Delete button; it tells distructTheGroup to also wipe the slot's protocol
    /// data and channel table, which a Modify keeps.
    /// </summary>
    bool theGroupIsGoingTobeDeleted;

    public patterngeneratorGroupWindow()
    {
      InitializeComponent();
      borderTitleBar.Background = Menu.titleBackgroundBrush;

      // A reset request left over from an earlier window is used up here; if it stayed true, the
      // first update tick would empty the lists and close this new window.
      if(PatternGenerator.resetAndCloseGroupWindow == true)
      {
        while(listBoxAvailableGroups.Items.Count>0)
        {
          listBoxAvailableGroups.Items.RemoveAt(0);
        }
        while(listBoxAddedGroups.Items.Count>0)
        {
          listBoxAddedGroups.Items.RemoveAt(0);
        }
        PatternGenerator.resetAndCloseGroupWindow = false;
      }
      groupIndexInTheAvaiableGroupWindow = new int[PatternGenerator.maxNumberOfGroups];
      groupIndexInTheAddedGroupWindow = new int[PatternGenerator.maxNumberOfGroups];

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
    
      // Overrides the system control brush and control-text brush inside these two list boxes, so
      // selected rows draw in this green with white text.
      listBoxChannels.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(Color.FromArgb(255, 127, 219, 20)));
      listBoxChannels.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.White);
      listBoxChannelsInTheGroup.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(Color.FromArgb(255, 127, 219, 20)));
      listBoxChannelsInTheGroup.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.White);

      // Each group fill also rebuilds its row-to-slot map, so both maps are valid as soon as the
      // constructor finishes.
      fillSignalNames();
      fillGroupNamesInTheAvailablegroupListBox();
      fillGroupNamesInTheAvddgroupListBox();

      // update then runs on every timer.refresh tick; the Loaded handler unsubscribes it when the
      // host window closes, which works because a new EventHandler for the same instance method
      // compares equal to the one added.
      timer.refresh += new EventHandler(update);
      this.Loaded += new RoutedEventHandler((sender, e) =>
      {
        Window window = Window.GetWindow(this);
        if (window != null)
        {
          window.Closed += new EventHandler((sender2, e2) =>
          {
            timer.refresh -= new EventHandler(update);
          });
        }
      });
    }
    /// <summary>
    /// Puts the first default group name that no slot uses into textBoxGroupName. On a match the
    /// inner scan restarts (i = -1, then i++ gives 0) against the next default, and the final break
    /// ends the outer loop after this single search. Example: defaults G1, G2, G3 with G1 in use; j
    /// moves to 1, G2 matches nothing, and G2 is written. Callers treat an exception from here as
    /// every default being taken.
    /// </summary>
    void writeNamesInTheGroupNameTextBox()
    {
      int j = 0;
      for (j = 0; j < PatternGenerator.maxNumberOfGroups; j++) 
      {
        for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
        {
          if (PatternGenerator.defaultGroupNames[j] == PatternGenerator.groupNames[i])
          {
            i = -1;
            j++;
          }
        }
        break;
      }
      textBoxGroupName.Text = PatternGenerator.defaultGroupNames[j];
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
    /// Saves the group being built, if its name is nonempty, not used by any slot, and it has at
    /// least one channel, into the first free slot, then closes. Unlike getGroupName it does not
    /// check channel display names and shows no message, so a group that fails a check is dropped
    /// without notice. groupWindowIsAdded is cleared on every path, including an exception.
    /// </summary>
    void saveAndClose()
    {
      bool discardTheProtocol = false;
      try
      {
        string groupName = textBoxGroupName.Text;
        if (groupName == "")
        {
          discardTheProtocol = true;
        }

        for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
        {
          if (groupName == PatternGenerator.groupNames[i])
          {
            discardTheProtocol = true;
            break;
          }
        }
        if(listBoxChannelsInTheGroup.Items.Count<1)
        {
          discardTheProtocol = true;
        }

        if (discardTheProtocol == false)
        {
          // The first slot whose isTheGroupBuilt is false gets the group; with slots 0 and 1 built
          // and slot 2 free, group is 2.
          int group = 0;

          for (group = 0; group < PatternGenerator.maxNumberOfGroups; group++)
          {
            if (PatternGenerator.isTheGroupBuilt[group] == false) break;
          }
          int groupNumber = group;
          // Must run before numberOfelementsInTheGroup is set, because it fills the
          // numberOfElements field read below.
          getTheChannelsInTheGroup(group);

          PatternGenerator.groupNames[groupNumber] = groupName;
          PatternGenerator.isTheGroupBuilt[groupNumber] = true;
          PatternGenerator.numberOfBuiltGroups++;
          PatternGenerator.numberOfelementsInTheGroup[groupNumber] = numberOfElements;
          listBoxAvailableGroups.Items.Add(PatternGenerator.groupNames[groupNumber]);
          editMode = false;
        }
      }
      catch
      {
        PatternGenerator.groupWindowIsAdded = false;
        this.Close();
      }
      PatternGenerator.groupWindowIsAdded = false;
      this.Close();
    }

    /// <summary>
    /// The name list and the channel list show the same channels row for row, so a selection in one
    /// selects the same row in the other.
    /// </summary>
    private void listBoxChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      listBoxName.SelectedIndex = listBoxChannels.SelectedIndex;
    }

    private void listBoxName_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      listBoxChannels.SelectedIndex = listBoxName.SelectedIndex;
    }

    private void listBoxName_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
      // Finds each list's internal ScrollViewer and copies the vertical offset, so the paired
      // lists scroll together.
      var myListBox1 = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;
      var myListBox2 = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
      myListBox2.ScrollToVerticalOffset(myListBox1.VerticalOffset);
    }

    private void listBoxChannels_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
      var myListBox1 = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
      var myListBox2 = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;
      myListBox2.ScrollToVerticalOffset(myListBox1.VerticalOffset);
    }

    /// <summary>
    /// Depth-first search of the visual tree for the first element whose runtime type is exactly
    /// type; subclasses do not match. ApplyTemplate is called first so a control that has not been
    /// rendered yet still has its template parts, such as a ListBox's ScrollViewer, as children.
    /// Returns null for a null element or when nothing matches.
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
    /// Moves the selected channel into the group at the place that keeps the group's current order.
    /// The order is read from the first two entries, compared by number after the "CH" prefix is
    /// removed; with fewer than two entries it counts as ascending.
    /// </summary>
    private void buttonAddSignal_Click(object sender, RoutedEventArgs e)
    {
      bool ascendingOrder= true;
      if(listBoxChannelsInTheGroup.Items.Count>1)
      {
        if(int.Parse(Convert.ToString(listBoxChannelsInTheGroup.Items[0]).Replace("CH", ""))< int.Parse(Convert.ToString(listBoxChannelsInTheGroup.Items[1]).Replace("CH", "")))
        {
          ascendingOrder = true;
        }
        else
        {
          ascendingOrder = false;
        }
      }

      if (listBoxChannels.SelectedIndex < 0)
      {
        MessageBox.Show("Please select a signal.", this.Title);
      }
      else
      {
        string selectedListItem = Convert.ToString(listBoxChannels.SelectedItem);
        string channelString = selectedListItem.Replace("CH", "");
        int channel = int.Parse(channelString);

        int tempChannel = 0;
        int i = 0;

       // The scan stops at the first entry past the new channel. Ascending: with CH2, CH5, CH9 and
       // CH7 added, it stops at CH9, so i is 2 and the list becomes CH2, CH5, CH7, CH9.
       // Descending: with CH9, CH5, CH2 it stops at CH5, so i is 1.
       if(ascendingOrder==true)
        {
          while (listBoxChannelsInTheGroup.Items.Count != i)
          {
            string tempString = Convert.ToString(listBoxChannelsInTheGroup.Items[i]).Replace("CH", "");
            tempChannel = int.Parse(tempString);
            if (tempChannel > channel) break;
            i++;
          }
        }
        else
        {
          while (listBoxChannelsInTheGroup.Items.Count != i)
          {
            string tempString = Convert.ToString(listBoxChannelsInTheGroup.Items[i]).Replace("CH", "");
            tempChannel = int.Parse(tempString);
            if (tempChannel < channel) break;
            i++;
          }
        }
        listBoxNameInTheGroup.Items.Insert(i, listBoxName.SelectedItem);
        listBoxChannelsInTheGroup.Items.Insert(i, listBoxChannels.SelectedItem);

        // Removing the selected name can clear listBoxName's selection, and its SelectionChanged
        // handler copies -1 to listBoxChannels. The saved index is restored so the matching
        // channel row is still the one removed.
        int sindex = listBoxChannels.SelectedIndex;
        listBoxName.Items.Remove(listBoxName.SelectedItem);
        listBoxChannels.SelectedIndex = sindex;
        listBoxChannels.Items.Remove(listBoxChannels.SelectedItem);
      }
    }
    /// <summary>
    /// Returns the selected group channel to the available lists before the first available channel
    /// with a higher number, which expects that list to be ascending. Example: with CH1, CH4, CH8
    /// available, CH6 goes in at index 2. The selection is restored as in buttonAddSignal_Click.
    /// </summary>
    private void buttonDeleteSignal_Click(object sender, RoutedEventArgs e)
    {
      if (listBoxChannelsInTheGroup.SelectedIndex < 0)
      {
        MessageBox.Show("Please select a signal.", this.Title);
      }
      else
      {
        string selectedListItem = Convert.ToString(listBoxChannelsInTheGroup.SelectedItem).Replace("CH", "");
        int channel = int.Parse(selectedListItem);

        int tempChannel = 0;
        int i = 0;

        while (listBoxChannels.Items.Count != i)
        {
          string tempString = Convert.ToString(listBoxChannels.Items[i]).Replace("CH", "");
          tempChannel = int.Parse(tempString);
          if (tempChannel > channel) break;
          i++;
        }

        listBoxName.Items.Insert(i, listBoxNameInTheGroup.SelectedItem);
        listBoxChannels.Items.Insert(i, listBoxChannelsInTheGroup.SelectedItem);

        int sindex = listBoxChannelsInTheGroup.SelectedIndex;
        listBoxNameInTheGroup.Items.Remove(listBoxNameInTheGroup.SelectedItem);
        listBoxChannelsInTheGroup.SelectedIndex = sindex;
        listBoxChannelsInTheGroup.Items.Remove(listBoxChannelsInTheGroup.SelectedItem);
      }
    }
    /// <summary>
    /// Writes the in-group channels, in list order, into row groupNumber of PatternGenerator.groups
    /// as zero-based numbers, so "CH3" is stored as 2. Entries past the count keep their old
    /// values; numberOfElements records how many entries are valid.
    /// </summary>
    private void getTheChannelsInTheGroup(int groupNumber)
    {
      numberOfElements = listBoxChannelsInTheGroup.Items.Count;
      for (int i = 0; i < numberOfElements; i++)
      {
        string listItem = Convert.ToString(listBoxChannelsInTheGroup.Items.GetItemAt(i)).Replace("CH", "");
        int newChannel = int.Parse(listItem) - 1;
        PatternGenerator.groups[groupNumber, i] = newChannel;
      }
    }

    /// <summary>
    /// Rebuilds both available lists from channelNames and modifiedChannelNames for indices 0 to
    /// maxNumberOfGroups - 1, in index order; the insertion in buttonDeleteSignal_Click expects
    /// that order to be ascending by channel number.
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

      for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
      {
        listBoxChannels.Items.Add(PatternGenerator.channelNames[i]);
        listBoxName.Items.Add(PatternGenerator.modifiedChannelNames[i]);
      }
    }
    private void clearSelection()
    {
      for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
      {
        listBoxChannelsInTheGroup.Items.RemoveAt(i);
        listBoxNameInTheGroup.Items.RemoveAt(i);
      }
    }

    /// <summary>
    /// Lists, in slot order, the slots that are built and not protocols, then rebuilds the matching
    /// row map.
    /// </summary>
    private void fillGroupNamesInTheAvailablegroupListBox()
    {
      for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
      {
        if (PatternGenerator.isTheGroupBuilt[i] == true&& PatternGenerator.isTheGroupAProtocol[i] == false)
        {
          listBoxAvailableGroups.Items.Add(PatternGenerator.groupNames[i]);
        }
      }
      getTheIndexOfTheGroupsInTheAvailableGroupListBox();
    }

    /// <summary>
    /// Lists the slots flagged as displayed and not protocols, then rebuilds the row map for the
    /// added list.
    /// </summary>
    private void fillGroupNamesInTheAvddgroupListBox()
    {
      for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
      {
        if (PatternGenerator.isTheGroupDisPlayed[i] == true && PatternGenerator.isTheGroupAProtocol[i] == false)
        {
          listBoxAddedGroups.Items.Add(PatternGenerator.groupNames[i]);
        }
      }
      getTheIndexOfTheGroupsInTheAddedGroupListBox();
    }

    private void listBoxNameInTheGroup_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
      var myListBox1 = GetDescendantByType(listBoxNameInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
      var myListBox2 = GetDescendantByType(listBoxChannelsInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
      myListBox2.ScrollToVerticalOffset(myListBox1.VerticalOffset);
    }

    private void listBoxChannelsInTheGroup_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
      var myListBox1 = GetDescendantByType(listBoxChannelsInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
      var myListBox2 = GetDescendantByType(listBoxNameInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
      myListBox2.ScrollToVerticalOffset(myListBox1.VerticalOffset);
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

    /// <summary>
    /// Puts every channel back into the available lists and empties the group lists; it leaves the
    /// name box and editMode unchanged.
    /// </summary>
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
    /// Checks and stores the group being built. The name must be nonempty and differ from every
    /// slot name and every channel display name, and the group needs at least one channel; each
    /// failed check shows its message and stores nothing. On success the group goes into the first
    /// free slot, the next default name is suggested, the lists are reset and edit mode ends.
    /// buttonCreateGroup_Click checks the slot count before calling; buttonModifyGroup_Click does
    /// not. Any exception shows the general invalid-name message.
    /// </summary>
    private void getGroupName()
    {
      try
      {
        string groupName = textBoxGroupName.Text;
        if (groupName == "")
        {
          MessageBox.Show("This group does not have a name. Please enter a valid name.", this.Title);
        }
        else
        {
          bool invalidName = false;
          for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
          {
            if (groupName == PatternGenerator.groupNames[i])
            {
              invalidName = true;
              break;
            }
          }
          for (int i = 0; i < PatternGenerator.modifiedChannelNames.Length; i++)
          {
            if (groupName == PatternGenerator.modifiedChannelNames[i])
            {
              invalidName = true;
              break;
            }
          }
          if (invalidName == false)
          {
            if (listBoxChannelsInTheGroup.Items.Count > 0)
            {
              int group = 0;
              int groupNumber = 0;

              for (group = 0; group < PatternGenerator.maxNumberOfGroups; group++)
              {
                if (PatternGenerator.isTheGroupBuilt[group] == false) break;
              }
              groupNumber = group;
              getTheChannelsInTheGroup(group);

              PatternGenerator.groupNames[groupNumber] = groupName;
              PatternGenerator.isTheGroupBuilt[groupNumber] = true;
              PatternGenerator.numberOfBuiltGroups++;
              PatternGenerator.numberOfelementsInTheGroup[groupNumber] = numberOfElements;
              listBoxAvailableGroups.Items.Add(PatternGenerator.groupNames[groupNumber]);
              getTheIndexOfTheGroupsInTheAvailableGroupListBox();
              // After a save, an exception here means no default name is left, and it is reported
              // as the group limit.
              try
              {
                writeNamesInTheGroupNameTextBox();
              }
              catch
              {
                MessageBox.Show("You have reached the maximum number of groups.", this.Title);
                textBoxGroupName.Text = "";
              }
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
            MessageBox.Show("The name '" + groupName + "' is used for another group. Please enter a different name.", this.Title);
          }
        }
      }
      catch (Exception)
      {
        MessageBox.Show("Please enter a valid name.", this.Title);
      }
    }

    /// <summary>
    /// For each row j, stores the first slot i that holds the same name. A row whose name no slot
    /// holds keeps its earlier map value. Slot names are kept unique on save, so each row maps back
    /// to a single slot.
    /// </summary>
    private void getTheIndexOfTheGroupsInTheAvailableGroupListBox()
    {
      for (int j = 0; j < listBoxAvailableGroups.Items.Count; j++)
      {
        for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
        {
          if (Convert.ToString(listBoxAvailableGroups.Items[j]) == PatternGenerator.groupNames[i])
          {
            groupIndexInTheAvaiableGroupWindow[j] = i;
            break;
          }
        }
      }
    }
    private void getTheIndexOfTheGroupsInTheAddedGroupListBox()
    {
      for (int j = 0; j < listBoxAddedGroups.Items.Count; j++)
      {
        for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
        {
          if (Convert.ToString(listBoxAddedGroups.Items[j]) == PatternGenerator.groupNames[i])
          {
            groupIndexInTheAddedGroupWindow[j] = i;
            break;
          }
        }
      }
    }
    /// <summary>
    /// Marks the selected available group as displayed: it sets groupIndexToBeAdded, addGroup and
    /// isTheGroupDisPlayed for the group's slot in PatternGenerator and adds the name to the added
    /// list. A group that is already in the added list only gets a message.
    /// </summary>
    private void buttonAddGroups_Click(object sender, RoutedEventArgs e)
    {
      getTheIndexOfTheGroupsInTheAvailableGroupListBox();
      if (listBoxAvailableGroups.SelectedIndex < 0)
      {
        MessageBox.Show("Please select a group.", this.Title);
        return;
      }

      string groupName = Convert.ToString(listBoxAvailableGroups.Items[listBoxAvailableGroups.SelectedIndex]);
     bool theGroupIsThere = false;
      for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
      {
        if (groupName == Convert.ToString(listBoxAddedGroups.Items[i]))
        {
          theGroupIsThere = true;
          break;
        }
      }

      if (theGroupIsThere == false)
      {
        for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
        {
          if (groupName == PatternGenerator.groupNames[i])
          {
            PatternGenerator.groupIndexToBeAdded = i;
            PatternGenerator.addGroup[PatternGenerator.groupIndexToBeAdded] = true;
            PatternGenerator.isTheGroupDisPlayed[i] = true;
            break;
          }
        }
        listBoxAddedGroups.Items.Add(groupName);
      }
      else
      {
        MessageBox.Show("Group '" + groupName + "' is already displayed", "Groups...");
      }
    }
    private void buttonRemoveGroups_Click(object sender, RoutedEventArgs e)
    {
      remove();
    }
    /// <summary>
    /// Takes the selected displayed group off the added list and sets removeGroup and not-displayed
    /// for its slot. The map is rebuilt and the slot read before RemoveAt, because removing a row
    /// shifts the rows after it.
    /// </summary>
    void remove()
    {
      if (listBoxAddedGroups.SelectedIndex < 0)
      {
        MessageBox.Show("Please select a group.", this.Title);
        return;
      }
      getTheIndexOfTheGroupsInTheAddedGroupListBox();
      PatternGenerator.groupIndexToBeRemoved = groupIndexInTheAddedGroupWindow[listBoxAddedGroups.SelectedIndex];
      PatternGenerator.removeGroup[PatternGenerator.groupIndexToBeRemoved] = true;
      listBoxAddedGroups.Items.RemoveAt(listBoxAddedGroups.SelectedIndex);
      PatternGenerator.isTheGroupDisPlayed[PatternGenerator.groupIndexToBeRemoved] = false;
    }

    private void textBoxGroupName_KeyDown(object sender, KeyEventArgs e)
    {
    }

    /// <summary>
    /// Reverses the group in place by appending copies in reverse order, then removing by value,
    /// where each removal takes the first match. With A, B, C the list becomes A B C C B A, and the
    /// three removals leave C B A. The local numberOfElements hides the field, which stays
    /// unchanged.
    /// </summary>
    private void buttonReverseOrder_Click(object sender, RoutedEventArgs e)
    {
      int numberOfElements = listBoxChannelsInTheGroup.Items.Count;
      for (int i = 0; i < numberOfElements; i++)
      {
        listBoxChannelsInTheGroup.Items.Add(listBoxChannelsInTheGroup.Items[numberOfElements-1 - i]);
        listBoxNameInTheGroup.Items.Add(listBoxNameInTheGroup.Items[numberOfElements-1 - i]);
      }
      for (int i = 0; i < numberOfElements; i++)
      {
        listBoxChannelsInTheGroup.Items.Remove(listBoxChannelsInTheGroup.Items[i]);
        listBoxNameInTheGroup.Items.Remove(listBoxNameInTheGroup.Items[i]);
      }
    }

    private void buttonCreateGroup_Click(object sender, RoutedEventArgs e)
    {
      // Create is refused once numberOfBuiltGroups equals maxNumberOfGroups, so getGroupName is
      // only reached while a free slot exists.
      if (PatternGenerator.numberOfBuiltGroups== PatternGenerator.maxNumberOfGroups)
        MessageBox.Show("You have reached the maximum number of groups.", this.Title);
      else
        getGroupName();
    }
    /// <summary>
    /// Loads the selected group for editing. An edit already open is first saved through
    /// getGroupName. Both channel panes are reset, the group's name and channels go back into the
    /// editor and out of the available lists, and the slot is queued for deletion. The Delete flag
    /// is not set here, so the slot's protocol data and channel table survive. Its old name passes
    /// the uniqueness check on save only after update has run distructTheGroup and blanked it.
    /// </summary>
    private void buttonModifyGroup_Click(object sender, RoutedEventArgs e)
    {
      if (listBoxAvailableGroups.SelectedIndex < 0)
      {
        MessageBox.Show("Please select a group.", this.Title);
        return;
      }
      if (editMode == true) getGroupName();

      clear();
      getTheIndexOfTheGroupsInTheAvailableGroupListBox();

      int groupIndex = groupIndexInTheAvaiableGroupWindow[listBoxAvailableGroups.SelectedIndex];
      textBoxGroupName.Text = PatternGenerator.groupNames[groupIndex];
     
      // groups holds zero-based channel numbers, used directly to index channelNames and
      // modifiedChannelNames; each channel is removed from both available lists at the row where
      // its name is found.
      for (int i = 0; i < PatternGenerator.numberOfelementsInTheGroup[groupIndex]; i++)
      {
        int channelNumber = PatternGenerator.groups[groupIndex, i];
        string tempName = PatternGenerator.channelNames[channelNumber];
        for (int j = 0; j < listBoxChannels.Items.Count; j++)
        {
          if ((Convert.ToString(listBoxChannels.Items[j]) == tempName))
          {
            listBoxChannels.Items.RemoveAt(j);
            listBoxName.Items.RemoveAt(j);
            break;
          }
        }

        listBoxChannelsInTheGroup.Items.Add(PatternGenerator.channelNames[channelNumber]);
        listBoxNameInTheGroup.Items.Add(PatternGenerator.modifiedChannelNames[channelNumber]);
      }

      deleteGroup();
      
      editMode = true;
    }
    private void buttonDeletegroup_Click(object sender, RoutedEventArgs e)
    {
      // theGroupIsGoingTobeDeleted becomes true only when a row is selected, and then
      // distructTheGroup also wipes that slot's protocol data and channel table.
      theGroupIsGoingTobeDeleted = listBoxAvailableGroups.SelectedIndex >= 0;
      getTheIndexOfTheGroupsInTheAvailableGroupListBox();

      deleteGroup();
    }
    /// <summary>
    /// Queues the selected slot for distructTheGroup, which update runs on a later tick while
    /// groupIsTakenOutOfTheListBoxes is true. If the group is also in the added list, that flag is
    /// cleared and the group is first taken off display. distruct stays set, so the slot is
    /// destroyed on the first tick after PatternGenerator.groupIsTakenOutOfTheListBoxes is true
    /// again.
    /// </summary>
    private void deleteGroup()
    {
      if (listBoxAvailableGroups.SelectedIndex < 0)
      {
        MessageBox.Show("Please select a group.", this.Title);
        return;
      }
      groupIndexToBeDistructed = groupIndexInTheAvaiableGroupWindow[listBoxAvailableGroups.SelectedIndex];
      distruct = true;
      PatternGenerator.groupIsTakenOutOfTheListBoxes = true;

      for (int i = 0; listBoxAddedGroups.Items.Count > i; i++)
      {
        if (listBoxAddedGroups.Items[i] == listBoxAvailableGroups.SelectedItem)
        {
          PatternGenerator.groupIsTakenOutOfTheListBoxes = false;
          listBoxAddedGroups.SelectedIndex = i;
          remove();
          return;
        }
      }
    }
    /// <summary>
    /// Resets the slot deleteGroup stored so it can be used again. The display format goes back to
    /// binary and the bit order to MSB-first. A group deleted outright also loses its protocol data
    /// and channel table; a group being modified keeps them.
    /// </summary>
    private void distructTheGroup()
    {
      int groupIndex = groupIndexToBeDistructed;
      // The list row is found by name, so this must run before the name is blanked two lines
      // below.
      listBoxAvailableGroups.Items.Remove(PatternGenerator.groupNames[groupIndex]);
      PatternGenerator.numberOfelementsInTheGroup[groupIndex] = 0;
      PatternGenerator.groupNames[groupIndex] = "";
      PatternGenerator.isTheGroupBuilt[groupIndex] = false;
      PatternGenerator.isGroupDisplayedInAnalogFormat[groupIndex] = false;
      PatternGenerator.isGroupDisplayedInHexFormat[groupIndex] = false;
      PatternGenerator.isGroupDisplayedInDecimalFormat[groupIndex] = false;
      PatternGenerator.isGroupDisplayedIn2sComplementFormat[groupIndex] = false;
      PatternGenerator.isGroupDisplayedInASCIIFormat[groupIndex] = false;
      PatternGenerator.isGroupDisplayedInOctalFormat[groupIndex] = false;
      PatternGenerator.isGroupDisplayedInHTMLFormat[groupIndex] = false;
      PatternGenerator.isGroupDisplayedInBinaryFormat[groupIndex] = true;
      PatternGenerator.isMsbMsb[groupIndex] = true;
      PatternGenerator.numberOfBuiltGroups--;

      if (theGroupIsGoingTobeDeleted == true)
      {
        PatternGenerator.numberOfCyclesForThegroup[groupIndex] = 1;
        // Blanks protocol address and data entries 0 to 999 of the slot; numberOfCyclesForThegroup
        // ends at 2.
        for (int j = 0; j < 1000; j++)
        {
          PatternGenerator.numberOfCyclesForThegroup[groupIndex] = 2;
          PatternGenerator.protocolAddress[groupIndex, j] = "";
          PatternGenerator.protocolData[groupIndex, j] = "";
        }
        // Zeroes the slot's row of the channel table across all channel columns.
        for (int j = 0; j < PatternGenerator.maxNumberOfChannels; j++)
        {
          PatternGenerator.groups[groupIndex, j] = 0;
        }
        theGroupIsGoingTobeDeleted = false;
      }
    }
    private void listBoxAvailableGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
    }

    private void listBoxAddedGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {

    }
    /// <summary>
    /// Runs on each timer.refresh tick and acts on one-shot flags in PatternGenerator, clearing
    /// each after use. bringGroupWindowToFront makes the window topmost for one tick only, and the
    /// next tick drops it back.
    /// </summary>
    public void update(object o, EventArgs sender)
    {
      if (PatternGenerator.bringGroupWindowToFront == false)
      {
        Topmost = false;
      }
      else
      {
        Topmost = true;
        PatternGenerator.bringGroupWindowToFront = false;
      }

      // Removes the added-list row whose name matches the slot in groupIndexToBeRemoved, then
      // clears aGroupIsRemoved.
      if (PatternGenerator.aGroupIsRemoved == true)
      {
       for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
        {
          string groupName = Convert.ToString(listBoxAddedGroups.Items[i]);
          if (PatternGenerator.groupNames[PatternGenerator.groupIndexToBeRemoved] == groupName)
          {
            listBoxAddedGroups.SelectedIndex = i;
            listBoxAddedGroups.Items.RemoveAt(i);
            break;
          }
        }
        PatternGenerator.aGroupIsRemoved = false;
      }
      // A reset request empties both group lists and closes the window.
      if (PatternGenerator.resetAndCloseGroupWindow == true)
      {
        while (listBoxAvailableGroups.Items.Count > 0)
        {
          listBoxAvailableGroups.Items.RemoveAt(0);
        }
        while (listBoxAddedGroups.Items.Count > 0)
        {
          listBoxAddedGroups.Items.RemoveAt(0);
        }
        PatternGenerator.resetAndCloseGroupWindow = false;
        this.Close();
      }

      // Completes a deletion queued by deleteGroup; distruct keeps a raised flag from destroying
      // anything when no deletion is pending.
      if (PatternGenerator.groupIsTakenOutOfTheListBoxes == true)
      {
        if (distruct == true)
        {
          distructTheGroup();
          distruct = false;
        }
        PatternGenerator.groupIsTakenOutOfTheListBoxes = false;
      }
      if (PatternGenerator.closeGroupWindow == true)
      {
        this.Close();
        PatternGenerator.closeGroupWindow = false;
      }
      // The suggested default name is written on the first tick after opening, not in the
      // constructor. With every default name taken it throws; the box is then left empty.
      if (isTheNameTextBoxFilled == false)
      {
        try { writeNamesInTheGroupNameTextBox(); } catch { }
        isTheNameTextBoxFilled = true;
      }
    }
    ~patterngeneratorGroupWindow()
    {
      System.GC.Collect();
    }
    private void buttonMinimize_Click(object sender, RoutedEventArgs e)
    {
      WindowState = WindowState.Minimized;
    }
    private void buttonXout_Click(object sender, RoutedEventArgs e)
    {
     // The title-bar X saves a pending valid group in the same way as Cancel.
     saveAndClose();
    }
    /// <summary>
    /// Dragging the custom title bar with the left button held moves the window.
    /// </summary>
    private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
    {
      if (e.LeftButton == MouseButtonState.Pressed)
      {
        DragMove();
      }
    }

    /// <summary>
    /// Resets the lists, then moves the top available row into the group maxNumberOfChannels times,
    /// so the group holds the channels in the available list's order. Each pass selects row 0
    /// again, because the previous removal cleared the selection.
    /// </summary>
    private void buttonTransferAll_Click(object sender, RoutedEventArgs e)
    {
      clear();
      for(int i = 0; i<PatternGenerator.maxNumberOfChannels; i++)
      {
        listBoxChannels.SelectedIndex = 0;

        listBoxNameInTheGroup.Items.Insert(i, listBoxName.SelectedItem);
        listBoxChannelsInTheGroup.Items.Insert(i, listBoxChannels.SelectedItem);

        int sindex = listBoxChannels.SelectedIndex;
        listBoxName.Items.Remove(listBoxName.SelectedItem);
        listBoxChannels.SelectedIndex = sindex;
        listBoxChannels.Items.Remove(listBoxChannels.SelectedItem);
      }
    }
  }
}
