/*
 * Code-behind for a window that picks which channels appear in a mixed-signal view, working
 * entirely through static state on mixedSignal. Two parallel list boxes show channel labels and
 * user-editable names for the channels at indices 8 to 15 that are not yet displayed, row for row.
 * A third list box holds the signals already added. Adding, removing or renaming a signal sets
 * flags and indexes on mixedSignal (addSignal, removeSignal, signalIndexToBeAdded,
 * signalIndexToBeRemoved, fillListBoxes) for other code to act on. A shared timer calls update on
 * each tick, which in turn reacts to flags raised elsewhere by removing an entry, raising the
 * window, or closing it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace DorroVex
{
    public partial class mixedSignalSignalWindow : Window
    {
        /// <summary>
        /// Set to true by clear whenever the added list is emptied; nothing in this class sets it
        /// back to false.
        /// </summary>
        public static bool removeAllSignals;
        private int[] signalIndexInTheAddedSignalsWindow;

        public mixedSignalSignalWindow()
        {
            this.InitializeComponent();
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            // A pending reset request is consumed here, so the flag is cleared even though the
            // window is only being opened.
            if (mixedSignal.resetAndCloseSignalWindow == true)
            {
                while (listBoxAddedSignals.Items.Count > 0)
                {
                    listBoxAddedSignals.Items.RemoveAt(0);
                }
                mixedSignal.resetAndCloseSignalWindow = false;
            }
            signalIndexInTheAddedSignalsWindow = new int[mixedSignal.maxNumberOfChannels];
            buttonCancel.Background = paint.getOnBrush();
            buttonClear.Background = paint.getUtilityBrush();
            buttonAddSignals.Background = paint.getUtilityBrush();
            buttonRemoveSignals.Background = paint.getUtilityBrush();
            // Adding these system brush keys to the channel list's resources replaces the brushes
            // it uses for its selected row with a green background and white text.
            listBoxChannels.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(Color.FromArgb(255, 127, 219, 20)));
            listBoxChannels.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.White);
                
            mixedSignal.aSignalIsRemoved = false;
            // Fills the available lists first and then the added list, both from
            // isTheChannelDisplayed, so every channel shows up in only one of them.
            fillSignalNames();
            fillSignalNamesInTheAddSignalListBox();
            // update now runs on every timer tick; the handler below detaches it when the window
            // closes. Removing a freshly created delegate still works because delegates compare
            // equal by target and method.
            timer.refresh += new System.EventHandler(update);
            this.Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                    window.Closed += (sender2, e2) =>
                    {
                        timer.refresh -= new System.EventHandler(update);
                    };
            };
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            mixedSignal.signalWindowIsAdded = false;
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            mixedSignal.signalWindowIsAdded = false;
            this.Close();
        }

        private void listBoxChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The two list boxes hold matching rows, so selecting a row in one selects the same
            // row in the other and shows its channel label.
            listBoxName.SelectedIndex = listBoxChannels.SelectedIndex;
            channelID.Content = listBoxChannels.SelectedItem;
        }

        private void listBoxName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxChannels.SelectedIndex = listBoxName.SelectedIndex;
            // Puts the selected signal's current name into the text box so it can be edited and
            // confirmed with Return.
            textBoxSignalName.Text = Convert.ToString(listBoxName.SelectedItem);
        }

        private void listBoxName_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Copies the name list's scroll offset onto the channel list so their rows stay
            // aligned.
            var lbScrollViewer = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;
            var lbSSignalsScrollViewer = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            lbSSignalsScrollViewer.ScrollToVerticalOffset(lbScrollViewer.VerticalOffset);
        }


        private void listBoxChannels_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Mirror of the handler above: the channel list's offset drives the name list.
            var lbScrollViewer = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            var lbSSignalsScrollViewer = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;
            lbSSignalsScrollViewer.ScrollToVerticalOffset(lbScrollViewer.VerticalOffset);
        }

        /// <summary>
        /// Searches the visual tree depth-first and returns the first element whose type exactly
        /// equals type; subclasses do not match. Returns null if nothing matches.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null) return null;
            if (element.GetType() == type) return element;
            Visual foundElement = null;
            // Applying the template first creates template parts such as a ListBox's ScrollViewer,
            // which would otherwise be missing from the tree before the control is rendered.
            if (element is FrameworkElement)
                (element as FrameworkElement).ApplyTemplate();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                    break;
            }
            return foundElement;
        }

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
            // Only indices 8 to 15 are offered, and only the ones not already displayed, in
            // ascending index order.
            for (int i = 8; i < 16; ++i)
            {
                if (mixedSignal.isTheChannelDisplayed[i] == false)
                {
                    listBoxChannels.Items.Add(mixedSignal.channelNames[i]);
                    listBoxName.Items.Add(mixedSignal.modifiedChannelNames[i]);
                }
            }
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            clear();
        }

        private void clear()
        {
            // Does nothing when no signal has been added.
            if (listBoxAddedSignals.Items.Count > 0)
            {
                // Works only because both lists always have the same number of rows.
                while (listBoxChannels.Items.Count > 0)
                {
                    listBoxChannels.Items.RemoveAt(0);
                    listBoxName.Items.RemoveAt(0);
                }
                removeAllSignals = true;
                // Marks every channel as not displayed, so the refill that follows offers all of
                // channels 8 to 15 again.
                for (int k = 0; k < mixedSignal.maxNumberOfChannels; ++k)
                {
                    mixedSignal.isTheChannelDisplayed[k] = false;
                }
                fillSignalNames();
                while (listBoxAddedSignals.Items.Count > 0)
                {
                    listBoxAddedSignals.Items.RemoveAt(0);
                }
            }
        }

        private void getSignalName()
        {
            try
            {
                string tempSignalName = textBoxSignalName.Text;
                // An empty name is rejected before any of the checks below.
                if (tempSignalName == "")
                {
                    MessageBox.Show("This signal does not have a name. Please enter a valid name.", this.Title);
                }
                else
                {
                    bool nameAlreadyExists = false;
                    // A new name must differ from every group name and every channel's current
                    // name. Re-entering a signal's unchanged name also matches, so it is rejected.
                    for (int j = 0; j < mixedSignal.groupNames.Length; ++j)
                    {
                        if (tempSignalName == mixedSignal.groupNames[j])
                        {
                            nameAlreadyExists = true;
                            break;
                        }
                    }
                    for (int j = 0; j < mixedSignal.modifiedChannelNames.Length; ++j)
                    {
                        if (tempSignalName == mixedSignal.modifiedChannelNames[j])
                        {
                            nameAlreadyExists = true;
                            break;
                        }
                    }
                    if (nameAlreadyExists == false)
                    {

                        // Turns the channel label into a zero-based index, for example "CH12"
                        // becomes "12" and then 11. If no channel is selected, the string is
                        // empty, int.Parse throws, and the catch below shows its message.
                        string data = Convert.ToString(channelID.Content).Replace("CH", "");
                        int numberInString = int.Parse(data) - 1;
                        mixedSignal.modifiedChannelNames[numberInString] = tempSignalName;
					    // Rebuilds both lists so the new name appears; fillListBoxes asks other
					    // code to refresh its own lists.
					    fillSignalNames();
                        mixedSignal.fillListBoxes = true;
                    }
                    else
                    {
                        MessageBox.Show("The name '" + tempSignalName + "' is used for another signal. Please enter a different name.", this.Title);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Please enter a valid name.", this.Title);
            }
        }

        private void buttonAddSignals_Click(object sender, RoutedEventArgs e)
        {
            if (listBoxName.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a signal.", this.Title);
                return;
            }
            int index = listBoxName.SelectedIndex;
            string str = Convert.ToString(listBoxName.Items[index]);
            // Finds the channel index by matching its current name, and flags that channel to be
            // added and displayed.
            for (int i = 0; i < mixedSignal.maxNumberOfChannels; ++i)
            {
                if (str == mixedSignal.modifiedChannelNames[i])
                {
                    mixedSignal.signalIndexToBeAdded = i;
                    mixedSignal.addSignal[mixedSignal.signalIndexToBeAdded] = true;
                    mixedSignal.isTheChannelDisplayed[i] = true;
                    break;
                }
            }
            listBoxAddedSignals.Items.Add(str);
            // Removing the name row changes the selection, so the channel list is pointed back at
            // the same index before its matching row is removed.
            listBoxName.Items.Remove(listBoxName.SelectedItem);
            listBoxChannels.SelectedIndex = index;
            listBoxChannels.Items.Remove(listBoxChannels.SelectedItem);
        }

        private void buttonRemoveSignals_Click(object sender, RoutedEventArgs e)
        {
            remove();
        }

        private void remove()
        {
            if (listBoxAddedSignals.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a signal.", this.Title);
                return;
            }

            // Must run first: the lines below and putTheSignalBackIntoThelistBoxChannels all read
            // the index it stores in signalIndexToBeRemoved.
            getTheIndexOfTheSignalInTheAddedSignalsListBoxToBeRemoved();

            mixedSignal.removeSignal[mixedSignal.signalIndexToBeRemoved] = true;
            mixedSignal.isTheChannelDisplayed[mixedSignal.signalIndexToBeRemoved] = false;
            listBoxAddedSignals.Items.RemoveAt(listBoxAddedSignals.SelectedIndex);
            putTheSignalBackIntoThelistBoxChannels();
        }

        private void putTheSignalBackIntoThelistBoxChannels()
        {
            int str = 0;
            int i;
            // Finds the first row whose channel number is greater than the zero-based removed
            // index. For index 10, "CH11" itself is absent, so the loop stops at CH12 or above,
            // which keeps the list in ascending order. If no row qualifies, i ends at Count and
            // the row is appended.
            for (i = 0; (listBoxChannels.Items.Count > i); ++i)
            {
                string strArr = Convert.ToString(listBoxChannels.Items[i]).Replace("CH", "");
                str = int.Parse(strArr);
                if (str > mixedSignal.signalIndexToBeRemoved)
                    break;
            }
            listBoxName.Items.Insert(i, mixedSignal.modifiedChannelNames[mixedSignal.signalIndexToBeRemoved]);
            listBoxChannels.Items.Insert(i, mixedSignal.channelNames[mixedSignal.signalIndexToBeRemoved]);
        }

        private void textBoxSignalName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                getSignalName();
            }
        }

        public void update(object o, EventArgs sender)
        {
            // When bringSignalWindowToFront is set, the window is made topmost for one tick and
            // the flag is cleared, so the next tick sets Topmost back to false.
            if (!mixedSignal.bringSignalWindowToFront)
            {
                this.Topmost = false;
            }
            else
            {
                this.Topmost = true;
                mixedSignal.bringSignalWindowToFront = false;
            }
            // When the shared removal flag is raised, the added entry whose name matches
            // signalIndexToBeRemoved is taken out and its channel returned to the available lists.
            // The flag stays set until such a match is found.
            if (mixedSignal.aSignalIsRemoved == true)
            {
                for (int j = 0; j < listBoxAddedSignals.Items.Count; ++j)
                {
                    string str = Convert.ToString(listBoxAddedSignals.Items[j]);
                    if (mixedSignal.modifiedChannelNames[mixedSignal.signalIndexToBeRemoved] == str)
                    {
                        listBoxAddedSignals.Items.RemoveAt(j);
                        mixedSignal.isTheChannelDisplayed[mixedSignal.signalIndexToBeRemoved] = false;
                        mixedSignal.aSignalIsRemoved = false;
                        putTheSignalBackIntoThelistBoxChannels();
                        break;
                    }
                }
            }
            // A reset request empties the added list and closes the window.
            if (mixedSignal.resetAndCloseSignalWindow == true)
            {
                while (listBoxAddedSignals.Items.Count > 0)
                {
                    listBoxAddedSignals.Items.RemoveAt(0);
                }
                mixedSignal.resetAndCloseSignalWindow = false;
                Close();
            }
            if (mixedSignal.closeSignalWindow == true)
            {
                this.Close();
                mixedSignal.closeSignalWindow = false;
            }
        }

        private void fillSignalNamesInTheAddSignalListBox()
        {
            // Scans every channel up to maxNumberOfChannels, not just indices 8 to 15.
            for (int i = 0; i < mixedSignal.maxNumberOfChannels; ++i)
            {
                if (mixedSignal.isTheChannelDisplayed[i] == true)
                {
                    listBoxAddedSignals.Items.Add(mixedSignal.modifiedChannelNames[i]);
                }
            }
        }

        private void getTheIndexOfTheSignalInTheAddedSignalsListBoxToBeRemoved()
        {
            // Maps the selected added name back to its channel index by matching current names; if
            // nothing matches, signalIndexToBeRemoved keeps its previous value.
            for (int j = 0; j < mixedSignal.maxNumberOfChannels; ++j)
            {
                if (Convert.ToString(listBoxAddedSignals.Items[listBoxAddedSignals.SelectedIndex])
                    == mixedSignal.modifiedChannelNames[j])
                {
                    mixedSignal.signalIndexToBeRemoved = j;
                    break;
                }
            }
        }

        ~mixedSignalSignalWindow()
        {
            GC.Collect();
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            mixedSignal.signalWindowIsAdded = false;
            this.Close();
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
    }
}
