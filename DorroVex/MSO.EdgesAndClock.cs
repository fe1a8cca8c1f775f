/*
 * Partial window logic for a multi-channel logic display. It applies picker colors to channels,
 * groups or the clock, and renames list entries in place. It finds the next or previous rising or
 * falling edge of one selected bit and recenters the visible memory window on it. It also handles
 * clicks on the plotter and the memory bar, saves, opens and prints captures of the window,
 * validates the clock rate and restores default names and state. The methods share window fields:
 * listBoxSelectionIndex is a list position, and inThisPositionIs turns it into an item index.
 * Non-header group members are encoded as group × (maxNumberOfChannels + 1) + channel, and index %
 * (maxNumberOfChannels + 1) == maxNumberOfChannels marks a group header.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for MSO.xaml
    /// </summary>
    public partial class MSO : Window
    {
        #region colorIsDone

        /// <summary>
        /// Copies the color chosen in picker c into the color arrays of the selected item. While
        /// the picker is open (colorIsDone false), every call writes the current choice again. When
        /// the picker has asked to close, it is removed instead and no color is applied.
        /// </summary>
        private void getColor()
        {
            int i, j, k;
            // The close request is consumed here and reset, so it acts once. colorIsDone is then
            // true, so the block below is skipped on this same call.
            if (ColorPicker.closeColorPallet)
            {
                mainGrid.Children.Remove(c);
                colorIsDone = true;
                ColorPicker.closeColorPallet = false;
            }
            if (!colorIsDone)
            {

                if (listBoxSelectionIndex == -1)    //this is the clock channel color, as clearly none of the dataChannels have been selected
                {
                    redColorClock = c.SelectedColor.R;

                    greenColorClock = c.SelectedColor.G;

                    blueColorClock = c.SelectedColor.B;

                }
                else
                {
                    // Both the redC/greenC/blueC set and the redColor/greenColor/blueColor set get
                    // the same value. They are indexed by the item index stored at this list
                    // position, not by the position itself.
                    redC[inThisPositionIs[listBoxSelectionIndex]] = c.SelectedColor.R;

                    greenC[inThisPositionIs[listBoxSelectionIndex]] = c.SelectedColor.G;

                    blueC[inThisPositionIs[listBoxSelectionIndex]] = c.SelectedColor.B;

                    redColor[inThisPositionIs[listBoxSelectionIndex]] = c.SelectedColor.R;

                    greenColor[inThisPositionIs[listBoxSelectionIndex]] = c.SelectedColor.G;

                    blueColor[inThisPositionIs[listBoxSelectionIndex]] = c.SelectedColor.B;

                    // The second test keeps listBoxSelectionIndex + 1 inside the list. Example
                    // with maxNumberOfChannels = 32: header indices are 32, 65, 98…, and header 65
                    // gives group 65 / 33 = 1.
                    if ((inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels) && (listBoxSelectionIndex < (numberOfItemsInTheListBox - 1)))   //the group header has been selected and it is not the last one
                    {
                        //change all the elements' color in the group

                        i = inThisPositionIs[listBoxSelectionIndex] / (maxNumberOfChannels + 1);

                        // Members are recolored only when the next list entry is a group member,
                        // meaning above maxNumberOfChannels and not itself a header. This rules
                        // out a collapsed or empty group followed by a plain channel or another
                        // header.
                        if ((inThisPositionIs[listBoxSelectionIndex + 1] > (maxNumberOfChannels)) && (inThisPositionIs[listBoxSelectionIndex + 1] % (maxNumberOfChannels + 1) != maxNumberOfChannels))
                        {
                            // Group members are taken to follow the header directly in the list. A
                            // header at position 4 with numberOfelementsInTheGroup = 3 recolors
                            // the items at positions 5, 6 and 7.
                            for (j = 1; j < (1 + numberOfelementsInTheGroup[i]); j++)
                            {
                                k = inThisPositionIs[listBoxSelectionIndex + j];

                                redC[k] = c.SelectedColor.R;

                                greenC[k] = c.SelectedColor.G;

                                blueC[k] = c.SelectedColor.B;

                                redColor[k] = c.SelectedColor.R;

                                greenColor[k] = c.SelectedColor.G;

                                blueColor[k] = c.SelectedColor.B; ;

                            }
                        }
                    }
                }
                // Runs after the arrays are updated whenever the picker was still open, including
                // when the clock color was set.
                getTheListForThePlotter();
            }
        }

        #endregion colorIsDone

        /// <summary>
        /// Recomputes the zoom as the fraction of memory on screen, then rebuilds the labels.
        /// </summary>
        private void getNewZoom()
        {

            // The 1f factor makes the division floating-point, so a memorySpan of 500 over a
            // memory of 2000 gives 0.25 rather than an integer quotient of 0.
            logicZoomFactor = memorySpan * 1f / memory;

            getLabels();
        }

        /// <summary>
        /// Opens the color picker only when no color choice is in progress.
        /// </summary>
        private void menuColor_Click(object sender, RoutedEventArgs e)
        {
            if (colorIsDone)
            {
                isColorHighLightDone = false;

                // Removing c before adding it keeps it from being added twice to mainGrid, which
                // WPF rejects for an element that already has a parent. Adding it last also puts
                // it on top of the other children.
                mainGrid.Children.Remove(c);
                mainGrid.Children.Add(c);
                // With mousePositionY at 400, the top margin is 400 − 240 − 60 = 100.
                c.Margin = new Thickness(-520, mousePositionY - 240 - 60, 0, 0);    //to center the c menu vertically at the position of the mouse pointer

                // From here on getColor applies the picker's selection, until clearScreen or the
                // picker's close request sets the flag back.
                colorIsDone = false;

            }
        }

        /// <summary>
        /// Starts an in-place rename of the selected entry by replacing its row in
        /// listBoxChannelNames with a row holding textBoxRename. Any exception is swallowed, so
        /// with no selection (index −1) the lookup throws and nothing happens.
        /// </summary>
        private void menuRename_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only plain channels (index up to maxNumberOfChannels) and group headers can be
                // renamed. Group member rows are left alone.
                if ((inThisPositionIs[listBoxSelectionIndex] <= maxNumberOfChannels) || (inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1) == maxNumberOfChannels))
                {
                    // isRenameDone blocks a second edit row while one is already open. getRename
                    // sets it back once a name is accepted.
                    if (isRenameDone)
                    {
                        // The position is kept separately from listBoxSelectionIndex, so getRename
                        // still writes to the right item if the selection changes during editing.
                        renameSelectionIndex = listBoxSelectionIndex;

                        mainGrid.Children.Remove(c);

                        ListBoxItem q = listBoxChannelNames.Items[renameSelectionIndex] as ListBoxItem;

                        // The old name is stored so getRename can accept an unchanged name without
                        // calling it a duplicate.
                        selectedName = q.Content.ToString();
                        listBoxChannelNames.Items.RemoveAt(renameSelectionIndex);

                        // The edit row takes the height of the row it replaces.
                        itemForTheRenameTextBox.Height = itemSize[inThisPositionIs[renameSelectionIndex]];

                        itemForTheRenameTextBox.Content = null;
                        itemForTheRenameTextBox.Content = textBoxRename;   //the textBox is an Object !!, its contents have been setup every time a listItem is seleceted

                        listBoxChannelNames.Items.Insert(renameSelectionIndex, itemForTheRenameTextBox);
                        // The text box starts with the current name, ready for editing.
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
        /// Validates the text in textBoxRename and stores it as a channel or group name. The list
        /// box itself is not changed here; the result goes into the name arrays and the flags set
        /// at the end.
        /// </summary>
        private void getRename()
        {
            int i;
            try
            {
                // An empty name is rejected at once, so the duplicate checks below never compare
                // against blank group names.
                if (textBoxRename.Text == "")
                {
                    MessageBox.Show("Please enter a valid name.");
                }
                else
                {
                    bool duplicateName = false;

                    // String == is an exact, case-sensitive comparison, so "Clk" and "clk" do not
                    // count as duplicates. A match with selectedName is allowed so the user can
                    // keep the old name.
                    for (i = 0; i < maxNumberOfChannels; i++)
                    {
                        if ((textBoxRename.Text == modifiedChannelNames[i]) && (textBoxRename.Text != selectedName))
                        {
                            duplicateName = true;

                            break;
                        }
                    }
                    // Group names share one namespace with channel names, so a channel cannot take
                    // a group's name or the other way round.
                    for (i = 0; i < maxNumberOfGroups; i++)
                    {
                        if ((textBoxRename.Text == groupNames[i]) && (textBoxRename.Text != selectedName))
                        {
                            duplicateName = true;

                            break;
                        }
                    }
                    //make sure there is no duplicate for groups either
                    if (duplicateName)
                    {
                        MessageBox.Show("The name '" + textBoxRename.Text + "' is a duplicate. Please enter a different name.", this.Title);
                    }
                    else
                    {
                        // Indices at or above maxNumberOfChannels are treated as group entries, and
                        // the group is found by dividing by (maxNumberOfChannels + 1).
                        if (inThisPositionIs[renameSelectionIndex] >= maxNumberOfChannels)    //an element of a group
                        {
                            // An index equal to maxNumberOfChannels is the first header and gives
                            // group 0. With maxNumberOfChannels = 32, index 65 gives 65 / 33 =
                            // group 1.
                            int groupIndex = inThisPositionIs[renameSelectionIndex] / (maxNumberOfChannels + 1);

                            groupNames[groupIndex] = textBoxRename.Text;
                        }
                        else
                        {
                            // Plain channel indices map directly onto modifiedChannelNames.
                            int channelIndex = inThisPositionIs[renameSelectionIndex];

                            modifiedChannelNames[channelIndex] = textBoxRename.Text;
                        }
                        fillListBoxes = true;   //make changes in the channel and group windows as well

                        // Clears any red left by an earlier failed attempt.
                        textBoxRename.Foreground = System.Windows.Media.Brushes.Black;

                        isRenameDone = true;    //rename is done. re instate the 'normal' screen

                        // Together with fillListBoxes, this flag is the only signal of the change
                        // that the rename leaves behind.
                        updategroupAndSignalWindowsForAChange = true;
                    }
                }
            }
            catch (Exception)
            {
                // On an unexpected exception the text turns red. A message appears only when Enter
                // triggered the attempt.
                textBoxRename.Foreground = System.Windows.Media.Brushes.Red;

                if (renameIsPressed)
                {
                    MessageBox.Show("Please enter a valid name.");
                }
            }
        }

        /// <summary>
        /// renameIsPressed is true only for the length of this call, so getRename can tell a keyed
        /// commit from other calls.
        /// </summary>
        private void textBoxRename_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                renameIsPressed = true;

                getRename();

                renameIsPressed = false;
            }
        }


        /// <summary>
        /// Each of the four edge buttons runs a search that fills selectedBits for the selected
        /// channel and then recenters the view on the edge found.
        /// </summary>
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
        /// Scans forward from the first sample after the visible window for a low-to-high change
        /// and records the low sample just before it. Example: offset 100 and span 200 start the
        /// scan at 300. The bound memory − 1 keeps i + 1 inside the buffer.
        /// </summary>
        private void getNextRisingPoint()
        {
            int i;
            getSelectedDataBits();

            for (i = (int)(memoryOffset + memorySpan); i < (memory - 1); i++)
            {
                if (!selectedBits[i] && selectedBits[i + 1])
                {
                    // If no edge is found, memoryShiftToFindTheRequiredEdge keeps its earlier
                    // value, and the view recenters on whatever edge was stored last.
                    memoryShiftToFindTheRequiredEdge = i;
                    break;
                }
            }

            getTheRequiredViewNowThatTheEdgeHasBeenFound();
        }

        /// <summary>
        /// Same forward scan as getNextRisingPoint, but for a high-to-low change. The recorded
        /// index is the last high sample.
        /// </summary>
        private void getNextFallingPoint()
        {
            int i;
            getSelectedDataBits();

            for (i = (int)(memoryOffset + memorySpan); i < (memory - 1); i++)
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
        /// Scans backward from the sample just before the window down to index 1, so i − 1 never
        /// goes below 0. The recorded index is the high sample after the rise. With memoryOffset at
        /// 0 the loop does not run and the earlier edge position is reused.
        /// </summary>
        private void getLastRisingPoint()
        {
            int i;
            getSelectedDataBits();

            for (i = (int)memoryOffset - 1; i > 0; i--)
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
        /// Backward scan for a high-to-low change. The recorded index is the low sample after the
        /// fall.
        /// </summary>
        private void getLastFallingPoint()
        {
            int i;
            getSelectedDataBits();

            for (i = (int)memoryOffset - 1; i > 0; i--)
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
        /// Centers the window on the stored edge, clamps it inside the buffer and redraws. Example
        /// with memory 2000 and span 200: edge 1950 gives offset 1852. The window end 2052 exceeds
        /// 1999, so the end is set to 1999 and the offset to 1799. Edge 10 gives offset −88, which
        /// is clamped to 0.
        /// </summary>
        private void getTheRequiredViewNowThatTheEdgeHasBeenFound()
        {
            // The edge sits at about the middle of the window; the +2 shifts the window two
            // samples to the right.
            memoryOffset = memoryShiftToFindTheRequiredEdge - memorySpan / 2 + 2;

            int t;
            t = (int)(memorySpan + memoryOffset);

            if (memoryOffset < 0)
            {
                memoryOffset = 0;

                t = (int)(memorySpan + memoryOffset);
            }

            if (t > (memory - 1))
            {
                t = memory - 1;

                memoryOffset = (int)(t - memorySpan);

                // Only reached when the span is larger than the buffer allows, in which case the
                // window starts at 0.
                if (memoryOffset < 0)
                {
                    memoryOffset = 0;

                    t = (int)(memorySpan + memoryOffset);
                }
            }

            // Open menus are hidden before getSetUp redraws with the new offset.
            chOptionMenu.Visibility = Visibility.Hidden;
            dataFormatMenu.Visibility = Visibility.Hidden;
            columnMenu.Visibility = Visibility.Hidden;
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
            getSetUp();
        }

        /// <summary>
        /// Fills selectedBits[0..memory−1] with one bit per sample of the selected channel. It does
        /// nothing when nothing is selected or a header is selected, and selectedBits then keeps
        /// its previous contents.
        /// </summary>
        private void getSelectedDataBits()
        {
            if (listBoxSelectionIndex > -1)
            {
                bool isClockBits = false;
                int i;

                i = inThisPositionIs[listBoxSelectionIndex];
                // This is the same header test getColor uses. Header positions carry no single bit
                // to extract.
                if ((i >= maxNumberOfChannels) && (i % (maxNumberOfChannels + 1) == maxNumberOfChannels))   //this is the clock and its bits masked
                {
                    isClockBits = true;
                }

                int k;
                // For a group member, the remainder recovers the channel: with maxNumberOfChannels
                // = 32, group 1's member for channel 5 is stored as 38, and 38 % 33 = 5. Plain
                // channel indices are already below the divisor.
                k = inThisPositionIs[listBoxSelectionIndex] % (maxNumberOfChannels + 1);    //which bit

                if (!isClockBits)
                {
                    // Each bank of eight channels reads its own data array: k 0–7 uses dataLogic2,
                    // 8–15 dataLogic1, 16–23 dataLogic4 and 24 and up dataLogic3. For example, k =
                    // 11 reads bit 3 of dataLogic1.
                    if (k < 8)  //bank 2 stored in LS Byte
                    {
                        int m;
                        for (m = 0; m < memory; m++)
                        {
                            // Shifting right by k moves the wanted bit to the lowest place, and
                            // the remainder mod 2 reads it.
                            if (((MSOPlotter.dataLogic2[m] >> k) % 2) == 1)   //the logic pixel value read from CH2 was two times its value due to a shr in the plotter, so... 
                            {
                                selectedBits[m] = true;
                            }
                            else
                            {
                                selectedBits[m] = false;
                            }
                        }
                    }
                    else
                    {
                        if (k < 16) //bank 1 stored in LS Byte
                        {
                            int n;
                            for (n = 0; n < memory; n++)
                            {
                                if (((MSOPlotter.dataLogic1[n] >> (k - 8)) % 2) == 1)  //already shr in the plotter fn, so....
                                {
                                    selectedBits[n] = true;
                                }
                                else
                                {
                                    selectedBits[n] = false;
                                }
                            }
                        }
                        else
                        {
                            if (k < 24)    //bank 4 stored in MS Byte
                            {
                                int o;
                                for (o = 0; o < memory; o++)
                                {
                                    if (((MSOPlotter.dataLogic4[o] >> (k - 16)) % 2) == 1)
                                    {
                                        selectedBits[o] = true;
                                    }
                                    else
                                    {
                                        selectedBits[o] = false;
                                    }
                                }
                            }
                            else    //bank 3 stored in MS Byte
                            {
                                int p;
                                for (p = 0; p < memory; p++)
                                {
                                    if (((MSOPlotter.dataLogic3[p] >> (k - 24)) % 2) == 1)
                                    {
                                        selectedBits[p] = true;
                                    }
                                    else
                                    {
                                        selectedBits[p] = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The channel option menu closes as soon as the pointer leaves it.
        /// </summary>
        private void chOptionMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            hideOptionMenu();
        }

        private void hideOptionMenu()
        {
            chOptionMenu.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// A left click on the plot clears the list selection and syncs all list boxes to it. If
        /// the picker is still open, getColor from now on writes to the clock color, because index
        /// −1 selects it.
        /// </summary>
        private void plotterGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            listBoxSelectionIndex = -1; //see which channel has been selected

            makeAllListBoxSelectionsTheSame();

            // The dim flag belongs to the previously selected item, so it is cleared only when
            // there was one.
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
        /// Places the plotter menu at the pointer, clamped so it stays on screen. A click at y =
        /// 600 gives 556, which is clamped to 500. With plotterFullWidth at 1000, a click at x =
        /// 950 gives 936, which is clamped to 850.
        /// </summary>
        private void plotterGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            double plotterMenuVerticalPosition;
            double plotterMenuHorizontalPosition;

            plotterMenuVerticalPosition = e.GetPosition(null).Y - 44;   //34 height of the oscDesign title bar, 10 height of the menu tab of the MSO Screen
            if (plotterMenuVerticalPosition > 500)
            {
                plotterMenuVerticalPosition = 500;
            }

            plotterMenuHorizontalPosition = e.GetPosition(null).X - 14; //width of the left border of the screen
            if (plotterMenuHorizontalPosition > (plotterFullWidth - 150))
            {
                plotterMenuHorizontalPosition = plotterFullWidth - 150;
            }


            plotterMenu.Margin = new Thickness(plotterMenuHorizontalPosition, plotterMenuVerticalPosition, 0, 0);

            plotterMenu.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Closes the color picker and every option menu, then marks color choosing as finished so
        /// menuColor_Click can open the picker again.
        /// </summary>
        private void clearScreen()
        {
            hideOptionMenu();

            mainGrid.Children.Remove(c);

            EditorchOptionMenu.Visibility = Visibility.Hidden;
            chOptionMenu.Visibility = Visibility.Hidden;
            dataFormatMenu.Visibility = Visibility.Hidden;
            columnMenu.Visibility = Visibility.Hidden;
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;

            // This must be set before resetChColor, which acts only when the flag is true.
            isColorHighLightDone = true;

            resetChColor();

            colorIsDone = true;
        }

        private void resetChColor()
        {
            if (isColorHighLightDone)
            {
                clockColorChange = false;           //disables partially

            }
        }

        /// <summary>
        /// Sets the clock and every list item, in both color array sets, back to pure green (R 0, G
        /// 255, B 0).
        /// </summary>
        private void resetColors()
        {
            redColorClock = 0;
            greenColorClock = 255;
            blueColorClock = 0;

            int i;

            for (i = 0; i < maxNumberOfItemsInTheListBox; i++)
            {
                redColor[i] = 0;
                greenColor[i] = 255;
                blueColor[i] = 0;

                redC[i] = 0;
                greenC[i] = 255;
                blueC[i] = 0;
            }
        }

        private void textBoxOriginalName_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void textBoxOriginalName_TextChanged(object sender, TextChangedEventArgs e)
        {

        }


        /// <summary>
        /// Opens the program's WebBrowser window without waiting for it, and raises the shared
        /// Oscilloscope.webIsActive flag.
        /// </summary>
        private void buttonHelp_Click(object sender, RoutedEventArgs e)
        {

            Window window = new WebBrowser();

            window.Show();
            Oscilloscope.webIsActive = true;
        }


        /// <summary>
        /// Toggles historyLogic and redraws, except while showStateList is set, when the click is
        /// ignored.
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
        /// Saves a capture of the whole window, menus included, as an image file. The format is
        /// chosen from the file extension.
        /// </summary>
        private void buttonSavePlot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new SaveFileDialog();
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                dlg.FileName = "MSOPlot";
                dlg.DefaultExt = ".bmp";
                dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";

                var result = dlg.ShowDialog();

                if (result == true && result.HasValue)
                {

                    int height = (int)ActualHeight;
                    int width = (int)ActualWidth;

                    // The bitmap is rendered at 96 DPI in device-independent size, so it matches
                    // ActualWidth × ActualHeight pixel for pixel at standard scaling.
                    RenderTargetBitmap renderBitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                    renderBitmap.Render(this);

                    string fileName = dlg.FileName;
                    BitmapEncoder encoder;
                    // Lower-casing the extension lets ".PNG" or ".Jpg" match. Any other extension
                    // returns without writing a file.
                    string ext = System.IO.Path.GetExtension(dlg.FileName).ToLower();
                    if (ext == ".bmp")
                        encoder = new BmpBitmapEncoder();
                    else if (ext == ".gif" )
                        encoder = new GifBitmapEncoder();
                    else if (ext == ".png")
                        encoder = new PngBitmapEncoder();
                    else if (ext == ".jpg")
                        encoder = new JpegBitmapEncoder();
                    else
                        return; // Not supported
                    encoder.Frames.Add(BitmapFrame.Create(renderBitmap));

                    // File.Create overwrites an existing file of the same name.
                    using (Stream stm = File.Create(fileName))
                        encoder.Save(stm);
                }
            }
            catch (Exception ex)
            {

                // Any failure in the dialog, rendering or writing is reported in a message box
                // instead of propagating.
                MessageBox.Show(ex.Message, this.Title);
            }
        }

        /// <summary>
        /// Opens a saved image in the system's default viewer through the shell. The image is not
        /// loaded back into this window.
        /// </summary>
        private void buttonRecallPlot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new OpenFileDialog();
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                dlg.FileName = "MSOPlot";
                dlg.DefaultExt = ".bmp";
                dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";

                var result = dlg.ShowDialog();

                if (result == true && result.HasValue)
                {

                    string fileName = dlg.FileName;

                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fileName) { UseShellExecute = true });
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message, this.Title);
            }
        }

        /// <summary>
        /// Prints a capture of the window, stretched into a rectangle as wide as the printable
        /// area.
        /// </summary>
        private void buttonPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var printDialog = new System.Windows.Controls.PrintDialog();

                if ((bool)printDialog.ShowDialog())
                {

                    // Scale the content to fit the page

                    var capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);

                    #region Print in original aspect ratio

                    var scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / this.ActualWidth, capabilities.PageImageableArea.ExtentHeight / this.ActualHeight);

                    // The height is 56/99 of the printable height. For example, a 768 × 1056 area
                    // gives 768 × about 597. Because DrawImage fills that rectangle, the window's
                    // own aspect ratio is kept only when it matches.
                    Size size = new Size(capabilities.PageImageableArea.ExtentWidth, (capabilities.PageImageableArea.ExtentHeight * 56.0f) / 99.0f);   //4.8 in by 3.35 in for 4:3 screen aspect ratio, 9.3  by 5.6 in for 16:10  
                    #endregion

                    #region option3
                    RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)ActualWidth, (int)ActualHeight, 96, 96, PixelFormats.Pbgra32);
                    renderBitmap.Render(this);

                    DrawingVisual drawingVisual = new DrawingVisual();
                    DrawingContext drawingContext = drawingVisual.RenderOpen();
                    drawingContext.DrawImage(renderBitmap,new Rect(size));
                    drawingContext.Close();

                    // PrintVisual sends the drawing with the bitmap, not the live window, so the
                    // printout is a snapshot taken at this moment.
                    printDialog.PrintVisual(drawingVisual, "MSOPlot ");

                    #endregion

                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message, this.Title);
            }
        }

        /// <summary>
        /// Single, normal and auto are kept mutually exclusive: each button sets one and clears the
        /// other two before redrawing.
        /// </summary>
        private void buttonSingle_Click(object sender, RoutedEventArgs e)
        {
            single = true;
            normal = false;
            auto = false;
            getSetUp();
        }
        private void buttonNormal_Click(object sender, RoutedEventArgs e)
        {
            normal = true;
            single = false;
            auto = false;
            getSetUp();
        }

        private void getTrigger()
        {
        }

        /// <summary>
        /// Runs on every keystroke. Since clockRateIsPressed is false here, an out-of-range or
        /// unparsable value only turns the text red, with no message.
        /// </summary>
        private void textBoxClockrate_TextChanged(object sender, TextChangedEventArgs e)
        {
            getClockRate();
        }

        private void textBoxClockrate_KeyDown(object sender, KeyEventArgs e)    //if the ENTER key is pressed
        {
            if (e.Key == Key.Return)
            {
                clockRateIsPressed = true;
                getClockRate();
                clockRateIsPressed = false;
            }
        }

        private void getClockRate()
        {

            double d;
            try
            {
                d = Convert.ToDouble(textBoxClockrate.Text);
                if ((d >= minClockRate) && (d <= maxClockRate))
                {
                    textBoxClockrate.Foreground = System.Windows.Media.Brushes.Black;
                    clockRate = d;
                    getSetUp();

                    memorySpan = memory;        //cannot change the memorySpan through a keypress in labelMemory.MouseLeftButtonDown event as it is handled again in
                                                //the expand and contract fns.

                    memoryOffset = 0;
                    // After getSetUp the span is set to the full memory and the offset to 0, and
                    // contract() then runs with the whole buffer as its starting view.
                    contract();
                }
                else //out of range
                {
                    textBoxClockrate.Foreground = System.Windows.Media.Brushes.Red;

                    if (clockRateIsPressed) //if this is an type by the user(not a programmatic change)
                    {
                        // The limits are divided for display, so a minClockRate of 1000 prints as
                        // 1 and a maxClockRate of 50000000 as 50.
                        MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate / 1000) + " KHz  and " + Convert.ToString(maxClockRate / 1000000) + " MHz", this.Title);
                        // Putting back the last accepted rate fires TextChanged, which runs this
                        // method again while clockRateIsPressed is still true.
                        textBoxClockrate.Text = Convert.ToString(clockRate);
                    }
                }
            }
            catch (Exception)   //NaN
            {
                textBoxClockrate.Foreground = System.Windows.Media.Brushes.Red;

                if (clockRateIsPressed)
                {
                    MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate) + " and " + Convert.ToString(maxClockRate), this.Title);
                }
            }
        }

        private void labelMemory_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }

        /// <summary>
        /// Ends a drag on the memory bar. The delta and drag flags are cleared, and the current
        /// normalized trigger and reference positions become the starting points for the next drag.
        /// </summary>
        private void labelMemory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            finalpositionAtTheclickOfMouseleftButtonInTheBufferLabel = (int)e.GetPosition(null).X;
            bufferLabelMouseMovementdelta = 0;  //when the mouse is released, bring it back to the original position, nothing moves
            mouseInTheBufferLabelIsPressedDown = false;
            movingMiniTriggeringLine = false;
            movingMiniRefLine = false;
            minimemoryIsMoving = false;

            startingTriggerPositionNormalized = triggerPositionInTheMemoryNormalized;
            startingRefPositionNormalized     = refPositionInTheMemoryNormalized;
        }

        /// <summary>
        /// Leaving the bar also ends a trigger-line drag and zeroes the delta. Unlike the button-up
        /// handler, it leaves the reference-line flag and the starting positions unchanged.
        /// </summary>
        private void labelMemory_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;

            mouseInTheBufferLabelIsPressedDown = false;
            movingMiniTriggeringLine = false;
            bufferLabelMouseMovementdelta =  0;      //position coordinate = 0;
        }

        /// <summary>
        /// Starts a drag on the memory bar. It records the current offset and click X, then decides
        /// what the drag moves. A press within 10 pixels of the trigger marker moves the trigger
        /// line, and the trigger wins if both markers are that close. Otherwise a press within 10
        /// pixels of the reference marker moves the reference line. Otherwise neither line is
        /// marked for moving.
        /// </summary>
        private void labelMemory_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            timeOriginAtTheClickOfTheMouseLeftButton = memoryOffset;
            initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel = (int)e.GetPosition(null).X;

            if (Math.Abs(borderMiniTriggerHorzitontalPosition - initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel) < 10) //if the border has been clicked on, the deltaX for red border , set mouseMovementDelta = 0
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
            mouseInTheBufferLabelIsPressedDown = true;
        }

        /// <summary>
        /// Stores how far the pointer has moved since the press, as a fraction of the bar width. It
        /// is positive when moving left: a start at 300, a current X of 250 and a width of 500 give
        /// 0.1. It stores the value only and moves nothing itself.
        /// </summary>
        private void labelMemory_MouseMove(object sender, MouseEventArgs e)
        {

            if (mouseInTheBufferLabelIsPressedDown)
            {
                double labelMemWidth = labelMemory.Width;

                bufferLabelMouseMovementdelta = (initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel - e.GetPosition(null).X);

                bufferLabelMouseMovementdelta /= (labelMemWidth);
            }
        }

        /// <summary>
        /// Restores every channel, group and list position to its default: names, trigger patterns,
        /// protocol options and display formats. It then empties the list boxes and scrolls them to
        /// the top.
        /// </summary>
        private void resetSignalsAndgroupsNames()
        {
            int i;

            chTitle = contractSign;

            for (i = 0; i < maxNumberOfItemsInTheListBox; i++)
            {
                plotterList[i] = 0;
            }

            string lsb = "(LSB)";
            string msb = "(MSB)";

            // Channels 0–7 are named "B1" to "B8", with "(LSB)" on the first and "(MSB)" on the
            // last. The middle six keep a trailing space, for example "B2 ".
            for (i = 0; i < 8; i++)
            {
                string s = "";
                if (i == 0)
                {
                    s = lsb;
                }

                if (i == 7)
                {
                    s = msb;
                }

                modifiedChannelNames[i] = "B" + Convert.ToString(i + 1) + " " + s;
                channelNames[i] = "CH2B" + Convert.ToString(i + 1);

                addSignal[i] = false;
                removeSignal[i] = false;

                triggerPatternA[i] = "X";
                triggerPatternEdgeA[i] = "";
            }

            // Channels 8–15 become "CH1B1 (LSB)" to "CH1B8 (MSB)", while their channelNames run
            // from "CH9" to "CH16".
            for (i = 8; i < 16; i++)
            {
                string s = "";
                if (i == 8)
                {
                    s = lsb;
                }

                if (i == 15)
                {
                    s = msb;
                }

                modifiedChannelNames[i] = "CH1B" + Convert.ToString(i - 7) + " " + s;
                channelNames[i] = "CH" + Convert.ToString(i + 1);

                addSignal[i] = false;
                removeSignal[i] = false;

                triggerPatternA[i] = "X";
                triggerPatternEdgeA[i] = "";
            }

            for (i = 16; i < maxNumberOfChannels; i++)
            {
                modifiedChannelNames[i] = "Data" + Convert.ToString(i + 1);
                channelNames[i] = "CH" + Convert.ToString(i + 1);

                addSignal[i] = false;
                removeSignal[i] = false;

                triggerPatternA[i] = "X";
                triggerPatternEdgeA[i] = "";
            }

            // Every group starts as a binary-formatted, non-protocol group with its decoding
            // options at their defaults, for example SPI with 4 bits and SIM at 9600.
            for (i = 0; i < maxNumberOfGroups; i++)
            {
                removeGroup[i] = false;
                addGroup[i] = false;
                isTheGroupDisPlayed[i] = false;

                protocolCode[i] = 0;
                SPINumberOfBitsToDecode[i] = 4;
                SPIStartAtClockEdgeToDecode[i] = 0;
                SPIClockCyclesBetweenWords[i] = 0;

                isTheGroupAProtocol[i] = false;
                isSPIChipSelectActiveHigh[i] = false;
                isSPIMSBIstransferedFirst[i] = true;
                isSPIModeRisingClock[i] = true;
                isProtocolSynchedWithEnable[i] = true;
                isProtocolCAN2A[i] = true;
                I2CdecodeCommandBytes[i] = true;
                SIMConventionIsDirect[i] = true;
                SIMReportParityErrors[i] = true;
                SIMGuardTimeIsOneBit[i] = true;
                SIMBaudRate[i] = 9600;
                oneWireDataTransferRateIsStandard[i] = true;

                isTheGroupBuilt[i] = false;
                isGroupDisplayedInAnalogFormat[i] = false;
                isGroupDisplayedInHexFormat[i] = false;
                isGroupDisplayedInDecimalFormat[i] = false;
                isGroupDisplayedIn2sComplementFormat[i] = false;
                isGroupDisplayedInASCIIFormat[i] = false;
                isGroupDisplayedInOctalFormat[i] = false;
                isGroupDisplayedInHTMLFormat[i] = false;
                isGroupDisplayedInBinaryFormat[i] = true;
                isMsbMsb[i] = true;
            }

            // An identity mapping means position i holds item i, so no item counts as moved. Every
            // row also gets the default height.
            for (i = 0; i < maxNumberOfItemsInTheListBox; i++)
            {
                inThisPositionIs[i] = i;
                itemSize[i] = defaultListBoxHeight;
                dimColorChange[i] = false;
            }

            for (i = 0; i < maxNumberOfGroups; i++)
            {
                defaultGroupNames[i] = "Group" + Convert.ToString(i + 1);

                // Group names start blank. The "Group1", "Group2"… labels are kept separately in
                // defaultGroupNames.
                groupNames[i] = "";

                numberOfelementsInTheGroup[i] = 0;

                groupIsAddedToThePlotterWindow[i] = false;
            }

            // −1 in both indices means no channel move is pending.
            indexOfChannelToBeMoved = -1;
            indexOfDestinationOfChannelToBeMoved = -1;

            numberOfItemsInTheListBox = 0;

            removeListBoxItems();

            resetForThechangeInTheNumberOfChannels();

            resetListBoxesOffset();
        }

        /// <summary>
        /// Scrolls each of the ten list boxes to its top by finding its inner ScrollViewer. A
        /// negative offset lands at the top of the scroll range, so the rows of all the lists line
        /// up again.
        /// </summary>
        private void resetListBoxesOffset()
        {
            ScrollViewer scrollViewerTemp = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;

            scrollViewerTemp.ScrollToVerticalOffset(-1);

            ScrollViewer scrollViewerTemp1 = GetDescendantByType(listBoxChannelNames, typeof(ScrollViewer)) as ScrollViewer;

            scrollViewerTemp1.ScrollToVerticalOffset(-1);

            ScrollViewer scrollViewerTemp2 = GetDescendantByType(listBoxChannelStatus, typeof(ScrollViewer)) as ScrollViewer;

            scrollViewerTemp2.ScrollToVerticalOffset(-1);

            ScrollViewer scrollViewerTemp3 = GetDescendantByType(listBoxChannelTriggerPatternA, typeof(ScrollViewer)) as ScrollViewer;

            scrollViewerTemp3.ScrollToVerticalOffset(-1);

            ScrollViewer scrollViewerTemp4 = GetDescendantByType(listBoxChannelTriggerPatternEdgeA, typeof(ScrollViewer)) as ScrollViewer;

            scrollViewerTemp4.ScrollToVerticalOffset(-1);

            ScrollViewer scrollViewerTemp5 = GetDescendantByType(listBoxValueAtRef, typeof(ScrollViewer)) as ScrollViewer;

            scrollViewerTemp5.ScrollToVerticalOffset(-1);

            ScrollViewer scrollViewerTemp6 = GetDescendantByType(listBoxValueAtTrigger, typeof(ScrollViewer)) as ScrollViewer;

            scrollViewerTemp6.ScrollToVerticalOffset(-1);

            ScrollViewer scrollViewerTemp7 = GetDescendantByType(listBoxValueAtT1, typeof(ScrollViewer)) as ScrollViewer;

            scrollViewerTemp7.ScrollToVerticalOffset(-1);

            ScrollViewer scrollViewerTemp8 = GetDescendantByType(listBoxValueAtT2, typeof(ScrollViewer)) as ScrollViewer;

            scrollViewerTemp8.ScrollToVerticalOffset(-1);

            ScrollViewer scrollViewerTemp9 = GetDescendantByType(listBoxAtTheRight, typeof(ScrollViewer)) as ScrollViewer;

            scrollViewerTemp9.ScrollToVerticalOffset(-1);
        }


    }
}
