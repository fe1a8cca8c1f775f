/*
 * Defines a WPF dialog that builds protocol groups (SPI, quad SPI, I2C, SIM, 1-Wire, CAN) and
 * stores each one in a free slot of MSO's static per-group arrays. The user pairs the protocol's
 * signal names with instrument channels. Signal names sit in listBoxName and free channels in
 * listBoxChannels, and the add and delete buttons move a name and a channel together into or out
 * of the two paired group lists on the right. Protocol buttons and option handlers change private
 * fields and then call getSetUp, which attaches only the current protocol's option panel and
 * repaints the on and off brushes. create and getGroupName check the group and call buildProtocol,
 * which copies the fields into MSO. Modifying a group loads a slot back into the fields and marks
 * the original for deletion. Deletion, reordering, closing and list removals requested through MSO
 * flags are carried out in update, which runs on every timer.refresh tick.
 */
namespace DorroVex {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Input;
    using System.Windows.Media.Effects;
    using System.Media;


    public partial class MSOprotocol : Window {

      /// <summary>
      /// Row count of the group being built. getTheChannelsInTheGroup sets it and buildProtocol
      /// stores it into MSO.numberOfelementsInTheGroup, so it is only meaningful right after that
      /// call.
      /// </summary>
      private int numberOfElements;
      /// <summary>
      /// Maps each row of listBoxAvailableGroups to its MSO slot, rebuilt by name lookup in
      /// getTheIndexOfTheGroupsInTheAvailableGroupListBox. Entries past the list's current row
      /// count keep whatever values they held before.
      /// </summary>
      private int[] protocolsIndexInTheAvaiableGroupWindow = new int[MSO.maxNumberOfGroups];
      /// <summary>
      /// Same row-to-slot map for listBoxAddedGroups, rebuilt by
      /// getTheIndexOfTheGroupsInTheAddedGroupListBox before remove reads it.
      /// </summary>
      private int[] protocolsIndexInTheAddedGroupWindow = new int[MSO.maxNumberOfGroups];

      /// <summary>
      /// True while a group loaded by buttonModifyGroup_Click is open in the editors. A second
      /// modify then builds the open one first through getGroupName; getGroupName and saveAndClose
      /// reset it to false.
      /// </summary>
      private bool editMode;

      /// <summary>
      /// Set by deleteGroup and consumed in update, which resets the slot held in
      /// groupIndexToBeDistructed on a later tick rather than at the click.
      /// </summary>
      private bool distruct;
      private int groupIndexToBeDistructed;
      /// <summary>
      /// Makes update propose a default group name only on its first tick.
      /// </summary>
      private bool isTheNameTextBoxFilled;
      /// <summary>
      /// Protocol code used throughout: 0 SPI, 1 quad SPI, 2 I2C, 3 SIM, 4 1-Wire, 6 CAN. getRS232
      /// sets 5, for which getSetUp attaches no panel. It starts at 0, so the dialog opens on SPI.
      /// </summary>
      private int typeOfProtocol;

      /// <summary>
      /// Option fields edited by the panel buttons. buildProtocol copies them into MSO's per-slot
      /// arrays, and getTheEditConditionFill copies them back when a group is modified. The
      /// synchronisation choice of every protocol goes into the single
      /// MSO.isProtocolSynchedWithEnable array.
      /// </summary>
      private bool SPIchipSelectIsActiveHigh=false;
      private bool SPIMSBIstransferedFirst=true;
      private bool SPIModeRisingClock=true;
      private bool SPISynchedWithEnable=true;
      
      /// <summary>
      /// A false value (marker A) is stored as a non-synchronised group, which makes getGroupName
      /// set refLineIsNeeded.
      /// </summary>
      private bool I2CSynckWithStart=true;


      private bool SIMsynchWithFrameBreak=true;
      private bool SIMreportParityErrors=true;
      private bool SIMGuardTimeIsOneBit=true;
      private bool SIMConventionIsDirect=true;

    private bool IWiredDataTransferIsStandard = true;
    private bool IWireIsSynchedWithFrame = true;

  private bool CANIsSynchedWithFrame = true;

  private bool CAN2A = true;





      /// <summary>
      /// Blocks the protocol buttons while a modify is in progress. buttonModifyGroup_Click sets it
      /// and only buttonCreateGroup_Click clears it.
      /// </summary>
      private bool inEditMode=false;

      /// <summary>
      /// Per-protocol decoding combo selections. buildProtocol maps 0 to hex, 1 binary, 2 decimal,
      /// 3 two's complement, 4 ASCII, 5 HTML and 6 octal format flags, and getTheEditConditionFill
      /// maps the flags back.
      /// </summary>
      private int comboBoxSPIDecodingIndex;

      private int comboBoxSIMDecodingIndex;

      private int comboBoxCANDecodingIndex;
      private int comboBox1WireDecodingIndex;
      private int comboBoxI2CDecodingIndex;
      /// <summary>
      /// SPI numeric options, mirrored from their text boxes by the TextChanged handlers.
      /// getQuadSPI clamps the bit count to 4.
      /// </summary>
      private int SPINumberOfSerialBitsToDecode=4;
      private int SPINStartAtEdgeToDecode=0;
      private int SPIClockEdgesBetweenWords=0;
      /// <summary>
      /// Mirrors the baud-rate text box. buildProtocol parses the text box itself, not this field.
      /// </summary>
      private int  SIMRate=9600;

      /// <summary>
      /// Static flag that getGroupName sets when a newly built protocol is synchronised with marker
      /// A instead of its own frame or enable signal. This class never clears it.
      /// </summary>
      public  static bool refLineIsNeeded;
      private bool decodeCommandBytes=true; 



        /// <summary>
        /// Builds the dialog in SPI mode. It detaches the option panels, sets the brushes, fills
        /// the lists from MSO and hooks update to timer.refresh.
        /// </summary>
        public MSOprotocol() {
            InitializeComponent();
            // CAN cannot be picked from the protocol row. Case 6 still works when a stored CAN
            // group is modified, because getTheEditConditionFill restores the stored protocol
            // code.
            stackPanelProtocolOption.Children.Remove(buttonCAN);
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            // A pending reset request empties both group lists and is cleared here, so update does
            // not also act on it at the first tick of the new window.
            if (MSO.resetAndCloseGroupWindow) {
                while (listBoxAvailableGroups.Items.Count > 0) {
                    listBoxAvailableGroups.Items.RemoveAt(0);
                }

                while (listBoxAddedGroups.Items.Count>0) {
                    listBoxAddedGroups.Items.RemoveAt(0);
                }
                MSO.resetAndCloseGroupWindow = false;
            }
            buttonDeleteSignal.Background = paint.getUtilityBrush();
            buttonAddSignal.Background = paint.getUtilityBrush();
            buttonCancel.Background = paint.getOnBrush();
            buttonClear.Background = paint.getUtilityBrush();
            buttonAddGroups.Background = paint.getUtilityBrush();
            buttonRemoveGroups.Background = paint.getUtilityBrush();
            buttonCreateGroup.Background = paint.getUtilityBrush();
            buttonModifyGroup.Background = paint.getUtilityBrush();
            buttonDeletegroup.Background = paint.getUtilityBrush();

            // Every option panel is detached from mainGrid and made visible. From here on a panel
            // is shown or hidden only by whether getSetUp has re-added it to mainGrid.
            mainGrid.Children.Remove(stackPanelSPI);
            mainGrid.Children.Remove(stackPanelI2C);
            mainGrid.Children.Remove(stackPanel1Wire);
            mainGrid.Children.Remove(stackPanelSIM);
            mainGrid.Children.Remove(stackPanelCAN);

            stackPanelSPI.Visibility = Visibility.Visible;
            stackPanelI2C.Visibility = Visibility.Visible;
            stackPanel1Wire.Visibility = Visibility.Visible;
            stackPanelSIM.Visibility = Visibility.Visible;
            stackPanelCAN.Visibility = Visibility.Visible;



            // typeOfProtocol is still 0 here, so this attaches the SPI panel; getSPI below repeats
            // it after the lists are filled.
            getSetUp();

            // Overrides the system brush keys inside each list only. A selected row then keeps
            // this green highlight, with white or black text, instead of the system colour when
            // the list is not focused.
            listBoxChannels.Resources.Add(SystemColors.ControlBrushKey,
                new SolidColorBrush(
                    Color.FromArgb(
                        255,//alpha channel
                        127,//red channel
                        219,//green
                        20 //blue
                        )));
            listBoxChannels.Resources.Add(SystemColors.ControlTextBrushKey,
                Brushes.White);

            listBoxName.Resources.Add(SystemColors.ControlBrushKey,
                new SolidColorBrush(
                    Color.FromArgb(
                        255,//alpha channel
                        127,//red channel
                        219,//green
                        20 //blue
                        )));
            listBoxName.Resources.Add(SystemColors.ControlTextBrushKey,
                Brushes.Black);

            listBoxChannelsInTheGroup.Resources.Add(SystemColors.ControlBrushKey,
                new SolidColorBrush(
                    Color.FromArgb(
                        255,//alpha channel
                        127,//red channel
                        219,//green
                        20 //blue
                        )));
            listBoxChannelsInTheGroup.Resources.Add(SystemColors.ControlTextBrushKey,
                Brushes.White);


            // getSPI loads the SPI signal names, proposes a default name and repaints. The two
            // group-list fills read MSO's slot flags and rebuild the row-to-slot maps.
            getSPI();
                fillSignalNames();
                fillGroupNamesInTheAvailablegroupListBox();
                fillGroupNamesInTheAvddgroupListBox();

            // update then runs on every refresh tick for as long as this subscription lasts.
            timer.refresh += new EventHandler(update);
            

                
            // On load, the Closed event of the containing window detaches the handler. A new
            // EventHandler for the same instance method compares equal to the one added, so -=
            // removes it.
            Loaded += delegate (object sender, RoutedEventArgs e) {
                Window parentWindow = Window.GetWindow(this);
                if (parentWindow != null) parentWindow.Closed += delegate (object sender2, EventArgs e2) {
                    timer.refresh -= new EventHandler(update);
                };
            };

        }

