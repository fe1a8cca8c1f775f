using System;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace DorroVex
{
    //===============================================================================
    //
    //    patterngeneratorSignalWindow.xaml.cs
    //    This is a signal window to add and remove the signals
    //
    //===============================================================================
    public partial class patterngeneratorSignalWindow : Window 
    {
        public static bool pRemoveAllSignals;
        private int[] signalIndexInTheAddedSignalsWindow;

        //Constructor
        public patterngeneratorSignalWindow()
        {
            this.InitializeComponent();
            borderTitleBar.Background = Menu.titleBackgroundBrush;

            // A reset may have been requested while no window was open; the flag is cleared here
            // so update does not close the new window on its first tick.
            if(PatternGenerator.resetAndCloseSignalWindow)
            {
                while (listBoxAddedSignals.Items.Count > 0)
                    listBoxAddedSignals.Items.RemoveAt(0);

                PatternGenerator.resetAndCloseSignalWindow = false;
            }

            signalIndexInTheAddedSignalsWindow = new int[PatternGenerator.maxNumberOfChannels];
            buttonCancel.Background = paint.getOnBrush();
            buttonClear.Background = paint.getUtilityBrush();
            buttonAddSignals.Background = paint.getUtilityBrush();
            buttonRemoveSignals.Background = paint.getUtilityBrush();

            listBoxChannels.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(Color.FromArgb(255, 127, 219, 20)));
            listBoxChannels.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.White);
            PatternGenerator.aSignalIsRemoved = false;
            fillSignalNames();
            fillSignalNamesInTheAddSignalListBox();
            // The handler is removed when the hosting window closes. Otherwise the static refresh
            // event would keep this window alive and keep calling update after it is closed.
            timer.refresh += new EventHandler(update);

            //stop listening to the timer after the signal window is closed
            Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if(window != null)
                    window.Closed += (sender2, e2) => {
                        timer.refresh -= new EventHandler(update);
                    };
            };

        }//End of constructor

        //The close button is pressed
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.signalWindowIsAdded = false;
            this.Close();
        }//End of cancel button press


        //The signal window is closed
        private void Window_Closed(object sender, EventArgs e)
        {
            // Closed has already fired at this point; this handler mainly clears
            // signalWindowIsAdded when the window closes by any route.
            PatternGenerator.signalWindowIsAdded = false;
            this.Close();
        }


        //When the item is selected in listBoxChannels, move to the same item in listBoxName and show the channel in channelID.
        private void listBoxChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxName.SelectedIndex = listBoxChannels.SelectedIndex;
            channelID.Content = listBoxChannels.SelectedItem;
        }//End of listBoxChannels


        //When the item is selected in listBoxName, move to the same item in listBoxChannels and the text in textBoxSignalName.
        private void listBoxName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxChannels.SelectedIndex = listBoxName.SelectedIndex;
            textBoxSignalName.Text = Convert.ToString(listBoxName.SelectedItem);
        }//End of listBoxName


        //When the scrollbar is moving in listBoxName, move the scrollbar in listBoxChannels.
        private void listBoxName_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Each list's ScrollChanged moves the other list, which raises its own ScrollChanged;
            // the second pass finds the offsets already equal and stops there.
            ScrollViewer scrollViewerDataRight = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer scrollViewerDataLeft = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewerDataLeft.ScrollToVerticalOffset(scrollViewerDataRight.VerticalOffset);
        }


        //When the scrollbar is moving in listBoxChannels, move the scrollbar in listBoxName.
        private void listBoxChannels_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewerDataLeft = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer scrollViewerDataRight = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewerDataRight.ScrollToVerticalOffset(scrollViewerDataLeft.VerticalOffset);
        }


        /// <summary>
        /// Depth-first search for the first visual whose exact runtime type matches; subclasses of
        /// the type do not count. ApplyTemplate is called so that templated parts such as a
        /// ListBox's ScrollViewer exist before the children are walked. Returns null when nothing
        /// matches.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null)
                return null;

            if (element.GetType() == type)
                return element;

            Visual foundElement = null;

            if (element is FrameworkElement)
                (element as FrameworkElement).ApplyTemplate();

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = this.GetDescendantByType(visual, type);

                if (foundElement != null)
                    break;
            }

            return foundElement;
        }//End of GetDescendantByType


        private void fillSignalNames()
        {
            while (listBoxChannels.Items.Count > 0)
                listBoxChannels.Items.RemoveAt(0);

            while (listBoxName.Items.Count > 0)
                listBoxName.Items.RemoveAt(0);

            // Walks from the highest channel down to the lowest, so the lists show the top channel
            // first. Only channels not yet displayed are listed, and listBoxChannels and
            // listBoxName get the same row for each channel.
            for (int i = PatternGenerator.maxNumberOfChannels - 1; i > -1; i--)
                if (!PatternGenerator.isTheChannelDisplayed[i])
                {
                    listBoxChannels.Items.Add(PatternGenerator.channelNames[i]);
                    listBoxName.Items.Add(PatternGenerator.modifiedChannelNames[i]);
                }

        }//End of fillSignalNames function


        //The clear button is clicked
        //this button is to remove all of the signals from DAQ.
        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            clear ();
        }//End of Clear button event


        /// <summary>
        /// The outer loop runs only when listBoxAddedSignals has items, so Clear does nothing if no
        /// signal has been added. pRemoveAllSignals is set to true here and is not reset in this
        /// class.
        /// </summary>
        private void clear ()
        {
            while (listBoxAddedSignals.Items.Count > 0)
            {
                // Both lists are emptied together, one row at a time, so they stay the same
                // length.
                while (listBoxChannels.Items.Count > 0)
                {
                    listBoxChannels.Items.RemoveAt(0);
                    listBoxName.Items.RemoveAt(0);
                }

                pRemoveAllSignals = true;
                for(int i=0; i<PatternGenerator.maxNumberOfChannels; i++)
                    PatternGenerator.isTheChannelDisplayed[i] = false;

                fillSignalNames();

                // Emptying listBoxAddedSignals ends the outer loop after one pass.
                while (listBoxAddedSignals.Items.Count > 0)
                    listBoxAddedSignals.Items.RemoveAt(0);
            }
        }//End of clear function


        //Gets a signal name from textBoxSignalName.
        private void getSignalName()
        {
            try
            {
                string str = textBoxSignalName.Text;

                if (str == "")
                    MessageBox.Show("This signal does not have a name. Please enter a valid name.", Title);
                else
                {
                    bool result = false;

                    for (int i = 0; i < PatternGenerator.groupNames.Length; i++)
                        if (str == PatternGenerator.groupNames[i])
                        {
                            result = true;
                            break;
                        }

                    for (int i = 0; i < PatternGenerator.modifiedChannelNames.Length; i++)
                        if (str == PatternGenerator.modifiedChannelNames[i])
                        {
                            result = true;
                            break;
                        }

                    if (!result)
                    {
                        // channelID holds a channel name such as "CH5"; removing "CH" and
                        // subtracting 1 gives the zero-based index 4. If the label is empty or not
                        // in that form, int.Parse throws and the catch shows "Please enter a valid
                        // name."
                        string strChannelID = Convert.ToString(channelID.Content).Replace("CH", "");
                        int index = int.Parse(strChannelID) - 1;

                        PatternGenerator.modifiedChannelNames[index] = str;
                        fillSignalNames();
                        // fillSignalNames rebuilds both lists from the shared arrays, so the new
                        // name appears at once. fillListBoxes then signals the main program to
                        // refresh its own lists.
                        PatternGenerator.fillListBoxes = true;
                    }
                    else
                        MessageBox.Show("The name '" + str + "' is used for another signal. Please enter a different name.", Title);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter a valid name.", Title);
            }

        }//End of getSignalName


        //When the add signals button is clicked, the selected signals is added and is removed from the listbox.
        private void buttonAddSignals_Click(object sender, RoutedEventArgs e)
        {
            if (listBoxName.SelectedIndex < 0)
                MessageBox.Show("Please select a signal.", Title);
            else
            {
                int selectedIndex = listBoxName.SelectedIndex;
                string signalName = Convert.ToString(listBoxName.Items[selectedIndex]);

                // The channel is found by its name. This relies on modified channel names being
                // unique, which getSignalName enforces. If no name matches, the signal still moves
                // to the added list, but no channel flags are set.
                for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                {
                    if (signalName == PatternGenerator.modifiedChannelNames[i])
                    {
                        PatternGenerator.signalIndexToBeAdded = i;
                        PatternGenerator.addSignal[PatternGenerator.signalIndexToBeAdded] = true;
                        PatternGenerator.isTheChannelDisplayed[i] = true;
                        break;
                    }
                }

                // Add to the added list first, then remove the row from listBoxName.
                // listBoxChannels is then selected at the saved index so the matching channel row
                // can be removed, keeping both lists aligned.
                listBoxAddedSignals.Items.Add(signalName);
                listBoxName.Items.Remove(listBoxName.SelectedItem);
                listBoxChannels.SelectedIndex = selectedIndex;
                listBoxChannels.Items.Remove(listBoxChannels.SelectedItem);
            }
        }//End of Add button click event


        //When the remove signals button is clicked, the selected signal is removed from the added signals and put back into the listbox.
        private void buttonRemoveSignals_Click(object sender, RoutedEventArgs e)
        {
            remove();
        }//End of remove button click event


        private void remove()
        {
            if (listBoxAddedSignals.SelectedIndex < 0)
                MessageBox.Show("Please select a signal.", Title);
            else
            {
                // Sets signalIndexToBeRemoved by name. If nothing matches, the index from an
                // earlier remove stays in place.
                getTheIndexOfTheSignalInTheAddedSignalsListBoxToBeRemoved();
                
                PatternGenerator.removeSignal[PatternGenerator.signalIndexToBeRemoved] = true;
                PatternGenerator.isTheChannelDisplayed[PatternGenerator.signalIndexToBeRemoved] = false;
                listBoxAddedSignals.Items.RemoveAt(listBoxAddedSignals.SelectedIndex);


                putTheSignalBackIntoThelistBoxChannels();
            }
        }//End of remove function


        /// <summary>
        /// Finds where to put a channel back and inserts the same row into both lists. The scan
        /// stops at the first row whose number is greater than signalIndexToBeRemoved. Channel
        /// numbers are one-based ("CH5" is index 4) and the index is zero-based, so for index 4 the
        /// scan stops at the first row above "CH4" and inserts there. Because fillSignalNames lists
        /// channels from highest to lowest, "first row above" is usually position 0.
        /// </summary>
        private void putTheSignalBackIntoThelistBoxChannels ()
        {
            int num = 0;
            int count = 0;

            while (listBoxChannels.Items.Count > count)
            {
                string strNum = Convert.ToString(listBoxChannels.Items[count]).Replace("CH","");
                num = int.Parse(strNum);

                if (num > PatternGenerator.signalIndexToBeRemoved)
                    break;

                count++;
            }

            listBoxName.Items.Insert(count, PatternGenerator.modifiedChannelNames[PatternGenerator.signalIndexToBeRemoved]);
            listBoxChannels.Items.Insert(count, PatternGenerator.channelNames[PatternGenerator.signalIndexToBeRemoved]);
        }


        //When the Enter key is pressed in the textbox, this function will be called.
        private void textBoxSignalName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                getSignalName();
        }//End of KeyDown function


        //Executed by the event on Timer.cs.
        public void update(Object o, EventArgs sender)
        {
            if (!PatternGenerator.bringSignalWindowToFront)
                this.Topmost = false;

            else
            {
                this.Topmost = true;
                PatternGenerator.bringSignalWindowToFront = false;
            }


            // The main program removed a signal. The matching row is taken out of the added list
            // and the channel is put back into the available lists. If no row matches,
            // aSignalIsRemoved stays true and the check runs again on the next tick.
            if(PatternGenerator.aSignalIsRemoved)
            {
                for (int i = 0; i < listBoxAddedSignals.Items.Count; i++)
                {
                    string signalName = Convert.ToString(listBoxAddedSignals.Items[i]);

                    if (PatternGenerator.modifiedChannelNames[PatternGenerator.signalIndexToBeRemoved] == signalName)
                    {
                        listBoxAddedSignals.Items.RemoveAt(i);
                        PatternGenerator.isTheChannelDisplayed[PatternGenerator.signalIndexToBeRemoved] = false;
                        PatternGenerator.aSignalIsRemoved = false;
                        putTheSignalBackIntoThelistBoxChannels();
                        break;
                    }
                }
            }

            // The added list is emptied before closing, and the flag is cleared so the constructor
            // of the next window does not clear it again.
            if (PatternGenerator.resetAndCloseSignalWindow)
            {
                while (listBoxAddedSignals.Items.Count > 0)
                    listBoxAddedSignals.Items.RemoveAt(0);

                PatternGenerator.resetAndCloseSignalWindow = false;

                this.Close();
            }


            if(PatternGenerator.closeSignalWindow)
            {
                Close();
                PatternGenerator.closeSignalWindow = false;
            }

        }//End of update function


        //Fills in the signal names into the AddedSignals list box.
        private void fillSignalNamesInTheAddSignalListBox()
        {
            // Rebuilds the added list from the shared display flags, in ascending channel order,
            // so a reopened window shows the signals that are already displayed.
            for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                if (PatternGenerator.isTheChannelDisplayed[i])
                    listBoxAddedSignals.Items.Add(PatternGenerator.modifiedChannelNames[i]);
        }//End of fillSignalNamesInTheAddSignalListBox function


        //Gets the signal index in signalNames to be removed from the DAQ.
        private void getTheIndexOfTheSignalInTheAddedSignalsListBoxToBeRemoved()
        {
            for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                if (Convert.ToString(listBoxAddedSignals.Items[listBoxAddedSignals.SelectedIndex]) == PatternGenerator.modifiedChannelNames[i])
                {
                    PatternGenerator.signalIndexToBeRemoved = i;
                    break;
                }
        }//End of getTheSignalIndexToBeRemoved


        ~patterngeneratorSignalWindow()
        {
            GC.Collect();
        }


        //The minimize button in the upper right corner is pressed.
        void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;

        }//End of buttonMinimize_Click function


        void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.signalWindowIsAdded = false;
            Close();
        }


        /// <summary>
        /// The window has no system title bar (WindowStyle None), so dragging this border with the
        /// left button moves the window.
        /// </summary>
        void borderTitleBar_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                DragMove();

        }//End of borderTitleBar_MouseMove function

    }//End of patterngeneratorSignalWindow class

}//End of namespace DorroVex


//******************************** End of patterngeneratorSignalWindow.xaml.cs ****************************
