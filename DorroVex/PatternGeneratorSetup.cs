/*
 * Sets up and refreshes the pattern generator window from fields shared across the partial class.
 * reset restores default display, zoom, marker and column state, then calls getSetUp, which sets
 * button captions, picks the waveform or state-list view, reapplies clock settings through
 * getClockSetup, and recomputes column widths and axis labels. getPlotterResizingSetUp derives
 * column widths from the column and marker flags and calls adjustDimensions only when the
 * resulting plotter width differs from the last one applied. expand narrows memoryOffset and
 * memorySpan to a pixel range, and getLabels turns those two values into the span text and ten
 * axis labels, in samples or in nS/uS. arrangeCpldAndUSBSetup is static: it stages device bits,
 * sends a fixed packet sequence and updates the hardware.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Printing;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace  DorroVex
{
    public  partial class  PatternGenerator : Window
    {
        /// <summary>
        /// Returns the window to its default state, then rebuilds the view through getSetUp and
        /// pushes the result to the hardware with updatehardware. Every field here is read by
        /// getSetUp or the methods it calls, so all assignments must stay before the getSetUp call.
        /// </summary>
        private void reset()
        {
            resetdataBits();
            editrMenu.Visibility = Visibility.Collapsed;
            // Each element is removed before it is added again. WPF throws if a child already in a
            // panel is added a second time, so the paired Remove and Add calls keep reset safe to
            // call repeatedly and restore the element order.
            mainGrid.Children.Remove(stackPanelMemory);
            plotterGrid.Children.Remove(pp);
            plotterGrid.Children.Remove(m);
            plotterGrid.Children.Add(pp);
            plotterGrid.Children.Add(m);
            mainGrid.Children.Remove(plsl);
            clockRate = maxClockRate;
            maxNumberOfPixelsCharactersInThedataFormat = 21;
            longestNameInPixels = 60;
            startingTriggerPositionNormalized = 0.25;
            triggerPositionInTheMemoryNormalized = 0.25;
            refPositionInTheMemoryNormalized = 0.5;
            startingRefPositionNormalized = 0.5;
            // previousClockrate = 1.0 and previousSynchronizedSampling = true differ from the
            // values set just around them. This makes the change test in getClockSetup pass during
            // getSetUp, so the clock mode and rate are re-sent after a reset. The exception is
            // when the sampling mode is kept as true and clockRate is also 1.0.
            previousClockrate = 1.0;
            customProtocolLength = 8;
            textBoxClockrate.Text = Convert.ToString(clockRate);
            initialZoomfactor = 1;
            logicZoomFactor = initialZoomfactor;
            zoomOrigion = 0.0;
            // Resets the zoom window to the full plotter width, so the next expand starts from the
            // whole memory.
            zoomEnd = patternPlotter.plotterWidth;
            memoryOffset = 0.0;
            memorySpan = SignalGenerator.memorySize;
            timeOrigin = 0.0;
            // Uses the clockPeriod held at this moment. getClockSetup may recompute the period
            // inside getSetUp, and getLabels then overwrites timeOrigin and timeEnd.
            timeEnd = clockPeriod*SignalGenerator.memorySize;
            LogicAnalyzer.samplingClockActive = true;
            isRenameDone = true;
            memoryShiftToFindTheRequiredEdge = 0;
            numberOfBuiltGroups = 0;
            vmarkerAWidth = 0;
            v1Width = 0;
            v2Width = 0;
            chStatusWidth = 0;
            triggerPatternAWidth = 0;
            triggerPatternEdgeAWidth = 0;
            listBoxChannelsWidth = 0;
            // Starts from the screen width minus 40. adjustDimensions later recomputes
            // plotterFullWidth as the screen width minus 60 whenever the plotter width changes.
            plotterFullWidth = patternGeneratorScreenWidth - 40;
            actualPlotterWidth = plotterFullWidth - 245;
            single = false;
            invertClock = false;
            previousInverClock = false;
            editorIsActive = false;
            showStateList = false;
            resetAndCloseGroupWindow = true;
            resetAndCloseSignalWindow = true;
            resetAndCloseProtocolWindow = true;
            groupWindowIsAdded = false;
            signalWindowIsAdded = false;
            protocolWindowIsAdded = false;
            showTime = true;
            externalCk = false;
            groupsAreMade = false;
            colorIsDone = true;
            isColorHighLightDone = true;
            clockColorChange = false;
            // The close flags are raised only for windows currently added, so a window that was
            // never opened gets no close request.
            if (mathWindowIsAdded)
            {
                closeMathWindow = true;
            }
            if (customProtocolWindowIsAdded)
            {
                closeCustomProtocolWindow = true;
            }
            customProtocolInvertCK = false;
            protocolIsMade = false;

            addMarkers = false;
            addRefMarker = false;
            updatemarkersInfo = false;
            // When doNotChangeTheSynchStatus is set, the current timing or state mode survives the
            // reset. Otherwise reset falls back to timing mode.
            if (!doNotChangeTheSynchStatus)
            {
                synchronizedSampling = false;
            }
            previousSynchronizedSampling = true;
            
            EditorchOptionMenu.Visibility = Visibility.Collapsed;
            chOptionMenu.Visibility = Visibility.Collapsed;
            dataFormatMenu.Visibility = Visibility.Collapsed;
            columnMenu.Visibility = Visibility.Collapsed;
            removeAndAddColumnsMenu.Visibility = Visibility.Collapsed;

            signalColumnOnly = false;
            // Only the channel ID column is visible after a reset. In getPlotterResizingSetUp this
            // gives listBoxChannelsWidth 40 and zero width for the status and trigger columns.
            chIdColumnAdded = true;
            chStatusColumnAdded = false;
            triggerPatternAColumnAdded = false;
            triggerPatternEdgeAColumnAdded=false;
            v1ColumnIsAdded = false;
            v2ColumnIsAdded = false;
            markerRefColumnIsAdded = false;
            runPattern = true;

            mainGrid.Children.Remove(c);
            // The name and colour resets run before getSetUp, so getLabels and the resizing code
            // work with default names and colours.
            resetSignalsAndgroupsNames();
            resetColors();
            getSetUp();
            getMiniRefLine();
            // logicReset is raised after getSetUp and before forSomeReason and updatehardware run.
            logicReset = true;
            forSomeReason();
            updatehardware();
        }

        /// <summary>
        /// Every handler is added with handledEventsToo set to true. ListBoxItem handles mouse
        /// button events itself for selection, and without this flag the handlers for those events
        /// would not be called.
        /// </summary>
        private void createListBoxesMice()
        {
            listBoxChannels.AddHandler(ListBoxItem.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannels_MouseLeftButtonDown), true);
            listBoxChannels.AddHandler(ListBoxItem.MouseLeftButtonUpEvent, new MouseButtonEventHandler(listBoxChannels_MouseLeftButtonUp), true);
            listBoxChannels.AddHandler(ListBoxItem.MouseMoveEvent, new MouseEventHandler(listBoxChannels_MouseMove), true);
            listBoxChannelNames.AddHandler(ListBoxItem.MouseRightButtonDownEvent, new MouseButtonEventHandler(listBoxChannelNames_MouseRightButtonDown), true);
            listBoxChannelNames.AddHandler(ListBoxItem.MouseMoveEvent, new MouseEventHandler(listBoxChannelNames_MouseMove), true);
            listBoxChannelNames.AddHandler(ListBoxItem.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannelNames_MouseLeftButtonDown), true);
            listBoxChannelNames.AddHandler(ListBoxItem.MouseLeftButtonUpEvent, new MouseButtonEventHandler(listBoxChannelNames_MouseLeftButtonUp), true);
            listBoxChannelTriggerPatternA.AddHandler(ListBoxItem.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannelTriggerPatternA_MouseLeftButtonDown), true);
            listBoxChannelTriggerPatternEdgeA.AddHandler(ListBoxItem.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannelTriggerPatternEdgeA_MouseLeftButtonDown), true);
        }

        /// <summary>
        /// Static, so it acts only on static state: the cursor, the flags of the other instruments,
        /// and the USBDevice bit and packet calls. The cursor is a cross while the editor is active
        /// and an arrow otherwise.
        /// </summary>
        public static void arrangeCpldAndUSBSetup()
        {
            if (!editorIsActive)
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Cross;
            }
            dataRecorder.timerIsReady = false;
            dataRecorder.microTimerIsEnabled = false;
            USBDevice.onePacketTransfer = false;
            SpectrumAnalyzer.highRes = false;
            // The get...Byte... calls stage single bits, given as a bit index and a value.
            // setScope is called only after all of the scope bits below are staged.
            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer); // high res
            USBDevice.getThirdWordByteLSB(0, invertClock);// invert clock
            USBDevice.getThirdWordByteLSB(5, externalCk);//external clock
            USBDevice.onePacketTransfer = false;
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);// sampling clock active
            USBDevice.getFirstWordByteLSB(7, false); //Hanning Window
            USBDevice.getSecondWordByteMSB(7, false);//kaiserSinh
            USBDevice.getSecondWordByteMSB(6, false);//flatt Top
            USBDevice.getSecondWordByteMSB(5, false);//hamming
            USBDevice.getSecondWordByteMSB(4, false); //blackman-Harris 1
            USBDevice.getFirstWordByteLSB(3, false); //Intrenal Ck
            USBDevice.getFirstWordByteLSB(4, true); // cycle scope
            USBDevice.getThirdWordByteLSB(3, true); // Atten ch2 OFF
            USBDevice.getThirdWordByteLSB(2, true); // Atten ch1 OFF
            //agc-----> large dac is off
            USBDevice.getThirdWordByteMSB(7, false); //agc mode; 0: first 20V2 and then x10 ; 1: first x10 and then 20V2
            USBDevice.getThirdWordByteMSB(6, false); //If AGC is enabled, both cannot be off; don not let these bits be off simultaneously
            USBDevice.getThirdWordByteMSB(5, false); //If AGC is enabled, both cannot be off; don not let these bits be off simultaneously
            USBDevice.getThirdWordByteMSB(4, true); //AGC enabled; it is not known which channel state(1 or 2) controls the selection
            USBDevice.getThirdWordByteMSB(3, true);// AGC enabled; it is not known which channel state(1 or 2) controls the selection
            USBDevice.getThirdWordByteMSB(2, false); //High DC: if it is 0, nothing is affected....ch1
            USBDevice.getThirdWordByteMSB(1, false); //High DC:if it is 0, nothing is affected...ch2
            USBDevice.getThirdWordByteMSB(0, false);
            //This bits should be conffigured only when the attenuation, 10x or 20x2 is on, probably the achieve a better common mode rejectiom(CMRR)
            //In terms of cutoff and bandiwidth, a new bandwidth selection may be made depending on the new,just on expansion ,amplifier
            USBDevice.getThirdWordByteLSB(7, true);// Coarse(0) or fine DC gain(1)-------
            USBDevice.getThirdWordByteLSB(6, true);// Coarse(0) or fine DC gain(1)-----
            USBDevice.setScope();
            //second-byte 7-----No meaning; it is kept here for futuure use
            //second-byte 4 & 3 & 2-----> DC gain selection
            //second-byte 6 & 5----->low pass filter cuttoff frequency selectin
            USBDevice.getDCGainregister(3, true); //bit 0
            USBDevice.getDCGainregister(6, false);//bit 1;  Once the LSB and MSB are set, use the same sequence later when the bitshifter is called
            USBDevice.getDCGainregister(1, true);//bit2
            USBDevice.getDCGainregister(2, true);//bit3
            USBDevice.getDCGainregister(8, true);// bit 4
            USBDevice.getDCGainregister(7, true);//bit5
            USBDevice.setDCGains();

            //If these register bits are fixed, then they can be commented out; not to be set every time; first bit must be always be 0
            int somethingTochange = 0xa000;
            // Each packet is written into the shared dataOut buffer and then sent. Only the
            // indexes assigned before a send change, and the rest keep whatever an earlier packet
            // left. For example, the packet sent at 222 still carries dataOut[2] = 0x00 and
            // dataOut[5] = 0xa4 from the packet before it. Reordering these blocks changes the
            // bytes sent.
            USBDevice.dataOut[1] = 0x04;
            // The integer is split into two bytes: the quotient by 0x100 goes to dataOut[0] and
            // the remainder to dataOut[3]. For 0xa000 this gives 0xa0 and 0x00.
            USBDevice.dataOut[0] = (byte)(somethingTochange / 0x100);
            USBDevice.dataOut[3] = (byte)(somethingTochange % 0x100);
            USBDevice.send();
            USBDevice.dataOut[1] = 0x01;
            USBDevice.dataOut[0] = 0x02;
            USBDevice.dataOut[3] = 0x04;
            USBDevice.send();
            USBDevice.dataOut[1] = 0x01;
            USBDevice.dataOut[0] = 0x00;
            USBDevice.dataOut[3] = 0x00;
            USBDevice.send();
            USBDevice.dataOut[1] = 0x01;
            USBDevice.dataOut[0] = 0x02;
            USBDevice.dataOut[3] = 0x00;
            USBDevice.send();
            USBDevice.dataOut[1] = 0x03;
            USBDevice.dataOut[0] = 0x00;
            USBDevice.dataOut[3] = 0x00;
            USBDevice.dataOut[2] = 0x00;
            USBDevice.dataOut[4] = 0x00;
            USBDevice.dataOut[5] = 0x00;
            USBDevice.send();
            USBDevice.dataOut[1] = 0x03;
            USBDevice.dataOut[0] = 0x01;
            USBDevice.dataOut[3] = 0x18;
            USBDevice.dataOut[2] = 0x00;
            USBDevice.dataOut[5] = 0xa4;
            USBDevice.send();
            USBDevice.dataOut[1] = 0x01;
            USBDevice.dataOut[0] = 0x02;
            USBDevice.dataOut[3] = 0x04;
            USBDevice.send();
            USBDevice.dataOut[1] = 0x01;
            USBDevice.dataOut[0] = 0x00;
            USBDevice.dataOut[3] = 0x00;
            USBDevice.send();
            USBDevice.dataOut[1] = 0x01;
            USBDevice.dataOut[0] = 0x02;
            USBDevice.dataOut[3] = 0x00;
            USBDevice.send();
            ///// Follow the boot up sequence of the oscilloscope; but with none of the channels on, because they are needed off when 
            ////// When logic analyzer settings directories are opened.
            Oscilloscope.ch1On = false;
            Oscilloscope.ch2On = false;
            updatehardware();
        }

        /// <summary>
        /// Rebuilds the visible state from the current flags in a fixed order. Button captions and
        /// the view come first. getClockSetup then refreshes clockPeriod before getLabels uses it,
        /// and the resizing at the end accounts for the marker and column flags.
        /// </summary>
        private void getSetUp()
        {
            // If InitializeTheInstrument.dll is set, the application is asked to shut down. The
            // rest of the method still runs in this call.
            if (InitializeTheInstrument.dll)
            {
                Application.Current.Shutdown();
            }
            // The view elements are removed first, so only the branch chosen below adds them back,
            // without duplicates.
            plotterGrid.Children.Remove(pp);
            plotterGrid.Children.Remove(m);
            mainGrid.Children.Remove(plsl);

            // With onlyLogicAnalyzer set, the two buttons show Single/Send or Continuous/Running,
            // depending on single. Otherwise they reflect runPattern as Running/Stop or
            // Run/Stopped, and the highlighted brush marks the active state.
            if (calibrate.onlyLogicAnalyzer)
            {
                if (single)
                {
                    buttonRunPattern.Content = " Single";
                    buttonRunPattern.Background = paint.getOnBrush();
                    buttonStopPattern.Content = "Send";
                    buttonStopPattern.Background = paint.getBrush();

                }
                else
                {
                    buttonRunPattern.Content = " Continuous";
                    buttonRunPattern.Background = paint.getOnBrush();
                    buttonStopPattern.Content = "Running";
                    buttonStopPattern.Background = paint.getOnBrush();
                }
            }

            else
            {
                if (runPattern)
                {
                    buttonRunPattern.Content = "Running";
                    buttonStopPattern.Content = "Stop";
                    buttonRunPattern.Background = paint.getOnBrush();
                    buttonStopPattern.Background = paint.getBrush();

                }
                else
                {
                    buttonRunPattern.Content = "Run";
                    buttonStopPattern.Content = "Stopped";
                    buttonRunPattern.Background = paint.getBrush();
                    buttonStopPattern.Background = paint.getOnBrush();
                }
            }


            if (!showStateList)
            {
                plotterGrid.Children.Add(pp);
                plotterGrid.Children.Add(m);
                getPlotterResizingSetUp();
                buttonStateWaveform.Content = "State List";
            }
            else
            {
                // In state-list view the visible span is one screen of rows. For example, with 20
                // visible rows memorySpan becomes 20, and adjustBufferPosition then places the
                // buffer for that span.
                memorySpan = PatterngeneratorStateList.numberOfVisibleRows;
                PatterngeneratorStateList.windowIsJustLoaded = true;
                adjustBufferPosition();
                mainGrid.Children.Add(plsl);
                buttonStateWaveform.Content = "Waveform";
            }

            if (mathWindowIsAdded)
            {
                buttonMath.Background = paint.getOnBrush();
            }
            else
            {
                buttonMath.Background = paint.getOffBrush();
            }

            // While the editor is active, the display is forced to samples and the time toggle is
            // disabled. This runs before getClockSetup and getLabels read showTime.
            if (editorIsActive)
            {
                showTime = false;
                buttonSamplesOrTime.IsEnabled = false;
                buttonEdit.Background = paint.getOnBrush();
            }
            else
            {
                buttonEdit.Background = paint.getOffBrush();
                buttonSamplesOrTime.IsEnabled = true;
            }

            // getMenuHeaders indexes inThisPositionIs by listBoxSelectionIndex, so it is called
            // only when a row is selected, which means an index of 0 or more.
            if (listBoxSelectionIndex > -1)
            {
                getMenuHeaders();
            }

            getClockSetup();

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

            if (invertClock)
            {
                buttonInvertClock.Content = "↓";
            }
            else
            {
                buttonInvertClock.Content = "↑";
            }


            getmarkersSetUp();
            getLabels();
            getPlotterResizingSetUp();
        }

        /// <summary>
        /// Sets the data-format menu checkmarks for the group of the selected row. Every header is
        /// first reset to its unchecked text, and then a check mark is added for each format flag
        /// set on that group.
        /// </summary>
        private void getMenuHeaders()
        {
            // Dividing the position entry by maxNumberOfChannels + 1 gives the group index. With
            // 16 channels an entry of 34 gives group 2, and any entry below 17 gives group 0.
            int selectedChannel = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
            analogOption.Header = "   Analog";
            binaryOption.Header = "    Binary";
            HexlOption.Header = "    Hex";
            DecimalOption.Header = "    Decimal";
            ASCOption.Header = "    ASCII";
            octalOption.Header = "   Octal";
            HTMLOption.Header = "   HTML";
            twosComplimentOption.Header = "  Signed (2s Compliment)";

           analogOption.IsEnabled = true;
            // Protocol groups cannot be shown as analog, so that option is disabled for them.
            if (isTheGroupAProtocol[selectedChannel])
            {
                analogOption.IsEnabled = false;
            }


            if (isGroupDisplayedInAnalogFormat[selectedChannel])
            {
                analogOption.Header = "√  Analog";
            }
            if (isGroupDisplayedInBinaryFormat[selectedChannel])
            {
                binaryOption.Header = "√  Binary";
            }
            if (isGroupDisplayedInHexFormat[selectedChannel])
            {
                HexlOption.Header = "√  Hex";
            }
            if (isGroupDisplayedInDecimalFormat[selectedChannel])
            {
                DecimalOption.Header = "√  Decimal";
            }
            if (isGroupDisplayedInASCIIFormat[selectedChannel])
            {
                ASCOption.Header = "√  ASCII";
            }
            if (isGroupDisplayedInOctalFormat[selectedChannel])
            {
                octalOption.Header = "√  Octal";
            }
            if (isGroupDisplayedInHTMLFormat[selectedChannel])
            {
                HTMLOption.Header = "√  HTML";
            }
            if (isGroupDisplayedIn2sComplementFormat[selectedChannel])
            {
                twosComplimentOption.Header = "√ Signed(2s Compliment)";
            }
            // Exactly one of the two bit-order headers is checked, chosen by isMsbMsb.
            if (isMsbMsb[selectedChannel])
            {
                MSBMSBption.Header = "√ ID MSB--> Data MSB";
                MSBLSBOption.Header = "   ID LSB--> Data MSB";

            }
            else
            {
                MSBMSBption.Header = "  ID MSB--> Data MSB";
                MSBLSBOption.Header = "√ ID LSB--> Data MSB";
            }

        }

        /// <summary>
        /// Does nothing unless the sampling mode, the clock rate or the clock polarity has changed
        /// since the last call. When something has changed, it switches the rate panels and
        /// buttons, stages the clock bits, updates the hardware, recomputes clockPeriod in
        /// nanoseconds and rewrites the rate label. It then stores the current values as the
        /// previous ones for the next comparison.
        /// </summary>
        private void getClockSetup()
        {
            String externalClockMessage = "";
            if ((synchronizedSampling != previousSynchronizedSampling) || (clockRate != previousClockrate) || (invertClock != previousInverClock))
            {
                if (synchronizedSampling)
                {
                    externalClockMessage = "State Mode,  ";
                    // Removing a panel before adding it keeps it from being added twice. Only one
                    // of the two rate panels stays in the grid.
                    mainGrid.Children.Remove(stackPannelExternalClockrate);
                    mainGrid.Children.Add(stackPannelExternalClockrate);
                    mainGrid.Children.Remove(stackPannelClockrate);
                    buttonSynchronized.Background = paint.getOnBrush();
                    // In state mode without a known rate, or when samples are shown, clockRate is
                    // set to 1000. This keeps clockPeriod finite and non-zero: 1e9 / 1000 gives a
                    // period of 1e6.
                    if (clockRateIsNotKnown || !showTime)
                    {
                        clockRate = 1000.0;
                    }
                    memoryOffset = 0.0;
                    // In state mode timeEnd is counted in samples, so it is the whole memory size
                    // and is not multiplied by a period.
                    timeEnd = SignalGenerator.memorySize;
                    buttonAsynchronized.Background = paint.getOffBrush();
                    externalCk = synchronizedSampling;
                    USBDevice.getThirdWordByteLSB(5, externalCk);
                    // State mode sends a rate of 0.0, and the sampling follows the external clock
                    // selected by externalCk.
                    send(0.0);
                }
                else
                {
                    externalClockMessage = "Timing Mode,  ";
                    mainGrid.Children.Remove(stackPannelClockrate);
                    mainGrid.Children.Add(stackPannelClockrate);
                    mainGrid.Children.Remove(stackPannelExternalClockrate);
                    buttonSynchronized.Background = paint.getOffBrush();
                    buttonAsynchronized.Background = paint.getOnBrush();
                    externalCk = synchronizedSampling;
                    USBDevice.getThirdWordByteLSB(5, externalCk);
                    // Timing mode re-enables the sampling clock bit that state mode may have left
                    // off.
                    LogicAnalyzer.samplingClockActive = true;
                    USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
                    // In timing mode the rate is sent only when it or the mode has changed. A change of
                    // polarity alone just restages the invert bit.
                    if ((clockRate != previousClockrate) || (synchronizedSampling != previousSynchronizedSampling))
                    {
                        send(clockRate);
                    }
                }

                previousClockrate = clockRate;
                previousSynchronizedSampling = synchronizedSampling;
                previousInverClock = invertClock;
                USBDevice.getThirdWordByteLSB(0, invertClock);
                USBDevice.setScope();
                updatehardware();
                // Converts the rate in Hz to a period in nanoseconds. For example, 10 MHz gives
                // 1e9 / 1e7 = 100 ns.
                clockPeriod = 1e09 / clockRate;
                if (clockRateIsNotKnown)
                {
                    labelSampleRate.Content = externalClockMessage;
                }
                else
                {
                    labelSampleRate.Content = externalClockMessage + " Clock Rate = " + Convert.ToString(clockRate) + " Hz";
                }
            }
        }

        /// <summary>
        /// Derives the width of each optional column from its flag. It then subtracts them all,
        /// together with vTWidth and longestNameInPixels, from plotterFullWidth and calls
        /// adjustDimensions only if the result differs from previousPlotterWidth.
        /// </summary>
        private void getPlotterResizingSetUp()
        {
            if (addMarkers)
            {
                if (v1ColumnIsAdded)
                {
                    v1Width = maxNumberOfPixelsCharactersInThedataFormat;
                }
                else
                {
                    v1Width = 0;
                }
                if (v2ColumnIsAdded)
                {
                    v2Width = maxNumberOfPixelsCharactersInThedataFormat;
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
            // While the reference line is off screen, its value column is narrowed to
            // minLabelWidth instead of the full data-format width.
            if (addRefMarker)
            {
                if (markerRefColumnIsAdded)
                {
                    if(refLineIsOffScreen)
                    {
                        vmarkerAWidth = minLabelWidth;
                    }
                    else
                    {
                        vmarkerAWidth = maxNumberOfPixelsCharactersInThedataFormat;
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
            // The channel ID, status and trigger widths that are zeroed here are set again by the
            // checks below. Only v1Width, v2Width and vmarkerAWidth stay zero when only the signal
            // column is shown.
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

            // For example, with plotterFullWidth 1500, name width 60, ID column 40 and every other
            // width 0, newPlotterWidth is 1400. adjustDimensions then runs only if 1400 differs
            // from the width applied last time.
            int newPlotterWidth = plotterFullWidth - v1Width - v2Width - vTWidth - longestNameInPixels - listBoxChannelsWidth - chStatusWidth - vmarkerAWidth - triggerPatternAWidth - triggerPatternEdgeAWidth;
            if (previousPlotterWidth != newPlotterWidth)
            {
                adjustDimensions();
            }


        }
        /// <summary>
        /// Applies the current widths to every column list box, to its clock-row label and to its
        /// heading. It sizes and positions the plotter, the borders and the time labels, and stores
        /// the applied width in previousPlotterWidth.
        /// </summary>
        private void adjustDimensions()
        {
            // Recomputes plotterFullWidth from the screen width before using it. The comparison in
            // getPlotterResizingSetUp uses whatever value this line last stored.
            plotterFullWidth = patternGeneratorScreenWidth - 60;
            int newPlotterWidth = plotterFullWidth - v1Width - v2Width - vTWidth - longestNameInPixels - listBoxChannelsWidth - chStatusWidth - vmarkerAWidth - triggerPatternAWidth - triggerPatternEdgeAWidth;
            actualPlotterWidth = newPlotterWidth;
            plotterGrid.Width = newPlotterWidth;
            borderScreen.Width = newPlotterWidth;
            borderLabel.Width = newPlotterWidth;
            stackPanelTimelabels.Width = newPlotterWidth;
            previousPlotterWidth = newPlotterWidth;
            previousMaxNumberOfPixelsCharactersInThedataFormat = maxNumberOfPixelsCharactersInThedataFormat;
            listBoxChannelNames.Width = longestNameInPixels;
            labelClockSignalHeading.Width = longestNameInPixels;
            labelClockSignal.Width = longestNameInPixels;
            textBoxRename.Width = longestNameInPixels - 6;
            listBoxChannels.Width = listBoxChannelsWidth;
            labelClockChannel.Width = listBoxChannelsWidth;
            labelClockChannelHeading.Width = listBoxChannelsWidth;
            listBoxValueAtRef.Width = vmarkerAWidth;
            labelClockValueAtRef.Width = vmarkerAWidth;
            labelClockValueAtRefHeading.Width = vmarkerAWidth;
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
            // The plotter's left margin is the window width, minus 55, minus the plotter width.
            // For a window of 1600 and a plotter of 1200 this gives 345, and the list-box border
            // gets 340.
            plotterGridLeftHorizontalAlignmentMargin = (int)(this.Width - 55 - newPlotterWidth);

            double allowance = plotterGridLeftHorizontalAlignmentMargin - 5;
            // The border width is clamped to at least 1 when the plotter takes nearly the whole
            // window, so it never gets a zero or negative width.
            if (allowance < 1.0)
            {
                allowance = 1.0;
            }
            borderListBoxes.Width = allowance;
            borderScreen.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 158, 0, 0);
            borderLabel.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 118, 0, 0);
            labelSpan.Margin = new Thickness((this.Width / 2.0) - labelSampleRate.Width, 1.0, 0, 0);
            stackPanelBottomLabels.Width = this.Width;
            stackPanelTimelabels.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 143, 0, 0);
            // Each of the ten axis labels takes a tenth of the plotter. For example, a plotter of
            // 1200 gives labels 120 wide, so the offset label and the nine that follow fill the
            // width.
            double xLabelWidth = 1.0 * (actualPlotterWidth) / 10;
            labelOffsetTime.Width = xLabelWidth;
            labelTime1.Width = xLabelWidth;
            labelTime2.Width = xLabelWidth;
            labelTime3.Width = xLabelWidth;
            labelTime4.Width = xLabelWidth;
            labelTime5.Width = xLabelWidth;
            labelTime6.Width = xLabelWidth;
            labelTime7.Width = xLabelWidth;
            labelTime8.Width = xLabelWidth;
            labelTime9.Width = xLabelWidth;

            // Below a window width of 1580, the right margin of the logo panel is the window width
            // minus 1520. For example, a width of 1550 gives 30, and a width below 1520 gives a
            // negative margin. At 1580 and above the margin is fixed at 60.
            if (this.Width < 1580)
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, this.Width - 1520, 0);
            }
            else
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0);
            }
        }

        /// <summary>
        /// Sets the marker menu captions from the marker flags. When markers or the reference
        /// marker are off, it also raises fillListBoxes so that the value list boxes are refilled.
        /// Removing the reference marker additionally raises refLinePositionMustChangeBeauseOfMini.
        /// </summary>
        private void getmarkersSetUp()
        {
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
        }

        /// <summary>
        /// Puts every channel back on display in reverse order. Position i holds channel
        /// maxNumberOfChannels - 1 - i; with 16 channels, position 0 shows channel 15 and position
        /// 15 shows channel 0.
        /// </summary>
        private void resetForThechangeInTheNumberOfChannels()
        {
            updategroupAndSignalWindowsForAChange = true;
            int deletedChannels = 0;
            for (int i = 0; i < maxNumberOfChannels; i++)
            {
                int channelId = maxNumberOfChannels - i - 1;
                inThisPositionIs[i] = channelId;
                isTheChannelDisplayed[channelId] = true;
            }
            // deletedChannels stays 0, so the list box count is always the full channel count
            // here. fillListBoxes asks for the list boxes to be rebuilt.
            numberOfItemsInTheListBox = maxNumberOfChannels - deletedChannels;
            fillListBoxes = true;
        }

        /// <summary>
        /// Zoom works only in waveform view. It narrows the view when the vertical lines exist and
        /// more than one sample is in view. Otherwise it turns on markers 1 and 2 and rebuilds the
        /// view, leaving the zoom unchanged.
        /// </summary>
        private void zoomPlus_Click(object sender, RoutedEventArgs e)
        {
            if (!showStateList)
            {
                if (initialVerticalLinesAdded&&memorySpan>1)
                {
                    expand();
                }
                else
                {
                    addMarkers = true;
                    getSetUp();
                }
            }

        }

        /// <summary>
        /// Maps the pixel range from zoomOrigion to zoomEnd onto the current memory window. For
        /// example, with plotterWidth 1000, memoryOffset 0 and memorySpan 1000, the range 200 to
        /// 700 gives offset 200, span 500 and logicZoomFactor 500 / memorySize.
        /// </summary>
        private void expand()
        {
            // If the markers were dragged right to left, the ends are swapped so that the computed
            // span stays positive.
            double zoomOriginTemp = zoomEnd;
            if (zoomEnd < zoomOrigion)
            {
                zoomEnd = zoomOrigion;
                zoomOrigion = zoomOriginTemp;
            }

            // An end within 3 pixels of a plotter edge snaps to that edge, so that a zoom near the
            // border keeps the first or last sample.
            if (zoomOrigion < 3)
            {
                zoomOrigion = 0.0;
            }
            if (zoomEnd > (patternPlotter.plotterWidth - 3))
            {
                zoomEnd = patternPlotter.plotterWidth;
            }

            // The offset must be updated before the span, because it scales zoomOrigion by the
            // span from before the zoom.
            memoryOffset = memoryOffset + memorySpan * zoomOrigion / patternPlotter.plotterWidth;
            memorySpan = (memorySpan * (zoomEnd - zoomOrigion)) / patternPlotter.plotterWidth;
            logicZoomFactor = memorySpan * 1.0 / SignalGenerator.memorySize;
         
            getLabels();
        }

        /// <summary>
        /// Fills the span text and the ten axis labels from memoryOffset and memorySpan. In sample
        /// mode the labels are sample indexes relative to the pre-trigger fill. In time mode they
        /// are those indexes times clockPeriod in nS, switching to uS when the span is above 1000
        /// nS. At the end it raises the marker and reference-line update flags and repositions the
        /// buffer.
        /// </summary>
        private void getLabels()
        {
            // The axis is counted from the end of the pre-trigger fill. With memoryOffset 200 and
            // memoryPreTriggerFill 100, the first label is 100, and samples before that point get
            // negative labels.
            int memoryOffsetIn = (int)memoryOffset - memoryPreTriggerFill;
            timeOrigin = (int)memoryOffset;
            timeEnd = (int)(memoryOffset + memorySpan);
            if (clockRateIsNotKnown||!showTime)
            {
                string toShow = "Value\n";
                toShow = toShow + "At M1";
                labelClockValueAtT1Heading.Content = toShow;
                toShow = "Value\n";
                toShow = toShow + "At M2";
                labelClockValueAtT2Heading.Content = toShow;
                spanTime = memorySpan;
                // There are ten equal steps per span. With memorySpan 500 the labels read 100,
                // 150, and so on up to 550. The format section puts an explicit + on positive and
                // zero values.
                double xLabel = memorySpan / 10;
                labelSpan.Content = "Span=" + String.Format("{0:0}", spanTime);
                labelOffsetTime.Content = String.Format("{0:+0#;-0#}", memoryOffsetIn);
                labelTime1.Content = String.Format("{0:+0#;-0#}", memoryOffsetIn + xLabel);
                labelTime2.Content = String.Format("{0:+0#;-0#}", memoryOffsetIn + 2 * xLabel);
                labelTime3.Content = String.Format("{0:+0#;-0#}", memoryOffsetIn + 3 * xLabel);
                labelTime4.Content = String.Format("{0:+0#;-0#}", memoryOffsetIn + 4 * xLabel);
                labelTime5.Content = String.Format("{0:+0#;-0#}", memoryOffsetIn + 5 * xLabel);
                labelTime6.Content = String.Format("{0:+0#;-0#}", memoryOffsetIn + 6 * xLabel);
                labelTime7.Content = String.Format("{0:+0#;-0#}", memoryOffsetIn + 7 * xLabel);
                labelTime8.Content = String.Format("{0:+0#;-0#}", memoryOffsetIn + 8 * xLabel);
                labelTime9.Content = String.Format("{0:+0#;-0#}", memoryOffsetIn + 9 * xLabel);
            }
            else
            {
                string toShow = "Value\n";
                toShow = toShow + "At T1";
                labelClockValueAtT1Heading.Content = toShow;
                toShow = "Value\n";
                toShow = toShow + "At T2";
                labelClockValueAtT2Heading.Content = toShow;
                spanTime = clockPeriod * memorySpan;
                // timeOrigin and timeEnd are converted from sample indexes to nanoseconds and
                // truncated to whole nanoseconds.
                timeOrigin = (int)(clockPeriod * timeOrigin);
                timeEnd = (int)(clockPeriod * timeEnd);
                double timeOffset = clockPeriod * memoryOffsetIn;
                unitFactor = 1;
                double xLabel = spanTime / 10.0;
                unit = "nS";
                // A span above 1000 nS is shown in uS. For example, a 10 nS period with a
                // 500-sample span gives 5000 nS, shown as 5.00uS, with steps of 0.50uS. An offset
                // index of 100 gives +1.00uS.
                if (spanTime > 1000)
                {
                    unit = "uS";
                    unitFactor = 1000;
                }
                // With unitFactor still 1 the values are already in nS, so no division is applied
                // to the span or the step.
                if (unitFactor == 1.0)
                {
                    double offsetTime = timeOffset / unitFactor;
                    labelSpan.Content = "Span=" + String.Format("{0:0.}", spanTime) + unit;
                    labelOffsetTime.Content = String.Format("{0:+0.#;-0.#}", offsetTime) + unit;
                    labelTime1.Content = String.Format("{0:+0.#;-0.#}", offsetTime + xLabel) + unit;
                    labelTime2.Content = String.Format("{0:+0.#;-0.#}", offsetTime + 2 * xLabel) + unit;
                    labelTime3.Content = String.Format("{0:+0.#;-0.#}", offsetTime + 3 * xLabel) + unit;
                    labelTime4.Content = String.Format("{0:+0.#;-0.#}", offsetTime + 4 * xLabel) + unit;
                    labelTime5.Content = String.Format("{0:+0.#;-0.#}", offsetTime + 5 * xLabel) + unit;
                    labelTime6.Content = String.Format("{0:+0.#;-0.#}", offsetTime + 6 * xLabel) + unit;
                    labelTime7.Content = String.Format("{0:+0.#;-0.#}", offsetTime + 7 * xLabel) + unit;
                    labelTime8.Content = String.Format("{0:+0.#;-0.#}", offsetTime + 8 * xLabel) + unit;
                    labelTime9.Content = String.Format("{0:+0.#;-0.#}", offsetTime + 9 * xLabel) + unit;
                }
                else
                {
                    spanTime = spanTime / unitFactor;
                    xLabel = xLabel / unitFactor;
                    double offsetTime = timeOffset / unitFactor;
                    labelSpan.Content = "Span=" + String.Format("{0:0.00}", spanTime) + unit;
                    labelOffsetTime.Content = String.Format("{0:+0.00#;-0.00#}", offsetTime) + unit;
                    labelTime1.Content = String.Format("{0:+0.00#;-0.00#}", offsetTime + xLabel) + unit;
                    labelTime2.Content = String.Format("{0:+0.00#;-0.00#}", offsetTime + 2 * xLabel) + unit;
                    labelTime3.Content = String.Format("{0:+0.00#;-0.00#}", offsetTime + 3 * xLabel) + unit;
                    labelTime4.Content = String.Format("{0:+0.00#;-0.00#}", offsetTime + 4 * xLabel) + unit;
                    labelTime5.Content = String.Format("{0:+0.00#;-0.00#}", offsetTime + 5 * xLabel) + unit;
                    labelTime6.Content = String.Format("{0:+0.00#;-0.00#}", offsetTime + 6 * xLabel) + unit;
                    labelTime7.Content = String.Format("{0:+0.00#;-0.00#}", offsetTime + 7 * xLabel) + unit;
                    labelTime8.Content = String.Format("{0:+0.00#;-0.00#}", offsetTime + 8 * xLabel) + unit;
                    labelTime9.Content = String.Format("{0:+0.00#;-0.00#}", offsetTime + 9 * xLabel) + unit;
                }
            }
            refLineUpdateIsRequired = true;
            updatemarkersInfo = true;
            // adjustBufferPosition runs after the new offset and span are known, so it works from
            // the updated view window.
            adjustBufferPosition();
        }
    }
}
