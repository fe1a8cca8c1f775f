using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Printing;
using System.Windows.Xps.Serialization;
using System.IO;
using System.Windows.Xps;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for MSO.xaml
    /// </summary>
    public partial class MSO : Window
    {

        private void getLabels()
        {
            // Left edge of the view relative to the trigger, in samples: offset 1000 with a
            // pre-trigger fill of 513 gives +487. The fill is the value updateTriggering set on
            // the previous call; it is refreshed at the end of this method.
            int preTriggerPixelWidth = (int)memoryOffset - memoryPreTriggerFill;
            timeOrigin = (int)(memoryOffset);
            timeEnd = (int)(memoryOffset + memorySpan);
            if (!showTime)
            {
                string temp = "Value\n"; temp += "At M1";
                labelClockValueAtT1Heading.Content = temp;
                temp = "Value\n"; temp += "At M2";
                labelClockValueAtT2Heading.Content = temp;

                spanTime = memorySpan;
                // Ten divisions; labelTime1..9 mark the inner grid lines and labelOffsetTime the
                // left edge.
                double timePerDivision = memorySpan / 10;
                labelSpan.Content = "Span=" + String.Format("{0:0}", spanTime) + "      Mem./Div=" + String.Format("{0:0}", timePerDivision);

                // The sign is always shown; zero takes the first section and so shows '+'.
                labelOffsetTime.Content = String.Format("{0:+0#;-0#}", (preTriggerPixelWidth));
                labelTime1.Content = String.Format("{0:+0#;-0#}", (preTriggerPixelWidth + timePerDivision));
                labelTime2.Content = String.Format("{0:+0#;-0#}", (preTriggerPixelWidth + 2 * timePerDivision));
                labelTime3.Content = String.Format("{0:+0#;-0#}", (preTriggerPixelWidth + 3 * timePerDivision));
                labelTime4.Content = String.Format("{0:+0#;-0#}", (preTriggerPixelWidth + 4 * timePerDivision));
                labelTime5.Content = String.Format("{0:+0#;-0#}", (preTriggerPixelWidth + 5 * timePerDivision));
                labelTime6.Content = String.Format("{0:+0#;-0#}", (preTriggerPixelWidth + 6 * timePerDivision));
                labelTime7.Content = String.Format("{0:+0#;-0#}", (preTriggerPixelWidth + 7 * timePerDivision));
                labelTime8.Content = String.Format("{0:+0#;-0#}", (preTriggerPixelWidth + 8 * timePerDivision));
                labelTime9.Content = String.Format("{0:+0#;-0#}", (preTriggerPixelWidth + 9 * timePerDivision));
            }
            else
            {
                string temp = "Value\n"; temp += "At T1";
                labelClockValueAtT1Heading.Content = temp;
                temp = "Value\n"; temp += "At T2";
                labelClockValueAtT2Heading.Content = temp;

                // Sample counts become times by multiplying by clockPeriod. timeOrigin and timeEnd
                // were set as sample indices just above, so they are scaled exactly once per call.
                spanTime = clockPeriod * memorySpan;   
                timeOrigin = (int)(clockPeriod * timeOrigin);
                timeEnd = (int)(clockPeriod * timeEnd);
                double temp3 = clockPeriod * preTriggerPixelWidth;
                unitFactor = 1;
                double timePerDivision = spanTime / 10;
                unit = "nS";
                // Spans above 1000 nS are shown in uS: clockPeriod 10 and span 2000 samples give
                // 20000 nS, shown as 20.00uS with 2uS per division.
                if (spanTime > 1000)
                {
                    unit = "uS"; unitFactor = 1000;
                }
                if (unitFactor == 1)
                {
                    double SpanTime = spanTime / unitFactor;
                    double delay = temp3 / unitFactor;
                   
                    labelSpan.Content= "Span=" + String.Format("{0:0.}", SpanTime) + unit + "      Time/Div=" + 
                        String.Format("{0:0}", timePerDivision) + unit;

                    labelOffsetTime.Content = String.Format("{0:+0.#;-0.#}", (delay)) + unit;
                    labelTime1.Content = String.Format("{0:+0.#;-0.#}", (delay + timePerDivision)) + unit;
                    labelTime2.Content = String.Format("{0:+0.#;-0.#}", (delay + 2 * timePerDivision)) + unit;
                    labelTime3.Content = String.Format("{0:+0.#;-0.#}", (delay + 3 * timePerDivision)) + unit;
                    labelTime4.Content = String.Format("{0:+0.#;-0.#}", (delay + 4 * timePerDivision)) + unit;
                    labelTime5.Content = String.Format("{0:+0.#;-0.#}", (delay + 5 * timePerDivision)) + unit;
                    labelTime6.Content = String.Format("{0:+0.#;-0.#}", (delay + 6 * timePerDivision)) + unit;
                    labelTime7.Content = String.Format("{0:+0.#;-0.#}", (delay + 7 * timePerDivision)) + unit;
                    labelTime8.Content = String.Format("{0:+0.#;-0.#}", (delay + 8 * timePerDivision)) + unit;
                    labelTime9.Content = String.Format("{0:+0.#;-0.#}", (delay + 9 * timePerDivision)) + unit;
                                       
                }
                else
                {
                        // From here on spanTime holds the uS value; in the nS branch it stays in
                        // nS.
                        spanTime=spanTime/unitFactor;
                        timePerDivision = timePerDivision / unitFactor;
                        double delay = temp3 / unitFactor;
                        labelSpan.Content = "Span=" + String.Format("{0:0.00}", spanTime) + unit + "      Time/Div=" +
                                            String.Format("{0:0}", timePerDivision) + unit;

                        labelOffsetTime.Content = String.Format("{0:+0.00#;-0.00#}", (delay)) + unit;
                        labelTime1.Content = String.Format("{0:+0.00#;-0.00#}", (delay + timePerDivision)) + unit; 
                        labelTime2.Content = String.Format("{0:+0.00#;-0.00#}", (delay + 2 * timePerDivision)) + unit;
                        labelTime3.Content = String.Format("{0:+0.00#;-0.00#}", (delay + 3 * timePerDivision)) + unit;
                        labelTime4.Content = String.Format("{0:+0.00#;-0.00#}", (delay + 4 * timePerDivision)) + unit;
                        labelTime5.Content = String.Format("{0:+0.00#;-0.00#}", (delay + 5 * timePerDivision)) + unit;
                        labelTime6.Content = String.Format("{0:+0.00#;-0.00#}", (delay + 6 * timePerDivision)) + unit;
                        labelTime7.Content = String.Format("{0:+0.00#;-0.00#}", (delay + 7 * timePerDivision)) + unit;
                        labelTime8.Content = String.Format("{0:+0.00#;-0.00#}", (delay + 8 * timePerDivision)) + unit;
                        labelTime9.Content = String.Format("{0:+0.00#;-0.00#}", (delay + 9 * timePerDivision)) + unit;
                }
            }
            // Flags and the buffer bar are updated before updateTriggering, which recomputes
            // memoryPreTriggerFill and redraws the trigger line.
            refLineUpdateIsRequired=true;
            updatemarkersInfo = true;
            adjustBufferPosition();
            updateTriggering();
        }

        private void adjustBufferPosition()
        {
            // The buffer bar is the view drawn to scale on a 588 px track starting at x=516.
            // Memory 10000, span 2500 and offset 5000 give width 147 and left margin 810.
            double sliderWidth = 588;
            double width = memorySpan/memory*sliderWidth;
            double highlightBarLeftReferenceCoordinate=516;
            double Margin = highlightBarLeftReferenceCoordinate + memoryOffset / memory * sliderWidth;
            // A 10 px minimum keeps the bar visible at high zoom; the margin cap keeps it on the
            // track.
            if (width < 10) { width = 10; }
            if (Margin > 1135) { Margin = 1135; }
            labelBufferPosition.Width = width;
            labelBufferPosition.Margin = new Thickness(Margin, 53, 0, 0); 
        }

        private void zoomMinus_Click(object sender, RoutedEventArgs e)
        {
            contract();
            
        }

        private void contract()
        {//reversed for the logic analyzer
            // Zooms out about the current centre: moving left by half a span and doubling the span
            // keeps offset + span/2 fixed. Offset 1000 and span 400 become 800 and 800, centre
            // still 1200.
            memoryOffset = memoryOffset - memorySpan / 2;
            if (memoryOffset<0) { memoryOffset = 0; }
            memorySpan = 2 * memorySpan;
            // If the doubled span no longer fits, the whole memory is shown from the start.
            if (memorySpan + memoryOffset > memory)
            {
                memorySpan = memory; memoryOffset = 0;
            }
            // Fraction of the whole memory now in view.
            logicZoomFactor = memorySpan / memory;
            getLabels();
        }

        private void stop_Click(object sender, RoutedEventArgs e)
        {
            logicStop = !logicStop;
            getSetUp();
        }


        private void resetBotton_Click(object sender, RoutedEventArgs e)
        {
            reset();           
            getSetUp();
        }

        private void getListBoxContentsAtT1()
        {
            if (MSOPlotter.clock[(int)MSOmouse.t1Coordinates]) { labelClockValueAtT1.Content = "1"; }
            else { labelClockValueAtT1.Content = "0"; }
            labelClockValueAtT1.Padding = new Thickness(-1,0, 0, 0);
            labelClockValueAtT1.HorizontalContentAlignment = HorizontalAlignment.Center;                    

            // Old rows are dropped before the column is rebuilt from inThisPositionIs.
            while (listBoxValueAtT1.Items.Count > 0) { listBoxValueAtT1.Items.RemoveAt(0); }
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                int sizeOfItem = itemSize[inThisPositionIs[i]];
                ListBoxItem lbItem = new ListBoxItem();
                lbItem.Height = sizeOfItem;
                lbItem.Foreground = Brushes.Lime;
                lbItem.FontSize = 12;
                lbItem.FontFamily = new FontFamily("Arial");
                lbItem.FontWeight = System.Windows.FontWeights.Normal;
                lbItem.Background = rang2;
                lbItem.BorderThickness = new Thickness(0, 1, 0, 0);
                lbItem.BorderBrush = Brushes.Black;
                lbItem.HorizontalContentAlignment = HorizontalAlignment.Center;

                // inThisPositionIs encodes each row: a remainder of maxNumberOfChannels marks a
                // group row whose quotient is the group index; any other remainder is a channel
                // index. With 16 channels, 50 is group 2 and 20 is channel 3.
                if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    int flag = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                    lbItem.Content = MSOPlotter.plotlabels[flag, (int)MSOmouse.t1Coordinates];
                }
                else
                {
                    int flag = 0;
                    if (MSOPlotter.bitValue[inThisPositionIs[i] % (maxNumberOfChannels + 1), (int)MSOmouse.t1Coordinates]) { flag = 1; }
                    lbItem.Content = Convert.ToString(flag);
                }
                listBoxValueAtT1.Items.Add(lbItem);
                // Reapplied on every row so this column's selection matches the other columns once
                // the selected row exists.
                listBoxValueAtT1.SelectedIndex = listBoxSelectionIndex;
            }
        }

        private void getListBoxContentsAtT2()
        {
            if (MSOPlotter.clock[(int)MSOmouse.t2Coordinates]) { labelClockValueAtT2.Content = "1"; }
            else { labelClockValueAtT2.Content = "0"; }
            labelClockValueAtT2.HorizontalContentAlignment = HorizontalAlignment.Center;  
            labelClockValueAtT2.Padding = new Thickness(-1, 0, 0, 0);
      
            while (listBoxValueAtT2.Items.Count > 0) { listBoxValueAtT2.Items.RemoveAt(0); }
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                int sizeOfItem = itemSize[inThisPositionIs[i]];
                ListBoxItem lbItem = new ListBoxItem();
                lbItem.Height = sizeOfItem;
                lbItem.Foreground = Brushes.Lime;
                lbItem.FontSize = 12;
                lbItem.FontFamily = new System.Windows.Media.FontFamily("Arial");
                lbItem.FontWeight = System.Windows.FontWeights.Normal;
                lbItem.Background = rang1;
                lbItem.BorderThickness = new Thickness(0, 1, 0, 0);
                lbItem.BorderBrush = Brushes.Black;
                lbItem.HorizontalContentAlignment = HorizontalAlignment.Center;

                if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    int flag = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                    lbItem.Content = MSOPlotter.plotlabels[flag, (int)MSOmouse.t2Coordinates];
                }
                else
                {
                    int flag = 0;
                    if (MSOPlotter.bitValue[inThisPositionIs[i] % (maxNumberOfChannels + 1), (int)MSOmouse.t2Coordinates]) { flag = 1; }
                    lbItem.Content = Convert.ToString(flag);
                }
                listBoxValueAtT2.Items.Add(lbItem);
                listBoxValueAtT2.SelectedIndex = listBoxSelectionIndex;
            }
        }

        private void getListBoxContentsAtMarkerA()
        {
            int t2Coordinates = (int)MSOmouse.tMarkerACoordinates;
            // A marker at x=0 or at the last pixel counts as off screen; every cell then shows "U"
            // and the data arrays are not indexed.
            if ((t2Coordinates>0)&&(t2Coordinates < actualPlotterWidth - 1)) { refLineIsOffScreen = false; }
            else { refLineIsOffScreen = true; }
            if (refLineIsOffScreen) { labelClockValueAtRef.Content ="U"; }
            else if (MSOPlotter.clock[t2Coordinates]) { labelClockValueAtRef.Content = "1"; }
            else  { labelClockValueAtRef.Content = "0"; }

            labelClockValueAtRef.Padding = new Thickness(-1, 0, 0, 0);
            labelClockValueAtRef.HorizontalContentAlignment = HorizontalAlignment.Center;
        
            while (listBoxValueAtRef.Items.Count > 0) { listBoxValueAtRef.Items.RemoveAt(0); }
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                int sizeOfItem = itemSize[inThisPositionIs[i]];
                ListBoxItem lbItem = new ListBoxItem();
                lbItem.Height = sizeOfItem;
                lbItem.Foreground = Brushes.Lime;
                lbItem.FontSize = 12;
                lbItem.FontFamily = new System.Windows.Media.FontFamily("Arial");
                lbItem.FontWeight = System.Windows.FontWeights.Normal;
                lbItem.Background = rang2;
                lbItem.BorderThickness = new Thickness(0, 1, 0, 0);
                lbItem.BorderBrush = Brushes.Black;
                lbItem.HorizontalContentAlignment = HorizontalAlignment.Center;
                if (refLineIsOffScreen) lbItem.Content = "U";
                else if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    int flag = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                    lbItem.Content = MSOPlotter.plotlabels[flag, t2Coordinates];
                }
                else
                {
                    int flag = 0;
                    if (MSOPlotter.bitValue[inThisPositionIs[i] % (maxNumberOfChannels + 1), t2Coordinates]) { flag = 1; }
                    lbItem.Content = Convert.ToString(flag);
                }
                listBoxValueAtRef.Items.Add(lbItem);
                listBoxValueAtRef.SelectedIndex = listBoxSelectionIndex;
            }
            // The plotter is resized only when the off-screen state flips, since the previous
            // state is stored after the check.
            if (refLineIsOffScreen ^  previousRefLineIsOffScreen)
            {
                getPlotterResizingSetUp();
            }
            previousRefLineIsOffScreen = refLineIsOffScreen;
        }

        private void getListBoxContentsAtTrigger()
        {
            bool[] bitvalueAtTheTrigger = new bool[maxNumberOfChannels];
            for (int i = 0; i < maxNumberOfChannels; i++)
            {
                // Bit i of the captured trigger word is channel i: a value of 5 sets channels 0
                // and 2.
                if (((MSOPlotter.valueOfTheDataAtTheTrigger >>i) % 2) == 1) { bitvalueAtTheTrigger[i] = true; }
                else { bitvalueAtTheTrigger[i] = false; }
            }
 
            labelClockValueAtTrigger.Content = "0"; 
            labelClockValueAtTrigger.HorizontalContentAlignment = HorizontalAlignment.Center;
            labelClockValueAtTrigger.Padding = new Thickness(-1, 0, 0, 0);

            while (listBoxValueAtTrigger.Items.Count > 0) { listBoxValueAtTrigger.Items.RemoveAt(0); }
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                int sizeOfItem = itemSize[inThisPositionIs[i]];
                ListBoxItem lbItem = new ListBoxItem();
                lbItem.Height = sizeOfItem;
                lbItem.Foreground = Brushes.Lime;
                lbItem.FontSize = 12;
                lbItem.FontFamily = new System.Windows.Media.FontFamily("Arial");
                lbItem.FontWeight = System.Windows.FontWeights.Normal;
                lbItem.Background = rang1;
                lbItem.BorderThickness = new Thickness(0, 1, 0, 0);
                lbItem.BorderBrush = Brushes.Black;
                lbItem.HorizontalContentAlignment = HorizontalAlignment.Center;
                if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    // Group rows have no value at the trigger and stay blank.
                    lbItem.Content = "";
                }
                else
                {
                    int flag = 0;
                    if (bitvalueAtTheTrigger[inThisPositionIs[i] % (maxNumberOfChannels + 1)]) { flag = 1; }
                    lbItem.Content = Convert.ToString(flag);
                }
                listBoxValueAtTrigger.Items.Add(lbItem);
                listBoxValueAtTrigger.SelectedIndex = listBoxSelectionIndex;
            }

        }

        private void update(object sender, EventArgs e)
        {
            // Padded to 155 characters; the label is only assigned when the minute text changes,
            // so it is not re-laid out on every tick.
            string temp = string.Format("{0,-155}", DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
            if (previousTime != temp)
            {
                labelTime.Content = temp;
                previousTime = temp;
            }
            if (addGroup[groupIndexToBeAdded])
            {
                addGroupsToTheListBoxes(groupIndexToBeAdded);
            }
            if (removeGroup[groupIndexToBeRemoved])
            {
                findGroupSelectionIndex(groupIndexToBeRemoved);
                removeGroupsFromTheListBoxes(groupIndexToBeRemoved);
            }
            if (addSignal[signalIndexToBeAdded])
            {
                addSignalsToTheListBoxes(signalIndexToBeAdded);
            }
            if (MSOsignal.removeAllSignals)
            {
                for (int i = 0; i < maxNumberOfChannels; i++)
                {
                    signalIndexToBeRemoved = i;
                    removeSignal[i] = true;

                    isTheChannelDisplayed[i] = false;
                    // Only a listed channel is removed; an unlisted one has no row and is skipped.
                    listBoxSelectionIndex = -1;
                    findSignalSelectionIndex(i);
                    if (listBoxSelectionIndex >= 0) removeSignalsFromTheListBoxes(i);
                    else removeSignal[i] = false;
                }
                // Cleared after the loop so remove-all runs once; on that tick the single-signal
                // removal below is skipped.
                MSOsignal.removeAllSignals = false;
            }
            else if (removeSignal[signalIndexToBeRemoved])
            {
                findSignalSelectionIndex(signalIndexToBeRemoved);
                removeSignalsFromTheListBoxes(signalIndexToBeRemoved);
            }                  
            if (addGroupWindow)
            {
                makeGroupWindow();
                addGroupWindow = false;
            }
            if (addSignalWindow)
            {
                makeSignalWindow();
                addSignalWindow = false;
            }
            if (addProtocolWindow)
            {
                makeProtocolWindow();
                addProtocolWindow = false;
            }
            if (fillListBoxes)
            {
                // Cleared before refilling so a refill is done once per request.
                fillListBoxes = false;
                fillSignalNames();
                if (addMarkers&&v1ColumnIsAdded) { getListBoxContentsAtT1(); }
                if (addMarkers && v2ColumnIsAdded) { getListBoxContentsAtT2(); }
                makeAllListBoxSelectionsTheSame();
            }

            // Round-robin over 0..4: each column is rebuilt on every fifth tick (0 T1, 1 T2, 2
            // trigger, 3 marker A, 4 none), spreading the cost of the list rebuilds across ticks.
            whichOneToUpdate++; whichOneToUpdate %= 5;
            if (addMarkers)
            {
                if (v1ColumnIsAdded&&(whichOneToUpdate==0)) { getListBoxContentsAtT1(); }
                if (v2ColumnIsAdded && (whichOneToUpdate == 1)) { getListBoxContentsAtT2(); }               
            }
            if (normal&&(whichOneToUpdate==2)) { getListBoxContentsAtTrigger(); }
            if (addRefMarker && markerRefColumnIsAdded && (whichOneToUpdate == 3)) { getListBoxContentsAtMarkerA(); }
            if (MSOPlotter.triggerIsFound) { labelIsTriggered.Content = " Triggered"; labelIsTriggered.Foreground = Brushes.Lime; }
            else { labelIsTriggered.Content = " Not Triggered"; labelIsTriggered.Foreground = Brushes.Yellow; }
            // getHorizontalDrag zeroes the delta, so each drag step is applied once.
            if (MSOmouse.deltaXPosition != 0) { getHorizontalDrag(); }
            if (MSOmouse.refLineXPosition != previousRefLineXPosition) { getMiniRefLine(); }
            // A drag on the mini memory bar moves the trigger marker, the ref marker, or the
            // buffer bar, in that priority. minimemoryIsMoving is true only for the buffer bar and
            // makes getMiniRefLine skip its update.
            if (bufferLabelMouseMovementdelta != 0)
            {
                minimemoryIsMoving = false;
                if (movingMiniTriggeringLine) { getMiniTriggerLine();}
                else if (movingMiniRefLine) { getMiniRefLine();}
                else { minimemoryIsMoving = true; getBufferSymbol(); }
            }
            getColor();
            if (updategroupAndSignalWindowsForAChange)
            {
                // Close requests are raised only for windows that are currently added.
                if (groupWindowIsAdded) { closeGroupWindow = true; }
                if (signalWindowIsAdded) { closeSignalWindow = true; }
                if (protocolWindowIsAdded) { closeProtocolWindow = true; }
                updategroupAndSignalWindowsForAChange = false;
            }
            if (previousMaxNumberOfPixelsCharactersInThedataFormat != maxNumberOfPixelsCharactersInThedataFormat)
            {
                getPlotterResizingSetUp();
            }
            if (MSOprotocol.refLineIsNeeded)
            {
                MSOprotocol.refLineIsNeeded = false;
                addMarkerLine();
            }
            if (MSOstateList.memoryOffsetIsChanged)
            {
                getLabels();
                MSOstateList.memoryOffsetIsChanged = false;
            }
            if (dataMSOSavingCanBeDoneNow)
            {
                if (!autoSavingMSOInProgress) { resetSavingConditions(); }
                else { autoSaveData(); }               
            }
            if (startSavingMSOData)
            {
                // Progress is (counter+1)/total in percent; counter 2 of 8 gives 37 with integer
                // counters.
                labeDataLengethAutoSave.Content = "     Saving  ............  "+(100*(autSaveDataNumber+1)/autoSaveNumberOfDataSetsToBeSaved)+"%";
            }
        }

        private void resetSavingConditions()
        {
            labeDataLengethAutoSave.Content = " Data Sets ";
            SignalGenerator.dataCounter = 0;
            autSaveDataNumber = 0;
            startSavingMSOData = false;
            autoSavingMSOInProgress = false;
        }

        private void autoSaveData()
        {
            try
            {
                // Names are yyyy_MMdd_hhmmss_fff plus the postfix. hh is a 12-hour clock, and the
                // milliseconds keep sets saved in the same second apart.
                string str = DateTime.Now.ToString("yyyy") + "_" + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd")
                + "_" + DateTime.Now.ToString("hh") + DateTime.Now.ToString("mm")
                + DateTime.Now.ToString("ss") + "_" + DateTime.Now.ToString("fff"); 
                string newfilelst = str+autoSaveFilePostfix;

                int plotterwidth = SignalGenerator.memorySize;

                bool filePostfixIsNotGood = false;
                // The postfix is appended straight to directoryPath, so it must not hold a path
                // separator and directoryPath must end with one.
                if (autoSaveFilePostfix.Contains("\\"))
                {
                    filePostfixIsNotGood = true; resetSavingConditions();
                    MessageBox.Show("Please choose the right saving directory.");
                }

                if (!filePostfixIsNotGood)
                {
                    if (saveText)
                    {
                        string fileName = directoryPath + newfilelst;
                        // Four header lines, then one decimal sample per line.
                        int indexLimit = plotterwidth + 4;
                        string[] array0 = new string[indexLimit];
                        array0[0] = "%Filename:" + newfilelst;
                        array0[1] = "%Sampling Rate = " + Convert.ToString(clockRate) + " Hz";
                        array0[2] = "%Number of Samples = " + Convert.ToString(plotterwidth);
                        array0[3] = "%///// 16 channel data  /////";
                        int temp1 = (65536);
                        for (int i = 4; i < plotterwidth + 4; i++)
                        {
                            int j = i - 4;
                            // Packs four bytes into one 32-bit sample, data3 highest and data2
                            // lowest: data1=0x01, data2=0x02, data3=0x03, data4=0x04 gives
                            // 0x03040102.
                            uint value = (uint)(SignalGenerator.data1[j] * 256 + SignalGenerator.data2[j] + temp1 * (SignalGenerator.data3[j] * 256u + SignalGenerator.data4[j]));
                            array0[i] = (Convert.ToString(value));
                        }
                        System.IO.File.WriteAllLines(fileName, array0);
                    }

                    if (saveBinary)
                    {
                        string fileName = directoryPath + newfilelst;
                        FileStream fs = new FileStream(fileName, System.IO.FileMode.CreateNew);
                        BinaryWriter br = new BinaryWriter(fs);
                        int temp1 = (65536);
                        for (int j = 0; j < plotterwidth; j++)
                        {
                            uint value = (uint)(SignalGenerator.data1[j] * 256 + SignalGenerator.data2[j] + temp1 * (SignalGenerator.data3[j] * 256u + SignalGenerator.data4[j]));
                            br.Write(value);
                        }
                        br.Close();
                        fs.Close();
                    }

                    if (saveMatlab)
                    {
                        // The prefix makes the name start with a letter, as MATLAB requires for a
                        // script name; the file assigns the samples to Data.
                        newfilelst = "D" + newfilelst;
                        string fileName = directoryPath + newfilelst;
                        int indexLimit = plotterwidth + 6;
                        string[] array0 = new string[indexLimit];
                        array0[0] = "%Filename:" + newfilelst;
                        array0[1] = "%Sampling Rate = " + Convert.ToString(clockRate) + " Hz";
                        array0[2] = "%Number of Samples = " + Convert.ToString(plotterwidth);
                        array0[3] = "%/////16 channel  Data /////";
                        array0[4] = "Data=[";
                        int temp1 = (65536);
                        for (int i = 5; i < plotterwidth + 5; i++)
                        {
                            int j = i - 5;
                            uint value = (uint)(SignalGenerator.data1[j] * 256 + SignalGenerator.data2[j] + temp1 * (SignalGenerator.data3[j] * 256u + SignalGenerator.data4[j]));
                            array0[i] = (Convert.ToString(value));
                        }
                        array0[plotterwidth + 5] = "];";
                        System.IO.File.WriteAllLines(fileName, array0);
                    }

                    startSavingMSOData = true;
                    dataMSOSavingCanBeDoneNow = false;
                    // One set is written per ready signal; saving stops after the requested number
                    // of sets.
                    autSaveDataNumber++; if (autSaveDataNumber == autoSaveNumberOfDataSetsToBeSaved) resetSavingConditions();
                }
            }
            catch (Exception ex)
            {
                // Any failure stops auto-saving and reports the message.
                resetSavingConditions();
                MessageBox.Show(ex.Message, Title);
            }
        }

        private void getHorizontalDrag()
        {
            //this method is for the main plotter window
            double change = MSOmouse.deltaXPosition * memorySpan;
            // The offset is measured from its value at the mouse click and clamped to [0, memory -
            // span]. Span 1000 and delta 0.25 move it 250 samples lower.
            double limit = memory - memorySpan;
            memoryOffset = timeOriginAtTheClickOfTheMouseLeftButton - change;
            if (memoryOffset > limit) { memoryOffset = limit; }
            if (memoryOffset < 0) { memoryOffset = 0; }
            MSOmouse.deltaXPosition = 0;
            getLabels();
        }

        private void getBufferSymbol()
        {
            // The bar stands for the whole memory, so its delta is scaled by memory rather than by
            // the span.
            double change = bufferLabelMouseMovementdelta * memory;
            double limit = memory - memorySpan;
            memoryOffset = timeOriginAtTheClickOfTheMouseLeftButton - change;
            if (memoryOffset > limit) { memoryOffset = limit; }
            if (memoryOffset < 0) { memoryOffset = 0; }
            bufferLabelMouseMovementdelta = 0;
            getLabels();
        }

        private void updateTriggering()
        {
            //called from getLabels
            memoryPreTriggerFill = 1+(int)(memory*triggerPositionInTheMemoryNormalized);
            if (!showStateList)
            {
                // Removed before being re-added because a WPF element cannot be a child of the
                // panel twice.
                mainGrid.Children.Remove(triggerLine);
                mainGrid.Children.Remove(labelTrig);
                if (addTriggerMarker)
                {
                    triggerLine.Stroke = Brushes.Yellow;
                    labelTrig.Background = Brushes.Black;
                    labelTrig.Foreground = Brushes.Yellow;
                }
                else
                {
                    // With the trigger marker off, the line is still placed but drawn transparent.
                    triggerLine.Stroke = Brushes.Transparent;
                    labelTrig.Background = Brushes.Transparent;
                    labelTrig.Foreground = Brushes.Transparent;
                }
                triggerLine.StrokeThickness = 1;
                triggerLine.Y1 = 180;
                double x1 = 0;
                // Trigger sample mapped to plotter pixels; if it falls outside the view it is
                // clamped, drawn, then removed, so only an in-view trigger stays shown.
                x1 = (memoryPreTriggerFill - memoryOffset) / memorySpan * actualPlotterWidth;
                bool out_of_range = false;
                if (x1 > this.Width - 160) { x1 = this.Width - 160; out_of_range = true; }
                if (x1 < 1) { x1 = 1; out_of_range = true; }       
                triggerLine.X1 = x1 + plotterGridLeftHorizontalAlignmentMargin;
                triggerLine.Y2 = triggerLine.Y1 + plotterGrid.Height - 24;
                triggerLine.X2 = triggerLine.X1;                
                mainGrid.Children.Add(triggerLine);
                //label
                if (triggerLine.X1 > 1100) { labelTrig.Margin = new Thickness(triggerLine.X1 - 30, 160, 0, 0); }
                else if (triggerLine.X1 > borderScreen.Margin.Left + 34) { labelTrig.Margin = new Thickness(triggerLine.X1 - 15, 160, 0, 0); }
                else { labelTrig.Margin = new Thickness(triggerLine.X1, 160, 0, 0); }
                mainGrid.Children.Add(labelTrig);
                if (out_of_range)
                {
                    mainGrid.Children.Remove(triggerLine);
                    mainGrid.Children.Remove(labelTrig);
                }
            }
        }

        private void getMiniTriggerLine()
        {
            if (!settingsAreRecalled)
            {
                // Position follows the drag from its starting value; at either end it is clamped
                // to [0,1] and the drag delta is zeroed. Recalled settings keep the stored
                // position.
                triggerPositionInTheMemoryNormalized = startingTriggerPositionNormalized - bufferLabelMouseMovementdelta;
                if (triggerPositionInTheMemoryNormalized > 1) { triggerPositionInTheMemoryNormalized = 1; bufferLabelMouseMovementdelta = 0; }
                if (triggerPositionInTheMemoryNormalized < 0) { triggerPositionInTheMemoryNormalized = 0; bufferLabelMouseMovementdelta = 0; }
            }
            double Margin = 0;
            // 591 px track starting at 512: 0.5 places the marker at 807.5.
            Margin = 591 * triggerPositionInTheMemoryNormalized;
            borderMiniTriggerHorzitontalPosition = Margin + 512;
            borderMiniTrigger.Margin = (new Thickness(borderMiniTriggerHorzitontalPosition + 4, 54, 0, 0));
            LabelMiniTrigger.Margin = (new Thickness(borderMiniTriggerHorzitontalPosition - 12, 32, 0, 0));
            getLabels();
        }

        private void getMiniRefLine()
        {
            if (!minimemoryIsMoving)
            {
                if (!settingsAreRecalled)
                {
                    if (MSOmouse.miniRefPositionMustChangeBecauseOfMouse)
                    {
                        // Plotter pixel to memory fraction: offset 2000, span 1000, x=300 on a 600
                        // px plotter and memory 10000 give 0.25.
                        refPositionInTheMemoryNormalized = (memoryOffset + MSOmouse.refLineXPosition * memorySpan / actualPlotterWidth) / memory;
                        MSOmouse.miniRefPositionMustChangeBecauseOfMouse = false;
                        startingRefPositionNormalized = refPositionInTheMemoryNormalized;
                    }
                    else
                    {
                        refLinePositionMustChangeBeauseOfMini = true;
                        refPositionInTheMemoryNormalized = startingRefPositionNormalized - bufferLabelMouseMovementdelta;
                    }
                    if (refPositionInTheMemoryNormalized > 1) { refPositionInTheMemoryNormalized = 1; bufferLabelMouseMovementdelta = 0; }
                    if (refPositionInTheMemoryNormalized < 0) { refPositionInTheMemoryNormalized = 0; bufferLabelMouseMovementdelta = 0; }
                }
                double Margin = 0;
                Margin =591 * refPositionInTheMemoryNormalized;
                borderMiniRefHorzitontalPosition = Margin + 512;
                borderMiniRef.Margin = (new Thickness(borderMiniRefHorzitontalPosition + 4, 54, 0, 0));
                LabelMiniRef.Margin = (new Thickness(borderMiniRefHorzitontalPosition - 12, 32, 0, 0));
                memoryLocationOfRefLine = (int)(memory * refPositionInTheMemoryNormalized);
                // Stored so update() stops calling this until the ref line moves again.
                previousRefLineXPosition = MSOmouse.refLineXPosition;
            }
        }
    }
}