        /// <summary>
        /// Repaints the dialog from the private fields. Every protocol button is set to off and the
        /// current one to on, and only the current protocol's panel is attached to mainGrid, with
        /// its option pairs painted from the fields. Every option handler calls this after changing
        /// a field.
        /// </summary>
        private void getSetUp() {

            buttonSPI.Background = paint.getOffBrush();
            buttonQuadSPI.Background = paint.getOffBrush();
            buttonI2C.Background = paint.getOffBrush();
            buttonSIm.Background = paint.getOffBrush();
            button1Wire.Background = paint.getOffBrush();
            buttonCAN.Background = paint.getOffBrush();

            // Preselects the first row of each source list, so the add button uses the top signal
            // and channel unless the user picks others.
            listBoxChannels.SelectedIndex = 0;
            listBoxName.SelectedIndex = 0;

            // Codes 0 and 1 share the SPI panel through getForSPI. Code 5 has no case, so no panel
            // is attached for it.
            switch (typeOfProtocol) {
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


                    // Each panel is removed before the chosen one is added back, because
                    // Children.Add throws if the panel already has a parent.
                    mainGrid.Children.Remove(stackPanelSPI);
                    mainGrid.Children.Remove(stackPanelI2C);
                    mainGrid.Children.Remove(stackPanel1Wire);
                    mainGrid.Children.Remove(stackPanelSIM);
                    mainGrid.Children.Add(stackPanelI2C);
                    mainGrid.Children.Remove(stackPanelCAN);


                    if (decodeCommandBytes) {
                        buttonI2CDecodeCommand.Background = paint.getOnBrush();
                        buttonI2CDonotDecodeCommand.Background = paint.getOffBrush();
                    }
                    else {
                        buttonI2CDecodeCommand.Background = paint.getOffBrush();
                        buttonI2CDonotDecodeCommand.Background = paint.getOnBrush();
                    }


                    if (I2CSynckWithStart){
                        buttonI2CSycnhWithI2CStart.Background=paint.getOnBrush();
                        buttonI2CSynchWithMarkerA.Background=paint.getOffBrush();
                    }else{
                        buttonI2CSycnhWithI2CStart.Background=paint.getOffBrush();
                        buttonI2CSynchWithMarkerA.Background=paint.getOnBrush();
                    }
                    // Setting SelectedIndex raises SelectionChanged only when the value changes.
                    // The handler then stores the same index and calls getSetUp again, which sets
                    // the same value, so the cycle stops after one round.
                    comboBoxI2CDecoding.SelectedIndex = comboBoxI2CDecodingIndex;       
                    break;

                case 3:
                    buttonSIm.Background = paint.getOnBrush();

                    mainGrid.Children.Remove(stackPanelSPI);
                    mainGrid.Children.Remove(stackPanelI2C);
                    mainGrid.Children.Remove(stackPanel1Wire);
                    mainGrid.Children.Remove(stackPanelSIM);
                    mainGrid.Children.Remove(stackPanelCAN);


                    mainGrid.Children.Add(stackPanelSIM);

                    // Writing the text raises TextChanged, which parses it back into SIMRate.
                    textBoxBaudRate.Text=Convert.ToString(SIMRate);

                    if (SIMConventionIsDirect) {
                        buttonSIMDirect.Background = paint.getOnBrush();
                        buttonSIMInverse.Background = paint.getOffBrush();
                    }
                    else {
                        buttonSIMDirect.Background = paint.getOffBrush();
                        buttonSIMInverse.Background = paint.getOnBrush();
                    }

                    if (SIMGuardTimeIsOneBit) {
                        buttonSIM1bit.Background = paint.getOnBrush();
                        buttonSIM2bits.Background = paint.getOffBrush();
                    }
                    else {
                        buttonSIM1bit.Background = paint.getOffBrush();
                        buttonSIM2bits.Background = paint.getOnBrush();
                    }

                    if (SIMreportParityErrors) {
                        buttonSIMReprtParityErrorsYes.Background = paint.getOnBrush();
                        buttonSIMReprtParityErrorsNo.Background = paint.getOffBrush();
                    }
                    else {
                        buttonSIMReprtParityErrorsYes.Background = paint.getOffBrush();
                        buttonSIMReprtParityErrorsNo.Background = paint.getOnBrush();
                    }

                     if (SIMsynchWithFrameBreak){
                        buttonSynchFrameBreak.Background=paint.getOnBrush();
                        buttonSIMSynchMarkerA.Background=paint.getOffBrush();
                    }else{
                        buttonSynchFrameBreak.Background=paint.getOffBrush();
                        buttonSIMSynchMarkerA.Background=paint.getOnBrush();
                    }


                    comboBoxSIMDecoding.SelectedIndex = comboBoxSIMDecodingIndex;

                    
                    break;
                case 4:
                  button1Wire.Background = paint.getOnBrush();

                  mainGrid.Children.Remove(stackPanelSPI);
                  mainGrid.Children.Remove(stackPanelI2C);
                  mainGrid.Children.Remove(stackPanel1Wire);
                  mainGrid.Children.Remove(stackPanelSIM);
                  mainGrid.Children.Remove(stackPanelCAN);
                  mainGrid.Children.Add(stackPanel1Wire);

                  if (IWiredDataTransferIsStandard) {
                      button1WireStandardRate.Background = paint.getOnBrush();
                      button1WireOverDriveRate.Background = paint.getOffBrush();
                  }
                  else {
                      button1WireStandardRate.Background = paint.getOffBrush();
                      button1WireOverDriveRate.Background = paint.getOnBrush();
                  }

                  if (IWireIsSynchedWithFrame) {
                      button1WireMasterResetPulseSynch.Background = paint.getOnBrush();
                      button1WireMarkerASynch.Background = paint.getOffBrush();
                  }
                  else {
                      button1WireMasterResetPulseSynch.Background = paint.getOffBrush();
                      button1WireMarkerASynch.Background = paint.getOnBrush();
                  }
                  
                  comboBox1WireDecoding.SelectedIndex = comboBox1WireDecodingIndex;

                  break;

                // Reached through getCAN or when a stored CAN group is modified.
                case 6:
                  buttonCAN.Background = paint.getOnBrush();

                  mainGrid.Children.Remove(stackPanelSPI);
                  mainGrid.Children.Remove(stackPanelI2C);
                  mainGrid.Children.Remove(stackPanel1Wire);
                  mainGrid.Children.Remove(stackPanelSIM);
                  mainGrid.Children.Remove(stackPanel1Wire);
                  mainGrid.Children.Remove(stackPanelCAN);
                  mainGrid.Children.Add(stackPanelCAN);

                  if (CAN2A) {
                    buttonCAN2A.Background = paint.getOnBrush();
                    buttonCAN2B.Background = paint.getOffBrush();
                  }
                  else {
                    buttonCAN2B.Background = paint.getOnBrush();
                    buttonCAN2A.Background = paint.getOffBrush();
                  }

                  if (CANIsSynchedWithFrame) {
                    buttonCANMasterResetPulseSynch.Background = paint.getOnBrush();
                    buttonCANMarkerASynch.Background = paint.getOffBrush();
                  }
                  else {
                    buttonCANMasterResetPulseSynch.Background = paint.getOffBrush();
                    buttonCANMarkerASynch.Background = paint.getOnBrush();
                  }

                  comboBoxCANDecoding.SelectedIndex = comboBoxCANDecodingIndex;

                  break;


            }


        }

        /// <summary>
        /// Shared by SPI and quad SPI. It attaches stackPanelSPI and paints the four option pairs,
        /// the decoding combo box and the three numeric boxes from the fields.
        /// </summary>
        private void getForSPI() {
            mainGrid.Children.Remove(stackPanelSPI);

            mainGrid.Children.Remove(stackPanelI2C);
            mainGrid.Children.Remove(stackPanel1Wire);
            mainGrid.Children.Remove(stackPanelSIM);
            mainGrid.Children.Remove(stackPanelCAN);
            mainGrid.Children.Add(stackPanelSPI);
            if (SPIchipSelectIsActiveHigh){
                buttonSPICSIsActiveLow.Background=paint.getOffBrush();
                buttonSPICSIsActiveHigh.Background=paint.getOnBrush();
            }else {
                buttonSPICSIsActiveLow.Background=paint.getOnBrush();
                buttonSPICSIsActiveHigh.Background=paint.getOffBrush();
            }
            if (SPIMSBIstransferedFirst){
                buttonSPIMSBIstransferedFirst.Background=paint.getOnBrush();
                buttonSPILSBIstransferedFirst.Background=paint.getOffBrush();
            }else {
                buttonSPIMSBIstransferedFirst.Background=paint.getOffBrush();
                buttonSPILSBIstransferedFirst.Background=paint.getOnBrush();
            }
            if (SPIModeRisingClock){
                buttonSPIModeIsRisingClock.Background=paint.getOnBrush();
                buttonSPILSBIModeIsFallingClock.Background=paint.getOffBrush();
            }else {
                buttonSPIModeIsRisingClock.Background=paint.getOffBrush();
                buttonSPILSBIModeIsFallingClock.Background=paint.getOnBrush();
            }
            if (SPISynchedWithEnable){
                buttonSPISycnhWithCS.Background=paint.getOnBrush();
                buttonSPISynchWithMarkerA.Background=paint.getOffBrush();
            }else {
                buttonSPISycnhWithCS.Background=paint.getOffBrush();
                buttonSPISynchWithMarkerA.Background=paint.getOnBrush();
            }
     
            comboBoxSPIDecoding.SelectedIndex = comboBoxSPIDecodingIndex;

       
            // Each assignment raises TextChanged, whose handler parses and range-checks the value
            // again. For quad SPI, getQuadSPI has already clamped the bit count to 4, so no
            // warning appears here.
            textSPIBoxDecoding.Text = Convert.ToString(SPINumberOfSerialBitsToDecode);
            textSPIBoxDecodingStart.Text = Convert.ToString(SPINStartAtEdgeToDecode);
            textSPIBoxClockCyclesBetweenWords.Text = Convert.ToString(SPIClockEdgesBetweenWords);
        }


