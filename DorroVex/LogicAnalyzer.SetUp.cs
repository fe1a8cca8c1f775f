/*
 * Resets the logic analyzer window to defaults, pushes a fixed configuration to the hardware over
 * USB, and lays out the plotter and its side columns. reset() restores capture, marker, column and
 * mode flags and then calls getSetUp(), which re-adds the waveform or state-list view, repaints
 * button states and menu headers, applies the clock through getClockSetup() and recomputes widths
 * through getPlotterResizingSetUp(). getClockSetup() and getPlotterResizingSetUp() compare against
 * stored previous values, so the hardware and the layout are only touched when something changed.
 * adjustDimensions() sets every column width, the margins and the time labels, then redraws the
 * grid lines. expand() turns a pixel selection into a narrower memory window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Printing;

using CyUSB;

namespace DorroVex
{
    public partial class LogicAnalyzer : Window
    {

        #region FUNCTIONS

        //_________________________________________________________________________________________________________________________________

        private void reset()
        {


            // Only the 125 MHz 16-channel build overrides the high-speed threshold and the maximum
            // clock rate here; other builds keep whatever values they already hold.
            if (calibrate.applicationSpecific125MHz16ChannelLogicAnalyzer)
            {
                clockThresholdForTheHighSpeedMode = 125000000;
                maxClockRate = clockThresholdForTheHighSpeedMode;
            }


            // On 32-bit hardware the channel and group limits become 32. maxClockRate is copied
            // after the optional 125 MHz override, so without that override it takes the threshold
            // already held.
            if (calibrate.CH32Bits)
            {
              
                if (calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer)
                {
                    clockThresholdForTheHighSpeedMode = 125000000;
                }


                maxClockRate = clockThresholdForTheHighSpeedMode;


                maxNumberOfChannels =  32;
                maxNumberOfGroups =    32;
                
                        
            }


            getAutoTrigger();

            autoSaveNumberOfDataSetsToBeSaved=1;
            textBoxDataLengthAutoSave.Text= Convert.ToString(autoSaveNumberOfDataSetsToBeSaved);
            labeDataLengethAutoSave.Content= " Data Sets ";
            
            
            // Each element is removed before it is added because WPF throws when an element that
            // already has a parent is added again. Adding m after lp puts m later in the
            // collection, so it renders above lp.
            plotterGrid.Children.Remove(lp);
            plotterGrid.Children.Remove(m);
            plotterGrid.Children.Add(lp);
            plotterGrid.Children.Add(m);
            
            // The state list is taken off the grid. showStateList is set to false further down, so
            // getSetUp re-adds the waveform pieces and not the list.
            mainGrid.Children.Remove(lsl);
            
            // Sampling restarts at the high-speed threshold rate set above.
            clockRate = clockThresholdForTheHighSpeedMode;
            

            maxNumberOfPixelsCharactersInThedataFormat = 21;
            longestNameInPixels = 60;
            // Trigger and reference positions are fractions of memory from 0 to 1, so the trigger
            // starts a quarter of the way in and the reference at the middle.
            startingTriggerPositionNormalized = 0.25;
            triggerPositionInTheMemoryNormalized = 0.25;
            refPositionInTheMemoryNormalized = 0.5;
            startingRefPositionNormalized = 0.5;
            
            // Setting previousClockrate to 1 makes it differ from clockRate, so getClockSetup sees
            // a change and sends the clock again during the getSetUp call below.
            previousClockrate = 1;
            
            labelIsTriggered.Content = "Triggered";
            labelIsTriggered.Foreground = Brushes.Yellow;
            


            textBoxClockrate.Text = Convert.ToString(clockRate);
            comboBoxLogic.SelectedIndex = 4;
            initialZoomfactor = 1;
            logicZoomFactor = initialZoomfactor;
            zoomOrigion = 0;
            // With the zoom window spanning the whole plotter width and memorySpan equal to all of
            // memory, the display starts unzoomed.
            zoomEnd = logicPlotter.plotterWidth;
            memoryOffset = 0;
            memorySpan = memory;
            timeOrigin = 0;
            autSaveDataNumber = 0;

            // clockPeriod still holds its earlier value here, because getClockSetup recomputes it
            // from the new clockRate only later in getSetUp.
            timeEnd = (clockPeriod * memory);
            startSavingLogicAnalyzerData = false;
            autoSavingLogicAnalyzerInProgress=false;
            dataLogicAnalyzerSavingCanBeDoneNow=false;


           


            logicStop = false;
            samplingClockActive = true;
            isRenameDone = true;
            memoryShiftToFindTheRequiredEdge=0;

            numberOfBuiltGroups = 0;

            vmarkerAWidth = 0;
            v1Width = 0;
            v2Width = 0;
            chStatusWidth =0;
            triggerPatternAWidth=0;
            triggerPatternEdgeAWidth=0;
            listBoxChannelsWidth = 0;
            // adjustDimensions later recomputes plotterFullWidth as the screen width minus 60, so
            // these two values only last until the first resize.
            plotterFullWidth = logicAnalyzerScreenWidth -40;
            actualPlotterWidth = plotterFullWidth - 295;

            
            saveBinary = false;
            saveText = true;
            saveMatlab = false;
            invertClock = false;
            previousInverClock = false;
            showStateList = false;
            // Both high-speed flags are false, so the XOR test in getSetUp does not trigger a
            // channel reorder during this reset.
            highSpeedMode = false;
            previousHighSpeedMode = false;
            resetAndCloseGroupWindow=true;
            resetAndCloseSignalWindow=true;
            resetAndCloseProtocolWindow=true;
            groupWindowIsAdded=false;
            signalWindowIsAdded = false;
            protocolWindowIsAdded = false;
            showTime = true;
            // Only auto trigger is left active, so getTriggerSetUp lights only the Auto button and
            // zeroes vTWidth.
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
            
            // When doNotChangeTheSynchStatus is set, the current sampling mode survives the reset.
            // previousSynchronizedSampling is forced to true either way, so a false
            // synchronizedSampling is treated as a change and timing mode gets applied.
            if (!doNotChangeTheSynchStatus)
            {
                synchronizedSampling = false;
            }
            previousSynchronizedSampling = true;
            
            // All context menus start hidden.
            menuSignalAnalysis.Visibility = Visibility.Hidden;
            EditorchOptionMenu.Visibility = Visibility.Hidden;
            chOptionMenu.Visibility = Visibility.Hidden;
            dataFormatMenu.Visibility = Visibility.Hidden;
            columnMenu.Visibility = Visibility.Hidden;
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;


            signalColumnOnly = false;
            
            // By default only the channel ID column is shown. getPlotterResizingSetUp gives it 40
            // px and leaves every other optional column at width 0.
            chIdColumnAdded =true;
            chStatusColumnAdded = false;
            triggerPatternAColumnAdded=false;
            triggerPatternEdgeAColumnAdded = false;
            v1ColumnIsAdded = false;
            v2ColumnIsAdded = false;
            markerRefColumnIsAdded = false;

            mainGrid.Children.Remove(colorPallet);
          
            // Names and colors are reset before getSetUp builds the display from them. The mini
            // trigger and reference lines are drawn afterwards, once the layout exists.
            resetSignalsAndgroupsNames();
            resetColors();
            getSetUp();
            getMiniTriggerLine();
            getMiniRefLine();

            logicReset = true;
            
            forSomeReason();
        }
        //_________________________________________________________________________________________________________________________________


        private void createListBoxesMice()
        {
            // Passing true as handledEventsToo makes these handlers run even after the ListBox has
            // already marked the mouse event handled, which it does for left-button presses during
            // selection.
            listBoxChannels.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannels_MouseLeftButtonDown), true);
            listBoxChannels.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(listBoxChannels_MouseLeftButtonUp), true);
            listBoxChannels.AddHandler(MouseMoveEvent, new MouseEventHandler(listBoxChannels_MouseMove), true);
            

            listBoxChannelNames.AddHandler(MouseRightButtonDownEvent, new MouseButtonEventHandler(listBoxChannelNames_MouseRightButtonDown), true);
            listBoxChannelNames.AddHandler(MouseMoveEvent, new MouseEventHandler(listBoxChannelNames_MouseMove), true);
            listBoxChannelNames.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannelNames_MouseLeftButtonDown), true);
            listBoxChannelNames.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(listBoxChannelNames_MouseLeftButtonUp), true);


            listBoxChannelTriggerPatternA.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannelTriggerPatternA_MouseLeftButtonDown), true);

            listBoxChannelTriggerPatternEdgeA.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannelTriggerPatternEdgeA_MouseLeftButtonDown), true);

        }




        /// <summary>
        /// This method is static and reads static mode fields such as externalCk,
        /// samplingClockActive and invertClock. Individual bits are set through the USBDevice
        /// helpers, followed by setScope() for the word bits and setDCGains() for the gain bits.
        /// After that it sends raw packets by filling dataOut and calling send().
        /// </summary>
        public static void arrangeCpldAndUSBSetup()
        {

            Mouse.OverrideCursor = Cursors.Arrow;

            //-----------------------------------------

            dataRecorder.timerIsReady = false;
            dataRecorder.microTimerIsEnabled = false;

            // onePacketTransfer is cleared before it is written into bit 5 of the first word, so
            // that bit always goes out as false.
            USBDevice.onePacketTransfer = false;
            SpectrumAnalyzer.highRes = false;

            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);

            // Bits 5, 4 and 0 of the third word's LSB take the current external-clock,
            // clock-active and invert flags. getClockSetup writes these same bit positions when
            // the flags change.
            USBDevice.getThirdWordByteLSB(5, externalCk);
            USBDevice.onePacketTransfer = false;

            USBDevice.getThirdWordByteLSB(4, samplingClockActive);
            USBDevice.getThirdWordByteLSB(0, invertClock);

            USBDevice.getFirstWordByteLSB(7, false);

            USBDevice.getSecondWordByteMSB(7, false);
            USBDevice.getSecondWordByteMSB(6, false);
            USBDevice.getSecondWordByteMSB(5, false);
            USBDevice.getSecondWordByteMSB(4, false);

            USBDevice.getFirstWordByteLSB(3, false);


            USBDevice.getFirstWordByteLSB(4, true);
            USBDevice.getThirdWordByteLSB(3, true);
            USBDevice.getThirdWordByteLSB(2, true);

            USBDevice.getThirdWordByteMSB(7, false);
            USBDevice.getThirdWordByteMSB(6, false);
            USBDevice.getThirdWordByteMSB(5, false);
            USBDevice.getThirdWordByteMSB(4, true);
            USBDevice.getThirdWordByteMSB(3, true);
            USBDevice.getThirdWordByteMSB(2, false);
            USBDevice.getThirdWordByteMSB(1, false);
            USBDevice.getThirdWordByteMSB(0, false);

            USBDevice.getThirdWordByteLSB(7, true);

            USBDevice.getThirdWordByteLSB(6, true);


            USBDevice.setScope();



            USBDevice.getDCGainregister(3, true);
            USBDevice.getDCGainregister(6, false);
            USBDevice.getDCGainregister(1, true);
            USBDevice.getDCGainregister(2, true);
            USBDevice.getDCGainregister(8, true);
            USBDevice.getDCGainregister(7, true);

            USBDevice.setDCGains();



            //____CPLD Commands

            int temp = 40960;

            // The 16-bit value is split across two bytes. For 40960 that gives high byte 160 in
            // dataOut[0] and low byte 0 in dataOut[3].
            USBDevice.dataOut[1] = 4; USBDevice.dataOut[0] = (byte)(temp / 256); USBDevice.dataOut[3] = (byte)(temp % 256);
            USBDevice.send();

            // The three dataOut[1] = 1 packets are sent again, in the same order, after the
            // oscilloscope packets below.
            USBDevice.dataOut[1] = 1; USBDevice.dataOut[0] = 2; USBDevice.dataOut[3] = 4;
            USBDevice.send();

            USBDevice.dataOut[1] = 1; USBDevice.dataOut[0] = 0; USBDevice.dataOut[3] = 0;
            USBDevice.send();


            USBDevice.dataOut[1] = 1; USBDevice.dataOut[0] = 2; USBDevice.dataOut[3] = 0;
            USBDevice.send();




            //_____yellow__oscilloscope

            USBDevice.dataOut[1] = 3; USBDevice.dataOut[0] = 0;
            // Only bytes 0 to 5 of dataOut are assigned in these packets. Any other byte keeps
            // whatever the buffer already held.
            USBDevice.dataOut[3] = 0; USBDevice.dataOut[2] = 0;
            USBDevice.dataOut[4] = 0; USBDevice.dataOut[5] = 0;
            USBDevice.send();

            USBDevice.dataOut[1] = 3; USBDevice.dataOut[0] = 1;
            USBDevice.dataOut[3] = 0x18; USBDevice.dataOut[2] = 0;
            USBDevice.dataOut[5] = 0xa4;
            USBDevice.send();

            USBDevice.dataOut[1] = 1; USBDevice.dataOut[0] = 2; USBDevice.dataOut[3] = 4;
            USBDevice.send();

            USBDevice.dataOut[1] = 1; USBDevice.dataOut[0] = 0; USBDevice.dataOut[3] = 0;
            USBDevice.send();


            USBDevice.dataOut[1] = 1; USBDevice.dataOut[0] = 2; USBDevice.dataOut[3] = 0;
            USBDevice.send();



            //# if the software is only for the logic analyzer turn ch 1 and 2 off
            Oscilloscope.ch1On = false;
            // Both oscilloscope channels are switched off, so only logic analyzer capture remains
            // on.
            Oscilloscope.ch2On = false;

        }


        private void getSetUp()
        {
            // When InitializeTheInstrument.dll is true the application is asked to shut down.
            // Shutdown only requests the exit, so the rest of this method still runs.
            if (InitializeTheInstrument.dll)
                Application.Current.Shutdown();
            
            // Every view is removed first, so exactly one of them is re-added below and none is
            // added twice.
            plotterGrid.Children.Remove(lp);
            plotterGrid.Children.Remove(m);
            mainGrid.Children.Remove(lsl);

            //----------------------------------------------

            

            if (Oscilloscope.trigIndex != 0)
            {
                // The external trigger button shows as on only when Oscilloscope.trigIndex is 0.
                buttonExternalTrigger.Background = paint.getOffBrush();
            }
            else
            {
                buttonExternalTrigger.Background = paint.getOnBrush();
            }

            //---------------------------------------  
            if (showStateList == false)
            {
                // Waveform view: the plotter pieces go back on the grid and the button offers a
                // switch to the state list.
                plotterGrid.Children.Add(lp);
                plotterGrid.Children.Add(m);


                
                getPlotterResizingSetUp();
                
                buttonStateWaveform.Content = "State List";
            }
            else
            {
                // In state-list view, memorySpan becomes the number of visible rows, so the buffer
                // window matches one screen of rows. windowIsJustLoaded is set before
                // adjustBufferPosition runs.
                memorySpan = logicAnalyzerStateList.numberOfVisibleRows;

                logicAnalyzerStateList.windowIsJustLoaded = true;
                adjustBufferPosition();
                mainGrid.Children.Add(lsl);
                buttonStateWaveform.Content = "Waveform";
                

            }


            //----------------------------------------

            if (listBoxSelectionIndex > -1)
            {
                // getMenuHeaders indexes inThisPositionIs with listBoxSelectionIndex, so it is
                // only called when a row is selected; -1 means no selection.
                getMenuHeaders();
            }

            //---------------------------------------
            getTriggerSetUp();

            // getClockSetup runs after the trigger setup and before the labels, and only touches
            // the hardware when the clock settings changed.
            getClockSetup();

            
            if (showTime == true)
            {
                // The button offers the mode that is not active, while the menu ticks the mode
                // that is active.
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


             
             //------------The Invert Button that appears on the screen-------------


            if (invertClock == true)
            {
                // The arrow shows which clock edge is used: down when inverted, up otherwise.
                buttonInvertClock.Content = "↓";
            }
            else
            {
                buttonInvertClock.Content = "↑";
            }
                   
            //-----------------------Stop/Run Botton----------------
            

            if (logicStop==true)
            {
                // While paused, the button is lit and offers Run. While running, it offers Pause.
                stop.Background = paint.getOnBrush();
                stop.Content = "Run";
            }
                
            else
            {
                
                stop.Background = paint.getOffBrush();
                stop.Content = "Pause";
            }

            //-----------Persist/Clear Button-------------
            if (historyLogic == true)
            {
                // With persistence on, the button is lit and offers Clear.
                buttonPersist.Background = paint.getOnBrush();
                buttonPersist.Content = "Clear";



            }
            else
            {
               
                buttonPersist.Background = paint.getOffBrush();
                buttonPersist.Content = "Persist";


            }

                     
            
            
            getmarkersSetUp();


            // The XOR is true only when highSpeedMode changed since the last getSetUp. The visible
            // channel count then differs, so names, channel order and colors are rebuilt, and
            // capture resumes without persistence.
            if (previousHighSpeedMode ^ highSpeedMode)
            {
                resetSignalsAndgroupsNames();
                resetForThechangeInTheNumberOfChannels();

                resetColors();

                logicStop = false;
                historyLogic = false;

                stop.Background = paint.getOffBrush();
                stop.Content = "Pause";

                buttonPersist.Background = paint.getOffBrush();
                buttonPersist.Content = "Persist";



            }

            // Storing the mode here keeps the rebuild above from repeating on the next call.
            previousHighSpeedMode = highSpeedMode; 

            
            getLabels();
            // Widths are recomputed after the labels and marker flags are up to date.
            getPlotterResizingSetUp();
            
        }

        private void getMenuHeaders()
        {
            // Integer division by maxNumberOfChannels + 1 maps a position entry to its group. With
            // 16 channels the divisor is 17: entry 40 gives group 2, and any entry below 17, such
            // as a plain channel index, gives group 0.
            int selectedGroupNumber = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);

            // All headers are first reset to the unticked text. Each active format then gets a
            // tick independently, so several formats can be ticked at once.
            analogOption.Header = "   Analog";
            binaryOption.Header = "    Binary";
            HexlOption.Header = "    Hex";
            DecimalOption.Header = "    Decimal";
            ASCOption.Header = "    ASCII";
            octalOption.Header = "   Octal";
            HTMLOption.Header = "   HTML";
                
            twosComplimentOption.Header = "  Signed (2s Compliment)";
            analogOption.IsEnabled = true;

            

            // Analog display is disabled for protocol groups.
            if (isTheGroupAProtocol[selectedGroupNumber] )
            {
                analogOption.IsEnabled = false;
            }


            if (isGroupDisplayedInAnalogFormat[selectedGroupNumber])
            {
                analogOption.Header = "√  Analog";
            }
            if (isGroupDisplayedInBinaryFormat[selectedGroupNumber])
            {
                binaryOption.Header = "√  Binary";
            }
            if (isGroupDisplayedInHexFormat[selectedGroupNumber])
            {
                HexlOption.Header = "√  Hex";
            }
            if (isGroupDisplayedInDecimalFormat[selectedGroupNumber])
            {
                DecimalOption.Header = "√  Decimal";

            }
            if (isGroupDisplayedInASCIIFormat[selectedGroupNumber])
            {
                ASCOption.Header = "√  ASCII";
            }

            if (isGroupDisplayedInOctalFormat[selectedGroupNumber])
            {
                octalOption.Header = "√  Octal";
            }

            if (isGroupDisplayedInHTMLFormat[selectedGroupNumber])
            {
                HTMLOption.Header = "√  HTML";
            }
                
               
            if (isGroupDisplayedIn2sComplementFormat[selectedGroupNumber])
            {
                twosComplimentOption.Header = "√ Signed(2s Compliment)";
            }


            // Exactly one of the two bit-order options is ticked, chosen by isMsbMsb.
            if (isMsbMsb[selectedGroupNumber])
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
        //_________________________________________________________________________________________________________________________________


        private void getTriggerSetUp()
        {
            // vTWidth is zeroed only when Normal is off, which hides the value-at-trigger column.
            // Each of the three mode buttons is painted from its own flag.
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
        }
        //_________________________________________________________________________________________________________________________________

        private void getClockSetup()
        {
            
            string samplingMode = "";


            // The body runs only when the sampling mode, the rate or the clock edge differs from
            // the last applied values. reset forces this through previousClockrate = 1 and
            // previousSynchronizedSampling = true.
            if (synchronizedSampling != previousSynchronizedSampling || clockRate != previousClockrate || invertClock != previousInverClock)
            {
                if (synchronizedSampling == true)
                {
                    // State mode swaps in the external-clock panel and leaves the internal
                    // clock-rate panel off the grid.
                    samplingMode = "State Mode,  ";
                    mainGrid.Children.Remove(stackPannelExternalClockrate);
                    mainGrid.Children.Add(stackPannelExternalClockrate);
                    mainGrid.Children.Remove(stackPannelClockrate);

                    buttonSynchronized.Background = paint.getOnBrush();

                    // When the rate is unknown or samples are shown, a placeholder of 1000 is
                    // used, which makes clockPeriod 1000000 ns below.
                    if (clockRateIsNotKnown || showTime == false)
                    {
                        clockRate = 1000;
                    }


                    memoryOffset = 0;
                    // In state mode timeEnd is set to the memory length itself, not to a time.
                    timeEnd = memory;

                    buttonAsynchronized.Background = paint.getOffBrush();
                    externalCk = synchronizedSampling;
                    USBDevice.getThirdWordByteLSB(5, externalCk);
                    // State mode sends a rate of 0, since the external clock drives sampling.
                    send(0);
                }
                else
                {
                    // Timing mode swaps the panels back and re-enables the internal sampling
                    // clock.
                    samplingMode = "Timing Mode,  ";
                    mainGrid.Children.Remove(stackPannelClockrate);
                    mainGrid.Children.Add(stackPannelClockrate);
                    mainGrid.Children.Remove(stackPannelExternalClockrate);

                    buttonSynchronized.Background = paint.getOffBrush();
                    buttonAsynchronized.Background = paint.getOnBrush();

                    externalCk = synchronizedSampling;
                    USBDevice.getThirdWordByteLSB(5, externalCk);
                    samplingClockActive = true;
                    USBDevice.getThirdWordByteLSB(4, samplingClockActive); //restarts the software clock counter , counts until the new update
                    

                    // The rate is sent to the hardware when it differs from the last one applied,
                    // or when leaving state mode, which sent 0.
                    if (clockRate != previousClockrate || previousSynchronizedSampling)
                    {
                        int temp=1;

                        // In high-speed mode half the rate is sent. For example, 125000000 Hz goes
                        // out as 62500000.
                        if (highSpeedMode == true)
                        {
                           temp = 2;
                        }

                        send(clockRate / temp);


                    }
                }

                // The applied values are stored, so the next call skips all of this unless
                // something changed.
                previousClockrate = clockRate;
                previousSynchronizedSampling = synchronizedSampling;
                previousInverClock = invertClock;
                USBDevice.getThirdWordByteLSB(0, invertClock);
                USBDevice.setScope();
                // The period is in nanoseconds: 125000000 Hz gives 8 ns, and 1000 Hz gives 1000000
                // ns.
                clockPeriod = (1000000000 / clockRate);
                // period = 1 / sampleRate
                // sample rate = 1/ period

                if (clockRateIsNotKnown)
                {
                    // With an unknown rate only the mode name is shown, without a Hz figure.
                    labelSampleRate.Content = samplingMode;
                }
                else
                {
                    labelSampleRate.Content = samplingMode + " Clock Rate = " + Convert.ToString(clockRate) + " Hz";
                }

               

            }

            // The signal generator rate and its Nyquist limit of half that rate are updated on
            // every call, even when nothing changed.
            SignalGenerator.samplingRate = clockRate;
            SignalGenerator.Nyquist =SignalGenerator.samplingRate / 2;
        }
       
        //_________________________________________________________________________________________________________________________________



        private void getPlotterResizingSetUp()
            {

            

            // Each marker value column is as wide as the longest formatted value, and only when
            // markers are on and that column is enabled.
            if (addMarkers)
            {
                if (v1ColumnIsAdded)
                    v1Width = maxNumberOfPixelsCharactersInThedataFormat;
                else
                    v1Width = 0;

                if (v2ColumnIsAdded == true)
                    v2Width = maxNumberOfPixelsCharactersInThedataFormat;
                else
                    v2Width = 0;
            }
            else
            {
                v1Width = 0;
                v2Width = 0;
            }

            if (addRefMarker)
            {
                if (markerRefColumnIsAdded == true)
                {
                    // When the reference line is off screen, its column shrinks to minLabelWidth.
                    if (refLineIsOffScreen == true)
                    {
                        vmarkerAWidth = minLabelWidth;
                    }
                    else
                    {
                        vmarkerAWidth = maxNumberOfPixelsCharactersInThedataFormat;
                    }
                }
                else
                    vmarkerAWidth = 0;
            }
            else
                vmarkerAWidth = 0;


            // The ID, status and trigger-pattern widths are set again below from their own flags.
            // The lasting effect of this branch is therefore on v1, v2 and the reference column.
            if (signalColumnOnly == true)
            {
                v1Width = 0;
                v2Width = 0;

                chStatusWidth = 0;
                vmarkerAWidth=0;

                triggerPatternAWidth = 0;

                triggerPatternEdgeAWidth = 0;

                listBoxChannelsWidth = 0;
                
            }



            if (chIdColumnAdded == true)
            {
                // The channel ID column has a fixed width of 40 px.
                listBoxChannelsWidth = 40;
            }
            else
            {
                listBoxChannelsWidth = 0;
            }

            if (chStatusColumnAdded == true)
            {
                chStatusWidth = minLabelWidth;
            }
            else
            {
                chStatusWidth = 0;
            }

            if (triggerPatternAColumnAdded == true)
            {
                triggerPatternAWidth = minLabelWidth;
            }
            else
            {
                triggerPatternAWidth = 0;
            }

            if (triggerPatternEdgeAColumnAdded == true)
            {
                triggerPatternEdgeAWidth = minLabelWidth;
            }
            else
            {
                triggerPatternEdgeAWidth = 0;
            }

            // The plotter gets whatever is left of the full width after the names column and every
            // optional column. With only the 60 px names and 40 px ID columns, it is
            // plotterFullWidth minus 100.
            int tempPlotterWidth = plotterFullWidth - v1Width - v2Width - vTWidth - longestNameInPixels - listBoxChannelsWidth - chStatusWidth - vmarkerAWidth - triggerPatternAWidth - triggerPatternEdgeAWidth;

            // The full relayout in adjustDimensions runs only when the width differs from the last
            // one applied.
            if (previousPlotterWidth != tempPlotterWidth )
            {
                adjustDimensions();
            }


            

            }

        private void adjustDimensions()
        {
            // plotterFullWidth is recomputed here from the screen width, so the width compared in
            // getPlotterResizingSetUp may use a different base right after reset.
            plotterFullWidth = logicAnalyzerScreenWidth - 60;
            int tempPlotterWidth = plotterFullWidth - v1Width - v2Width - vTWidth - longestNameInPixels - listBoxChannelsWidth - chStatusWidth - vmarkerAWidth - triggerPatternAWidth - triggerPatternEdgeAWidth;

            actualPlotterWidth = tempPlotterWidth;


            plotterGrid.Width = tempPlotterWidth;

            borderScreen.Width = tempPlotterWidth;
            borderLabel.Width = tempPlotterWidth;

            stackPanelTimelabels.Width = tempPlotterWidth;

            // The applied width is stored for the change test in getPlotterResizingSetUp.
            previousPlotterWidth = tempPlotterWidth;
            previousMaxNumberOfPixelsCharactersInThedataFormat = maxNumberOfPixelsCharactersInThedataFormat;



            listBoxChannelNames.Width = longestNameInPixels;
            labelClockSignalHeading.Width = longestNameInPixels;
            labelClockSignal.Width = longestNameInPixels;

            // The rename box is kept 6 px narrower than the names column it overlays.
            textBoxRename.Width = longestNameInPixels - 6;

            // Each column's list box, clock-row label and heading share one width, so a width of 0
            // hides the whole column.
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

            // The left margin pushes the plotter against the right edge of the window. A window
            // 1600 wide with a 1400 px plotter gives a margin of 1600 - 55 - 1400 = 145.
            plotterGridLeftHorizontalAlignmentMargin = (int)((this.Width -55) - tempPlotterWidth);

            // The list-box border ends 5 px before the plotter and is clamped to at least 1. A
            // margin of 3 would give -2, which becomes 1.
            int calibrationtoAvoidTheWindowFromSlidingOffTheScreen = plotterGridLeftHorizontalAlignmentMargin - 5;

            if (calibrationtoAvoidTheWindowFromSlidingOffTheScreen < 1)
            {
                calibrationtoAvoidTheWindowFromSlidingOffTheScreen = 1;
            }

            borderListBoxes.Width = calibrationtoAvoidTheWindowFromSlidingOffTheScreen;
            
            borderScreen.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 158, 0, 0);
            borderLabel.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 118, 0, 0);

            labelSpan.Margin = new Thickness(this.Width / 2 - labelSampleRate.Width, 1, 0, 0);
            stackPanelBottomLabels.Width = this.Width;

            stackPanelTimelabels.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 143, 0, 0);

            // The time axis has ten equal divisions, and the offset label plus nine time labels
            // each take a tenth. A 1400 px plotter gives 140 px per label.
            double temp1 = (1.0 * actualPlotterWidth / 10);
            labelOffsetTime.Width = temp1;
            labelTime1.Width = temp1;
            labelTime2.Width = temp1;
            labelTime3.Width = temp1;
            labelTime4.Width = temp1;
            labelTime5.Width = temp1;
            labelTime6.Width = temp1;
            labelTime7.Width = temp1;
            labelTime8.Width = temp1;
            labelTime9.Width = temp1;

            


            if(this.Width<1580)
            {

                // Below 1580 the right margin is width - 1520, which goes negative for windows
                // narrower than 1520, e.g. -20 at 1500. It reaches 60 at 1580, matching the fixed
                // value used above that width.
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, (this.Width - 1520), 0);
            }
            else
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0);
            }

            
            // Grid lines use the margin and actualPlotterWidth just computed, so they must be
            // drawn after them.
            getGridLines();
            updateTriggering();
        }


        private void getmarkersSetUp()
        {
            if (addMarkers == true)
            {

                // The menu text offers the opposite of the current state. Turning markers off sets
                // fillListBoxes so the value lists are refilled.
                menuMarkers1and2.Header = "Remove Markers 1 and 2";
            }
            else
            {
                fillListBoxes = true;
                menuMarkers1and2.Header = "Add Markers 1 and 2";


            }

            if (addRefMarker == true)
            {

                MenuMarkerRef.Header = "Remove Ref. Marker";
            }
            else
            {
                // Without a reference marker, its line position is flagged to be recomputed and
                // the lists are refilled.
                refLinePositionMustChangeBeauseOfMini = true;
                fillListBoxes = true;
                MenuMarkerRef.Header = "Add Ref. Marker";


            }

            if (addTriggerMarker == true)
            {

                menuTrigMarker.Header = "Remove Trigger Marker";
                // updateTriggering runs in both branches, so the trigger display refreshes whether
                // the marker was added or removed.
                updateTriggering();
            }
            else
            {
                menuTrigMarker.Header = "Add Trigger Marker";
                updateTriggering();


            }
        }

        private void resetForThechangeInTheNumberOfChannels()
        {

            // The flag tells the group and signal windows to rebuild for the new channel set.
            updategroupAndSignalWindowsForAChange = true;

           

            int adjustFor125HzMode = 0;

            if (highSpeedMode)
            {
                // High-speed mode drops 8 channels. With 16 channels, positions 0 to 7 get
                // channels 15 down to 8, channels 0 to 7 are hidden, and 8 to 15 are shown. With
                // 32 channels, channels 31 down to 8 are listed.
                adjustFor125HzMode = 8;

                for (int i = 0; i < maxNumberOfChannels - adjustFor125HzMode; i++)
                {
                    int tempSwap= maxNumberOfChannels - i-1;

                    inThisPositionIs[i] = tempSwap;
                    if (i < adjustFor125HzMode)
                    {
                        isTheChannelDisplayed[i] = false;
                    }
                    isTheChannelDisplayed[tempSwap ] = true;
                }

                
               
            }
            else
            {
                // Otherwise every channel is listed in reverse order and shown. With 16 channels,
                // position 0 holds channel 15 and position 15 holds channel 0.
                for (int i = 0; i < maxNumberOfChannels; i++)
                {
                    int tempSwap=maxNumberOfChannels - i-1;

                    inThisPositionIs[i] = tempSwap;
                    isTheChannelDisplayed[tempSwap] = true;
                }
            }





            // The list box length matches the number of positions filled above.
            numberOfItemsInTheListBox = maxNumberOfChannels - adjustFor125HzMode;

            fillListBoxes = true;
        }


        private void getGridLines()
        {
            // Grid lines exist only in waveform view. The old lines are removed before nine new
            // ones are created, so they do not pile up on each call.
            if (showStateList == false)
            {
                for (int i = 0; i < 9; i++)
                {
                    mainGrid.Children.Remove(vertical[i]);
                }

                for (int i = 0; i < 9; i++)
                {
                    vertical[i] = new Line();
                    vertical[i].Stroke = Brushes.White; vertical[i].StrokeThickness = 1;
                    vertical[i].SnapsToDevicePixels = true;
                    vertical[i].Y1 = 150;
                    
                    // Lines sit at each tenth of the plotter, offset by the left margin. For
                    // example, width 1400 and margin 145 put the first line at 285. They run from
                    // y = 150 down to 8 px past the plotter height.
                    vertical[i].X1 = (i + 1) * (actualPlotterWidth) / 10 + plotterGridLeftHorizontalAlignmentMargin;
                    vertical[i].Y2 = logicPlotter.plotterHeight + vertical[i].Y1 + 8;
                    vertical[i].X2 = vertical[i].X1;
                    mainGrid.Children.Add(vertical[i]);
                }
            }
        }



        private void zoomPlus_Click(object sender, RoutedEventArgs e)
        {
            if (showStateList == false)
            {

                // Zoom needs the initial vertical lines and more than one sample in view.
                // Otherwise markers are switched on and the view is rebuilt instead.
                if (initialVerticalLinesAdded == true && memorySpan > 1)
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
       

        private void expand()
        {
            double temp = zoomEnd;
            // Swapping makes the selection direction irrelevant, so a right-to-left drag zooms the
            // same as a left-to-right one.
            if (zoomEnd < zoomOrigion)
            {
                zoomEnd = zoomOrigion;
                zoomOrigion = temp;

            }

            // A selection within 3 px of either plotter edge snaps to that edge.
            if (zoomOrigion < 3)
            {
                zoomOrigion = 0;
            }


            if (zoomEnd > logicPlotter.plotterWidth - 3)
            {
                zoomEnd = logicPlotter.plotterWidth;
            }

            // The offset is computed before memorySpan shrinks, because it uses the old span. With
            // width 1000, span 10000, origin 250 and end 500, the offset grows by 2500 and the
            // span becomes 2500.
            memoryOffset = memoryOffset + (memorySpan * zoomOrigion / logicPlotter.plotterWidth);
            memorySpan = memorySpan * (zoomEnd - zoomOrigion) / logicPlotter.plotterWidth;

            // The zoom factor is the visible fraction of memory. A span of 2500 out of 10000 gives
            // 0.25.
            logicZoomFactor = memorySpan * 1.0 / memory;

            getLabels();


        }
        

        #endregion

       
    }
}
