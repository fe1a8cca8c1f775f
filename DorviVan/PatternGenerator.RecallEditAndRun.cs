/*
 * Restores a saved session from a fixed-layout text file, loads captured samples from a file,
 * edits bit ranges of one channel, and sends the pattern to the USB device. The shared grid
 * `dataBits[channel, sample]` is what the two loaders fill and what the Copy, Paste and Reset menu
 * items change. Those menu items first call `getTextBoxes`, which checks the memory range typed by
 * the user and stores it in `fromMemory`/`toMemory`. `updatehardware` packs the grid into one word
 * per sample in `signalInThememoryForThePatternGenerator` and sends the words. The run and stop
 * buttons resend those words or zeros, and closing the window returns the device to its scope
 * set-up.
 */
using System;
using System.Windows;
using System.IO;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Runtime.InteropServices; // for dll.
using System.Printing;
using System.Windows.Media.TextFormatting;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SPIProtocol;
using I2CProtocol;
using UARTProtocol;
using SIM_I2C_Protocol;
using OneWireProtocol;

namespace DorviVan
{
    public partial class PatternGenerator : Window
    {
        
        /// <summary>
        /// Every value is assigned by its line position, so whatever writes these files must emit
        /// the same lines in the same order; adding a line anywhere shifts every later block. A
        /// parse failure jumps to the catch after some fields have already been overwritten, so the
        /// session can be left partly recalled.
        /// </summary>
        private void buttonRecallSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Raised for the whole recall and cleared by the finally, also when the dialog is
                // cancelled or the load throws.
                settingsAreRecalled = true;
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                // The dialog opens in a fixed subfolder of the user's Personal (Documents) folder,
                // and only .txt files are offered.
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + "PriveLia" + "\\";
                dlg.Filter = "(*.txt)|*.txt";
                dlg.DefaultExt = ".txt";
                bool? resultofDialog = dlg.ShowDialog();
                // ShowDialog returns false or null when the user cancels, so only a confirmed
                // choice changes any state.
                if (resultofDialog == true)
                {
                    string filename = dlg.FileName;
                    // The buffer is sized from the settings layout. That layout is a 45-line
                    // header, five lines per list-box item, per-channel and per-group blocks
                    // including two group-by-channel tables, and one line per memory sample. For
                    // example 16 items, 16 channels, 8 groups and 1024 samples give 45 + 80 + 96 +
                    // 8 * (28 + 32) + 1024 = 1725 lines. A longer file overruns the array and the
                    // catch shows the message.
                    int numberOfLinesInTheEntireFile = 45 + 5 * maxNumberOfItemsInTheListBox + 6 * maxNumberOfChannels + maxNumberOfGroups*(28+2*maxNumberOfChannels) + SignalGenerator.memorySize;
                    // Lines beyond the end of a shorter file stay null. Convert.ToInt16, ToByte
                    // and ToBoolean turn null into 0 or false, so a truncated data block loads as
                    // zeros. Double.Parse throws on null, so a file missing header lines ends in
                    // the catch.
                    string[] lines = new string[numberOfLinesInTheEntireFile];
                    int m = 0;
                    foreach (string line in System.IO.File.ReadAllLines(filename))
                    {
                        lines[m] = line;
                        m++;
                    }
                    // Header positions: 0 is the clock rate, 1 the clock period, 2 the
                    // synchronized-sampling flag, 3 the unknown-rate flag. Positions such as 4, 9,
                    // 10 and 40 to 44 are not read here but still take up their lines.
                    // Double.Parse uses the current culture, so the decimal separator must match
                    // the one used when the file was written.
                    clockRate = Double.Parse(lines[0]);
                    clockPeriod = Double.Parse(lines[1]);
                    synchronizedSampling = Convert.ToBoolean(lines[2]);
                    clockRateIsNotKnown = Convert.ToBoolean(lines[3]);
                    // With synchronized sampling the rate is shown in the external-clock box, as
                    // "NA" when it is unknown. Otherwise it goes to the internal clock-rate box.
                    if (synchronizedSampling)
                    {

                        doNotChangeTheSynchStatus = true;
                        if (clockRateIsNotKnown)
                        {
                            textBoxExternalClockrate.Text = "NA";
                        }
                        else
                        {
                            textBoxExternalClockrate.Text = Convert.ToString(clockRate);
                        }
                    }
                    else
                    {
                        doNotChangeTheSynchStatus = false;
                        textBoxClockrate.Text = Convert.ToString(clockRate);
                    }
                    memoryOffset = Double.Parse(lines[5]);
                    memorySpan = Double.Parse(lines[6]);
                    numberOfBuiltGroups = Convert.ToInt16(lines[7]);
                    showStateList = Convert.ToBoolean(lines[8]);
                    showTime = Convert.ToBoolean(lines[11]);
                    externalCk = Convert.ToBoolean(lines[15]);
                    addMarkers = Convert.ToBoolean(lines[19]);
                    addRefMarker = Convert.ToBoolean(lines[20]);
                    previousSynchronizedSampling = Convert.ToBoolean(lines[23]);
                    signalColumnOnly = Convert.ToBoolean(lines[24]);

                    chIdColumnAdded = Convert.ToBoolean(lines[25]);
                    chStatusColumnAdded = Convert.ToBoolean(lines[26]);
                    triggerPatternAColumnAdded = Convert.ToBoolean(lines[27]);
                    triggerPatternEdgeAColumnAdded = Convert.ToBoolean(lines[28]);
                    v1ColumnIsAdded = Convert.ToBoolean(lines[29]);
                    markerRefColumnIsAdded = Convert.ToBoolean(lines[30]);
                    startingRefPositionNormalized = Double.Parse(lines[33]);
                    refPositionInTheMemoryNormalized = Double.Parse(lines[34]);
                    triggerPositionInTheMemoryNormalized = Double.Parse(lines[35]);
                    memoryPreMarkerA = Convert.ToInt32(lines[36]);
                    PatterngeneratorStateList.referenceIsTrigger = Convert.ToBoolean(lines[37]);
                    // The item count is stored, but the blocks below always use the maximum sizes,
                    // so each block has its full length however many items are in use.
                    numberOfItemsInTheListBox = Convert.ToInt16(lines[38]);
                    scrollerOffset = Convert.ToInt16(lines[39]);


                   

                    for (int i = 45; i < 45 + maxNumberOfItemsInTheListBox; i++)
                    {
                        itemSize[i - 45] = Convert.ToInt16(lines[i]);
                    }

                    int j = 45 + maxNumberOfItemsInTheListBox;
                    for (int i = j; i < j + maxNumberOfItemsInTheListBox; i++)
                    {

                        inThisPositionIs[i - j] = Convert.ToInt16(lines[i]);
                    }

                    j = j + maxNumberOfItemsInTheListBox;
                    for (int i = j; i < j + maxNumberOfItemsInTheListBox; i++)
                    {

                        // Colour components go through Convert.ToByte, which throws
                        // OverflowException for values above 255; that ends the recall in the
                        // catch.
                        redC[i - j] = Convert.ToByte(lines[i]);
                    }

                    j = j + maxNumberOfItemsInTheListBox;
                    for (int i = j; i < j + maxNumberOfItemsInTheListBox; i++)
                    {
                        greenC[i - j] = Convert.ToByte(lines[i]);
                    }

                    j = j + maxNumberOfItemsInTheListBox;
                    for (int i = j; i < j + maxNumberOfItemsInTheListBox; i++)
                    {

                        blueC[i - j] = Convert.ToByte(lines[i]);
                    }

                    // `+ +maxNumberOfItemsInTheListBox` is a unary plus, so this advances j by one
                    // block like the other steps.
                    j = j + +maxNumberOfItemsInTheListBox;
                    for (int i = j; i < j + maxNumberOfChannels; i++)
                    {

                        // Channel names are taken as raw strings, so an empty line gives an empty
                        // name.
                        modifiedChannelNames[i - j] = lines[i];

                    }

                    j = j + maxNumberOfChannels;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        groupNames[i - j] = lines[i];

                    }

