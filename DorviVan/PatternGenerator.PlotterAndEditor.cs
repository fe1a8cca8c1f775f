/*
 * Builds the four readout list boxes (T1, T2, reference marker and trigger), runs a polling update
 * routine, handles scrolling, zooming, coloring and renaming, and supports editing channel bits by
 * dragging on the plotter. The methods share one indexing scheme: inThisPositionIs maps a list row
 * to an item number, where item / (maxNumberOfChannels + 1) gives a group and item %
 * (maxNumberOfChannels + 1) gives a channel, and a remainder equal to maxNumberOfChannels marks a
 * group header row. The visible window is the sample range memoryOffset to memoryOffset +
 * memorySpan. Code that moves this window ends by calling getLabels or getSetUp. The update
 * routine consumes flags set by menus, mouse handlers and other windows, then dispatches to the
 * matching setup, list box or window method.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;

namespace DorviVan
{
	public partial class PatternGenerator
	{
		/// <summary>
		/// Rebuilds the T1 readout from the sample column at t1Coordinates, truncated to an int.
		/// First the clock label is set, then one row per list entry: group header rows show that
		/// group's plotlabels value, and channel rows show "1" or "0" from bitValue.
		/// </summary>
		private void getListBoxContentsAtT1() {
			if (patternPlotter.clock[(int)patternGeneratorrMouse.t1Coordinates]) {
				this.labelClockValueAtT1.Content = "1";
			}
			else {
				this.labelClockValueAtT1.Content = "0";
			}

			// The negative left padding shifts the centered digit one pixel to the left.
			this.labelClockValueAtT1.Padding = new Thickness(-1, 0, 0, 0);
			this.labelClockValueAtT1.HorizontalContentAlignment = HorizontalAlignment.Center;

			// The list is emptied before rebuilding so that each call produces exactly
			// numberOfItemsInTheListBox rows.
			while (this.listBoxValueAtT1.Items.Count > 0) {
				listBoxValueAtT1.Items.RemoveAt(0);
			}

			for (int p = 0; p < numberOfItemsInTheListBox; p++) {
				// Each row's height is looked up by the item shown at that position, not by the
				// row number.
				int itemHeight = itemSize[inThisPositionIs[p]];
				ListBoxItem item = new ListBoxItem();
				item.Height = itemHeight;
				item.Foreground = Brushes.Lime;
				item.FontSize = 12;
				item.FontFamily = new FontFamily("Arial");
				item.FontWeight = FontWeights.Normal;
				item.Background = rang2;
				item.BorderThickness = new Thickness(0, 1, 0, 0);
				item.BorderBrush = Brushes.Black;
				item.HorizontalContentAlignment = HorizontalAlignment.Center;

				// Example with maxNumberOfChannels = 16: entry 33 gives 33 % 17 = 16, so it is the
				// header of group 33 / 17 = 1; entry 35 gives remainder 1, so it shows channel 1's
				// bit.
				if (inThisPositionIs[p] % (maxNumberOfChannels + 1) == maxNumberOfChannels) {
					int q = inThisPositionIs[p] / (maxNumberOfChannels + 1);
					item.Content = patternPlotter.plotlabels[q, (int)patternGeneratorrMouse.t1Coordinates];
				}
				else {
					int bitvalue = 0;
					if (patternPlotter.bitValue[inThisPositionIs[p] % (maxNumberOfChannels + 1), (int)patternGeneratorrMouse.t1Coordinates]) {
						bitvalue = 1;
					}
					else {
						bitvalue = 0;
					}

					item.Content = Convert.ToString(bitvalue);
				}

				this.listBoxValueAtT1.Items.Add(item);
				// This is reapplied after every add, so the row at listBoxSelectionIndex becomes
				// selected once it exists; -1 leaves nothing selected.
				this.listBoxValueAtT1.SelectedIndex = listBoxSelectionIndex;

			}
		}
		/// <summary>
		/// Same construction as the T1 readout, but it reads the column at t2Coordinates and uses
		/// the rang1 background.
		/// </summary>
		private void getListBoxContentsAtT2() {
			if (patternPlotter.clock[(int)patternGeneratorrMouse.t2Coordinates]) {
				this.labelClockValueAtT2.Content = "1";
			}
			else {
				this.labelClockValueAtT2.Content = "0";
			}

			this.labelClockValueAtT2.HorizontalContentAlignment = HorizontalAlignment.Center;
			this.labelClockValueAtT2.Padding = new Thickness(-1, 0, 0, 0);
			while (this.listBoxValueAtT2.Items.Count > 0) {
				listBoxValueAtT2.Items.RemoveAt(0);
			}

			for (int p = 0; p < numberOfItemsInTheListBox; p++) {
				int itemHeight = itemSize[inThisPositionIs[p]];
				ListBoxItem item = new ListBoxItem();
				item.Height = itemHeight;
				item.Foreground = Brushes.Lime;
				item.FontSize = 12;
				item.FontFamily = new FontFamily("Arial");
				item.FontWeight = FontWeights.Normal;
				item.Background = rang1;
				item.BorderThickness = new Thickness(0, 1, 0, 0);
				item.BorderBrush = Brushes.Black;
				item.HorizontalContentAlignment = HorizontalAlignment.Center;
				if (inThisPositionIs[p] % (maxNumberOfChannels + 1) == maxNumberOfChannels) {
					int q = inThisPositionIs[p] / (maxNumberOfChannels + 1);
					item.Content = patternPlotter.plotlabels[q, (int)patternGeneratorrMouse.t2Coordinates];
				}
				else {
					int bitvalue = 0;
					if (patternPlotter.bitValue[inThisPositionIs[p] % (maxNumberOfChannels + 1), (int)patternGeneratorrMouse.t2Coordinates]) {
						bitvalue = 1;
					}
					else {
						bitvalue = 0;
					}

					item.Content = Convert.ToString(bitvalue);
				}

				this.listBoxValueAtT2.Items.Add(item);
				this.listBoxValueAtT2.SelectedIndex = listBoxSelectionIndex;

			}
		}
		/// <summary>
		/// Here p is the marker's x pixel position. The position is valid only strictly inside the
		/// plotter: with newPlotterWidth = 800, p = 0 or 799 counts as off screen, while p = 400
		/// reads column 400.
		/// </summary>
		private void getListBoxContentsAtMarkerA() {
			int p = (int)patternGeneratorrMouse.tMarkerACoordinates;

			if (p > 0 && p < newPlotterWidth - 1) {
				refLineIsOffScreen = false;
			}
			else {
				refLineIsOffScreen = true;
			}

			// When off screen, the clock label and every row show "U" instead of a value.
			if (refLineIsOffScreen) {
				labelClockValueAtRef.Content = "U";
			}
			else if (patternPlotter.clock[p]) {
				labelClockValueAtRef.Content = "1";
			}
			else {
				labelClockValueAtRef.Content = "0";
			}

			labelClockValueAtRef.Padding = new Thickness(-1, 0, 0, 0);
			labelClockValueAtRef.HorizontalContentAlignment = HorizontalAlignment.Center;

			while (this.listBoxValueAtRef.Items.Count > 0) {
				listBoxValueAtRef.Items.RemoveAt(0);
			}


			for (int q = 0; q < numberOfItemsInTheListBox; q++) {
				int itemHeight = itemSize[inThisPositionIs[q]];
				ListBoxItem item = new ListBoxItem();
				item.Height = itemHeight;
				item.Foreground = Brushes.Lime;
				item.FontSize = 12;
				item.FontFamily = new FontFamily("Arial");
				item.FontWeight = FontWeights.Normal;
				item.Background = rang2;
				item.BorderThickness = new Thickness(0, 1, 0, 0);
				item.BorderBrush = Brushes.Black;
				item.HorizontalContentAlignment = HorizontalAlignment.Center;

				// The off-screen test comes first, so plotlabels and bitValue are not read at an
				// edge or outside position.
				if (refLineIsOffScreen) {
					item.Content = "U";
				}
				else if (inThisPositionIs[q] % (maxNumberOfChannels + 1) == maxNumberOfChannels) {
					int g = inThisPositionIs[q] / (maxNumberOfChannels + 1);
					item.Content = patternPlotter.plotlabels[g, p];
				}
				else {
					int bitvalue = 0;
					if (patternPlotter.bitValue[inThisPositionIs[q] % (maxNumberOfChannels + 1), p]) {
						bitvalue = 1;
					}
					else {
						bitvalue = 0;
					}

					item.Content = Convert.ToString(bitvalue);
				}

				this.listBoxValueAtRef.Items.Add(item);
				this.listBoxValueAtRef.SelectedIndex = listBoxSelectionIndex;
			}


			// XOR is true only when the off-screen state differs from the previous call, so the
			// plotter resizing setup runs once per transition, not on every refresh.
			if (refLineIsOffScreen ^ this.previousRefLineIsOffScreen) {
				this.getPlotterResizingSetUp();
				
			}

			// Saved for the transition test on the next call.
			previousRefLineIsOffScreen = refLineIsOffScreen;
		}
		/// <summary>
		/// Fills the trigger readout from the packed trigger value instead of a sample column. Bit
		/// p of valueOfTheDataAtTheTrigger becomes channel p; for example, a value of 5 sets
		/// channels 0 and 2 and clears the rest.
		/// </summary>
		private void getListBoxContentsAtTrigger() {
			bool[] trigData = new bool[maxNumberOfChannels];

			for (int p = 0; p < maxNumberOfChannels; p++) {
				if ((patternPlotter.valueOfTheDataAtTheTrigger >> p) % 2 == 1) {
					trigData[p] = true;
				}
				else {
					trigData[p] = false;
				}
			}

			// The trigger clock value is always shown as "0".
			labelClockValueAtTrigger.Content = "0";
			labelClockValueAtTrigger.HorizontalContentAlignment = HorizontalAlignment.Center;
			labelClockValueAtTrigger.Padding = new Thickness(-1, 0, 0, 0);
			while (this.listBoxValueAtTrigger.Items.Count > 0) {
				listBoxValueAtTrigger.Items.RemoveAt(0);
			}

			for (int q = 0; q < numberOfItemsInTheListBox; q++) {
				int itemHeight = itemSize[inThisPositionIs[q]];
				ListBoxItem item = new ListBoxItem();
				item.Height = itemHeight;
				item.Foreground = Brushes.Lime;
				item.FontSize = 12;
				item.FontFamily = new FontFamily("Arial");
				item.FontWeight = FontWeights.Normal;
				item.Background = rang1;
				item.BorderThickness = new Thickness(0, 1, 0, 0);
				item.BorderBrush = Brushes.Black;
				item.HorizontalContentAlignment = HorizontalAlignment.Center;

				// Group header rows stay blank here because there is no group value at the
				// trigger.
				if (inThisPositionIs[q] % (maxNumberOfChannels + 1) == maxNumberOfChannels) {
					item.Content = "";
				}
				else {
					int bitvalue = 0;
					// A remainder below maxNumberOfChannels is guaranteed on this branch, so it
					// always fits within trigData.
					if (trigData[inThisPositionIs[q] % (maxNumberOfChannels + 1)]) {
						bitvalue = 1;
					}
					else {
						bitvalue = 0;
					}

					item.Content = Convert.ToString(bitvalue);
				}

				this.listBoxValueAtTrigger.Items.Add(item);
				this.listBoxValueAtTrigger.SelectedIndex = listBoxSelectionIndex;
			}

		}
		/// <summary>
		/// Each call polls many flags in a fixed order and acts on those that are set. Most
		/// one-shot flags are cleared right after they are handled. The add and remove arrays are
		/// read only at their current index and are not cleared here.
		/// </summary>
		private void update(object sender, System.EventArgs e) {
			//************* DISPLAY DATE AND TIME *************//
			String timeDataString = string.Format(("{0,-155}"), (DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy")));
			// The label is assigned only when the formatted text changes, which happens at most
			// once a minute given the hh:mm format.
			if (previousTime != timeDataString) {
				labelTime.Content = timeDataString;
				previousTime = timeDataString;
			}

			// XOR catches the math window being added or removed, and getSetUp then runs once for
			// that change.
			if (previousmathWindow ^ mathWindowIsAdded) {
				this.getSetUp();
				previousmathWindow = mathWindowIsAdded;
			}

			if (addGroup[groupIndexToBeAdded]) {
				this.addGroupsToTheListBoxes(groupIndexToBeAdded);
			}

			// The selection index is located before the group leaves the list boxes.
			if (removeGroup[groupIndexToBeRemoved]) {
				this.findGroupSelectionIndex(groupIndexToBeRemoved);
				this.removeGroupsFromTheListBoxes(groupIndexToBeRemoved);
			}

			if (addSignal[signalIndexToBeAdded]) {
				this.addSignalsToTheListBoxes(signalIndexToBeAdded);
			}

			// Remove all applies the single-signal removal steps to every channel, then clears the
			// request so it runs only once. Because of the else-if, a pending single-signal
			// removal waits for a later call.
			if (patterngeneratorSignalWindow.pRemoveAllSignals) {
				for (int p = 0; p < maxNumberOfChannels; p++) {
					this.signalIndexToBeRemoved = p;
					this.removeSignal[p] = true;
					this.isTheChannelDisplayed[p] = false;
					this.findSignalSelectionIndex(p);
					this.removeSignalsFromTheListBoxes(p);
				}

				patterngeneratorSignalWindow.pRemoveAllSignals = false;
			}
			else if (removeSignal[signalIndexToBeRemoved]) {
				this.findSignalSelectionIndex(signalIndexToBeRemoved);
				this.removeSignalsFromTheListBoxes(signalIndexToBeRemoved);
			}

			if (addGroupWindow) {
				this.makeGroupWindow();
				addGroupWindow = false;
			}

			if (addSignalWindow) {
				this.makeSignalWindow();
				addSignalWindow = false;
			}

			if (addProtocolWindow) {
				this.makeProtocolWindow();
				addProtocolWindow = false;
			}

			// The clock rate boxes stay locked while any of the group, signal or protocol windows
			// is open.
			if (groupWindowIsAdded || signalWindowIsAdded || protocolWindowIsAdded) {
				textBoxClockrate.IsEnabled = false;
				textBoxExternalClockrate.IsEnabled = false;
			}
			else {
				textBoxClockrate.IsEnabled = true;
				textBoxExternalClockrate.IsEnabled = true;
			}
			// A pending refill rebuilds the names and, if their marker columns exist, the T1 and
			// T2 readouts, then syncs the selection across all list boxes.
			if (fillListBoxes) {
				fillListBoxes = false;
				this.fillSignalNames();
				if (addMarkers && v1ColumnIsAdded) {
					this.getListBoxContentsAtT1();
				}
				if (addMarkers && v2ColumnIsAdded) {
					this.getListBoxContentsAtT2();
				}
				this.makeAllListBoxSelectionsTheSame();
			}

			// whichOneToUpdate cycles 0 to 4. T1 is rebuilt on 0, T2 on 1 and the reference marker
			// on 3, while 2 and 4 rebuild nothing. Each readout therefore refreshes on one call in
			// five.
			whichOneToUpdate++;
			whichOneToUpdate %= 5;

			if (addMarkers) {
				if (v1ColumnIsAdded && whichOneToUpdate == 0) {
					this.getListBoxContentsAtT1();
				}

				if (v2ColumnIsAdded && whichOneToUpdate == 1) {
					this.getListBoxContentsAtT2();
				}
			}

			if (addRefMarker && markerRefColumnIsAdded && whichOneToUpdate == 3) {
				this.getListBoxContentsAtMarkerA();
			}

			// getHorizontalDrag resets deltaXPosition to 0, so each drag step is applied once.
			if (patternGeneratorrMouse.deltaXPosition != 0) {
				this.getHorizontalDrag();
			}

			// previousRefLineXPosition is updated only inside getMiniRefLine, so this keeps firing
			// until the mini reference line has been placed.
			if (patternGeneratorrMouse.refLineXPosition != previousRefLineXPosition) {
				this.getMiniRefLine();
			}

			// minimemoryIsMoving is cleared first so getMiniRefLine can run. It is set only when
			// the buffer symbol itself is dragged, and it then stays set, blocking getMiniRefLine
			// until this block runs again.
			if (bufferLabelMouseMovementdelta != 0) {
				this.minimemoryIsMoving = false;
				if (movingMiniRefLine) {
					this.getMiniRefLine();
				}
				else {
					this.minimemoryIsMoving = true;
					this.getBufferSymbol();
				}
			}

			this.getColor();

			// A rename or similar change asks each open window to close; the flag is consumed
			// here.
			if (updategroupAndSignalWindowsForAChange) {
				if (groupWindowIsAdded) {
					closeGroupWindow = true;
				}
				if (signalWindowIsAdded) {
					closeSignalWindow = true;
				}
				if (protocolWindowIsAdded) {
					closeProtocolWindow = true;
				}
				updategroupAndSignalWindowsForAChange = false;
			}

			// The previous width value is not updated in this method, so the resize setup repeats
			// until something else stores it.
			if (previousMaxNumberOfPixelsCharactersInThedataFormat != maxNumberOfPixelsCharactersInThedataFormat) {
				this.getPlotterResizingSetUp();
			}

			if (patternGeneratorProtocols.refLineIsNeeded) {
				patternGeneratorProtocols.refLineIsNeeded = false;
				this.addMarkerLine();
			}

			if (PatterngeneratorStateList.memoryOffsetIsChanged) {
				this.getLabels();
				PatterngeneratorStateList.memoryOffsetIsChanged = false;
			}
		}
		/// <summary>
		/// deltaXPosition is measured in plotter widths, because it is multiplied by memorySpan.
		/// Example: memorySize 10000, memorySpan 1000, click origin 500, delta 0.3 gives offset
		/// 200; a delta of -10 gives 10500, which is clamped to 9000.
		/// </summary>
		private void getHorizontalDrag() {
			double deltaSamples = patternGeneratorrMouse.deltaXPosition * memorySpan;
			double tempBufferSize = SignalGenerator.memorySize - memorySpan;

			memoryOffset = (timeOriginAtTheClickOfTheMouseLeftButton - deltaSamples);

			// The offset is clamped to the range 0 to memorySize - memorySpan. The lower clamp is
			// applied last, so a span larger than memory yields 0.
			if (memoryOffset > tempBufferSize) {
				memoryOffset = tempBufferSize;
			}
			if (memoryOffset < 0) {
				memoryOffset = 0;
			}

			patternGeneratorrMouse.deltaXPosition = 0;
			this.getLabels();
		}

		/// <summary>
		/// Works like the horizontal drag, but the delta is scaled by the whole memory size.
		/// Example: a delta of 0.1 over 10000 samples moves the view by 1000 samples before
		/// clamping.
		/// </summary>
		private void getBufferSymbol() {

			double deltaSamples = bufferLabelMouseMovementdelta * SignalGenerator.memorySize;
			double tempBufferSize = SignalGenerator.memorySize - memorySpan;

			memoryOffset = (timeOriginAtTheClickOfTheMouseLeftButton - deltaSamples);

			if (memoryOffset > tempBufferSize) {
				memoryOffset = tempBufferSize;
			}
			if (memoryOffset < 0) {
				memoryOffset = 0;
			}

			bufferLabelMouseMovementdelta = 0;
			this.getLabels();

		}
		/// <summary>
		/// Computes the reference position as a fraction of memory from 0 to 1, then places the
		/// mini marker from it. The position is skipped while the buffer symbol is being dragged,
		/// and it is not recomputed when settings are recalled.
		/// </summary>
		private void getMiniRefLine() {

			if (minimemoryIsMoving == false) {
				if (settingsAreRecalled == false) {
					if (patternGeneratorrMouse.miniRefPositionMustChangeBecauseOfMouse) {
						// Mouse case example: offset 2000, x 400, span 1000, width 800, memory
						// 10000 gives (2000 + 500) / 10000 = 0.25. That value becomes the start
						// point for later mini-marker drags.
						this.refPositionInTheMemoryNormalized = (memoryOffset +
						(patternGeneratorrMouse.refLineXPosition * memorySpan / newPlotterWidth)) / SignalGenerator.memorySize;
						patternGeneratorrMouse.miniRefPositionMustChangeBecauseOfMouse = false;
						startingRefPositionNormalized = this.refPositionInTheMemoryNormalized;

					}
					else {
						// In the mini-marker drag case, the position moves opposite to the drag
						// delta from the stored start.
						refLinePositionMustChangeBeauseOfMini = true;
						this.refPositionInTheMemoryNormalized = startingRefPositionNormalized - bufferLabelMouseMovementdelta;
					}

					// On either clamp the drag delta is zeroed, which stops further movement in
					// that direction.
					if (this.refPositionInTheMemoryNormalized > 1) {
						this.refPositionInTheMemoryNormalized = 1;
						bufferLabelMouseMovementdelta = 0;
					}

					if (this.refPositionInTheMemoryNormalized < 0) {
						this.refPositionInTheMemoryNormalized = 0;
						bufferLabelMouseMovementdelta = 0;
					}
				}

				double miniRefHorizontalPosition = 0;

				// The mini strip maps the 0 to 1 range onto 591 pixels starting at x = 389.
				// Example: 0.25 gives 147.75 + 389 = 536.75, so the border sits at 540.75 and the
				// label at 524.75.
				miniRefHorizontalPosition = 591 * this.refPositionInTheMemoryNormalized;
				borderMiniRefHorzitontalPosition = miniRefHorizontalPosition + 389;
				borderMiniRef.Margin = new Thickness(borderMiniRefHorzitontalPosition + 4, 54, 0, 0);
				LabelMiniRef.Margin = new Thickness(borderMiniRefHorzitontalPosition - 12, 32, 0, 0);

				// Example: 0.25 of 10000 samples gives memory location 2500.
				memoryLocationOfRefLine = (int)(SignalGenerator.memorySize * this.refPositionInTheMemoryNormalized);
				previousRefLineXPosition = patternGeneratorrMouse.refLineXPosition;
			}
		}
		/// <summary>
		/// While the color picker c is open, its current color is copied on every call to the clock
		/// color (when nothing is selected) or to the selected item in both color sets. The plot
		/// list is then rebuilt. Closing the palette removes c and stops the copying.
		/// </summary>
		private void getColor() {
			if (ColorPicker.closeColorPallet) {
				mainGrid.Children.Remove(c);
				this.colorIsDone = true;
				ColorPicker.closeColorPallet = false;
			}

			if (!colorIsDone) {
				if (listBoxSelectionIndex == -1) {
					redColorClock = c.SelectedColor.R;
					greenColorClock = c.SelectedColor.G;
					blueColorClock = c.SelectedColor.B;
				}
				else {

					redC[inThisPositionIs[listBoxSelectionIndex]] = c.SelectedColor.R;
					greenC[inThisPositionIs[listBoxSelectionIndex]] = c.SelectedColor.G;
					blueC[inThisPositionIs[listBoxSelectionIndex]] = c.SelectedColor.B;

					redColor[inThisPositionIs[listBoxSelectionIndex]]
							= c.SelectedColor.R;
					greenColor[inThisPositionIs[listBoxSelectionIndex]]
							= c.SelectedColor.G;
					blueColor[inThisPositionIs[listBoxSelectionIndex]]
							= c.SelectedColor.B;

					// When the selected row is a group header that is not the last row, and the
					// next row is a group member, the color is also applied to the
					// numberOfelementsInTheGroup[g1] rows that follow the header.
					if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels && (listBoxSelectionIndex < numberOfItemsInTheListBox - 1)) {
						int g1 = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
						if (inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels && (inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1)) != maxNumberOfChannels) {
							for (int p = 1; p < 1 + numberOfelementsInTheGroup[g1]; p++) {
								int q = inThisPositionIs[listBoxSelectionIndex + p];

								redC[q] = c.SelectedColor.R;
								greenC[q] = c.SelectedColor.G;
								blueC[q] = c.SelectedColor.B;

								redColor[q] = c.SelectedColor.R;
								greenColor[q] = c.SelectedColor.G;
								blueColor[q] = c.SelectedColor.B;
							}
						}

					}
				}

				this.getTheListForThePlotter();
			}
		}

		private void getNewZoom() {

			// Example: a span of 1000 over 10000 samples gives a zoom factor of 0.1. Multiplying
			// by 1.0 keeps the division floating point.
			logicZoomFactor = (memorySpan * 1.0) / SignalGenerator.memorySize;

			this.getLabels();
		}

		private void menuColor_Click(object sender, RoutedEventArgs e) {
			// Only one picker is opened at a time. Removing c before adding it means the grid
			// never holds it twice and it ends up last among the children.
			if (colorIsDone) {
				this.isColorHighLightDone = false;
				mainGrid.Children.Remove(c);
				mainGrid.Children.Add(c);
				c.Margin = new Thickness(-520, mousePositionY - 300, 0, 0);
				this.colorIsDone = false;
			}
		}

		/// <summary>
		/// Renaming is allowed only for rows whose item is at most maxNumberOfChannels, or for
		/// group headers. The row's list item is swapped for the shared item hosting textBoxRename,
		/// prefilled with the old name. isRenameDone blocks a second rename until getRename
		/// succeeds, and any exception, such as a -1 selection index, leaves everything unchanged.
		/// </summary>
		private void menuRename_Click(object sender, RoutedEventArgs e) {
			try {
				if (inThisPositionIs[listBoxSelectionIndex] <= maxNumberOfChannels || inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels) {
					if (this.isRenameDone) {
						this.renameSelectionIndex = listBoxSelectionIndex;
						this.mainGrid.Children.Remove(c);
						ListBoxItem selectedItem = listBoxChannelNames.Items[renameSelectionIndex] as ListBoxItem;
						selectedName = selectedItem.Content.ToString();

						listBoxChannelNames.Items.RemoveAt(renameSelectionIndex);

						this.itemForTheRenameTextBox.Height = itemSize[inThisPositionIs[renameSelectionIndex]];
						this.itemForTheRenameTextBox.Content = null;
						this.itemForTheRenameTextBox.Content = this.textBoxRename;
						listBoxChannelNames.Items.Insert(renameSelectionIndex, itemForTheRenameTextBox);




						textBoxRename.Text = selectedName;
						this.isRenameDone = false;

					}

				}

			}
			catch {
			}
		}

		private void textBoxRename_TextChanged(object sender, TextChangedEventArgs e) {
		}

		/// <summary>
		/// Validates and applies the typed name. An empty name is rejected. A name that matches any
		/// channel or group name is rejected unless it equals the row's old name, so keeping the
		/// same name is allowed.
		/// </summary>
		private void getRename() {
			try {
				if (textBoxRename.Text == "") {
					MessageBox.Show("Please enter a valid name.");
				}
				else {
					bool redundant = false;
					for (int p = 0; p < maxNumberOfChannels; p++) {
						if (textBoxRename.Text == modifiedChannelNames[p] && textBoxRename.Text != selectedName) {
							redundant = true;
							break;
						}
					}

					for (int q = 0; q < maxNumberOfGroups; q++) {
						if (textBoxRename.Text == groupNames[q] && textBoxRename.Text != selectedName) {
							redundant = true;
							break;
						}
					}

					if (redundant) {
						MessageBox.Show("The name '" + textBoxRename.Text + "' is a duplicate. Please enter a different name.", this.Title);
					}
					else {
						// A header row writes to groupNames. Any other row reaches here only with
						// an item below maxNumberOfChannels, so the item number is itself the
						// channel index.
						if (inThisPositionIs[renameSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels) {
							int g = inThisPositionIs[renameSelectionIndex] / (maxNumberOfChannels + 1);

							groupNames[g] = textBoxRename.Text;
						}
						else {
							int ch = inThisPositionIs[renameSelectionIndex];
							modifiedChannelNames[ch] = textBoxRename.Text;
						}

						// Setting fillListBoxes makes the next update call rebuild the names list,
						// which replaces the text box row with a normal item.
						fillListBoxes = true;
						textBoxRename.Foreground = Brushes.Black;
						this.isRenameDone = true;
						updategroupAndSignalWindowsForAChange = true;
					}
				}

			}
			catch (Exception) {
				// On an exception the text turns red, and a message appears only when the attempt
				// came from pressing Return.
				this.textBoxRename.Foreground = Brushes.Red;
				if (renameIsPressed) {
					MessageBox.Show("Please enter a valid name.");
				}


			}
		}

		private void textBoxRename_KeyDown(object sender, KeyEventArgs e) {
			if (e.Key == Key.Return) {
				// renameIsPressed is true only for the duration of this call, which tells
				// getRename the attempt came from the keyboard.
				renameIsPressed = true;
				getRename();
				renameIsPressed = false;
			}
		}

		private void nextRisingEdge_Click(object sender, RoutedEventArgs e) {
			this.getNextRisingPoint();
		}

		private void lastRisingEdge_Click(object sender, RoutedEventArgs e) {
			this.getLastRisingPoint();
		}

		private void nextFallingEdge_Click(object sender, RoutedEventArgs e) {
			this.getNextFallingPoint();
		}

		private void lastFallingEdge_Click(object sender, RoutedEventArgs e) {
			this.getLastFallingPoint();
		}

		/// <summary>
		/// Searches forward from the first sample past the visible window for a low-to-high step in
		/// the selected channel, recording the low sample. If no edge is found, the previous
		/// memoryShiftToFindTheRequiredEdge is reused, so the view recenters on it.
		/// </summary>
		private void getNextRisingPoint() {
			this.getSelectedDataBits();
			for (int p = (int)(memoryOffset + memorySpan); p < SignalGenerator.memorySize - 1; p++) {
				if (selectedBits[p] == false && selectedBits[p + 1] == true) {
					this.memoryShiftToFindTheRequiredEdge = p;
					break;
				}
			}
			this.getTheRequiredViewNowThatTheEdgeHasBeenFound();
		}

		private void getNextFallingPoint() {
			this.getSelectedDataBits();
			// Forward falling-edge search: it records the last high sample before the signal
			// drops.
			for (int p = (int)(memoryOffset + memorySpan); p < SignalGenerator.memorySize - 1; p++) {
				if (selectedBits[p] == true && selectedBits[p + 1] == false) {
					this.memoryShiftToFindTheRequiredEdge = p;
					break;
				}
			}
			this.getTheRequiredViewNowThatTheEdgeHasBeenFound();
		}

		private void getLastRisingPoint() {
			this.getSelectedDataBits();
			// The backward search starts just left of the view and stops at p = 1, so sample 0 is
			// compared only as p - 1. The sample recorded is the high one after the rise.
			for (int p = (int)(memoryOffset) - 1; p > 0; p--) {
				if (selectedBits[p] == true && selectedBits[p - 1] == false) {
					this.memoryShiftToFindTheRequiredEdge = p;
					break;
				}
			}
			this.getTheRequiredViewNowThatTheEdgeHasBeenFound();
		}

		private void getLastFallingPoint() {
			this.getSelectedDataBits();

			// Backward falling-edge search: it records the low sample after the fall.
			for (int p = (int)(memoryOffset) - 1; p > 0; p--) {
				if (selectedBits[p] == false && selectedBits[p - 1] == true) {
					this.memoryShiftToFindTheRequiredEdge = p;
					break;
				}
			}

			this.getTheRequiredViewNowThatTheEdgeHasBeenFound();
		}
		/// <summary>
		/// Centers the view on the found edge. Example with span 1000: edge 5000 gives offset 4502
		/// and end 5502. With memory 10000, edge 9900 gives end 10402, which becomes end 9999 and
		/// offset 8999. The offset is clamped to 0 if it would go negative.
		/// </summary>
		private void getTheRequiredViewNowThatTheEdgeHasBeenFound() {
			memoryOffset = memoryShiftToFindTheRequiredEdge - (memorySpan / 2) + 2;
			int memoryPointAtTheEndOfTheGrid = (int)(memorySpan + memoryOffset);

			if (memoryOffset < 0) {
				memoryOffset = 0;
				memoryPointAtTheEndOfTheGrid = (int)(memorySpan + memoryOffset);
			}

			if (memoryPointAtTheEndOfTheGrid > SignalGenerator.memorySize - 1) {
				memoryPointAtTheEndOfTheGrid = SignalGenerator.memorySize - 1;
				memoryOffset = (int)(memoryPointAtTheEndOfTheGrid - memorySpan);

				if (memoryOffset < 0) {
					memoryOffset = 0;
					memoryPointAtTheEndOfTheGrid = (int)(memorySpan + memoryOffset);
				}
			}
			// Any open menu is hidden before getSetUp redraws the view.
			EditorchOptionMenu.Visibility = Visibility.Hidden;
			chOptionMenu.Visibility = Visibility.Hidden;
			dataFormatMenu.Visibility = Visibility.Hidden;
			columnMenu.Visibility = Visibility.Hidden;
			removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
			this.getSetUp();

		}
		/// <summary>
		/// Copies the selected channel's samples into selectedBits for the edge searches. If
		/// nothing is selected or a group header is selected, selectedBits is left as it was, so
		/// the search runs on the last channel copied.
		/// </summary>
		private void getSelectedDataBits() {
			if (listBoxSelectionIndex > -1) {
				bool dataIsSelected = false;
				int g = inThisPositionIs[listBoxSelectionIndex];
				if (g >= maxNumberOfChannels) {
					if (g % (maxNumberOfChannels + 1) == maxNumberOfChannels) {
						dataIsSelected = true;
					}
				}

				int unresolvedChannel = (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1));

				if (dataIsSelected == false) {
					for (int p = 0; p < SignalGenerator.memorySize; p++) {
						this.selectedBits[p] = this.dataBits[unresolvedChannel, p];
					}
				}
			}
		}

		private void chOptionMenu_MouseLeave(object sender, MouseEventArgs e) {
			hideOptionMenu();
		}

		private void hideOptionMenu() {
			chOptionMenu.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Records the clicked sample and clears the selection. In editor mode with the menu
		/// hidden, it finds the row under the mouse, highlights it in white after saving its color
		/// in rC, gC and bC, and prepares a bit edit on that row.
		/// </summary>
		private void plotterGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			this.initialEditPoint = (int) patternGeneratorrMouse.memoryPosition;

			this.listBoxSelectionIndex = -1;
			this.makeAllListBoxSelectionsTheSame();

			if (previousListBoxSelectionIndex > -1) {
				this.dimColorChange[previousListBoxSelectionIndex] = false;
			}

			if (ColorPicker.coloringIsDone) {
				this.clearScreen();
			}

			//**** EDITING CODE STARTS FROM HERE ******//
			if (editorIsActive) {
				if (!editrMenu.IsVisible) {
					doEditing = true;
					var d = e.GetPosition(null);
					// The window y is offset by 30 and then 193 to index the row table. For
					// example, y = 300 gives 77, which is then clamped to the table's range.
					double mouseVerticalPoint = d.Y - 30;
					int verticalCorFinder = (int)mouseVerticalPoint - 193;
					if (verticalCorFinder < 0) {
						verticalCorFinder = 0;
					}

					if (verticalCorFinder > inThisVerticalCoordinatesIs.Length - 1) {
						verticalCorFinder = inThisVerticalCoordinatesIs.Length - 1;
					}

					indexOfTheItemThatIsBeingEdited = inThisVerticalCoordinatesIs[verticalCorFinder];
					itemChosen = inThisPositionIs[indexOfTheItemThatIsBeingEdited];

					dimColorChange[itemChosen] = true;
					rC = redColor[itemChosen];
					gC = greenColor[itemChosen];
					bC = blueColor[itemChosen];
					redColor[itemChosen] = 255;
					greenColor[itemChosen] = 255;
					blueColor[itemChosen] = 255;


					// Clicks in the bottom 26 rows of the table set the value to 1000, which marks
					// no editable row and disables editing.
					if (verticalCorFinder > patternPlotter.verticalMax - 6 - 20) {
						indexOfTheItemThatIsBeingEdited = 1000;
						doEditing = false;
					}

					if (indexOfTheItemThatIsBeingEdited != 1000) {
						// Example with maxNumberOfChannels = 16: rows 0 and 17 pass, while rows 16
						// and 32 are skipped. Row 17 reduces to channel 0.
						if ((indexOfTheItemThatIsBeingEdited % maxNumberOfChannels) != 0 || indexOfTheItemThatIsBeingEdited == 0) {
							indexOfTheItemThatIsBeingEdited %= (maxNumberOfChannels + 1);
							this.logic = false;
							if (indexOfTheItemThatIsBeingEdited < maxNumberOfChannels) {
								// The drawn level is the inverse of the clicked bit, so dragging
								// toggles the clicked level.
								if (this.dataBits[indexOfTheItemThatIsBeingEdited, initialEditPoint] == false) {
									this.logic = true;
								}

								// The snapshot of the whole row lets getEdited restore samples
								// that leave the dragged span as the drag shrinks.
								for (int p = 0; p < SignalGenerator.memorySize; p++) {
									tempBits[p] = this.dataBits[indexOfTheItemThatIsBeingEdited, p];
								}
							}
						}
					}
				}
			}
			//**** EDITING CODE ENDS HERE ******//


			if (editrMenu.IsVisible) {
				// A click while the editor menu is shown only dismisses the menu and restores the
				// saved row color.
				editrMenu.Visibility = Visibility.Hidden;
				mainGrid.Children.Remove(stackPanelMemory);

				redColor[itemChosen] = rC;
				greenColor[itemChosen] = gC;
				blueColor[itemChosen] = bC;
				dimColorChange[itemChosen] = false;

			}



		}

		private void plotterGrid_MouseLeave(object sender, MouseEventArgs e) {
			this.stopEditing();
			Mouse.OverrideCursor = Cursors.Arrow;
		}

		private void plotterGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
			this.stopEditing();
		}

		/// <summary>
		/// Applies the final drag position, restores the highlighted row's color and ends the drag.
		/// It is shared by button release and by the mouse leaving the plotter.
		/// </summary>
		private void stopEditing() {
			if (editorIsActive) {
				if (!editrMenu.IsVisible) {
					if (doEditing) {
						this.getEdited(indexOfTheItemThatIsBeingEdited);
					}
				}

				if (!editrMenu.IsVisible) {
					redColor[itemChosen] = rC;
					greenColor[itemChosen] = gC;
					blueColor[itemChosen] = bC;
					dimColorChange[itemChosen] = false;
				}
				doEditing = false;
			}
		}
		private void plotterGrid_MouseMove(object sender, MouseEventArgs e) {
			if (editorIsActive) {
				if (!editrMenu.IsVisible) {
					if (doEditing) {
						this.getEdited(indexOfTheItemThatIsBeingEdited);
					}
				}
			}
		}

		/// <summary>
		/// Paints samples from initialEditPoint to the mouse position with logic. The rejected rows
		/// are the nonzero multiples of maxNumberOfChannels, which include the group header
		/// remainder.
		/// </summary>
		private void getEdited(int index) {
			if ((index % maxNumberOfChannels) == 0 && index > 0) {
				String text;
				text = "Please use the group window (click on the groups...)  to edit groups.";
				MessageBox.Show(text, this.Title);
				this.doEditing = false;
				return;
			}


			if (!editrMenu.IsVisible) {
				// Forward example: a start of 100 with the mouse at 140 sets samples 100 to 140.
				// Samples 141 to the end are restored from tempBits, so dragging back to 120
				// restores 121 to 140.
				if (initialEditPoint <= patternGeneratorrMouse.memoryPosition) {
					for (int p = initialEditPoint; p < (patternGeneratorrMouse.memoryPosition) + 1; p++) {
						this.dataBits[index, p] = this.logic;
					}

					for (int p = (int)(patternGeneratorrMouse.memoryPosition) + 1; p < SignalGenerator.memorySize; p++) {
						this.dataBits[index, p] = tempBits[p];
					}
				}
				else {
					// Backward drag: samples from the start down to the mouse are set, and all
					// samples below the mouse are restored from the snapshot.
					for (int p = initialEditPoint; p > (patternGeneratorrMouse.memoryPosition) - 1; p--) {
						dataBits[index, p] = this.logic;
					}

					for (int p = (int)(patternGeneratorrMouse.memoryPosition) - 1; p >= 0; p--) {
						dataBits[index, p] = tempBits[p];
					}
				}
			}


		}

		private void plotterGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e) {

			// A right-button release restores the row's saved color in editor mode, and also when
			// it closes the editor menu.
			if (editorIsActive) {
				redColor[itemChosen] = rC;
				greenColor[itemChosen] = gC;
				blueColor[itemChosen] = bC;
				dimColorChange[itemChosen] = false;
			}

			if (editrMenu.IsVisible) {
				editrMenu.Visibility = Visibility.Hidden;
				mainGrid.Children.Remove(stackPanelMemory);

				redColor[itemChosen] = rC;
				greenColor[itemChosen] = gC;
				blueColor[itemChosen] = bC;
				dimColorChange[itemChosen] = false;

			}
		}
		private void getTextEditor() {
		}
	}

}
