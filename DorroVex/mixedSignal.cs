/*
 * Turns the buffer view state (memory size, visible span, offset and clock period) into the axis
 * labels, the mini-memory strip, the trigger line and the per-marker readout columns of the
 * mixed-signal window. getLabels does the central recomputation: zooming, dragging the plot,
 * dragging items on the mini strip and state-list offset changes all move memoryOffset or
 * memorySpan and then call it, and it repositions the buffer indicator and the trigger line. The
 * update handler polls flags set by other windows and mouse code, acts on each one, and clears the
 * one-shot ones. Readout list boxes are rebuilt from inThisPositionIs, where a code whose
 * remainder modulo maxNumberOfChannels+1 equals maxNumberOfChannels is a group row and any other
 * code is a channel bit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Documents.Serialization;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq.Expressions;
namespace DorroVex
{
    public partial class mixedSignal : Window
    {

        /// <summary>
        /// Call after any change to memoryOffset, memorySpan or the trigger position. It rewrites
        /// the per-division label, the span label and the ten tick labels, raises the
        /// reference-line and marker refresh flags, moves the buffer indicator and redraws the
        /// trigger line.
        /// </summary>
        private void getLabels()
        {
            // Tick labels are measured from the trigger fill point, so samples before the trigger
            // read negative. For example, offset 100 with pre-trigger fill 300 gives a left edge
            // of -200.
            int labelOffset = (int)memoryOffset - memoryPreTriggerFill;
            timeOrigin = (int)memoryOffset;
            timeEnd = (int)(memoryOffset + memorySpan);
            spanTime = clockPeriod * memorySpan;
            // timeOrigin and timeEnd start as sample indices and are scaled by clockPeriod here.
            timeOrigin = (int)(clockPeriod * timeOrigin);
            timeEnd = (int)(clockPeriod * timeEnd);
            unitFactor = 1;
            // The span is split into ten divisions. For example, a span of 20000 nS gives 2000 per
            // division, which passes the first threshold and shows "2.00uS/Div".
            double timePerDiv = spanTime / 10;
            unit = "nS";
            if (timePerDiv > 1000)
            {
                unit = "uS";
                unitFactor = 1000;
            }
            // This check runs after the previous one, so a value above 1000000 replaces uS with
            // mS.
            if (timePerDiv > 1000000)
            {
                unit = "mS";
                unitFactor = 1000000;
            }
            labelTimeDiv.Content = string.Format("{0:0.00}", timePerDiv / unitFactor) + unit + "/Div";

            // Count mode is used when the clock rate is unknown or time display is off. In that
            // mode every label is a sample count relative to the trigger, with no unit.
            if (clockRateIsNotKnown || !showTime)
            { // show counts
                labelClockValueAtT1Heading.Content = "Value\nAt M1";
                labelClockValueAtT2Heading.Content = "Value\nAt M2";
                spanTime = memorySpan;
                double divTime = memorySpan / 10;
                labelSpan.Content = "Span=" + string.Format("{0:0}", spanTime);

                // The two format sections give positive values a leading "+" and negative values a
                // leading "-". Fractional tick positions are rounded to whole counts.
                labelOffsetTime.Content = string.Format("{0:+0#;-0#}", labelOffset);
                labelTime1.Content = string.Format("{0:+0#;-0#}",labelOffset+divTime);
                labelTime2.Content = string.Format("{0:+0#;-0#}",labelOffset+2*divTime);
                labelTime3.Content = string.Format("{0:+0#;-0#}", labelOffset + 3 * divTime);
                labelTime4.Content = string.Format("{0:+0#;-0#}", labelOffset + 4 * divTime);
                labelTime5.Content = string.Format("{0:+0#;-0#}", labelOffset + 5 * divTime);
                labelTime6.Content = string.Format("{0:+0#;-0#}", labelOffset + 6 * divTime);
                labelTime7.Content = string.Format("{0:+0#;-0#}", labelOffset + 7 * divTime);
                labelTime8.Content = string.Format("{0:+0#;-0#}", labelOffset + 8 * divTime);
                labelTime9.Content = string.Format("{0:+0#;-0#}", labelOffset + 9 * divTime);
                     
            }
            else
            { // show time
                labelClockValueAtT1Heading.Content = "Value\nAt T1";
                labelClockValueAtT2Heading.Content = "Value\nAt T2";
                spanTime = clockPeriod * memorySpan;
                timeOrigin = (int)(clockPeriod * timeOrigin);
                timeEnd = (int)(clockPeriod * timeEnd);
                // The trigger-relative offset is converted to time using the same clock period as
                // the span.
                double offsetTime = clockPeriod * labelOffset;
                unitFactor = 1;
                double divTime = spanTime / 10;
                unit = "nS";
                // In this branch the unit is chosen from the whole span, while the per-division
                // label picked its unit from span/10. A 5000 nS span therefore gets uS tick labels
                // while the /Div label stays in nS.
                if (spanTime > 1000)
                {
                    unit = "uS";
                    unitFactor = 1000;
                }
                if (spanTime > 1000000)
                {
                    unit = "mS";
                    unitFactor = 1000000;
                }
                if (unitFactor == 1)
                { // units in nS
                    // unitFactor is 1 here, so divTime needs no scaling and the labels carry at
                    // most one decimal.
                    double offsetInUnits = offsetTime / unitFactor;
                    labelSpan.Content = "Span=" + string.Format("{0:0.}", spanTime) + unit;
                    labelOffsetTime.Content = string.Format("{0:+0.#;-0.#}", offsetInUnits) + unit;
                    labelTime1.Content = string.Format("{0:+0.#;-0.#}", offsetInUnits+divTime) + unit;
                    labelTime2.Content = string.Format("{0:+0.#;-0.#}", offsetInUnits+2*divTime) + unit;
                    labelTime3.Content = string.Format("{0:+0.#;-0.#}", offsetInUnits+3*divTime) + unit;
                    labelTime4.Content = string.Format("{0:+0.#;-0.#}", offsetInUnits+4*divTime) + unit;
                    labelTime5.Content = string.Format("{0:+0.#;-0.#}", offsetInUnits+5*divTime) + unit;
                    labelTime6.Content = string.Format("{0:+0.#;-0.#}", offsetInUnits+6*divTime) + unit;
                    labelTime7.Content = string.Format("{0:+0.#;-0.#}", offsetInUnits+7*divTime) + unit;
                    labelTime8.Content = string.Format("{0:+0.#;-0.#}", offsetInUnits+8*divTime) + unit;
                    labelTime9.Content = string.Format("{0:+0.#;-0.#}", offsetInUnits+9*divTime) + unit;
                }
                else
                { // units not in nS
                    // The span, the division and the offset are all divided by the same factor so
                    // that each tick (offset + k·div) stays in one unit. For example, a 20000 nS
                    // span with offset -4000 nS gives "Span=20.00uS" and ticks -4.00uS, -2.00uS,
                    // +0.00uS and so on.
                    spanTime = spanTime / unitFactor;
                    divTime = divTime / unitFactor;
                    double offsetInUnits = offsetTime / unitFactor;
                    labelSpan.Content = "Span=" + string.Format("{0:0.00}", spanTime) + unit;
                    labelOffsetTime.Content = string.Format("{0:+0.00#;-0.00#}", offsetInUnits) + unit;
                    labelTime1.Content = string.Format("{0:+0.00#;-0.00#}", offsetInUnits + divTime) + unit;
                    labelTime2.Content = string.Format("{0:+0.00#;-0.00#}", offsetInUnits + 2 * divTime) + unit;
                    labelTime3.Content = string.Format("{0:+0.00#;-0.00#}", offsetInUnits + 3 * divTime) + unit;
                    labelTime4.Content = string.Format("{0:+0.00#;-0.00#}", offsetInUnits + 4 * divTime) + unit;
                    labelTime5.Content = string.Format("{0:+0.00#;-0.00#}", offsetInUnits + 5 * divTime) + unit;
                    labelTime6.Content = string.Format("{0:+0.00#;-0.00#}", offsetInUnits + 6 * divTime) + unit;
                    labelTime7.Content = string.Format("{0:+0.00#;-0.00#}", offsetInUnits + 7 * divTime) + unit;
                    labelTime8.Content = string.Format("{0:+0.00#;-0.00#}", offsetInUnits + 8 * divTime) + unit;
                    labelTime9.Content = string.Format("{0:+0.00#;-0.00#}", offsetInUnits + 9 * divTime) + unit;                    
                }
            }
            
            refLineUpdateIsRequired = true;
            updatemarkersInfo = true;
            // updateTriggering recomputes memoryPreTriggerFill after labelOffset has already been
            // taken. A change of trigger position therefore shows in the tick labels on the next
            // getLabels call.
            adjustBufferPosition();
            updateTriggering();
        }

        /// <summary>
        /// Maps the visible window onto the 588-pixel mini-memory strip, which starts at margin
        /// 391. Its width is the visible share of memory and its left edge is the offset's share.
        /// For example, offset 5000 in a 10000-sample memory places the indicator at 391 + 294 =
        /// 685.
        /// </summary>
        private void adjustBufferPosition()
        {
    	    double plotterWidthInPixels = 588;
    	    double miniWidth = memorySpan / memory * plotterWidthInPixels;
            double MinimemoryMargin = 391;
            double miniPosition = MinimemoryMargin + memoryOffset / memory * plotterWidthInPixels;
            // Keeps the indicator at least 10 pixels wide so it stays visible and draggable at
            // deep zoom.
            if (miniWidth < 10) miniWidth = 10;
	        // Clamps the left edge so the indicator never starts less than 9 pixels before the
	        // strip's right end.
	        if (miniPosition > plotterWidthInPixels+MinimemoryMargin-9) miniPosition = plotterWidthInPixels+MinimemoryMargin-9;
            labelBufferPosition.Width = miniWidth;
            labelBufferPosition.Margin = new Thickness(miniPosition, 54, 0, 0);

        }

        

        private void zoomMinus_Click(object sender, RoutedEventArgs e)
        {
            contract();
        }
        /// <summary>
        /// Zooms out by doubling the span about the same centre. The offset first moves left by
        /// half the old span. For example, offset 4000 with span 2000 becomes offset 3000 with span
        /// 4000, still centred on 5000.
        /// </summary>
        private void contract()
        {
            memoryOffset -= memorySpan / 2;
            if (memoryOffset < 0) memoryOffset = 0;
            memorySpan = 2 * memorySpan;
            // If the doubled window would run past the end of memory, the whole memory is shown
            // instead of shifting the window left. For example, offset 0 with span 6000 in memory
            // 10000 gives the full 0–10000 view.
            if (memorySpan + memoryOffset > memory)
            {
                memorySpan = memory;
                memoryOffset = 0;
            }
            // The zoom factor is the visible fraction of memory, such as 4000/10000 = 0.4.
            logicZoomFactor = memorySpan * 1.0 / memory;
            getLabels();
        }
        
       
        private void stop_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the run/stop state, and getSetUp applies it.
            logicStop = !logicStop;
            getSetUp();
        }

        private void resetBotton_Click(object sender, RoutedEventArgs e)
        {
            reset();
            getSetUp();
        }

        /// <summary>
        /// Rebuilds the T1 readout column at the pixel column given by t1Coordinates. Each row
        /// takes its height from itemSize for the same item code, so the rows line up with the
        /// channel-name list.
        /// </summary>
        private void getListBoxContentsAtT1()
        {
            if (mixedSignalPlotter.clock[(int)mixedSignalMouse.t1Coordinates])
            {
                labelClockValueAtT1.Content = "1";
            }
            else
            {
                labelClockValueAtT1.Content = "0";
            }
            labelClockValueAtT1.Padding = new Thickness(-1, 0, 0, 0);
            labelClockValueAtT1.HorizontalContentAlignment = HorizontalAlignment.Center;
            // Empties the list by repeatedly removing the first item before the rows are rebuilt.
            while (listBoxValueAtT1.Items.Count > 0) { listBoxValueAtT1.Items.RemoveAt(0); }
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                int li = itemSize[inThisPositionIs[i]];
                ListBoxItem si = new ListBoxItem();
                si.Height = (double)li;
                si.Foreground = Brushes.Lime;
                si.FontSize = 12;
                si.FontFamily = new System.Windows.Media.FontFamily("Arial");
                si.FontWeight = FontWeights.Normal;
                si.Background = rang2;
                si.BorderThickness = new Thickness(0, 1, 0, 0);
                si.BorderBrush = Brushes.Black;
                si.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                // Group rows show the group's formatted label, and channel rows show 0 or 1. For
                // example, with 16 channels the stride is 17: code 33 gives 33 % 17 = 16, a group
                // row for group 33 / 17 = 1, while code 20 is bit 3.
                if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels) 
                {
                    int j = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                    si.Content = mixedSignalPlotter.plotlabels[j,(int)mixedSignalMouse.t1Coordinates];
                }
                else
                {
                    int bitValue = 0;
                    if (mixedSignalPlotter.bitValue[inThisPositionIs[i] % (maxNumberOfChannels + 1), (int)mixedSignalMouse.t1Coordinates]) bitValue = 1;
                    si.Content = Convert.ToString(bitValue);
                }
                listBoxValueAtT1.Items.Add(si);
                // The shared selection index is reapplied so the same row is highlighted as in the
                // other columns.
                listBoxValueAtT1.SelectedIndex = listBoxSelectionIndex;
            }

        }

        
        /// <summary>
        /// Works the same way as the T1 column but reads at t2Coordinates and uses the rang1
        /// background.
        /// </summary>
        private void getListBoxContentsAtT2()
        {
            if (mixedSignalPlotter.clock[(int)mixedSignalMouse.t2Coordinates])
            {
                labelClockValueAtT2.Content = "1";
            }
            else
            {
                labelClockValueAtT2.Content = "0";
            }
            labelClockValueAtT2.HorizontalContentAlignment = HorizontalAlignment.Center;
            labelClockValueAtT2.Padding = new Thickness(-1, 0, 0, 0); 
            while (listBoxValueAtT2.Items.Count > 0) { listBoxValueAtT2.Items.RemoveAt(0); }
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                int li = itemSize[inThisPositionIs[i]];
                ListBoxItem si = new ListBoxItem();
                si.Height = (double)li;
                si.Foreground = Brushes.Lime;
                si.FontSize = 12;
                si.FontFamily = new System.Windows.Media.FontFamily("Arial");
                si.FontWeight = FontWeights.Normal;
                si.Background = rang1;
                si.BorderThickness = new Thickness(0, 1, 0, 0);
                si.BorderBrush = Brushes.Black;
                si.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels) 
                {
                    int j = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                    si.Content = mixedSignalPlotter.plotlabels[j,(int)mixedSignalMouse.t2Coordinates];
                }
                else
                {
                    int bitValue = 0;
                    if (mixedSignalPlotter.bitValue[inThisPositionIs[i] % (maxNumberOfChannels + 1), (int)mixedSignalMouse.t2Coordinates]) bitValue = 1;
                    si.Content = Convert.ToString(bitValue);
                }
                listBoxValueAtT2.Items.Add(si);
                listBoxValueAtT2.SelectedIndex = listBoxSelectionIndex;
            }
        }
  
        private void getListBoxContentsAtMarkerA()
        {
            
            // The marker's pixel column must lie strictly inside 0 to newPlotterWidth-1. Otherwise
            // the clock label and every row show "U", and the plotter arrays are not indexed.
            int x = (int)mixedSignalMouse.tMarkerACoordinates;
            if (x >0 && x <newPlotterWidth-1) 
                refLineIsOffScreen = false;
            else refLineIsOffScreen = true;
            if (refLineIsOffScreen)
                labelClockValueAtRef.Content = "U";
            else if (mixedSignalPlotter.clock[x])
            {
                labelClockValueAtRef.Content = "1";
            }
            else
            {
                labelClockValueAtRef.Content = "0";
            }
            labelClockValueAtRef.Padding = new Thickness(-1, 0, 0, 0);
            labelClockValueAtRef.HorizontalContentAlignment = HorizontalAlignment.Center;
            while (listBoxValueAtRef.Items.Count > 0) { listBoxValueAtRef.Items.RemoveAt(0); }
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                int li = itemSize[inThisPositionIs[i]];
                ListBoxItem si = new ListBoxItem();
                si.Height = (double)li;
                si.Foreground = Brushes.Lime;
                si.FontSize = 12;
                si.FontFamily = new System.Windows.Media.FontFamily("Arial");
                si.FontWeight = FontWeights.Normal;
                si.Background = rang2;
                si.BorderThickness = new Thickness(0, 1, 0, 0);
                si.BorderBrush = Brushes.Black;
                si.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                if (refLineIsOffScreen)
                {
                    si.Content = "U";                    
                }
                else if (inThisPositionIs[i] % (maxNumberOfChannels+1) == maxNumberOfChannels) 
                {
                    int j = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                    si.Content = mixedSignalPlotter.plotlabels[j,x];
                }
                else
                {
                    int bitValue = 0;
                    if (mixedSignalPlotter.bitValue[inThisPositionIs[i] % (maxNumberOfChannels + 1), x]) bitValue = 1;
                    si.Content = Convert.ToString(bitValue);
                }
                listBoxValueAtRef.Items.Add(si);
                listBoxValueAtRef.SelectedIndex = listBoxSelectionIndex;
            }
            // Layout is recomputed only when the off-screen state flips, detected with XOR against
            // the previous call. The new state is stored afterwards for the next comparison.
            if (refLineIsOffScreen ^ previousRefLineIsOffScreen) getPlotterResizingSetUp();


            previousRefLineIsOffScreen = refLineIsOffScreen; 
        }

        /// <summary>
        /// Builds the trigger column from the captured trigger word rather than from plotter
        /// columns. The clock label is always "0", and group rows are left blank.
        /// </summary>
        private void getListBoxContentsAtTrigger()
        {
            bool[] bitValueUpper = new bool[maxNumberOfChannels];
            // Bit i of the trigger word becomes channel i. For example, a value of 5 sets channels
            // 0 and 2 to 1 and all others to 0.
            for (int i = 0; i < maxNumberOfChannels; i++) { if (((mixedSignalPlotter.valueOfTheDataAtTheTrigger >> i) % 2) == 1) bitValueUpper[i] = true; else bitValueUpper[i] = false; }
            labelClockValueAtTrigger.Content = "0";
            labelClockValueAtTrigger.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            labelClockValueAtTrigger.Padding = new Thickness(-1, 0, 0, 0);
            while (listBoxValueAtTrigger.Items.Count > 0) { listBoxValueAtTrigger.Items.RemoveAt(0); }
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                int li = itemSize[inThisPositionIs[i]];
                ListBoxItem si = new ListBoxItem();
                si.Height = (double)li;
                si.Foreground = Brushes.Lime;
                si.FontSize = 12;
                si.FontFamily = new System.Windows.Media.FontFamily("Arial");
                si.FontWeight = FontWeights.Normal;
                si.Background = rang1; 
                si.BorderThickness = new Thickness(0, 1, 0, 0);
                si.BorderBrush = Brushes.Black;
                si.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels) 
                { 
                    si.Content = "";                    
                }
                else
                {
                    int bitValue = 0;
                    if (bitValueUpper[inThisPositionIs[i] % (maxNumberOfChannels + 1)]) bitValue = 1;
                    si.Content = Convert.ToString(bitValue);
                }
                listBoxValueAtTrigger.Items.Add(si);
                listBoxValueAtTrigger.SelectedIndex = listBoxSelectionIndex;
            }
        }
        /// <summary>
        /// Polling handler that acts on flags set by the other windows and by mouse code, then
        /// refreshes the readouts, the trigger status and the colours. Most flags are one-shot and
        /// are cleared once handled.
        /// </summary>
        private void update(object sender, EventArgs e)
        {
            string currentTime = string.Format("{0,-155}", @DateTime.Now.ToString(@"'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
            // The clock label is written only when the formatted text differs from the last value
            // written.
            if (previousTime != currentTime)
            {
                labelTime.Content = currentTime;
                previousTime = currentTime;
            }
            // The add and remove requests are arrays indexed by the pending group or signal index,
            // so only that one pending index is checked on each call.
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
            // Removing all signals marks and removes every listed channel in turn (an unlisted one
            // has no row and is skipped), and the one-shot flag is cleared afterwards. Otherwise
            // only the single pending index is removed.
            if (mixedSignalSignalWindow.removeAllSignals)
            {
                for (int i = 0; i < maxNumberOfChannels; i++)
                {
                    signalIndexToBeRemoved = i;
                    removeSignal[signalIndexToBeRemoved] = true;
                    isTheChannelDisplayed[signalIndexToBeRemoved] = false;
                    listBoxSelectionIndex = -1;
                    findSignalSelectionIndex(signalIndexToBeRemoved);
                    if (listBoxSelectionIndex >= 0) removeSignalsFromTheListBoxes(signalIndexToBeRemoved);
                    else removeSignal[signalIndexToBeRemoved] = false;
                }
                mixedSignalSignalWindow.removeAllSignals = false;
            }
            else
            {
                if (removeSignal[signalIndexToBeRemoved])
                {
                    findSignalSelectionIndex(signalIndexToBeRemoved);
                    removeSignalsFromTheListBoxes(signalIndexToBeRemoved);
                }
            }
            // Each window request is handled once and then cleared.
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
            // While any group, signal or protocol window is open, the clock-rate boxes are locked.
            if (groupWindowIsAdded || signalWindowIsAdded || protocolWindowIsAdded)
            {
                textBoxClockrate.IsEnabled = false;
                textBoxExternalClockrate.IsEnabled = false;
            }
            else
            {
                textBoxClockrate.IsEnabled = true;
                textBoxExternalClockrate.IsEnabled = true;
            }
            // A one-shot full refresh of the names and both marker columns, followed by re-syncing
            // the selection across all list boxes.
            if (fillListBoxes)
            {
                fillListBoxes = false;
                fillSignalNames();
                if (addMarkers && v1ColumnIsAdded) getListBoxContentsAtT1();
                if (addMarkers && v2ColumnIsAdded) getListBoxContentsAtT2();
                makeAllListBoxSelectionsTheSame();
            }
            // The counter cycles 0 to 4. Value 0 rebuilds T1, 1 rebuilds T2, 2 rebuilds the
            // trigger column, 3 rebuilds marker A, and 4 rebuilds nothing. Each column is
            // therefore rebuilt at most once every five calls, spreading the work out.
            whichOneToUpdate = ++whichOneToUpdate % 5;
            if (addMarkers)
            {
                if (v1ColumnIsAdded && whichOneToUpdate == 0) getListBoxContentsAtT1();
                if (v2ColumnIsAdded && whichOneToUpdate == 1) getListBoxContentsAtT2();
            }
        
            if (normal && whichOneToUpdate == 2) getListBoxContentsAtTrigger();
         

            if (addRefMarker && markerRefColumnIsAdded && whichOneToUpdate == 3) { getListBoxContentsAtMarkerA(); }
            if (mixedSignalPlotter.triggerIsFound)
            {
                labelIsTriggered.Content = " Triggered";
                labelIsTriggered.Foreground = Brushes.Lime;
            }
            else
            {
                labelIsTriggered.Content = " Not Triggered";
                labelIsTriggered.Foreground = Brushes.Yellow;
            }
            // A nonzero drag delta from the plotter's mouse code pans the view.
            if (mixedSignalMouse.deltaXPosition != 0)
            {
                getHorizontalDrag();
            }
            // The reference-line position in the mini strip follows whenever the main reference
            // line has moved since it was last recorded.
            if (mixedSignalMouse.refLineXPosition != previousRefLineXPosition) getMiniRefLine();
            // A drag on the mini strip moves the trigger line, the reference line or the buffer
            // indicator, in that priority.
            if (bufferLabelMouseMovementdelta != 0)
            {
                // minimemoryIsMoving is cleared first because getMiniRefLine does nothing while it
                // is set. It is set again only for buffer-indicator drags.
                minimemoryIsMoving = false;// preparing for the first time it will be set to true
                if (movingMiniTriggeringLine) getMiniTriggerLine();
                else if (movingMiniRefLine) getMiniRefLine();
                else
                {
                    minimemoryIsMoving = true;
                    getBufferSymbol();
                }
            }
            getColor();
            // A configuration change asks every open auxiliary window to close through its own
            // flag.
            if (updategroupAndSignalWindowsForAChange)
            {
                if (groupWindowIsAdded) closeGroupWindow = true;
                if (signalWindowIsAdded) closeSignalWindow = true;
                if (protocolWindowIsAdded) closeProtocolWindow = true;
                updategroupAndSignalWindowsForAChange = false;
            }
            // When the widest data-format label changes, the plotter is resized.
            if (previousMaxNumberOfPixelsCharactersInThedataFormat != maxNumberOfPixelsCharactersInThedataFormat)
                getPlotterResizingSetUp();
            if (mixedSignalProtocol.refLineIsNeeded)
            {
                mixedSignalProtocol.refLineIsNeeded = false;
                addMarkerLine();
            }
            // The state list moved the offset, so the labels are recomputed and the flag is
            // cleared.
            if (mixedSignalStateList.memoryOffsetIsChanged) { getLabels(); mixedSignalStateList.memoryOffsetIsChanged = false; }
        }
        /// <summary>
        /// Pans the main plot. The drag delta is a fraction of the screen width, so it is scaled by
        /// the visible span. The result is anchored to the offset at the mouse-down, so repeated
        /// calls never accumulate. For example, a click offset of 3000, span 2000 and delta 0.25
        /// give an offset of 2500.
        /// </summary>
        private void getHorizontalDrag()
        {

            double offset = mixedSignalMouse.deltaXPosition * memorySpan;
            double limit = memory - memorySpan;
            memoryOffset = timeOriginAtTheClickOfTheMouseLeftButton - offset;
            // The offset is clamped to between 0 and memory - span. The lower clamp runs last, so
            // it wins if the span exceeds memory.
            if (memoryOffset > limit) memoryOffset = limit;
            if (memoryOffset < 0) memoryOffset = 0;
            // Zeroing the delta stops update from calling this again until the mouse moves.
            mixedSignalMouse.deltaXPosition = 0;
            getLabels();
        }
        /// <summary>
        /// The mini strip represents the whole buffer, so the delta is scaled by memory rather than
        /// by the span. A delta of 0.1 in a 10000-sample memory moves the offset by 1000 samples.
        /// </summary>
        private void getBufferSymbol()
        {
            double offset = bufferLabelMouseMovementdelta * memory;
            double limit = memory - memorySpan;
            memoryOffset = timeOriginAtTheClickOfTheMouseLeftButton - offset;
            if (memoryOffset > limit) memoryOffset = limit;
            if (memoryOffset < 0) memoryOffset = 0;
            bufferLabelMouseMovementdelta = 0;
            getLabels();
        }
        private void updateTriggering()
        {
            // The trigger's sample position is 1 plus the normalized position times memory. For
            // example, 0.5 of 10000 gives 5001.
            memoryPreTriggerFill = 1 + (int)(memory * triggerPositionInTheMemoryNormalized);
            if (!showStateList)
            {
                // The line and its label are removed before being added again, because WPF rejects
                // adding an element that is already a child.
                mainGrid.Children.Remove(triggerLine);
                mainGrid.Children.Remove(labelTrig);
                // With the trigger marker disabled, the line is still placed but drawn
                // transparent.
                if (addTriggerMarker)
                {
                    triggerLine.Stroke = Brushes.Yellow;
                    labelTrig.Background = Brushes.Black;
                    labelTrig.Foreground = Brushes.Yellow;
                }
                else
                {
                    triggerLine.Stroke = Brushes.Transparent;
                    labelTrig.Background = Brushes.Transparent;
                    labelTrig.Foreground = Brushes.Transparent;
                }

                triggerLine.StrokeThickness = 1;
                triggerLine.Y1 = 180;
                double x = 0;
                // Converts the trigger sample to a plot pixel. For example, fill 5001, offset
                // 4000, span 2000 and a 1000-pixel plot give x = 500.5.
                x = (memoryPreTriggerFill - memoryOffset) / memorySpan * newPlotterWidth;
                bool fillIsOut = false;
                // A trigger outside the visible window is clamped to the plot edge and flagged.
                // The line and label are then removed again below, which hides them.
                if (x > 1015) { x = 1015; fillIsOut = true; }
                if (x < 1) { x = 1; fillIsOut = true; }
                triggerLine.X1 = x+plotterGridLeftHorizontalAlignmentMargin;
                triggerLine.Y2 = triggerLine.Y1 + 460;
                triggerLine.X2 = triggerLine.X1;
                mainGrid.Children.Add(triggerLine);
                // The label shifts further left near the right edge and stays flush at the left
                // edge, so it stays over the line.
                if (triggerLine.X1 > 1100) labelTrig.Margin = new Thickness(triggerLine.X1 - 30, 160, 0, 0);
                else
                if (triggerLine.X1 > borderScreen.Margin.Left + 34) labelTrig.Margin = new Thickness(triggerLine.X1 - 15, 160, 0, 0);
                else labelTrig.Margin = new Thickness(triggerLine.X1, 160, 0, 0);
                mainGrid.Children.Add(labelTrig);
                if (fillIsOut)
                {
                    mainGrid.Children.Remove(triggerLine);
                    mainGrid.Children.Remove(labelTrig);
                }
            }
        }
        /// <summary>
        /// Moves the trigger marker on the mini strip. The new position is the start position minus
        /// the drag delta, clamped to the range 0 to 1, and the delta is zeroed at either bound.
        /// While settings are being recalled, the stored position is drawn unchanged.
        /// </summary>
        private void getMiniTriggerLine()
        {
            if (!settingsAreRecalled)
            {
                triggerPositionInTheMemoryNormalized = startingTriggerPositionNormalized - bufferLabelMouseMovementdelta;
                if (triggerPositionInTheMemoryNormalized > 1.0) { triggerPositionInTheMemoryNormalized = 1.0; bufferLabelMouseMovementdelta = 0; }
                if (triggerPositionInTheMemoryNormalized < 0.0) { triggerPositionInTheMemoryNormalized = 0.0; bufferLabelMouseMovementdelta = 0; }
            }
            double x = 0;
            // The 591-pixel strip starts at 389. For example, a position of 0.5 places the marker
            // at 684.5.
            x = 591 * triggerPositionInTheMemoryNormalized;
            borderMiniTriggerHorzitontalPosition = x + 389;
            borderMiniTrigger.Margin = new Thickness(borderMiniTriggerHorzitontalPosition + 4, 54, 0, 0);
            LabelMiniTrigger.Margin = new Thickness(borderMiniTriggerHorzitontalPosition - 12, 32, 0, 0);
            // Calling getLabels lets updateTriggering move the main trigger line to the new
            // position.
            getLabels();
        }
        /// <summary>
        /// Places the reference marker on the mini strip. It does nothing while the buffer
        /// indicator is being dragged.
        /// </summary>
        private void getMiniRefLine()
        {
            if (!minimemoryIsMoving)
            {
                if (!settingsAreRecalled)
                {
                    if (mixedSignalMouse.miniRefPositionMustChangeBecauseOfMouse == true)
                    {
                        // A mouse move on the main plot converts the pixel to a fraction of
                        // memory. For example, offset 2000, pixel 500, span 2000 and width 1000
                        // give (2000 + 1000) / 10000 = 0.3. That fraction becomes the start point
                        // for later strip drags.
                        refPositionInTheMemoryNormalized = (memoryOffset+mixedSignalMouse.refLineXPosition* memorySpan/newPlotterWidth)/memory;
                        mixedSignalMouse.miniRefPositionMustChangeBecauseOfMouse = false;
                        startingRefPositionNormalized = refPositionInTheMemoryNormalized;
                    }
                    else
                    {
                        // A drag on the strip moves the position relative to the start point and
                        // flags the main reference line to follow.
                        refLinePositionMustChangeBeauseOfMini = true;
                        refPositionInTheMemoryNormalized = startingRefPositionNormalized - bufferLabelMouseMovementdelta;
                    }
                    if (refPositionInTheMemoryNormalized > 1.0) { refPositionInTheMemoryNormalized = 1.0; bufferLabelMouseMovementdelta = 0; }
                    if (refPositionInTheMemoryNormalized < 0.0) { refPositionInTheMemoryNormalized = 0.0; bufferLabelMouseMovementdelta = 0; }
                }
                double x = 0;
                x = 591 * refPositionInTheMemoryNormalized;
                borderMiniRefHorzitontalPosition = x + 389;
                borderMiniRef.Margin = new Thickness(borderMiniRefHorzitontalPosition + 4, 54, 0, 0);
                LabelMiniRef.Margin = new Thickness(borderMiniRefHorzitontalPosition - 12, 32, 0, 0);
                // Keeps the reference line's sample index in step, such as 0.3 of 10000 = 3000.
                // The plotter position is recorded so update stops calling this until the line
                // moves again.
                memoryLocationOfRefLine = (int)(memory * refPositionInTheMemoryNormalized);
                previousRefLineXPosition = mixedSignalMouse.refLineXPosition;
            }
        }
        /// <summary>
        /// While the palette is open, the picked colour is copied on every update, either to the
        /// clock when nothing is selected or to the selected row. The palette's close flag removes
        /// it and ends the copying.
        /// </summary>
        private void getColor()
        {
            if (ColorPicker.closeColorPallet)
            {
                mainGrid.Children.Remove(c);
                colorIsDone = true;
                ColorPicker.closeColorPallet = false;
            }
            int i, j, k;
            if (!colorIsDone)
            {
                if (listBoxSelectionIndex == -1)
                {
                    redColorClock = c.SelectedColor.R;
                    greenColorClock = c.SelectedColor.G;
                    blueColorClock = c.SelectedColor.B;
                }
                else
                {
                    redC[inThisPositionIs[listBoxSelectionIndex]] = c.SelectedColor.R;
                    greenC[inThisPositionIs[listBoxSelectionIndex]] = c.SelectedColor.G;
                    blueC[inThisPositionIs[listBoxSelectionIndex]] = c.SelectedColor.B;
                    redColor[inThisPositionIs[listBoxSelectionIndex]] = c.SelectedColor.R;
                    greenColor[inThisPositionIs[listBoxSelectionIndex]] = c.SelectedColor.G;
                    blueColor[inThisPositionIs[listBoxSelectionIndex]] = c.SelectedColor.B;
                    // A selected group header also recolours its members, but only when the next
                    // row is a member row. That is a code above maxNumberOfChannels that is not
                    // itself a group header.
                    if ((inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels) && listBoxSelectionIndex < numberOfItemsInTheListBox - 1)
                    {
                        i = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);                        
                        if (!((inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels) && (inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)))
                        { }
                        else
                        {
                            // The members are taken to be the numberOfelementsInTheGroup[i] rows
                            // that directly follow the header.
                            for (j = 1; j < 1 + numberOfelementsInTheGroup[i]; j++)
                            {
                                k = inThisPositionIs[listBoxSelectionIndex + j];

                                redC[k] = c.SelectedColor.R;
                                greenC[k] = c.SelectedColor.G;
                                blueC[k] = c.SelectedColor.B;
                                redColor[k] = c.SelectedColor.R;
                                greenColor[k] = c.SelectedColor.G;
                                blueColor[k] = c.SelectedColor.B;
                            }
                        }
                    }
                }

                // Pushes the new colours to the plotter on every call while the palette is open.
                getTheListForThePlotter();
            }

        }
        private void getNewZoom()
        {
            // Recomputes the visible fraction and the labels after the span has been set
            // elsewhere.
            logicZoomFactor = memorySpan * 1.0 / memory;
            getLabels();
        }

        private void menuColor_Click(object sender, RoutedEventArgs e)
        {
            // Opens the palette only if none is open. It is removed before being added so it is
            // never parented twice, and it is positioned from the last mouse Y.
            if (colorIsDone)
            {
                isColorHighLightDone = false;
                mainGrid.Children.Remove(c);
                mainGrid.Children.Add(c);
                c.Margin = new Thickness(-520, mousePositionY-300, 0, 0);
                colorIsDone = false;
            }
        }

        private void menuRename_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only plain channel rows (codes up to maxNumberOfChannels) and group headers can
                // be renamed, not group member rows. A selection index of -1 throws inside the
                // try, and the click then does nothing.
                if (inThisPositionIs[listBoxSelectionIndex] <= maxNumberOfChannels || inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    // isRenameDone allows only one rename at a time. The selected row is replaced,
                    // at the same index and height, by an item holding the rename box pre-filled
                    // with the current name.
                    if (isRenameDone)
                    {
                        renameSelectionIndex = listBoxSelectionIndex;
                        mainGrid.Children.Remove(c);
                        ListBoxItem item = listBoxChannelNames.Items[renameSelectionIndex] as ListBoxItem;
                        selectedName = item.Content.ToString();
                        listBoxChannelNames.Items.RemoveAt(renameSelectionIndex);
                        itemForTheRenameTextBox.Height = itemSize[inThisPositionIs[renameSelectionIndex]];
                        itemForTheRenameTextBox.Content = null;
                        itemForTheRenameTextBox.Content = textBoxRename;
                        listBoxChannelNames.Items.Insert(renameSelectionIndex, itemForTheRenameTextBox);
                        textBoxRename.Text = selectedName;
                        isRenameDone = false;
                    }
                }
            }
            catch
            {

            }
        }

        private void textBoxRename_TextChanged(object sender, TextChangedEventArgs e) { }
    }
}
