/*
 * Draws a 150 by 140 pixel preview of the wave in the static standardWave array, and redraws only
 * when ArbitraryGenerator flags a new wave. The constructor attaches update to the shared
 * timer.refresh event and detaches it when the host window closes. On each tick, update checks and
 * clears ArbitraryGenerator.newStandardWaveIsReady, and calls updateImage when the flag was set.
 * updateImage builds a new Bgra32 bitmap in a byte array: first a faint white grid with brighter
 * centre lines, then the wave as a line whose neighbour pixels get alpha shading. It then assigns
 * the bitmap to img.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for arbStandardPlot.xaml
    /// </summary>
    public partial class arbStandardPlot : UserControl
    {
        int plotterWidth = 150;
        int plotterHeight = 140;
        int fullColor = 255;
        /// <summary>
        /// These static copies of the plot size are written again by the constructor of every new
        /// instance.
        /// </summary>
        public static int pwStandard = 150;
        public static int phStandard = 140;
        /// <summary>
        /// Holds one entry per pixel column, giving the pixel row of the wave, with row 0 at the
        /// top. updateImage uses each value as a row index, so values outside 0 to plotterHeight -
        /// 1 address bytes outside the pixel buffer. The constructor replaces this array, so
        /// references taken earlier no longer feed the plot.
        /// </summary>
        public static int[] standardWave = new int[150];
        int[] signal = new int[150];

        public arbStandardPlot()
        {
            InitializeComponent();
            pwStandard = plotterWidth;
            phStandard = plotterHeight;
            standardWave = new int[plotterWidth];
            signal = new int[plotterWidth];

            timer.refresh += new EventHandler(update);
            // The host window can only be found once the control is loaded into it, so the Closed
            // handler is attached here. A new delegate for the same instance method compares equal
            // to the one added, so the removal detaches update.
            Loaded += (sender, e) =>
            {
                var w = Window.GetWindow(this); if (w != null) w.Closed += (sender2, e2) => { timer.refresh -= new EventHandler(update); };
            };
            reset();
        }

        /// <summary>
        /// Runs on every timer.refresh tick. An exception thrown while drawing is discarded and the
        /// flag is still cleared, so each new wave is drawn at most once.
        /// </summary>
        public void update(object o, EventArgs sender)
        {
            if (ArbitraryGenerator.newStandardWaveIsReady == true)
            {
                try
                {
                    updateImage();
                }
                catch { }
                ArbitraryGenerator.newStandardWaveIsReady = false;
            }
        }

        private void reset()
        {
            InitializeComponent();
        }

        private void updateImage()
        {
            // Each pixel's four bytes are stored as blue, green, red, alpha, so saturation, green,
            // blue and colorCode fill those slots in that order. The pixel at column x and row y
            // starts at byte x * 4 + y * 4 * plotterWidth.
            WriteableBitmap wb = new WriteableBitmap((int)img.Width, (int)img.Height, 96.0, 96.0, PixelFormats.Bgra32, null);
            Int32Rect rectangle = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);
            // Nearest neighbour scaling keeps the one-pixel lines from blurring if img is
            // stretched.
            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
            byte[] pixelArray = new byte[((int)(img.Width) * (int)(img.Height) * wb.Format.BitsPerPixel / 4)];

            int charNo;
            int colorCode = fullColor;
            int temp = 0;
            int step = 0;
            int green = fullColor;
            int blue = fullColor;
            int saturation = 0;
            int offset;
            int t;
            int s = 0;
            int relativeSlope = 1;
            int slope = 0;

            // The grid is drawn in white, and only its alpha sets how bright a line looks.
            saturation = fullColor;
            green = fullColor;
            blue = fullColor;
            colorCode = fullColor / 2;

            // Horizontal grid lines fall every plotterHeight / 14 = 10 rows, at rows 10 to 130.
            // Row 70, where y is 7, is fully opaque; the other lines use alpha 127.
            for (int x = 0; x < plotterWidth; x++)
            {
                for (int y = 1; y < 14; y++)
                {
                    if (y == 7)
                    {
                        colorCode = fullColor;
                    }
                    else
                    {
                        colorCode = fullColor / 2;
                    }
                    
                    charNo = charNo = (x << 2) + (y * (plotterHeight / 14)) * 4 * plotterWidth;
                    pixelArray[charNo + 0] = (byte)saturation;
                    pixelArray[charNo + 1] = (byte)green;
                    pixelArray[charNo + 2] = (byte)blue;
                    pixelArray[charNo + 3] = (byte)colorCode;
                }
            }

            // Vertical grid lines fall at columns x * plotterWidth / 10, so 15, 30 and on to 135.
            // Column 75, where x is 5, is opaque.
            for (int y = 0; y < plotterHeight; y++)
            {
                for (int x = 1; x < 10; x++)
                {
                    if (x == 5)
                    {
                        colorCode = fullColor;
                    }
                    else
                    {
                        colorCode = fullColor / 2;
                    }

                    charNo = charNo = ((x * plotterWidth / 10) << 2) + y * 4 * plotterWidth;
                    pixelArray[charNo + 0] = (byte)saturation;
                    pixelArray[charNo + 1] = (byte)green;
                    pixelArray[charNo + 2] = (byte)blue;
                    pixelArray[charNo + 3] = (byte)colorCode;
                }
            }

            // The wave is drawn in an opaque orange: blue byte 18, green 168, red 255.
            saturation = 18;
            green = 168;
            blue = fullColor;
            colorCode = fullColor;
            // Column 0 is plotted here on its own, because the loop below compares each column
            // with the one to its left.
            charNo = standardWave[0] * 4 * plotterWidth;
            pixelArray[charNo + 0] = (byte)saturation;
            pixelArray[charNo + 1] = (byte)green;
            pixelArray[charNo + 2] = (byte)blue;
            pixelArray[charNo + 3] = (byte)colorCode;
            // Counts the columns in the current flat run, including its first column. The run is
            // drawn only when the wave next changes row.
            int missingColumns = 1;
            for (int x = 1; x < plotterWidth; x++)
            {
                int r = 1;
                charNo = (x << 2) + standardWave[x] * 4 * plotterWidth;
                slope = standardWave[x] - standardWave[x - 1];
                // A flat stretch that reaches the last column would never meet a row change.
                // Forcing a slope of 1 makes the pending run get drawn before the loop ends.
                if ((x == plotterWidth - 1)&&(slope == 0))
                {
                    slope = 1;
                }
                // r gives the direction of travel in rows: 1 when the wave moves down the image
                // (the row grows), -1 when it moves up.
                if (slope < 0)
                {
                    r = -1;
                }

                if (slope == 0)
                {
                    missingColumns++;
                }
                else
                {
                    // Draws the flat run that ends before column x. If the previous step went the
                    // same way as this one (relativeSlope equals r), the run forms a stair: the
                    // row on the r side fades in with alpha v * step and the opposite row fades
                    // out with colorCode - t. Otherwise the row on the r side is drawn solid.
                    // Alpha is only raised, never lowered. Example: a run of 3 gives step 85 and
                    // fade alphas 0, 85, 170.
                    s = (((x - missingColumns) << 2) + standardWave[x - missingColumns] * 4 * plotterWidth);
                    temp = s;
                    step = colorCode / missingColumns;
                    for (int v = 0; v < missingColumns; v++)
                    {
                        pixelArray[s + 0] = (byte)saturation;
                        pixelArray[s + 1] = (byte)green;
                        pixelArray[s + 2] = (byte)blue;
                        pixelArray[s + 3] = (byte)colorCode;

                        s = temp + (v << 2);

                        offset = s + r * 4 * plotterWidth;
                        if (relativeSlope == r)
                        {
                            pixelArray[offset + 0] = (byte)saturation;
                            pixelArray[offset + 1] = (byte)green;
                            pixelArray[offset + 2] = (byte)blue;
                            t = (byte)(v * step);
                            if (pixelArray[offset + 3] < t)
                            {
                                pixelArray[offset + 3] = (byte)t;
                            }
                            offset = s - r * 4 * plotterWidth; 
                            // The row above row 0 would fall before the start of the buffer.
                            if (offset >= 0)
                            {
                                pixelArray[offset + 0] = (byte)saturation;
                                pixelArray[offset + 1] = (byte)green;
                                pixelArray[offset + 2] = (byte)blue;
                                t = (byte)(colorCode - t);
                                if (pixelArray[offset + 3] < t)
                                {
                                    pixelArray[offset + 3] = (byte)t;
                                }
                            }
                        }
                         else
                        {
                            pixelArray[offset + 0] = (byte)saturation;
                            pixelArray[offset + 1] = (byte)green;
                            pixelArray[offset + 2] = (byte)blue;
                            pixelArray[offset + 3] = (byte)colorCode;
                        }
                        s = temp + (v << 2);

                    }
                    // Stores this step's direction so the next flat run can tell whether it
                    // continues a stair.
                    relativeSlope = r;
                    missingColumns = 1;

                    // Draws the vertical step from the previous column's row to row
                    // standardWave[x]. s moves one row per pass in direction r while staying in
                    // column x - 1, since t2 / slope stays 0. When t2 reaches slope, the computed
                    // position equals charNo and the loop ends. The right neighbour's alpha rises
                    // by step = 255 / |slope| per row and the left neighbour's falls; a slope of 3
                    // gives the right 0, 85, 170 and the left 255, 170, 85.
                    s = (((x - 1) << 2) + standardWave[x - 1] * 4 * plotterWidth);
                    temp = s;
                    step = colorCode / (r * slope);

                    int count = 0;
                    int t2 = 0;
                    while (s * r < charNo * r)
                    {
                        offset = s+0;
                        pixelArray[offset + 0] = (byte)saturation;
                        pixelArray[offset + 1] = (byte)green;
                        pixelArray[offset + 2] = (byte)blue;
                        pixelArray[offset + 3] = (byte)255;
                        t = (byte)(count * step);

                        offset = s + 4;
                        pixelArray[offset + 0] = (byte)saturation;
                        pixelArray[offset + 1] = (byte)green;
                        pixelArray[offset + 2] = (byte)blue;
                        if (pixelArray[offset + 3] < t)
                        {
                            pixelArray[offset + 3] = (byte)t;
                        }
                        // At x of 1 the step sits in column 0, which has no left neighbour to
                        // shade.
                        if (x > 1)
                        {
                            offset = s - 4;
                            pixelArray[offset + 0] = (byte)saturation;
                            pixelArray[offset + 1] = (byte)green;
                            pixelArray[offset + 2] = (byte)blue;
                        }
                        t = (byte)(colorCode - t);
                        if (pixelArray[offset + 3] < t)
                        {
                            pixelArray[offset + 3] = (byte)t;
                        }
                        s = temp + ((t2 / slope) << 2) + t2 * 4 * plotterWidth;
                        count++;
                        t2+= r;
                    }
                }
            }

            // The stride is 4 * plotterWidth = 600 bytes per pixel row.
            wb.WritePixels(rectangle, pixelArray, (int)(4 * plotterWidth), 0);

            img.Source = wb;
        }       
    }
}
