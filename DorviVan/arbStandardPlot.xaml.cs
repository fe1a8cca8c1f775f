/*
 * Draws a 150 by 140 pixel preview of the arbitrary generator's standard waveform into a
 * WriteableBitmap. The constructor publishes the plot size, allocates standardWave (one row number
 * per column, only read here after allocation) and subscribes update to timer.refresh. On each
 * tick update checks ArbitraryGenerator.newStandardWaveIsReady and, when it is set, updateImage
 * paints white grid lines and then the trace, joining columns with vertical runs and soft alpha
 * edges, before the flag is cleared. The subscription is removed when the hosting window closes.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DorviVan
{
    public partial class arbStandardPlot : UserControl
    {
        /// <summary>
        /// Plot size in pixels; every byte offset in updateImage assumes rows of 4 * plotterWidth
        /// bytes, the same stride passed to WritePixels.
        /// </summary>
        private int plotterWidth = 150;
        private int plotterHeight = 140;
        /// <summary>
        /// Largest value of an 8-bit colour or alpha channel.
        /// </summary>
        private int fullColor = 255;

        private int[] signal;
        /// <summary>
        /// The plot size is exposed through static fields, set each time an instance is
        /// constructed.
        /// </summary>
        public static int pwStandard;
        public static int phStandard;
        /// <summary>
        /// Gives the trace's row for each column, with 0 at the top; values must lie in
        /// 0..plotterHeight-1 because they are multiplied straight into byte offsets. Each
        /// constructor call replaces it with a new all-zero array.
        /// </summary>
        public static int[] standardWave;

        public arbStandardPlot()
        {
            InitializeComponent();
            pwStandard = plotterWidth;
            phStandard = plotterHeight;
            standardWave = new int[plotterWidth];
            signal = new int[plotterWidth];
            // update runs on every timer.refresh tick but redraws only when a new wave has been
            // flagged.
            timer.refresh += new EventHandler(update);

            this.Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                // Removing a new EventHandler works because delegates for the same instance and
                // method compare equal; without it the event would keep a reference to this
                // control after its window closes.
                if (window != null) window.Closed += delegate { timer.refresh -= new EventHandler(update); };
            };
            reset();
        }

        
        /// <summary>
        /// It polls a shared flag and is not told what changed, so it always redraws from the whole
        /// of standardWave.
        /// </summary>
        public void update(object o, EventArgs sender)
        {
            if (ArbitraryGenerator.newStandardWaveIsReady)
            {
                try
                {
                    // Any exception while drawing is swallowed, so img keeps its previous image;
                    // the flag is still cleared below, so the same wave is not retried until it is
                    // flagged again.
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
            // A new bitmap is made for each redraw; Bgra32 stores each pixel as four bytes in B,
            // G, R, A order, which every write below follows.
            var bmp = new WriteableBitmap((int)img.Width, (int)img.Height, 96, 96, PixelFormats.Bgra32, null);
           Int32Rect r = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);

            // Nearest-neighbour scaling keeps one-pixel lines sharp if the image is stretched.
            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
            
            // The buffer starts all zero, so any pixel that is never drawn stays fully
            // transparent.
            byte[] arr = new byte[(int)img.Width * (int)img.Height * bmp.Format.BitsPerPixel / 4];
          
            int index;
            int pixelIndex;

            int op = fullColor;  //opacity
            int B = 0;
            int G = fullColor;
            int R = fullColor;
            int pixelColorIndex = 0;
            int alphaStep = 0;

            // prevPixelValue carries the alpha being applied, zeroCounter counts the columns of
            // the current flat run (1 for its first column), and bottomDir holds the direction of
            // the last non-flat step (+1 down, -1 up), starting downward.
            int prevPixelValue;
            int pixelDiff = 0;
            int firstZeroPointIndex = 0;
            int zeroCounter = 1;
            int bottomDir = 1;
            int arrFirstIndexForCurrentDirectonStart;

            //vertical gridlines
            B = fullColor;
            G = fullColor;
            R = fullColor;
            op = fullColor / 2;
            // Despite the comment above, each pass fills one pixel per column on rows 10, 20, ...,
            // 130 (plotterHeight / 14 = 10), so these are horizontal lines; row 70 (i == 7) is
            // opaque as the centre line and the rest are at alpha 127.
            for (int xIndex = 0; xIndex < plotterWidth; xIndex++)
            {
                for (int i = 1; i < 14; i++)
                {
                    if (i == 7) op = fullColor;
                    else op = fullColor / 2;
                    index = index = xIndex * 4 + i * (plotterHeight / 14) * 4 * plotterWidth;
                  
                    arr[index] = (byte)B; // B
                    arr[index+1] = (byte)G; // G
                    arr[index+2] = (byte)R; // R
                    arr[index+3] = (byte)op; // A
                   
                }
            }
            
            //horizontal gridlines
            for (int yIndex = 0; yIndex < plotterHeight; yIndex++)
            {
                // This loop fills columns 15, 30, ..., 135 (plotterWidth / 10 = 15) on every row;
                // column 75 (j == 5) is opaque and the rest are at half alpha.
                for (int j = 1; j < 10; j++)
                {
                    if (j == 5) op = fullColor;
                    else op = fullColor / 2;
                    index = index = (j * plotterWidth / 10) * 4 + yIndex * 4 * plotterWidth;
                    arr[index] = (byte)B; // B
                    arr[index+1] = (byte)G; // G
                    arr[index+2] = (byte)R; // R
                    arr[index+3] = (byte)op; // A
                }
            }

            B = 18;
            G = 168;
            R = fullColor;
            op = fullColor;

            // Column 0 has no predecessor, so its trace pixel is set directly at row
            // standardWave[0].
            index = standardWave[0] * 4 * plotterWidth;
            arr[index] = (byte)B; // B
            arr[index+1] = (byte)G; // G
            arr[index+2] = (byte)R; // R
            arr[index + 3] = (byte)op; // A


            zeroCounter = 1;
            for (int xIndex = 1; xIndex < plotterWidth; xIndex++)
            {
                pixelColorIndex = 1;

                // Byte offset of this column's trace pixel: 4 bytes per column plus 4 *
                // plotterWidth bytes per row.
                index = (xIndex << 2) + standardWave[xIndex] * 4 * plotterWidth;

                pixelDiff = standardWave[xIndex] - standardWave[xIndex - 1];
                // Forcing a step of 1 at the last column makes a flat run that reaches the right
                // edge still get flushed by the else branch.
                if (xIndex == plotterWidth - 1 && pixelDiff == 0) pixelDiff = 1;

                // +1 means the wave moves down the image (to a higher row), -1 means it moves up.
                if (pixelDiff < 0) pixelColorIndex = -1;

                if (pixelDiff == 0) zeroCounter++;
                else
                {
                    // A flat run ends here; it began zeroCounter columns back. Its pixels are
                    // drawn opaque and the row beside them is tinted: a run of 4 at op 255 gives
                    // alphaStep 63, and the alpha ramps 0, 63, 126, 189 along the run.
                    firstZeroPointIndex = ((xIndex - zeroCounter) << 2) + standardWave[xIndex - zeroCounter] * 4 * plotterWidth;
                    arrFirstIndexForCurrentDirectonStart = firstZeroPointIndex;
                    alphaStep = op / zeroCounter;

                    for (int j = 0; j < zeroCounter; j++)
                    {
                        arr[firstZeroPointIndex] = (byte)B; // B
                        arr[firstZeroPointIndex + 1] = (byte)G; // G
                        arr[firstZeroPointIndex + 2] = (byte)R; // R
                        arr[firstZeroPointIndex + 3] = (byte)op; // A
                      
                        firstZeroPointIndex = arrFirstIndexForCurrentDirectonStart+ (j << 2);
                        pixelIndex = firstZeroPointIndex + pixelColorIndex * 4 * plotterWidth;

                        // Same direction as the previous step (a staircase): the neighbour row on
                        // the side the wave is heading fades in, and the opposite row fades out
                        // (255, 192, 129, 66 in the example). Alpha is only ever raised, so
                        // earlier drawing is kept. A change of direction (a peak or trough)
                        // instead paints the neighbour row solid.
                        if (bottomDir == pixelColorIndex)
                        {
                            arr[pixelIndex] = (byte)B; // B
                            arr[pixelIndex+1] = (byte)G; // G
                            arr[pixelIndex+2] = (byte)R; // R
                            prevPixelValue = (byte)(j * alphaStep);
                            if (arr[pixelIndex+3] < prevPixelValue) arr[pixelIndex+3] = (byte)prevPixelValue;
                           
                            pixelIndex = firstZeroPointIndex - pixelColorIndex * 4 * plotterWidth;
                            // When the opposite side is upward, this guards the row above row 0.
                            if (pixelIndex >= 0)
                            {
                                arr[pixelIndex] = (byte)B; // B
                                arr[pixelIndex+1] = (byte)G; // G
                                arr[pixelIndex+2] = (byte)R; // R
                                prevPixelValue = (byte)(op - prevPixelValue);
                            if (arr[pixelIndex+3] < prevPixelValue) arr[pixelIndex+3] = (byte)prevPixelValue;                        
                            }
                        }
                        else
                        {
                            arr[pixelIndex] = (byte)B; // B
                            arr[pixelIndex + 1] = (byte)G; // G
                            arr[pixelIndex + 2] = (byte)R; // R
                            arr[pixelIndex + 3] = (byte)op; // A
                          
                        }

                        firstZeroPointIndex = arrFirstIndexForCurrentDirectonStart + (j << 2);
                    }

                    // The step from column xIndex-1 to xIndex is drawn as a vertical run in column
                    // xIndex-1. alphaStep divides full alpha by the step height, since
                    // pixelColorIndex * pixelDiff is the absolute difference.
                    bottomDir = pixelColorIndex;
                    zeroCounter = 1;
                    firstZeroPointIndex = ((xIndex - 1) << 2) + standardWave[xIndex - 1] * 4 * plotterWidth;
                    arrFirstIndexForCurrentDirectonStart = firstZeroPointIndex;
                    alphaStep = op / (pixelColorIndex * pixelDiff); 

                    int i = 0;
                    int indexV = 0;
                    // A row adds a whole stride to the offset, so comparing offsets multiplied by
                    // the direction stops the walk on reaching the target pixel. Example: for a
                    // step from row 50 down to 53, alphaStep is 85. The walk paints rows 50, 50,
                    // 51, 52 of column xIndex-1, while the right neighbour's alpha rises 0, 85,
                    // 170, 255 and the left one's falls 255, 170, 85, 0.
                    while (firstZeroPointIndex *pixelColorIndex < index *pixelColorIndex)
                    {
                        arr[firstZeroPointIndex] = (byte)B; // B
                        arr[firstZeroPointIndex + 1] = (byte)G; // G
                        arr[firstZeroPointIndex + 2] = (byte)R; // R
                        arr[firstZeroPointIndex + 3] = (byte)fullColor; // A

                        prevPixelValue = (byte)(i * alphaStep);
                        arr[firstZeroPointIndex + 4] = (byte)B; // B
                        arr[firstZeroPointIndex + 5] = (byte)G; // G
                        arr[firstZeroPointIndex + 6] = (byte)R; // R
                        if (arr[firstZeroPointIndex + 7] < prevPixelValue) arr[firstZeroPointIndex + 7] = (byte)prevPixelValue;

                        int alphaIndex = firstZeroPointIndex + 7;
                        // At column 1 the left neighbour would be column -1, so the fading alpha
                        // is applied to the right neighbour instead, and only if it is larger.
                        if (xIndex > 1)
                        {
                            arr[firstZeroPointIndex - 4] = (byte)B; // B
                            arr[firstZeroPointIndex - 3] = (byte)G; // G
                            arr[firstZeroPointIndex - 2] = (byte)R; // R
                            alphaIndex = firstZeroPointIndex - 1;
                        }

                        prevPixelValue = (byte)(op - prevPixelValue);
                        if (arr[alphaIndex] < prevPixelValue) arr[alphaIndex] = (byte)prevPixelValue;

                        // indexV / pixelDiff stays 0 until indexV reaches the full step, so the
                        // walk moves straight up or down and shifts one column right only on its
                        // last move, landing exactly on index.
                        firstZeroPointIndex = arrFirstIndexForCurrentDirectonStart + (indexV / pixelDiff << 2) + indexV * 4 * plotterWidth;

                        i++;
                        indexV += pixelColorIndex;
                    }                  
                }
            }

            // The plot is copied from the start of arr with a stride of 4 * plotterWidth bytes.
            bmp.WritePixels(r, arr, 4 * plotterWidth, 0);
            img.Source = bmp;
        }
    }
}
