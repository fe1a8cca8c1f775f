/*
 * Implements a logic analyzer dialog that moves channels between a list of available signals and a
 * list of added signals, and lets the user rename a channel. It does not talk to the analyzer
 * directly; it reads and writes static fields on LogicAnalyzer, such as isTheChannelDisplayed,
 * addSignal, removeSignal and several one-shot flags. The two available-signal list boxes,
 * listBoxChannels and listBoxName, are kept row-for-row in step, so one index names the same
 * channel in both. A timer's refresh event drives update, which polls the LogicAnalyzer flags on
 * each tick until the window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using CyUSB;
using System.Printing;


namespace DorroVex
{
    /// <summary>
    /// Interaction logic for logicAnalyzerSignalWindow.xaml
    /// </summary>
    public partial class logicAnalyzerSignalWindow : System.Windows.Window
    {
        /// <summary>
        /// Set to true by clear when every displayed signal is dropped at once. This class only
        /// ever writes it.
        /// </summary>
        public static bool removeAllSignals = false;
        int[] signalIndexInTheAddedSignalsWindow;
        

        public logicAnalyzerSignalWindow()
        {
            InitializeComponent();

            borderTitleBar.Background = Menu.titleBackgroundBrush;

            // A reset request left over from before this window opened is consumed here, so the
            // first update tick does not close the new window at once.
            if (LogicAnalyzer.resetAndCloseSignalWindow == true)
            {
                while (listBoxAddedSignals.Items.Count > 0)
                    listBoxAddedSignals.Items.RemoveAt(0);

                LogicAnalyzer.resetAndCloseSignalWindow = false;
            }

            signalIndexInTheAddedSignalsWindow = new int [LogicAnalyzer.maxNumberOfChannels];

            buttonCancel.Background = paint.getOnBrush();

            buttonClear.Background = paint.getUtilityBrush();
            buttonAddSignals.Background = paint.getUtilityBrush();
            buttonRemoveSignals.Background = paint.getUtilityBrush();

            // Overrides the system brushes inside listBoxChannels only, so a selected row is drawn
            // with this green and white text.
            listBoxChannels.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(Color.FromArgb(255, 127, 219, 20)));
            listBoxChannels.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.White);

            // Drops any removal flagged before this window existed, so update does not replay it
            // against the fresh lists.
            LogicAnalyzer.aSignalIsRemoved = false;

            // Both fills read isTheChannelDisplayed, so each channel appears in exactly one of the
            // two lists.
            fillSignalNames();
            fillSignalNamesInTheAddSignalListBox();

            timer.refresh += new EventHandler(update);

            // Unsubscribing with a new delegate works because delegates with the same target and
            // method compare equal. Without it, the timer would keep calling update on the closed
            // window.
            this.Loaded += delegate(object sender, RoutedEventArgs e)
            {
                Window window = Window.GetWindow(this);

                if (window != null)
                {
                    window.Closed += delegate(object sender2, EventArgs e2)
                    {
                        timer.refresh -= new EventHandler(update);
                    };
                }
            };
            
        }    

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing this flag tells LogicAnalyzer the signal window is no longer open.
            LogicAnalyzer.signalWindowIsAdded = false;

            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            LogicAnalyzer.signalWindowIsAdded = false;

            this.Close();
        }

        /// <summary>
        /// Mirrors the selection into the name list, because both lists share row indexes. The
        /// channel label set here is later parsed by getSignalName.
        /// </summary>
        private void listBoxChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxName.SelectedIndex = listBoxChannels.SelectedIndex;

            channelID.Content = listBoxChannels.SelectedItem;
        }

        private void listBoxName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxChannels.SelectedIndex = listBoxName.SelectedIndex;

            textBoxSignalName.Text = Convert.ToString(listBoxName.SelectedItem);
        }

        /// <summary>
        /// Copies this list's scroll offset to the other list. When the offsets already match, the
        /// call changes nothing, so the two handlers do not keep triggering each other.
        /// </summary>
        private void listBoxName_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer ListBoxScrollViewer1 = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer ListBoxScrollViewer2 = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;

            ListBoxScrollViewer2.ScrollToVerticalOffset(ListBoxScrollViewer1.VerticalOffset);
        }

        private void listBoxChannels_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer ListBoxScrollViewer1 = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer ListBoxScrollViewer2 = GetDescendantByType(listBoxName, typeof(ScrollViewer)) as ScrollViewer;

            ListBoxScrollViewer2.ScrollToVerticalOffset(ListBoxScrollViewer1.VerticalOffset);
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first element whose runtime type
        /// equals the given type exactly; subclasses do not match. ApplyTemplate is called first so
        /// templated children such as a ListBox's ScrollViewer exist before they are counted.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null) return null;
            if (element.GetType() == type) return element;
            Visual foundElement = null;
            if (element is FrameworkElement)
                (element as FrameworkElement).ApplyTemplate();

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null) break;
            }
            return foundElement;
        }

        /// <summary>
        /// Rebuilds both available lists from scratch, in descending channel index order, listing
        /// only channels that are not displayed.
        /// </summary>
        void fillSignalNames()
        {
            while (listBoxChannels.Items.Count > 0)
                listBoxChannels.Items.RemoveAt(0);

            while (listBoxName.Items.Count > 0)
                listBoxName.Items.RemoveAt(0);

            int min = 0;

            // In high-speed mode the loop stops above index 8. With 16 channels, for example, only
            // indices 15 down to 8 can be listed.
            if (LogicAnalyzer.highSpeedMode == true)
                min = 8;

            for (int i = LogicAnalyzer.maxNumberOfChannels - 1; i > (min - 1); i--)
            {
                if (LogicAnalyzer.isTheChannelDisplayed[i] == false)
                {
                    listBoxChannels.Items.Add(LogicAnalyzer.channelNames[i]);
                    listBoxName.Items.Add(LogicAnalyzer.modifiedChannelNames[i]);
                }
            }
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            clear();
        }

        /// <summary>
        /// Only when signals were added does this reset every isTheChannelDisplayed entry and
        /// rebuild the available lists. The paired RemoveAt calls rely on both lists having equal
        /// counts. The added list is emptied in either case.
        /// </summary>
        private void clear()
        {
            if (listBoxAddedSignals.Items.Count > 0)
            {
                while (listBoxChannels.Items.Count > 0)
                {
                    listBoxChannels.Items.RemoveAt(0);
                    listBoxName.Items.RemoveAt(0);
                }

                removeAllSignals = true;

                for (int i = 0; i <LogicAnalyzer.maxNumberOfChannels; i++)
                    LogicAnalyzer.isTheChannelDisplayed[i] = false;

                fillSignalNames();
            }

            while (listBoxAddedSignals.Items.Count > 0)
                listBoxAddedSignals.Items.RemoveAt(0);
        }

        /// <summary>
        /// Renames the channel shown in channelID. A name is accepted only if it is non-empty and
        /// matches no group name and no channel's current name, including that channel's own name.
        /// </summary>
        void getSignalName()
        {
            try
            {
                string name = textBoxSignalName.Text;

                if (name == "")
                {
                    MessageBox.Show("This signal  does not have a name. Please enter a valid name.", this.Title);
                }
                else
                {
                    bool isTheNameAlreadyinUse = false;

                    //Check if the name is already used for group
                    for (int i = 0; i < LogicAnalyzer.groupNames.Length; i++)
                    {
                        if (name == LogicAnalyzer.groupNames[i])
                        {
                            isTheNameAlreadyinUse = true;

                            break;
                        }

                    }

                    if (isTheNameAlreadyinUse == false)
                    {
                        for (int i = 0; i < LogicAnalyzer.modifiedChannelNames.Length; i++)
                        {
                            if (name == LogicAnalyzer.modifiedChannelNames[i])
                            {
                                isTheNameAlreadyinUse = true;

                                break;
                            }

                        }
                    }

                    if (isTheNameAlreadyinUse == false)
                    {
                        // A label of "CH3" becomes "3", which gives index 2. If no channel is
                        // selected, the label is empty, int.Parse throws, and the catch below
                        // shows its message.
                        string Channel = Convert.ToString(channelID.Content).Replace("CH", "");

                        int id = int.Parse(Channel) - 1;

                        LogicAnalyzer.modifiedChannelNames[id] = name;

                        // Rebuilding the lists makes the new name visible and clears the
                        // selection. The flag raised next asks LogicAnalyzer to refresh its own
                        // lists.
                        fillSignalNames();

                        LogicAnalyzer.fillListBoxes = true;
                    }
                    else
                    {
                        MessageBox.Show("The name '" + name + "' is used for another signal. Please enter a different name.", this.Title);
                    }
                }
            }
            catch (Exception) //enters if the input is wrong
            {
                MessageBox.Show("Please enter a valid name.", this.Title);
            }
        }

        /// <summary>
        /// Moves the selected available signal into the added list. The channel index is recovered
        /// by matching the shown name against modifiedChannelNames; the first match is used, which
        /// relies on getSignalName keeping names unique.
        /// </summary>
        private void buttonAddSignals_Click(object sender, RoutedEventArgs e)
        {            
            if (listBoxName.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a signal.", this.Title);

                return;
            }

            // The index is captured before listBoxName loses its row. It is then used to select
            // and remove the matching row in listBoxChannels.
            int ndx = listBoxName.SelectedIndex;
            string n = Convert.ToString(listBoxName.Items[ndx]);

            for (int i = 0; i < LogicAnalyzer.maxNumberOfChannels; i++)
            {
                if (n == LogicAnalyzer.modifiedChannelNames[i])
                {
                    LogicAnalyzer.signalIndexToBeAdded = i;
                    LogicAnalyzer.addSignal[LogicAnalyzer.signalIndexToBeAdded] = true;
                    LogicAnalyzer.isTheChannelDisplayed[i] = true;

                    break;
                }
            }

            listBoxAddedSignals.Items.Add(n);
            listBoxName.Items.Remove(listBoxName.SelectedItem);
            listBoxChannels.SelectedIndex = ndx;
            listBoxChannels.Items.Remove(listBoxChannels.SelectedItem);
        }

        private void buttonRemoveSignals_Click(object sender, RoutedEventArgs e)
        {
            remove();
        }

        /// <summary>
        /// Order matters: the index lookup must run first, because the flag updates and
        /// putTheSignalBackIntoThelistBoxChannels all read LogicAnalyzer.signalIndexToBeRemoved.
        /// </summary>
        private void remove()
        {
            if (listBoxAddedSignals.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a signal.", this.Title);

                return;
            }

            getTheIndexOfTheSignalInTheAddedSignalsListBoxToBeRemoved();

            LogicAnalyzer.removeSignal[LogicAnalyzer.signalIndexToBeRemoved] = true;
            LogicAnalyzer.isTheChannelDisplayed[LogicAnalyzer.signalIndexToBeRemoved] = false;
    
            listBoxAddedSignals.Items.RemoveAt(listBoxAddedSignals.SelectedIndex);

            putTheSignalBackIntoThelistBoxChannels();
        }

        /// <summary>
        /// Finds the first row whose channel lies below the removed one and inserts there, so the
        /// available list keeps the descending channel order fillSignalNames gives it. Because
        /// channel numbers are index + 1, "CH5" (index 4) is placed before "CH4". An index below
        /// every listed channel is appended at the end.
        /// </summary>
        void putTheSignalBackIntoThelistBoxChannels()
        {
            int channelNameLength = 0;
            // If no row breaks the loop, ndx ends at Items.Count, and Insert at Count appends the
            // row.
            int ndx = 0;

            for (; ndx < listBoxChannels.Items.Count; ndx++)
            {
                string channelNo = Convert.ToString(listBoxChannels.Items[ndx]).Replace("CH", "");
                
                channelNameLength = int.Parse(channelNo);

                if (channelNameLength <= LogicAnalyzer.signalIndexToBeRemoved)
                {
                    break;
                }
            }

            listBoxName.Items.Insert(ndx, LogicAnalyzer.modifiedChannelNames[LogicAnalyzer.signalIndexToBeRemoved]);
            listBoxChannels.Items.Insert(ndx, LogicAnalyzer.channelNames[LogicAnalyzer.signalIndexToBeRemoved]);
        }

        private void textBoxSignalName_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the name box commits the rename.
            if (e.Key == Key.Return)
            {
                getSignalName();
            }
        }

        /// <summary>
        /// Runs on each timer tick and acts on requests that LogicAnalyzer posts through static
        /// flags.
        /// </summary>
        public void update(object o, EventArgs sender)
        {
            if (LogicAnalyzer.bringSignalWindowToFront == false)
            {
                this.Topmost = false;
            }
            else
            {
                // bringSignalWindowToFront is one-shot: it is cleared here, so the window is
                // topmost for a single tick and drops back on the next one.
                this.Topmost = true;

                LogicAnalyzer.bringSignalWindowToFront = false;
            }

            // A removal started outside this window: the matching added row is found by name and
            // moved back to the available lists. The flag is cleared only when a matching row is
            // found, so the search repeats on later ticks until one exists.
            if (LogicAnalyzer.aSignalIsRemoved == true)
            {
                //Find the position of the string in the added signals.
                for (int i = 0; i < listBoxAddedSignals.Items.Count; i ++)
                {
                    string n = Convert.ToString(listBoxAddedSignals.Items[i]);

                    if (LogicAnalyzer.modifiedChannelNames[LogicAnalyzer.signalIndexToBeRemoved] == n)
                    {
                        listBoxAddedSignals.Items.RemoveAt(i);
                        LogicAnalyzer.isTheChannelDisplayed[LogicAnalyzer.signalIndexToBeRemoved] = false;
                        LogicAnalyzer.aSignalIsRemoved = false;

                        putTheSignalBackIntoThelistBoxChannels();

                        break;
                    }
                }
            }

            // Empties the added list and closes the window. The flag is cleared first, so a later
            // window does not inherit it.
            if (LogicAnalyzer.resetAndCloseSignalWindow == true)
            {
                while (listBoxAddedSignals.Items.Count > 0)
                    listBoxAddedSignals.Items.RemoveAt(0);

                LogicAnalyzer.resetAndCloseSignalWindow = false;

                this.Close();
            }

            if (LogicAnalyzer.closeSignalWindow == true)
            {
                this.Close();

                LogicAnalyzer.closeSignalWindow = false;
            }
        }

        /// <summary>
        /// Unlike the available lists, the added list is filled in ascending channel index order.
        /// </summary>
        void fillSignalNamesInTheAddSignalListBox()
        {
            for (int i = 0; i < LogicAnalyzer.maxNumberOfChannels; i++)
            {
                if (LogicAnalyzer.isTheChannelDisplayed[i] == true)
                {
                    listBoxAddedSignals.Items.Add(LogicAnalyzer.modifiedChannelNames[i]);
                }
            }
        }

        /// <summary>
        /// Converts the selected added name back to a channel index. Names are unique, so the first
        /// match identifies the channel.
        /// </summary>
        void getTheIndexOfTheSignalInTheAddedSignalsListBoxToBeRemoved()
        {
            for (int i = 0; i < LogicAnalyzer.maxNumberOfChannels; i++)
            {
                if (Convert.ToString(listBoxAddedSignals.Items[listBoxAddedSignals.SelectedIndex]) == LogicAnalyzer.modifiedChannelNames[i])
                {
                    LogicAnalyzer.signalIndexToBeRemoved = i;

                    break;
                }
            }
        }

        ~logicAnalyzerSignalWindow()
        {
            GC.Collect();
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            // Behaves the same as Cancel: marks the window as gone, then closes it.
            LogicAnalyzer.signalWindowIsAdded = false;

            this.Close();
        }

        /// <summary>
        /// The custom title bar moves the window. DragMove is called only while the left button is
        /// down, since WPF requires the primary button to be pressed for it.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
    }
}
