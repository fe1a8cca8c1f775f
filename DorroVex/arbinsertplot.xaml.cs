/*
 * Plots the newWave array as a 250 by 250 bitmap in img, drawn as a grid plus a smoothed line.
 * newWave holds one pixel row per column and is not filled in this class. On each timer.refresh,
 * update redraws only when arbInsertWindow.newSignalIsCreated is set, and then clears it. Each
 * redraw builds a new Bgra32 bitmap, so nothing from an earlier draw carries over. The handler is
 * unsubscribed when the containing window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for arbinsertplot.xaml
    /// </summary>
    public partial class arbInsertPlot : UserControl
    {
        /// <summary>
        /// Offsets below use these sizes, not the bitmap's, so img should be 250 by 250.
        /// </summary>
        private int                 plotterWidth = 250;
        private int                 plotterHeight = 250;
        private int                 fullColor = 255;
        private int[]               signal;
        /// <summary>
        /// Public static plot size; every new instance rewrites these and replaces newWave.
        /// </summary>
        public static int           pw;
        public static int           ph;
        /// <summary>
        /// Row per column, top row 0; values index rows directly, so they must stay within the plot
        /// height.
        /// </summary>
        public static int[]         newWave;
        public arbInsertPlot()
        {
            InitializeComponent();
            pw = plotterWidth;
            ph = plotterHeight;
            newWave = new int[plotterWidth];
            signal = new int[plotterWidth];
            // This subscription holds the control alive through the static event until the Closed
            // handler below removes it.
            timer.refresh += new EventHandler(update);
            Loaded += (sender, e) =>
            {
                Window w = Window.GetWindow(this);
                if (w != null)
                {
                    w.Closed += (System.EventHandler)((sender2, e2) =>
                    {
                        timer.refresh -= new EventHandler(update);
                    });
                }
            };
            Reset();
        }

        public void update(object o, EventArgs sender)
        {
            // Drawing is skipped unless a new signal was flagged; clearing it afterwards stops
            // repeated redraws.
            if(arbInsertWindow.newSignalIsCreated)
            {
                updateImage();
                arbInsertWindow.newSignalIsCreated = false;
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
            // Sharp scaling so thin lines stay crisp.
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
            // Grid pixels are white at half opacity (127).
            alpha = fullColor / 2;
            for (col = 0; col < plotterWidth; col++)
            {
                for (row = 1; row < 10; row++)
                {
                     pos = pos = (col << 2) + (row)*(plotterHeight / 10) * 4 * plotterWidth;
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
                     // Vertical grid lines at columns 25 to 225, one pixel wide, down the full
                     // height.
                     pos = pos = ((col * plotterWidth / 10) << 2) + row * 4 * plotterWidth;
                    pBuff[pos] = (byte)red;
                    pBuff[pos + 1] = (byte)green;
                    pBuff[pos + 2] = (byte)blue;
                    pBuff[pos + 3] = (byte)alpha;
                }
            }
            red = fullColor;
            green = fullColor;
            blue = 0;
            alpha = fullColor;
            // The first column has no left neighbour, so its point is set alone at row newWave[0].
            pos = newWave[0] * 4 * plotterWidth; ;
            pBuff[pos] = (byte)red;
            pBuff[pos + 1] = (byte)green;
            pBuff[pos + 2] = (byte)blue;
            pBuff[pos + 3] = (byte)alpha;
            int counter = 1;
            for (col = 1; col < plotterWidth; col++)
            {
                sign = 1;
                pos = (col << 2) + newWave[col] * 4 * plotterWidth;
                // Difference from the previous column: zero extends the flat run, and otherwise
                // its sign and size shape the stroke.
                columnCounter = newWave[col] - newWave[col - 1];
                if (col == plotterWidth - 1 && columnCounter == 0)
                {
                    columnCounter = 1;
                }
                if (columnCounter < 0)
                {
                    sign = -1;
                }
                // A flat step only counts; the run is drawn once a change ends it.
                if (columnCounter == 0)
                {
                    counter++;
                }
                else
                {
                    pos2 = ((col - counter) << 2) + newWave[col - counter] * 4 * plotterWidth;
                    position = pos2;
                    // Spreading full alpha over the run length: a run of 4 gives steps of 63, so
                    // alphas 0, 63, 126, 189.
                    deltay = alpha / counter;
                    for (row = 0; row < counter; row++)
                    {
                        pBuff[pos2] = (byte)red;
                        pBuff[pos2 + 1] = (byte)green;
                        pBuff[pos2 + 2] = (byte)blue;
                        pBuff[pos2 + 3] = (byte)alpha;
                        pos2 = position + (row << 2);
                        pos1 = pos2 + sign * 4 * plotterWidth;
                        // When the direction matches the previous stroke, the row on the sign side
                        // ramps up and the other ramps down; otherwise the sign-side row is filled
                        // opaque.
                        if (resolution == sign)
                        {
                            pBuff[pos1] = (byte)red;
                            pBuff[pos1 + 1] = (byte)green;
                            pBuff[pos1 + 2] = (byte)blue;
                            byte color = (byte)(row * deltay);
                            if (pBuff[pos1 + 3] < color)
                            {
                                pBuff[pos1 + 3] = color;
                            }
                            pos1 = pos2 - sign * 4 * plotterWidth;
                            pBuff[pos1] = (byte)red;
                            pBuff[pos1 + 1] = (byte)green;
                            pBuff[pos1 + 2] = (byte)blue;
                            // Complement of the first ramp, so the two neighbour alphas add up to
                            // 255 at each pixel.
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
                    // Saved so the next run can tell if its direction continues this one.
                    resolution = sign;
                    counter = 1;
                    pos2 = ((col - 1) << 2) + newWave[col - 1] * 4 * plotterWidth;
                    position = pos2;
                    // Dividing by the size of the jump: a drop of 5 gives 255/5 = 51 per row.
                    deltay = alpha / (sign * columnCounter);
                    int tempCounter = 0, tempCounter2 = 0;
                    // Downward strokes have sign -1, so the comparison flips and the walk moves up
                    // through rows until it reaches pos.
                    while (pos2 * sign < pos * sign)
                    {
                        int n = pos2;
                        pBuff[n] = (byte)red;
                        pBuff[n + 1] = (byte)green;
                        pBuff[n + 2] = (byte)blue;
                        // Line pixels themselves are opaque, while the neighbouring columns get
                        // the ramps.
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
                        // tempCounter2/columnCounter becomes 1 when the row count reaches the
                        // jump, stepping the last point one column right onto the new value.
                        pos2 = position + (((tempCounter2) / columnCounter) << 2) + (tempCounter2) * 4 * plotterWidth;
                        tempCounter++;
                        tempCounter2 = tempCounter2 + sign;
                    }
                }
            }

            // Copies the finished buffer into the bitmap at 1000 bytes per row and shows it.
            mi.WritePixels(ir, pBuff, 4 * plotterWidth, 0);
            img.Source = mi;
        }
    }
}
