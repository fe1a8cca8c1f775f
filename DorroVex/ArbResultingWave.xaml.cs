/*
 * Draws a downsampled trace of the selected span of arbMath.mathResultingSignal into a 200 by 200
 * bitmap shown in img. Each timer.refresh tick calls update, which redraws only when
 * arbMath.refreshOutputPlot or replotTheResultingWave is set. A redraw first runs
 * getSignalTobePlotted, which fills signalIndex and signalTobePlotted from the shared arrays. It
 * then runs updateImage, which paints those rows onto a fresh bitmap. When the hosting window
 * closes, update is detached from timer.refresh so no further ticks reach the control.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for ArbResultingWave.xaml
    /// </summary>
    public partial class arbResultingWave : UserControl
    {
        /// <summary>
        /// Allocates one screen row and one sample index per plot column, then subscribes update to
        /// timer.refresh. The Loaded handler detaches update once the hosting window closes.
        /// </summary>
        public arbResultingWave()
        {
            InitializeComponent();
            signalTobePlotted = new int[plotterWidth];
            signalIndex = new int[plotterWidth];
            timer.refresh += update;
            this.Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                    window.Closed += (sender2, e2) => { timer.refresh -= update; };
            };
            reset();
        }
        /// <summary>
        /// The pixel offsets in updateImage use these sizes rather than img's, so img is expected
        /// to be sized to them.
        /// </summary>
        int plotterWidth = 200;
        int plotterHeight = 200;
        /// <summary>
        /// Largest byte value, used both as full channel intensity and as full opacity.
        /// </summary>
        int fullColor = 255;


        /// <summary>
        /// Set from outside to force one redraw on the next tick; update clears it after drawing.
        /// </summary>
        public static bool replotTheResultingWave;
        /// <summary>
        /// Screen row of the trace for each column, counted from the top and kept within
        /// 1..plotterHeight-1.
        /// </summary>
        private int[] signalTobePlotted;
        /// <summary>
        /// Index into arbMath.mathResultingSignal that each column plots.
        /// </summary>
        private int[] signalIndex;


        /// <summary>
        /// Registers the same window-closed detach of update that the constructor's Loaded handler
        /// registers.
        /// </summary>
        private void userControl_Loaded(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
                window.Closed += (sender2, e2) => { timer.refresh -= update; };
        }
        private void reset()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds a new bitmap on every call from signalTobePlotted, so it must run after
        /// getSignalTobePlotted. It draws a faint grid first, then the trace column by column, then
        /// hands the bitmap to img.
        /// </summary>
        private void updateImage()
        {
            WriteableBitmap pix = new WriteableBitmap(
                                             (int)img.Width,
                                            (int)img.Height,
                                            96,
                                            96,
                                            PixelFormats.Bgra32,
                                            null);

            Int32Rect rect = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);

            // Nearest-neighbour scaling keeps the one-pixel lines sharp if img is stretched.
            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);

            // Pixel buffer
            byte[] pixels = new byte[
                                    (int)img.Width *                      // width
                                    (int)img.Height *                     // height
                    pix.Format.BitsPerPixel / 4];

            // Bgra32 stores bytes as blue, green, red, alpha, so red, green and blue fill those
            // slots in the order written; hue is written as the alpha byte.
            int indx, hue = fullColor, height = 0, red = fullColor, green = fullColor, blue = fullColor, index, indx1, indx2, dif = 0, temp = 0, tend = 1, dash;
            byte shade;
            // Grid lines are white at half opacity, 255 / 2 = 127.
            hue = fullColor / 2;
            // Horizontal grid lines fall every plotterHeight/10 rows, at rows 20, 40 … 180;
            // starting y at 1 leaves the top edge bare.
            for (int x = 0; x < plotterWidth; x++)
                for (int y = 1; y < 10; y++)
                {
                    indx = index = x * 4 + y * (plotterHeight / 10) * 4 * plotterWidth;
                    pixels[indx++] = (byte)red;
                    pixels[indx++] = (byte)green;
                    pixels[indx++] = (byte)blue;
                    pixels[indx] = (byte)hue;
                }
            // Vertical grid lines fall at columns 20, 40 … 180, down every row.
            for (int y = 0; y < plotterHeight; y++)
                for (int x = 1; x < 10; x++)
                {
                    indx = index = x * plotterWidth / 10 * 4 + y * 4 * plotterWidth;
                    pixels[indx++] = (byte)red;
                    pixels[indx++] = (byte)green;
                    pixels[indx++] = (byte)blue;
                    pixels[indx] = (byte)hue;
                }

            // Trace pixels get bytes 255, 255, 0 in blue, green, red order, at full alpha.
            red = fullColor;
            green = fullColor;
            blue = 0;
            hue = fullColor;

            index = signalTobePlotted[0] * 4 * plotterWidth;
            pixels[index + 0] = (byte)red;
            pixels[index + 1] = (byte)green;
            pixels[index + 2] = (byte)blue;
            pixels[index + 3] = (byte)hue;

            // indx1 counts how many consecutive columns share one row, so the pending flat run
            // starts at column - indx1.
            indx1 = 1;

            // A column that repeats the previous row only lengthens the run. A change of row first
            // flushes the run as a horizontal segment, then draws the vertical step from the
            // previous row to the new one.
            for (int column = 1; column < plotterWidth; column++)
            {
                dash = 1;
                index = column * 4 + signalTobePlotted[column] * 4 * plotterWidth;
                dif = signalTobePlotted[column] - signalTobePlotted[column - 1];

                // Forcing a nonzero dif in the last column flushes a flat run still pending there,
                // which would otherwise never be drawn.
                if (column == plotterWidth - 1 && dif == 0)
                    dif = 1;

                // dash is the vertical direction in rows: +1 when the trace moves down the screen,
                // -1 when it moves up.
                if (dif < 0)
                    dash = -1;
                if (dif == 0)
                    indx1++;
                else
                {
                    indx2 = (column - indx1) * 4 + signalTobePlotted[column - indx1] * 4 * plotterWidth;
                    temp = indx2;
                    // Spreads a fade across the run: a run of 4 gives height 255 / 4 = 63 and
                    // shades 0, 63, 126 and 189.
                    height = hue / indx1;
                    for (int k = 0; k < indx1; k++)
                    {
                        pixels[indx2 + 0] = (byte)red;
                        pixels[indx2 + 1] = (byte)green;
                        pixels[indx2 + 2] = (byte)blue;
                        pixels[indx2 + 3] = (byte)hue;
                        indx2 = temp + k * 4;

                        indx = indx2 + (dash * 4 * plotterWidth);
                        // tend is the previous step's direction. If it matches, the row on the
                        // dash side fades in along the run and the opposite row fades out, with
                        // Math.Max keeping any stronger alpha already written. After a direction
                        // change, the dash-side row is drawn solid instead.
                        if (tend == dash)
                        {
                            pixels[indx] = (byte)red;
                            pixels[indx + 1] = (byte)green;
                            pixels[indx + 2] = (byte)blue;
                            shade = (byte)(k * height);
                            pixels[indx + 3] = Math.Max(shade, pixels[indx + 3]);

                            indx = indx2 - (dash * 4 * plotterWidth);
                            pixels[indx + 0] = (byte)red;
                            pixels[indx + 1] = (byte)green;
                            pixels[indx + 2] = (byte)blue;
                            shade = (byte)(hue - shade);
                            pixels[indx + 3] = Math.Max(shade, pixels[indx + 3]);
                        }
                        else
                        {
                            pixels[indx + 0] = (byte)red;
                            pixels[indx + 1] = (byte)green;
                            pixels[indx + 2] = (byte)blue;
                            pixels[indx + 3] = (byte)hue;
                        }
                        indx2 = temp + k * 4;
                    }
                    tend = dash;

                    indx1 = 1;
                    // The vertical step starts from the previous column's point.
                    indx2 = (column - 1) * 4 + signalTobePlotted[column - 1] * 4 * plotterWidth;
                    temp = indx2;
                    // dash * dif equals |dif|, which is never zero here, so the fade covers the
                    // rows of the step: dif = -5 gives 255 / 5 = 51 per row.
                    height = hue / (dash * dif);
                    // offset moves one row per pass in direction dash, and offset / dif stays 0
                    // until offset reaches dif. The step is therefore drawn down column - 1 and
                    // ends once indx2 reaches index, the current point. Multiplying both sides by
                    // dash lets the same < test serve both directions.
                    for (int step = 0, offset = 0; indx2 * dash < index * dash; indx2 = temp + offset / dif * 4 + offset * 4 * plotterWidth, step++, offset += dash)
                    {
                        indx = indx2;
                        pixels[indx + 0] = (byte)red;
                        pixels[indx + 1] = (byte)green;
                        pixels[indx + 2] = (byte)blue;
                        // The step pixel is solid, its right neighbour's alpha rises by height per
                        // row, and its left neighbour's alpha falls.
                        pixels[indx + 3] = (byte)fullColor;
                        shade = (byte)(step * height);
                        indx = indx2 + 4;
                        pixels[indx + 0] = (byte)red;
                        pixels[indx + 1] = (byte)green;
                        pixels[indx + 2] = (byte)blue;
                        pixels[indx + 3] = Math.Max(shade, pixels[indx + 3]);
                        // At column 1 the step lies in column 0, which has no left neighbour, so
                        // this is skipped. The following alpha write then lands on the right
                        // neighbour, because indx still points there.
                        if (column > 1)
                        {
                            indx = indx2 - 4;
                            pixels[indx + 0] = (byte)red;
                            pixels[indx + 1] = (byte)green;
                            pixels[indx + 2] = (byte)blue;
                        }

                        shade = (byte)(hue - shade);
                        pixels[indx + 3] = Math.Max(shade, pixels[indx + 3]);
                    }
                }
            }
            // Stride is one row of 4-byte pixels: 4 * 200 = 800 bytes.
            pix.WritePixels(rect, pixels, 4 * plotterWidth, 0);

            img.Source = pix;

        }

        /// <summary>
        /// Maps initialMemoryPoint..finalMemoryPoint of arbMath.mathResultingSignal onto
        /// plotterWidth columns. It splits the span into plotterWidth/2 buckets and keeps each
        /// bucket's minimum and maximum, so short peaks survive the downsampling.
        /// </summary>
        private void getSignalTobePlotted()
        {
            double amplitudeScale = arbSignalPlot.amplitudeResolution;
            // Pixels per unit of amplitude; if amplitudeResolution were 1000, each unit would be
            // 0.2 pixels.
            double findex = 1.0 * (plotterHeight) / amplitudeScale;
            int initialPoint = arbMath.initialMemoryPoint;

            // Each bucket feeds two columns: a span of 0..999 gives 2 * 1000 / 200 = 10 samples
            // per bucket, with bucket 1 reading 0..9 and bucket 2 reading 10..19.
            double stepSize = 2.0 * (arbMath.finalMemoryPoint - arbMath.initialMemoryPoint + 1) / (plotterWidth);
            // Column 0 reads element 0 of the array whatever initialMemoryPoint is.
            signalIndex[0] = 0;
            for (int index = 1; index < (1 + plotterWidth / 2); index++)
            {
                // The starting bounds lie outside the clamped range 1..amplitudeResolution-1, so
                // any non-empty bucket sets both. The >= and <= tests let ties keep the later
                // index.
                int maxIndx = 0, minIndx = 0, maxSignal = 0, minSignal = arbSignalPlot.amplitudeResolution;
                for (int i = (int)(initialPoint + (index - 1) * stepSize); i < initialPoint + index * stepSize; i++)
                {
                    // Clamping writes back into arbMath.mathResultingSignal, so plotting also
                    // changes the shared data.
                    if (arbMath.mathResultingSignal[i] < 1)
                        arbMath.mathResultingSignal[i] = 1;
                    if (arbMath.mathResultingSignal[i] > arbSignalPlot.amplitudeResolution - 1)
                        arbMath.mathResultingSignal[i] = arbSignalPlot.amplitudeResolution - 1;

                    if (arbMath.mathResultingSignal[i] >= maxSignal)
                    {
                        maxSignal = arbMath.mathResultingSignal[i];
                        maxIndx = i;
                    }
                    if (arbMath.mathResultingSignal[i] <= minSignal)
                    {
                        minSignal = arbMath.mathResultingSignal[i];
                        minIndx = i;
                    }
                }

                // Storing min and max in sample order keeps the trace in time order. The last
                // bucket, index 100, would target signalIndex[200], one past the end, so only its
                // first slot is filled.
                if (minIndx <= maxIndx)
                {
                    signalIndex[2 * index - 1] = minIndx;
                    if (index != plotterWidth / 2)
                        signalIndex[2 * index] = maxIndx;
                }

                else
                {
                    signalIndex[2 * index - 1] = maxIndx;
                    if (index != plotterWidth / 2)
                        signalIndex[2 * index] = minIndx;
                }
            }

            for (int index = 0; index < plotterWidth; index++)
            {
                // Flips the axis so larger values sit higher: with 0.2 pixels per unit, a value of
                // 500 gives row 200 - 100 = 100.
                signalTobePlotted[index] = plotterHeight - (int)(findex * arbMath.mathResultingSignal[signalIndex[index]]);

                // Keeping rows within 1..199 ensures the row above, used for shading in
                // updateImage, never goes negative.
                if (signalTobePlotted[index] < 1) signalTobePlotted[index] = 1;
                if (signalTobePlotted[index] > (plotterHeight - 1)) signalTobePlotted[index] = plotterHeight - 1;

            }
        }

        /// <summary>
        /// Recomputes the columns before drawing them. Both flags are cleared afterwards, so later
        /// ticks stay idle until one of them is set again.
        /// </summary>
        private void update(Object o, EventArgs sender)
        {
            if (arbMath.refreshOutputPlot || replotTheResultingWave)
            {
                getSignalTobePlotted();
                updateImage();
                arbMath.refreshOutputPlot = false;
                replotTheResultingWave = false;
            }
        }
    }
}
