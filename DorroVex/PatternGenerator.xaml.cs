/*
 * Handles much of the pattern generator window's interaction: mouse edits of signal bits on the
 * plotter, the right-click menus and highlight colours, saving, opening and printing a picture of
 * the window, clock-rate entry, and dragging on the memory label. Edits work on shared arrays:
 * dataBits holds the pattern being drawn, and tempBits supplies the values restored outside the
 * dragged span. A valid internal or external clock rate is stored in clockRate, then getSetUp
 * runs, the memory view is reset to its full span, and contract runs. Ten list boxes stay scrolled
 * and selected together: each one's handler forwards to a shared aligner or selection copier.
 * resetSignalsAndgroupsNames puts every per-channel, per-group and per-item array back to its
 * defaults before the list boxes are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Printing;
using Microsoft.Win32;
using System.Diagnostics;

namespace DorroVex
{
    public partial class PatternGenerator : Window
    {
        // =======
        void getEdited(int index)
        {
            // Any exception, such as an index outside dataBits, is swallowed, so bits already
            // written in this call stay written.
            try
            {
                // Row indices that are nonzero multiples of maxNumberOfChannels are refused and
                // editing is switched off, so only the rows between them reach the bit loops
                // below.
                if (index % maxNumberOfChannels == 0 && index > 0)
                {//only signals are editable
                    string title = "Please use the group window (click on the groups...)  to edit groups.";
                    MessageBox.Show(title, this.Title);
                    doEditing = false;
                    return;
                }
                // Bits change only while the editor menu is hidden, so an open right-click menu
                // freezes the pattern.
                if (!editrMenu.IsVisible)
                {
                    // Dragging right (or standing still) fills from the press point up to and
                    // including the mouse sample with logic. Example: initialEditPoint 10 and
                    // memoryPosition 15 set samples 10..15, and samples 16 up to memorySize-1 come
                    // back from tempBits. Samples before 10 are not touched.
                    if (initialEditPoint <= patternGeneratorrMouse.memoryPosition)
                    {
                        for (int i = initialEditPoint; i < patternGeneratorrMouse.memoryPosition + 1; i++)
                            dataBits[index, i] = logic;

                        for (int i = patternGeneratorrMouse.memoryPosition + 1; i < SignalGenerator.memorySize; i++)
                            dataBits[index, i] = tempBits[i];
                    }
                    else
                    {
                        // Dragging left mirrors the forward case. Example: initialEditPoint 15 and
                        // memoryPosition 10 set samples 15 down to 10, and samples 9..0 are
                        // restored from tempBits, so shrinking the drag undoes bits it no longer
                        // covers.
                        for (int i = initialEditPoint; i > patternGeneratorrMouse.memoryPosition - 1; i--)
                            dataBits[index, i] = logic;

                        for (int i = patternGeneratorrMouse.memoryPosition - 1; i >= 0; i--)
                            dataBits[index, i] = tempBits[i];
                    }
                }
            }
            catch
            {

            }
        }
        // ========================= 
        void plotterGrid_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Releasing the right button puts back the colour saved in rC/gC/bC for the
            // highlighted item and clears its highlight flag, undoing the white highlight set on
            // button down.
            if (editorIsActive)
            {
                redColor[itemChosen] = rC;
                greenColor[itemChosen] = gC;
                blueColor[itemChosen] = bC;
                dimColorChange[itemChosen] = false;
            }
            // Closing the editor menu also takes stackPanelMemory out of the grid, because button
            // down adds it each time the menu opens.
            if (editrMenu.IsVisible)
            {
                editrMenu.Visibility = Visibility.Hidden;
                mainGrid.Children.Remove(stackPanelMemory);
                redColor[itemChosen] = rC;
                greenColor[itemChosen] = gC;
                blueColor[itemChosen] = bC;
                dimColorChange[itemChosen] = false;
            }
        }
        void getTextEditor()
        {
        }

        /// <summary>
        /// Opens either the editor menu or the plotter menu near the click. In editor mode it also
        /// picks the trace under the pointer and paints it white, saving its previous colour for
        /// the button-up handler.
        /// </summary>
        void plotterGrid_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Point mouse = e.GetPosition(null);
            double yLocation = mouse.Y - 30;
            // The previously chosen item gets its saved colour back first, so only one trace is
            // white at a time.
            if (editorIsActive)
            {
                dimColorChange[itemChosen] = false;
                redColor[itemChosen] = rC;
                greenColor[itemChosen] = gC;
                blueColor[itemChosen] = bC;

                int verticalIndex;
                verticalIndex = ((int)yLocation - 193); //193 is the vertical distance between the top of screen and the top of the traces
                // The offset is clamped into inThisVerticalCoordinatesIs, so clicks above or below
                // the traces pick the first or last mapped row instead of indexing out of range.
                if (verticalIndex < 0) verticalIndex = 0;
                if (verticalIndex > inThisVerticalCoordinatesIs.Length - 1) verticalIndex = inThisVerticalCoordinatesIs.Length - 1;

                // Two lookups turn the click into an item: pixel row to list position, then list
                // position to item index.
                indexOfTheItemThatIsBeingEdited = inThisVerticalCoordinatesIs[verticalIndex];
                itemChosen = inThisPositionIs[indexOfTheItemThatIsBeingEdited];
                dimColorChange[itemChosen] = true;
                // The current colour is saved before it is overwritten with white (255,255,255),
                // so button up can restore it exactly.
                rC = redColor[itemChosen]; gC = greenColor[itemChosen]; bC = blueColor[itemChosen];
                redColor[itemChosen] = 255; greenColor[itemChosen] = 255; blueColor[itemChosen] = 255;
            }
            yLocation -= 14;

            // Menu placement is clamped: y is at most 550, and x stays between 150 and
            // plotterFullWidth-150. Example: a click at x=100 gives 86, which is raised to 150.
            if (yLocation > 550) yLocation = 550;

            double xLocation = e.GetPosition(null).X - 14;
            if (xLocation > plotterFullWidth - 150) xLocation = plotterFullWidth - 150;
            if (xLocation < 150) xLocation = 150;

            if (editorIsActive)
            {
                // Removing before adding keeps stackPanelMemory from being added twice to
                // mainGrid.Children, which WPF rejects for an element that already has a parent.
                // It also puts the panel last, so it draws on top.
                mainGrid.Children.Remove(stackPanelMemory);              
                mainGrid.Children.Add(stackPanelMemory);
                stackPanelMemory.Margin = new Thickness(xLocation - 14 - 1, yLocation - 24, 0, 0);

                editrMenu.Margin = new Thickness(xLocation, yLocation, 0, 0);
                editrMenu.Visibility = Visibility.Visible;
            }
            else
            {
                plotterMenu.Margin = new Thickness(xLocation, yLocation, 0, 0);
                plotterMenu.Visibility = Visibility.Visible;
            }
        }

        void clearScreen()
        {
            // Hides every option menu and removes c from the grid, then clears the clock
            // highlight.
            hideOptionMenu();
            mainGrid.Children.Remove(c);
            EditorchOptionMenu.Visibility = Visibility.Hidden;
            chOptionMenu.Visibility = Visibility.Hidden;
            dataFormatMenu.Visibility = Visibility.Hidden;
            columnMenu.Visibility = Visibility.Hidden;
            removeAndAddColumnsMenu.Visibility = Visibility.Hidden;
            // isColorHighLightDone must be true before resetChColor runs, because that is the only
            // case in which resetChColor clears clockColorChange.
            isColorHighLightDone = true;
            resetChColor();
            colorIsDone = true;
        }
        void resetChColor()
        {
            if (isColorHighLightDone)
                clockColorChange = false;
        }
        /// <summary>
        /// Resets the clock trace and every list item to pure green (0,255,0), in both the
        /// redColor/greenColor/blueColor arrays and the redC/greenC/blueC arrays.
        /// </summary>
        void resetColors()
        {
            redColorClock = 0;
            greenColorClock = 255;
            blueColorClock = 0;

            for (int j = 0; j < maxNumberOfItemsInTheListBox; j++)
            {
                redColor[j] = 0;
                greenColor[j] = 255;
                blueColor[j] = 0;

                redC[j] = 0;
                greenC[j] = 255;
                blueC[j] = 0;
            }
        }
        /// <summary>
        /// Opens a new WebBrowser window without blocking and raises the static
        /// Oscilloscope.webIsActive flag that is shared across windows.
        /// </summary>
        void buttonHelp_Click(object sender, RoutedEventArgs e)
        {
            Window usbHelp = new WebBrowser();
            usbHelp.Show();
            Oscilloscope.webIsActive = true;
        }

        /// <summary>
        /// Renders the whole window, not just the plotter, at 96 DPI and writes it in the format
        /// chosen by the file extension.
        /// </summary>
        void buttonSavePlot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                saveFileDialog.FileName = "PatternGeneratorPlot";
                saveFileDialog.DefaultExt = ".bmp";
                saveFileDialog.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";

                bool? result = saveFileDialog.ShowDialog();
                if (result == true)
                {
                    int height = (int)this.ActualHeight;
                    int width = (int)this.ActualWidth;
                    RenderTargetBitmap rtb = new RenderTargetBitmap(width, height, 96d, 96d, PixelFormats.Pbgra32);
                    rtb.Render(this);
                    string fName = saveFileDialog.FileName;
                    // The extension is lower-cased first, so ".PNG" picks the PNG encoder. Any
                    // extension other than .bmp, .gif, .png or .jpg (for example .jpeg) makes the
                    // method return without writing a file.
                    string extension = Path.GetExtension(saveFileDialog.FileName).ToLower();
                    BitmapEncoder bitEcoder;
                    if (extension == ".bmp")
                        bitEcoder = new BmpBitmapEncoder();
                    else if (extension == ".gif")
                        bitEcoder = new GifBitmapEncoder();
                    else if (extension == ".png")
                        bitEcoder = new PngBitmapEncoder();
                    else if (extension == ".jpg")
                        bitEcoder = new JpegBitmapEncoder();
                    else
                        return;
                    bitEcoder.Frames.Add(BitmapFrame.Create(rtb));
                    // File.Create overwrites an existing file of the same name. The using block
                    // closes the stream after the encoder has saved.
                    using (Stream fStream = File.Create(fName))
                        bitEcoder.Save(fStream);
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message, this.Title); }
        }
        /// <summary>
        /// The chosen file is not loaded into the generator. It is handed to the shell, which opens
        /// it with the application associated with its extension.
        /// </summary>
        void buttonRecallPlot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                openFileDialog.FileName = "PatternGeneratorPlot";
                openFileDialog.DefaultExt = ".bmp";
                openFileDialog.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";

                bool? result = openFileDialog.ShowDialog();
                if (result == true)
                {
                    string fName = openFileDialog.FileName;
                    Process.Start(new ProcessStartInfo(fName) { UseShellExecute = true });
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message, this.Title); }
        }
        /// <summary>
        /// Prints a snapshot of the window rather than a live visual, so what prints matches the
        /// screen at the moment of printing.
        /// </summary>
        void buttonPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PrintDialog printDialog = new PrintDialog();
                bool? result = printDialog.ShowDialog();
                if (result == true)
                {
                    PrintCapabilities printCapabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
                    double scale = Math.Min(printCapabilities.PageImageableArea.ExtentWidth / this.ActualWidth, printCapabilities.PageImageableArea.ExtentHeight / this.ActualHeight);

                    // The image spans the full imageable width and 56/99 of the imageable height.
                    // DrawImage stretches the window bitmap to this rectangle whatever the
                    // window's own aspect ratio is.
                    Size imageSize = new Size(printCapabilities.PageImageableArea.ExtentWidth, printCapabilities.PageImageableArea.ExtentHeight * 56.0 / 99.0);

                    RenderTargetBitmap rtb =
                new RenderTargetBitmap((int)(this.ActualWidth), (int)(this.ActualHeight),96,96,PixelFormats.Pbgra32);
                    rtb.Render(this);



                    // The bitmap is drawn into a DrawingVisual because PrintVisual takes a Visual.
                    // The context must be closed before printing, or the drawing is not committed.
                    DrawingVisual visual = new DrawingVisual();
                    DrawingContext context = visual.RenderOpen();
                    context.DrawImage(rtb, new System.Windows.Rect(imageSize));
                    context.Close();


                    printDialog.PrintVisual(visual, "PatternGeneratorPlot ");
                }
            }
            catch (Exception ex) { MessageBox.Show( ex.Message, this.Title); }
        }
        // Synchonous or a syncronous mode
        void buttonSynchronized_Click(object sender, RoutedEventArgs e)
        {
            // Acts only on a switch from asynchronous mode. Setting the text to "NA" raises
            // TextChanged while synchronizedSampling is already true, so the external-rate handler
            // takes its unknown-rate branch before reset runs.
            if (synchronizedSampling == false)
            {
                synchronizedSampling = true;
                textBoxExternalClockrate.Text = "NA";
                clockRateIsNotKnown = true;
                doNotChangeTheSynchStatus = true;
                reset();
            }
        }
        /// <summary>
        /// Unlike the synchronized button, this always clears the flags and calls reset, even when
        /// already asynchronous.
        /// </summary>
        void buttonAsynchronized_Click(object sender, RoutedEventArgs e)
        {
            doNotChangeTheSynchStatus = false;
            synchronizedSampling = false;
            clockRateIsNotKnown = false;
            reset();
        }

        //======================
        public static void send(double freq)
        {
            // The rate is turned into a 32-bit fraction of the hardware clock. Example: 1,000,000
            // Hz gives 2^32 * 1e6 / 480e6 ≈ 8,947,848.53, and the int cast below truncates it to
            // 8,947,848.
            double freqReg = Math.Pow(2.0, 32.0) * freq / 480000000.0;// clockrate check for our hardware at 480 MHz
            // These two command bytes are set before the value is packed and sent. Their order
            // relative to putTuningWord and send is kept as shown.
            USBDevice.dataOut[1] = 3;
            USBDevice.dataOut[0] = 4;
            // The tuning word is packed only after both command bytes are set, then the buffer is
            // sent and the hardware state refreshed.
            USBDevice.putTuningWord((int)freqReg);
            USBDevice.send();
            updatehardware();
        }
        private void textBoxClockrate_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Validates on every keystroke but shows no message here, because clockRateIsPressed
            // is false. A partly typed value only turns the text red.
            getClockRate();
        }
        void textBoxClockrate_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // The flag is raised only around this call, so range errors pop up a message only
                // when Return is pressed.
                clockRateIsPressed = true;
                getClockRate();
                clockRateIsPressed = false;
            }
        }
        /// <summary>
        /// Parses the internal clock box and applies it only inside [minClockRate, maxClockRate].
        /// Text that does not parse as a number lands in the catch block and only recolours the
        /// box.
        /// </summary>
        void getClockRate()
        {
            try
            {
                double val = Convert.ToDouble(textBoxClockrate.Text);
                if (val >= minClockRate && val <= maxClockRate)
                {
                    textBoxClockrate.Foreground = Brushes.Black;
                    clockRate = val;
                    getSetUp();
           
                    // After a rate change the view covers the whole memory from sample 0, and
                    // contract redraws it for the new rate.
                    memorySpan = SignalGenerator.memorySize;
                    memoryOffset = 0;
                    contract();
                }
                else
                {
                    textBoxClockrate.Foreground = Brushes.Red;

                    if (clockRateIsPressed)
                    {
                        // The message shows the lower limit divided by 1,000 as KHz and the upper
                        // limit divided by 1,000,000 as MHz. The catch block below shows the raw
                        // limits instead.
                        MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate / 1000) + " KHz  and " + Convert.ToString(maxClockRate / 1000000) + " MHz"
                            , this.Title);
                        // Putting back the last valid rate raises TextChanged again while the flag
                        // is still set, so getClockRate runs once more with the old, in-range
                        // value and reapplies it.
                        textBoxClockrate.Text = Convert.ToString(clockRate);
                    }
                }
            }
            catch (Exception)
            {
                textBoxClockrate.Foreground = Brushes.Red;
                if (clockRateIsPressed)
                    MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate) + " and " + Convert.ToString(maxClockRate)
                        , this.Title);
            }
        }
        void textBoxExternalClockrate_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // The external-rate box is ignored while sampling is asynchronous.
            if (synchronizedSampling)
            {
                getExternalClockRate();
            }
        }
        void textBoxExternalClockrate_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                externalClockRateIsPressed = true;
                getExternalClockRate();
                externalClockRateIsPressed = false;
            }
        }
        /// <summary>
        /// An empty box or "NA"/"na" marks the external rate as unknown and uses 1000.0 as the
        /// working rate for setup. Any other text must parse and fall within the same limits as the
        /// internal clock.
        /// </summary>
        void getExternalClockRate()
        {
            try
            {
                if (textBoxExternalClockrate.Text == "" || textBoxExternalClockrate.Text == "NA" || textBoxExternalClockrate.Text == "na")
                {
                    clockRateIsNotKnown = true;
                    clockRate = 1000.0;
                    getSetUp();
                    memorySpan = SignalGenerator.memorySize;
                    memoryOffset = 0;
                    contract();
                }
                else
                {
                    clockRateIsNotKnown = false;
                    double val = Convert.ToDouble(textBoxExternalClockrate.Text);
                    if (val >= minClockRate && val <= maxClockRate)
                    {
                        textBoxExternalClockrate.Foreground = Brushes.Black;
                        clockRate = val;
                        // In this order, the two third-word bytes are set, setScope is called, and
                        // updatehardware runs, all before the local setup and redraw.
                        USBDevice.getThirdWordByteMSB(0, false);
                        USBDevice.getThirdWordByteLSB(7, true);
                        USBDevice.setScope();
                        updatehardware();
                        getSetUp();
                        memorySpan = SignalGenerator.memorySize;
                        memoryOffset = 0;
                        contract();
                    }
                    else
                    {
                        textBoxExternalClockrate.Foreground = Brushes.Red;
                        if (externalClockRateIsPressed)
                        {
                            MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate) + " and " + Convert.ToString(maxClockRate)
                                , this.Title);
                            // Resetting the text to "NA" raises TextChanged, which, in
                            // synchronized mode, re-enters this method on the unknown-rate branch.
                            textBoxExternalClockrate.Text = "NA";
                        }
                    }
                }
            }
            catch (Exception)
            {
                textBoxExternalClockrate.Foreground = Brushes.Red;
                if (externalClockRateIsPressed)
                    MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate) + " and " + Convert.ToString(maxClockRate)
                        , this.Title);
            }
        }

        void labelMemory_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;

        }
        /// <summary>
        /// Ends a drag on the memory label. The current trigger and reference positions become the
        /// starting points for the next drag.
        /// </summary>
        void labelMemory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            finalpositionAtTheclickOfMouseleftButtonInTheBufferLabel = ((int)e.GetPosition(null).X);
            bufferLabelMouseMovementdelta = 0;
            mouseInTheBufferLabelIsPressedDown = false;
            movingMiniRefLine = false;
            minimemoryIsMoving = false;
            startingTriggerPositionNormalized = triggerPositionInTheMemoryNormalized;
            startingRefPositionNormalized = refPositionInTheMemoryNormalized;
        }
        /// <summary>
        /// Restores the cursor for the active mode (cross in the editor, arrow otherwise) and
        /// cancels any press, so a drag does not continue once the pointer has left the label.
        /// </summary>
        void labelMemory_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!editorIsActive)
                Mouse.OverrideCursor = Cursors.Arrow;
            else Mouse.OverrideCursor = Cursors.Cross;
            mouseInTheBufferLabelIsPressedDown = false;
            bufferLabelMouseMovementdelta = 0;

        }
        /// <summary>
        /// Stores the memory offset and x position at the press so that mouse moves can be measured
        /// against them.
        /// </summary>
        void labelMemory_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            timeOriginAtTheClickOfTheMouseLeftButton = memoryOffset;
            initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel = ((int)e.GetPosition(null).X);

            // A press within 10 pixels of the mini reference line's x position drags that line.
            // Any other press drags the memory window.
            if (Math.Abs(borderMiniRefHorzitontalPosition - initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel) < 10)
                movingMiniRefLine = true;
            else
                movingMiniRefLine = false;

            mouseInTheBufferLabelIsPressedDown = true;
        }
        /// <summary>
        /// Stores the drag as a fraction of the label width, positive when moving left. Example:
        /// width 400, press at x=300 and pointer at x=200 give (300-200)/400 = 0.25.
        /// </summary>
        void labelMemory_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseInTheBufferLabelIsPressedDown)
            {
                double actualWidth = labelMemory.Width;
                bufferLabelMouseMovementdelta = initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel - e.GetPosition(null).X;
                bufferLabelMouseMovementdelta = bufferLabelMouseMovementdelta / actualWidth;
            }
        }

        //================
        void resetSignalsAndgroupsNames()
        {
            // Resets every channel, group and list-item array to its defaults. Channel names are
            // numbered from 1 ("Data1", "CH1"), and each trigger pattern entry is "X".
            chTitle = contractSign;
            for (int i = 0; i < maxNumberOfItemsInTheListBox; i++)
                plotterList[i] = 0;

            for (int i = 0; i < maxNumberOfChannels; i++)
            {
                modifiedChannelNames[i] = ("Data" + Convert.ToString(i + 1));
                channelNames[i] = ("CH" + Convert.ToString(i + 1));
                channelsFormula[i] = "";
                addSignal[i] = false;
                removeSignal[i] = false;
                triggerPatternA[i] = "X";
                triggerPatternEdgeA[i] = "";
            }

            // Each group goes back to a non-protocol group, displayed only in binary with isMsbMsb
            // set. Its protocol options get defaults such as 4 bits to decode and a baud rate of
            // 9600.
            for (int i = 0; i < maxNumberOfGroups; i++)
            {
                removeGroup[i] = false;
                addGroup[i] = false;
                isTheGroupDisPlayed[i] = false;
                protocolCode[i] = 0;
                numberOfBitsToDecode[i] = 4;
                SPIStartAtClockEdgeToDecode[i] = 0;
                SPIClockCyclesBetweenWords[i] = 1;
                isTheGroupAProtocol[i] = false;
                isSPIChipSelectActiveHigh[i] = false;
                isMSBTranferedFirst[i] = true;
                isSPIModeRisingClock[i] = true;
                isProtocolSynchedWithEnable[i] = true;
                I2CdecodeCommandBytes[i] = true;
                SIMConventionIsDirect[i] = true;

                SIMReportParityErrors[i] = true;
                SIMGuardTimeIsOneBit[i] = true;
                IsRS232LogicPolarityIsPositive[i] = false;
                isRS232NumberOfStopBitsIs1[i] = false;
                isRS232GlitchFiltered[i] = true;
                RS232ParityIndex[i] = 0;
                RS232ChIndexInProtocol[i] = 0;
                baudRate[i] = 9600;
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


            for (int i = 0; i < maxNumberOfItemsInTheListBox; i++)
            {
                // An identity map: list position i holds item i, which the right-click lookup
                // relies on until items are reordered.
                inThisPositionIs[i] = i;
                itemSize[i] = defaultListBoxHeight;      // all item are of the same type and size
                dimColorChange[i] = false;
            }

            for (int i = 0; i < maxNumberOfGroups; i++)
            {
                defaultGroupNames[i] = "Group" + Convert.ToString(i + 1);
                groupNames[i] = "";
                numberOfelementsInTheGroup[i] = 0;
                groupIsAddedToThePlotterWindow[i] = false;
            }
            // -1 means no channel move is pending.
            indexOfChannelToBeMoved = -1;
            indexOfDestinationOfChannelToBeMoved = -1;
            numberOfItemsInTheListBox = 0;
            // The list boxes are emptied and rebuilt only after all the arrays above are reset,
            // and they are scrolled back to the top last.
            removeListBoxItems();
            resetForThechangeInTheNumberOfChannels();
            resetListBoxesOffset();
        }

        /// <summary>
        /// Scrolls all ten list boxes to the top, because ScrollViewer clamps the negative offset
        /// to the start. Each box must have a ScrollViewer in its visual tree, since the lookup
        /// result is used without a null check.
        /// </summary>
        void resetListBoxesOffset()
        {
            var scroller1 = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            scroller1.ScrollToVerticalOffset(-1.0);

            var scroller2 = GetDescendantByType(listBoxChannelNames, typeof(ScrollViewer)) as ScrollViewer;
            scroller2.ScrollToVerticalOffset(-1.0);

            var scroller3 = GetDescendantByType(listBoxChannelStatus, typeof(ScrollViewer)) as ScrollViewer;
            scroller3.ScrollToVerticalOffset(-1.0);

            var scroller4 = GetDescendantByType(listBoxChannelTriggerPatternA, typeof(ScrollViewer)) as ScrollViewer;
            scroller4.ScrollToVerticalOffset(-1.0);

            var scroller5 = GetDescendantByType(listBoxChannelTriggerPatternEdgeA, typeof(ScrollViewer)) as ScrollViewer;
            scroller5.ScrollToVerticalOffset(-1.0);

            var scroller6 = GetDescendantByType(listBoxValueAtRef, typeof(ScrollViewer)) as ScrollViewer;
            scroller6.ScrollToVerticalOffset(-1.0);

            var scroller7 = GetDescendantByType(listBoxValueAtTrigger, typeof(ScrollViewer)) as ScrollViewer;
            scroller7.ScrollToVerticalOffset(-1.0);

            var scroller8 = GetDescendantByType(listBoxValueAtT1, typeof(ScrollViewer)) as ScrollViewer;
            scroller8.ScrollToVerticalOffset(-1.0);

            var scroller9 = GetDescendantByType(listBoxValueAtT2, typeof(ScrollViewer)) as ScrollViewer;
            scroller9.ScrollToVerticalOffset(-1.0);

            var scrollerA = GetDescendantByType(listBoxAtTheRight, typeof(ScrollViewer)) as ScrollViewer;
            scrollerA.ScrollToVerticalOffset(-1.0);
        }
        /// <summary>
        /// Copies the offset of whichever list box scrolled last (_listboxScrollViewer) to all ten.
        /// The boxes it moves can raise their own ScrollChanged handlers, which repeat this with
        /// the same offset and so settle.
        /// </summary>
        void alignListBoxes()
        {
            var scroller1 = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            scroller1.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            var scroller2 = GetDescendantByType(listBoxChannelNames, typeof(ScrollViewer)) as ScrollViewer;
            scroller2.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            var scroller3 = GetDescendantByType(listBoxChannelStatus, typeof(ScrollViewer)) as ScrollViewer;
            scroller3.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            var scroller4 = GetDescendantByType(listBoxChannelTriggerPatternA, typeof(ScrollViewer)) as ScrollViewer;
            scroller4.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            var scroller5 = GetDescendantByType(listBoxChannelTriggerPatternEdgeA, typeof(ScrollViewer)) as ScrollViewer;
            scroller5.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            var scroller6 = GetDescendantByType(listBoxValueAtRef, typeof(ScrollViewer)) as ScrollViewer;
            scroller6.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            var scroller7 = GetDescendantByType(listBoxValueAtTrigger, typeof(ScrollViewer)) as ScrollViewer;
            scroller7.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            var scroller8 = GetDescendantByType(listBoxValueAtT1, typeof(ScrollViewer)) as ScrollViewer;
            scroller8.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            var scroller9 = GetDescendantByType(listBoxValueAtT2, typeof(ScrollViewer)) as ScrollViewer;
            scroller9.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            var scrollerA = GetDescendantByType(listBoxAtTheRight, typeof(ScrollViewer)) as ScrollViewer;
            scrollerA.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            // The shared offset is saved, and the row-to-item map used by right-click editing is
            // rebuilt, because the rows under each pixel shift with scrolling.
            scrollerOffset = _listboxScrollViewer.VerticalOffset;
            getinThisVerticalCoordinatesIs();

        }

        /// <summary>
        /// Depth-first search for the first visual whose runtime type equals type exactly, so
        /// subclasses do not match. Returns null for a null element or when nothing matches.
        /// </summary>
        public System.Windows.Media.Visual GetDescendantByType(System.Windows.Media.Visual element, System.Type type)
        {
            if (element == null)
            {
                return null;
            }
            if (element.GetType() == type)
            {
                return element;
            }
            System.Windows.Media.Visual foundElement = null;
            // Applying the template first creates the template's children, so a control that has
            // not been laid out yet can still be searched.
            if (element is System.Windows.FrameworkElement)
            {
                (element as System.Windows.FrameworkElement).ApplyTemplate();
            }
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(element); i++)
            {
                System.Windows.Media.Visual visual = System.Windows.Media.VisualTreeHelper.GetChild(element, i) as System.Windows.Media.Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                {
                    break;
                }
            }
            return foundElement;
        }
        void listBoxChannels_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        void listBoxChannelNames_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            // Only the names box records the raw scroll change, in verticalDeltaFromDefault,
            // before the boxes are aligned.
            verticalDeltaFromDefault = e.VerticalChange;
            _listboxScrollViewer = GetDescendantByType(listBoxChannelNames, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        void listBoxChannelStatus_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxChannelStatus, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        void listBoxChannelTriggerPatternA_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxChannelTriggerPatternA, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        void listBoxChannelTriggerPatternEdgeA_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxChannelTriggerPatternEdgeA, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        void listBoxValueAtRef_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxValueAtRef, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        void listBoxValueAtTrigger_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxValueAtTrigger, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        void listBoxValueAtT1_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxValueAtT1, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        void listBoxValueAtT2_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxValueAtT2, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        void listBoxAtTheRight_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = GetDescendantByType(listBoxAtTheRight, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();
        }
        /// <summary>
        /// A selection in any of these boxes is copied to the others. While
        /// selectionFromListBoxesIsInitiated is true, all three handlers ignore changes, so the
        /// copies do not re-enter, and the flag has to be cleared before a later selection can
        /// spread. An index of -1 (nothing selected) is ignored.
        /// </summary>
        void listBoxChannels_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (selectionFromListBoxesIsInitiated == false && listBoxChannels.SelectedIndex > -1)
            {
                selectionFromListBoxesIsInitiated = true;
                listBoxSelectionIndex = listBoxChannels.SelectedIndex;
                makeAllListBoxSelectionsTheSame();
            }
        }
        void listBoxChannelNames_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (selectionFromListBoxesIsInitiated == false && listBoxChannelNames.SelectedIndex > -1)
            {
                selectionFromListBoxesIsInitiated = true;
                listBoxSelectionIndex = listBoxChannelNames.SelectedIndex;
                makeAllListBoxSelectionsTheSame();
            }
        }
        void listBoxChannelStatus_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (selectionFromListBoxesIsInitiated == false && listBoxChannelStatus.SelectedIndex > -1)
            {
                selectionFromListBoxesIsInitiated = true;
                listBoxSelectionIndex = listBoxChannelStatus.SelectedIndex;
                makeAllListBoxSelectionsTheSame();
            }
        }
    }
}
