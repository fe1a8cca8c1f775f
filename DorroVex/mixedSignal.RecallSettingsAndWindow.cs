/*
 * Restores the mixed-signal window's settings and captured logic data from a text file, tears the
 * window down when it closes, handles its small control buttons and programs the device clock
 * dividers for a sample rate. The recall handler copies the file into a fixed-size array and reads
 * it in a set order. Entries 0–39 fill scalar fields. A running offset then walks per-item,
 * per-channel and per-group blocks, ending with the two logic data buffers, after which the redraw
 * helpers run. getSampleRate caches its last divider and DDS values and pushes only the ones that
 * changed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using Microsoft.Win32;

namespace DorroVex
{
    public partial class mixedSignal : Window
    {
        #region button handlers
        /// <summary>
        /// Each line of the file holds one value, in the fixed order this method follows block by
        /// block. A file saved with different maximum counts shifts every later block.
        /// </summary>
        private void buttonRecallSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Raised before the dialog opens and held for the whole load.
                settingsAreRecalled = true;

                OpenFileDialog dlg = new OpenFileDialog();
                // Browsing starts in the user's Documents folder (SpecialFolder.Personal) under a
                // PriveLia subfolder, and only .txt files are listed.
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                dlg.Filter = "(*.txt)|*.txt";
                dlg.DefaultExt = ".txt";
                // ShowDialog returns a nullable bool that is true only when the user confirms a
                // file. Cancelling skips the whole load and leaves every field as it was.
                if (dlg.ShowDialog() == true)
                {
                    string resultPath = dlg.FileName;

                    // The capacity comes from the maximum sizes, not from the file. A file with
                    // more lines throws IndexOutOfRangeException in the copy loop below, which the
                    // catch reports. A shorter file leaves the trailing entries null.
                    string[] allines = new string[45 + 5 * maxNumberOfItemsInTheListBox + 5 * maxNumberOfChannels + maxNumberOfGroups * (29 + 2 * maxNumberOfChannels) + 2 * adjustedMemorySizeForTriggering];
                    int i = 0;
                    foreach (string lineBuf in File.ReadAllLines(resultPath))
                    {
                        allines[i] = lineBuf;
                        i++;
                    }

                    // Entries 0–39 hold scalars. Double.Parse uses the current culture and throws
                    // on a null entry, so a file cut off this early fails into the catch.
                    // Convert.ToBoolean, Convert.ToInt16 and Convert.ToByte turn a null entry into
                    // false or 0 instead of failing.
                    clockRate = Double.Parse(allines[0]);
                    clockPeriod = Double.Parse(allines[1]);
                    synchronizedSampling = Convert.ToBoolean(allines[2]);
                    clockRateIsNotKnown = Convert.ToBoolean(allines[3]);

                    // In synchronized mode the rate goes to the external-clock box, which shows NA
                    // when the rate is unknown. Otherwise the rate goes to the internal clock box.
                    // Only the box for the current mode is updated.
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

                    // Values kept on mixedSignalPlotter, mixedSignalMouse, Oscilloscope and
                    // mixedSignalStateList are written directly here, alongside this window's own
                    // fields.
                    mixedSignalPlotter.triggerIsFound = Convert.ToBoolean(allines[4]);
                    memoryOffset = Double.Parse(allines[5]);
                    memorySpan = Double.Parse(allines[6]);
                    numberOfBuiltGroups = Convert.ToInt16(allines[7]);
                    showStateList = Convert.ToBoolean(allines[8]);
                    isDCcoupled = Convert.ToBoolean(allines[9]);
                    mixedSignalMouse.offset = Convert.ToDouble(allines[10]);
                    showTime = Convert.ToBoolean(allines[11]);
                    normal = Convert.ToBoolean(allines[12]);
                    single = Convert.ToBoolean(allines[13]);
                    auto = Convert.ToBoolean(allines[14]);
                    externalCk = Convert.ToBoolean(allines[15]);
                    Oscilloscope.ch2VDivIndex = Convert.ToInt16(allines[16]);
                    mixedSignalMouse.ch2PreviousMousePosition = Convert.ToDouble(allines[17]);
                    is10X = Convert.ToBoolean(allines[18]);
                    addMarkers = Convert.ToBoolean(allines[19]);
                    addRefMarker = Convert.ToBoolean(allines[20]);
                    addTriggerMarker = Convert.ToBoolean(allines[21]);
                    logicStop = Convert.ToBoolean(allines[22]);
                    previousSynchronizedSampling = Convert.ToBoolean(allines[23]);
                    signalColumnOnly = Convert.ToBoolean(allines[24]);
                    chIdColumnAdded = Convert.ToBoolean(allines[25]);
                    chStatusColumnAdded = Convert.ToBoolean(allines[26]);
                    triggerPatternAColumnAdded = Convert.ToBoolean(allines[27]);
                    triggerPatternEdgeAColumnAdded = Convert.ToBoolean(allines[28]);
                    v1ColumnIsAdded = Convert.ToBoolean(allines[29]);
                    markerRefColumnIsAdded = Convert.ToBoolean(allines[30]);
                    historyLogic = Convert.ToBoolean(allines[31]);

                    // Assigning SelectedIndex raises the combo box's SelectionChanged event when
                    // the index differs. Any handler therefore runs now, while the values read
                    // after this point still hold their old contents.
                    comboBoxLogic.SelectedIndex = (Int16)Convert.ToInt16(allines[32]);
                    startingRefPositionNormalized = Double.Parse(allines[33]);
                    refPositionInTheMemoryNormalized = Double.Parse(allines[34]);
                    triggerPositionInTheMemoryNormalized = Double.Parse(allines[35]);
                    memoryPreMarkerA = Convert.ToInt32(allines[36]);

                    mixedSignalStateList.referenceIsTrigger = Convert.ToBoolean(allines[37]);
                    numberOfItemsInTheListBox = Convert.ToInt16(allines[38]);
                    scrollerOffset = Convert.ToInt16(allines[39]);

                    // Blocks start at entry 45, so entries 40 to 44 are not read here. Each block
                    // reads a fixed count of entries and then advances c by that count. For
                    // example, with maxNumberOfItemsInTheListBox of 10, itemSize takes entries
                    // 45–54 and inThisPositionIs begins at 55.
                    for (int l = 45; l < (45 + maxNumberOfItemsInTheListBox); l++)
                    {
                        itemSize[l - 45] = Convert.ToInt16(allines[l]);
                    }

                    int c = 45 + maxNumberOfItemsInTheListBox;

                    for (int l = c; l < (c + maxNumberOfItemsInTheListBox); l++)
                    {
                        inThisPositionIs[l - c] = Convert.ToInt16(allines[l]);
                    }

                    c = c + maxNumberOfItemsInTheListBox;

                    // Per-item colour components. Convert.ToByte throws OverflowException for text
                    // outside 0–255, which ends the load in the catch.
                    for (int l = c; l < (c + maxNumberOfItemsInTheListBox); l++)
                    {
                        redC[l - c] = Convert.ToByte(allines[l]);
                    }

                    c = c + maxNumberOfItemsInTheListBox;

                    for (int l = c; l < (c + maxNumberOfItemsInTheListBox); l++)
                    {
                        greenC[l - c] = Convert.ToByte(allines[l]);
                    }

                    c = c + maxNumberOfItemsInTheListBox;

                    for (int l = c; l < (c + maxNumberOfItemsInTheListBox); l++)
                    {
                        blueC[l - c] = Convert.ToByte(allines[l]);
                    }

                    c = c + maxNumberOfItemsInTheListBox;

                    for (int l = c; l < (c + maxNumberOfChannels); l++)
                    {
                        modifiedChannelNames[l - c] = allines[l];
                    }

                    c = c + maxNumberOfChannels;



                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        groupNames[l - c] = allines[l];
                    }

                    c = c + maxNumberOfGroups;

                    // The group-by-channel matrix is stored row-major, with each group's channels
                    // next to each other, at entry u = c + r + l * maxNumberOfChannels. With 8
                    // channels, group 2, channel 3 sits at c + 19.
                    for (int l = 0; l < (maxNumberOfGroups); l++)
                    {
                        for (int r = 0; r < maxNumberOfChannels; r++)
                        {
                            int u = c + r + l * maxNumberOfChannels;
                            groups[l, r] = Convert.ToInt16(allines[u]);
                        }
                    }


                    c = c + maxNumberOfGroups * (maxNumberOfChannels);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isTheGroupBuilt[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + maxNumberOfGroups;

                    // This block is sized by maxNumberOfChannels, not maxNumberOfGroups, so the
                    // offset after it advances by the channel count.
                    for (int l = c; l < (c + maxNumberOfChannels); l++)
                    {
                        numberOfelementsInTheGroup[l - c] = Convert.ToInt16(allines[l]);
                    }

                    c = c + maxNumberOfChannels;

                    for (int l = c; l < (c + (maxNumberOfChannels)); l++)
                    {
                        isTheChannelDisplayed[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + maxNumberOfChannels;

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isTheGroupDisPlayed[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + maxNumberOfGroups;

                    for (int l = c; l < (c + maxNumberOfChannels); l++)
                    {
                        channelsIntheAddChannelsListBox[l - c] = allines[l];
                    }

                    c = c + maxNumberOfChannels;

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        groupIsAddedToThePlotterWindow[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);


                    // Same row-major layout as groups, but the entries are kept as raw strings.
                    for (int l = 0; l < (maxNumberOfGroups); l++)
                    {
                        for (int r = 0; r < maxNumberOfChannels; r++)
                        {
                            int u = c + r + l * maxNumberOfChannels;
                            protocol[l, r] = allines[u];
                        }
                    }


                    c = c + maxNumberOfGroups * (maxNumberOfChannels);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isTheGroupAProtocol[l - c] = Convert.ToBoolean(allines[l]);


                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isGroupDisplayedInAnalogFormat[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isGroupDisplayedInBinaryFormat[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isGroupDisplayedInASCIIFormat[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);


                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isGroupDisplayedInHexFormat[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isGroupDisplayedInOctalFormat[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isGroupDisplayedInHTMLFormat[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isGroupDisplayedInDecimalFormat[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isGroupDisplayedIn2sComplementFormat[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isMsbMsb[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    // From here each block holds one entry per group for the protocol decoder
                    // options. The last block, the SIM baud rate, is read as Int32.
                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        protocolCode[l - c] = Convert.ToInt16(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isProtocolSynchedWithEnable[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isSPIChipSelectActiveHigh[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        SPINumberOfBitsToDecode[l - c] = Convert.ToInt16(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        SPIStartAtClockEdgeToDecode[l - c] = Convert.ToInt16(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        SPIClockCyclesBetweenWords[l - c] = Convert.ToInt16(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isSPIMSBIstransferedFirst[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        isSPIModeRisingClock[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        I2CdecodeCommandBytes[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        SIMGuardTimeIsOneBit[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        SIMConventionIsDirect[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        SIMReportParityErrors[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        oneWireDataTransferRateIsStandard[l - c] = Convert.ToBoolean(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    for (int l = c; l < (c + maxNumberOfGroups); l++)
                    {
                        SIMBaudRate[l - c] = Convert.ToInt32(allines[l]);
                    }

                    c = c + (maxNumberOfGroups);

                    // Trigger patterns are kept as the raw text of each channel's entry.
                    for (int l = c; l < (c + maxNumberOfChannels); l++)
                    {
                        triggerPatternEdgeA[l - c] = allines[l];

                    }

                    c = c + maxNumberOfChannels;

                    for (int l = c; l < (c + maxNumberOfChannels); l++)
                    {
                        triggerPatternA[l - c] = allines[l];

                    }

                    c = c + maxNumberOfChannels;


                    // The two logic buffers are stored back to back, each
                    // adjustedMemorySizeForTriggering entries long. One loop fills both by reading
                    // dataLogic2 from the same index shifted by that size. With a size of 1000,
                    // entry c+5 goes to dataLogic1[5] and entry c+1005 goes to dataLogic2[5].
                    for (int l = c; l < (c + adjustedMemorySizeForTriggering); l++) //DATA
                    {
                        mixedSignalPlotter.dataLogic1[l - c] = Convert.ToByte(allines[l]);
                        mixedSignalPlotter.dataLogic2[l - c] = Convert.ToByte(allines[l + adjustedMemorySizeForTriggering]);

                    }




                    // The zoom is the recalled span divided by memory, which this load does not
                    // set. A span of 500 over a memory of 1000 gives 0.5. Because this is double
                    // arithmetic, a memory of 0 gives infinity or NaN rather than an exception.
                    logicZoomFactor = memorySpan * 1.0 / memory;
                    // The redraw helpers read the fields set above, so they run only after every
                    // block has been parsed. An exception inside them skips fillListBoxes.
                    getLabels();
                    getSetUp();
                    getMiniRefLine();
                    getMiniTriggerLine();
                    fillListBoxes = true;
                    
                }
            }
            catch(Exception ex)
            {
                // Any parse, I/O or index failure lands here. Fields assigned before the failure
                // keep their new values, so a failed load can leave a mix of old and recalled
                // settings.
                MessageBox.Show(ex.Message, this.Title);
            }
            // Cleared after a load, a cancelled dialog or a failed parse alike.
            finally { settingsAreRecalled = false; }
        }

        // called when done with the page 
        private void mixedSignal_Closed(object sender, System.EventArgs e)
        {
            // All window teardown runs from the Closed event.
            getClosingSetUP();
        }

        private void getClosingSetUP()
        {
            Menu.menuSetUpNeedsToBeChanged = true;
            // Only an open helper window reads and clears its close flag; asked before reset
            // clears the ...IsAdded flags.
            if (groupWindowIsAdded) closeGroupWindow = true;
            if (signalWindowIsAdded) closeSignalWindow = true;
            if (protocolWindowIsAdded) closeProtocolWindow = true;
            // reset and resetArbgenOffset run before the device commands and before the child
            // controls are detached.
            reset();
            resetArbgenOffset();

            // The command bytes are staged in dataOut and then pushed by send.
            USBDevice.dataOut[1] = 1;
            USBDevice.dataOut[0] = 0;
            USBDevice.dataOut[3] = 51;

            USBDevice.send();
            USBDevice.getThirdWordByteLSB(0, false);
            // The flag is cleared first, so the value passed to getThirdWordByteLSB is false.
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.setScope();

            // Detaches mm, mp, c and lsl from the grids that hold them.
            plotterGrid.Children.Remove(mm);
            plotterGrid.Children.Remove(mp);
            mainGrid.Children.Remove(c);
            mainGrid.Children.Remove(lsl);
            // The state list unhooks its timer handler on Closed from its Loaded, which it never
            // gets when reset took it out of the grid before the window loaded.
            timer.refresh -= new EventHandler(lsl.update);

            // Restores the 2000 timeout that getSampleRate uses as its default, since
            // getSampleRate may have left it at 1000 or 6000.
            USBDevice.timeOutTime = 2000;
            Menu.mixed = false;
            GC.Collect();

            // Raised last, once every teardown step has run.
            thelogicWindowHasJustBeenClosed = true;

        }

    // called to minimized the page   
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        // called  and exit the page and resume to Main menu
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            // Close raises the Closed event, which leads to getClosingSetUP through
            // mixedSignal_Closed when that handler is subscribed.
            this.Close();
        }

        // called to drag the page
        private void borderTitleBar_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, so this
            // check guards the call.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                DragMove();
        }

        // called at the very end when Logic has been closed
        ~mixedSignal()
        {
            // The finalizer runs on the collector's finalizer thread at a time the collector
            // chooses, after the window becomes unreachable. It does not run when Close is called.
            GC.Collect();
            samplingClockActive = false;
        }

        private void buttomSignalEditor_Click(object sender, RoutedEventArgs e)
        {
            // The menu is shown by this button and hidden as soon as the pointer leaves it.
            EditorchOptionMenu.Visibility = System.Windows.Visibility.Visible;
        }

        private void EditorchOptionMenu_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            hideEditorchOptionMenu();
        }

        private void EditorchOptionMenu_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
         }

        private void hideEditorchOptionMenu()
        {
            EditorchOptionMenu.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Each of these toggles changes one setting and then calls getSetUp to apply it.
        /// </summary>
        private void buttonDC_Click(object sender, RoutedEventArgs e)
        {
            isDCcoupled = true;

            getSetUp();
        }

        private void buttonAC_Click(object sender, RoutedEventArgs e)
        {
            isDCcoupled = false;

            getSetUp();
        }
        private void buttonCh110XProbe_Click(object sender, RoutedEventArgs e)
        {
            is10X = true;
            getSetUp();
        }

        private void buttonCh11XProbe_Click(object sender, RoutedEventArgs e)
        {
            is10X = false;

            getSetUp();
        }

        private void buttonVoltageLess_Click(object sender, RoutedEventArgs e)
        {
            // Steps down with a floor of 1, so this button never reaches index 0.
            Oscilloscope.ch2VDivIndex--;

            if (Oscilloscope.ch2VDivIndex < 1)
            {
                Oscilloscope.ch2VDivIndex = 1;
            }

            getSetUp();
        }

        private void buttonVoltageMore_Click(object sender, RoutedEventArgs e)
        {
            // A step past the last entry of voltPerDivVals is undone, which leaves the index at
            // Length - 1.
            Oscilloscope.ch2VDivIndex++;

            if (Oscilloscope.ch2VDivIndex == Oscilloscope.voltPerDivVals.Length)
            {
                Oscilloscope.ch2VDivIndex--;
            }

            getSetUp();
        }

        #endregion

        /// <summary>
        /// Picks a multiplier for the DDS frequency and matching divider settings that go with
        /// rate, then pushes only what changed since the last call.
        /// </summary>
        private void getSampleRate(double rate)                 // set the Logic's clock rate
        {
            // These are the defaults for 10 MHz and above: rateDDS equals rate, with no
            // multiplier.
            bool divideByEight = false;
            int divideByFour = 16;
            USBDevice.timeOutTime = 2000;

            double rateDDS = rate;

            // Below 10 MHz the checks run in rising order, and each later match overrides the
            // earlier ones. For example, rate 3E6 passes the 0.625E6, 1.25E6 and 2.5E6 tests but
            // not 5.0E6. It ends with divideByEight false, divideByFour 18 and rateDDS 12E6. Every
            // band above 0.625E6 puts rateDDS in (10E6, 20E6]. At 0.625E6 or below, the ×32
            // setting applies and rateDDS can fall under 10E6.
            if (rateDDS < 10E6)
            {
                // The timeout depends on the band: 6000 for the slowest, 1000 for 1.25–2.5 MHz and
                // 2000 otherwise.
                USBDevice.timeOutTime = 6000;
                // The codes 18, 17 and 16 pair with multipliers 32, 16 and 8 when divideByEight is
                // set, and with 4, 2 and 1 when it is not.
                divideByEight = true;
                divideByFour = 18;
                rateDDS = rate * 32;

                if (rate > 0.625E6)
                {
                    USBDevice.timeOutTime = 2000;
                    divideByEight = true;
                    divideByFour = 17;
                    rateDDS = rate * 16;
                }

                if (rate > 1.25E6)
                {
                    USBDevice.timeOutTime = 1000;
                    divideByFour = 16;
                    divideByEight = true;
                    rateDDS = rate * 8;
                }

                if (rate > 2.5E6)
                {
                    USBDevice.timeOutTime = 2000;
                    divideByEight = false;
                    divideByFour = 18;
                    rateDDS = rate * 4;
                }
                if (rate > 5.0E6)
                {
                    USBDevice.timeOutTime = 2000;
                    divideByEight = false;
                    divideByFour = 17;
                    rateDDS = rate * 2;
                }
            }

            // setEndpoints and getFirstWordByteLSB run on every call. Only the pushes below are
            // skipped when nothing changed.
            USBDevice.setEndpoints(2, 134);
            USBDevice.getFirstWordByteLSB(2, divideByEight);

            // Each previous value gates one push: setScope on a divideByEight change, send on a
            // divideByFour change and sendSampleRate on a rateDDS change. The first call compares
            // against whatever these fields started with.
            if (divideByEight != previousDivideByEight)
            {
                USBDevice.setScope();
            }

            // dataOut is filled even when send is skipped, so the buffer holds this divider
            // command either way.
            USBDevice.dataOut[1] = 1;
            USBDevice.dataOut[0] = 6;
            USBDevice.dataOut[3] = (byte)divideByFour;

            if (divideByFour != previousDivideByFour)
            {
                USBDevice.send();
            }
            if (rateDDS != previousDDSfrequency)
            {
                SignalGenerator.sendSampleRate(rateDDS);  // set DDS 
            }
            // The cache is updated whether or not the pushes ran. An exception in a push skips
            // this update, so the next call retries.
            previousDDSfrequency = rateDDS;
            previousDivideByEight = divideByEight;
            previousDivideByFour = divideByFour;
        }
    }
}
