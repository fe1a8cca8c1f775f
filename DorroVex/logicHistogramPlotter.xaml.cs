/*
 * Draws a running histogram of 16-bit sample values as vertical bars on each refresh tick of the
 * shared timer, and stops once the hosting window closes. Each tick combines the generator's two
 * byte arrays into values and counts each one in a 65536-entry table. That table is never cleared
 * here, so counts build up over ticks. The table is then sampled at 850 evenly spaced values, and
 * one bar is drawn per column, capped at the 477-row height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace DorroVex
{
    /// <summary>
    /// Interaction logic for logicHistogramPlotter.xaml
    /// </summary>
    public partial class logicHistogramPlotter : UserControl
    {
        private byte fullColor = 255;


        /// <summary>
        /// Occurrence count per 16-bit value, indexed by the value the search below arrives at.
        /// </summary>
        private int[] numberOfOccurance;
        private int halfScale = (int)Math.Pow(2, 15);
        private int maxValueOfData = (int)Math.Pow(2, 16);
        public static int[] LogicHistogramRef;

        private int plotterWidth = 850;
        private int plotterHeight = 477;
        private int pixelSize;
        /// <summary>
        /// Byte offset of row plotterHeight, the row each bar starts from.
        /// </summary>
        private int pixelShift;


        public logicHistogramPlotter()
        {
            numberOfOccurance = new int[maxValueOfData];
            pixelSize = plotterWidth * plotterHeight;
            pixelShift = 4 * pixelSize;
            pixelSize = plotterWidth * plotterHeight;

            InitializeComponent();
            timer.refresh += update;
            this.Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                    window.Closed += (sender2, e2) => { timer.refresh -= update; };
            };
        }


        private void updateImage()
        {
                        WriteableBitmap wbm = new WriteableBitmap((int)img.Width, (int)img.Height, 96, 96, PixelFormats.Bgra32, null);
            Int32Rect rect = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);

            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.HighQuality);
            byte[] pixels = new byte[(int)img.Width * (int)img.Height * wbm.Format.BitsPerPixel / 4];



            int[] tempData = new int[SignalGenerator.memorySize];
            int i, maxValue, minValue, temp, jumping, shifting;



            for (i = 0; i < SignalGenerator.memorySize; i++)
            {
                maxValue = -1000;
                minValue = 1000000;
                // data1 supplies the high byte and data2 the low byte.
                tempData[i] = SignalGenerator.data1[i] * 256 + SignalGenerator.data2[i];
                                if (tempData[i] > maxValue) maxValue = tempData[i];
                if (tempData[i] < minValue) minValue = tempData[i];
                               // Binary search from mid-scale with halving steps, at most 15 of
                               // them down to a step of 1, stopping early on an exact match.
                               // Example: 40000 passes 32768, 49152, 40960, 36864, 38912, 39936,
                               // 40448, 40192 and 40064, then ends at 40000.
                               temp = halfScale;
                jumping = 1;
                while (tempData[i] != temp)
                {
                    shifting = (int)(halfScale / Math.Pow(2, jumping));
                    if (tempData[i] > temp) temp += shifting;
                    else temp -= shifting;
                    jumping++;
                    if (jumping == 16) break;

                }
                numberOfOccurance[temp]++;
            }


            
            int R = fullColor;
            int G = fullColor;

            int B = fullColor;


            int i1, indexOfPixel, j2, indexOfPixelArray;
            for (i1 = 0; i1 < plotterWidth; i1++)
            {
                // Each column shows the count of one value, column·65536/850; column 425 shows
                // value 32768, and values between sampled ones are not shown.
                indexOfPixel = numberOfOccurance[i1 * maxValueOfData / plotterWidth];
                if (indexOfPixel > plotterHeight) indexOfPixel = plotterHeight;
                for (j2 = 0; j2 < indexOfPixel; j2++)
                {
                    // Each bar row moves up by 4·850 bytes; the bytes written are blue 0, then
                    // green, red and alpha at full, following Bgra32 order.
                    indexOfPixelArray = 4 * i1 + (-4) * j2 * plotterWidth + pixelShift;
                    pixels[indexOfPixelArray] = 0;
                    pixels[indexOfPixelArray + 1] = (byte)B;
                    pixels[indexOfPixelArray + 2] = (byte)G;
                    pixels[indexOfPixelArray + 3] = (byte)R;
                }
            }







            // The stride is 4 bytes times 850 pixels.
            wbm.WritePixels(rect, pixels, 4 * plotterWidth, 0);
            img.Source = wbm;
        }

        private void update(object sender, EventArgs e)
        {
            updateImage();
        }


        ~logicHistogramPlotter()
        {
            System.GC.Collect();
        }

    }
}