                    j = j + maxNumberOfGroups;
                    // The group-by-channel table is stored group by group: group k's entry for
                    // channel i is at j + i + k * maxNumberOfChannels. With 16 channels, group 2
                    // channel 5 is at j + 37.
                    for (int k = 0; k < maxNumberOfGroups; k++)
                    {
                        for (int i = 0; i < maxNumberOfChannels; i++)
                        {

                            int s = j + i + k * maxNumberOfChannels;
                            groups[k, i] = Convert.ToInt16(lines[s]);
                        }

                    }

                    // The offset skips the whole table, maxNumberOfGroups * maxNumberOfChannels
                    // lines.
                    j = j + maxNumberOfGroups * maxNumberOfChannels;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        isTheGroupBuilt[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    // This block is maxNumberOfChannels lines long even though it sits among
                    // per-group blocks, so both sizes matter for the offsets that follow.
                    for (int i = j; i < j + maxNumberOfChannels; i++)
                    {

                        numberOfelementsInTheGroup[i - j] = Convert.ToInt16(lines[i]);
                    }

                    j = j + maxNumberOfChannels;
                    for (int i = j; i < j + maxNumberOfChannels; i++)
                    {

                        isTheChannelDisplayed[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfChannels;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {


                        isTheGroupDisPlayed[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfChannels; i++)
                    {

                        channelsIntheAddChannelsListBox[i - j] = lines[i];
                    }

                    j = j + maxNumberOfChannels;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        groupIsAddedToThePlotterWindow[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    // Protocol names use the same group-major layout as the `groups` table above.
                    for (int k = 0; k < maxNumberOfGroups; k++)
                    {
                        for (int i = 0; i < maxNumberOfChannels; i++)
                        {

                            int s = j + i + k * maxNumberOfChannels;
                            protocol[k, i] = lines[s];
                        }

                    }

                    j = j + maxNumberOfGroups * maxNumberOfChannels;

                    // From here each group setting is a block of one line per group, in a fixed
                    // order: protocol flag, then the display formats, bit order, protocol code and
                    // enable-sync flag.
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        isTheGroupAProtocol[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        isGroupDisplayedInAnalogFormat[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {


                        isGroupDisplayedInBinaryFormat[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        isGroupDisplayedInASCIIFormat[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {


                        isGroupDisplayedInHexFormat[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        isGroupDisplayedInOctalFormat[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        isGroupDisplayedInHTMLFormat[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {


                        isGroupDisplayedInDecimalFormat[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        isGroupDisplayedIn2sComplementFormat[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        isMsbMsb[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        protocolCode[i - j] = Convert.ToInt16(lines[i]);
                    }
                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        isProtocolSynchedWithEnable[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    //************** Protocol-based Chips
                    j = j + maxNumberOfGroups;
                    // Twelve per-group protocol blocks follow, for SPI, I2C, SIM and one-wire. All
                    // are booleans or Int16 values except the SIM baud rate, which is Int32.
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        isSPIChipSelectActiveHigh[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        SPINumberOfBitsToDecode[i - j] = Convert.ToInt16(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        SPIStartAtClockEdgeToDecode[i - j] = Convert.ToInt16(lines[i]);
                    }
                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        SPIClockCyclesBetweenWords[i - j] = Convert.ToInt16(lines[i]);
                    }
                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        isSPIMSBIstransferedFirst[i - j] = Convert.ToBoolean(lines[i]);
                    }
                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        isSPIModeRisingClock[i - j] = Convert.ToBoolean(lines[i]);
                    }
                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        I2CdecodeCommandBytes[i - j] = Convert.ToBoolean(lines[i]);
                    }
                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        SIMGuardTimeIsOneBit[i - j] = Convert.ToBoolean(lines[i]);
                    }
                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        SIMConventionIsDirect[i - j] = Convert.ToBoolean(lines[i]);
                    }
                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        SIMReportParityErrors[i - j] = Convert.ToBoolean(lines[i]);
                    }
                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        oneWireDataTransferRateIsStandard[i - j] = Convert.ToBoolean(lines[i]);
                    }

                    j = j + maxNumberOfGroups;
                    for (int i = j; i < j + maxNumberOfGroups; i++)
                    {

                        SIMBaudRate[i - j] = Convert.ToInt32(lines[i]);
                    }



                    //******************
                    j = j + maxNumberOfGroups;
                    // The two trigger patterns are stored one line per channel as raw strings,
                    // edge pattern first.
                    for (int i = j; i < j + maxNumberOfChannels; i++)
                    {

                        triggerPatternEdgeA[i - j] = lines[i];
                    }
                    j = j + maxNumberOfChannels;
                    for (int i = j; i < j + maxNumberOfChannels; i++)
                    {

                        triggerPatternA[i - j] = lines[i];
                    }

                    j = j + maxNumberOfChannels;
                    // The sample block has one decimal word per line, one line per memory sample,
                    // and bit s of each word is channel s. In the 32-channel mode the words are
                    // parsed as UInt32 so that values with bit 31 set still parse; otherwise they
                    // are parsed as Int32.
                    if (calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer)
                    {
                        UInt32[] values = new UInt32[SignalGenerator.memorySize];
                        for (int i = j; i < j + SignalGenerator.memorySize; i++)
                        {

                            values[i - j] = Convert.ToUInt32(lines[i]);
                        }

                        for (int i = 0; i < SignalGenerator.memorySize; i++)
                        {
                            for (int s = 0; s < maxNumberOfChannels; s++)
                            {
                                // Shifting right by s and taking the remainder by 2 isolates bit
                                // s. For example, the word 5 sets channels 0 and 2 to true and all
                                // others to false.
                                if (((values[i] >> s) % 2) == 1)
                                {
                                    dataBits[s, i] = true;
                                }
                                else
                                {
                                    dataBits[s, i] = false;
                                }
                            }

                        }
                    }
                    else
                    {
                        int[] values = new int[SignalGenerator.memorySize];
                        for (int i = j; i <j + SignalGenerator.memorySize; i++)
                        {

                            values[i-j] = Convert.ToInt32(lines[i]);
                        }

                        for (int i = 0; i < SignalGenerator.memorySize; i++)
                        {
                            for (int s = 0; s < maxNumberOfChannels; s++)
                            {
                                if (((values[i] >> s) % 2) == 1)
                                {
                                    dataBits[s, i] = true;
                                }
                                else
                                {
                                    dataBits[s, i] = false;
                                }
                            }

                        }
                    }
                    // The zoom factor is the fraction of memory shown: a span of 512 with a memory
                    // of 1024 samples gives 0.5.
                    logicZoomFactor = memorySpan * 1.0 / SignalGenerator.memorySize;
                    // The refresh calls run only after every field has been loaded.
                    // `settingsAreRecalled` is cleared before `fillListBoxes` is raised.
                    getLabels();
                    getSetUp();
                    getMiniRefLine();
                    settingsAreRecalled = false;
                    fillListBoxes = true;
                }

            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Title);
            }
            finally { settingsAreRecalled = false; }
        }
        /// <summary>
        /// Clears the bit grid, the packed pattern words and the per-group protocol tables, so a
        /// new pattern starts from all channels low.
        /// </summary>
        void resetdataBits()
        {
            for (int j = 0; j < maxNumberOfChannels; j++)
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {

                    dataBits[j, i] = false;
                }
            }


            for (int i = 0; i < SignalGenerator.memorySize; i++)
            {
                signalInThememoryForThePatternGenerator[i] = 0;
            }
            // for protocols such as I2C

            for (int i = 0; i < maxNumberOfGroups; i++)
            {
                // initial value is 1; we enter 1 when a start condition is entered.
                numberOfCyclesForThegroup[i] = 1;
                // The bound of 1000 must not exceed the second dimension of `protocolAddress` and
                // `protocolData`, or this loop throws IndexOutOfRangeException.
                for (int j = 0; j < 1000; j++)
                {
                    protocolAddress[i, j] = "";
                    protocolData[i, j] = "";
                }
            }
        }
        /// <summary>
        /// Toggles the editor and reapplies the set-up. When the editor is switched off while its
        /// menu is open, the menu is hidden and the chosen item gets back its saved colour from
        /// `rC`, `gC` and `bC`.
        /// </summary>
        private void buttonEdit_Click(object sender, RoutedEventArgs e)
        {
            editorIsActive = !editorIsActive;
            getSetUp();
            if ((editorIsActive == false) && editrMenu.IsVisible)
            {
                editrMenu.Visibility = Visibility.Hidden;
                mainGrid.Children.Remove(stackPanelMemory);
                redColor[itemChosen] = rC;
                greenColor[itemChosen] = gC;
                blueColor[itemChosen] = bC;
                // The item is highlighted with a changed colour while it is being edited; clearing
                // `dimColorChange` together with restoring the saved components returns it to
                // normal.
                dimColorChange[itemChosen] = false;
            }
        }

        private void editrMenu_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Copies the inclusive range `fromMemory`..`toMemory` of the edited channel into
        /// `tempBitsCopy` at the same indices, so a later paste reads it back by its original
        /// positions.
        /// </summary>
        private void menuCopy_Click(object sender, RoutedEventArgs e)
        {
            getTextBoxes();
            // The start point is recorded even when the range is rejected; in that case
            // `fromMemory` still holds the last accepted value.
            copyStartingPoint = fromMemory;
            if (edittextBoxesAreGood)
            {
                for (int i = fromMemory; i < (toMemory + 1); i++)
                {
                    tempBitsCopy[i] = dataBits[indexOfTheItemThatIsBeingEdited, i];

                }
                // `copyLength` is one less than the number of samples: copying 10..14 gives 4, and
                // paste writes copyLength + 1 samples.
                copyLength = toMemory - fromMemory;
            }
        }

        /// <summary>
        /// Writes the copied bits to the edited channel starting at the new `fromMemory`; only the
        /// start box matters and the end box is ignored.
        /// </summary>
        private void menuPaste_Click(object sender, RoutedEventArgs e)
        {
            string s = Convert.ToString("The length of copied section is bigger than the length of the specified memory; the total size of the memory is  " + SignalGenerator.memorySize); 
            // `pasting` stops `getTextBoxes` from swapping the boxes when start is greater than
            // end, since a paste only needs its start position.
            pasting = true;
            getTextBoxes();
            pasting = false;
            if (edittextBoxesAreGood)
            {
                // The last written index is fromMemory + copyLength, so it must stay below
                // memorySize. With 1024 samples and copyLength 4, a start of 1020 is rejected and
                // a start of 1019 writes up to 1023.
                if ((fromMemory + copyLength) >= SignalGenerator.memorySize)
                {
                    MessageBox.Show(s, Title);
                }
                else
                {
                    for (int i = fromMemory; i < (fromMemory + copyLength + 1); i++)
                    {

                        // Maps each destination index back to the copied one. After copying
                        // 10..14, pasting at 100 writes samples 100..104 from copied samples
                        // 10..14.
                        int j = copyStartingPoint + i - fromMemory;
                        dataBits[indexOfTheItemThatIsBeingEdited, i] = tempBitsCopy[j];

                    }

                }
            }
        }

        /// <summary>
        /// Forces the checked inclusive range of the edited channel low; if the range is invalid,
        /// nothing changes.
        /// </summary>
        private void menuResetToLow_Click(object sender, RoutedEventArgs e)
        {
            getTextBoxes();
            if (edittextBoxesAreGood)
            {
                for (int i = fromMemory; i < (toMemory + 1); i++)
                {
                    dataBits[indexOfTheItemThatIsBeingEdited, i] = false;
                }
            }
        }

        /// <summary>
        /// Same as the reset-to-low item, but it forces the range high.
        /// </summary>
        private void menuResetToHigh_Click(object sender, RoutedEventArgs e)
        {
            getTextBoxes();
            if (edittextBoxesAreGood)
            {
                for (int i = fromMemory; i < (toMemory + 1); i++)
                {
                    dataBits[indexOfTheItemThatIsBeingEdited, i] = true;
                }
            }
        }

        /// <summary>
        /// Show opens the math window without blocking, so this window stays usable. The editor
        /// menu is closed and the edited item's colour is restored, the same way the edit button
        /// does.
        /// </summary>
        private void getMath()
        {
            // create a new window of type patternGeneratorMathWindow
            Window m_Math = new patternGeneratorMathWindow();
            m_Math.Show();
            mathWindowIsAdded = true;
            redColor[itemChosen] = rC;
            greenColor[itemChosen] = gC;
            blueColor[itemChosen] = bC;
            dimColorChange[itemChosen] = false;
            editrMenu.Visibility = Visibility.Hidden;
            mainGrid.Children.Remove(stackPanelMemory);
        }
        /// <summary>
        /// Toggles the math window. Opening it goes through `getMath`; closing it only raises
        /// `closeMathWindow` and clears `mathWindowIsAdded`, and this method does not close the
        /// window itself.
        /// </summary>
        private void buttonMath_Click(object sender, RoutedEventArgs e)
        {
           
            if (!mathWindowIsAdded)
            {
                getMath();

            }
            else
            {
                closeMathWindow = true;
              
                mathWindowIsAdded = false;

            }
            getSetUp();
         


        }

        /// <summary>
        /// Unlike the button, the menu item only opens the math window and does nothing if it is
        /// already open.
        /// </summary>
        private void menuMath_Click(object sender, RoutedEventArgs e)
        {
            if (!mathWindowIsAdded)
            {
                getMath();
                getSetUp();
            }
        }


        private void textBoxInitialMemory_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void textBoxEndingMemory_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
        /// <summary>
        /// Checks the start and end boxes and, on success, sets `fromMemory`, `toMemory` and
        /// `edittextBoxesAreGood`. Callers must test that flag, because it stays false after any
        /// rejection and the previous range stays in place.
        /// </summary>
        private void getTextBoxes()
        {
            // Indices that are a nonzero multiple of the channel count are treated as group rows
            // and rejected. With 16 channels, indices 16 and 32 are refused and index 0 is
            // allowed.
            if ((indexOfTheItemThatIsBeingEdited % maxNumberOfChannels == 0)&&(indexOfTheItemThatIsBeingEdited>0))
            {
                edittextBoxesAreGood = false;
                string s = Convert.ToString("Please use the group window (click on the groups...)  to edit groups.");
                MessageBox.Show(s, Title);
               
                if (editrMenu.IsVisible)
                {
                    editrMenu.Visibility = Visibility.Hidden;
                    mainGrid.Children.Remove(stackPanelMemory);
                    redColor[itemChosen] = rC;
                    greenColor[itemChosen] = gC;
                    blueColor[itemChosen] = bC;
                    dimColorChange[itemChosen] = false;
                }

            }
            else
            {
                bool notGood = false;
                // this if switches textboxes to if they are probably entered by mistake:
                //// its convenient to increase speed with which entries are made in this way:
                edittextBoxesAreGood = false;
                // The message names the valid range from 0 to memorySize - 1; for 1024 samples
                // that is 0 to 1023.
                string s = "Please enter a  valid value. the values must be an integer between 0 and " + (SignalGenerator.memorySize-1) + ".";
                try
                {
                    // If both boxes are empty, the else branch shows the message and no range is
                    // accepted.
                    if ((textBoxInitialMemory.Text != "") || (textBoxEndingMemory.Text != ""))
                    {
                        int localFromMemory = 0;
                        int localToMemory = 0;
                        // A single filled box selects one sample: an empty start with an end of 12
                        // gives 12..12, and the start box is filled in with 12.
                        if (textBoxInitialMemory.Text == "")
                        {
                            localToMemory = Convert.ToInt32(textBoxEndingMemory.Text);
                            if ((localToMemory >= 0) && (localToMemory <= (SignalGenerator.memorySize - 1)))
                            {
                                localFromMemory = localToMemory;
                                textBoxInitialMemory.Text = Convert.ToString(localFromMemory);
                            }
                            else
                            {
                                notGood = true;
                            }
                        }
                        else
                            if (textBoxEndingMemory.Text == "")
                            {
                                localFromMemory = Convert.ToInt32(textBoxInitialMemory.Text);
                                if ((localFromMemory >= 0) && (localFromMemory <= (SignalGenerator.memorySize - 1)))
                                {
                                    localToMemory = localFromMemory;
                                    textBoxEndingMemory.Text = Convert.ToString(localToMemory);
                                }
                                else
                                {
                                    notGood = true;
                                }
                            }
                            else
                            {
                                localFromMemory = Convert.ToInt32(textBoxInitialMemory.Text);
                                localToMemory = Convert.ToInt32(textBoxEndingMemory.Text);
                            }
                        // Outside a paste, reversed entries are swapped and written back: 30 and
                        // 10 become 10 and 30.
                        if (!pasting)
                        {
                            // the input are not stored properly; to make it right
                            if ((!notGood) && (localFromMemory > localToMemory))
                            {
                                int temp = localFromMemory;
                                localFromMemory = localToMemory;
                                localToMemory = temp;
                                textBoxInitialMemory.Text = Convert.ToString(localFromMemory);
                                textBoxEndingMemory.Text = Convert.ToString(localToMemory);

                            }
                        }
                        // The range is accepted only when both ends lie inside memory; a number
                        // that fails to convert throws and is reported by the catch below.
                        if ((localFromMemory >= 0) && (localFromMemory <= (SignalGenerator.memorySize - 1)) && (localToMemory >= 0) && (localToMemory <= (SignalGenerator.memorySize - 1)) && (!notGood))
                        {
                            fromMemory = localFromMemory;
                            toMemory = localToMemory;
                            if (editrMenu.IsVisible)
                            {
                                editrMenu.Visibility = Visibility.Hidden;
                                mainGrid.Children.Remove(stackPanelMemory);
                                redColor[itemChosen] = rC;
                                greenColor[itemChosen] = gC;
                                blueColor[itemChosen] = bC;
                                dimColorChange[itemChosen] = false;
                            }

                            // The editor menu is closed before the flag is set, so a valid entry
                            // also dismisses the menu and restores the item's colour.
                            edittextBoxesAreGood = true;

                        }
                        else
                        {
                            MessageBox.Show(s, Title);

                        }
                    }
                    else
                    {
                        MessageBox.Show(s, Title);
                    }
                    
                }

                catch
                {
                    MessageBox.Show(s, Title);
                }
            }
        }

        /// <summary>
        /// Repacks the current bit grid and sends it to the device.
        /// </summary>
        private void buttonUpdateHardware_Click(object sender, RoutedEventArgs e)
        {
            updatehardware();
        }

        /// <summary>
        /// Stops the pattern by sending a zero in byte 3 with command 4 (the reason is in the
        /// comment below). It then sends an all-zero memory image, so the device buffer no longer
        /// holds the old pattern.
        /// </summary>
        private void buttonStopPattern_Click(object sender, RoutedEventArgs e)
        {

            runPattern = false;
            getSetUp();
            // turn pattern generator off, to make it off, send a value below 4 to dataOut[3]:
            USBDevice.dataOut[3] = 0;
            USBDevice.dataOut[1] = 4;
            USBDevice.send();

            if (calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer)
            {
                // In the 32-channel mode the image holds two halves of memorySize 16-bit words
                // each, so twice as many words are cleared.
                for (int i = 0; i < 2 * SignalGenerator.memorySize; i++)
                {
                    USBDevice.dataOut[2 * i + 1] = 0;
                    USBDevice.dataOut[2 * i] = 0;
                }
                // After the clearing loop byte 1 is 0, so this pair of shifts leaves it at 7. In
                // general the shifts keep the upper five bits and force the low three bits to 1;
                // for example 45 becomes 40 + 7 = 47.
                USBDevice.dataOut[1] = (byte)(USBDevice.dataOut[1] >> 3);
                USBDevice.dataOut[1] = (byte)((USBDevice.dataOut[1] << 3) + 7);
            }
            else
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    USBDevice.dataOut[2 * i + 1] = 0;
                    USBDevice.dataOut[2 * i] = 0;
                }
                USBDevice.dataOut[1] = (byte)(USBDevice.dataOut[1] >> 3);
                USBDevice.dataOut[1] = (byte)((USBDevice.dataOut[1] << 3) + 7);
            }
            USBDevice.send();
        }

        /// <summary>
        /// Resends the words last built by `updatehardware` without repacking the grid, so edits
        /// made after the last hardware update are not sent.
        /// </summary>
        private void buttonRunPattern_Click(object sender, RoutedEventArgs e)
        {
            runPattern = true;
            getSetUp();
            // turn pattern generator off:
            USBDevice.dataOut[3] = (byte)(signalInThememoryForThePatternGenerator[0] >> 8);
            USBDevice.dataOut[1] = 4;
            USBDevice.send();
            // Each sample becomes two bytes, low byte at the even index and the next byte at the
            // odd index. For a word of 300, that gives 44 and 1.
            for (int i = 0; i < SignalGenerator.memorySize; i++)
            {
                USBDevice.dataOut[2 * i + 1] = (byte)(signalInThememoryForThePatternGenerator[i] >> 8);
                USBDevice.dataOut[2 * i] = (byte)(signalInThememoryForThePatternGenerator[i] % 256);

            }
            // In the 32-channel mode, bits 16 to 31 of each word fill a second half of the image
            // that starts at byte 2 * memorySize.
            if (calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer)
            {
                int shift = 16;
                int modulus = 256;
                for (int i = SignalGenerator.memorySize; i < 2 * SignalGenerator.memorySize; i++)
                {
                    USBDevice.dataOut[2 * i + 1] = (byte)(signalInThememoryForThePatternGenerator[i - SignalGenerator.memorySize] >> (shift + 8));
                    USBDevice.dataOut[2 * i] = (byte)((signalInThememoryForThePatternGenerator[i - SignalGenerator.memorySize] >> shift) % modulus);
                }
            }
                // Byte 1 was overwritten by the high byte of sample 0, so its low three bits are
                // forced to 7 here while its upper five bits keep the sample data.
                USBDevice.dataOut[1] = (byte)(USBDevice.dataOut[1] >> 3);
                USBDevice.dataOut[1] = (byte)((USBDevice.dataOut[1] << 3) + 7); 
            USBDevice.send();
        }

        /// <summary>
        /// Builds one word per sample, where bit j is channel j, then writes the words into
        /// `USBDevice.dataOut` and sends them. Any exception is caught and ignored, so a failed
        /// send shows no message.
        /// </summary>
        private static void updatehardware()
        {
            try
            {
                // resets the memory to zero:
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    for (int j = 0; j < maxNumberOfChannels; j++)
                    {
                        signalInThememoryForThePatternGenerator[i] = 0;
                    }
                }
                // Each high channel adds 2^j to the sample's word. For example, channels 0 and 3
                // high give 1 + 8 = 9.
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {

                    for (int j = 0; j < maxNumberOfChannels; j++)
                    {
                        if (dataBits[j, i])
                        {
                            signalInThememoryForThePatternGenerator[i] = (uint)(signalInThememoryForThePatternGenerator[i] + (int)Math.Pow(2.0, (double)j));
                        }
                    }
                }
                // turn off the pattren generator; set clock; reset FIFO
                USBDevice.dataOut[3] = (byte)(signalInThememoryForThePatternGenerator[0] >> 8);
                USBDevice.dataOut[1] = 4;
                USBDevice.send();

                // In the 32-channel mode each word is split into four bytes: bits 0 to 15 go to
                // the first half of the image and bits 16 to 31 to the second half, at sample
                // index i + memorySize.
                if (calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer)
                {
                    int byteRange = 256;
                    int wordRange = 65536;
                    int threeByteRange = wordRange * 256;
                    for (int i = 0; i < SignalGenerator.memorySize; i++)
                    {
                        // Casting to byte keeps only the lowest eight bits of each intermediate
                        // value. The word 70000 therefore gives the bytes 112, 17, 1 and 0.
                        int lowBits = (int)(signalInThememoryForThePatternGenerator[i] % threeByteRange);
                        int shiftedBy8 = (int)(signalInThememoryForThePatternGenerator[i] >> 8);
                        int secondByte = shiftedBy8 % wordRange;
                        int shiftedBy16 = (int)(signalInThememoryForThePatternGenerator[i] >> 16);
                        int thirdByte = shiftedBy16 % byteRange;
                        int fourthByte = (int)(signalInThememoryForThePatternGenerator[i] >> 24);
                        USBDevice.dataOut[2 * i] = (byte)lowBits;
                        USBDevice.dataOut[2 * i + 1] = (byte)secondByte;
                        int k = i + SignalGenerator.memorySize;
                        USBDevice.dataOut[2 * k] = (byte)thirdByte;
                        USBDevice.dataOut[2 * k + 1] = (byte)fourthByte;
                    }
                }
                else
                {
                    for (int i = 0; i < SignalGenerator.memorySize; i++)
                    {
                        USBDevice.dataOut[2 * i + 1] = (byte)(signalInThememoryForThePatternGenerator[i] >> 8);
                        USBDevice.dataOut[2 * i] = (byte)(signalInThememoryForThePatternGenerator[i] % 256);
                    }
                }

                    // As in the run button, byte 1 keeps its upper five bits from sample 0 and its
                    // low three bits are forced to 1 before the final send.
                    USBDevice.dataOut[1] = (byte)(USBDevice.dataOut[1] >> 3);
                    USBDevice.dataOut[1] = (byte)((USBDevice.dataOut[1] << 3) + 7);


                USBDevice.send();
            }
            catch
            {
            }
        }


        /// <summary>
        /// When the window is closed, the device and the shared flags are returned to their closing
        /// state.
        /// </summary>
        private void pattern_Closed(object sender, EventArgs e)
        {
            getClosingSetUP();
        }

        /// <summary>
        /// The finalizer runs on the garbage collector's thread during collection. It forces
        /// another collection and clears `samplingClockActive`.
        /// </summary>
        ~PatternGenerator()
        {
            System.GC.Collect();
            samplingClockActive = false;
        }

        /// <summary>
        /// Returns the device and the shared flags to their state outside the pattern generator.
        /// The close flags ask the group, signal and protocol windows to close, `Menu.pattern` is
        /// cleared, and the plot elements added by this window are removed from their grids.
        /// </summary>
        void getClosingSetUP()
        {
            // Marks the main menu's set-up as needing a change before the device is reset and
            // reconfigured.
            Menu.menuSetUpNeedsToBeChanged = true;
            reset();
            send(0);
            resetArbgenOffset();
            closeGroupWindow = true;
            closeSignalWindow = true;
            closeProtocolWindow = true;
           
            // Turn the plot drop on chip off.
            USBDevice.dataOut[1] = 1;
            USBDevice.dataOut[0] = 0x00;
            USBDevice.dataOut[3] = 51;
            USBDevice.send();
            // bring back the original invert clock and
            USBDevice.getThirdWordByteLSB(0, invertClock);
            // bring back the synchronized sampling on /off:
            USBDevice.getThirdWordByteLSB(4, false);
            // The scope set-up is reapplied after the pattern-generator settings have been
            // cleared.
            USBDevice.setScope();
            plotterGrid.Children.Remove(m);
            plotterGrid.Children.Remove(pp);
            mainGrid.Children.Remove(c);
            mainGrid.Children.Remove(plsl);
            Menu.pattern = false;
            System.GC.Collect();
            // The flag is raised last, after every reset and removal step has run.
            thelogicWindowHasJustBeenClosed = true;
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// Closes the window and then runs the closing set-up directly.
        /// </summary>
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            getClosingSetUP();
        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, so the
            // drag starts only while it is pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }

        }

        /// <summary>
        /// Shows the group-editor option menu; it hides again when the mouse leaves it.
        /// </summary>
        private void buttonEditGroup_Click(object sender, RoutedEventArgs e)
        {
            EditorchOptionMenu.Visibility = Visibility.Visible;
        }

        private void EditorchOptionMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            hideEditorchOptionMenu();
        }

        private void EditorchOptionMenu_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void hideEditorchOptionMenu()
        {
            EditorchOptionMenu.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Flips the clock polarity, and `getSetUp` applies the new value.
        /// </summary>
        private void buttonInvertClock_Click(object sender, RoutedEventArgs e)
        {
            invertClock = !invertClock;
            getSetUp();
        }

        /// <summary>
        /// Loads captured samples into the bit grid from a .bin file or from a .txt or .m text
        /// file. Labels and set-up are refreshed even when the dialog is cancelled, because those
        /// calls sit outside the confirmed branch.
        /// </summary>
        private void buttonLoadDataCapturedByLogicAnalyzer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                settingsAreRecalled = true;
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + "PriveLia" + "\\";
                dlg.Filter = " .txt|*.txt|.bin|*.bin|.m|*.m";
                dlg.DefaultExt = ".txt";
                bool? resultofDialog = dlg.ShowDialog();
                if (resultofDialog == true)
                {

                    // `reset()` runs only after a file has been chosen, so cancelling leaves the
                    // current state untouched.
                    reset();
                    string filename = dlg.FileName;
                    string extension = System.IO.Path.GetExtension(filename);

                    // `m` is the number of header lines skipped before the samples. An extension
                    // that is neither .txt nor .m keeps the default of 4.
                    int m = 4; // the number of lines to be discarded
                    int n = SignalGenerator.memorySize;
                    string[] lines = new string[5 + n];
                    int[] values = new int[SignalGenerator.memorySize];

                    // The extension test is case-sensitive, so a name ending in ".BIN" is read as
                    // a text file with 4 header lines.
                    if (extension == ".bin")
                    {
                        // A .bin file holds memorySize 16-bit little-endian words with no header.
                        // A file that is too short throws EndOfStreamException, which is reported
                        // by the catch.
                        using (BinaryReader reader = new BinaryReader(System.IO.File.Open(filename, FileMode.Open)))
                        {
                            for (int i = 0; i < n; i++)
                            {
                                values[i] = reader.ReadUInt16();

                            }
                        }
                    }
                    else
                    {
                        if (extension == ".txt")
                        {
                            m = 4;
                        }
                        if (extension == ".m")
                        {
                            m = 5;
                        }

                        int counter2 = 0;
                        foreach (string line in System.IO.File.ReadAllLines(filename))
                        {
                            lines[counter2] = line;
                            counter2++;
                        }
                        // The clock rate is the first run of digits in the second line, so a line
                        // containing "12.5" gives 12. A second line with no digits makes
                        // Double.Parse fail and ends the load in the catch.
                        string cR = Regex.Match(lines[1], @"\d+").Value;
                        // Loaded data is treated as sampled on the internal clock, so the rate
                        // goes to the internal clock-rate box.
                        synchronizedSampling = false;
                        clockRate = Double.Parse(cR);
                        textBoxClockrate.Text = Convert.ToString(clockRate);
                        // One sample per line after the header. Convert.ToUInt16 throws
                        // OverflowException above 65535, and a missing line becomes 0.
                        for (int i = m; i < m + n; i++)
                        {

                            values[i - m] = Convert.ToUInt16(lines[i]);
                        }
                    }
                    // The samples are at most 16 bits wide, so channels 16 and above are always
                    // cleared here. Bit s of each sample sets channel s, as in the recall.
                    for (int i = 0; i < n; i++)
                    {
                        for (int s = 0; s < maxNumberOfChannels; s++)
                        {
                            if (((values[i] >> s) % 2) == 1)
                            {
                                dataBits[s, i] = true;
                            }
                            else
                            {
                                dataBits[s, i] = false;
                            }
                        }

                    }
                }
                // The same refresh order as the recall: labels, set-up, then the reference line,
                // followed by clearing the recall flag and requesting the list boxes to refill.
                getLabels();
                getSetUp();
                getMiniRefLine();
                settingsAreRecalled = false;
                fillListBoxes = true;

            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Title);
            }
            finally { settingsAreRecalled = false; }
        }
    }
}
