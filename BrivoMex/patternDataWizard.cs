/*
 * Edits the hex address and data strings, one pair per cycle, for one pattern-generator group held
 * in PatternGenerator's static arrays, and moves them to and from CSV files. The group shown is
 * the first one whose isTheGroupBuilt flag is false, and a timer callback rechecks this and
 * reloads the view when it moves. Four list boxes show cycle labels, addresses, data, and address
 * and data joined. They are rebuilt from the arrays after each accepted edit and kept on one
 * shared selectedIndex, and the address and data text boxes need that row before they store
 * anything. The binary export expands each cycle's joined hex string into one CSV row per sample
 * slot, with data and clock columns plus a chip-select column for protocol types other than 2. The
 * hex export and import write and read one row per cycle.
 */
using System;
using System.Collections.Generic;
using CyUSB;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
/// <summary>
/// Section:  Pattern Generator Dialogs
/// SubSection: protocol data dialogs
/// 
/// Purpose: This is the dialog for writing pattern data to the Pattern Generator
/// </summary>
namespace BrivoMex
{
    public partial class patternDataWizard : Window
    {
        /// <summary>
        /// Row shared by all four list boxes; -1 means no row, and the address and data text boxes
        /// ignore input while it is -1.
        /// </summary>
        Int32 selectedIndex;
        /// <summary>
        /// Count of cycles shown and exported; the cycle text box handlers keep it within 1..999
        /// and copy it into numberOfCyclesForThegroup for the current group.
        /// </summary>
        Int32 numberOfCycles;
        /// <summary>
        /// Group index used for every read and write of the static per-group arrays.
        /// </summary>
        Int32 theNumberOfTheGroup;
        /// <summary>
        /// Group last loaded into the view; update compares it with getGroupNumber to spot a
        /// change.
        /// </summary>
        Int32 theCurrentGroupNumber;
        /// <summary>
        /// Set to true after an import so code outside this class can pick up name; this class
        /// never clears it.
        /// </summary>
        static public bool nameIsComingFromWizard = false;
        /// <summary>
        /// Protocol name read from the last imported file.
        /// </summary>
        static public String name = "";
        public patternDataWizard()
        {
                     
            selectedIndex = -1;
            numberOfCycles = 1;
            theNumberOfTheGroup = 1;
            InitializeComponent();
            buttonExportBinary.Background = paint.getBrush();
            buttonExportHex.Background = paint.getBrush();
            buttonImportHex.Background = paint.getBrush();

            // The group is chosen before the cycle count is read, because that count is indexed by
            // group.
            theNumberOfTheGroup = getGroupNumber();
            theCurrentGroupNumber = theNumberOfTheGroup;
            numberOfCycles = PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup];
            textBoxDataCycle.Text = Convert.ToString(numberOfCycles);
            textBoxAddress.Text = "";
            textBoxData.Text = "";

            
            // Built only after the fields above are set, since each fill loops up to
            // numberOfCycles for theNumberOfTheGroup.
            fillTheListBoxes();
            // update runs on every refresh tick; the Loaded handler below removes it again when
            // the window returned by GetWindow closes, so update stops being called after close.
            timer.refresh +=update;
            this.Loaded += (sender, e) =>
            {
                Window parentWindow = Window.GetWindow(this);
                if(parentWindow != null) parentWindow.Closed += (sender2, e2) => { timer.refresh -= update; };
            };
            
        }

