/*
 * Draws a downsampled trace of the whole of arbSignalPlot.newSignal into a 200 by 200 bitmap in
 * img. It then overlays a dotted band over the columns of the initialMemoryPoint..finalMemoryPoint
 * selection. update runs on each timer.refresh tick and redraws whenever arbMath.relabel is set,
 * or when arbResetIsDone, arbMathIsDone or replotTheOriginalSignal is set. Each redraw runs
 * getSignalTobePlotted, which picks samples and rows, and then updateImage, which paints them.
 * update is detached from timer.refresh once the hosting window closes.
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
    /// Interaction logic for ArbSelectedArea.xaml
    /// </summary>
    public partial class arbSelectedArea : UserControl
    {
        /// <summary>
        /// Sizes the per-column arrays to plotterWidth and subscribes update to timer.refresh. When
        /// the hosting window closes, update is removed from the event so the control stops
        /// redrawing.
        /// </summary>
        public arbSelectedArea()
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
        /// updateImage indexes pixels with these sizes instead of img's, so img has to match them.
        /// </summary>
        int plotterWidth = 200;
        int plotterHeight = 200;
        /// <summary>
        /// Maximum byte value, used for both colour intensity and opacity.
        /// </summary>
        int fullColor = 255;


        /// <summary>
        /// Top-based row per column, clamped to 1..plotterHeight-1.
        /// </summary>
        private int[] signalTobePlotted;
        /// <summary>
        /// Sample of arbSignalPlot.newSignal chosen for each column.
        /// </summary>
        private int[] signalIndex;
        /// <summary>
        /// Raised elsewhere to request a redraw; update lowers it after drawing.
        /// </summary>
        public static bool replotTheOriginalSignal;

        /// <summary>
        /// Adds the same detach-on-close that the constructor's Loaded lambda adds.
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
        /// Paints a fresh bitmap from signalTobePlotted in three layers: grid, trace, then
        /// selection dots. Each later layer overwrites the earlier ones where they overlap.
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

            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);

            // Pixel buffer
            byte[] pixels = new byte[
                                    (int)img.Width *                      // width
                                    (int)img.Height *                     // height
                    pix.Format.BitsPerPixel / 4];

            // Pixels are Bgra32, so the bytes go blue, green, red, alpha; the variables fill those
            // slots in the order written, and hue acts as alpha.
            int indx, hue = fullColor, height = 0, red = fullColor, green = fullColor, blue = fullColor, index, indx1, indx2, dif = 0, temp = 0, tend = 1, dash;
            byte shade;
            // Grid uses white at alpha 127.
            hue = fullColor / 2;
            // Rows 20, 40 … 180, one every plotterHeight/10; the edges get no line.
            for (int x = 0; x < plotterWidth; x++)
                for (int y = 1; y < 10; y++)
                {
                    indx = index = x * 4 + y * (plotterHeight / 10) * 4 * plotterWidth;
                    pixels[indx++] = (byte)red;
                    pixels[indx++] = (byte)green;
                    pixels[indx++] = (byte)blue;
                    pixels[indx] = (byte)hue;
                }
            // Columns 20, 40 … 180, running the full height.
            for (int y = 0; y < plotterHeight; y++)
                for (int x = 1; x < 10; x++)
                {
                    indx = index = x * plotterWidth / 10 * 4 + y * 4 * plotterWidth;
                    pixels[indx++] = (byte)red;
                    pixels[indx++] = (byte)green;
                    pixels[indx++] = (byte)blue;
                    pixels[indx] = (byte)hue;
                }

            red = fullColor;
            green = fullColor;
            blue = 0;
            hue = fullColor;

            index = signalTobePlotted[0] * 4 * plotterWidth;
            pixels[index + 0] = (byte)red;
            pixels[index + 1] = (byte)green;
            pixels[index + 2] = (byte)blue;
            pixels[index + 3] = (byte)hue;

            indx1 = 1;

            // Flat stretches are accumulated in indx1 and drawn only when the row changes. The
            // change itself is then drawn as a vertical step from the previous column's row.
            for (int column = 1; column < plotterWidth; column++)
            {
                dash = 1;
                index = column * 4 + signalTobePlotted[column] * 4 * plotterWidth;
                dif = signalTobePlotted[column] - signalTobePlotted[column - 1];

                // In the final column a zero dif is turned into 1 so a trailing flat stretch still
                // gets drawn.
                if (column == plotterWidth - 1 && dif == 0)
                    dif = 1;

                if (dif < 0)
                    dash = -1;
                if (dif == 0)
                    indx1++;
                else
                {
                    indx2 = (column - indx1) * 4 + signalTobePlotted[column - indx1] * 4 * plotterWidth;
                    temp = indx2;
                    // Fade increment along the flat stretch: 3 columns give 255 / 3 = 85, so
                    // shades of 0, 85 and 170.
                    height = hue / indx1;
                    for (int k = 0; k < indx1; k++)
                    {
                        pixels[indx2 + 0] = (byte)red;
                        pixels[indx2 + 1] = (byte)green;
                        pixels[indx2 + 2] = (byte)blue;
                        pixels[indx2 + 3] = (byte)hue;
                        indx2 = temp + k * 4;

                        indx = indx2 + (dash * 4 * plotterWidth);
                        // If the previous step went the same way (tend), the two rows beside the
                        // stretch get opposite fades, and Math.Max never lowers existing alpha.
                        // Otherwise the dash-side row is painted solid.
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
                    indx2 = (column - 1) * 4 + signalTobePlotted[column - 1] * 4 * plotterWidth;
                    temp = indx2;
                    // |dif| rows share the fade: a step of 3 rows gives 85 per row.
                    height = hue / (dash * dif);
                    // The loop moves one row per pass in direction dash. offset / dif only reaches
                    // 1 at the final row, so the step stays in the previous column until indx2
                    // meets index. The dash factor flips the comparison for upward steps.
                    for (int step = 0, offset = 0; indx2 * dash < index * dash; indx2 = temp + offset / dif * 4 + offset * 4 * plotterWidth, step++, offset += dash)
                    {
                        indx = indx2;
                        pixels[indx + 0] = (byte)red;
                        pixels[indx + 1] = (byte)green;
                        pixels[indx + 2] = (byte)blue;
                        pixels[indx + 3] = (byte)fullColor;
                        shade = (byte)(step * height);
                        indx = indx2 + 4;
                        pixels[indx + 0] = (byte)red;
                        pixels[indx + 1] = (byte)green;
                        pixels[indx + 2] = (byte)blue;
                        pixels[indx + 3] = Math.Max(shade, pixels[indx + 3]);
                        // Column 0 has no pixel to its left. When this is skipped, indx still
                        // holds the right neighbour, which then takes the fade-out alpha as well.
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
            // Selection dots: bytes 255, 255, 250 at full alpha, drawn after the trace so they
            // cover it.
            red = green = 255;
            blue = 250;
            hue = 255;
            // Converts sample positions to columns: if arbDataSize were 1000 with a selection of
            // 250..500, columns 50 through 99 are covered, dotted at 50, 52 … 98.
            int startingIndex = arbMath.initialMemoryPoint * plotterWidth / arbSignalPlot.arbDataSize, finalIndex = arbMath.finalMemoryPoint * plotterWidth / arbSignalPlot.arbDataSize;
            // Stepping both axes by 2 leaves a checkered dot pattern rather than a solid block.
            for (int i1 = startingIndex; i1 < finalIndex; i1 += 2)
                for (int j = 0; j < plotterHeight; j += 2)
                {
                    index = i1 * 4 + j * 4 * plotterWidth;
                    pixels[index] = (byte)red;
                    pixels[index + 1] = (byte)green;
                    pixels[index + 2] = (byte)blue;
                    pixels[index + 3] = (byte)hue;
                }

            // One row of 200 pixels at 4 bytes each is 800 bytes.
            pix.WritePixels(rect, pixels, 4 * plotterWidth, 0);

            img.Source = pix;

        }

        /// <summary>
        /// Reduces all arbDataSize samples of arbSignalPlot.newSignal to plotterWidth columns. It
        /// takes min and max from each of plotterWidth/2 buckets, so narrow spikes stay visible.
        /// </summary>
        private void getSignalTobePlotted()
        {
            double amplitudeScale = arbSignalPlot.amplitudeResolution;
            // Pixels per amplitude unit, plotterHeight / amplitudeResolution.
            double findex = 1.0 * (plotterHeight) / amplitudeScale;

            // Samples per two-column bucket: arbDataSize 1000 would give 2 * 1000 / 200 = 10.
            double stepSize = 2.0 * arbSignalPlot.arbDataSize / (plotterWidth);
            signalIndex[0] = 0;
            for (int index = 1; index < (1 + plotterWidth / 2); index++)
            {
                // Sentinels start outside 1..amplitudeResolution-1, so every non-empty bucket
                // replaces both. Equal values move the index to the later sample.
                int maxIndx = 0, minIndx = 0, maxSignal = 0, minSignal = arbSignalPlot.amplitudeResolution;
                for (int i = (int)((index - 1) * stepSize); i < index * stepSize; i++)
                {
                    // Out-of-range values are clamped inside arbSignalPlot.newSignal itself, not
                    // in a copy.
                    if (arbSignalPlot.newSignal[i] < 1)
                        arbSignalPlot.newSignal[i] = 1;
                    if (arbSignalPlot.newSignal[i] > arbSignalPlot.amplitudeResolution - 1)
                        arbSignalPlot.newSignal[i] = arbSignalPlot.amplitudeResolution - 1;

                    if (arbSignalPlot.newSignal[i] >= maxSignal)
                    {
                        maxSignal = arbSignalPlot.newSignal[i];
                        maxIndx = i;
                    }
                    if (arbSignalPlot.newSignal[i] <= minSignal)
                    {
                        minSignal = arbSignalPlot.newSignal[i];
                        minIndx = i;
                    }
                }

                // The earlier of min and max goes first so the trace follows time. Bucket 100
                // fills only signalIndex[199], since slot 200 does not exist.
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
                // Inverts the axis so larger values plot higher: with 0.2 pixels per unit, value
                // 250 lands at row 200 - 50 = 150.
                signalTobePlotted[index] = plotterHeight - (int)(findex * arbSignalPlot.newSignal[signalIndex[index]]);

                // The 1..199 range keeps the row above each point at 0 or more for the shading in
                // updateImage.
                if (signalTobePlotted[index] < 1) signalTobePlotted[index] = 1;
                if (signalTobePlotted[index] > (plotterHeight - 1)) signalTobePlotted[index] = plotterHeight - 1;

            }

        }

        /// <summary>
        /// Runs on every timer tick, always computing rows before painting them.
        /// </summary>
        private void update(Object o, EventArgs sender)
        {
            // relabel is not cleared here, so redraws repeat on every tick while it stays set.
            if (arbMath.relabel)
            {
                getSignalTobePlotted();
                updateImage();
            }


            // Any of these three flags triggers a redraw, and all three are cleared afterwards. If
            // relabel is also set, the same tick draws twice.
            if (arbMath.arbResetIsDone || arbMath.arbMathIsDone || replotTheOriginalSignal)
            {
                getSignalTobePlotted();
                updateImage();
                arbMath.arbResetIsDone = false;
                arbMath.arbMathIsDone = false;
                replotTheOriginalSignal = false;
            }

        }
    }
}
