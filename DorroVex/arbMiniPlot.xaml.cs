/*
 * Draws a small preview of the arbitrary waveform in arbSignalPlot.newSignal and lets the user
 * drag an orange zoom rectangle over it. Each redraw first picks a minimum and a maximum sample
 * per pair of columns (getSignalTobePlotted), then paints a grid and an anti-aliased trace into a
 * WriteableBitmap (updateImage). The rectangle is built from Line elements on mouseGrid, placed
 * from arbSignalPlot's start/final times and top/bottom volts, and split into wrapped half-edges
 * when the window crosses the plot edge. Other code sets the static redraw flag and the handler on
 * timer.refresh does the redraw. Dragging writes the window back as fractions in t1, t2, v1 and v2
 * and raises miniIsOrderingZoom.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Win32;
using CyUSB;
using System.Windows.Input;
using System.Windows.Threading;


namespace DorroVex
{
    /// <summary>
    /// Interaction logic for arbMiniPlot.xaml
    /// </summary>
    public partial class arbMiniPlot : UserControl
    {
        /// <summary>
        /// Orange overlay lines: two verticals and two full horizontal edges, plus four half-edges
        /// that replace the horizontals while the window wraps. Each is created once and re-added
        /// to mouseGrid on every redraw.
        /// </summary>
        Line vertical1, vertical2, Horizontal1, Horizontal2;
        Line rollOverHorizLT, rollOverHorizLB, rollOverHorizRT, rollOverHorizRB;

        /// <summary>
        /// Set by a left press inside the plot and cleared on release or leave; pointer moves only
        /// reposition the rectangle while it is true.
        /// </summary>
        bool mouseDrag = false;
        /// <summary>
        /// True when the zoom window runs past one end of the data and is drawn as two pieces at
        /// opposite plot edges.
        /// </summary>
        bool rollOver = false;
        /// <summary>
        /// limit1 and limit2 are set in reset to width-2 and height-2 and cap the rectangle
        /// coordinates; fullColor is the highest channel and alpha value.
        /// </summary>
        int limit1, limit2, plotterWidth = 240, plotterHeight = 90, fullColor = 255;
        /// <summary>
        /// Added to the pointer position relative to the window root to get plot pixel coordinates,
        /// which the mouse handlers test against 0..plotterWidth and 0..plotterHeight.
        /// </summary>
        int mouseXErrorMargin = -12, mouseYErrorMargin = -498;

        /// <summary>
        /// Half the rectangle's width and height in pixels, taken before clamping, so a drag moves
        /// the rectangle without resizing it; vertSpan is negative while the window wraps.
        /// </summary>
        double horzSpan, vertSpan;
        /// <summary>
        /// Zoom bounds as fractions: left and right of arbDataSize, top and bottom of
        /// amplitudeResolution.
        /// </summary>
        double left, right, top, bottom;
        double phase;
        /// <summary>
        /// Rectangle edges in plot pixels; v and h hold the last pointer position in plot
        /// coordinates, which the button-down handler reuses for its hit test.
        /// </summary>
        double vert1X, vert2X, horz1Y, horz2Y, v, h;

        /// <summary>
        /// Zoom window handed to other code as fractions of plot width (t1, t2) and height (v1,
        /// v2), written during a drag or a wrapped-window click.
        /// </summary>
        public static double t1, t2, v1, v2;
        /// <summary>
        /// miniIsOrderingZoom stays true while a drag moves the rectangle; redraw is set elsewhere
        /// and cleared by update after one redraw.
        /// </summary>
        public static bool miniIsOrderingZoom = false, redraw = false;

        /// <summary>
        /// signalTobePlotted holds one bitmap row per column, kept within 1..plotterHeight-1 so the
        /// anti-aliasing rows above and below stay inside the bitmap.
        /// </summary>
        int[] signalTobePlotted;
        /// <summary>
        /// Sample index in arbSignalPlot.newSignal chosen for each column.
        /// </summary>
        int[] signalIndex;

        public arbMiniPlot()
        {
            InitializeComponent();

            rollOverHorizLT = new Line();
            rollOverHorizLB = new Line();
            rollOverHorizRT = new Line();
            rollOverHorizRB = new Line();
            vertical1 = new Line();
            vertical2 = new Line();
            Horizontal1 = new Line();
            Horizontal2 = new Line();

            signalIndex = new int[plotterWidth];
            signalTobePlotted = new int[plotterWidth];

            //eventlistner to update zoomlines
            timer.refresh += update;
            // The update handler stays attached to timer.refresh until the hosting window closes;
            // if the control has no window when it loads, no removal is hooked.
            this.Loaded += (sender, e) =>
            {

                //eventlistner remover
                Window parentWindow = Window.GetWindow(this);
                if (parentWindow != null)
                {

                    parentWindow.Closed += (sender2, e2) =>
                    {
                        timer.refresh -= update; ;

                    };
                }

            };
            // Draws once at construction with the rectangle at its zeroed coordinates until the
            // first refresh with redraw set.
            reset();


        }

        void reset()
        {
            InitializeComponent();
            // Upper clamps for rectangle coordinates in recalculateDimensions, pairing with its
            // lower clamp of 2.
            limit1 = plotterWidth - 2;
            limit2 = plotterHeight - 2;

            // Must run before updateImage, which reads signalTobePlotted.
            getSignalTobePlotted();

            addzoomLines();
            updateImage();
        }

      
        /// <summary>
        /// Rebuilds the bitmap each call: grid first, then the trace drawn as flat runs and
        /// vertical steps, with fading neighbour pixels whose alpha is only ever raised, so
        /// overlapping strokes keep the stronger value. Pixels are 4 bytes; the byte offset of (x,
        /// y) is x*4 + y*4*plotterWidth.
        /// </summary>
        void updateImage()
        {
            WriteableBitmap writeableBitmap = new WriteableBitmap((int)img.Width,
                                (int)img.Height, 96, 96, PixelFormats.Bgra32, null);
            Int32Rect rect = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);


            // Keeps the small bitmap's pixels sharp when the Image control scales it.
            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
            byte[] pixels = new byte[(int)img.Width * (int)img.Height * writeableBitmap.Format.BitsPerPixel / 4];

            int index, pixel, i = fullColor, alpha = 0, q, lastSign = 1, prev = 0, last = 0, yIndex = 0, R, G, B, u, w;
            alpha = fullColor;

            R = fullColor; G = fullColor; B = fullColor;
            // Grid alpha is half of fullColor, 127, so the grid sits dimmer than the trace.
            i = fullColor / 2;

            //create vertical gridline
            for (q = 0; q < plotterWidth; q++)
            {
                // Fills full-width rows at y = w*(plotterHeight/10), that is 9, 18 … 81.
                for (w = 1; w < 10; w++)
                {
                    index = (q << 2) + w * (plotterHeight / 10) * 4 * plotterWidth;
                    pixels[index + 0] = (byte)R;
                    pixels[index + 1] = (byte)G;
                    pixels[index + 2] = (byte)B;
                    pixels[index + 3] = (byte)i;
                }

            }
            //create horizontal gridline
            for (q = 0; q < plotterHeight; q++)
            {
                // Fills full-height columns at x = w*plotterWidth/10, that is 24, 48 … 216.
                for (w = 1; w < 10; w++)
                {
                    index = (w * plotterWidth / 10 << 2) + q * 4 * plotterWidth;
                    pixels[index + 0] = (byte)R;
                    pixels[index + 1] = (byte)G;
                    pixels[index + 2] = (byte)B;
                    pixels[index + 3] = (byte)i;
                }
            }

            //drawFirstPixel
            R = fullColor; G = fullColor; B = 0;
            alpha = fullColor;
            // Column 0 has no previous column, so its point is set directly.
            index = signalTobePlotted[0] * 4 * plotterWidth;
            pixels[index + 0] = (byte)R;
            pixels[index + 1] = (byte)G;
            pixels[index + 2] = (byte)B;
            pixels[index + 3] = (byte)alpha;

            //horizontalCount is the width of a plot in pixels, set to 1 initially
            int horizontalCount = 1;

            //main loop to draw
            for (q = 1; q < plotterWidth; q++)
            {
                int ySign = 1;
                index = (q << 2) + signalTobePlotted[q] * 4 * plotterWidth;
                // Row change from the previous column; rows grow downward, so a positive value
                // means the signal fell.
                yIndex = signalTobePlotted[q] - signalTobePlotted[q - 1];

                // Forcing a nonzero step sends the final column into the drawing branch, so a flat
                // run that reaches the right edge is still painted.
                if (q == plotterWidth - 1 && yIndex == 0) //artifact made by joining two signal periods
                {
                    yIndex = 1;
                }

                if (yIndex < 0)
                {
                    ySign = -1;
                }

                if (yIndex == 0)
                {
                    // Flat columns are only counted; the run is painted in one go when the row
                    // next changes.
                    horizontalCount++;
                }
                else
                {

                    //output bar
                    prev = (q - horizontalCount << 2) + signalTobePlotted[q - horizontalCount] * 4 * plotterWidth;
                    last = prev;
                    // Paints the pending flat run from its first column. Edge pixels one row on
                    // each side fade in steps of alpha/horizontalCount: with a run of 3, the side
                    // the next step moves toward gets 0, 85, 170 and the other side 255, 170, 85.
                    u = alpha / horizontalCount;
                    for (w = 0; w < horizontalCount; w++)
                    {

                        R = fullColor;
                        G = fullColor;
                        B = 0;
                        pixels[prev + 0] = (byte)R;
                        pixels[prev + 1] = (byte)G;
                        pixels[prev + 2] = (byte)B;
                        pixels[prev + 3] = (byte)alpha;

                        //pixel to left
                        prev = last + (w << 2);

                        //left gradient-onedge
                        pixel = prev + ySign * 4 * plotterWidth;
                        // Gradient edges only when this step keeps the direction of the previous
                        // one; on a reversal the pixel on the new side is set fully opaque
                        // instead.
                        if (ySign == lastSign)
                        {
                            pixels[pixel + 0] = (byte)R;
                            pixels[pixel + 1] = (byte)G;
                            pixels[pixel + 2] = (byte)B;
                            i = (byte)(w * u);
                            if (pixels[pixel + 3] < i) 
                            {
                                pixels[pixel + 3] = (byte)i;
                            }

                            pixel = prev - ySign * 4 * plotterWidth;
                            pixels[pixel + 0] = (byte)R;
                            pixels[pixel + 1] = (byte)G;
                            pixels[pixel + 2] = (byte)B;
                            i = (byte)(alpha - i);
                            if (pixels[pixel + 3] < i)
                            {
                                pixels[pixel + 3] = (byte)i;
                            }
                        }
                        else
                        {
                            pixels[pixel + 0] = (byte)R;
                            pixels[pixel + 1] = (byte)G;
                            pixels[pixel + 2] = (byte)B;
                            pixels[pixel + 3] = (byte)alpha;
                        }
                        prev = last + (w << 2);

                    }
                    // Remembered so the next flat run can tell whether the trace keeps its
                    // direction.
                    lastSign = ySign;
                    horizontalCount = 1;

                    //output sloped part
                    prev = (q - 1 << 2) + signalTobePlotted[q - 1] * 4 * plotterWidth;
                    last = prev;
                    // u is alpha divided by the absolute row change (ySign*yIndex is always
                    // positive).
                    u = alpha / (ySign * yIndex);
                    int yOffest;
                    int k;
                    // Walks row by row from the previous column's point toward the current one.
                    // yOffest/yIndex stays 0 until yOffest equals yIndex, so the step is drawn in
                    // column q-1 and the walk ends on the current point, which is drawn later as
                    // part of a run. Example: rows 40 to 44 draw rows 40..43, right-neighbour
                    // alpha 0, 63, 126, 189, left 255, 192, 129, 66.
                    for (k = 0, yOffest = 0; last * ySign < index * ySign; k++, yOffest += ySign)
                    {
                        pixel = last;

                        //actual slope
                        pixels[pixel + 0] = (byte)R;
                        pixels[pixel + 1] = (byte)G;
                        pixels[pixel + 2] = (byte)B;
                        pixels[pixel + 3] = (byte)(fullColor);

                        //pixel to the right of slope
                        i = (byte)(k * u);
                        pixel = last + 4;
                        pixels[pixel + 0] = (byte)R;
                        pixels[pixel + 1] = (byte)G;
                        pixels[pixel + 2] = (byte)B;
                        if (pixels[pixel + 3] < i)
                        {
                            pixels[pixel + 3] = (byte)i;
                        }

                        //pixel to left of slope
                        if (q > 1)
                        {
                            pixel = last - 4;
                            pixels[pixel + 0] = (byte)R;
                            pixels[pixel + 1] = (byte)G;
                            pixels[pixel + 2] = (byte)B;
                        }
                        // When q is 1 the left neighbour is skipped so nothing is written left of
                        // column 0; pixel then still refers to the right neighbour, which keeps
                        // the larger of the two ramps.
                        i = (byte)(alpha - i);
                        if (pixels[pixel + 3] < i)
                        {
                            pixels[pixel + 3] = (byte)i;
                        }

                        //next pixel
                        last = prev + (yOffest / yIndex << 2) + (yOffest) * 4 * plotterWidth;
                    }
                }


            }
            //draw all
            writeableBitmap.WritePixels(rect, pixels, 4 * plotterWidth, 0);
            // A new bitmap is assigned on each call rather than updating the previous one.
            img.Source = writeableBitmap;
        }


        /// <summary>
        /// Reduces the data to one point per column: the data is split into plotterWidth/2 buckets
        /// of r samples, and each bucket gives two columns, its minimum and maximum, in the order
        /// they occur. Example: arbDataSize 4800 gives r = 40, and bucket 1 covers samples 0..39
        /// for columns 1 and 2.
        /// </summary>
        void getSignalTobePlotted()
        {

            int j, w;
            double u = (double)arbSignalPlot.amplitudeResolution;
            // Scale from sample value to pixel rows; with amplitudeResolution 4096, k = 90/4096.
            double k = 1.0 * plotterHeight / u;
            double r = 2.0 * arbSignalPlot.arbDataSize / plotterWidth;

            
            // Column 0 always shows sample 0; the buckets fill columns 1 to plotterWidth-1.
            signalIndex[0] = 0;

            for (j = 1; j < 1 + plotterWidth / 2; j++)
            {
                int highest = 0, lowest = 0;
                int hh = 0, ll = arbSignalPlot.amplitudeResolution;

                for (w = (int)((j - 1) * r); w < j * r; w++)
                {
                    // Clamps the shared newSignal array in place to 1..amplitudeResolution-1, so
                    // other users of it see the clamped values too.
                    if (arbSignalPlot.newSignal[w] < 1)
                    {
                        arbSignalPlot.newSignal[w] = 1;
                    }
                    if (arbSignalPlot.newSignal[w] > (arbSignalPlot.amplitudeResolution) - 1)
                    {
                        arbSignalPlot.newSignal[w] = (arbSignalPlot.amplitudeResolution) - 1;
                    }
                    // The >= and <= comparisons keep the last sample among equal extremes; since
                    // values are clamped above 0 and below amplitudeResolution, any bucket with at
                    // least one sample sets both.
                    if (arbSignalPlot.newSignal[w] >= hh)
                    {
                        hh = arbSignalPlot.newSignal[w];
                        highest = w;
                    }
                    if (arbSignalPlot.newSignal[w] <= ll)
                    {
                        ll = arbSignalPlot.newSignal[w];
                        lowest = w;
                    }
                }
                // Writes the earlier sample first so the two columns keep time order.
                if (lowest <= highest)
                {
                    signalIndex[2 * j - 1] = lowest;
                    // The last bucket has only column plotterWidth-1 left, so just its first
                    // extreme is kept.
                    if (j != plotterWidth / 2)
                        signalIndex[2 * j] = highest;
                }
                else
                {
                    signalIndex[2 * j - 1] = highest;
                    if (j != plotterWidth / 2)
                        signalIndex[2 * j] = lowest;
                }
            }
            for (int q = 0; q < plotterWidth; q++)
            {
                // Row 0 is the top, so larger values plot higher: 2048 at resolution 4096 gives 90
                // - 45 = row 45.
                signalTobePlotted[q] = plotterHeight - (int)(k * arbSignalPlot.newSignal[signalIndex[q]]);
                if (signalTobePlotted[q] < 1)
                {
                    signalTobePlotted[q] = 1;
                }
                if (signalTobePlotted[q] > plotterHeight - 1)
                {
                    signalTobePlotted[q] = plotterHeight - 1;
                }
            }
        }

        /// <summary>
        /// Each line builder removes its Line before re-adding it, so mouseGrid never gets the same
        /// element twice; the verticals span horz1Y to horz2Y.
        /// </summary>
        void verticalLine1()
        {
            mouseGrid.Children.Remove(vertical1);
            vertical1.Stroke = Brushes.Orange;
            vertical1.StrokeThickness = 2;
            vertical1.X1 = vert1X;
            vertical1.X2 = vertical1.X1;
            vertical1.Y1 = horz1Y;
            vertical1.Y2 = horz2Y;
            mouseGrid.Children.Add(vertical1);
        }
        void verticalLine2()
        {
            mouseGrid.Children.Remove(vertical2);
            vertical2.Stroke = Brushes.Orange;
            vertical2.StrokeThickness = 2;
            vertical2.X1 = vert2X;
            vertical2.X2 = vertical2.X1;
            vertical2.Y1 = horz1Y;
            vertical2.Y2 = horz2Y;
            mouseGrid.Children.Add(vertical2);
        }

        /// <summary>
        /// Full top and bottom edges between the two verticals, used when the window does not wrap.
        /// </summary>
        void HorizontalLine1()
        {
            mouseGrid.Children.Remove(Horizontal1);
            Horizontal1.Stroke = Brushes.Orange;
            Horizontal1.StrokeThickness = 2;
            Horizontal1.Y1 = horz1Y;
            Horizontal1.Y2 = Horizontal1.Y1;
            Horizontal1.X1 = vert1X;
            Horizontal1.X2 = vert2X;
            mouseGrid.Children.Add(Horizontal1);
        }

        void HorizontalLine2()
        {
            mouseGrid.Children.Remove(Horizontal2);
            Horizontal2.Stroke = Brushes.Orange;
            Horizontal2.StrokeThickness = 2;
            Horizontal2.Y1 = horz2Y;
            Horizontal2.Y2 = Horizontal2.Y1;
            Horizontal2.X1 = vert1X;
            Horizontal2.X2 = vert2X;
            mouseGrid.Children.Add(Horizontal2);
        }

        /// <summary>
        /// Wrapped window: the left pieces run from x = 1 to vert2X.
        /// </summary>
        void rollLT()
        {
            mouseGrid.Children.Remove(rollOverHorizLT);
            rollOverHorizLT.Stroke = Brushes.Orange;
            rollOverHorizLT.StrokeThickness = 2;
            rollOverHorizLT.Y1 = horz1Y;
            rollOverHorizLT.Y2 = rollOverHorizLT.Y1;
            rollOverHorizLT.X1 = 1;
            rollOverHorizLT.X2 = vert2X;
            mouseGrid.Children.Add(rollOverHorizLT);

        }
        void rollLB()
        {
            mouseGrid.Children.Remove(rollOverHorizLB);
            rollOverHorizLB.Stroke = Brushes.Orange;
            rollOverHorizLB.StrokeThickness = 2;
            rollOverHorizLB.Y1 = horz2Y;
            rollOverHorizLB.Y2 = rollOverHorizLB.Y1;
            rollOverHorizLB.X1 = 1;
            rollOverHorizLB.X2 = vert2X;
            mouseGrid.Children.Add(rollOverHorizLB);

        }
        /// <summary>
        /// Wrapped window: the right pieces run from vert1X to the plot's right edge.
        /// </summary>
        void rollRT()
        {
            mouseGrid.Children.Remove(rollOverHorizRT);
            rollOverHorizRT.Stroke = Brushes.Orange;
            rollOverHorizRT.StrokeThickness = 2;
            rollOverHorizRT.Y1 = horz1Y;
            rollOverHorizRT.Y2 = rollOverHorizRT.Y1;
            rollOverHorizRT.X1 = vert1X;
            rollOverHorizRT.X2 = plotterWidth;
            mouseGrid.Children.Add(rollOverHorizRT);

        }
        void rollRB()
        {
            mouseGrid.Children.Remove(rollOverHorizRB);
            rollOverHorizRB.Stroke = Brushes.Orange;
            rollOverHorizRB.StrokeThickness = 2;
            rollOverHorizRB.Y1 = horz2Y;
            rollOverHorizRB.Y2 = rollOverHorizRB.Y1;
            rollOverHorizRB.X1 = vert1X;
            rollOverHorizRB.X2 = plotterWidth;
            mouseGrid.Children.Add(rollOverHorizRB);

        }


        /// <summary>
        /// The verticals are always drawn; only one set of horizontals is on the grid at a time, so
        /// each branch removes the other set.
        /// </summary>
        void addzoomLines()
        {



            verticalLine1();
            verticalLine2();
            if (rollOver)
            {

                mouseGrid.Children.Remove(Horizontal1);
                mouseGrid.Children.Remove(Horizontal2);
                rollLB();
                rollLT();
                rollRB();
                rollRT();

            }
            else
            {

                mouseGrid.Children.Remove(rollOverHorizRT);
                mouseGrid.Children.Remove(rollOverHorizLT);
                mouseGrid.Children.Remove(rollOverHorizLB);
                mouseGrid.Children.Remove(rollOverHorizRB);
                HorizontalLine1();
                HorizontalLine2();
            }

        }

        /// <summary>
        /// Turns arbSignalPlot's window into pixel coordinates. startIndex and finalIndex are the
        /// whole data lengths in the start and final times, and a window whose ends fall on
        /// different sides of either one is marked as wrapping.
        /// </summary>
        void recalculateDimensions ()
        {
            


            int startIndex = (int)((double)arbSignalPlot.startTime / arbSignalPlot.arbDataSize);
            left = (double)arbSignalPlot.startTime / arbSignalPlot.arbDataSize;
            int finalIndex = (int)((double)arbSignalPlot.finalTime / arbSignalPlot.arbDataSize);
            right = (double)arbSignalPlot.finalTime / arbSignalPlot.arbDataSize;
            top = arbSignalPlot.topVolt / arbSignalPlot.amplitudeResolution;
            bottom = arbSignalPlot.bottomVolt / arbSignalPlot.amplitudeResolution;


            vert1X = left * plotterWidth;
            vert2X = right * plotterWidth;

            rollOver = false;
            // Example: left 0.9 and right 1.2 give finalIndex 1; only right exceeds it, so
            // rollOver is set. vert2X = 288 then wraps by 240 to 48, and the window shows as
            // 216..240 plus 0..48. A zero fraction skips the test.
            if ((left * right) != 0)
            {
                if ((left < startIndex) ^ (right < startIndex)) rollOver = true;
                if ((left > finalIndex) ^ (right > finalIndex)) rollOver = true;
            }

            while (vert1X > plotterWidth) vert1X -= plotterWidth;
            while (vert2X > plotterWidth) vert2X -= plotterWidth;
            while (vert1X < 0) vert1X += plotterWidth;
            while (vert2X < 0) vert2X += plotterWidth;

            horz1Y = plotterHeight - top * plotterHeight;
            horz2Y = plotterHeight - bottom * plotterHeight;

            // Spans come from unclamped coordinates; after wrapping vert2X can be below vert1X,
            // giving a negative vertSpan.
            horzSpan = (horz2Y - horz1Y) / 2;
            vertSpan = (vert2X - vert1X) / 2;

        
            // Keeps every edge within 2..limit so the 2-pixel strokes stay on the grid.
            if (vert1X < 2) vert1X = 2;
            if (vert2X < 2) vert2X = 2;
            if (horz1Y < 2) horz1Y = 2;
            if (horz2Y < 2) horz2Y = 2;
            if (vert1X > limit1) vert1X = limit1;
            if (vert2X > limit1) vert2X = limit1;
            if (horz1Y > limit2) horz1Y = limit2;
            if (horz2Y > limit2) horz2Y = limit2;
        }

        /// <summary>
        /// Runs on each timer.refresh but only acts when redraw is set, then clears it so each
        /// request redraws once.
        /// </summary>
        void update(object o, EventArgs sender) //refresh trigger to reupdate zoomlines
        {
            if (redraw)
            {
                recalculateDimensions();
                

                addzoomLines();
                redraw = false;

                // Re-sampling and repainting come after the rectangle update, so each redraw
                // reflects newSignal as it is at that tick.
                getSignalTobePlotted();
                updateImage();
            }

        }

        /// <summary>
        /// While dragging, centres the rectangle on the pointer with the stored half-spans. Outside
        /// the plot area nothing changes, including miniIsOrderingZoom.
        /// </summary>
        private void mouseGrid_MouseMove(object sender, MouseEventArgs e)
        {
            
            // GetPosition(null) is relative to the window root; the fixed offsets shift it into
            // this plot's pixels.
            v = e.GetPosition(null).Y + mouseYErrorMargin;
            h = e.GetPosition(null).X + mouseXErrorMargin;
            if (v >= 0 && v <= plotterHeight && h >= 0 && h <= plotterWidth)
            {
                Mouse.OverrideCursor = Cursors.Hand;
                if (mouseDrag)
                {
                    horz1Y = v - horzSpan;
                    horz2Y = v + horzSpan;
                    vert1X = h - vertSpan;
                    vert2X = h + vertSpan;
                    
                    // The fractions are taken before the clamps below. Each clamped edge resets
                    // its own fraction to 0 or 1.
                    t1 = (1.0/(double)plotterWidth) * vert1X;
                    t2 = (1.0/(double)plotterWidth) * vert2X;

                    v1=(1.0/(double)plotterHeight)*horz1Y;
                    v2 = (1.0/(double)plotterHeight)* horz2Y;

                    if (horz1Y < 1)
                    {
                        horz1Y = 2;
                        v1 = 0;
                    }
                    if (horz2Y > plotterHeight - 1)
                    {
                        horz2Y = plotterHeight - 1;
                        v2 = 1;
                    }
                    if (vert1X < 1)
                    {
                        vert1X = 2;
                        t1 = 0;
                    }
                    
                    if (vert2X > plotterWidth - 1)
                    {
                        vert2X = plotterWidth - 1;
                        t2 = 1;
                    }

                    // The lines are redrawn straight away; the published fractions are picked up
                    // by other code through miniIsOrderingZoom.
                    addzoomLines();
                    miniIsOrderingZoom = true;
                    
                }
                else
                {
                    // A pointer move inside the plot without a drag withdraws the zoom request.
                    miniIsOrderingZoom = false;
                }
            }
          
        }


        /// <summary>
        /// The hit test uses v and h from the last pointer move rather than this event's position.
        /// </summary>
        private void mouseGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (v >= 0 && v <= plotterHeight && h >= 0 && h <= plotterWidth)
            {
                if (rollOver)
                {
                    rollOver = false;
                    mouseDrag = true;
                    // Turns a wrapped window into a plain one of the same width centred on the
                    // plot. Example: edges 216 and 48 give vertSpan -84, so the new half-width is
                    // 120 - 84 = 36, edges 84 and 156, and t1 0.35, t2 0.65.
                    vertSpan = ((int)plotterWidth / 2) - (Math.Abs(vertSpan));
                    vert1X = plotterWidth / 2 - vertSpan;
                    vert2X = plotterWidth / 2 + vertSpan;
                    horz1Y = plotterHeight / 2 - horzSpan;
                    horz2Y = plotterHeight / 2 + horzSpan;
                    t1 = (1.0 / (double)plotterWidth) * vert1X;
                    t2 = (1.0 / (double)plotterWidth) * vert2X;

                    v1 = (1.0 / (double)plotterHeight) * horz1Y;
                    v2 = (1.0 / (double)plotterHeight) * horz2Y;
                    addzoomLines();
                    miniIsOrderingZoom = true;
                }
                else
                {
                    mouseDrag = true;
                }
            }
        }

        /// <summary>
        /// Releasing ends the drag; the rectangle and fractions stay where the last move left them.
        /// </summary>
        private void mouseGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mouseDrag = false;
        }

        private void mouseGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            // OverrideCursor applies across the application, so it is set back to the arrow when
            // the pointer leaves.
            Mouse.OverrideCursor = Cursors.Arrow;
            mouseDrag = false;
        }



        ~arbMiniPlot()
        {
            GC.Collect();
        }

        
    }
}
