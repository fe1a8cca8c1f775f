/*
 * Resets the MSO window's logic and scope view to defaults, builds the two oscilloscope signal
 * groups, attaches list-box mouse handlers, sends a fixed setup to the device and sizes the
 * plotter columns and zoom window. reset assigns dozens of shared fields and then calls getSetUp,
 * which reads those fields to rebuild the plotter children, button captions and menu headers.
 * getSetUp ends in getPlotterResizingSetUp, which recomputes the width left for the plotter and
 * calls adjustDimensions only when that width differs from the cached previousPlotterWidth.
 * adjustDimensions then resizes every column, redraws the grid lines and refreshes triggering.
 * expand narrows memoryOffset and memorySpan to the part of the plot that was selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Printing;
using System.Windows.Controls.Primitives;

namespace DorroVex
{
    public partial class MSO : Window
    {
        #region Reset
        /// <summary>
        /// Restores every display, marker, column, save and zoom setting to its default and then
        /// rebuilds the view. The order matters: the flags are set before getSetUp because getSetUp
        /// reads showStateList, logicStop, historyLogic, normal, single, auto and the marker and
        /// column flags to choose its branches. makeOscilloscopeGroup runs after
        /// resetSignalsAndgroupsNames and resetColors, so the scope group names and colors it
        /// writes are the last ones assigned here.
        /// </summary>
        private void reset()
        {           
            getAutoTrigger(); //Initial value is 90%
            Oscilloscope.ch1On = true; 
            Oscilloscope.ch2On = true; 
            Oscilloscope.ch1ProbeSetting = 10.0; 
            Oscilloscope.ch2ProbeSetting = 10.0; 
            Oscilloscope.acDcIndexCh1 = 0; 
            Oscilloscope.acDcIndexCh2 = 0;
            Oscilloscope.ch1VDivIndex = 7; //1V, 7th index in the DefineCallbacks.cs vDiv
            Oscilloscope.ch2VDivIndex = 7;
            previousCh1VoltIndex = 100;
            previousCh2VoltIndex = 100;
            getScopeSetup();
            autoSaveNumberOfDataSetsToBeSaved = 1;
            textBoxDataLengthAutoSave.Text = System.Convert.ToString(autoSaveNumberOfDataSetsToBeSaved);
            labeDataLengethAutoSave.Content = " Data Sets ";
            plotterGrid.Children.Remove(msop); // Remove the MSOPlotter
            plotterGrid.Children.Remove(m); //Remove the Middle MSOPlotter           
            plotterGrid.Children.Add(msop); // Add the MSOPlotter, so that the waveform is always ploted after the mini waveforms
            plotterGrid.Children.Add(m); //Add the Middle MSOPlotter       
            mainGrid.Children.Remove(lsl);
            // The clock rate is held in hertz, so 100000000.0 is shown as the text of
            // textBoxClockrate a few lines below.
            clockRate = 100000000.0; //100 MHz
            maxNumberOfPixelsCharactersInThedataFormat = 21; //Used to create space for "<---> T5 +1.860 ms" strings 
            longestNameInPixels = 60; //same much area for signals in in MSOPlotter.cs           
            startingTriggerPositionNormalized = 0.25;
            triggerPositionInTheMemoryNormalized = 0.25; //This is a normalized value of 1 referring to the whole memory and therefore allows the moving of trigger lines on the MSOPlotter when rending.
            refPositionInTheMemoryNormalized = 0.50;
            startingRefPositionNormalized = 0.5;
            previousClockrate = 1.0;
            labelIsTriggered.Content = "Triggered";
            labelIsTriggered.Foreground = Brushes.Yellow;
            textBoxClockrate.Text = System.Convert.ToString(clockRate);
            textBoxClockrate.Foreground = Brushes.Black;
            comboBoxLogic.SelectedIndex = 4;            
            // With zoomOrigion at 0, zoomEnd at the full plotter width, memoryOffset at 0 and
            // memorySpan equal to memory, the view covers the whole memory, and expand starts
            // again from that full range.
            initialZoomfactor = 1; //Sets the zoom factor back to the original value
            logicZoomFactor = initialZoomfactor;
            zoomOrigion = 0.0;
            zoomEnd = MSOPlotter.plotterWidth;
            memoryOffset = 0.0; // The beginning of the memory to render is 0
            memorySpan = memory; //The memory span is the whole length of memory
            timeOrigin = 0;  //returns triggerPosition to original value
            autSaveDataNumber = 0; //The name of the saved file            
            // timeEnd is the length in time of the whole memory, clockPeriod times the sample
            // count.
            timeEnd = clockPeriod * memory;
            startSavingMSOData = false; //Saving explicitly started   
            autoSavingMSOInProgress = false;       
            dataMSOSavingCanBeDoneNow = false;
            logicStop = false;
            samplingClockActive = false;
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
            // This width is 20 pixels wider than the one adjustDimensions computes from
            // MSOScreenWidth, so the first width check after a reset differs from the cached
            // previousPlotterWidth and forces a full relayout.
            plotterFullWidth = MSOScreenWidth - 40;
            actualPlotterWidth = plotterFullWidth - 295;
            ch1OffsetResetMouse = true;
            ch2OffsetResetMouse = true;
            saveBinary = false;
            saveText = true;          
            saveMatlab = false;
            showStateList = false;  
            resetAndCloseGroupWindow = true;         
            resetAndCloseSignalWindow = true;         
            resetAndCloseProtocolWindow = true;
            groupWindowIsAdded = false;
            signalWindowIsAdded = false;
            protocolWindowIsAdded = false;
            showTime = true;
            normal = false;
            single = false;
            auto = true;
            groupsAreMade = false; // started creating the groups
            colorIsDone = true; //the first group is added right away
            isColorHighLightDone = true;
            clockColorChange = false;
            historyLogic = false; // no history in logic button is ON
            addMarkers = false; // Markers 1 and 2 are OFF
            addRefMarker = false; // Ref Maker are OFF
            updatemarkersInfo = false;            
            EditorchOptionMenu.Visibility = Visibility.Hidden; // Double clicking the listBoxChannelNamesleads to a left channelOptionMenu;
            chOptionMenu.Visibility = Visibility.Hidden; // Right clicking the listBoxChannel leads to a right channelOptionMenu;
            dataFormatMenu.Visibility = Visibility.Hidden;
            columnMenu.Visibility = Visibility.Hidden;
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
            probeOptions.Visibility = Visibility.Hidden;
            signalColumnOnly = false;
            chIdColumnAdded = true; // This is a column with Ch Id
            chStatusColumnAdded = false;
            addTriggerMarker = true;
            triggerPatternAColumnAdded = true;
            triggerPatternEdgeAColumnAdded = true;
            v1ColumnIsAdded = false;
            v2ColumnIsAdded = false;
            markerRefColumnIsAdded = false;                       
            // Removing c before the group and color resets means it is not left on mainGrid while
            // the names and colors are rebuilt.
            mainGrid.Children.Remove(c);
            resetSignalsAndgroupsNames();
            resetColors();
            getSetUp();
            getMiniTriggerLine();
            getMiniRefLine();
            logicReset = true;
            forSomeReason();
            makeOscilloscopeGroup(); // Make two groups for scope
        }
        #endregion

        #region Create Scope Data Group
        /// <summary>
        /// Builds group 0 (Scope_CH1) from signals 8 to 15 and group 1 (Scope_CH2) from signals 0
        /// to 7. For each signal it hides the signal and removes it from the list boxes, then
        /// registers the group and closes it. The group header entries sit at 32 and 65, which take
        /// the channel colors and an item height eight rows tall. The method then fixes the list
        /// order, reverses each group's member order, and colors the member entries 41 to 48 and 66
        /// to 73.
        /// </summary>
        private void makeOscilloscopeGroup()
        {
            int O = 0;
            isGroupDisplayedInAnalogFormat[O] = true; //This group displays analog signals by default
            numberOfelementsInTheGroup[O] = 8; //Scope_CH1 has 8 signals
            groupNames[O] = "Scope_CH1";
            // Each of signals 8 to 15 is marked for removal and hidden, and its list-box selection
            // index is found before it is removed. It is then stored in slot j - 8, so group 0
            // holds 8, 9, ..., 15 in slots 0 to 7 until the reversal below.
            for (int j = 8; j < 16; j++)
            {
                removeSignal[j] = true;   
                isTheChannelDisplayed[j] = false;              
                findSignalSelectionIndex(j);
                removeSignalsFromTheListBoxes(j);
                groups[O, j - 8] = j;
            }
            redC[32] = Oscilloscope.ch1C.R;
            greenC[32] = Oscilloscope.ch1C.G;
            blueC[32] = Oscilloscope.ch1C.B;
            redColor[32] = Oscilloscope.ch1C.R;
            greenColor[32] = Oscilloscope.ch1C.G;
            blueColor[32] = Oscilloscope.ch1C.B;
            // The header entry is given the height of eight ordinary rows, so the group occupies
            // the same vertical space as the eight signals it replaces.
            itemHeight[32] = 8 * defaultListBoxHeight;
            itemSize[32] = 8 * defaultListBoxHeight;
            addGroupsToTheListBoxes(O);
            isTheGroupBuilt[O] = true;
            isGroupDisplayedInAnalogFormat[O] = true;
            isGroupDisplayedInBinaryFormat[O] = false;
            isGroupDisplayedInHexFormat[O] = false;
            isGroupDisplayedInDecimalFormat[O] = false;
            isGroupDisplayedInASCIIFormat[O] = false;
            isGroupDisplayedInOctalFormat[O] = false;
            isGroupDisplayedInHTMLFormat[O] = false;
            // closeGroupInTheListBoxes acts on the entry at listBoxSelectionIndex, so the index is
            // set just before the call.
            listBoxSelectionIndex = 24;
            closeGroupInTheListBoxes(O);
            // Group 1 repeats the same steps with signals 0 to 7. Here the slot index is j itself,
            // since the loop starts at 0.
            O = 1;
            isGroupDisplayedInAnalogFormat[O] = true; //This group displays analog signals by default
            numberOfelementsInTheGroup[O] = 8; //Scope_CH2 has 8 signals
            groupNames[O] = "Scope_CH2";
            for (int j = 0; j < 8; j++)
            {
                removeSignal[j] = true;      
                isTheChannelDisplayed[j] = false;         
                findSignalSelectionIndex(j);
                removeSignalsFromTheListBoxes(j);
                groups[O, j] = j;
            }
            redC[65] = Oscilloscope.ch2C.R;
            greenC[65] = Oscilloscope.ch2C.G;
            blueC[65] = Oscilloscope.ch2C.B;
            redColor[65] = Oscilloscope.ch2C.R;
            greenColor[65] = Oscilloscope.ch2C.G;
            blueColor[65] = Oscilloscope.ch2C.B;
            itemHeight[65] = 8 * defaultListBoxHeight;
            itemSize[65] = 8 * defaultListBoxHeight;
            addGroupsToTheListBoxes(O);
            isTheGroupBuilt[O] = true; 
            isGroupDisplayedInAnalogFormat[O] = true;
            isGroupDisplayedInBinaryFormat[O] = false;
            isGroupDisplayedInHexFormat[O] = false;
            isGroupDisplayedInDecimalFormat[O] = false;
            isGroupDisplayedInASCIIFormat[O] = false;
            isGroupDisplayedInOctalFormat[O] = false;
            isGroupDisplayedInHTMLFormat[O] = false;
            listBoxSelectionIndex = 17;
            closeGroupInTheListBoxes(O);
            // inThisPositionIs maps a list-box row to an entry number. Rows 0 and 1 are the two
            // scope group headers and rows 2 to 17 show entries 31 down to 16. Rows 18 to 25 show
            // the members 66 to 73 of the second group and rows 26 to 32 show entries 42 to 48.
            inThisPositionIs[0] = 32;
            inThisPositionIs[1] = 65;
            for (int i = 2; i < 18; i++)
            {
                inThisPositionIs[i] = 33 - i; // counting from 31 to 16
            }
            for (int i = 18; i < 26; i++)
            {

                inThisPositionIs[i] = i + 48; // counting from 66 to 73
            }
            for (int i = 26; i < 33; i++)
            {
                inThisPositionIs[i] = i + 16; //counting from 42 to 48
            }

            // Each group's member list is copied to a temporary array and written back in reverse.
            // Reversing in place without a copy would overwrite slots before they are read. After
            // this step group 0 holds 15, 14, ..., 8 and group 1 holds 7, 6, ..., 0.
            int[] temp = new int[numberOfelementsInTheGroup[0]];

            for (int i = 0; i < numberOfelementsInTheGroup[0]; i++)
            {
                temp[i] = groups[0, i];
            }
            for (int i = 0; i < numberOfelementsInTheGroup[0]; i++)
            {
                groups[0, i] = temp[numberOfelementsInTheGroup[0] - i - 1];
            }

            int[] tempp = new int[numberOfelementsInTheGroup[1]];

            for (int i = 0; i < numberOfelementsInTheGroup[1]; i++)
            {
                tempp[i] = groups[1, i];
            }
            for (int i = 0; i < numberOfelementsInTheGroup[1]; i++)
            {
                groups[1, i] = tempp[numberOfelementsInTheGroup[1] - i - 1];
            }
            // Entries 41 to 48 take channel 1's color, both in the working color arrays and in the
            // C arrays, so both stay in step with the header at 32.
            for (int i = 32 + 9; i < 32 + 9 + 8; i++)
            {
                redColor[i] = Oscilloscope.ch1C.R;
                greenColor[i] = Oscilloscope.ch1C.G;
                blueColor[i] = Oscilloscope.ch1C.B;
                redC[i] = Oscilloscope.ch1C.R;
                greenC[i] = Oscilloscope.ch1C.G;
                blueC[i] = Oscilloscope.ch1C.B;
            }
            // Entries 66 to 73 take channel 2's color, matching the header at 65.
            for (int i = 65 + 1; i < 65 + 1 + 8; i++)
            {
                redColor[i] = Oscilloscope.ch2C.R;
                greenColor[i] = Oscilloscope.ch2C.G;
                blueColor[i] = Oscilloscope.ch2C.B;
                redC[i] = Oscilloscope.ch2C.R;
                greenC[i] = Oscilloscope.ch2C.G;
                blueC[i] = Oscilloscope.ch2C.B;
            }
        }
        #endregion

        #region create Left,Middle and Right Listboxes
        /// <summary>
        /// Each handler is added with handledEventsToo set to true. ListBox marks mouse button
        /// events as handled during its own selection work, so handlers attached in the usual way
        /// would not see those events.
        /// </summary>
        private void createListBoxesMice()
        {
            listBoxChannels.AddHandler(ListBox.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannels_MouseLeftButtonDown), true);
            listBoxChannels.AddHandler(ListBox.MouseLeftButtonUpEvent, new MouseButtonEventHandler(listBoxChannels_MouseLeftButtonUp), true);
            listBoxChannels.AddHandler(ListBox.MouseMoveEvent, new MouseEventHandler(listBoxChannels_MouseMove), true);
            listBoxChannelNames.AddHandler(ListBox.MouseRightButtonDownEvent, new MouseButtonEventHandler(listBoxChannelNames_MouseRightButtonDown), true);
            listBoxChannelNames.AddHandler(ListBox.MouseMoveEvent, new MouseEventHandler(listBoxChannelNames_MouseMove), true);
            listBoxChannelNames.AddHandler(ListBox.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannelNames_MouseLeftButtonDown), true);
            listBoxChannelNames.AddHandler(ListBox.MouseLeftButtonUpEvent, new MouseButtonEventHandler(listBoxChannelNames_MouseLeftButtonUp), true);
            listBoxChannelTriggerPatternA.AddHandler(ListBox.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannelTriggerPatternA_MouseLeftButtonDown), true);
            listBoxChannelTriggerPatternEdgeA.AddHandler(ListBox.MouseLeftButtonDownEvent, new MouseButtonEventHandler(listBoxChannelTriggerPatternEdgeA_MouseLeftButtonDown), true);
        }
        #endregion

        #region comman function getSetUp
        /// <summary>
        /// Sends a fixed sequence of setup calls to the device after clearing the recorder's timer
        /// flags and the spectrum analyzer's high-resolution flag. onePacketTransfer is set to
        /// false before getFirstWordByteLSB is called, so that call receives false. The sampling
        /// clock flag is likewise cleared before it is passed. setScope is issued last, after the
        /// word bytes are prepared.
        /// </summary>
        private void arrangeCpldAndUSBSetup()
        {
            Mouse.OverrideCursor = Cursors.Arrow; //if the cursor is still wait from initialization this makes it an arrow
            dataRecorder.timerIsReady = false;
            dataRecorder.microTimerIsEnabled = false;
            USBDevice.onePacketTransfer = false;
            SpectrumAnalyzer.highRes = false;
            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.getThirdWordByteLSB(5, false);
            USBDevice.onePacketTransfer = false;
            LogicAnalyzer.samplingClockActive = false;           
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(0, false);           
            USBDevice.setScope();
        }

        /// <summary>
        /// Rebuilds the visible state of the window from the current fields. It swaps between the
        /// waveform plotters and the state list, updates the trigger, clock, time/sample, pause and
        /// persist buttons, and finally resizes the columns. reset calls it and so does
        /// zoomPlus_Click when markers are first enabled.
        /// </summary>
        private void getSetUp()
        {
            // When InitializeTheInstrument.dll is true, this asks the WPF application to shut
            // down.
            if (InitializeTheInstrument.dll) //MPV only
            {                
                System.Windows.Application.Current.Shutdown();
            }            
            // The plotters and state list are removed first so that the branch below can add back
            // exactly one of them. WPF throws if an element that already has a parent is added
            // again.
            plotterGrid.Children.Remove(msop);
            plotterGrid.Children.Remove(m);
            mainGrid.Children.Remove(lsl);
            if (Oscilloscope.trigIndex != 0)
            {
                buttonExternalTrigger.Background = paint.getOffBrush();
            }
            else
            {
                buttonExternalTrigger.Background = paint.getOnBrush();
            }
            if (showStateList == false)
            {
                plotterGrid.Children.Add(msop);
                plotterGrid.Children.Add(m);
                getPlotterResizingSetUp();
                buttonStateWaveform.Content = "State List";
            }
            else
            {
                // In state-list view the memory span becomes the number of visible rows, so
                // adjustBufferPosition works on one screen of rows instead of the zoomed waveform
                // span.
                memorySpan = MSOstateList.numberOfVisibleRows;
                MSOstateList.windowIsJustLoaded = true;
                adjustBufferPosition();
                mainGrid.Children.Add(lsl);
                buttonStateWaveform.Content = "Waveform";

            }
            // getMenuHeaders indexes inThisPositionIs with listBoxSelectionIndex, so it is skipped
            // while no row is selected (-1).
            if (listBoxSelectionIndex > -1)
            {
                getMenuHeaders();
            }
            getTriggerSetUp();            
            getClockSetup();         
            if (showTime)
            {
                buttonSamplesOrTime.Content = " Show Samples";//Top button that shows yticks and decides between sample and time
                menuShowTime.Header = "√ Show Time";
                menuShowsamples.Header = "  Show Samples";
            }
            else
            {
                buttonSamplesOrTime.Content = " Show Time";
                menuShowsamples.Header = "√ Show Samples";
                menuShowTime.Header = "  Show Time";
            }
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
            // getPlotterResizingSetUp runs again after the markers and labels are set up so that
            // their column flags are reflected. Because it compares against the cached width, this
            // second call only relays out when something has changed.
            getmarkersSetUp();
            getLabels();
            getPlotterResizingSetUp();           
        }    
        #endregion

        #region group functions
        /// <summary>
        /// Sets a check mark on each display-format menu entry that is active for the group of the
        /// selected row, and disables Analog for protocol groups. The group index is the entry
        /// number divided by maxNumberOfChannels + 1. For example, if maxNumberOfChannels is 32,
        /// header entries 32 and 65 give 32 / 33 = 0 and 65 / 33 = 1, the two scope groups.
        /// </summary>
        private void getMenuHeaders()
        {
            int currentGroupIndex = inThisPositionIs[listBoxSelectionIndex] / (MSO.maxNumberOfChannels + 1);

            // All headers are first reset to their unchecked text, so a format turned off since
            // the last call loses its check mark.
            analogOption.Header = "   Analog";
            binaryOption.Header = "    Binary";
            HexlOption.Header = "    Hex";
            DecimalOption.Header = "    Decimal";
            ASCOption.Header = "    ASCII";
            octalOption.Header = "   Octal";
            HTMLOption.Header = "   HTML";
            twosComplimentOption.Header = "  Signed (2s Compliment)";
            analogOption.IsEnabled = true;            
            if (isTheGroupAProtocol[currentGroupIndex])
            {
                analogOption.IsEnabled = false;
            }
            if (isGroupDisplayedInAnalogFormat[currentGroupIndex])
            {
                analogOption.Header = "√  Analog";
            }
            if (isGroupDisplayedInBinaryFormat[currentGroupIndex])
            {
                binaryOption.Header = "√  Binary";
            }
            if (isGroupDisplayedInHexFormat[currentGroupIndex])
            {
                HexlOption.Header = "√  Hex";
            }
            if (isGroupDisplayedInDecimalFormat[currentGroupIndex])
            {
                DecimalOption.Header = "√  Decimal";
            }
            if (isGroupDisplayedInASCIIFormat[currentGroupIndex])
            {
                ASCOption.Header = "√  ASCII";
            }
            if (isGroupDisplayedInOctalFormat[currentGroupIndex])
            {
                octalOption.Header = "√  Octal";
            }
            if (isGroupDisplayedInHTMLFormat[currentGroupIndex])
            {
                HTMLOption.Header = "√  HTML";
            }
            if (isGroupDisplayedIn2sComplementFormat[currentGroupIndex])
            {
                twosComplimentOption.Header = "√ Signed(2s Compliment)";
            }
            // The two bit-order entries are mutually exclusive, so exactly one of them carries the
            // check mark.
            if (isMsbMsb[currentGroupIndex])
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
        /// Colors the Normal, Single and Auto buttons from their flags. The trigger-value column
        /// width vTWidth is zeroed when Normal is off, so that column takes no space in the width
        /// sums. When Normal is on, vTWidth keeps whatever value it already had.
        /// </summary>
        private void getTriggerSetUp()
        {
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
        /// <summary>
        /// Works out each optional column's width from the marker and column flags, then subtracts
        /// all of them from plotterFullWidth to get the plotter width. The T1 and T2 columns are
        /// only wide when markers are on and their columns are added. The ref column is narrowed to
        /// minLabelWidth while the ref line is off screen. For example, with plotterFullWidth 1500,
        /// the ID column at 40, names at 60, both trigger pattern columns on and minLabelWidth
        /// taken as 30, the result is 1500 - 60 - 40 - 30 - 30 = 1340.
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

            // The later column checks assign listBoxChannelsWidth, chStatusWidth and both trigger
            // pattern widths again from their own flags. So only the zeroing of the T1, T2 and ref
            // widths here lasts to the sum below.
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
            int wrrr = plotterFullWidth - v1Width - v2Width - vTWidth - longestNameInPixels - listBoxChannelsWidth - chStatusWidth - vmarkerAWidth - triggerPatternAWidth - triggerPatternEdgeAWidth;
            // adjustDimensions is only called when the computed width differs from the one it last
            // applied, which avoids rebuilding the layout and grid lines when nothing changed.
            if (previousPlotterWidth != wrrr)
            {                
                adjustDimensions();
            }
        }
        #endregion

        #region adjust dimensions
        /// <summary>
        /// Applies the current column widths to every list box, label and heading. It sets the
        /// plotter width and the left margin that places the plotter, divides the time axis into
        /// tenths, and then redraws the grid lines and refreshes triggering. It updates
        /// previousPlotterWidth, which getPlotterResizingSetUp compares against.
        /// </summary>
        private void adjustDimensions()
        {
            // plotterFullWidth is recomputed from the screen width here, so the subtraction below
            // always starts from MSOScreenWidth - 60 whatever value reset left in the field.
            plotterFullWidth = (int)(MSOScreenWidth) - 60;
            int wr = plotterFullWidth - v1Width - v2Width - vTWidth - longestNameInPixels - listBoxChannelsWidth - chStatusWidth - vmarkerAWidth - triggerPatternAWidth - triggerPatternEdgeAWidth;
            actualPlotterWidth = wr;
            plotterGrid.Width = wr;
            borderScreen.Width = wr;
            borderLabel.Width = wr;
            stackPanelTimelabels.Width = wr;
            previousPlotterWidth = wr;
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
            // The plotter's left margin is the window width minus the plotter width and a 55-pixel
            // allowance. The list-box border fills that margin less 5 pixels, and it is clamped to
            // at least 1 because WPF rejects a negative Width.
            plotterGridLeftHorizontalAlignmentMargin = (int)(this.Width - 55 - wr);
            double r = plotterGridLeftHorizontalAlignmentMargin - 5;
            if (r < 1)
                r = 1;        
            borderListBoxes.Width = r;
            borderScreen.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 158, 0, 0);
            borderLabel.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 118, 0, 0);
            labelSpan.Margin = new Thickness(this.Width / 2 - labelSampleRate.Width - 70,1, 0, 0);
            stackPanelBottomLabels.Width = this.Width;
            stackPanelTimelabels.Margin = new Thickness(plotterGridLeftHorizontalAlignmentMargin, 143, 0, 0);
            // The offset label and the nine time labels each get one tenth of the plotter width,
            // one per grid division. For example, 1340 pixels gives 134 per label.
            double rem = ((double)actualPlotterWidth) * 1 / 10.0;
            labelOffsetTime.Width = rem;
            labelTime1.Width = rem;
            labelTime2.Width = rem;
            labelTime3.Width = rem;
            labelTime4.Width = rem;
            labelTime5.Width = rem;
            labelTime6.Width = rem;
            labelTime7.Width = rem;
            labelTime8.Width = rem;
            labelTime9.Width = rem;
            // Below a window width of 1580 the right margin is Width - 1520. At 1580 that gives
            // 60, the same as the wider case, so the logo does not jump at the threshold.
            if (this.Width < 1580)
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, this.Width - 1520, 0);
            }
            else
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0);
            }           
            getGridLines();
            updateTriggering();
        }
        #endregion

        #region marker set up
        /// <summary>
        /// Sets the marker menu captions from addMarkers, addRefMarker and addTriggerMarker. When
        /// markers or the ref marker are off it sets fillListBoxes so the value columns are
        /// refilled. Turning the ref marker off also sets refLinePositionMustChangeBeauseOfMini.
        /// Both trigger-marker branches end in updateTriggering.
        /// </summary>
        private void getmarkersSetUp()
        {
            if (addMarkers)
            {
                menuMarkers1and2.Header = "Remove Markers 1 and 2"; //in plotter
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
        }
        #endregion 

        #region reset for the change in the number of channels
        /// <summary>
        /// Puts all channels back in the list in reverse order and marks them displayed. Row i
        /// shows channel maxNumberOfChannels - 1 - i, so with 32 channels row 0 shows 31 and row 31
        /// shows 0. j stays 0, so the item count equals maxNumberOfChannels, and fillListBoxes asks
        /// for the boxes to be refilled.
        /// </summary>
        private void resetForThechangeInTheNumberOfChannels()
        {
            updategroupAndSignalWindowsForAChange = true;
            int j = 0;
            for (int i = 0; i < maxNumberOfChannels; i++)
            {
                int row = maxNumberOfChannels - 1 - i;
                inThisPositionIs[i] = row;
                isTheChannelDisplayed[row] = true;
            }
            
            numberOfItemsInTheListBox = maxNumberOfChannels - j;
            fillListBoxes = true;
        }
        #endregion 


        #region add Gridlines
        private void getGridLines()
        {
            if (showStateList == false)
            {
                for (int i = 0; i < 9; i++)
                {
                    mainGrid.Children.Remove(vertical[i]);
                }
                for (int i = 0; i < 9; i++)
                {
                    vertical[i] = new Line();
                    vertical[i].Stroke = Brushes.White;
                    vertical[i].StrokeThickness = 1;
                    vertical[i].SnapsToDevicePixels = true;
                    vertical[i].Y1 = 150;
                    vertical[i].X1 = ((i + 1) * (actualPlotterWidth) / 10) + plotterGridLeftHorizontalAlignmentMargin + 1;
                    vertical[i].Y2 = MSOPlotter.plotterHeight + vertical[i].Y1 + 8;
                    vertical[i].X2 = vertical[i].X1;
                    mainGrid.Children.Add(vertical[i]);
                }
            }
        }
        #endregion 

        /// <summary>
        /// Zooms in only in waveform view. If the vertical lines are not yet added, or the span is
        /// already down to one sample or less, it turns markers 1 and 2 on and rebuilds through
        /// getSetUp instead.
        /// </summary>
        private void zoomPlus_Click(object sender, RoutedEventArgs e)
        {
            if (showStateList == false)
            {
                if (initialVerticalLinesAdded && (memorySpan > 1))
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
        /// Narrows the visible memory window to the pixel range between zoomOrigion and zoomEnd on
        /// the plotter. memoryOffset must be moved using the old memorySpan before the span
        /// shrinks. For example, with plotter width 1000, span 10000, offset 0 and a selection from
        /// 250 to 750, the offset becomes 2500 and the span 5000. If the origin equals the end, the
        /// span becomes 0, and later zoomPlus clicks take the marker branch.
        /// </summary>
        private void expand() 
        {            
          
            double zoomOrigionTemp = zoomEnd;
            if (zoomEnd < zoomOrigion)
            { // this is useful due to clicking somewhere else after zoom minus button is clicked
                zoomEnd = zoomOrigion;
                zoomOrigion = zoomOrigionTemp;
            }
            // A selection edge within 3 pixels of either plotter edge snaps to that edge, so a
            // drag that stops just short of the border still keeps the full end of the range.
            if (zoomOrigion < 3)
            {
                zoomOrigion = 0;
            }
            if (zoomEnd > (MSOPlotter.plotterWidth - 3))
            {
                zoomEnd = MSOPlotter.plotterWidth;
            }
            memoryOffset += (memorySpan) * (zoomOrigion / MSOPlotter.plotterWidth);
            memorySpan *= (zoomEnd - zoomOrigion) / MSOPlotter.plotterWidth;
            // logicZoomFactor is the visible fraction of the whole memory. For example, a span of
            // 5000 in a 20000-sample memory gives 0.25.
            logicZoomFactor = memorySpan *1.0/ memory;            
            getLabels();           
        }        
    }
}
