/*
 * Builds protocol groups for a pattern generator. The user pairs a protocol's signal names with
 * channels and picks its options; the window then stores the group in a free slot of
 * PatternGenerator's static per-group arrays and writes its bit pattern into
 * PatternGenerator.dataBits. Each protocol button sets typeOfProtocol, reloads the signal list and
 * calls getSetUp, which puts that protocol's option panel back into mainGrid and paints every
 * on/off button from the option fields; each option click stores a field and calls getSetUp again.
 * create checks that the required signals are assigned, getGroupName checks the name,
 * buildProtocol copies the fields into the slot and getData draws the pattern. Deleting and
 * editing are two-step: deleteGroup only marks a slot, and the timer.refresh handler update
 * destroys it on a later tick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Runtime;
using CyUSB;
using System.Windows.Markup;
using System.Runtime.Serialization.Formatters.Binary;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for patternGeneratorProtocols.xaml
    /// </summary>
    public partial class patternGeneratorProtocols : Window
    {
        // ******************* Variables  ********************************   
        public static string protocolName = "";
        /// <summary>
        /// Sample position in PatternGenerator.dataBits where every generated protocol begins.
        /// getData and the custom protocol window read it; neither changes it.
        /// </summary>
        public static int start = 100000;
        /// <summary>
        /// Protocol code read by every method here: 0 SPI, 1 quad SPI, 2 I2C, 3 SIM, 4 1-Wire, 5
        /// RS232, 6 CAN (set by getCAN). getSetUp paints the CAN button on code 7, not 6. Being
        /// static, the last choice outlives the window, though the constructor's getSPI call sets
        /// it back to 0.
        /// </summary>
        public static int typeOfProtocol = 0;
        /// <summary>
        /// The SPI option fields here are static, so they keep the last choices for the next
        /// window. buildProtocol copies them into the slot, and getTheEditConditionFill loads them
        /// back when a group is edited.
        /// </summary>
        public static bool SPIchipSelectIsActiveHigh = false;
        /// <summary>
        /// Read by both SPI and RS232: both panels paint their MSB/LSB buttons from this one field,
        /// so a choice made on either panel carries over to the other.
        /// </summary>
        public static bool MSBIsTransferedFirst = true;
        public static bool SPIModeRisingClock = true;
        /// <summary>
        /// Gap after each word, in clock cycles. getData adds twice this many samples after each
        /// cycle, and I2C reuses the slot's copy for its gap. The text handler keeps the value at 1
        /// or more.
        /// </summary>
        public static int SPIClockEdgesBetweenWords = 1;
        /// <summary>
        /// Set by getGroupName when a new group is not synchronised with its own frame event.
        /// Nothing in this window clears it.
        /// </summary>
        public static bool refLineIsNeeded = false;
        /// <summary>
        /// True once buttonWizard_Click has opened a wizard. This window never sets it back to
        /// false, so later clicks close the wizard held in wiz and open a new one.
        /// </summary>
        public static bool wizWindowIsAdded = false;
        /// <summary>
        /// Close request for the data wizard: set on every protocol button click and when this
        /// window closes, and cleared by buttonWizard_Click before it opens a first wizard.
        /// </summary>
        public static bool closeDataWizard = false;
        /// <summary>
        /// The wizard window this instance opened last. It is only used to close that wizard before
        /// a replacement is shown.
        /// </summary>
        Window wiz;
        /// <summary>
        /// Row count of the group lists. getTheChannelsInTheGroup sets it and buildProtocol stores
        /// it as the slot's element count, so the two must run in that order.
        /// </summary>
        int numberOfElements = 0;
        /// <summary>
        /// Row-to-slot maps: entry r holds the PatternGenerator slot of row r in the available (or
        /// added) group list. They are sized maxNumberOfGroups because each list has at most one
        /// row per slot. They go stale whenever rows or slot names change, so the callers refresh
        /// them just before reading.
        /// </summary>
        int[] protocolsIndexInTheAvaiableGroupWindow;
        int[] protocolsIndexInTheAddedGroupWindow;
        /// <summary>
        /// True between a modify click and the next build. A second modify click while it is set
        /// first builds the group being edited through getGroupName.
        /// </summary>
        bool editMode = false;
        /// <summary>
        /// Set by deleteGroup. The timer handler destroys the group in groupIndexToBeDistructed
        /// only while this is true.
        /// </summary>
        bool distruct = false;
        /// <summary>
        /// Slot chosen by deleteGroup; distructTheGroup reads it on the tick that destroys the
        /// slot.
        /// </summary>
        int groupIndexToBeDistructed;
        /// <summary>
        /// Lets update propose a default group name once, on its first tick.
        /// </summary>
        bool isTheNameTextBoxFilled = false;
        /// <summary>
        /// These per-protocol options are instance fields, unlike the static SPI ones above, so a
        /// new window starts with these defaults. Each option is shown by a pair of buttons, and
        /// buildProtocol copies the value into the slot.
        /// </summary>
        bool SPISynchedWithEnable = true;
        bool I2CSynckWithStart = true;
        bool SIMsynchWithFrameBreak = true;
        bool SIMreportParityErrors = true;
        bool SIMGuardTimeIsOneBit = true;
        bool SIMConventionIsDirect = true;
        bool IWiredDataTransferIsStandard = true;
        bool IWireIsSynchedWithFrame = true;
        /// <summary>
        /// Blocks the protocol buttons between a modify click and a create click, so the type
        /// loaded from the edited slot is not swapped out during the edit.
        /// </summary>
        bool inEditMode = false;
        /// <summary>
        /// Set only by the Delete button with a row selected. It makes distructTheGroup also wipe
        /// the slot's pattern strings and channel maps; the modify path leaves it false, so those
        /// survive the destruction.
        /// </summary>
        bool theGroupIsGoingTobeDeleted = false;
        /// <summary>
        /// Selected row of each decoding combo box, from 0 to 6. buildProtocol turns it into one
        /// display format flag: 0 hex, 1 binary, 2 decimal, 3 two's complement, 4 ASCII, 5 HTML, 6
        /// octal. A value of -1, meaning no selection, sets no flag.
        /// </summary>
        int comboBoxSPIDecodingIndex = 0;
        int comboBoxSIMDecodingIndex = 0;
        int comboBox1WireDecodingIndex = 0;
        int comboBoxI2CDecodingIndex = 0;
        /// <summary>
        /// Bits to decode for SPI. The text handler caps it at 16 for SPI and at 4 for quad SPI,
        /// and getQuadSPI lowers it to 4 before the box is refilled.
        /// </summary>
        int SPINumberOfSerialBitsToDecode = 4;
        int SPINStartAtEdgeToDecode = 0;
        /// <summary>
        /// RS232 defaults: negative polarity, two stop bits, frame-break sync, 9600 baud and 8 data
        /// bits. getData inverts the whole TX channel when the polarity is not positive.
        /// </summary>
        bool RS232LogicPolarityIsPositive = false;
        bool RS232NumberOfStopBitsIs1 = false;
        bool RS232synchWithFrameBreak = true;
        int comboBoxRS232DecodingIndex = 0;
        /// <summary>
        /// RS232 parity row as getData reads it: 0 adds no parity bit, 1 is odd parity and 2 is
        /// even parity.
        /// </summary>
        int comboBoxRS232ParityIndex = 0;
        /// <summary>
        /// The SIM and RS232 rates are kept between 1 and 25,000,000 by their text handlers.
        /// </summary>
        int SIMRate = 9600;
        int RS232BaudRate = 9600;
        int RS232NumberOfSerialBitsToDecode = 8;
        /// <summary>
        /// I2C option; buildProtocol copies it into I2CdecodeCommandBytes.
        /// </summary>
        bool decodeCommandBytes = true;
        // ********************************************** Creator of the class *********     
        public patternGeneratorProtocols()
        {
            // The option panels, buttons and lists come from the XAML, so they exist only after
            // this call.
            InitializeComponent();
            borderTitleBar.Background = (Brush)Menu.titleBackgroundBrush;

            // A pending reset request is handled here as well as in update. Both group lists are
            // emptied and the request is cleared, so update's first tick does not act on it again
            // by closing the new window.
            if (PatternGenerator.resetAndCloseGroupWindow)
            {
                while (listBoxAvailableGroups.Items.Count > 0) listBoxAvailableGroups.Items.RemoveAt(0);
                while (listBoxAddedGroups.Items.Count > 0) listBoxAddedGroups.Items.RemoveAt(0);
                PatternGenerator.resetAndCloseGroupWindow = false;
            }

            // Allocated before the list fills below, because fillGroupNames... and the index
            // methods write into them.
            protocolsIndexInTheAvaiableGroupWindow = new int[PatternGenerator.maxNumberOfGroups];
            protocolsIndexInTheAddedGroupWindow = new int[PatternGenerator.maxNumberOfGroups];

            buttonCustomProtocol.Background = paint.getBrush();

            buttonDeleteSignal.Background = paint.getUtilityBrush();
            buttonAddSignal.Background = paint.getUtilityBrush();
            buttonCancel.Background = paint.getOnBrush();
            buttonClear.Background = paint.getUtilityBrush();
            buttonAddGroups.Background = paint.getUtilityBrush();
            buttonRemoveGroups.Background = paint.getUtilityBrush();
            buttonCreateGroup.Background = paint.getUtilityBrush();
            buttonModifyGroup.Background = paint.getUtilityBrush();
            buttonDeletegroup.Background = paint.getUtilityBrush();
            buttonWizard.Background = paint.getUtilityBrush();

            // Every protocol panel is taken out of mainGrid. getSetUp and getForSPI add back only
            // the one for the current type, so whether a panel shows depends on being in the grid.
            mainGrid.Children.Remove(stackPanelSPI);
            mainGrid.Children.Remove(stackPanelI2C);
            mainGrid.Children.Remove(stackPanel1Wire);
            mainGrid.Children.Remove(stackPanelSIM);
            // The CAN button is removed from the options panel, so CAN is not offered here.
            stackPanelProtocolOption.Children.Remove(buttonCAN);
            mainGrid.Children.Remove(stackPanelRS232);

            // Made visible once, because from now on a panel is hidden by leaving the grid, not by
            // its Visibility.
            stackPanelSPI.Visibility = Visibility.Visible;
            stackPanelI2C.Visibility = Visibility.Visible;
            stackPanel1Wire.Visibility = Visibility.Visible;
            stackPanelSIM.Visibility = Visibility.Visible;
            stackPanelRS232.Visibility = Visibility.Visible;
            
            // Paints for whatever static typeOfProtocol the last window left; getSPI below then
            // switches to SPI and paints again.
            getSetUp();

            // These resource keys override the system control brushes inside each list, giving its
            // selected rows this green background and the given text colour.
            listBoxChannels.Resources.Add(SystemColors.ControlBrushKey, new
                 SolidColorBrush(System.Windows.Media.Color.FromArgb(0xff, 127, 219, 20)));

            listBoxChannels.Resources.Add(SystemColors.ControlTextBrushKey, System.Windows.Media.Brushes.White);

            listBoxName.Resources.Add(SystemColors.ControlBrushKey, new
                SolidColorBrush(System.Windows.Media.Color.FromArgb(0xff, 127, 219, 20)));
            listBoxName.Resources.Add(SystemColors.ControlTextBrushKey, System.Windows.Media.Brushes.Black);

            listBoxChannelsInTheGroup.Resources.Add(SystemColors.ControlBrushKey, new
                 SolidColorBrush(System.Windows.Media.Color.FromArgb(0xff, 127, 219, 20)));

            listBoxChannelsInTheGroup.Resources.Add(SystemColors.ControlTextBrushKey, System.Windows.Media.Brushes.White);
            // Every window opens on SPI. getSPI sets typeOfProtocol to 0, lists its four signals
            // and proposes a default name; a failure of that name lookup is ignored there.
            getSPI();
            fillSignalNames();
            // Fills both group lists from the slot flags: built protocol slots go to the available
            // list and displayed protocol slots to the added list, each with its row-to-slot map.
            fillGroupNamesInTheAvailablegroupListBox();
            fillGroupNamesInTheAvddgroupListBox();
            // update runs on every timer.refresh tick. The handler is taken off when the window
            // closes, so the static event stops calling a closed window. The Closed hook is
            // attached in Loaded, where the host window is known.
            timer.refresh += update;
            this.Loaded += (object sender, RoutedEventArgs e) =>
            {
                Window win = Window.GetWindow(this);
                win.Closed += (object sender2, EventArgs e2) =>
                {
                    timer.refresh -= update;
                };
            };
        }


        private void getSetUp()
        {
            // When InitializeTheInstrument.dll is set, the application shuts down before anything
            // is painted.
            if (InitializeTheInstrument.dll)
            {
                System.Windows.Application.Current.Shutdown();
            }

            // All protocol buttons get the off brush first; the switch then paints only the
            // current one with the on brush.
            buttonSPI.Background = paint.getOffBrush();
            buttonQuadSPI.Background = paint.getOffBrush();
            buttonI2C.Background = paint.getOffBrush();
            buttonSIm.Background = paint.getOffBrush();
            button1Wire.Background = paint.getOffBrush();
            buttonCAN.Background = paint.getOffBrush();
            buttonRS232.Background = paint.getOffBrush();
            // Selects the first rows of the channel and name lists. Every option click calls this
            // method, so each click also moves those selections back to the top.
            listBoxChannels.SelectedIndex = 0;
            listBoxName.SelectedIndex = 0;
            

            // Each case removes every panel and adds back the current one, so calling this
            // repeatedly never adds a panel twice. Code 6 matches no case, so the panel shown
            // before stays and no protocol button is on.
            switch (typeOfProtocol)
            {
                // SPI and quad SPI share one panel, painted by getForSPI.
                case 0:
                    buttonSPI.Background = paint.getOnBrush();
                    getForSPI();                    
                    break;
                case 1:
                    buttonQuadSPI.Background = paint.getOnBrush();
                    getForSPI();                    
                    break;
                case 2:
                    {
                        buttonI2C.Background = paint.getOnBrush();
                        mainGrid.Children.Remove(stackPanelSPI);
                        mainGrid.Children.Remove(stackPanelI2C);
                        mainGrid.Children.Remove(stackPanel1Wire);
                        mainGrid.Children.Remove(stackPanelSIM);
                        mainGrid.Children.Remove(stackPanelRS232);
                        mainGrid.Children.Add(stackPanelI2C);

                        

                        // Each option is a pair of buttons: the one matching the field gets the on
                        // brush and the other gets the off brush.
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
                        // If this changes the combo's selection, its SelectionChanged handler
                        // stores the index and calls getSetUp once more. The second pass sets the
                        // same index and raises no further event.
                        comboBoxI2CDecoding.SelectedIndex = comboBoxI2CDecodingIndex;
                    }                    
                    break;
                case 3:
                    {
                        buttonSIm.Background = paint.getOnBrush();
                        mainGrid.Children.Remove(stackPanelSPI);
                        mainGrid.Children.Remove(stackPanelI2C);
                        mainGrid.Children.Remove(stackPanel1Wire);
                        mainGrid.Children.Remove(stackPanelSIM);
                        mainGrid.Children.Remove(stackPanelRS232);

                        mainGrid.Children.Add(stackPanelSIM);
                        // Writing the text fires textBoxBaudRate_TextChanged, which checks the
                        // stored rate again and may rewrite the box.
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

                        comboBoxSIMDecoding.SelectedIndex = comboBoxSIMDecodingIndex;
                    }
                    break;
                case 4:
                    {
                        button1Wire.Background = paint.getOnBrush();
                        mainGrid.Children.Remove(stackPanelSPI);
                        mainGrid.Children.Remove(stackPanelI2C);
                        mainGrid.Children.Remove(stackPanel1Wire);
                        mainGrid.Children.Remove(stackPanelSIM);
                        mainGrid.Children.Remove(stackPanelRS232);
                        mainGrid.Children.Add(stackPanel1Wire);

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

                        comboBox1WireDecoding.SelectedIndex = comboBox1WireDecodingIndex;                        
                    }
                    break;
                case 5:
                    {
                        mainGrid.Children.Remove(stackPanelSPI);
                        mainGrid.Children.Remove(stackPanelI2C);
                        mainGrid.Children.Remove(stackPanel1Wire);
                        mainGrid.Children.Remove(stackPanelSIM);
                        mainGrid.Children.Remove(stackPanelRS232);
                        mainGrid.Children.Add(stackPanelRS232);

                        buttonRS232.Background = paint.getOnBrush();

                        textBoxBaudRateRS232.Text = Convert.ToString(RS232BaudRate);
                        textBoxNumberOfDataBitsRS232.Text = Convert.ToString(RS232NumberOfSerialBitsToDecode);

                        if (RS232LogicPolarityIsPositive)
                        {
                            buttonRS232Positive.Background = paint.getOnBrush();
                            buttonRS232Negative.Background = paint.getOffBrush();
                        }
                        else
                        {
                            buttonRS232Positive.Background = paint.getOffBrush();
                            buttonRS232Negative.Background = paint.getOnBrush();
                        }

                        if (MSBIsTransferedFirst)
                        {
                            buttonRS232MSBIstransferedFirst.Background = paint.getOnBrush();
                            buttonRS232LSBIstransferedFirst.Background = paint.getOffBrush();
                        }
                        else
                        {
                            buttonRS232MSBIstransferedFirst.Background = paint.getOffBrush();
                            buttonRS232LSBIstransferedFirst.Background = paint.getOnBrush();
                        }

                        if (RS232NumberOfStopBitsIs1)
                        {
                            buttonRS232NumberStopBitsIs1.Background = paint.getOnBrush();
                            buttonRS232NumberStopBitsIs2.Background = paint.getOffBrush();
                        }
                        else
                        {
                            buttonRS232NumberStopBitsIs1.Background = paint.getOffBrush();
                            buttonRS232NumberStopBitsIs2.Background = paint.getOnBrush();
                        }

                        if (RS232synchWithFrameBreak)
                        {
                            buttonRS232FrameBreakSynch.Background = paint.getOnBrush();                            
                        }
                        else
                        {
                            buttonRS232FrameBreakSynch.Background = paint.getOffBrush();
                        }

                        comboBoxRS232Decoding.SelectedIndex = comboBoxRS232DecodingIndex;
                        comboBoxRS232Parity.SelectedIndex = comboBoxRS232ParityIndex;
                                              
                    }
                    break;
                // Code 7 shows no panel: all of them are removed and none is added.
                case 7:
                    {
                        buttonCAN.Background = paint.getOnBrush();
                        mainGrid.Children.Remove(stackPanelSPI);
                        mainGrid.Children.Remove(stackPanelI2C);
                        mainGrid.Children.Remove(stackPanelSIM);
                        mainGrid.Children.Remove(stackPanel1Wire);
                        mainGrid.Children.Remove(stackPanelRS232);
                    }
                    break;
            }
        }

        private void getForSPI()
        {
            // Removes every panel and adds the SPI one, which serves both SPI and quad SPI.
            mainGrid.Children.Remove(stackPanelSPI);
            mainGrid.Children.Remove(stackPanelI2C);
            mainGrid.Children.Remove(stackPanel1Wire);
            mainGrid.Children.Remove(stackPanelRS232);
            mainGrid.Children.Remove(stackPanelSIM);
            mainGrid.Children.Add(stackPanelSPI);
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
            if (MSBIsTransferedFirst)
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
            // Writing these boxes fires their TextChanged handlers, which check the values again
            // against the current typeOfProtocol. The bit count cap therefore depends on whether
            // SPI or quad SPI is selected.
            textSPIBoxDecoding.Text = Convert.ToString(SPINumberOfSerialBitsToDecode);
            textSPIBoxDecodingStart.Text = Convert.ToString(SPINStartAtEdgeToDecode);
            textSPIBoxClockCyclesBetweenWords.Text = Convert.ToString(SPIClockEdgesBetweenWords);
        }
        
        private void writeNamesInTheGroupNameTextBox()
        {
            // Finds the first default name not yet used. Only the last four characters are
            // compared, so the protocol prefix is ignored and a default counts as taken whichever
            // protocol used it. On a match the inner loop restarts at i = -1 with the next
            // default, because an earlier group may end with that one too. The outer loop runs
            // only once because of its break. E.g. if one group ends with the last four characters
            // of defaultGroupNames[0] and none ends with those of defaultGroupNames[1], groupIndex
            // ends at 1.
            int groupIndex = 0;
            for (; groupIndex < PatternGenerator.maxNumberOfGroups; groupIndex++)
            {
                for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
                {
                    string str1 = PatternGenerator.groupNames[i].Substring(
                        Math.Max(0, PatternGenerator.groupNames[i].Length - 4));

                    string str2 = PatternGenerator.defaultGroupNames[groupIndex].Substring(
                       Math.Max(0, PatternGenerator.defaultGroupNames[groupIndex].Length - 4));

                    if (str2 == str1)
                    {
                        i = -1;
                        // When every default name is taken, groupIndex reaches maxNumberOfGroups
                        // and the indexing throws IndexOutOfRangeException. getGroupName catches
                        // this and reports the group limit; the protocol switches (getSPI also
                        // from the constructor) catch it and leave the box as it is.
                        groupIndex++;
                    }
                }
                break;
            }


            // Prefix for the type: codes 0 to 6 get their protocol name and an underscore, and any
            // other code falls back to "SPI" with no underscore.
            string protocolTypeName = "SPI";
            switch(typeOfProtocol)
            {
                case 0: protocolTypeName = "SPI_"; break;
                case 1: protocolTypeName = "QSPI_"; break;
                case 2: protocolTypeName = "I2C_"; break;
                case 3: protocolTypeName = "SIM_"; break;
                case 4: protocolTypeName = "1Wire_"; break;
                case 5: protocolTypeName = "RS232_"; break;
                case 6: protocolTypeName = "CAN_"; break;
                default: break;
            }

            textBoxGroupName.Text = protocolTypeName + PatternGenerator.defaultGroupNames[groupIndex];
            // protocolName mirrors the box; textBoxGroupName_TextChanged also keeps it in step.
            protocolName = textBoxGroupName.Text;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {            
            // Cancel still goes through saveAndClose, so a pending group whose name and channels
            // pass the checks is built before the window closes.
            saveAndClose();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Asks the data wizard to close as well, then tries to build any pending group.
            closeDataWizard = true;
            saveAndClose();
        }

        private void saveAndClose()
        {
            // A group is built only if the name is not empty, matches no existing group name and
            // at least one channel is in the group. Unlike getGroupName, this path does not check
            // modifiedChannelNames, adds no list row and does not call getData.
            bool protocolNameIsNotValid = false;
            try
            {
                string textinTheTextBox;

                textinTheTextBox = textBoxGroupName.Text;
                
                if (textinTheTextBox == "")
                {
                    protocolNameIsNotValid = true;
                }

                // The name match is exact and case sensitive.
                for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
                {
                    if (textinTheTextBox == PatternGenerator.groupNames[i])
                    {
                        protocolNameIsNotValid = true;
                        break;
                    }
                }

                if (listBoxChannelsInTheGroup.Items.Count < 1)
                {
                    protocolNameIsNotValid = true;
                }

                if (!protocolNameIsNotValid)
                {
                    int groupIndex = 0;
                    int index = 0;
                    // Looks for the first free slot. With every slot built, index ends at
                    // maxNumberOfGroups and buildProtocol throws; the catch below then closes the
                    // window anyway.
                    for (index = 0; index < PatternGenerator.maxNumberOfGroups; index++)
                    {
                        if (!PatternGenerator.isTheGroupBuilt[index])
                        {
                            break;
                        }
                    }
                    groupIndex = index;
                    buildProtocol(textinTheTextBox, groupIndex);                                       
                    editMode = false;                    
                }
            }
            catch (Exception)
            {
                // Any failure while building still clears the window flag and closes.
                PatternGenerator.protocolWindowIsAdded = false;
                this.Close();
            }
            // protocolWindowIsAdded is cleared on every path before the window closes.
            PatternGenerator.protocolWindowIsAdded = false;
            this.Close();
        }
        

        /// <summary>
        /// GetDescendantByType Method
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            // Depth-first search for the first visual whose type is exactly type; a subclass does
            // not match. Returns null for a null element or when nothing in the tree matches.
            if (element == null)
            {
                return null;
            }
            if (element.GetType() == type)
            {
                return element;
            }
            Visual ii = null;
            // Applying the template first builds the visual children of a templated control, such
            // as a ListBox's ScrollViewer, which may not exist otherwise.
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual childvisual = VisualTreeHelper.GetChild(element, i) as Visual;

                ii = GetDescendantByType(childvisual, type);

                // Stops at the first child subtree that yields a match, so earlier children win
                // over later ones.
                if (ii != null)
                {
                    break;
                }
            }
            return ii;
        }

        private void buttonAddSignal_Click(object sender, RoutedEventArgs e)
        {
            // Moves the selected signal name and the selected channel into the group lists as one
            // row, so row r of listBoxNameInTheGroup names the channel in row r of
            // listBoxChannelsInTheGroup. Both are taken out of the free lists, so a name or a
            // channel can be in the group only once. Nothing moves when no names are left.
            if (listBoxName.Items.Count > 0)
            {
                if (listBoxName.SelectedIndex < 0)
                {
                    MessageBox.Show("Please select a signal.", Title);
                }
                else
                {
                    if (listBoxChannels.SelectedIndex < 0)
                    {
                        MessageBox.Show("Please select a channel.", Title);
                    }
                    else
                    {
                        listBoxNameInTheGroup.Items.Add(listBoxName.SelectedItem);
                        listBoxChannelsInTheGroup.Items.Add(listBoxChannels.SelectedItem);

                        // The channel row is removed through its saved index.
                        int index = listBoxChannels.SelectedIndex;
                        listBoxName.Items.Remove(listBoxName.SelectedItem);

                        listBoxChannels.SelectedIndex = index;
                        listBoxChannels.Items.Remove(listBoxChannels.SelectedItem);
                    }
                }
            }
            // Selects the first remaining name again, ready for the next add.
            listBoxName.SelectedIndex = 0;
        }
                
        private void buttonDeleteSignal_Click(object sender, RoutedEventArgs e)
        {
            if(listBoxChannelsInTheGroup.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a signal.", Title);
            }
            else
            {
                // Channel rows read "CH" followed by a number, so removing "CH" leaves digits for
                // int.Parse; any other text makes it throw.
                string tempString = Convert.ToString(listBoxChannelsInTheGroup.SelectedItem).Replace("CH", "");
                int channelInTheGroup = int.Parse(tempString);                

                int channel = 0;

                // go back to the channel list box
                int i;
                // Finds where to put the channel back so the free list stays in ascending order. i
                // stops at the first larger number, or reaches Count so the channel is appended.
                // E.g. with CH1, CH3 and CH7 listed, returning CH5 stops at i = 2 and inserts it
                // before CH7.
                for (i = 0; i < listBoxChannels.Items.Count; i++)
                {
                    string convert = Convert.ToString(listBoxChannels.Items[i]).Replace("CH", "");
                    channel = int.Parse(convert);
                    if (channel > channelInTheGroup)
                    {
                        break;
                    }
                }
                                                
                // The name goes back at the end of the free name list, not at its old position.
                listBoxName.Items.Add(listBoxNameInTheGroup.SelectedItem);
                listBoxChannels.Items.Insert(i, listBoxChannelsInTheGroup.SelectedItem);

                // Removing the selected name clears that list's selection, and its
                // SelectionChanged handler then clears the channel list's selection too. The saved
                // index is set back so that the matching channel row is the one removed.
                int index = listBoxChannelsInTheGroup.SelectedIndex;
                listBoxNameInTheGroup.Items.Remove(listBoxNameInTheGroup.SelectedItem);

                listBoxChannelsInTheGroup.SelectedIndex = index;
                listBoxChannelsInTheGroup.Items.Remove(listBoxChannelsInTheGroup.SelectedItem);
            }
        }

        private void getTheChannelsInTheGroup(int groupNumber)
        {
            // Copies the group rows into slot groupNumber. Channel text "CHn" becomes the
            // zero-based channel n - 1; groups[slot, row] holds that channel and protocol[slot,
            // channel] holds its signal name. E.g. row 0 "CH3" named "SCLK" gives groups[g, 0] = 2
            // and protocol[g, 2] = "SCLK".
            numberOfElements = listBoxChannelsInTheGroup.Items.Count;

            int channel = 0;

            // get channels from the channel list box
            for (int i = 0; i < numberOfElements; i++)
            {
                string tempString = Convert.ToString(listBoxChannelsInTheGroup.Items.GetItemAt(i)).Replace("CH", "");
                string namesTempString = listBoxNameInTheGroup.Items[i].ToString();

                channel = int.Parse(tempString) - 1;               

                PatternGenerator.groups[groupNumber, i] = channel;
                PatternGenerator.protocol[groupNumber, channel] = namesTempString;
            }
            // For RS232 the one-based channel of the last row is stored. An RS232 group has only
            // the TX signal, so this is the TX channel.
            if (typeOfProtocol == 5)
            {
                PatternGenerator.RS232ChIndexInProtocol[groupNumber] = (channel + 1);
            }
        }

        private void fillSignalNames()
        {
            while (listBoxChannels.Items.Count > 0) listBoxChannels.Items.RemoveAt(0);
            // Rebuilds the free channel list from the first maxNumberOfGroups entries of
            // channelNames, in their stored order. Channels already in the group are not left out
            // here.
            for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
            {
                listBoxChannels.Items.Add(PatternGenerator.channelNames[i]);
            }            
        }

        private void clearSelection()
        {
            for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
            {
                listBoxChannelsInTheGroup.Items.RemoveAt(i);
                listBoxNameInTheGroup.Items.RemoveAt(i);
            }            
        }

        // fills the available protcls list box with the available protocol names
        private void fillGroupNamesInTheAvailablegroupListBox()
        {
            // Only slots that are built and flagged as protocols are listed, in slot order.
            for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
            {
                if (PatternGenerator.isTheGroupBuilt[i] && PatternGenerator.isTheGroupAProtocol[i])
                {
                    listBoxAvailableGroups.Items.Add(PatternGenerator.groupNames[i]);
                }
            }
            // needed in case the protocol window is closed without adding or removing groups
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
        }

        // fill the added protcls lst box with the added protocol names
        private void fillGroupNamesInTheAvddgroupListBox()
        {
            // Lists the protocol slots flagged as displayed, in slot order.
            for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
            {
                if (PatternGenerator.isTheGroupDisPlayed[i] && PatternGenerator.isTheGroupAProtocol[i])
                {
                    listBoxAddedGroups.Items.Add(PatternGenerator.groupNames[i]);
                }
            }
            // needed in case the protocol window is closed without adding or removing groups
            getTheIndexOfTheGroupsInTheAddedGroupListBox();
        }

        private void listBoxNameInTheGroup_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Keeps the channel column scrolled with the name column. The two are separate
            // controls, so their ScrollViewers are looked up in the visual tree on every scroll
            // event.
            ScrollViewer ALnamesScrollView = GetDescendantByType(listBoxNameInTheGroup,
                    typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer subBLalNamesScrollView = GetDescendantByType(listBoxChannelsInTheGroup,
                    typeof(ScrollViewer)) as ScrollViewer;

            subBLalNamesScrollView.ScrollToVerticalOffset(ALnamesScrollView.VerticalOffset);
        }


        private void listBoxChannelsInTheGroup_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Same coupling in the other direction: scrolling the channel column moves the name
            // column to the same offset.
            ScrollViewer ALnamesScrollView = GetDescendantByType(listBoxChannelsInTheGroup,
                typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer subBLnamesScrollView = GetDescendantByType(listBoxNameInTheGroup,
                typeof(ScrollViewer)) as ScrollViewer;

            subBLnamesScrollView.ScrollToVerticalOffset(ALnamesScrollView.VerticalOffset);
        }

        private void listBoxChannelsInTheGroup_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Mirrors the selection between the two group lists. Setting the index the other list
            // already has raises no SelectionChanged, so the pair does not loop.
            listBoxNameInTheGroup.SelectedIndex = listBoxChannelsInTheGroup.SelectedIndex;
        }

        private void listBoxNameInTheGroup_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            listBoxChannelsInTheGroup.SelectedIndex = listBoxNameInTheGroup.SelectedIndex;
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            // Returns every channel, empties the group lists, then reloads the signal names for
            // the type. Codes 5 and 6 match no case in getTheRightprotocol, so for them
            // listBoxName is not reloaded.
            clear();
            getTheRightprotocol(typeOfProtocol);
        }

        private void clear()
        {
            // The channel list is rebuilt in full, so the channels taken by the group are free
            // again. listBoxName is left as it is.
            fillSignalNames();
            while (listBoxChannelsInTheGroup.Items.Count > 0) listBoxChannelsInTheGroup.Items.RemoveAt(0);
            while (listBoxNameInTheGroup.Items.Count > 0) listBoxNameInTheGroup.Items.RemoveAt(0);
        }

        private void getGroupName()
        {
            // Any exception inside ends here and shows the name message. That includes a
            // non-numeric rate in buildProtocol and a bad hex digit or an overrun of dataBits in
            // getData.
            try
            {
                string textinTheTextBox;                

                textinTheTextBox = textBoxGroupName.Text;

                if (textinTheTextBox == "")
                {
                    MessageBox.Show("This protocol does not have a name. Please enter a valid name.", Title);
                }
                else
                {
                    // A name is refused if it equals an existing group name or any entry of
                    // modifiedChannelNames.
                    bool groupAlreadyExists = false;
                    for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++) 
                    {
                        if (textinTheTextBox == PatternGenerator.groupNames[i])
                        {
                            groupAlreadyExists = true;
                            break;
                        }
                    }
                    for (int i = 0; i < PatternGenerator.modifiedChannelNames.Length; i++)
                    {
                        if (textinTheTextBox == PatternGenerator.modifiedChannelNames[i])
                        {
                            groupAlreadyExists = true;
                            break;
                        }
                    }

                    if (!groupAlreadyExists)
                    {
                        if (listBoxChannelsInTheGroup.Items.Count > 0)
                        {
                            int groupIndex = 0;

                            int index = 0;
                            // Takes the first slot not yet built.
                            for (index = 0; index < PatternGenerator.maxNumberOfGroups; index++)
                            {
                                if (!PatternGenerator.isTheGroupBuilt[index])
                                {
                                    break;
                                }
                            }
                            groupIndex = index;

                            // buildProtocol runs before the list row is added, because the row
                            // shows groupNames[groupIndex], which buildProtocol sets.
                            buildProtocol(textinTheTextBox, groupIndex);

                            listBoxAvailableGroups.Items.Add(PatternGenerator.groupNames[groupIndex]);

                            if (!PatternGenerator.isProtocolSynchedWithEnable[groupIndex])
                            {
                                refLineIsNeeded = true;
                            }
                            // The row-to-slot map is refreshed so the new row can be selected for
                            // delete or modify.
                            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
                            // Reloads the signal names for another group of the same type. Its own
                            // name proposal swallows errors, so the next call is the one that
                            // reports the group limit.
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
                            // Returns the channels and empties the group lists. getData reads only
                            // the slot arrays, so the pattern is still drawn from the settings
                            // just stored.
                            clear();

                            editMode = false;

                            // The new group's pattern goes into dataBits last, after the slot is
                            // complete.
                            getData(groupIndex);
                        }
                        else
                        {
                            MessageBox.Show("There are no elements in the protocol.", Title);
                        }
                    }
                    else
                    {
                        MessageBox.Show("The name '"+ textinTheTextBox + "' is used for another protocol. Please enter a different name.", Title);
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter a valid name.", Title);                
            }
        }

        private void buildProtocol(string name, int index)
        {
            // Writes one group into slot index: channel map, name, flags and protocol code, then
            // the settings of its type, then one display format. All format flags are cleared
            // first, so the switch below leaves one set, or none when the decoding index is
            // outside 0 to 6.
            int SPIDecodeTags = 0;
            PatternGenerator.isGroupDisplayedInHexFormat[index] = false;
            PatternGenerator.isGroupDisplayedInBinaryFormat[index] = false;
            PatternGenerator.isGroupDisplayedInDecimalFormat[index] = false;
            PatternGenerator.isGroupDisplayedIn2sComplementFormat[index] = false;
            PatternGenerator.isGroupDisplayedInASCIIFormat[index] = false;
            PatternGenerator.isGroupDisplayedInAnalogFormat[index] = false;
            PatternGenerator.isGroupDisplayedInHTMLFormat[index] = false;
            PatternGenerator.isGroupDisplayedInOctalFormat[index] = false;

            

            // Reads the group lists and sets numberOfElements, which is stored at the end.
            getTheChannelsInTheGroup(index);
            PatternGenerator.groupNames[index] = name;

            PatternGenerator.isTheGroupBuilt[index] = true;
            PatternGenerator.isTheGroupAProtocol[index] = true;

            PatternGenerator.protocolCode[index] = typeOfProtocol;
            // the state of the button SPIchipSelectIsActiveHigh is in SPIchipSelectIsActiveHigh
            if (typeOfProtocol == 0 || typeOfProtocol == 1)
            {

                // SPI and quad SPI take their options from the fields the buttons set.
                PatternGenerator.isSPIChipSelectActiveHigh[index] = SPIchipSelectIsActiveHigh;
                PatternGenerator.isMSBTranferedFirst[index] = MSBIsTransferedFirst;
                PatternGenerator.isSPIModeRisingClock[index] = SPIModeRisingClock;
                PatternGenerator.isProtocolSynchedWithEnable[index] = SPISynchedWithEnable;

                // the state of the buttons in the decoding are in variables below
                try
                {
                    // Each parse has its own empty catch, so a box that does not parse leaves the
                    // slot's previous value in place.
                    PatternGenerator.numberOfBitsToDecode[index] = Int32.Parse(textSPIBoxDecoding.Text);
                }
                catch { }
                try
                {
                    PatternGenerator.SPIStartAtClockEdgeToDecode[index] = Int32.Parse(textSPIBoxDecodingStart.Text);
                }
                catch { }
                try
                {
                    PatternGenerator.SPIClockCyclesBetweenWords[index] = Int32.Parse(textSPIBoxClockCyclesBetweenWords.Text);
                }
                catch { }
                // Every type passes its decoding index through this one variable. CAN (6) sets
                // none, so it stays 0 and the group shows in hex.
                SPIDecodeTags = comboBoxSPIDecodingIndex;
            }

            if (typeOfProtocol == 2)
            {
                PatternGenerator.I2CdecodeCommandBytes[index] = decodeCommandBytes;                
                // isProtocolSynchedWithEnable holds each type's own sync choice: chip select for
                // SPI, start condition for I2C, frame break for SIM and RS232, reset pulse for
                // 1-Wire; false means marker A.
                PatternGenerator.isProtocolSynchedWithEnable[index] = I2CSynckWithStart;
                              
                SPIDecodeTags = comboBoxI2CDecodingIndex;
            }

            if (typeOfProtocol == 3)
            {
                PatternGenerator.SIMReportParityErrors[index] = SIMreportParityErrors;
                PatternGenerator.SIMGuardTimeIsOneBit[index] = SIMGuardTimeIsOneBit;
                PatternGenerator.SIMConventionIsDirect[index] = SIMConventionIsDirect;
                // Unlike the SPI parses, these have no catch, so a non-numeric rate throws to the
                // caller.
                PatternGenerator.baudRate[index] = Int32.Parse(textBoxBaudRate.Text);
                PatternGenerator.isProtocolSynchedWithEnable[index] = SIMsynchWithFrameBreak;

                SPIDecodeTags = comboBoxSIMDecodingIndex;
            }

            if (typeOfProtocol == 4)
            {
                PatternGenerator.isProtocolSynchedWithEnable[index] = IWireIsSynchedWithFrame;
                PatternGenerator.oneWireDataTransferRateIsStandard[index] = IWiredDataTransferIsStandard;

                SPIDecodeTags = comboBox1WireDecodingIndex;
            }

            if (typeOfProtocol == 5)
            {
                PatternGenerator.IsRS232LogicPolarityIsPositive[index] = RS232LogicPolarityIsPositive;
                PatternGenerator.isMSBTranferedFirst[index] = MSBIsTransferedFirst;
                PatternGenerator.isRS232NumberOfStopBitsIs1[index] = RS232NumberOfStopBitsIs1;
                PatternGenerator.isProtocolSynchedWithEnable[index] = RS232synchWithFrameBreak;
                PatternGenerator.baudRate[index] = Int32.Parse(textBoxBaudRateRS232.Text);
                PatternGenerator.numberOfBitsToDecode[index] = Int32.Parse(textBoxNumberOfDataBitsRS232.Text);
                PatternGenerator.RS232ParityIndex[index] = comboBoxRS232ParityIndex;

                SPIDecodeTags = comboBoxRS232DecodingIndex;
            }

            switch (SPIDecodeTags)
            {
                
                case 0:
                    PatternGenerator.isGroupDisplayedInHexFormat[index] = true;   
                    break;
                case 1:
                    PatternGenerator.isGroupDisplayedInBinaryFormat[index] = true;
                    break;
                case 2:
                    PatternGenerator.isGroupDisplayedInDecimalFormat[index] = true;
                    break;
                case 3:
                    PatternGenerator.isGroupDisplayedIn2sComplementFormat[index] = true;
                    break;
                case 4:
                    PatternGenerator.isGroupDisplayedInASCIIFormat[index] = true;
                    break;
                case 5:
                    PatternGenerator.isGroupDisplayedInHTMLFormat[index] = true;
                    break;
                case 6:
                    PatternGenerator.isGroupDisplayedInOctalFormat[index] = true;
                    break;
                default: break;
                
            }
            
            // The built count goes up by one per build. distructTheGroup lowers it, and create
            // compares it with maxNumberOfGroups.
            PatternGenerator.numberOfBuiltGroups++;
            PatternGenerator.numberOfelementsInTheGroup[index] = numberOfElements;            
        }

        /// <summary>
        /// Returns the slot that deleteGroup stored to its defaults and removes its row.
        /// </summary>
        private void distructTheGroup()
        {
            int index = groupIndexToBeDistructed;
            // The row is removed before the name is cleared, because it is found by
            // groupNames[index].
            listBoxAvailableGroups.Items.Remove(PatternGenerator.groupNames[index]);
            // Every per-slot setting goes back to a fixed default, e.g. binary display, MSB first,
            // rising clock, 4 decode bits and 9600 baud, so a later build in this slot starts from
            // known values.
            PatternGenerator.numberOfelementsInTheGroup[index] = 0;
            PatternGenerator.groupNames[index] = "";
            PatternGenerator.isTheGroupBuilt[index] = false;
            PatternGenerator.isTheGroupAProtocol[index] = false;
            PatternGenerator.protocolCode[index] = 0;

            PatternGenerator.isSPIChipSelectActiveHigh[index] = false;
            PatternGenerator.isMSBTranferedFirst[index] = true;
            PatternGenerator.isSPIModeRisingClock[index] = true;
            PatternGenerator.isProtocolSynchedWithEnable[index] = true;

            PatternGenerator.isGroupDisplayedInHexFormat[index] = false;
            PatternGenerator.isGroupDisplayedInDecimalFormat[index] = false;
            PatternGenerator.isGroupDisplayedIn2sComplementFormat[index] = false;
            PatternGenerator.isGroupDisplayedInASCIIFormat[index] = false;
            PatternGenerator.isGroupDisplayedInOctalFormat[index] = false;
            PatternGenerator.isGroupDisplayedInHTMLFormat[index] = false;

            PatternGenerator.isGroupDisplayedInBinaryFormat[index] = true;

            PatternGenerator.isMsbMsb[index] = true;

            PatternGenerator.numberOfBitsToDecode[index] = 4;
            PatternGenerator.SPIStartAtClockEdgeToDecode[index] = 0;
            PatternGenerator.SPIClockCyclesBetweenWords[index] = 1;

            PatternGenerator.I2CdecodeCommandBytes[index] = true;
                        
            PatternGenerator.SIMReportParityErrors[index] = true;
            PatternGenerator.SIMGuardTimeIsOneBit[index] = true;
            PatternGenerator.SIMConventionIsDirect[index] = true;
            PatternGenerator.baudRate[index] = 9600;

            PatternGenerator.oneWireDataTransferRateIsStandard[index] = true;

            PatternGenerator.IsRS232LogicPolarityIsPositive[index] = false;
            PatternGenerator.isRS232NumberOfStopBitsIs1[index] = false;
            PatternGenerator.isRS232GlitchFiltered[index] = true;
            PatternGenerator.RS232ParityIndex[index] = 0;
            PatternGenerator.RS232ChIndexInProtocol[index] = 0;
 
            // Matches the increment in buildProtocol.
            PatternGenerator.numberOfBuiltGroups--;

            // Only a real delete wipes the first 1000 entries of each address and data array, the
            // channel-to-name map and the row-to-channel map. It then disarms the flag.
            if (theGroupIsGoingTobeDeleted)
            {
                PatternGenerator.numberOfCyclesForThegroup[index] = 1;
                for (int i = 0; i < 1000; i++)
                {
                    PatternGenerator.numberOfCyclesForThegroup[index] = 1;
                    PatternGenerator.protocolAddress[index, i] = "";
                    PatternGenerator.protocolAddressQ2[index, i] = "";
                    PatternGenerator.protocolAddressQ3[index, i] = "";
                    PatternGenerator.protocolAddressQ4[index, i] = "";
                    PatternGenerator.protocolData[index, i] = "";
                    PatternGenerator.protocolDataQ2[index, i] = "";
                    PatternGenerator.protocolDataQ3[index, i] = "";
                    PatternGenerator.protocolDataQ4[index, i] = "";
                }

                for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                {
                    PatternGenerator.protocol[index, i] = "";
                    PatternGenerator.groups[index, i] = 0;
                }
                theGroupIsGoingTobeDeleted = false;
            }
        }

        private void getTheIndexOfTheGroupsInTheAvailableGroupListBox()
        {
            // Rebuilds the row-to-slot map by name: row i gets the first slot whose name equals
            // the row text. A row that matches no slot name keeps its previous entry.
            for (int i = 0; i < listBoxAvailableGroups.Items.Count; i++)
            {
                for (int j = 0; j < PatternGenerator.maxNumberOfGroups; j++)
                {
                    if (Convert.ToString(listBoxAvailableGroups.Items[i]) == PatternGenerator.groupNames[j])
                    {
                        protocolsIndexInTheAvaiableGroupWindow[i] = j;
                        break;
                    }
                }
            }
        }

        private void getTheIndexOfTheGroupsInTheAddedGroupListBox()
        {
            for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
            {
                for (int j = 0; j < PatternGenerator.maxNumberOfGroups; j++)
                {
                    if (Convert.ToString(listBoxAddedGroups.Items[i]) == PatternGenerator.groupNames[j])
                    {
                        protocolsIndexInTheAddedGroupWindow[i] = j;
                        break;
                    }
                }
            }
        }

        private void buttonAddGroups_Click(object sender, RoutedEventArgs e)
        {
            // Refreshed before use, because slots may have been built or destroyed since the last
            // call.
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();

            if (listBoxAvailableGroups.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a protocol.", Title);
            }
            else
            {
                string str = Convert.ToString(listBoxAvailableGroups.Items[listBoxAvailableGroups.SelectedIndex]);

                bool alreadyAdded = false;

                // A protocol is shown at most once; rows are compared by their text.
                for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
                {
                    if (str == Convert.ToString(listBoxAddedGroups.Items[i]))
                    {
                        alreadyAdded = true;
                        break;
                    }
                }
                if (!alreadyAdded)
                {
                    // The slot is found by name and flagged on PatternGenerator for display
                    // through groupIndexToBeAdded, addGroup[slot] and isTheGroupDisPlayed[slot].
                    for (int i = 0; i < PatternGenerator.maxNumberOfGroups; i++)
                    {
                        if (str == PatternGenerator.groupNames[i])
                        {
                            PatternGenerator.groupIndexToBeAdded = i;
                            PatternGenerator.addGroup[PatternGenerator.groupIndexToBeAdded] = true;
                            PatternGenerator.isTheGroupDisPlayed[i] = true;
                            break;
                        }
                    }
                    // The row is added even when no slot name matches; in that case no flags are
                    // set.
                    listBoxAddedGroups.Items.Add(str);
                }
                else
                {
                    MessageBox.Show("Protocol '" + str + "' is already displayed", Title);
                }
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
            }
            else
            {
                // The slot index is read from the map before the row is removed, because removal
                // shifts the rows below it. PatternGenerator is told through groupIndexToBeRemoved
                // and removeGroup[slot].
                getTheIndexOfTheGroupsInTheAddedGroupListBox();
                PatternGenerator.groupIndexToBeRemoved = protocolsIndexInTheAddedGroupWindow[listBoxAddedGroups.SelectedIndex];
                PatternGenerator.removeGroup[PatternGenerator.groupIndexToBeRemoved] = true;
                listBoxAddedGroups.Items.RemoveAt(listBoxAddedGroups.SelectedIndex);
                PatternGenerator.isTheGroupDisPlayed[PatternGenerator.groupIndexToBeRemoved] = false;
            }
        }

        private void textBoxGroupName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps protocolName equal to whatever is typed.
            protocolName = textBoxGroupName.Text;
        }

        private void textBoxGroupName_KeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
        }

        private void buttonCreateGroup_Click(object sender, RoutedEventArgs e)
        {            
            // Clears the edit lock whatever create decided, so the protocol buttons work again
            // even when the build was refused.
            create();
            inEditMode = false;
        }

        private void create()
        {
            // Checks that the signal list holds no required name still unassigned. For SPI, SCLK
            // and SS must both be in the group, plus at least one of MOSI and MISO. The check
            // fails as soon as SCLK or SS is found, or once both MOSI and MISO have been seen.
            // E.g. only MISO left passes; MOSI and MISO both left fails.
            bool allElementsAreInTheListBox = true;
            bool SPISS = false;
            bool SPIMOSI = false;
            bool SPIMISO = false;
            switch (typeOfProtocol)
            {
                case 0:
                    for (int i = 0; i < listBoxName.Items.Count; i++)
                    {
                        if (Convert.ToString(listBoxName.Items[i]) == "SCLK")
                        {
                            allElementsAreInTheListBox = false;
                            break;
                        }
                        else if (Convert.ToString(listBoxName.Items[i]) == "SS")
                        {
                            allElementsAreInTheListBox = false;
                            break;
                        }
                        else if (Convert.ToString(listBoxName.Items[i]) == "MOSI")
                        {
                            SPIMOSI = true;
                        }
                        else if (Convert.ToString(listBoxName.Items[i]) == "MISO")
                        {
                            SPIMISO = true;
                        }
                        if (SPIMOSI)
                        {
                            if (SPIMISO)
                            {
                                allElementsAreInTheListBox = false;
                                break;
                            }
                        }
                    }
                    break;
                // Every other type needs all its signals assigned, so any name left in listBoxName
                // refuses the build.
                case 1:
                    {
                        if (listBoxName.Items.Count > 0)
                        {
                            allElementsAreInTheListBox = false;
                        }
                    }
                    break;
                case 2:
                    {
                        if (listBoxName.Items.Count > 0)
                        {
                            allElementsAreInTheListBox = false;
                        }
                    }
                    break;
                case 3:
                    {
                        if (listBoxName.Items.Count > 0)
                        {
                            allElementsAreInTheListBox = false;
                        }
                    }
                    break;
                case 4:
                    {
                        if (listBoxName.Items.Count > 0)
                        {
                            allElementsAreInTheListBox = false;
                        }
                    }
                    break;
                case 5:
                    {
                        if (listBoxName.Items.Count > 0)
                        {
                            allElementsAreInTheListBox = false;
                        }
                    }
                    break;
                case 6:
                    {
                        if (listBoxName.Items.Count > 0)
                        {
                            allElementsAreInTheListBox = false;
                        }
                    }
                    break;
                default: break;
            }
            if (!allElementsAreInTheListBox)
            {
                MessageBox.Show("Please add other group elements.", Title);
            }
            else
            {
                // The group limit is checked against the built count before the name is validated.
                if (PatternGenerator.numberOfBuiltGroups == PatternGenerator.maxNumberOfGroups)
                {
                    MessageBox.Show("You have reached the maximum number of groups.", Title);
                }
                else
                {
                    getGroupName();
                }
            }
        }

        private void buttonModifyGroup_Click(object sender, RoutedEventArgs e)
        {
            if (listBoxAvailableGroups.SelectedIndex < 0)
            {
                MessageBox.Show("Please select a protocol.", Title);
            }
            else
            {
                // Locks the protocol buttons until create is clicked.
                inEditMode = true;
                // A second modify click while editing first builds the group being edited, under
                // the name now in the box.
                if (editMode)
                {
                    getGroupName();
                }
                clear();
                if (listBoxAvailableGroups.SelectedIndex < 0) listBoxAvailableGroups.SelectedIndex = 0;

                // The map is refreshed before use, because groups may have been destroyed since
                // the last refresh.
                getTheIndexOfTheGroupsInTheAvailableGroupListBox();
                int groupIndex = protocolsIndexInTheAvaiableGroupWindow[listBoxAvailableGroups.SelectedIndex];
                // The slot keeps this name until update destroys it, and getGroupName refuses any
                // name a slot still holds.
                textBoxGroupName.Text = PatternGenerator.groupNames[groupIndex];
                protocolName = textBoxGroupName.Text;
                // Loads the slot into the lists and fields before deleteGroup marks it, while its
                // data is still in place.
                getTheEditConditionFill(groupIndex);
                // Marks the slot for destruction on a later tick. theGroupIsGoingTobeDeleted is
                // not set on this path, so the pattern strings stay.
                deleteGroup();
                editMode = true;
            }
        }

        private void getTheEditConditionFill(int groupIndex)
        {      
            // Rebuilds the edit view from slot groupIndex. The group lists are filled first,
            // because getEditFill drops the names already in them.
            emptyTheListBoxes();

            // For each stored row, the channel's name is taken out of the free list, and the
            // channel and its signal name go into the group lists in stored row order.
            for (int j = 0; j < PatternGenerator.numberOfelementsInTheGroup[groupIndex]; j++)
            {
                int channel = PatternGenerator.groups[groupIndex, j];
                string str = PatternGenerator.channelNames[channel];
                for (int i = 0; i < listBoxChannels.Items.Count; i++)
                {
                    if (Convert.ToString(listBoxChannels.Items[i]) == str)
                    {
                        listBoxChannels.Items.RemoveAt(i);
                        break;
                    }
                } 
                
                listBoxChannelsInTheGroup.Items.Add(PatternGenerator.channelNames[channel]);
                listBoxNameInTheGroup.Items.Add(PatternGenerator.protocol[groupIndex, channel]);
            }

            // The slot's protocol code becomes the current type.
            typeOfProtocol = PatternGenerator.protocolCode[groupIndex];

            getEditFill(typeOfProtocol);


            if (typeOfProtocol == 0 || typeOfProtocol == 1)
            {
                // The decoding index comes from the format flags. If several are set the last
                // wins; with none set, the index keeps its previous value.
                if (PatternGenerator.isGroupDisplayedInHexFormat[groupIndex]) { comboBoxSPIDecodingIndex = 0; }
                if (PatternGenerator.isGroupDisplayedInBinaryFormat[groupIndex]) {comboBoxSPIDecodingIndex = 1;}
                if (PatternGenerator.isGroupDisplayedInDecimalFormat[groupIndex]) { comboBoxSPIDecodingIndex = 2; }
                if (PatternGenerator.isGroupDisplayedIn2sComplementFormat[groupIndex]) { comboBoxSPIDecodingIndex = 3; }
                if (PatternGenerator.isGroupDisplayedInASCIIFormat[groupIndex]) { comboBoxSPIDecodingIndex = 4; }
                if (PatternGenerator.isGroupDisplayedInHTMLFormat[groupIndex]) { comboBoxSPIDecodingIndex = 5; }
                if (PatternGenerator.isGroupDisplayedInOctalFormat[groupIndex]) { comboBoxSPIDecodingIndex = 6; }

                SPIchipSelectIsActiveHigh = PatternGenerator.isSPIChipSelectActiveHigh[groupIndex];
                MSBIsTransferedFirst = PatternGenerator.isMSBTranferedFirst[groupIndex];
                SPIModeRisingClock = PatternGenerator.isSPIModeRisingClock[groupIndex];
                SPISynchedWithEnable = PatternGenerator.isProtocolSynchedWithEnable[groupIndex];
                SPINumberOfSerialBitsToDecode = PatternGenerator.numberOfBitsToDecode[groupIndex];
                SPINStartAtEdgeToDecode = PatternGenerator.SPIStartAtClockEdgeToDecode[groupIndex];
                SPIClockEdgesBetweenWords = PatternGenerator.SPIClockCyclesBetweenWords[groupIndex];
            }
            if (typeOfProtocol == 2) {
                if (PatternGenerator.isGroupDisplayedInHexFormat[groupIndex]) { comboBoxI2CDecodingIndex = 0; }
                if (PatternGenerator.isGroupDisplayedInBinaryFormat[groupIndex]) { comboBoxI2CDecodingIndex = 1; }
                if (PatternGenerator.isGroupDisplayedInDecimalFormat[groupIndex]) { comboBoxI2CDecodingIndex = 2; }
                if (PatternGenerator.isGroupDisplayedIn2sComplementFormat[groupIndex]) { comboBoxI2CDecodingIndex = 3; }
                if (PatternGenerator.isGroupDisplayedInASCIIFormat[groupIndex]) { comboBoxI2CDecodingIndex = 4; }
                if (PatternGenerator.isGroupDisplayedInHTMLFormat[groupIndex]) { comboBoxI2CDecodingIndex = 5; }
                if (PatternGenerator.isGroupDisplayedInOctalFormat[groupIndex]) { comboBoxI2CDecodingIndex = 6; }
                decodeCommandBytes = PatternGenerator.I2CdecodeCommandBytes[groupIndex];
                I2CSynckWithStart = PatternGenerator.isProtocolSynchedWithEnable[groupIndex];
            }
            if (typeOfProtocol == 3)
            {
                if (PatternGenerator.isGroupDisplayedInHexFormat[groupIndex]) { comboBoxSIMDecodingIndex = 0; }
                if (PatternGenerator.isGroupDisplayedInBinaryFormat[groupIndex]) { comboBoxSIMDecodingIndex = 1; }
                if (PatternGenerator.isGroupDisplayedInDecimalFormat[groupIndex]) { comboBoxSIMDecodingIndex = 2; }
                if (PatternGenerator.isGroupDisplayedIn2sComplementFormat[groupIndex]) { comboBoxSIMDecodingIndex = 3; }
                if (PatternGenerator.isGroupDisplayedInASCIIFormat[groupIndex]) { comboBoxSIMDecodingIndex = 4; }
                if (PatternGenerator.isGroupDisplayedInHTMLFormat[groupIndex]) { comboBoxSIMDecodingIndex = 5; }
                if (PatternGenerator.isGroupDisplayedInOctalFormat[groupIndex]) { comboBoxSIMDecodingIndex = 6; }
                SIMsynchWithFrameBreak = PatternGenerator.isProtocolSynchedWithEnable[groupIndex];
                SIMreportParityErrors = PatternGenerator.SIMReportParityErrors[groupIndex];
                SIMGuardTimeIsOneBit = PatternGenerator.SIMGuardTimeIsOneBit[groupIndex];
                SIMConventionIsDirect = PatternGenerator.SIMConventionIsDirect[groupIndex];
                SIMRate = PatternGenerator.baudRate[groupIndex];
            }
            if (typeOfProtocol == 4)
            {

                if (PatternGenerator.isGroupDisplayedInHexFormat[groupIndex]) { comboBox1WireDecodingIndex = 0; }
                if (PatternGenerator.isGroupDisplayedInBinaryFormat[groupIndex]) { comboBox1WireDecodingIndex = 1; }
                if (PatternGenerator.isGroupDisplayedInDecimalFormat[groupIndex]) { comboBox1WireDecodingIndex = 2; }
                if (PatternGenerator.isGroupDisplayedIn2sComplementFormat[groupIndex]) { comboBox1WireDecodingIndex = 3; }
                if (PatternGenerator.isGroupDisplayedInASCIIFormat[groupIndex]) { comboBox1WireDecodingIndex = 4; }
                if (PatternGenerator.isGroupDisplayedInHTMLFormat[groupIndex]) { comboBox1WireDecodingIndex = 5; }
                if (PatternGenerator.isGroupDisplayedInOctalFormat[groupIndex]) { comboBox1WireDecodingIndex = 6; }
                IWireIsSynchedWithFrame = PatternGenerator.isProtocolSynchedWithEnable[groupIndex];
                IWiredDataTransferIsStandard = PatternGenerator.oneWireDataTransferRateIsStandard[groupIndex];
            }

            if (typeOfProtocol == 5)
            {
                if (PatternGenerator.isGroupDisplayedInHexFormat[groupIndex]) { comboBoxRS232DecodingIndex = 0; }
                if (PatternGenerator.isGroupDisplayedInBinaryFormat[groupIndex]) { comboBoxRS232DecodingIndex = 1; }
                if (PatternGenerator.isGroupDisplayedInDecimalFormat[groupIndex]) { comboBoxRS232DecodingIndex = 2; }
                if (PatternGenerator.isGroupDisplayedIn2sComplementFormat[groupIndex]) { comboBoxRS232DecodingIndex = 3; }
                if (PatternGenerator.isGroupDisplayedInASCIIFormat[groupIndex]) { comboBoxRS232DecodingIndex = 4; }
                if (PatternGenerator.isGroupDisplayedInHTMLFormat[groupIndex]) { comboBoxRS232DecodingIndex = 5; }
                if (PatternGenerator.isGroupDisplayedInOctalFormat[groupIndex]) { comboBoxRS232DecodingIndex = 6; }
                comboBoxRS232ParityIndex = PatternGenerator.RS232ParityIndex[groupIndex];
                RS232NumberOfSerialBitsToDecode = PatternGenerator.numberOfBitsToDecode[groupIndex];
                RS232synchWithFrameBreak = PatternGenerator.isProtocolSynchedWithEnable[groupIndex];
                RS232LogicPolarityIsPositive = PatternGenerator.IsRS232LogicPolarityIsPositive[groupIndex];
                MSBIsTransferedFirst = PatternGenerator.isMSBTranferedFirst[groupIndex];
                RS232NumberOfStopBitsIs1 = PatternGenerator.isRS232NumberOfStopBitsIs1[groupIndex];
                RS232BaudRate = PatternGenerator.baudRate[groupIndex];
            }
            // Repaints the panel and buttons from the loaded fields. No default name is proposed,
            // so the box keeps the edited group's name.
            getSetUp();
        }

        /// <summary>
        /// Lists the type's signal names, then removes those already in the group.
        /// </summary>
        private void getEditFill(int typeOfProtocol)
        {
            // Lists every signal name of the type, in the same order as the matching get method.
            switch (typeOfProtocol)
            {
                case 0: 
                    {
                        listBoxName.Items.Add("SS");
                        listBoxName.Items.Add("SCLK");
                        listBoxName.Items.Add("MOSI");
                        listBoxName.Items.Add("MISO");
                    }
                    break;
                case 1:
                    {
                        listBoxName.Items.Add("SS");
                        listBoxName.Items.Add("SCLK");
                        listBoxName.Items.Add("IO3");
                        listBoxName.Items.Add("IO2");
                        listBoxName.Items.Add("IO1");
                        listBoxName.Items.Add("IO0");
                    }
                    break;
                case 2:
                    {
                        listBoxName.Items.Add("SDA");
                        listBoxName.Items.Add("SCL");
                    }
                    break;
                case 3:
                    listBoxName.Items.Add("I/O");
                    break;
                    case 4:
                    listBoxName.Items.Add("I/O");
                    break;
                case 5:
                    listBoxName.Items.Add("TX");
                    break;
                case 6:
                    listBoxName.Items.Add("CAN");
                    break;
                default: break;
            }

            // Marks each listed name that is already in the group list.
            bool[] namesIsInTheInTheGroupList = new bool[listBoxName.Items.Count];

            for (int i = 0; i < listBoxName.Items.Count; i++)
            {
                namesIsInTheInTheGroupList[i] = false;
                for (int j = 0; j < listBoxNameInTheGroup.Items.Count; j++)
                {
                    if (Convert.ToString(listBoxName.Items[i]) == (Convert.ToString(listBoxNameInTheGroup.Items[j])))
                    {
                        namesIsInTheInTheGroupList[i] = true;
                        break;
                    }
                }
            }
            // Each removal shifts the later items up by one, so the removal index is i minus the
            // removals so far. E.g. with SS, SCLK, MOSI, MISO and SCLK and MOSI in the group: i =
            // 1 removes at 1, then i = 2 removes at 2 - 1 = 1 where MOSI has moved, leaving SS and
            // MISO.
            int decrement = 0;
            for (int i = 0; i < namesIsInTheInTheGroupList.Length; i++)
            {
                int index = i - decrement;
                if (namesIsInTheInTheGroupList[i])
                {
                    listBoxName.Items.RemoveAt(index);
                    decrement++;
                }
            }
        }
               
        private void getTheRightprotocol(int codeForTheProtocol)
        {
            // Reloads the signal list through the protocol's get method for codes 0 to 4. Codes 5
            // and 6 match no case, so only the channel list is refilled.
            switch (codeForTheProtocol)
            {
                case 0: getSPI(); break;
                case 1: getQuadSPI(); break;
                case 2: getI2c(); break;
                case 3: getSIM(); break;
                case 4: get1Wire(); break;
            }
            fillSignalNames();           
        }

        private void buttonDeletegroup_Click(object sender, RoutedEventArgs e)
        {

            // Set only when a row is selected, so a click with nothing selected does not arm the
            // wipe for a later destruction.
            theGroupIsGoingTobeDeleted = listBoxAvailableGroups.SelectedIndex >= 0;
            // The map is refreshed before deleteGroup reads it.
            getTheIndexOfTheGroupsInTheAvailableGroupListBox();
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
                // Only marks the slot; update destroys it on a tick when
                // groupIsTakenOutOfTheListBoxes is set.
                groupIndexToBeDistructed = protocolsIndexInTheAvaiableGroupWindow[listBoxAvailableGroups.SelectedIndex];
                distruct = true;
                // Set at once when the group is not displayed, so the next tick destroys it.
                PatternGenerator.groupIsTakenOutOfTheListBoxes = true;
                for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
                {
                    // The rows are compared as objects, so this is reference equality of the
                    // stored strings.
                    if (listBoxAddedGroups.Items[i] == listBoxAvailableGroups.SelectedItem)
                    {
                        // A displayed group is first removed from the added list and flagged for
                        // removal. The shared flag is cleared, so destruction waits until
                        // groupIsTakenOutOfTheListBoxes is set again.
                        PatternGenerator.groupIsTakenOutOfTheListBoxes = false;
                        listBoxAddedGroups.SelectedIndex = i;
                        remove();
                        break;
                    }
                }
            }
        }        

        public void update(object o, EventArgs sender)
        {
            // Bring-to-front is a one-tick request: Topmost is set and the request cleared, and
            // the next tick sets Topmost back to false.
            if(!PatternGenerator.bringProtocolWindowToFront) 
            {
                Topmost = false;
            }
            else 
            {
                Topmost = true;
                PatternGenerator.bringProtocolWindowToFront = false;                
            }

            // Drops the row of slot groupIndexToBeRemoved from the added list, found by name, then
            // clears the flag.
            if (PatternGenerator.aGroupIsRemoved)
            {
                for (int i = 0; i < listBoxAddedGroups.Items.Count; i++)
                {
                    string conversion = Convert.ToString(listBoxAddedGroups.Items[i]);
                    if (PatternGenerator.groupNames[PatternGenerator.groupIndexToBeRemoved] == conversion)
                    {
                        listBoxAddedGroups.SelectedIndex = i;
                        listBoxAddedGroups.Items.RemoveAt(i);
                        break;
                    }
                }
                PatternGenerator.aGroupIsRemoved = false;
            }

            // A reset request empties both lists and closes the window.
            if (PatternGenerator.resetAndCloseGroupWindow)
            {
                while (listBoxAvailableGroups.Items.Count > 0) listBoxAvailableGroups.Items.RemoveAt(0);
                while (listBoxAddedGroups.Items.Count > 0) listBoxAddedGroups.Items.RemoveAt(0);
                PatternGenerator.resetAndCloseGroupWindow = false;
                this.Close();
            }

            // Deferred destruction needs both distruct and groupIsTakenOutOfTheListBoxes. The
            // shared flag is cleared either way.
            if (PatternGenerator.groupIsTakenOutOfTheListBoxes)
            {
                if (distruct)
                {
                    distructTheGroup();
                    distruct = false;
                }
                PatternGenerator.groupIsTakenOutOfTheListBoxes = false;
            }
            if (PatternGenerator.closeProtocolWindow)
            {
                Close();
                PatternGenerator.closeProtocolWindow = false;
            }

            // The default name is proposed on the first tick, after the group arrays are ready,
            // and only once per window. With every default name taken it throws; the box is
            // then left empty.
            if (!isTheNameTextBoxFilled)
            {
                try { writeNamesInTheGroupNameTextBox(); } catch { }
                isTheNameTextBoxFilled = true;
            }
        }

        // deconstructor
        ~patternGeneratorProtocols()
        {
            GC.Collect();
        }

        /// <summary>
        /// Empties the signal name list and both group lists. The channel list is left for
        /// fillSignalNames to rebuild.
        /// </summary>
        private void emptyTheListBoxes()
        {
            while (listBoxName.Items.Count > 0) listBoxName.Items.RemoveAt(0);
            while (listBoxChannelsInTheGroup.Items.Count > 0) listBoxChannelsInTheGroup.Items.RemoveAt(0);
            while (listBoxNameInTheGroup.Items.Count > 0) listBoxNameInTheGroup.Items.RemoveAt(0);
        }

        private void buttonSPI_Click(object sender, RoutedEventArgs e)
        {
            // The wizard close request is raised even when editing blocks the switch.
            closeDataWizard = true;

            // While a group is being edited, the type cannot change.
            if (inEditMode)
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
            // The order matters: lists emptied, names added, type set, then the name proposal and
            // getSetUp, which both read typeOfProtocol.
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
        /// Lowers the bit count to 4 before getSetUp writes it into the box, so the text handler
        /// does not show its 4-bit message for quad SPI.
        /// </summary>
        private void getQuadSPI()
        {if (SPINumberOfSerialBitsToDecode > 4)
            {
                SPINumberOfSerialBitsToDecode = 4;
            }

            emptyTheListBoxes();
            listBoxName.Items.Add("SS");
            listBoxName.Items.Add("SCLK");
            listBoxName.Items.Add("IO3");
            listBoxName.Items.Add("IO2");
            listBoxName.Items.Add("IO1");
            listBoxName.Items.Add("IO0");
            // Quad SPI needs all six names assigned before create accepts the group.
            typeOfProtocol = 1;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }

        private void buttonQuadSPI_Click(object sender, RoutedEventArgs e)
        {
            closeDataWizard = true;
            if (inEditMode)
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
            closeDataWizard = true;
            if (inEditMode)
            {
                MessageBox.Show("Please finish editing.", Title);
            }
            else
            {
                getI2c();
            }
        }

        /// <summary>
        /// RS232 has one signal, TX, and create accepts the group once it is assigned.
        /// </summary>
        private void getRS232()
        {
            emptyTheListBoxes();
            listBoxName.Items.Add("TX");
            typeOfProtocol = 5;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }

        private void buttonRS232_Click(object sender, RoutedEventArgs e)
        {
            closeDataWizard = true;
            if (inEditMode)
            {
                MessageBox.Show("Please finish editing.", Title);
            }
            else
            {
                getRS232();
            }
        }

        /// <summary>
        /// Code 6 matches no case in getSetUp, so the panel shown before stays and every protocol
        /// button is painted off.
        /// </summary>
        private void getCAN()
        {
            emptyTheListBoxes();
            listBoxName.Items.Add("CAN");
            typeOfProtocol = 6;
            try { writeNamesInTheGroupNameTextBox(); } catch { }
            fillSignalNames();
            getSetUp();
        }

        private void buttonCAN_Click(object sender, RoutedEventArgs e)
        {
            closeDataWizard = true;
            if (inEditMode)
            {
                MessageBox.Show("Please finish editing.", Title);
            }
            else
            {
                getCAN();
            }
        }

        /// <summary>
        /// 1-Wire has a single I/O signal.
        /// </summary>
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
            closeDataWizard = true;
            if (inEditMode)
            {
                MessageBox.Show("Please finish editing.", Title);
            }
            else
            {
                get1Wire();
            }
        }

        /// <summary>
        /// SIM also has a single I/O signal; its panel takes the rate and the convention, guard
        /// time, parity and sync options.
        /// </summary>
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
            closeDataWizard = true;
            if (inEditMode)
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
            // Each option handler stores its value and calls getSetUp, which repaints the pair of
            // buttons and also reselects the first rows of the name and channel lists.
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
            // Storing the index then calling getSetUp sets the combo to the same index, which
            // raises no further SelectionChanged.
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

        private void textBoxBaudRateRS232_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Keeps the rate between 1 and 25,000,000. Rewriting the text fires this handler
                // again with the new value. E.g. "-19200" becomes 19200, "0" becomes 9600 and
                // "30000000" becomes 25000000. Empty or non-numeric text, or a value beyond int,
                // throws, and the box is reset to 9600 with a beep.
                RS232BaudRate = Convert.ToInt32(textBoxBaudRateRS232.Text);
                if (RS232BaudRate < 0)
                {
                    RS232BaudRate = -RS232BaudRate;
                    textBoxBaudRateRS232.Text = Convert.ToString(RS232BaudRate);
                }

                if (RS232BaudRate < 1)
                {
                    RS232BaudRate = 9600;
                    textBoxBaudRateRS232.Text = Convert.ToString(9600);
                }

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
                // Convert.ToInt16 accepts at most 32767; beyond that, or with empty or non-numeric
                // text, the box is reset to 8. A negative count is made positive. Above 16 a
                // message is shown and the box set to 16, whose re-entry stores 16. Zero is
                // accepted.
                RS232NumberOfSerialBitsToDecode = Convert.ToInt16(textBoxNumberOfDataBitsRS232.Text);
                if (RS232NumberOfSerialBitsToDecode < 0)
                {
                    RS232NumberOfSerialBitsToDecode = -RS232NumberOfSerialBitsToDecode;
                    textBoxNumberOfDataBitsRS232.Text = Convert.ToString(RS232NumberOfSerialBitsToDecode);
                }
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

        private void textSPIBoxDecoding_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The cap depends on the current type: 16 for SPI (0) and 4 for quad SPI (1);
                // other types only get the sign change. E.g. typing 6 under quad SPI shows the
                // message and the box becomes 4. Empty or non-numeric text resets the box to 4.
                SPINumberOfSerialBitsToDecode = Convert.ToInt16(textSPIBoxDecoding.Text);
                if (SPINumberOfSerialBitsToDecode < 0)
                {
                    SPINumberOfSerialBitsToDecode = -SPINumberOfSerialBitsToDecode;
                    textSPIBoxDecoding.Text = Convert.ToString(SPINumberOfSerialBitsToDecode);
                }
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
                // Negative values become positive, and empty or non-numeric text becomes 0. There
                // is no upper bound here.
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
                // Zero and negative values become 1, so in getData each word is followed by at
                // least two samples.
                SPIClockEdgesBetweenWords  = Convert.ToInt16(textSPIBoxClockCyclesBetweenWords.Text);
                if (SPIClockEdgesBetweenWords < 1)
                {
                    SPIClockEdgesBetweenWords = 1;
                    textSPIBoxClockCyclesBetweenWords.Text = Convert.ToString(SPIClockEdgesBetweenWords);
                }
            }
            catch
            {
                System.Media.SystemSounds.Beep.Play();
                textSPIBoxClockCyclesBetweenWords.Text = "1";
            }
        }

        private void textBoxBaudRate_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The SIM rate follows the same rules as the RS232 rate: 1 to 25,000,000, with a
                // reset to 9600.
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

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging the title bar with the left button moves the window.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }

        }

        private void buttonWizard_Click(object sender, RoutedEventArgs e)
        {
            // The first click opens a wizard; later clicks close the one in wiz and open a fresh
            // one.
            if (!wizWindowIsAdded)
            {
                // No wizard is open to read a close request raised since (protocol switch,
                // closing this window), so the new wizard does not close on its first tick.
                closeDataWizard = false;
                wiz = new patternDataWizard();
                wiz.Show();
                wizWindowIsAdded = true;
                wiz.BringIntoView();
            }
            else
            {
                wiz.Close();
                wiz = new patternDataWizard();
                wiz.Show();
                wizWindowIsAdded = true;
                wiz.BringIntoView();
            }
        }

        /// <summary>
        /// Writes the bit pattern of a just-built group into PatternGenerator.dataBits, beginning
        /// at start. Channels are found by signal name in protocol[group, channel]. A name that is
        /// not found leaves its index at 0, so channel 0 is driven. Only SPI, quad SPI, I2C and
        /// RS232 groups have a pattern here; other types leave dataBits as it is.
        /// </summary>
        private void getData(int groupIndex)
        {
            // A local copy, advanced frame by frame, so each build begins at the same position.
            int start = patternGeneratorProtocols.start;
            // Each type looks up only its own signal names; the indices a type does not use stay 0
            // and are not written.
            int chIndex = 0;
            int q2chIndex = 0;
            int q3chIndex = 0;
            int q4chIndex = 0;
            int sScchIndex = 0;
            int clkChIndex = 0;
            

            // For SPI, MOSI is the data line, SS the chip select and SCLK the clock.
            if (PatternGenerator.protocolCode[groupIndex] == 0)
            {
                for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                {
                    if (PatternGenerator.protocol[groupIndex, i] == "MOSI")
                    {
                        chIndex = i;
                        break;
                    }
                }
                for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                {
                    if (PatternGenerator.protocol[groupIndex, i] == "SS")
                    {
                        sScchIndex = i;
                        break;
                    }
                }
                for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                {
                    if (PatternGenerator.protocol[groupIndex, i] == "SCLK")
                    {
                        clkChIndex = i;
                        break;
                    }
                }
            }
            // Quad SPI lanes: IO0 carries the main strings, and IO1 to IO3 carry the Q2 to Q4
            // strings.
            if(PatternGenerator.protocolCode[groupIndex] == 1)
            {
                for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                {
                    if (PatternGenerator.protocol[groupIndex, i] == "IO0")
                    {
                        chIndex = i;
                        break;
                    }
                }
                for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                {
                    if (PatternGenerator.protocol[groupIndex, i] == "IO1")
                    {
                        q2chIndex = i;
                        break;
                    }
                }
                for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                {
                    if (PatternGenerator.protocol[groupIndex, i] == "IO2")
                    {
                        q3chIndex = i;
                        break;
                    }
                }
                for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                {
                    if (PatternGenerator.protocol[groupIndex, i] == "IO3")
                    {
                        q4chIndex = i;
                        break;
                    }
                }
                for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                {
                    if (PatternGenerator.protocol[groupIndex, i] == "SS")
                    {
                        sScchIndex = i;
                        break;
                    }
                }
                for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                {
                    if (PatternGenerator.protocol[groupIndex, i] == "SCLK")
                    {
                        clkChIndex = i;
                        break;
                    }
                }
            }
            if (PatternGenerator.protocolCode[groupIndex] == 2)
            {
                for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                {
                    if (PatternGenerator.protocol[groupIndex, i] == "SDA")
                    {
                        chIndex = i;
                        break;
                    }
                }
                for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                {
                    if (PatternGenerator.protocol[groupIndex, i] == "SCL")
                    {
                        clkChIndex = i;
                        break;
                    }
                }
            }

            if (PatternGenerator.protocolCode[groupIndex] == 5)
            {
                for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
                {
                    if (PatternGenerator.protocol[groupIndex, i] == "TX")
                    {
                        chIndex = i;
                        break;
                    }
                }
            }
            

            // Both I2C lines idle high over the whole memory, so every sample not written below
            // reads high, including the gaps between transactions.
            if(PatternGenerator.protocolCode[groupIndex] == 2)
            {
                int bitIndex = 7;
                int increment = -1;

                for (int j = 0; j < SignalGenerator.memorySize; j++)
                {
                    PatternGenerator.dataBits[chIndex, j] = true;
                    PatternGenerator.dataBits[clkChIndex, j] = true;
                }

                // Each cycle is one transaction: start condition, the bytes, a gap, then the stop
                // condition. start keeps growing across cycles.
                for (int i = 0; i < PatternGenerator.numberOfCyclesForThegroup[groupIndex]; i++)
                {
                    // Start condition: one sample with SDA low while SCL stays high, after the
                    // idle high. With start at 100000, data then begins on an odd sample.
                    PatternGenerator.dataBits[chIndex, start] = false;
                    PatternGenerator.dataBits[clkChIndex, start] = true;
                    start++;


                    // Address and data form one hex string. Each pair of characters is one byte,
                    // and an odd trailing character is dropped (L / 2).
                    string s = PatternGenerator.protocolAddress[groupIndex, i] + PatternGenerator.protocolData[groupIndex, i];
                    int L = s.Length;

                    for (int bytes = L / 2, j = 0; j < bytes; j++)
                    {

                        int k = 2 * j;
                        string str0 = Convert.ToString(s[k]);
                        string str1 = Convert.ToString(s[k + 1]);
                        int val0 = Convert.ToInt16(str0, 16);
                        int val1 = Convert.ToInt16(str1, 16);

                        // E.g. "A0" gives 10 * 16 + 0 = 160.
                        byte dataNext = (byte)(val0 * 16 + val1);

                        // for the first byte the first bit is address bit. External delay in the instrument
                        if (j == 0)
                        {
                            // E.g. 0xA0 shifted gives 0x140, and the byte cast keeps 0x40: bit 7
                            // is dropped and bit 0 becomes 0.
                            dataNext = (byte)(dataNext << 1);
                        }

                        // Sixteen samples per byte, two per bit, MSB first: index falls by one
                        // after every odd count, so bits 7, 7, 6, 6 ... 0, 0 are read. SCL follows
                        // absolute sample parity; data begins odd, so each bit's first sample has
                        // SCL low and its second high. E.g. 0x40 puts SDA low for 2 samples, high
                        // for 2, then low for 12.
                        int index = bitIndex;
                        int count = 0;

                        for (int k8 = start; k8 < start + 16; k8++)
                        {
                            PatternGenerator.dataBits[chIndex, k8] = false;

                            if ((dataNext >> index) % 2 == 1)
                            {
                                PatternGenerator.dataBits[chIndex, k8] = true;
                            }

                            if (count % 2 == 1)
                            {
                                index += increment;
                            }

                            count++;

                            if (k8 % 2 == 1)
                            {
                                PatternGenerator.dataBits[clkChIndex, k8] = false;
                            }
                            else
                            {
                                PatternGenerator.dataBits[clkChIndex, k8] = true;
                            }
                        }


                        start += 16;

                        

                        // Two more samples add a ninth clock period with SDA held low after each
                        // byte; start stays odd.
                        for (int q = start; q < start + 2; q++)
                        {
                            if (q % 2 == 1)
                            {
                                PatternGenerator.dataBits[clkChIndex, q] = false;
                            }
                            else
                            {
                                PatternGenerator.dataBits[clkChIndex, q] = true;
                            }
                            PatternGenerator.dataBits[chIndex, q] = false;
                        }

                        start += 2;

                    }                       
                    // The gap between transactions reuses the slot's SPIClockCyclesBetweenWords:
                    // two samples per cycle, left at idle high.
                    start += 2 * PatternGenerator.SPIClockCyclesBetweenWords[groupIndex];  

                    // One sample with both lines high ends the transaction; start then moves on
                    // for the next cycle.
                    PatternGenerator.dataBits[chIndex, start] = true;
                    PatternGenerator.dataBits[clkChIndex, start] = true;
                    start++;
                }                
            }
            else if (PatternGenerator.protocolCode[groupIndex] == 5)
            {
                // Samples per bit: the bit time 1 / baud divided by the clock period in seconds,
                // truncated. clockPeriod is divided by 1e9, so it is read in nanoseconds. E.g.
                // 9600 baud with a clock period of 10 gives about 104.17 microseconds / 10 ns =
                // 10416 samples per bit.
                double experessedinSeconds = 1 / (double)PatternGenerator.baudRate[groupIndex];
                double getclockPeriodinSeconds = PatternGenerator.clockPeriod / 1e9;

                int divider = (int)(experessedinSeconds / getclockPeriodinSeconds);
                int numberOfStopBits = 2;
                if (PatternGenerator.isRS232NumberOfStopBitsIs1[groupIndex])
                {
                    numberOfStopBits = 1;
                }

                int numberOfParityBits = 1;
                if(PatternGenerator.RS232ParityIndex[groupIndex] == 0)
                {
                    numberOfParityBits = 0;
                }

                // Frame length in bits: one start bit, the data bits, the stop bits and an
                // optional parity bit. E.g. 8 data bits, 1 stop bit and no parity give 10 bits, so
                // skip = 10 * divider samples per frame.
                int numberOfBits = 1 + PatternGenerator.numberOfBitsToDecode[groupIndex] + numberOfStopBits + numberOfParityBits;

                int skip = numberOfBits * divider;

                bool[] bitMap = new bool[numberOfBits];
 

                // TX idles high before the frames are drawn; the frames follow each other with no
                // idle time between them.
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                    PatternGenerator.dataBits[chIndex, i] = true;

                // MSB first reads each hex character from bit 3 down and the characters left to
                // right. LSB first reads from bit 0 up and the characters right to left. E.g. "A5"
                // LSB first gives 1,0,1,0 from '5' then 0,1,0,1 from 'A', which is 0xA5 sent low
                // bit first.
                int index = 3;
                int increment = -1;

                if (!PatternGenerator.isMSBTranferedFirst[groupIndex])
                {
                    index = 0;
                    increment = 1;
                }

                for (int i = 0; i < PatternGenerator.numberOfCyclesForThegroup[groupIndex]; i++)
                {
                    // bitMap[0] is the start bit, low before any inversion. Data starts at
                    // bitMap[1], four bits per hex character, so 8 data bits take two characters.
                    bitMap[0] = false;
                    string s = PatternGenerator.protocolAddress[groupIndex, i] + PatternGenerator.protocolData[groupIndex, i];
                    int L = s.Length;
                    int localIndex = 1;
                    for (int j = 0; j < L; j++)
                    {
                        int jj = j;
                        if (!PatternGenerator.isMSBTranferedFirst[groupIndex])
                        {
                            jj = L - (j + 1);
                        }
                        string str0 = Convert.ToString(s[jj]);
                        int val0 = Convert.ToInt16(str0, 16);

                        int bitIndex = index;
                        for (int k = localIndex; k < localIndex + 4; k++)
                        {
                            bitMap[k] = false;
                            if ((val0 >> bitIndex) % 2 == 1)
                            {
                                bitMap[k] = true;
                            }
                            bitIndex += increment;
                        }
                        localIndex += 4;
                    }
                    // The stop bits follow the data bits and the parity bit, when there is one,
                    // takes the last position. Odd parity (index 1) makes the count of ones in the
                    // data and parity bits odd, even parity (index 2) makes it even.
                    bitMap[PatternGenerator.numberOfBitsToDecode[groupIndex] + 1] = true;
                    if (numberOfStopBits == 2)
                    {
                        bitMap[PatternGenerator.numberOfBitsToDecode[groupIndex] + 2] = true;
                    }
                    if (numberOfParityBits == 1)
                    {
                        // E.g. data 0xA5 has four ones. Odd parity starts true and toggles four
                        // times, ending true, for five ones in all; even parity ends false.
                        bool parityBit = PatternGenerator.RS232ParityIndex[groupIndex] == 1;
                        for (int k = 1; k <= PatternGenerator.numberOfBitsToDecode[groupIndex]; k++)
                        {
                            if (bitMap[k]) parityBit = !parityBit;
                        }
                        bitMap[numberOfBits - 1] = parityBit;
                    }

                    // Each bitMap entry m fills divider samples, with m = (j - start) / divider.
                    // If the bit time is shorter than the clock period, divider is 0, skip is 0
                    // and nothing is drawn.
                    for (int j = start; j < start + skip;)
                    {
                        for (int k = 0; k < divider; k++)
                        {
                            int m = (j - start) / divider;
                            PatternGenerator.dataBits[chIndex, j + k] = bitMap[m];
                        }
                        j += divider;
                    }
                    start += skip;
                }
                // With negative polarity the whole TX channel is inverted, idle included, so it
                // idles low and the start bit is high.
                if (!PatternGenerator.IsRS232LogicPolarityIsPositive[groupIndex])
                {
                    for (int i = 0; i < SignalGenerator.memorySize; i++)
                        PatternGenerator.dataBits[chIndex, i] = !PatternGenerator.dataBits[chIndex, i];
                }


                    
            }
            else if (PatternGenerator.protocolCode[groupIndex] == 0 || PatternGenerator.protocolCode[groupIndex] == 1)
            {

                SPINStartAtEdgeToDecode = 0;

                int index = 3;
                int increment = -1;

                // Before drawing, data is low, SS high and the clock low over the whole memory (in
                // quad SPI the other lanes are low too). These are the values seen between words.
                for (int j = 0; j < SignalGenerator.memorySize; j++)
                {
                    PatternGenerator.dataBits[chIndex, j] = false;
                    PatternGenerator.dataBits[sScchIndex, j] = true;
                    PatternGenerator.dataBits[clkChIndex, j] = false;
                }


                // Only the bit order inside each hex character changes with MSB/LSB; the
                // characters are always sent in string order.
                if (!PatternGenerator.isMSBTranferedFirst[groupIndex])
                {
                    index = 0;
                    increment = 1;
                }

                // The quad branch follows the window's typeOfProtocol rather than the slot's code.
                // They agree when getGroupName calls this, since buildProtocol has just copied one
                // into the other.
                if (typeOfProtocol == 1)
                {
                    for (int j = 0; j < SignalGenerator.memorySize; j++)
                    {
                        PatternGenerator.dataBits[q2chIndex, j] = false;
                        PatternGenerator.dataBits[q3chIndex, j] = false;
                        PatternGenerator.dataBits[q4chIndex, j] = false;                        
                    }

                    for (int i = 0; i < PatternGenerator.numberOfCyclesForThegroup[groupIndex]; i++)
                    {
                        string s = PatternGenerator.protocolAddress[groupIndex, i] + PatternGenerator.protocolData[groupIndex, i];
                        int L = s.Length;                        
                        for (int j = 0; j < L; j++)
                        {
                            string str0 = Convert.ToString(s[j]);
                            int val0 = Convert.ToInt16(str0, 16);
                            int bitIndex = index;
                            int count = 0;

                            // Each hex character takes 8 samples, two per bit, with SS low. The
                            // clock is low on even samples and high on odd ones. start begins at
                            // 100000 and moves by 8 and by even gaps, so each bit starts with the
                            // clock low and rises on its second sample. E.g. 'A' MSB first puts
                            // the lane high, low, high, low, two samples each.
                            for (int k = start; k < start + 8; k++)
                            {
                                PatternGenerator.dataBits[chIndex, k] = false;

                                if ((val0 >> bitIndex) % 2 == 1)
                                {
                                    PatternGenerator.dataBits[chIndex, k] = true;
                                }

                                if (count % 2 == 1)
                                {
                                    bitIndex += increment;
                                }

                                count++;
                                PatternGenerator.dataBits[sScchIndex, k] = false;

                                if (k % 2 == 0)
                                {
                                    PatternGenerator.dataBits[clkChIndex, k] = false;
                                }
                                else
                                {
                                    PatternGenerator.dataBits[clkChIndex, k] = true;
                                }
                            }
                            
                            // The same position j is read from the Q2, Q3 and Q4 strings, so each
                            // must be at least L characters long. These lanes share the clock and
                            // chip select samples drawn for IO0.
                            string str = PatternGenerator.protocolAddressQ2[groupIndex, i] + PatternGenerator.protocolDataQ2[groupIndex, i];
                            str0 = Convert.ToString(str[j]);

                             val0 = Convert.ToInt16(str0, 16);

                             bitIndex = index;

                             count = 0;

                            for (int k = start; k < start + 8; k++)
                            {
                                PatternGenerator.dataBits[q2chIndex, k] = false;

                                if ((val0 >> bitIndex) % 2 == 1)
                                {
                                    PatternGenerator.dataBits[q2chIndex, k] = true;
                                }

                                if (count % 2 == 1)
                                {
                                    bitIndex += increment;
                                }

                                count++;
                            }


                            str = PatternGenerator.protocolAddressQ3[groupIndex, i] + PatternGenerator.protocolDataQ3[groupIndex, i];
                            str0 = Convert.ToString(str[j]);
                            val0 = Convert.ToInt16(str0, 16);

                            bitIndex = index;

                             count = 0;

                            for (int k = start; k < start + 8; k++)
                            {
                                PatternGenerator.dataBits[q3chIndex, k] = false;

                                if ((val0 >> bitIndex) % 2 == 1)
                                {
                                    PatternGenerator.dataBits[q3chIndex, k] = true;
                                }

                                if (count % 2 == 1)
                                {
                                    bitIndex += increment;
                                }

                                count++;
                            }

                            str = PatternGenerator.protocolAddressQ4[groupIndex, i] + PatternGenerator.protocolDataQ4[groupIndex, i];
                            str0 = Convert.ToString(str[j]);
                            val0 = Convert.ToInt16(str0, 16);

                            bitIndex = index;

                            count = 0;

                            for (int k = start; k < start + 8; k++)
                            {
                                PatternGenerator.dataBits[q4chIndex, k] = false;

                                if ((val0 >> bitIndex) % 2 == 1)
                                {
                                    PatternGenerator.dataBits[q4chIndex, k] = true;
                                }

                                if (count % 2 == 1)
                                {
                                    bitIndex += increment;
                                }

                                count++;
                            }

                            // Advances once per character, after all four lanes are drawn at the
                            // same samples.
                            start += 8;
                        }
                        // The gap after each cycle: SS is back high and the clock idles low for 2
                        // * SPIClockCyclesBetweenWords samples.
                        start += 2 * PatternGenerator.SPIClockCyclesBetweenWords[groupIndex];
                    }
                }
                else
                {
                    // Single-lane SPI draws the same way, on MOSI only.
                    for (int i = 0; i < PatternGenerator.numberOfCyclesForThegroup[groupIndex]; i++)
                    {
                        string s = PatternGenerator.protocolAddress[groupIndex, i] + PatternGenerator.protocolData[groupIndex, i];
                        int L = s.Length;
                        for (int j = 0; j < L; j++)
                        {
                            string str0 = Convert.ToString(s[j]);
                            int val0 = Convert.ToInt16(str0, 16);

                            int bitIndex = index;
                            int count = 0;

                            for (int k = start; k < start + 8; k++)
                            {
                                PatternGenerator.dataBits[chIndex, k] = false;

                                if ((val0 >> bitIndex) % 2 == 1)
                                {
                                    PatternGenerator.dataBits[chIndex, k] = true;
                                }

                                if (count % 2 == 1)
                                {
                                    bitIndex += increment;
                                }

                                count++;
                                PatternGenerator.dataBits[sScchIndex, k] = false;

                                if (k % 2 == 0)
                                {
                                    PatternGenerator.dataBits[clkChIndex, k] = false;
                                }
                                else
                                {
                                    PatternGenerator.dataBits[clkChIndex, k] = true;
                                }
                            }
                            start += 8;
                        }
                        start += 2 * PatternGenerator.SPIClockCyclesBetweenWords[groupIndex];
                    }

                }

                // Falling-clock mode inverts the clock over the whole memory, so it idles high and
                // falls on each bit's second sample.
                if (!PatternGenerator.isSPIModeRisingClock[groupIndex])
                {
                    for (int j = 0; j < SignalGenerator.memorySize; j++)
                    {
                        PatternGenerator.dataBits[clkChIndex, j] = !PatternGenerator.dataBits[clkChIndex, j];
                    }
                }

                // An active-high chip select inverts SS everywhere: low while idle and high during
                // words.
                if (PatternGenerator.isSPIChipSelectActiveHigh[groupIndex])
                {
                    for (int j = 0; j < SignalGenerator.memorySize; j++)
                    {
                        PatternGenerator.dataBits[sScchIndex, j] = !PatternGenerator.dataBits[sScchIndex, j];
                    }
                }
            }
        }
        
        private void buttonCustomProtocol_Click(object sender, RoutedEventArgs e)
        {
            // Opens the custom protocol window, sets its flag on PatternGenerator, then closes
            // this window.
            Window wind = new patternGeneratorCustomProtocol();
            wind.Show();
            PatternGenerator.customProtocolWindowIsAdded = true;
            this.Close();
        }
    }    
}
