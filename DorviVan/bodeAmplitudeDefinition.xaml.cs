using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;


namespace DorviVan
{
    /// <summary>
    /// Interaction logic for bodeAmplitudeDefinition.xaml
    /// </summary>
    public partial class bodeAmplitudeDefinition : Window
    {
        private double enteredAmplitude = 1;
        private double enteredFrequency = 1;

        public bodeAmplitudeDefinition()
        {
            InitializeComponent();
            textBoxDefaultAmplitude.Text = String.Format("{0:0.00}", bodeAnalyzer.defaultAmplitude);
            // The table is rebuilt only when the flag is false, so a table already kept by
            // bodeAnalyzer survives the window reopening.
            if(!bodeAnalyzer.defineAmplitudeIsReset) //if its opened from menu this will be true
            { 
                reset();
            }
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            buttonReset.Background = paint.getUtilityBrush();
            buttonApply.Background = paint.getUtilityBrush();


          

            // These keys are added to this list's own resources, so the brush change reaches only
            // listBoxFrequency and not the rest of the window.
            listBoxFrequency.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(Color.FromArgb(255, 127, 219, 20)));
            listBoxFrequency.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.White);
        }

        private void reset()
        {
            bodeAnalyzer.breakFrequency[0] = 1;
            bodeAnalyzer.breakAmplitude[0] = bodeAnalyzer.defaultAmplitude;
            for (int i = 1; i < 1000; i++)
            {
                // Entry 0 is fixed at 1 Hz, and entry 999 lands exactly on maxFrequency. With
                // maxFrequency 999, the step is 1 Hz, so entries run 1, 1, 2 … 999.
                bodeAnalyzer.breakFrequency[i] = i * (bodeAnalyzer.maxFrequency / 999d);
                bodeAnalyzer.breakAmplitude[i] = bodeAnalyzer.defaultAmplitude;
            }

            // The lists are only emptied here. They are refilled when Apply calls getListBoxes.
            while (listBoxFrequency.Items.Count > 0)
            {
                listBoxFrequency.Items.RemoveAt(0);
            }

            while (listBoxAmplitude.Items.Count > 0)
            {
                listBoxAmplitude.Items.RemoveAt(0);
            }

        }
        private void listBoxFrequency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //whenever the index change in one it does the same thing to the other
            listBoxAmplitude.SelectedIndex = listBoxFrequency.SelectedIndex;
        }

        private void listBoxAmplitude_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //whenever the index change in one it does the same thing to the other
            listBoxFrequency.SelectedIndex = listBoxAmplitude.SelectedIndex;
        }
        private void listBoxAmplitude_ScrollChanged(object sender, ScrollChangedEventArgs e)//gets called when scroll is interacted with.
        {
            // Each list's ScrollChanged moves the other one. The echoed event asks for an offset
            // already in place, so the two lists stay locked without looping.
            ScrollViewer myScrollViewer1 = GetDescendantByType(listBoxAmplitude, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer myScrollViewer2 = GetDescendantByType(listBoxFrequency, typeof(ScrollViewer)) as ScrollViewer;
            myScrollViewer2.ScrollToVerticalOffset(myScrollViewer1.VerticalOffset);
        }
        private void listBoxFrequency_ScrollChanged(object sender, ScrollChangedEventArgs e)//gets called when scroll is interacted with
        {
            ScrollViewer myScrollViewer1 = GetDescendantByType(listBoxFrequency, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer myScrollViewer2 = GetDescendantByType(listBoxAmplitude, typeof(ScrollViewer)) as ScrollViewer;
            myScrollViewer2.ScrollToVerticalOffset(myScrollViewer1.VerticalOffset);
        }

        /// <summary>
        /// This is a depth-first search that matches the exact runtime type only, so a subclass of
        /// the requested type is not returned. It returns null when nothing matches.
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
                    break;
            }
            return foundElement;
        }
        ~bodeAmplitudeDefinition()
        {
            GC.Collect();
        }
      

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            base.WindowState = System.Windows.WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)//closes the window and sets amplitude window show to false. can be opined from menu again.
        {
            this.Close();
            // Close already raises Window_Closed, which clears the same flag. Clearing it lets the
            // menu open the window again.
            bodeAnalyzer.amplitudeWindowIsAdded = false;
        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            //if the top bar is clicked on and held it allows you to move the window
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void buttonReset_Click(object sender, RoutedEventArgs e)
        {
            reset();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            bodeAnalyzer.amplitudeWindowIsAdded = false;
        }
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            
            String invalidDefault = "\"" + textBoxDefaultAmplitude.Text + "\"" + "  is not a valid entry. Please enter a value between " +
                Convert.ToString(bodeAnalyzer.minSweepAmp) + " and" + Convert.ToString(bodeAnalyzer.maxSweepAmp) + " Volts.";
            String invalidAmplitude = "\"" + textBoxAmplitude.Text + "\"" + "  is not a valid entry. Please enter a value between " +
                Convert.ToString(bodeAnalyzer.minSweepAmp) + " and" + Convert.ToString(bodeAnalyzer.maxSweepAmp)+ " Volts.";
            String invalidFrequency = "\"" + textBoxFrequency.Text + "\"" + "  is not a valid entry. Please enter a value between " +
                Convert.ToString(1) + " and" + Convert.ToString(bodeAnalyzer.maxFrequency) + " Hertz.";
            double defaultAmp = 0;
            double AmpEntry = 0;
            double FreqEntry = 0;
            try//checks for validity off all entries
            {
                // All three fields are parsed before any range check, so any unparsable field goes
                // to the catch below.
                defaultAmp = Convert.ToDouble(textBoxDefaultAmplitude.Text);
                AmpEntry = Convert.ToDouble(textBoxAmplitude.Text);
                FreqEntry = Convert.ToDouble(textBoxFrequency.Text);
                if (defaultAmp <= bodeAnalyzer.maxSweepAmp && defaultAmp >= bodeAnalyzer.minSweepAmp)
                {
                    // The default amplitude is stored as soon as it passes its own check, even if
                    // the amplitude or frequency check then fails.
                    bodeAnalyzer.defaultAmplitude = defaultAmp;
                    if (AmpEntry <= bodeAnalyzer.maxSweepAmp && AmpEntry >= bodeAnalyzer.minSweepAmp)
                    {

                        enteredAmplitude = AmpEntry;
                        // The frequency range starts at 1 Hz, matching the fixed first table
                        // entry.
                        if (FreqEntry <= bodeAnalyzer.maxFrequency && FreqEntry >= 1)
                        {
                            enteredFrequency = FreqEntry;

                            getListBoxes();
                        }
                        else
                        {
                            MessageBox.Show(invalidFrequency, Title);
                        }

                    }
                    else
                    {
                        MessageBox.Show(invalidAmplitude, Title);
                    }
                }


                else
                {
                    MessageBox.Show(invalidDefault, Title);
                }
            }
            catch//for the convert to double getting fed anything
            {
                MessageBox.Show("invalid Enetery", Title);
            }
        }

        private void getListBoxes()
        {
            while (listBoxFrequency.Items.Count > 0)
            {
                listBoxFrequency.Items.RemoveAt(0);
            }

            while (listBoxAmplitude.Items.Count > 0)
            {
                listBoxAmplitude.Items.RemoveAt(0);
            }

            bool newValue = true;
            int newFreqIndex = 0;
            for (int i = 0; i < 1000; i++)
            {
                // The match uses exact double equality, so 100 and 100.0000001 count as different
                // break frequencies.
                if (bodeAnalyzer.breakFrequency[i] == enteredFrequency)
                {
                    newValue = false;
                    newFreqIndex = i;
                    break;

                }

            }


            if (newValue)
            {
                // A new frequency takes the last slot before sorting, because that slot is
                // restored to maxFrequency at the end of this method. breakAmplitude is sorted
                // along with breakFrequency, so each amplitude stays with its frequency.
                bodeAnalyzer.breakFrequency[999] = enteredFrequency;
                Array.Sort(bodeAnalyzer.breakFrequency, bodeAnalyzer.breakAmplitude);
                for (int i = 0; i < 1000; i++) //where does this new break freqency go?
                {
                    if (bodeAnalyzer.breakFrequency[i] == enteredFrequency)
                    {

                        newFreqIndex = i;

                        break;

                    }

                }

            }



            bodeAnalyzer.breakAmplitude[newFreqIndex] = enteredAmplitude;//sets the break amplitude at the new break frequency index to the new entered amplitude
            // Starting just after the new break, amplitudes are overwritten until the first place
            // where the next amplitude differs. That rewrites the run that shared one value and
            // stops where a later change begins.
            for (int i = newFreqIndex + 1; i < bodeAnalyzer.breakFrequency.Length - 1; i++)
            {
                // The loop stops short of the last index, so when it reaches 997 the final slot,
                // 999, is set here.
                if (i == bodeAnalyzer.breakFrequency.Length - 2)//makes sure the last amplitude is also changed
                {
                    bodeAnalyzer.breakAmplitude[bodeAnalyzer.breakFrequency.Length - 1] = enteredAmplitude;
                }
                if (bodeAnalyzer.breakAmplitude[i + 1] != bodeAnalyzer.breakAmplitude[i] )//search for when the break amplitude after a break amplitude
                {
                    
                    bodeAnalyzer.breakAmplitude[i] = enteredAmplitude;//the amplitude in front of the one that has a different amplitude than the rest is set so the new one to make sure it is inserted at the end of the previous neighbors 
                    break;
                }
                bodeAnalyzer.breakAmplitude[i] = enteredAmplitude;//if its still the same set it to the new value
            }
            // Whatever the sort left in the last slot, the table always ends at maxFrequency.
            bodeAnalyzer.breakFrequency[999] = bodeAnalyzer.maxFrequency;   //resets the end to the max index for good accounting
         
            // Each row shows two decimals, so 12.345 Hz is listed as 12.35. Both lists get the
            // same count and order, which keeps their indexes paired for the selection and scroll
            // linking.
            listBoxFrequency.Items.Add(String.Format("{0:0.00}", bodeAnalyzer.breakFrequency[0]));
            listBoxAmplitude.Items.Add(String.Format("{0:0.00}", bodeAnalyzer.breakAmplitude[0]));

            for (int i = 1; i < bodeAnalyzer.breakFrequency.Length - 1; i++)//puts the values in so that it can be navigaged by the user through teh wpf app
            {
                listBoxFrequency.Items.Add(String.Format("{0:0.00}", bodeAnalyzer.breakFrequency[i]));
                listBoxAmplitude.Items.Add(String.Format("{0:0.00}", bodeAnalyzer.breakAmplitude[i]));
            }
            listBoxFrequency.Items.Add(String.Format("{0:0.00}", bodeAnalyzer.breakFrequency[bodeAnalyzer.breakFrequency.Length - 1]));
            listBoxAmplitude.Items.Add(String.Format("{0:0.00}", bodeAnalyzer.breakAmplitude[bodeAnalyzer.breakFrequency.Length - 1]));

        }
    }
}
