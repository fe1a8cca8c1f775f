/*
 * Lets the user build protocol-decoding groups for SPI, QuadSPI, I2C, SIM and 1-Wire. Each group
 * is made by pairing signal names with channels and choosing per-protocol options, and the result
 * is stored in the static arrays of mixedSignal at the first free slot. A protocol button calls a
 * get method that refills the signal-name list, sets typeOfProtocol, proposes a default group name
 * and calls getSetUp. getSetUp attaches the matching option panel and repaints every toggle pair
 * from the private option fields. Creating runs create, then getGroupName, then buildProtocol;
 * modifying loads a group back into the editor and deletes its slot. Deletion is only marked here:
 * the slot is torn down later by update, which timer.refresh calls repeatedly and which also polls
 * the other shared mixedSignal flags. Closing, cancelling and the title-bar close all run through
 * saveAndClose, which builds any valid pending group first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Media;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for MixedSignalProtocolWindow.xaml
    /// </summary>
    public partial class mixedSignalProtocol : Window
    {
        /// <summary>
        /// Count of channels placed in the group being built. getTheChannelsInTheGroup sets it from
        /// listBoxChannelsInTheGroup, and buildProtocol copies it into numberOfelementsInTheGroup
        /// for the slot.
        /// </summary>
        int numberOfElements;

        /// <summary>
        /// Maps each row of listBoxAvailableGroups to its slot index in the mixedSignal arrays. It
        /// is sized maxNumberOfGroups and rebuilt by name matching whenever rows may have shifted.
        /// Entries past the current row count keep stale values.
        /// </summary>
        int[] protocolsIndexInTheAvaiableGroupWindow;
        /// <summary>
        /// Same row-to-slot map for listBoxAddedGroups, rebuilt by
        /// getTheIndexOfTheGroupsInTheAddedGroupListBox before remove reads it.
        /// </summary>
        int[] protocolsIndexInTheAddedGroupWindow;

        /// <summary>
        /// True after Modify has loaded a group and deleted its slot. If Modify is pressed again
        /// while this is set, the pending group is built first through getGroupName. getGroupName
        /// and saveAndClose clear it.
        /// </summary>
        bool editMode;


        /// <summary>
        /// Pending-teardown request set by deleteGroup. update runs distructTheGroup on
        /// groupIndexToBeDistructed only while this is set and
        /// mixedSignal.groupIsTakenOutOfTheListBoxes is true, then clears it.
        /// </summary>
        bool distruct;
        int groupIndexToBeDistructed;
        /// <summary>
        /// Starts false, so the first timer tick fills the default group name once and then sets
        /// this to true.
        /// </summary>
        bool isTheNameTextBoxFilled;
        /// <summary>
        /// Protocol code shared by getSetUp, writeNamesInTheGroupNameTextBox, create and
        /// buildProtocol: 0 SPI, 1 QuadSPI, 2 I2C, 3 SIM, 4 1-Wire. Codes 5 and 6 are set by
        /// getRS232 and getCAN and have no option panel or stored options. Defaults to 0, so the
        /// window opens on SPI.
        /// </summary>
        int typeOfProtocol;
        /// <summary>
        /// Option state behind the toggle-button pairs. Each button click writes one of these
        /// flags, getSetUp paints the pair from it, buildProtocol copies it into the slot, and
        /// getTheEditConditionFill reads it back. Unset by the constructor, this flag stays false,
        /// which selects active-low chip select.
        /// </summary>
        bool SPIchipSelectIsActiveHigh;
        bool SPIMSBIstransferedFirst;
        bool SPIModeRisingClock;
        bool SPISynchedWithEnable;
        bool I2CSynckWithStart;
        bool SIMsynchWithFrameBreak;
        bool SIMreportParityErrors;
        bool SIMGuardTimeIsOneBit;
        bool SIMConventionIsDirect;
        bool IWiredDataTransferIsStandard;
        bool IWireIsSynchedWithFrame;
        /// <summary>
        /// Set by Modify and cleared by Create. While true, every protocol button shows "Please
        /// finish editing." so the protocol type cannot change under a loaded group.
        /// </summary>
        bool inEditMode;

        /// <summary>
        /// Decoding-format choice for each protocol's combo box. buildProtocol maps 0 to hex, 1 to
        /// binary, 2 to decimal, 3 to two's complement, 4 to ASCII, 5 to HTML and 6 to octal. Any
        /// other value, such as -1 for no selection, sets no format flag.
        /// </summary>
        int comboBoxSPIDecodingIndex;
        int comboBoxSIMDecodingIndex;
        int comboBox1WireDecodingIndex;
        int comboBoxI2CDecodingIndex;
        /// <summary>
        /// Numeric SPI settings mirrored from their text boxes by the TextChanged handlers, which
        /// keep them non-negative. getForSPI writes them back into the boxes.
        /// </summary>
        int SPINumberOfSerialBitsToDecode;
        int SPINStartAtEdgeToDecode;
        int SPIClockEdgesBetweenWords;
        /// <summary>
        /// SIM baud rate mirrored from textBoxBaudRate, kept between 0 and 25000000 by its
        /// TextChanged handler. buildProtocol reads the text box directly rather than this field.
        /// </summary>
        int SIMRate;

        /// <summary>
        /// Static, so other code can read it without this window. getGroupName sets it to true when
        /// a newly created group is not synched with its own enable, start, frame-break or reset
        /// condition. Nothing here sets it back to false.
        /// </summary>
        public static bool refLineIsNeeded;

        /// <summary>
        /// I2C choice of whether command bytes are decoded. It is copied to I2CdecodeCommandBytes
        /// for the slot.
        /// </summary>
        bool decodeCommandBytes;


        // default constructor for the group when initializing the program
        public mixedSignalProtocol()
        {
            // Defaults that match the values distructTheGroup restores for a freed slot, such as 4
            // bits to decode and 9600 baud. They are set before InitializeComponent and getSetUp
            // so the first paint of the toggle pairs reflects them.
            SPIMSBIstransferedFirst = true;
            SPIModeRisingClock = true;
            SPISynchedWithEnable = true;
            I2CSynckWithStart = true;
            SIMsynchWithFrameBreak = true;
            SIMreportParityErrors = true;
            SIMGuardTimeIsOneBit = true;
            SIMConventionIsDirect = true;
            IWiredDataTransferIsStandard = true;
            IWireIsSynchedWithFrame = true;
            SPINumberOfSerialBitsToDecode = 4;
            SIMRate = 9600;

            decodeCommandBytes = true;


            InitializeComponent();
            // Gives the title bar the same background brush that Menu exposes.
            this.borderTitleBar.Background = Menu.titleBackgroundBrush; //initial background is Recource from Menu UC 


            // If a reset was requested before this window was built, both group lists are emptied
            // and the flag is consumed here. update handles the same request for a window that is
            // already open.
            if(mixedSignal.resetAndCloseGroupWindow)
            {
                 while (this.listBoxAvailableGroups.Items.Count > 0)
                 {
                     this.listBoxAvailableGroups.Items.RemoveAt(0);
                 }

                 while (this.listBoxAddedGroups.Items.Count > 0)
                 {
                     this.listBoxAddedGroups.Items.RemoveAt(0);
                 }
                 mixedSignal.resetAndCloseGroupWindow = false;
                 
            }


            // Sized to the slot count, so any row index from 0 to maxNumberOfGroups-1 has an
            // entry.
            protocolsIndexInTheAvaiableGroupWindow = new int[mixedSignal.maxNumberOfGroups];
            protocolsIndexInTheAddedGroupWindow = new int[mixedSignal.maxNumberOfGroups];

            this.buttonDeleteSignal.Background = paint.getUtilityBrush();
            this.buttonAddSignal.Background = paint.getUtilityBrush();
            this.buttonCancel.Background = paint.getOnBrush();
            this.buttonClear.Background = paint.getUtilityBrush();
            this.buttonAddGroups.Background = paint.getUtilityBrush();
            this.buttonRemoveGroups.Background = paint.getUtilityBrush();
            this.buttonCreateGroup.Background = paint.getUtilityBrush();
            this.buttonModifyGroup.Background = paint.getUtilityBrush();
            this.buttonDeletegroup.Background = paint.getUtilityBrush();


            // All four option panels are detached from mainGrid, so getSetUp and getForSPI can
            // attach only the panel for the current protocol. Setting them Visible means whichever
            // panel is re-added shows, whatever visibility the markup gave it.
            this.mainGrid.Children.Remove(this.stackPanelSPI);
            this.mainGrid.Children.Remove(this.stackPanelI2C);
            this.mainGrid.Children.Remove(this.stackPanel1Wire);
            this.mainGrid.Children.Remove(this.stackPanelSIM);

            this.stackPanelSPI.Visibility = Visibility.Visible;
            this.stackPanelI2C.Visibility = Visibility.Visible;
            this.stackPanel1Wire.Visibility = Visibility.Visible;
            this.stackPanelSIM.Visibility = Visibility.Visible;

            // With typeOfProtocol still 0, this attaches the SPI panel and paints the SPI toggle
            // pairs.
            getSetUp();

            // Overriding these system brush keys makes a selected item in these list boxes keep a
            // green background while the list box does not have focus. The name list uses black
            // text on that background; the two channel lists use white text.
            this.listBoxChannels.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(Color.FromArgb(255, 0x7f, 0xdb, 0x14)));
            this.listBoxChannels.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.White);

            this.listBoxName.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(Color.FromArgb(255, 0x7f, 0xdb, 0x14)));
            this.listBoxName.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.Black);

            this.listBoxChannelsInTheGroup.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(Color.FromArgb(255, 0x7f, 0xdb, 0x14)));
            this.listBoxChannelsInTheGroup.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.White);
            // Fills the SPI signal names and channels, and tries to propose a default name. A full
            // set of groups makes writeNamesInTheGroupNameTextBox throw, and getSPI swallows that.
            getSPI();

            fillSignalNames();
            // Lists the protocol groups already built and those already displayed, and builds both
            // row-to-slot maps, so buttons that map rows to slots work from the first click.
            fillGroupNamesInTheAvailablegroupListBox();
            fillGroupNamesInTheAvddgroupListBox();

            // Subscribes update to timer.refresh. From then on, flags that other code sets on
            // mixedSignal are polled on every tick.
            timer.refresh += new EventHandler(this.update);


            
            // The Closed handler unsubscribes update again. A new delegate with the same target
            // and method compares equal, so the -= removes the one added above and a closed window
            // stops reacting to ticks.
            this.Loaded+=(object sender, RoutedEventArgs e) =>
            {
                Window window = Window.GetWindow(this);
                if(window!=null)
                {
                    window.Closed += (object sender2, EventArgs e2) => timer.refresh -= new EventHandler(this.update);
                }
            };
            

        }


        /// <summary>
        /// Repaints the protocol buttons, with every one off and then the current one on, and
        /// attaches and paints the option panel for typeOfProtocol. Every option click calls it, so
        /// each click also moves both source list selections back to their first rows. Codes 5 and
        /// 6 change no panel, so the previously attached panel stays.
        /// </summary>
        private void getSetUp()
        {
            buttonSPI.Background= paint.getOffBrush();
            buttonQuadSPI.Background = paint.getOffBrush();
            buttonI2C.Background = paint.getOffBrush();
            buttonSIm.Background = paint.getOffBrush();
            button1Wire.Background = paint.getOffBrush();

            // Selecting the first name and the first channel means an immediate Add signal pairs
            // the two top entries.
            listBoxChannels.SelectedIndex = 0;
            listBoxName.SelectedIndex = 0;

            switch (typeOfProtocol)
            {
                case 0:
                    buttonSPI.Background = paint.getOnBrush();
                    getForSPI();
                    break;

                case 1:
                    buttonQuadSPI.Background = paint.getOnBrush();
                    getForSPI();
                    break;

                case 2:

                    buttonI2C.Background = paint.getOnBrush();


                    // Removing all four panels before adding one keeps exactly one options panel
                    // in mainGrid. Adding a panel that is already a child would throw.
                    mainGrid.Children.Remove(this.stackPanelSPI);
                    mainGrid.Children.Remove(this.stackPanelI2C);
                    mainGrid.Children.Remove(this.stackPanel1Wire);
                    mainGrid.Children.Remove(this.stackPanelSIM);

                    mainGrid.Children.Add(this.stackPanelI2C);

                    if (decodeCommandBytes)
                    {
                        buttonI2CDecodeCommand.Background = paint.getOnBrush();
                        buttonI2CDonotDecodeCommand.Background = paint.getOffBrush();
                    }

                    else
                    {
                        buttonI2CDecodeCommand.Background = paint.getOffBrush();
                        buttonI2CDonotDecodeCommand.Background = paint.getOnBrush();
                    }


                    if (I2CSynckWithStart)
                    {
                        buttonI2CSycnhWithI2CStart.Background = paint.getOnBrush();
                        buttonI2CSynchWithMarkerA.Background = paint.getOffBrush();
                    }

                    else
                    {
                        buttonI2CSycnhWithI2CStart.Background = paint.getOffBrush();
                        buttonI2CSynchWithMarkerA.Background = paint.getOnBrush();
                    }

                    // Setting SelectedIndex raises comboBoxI2CDecoding_SelectionChanged only when
                    // the index actually changes. That handler stores the same index and calls
                    // getSetUp again, which assigns an equal value and so raises nothing further.
                    comboBoxI2CDecoding.SelectedIndex = comboBoxI2CDecodingIndex;
                    break;


                case 3:
                    buttonSIm.Background = paint.getOnBrush();

                    mainGrid.Children.Remove(this.stackPanelSPI);
                    mainGrid.Children.Remove(this.stackPanelI2C);
                    mainGrid.Children.Remove(this.stackPanel1Wire);
                    mainGrid.Children.Remove(this.stackPanelSIM);

                    mainGrid.Children.Add(this.stackPanelSIM);

                    // Assigning the text fires textBoxBaudRate_TextChanged, which parses and
                    // clamps the value back into SIMRate.
                    textBoxBaudRate.Text = Convert.ToString(SIMRate);


                    if (SIMConventionIsDirect)
                    {
                        buttonSIMDirect.Background = paint.getOnBrush();
                        buttonSIMInverse.Background = paint.getOffBrush();
                    }

                    else
                    {
                        buttonSIMDirect.Background = paint.getOffBrush();
                        buttonSIMInverse.Background = paint.getOnBrush();
                    }


                    if (SIMGuardTimeIsOneBit)
                    {
                        buttonSIM1bit.Background = paint.getOnBrush();
                        buttonSIM2bits.Background = paint.getOffBrush();
                    }

                    else
                    {
                        buttonSIM1bit.Background = paint.getOffBrush();
                        buttonSIM2bits.Background = paint.getOnBrush();
                    }

                    if (SIMreportParityErrors)
                    {
                        buttonSIMReprtParityErrorsYes.Background = paint.getOnBrush();
                        buttonSIMReprtParityErrorsNo.Background = paint.getOffBrush();
                    }

                    else
                    {
                        buttonSIMReprtParityErrorsYes.Background = paint.getOffBrush();
                        buttonSIMReprtParityErrorsNo.Background = paint.getOnBrush();
                    }



                    if (SIMsynchWithFrameBreak)
                    {
                        buttonSynchFrameBreak.Background = paint.getOnBrush();
                        buttonSIMSynchMarkerA.Background = paint.getOffBrush();
                    }

                    else
                    {
                        buttonSynchFrameBreak.Background = paint.getOffBrush();
                        buttonSIMSynchMarkerA.Background = paint.getOnBrush();
                    }


                    // Same single re-entry through comboBoxSIMDecoding_SelectionChanged as for the
                    // I2C combo box.
                    comboBoxSIMDecoding.SelectedIndex = comboBoxSIMDecodingIndex;
                    break;


                case 4:
                    button1Wire.Background = paint.getOnBrush();


                    mainGrid.Children.Remove(this.stackPanelSPI);
                    mainGrid.Children.Remove(this.stackPanelI2C);
                    mainGrid.Children.Remove(this.stackPanel1Wire);
                    mainGrid.Children.Remove(this.stackPanelSIM);

                    mainGrid.Children.Add(this.stackPanel1Wire);


                    if (IWiredDataTransferIsStandard)
                    {
                        button1WireStandardRate.Background = paint.getOnBrush();
                        button1WireOverDriveRate.Background = paint.getOffBrush();
                    }

                    else
                    {
                        button1WireStandardRate.Background = paint.getOffBrush();
                        button1WireOverDriveRate.Background = paint.getOnBrush();
                    }


                    if (IWireIsSynchedWithFrame)
                    {
                        button1WireMasterResetPulseSynch.Background = paint.getOnBrush();
                        button1WireMarkerASynch.Background = paint.getOffBrush();
                    }

                    else
                    {
                        button1WireMasterResetPulseSynch.Background = paint.getOffBrush();
                        button1WireMarkerASynch.Background = paint.getOnBrush();
                    }

                    // Same single re-entry through comboBox1WireDecoding_SelectionChanged.
                    comboBox1WireDecoding.SelectedIndex = comboBox1WireDecodingIndex;
                    break;


                case 5:
                    break;


                case 6:
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// Shared by SPI and QuadSPI. It attaches the SPI panel and paints the chip-select,
        /// bit-order, clock-edge and synch pairs from the fields.
        /// </summary>
        private void getForSPI()
        {

            mainGrid.Children.Remove(this.stackPanelSPI);
            mainGrid.Children.Remove(this.stackPanelI2C);
            mainGrid.Children.Remove(this.stackPanel1Wire);
            mainGrid.Children.Remove(this.stackPanelSIM);

            mainGrid.Children.Add(this.stackPanelSPI);


            if (SPIchipSelectIsActiveHigh)
            {
                buttonSPICSIsActiveLow.Background = paint.getOffBrush();
                buttonSPICSIsActiveHigh.Background = paint.getOnBrush();
            }

            else
            {
                buttonSPICSIsActiveLow.Background = paint.getOnBrush();
                buttonSPICSIsActiveHigh.Background = paint.getOffBrush();
            }


            if (SPIMSBIstransferedFirst)
            {
                buttonSPIMSBIstransferedFirst.Background = paint.getOnBrush();
                buttonSPILSBIstransferedFirst.Background = paint.getOffBrush();
            }

            else
            {
                buttonSPIMSBIstransferedFirst.Background = paint.getOffBrush();
                buttonSPILSBIstransferedFirst.Background = paint.getOnBrush();
            }


            if (SPIModeRisingClock)
            {
                buttonSPIModeIsRisingClock.Background = paint.getOnBrush();
                buttonSPILSBIModeIsFallingClock.Background = paint.getOffBrush();
            }

            else
            {
                buttonSPIModeIsRisingClock.Background = paint.getOffBrush();
                buttonSPILSBIModeIsFallingClock.Background = paint.getOnBrush();
            }


            if (SPISynchedWithEnable)
            {
                buttonSPISycnhWithCS.Background = paint.getOnBrush();
                buttonSPISynchWithMarkerA.Background = paint.getOffBrush();
            }

            else
            {
                buttonSPISycnhWithCS.Background = paint.getOffBrush();
                buttonSPISynchWithMarkerA.Background = paint.getOnBrush();
            }


            comboBoxSPIDecoding.SelectedIndex = comboBoxSPIDecodingIndex;
            // Each assignment fires that box's TextChanged handler. For example,
            // SPINumberOfSerialBitsToDecode of 8 in QuadSPI mode would be replaced with 4 and a
            // message shown, which is why getQuadSPI clamps the field before calling getSetUp.
            textSPIBoxDecoding.Text = Convert.ToString(SPINumberOfSerialBitsToDecode);
            textSPIBoxDecodingStart.Text = Convert.ToString(SPINStartAtEdgeToDecode);
            textSPIBoxClockCyclesBetweenWords.Text = Convert.ToString(SPIClockEdgesBetweenWords);
        }

        /// <summary>
        /// Picks the first entry of mixedSignal.defaultGroupNames that no existing group name uses,
        /// comparing only the last four characters of each. It then prefixes that entry with the
        /// protocol type and puts the result in textBoxGroupName.
        /// </summary>
        private void writeNamesInTheGroupNameTextBox()
        {
        
            int i = 0;
            for (i = 0; i < mixedSignal.maxNumberOfGroups; i++)
            {
                int j = 0;
                for (j = 0; j < mixedSignal.maxNumberOfGroups; j++)
                {
                    // Math.Max guards names shorter than four characters, so the whole name is
                    // compared instead of throwing. An empty, freed slot name gives an empty
                    // suffix.
                    string currentGroupName = mixedSignal.groupNames[j].Substring(Math.Max(0, mixedSignal.groupNames[j].Length - 4)); // Last 4 characters
                    string defaultGroupName = mixedSignal.defaultGroupNames[i].Substring(Math.Max(0, mixedSignal.defaultGroupNames[i].Length - 4)); // Last 4 characters
                    if (defaultGroupName == currentGroupName)
                    {
                        // A match moves to the next default name. Setting j to -1 lets the loop
                        // increment restart it at 0, so the new candidate is checked against every
                        // group name again. For example, if default 0 matches slot 2 and default 1
                        // matches nothing, i ends at 1.
                        j = -1;
                        i++;
                    }
                }
                // The outer loop runs only once; all advancing of i happens inside the inner loop.
                // If every default name is taken, i reaches maxNumberOfGroups and indexing
                // defaultGroupNames throws, which getGroupName catches as "maximum number of
                // groups"; the protocol switches (getSPI also from the constructor) catch it and
                // leave the box as it is.
                break;
               

            }

            // The prefix follows typeOfProtocol. Codes 5 and above match no prefix case and keep
            // the initial "SPI", with no trailing underscore.
            string groupType = "SPI";
            switch (typeOfProtocol)
            {
                case 0:
                    groupType = "SPI_";
                    break;

                case 1:
                    groupType = "QSPI_";
                    break;

                case 2:
                    groupType = "I2C_";
                    break;

                case 3:
                    groupType = "SIM_";
                    break;

                case 4:
                    groupType = "1Wire_";
                    break;
                case 5:
                    break;

                case 6:
                    break;

                case 7:
                    break;

                case 8:
                    break;

                default:
                    break;
            }
            // For example, with typeOfProtocol 2 and i at 1, the box shows "I2C_" followed by
            // defaultGroupNames[1].
            textBoxGroupName.Text = groupType + mixedSignal.defaultGroupNames[i];

        }

        // cancels the window
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel runs the same path as closing, so a valid pending group is still built before
            // the window closes.
            saveAndClose();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Runs after any close, including the Close that saveAndClose itself issues. By then,
            // any group just built has its name in groupNames, so the duplicate check stops a
            // second build.
            saveAndClose();


        }

        /// <summary>
        /// Builds the pending group silently if it has a non-empty name unused by any slot and at
        /// least one channel, then always closes. Unlike getGroupName, it shows no messages and
        /// does not check modifiedChannelNames. After a normal Create, the group lists are empty,
        /// so nothing is built twice.
        /// </summary>
        private void saveAndClose()
        {
            bool hasErrors = false;
            try
            {
                // check parameters
                string protocolName = textBoxGroupName.Text;
                if (protocolName == "")
                {
                    hasErrors = true;
                }
     
                // Compares against every slot name, including the empty names of free slots, so an
                // empty name is rejected here as well.
                for (int i = 0; i < mixedSignal.maxNumberOfGroups; i++)
                {
                    if (protocolName == mixedSignal.groupNames[i])
                    {
                        hasErrors = true;
                        break;
                    }
                }

                if (listBoxChannelsInTheGroup.Items.Count < 1)
                {
                    hasErrors = true;
                }

                if (!hasErrors)
                {

                    int j = 0;
                    j = 0;

                    int i = 0;
                    // Finds the first slot whose built flag is false. If every slot is built, i
                    // ends equal to maxNumberOfGroups, the array writes in buildProtocol throw,
                    // and the catch below closes the window without a build.
                    for (i = 0; i < mixedSignal.maxNumberOfGroups; i++)
                    {
                        if (mixedSignal.isTheGroupBuilt[i] == false)
                        {
                            break;
                        }
                    }
                    j = i;

                    buildProtocol(protocolName, j);


                    editMode = false;
                }

            }

            catch (Exception)
            {
                // Both the failure path and the normal path clear protocolWindowIsAdded and close
                // the window.
                mixedSignal.protocolWindowIsAdded = false;
                this.Close();
            }
            mixedSignal.protocolWindowIsAdded = false;
            this.Close();
        }
        // returns a reference of a desceding visual element whose type matches a given type.
        public Visual GetDescendantByType(Visual element, Type type)
        {
            // if passed element is null, return null
            if (element == null)
            {
                return null;
            }

            // if type matches...
            if (element.GetType() == type)
            {
                return element;
            }

            Visual foundElement = null;
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }

            // get a visual child from the passed element
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;

                // find the child's child element with appropriate type recursively
                foundElement = GetDescendantByType(visual, type);

                // if found...
                if (foundElement != null)
                {
                    break;
                }
            }
            return foundElement;
        }

        // adds a signal to the group list box
        private void buttonAddSignal_Click(object sender, RoutedEventArgs e)
        {
            
            // With no names left, nothing is moved and only the selection reset at the end runs.
            if (this.listBoxName.Items.Count > 0)
            {
                if (this.listBoxName.SelectedIndex < 0)
                {
                    MessageBox.Show("Please select a signal.", this.Title);
                    
                    
                }
                else if (this.listBoxChannels.SelectedIndex < 0)
                {
                    MessageBox.Show("Please select a channel.", this.Title);
                }
                else
                {
                    

                    this.listBoxNameInTheGroup.Items.Add(this.listBoxName.SelectedItem);
                    this.listBoxChannelsInTheGroup.Items.Add(this.listBoxChannels.SelectedItem);
                    // The channel selection is put back before the removal, so the channel removed
                    // is the one just copied into the group.
                    int selectedIndex = this.listBoxChannels.SelectedIndex;
                    this.listBoxName.Items.Remove(this.listBoxName.SelectedItem);
                    this.listBoxChannels.SelectedIndex = selectedIndex;
                    this.listBoxChannels.Items.Remove(this.listBoxChannels.SelectedItem);

                }
            }
            // Reselects the first remaining name so the next Add has a name ready.
            this.listBoxName.SelectedIndex = 0;
            
        }
        // removes the signal into the original list box
        private void buttonDeleteSignal_Click(object sender, RoutedEventArgs e)
        {
            if (this.listBoxChannelsInTheGroup.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a signal.", this.Title);
                return;
            }

            // Channel text is expected as "CH" followed by a number. For example, "CH10" becomes
            // 10. Text in any other form makes int.Parse throw, and this handler does not catch
            // it.
            string channel = Convert.ToString(listBoxChannelsInTheGroup.SelectedItem).Replace("CH", "");
            int index = int.Parse(channel); // selected item index


            // find the index to be inserted into the original 
            int intChannelName = 0;
            int j = 0;// search

            // Stops at the first source channel whose number is larger. For example, with CH9 and
            // CH12 left, returning CH10 gives j = 1 and it lands between them. If no number is
            // larger, j equals Count and the channel is appended.
            for (j = 0; this.listBoxChannels.Items.Count > j; j++)
            {
                string channelName = Convert.ToString(this.listBoxChannels.Items[j]).Replace("CH", "");
                intChannelName = int.Parse(channelName);
                if (intChannelName > index)
                {
                    break;
                }
            }

            this.listBoxName.Items.Add(this.listBoxNameInTheGroup.SelectedItem);
            this.listBoxChannels.Items.Insert(j, this.listBoxChannelsInTheGroup.SelectedItem);

            // Restoring the index before the removal ensures the channel removed is the same row
            // as the name removed just before it.
            int selectedIndex = this.listBoxChannelsInTheGroup.SelectedIndex;
            this.listBoxNameInTheGroup.Items.Remove(this.listBoxNameInTheGroup.SelectedItem);
            this.listBoxChannelsInTheGroup.SelectedIndex = selectedIndex;
            this.listBoxChannelsInTheGroup.Items.Remove(this.listBoxChannelsInTheGroup.SelectedItem);

        }
        // fills the group array with elments in the group list box
        private void getTheChannelsInTheGroup(int groupNumber)
        {

            this.numberOfElements = this.listBoxChannelsInTheGroup.Items.Count;
            for (int i = 0;i < this.numberOfElements; i++)
            {
                
                string protocolName;

                string stringChannelname = Convert.ToString(this.listBoxChannelsInTheGroup.Items.GetItemAt(i)).Replace("CH", "");
               
                    protocolName = this.listBoxNameInTheGroup.Items[i].ToString();


                int intChannelname = int.Parse(stringChannelname);
                // Channel numbers are 1-based and the arrays are 0-based. For example, row 1
                // holding "CH10" with "SCLK" stores groups[slot,1] = 9 and protocol[slot,9] =
                // "SCLK".
                int index = intChannelname - 1;

                mixedSignal.groups[groupNumber, i] = index;

                mixedSignal.protocol[groupNumber, index] = protocolName;
            }
        }

        // fills the signal list box controls
        private void fillSignalNames()
        {
            while (this.listBoxChannels.Items.Count > 0)
            {
                this.listBoxChannels.Items.RemoveAt(0);
            }

            for (int i = 8; i < 16; i++)
            {
                this.listBoxChannels.Items.Add(mixedSignal.channelNames[i]);
            }




        }

        // clears the list boxes
        private void clearSelection()
        {
            for (int i = 0; i < mixedSignal.maxNumberOfGroups; i++)
            {
                this.listBoxChannelsInTheGroup.Items.RemoveAt(i);
                this.listBoxNameInTheGroup.Items.RemoveAt(i);
            }
        }

        // fill the names of the groups available to delete in the protocol list box
        private void fillGroupNamesInTheAvailablegroupListBox()
        {
            for (int i = 0; i < mixedSignal.maxNumberOfGroups; i++)
            {
                if (mixedSignal.isTheGroupBuilt[i])
                {
                    if(mixedSignal.isTheGroupAProtocol[i])
                    this.listBoxAvailableGroups.Items.Add(mixedSignal.groupNames[i]);
                }
            }
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
        }


        // fill the names of the groups to be added the the plot area in the add group list box
        private void fillGroupNamesInTheAvddgroupListBox()
        {
            for (int i = 0; i < mixedSignal.maxNumberOfGroups; i++)
            {
                if (mixedSignal.isTheGroupDisPlayed[i])
                {
                    if (mixedSignal.isTheGroupAProtocol[i] )
                    this.listBoxAddedGroups.Items.Add(mixedSignal.groupNames[i]);
                }
            }
            getTheIndexOfTheGroupsInTheAddedGroupListBox();
        }

        /// <summary>
        /// Copies the name list's vertical offset to the channel list, keeping paired rows side by
        /// side while scrolling.
        /// </summary>
        private void listBoxNameInTheGroup_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer svName = this.GetDescendantByType(this.listBoxNameInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer svChannels = this.GetDescendantByType(this.listBoxChannelsInTheGroup, typeof(ScrollViewer)) as ScrollViewer;

            svChannels.ScrollToVerticalOffset(svName.VerticalOffset);
        }

        /// <summary>
        /// Reverse direction: the channel list's offset is copied to the name list. Despite the
        /// local names, svName here is the channel list's ScrollViewer.
        /// </summary>
        private void listBoxChannelsInTheGroup_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer svName = this.GetDescendantByType(this.listBoxChannelsInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer svChannels = this.GetDescendantByType(this.listBoxNameInTheGroup, typeof(ScrollViewer)) as ScrollViewer;

            svChannels.ScrollToVerticalOffset(svName.VerticalOffset);
        }

        private void listBoxChannelsInTheGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the same row selected in both group lists. Assigning an equal index does not
            // raise the other handler again, so the two do not loop.
            listBoxNameInTheGroup.SelectedIndex = listBoxChannelsInTheGroup.SelectedIndex;
        }
        private void listBoxNameInTheGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxChannelsInTheGroup.SelectedIndex = listBoxNameInTheGroup.SelectedIndex;
        }

        /// <summary>
        /// Empties the group, then rebuilds the signal names and the default name for the current
        /// protocol.
        /// </summary>
        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            clear();
            getTheRightprotocol(this.typeOfProtocol);
        }

        /// <summary>
        /// Restores all eight source channels and empties both group lists. listBoxName is left for
        /// the caller to refill.
        /// </summary>
        private void clear()
        {
            fillSignalNames();

            while (this.listBoxChannelsInTheGroup.Items.Count > 0)
            {
                this.listBoxChannelsInTheGroup.Items.RemoveAt(0);
            }

            while (this.listBoxNameInTheGroup.Items.Count > 0)
            {
                this.listBoxNameInTheGroup.Items.RemoveAt(0);
            }
        }
        // gets the name in the group text box, checks if it si valid and adds the group to the protocol list box
        private void getGroupName()
        {
            try
            {
                string protocolName = this.textBoxGroupName.Text;
                if (protocolName == "")
                {
                    MessageBox.Show("This protocol does not have a name. Please enter a valid name.", this.Title);
                }
                else
                {
                    bool nameIsUsed = false;


                    for (int i = 0; i < mixedSignal.maxNumberOfGroups; i++)
                    {
                        if (protocolName == mixedSignal.groupNames[i])
                        {
                            nameIsUsed = true;
                            break;
                        }
                    }

                    for(int i=0; i<mixedSignal.modifiedChannelNames.Length;i++)
                    {
                        if (protocolName == mixedSignal.modifiedChannelNames[i])
                        {
                            nameIsUsed = true;
                            break;
                        }
                    }

                    if (!nameIsUsed)
                    {
                        if (this.listBoxChannelsInTheGroup.Items.Count > 0)
                        {
                            int j = 0;
                            j = 0;

                            int i = 0;
                            // create has already checked numberOfBuiltGroups against the maximum,
                            // so a free slot is expected here.
                            for (i = 0; i < mixedSignal.maxNumberOfGroups; i++)
                            {
                                if (mixedSignal.isTheGroupBuilt[i] == false)
                                {
                                    break;
                                }
                            }
                            j = i;

                            buildProtocol(protocolName, j);

                            // The row is appended at the end, and the map is rebuilt below so the
                            // new row points at slot j.
                            listBoxAvailableGroups.Items.Add(mixedSignal.groupNames[j]);
                          
                            // Reads the synch option that buildProtocol just stored. A group
                            // synched with marker A rather than its own enable, start or frame
                            // condition requests the reference line.
                            if(!mixedSignal.isProtocolSynchedWithEnable[j])
                            {
                                refLineIsNeeded = true;
                            }
                            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
                            // Refills the editor for the same protocol. That path already proposes
                            // a new default name and swallows the overflow; the repeat below shows
                            // the user a message when every default name is taken.
                            getTheRightprotocol(this.typeOfProtocol);
                            try
                            {
                                writeNamesInTheGroupNameTextBox();
                            }
                            catch
                            {
                                MessageBox.Show("You have reached the maximum number of groups.", this.Title);
                                textBoxGroupName.Text = "";
                            }
                            // Leaves listBoxName as getTheRightprotocol filled it. Only the
                            // channel lists are reset.
                            clear();
                           
                            editMode = false;

                        }
                        else
                        {
                            MessageBox.Show("There are no elements in the protocol.", this.Title);
                        }
                    }
                    else
                    {
                        MessageBox.Show("The name '" + protocolName + "' is used for another protocol. Please enter a different name.", this.Title);


                    }
                }   
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter a valid name.", this.Title);
            }
        }

        // builds the group structure, sets the group data
        private void buildProtocol(string name, int index)
        {
                int decodingCodeIndex=0;
                mixedSignal.isGroupDisplayedInHexFormat[index]  = false;
                mixedSignal.isGroupDisplayedInBinaryFormat[index]  = false;
                mixedSignal.isGroupDisplayedInDecimalFormat[index]  = false;
                mixedSignal.isGroupDisplayedIn2sComplementFormat[index]  = false;
                mixedSignal.isGroupDisplayedInASCIIFormat[index]  = false;
                mixedSignal.isGroupDisplayedInAnalogFormat[index] = false;
                mixedSignal.isGroupDisplayedInHTMLFormat[index]  = false;
                mixedSignal.isGroupDisplayedInOctalFormat[index]  = false;
                // Reads the group lists, so it must run before clear empties them.
                getTheChannelsInTheGroup(index);

                mixedSignal.groupNames[index] = name;
                mixedSignal.isTheGroupBuilt[index] = true;
                mixedSignal.isTheGroupAProtocol[index] = true;
                mixedSignal.protocolCode[index] = typeOfProtocol;

                // SPI and QSPI
                if (typeOfProtocol == 0 || typeOfProtocol == 1)
                {
                    mixedSignal.isSPIChipSelectActiveHigh[index] = SPIchipSelectIsActiveHigh;
                    mixedSignal.isSPIMSBIstransferedFirst[index] = SPIMSBIstransferedFirst;
                    mixedSignal.isSPIModeRisingClock[index] = SPIModeRisingClock;
                    mixedSignal.isProtocolSynchedWithEnable[index] = SPISynchedWithEnable;
                    // A text box that fails to parse leaves the slot's previous value in place,
                    // and the build continues.
                    try
                    {
                        mixedSignal.SPINumberOfBitsToDecode[index] = int.Parse(textSPIBoxDecoding.Text);
                    }
                    catch { }
                    try
                    {
                        mixedSignal.SPIStartAtClockEdgeToDecode[index] = int.Parse(textSPIBoxDecodingStart.Text);
                    }
                    catch { }
                    try
                    {
                        mixedSignal.SPIClockCyclesBetweenWords[index] = int.Parse(textSPIBoxClockCyclesBetweenWords.Text);
                    }
                    catch { }
                    decodingCodeIndex = comboBoxSPIDecodingIndex;
                }

                // I2C
                if (typeOfProtocol == 2)
                {
                    mixedSignal.I2CdecodeCommandBytes[index] = decodeCommandBytes;
                    mixedSignal.isProtocolSynchedWithEnable[index] = I2CSynckWithStart;
                    decodingCodeIndex = comboBoxI2CDecodingIndex;
                }

                // SIM
                if (typeOfProtocol == 3)
                {
                    mixedSignal.SIMReportParityErrors[index] = SIMreportParityErrors;
                    mixedSignal.SIMGuardTimeIsOneBit[index] = SIMGuardTimeIsOneBit;
                    mixedSignal.SIMConventionIsDirect[index] = SIMConventionIsDirect;
                    // Unlike the SPI fields, this parse is not guarded, so a non-numeric rate
                    // throws out to the caller.
                    mixedSignal.SIMBaudRate[index] = int.Parse(textBoxBaudRate.Text);

                    mixedSignal.isProtocolSynchedWithEnable[index] = SIMsynchWithFrameBreak;

                    decodingCodeIndex = comboBoxSIMDecodingIndex;
                }

                // 1Wire
                if (typeOfProtocol == 4)
                {
                    mixedSignal.isProtocolSynchedWithEnable[index] = IWireIsSynchedWithFrame;
                    mixedSignal.oneWireDataTransferRateIsStandard[index] = IWiredDataTransferIsStandard;

                    decodingCodeIndex = comboBox1WireDecodingIndex;
                }


                // The chosen protocol's combo index selects exactly one format flag. Codes 5 and 6
                // keep 0 and get hex. Analog format, cleared above, is never set here.
                switch (decodingCodeIndex)
                {
                    case 0:
                        mixedSignal.isGroupDisplayedInHexFormat[index] = true;
                        break;

                    case 1:
                        mixedSignal.isGroupDisplayedInBinaryFormat[index] = true;
                        break;

                    case 2:
                        mixedSignal.isGroupDisplayedInDecimalFormat[index] = true;
                        break;

                    case 3:
                        mixedSignal.isGroupDisplayedIn2sComplementFormat[index] = true;
                        break;

                    case 4:
                        mixedSignal.isGroupDisplayedInASCIIFormat[index] = true;
                        break;

                    case 5:
                        mixedSignal.isGroupDisplayedInHTMLFormat[index] = true;
                        break;

                    case 6:
                        mixedSignal.isGroupDisplayedInOctalFormat[index] = true;
                        break;

                }

                // create compares this counter with maxNumberOfGroups before building;
                // distructTheGroup decrements it.
                mixedSignal.numberOfBuiltGroups++;
                mixedSignal.numberOfelementsInTheGroup[index] = this.numberOfElements;
        }

        // reduces the group array
        private void distructTheGroup()
        {
            int index = groupIndexToBeDistructed;
            // The row is removed by its name, so this has to run before the name is cleared below.
            listBoxAvailableGroups.Items.Remove(mixedSignal.groupNames[index]);
            mixedSignal.numberOfelementsInTheGroup[index] = 0;
            mixedSignal.groupNames[index] = "";
            mixedSignal.isTheGroupBuilt[index] = false;
            mixedSignal.isTheGroupAProtocol[index] = false;
            mixedSignal.protocolCode[index] = 0;
            mixedSignal.isSPIChipSelectActiveHigh[index] = false;
            mixedSignal.isSPIMSBIstransferedFirst[index] = true; // defualts
            mixedSignal.isSPIModeRisingClock[index] = true; // defaults
            mixedSignal.isProtocolSynchedWithEnable[index] = true;
            mixedSignal.isGroupDisplayedInHexFormat[index] = false;
            mixedSignal.isGroupDisplayedInDecimalFormat[index] = false;
            mixedSignal.isGroupDisplayedIn2sComplementFormat[index] = false;
            mixedSignal.isGroupDisplayedInASCIIFormat[index] = false;
            mixedSignal.isGroupDisplayedInOctalFormat[index] = false;
            mixedSignal.isGroupDisplayedInHTMLFormat[index] = false;
            mixedSignal.isGroupDisplayedInBinaryFormat[index] = true;
            mixedSignal.isMsbMsb[index] = true;

            mixedSignal.SPINumberOfBitsToDecode[index] = 4;
            mixedSignal.SPIStartAtClockEdgeToDecode[index] = 0;
            mixedSignal.SPIClockCyclesBetweenWords[index] = 0;

            mixedSignal.I2CdecodeCommandBytes[index] = true;

            mixedSignal.SIMReportParityErrors[index] = true;
            mixedSignal.SIMGuardTimeIsOneBit[index] = true;
            mixedSignal.SIMConventionIsDirect[index] = true;
            mixedSignal.SIMBaudRate[index] = 9600;

            mixedSignal.oneWireDataTransferRateIsStandard[index] = true;

            mixedSignal.numberOfBuiltGroups--;

        }

        // finds the index in the protocol list box corresponding to the index i the group array
        private void getTheIndexOfTheGroupsInTheAvailableGroupListBox()
        {
            for (int i = 0; i < listBoxAvailableGroups.Items.Count; i++)
            {
                for (int j = 0; j < mixedSignal.maxNumberOfGroups; j++)
                {
                    if (Convert.ToString(listBoxAvailableGroups.Items[i]) == mixedSignal.groupNames[j])
                    {
                        protocolsIndexInTheAvaiableGroupWindow[i] = j;
                        break;
                    }

                }

            }
        }

        // finds the index in the add group list box corresponding to the index i the group array
        private void getTheIndexOfTheGroupsInTheAddedGroupListBox()
        {
            for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
            {
                for (int j = 0; j < mixedSignal.maxNumberOfGroups; j++)
                {
                    if (Convert.ToString(listBoxAddedGroups.Items[i]) == mixedSignal.groupNames[j])
                    {
                        protocolsIndexInTheAddedGroupWindow[i] = j;
                        break;
                    }

                }

            }
        }

        // adds a  group in the protocol window
        private void buttonAddGroups_Click(object sender, RoutedEventArgs e)
        {
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
            if (this.listBoxAvailableGroups.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a protocol.", this.Title);
                return;
            }
            string showName = Convert.ToString(this.listBoxAvailableGroups.Items[this.listBoxAvailableGroups.SelectedIndex]);

            bool alreadyAdded = false;

            for (int i = 0; i < this.listBoxAddedGroups.Items.Count; i++)
            {
                if (showName == Convert.ToString(this.listBoxAddedGroups.Items[i]))
                {


                    alreadyAdded = true;
                    break;
                }
            }

            if (!alreadyAdded)
            {
                // The row is appended even if no slot name matches, in which case no flags are
                // set.
                for (int i = 0; i < mixedSignal.maxNumberOfGroups; i++)
                {
                    if (showName == mixedSignal.groupNames[i])
                    {
                        mixedSignal.groupIndexToBeAdded = i;
                        mixedSignal.addGroup[mixedSignal.groupIndexToBeAdded] = true;
                        mixedSignal.isTheGroupDisPlayed[i] = true;
                        break;
                    }
                }
                this.listBoxAddedGroups.Items.Add(showName);
            }
            else
            {
                MessageBox.Show("Protocol '" + showName + "' is already displayed", this.Title);
            }

        }

        // removes a group in the protocol window
        private void buttonRemoveGroups_Click(object sender, RoutedEventArgs e)
        {
            remove();
        }

        /// <summary>
        /// Asks for the selected displayed group to be taken down by setting removeGroup for its
        /// slot. It then drops the row and marks the slot not displayed.
        /// </summary>
        private void remove()
        {
            if (this.listBoxAddedGroups.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a protocol.", this.Title);
                return;
            }

            // The map is rebuilt before use, because earlier removals shift the rows.
            getTheIndexOfTheGroupsInTheAddedGroupListBox();


            mixedSignal.groupIndexToBeRemoved = protocolsIndexInTheAddedGroupWindow[this.listBoxAddedGroups.SelectedIndex];

            mixedSignal.removeGroup[mixedSignal.groupIndexToBeRemoved] = true;
            this.listBoxAddedGroups.Items.RemoveAt(this.listBoxAddedGroups.SelectedIndex);
            mixedSignal.isTheGroupDisPlayed[mixedSignal.groupIndexToBeRemoved] = false;

        }

        private void textBoxGroupName_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var enter = e.Key;
        }

        /// <summary>
        /// Clears edit mode even when create refuses, so the protocol buttons unlock after any
        /// Create press.
        /// </summary>
        private void buttonCreateGroup_Click(object sender, RoutedEventArgs e)
        {
            create();
            inEditMode = false;
        }

        /// <summary>
        /// Refuses to build unless the protocol's required signal names have been moved out of
        /// listBoxName. It then checks that a slot is free and hands over to getGroupName.
        /// </summary>
        private void create()
        {
            bool buildList = true;
            switch (typeOfProtocol)
            {

                // SPI needs both SCLK and SS placed and at least one of MOSI and MISO. For
                // example, a source list holding only MISO passes, while one holding MOSI and MISO
                // fails once both have been seen.
                case 0:
                    // SPI and QSPI
                    bool mosiIsIncluded = false;
                    bool misoIsIncluded = false;
                    for (int i = 0; i < listBoxName.Items.Count; i++)
                    {
                        if (Convert.ToString(listBoxName.Items[i]) == "SCLK")
                        {
                            buildList = false;
                            break;
                        }

                        if (Convert.ToString(listBoxName.Items[i]) == "SS")
                        {
                            buildList = false;
                            break;
                        }

                        if (Convert.ToString(listBoxName.Items[i]) == "MOSI")
                        {
                            mosiIsIncluded = true;
                        }

                        if (Convert.ToString(listBoxName.Items[i]) == "MISO")
                        {
                            misoIsIncluded = true;
                        }

                        if (mosiIsIncluded)
                        {
                            if (misoIsIncluded)
                            {
                                buildList = false;
                                break;
                            }
                        }

                    }
                    break;

                // QuadSPI, I2C, SIM and 1-Wire require every offered signal name to be placed.
                // Codes 5 and above have no requirement.
                case 1:
                    if (this.listBoxName.Items.Count > 0)
                    {
                        buildList = false;
                    }
                    break;

                case 2:
                    if (this.listBoxName.Items.Count > 0)
                    {
                        buildList = false;
                    }
                    break;

                case 3:
                    if (this.listBoxName.Items.Count > 0)
                    {
                        buildList = false;
                    }
                    break;

                case 4:
                    if (this.listBoxName.Items.Count > 0)
                    {
                        buildList = false;
                    }
                    break;
                case 5:
                    break;

                case 6:
                    break;


                case 7:
                    break;

                case 8:
                    break;

                default:
                    break;
            }



            if (!buildList)
            {
                MessageBox.Show("Please add other group elements.", this.Title);
                return;
            }

            if (mixedSignal.numberOfBuiltGroups == mixedSignal.maxNumberOfGroups)
            {
                MessageBox.Show("You have reached the maximum number of groups.", this.Title);
                return;
            }
            getGroupName();
        }


        /// <summary>
        /// Loads the selected group into the editor and deletes its slot, so Create or closing the
        /// window rebuilds it with any changes. The group keeps its stored name, which now sits in
        /// textBoxGroupName.
        /// </summary>
        private void buttonModifyGroup_Click(object sender, RoutedEventArgs e)
        {

            
            if (this.listBoxAvailableGroups.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a protocol.", this.Title);
                return;
            }
            
         


            inEditMode = true;

            // A second Modify while a group is already loaded first builds that pending group.
            if (editMode)
            {
                getGroupName();
            }

            clear();
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
            // The selected row is mapped to its slot after the map has been rebuilt.
            int groupIndex = protocolsIndexInTheAvaiableGroupWindow[this.listBoxAvailableGroups.SelectedIndex];
            this.textBoxGroupName.Text = mixedSignal.groupNames[groupIndex];

            getTheEditConditionFill(groupIndex);

            // Uses the same selection. The slot itself is cleared later by update, after the
            // editor has read everything it needs.
            deleteGroup();
            
            editMode = true;

        }

        // fill the empty lists boxes with selected edit elements
        private void getTheEditConditionFill(int groupIndex)
        {
            emptyTheListBoxes();

            for (int i = 0; i < mixedSignal.numberOfelementsInTheGroup[groupIndex]; i++)
            {
                int index = mixedSignal.groups[groupIndex, i];

                // Looks up the channel text by stored index. For example, an index of 9 gives
                // channelNames[9], which is then removed from the source list if present.
                string channelName = mixedSignal.channelNames[index];

                for (int j = 0; j < listBoxChannels.Items.Count; j++)
                {

                    if (Convert.ToString(this.listBoxChannels.Items[j]) == channelName)
                    {

                        this.listBoxChannels.Items.RemoveAt(j);
                        break;
                    }
                }

                this.listBoxChannelsInTheGroup.Items.Add(mixedSignal.channelNames[index]);
                this.listBoxNameInTheGroup.Items.Add(mixedSignal.protocol[groupIndex, index]);

            }

            typeOfProtocol = mixedSignal.protocolCode[groupIndex];

            // Offers only the protocol's names that the loaded group has not used, so create's
            // completeness check applies to the edited group.
            getEditFill(this.typeOfProtocol);
            // is this SPI or QSPI

            if (this.typeOfProtocol == 0 || this.typeOfProtocol == 1)
            {

                // Each format flag is tested in turn and the last one set wins. buildProtocol sets
                // only one, and a slot with no flag set keeps the previous index.
                if (mixedSignal.isGroupDisplayedInHexFormat[groupIndex])
                {
                    this.comboBoxSPIDecodingIndex = 0;
                }

                if (mixedSignal.isGroupDisplayedInBinaryFormat[groupIndex])
                {
                    this.comboBoxSPIDecodingIndex = 1;
                }

                if (mixedSignal.isGroupDisplayedInDecimalFormat[groupIndex])
                {
                    this.comboBoxSPIDecodingIndex = 2;
                }

                if (mixedSignal.isGroupDisplayedIn2sComplementFormat[groupIndex])
                {
                    this.comboBoxSPIDecodingIndex = 3;
                }

                if (mixedSignal.isGroupDisplayedInASCIIFormat[groupIndex])
                {
                    this.comboBoxSPIDecodingIndex = 4;
                }

                if (mixedSignal.isGroupDisplayedInHTMLFormat[groupIndex])
                {
                    this.comboBoxSPIDecodingIndex = 5; 
                }

                if (mixedSignal.isGroupDisplayedInOctalFormat[groupIndex])
                {
                    this.comboBoxSPIDecodingIndex = 6;
                }



                // The SPI option fields are restored so that getSetUp and a later buildProtocol
                // reuse them. The text boxes pick them up when getForSPI writes them.
                this.SPIchipSelectIsActiveHigh = mixedSignal.isSPIChipSelectActiveHigh[groupIndex];

                this.SPIMSBIstransferedFirst = mixedSignal.isSPIMSBIstransferedFirst[groupIndex];

                this.SPIModeRisingClock = mixedSignal.isSPIModeRisingClock[groupIndex];
                this.SPISynchedWithEnable = mixedSignal.isProtocolSynchedWithEnable[groupIndex];
                this.SPINumberOfSerialBitsToDecode = mixedSignal.SPINumberOfBitsToDecode[groupIndex];
                this.SPINStartAtEdgeToDecode = mixedSignal.SPIStartAtClockEdgeToDecode[groupIndex];
                this.SPIClockEdgesBetweenWords = mixedSignal.SPIClockCyclesBetweenWords[groupIndex];
                

            }

            // I2C
            if (this.typeOfProtocol == 2)
            {

                if (mixedSignal.isGroupDisplayedInHexFormat[groupIndex])
                {
                    this.comboBoxI2CDecodingIndex = 0;
                }

                if (mixedSignal.isGroupDisplayedInBinaryFormat[groupIndex])
                {
                    this.comboBoxI2CDecodingIndex = 1;
                }

                if (mixedSignal.isGroupDisplayedInDecimalFormat[groupIndex])
                {
                    this.comboBoxI2CDecodingIndex = 2;
                }

                if (mixedSignal.isGroupDisplayedIn2sComplementFormat[groupIndex])
                {
                    this.comboBoxI2CDecodingIndex = 3;
                }

                if (mixedSignal.isGroupDisplayedInASCIIFormat[groupIndex])
                {
                    this.comboBoxI2CDecodingIndex = 4;
                }

                if (mixedSignal.isGroupDisplayedInHTMLFormat[groupIndex])
                {
                    this.comboBoxI2CDecodingIndex = 5;
                }

                if (mixedSignal.isGroupDisplayedInOctalFormat[groupIndex])
                {
                    this.comboBoxI2CDecodingIndex = 6;
                }



                // I2C stores its start synch in the shared isProtocolSynchedWithEnable flag, so it
                // is read back from there.
                this.decodeCommandBytes = mixedSignal.I2CdecodeCommandBytes[groupIndex];
                this.I2CSynckWithStart = mixedSignal.isProtocolSynchedWithEnable[groupIndex];

            }

            // SIM
            if (typeOfProtocol == 3)
            {

                if (mixedSignal.isGroupDisplayedInHexFormat[groupIndex])
                {
                    this.comboBoxSIMDecodingIndex = 0;
                }

                if (mixedSignal.isGroupDisplayedInBinaryFormat[groupIndex])
                {
                    this.comboBoxSIMDecodingIndex = 1;
                }

                if (mixedSignal.isGroupDisplayedInDecimalFormat[groupIndex])
                {
                    this.comboBoxSIMDecodingIndex = 2;
                }

                if (mixedSignal.isGroupDisplayedIn2sComplementFormat[groupIndex])
                {
                    this.comboBoxSIMDecodingIndex = 3;
                }

                if (mixedSignal.isGroupDisplayedInASCIIFormat[groupIndex])
                {
                    this.comboBoxSIMDecodingIndex = 4;
                }

                if (mixedSignal.isGroupDisplayedInHTMLFormat[groupIndex])
                {
                    this.comboBoxSIMDecodingIndex = 5;
                }

                if (mixedSignal.isGroupDisplayedInOctalFormat[groupIndex])
                {
                    this.comboBoxSIMDecodingIndex = 6;
                }








                // SIMRate is not restored from SIMBaudRate here, so the baud text box keeps its
                // current value.
                this.SIMsynchWithFrameBreak = mixedSignal.isProtocolSynchedWithEnable[groupIndex];
                this.SIMreportParityErrors = mixedSignal.SIMReportParityErrors[groupIndex];
                this.SIMGuardTimeIsOneBit = mixedSignal.SIMGuardTimeIsOneBit[groupIndex];
                this.SIMConventionIsDirect = mixedSignal.SIMConventionIsDirect[groupIndex];
            }

            // 1 wire
            if (typeOfProtocol == 4)
            {

                if (mixedSignal.isGroupDisplayedInHexFormat[groupIndex])
                {
                    this.comboBox1WireDecodingIndex = 0;
                }

                if (mixedSignal.isGroupDisplayedInBinaryFormat[groupIndex])
                {
                    this.comboBox1WireDecodingIndex = 1;
                }

                if (mixedSignal.isGroupDisplayedInDecimalFormat[groupIndex])
                {
                    this.comboBox1WireDecodingIndex = 2;
                }

                if (mixedSignal.isGroupDisplayedIn2sComplementFormat[groupIndex])
                {
                    this.comboBox1WireDecodingIndex = 3;
                }

                if (mixedSignal.isGroupDisplayedInASCIIFormat[groupIndex])
                {
                    this.comboBox1WireDecodingIndex = 4;
                }

                if (mixedSignal.isGroupDisplayedInHTMLFormat[groupIndex])
                {
                    this.comboBox1WireDecodingIndex = 5;
                }

                if (mixedSignal.isGroupDisplayedInOctalFormat[groupIndex])
                {
                    this.comboBox1WireDecodingIndex = 6;
                }


                this.IWireIsSynchedWithFrame = mixedSignal.isProtocolSynchedWithEnable[groupIndex];
                this.IWiredDataTransferIsStandard = mixedSignal.oneWireDataTransferRateIsStandard[groupIndex];

            }
            getSetUp();
        }

        // fill the empty lists boxes with product-dependent elements
        private void getEditFill(int typeOfProtocol)
        {
            switch (typeOfProtocol)
            {
                case 0:
                    // SPI
                    this.listBoxName.Items.Add("SS");
                    this.listBoxName.Items.Add("SCLK");
                    this.listBoxName.Items.Add("MOSI");
                    this.listBoxName.Items.Add("MISO");
                    break;

                case 1:
                    // QSPI
                    this.listBoxName.Items.Add("SS");
                    this.listBoxName.Items.Add("SCLK");
                    this.listBoxName.Items.Add("IO3");
                    this.listBoxName.Items.Add("IO2");
                    this.listBoxName.Items.Add("IO1");
                    this.listBoxName.Items.Add("IO0");
                    break;

                case 2:
                    // I2C
                    this.listBoxName.Items.Add("SDA");
                    this.listBoxName.Items.Add("SCL");
                    break;

                case 3:
                    // SIM
                    this.listBoxName.Items.Add("I/O");
                    break;

                case 4:
                    // 1Wire
                    this.listBoxName.Items.Add("I/O");
                    break;

                case 5:
                    break;


                case 7:
                    break;

                default:
                    break;
            }

            // Marks each offered name that already appears in the group.
            bool[] namesAreUsed = new bool[listBoxName.Items.Count];
            for (int i = 0; i < listBoxName.Items.Count; i++)
            {
                namesAreUsed[i] = false;
                for (int j = 0; j < listBoxNameInTheGroup.Items.Count; j++)
                {
                    if (Convert.ToString(listBoxName.Items[i]) == Convert.ToString(listBoxNameInTheGroup.Items[j]))
                    {
                        namesAreUsed[i] = true;
                        break;
                    }
                }
            }

            // Every removal shifts later rows up by one, so each index is reduced by the number
            // removed so far. For example, with SS, SCLK, MOSI and MISO and both SCLK and MISO
            // used: i = 1 removes index 1, then i = 3 removes index 3 - 1 = 2.
            int sumOfTrue = 0;
            for (int i = 0; i < namesAreUsed.Length; i++)
            {
                int index = i - sumOfTrue;
                if (namesAreUsed[i])
                {
                    listBoxName.Items.RemoveAt(index);
                    sumOfTrue++;
                }
            }

        }

        // get the right protocol
        private void getTheRightprotocol(int codeForTheProtocol)
        {
            switch (codeForTheProtocol)
            {
                case 0:
                    getSPI();
                    break;

                case 1:
                    getQuadSPI();
                    break;

                case 2:
                    getI2c();
                    break;

                case 3:
                   getSIM();
                    break;

                case 4:
                    get1Wire();
                    break;

                case 5:
                    break;

                case 6:
                    break;

                default:
                    break;
            }

            // Resets the source channels again, even when the get method has just done so.
            fillSignalNames();
        }

        // delete a group in the protocol window
        private void buttonDeletegroup_Click(object sender, RoutedEventArgs e)
        {
            
            // The map is refreshed first, so the selected row resolves to the correct slot.
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
            deleteGroup();
         
        }

        /// <summary>
        /// Records the selected slot for teardown. If the group is not displayed, it sets
        /// groupIsTakenOutOfTheListBoxes so the next update frees the slot. If it is displayed,
        /// that flag is cleared instead and remove asks for the group to be taken down.
        /// </summary>
        private void deleteGroup()
        {
            if (this.listBoxAvailableGroups.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a protocol.", this.Title);
                return;
            }
            groupIndexToBeDistructed = protocolsIndexInTheAvaiableGroupWindow[listBoxAvailableGroups.SelectedIndex];
            distruct = true;

            mixedSignal.groupIsTakenOutOfTheListBoxes = true;
            for (int i = 0; this.listBoxAddedGroups.Items.Count > i; i++)
            {
                // == on object compares references, not string content, so this matches only when
                // both lists hold the same string instance.
                if (this.listBoxAddedGroups.Items[i] == this.listBoxAvailableGroups.SelectedItem)
                {
                    mixedSignal.groupIsTakenOutOfTheListBoxes = false;
                    this.listBoxAddedGroups.SelectedIndex = i;
                    remove();
                    return;
                }
            }
        }

        /// <summary>
        /// Runs on every timer.refresh tick and reacts to flags set elsewhere on mixedSignal. Each
        /// request is cleared as it is handled, except that the window is closed before its flag is
        /// reset.
        /// </summary>
        public void update(object o, EventArgs sender)
        {
            // Topmost stays true for only the one tick that asked for it and is reset on the next.
            // This brings the window forward without pinning it above others.
            if (!mixedSignal.bringProtocolWindowToFront)
            {
                this.Topmost = false;
            }
            else
            {
                this.Topmost = true;
                mixedSignal.bringProtocolWindowToFront = false;
            }

            if (mixedSignal.aGroupIsRemoved)
            {
                // Drops the displayed row whose name matches groupNames at groupIndexToBeRemoved.
                // Only the first match is removed.
                for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
                {
                    string name = Convert.ToString(this.listBoxAddedGroups.Items[i]);
                    if (mixedSignal.groupNames[mixedSignal.groupIndexToBeRemoved] == name)
                    {
                        this.listBoxAddedGroups.SelectedIndex = i;
                        this.listBoxAddedGroups.Items.RemoveAt(i);

                        break;
                    }
                }
                mixedSignal.aGroupIsRemoved = false;
            }

            // The same reset the constructor honours, here followed by closing the window.
            if (mixedSignal.resetAndCloseGroupWindow)
            {
                while (this.listBoxAvailableGroups.Items.Count > 0)
                {
                    this.listBoxAvailableGroups.Items.RemoveAt(0);
                }

                while (this.listBoxAddedGroups.Items.Count > 0)
                {
                    this.listBoxAddedGroups.Items.RemoveAt(0);
                }
                mixedSignal.resetAndCloseGroupWindow = false;
                this.Close();
            }
      
            // delete a group
            if (mixedSignal.groupIsTakenOutOfTheListBoxes)
            {
               
                // Teardown waits for the flag set in deleteGroup, so during Modify the editor has
                // already copied the slot before it is freed.
                if (distruct)
                {

                    distructTheGroup();
                    distruct = false;
                }
                mixedSignal.groupIsTakenOutOfTheListBoxes = false;
            }

            if (mixedSignal.closeProtocolWindow)
            {
                this.Close();
                mixedSignal.closeProtocolWindow = false;
            }

            if (!this.isTheNameTextBoxFilled)
            {
                // With every default name taken this throws; the box is then left empty.
                try { writeNamesInTheGroupNameTextBox(); } catch { }
                this.isTheNameTextBoxFilled = true;
            }

        }

        ~mixedSignalProtocol()  // destructor
        {
            System.GC.Collect();  // forces garbage collector to call destructors
        }

        /// <summary>
        /// Empties the source names and both group lists. The source channel list is left for
        /// fillSignalNames.
        /// </summary>
        private void emptyTheListBoxes()
        {
            // empty the boxes
            while (this.listBoxName.Items.Count > 0)
            {
                this.listBoxName.Items.RemoveAt(0);
            }

            while (this.listBoxChannelsInTheGroup.Items.Count > 0)
            {
                this.listBoxChannelsInTheGroup.Items.RemoveAt(0);
            }

            while (this.listBoxNameInTheGroup.Items.Count > 0)
            {
                this.listBoxNameInTheGroup.Items.RemoveAt(0);
            }

        }

        // sets the GUI for SPI
        private void buttonSPI_Click(object sender, RoutedEventArgs e)
        {
            if(inEditMode)
            {
                MessageBox.Show("Please finish editing.", this.Title);
                return;
            }
            getSPI();

        }

        /// <summary>
        /// typeOfProtocol is set before the default name is written, because
        /// writeNamesInTheGroupNameTextBox picks its prefix from it. getSetUp runs last and
        /// attaches the SPI panel.
        /// </summary>
        private void getSPI()
        {
          
            emptyTheListBoxes();
            // fill the boxes
            this.listBoxName.Items.Add("SS");
            this.listBoxName.Items.Add("SCLK");
            this.listBoxName.Items.Add("MOSI");
            this.listBoxName.Items.Add("MISO");

            typeOfProtocol = 0;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }

        // sets theGUI for QuadSPI
        private void getQuadSPI()
        {
            // Capping the field at 4 before getSetUp writes it into the text box keeps the QuadSPI
            // limit in textSPIBoxDecoding_TextChanged from showing a message.
            if (SPINumberOfSerialBitsToDecode > 4)
            {
                SPINumberOfSerialBitsToDecode = 4;
            }

            emptyTheListBoxes();
            // fill the boxes
            this.listBoxName.Items.Add("SS");
            this.listBoxName.Items.Add("SCLK");
            this.listBoxName.Items.Add("IO3");
            this.listBoxName.Items.Add("IO2");
            this.listBoxName.Items.Add("IO1");
            this.listBoxName.Items.Add("IO0");


            typeOfProtocol = 1;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }

        // sets the GUI for QuadSPI
        private void buttonQuadSPI_Click(object sender, RoutedEventArgs e)
        {
            if (inEditMode)
            {
                MessageBox.Show("Please finish editing.", this.Title);
                return;
            }
            getQuadSPI();

        }

        // sets the GUI for I2C
        private void getI2c()
        {
            emptyTheListBoxes();
            // fill the boxes
            this.listBoxName.Items.Add("SDA");
            this.listBoxName.Items.Add("SCL");

            typeOfProtocol = 2;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }

        // sets the GUI for I2C
        private void buttonI2C_Click(object sender, RoutedEventArgs e)
        {
            if (inEditMode)
            {
                MessageBox.Show("Please finish editing.", this.Title);
                return;
            }
            getI2c();
        }

        // sets the GUI for RS-232
        private void getRS232()
        {
            emptyTheListBoxes();
            // fill the boxes
            this.listBoxName.Items.Add("SDA");
            this.listBoxName.Items.Add("SCL");

            typeOfProtocol = 5;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }

        // sets the GUI for RS-232
        private void buttonRS232_Click(object sender, RoutedEventArgs e)
        {
            if (inEditMode)
            {
                MessageBox.Show("Please finish editing.", this.Title);
                return;
            }
            getRS232();
        }

        // sets the GUI for CAN
        private void getCAN()
        {
            emptyTheListBoxes();
            // fill the boxes
            this.listBoxName.Items.Add("CAN");

            typeOfProtocol = 6;

            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }

        // sets the GUI for CAN
        private void buttonCAN_Click(object sender, RoutedEventArgs e)
        {
            if (inEditMode)
            {
                MessageBox.Show("Please finish editing.", this.Title);
                return;
            }
            getCAN();
        }

        // sets the GUI for 1WIRE
        private void get1Wire()
        {
            emptyTheListBoxes();
            // fill the boxes
            
            this.listBoxName.Items.Add("I/O");

            typeOfProtocol = 4;

            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }

        // sets the GUI for 1WIRE
        private void button1Wire_Click(object sender, RoutedEventArgs e)
        {
            if (inEditMode)
            {
                MessageBox.Show("Please finish editing.", this.Title);
                return;
            }
            get1Wire();
        }

        // sets the GUI for SIM
        private void getSIM()
        {
            emptyTheListBoxes();
            // fill the boxes
           
            this.listBoxName.Items.Add("I/O");

            typeOfProtocol = 3;

            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }

        // sets the GUI for SIM
        private void buttonSIm_Click(object sender, RoutedEventArgs e)
        {
            if (inEditMode)
            {
                MessageBox.Show("Please finish editing.", this.Title);
                return;
            }
            getSIM();
        }

        // SPI and QSPI
        private void buttonSPICSIsActiveLow_Click(object sender, RoutedEventArgs e)
        {
            // Each toggle handler writes one option field and calls getSetUp, which repaints the
            // pair. getSetUp also moves both source list selections back to their first rows.
            SPIchipSelectIsActiveHigh = false;
            getSetUp();
        }
        private void buttonSPICSIsActiveHigh_Click(object sender, RoutedEventArgs e)
        {
            SPIchipSelectIsActiveHigh = true;
            getSetUp();
        }

        private void buttonSPIMSBIstransferedFirst_Click(object sender, RoutedEventArgs e)
        {
            SPIMSBIstransferedFirst = true;
            getSetUp();
        }
        private void buttonSPILSBIstransferedFirst_Click(object sender, RoutedEventArgs e)
        {
            SPIMSBIstransferedFirst = false;
            getSetUp();
        }

        private void buttonSPIModeIsRisingClock_Click(object sender, RoutedEventArgs e)
        {
            SPIModeRisingClock = true;
            getSetUp();
        }
        private void buttonSPILSBIModeIsFallingClock_Click(object sender, RoutedEventArgs e)
        {
            SPIModeRisingClock = false;
            getSetUp();
        }

        private void buttonSPISycnhWithCS_Click(object sender, RoutedEventArgs e)
        {
            SPISynchedWithEnable = true;
            getSetUp();
        }
        private void buttonSPISynchWithMarkerA_Click(object sender, RoutedEventArgs e)
        {
            SPISynchedWithEnable = false;
            getSetUp();
        }

        /// <summary>
        /// Stores the chosen decoding format for SPI and QuadSPI. buildProtocol turns the index
        /// into a display-format flag.
        /// </summary>
        private void comboBoxSPIDecoding_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxSPIDecodingIndex = comboBoxSPIDecoding.SelectedIndex;
            getSetUp();
        }

        // I2C
        private void comboBoxI2CDecoding_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same as for SPI, but for I2C.
            comboBoxI2CDecodingIndex = comboBoxI2CDecoding.SelectedIndex;
            getSetUp();
        }

        private void buttonI2CDecodeCommand_Click(object sender, RoutedEventArgs e)
        {
            decodeCommandBytes = true;
            getSetUp();
        }

        private void buttonI2CDonotDecodeCommand_Click(object sender, RoutedEventArgs e)
        {
            decodeCommandBytes = false;
            getSetUp();
        }

        

        private void buttonI2CSycnhWithI2CStart_Click(object sender, RoutedEventArgs e)
        {
            I2CSynckWithStart = true;
            getSetUp();
        }
        private void buttonI2CSynchWithMarkerA_Click(object sender, RoutedEventArgs e)
        {
            I2CSynckWithStart = false;
            getSetUp();
        }

        /// <summary>
        /// 1-Wire rate choice, stored per slot as oneWireDataTransferRateIsStandard.
        /// </summary>
        private void button1WireStandardRate_Click(object sender, RoutedEventArgs e)
        {
            IWiredDataTransferIsStandard = true;
            getSetUp();
        }
        private void button1WireOverDriveRate_Click(object sender, RoutedEventArgs e)
        {
            IWiredDataTransferIsStandard = false;
            getSetUp();
        }

        /// <summary>
        /// 1-Wire decoding format, mapped to a display-format flag the same way as the other
        /// protocols.
        /// </summary>
        private void comboBox1WireDecoding_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox1WireDecodingIndex = comboBox1WireDecoding.SelectedIndex;
            getSetUp();
        }


        // 1-Wire
        private void button1WireMasterResetPulseSynch_Click(object sender, RoutedEventArgs e)
        {
            IWireIsSynchedWithFrame = true;
            getSetUp();
        }
        private void button1WireMarkerASynch_Click(object sender, RoutedEventArgs e)
        {
            IWireIsSynchedWithFrame = false;
            getSetUp();
        }

        // SIM
        private void buttonSIMDirect_Click(object sender, RoutedEventArgs e)
        {
            // SIM convention choice, stored per slot as SIMConventionIsDirect.
            SIMConventionIsDirect = true;
            getSetUp();
        }
        private void buttonSIMInverse_Click(object sender, RoutedEventArgs e)
        {
            SIMConventionIsDirect = false;
            getSetUp();
        }

        private void buttonSIM1bit_Click(object sender, RoutedEventArgs e)
        {
            SIMGuardTimeIsOneBit = true;
            getSetUp();
        }
        private void buttonSIM2bits_Click(object sender, RoutedEventArgs e)
        {
            SIMGuardTimeIsOneBit = false;
            getSetUp();
        }

        /// <summary>
        /// SIM decoding format, mapped to a display-format flag the same way as the other
        /// protocols.
        /// </summary>
        private void comboBoxSIMDecoding_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxSIMDecodingIndex = comboBoxSIMDecoding.SelectedIndex;
            getSetUp();
        }

        private void buttonSynchFrameBreak_Click(object sender, RoutedEventArgs e)
        {
            SIMsynchWithFrameBreak = true;
            getSetUp();
        }
        private void buttonSIMSynchMarkerA_Click(object sender, RoutedEventArgs e)
        {
            SIMsynchWithFrameBreak = false;
            getSetUp();
        }

        private void buttonSIMReprtParityErrorsYes_Click(object sender, RoutedEventArgs e)
        {
            SIMreportParityErrors = true;
            getSetUp();
        }
        private void buttonSIMReprtParityErrorsNo_Click(object sender, RoutedEventArgs e)
        {
            SIMreportParityErrors = false;
            getSetUp();
        }

        /// <summary>
        /// Parses the bit count as a 16-bit integer. Empty, non-numeric or out-of-range text beeps
        /// and resets the box to "4". Each rewrite of the text re-enters this handler. For example,
        /// "-20" in SPI becomes "20", which is over 16, so a message appears and "16" is written,
        /// leaving the field at 16.
        /// </summary>
        private void textSPIBoxDecoding_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                SPINumberOfSerialBitsToDecode = System.Convert.ToInt16(this.textSPIBoxDecoding.Text);
                if (SPINumberOfSerialBitsToDecode < 0)
                {
                    SPINumberOfSerialBitsToDecode = -SPINumberOfSerialBitsToDecode;
                    this.textSPIBoxDecoding.Text = System.Convert.ToString(SPINumberOfSerialBitsToDecode);
                }

                if (SPINumberOfSerialBitsToDecode > 16 && this.typeOfProtocol == 0)
                {
                    MessageBox.Show("The maximum number of bits to decode is 16.", this.Title);
                    this.textSPIBoxDecoding.Text = "16";
                }

                // QuadSPI allows at most 4 bits, and writing "4" re-enters and stores 4.
                if (SPINumberOfSerialBitsToDecode > 4 && this.typeOfProtocol == 1)
                {
                    MessageBox.Show("The maximum number of bits to decode is 4.", this.Title);
                    this.textSPIBoxDecoding.Text = "4";
                }
            }
            catch (System.Exception)
            {
                SystemSounds.Beep.Play();
                this.textSPIBoxDecoding.Text = "4";
            }
        }

        // start bit
        private void textSPIBoxDecodingStart_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                SPINStartAtEdgeToDecode = System.Convert.ToInt16(this.textSPIBoxDecodingStart.Text);
                if (SPINStartAtEdgeToDecode < 0)
                {
                    SPINStartAtEdgeToDecode = -SPINStartAtEdgeToDecode;
                    this.textSPIBoxDecodingStart.Text = System.Convert.ToString(SPINStartAtEdgeToDecode);
                }
            }
            catch (System.Exception)
            {
                SystemSounds.Beep.Play();
                this.textSPIBoxDecodingStart.Text = "0";
            }
        }



        /// <summary>
        /// Clock cycles between words, kept non-negative the same way. Text that cannot be parsed
        /// beeps and resets to "0".
        /// </summary>
        private void textSPIBoxClockCyclesBetweenWords_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                SPIClockEdgesBetweenWords = System.Convert.ToInt16(this.textSPIBoxClockCyclesBetweenWords.Text);
                if (SPIClockEdgesBetweenWords < 0)
                {
                    SPIClockEdgesBetweenWords = -SPIClockEdgesBetweenWords;
                    this.textSPIBoxClockCyclesBetweenWords.Text = System.Convert.ToString(SPIClockEdgesBetweenWords);
                }

            }
            catch (System.Exception)
            {
                SystemSounds.Beep.Play();
                this.textSPIBoxClockCyclesBetweenWords.Text = "0";
            }
        }

        // SIM
        private void textBoxBaudRate_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                SIMRate = System.Convert.ToInt32(this.textBoxBaudRate.Text);
                if (SIMRate < 1)
                {
                    SIMRate = -SIMRate;
                    this.textBoxBaudRate.Text = System.Convert.ToString(SIMRate);
                }
                // can not get it higher than 25 Mb/s
                if (SIMRate > 25000000)
                {
                     SIMRate = -SIMRate;
                    this.textBoxBaudRate.Text = System.Convert.ToString(25000000);
                }

            }
            catch (System.Exception)
            {
                SystemSounds.Beep.Play();
                this.textBoxBaudRate.Text = "9600";
            }

        }

        // for touch screen
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            // The window has its own title-bar buttons, so minimizing is done here.
            this.WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            // Closing raises Window_Closed, which runs saveAndClose, so a valid pending group is
            // built.
            this.Close();
        }

        // for touch screen
        private void borderTitleBar_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // DragMove throws unless the left mouse button is down, so the move is started only
            // while it is pressed.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
