/*
 * Saves the MSO window's settings and captured logic data to a text file, reads them back, and
 * tears the window's state down when it closes. The save flattens scalar settings,
 * per-list-box-item, per-channel and per-group arrays, and four logic capture buffers into one
 * string array, one value per line, at fixed offsets. Recall reads the lines back in the same
 * order and at the same offsets, converts each one to its field's type, and then refreshes labels,
 * layout, scope setup and the mini reference and trigger lines. The two layouts are kept in step
 * by hand, so a field added on one side must be added at the same position on the other and
 * counted in the element total. Closing raises close flags for child windows, resets the window,
 * resends device settings and removes the window's controls. The remaining handlers switch between
 * a work-area size and a fixed default size, and rerun layout whenever the size changes.
 */
using System;
using System.Windows;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for MSO.xaml
    /// </summary>
    public partial class MSO : Window
    {
 
        /// <summary>
        /// Writes the current settings to a .txt file the user picks, one value per line. Any
        /// exception from converting values or writing the file is caught below and shown in a
        /// message box.
        /// </summary>
        private void saveSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                // The dialog starts in a subfolder of the user's documents folder, and recall uses
                // the same path.
                saveFileDialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                saveFileDialog.Filter = "(*.txt)|*.txt";
                saveFileDialog.FileName = "MSOSettings.txt";
                saveFileDialog.DefaultExt = ".txt";
                // ShowDialog returns a nullable bool, and only true (the user pressed OK) leads to
                // anything being written.
                var result = saveFileDialog.ShowDialog();


                if (result == true)
                {
           
                    // The array size is built from the same constants that drive the loops below:
                    // 45 fixed header slots, five list-box-sized blocks, channel- and group-sized
                    // blocks including two groups-by-channels matrices, and the logic buffers. The
                    // first expression counts two buffer lengths and the next line adds two more,
                    // for the four buffers stored at the end.
                    int numberOfElements = 45 
                                        + (5 * maxNumberOfItemsInTheListBox) 
                                        + (5 * maxNumberOfChannels) 
                                        + (maxNumberOfGroups * (29
                                        + (2 * maxNumberOfChannels)))
                                        + (2 * adjustedMemorySizeForTriggering);
                    numberOfElements += 2 * adjustedMemorySizeForTriggering;

                    var data = new string[numberOfElements];

                   var fileName = saveFileDialog.FileName;

                    // Header slots 0 to 39 hold scalar settings at fixed indexes that
                    // buttonRecallSettings_Click reads back by the same numbers. Changing an index
                    // here means changing it there too.
                    data[0] = Convert.ToString(clockRate);
                    data[1] = Convert.ToString(clockPeriod);
                    data[2] = Convert.ToString(Oscilloscope.ch1ProbeSetting);
                    data[3] = Convert.ToString(Oscilloscope.ch2ProbeSetting);
                    // Whether the plotter had found a trigger is saved with the settings and
                    // restored as it was on recall.
                    data[4] = Convert.ToString(MSOPlotter.triggerIsFound);

                    data[5] = Convert.ToString(memoryOffset);
                    data[6] = Convert.ToString(memorySpan);
                    data[7] = Convert.ToString(numberOfBuiltGroups);

                    // Indexes 9 and 10, and 23 further down, are not assigned here and are not
                    // read on recall.
                    data[8] = Convert.ToString(showStateList);
                    data[11] = Convert.ToString(showTime);
                    data[12] = Convert.ToString(normal);
                    data[13] = Convert.ToString(single);
                    data[14] = Convert.ToString(auto);

                    // The coupling and volts-per-division indexes for both scope channels are
                    // static fields on Oscilloscope, not fields of this window.
                    data[15] = Convert.ToString(Oscilloscope.acDcIndexCh1);
                    data[16] = Convert.ToString(Oscilloscope.acDcIndexCh2);
                    data[17] = Convert.ToString(Oscilloscope.ch1VDivIndex);
                    data[18] = Convert.ToString(Oscilloscope.ch2VDivIndex);

                    data[19] = Convert.ToString(addMarkers);
                    data[20] = Convert.ToString(addRefMarker);
                    data[21] = Convert.ToString(addTriggerMarker);

                    data[22] = Convert.ToString(logicStop);
                    data[24] = Convert.ToString(signalColumnOnly);
                    data[25] = Convert.ToString(chIdColumnAdded);
                    data[26] = Convert.ToString(chStatusColumnAdded);
                    data[27] = Convert.ToString(triggerPatternAColumnAdded);
                    data[28] = Convert.ToString(triggerPatternEdgeAColumnAdded);
                    data[29] = Convert.ToString(v1ColumnIsAdded);
                    data[30] = Convert.ToString(markerRefColumnIsAdded);
                    data[31] = Convert.ToString(historyLogic);
                    // The combo box's selected index is saved rather than its item, so recall
                    // depends on the items keeping the same order.
                    data[32] = Convert.ToString(comboBoxLogic.SelectedIndex);
                    data[33] = Convert.ToString(startingRefPositionNormalized);
                    data[34] = Convert.ToString(refPositionInTheMemoryNormalized);
                    // The normalized reference and trigger positions are saved as doubles
                    // formatted with the current culture.
                    data[35] = Convert.ToString(triggerPositionInTheMemoryNormalized);
                    data[36] = Convert.ToString(memoryPreMarkerA);
                    data[37] = Convert.ToString(MSOstateList.referenceIsTrigger);

                    data[38] = Convert.ToString(numberOfItemsInTheListBox);
                    data[39] = Convert.ToString(scrollerOffset);
                    // Slots 41 to 44 are written as empty strings and index 40 is left unassigned.
                    // Recall reads none of 40 to 44, so the per-item arrays always begin at index
                    // 45.
                    data[41] = "";
                    data[42] = "";
                    data[43] = "";
                    data[44] = "";

                    // Each block that follows fills a run of consecutive lines. With
                    // maxNumberOfItemsInTheListBox = L, itemSize fills 45 to 44 + L,
                    // inThisPositionIs starts at 45 + L, and the three colour components follow in
                    // runs of L.
                    for (int n = 45; n < 45 + maxNumberOfItemsInTheListBox; n++)
                    {
                        data[n] = Convert.ToString(itemSize[n - 45]);
                    }

                    // pp marks where the next block starts, and each later block adds the previous
                    // block's length to it before writing.
                    int pp = 45 + maxNumberOfItemsInTheListBox;
                    for (int n = pp; n < pp + maxNumberOfItemsInTheListBox; n++)
                    {
                        data[n] = Convert.ToString(inThisPositionIs[n - pp]);
                    }

                    pp += maxNumberOfItemsInTheListBox;
                    for (int n = pp; n < pp + maxNumberOfItemsInTheListBox; n++)
                    {
                        data[n] = Convert.ToString(redC[n - pp]);
                    }

                    pp += maxNumberOfItemsInTheListBox;
                    for (int n = pp; n < pp + maxNumberOfItemsInTheListBox; n++)
                    {
                        data[n] = Convert.ToString(greenC[n - pp]);
                    }

                    pp += maxNumberOfItemsInTheListBox;
                    for (int n = pp; n < pp + maxNumberOfItemsInTheListBox; n++)
                    {
                        data[n] = Convert.ToString(blueC[n - pp]);
                    }

                    pp += maxNumberOfItemsInTheListBox;
                    // The channel names take maxNumberOfChannels lines, followed by one name per
                    // group.
                    for (int n = pp; n < pp + maxNumberOfChannels; n++)
                    {
                        data[n] = Convert.ToString(modifiedChannelNames[n - pp]);
                    }

                    pp += maxNumberOfChannels;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(groupNames[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    // The groups matrix is flattened row by row, one row per group. With
                    // maxNumberOfChannels = 16, entry [2, 3] lands at pp + 3 + 2 * 16 = pp + 35,
                    // and recall unpacks it with the same formula.
                    for (int g = 0; g < maxNumberOfGroups; g++)
                    {
                        for (int c = 0; c < maxNumberOfChannels; c++)
                        {
                            int n = pp + c + (g * maxNumberOfChannels);
                            data[n] = Convert.ToString(groups[g, c]);
                        }
                    }

                    // Moves past the whole matrix, which is maxNumberOfGroups *
                    // maxNumberOfChannels lines long.
                    pp += maxNumberOfGroups * maxNumberOfChannels;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isTheGroupBuilt[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    // numberOfelementsInTheGroup is written with channel length, not group length,
                    // and recall reads it back with that same length.
                    for (int n = pp; n < pp + maxNumberOfChannels; n++)
                    {
                        data[n] = Convert.ToString(numberOfelementsInTheGroup[n - pp]);
                    }

                    pp += maxNumberOfChannels;
                    for (int n = pp; n < pp + maxNumberOfChannels; n++)
                    {
                        data[n] = Convert.ToString(isTheChannelDisplayed[n - pp]);
                    }

                    pp += maxNumberOfChannels;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isTheGroupDisPlayed[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    // The add-channels list box entries are stored one per channel slot.
                    for (int n = pp; n < pp + maxNumberOfChannels; n++)
                    {
                        data[n] = Convert.ToString(channelsIntheAddChannelsListBox[n - pp]);
                    }

                    pp += maxNumberOfChannels;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(groupIsAddedToThePlotterWindow[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    // The protocol matrix uses the same row-by-row layout as groups. Its entries
                    // are already strings, so they are assigned without conversion.
                    for (int g = 0; g < maxNumberOfGroups; g++)
                    {
                        for (int c = 0; c < maxNumberOfChannels; c++)
                        {
                            int n = pp + c + (g * maxNumberOfChannels);
                            data[n] = protocol[g, c];
                        }
                    }

                    pp += maxNumberOfGroups * maxNumberOfChannels;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isTheGroupAProtocol[n - pp]);
                    }

                    // The per-group display-format flags follow here, one block per format, in the
                    // same order the recall loops use.
                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isGroupDisplayedInAnalogFormat[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isGroupDisplayedInBinaryFormat[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isGroupDisplayedInASCIIFormat[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isGroupDisplayedInHexFormat[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isGroupDisplayedInOctalFormat[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isGroupDisplayedInHTMLFormat[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isGroupDisplayedInDecimalFormat[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isGroupDisplayedIn2sComplementFormat[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isMsbMsb[n - pp]);
                    }
                    pp += maxNumberOfGroups;
                    // From here to SIMBaudRate, each block holds one protocol-decoding value per
                    // group.
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(protocolCode[n - pp]);
                    }
 
                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isProtocolSynchedWithEnable[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isSPIChipSelectActiveHigh[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(SPINumberOfBitsToDecode[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(SPIStartAtClockEdgeToDecode[n - pp]);
                    }
                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(SPIClockCyclesBetweenWords[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isSPIMSBIstransferedFirst[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(isSPIModeRisingClock[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(I2CdecodeCommandBytes[n - pp]);
                    }
                    
                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(SIMGuardTimeIsOneBit[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(SIMConventionIsDirect[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(SIMReportParityErrors[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(oneWireDataTransferRateIsStandard[n - pp]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        data[n] = Convert.ToString(SIMBaudRate[n - pp]);
                    }

                    // The two trigger pattern arrays are stored per channel, after all the
                    // per-group blocks.
                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfChannels; n++)
                    {
                        data[n] = Convert.ToString(triggerPatternEdgeA[n - pp]);
                    }
                    pp += maxNumberOfChannels;
                    for (int n = pp; n < pp + maxNumberOfChannels; n++)
                    {
                        data[n] = Convert.ToString(triggerPatternA[n - pp]);
                    }

                    pp += maxNumberOfChannels;
                    // All four logic buffers are written in one pass as four consecutive blocks of
                    // adjustedMemorySizeForTriggering lines. With that size M and start P,
                    // dataLogic1[0] goes to P, dataLogic2[0] to P + M, dataLogic3[0] to P + 2M and
                    // dataLogic4[0] to P + 3M. The loop index covers only the first block, and the
                    // offsets reach the other three.
                    for (int n = pp; n < pp + adjustedMemorySizeForTriggering; n++)
                    {
                        data[n] = Convert.ToString(MSOPlotter.dataLogic1[n - pp]);
                        data[n + adjustedMemorySizeForTriggering] = Convert.ToString(MSOPlotter.dataLogic2[n - pp]);
                        data[n + (2 * adjustedMemorySizeForTriggering)] = Convert.ToString(MSOPlotter.dataLogic3[n - pp]);
                        data[n + (3 * adjustedMemorySizeForTriggering)] = Convert.ToString(MSOPlotter.dataLogic4[n - pp]);
                    }
          
                    // Each array entry becomes one line, so its line position is the only thing
                    // tying a value to its field. Numbers were formatted with the current culture,
                    // which the Parse and Convert calls in recall also use.
                    System.IO.File.WriteAllLines(fileName, data);
     
                }

            }
            catch (Exception er)
            {
                // A failure anywhere in the save is reported once, with the window title as the
                // caption, and nothing is retried.
                MessageBox.Show(er.Message, this.Title);
            }
        }
        /// <summary>
        /// Reads a file written by saveSettings_Click back into the same fields, in the same order
        /// and at the same offsets, and then rebuilds the display from them. Fields are assigned
        /// one at a time. If a line fails to convert, earlier fields keep their recalled values,
        /// later fields keep their previous values, and the refresh calls at the end do not run.
        /// </summary>
        private void buttonRecallSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // This flag is cleared in the finally below, also when the dialog is cancelled or
                // the file fails to load.
                settingsAreRecalled = true;

                var openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                openFileDialog.Filter = "(*.txt)|*.txt";
                openFileDialog.DefaultExt = ".txt";
                // Only an OK result from the dialog loads anything.
                var result = openFileDialog.ShowDialog();
               
                if (result == true)
                {
                    var fileName = openFileDialog.FileName;

                    // The buffer is sized exactly as in the save. A file with more lines than
                    // expected throws while the buffer is being filled, and the catch reports it.
                    // A shorter file leaves the trailing entries null.
                    int numberOfElements = 45 
                                        + (5 * maxNumberOfItemsInTheListBox) 
                                        + (5 * maxNumberOfChannels) 
                                        + (maxNumberOfGroups * (29 
                                        + (2 * maxNumberOfChannels)))
                                        + (2 * adjustedMemorySizeForTriggering);
                    numberOfElements += 2 * adjustedMemorySizeForTriggering;
                    var data = new string[numberOfElements];
                    int i = 0;
                    // Each line of the file goes into the next slot in order. Blank lines count as
                    // lines, so every position stays aligned with the save.
                    foreach (string line in System.IO.File.ReadAllLines(fileName))
                    {
                        data[i] = line;
                        i++;
                    }

                    // Double.Parse throws on a null entry, whereas the Convert.To calls used for
                    // most other fields turn a null entry into 0 or false.
                    clockRate = Double.Parse(data[0]);
                    clockPeriod = Double.Parse(data[1]);
                    Oscilloscope.ch1ProbeSetting = Convert.ToDouble(data[2]);
                    Oscilloscope.ch2ProbeSetting = Convert.ToDouble(data[3]);

                    // The text box shows the recalled clock rate in current-culture format.
                    textBoxClockrate.Text = Convert.ToString(clockRate);

                    MSOPlotter.triggerIsFound = Convert.ToBoolean(data[4]);

                    memoryOffset = double.Parse(data[5]);
                    memorySpan = double.Parse(data[6]);
                    // Integer fields go through Convert.ToInt16, so a stored value outside -32768
                    // to 32767 raises an overflow and stops the recall at that field.
                    numberOfBuiltGroups = Convert.ToInt16(data[7]);

                    showStateList = Convert.ToBoolean(data[8]);
                    showTime = Convert.ToBoolean(data[11]);
     
                    normal = Convert.ToBoolean(data[12]);
                    single = Convert.ToBoolean(data[13]);
                    auto = Convert.ToBoolean(data[14]);

                    // These static Oscilloscope indexes are assigned here, long before
                    // getScopeSetup() runs at the end.
                    Oscilloscope.acDcIndexCh1 = Convert.ToInt16(data[15]);
                    Oscilloscope.acDcIndexCh2 = Convert.ToInt16(data[16]);
                    Oscilloscope.ch1VDivIndex = Convert.ToInt16(data[17]);
                    Oscilloscope.ch2VDivIndex = Convert.ToInt16(data[18]);

                    addMarkers = Convert.ToBoolean(data[19]);
                    addRefMarker = Convert.ToBoolean(data[20]);
                    addTriggerMarker = Convert.ToBoolean(data[21]);

                    logicStop = Convert.ToBoolean(data[22]);
                    signalColumnOnly = Convert.ToBoolean(data[24]);
                    chIdColumnAdded = Convert.ToBoolean(data[25]);
                    chStatusColumnAdded = Convert.ToBoolean(data[26]);
                    triggerPatternAColumnAdded = Convert.ToBoolean(data[27]);
                    triggerPatternEdgeAColumnAdded = Convert.ToBoolean(data[28]);
                    v1ColumnIsAdded = Convert.ToBoolean(data[29]);
                    markerRefColumnIsAdded = Convert.ToBoolean(data[30]);
                    historyLogic = Convert.ToBoolean(data[31]);

                    // Setting SelectedIndex here can raise the combo box's selection event while
                    // settingsAreRecalled is still true.
                    comboBoxLogic.SelectedIndex = (int)Convert.ToInt16(data[32]);
                    startingRefPositionNormalized = Double.Parse(data[33]);
                    refPositionInTheMemoryNormalized = Double.Parse(data[34]);
                    triggerPositionInTheMemoryNormalized = Double.Parse(data[35]);
                    memoryPreMarkerA = Convert.ToInt32(data[36]);
                    MSOstateList.referenceIsTrigger = Convert.ToBoolean(data[37]);

                    // The list box item count and the scroller offset are read as scalars, but
                    // each per-item block below is still read at its full maximum length.
                    numberOfItemsInTheListBox = Convert.ToInt16(data[38]);
                    scrollerOffset = Convert.ToInt16(data[39]);

                    // Each block is read back from the same start index and length used in the
                    // save. The item sizes come first, from index 45, and after that pp moves
                    // forward one block length at a time.
                    for (int n = 45; n < 45 + maxNumberOfItemsInTheListBox; n++)
                    {
                        itemSize[n - 45] = Convert.ToInt16(data[n]);
                    }

                    int pp = 45 + maxNumberOfItemsInTheListBox;
                    for (int n = pp; n < pp + maxNumberOfItemsInTheListBox; n++)
                    {
                        inThisPositionIs[n - pp] = Convert.ToInt16(data[n]);
                    }

                    pp += maxNumberOfItemsInTheListBox;
                    for (int n = pp; n < pp + maxNumberOfItemsInTheListBox; n++)
                    {
                        // The colour components go through Convert.ToByte, so each of these lines
                        // must hold a value from 0 to 255.
                        redC[n - pp] = Convert.ToByte(data[n]);
                    }

                    pp += maxNumberOfItemsInTheListBox;
                    for (int n = pp; n < pp + maxNumberOfItemsInTheListBox; n++)
                    {
                        greenC[n - pp] = Convert.ToByte(data[n]);
                    }

                    pp += maxNumberOfItemsInTheListBox;
                    for (int n = pp; n < pp + maxNumberOfItemsInTheListBox; n++)
                    {
                        blueC[n - pp] = Convert.ToByte(data[n]);
                    }

                    pp += maxNumberOfItemsInTheListBox;
                    for (int n = pp; n < pp + maxNumberOfChannels; n++)
                    {
                        // String blocks, such as names, protocol entries and trigger patterns, are
                        // taken as read with no conversion, so an empty line restores an empty
                        // string.
                        modifiedChannelNames[n - pp] = data[n];
                    }

                    pp += maxNumberOfChannels;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        groupNames[n - pp] = data[n];
                    }

                    pp += maxNumberOfGroups;
                    for (int g = 0; g < maxNumberOfGroups; g++)
                    {
                        for (int c = 0; c < maxNumberOfChannels; c++)
                        {
                            // This uses the same row-by-row index as the save: n = pp + c + g *
                            // maxNumberOfChannels.
                            int n = pp + c + (g * maxNumberOfChannels);
                            groups[g, c] = Convert.ToInt16(data[n]);
                        }
                    }

                    pp += maxNumberOfGroups * maxNumberOfChannels;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        isTheGroupBuilt[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfChannels; n++)
                    {
                        numberOfelementsInTheGroup[n - pp] = Convert.ToInt16(data[n]);
                    }

                    pp += maxNumberOfChannels;
                    for (int n = pp; n < pp + maxNumberOfChannels; n++)
                    {
                        isTheChannelDisplayed[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfChannels;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        isTheGroupDisPlayed[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfChannels; n++)
                    {
                        channelsIntheAddChannelsListBox[n - pp] = data[n];
                    }

                    pp += maxNumberOfChannels;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        groupIsAddedToThePlotterWindow[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int g = 0; g < maxNumberOfGroups; g++)
                    {
                        for (int c = 0; c < maxNumberOfChannels; c++)
                        {
                            int n = pp + c + (g * maxNumberOfChannels);
                            protocol[g, c] = data[n];
                        }
                    }

                    pp += maxNumberOfGroups * maxNumberOfChannels;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        isTheGroupAProtocol[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        isGroupDisplayedInAnalogFormat[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        isGroupDisplayedInBinaryFormat[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        isGroupDisplayedInASCIIFormat[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        isGroupDisplayedInHexFormat[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        isGroupDisplayedInOctalFormat[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        isGroupDisplayedInHTMLFormat[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        isGroupDisplayedInDecimalFormat[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        isGroupDisplayedIn2sComplementFormat[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        isMsbMsb[n - pp] = Convert.ToBoolean(data[n]);
                    }
                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        protocolCode[n - pp] = Convert.ToInt16(data[n]);
                    }
 
                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        isProtocolSynchedWithEnable[n - pp] = Convert.ToBoolean(data[n]);
                    }
                
                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        isSPIChipSelectActiveHigh[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        SPINumberOfBitsToDecode[n - pp] = Convert.ToInt16(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        SPIStartAtClockEdgeToDecode[n - pp] = Convert.ToInt16(data[n]);
                    }
                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        SPIClockCyclesBetweenWords[n - pp] = Convert.ToInt16(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                       isSPIMSBIstransferedFirst[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                       isSPIModeRisingClock[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        I2CdecodeCommandBytes[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        SIMGuardTimeIsOneBit[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        SIMConventionIsDirect[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        SIMReportParityErrors[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        oneWireDataTransferRateIsStandard[n - pp] = Convert.ToBoolean(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfGroups; n++)
                    {
                        // SIMBaudRate is the only per-group block read as a 32-bit integer.
                        SIMBaudRate[n - pp] = Convert.ToInt32(data[n]);
                    }

                    pp += maxNumberOfGroups;
                    for (int n = pp; n < pp + maxNumberOfChannels; n++)
                    {
                        triggerPatternEdgeA[n - pp] = data[n];
                    }
                    pp += maxNumberOfChannels;
                    for (int n = pp; n < pp + maxNumberOfChannels; n++)
                    {
                        triggerPatternA[n - pp] = data[n];
                    }

                    pp += maxNumberOfChannels;
                    // This uses the same four-block layout as the save: dataLogic1 from pp, and
                    // the others offset by one, two and three buffer lengths. Each sample must fit
                    // in a byte.
                    for (int n = pp; n < pp + adjustedMemorySizeForTriggering; n++)
                    {
                        MSOPlotter.dataLogic1[n - pp] = Convert.ToByte(data[n]);
                        MSOPlotter.dataLogic2[n - pp] = Convert.ToByte(data[n + adjustedMemorySizeForTriggering]);
                        MSOPlotter.dataLogic3[n - pp] = Convert.ToByte(data[n + (2 * adjustedMemorySizeForTriggering)]);
                        MSOPlotter.dataLogic4[n - pp] = Convert.ToByte(data[n + (3 * adjustedMemorySizeForTriggering)]);
                    }

                    // The zoom factor is the recalled span divided by memory. For example,
                    // memorySpan 1000 with memory 4000 gives 0.25.
                    logicZoomFactor = (memorySpan / (memory * 1));

                    // The refresh calls run only after every field has been assigned. getLabels
                    // and getSetUp come first, then the scope, reference-line and trigger-line
                    // updates.
                    getLabels();
                    getSetUp();
                    // The recalled coupling, V/div and probe reach the hardware and labels only here.
                    getScopeSetup();
                    getMiniRefLine();
                    getMiniTriggerLine();

                    // fillListBoxes is raised only when the whole file has loaded without an
                    // exception.
                    fillListBoxes = true;
      
                }
            }
            catch (Exception er)
            {
                // A file or conversion error is shown with the window title as the caption. Fields
                // already assigned before the error are not rolled back.
                MessageBox.Show(er.Message, this.Title);
            }
            finally { settingsAreRecalled = false; }
        }
        /// <summary>
        /// When the window has closed, shared and device state are reset through getClosingSetUP.
        /// </summary>
        private void MSO_Closed(object sender, EventArgs e)
        {

            getClosingSetUP();
        }
        /// <summary>
        /// Resets this window's shared state and device settings as it closes. Within the device
        /// steps, the second-word values are set before the first setScope() call and the
        /// sampling-clock value before the second.
        /// </summary>
        private void getClosingSetUP()
        {
            // Marks Menu's set-up as needing to be changed.
            Menu.menuSetUpNeedsToBeChanged = true;

            // The close flags for the group, signal and protocol windows are raised before reset()
            // clears the ...IsAdded flags: only an open window reads and clears its flag.
            if (groupWindowIsAdded) { closeGroupWindow = true; }
            if (signalWindowIsAdded) { closeSignalWindow = true; }
            if (protocolWindowIsAdded) { closeProtocolWindow = true; }

            reset();

            // Passes 0 to getSecondWordByteLSB with false, and again with true only when a VNA is
            // available, before setScope() runs.
            USBDevice.getSecondWordByteLSB(0, false);

            if (Menu.VNAIsAvailable)
            {
                USBDevice.getSecondWordByteLSB(0, true);
            }

            USBDevice.setScope();

            // The USB buffers are reallocated at twice SignalGenerator.memorySize each, and the
            // signal generator's third and fourth data arrays are released.
            USBDevice.dataIn = new byte[2 * SignalGenerator.memorySize];
            USBDevice.dataOut = new byte[2 * SignalGenerator.memorySize];
            SignalGenerator.data3 = null;
            SignalGenerator.data4 = null;
            calibrate.twoMByteDataTransfer = false;

            // The sampling clock is switched off in LogicAnalyzer, and that state is passed to
            // getThirdWordByteLSB before setScope() runs again.
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.setScope();
            // The window's plotting and state-list controls are taken out of their grids.
            plotterGrid.Children.Remove(m);
            plotterGrid.Children.Remove(msop);
            mainGrid.Children.Remove(c);
            mainGrid.Children.Remove(lsl);
            // The state list unhooks its timer handler on Closed from its Loaded, which it never
            // gets when reset took it out of the grid before the window loaded.
            timer.refresh -= new EventHandler(lsl.update);

            // The USB time-out is set to 2000 and Menu.mixed is cleared.
            USBDevice.timeOutTime = 2000;
            Menu.mixed = false;

            // A full garbage collection runs after the large buffers above have been replaced and
            // the controls detached.
            GC.Collect();

            // This flag is raised last, once every step above has completed.
            thelogicWindowHasJustBeenClosed = true;


        }

        /// <summary>
        /// Only minimizes the window; windowIsMaximized is not touched.
        /// </summary>
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
        /// <summary>
        /// Switches between the work-area size and the fixed default size, then runs getSetUp again
        /// for the new size.
        /// </summary>
        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            windowIsMaximized = !windowIsMaximized;
            if (windowIsMaximized)
            {
                maximizeTheWindow();
            }
            else
            {
                normalizeTheWindow();
            }
            // getSetUp runs after either branch, so the set-up follows the new size.
            getSetUp();
        }
        /// <summary>
        /// Fills the system work area, which excludes the taskbar, placing the window at (0, 0).
        /// WindowState stays as it is.
        /// </summary>
        private void maximizeTheWindow()
        {
            this.Top = 0;
            this.Left = 0;
            this.Width = SystemParameters.WorkArea.Width;
            this.Height = SystemParameters.WorkArea.Height;
            resize();
        }
        /// <summary>
        /// Restores the fixed 1175 by 720 size and leaves Top and Left unchanged.
        /// </summary>
        private void normalizeTheWindow()
        {
            this.Width = 1175;
            this.Height = 720;
            resize();

        }
        /// <summary>
        /// Any size change, including those made by the maximize and normalize methods, closes open
        /// menus and runs resize() again. So the resize() call inside those methods can be followed
        /// by a second one.
        /// </summary>
        private void MSO_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            hideMenus();
            resize();
        }

    }
}
