/*
 * Restores and edits the pattern generator's state, and drives its editor, math window and stop
 * actions. loadSettings reads a settings file of one value per line: scalar settings sit at fixed
 * slots, then many arrays are packed back to back, and finally the pattern memory words are
 * unpacked into dataBits. resetdataBits clears dataBits, the pattern memory, the group tables and
 * the protocol tables. The copy, paste and set-low/high handlers must call getTextBoxes first,
 * because it validates the two memory text boxes and writes fromMemory, toMemory and
 * edittextBoxesAreGood. Copy and paste share tempBitsCopy, copyStartingPoint and copyLength.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyUSB;

namespace DorroVex
{
    public partial class PatternGenerator : Window
    {
        /// <summary>
        /// Static loader that overwrites the shared class state from a text file, one value per
        /// line. It works purely by position: each value's meaning comes from its line index, so
        /// the writer of the file and this reader must agree on the order and on every max count. A
        /// malformed line makes Parse or Convert throw, and every field assigned before that line
        /// keeps its new value.
        /// </summary>
        static void loadSettings(string fileName)
        {
            string[] lines = File.ReadAllLines(fileName);
            // The buffer is sized from the same maxima that drive the loops below. Lines the file
            // does not supply stay null. Convert.ToBoolean and Convert.ToInt16 return false or 0
            // for null, but Double.Parse throws on it.
            string[] values = new string[45 + 5 * maxNumberOfItemsInTheListBox + 5 * maxNumberOfChannels + maxNumberOfGroups * (33 + 2 * maxNumberOfChannels) + SignalGenerator.memorySize];
            int i = 0;
            foreach (string line in lines)
            {
                values[i] = line;
                i++;
            }

            // Fixed header: slots 0 through 41 hold scalar settings at hard-coded indices, and not
            // every index in that range is read here. The packed arrays begin at slot 45.
            clockRate = Double.Parse(values[0]);
            clockPeriod = Double.Parse(values[1]);
            synchronizedSampling = Convert.ToBoolean(values[2]);
            clockRateIsNotKnown = Convert.ToBoolean(values[3]);
            memoryOffset = Double.Parse(values[5]);
            memorySpan = Double.Parse(values[6]);
            numberOfBuiltGroups = Convert.ToInt16(values[7]);
            showStateList = Convert.ToBoolean(values[8]);
            showTime = Convert.ToBoolean(values[11]);
            externalCk = Convert.ToBoolean(values[15]);
            addMarkers = Convert.ToBoolean(values[19]);
            addRefMarker = Convert.ToBoolean(values[20]);
            previousSynchronizedSampling = Convert.ToBoolean(values[23]);
            signalColumnOnly =  Convert.ToBoolean(values[24]);
            chIdColumnAdded = Convert.ToBoolean(values[25]);
            chStatusColumnAdded = Convert.ToBoolean(values[26]);
            triggerPatternAColumnAdded = Convert.ToBoolean(values[27]);
            triggerPatternEdgeAColumnAdded = Convert.ToBoolean(values[28]);
            v1ColumnIsAdded = Convert.ToBoolean(values[29]);
            markerRefColumnIsAdded = Convert.ToBoolean(values[30]);
            startingRefPositionNormalized = Double.Parse(values[33]);
            refPositionInTheMemoryNormalized = Double.Parse(values[34]);
            triggerPositionInTheMemoryNormalized = Double.Parse(values[35]);
            memoryPreMarkerA = Convert.ToInt32(values[36]);
            PatterngeneratorStateList.referenceIsTrigger = Convert.ToBoolean(values[37]);
            numberOfItemsInTheListBox = Convert.ToInt16(values[38]);
            scrollerOffset = Convert.ToInt16(values[39]);
            single = Convert.ToBoolean(values[41]);

            // From here start walks forward through the packed arrays. Each block uses its own
            // array length: the list-box item count, the channel count or the group count.
            // Inserting or reordering a block shifts every slot that follows it.
            int start = 45;
            for (int itemCounter = start; itemCounter < start + maxNumberOfItemsInTheListBox; itemCounter++)
                itemSize[itemCounter - start] = Convert.ToInt16(values[itemCounter]);
            start += maxNumberOfItemsInTheListBox;
            for (int itemCounter = start; itemCounter < start + maxNumberOfItemsInTheListBox; itemCounter++)
                inThisPositionIs[itemCounter - start] = Convert.ToInt16(values[itemCounter]);
            start += maxNumberOfItemsInTheListBox;
            for (int itemCounter = start; itemCounter < start + maxNumberOfItemsInTheListBox; itemCounter++)
                redC[itemCounter - start] = Convert.ToByte(values[itemCounter]);
            start += maxNumberOfItemsInTheListBox;
            for (int itemCounter = start; itemCounter < start + maxNumberOfItemsInTheListBox; itemCounter++)
                greenC[itemCounter - start] = Convert.ToByte(values[itemCounter]);
            start += maxNumberOfItemsInTheListBox;
            for (int itemCounter = start; itemCounter < start + maxNumberOfItemsInTheListBox; itemCounter++)
                blueC[itemCounter - start] = Convert.ToByte(values[itemCounter]);
            start += maxNumberOfItemsInTheListBox;
            // This block is channel-sized, so it consumes maxNumberOfChannels lines.
            for (int itemCounter = start; itemCounter < start + maxNumberOfChannels; itemCounter++)
                modifiedChannelNames[itemCounter - start] = values[itemCounter];
            start += maxNumberOfChannels;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                groupNames[itemCounter - start] = values[itemCounter];
            start += maxNumberOfGroups;
            // The group-by-channel matrix is stored group-major. For example, group 2, channel 3
            // is read from line start + 3 + 2 * maxNumberOfChannels.
            for (int i1 = 0; i1 < maxNumberOfGroups; i1++)
            {
                for (int j = 0; j < maxNumberOfChannels; j++)
                {
                    int h = start + j + i1 * maxNumberOfChannels;
                    groups[i1,j] = Convert.ToInt16(values[h]);
                }
            }
            start += maxNumberOfGroups * maxNumberOfChannels;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isTheGroupBuilt[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            // This array is filled with maxNumberOfChannels entries, not one per group, so it
            // advances start by the channel count.
            for (int itemCounter = start; itemCounter < start + maxNumberOfChannels; itemCounter++)
                numberOfelementsInTheGroup[itemCounter - start] = Convert.ToInt16(values[itemCounter]);
            start += maxNumberOfChannels;
            for (int itemCounter = start; itemCounter < start + maxNumberOfChannels; itemCounter++)
                isTheChannelDisplayed[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfChannels;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isTheGroupDisPlayed[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfChannels; itemCounter++)
                channelsIntheAddChannelsListBox[itemCounter - start] =  values[itemCounter];
            start += maxNumberOfChannels;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                groupIsAddedToThePlotterWindow[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;

            // A second group-major matrix of strings, laid out the same way as groups above.
            for (int i1 = 0; i1 < maxNumberOfGroups; i1++)
            {
                for (int j = 0; j < maxNumberOfChannels; j++)
                {
                    int h = start + j + i1 * maxNumberOfChannels;
                    protocol[i1, j] = values[h];
                }
            }
            start += maxNumberOfGroups * maxNumberOfChannels;

            // The following run of blocks are one flag or number per group: protocol and
            // display-format flags, then RS232, SPI, I2C, SIM and 1-Wire decoder settings, and
            // finally baud rates.
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isTheGroupAProtocol[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isGroupDisplayedInAnalogFormat[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isGroupDisplayedInBinaryFormat[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isGroupDisplayedInASCIIFormat[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isGroupDisplayedInHexFormat[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isGroupDisplayedInOctalFormat[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isGroupDisplayedInHTMLFormat[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isGroupDisplayedInDecimalFormat[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isGroupDisplayedIn2sComplementFormat[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isMsbMsb[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;

            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                protocolCode[itemCounter - start] = Convert.ToInt16(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isProtocolSynchedWithEnable[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                IsRS232LogicPolarityIsPositive[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isRS232NumberOfStopBitsIs1[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isRS232GlitchFiltered[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                RS232ParityIndex[itemCounter - start] = Convert.ToInt16(values[itemCounter]);
            start += maxNumberOfGroups;

            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isSPIChipSelectActiveHigh[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                numberOfBitsToDecode[itemCounter - start] = Convert.ToInt16(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                SPIStartAtClockEdgeToDecode[itemCounter - start] = Convert.ToInt16(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                SPIClockCyclesBetweenWords[itemCounter - start] = Convert.ToInt16(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isMSBTranferedFirst[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                isSPIModeRisingClock[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                I2CdecodeCommandBytes[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                SIMGuardTimeIsOneBit[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                SIMConventionIsDirect[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                SIMReportParityErrors[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                oneWireDataTransferRateIsStandard[itemCounter - start] = Convert.ToBoolean(values[itemCounter]);
            start += maxNumberOfGroups;
            for (int itemCounter = start; itemCounter < start + maxNumberOfGroups; itemCounter++)
                baudRate[itemCounter - start] = Convert.ToInt32(values[itemCounter]);
            start += maxNumberOfGroups;
            // The two trigger pattern arrays are stored as raw strings, one per channel.
            for (int itemCounter = start; itemCounter < start + maxNumberOfChannels; itemCounter++)
                triggerPatternEdgeA[itemCounter - start] = values[itemCounter];
            start += maxNumberOfChannels;
            for (int itemCounter = start; itemCounter < start + maxNumberOfChannels; itemCounter++)
                triggerPatternA[itemCounter - start] = values[itemCounter];
            start += maxNumberOfChannels;

            // The last block holds one word per memory sample. Bit n of each word is channel n's
            // level at that sample. In 32-bit channel mode the words are parsed as unsigned 32-bit
            // values, otherwise as signed Int32.
            if (calibrate.CH32Bits)
            {
                uint[] value1 = new uint[SignalGenerator.memorySize];
                for (int itemCounter = start; itemCounter < start + SignalGenerator.memorySize; itemCounter++)
                    value1[itemCounter - start] = Convert.ToUInt32(values[itemCounter]);
                for (int itemCounter = 0; itemCounter < SignalGenerator.memorySize; itemCounter++)
                {
                    for (int i1 = 0; i1 < maxNumberOfChannels; i1++)
                    {
                        // Shift, then test the lowest bit. For example, a word of 5 (binary 101)
                        // sets channels 0 and 2 true and channel 1 false.
                        if ((value1[itemCounter] >> i1) % 2 == 1)
                            dataBits[i1, itemCounter] = true;
                        else
                            dataBits[i1, itemCounter] = false;
                    }
                }
            }
            else
            {
                int[] value = new int[SignalGenerator.memorySize];
                for (int itemCounter = start; itemCounter < start + SignalGenerator.memorySize; itemCounter++)
                    value[itemCounter - start] = Convert.ToInt32(values[itemCounter]);
                for (int itemCounter = 0; itemCounter < SignalGenerator.memorySize; itemCounter++)
                {
                    for (int i1 = 0; i1 < maxNumberOfChannels; i1++)
                    {
                        if ((value[itemCounter] >> i1) % 2 == 1)
                            dataBits[i1, itemCounter] = true;
                        else
                            dataBits[i1, itemCounter] = false;
                    }
                }
            }
            
           // The zoom factor is the ratio of the visible span to the full memory. A memorySpan
           // equal to half of memorySize gives 0.5.
           logicZoomFactor = memorySpan * 1.0 / SignalGenerator.memorySize;
        }
         /// <summary>
         /// Returns the pattern and protocol tables to a blank state. Every channel is marked as
         /// custom-protocol data with no start, stop or clock role, and then channel 15 is made the
         /// only clock channel. Every sample of dataBits and of the pattern memory is cleared,
         /// every group runs for one cycle, and every protocol string and group membership is
         /// emptied.
         /// </summary>
         static void resetdataBits()
        {
            for (int i1 = 0; i1 < maxNumberOfChannels; i1++)
            {
                isCustomProtocolChData[i1] = true;
                customProtocolStartBit[i1] = false;
                customProtocolStopBit[i1] = false;
                customProtocolDataIsClock[i1] = false;
            }
            // This runs after the loop that clears the clock flag on all channels, so channel 15
            // ends up as the one channel marked as clock.
            customProtocolDataIsClock[15] = true;
            for (int i1 = 0; i1 < maxNumberOfChannels; i1++)
            {
                for (int j = 0; j < SignalGenerator.memorySize; j++)
                {
                    dataBits[i1, j] = false;
                }
            }
            for (int j = 0; j < SignalGenerator.memorySize; j++)
            {
                signalInThememoryForThePatternGenerator[j] = 0;
            }
            for (int g = 0; g < maxNumberOfGroups; g++)
            {
                numberOfCyclesForThegroup[g] = 1;
            }

            for (int g = 0; g < maxNumberOfGroups; g++)
            {
                // The protocol address and data tables are cleared for a fixed 1000 entries per
                // group, across the base table and the Q2, Q3 and Q4 tables.
                for (int i1 = 0; i1 < 1000; i1++ )
                {
                    protocolAddress[g, i1] = "";
                    protocolAddressQ2[g, i1] = "";
                    protocolAddressQ3[g, i1] = "";
                    protocolAddressQ4[g, i1] = "";
                    protocolData[g, i1] = "";
                    protocolDataQ2[g, i1] = "";
                    protocolDataQ3[g, i1] = "";
                    protocolDataQ4[g, i1] = "";
                }

                for (int i1 = 0; i1 < maxNumberOfChannels; i1++)
                {
                    protocol[g, i1] = "";
                    groups[g, i1] = 0;
                }
            }
        }

 
        /// <summary>
        /// Toggles the editor state and refreshes the view through getSetUp. When the editor is
        /// switched off while its menu is showing, the menu is hidden and the memory panel is
        /// removed from the grid. The chosen item's original colour is then put back from rC, gC
        /// and bC, and its dimming flag is cleared.
        /// </summary>
        private void buttonEdit_Click(object sender, RoutedEventArgs e)
        {
            editorIsActive = !editorIsActive;

            getSetUp();
            if (!editorIsActive && editrMenu.IsVisible)
            {
                editrMenu.Visibility = Visibility.Hidden;
                mainGrid.Children.Remove(stackPanelMemory);
                redColor[itemChosen] = rC;
                greenColor[itemChosen] = gC;
                blueColor[itemChosen] = bC;
                dimColorChange[itemChosen] = false;
            }
        }

        /// <summary>
        /// Leaving the menu does nothing. The menu is hidden by the edit, range and math handlers
        /// instead.
        /// </summary>
        private void editrMenu_MouseLeave(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Copies the edited channel's samples over the inclusive range fromMemory..toMemory into
        /// tempBitsCopy at the same indices. copyLength is one less than the sample count: copying
        /// 10..13 stores 4 samples and sets copyLength to 3.
        /// </summary>
        private void menuCopy_Click(object sender, RoutedEventArgs e)
        {
            getTextBoxes();
            // This runs before the validity check, so when the boxes are rejected
            // copyStartingPoint takes the last accepted fromMemory value.
            copyStartingPoint = fromMemory;
            if (edittextBoxesAreGood)
            {
                for (int i = fromMemory; i < toMemory + 1; i++)
                    tempBitsCopy[i] = dataBits[indexOfTheItemThatIsBeingEdited, i];
                copyLength = toMemory - fromMemory;
            }
        }

        /// <summary>
        /// Pastes the last copied block, starting at fromMemory in the edited channel. It writes
        /// copyLength + 1 samples read from tempBitsCopy, beginning at copyStartingPoint.
        /// </summary>
        private void menuPaste_Click(object sender, RoutedEventArgs e)
        {
            string message = "The length of copied section is bigger than the length of the specified memory; the total size of the memory is  524288";
            // Raising pasting while getTextBoxes runs stops it from swapping the boxes when start
            // is greater than end. Only fromMemory decides where the block lands.
            pasting = true;
            getTextBoxes();
            pasting = false;
            if (edittextBoxesAreGood)
            {
                // The paste is refused if its last sample would fall outside the memory. For
                // example, with copyLength 3, a start of memorySize - 3 is rejected, while
                // memorySize - 4 fits exactly.
                if (fromMemory + copyLength >= SignalGenerator.memorySize)
                {
                    MessageBox.Show(message, this.Title);
                    return;
                }
                for (int i = fromMemory; i < fromMemory + copyLength + 1; i++)
                {
                    // This maps the destination index back to the source. For a copy taken from
                    // 10..13 and pasted at 100, index 102 reads tempBitsCopy[12].
                    int j = copyStartingPoint + i - fromMemory;
                    dataBits[indexOfTheItemThatIsBeingEdited, i] = tempBitsCopy[j];
                }
            }
        }

        /// <summary>
        /// Forces every sample in the inclusive validated range of the edited channel to low.
        /// </summary>
        private void menuResetToLow_Click(object sender, RoutedEventArgs e)
        {
            getTextBoxes();
            if (edittextBoxesAreGood)
            {
                for (int i = fromMemory; i < toMemory + 1; i++)
                    dataBits[indexOfTheItemThatIsBeingEdited, i] = false;
            }
        }

        /// <summary>
        /// Forces every sample in the inclusive validated range of the edited channel to high.
        /// </summary>
        private void menuResetToHigh_Click(object sender, RoutedEventArgs e)
        {
            getTextBoxes();
            if (edittextBoxesAreGood)
            {
                for (int i = fromMemory; i < toMemory + 1; i++)
                    dataBits[indexOfTheItemThatIsBeingEdited, i] = true;

            }
        }

        /// <summary>
        /// Opens a new math window without blocking (Show, not ShowDialog) and records that it is
        /// open. It also closes the editor menu the same way buttonEdit_Click does, restoring the
        /// chosen item's colour.
        /// </summary>
        private void getMath()
        {
            Window mathWindow = new patternGeneratorMathWindow();
            mathWindow.Show();
            mathWindowIsAdded = true;
            redColor[itemChosen] = rC;
            greenColor[itemChosen] = gC;
            blueColor[itemChosen] = bC;
            dimColorChange[itemChosen] = false;
            editrMenu.Visibility = Visibility.Hidden;
            mainGrid.Children.Remove(stackPanelMemory);
        }

        /// <summary>
        /// Toggle: opens the math window if none is recorded. Otherwise it only raises
        /// closeMathWindow and clears mathWindowIsAdded, and this method does not close the window
        /// itself. getSetUp runs in both cases.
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
        /// Menu entry that can only open the math window. It does nothing if one is already
        /// recorded as open.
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
        { }


        private void textBoxEndingMemory_TextChanged(object sender, TextChangedEventArgs e)
        { }

        /// <summary>
        /// Validates the two memory text boxes and sets fromMemory, toMemory and
        /// edittextBoxesAreGood. edittextBoxesAreGood is true only when the whole check passes; on
        /// every failure path it stays false, so the callers skip their edits.
        /// </summary>
        private void getTextBoxes()
        {
            // An index that is a nonzero multiple of maxNumberOfChannels is treated as a group,
            // and editing it here is refused. Index 0 passes this check, while index
            // maxNumberOfChannels and its multiples are rejected.
            if (indexOfTheItemThatIsBeingEdited % maxNumberOfChannels == 0 && indexOfTheItemThatIsBeingEdited > 0)
            {
                edittextBoxesAreGood = false;
                string message = "Please use the group window (click on the groups...)  to edit groups.";
                MessageBox.Show(message, this.Title);
                if (editrMenu.IsVisible == true)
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
                bool defaultFix = false;
                edittextBoxesAreGood = false;
                string message = "Please enter a  valid value. the values must be an integer between 0 and " + "524287" + ".";
                try
                {
                    // If both boxes are empty, the user gets the invalid-value message. If only
                    // one box is filled and its value is in range, it is copied into the empty
                    // box, giving a single-sample range: "20" and "" become 20..20.
                    if (textBoxInitialMemory.Text != "" || textBoxEndingMemory.Text != "")
                    {
                        int from = 0, to = 0;
                        if (textBoxInitialMemory.Text == "")
                        {
                            to = Convert.ToInt32(textBoxEndingMemory.Text);
                            if (to >= 0 && to <= 524287)
                            {
                                from = to;
                                textBoxInitialMemory.Text = Convert.ToString(from);
                            }
                            else defaultFix = true;
                        }
                        else if (textBoxEndingMemory.Text == "")
                        {
                            from = Convert.ToInt32(textBoxInitialMemory.Text);
                            if (from >= 0 && from <= 524287)
                            {
                                to = from;
                                textBoxEndingMemory.Text = Convert.ToString(to);
                            }
                            else defaultFix = true;
                        }
                        else
                        {
                            // Non-numeric or overflowing text makes Convert.ToInt32 throw. The
                            // catch below turns that into the same invalid-value message.
                            from = Convert.ToInt32(textBoxInitialMemory.Text);
                            to = Convert.ToInt32(textBoxEndingMemory.Text);
                        }

                        // A reversed range is swapped and written back to the boxes, so "30" and
                        // "10" become 10..30. This is skipped while pasting.
                        if(pasting == false && defaultFix == false && from > to)
                        {
                            int temp = from;
                            from = to;
                            to = temp;
                            textBoxInitialMemory.Text = Convert.ToString(from);
                            textBoxEndingMemory.Text = Convert.ToString(to);
                        }

                        // Both ends must lie within 0..524287, the same bound the message states,
                        // before the range is accepted.
                        if (from >= 0 && from <= 524287 && to >= 0 && to <= 524287 && defaultFix == false)
                        {
                            fromMemory = from;
                            toMemory = to;
                            // Accepting a range also closes the editor menu and restores the
                            // chosen item's colour.
                            if (editrMenu.IsVisible == true)
                            {
                                editrMenu.Visibility = Visibility.Hidden;
                                mainGrid.Children.Remove(stackPanelMemory);
                                redColor[itemChosen] = rC;
                                greenColor[itemChosen] = gC;
                                blueColor[itemChosen] = bC;
                                dimColorChange[itemChosen] = false;
                            }

                            edittextBoxesAreGood = true;
                        }

                        else MessageBox.Show(message, this.Title);


                    }
                    else MessageBox.Show(message, this.Title);
                }
                catch { MessageBox.Show(message, this.Title); }
            }
        }

        /// <summary>
        /// Delegates to updatehardware.
        /// </summary>
        private void buttonUpdateHardware_Click(object sender, RoutedEventArgs e)
        {
            updatehardware();
        }



        /// <summary>
        /// Stops pattern output over USB. In logic-analyzer-only single mode it just resends
        /// whatever dataOut already holds. Otherwise it sends two packets, and then getSetUp runs
        /// in both cases.
        /// </summary>
        private void buttonStopPattern_Click(object sender, RoutedEventArgs e)
        {            
            if (calibrate.onlyLogicAnalyzer && single)
            {
                // Nothing in dataOut is changed before this send.
                USBDevice.send();
            }
            else
            {
                // The first packet carries 0x04 in byte 1 and 0 in byte 3, with the rest of
                // dataOut as it was.
                runPattern = false;

                USBDevice.dataOut[3] = 0;

                USBDevice.dataOut[1] = 0x04;
                USBDevice.send();
                if (calibrate.CH32Bits)
                {
                    // Each pass clears two bytes. In 32-bit channel mode 2 * memorySize passes
                    // clear the first 4 * memorySize bytes; otherwise the first 2 * memorySize
                    // bytes are cleared.
                    for (int k = 0; k < 2 * SignalGenerator.memorySize; k++)
                    {
                        USBDevice.dataOut[2 * k + 1] = 0x00;
                        USBDevice.dataOut[2 * k] = 0x00;
                    }
                    // Byte 1 was just zeroed by the loop, so shifting right then left by 3 keeps
                    // it 0, and adding 7 leaves it at 7. The second packet is therefore all zeros
                    // apart from byte 1, which holds 7.
                    USBDevice.dataOut[1] = (byte)(USBDevice.dataOut[1] >> 3);
                    USBDevice.dataOut[1] = (byte)((USBDevice.dataOut[1] << 3) + 7);
                }
                else
                {
                    for (int k = 0; k < SignalGenerator.memorySize; k++)
                    {
                        USBDevice.dataOut[2 * k + 1] = 0x00;
                        USBDevice.dataOut[2 * k] = 0x00;
                    }
                    // The same reasoning holds in 16-bit mode: byte 1 ends as 7 after the zeroing
                    // loop.
                    USBDevice.dataOut[1] = (byte)(USBDevice.dataOut[1] >> 3);

                    USBDevice.dataOut[1] = (byte)((USBDevice.dataOut[1] << 3) + 7);
                }
                USBDevice.send();
            }
            getSetUp();

        }
    }
}
