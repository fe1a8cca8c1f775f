/*
 * A WPF window for editing the address and data hex strings of one pattern group, one pair per
 * cycle. The values live in the static PatternGenerator arrays and are shown in four parallel list
 * boxes (cycles, address, data, address+data) that share one selected row. A shared timer calls
 * update on every tick. update rebuilds the view when patternGeneratorProtocols.typeOfProtocol or
 * the first unbuilt group changes, and closes the window when closeDataWizard is set. Protocol 1
 * keeps four comma-separated values per cycle in the Q1–Q4 arrays, and the other protocols keep
 * one. The buttons export the group as a bit-level CSV or a hex CSV, or import a hex CSV back into
 * the arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;
using System.Windows.Threading;

namespace DorroVex
{
    public partial class patternDataWizard : Window
    {
        /// <summary>
        /// Static, so it is shared by every wizard instance. It is set only by
        /// buttonImportHex_Click, to the protocol-name cell read from the imported file.
        /// </summary>
        public static String name="";
        

        /// <summary>
        /// Row shared by all four list boxes, or -1 when no row is selected. While it is -1, the
        /// address and data text handlers do nothing, so typing cannot write into the arrays.
        /// </summary>
        private Int32 selectedIndex;
        /// <summary>
        /// Number of rows shown, kept equal to PatternGenerator.numberOfCyclesForThegroup for the
        /// current group. When typed into the cycle box it must be between 1 and 999.
        /// </summary>
        private Int32 numberOfCycles;
        /// <summary>
        /// Group index used as the first dimension of every PatternGenerator protocol array this
        /// window reads or writes. It comes from getGroupNumber.
        /// </summary>
        private Int32 theNumberOfTheGroup;
        /// <summary>
        /// Group number last applied by update, compared on each tick to detect that getGroupNumber
        /// now returns a different group.
        /// </summary>
        private Int32 theCurrentGroupNumber;
        /// <summary>
        /// Protocol type last applied by update. It starts at 0, so the first tick with any nonzero
        /// typeOfProtocol rebuilds the layout.
        /// </summary>
        private Int32 currentProtocolNumber;

        /// <summary>
        /// The controls exist only after InitializeComponent, and the group must be known before
        /// numberOfCyclesForThegroup is indexed, so the steps run in this order. The window then
        /// subscribes to the shared timer and removes that subscription once the window closes.
        /// </summary>
        public patternDataWizard()
        {
            // Set before InitializeComponent so that clearing the text boxes below stores nothing,
            // because the address and data handlers need selectedIndex above -1.
            selectedIndex = -1;
            numberOfCycles = 1;
            theNumberOfTheGroup = 1;
            
            InitializeComponent();
            buttonExportBinary.Background = paint.getBrush();
            buttonExportHex.Background = paint.getBrush();
            buttonImportHex.Background = paint.getBrush();
            // Picks the first group slot not yet marked built. For example, with isTheGroupBuilt =
            // {true, true, false, ...} the group is 2.
            theNumberOfTheGroup = getGroupNumber();
            theCurrentGroupNumber = theNumberOfTheGroup;
            // Loads the saved cycle count for this group, so reopening the wizard keeps the number
            // of rows chosen earlier.
            numberOfCycles = PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup];
            textBoxDataCycle.Text = Convert.ToString(numberOfCycles);
            textBoxAddress.Text = "";
            textBoxData.Text = "";
            // Rebuilds all four list boxes from the arrays, which lays out numberOfCycles rows.
            fillTheListBoxes();
            // update now runs on every timer refresh for as long as this window lives.
            timer.refresh += new EventHandler(update);
            // The unsubscribe is attached once the window is loaded. A new EventHandler built from
            // the same instance method compares equal to the one added, so the -= removes the
            // subscription.
            this.Loaded += delegate(object sender, RoutedEventArgs e)
            {
                // Because this object is itself a Window, GetWindow returns this window, and the
                // Closed handler belongs to it.
                Window window = Window.GetWindow(this);
                if (window != null)
                    window.Closed += delegate(object sender2, EventArgs e2)
                    {
                        timer.refresh -= new EventHandler(update);
                        return;
                    };
            };

        }
        /// <summary>
        /// Timer callback, run on every refresh tick. It checks, in order, for a protocol change,
        /// then a group change, then an external close request, and the first two can both fire on
        /// the same tick.
        /// </summary>
        public void update(Object o, EventArgs sender)
        {
            // Runs only when the protocol differs from the last one applied. The layout and the
            // list contents are then rebuilt and the new type is recorded at the end.
            if (patternGeneratorProtocols.typeOfProtocol !=currentProtocolNumber)
            {
                // Protocols 3, 4 and 5 hide the address and address+data panels, leaving only the
                // cycle count and data editing visible. Unlike the other branch, this branch keeps
                // the current theNumberOfTheGroup.
                if (patternGeneratorProtocols.typeOfProtocol == 3 || patternGeneratorProtocols.typeOfProtocol == 4 || patternGeneratorProtocols.typeOfProtocol == 5)
                {
                    // Remove does nothing when the panel is not a child, so this is harmless if
                    // the panels are already hidden.
                    stackpanelEverything.Children.Remove(stackPanelAddress);
                    stackpanelEverything.Children.Remove(stackPanelAddrData);
                    numberOfCycles = PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup];
                    textBoxDataCycle.Text = Convert.ToString(numberOfCycles);
                    textBoxAddress.Text = "";
                    textBoxData.Text = "";
                    fillTheListBoxes();
                }
                else
                {
                    // Each panel is removed first because a WPF element that is already a child
                    // cannot be added again. Removing all three and re-adding them puts them at
                    // the end of stackpanelEverything in the order address, data, address+data.
                    stackpanelEverything.Children.Remove(stackPanelAddress);
                    stackpanelEverything.Children.Remove(stackPanelData);
                    stackpanelEverything.Children.Remove(stackPanelAddrData);
                    stackpanelEverything.Children.Add(stackPanelAddress);
                    stackpanelEverything.Children.Add(stackPanelData);
                    stackpanelEverything.Children.Add(stackPanelAddrData);

                    // Reloads the group and its cycle count and clears both text boxes before
                    // rebuilding, so the view matches the arrays for the newly selected protocol.
                    theNumberOfTheGroup = getGroupNumber();
                    numberOfCycles = PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup];
                    textBoxDataCycle.Text = Convert.ToString(numberOfCycles);
                    textBoxAddress.Text = "";
                    textBoxData.Text = "";
                    fillTheListBoxes();
                }
                // Recording the type here keeps this block from running again until typeOfProtocol
                // changes once more.
                currentProtocolNumber = patternGeneratorProtocols.typeOfProtocol;
            }
            // getGroupNumber moves on once the current group is marked built elsewhere. The wizard
            // then switches to the next free group, reloads its cycle count and clears the
            // editors.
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

            // Another part of the program can request a close through this shared flag. It is
            // reset after Close so the next wizard opened is not closed straight away.
            if (patternGeneratorProtocols.closeDataWizard == true)
            {
                this.Close();
                patternGeneratorProtocols.closeDataWizard = false;
            }

        }
        /// <summary>
        /// Handles a call to textBoxDataCycle_KeyDown. When the key is Return this calls getNumberOfCycles.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxDataCycle_KeyDown(object sender, KeyEventArgs e)
        {
            // Return goes through getNumberOfCycles, which shows a message box for bad input.
            // Plain typing goes through the TextChanged handler, which ignores bad input silently.
            if (e.Key == Key.Return)
            {
                getNumberOfCycles();
            }
        }
        /// <summary>
        /// Handles a call to textBoxDataCycle_TextChanged. If the textBoxDataCycle is a valid value then fillTheListBoxes is called.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxDataCycle_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Applies the cycle count on each keystroke without any message. Input that cannot be
            // parsed, such as an empty box, a minus sign or a value above 65535, makes
            // Convert.ToUInt16 throw, and the empty catch swallows it.
            UInt16 min = (UInt16)(1);
            UInt16 max = (UInt16)(999);
            try
            {
                UInt16 temp = Convert.ToUInt16(this.textBoxDataCycle.Text);
                // A value that parses but falls outside 1..999 (for example 0 or 1500) is ignored
                // here and the old count stays.
                if ((temp <= max) && (temp >= min))
                {
                    this.numberOfCycles = temp;
                    // The count is written back to the shared per-group array so it survives
                    // reopening the wizard and is used by the export routines.
                    PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup] = this.numberOfCycles;
                    // The selection is cleared because the old row may no longer exist once the
                    // row count shrinks. This also stops the address and data handlers from
                    // writing until a row is picked again.
                    this.selectedIndex = -1;
                    fillTheListBoxes();

                }
            }
            catch
            { }
        }
        /// <summary>
        /// Based on the value in dataCycle textbox gets the number of data cycles.
        /// </summary>
        private void getNumberOfCycles()
        {
            // Same validation and update as textBoxDataCycle_TextChanged, but a parse failure or
            // an out-of-range value is reported in a message box titled with the window title.
            UInt16 min = (UInt16)(1);
            UInt16 max = (UInt16)(999);
            string Error = "For the number of cycles \"" + this.textBoxDataCycle.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(min) + "and " + Convert.ToString(max + "  .");
            try
            {
                // Convert.ToUInt16 throws on non-digits or values above 65535, which sends control
                // to the catch below. A value from 1000 to 65535 parses, fails the range test and
                // reaches the else.
                UInt16 temp = Convert.ToUInt16(this.textBoxDataCycle.Text);
                if ((temp <= max) && (temp >= min))
                {
                    this.numberOfCycles = temp;
                    PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup] = this.numberOfCycles;
                    this.selectedIndex = -1;
                    fillTheListBoxes();
                }
                else
                {
                    MessageBox.Show(Error, this.Title);
                }

            }
            catch
            {
                MessageBox.Show(Error, this.Title);
            }
        }
        /// <summary>
        /// Fills in the cycle list box with the correct number of cycles.
        /// </summary>
        private void fillInCycleListBox()
        {
            // Removes every item and then adds one label per cycle, so the list always has exactly
            // numberOfCycles entries. For example, numberOfCycles = 3 gives "cycle 1", "cycle 2",
            // "cycle 3".
            while (this.listBoxdataCycles.Items.Count > 0)
            {
                this.listBoxdataCycles.Items.RemoveAt(0);
            }
            for (int g = 0; g < this.numberOfCycles; g++)
            {
                string temp = "cycle " + Convert.ToString(g + 1);
                this.listBoxdataCycles.Items.Add(temp);
            }
        }
        /// <summary>
        /// Handles a call to textBoxAddress_TextChanged. If a cycle is selected, then getAddress is called. Otherwise nothing happens.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stores the address as the user types, but only once a row is selected. Exceptions
            // from half-typed text, such as "1," for protocol 1 or a non-hex character, are
            // swallowed so typing can continue.
            if (this.selectedIndex > -1)
            {
                try
                {
                    getAddress();
                }
                catch { }
            }
        }
        /// <summary>
        /// Handles a call to textBoxAddress_KeyDown. If a cycle is selected and the key is Return then getAddress is called. Otherwise nothing is done.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxAddress_KeyDown(object sender, KeyEventArgs e)
        {
            // Return on the address box runs getAddress and shows a message only if it throws. A
            // hex value that parses but exceeds 0xffff raises no exception, so it is neither
            // stored nor reported here.
            if ((this.selectedIndex > -1) && (e.Key == Key.Return))
            {
                UInt16 min = (UInt16)(0);
                UInt16 max = (UInt16)(0xffff);
                string Error = "For the address\"" + this.textBoxAddress.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(min) + "and " + Convert.ToString(max + "  .");
                try
                {
                    getAddress();
                }
                catch
                {
                    MessageBox.Show(Error, this.Title);
                }
            }
        }
        /// <summary>
        /// Gets the address value from the address textbox. Then adds it to the protocolAddress array. Then calls the fillInAddressListBox. If the textbox value is 
        /// outside the range of max to min nothing happens.
        /// </summary>
        private void getAddress()
        {
            // Parses the address box as hex and writes it into the selected row of the current
            // group. The list boxes are refreshed only when every field passes the 0..0xffff range
            // test.
            UInt16 min = (UInt16)(0);
            UInt32 max = (UInt32)(0xffff);

            bool TrueIfErrorQ1 = true;
            bool TrueIfErrorQ2 = true;
            bool TrueIfErrorQ3 = true;
            bool TrueIfErrorQ4 = true;

            string temp = this.textBoxAddress.Text;

            // Protocol 1 expects four comma-separated hex fields, one each for protocolAddress and
            // protocolAddressQ2–Q4. Fields after the fourth are ignored, and fewer than four makes
            // the indexing throw.
            if (patternGeneratorProtocols.typeOfProtocol == 1)
            {
                string tempAddressQ1 = temp.Split(',')[0];
                string tempAddressQ2 = temp.Split(',')[1];
                string tempAddressQ3 = temp.Split(',')[2];
                string tempAddressQ4 = temp.Split(',')[3];

                // Convert.ToInt32 with base 16 reads eight hex digits as two's complement. So
                // "ffffffff" becomes -1 and fails the min test, and more than eight digits throws
                // an overflow.
                Int32 compareInt1 = Convert.ToInt32(tempAddressQ1, 16);
                if (compareInt1 <= max && compareInt1 >= min)
                {
                    // The raw field text is stored, not a normalised form, so "0a" and "A" are
                    // kept as typed.
                    PatternGenerator.protocolAddress[theNumberOfTheGroup, this.selectedIndex] = tempAddressQ1;
                    TrueIfErrorQ1 = false;
                }

                Int32 compareInt2 = Convert.ToInt32(tempAddressQ2, 16);
                if (compareInt2 <= max && compareInt2 >= min)
                {
                    PatternGenerator.protocolAddressQ2[theNumberOfTheGroup, this.selectedIndex] = tempAddressQ2;
                    TrueIfErrorQ2 = false;
                }

                Int32 compareInt3 = Convert.ToInt32(tempAddressQ3, 16);
                if (compareInt3 <= max && compareInt3 >= min)
                {
                    PatternGenerator.protocolAddressQ3[theNumberOfTheGroup, this.selectedIndex] = tempAddressQ3;
                    TrueIfErrorQ3 = false;
                }

                Int32 compareInt4 = Convert.ToInt32(tempAddressQ4, 16);
                if (compareInt4 <= max && compareInt4 >= min)
                {
                    PatternGenerator.protocolAddressQ4[theNumberOfTheGroup, this.selectedIndex] = tempAddressQ4;
                    TrueIfErrorQ4 = false;
                }
                // Each in-range field has already been stored even if another field failed. For
                // example, "1A,20,ZZ,5" stores the first two and then throws at the third, so the
                // list boxes are not refreshed. "1A,20,FF,0" stores all four and refreshes.
                if (TrueIfErrorQ1 == false && TrueIfErrorQ2 == false && TrueIfErrorQ3 == false && TrueIfErrorQ4 == false)
                {
                    fillInAddressListBox();
                }
            }

            else

            {
                // Single-value protocols take the whole box as one hex number. For example, "1F40"
                // (8000) is stored, and "10000" (65536) is silently rejected.
                Int32 compareInt = Convert.ToInt32(temp, 16);
                if (compareInt <= max && compareInt >= min)
                {
                    PatternGenerator.protocolAddress[theNumberOfTheGroup, this.selectedIndex] = this.textBoxAddress.Text;
                    fillInAddressListBox();
                }
            }
        }
        /// <summary>
        /// This function fills in the list box holding all the values of addresses based on values found in other arrays.
        /// </summary>
        private void fillInAddressListBox()
        {
            // Rebuilds the address list and the combined address+data list from the arrays for the
            // current group. Clearing items can change the list selection through the
            // SelectionChanged handlers, so the row is saved here and restored at the end with
            // getSelection.
            Int32 indexSelected = this.selectedIndex;
            while (this.listBoxAddress.Items.Count > 0)// clears any addresses that are already in the list box.
            {
                this.listBoxAddress.Items.RemoveAt(0);
            }
            while (this.listBoxAddrData.Items.Count > 0)// also need to clear the addresses in address-data list box.
            {
                this.listBoxAddrData.Items.RemoveAt(0);
            }
            //The next section checks if the value of the first address is nothing. (i.e., has any values been changed). 
            if (PatternGenerator.protocolAddress[theNumberOfTheGroup, 0] != "")
            {
                // The whole list is shown only when row 0 has an address. If row 0 is blank but
                // later rows are set, every row is displayed blank.
                if (patternGeneratorProtocols.typeOfProtocol == 1)
                {
                    for (Int32 g = 0; g < this.numberOfCycles; g++)
                    {
                        // Protocol 1 rows show the four address fields joined with commas, for
                        // example "1A,20,FF,0".
                        this.listBoxAddress.Items.Add(PatternGenerator.protocolAddress[theNumberOfTheGroup, g] + "," + PatternGenerator.protocolAddressQ2[theNumberOfTheGroup, g] + "," + PatternGenerator.protocolAddressQ3[theNumberOfTheGroup, g] + "," + PatternGenerator.protocolAddressQ4[theNumberOfTheGroup, g]);
                    }
                    for (Int32 j = 0; j < this.numberOfCycles; j++)
                    {
                        // Each combined entry is address immediately followed by data with no
                        // separator, per field. Address "1A" with data "FF" gives "1AFF", and a
                        // protocol 1 row looks like "1AFF,20EE,...".
                        this.listBoxAddrData.Items.Add(PatternGenerator.protocolAddress[theNumberOfTheGroup, j] + PatternGenerator.protocolData[theNumberOfTheGroup, j] + ","
                            + PatternGenerator.protocolAddressQ2[theNumberOfTheGroup, j] + PatternGenerator.protocolDataQ2[theNumberOfTheGroup, j] + ","
                            + PatternGenerator.protocolAddressQ3[theNumberOfTheGroup, j] + PatternGenerator.protocolDataQ3[theNumberOfTheGroup, j] + "," +
                            PatternGenerator.protocolAddressQ4[theNumberOfTheGroup, j] + PatternGenerator.protocolDataQ4[theNumberOfTheGroup, j]);
                    }
                }
                else
                {

                    for (Int32 g = 0; g < this.numberOfCycles; g++)
                    {
                        this.listBoxAddress.Items.Add(PatternGenerator.protocolAddress[theNumberOfTheGroup, g]);
                    }
                    for (Int32 j = 0; j < this.numberOfCycles; j++)
                    {
                        // For single-value protocols, address "40" with data "1234" shows as
                        // "401234".
                        this.listBoxAddrData.Items.Add(PatternGenerator.protocolAddress[theNumberOfTheGroup, j] + PatternGenerator.protocolData[theNumberOfTheGroup, j]);
                    }
                }
            }
            else// if no values have been set we instead get blanks, we do not make any connection between the address list box. 
            {
                // Blank placeholders keep the row count equal to numberOfCycles, so indices stay
                // aligned across the four list boxes.
                for (Int32 g = 0; g < this.numberOfCycles; g++)
                {
                    this.listBoxAddress.Items.Add("");//adds a blank value to the list box.
                }
                for (Int32 j = 0; j < this.numberOfCycles; j++)
                {
                    this.listBoxAddrData.Items.Add("");//adds a blank value to the list box.
                }
            }
            // Puts back the row saved at the start. Clearing and refilling may have reset
            // selectedIndex through the selection handlers.
            this.selectedIndex = indexSelected;
            getSelection();
        }

        /// <summary>
        /// Handles a call to textBoxData_TextChanged. If a cycle is selected, then getData is called. Otherwise nothing happens.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxData_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stores the data as the user types, once a row is selected. Exceptions from
            // incomplete or non-hex text are swallowed.
            if (this.selectedIndex > -1)
            {
                try
                {
                    getData();
                }
                catch { }
            }

        }
        /// <summary>
        /// Handles a call to textBoxData_KeyDown. If a cycle is selected and the key is Return then getData is called. Otherwise nothing is done.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxData_KeyDown(object sender, KeyEventArgs e)
        {
            // Return on the data box runs getData and shows a message only if it throws. Values
            // that parse but fall outside the range are dropped without a message.
            if ((this.selectedIndex > -1) && (e.Key == Key.Return))
            {
                string Error = " For the data \"" + this.textBoxData.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(0) + "and " + " ffffffff.";
                try
                {
                    getData();
                }
                catch
                {
                    MessageBox.Show(Error, this.Title);
                }
            }
        }
        /// <summary>
        /// Gets the data value from the data textbox. Then adds it to the protocolData array. Then it calls fillInlistBoxData. If the data value is outside the 
        /// range of max to min, nothing happens.
        /// </summary>
        private void getData()
        {
            // Same flow as getAddress, but data fields may be up to 32 bits. They are parsed as
            // Int64 so that values up to 0xffffffff stay positive.
            UInt16 min = (UInt16)(0);
            // With Int64 parsing, "ffffffff" is 4294967295 and passes, while "100000000" (nine
            // digits) exceeds max and is rejected. Seventeen or more digits throw an overflow.
            UInt32 max = (UInt32)(0xffffffff);


            bool TrueIfErrorQ1 = true;
            bool TrueIfErrorQ2 = true;
            bool TrueIfErrorQ3 = true;
            bool TrueIfErrorQ4 = true;

            string temp = this.textBoxData.Text;


            // Protocol 1 splits the text into four fields for protocolData and protocolDataQ2–Q4.
            // Fewer than four fields throws before anything after the missing field is stored.
            if (patternGeneratorProtocols.typeOfProtocol == 1)
            {
                string tempAddressQ1 = temp.Split(',')[0];
                string tempAddressQ2 = temp.Split(',')[1];
                string tempAddressQ3 = temp.Split(',')[2];
                string tempAddressQ4 = temp.Split(',')[3];

                Int64 compareInt1 = Convert.ToInt64(tempAddressQ1, 16);
                if (compareInt1 <= max && compareInt1 >= min)
                {
                    PatternGenerator.protocolData[theNumberOfTheGroup, this.selectedIndex] = tempAddressQ1;
                    TrueIfErrorQ1 = false;
                }

                Int64 compareInt2 = Convert.ToInt64(tempAddressQ2, 16);
                if (compareInt2 <= max && compareInt2 >= min)
                {
                    PatternGenerator.protocolDataQ2[theNumberOfTheGroup, this.selectedIndex] = tempAddressQ2;
                    TrueIfErrorQ2 = false;
                }

                Int64 compareInt3 = Convert.ToInt64(tempAddressQ3, 16);
                if (compareInt3 <= max && compareInt3 >= min)
                {
                    PatternGenerator.protocolDataQ3[theNumberOfTheGroup, this.selectedIndex] = tempAddressQ3;
                    TrueIfErrorQ3 = false;
                }

                Int64 compareInt4 = Convert.ToInt64(tempAddressQ4, 16);
                if (compareInt4 <= max && compareInt4 >= min)
                {
                    PatternGenerator.protocolDataQ4[theNumberOfTheGroup, this.selectedIndex] = tempAddressQ4;
                    TrueIfErrorQ4 = false;
                }
                // The list boxes are refreshed only when all four fields were in range, although
                // the valid ones were already written.
                if (TrueIfErrorQ1 == false && TrueIfErrorQ2 == false && TrueIfErrorQ3 == false && TrueIfErrorQ4 == false)
                {
                    fillInlistBoxData();
                }

            }
            else
            {
                // A single data value, for example "DEADBEEF", is stored exactly as typed if it
                // fits in 32 bits.
                Int64 compareInt = Convert.ToInt64(temp, 16);
                if (compareInt <= max && compareInt >= min)
                {
                    PatternGenerator.protocolData[theNumberOfTheGroup, this.selectedIndex] = this.textBoxData.Text;
                    fillInlistBoxData();
                }
            }
        }

        /// <summary>
        /// This fills in the list box containing the data. It gets the values from the data array, the order of gets goes from first created protocol to last created protocol.
        /// </summary>
        private void fillInlistBoxData()
        {
            // Mirror of fillInAddressListBox for the data list. It also rebuilds the combined
            // address+data list, so whichever of the two fill methods runs last decides that
            // list's contents.
            Int32 indexSelected = this.selectedIndex;
            while (this.listBoxData.Items.Count > 0)// clears any data that is already in the list box.
            {
                this.listBoxData.Items.RemoveAt(0);
            }
            while (this.listBoxAddrData.Items.Count > 0)// also need to clear the addresses in address-data list box.
            {
                this.listBoxAddrData.Items.RemoveAt(0);
            }
            //The next section checks if the value of the first data is nothing. (i.e., has any values been changed). 
            if (PatternGenerator.protocolData[theNumberOfTheGroup, 0] != "")
            {
                // The blank test looks only at data row 0. If the first cycle has no data, every
                // row is shown blank even when later rows hold values.
                if (patternGeneratorProtocols.typeOfProtocol == 1)
                {
                    for (Int32 g = 0; g < this.numberOfCycles; g++)
                    {
                        // Protocol 1 shows the four data fields joined with commas, in the Q1 to
                        // Q4 order used by getData.
                        this.listBoxData.Items.Add(PatternGenerator.protocolData[theNumberOfTheGroup, g] + "," + PatternGenerator.protocolDataQ2[theNumberOfTheGroup, g] + "," + PatternGenerator.protocolDataQ3[theNumberOfTheGroup, g] + "," + PatternGenerator.protocolDataQ4[theNumberOfTheGroup, g]);
                    }
                    for (Int32 j = 0; j < this.numberOfCycles; j++)
                    {
                        // The combined entry is built the same way as in fillInAddressListBox, so
                        // both refresh paths give identical text.
                        this.listBoxAddrData.Items.Add(PatternGenerator.protocolAddress[theNumberOfTheGroup, j] + PatternGenerator.protocolData[theNumberOfTheGroup, j] + "," +
                            PatternGenerator.protocolAddressQ2[theNumberOfTheGroup, j] + PatternGenerator.protocolDataQ2[theNumberOfTheGroup, j] + ","
                            + PatternGenerator.protocolAddressQ3[theNumberOfTheGroup, j] + PatternGenerator.protocolDataQ3[theNumberOfTheGroup, j] + "," +
                            PatternGenerator.protocolAddressQ4[theNumberOfTheGroup, j] + PatternGenerator.protocolDataQ4[theNumberOfTheGroup, j]);
                    }
                }
                else
                {
                    for (Int32 g = 0; g < this.numberOfCycles; g++)
                    {
                        // Single-value protocols show the stored data string as it is, one row per
                        // cycle.
                        this.listBoxData.Items.Add(PatternGenerator.protocolData[theNumberOfTheGroup, g]);
                    }
                    for (Int32 j = 0; j < this.numberOfCycles; j++)
                    {
                        this.listBoxAddrData.Items.Add(PatternGenerator.protocolAddress[theNumberOfTheGroup, j] + PatternGenerator.protocolData[theNumberOfTheGroup, j]);
                    }
                }
            }
            else// if no values have been set we instead get blanks, we do not make any connection between the data list box. 
            {
                // Blank rows keep all four lists the same length, so a selected index points at
                // the same cycle in each.
                for (Int32 g = 0; g < this.numberOfCycles; g++)
                {
                    this.listBoxData.Items.Add("");//adds a blank value to the list box.
                }
                for (Int32 j = 0; j < this.numberOfCycles; j++)
                {
                    this.listBoxAddrData.Items.Add("");//adds a blank value to the list box.
                }
            }
            // Restores the selection saved before the lists were cleared and pushes it to all four
            // boxes.
            this.selectedIndex = indexSelected;
            getSelection();
        }
        //Now we want to synchronize the list box scrolling.
        /// <summary>
        /// This ensures that when one list box is scrolled the other ones scroll as well.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBoxdataCycles_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            // The cycles list is the master. The other three lists are scrolled to its vertical
            // offset, so rows line up. Each list box must have a ScrollViewer in its visual tree
            // for these lookups to return a value.
            ScrollViewer cyclesSV = GetDescendantByType(listBoxdataCycles, typeof(ScrollViewer)) as ScrollViewer; ;
            ScrollViewer addressSV = GetDescendantByType(listBoxAddress, typeof(ScrollViewer)) as ScrollViewer;
            addressSV.ScrollToVerticalOffset(cyclesSV.VerticalOffset);
            ScrollViewer dataSV = GetDescendantByType(listBoxData, typeof(ScrollViewer)) as ScrollViewer;
            dataSV.ScrollToVerticalOffset(cyclesSV.VerticalOffset);
            ScrollViewer addrDataSV = GetDescendantByType(listBoxAddrData, typeof(ScrollViewer)) as ScrollViewer;
            addrDataSV.ScrollToVerticalOffset(cyclesSV.VerticalOffset);

        }
        /// <summary>
        /// This makes sure that when one line is selected all the other boxes also get selected.
        /// </summary>
        private void getSelection()
        {
            // Pushes selectedIndex to all four lists. When it is -1, every list shows no
            // selection.
            this.listBoxdataCycles.SelectedIndex = this.selectedIndex;
            this.listBoxAddress.SelectedIndex = this.selectedIndex;
            this.listBoxData.SelectedIndex = this.selectedIndex;
            this.listBoxAddrData.SelectedIndex = this.selectedIndex;
        }
        /// <summary>
        /// sets the selected index for the cycles box then sets the other boxes to the same values.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBoxdataCycles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each SelectionChanged handler copies its own index to the shared field and to the
            // other three lists. Setting another list's index raises that list's handler, which
            // writes back the same value, so the chain stops once all four agree.
            this.selectedIndex = this.listBoxdataCycles.SelectedIndex;
            this.listBoxAddress.SelectedIndex = this.selectedIndex;
            this.listBoxData.SelectedIndex = this.selectedIndex;
            this.listBoxAddrData.SelectedIndex = this.selectedIndex;
        }
        /// <summary>
        /// sets the selected index for the address box then sets the other boxes to the same values.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBoxAddress_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.selectedIndex = this.listBoxAddress.SelectedIndex;
            this.listBoxdataCycles.SelectedIndex = this.selectedIndex;
            this.listBoxData.SelectedIndex = this.selectedIndex;
            this.listBoxAddrData.SelectedIndex = this.selectedIndex;
        }
        /// <summary>
        /// sets the selected index for the data box then sets the other boxes to the same values.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBoxData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.selectedIndex = this.listBoxData.SelectedIndex;
            this.listBoxAddress.SelectedIndex = this.selectedIndex;
            this.listBoxdataCycles.SelectedIndex = this.selectedIndex;
            this.listBoxAddrData.SelectedIndex = this.selectedIndex;
        }
        /// <summary>
        /// sets the selected index for the Address data box then sets the other boxes to the same values.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBoxAddrData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.selectedIndex = this.listBoxAddrData.SelectedIndex;
            this.listBoxAddress.SelectedIndex = this.selectedIndex;
            this.listBoxdataCycles.SelectedIndex = this.selectedIndex;
            this.listBoxData.SelectedIndex = this.selectedIndex;
        }
        /// <summary>
        /// Sets the variable that keeps track of the existance of the data wizard to false and closes the paraent window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, System.EventArgs e)
        {
            // Clears the shared wizWindowIsAdded flag when the window closes, however the close
            // was triggered.
            patternGeneratorProtocols.wizWindowIsAdded = false;
            this.Close();
        }
        /// <summary>
        /// Handles a call to buttonMinimize_Click. This simply minimizes the parent window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
        
        /// <summary>
        /// Handles a call to buttonXout_Click. This simply closes the parent window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            // The flag is cleared before Close, so it is already false when the Closed handler
            // runs.
            patternGeneratorProtocols.wizWindowIsAdded = false;
            Close();
        }
        /// <summary>
        /// Handles a call to borderTitleBar_MouseMove. This is used to implement window dragging. If the leftbutton is down, the dragmove() function is called.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove throws unless the left button is down, so the check guards the call while
            // the mouse merely moves over the title bar.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        /// WPF
        /// This function is used to recursively search for a child type visual element to get the control. can be used on scroll bar to get scroll value
        /// <summary>
        /// Used to help synchronize scrolling.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            // Depth-first search that returns the first visual whose runtime type equals type
            // exactly; a subclass does not match. It returns null when nothing matches or the
            // element is null.
            if (element == null)
            {
                return null;
            }
            if (element.GetType() == type)
            {
                return element;
            }
            Visual foundElement = null;
            // Applying the template creates the template's visual children, such as a ListBox's
            // ScrollViewer, even before the control's first layout pass, so the search can find
            // them.
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }
            // Children are visited in order, and the loop stops at the first subtree that returns
            // a match.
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
        /// Used to return the value of the next available group used in the group arrays.
        /// </summary>
        /// <returns></returns>
        private Int32 getGroupNumber()
        {
            // Returns the index of the first group whose isTheGroupBuilt entry is false. If every
            // group up to maxNumberOfGroups is built, the loop runs out and maxNumberOfGroups
            // itself is returned.
            Int32 i = 0;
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
        /// Used to ensure that all list boxes are filled in.
        /// </summary>
        private void fillTheListBoxes()
        {
            // The cycle list must be filled first because the other fills rely on numberOfCycles
            // rows existing. The data fill runs last and leaves the final contents of the
            // address+data list.
            fillInCycleListBox();
            fillInAddressListBox();
            fillInlistBoxData();
        }

        /// <summary>
        /// Attaches the same Closed handler as the constructor's Loaded delegate, which removes
        /// update from timer.refresh once the window closes.
        /// </summary>
        private void unhookUpdateOnClose(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
                window.Closed += delegate(object sender2, EventArgs e2)
                {
                    timer.refresh -= new EventHandler(update);
                    return;
                };
        }
        /// <summary>
        /// This function fills in a CSV file with binary data, the extended form of it. It writes a CSV file, and is an easy to way to save patterns.
        /// Also when trying to change patterns directly in a CSV file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonExportBinary_Click(object sender, RoutedEventArgs e)
        {
            // Builds a per-cell bit table for the current group, asks for a file, and writes one
            // CSV row per cell. Any exception, including an index past SignalGenerator.memorySize
            // or a bad hex digit, is reported by the catch at the end.
            try
            {
                int indexCell = 0;
                int resultsCell = 0;
                // Column 0 of arrayToExport is the data line and column 1 is the clock line.
                // arrayToGrab and arrayToGrab2 hold the clock and chip-select lines used by the
                // three-column export.
                bool[,] arrayToExport = new bool[SignalGenerator.memorySize, 8];
                bool[,] arrayToGrab = new bool[SignalGenerator.memorySize, 8];
                bool[,] arrayToGrab2 = new bool[SignalGenerator.memorySize, 8];
                // Protocol 2 builds a data line and a clock line. Both start high, each cycle
                // opens with one cell of data low, and every byte then follows most significant
                // bit first.
                if (patternGeneratorProtocols.typeOfProtocol == 2)
                {
                    UInt16 fixedPointAfter = 7;
                    Int16 orderOfOperation = -1;
                    // Every cell starts high, so cells skipped between words stay at the idle
                    // level.
                    for (int j = 0; j < SignalGenerator.memorySize; j++)
                    {
                        arrayToExport[j, 0] = true;
                        arrayToExport[j, 1] = true;
                    }
                    // One pass per cycle. A cycle takes 1 + 18 × bytes + 2 ×
                    // SPIClockEdgesBetweenWords cells. For address "50" and data "12" (2 bytes)
                    // with 1 edge between words, that is 1 + 36 + 2 = 39 cells.
                    for (Int32 j = 0; j < PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup]; j++)
                    {
                        for (Int32 i = indexCell; i < indexCell + 1; i++)
                        {
                            arrayToExport[i, 0] = false;
                            arrayToExport[i, 1] = true;
                        }
                        indexCell = indexCell + 1;
                        // The address and data hex strings are joined and read two digits per
                        // byte. An odd-length string drops its last digit because of the integer
                        // division below.
                        String temp = PatternGenerator.protocolAddress[theNumberOfTheGroup, j] + PatternGenerator.protocolData[theNumberOfTheGroup, j];
                        Int32 numberstr = temp.Length;
                        Int32 toFillTheArray = numberstr / 2;
                        for (Int32 k = 0; k < toFillTheArray; k++)
                        {
                            Int32 firstIndex = 2 * k;
                            String firstvalue = Convert.ToString(temp[firstIndex]);
                            String secondvalue = Convert.ToString(temp[firstIndex + 1]);
                            Int16 first = Convert.ToInt16(firstvalue, 16);
                            Int16 second = Convert.ToInt16(secondvalue, 16);
                            // Two hex digits form one byte: '5','0' gives 16×5+0 = 0x50.
                            Byte currentValue = (Byte)((16 * first) + second);
                            // The first byte of each cycle is shifted left by one, and the cast to
                            // Byte drops its top bit. For example, 0x50 becomes 0xA0.
                            if (k == 0)
                            {
                                currentValue = (Byte)(currentValue << 1);
                            }
                            // shiftAmount starts at bit 7, and orderOfOperation of -1 walks down
                            // to bit 0. It steps only after every second cell, so each bit fills
                            // two cells. For example, 0xA0 gives data cells 1,1,0,0,1,1,0,0 and
                            // then zeros.
                            Int16 shiftAmount = (Int16)fixedPointAfter;
                            Int16 tempshiftAmount = 0;
                            for (Int32 i = indexCell; i < indexCell + 16; i++)
                            {
                                arrayToExport[i, 0] = false;
                                if (((currentValue >> shiftAmount) % 2) == 1)
                                {
                                    arrayToExport[i, 0] = true;
                                }
                                if ((tempshiftAmount % 2) == 1)
                                {
                                    shiftAmount = (Int16)(shiftAmount + (orderOfOperation));
                                }
                                tempshiftAmount = (Int16)(tempshiftAmount + 1);
                                // Clock follows the absolute cell index: even cells high, odd
                                // cells low. So each pair of data cells covers one full clock
                                // period.
                                if ((i % 2) == 1)
                                {
                                    arrayToExport[i, 1] = false;
                                }
                                else
                                {
                                    arrayToExport[i, 1] = true;
                                }
                            }
                            // After the 16 bit cells, two more cells hold data low while the clock
                            // keeps toggling.
                            indexCell = indexCell + 16;
                            //the next for loop keeps the clock toggling with the data low for two cycles.
                            for (Int32 i = indexCell; i < indexCell + 2; i++)
                            {
                                if ((i % 2) == 1)
                                {
                                    arrayToExport[i, 1] = false;
                                }
                                else
                                {
                                    arrayToExport[i, 1] = true;
                                }
                                arrayToExport[i, 0] = false;
                            }
                            indexCell = indexCell + 2;
                        }
                        // Gap between words. These cells keep their initial high values on both
                        // lines.
                        indexCell = indexCell + 2 * patternGeneratorProtocols.SPIClockEdgesBetweenWords;
                    }
                    // resultsCell is the number of bit cells filled, used later to size the CSV.
                    resultsCell = indexCell;
                }
                else if (patternGeneratorProtocols.typeOfProtocol == 5)
                {
                    // Protocol 5 has only a data line. Each cycle contributes eight cells taken
                    // from its data string, and the cells start low.
                    for (Int32 i = 0; i < SignalGenerator.memorySize; i++)
                    {
                        arrayToExport[i, 0] = false;
                    }

                    for (Int32 j = 0; j < PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup]; j++)
                    {
                        // Only the data string is used, two hex digits per cycle. More than two
                        // digits overflows the eight-entry grabTempData and throws, and fewer
                        // leaves the remaining bits low.
                        string temp = PatternGenerator.protocolData[theNumberOfTheGroup, j];
                        Int32 numberstr = temp.Length;
                        bool[] grabTempData = new bool[8];
                        bool[] convertDecTo4BitBin = new bool[4];
                        Int32 valForGrab = 0;
                        for (Int32 k = 0; k < numberstr; k++)
                        {
                            Int32 numberToUse = k;
                            // When the least significant bit goes first, digits are read from the
                            // right, so "A5" is read as '5' and then 'A'.
                            if (!patternGeneratorProtocols.MSBIsTransferedFirst)
                            {
                                numberToUse = numberstr - (k + 1);
                            }
                            string numberToConvert = Convert.ToString(temp[numberToUse]);
                            Int16 valueToConvert = Convert.ToInt16(numberToConvert, 16);
                            // Adding 0x10 forces a five-character binary string ("1xxxx"), so
                            // characters 1 to 4 are always the four bits. Reading index 4 - l puts
                            // bit 0 in slot 0. For example, 5 gives "10101", which is stored as
                            // 1,0,1,0.
                            Int32 valueToConvert2 = 0x10 + valueToConvert;
                            string stringToConvert = Convert.ToString(valueToConvert2, 2);
                            for (Int32 l = 0; l < 4; l++)
                            {
                                convertDecTo4BitBin[l] = false;
                                string toCheck = Convert.ToString(stringToConvert[4 - l]);
                                if (toCheck == "1")
                                {
                                    convertDecTo4BitBin[l] = true;
                                }
                            }
                            bool[] temp2 = new bool[4];
                            for (Int32 m = 0; m < 4; m++)
                            {
                                temp2[m] = convertDecTo4BitBin[m];
                            }
                            // For MSB-first order the four bits are reversed to bit 3 down to bit
                            // 0. "A5" then gives 1,0,1,0,0,1,0,1, which is 0xA5 in order.
                            // LSB-first gives 1,0,1,0,0,1,0,1 as well, because 0xA5 read from bit
                            // 0 upward is 1,0,1,0,0,1,0,1.
                            if (patternGeneratorProtocols.MSBIsTransferedFirst)
                            {
                                for (Int32 n = 0; n < 4; n++)
                                {
                                    Int16 tempint = (Int16)(3 - n);
                                    convertDecTo4BitBin[n] = temp2[tempint];
                                }
                            }
                            for (Int32 m = valForGrab; m < valForGrab + 4; m++)
                            {
                                grabTempData[m] = convertDecTo4BitBin[m - valForGrab];

                            }
                            valForGrab = valForGrab + 4;
                        }
                        // Copies the eight bits into the next eight data cells, so cycle j fills
                        // cells 8j to 8j+7.
                        for (Int32 i = indexCell; i < indexCell + 8; i++)
                        {
                            Int32 i2 = i - indexCell;
                            arrayToExport[i, 0] = grabTempData[i2];
                        }
                        indexCell = indexCell + 8;
                    }
                    resultsCell = indexCell;
                }
                else
                {
                    #region
                    // For the remaining protocols the data and clock lines start low and the
                    // chip-select line starts high. Their polarities are then adjusted by the SPI
                    // settings below.
                    for (Int32 i = 0; i < SignalGenerator.memorySize; i++)
                    {
                        arrayToExport[i, 0] = false;
                        arrayToGrab[i, 0] = false;
                        arrayToGrab2[i, 0] = true;
                    }
                    Boolean temp8 = patternGeneratorProtocols.MSBIsTransferedFirst;

                    for (Int32 j = 0; j < PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup]; j++)
                    {
                        String temp = "";
                        String temp2 = "";
                        String temp3 = "";
                        String temp4 = "";
                        if (patternGeneratorProtocols.typeOfProtocol == 1)
                        {
                            temp = PatternGenerator.protocolAddress[theNumberOfTheGroup, j] + PatternGenerator.protocolData[theNumberOfTheGroup, j];
                            temp2 = PatternGenerator.protocolAddressQ2[theNumberOfTheGroup, j] + PatternGenerator.protocolDataQ2[theNumberOfTheGroup, j];
                            temp3 = PatternGenerator.protocolAddressQ3[theNumberOfTheGroup, j] + PatternGenerator.protocolDataQ3[theNumberOfTheGroup, j];
                            temp4 = PatternGenerator.protocolAddressQ4[theNumberOfTheGroup, j] + PatternGenerator.protocolDataQ4[theNumberOfTheGroup, j];
                            temp = temp + temp2 + temp3 + temp4;
                        }
                        else
                        {
                            temp = PatternGenerator.protocolAddress[theNumberOfTheGroup, j] + PatternGenerator.protocolData[theNumberOfTheGroup, j];
                        }
                    }
                    resultsCell = indexCell;
                    // When SPIModeRisingClock is false, the whole clock line is inverted to high.
                    if (patternGeneratorProtocols.SPIModeRisingClock == false)
                    {
                        for (Int32 i = 0; i < SignalGenerator.memorySize; i++)
                        {
                            arrayToGrab[i, 0] = !arrayToGrab[i, 0];
                        }
                    }
                    // For an active-high chip select, the chip-select line is inverted to low.
                    if (patternGeneratorProtocols.SPIchipSelectIsActiveHigh)
                    {
                        for (Int32 i = 0; i < SignalGenerator.memorySize; i++)
                        {
                            arrayToGrab2[i, 0] = !arrayToGrab2[i, 0];
                        }
                    }
                    #endregion
                }
               
                // The dialog opens in a folder under the user's documents folder. The file is
                // written only when ShowDialog returns true, meaning the user confirmed a name.
                Microsoft.Win32.SaveFileDialog exportDataLogger = new Microsoft.Win32.SaveFileDialog();
                // Dialogs open in a "PriveLia" folder under the user's documents folder.
                exportDataLogger.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                exportDataLogger.Filter = "(*.csv)|*.csv";
                exportDataLogger.FileName = "Pattern.csv";
                exportDataLogger.DefaultExt = ".csv";
                Nullable<bool> result = exportDataLogger.ShowDialog();
                if (result == true)
                {
                    #region
                    String filename = exportDataLogger.FileName;
                    string ext = System.IO.Path.GetExtension(filename).ToLower();
                    if (patternGeneratorProtocols.typeOfProtocol == 2)
                    {

                        // Protocol 2 CSV layout: one "Data","Clock" header row, four rows of
                        // "1","1", then one row per bit cell. dataInFormat is flattened row by row
                        // with cell = 2 × row + column. For 39 bit cells that is 44 rows and 88
                        // strings.
                        int rowOfData = 0;
                        int k1 = 5;
                        int results = resultsCell + k1;
                        int j1 = 2;
                        string[] dataInFormat = new string[j1 * results];
                        for (Int32 i = 0; i < results; i++)
                        {
                            for (Int32 j = 0; j < j1; j++)
                            {
                                int cell = j1 * i + j;
                                // The first k1 rows are the header and the idle-high rows. Later
                                // rows index arrayToExport at row - k1.
                                if (i < k1)
                                {
                                    if (i == 0)
                                    {
                                        if (j == 0)
                                        {
                                            dataInFormat[cell] = "Data";
                                        }
                                        if (j == 1)
                                        {
                                            dataInFormat[cell] = "Clock";
                                        }
                                    }
                                    else
                                    {
                                        if (j == 0)
                                        {
                                            dataInFormat[cell] = "1";
                                        }
                                        if (j == 1)
                                        {
                                            dataInFormat[cell] = "1";
                                        }
                                    }
                                }
                                else
                                {
                                    Int32 refInt = i - k1;
                                    if (j == 0)
                                    {
                                        String tempstr = "0";
                                        if (arrayToExport[refInt, 0])
                                        {
                                            tempstr = "1";
                                        }
                                        dataInFormat[cell] = tempstr;
                                    }
                                    if (j == 1)
                                    {
                                        String tempstr = "0";
                                        if (arrayToExport[refInt, 1])
                                        {
                                            tempstr = "1";
                                        }
                                        dataInFormat[cell] = tempstr;
                                    }

                                }
                            }



                        }
                        using (CsvFileWriter writer = new CsvFileWriter(filename))
                        {
                            while (rowOfData < dataInFormat.Length)
                            {
                                CsvRow row = new CsvRow();
                                for (int i2 = 0; i2 < j1; i2++)
                                {
                                    // The strings contain no format placeholders, so String.Format
                                    // returns each one unchanged, and the i2 argument has no
                                    // effect on the text.
                                    row.Add(String.Format(dataInFormat[rowOfData], i2));
                                    rowOfData++;
                                }
                                writer.WriteRow(row);
                            }
                        }
                    }
                    else if (patternGeneratorProtocols.typeOfProtocol == 5)
                    {

                        // Protocol 5 CSV: a single "Data" column with one header row and then one
                        // "0" or "1" row per cell. For two cycles that is 16 bit rows plus the
                        // header.
                        int rowOfData = 0;
                        int k1 = 1;
                        int results = resultsCell + k1;
                        int j1 = 1;
                        string[] dataInFormat = new string[j1 * results];
                        for (Int32 i = 0; i < results; i++)
                        {
                            for (Int32 j = 0; j < j1; j++)
                            {
                                int cell = j1 * i + j;
                                if (i < k1)
                                {
                                    if (i == 0 && j == 0)
                                    {
                                        dataInFormat[cell] = "Data";
                                    }
                                }
                                else
                                {
                                    Int32 refInt = i - k1;
                                    String tempstr = "0";
                                    if (arrayToExport[refInt, 0])
                                    {
                                        tempstr = "1";
                                    }
                                    dataInFormat[cell] = tempstr;
                                }
                            }



                        }
                        using (CsvFileWriter writer = new CsvFileWriter(filename))
                        {
                            while (rowOfData < dataInFormat.Length)
                            {
                                CsvRow row = new CsvRow();
                                for (int i2 = 0; i2 < j1; i2++)
                                {
                                    row.Add(String.Format(dataInFormat[rowOfData], i2));
                                    rowOfData++;
                                }
                                writer.WriteRow(row);
                            }
                        }
                    }
                    else
                    {
                        // Three-column CSV (Data, Clock, CS): one header row, four lead-in rows,
                        // then one row per cell from the three bit tables.
                        int rowOfData = 0;
                        int k1 = 5;
                        int results = resultsCell + k1;
                        int j1 = 3;
                        string[] dataInFormat = new string[j1 * results];
                        for (Int32 i = 0; i < results; i++)
                        {
                            for (Int32 j = 0; j < j1; j++)
                            {
                                int cell = j1 * i + j;
                                if (i < k1)
                                {
                                    if (i == 0)
                                    {
                                        if (j == 0)
                                        {
                                            dataInFormat[cell] = "Data";
                                        }
                                        if (j == 1)
                                        {
                                            dataInFormat[cell] = "Clock";
                                        }
                                        if (j == 2)
                                        {
                                            dataInFormat[cell] = "CS";
                                        }

                                    }
                                    else
                                    {
                                        if (j == 0)
                                        {
                                            dataInFormat[cell] = "0";
                                        }
                                        // Lead-in rows take the clock level from cell 0 of
                                        // arrayToGrab, so they match the clock's starting level.
                                        if (j == 1)
                                        {
                                            String tempstr = "0";
                                            if (arrayToGrab[0, 0])
                                            {
                                                tempstr = "1";
                                            }
                                            dataInFormat[cell] = tempstr;
                                        }
                                        if (j == 2)
                                        {
                                            // Lead-in rows write CS as the opposite of
                                            // arrayToGrab2 at cell 0, while the body rows below
                                            // copy arrayToGrab2 directly.
                                            String tempstr = "0";
                                            if (arrayToGrab2[0, 0] == false)
                                            {
                                                tempstr = "1";
                                            }
                                            dataInFormat[cell] = tempstr;
                                        }
                                    }
                                }
                                else
                                {
                                    Int32 refInt = i - k1;
                                    if (j == 0)
                                    {
                                        String tempstr = "0";
                                        if (arrayToExport[refInt, 0])
                                        {
                                            tempstr = "1";
                                        }
                                        dataInFormat[cell] = tempstr;
                                    }
                                    if (j == 1)
                                    {
                                        String tempstr = "0";
                                        if (arrayToGrab[refInt, 0])
                                        {
                                            tempstr = "1";
                                        }
                                        dataInFormat[cell] = tempstr;
                                    }
                                    if (j == 2)
                                    {
                                        String tempstr = "0";
                                        if (arrayToGrab2[refInt, 0])
                                        {
                                            tempstr = "1";
                                        }
                                        dataInFormat[cell] = tempstr;
                                    }

                                }
                            }
                        }
                        using (CsvFileWriter writer = new CsvFileWriter(filename))
                        {

                            while (rowOfData < dataInFormat.Length)
                            {
                                CsvRow row = new CsvRow();
                                for (int i2 = 0; i2 < j1; i2++)
                                {
                                    row.Add(String.Format(dataInFormat[rowOfData], i2));
                                    rowOfData++;
                                }
                                writer.WriteRow(row);

                            }
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Covers dialog, parsing, indexing and file-writing failures alike, and shows the
                // exception text.
                MessageBox.Show(ex.Message, "Please make sure the file name is correct.");
            }
        }
        /// <summary>
        /// This function fills in a CSV data file with the data stored in our program, it generates a CSV file to easily save patterns.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonExportHex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                #region
                // Writes the group as a three-column hex CSV (function, addr, Data). The dialog
                // comes first, so cancelling writes nothing.
                Microsoft.Win32.SaveFileDialog exportDataLogger = new Microsoft.Win32.SaveFileDialog();
                exportDataLogger.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                exportDataLogger.Filter = "(*.csv)|*.csv";
                exportDataLogger.FileName = "Pattern.csv"; // sets the default file name.
                exportDataLogger.DefaultExt = ".csv"; // sets the default file extension.
                Nullable<bool> result = exportDataLogger.ShowDialog();
                //The next section starts composing the save data information.
                if (result == true)
                {
                    // Three cells per cycle: the protocol name, the address with a "0x" prefix,
                    // and the data with a "0x" prefix.
                    Int32 combineInt = 3;
                    Int32 totalCell = combineInt * PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup];
                    string[] tempStr = new string[totalCell];
                    // Protocol 1 puts all four fields in one cell, joined by commas, for example
                    // "0x1A,20,FF,0". Only the first field carries the prefix, and
                    // buttonImportHex_Click strips that prefix and splits on the commas.
                    if (patternGeneratorProtocols.typeOfProtocol == 1)
                    {
                        for (Int32 i = 0; i < PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup]; i++)
                        {
                            Int32 iNum = 3 * i;
                            tempStr[iNum] = patternGeneratorProtocols.protocolName;
                            tempStr[iNum + 1] = "0x" + PatternGenerator.protocolAddress[theNumberOfTheGroup, i] + "," +
                                PatternGenerator.protocolAddressQ2[theNumberOfTheGroup, i] + "," + PatternGenerator.protocolAddressQ3[theNumberOfTheGroup, i] + "," +
                                PatternGenerator.protocolAddressQ4[theNumberOfTheGroup, i];
                            tempStr[iNum + 2] = "0x" + PatternGenerator.protocolData[theNumberOfTheGroup, i] + "," + PatternGenerator.protocolDataQ2[theNumberOfTheGroup, i] + "," +
                                PatternGenerator.protocolDataQ3[theNumberOfTheGroup, i] + "," + PatternGenerator.protocolDataQ4[theNumberOfTheGroup, i];
                        }
                    }
                    else
                    {
                        for (Int32 i = 0; i < PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup]; i++)
                        {
                            Int32 iNum = 3 * i;
                            tempStr[iNum] = patternGeneratorProtocols.protocolName;
                            // For cycle i the three cells sit at 3i, 3i+1 and 3i+2 in tempStr.
                            tempStr[iNum + 1] = "0x" + PatternGenerator.protocolAddress[theNumberOfTheGroup, i];
                            tempStr[iNum + 2] = "0x" + PatternGenerator.protocolData[theNumberOfTheGroup, i];
                        }
                    }

                    Int32 something = 0;
                    Int32 combineTwoInt = 1;
                    Int32 secondCombInt = combineTwoInt * combineInt;
                    // Total rows is one header row plus one row per cycle. With 2 cycles, temp4
                    // holds 9 strings.
                    Int32 howManyCycles = combineTwoInt + PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup];
                    String[] temp4 = new string[howManyCycles * combineInt];
                    for (Int32 j = 0; j < howManyCycles; j++)
                    {
                        for (Int32 k = 0; k < combineInt; k++)
                        {
                            Int32 places = combineInt * j + k;
                            // Row 0 gets the header text. Row j ≥ 1 copies tempStr[3j + k - 3], so
                            // row 1 holds cycle 0 and row 2 holds cycle 1.
                            if (j < combineTwoInt)
                            {
                                if (k == 0)
                                {
                                    temp4[places] = "function";
                                }
                                if (k == 1)
                                {
                                    temp4[places] = "addr";
                                }
                                if (k == 2)
                                {
                                    temp4[places] = "Data";
                                }
                            }
                            else
                            {
                                temp4[places] = tempStr[places - secondCombInt];
                            }
                        }
                    }
                    Int32 iterator = 0;
                    //We want to get the extention for the program and write the csv file accordingly. For this version though we choose to just write out csv file.
                    String filename = exportDataLogger.FileName;
                    System.IO.Path.GetExtension(filename).ToLower();
                    // Three strings are written per CSV row until temp4 runs out. String.Format
                    // leaves these values as they are unless they contain braces.
                    using (CsvFileWriter writer = new CsvFileWriter(filename))
                    {
                        while (iterator < temp4.Length)
                        {
                            CsvRow row = new CsvRow();
                            for (Int32 j1 = 0; j1 < combineInt; j1++)
                            {
                                // Values containing '{' or '}' would be treated as format items
                                // here, but the header and hex strings written here use no braces.
                                row.Add(String.Format(temp4[iterator], j1));
                                iterator++;
                            }
                            writer.WriteRow(row);
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Please make sure the file name is correct.");
            }

        }
        /// <summary>
        /// This function takes the data in a file and imports it into our program so that it becomes a pattern. It imports the pattern chosen which is stored in the 
        /// CSV file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonImportHex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reads a hex CSV written by buttonExportHex_Click into the current group. The
                // file is read twice: once to count lines and set the cycle count, then with
                // CsvFileReader to collect the cells.
                Microsoft.Win32.OpenFileDialog importDataLogger = new Microsoft.Win32.OpenFileDialog();
                importDataLogger.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                importDataLogger.Filter = "(*.csv)|*.csv";
                importDataLogger.DefaultExt = ".csv"; // sets the default file extension 
                Nullable<bool> result = importDataLogger.ShowDialog();
                if (result == true)
                {
                    String filename = importDataLogger.FileName;
                    System.IO.Path.GetExtension(filename).ToLower();

                    // Every line counts, including the header. So a header plus 2 data lines gives
                    // 3, and numberOfCycles becomes 2. A file with only a header gives zero
                    // cycles.
                    Int32 saveNumber = 0;
                    foreach (string line in System.IO.File.ReadAllLines(filename))
                    {
                        saveNumber++;
                    }
                    numberOfCycles = saveNumber - 1;
                    PatternGenerator.numberOfCyclesForThegroup[theNumberOfTheGroup] = this.numberOfCycles;
                    fillInCycleListBox();
                    // Room for exactly three cells per line. A row with more cells overruns the
                    // array, and the exception is reported by the catch.
                    string[] tempstr = new string[3 * saveNumber];
                    using (CsvFileReader reader = new CsvFileReader(filename))
                    {
                        saveNumber = 0;
                        CsvRow row = new CsvRow();
                        // All cells are flattened in file order, so the header takes indices 0 to
                        // 2 and data row r takes 3r to 3r+2.
                        while (reader.ReadRow(row))
                        {
                            foreach (string s in row)
                            {
                                tempstr[saveNumber] = s;
                                saveNumber++;
                            }
                        }
                    }
                    String tempStr = tempstr[3];// the protocol name is stored in the first cell after the header row.
                    Int32 dataBegin = 4;//this is here because the first value starts at the 4th cell.
                    for (Int32 i = 0; i < this.numberOfCycles; i++)
                    {
                        // Cycle i's address cell is at 4 + 3i and its data cell follows. With two
                        // cycles the reads are cells 4,5 and 7,8, and the function cells 3 and 6
                        // are skipped.
                        Int32 pastCells = dataBegin + i * 3;
                        // Remove(0, 2) drops the first two characters whatever they are, so every
                        // cell must start with the "0x" prefix.
                        String temp1 = tempstr[pastCells].Remove(0, 2);// removes the 0x out of the addess.
                        String temp2 = tempstr[pastCells + 1].Remove(0, 2);// removes the 0x out of the data.
                        // Protocol 1 cells carry four comma-separated fields, matching what
                        // buttonExportHex_Click writes. A cell with fewer fields throws on
                        // indexing.
                        if (patternGeneratorProtocols.typeOfProtocol == 1)
                        {
                            string tempAddressQ1 = temp1.Split(',')[0];
                            string tempAddressQ2 = temp1.Split(',')[1];
                            string tempAddressQ3 = temp1.Split(',')[2];
                            string tempAddressQ4 = temp1.Split(',')[3];
                            PatternGenerator.protocolAddress[theNumberOfTheGroup, i] = tempAddressQ1;
                            PatternGenerator.protocolAddressQ2[theNumberOfTheGroup, i] = tempAddressQ2;
                            PatternGenerator.protocolAddressQ3[theNumberOfTheGroup, i] = tempAddressQ3;
                            PatternGenerator.protocolAddressQ4[theNumberOfTheGroup, i] = tempAddressQ4;

                            string tempDataQ1 = temp2.Split(',')[0];
                            string tempDataQ2 = temp2.Split(',')[1];
                            string tempDataQ3 = temp2.Split(',')[2];
                            string tempDataQ4 = temp2.Split(',')[3];
                            PatternGenerator.protocolData[theNumberOfTheGroup, i] = tempDataQ1;
                            PatternGenerator.protocolDataQ2[theNumberOfTheGroup, i] = tempDataQ2;
                            PatternGenerator.protocolDataQ3[theNumberOfTheGroup, i] = tempDataQ3;
                            PatternGenerator.protocolDataQ4[theNumberOfTheGroup, i] = tempDataQ4;
                        }
                        else
                        {
                            PatternGenerator.protocolAddress[theNumberOfTheGroup, i] = temp1;
                            PatternGenerator.protocolData[theNumberOfTheGroup, i] = temp2;
                        }
                    }
                    // The cycle list was rebuilt before the values were loaded. The address and
                    // data lists are refreshed now that the arrays hold the imported values.
                    fillInAddressListBox();
                    fillInlistBoxData();
                    // Publishes the imported protocol name through the static name field, and only
                    // after the whole import has succeeded.
                    name = tempStr;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Please make sure the file name is correct.");
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~patternDataWizard()
        {
            // Runs on the finalizer thread when the window object is collected, and asks the
            // runtime for a full garbage collection.
            GC.Collect();
        }
    }
}
