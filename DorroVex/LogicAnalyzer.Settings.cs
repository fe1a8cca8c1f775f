/*
 * Writes the analyzer's window state and captured samples to a text file with one value per line,
 * reads such a file back into the same fields, and runs a closing setup call when the window
 * closes. Saving fills a string array at fixed positions: 45 header slots for single values, then
 * blocks sized by the list box, channel and group maximums, then the sample bytes. Recall rebuilds
 * the same positions with the same running offset. Both methods must therefore list the blocks in
 * the same order and with the same lengths, or every later value lands in the wrong field.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for LogicAnalyzer.xaml
    /// </summary>
    public partial class LogicAnalyzer : Window
    { 
        /// <summary>
        /// Runs when the save control is clicked. Nothing is written unless the dialog returns
        /// true. The whole file is built in memory before the single write at the end, so an
        /// exception while building the lines leaves any file at the chosen path as it was.
        /// </summary>
        private void saveSettings_Click(object sender, RoutedEventArgs e)
        {

            // Any exception from the dialog, the conversions or the write is caught below and
            // shown in a message box; the handler then returns without rethrowing.
            try
            {
                // A new dialog is built on every click, so the folder, filter and suggested name
                // are set again each time rather than remembered from the last save.
                Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog();

                // The dialog opens in a subfolder of the user's Personal folder, the same start
                // folder the recall dialog uses, so saved files turn up there when recalling.
                saveFile.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                saveFile.Filter = "(*.txt)|*.txt";
                saveFile.FileName = "LogicAnalyzerSettings.txt";
                saveFile.DefaultExt = ".txt";

                // ShowDialog returns a nullable bool, and only an explicit true means a file was
                // chosen; cancelling gives false and skips the whole save.
                Nullable<bool> dialogOK = saveFile.ShowDialog();

                if (dialogOK == true)
                {
                    // The line count is 45 header slots, five list box blocks, the channel and
                    // group blocks, two group-by-channel tables and 2 ×
                    // adjustedMemorySizeForTriggering sample lines. The recall handler computes
                    // the same expression, so a block added here must also be counted there.
                    int numberOfItemsToOutput = 45 + 5 * maxNumberOfItemsInTheListBox + 5 * maxNumberOfChannels +
                                          maxNumberOfGroups * ( 33 + 2 * maxNumberOfChannels) + 2 * adjustedMemorySizeForTriggering;
                      // With CH32Bits the samples occupy four byte arrays instead of two, so two
                      // more blocks of adjustedMemorySizeForTriggering lines are reserved. For
                      // example, a memory size of 1000 gives 2000 sample lines normally and 4000
                      // with CH32Bits set.
                      if (calibrate.CH32Bits) numberOfItemsToOutput += 2 * adjustedMemorySizeForTriggering;  

                    // Entries that are never assigned stay null. Slots 16 to 18 and 40 are not
                    // filled here, and the recall handler reads none of them, nor slots 41 to 44,
                    // so they only keep positions in the layout.
                    string[] linesOfFile = new string[numberOfItemsToOutput];                      

                    string saveFileName = saveFile.FileName;


                    // Header slots 0 to 39 each hold one scalar, written with Convert.ToString in
                    // the current culture. The recall handler parses each slot back with the
                    // matching type, so the slot number is the only link between a field and its
                    // value.
                    linesOfFile[0] = System.Convert.ToString(clockRate);
                    linesOfFile[1] = System.Convert.ToString(clockPeriod);
                    linesOfFile[2] = System.Convert.ToString(synchronizedSampling);
                    linesOfFile[3] = System.Convert.ToString(clockRateIsNotKnown);
                    // The trigger-found flag and, below, referenceIsTrigger belong to the plotter
                    // and state list objects rather than to this window, but they are saved with
                    // the rest and restored by the recall.
                    linesOfFile[4] = System.Convert.ToString(logicPlotter.triggerIsFound);
                    linesOfFile[5] = System.Convert.ToString(memoryOffset);
                    linesOfFile[6] = System.Convert.ToString(memorySpan);
                    linesOfFile[7] = System.Convert.ToString(numberOfBuiltGroups);
                    linesOfFile[8] = System.Convert.ToString(showStateList);
                    // highSpeedMode is saved in the header because it also selects which sample
                    // layout is written at the end of the file, and the recall reads it back
                    // before reaching the samples.
                    linesOfFile[9] = System.Convert.ToString(highSpeedMode);
                    linesOfFile[10] = System.Convert.ToString(invertClock);
                    linesOfFile[11] = System.Convert.ToString(showTime);
                    linesOfFile[12] = System.Convert.ToString(normal);
                    linesOfFile[13] = System.Convert.ToString(single);
                    linesOfFile[14] = System.Convert.ToString(auto);
                    linesOfFile[15] = System.Convert.ToString(externalCk);
                    // Slots 16 to 18 are skipped; the recall handler skips the same slots, so the
                    // marker flags stay in slots 19 to 21 on both sides.
                    linesOfFile[19] = System.Convert.ToString(addMarkers);
                    linesOfFile[20] = System.Convert.ToString(addRefMarker);
                    linesOfFile[21] = System.Convert.ToString(addTriggerMarker);
                    linesOfFile[22] = System.Convert.ToString(logicStop);
                    linesOfFile[23] = System.Convert.ToString(previousSynchronizedSampling);
                    linesOfFile[24] = System.Convert.ToString(signalColumnOnly);
                    linesOfFile[25] = System.Convert.ToString(chIdColumnAdded);
                    linesOfFile[26] = System.Convert.ToString(chStatusColumnAdded);
                    linesOfFile[27] = System.Convert.ToString(triggerPatternAColumnAdded);
                    linesOfFile[28] = System.Convert.ToString(triggerPatternEdgeAColumnAdded);
                    linesOfFile[29] = System.Convert.ToString(v1ColumnIsAdded);
                    linesOfFile[30] = System.Convert.ToString (markerRefColumnIsAdded);
                    linesOfFile[31] = System.Convert.ToString(historyLogic);
                    // The combo box selection is stored as its index, not its text, so recall
                    // depends on the box's items keeping the same order.
                    linesOfFile[32] = System.Convert.ToString(comboBoxLogic.SelectedIndex);
                    linesOfFile[33] = System.Convert.ToString(startingRefPositionNormalized);
                    linesOfFile[34] = System.Convert.ToString(refPositionInTheMemoryNormalized);
                    linesOfFile[35] = System.Convert.ToString(triggerPositionInTheMemoryNormalized);
                    linesOfFile[36] = System.Convert.ToString(memoryPreMarkerA);
                    linesOfFile[37] = System.Convert.ToString(logicAnalyzerStateList.referenceIsTrigger);                    
                    linesOfFile[38] = System.Convert.ToString(numberOfItemsInTheListBox); 
                    linesOfFile[39] = System.Convert.ToString(scrollerOffset);                    
                    // Slots 41 to 44 are written as empty lines; the first list box block starts
                    // at 45 in both handlers.
                    linesOfFile[41] = "";
                    linesOfFile[42] = "";
                    linesOfFile[43] = "";
                    linesOfFile[44] = "";

                    for (int i = 45; i < 45 + maxNumberOfItemsInTheListBox; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(itemSize[i - 45]);
                    }
                    int addition = 45 + maxNumberOfItemsInTheListBox;
                    for (int i = addition; i < addition + maxNumberOfItemsInTheListBox; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(inThisPositionIs[i - addition]);
                    }
                    addition += maxNumberOfItemsInTheListBox;
                    // Colours are stored as three separate per-item blocks, red, green and blue,
                    // one line per item each. The recall parses them as bytes, so every value must
                    // lie between 0 and 255.
                    for (int i = addition; i < addition + maxNumberOfItemsInTheListBox; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(redC[i - addition]);
                    }
                    addition += maxNumberOfItemsInTheListBox;
                    for (int i = addition; i < addition + maxNumberOfItemsInTheListBox; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(greenC[i - addition]);
                    }
                    addition += maxNumberOfItemsInTheListBox;
                    for (int i = addition; i < addition + maxNumberOfItemsInTheListBox; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(blueC[i - addition]);
                    }
                    addition += maxNumberOfItemsInTheListBox;
                    // Channel names are written as they are, one per line. A name must therefore
                    // contain no line break, or it would take two lines and shift every later
                    // value on recall.
                    for (int i = addition; i < addition+maxNumberOfChannels; i++)
                    {                       
                        linesOfFile[i ] = System.Convert.ToString(modifiedChannelNames[i - addition]);
                    }
                    addition += maxNumberOfChannels;
                    // Group names take maxNumberOfGroups lines, one per group slot, whether or not
                    // that group is built.
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(groupNames[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    // The groups table is flattened row by row, with group i and channel j going
                    // to addition + j + i × maxNumberOfChannels. With 16 channels, group 2,
                    // channel 3 lands at addition + 35.
                    for (int i = 0; i < maxNumberOfGroups; i++)
                    {
                        for (int j = 0; j < maxNumberOfChannels; j++)
                        {
                            int i1 = addition + j + i * maxNumberOfChannels;
                            linesOfFile[i1] = System.Convert.ToString(groups[i, j]);
                            
                        }
                    }

                    // The table fills maxNumberOfGroups × maxNumberOfChannels lines, so the offset
                    // skips the whole table at once rather than row by row.
                    addition += maxNumberOfGroups * maxNumberOfChannels;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isTheGroupBuilt[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    // This block is maxNumberOfChannels lines long; the recall handler reads the
                    // same length at the same point.
                    for (int i = addition; i < addition + maxNumberOfChannels; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(numberOfelementsInTheGroup[i - addition]); 
                    }
                    addition += maxNumberOfChannels;
                    for (int i = addition; i < addition + maxNumberOfChannels; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isTheChannelDisplayed[i - addition]); 
                    }
                    addition += maxNumberOfChannels;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isTheGroupDisPlayed[i - addition]);  
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfChannels; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(channelsIntheAddChannelsListBox[i - addition]);  
                    }
                    addition += maxNumberOfChannels;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(groupIsAddedToThePlotterWindow[i - addition]);  
                    }
                    addition += maxNumberOfGroups;
                    // The protocol table holds strings and is flattened the same way as groups,
                    // one line per group-channel cell, written without conversion.
                    for (int i = 0; i < maxNumberOfGroups; i++)
                    {
                        for (int j = 0; j < maxNumberOfChannels; j++)
                        {
                            int i1 = addition + j + i * maxNumberOfChannels;
                            linesOfFile[i1] = protocol[i, j];
                            
                        }
                    }
                    addition += maxNumberOfGroups * maxNumberOfChannels;
                    // A run of per-group settings follows, one block of maxNumberOfGroups lines
                    // each: display formats, protocol selection and the RS-232, SPI, I2C, SIM and
                    // 1-Wire options, ending with the baud rate.
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isTheGroupAProtocol[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isGroupDisplayedInAnalogFormat[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isGroupDisplayedInBinaryFormat[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isGroupDisplayedInASCIIFormat[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isGroupDisplayedInHexFormat[i - addition]);  
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isGroupDisplayedInOctalFormat[i - addition]);  
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isGroupDisplayedInHTMLFormat[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isGroupDisplayedInDecimalFormat[i - addition]);  
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isGroupDisplayedIn2sComplementFormat[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isMsbMsb[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    // protocolCode is stored as a number. The recall handler uses it together with
                    // the group's channels to rebuild the RS-232 line index, which this file does
                    // not store.
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(protocolCode[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isProtocolSynchedWithEnable[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    // The RS-232 options are four consecutive per-group blocks: polarity, stop
                    // bits, glitch filter and the parity index.
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(IsRS232LogicPolarityIsPositive[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isRS232NumberOfStopBitsIs1[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isRS232GlitchFiltered[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(RS232ParityIndex[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    // The SPI options follow as consecutive per-group blocks: chip-select level,
                    // bit count, start edge, cycles between words, bit order and clock edge. The
                    // I2C, SIM and 1-Wire flags come after them.
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isSPIChipSelectActiveHigh[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(numberOfBitsToDecode[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(SPIStartAtClockEdgeToDecode[i - addition]);  
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(SPIClockCyclesBetweenWords[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isMSBTranferedFirst[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(isSPIModeRisingClock[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(I2CdecodeCommandBytes[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(SIMGuardTimeIsOneBit[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(SIMConventionIsDirect[i - addition]);
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(SIMReportParityErrors[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(oneWireDataTransferRateIsStandard[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    // baudRate is read back with Convert.ToInt32, so it is the one per-group
                    // number here that may exceed the Int16 range used by the other numeric
                    // blocks.
                    for (int i = addition; i < addition + maxNumberOfGroups; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(baudRate[i - addition]); 
                    }
                    addition += maxNumberOfGroups;
                    // The two trigger pattern blocks hold one string per channel, edge pattern
                    // first and then the level pattern, and are restored as strings without
                    // parsing.
                    for (int i = addition; i < addition + maxNumberOfChannels; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(triggerPatternEdgeA[i - addition]);  
                    }
                    addition += maxNumberOfChannels;
                    for (int i = addition; i < addition + maxNumberOfChannels; i++)
                    {
                        linesOfFile[i] = System.Convert.ToString(triggerPatternA[i - addition]);   
                    } 
                    addition += maxNumberOfChannels;
                    // The shape of the sample section depends on the mode. Normal capture stores
                    // dataLogic1 and dataLogic2, plus dataLogic3 and dataLogic4 with CH32Bits, as
                    // consecutive blocks of adjustedMemorySizeForTriggering lines. High-speed
                    // capture stores highSpeedData as one block of twice that length.
                    if (! highSpeedMode)
                    {
                        if (calibrate.CH32Bits)
                        {
                            // One loop fills all four blocks at once. With memory size M, sample k
                            // of dataLogic1 goes to addition + k, that of dataLogic2 to addition +
                            // M + k, that of dataLogic3 to addition + 2M + k and that of
                            // dataLogic4 to addition + 3M + k.
                            for (int i = addition; i < addition + adjustedMemorySizeForTriggering; i++)
                            {
                                linesOfFile[i] = System.Convert.ToString(logicPlotter.dataLogic1[i - addition]);
                                linesOfFile[i + adjustedMemorySizeForTriggering] = System.Convert.ToString(logicPlotter.dataLogic2[i - addition]);
                                linesOfFile[i + 2 * adjustedMemorySizeForTriggering] = System.Convert.ToString(logicPlotter.dataLogic3[i - addition]);
                                linesOfFile[i + 3 * adjustedMemorySizeForTriggering] = System.Convert.ToString(logicPlotter.dataLogic4[i - addition]);
                            }
                        }
                        else
                        {
                            for (int i = addition; i < addition + adjustedMemorySizeForTriggering; i++)
                            {
                                linesOfFile[i] = System.Convert.ToString(logicPlotter.dataLogic1[i - addition]);
                                linesOfFile[i + adjustedMemorySizeForTriggering] = System.Convert.ToString(logicPlotter.dataLogic2[i - addition]);
                            }
                        }
                    }
                    else
                    {
                        // highSpeedData fills 2 × adjustedMemorySizeForTriggering lines, the same
                        // space as the two normal blocks; with CH32Bits also set, the two extra
                        // reserved blocks stay unassigned.
                        for (int i = addition; i < addition + 2 * adjustedMemorySizeForTriggering; i++)
                        {                          
                             linesOfFile[i] = System.Convert.ToString(logicPlotter.highSpeedData[i - addition]);
                        }
                    }

                    // WriteAllLines creates the file or replaces its contents and writes each
                    // array entry as one line, so a value's line in the file matches the array
                    // index used above.
                    System.IO.File.WriteAllLines(saveFileName, linesOfFile);

                }
            }

            catch (Exception p)
            {
                // The exception text is shown with the window title as the caption. A failed save
                // changes no field, because this handler only reads them.
                MessageBox.Show(p.Message, Title);
            }
        }   
                
        /// <summary>
        /// Runs when the recall control is clicked. It mirrors the save handler block by block,
        /// parsing each line back to the field's type, and then refreshes the display from the
        /// restored fields.
        /// </summary>
        private void buttonRecallSettings_Click(object sender, RoutedEventArgs e)
        {
           
                try
                {
                    // Raised before anything is read so that code reacting to the changes below
                    // can tell a recall is in progress. It is cleared in the finally below, also
                    // when the dialog is cancelled or the file fails to load.
                    settingsAreRecalled = true; 
                    Microsoft.Win32.OpenFileDialog openFile = new Microsoft.Win32.OpenFileDialog();

                    // The open dialog starts in the same folder and with the same filter as the
                    // save dialog.
                    openFile.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    openFile.Filter = "(*.txt)|*.txt";
                    openFile.DefaultExt = ".txt";

                    Nullable<bool> dialogOK = openFile.ShowDialog();

                    // Cancelling skips all reading, but the finally below still clears
                    // settingsAreRecalled.
                    if (dialogOK == true)  
                    {
                        string readFileName = openFile.FileName;

                        // The length comes from the current maximums and CH32Bits, not from the
                        // file. A file saved under different maximums or channel width will
                        // therefore not line up with these offsets.
                        int numberOfItemsToRead = 45 + 5 * maxNumberOfItemsInTheListBox + 5 * maxNumberOfChannels +
                                          maxNumberOfGroups * (33 + 2 * maxNumberOfChannels) + 2*adjustedMemorySizeForTriggering;
                        if (calibrate.CH32Bits) numberOfItemsToRead += 2 * adjustedMemorySizeForTriggering;                        
                        
                        // Sized like the saved array, so the same offsets index both.
                        string[] linesOfFile = new string[numberOfItemsToRead];

                        int j = 0;

                        // ReadAllLines loads the whole file, and each line is copied to the index
                        // it had when saved. A file with more lines than the array throws
                        // IndexOutOfRangeException, which is caught below; a shorter file leaves
                        // the trailing entries null.
                        foreach (string s in System.IO.File.ReadAllLines(readFileName))
                        {

                            linesOfFile[j] = s;
                            j++;
                        }

                        

                        // Fields are assigned one after another. A parse failure part way through
                        // leaves the earlier ones already restored.
                        // clockRate is left to the clock box handlers below, as when the rate is
                        // typed (getClockRate refuses a change once clockRate is above the
                        // high-speed threshold), so a high-speed file sets the high-speed memory
                        // size and hardware mode.
                        double recalledClockRate = Double.Parse(linesOfFile[0]);
                        // Double.Parse and Convert.ToString both follow the current culture, so a
                        // number parses back as written only under a culture with the same decimal
                        // separator.
                        clockPeriod = Double.Parse(linesOfFile[1]);
                        // Convert.ToBoolean accepts the True and False text that Convert.ToString
                        // produced. A null entry from a short file becomes false here and zero in
                        // the Convert.ToInt16 and ToByte calls, while Double.Parse throws on it.
                        synchronizedSampling = System.Convert.ToBoolean(linesOfFile[2]);
                      

                        clockRateIsNotKnown = System.Convert.ToBoolean(linesOfFile[3]);

                        // The synchronization mode decides which text box receives the recalled
                        // rate: the external clock box when sampling is synchronized, the internal
                        // one otherwise. doNotChangeTheSynchStatus is set before either text
                        // assignment, so it is already in place when that box's text changes.
                        if (synchronizedSampling)
                        {

                            doNotChangeTheSynchStatus = true;
                            if (clockRateIsNotKnown)
                            {
                                // When the external rate was unknown at save time, the box shows
                                // NA instead of the stored number.
                                textBoxExternalClockrate.Text = "NA";
                            }
                            else
                            {
                                textBoxExternalClockrate.Text = System.Convert.ToString(recalledClockRate);
                                
                            }
                        }
                        else
                        {
                            doNotChangeTheSynchStatus = false;
                            textBoxClockrate.Text = System.Convert.ToString(recalledClockRate);
                        }
                        // The field is set only after the text boxes. Anything that runs while
                        // their text changes therefore still sees the rate in effect before the
                        // recall.
                        clockRate = recalledClockRate;

                        logicPlotter.triggerIsFound = System.Convert.ToBoolean(linesOfFile[4]);
                        memoryOffset = Double.Parse(linesOfFile[5]);
                        memorySpan = Double.Parse(linesOfFile[6]);
                        // numberOfBuiltGroups is parsed as Int16; a value outside -32768 to 32767
                        // throws OverflowException and stops the recall at this field.
                        numberOfBuiltGroups = System.Convert.ToInt16(linesOfFile[7]);
                        showStateList = System.Convert.ToBoolean(linesOfFile[8]);
                        // highSpeedMode is restored here and later selects between the normal and
                        // high-speed sample sections, so the file's own mode decides how its
                        // samples are read.
                        highSpeedMode = System.Convert.ToBoolean(linesOfFile[9]);
                        invertClock = System.Convert.ToBoolean(linesOfFile[10]);
                        showTime = System.Convert.ToBoolean(linesOfFile[11]);
                        normal = System.Convert.ToBoolean(linesOfFile[12]);
                        single = System.Convert.ToBoolean(linesOfFile[13]);
                        auto = System.Convert.ToBoolean(linesOfFile[14]);
                        externalCk = System.Convert.ToBoolean(linesOfFile[15]);
                        // Slots 16 to 18 are skipped, matching the save handler.
                        addMarkers = System.Convert.ToBoolean(linesOfFile[19]);
                        addRefMarker = System.Convert.ToBoolean(linesOfFile[20]);
                        addTriggerMarker = System.Convert.ToBoolean(linesOfFile[21]);
                        logicStop= System.Convert.ToBoolean(linesOfFile[22]);
                        previousSynchronizedSampling = System.Convert.ToBoolean(linesOfFile[23]);
                        signalColumnOnly = System.Convert.ToBoolean(linesOfFile[24]);
                        chIdColumnAdded = System.Convert.ToBoolean(linesOfFile[25]);
                        chStatusColumnAdded = System.Convert.ToBoolean(linesOfFile[26]);
                        triggerPatternAColumnAdded = System.Convert.ToBoolean(linesOfFile[27]);
                        triggerPatternEdgeAColumnAdded = System.Convert.ToBoolean(linesOfFile[28]);
                        v1ColumnIsAdded = System.Convert.ToBoolean(linesOfFile[29]);
                        markerRefColumnIsAdded = System.Convert.ToBoolean(linesOfFile[30]);
                        historyLogic = System.Convert.ToBoolean(linesOfFile[31]);
                        // The saved index is applied straight to the control, so it assumes the
                        // same item order as when it was saved.
                        comboBoxLogic.SelectedIndex = System.Convert.ToInt16(linesOfFile[32]);
                        startingRefPositionNormalized = Double.Parse(linesOfFile[33]);
                        refPositionInTheMemoryNormalized = Double.Parse(linesOfFile[34]);
                        triggerPositionInTheMemoryNormalized = Double.Parse(linesOfFile[35]);
                        // memoryPreMarkerA is parsed as Int32 while the list box counts below are
                        // Int16; a value outside a field's type range raises OverflowException.
                        memoryPreMarkerA = System.Convert.ToInt32(linesOfFile[36]);
                        logicAnalyzerStateList.referenceIsTrigger = System.Convert.ToBoolean(linesOfFile[37]);
                        numberOfItemsInTheListBox = (Int16)System.Convert.ToInt16(linesOfFile[38]);
                        scrollerOffset = (Int16)System.Convert.ToInt16(linesOfFile[39]);

                        // The same running offset as in the save handler: itemSize starts at 45,
                        // and each later block adds its length to addition before the next loop.
                        for (int i = 45; i < 45 + maxNumberOfItemsInTheListBox; i++)
                        {
                            itemSize[i - 45] = System.Convert.ToInt16(linesOfFile[i]);
                        }
                        int addition = 45 + maxNumberOfItemsInTheListBox;
                        for (int i = addition; i < addition + maxNumberOfItemsInTheListBox; i++)
                        {
                            inThisPositionIs[i - addition] = System.Convert.ToInt16(linesOfFile[i]);
                        }
                        addition += maxNumberOfItemsInTheListBox;
                        for (int i = addition; i < addition + maxNumberOfItemsInTheListBox; i++)
                        {
                            // Colour components are parsed as bytes, so each line must hold 0 to
                            // 255.
                            redC[i - addition] = System.Convert.ToByte(linesOfFile[i]);
                        }
                        addition += maxNumberOfItemsInTheListBox;
                        for (int i = addition; i < addition + maxNumberOfItemsInTheListBox; i++)
                        {
                            greenC[i - addition] = System.Convert.ToByte(linesOfFile[i]);
                        }
                        addition += maxNumberOfItemsInTheListBox;
                        for (int i = addition; i < addition + maxNumberOfItemsInTheListBox; i++)
                        {
                            blueC[i - addition] = System.Convert.ToByte(linesOfFile[i]);
                        }
                        addition += maxNumberOfItemsInTheListBox;
                        for (int i = addition; i < addition + maxNumberOfChannels; i++)
                        {
                            // Names and the other string blocks are copied without parsing, so an
                            // empty line restores an empty name.
                            modifiedChannelNames[i - addition] = linesOfFile[i];
                        }
                        addition += maxNumberOfChannels;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            groupNames[i - addition] = linesOfFile[i];
                        }
                        addition += maxNumberOfGroups;
                        // The inner index is j1 because j already holds the count of lines read.
                        // Cell (i, j1) comes from addition + j1 + i × maxNumberOfChannels, the
                        // same formula the save handler wrote with.
                        for (int i = 0; i < maxNumberOfGroups; i++)
                        {
                            for (int j1 = 0; j1 < maxNumberOfChannels; j1++)
                            {
                                int i1 = addition + j1 + i * maxNumberOfChannels;
                                groups[i, j1] = System.Convert.ToInt16(linesOfFile[i1]);
                               
                            }
                        }
                   
                        addition += maxNumberOfGroups * maxNumberOfChannels;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isTheGroupBuilt[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        // This block is maxNumberOfChannels lines long, the same length the save
                        // handler wrote at this point.
                        for (int i = addition; i < addition + maxNumberOfChannels; i++)
                        {
                            numberOfelementsInTheGroup[i - addition] = System.Convert.ToInt16(linesOfFile[i]);
                        }
                        addition += maxNumberOfChannels;
                        for (int i = addition; i < addition + maxNumberOfChannels; i++)
                        {
                            isTheChannelDisplayed[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        } 
                        addition += maxNumberOfChannels;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isTheGroupDisPlayed[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        } 
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfChannels; i++)
                        {
                            channelsIntheAddChannelsListBox[i - addition] = linesOfFile[i];
                        }
                        addition += maxNumberOfChannels;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            groupIsAddedToThePlotterWindow[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        // The string protocol table is read back cell by cell with the same
                        // row-major offsets as the groups table.
                        for (int i = 0; i < maxNumberOfGroups; i++)
                        {
                            for (int j1 = 0; j1 < maxNumberOfChannels; j1++)
                            {
                                int i1 = addition + j1 + i * maxNumberOfChannels;
                                protocol[i, j1] = linesOfFile[i1];
                                
                            }
                        }
                                                                             
                        addition += maxNumberOfGroups * maxNumberOfChannels;
                        // The per-group blocks follow in the save order, each maxNumberOfGroups
                        // lines long.
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isTheGroupAProtocol[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isGroupDisplayedInAnalogFormat[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isGroupDisplayedInBinaryFormat[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isGroupDisplayedInASCIIFormat[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isGroupDisplayedInHexFormat[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isGroupDisplayedInOctalFormat[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isGroupDisplayedInHTMLFormat[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isGroupDisplayedInDecimalFormat[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isGroupDisplayedIn2sComplementFormat[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isMsbMsb[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            protocolCode[i - addition] = System.Convert.ToInt16(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isProtocolSynchedWithEnable[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            IsRS232LogicPolarityIsPositive[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isRS232NumberOfStopBitsIs1[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isRS232GlitchFiltered[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            RS232ParityIndex[i - addition] = System.Convert.ToInt16(linesOfFile[i]);
                        }
                        // The RS-232 line (1-based, for the polarity inversion) is not in the file; it
                        // is the group's last channel, as the protocol window sets it.
                        for (int g = 0; g < maxNumberOfGroups; g++)
                            RS232ChIndexInProtocol[g] = (isTheGroupAProtocol[g] && protocolCode[g] == 5 && numberOfelementsInTheGroup[g] > 0) ? groups[g, numberOfelementsInTheGroup[g] - 1] + 1 : 0;
                        // The line index loop above needs isTheGroupAProtocol, protocolCode,
                        // numberOfelementsInTheGroup and groups, all restored earlier in this
                        // handler. For a group with protocol code 5 whose four channels end with
                        // channel 7, the stored index is 8; other groups, or a group with no
                        // channels, get 0.
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isSPIChipSelectActiveHigh[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            numberOfBitsToDecode[i - addition] = System.Convert.ToInt16(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            SPIStartAtClockEdgeToDecode[i - addition] = System.Convert.ToInt16(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            SPIClockCyclesBetweenWords[i - addition] = System.Convert.ToInt16(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isMSBTranferedFirst[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            isSPIModeRisingClock[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            I2CdecodeCommandBytes[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            SIMGuardTimeIsOneBit[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            SIMConventionIsDirect[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            SIMReportParityErrors[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            oneWireDataTransferRateIsStandard[i - addition] = System.Convert.ToBoolean(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        for (int i = addition; i < addition + maxNumberOfGroups; i++)
                        {
                            // baudRate is parsed as Int32, matching the save handler's one
                            // per-group value that may exceed the Int16 range.
                            baudRate[i - addition] = System.Convert.ToInt32(linesOfFile[i]);
                        }
                        addition += maxNumberOfGroups;
                        // The trigger patterns are restored as strings, one per channel: the edge
                        // pattern first, then the level pattern, as saved.
                        for (int i = addition; i < addition + maxNumberOfChannels; i++)
                        {
                            triggerPatternEdgeA[i - addition] = linesOfFile[i];
                        }

                        addition += maxNumberOfChannels;
                        for (int i = addition; i < addition + maxNumberOfChannels; i++)
                        {
                            triggerPatternA[i - addition] = linesOfFile[i];
                        }
                        addition += maxNumberOfChannels;
                        // highSpeedMode here is the value just read from the file header, not the
                        // mode the window had before the recall.
                        if (!highSpeedMode)
                        {
                            if (calibrate.CH32Bits)
                            {
                                // With memory size M, dataLogic2 to dataLogic4 are read M, 2M and
                                // 3M lines past the same position, the reverse of the save
                                // handler's layout.
                                for (int i = addition; i < addition + adjustedMemorySizeForTriggering; i++)
                                {
                                    logicPlotter.dataLogic1[i - addition] = System.Convert.ToByte(linesOfFile[i]);
                                    logicPlotter.dataLogic2[i - addition] = System.Convert.ToByte(linesOfFile[i + adjustedMemorySizeForTriggering]);
                                    logicPlotter.dataLogic3[i - addition] = System.Convert.ToByte(linesOfFile[i + 2 * adjustedMemorySizeForTriggering]);
                                    logicPlotter.dataLogic4[i - addition] = System.Convert.ToByte(linesOfFile[i + 3 * adjustedMemorySizeForTriggering]);
                                }
                            }
                            else
                            {
                                for (int i = addition; i < addition + adjustedMemorySizeForTriggering; i++)
                                {
                                    logicPlotter.dataLogic1[i - addition] = System.Convert.ToByte(linesOfFile[i]);
                                    logicPlotter.dataLogic2[i - addition] = System.Convert.ToByte(linesOfFile[i + adjustedMemorySizeForTriggering]);

                               }
                            }
                        }
                        else
                        {
                            // High-speed samples are read as one block of 2 ×
                            // adjustedMemorySizeForTriggering bytes.
                            for (int i = addition; i < addition + 2*adjustedMemorySizeForTriggering; i++)
                            {
                                logicPlotter.highSpeedData[i - addition] = System.Convert.ToByte(linesOfFile[i]);
                            }
                        }

                        // The zoom factor is the shown span over the total memory; a span of 1024
                        // with a memory of 4096 gives 0.25. memory is not read from the file, so
                        // the factor uses the current value.
                        logicZoomFactor = memorySpan * 1.0 / memory;
                        // These refresh calls run only after every field above is restored. They
                        // are skipped entirely if any parse threw, leaving the fields assigned so
                        // far in place.
                        getLabels();
                        getSetUp();
                        getMiniRefLine();
                        getMiniTriggerLine();
                        // The list box refill flag is raised last, after all arrays hold their
                        // recalled values.
                        fillListBoxes= true;
                    }
                }

                catch (Exception p)
                {
                    // Parse, range and file errors all end here with the message shown; fields
                    // assigned before the failure keep their recalled values.
                    MessageBox.Show(p.Message, Title);
                }
                finally { settingsAreRecalled = false; }
        }

        /// <summary>
        /// Runs after the window has closed and hands off to getClosingSetUP; this handler does not
        /// touch the settings file.
        /// </summary>
        private void LogicAnalyzer_Closed(object sender, EventArgs e)
        {
            getClosingSetUP();
        }
    }
}
