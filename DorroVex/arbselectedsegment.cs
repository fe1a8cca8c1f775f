/*
 * Draws a 200 by 200 pixel image of the arbMath.operandSignal samples between
 * arbMath.initialMemoryPoint and arbMath.finalMemoryPoint. On each timer.refresh tick, update
 * checks the static resketch flag. When it is set, getSignalTobePlotted reduces the samples to one
 * row per column by min/max decimation, and updateImage paints a grid and the trace into a byte
 * buffer shown in img. signalTobePlotted is the only state passed between the two steps, so they
 * must run in that order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for arbSelectedSegment.xaml
    /// </summary>
    public partial class arbSelectedSegment : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Addresses and the WritePixels stride use these sizes, so img is expected to match them.
        /// </summary>
        int plotterWidth = 200, plotterHeight = 200;
        int fullColor = 255;
        /// <summary>
        /// One image row per column, filled by getSignalTobePlotted and kept within
        /// 2..plotterHeight-2.
        /// </summary>
        int[] signalTobePlotted;
        int[] signalIndex;


        /// <summary>
        /// Set elsewhere to request a redraw. It is shared by every instance and cleared by update
        /// after drawing.
        /// </summary>
        public static bool resketch;

        public arbSelectedSegment()
        {
            InitializeComponent();
            signalTobePlotted = new int[plotterWidth];
            signalIndex = new int[plotterWidth];
            // The handler is removed when the host window closes, so the event no longer holds
            // this control.
            timer.refresh += update;
            this.Loaded += (object sender, RoutedEventArgs e)=>
            {
                // GetWindow returns null when the control has no host window, and then the handler
                // stays subscribed.
                Window b = Window.GetWindow(this);
                if (b != null)
                {
                    ((System.Windows.Window)b).Closed += (object sender2, EventArgs e2)=> {
                        timer.refresh -= update;
                    };
                }
            };
            reset();
        }

        private void reset()
        {
            InitializeComponent();
        }

        private void updateImage()
        {
            WriteableBitmap bitmap = new WriteableBitmap((int)img.Width, (int)img.Height, 96, 96, PixelFormats.Bgra32, null);
            Int32Rect rect = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);

            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
            // A pixel at column x, row y starts at x*4 + y*4*plotterWidth, the formula used
            // throughout.
            byte[] pic = new byte[(int)img.Width * (int)img.Height * bitmap.Format.BitsPerPixel / 4];

            int address;
            int tR = fullColor, tG = 0, tB = fullColor, tA = fullColor;
            int totalRed = 0, totalGreen = 0, totalBlue = 0, totalAlpha = 0;
            int lastAddress, arrayBase, offset, lastStepping = 1, waveWidth = 0;

            //background
            totalAlpha = fullColor / 2;
            // Grid lines are half-transparent white.
            totalBlue = fullColor; totalGreen = fullColor; totalRed = fullColor;
            // Horizontal lines at each tenth of the height: rows 20, 40, ... 180.
            for (int j = 0; j < plotterWidth; j++)
            {
                for (int k = 1; k < 10; k++)
                {
                    address = address = (j << 2) + k * (plotterHeight / 10) * 4 * plotterWidth;
                    pic[address] = (byte)totalRed;
                    pic[address + 1] = (byte)totalGreen;
                    pic[address + 2] = (byte)totalBlue;
                    pic[address + 3] = (byte)totalAlpha;
                }
            }
            // Vertical lines at columns 20, 40, ... 180, full height.
            for (int j = 0; j < plotterHeight; j++)
            {
                for (int k = 1; k < 10; k++)
                {
                    address =  address = ((k * plotterWidth / 10) << 2) + j * 4 * plotterWidth;
                    pic[address] = (byte)totalRed;
                    pic[address + 1] = (byte)totalGreen;
                    pic[address + 2] = (byte)totalBlue;
                    pic[address + 3] = (byte)totalAlpha;
                }
            }

            //points index0 and index1 and signal
            totalRed = fullColor; totalGreen = fullColor; totalBlue = 0; totalAlpha = fullColor;
            // The first sample sits at column 0; the loop starts at column 1 because each step
            // connects to the previous column.
            address = signalTobePlotted[0] * 4 * plotterWidth;
            pic[address] = (byte)totalRed;
            pic[address + 1] = (byte)totalGreen;
            pic[address + 2] = (byte)totalBlue;
            pic[address + 3] = (byte)totalAlpha;
            int ii = 1;
            for(int j = 1; j < plotterWidth; j++)
            {
                int stepping = 1;
                address = (j << 2) + signalTobePlotted[j] * 4 * plotterWidth;
                waveWidth = signalTobePlotted[j] - signalTobePlotted[j - 1];
                // A non-zero step on the last column forces any pending flat run to be drawn.
                if (j == plotterWidth - 1 && waveWidth == 0) waveWidth = 1;
                if (waveWidth < 0) stepping = -1;

                // Flat stretches are deferred. ii counts the columns since the row last changed,
                // and the whole run is drawn once the row changes.
                if (waveWidth == 0) {
                    ii++;
                    continue;
                }
                lastAddress = ((j - ii) << 2) + signalTobePlotted[j - ii] * 4 * plotterWidth;
                arrayBase = lastAddress;
                // Anti-aliasing ramp over the run. With ii = 4, strenth = 63, so one neighbour row
                // fades in with alpha 0, 63, 126, 189 and the other fades out with 255, 192, 129,
                // 66.
                int strenth = totalAlpha / ii;
                for (int i = 0; i < ii; i++)
                {
                    pic[lastAddress] = (byte)totalRed;
                    pic[lastAddress + 1] = (byte)totalGreen;
                    pic[lastAddress + 2] = (byte)totalBlue;
                    pic[lastAddress + 3] = (byte)totalAlpha;

                    lastAddress = arrayBase + (i << 2);
                    offset = lastAddress + stepping * 4 * plotterWidth;
                    // While the slope keeps its direction both neighbour rows get the ramp. After
                    // a turn, the neighbour on the new slope side is filled solid instead.
                    if (lastStepping == stepping)
                    {
                        pic[offset] = (byte)totalRed;
                        pic[offset + 1] = (byte)totalGreen;
                        pic[offset + 2] = (byte)totalBlue;
                        tA = (byte)(i * strenth);
                        // Alpha is only raised, so overlapping strokes keep the stronger coverage.
                        if (pic[offset + 3] < tA) pic[offset + 3] = (byte)tA;

                        offset = lastAddress - stepping * 4 * plotterWidth;
                        pic[offset] = (byte)totalRed;
                        pic[offset + 1] = (byte)totalGreen;
                        pic[offset + 2] = (byte)totalBlue;

                        tA = (byte)(totalAlpha - tA);
                        if (pic[offset + 3] < tA) pic[offset + 3] = (byte)tA;
                    }
                    else
                    {
                        pic[offset] = (byte)totalRed;
                        pic[offset + 1] = (byte)totalGreen;
                        pic[offset + 2] = (byte)totalBlue;
                        pic[offset + 3] = (byte)totalAlpha;
                    }
                    lastAddress = arrayBase + (i << 2);
                }
                // Kept so the next flat run can tell whether the slope turned.
                lastStepping = stepping;
                ii = 1;

                //left line
                lastAddress = ((j - 1) << 2) + signalTobePlotted[j - 1] * 4 * plotterWidth;
                arrayBase = lastAddress;
                // For rows 100 then 104: waveWidth = 4, stepping = 1, strenth = 63. Rows 100..103
                // are drawn in column j-1, and the loop stops when lastAddress becomes row 104 in
                // column j, which equals address.
                strenth = totalAlpha / (stepping * waveWidth);
                int k = 0;
                // Multiplying by stepping makes the same test work for rising and falling strokes.
                for(int i = 0; lastAddress * stepping < address * stepping; i += stepping)
                {
                    offset = lastAddress;
                    pic[offset] = (byte)totalRed;
                    pic[offset + 1] = (byte)totalGreen;
                    pic[offset + 2] = (byte)totalBlue;
                    pic[offset + 3] = (byte)fullColor;

                    tA = (byte)(k * strenth);
                    offset = lastAddress + 4;
                    pic[offset] = (byte)totalRed;
                    pic[offset + 1] = (byte)totalGreen;
                    pic[offset + 2] = (byte)totalBlue;

                    if (pic[offset + 3] < tA) pic[offset + 3] = (byte)tA;

                    // Skipped on the first stroke, where the left neighbour would lie before
                    // column 0.
                    if (j > 1)
                    {
                        offset = lastAddress - 4;
                        pic[offset] = (byte)totalRed;
                        pic[offset + 1] = (byte)totalGreen;
                        pic[offset + 2] = (byte)totalBlue;
                    }

                    tA = (byte)(totalAlpha - tA);
                    if (pic[offset + 3] < tA) pic[offset + 3] = (byte)tA;

                    // i / waveWidth stays 0 until i reaches waveWidth. It then shifts one column
                    // right onto the current point, which ends the loop.
                    lastAddress = arrayBase + (i / waveWidth << 2) + i * 4 * plotterWidth;
                    k++;
                }
            }

            bitmap.WritePixels(rect, pic, 4 * plotterWidth, 0);
            img.Source = bitmap;
        }

        private void getSignalTobePlotted()
        {
            int[] index = new int[plotterWidth];
            // heightRatio scales sample values to image rows. plotDensity is the number of samples
            // behind each pair of columns; 1000 samples give 2 * 1000 / 200 = 10.
            double heightRatio = 1.0 * plotterHeight / arbSignalPlot.amplitudeResolution;
            double plotDensity = 2.0 * (arbMath.finalMemoryPoint - arbMath.initialMemoryPoint + 1) / plotterWidth;
            int lowest = arbMath.initialMemoryPoint, highest = 0;

            // Each of the plotterWidth / 2 buckets yields two columns, its minimum and maximum, so
            // narrow peaks survive.
            for (int i = 1; i < 1 + plotterWidth / 2; i++)
            {
                int indexl = 0, indexh = 0;
                int tempSPD = 0;
                int tempSND = arbSignalPlot.amplitudeResolution - 1;

                for (int j = (int)(lowest + (i - 1) * plotDensity); j < lowest + i * plotDensity; j++)
                {
                    // Clamping writes back into arbMath.operandSignal, limiting the shared samples
                    // to 1..amplitudeResolution-1.
                    if (arbMath.operandSignal[j] < 1) arbMath.operandSignal[j] = 1;
                    if (arbMath.operandSignal[j] > arbSignalPlot.amplitudeResolution - 1) arbMath.operandSignal[j] = arbSignalPlot.amplitudeResolution - 1;
                        if (arbMath.operandSignal[j] >= tempSPD)
                    {
                        tempSPD = arbMath.operandSignal[j];
                        indexl = j;
                    }
                    if (arbMath.operandSignal[j] <= tempSND)
                    {
                        tempSND = arbMath.operandSignal[j];
                        indexh = j;
                    }
                }
                // The two extremes are stored in sample order so the trace follows the signal in
                // time.
                if (indexh <= indexl)
                {
                    index[2 * i - 1] = indexh;
                    // The last bucket's second slot would be index plotterWidth, past the array
                    // end.
                    if (i != plotterWidth / 2) index[2 * i] = indexl;
                }
                else
                {
                    index[2 * i - 1] = indexl;
                    if (i != plotterWidth / 2) index[2 * i] = indexh;
                }
            }

            for(int i = 0;i< plotterWidth; i++)
            {
                // Row 0 is the top, so larger samples get smaller rows. With amplitudeResolution
                // 1000, a sample of 500 maps to 200 - 100 = 100.
                signalTobePlotted[i] = plotterHeight - (int)(heightRatio * arbMath.operandSignal[index[i]]);
                // Clamping keeps the neighbour rows written around each point inside the buffer.
                if (signalTobePlotted[i] < 2) signalTobePlotted[i] = 2;
                if (signalTobePlotted[i] > plotterHeight - 2) signalTobePlotted[i] = plotterHeight - 2;
            }
        }

        private void update(object o, EventArgs sender)
        {
            // Runs on every tick but only redraws on request. Because the flag is static, the
            // first instance to handle a tick consumes it.
            if(resketch == true)
            {
                getSignalTobePlotted();
                updateImage();
                resketch = false;
            }
        }
    }
}
