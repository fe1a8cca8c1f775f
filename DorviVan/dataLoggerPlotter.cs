/*
 * Draws two channels of recorded samples inside a WPF user control, advanced one tick at a time by
 * a handler on timer.refresh. Each tick, update takes SignalGenerator's point counter modulo
 * numData and picks a renderer: a new Bgra32 bitmap frame for hardware-timed or slow-time-division
 * sweeps, incremental WPF Line segments on plotterGrid for other running sweeps, or a bitmap of a
 * window of the scroll logs once the sweep is stopped. The flags linesNotRemoved and imgNotRemoved
 * record which surface is on mainGrid, so a switch of mode removes the lines or the image once.
 * Line mode redraws only the columns between lastPoint and the current position each tick, while
 * bitmap modes rebuild the whole frame. Plot arrays, colours, toggles and drag state live in
 * static members of SignalGenerator, dataRecorder, dataRecorderMouse and Oscilloscope, which this
 * class reads and in places writes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DorviVan;
using System.Printing;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace DorviVan
{
    /// <summary>
    /// Interaction logic for dataloggerplotter.xaml
    /// </summary>
    public partial class dataLoggerPlotter : UserControl
    {
        // variables for bitmap plotting
        int pixelShift = 0;
        /// <summary>
        /// First column that line mode redraws on the next tick. It is set to the sweep position
        /// after each software-timed tick and reset to 0 on hardware timing or a timing change. The
        /// remove methods also read it to choose the row a re-enabled trace starts from.
        /// </summary>
        int lastPoint = 0;
        /// <summary>
        /// Sweep position taken once at the start of each tick, so every step of that tick uses the
        /// same column even if the counter moves meanwhile. It lies in 0..numData-1 when the
        /// counter is non-negative.
        /// </summary>
        int catchSignalGeneratorPointCounterImmediately = 0;

        /// <summary>
        /// Pixel buffer for the current bitmap frame. Each bitmap render reallocates it, so it
        /// starts zeroed (transparent black), then makeThePixels fills it and it is copied into a
        /// new WriteableBitmap.
        /// </summary>
        byte[] pixels;
        /// <summary>
        /// Opaque alpha. It also serves as the full-intensity colour component of the loaded-signal
        /// traces in bitmap mode.
        /// </summary>
        byte fullColor = 255;
        /// <summary>
        /// True while Line shapes may still be on plotterGrid. Line plotting sets it; the first
        /// bitmap render afterwards removes all lines, clears it and adds img.
        /// </summary>
        bool linesNotRemoved = true;
        /// <summary>
        /// True while img is taken to be on mainGrid. Bitmap renders set it every frame, and line
        /// plotting removes img once and clears it. It starts false because the constructor removes
        /// img.
        /// </summary>
        bool imgNotRemoved = false;

        /// <summary>
        /// Static, so every instance shares it. Line mode sets it after drawing a loaded recording,
        /// which stops line mode from redrawing that recording and bitmap modes from painting it.
        /// </summary>
        public static bool signalIsloaded = false;

        
        // For line plotting
        Grid plotterGrid;
        
        /// <summary>
        /// Previous endpoint of each trace. Every new segment starts here, so segments drawn on
        /// consecutive ticks join into one polyline.
        /// </summary>
        Point ch1Normal_pOld;
        Point ch1Max_pOld;
        Point ch1Min_pOld;
        Point ch1Average_pOld;
        Point ch2Normal_pOld;
        Point ch2Max_pOld;
        Point ch2Min_pOld;
        Point ch2Average_pOld;
        /// <summary>
        /// Not set in the constructor; as Point is a struct they start at (0, 0), and the
        /// loaded-signal plot methods set them before use.
        /// </summary>
        Point ch1Loaded_pOld;
        Point ch2Loaded_pOld;

        /// <summary>
        /// One Line per column for each trace, indexed by x, with numData + 1 slots of which
        /// indices 0..numData-1 are used. Keeping each column's shape lets a later sweep remove and
        /// replace exactly that segment.
        /// </summary>
        Line[] ch1NormalLine = new Line[SignalGenerator.numData + 1];
        Line[] ch1MaxLine = new Line[SignalGenerator.numData + 1];
        Line[] ch1MinLine = new Line[SignalGenerator.numData + 1];
        Line[] ch1AverageLine = new Line[SignalGenerator.numData + 1];
        Line[] ch2NormalLine = new Line[SignalGenerator.numData + 1];
        Line[] ch2MaxLine = new Line[SignalGenerator.numData + 1];
        Line[] ch2MinLine = new Line[SignalGenerator.numData + 1];
        Line[] ch2AverageLine = new Line[SignalGenerator.numData + 1];
        Line[] ch1LoadedLine = new Line[SignalGenerator.numData + 1];
        Line[] ch2LoadedLine = new Line[SignalGenerator.numData + 1];

        public dataLoggerPlotter()
        {
            InitializeComponent();

            // The 512x512 grid is anchored top-left with no margin, so Line coordinates are pixels
            // from that corner. img is taken off mainGrid so the control starts in line mode,
            // which matches imgNotRemoved being false.
            plotterGrid = new Grid();
            plotterGrid.Height = 512;
            plotterGrid.Width = 512;
            plotterGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            plotterGrid.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            plotterGrid.Margin = new Thickness(0, 0, 0, 0);
            this.mainGrid.Children.Add(plotterGrid);
            this.mainGrid.Children.Remove(img);

            ch1Normal_pOld = new Point(0, 0);
            ch1Max_pOld = new Point(0, 0);
            ch1Min_pOld = new Point(0, 0);
            ch1Average_pOld = new Point(0, 0);
            ch2Normal_pOld = new Point(0, 0);
            ch2Max_pOld = new Point(0, 0);
            ch2Min_pOld = new Point(0, 0);
            ch2Average_pOld = new Point(0, 0);

            // Each refresh event runs one tick of update. The subscription is removed when the
            // hosting window closes.
            timer.refresh += new EventHandler(update);

            // The window can only be found once the control is loaded. A new EventHandler for the
            // same instance method compares equal to the subscribed one, so the -= below removes
            // it. If no window is found, the handler stays attached.
            Loaded += (sender, e) => {
                var w = Window.GetWindow(this);
                if (w != null)
                    w.Closed += (sender2, e2) => timer.refresh -= new EventHandler(update);
            };
        }

        /// <summary>
        /// Order of work each tick: take the sweep position; drop the loaded lines if saving or
        /// loading was cancelled; then draw. A stopped sweep goes to scroll. A running one draws
        /// only when no auto-save is under way and the data is flagged good, choosing the
        /// hardware-timed bitmap, then the slow-time-division bitmap, then line plotting. The empty
        /// catch swallows any exception, so a failing tick ends at that point and the next tick
        /// starts again from the top.
        /// </summary>
        private void update(object o, EventArgs sender)
        {
            try
            {
                // Example: a counter of 1030 with numData 1000 gives column 30. Both renderers and
                // makeThePixels read this one value.
                catchSignalGeneratorPointCounterImmediately = SignalGenerator.dataCollectorPointCounter % SignalGenerator.numData;

                // Only the loaded-signal shapes are cleared. The flag is consumed so this happens
                // once per cancellation.
                if (dataRecorder.cancelSavingAndLoading)
                {
                    removeCh1loadedLines();
                    removeCh2loadedLines();
                    dataRecorder.cancelSavingAndLoading = false;
                }

                if (!dataRecorder.sweepIsStopped)
                {
                    if (!dataRecorder.autoSavingInProgress && SignalGenerator.dataIsGood)
                    {
                        if (dataRecorder.hardwareBasedTiming)
                        {
                            doBitmapPlotting();
                        }

                        else
                        {
                            if (dataRecorder.forSlowTimeDivsDoBitMapPlotting)
                            {
                                doBitmapPlottingforSlowTimeDivs();
                            }
                            else
                            {
                                // Line shapes are drawn with img taken off mainGrid;
                                // doLinePlottting repeats this check.
                                if (imgNotRemoved)
                                {
                                    this.mainGrid.Children.Remove(img);
                                    imgNotRemoved = false;
                                }
                                doLinePlottting();
                            }
                        }
                    }
                }

                else
                {
                    // A stopped sweep always shows the scroll view, whatever the timing mode.
                    scroll();
                }
            }
            catch { }
        }

        /// <summary>
        /// Draws a stopped recording as a bitmap. A window of numData samples is copied from ch1Log
        /// and ch2Log, ending just before dataRecoderScrollDataCounter less the scroll offset and
        /// the mouse drag, and each enabled channel is painted in its colour. Log values are used
        /// directly as pixel rows, without the -2v + numData mapping applied to live data.
        /// </summary>
        private void scroll()
        {
            // Set on every call, so the next switch to line mode takes img off the grid.
            imgNotRemoved = true;
            // Only the first bitmap frame after line plotting clears the live lines and puts img
            // on mainGrid; later frames skip this.
            if (linesNotRemoved)
            {
                removeAllLines();
                linesNotRemoved = false;
                this.mainGrid.Children.Add(img);
            }

            // A new 96 DPI bitmap sized to img is built every frame. Nearest-neighbour scaling
            // keeps one-pixel traces sharp if img is stretched.
            WriteableBitmap ImageBitmap = new WriteableBitmap((int)img.Width, (int)img.Height,
                                               96,
                                               96,
                                               PixelFormats.Bgra32,
                                               null);

            var imageBitmapRect = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);
            
            RenderOptions.SetBitmapScalingMode(this.img, BitmapScalingMode.NearestNeighbor);
            // Bgra32 has 32 bits per pixel, so this allocates Width*Height*8 bytes. WritePixels
            // below copies the first Width*Height*4 of them, one stride of Width*4 bytes per row.
            pixels = new byte[(int)img.Width * (int)img.Height * ImageBitmap.Format.BitsPerPixel / 4];

            // Chanel1 Color
            byte redColor = dataRecorder.ch1C.R;
            byte greenColor = dataRecorder.ch1C.G;
            byte blueColor = dataRecorder.ch1C.B;

            byte redColor2 = dataRecorder.ch2C.R;
            byte greenColor2 = dataRecorder.ch2C.G;
            byte blueColor2 = dataRecorder.ch2C.B;

            int[] signal1;
            int[] signal2;

            signal1 = new int[SignalGenerator.numData];
            signal2 = new int[SignalGenerator.numData];

            // Sample i reads log index counter - numData - scrollStartingPoint -
            // mouseHorizontalMovement + i, clamped to the log. Example: a counter of 3000, numData
            // 1000, a starting point of 200 and a movement of 50 read indices 1750 to 2749.
            // Indices before the start repeat element 0 and those past the end repeat the last
            // element.
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                int temp01 = (int)(SignalGenerator.dataRecoderScrollDataCounter - SignalGenerator.numData);
                int temp02 = temp01 - dataRecorder.scrollStartingPoint - dataRecorderMouse.mouseHorizontalMovement;
                int temp1Index = temp02 + i;


                if (temp1Index < 0)
                {
                    temp1Index = 0;
                }

                // The bound is taken from ch1Log, and ch2Log is read with the same index.
                if (temp1Index > SignalGenerator.ch1Log.Length - 1)
                {
                    temp1Index = SignalGenerator.ch1Log.Length - 1; ;
                }

                signal1[i] = SignalGenerator.ch1Log[temp1Index];
                signal2[i] = SignalGenerator.ch2Log[temp1Index];
            }


            if (Oscilloscope.ch1On)
            {
                makeThePixels(redColor,
                                greenColor,
                                blueColor,
                                signal1);
            }

            // Channel 2 is painted after channel 1, so its pixels overwrite channel 1 where the
            // traces cross.
            if (Oscilloscope.ch2On)
            {
                makeThePixels(redColor2,
                                greenColor2,
                                blueColor2,
                                signal2);
            }



            // WritePixels copies the buffer, so reallocating pixels on the next frame does not
            // change the image already shown.
            ImageBitmap.WritePixels(imageBitmapRect, pixels, (int)img.Width * 4, 0);
            img.Source = ImageBitmap;
        }

        /// <summary>
        /// With slow time divisions the bitmap is refreshed only near the end of a sweep, while the
        /// position is in numData-49..numData-1 (951..999 for numData 1000). On other ticks the
        /// previous frame stays on screen. In this mode doBitmapPlotting does not refill the plot
        /// arrays from data1 and data2.
        /// </summary>
        private void doBitmapPlottingforSlowTimeDivs()
        {
            if (catchSignalGeneratorPointCounterImmediately > SignalGenerator.numData - 50)
            {
                doBitmapPlotting();
            }
        }

        /// <summary>
        /// Renders the live sweep as one bitmap frame. For each enabled channel it converts any
        /// recording being loaded to rows, refills the shared plot array from the decimated data
        /// (except in slow-time-division mode), then applies the DC flat line or the drag shift. It
        /// then decides which channel a new drag grabs, orders the two traces by ch1Order and
        /// paints each loaded trace before its live one.
        /// </summary>
        private void doBitmapPlotting()
        {
            imgNotRemoved = true;
            if (linesNotRemoved)
            {
                removeAllLines();
                linesNotRemoved = false;
                this.mainGrid.Children.Add(img);
            }

            // Channel colours; the ch1Order swap below may exchange the two sets.
            byte redColor = dataRecorder.ch1C.R;
            byte greenColor = dataRecorder.ch1C.G;
            byte blueColor = dataRecorder.ch1C.B;

            byte redColor2 = dataRecorder.ch2C.R;
            byte greenColor2 = dataRecorder.ch2C.G;
            byte blueColor2 = dataRecorder.ch2C.B;

            int[] temp;
            // Rows of the loaded recordings. Entries past a recording's length stay 0, which is
            // the top pixel row.
            int[] signal1loaded = new int[SignalGenerator.numData];
            int[] signal2loaded = new int[SignalGenerator.numData];

            WriteableBitmap ImageBitmap = new WriteableBitmap((int)img.Width, (int)img.Height,
                                               96,
                                               96,
                                               PixelFormats.Bgra32,
                                               null);

            var imageBitmapRect = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);

            RenderOptions.SetBitmapScalingMode(this.img, BitmapScalingMode.NearestNeighbor);

            pixels = new byte[(int)img.Width * (int)img.Height * ImageBitmap.Format.BitsPerPixel / 4];

            // Channel 1 Signal
            if (Oscilloscope.ch1On)
            {
                // Bitmap modes never set signalIsloaded, so while loadSignal holds, the loaded
                // trace is converted and painted on every frame.
                if (dataRecorder.loadSignal && !signalIsloaded)
                {
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        if (i >= dataRecorder.ch1SignalThatIsbeingLoaded.Length)
                        {
                            break;
                        }

                        // Row = numData - 2*value, so 0 maps to row numData and each unit moves
                        // the trace up two rows. Example: with numData 512, a value of 100 lands
                        // on row 312.
                        signal1loaded[i] = -2 * dataRecorder.ch1SignalThatIsbeingLoaded[i] + SignalGenerator.numData;   // Convert to screen coordinates
                    }
                }  

                if (!dataRecorder.forSlowTimeDivsDoBitMapPlotting)
                {
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        // Takes every decimationFactor-th sample, so data1 needs at least
                        // (numData-1)*decimationFactor + 1 entries; a factor of 4 reads data1[0],
                        // data1[4], data1[8] and so on. The rows go into the shared
                        // SignalGenerator array, so the drag test and line mode see them too.
                        SignalGenerator.ch1SignalToBePlotted[i] = -2 * SignalGenerator.data1[i * dataRecorder.decimationFactor] + SignalGenerator.numData;
                    }
                }

                // Vertical Position DC
                if (Oscilloscope.acDcIndexCh1 == 1)
                {
                    // When acDcIndexCh1 is 1, the trace is replaced by a flat line at the stored
                    // DC row, and no drag shift is added afterwards.
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        SignalGenerator.ch1SignalToBePlotted[i] = dataRecorderMouse.ch1DataRecorderDCPosition;
                    }
                }

                else if (dataRecorderMouse.ch1DataRecorderPositionMouseDrag)
                {
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        // The shift is added to the whole trace only while channel 1 is the one
                        // being dragged.
                        SignalGenerator.ch1SignalToBePlotted[i] = SignalGenerator.ch1SignalToBePlotted[i] + dataRecorderMouse.ch1DataRecorderMouseShift;
                    }
                }
            }

            // Channel 2 Signal
            if (Oscilloscope.ch2On)
            {
                // Channel 2 repeats the channel 1 steps, with its own loaded recording, data
                // array, DC row and drag shift.
                if (dataRecorder.loadSignal && !signalIsloaded)
                {
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        if (i >= dataRecorder.ch2SignalThatIsbeingLoaded.Length)
                        {
                            break;
                        }

                        signal2loaded[i] = -2 * dataRecorder.ch2SignalThatIsbeingLoaded[i] + SignalGenerator.numData;   // Convert to screen coordinates
                    }
                }

                if (!dataRecorder.forSlowTimeDivsDoBitMapPlotting)
                {
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        SignalGenerator.ch2SignalToBePlotted[i] = -2 * SignalGenerator.data2[i * dataRecorder.decimationFactor] + SignalGenerator.numData;
                    }
                }

                // Vertical Position DC
                if (Oscilloscope.acDcIndexCh2 == 1)
                {
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        SignalGenerator.ch2SignalToBePlotted[i] = dataRecorderMouse.ch2DataRecorderDCPosition;
                    }
                }

                else if (dataRecorderMouse.ch2DataRecorderPositionMouseDrag)
                {
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        SignalGenerator.ch2SignalToBePlotted[i] = SignalGenerator.ch2SignalToBePlotted[i] + dataRecorderMouse.ch2DataRecorderMouseShift;
                    }
                }
            }

            // Runs once when a drag starts, unless the zero arrow is being moved. Channel 1 is the
            // default. Channel 2 is chosen if it alone is on, and with both on the nearer trace
            // wins. Clearing the flag at the end keeps that choice for the rest of the drag.
            if (!dataRecorderMouse.DoffsetBeingChangedBymovingZeroArrow && dataRecorderMouse.dataRecorderPositioningIsjustBegun)
            {
                // To figure if a curve is being pointed at channel 1 or channel 2
                dataRecorderMouse.ch1DataRecorderPositionMouseDrag = true;
                dataRecorderMouse.ch2DataRecorderPositionMouseDrag = false;

                if (Oscilloscope.ch2On)
                {
                    if (Oscilloscope.ch1On)
                    {
                        // See middle of the curve (3 points)
                        int pointsForPoints = 3;
                        // Sums the plotted rows of three columns starting at the mouse column. If
                        // those columns run past the image the sum stops early, but it is still
                        // divided by 3.
                        int ch1Avg = 0;
                        int ch2Avg = 0;

                        for (int i = 0; i < pointsForPoints; i++)
                        {
                            int decider = i + dataRecorderMouse.dataRecorderMouseHorizontalPosition;

                            if (decider > img.Width - 1)
                            {
                                break;
                            }

                            ch1Avg = ch1Avg + SignalGenerator.ch1SignalToBePlotted[decider];
                            ch2Avg = ch2Avg + SignalGenerator.ch2SignalToBePlotted[decider];
                        }

                        // numData minus the mean row gives twice the sample value, the frame
                        // compared with dataRecorderMouseVerticalPosition. Example: rows 100, 102
                        // and 104 give a mean of 102, so numData - 102. On a tie, channel 1 keeps
                        // the drag.
                        ch1Avg = SignalGenerator.numData - ch1Avg / pointsForPoints;
                        ch2Avg = SignalGenerator.numData - ch2Avg / pointsForPoints;

                        if (Math.Abs(dataRecorderMouse.dataRecorderMouseVerticalPosition - ch1Avg) > Math.Abs(dataRecorderMouse.dataRecorderMouseVerticalPosition - ch2Avg))
                        {
                            dataRecorderMouse.ch1DataRecorderPositionMouseDrag = false;
                            dataRecorderMouse.ch2DataRecorderPositionMouseDrag = true;
                        }
                    }

                    else
                    {
                        // Ch1 is off so ch2 on
                        dataRecorderMouse.ch1DataRecorderPositionMouseDrag = false;
                        dataRecorderMouse.ch2DataRecorderPositionMouseDrag = true;
                    }
                }

                dataRecorderMouse.dataRecorderPositioningIsjustBegun = false;
            }

            // The plotted arrays are swapped through local references, and the
            // colours are swapped with them. This keeps each channel's colour while changing which
            // trace is painted last and so lies on top.
            int[] plot1 = SignalGenerator.ch1SignalToBePlotted;
            // With ch1Order true, channel 2 is painted last and lies on top; with it false, the
            // swap makes channel 1 last. The swap applies only when both channels are on.
            int[] plot2 = SignalGenerator.ch2SignalToBePlotted;
            if (!dataRecorder.ch1Order && Oscilloscope.ch1On && Oscilloscope.ch2On)
            {
                // switch signals
                temp = plot1;
                plot1 = plot2;
                plot2 = temp;

                // switch colors
                redColor2 = dataRecorder.ch1C.R;
                greenColor2 = dataRecorder.ch1C.G;
                blueColor2 = dataRecorder.ch1C.B;

                redColor = dataRecorder.ch2C.R;
                greenColor = dataRecorder.ch2C.G;
                blueColor = dataRecorder.ch2C.B;
            }


            // Making pixels
            if (Oscilloscope.ch1On)
            {
                // Each loaded trace is painted just before the live trace of the same block: white
                // for channel 1, magenta (255, 0, 255) for channel 2. The live trace therefore
                // overwrites it where they meet.
                if (dataRecorder.loadSignal && !signalIsloaded)
                {
                    makeThePixels(fullColor, // Red
                                    fullColor, // Green
                                    fullColor, // Blue
                                    signal1loaded);
                }

                makeThePixels(redColor,
                                greenColor,
                                blueColor,
                                plot1);
            }

            if (Oscilloscope.ch2On)
            {
                if (dataRecorder.loadSignal && !signalIsloaded)
                {
                    makeThePixels(fullColor, // Red
                                    0, // Green
                                    fullColor, // Blue
                                    signal2loaded);
                }

                makeThePixels(redColor2,
                                greenColor2,
                                blueColor2,
                                plot2);
            }

            ImageBitmap.WritePixels(imageBitmapRect, pixels, (int)img.Width * 4, 0);
            img.Source = ImageBitmap;
        }

        /// <summary>
        /// Takes the eight live-trace lines of every column off the grid but keeps the Line objects
        /// in their arrays. Loaded-signal lines are not touched.
        /// </summary>
        private void removeAllLines()
        {
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch1NormalLine[i]);
                plotterGrid.Children.Remove(ch1MaxLine[i]);
                plotterGrid.Children.Remove(ch1MinLine[i]);
                plotterGrid.Children.Remove(ch1AverageLine[i]);

                plotterGrid.Children.Remove(ch2NormalLine[i]);
                plotterGrid.Children.Remove(ch2MaxLine[i]);
                plotterGrid.Children.Remove(ch2MinLine[i]);
                plotterGrid.Children.Remove(ch2AverageLine[i]);
            }
        }

        /// <summary>
        /// Incremental line renderer. A timing change clears all live lines, restarts at column 0
        /// and resets the shared point counter, and nothing is drawn that tick. Otherwise it takes
        /// img off the grid, draws a pending loaded recording once and settles a new drag's
        /// channel. Then, for each of the four traces of each channel, it either extends the trace
        /// from lastPoint to the sweep position or removes it, and finally advances lastPoint.
        /// </summary>
        private void doLinePlottting()
        {
            if (dataRecorder.timingIsChanged)
            {
                removeAllLines();
                dataRecorder.timingIsChanged = false;
                lastPoint = 0;
                // Resetting the generator's counter makes the next sweep position start from
                // column 0, in step with lastPoint.
                SignalGenerator.dataCollectorPointCounter = 0;
            }
            else
            {
                if (imgNotRemoved)
                {
                    this.mainGrid.Children.Remove(img);
                    imgNotRemoved = false;
                }

                // Records that line shapes are present, so the next bitmap frame clears them.
                linesNotRemoved = true;

                //load signal if needed
                if (!signalIsloaded && dataRecorder.loadSignal)
                {
                    // The loaded recording is drawn once as static lines; signalIsloaded blocks
                    // redrawing on later ticks.
                    if (Oscilloscope.ch1On)
                    {
                        removeCh1loadedLines();
                        plotCh1loadedSignal();
                    }

                    if (Oscilloscope.ch2On)
                    {
                        removeCh2loadedLines();
                        plotCh2loadedSignal();
                    }

                    // Set even when both channels are off, in which case nothing was drawn.
                    signalIsloaded = true;
                }
                
                // Same drag-target test as in doBitmapPlotting, reading the shared plot arrays as
                // they currently stand.
                if (!dataRecorderMouse.DoffsetBeingChangedBymovingZeroArrow && dataRecorderMouse.dataRecorderPositioningIsjustBegun)
                {
                    // To figure if a curve is being pointed at channel 1 or channel 2
                    dataRecorderMouse.ch1DataRecorderPositionMouseDrag = true;
                    dataRecorderMouse.ch2DataRecorderPositionMouseDrag = false;

                    if (Oscilloscope.ch2On)
                    {
                        if (Oscilloscope.ch1On)
                        {
                            // See middle of the curve (3 points)
                            int pointsForPoints = 3;
                            int ch1Avg = 0;
                            int ch2Avg = 0;

                            for (int i = 0; i < pointsForPoints; i++)
                            {
                                int decider = i + dataRecorderMouse.dataRecorderMouseHorizontalPosition;

                                if (decider > img.Width - 1)
                                {
                                    break;
                                }

                                ch1Avg = ch1Avg + SignalGenerator.ch1SignalToBePlotted[decider];
                                ch2Avg = ch2Avg + SignalGenerator.ch2SignalToBePlotted[decider];
                            }

                            ch1Avg = SignalGenerator.numData - ch1Avg / pointsForPoints;
                            ch2Avg = SignalGenerator.numData - ch2Avg / pointsForPoints;

                            if (Math.Abs(dataRecorderMouse.dataRecorderMouseVerticalPosition - ch1Avg) > Math.Abs(dataRecorderMouse.dataRecorderMouseVerticalPosition - ch2Avg))
                            {
                                dataRecorderMouse.ch1DataRecorderPositionMouseDrag = false;
                                dataRecorderMouse.ch2DataRecorderPositionMouseDrag = true;
                            }
                        }

                        else
                        {
                            // Ch1 is off so ch2 on
                            dataRecorderMouse.ch1DataRecorderPositionMouseDrag = false;
                            dataRecorderMouse.ch2DataRecorderPositionMouseDrag = true;
                        }
                    }


                    dataRecorderMouse.dataRecorderPositioningIsjustBegun = false;
                }
           
                
                // In a Grid, children added later render above earlier ones. So ch1Order true adds
                // channel 1 segments first and channel 2 above them, and false reverses that; only
                // segments added this tick follow the order. A trace whose toggle is off has all
                // its lines removed, which also resets its previous row.
                if (Oscilloscope.ch1On && Oscilloscope.ch2On)
                {
                    if (dataRecorder.ch1Order)
                    {
                        if (dataRecorder.ch1NormalBool)
                        {
                            plotCh1Normal();
                        }

                        else
                        {
                            removeCh1NormalLines();
                        }

                        if (dataRecorder.ch1MaxBool)
                        {
                            plotCh1Max();
                        }

                        else
                        {
                            removeCh1MaxLines();
                        }

                        if (dataRecorder.ch1MinBool)
                        {
                            plotCh1Min();
                        }

                        else
                        {
                            removeCh1MinLines();
                        }

                        if (dataRecorder.ch1AverageBool)
                        {
                            plotCh1Average();
                        }

                        else
                        {
                            removeCh1AverageLines();
                        }



                        if (dataRecorder.ch2NormalBool)
                        {
                            plotch2Normal();
                        }

                        else
                        {
                            removeCh2NormalLines();
                        }

                        if (dataRecorder.ch2MaxBool)
                        {
                            plotch2Max();
                        }
                        else
                        {
                            removeCh2MaxLines();
                        }

                        if (dataRecorder.ch2MinBool)
                        {
                            plotch2Min();
                        }

                        else
                        {
                            removeCh2MinLines();
                        }

                        if (dataRecorder.ch2AverageBool)
                        {
                            plotch2Average();
                        }
                        else
                        {
                            removeCh2AverageLines();
                        }
                    }

                    else
                    {
                        if (dataRecorder.ch2NormalBool)
                        {
                            plotch2Normal();
                        }

                        else
                        {
                            removeCh2NormalLines();
                        }

                        if (dataRecorder.ch2MaxBool)
                        {
                            plotch2Max();
                        }
                        else
                        {
                            removeCh2MaxLines();
                        }

                        if (dataRecorder.ch2MinBool)
                        {
                            plotch2Min();
                        }

                        else
                        {
                            removeCh2MinLines();
                        }

                        if (dataRecorder.ch2AverageBool)
                        {
                            plotch2Average();
                        }
                        else
                        {
                            removeCh2AverageLines();
                        }


                        if (dataRecorder.ch1NormalBool)
                        {
                            plotCh1Normal();
                        }

                        else
                        {
                            removeCh1NormalLines();
                        }

                        if (dataRecorder.ch1MaxBool)
                        {
                            plotCh1Max();
                        }

                        else
                        {
                            removeCh1MaxLines();
                        }

                        if (dataRecorder.ch1MinBool)
                        {
                            plotCh1Min();
                        }

                        else
                        {
                            removeCh1MinLines();
                        }

                        if (dataRecorder.ch1AverageBool)
                        {
                            plotCh1Average();
                        }

                        else
                        {
                            removeCh1AverageLines();
                        }

                    }

                }

                else
                {
                    // With at most one channel on, each channel is handled on its own.
                    if (Oscilloscope.ch1On)
                    {
                        if (dataRecorder.ch1NormalBool)
                        {
                            plotCh1Normal();
                        }

                        else
                        {
                            removeCh1NormalLines();
                        }

                        if (dataRecorder.ch1MaxBool)
                        {
                            plotCh1Max();
                        }

                        else
                        {
                            removeCh1MaxLines();
                        }

                        if (dataRecorder.ch1MinBool)
                        {
                            plotCh1Min();
                        }

                        else
                        {
                            removeCh1MinLines();
                        }

                        if (dataRecorder.ch1AverageBool)
                        {
                            plotCh1Average();
                        }

                        else
                        {
                            removeCh1AverageLines();
                        }
                    }

                    else
                    {
                        // An off channel loses all four traces each tick.
                        removeCh1NormalLines();
                        removeCh1MaxLines();
                        removeCh1MinLines();
                        removeCh1AverageLines();
                    }

                    if (Oscilloscope.ch2On)
                    {
                        if (dataRecorder.ch2NormalBool)
                        {
                            plotch2Normal();
                        }

                        else
                        {
                            removeCh2NormalLines();
                        }

                        if (dataRecorder.ch2MaxBool)
                        {
                            plotch2Max();
                        }
                        else
                        {
                            removeCh2MaxLines();
                        }

                        if (dataRecorder.ch2MinBool)
                        {
                            plotch2Min();
                        }

                        else
                        {
                            removeCh2MinLines();
                        }

                        if (dataRecorder.ch2AverageBool)
                        {
                            plotch2Average();
                        }
                        else
                        {
                            removeCh2AverageLines();
                        }
                    }

                    else
                    {
                        removeCh2NormalLines();
                        removeCh2MaxLines();
                        removeCh2MinLines();
                        removeCh2AverageLines();
                    }
                }

                // Hardware timing restarts at column 0 each tick, so everything up to the sweep
                // position is rebuilt. Otherwise the next tick continues from this position.
                // Example: lastPoint 300 and a next position of 340 draw columns 300..339.
                if (dataRecorder.hardwareBasedTiming)
                {
                    lastPoint = 0;
                }

                else
                {
                    lastPoint = catchSignalGeneratorPointCounterImmediately;
                }
            }
        }

        /// <summary>
        /// Draws the channel 1 recording being loaded as white lines, 2 px wide, using row =
        /// numData - 2*value, for at most numData points and no more than the recording holds. An
        /// empty recording draws nothing. New Line objects replace the array entries, so
        /// removeCh1loadedLines has to run first to take the old ones off the grid.
        /// </summary>
        private void plotCh1loadedSignal()
        {
            int[] signal1loaded = new int[SignalGenerator.numData];

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                if (i >= dataRecorder.ch1SignalThatIsbeingLoaded.Length)
                {
                    break;
                }

                signal1loaded[i] = SignalGenerator.numData - 2 * dataRecorder.ch1SignalThatIsbeingLoaded[i];
            }

            // The first segment runs from (0, first row) to itself, which starts the polyline at
            // column 0.
            ch1Loaded_pOld.X = 0;
            ch1Loaded_pOld.Y = (double)signal1loaded[0];

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                if (i >= dataRecorder.ch1SignalThatIsbeingLoaded.Length)
                {
                    break;
                }

                ch1LoadedLine[i] = new Line();
                ch1LoadedLine[i].Stroke = Brushes.White;
                ch1LoadedLine[i].StrokeThickness = 2;
                ch1LoadedLine[i].X1 = ch1Loaded_pOld.X;
                ch1LoadedLine[i].Y1 = ch1Loaded_pOld.Y;
                ch1LoadedLine[i].X2 = (double)i;
                ch1LoadedLine[i].Y2 = (double)signal1loaded[i];

                ch1Loaded_pOld.X = ch1LoadedLine[i].X2;
                ch1Loaded_pOld.Y = ch1LoadedLine[i].Y2;

                if (Math.Abs(ch1LoadedLine[i].X2 - ch1LoadedLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch1LoadedLine[i]);
                }
            }
        }

        /// <summary>
        /// Channel 2 counterpart of plotCh1loadedSignal, drawn in purple with the same mapping and
        /// length limits.
        /// </summary>
        private void plotCh2loadedSignal()
        {
            int[] signal2loaded = new int[SignalGenerator.numData];

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                if (i >= dataRecorder.ch2SignalThatIsbeingLoaded.Length)
                {
                    break;
                }

                signal2loaded[i] = SignalGenerator.numData - 2 * dataRecorder.ch2SignalThatIsbeingLoaded[i];
            }

            ch2Loaded_pOld.X = 0;
            ch2Loaded_pOld.Y = (double)signal2loaded[0];

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                if (i >= dataRecorder.ch2SignalThatIsbeingLoaded.Length)
                {
                    break;
                }

                ch2LoadedLine[i] = new Line();
                ch2LoadedLine[i].Stroke = Brushes.Purple;
                ch2LoadedLine[i].StrokeThickness = 2;
                ch2LoadedLine[i].X1 = ch2Loaded_pOld.X;
                ch2LoadedLine[i].Y1 = ch2Loaded_pOld.Y;
                ch2LoadedLine[i].X2 = (double)i;
                ch2LoadedLine[i].Y2 = (double)signal2loaded[i];

                ch2Loaded_pOld.X = ch2LoadedLine[i].X2;
                ch2Loaded_pOld.Y = ch2LoadedLine[i].Y2;

                if (Math.Abs(ch2LoadedLine[i].X2 - ch2LoadedLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch2LoadedLine[i]);
                }
            }
        }

        /// <summary>
        /// Extends the channel 1 normal trace from lastPoint to the sweep position. The first loop
        /// clears lines from lastPoint up to position + sweepGap, wrapping modulo numData, which
        /// leaves an empty gap ahead of the sweep. Example: lastPoint 100, position 120 and
        /// sweepGap 10 remove columns 100..129; with numData 1000, a position of 995 also clears
        /// columns 0..4. Each new column gets a fresh Line from the previous point to (i, row +
        /// drag shift).
        /// </summary>
        private void plotCh1Normal()
        {
            //////////////////////////////////////////////////////////Shifting DC
            if (Oscilloscope.acDcIndexCh1 == 1)
            {
                // DC mode flattens the trace to the DC row minus the drag shift, so adding the
                // shift below lands it exactly on ch1DataRecorderDCPosition.
                for (int j = 0; j < SignalGenerator.numData; j++)
                {
                    SignalGenerator.ch1SignalToBePlotted[j]
                        = dataRecorderMouse.ch1DataRecorderDCPosition - dataRecorderMouse.ch1DataRecorderMouseShift;
                }
            }

            for (int i = lastPoint; i < (catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap); i++)
            {
                plotterGrid.Children.Remove(ch1NormalLine[i % SignalGenerator.numData]);
            }


            // At column 0 the previous point is reset to the first sample, so a new sweep does not
            // join onto the end of the old one.
            if (lastPoint == 0)
            {
                ch1Normal_pOld.X = 0;
                ch1Normal_pOld.Y = (double)(SignalGenerator.ch1SignalToBePlotted[0]
                    + dataRecorderMouse.ch1DataRecorderMouseShift);
            }

            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately; i++)
            {
                plotterGrid.Children.Remove(ch1NormalLine[i]);

                ch1NormalLine[i] = new Line();
                ch1NormalLine[i].Stroke = dataRecorder.ch1NormalSignalColor;
                ch1NormalLine[i].StrokeThickness = 2;
                ch1NormalLine[i].X1 = ch1Normal_pOld.X;
                ch1NormalLine[i].Y1 = ch1Normal_pOld.Y;
                ch1NormalLine[i].X2 = (double)i;
                ch1NormalLine[i].Y2 = (double)(SignalGenerator.ch1SignalToBePlotted[i]
                    + dataRecorderMouse.ch1DataRecorderMouseShift);

                // Rows above the grid are pulled to row 0; rows below the grid are not limited.
                if (ch1NormalLine[i].Y2 < 0)
                {
                    ch1NormalLine[i].Y2 = 0;
                }

                ch1Normal_pOld.X = ch1NormalLine[i].X2;
                ch1Normal_pOld.Y = ch1NormalLine[i].Y2;

                // A segment spanning 10 or more columns stays in the array but is not shown. This
                // happens when the previous point was left far away: after the position wraps
                // below lastPoint (that tick draws nothing, so the next tick's first segment would
                // start near the right edge), or when the trace was turned off and its previous X
                // kept.
                if (Math.Abs(ch1NormalLine[i].X2 - ch1NormalLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch1NormalLine[i]);
                }
            }
        }

        /// <summary>
        /// Same gap-clearing, reseeding and segment rules as plotCh1Normal, applied to the channel
        /// 1 max array and drawn in white.
        /// </summary>
        private void plotCh1Max()
        {
            //////////////////////////////////////////////////////////Shifting DC
            if (Oscilloscope.acDcIndexCh1 == 1)
            {
                for (int j = 0; j < SignalGenerator.numData; j++)
                {
                    SignalGenerator.ch1MaxSignalToBePlotted[j]
                        = dataRecorderMouse.ch1DataRecorderDCPosition - dataRecorderMouse.ch1DataRecorderMouseShift;
                }
            }

            for (int i = lastPoint; i < (catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap); i++)
            {
                plotterGrid.Children.Remove(ch1MaxLine[i % SignalGenerator.numData]);
            }

            if (lastPoint == 0)
            {
                ch1Max_pOld.X = 0;
                ch1Max_pOld.Y = (double)(SignalGenerator.ch1MaxSignalToBePlotted[0]
                    + dataRecorderMouse.ch1DataRecorderMouseShift);
            }

            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately; i++)
            {
                if (i >= SignalGenerator.numData)
                {
                    break;
                }

                plotterGrid.Children.Remove(ch1MaxLine[i]);

                ch1MaxLine[i] = new Line();
                ch1MaxLine[i].Stroke = Brushes.White;
                ch1MaxLine[i].StrokeThickness = 2;
                ch1MaxLine[i].X1 = ch1Max_pOld.X;
                ch1MaxLine[i].Y1 = ch1Max_pOld.Y;
                ch1MaxLine[i].X2 = (double)i;
                ch1MaxLine[i].Y2 = (double)(SignalGenerator.ch1MaxSignalToBePlotted[i]
                    + dataRecorderMouse.ch1DataRecorderMouseShift);

                if (ch1MaxLine[i].Y2 < 0)
                {
                    ch1MaxLine[i].Y2 = 0;
                }

                ch1Max_pOld.X = ch1MaxLine[i].X2;
                ch1Max_pOld.Y = ch1MaxLine[i].Y2;

                if (Math.Abs(ch1MaxLine[i].X2 - ch1MaxLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch1MaxLine[i]);
                }
            }
        }

        /// <summary>
        /// Channel 1 min trace, drawn in orange with the plotCh1Normal scheme; in DC mode it writes
        /// the shared min array too.
        /// </summary>
        private void plotCh1Min()
        {
            //////////////////////////////////////////////////////////Shifting DC
            if (Oscilloscope.acDcIndexCh1 == 1)
            {
                for (int j = 0; j < SignalGenerator.numData; j++)
                {
                    SignalGenerator.ch1MinSignalToBePlotted[j] 
                        = dataRecorderMouse.ch1DataRecorderDCPosition - dataRecorderMouse.ch1DataRecorderMouseShift;
                }
            }

            for (int i = lastPoint; i < (catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap); i++)
            {
                plotterGrid.Children.Remove(ch1MinLine[i % SignalGenerator.numData]);
            }

            if (lastPoint == 0)
            {
                ch1Min_pOld.X = 0;
                ch1Min_pOld.Y = (double)(SignalGenerator.ch1MinSignalToBePlotted[0]
                    + dataRecorderMouse.ch1DataRecorderMouseShift);
            }

            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately; i++)
            {
                plotterGrid.Children.Remove(ch1MinLine[i]);

                ch1MinLine[i] = new Line();
                ch1MinLine[i].Stroke = Brushes.Orange;
                ch1MinLine[i].StrokeThickness = 2;
                ch1MinLine[i].X1 = ch1Min_pOld.X;
                ch1MinLine[i].Y1 = ch1Min_pOld.Y;
                ch1MinLine[i].X2 = (double)i;
                ch1MinLine[i].Y2 = (double)(SignalGenerator.ch1MinSignalToBePlotted[i]
                    + dataRecorderMouse.ch1DataRecorderMouseShift);

                if (ch1MinLine[i].Y2 < 0)
                {
                    ch1MinLine[i].Y2 = 0;
                }

                ch1Min_pOld.X = ch1MinLine[i].X2;
                ch1Min_pOld.Y = ch1MinLine[i].Y2;

                if (Math.Abs(ch1MinLine[i].X2 - ch1MinLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch1MinLine[i]);
                }
            }
        }

        /// <summary>
        /// Channel 1 average trace, drawn in salmon with the plotCh1Normal scheme.
        /// </summary>
        private void plotCh1Average()
        {
            //////////////////////////////////////////////////////////Shifting DC
            if (Oscilloscope.acDcIndexCh1 == 1)
            {
                for (int j = 0; j < SignalGenerator.numData; j++)
                {
                    SignalGenerator.ch1AverageSignalToBePlotted[j]
                        = dataRecorderMouse.ch1DataRecorderDCPosition - dataRecorderMouse.ch1DataRecorderMouseShift;
                }
            }

            for (int i = lastPoint; i < (catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap); i++)
            {
                plotterGrid.Children.Remove(ch1AverageLine[i % SignalGenerator.numData]);
            }

            if (lastPoint == 0)
            {
                ch1Average_pOld.X = 0;
                ch1Average_pOld.Y = (double)(SignalGenerator.ch1AverageSignalToBePlotted[0]
                    + dataRecorderMouse.ch1DataRecorderMouseShift);
            }

            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately; i++)
            {
                plotterGrid.Children.Remove(ch1AverageLine[i]);

                ch1AverageLine[i] = new Line();
                ch1AverageLine[i].Stroke = Brushes.Salmon;
                ch1AverageLine[i].StrokeThickness = 2;
                ch1AverageLine[i].X1 = ch1Average_pOld.X;
                ch1AverageLine[i].Y1 = ch1Average_pOld.Y;
                ch1AverageLine[i].X2 = (double)i;
                ch1AverageLine[i].Y2 = (double)(SignalGenerator.ch1AverageSignalToBePlotted[i]
                    + dataRecorderMouse.ch1DataRecorderMouseShift);

                if (ch1AverageLine[i].Y2 < 0)
                {
                    ch1AverageLine[i].Y2 = 0;
                }

                ch1Average_pOld.X = ch1AverageLine[i].X2;
                ch1Average_pOld.Y = ch1AverageLine[i].Y2;

                if (Math.Abs(ch1AverageLine[i].X2 - ch1AverageLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch1AverageLine[i]);
                }
            }
        }

        /// <summary>
        /// Channel 2 normal trace, coloured by ch2NormalSignalColor, using channel 2's DC mode, DC
        /// row and drag shift.
        /// </summary>
        private void plotch2Normal()
        {
            //////////////////////////////////////////////////////////Shifting DC
            if (Oscilloscope.acDcIndexCh2 == 1)
            {
                for (int j = 0; j < SignalGenerator.numData; j++)
                {
                    SignalGenerator.ch2SignalToBePlotted[j] 
                        = dataRecorderMouse.ch2DataRecorderDCPosition - dataRecorderMouse.ch2DataRecorderMouseShift;
                }
            }

            for (int i = lastPoint; i < (catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap); i++)
            {
                plotterGrid.Children.Remove(ch2NormalLine[i % SignalGenerator.numData]);
            }

            if (lastPoint == 0)
            {
                ch2Normal_pOld.X = 0;
                ch2Normal_pOld.Y = (double)(SignalGenerator.ch2SignalToBePlotted[0]
                    + dataRecorderMouse.ch2DataRecorderMouseShift);
            }

            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately; i++)
            {
                plotterGrid.Children.Remove(ch2NormalLine[i]);

                ch2NormalLine[i] = new Line();
                ch2NormalLine[i].Stroke = dataRecorder.ch2NormalSignalColor;
                ch2NormalLine[i].StrokeThickness = 2;
                ch2NormalLine[i].X1 = ch2Normal_pOld.X;
                ch2NormalLine[i].Y1 = ch2Normal_pOld.Y;
                ch2NormalLine[i].X2 = (double)i;
                ch2NormalLine[i].Y2 = (double)(SignalGenerator.ch2SignalToBePlotted[i]
                    + dataRecorderMouse.ch2DataRecorderMouseShift);

                if (ch2NormalLine[i].Y2 < 0)
                {
                    ch2NormalLine[i].Y2 = 0;
                }

                ch2Normal_pOld.X = ch2NormalLine[i].X2;
                ch2Normal_pOld.Y = ch2NormalLine[i].Y2;

                if (Math.Abs(ch2NormalLine[i].X2 - ch2NormalLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch2NormalLine[i]);
                }
            }
        }

        /// <summary>
        /// Channel 2 max trace in lawn green; its gap clearing wraps modulo numData like the
        /// others.
        /// </summary>
        private void plotch2Max()
        {
            //////////////////////////////////////////////////////////Shifting DC
            if (Oscilloscope.acDcIndexCh2 == 1)
            {
                for (int j = 0; j < SignalGenerator.numData; j++)
                {
                    SignalGenerator.ch2MaxSignalToBePlotted[j]
                        = dataRecorderMouse.ch2DataRecorderDCPosition - dataRecorderMouse.ch2DataRecorderMouseShift;
                }
            }

            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap; i++)
            {
                plotterGrid.Children.Remove(ch2MaxLine[i % SignalGenerator.numData]);
            }

            if (lastPoint == 0)
            {
                ch2Max_pOld.X = 0;
                ch2Max_pOld.Y = (double)(SignalGenerator.ch2MaxSignalToBePlotted[0]
                    + dataRecorderMouse.ch2DataRecorderMouseShift);
            }

            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately; i++)
            {
                plotterGrid.Children.Remove(ch2MaxLine[i]);

                ch2MaxLine[i] = new Line();
                ch2MaxLine[i].Stroke = Brushes.LawnGreen;
                ch2MaxLine[i].StrokeThickness = 2;
                ch2MaxLine[i].X1 = ch2Max_pOld.X;
                ch2MaxLine[i].Y1 = ch2Max_pOld.Y;
                ch2MaxLine[i].X2 = (double)i;
                ch2MaxLine[i].Y2 = (double)(SignalGenerator.ch2MaxSignalToBePlotted[i]
                    + dataRecorderMouse.ch2DataRecorderMouseShift);

                if (ch2MaxLine[i].Y2 < 0)
                {
                    ch2MaxLine[i].Y2 = 0;
                }

                ch2Max_pOld.X = ch2MaxLine[i].X2;
                ch2Max_pOld.Y = ch2MaxLine[i].Y2;

                if (Math.Abs(ch2MaxLine[i].X2 - ch2MaxLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch2MaxLine[i]);
                }
            }
        }

        /// <summary>
        /// Channel 2 min trace in medium violet red, with the same per-column replacement.
        /// </summary>
        private void plotch2Min()
        {
            //////////////////////////////////////////////////////////Shifting DC
            if (Oscilloscope.acDcIndexCh2 == 1)
            {
                for (int j = 0; j < SignalGenerator.numData; j++)
                {
                    SignalGenerator.ch2MinSignalToBePlotted[j]
                        = dataRecorderMouse.ch2DataRecorderDCPosition - dataRecorderMouse.ch2DataRecorderMouseShift;
                }
            }

            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap; i++)
            {
                plotterGrid.Children.Remove(ch2MinLine[i % SignalGenerator.numData]);
            }

            if (lastPoint == 0)
            {
                ch2Min_pOld.X = 0;
                ch2Min_pOld.Y = (double)(SignalGenerator.ch2MinSignalToBePlotted[0]
                    + dataRecorderMouse.ch2DataRecorderMouseShift);
            }

            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately; i++)
            {
                plotterGrid.Children.Remove(ch2MinLine[i]);

                ch2MinLine[i] = new Line();
                ch2MinLine[i].Stroke = Brushes.MediumVioletRed;
                ch2MinLine[i].StrokeThickness = 2;
                ch2MinLine[i].X1 = ch2Min_pOld.X;
                ch2MinLine[i].Y1 = ch2Min_pOld.Y;
                ch2MinLine[i].X2 = (double)i;
                ch2MinLine[i].Y2 = (double)(SignalGenerator.ch2MinSignalToBePlotted[i]
                    + dataRecorderMouse.ch2DataRecorderMouseShift);

                if (ch2MinLine[i].Y2 < 0)
                {
                    ch2MinLine[i].Y2 = 0;
                }

                ch2Min_pOld.X = ch2MinLine[i].X2;
                ch2Min_pOld.Y = ch2MinLine[i].Y2;

                if (Math.Abs(ch2MinLine[i].X2 - ch2MinLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch2MinLine[i]);
                }
            }
        }

        /// <summary>
        /// Channel 2 average trace in plum, with the same per-column replacement.
        /// </summary>
        private void plotch2Average()
        {
            //////////////////////////////////////////////////////////Shifting DC
            if (Oscilloscope.acDcIndexCh2 == 1)
            {
                for (int j = 0; j < SignalGenerator.numData; j++)
                {
                    SignalGenerator.ch2AverageSignalToBePlotted[j]
                        = dataRecorderMouse.ch2DataRecorderDCPosition - dataRecorderMouse.ch2DataRecorderMouseShift;
                }
            }
           
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap; i++)
            {
                plotterGrid.Children.Remove(ch2AverageLine[i % SignalGenerator.numData]);
            }

            if (lastPoint == 0)
            {
                ch2Average_pOld.X = 0;
                ch2Average_pOld.Y = (double)(SignalGenerator.ch2AverageSignalToBePlotted[0]
                    + dataRecorderMouse.ch2DataRecorderMouseShift);
            }

            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately; i++)
            {
                plotterGrid.Children.Remove(ch2AverageLine[i]);
                ch2AverageLine[i] = new Line();
                ch2AverageLine[i].Stroke = Brushes.Plum;
                ch2AverageLine[i].StrokeThickness = 2;
                ch2AverageLine[i].X1 = ch2Average_pOld.X;
                ch2AverageLine[i].Y1 = ch2Average_pOld.Y;
                ch2AverageLine[i].X2 = (double)i;
                ch2AverageLine[i].Y2 = (double)(SignalGenerator.ch2AverageSignalToBePlotted[i]
                    + dataRecorderMouse.ch2DataRecorderMouseShift);

                if (ch2AverageLine[i].Y2 < 0)
                {
                    ch2AverageLine[i].Y2 = 0;
                }

                ch2Average_pOld.X = ch2AverageLine[i].X2;
                ch2Average_pOld.Y = ch2AverageLine[i].Y2;

                if (Math.Abs(ch2AverageLine[i].X2 - ch2AverageLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch2AverageLine[i]);
                }
            }
        }

        /// <summary>
        /// Takes every channel 1 loaded line off the grid. The entries stay in the array until the
        /// next load replaces them.
        /// </summary>
        private void removeCh1loadedLines()
        {
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch1LoadedLine[i]);
            }
        }

        /// <summary>
        /// Channel 2 counterpart of removeCh1loadedLines.
        /// </summary>
        private void removeCh2loadedLines()
        {
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch2LoadedLine[i]);
            }
        }

        /// <summary>
        /// Removes every channel 1 normal line and sets the previous Y to the sample at lastPoint
        /// plus the drag shift. When the trace is switched back on, its next segment then starts at
        /// the current height. X is left unchanged.
        /// </summary>
        private void removeCh1NormalLines()
        {
            ch1Normal_pOld.Y = (double)(SignalGenerator.ch1SignalToBePlotted[lastPoint]
                + dataRecorderMouse.ch1DataRecorderMouseShift);

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch1NormalLine[i]);
            }
        }

        /// <summary>
        /// Same as removeCh1NormalLines for the channel 1 max trace.
        /// </summary>
        private void removeCh1MaxLines()
        {
            ch1Max_pOld.Y = (double)(SignalGenerator.ch1MaxSignalToBePlotted[lastPoint]
                + dataRecorderMouse.ch1DataRecorderMouseShift);

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch1MaxLine[i]);
            }
        }

        /// <summary>
        /// Same as removeCh1NormalLines for the channel 1 min trace.
        /// </summary>
        private void removeCh1MinLines()
        {
            ch1Min_pOld.Y = (double)(SignalGenerator.ch1MinSignalToBePlotted[lastPoint]
                + dataRecorderMouse.ch1DataRecorderMouseShift);

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch1MinLine[i]);
            }
        }

        /// <summary>
        /// Same as removeCh1NormalLines for the channel 1 average trace.
        /// </summary>
        private void removeCh1AverageLines()
        {
            ch1Average_pOld.Y = (double)(SignalGenerator.ch1AverageSignalToBePlotted[lastPoint]
                + dataRecorderMouse.ch1DataRecorderMouseShift);

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch1AverageLine[i]);
            }
        }

        /// <summary>
        /// Channel 2 normal counterpart, using channel 2's drag shift for the previous row.
        /// </summary>
        private void removeCh2NormalLines()
        {
            ch2Normal_pOld.Y = (double)(SignalGenerator.ch2SignalToBePlotted[lastPoint]
                + dataRecorderMouse.ch2DataRecorderMouseShift);

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch2NormalLine[i]);
            }
        }

        /// <summary>
        /// Channel 2 max counterpart.
        /// </summary>
        private void removeCh2MaxLines()
        {
            ch2Max_pOld.Y = (double)(SignalGenerator.ch2MaxSignalToBePlotted[lastPoint]
                + dataRecorderMouse.ch2DataRecorderMouseShift);

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch2MaxLine[i]);
            }
        }

        /// <summary>
        /// Channel 2 min counterpart.
        /// </summary>
        private void removeCh2MinLines()
        {
            ch2Min_pOld.Y = (double)(SignalGenerator.ch2MinSignalToBePlotted[lastPoint]
                + dataRecorderMouse.ch2DataRecorderMouseShift);

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch2MinLine[i]);
            }
        }

        /// <summary>
        /// Channel 2 average counterpart.
        /// </summary>
        private void removeCh2AverageLines()
        {
            ch2Average_pOld.Y = (double)(SignalGenerator.ch2AverageSignalToBePlotted[lastPoint] 
                + dataRecorderMouse.ch2DataRecorderMouseShift);

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch2AverageLine[i]);
            }
        }

        /// <summary>
        /// Rasterises one trace into pixels, where signal holds one row for each column 0..Width-1.
        /// The byte offset of (x, row) is x*4 + row*Width*4 + pixelShift, and pixelShift stays 0 in
        /// this class. Runs of equal rows are held back and painted when the row changes, thickened
        /// by one row. Each change of row is joined by a vertical stroke in the previous column.
        /// Rows are not clamped here: a negative row, or one beyond the buffer, throws, and
        /// update's catch absorbs it.
        /// </summary>
        private void makeThePixels(int redColor,
                                    int greenColor,
                                    int blueColor,
                                    int[] signal)
        {
            // Alpha 255 on main pixels makes them opaque over whatever lies under img.
            int alpha = this.fullColor;
            int red = redColor;
            int green = greenColor;
            int blue = blueColor;

            int pointer;

            int index = 0;
            int difference = 0;
            // Sign of the last non-zero row change, starting at +1 (downwards on screen); it
            // decides how a flat run is thickened.
            int direction = 1;
            // counter1 below is the length of the pending flat run, including the column where it
            // began; 1 means no run is pending.
            int pixelCounter2 = 0;

            // Column 0 is painted here because the loop starts at column 1, comparing each column
            // with the one before it.
            int pixelCounter1 = (0 << 2) + signal[0] * 4 * (int)img.Width + pixelShift;

            pixels[pixelCounter1] = (byte)blue;
            pixels[pixelCounter1 + 1] = (byte)green;
            pixels[pixelCounter1 + 2] = (byte)red;
            pixels[pixelCounter1 + 3] = (byte)alpha;

            int counter1 = 1;

            for (int i = 1; i < img.Width; i++)
            {
                // While a software-timed sweep runs, columns past the sweep position are painted
                // black. The colour is not restored, so the rest of the trace stays black at full
                // alpha. Hardware-timed sweeps and the stopped scroll view keep the colour
                // throughout.
                if (!dataRecorder.sweepIsStopped)
                {
                    if (i > this.catchSignalGeneratorPointCounterImmediately)
                    {
                        if (!dataRecorder.hardwareBasedTiming)
                        {
                            red = 0;
                            green = 0;
                            blue = 0;
                        }
                    }
                }

                // -1 when the row decreases (the trace moves up on screen), +1 otherwise.
                int tempDirection = 1;

                pixelCounter1 = (i << 2) + signal[i] * 4 * (int)img.Width + pixelShift;

                difference = signal[i] - signal[i - 1];

                // A flat run that reaches the last column would never meet a row change, so a zero
                // difference there is treated as 1 to flush it.
                if ((i == img.Width - 1) && (difference == 0))
                {
                    difference = 1;
                }

                if (difference < 0)
                {
                    tempDirection = -1;
                }

                if (difference == 0)
                {
                    counter1++;
                }

                else
                {
                    // Start of the pending run: column i - counter1 at that column's row. Example:
                    // rows 50, 50, 50, 53 at columns 3..6, with a change at column 3, give
                    // counter1 = 3 at column 6, so the run starts at column 3.
                    pixelCounter2 = ((i - counter1) << 2) + signal[i - counter1] * 4 * (int)img.Width + pixelShift;

                    index = pixelCounter2;

                    // Step j paints the main-row pixel at index + (j-1)*4 (index itself at step 0)
                    // and thickens around index + j*4. The main row therefore trails the
                    // thickening by one column.
                    for (int j = 0; j < counter1; j++)
                    {
                        pixels[pixelCounter2] = (byte)blue;
                        pixels[pixelCounter2 + 1] = (byte)green;
                        pixels[pixelCounter2 + 2] = (byte)red;
                        pixels[pixelCounter2 + 3] = (byte)alpha;
                        pixelCounter2 = index + (j << 2);

                        pointer = pixelCounter2 + tempDirection * 4 * (int)img.Width;

                        // If the slope keeps its sign, the rows above and below are both coloured,
                        // written without the alpha byte, so they keep the alpha already in the
                        // buffer (0 unless an earlier write set it). On a reversal, only the row
                        // on the new side is painted, and it is opaque.
                        if (direction == tempDirection)
                        {
                            pixels[pointer] = (byte)blue;
                            pixels[pointer + 1] = (byte)green;
                            pixels[pointer + 2] = (byte)red;
                            pointer = pixelCounter2 - tempDirection * 4 * (int)img.Width;
                            pixels[pointer] = (byte)blue;
                            pixels[pointer + 1] = (byte)green;
                            pixels[pointer + 2] = (byte)red;
                        }

                        else
                        {
                            pixels[pointer] = (byte)blue;
                            pixels[pointer + 1] = (byte)green;
                            pixels[pointer + 2] = (byte)red;
                            pixels[pointer + 3] = (byte)alpha;
                        }

                        pixelCounter2 = index + (j << 2);
                    }

                    direction = tempDirection;
                    counter1 = 1;

                    // Vertical join from the previous column's point toward the current one.
                    // alphaj counts rows in the slope's direction, and alphaj/difference stays 0
                    // until alphaj equals difference. At that point the offset moves one column
                    // right onto pixelCounter1 and the loop stops. Example: difference 3 from row
                    // r paints rows r (twice), r+1 and r+2 of column i-1; the end point is painted
                    // later as the start of the next run.
                    pixelCounter2 = ((i - 1) << 2) + signal[i - 1] * 4 * (int)img.Width + pixelShift;

                    index = pixelCounter2;

                    int alphaj = 0;

                    // Multiplying both offsets by the direction lets one comparison serve both
                    // upward and downward steps.
                    while (pixelCounter2 * tempDirection < pixelCounter1 * tempDirection)
                    {
                        pointer = pixelCounter2;
                        pixels[pointer] = (byte)blue;
                        pixels[pointer + 1] = (byte)green;
                        pixels[pointer + 2] = (byte)red;
                        pixels[pointer + 3] = this.fullColor;

                        pixelCounter2 = index + (alphaj / difference << 2) + alphaj * 4 * (int)img.Width;

                        alphaj = alphaj + tempDirection;
                    }
                }
            }
        }
    }
}
