using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DorroVex
{
    public partial class logicAnalyzerProtocols : Window
    {
        private int numberOfElements;
        private int[] protocolsIndexInTheAvaiableGroupWindow;
        private int[] protocolsIndexInTheAddedGroupWindow;
        private bool editMode;
        private bool distruct;
        private int groupIndexToBeDistructed;
        private bool isTheNameTextBoxFilled = false;
        private int typeOfProtocol;
        private bool SPIchipSelectIsActiveHigh;
        private bool MSBIsTransferedFirst = true;
        private bool SPIModeRisingClock = true;
        private bool SPISynchedWithEnable = true;
        private bool I2CSynckWithStart = true;
        private bool SIMsynchWithFrameBreak = true;
        private bool SIMreportParityErrors = true;
        private bool SIMGuardTimeIsOneBit = true;
        private bool SIMConventionIsDirect = true;
        private bool IWiredDataTransferIsStandard = true;
        private bool IWireIsSynchedWithFrame = true;
        private bool CANIsSynchedWithFrame = true;
        private bool CAN2A = true;
        private bool inEditMode;
        private bool RS232LogicPolarityIsPositive;
        private bool RS232NumberOfStopBitsIs1;
        private bool RS232synchWithFrameBreak = true;
        private bool RS232FilterGlitch = true;

        private int comboBoxSPIDecodingIndex;
        private int comboBoxSIMDecodingIndex;
        private int comboBoxCANDecodingIndex;
        private int comboBox1WireDecodingIndex;
        private int comboBoxRS232DecodingIndex;
        private int comboBoxRS232ParityIndex;
        private int comboBoxI2CDecodingIndex;

        private int SPINumberOfSerialBitsToDecode = 4;
        private int SPINStartAtEdgeToDecode;
        private int SPIClockEdgesBetweenWords;


        private int SIMRate = 9600;
        private int RS232BaudRate = 9600;
        private int RS232NumberOfSerialBitsToDecode = 8;
        public static bool refLineIsNeeded;

        private bool decodeCommandBytes = true;

        /// <summary>
        /// Each protocol panel is taken out of the grid and made visible. getSetUp adds back only
        /// the panel for the current type, so at most one panel is ever in the grid.
        /// </summary>
        public logicAnalyzerProtocols()
        {
            InitializeComponent();
            // The CAN button is removed from the protocol row; the CAN handlers and panel remain
            // but can no longer be reached from it.
            stackPanelProtocolOption.Children.Remove(buttonCAN);// Version 2.0 only.
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            if (LogicAnalyzer.resetAndCloseGroupWindow == true)
            {
                while (listBoxAvailableGroups.Items.Count > 0) listBoxAvailableGroups.Items.RemoveAt(0);
                while (listBoxAddedGroups.Items.Count > 0) listBoxAddedGroups.Items.RemoveAt(0);
                LogicAnalyzer.resetAndCloseGroupWindow = false;
            }
            protocolsIndexInTheAvaiableGroupWindow = new int[LogicAnalyzer.maxNumberOfGroups];
            protocolsIndexInTheAddedGroupWindow = new int[LogicAnalyzer.maxNumberOfGroups];

            buttonDeleteSignal.Background = paint.getUtilityBrush();
            buttonAddSignal.Background = paint.getUtilityBrush();
            buttonCancel.Background = paint.getOnBrush();
            buttonClear.Background = paint.getUtilityBrush();
            buttonAddGroups.Background = paint.getUtilityBrush();
            buttonRemoveGroups.Background = paint.getUtilityBrush();
            buttonCreateGroup.Background = paint.getUtilityBrush();
            buttonModifyGroup.Background = paint.getUtilityBrush();
            buttonDeletegroup.Background = paint.getUtilityBrush();

            mainGrid.Children.Remove(stackPanelSPI);
            mainGrid.Children.Remove(stackPanelI2C);
            mainGrid.Children.Remove(stackPanel1Wire);
            mainGrid.Children.Remove(stackPanelSIM);
            mainGrid.Children.Remove(stackPanelCAN);
            mainGrid.Children.Remove(stackPanelRS232);
            stackPanelSPI.Visibility = System.Windows.Visibility.Visible;
            stackPanelI2C.Visibility = System.Windows.Visibility.Visible;
            stackPanel1Wire.Visibility = System.Windows.Visibility.Visible;
            stackPanelSIM.Visibility = System.Windows.Visibility.Visible;
            stackPanelCAN.Visibility = System.Windows.Visibility.Visible;
            stackPanelRS232.Visibility = System.Windows.Visibility.Visible;
            getSetUp();
            // Replaces the system brushes the list boxes use for their selection colours.
            listBoxChannels.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 127, 219, 20)));
            listBoxChannels.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.White);
            listBoxName.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 127, 219, 20)));
            listBoxName.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.Black);
            listBoxChannelsInTheGroup.Resources.Add(SystemColors.ControlBrushKey, new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 127, 219, 20)));
            listBoxChannelsInTheGroup.Resources.Add(SystemColors.ControlTextBrushKey, Brushes.White);
            getSPI();
            fillSignalNames();
            fillGroupNamesInTheAvailablegroupListBox();
            fillGroupNamesInTheAvddgroupListBox();
            // Removing a newly created delegate works because delegates compare equal when target
            // and method match. Without the unsubscription, the static timer would keep calling
            // update on this closed window.
            timer.refresh += new EventHandler(update);
            this.Loaded += new RoutedEventHandler((sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += (sender2, e2) =>
                    {
                        timer.refresh -= new EventHandler(update);
                        return;
                    };
                }
            });
        }
        #region  "General"

        /// <summary>
        /// Repaints every option button from the fields and swaps in the panel for typeOfProtocol.
        /// Every toggle calls it, so the fields are the only state; button colours just mirror
        /// them.
        /// </summary>
        private void getSetUp()
        {
            // The program shuts down when the instrument is reached through the DLL.
            if (InitializeTheInstrument.dll == true) Application.Current.Shutdown();// Shut down if the dll is used to communicate.

            buttonSPI.Background = paint.getOffBrush();
            buttonQuadSPI.Background = paint.getOffBrush();
            buttonI2C.Background = paint.getOffBrush();
            buttonSIm.Background = paint.getOffBrush();
            button1Wire.Background = paint.getOffBrush();
            buttonCAN.Background = paint.getOffBrush();
            buttonRS232.Background = paint.getOffBrush();

            // Selects the first channel and the first signal so the add button has a pairing
            // ready.
            listBoxChannels.SelectedIndex = 0;
            listBoxName.SelectedIndex = 0;

            switch (typeOfProtocol)
            {
                // Types 7, 8 and unknown codes leave every panel out of the grid.
                default:
                    // none
                    break;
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
                    // remove all panels
                    mainGrid.Children.Remove(stackPanelSPI);
                    mainGrid.Children.Remove(stackPanelI2C);
                    mainGrid.Children.Remove(stackPanel1Wire);
                    mainGrid.Children.Remove(stackPanelSIM);
                    mainGrid.Children.Remove(stackPanelCAN);
                    mainGrid.Children.Remove(stackPanelRS232);
                    // add the needed one.
                    mainGrid.Children.Add(stackPanelI2C);
                    if (decodeCommandBytes == true)
                    {
                        buttonI2CDecodeCommand.Background = paint.getOnBrush();
                        buttonI2CDonotDecodeCommand.Background = paint.getOffBrush();
                    }
                    else
                    {
                        buttonI2CDecodeCommand.Background = paint.getOffBrush();
                        buttonI2CDonotDecodeCommand.Background = paint.getOnBrush();
                    }
                    if (I2CSynckWithStart == true)
                    {
                        buttonI2CSycnhWithI2CStart.Background = paint.getOnBrush();
                        buttonI2CSynchWithMarkerA.Background = paint.getOffBrush();
                    }
                    else
                    {
                        buttonI2CSycnhWithI2CStart.Background = paint.getOffBrush();
                        buttonI2CSynchWithMarkerA.Background = paint.getOnBrush();
                    }
                    comboBoxI2CDecoding.SelectedIndex = comboBoxI2CDecodingIndex;
                    break;

                case 3:
                    buttonSIm.Background = paint.getOnBrush();
                    // remove all panels
                    mainGrid.Children.Remove(stackPanelSPI);
                    mainGrid.Children.Remove(stackPanelI2C);
                    mainGrid.Children.Remove(stackPanel1Wire);
                    mainGrid.Children.Remove(stackPanelSIM);
                    mainGrid.Children.Remove(stackPanelCAN);
                    mainGrid.Children.Remove(stackPanelRS232);
                    // add the needed one.
                    mainGrid.Children.Add(stackPanelSIM);
                    textBoxBaudRate.Text = Convert.ToString(SIMRate);
                    if (SIMConventionIsDirect == true)
                    {
                        buttonSIMDirect.Background = paint.getOnBrush();
                        buttonSIMInverse.Background = paint.getOffBrush();
                    }
                    else
                    {
                        buttonSIMDirect.Background = paint.getOffBrush();
                        buttonSIMInverse.Background = paint.getOnBrush();
                    }
                    if (SIMGuardTimeIsOneBit == true)
                    {
                        buttonSIM1bit.Background = paint.getOnBrush();
                        buttonSIM2bits.Background = paint.getOffBrush();
                    }
                    else
                    {
                        buttonSIM1bit.Background = paint.getOffBrush();
                        buttonSIM2bits.Background = paint.getOnBrush();
                    }
                    if (SIMreportParityErrors == true)
                    {
                        buttonSIMReprtParityErrorsYes.Background = paint.getOnBrush();
                        buttonSIMReprtParityErrorsNo.Background = paint.getOffBrush();
                    }
                    else
                    {
                        buttonSIMReprtParityErrorsYes.Background = paint.getOffBrush();
                        buttonSIMReprtParityErrorsNo.Background = paint.getOnBrush();
                    }
                    if (SIMsynchWithFrameBreak == true)
                    {
                        buttonSynchFrameBreak.Background = paint.getOnBrush();
                        buttonSIMSynchMarkerA.Background = paint.getOffBrush();
                    }
                    else
                    {
                        buttonSynchFrameBreak.Background = paint.getOffBrush();
                        buttonSIMSynchMarkerA.Background = paint.getOnBrush();
                    }
                    comboBoxSIMDecoding.SelectedIndex = comboBoxSIMDecodingIndex;
                    break;

                case 4:
                    button1Wire.Background = paint.getOnBrush();
                    // remove all panels
                    mainGrid.Children.Remove(stackPanelSPI);
                    mainGrid.Children.Remove(stackPanelI2C);
                    mainGrid.Children.Remove(stackPanel1Wire);
                    mainGrid.Children.Remove(stackPanelSIM);
                    mainGrid.Children.Remove(stackPanelCAN);
                    mainGrid.Children.Remove(stackPanelRS232);
                    // add the needed one.
                    mainGrid.Children.Add(stackPanel1Wire);
                    if (IWiredDataTransferIsStandard == true)
                    {
                        button1WireStandardRate.Background = paint.getOnBrush();
                        button1WireOverDriveRate.Background = paint.getOffBrush();
                    }
                    else
                    {
                        button1WireStandardRate.Background = paint.getOffBrush();
                        button1WireOverDriveRate.Background = paint.getOnBrush();
                    }
                    if (IWireIsSynchedWithFrame == true)
                    {
                        button1WireMasterResetPulseSynch.Background = paint.getOnBrush();
                        button1WireMarkerASynch.Background = paint.getOffBrush();
                    }
                    else
                    {
                        button1WireMasterResetPulseSynch.Background = paint.getOffBrush();
                        button1WireMarkerASynch.Background = paint.getOnBrush();
                    }
                    comboBox1WireDecoding.SelectedIndex = comboBox1WireDecodingIndex;
                    break;
                case 5:
                    // remove all panels
                    mainGrid.Children.Remove(stackPanelSPI);
                    mainGrid.Children.Remove(stackPanelI2C);
                    mainGrid.Children.Remove(stackPanel1Wire);
                    mainGrid.Children.Remove(stackPanelSIM);
                    mainGrid.Children.Remove(stackPanelCAN);
                    mainGrid.Children.Remove(stackPanelRS232);
                    // add the needed one.
                    mainGrid.Children.Add(stackPanelRS232);

                    buttonRS232.Background = paint.getOnBrush();
                    textBoxBaudRateRS232.Text = Convert.ToString(RS232BaudRate);
                    textBoxNumberOfDataBitsRS232.Text = Convert.ToString(RS232NumberOfSerialBitsToDecode);
                    if (RS232FilterGlitch == true) buttonUseGlitchFilter.Background = paint.getOnBrush();
                    else buttonUseGlitchFilter.Background = paint.getOffBrush();
                    if (RS232LogicPolarityIsPositive == true)
                    {
                        buttonRS232Positive.Background = paint.getOnBrush();
                        buttonRS232Negative.Background = paint.getOffBrush();
                    }
                    else
                    {
                        buttonRS232Positive.Background = paint.getOffBrush();
                        buttonRS232Negative.Background = paint.getOnBrush();
                    }
                    if (MSBIsTransferedFirst == true)
                    {
                        buttonRS232MSBIstransferedFirst.Background = paint.getOnBrush();
                        buttonRS232LSBIstransferedFirst.Background = paint.getOffBrush();
                    }
                    else
                    {
                        buttonRS232MSBIstransferedFirst.Background = paint.getOffBrush();
                        buttonRS232LSBIstransferedFirst.Background = paint.getOnBrush();
                    }
                    if (RS232NumberOfStopBitsIs1 == true)
                    {
                        buttonRS232NumberStopBitsIs1.Background = paint.getOnBrush();
                        buttonRS232NumberStopBitsIs2.Background = paint.getOffBrush();
                    }
                    else
                    {
                        buttonRS232NumberStopBitsIs1.Background = paint.getOffBrush();
                        buttonRS232NumberStopBitsIs2.Background = paint.getOnBrush();
                    }
                    if (RS232synchWithFrameBreak == true)
                    {
                        buttonRS232FrameBreakSynch.Background = paint.getOnBrush();
                        buttonRS232MarkerASynch.Background = paint.getOffBrush();
                    }
                    else
                    {
                        buttonRS232FrameBreakSynch.Background = paint.getOffBrush();
                        buttonRS232MarkerASynch.Background = paint.getOnBrush();
                    }
                    comboBoxRS232Decoding.SelectedIndex = comboBoxRS232DecodingIndex;
                    comboBoxRS232Parity.SelectedIndex = comboBoxRS232ParityIndex;
                    break;
                case 6:
                    buttonCAN.Background = paint.getOnBrush();
                    // remove all panels
                    mainGrid.Children.Remove(stackPanelSPI);
                    mainGrid.Children.Remove(stackPanelI2C);
                    mainGrid.Children.Remove(stackPanelSIM);
                    mainGrid.Children.Remove(stackPanel1Wire);
                    mainGrid.Children.Remove(stackPanelCAN);
                    mainGrid.Children.Remove(stackPanelRS232);
                    // add the needed one.
                    mainGrid.Children.Add(stackPanelCAN);
                    if (CAN2A == true)
                    {
                        buttonCAN2A.Background = paint.getOnBrush();
                        buttonCAN2B.Background = paint.getOffBrush();
                    }
                    else
                    {
                        buttonCAN2B.Background = paint.getOnBrush();
                        buttonCAN2A.Background = paint.getOffBrush();
                    }
                    if (CANIsSynchedWithFrame == true)
                    {
                        buttonCANMasterResetPulseSynch.Background = paint.getOnBrush();
                        buttonCANMarkerASynch.Background = paint.getOffBrush();
                    }
                    else
                    {
                        buttonCANMasterResetPulseSynch.Background = paint.getOffBrush();
                        buttonCANMarkerASynch.Background = paint.getOnBrush();
                    }
                    comboBoxCANDecoding.SelectedIndex = comboBoxCANDecodingIndex;
                    break;
                case 7:
                    // none
                    break;
                case 8:
                    // none
                    break;
            }
        }

        /// <summary>
        /// Shared by SPI and Quad SPI; they use the same panel and fields.
        /// </summary>
        private void getForSPI()
        {
            // remove all panels
            mainGrid.Children.Remove(stackPanelSPI);
            mainGrid.Children.Remove(stackPanelI2C);
            mainGrid.Children.Remove(stackPanel1Wire);
            mainGrid.Children.Remove(stackPanelSIM);
            mainGrid.Children.Remove(stackPanelCAN);
            mainGrid.Children.Remove(stackPanelRS232);
            // add the needed one
            mainGrid.Children.Add(stackPanelSPI);
            if (SPIchipSelectIsActiveHigh == true)
            {
                buttonSPICSIsActiveLow.Background = paint.getOffBrush();
                buttonSPICSIsActiveHigh.Background = paint.getOnBrush();
            }
            else
            {
                buttonSPICSIsActiveLow.Background = paint.getOnBrush();
                buttonSPICSIsActiveHigh.Background = paint.getOffBrush();
            }
            if (MSBIsTransferedFirst == true)
            {
                buttonSPIMSBIstransferedFirst.Background = paint.getOnBrush();
                buttonSPILSBIstransferedFirst.Background = paint.getOffBrush();
            }
            else
            {
                buttonSPIMSBIstransferedFirst.Background = paint.getOffBrush();
                buttonSPILSBIstransferedFirst.Background = paint.getOnBrush();
            }
            if (SPIModeRisingClock == true)
            {
                buttonSPIModeIsRisingClock.Background = paint.getOnBrush();
                buttonSPILSBIModeIsFallingClock.Background = paint.getOffBrush();
            }
            else
            {
                buttonSPIModeIsRisingClock.Background = paint.getOffBrush();
                buttonSPILSBIModeIsFallingClock.Background = paint.getOnBrush();
            }
            if (SPISynchedWithEnable == true)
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
            textSPIBoxDecoding.Text = Convert.ToString(SPINumberOfSerialBitsToDecode);
            textSPIBoxDecodingStart.Text = Convert.ToString(SPINStartAtEdgeToDecode);
            textSPIBoxClockCyclesBetweenWords.Text = Convert.ToString(SPIClockEdgesBetweenWords);
        }

        private void writeNamesInTheGroupNameTextBox()
        {
            int k = 0;
            while (k < LogicAnalyzer.maxNumberOfGroups)
            {
                for (int j = 0; j < LogicAnalyzer.maxNumberOfGroups; j++)
                {
                    // Only the last four characters are compared. A default name counts as taken
                    // when any group name ends with the same four characters, even if that group
                    // has a different prefix.
                    string groupNameEnd = LogicAnalyzer.groupNames[j].Substring(Math.Max(0, LogicAnalyzer.groupNames[j].Length - 4));
                    string defaultGroupNameEnd = LogicAnalyzer.defaultGroupNames[k].Substring(Math.Max(0, LogicAnalyzer.defaultGroupNames[k].Length - 4));
                    if (defaultGroupNameEnd == groupNameEnd)
                    {
                        // On a match, k moves to the next default name and j restarts at -1, so
                        // the loop increments it to 0 and rescans every group name. k ends at the
                        // first default name whose tail no group uses. If the tails of
                        // defaultGroupNames[0] and [1] are both in use, k ends at 2.
                        j = -1;
                        k++;
                    }
                }

                // The outer while runs only once; the inner for loop does all the advancing of k.
                break;
            }
            // Codes 7, 8 and any other value keep this prefix with no underscore.
            string d = "SPI";
            switch (typeOfProtocol)
            {
                case 0:
                    d = "SPI_";
                    break;
                case 1:
                    d = "QSPI_";
                    break;
                case 2:
                    d = "I2C_";
                    break;
                case 3:
                    d = "SIM_";
                    break;
                case 4:
                    d = "1Wire_";
                    break;
                case 5:
                    d = "RS232_";
                    break;
                case 6:
                    d = "CAN_";
                    break;
                case 7:
                    break;
                case 8:
                    break;
            }
            // When every default name is taken, k runs past the end and the indexing throws;
            // getGroupName catches that and reports that the group limit is reached; the protocol
            // switches (getSPI and its siblings, getSPI also from the constructor) catch it and
            // leave the box as it is.
            textBoxGroupName.Text = d + LogicAnalyzer.defaultGroupNames[k];
        }
        #endregion
        #region  "Buttons"

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            saveAndClose();
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            saveAndClose();
        }
        /// <summary>
        /// Builds the pending group only when the name is non-empty, not already a group name, and
        /// at least one channel is assigned; the group goes into the first unbuilt slot. Closing
        /// raises Closed, which calls this again, but by then the name is in groupNames, so the
        /// group is not built twice.
        /// </summary>
        private void saveAndClose()
        {
            bool noNameFound = false;
            try
            {
                string name = textBoxGroupName.Text;
                if (name == "") noNameFound = true;
                for (int j = 0; j < LogicAnalyzer.maxNumberOfGroups; j++)
                {
                    if (name == LogicAnalyzer.groupNames[j])
                    {
                        noNameFound = true;
                        break;
                    }
                }
                if (listBoxChannelsInTheGroup.Items.Count < 1) noNameFound = true;
                if (noNameFound == false)
                {
                    int i = 0;
                    for (i = 0; i < LogicAnalyzer.maxNumberOfGroups; i++)
                    {
                        if (LogicAnalyzer.isTheGroupBuilt[i] == false) break;
                    }
                    int index = i;
                    buildProtocol(name, index);
                    editMode = false;
                }
            }
            catch (Exception)
            {
                LogicAnalyzer.protocolWindowIsAdded = false;
                this.Close();
            }
            LogicAnalyzer.protocolWindowIsAdded = false;
            this.Close();
        }

        /// <summary>
        /// Walks the visual tree depth-first and returns the first element whose exact runtime type
        /// matches; subclasses do not count. ApplyTemplate is called so that templated children
        /// such as the ScrollViewer exist before searching.
        /// </summary>
        public System.Windows.Media.Visual GetDescendantByType(System.Windows.Media.Visual element, Type type)
        {
            if (element == null) return null;
            if (element.GetType() == type) return element;
            Visual foundElement = null;
            if (element is FrameworkElement) (element as FrameworkElement).ApplyTemplate();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null) break;
            }
            return foundElement;
        }

        private void buttonAddSignal_Click(object sender, RoutedEventArgs e)
        {
            if (listBoxName.Items.Count > 0)
            {
                if (listBoxName.SelectedIndex < 0)
                {
                    MessageBox.Show("Please select a signal.", Title);
                }
                else if (listBoxChannels.SelectedIndex < 0)
                {
                    MessageBox.Show("Please select a channel.", Title);
                }
                else
                {

                    listBoxNameInTheGroup.Items.Add(listBoxName.SelectedItem);
                    listBoxChannelsInTheGroup.Items.Add(listBoxChannels.SelectedItem);

                    // The channel index is saved before the name is removed, then restored, so the
                    // channel removed is the one that was just added to the group.
                    int k = listBoxChannels.SelectedIndex;
                    listBoxName.Items.Remove(listBoxName.SelectedItem);
                    // Arrangement to make x axis stay where the user left it.
                    listBoxChannels.SelectedIndex = k;
                    //******************** Remove for Selected IndexChanged to act as it should.
                    listBoxChannels.Items.Remove(listBoxChannels.SelectedItem);
                }
            }
            // Resets to the first remaining signal so the next add has a selection; with an empty
            // list this gives -1.
            listBoxName.SelectedIndex = 0;
        }


        private void buttonDeleteSignal_Click(object sender, RoutedEventArgs e)
        {
            if (listBoxChannelsInTheGroup.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a signal.", Title);
            }
            else
            {
                // Channel labels are turned back into numbers so the channel can be put back in
                // ascending order.
                string str2 = Convert.ToString(listBoxChannelsInTheGroup.SelectedItem).Replace("CH", "");
                int a = listBoxChannels.Items.Count;
                int w = int.Parse(str2.ToString());
                int f = 0;
                // The channel is inserted before the first channel with a larger number, or
                // appended when none is larger. Returning CH3 to [CH1, CH2, CH5] inserts it at
                // index 2.
                for (int i = 0; i <= listBoxChannels.Items.Count - 1; i++)
                {
                    string str1 = Convert.ToString(listBoxChannels.Items[i]).Replace("CH", "");
                    f = int.Parse(str1.ToString());
                    if (f > w)
                    {
                        a = i;
                        break;
                    }
                }
                // The signal name is appended at the end, not returned to its original position.
                listBoxName.Items.Add(listBoxNameInTheGroup.SelectedItem);
                listBoxChannels.Items.Insert(a, listBoxChannelsInTheGroup.SelectedItem);
                // Arrangement to make x axis stay where the user left it.
                int z = listBoxChannelsInTheGroup.SelectedIndex;
                //******************** Remove for Selected IndexChanged to act as it should.
                listBoxNameInTheGroup.Items.Remove(listBoxNameInTheGroup.SelectedItem);
                listBoxChannelsInTheGroup.SelectedIndex = z;
                listBoxChannelsInTheGroup.Items.Remove(listBoxChannelsInTheGroup.SelectedItem);
            }
        }
        /// <summary>
        /// Channel items are named "CHn" with n counted from 1. "CH5" gives k = 4, which becomes
        /// the element at position i. The signal name is stored under the channel index, not the
        /// position.
        /// </summary>
        private void getTheChannelsInTheGroup(int groupNumber)
        {
            numberOfElements = listBoxChannelsInTheGroup.Items.Count;
            int k = 0;
            for (int i = 0; i < numberOfElements; i++)
            {
                string str1;
                str1 = Convert.ToString(listBoxChannelsInTheGroup.Items.GetItemAt(i)).Replace("CH", "");
                string str2 = listBoxNameInTheGroup.Items[i].ToString();
                k = int.Parse(str1.ToString()) - 1;
                LogicAnalyzer.groups[groupNumber, i] = k;
                LogicAnalyzer.protocol[groupNumber, k] = str2;
            }
            // For RS232 this stores the last element's channel as a 1-based number. With the
            // single RX signal, CH3 gives 3.
            if (typeOfProtocol == 5) LogicAnalyzer.RS232ChIndexInProtocol[groupNumber] = k + 1;
        }

        private void fillSignalNames()
        {
            while (listBoxChannels.Items.Count > 0)
            {
                listBoxChannels.Items.RemoveAt(0);
            }
            int y = 0;
            if (LogicAnalyzer.highSpeedMode == true)
            {
                y = 8;// The first 8 signals only.
            }
            for (int i = y; i <= LogicAnalyzer.maxNumberOfGroups - 1; i++)
            {
                listBoxChannels.Items.Add(LogicAnalyzer.channelNames[i]);
            }
        }
        private void clearSelection()
        {
            for (int i = 0; i < LogicAnalyzer.maxNumberOfGroups; i++)
            {
                listBoxChannelsInTheGroup.Items.RemoveAt(i);
                listBoxNameInTheGroup.Items.RemoveAt(i);
            }
        }

        private void fillGroupNamesInTheAvailablegroupListBox()
        {
            for (int i = 0; i < LogicAnalyzer.maxNumberOfGroups; i++)
            {
                if (LogicAnalyzer.isTheGroupBuilt[i] == true && LogicAnalyzer.isTheGroupAProtocol[i] == true) listBoxAvailableGroups.Items.Add(LogicAnalyzer.groupNames[i]);
            }
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
        }
        private void fillGroupNamesInTheAvddgroupListBox()
        {

            for (int i = 0; i < LogicAnalyzer.maxNumberOfGroups; i++)
            {
                if (LogicAnalyzer.isTheGroupDisPlayed[i] == true && LogicAnalyzer.isTheGroupAProtocol[i] == true) listBoxAddedGroups.Items.Add(LogicAnalyzer.groupNames[i]);
            }
            getTheIndexOfTheGroupsInTheAddedGroupListBox();
        }
        // Synchronizes the scrolling position of the two boxes with channels.
        private void listBoxNameInTheGroup_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewerTL = GetDescendantByType(listBoxNameInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer scrollViewerNL = GetDescendantByType(listBoxChannelsInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewerNL.ScrollToVerticalOffset(scrollViewerTL.VerticalOffset);
        }
        private void listBoxChannelsInTheGroup_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewerNL = GetDescendantByType(listBoxChannelsInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer scrollViewerTL = GetDescendantByType(listBoxNameInTheGroup, typeof(ScrollViewer)) as ScrollViewer;
            scrollViewerTL.ScrollToVerticalOffset(scrollViewerNL.VerticalOffset);
        }

        /// <summary>
        /// Keeps a signal and its channel selected as a pair. Setting an index that is already
        /// selected raises no further change.
        /// </summary>
        private void listBoxChannelsInTheGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxNameInTheGroup.SelectedIndex = listBoxChannelsInTheGroup.SelectedIndex;
        }
        private void listBoxNameInTheGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listBoxChannelsInTheGroup.SelectedIndex = listBoxNameInTheGroup.SelectedIndex;
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            clear();
            getTheRightprotocol(typeOfProtocol);
        }
        private void clear()
        {
            fillSignalNames();
            while (listBoxChannelsInTheGroup.Items.Count > 0) listBoxChannelsInTheGroup.Items.RemoveAt(0);
            while (listBoxNameInTheGroup.Items.Count > 0) listBoxNameInTheGroup.Items.RemoveAt(0);
        }


        private void getGroupName()
        {
            try
            {
                string name = textBoxGroupName.Text;
                if (name == "")
                {
                    MessageBox.Show("This protocol does not have a name. Please enter a valid name.", Title);
                }
                else
                {
                    // A protocol name may not repeat a group name or a modified channel name.
                    bool isTheNameUsed = false;// Protocol cannot use the same name of.
                    for (int h = 0; h < LogicAnalyzer.maxNumberOfGroups; h++)
                        if (name == LogicAnalyzer.groupNames[h])
                        {
                            isTheNameUsed = true;
                            break;
                        }

                    for (int h = 0; h < LogicAnalyzer.modifiedChannelNames.Length; h++)
                     if (name == LogicAnalyzer.modifiedChannelNames[h])
                    {
                      isTheNameUsed = true;
                        break;
                    }
                     if (isTheNameUsed == false)
                     {
                         if (listBoxChannelsInTheGroup.Items.Count > 0)
                         {
                             int index = 0;
                             int i = 0;
                             for (i = 0; i < LogicAnalyzer.maxNumberOfGroups; i++)
                             {
                                 if (LogicAnalyzer.isTheGroupBuilt[i] == false) break;
                             }
                             index = i;
                             // The group goes into the first slot with isTheGroupBuilt false;
                             // create has already checked that such a slot exists.
                             buildProtocol(name, index);
                             listBoxAvailableGroups.Items.Add(LogicAnalyzer.groupNames[index]);
                             // A group synchronized with Marker A instead of its own frame signal
                             // sets refLineIsNeeded.
                             if (LogicAnalyzer.isProtocolSynchedWithEnable[index] == false) refLineIsNeeded = true;
                             getTheIndexOfTheGroupsInTheAvailableGroupListBox();
                             // Resets the signal list for the same protocol type so the next group
                             // can be entered right away.
                             getTheRightprotocol(typeOfProtocol);
                             try
                             {
                                 writeNamesInTheGroupNameTextBox();
                             }
                             catch
                             {
                                 MessageBox.Show("You have reached the maximum number of groups.", Title);
                                 textBoxGroupName.Text = "";
                             }
                             clear();
                             editMode = false;
                         }
                         else
                         {
                             MessageBox.Show("There are no elements in the protocol.", Title);
                         }
                     }
                     else
                     {
                         MessageBox.Show("The name '" + name + "' is used for another protocol. Please enter a different name.", Title);
                     }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter a valid name.", Title);
            }

        }
        /// <summary>
        /// All format flags are cleared first, so at most one is set by the switch below. A
        /// decoding index of -1 (no combo selection) leaves them all false.
        /// </summary>
        private void buildProtocol(string name, int index)
        {
            int y = 0;
            // Make all displaying options as not displayed first.
            LogicAnalyzer.isGroupDisplayedInHexFormat[index] = false;
            LogicAnalyzer.isGroupDisplayedInBinaryFormat[index] = false;
            LogicAnalyzer.isGroupDisplayedInDecimalFormat[index] = false;
            LogicAnalyzer.isGroupDisplayedIn2sComplementFormat[index] = false;
            LogicAnalyzer.isGroupDisplayedInASCIIFormat[index] = false;
            LogicAnalyzer.isGroupDisplayedInAnalogFormat[index] = false;

            LogicAnalyzer.isGroupDisplayedInHTMLFormat[index] = false;
            LogicAnalyzer.isGroupDisplayedInOctalFormat[index] = false;
            // build the group.
            getTheChannelsInTheGroup(index);
            LogicAnalyzer.groupNames[index] = name;
            LogicAnalyzer.isTheGroupBuilt[index] = true;
            //is it aprotocol?
            LogicAnalyzer.isTheGroupAProtocol[index] = true;

            LogicAnalyzer.protocolCode[index] = typeOfProtocol;
            // SPI or QspI
            if ((typeOfProtocol == 0) || (typeOfProtocol == 1))
            {
                LogicAnalyzer.isSPIChipSelectActiveHigh[index] = SPIchipSelectIsActiveHigh;
                LogicAnalyzer.isMSBTranferedFirst[index] = MSBIsTransferedFirst;
                LogicAnalyzer.isSPIModeRisingClock[index] = SPIModeRisingClock;
                LogicAnalyzer.isProtocolSynchedWithEnable[index] = SPISynchedWithEnable;
                // A failed parse leaves the slot's previous value in place.
                try
                {
                    LogicAnalyzer.numberOfBitsToDecode[index] = int.Parse(textSPIBoxDecoding.Text);
                }
                catch
                {
                    // No need to do anything because this condition has been taken care off in the text changed event.
                }
                try
                {
                    LogicAnalyzer.SPIStartAtClockEdgeToDecode[index] = int.Parse(textSPIBoxDecodingStart.Text);
                }
                catch
                {
                    // No need to do anything because this condition has been taken care off in the text changed event.
                }
                try
                {
                    LogicAnalyzer.SPIClockCyclesBetweenWords[index] = int.Parse(textSPIBoxClockCyclesBetweenWords.Text);
                }
                catch
                {
                    // No need to do anything because this condition has been taken care off in the text changed event.
                }
                y = comboBoxSPIDecodingIndex;
            }
            // I2c
            if (typeOfProtocol == 2)
            {
                LogicAnalyzer.I2CdecodeCommandBytes[index] = decodeCommandBytes;
                LogicAnalyzer.isProtocolSynchedWithEnable[index] = I2CSynckWithStart;
                y = comboBoxI2CDecodingIndex;
            }
            // SIM
            if (typeOfProtocol == 3)
            {
                LogicAnalyzer.SIMReportParityErrors[index] = SIMreportParityErrors;
                LogicAnalyzer.SIMGuardTimeIsOneBit[index] = SIMGuardTimeIsOneBit;
                LogicAnalyzer.SIMConventionIsDirect[index] = SIMConventionIsDirect;
                LogicAnalyzer.baudRate[index] = int.Parse(textBoxBaudRate.Text);
                LogicAnalyzer.isProtocolSynchedWithEnable[index] = SIMsynchWithFrameBreak;
                y = comboBoxSIMDecodingIndex;
            }
            // 1Wire
            if (typeOfProtocol == 4)
            {
                LogicAnalyzer.isProtocolSynchedWithEnable[index] = IWireIsSynchedWithFrame;
                LogicAnalyzer.oneWireDataTransferRateIsStandard[index] = IWiredDataTransferIsStandard;
                y = comboBox1WireDecodingIndex;
            }
            // RS232
            if (typeOfProtocol == 5)
            {
                LogicAnalyzer.IsRS232LogicPolarityIsPositive[index] = RS232LogicPolarityIsPositive;
                LogicAnalyzer.isMSBTranferedFirst[index] = MSBIsTransferedFirst;
                LogicAnalyzer.isRS232NumberOfStopBitsIs1[index] = RS232NumberOfStopBitsIs1;
                LogicAnalyzer.isRS232GlitchFiltered[index] = RS232FilterGlitch;
                LogicAnalyzer.isProtocolSynchedWithEnable[index] = RS232synchWithFrameBreak;
                LogicAnalyzer.baudRate[index] = int.Parse(textBoxBaudRateRS232.Text);
                LogicAnalyzer.numberOfBitsToDecode[index] = int.Parse(textBoxNumberOfDataBitsRS232.Text);
                LogicAnalyzer.RS232ParityIndex[index] = comboBoxRS232ParityIndex;
                y = comboBoxRS232DecodingIndex;
            }
            // Version 2.0 Only
            if (typeOfProtocol == 6)
            {
                LogicAnalyzer.isProtocolSynchedWithEnable[index] = CANIsSynchedWithFrame;
                LogicAnalyzer.isProtocolCAN2A[index] = CAN2A;
                y = comboBoxCANDecodingIndex;
            }

            switch (y)
            {
                case 0: LogicAnalyzer.isGroupDisplayedInHexFormat[index] = true;
                    break;
                case 1: LogicAnalyzer.isGroupDisplayedInBinaryFormat[index] = true;
                    break;
                case 2: LogicAnalyzer.isGroupDisplayedInDecimalFormat[index] = true;
                    break;
                case 3: LogicAnalyzer.isGroupDisplayedIn2sComplementFormat[index] = true;
                    break;
                case 4: LogicAnalyzer.isGroupDisplayedInASCIIFormat[index] = true;
                    break;
                case 5: LogicAnalyzer.isGroupDisplayedInHTMLFormat[index] = true;
                    break;
                case 6: LogicAnalyzer.isGroupDisplayedInOctalFormat[index] = true;
                    break;
            }
            // The counter is compared with maxNumberOfGroups in create; distructTheGroup
            // decrements it.
            LogicAnalyzer.numberOfBuiltGroups++;
            LogicAnalyzer.numberOfelementsInTheGroup[index] = numberOfElements;
        }

        private void distructTheGroup()
        {
            // The slot is the one deleteGroup stored.
            int indexInAllProtocols = groupIndexToBeDistructed;
            listBoxAvailableGroups.Items.Remove(LogicAnalyzer.groupNames[indexInAllProtocols]);
            LogicAnalyzer.numberOfelementsInTheGroup[indexInAllProtocols] = 0;
            LogicAnalyzer.groupNames[indexInAllProtocols] = "";
            LogicAnalyzer.isTheGroupBuilt[indexInAllProtocols] = false;
            LogicAnalyzer.isTheGroupAProtocol[indexInAllProtocols] = false;
            LogicAnalyzer.protocolCode[indexInAllProtocols] = 0;//none
            // These reset values match the field initializers of this window, so a freed slot
            // looks like a fresh one.
            LogicAnalyzer.isSPIChipSelectActiveHigh[indexInAllProtocols] = false;
            LogicAnalyzer.isMSBTranferedFirst[indexInAllProtocols] = true;
            LogicAnalyzer.isSPIModeRisingClock[indexInAllProtocols] = true;
            LogicAnalyzer.isProtocolSynchedWithEnable[indexInAllProtocols] = true;
            LogicAnalyzer.isGroupDisplayedInHexFormat[indexInAllProtocols] = false;
            LogicAnalyzer.isGroupDisplayedInDecimalFormat[indexInAllProtocols] = false;
            LogicAnalyzer.isGroupDisplayedIn2sComplementFormat[indexInAllProtocols] = false;
            LogicAnalyzer.isGroupDisplayedInASCIIFormat[indexInAllProtocols] = false;
            LogicAnalyzer.isGroupDisplayedInOctalFormat[indexInAllProtocols] = false;
            LogicAnalyzer.isGroupDisplayedInHTMLFormat[indexInAllProtocols] = false;
            LogicAnalyzer.isGroupDisplayedInBinaryFormat[indexInAllProtocols] = true;
            LogicAnalyzer.isMsbMsb[indexInAllProtocols] = true;
            LogicAnalyzer.numberOfBitsToDecode[indexInAllProtocols] = 4;
            LogicAnalyzer.SPIStartAtClockEdgeToDecode[indexInAllProtocols] = 0;
            LogicAnalyzer.SPIClockCyclesBetweenWords[indexInAllProtocols] = 0;
            LogicAnalyzer.I2CdecodeCommandBytes[indexInAllProtocols] = true;
            LogicAnalyzer.SIMReportParityErrors[indexInAllProtocols] = true;
            LogicAnalyzer.SIMGuardTimeIsOneBit[indexInAllProtocols] = true;
            LogicAnalyzer.SIMConventionIsDirect[indexInAllProtocols] = true;
            LogicAnalyzer.baudRate[indexInAllProtocols] = 9600;
            LogicAnalyzer.IsRS232LogicPolarityIsPositive[indexInAllProtocols] = false;
            LogicAnalyzer.isRS232NumberOfStopBitsIs1[indexInAllProtocols] = false;
            LogicAnalyzer.isRS232GlitchFiltered[indexInAllProtocols] = true;
            LogicAnalyzer.RS232ParityIndex[indexInAllProtocols] = 0;
            LogicAnalyzer.RS232ChIndexInProtocol[indexInAllProtocols] = 0;
            LogicAnalyzer.oneWireDataTransferRateIsStandard[indexInAllProtocols] = true;
            LogicAnalyzer.isProtocolCAN2A[indexInAllProtocols] = true;// Version 2.0
            LogicAnalyzer.numberOfBuiltGroups--;
            // Both arrays are indexed by channel for this group, so every channel is cleared, not
            // just numberOfelementsInTheGroup entries.
            for (int j = 0; j < LogicAnalyzer.maxNumberOfChannels; j++)
            {
                LogicAnalyzer.protocol[indexInAllProtocols, j] = "";
                LogicAnalyzer.groups[indexInAllProtocols, j] = 0;// 0 is none.
            }
        }

        /// <summary>
        /// Maps each list position to its slot in the LogicAnalyzer arrays by name; this depends on
        /// group names being unique, which getGroupName enforces.
        /// </summary>
        private void getTheIndexOfTheGroupsInTheAvailableGroupListBox()
        {
            // get the index of the items in the available group
            for (int j = 0; j < listBoxAvailableGroups.Items.Count; j++)
            {
                for (int i = 0; i < LogicAnalyzer.maxNumberOfGroups; i++)
                {
                    if (Convert.ToString(listBoxAvailableGroups.Items[j]) == LogicAnalyzer.groupNames[i])
                    {
                        // put in the right index of the list box for the distract method
                        protocolsIndexInTheAvaiableGroupWindow[j] = i;
                        break;
                    }
                }
            }
        }
        private void getTheIndexOfTheGroupsInTheAddedGroupListBox()
        {
            // get the index of the items in the added group
            for (int j = 0; j < listBoxAddedGroups.Items.Count; j++)
            {
                for (int i = 0; i < LogicAnalyzer.maxNumberOfGroups; i++)
                {
                    if (Convert.ToString(listBoxAddedGroups.Items[j]) == LogicAnalyzer.groupNames[i])
                    {
                        // put in the right index of the list box for the distract method
                        protocolsIndexInTheAddedGroupWindow[j] = i;
                        break;
                    }
                }
            }
        }
        private void buttonAddGroups_Click(object sender, RoutedEventArgs e)
        {
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
            if (listBoxAvailableGroups.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a protocol.", Title);
                return;
            }
            string value1 = Convert.ToString(listBoxAvailableGroups.Items[listBoxAvailableGroups.SelectedIndex]);
            bool isAlreadyAdded = false;
            for (int j = 0; j < listBoxAddedGroups.Items.Count; j++)
            {
                if (value1 == Convert.ToString(listBoxAddedGroups.Items[j]))
                {
                    isAlreadyAdded = true;
                    break;
                }
            }
            if (isAlreadyAdded == false)
            {
                for (int h = 0; h < LogicAnalyzer.maxNumberOfGroups; h++)
                {
                    if (value1 == LogicAnalyzer.groupNames[h])
                    {
                        // The display is requested through addGroup and groupIndexToBeAdded; this
                        // window only records the request.
                        LogicAnalyzer.groupIndexToBeAdded = h;
                        LogicAnalyzer.addGroup[LogicAnalyzer.groupIndexToBeAdded] = true;
                        LogicAnalyzer.isTheGroupDisPlayed[h] = true;
                        break;
                    }
                }
                listBoxAddedGroups.Items.Add(value1);
            }
            else
            {
                MessageBox.Show("Protocol '" + value1 + "' is already displayed", Title);
            }
        }

        private void buttonRemoveGroups_Click(object sender, RoutedEventArgs e)
        {
            remove();
        }
        private void remove()
        {
            if (listBoxAddedGroups.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a protocol.", Title);
                return;
            }
            // The mapping is refreshed first, because the list may have changed since it was last
            // built.
            getTheIndexOfTheGroupsInTheAddedGroupListBox();
            LogicAnalyzer.groupIndexToBeRemoved = protocolsIndexInTheAddedGroupWindow[listBoxAddedGroups.SelectedIndex];
            // The flag only requests removal; the display itself is updated elsewhere through
            // removeGroup and groupIndexToBeRemoved.
            LogicAnalyzer.removeGroup[LogicAnalyzer.groupIndexToBeRemoved] = true;
            listBoxAddedGroups.Items.RemoveAt(listBoxAddedGroups.SelectedIndex);
            LogicAnalyzer.isTheGroupDisPlayed[LogicAnalyzer.groupIndexToBeRemoved] = false;
        }

        private void textBoxGroupName_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void buttonCreateGroup_Click(object sender, RoutedEventArgs e)
        {
            create();
            inEditMode = false;
        }

        /// <summary>
        /// A group is accepted only when every signal of the type is assigned. For SPI, SCLK and SS
        /// are required, and one of MOSI or MISO may stay unassigned, but not both.
        /// </summary>
        private void create()
        {
            bool isRecognized = true;
            bool hasMOSI = false;
            bool hasMISO = false;
            switch (typeOfProtocol)
            {
                case 0:
                    for (int i = 0; i < listBoxName.Items.Count; i++)
                    {
                        if (Convert.ToString(listBoxName.Items[i]) == "SCLK")
                        {
                            isRecognized = false;
                            break;
                        }
                        else if (Convert.ToString(listBoxName.Items[i]) == "SS")
                        {
                            isRecognized = false;
                            break;
                        }
                        else if (Convert.ToString(listBoxName.Items[i]) == "MOSI")
                        {
                            hasMOSI = true;
                        }
                        else if (Convert.ToString(listBoxName.Items[i]) == "MISO")
                        {
                            hasMISO = true;
                        }
                        if (hasMOSI == true && hasMISO == true)
                        {
                            isRecognized = false;
                            break;
                        }
                    }
                    break;
                case 1:
                    if (listBoxName.Items.Count > 0) isRecognized = false;
                    break;
                case 2:
                    if (listBoxName.Items.Count > 0) isRecognized = false;
                    break;
                case 3:
                    if (listBoxName.Items.Count > 0) isRecognized = false;
                    break;
                case 4:
                    if (listBoxName.Items.Count > 0) isRecognized = false;
                    break;
                case 5:
                    if (listBoxName.Items.Count > 0) isRecognized = false;
                    break;
                case 6:
                    if (listBoxName.Items.Count > 0) isRecognized = false;
                    break;
                case 7:
                    // none
                    break;
                case 8:
                    // none
                    break;
            }
            if (isRecognized == false)
            {
                MessageBox.Show("Please add other group elements.", Title);
                return;
            }
            // The limit is checked before naming, so a full table never reaches buildProtocol.
            if (LogicAnalyzer.numberOfBuiltGroups == LogicAnalyzer.maxNumberOfGroups)
            {
                MessageBox.Show("You have reached the maximum number of groups.", Title);
                return;
            }
            getGroupName();
        }
        /// <summary>
        /// If an edit is already open, it is committed through getGroupName before the newly
        /// selected group is loaded.
        /// </summary>
        private void buttonModifyGroup_Click(object sender, RoutedEventArgs e)
        {
            if (listBoxAvailableGroups.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a protocol.", Title);
                return;
            }
            else
            {
                inEditMode = true;
                if (editMode == true)
                {
                    getGroupName();
                }
                clear();
                getTheIndexOfTheGroupsInTheAvailableGroupListBox();
                int groupIndex = protocolsIndexInTheAvaiableGroupWindow[listBoxAvailableGroups.SelectedIndex];
                textBoxGroupName.Text = LogicAnalyzer.groupNames[groupIndex];
                // The edited group's channels, signals and options are copied into the window
                // before deleteGroup marks the stored group for destruction. Its old name stays in
                // groupNames until the next tick, so saving under the same name is refused until
                // then.
                getTheEditConditionFill(groupIndex);
                deleteGroup();
                editMode = true;
            }
        }

        private void getTheEditConditionFill(int groupIndex)
        {
            emptyTheListBoxes();

            // Each stored channel is taken out of the free channel list and put back into the
            // group lists. Names are read from protocol by channel index, matching
            // getTheChannelsInTheGroup.
            for (int l = 0; l < LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]; l++)
            {
                int a = LogicAnalyzer.groups[groupIndex, l];
                string b = LogicAnalyzer.channelNames[a];
                for (int j = 0; j < listBoxChannels.Items.Count; j++)
                {
                    if (Convert.ToString(listBoxChannels.Items[j]) == b)
                    {
                        listBoxChannels.Items.RemoveAt(j);
                        break;
                    }
                }
                listBoxChannelsInTheGroup.Items.Add(LogicAnalyzer.channelNames[a]);
                listBoxNameInTheGroup.Items.Add(LogicAnalyzer.protocol[groupIndex, a]);
            }

            typeOfProtocol = LogicAnalyzer.protocolCode[groupIndex];
            // This must follow the group lists being filled, because it drops the signals already
            // assigned.
            getEditFill(typeOfProtocol);
            if ((typeOfProtocol == 0) || (typeOfProtocol == 1)) // SPI or QSPI
            {
                // These checks run in sequence, so the last true flag wins. If no flag is set, the
                // index left from before is kept.
                if (LogicAnalyzer.isGroupDisplayedInHexFormat[groupIndex] == true) comboBoxSPIDecodingIndex = 0;
                if (LogicAnalyzer.isGroupDisplayedInBinaryFormat[groupIndex] == true) comboBoxSPIDecodingIndex = 1;
                if (LogicAnalyzer.isGroupDisplayedInDecimalFormat[groupIndex] == true) comboBoxSPIDecodingIndex = 2;
                if (LogicAnalyzer.isGroupDisplayedIn2sComplementFormat[groupIndex] == true) comboBoxSPIDecodingIndex = 3;
                if (LogicAnalyzer.isGroupDisplayedInASCIIFormat[groupIndex] == true) comboBoxSPIDecodingIndex = 4;
                if (LogicAnalyzer.isGroupDisplayedInHTMLFormat[groupIndex] == true) comboBoxSPIDecodingIndex = 5;
                if (LogicAnalyzer.isGroupDisplayedInOctalFormat[groupIndex] == true) comboBoxSPIDecodingIndex = 6;

                SPIchipSelectIsActiveHigh = LogicAnalyzer.isSPIChipSelectActiveHigh[groupIndex];
                MSBIsTransferedFirst = LogicAnalyzer.isMSBTranferedFirst[groupIndex];
                SPIModeRisingClock = LogicAnalyzer.isSPIModeRisingClock[groupIndex];
                SPISynchedWithEnable = LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex];
                SPINumberOfSerialBitsToDecode = LogicAnalyzer.numberOfBitsToDecode[groupIndex];
                SPINStartAtEdgeToDecode = LogicAnalyzer.SPIStartAtClockEdgeToDecode[groupIndex];
                SPIClockEdgesBetweenWords = LogicAnalyzer.SPIClockCyclesBetweenWords[groupIndex];
            }
            if (typeOfProtocol == 2)// I2C
            {
                if (LogicAnalyzer.isGroupDisplayedInHexFormat[groupIndex] == true) comboBoxI2CDecodingIndex = 0;
                if (LogicAnalyzer.isGroupDisplayedInBinaryFormat[groupIndex] == true) comboBoxI2CDecodingIndex = 1;
                if (LogicAnalyzer.isGroupDisplayedInDecimalFormat[groupIndex] == true) comboBoxI2CDecodingIndex = 2;
                if (LogicAnalyzer.isGroupDisplayedIn2sComplementFormat[groupIndex] == true) comboBoxI2CDecodingIndex = 3;
                if (LogicAnalyzer.isGroupDisplayedInASCIIFormat[groupIndex] == true) comboBoxI2CDecodingIndex = 4;
                if (LogicAnalyzer.isGroupDisplayedInHTMLFormat[groupIndex] == true) comboBoxI2CDecodingIndex = 5;
                if (LogicAnalyzer.isGroupDisplayedInOctalFormat[groupIndex] == true) comboBoxI2CDecodingIndex = 6;

                decodeCommandBytes = LogicAnalyzer.I2CdecodeCommandBytes[groupIndex];
                I2CSynckWithStart = LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex];
            }
            if (typeOfProtocol == 3)// SIM
            {
                if (LogicAnalyzer.isGroupDisplayedInHexFormat[groupIndex] == true) comboBoxSIMDecodingIndex = 0;
                if (LogicAnalyzer.isGroupDisplayedInBinaryFormat[groupIndex] == true) comboBoxSIMDecodingIndex = 1;
                if (LogicAnalyzer.isGroupDisplayedInDecimalFormat[groupIndex] == true) comboBoxSIMDecodingIndex = 2;
                if (LogicAnalyzer.isGroupDisplayedIn2sComplementFormat[groupIndex] == true) comboBoxSIMDecodingIndex = 3;
                if (LogicAnalyzer.isGroupDisplayedInASCIIFormat[groupIndex] == true) comboBoxSIMDecodingIndex = 4;
                if (LogicAnalyzer.isGroupDisplayedInHTMLFormat[groupIndex] == true) comboBoxSIMDecodingIndex = 5;
                if (LogicAnalyzer.isGroupDisplayedInOctalFormat[groupIndex] == true) comboBoxSIMDecodingIndex = 6;

                SIMsynchWithFrameBreak = LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex];
                SIMreportParityErrors = LogicAnalyzer.SIMReportParityErrors[groupIndex];
                SIMGuardTimeIsOneBit = LogicAnalyzer.SIMGuardTimeIsOneBit[groupIndex];
                SIMConventionIsDirect = LogicAnalyzer.SIMConventionIsDirect[groupIndex];
                SIMRate = LogicAnalyzer.baudRate[groupIndex];
            }
            if (typeOfProtocol == 4)// 1Wire
            {
                if (LogicAnalyzer.isGroupDisplayedInHexFormat[groupIndex] == true) comboBox1WireDecodingIndex = 0;
                if (LogicAnalyzer.isGroupDisplayedInBinaryFormat[groupIndex] == true) comboBox1WireDecodingIndex = 1;
                if (LogicAnalyzer.isGroupDisplayedInDecimalFormat[groupIndex] == true) comboBox1WireDecodingIndex = 2;
                if (LogicAnalyzer.isGroupDisplayedIn2sComplementFormat[groupIndex] == true) comboBox1WireDecodingIndex = 3;
                if (LogicAnalyzer.isGroupDisplayedInASCIIFormat[groupIndex] == true) comboBox1WireDecodingIndex = 4;
                if (LogicAnalyzer.isGroupDisplayedInHTMLFormat[groupIndex] == true) comboBox1WireDecodingIndex = 5;
                if (LogicAnalyzer.isGroupDisplayedInOctalFormat[groupIndex] == true) comboBox1WireDecodingIndex = 6;

                IWireIsSynchedWithFrame = LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex];
                IWiredDataTransferIsStandard = LogicAnalyzer.oneWireDataTransferRateIsStandard[groupIndex];
            }
            if (typeOfProtocol == 5)// RS232
            {
                if (LogicAnalyzer.isGroupDisplayedInHexFormat[groupIndex] == true) comboBoxRS232DecodingIndex = 0;
                if (LogicAnalyzer.isGroupDisplayedInBinaryFormat[groupIndex] == true) comboBoxRS232DecodingIndex = 1;
                if (LogicAnalyzer.isGroupDisplayedInDecimalFormat[groupIndex] == true) comboBoxRS232DecodingIndex = 2;
                if (LogicAnalyzer.isGroupDisplayedIn2sComplementFormat[groupIndex] == true) comboBoxRS232DecodingIndex = 3;
                if (LogicAnalyzer.isGroupDisplayedInASCIIFormat[groupIndex] == true) comboBoxRS232DecodingIndex = 4;
                if (LogicAnalyzer.isGroupDisplayedInHTMLFormat[groupIndex] == true) comboBoxRS232DecodingIndex = 5;
                if (LogicAnalyzer.isGroupDisplayedInOctalFormat[groupIndex] == true) comboBoxRS232DecodingIndex = 6;
                comboBoxRS232ParityIndex = LogicAnalyzer.RS232ParityIndex[groupIndex];
                RS232NumberOfSerialBitsToDecode = LogicAnalyzer.numberOfBitsToDecode[groupIndex];
                RS232synchWithFrameBreak = LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex];
                RS232LogicPolarityIsPositive = LogicAnalyzer.IsRS232LogicPolarityIsPositive[groupIndex];
                MSBIsTransferedFirst = LogicAnalyzer.isMSBTranferedFirst[groupIndex];
                RS232NumberOfStopBitsIs1 = LogicAnalyzer.isRS232NumberOfStopBitsIs1[groupIndex];
                RS232FilterGlitch = LogicAnalyzer.isRS232GlitchFiltered[groupIndex];
                RS232BaudRate = LogicAnalyzer.baudRate[groupIndex];
            }
            if (typeOfProtocol == 6)// CAN version 2.0 only
            {
                if (LogicAnalyzer.isGroupDisplayedInHexFormat[groupIndex] == true) comboBoxCANDecodingIndex = 0;
                if (LogicAnalyzer.isGroupDisplayedInBinaryFormat[groupIndex] == true) comboBoxCANDecodingIndex = 1;
                if (LogicAnalyzer.isGroupDisplayedInDecimalFormat[groupIndex] == true) comboBoxCANDecodingIndex = 2;
                if (LogicAnalyzer.isGroupDisplayedIn2sComplementFormat[groupIndex] == true) comboBoxCANDecodingIndex = 3;
                if (LogicAnalyzer.isGroupDisplayedInASCIIFormat[groupIndex] == true) comboBoxCANDecodingIndex = 4;
                if (LogicAnalyzer.isGroupDisplayedInHTMLFormat[groupIndex] == true) comboBoxCANDecodingIndex = 5;
                if (LogicAnalyzer.isGroupDisplayedInOctalFormat[groupIndex] == true) comboBoxCANDecodingIndex = 6;
                CAN2A = LogicAnalyzer.isProtocolCAN2A[groupIndex];
                CANIsSynchedWithFrame = LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex];
            }

            // Refreshes the buttons and the visible panel from the fields just loaded.
            getSetUp();
        }

        private void getEditFill(int typeOfProtocol)
        {
            switch (typeOfProtocol)
            {
                default:
                    // none
                    break;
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
                case 2:
                    listBoxName.Items.Add("SDA");
                    listBoxName.Items.Add("SCL");
                    break;
                case 3:
                    listBoxName.Items.Add("I/O");
                    break;
                case 4:
                    listBoxName.Items.Add("I/O");
                    break;
                case 5:
                    listBoxName.Items.Add("RX");
                    break;
                case 6:
                    listBoxName.Items.Add("CAN_Hi");
                    listBoxName.Items.Add("CAN_Lo");
                    break;
                case 7:
                    // none
                    break;
                case 8:
                    // none
                    break;
            }

            // Signal names already in the group are marked first and removed afterward, so the
            // loop does not have to index a list that is shrinking.
            bool[] RemoveOrNot = new bool[listBoxName.Items.Count];
            for (int i = 0; i < listBoxName.Items.Count; i++)
            {
                RemoveOrNot[i] = false;
                for (int j = 0; j < listBoxNameInTheGroup.Items.Count; j++)
                {
                    if (Convert.ToString(listBoxName.Items[i]) == Convert.ToString(listBoxNameInTheGroup.Items[j]))
                    {
                        RemoveOrNot[i] = true;
                        break;
                    }
                }
            }

            // a counts the removals so far and shifts later indices down. For [SS, SCLK, MOSI,
            // MISO] with SS and MOSI marked, index 0 is removed, then index 1 (MOSI).
            int a = 0;
            for (int i = 0; i < RemoveOrNot.Length; i++)
            {
                int index = i - a;
                if (RemoveOrNot[i] == true)
                {
                    listBoxName.Items.RemoveAt(index);
                    a++;
                }
            }
        }
        private void getTheRightprotocol(int codeForTheProtocol)
        {
            switch (codeForTheProtocol)
            {
                default:
                    //none
                    break;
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
                    getRS232();
                    break;
                case 6:
                    // version 2.0 only
                    break;
                case 7:
                    // none
                    break;
                case 8:
                    // none
                    break;
            }
            fillSignalNames();
        }
        private void buttonDeletegroup_Click(object sender, RoutedEventArgs e)
        {
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();// Just to make sure.
            deleteGroup();
        }
        private void deleteGroup()
        {
            if (listBoxAvailableGroups.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a protocol.", Title);
            }
            else
            {
                // Destruction is deferred to the next timer tick in update, which runs
                // distructTheGroup only when both this flag and groupIsTakenOutOfTheListBoxes are
                // set. It frees the slot stored here.
                groupIndexToBeDistructed = protocolsIndexInTheAvaiableGroupWindow[listBoxAvailableGroups.SelectedIndex];
                distruct = true;
                LogicAnalyzer.groupIsTakenOutOfTheListBoxes = true;
                // If the group is also displayed, the flag goes back to false and the group is
                // removed from the display first. Destruction then waits until
                // groupIsTakenOutOfTheListBoxes is set true again.
                for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
                {
                    // The items are typed as object, so == compares references, not string
                    // contents.
                    if (listBoxAddedGroups.Items[i] == listBoxAvailableGroups.SelectedItem)
                    {
                        LogicAnalyzer.groupIsTakenOutOfTheListBoxes = false;
                        listBoxAddedGroups.SelectedIndex = i;
                        remove();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on each timer.refresh tick. It polls static flags that other windows set, and
        /// clears each flag after acting on it.
        /// </summary>
        public void update(object o, EventArgs sender)
        {

            // Topmost is set for one tick only, which brings the window forward once without
            // keeping it on top.
            if (LogicAnalyzer.bringProtocolWindowToFront == false) Topmost = false;
            else
            {
                Topmost = true;
                LogicAnalyzer.bringProtocolWindowToFront = false;
            }
            if (LogicAnalyzer.aGroupIsRemoved == true)
            {
                for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
                {
                    string str = Convert.ToString(listBoxAddedGroups.Items[i]);
                    if (LogicAnalyzer.groupNames[LogicAnalyzer.groupIndexToBeRemoved] == str)
                    {
                        listBoxAddedGroups.SelectedIndex = i;
                        listBoxAddedGroups.Items.RemoveAt(i);
                        break;
                    }
                }
                LogicAnalyzer.aGroupIsRemoved = false;
            }
            // The lists are emptied before closing; the constructor runs the same reset if the
            // flag is still set on the next open.
            if (LogicAnalyzer.resetAndCloseGroupWindow == true)
            {
                while (listBoxAvailableGroups.Items.Count > 0) listBoxAvailableGroups.Items.RemoveAt(0);
                while (listBoxAddedGroups.Items.Count > 0) listBoxAddedGroups.Items.RemoveAt(0);
                LogicAnalyzer.resetAndCloseGroupWindow = false;
                this.Close();
            }
            if (LogicAnalyzer.groupIsTakenOutOfTheListBoxes == true)
            {
                if (distruct == true)
                {
                    distructTheGroup();
                    distruct = false;
                }
                LogicAnalyzer.groupIsTakenOutOfTheListBoxes = false;
            }

            if (LogicAnalyzer.closeProtocolWindow == true)
            {
                this.Close();
                LogicAnalyzer.closeProtocolWindow = false;
            }
            // The default name is written on the first tick, not in the constructor, and only
            // once. With every default name taken it throws; the box is then left empty.
            if (isTheNameTextBoxFilled == false)
            {
                try { writeNamesInTheGroupNameTextBox(); } catch { }
                isTheNameTextBoxFilled = true;
            }
        }
        ~logicAnalyzerProtocols()
        {
            GC.Collect();
        }
        private void emptyTheListBoxes()
        {
            while (listBoxName.Items.Count > 0) listBoxName.Items.RemoveAt(0);
            while (listBoxChannelsInTheGroup.Items.Count > 0) listBoxChannelsInTheGroup.Items.RemoveAt(0);
            while (listBoxNameInTheGroup.Items.Count > 0) listBoxNameInTheGroup.Items.RemoveAt(0);
        }
        private void buttonSPI_Click(object sender, RoutedEventArgs e)
        {
            if (inEditMode == true)
            {
                MessageBox.Show("Please finish editing.", Title);
            }
            else
            {
                getSPI();
            }
        }
        private void getSPI()
        {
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
        private void getQuadSPI()
        {
            // 4 bits transmission max highest in Data mode. otherwise the user will have to count 16 IO transisions in command mode to read them.
            if (SPINumberOfSerialBitsToDecode > 4) SPINumberOfSerialBitsToDecode = 4;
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

        private void buttonQuadSPI_Click(object sender, RoutedEventArgs e)
        {
            if (inEditMode == true)
            {
                MessageBox.Show("Please finish editing.", Title);
            }
            else
            {
                getQuadSPI();
            }
        }
        private void getI2c()
        {
            emptyTheListBoxes();
            listBoxName.Items.Add("SDA");
            listBoxName.Items.Add("SCL");
            typeOfProtocol = 2;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }

        private void buttonI2C_Click(object sender, RoutedEventArgs e)
        {
            if (inEditMode == true)
            {
                MessageBox.Show("Please finish editing.", Title);
            }
            else
            {
                getI2c();
            }
        }

        private void getRS232()
        {
            emptyTheListBoxes();
            listBoxName.Items.Add("RX");
            typeOfProtocol = 5;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }

        private void buttonRS232_Click(object sender, RoutedEventArgs e)
        {
            // The static flag limits the warning to the first RS232 click in the session.
            if (LogicAnalyzer.rs232BusMessageHasBeenConveyed == false)
            {
                MessageBox.Show("Please note that RS232 data signals must be converted to a logic type acceptable by the instrument.", Title);
            }
            if (inEditMode == true)
            {
                MessageBox.Show("Please finish editing.", Title);
            }
            else
            {
                getRS232();
            }
            LogicAnalyzer.rs232BusMessageHasBeenConveyed = true;
        }

        private void getUART()
        {
            // None
        }
        private void buttonUART_Click(object sender, RoutedEventArgs e)
        {
            if (inEditMode == true)
            {
                MessageBox.Show("Please finish editing.", Title);
            }
            else
            {
                getUART();
            }
        }

        private void getCAN()
        {
            emptyTheListBoxes();
            listBoxName.Items.Add("CAN_Hi");
            listBoxName.Items.Add("CAN_Lo");
            typeOfProtocol = 6;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }
        private void buttonCAN_Click(object sender, RoutedEventArgs e)
        {
            if (LogicAnalyzer.canBusMessageHasBeenConveyed == false)
            {
                MessageBox.Show("Please note that CAN data signals must be converted to a logic type acceptable by the instrument.", Title);
            }
            if (inEditMode == true)
            {
                MessageBox.Show("Please finish editing.", Title);
            }
            else
            {
                getCAN();
            }
            LogicAnalyzer.canBusMessageHasBeenConveyed = true;
        }

        private void get1Wire()
        {
            emptyTheListBoxes();
            listBoxName.Items.Add("I/O");
            typeOfProtocol = 4;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }
        private void button1Wire_Click(object sender, RoutedEventArgs e)
        {
            if (inEditMode == true)
            {
                MessageBox.Show("Please finish editing.", Title);
            }
            else
            {
                get1Wire();
            }
        }
        private void getSIM()
        {
            emptyTheListBoxes();
            listBoxName.Items.Add("I/O");
            typeOfProtocol = 3;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }

        private void buttonSIm_Click(object sender, RoutedEventArgs e)
        {
            if (inEditMode == true)
            {
                MessageBox.Show("Please finish editing.", Title);
            }
            else
            {
                getSIM();
            }
        }

        private void buttonSPICSIsActiveLow_Click(object sender, RoutedEventArgs e)
        {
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
            MSBIsTransferedFirst = true;
            getSetUp();
        }

        private void buttonSPILSBIstransferedFirst_Click(object sender, RoutedEventArgs e)
        {
            MSBIsTransferedFirst = false;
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

        private void comboBoxSPIDecoding_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxSPIDecodingIndex = comboBoxSPIDecoding.SelectedIndex;
            getSetUp();
        }

        private void comboBoxI2CDecoding_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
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
        private void comboBox1WireDecoding_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox1WireDecodingIndex = comboBox1WireDecoding.SelectedIndex;
            getSetUp();
        }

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
        /// <summary>
        /// Setting Text from inside the handler raises it again; the second pass sees a valid value
        /// and changes nothing.
        /// </summary>
        private void textBoxBaudRateRS232_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                RS232BaudRate = Convert.ToInt32(textBoxBaudRateRS232.Text);
                // A negative value is made positive: "-115200" becomes 115200. Negating
                // int.MinValue gives int.MinValue again, which the check below turns into 9600.
                if (RS232BaudRate < 0)
                {
                    RS232BaudRate = -RS232BaudRate;
                    textBoxBaudRateRS232.Text = Convert.ToString(RS232BaudRate);
                }
                // A rate of 0 is replaced by 9600.
                if (RS232BaudRate < 1)
                {
                    RS232BaudRate = 9600;
                    textBoxBaudRateRS232.Text = Convert.ToString(9600);
                }
                // Rates are capped at 25,000,000.
                if (RS232BaudRate > 25000000)
                {
                    RS232BaudRate = 25000000;
                    textBoxBaudRateRS232.Text = Convert.ToString(25000000);
                }
            }
            catch
            {
                System.Media.SystemSounds.Beep.Play();
                textBoxBaudRateRS232.Text = "9600";
            }
        }

        private void buttonRS232Positive_Click(object sender, RoutedEventArgs e)
        {
            RS232LogicPolarityIsPositive = true;
            getSetUp();
        }

        private void buttonRS232Negative_Click(object sender, RoutedEventArgs e)
        {
            RS232LogicPolarityIsPositive = false;
            getSetUp();
        }

        private void buttonUseGlitchFilter_Click(object sender, RoutedEventArgs e)
        {
            // One button toggles the filter on and off; getSetUp shows its state by colour.
            RS232FilterGlitch = !RS232FilterGlitch;
            getSetUp();
        }

        private void buttonRS232MSBIstransferedFirst_Click(object sender, RoutedEventArgs e)
        {
            MSBIsTransferedFirst = true;
            getSetUp();
        }

        private void buttonRS232LSBIstransferedFirst_Click(object sender, RoutedEventArgs e)
        {
            MSBIsTransferedFirst = false;
            getSetUp();
        }
        private void textBoxNumberOfDataBitsRS232_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Convert.ToInt16 throws outside -32768..32767, which falls through to the reset
                // to 8. A value of 0 is accepted.
                RS232NumberOfSerialBitsToDecode = Convert.ToInt16(textBoxNumberOfDataBitsRS232.Text);
                if (RS232NumberOfSerialBitsToDecode < 0)
                {
                    RS232NumberOfSerialBitsToDecode = -RS232NumberOfSerialBitsToDecode;
                    textBoxNumberOfDataBitsRS232.Text = Convert.ToString(RS232NumberOfSerialBitsToDecode);
                }
                // Above 16 the text is set to "16"; the field gets 16 when the handler runs again.
                if (RS232NumberOfSerialBitsToDecode > 16)
                {
                    MessageBox.Show("The maximum number of bits to decode is 16.", Title);
                    textBoxNumberOfDataBitsRS232.Text = "16";
                }
            }
            catch
            {
                System.Media.SystemSounds.Beep.Play();
                textBoxNumberOfDataBitsRS232.Text = "8";
            }
        }

        private void comboBoxRS232Decoding_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxRS232DecodingIndex = comboBoxRS232Decoding.SelectedIndex;
            getSetUp();
        }

        private void buttonRS232NumberStopBitsIs1_Click(object sender, RoutedEventArgs e)
        {
            RS232NumberOfStopBitsIs1 = true;
            getSetUp();
        }

        private void buttonRS232NumberStopBitsIs2_Click(object sender, RoutedEventArgs e)
        {
            RS232NumberOfStopBitsIs1 = false;
            getSetUp();
        }

        private void comboBoxRS232Parity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxRS232ParityIndex = comboBoxRS232Parity.SelectedIndex;
            getSetUp();
        }

        private void buttonRS232FrameBreakSynch_Click(object sender, RoutedEventArgs e)
        {
            RS232synchWithFrameBreak = true;
            getSetUp();
        }

        private void buttonRS232MarkerASynch_Click(object sender, RoutedEventArgs e)
        {
            RS232synchWithFrameBreak = false;
            getSetUp();
        }

        private void buttonSIMDirect_Click(object sender, RoutedEventArgs e)
        {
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

        private void buttonCAN2A_Click(object sender, RoutedEventArgs e)
        {
            CAN2A = true;
            getSetUp();
        }

        private void buttonCAN2B_Click(object sender, RoutedEventArgs e)
        {
            CAN2A = false;
            getSetUp();
        }

        private void buttonCANMasterResetPulseSynch_Click(object sender, RoutedEventArgs e)
        {
            CANIsSynchedWithFrame = true;
            getSetUp();
        }

        private void buttonCANMarkerASynch_Click(object sender, RoutedEventArgs e)
        {
            CANIsSynchedWithFrame = false;
            getSetUp();
        }

        private void comboBoxCANDecoding_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxCANDecodingIndex = comboBoxCANDecoding.SelectedIndex;
            getSetUp();
        }

        private void textSPIBoxDecoding_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                SPINumberOfSerialBitsToDecode = Convert.ToInt16(textSPIBoxDecoding.Text);
                if (SPINumberOfSerialBitsToDecode < 0)
                {
                    SPINumberOfSerialBitsToDecode = -SPINumberOfSerialBitsToDecode;
                    textSPIBoxDecoding.Text = Convert.ToString(SPINumberOfSerialBitsToDecode);
                }
                // The bit limit depends on the type: 16 for SPI and 4 for Quad SPI. Bad input
                // resets the text to 4.
                if (SPINumberOfSerialBitsToDecode > 16 && typeOfProtocol == 0)
                {
                    MessageBox.Show("The maximum number of bits to decode is 16.", Title);
                    textSPIBoxDecoding.Text = "16";
                }
                if (SPINumberOfSerialBitsToDecode > 4 && typeOfProtocol == 1)
                {
                    MessageBox.Show("The maximum number of bits to decode is 4.", Title);
                    textSPIBoxDecoding.Text = "4";
                }
            }
            catch
            {
                System.Media.SystemSounds.Beep.Play();
                textSPIBoxDecoding.Text = "4";
            }
        }

        private void textSPIBoxDecodingStart_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Negative values are mirrored to positive; there is no upper limit here beyond
                // the Int16 range.
                SPINStartAtEdgeToDecode = Convert.ToInt16(textSPIBoxDecodingStart.Text);
                if (SPINStartAtEdgeToDecode < 0)
                {
                    SPINStartAtEdgeToDecode = -SPINStartAtEdgeToDecode;
                    textSPIBoxDecodingStart.Text = Convert.ToString(SPINStartAtEdgeToDecode);
                }
            }
            catch
            {
                System.Media.SystemSounds.Beep.Play();
                textSPIBoxDecodingStart.Text = "0";
            }
        }

        private void textSPIBoxClockCyclesBetweenWords_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                SPIClockEdgesBetweenWords = Convert.ToInt16(textSPIBoxClockCyclesBetweenWords.Text);
                if (SPIClockEdgesBetweenWords < 0)
                {
                    SPIClockEdgesBetweenWords = -SPIClockEdgesBetweenWords;
                    textSPIBoxClockCyclesBetweenWords.Text = Convert.ToString(SPIClockEdgesBetweenWords);
                }
            }
            catch
            {
                System.Media.SystemSounds.Beep.Play();
                textSPIBoxClockCyclesBetweenWords.Text = "0";
            }
        }

        private void textBoxBaudRate_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Uses the same rules as the RS232 rate: negatives are flipped, 0 becomes 9600,
                // and values are capped at 25,000,000.
                SIMRate = Convert.ToInt32(textBoxBaudRate.Text);
                if (SIMRate < 0)
                {
                    SIMRate = -SIMRate;
                    textBoxBaudRate.Text = Convert.ToString(SIMRate);
                }
                if (SIMRate < 1)
                {
                    SIMRate = 9600;
                    textBoxBaudRate.Text = Convert.ToString(9600);
                }
                if (SIMRate > 25000000)
                {
                    SIMRate = 25000000;
                    textBoxBaudRate.Text = Convert.ToString(25000000);
                }
            }
            catch
            {
                System.Media.SystemSounds.Beep.Play();
                textBoxBaudRate.Text = "9600";
            }
        }

        #region "box window border methods"

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            saveAndClose();
        }
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is called only while the left button is down, because WPF throws when it is
            // called otherwise.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        #endregion
        #endregion

    }
}
