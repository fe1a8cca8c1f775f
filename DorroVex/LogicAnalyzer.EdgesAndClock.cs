/*
 * Handles the logic analyzer window's interactive controls. It places the reference marker on the
 * miniature memory bar, applies color picks and renames to channel and group rows, and moves the
 * view to the next or previous edge of a selected channel. It also saves, opens and prints an
 * image of the window, switches between synchronized and asynchronous sampling, and checks typed
 * clock rates. Most of these paths work through the shared view state memory, memoryOffset and
 * memorySpan, and many end by calling getSetUp. The memory label's mouse handlers record a drag as
 * a fraction of the label's width, and getMiniRefLine turns that fraction into a new reference
 * position.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.IO;
using System.IO.Ports;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Diagnostics;

using CyUSB;

namespace DorroVex
{
    public partial class LogicAnalyzer : Window
    {
        /// <summary>
        /// Works out the reference line's normalized position in the capture (0 to 1) and moves the
        /// mini marker and its label to match. Nothing is done while minimemoryIsMoving is set.
        /// When settingsAreRecalled is set, the stored normalized position is kept and only the
        /// marker placement is recomputed.
        /// </summary>
        private void getMiniRefLine()
        {
            if (!minimemoryIsMoving)
            {
                if (!settingsAreRecalled)
                {
                    // A click in the plotter converts the pixel x position into a sample index and
                    // divides by memory. Example: memoryOffset 100, refLineXPosition 300,
                    // memorySpan 200, actualPlotterWidth 600 and memory 1000 give (100 +
                    // 300*200/600)/1000 = 0.2. The result also becomes the new starting point for
                    // later drags.
                    if (logicAnalyzerMouse.miniRefPositionMustChangeBecauseOfMouse) // Mouse Click
                    {
                        refPositionInTheMemoryNormalized = (memoryOffset + logicAnalyzerMouse.refLineXPosition * memorySpan / actualPlotterWidth) / memory;
                        logicAnalyzerMouse.miniRefPositionMustChangeBecauseOfMouse = false;
                        startingRefPositionNormalized = refPositionInTheMemoryNormalized; // Mouse Click
                    }
                    else
                    {
                        // During a drag the delta is a fraction of the memory label's width, taken
                        // as start x minus current x. Subtracting it therefore moves the marker
                        // the same way the mouse moves: a delta of -0.1 takes a start of 0.3 to
                        // 0.4.
                        refLinePositionMustChangeBeauseOfMini = true;
                        refPositionInTheMemoryNormalized = startingRefPositionNormalized - bufferLabelMouseMovementdelta;
                    }
                    // Clamping to [0, 1] also clears the drag delta, so a drag that runs past
                    // either end does not keep pushing the position beyond it.
                    if (refPositionInTheMemoryNormalized > 1)
                    { refPositionInTheMemoryNormalized = 1; bufferLabelMouseMovementdelta = 0; }
                    if (refPositionInTheMemoryNormalized < 0)
                    { refPositionInTheMemoryNormalized = 0; bufferLabelMouseMovementdelta = 0; }
                }
                double deltaExtended = 0;
                // The marker's x position is a linear map of the normalized position: 0 gives 389,
                // 1 gives 980, and 0.5 gives 389 + 295.5 = 684.5. The border sits 4 px right of
                // that value and the label 12 px left of it. labelMemory_MouseLeftButtonDown
                // compares clicks against the unshifted value.
                deltaExtended = (591) * refPositionInTheMemoryNormalized;
                borderMiniRefHorzitontalPosition = deltaExtended + 389;
                borderMiniRef.Margin = new Thickness(borderMiniRefHorzitontalPosition + 4, 54, 0, 0);
                LabelMiniRef.Margin = new Thickness(borderMiniRefHorzitontalPosition - 12, 32, 0, 0);
                // Turns the normalized position into a sample index by truncation. With memory
                // 1000 and a position of 0.2567, the index is 256.
                memoryLocationOfRefLine = (int)(memory * (refPositionInTheMemoryNormalized));
                // Records the current plotter x position of the reference line once the marker has
                // been placed.
                previousRefLineXPosition = logicAnalyzerMouse.refLineXPosition;
            }
        }
        /// <summary>
        /// Applies the color currently selected in colorPallet while a color edit is open, that is,
        /// while colorIsDone is false. When ColorPicker.closeColorPallet has been raised, the
        /// palette is removed and the edit is closed before anything is copied. Each pass copies
        /// the color into both the redC/greenC/blueC arrays and the redColor/greenColor/blueColor
        /// arrays, then calls getTheListForThePlotter.
        /// </summary>
        private void getColor()
        {
            if (ColorPicker.closeColorPallet)
            {
                mainGrid.Children.Remove(colorPallet);
                colorIsDone = true;
                ColorPicker.closeColorPallet = false;
            }
            if (!colorIsDone)
            {
                int j, jj, ind;
                // A list box selection of -1 means no channel row is selected, so the pick goes to
                // the clock color.
                if (listBoxSelectionIndex == -1)// In case clock is selected
                {
                    redColorClock = colorPallet.SelectedColor.R;
                    greenColorClock = colorPallet.SelectedColor.G;
                    blueColorClock = colorPallet.SelectedColor.B;
                }
                else
                {
                    redC[inThisPositionIs[listBoxSelectionIndex]] = colorPallet.SelectedColor.R;
                    greenC[inThisPositionIs[listBoxSelectionIndex]] = colorPallet.SelectedColor.G;
                    blueC[inThisPositionIs[listBoxSelectionIndex]] = colorPallet.SelectedColor.B;

                    redColor[inThisPositionIs[listBoxSelectionIndex]] = colorPallet.SelectedColor.R;
                    greenColor[inThisPositionIs[listBoxSelectionIndex]] = colorPallet.SelectedColor.G;
                    blueColor[inThisPositionIs[listBoxSelectionIndex]] = colorPallet.SelectedColor.B;

                    // A row index whose remainder modulo (maxNumberOfChannels + 1) equals
                    // maxNumberOfChannels is a group header. Example: with maxNumberOfChannels 32,
                    // index 65 gives 65 % 33 = 32, so it is the header of group 65 / 33 = 1. The
                    // last list row is excluded because the member rows are read at
                    // listBoxSelectionIndex + 1 onward.
                    if (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels && listBoxSelectionIndex < numberOfItemsInTheListBox - 1)
                    {
                        j = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);
                        // The rows right after the header are coloured too, but only when the next
                        // row is a group member (above maxNumberOfChannels and not itself a
                        // header). The number of rows coloured is numberOfelementsInTheGroup for
                        // that group.
                        if (inThisPositionIs[listBoxSelectionIndex + 1] > maxNumberOfChannels && inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels)
                            for (jj = 1; jj < 1 + numberOfelementsInTheGroup[j]; jj++)
                            {
                                ind = inThisPositionIs[listBoxSelectionIndex + jj];
                                redC[ind] = colorPallet.SelectedColor.R;
                                greenC[ind] = colorPallet.SelectedColor.G;
                                blueC[ind] = colorPallet.SelectedColor.B;

                                redColor[ind] = colorPallet.SelectedColor.R;
                                greenColor[ind] = colorPallet.SelectedColor.G;
                                blueColor[ind] = colorPallet.SelectedColor.B;
                            }
                    }
                }
                getTheListForThePlotter();
            } // if(!colorIsDone)
        }
        /// <summary>
        /// The zoom factor is the visible fraction of the capture: a memorySpan of 250 out of a
        /// memory of 1000 gives 0.25.
        /// </summary>
        private void getNewZoom()
        {
            logicZoomFactor = (memorySpan * 1.0) / memory;
            getLabels();
        }
        /// <summary>
        /// Opens the palette only when no color edit is already in progress. Taking the palette out
        /// of mainGrid before adding it keeps it from being added to the grid twice, which WPF
        /// would refuse. The palette is placed 300 px above the last recorded mouse y.
        /// </summary>
        private void menuColor_Click(object sender, RoutedEventArgs e)
        {
            if (colorIsDone)
            {
                isColorHighLightDone = false;
                mainGrid.Children.Remove(colorPallet);
                mainGrid.Children.Add(colorPallet);
                colorPallet.Margin = new Thickness(-520, mousePositionY - 300, 0, 0);
                colorIsDone = false;
            }
        }
        /// <summary>
        /// Starts an in-place rename. The selected list row is swapped for an item holding
        /// textBoxRename, sized to that row's height and prefilled with the old name. Only channel
        /// rows (index up to maxNumberOfChannels) and group headers qualify. A new rename cannot
        /// start until isRenameDone is set again by getRename, and any exception here leaves the
        /// list unchanged without a message.
        /// </summary>
        private void menuRename_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (inThisPositionIs[listBoxSelectionIndex] <= maxNumberOfChannels || inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels)
                {
                    if (isRenameDone)
                    {
                        renameSelectionIndex = listBoxSelectionIndex;
                        mainGrid.Children.Remove(colorPallet);
                        ListBoxItem originItem = listBoxChannelNames.Items[renameSelectionIndex] as ListBoxItem;
                        selectedName = originItem.Content.ToString();

                        // The original item is removed before the edit item is inserted at the
                        // same position, so the row order stays the same. selectedName keeps the
                        // old text for the duplicate check in getRename.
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

        private void textBoxRename_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        /// <summary>
        /// Checks and stores the text typed into textBoxRename. Empty text is refused. Text that
        /// matches any channel name or group name is refused as a duplicate, unless it equals the
        /// name being edited, so keeping the old name is allowed. The name is then written to
        /// groupNames or modifiedChannelNames, chosen by the row's index. The flags set afterwards
        /// mark the lists for refilling and let a new rename begin. Exceptions turn the text red,
        /// and a message appears only when the call came from the Return key.
        /// </summary>
        private void getRename()
        {
            try
            {
                if (textBoxRename.Text == "")
                {
                    MessageBox.Show("Please enter a valid name.");
                }
                else
                {
                    bool isDuplicateName = false;
                    // Only the first maxNumberOfChannels entries of modifiedChannelNames are
                    // compared; group names are checked in the next loop.
                    for (int jj = 0; jj < maxNumberOfChannels; jj++)
                    {
                        if (textBoxRename.Text == modifiedChannelNames[jj] && textBoxRename.Text != selectedName)
                        {
                            isDuplicateName = true;
                            break;
                        }
                    }
                    for (int jj = 0; jj < maxNumberOfGroups; jj++)
                    {
                        if (textBoxRename.Text == groupNames[jj] && textBoxRename.Text != selectedName)
                        {
                            isDuplicateName = true;
                            break;
                        }
                    }
                    if (isDuplicateName)
                    {
                        MessageBox.Show("The name '" + textBoxRename.Text + "' is a duplicate. Please enter a different name.", this.Title);
                    }
                    else
                    {
                        // Indexes at or above maxNumberOfChannels are treated as groups, and the
                        // group number is the index divided by (maxNumberOfChannels + 1).
                        if (inThisPositionIs[renameSelectionIndex] >= maxNumberOfChannels)
                        {
                            int groupNumber = inThisPositionIs[renameSelectionIndex] / (maxNumberOfChannels + 1);
                            groupNames[groupNumber] = textBoxRename.Text;
                        }
                        else
                        {
                            int signalNumber = inThisPositionIs[renameSelectionIndex];
                            modifiedChannelNames[signalNumber] = textBoxRename.Text;
                        }
                        fillListBoxes = true;
                        textBoxRename.Foreground = Brushes.Black;

                        isRenameDone = true;
                        updategroupAndSignalWindowsForAChange = true;
                    }
                }
            }
            catch (Exception)
            {
                textBoxRename.Foreground = Brushes.Red;
                if (renameIsPressed) { MessageBox.Show("Please enter a valid name."); }
            }
        }
        /// <summary>
        /// Renames are committed only on Return. renameIsPressed is set only for the duration of
        /// the call, so getRename's error message appears only for a keyed commit.
        /// </summary>
        private void textBoxRename_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                renameIsPressed = true;
                getRename(); renameIsPressed = false;
            }
        }
        private void nextRisingEdge_Click(object sender, RoutedEventArgs e)
        {
            getNextRisingPoint();
        }
        private void lastRisingEdge_Click(object sender, RoutedEventArgs e)
        {
            getLastRisingPoint();
        }
        private void nextFallingEdge_Click(object sender, RoutedEventArgs e)
        {
            getNextFallingPoint();
        }
        private void lastFallingEdge_Click(object sender, RoutedEventArgs e)
        {
            getLastFallingPoint();
        }
        /// <summary>
        /// Searches forward from the right edge of the current view for the first sample where the
        /// selected bit goes from 0 to 1, and records the index of the 0 sample. If no edge is
        /// found, memoryShiftToFindTheRequiredEdge keeps its previous value and the view is
        /// re-centred on that.
        /// </summary>
        private void getNextRisingPoint()
        {
            getSelectedDataBits();
            // The loop stops at memory - 2 because each test also reads selectedBits[i + 1].
            for (int i = (int)(memoryOffset + memorySpan); i < (memory - 1); i++)
            {
                if ((!selectedBits[i]) && (selectedBits[i + 1]))
                {
                    memoryShiftToFindTheRequiredEdge = i;
                    break;
                }
            }
            // The view is re-centred on the recorded edge whether or not this search found one.
            getTheRequiredViewNowThatTheEdgeHasBeenFound();

        }
        /// <summary>
        /// Same search as getNextRisingPoint, but for a 1 to 0 transition. The recorded index is
        /// the last 1 sample before the transition.
        /// </summary>
        private void getNextFallingPoint()
        {
            getSelectedDataBits();
            for (int i = (int)(memoryOffset + memorySpan); i < (memory - 1); i++)
            {
                if ((selectedBits[i]) && (!selectedBits[i + 1]))
                {
                    memoryShiftToFindTheRequiredEdge = i;
                    break;
                }
            }
            getTheRequiredViewNowThatTheEdgeHasBeenFound();
        }
        /// <summary>
        /// Searches backward from just left of the view for a 0 to 1 transition and records the
        /// index of the 1 sample, one later than the forward search would record. Index 0 is never
        /// tested as i, because i - 1 must stay in range.
        /// </summary>
        private void getLastRisingPoint()
        {
            getSelectedDataBits();
            for (int i = (int)(memoryOffset - 1); i > 0; i--)
            {
                if ((selectedBits[i]) && (!selectedBits[i - 1]))
                {
                    memoryShiftToFindTheRequiredEdge = i;
                    break;
                }
            }
            getTheRequiredViewNowThatTheEdgeHasBeenFound();
        }
        /// <summary>
        /// Backward counterpart for falling edges. It records the index of the first 0 after the 1.
        /// </summary>
        private void getLastFallingPoint()
        {
            getSelectedDataBits();
            for (int i = (int)(memoryOffset - 1); i > 0; i--)
            {
                if ((!selectedBits[i]) && (selectedBits[i - 1]))
                {
                    memoryShiftToFindTheRequiredEdge = i;
                    break;
                }
            }
            getTheRequiredViewNowThatTheEdgeHasBeenFound();
        }
        /// <summary>
        /// Moves the view window so the found edge sits near its centre, then clamps the window
        /// inside the capture. The left side is clamped first and the right side second. If the
        /// span is wider than the capture, the offset is pulled back to 0.
        /// </summary>
        private void getTheRequiredViewNowThatTheEdgeHasBeenFound()
        {
            // Example: memory 1000, memorySpan 200 and an edge at 950 give an offset of 950 - 100
            // + 2 = 852. The right edge would then be 1052, so it is cut to 999 and the offset
            // becomes 799.
            memoryOffset = memoryShiftToFindTheRequiredEdge - (memorySpan / 2) + 2;
            int rightEdge = (int)(memorySpan + memoryOffset);
            if (memoryOffset < 0)
            { memoryOffset = 0; rightEdge = (int)(memorySpan + memoryOffset); }
            if (rightEdge > (memory - 1))
            {
                rightEdge = memory - 1;
                memoryOffset = (int)(rightEdge - memorySpan);
                if (memoryOffset < 0)
                {
                    memoryOffset = 0;
                    rightEdge = (int)(memorySpan + memoryOffset);
                }
            }
            // Open option menus are collapsed so they do not stay over the view that getSetUp
            // rebuilds.
            chOptionMenu.Visibility = Visibility.Collapsed;
            dataFormatMenu.Visibility = Visibility.Collapsed;
            columnMenu.Visibility = Visibility.Collapsed;
            removeAndAddColumnsMenu.Visibility = Visibility.Collapsed;
            getSetUp();
        }
        /// <summary>
        /// Fills selectedBits with one channel's level at every sample, reading bit jj of the
        /// matching packed capture array. Nothing is written when no row is selected (-1) or when
        /// the row is a group header, so the edge searches then run on whatever selectedBits held
        /// before.
        /// </summary>
        private void getSelectedDataBits()
        {
            if (listBoxSelectionIndex > -1)
            {
                bool isClockSelect = false;
                int temp = inThisPositionIs[listBoxSelectionIndex];
                if ((temp >= (maxNumberOfChannels)) && (temp % (maxNumberOfChannels + 1) == maxNumberOfChannels)) { isClockSelect = true; }

                // jj is the channel number within a group block. Example: with maxNumberOfChannels
                // 32, index 40 gives 40 % 33 = 7.
                int jj = inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1);
                if (!isClockSelect)
                {
                    // In high speed mode every channel reads highSpeedData, shifted by jj - 8. The
                    // channel-to-array choice below applies only in normal mode.
                    if (!highSpeedMode)
                        if (jj < 8)
                        {
                            // In normal mode, channels 0 to 7 are bits 0 to 7 of dataLogic2.
                            for (int ii = 0; ii < memory; ii++)
                                if ((logicPlotter.dataLogic2[ii] >> jj) % 2 == 1) selectedBits[ii] = true;
                                else selectedBits[ii] = false;
                        }
                        else if (calibrate.CH32Bits)
                        {
                            // With 32-bit capture, channels 8 to 15 come from dataLogic1, 16 to 23
                            // from dataLogic4, and 24 and up from dataLogic3. Each is shifted down
                            // by the first channel of its range, so channel 18 is bit 2 of
                            // dataLogic4.
                            if (jj < 16)
                            {
                                for (int ii = 0; ii < memory; ii++)
                                    if ((logicPlotter.dataLogic1[ii] >> (jj - 8)) % 2 == 1) selectedBits[ii] = true;
                                    else selectedBits[ii] = false;
                            }
                            else if (jj < 24)
                            {
                                for (int ii = 0; ii < memory; ii++)
                                    if ((logicPlotter.dataLogic4[ii] >> (jj - 16)) % 2 == 1) selectedBits[ii] = true;
                                    else selectedBits[ii] = false;
                            }
                            else
                            {
                                for (int ii = 0; ii < memory; ii++)
                                    if ((logicPlotter.dataLogic3[ii] >> (jj - 24)) % 2 == 1) selectedBits[ii] = true;
                                    else selectedBits[ii] = false;
                            }
                        }
                        else
                        {
                            // Without 32-bit capture, every channel from 8 up is read from
                            // dataLogic1 at bit jj - 8.
                            for (int ii = 0; ii < memory; ii++)
                                if ((logicPlotter.dataLogic1[ii] >> (jj - 8)) % 2 == 1) selectedBits[ii] = true;
                                else selectedBits[ii] = false;
                        }
                    else
                        for (int ii = 0; ii < memory; ii++)
                            if ((logicPlotter.highSpeedData[ii] >> (jj - 8)) % 2 == 1) selectedBits[ii] = true;
                            else selectedBits[ii] = false;
                }
            }
        }
        private void chOptionMenu_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            hideOptionMenu();
        }

        private void hideOptionMenu()
        {
            chOptionMenu.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// A left click on the plot clears the channel selection in every list box. It also drops
        /// the dim highlight of the row that was previously selected. Open menus and the palette
        /// are cleared only when ColorPicker.coloringIsDone is set.
        /// </summary>
        private void plotterGrid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            listBoxSelectionIndex = -1;
            makeAllListBoxSelectionsTheSame();
            if (previousListBoxSelectionIndex > -1)
            {
                dimColorChange[previousListBoxSelectionIndex] = false;
            }
            if (ColorPicker.coloringIsDone)
            {
                clearScreen();
            }
        }
        /// <summary>
        /// Opens the plot context menu at the click, converted from window coordinates by fixed
        /// offsets of 44 px in y and 14 px in x. Both are capped (y at 500, x at plotterFullWidth -
        /// 150) so the menu stays within the plot.
        /// </summary>
        private void plotterGrid_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            double mouseClickPositionOnYAxis, mouseClickPositionOnXAxis;
            mouseClickPositionOnYAxis = e.GetPosition(null).Y - 44;
            if (mouseClickPositionOnYAxis > 500)
                mouseClickPositionOnYAxis = 500;
            mouseClickPositionOnXAxis = e.GetPosition(null).X - 14;
            if (mouseClickPositionOnXAxis > (plotterFullWidth - 150))
                mouseClickPositionOnXAxis = plotterFullWidth - 150;
            plotterMenu.Margin = new Thickness(mouseClickPositionOnXAxis, mouseClickPositionOnYAxis, 0, 0);
            plotterMenu.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Closes every menu and the palette and ends any color edit.
        /// </summary>
        private void clearScreen()
        {
            hideOptionMenu();
            mainGrid.Children.Remove(colorPallet);
            EditorchOptionMenu.Visibility = Visibility.Collapsed;
            chOptionMenu.Visibility = Visibility.Collapsed;
            dataFormatMenu.Visibility = Visibility.Collapsed;
            columnMenu.Visibility = Visibility.Collapsed;
            removeAndAddColumnsMenu.Visibility = Visibility.Collapsed;
            // This flag must be set before resetChColor, because that method clears
            // clockColorChange only when it is true.
            isColorHighLightDone = true;
            resetChColor();
            colorIsDone = true;
        }
        private void resetChColor()
        {
            if (isColorHighLightDone)
            {
                clockColorChange = false;
            }
        }
        /// <summary>
        /// Sets the clock color and every list item color, in both color array sets, back to green
        /// (R 0, G 255, B 0). It covers all maxNumberOfItemsInTheListBox slots, not only the rows
        /// shown.
        /// </summary>
        private void resetColors()
        {
            redColorClock = 0x00;
            greenColorClock = 0xff;
            blueColorClock = 0x00;
            for (int ii = 0; ii < maxNumberOfItemsInTheListBox; ii++)
            {
                redColor[ii] = 0x00;
                greenColor[ii] = 0xff;
                blueColor[ii] = 0x00;

                redC[ii] = 0x00;
                greenC[ii] = 0xff;
                blueC[ii] = 0x00;
            }
        }
        private void textBoxOriginalName_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }
        private void textBoxOriginalName_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        /// <summary>
        /// Opens the program's WebBrowser window without waiting for it, and records in
        /// Oscilloscope's static flag that it is open.
        /// </summary>
        private void buttonHelp_Click(object sender, RoutedEventArgs e)
        {
            Window helpWindow = new WebBrowser();
            helpWindow.Show();
            Oscilloscope.webIsActive = true;
        }
        /// <summary>
        /// Toggles historyLogic and rebuilds the view, but only when the state list is not shown.
        /// </summary>
        private void buttonPersist_Click(object sender, RoutedEventArgs e)
        {
            if (!showStateList)
            {
                historyLogic = !historyLogic;
                getSetUp();
            }
        }
        /// <summary>
        /// Saves an image of the whole window in the format given by the chosen extension (.bmp,
        /// .gif, .png or .jpg). Any other extension returns without writing a file. Errors from the
        /// dialog, rendering or file creation are shown in a message box.
        /// </summary>
        private void buttonSavePlot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                dlg.FileName = "LogicAnalyzerPlot";
                dlg.DefaultExt = ".bmp"; // Default file extension
                dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png"; // Filter files by extension
                Nullable<bool> result = dlg.ShowDialog();
                if ((result == true) && (result != null))
                {
                    int height = (int)ActualHeight;
                    int width = (int)ActualWidth;
                    // Renders at 96 dpi, so one pixel of the bitmap matches one device-independent
                    // unit of the window's actual size.
                    RenderTargetBitmap bmp = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                    bmp.Render(this);
                    string filename = dlg.FileName;
                    string extension = System.IO.Path.GetExtension(dlg.FileName).ToLower();

                    BitmapEncoder encoder = null;
                    if (extension == ".bmp")
                        encoder = new BmpBitmapEncoder();
                    else if (extension == ".gif")
                        encoder = new GifBitmapEncoder();
                    else if (extension == ".png")
                        encoder = new PngBitmapEncoder();
                    else if (extension == ".jpg")
                        encoder = new JpegBitmapEncoder();
                    else
                        return;

                    encoder.Frames.Add(BitmapFrame.Create(bmp));
                    using (Stream stream = System.IO.File.Create(filename)) { encoder.Save(stream); }
                }
            }
            catch (Exception ee) { MessageBox.Show(ee.Message, this.Title); }
        }
        /// <summary>
        /// Lets the user pick a saved image and opens it with the shell's default program for its
        /// file type. The image is not loaded into this window.
        /// </summary>
        private void buttonRecallPlot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDlg = new OpenFileDialog();
                openFileDlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                openFileDlg.FileName = "LogicAnalyzerPlot";
                openFileDlg.DefaultExt = ".bmp"; // Default file extension
                openFileDlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png"; // Filter files by extension
                Nullable<bool> result = openFileDlg.ShowDialog();
                if ((result == true) && (result != null))
                {
                    string filename = openFileDlg.FileName;
                    Process.Start(new ProcessStartInfo(filename) { UseShellExecute = true });
                }
            }
            catch (Exception ee) { MessageBox.Show(ee.Message, this.Title); }
        }
        /// <summary>
        /// Renders the window to a bitmap and prints it stretched into a rectangle. The rectangle
        /// is the full imageable width and 56/99 of the imageable height. For example, a 768 by
        /// 1056 area gives a 768 by about 597 rectangle, so the aspect ratio follows the page, not
        /// the window.
        /// </summary>
        private void buttonPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.PrintDialog printDlg = new System.Windows.Controls.PrintDialog();
                if (printDlg.ShowDialog() == true && (printDlg != null))
                {
                    System.Printing.PrintCapabilities capabilities = printDlg.PrintQueue.GetPrintCapabilities(printDlg.PrintTicket);
                    double _scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / this.ActualWidth,
                                             capabilities.PageImageableArea.ExtentHeight / this.ActualHeight);
                    System.Windows.Size sz = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight * 56 / 99);
                    RenderTargetBitmap bmp = new RenderTargetBitmap((int)ActualWidth, (int)ActualHeight, 96, 96, PixelFormats.Pbgra32);
                    bmp.Render(this);

                    DrawingVisual drawingVisual = new DrawingVisual();
                    DrawingContext drawingContext = drawingVisual.RenderOpen();
                    drawingContext.DrawImage(bmp, new Rect(sz));
                    drawingContext.Close();
                    printDlg.PrintVisual(drawingVisual, "LogicAnalyzerPlot ");
                }
            }
            catch (Exception ee) { MessageBox.Show(ee.Message, this.Title); }
        }
        /// <summary>
        /// Switches to synchronized sampling only when it is not already active.
        /// synchronizedSampling is set before the text changes, so setting "NA" raises TextChanged
        /// and runs getExternalClockRate's unknown-rate path before reset() (when the text was not
        /// already "NA").
        /// </summary>
        private void buttonSynchronized_Click(object sender, RoutedEventArgs e)
        {
            if (!synchronizedSampling)
            {
                synchronizedSampling = true;
                textBoxExternalClockrate.Text = "NA";
                clockRateIsNotKnown = true;
                doNotChangeTheSynchStatus = true;
                reset();
            }
        }
        /// <summary>
        /// Always resets the instrument, even when sampling was already asynchronous. It also
        /// clears the flags the synchronized mode set.
        /// </summary>
        private void buttonAsynchronized_Click(object sender, RoutedEventArgs e)
        {
            doNotChangeTheSynchStatus = false;
            synchronizedSampling = false;
            clockRateIsNotKnown = false;
            reset();
        }
        /// <summary>
        /// Sends a frequency setting to the device. The 32-bit word is 2^32 * freq / 4.8e8,
        /// truncated to int. For example, freq 1e6 gives 4294967296e6 / 4.8e8 ≈ 8947848.5, which
        /// becomes 8947848. The two command bytes are set before the word is packed and the buffer
        /// is sent.
        /// </summary>
        public static void send(double freq)
        {
            Double tempPeriod = System.Math.Pow(2, 32) * freq / 4.8e+08;
            USBDevice.dataOut[1] = 3;
            USBDevice.dataOut[0] = 4;
            USBDevice.putTuningWord((int)tempPeriod);
            USBDevice.send();
        }
        /// <summary>
        /// single, normal and auto are kept mutually exclusive, and setting one clears the other
        /// two.
        /// </summary>
        private void buttonSingle_Click(object sender, RoutedEventArgs e)
        {
            single = true; normal = false; auto = false;
            getSetUp();
        }
        private void buttonNormal_Click(object sender, RoutedEventArgs e)
        {
            normal = true; single = false; auto = false;
            getSetUp();
        }
        private void getTrigger()
        {
        }
        /// <summary>
        /// Every edit re-checks the rate; only a Return press (clockRateIsPressed) shows the range
        /// message.
        /// </summary>
        private void textBoxClockrate_TextChanged(object sender, TextChangedEventArgs e)
        {
            getClockRate();
        }
        private void textBoxClockrate_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                clockRateIsPressed = true;
                getClockRate();
                clockRateIsPressed = false;
            }
        }
        /// <summary>
        /// Parses and applies the internal clock rate. A value in range updates clockRate, switches
        /// high speed mode when the threshold is crossed, reconfigures the device, and resets the
        /// view to show the whole capture. A value out of range or unparsable turns the text red,
        /// and on Return it shows the allowed range.
        /// </summary>
        private void getClockRate()
        {
            // While the current rate is above the threshold and high speed mode is off, the text
            // is ignored. A message is shown only when a group, signal or protocol window is open.
            if ((clockRate > clockThresholdForTheHighSpeedMode) && (!highSpeedMode))
            {
                if (groupWindowIsAdded || signalWindowIsAdded || protocolWindowIsAdded)
                    MessageBox.Show("For clock rates higher than " + Convert.ToString(clockThresholdForTheHighSpeedMode / 1000000) + "MHz, the available data channels are 15 through 8.  Please change the clock rate after resetting the instrument.");
            }
            else
                try
                {
                    double tempclockRate = Convert.ToDouble(textBoxClockrate.Text);
                    if ((tempclockRate >= minClockRate) && (tempclockRate <= maxClockRate))
                    {
                        textBoxClockrate.Foreground = Brushes.Black;
                        clockRate = tempclockRate;
                        // Entering high speed mode doubles memory and sets the device flags and
                        // scope. Leaving it restores the single size. Each branch runs only when
                        // the mode actually changes, so repeated rates on the same side of the
                        // threshold do not reconfigure the device.
                        if ((clockRate > clockThresholdForTheHighSpeedMode) && (!highSpeedMode))
                        {
                            highSpeedMode = true;
                            memory = 2 * adjustedMemorySizeForTriggering;
                            USBDevice.getThirdWordByteMSB(0, true);
                            USBDevice.getThirdWordByteLSB(7, true);
                            USBDevice.setScope();
                        }
                        if ((clockRate <= clockThresholdForTheHighSpeedMode) && (highSpeedMode))
                        {
                            highSpeedMode = false;
                            memory = adjustedMemorySizeForTriggering;
                            USBDevice.getThirdWordByteMSB(0, false);
                            USBDevice.getThirdWordByteLSB(7, true);
                            USBDevice.setScope();
                        }
                        // After getSetUp the view is reset to the full capture (span = memory,
                        // offset 0) before contract() runs, so a change in memory size leaves no
                        // stale window.
                        getSetUp();
                        memorySpan = memory;
                        memoryOffset = 0;
                        contract();
                    }
                    else
                    {
                        // On Return the text box is set back to the last accepted rate. When the
                        // box is only being edited, the bad text stays shown in red.
                        textBoxClockrate.Foreground = Brushes.Red;
                        if (clockRateIsPressed)
                        {
                            MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate / 1000) + " KHz  and " + Convert.ToString(maxClockRate / 1000000) + " MHz", this.Title);
                            textBoxClockrate.Text = Convert.ToString(clockRate);
                        }
                    }
                }
                catch (Exception)
                {
                    textBoxClockrate.Foreground = Brushes.Red;
                    if (clockRateIsPressed)
                    { MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate) +
                        " and " + Convert.ToString(maxClockRate), this.Title);
                    }
                }
        }
        /// <summary>
        /// The external rate box is read only while synchronized sampling is active.
        /// </summary>
        private void textBoxExternalClockrate_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (synchronizedSampling)
            {
                getExternalClockRate();
            }

        }
        private void textBoxExternalClockrate_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                externalClockRateIsPressed = true;
                getExternalClockRate();
                externalClockRateIsPressed = false;
            }
        }
        /// <summary>
        /// Parses the external clock rate. Empty, "NA" or "na" marks the rate as unknown, uses 1000
        /// as a placeholder rate and shows the whole capture. A number in range goes through the
        /// same high speed switching and view reset as getClockRate.
        /// </summary>
        private void getExternalClockRate()
        {
            try
            {
                if (textBoxExternalClockrate.Text == "" || textBoxExternalClockrate.Text == "NA" || textBoxExternalClockrate.Text == "na")
                {
                    clockRateIsNotKnown = true;
                    clockRate = 1000;
                    getSetUp();
                    memorySpan = memory;
                    memoryOffset = 0;
                    contract();
                }
                else
                {
                    clockRateIsNotKnown = false;
                    double tempclockRate = Convert.ToDouble(textBoxExternalClockrate.Text);
                    if ((tempclockRate >= minClockRate) && (tempclockRate <= maxClockRate))
                    {
                        textBoxExternalClockrate.Foreground = Brushes.Black;
                        clockRate = tempclockRate;
                        if ((clockRate > clockThresholdForTheHighSpeedMode) && (!highSpeedMode))
                        {
                            highSpeedMode = true;
                            memory = 2 * adjustedMemorySizeForTriggering;
                            USBDevice.getThirdWordByteMSB(0, true);
                            USBDevice.getThirdWordByteLSB(7, true);
                            USBDevice.setScope();
                        }
                        if ((clockRate <= clockThresholdForTheHighSpeedMode) && (highSpeedMode))
                        {
                            highSpeedMode = false;
                            memory = adjustedMemorySizeForTriggering;
                            USBDevice.getThirdWordByteMSB(0, false);
                            USBDevice.getThirdWordByteLSB(7, true);
                            USBDevice.setScope();
                        }
                        getSetUp();
                        memorySpan = memory;
                        memoryOffset = 0;
                        contract();
                    }
                    else
                    {
                        textBoxExternalClockrate.Foreground = Brushes.Red;
                        if (externalClockRateIsPressed)
                        {
                            MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate) +
                                " and " + Convert.ToString(maxClockRate), this.Title);
                            // Setting "NA" raises TextChanged again, which runs this method
                            // through the unknown-rate path, because synchronizedSampling is set.
                            textBoxExternalClockrate.Text = "NA";
                        }
                    }
                }
            }
            catch (Exception)
            {
                textBoxExternalClockrate.Foreground = Brushes.Red;
                if (externalClockRateIsPressed) { MessageBox.Show("The clock Frequency must be between "
                    + Convert.ToString(minClockRate) + " and " + Convert.ToString(maxClockRate), this.Title); }
            }
        }
        /// <summary>
        /// Shows a hand cursor over the memory bar to signal that it can be dragged. MouseLeave
        /// restores the arrow.
        /// </summary>
        private void labelMemory_MouseEnter(object sender, MouseEventArgs e)
        {

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Hand;
        }

        /// <summary>
        /// Ends a drag on the memory bar. The delta is cleared and the current trigger and
        /// reference positions become the starting points for the next drag, so a later drag moves
        /// from where this one stopped.
        /// </summary>
        private void labelMemory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            finalpositionAtTheclickOfMouseleftButtonInTheBufferLabel = (int)e.GetPosition(null).X;
            bufferLabelMouseMovementdelta = 0; // Move to the next Mouse click on the memory line
            mouseInTheBufferLabelIsPressedDown = false;
            movingMiniTriggeringLine = false;
            movingMiniRefLine = false;
            minimemoryIsMoving = false;
            startingTriggerPositionNormalized = triggerPositionInTheMemoryNormalized;
            startingRefPositionNormalized = refPositionInTheMemoryNormalized;
        }
        private void labelMemory_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            mouseInTheBufferLabelIsPressedDown = false;
            movingMiniTriggeringLine = false;
            bufferLabelMouseMovementdelta = 0;
        }
        /// <summary>
        /// Starts a drag on the memory bar. A press within 10 px of the trigger marker drags the
        /// trigger line. Otherwise a press within 10 px of the reference marker drags the reference
        /// line. The trigger marker wins when both are that close.
        /// </summary>
        private void labelMemory_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            timeOriginAtTheClickOfTheMouseLeftButton = memoryOffset;
            initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel = (int)e.GetPosition(null).X;
            if (Math.Abs(borderMiniTriggerHorzitontalPosition - initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel) < 10)
            {
                movingMiniTriggeringLine = true;
                movingMiniRefLine = false;
            }
            else
            {
                movingMiniTriggeringLine = false;
                if (Math.Abs(borderMiniRefHorzitontalPosition - initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel) < 10)
                {
                    movingMiniRefLine = true;
                }
                else
                {
                    movingMiniRefLine = false;
                }
            }
            mouseInTheBufferLabelIsPressedDown = true;// Mouse Click
        }
        /// <summary>
        /// While the button is held, records the drag distance as a fraction of the label's width,
        /// measured from the press point.
        /// </summary>
        private void labelMemory_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseInTheBufferLabelIsPressedDown)// Mouse Click
            {
                double tempwidth = labelMemory.Width;
                // The sign is start minus current, so moving right gives a negative delta.
                // Example: a press at 500, the mouse at 559 and a width of 590 give -59 / 590 =
                // -0.1.
                bufferLabelMouseMovementdelta = initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel - e.GetPosition(null).X;
                bufferLabelMouseMovementdelta /= tempwidth;
            }
        }
    }
}