        /// <summary>
        /// Proposes a name made of a protocol prefix plus the first entry of MSO.defaultGroupNames
        /// whose last four characters match no existing group name's last four.
        /// </summary>
        private void writeNamesInTheGroupNameTextBox() {
            int i = 0;
            int j;
            string oldGroupName;
            string name;
            while (i < MSO.maxNumberOfGroups) {
                for (j = 0; j < MSO.maxNumberOfGroups; j++) {
                    // Only the last four characters are compared, so a prefix does not count: an
                    // existing group named 'I2C_' plus defaultGroupNames[0] still takes that
                    // default away from a new SPI group. Math.Max keeps Substring valid for names
                    // shorter than four characters, such as the empty names of free slots.
                    oldGroupName = MSO.groupNames[j].Substring(Math.Max(0, MSO.groupNames[j].Length - 4));
                    name = MSO.defaultGroupNames[i].Substring(Math.Max(0, MSO.defaultGroupNames[i].Length - 4));
                    if (name == oldGroupName) {
                        // Setting j to -1 makes the scan restart at 0 after the increment, so each
                        // candidate i is checked against every group name. If defaults 0 and 1 are
                        // both taken, i ends at 2.
                        j = -1;
                        i++;
                    }
                }
                // The outer loop body runs once; i only advances inside the restarted inner scan.
                // When every default name is taken, i reaches MSO.maxNumberOfGroups and indexing
                // defaultGroupNames throws, which getGroupName catches and reports as the group
                // limit; the protocol switches (getSPI also from the constructor) catch it and
                // leave the box as it is.
                break;
            }
            // Code 5 matches no case below, so its prefix stays at this initial value, without an
            // underscore.
            string temp="SPI";
            switch (typeOfProtocol) {
                case 0:
                    temp = "SPI_";
                    break;
                case 1:
                    temp = "QSPI_";
                    break;
                case 2:
                    temp = "I2C_";
                    break;
                case 3:
                    temp = "SIM_";
                    break;
                case 4:
                  temp = "1Wire_";
                  break;
                case 6:
                  temp = "CAN_";
                  break;

            }

            textBoxGroupName.Text = (temp + MSO.defaultGroupNames[i]);


        }

        /// <summary>
        /// Cancel also goes through saveAndClose, so a valid pending protocol is still built before
        /// the window closes.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e) {


            saveAndClose();

        }

