/*
 * Draws two live channels into a 512 by 512 area, either as one WPF Line per column inside
 * plotterGrid or as a Bgra32 WriteableBitmap shown through img. A timer refresh event calls update
 * on every tick. update reads static flags on dataRecorder, SignalGenerator, Oscilloscope and
 * OscilloscopeMouse and picks one of three paths: scrolling through the recorded log, a full
 * bitmap redraw, or incremental line drawing. Line mode draws only the columns between lastPoint
 * and the captured point counter, so those fields and the per-trace end points persist across
 * ticks. linesNotRemoved and imgNotRemoved record which display is in the visual tree, so
 * switching paths first removes the other display.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for dataLoggerPlotter.xaml
    /// </summary>
    public partial class dataLoggerPlotter : UserControl
    {
        /// <summary>
        /// Holds every Line shape. It sits at the top-left of mainGrid with a fixed 512 by 512
        /// size, apart from img, which is added to mainGrid directly.
        /// </summary>
        Grid plotterGrid;
        /// <summary>
        /// pixelShift is a byte offset added to every pixel index in makeThePixels. lastPoint is
        /// the first column line mode has not drawn yet; the plot loops run from it up to the
        /// captured column, and it is reset to 0 when settings change or under hardware timing.
        /// </summary>
        int pixelShift, lastPoint;
        /// <summary>
        /// The point counter reduced modulo numData. It is read once at the start of each update,
        /// so every plot method in that tick uses the same end column.
        /// </summary>
        int catchSignalGeneratorPointCounterImmediately;
        /// <summary>
        /// The Bgra32 pixel buffer for the current bitmap frame. It is reallocated per frame and
        /// shared so makeThePixels can paint both channels into it before one WritePixels call.
        /// </summary>
        byte[] pixels;
        /// <summary>
        /// 255. It is used as the alpha of painted pixels and as the white and magenta components
        /// of loaded-signal traces.
        /// </summary>
        byte fullColor;

        /// <summary>
        /// The end point of the last segment drawn for each trace. Each new Line starts here, so a
        /// trace stays continuous from one tick to the next.
        /// </summary>
        Point ch1Normal_pOld, ch1Max_pOld, ch1Min_pOld, ch1Average_pOld, ch2Normal_pOld, ch2Max_pOld, ch2Min_pOld, ch2Average_pOld,ch1Loaded_pOld,ch2Loaded_pOld;
       
        /// <summary>
        /// One Line per column for each trace. Index i holds the segment that ends at x = i, so
        /// redrawing a column replaces exactly one shape.
        /// </summary>
        Line[] ch1NormalLine, ch1MaxLine, ch1MinLine, ch1AverageLine, ch2NormalLine, ch2MaxLine, ch2MinLine, ch2AverageLine, ch1LoadedLine, ch2LoadedLine;
        /// <summary>
        /// linesNotRemoved becomes true once line mode has drawn, and imgNotRemoved once a bitmap
        /// path has used img; each path checks the other flag before drawing.
        /// </summary>
        bool linesNotRemoved, imgNotRemoved;

      
        /// <summary>
        /// Becomes true after line mode has drawn the loaded signal once. While it is false and
        /// dataRecorder.loadSignal is set, the bitmap path repaints the loaded traces on every
        /// frame.
        /// </summary>
        public static bool signalIsloaded;
        /// <summary>
        /// Allocates the per-column line arrays, adds plotterGrid to mainGrid and hooks the refresh
        /// timer. InitializeComponent must run before mainGrid is used, because mainGrid comes from
        /// the XAML.
        /// </summary>
        public dataLoggerPlotter()
        {
            fullColor = 255;
            // The arrays hold numData + 1 entries, while the remove loops cover indices 0 to
            // numData - 1.
            ch1NormalLine = new Line[SignalGenerator.numData + 1];
            ch1MaxLine = new Line[SignalGenerator.numData + 1];
            ch1MinLine = new Line[SignalGenerator.numData + 1];
            ch1AverageLine = new Line[SignalGenerator.numData + 1];
            ch2NormalLine = new Line[SignalGenerator.numData + 1];
            ch2MaxLine = new Line[SignalGenerator.numData + 1];
            ch2MinLine = new Line[SignalGenerator.numData + 1];
            ch2AverageLine = new Line[SignalGenerator.numData + 1];

            ch1LoadedLine = new Line[SignalGenerator.numData + 1];
            ch2LoadedLine = new Line[SignalGenerator.numData + 1];

            InitializeComponent();

            plotterGrid = new Grid();
            plotterGrid.Height = 512;
            plotterGrid.Width = 512;
            plotterGrid.HorizontalAlignment = HorizontalAlignment.Left;
            plotterGrid.VerticalAlignment = VerticalAlignment.Top;
            plotterGrid.Margin = new Thickness(0, 0, 0, 0);
            mainGrid.Children.Add(plotterGrid);

            // Starting at the origin means that, before any reset, the first segment of each trace
            // would be drawn from (0, 0).
            ch1Normal_pOld = new Point(0, 0);
            ch1Max_pOld = new Point(0, 0);
            ch1Min_pOld = new Point(0, 0);
            ch1Average_pOld = new Point(0, 0);
            ch2Normal_pOld = new Point(0, 0);
            ch2Max_pOld = new Point(0, 0);
            ch2Min_pOld = new Point(0, 0);
            ch2Average_pOld = new Point(0, 0);

            // update runs on every timer refresh. The Loaded handler removes the subscription when
            // the hosting window closes, so the timer stops calling into this control after that.
            timer.refresh += update;
            this.Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                // Window.GetWindow returns null when the control is not inside a Window; in that
                // case no unsubscribe handler is attached.
                if (window != null) window.Closed += (sender2, e2) =>
                {
                    timer.refresh -= update;
                };

            };

        }
        /// <summary>
        /// Dispatches one refresh tick. When the sweep is stopped it always scrolls. Otherwise it
        /// draws only when no auto-save is running and SignalGenerator reports good data. The bare
        /// catch swallows any exception from drawing, so a failed tick leaves the display as it was
        /// and the next tick tries again.
        /// </summary>
        void update(object o, System.EventArgs sender)//plotting function
        {
            try
            {
                // The modulo keeps the column inside 0 to numData - 1. For example, with numData
                // 512 and a counter of 1030, the captured column is 6.
                catchSignalGeneratorPointCounterImmediately = SignalGenerator.dataCollectorPointCounter % SignalGenerator.numData;
                // A cancel request removes both loaded-signal traces once and then clears the
                // request flag, so later ticks do not repeat the removal.
                if (dataRecorder.cancelSavingAndLoading)
                {
                    removeCh1loadedLines();
                    removeCh2loadedLines();
                    dataRecorder.cancelSavingAndLoading = false;

                }

                if (!dataRecorder.sweepIsStopped)
                {

                    if (!dataRecorder.autoSavingInProgress)
                    {
                        if (SignalGenerator.dataIsGood)
                        {
                            // Hardware timing always uses the bitmap path. Software timing uses
                            // the bitmap only when the slow-time-division mode is on, and
                            // otherwise falls back to line plotting after taking img out of
                            // mainGrid.
                            if (SignalGenerator.hardwareBasedTiming)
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
                                    if (imgNotRemoved)
                                    {
                                        mainGrid.Children.Remove(img);
                                        imgNotRemoved = false;
                                    }

                                    doLinePlottting();
                                }
                            }
                        }

                    }

                }
                else
                {
                    scroll();
                }

            }
            catch
            {
            }

        }
        /// <summary>
        /// Builds a bitmap of one screen width of recorded log samples, offset backwards by the
        /// scroll position and any horizontal mouse drag. It is used while the sweep is stopped.
        /// </summary>
        void scroll()
        {

            // Switching from line mode clears every Line and puts img into mainGrid. This happens
            // only on the first scroll after lines were drawn.
            imgNotRemoved = true;
            if (linesNotRemoved)
            {
                removeAllLines();
                linesNotRemoved = false;
                mainGrid.Children.Add(img);
            }

            WriteableBitmap wb = new WriteableBitmap((int)img.Width, (int)img.Height, 96, 96, PixelFormats.Bgra32, null);

            Int32Rect rect = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);

            // Nearest-neighbour scaling keeps the one-pixel trace sharp when img is scaled.
            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);//no blur line

            // With Bgra32 the format has 32 bits per pixel, so Width * Height * 32 / 4 gives 8
            // bytes per pixel. WritePixels reads only the first Width * Height * 4 of those bytes.
            pixels = new byte[(int)img.Width * (int)img.Height * wb.Format.BitsPerPixel / 4];
            byte redColor, greenColor, blueColor;
            redColor = Oscilloscope.ch1C.R; greenColor = Oscilloscope.ch1C.G; blueColor = Oscilloscope.ch1C.B;
            byte redColor2, greenColor2, blueColor2;
            redColor2 = Oscilloscope.ch2C.R; greenColor2 = Oscilloscope.ch2C.G; blueColor2 = Oscilloscope.ch2C.B;
            // Log samples are copied here and used as pixel rows unchanged. doBitmapPlotting, by
            // contrast, first maps its samples with numData - 2 * value.
            int[] data11 = new int[SignalGenerator.numData];
            int[] data22 = new int[SignalGenerator.numData];
            for (int ii = 0; ii < SignalGenerator.numData; ii++)
            {
                // The window starts one screen before the newest scroll sample and is moved back
                // by scrollStartingPoint and by the mouse drag. For example, with a counter of
                // 5000, numData 512, starting point 100 and a drag of 20, the start is 4368, so
                // column ii reads log index 4368 + ii.
                int previousWide = (int)(SignalGenerator.dataRecoderScrollDataCounter - SignalGenerator.numData);
                int ii2 = previousWide - dataRecorder.scrollStartingPoint - OscilloscopeMouse.mouseHorizontalMovement;
                ii2 = ii2 + ii;
                // The index is clamped to the log bounds. Columns past either end repeat the first
                // or last logged sample instead of throwing.
                if (ii2 < 0) ii2 = 0;
                if (ii2 > SignalGenerator.ch1Log.Length - 1) ii2 = SignalGenerator.ch1Log.Length - 1;
                data11[ii] = SignalGenerator.ch1Log[ii2];
                data22[ii] = SignalGenerator.ch2Log[ii2];
            }
            // Channel 2 is painted after channel 1, so where the traces overlap channel 2's colour
            // is what shows.
            if (Oscilloscope.ch1On)
            {
                makeThePixels(redColor, greenColor, blueColor, data11);
            }

            if (Oscilloscope.ch2On)
            {
                makeThePixels(redColor2, greenColor2, blueColor2, data22);
            }


            // The stride is one row of Bgra32 pixels, Width * 4 bytes.
            wb.WritePixels(rect, pixels, (int)img.Width * wb.Format.BitsPerPixel / 8, 0); //write the pixels to how ever many last 128 or 256 points.
            img.Source = wb;

        }
        /// <summary>
        /// Redraws the bitmap only when the captured column is in the last 49 columns of the sweep.
        /// With numData 512 that means columns 463 to 511; at any other tick the previous image
        /// stays on screen.
        /// </summary>
        void doBitmapPlottingforSlowTimeDivs()
        {
            if (catchSignalGeneratorPointCounterImmediately > SignalGenerator.numData - 50)
            {
                doBitmapPlotting();

            }

        }
        /// <summary>
        /// Rebuilds the whole bitmap frame. It takes numData decimated samples centred on the
        /// trigger, maps them into pixel rows in SignalGenerator's shared plot arrays, applies DC
        /// or drag offsets, chooses which channel a new drag moves, and paints optional loaded
        /// traces and then both live traces.
        /// </summary>
        void doBitmapPlotting()
        {
            imgNotRemoved = true;
            if (linesNotRemoved)
            {
                removeAllLines();
                linesNotRemoved = false;
                mainGrid.Children.Add(img);
            }

            byte redColor, greenColor, blueColor;
            redColor = Oscilloscope.ch1C.R; greenColor = Oscilloscope.ch1C.G; blueColor = Oscilloscope.ch1C.B;
            byte redColor2, greenColor2, blueColor2;
            redColor2 = Oscilloscope.ch2C.R; greenColor2 = Oscilloscope.ch2C.G; blueColor2 = Oscilloscope.ch2C.B;


            // Loaded-signal rows are rebuilt on every frame while a load is pending. Columns
            // beyond the loaded data keep 0, which puts them on the top row.
            int[] ch1LoadedSig = new int[SignalGenerator.numData], ch2LoadedSig = new int[SignalGenerator.numData];


            int[] data11 = new int[SignalGenerator.numData];
            int[] data22 = new int[SignalGenerator.numData];
          
            WriteableBitmap wb = new WriteableBitmap((int)img.Width, (int)img.Height, 96, 96, PixelFormats.Bgra32, null);

            Int32Rect rect = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);

            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);//no blur line

            pixels = new byte[(int)img.Width * (int)img.Height * wb.Format.BitsPerPixel / 4];
            if (Oscilloscope.ch1On)
            {
                // Loaded samples use the same mapping as live data. With numData 512, a sample of
                // 0 becomes row 512, 128 becomes row 256 and 256 becomes row 0. The loop stops at
                // the shorter of the screen width and the loaded array.
                if (dataRecorder.loadSignal&&!signalIsloaded)
                {
                    for (int ii = 0; ii < SignalGenerator.numData; ii++)
                    {
                        if (ii >= dataRecorder.ch1SignalThatIsbeingLoaded.Length)
                        {
                            break;
                        }

                        ch1LoadedSig[ii] = SignalGenerator.numData - 2 * dataRecorder.ch1SignalThatIsbeingLoaded[ii];
                    }

                }
              
            }
                // By default the window starts half a screen of decimated samples before the
                // recorded trigger point, so that point lands in the centre column. For example,
                // trigger 10000, halfNumData 256 and decimation 4 give a start of 8976, and column
                // 256 reads sample 10000.
                int dataRecorderTriggerPoint = SignalGenerator.dataRecorderTriggerPoint - SignalGenerator.halfNumData * dataRecorder.decimationFactor;
                // Auto-trigger searches channel 1 or channel 2 for a new trigger. If trigIndex is
                // neither 1 nor 2, triggerPoint stays 0. A result of 0, or 100000 from the
                // search's catch, moves the start to 0 or 100000 minus half a screen of decimated
                // samples.
                if (Oscilloscope.autoTrigger && Oscilloscope.trigIndex > 0)
                {
                    int triggerPoint = 0;
                    if (Oscilloscope.trigIndex == 1) triggerPoint = getTriggerIndex(SignalGenerator.data1); else if (Oscilloscope.trigIndex == 2)
                    {
                        triggerPoint = getTriggerIndex(SignalGenerator.data2);
                    }
                    dataRecorderTriggerPoint = triggerPoint - SignalGenerator.halfNumData * dataRecorder.decimationFactor;

                }
                for (int ii = 0; ii < SignalGenerator.numData; ii++)
                {

                    int dataRecorderPointCounter = dataRecorderTriggerPoint + ii * dataRecorder.decimationFactor;
                    // The first index outside the capture memory stops the copy, and the remaining
                    // columns keep 0. A negative start, for example from a trigger of 0, therefore
                    // leaves the whole frame at 0.
                    if ( dataRecorderPointCounter < 0 ||  dataRecorderPointCounter > SignalGenerator.memoryLastIndex)
                    {
                        break;
                    }
                    data11[ii] = SignalGenerator.data1[dataRecorderPointCounter];
                    data22[ii] = SignalGenerator.data2[dataRecorderPointCounter];
                };
            if (Oscilloscope.ch1On)
            {
                // In slow-time-division mode the shared plot array is not rebuilt here, and
                // whatever SignalGenerator already holds is drawn.
                if (!dataRecorder.forSlowTimeDivsDoBitMapPlotting)
                {
                    for (int ii = 0; ii < SignalGenerator.numData; ii++)
                    {
                        // The mapping is numData - 2 * sample. With numData 512, a byte sample of
                        // 100 becomes row 312 and 255 becomes row 2, so larger samples sit higher
                        // on screen.
                        SignalGenerator.ch1SignalToBePlotted[ii] = SignalGenerator.numData - 2 * data11[ii];
                    }
                }
              
                // An acDc index of 1 replaces the trace with a flat line at the DC position.
                // Otherwise an active channel 1 drag adds ch1MouseShift to every column. Both edit
                // the shared SignalGenerator array in place.
                if (Oscilloscope.acDcIndexCh1 == 1)
                {
                    for (int ii = 0; ii < SignalGenerator.numData; ii++)
                    {
                        SignalGenerator.ch1SignalToBePlotted[ii] = OscilloscopeMouse.ch1DCPosition;
                    }
                }else if (OscilloscopeMouse.ch1PositionMouseDrag)
                {
                    for (int ii = 0; ii < SignalGenerator.numData; ii++)
                    {
                        SignalGenerator.ch1SignalToBePlotted[ii] = SignalGenerator.ch1SignalToBePlotted[ii] + OscilloscopeMouse.ch1MouseShift;
                    }
                }
            }
           
            if (Oscilloscope.ch2On)
            {
                if (dataRecorder.loadSignal&&!signalIsloaded)
                 {
                    for (int ii = 0; ii < SignalGenerator.numData; ii++)
                    {
                        if (ii >= dataRecorder.ch2SignalThatIsbeingLoaded.Length)
                        {
                            break;
                        }
                        ch2LoadedSig[ii] = SignalGenerator.numData - 2 * dataRecorder.ch2SignalThatIsbeingLoaded[ii];
                    }

                }
                if (!dataRecorder.forSlowTimeDivsDoBitMapPlotting)
                {
                    for (int ii = 0; ii < SignalGenerator.numData; ii++)
                    {
                        SignalGenerator.ch2SignalToBePlotted[ii] = SignalGenerator.numData - 2 * data22[ii];
                    }
                }
               
                // Same offset handling as channel 1, using channel 2's DC index, position and drag
                // shift.
                if (Oscilloscope.acDcIndexCh2 == 1)
                {
                    for (int ii = 0; ii < SignalGenerator.numData; ii++)
                    {
                        SignalGenerator.ch2SignalToBePlotted[ii] = OscilloscopeMouse.ch2DCPosition;
                    }
                }else if (OscilloscopeMouse.ch2PositionMouseDrag)
                {
                    for (int ii = 0; ii < SignalGenerator.numData; ii++)
                    {
                        SignalGenerator.ch2SignalToBePlotted[ii] = SignalGenerator.ch2SignalToBePlotted[ii] + OscilloscopeMouse.ch2MouseShift;

                    }
                }
            }
       
           
            // Decides once per positioning gesture which channel a mouse drag moves. Channel 1 is
            // the default; channel 2 is chosen when it is the only channel on, or when both are on
            // and its trace is nearer the mouse.
            if (!(OscilloscopeMouse.offsetBeingChangedBymovingZeroArrow ) && OscilloscopeMouse.positioningIsjustBegun)
            //when the ch1 and ch2 offset is not changed by the pink arrows or mouse dragging yet.
            //ie when positioning is just begun. then judge the mouse position. pink arrows or  mouse dragging
            {
                OscilloscopeMouse.ch1PositionMouseDrag = true;
                OscilloscopeMouse.ch2PositionMouseDrag = false;
                if (Oscilloscope.ch2On)
                {
                    if (Oscilloscope.ch1On)
                    {
                        int half = 3;
                        int sumOfch1 = 0, sumOfch2 = 0;
                        // Sums three columns starting at the mouse's horizontal position, stopping
                        // past column 511, but always divides by three. For example, rows 200, 202
                        // and 204 average 202, giving 512 - 202 = 310 when numData is 512, and
                        // that value is compared with the mouse's vertical position.
                        for(int j = 0; j < half; j++)
                        {
                            int x = j + OscilloscopeMouse.mouseHorizontalPosition;
                            if (x > 511) break;
                            sumOfch1 = sumOfch1 + SignalGenerator.ch1SignalToBePlotted[x];
                            sumOfch2 = sumOfch2 + SignalGenerator.ch2SignalToBePlotted[x];
                        }

                        sumOfch1 =(int) SignalGenerator.numData - sumOfch1 / half;
                        sumOfch2 = (int)SignalGenerator.numData - sumOfch2 / half;

                        // Only a strictly smaller distance to channel 2 hands the drag to channel
                        // 2; a tie keeps channel 1.
                        if (Math.Abs(OscilloscopeMouse.mouseVerticalPosition - sumOfch1) > Math.Abs(OscilloscopeMouse.mouseVerticalPosition -  sumOfch2))
                        {
                            OscilloscopeMouse.ch1PositionMouseDrag = false;
                            OscilloscopeMouse.ch2PositionMouseDrag = true;
                        }
                    }
                    else
                    {
                        OscilloscopeMouse.ch1PositionMouseDrag = false;
                        OscilloscopeMouse.ch2PositionMouseDrag = true;

                    }

                }
                // Clearing the flag stops this choice from being re-evaluated on later ticks until
                // something sets positioningIsjustBegun again.
                OscilloscopeMouse.positioningIsjustBegun = false;//initialize is over

            }

            // When ch1Order is false and both channels are on, the two trace arrays and their
            // colours are swapped. Channel 2's data is then drawn first and channel 1's data is
            // painted over it. The swap uses local references, so the SignalGenerator fields keep
            // their channels.
            int[] plot1 = SignalGenerator.ch1SignalToBePlotted;
            int[] plot2 = SignalGenerator.ch2SignalToBePlotted;
            if (!dataRecorder.ch1Order && Oscilloscope.ch1On && Oscilloscope.ch2On)
            {//switch ch1 and ch2
                plot1 = SignalGenerator.ch2SignalToBePlotted;
                plot2 = SignalGenerator.ch1SignalToBePlotted;
                redColor = Oscilloscope.ch2C.R; greenColor = Oscilloscope.ch2C.G; blueColor = Oscilloscope.ch2C.B;
                redColor2 = Oscilloscope.ch1C.R; greenColor2 = Oscilloscope.ch1C.G; blueColor2 = Oscilloscope.ch1C.B;

            }

            // Each loaded trace is painted before its live trace, so the live trace overwrites it
            // where they meet. Channel 1's loaded trace is white, and channel 2's, painted with
            // red and blue at full and green at zero, is magenta.
            if (Oscilloscope.ch1On)
            {
              if (dataRecorder.loadSignal && !signalIsloaded)
                {
                    makeThePixels(fullColor, fullColor, fullColor, ch1LoadedSig);
                }
                makeThePixels(redColor, greenColor, blueColor, plot1);
            }

            if (Oscilloscope.ch2On)
            {
               
                if (dataRecorder.loadSignal && !signalIsloaded)
                {
                    makeThePixels(fullColor, 0, fullColor, ch2LoadedSig);
                }

                makeThePixels(redColor2, greenColor2, blueColor2, plot2);
            }
          
            wb.WritePixels(rect, pixels, (int)img.Width * wb.Format.BitsPerPixel / 8, 0); //write the pixels to how ever many last 128 or 256 points.
            img.Source = wb;
        }
        /// <summary>
        /// Removes all eight live trace families from plotterGrid. The loaded-signal lines are left
        /// alone; those are removed by their own methods.
        /// </summary>
        void removeAllLines()
        {
            for (int ii = 0; ii < SignalGenerator.numData; ii++)
            {
                plotterGrid.Children.Remove(ch1NormalLine[ii]);
                plotterGrid.Children.Remove(ch1MaxLine[ii]);
                plotterGrid.Children.Remove(ch1MinLine[ii]);
                plotterGrid.Children.Remove(ch1AverageLine[ii]);
                plotterGrid.Children.Remove(ch2NormalLine[ii]);
                plotterGrid.Children.Remove(ch2MaxLine[ii]);
                plotterGrid.Children.Remove(ch2MinLine[ii]);
                plotterGrid.Children.Remove(ch2AverageLine[ii]);
            }
        }
        /// <summary>
        /// Incrementally draws the enabled traces as Line segments, from lastPoint up to the
        /// captured column. Disabled traces, and every trace of a channel that is off, are removed
        /// on each tick. At the end it records where the next tick should resume.
        /// </summary>
        void doLinePlottting()
        {
            // After a settings change it clears all lines, restarts both the local and the
            // generator counters at 0, and returns without drawing. The next tick then starts a
            // fresh sweep from column 0.
            if (dataRecorder.settingIsChanged)
            {
                removeAllLines();
                dataRecorder.settingIsChanged = false;
                lastPoint = 0; SignalGenerator.dataCollectorPointCounter = 0;              
                return;
            }
            if (imgNotRemoved)
            {
                mainGrid.Children.Remove(img);
                imgNotRemoved = false;
            }

            linesNotRemoved = true;
            // The loaded signal is drawn as static lines only once. signalIsloaded then blocks
            // redrawing until something clears it.
            if (!signalIsloaded)
            {
                if (dataRecorder.loadSignal)
                {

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
                    signalIsloaded = true;
                }
            }
            
            // Same nearest-trace drag selection as in doBitmapPlotting, using the current contents
            // of the shared plot arrays.
            if (!(OscilloscopeMouse.offsetBeingChangedBymovingZeroArrow ) && OscilloscopeMouse.positioningIsjustBegun)
                //when the ch1 and ch2 offset is not changed by the pink arrows or mouse dragging yet.
                //ie when positioning is just begun. then judge the mouse position. pink arrows or  mouse dragging
            {
                OscilloscopeMouse.ch1PositionMouseDrag = true;
                OscilloscopeMouse.ch2PositionMouseDrag = false;




                
                if (Oscilloscope.ch2On)
                {
                    if (Oscilloscope.ch1On)
                    {
                        int half = 3;
                        int sumOfch1 = 0, sumOfch2 = 0;
                        for (int j = 0; j < half; j++)
                        {
                            int x = j + OscilloscopeMouse.mouseHorizontalPosition;
                            if (x > 511) break;
                            sumOfch1 = sumOfch1 + SignalGenerator.ch1SignalToBePlotted[x];
                            sumOfch2 = sumOfch2 + SignalGenerator.ch2SignalToBePlotted[x];
                        }

                        sumOfch1 = (int)SignalGenerator.numData - sumOfch1 / half;
                        sumOfch2 = (int)SignalGenerator.numData - sumOfch2 / half;

                        if (Math.Abs(OscilloscopeMouse.mouseVerticalPosition - sumOfch1) > Math.Abs(OscilloscopeMouse.mouseVerticalPosition - sumOfch2))
                        {
                            OscilloscopeMouse.ch1PositionMouseDrag = false;
                            OscilloscopeMouse.ch2PositionMouseDrag = true;
                        }

                    }
                    else
                    {
                        OscilloscopeMouse.ch1PositionMouseDrag = false;
                        OscilloscopeMouse.ch2PositionMouseDrag = true;

                    }

                }
                OscilloscopeMouse.positioningIsjustBegun = false;//initialize is over
                

            }
            
            // Segments added later lie above earlier ones in plotterGrid. With both channels on,
            // ch1Order true adds channel 2's segments after channel 1's, and false reverses the
            // order.
            if (Oscilloscope.ch1On && Oscilloscope.ch2On)
            {
                if (dataRecorder.ch1Order)
                {


                    if (dataRecorder.ch1NormalBool)
                    {
                        plotCh1Normal();
                    }
                    else removeCh1NormalLines();
                    if (dataRecorder.ch1MaxBool)
                    {
                        plotCh1Max();

                    }
                    else removeCh1MaxLines();
                    if (dataRecorder.ch1MinBool)
                    {
                        plotCh1Min();
                    }
                    else removeCh1MinLines();
                    if (dataRecorder.ch1AverageBool)
                    {
                        plotCh1Average();
                    }
                    else removeCh1AverageLines();
                    if (dataRecorder.ch2NormalBool)
                    {
                        plotch2Normal();
                    }
                    else removeCh2NormalLines();
                    if (dataRecorder.ch2MaxBool)
                    {
                        plotch2Max();


                    }
                    else removeCh2MaxLines();
                    if (dataRecorder.ch2MinBool)
                    {
                        plotch2Min();
                    }
                    else removeCh2MinLines();
                    if (dataRecorder.ch2AverageBool)
                    {
                        plotch2Average();
                    }
                    else removeCh2AverageLines();

                }
                else
                {
                    if (dataRecorder.ch2NormalBool)
                    {
                        plotch2Normal();
                    }
                    else removeCh2NormalLines();
                    if (dataRecorder.ch2MaxBool)
                    {
                        plotch2Max();


                    }
                    else removeCh2MaxLines();
                    if (dataRecorder.ch2MinBool)
                    {
                        plotch2Min();
                    }
                    else removeCh2MinLines();
                    if (dataRecorder.ch2AverageBool)
                    {
                        plotch2Average();
                    }
                    else removeCh2AverageLines();

                    if (dataRecorder.ch1NormalBool)
                    {
                        plotCh1Normal();
                    }
                    else removeCh1NormalLines();
                    if (dataRecorder.ch1MaxBool)
                    {
                        plotCh1Max();

                    }
                    else removeCh1MaxLines();
                    if (dataRecorder.ch1MinBool)
                    {
                        plotCh1Min();
                    }
                    else removeCh1MinLines();
                    if (dataRecorder.ch1AverageBool)
                    {
                        plotCh1Average();
                    }
                    else removeCh1AverageLines();

                    
                }
            }
            else
            {
                // Only one channel is on, so each channel is handled on its own, and an off
                // channel has all four of its traces removed.
                if (Oscilloscope.ch1On)
                {
                    if (dataRecorder.ch1NormalBool)
                    {
                        plotCh1Normal();
                    }
                    else removeCh1NormalLines();
                    if (dataRecorder.ch1MaxBool)
                    {
                        plotCh1Max();

                    }
                    else removeCh1MaxLines();
                    if (dataRecorder.ch1MinBool)
                    {
                        plotCh1Min();
                    }
                    else removeCh1MinLines();
                    if (dataRecorder.ch1AverageBool)
                    {
                        plotCh1Average();
                    }
                    else removeCh1AverageLines();
                }
                else
                {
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
                    else removeCh2NormalLines();
                    if (dataRecorder.ch2MaxBool)
                    {
                        plotch2Max();


                    }
                    else removeCh2MaxLines();
                    if (dataRecorder.ch2MinBool)
                    {
                        plotch2Min();
                    }
                    else removeCh2MinLines();
                    if (dataRecorder.ch2AverageBool)
                    {
                        plotch2Average();
                    }
                    else removeCh2AverageLines();
                }
                else
                {
                    removeCh2NormalLines();
                    removeCh2MaxLines();
                    removeCh2MinLines();
                    removeCh2AverageLines();
                }

            }

            // Software timing resumes the next tick at the captured column. Hardware timing resets
            // lastPoint to 0, so every tick redraws from column 0.
            if (SignalGenerator.hardwareBasedTiming)
            {
                lastPoint = 0;
            }
            else
            {
                lastPoint = catchSignalGeneratorPointCounterImmediately;

            }



        }
        /// <summary>
        /// Draws the loaded channel 1 data as white two-pixel Line segments, one per loaded sample
        /// up to the screen width, using the same row mapping as live data.
        /// </summary>
        void plotCh1loadedSignal()
        {
            int[] ch1LoadedSig = new int[SignalGenerator.numData];
            for (int ii = 0; ii < SignalGenerator.numData; ii++)
            {
              
                if (ii >= dataRecorder.ch1SignalThatIsbeingLoaded.Length)
                {
                    break;
                }
               
                ch1LoadedSig[ii] = SignalGenerator.numData - 2 * dataRecorder.ch1SignalThatIsbeingLoaded[ii];
            }
            ch1Loaded_pOld.X = 0;
            // The first segment starts at column 0's own value, so it has zero length instead of
            // joining from an earlier point.
            ch1Loaded_pOld.Y = ch1LoadedSig[0];

            for (int ii = 0; ii < SignalGenerator.numData; ii++)
            {
                if (ii >= dataRecorder.ch1SignalThatIsbeingLoaded.Length)
                    {
                    break;
                }
                ch1LoadedLine[ii] = new Line();

                ch1LoadedLine[ii].Stroke = Brushes.White;
                ch1LoadedLine[ii].StrokeThickness = 2;
                ch1LoadedLine[ii].X1 = ch1Loaded_pOld.X;
                ch1LoadedLine[ii].Y1 = ch1Loaded_pOld.Y;
                ch1LoadedLine[ii].X2 = ii;
                ch1LoadedLine[ii].Y2 = ch1LoadedSig[ii];

                ch1Loaded_pOld.X = ch1LoadedLine[ii].X2;
                ch1Loaded_pOld.Y = ch1LoadedLine[ii].Y2;
                // X1 is the previous column and X2 is ii here, so the span is always 0 or 1 and
                // every segment passes this check.
                if (Math.Abs(ch1LoadedLine[ii].X2 - ch1LoadedLine[ii].X1) < 10)
                {
                    plotterGrid.Children.Add(ch1LoadedLine[ii]);
                }
            }
        }
        /// <summary>
        /// Same as plotCh1loadedSignal for channel 2, in purple.
        /// </summary>
        void plotCh2loadedSignal()
        {
            int[] ch2LoadedSig = new int[SignalGenerator.numData];
            for (int ii = 0; ii < SignalGenerator.numData; ii++)
            {
                if (ii >= dataRecorder.ch2SignalThatIsbeingLoaded.Length)
                {
                    break;
                }

                ch2LoadedSig[ii] = SignalGenerator.numData - 2 * dataRecorder.ch2SignalThatIsbeingLoaded[ii];
            }
            ch2Loaded_pOld.X = 0;
            ch2Loaded_pOld.Y = ch2LoadedSig[0];

            for (int ii = 0; ii < SignalGenerator.numData; ii++)
            {
                if (ii >= dataRecorder.ch2SignalThatIsbeingLoaded.Length)
                {
                    break;
                }
                ch2LoadedLine[ii] = new Line();

                ch2LoadedLine[ii].Stroke = Brushes.Purple;
                ch2LoadedLine[ii].StrokeThickness = 2;
                ch2LoadedLine[ii].X1 = ch2Loaded_pOld.X;
                ch2LoadedLine[ii].Y1 = ch2Loaded_pOld.Y;
                ch2LoadedLine[ii].X2 = ii;
                ch2LoadedLine[ii].Y2 = ch2LoadedSig[ii];

                ch2Loaded_pOld.X = ch2LoadedLine[ii].X2;
                ch2Loaded_pOld.Y = ch2LoadedLine[ii].Y2;
                if (Math.Abs(ch2LoadedLine[ii].X2 - ch2LoadedLine[ii].X1) < 10)
                {
                    plotterGrid.Children.Add(ch2LoadedLine[ii]);
                }
            }

        }
        /// <summary>
        /// Erases the old channel 1 trace a little ahead of the sweep, then adds one Line per
        /// column from lastPoint up to the captured column. Each segment joins the previous end
        /// point, with the drag shift added and Y clamped at 0.
        /// </summary>
        void plotCh1Normal()
        {
            // In DC mode the array is filled with the DC position minus the drag shift, because
            // the draw loop adds the shift back. The line then sits exactly at ch1DCPosition.
            if (Oscilloscope.acDcIndexCh1 == 1)
            {
                for (int i = 0; i < SignalGenerator.numData; i++)
                {
                    SignalGenerator.ch1SignalToBePlotted[i] = OscilloscopeMouse.ch1DCPosition - OscilloscopeMouse.ch1MouseShift;

                }
            }
            //remove ch1 previous plot
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap; i++)//remove previous plot
            {
                // Removal runs sweepGap columns past the captured column and wraps with modulo.
                // For example, with numData 512, lastPoint 500, captured column 505 and sweepGap
                // 20, it clears columns 500 to 511 and 0 to 12.
                plotterGrid.Children.Remove(ch1NormalLine[i % SignalGenerator.numData]);
            }
            //draw ch1
            if (lastPoint == 0)
            {
                // At the start of a sweep the previous end point is replaced by column 0's own
                // value. The first segment then does not stretch from the last sweep's end.
                ch1Normal_pOld.X = 0;
                ch1Normal_pOld.Y = SignalGenerator.ch1SignalToBePlotted[0] + OscilloscopeMouse.ch1MouseShift;//position advance/delay
            }
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately; i++)
            {
                plotterGrid.Children.Remove(ch1NormalLine[i]);
                ch1NormalLine[i] = new Line();

                ch1NormalLine[i].Stroke = dataRecorder.ch1NormalSignalColor;
                ch1NormalLine[i].StrokeThickness = 2;
                ch1NormalLine[i].X1 = ch1Normal_pOld.X;
                ch1NormalLine[i].Y1 = ch1Normal_pOld.Y;
                ch1NormalLine[i].X2 = i;
                ch1NormalLine[i].Y2 = SignalGenerator.ch1SignalToBePlotted[i]+OscilloscopeMouse.ch1MouseShift;//position advance/delay

                // Rows above the top edge are clamped to 0. There is no clamp at the bottom.
                if (ch1NormalLine[i].Y2 < 0) ch1NormalLine[i].Y2 = 0;
                ch1Normal_pOld.X = ch1NormalLine[i].X2;
                ch1Normal_pOld.Y = ch1NormalLine[i].Y2;
                // A segment spanning 10 or more columns is not added. This happens after the trace
                // was off: the remove method updates only Y, so the old X can be far away. For
                // example, a stored X of 50 and i = 300 skip that one segment.
                if (Math.Abs(ch1NormalLine[i].X2 - ch1NormalLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch1NormalLine[i]);
                }
            }
        }
        /// <summary>
        /// Same scheme as plotCh1Normal for channel 1's maximum trace in white. The draw loop is
        /// also bounded by numData.
        /// </summary>
        void plotCh1Max()
        {
            if (Oscilloscope.acDcIndexCh1 == 1)
            {
                for (int i = 0; i < SignalGenerator.numData; i++)
                {
                    SignalGenerator.ch1MaxSignalToBePlotted[i] = OscilloscopeMouse.ch1DCPosition- OscilloscopeMouse.ch1MouseShift;
                  
                }
            }
            
            //remove ch1 previous plot
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap; i++)//remove previous plot
            {
                plotterGrid.Children.Remove(ch1MaxLine[i % SignalGenerator.numData]);
            }
            //draw ch1
            if (lastPoint == 0)
            {
                ch1Max_pOld.X = 0;
                ch1Max_pOld.Y = SignalGenerator.ch1MaxSignalToBePlotted[0] + OscilloscopeMouse.ch1MouseShift;//position advance/delay
            }
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately && i<SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch1MaxLine[i]);
                ch1MaxLine[i] = new Line();

                ch1MaxLine[i].Stroke = Brushes.White;
                ch1MaxLine[i].StrokeThickness = 2;
                ch1MaxLine[i].X1 = ch1Max_pOld.X;
                ch1MaxLine[i].Y1 = ch1Max_pOld.Y;
                ch1MaxLine[i].X2 = i;
                ch1MaxLine[i].Y2 = SignalGenerator.ch1MaxSignalToBePlotted[i]+OscilloscopeMouse.ch1MouseShift;//position advance/delay

                if (ch1MaxLine[i].Y2 < 0) ch1MaxLine[i].Y2 = 0;
                ch1Max_pOld.X = ch1MaxLine[i].X2;
                ch1Max_pOld.Y = ch1MaxLine[i].Y2;
                if (Math.Abs(ch1MaxLine[i].X2 - ch1MaxLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch1MaxLine[i]);
                }
            }
        }
        /// <summary>
        /// Same scheme as plotCh1Normal for channel 1's minimum trace, in orange.
        /// </summary>
        void plotCh1Min()
        {
            if (Oscilloscope.acDcIndexCh1 == 1)
            {
                for (int i = 0; i < SignalGenerator.numData; i++)
                {
                    SignalGenerator.ch1MinSignalToBePlotted[i] = OscilloscopeMouse.ch1DCPosition - OscilloscopeMouse.ch1MouseShift;

                }
            }
           
            //remove ch1 previous plot
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap; i++)//remove previous plot
            {
                plotterGrid.Children.Remove(ch1MinLine[i % SignalGenerator.numData]);
            }
            //draw ch1
            if (lastPoint == 0)
            {
                ch1Min_pOld.X = 0;
                ch1Min_pOld.Y = SignalGenerator.ch1MinSignalToBePlotted[0] + OscilloscopeMouse.ch1MouseShift;//position advance/delay
            }
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately; i++)
            {
                plotterGrid.Children.Remove(ch1MinLine[i]);
                ch1MinLine[i] = new Line();

                ch1MinLine[i].Stroke = Brushes.Orange;
                ch1MinLine[i].StrokeThickness = 2;
                ch1MinLine[i].X1 = ch1Min_pOld.X;
                ch1MinLine[i].Y1 = ch1Min_pOld.Y;
                ch1MinLine[i].X2 = i;
                ch1MinLine[i].Y2 = SignalGenerator.ch1MinSignalToBePlotted[i]+OscilloscopeMouse.ch1MouseShift;//position advance/delay

                if (ch1MinLine[i].Y2 < 0) ch1MinLine[i].Y2 = 0;
                ch1Min_pOld.X = ch1MinLine[i].X2;
                ch1Min_pOld.Y = ch1MinLine[i].Y2;
                if (Math.Abs(ch1MinLine[i].X2 - ch1MinLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch1MinLine[i]);
                }
            }
        }
        /// <summary>
        /// Same scheme as plotCh1Normal for channel 1's average trace, in salmon.
        /// </summary>
        void plotCh1Average()
        {
            if (Oscilloscope.acDcIndexCh1 == 1)
            {
                for (int i = 0; i < SignalGenerator.numData; i++)
                {
                    SignalGenerator.ch1AverageSignalToBePlotted[i] = OscilloscopeMouse.ch1DCPosition - OscilloscopeMouse.ch1MouseShift;

                }
            }
          
            //remove ch1 previous plot
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap; i++)//remove previous plot
            {
                plotterGrid.Children.Remove(ch1AverageLine[i % SignalGenerator.numData]);
            }
            //draw ch1
            if (lastPoint == 0)
            {
                ch1Average_pOld.X = 0;
                ch1Average_pOld.Y = SignalGenerator.ch1AverageSignalToBePlotted[0] + OscilloscopeMouse.ch1MouseShift;//position advance/delay
            }
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately; i++)
            {
                plotterGrid.Children.Remove(ch1AverageLine[i]);
                ch1AverageLine[i] = new Line();

                ch1AverageLine[i].Stroke = Brushes.Salmon;
                ch1AverageLine[i].StrokeThickness = 2;
                ch1AverageLine[i].X1 = ch1Average_pOld.X;
                ch1AverageLine[i].Y1 = ch1Average_pOld.Y;
                ch1AverageLine[i].X2 = i;
                ch1AverageLine[i].Y2 = SignalGenerator.ch1AverageSignalToBePlotted[i]+OscilloscopeMouse.ch1MouseShift;//position advance/delay

                if (ch1AverageLine[i].Y2 < 0) ch1AverageLine[i].Y2 = 0;
                ch1Average_pOld.X = ch1AverageLine[i].X2;
                ch1Average_pOld.Y = ch1AverageLine[i].Y2;
                if (Math.Abs(ch1AverageLine[i].X2 - ch1AverageLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch1AverageLine[i]);
                }
            }
        }
        /// <summary>
        /// Same scheme as plotCh1Normal for channel 2's normal trace. It uses channel 2's DC
        /// position and drag shift and the recorder's channel 2 colour.
        /// </summary>
        void plotch2Normal()
        {
            if (Oscilloscope.acDcIndexCh2 == 1)
            {
                for (int i = 0; i < SignalGenerator.numData; i++)
                {
                    SignalGenerator.ch2SignalToBePlotted[i] = OscilloscopeMouse.ch2DCPosition-OscilloscopeMouse.ch2MouseShift;
                   
                }
            }
      
            //remove ch2 previous plot
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap; i++)//remove previous plot
            {
                plotterGrid.Children.Remove(ch2NormalLine[i % SignalGenerator.numData]);
            }
            //draw ch2
            if (lastPoint == 0)
            {
                ch2Normal_pOld.X = 0;
                ch2Normal_pOld.Y = SignalGenerator.ch2SignalToBePlotted[0] + OscilloscopeMouse.ch2MouseShift;//position advance/delay
            }
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately; i++)
            {
                plotterGrid.Children.Remove(ch2NormalLine[i]);
                ch2NormalLine[i] = new Line();

                ch2NormalLine[i].Stroke = dataRecorder.ch2NormalSignalColor;
                ch2NormalLine[i].StrokeThickness = 2;
                ch2NormalLine[i].X1 = ch2Normal_pOld.X;
                ch2NormalLine[i].Y1 = ch2Normal_pOld.Y;
                ch2NormalLine[i].X2 = i;
                ch2NormalLine[i].Y2 = SignalGenerator.ch2SignalToBePlotted[i]+OscilloscopeMouse.ch2MouseShift;//position advance/delay

                if (ch2NormalLine[i].Y2 < 0) ch2NormalLine[i].Y2 = 0;
                ch2Normal_pOld.X = ch2NormalLine[i].X2;
                ch2Normal_pOld.Y = ch2NormalLine[i].Y2;
                if (Math.Abs(ch2NormalLine[i].X2 - ch2NormalLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch2NormalLine[i]);
                }
            }
        }
        /// <summary>
        /// Same scheme as plotCh1Normal for channel 2's maximum trace, in lawn green.
        /// </summary>
        void plotch2Max()
        {
            if (Oscilloscope.acDcIndexCh2 == 1)
            {
                for (int i = 0; i < SignalGenerator.numData; i++)
                {
                    SignalGenerator.ch2MaxSignalToBePlotted[i] = OscilloscopeMouse.ch2DCPosition-OscilloscopeMouse.ch2MouseShift;

                }
            }
            //remove ch2 previous plot
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap; i++)//remove previous plot
            {
                plotterGrid.Children.Remove(ch2MaxLine[i % SignalGenerator.numData]);
            }
            //draw ch2
            if (lastPoint == 0)
            {
                ch2Max_pOld.X = 0;
                ch2Max_pOld.Y = SignalGenerator.ch2MaxSignalToBePlotted[0] + OscilloscopeMouse.ch2MouseShift;//position advance/delay
            }
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately; i++)
            {
                plotterGrid.Children.Remove(ch2MaxLine[i]);
                ch2MaxLine[i] = new Line();

                ch2MaxLine[i].Stroke = Brushes.LawnGreen;
                ch2MaxLine[i].StrokeThickness = 2;
                ch2MaxLine[i].X1 = ch2Max_pOld.X;
                ch2MaxLine[i].Y1 = ch2Max_pOld.Y;
                ch2MaxLine[i].X2 = i;
                ch2MaxLine[i].Y2 = SignalGenerator.ch2MaxSignalToBePlotted[i]+OscilloscopeMouse.ch2MouseShift;//position advance/delay

                if (ch2MaxLine[i].Y2 < 0) ch2MaxLine[i].Y2 = 0;
                ch2Max_pOld.X = ch2MaxLine[i].X2;
                ch2Max_pOld.Y = ch2MaxLine[i].Y2;
                if (Math.Abs(ch2MaxLine[i].X2 - ch2MaxLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch2MaxLine[i]);
                }
            }
        }
        /// <summary>
        /// Same scheme as plotCh1Normal for channel 2's minimum trace, in medium violet red.
        /// </summary>
        void plotch2Min()
        {
            if (Oscilloscope.acDcIndexCh2 == 1)
            {
                for (int i = 0; i < SignalGenerator.numData; i++)
                {
                    SignalGenerator.ch2MinSignalToBePlotted[i] = OscilloscopeMouse.ch2DCPosition-OscilloscopeMouse.ch2MouseShift;

                }
            }
            //remove ch2 previous plot
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap; i++)//remove previous plot
            {
                plotterGrid.Children.Remove(ch2MinLine[i % SignalGenerator.numData]);
            }
            //draw ch2
            if (lastPoint == 0)
            {
                ch2Min_pOld.X = 0;
                ch2Min_pOld.Y = SignalGenerator.ch2MinSignalToBePlotted[0] + OscilloscopeMouse.ch2MouseShift;//position advance/delay
            }
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately; i++)
            {
                plotterGrid.Children.Remove(ch2MinLine[i]);
                ch2MinLine[i] = new Line();

                ch2MinLine[i].Stroke = Brushes.MediumVioletRed;
                ch2MinLine[i].StrokeThickness = 2;
                ch2MinLine[i].X1 = ch2Min_pOld.X;
                ch2MinLine[i].Y1 = ch2Min_pOld.Y;
                ch2MinLine[i].X2 = i;
                ch2MinLine[i].Y2 = SignalGenerator.ch2MinSignalToBePlotted[i]+OscilloscopeMouse.ch2MouseShift;//position advance/delay

                if (ch2MinLine[i].Y2 < 0) ch2MinLine[i].Y2 = 0;
                ch2Min_pOld.X = ch2MinLine[i].X2;
                ch2Min_pOld.Y = ch2MinLine[i].Y2;
                if (Math.Abs(ch2MinLine[i].X2 - ch2MinLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch2MinLine[i]);
                }
            }
        }
        /// <summary>
        /// Same scheme as plotCh1Normal for channel 2's average trace, in plum.
        /// </summary>
        void plotch2Average()
        {
            if (Oscilloscope.acDcIndexCh2 == 1)
            {
                for (int i = 0; i < SignalGenerator.numData; i++)
                {
                    SignalGenerator.ch2AverageSignalToBePlotted[i] = OscilloscopeMouse.ch2DCPosition - OscilloscopeMouse.ch2MouseShift;

                }
            }
            //remove ch2 previous plot
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately + dataRecorder.sweepGap; i++)//remove previous plot
            {
                plotterGrid.Children.Remove(ch2AverageLine[i % SignalGenerator.numData]);
            }
            //draw ch2
            if (lastPoint == 0)
            {
                ch2Average_pOld.X = 0;
                ch2Average_pOld.Y = SignalGenerator.ch2AverageSignalToBePlotted[0] + OscilloscopeMouse.ch2MouseShift;//position advance/delay
            }
            for (int i = lastPoint; i < catchSignalGeneratorPointCounterImmediately; i++)
            {
                plotterGrid.Children.Remove(ch2AverageLine[i]);
                ch2AverageLine[i] = new Line();

                ch2AverageLine[i].Stroke = Brushes.Plum;
                ch2AverageLine[i].StrokeThickness = 2;
                ch2AverageLine[i].X1 = ch2Average_pOld.X;
                ch2AverageLine[i].Y1 = ch2Average_pOld.Y;
                ch2AverageLine[i].X2 = i;
                ch2AverageLine[i].Y2 = SignalGenerator.ch2AverageSignalToBePlotted[i]+OscilloscopeMouse.ch2MouseShift;//position advance/delay

                if (ch2AverageLine[i].Y2 < 0) ch2AverageLine[i].Y2 = 0;
                ch2Average_pOld.X = ch2AverageLine[i].X2;
                ch2Average_pOld.Y = ch2AverageLine[i].Y2;
                if (Math.Abs(ch2AverageLine[i].X2 - ch2AverageLine[i].X1) < 10)
                {
                    plotterGrid.Children.Add(ch2AverageLine[i]);
                }
            }
        }
        /// <summary>
        /// Removes every channel 1 loaded-signal segment. update calls it on cancel and
        /// doLinePlottting calls it before redrawing the loaded signal.
        /// </summary>
        void removeCh1loadedLines()
        {
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch1LoadedLine[i]);

            }
        }
        void removeCh2loadedLines()
        {
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch2LoadedLine[i]);

            }
        }
        /// <summary>
        /// Before removing the lines, it moves the stored end point's Y to the value at lastPoint.
        /// When the trace is re-enabled, its first segment then starts at that height.
        /// </summary>
        void removeCh1NormalLines()
        {
            ch1Normal_pOld.Y = SignalGenerator.ch1SignalToBePlotted[lastPoint] + OscilloscopeMouse.ch1MouseShift;//position advance/delay
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch1NormalLine[i]);

            }
        }
        void removeCh1MaxLines()
        {
            ch1Max_pOld.Y = SignalGenerator.ch1MaxSignalToBePlotted[lastPoint] + OscilloscopeMouse.ch1MouseShift;//position advance/delay
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch1MaxLine[i]);
            }
        }
        void removeCh1MinLines()
        {
            ch1Min_pOld.Y = SignalGenerator.ch1MinSignalToBePlotted[lastPoint] + OscilloscopeMouse.ch1MouseShift;//position advance/delay
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch1MinLine[i]);
            }
        }
        void removeCh1AverageLines()
        {
            ch1Average_pOld.Y = SignalGenerator.ch1AverageSignalToBePlotted[lastPoint] + OscilloscopeMouse.ch1MouseShift;//position advance/delay
            for (int i = 0; i < SignalGenerator.numData; i++)
            {

                plotterGrid.Children.Remove(ch1AverageLine[i]);
            }
        }
        void removeCh2NormalLines()
        {
            ch2Normal_pOld.Y = SignalGenerator.ch2SignalToBePlotted[lastPoint] + OscilloscopeMouse.ch2MouseShift;//position advance/delay
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch2NormalLine[i]);
            }
        }
        void removeCh2MaxLines()
        {
            ch2Max_pOld.Y = SignalGenerator.ch2MaxSignalToBePlotted[lastPoint] + OscilloscopeMouse.ch2MouseShift;//position advance/delay
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch2MaxLine[i]);
            }
        }
        void removeCh2MinLines()
        {
            ch2Min_pOld.Y = SignalGenerator.ch2MinSignalToBePlotted[lastPoint] + OscilloscopeMouse.ch2MouseShift;//position advance/delay
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                plotterGrid.Children.Remove(ch2MinLine[i]);
            }
        }
        void removeCh2AverageLines()
        {
            ch2Average_pOld.Y = SignalGenerator.ch2AverageSignalToBePlotted[lastPoint] + OscilloscopeMouse.ch2MouseShift;//position advance/delay
            for (int i = 0; i < SignalGenerator.numData; i++)
            {

                plotterGrid.Children.Remove(ch2AverageLine[i]);
            }
        }
        /// <summary>
        /// Paints one trace into pixels. signal[x] is the pixel row for column x, and each pixel's
        /// byte offset is x * 4 + row * 4 * Width + pixelShift, in B, G, R, A order. Flat runs of
        /// equal rows are collected and drawn as a horizontal run when the row changes. After that,
        /// a vertical fill joins the previous row to the new one. An out-of-range row makes the
        /// array write throw, and update's catch ends that tick.
        /// </summary>
        void makeThePixels(int redColor, int greenColor, int blueColor, int[] signal)
        {
            int a = fullColor;
            int r = redColor;
            int g = greenColor;
            int bl = blueColor;
            int gPixels, h, difference = 0;
            int j = 0, wNew = 1, dH = 0, dH1 = 1;
            // Column 0 is painted on its own because the loop compares each column with the one
            // before it, starting at x = 1.
            int registerForPrevious = signal[0] * 4 * (int)img.Width + pixelShift;
            pixels[registerForPrevious] = (byte)bl;
            pixels[registerForPrevious + 1] = (byte)g;
            pixels[registerForPrevious + 2] = (byte)r;
            pixels[registerForPrevious + 3] = (byte)a;


            for (int x = 1; x < img.Width; x++)
            {

                // During a software-timed live sweep, columns past the captured column are written
                // with zero colour bytes and full alpha. Only the part already swept keeps the
                // channel's colour.
                if (!dataRecorder.sweepIsStopped && (x>catchSignalGeneratorPointCounterImmediately)&& !SignalGenerator.hardwareBasedTiming)
                {
                    r = 0; g = 0;bl = 0;
                }

              
                int wSign = 1;
                int registerForH = ((x) << 2) + signal[x] * 4 * (int)img.Width + pixelShift;
                dH = signal[x] - signal[x - 1];//especially when scroll down the previous one is too far away. positive val. when error happens
                // Forcing a change at the last column flushes any pending flat run, so a trace
                // that ends flat is still drawn.
                if (x == img.Width-1 && dH == 0) dH = 1;
                if (dH < 0)
                {
                    wSign = -1;
                }
                // wNew counts how many columns share the current row. For rows 50, 50, 50, 53 it
                // reaches 3 at x = 3, and the run starting at column 0 is then painted.
                if (dH == 0)
                {

                    wNew++;

                }
                else
                {
                    // The run is painted from its first column along that column's row, one pixel
                    // per step, using j as the run's start offset.
                    int registerForPrevious2 = ((x - wNew) << 2) + signal[x - wNew] * 4 * (int)img.Width + pixelShift;
                    j = registerForPrevious2;
                    difference = a / wNew;//if wNew== 2 =>difference =a/2
                    int i;
                    for (i = 0; i < wNew; i++)
                    {
                        pixels[registerForPrevious2] = (byte)bl;
                        pixels[registerForPrevious2 + 1] = (byte)g;
                        pixels[registerForPrevious2 + 2] = (byte)r;
                        pixels[registerForPrevious2 + 3] = (byte)a;

                        registerForPrevious2 = j + (i << 2);
                        gPixels = registerForPrevious2 + wSign * 4 * (int)img.Width;
                        // dH1 holds the sign of the previous vertical step. If it matches the
                        // current sign, the pixels one row above and below are also coloured, with
                        // only colour bytes written and alpha left as it is in the buffer.
                        // Otherwise only the pixel on the wSign side is coloured, alpha included.
                        if (dH1 == wSign)
                        {//wide because a+, pixels change a horizontal line. register =2 . r=2
                            //if there's dHa at ex.x=2 but we can not see a vertical color. it's because dHa+ and dHb+. if it's a+ and b- there's vertical line
                            pixels[gPixels] = (byte)bl;
                            pixels[gPixels + 1] = (byte)g;
                            pixels[gPixels + 2] = (byte)r;

                            gPixels = registerForPrevious2 - wSign * 4 * (int)img.Width;
                            pixels[gPixels] = (byte)bl;
                            pixels[gPixels + 1] = (byte)g;
                            pixels[gPixels + 2] = (byte)r;


                        }
                        else
                        {//high because a- a- or a+-.pixels change a verticla line. g= gcolor.
                            pixels[gPixels] = (byte)bl;
                            pixels[gPixels + 1] = (byte)g;
                            pixels[gPixels + 2] = (byte)r;
                            pixels[gPixels + 3] = (byte)a;
                        }
                        //default. highlight all pixels between previous pixels
                        registerForPrevious2 = j + (i << 2);
                    }
                    // The step's sign is kept for the next run's thickening test, and the run
                    // length restarts at 1.
                    dH1 = wSign;
                    wNew = 1;
                    // The vertical fill starts at the previous column's row, in column x - 1.
                    registerForPrevious2 = ((x - 1) << 2) + signal[x - 1] * 4 * (int)img.Width + pixelShift;
                    j = registerForPrevious2;
                    difference = a / (wSign * dH);//resolution.
                    int ii = 0, counter = 0;
                    // Each pass moves one row toward the new row. counter / dH stays 0 until
                    // counter reaches dH, and at that point the offset moves to column x and
                    // equals registerForH, which ends the loop. For rows 100 then 104, rows 100 to
                    // 103 of column x - 1 are painted, row 100 twice.
                    while (registerForPrevious2 * wSign < (registerForH * (wSign)))
                    {
                        h = registerForPrevious2;

                        pixels[h] = (byte)bl;
                        pixels[h + 1] = (byte)g;
                        pixels[h + 2] = (byte)r;
                        pixels[h + 3] = fullColor;
                        registerForPrevious2 = j + (counter / dH << 2) + (counter << 2) * (int)img.Width;

                        ii++;
                        counter += wSign;
                    }

                }




            }
        }
        /// <summary>
        /// Searches data from memorySize / 4 up to memorySize / 2 for a sample within the current
        /// tolerance of trigValue, or one whose neighbours straddle it. It makes up to three passes
        /// with tolerance 1, 2 and 3. It returns the first accepted index, 0 if none is found, or
        /// 100000 if an exception occurs, and clears isThereTigger in the last two cases.
        /// </summary>
        static int getTriggerIndex(byte[] data)
        {
            try
            {
                int triggerPoint = 0;
                int parameter = 1;
                SignalGenerator.isThereTigger = true;
                while (triggerPoint == 0)
                {
                    // For example, a memorySize of 40000 scans indices 10000 to 19999. x - 1 and x
                    // + 1 stay inside the array.
                    int half = SignalGenerator.memorySize / 4;
                    for (int x = half; x < SignalGenerator.memorySize / 2; x++)
                    {//from memory and quart point to half point with pretrigger range and the rest
                        if (Oscilloscope.risingTrig)
                        {
                            // A rising trigger is accepted only when verifyTriggerPoint finds the
                            // samples after the point summing no lower than those before it.
                            if (Math.Abs(data[x] - SignalGenerator.trigValue) < (parameter) || (data[x + 1] > SignalGenerator.trigValue && data[x - 1] < SignalGenerator.trigValue))
                            {
                                bool trigPointis = verifyTriggerPoint(data, x);
                                if (trigPointis)
                                {
                                    triggerPoint = x;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A falling trigger is accepted only when verifyTriggerPoint returns
                            // false, meaning the samples after the point sum lower than those
                            // before it.
                            if (Math.Abs(data[x] - SignalGenerator.trigValue) < (parameter) || (data[x + 1] < SignalGenerator.trigValue && data[x - 1] > SignalGenerator.trigValue))
                            {
                                bool trigPointis = verifyTriggerPoint(data, x);
                                if (!trigPointis)
                                {

                                    triggerPoint = x; break;
                                }
                            }
                        }
                    }
                    // The inner break leaves only the for loop. The while loop then ends because
                    // triggerPoint is non-zero, or after the pass with tolerance 3.
                    parameter++;
                    if (parameter > 3)
                    {
                        break;
                    }
                }
                if (triggerPoint == 0)
                {
                    SignalGenerator.isThereTigger = false;
                }
                return triggerPoint;
            }
            catch
            {
                SignalGenerator.isThereTigger = false;
                return 100000;
            }
        }
        /// <summary>
        /// Compares two sums of 20 decimated samples around triggerPoint and returns true when the
        /// later half sums at least as high as the earlier half. Indices outside data throw, which
        /// the caller's catch turns into 100000.
        /// </summary>
        static bool verifyTriggerPoint(byte[] data, int triggerPoint)
        {

            int size = 40;
            int half = (int)(size / 2);
            int[] checkPointIndex = new int[size];
            // Entry 0 is the trigger itself, not triggerPoint - 20 * decimation. With decimation 2
            // and trigger 1000, the first half covers 1000 and 962 to 998, and the second half
            // covers 1000 to 1038.
            checkPointIndex[0] = triggerPoint;
            int[] signalAround = new int[size];
            for (int i = 1; i < size; i++)
            {
                checkPointIndex[i] = triggerPoint + ((i - half) * dataRecorder.decimationFactor);
            }
            for (int i = 0; i < size; i++)
            {
                signalAround[i] = data[checkPointIndex[i]];
            }
            int sumBeforeTriggerPoint = 0;
            int sumAfterTriggerPoint = 0;
            for (int i = 0; i < size / 2; i++)
            {
                sumBeforeTriggerPoint = data[checkPointIndex[i]] + sumBeforeTriggerPoint;

            }
            for (int i = size / 2; i < size; i++)
            {
                sumAfterTriggerPoint = data[checkPointIndex[i]] + sumAfterTriggerPoint;

            }
            bool verify = true;


            if (sumAfterTriggerPoint < sumBeforeTriggerPoint)//in spite of rising edge triger. the falling point after the trigger is supported
            {
                verify = false;
            }
            return verify;


        }
    }  
}
