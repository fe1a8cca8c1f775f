/*
 * Handles the visible window into the capture buffer and the value columns beside the plot for the
 * logic-analyzer window. getLabels is the central refresh: each zoom, drag, buffer-bar move,
 * trigger-bar move or state-list change ends by calling it, and it rewrites the axis labels,
 * resizes the buffer bar and redraws the trigger line. The view is held as memoryOffset and
 * memorySpan in samples within a buffer of memory samples, and every path keeps 0 ≤ offset ≤
 * memory − span. The update handler polls flags that other windows and mouse code set, then runs
 * the matching work and clears each flag so it acts once. It also rebuilds the marker list boxes
 * in rotation and runs auto-save one data set at a time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO.Ports;

namespace DorroVex {
    public partial class LogicAnalyzer : Window {
        /// <summary>
        /// Axis times are measured from the trigger, so offset is the first visible sample relative
        /// to memoryPreTriggerFill. memoryPreTriggerFill is recomputed by updateTriggering at the
        /// end of this method, so a new trigger position reaches these labels on the next call.
        /// </summary>
        private void getLabels() {

            int offset = (int)memoryOffset - memoryPreTriggerFill;

            // timeOrigin and timeEnd start in samples and are turned into time only in the
            // known-clock branch below.
            timeOrigin = (int)memoryOffset;
            timeEnd = (int)(memoryOffset + memorySpan);

            // Without a known clock, or with time display off, labels count samples from the
            // trigger and the marker headings read M1/M2 instead of T1/T2.
            if (clockRateIsNotKnown || !showTime) {    //if clock is unknown, show samples
                String valueAtT1Heading = "Value\n";
                valueAtT1Heading += "At M1";
                labelClockValueAtT1Heading.Content = valueAtT1Heading;
                String valueAtT2Heading = "Value\n";
                valueAtT2Heading += "At M2";
                labelClockValueAtT2Heading.Content = valueAtT2Heading;
                spanTime = memorySpan;
                // The nine tick labels sit at tenths of the span. Example: offset −25 and span 500
                // give a step of 50, so the labels read −25, +25, +75 … +425.
                double valueSpan = (double)memorySpan / 10;
                double timeStart = memoryOffset;
                double timeStop = memorySpan;
                labelSpan.Content = ("Span=" + String.Format("{0:0}", spanTime));
                // The two-section format puts an explicit sign on positive values as well as
                // negative ones.
                labelOffsetTime.Content = String.Format("{0:+0#;-0#}", offset);
                labelTime1.Content = String.Format("{0:+0#;-0#}", offset + valueSpan);
                labelTime2.Content = String.Format("{0:+0#;-0#}", offset + 2 * valueSpan);
                labelTime3.Content = String.Format("{0:+0#;-0#}", offset + 3 * valueSpan);
                labelTime4.Content = String.Format("{0:+0#;-0#}", offset + 4 * valueSpan);
                labelTime5.Content = String.Format("{0:+0#;-0#}", offset + 5 * valueSpan);
                labelTime6.Content = String.Format("{0:+0#;-0#}", offset + 6 * valueSpan);
                labelTime7.Content = String.Format("{0:+0#;-0#}", offset + 7 * valueSpan);
                labelTime8.Content = String.Format("{0:+0#;-0#}", offset + 8 * valueSpan);
                labelTime9.Content = String.Format("{0:+0#;-0#}", offset + 9 * valueSpan);
            }
            else {                                                   //if clock is known, show time instead
                String valueAtT1Heading = "Value\n";
                valueAtT1Heading += "At T1";
                labelClockValueAtT1Heading.Content = valueAtT1Heading;
                String valueAtT2Heading = "Value\n";
                valueAtT2Heading += "At T2";
                labelClockValueAtT2Heading.Content = valueAtT2Heading;
                // clockPeriod turns sample counts into time, and the unit string assumes that time
                // is in nanoseconds.
                spanTime = clockPeriod * memorySpan;
                timeOrigin = (int)(clockPeriod * timeOrigin);
                timeEnd = (int)(clockPeriod * timeEnd);
                double offsetWithMultiplier = clockPeriod * offset;
                unitFactor = 1;
                double valueSpan = (double)spanTime / 10;
                unit = "nS";
                // Spans over 1000 switch to microseconds. Example: clockPeriod 10 and span 500
                // samples give 5000, so the label shows Span=5.00uS with ticks every 0.50uS.
                if (spanTime > 1000) {
                    unit = "uS";
                    unitFactor = 1000;
                }
                if (unitFactor == 1) {
                    // Dividing by unitFactor, which is 1 here, leaves the value in nanoseconds,
                    // shown with at most one decimal.
                    double labelOffset = offsetWithMultiplier / unitFactor;
                    labelSpan.Content = ("Span=" + string.Format("{0:0.}", spanTime) + unit);
                    labelOffsetTime.Content = String.Format("{0:+0.#;-0.#}", labelOffset) + unit;
                    labelTime1.Content = String.Format("{0:+0.#;-0.#}", labelOffset + valueSpan) + unit;
                    labelTime2.Content = String.Format("{0:+0.#;-0.#}", labelOffset + 2 * valueSpan) + unit;
                    labelTime3.Content = String.Format("{0:+0.#;-0.#}", labelOffset + 3 * valueSpan) + unit;
                    labelTime4.Content = String.Format("{0:+0.#;-0.#}", labelOffset + 4 * valueSpan) + unit;
                    labelTime5.Content = String.Format("{0:+0.#;-0.#}", labelOffset + 5 * valueSpan) + unit;
                    labelTime6.Content = String.Format("{0:+0.#;-0.#}", labelOffset + 6 * valueSpan) + unit;
                    labelTime7.Content = String.Format("{0:+0.#;-0.#}", labelOffset + 7 * valueSpan) + unit;                    
					labelTime8.Content = String.Format("{0:+0.#;-0.#}", labelOffset + 8 * valueSpan) + unit;
                    labelTime9.Content = String.Format("{0:+0.#;-0.#}", labelOffset + 9 * valueSpan) + unit;
                }   
                else {
                    // spanTime, the tick step and the offset are all scaled by the same factor, so
                    // ticks stay at tenths of the span in the new unit.
                    spanTime = spanTime / unitFactor;
                    valueSpan = valueSpan/unitFactor;
                    double labelOffset = offsetWithMultiplier / unitFactor;
                    labelSpan.Content = ("Span=" + string.Format("{0:0.00}", spanTime) + unit);
                    labelOffsetTime.Content = String.Format("{0:+0.00#;-0.00#}", labelOffset) + unit;
                    labelTime1.Content = String.Format("{0:+0.00#;-0.00#}", labelOffset + valueSpan) + unit;
                    labelTime2.Content = String.Format("{0:+0.00#;-0.00#}", labelOffset + 2 * valueSpan) + unit;
                    labelTime3.Content = String.Format("{0:+0.00#;-0.00#}", labelOffset + 3 * valueSpan) + unit;
                    labelTime4.Content = String.Format("{0:+0.00#;-0.00#}", labelOffset + 4 * valueSpan) + unit;
                    labelTime5.Content = String.Format("{0:+0.00#;-0.00#}", labelOffset + 5 * valueSpan) + unit;
                    labelTime6.Content = String.Format("{0:+0.00#;-0.00#}", labelOffset + 6 * valueSpan) + unit;
                    labelTime7.Content = String.Format("{0:+0.00#;-0.00#}", labelOffset + 7 * valueSpan) + unit;
                    labelTime8.Content = String.Format("{0:+0.00#;-0.00#}", labelOffset + 8 * valueSpan) + unit;
                    labelTime9.Content = String.Format("{0:+0.00#;-0.00#}", labelOffset + 9 * valueSpan) + unit;
                 }
            }
            // These flags are raised so other parts of the window can refresh the reference line
            // and marker readouts after the view changes.
            refLineUpdateIsRequired = true;
            updatemarkersInfo = true;
            // The buffer bar and the trigger line both depend on the new offset and span, so they
            // are redrawn on every label refresh.
            adjustBufferPosition();
            updateTriggering();
        } //getLabels() 

        /// <summary>
        /// Draws the buffer bar as a fixed 588-pixel strip starting at x = 391, where the
        /// highlighted part shows the visible share of the buffer. Example: memory 1000, span 250
        /// and offset 500 give a width of 147 and x = 391 + 294 = 685.
        /// </summary>
        private void adjustBufferPosition() {
            double actualMiniWidth = 588;          
            double miniWidth = memorySpan / (double)memory * actualMiniWidth;
            double actualHomeX =391;
            double miniHomeX = actualHomeX + memoryOffset / memory *actualMiniWidth;
            // The minimum width keeps the bar grabbable at deep zoom, and the upper x limit keeps
            // it inside the strip.
            if (miniWidth < 10) miniWidth = 10;
            if (miniHomeX > 970) miniHomeX = 970;
            labelBufferPosition.Width = miniWidth;
            labelBufferPosition.Margin = new Thickness(miniHomeX, 54, 0, 0);
        }

        private void zoomMinus_Click(object sender, RoutedEventArgs e) {
            contract();
        }

        /// <summary>
        /// Zooms out by doubling the span around its centre. Example: memory 1000, span 200, offset
        /// 500 becomes offset 400, span 400. If the result would run past the end, as with offset
        /// 800, it snaps to the full buffer: span 1000, offset 0.
        /// </summary>
        private void contract() {
            memoryOffset -= memorySpan / 2;
            // The offset is clamped at 0 before the span doubles, so near the start the zoom grows
            // only to the right.
            if (memoryOffset < 0) memoryOffset = 0;
            memorySpan = 2 * memorySpan;
            if (memorySpan + memoryOffset > memory) {
                memorySpan = memory;
                memoryOffset = 0;
            }
            // logicZoomFactor is the fraction of the buffer in view; 1 means the whole capture is
            // shown.
            logicZoomFactor = (double)memorySpan * 1 / memory;
            getLabels();
        }
            
        private void stop_Click(object sender, RoutedEventArgs e) {
            // Stop toggles, so the same button pauses and resumes; getSetUp then applies the new
            // state.
            logicStop = !logicStop;
            getSetUp();
        }

        private void resetBotton_Click(object sender, RoutedEventArgs e) {
            reset();
            getSetUp();
        }

        /// <summary>
        /// Rebuilds the T1 value column from the plotter's arrays at the pixel column under marker
        /// T1. Each call discards every item and recreates one per displayed row, so row order
        /// always follows inThisPositionIs.
        /// </summary>
        private void getListBoxContentsAtT1() {

            if (logicPlotter.clock[(int)logicAnalyzerMouse.t1Coordinates]) labelClockValueAtT1.Content = "1";
            else labelClockValueAtT1.Content = "0";
            // The negative left padding with centred content lines the single digit up with the
            // column below.
            labelClockValueAtT1.Padding = new Thickness(-1, 0, 0, 0);
			labelClockValueAtT1.HorizontalContentAlignment = HorizontalAlignment.Center;
            
            while (listBoxValueAtT1.Items.Count > 0) {
                listBoxValueAtT1.Items.RemoveAt(0);
            }
            // Each row's height comes from itemSize, so the value rows line up with the plot rows
            // of the same entry.
            for (int i = 0; i < numberOfItemsInTheListBox; i++) {
                int itemSize1 = itemSize[inThisPositionIs[i]];

                ListBoxItem item1 = new ListBoxItem();
                item1.Height = itemSize1;
                item1.Foreground = Brushes.Lime;
                item1.FontSize = 12;
                item1.FontFamily = new System.Windows.Media.FontFamily("Arial");
                item1.FontWeight = FontWeights.Normal;
                item1.Background = rang2;
                item1.BorderThickness = new Thickness(0, 1, 0, 0);
                item1.BorderBrush = Brushes.Black;
				item1.HorizontalContentAlignment = HorizontalAlignment.Center;
                
				//following gets to where decimal label is located based on whther inThisPositionIs[i] is larger than number of channels
                if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels) {//if it is the decimal number label row, choose it
                    int index = (int)(inThisPositionIs[i] / (maxNumberOfChannels + 1));
                    item1.Content = logicPlotter.plotlabels[index, (int)logicAnalyzerMouse.t1Coordinates];
                } 
                else {       //go get the data
                    int data = 0;
                    // Only the position inside the block selects the bit, so channel rows in every
                    // block read the same bitValue row.
                    if (logicPlotter.bitValue[inThisPositionIs[i] % (maxNumberOfChannels + 1), (int)logicAnalyzerMouse.t1Coordinates])
                        data = 1;
                    item1.Content = Convert.ToString(data);
                }
                listBoxValueAtT1.Items.Add(item1);
                // Setting SelectedIndex after each add keeps the highlighted row in step with the
                // other columns while items arrive.
                listBoxValueAtT1.SelectedIndex = listBoxSelectionIndex;
            }
        }


        /// <summary>
        /// Works the same way as the T1 column but samples at marker T2 and uses the other
        /// background brush, so neighbouring columns alternate.
        /// </summary>
        private void getListBoxContentsAtT2() {

            if (logicPlotter.clock[(int)logicAnalyzerMouse.t2Coordinates]) labelClockValueAtT2.Content = "1";
            else labelClockValueAtT2.Content = "0";
            labelClockValueAtT2.HorizontalContentAlignment = HorizontalAlignment.Center;
            labelClockValueAtT2.Padding = new Thickness(-1, 0, 0, 0);
            while (listBoxValueAtT2.Items.Count > 0) {
                listBoxValueAtT2.Items.RemoveAt(0);
            }
            for (int i = 0; i < numberOfItemsInTheListBox; i++) {
                int itemSize1 = itemSize[inThisPositionIs[i]];  

                ListBoxItem item1 = new ListBoxItem();
                item1.Height = itemSize1;
                item1.Foreground = Brushes.Lime;
                item1.FontSize = 12;
                item1.FontFamily = new System.Windows.Media.FontFamily("Arial");
                item1.FontWeight = FontWeights.Normal;
                item1.Background = rang1;
                item1.BorderThickness = new Thickness(0, 1, 0, 0);
                item1.BorderBrush = Brushes.Black;
                item1.HorizontalContentAlignment = HorizontalAlignment.Center;
                //following gets to where decimal label is located based on whther inThisPositionIs[i] is larger than number of channels
                if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels) {//if it is the decimal number label row, choose it
                    int index = (int)(inThisPositionIs[i] / (maxNumberOfChannels + 1));
                    item1.Content = logicPlotter.plotlabels[index, (int)logicAnalyzerMouse.t2Coordinates];
                }
                else {       //go get the data
                    int data = 0;
                    if (logicPlotter.bitValue[inThisPositionIs[i] % (maxNumberOfChannels + 1), (int)logicAnalyzerMouse.t2Coordinates])
                        data = 1;
                    item1.Content = Convert.ToString(data);
                }

                listBoxValueAtT2.Items.Add(item1);
                listBoxValueAtT2.SelectedIndex = listBoxSelectionIndex;
            }
        }

        /// <summary>
        /// Fills the reference-marker column. A marker outside the open interval from 0 to
        /// actualPlotterWidth − 1 is treated as off screen, and then every cell shows U instead of
        /// indexing the plotter arrays with that column.
        /// </summary>
        private void getListBoxContentsAtMarkerA() {

            int temp = (int)logicAnalyzerMouse.tMarkerACoordinates;
            // Column 0 and the last column count as off screen too, so the clock and bit arrays
            // are read only at interior columns.
            if ((temp > 0) && (temp < actualPlotterWidth - 1))
                refLineIsOffScreen = false;
            else refLineIsOffScreen = true;   //if ref line is off screen, it has to be reset
            if (refLineIsOffScreen) labelClockValueAtRef.Content = "U";
            else if (logicPlotter.clock[temp]) labelClockValueAtRef.Content = "1";
            else labelClockValueAtRef.Content = "0";
            labelClockValueAtRef.Padding = new Thickness(-1, 0, 0, 0);
            labelClockValueAtRef.HorizontalContentAlignment = HorizontalAlignment.Center;
            
			while (listBoxValueAtRef.Items.Count > 0) {
                listBoxValueAtRef.Items.RemoveAt(0);
            }
            for (int i = 0; i < numberOfItemsInTheListBox; i++) {
                int itemSize1 = itemSize[inThisPositionIs[i]];

                ListBoxItem item1 = new ListBoxItem();
                item1.Height = itemSize1;
                item1.Foreground = Brushes.Lime;
                item1.FontSize = 12;
                item1.FontFamily = new System.Windows.Media.FontFamily("Arial");
                item1.FontWeight = FontWeights.Normal;
                item1.Background = rang2;
                item1.BorderThickness = new Thickness(0, 1, 0, 0);
                item1.BorderBrush = Brushes.Black;
                item1.HorizontalContentAlignment = HorizontalAlignment.Center;
                if (refLineIsOffScreen) item1.Content = "U";
                else {
                    //following gets to where decimal label is located based on whther inThisPositionIs[i] is larger than number of channels
                    if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels) {//if it is the decimal number label row, choose it
                        int index = (int)(inThisPositionIs[i] / (maxNumberOfChannels + 1));
                        item1.Content = logicPlotter.plotlabels[index, temp];
                    }
                    else {       //go get the data
                        int data = 0;
                        if (logicPlotter.bitValue[inThisPositionIs[i] % (maxNumberOfChannels + 1), temp]) data = 1;
                        item1.Content = Convert.ToString(data);
                    }
                }
                listBoxValueAtRef.Items.Add(item1);
                listBoxValueAtRef.SelectedIndex = listBoxSelectionIndex;
            }

            // The XOR fires only when visibility changes, so the plotter layout is redone once per
            // change and not on every refresh.
            if (refLineIsOffScreen ^ previousRefLineIsOffScreen) getPlotterResizingSetUp();
            previousRefLineIsOffScreen = refLineIsOffScreen;
        }

		/// <summary>
		/// Fills the trigger column from the single value captured at the trigger rather than from
		/// plotter columns. Bit i of that value becomes channel i.
		/// </summary>
		private void getListBoxContentsAtTrigger() {
			bool[] bitValue = new bool[maxNumberOfChannels];
			// In high-speed mode only channels 8 and up are filled, from bits 0 upward; channels
			// 0–7 stay false. Example: value 5 sets channels 8 and 10.
			if (highSpeedMode) {
				for (int i = 8; i < maxNumberOfChannels; i++) {
					if ((logicPlotter.valueOfTheDataAtTheTrigger >> (i - 8)) % 2 == 1) bitValue[i] = true;
					else bitValue[i] = false;
				}
			}
			else {
				for (int i = 0; i < maxNumberOfChannels; i++) {
					if ((logicPlotter.valueOfTheDataAtTheTrigger >> i) % 2 == 1) bitValue[i] = true;
					else bitValue[i] = false;
				}
			}
            // The clock cell in this column is always shown as 0.
            labelClockValueAtTrigger.Content = "0";
            labelClockValueAtTrigger.HorizontalContentAlignment = HorizontalAlignment.Center;
            labelClockValueAtTrigger.Padding = new Thickness(-1, 0, 0, 0);
			while (listBoxValueAtTrigger.Items.Count > 0) {
                listBoxValueAtTrigger.Items.RemoveAt(0);
            }

            for (int i = 0; i < numberOfItemsInTheListBox; i++) {
                int itemSize1 = itemSize[inThisPositionIs[i]];

                ListBoxItem item1 = new ListBoxItem();
                item1.Height = itemSize1;
                item1.Foreground = Brushes.Lime;
                item1.FontSize = 12;
                item1.FontFamily = new System.Windows.Media.FontFamily("Arial");
                item1.FontWeight = FontWeights.Normal;
                item1.Background = rang1;
                item1.BorderThickness = new Thickness(0, 1, 0, 0);
                item1.BorderBrush = Brushes.Black;
                item1.HorizontalContentAlignment = HorizontalAlignment.Center;
                // Label rows are blank here because no decoded label exists at the trigger, only
                // the raw bits.
                if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels) item1.Content = ""; // don't show the last number label
                else {       //go get the data
                    int data = 0;
                    if (bitValue[inThisPositionIs[i] % (maxNumberOfChannels + 1)]) data = 1;
                    item1.Content = Convert.ToString(data);
                }

                listBoxValueAtTrigger.Items.Add(item1);
                listBoxValueAtTrigger.SelectedIndex = listBoxSelectionIndex;
            }
        }

        /// <summary>
        /// Polled handler that drives the window. It updates the clock text, closes child windows
        /// that reported closing, and applies add or remove requests for groups and signals. It
        /// also opens requested windows, refreshes marker columns, handles drags, runs auto-save
        /// and updates save progress.
        /// </summary>
        private void update(Object sender, EventArgs e) { //this is to update clock and GUI

            // The text is padded to a fixed width and assigned only when it changes, so the label
            // is not reset on every call when nothing new is shown.
            String res = String.Format("{0,-155}", DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
            if (previousTime != res) {
                labelTime.Content = res;
                previousTime = res;
            }

            // Each close flag is cleared first, so the close and menu reset run once per close.
            if(LogicAnalyzerSpectrumAnalyzer.logicSpectrmWindowHasJustClosed){
                LogicAnalyzerSpectrumAnalyzer.logicSpectrmWindowHasJustClosed=false;
                logicSpectrumAnalyzerIsOn=false;
                menuSpectrumAnalyzer.Background=paint.getBrush();
                logicSpectrumAnalyzer.Close();
            }

            if(logicHistogram.histogramWindowHasJustClosed){
               logicHistogram.histogramWindowHasJustClosed=false;
               logicHistogramIsOn=false;
               menuHistogram.Background=paint.getBrush();
               histogram.Close();
            }


            // Other windows raise entries in these per-index flag arrays, and this handler applies
            // them to every list box column together.
            if (addGroup[groupIndexToBeAdded]) {//first see whether the group windows has issued a command to add a group to the listbox, 'readListbox,		
                addGroupsToTheListBoxes(groupIndexToBeAdded);
            }

            //see if the group wants to remove a group 
            if (removeGroup[groupIndexToBeRemoved]) {
                findGroupSelectionIndex(groupIndexToBeRemoved); // see which sub group of p/g has been selected
                removeGroupsFromTheListBoxes(groupIndexToBeRemoved);
            }

            //see if the signal wants to add or remove a signal  to the listbox    
            if (addSignal[signalIndexToBeAdded]) {
                addSignalsToTheListBoxes(signalIndexToBeAdded);
            }
			if (logicAnalyzerSignalWindow.removeAllSignals) {
				// Removing all signals works by flagging and removing each listed channel in turn;
				// an unlisted channel has no row and is skipped.
				for (int i = 0; i < maxNumberOfChannels; i++) {
                    signalIndexToBeRemoved = i;
					removeSignal[i] = true;
					isTheChannelDisplayed[i] = false;
					listBoxSelectionIndex = -1;
					findSignalSelectionIndex(i);
					if (listBoxSelectionIndex >= 0) removeSignalsFromTheListBoxes(i);
					else removeSignal[i] = false;
				}
				logicAnalyzerSignalWindow.removeAllSignals = false;
			} else if (removeSignal[signalIndexToBeRemoved]) {
				findSignalSelectionIndex(signalIndexToBeRemoved);  // to see which channel has been highlighted for removal
				removeSignalsFromTheListBoxes(signalIndexToBeRemoved);
			}


            if (addGroupWindow) { //see if the spwawning group window is called
                makeGroupWindow();
                addGroupWindow = false;
            }
            if (addSignalWindow) {//see if the spwawning signal window is called
                makeSignalWindow();
                addSignalWindow = false;
            }
            if (addProtocolWindow) {//see if the spwawning protocol window is called
                makeProtocolWindow();
                addProtocolWindow = false;
            }
            // Reading names and marker values must wait until the plotter has filled its data, so
            // it runs once when the flag is raised and then refreshes T1/T2 at once, without
            // waiting for their rotation slot.
            if (fillListBoxes) {//must wait until the plotter is done filling data
                fillListBoxes = false;
                fillSignalNames();
                if (addMarkers && v1ColumnIsAdded) getListBoxContentsAtT1();
                if (addMarkers && v2ColumnIsAdded) getListBoxContentsAtT2();
                makeAllListBoxSelectionsTheSame();
            }


            //update listboxes at different speeds
            whichOneToUpdate++;
            whichOneToUpdate %= (5);

            if (addMarkers) {
                if (v1ColumnIsAdded && whichOneToUpdate == 0) getListBoxContentsAtT1();
                if (v2ColumnIsAdded && whichOneToUpdate == 1) getListBoxContentsAtT2();
            }
            // The trigger column is rebuilt only while normal is set.
            if (normal && whichOneToUpdate == 2) getListBoxContentsAtTrigger();
            if (addRefMarker && markerRefColumnIsAdded && whichOneToUpdate == 3) getListBoxContentsAtMarkerA();

            if (logicPlotter.triggerIsFound) {
                labelIsTriggered.Content = (" Triggered");
                labelIsTriggered.Foreground = Brushes.Lime;
            }
            else {
                labelIsTriggered.Content = (" Not Triggered");
                labelIsTriggered.Foreground = Brushes.Yellow;
            }


            // A nonzero drag delta moves the view; getHorizontalDrag zeroes it, so each delta is
            // applied once.
            if (logicAnalyzerMouse.deltaXPosition != 0) getHorizontalDrag();
            if (logicAnalyzerMouse.refLineXPosition != previousRefLineXPosition) getMiniRefLine();
            // A buffer-bar mouse delta goes to whichever item is being dragged: the mini trigger
            // line, the mini reference line, or, when neither is, the buffer bar itself, which
            // also sets minimemoryIsMoving.
            if (bufferLabelMouseMovementdelta != 0) {
                minimemoryIsMoving = false;
                if (movingMiniTriggeringLine) getMiniTriggerLine();
                else if (movingMiniRefLine) getMiniRefLine();
                else {
                    minimemoryIsMoving = true;
                    getBufferSymbol();
                }
            }

            getColor();

            // After a group or signal change, each child window that is open is flagged to close,
            // so it does not show lists that are out of date.
            if (updategroupAndSignalWindowsForAChange) {
                if (groupWindowIsAdded) closeGroupWindow = true;
                if (signalWindowIsAdded) closeSignalWindow = true;
                if (protocolWindowIsAdded) closeProtocolWindow = true;
                updategroupAndSignalWindowsForAChange = false;
            }

            // A change in the widest data-format label needs the plotter layout to be worked out
            // again.
            if (previousMaxNumberOfPixelsCharactersInThedataFormat != maxNumberOfPixelsCharactersInThedataFormat)
                getPlotterResizingSetUp();

            if (logicAnalyzerProtocols.refLineIsNeeded) {
                logicAnalyzerProtocols.refLineIsNeeded = false;//do this only once per query
                addMarkerLine();
            }

			// A state-list move of the offset reuses getLabels, so the plot view follows it.
			if (logicAnalyzerStateList.memoryOffsetIsChanged) {
				getLabels();
				logicAnalyzerStateList.memoryOffsetIsChanged = false;
			}
			
			// Each time a data set is ready, one file set is written if auto-save is running;
			// otherwise the save state is cleared.
			if (dataLogicAnalyzerSavingCanBeDoneNow) { //incorporation of auto save
                if(!autoSavingLogicAnalyzerInProgress) resetSavingConditions();
                else
                {    
                     autoSaveData();
                }
            }
            
            if (startSavingLogicAnalyzerData) {
                // Progress is integer percent from the count saved so far. Example: with 4 sets to
                // save and 1 done, 100·2/4 = 50%.
                labeDataLengethAutoSave.Content = "     Saving  ............  " + 100*(autSaveDataNumber + 1) / autoSaveNumberOfDataSetsToBeSaved + "%";
            }
        } //update

        /// <summary>
        /// Returns auto-save to idle: it restores the label, zeroes the counters and clears both
        /// saving flags. Error paths and the last saved set both end here.
        /// </summary>
        private void resetSavingConditions() {
            labeDataLengethAutoSave.Content = " Data Sets ";
                
            SignalGenerator.dataCounter = 0;
            autSaveDataNumber = 0;
            startSavingLogicAnalyzerData = false;
            autoSavingLogicAnalyzerInProgress = false;             
        }

        /// <summary>
        /// Writes one captured data set to disk in each enabled format, text, binary or MATLAB
        /// script, under a name built from the current time plus the chosen postfix. Any exception
        /// ends the whole auto-save run and reports its message.
        /// </summary>
        private void autoSaveData()
        {
            try
            {                
                // The timestamp goes down to milliseconds, so data sets saved in turn get distinct
                // names.
                String dateTime = DateTime.Now.ToString("yyyy") + "_" + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd") + "_" + DateTime.Now.ToString("hh") + DateTime.Now.ToString("mm") + DateTime.Now.ToString("ss") + "_" + DateTime.Now.ToString("fff");
                String LogicAnalyzerfilename = dateTime + autoSaveFilePostfix;

                int length = SignalGenerator.memorySize;
                bool flag = false;
                // A postfix containing a backslash stops the run before any file is written.
                if (autoSaveFilePostfix.Contains("\\"))
                {
                    flag = true;
                    resetSavingConditions();
                    System.Windows.MessageBox.Show("Please choose the right saving directory.");
                }
                if (!flag)
                {

                    if (saveText)
                    {
                        String pathString = directoryPath + LogicAnalyzerfilename;
                        int length1 = length + 4;
                        String[] lines = new String[length1];
                        lines[0] = "%Filename:" + LogicAnalyzerfilename;
                        lines[1] = "%Sampling Rate = " + Convert.ToString(clockRate) + " Hz";
                        lines[2] = "%Number of Samples = " + Convert.ToString(length);
                        // Text output has four % header lines and then one decimal value per
                        // sample, so the array holds length + 4 lines.
                        lines[3] = "%///// 16 channel data  /////";
                        if (!highSpeedMode)
                        {
                            if (calibrate.CH32Bits)
                            {
                                // In 32-bit mode a sample is data1·256 + data2 for the low 16 bits
                                // plus 65536·(data3·256 + data4) for the high 16. Example: 1, 2,
                                // 0, 3 gives 258 + 196608 = 196866.
                                int mult = 65536;
                                for (int i = 4; i < (length + 4); i++)
                                {
                                    int j = i - 4; //j must start at 0 for the zeroth sample
                                    uint temp = (uint)SignalGenerator.data1[j] * 256 + (uint)SignalGenerator.data2[j] + (uint)mult * ((uint)SignalGenerator.data3[j] * 256 + (uint)SignalGenerator.data4[j]);
                                    lines[i] = Convert.ToString(temp);
                                }
                            }
                            else
                            {
                                for (int i = 4; i < (length + 4); i++)
                                {
                                    int j = i - 4; //j must start at 0 for the zeroth sample
                                    // In 16-bit mode a sample is data1·256 + data2, and high-speed
                                    // mode writes data1 alone.
                                    lines[i] = Convert.ToString(SignalGenerator.data1[j] * 256 + (uint)SignalGenerator.data2[j]);
                                }
                            }
                        }
                        else
                        {
                            for (int i = 4; i < (length + 4); i++)
                            {
                                int j = i - 4; //j must start at 0 for the zeroth sample
                                lines[i] = Convert.ToString(SignalGenerator.data1[j]);
                            }
                        }
                        System.IO.File.WriteAllLines(pathString, lines);
                    }

                    if (saveBinary)
                    {
                        string filepath = directoryPath + LogicAnalyzerfilename;
                        // CreateNew throws if the file already exists; the catch below then stops
                        // auto-save.
                        System.IO.FileStream fs = new System.IO.FileStream(filepath, System.IO.FileMode.CreateNew);
                        System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
                        // BinaryWriter writes each value little-endian at a fixed width: 4 bytes
                        // for 32-bit samples, 2 for 16-bit and 1 in high-speed mode, with no
                        // header.
                        if (!highSpeedMode)
                        {
                            if (calibrate.CH32Bits)
                            {                                
                                int mult = 65536;
                                for (int i = 0; i < length; i++)
                                {
                                    uint temp = (uint)SignalGenerator.data1[i] * 256 + (uint)SignalGenerator.data2[i] + (uint)mult * ((uint)SignalGenerator.data3[i] * 256 + (uint)SignalGenerator.data4[i]);
                                    bw.Write(temp);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < length; i++)
                                {
                                    ushort temp = (ushort)(SignalGenerator.data1[i] * 256 + (uint)SignalGenerator.data2[i]);
                                    bw.Write(temp);
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < length; i++)
                            {
                                bw.Write((byte)(SignalGenerator.data1[i]));
                            }
                        }
                        bw.Close();
                        fs.Close();
                    }
                    if (saveMatlab)
                    {
                        // A D prefix is added to the stored name, so the MATLAB file and the
                        // header line inside it both use the prefixed name.
                        LogicAnalyzerfilename = "D" + LogicAnalyzerfilename;
                        String pathString = directoryPath + LogicAnalyzerfilename;
                        // Length + 6 lines hold four comment lines, the Data=[ opener, one line
                        // per sample, and the closing ]; line at index length + 5.
                        int length1 = length + 6;
                        String[] lines = new String[length1];
                        lines[0] = "%Filename:" + LogicAnalyzerfilename;
                        lines[1] = "%Sampling Rate = " + Convert.ToString(clockRate) + " Hz";
                        lines[2] = "%Number of Samples = " + Convert.ToString(length);

                        lines[3] = "%/////16 channel  Data /////";
                        lines[4] = "Data=[";
                        if (!highSpeedMode)
                        {
                            if (calibrate.CH32Bits)
                            {                                
                                int mult = 65536;
                                for (int i = 5; i < (length + 5); i++)
                                {
                                    int j = i - 5;
                                    uint temp = (uint)SignalGenerator.data1[j] * 256 + (uint)SignalGenerator.data2[j] + (uint)mult * ((uint)SignalGenerator.data3[j] * 256 + (uint)SignalGenerator.data4[j]);
                                    lines[i] = Convert.ToString(temp);
                                }
                            }
                            else
                            {
                                for (int i = 5; i < (length + 5); i++)
                                {
                                    int j = i - 5;
                                    lines[i] = Convert.ToString((uint)(SignalGenerator.data1[j]) * 256 + (uint)SignalGenerator.data2[j]);
                                }
                            }
                        }
                        else
                        {
                            for (int i = 5; i < (length + 5); i++)
                            {
                                int j = i - 5;
                                lines[i] = Convert.ToString((uint)(SignalGenerator.data1[j]));
                            }
                        }
                        lines[length + 5] = "];";
                        System.IO.File.WriteAllLines(pathString, lines);
                    }

                    // Clearing the ready flag makes the next save wait until a new data set is
                    // flagged as ready, and reaching the requested count ends the run.
                    startSavingLogicAnalyzerData = true;
                    dataLogicAnalyzerSavingCanBeDoneNow = false;
                    autSaveDataNumber++;
                    if (autSaveDataNumber == autoSaveNumberOfDataSetsToBeSaved)
                    {
                        resetSavingConditions();
                    }
                }                
            }
            catch (Exception ex)
            {
                resetSavingConditions();
                System.Windows.MessageBox.Show(ex.Message, this.Title);
            }
        }
        
        /// <summary>
        /// Pans the view by a mouse drag. The delta is a fraction of the plot width, so it scales
        /// by memorySpan and counts from the offset held when the button went down. Example: origin
        /// 1000, span 400, delta 0.25 gives offset 900, which is then clamped to the range 0 to
        /// memory − span.
        /// </summary>
        private void getHorizontalDrag() {
            double temp = logicAnalyzerMouse.deltaXPosition * memorySpan;
            double temp1 = memory - memorySpan;
            memoryOffset = timeOriginAtTheClickOfTheMouseLeftButton - temp;
            if (memoryOffset > temp1) memoryOffset = temp1;
            if (memoryOffset < 0) memoryOffset = 0;
            // The delta is cleared so later calls of update don't apply the same move again.
            logicAnalyzerMouse.deltaXPosition = 0;
            getLabels();
        }

        /// <summary>
        /// Same as the plot drag, but the buffer bar stands for the whole capture, so the delta
        /// scales by memory instead of by the visible span.
        /// </summary>
        private void getBufferSymbol() {
            double temp = bufferLabelMouseMovementdelta * memory;
            double temp1 = memory - memorySpan;
            memoryOffset = timeOriginAtTheClickOfTheMouseLeftButton - temp;
            if (memoryOffset > temp1) memoryOffset = temp1;
            if (memoryOffset < 0) memoryOffset = 0;
            bufferLabelMouseMovementdelta = 0;
            getLabels();
        }

        /// <summary>
        /// Works out the trigger sample from its normalized position, then places the yellow
        /// trigger line and label over the plot. The line and label are removed before being added
        /// again because a WPF element can have only one parent, and adding it twice would throw.
        /// </summary>
        private void updateTriggering() {
            memoryPreTriggerFill = 1 + (int)(memory * triggerPositionInTheMemoryNormalized);
            if (!showStateList) {
                mainGrid.Children.Remove(triggerLine);
                mainGrid.Children.Remove(labelTrig);
                // When the trigger marker is off, the line and label stay in the grid but are
                // drawn transparent.
                if (addTriggerMarker) {
                    triggerLine.Stroke = Brushes.Yellow;
                    labelTrig.Background = Brushes.Black;
                    labelTrig.Foreground = Brushes.Yellow;
                }
                else {
                    triggerLine.Stroke = Brushes.Transparent;
                    labelTrig.Background = Brushes.Transparent;
                    labelTrig.Foreground = Brushes.Transparent;
                }
                triggerLine.StrokeThickness = 1;
                triggerLine.Y1 = 180;
                double temp = 0;
                // The x position scales the trigger's place inside the view to plot pixels.
                // Example: fill 1025, offset 1000, span 500 and width 800 give x = 40.
                temp = ((double)memoryPreTriggerFill - memoryOffset) / (memorySpan) * actualPlotterWidth;
                bool flag = false;
                // A clamped position means the trigger is outside the view, and the flag below
                // then takes the line and label off the grid again.
                if (temp > this.Width - 160) {
                    temp = this.Width - 160;
                    flag = true;
                }
                if (temp < 1) {
                    temp = 1;
                    flag = true;
                }
                triggerLine.X1 = temp + plotterGridLeftHorizontalAlignmentMargin;
                triggerLine.Y2 = triggerLine.Y1 + plotterGrid.Height - 24;
                triggerLine.X2 = triggerLine.X1;
                mainGrid.Children.Add(triggerLine);
                // The label shifts left by 30 or 15 pixels, or not at all, depending on how close
                // the line is to the right or left side.
                if (triggerLine.X1 > 1100) {
                    labelTrig.Margin = new Thickness(triggerLine.X1 - 30, 160, 0, 0);

                }
                else if (triggerLine.X1 > (borderScreen.Margin.Left + 34)) {
                    labelTrig.Margin = new Thickness(triggerLine.X1 - 15, 160, 0, 0);
                }
                else {
                    labelTrig.Margin = new Thickness(triggerLine.X1 - 0, 160, 0, 0);
                }

                mainGrid.Children.Add(labelTrig);
                if (flag) {
                    mainGrid.Children.Remove(triggerLine);
                    mainGrid.Children.Remove(labelTrig);
                }
            }
        }

        /// <summary>
        /// Moves the trigger marker on the buffer bar. Unless settings are being recalled, the drag
        /// delta is taken from the starting position and clamped to 0–1, and the delta is zeroed at
        /// either limit so the marker stops there.
        /// </summary>
        private void getMiniTriggerLine() {
            if (!settingsAreRecalled) {
                triggerPositionInTheMemoryNormalized = startingTriggerPositionNormalized - bufferLabelMouseMovementdelta;
                if (triggerPositionInTheMemoryNormalized > 1) {
                    triggerPositionInTheMemoryNormalized = 1;
                    bufferLabelMouseMovementdelta = 0;
                }
                if (triggerPositionInTheMemoryNormalized < 0) {
                    triggerPositionInTheMemoryNormalized = 0;
                    bufferLabelMouseMovementdelta = 0;
                }
            }
            double temp = 0;
            // The marker lies on a 591-pixel strip starting at x = 389. Example: a position of 0.5
            // puts it at 389 + 295.5 = 684.5.
            temp = (591) * triggerPositionInTheMemoryNormalized;
            borderMiniTriggerHorzitontalPosition = temp + 389;
            borderMiniTrigger.Margin = new Thickness(borderMiniTriggerHorzitontalPosition + 4, 54, 0, 0);
            LabelMiniTrigger.Margin = new Thickness(borderMiniTriggerHorzitontalPosition - 12, 32, 0, 0);
            // getLabels runs updateTriggering, which turns the new position into a sample index
            // and moves the main trigger line to match.
            getLabels();
        }
    }
}
