/*
 * Draws a filter response curve as a 250 by 250 bitmap in img, over a 10 by 10 grid. The static
 * filterResponse array holds one pixel row per column and is not filled in this class. On each
 * timer.refresh event, update redraws only when arbFiltering.updateFilterImage is set, then clears
 * that flag. updateImage walks the columns left to right: it collects flat runs and then draws
 * each change in value as a vertical stroke, with one-pixel alpha ramps beside the line for
 * smoothing. The refresh handler is removed when the hosting window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using CyUSB;    //  USB

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for arbfilterplotforarash.xaml
    /// </summary>
    public partial class arbFilterPlotForPrirevex : UserControl
    {
        /// <summary>
        /// Pixel offsets below use plotterWidth as the row length, while the bitmap is sized from
        /// img.Width and img.Height, so img is expected to be this 250 by 250 size.
        /// </summary>
        private int                 plotterWidth = 250;
        private int                 plotterHeight = 250;
        private int                 fullColor = 255;
        private int[]               signal;
        /// <summary>
        /// Public static copies of the plot size, readable without an instance; each construction
        /// overwrites them.
        /// </summary>
        public static int           filterPW = 0;
        public static int           filterPH = 0;
        /// <summary>
        /// One entry per column, each a pixel row where 0 is the top, so larger values are drawn
        /// lower. Being static, each new control replaces the array.
        /// </summary>
        public static int[]         filterResponse;
        
        public arbFilterPlotForPrirevex()
        {
            InitializeComponent();
            filterPW = plotterWidth;
            filterPH = plotterHeight;
            filterResponse = new int[plotterWidth];
            signal = new int[plotterWidth];
            // timer.refresh is static, so it keeps this control referenced and redrawing until the
            // handler is removed.
            timer.refresh += new EventHandler(update);
            // Window.GetWindow finds a host only once the control sits in a window, hence waiting
            // for Loaded; with no window the handler stays subscribed.
            Loaded += (sender, e) =>
            {
                  Window w = Window.GetWindow(this);
                  if (w != null)
                  {
                      w.Closed += (System.EventHandler)((sender2, e2) =>
                      {
                          // A new delegate for the same instance and method compares equal, so
                          // this removes the one added in the constructor.
                          timer.refresh -= new EventHandler(update);
                      });
                  }
            };
            Reset();
        }

        public void update(object o, EventArgs sender)
        {
            // One raised flag gives one redraw; refreshes without it do nothing.
            if(arbFiltering.updateFilterImage)
            {
                updateImage();
                arbFiltering.updateFilterImage = false;
            }
        }

        private void Reset()
        {
            InitializeComponent();
        }

        private void updateImage()
        {
            WriteableBitmap mi = new WriteableBitmap((int)img.Width, (int)img.Height, 96, 96, PixelFormats.Bgra32, null);
            Int32Rect ir = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);
            // Nearest-neighbour scaling keeps the one-pixel lines and alpha ramps from blurring
            // when img is stretched.
            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
            byte[] pBuff = new byte[(int)img.Width * (int)img.Height * mi.Format.BitsPerPixel / 4];
            int pos;
            int alpha = fullColor;
            int deltay = 0;
            int blue = fullColor;
            int green = fullColor;
            int red = 0;
            int row, col, pos1;
            int pos2;
            int columnCounter = 0;
            int resolution = fullColor;
            int sign = 1;
            int position = 0;
            red = fullColor;
            green = fullColor;
            blue = fullColor;
            alpha = fullColor / 2;
            for (col = 0; col < plotterWidth; col++)
            {
                for (row = 1; row < 10; row++)
                {
                     // Horizontal grid rows at 25, 50, ... 225 (row times 250/10); pixels are 4
                     // bytes and a row is 1000 bytes.
                     pos = pos = (col << 2) + (row) * (plotterHeight / 10) * 4 * plotterWidth;
                    pBuff[pos] = (byte)red;
                    pBuff[pos + 1] = (byte)green;
                    pBuff[pos + 2] = (byte)blue;
                    pBuff[pos + 3] = (byte)alpha;
                }
            }
            for (row = 0; row < plotterHeight; row++)
            {
                for (col = 1; col < 10; col++)
                {
                     pos = pos = ((col * plotterWidth / 10) << 2) + row * 4 * plotterWidth;
                    pBuff[pos] = (byte)red;
                    pBuff[pos + 1] = (byte)green;
                    pBuff[pos + 2] = (byte)blue;
                    pBuff[pos + 3] = (byte)alpha;
                }
            }
            // Bytes go in Bgra32 order blue, green, red, alpha, so these values give full blue and
            // green, zero red, opaque.
            red = fullColor;
            green = fullColor;
            blue = 0;
            alpha = fullColor;
            pos = filterResponse[0] * 4 * plotterWidth; ;
            pBuff[pos] = (byte)red;
            pBuff[pos + 1] = (byte)green;
            pBuff[pos + 2] = (byte)blue;
            pBuff[pos + 3] = (byte)alpha;
            // counter is the length in columns of the current flat run, starting at 1 for the
            // point just placed.
            int counter = 1;
            for (col = 1; col < plotterWidth; col++)
            {
                sign = 1;
                pos = (col << 2) + filterResponse[col] * 4 * plotterWidth;
                columnCounter = filterResponse[col] - filterResponse[col - 1];
                // Runs are drawn only when the value changes, so a nonzero step is forced in the
                // last column to draw a trailing run.
                if (col == plotterWidth - 1 && columnCounter == 0)
                {
                    columnCounter = 1;
                }
                if (columnCounter < 0)
                {
                    sign = -1;
                }
                if (columnCounter == 0)
                {
                    counter++;
                }
                else
                {
                    // Draw the pending run: counter pixels to the right from column col-counter at
                    // that column's row.
                    pos2 = ((col - counter) << 2) + filterResponse[col - counter] * 4 * plotterWidth;
                    position = pos2;
                    // Ramp step along the run, e.g. counter 5 gives 255/5 = 51, so neighbour
                    // alphas 0, 51, 102, 153, 204.
                    deltay = alpha / counter;
                    for (row = 0; row < counter; row++)
                    {
                        pBuff[pos2] = (byte)red;
                        pBuff[pos2 + 1] = (byte)green;
                        pBuff[pos2 + 2] = (byte)blue;
                        pBuff[pos2 + 3] = (byte)alpha;
                        pos2 = position + (row << 2);
                        pos1 = pos2 + sign * 4 * plotterWidth;
                        // resolution is the previous stroke's direction (255 before the first). If
                        // the same as now, the rows on either side of the run get opposite ramps;
                        // otherwise only the sign side is made opaque.
                        if (resolution == sign)
                        {
                            pBuff[pos1] = (byte)red;
                            pBuff[pos1 + 1] = (byte)green;
                            pBuff[pos1 + 2] = (byte)blue;
                            // Alpha is only ever raised here, so overlapping strokes keep the more
                            // opaque value.
                            byte color = (byte)(row * deltay);
                            if (pBuff[pos1 + 3] < color)
                            {
                                pBuff[pos1 + 3] = color;
                            }
                            pos1 = pos2 - sign * 4 * plotterWidth;
                            pBuff[pos1] = (byte)red;
                            pBuff[pos1 + 1] = (byte)green;
                            pBuff[pos1 + 2] = (byte)blue;
                            color = (byte)(alpha - (byte)color);
                            if (pBuff[pos1 + 3] < color)
                            {
                                pBuff[pos1 + 3] = color;
                            }
                        }
                        else
                        {
                            pBuff[pos1] = (byte)red;
                            pBuff[pos1 + 1] = (byte)green;
                            pBuff[pos1 + 2] = (byte)blue;
                            pBuff[pos1 + 3] = (byte)alpha;
                        }
                        pos2 = position + (row << 2);
                    }
                    resolution = sign;
                    counter = 1;
                    pos2 = ((col - 1) << 2) + filterResponse[col - 1] * 4 * plotterWidth;
                    position = pos2;
                    // sign*columnCounter is the size of the jump, e.g. a jump of 3 gives a step of
                    // 85.
                    deltay = alpha / (sign * columnCounter);
                    int tempCounter = 0, tempCounter2 = 0;
                    // Example, row 10 to 13: pos2 visits row 10 twice, then 11 and 12; at
                    // tempCounter2 3 the division moves it one column right to row 13, equal to
                    // pos, ending the loop.
                    while (pos2 * sign < pos * sign)
                    {
                        int n = pos2;
                        pBuff[n] = (byte)red;
                        pBuff[n + 1] = (byte)green;
                        pBuff[n + 2] = (byte)blue;
                        pBuff[n + 3] = (byte)255;
                        byte color = (byte)(tempCounter * deltay);
                        n = pos2 + 4;
                        pBuff[n] = (byte)red;
                        pBuff[n + 1] = (byte)green;
                        pBuff[n + 2] = (byte)blue;
                        if (pBuff[n + 3] < color)
                        {
                            pBuff[n + 3] = color;
                        }
                        // For col 1, n stays on the right neighbour, so the falling alpha below is
                        // compared against that pixel.
                        if (col > 1)
                        {
                            n = pos2 - 4;
                            pBuff[n] = (byte)red;
                            pBuff[n + 1] = (byte)green;
                            pBuff[n + 2] = (byte)blue;
                        }
                        color = (byte)(alpha - (byte)color);
                        if (pBuff[n + 3] < color)
                        {
                            pBuff[n + 3] = color;
                        }
                        // The quotient is 0 until tempCounter2 reaches the jump, then 1; both
                        // share a sign, so downward strokes work the same way.
                        pos2 = position + (((tempCounter2) / columnCounter) << 2) + (tempCounter2) * 4 * plotterWidth;
                        tempCounter++;
                        tempCounter2 = tempCounter2 + sign;
                    }
                }
            }
            // The stride of 4*plotterWidth matches the offsets used above; assigning to img.Source
            // shows the new bitmap.
            mi.WritePixels(ir, pBuff, 4 * plotterWidth, 0);
            img.Source = mi;
        }
    }
}
