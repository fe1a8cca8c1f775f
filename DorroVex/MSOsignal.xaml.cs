using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DorroVex
{
    public partial class MSOsignal : Window
    {
        public static Boolean removeAllSignals;
        private int[] signalIndexInTheAddedSignalsWindow;

        //constructor
        public MSOsignal()
        {
            InitializeComponent();
            //set the title bar to the current menu title bar background
            borderTitleBar.Background = Menu.titleBackgroundBrush;

            //if the reset button is pushed, clear the signals added window
            //for the next plot
            if (MSO.resetAndCloseSignalWindow)
            {
                // Only runs when a pending reset is left over. The list is still empty at this
                // point, because it is filled further down.
                while (listBoxAddedSignals.Items.Count > 0)
                { listBoxAddedSignals.Items.RemoveAt(0); }
                MSO.resetAndCloseSignalWindow = false;
            }

            //the index is used to put a signal back in the proper listBoxChannel (i.e. CH1 to CH8, and so on)
            signalIndexInTheAddedSignalsWindow = new int[MSO.maxNumberOfChannels];

            //color buttons
            buttonCancel.Background = paint.getOnBrush();
            buttonClear.Background = paint.getUtilityBrush();
            buttonAddSignals.Background = paint.getUtilityBrush();
            buttonRemoveSignals.Background = paint.getUtilityBrush();

            //color of signals in listBoxChannels when selected
            listBoxChannels.Resources.Add(SystemColors.ControlBrushKey,
                new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 127, 219, 20)));
            //color of the text when selected
            listBoxChannels.Resources.Add(SystemColors.ControlTextBrushKey, System.Windows.Media.Brushes.White);

            // Clears any stale plot-side removal so update does not act on it when this window
            // opens.
            MSO.aSignalIsRemoved = false;

            //fill the listbox named: listBoxChannels and listBoxName, with all the signals on the X-axis.
            fillSignalNames();

            //fill the signal AddSignals list box with signals
            fillSignalNamesInTheAddSignalListBox();

            //assign a subroutine named update (see below) to the timer
            timer.refresh += update;

            //load the window
            Loaded += (sender, e) =>
            {
                // Unhooks the timer handler when the owning window closes. Without this, update
                // would keep running against a closed window.
                Window parentWindow = Window.GetWindow(this);
                if (parentWindow != null)
                {
                    parentWindow.Closed += (sender2, e2) =>
                    {
                    timer.refresh -= update;
                maximizeProcessingWindow.colorPlotBorder();
                }; ;
            }
            };
        }//close constructor

        //when the cancel button is pushed, do not add any signals to the Plot
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            MSO.signalWindowIsAdded = false; //basically close the window
            Close();
        }

        //this routine closes the window using the normal window close button on the window itself
        private void Window_Closed(object sender, EventArgs e)
        {
            // Calling Close again from within Closed on an already closed window is expected to
            // have no further effect. The flag is what tells the main window this one has gone.
            MSO.signalWindowIsAdded = false; //basically close the window
            Close();
        }

        //make the listBoxes move up and down together
        private void listBoxChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The two selection handlers set each other's index. Once the indices match, WPF
            // raises no further change, so the loop stops.
            listBoxName.SelectedIndex = listBoxChannels.SelectedIndex;
            channelID.Content = listBoxChannels.SelectedItem;
        }

        //make the listBoxes move up and down together
        private void listBoxName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxChannels.SelectedIndex = listBoxName.SelectedIndex;
            // Shows the display name of the selected row in the rename box.
            textBoxSignalName.Text = Convert.ToString(listBoxName.SelectedItem);
        }

        //make the listboxes scroll together, when the right list is scrolled (i.e. get the handlers)
        private void listBoxName_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            //get ScrollViewer from ListBox
            ScrollViewer FoundScrollViewerRight = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;
            // The handlers find each list's ScrollViewer on every scroll event. Scrolling one list
            // moves the other, which raises its own event. That event ends once the offsets are
            // equal.
            ScrollViewer FoundScrollViewerLeft = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;

            //fix scrollviewerLeft to equal scrollviewerRight to keep scrolling together
            FoundScrollViewerLeft.ScrollToVerticalOffset(FoundScrollViewerRight.VerticalOffset);
        }

        //make the listboxes scroll together, when the left list is scrolled
        private void listBoxChannels_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            //get ScrollViewer from ListBox
            ScrollViewer FoundScrollViewerLeft = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer FoundScrollViewerRight = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;

            //fix scrollviewerRight to equal scrollviewerLeft to keep scrolling together
            FoundScrollViewerRight.ScrollToVerticalOffset(FoundScrollViewerLeft.VerticalOffset);
        }

        //grab the type of element
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null) return null;
            // A match requires the exact type, not a subclass. The search is depth-first and
            // returns the first match found.
            if (element.GetType() == type) return element;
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
                { break; }
            }
            return foundElement;
        }

        //fill the signal names in the listboxes
        private void fillSignalNames()
        {
            //clear any signal names in the listboxes D15 - D0
            while (listBoxChannels.Items.Count > 0)
            { listBoxChannels.Items.RemoveAt(0); }

            //clear any signal names in the listboxes D15 - D0
            while (listBoxName.Items.Count > 0)
            { listBoxName.Items.RemoveAt(0); }

            //populate the listboxes D15 - D0
            for (int z = 0, v = (MSO.maxNumberOfChannels - 1); v > (z - 1); v--)
            {
                if (MSO.isTheChannelDisplayed[v] == false)
                {
                    listBoxChannels.Items.Add(MSO.channelNames[v]);
                    listBoxName.Items.Add(MSO.modifiedChannelNames[v]);
                }
            }
        }

        //click on the clear button; this removes all the added signals in the listBoxAddedSignals,
        //and it puts back all of the signals for the full listBoxChannels
        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            clear();
        }

        //clear all the signals added, and return the signals to listBoxChannels
        private void clear()
        {
            // Does nothing when no signals are added, so the lists are not rebuilt needlessly.
            if (listBoxAddedSignals.Items.Count > 0)
            {
                while (listBoxChannels.Items.Count > 0)
                {
                    listBoxChannels.Items.RemoveAt(0);
                    listBoxName.Items.RemoveAt(0);
                }

                // A static flag left set for the plot side to act on. This window never clears it.
                removeAllSignals = true;

                for (int x = 0; x < MSO.maxNumberOfChannels; x++)
                {
                    MSO.isTheChannelDisplayed[x] = false;
                }

                fillSignalNames();
                while (listBoxAddedSignals.Items.Count > 0)
                { listBoxAddedSignals.Items.RemoveAt(0); }
            }
        }

        //get the signal name from the textBoxSignalName
        private void getSignalName()
        {
            try
            {
                string newSignalName = textBoxSignalName.Text;
                if (newSignalName == "")
                {
                    MessageBox.Show("This signal does not have a name. Please enter a valid name.",Title);
                }
                else
                {
                    //check that the signal name is not being used for any other signals
                    Boolean foundTheSignalName = false;
                    // The new name must not match any group name or any channel's current name,
                    // including the channel being renamed. Re-entering the same name is therefore
                    // reported as already in use.
                    for (int i = 0; i < MSO.groupNames.Length; i++)
                    {
                        if (newSignalName == MSO.groupNames[i])
                        {
                            foundTheSignalName = true;
                            break;
                        }
                    }
               
                    for (int i = 0; i < MSO.modifiedChannelNames.Length; i++)
                    {
                        if (newSignalName == MSO.modifiedChannelNames[i])
                        {
                            foundTheSignalName = true;
                            break;
                        }
                    }

                    if (foundTheSignalName == false)
                    {
                        //get the signal index
                        string signalName = (Convert.ToString(channelID.Content)).Replace("CH2B", "").Replace("CH", "");
                        // int.Parse throws on text it cannot read. The catch block below turns
                        // that into the generic "valid name" message.
                        int signalIndex = int.Parse(signalName) - 1;
                        MSO.modifiedChannelNames[signalIndex] = newSignalName;

                        //update and refresh the signal listboxes
                        fillSignalNames();
                        // Sets a flag for the other windows to pick up, so they refresh their own
                        // lists with the new name.
                        MSO.fillListBoxes = true;
                    } 
                    else
                        MessageBox.Show("The name '" + newSignalName + "' is used for another signal. Please" +
                             " enter a different name.",Title);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter a valid name.", Title);
            }
        }

        //click on the add signals button and display the signal in the plot
        //if there is only one group, it gets added automatically
        private void buttonAddSignals_Click(object sender, RoutedEventArgs e)
        {
            if(listBoxName.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a signal.", Title);
                return;
            }
            // The index is read before any removal. The two lists share the same row positions, so
            // x also selects the matching entry in listBoxChannels.
            int x = listBoxName.SelectedIndex;
            string p = Convert.ToString(listBoxName.Items[x]);

            // Channels are found by their current name, so this relies on names being unique,
            // which the rename check enforces. The first match wins.
            for (int i = 0; i < MSO.maxNumberOfChannels; i++)
            {
                if (p == MSO.modifiedChannelNames[i])
                {
                    MSO.signalIndexToBeAdded = i;
                    // These flags request the plot to add the channel. They are set in shared
                    // state rather than by a direct call.
                    MSO.addSignal[MSO.signalIndexToBeAdded] = true;
                    MSO.isTheChannelDisplayed[i] = true;
                    break;
                };
            }

            listBoxAddedSignals.Items.Add(p);
            listBoxName.Items.Remove(listBoxName.SelectedItem);
            // Selecting x in listBoxChannels fires its SelectionChanged handler, which writes x
            // back into listBoxName.SelectedIndex. The item is then removed through the selection.
            listBoxChannels.SelectedIndex = x;
            listBoxChannels.Items.Remove(listBoxChannels.SelectedItem);
        }

        //click on the buttonRemoveSignals and remove the selected item from the listBoxAddedSignals
        //and put it back in the listBoxChannels 
        private void buttonRemoveSignals_Click(object sender, RoutedEventArgs e)
        {
            remove();
        }

        //remove the selected signal from the Plot
        private void remove()
        {
            if(listBoxAddedSignals.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a signal.", Title);
                return;
            }

            //get the signal index
            getTheIndexOfTheSignalInTheAddedSignalsListBoxToBeRemoved();

            //remove the signal from the plot
            MSO.removeSignal[MSO.signalIndexToBeRemoved] = true;
            MSO.isTheChannelDisplayed[MSO.signalIndexToBeRemoved] = false;

            //remove the signal from the AddSignal list box
            listBoxAddedSignals.Items.RemoveAt(listBoxAddedSignals.SelectedIndex);
            
            //put the signal back in the listBoxChannel
            //(i.e. CH1 then CH2 then CH3, and so on)
            putTheSignalBackIntoThelistBoxChannels();
        }

        //put the signal back in the listBoxChannel (i.e. CH1 then CH2 then CH3, and so on)
        private void putTheSignalBackIntoThelistBoxChannels()
        {
            // Scans the available list, which is kept in ascending channel order, for the first
            // entry whose number is greater than the removed index. Because the index is
            // zero-based and the names are one-based, a removed index of 2 (CH3) stops at the
            // first entry numbered 3 or higher, which puts CH3 just before CH4. If no entry
            // qualifies, tempIndex ends at Items.Count and the signal is appended.
            int actualSignalNumber = 0;
            int tempIndex = 0;
            for (tempIndex = 0; listBoxChannels.Items.Count > tempIndex; tempIndex++)
            {
                string realName = (Convert.ToString(listBoxChannels.Items[tempIndex])).Replace("CH2B", "").Replace("CH", "");
                actualSignalNumber = int.Parse(realName);
                if (actualSignalNumber > MSO.signalIndexToBeRemoved)
                {
                    break;
                }
            }
            // Both lists are inserted at the same position, so their rows stay paired for the
            // linked selection and scrolling.
            listBoxName.Items.Insert(tempIndex, MSO.modifiedChannelNames[MSO.signalIndexToBeRemoved]);
            listBoxChannels.Items.Insert(tempIndex, MSO.channelNames[MSO.signalIndexToBeRemoved]);
        }

        //press the return key after entering a name in the textboxSignalName, which changes the name of the signal
        private void textBoxSignalName_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                getSignalName();                
            }
        }

        //subroutine add to the timer (see constructor method above)
        public void update(object o, EventArgs sender)
        {
            // A one-shot request: it raises the window to topmost once, then clears the flag, so
            // on the next tick Topmost drops back to false.
            if (MSO.bringSignalWindowToFront == false)
                Topmost = false;
            if (MSO.bringSignalWindowToFront == true)
            {
                Topmost = true;
                MSO.bringSignalWindowToFront = false;
            }

            //This signal is being removed from the MSO.chart plot, so remove it from
            //the list box of added signals
            if (MSO.aSignalIsRemoved == true)
            {
                // Handles a signal removed from the plot itself. MSO.signalIndexToBeRemoved is
                // expected to hold that channel's index. The flag is cleared only when a matching
                // entry is found here.
                for (int i=0; i < listBoxAddedSignals.Items.Count; i++)
                {
                    string tempName = Convert.ToString(listBoxAddedSignals.Items[i]);
                    if(MSO.modifiedChannelNames[MSO.signalIndexToBeRemoved] == tempName)
                    {
                        listBoxAddedSignals.Items.RemoveAt(i);
                        MSO.isTheChannelDisplayed[MSO.signalIndexToBeRemoved] = false;
                        MSO.aSignalIsRemoved = false;
                        putTheSignalBackIntoThelistBoxChannels();
                        break;
                    }
                }
            }

            //close the signal window if the reset button is pushed
            if (MSO.resetAndCloseSignalWindow)
            {
                // Empties the added list before closing, and clears the flag so the next window
                // built does not also reset.
                while (listBoxAddedSignals.Items.Count > 0)
                { listBoxAddedSignals.Items.RemoveAt(0); }
                MSO.resetAndCloseSignalWindow = false;
                Close();
            }

            //close the signal window if requested
            if (MSO.closeSignalWindow)
            {
                Close();
                MSO.closeSignalWindow = false;
            }
        }

        //fill the names in the signal added windows
        private void fillSignalNamesInTheAddSignalListBox()
        {
            for (int i=0; i < MSO.maxNumberOfChannels; i++)
            {
                if (MSO.isTheChannelDisplayed[i] == true)
                {
                    listBoxAddedSignals.Items.Add(MSO.modifiedChannelNames[i]);
                }
            }
        }

        //get the index of the signal in the AddSignal listbox
        private void getTheIndexOfTheSignalInTheAddedSignalsListBoxToBeRemoved()
        {
            // Maps the selected added name back to its channel index by name. If nothing matches,
            // signalIndexToBeRemoved keeps its previous value.
            for(int i=0; i < MSO.maxNumberOfChannels; i++)
            {
                string tempString = Convert.ToString(listBoxAddedSignals.Items[listBoxAddedSignals.SelectedIndex]);
                if (tempString == MSO.modifiedChannelNames[i])
                {
                    MSO.signalIndexToBeRemoved = i;
                    break;
                }
            }
        }

        //some garbage collection
        ~MSOsignal()
        {
            // Forces a full collection from the finalizer whenever this window is finalized.
            GC.Collect();
        }

        //minimize the window
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        //close the window using the X in the upper right hand corner
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            MSO.signalWindowIsAdded = false; //basically close the window
            Close();
        }

        //move the plot using mouse clicks on the title bar
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is only valid while the left button is down, which is why it is checked
                // first. The window has no system title bar because WindowStyle is None.
                DragMove();
            }
        }
    }//close public class
}
