/*
 * Handles part of the pattern generator window: the right-click menus over the plotter and channel
 * editor, saving, printing and reopening a snapshot of the window, switching between internal and
 * external (synchronized) clocking, and turning clock-rate text into clockRate. An accepted rate
 * goes from a text box into clockRate, then through getSetUp and contract, with memorySpan and
 * memoryOffset reset. The external path calls USBDevice and updatehardware first. The memory
 * label's mouse handlers keep a drag, measured as a fraction of the label width, in shared fields.
 * Ten list boxes are kept in step: the one that last scrolled becomes the source whose offset is
 * copied to the rest, and a selection in one goes through makeAllListBoxSelectionsTheSame, guarded
 * by a flag against re-entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using Microsoft.Win32;
using System.IO;
using System.Printing;

namespace DorviVan
{
    /// <summary>
    /// Interaction logic for PatternGenerator.xaml
    /// </summary>
    public partial class PatternGenerator : Window
    {
        #region mouse events
        /// <summary>
        /// In the editor, a right-click moves the white edit highlight to the row under the pointer
        /// and opens the editor menu there. Outside the editor it opens the plotter menu. Both
        /// menus use the same clamped position.
        /// </summary>
        private void plotterGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            double verticalCoordinateClick;
            int indexToIndexOfVerticalCoordinatesOfITemInListBoxes;

            double horizntalCoordinateClick;

            // The position is taken relative to the window (null target), so every offset below is
            // in window pixels.
            Point Point = e.GetPosition(null);
            verticalCoordinateClick = Point.Y - 30;
            

            if (editorIsActive)
            {
                // The previously chosen item gets back the colour saved in rC, gC and bC before
                // itemChosen is reassigned; doing this after the reassignment would leave the old
                // row white.
                dimColorChange[itemChosen] = false;
                redColor[itemChosen] = rC;
                greenColor[itemChosen] = gC;
                blueColor[itemChosen] = bC;

                // The click height becomes an index into inThisVerticalCoordinatesIs, clamped to
                // the array bounds. Example: a click at Y = 250 gives 220 after the 30 px shift,
                // so index 27. A click higher up gives a negative index, which is raised to 0.
                indexToIndexOfVerticalCoordinatesOfITemInListBoxes = (int)verticalCoordinateClick - 193;

                if (indexToIndexOfVerticalCoordinatesOfITemInListBoxes < 0) indexToIndexOfVerticalCoordinatesOfITemInListBoxes = 0;
                if (indexToIndexOfVerticalCoordinatesOfITemInListBoxes > (inThisVerticalCoordinatesIs.Length - 1))
                {
                    indexToIndexOfVerticalCoordinatesOfITemInListBoxes = (inThisVerticalCoordinatesIs.Length) - 1;
                }

                // Two lookups: from the vertical index to a list position, then through
                // inThisPositionIs, which resetSignalsAndgroupsNames sets to the identity, to the
                // item.
                indexOfTheItemThatIsBeingEdited = inThisVerticalCoordinatesIs[indexToIndexOfVerticalCoordinatesOfITemInListBoxes];
                itemChosen = inThisPositionIs[indexOfTheItemThatIsBeingEdited];

                // The new item's colour is saved first so the next right-click can restore it. The
                // item is then painted white as the highlight.
                dimColorChange[itemChosen] = true;
                rC = redColor[itemChosen];
                gC = greenColor[itemChosen];
                bC = blueColor[itemChosen];
                redColor[itemChosen] = 255;
                greenColor[itemChosen] = 255;
                blueColor[itemChosen] = 255;
            }

            // The menu sits 14 px further up, capped at 550; no lower bound is applied vertically.
            verticalCoordinateClick -= 14;

            if (verticalCoordinateClick > 550) verticalCoordinateClick = 550;

            horizntalCoordinateClick = e.GetPosition(null).X - 14;

            // The horizontal clamp keeps 150 px from each edge. The left clamp runs second, so if
            // plotterFullWidth is under 300 the result is 150. Example: X = 100 gives 86, which is
            // raised to 150.
            if (horizntalCoordinateClick > (plotterFullWidth - 150)) horizntalCoordinateClick = plotterFullWidth - 150;
            if (horizntalCoordinateClick < 150) horizntalCoordinateClick = 150;

            if (editorIsActive)
            {
                // Removing and re-adding stackPanelMemory makes it the last child of mainGrid, so
                // it draws above its siblings unless ZIndex says otherwise. It sits 15 px left of
                // and 24 px above the editor menu.
                mainGrid.Children.Remove(stackPanelMemory);
                mainGrid.Children.Add(stackPanelMemory);
                stackPanelMemory.Margin = new Thickness(horizntalCoordinateClick - 15, verticalCoordinateClick - 24, 0, 0);

                editrMenu.Margin = new Thickness(horizntalCoordinateClick, verticalCoordinateClick, 0, 0);
                editrMenu.Visibility = Visibility.Visible;
            }
            else
            {
                plotterMenu.Margin = new Thickness(horizntalCoordinateClick, verticalCoordinateClick, 0, 0);
                plotterMenu.Visibility = Visibility.Visible;
            }
        }

        #endregion

        /// <summary>
        /// Hides every option menu. It then sets isColorHighLightDone before calling resetChColor,
        /// so that call always clears clockColorChange on this path. colorIsDone is raised last.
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

            isColorHighLightDone = true;
            resetChColor();

            colorIsDone = true;
        }

        /// <summary>
        /// Clears clockColorChange only when isColorHighLightDone is set; otherwise the flag is
        /// left as it is.
        /// </summary>
        private void resetChColor()
        {
            if (isColorHighLightDone)
            {
                clockColorChange = false;
            }
        }

        /// <summary>
        /// Sets the clock colour and both per-item colour arrays to pure green (0, 255, 0) for
        /// every slot up to maxNumberOfItemsInTheListBox, not only the items in use.
        /// </summary>
        private void resetColors()
        {
            redColorClock = 0;
            greenColorClock = 255;
            blueColorClock = 0;

            for (int i = 0; i < maxNumberOfItemsInTheListBox; i++)
            {
                redColor[i] = 0;
                greenColor[i] = 255;
                blueColor[i] = 0;

                redC[i] = 0;
                greenC[i] = 255;
                blueC[i] = 0;

            }
        }

        #region buttons events

        
        /// <summary>
        /// Opens the help window with Show, not ShowDialog, so this window stays usable. It also
        /// raises the static Oscilloscope.webIsActive flag.
        /// </summary>
        private void buttonHelp_Click(object sender, RoutedEventArgs e)
        {
            
            Window Help = new WebBrowser();
            Help.Show();
            Oscilloscope.webIsActive = true;
        }

        /// <summary>
        /// Saves a snapshot of the whole window as an image file, in the format chosen by the file
        /// extension. Any exception is shown in a message box titled with the window title.
        /// </summary>
        private void buttonSavePlot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveFileDialog s = new SaveFileDialog();

                // The dialog starts in a PriveLia folder under the user's Documents folder.
                s.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                s.FileName = "PatternGeneratorPlot";
                s.DefaultExt = ".bmp";
                s.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|.jpg|*.png)|*.png";
                bool? result = s.ShowDialog();

                if (result == true)
                {

                    // The dimensions are truncated to whole pixels. At 96 DPI one
                    // device-independent unit maps to one pixel, so the image matches the
                    // on-screen size.
                    int height = (int)this.ActualHeight;
                    int width = (int)this.ActualWidth;

                    RenderTargetBitmap bmp = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                    bmp.Render(this);




                    string filename = s.FileName;
                    // The extension is compared in lower case, so ".PNG" selects PNG. Any other
                    // extension, such as ".jpeg", returns without writing a file.
                    string ext = System.IO.Path.GetExtension(s.FileName).ToLower();
                    BitmapEncoder encoder;

                    if (ext == ".bmp")
                        encoder = new BmpBitmapEncoder();
                    else
                        if (ext == ".gif")
                            encoder = new GifBitmapEncoder();
                        else
                            if (ext == ".png")
                                encoder = new PngBitmapEncoder();
                            else
                                if (ext == ".jpg")
                                    encoder = new JpegBitmapEncoder();
                                else return;


                    // BitmapFrame wraps the rendered bitmap as the single frame the encoder
                    // writes.
                    encoder.Frames.Add(BitmapFrame.Create(bmp));

                    // File.Create overwrites an existing file of that name. The using block closes
                    // the stream even when encoding throws.
                    using (Stream stm = File.Create(filename))
                    {
                        encoder.Save(stm);
                    }


                }

            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, Title);
            }

        }

        /// <summary>
        /// Lets the user pick a saved plot and passes its path to Process.Start; nothing is loaded
        /// into this window.
        /// </summary>
        private void buttonRecallPlot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog o = new OpenFileDialog();

               

                o.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                o.FileName = "PatternGeneratorPlot";
                o.DefaultExt = ".bmp";
                o.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|.jpg|*.png)|*.png";
                bool? result = o.ShowDialog();

                if (result == true)
                {
                    string fname = o.FileName;
                    System.Diagnostics.Process.Start(fname);

                }



            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, Title);
            }


        }

        /// <summary>
        /// Prints a snapshot of the window sized to the page's imageable width and 56/99 of its
        /// imageable height.
        /// </summary>
        private void buttonPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.PrintDialog pd = new System.Windows.Controls.PrintDialog();

                if (pd.ShowDialog() == true)
                {
                    PrintCapabilities printCap = pd.PrintQueue.GetPrintCapabilities(pd.PrintTicket);
                    double scale = Math.Min(printCap.PageImageableArea.ExtentWidth / ActualWidth,

                    printCap.PageImageableArea.ExtentHeight / ActualHeight);

                    // Example: an imageable area of 816 by 1056 gives a target of 816 by about
                    // 597.3. The window image is stretched to fill it, so its aspect ratio is kept
                    // only if it already matches.
                    Size size = new Size(printCap.PageImageableArea.ExtentWidth,
                                            printCap.PageImageableArea.ExtentHeight * 56 / 99);


                    RenderTargetBitmap bmp = new RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                    bmp.Render(this);
                    DrawingVisual dv = new DrawingVisual();
                    DrawingContext dc = dv.RenderOpen();

                    // Rect(size) places the image at the origin of the visual.
                    dc.DrawImage(bmp, new Rect(size));

                    // The drawing context must be closed before printing, because the visual's
                    // content is committed only on Close.
                    dc.Close();
                    pd.PrintVisual(dv, "PatternGeneratorPlot ");
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, Title);
            }
        }

        #endregion

        /// <summary>
        /// Switches to external (synchronized) clocking, and only when not already in that mode.
        /// synchronizedSampling is set before the text changes so that the TextChanged handler,
        /// which checks it, runs getExternalClockRate on "NA". If the box already reads "NA", no
        /// TextChanged is raised.
        /// </summary>
        private void buttonSynchronized_Click(object sender, RoutedEventArgs e)
        {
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
        /// Always returns to internal clocking, clearing all three mode flags before reset, even if
        /// the window is already asynchronous.
        /// </summary>
        private void buttonAsynchronized_Click(object sender, RoutedEventArgs e)
        {
            doNotChangeTheSynchStatus = false;
            synchronizedSampling = false;
            clockRateIsNotKnown = false;
            reset();
        }

        #region hardware control

        /// <summary>
        /// Computes a 32-bit tuning word as freq × 2^32 / 480,000,000 and sends it. Example: freq =
        /// 1,000,000 gives about 8,947,848.53, which the int cast truncates to 8,947,848.
        /// </summary>
        public static void send(double freq)
        {
            double x = (Math.Pow(2, 32) * freq) / (480000000.0);

            USBDevice.dataOut[1] = 0x03;
            USBDevice.dataOut[0] = 0x04;
            USBDevice.putTuningWord((int)x);
            USBDevice.send();

            // updatehardware runs after every send.
            updatehardware();
            
        }

        #endregion

        /// <summary>
        /// Runs on every keystroke, so partial text is parsed as it is typed. Out-of-range partial
        /// values only turn the text red, because clockRateIsPressed is false here.
        /// </summary>
        private void textBoxClockrate_TextChanged(object sender, TextChangedEventArgs e)
        {
            getClockRate();
        }

        /// <summary>
        /// Enter sets clockRateIsPressed around the call, so only an explicit confirmation shows
        /// the error dialog.
        /// </summary>
        private void textBoxClockrate_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                clockRateIsPressed = true;
                getClockRate();
                clockRateIsPressed = false;
            }
        }

        /// <summary>
        /// Accepts the internal clock rate only within the inclusive range minClockRate to
        /// maxClockRate, stores it and rebuilds the setup.
        /// </summary>
        private void getClockRate()
        {
            try
            {
                double Rate = Convert.ToDouble(textBoxClockrate.Text);
                if (Rate >= minClockRate && Rate <= maxClockRate)
                {
                    textBoxClockrate.Foreground = Brushes.Black;
                    clockRate = Rate;
                    getSetUp();
                    
                    // Each accepted rate resets the memory window to the full
                    // SignalGenerator.memorySize from offset 0 before contract runs.
                    memorySpan = SignalGenerator.memorySize;
                    memoryOffset = 0;
                    contract();
                }
                else
                {
                    textBoxClockrate.Foreground = Brushes.Red;
                    if (clockRateIsPressed)
                    {
                        // The limits are divided for display, so a minClockRate of 1000 prints as
                        // 1 KHz. Writing the old clockRate back raises TextChanged, which re-runs
                        // this method while clockRateIsPressed is still true.
                        MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate / 1000) + " KHz  and " + Convert.ToString(maxClockRate / 1000000) + " MHz", Title);
                        textBoxClockrate.Text = Convert.ToString(clockRate);
                    }
                }
            }
            catch (Exception)
            {
                // Unparsable text turns red and the text is left as typed. On Enter, the dialog
                // here prints the raw limits without unit conversion.
                textBoxClockrate.Foreground = Brushes.Red;
                if (clockRateIsPressed)
                    MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate) + " and " + Convert.ToString(maxClockRate), Title);

            }
        }

        /// <summary>
        /// The external rate is parsed only in synchronized mode; in asynchronous mode, typing here
        /// triggers nothing.
        /// </summary>
        private void textBoxExternalClockrate_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (synchronizedSampling)
            {
                getExternalClockRate();
            }
        }

        /// <summary>
        /// Unlike the TextChanged path, the Enter path does not check synchronizedSampling.
        /// </summary>
        private void textBoxExternalClockrate_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                externalClockRateIsPressed = true;
                getExternalClockRate();
                externalClockRateIsPressed = false;
            }
        }

        /// <summary>
        /// Parses the external clock rate. Empty text, "NA" or "na" marks the rate as unknown, sets
        /// clockRate to 1000 and rebuilds the setup without the USBDevice calls. Other casings such
        /// as "Na" are not matched; they fail to parse and turn red.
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

                    memorySpan = SignalGenerator.memorySize;
                    memoryOffset = 0;
                    contract();
                }
                else
                {
                    // clockRateIsNotKnown is cleared before parsing, so it stays false even if the
                    // text then fails to parse or is out of range.
                    clockRateIsNotKnown = false;

                    double Rate = Convert.ToDouble(textBoxExternalClockrate.Text);
                    
                    if (Rate >= minClockRate && Rate <= maxClockRate)
                    {
                        textBoxExternalClockrate.Foreground = Brushes.Black;
                        clockRate = Rate;
                        // In this branch the USBDevice calls and updatehardware come before
                        // getSetUp and contract.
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
                            MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate) + " and " + Convert.ToString(maxClockRate), Title);
                            // Setting "NA" raises TextChanged, which in synchronized mode falls
                            // into the unknown-rate branch above.
                            textBoxExternalClockrate.Text = "NA";
                        }
                    }
                }
            }
            catch (Exception)
            {
                textBoxExternalClockrate.Foreground = Brushes.Red;
                if (externalClockRateIsPressed)
                    MessageBox.Show("The clock Frequency must be between " + Convert.ToString(minClockRate) + " and " + Convert.ToString(maxClockRate), Title);

            }
        }

        /// <summary>
        /// OverrideCursor applies across the whole application until MouseLeave sets it again.
        /// </summary>
        private void labelMemory_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }

        /// <summary>
        /// Ends a drag on the memory label. It records the release X, clears the drag state and
        /// commits the current normalized trigger and reference positions as the starting points
        /// for the next drag.
        /// </summary>
        private void labelMemory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            finalpositionAtTheclickOfMouseleftButtonInTheBufferLabel = (int)(e.GetPosition(null).X);
            bufferLabelMouseMovementdelta = 0;
            mouseInTheBufferLabelIsPressedDown = false;
            movingMiniRefLine = false;
            minimemoryIsMoving = false;

            startingTriggerPositionNormalized = triggerPositionInTheMemoryNormalized ;
            startingRefPositionNormalized = refPositionInTheMemoryNormalized ;
        }

        /// <summary>
        /// Sets the cursor for the current mode and cancels any press. A drag that leaves the label
        /// ends here without committing the normalized positions, which are copied only on
        /// button-up.
        /// </summary>
        private void labelMemory_MouseLeave(object sender, MouseEventArgs e)
        {
            if (editorIsActive == false)
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Cross;

            }


            mouseInTheBufferLabelIsPressedDown = false;
            bufferLabelMouseMovementdelta = 0;
        }

        /// <summary>
        /// Starts a drag. It saves memoryOffset and the press X in window coordinates, then decides
        /// whether the press grabs the mini reference line.
        /// </summary>
        private void labelMemory_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            timeOriginAtTheClickOfTheMouseLeftButton = memoryOffset;

            initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel = (int)(e.GetPosition(null).X);

            // The grab tolerance is strictly under 10 px on either side. With the line at 300, a
            // press at 305 grabs it and a press at 310 does not.
            if (Math.Abs(borderMiniRefHorzitontalPosition - initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel) < 10)
            {
                movingMiniRefLine = true;
            }
            else
            {
                movingMiniRefLine = false;
            }

            mouseInTheBufferLabelIsPressedDown = true;
        }

        /// <summary>
        /// While the button is held, the drag distance is stored as a fraction of the label width:
        /// positive when the pointer is left of the press point. Example: a press at 300 and the
        /// pointer at 350 on a 500-wide label give -0.1.
        /// </summary>
        private void labelMemory_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseInTheBufferLabelIsPressedDown)
            {
                double x = labelMemory.Width;
                bufferLabelMouseMovementdelta = initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel - (e.GetPosition(null).X);
                bufferLabelMouseMovementdelta = bufferLabelMouseMovementdelta / x;
            }
        }

        /// <summary>
        /// Returns every channel, group and list-box slot to its default, then empties the list
        /// boxes and scrolls them to the top. Each loop covers the whole array size, not only the
        /// slots in use.
        /// </summary>
        private void resetSignalsAndgroupsNames()
        {
            chTitle = contractSign;
            for (int i = 0; i < maxNumberOfChannels; i++)
            {
                // Names count from 1, so slot 0 becomes Data1 and CH1. Each channel's trigger
                // pattern starts as "X" with an empty edge.
                modifiedChannelNames[i] = "Data" + Convert.ToString(i + 1);

                channelNames[i] = "CH" + Convert.ToString(i + 1);

                channelsFormula[i] = "";

                addSignal[i] = false;
                removeSignal[i] = false;

                triggerPatternA[i] = "X";
                triggerPatternEdgeA[i] = "";
            }

            for (int i = 0; i < maxNumberOfGroups; i++)
            {
                removeGroup[i] = false;
                addGroup[i] = false;
                isTheGroupDisPlayed[i] = false;

                // Groups start in binary display, not built and not a protocol. Protocol options
                // get their defaults, such as 4 SPI bits and 9600 baud.
                protocolCode[i] = 0;

                SPINumberOfBitsToDecode[i] = 4;
                SPIStartAtClockEdgeToDecode[i] = 0;
                SPIClockCyclesBetweenWords[i] = 1;
                isTheGroupAProtocol[i] = false;
                isSPIChipSelectActiveHigh[i] = false;
                isSPIMSBIstransferedFirst[i] = true;
                isSPIModeRisingClock[i] = true;

                isProtocolSynchedWithEnable[i] = true;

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

            for (int i = 0; i < maxNumberOfItemsInTheListBox; i++)
            {
                // Identity map: position i holds item i. The right-click row lookup reads this
                // map.
                inThisPositionIs[i] = i;
                itemSize[i] = defaultListBoxHeight;
                
                dimColorChange[i] = false; 
            }

            for (int i = 0; i < maxNumberOfGroups; i++)
            {
                defaultGroupNames[i] = "Group" + Convert.ToString(i + 1);
                groupNames[i] = "";
                numberOfelementsInTheGroup[i] = 0;
                groupIsAddedToThePlotterWindow[i] = false;
            }

            // -1 marks that no channel move is pending.
            indexOfChannelToBeMoved = -1;
            indexOfDestinationOfChannelToBeMoved = -1;

            // The item count is zeroed before removeListBoxItems. Scroll offsets are reset last,
            // after resetForThechangeInTheNumberOfChannels.
            numberOfItemsInTheListBox = 0;
            removeListBoxItems();

            resetForThechangeInTheNumberOfChannels();

            resetListBoxesOffset();


        }

        /// <summary>
        /// Scrolls each of the ten list boxes to the top; ScrollViewer clamps the negative offset
        /// to 0.
        /// </summary>
        private void resetListBoxesOffset()
        {

            ScrollViewer ScrlViewer = this.GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;

            ScrlViewer.ScrollToVerticalOffset(-1);



            ScrollViewer ScrlViewerNames = this.GetDescendantByType(listBoxChannelNames, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewerNames.ScrollToVerticalOffset(-1);

            ScrollViewer ScrlViewerStatus = this.GetDescendantByType(listBoxChannelStatus, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewerStatus.ScrollToVerticalOffset(-1);

            ScrollViewer ScrlViewerTriggerLevelLabel = this.GetDescendantByType(listBoxChannelTriggerPatternA, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewerTriggerLevelLabel.ScrollToVerticalOffset(-1);

            ScrollViewer ScrlViewerTriggerEdgeLabel = this.GetDescendantByType(listBoxChannelTriggerPatternEdgeA, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewerTriggerEdgeLabel.ScrollToVerticalOffset(-1);

            ScrollViewer ScrlViewermeasA = this.GetDescendantByType(listBoxValueAtRef, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewermeasA.ScrollToVerticalOffset(-1);

            ScrollViewer ScrlViewermeasB = this.GetDescendantByType(listBoxValueAtTrigger, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewermeasB.ScrollToVerticalOffset(-1);

            ScrollViewer ScrlViewermeasAB1 = this.GetDescendantByType(listBoxValueAtT1, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewermeasAB1.ScrollToVerticalOffset(-1);

            ScrollViewer ScrlViewermeasAB2 = this.GetDescendantByType(listBoxValueAtT2, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewermeasAB2.ScrollToVerticalOffset(-1);

            ScrollViewer ScrlViewerBigListBox = this.GetDescendantByType(listBoxAtTheRight, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewerBigListBox.ScrollToVerticalOffset(-1);


        }

        /// <summary>
        /// Copies the vertical offset of _listboxScrollViewer, the list that last scrolled, to all
        /// ten lists, itself included. Lists that move raise their own ScrollChanged, which call
        /// back here with that list as the source. Those calls repeat the same offset as long as
        /// every list can scroll that far.
        /// </summary>
        private void alignListBoxes()
        {
            ScrollViewer ScrlViewer = this.GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;

            ScrlViewer.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

          

            ScrollViewer ScrlViewerNames = this.GetDescendantByType(listBoxChannelNames, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewerNames.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            ScrollViewer ScrlViewerStatus = this.GetDescendantByType(listBoxChannelStatus, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewerStatus.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            ScrollViewer ScrlViewerTriggerPattern = this.GetDescendantByType(listBoxChannelTriggerPatternA, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewerTriggerPattern.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);


            
            ScrollViewer ScrlViewerTriggerPatternEdge = this.GetDescendantByType(listBoxChannelTriggerPatternEdgeA, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewerTriggerPatternEdge.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            ScrollViewer ScrlViewermeasA = this.GetDescendantByType(listBoxValueAtRef, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewermeasA.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            ScrollViewer ScrlViewermeasB = this.GetDescendantByType(listBoxValueAtTrigger, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewermeasB.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            ScrollViewer ScrlViewermeasAB1 = this.GetDescendantByType(listBoxValueAtT1, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewermeasAB1.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            ScrollViewer ScrlViewermeasAB2 = this.GetDescendantByType(listBoxValueAtT2, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewermeasAB2.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);

            ScrollViewer ScrlViewerBigListBox = this.GetDescendantByType(listBoxAtTheRight, typeof(ScrollViewer)) as ScrollViewer;
            ScrlViewerBigListBox.ScrollToVerticalOffset(_listboxScrollViewer.VerticalOffset);


            // The shared offset is saved, and getinThisVerticalCoordinatesIs runs, only after
            // every list has been moved.
            scrollerOffset = _listboxScrollViewer.VerticalOffset;

            getinThisVerticalCoordinatesIs();

        }

        /// <summary>
        /// Depth-first search of the visual tree for the first element whose runtime type is
        /// exactly type; subclasses do not match. Returns element itself when it matches, and null
        /// when element is null or nothing matches.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null)
                return null;
            if (element.GetType() == type)
                return element;
            Visual foundElement = null;
            // ApplyTemplate builds a control's template children if they are not built yet. This
            // lets a ListBox's inner ScrollViewer be found before the list is first rendered.
            if (element is FrameworkElement)
                (element as FrameworkElement).ApplyTemplate();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                // The search stops at the first child subtree that yields a match, so earlier
                // children win.
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                    break;
            }
            return foundElement;
        }

        /// <summary>
        /// Each ScrollChanged handler makes its own list the source and then re-aligns the others.
        /// </summary>
        private void listBoxChannels_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _listboxScrollViewer = this.GetDescendantByType(listBoxChannels, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();


        }

        private void listBoxChannelNames_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only this handler records VerticalChange. It is the change from this one event, not
            // a running total.
            verticalDeltaFromDefault = e.VerticalChange;

            _listboxScrollViewer = this.GetDescendantByType(listBoxChannelNames, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();

        }

        private void listBoxChannelStatus_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            _listboxScrollViewer = this.GetDescendantByType(listBoxChannelStatus, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();

        }

        private void listBoxChannelTriggerPatternA_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            _listboxScrollViewer = this.GetDescendantByType(listBoxChannelTriggerPatternA, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();

        }

        private void listBoxChannelTriggerPatternEdgeA_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            _listboxScrollViewer = this.GetDescendantByType(listBoxChannelTriggerPatternEdgeA, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();

        }

        private void listBoxValueAtRef_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            _listboxScrollViewer = this.GetDescendantByType(listBoxValueAtRef, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();

        }

        private void listBoxValueAtTrigger_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            _listboxScrollViewer = this.GetDescendantByType(listBoxValueAtTrigger, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();

        }

        private void listBoxValueAtT1_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            _listboxScrollViewer = this.GetDescendantByType(listBoxValueAtT1, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();

        }

        private void listBoxValueAtT2_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            _listboxScrollViewer = this.GetDescendantByType(listBoxValueAtT2, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();

        }

        private void listBoxAtTheRight_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            _listboxScrollViewer = this.GetDescendantByType(listBoxAtTheRight, typeof(ScrollViewer)) as ScrollViewer;
            alignListBoxes();

        }

        /// <summary>
        /// Selections that clear to -1 are ignored. While selectionFromListBoxesIsInitiated is set,
        /// every guarded handler ignores changes, including those raised inside
        /// makeAllListBoxSelectionsTheSame.
        /// </summary>
        private void listBoxChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxChannels.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxChannels.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        /// <summary>
        /// Same guarded pattern, with listBoxChannelNames as the source of listBoxSelectionIndex.
        /// </summary>
        private void listBoxChannelNames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxChannelNames.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxChannelNames.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        private void listBoxChannelStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxChannelStatus.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxChannelStatus.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        private void listBoxChannelTriggerPatternA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxChannelTriggerPatternA.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxChannelTriggerPatternA.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        private void listBoxChannelTriggerPatternEdgeA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxChannelTriggerPatternEdgeA.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxChannelTriggerPatternEdgeA.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        private void listBoxValueAtRef_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxValueAtRef.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxValueAtRef.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }

        /// <summary>
        /// Same guarded pattern. Because the flag is shared, only the first list box to report a
        /// selection sets listBoxSelectionIndex.
        /// </summary>
        private void listBoxValueAtTrigger_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!selectionFromListBoxesIsInitiated)
            {
                if (listBoxValueAtTrigger.SelectedIndex > -1)
                {
                    selectionFromListBoxesIsInitiated = true;
                    listBoxSelectionIndex = listBoxValueAtTrigger.SelectedIndex;
                    makeAllListBoxSelectionsTheSame();
                }
            }
        }
    }
}
