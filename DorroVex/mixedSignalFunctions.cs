/*
 * Keeps the mixed-signal view of the mixedSignal class in step with its many state fields. reset
 * puts those fields back to defaults, then getSetUp repaints buttons, menus, plotter layout, scope
 * and clock settings from them. Several values have a previous copy (clock rate, sampling mode,
 * coupling, volt range, plotter width), so getClockSetup, getScopeSetUp and
 * getPlotterResizingSetUp write to the USB device or rebuild the layout only when a value has
 * changed. reset seeds those copies with differing values to force a first pass.
 * makeOscilloscopeGroup folds channels 0 to 7 into an analog group, and expand turns a pixel range
 * on the plotter into a new memory window.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Effects;


namespace DorroVex
{
    public partial class mixedSignal
    {
        #region major reset
        /// <summary>
        /// Restores the view to defaults. Fields are set first, then group names and colors are
        /// reset, then getSetUp repaints from the new values, and makeOscilloscopeGroup runs last,
        /// after the plotter has been laid out with the reset state.
        /// </summary>
        private void reset()
        {
            mixedSignalMouse.offset = 0;
            // mp and mm are removed before being added back so each stays a single child of
            // plotterGrid, since WPF throws when an element that already has a parent is added
            // again; re-adding also puts them last among the children.
            plotterGrid.Children.Remove(mp);
            plotterGrid.Children.Remove(mm);
            plotterGrid.Children.Add(mp);
            plotterGrid.Children.Add(mm);
            // 100 MHz default; the next getClockSetup turns it into clockPeriod = 1e9 / 100e6 = 10
            // and sets the generator Nyquist value to 50e6.
            clockRate = 100e6;
            Oscilloscope.ch2PositionAdustValue = 0;
            maxNumberOfPixelsCharactersInThedataFormat = 21;
            longestNameInPixels = 60;
            startingTriggerPositionNormalized = .25;                                                                    //trigger position in the screen
            triggerPositionInTheMemoryNormalized = .25;                                                                 //trigger position in the memory
            refPositionInTheMemoryNormalized = .5;
            startingRefPositionNormalized = .5;
            // Seeded with 1 so it differs from clockRate, which makes getClockSetup take its
            // update branch on the next getSetUp call whatever the sampling mode.
            previousClockrate = 1;
            labelIsTriggered.Content = "Triggered";
            labelIsTriggered.Foreground = System.Windows.Media.Brushes.Yellow;
            #region Scope controls
            // Convert.ToString prints the double in full, so 100e6 appears in the text box as
            // 100000000.
            textBoxClockrate.Text = Convert.ToString(clockRate);
            comboBoxLogic.SelectedIndex = 4;
            initialZoomfactor = 1;
            logicZoomFactor = initialZoomfactor;
            zoomOrigion = 0;
            // The zoom range starts as the full plotter width, 0 to plotterWidth, so an expand
            // with these values leaves memoryOffset and memorySpan unchanged.
            zoomEnd = mixedSignalPlotter.plotterWidth;
            memoryOffset = 0;
            // memorySpan is the number of samples on screen; with memoryOffset 0 the whole memory
            // is shown and timeEnd is clockPeriod times memory.
            memorySpan = memory;
            timeOrigin = 0;
            timeEnd = clockPeriod * memory;
            previousDivideByEight = false;
            previousDivideByFour = 1000;
            previousDDSfrequency = 1000;
            // isDCcoupled true with previousIsDCcoupled false makes the XOR test in getScopeSetUp
            // true, so the coupling is written to the DC gain register on the next setup.
            isDCcoupled = true;
            previousIsDCcoupled = false;
            is10X = true;
            logicStop = false;
            Oscilloscope.ch2VDivIndex = 6;
            // 10000 differs from any volt/div index such as the 6 set above, so getScopeSetUp
            // reprograms the channel 2 gains and calibration on its next run.
            previousScopeRangeIndex = 10000;
            samplingClockActive = false;
            isRenameDone = true;
            memoryShiftToFindTheRequiredEdge = 0;
            #endregion
            #region Setting variables for the resizing of list boxes for channels and Times
            numberOfBuiltGroups = 0;
            vmarkerAWidth = 0;
            v1Width = 0;
            v2Width = 0;
            chStatusWidth = 0;
            triggerPatternAWidth = 0;
            triggerPatternEdgeAWidth = 0;
            listBoxChannelsWidth = 0;
            // Starting width until getPlotterResizingSetUp computes one from the visible columns.
            newPlotterWidth = 1115;
            #endregion
            showStateList = false;
            #region General booleans
            resetAndCloseGroupWindow = resetAndCloseSignalWindow = resetAndCloseProtocolWindow = true;
            groupWindowIsAdded = false;
            signalWindowIsAdded = false;
            protocolWindowIsAdded = false;
            showTime = true;
            normal = false;
            single = false;
            auto = true;
            externalCk = false;
            groupsAreMade = false;
            colorIsDone = true;
            isColorHighLightDone = true;
            clockColorChange = false;
            historyLogic = false;
            addMarkers = false;
            addRefMarker = false;
            addTriggerMarker = false;
            updatemarkersInfo = false;
            // When doNotChangeTheSynchStatus is set the current sampling mode survives the reset;
            // the clock setup still reruns because previousClockrate was set to 1.
            if (!doNotChangeTheSynchStatus)
            {
                synchronizedSampling = false;
            }
            previousSynchronizedSampling = true;
            #endregion
            #region Menu booleans
            // All context menus start hidden, and of the list box columns only the channel id
            // column is marked as added, so the first layout reserves 40 pixels for it.
            EditorchOptionMenu.Visibility = Visibility.Hidden;
            chOptionMenu.Visibility = Visibility.Hidden;
            dataFormatMenu.Visibility = Visibility.Hidden;
            columnMenu.Visibility = Visibility.Hidden;
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
            signalColumnOnly = false;
            chIdColumnAdded = true;
            chStatusColumnAdded = false;
            triggerPatternAColumnAdded = false;
            triggerPatternEdgeAColumnAdded = false;
            v1ColumnIsAdded = false;
            v2ColumnIsAdded = false;
            markerRefColumnIsAdded = false;
            #endregion
            mainGrid.Children.Remove(c);
            resetSignalsAndgroupsNames();
            resetColors();
            getSetUp();
            getMiniTriggerLine();
            getMiniRefLine();
            logicReset = true;
            offsetResetPlotter = true;
            offsetResetMouse = true;
            forSomeReason();
            makeOscilloscopeGroup();
        }
        #endregion

        /// <summary>
        /// Builds group 0, named scope, from channels 0 to 7 and shows it in analog form. Each
        /// channel is marked removed and hidden, its selection index is found and it is taken out
        /// of the list boxes before its number is stored in groups[0, j]. The group is then added
        /// to the list boxes, the layout is refreshed, and the group is closed with the selection
        /// index at 8.
        /// </summary>
        private void makeOscilloscopeGroup()
        {
            int groupNumber = 0;
            #region set the state of group
            // The entry at index 16 gets a height of eight default rows, one for each member
            // channel.
            itemHeight[16] = 8 * defaultListBoxHeight;
            itemSize[16] = 8 * defaultListBoxHeight;
            isGroupDisplayedInAnalogFormat[groupNumber] = true;
            numberOfelementsInTheGroup[groupNumber] = 8;
            groupNames[groupNumber] = "scope";
            #endregion

            #region remove signals from the listboxes and add them to the group
            for (int j = 0; j < 8; j++)
            {
                removeSignal[j] = true;
                isTheChannelDisplayed[j] = false;
                findSignalSelectionIndex(j);
                removeSignalsFromTheListBoxes(j);
                // Row 0 of groups ends up as 0, 1, ..., 7, so member k of the group is channel k.
                groups[groupNumber, j] = j;                                                     //setting group 0 channels (0 to 7)
            }
            #endregion
            addGroupsToTheListBoxes(groupNumber);                                               //put the group into the list boxes
            isTheGroupBuilt[groupNumber] = true;
            // Analog is set and the binary, hex, decimal, ASCII, octal and HTML flags are cleared,
            // so getMenuHeaders shows Analog ticked and those six unticked for this group.
            isGroupDisplayedInAnalogFormat[groupNumber] = true;
            isGroupDisplayedInBinaryFormat[groupNumber] = false;
            isGroupDisplayedInHexFormat[groupNumber] = false;
            isGroupDisplayedInDecimalFormat[groupNumber] = false;
            isGroupDisplayedInASCIIFormat[groupNumber] = false;
            isGroupDisplayedInOctalFormat[groupNumber] = false;
            isGroupDisplayedInHTMLFormat[groupNumber] = false;
            getSetUp();
            listBoxSelectionIndex = 8;
            closeGroupInTheListBoxes(groupNumber);
        }

        /// <summary>
        /// Handlers are added with handledEventsToo set to true, so they still run when the ListBox
        /// has already marked a mouse event handled, as a ListBox does with clicks it uses for
        /// selection.
        /// </summary>
        private void createListBoxesMice()
        {
            listBoxChannels.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannels_MouseLeftButtonDown), true);
            listBoxChannels.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(listBoxChannels_MouseLeftButtonUp), true);
            listBoxChannels.AddHandler(UIElement.MouseMoveEvent, new MouseEventHandler(listBoxChannels_MouseMove), true);
            listBoxChannelNames.AddHandler(UIElement.MouseRightButtonDownEvent, new MouseButtonEventHandler(listBoxChannelNames_MouseRightButtonDown), true);
            listBoxChannelNames.AddHandler(UIElement.MouseMoveEvent, new MouseEventHandler(listBoxChannelNames_MouseMove), true);
            listBoxChannelNames.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannelNames_MouseLeftButtonDown), true);
            listBoxChannelNames.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(listBoxChannelNames_MouseLeftButtonUp), true);
            listBoxChannelTriggerPatternA.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannelTriggerPatternA_MouseLeftButtonDown), true);
            listBoxChannelTriggerPatternEdgeA.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannelTriggerPatternEdgeA_MouseLeftButtonDown), true);
        }


        /// <summary>
        /// Puts the device into its start-up state. The cursor is forced to an arrow and the
        /// recorder timers flagged off, then the positional USBDevice calls are made before
        /// setScope. Afterwards channels 1 and 2 are marked off.
        /// </summary>
        private void arrangeCpldAndUSBSetup()
        {
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
            dataRecorder.timerIsReady = false;
            dataRecorder.microTimerIsEnabled = false;
            USBDevice.onePacketTransfer = false;
            SpectrumAnalyzer.highRes = false;
            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);                             //set the USB mode to pipe (fife (5/8) words of 8 bits for 1 state , third (0/8) word of 16 bits for 1 state)


            USBDevice.getThirdWordByteLSB(5, false);                                                          //set the CPLD to  pipe (fife /8 words of 8 bits for 1 state , third (1/8) word of 16 bits for 2 states)
            USBDevice.onePacketTransfer = false;
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);//set the sample rate clock to be internal or external

            USBDevice.getThirdWordByteLSB(0, false);                                                         //set the FPGA to logic analyzer
            USBDevice.getThirdWordByteMSB(2, false);                                                         // set FPGA to ld temporary for the initial state
            USBDevice.getThirdWordByteMSB(1, false);                                                         // set FPGA to ld temporary for the initial state
            USBDevice.getThirdWordByteMSB(0, false);                                                         //set FPGA to 488 power mode



            USBDevice.getThirdWordByteLSB(7, true);                                                          //turn A_B_Select to on is the ADC port A selected
            USBDevice.getThirdWordByteLSB(6, true);                                                          //set OneChannel to on


            USBDevice.getThirdWordByteMSB(2, false);                                                         //turn signal generator off(load = 0)
            USBDevice.getThirdWordByteMSB(1, false);                                                         //set the levels for single ended   
            USBDevice.getThirdWordByteMSB(0, false);                                                         //turn spectrum analyzer off(load = 0)
            USBDevice.getThirdWordByteLSB(7, true);                                                          //turn A_B_Select to on is the ADC port A selected, it has to be on when the signal generator is off
            USBDevice.getThirdWordByteLSB(6, true);                                                          // set Onechannel to on




            USBDevice.setScope();


            // dataOut bytes 0, 1 and 3 are filled after setScope and right before send, so these
            // are the values that send transmits at those indexes.
            USBDevice.dataOut[1] = 1;
            USBDevice.dataOut[0] = 0;//turn off the scope channel watch dog
            USBDevice.dataOut[3] = 34; //34 = 32 +2
            USBDevice.send();

            Oscilloscope.ch1On = false;
            Oscilloscope.ch2On = false;
        }

        /// <summary>
        /// Repaints the whole interface from the current state fields and pushes changed hardware
        /// settings. It shuts the application down first when InitializeTheInstrument.dll is true.
        /// getTriggerSetUp runs before the plotter resizing near the end because it clears vTWidth
        /// when normal triggering is off, and that width is subtracted from the plotter width; the
        /// scope setup runs last.
        /// </summary>
        private void getSetUp()
        {
            if (InitializeTheInstrument.dll)
            {
                Application.Current.Shutdown();
            }
            #region update the interface buttons
            // Each pair of buttons shows the current choice with the on brush and the other with
            // the off brush.
            if (is10X)
            {
                buttonCh110XProbe.Background = paint.getOnBrush();
                buttonCh11XProbe.Background = paint.getOffBrush();
            }
            else
            {
                buttonCh11XProbe.Background = paint.getOnBrush();
                buttonCh110XProbe.Background = paint.getOffBrush();
            }
            if (isDCcoupled)
            {
                buttonDC.Background = paint.getOnBrush();
                buttonAC.Background = paint.getOffBrush();
            }
            else
            {
                buttonAC.Background = paint.getOnBrush();
                buttonDC.Background = paint.getOffBrush();
            }

            #region update the plotter widget
            plotterGrid.Children.Remove(mp);
            plotterGrid.Children.Remove(mm);
            mainGrid.Children.Remove(lsl);
            // Only one view is on screen: the waveform plotter, with mp and mm in plotterGrid, or
            // the state list lsl in mainGrid. All three are removed first so each is re-added at
            // most once.
            if (!showStateList)
            {
                plotterGrid.Children.Add(mp);
                plotterGrid.Children.Add(mm);
                getPlotterResizingSetUp();
                // The button is labeled with the view it switches to.
                buttonStateWaveform.Content = "State List";
            }
            else
            {
                // In list mode the memory window becomes one screenful of rows, and
                // adjustBufferPosition runs with windowIsJustLoaded set.
                memorySpan = mixedSignalStateList.numberOfVisibleRows;
                mixedSignalStateList.windowIsJustLoaded = true;
                adjustBufferPosition();
                mainGrid.Children.Add(lsl);
                buttonStateWaveform.Content = "Waveform";
            }
            #endregion

            // A value of -1 means no row is selected; getMenuHeaders indexes inThisPositionIs with
            // this value, so it is called only for a real selection.
            if (listBoxSelectionIndex > -1)
            {
                getMenuHeaders();//shows in the menu as a highlighted blue
            }
            #region update trigger control buttons
            getTriggerSetUp();
            #endregion

            #region update clock control buttons
            getClockSetup();
            #endregion

            #region update bird view time slider
            // The slider button and the menu show opposite labels; the √ marks the unit in use.
            if (showTime)
            {
                buttonSamplesOrTime.Content = " Show Samples";
                menuShowTime.Header = "√ Show Time";
                menuShowsamples.Header = "  Show Samples";
            }
            else
            {
                buttonSamplesOrTime.Content = " Show Time";
                menuShowsamples.Header = "√ Show Samples";
                menuShowTime.Header = "  Show Time";
            }
            #endregion

            #region update button logic stop and buttonPersist
            // The stop button names the action a click will take: Run while paused, Pause while
            // running.
            if (logicStop)
            {
                stop.Background = paint.getOnBrush();
                stop.Content = "Run";
            }
            else
            {
                stop.Background = paint.getOffBrush();
                stop.Content = "Pause";
            }
            // While history is kept the button offers Clear; otherwise it offers Persist.
            if (historyLogic)
            {
                buttonPersist.Background = paint.getOnBrush();
                buttonPersist.Content = "Clear";
            }
            else
            {
                buttonPersist.Background = paint.getOffBrush();
                buttonPersist.Content = "Persist";
            }
            #endregion
            getmarkersSetUp();
            getLabels();
            #region update the resizing of plotterView
            getPlotterResizingSetUp();
            #endregion
            #region update scope settings
            getScopeSetUp();
            #endregion
            #endregion
        }
        /// <summary>
        /// Updates the channel 2 volt/div label. Only when the coupling or the volt range differs
        /// from its previous copy does it write the coupling or reprogram gains and calibration,
        /// then it records the new value so the work is not repeated.
        /// </summary>
        private void getScopeSetUp()
        {
            #region update scope buttons
            string V;
            // The same index gives a different label for each probe setting. With the 10X probe,
            // indexes below 6 read in mV. With the 1X probe, indexes below 9 read in mV, and the
            // table value is shown times 100 for indexes 6 to 8 and divided by 10 for the rest.
            if (is10X)
            {
                if (Oscilloscope.ch2VDivIndex < 6)
                {
                    V = " mV/DIV";
                }
                else
                {
                    V = " V/DIV";
                }
                ch2_volt_div.Content = Convert.ToString(Oscilloscope.voltPerDivVals[Oscilloscope.ch2VDivIndex]) + V;
            }
            else
            {
                if (Oscilloscope.ch2VDivIndex < 9)
                {
                    V = " mV/DIV";
                }
                else
                {
                    V = " V/DIV";
                }
                if (Oscilloscope.ch2VDivIndex > 5 && Oscilloscope.ch2VDivIndex < 9)
                {
                    ch2_volt_div.Content = Convert.ToString(Oscilloscope.voltPerDivVals[Oscilloscope.ch2VDivIndex] * 100) + V;
                }
                else
                {
                    ch2_volt_div.Content = Convert.ToString(Oscilloscope.voltPerDivVals[Oscilloscope.ch2VDivIndex] / 10) + V;
                }
            }
            // XOR is true only when the flag changed since the last write; after reset it is true
            // because the two copies were seeded as true and false.
            if (previousIsDCcoupled ^ isDCcoupled)
            {
                // DC coupling maps to index 0 and calls getDCGainregister(5, false); AC maps to 2
                // and passes true, each followed by setDCGains.
                if (isDCcoupled)
                {
                    Oscilloscope.acDcIndexCh2 = 0;
                }
                else
                {
                    Oscilloscope.acDcIndexCh2 = 2;
                }
                if (Oscilloscope.acDcIndexCh2 == 0)
                {
                    USBDevice.getDCGainregister(5, false);
                    USBDevice.setDCGains();
                }
                else
                {
                    USBDevice.getDCGainregister(5, true);
                    USBDevice.setDCGains();
                }
                previousIsDCcoupled = isDCcoupled;
            }
            #endregion
            // On a range change the time division is 1e4, or 2e3 above 30 MHz, so at the reset
            // rate of 100e6 it is 2e3. The plotter and mouse offsets are flagged for reset after
            // the new gains are applied.
            if (previousScopeRangeIndex != Oscilloscope.ch2VDivIndex)
            {
                Oscilloscope.timeDiv = 1e4;
                if (clockRate > 30e6)
                {
                    Oscilloscope.timeDiv = 2e3;
                }

                Oscilloscope.getCh2USBdataForTheGainSettings();
                Oscilloscope.changeGainsAndCalibrate();
                previousScopeRangeIndex = Oscilloscope.ch2VDivIndex;

                offsetResetPlotter = true;
                offsetResetMouse = true;
            }       
        }

        /// <summary>
        /// Shows which data formats the selected row's group uses. Every header is first reset to
        /// its unticked text, then a √ is added for each true flag, so a group with several flags
        /// set gets several ticks.
        /// </summary>
        private void getMenuHeaders()
        {
            #region Update Data format buttons
            // Integer division maps a position's value to a group index: values 0 to
            // maxNumberOfChannels give 0, the next maxNumberOfChannels + 1 values give 1, and so
            // on.
            int k = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            #region add ticks
            analogOption.Header = "   Analog";
            binaryOption.Header = "    Binary";
            HexlOption.Header = "    Hex";
            DecimalOption.Header = "    Decimal";
            ASCOption.Header = "    ASCII";
            octalOption.Header = "   Octal";
            HTMLOption.Header = "   HTML";
            twosComplimentOption.Header = "  Signed (2s Compliment)";
            #endregion
            analogOption.IsEnabled = true;
            // Analog is disabled for protocol groups and enabled again for any other selection.
            if (isTheGroupAProtocol[k])
            {
                analogOption.IsEnabled = false;
            }
            if (isGroupDisplayedInAnalogFormat[k])
            {
                analogOption.Header = "√  Analog";
            }
            if (isGroupDisplayedInBinaryFormat[k])
            {
                binaryOption.Header = "√  Binary";
            }
            if (isGroupDisplayedInHexFormat[k])
            {
                HexlOption.Header = "√  Hex";
            }
            if (isGroupDisplayedInDecimalFormat[k])
            {
                DecimalOption.Header = "√  Decimal";
            }
            if (isGroupDisplayedInASCIIFormat[k])
            {
                ASCOption.Header = "√  ASCII";
            }
            if (isGroupDisplayedInOctalFormat[k])
            {
                octalOption.Header = "√  Octal";
            }
            if (isGroupDisplayedInHTMLFormat[k])
            {
                HTMLOption.Header = "√  HTML";
            }
            if (isGroupDisplayedIn2sComplementFormat[k])
            {
                twosComplimentOption.Header = "√ Signed(2s Compliment)";
            }
            // The two bit-order options exclude each other, so exactly one carries the tick.
            if (isMsbMsb[k])
            {
                MSBMSBption.Header = "√ ID MSB--> Data MSB";
                MSBLSBOption.Header = "   ID LSB--> Data MSB";
            }
            else
            {
                MSBMSBption.Header = "  ID MSB--> Data MSB";
                MSBLSBOption.Header = "√ ID LSB--> Data MSB";
            }
            #endregion
        }

        /// <summary>
        /// Lights the normal, single and auto buttons from their flags; each flag is tested on its
        /// own, so more than one can be lit. When normal is off the trigger value column width
        /// vTWidth drops to 0, which widens the plotter on the next resize.
        /// </summary>
        private void getTriggerSetUp()
        {
            #region set normal, single, auto

            if (normal)
            {
                buttonNormal.Background = paint.getOnBrush();
            }
            else
            {
                buttonNormal.Background = paint.getOffBrush();
                vTWidth = 0;
            }
            if (single)
            {
                buttonSingle.Background = paint.getOnBrush();
            }
            else
            {
                buttonSingle.Background = paint.getOffBrush();
            }
            if (auto)
            {
                buttonAuto.Background = paint.getOnBrush();
            }
            else
            {
                buttonAuto.Background = paint.getOffBrush();
            }
            #endregion
        }

        /// <summary>
        /// Applies the sampling mode and clock rate only when either differs from its previous
        /// copy; otherwise only the signal generator's sampling rate and Nyquist value are
        /// refreshed.
        /// </summary>
        private void getClockSetup()
        {
            #region External Clock display
            string mode = "";
            if (synchronizedSampling != previousSynchronizedSampling || clockRate != previousClockrate)//getting clock setup this accounts for the first time and when the clock rate changes only
            {
                // State mode shows the external clock panel in place of the internal one and sets
                // timeEnd to the memory length. When the rate is unknown or samples are shown, the
                // rate falls back to 1e3 for the period below.
                if (synchronizedSampling)
                {
                    mode = "State Mode,  ";
                    mainGrid.Children.Remove(stackPannelExternalClockrate);
                    mainGrid.Children.Add(stackPannelExternalClockrate);
                    mainGrid.Children.Remove(stackPannelClockrate);
                    buttonSynchronized.Background = paint.getOnBrush();
                    if (clockRateIsNotKnown || !showTime)
                    {
                        clockRate = 1e3;
                    }
                    memoryOffset = 0;
                    timeEnd = memory;
                    buttonAsynchronized.Background = paint.getOffBrush();
                    externalCk = synchronizedSampling;
                    USBDevice.getThirdWordByteLSB(5, externalCk);
                }
                else
                {
                    // Timing mode shows the internal clock panel and passes the rate to
                    // getSampleRate; in both modes externalCk mirrors the mode and goes to
                    // position 5.
                    mode = "Timing Mode,  ";
                    mainGrid.Children.Remove(stackPannelClockrate);
                    mainGrid.Children.Add(stackPannelClockrate);
                    mainGrid.Children.Remove(stackPannelExternalClockrate);
                    buttonSynchronized.Background = paint.getOffBrush();
                    buttonAsynchronized.Background = paint.getOnBrush();
                    externalCk = synchronizedSampling;
                    USBDevice.getThirdWordByteLSB(5, externalCk);
                    getSampleRate(clockRate);
                }
                // Both previous copies are recorded before the hardware writes, so this branch
                // does not run again until one of them changes.
                previousClockrate = clockRate;
                previousSynchronizedSampling = synchronizedSampling;
                USBDevice.getThirdWordByteLSB(0, false);
                USBDevice.setScope();
                // Period in nanoseconds from a rate in Hz: 100e6 gives 10 and 1e3 gives 1e6.
                clockPeriod = 1e9 / clockRate;
                // With an unknown rate only the mode text is shown, without a Hz value.
                if (clockRateIsNotKnown)
                {
                    labelSampleRate.Content = mode;
                }
                else
                {
                    labelSampleRate.Content = mode + " Clock Rate = " + Convert.ToString(clockRate) + " Hz";
                }
            }
            SignalGenerator.samplingRate = clockRate;
            // Nyquist is half the sampling rate, e.g. 50e6 at 100e6.
            SignalGenerator.Nyquist = (SignalGenerator.samplingRate) / 2;
            #endregion
        }

        /// <summary>
        /// Works out the width of each optional column left of the plotter from its flag, then
        /// gives the plotter what remains of plotterFullWidth. The layout is rebuilt only when that
        /// width differs from previousPlotterWidth, so a call with unchanged columns changes
        /// nothing on screen.
        /// </summary>
        private void getPlotterResizingSetUp()
        {
            #region resize the plotter
            #region update the widthReference for the column widths of the listBoxes
            // Marker value columns need both the markers on and their column added; otherwise they
            // take no width.
            if (addMarkers)
            {
                if (v1ColumnIsAdded)
                {
                    v1Width = maxNumberOfPixelsCharactersInThedataFormat;//25 pixels or approximately 5 characters
                }
                else
                {
                    v1Width = 0;
                }
                if (v2ColumnIsAdded)
                {
                    v2Width = maxNumberOfPixelsCharactersInThedataFormat;//25 pixels or approximately 5 characters
                }
                else
                {
                    v2Width = 0;
                }
            }
            else
            {
                v1Width = 0;
                v2Width = 0;
            }
            if (addRefMarker)
            {
                if (markerRefColumnIsAdded)
                {
                    // When the reference line is off screen, the column shrinks to minLabelWidth
                    // instead of the data format width.
                    if (refLineIsOffScreen)
                    {
                        vmarkerAWidth = minLabelWidth;
                    }
                    else
                    {
                        vmarkerAWidth = maxNumberOfPixelsCharactersInThedataFormat;//25 pixels or approximately 5 characters
                    }
                }
                else
                {
                    vmarkerAWidth = 0;
                }
            }
            else
            {
                vmarkerAWidth = 0;
            }
            if (signalColumnOnly)
            {
                v1Width = 0;
                v2Width = 0;
                chStatusWidth = 0;
                vmarkerAWidth = 0;
                triggerPatternAWidth = 0;
                triggerPatternEdgeAWidth = 0;
                listBoxChannelsWidth = 0;
            }
            if (chIdColumnAdded)
            {
                listBoxChannelsWidth = 40;
            }
            else
            {
                listBoxChannelsWidth = 0;
            }
            if (chStatusColumnAdded)
            {
                chStatusWidth = minLabelWidth;
            }
            else
            {
                chStatusWidth = 0;
            }
            if (triggerPatternAColumnAdded)
            {
                triggerPatternAWidth = minLabelWidth;
            }
            else
            {
                triggerPatternAWidth = 0;
            }
            if (triggerPatternEdgeAColumnAdded)
            {
                triggerPatternEdgeAWidth = minLabelWidth;
            }
            else
            {
                triggerPatternEdgeAWidth = 0;
            }

            #endregion
            // Example: with plotterFullWidth 1000, longestNameInPixels 60, the id column at 40 and
            // every other column at 0, width is 1000 - 60 - 40 = 900.
            int width = (int)(plotterFullWidth - v1Width - v2Width - vTWidth - longestNameInPixels - listBoxChannelsWidth - chStatusWidth - vmarkerAWidth - triggerPatternAWidth - triggerPatternEdgeAWidth);
            if (previousPlotterWidth != width)
            {
                newPlotterWidth = width;
                #region set for the new width and clear the timeDiv info
                plotterGrid.Width = newPlotterWidth;
                borderScreen.Width = newPlotterWidth;
                borderLabel.Width = newPlotterWidth;
                stackPanelTimelabels.Width = newPlotterWidth;
                previousPlotterWidth = newPlotterWidth;
                previousMaxNumberOfPixelsCharactersInThedataFormat = maxNumberOfPixelsCharactersInThedataFormat;
                #endregion
                #region channel Names
                listBoxChannelNames.Width = longestNameInPixels;
                labelClockSignalHeading.Width = longestNameInPixels;
                labelClockSignal.Width = longestNameInPixels;
                textBoxRename.Width = longestNameInPixels - 6;
                #endregion
                #region channels
                listBoxChannels.Width = listBoxChannelsWidth;
                labelClockChannel.Width = listBoxChannelsWidth;
                labelClockChannelHeading.Width = listBoxChannelsWidth;
                #endregion
                #region value at Ref
                listBoxValueAtRef.Width = vmarkerAWidth;
                labelClockValueAtRef.Width = vmarkerAWidth;
                labelClockValueAtRefHeading.Width = vmarkerAWidth;
                #endregion
                #region marker values
                listBoxValueAtT1.Width = v1Width;
                labelClockValueAtT1.Width = v1Width;
                labelClockValueAtT1Heading.Width = v1Width;

                listBoxValueAtT2.Width = v2Width;
                labelClockValueAtT2.Width = v2Width;
                labelClockValueAtT2Heading.Width = v2Width;

                listBoxValueAtTrigger.Width = vTWidth;
                labelClockValueAtTrigger.Width = vTWidth;
                labelClockValueAtTriggerHeading.Width = vTWidth;

                listBoxChannelStatus.Width = chStatusWidth;
                labelClockStatus.Width = chStatusWidth;
                labelClockStatusHeading.Width = chStatusWidth;

                listBoxChannelTriggerPatternA.Width = triggerPatternAWidth;
                labelClockTriggerPatternA.Width = triggerPatternAWidth;
                labelClockTriggerPatternAHeading.Width = triggerPatternAWidth;

                listBoxChannelTriggerPatternEdgeA.Width = triggerPatternEdgeAWidth;
                labelClockTriggerPatternEdgeA.Width = triggerPatternEdgeAWidth;
                labelClockTriggerPatternEdgeAHeading.Width = triggerPatternEdgeAWidth;
                #endregion

                // The plotter's right side lines up against x = 1120: a width of 900 gives a left
                // margin of 220, and the list box border fills that space less 5 pixels, 215.
                plotterGridLeftHorizontalAlignmentMargin = (int)(1120 - newPlotterWidth);

                borderListBoxes.Width =plotterGridLeftHorizontalAlignmentMargin-5;

                plotterGrid.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 75, 0, 26);
                borderScreen.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 79, 0, 30);
                borderLabel.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 120, 0, 0);
                // Places the span label near the middle: for 900 pixels, 450 - 45 = 405 pixels
                // from the plotter's left edge.
                int midTime = (int)(newPlotterWidth / 2 - newPlotterWidth / 20);
                labelSpan.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin + midTime, 640, 0, 0);


                #region time on the middle row
                stackPanelTimelabels.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 143, 0, 0);
                // Ten time labels each take a tenth of the plotter, e.g. 90 pixels at a width of
                // 900.
                double timeLabelWidth = (1.0 * newPlotterWidth / 10);
                labelOffsetTime.Width = timeLabelWidth;
                labelTime1.Width = timeLabelWidth;
                labelTime2.Width = timeLabelWidth;
                labelTime3.Width = timeLabelWidth;
                labelTime4.Width = timeLabelWidth;
                labelTime5.Width = timeLabelWidth;
                labelTime6.Width = timeLabelWidth;
                labelTime7.Width = timeLabelWidth;
                labelTime8.Width = timeLabelWidth;
                labelTime9.Width = timeLabelWidth;
                #endregion
                // Grid lines and triggering depend on newPlotterWidth and the left margin, so they
                // are redrawn here once those change.
                getGridLines();
                updateTriggering();
            }
            #endregion
        }
        /// <summary>
        /// Sets each marker menu header to the action it offers next. Turning markers or the ref
        /// marker off sets fillListBoxes, and the ref case also flags the ref line position to
        /// change. updateTriggering runs whether the trigger marker is on or off.
        /// </summary>
        private void getmarkersSetUp()
        {          
            #region markers and the add remove button
            if (addMarkers)
            {
                menuMarkers1and2.Header = "Remove Markers 1 and 2";
            }
            else
            {
                fillListBoxes = true;
                menuMarkers1and2.Header = "Add Markers 1 and 2";
            }
            if (addRefMarker)
            {
                MenuMarkerRef.Header = "Remove Ref. Marker";               
            }
            else
            {
                refLinePositionMustChangeBeauseOfMini = true;
                fillListBoxes = true;
                MenuMarkerRef.Header = "Add Ref. Marker";
            }
            if (addTriggerMarker)
            {
                menuTrigMarker.Header = "Remove Trigger Marker";
                updateTriggering();
            }
            else
            {
                menuTrigMarker.Header = "Add Trigger Marker";
                updateTriggering();
            }
            #endregion
        }
        /// <summary>
        /// Resets the position table to show every channel in reverse order: for 8 channels,
        /// position 0 holds channel 7 and position 7 holds channel 0. All channels are marked
        /// displayed, the list count is set to the channel count, and fillListBoxes and the window
        /// update flag ask for the lists to be rebuilt.
        /// </summary>
        private void resetForThechangeInTheNumberOfChannels()
        {
            updategroupAndSignalWindowsForAChange = true;
            int numberOfLisBoxesShown = 0;
            for (int j = 0; j < maxNumberOfChannels; j++)
            {
                int temp = maxNumberOfChannels - j - 1;//get it in the right order
                inThisPositionIs[j] = temp;                                                                       //position and channel 1=on screen 
                isTheChannelDisplayed[temp] = true;
            }
            numberOfItemsInTheListBox = maxNumberOfChannels - numberOfLisBoxesShown;          //first go with all of them then remove them later
            fillListBoxes = true;

        }

        private void getGridLines()
        {
            if (!showStateList)
            {
                for (int i = 0; i < 9; i++)
                {
                    mainGrid.Children.Remove(vertical[i]);
                }
                for (int i = 0; i < 9; i++)
                {
                    vertical[i] = new Line();

                    vertical[i].Stroke = System.Windows.Media.Brushes.White;
                    vertical[i].StrokeThickness = 1;
                    vertical[i].SnapsToDevicePixels = true;
                    vertical[i].Y1 = 150;

                    vertical[i].X1 = (i + 1) * newPlotterWidth / 10 + plotterGridLeftHorizontalAlignmentMargin;
                    vertical[i].Y2 = mixedSignalPlotter.plotterHeight + vertical[i].Y1 + 12;                                     //add grid line to the bottom
                    vertical[i].X2 = vertical[i].X1;
                    mainGrid.Children.Add(vertical[i]);
                }
            }
        }
        /// <summary>
        /// Zooms in only once the initial vertical lines exist and more than one sample is on
        /// screen; otherwise it turns markers 1 and 2 on and refreshes the interface.
        /// </summary>
        private void zoomPlus_Click(object sender, RoutedEventArgs e)
        {
            if (initialVerticalLinesAdded && memorySpan > 1)
            {
                expand();
            }
            else
            {
                addMarkers = true;
                getSetUp();
            }
        }
        /// <summary>
        /// Maps the pixel range zoomOrigion to zoomEnd on the plotter onto the memory window. A
        /// range drawn right to left is swapped first, and ends within 3 pixels of an edge snap to
        /// that edge.
        /// </summary>
        private void expand()
        {
            double temp = zoomEnd;
            if (zoomEnd < zoomOrigion)
            {
                zoomEnd = zoomOrigion;
                zoomOrigion = temp;
            }
            if (zoomOrigion < 3)
            {
                zoomOrigion = 0;
            }
            if (zoomEnd > (mixedSignalPlotter.plotterWidth - 3))
            {
                zoomEnd = mixedSignalPlotter.plotterWidth;
            }
            // The offset uses the old span, so it must be computed before memorySpan changes.
            // Example: offset 0, span 1000, plotter width 1000 and range 200 to 700 give offset
            // 200 and span 500; logicZoomFactor is then 500 / memory, the fraction of memory on
            // screen.
            memoryOffset = memoryOffset + memorySpan * zoomOrigion / mixedSignalPlotter.plotterWidth;
            memorySpan = memorySpan * (zoomEnd - zoomOrigion) / mixedSignalPlotter.plotterWidth;// keep in mind that the width can go up to 1073           
            logicZoomFactor = memorySpan * 1.0 / memory;
            getLabels();
        }
    }
}
