/*
 * Drives the plotter side of the pattern generator window. It maps the visible memory window
 * (memoryOffset and memorySpan) onto the mini buffer strip, and zooms out, pans by dragging or
 * jump-to-edge, and moves the mini reference line. It also rebuilds the value columns at cursors
 * T1 and T2, marker A and the trigger, and handles recolouring, renaming and mouse editing of
 * signals. The update handler polls flags set by other windows and by the mouse handlers, and
 * dispatches the matching work; most view changes end in getLabels or getSetUp to redraw. Rows are
 * addressed through inThisPositionIs, which maps a list position to an item code. A code where
 * code % (maxNumberOfChannels + 1) == maxNumberOfChannels is a group header for group code /
 * (maxNumberOfChannels + 1); any other code gives a channel bit index as code %
 * (maxNumberOfChannels + 1).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;

namespace DorroVex
{
    public partial class PatternGenerator : Window
    {
        /// <summary>
        /// adjust the buffer position
        /// </summary>
        private void adjustBufferPosition()
        {
            // Memory fractions are scaled by 588 pixels and offset by 391. Example with memorySize
            // 4000, memorySpan 1000 and memoryOffset 2000: width = 0.25 * 588 = 147 and left = 391
            // + 0.5 * 588 = 685.
            Double radius = 588;
            Double width = (memorySpan / SignalGenerator.memorySize) * radius;
            Double start = 391;
            Double bufferForSpan = start + (memoryOffset / SignalGenerator.memorySize) * radius;
            // The width has a floor of 10, so a deep zoom still leaves a visible mark; a span of
            // 1/100 of memory gives 5.88, which becomes 10.
            if (width < 10)
            {
                width = 10;
            }
            // The left position is capped at 970 while the width is left as computed, so near the
            // end of memory only the start position is held back.
            if (bufferForSpan > 970)
            {
                bufferForSpan = 970;
            }
            labelBufferPosition.Width = width;
            labelBufferPosition.Margin = new Thickness(bufferForSpan, 54, 0, 0);
        }
        /// <summary>
        /// double the span of memory displayed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zoomMinus_Click(object sender, RoutedEventArgs e)
        {
            contract();

        }

        private void contract()
        {
            // Zooming out keeps the centre of the view: the offset moves left by half the old
            // span, then the span doubles. Example: offset 1000 and span 500 (centre 1250) become
            // offset 750 and span 1000, covering 750 to 1750 around the same centre.
            memoryOffset = memoryOffset - memorySpan / 2;
            // The offset is clamped to 0 before the span doubles, so near the start of memory the
            // window grows only to the right.
            if (memoryOffset < 0)
            {
                memoryOffset = 0;
            }
            memorySpan = memorySpan * 2;
            // If the doubled window would run past the end, the view jumps to the whole memory
            // instead of shifting left. Example with memorySize 4000: offset 3000 and span 800
            // become 2600 and 1600, and 4200 > 4000 gives span 4000 and offset 0.
            if (memorySpan + memoryOffset > SignalGenerator.memorySize)
            {
                memorySpan = SignalGenerator.memorySize;
                memoryOffset = 0;
            }
            // logicZoomFactor is the shown fraction of memory, here recomputed before getLabels
            // redraws with the new window.
            logicZoomFactor = memorySpan / SignalGenerator.memorySize;
            getLabels();
        }
        /// <summary>
        /// Reset the zoom to the defalut value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void resetBotton_Click(object sender, RoutedEventArgs e)
        {
            // reset runs first so that getSetUp lays out the window from the default values.
            reset();
            getSetUp();
        }
        /// <summary>
        /// get the value of the data bits at cursor T1
        /// </summary>
        private void getListBoxContentsAtT1()
        {
            // The T1 coordinate is truncated to int and used directly as the column index into
            // clock, bitValue and plotlabels, so these arrays are read by plotter column, not by
            // memory sample.
            if (patternPlotter.clock[(int)patternGeneratorrMouse.t1Coordinates])
            {
                labelClockValueAtT1.Content = "1";
            }
            else
            {
                labelClockValueAtT1.Content = "0";
            }
            // The negative left padding and centred content sit the single digit in the middle of
            // the clock cell.
            labelClockValueAtT1.Padding = new Thickness(-1, 0, 0, 0);
            labelClockValueAtT1.HorizontalContentAlignment = HorizontalAlignment.Center;
            // The list is emptied one item at a time from the front and then rebuilt from scratch
            // on every call, so no item survives from the previous refresh.
            while (listBoxValueAtT1.Items.Count > 0)
            {
                listBoxValueAtT1.Items.RemoveAt(0);
            }
            // One row is built per displayed item, in display order. inThisPositionIs gives the
            // item code, and itemSize gives that item's row height so each value row matches the
            // height stored for its item.
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                int numberOfPixelCharacters = itemSize[inThisPositionIs[i]];
                ListBoxItem itemSample = new ListBoxItem();
                itemSample.Height = (double)numberOfPixelCharacters;
                itemSample.Foreground = System.Windows.Media.Brushes.Lime;
                itemSample.FontSize = 12;
                itemSample.FontFamily = new System.Windows.Media.FontFamily("Arial");
                itemSample.FontWeight = FontWeights.Normal;
                itemSample.Background = rang2;
                itemSample.BorderThickness = new Thickness(0, 1, 0, 0);
                itemSample.BorderBrush = System.Windows.Media.Brushes.Black;
                itemSample.HorizontalContentAlignment = HorizontalAlignment.Center;
                // This tests for a group header. Example with maxNumberOfChannels 16: code 33
                // gives 33 % 17 = 16, so it is the header of group 33 / 17 = 1.
                if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    int groupIndex = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                    // Header rows show the group's label text at this column from plotlabels
                    // instead of a single bit.
                    itemSample.Content = patternPlotter.plotlabels[groupIndex, (int)patternGeneratorrMouse.t1Coordinates] ;
                }
                else
                {
                    // Channel rows show 0 or 1 for bit code % (maxNumberOfChannels + 1). With 16
                    // channels, code 20 reads bit 3.
                    int v = 0;
                    if (patternPlotter.bitValue[inThisPositionIs[i] % (maxNumberOfChannels + 1), (int)patternGeneratorrMouse.t1Coordinates])
                    {
                        v = 1;
                    }
                    itemSample.Content = Convert.ToString(v);
                }
                listBoxValueAtT1.Items.Add(itemSample);
                // SelectedIndex is reapplied after every add, so once the last row exists the
                // column's selection matches listBoxSelectionIndex; a value of -1 leaves no row
                // selected.
                listBoxValueAtT1.SelectedIndex = listBoxSelectionIndex;
                
            }
        }
        /// <summary>
        /// Get the list box contents at the cursor T2
        /// </summary>
        private void getListBoxContentsAtT2()
        {
            // This is the same rebuild as at T1 but reads the T2 coordinate and uses the rang1
            // background instead of rang2.
            if (patternPlotter.clock[(int)patternGeneratorrMouse.t2Coordinates])
            {
                labelClockValueAtT2.Content = "1";
            }
            else
            {
                labelClockValueAtT2.Content = "0";
            }
            labelClockValueAtT2.HorizontalContentAlignment = HorizontalAlignment.Center;
            labelClockValueAtT2.Padding = new Thickness(-1, 0, 0, 0);
            while (listBoxValueAtT2.Items.Count > 0)
            {
                listBoxValueAtT2.Items.RemoveAt(0);
            }
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                int numberOfPixelCharacters = itemSize[inThisPositionIs[i]];
                ListBoxItem itemSample = new ListBoxItem();
                itemSample.Height = (double)numberOfPixelCharacters;
                itemSample.Foreground = System.Windows.Media.Brushes.Lime;
                itemSample.FontSize = 12;
                itemSample.FontFamily = new System.Windows.Media.FontFamily("Arial");
                itemSample.FontWeight = FontWeights.Normal;
                itemSample.Background = rang1;
                itemSample.BorderThickness = new Thickness(0, 1, 0, 0);
                itemSample.BorderBrush = System.Windows.Media.Brushes.Black;
                itemSample.HorizontalContentAlignment = HorizontalAlignment.Center;
                if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    int groupIndex = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                    itemSample.Content = patternPlotter.plotlabels[groupIndex, (int)patternGeneratorrMouse.t2Coordinates];
 
                }
                else
                {
                    int v = 0;
                    if (patternPlotter.bitValue[inThisPositionIs[i] % (maxNumberOfChannels + 1), (int)patternGeneratorrMouse.t2Coordinates])
                    {
                        v = 1;
                    }
                    itemSample.Content = Convert.ToString(v);
                }
                listBoxValueAtT2.Items.Add(itemSample);
                listBoxValueAtT2.SelectedIndex = listBoxSelectionIndex;

            }
        }
        /// <summary>
        /// Get the list box contents at the marker A
        /// </summary>
        private void getListBoxContentsAtMarkerA()
        {
            // Marker A counts as on screen only strictly between column 0 and actualPlotterWidth -
            // 1. With a width of 800, columns 1 to 798 are read and 0 or 799 give "U".
            int coordinateX = (int)patternGeneratorrMouse.tMarkerACoordinates;
            if (coordinateX > 0 && coordinateX < actualPlotterWidth - 1)
            {
                refLineIsOffScreen = false;
            }
            else
            {
                refLineIsOffScreen = true;
            }
            if (refLineIsOffScreen)
            {
                // When the marker is off screen, the clock cell and every row show "U" and no
                // plotter array is read with that coordinate.
                labelClockValueAtRef.Content = "U";
            }
            else if (patternPlotter.clock[coordinateX])
            {
                labelClockValueAtRef.Content = "1";
            }
            else
            {
                labelClockValueAtRef.Content = "0";
            }
            labelClockValueAtRef.Padding = new Thickness(-1, 0, 0, 0);
            labelClockValueAtRef.HorizontalContentAlignment = HorizontalAlignment.Center;
            while (listBoxValueAtRef.Items.Count > 0)
            {
                listBoxValueAtRef.Items.RemoveAt(0);
            }
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                int numberOfPixelCharacters = itemSize[inThisPositionIs[i]];
                ListBoxItem itemSample = new ListBoxItem();
                itemSample.Height = (double)numberOfPixelCharacters;
                itemSample.Foreground = System.Windows.Media.Brushes.Lime;
                itemSample.FontSize = 12;
                itemSample.FontFamily = new System.Windows.Media.FontFamily("Arial");
                itemSample.FontWeight = FontWeights.Normal;
                itemSample.Background = rang2;
                itemSample.BorderThickness = new Thickness(0, 1, 0, 0);
                itemSample.BorderBrush = System.Windows.Media.Brushes.Black;
                itemSample.HorizontalContentAlignment = HorizontalAlignment.Center;

                if (refLineIsOffScreen)
                {
                    itemSample.Content = "U";
                }
                else if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    int groupIndex = inThisPositionIs[i] / (maxNumberOfChannels + 1);
                    itemSample.Content = patternPlotter.plotlabels[groupIndex, coordinateX];
   
                }
                else
                {
                    int v = 0;
                    if (patternPlotter.bitValue[inThisPositionIs[i] % (maxNumberOfChannels + 1), coordinateX])
                    {
                        v = 1;
                    }
                    itemSample.Content = Convert.ToString(v);
                }
                listBoxValueAtRef.Items.Add(itemSample);
                listBoxValueAtRef.SelectedIndex = listBoxSelectionIndex;
                
            }
            // The XOR is true only when the on/off-screen state flipped since the last call, so
            // getPlotterResizingSetUp runs once per transition rather than on every refresh. The
            // previous state is stored afterwards for the next comparison.
            if (refLineIsOffScreen ^ previousRefLineIsOffScreen)
            {
                getPlotterResizingSetUp();
            }
            previousRefLineIsOffScreen = refLineIsOffScreen;
        }
        /// <summary>
        /// Get list box contents at the trigger
        /// </summary>
        private void getListBoxContentsAtTrigger()
        {
            // The trigger value is an integer word whose bit i is read as (value >> i) % 2.
            // Example: value 5 sets bits 0 and 2 true and the rest false.
            bool[] tempTriggerBits = new bool[maxNumberOfChannels];
            for (int i = 0; i < maxNumberOfChannels; i++)
            {
                if ((patternPlotter.valueOfTheDataAtTheTrigger >> i) % 2 == 1)
                {
                    tempTriggerBits[i] = true;
                }
                else
                {
                    tempTriggerBits[i] = false;
                }
            }
            // The clock cell at the trigger is always shown as "0"; only the data bits come from
            // the trigger word.
            labelClockValueAtTrigger.Content = "0";
            labelClockValueAtTrigger.HorizontalContentAlignment = HorizontalAlignment.Center;
            labelClockValueAtTrigger.Padding = new Thickness(-1, 0, 0, 0);
            while (listBoxValueAtTrigger.Items.Count > 0)
            {
                listBoxValueAtTrigger.Items.RemoveAt(0);
            }
            for (int i = 0; i < numberOfItemsInTheListBox; i++)
            {
                int numberOfPixelCharacters = itemSize[inThisPositionIs[i]];
                ListBoxItem itemSample = new ListBoxItem();
                itemSample.Height = (double)numberOfPixelCharacters;
                itemSample.Foreground = System.Windows.Media.Brushes.Lime;
                itemSample.FontSize = 12;
                itemSample.FontFamily = new System.Windows.Media.FontFamily("Arial");
                itemSample.FontWeight = FontWeights.Normal;
                itemSample.Background = rang1;
                itemSample.BorderThickness = new Thickness(0, 1, 0, 0);
                itemSample.BorderBrush = System.Windows.Media.Brushes.Black;
                itemSample.HorizontalContentAlignment = HorizontalAlignment.Center;
                if (inThisPositionIs[i] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    // Group header rows are left blank at the trigger, since only per-bit values
                    // are taken from the trigger word.
                    itemSample.Content = "";
                }
                else
                {
                    int v = 0;
                    // On this branch the code modulo (maxNumberOfChannels + 1) is below
                    // maxNumberOfChannels, so it stays inside tempTriggerBits.
                    if (tempTriggerBits[inThisPositionIs[i] % (maxNumberOfChannels + 1)])
                    {
                        v = 1;
                    }
                    itemSample.Content = Convert.ToString(v);
                }
                listBoxValueAtTrigger.Items.Add(itemSample);
                listBoxValueAtTrigger.SelectedIndex = listBoxSelectionIndex;
            }
        }

        /// <summary>
        /// Update the any elements regardless of the the user input
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void update(object sender, EventArgs e)
        {
            // The quoted spaces in the custom format add literal leading spaces, and {0,-155}
            // left-aligns and pads to at least 155 characters. Minutes are the finest unit shown,
            // so the string and the label only change once a minute; the comparison skips a
            // redundant label write on the other calls.
            String tempTimeString = String.Format("{0,-155}", DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
            if (!(previousTime == tempTimeString))
            {
                labelTime.Content = tempTimeString;
                previousTime = tempTimeString;
            }
            // The XOR detects a change in whether the math window is added since the last call, so
            // getSetUp relays out the window once per change.
            if (previousmathWindow ^ mathWindowIsAdded)
            {
                getSetUp();
                previousmathWindow = mathWindowIsAdded;
            }
            //adding group to the plotter
            if (addGroup[groupIndexToBeAdded])
            {
                // addGroup is checked only at groupIndexToBeAdded, so at most one pending group is
                // added per call of update.
                addGroupsToTheListBoxes(groupIndexToBeAdded);
            }

            //removing groups from the Plotter
            if (removeGroup[groupIndexToBeRemoved])
            {
                // The selection index is looked up before removal, while the group's rows are
                // still in the list boxes.
                findGroupSelectionIndex(groupIndexToBeRemoved);
                removeGroupsFromTheListBoxes(groupIndexToBeRemoved);
            }
            //adding signals to the plotter
            if (addSignal[signalIndexToBeAdded])
            {
                addSignalsToTheListBoxes(signalIndexToBeAdded);
            }
            //remove all signals
            if (patterngeneratorSignalWindow.pRemoveAllSignals)
            {
                // Remove-all walks every channel, marking it for removal and not displayed before
                // removing its rows. The shared flag is then cleared so this runs once; because of
                // the else-if, no single-signal removal is processed on the same call.
                for (int i = 0; i < maxNumberOfChannels; ++i)
                {
                    signalIndexToBeRemoved = i;
                    removeSignal[i] = true;
                    isTheChannelDisplayed[i] = false;
                    findSignalSelectionIndex(i);
                    removeSignalsFromTheListBoxes(i);
                }
                patterngeneratorSignalWindow.pRemoveAllSignals = false;
            }
            //remove one signal
            else if (removeSignal[signalIndexToBeRemoved])
            {
                findSignalSelectionIndex(signalIndexToBeRemoved);
                removeSignalsFromTheListBoxes(signalIndexToBeRemoved);
            }
            //side menu windows
            if (addGroupWindow)
            {
                // Each side window flag is cleared right after its window is made, so one request
                // creates one window.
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
            ///////////////To not allow the user to change the sampling frequency
            if ((groupWindowIsAdded || signalWindowIsAdded || protocolWindowIsAdded))
            {
                // The internal and external clock rate boxes stay disabled while any of the group,
                // signal or protocol windows is open, and are re-enabled on the first call after
                // all three are closed.
                textBoxClockrate.IsEnabled = false;
                textBoxExternalClockrate.IsEnabled = false;
            }
            else
            {
                textBoxClockrate.IsEnabled = true;
                textBoxExternalClockrate.IsEnabled = true;
            }
            //fill list boxes with the data
            if (fillListBoxes)
            {
                // The flag is cleared before the rebuild, so a later request raised during it is
                // not lost. Names are refilled before the T1 and T2 columns, and then all list box
                // selections are aligned.
                fillListBoxes = false;
                fillSignalNames();

                if (addMarkers && v1ColumnIsAdded)
                {
                    getListBoxContentsAtT1();
                }

                if (addMarkers && v2ColumnIsAdded)
                {
                    getListBoxContentsAtT2();
                }

                makeAllListBoxSelectionsTheSame();
            }
            // The counter cycles 0 to 4. T1 refreshes at 0, T2 at 1 and marker A at 3, and 2 and 4
            // do nothing here, so each column is rebuilt on every fifth call instead of all three
            // at once.
            whichOneToUpdate++; whichOneToUpdate = whichOneToUpdate % 5;
            if (addMarkers)
            {
                if (v1ColumnIsAdded && whichOneToUpdate == 0)
                {
                    getListBoxContentsAtT1();
                }
                if (v2ColumnIsAdded && whichOneToUpdate == 1)
                {
                    getListBoxContentsAtT2();
                }
            }

            if (addRefMarker && markerRefColumnIsAdded && whichOneToUpdate == 3)
            {
                getListBoxContentsAtMarkerA();
            }

            // A nonzero drag delta from the mouse object pans the view, and getHorizontalDrag
            // zeroes it afterwards.
            if (patternGeneratorrMouse.deltaXPosition != 0)
            {
                getHorizontalDrag();
            }
            // getMiniRefLine runs only when the reference line's x position differs from the one
            // stored at its last run.
            if (patternGeneratorrMouse.refLineXPosition != previousRefLineXPosition)
            {
                getMiniRefLine();
            }
            // Movement of the mini buffer either drags the mini reference line or pans the view.
            // Panning sets minimemoryIsMoving, which makes getMiniRefLine do nothing until the
            // flag is cleared here on a later movement.
            if (bufferLabelMouseMovementdelta != 0)
            {
                minimemoryIsMoving = false;
                if (movingMiniRefLine)
                {
                    getMiniRefLine();
                }
                else
                {
                    minimemoryIsMoving = true;
                    getBufferSymbol();
                }
            }
            //get color
            getColor();
            //update the group and signal selection windows
            if (updategroupAndSignalWindowsForAChange)
            {
                // A rename or other change closes every open side window by raising its close
                // flag, and the request flag is cleared so this happens once.
                if (groupWindowIsAdded)
                {
                    closeGroupWindow = true;
                }
                if (signalWindowIsAdded)
                {
                    closeSignalWindow = true;
                }
                if (protocolWindowIsAdded)
                {
                    closeProtocolWindow = true;
                }
                updategroupAndSignalWindowsForAChange = false;
            }
            // Plotter layout is redone whenever the largest data-format width differs from its
            // previous value.
            if (previousMaxNumberOfPixelsCharactersInThedataFormat != maxNumberOfPixelsCharactersInThedataFormat)
            {
                getPlotterResizingSetUp();
            }
            if (patternGeneratorProtocols.refLineIsNeeded)
            {
                // The protocol request flag is cleared before addMarkerLine, so one request adds
                // one marker line.
                patternGeneratorProtocols.refLineIsNeeded = false;
                addMarkerLine();
            }
            if (PatterngeneratorStateList.memoryOffsetIsChanged)
            {
                // An offset change made by the state list relabels the plotter, then its flag is
                // reset.
                getLabels();
                PatterngeneratorStateList.memoryOffsetIsChanged = false;
            }
        }
        /// <summary>
        /// move the data around when the user hold and drag of the left mouse button
        /// </summary>
        private void getHorizontalDrag()
        {
            // deltaXPosition is scaled by the span to get samples, and the offset is set from the
            // offset captured at the click rather than added to the current one, so repeated calls
            // do not accumulate. Example: origin 2000, span 1000, delta 0.1 gives 1900; a positive
            // delta moves the view toward earlier samples.
            Double tempHorizontalDrag = patternGeneratorrMouse.deltaXPosition * memorySpan;
            Double tempMaxMemoryOffet = SignalGenerator.memorySize - memorySpan;
            memoryOffset = timeOriginAtTheClickOfTheMouseLeftButton - tempHorizontalDrag;
            // The offset is clamped to [0, memorySize - memorySpan] with the upper bound first, so
            // a span as large as memory ends at offset 0.
            if (memoryOffset > tempMaxMemoryOffet)
            {
                memoryOffset = tempMaxMemoryOffet;
            }
            if (memoryOffset < 0)
            {
                memoryOffset = 0;

            }
            // The delta is zeroed so update pans again only after the mouse reports new movement.
            patternGeneratorrMouse.deltaXPosition = 0;
            getLabels();
        }
        /// <summary>
        /// get the mini buffer to have the previous and next view
        /// </summary>
        private void getBufferSymbol()
        {
            // The panning is the same as getHorizontalDrag, but the delta is a fraction of the
            // whole memory rather than of the span. Example: delta 0.05 with memorySize 4000 moves
            // 200 samples back from the click origin.
            Double tempHorizontalDrag = bufferLabelMouseMovementdelta * SignalGenerator.memorySize;
            Double tempMaxMemoryOffet = SignalGenerator.memorySize - memorySpan;
            memoryOffset = timeOriginAtTheClickOfTheMouseLeftButton - tempHorizontalDrag;
            if (memoryOffset > tempMaxMemoryOffet)
            {
                memoryOffset = tempMaxMemoryOffet;
            }
            if (memoryOffset < 0)
            {
                memoryOffset = 0;
            }
            bufferLabelMouseMovementdelta = 0;
            getLabels();
        }
        /// <summary>
        /// gets the mini ref line to move around
        /// </summary>
        private void getMiniRefLine()
        {
            // Nothing happens while the mini buffer itself is being dragged, including the update
            // of previousRefLineXPosition.
            if (!minimemoryIsMoving)
            {
                // When settings have been recalled, the stored normalised position is kept and
                // only the marker drawing below is refreshed.
                if (!settingsAreRecalled)
                {
                    //if the refLine was moved by dragging the refLine
                    if (patternGeneratorrMouse.miniRefPositionMustChangeBecauseOfMouse)
                    {
                        // The line's plotter x position becomes a memory position and is then
                        // normalised. Example: offset 1000, span 2000, width 800, x 400 gives 1000
                        // + 400 * 2000 / 800 = 2000, and 2000 / 4000 = 0.5. That value is saved as
                        // the base for later mini-window drags.
                        refPositionInTheMemoryNormalized = (memoryOffset + patternGeneratorrMouse.refLineXPosition * memorySpan / actualPlotterWidth) / SignalGenerator.memorySize;
                        patternGeneratorrMouse.miniRefPositionMustChangeBecauseOfMouse = false;
                        startingRefPositionNormalized = refPositionInTheMemoryNormalized;
                    }
                    //if the refLine is moved by dragging the mini window 
                    else
                    {
                        refLinePositionMustChangeBeauseOfMini = true;
                        // A mini-window drag moves the line relative to the saved base, and the
                        // flag tells other code that the main reference line must follow.
                        refPositionInTheMemoryNormalized = startingRefPositionNormalized - bufferLabelMouseMovementdelta;
                    }

                    // The position is clamped to [0, 1], and zeroing the movement delta stops the
                    // drag from pushing it further out.
                    if (refPositionInTheMemoryNormalized > 1)
                    {
                        refPositionInTheMemoryNormalized = 1;
                        bufferLabelMouseMovementdelta = 0;
                    }
                    if (refPositionInTheMemoryNormalized < 0)
                    {
                        refPositionInTheMemoryNormalized = 0;
                        bufferLabelMouseMovementdelta = 0;
                    }
                }
               
                Double r = 0;
                // 0 to 1 maps to 389 to 980 pixels; the border sits 4 pixels right of this and its
                // label 12 pixels left. Example: 0.5 gives 295.5 + 389 = 684.5, and with
                // memorySize 4000 the memory location becomes 2000 after truncation.
                r = 591 * refPositionInTheMemoryNormalized;
                borderMiniRefHorzitontalPosition = r + 389;
                borderMiniRef.Margin = new Thickness(borderMiniRefHorzitontalPosition + 4, 54, 0, 0);
                LabelMiniRef.Margin = new Thickness(borderMiniRefHorzitontalPosition - 12, 32, 0, 0);
                memoryLocationOfRefLine = (int)(SignalGenerator.memorySize * refPositionInTheMemoryNormalized);

                // The handled x position is stored so update calls again only after the next move.
                previousRefLineXPosition = patternGeneratorrMouse.refLineXPosition;
            }

        }
        /// <summary>
        /// called by updating event, it gets the new color information from the color Picker class
        /// to update the list arrays for color
        /// </summary>
        private void getColor()
        {
            //if the color pallet is closed
            if (ColorPicker.closeColorPallet)
            {
                // Closing the palette takes the picker off the grid, marks colouring done and
                // resets the picker's shared flag.
                mainGrid.Children.Remove(c);
                colorIsDone = true;
                ColorPicker.closeColorPallet = false;
            }
            // While the picker is open, every call copies its current colour, so the selected item
            // follows the picker live.
            if (!colorIsDone)
            {
                //if clock is selected change the array values reserved for storing clock info
                if (listBoxSelectionIndex == -1)
                {
                    // Selection index -1 stands for the clock row, which has its own colour
                    // fields.
                    redColorClock = (byte)c.SelectedColor.R;
                    greenColorClock = (byte)c.SelectedColor.G;
                    blueColorClock = (byte)c.SelectedColor.B;
                }
                else
                {
                    // Both colour arrays are written. redColor, greenColor and blueColor are also
                    // the values the editor saves into rC, gC and bC and restores after a click.
                    redC[inThisPositionIs[listBoxSelectionIndex]] = (byte)c.SelectedColor.R;
                    greenC[inThisPositionIs[listBoxSelectionIndex]] = (byte)c.SelectedColor.G;
                    blueC[inThisPositionIs[listBoxSelectionIndex]] = (byte)c.SelectedColor.B;
                    redColor[inThisPositionIs[listBoxSelectionIndex]] = (byte)c.SelectedColor.R;
                    greenColor[inThisPositionIs[listBoxSelectionIndex]] = (byte)c.SelectedColor.G;
                    blueColor[inThisPositionIs[listBoxSelectionIndex]] = (byte)c.SelectedColor.B;
                    //if the group name is selected then change the color of the elements in the group
                    if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels && listBoxSelectionIndex < numberOfItemsInTheListBox - 1)
                    {
                        // A group header passes its colour to its members only when the next row
                        // is a grouped channel (code above maxNumberOfChannels and not a header).
                        // The next numberOfelementsInTheGroup rows are recoloured; for example, a
                        // header at row 5 with 3 members recolours rows 6, 7 and 8.
                        int groupIndex = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                        if (inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels && inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                        {
                            for (int i = 1; i < 1 + numberOfelementsInTheGroup[groupIndex]; i++)
                            {
                                int index = inThisPositionIs[listBoxSelectionIndex + i];
                                redC[index] = (byte)c.SelectedColor.R;
                                greenC[index] = (byte)c.SelectedColor.G;
                                blueC[index] = (byte)c.SelectedColor.B;
                                redColor[index] = (byte)c.SelectedColor.R;
                                greenColor[index] = (byte)c.SelectedColor.G;
                                blueColor[index] = (byte)c.SelectedColor.B;
                            }
                        }
                    }
                }
                // The plotter's item list is rebuilt so the new colours are drawn.
                getTheListForThePlotter();
            }
        }
        #region zoomFunction
        /// <summary>
        /// get new view to the data according to the zoom box input
        /// </summary>
        private void getNewZoom()
        {
            // The zoom factor is recomputed from the current span, and getLabels redraws.
            logicZoomFactor = memorySpan / SignalGenerator.memorySize;
            getLabels();
        }
        /// <summary>
        /// pop up the color selection window with the same color as the item selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuColor_Click(object sender, RoutedEventArgs e)
        {
            // The picker opens only when no colouring is in progress. Removing it before adding
            // avoids adding the same element to the grid twice, and its vertical margin follows
            // the last mouse position.
            if (colorIsDone)
            {
                isColorHighLightDone = false;
                mainGrid.Children.Remove(c);
                mainGrid.Children.Add(c);
                c.Margin = new Thickness(-520, mousePositionY - 300, 0, 0);
                colorIsDone = false;
            }
        }
        /// <summary>
        /// turn the editable box visible so the user can input selected text for the different name
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuRename_Click(object sender, RoutedEventArgs e)
        {
            // Any exception here, such as indexing inThisPositionIs with selection -1, is caught
            // and ignored, so the click does nothing.
            try
            {
                // Rename is allowed for codes up to maxNumberOfChannels and for any group header;
                // grouped channel rows (codes above maxNumberOfChannels that are not headers) are
                // skipped.
                if (inThisPositionIs[listBoxSelectionIndex] <=  maxNumberOfChannels || inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)//not for clock
                {
                    if (isRenameDone)
                    {
                        // The row position and old name are kept for getRename, and the name row
                        // is swapped for a row of the same height holding the rename text box.
                        renameSelectionIndex = listBoxSelectionIndex;
                        mainGrid.Children.Remove(c);
                        ListBoxItem lbi = listBoxChannelNames.Items[renameSelectionIndex] as ListBoxItem;
                        selectedName = lbi.Content.ToString();

                        listBoxChannelNames.Items.RemoveAt(renameSelectionIndex);
                        itemForTheRenameTextBox.Height = (double)itemSize[inThisPositionIs[renameSelectionIndex]];
                        // The holder's content is cleared before the text box is assigned to it.
                        itemForTheRenameTextBox.Content = null;
                        itemForTheRenameTextBox.Content = textBoxRename;
                        listBoxChannelNames.Items.Insert(renameSelectionIndex, itemForTheRenameTextBox);
                        textBoxRename.Text = selectedName;
                        // Clearing isRenameDone blocks a second rename until getRename accepts a
                        // name.
                        isRenameDone = false;
                    }
                }
            }
            catch { }
        }

        private void textBoxRename_TextChanged(object sender, TextChangedEventArgs e)
        {   
        }
        /// <summary>
        /// gets the new name when the user inputs one
        /// </summary>
        private void getRename()
        {
            try
            {
                // An empty name is rejected with a message, and the text box stays in place.
                if (textBoxRename.Text == "")
                {
                    MessageBox.Show("Please enter a valid name.");
                }
                else
                {
                    // A name clashes if it equals any channel or group name other than the old
                    // name. Example: renaming "CLK" to "CLK" is accepted, but renaming it to an
                    // existing group name is not.
                    bool duplicate = false;
                    for (int i = 0; i < maxNumberOfChannels; i++)
                    {
                        if (textBoxRename.Text == modifiedChannelNames[i] && textBoxRename.Text != selectedName)
                        {
                            duplicate = true;
                            break;
                        }
                    }
                    for (int i = 0; i < maxNumberOfGroups; i++)
                    {
                        if (textBoxRename.Text == groupNames[i] && textBoxRename.Text != selectedName)
                        {
                            duplicate = true;
                            break;
                        }
                    }

                    if (duplicate)
                    {
                        MessageBox.Show("The name '" + textBoxRename.Text + "' is a duplicate. Please enter a different name.", this.Title);
                    }
                    else
                    {
                        //if the selected item is a group
                        if (inThisPositionIs[renameSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                        {
                            // A header code becomes its group index; any other accepted code is
                            // used directly as the channel index.
                            int groupIndex = inThisPositionIs[renameSelectionIndex] / (maxNumberOfChannels + 1);
                            groupNames[groupIndex] = textBoxRename.Text;
                        }
                        //otherwise it is a signal
                        else
                        {
                            int signalIndex = inThisPositionIs[renameSelectionIndex];
                            modifiedChannelNames[signalIndex] = textBoxRename.Text;
                        }
                        // fillListBoxes makes the next update rebuild the names, which replaces
                        // the text box row, and the side windows are closed so they reflect the
                        // new name.
                        fillListBoxes = true;
                        textBoxRename.Foreground = System.Windows.Media.Brushes.Black;
                        isRenameDone = true;
                        updategroupAndSignalWindowsForAChange = true;
                    }

                }
            }
            catch (Exception)
            {
                // Any exception turns the text red, and a message is shown only when the rename
                // came from the Return key.
                textBoxRename.Foreground = System.Windows.Media.Brushes.Red;
                if (renameIsPressed)
                {
                    MessageBox.Show("Please enter a valid name.");
                }
            }
        }
        /// <summary>
        /// pressing the return changes the name if user manually changed the name
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxRename_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // renameIsPressed is true only for the length of this call, which controls whether
                // getRename shows its error message.
                renameIsPressed = true;
                getRename();
                renameIsPressed = false;
            }
        }
        /// <summary>
        /// zoom over next rising edge
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nextRisingEdge_Click(object sender, RoutedEventArgs e)
        {
            getNextRisingPoint();
        }
        /// <summary>
        /// zoom over last rising edge
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lastRisingEdge_Click(object sender, RoutedEventArgs e)
        {
            getLastRisingPoint();
        }
        /// <summary>
        /// zoom over next falling edge
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nextFallingEdge_Click(object sender, RoutedEventArgs e)
        {
            getNextFallingPoint();
        }
        /// <summary>
        /// zoom over last falling edge
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lastFallingEdge_Click(object sender, RoutedEventArgs e)
        {
            getLastFallingPoint();
        }
        /// <summary>
        /// get next rising edge position
        /// </summary>
        private void getNextRisingPoint()
        {
            // The next edge is searched from the first sample right of the view up to memorySize -
            // 2, comparing each sample i with i + 1. A rising edge records the last low sample. If
            // no edge is found, the field keeps its earlier value and the view is recentred on
            // that.
            getSelectedDataBits();
            for (int i = (int)(memoryOffset + memorySpan); i < (SignalGenerator.memorySize - 1); i++)
            {
                if (!selectedBits[i] && selectedBits[i + 1])
                {
                    memoryShiftToFindTheRequiredEdge = i;
                    break;
                }
            }
            getTheRequiredViewNowThatTheEdgeHasBeenFound();
        }
        /// <summary>
        /// get next falling edge position
        /// </summary>
        private void getNextFallingPoint()
        {
            // The search mirrors getNextRisingPoint, recording the last high sample before a drop.
            getSelectedDataBits();
            for (int i = (int)(memoryOffset + memorySpan); i < (SignalGenerator.memorySize - 1); i++)
            {
                if (selectedBits[i] && !selectedBits[i + 1])
                {
                    memoryShiftToFindTheRequiredEdge = i;
                    break;
                }
            }
            getTheRequiredViewNowThatTheEdgeHasBeenFound();
        }
        /// <summary>
        /// get last rising edge position
        /// </summary>
        private void getLastRisingPoint()
        {
            getSelectedDataBits();
            // The backward search runs from just left of the view down to sample 1, comparing i
            // with i - 1, so index 0 is only read as the earlier neighbour. It records the first
            // high sample of the rise.
            for (int i = (int)memoryOffset - 1; i > 0; i--)
            {
                if (selectedBits[i] && !selectedBits[i - 1])
                {
                    memoryShiftToFindTheRequiredEdge = i;
                    break;
                }
            }
            getTheRequiredViewNowThatTheEdgeHasBeenFound();
        }
        /// <summary>
        /// get last falling edge position
        /// </summary>
        private void getLastFallingPoint()
        {
            getSelectedDataBits();
            // The backward search records the first low sample after a fall, with the same bounds
            // as getLastRisingPoint.
            for (int i = (int)memoryOffset - 1; i > 0; i--)
            {
                if (!selectedBits[i] && selectedBits[i - 1])
                {
                    memoryShiftToFindTheRequiredEdge = i;
                    break;
                }
            }
            getTheRequiredViewNowThatTheEdgeHasBeenFound();
        }
        /// <summary>
        /// position the required edge in the middle of the plotter
        /// </summary>
        private void getTheRequiredViewNowThatTheEdgeHasBeenFound()
        {
            // The found edge is centred with a 2-sample shift, then clamped. Example: edge 3000
            // and span 1000 give offset 2502 and right end 3502. With memorySize 4000 and edge
            // 3900, right 4402 exceeds 3999, so right becomes 3999 and offset 2999.
            memoryOffset = memoryShiftToFindTheRequiredEdge - (memorySpan / 2) + 2;
            int right = (int)(memorySpan + memoryOffset);
            if (memoryOffset < 0)
            {
                memoryOffset = 0;
                right = (int)(memorySpan + memoryOffset);
            }
            if (right > SignalGenerator.memorySize - 1)
            {
                right = SignalGenerator.memorySize - 1;
                memoryOffset = (int)(right - memorySpan);
                // If the span is wider than memory, the offset falls back to 0 once more.
                if (memoryOffset < 0)
                {
                    memoryOffset = 0;
                    right = (int)(memorySpan + memoryOffset);
                }
            }
            // Open menus are hidden before getSetUp redraws at the new offset.
            EditorchOptionMenu.Visibility = Visibility.Hidden;
            chOptionMenu.Visibility = Visibility.Hidden;
            dataFormatMenu.Visibility = Visibility.Hidden;
            columnMenu.Visibility = Visibility.Hidden;
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
            getSetUp();
        }
        /// <summary>
        /// get the selected data bits
        /// </summary>
        private void getSelectedDataBits()
        {
            // With the clock selected (-1) or a group header selected, selectedBits is left as it
            // was, so the edge search runs on its earlier contents.
            if (listBoxSelectionIndex > -1)
            {
                bool isGroup = false;
                int temp = inThisPositionIs[listBoxSelectionIndex];
                if (temp >= maxNumberOfChannels)//if it is in the group
                {
                    if (temp % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                    {
                        isGroup = true;
                    }
                }
                // The bit index is the item code modulo (maxNumberOfChannels + 1), and that
                // channel's whole memory row is copied into selectedBits.
                int T = inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1);
                if (!isGroup)
                {
                    for (int i = 0; i < SignalGenerator.memorySize; i++)
                    {
                        selectedBits[i] = dataBits[T, i];
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// hide the editor option menu when the mouse leaves it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chOptionMenu_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The menu is hidden as soon as the pointer leaves it.
            hideOptionMenu();
        }
        /// <summary>
        /// turns off the editor option menu visibility
        /// </summary>
        private void hideOptionMenu()
        {
            chOptionMenu.Visibility = Visibility.Hidden;
        }

        /// <summary>
        ///  implements the editor
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void plotterGrid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The clicked memory position is kept as the start of an edit, and the shared
            // selection is cleared across all list boxes. The previously selected row is no longer
            // dimmed.
            initialEditPoint = patternGeneratorrMouse.memoryPosition;
            listBoxSelectionIndex = -1;
            makeAllListBoxSelectionsTheSame();
            if (previousListBoxSelectionIndex > -1)
                dimColorChange[previousListBoxSelectionIndex] = false;
            //reset the color pallet
            if (ColorPicker.coloringIsDone)
            {
                clearScreen();
            }
            if (editorIsActive)
            {
                if (!editrMenu.IsVisible)
                {
                    doEditing = true;
                    // The click height is shifted by fixed offsets into a row pixel and clamped to
                    // the bounds of inThisVerticalCoordinatesIs before it is used as an index.
                    double tY = e.GetPosition(null).Y - 30;
                    int tempIndex = (int)tY - 193;
                    if (tempIndex < 0)
                    {
                        tempIndex = 0;
                    }
                    if (tempIndex > inThisVerticalCoordinatesIs.Length - 1)
                    {
                        tempIndex = inThisVerticalCoordinatesIs.Length - 1;
                    }
                    // Row pixel maps to list position and then to item code. The item's colour is
                    // saved in rC, gC and bC and the item is painted white while it is edited;
                    // stopEditing or closing the editor menu restores it.
                    indexOfTheItemThatIsBeingEdited = inThisVerticalCoordinatesIs[tempIndex];
                    itemChosen = inThisPositionIs[indexOfTheItemThatIsBeingEdited];
                    dimColorChange[itemChosen] = true;
                    rC = redColor[itemChosen];
                    gC = greenColor[itemChosen];
                    bC = blueColor[itemChosen];
                    redColor[itemChosen] = 255;
                    greenColor[itemChosen] = 255;
                    blueColor[itemChosen] = 255;
                    // Clicks below verticalMax - 26 set the index to 1000, which the next test
                    // uses to skip setting up an edit.
                    if (tempIndex > patternPlotter.verticalMax - 26)
                    {
                        indexOfTheItemThatIsBeingEdited = 1000;
                    }
                    if (indexOfTheItemThatIsBeingEdited != 1000)
                    {
                        // The index is reduced to a bit index, and logic is set true only when the
                        // clicked sample is currently 0. The channel's full row is copied to
                        // tempBits.
                        if (indexOfTheItemThatIsBeingEdited % maxNumberOfChannels != 0 || indexOfTheItemThatIsBeingEdited == 0)
                        {
                            indexOfTheItemThatIsBeingEdited = indexOfTheItemThatIsBeingEdited % (maxNumberOfChannels + 1);
                            logic = false;

                            if (indexOfTheItemThatIsBeingEdited < maxNumberOfChannels)
                            {
                                if (dataBits[indexOfTheItemThatIsBeingEdited, initialEditPoint] == false)
                                {
                                    logic = true;
                                }
                                for (int i = 0; i < SignalGenerator.memorySize; i++)
                                {
                                    tempBits[i] = dataBits[indexOfTheItemThatIsBeingEdited, i];
                                }
                            }
                        }
                    }
                }
            }
            //click to close the editor menus
            if (editrMenu.IsVisible)
            {
                // A click while the editor menu is open closes it, removes the memory panel and
                // restores the saved colour of the edited item.
                editrMenu.Visibility = Visibility.Hidden;
                mainGrid.Children.Remove(stackPanelMemory);
                redColor[itemChosen] = rC;
                greenColor[itemChosen] = gC;
                blueColor[itemChosen] = bC;
                dimColorChange[itemChosen] = false;
            }
        }
        /// <summary>
        /// stop editing when the mouse is out of the plotter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void plotterGrid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving the plotter ends any drag edit and puts the cursor back to the arrow.
            stopEditing();
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }
        /// <summary>
        /// stop editing when the left button is up
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void plotterGrid_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            stopEditing();
        }
        /// <summary>
        /// stop editing 
        /// </summary>
        private void stopEditing()
        {
            // Any drag in progress gets a final getEdited at release. doEditing is then cleared so
            // mouse moves stop editing, and the item's saved colour is restored unless the editor
            // menu is open.
            if (editorIsActive)
            {
                if (!editrMenu.IsVisible)
                {
                    if (doEditing)
                    {
                        getEdited(indexOfTheItemThatIsBeingEdited);
                    }
                }
                doEditing = false;
                if (!editrMenu.IsVisible)
                {
                    redColor[itemChosen] = rC;
                    greenColor[itemChosen] = gC;
                    blueColor[itemChosen] = bC;
                    dimColorChange[itemChosen] = false;
                }
            }
        }

        /// <summary>
        /// While the button is held (doEditing), each move calls getEdited on the same item chosen
        /// at the click, so the edit follows the pointer across memory.
        /// </summary>
        private void plotterGrid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (editorIsActive)
            {
                if (!editrMenu.IsVisible)
                {
                    if (doEditing)
                    {
                        getEdited(indexOfTheItemThatIsBeingEdited);
                    }
                }
            }
        }
    }
}
