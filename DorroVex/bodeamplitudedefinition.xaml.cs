/*
 * Edits the amplitude that bodeAnalyzer uses at each frequency, kept in the shared static arrays
 * bodeAnalyzer.breakFrequency and bodeAnalyzer.breakAmplitude and shown row for row in two
 * parallel list boxes whose selection and scroll position mirror each other. The constructor and
 * Reset fill the arrays with a 1000-point grid at the default amplitude, and Apply validates the
 * three text boxes before handing the entered pair to getListBoxes. When bodeAnalyzer.defineSignal
 * is false, the pair is merged into the 1000-point grid; when it is true, the pair joins a growing
 * sorted list whose length lives in the static numberOfTestFrequenciesPlusOne, which Save and Load
 * turn into and out of a text file. Edit pulls the selected row back into the text boxes and
 * rebuilds the arrays from the rows still shown.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Input;
using System.Printing;

namespace DorroVex
{
    public partial class bodeAmplitudeDefinition : Window
    {
        /// <summary>
        /// One more than the number of rows in the user-defined list, so 1 means empty and index
        /// numberOfTestFrequenciesPlusOne-1 is the next free slot in the arrays; being static, it
        /// outlives a single window.
        /// </summary>
        public static int numberOfTestFrequenciesPlusOne = 1;
        /// <summary>
        /// Last amplitude and frequency that passed Apply's range checks; getListBoxes reads them
        /// rather than the text boxes.
        /// </summary>
        private double enteredAmplitude = 1.0;
        private double enteredFrequency = 1.0;

        public bodeAmplitudeDefinition()
        {
             InitializeComponent();

             buttonSaveSignal.Background = paint.getUtilityBrush();
             buttonLoadSignal.Background  = paint.getUtilityBrush();          

             // The save/load panel is taken out and only added back in define-signal mode, so in
             // grid mode the Save and Load buttons are not on the window.
             mainGrid.Children.Remove(stackPanelsaveSignal);
             if (bodeAnalyzer.defineSignal == true)
             {
                 mainGrid.Children.Add(stackPanelsaveSignal);
                 labelModelNumber.Content = " FRA Signal Definition";
             }
             textBoxDefaultAmplitude.Text = String.Format("{0:0.000}", bodeAnalyzer.defaultAmplitude);
             borderTitleBar.Background = Menu.titleBackgroundBrush;
             buttonReset.Background = paint.getUtilityBrush();
             buttonApply.Background = paint.getUtilityBrush();
             buttonEdit.Background = paint.getUtilityBrush();

             // Overriding these system brush keys in the list's own resources makes items drawn
             // with them use a green background and white text in this list only.
             listBoxFrequency.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(Color.FromArgb(255, 127, 219, 20)));
             listBoxFrequency.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.White);
             

             // Starts every new window with the default grid and empty lists, regardless of what
             // an earlier window left in the shared arrays.
             reset();
        }
        /// <summary>
        /// Rebuilds the grid from scratch: index 0 is 1.0 Hz and index i is i*maxFrequency/999, so
        /// index 999 is exactly maxFrequency; with maxFrequency 999, indices 0 and 1 both hold 1.0
        /// and index 500 holds 500. Every amplitude becomes defaultAmplitude, the lists are emptied
        /// without being refilled, and the user-defined count goes back to empty.
        /// </summary>
        private void reset()
        {
            bodeAnalyzer.breakFrequency[0] = 1.0; 
            bodeAnalyzer.breakAmplitude[0] = bodeAnalyzer.defaultAmplitude;
            for (int i = 1; i < 1000; i++)
            {
                bodeAnalyzer.breakFrequency[i] = i * (bodeAnalyzer.maxFrequency / 999.0) ;
                bodeAnalyzer.breakAmplitude[i] = bodeAnalyzer.defaultAmplitude;
            }
          
            while (listBoxFrequency.Items.Count > 0)
            {
                listBoxFrequency.Items.RemoveAt(0);
            }
            while (listBoxAmplitude.Items.Count > 0)
            {
                listBoxAmplitude.Items.RemoveAt(0); 
            }
            // Also clears the define-signal list, whose rows sit in the same arrays that were just
            // overwritten.
            numberOfTestFrequenciesPlusOne = 1;
        }

        /// <summary>
        /// Setting an index the other list already has raises no further change, so these two
        /// handlers do not call each other endlessly.
        /// </summary>
        private void listBoxFrequency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxAmplitude.SelectedIndex = listBoxFrequency.SelectedIndex;
        }

        private void listBoxAmplitude_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxFrequency.SelectedIndex = listBoxAmplitude.SelectedIndex;
        }

        /// <summary>
        /// The list's ScrollViewer is inside its template, so it is found by walking the visual
        /// tree; the other list's viewer is then moved to the same vertical offset.
        /// </summary>
        private void listBoxAmplitude_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer sv1 = GetDescendantByType(listBoxAmplitude, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer sv2 = GetDescendantByType(listBoxFrequency, typeof(ScrollViewer)) as ScrollViewer;
            sv2.ScrollToVerticalOffset(sv1.VerticalOffset);
        }

        private void listBoxFrequency_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer sv1 = GetDescendantByType(listBoxFrequency, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer sv2 = GetDescendantByType(listBoxAmplitude, typeof(ScrollViewer)) as ScrollViewer;
            sv2.ScrollToVerticalOffset(sv1.VerticalOffset);
        }

        /// <summary>
        /// Depth-first search that returns the first visual whose type is exactly the given one (a
        /// subclass does not match), or null when the subtree has none.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null) return null;
            if (element.GetType() == type) return element;
            Visual foundElement = null;
            // Applying the template first makes the template's children exist, so the child count
            // below is not zero for a control that has not been laid out yet.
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
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Window_Closed clears the same flag, so it is also cleared when the window closes by
        /// other means.
        /// </summary>
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            bodeAnalyzer.amplitudeWindowIsAdded = false;
        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)  //this line of code and the next one enables the window to be moved anywhere on the display.
        {
            // DragMove only works while the left button is down, which is why the move is guarded
            // by this check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                    DragMove();
            }
        }
        private void buttonReset_Click(object sender, RoutedEventArgs e)
        {
            reset();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            bodeAnalyzer.amplitudeWindowIsAdded = false;
        }
        /// <summary>
        /// The three error texts quote the boxes exactly as typed, and the ranges below are
        /// inclusive at both ends.
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
           string invalidInsert_amp ="\"" + textBoxDefaultAmplitude.Text
                               + "\"  is not a valid entry. Please enter a value between "
                               + Convert.ToString(bodeAnalyzer.minSweepAmp) + " and "
                               + Convert.ToString(bodeAnalyzer.maxSweepAmp) + " Volts.";

           string invalidInsert_amp2 = "\"" + textBoxAmplitude.Text
                               + "\"  is not a valid entry. Please enter a value between "
                               + Convert.ToString(bodeAnalyzer.minSweepAmp) + " and "
                               + Convert.ToString(bodeAnalyzer.maxSweepAmp) + " Volts.";

           string invalidInsert_freq = "\"" + textBoxFrequency.Text
                                 + "\"  is not a valid entry. Please enter a value between "
                                 + Convert.ToString(bodeAnalyzer.minFrequency) + " and "
                                 + Convert.ToString(bodeAnalyzer.maxFrequency) + " Hertz.";

            // All three boxes are parsed before any check, so a blank or non-numeric box lands in
            // the catch and nothing is stored.
            try
                {
                    double defAmp = Convert.ToDouble(textBoxDefaultAmplitude.Text);
                    double amp = Convert.ToDouble(textBoxAmplitude.Text);
                    double freq = Convert.ToDouble(textBoxFrequency.Text);

                    if (defAmp <= bodeAnalyzer.maxSweepAmp && defAmp >= bodeAnalyzer.minSweepAmp)
                    {
                        // Stored as soon as it passes, even when the amplitude or frequency check
                        // below then fails; the grid itself only takes the new default on the next
                        // reset.
                        bodeAnalyzer.defaultAmplitude = defAmp; 
                        if (amp <= bodeAnalyzer.maxSweepAmp && amp >= bodeAnalyzer.minSweepAmp)
                        {
                            enteredAmplitude = amp;
                            if (freq <= bodeAnalyzer.maxFrequency && freq >= bodeAnalyzer.minFrequency)
                            {
                                enteredFrequency = freq;                                
                                getListBoxes(); // puts data in arrays and listboxes
                            }
                            else MessageBox.Show(invalidInsert_freq, Title);
                            
                        }
                        else MessageBox.Show(invalidInsert_amp2, Title);
                    }
                    else MessageBox.Show(invalidInsert_amp, Title);
                }
            catch
                {
                    MessageBox.Show("invalid entry", Title);
                }
     
        }
        /// <summary>
        /// Empties both lists, merges enteredFrequency and enteredAmplitude into the shared arrays,
        /// then refills the lists from them.
        /// </summary>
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


            // Grid mode: the 1000 slots stay filled, and the new point either lands on an existing
            // frequency or replaces the last slot.
            if (bodeAnalyzer.defineSignal == false)
            {
                // Exact double equality: 500 matches the grid point 500.0, but 500.001 does not
                // and counts as a new frequency.
                bool overwriteData = true;
                int k = 0;
                for (int i = 0; i < 1000; i++)
                {
                    if (bodeAnalyzer.breakFrequency[i] == enteredFrequency)
                    {
                        overwriteData = false;
                        k = i; 
                        break;
                    }
                }
                // No slot has this frequency, so slot 999 is reused for it and the sort moves it
                // into place; e.g. with maxFrequency 999, entering 500.5 puts it between 500 and
                // 501 at index 501.
                if (overwriteData == true)
                {
                    bodeAnalyzer.breakFrequency[999] = enteredFrequency;
                    // Sorting the frequencies with breakAmplitude as items moves each amplitude
                    // along with its frequency.
                    Array.Sort(bodeAnalyzer.breakFrequency, bodeAnalyzer.breakAmplitude);   
                    // Finds where the sort placed the new frequency so the amplitude goes into the
                    // matching slot.
                    for (int i = 0; i < 1000; i++)
                    {
                        if (bodeAnalyzer.breakFrequency[i] == enteredFrequency)
                        {
                            k = i;
                            break;
                        }
                    }
                }
                bodeAnalyzer.breakAmplitude[k] = enteredAmplitude;

                //once you get to a value that is different, put your change in the array and then quit.
                //if you get to the end of the array with the last value being changed to what you inserted
                //then put your change in the last value and  put your change in the final value and quit;
                
                for (int i = k + 1; i < bodeAnalyzer.breakFrequency.Length-1; i++)
                {
                    // On reaching slot 998, slot 999 is set too, since the loop stops before it
                    // and the last slot would otherwise keep the old amplitude.
                    if (i == bodeAnalyzer.breakFrequency.Length-2)
                    {
                        bodeAnalyzer.breakAmplitude[bodeAnalyzer.breakFrequency.Length-1] = enteredAmplitude;
                    }
                    // The test compares old amplitudes, because only slot i is written before
                    // moving on. Example: after a reset all amplitudes are equal, so entering 2 V
                    // at index 501 sets every slot from 501 to 999 to 2 V; a later 3 V at index
                    // 701 overwrites only up to the end of that 2 V run.
                    if (bodeAnalyzer.breakAmplitude[i+1] != bodeAnalyzer.breakAmplitude[i])
                    {
                        bodeAnalyzer.breakAmplitude[i] = enteredAmplitude; 
                         break;
                    }
                    bodeAnalyzer.breakAmplitude[i] = enteredAmplitude;
                }
               
                // Whatever frequency the sort left in the last slot, the grid always ends at
                // maxFrequency.
                bodeAnalyzer.breakFrequency[999] = bodeAnalyzer.maxFrequency;

                // The first, middle and last rows together cover all 1000 slots, with two decimals
                // in grid mode.
                listBoxFrequency.Items.Add(String.Format("{0:0.00}", bodeAnalyzer.breakFrequency[0]));  
                listBoxAmplitude.Items.Add(String.Format("{0:0.00}", bodeAnalyzer.breakAmplitude[0]));

              
                for (int i = 1; i < bodeAnalyzer.breakFrequency.Length-1; i++)
                {
                    listBoxFrequency.Items.Add(String.Format("{0:0.00}", bodeAnalyzer.breakFrequency[i])); 
                    listBoxAmplitude.Items.Add(String.Format("{0:0.00}", bodeAnalyzer.breakAmplitude[i]));
                }          
              
                listBoxFrequency.Items.Add(String.Format("{0:0.00}", bodeAnalyzer.breakFrequency[bodeAnalyzer.breakFrequency.Length-1]));
                listBoxAmplitude.Items.Add(String.Format("{0:0.00}", bodeAnalyzer.breakAmplitude[bodeAnalyzer.breakFrequency.Length-1]));
            }
            else // this is what you do when you are defining your own signal
            {

                // Define-signal mode: the pair goes into the next free slot, then only the first
                // numberOfTestFrequenciesPlusOne slots are sorted, so slots beyond that are never
                // touched.
                bodeAnalyzer.breakFrequency[numberOfTestFrequenciesPlusOne-1] = enteredFrequency;  

                bodeAnalyzer.breakAmplitude[numberOfTestFrequenciesPlusOne-1] = enteredAmplitude;


                // Holds each row's original index so the amplitudes can follow their frequencies
                // through the sort.
                int[] toakeepthingsinorder = new int[numberOfTestFrequenciesPlusOne];
                double[] freqArray= new double[numberOfTestFrequenciesPlusOne];
                double[] ampArray = new double[numberOfTestFrequenciesPlusOne];

                for (int j = 0; j < numberOfTestFrequenciesPlusOne; j++)
                {
                    freqArray[j] = bodeAnalyzer.breakFrequency[j];
                    ampArray[j] = bodeAnalyzer.breakAmplitude[j];
                    toakeepthingsinorder[j] = j; 
                }
                // Example: rows 100 Hz and 300 Hz plus a new 200 Hz in slot 2 give freqArray
                // [100,300,200] and indices [0,1,2]; sorting yields [100,200,300] and [0,2,1].
                Array.Sort(freqArray, toakeepthingsinorder);
                for (int j = 0; j < numberOfTestFrequenciesPlusOne; j++)
                {
                    bodeAnalyzer.breakFrequency[j] =  freqArray[j];
                }
                for (int j = 0; j < numberOfTestFrequenciesPlusOne; j++)
                {
                    // Reading ampArray through the sorted indices puts the amplitude of old slot 2
                    // beside 200 Hz in the example above.
                    bodeAnalyzer.breakAmplitude[j] =  ampArray[toakeepthingsinorder[j]];
                }

                for (int j = 0; j < numberOfTestFrequenciesPlusOne; j++)
                {
                    listBoxFrequency.Items.Add(String.Format("{0:0.0000}", bodeAnalyzer.breakFrequency[j])); 
                    listBoxAmplitude.Items.Add(String.Format("{0:0.00}", bodeAnalyzer.breakAmplitude[j]));
                }             
                // Each Apply adds a row, even when the frequency repeats one already in the list.
                numberOfTestFrequenciesPlusOne++;
            }
  
        }

        private void buttonSaveSignal_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens while Oscilloscope.scopeIsbeingcalibrated is true; Load follows the
            // same rule.
            if (Oscilloscope.scopeIsbeingcalibrated == false)
            {
                // A value above 2 means at least two rows are defined.
                if (numberOfTestFrequenciesPlusOne > 2)
                {
                    try
                    {    
                        SaveFileDialog saveFileDialog4 = new SaveFileDialog();
                        saveFileDialog4.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                        saveFileDialog4.Filter = "(*.txt)|*.txt";
                        saveFileDialog4.FileName = "FRATestSignals.txt";
                        saveFileDialog4.DefaultExt = ".txt";
                        Nullable<bool> result = saveFileDialog4.ShowDialog();
                        if (result == true)
                        {
                            // Two lines per row, frequency then amplitude; with rows 100 Hz/1 V
                            // and 200 Hz/2 V the count is 3, so the file gets "100", "1", "200",
                            // "2".
                            int nLines = 2 * (numberOfTestFrequenciesPlusOne - 1);
                            string[] lines = new string[nLines];
                            
                            string filename = saveFileDialog4.FileName;
                            for (int i = 0; i < numberOfTestFrequenciesPlusOne - 1; i++)
                            {
                                int iLines = 2 * i;
                                lines[iLines] = Convert.ToString(bodeAnalyzer.breakFrequency[i]);
                                lines[iLines + 1] = Convert.ToString(bodeAnalyzer.breakAmplitude[i]);
                            }
                            File.WriteAllLines(filename, lines);
                        }
                    }
                    catch (Exception q)
                    {
                        MessageBox.Show(q.Message, Title); 
                    }
                }
                else
                {
                    string mer = " The number of test frequencies must be 2 or higher.";
                                    
                    MessageBox.Show(mer, Title);
                }
            }
        }

        private void buttonLoadSignal_Click(object sender, RoutedEventArgs e)
        {
            string invalid_amp = "  Please load amplitude values between "
                               + Convert.ToString(bodeAnalyzer.minSweepAmp) + " and "
                            + Convert.ToString(bodeAnalyzer.maxSweepAmp) + " Volts.";

            string invalid_freq = "  Please load frequency values between "
                                  + Convert.ToString(bodeAnalyzer.minFrequency) + " and "
                                  + Convert.ToString(bodeAnalyzer.maxFrequency) + " Hertz.";
        
            bool showFreqError = false;
            bool showAmpError = false;
            if (Oscilloscope.scopeIsbeingcalibrated == false)
            {
                try
                {                  
                    OpenFileDialog openFileDialog3 = new OpenFileDialog();
                    openFileDialog3.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    openFileDialog3.Filter = "(*.txt)|*.txt";
                    openFileDialog3.DefaultExt = ".txt";
                    Nullable<bool> result = openFileDialog3.ShowDialog();
                    if (result == true)
                    {                      
                        string filename = openFileDialog3.FileName;
                        int counter = 0;
                        // The file is read once to count lines and again to copy them into an
                        // array of that size.
                        foreach (string line in File.ReadAllLines(filename))
                        {
                            counter++;
                        }
                        string[] lines = new string[counter];
                     
                        int count = 0;
                        foreach (string line in File.ReadAllLines(filename))
                        {
                            lines[count] = line;
                            count++;
                        }

                        while (listBoxFrequency.Items.Count > 0)
                        {
                            listBoxFrequency.Items.RemoveAt(0);
                        }
                        while (listBoxAmplitude.Items.Count > 0)
                        {
                            listBoxAmplitude.Items.RemoveAt(0);
                        }
                        // Integer division pairs the lines up, so with 5 lines only 2 rows load
                        // and the last line is ignored.
                        numberOfTestFrequenciesPlusOne = counter / 2;
                        for (int i = 0; i < numberOfTestFrequenciesPlusOne; i++)
                        {
                            int j = 2 * i; 
                            bodeAnalyzer.breakFrequency[i] = Convert.ToDouble(lines[j]);
                            bodeAnalyzer.breakAmplitude[i] = Convert.ToDouble(lines[j + 1]);
                            // Out-of-range values are still stored and listed; each flag only
                            // records that at least one row failed its check.
                            if (bodeAnalyzer.breakAmplitude[i] > bodeAnalyzer.maxSweepAmp ||
                                bodeAnalyzer.breakAmplitude[i] < bodeAnalyzer.minSweepAmp) showAmpError = true;

                            if (bodeAnalyzer.breakFrequency[i] > bodeAnalyzer.maxFrequency ||
                                bodeAnalyzer.breakFrequency[i] < bodeAnalyzer.minFrequency) showFreqError = true;
                   
                            listBoxFrequency.Items.Add(String.Format("{0:0.0000}", bodeAnalyzer.breakFrequency[i]));    
                            listBoxAmplitude.Items.Add(String.Format("{0:0.00}", bodeAnalyzer.breakAmplitude[i])); 
                        }
                        // Restores the plus-one convention after the loop ran over the row count.
                        numberOfTestFrequenciesPlusOne++;
                    }
                    if (showFreqError == true)
                    {
                        MessageBox.Show(invalid_freq, Title);

                    }
                    if (showAmpError == true)
                    {
                        MessageBox.Show(invalid_amp, Title);

                    }                 
                    // Any out-of-range row throws away the whole load: arrays, lists and count go
                    // back to reset's state, after each failed check's message has been shown
                    // once.
                    if (showFreqError == true || showAmpError == true)
                    {
                        reset();
                    }
                }
                catch (Exception p)
                {
                    // A line that does not parse stops the load part way: the count (set from the
                    // file's length) is put back to the rows the lists show, as Edit counts them.
                    numberOfTestFrequenciesPlusOne = 1 + listBoxFrequency.Items.Count;
                    MessageBox.Show(p.Message, Title); 
                }
            }
        }

        private void buttonEdit_Click(object sender, RoutedEventArgs e)
        {
             // The rebuild runs even when remove found no selection, in which case it only copies
             // the shown rows back into the arrays and reformats them.
             remove();
             getWhatIsInTheListBoxes();
        }


        /// <summary>
        /// Moves the selected row into the text boxes so it can be changed and applied again, and
        /// drops it from both lists.
        /// </summary>
        private void remove()
        {
           
            if (listBoxFrequency.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a row.", Title);               
                return;
            }
            int indexOfSelection = listBoxFrequency.SelectedIndex;
            // Parses the shown text, so the value is only as precise as the list's formatting: two
            // decimals in grid mode, four for the define-signal frequency.
            double freq = Convert.ToDouble(listBoxFrequency.Items[indexOfSelection]); 
            double amp = Convert.ToDouble(listBoxAmplitude.Items[indexOfSelection]); 
            textBoxFrequency.Text = Convert.ToString(freq);
            textBoxAmplitude.Text = Convert.ToString(amp);

            listBoxFrequency.Items.RemoveAt(listBoxFrequency.SelectedIndex);
            // Removing the selected frequency row can change the selections through the mirroring
            // handlers, so the amplitude row is removed using the index saved before.
            listBoxAmplitude.Items.RemoveAt(indexOfSelection);
        }

        private void getWhatIsInTheListBoxes()
        {
            // The arrays are refilled from index 0 in the order shown, so the removed row's gap
            // closes; slots past the last row keep their earlier values.
            int counter = listBoxFrequency.Items.Count;
            
            for (int i = 0; i < counter; i++)
            {
                bodeAnalyzer.breakFrequency[i] = Convert.ToDouble(listBoxFrequency.Items[i]);
                bodeAnalyzer.breakAmplitude[i] = Convert.ToDouble(listBoxAmplitude.Items[i]);
            }

            while (listBoxFrequency.Items.Count > 0)
            {
                listBoxFrequency.Items.RemoveAt(0);
            }
            while (listBoxAmplitude.Items.Count > 0)
            {
                listBoxAmplitude.Items.RemoveAt(0);
            }

            for (int i = 0; i < counter; i++)
            {
                listBoxFrequency.Items.Add(String.Format("{0:0.0000}", bodeAnalyzer.breakFrequency[i]));
                listBoxAmplitude.Items.Add(String.Format("{0:0.00}", bodeAnalyzer.breakAmplitude[i])); 
            }
            // The count now matches the rows shown, so the next define-signal Apply writes just
            // after them.
            numberOfTestFrequenciesPlusOne = 1 + counter;
        }


    }
}