        /// <summary>
        /// Closing the window by any route also runs saveAndClose.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e) {
            saveAndClose();

        }

        /// <summary>
        /// Builds the pending protocol without any message when the name is non-empty, is not in
        /// MSO.groupNames, and at least one channel is in the group. In every case it then clears
        /// MSO.protocolWindowIsAdded and closes. alreadyUsed serves as the single skip flag for all
        /// three checks. Unlike getGroupName, it does not check MSO.modifiedChannelNames or the
        /// group limit.
        /// </summary>
        private void saveAndClose() {
            bool alreadyUsed = false;
            try {//add the protocol whenever there is a name and at least a channel

                string groupName = textBoxGroupName.Text;

                if (groupName == "") {
                    alreadyUsed = true;// to avoid the name to be empty
                }

                for (int i = 0; i < MSO.maxNumberOfGroups; i++) {
                    if (groupName == MSO.groupNames[i]) {
                        alreadyUsed = true;
                        break;
                    }
                }
                if (listBoxChannelsInTheGroup.Items.Count < 1) {
                    alreadyUsed = true;// to avoid making protocols without any element on it
                }

                if (!alreadyUsed) {
                    int emptyGroup = 0;
                    // find the empty group
                    int i = 0;
                    // Looks for the first free slot. If none is free, i ends at
                    // MSO.maxNumberOfGroups, and any exception from buildProtocol lands in the
                    // catch, which still clears the flag and closes.
                    for (i = 0; i < MSO.maxNumberOfGroups; i++) {
                        if (MSO.isTheGroupBuilt[i] == false) {
                            break;
                        }
                    }
                    emptyGroup = i;

                    buildProtocol(groupName, emptyGroup);
                    editMode = false;

                }


            }
            catch (Exception) {
                MSO.protocolWindowIsAdded = false;
                Close();
            }
            MSO.protocolWindowIsAdded = false;
            Close();

        }



        //get the componets fromm this list: listBoxChannelsInTheGroup and listBoxNameInTheGroup in order to allign them
        public Visual GetDescendantByType(Visual element, Type type) {
            // Depth-first search that returns the first element whose exact runtime type equals
            // type, or null; subclasses do not match. ApplyTemplate is called before the children
            // are counted, so that template parts such as a ListBox's ScrollViewer exist by then.
            if (element == null) {
                return null;
            }
            if (element.GetType() == type) {
                return element;
            }
            Visual foundElement = null;
            if (element is FrameworkElement) {
                (element as FrameworkElement).ApplyTemplate();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++) {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null) {
                    break;
                }
            }
            return foundElement;
        }



        /// <summary>
        /// Moves the selected signal name and the selected channel into the two group lists as one
        /// row. A name and its channel are paired only by their position in those lists.
        /// </summary>
        private void buttonAddSignal_Click(object sender, RoutedEventArgs e) {


            // When no signal names are left, nothing moves and no message is shown.
            if (listBoxName.Items.Count > 0) {
                if (listBoxName.SelectedIndex < 0) {
                    MessageBox.Show("Please select a signal.", this.Title);
                }
                else if (listBoxChannels.SelectedIndex < 0) {
                    MessageBox.Show("Please select a channel.", this.Title);
                }
                else {
                    listBoxNameInTheGroup.Items.Add(listBoxName.SelectedItem);
                    listBoxChannelsInTheGroup.Items.Add(listBoxChannels.SelectedItem);

                    // The channel index is saved and selected again before removing, so the
                    // removal takes the channel that was just added, whatever selection change
                    // removing the signal name causes.
                    int index = listBoxChannels.SelectedIndex;
                    listBoxName.Items.Remove(listBoxName.SelectedItem);
                    listBoxChannels.SelectedIndex = index;
                    listBoxChannels.Items.Remove(listBoxChannels.SelectedItem);


                }


            }
            // Preselects the next remaining signal name.
            listBoxName.SelectedIndex = 0;

        }

        /// <summary>
        /// Returns the selected group row. The name goes to the end of listBoxName and the channel
        /// back into listBoxChannels in numeric order.
        /// </summary>
        private void buttonDeleteSignal_Click(object sender, RoutedEventArgs e) {

            if (listBoxChannelsInTheGroup.SelectedIndex < 0) {
                MessageBox.Show("Please select a signal.", this.Title);
                return;
            }

            // the new signal need to be inserted into a certain order
            string temp = Convert.ToString(listBoxChannelsInTheGroup.SelectedItem).Replace("CH2B", "").Replace("CH", "");

            // Items have the form "CH<number>" or "CH2B<number>". The loop finds the first channel with a higher
            // number, so the returned channel goes back in numeric order. For example, returning
            // CH5 to CH2, CH7 inserts it at position 1. If no higher channel exists, i equals the
            // count and the item is appended.
            int count1 = int.Parse(temp);
            int count2 = 0;
            int i = 0;
            for (; i < listBoxChannels.Items.Count; i++) {
                temp = Convert.ToString(listBoxChannels.Items[i]).Replace("CH2B", "").Replace("CH", "");
                count2 = int.Parse(temp);
                if (count2 > count1) {
                    break;
                }
            }

            listBoxName.Items.Add(listBoxNameInTheGroup.SelectedItem);
            listBoxChannels.Items.Insert(i, listBoxChannelsInTheGroup.SelectedItem);
            // Removing the name row raises listBoxNameInTheGroup_SelectionChanged, which copies
            // its new selection to the channel list. Restoring the saved index keeps the matching
            // channel selected for its removal.
            int index = listBoxChannelsInTheGroup.SelectedIndex;
            listBoxNameInTheGroup.Items.Remove(listBoxNameInTheGroup.SelectedItem);
            listBoxChannelsInTheGroup.SelectedIndex = index;
            listBoxChannelsInTheGroup.Items.Remove(listBoxChannelsInTheGroup.SelectedItem);


        }



        /// <summary>
        /// Writes the group rows into MSO. MSO.groups[groupNumber, row] gets the zero-based channel
        /// and MSO.protocol[groupNumber, channel] gets the signal name, so names are indexed by
        /// channel, not by row. For example, row 0 holding 'CH3' with 'SCLK' gives groups[g,0] = 2
        /// and protocol[g,2] = 'SCLK'.
        /// </summary>
        private void getTheChannelsInTheGroup(int groupNumber) {
            numberOfElements = listBoxChannelsInTheGroup.Items.Count;
            for (int i = 0; i < numberOfElements; i++) {
                string name;
                string temp = Convert.ToString(listBoxChannelsInTheGroup.Items.GetItemAt(i)).Replace("CH2B", "").Replace("CH", "");
                name = listBoxNameInTheGroup.Items[i].ToString();
                int index = int.Parse(temp) - 1;
                MSO.groups[groupNumber, i] = index;
                MSO.protocol[groupNumber, index] = name;
            }

        }

        /// <summary>
        /// Resets the free-channel list to the first MSO.maxNumberOfGroups entries of
        /// MSO.channelNames, in that order. Channels already in the group list are not excluded
        /// here.
        /// </summary>
        private void fillSignalNames() {
            while (listBoxChannels.Items.Count > 0) {
                listBoxChannels.Items.RemoveAt(0);
            }
            int index = 0;

            for (int i = index; i < (MSO.maxNumberOfGroups); i++) {
                listBoxChannels.Items.Add(MSO.channelNames[i]);
            }

        }

        private void clearSelection() {
            for (int i = 0; i < MSO.maxNumberOfGroups; i++) {
                listBoxChannelsInTheGroup.Items.RemoveAt(i);
                listBoxNameInTheGroup.Items.RemoveAt(i);
            }
        }

        /// <summary>
        /// Lists every built slot flagged as a protocol, in slot order, then rebuilds the
        /// row-to-slot map. It appends without clearing the list first.
        /// </summary>
        private void fillGroupNamesInTheAvailablegroupListBox() {
            for (int i = 0; i < MSO.maxNumberOfGroups; i++) {
                if (MSO.isTheGroupBuilt[i] && MSO.isTheGroupAProtocol[i]) {
                    listBoxAvailableGroups.Items.Add(MSO.groupNames[i]);
                }
            }
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();

        }
        /// <summary>
        /// Same for slots currently displayed; these feed listBoxAddedGroups.
        /// </summary>
        private void fillGroupNamesInTheAvddgroupListBox() {
            for (int i = 0; i < MSO.maxNumberOfGroups; i++) {
                if (MSO.isTheGroupDisPlayed[i] && MSO.isTheGroupAProtocol[i]) {
                    listBoxAddedGroups.Items.Add(MSO.groupNames[i]);
                }
            }
            getTheIndexOfTheGroupsInTheAddedGroupListBox();

        }

        //the two groups of signal must run with the same vertical offset
        private void listBoxNameInTheGroup_ScrollChanged(object sender, ScrollChangedEventArgs e) {

            // Copies this list's vertical offset to the other list. The other list's handler
            // copies the same offset back, which changes nothing, so the pair settles.
            ScrollViewer headerScrollViewer = GetDescendantByType(listBoxNameInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer listScrollViewer = GetDescendantByType(listBoxChannelsInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            listScrollViewer.ScrollToVerticalOffset(headerScrollViewer.VerticalOffset);

        }

        private void listBoxChannelsInTheGroup_ScrollChanged(object sender, ScrollChangedEventArgs e) {

            ScrollViewer headerScrollViewer = GetDescendantByType(listBoxChannelsInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer listScrollViewer = GetDescendantByType(listBoxNameInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            listScrollViewer.ScrollToVerticalOffset(headerScrollViewer.VerticalOffset);

        }

        /// <summary>
        /// Keeps both group lists on the same row, since a row's name and channel sit at the same
        /// index in each list.
        /// </summary>
        private void listBoxChannelsInTheGroup_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            listBoxNameInTheGroup.SelectedIndex = listBoxChannelsInTheGroup.SelectedIndex;
        }

        private void listBoxNameInTheGroup_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            listBoxChannelsInTheGroup.SelectedIndex = listBoxNameInTheGroup.SelectedIndex;
        }

        /// <summary>
        /// Empties the group being built and restores the full channel list. getTheRightprotocol
        /// then reloads the signal names and the default name for the current protocol.
        /// </summary>
        private void buttonClear_Click(object sender, RoutedEventArgs e) {
            clear();
            getTheRightprotocol(typeOfProtocol);
        }

        /// <summary>
        /// Refills listBoxChannels and empties both group lists. listBoxName is left as it is, so
        /// callers that need the signal names back must reload them.
        /// </summary>
        private void clear() {
            fillSignalNames();
            //empty the most right two listBoxes
            while (listBoxChannelsInTheGroup.Items.Count > 0) {
                listBoxChannelsInTheGroup.Items.RemoveAt(0);
            }
            while (listBoxNameInTheGroup.Items.Count > 0) {
                listBoxNameInTheGroup.Items.RemoveAt(0);
            }

        }

        /// <summary>
        /// Main create path. It checks the name and the rows, builds into the first free slot,
        /// lists the new group, then resets the editors for another protocol of the same type. Any
        /// exception in these steps, including a failed parse in buildProtocol, ends in the 'valid
        /// name' message.
        /// </summary>
        private void getGroupName() {
            try {//add the protocol whenever there is a name and at least a channel
                string groupName = textBoxGroupName.Text;

                if (groupName == "") {
                    MessageBox.Show("This protocol does not have a name. Please enter a valid name.", this.Title);
                }
                else {
                    bool alreadyUsed = false;
                    for (int i = 0; i < MSO.maxNumberOfGroups; i++) {
                        if (groupName == MSO.groupNames[i]) {
                            alreadyUsed = true;
                            break;
                        }
                    }

                    // A protocol name also may not equal any entry of MSO.modifiedChannelNames.
                    for (int i = 0; i < MSO.modifiedChannelNames.Length; i++) {
                        if (groupName == MSO.modifiedChannelNames[i]) {
                            alreadyUsed = true;
                            break;
                        }
                    }

                    if (!alreadyUsed) {
                        if (listBoxChannelsInTheGroup.Items.Count > 0) {



                            int emptyGroup = 0;
                            // find the empty group
                            int i = 0;
                            // Uses the first slot whose isTheGroupBuilt is false. create compares
                            // MSO.numberOfBuiltGroups with the maximum before calling this method.
                            for (i = 0; i < MSO.maxNumberOfGroups; i++) {
                                if (MSO.isTheGroupBuilt[i] == false) {
                                    break;
                                }
                            }
                            emptyGroup = i;

                            buildProtocol(groupName, emptyGroup);

                            listBoxAvailableGroups.Items.Add(MSO.groupNames[emptyGroup]);
                            // A group synchronised with marker A, instead of its own frame or
                            // enable signal, sets the static refLineIsNeeded flag.
                            if (MSO.isProtocolSynchedWithEnable[emptyGroup] == false) {
                                refLineIsNeeded = true;
                            }
                            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
                            // getTheRightprotocol empties the lists and reloads the default signal
                            // names for the same protocol. The builders ignore the exception
                            // raised when no default name is free, so the name call that follows
                            // repeats the work to report the limit.
                            getTheRightprotocol(typeOfProtocol);
                            try {
                                writeNamesInTheGroupNameTextBox();
                            }
                            catch {
                                MessageBox.Show("You have reached the maximum number of groups.", this.Title);
                                textBoxGroupName.Text = "";
                            }
                            // clear then restores the full channel list.
                            clear();
                            editMode = false;

                        }
                        else {
                            MessageBox.Show("There are no elements in the protocol.", this.Title);
                        }
                    }
                    else {
                        MessageBox.Show("The name '" + groupName + "' is used for another protocol. Please enter a different name.", this.Title);
                    }
                }
            }
            catch (Exception) {
                MessageBox.Show("Please enter a valid name.", this.Title);
            }
        }




        /// <summary>
        /// Writes the dialog's current settings for typeOfProtocol into slot index of MSO's arrays
        /// and counts the slot as built. The caller must pass a free slot. The group rows are read
        /// through getTheChannelsInTheGroup before numberOfElements is stored at the end.
        /// </summary>
        private void buildProtocol(string name, int index) {

            int comboBoxDecoding=0;
            // All format flags are cleared first, so at most one is set by the switch below. The
            // analog flag is only ever cleared here.
            MSO.isGroupDisplayedInHexFormat[index] = false;
            MSO.isGroupDisplayedInBinaryFormat[index] = false;
            MSO.isGroupDisplayedInDecimalFormat[index] = false;
            MSO.isGroupDisplayedIn2sComplementFormat[index] = false;
            MSO.isGroupDisplayedInASCIIFormat[index] = false;
            MSO.isGroupDisplayedInAnalogFormat[index] = false;
            MSO.isGroupDisplayedInHTMLFormat[index] = false;
            MSO.isGroupDisplayedInOctalFormat[index] = false;

            getTheChannelsInTheGroup(index);
            MSO.groupNames[index] = name;

            MSO.isTheGroupBuilt[index] = true;
            MSO.isTheGroupAProtocol[index] = true;
            MSO.protocolCode[index] = typeOfProtocol;

            if ((typeOfProtocol==0) || (typeOfProtocol==1)) {//spi or quadspi
                MSO.isSPIChipSelectActiveHigh[index] = SPIchipSelectIsActiveHigh;
                MSO.isSPIMSBIstransferedFirst[index] = SPIMSBIstransferedFirst;
                MSO.isSPIModeRisingClock[index] = SPIModeRisingClock ;
                MSO.isProtocolSynchedWithEnable[index] = SPISynchedWithEnable;

                // Each SPI number is parsed on its own. An unparsable box leaves that slot value
                // unchanged instead of stopping the build.
                try{
                
                MSO.SPINumberOfBitsToDecode[index]=int.Parse(textSPIBoxDecoding.Text);
                }catch {}
                try {
                  MSO.SPIStartAtClockEdgeToDecode[index] = int.Parse(textSPIBoxDecodingStart.Text);
                }catch {}
                try{
                    MSO.SPIClockCyclesBetweenWords[index]=int.Parse(textSPIBoxClockCyclesBetweenWords.Text);
                }catch{}

                comboBoxDecoding=comboBoxSPIDecodingIndex;

            }

            if (typeOfProtocol==2){//I2C
                MSO.I2CdecodeCommandBytes[index]=decodeCommandBytes;
                MSO.isProtocolSynchedWithEnable[index]=I2CSynckWithStart;

                comboBoxDecoding=comboBoxI2CDecodingIndex;
            }

            if (typeOfProtocol==3){//SIM
                MSO.SIMReportParityErrors[index]=SIMreportParityErrors;
                MSO.SIMGuardTimeIsOneBit[index]=SIMGuardTimeIsOneBit;
                MSO.SIMConventionIsDirect[index]=SIMConventionIsDirect;
                // Unlike the SPI fields, this parse is not guarded, so bad text throws to the
                // caller's catch. textBoxBaudRate_TextChanged normally keeps the box numeric.
                MSO.SIMBaudRate[index]= int.Parse(textBoxBaudRate.Text);
                MSO.isProtocolSynchedWithEnable[index]=SIMsynchWithFrameBreak;
                comboBoxDecoding=comboBoxSIMDecodingIndex;
            }

            if (typeOfProtocol == 4) {
              MSO.isProtocolSynchedWithEnable[index] = IWireIsSynchedWithFrame;
              MSO.oneWireDataTransferRateIsStandard[index] = IWiredDataTransferIsStandard;
              comboBoxDecoding = comboBox1WireDecodingIndex;
            }

            if (typeOfProtocol == 6) {
              MSO.isProtocolSynchedWithEnable[index] = CANIsSynchedWithFrame;
              MSO.isProtocolCAN2A[index] = CAN2A;
              comboBoxDecoding = comboBoxCANDecodingIndex;
            }

            //which format is being displayed?
            switch (comboBoxDecoding) {
                // A combo index outside 0 to 6, such as -1 when nothing is selected, sets no
                // format flag.
                case 0:
                    MSO.isGroupDisplayedInHexFormat[index] = true;
                    break;
                case 1:
                    MSO.isGroupDisplayedInBinaryFormat[index] = true;
                    break;
                case 2:
                    MSO.isGroupDisplayedInDecimalFormat[index] = true;
                    break;
                case 3:
                    MSO.isGroupDisplayedIn2sComplementFormat[index] = true;
                    break;
                case 4:
                    MSO.isGroupDisplayedInASCIIFormat[index] = true;
                    break;
                case 5:
                    MSO.isGroupDisplayedInHTMLFormat[index] = true;
                    break;
                case 6:
                    MSO.isGroupDisplayedInOctalFormat[index] = true;
                    break;
            }



            // Incremented here and decremented in distructTheGroup; create compares this count
            // with MSO.maxNumberOfGroups.
            MSO.numberOfBuiltGroups++;
            MSO.numberOfelementsInTheGroup[index] = numberOfElements;

        }

        /// <summary>
        /// This resets the stored slot to the same defaults as this dialog's initial fields,
        /// frees it, and removes its row from the available list.
        /// </summary>
        private void distructTheGroup() {

            // The slot is the one deleteGroup stored.
            int index = groupIndexToBeDistructed;
            // The row is removed by name before the slot's name is cleared below; after that line
            // the name would no longer match the row.
            listBoxAvailableGroups.Items.Remove(MSO.groupNames[index]);

            MSO.numberOfelementsInTheGroup[index] = 0;
            MSO.groupNames[index] = "";
            MSO.isTheGroupBuilt[index] = false;
            MSO.isTheGroupAProtocol[index] = false;
            MSO.protocolCode[index] = 0;

            MSO.isSPIChipSelectActiveHigh[index]=false;
            MSO.isSPIMSBIstransferedFirst[index]=true;
            MSO.isSPIModeRisingClock[index]=true ;
            MSO.isProtocolSynchedWithEnable[index]=true;

            MSO.isGroupDisplayedInHexFormat[index]=false;
            MSO.isGroupDisplayedInDecimalFormat[index]=false ;
            MSO.isGroupDisplayedIn2sComplementFormat[index]=false ;
            MSO.isGroupDisplayedInASCIIFormat[index]=false;
            MSO.isGroupDisplayedInOctalFormat[index]=false;
            MSO.isGroupDisplayedInHTMLFormat[index]=false;
            // The freed slot ends with the binary format flag set, whereas buildProtocol starts
            // from all flags false.
            MSO.isGroupDisplayedInBinaryFormat[index]=true ;
            MSO.isMsbMsb[index] = true;

            MSO.SPINumberOfBitsToDecode[index]=4;
            MSO.SPIStartAtClockEdgeToDecode[index]=0 ;
            MSO.SPIClockCyclesBetweenWords[index]=0;

            MSO.I2CdecodeCommandBytes[index]=true;

            MSO.SIMReportParityErrors[index]=true;
            MSO.SIMGuardTimeIsOneBit[index]=true;
            MSO.SIMConventionIsDirect[index]=true;
            MSO.SIMBaudRate[index]= 9600;

            MSO.oneWireDataTransferRateIsStandard[index] = true;

            MSO.isProtocolCAN2A[index] = true;



            MSO.numberOfBuiltGroups--;
        }

        /// <summary>
        /// For each row, finds the first slot whose name equals the row's text. Duplicate names map
        /// to the lowest slot, and a row with no match keeps its previous map entry.
        /// </summary>
        private void getTheIndexOfTheGroupsInTheAvailableGroupListBox() {
            for (int i = 0; i < listBoxAvailableGroups.Items.Count; i++) {
                for (int j = 0; j < MSO.maxNumberOfGroups; j++) {
                    if (Convert.ToString(listBoxAvailableGroups.Items[i]) == (MSO.groupNames[j])) {
                        protocolsIndexInTheAvaiableGroupWindow[i] = j;
                        break;
                    }
                }
            }
        }
        private void getTheIndexOfTheGroupsInTheAddedGroupListBox() {
            for (int i = 0; i < listBoxAddedGroups.Items.Count; i++) {
                for (int j = 0; j < MSO.maxNumberOfGroups; j++) {
                    if (Convert.ToString(listBoxAddedGroups.Items[i]) == (MSO.groupNames[j])) {
                        protocolsIndexInTheAddedGroupWindow[i] = j;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Puts the selected available protocol on display. Unless a row with that name is already
        /// in the added list, the slot is flagged in MSO.addGroup and MSO.isTheGroupDisPlayed and
        /// the name is appended to the list.
        /// </summary>
        private void buttonAddGroups_Click(object sender, RoutedEventArgs e) {
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
            if (listBoxAvailableGroups.SelectedIndex < 0) {
                MessageBox.Show("Please select a protocol.", this.Title);
                return;
            }
            string g = Convert.ToString(listBoxAvailableGroups.Items[listBoxAvailableGroups.SelectedIndex]);
            bool taken = false;
            for (int i = 0; i < listBoxAddedGroups.Items.Count; i++) {
                if (g == Convert.ToString(listBoxAddedGroups.Items[i])) {
                    taken = true;
                    break;
                }
            }

            if (!taken) {
                for (int i = 0; i < MSO.maxNumberOfGroups; i++) {
                    if (g == MSO.groupNames[i]) {
                        // MSO.groupIndexToBeAdded and MSO.addGroup carry the request out of this
                        // dialog; this class only sets them.
                        MSO.groupIndexToBeAdded = i;
                        MSO.addGroup[MSO.groupIndexToBeAdded] = true;
                        MSO.isTheGroupDisPlayed[i]=true ;
                        break;
                    }
                }
                listBoxAddedGroups.Items.Add(g);
            }
            else {
                MessageBox.Show("Protocol '" + g + "' is already displayed", this.Title);
            }


        }

        private void buttonRemoveGroups_Click(object sender, RoutedEventArgs e) {
            remove();
        }

        /// <summary>
        /// Takes the selected row off display. The map is refreshed first because rows may have
        /// shifted; the slot is then flagged in MSO.removeGroup and marked as not displayed.
        /// </summary>
        private void remove() {
            if (listBoxAddedGroups.SelectedIndex < 0) {
                MessageBox.Show("Please select a protocol.", this.Title);
                return;
            }
            getTheIndexOfTheGroupsInTheAddedGroupListBox();
            MSO.groupIndexToBeRemoved = protocolsIndexInTheAddedGroupWindow[listBoxAddedGroups.SelectedIndex];

            MSO.removeGroup[MSO.groupIndexToBeRemoved] = true;

            listBoxAddedGroups.Items.RemoveAt(listBoxAddedGroups.SelectedIndex);
            MSO.isTheGroupDisPlayed[MSO.groupIndexToBeRemoved]=false;


        }

        private void textBoxGroupName_KeyDown(object sender, KeyEventArgs e) {
        }

        /// <summary>
        /// inEditMode is cleared even when create rejects the group, which unblocks the protocol
        /// buttons.
        /// </summary>
        private void buttonCreateGroup_Click(object sender, RoutedEventArgs e) {
            create();
            inEditMode = false;
        }

        /// <summary>
        /// Checks that the group uses the protocol's required signals before getGroupName runs. For
        /// SPI, SS and SCLK must have been moved out of listBoxName, and at least one of MOSI and
        /// MISO. Every other protocol must use all of its signal names.
        /// </summary>
        private void create() {
            bool canBiuld=true;
            
            bool isMoiIn=false;
            bool isChipSelectActiveHigh=false;
                    
            switch (typeOfProtocol) {
                    case 0:// SPI
                        for (int i = 0; i < listBoxName.Items.Count; i++) {
                            if (Convert.ToString(listBoxName.Items[i])=="SCLK"){
                                canBiuld=false;
                                break;
                            }
                            if (Convert.ToString(listBoxName.Items[i])=="SS"){
                                canBiuld=false;
                                break;
                            }


                            // The local named isChipSelectActiveHigh is set when MISO is still
                            // unassigned. Leaving both data lines blocks the build, so SPI needs
                            // MOSI or MISO or both. For example, a group with SS, SCLK and MOSI
                            // leaves only MISO and passes.
                            if ( Convert.ToString(listBoxName.Items[i]) == "MOSI" ){
                                isMoiIn=true;
                             }
                            if ( Convert.ToString(listBoxName.Items[i]) == "MISO" ){
                                isChipSelectActiveHigh=true;
                            }

                            if ((isMoiIn) && (isChipSelectActiveHigh))
                            {
                                    canBiuld=false;
                                    break;
                            }
                        }
                    break;
                    case 1://QSPI
                        if (listBoxName.Items.Count>0){
                            canBiuld=false;
                        }

                    break;
                    case 2:// I2C

                        if (listBoxName.Items.Count>0){
                            canBiuld=false;
                         }


                    break;
                    case 3:// SIM

                        if (listBoxName.Items.Count>0){
                            canBiuld=false;
                        }
                    break;
                    case 4:// 1-wire

                        if (listBoxName.Items.Count>0){
                            canBiuld=false;
                        }
                    break;

                    case 6:// CAN

                        if (listBoxName.Items.Count>0){
                            canBiuld=false;
                        }
                        break;


            }
            if (canBiuld){//can build the protocol

                // The slot limit is checked before the name, so a full table reports the limit
                // rather than any problem with the name.
                if (MSO.numberOfBuiltGroups == MSO.maxNumberOfGroups) {
                    MessageBox.Show("You have reached the maximum number of groups.", this.Title);
                    return;
                }

                getGroupName();
            
            }else {
                MessageBox.Show("Please add other group elements.", this.Title);
            }
        }
                    


        /// <summary>
        /// Edits a stored protocol by copying it into the editors and marking the original slot for
        /// deletion. Saving then builds it again, possibly in another slot.
        /// </summary>
        private void buttonModifyGroup_Click(object sender, RoutedEventArgs e) {
            if (listBoxAvailableGroups.SelectedIndex < 0) {
                MessageBox.Show("Please select a protocol.", this.Title);
                return;
            }
            inEditMode = true;



            // If another group is already open for editing, it is built first under the name
            // currently in the name box.
            if (editMode) {
                getGroupName();
            }
            // clear restores the full channel list, so getTheEditConditionFill can pick the
            // group's channels out of it.
            clear();

            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
            int index = protocolsIndexInTheAvaiableGroupWindow[listBoxAvailableGroups.SelectedIndex];
            textBoxGroupName.Text = MSO.groupNames[index];

            getTheEditConditionFill(index);//re fill the signal available boxes




            // The original name stays in MSO.groupNames until update runs distructTheGroup on a
            // later tick. Until then, saving under the same name is refused as already used.
            deleteGroup();
            editMode = true;
        }

        /// <summary>
        /// Loads slot groupIndex into the dialog. Each stored channel moves from listBoxChannels to
        /// the group lists with its signal name, the protocol code and options are copied back into
        /// the fields, and getSetUp repaints.
        /// </summary>
        private void getTheEditConditionFill(int groupIndex) {
            emptyTheListBoxes();
            for (int i = 0; i < MSO.numberOfelementsInTheGroup[groupIndex]; i++) {
                // j is the zero-based channel, and the signal name is read from MSO.protocol by
                // channel, matching how getTheChannelsInTheGroup stored it.
                int j = MSO.groups[groupIndex, i];
                string t = MSO.channelNames[j];
                for (int k = 0; k < listBoxChannels.Items.Count; k++) {
                    if (Convert.ToString(listBoxChannels.Items[k])==t){
                        listBoxChannels.Items.RemoveAt(k);
                        break;
                    }
                }
                listBoxChannelsInTheGroup.Items.Add(MSO.channelNames[j]);
                listBoxNameInTheGroup.Items.Add(MSO.protocol[groupIndex, j]);
            }

            typeOfProtocol = MSO.protocolCode[groupIndex];
            // getEditFill reloads the protocol's signal names minus those already in the group,
            // which is why the group rows must be filled first.
            getEditFill(typeOfProtocol);
            if ((typeOfProtocol==0) || (typeOfProtocol==1)){
                // The flags are tested in order, so if several were set the last one would win;
                // buildProtocol sets at most one.
                if (MSO.isGroupDisplayedInHexFormat[groupIndex]){
                    comboBoxSPIDecodingIndex=0;
                }
                if (MSO.isGroupDisplayedInBinaryFormat[groupIndex]){
                    comboBoxSPIDecodingIndex=1;
                }
                if (MSO.isGroupDisplayedInDecimalFormat[groupIndex]){
                    comboBoxSPIDecodingIndex=2 ;
                }
                if (MSO.isGroupDisplayedIn2sComplementFormat[groupIndex]){
                    comboBoxSPIDecodingIndex=3 ;
                }
                if (MSO.isGroupDisplayedInASCIIFormat[groupIndex]){
                    comboBoxSPIDecodingIndex=4 ;
                }
                if (MSO.isGroupDisplayedInHTMLFormat[groupIndex]){
                    comboBoxSPIDecodingIndex=5 ;
                }
                if (MSO.isGroupDisplayedInOctalFormat[groupIndex]){
                    comboBoxSPIDecodingIndex=6 ;
                }
                SPIchipSelectIsActiveHigh=MSO.isSPIChipSelectActiveHigh[groupIndex] ;
                SPIMSBIstransferedFirst= MSO.isSPIMSBIstransferedFirst[groupIndex];
                SPIModeRisingClock =MSO.isSPIModeRisingClock[groupIndex] ;
                SPISynchedWithEnable =MSO.isProtocolSynchedWithEnable[groupIndex];

                SPINumberOfSerialBitsToDecode =MSO.SPINumberOfBitsToDecode[groupIndex] ;
                SPINStartAtEdgeToDecode =MSO.SPIStartAtClockEdgeToDecode[groupIndex] ;
                SPIClockEdgesBetweenWords=MSO.SPIClockCyclesBetweenWords[groupIndex];
            }

            if (typeOfProtocol==2){//I2C
                if (MSO.isGroupDisplayedInHexFormat[groupIndex]){
                    comboBoxI2CDecodingIndex=0;
                }
                if (MSO.isGroupDisplayedInBinaryFormat[groupIndex]){
                    comboBoxI2CDecodingIndex=1;
                }
                if (MSO.isGroupDisplayedInDecimalFormat[groupIndex]){
                    comboBoxI2CDecodingIndex=2 ;
                }
                if (MSO.isGroupDisplayedIn2sComplementFormat[groupIndex]){
                    comboBoxI2CDecodingIndex=3 ;
                }
                if (MSO.isGroupDisplayedInASCIIFormat[groupIndex]){
                    comboBoxI2CDecodingIndex=4 ;
                }
                if (MSO.isGroupDisplayedInHTMLFormat[groupIndex]){
                    comboBoxI2CDecodingIndex=5 ;
                }
                if (MSO.isGroupDisplayedInOctalFormat[groupIndex]){
                    comboBoxI2CDecodingIndex=6 ;
                }

                decodeCommandBytes=MSO.I2CdecodeCommandBytes[groupIndex];
                I2CSynckWithStart=MSO.isProtocolSynchedWithEnable[groupIndex];
            }

            if (typeOfProtocol==3){//SIM
                if (MSO.isGroupDisplayedInHexFormat[groupIndex]){
                    comboBoxSIMDecodingIndex=0;
                }
                if (MSO.isGroupDisplayedInBinaryFormat[groupIndex]){
                    comboBoxSIMDecodingIndex=1;
                }
                if (MSO.isGroupDisplayedInDecimalFormat[groupIndex]){
                    comboBoxSIMDecodingIndex=2 ;
                }
                if (MSO.isGroupDisplayedIn2sComplementFormat[groupIndex]){
                    comboBoxSIMDecodingIndex=3 ;
                }
                if (MSO.isGroupDisplayedInASCIIFormat[groupIndex]){
                    comboBoxSIMDecodingIndex=4 ;
                }
                if (MSO.isGroupDisplayedInHTMLFormat[groupIndex]){
                    comboBoxSIMDecodingIndex=5 ;
                }
                if (MSO.isGroupDisplayedInOctalFormat[groupIndex]){
                    comboBoxSIMDecodingIndex=6 ;
                }

                SIMsynchWithFrameBreak=MSO.isProtocolSynchedWithEnable[groupIndex];
                SIMreportParityErrors=MSO.SIMReportParityErrors[groupIndex];
                SIMGuardTimeIsOneBit=MSO.SIMGuardTimeIsOneBit[groupIndex];
                SIMConventionIsDirect=MSO.SIMConventionIsDirect[groupIndex];
            }

            if (typeOfProtocol == 4) {
              if (MSO.isGroupDisplayedInHexFormat[groupIndex]) {
                comboBox1WireDecodingIndex = 0;
              }
              if (MSO.isGroupDisplayedInBinaryFormat[groupIndex]) {
                comboBox1WireDecodingIndex = 1;
              }
              if (MSO.isGroupDisplayedInDecimalFormat[groupIndex]) {
                comboBox1WireDecodingIndex = 2;
              }
              if (MSO.isGroupDisplayedIn2sComplementFormat[groupIndex]) {
                comboBox1WireDecodingIndex = 3;
              }
              if (MSO.isGroupDisplayedInASCIIFormat[groupIndex]) {
                comboBox1WireDecodingIndex = 4;
              }
              if (MSO.isGroupDisplayedInHTMLFormat[groupIndex]) {
                comboBox1WireDecodingIndex = 5;
              }
              if (MSO.isGroupDisplayedInOctalFormat[groupIndex]) {
                comboBox1WireDecodingIndex = 6;
              }
              IWireIsSynchedWithFrame = MSO.isProtocolSynchedWithEnable[groupIndex];
              IWiredDataTransferIsStandard = MSO.oneWireDataTransferRateIsStandard[groupIndex];
            }

            if (typeOfProtocol == 6) {
              if (MSO.isGroupDisplayedInHexFormat[groupIndex]) {
                comboBoxCANDecodingIndex = 0;
              }
              if (MSO.isGroupDisplayedInBinaryFormat[groupIndex]) {
                comboBoxCANDecodingIndex = 1;
              }
              if (MSO.isGroupDisplayedInDecimalFormat[groupIndex]) {
                comboBoxCANDecodingIndex = 2;
              }
              if (MSO.isGroupDisplayedIn2sComplementFormat[groupIndex]) {
                comboBoxCANDecodingIndex = 3;
              }
              if (MSO.isGroupDisplayedInASCIIFormat[groupIndex]) {
                comboBoxCANDecodingIndex = 4;
              }
              if (MSO.isGroupDisplayedInHTMLFormat[groupIndex]) {
                comboBoxCANDecodingIndex = 5;
              }
              if (MSO.isGroupDisplayedInOctalFormat[groupIndex]) {
                comboBoxCANDecodingIndex = 6;
              }
              CAN2A = MSO.isProtocolCAN2A[groupIndex];
              CANIsSynchedWithFrame = MSO.isProtocolSynchedWithEnable[groupIndex];


            }

            getSetUp();

        }


        /// <summary>
        /// The parameter hides the field of the same name; getTheEditConditionFill passes the
        /// field's value.
        /// </summary>
        private void getEditFill(int typeOfProtocol) {
            switch (typeOfProtocol) {
                case 0:
                    listBoxName.Items.Add("SS");
                    listBoxName.Items.Add("SCLK");
                    listBoxName.Items.Add("MOSI");
                    listBoxName.Items.Add("MISO");
                    break;
                case 1:
                    listBoxName.Items.Add("SS");
                    listBoxName.Items.Add("SCLK");
                    listBoxName.Items.Add("IO3");
                    listBoxName.Items.Add("IO2");
                    listBoxName.Items.Add("IO1");
                    listBoxName.Items.Add("IO0");

                    break;
                case 2:// I2C
                    listBoxName.Items.Add("SDA");
                    listBoxName.Items.Add("SCL");


                    break;
                case 3:// SIM
                    listBoxName.Items.Add("I/O");
                    break;
                case 4:// 1-wire
                  listBoxName.Items.Add("I/O");
                    break;

                case 6:// CAN
                  listBoxName.Items.Add("CAN_Hi");
                  listBoxName.Items.Add("CAN_Lo");

                 
                    break;





            }
            // Names already used by a group row are marked in this pass and removed in the next
            // one.
            bool[] itemIsTakenOut = new bool[listBoxName.Items.Count];
            for (int i = 0; i < listBoxName.Items.Count; i++) {
                itemIsTakenOut[i] = false;
                for (int j = 0; j < listBoxNameInTheGroup.Items.Count; j++) {
                    if (Convert.ToString(listBoxName.Items[i]) == (Convert.ToString(listBoxNameInTheGroup.Items[j]))) {
                        itemIsTakenOut[i] = true;
                        break;
                    }
                }
            }
            int countTakenOut = 0;
            for (int i = 0; i < itemIsTakenOut.Length; i++) {
                // Each earlier removal shifts later items down by one, so the index is reduced by
                // the number removed so far. For SPI with SCLK and MISO taken, i=1 removes index
                // 1, leaving SS, MOSI, MISO; then i=3 removes index 3-1=2, the MISO row.
                int tempIndex = (i - countTakenOut);
                if (itemIsTakenOut[i] == true) {

                    listBoxName.Items.RemoveAt(tempIndex);
                    countTakenOut++;
                }
            }



        }

        /// <summary>
        /// Reloads the signal names and default name for a protocol code by calling its builder.
        /// Codes without a builder only refill the channel list.
        /// </summary>
        private void getTheRightprotocol(int codeForTheProtocol) {
            switch (codeForTheProtocol) {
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


            }
            fillSignalNames();

        }

        /// <summary>
        /// The map is refreshed so the selected row resolves to its current slot.
        /// </summary>
        private void buttonDeletegroup_Click(object sender, RoutedEventArgs e) {
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();

            deleteGroup();

        }
        private void deleteGroup() {

            if (listBoxAvailableGroups.SelectedIndex < 0) {
                MessageBox.Show("Please select a protocol.", this.Title);
                return;
            }
            // Destruction is deferred to the next timer tick in update, which frees the slot
            // stored here.
            groupIndexToBeDistructed = protocolsIndexInTheAvaiableGroupWindow[listBoxAvailableGroups.SelectedIndex];
            distruct = true;
            MSO.groupIsTakenOutOfTheListBoxes = true;

            // If the group is also displayed, the flag is cleared and the row is first taken off
            // display through remove. distruct stays true, so destruction waits until
            // MSO.groupIsTakenOutOfTheListBoxes is set again. The == here compares object
            // references, since both sides are typed object.
            for (int i = 0; i < listBoxAddedGroups.Items.Count; i++) {
                if (listBoxAddedGroups.Items[i] == listBoxAvailableGroups.SelectedItem) {
                    MSO.groupIsTakenOutOfTheListBoxes = false;
                    listBoxAddedGroups.SelectedIndex = i;
                    remove();
                    return;
                }
            }
        }

        /// <summary>
        /// Timer handler that carries out requests left in MSO's static flags and clears each flag
        /// once it is handled. It also proposes the default group name on the first tick.
        /// </summary>
        public void update(object o, EventArgs sender) {
            // Topmost stays true only until the next tick, which sets it back to false.
            if (!(MSO.bringProtocolWindowToFront)) {
                this.Topmost = false;
            }
            else {
                this.Topmost = true;
                MSO.bringProtocolWindowToFront = false;
            }
            // Drops the display row whose text equals the current name of slot
            // MSO.groupIndexToBeRemoved.
            if (MSO.aGroupIsRemoved) {
                for (int i = 0; i < listBoxAddedGroups.Items.Count; i++) {
                    string temp = Convert.ToString(listBoxAddedGroups.Items[i]);
                    if (MSO.groupNames[MSO.groupIndexToBeRemoved] == temp) {
                        listBoxAddedGroups.SelectedIndex = i;
                        listBoxAddedGroups.Items.RemoveAt(i);
                        break;
                    }
                }
                MSO.aGroupIsRemoved = false;
            }
            // A reset request empties both group lists, clears the flag and closes this window.
            if (MSO.resetAndCloseGroupWindow) {

                while (listBoxAvailableGroups.Items.Count > 0) {
                    listBoxAvailableGroups.Items.RemoveAt(0);
                }

                while (listBoxAddedGroups.Items.Count > 0) {
                    listBoxAddedGroups.Items.RemoveAt(0);
                }

                MSO.resetAndCloseGroupWindow = false;
                Close();
            }

            if (MSO.groupIsTakenOutOfTheListBoxes) {
                // distructTheGroup frees the slot deleteGroup stored, whatever is selected now.
                if (distruct) {
                    distructTheGroup();
                    distruct = false;
                }
                MSO.groupIsTakenOutOfTheListBoxes = false;
            }
            if (MSO.closeProtocolWindow) {
                Close();
                MSO.closeProtocolWindow = false;
            }
            // The default name is filled in once, on the first tick after construction. With
            // every default name taken it throws; the box is then left empty.
            if (!isTheNameTextBoxFilled) {
                try { writeNamesInTheGroupNameTextBox(); } catch { }
                isTheNameTextBoxFilled = true;
            }

        }

        ~MSOprotocol() {

            GC.Collect();
        }

        /// <summary>
        /// Empties the signal-name list and both group lists; listBoxChannels is left for
        /// fillSignalNames to reset.
        /// </summary>
        private void emptyTheListBoxes() {
            while (listBoxName.Items.Count > 0) {
                listBoxName.Items.RemoveAt(0);
            }

            while (listBoxChannelsInTheGroup.Items.Count > 0) {
                listBoxChannelsInTheGroup.Items.RemoveAt(0);
            }

            while (listBoxNameInTheGroup.Items.Count > 0) {
                listBoxNameInTheGroup.Items.RemoveAt(0);
            }

        }




        /// <summary>
        /// Protocol buttons are refused while a modify is in progress, because switching would
        /// replace the loaded group's signal names.
        /// </summary>
        private void buttonSPI_Click(object sender, RoutedEventArgs e) {
            if (inEditMode) {
                MessageBox.Show("Please finish editing.", this.Title);
                return;
            }
            getSPI();

        }

        /// <summary>
        /// Resets the editors for SPI in the order every builder follows: empty the lists, load the
        /// signal names, set the code, propose a default name (ignoring the exception when none is
        /// free), refill the channels, repaint.
        /// </summary>
        private void getSPI() {
            emptyTheListBoxes();

            listBoxName.Items.Add("SS");
            listBoxName.Items.Add("SCLK");
            listBoxName.Items.Add("MOSI");
            listBoxName.Items.Add("MISO");
            typeOfProtocol = 0;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();


        }

        /// <summary>
        /// The bit count is clamped before getSetUp writes it to the box, so the quad SPI limit of
        /// 4 does not trigger the warning in textSPIBoxDecoding_TextChanged.
        /// </summary>
        private void getQuadSPI() {
            if (SPINumberOfSerialBitsToDecode > 4) {
                SPINumberOfSerialBitsToDecode = 4;
            }
            emptyTheListBoxes();

            listBoxName.Items.Add("SS");
            listBoxName.Items.Add("SCLK");
            listBoxName.Items.Add("IO3");
            listBoxName.Items.Add("IO2");
            listBoxName.Items.Add("IO1");
            listBoxName.Items.Add("IO0");
            typeOfProtocol = 1;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }


        private void buttonQuadSPI_Click(object sender, RoutedEventArgs e) {
            if (inEditMode) {
                MessageBox.Show("Please finish editing.", this.Title);
                return;
            }
            getQuadSPI();
        }


        private void getI2c() {
            emptyTheListBoxes();

            listBoxName.Items.Add("SDA");
            listBoxName.Items.Add("SCL");
            typeOfProtocol = 2;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }

        private void buttonI2C_Click(object sender, RoutedEventArgs e) {
            if (inEditMode) {
                MessageBox.Show("Please finish editing.", this.Title);
                return;
            }
            getI2c();

        }

        /// <summary>
        /// Sets code 5, for which getSetUp attaches no option panel.
        /// </summary>
        private void getRS232() {
            emptyTheListBoxes();

            listBoxName.Items.Add("SDA");
            listBoxName.Items.Add("SCL");
            typeOfProtocol = 5;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }

        private void buttonRS232_Click(object sender, RoutedEventArgs e) {
            if (inEditMode) {
                MessageBox.Show("Please finish editing.", this.Title);
                return;
            }
            getRS232();
        }

        private void getCAN() {
          emptyTheListBoxes();

          listBoxName.Items.Add("CAN_Hi");
          listBoxName.Items.Add("CAN_Lo");
          typeOfProtocol = 6;
          try { writeNamesInTheGroupNameTextBox(); } catch { }
          fillSignalNames();
          getSetUp();
        }

        /// <summary>
        /// The CAN notice is shown until MSO.canBusMessageHasBeenConveyed is set at the end, which
        /// also happens after a click refused because of edit mode.
        /// </summary>
        private void buttonCAN_Click(object sender, RoutedEventArgs e) {

          if (!(MSO.canBusMessageHasBeenConveyed)){
            MessageBox.Show("Please note that CAN data signals must be converted to a logic type acceptable by the instrument.", this.Title);
          }

            if (inEditMode) {
                MessageBox.Show("Please finish editing.", this.Title);
                
            }
            else {
                getCAN();
            }
          MSO.canBusMessageHasBeenConveyed = true;
        }



        private void get1Wire() {
          emptyTheListBoxes();

          listBoxName.Items.Add("I/O");

          typeOfProtocol = 4;
          try { writeNamesInTheGroupNameTextBox(); } catch { }
          fillSignalNames();
          getSetUp();
        }

        private void button1Wire_Click(object sender, RoutedEventArgs e) {

            if (inEditMode) {
                MessageBox.Show("Please finish editing.", this.Title);
                return;
            }
            get1Wire();
        }


        private void getSIM() {
          emptyTheListBoxes();

          listBoxName.Items.Add("I/O");

          typeOfProtocol = 3;
          try { writeNamesInTheGroupNameTextBox(); } catch { }
          fillSignalNames();
          getSetUp();
        }



        private void buttonSIm_Click(object sender, RoutedEventArgs e) {
            if (inEditMode) {
                MessageBox.Show("Please finish editing.", this.Title);
                return;
            }
            getSIM();

        }


        /// <summary>
        /// Each option handler stores one field and calls getSetUp to repaint its pair. Nothing
        /// reaches MSO until buildProtocol runs.
        /// </summary>
        private void buttonSPICSIsActiveLow_Click(object sender, RoutedEventArgs e) {
            SPIchipSelectIsActiveHigh=false;
            getSetUp();
        }
        private void buttonSPICSIsActiveHigh_Click(object sender, RoutedEventArgs e) {
            SPIchipSelectIsActiveHigh=true;
            getSetUp();
        }
        private void buttonSPIMSBIstransferedFirst_Click(object sender, RoutedEventArgs e) {
            SPIMSBIstransferedFirst=true;
            getSetUp();
        }

        private void buttonSPILSBIstransferedFirst_Click(object sender, RoutedEventArgs e) {
            SPIMSBIstransferedFirst=false;
            getSetUp();
        }

        private void buttonSPIModeIsRisingClock_Click(object sender, RoutedEventArgs e) {
            SPIModeRisingClock=true;
            getSetUp();
        }

        private void buttonSPILSBIModeIsFallingClock_Click(object sender, RoutedEventArgs e) {
            SPIModeRisingClock=false;
            getSetUp();
        }


        private void buttonSPISycnhWithCS_Click(object sender, RoutedEventArgs e) {
            SPISynchedWithEnable=true;
            getSetUp();
        }

        private void buttonSPISynchWithMarkerA_Click(object sender, RoutedEventArgs e) {
            SPISynchedWithEnable=false;
            getSetUp();
        }

        /// <summary>
        /// Keeps the chosen format in a field, so it survives the panel being detached and attached
        /// again.
        /// </summary>
        private void comboBoxSPIDecoding_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            comboBoxSPIDecodingIndex=comboBoxSPIDecoding.SelectedIndex;
            getSetUp();
        }

        private void comboBoxI2CDecoding_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            comboBoxI2CDecodingIndex=comboBoxI2CDecoding.SelectedIndex;
            getSetUp();
        }

        private void buttonI2CDecodeCommand_Click(object sender, RoutedEventArgs e) {
            decodeCommandBytes=true;
            getSetUp();
        }

        private void buttonI2CDonotDecodeCommand_Click(object sender, RoutedEventArgs e) {
            decodeCommandBytes=false;
            getSetUp();
        }

        private void buttonI2CSycnhWithI2CStart_Click(object sender, RoutedEventArgs e) {
            I2CSynckWithStart=true;
            getSetUp();
        }

        private void buttonI2CSynchWithMarkerA_Click(object sender, RoutedEventArgs e) {
            I2CSynckWithStart=false;
            getSetUp();
        }


        private void button1WireStandardRate_Click(object sender, RoutedEventArgs e) {
          IWiredDataTransferIsStandard = true;
          getSetUp();
        }

        private void button1WireOverDriveRate_Click(object sender, RoutedEventArgs e) {
          IWiredDataTransferIsStandard = false;
          getSetUp();
        }

        private void comboBox1WireDecoding_SelectionChanged(object sender, SelectionChangedEventArgs e) {
          comboBox1WireDecodingIndex = comboBox1WireDecoding.SelectedIndex;
          getSetUp();
        }

        private void button1WireMasterResetPulseSynch_Click(object sender, RoutedEventArgs e) {
          IWireIsSynchedWithFrame = true;
          getSetUp();
        }

        private void button1WireMarkerASynch_Click(object sender, RoutedEventArgs e) {
          IWireIsSynchedWithFrame = false;
          getSetUp();
        }



        private void buttonSIMDirect_Click(object sender, RoutedEventArgs e) {
            SIMConventionIsDirect=true;
            getSetUp();
        }

        private void buttonSIMInverse_Click(object sender, RoutedEventArgs e) {
            SIMConventionIsDirect=false;
            getSetUp();
        }

        private void buttonSIM1bit_Click(object sender, RoutedEventArgs e) {
            SIMGuardTimeIsOneBit=true;
            getSetUp();
        }

        private void buttonSIM2bits_Click(object sender, RoutedEventArgs e) {
            SIMGuardTimeIsOneBit=false;
            getSetUp();
        }

        private void comboBoxSIMDecoding_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            comboBoxSIMDecodingIndex=comboBoxSIMDecoding.SelectedIndex;
            getSetUp();
        }



        private void buttonSynchFrameBreak_Click(object sender, RoutedEventArgs e) {
            SIMsynchWithFrameBreak=true;
            getSetUp();
        }

        private void buttonSIMSynchMarkerA_Click(object sender, RoutedEventArgs e) {
            SIMsynchWithFrameBreak=false;
            getSetUp();
        }

        private void buttonSIMReprtParityErrorsYes_Click(object sender, RoutedEventArgs e) {
            SIMreportParityErrors=true;
            getSetUp();
        }

        private void buttonSIMReprtParityErrorsNo_Click(object sender, RoutedEventArgs e) {
            SIMreportParityErrors=false;
            getSetUp();
        }

        private void buttonCAN2A_Click(object sender, RoutedEventArgs e) {
          CAN2A = true;
          getSetUp();
        }

        private void buttonCAN2B_Click(object sender, RoutedEventArgs e) {
          CAN2A = false;
          getSetUp();
        }

        private void buttonCANMasterResetPulseSynch_Click(object sender, RoutedEventArgs e) {
          CANIsSynchedWithFrame = true;
          getSetUp();
        }

        private void buttonCANMarkerASynch_Click(object sender, RoutedEventArgs e) {
          CANIsSynchedWithFrame = false;
          getSetUp();
        }

        private void comboBoxCANDecoding_SelectionChanged(object sender, SelectionChangedEventArgs e) {
          comboBoxCANDecodingIndex = comboBoxCANDecoding.SelectedIndex;
          getSetUp();
        }


        /// <summary>
        /// Keeps the field in step with the box. Convert.ToInt16 rejects empty text, non-numbers
        /// and values beyond 32767; these beep and reset the box to 4. A negative value is made
        /// positive, and a value above 16 for SPI or above 4 for quad SPI is replaced; each rewrite
        /// re-enters this handler, which stores the new value. For example '-20' under SPI becomes
        /// '20', then '16'.
        /// </summary>
        private void textSPIBoxDecoding_TextChanged(object sender, TextChangedEventArgs e) {
            try{
                SPINumberOfSerialBitsToDecode=Convert.ToInt16(textSPIBoxDecoding.Text);
                if (SPINumberOfSerialBitsToDecode<0){
                    SPINumberOfSerialBitsToDecode=-SPINumberOfSerialBitsToDecode;
                    textSPIBoxDecoding.Text=Convert.ToString(SPINumberOfSerialBitsToDecode);
                }
                if ((SPINumberOfSerialBitsToDecode>16) && (typeOfProtocol==0) ){
                    MessageBox.Show("The maximum number of bits to decode is 16.",this.Title);
                    textSPIBoxDecoding.Text="16";
                }
                if ((SPINumberOfSerialBitsToDecode>4) && (typeOfProtocol==1) ){
                    MessageBox.Show("The maximum number of bits to decode is 4.",this.Title);
                    textSPIBoxDecoding.Text="4";
                }
            }catch{
                System.Media.SystemSounds.Beep.Play();
                textSPIBoxDecoding.Text="4";
            }
        }

        /// <summary>
        /// Same scheme as the bit count but without an upper limit; invalid text resets the box to
        /// 0.
        /// </summary>
        private void textSPIBoxDecodingStart_TextChanged(object sender, TextChangedEventArgs e) {
            try{
                SPINStartAtEdgeToDecode=Convert.ToInt16(textSPIBoxDecodingStart.Text);
                if (SPINStartAtEdgeToDecode<0){
                    SPINStartAtEdgeToDecode=-SPINStartAtEdgeToDecode;
                    textSPIBoxDecodingStart.Text=Convert.ToString(SPINStartAtEdgeToDecode);
                }
            }catch{
                System.Media.SystemSounds.Beep.Play();
                textSPIBoxDecodingStart.Text="0";
            }
        }

        private void textSPIBoxClockCyclesBetweenWords_TextChanged(object sender, TextChangedEventArgs e) {
            try{
                SPIClockEdgesBetweenWords=Convert.ToInt16(textSPIBoxClockCyclesBetweenWords.Text);
                if (SPIClockEdgesBetweenWords<0){
                    SPIClockEdgesBetweenWords=-SPIClockEdgesBetweenWords;
                    textSPIBoxClockCyclesBetweenWords.Text=Convert.ToString(SPIClockEdgesBetweenWords);
                }
            }catch{
                System.Media.SystemSounds.Beep.Play();
                textSPIBoxClockCyclesBetweenWords.Text="0";
            }
        }

        /// <summary>
        /// Int32 parse. A value below 1 is negated, and a value above 25,000,000 replaces the text
        /// with 25000000, whose re-entered handler then stores that value in SIMRate. Invalid text
        /// beeps and restores 9600.
        /// </summary>
        private void textBoxBaudRate_TextChanged(object sender, TextChangedEventArgs e) {
            try{
                SIMRate=Convert.ToInt32(textBoxBaudRate.Text);
                if (SIMRate<1){
                    SIMRate=-SIMRate;
                    textBoxBaudRate.Text=Convert.ToString(SIMRate);
                }
                if (SIMRate>25000000){
                    SIMRate=-SIMRate;
                    textBoxBaudRate.Text=Convert.ToString(25000000);
                }
            }catch{
                System.Media.SystemSounds.Beep.Play();
                textBoxBaudRate.Text="9600";
            }
        }
        private void buttonMinimize_Click(object sender, RoutedEventArgs e) {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e) {
            Close();
        }



        /// <summary>
        /// Dragging the title border moves the window. DragMove requires the left mouse button to
        /// be down, hence the check.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) {
                DragMove();
            }
        }
    }
}