        /// <summary>
        /// Timer callback. When the first unbuilt group differs from the one shown, it reloads the
        /// cycle count, clears the text boxes and rebuilds the lists, and only then records the new
        /// group. It also closes the dialog when patternGeneratorProtocols.closeDataWizard is set
        /// and clears that flag so it acts once.
        /// </summary>
        public void update(Object o , EventArgs sender)
        {
            
            if (getGroupNumber() != theCurrentGroupNumber)
            {
                theNumberOfTheGroup = getGroupNumber();
                numberOfCycles = PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup];
                textBoxDataCycle.Text = Convert.ToString(numberOfCycles);
                textBoxAddress.Text = "";
                textBoxData.Text = "";

                fillTheListBoxes();
                theCurrentGroupNumber = theNumberOfTheGroup;
            }
            if (patternGeneratorProtocols.closeDataWizard)
            {
                this.Close();
                patternGeneratorProtocols.closeDataWizard = false;
            }
        }


        /// <summary>
        /// Return commits the cycle count with error messages; typing alone goes through the silent
        /// TextChanged path below.
        /// </summary>
        private void textBoxDataCycle_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) getNumberOfCycles();
   
        }

        /// <summary>
        /// Accepts the count silently while the user types. Convert.ToInt16 throws on empty,
        /// non-numeric or over-32767 text; those cases, and values outside 1..999, leave the count
        /// unchanged with no message. For example "12" sets 12 cycles and rebuilds the lists with
        /// 12 rows.
        /// </summary>
        private void textBoxDataCycle_TextChanged(object sender, TextChangedEventArgs e)
        {
            Int32 min = 1;
            Int32 max = 999;
            try
            {
                 Int32 input = Convert.ToInt16(textBoxDataCycle.Text);
                  if (input <= max && input >= min)
                  {
                     numberOfCycles = input;
                     PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup] = numberOfCycles;
                     // The lists are rebuilt, so the old row no longer holds a valid selection.
                     selectedIndex = -1;
                     fillTheListBoxes();
                  }
            }
            catch { };
           
        }


        /// <summary>
        /// Same check as the TextChanged handler, but any rejected entry, such as "0", "1000" or
        /// "abc", shows the error text in a message box instead of being ignored.
        /// </summary>
        private void getNumberOfCycles()
        {
            Int32 min = 1;
            Int32 max = 999;

            String error = "For the number of cycles \"" + textBoxDataCycle.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(min) + "and " + Convert.ToString(Convert.ToString(max) + "  .");

            try
            {
                Int32 input = Convert.ToInt16(textBoxDataCycle.Text);
                if (input <= max && input >= min)
                {
                    numberOfCycles = input;
                    PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup] = numberOfCycles;
                    // Cleared before the rebuild, so getSelection inside the fills selects no row
                    // in the resized lists.
                    selectedIndex = -1;
                    fillTheListBoxes();
                }
                else
                {
                    MessageBox.Show(error, this.Title);
                }
            }

            catch
            {
                MessageBox.Show(error, this.Title);
            }
        }
        /// <summary>
        /// Clears the cycle list one item at a time and refills it with labels counted from 1, so
        /// for 3 cycles it holds "cycle 1", "cycle 2", "cycle 3".
        /// </summary>
        private void fillInCycleListBox()
        {

            while (listBoxdataCycles.Items.Count > 0) listBoxdataCycles.Items.RemoveAt(0);
            for (Int32 i = 0; i < numberOfCycles; i++)
            {
                String temp = "cycle " + Convert.ToString(i + 1);
                listBoxdataCycles.Items.Add(temp);
            }
        }

        /// <summary>
        /// Stores the typed address for the selected row as soon as it parses as hex within
        /// 0..0xFFFF. The text is kept as typed, so "a" and "000A" are stored as different strings
        /// of equal value. Parse failures are swallowed so partial input does not interrupt typing.
        /// </summary>
        private void textBoxAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (selectedIndex > -1)
            {
                Int32 min = 0;
                Int32 max = 0xFFFF;
                try
                {
                    Int32 input = Convert.ToInt32(textBoxAddress.Text, 16);
                    if (input <= max && input >= min)
                    {
                        PatternGenerator.protocolAddress[theNumberOfTheGroup, selectedIndex] = textBoxAddress.Text;
                        fillInAddressListBox();
                    }
                }
                catch { };
            }
        }

        /// <summary>
        /// Return path for the address: the same hex 0..0xFFFF check as typing, but out-of-range or
        /// unparsable text such as "10000" or "xyz" raises a message box. Nothing happens when no
        /// row is selected.
        /// </summary>
        private void textBoxAddress_KeyDown(object sender, KeyEventArgs e)
        {
            if (selectedIndex > -1)
            {
                if (e.Key == Key.Return)
                {
                    Int32 min = 0;
                    Int32 max = 0xFFFF;
                    String error = "For the address\"" + textBoxAddress.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(min) + "and " + Convert.ToString(Convert.ToString(max) + "  .");
                    try
                    {
                        Int32 input = Convert.ToInt32(textBoxAddress.Text, 16);
                        if (input <= max && input >= min)
                        {
                            PatternGenerator.protocolAddress[theNumberOfTheGroup, selectedIndex] = textBoxAddress.Text;
                            fillInAddressListBox();
                        }
                        else
                        {
                            MessageBox.Show(error, this.Title);
                        }
                    }

                    catch
                    {
                        MessageBox.Show(error, this.Title);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the address list and the joined list from the arrays for rows
        /// 0..numberOfCycles-1, then restores the selection.
        /// </summary>
        private void fillInAddressListBox()
        {

            // Saved because clearing the lists can raise the SelectionChanged handlers below,
            // which overwrite selectedIndex; it is put back before getSelection reapplies it.
            Int32 select = selectedIndex;
            while (listBoxAddress.Items.Count > 0) listBoxAddress.Items.RemoveAt(0);

            for (Int32 i = 0; i < numberOfCycles; i++)
            {
                listBoxAddress.Items.Add( PatternGenerator.protocolAddress[theNumberOfTheGroup, i]);
            }

          
            while (listBoxAddrData.Items.Count > 0) listBoxAddrData.Items.RemoveAt(0);

            for (Int32 i = 0; i < numberOfCycles; i++)
            {
                // Each joined item is the address string followed directly by the data string, so
                // "1A" and "FF00" give "1AFF00", the same concatenation the binary export encodes.
                listBoxAddrData.Items.Add(PatternGenerator.protocolAddress[theNumberOfTheGroup, i] + PatternGenerator.protocolData[theNumberOfTheGroup, i]);
            }
            selectedIndex = select;
            getSelection();
        }

        /// <summary>
        /// Typing path for data: stores the text for the selected row once it parses as hex within
        /// 0..0xFFFF, and silently ignores anything else.
        /// </summary>
        private void textBoxData_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (selectedIndex > -1)
            {
               

                
               try
                {
                    Int32 input = Convert.ToInt32(textBoxData.Text, 16);
                    Int32 min = 0;
                    Int32 max = 0xFFFF;
                    if (input <= max && input >= min)
                    {
                        PatternGenerator.protocolData[theNumberOfTheGroup, selectedIndex] = textBoxData.Text;
                        fillInlistBoxData();
                    }
                }
                catch { };
            }
        }

        /// <summary>
        /// Return path for data: parses the text as 64-bit hex and accepts 0..0xFFFFFFFF, so up to
        /// eight hex digits such as "12345678" are stored; other entries raise a message box.
        /// </summary>
        private void textBoxData_KeyDown(object sender, KeyEventArgs e)
        {
            if (selectedIndex > -1)
            {
                if (e.Key == Key.Return)
                {
                    Int32 min = 0;
                    UInt32 max = 0xFFFFFFFF;
                    String error = " For the data \"" + textBoxData.Text + "\"  is not a valid entry. Please enter a value between " + min + "and  ffffffff."; 
                  
                    
                    try
                    {
                        // Int64 is used so values above Int32.MaxValue, up to 0xFFFFFFFF, still
                        // parse.
                        Int64 input = Convert.ToInt64(textBoxData.Text, 16);
                        if (input <= max && input >= min)
                        {
                            PatternGenerator.protocolData[theNumberOfTheGroup, selectedIndex] = textBoxData.Text;
                            fillInlistBoxData();
                        }
                        else
                        {
                            MessageBox.Show(error, this.Title);
                        }
                    }

                    catch
                    {
                        MessageBox.Show(error, this.Title);
                    }
                }
            }
        }

        /// <summary>
        /// Does for the data column what fillInAddressListBox does for addresses: rebuilds the data
        /// list and the joined list, then restores the saved selection through getSelection.
        /// </summary>
        private void fillInlistBoxData()
        {
            Int32 select = selectedIndex;

            while (listBoxData.Items.Count > 0) listBoxData.Items.RemoveAt(0);
            for (Int32 i = 0; i < numberOfCycles; i++)
            {
                listBoxData.Items.Add(PatternGenerator.protocolData[theNumberOfTheGroup, i]);
            }

            while (listBoxAddrData.Items.Count > 0) listBoxAddrData.Items.RemoveAt(0);
            for (Int32 i = 0; i < numberOfCycles; i++)
            {
                listBoxAddrData.Items  .Add(PatternGenerator.protocolAddress[theNumberOfTheGroup, i] + PatternGenerator.protocolData[theNumberOfTheGroup, i]);
            }
            selectedIndex = select;
            getSelection();
        }

        /// <summary>
        /// Keeps the address, data and joined lists at the same vertical offset as the cycle list.
        /// Each list's ScrollViewer is found by searching its visual tree.
        /// </summary>
        private void listBoxdataCycles_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollviewer = this.GetDescendantByType(listBoxdataCycles, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer scrollviewerA = this.GetDescendantByType(listBoxAddress, typeof(ScrollViewer)) as ScrollViewer;
            scrollviewerA.ScrollToVerticalOffset(scrollviewer.VerticalOffset);
            ScrollViewer scrollviewerB = this.GetDescendantByType(listBoxData, typeof(ScrollViewer)) as ScrollViewer;
            scrollviewerB.ScrollToVerticalOffset(scrollviewer.VerticalOffset);
            ScrollViewer scrollviewerAB = this.GetDescendantByType(listBoxAddrData, typeof(ScrollViewer)) as ScrollViewer;
            scrollviewerAB.ScrollToVerticalOffset(scrollviewer.VerticalOffset);


        }


        /// <summary>
        /// Pushes the shared selectedIndex onto all four lists; -1 clears their selection.
        /// </summary>
        private void getSelection()    
        {
            listBoxdataCycles.SelectedIndex = selectedIndex;
            listBoxAddress.SelectedIndex = selectedIndex;
            listBoxData.SelectedIndex = selectedIndex;
            listBoxAddrData.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// Copies this list's index into selectedIndex and onto the other three. Those assignments
        /// raise the other handlers, which copy the same value back, so the exchange settles once
        /// all four lists agree.
        /// </summary>
        private void listBoxdataCycles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
           selectedIndex = listBoxdataCycles.SelectedIndex;
           listBoxAddress.SelectedIndex = selectedIndex;
           listBoxData.SelectedIndex = selectedIndex;
           listBoxAddrData.SelectedIndex = selectedIndex;
            
        }
      
        /// <summary>
        /// Same exchange as the cycle list handler, started from the address list.
        /// </summary>
        private void listBoxAddress_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            selectedIndex = listBoxAddress.SelectedIndex;
            listBoxdataCycles.SelectedIndex = selectedIndex;
            listBoxData.SelectedIndex = selectedIndex;
            listBoxAddrData.SelectedIndex = selectedIndex;
            
        }

        private void listBoxData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
            selectedIndex = listBoxData.SelectedIndex;
            listBoxAddress.SelectedIndex = selectedIndex;
            listBoxdataCycles.SelectedIndex = selectedIndex;
            listBoxAddrData.SelectedIndex = selectedIndex;
            
        }
        private void listBoxAddrData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
         
            selectedIndex = listBoxAddrData.SelectedIndex;
            listBoxAddress.SelectedIndex = selectedIndex;
            listBoxdataCycles.SelectedIndex = selectedIndex;
            listBoxData.SelectedIndex = selectedIndex;

        }
        /// <summary>
        /// Clears the static wizWindowIsAdded flag so code that opens the dialog sees it as gone.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            patternGeneratorProtocols.wizWindowIsAdded = false;

            this.Close();
        }

       

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Custom close button; clears the same wizWindowIsAdded flag as Window_Closed before
        /// closing.
        /// </summary>
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
             patternGeneratorProtocols.wizWindowIsAdded = false;
             this.Close();
        }

        /// <summary>
        /// Lets the window be dragged by its title bar while the left mouse button is held.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        /// <summary>
        /// Depth-first search of the visual tree for the first element whose exact runtime type
        /// equals type, so subclasses do not match. Returns null for a null element or when nothing
        /// matches.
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
            // Applying the template first creates its visual children, so a list box that has not
            // been rendered yet still exposes its ScrollViewer.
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
        /// Returns the index of the first group whose isTheGroupBuilt entry is false, e.g. 2 when
        /// groups 0 and 1 are built and 2 is not. If every group below maxNumberOfGroups is built,
        /// it returns maxNumberOfGroups.
        /// </summary>
        private Int32 getGroupNumber()
        {
            Int32 i;
            for (i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
            {
                if (PatternGenerator.isTheGroupBuilt[i] == false)
                {
                    break;
                }
            }
            return i;
        }

        /// <summary>
        /// Rebuilds all lists from the arrays. The data fill runs last, so the joined list and the
        /// selection end as that fill leaves them.
        /// </summary>
        private void fillTheListBoxes()
        {
            fillInCycleListBox();
            fillInAddressListBox();
            fillInlistBoxData();
        }

        ~patternDataWizard()
        {
            GC.Collect();
        }

        /// <summary>
        /// Turns each cycle's joined address and data hex string into a waveform held in per-slot
        /// bool arrays: out2 for data, dataFallingEdged for clock and out3 for chip select. It then
        /// writes one CSV row per slot after a name row and four idle rows. eatout is the next free
        /// slot, and builtTo ends up as one past the last slot used. Any exception, such as a bad
        /// hex digit or a file error, is reported in a message box.
        /// </summary>
        private void buttonExportBinary_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                Int32 eatout = 0;
                Int32 builtTo = 0;
                bool[] out2 = new bool[SignalGenerator.memorySize];
                bool[] out3 = new bool[SignalGenerator.memorySize];
                bool[] dataFallingEdged = new bool[SignalGenerator.memorySize];
                // Protocol type 2 writes two columns, data and clock; idle slots stay high in
                // both, as set by the loop below.
                if (patternGeneratorProtocols.typeOfProtocol == 2)
                {
                    Int32 zeroOne = 7;
                    Int32 oneZero = -1;
                    for (Int32 i = 0; i < SignalGenerator.memorySize; i++)
                    {
                        out2[i] = true;
                        dataFallingEdged[i] = true;
                    }




                    // One pass per cycle of the group, each appending its slots after the previous
                    // cycle's.
                    for (Int32 id = 0; id < PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup]; id++)
                    {
                        // One slot with data low opens each cycle while the clock stays high.
                        for (Int32 i = eatout; i < (eatout + 1); i++)
                        {
                            out2[i] = false;
                            dataFallingEdged[i] = true;
                        }
                        eatout++;

                        String tempID = PatternGenerator.protocolAddress[theNumberOfTheGroup, id] + PatternGenerator.protocolData[theNumberOfTheGroup, id];
                        Int32 l_Count = tempID.Length;
                        // Hex digits are read in pairs, one byte per pair; an odd trailing digit
                        // is not encoded, so "ABC" gives one byte.
                        Int32 l_Chunks = l_Count / 2;

                        for (Int32 j = 0; j < l_Chunks; j++)
                        {
                            Int32 k = 2 * j;
                            String characterOne = Convert.ToString(tempID[k]);
                            String characterTwo = Convert.ToString(tempID[k + 1]);
                            Int32 value1 = Convert.ToInt16(characterOne, 16);
                            Int32 value2 = Convert.ToInt16(characterTwo, 16);

                            Byte byteData = (Byte)(16 * value1 + value2);
                            if (j == 0)
                            {
                                // The first byte of each cycle is shifted left one bit inside a
                                // Byte, so its top bit drops: 0xA5 becomes 0x4A.
                                byteData = (Byte)(byteData << 1);
                            }
                            // Each bit fills two slots, most significant first: m starts at 7 and
                            // drops by one after every second slot. For 0x4A the 16 slots read
                            // 0,0,1,1,0,0,0,0,1,1,0,0,1,1,0,0.
                            Int32 m = zeroOne;
                            Int32 l = 0;
                            for (Int32 i = eatout; i < (eatout + 16); i++)
                            {
                                out2[i] = false;
                                if ((byteData >> m) % 2 == 1) out2[i] = true;
                                if (l % 2 == 1) m += oneZero;
                                l++;
                                // The clock level follows the absolute slot parity: even slots
                                // high, odd slots low.
                                if (i % 2 == 1)
                                {
                                    dataFallingEdged[i] = false;
                                }

                                else
                                {
                                    dataFallingEdged[i] = true;
                                }
                            }
                            eatout += 16;
                            // Two more slots with data low follow every byte, while the clock
                            // keeps toggling by parity.
                            for (Int32 i = eatout; i < (eatout + 2); i++)
                            {
                                if (i % 2 == 1)
                                {
                                    dataFallingEdged[i] = false;
                                }

                                else
                                {
                                    dataFallingEdged[i] = true;
                                }

                                out2[i] = false;
                            }
                            eatout += 2;
                        }
                        // Gap after each cycle: two slots per SPIClockEdgesBetweenWords, left at
                        // the idle values set by the start-up loop.
                        eatout += 2 * patternGeneratorProtocols.SPIClockEdgesBetweenWords;
                    }
                    builtTo = eatout;

                }

                else
                {
                    // Other protocol types write data, clock and chip-select columns, one hex
                    // digit of four bits per eight slots. Idle slots start with data low, clock
                    // low and chip select high.
                    Int32 zeroOne = 3;
                    Int32 oneZero = -1;
                    for (Int32 i = 0; i < SignalGenerator.memorySize; i++)
                    {
                        out2[i] = false;
                        out3[i] = true;
                        dataFallingEdged[i] = false;
                    }
                    // LSB-first order: m starts at bit 0 and rises, instead of starting at bit 3
                    // and falling.
                    if (patternGeneratorProtocols.SPIMSBIstransferedFirst == false)
                    {
                        zeroOne = 0;
                        oneZero = 1;
                    }

                    for (Int32 id = 0; id < PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup]; id++)
                    {

                        String tempID = PatternGenerator.protocolAddress[theNumberOfTheGroup, id] + PatternGenerator.protocolData[theNumberOfTheGroup, id];
                        Int32 l_Count = tempID.Length;

                        // Each single hex character is encoded on its own, so an odd-length string
                        // still encodes every digit.
                        for (Int32 j = 0; j < l_Count; j++)
                        {
                            String characterOne = Convert.ToString(tempID[j]);

                            Int32 value1 = Convert.ToInt16(characterOne, 16);


                            // Each of the four bits fills two slots. With MSB first, digit "C"
                            // (1100) gives 1,1,1,1,0,0,0,0; with LSB first it gives
                            // 0,0,0,0,1,1,1,1.
                            Int32 m = zeroOne;
                            Int32 l = 0;
                            for (Int32 i = eatout; i < (eatout + 8); i++)
                            {
                                out2[i] = false;
                                if ((value1 >> m) % 2 == 1) out2[i] = true;
                                if (l % 2 == 1) m += oneZero;
                                l++;

                                // Chip select is low for every slot that carries data and stays
                                // high in the gaps.
                                out3[i] = false;

                                // Before any inversion the clock is low on even slots and high on
                                // odd slots.
                                if (i % 2 == 0)
                                {
                                    dataFallingEdged[i] = false;
                                }

                                else
                                {
                                    dataFallingEdged[i] = true;
                                }

                            }
                            eatout += 8;


                        }
                        // Same between-cycle gap as the other branch; clock and chip select keep
                        // their idle values there.
                        eatout += 2 * patternGeneratorProtocols.SPIClockEdgesBetweenWords;
                    }
                    builtTo = eatout;
                    // Inverting the whole clock array afterwards flips both the idle level and the
                    // edge direction in one pass.
                    if (patternGeneratorProtocols.SPIModeRisingClock == false)
                    {
                        for (Int32 i = 0; i < SignalGenerator.memorySize; i++) dataFallingEdged[i] = !dataFallingEdged[i];

                    }
                    // With active-high chip select the whole array is inverted, so data slots
                    // become high and gaps low.
                    if (patternGeneratorProtocols.SPIchipSelectIsActiveHigh)
                    {
                        for (Int32 i = 0; i < SignalGenerator.memorySize; i++) out3[i] = !out3[i];
                    }
                }
                // The file is chosen only after the waveform is built; cancelling the dialog
                // writes nothing.
                Microsoft.Win32.SaveFileDialog saveFileDialog1 = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                saveFileDialog1.Filter = "(*.csv)|*.csv";
                saveFileDialog1.FileName = "Wave.csv";
                saveFileDialog1.DefaultExt = ".csv";
                Nullable<bool> result1 = saveFileDialog1.ShowDialog();



                if (result1 == true)
                {

                    string theFile = saveFileDialog1.FileName;
                    string fileExtension1 = System.IO.Path.GetExtension(theFile).ToLower();

                    if (patternGeneratorProtocols.typeOfProtocol == 2)
                    {
                        Int32 totalNumber = 0;
                        Int32 emptyLines = 5;
                        // Row count is every built slot plus five leading rows: a name row, then
                        // four idle rows.
                        Int32 totalLength = builtTo + emptyLines;

                        Int32 numberOfRows = 2;
                        // theData is laid out row by row: cell k = numberOfRows*row + column,
                        // where numberOfRows counts the columns.
                        String[] theData = new String[numberOfRows * totalLength];
                        Int32 length = totalLength * numberOfRows;

                        for (totalNumber = 0; totalNumber < totalLength; totalNumber++)
                        {
                            for (Int32 j = 0; j < numberOfRows; j++)
                            {
                                Int32 k = numberOfRows * totalNumber + j;

                                if (totalNumber < emptyLines)
                                {
                                    if (totalNumber == 0)
                                    {
                                        if (j == 0)
                                        {
                                            theData[k] = "Data";
                                        }
                                        if (j == 1)
                                        {
                                            theData[k] = "Clock";
                                        }

                                    }
                                    else
                                    {
                                        if (j == 0)
                                        {
                                            // Idle rows for type 2 are data high and clock high.
                                            theData[k] = "1";
                                        }
                                        if (j == 1)
                                        {
                                            theData[k] = "1";
                                        }
                                    }

                                }

                                else
                                {
                                    // Rows after the five leading ones map to slots 0, 1, 2 and so
                                    // on of the waveform.
                                    Int32 tempNumber = (totalNumber - emptyLines);
                                    if (j == 0)
                                    {
                                        String forTheData = "0";
                                        if (out2[tempNumber] == true) forTheData = "1";
                                        theData[k] = forTheData;
                                    }
                                    if (j == 1)
                                    {
                                        String forTheData = "0";
                                        if (dataFallingEdged[tempNumber] == true) forTheData = "1";
                                        theData[k] = forTheData;
                                    }

                                }
                            }
                        }

                        Int32 l = 0;

                        // The writer is disposed at the end of the using block, after every row
                        // has been written.
                        using (CsvFileWriter writer = new CsvFileWriter(theFile))
                        {
                            while (l < length)
                            {

                                CsvRow row = new CsvRow();
                                for (Int32 j = 0; j < numberOfRows; j++)
                                {

                                    // The cell strings hold no format placeholders, so
                                    // String.Format returns them unchanged.
                                    row.Add(String.Format(theData[l], j));
                                    l++;
                                }
                                writer.WriteRow(row);
                            }
                        }

                    }


                    else


                    {
                        Int32 totalNumber = 0;
                        Int32 emptyLines = 5;
                        Int32 totalLength = builtTo + emptyLines;

                        Int32 numberOfRows = 3;
                        String[] theData = new String[numberOfRows * totalLength];

                        for (totalNumber = 0; totalNumber < totalLength; totalNumber++)
                        {
                            for (Int32 j = 0; j < numberOfRows; j++)
                            {
                                Int32 k = numberOfRows * totalNumber + j;

                                if (totalNumber < emptyLines)
                                {
                                    if (totalNumber == 0)
                                    {
                                        if (j == 0)
                                        {
                                            theData[k] = "Data";
                                        }
                                        if (j == 1)
                                        {
                                            theData[k] = "Clock";
                                        }
                                        if (j == 2)
                                        {
                                            theData[k] = "CS";
                                        }

                                    }
                                    else
                                    {
                                        // Idle rows here are data low, clock at the level of slot
                                        // 0, and chip select written as the opposite of out3[0].
                                        if (j == 0)
                                        {
                                            theData[k] = "0";
                                        }
                                        if (j == 1)
                                        {
                                            String forData = "0";
                                            if (dataFallingEdged[0] == true) forData = "1";
                                            theData[k] = forData;
                                        }
                                        if (j == 2)
                                        {
                                            String forData = "0";
                                            if (out3[0] == false) forData = "1";
                                            theData[k] = forData;
                                        }
                                    }

                                }

                                else
                                {
                                    Int32 tempNumber = (totalNumber - emptyLines);
                                    if (j == 0)
                                    {
                                        String forData = "0";
                                        if (out2[tempNumber] == true) forData = "1";
                                        theData[k] = forData;
                                    }
                                    if (j == 1)
                                    {
                                        String forData = "0";
                                        if (dataFallingEdged[tempNumber] == true) forData = "1";
                                        theData[k] = forData;
                                    }
                                    if (j == 2)
                                    {

                                        String forData = "0";
                                        if (out3[tempNumber] == true) forData = "1";
                                        theData[k] = forData;

                                    }
                                }

                            }
                        }





                        Int32 l = 0;

                        using (CsvFileWriter writer = new CsvFileWriter(theFile))
                        {
                            // Writes totalLength rows of three cells each; builtTo of 40 gives 45
                            // rows.
                            while (l < theData.Length)
                            {

                                CsvRow row = new CsvRow();
                                for (Int32 j = 0; j < numberOfRows; j++)
                                {

                                    row.Add(String.Format(theData[l], j));
                                    l++;
                                }
                                writer.WriteRow(row);
                            }
                        }


                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Please make sure the file name is correct");
            }
        }

        /// <summary>
        /// Writes a header row function,addr,Data and then one row per cycle: the current
        /// protocolName, then the address and the data, each prefixed with "0x".
        /// buttonImportHex_Click reads this same layout back.
        /// </summary>
        private void buttonExportHex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.SaveFileDialog saveFileDialog1 = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";

                saveFileDialog1.Filter = "(*.csv)|*.csv";
                saveFileDialog1.FileName = "Wave.csv";
                saveFileDialog1.DefaultExt = ".csv";
                Nullable<bool> result1 = saveFileDialog1.ShowDialog();

                if (result1 == true)
                {

                    Int32 numberOfRows = 3;
                    // theData holds three cells per cycle in row order; for 2 cycles it has 6
                    // cells.
                    Int32 length = numberOfRows * PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup];
                    String[] theData = new String[length];

                    for (Int32 i = 0; i < PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup]; i++)
                    {

                        Int32 j = 3 * i;


                        theData[j] = patternGeneratorProtocols.protocolName;


                        theData[j + 1] = "0x" + PatternGenerator.protocolAddress[theNumberOfTheGroup, i];
                        theData[j + 2] = "0x" + PatternGenerator.protocolData[theNumberOfTheGroup, i];

                    }

                    Int32 l = 0;
                    Int32 extraLines = 1;
                    Int32 extraLength = extraLines * numberOfRows;

                    Int32 totalLines = extraLines + PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup];
                    // newData is theData with the header row in front; for 2 cycles it holds 9
                    // cells.
                    String[] newData = new String[totalLines * numberOfRows];

                    for (l = 0; l < totalLines; l++)
                    {

                        for (Int32 j = 0; j < numberOfRows; j++)
                        {
                            Int32 k = numberOfRows * l + j;

                            if (l < extraLines)
                            {
                                if (j == 0) newData[k] = "function";
                                if (j == 1) newData[k] = "addr";
                                if (j == 2) newData[k] = "Data";

                            }
                            else
                            {
                                // Shifted back by one row of cells because the header takes the
                                // first three.
                                newData[k] = theData[k - extraLength];
                            }

                        }

                    }



                    l = 0;

                    string theFile = saveFileDialog1.FileName;
                    string fileExtension1 = System.IO.Path.GetExtension(theFile).ToLower();

                    using (CsvFileWriter writer = new CsvFileWriter(theFile))
                    {

                        while (l < newData.Length)
                        {

                            CsvRow row = new CsvRow();
                            for (Int32 j = 0; j < numberOfRows; j++)
                            {

                                row.Add(String.Format(newData[l], j));
                                l++;
                            }
                            writer.WriteRow(row);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Please make sure the file name is correct");
            }
        }

       
        /// <summary>
        /// Reads a CSV in the hex export layout: a header row, then one row per cycle with name,
        /// 0x-prefixed address and 0x-prefixed data. The cycle count is the line count minus the
        /// header. The first cycle row's name becomes protocolName and the static name. Any
        /// exception, such as a cell shorter than two characters, is shown in a message box, and
        /// values set before it stay in place.
        /// </summary>
        private void buttonImportHex_Click(object sender, RoutedEventArgs e)
        {
            try
            {


                Microsoft.Win32.OpenFileDialog openFileDialog1 = new Microsoft.Win32.OpenFileDialog();
                openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                openFileDialog1.Filter = "(*.csv)|*.csv";
                openFileDialog1.DefaultExt = ".csv";
                Nullable<bool> result1 = openFileDialog1.ShowDialog();

                if (result1 == true)
                {
                    string theFile = openFileDialog1.FileName;
                    string fileExtension1 = System.IO.Path.GetExtension(theFile).ToLower();



                    Int32 counter = 0;
                    foreach (String s in System.IO.File.ReadAllLines(theFile))
                    {
                        counter++;
                    }
                    // One line is the header, so a file of 4 lines gives 3 cycles.
                    numberOfCycles = counter - 1;
                    PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup] = numberOfCycles;
                    fillInCycleListBox();
                    // Room for three cells per line, matching the export's three columns.
                    String[] theString = new String[3 * (counter)];



                    using (CsvFileReader reader = new CsvFileReader(theFile))
                    {
                        counter = 0;
                        CsvRow row = new CsvRow();
                        // The same row object is passed to each ReadRow call, and its cells are
                        // appended to theString in reading order.
                        while (reader.ReadRow(row))
                        {
                            foreach (String s in row)
                            {
                                theString[counter]=s;
                                counter++;
                            }
                        }
                    }

                   // Cell 3 is the first cell of the first cycle row, just past the three header
                   // cells.
                   patternGeneratorProtocols.protocolName = theString[3];
                   Int32 equal = 4;
                   for (Int32 i = 0; i < numberOfCycles; i++)
                    {
                        // Cycle i's address is at cell 4 + 3i and its data at 5 + 3i; cycle 1 uses
                        // cells 7 and 8.
                        Int32 j = equal + i * 3;
                        // Remove(0,2) drops the first two characters, the "0x" the export adds,
                        // leaving bare hex digits.
                        PatternGenerator.protocolAddress[theNumberOfTheGroup,i] = theString[j].Remove(0,2);
                        PatternGenerator.protocolData[theNumberOfTheGroup,i] = theString[j + 1].Remove(0,2);
                    }
                   fillInAddressListBox();
                   fillInlistBoxData();
                   // The flag and name let other code take over the imported protocol name.
                   nameIsComingFromWizard = true;
                   name = theString[3];

                    

                    

                }



            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Please make sure the file name is correct");
            }
        }


        
    }
}
