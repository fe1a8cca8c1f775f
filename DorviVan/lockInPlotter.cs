/*
 * Draws channel 1's spectrum as a Bgra32 bitmap on every timer.refresh tick, provided
 * SignalGenerator.dataIsGood is set. updateImage runs the chain: FFT data points are windowed,
 * turned into amplitudes by calculateAmplitudePlot, reduced to SignalGenerator.numData columns by
 * decimate, and mapped from dB to pixel rows. The rows are then optionally averaged, clamped,
 * peak-held, stretched to the screen width by resizeTheSignalToFitTheScreen and drawn by
 * makeThePixels. Screen size, scales, modes and change flags all come from static members of
 * lockIn. updateImage clears the two change flags at the end of each frame, so averaging and peak
 * hold restart for that one frame only. In history mode, historyPixels carries fading copies of
 * earlier frames into each new bitmap.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Size = System.Windows.Size;
using Microsoft.Win32;
using System.Windows.Controls;

namespace DorviVan
{
    /// <summary>
    /// Interaction logic for lockInPlotter.xaml
    /// </summary>
    public partial class lockInPlotter : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// SNR of the last channel 1 frame, from signalToNoiseRatio.getSNR over 0 to the Nyquist
        /// frequency; public static, so it is readable without an instance.
        /// </summary>
        public static double ch1SNR = 0;
        public static double ch2SNR = 0;

        
        /// <summary>
        /// BGRA bytes of the frame being built; each pixel is 4 bytes in B, G, R, A order at offset
        /// 4 * (row * width + column). It is replaced by a one-byte array after each frame is
        /// written out.
        /// </summary>
        byte[] pixels;
        /// <summary>
        /// Output of resizeTheSignalToFitTheScreen: one pixel row per screen column, read by
        /// makeThePixels.
        /// </summary>
        int[] resizedSignal;
        /// <summary>
        /// Persistent BGRA image for history mode, sized 4 * height * width; reallocated only when
        /// lockIn reports a window resize, and zeroed whenever history mode is toggled.
        /// </summary>
        byte[] historyPixels;
        /// <summary>
        /// Averaging store indexed [column, age]; age 0 is the newest frame and higher ages are
        /// older ones, up to lockIn.LnumberOfAverages.
        /// </summary>
        int[,] signalTempCh1;
        /// <summary>
        /// Peak-hold memory: the smallest pixel row seen per column, which is the highest amplitude
        /// because rows grow downward from the top of the plot.
        /// </summary>
        int[] ch1PeakDetectMin;
        public static int[] Lch1SignalRef; //This is used as a reference signal

        /// <summary>
        /// True while img is detached from mainGrid, so update re-adds it only once when a channel
        /// is turned back on.
        /// </summary>
        bool imageIsRemoved = false;
        
        /// <summary>
        /// keepData is this frame's history-mode state and previousKeepData the last frame's; a
        /// difference between them clears historyPixels.
        /// </summary>
        bool keepData = false;
        bool previousKeepData = false;

        /// <summary>
        /// N comes from the parent lockIn each frame; fftLength is N * 512.
        /// </summary>
        int N;
        int fftLength;

        /// <summary>
        /// Full-scale reference level in dB: 20 * log10(2^16.5) = 16.5 * 6.0206, about 99.3 dB.
        /// Amplitudes are plotted as dB below this value.
        /// </summary>
        double peak = 20.0 * Math.Log10(Math.Pow(2.0, 16.0 + 0.5));

        /// <summary>
        /// Pixels per vertical division; numData / 10 is integer division before the conversion to
        /// double, so 512 would give 51.0.
        /// </summary>
        double pixelPerDiv = SignalGenerator.numData / 10;
        int pixelSize = SignalGenerator.numData * SignalGenerator.numData;
        int ch1NumberOfSignalSummation;
        int ch2NumberOfSignalSummation;
        /// <summary>
        /// Clamp range for plotted rows: no row is drawn above row 1 or below row numData - 1.
        /// </summary>
        int upperLimit = SignalGenerator.numData - 1;
        int lowerLimit = 1;

        byte fullColor = 255;


        //========================
        // Constructor
        //=======================
        public lockInPlotter()
        {
            ch1PeakDetectMin = new int[SignalGenerator.numData];
            InitializeComponent();
            // Each refresh tick calls update; the handler is removed when the hosting window
            // closes, so a closed window stops receiving ticks. Removing a new
            // EventHandler(update) works because delegates with the same target and method compare
            // equal.
            timer.refresh += new EventHandler(update);

            this.Loaded += (sender, e) =>
            {
                // Window.GetWindow finds a window only once the control is in its tree, which is
                // why the lookup waits for Loaded.
                Window win = Window.GetWindow(this);
                if (win != null)
                {
                    win.Closed += (sender2, e2) => timer.refresh -= new EventHandler(update);
                }
            };

            GC.Collect();
        }
        //==================================

        //==============================
        // Update Image Function
        //=============================

        void updateImage()
        { 


            // Keeps the control, image and grid at the screen size set in lockIn; img.Width and
            // img.Height then fix the bitmap size used below.
            if (this.Width != lockIn.LspectrumScreenWidth)
            {
                this.Width = lockIn.LspectrumScreenWidth;
                img.Width = this.Width;
                mainGrid.Width = this.Width;
            }
            if (this.Height != lockIn.LspectrumScreenHeight)
            {
                this.Height = lockIn.LspectrumScreenHeight;
                img.Height = this.Height;
                mainGrid.Height = this.Height;
            }

            // Expects the control to sit directly in a Grid whose Parent is a lockIn; otherwise
            // the cast throws and update discards the frame.
            Grid delete = (Grid)this.VisualParent;
            N = ((lockIn)delete.Parent).getN();
            // Shifting by 9 multiplies by 512, e.g. N = 4 gives 2048 samples.
            fftLength = N << 9;


            byte ch1RedColor = lockIn.Lch1C.R;
            byte ch1GreenColor = lockIn.Lch1C.G;
            byte ch1BlueColor = lockIn.Lch1C.B;


            int[] signal = new int[SignalGenerator.numData];
            double[] signalFft = new double[fftLength];

            keepData = false;

            if (lockIn.Lhistory)
            {
                keepData = true;
            }


            // A resize leaves the old history buffer the wrong size, so a new zero-filled one with
            // 4 bytes per pixel replaces it and the flag is consumed.
            if (lockIn.LwindowResizingIstakingPlaceForThePlotter)
            {
                historyPixels = new byte[(int)(4 * img.Height * img.Width)];
                lockIn.LwindowResizingIstakingPlaceForThePlotter = false;
            }
            // XOR is true only when history mode was just switched on or off, so old traces never
            // appear in a newly started history.
            if (keepData ^ previousKeepData)
            {
                zeroHistoryPixels();
            }

            previousKeepData = keepData;


            // A new bitmap is created every frame at the current image size, at 96 DPI.
            WriteableBitmap bmp = new WriteableBitmap(
                        (int)img.Width,
                        (int)img.Height, 96, 96,
                        PixelFormats.Bgra32, null);
            Int32Rect rect = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);
            // Nearest-neighbour scaling keeps one-pixel trace lines sharp if the image is
            // stretched.
            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);

            pixels = new byte[(int)(img.Width * img.Height * (bmp.Format.BitsPerPixel / 4))];

            //======================
            // Channel 1 Processing
            //======================

            if (Oscilloscope.ch1On)
            {
                // Fills an fftLength-sample buffer with channel 1 data; windowing, amplitude
                // calculation and decimation all rewrite this same array in place.
                signalFft = SignalGenerator.getFFTDataPointsCh1(fftLength);

                windowFunction.Windows(lockIn.Lch1WindowsIndex, signalFft);
                //------------
                //Calculating the amplitude plot
                calculateAmplitudePlot(signalFft);
                //-------------

                ch1SNR = signalToNoiseRatio.getSNR(signalFft, 0d, SignalGenerator.Nyquist);
                // Converts the peak amplitude found by getSNR to dB below full scale and stores it
                // on lockIn.
                lockIn.Lch1PeakAmplitude = peak - 20.0 * Math.Log10(signalToNoiseRatio.peakAmplitude);


                // After this call the first numData entries hold one value per plot column over
                // the bin range Lstart to Lstop.
                decimate(signalFft, lockIn.Lstart, lockIn.Lstop);

                for (int i = 0; i < SignalGenerator.numData; i++)
                {
                    // Maps amplitude to a pixel row counted from the top: row = (peak - dB) /
                    // dBDiv * pixelPerDiv + pixelPerDiv, so full scale sits one division below the
                    // top. Example: dBDiv 10, pixelPerDiv 50 and a value 20 dB below peak give 2 *
                    // 50 + 50 = 150.
                    signalFft[i] = ((peak - (20.0 * Math.Log10(signalFft[i]))) / lockIn.Lch1dBDiv) * pixelPerDiv + pixelPerDiv;
                }


                if (lockIn.Laverage)
                {
                    // The number of frames averaged grows by one per frame up to
                    // LnumberOfAverages; any settings change restarts it at 1, so frames taken
                    // with old settings drop out of the mean.
                    if( (!lockIn.Lch1SettinghasChanged) && (!lockIn.LbandwidthOrTiminghasChanged))
                    {
                        ch1NumberOfSignalSummation++;

                        if (ch1NumberOfSignalSummation > lockIn.LnumberOfAverages)
                        {
                            ch1NumberOfSignalSummation = lockIn.LnumberOfAverages;
                        }
                    }
                    else
                    {
                        ch1NumberOfSignalSummation = 1;
                    }

                    //--------------
                    //Shifting Column Data
                    //---------------

                    int[] Ch1TempCh1 = new int[lockIn.LnumberOfAverages];

                    // A new store is needed on first use or when the average count changes; its
                    // contents start at zero, so the count also restarts.
                    if (signalTempCh1 == null || signalTempCh1.GetLength(1) != lockIn.LnumberOfAverages)
                    {
                        signalTempCh1 = new int[SignalGenerator.numData, lockIn.LnumberOfAverages];
                        ch1NumberOfSignalSummation = 1;
                    }

                    // Moves every column's history one age older and drops the oldest, freeing age
                    // 0 for the new frame. With 4 averages, ages 0, 1, 2 become 1, 2, 3.
                    for (int L = 0; L < SignalGenerator.numData; L++)
                    {
                        Ch1TempCh1 = new int[lockIn.LnumberOfAverages];
                        //Shifting the data forward
                        for (int S = 1; S < lockIn.LnumberOfAverages; S++)
                        {
                            Ch1TempCh1[S] = signalTempCh1[L, S - 1];
                        }

                        //Writing the new shifted sequence to the original array
                        for (int S = 1; S < lockIn.LnumberOfAverages; S++)
                        {
                            signalTempCh1[L, S] = Ch1TempCh1[S];
                        }

                    }
                    //------------
                    //Shifting Row Data
                    //------------

                    for (int L = 0; L < SignalGenerator.numData; L++)
                    {
                        // Stores the new frame at age 0; the cast to int drops fractional rows.
                        signalTempCh1[L, 0] = (int)signalFft[L];

                        signal[L] = 0;

                    }
                    //Summing the values for average
                    for (int L = 0; L < SignalGenerator.numData; L++)
                    {

                        // Only the first ch1NumberOfSignalSummation ages are summed, so
                        // zero-filled slots never pull the mean toward row 0. Example: rows 100,
                        // 110 and 120 sum to 330 and divide to 110; the integer division
                        // truncates.
                        for (int S = 0; S < ch1NumberOfSignalSummation; S++)
                        {
                            signal[L] = signalTempCh1[L, S] + signal[L];
                        }
                    }
                    //Averaging

                    for (int L = 0; L < SignalGenerator.numData; L++)
                    {
                        signal[L] = signal[L] / ch1NumberOfSignalSummation;
                    }

                }
                else
                {
                    // Without averaging, the row values are copied straight through, truncated to
                    // int.
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        signal[j] = (int)signalFft[j];
                    }
                }

            }
            //======================

            for (int j = 0; j < SignalGenerator.numData; j++)
            {

                // Clamps each row into lowerLimit..upperLimit and publishes it in Lch1SignalRef;
                // with channel 1 off, signal stays all zero and nothing is clamped or published.
                if (Oscilloscope.ch1On)
                {
                    if (signal[j] < lowerLimit)
                    {
                        signal[j] = lowerLimit;
                    }

                    if (signal[j] > upperLimit)
                    {
                        signal[j] = upperLimit;
                    }

                    Lch1SignalRef[j] = signal[j];
                }
            }



            //======================
            //Reference Trace
            //======================
            if (lockIn.LshowRefSignal)
            {
                // The reference trace is drawn first in white, so channel 1 writes its colours
                // over it where they overlap. Any exception shows a message and turns the
                // reference display off, so the message is not repeated every tick.
                try
                {
                    makeThePixels(fullColor, fullColor, fullColor, lockIn.LrefSignal);
                }
                catch
                {
                    MessageBox.Show("Please Load the proper reference plot.");
                    lockIn.LshowRefSignal = false;
                }
            }

            //====================
            // Peak hold Mode
            //====================
            if (Oscilloscope.ch1On)
            {
                if (lockIn.LpeakHold)
                {
                    // A settings change resets the held values to the bottom row before the new
                    // frame is merged.
                    if (lockIn.Lch1SettinghasChanged || lockIn.LbandwidthOrTiminghasChanged)
                    {
                        initializeCh1PeakDetect();
                    }
                    // Keeps the smallest row per column, i.e. the highest level seen; the held
                    // values then replace the live trace.
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        if (signal[j] < ch1PeakDetectMin[j])
                        {
                            ch1PeakDetectMin[j] = signal[j];
                        }
                    }
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        signal[j] = ch1PeakDetectMin[j];
                    }

                }
                //====================

                makeThePixels(ch1RedColor, ch1GreenColor, ch1BlueColor, signal);

            }
            //=================================
            // Manage fading away signals
            //=================================
            if (keepData)
            {
                // Fading step per frame for alpha above 130. For example, 5 signals give 26, so
                // alpha 255 falls to 229, 203, 177, 151 and 125, and is cleared on the next frame.
                // In forever mode the step is 8, and alpha stops at 127, the first value not above
                // 130, so old traces stay faintly visible instead of being cleared.
                int subractForFading = 130 / lockIn.LnumberOfSignalsInSAhistoryMode;
                
                if (lockIn.LhistographForever)
                {
                    subractForFading = 8;
                }

                for (int i = 0; i < historyPixels.Length / 4; i++)
                {
                    int bb = 4 * i;
                    int gg = bb + 1;
                    int rr = bb + 2;
                    int aa = bb + 3;
                    if (historyPixels[aa] > 130)
                    {
                        historyPixels[aa] = (byte)(historyPixels[aa] - subractForFading);
                    }
                    else if (!lockIn.LhistographForever)
                    {
                        historyPixels[aa] = 0;
                    }

                    // A pixel drawn this frame replaces the history pixel, while an empty one
                    // shows the faded history instead, so new traces always sit on top.
                    if (pixels[aa] > 0)
                    {
                        historyPixels[bb] = pixels[bb];
                        historyPixels[gg] = pixels[gg];
                        historyPixels[rr] = pixels[rr];
                        historyPixels[aa] = pixels[aa];
                    }
                    else
                    {
                        pixels[bb] = historyPixels[bb];
                        pixels[gg] = historyPixels[gg];
                        pixels[rr] = historyPixels[rr];
                        pixels[aa] = historyPixels[aa];

                    }

                    // Either way, history now matches the frame just shown.
                    historyPixels[bb] = pixels[bb];
                    historyPixels[gg] = pixels[gg];
                    historyPixels[rr] = pixels[rr];
                    historyPixels[aa] = pixels[aa];

                }
            }

            // Stride is 4 bytes per pixel times the width in pixels.
            bmp.WritePixels(rect, pixels, (int)(4 * img.Width), 0);
            img.Source = bmp;
            // Drops the reference to the large frame buffer until the next frame allocates a new
            // one.
            pixels = new byte[1];


            for (int j = 0; j < SignalGenerator.numData; j++)
            {
                signal[j] = 0;
            }
            // Change flags are cleared only here, after averaging and peak hold have seen them for
            // one frame.
            lockIn.Lch1SettinghasChanged = false;
            lockIn.LbandwidthOrTiminghasChanged = false;

        }

        /// <summary>
        /// Timer handler: hides the image when both channels are off and re-adds it when either is
        /// on, then renders a frame if SignalGenerator.dataIsGood. Any exception from updateImage
        /// is discarded, so that tick ends without a new frame.
        /// </summary>
        void update(Object sender, EventArgs e)
        {
            //============================
            // Section To Hide The Plot
            //============================
            if (!Oscilloscope.ch1On && !Oscilloscope.ch2On)
            {
                mainGrid.Children.Remove(img);
                imageIsRemoved = true;
            }
            else
            {
                if (imageIsRemoved)
                {
                    mainGrid.Children.Add(img);
                    imageIsRemoved = false;
                }
            }

            if (SignalGenerator.dataIsGood)
            {
                try
                {
                    updateImage();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Clears all colour and alpha bytes so no earlier trace fades back in.
        /// </summary>
        void zeroHistoryPixels()
        {
            for (int i = 0; i < historyPixels.Length; i++)
            {
                historyPixels[i] = 0;
            }
        }

        /// <summary>
        /// Replaces the windowed time samples in signal with amplitudes. Samples are packed as
        /// interleaved real and imaginary pairs with zero imaginary parts and transformed in place;
        /// bin k is then read from temp[2k] and temp[2k + 1].
        /// </summary>
        void calculateAmplitudePlot(double[] signal)
        {
            double[] temp = new double[2 * fftLength];

            for (int i = 0; i < (2 * fftLength); i += 2)
            {
                temp[i] = signal[i / 2];
                temp[i + 1] = 0.0;
            }
            fourierTransform.FFT(temp, true);

            // Bin 0 keeps its plain magnitude, without the 2 / N scaling used for the other bins.
            signal[0] = Math.Sqrt((temp[0] * temp[0]) + (temp[1] * temp[1]));

            // Writes bins 1 to fftLength / 2 - 1; entries from fftLength / 2 upward keep their
            // time samples.
            for (int i = 2; i < fftLength; i += 2)
            {
                int j = i / 2;
                int real = i;
                int img = i + 1;

                // Single-sided amplitude 2|X| / N, then multiplied by 1.41421, an approximation of
                // the square root of two.
                signal[j] = ((2.0 * Math.Sqrt((temp[real] * temp[real]) + (temp[img] * temp[img]))) / N);
                signal[j] = 1.41421 * signal[j];

                // Exact zeros become 1.0, so the later 20 * log10 gives 0 dB instead of negative
                // infinity.
                if (signal[j] == 0.0)
                {
                    signal[j] = 1.0;
                }
            }

        }

        /// <summary>
        /// Reduces the bins from start to stop to numData values written at the front of signal.
        /// With more than one bin per column it keeps the maximum of each group so narrow peaks
        /// survive; e.g. start 0, stop 2048 and numData 512 give a skip of 4, and signal[1] becomes
        /// the largest of bins 4 to 7. For start &gt;= 0 each write index j never passes the read
        /// position i, so reusing the array does not overwrite bins still to be read.
        /// </summary>
        void decimate(double[] signal, int start, int stop)
        {
            int skipFactor = (stop - start) / SignalGenerator.numData;

            if (skipFactor > 1)
            {
                for (int i = start; i < stop; i += skipFactor)
                {
                    int j = (i - start) / skipFactor;
                    signal[j] = signal[i];

                    for (int k = 0; k < skipFactor; k++)
                    {
                        int p = i + k;
                        if (signal[p] > signal[j])
                        {
                            signal[j] = signal[p];
                        }
                    }
                }
            }
            else
            {
                // With a skip of 0 or 1, the range is shifted to the front without reduction,
                // taking numData bins from start.
                for (int j = 0; j < SignalGenerator.numData; j++)
                {
                    signal[j] = signal[start + j];
                }
            }
        }

        /// <summary>
        /// Stretches the numData-row trace to LspectrumScreenWidth columns in linear steps and
        /// scales rows by LamplitudeFactorDueToWindowResizing. Each source sample t fills a run of
        /// about the decimation factor in columns, rising by dT per column toward sample t + 1.
        /// </summary>
        void resizeTheSignalToFitTheScreen(int[] signal)
        {
            resizedSignal = new int[lockIn.LspectrumScreenWidth];

            for (int i = 0; i < lockIn.LspectrumScreenWidth; i++)
            {
                double index = i * 1.0 / lockIn.LdecimationFactorDueToWindowResizing;
                int t = (int)index;
                double dT = 1.0;

                if (t < SignalGenerator.numData - 1)
                {
                    dT = (signal[t + 1] - signal[t]) / lockIn.LdecimationFactorDueToWindowResizing;
                }

                double decimationFactor = lockIn.LdecimationFactorDueToWindowResizing;

                // Near the right edge, the run is shortened by one column.
                if ((i + decimationFactor) > (lockIn.LspectrumScreenWidth - 1))
                {
                    decimationFactor = decimationFactor - 1;
                }
                for (int j = 0; j < decimationFactor; j++)
                {
                    resizedSignal[i + j] = (int)(lockIn.LamplitudeFactorDueToWindowResizing * (signal[t] + j * dT));
                }
                // Jumps past the run just filled; if that lands on a later source sample, i steps
                // back one so the loop's own increment lands exactly on it. Example with factor 2:
                // i = 0 fills columns 0 and 1, i becomes 2, s = 1 > t = 0 so i becomes 1, and the
                // next pass starts at column 2 with t = 1.
                i += (int)decimationFactor;

                int s = (int)(1.0 * i / lockIn.LdecimationFactorDueToWindowResizing);

                if (s > t)
                {
                    i--;
                }
            }
            // The last column always takes the scaled last sample.
            resizedSignal[lockIn.LspectrumScreenWidth - 1] = (int)(lockIn.LamplitudeFactorDueToWindowResizing * signal[SignalGenerator.numData - 1]);
        }

        //***********************
        // Make The Pixels
        //***********************

        void makeThePixels(int redColor, int greenColor, int blueColor, int[] signal)
        {
            // Draws signal as an anti-aliased line into pixels after stretching it to screen
            // width. Runs of columns where the row does not change are held back in countx and
            // drawn when the row next changes, with shaded rows above and below. Each row change
            // is drawn as a vertical segment with alpha ramps on the pixels to its left and right.
            // Alpha is only ever raised, so overlapping traces keep the stronger value.
            resizeTheSignalToFitTheScreen(signal);

            int fullColor = 255;
            int R = redColor;
            int G = greenColor;
            int B = blueColor;

            int rowNumber;
            int columnNumber = 0;

            int index = 0;
            int z = 1;
            int previousDirection = 1;
            int startIndex = 0;
            int temp = 0;

            // A first row under 100 is replaced by the second column's row.
            if (resizedSignal[0] < 100)
            { resizedSignal[0] = resizedSignal[1]; }

            // Byte offset of row r, column c is 4 * c + r * 4 * width; e.g. width 800, row 10 and
            // column 3 give 12 + 32000 = 32012.
            index = (resizedSignal[0] * 4) * (int)img.Width;
            pixels[index] = (byte)B;
            pixels[index + 1] = (byte)G;
            pixels[index + 2] = (byte)R;
            pixels[index + 3] = (byte)fullColor;

            int countx = 1;

            for (int j = 1; j < (img.Width); j++)
            {
                int ph = 1;
                index = (j << 2) + resizedSignal[j] * 4 * (int)img.Width;
                z = resizedSignal[j] - resizedSignal[j - 1];

                // A flat run reaching the last column gets a forced change of 1, so the pending
                // run is flushed and drawn.
                if (j == (img.Width - 1) && z == 0)
                {
                    z = 1;
                }


                // ph is the direction of the step: +1 moving down the bitmap, -1 moving up.
                if (z < 0) { ph = -1; }

                if (z != 0)
                {
                    startIndex = ((j - countx) << 2) + (resizedSignal[j - countx]) * 4 * (int)img.Width;
                    columnNumber = startIndex;
                    // Flushes the flat run of countx columns ending at column j - 1. When the
                    // direction matches the previous step, the neighbouring rows fade across the
                    // run, with alpha i * 255 / countx on one side and its complement on the
                    // other. On a direction change, the neighbour toward the new step is drawn
                    // fully opaque.
                    temp = fullColor / countx;

                    for (int i = 0; i < countx; i++)
                    {
                        pixels[startIndex] = (byte)B;
                        pixels[startIndex + 1] = (byte)G;
                        pixels[startIndex + 2] = (byte)R;
                        pixels[startIndex + 3] = (byte)fullColor;
                        startIndex = columnNumber + (i << 2);
                        rowNumber = startIndex + ph * 4 * (int)img.Width;
                        if (previousDirection == ph)
                        {

                            pixels[rowNumber] = (byte)B;
                            pixels[rowNumber + 1] = (byte)G;
                            pixels[rowNumber + 2] = (byte)R;
                            byte tempM = (byte)(i * temp);
                            if (pixels[rowNumber + 3] < tempM)
                            {
                                pixels[rowNumber + 3] = (byte)tempM;
                            }
                            rowNumber = startIndex - ph * 4 * (int)img.Width;
                            pixels[rowNumber] = (byte)B;
                            pixels[rowNumber + 1] = (byte)G;
                            pixels[rowNumber + 2] = (byte)R;
                            tempM = (byte)(fullColor - tempM);
                            if (pixels[rowNumber + 3] < tempM)
                            {
                                pixels[rowNumber + 3] = (byte)tempM;
                            }
                        }
                        else
                        {
                            pixels[rowNumber] = (byte)B;
                            pixels[rowNumber + 1] = (byte)G;
                            pixels[rowNumber + 2] = (byte)R;
                            pixels[rowNumber + 3] = (byte)fullColor;
                        }
                        startIndex = columnNumber + (i << 2);

                    }
                    previousDirection = ph;
                    countx = 1;
                    startIndex = ((j - 1) << 2) + (resizedSignal[j - 1]) * 4 * (int)img.Width;
                    columnNumber = startIndex;
                    // Alpha step for the vertical segment, 255 / |z|; e.g. a change of 5 rows
                    // gives 51 per row.
                    temp = fullColor / (ph * z);
                    int ka = 0;
                    int aa = 0;

                    // Walks row by row from the previous point toward the current one. aa / z
                    // stays 0 until aa reaches z, so the segment is drawn down column j - 1 and
                    // the loop ends on reaching the current point. The right-hand neighbour's
                    // alpha rises with ka * temp, while the left one gets the complement.
                    while (startIndex * ph < index * ph)
                    {

                        rowNumber = startIndex;
                        pixels[rowNumber] = (byte)B;
                        pixels[rowNumber + 1] = (byte)G;
                        pixels[rowNumber + 2] = (byte)R;
                        pixels[rowNumber + 3] = (byte)fullColor;
                        byte tempM2 = (byte)(ka * temp);
                        rowNumber = startIndex + 4;
                        pixels[rowNumber] = (byte)B;
                        pixels[rowNumber + 1] = (byte)G;
                        pixels[rowNumber + 2] = (byte)R;
                        if (pixels[rowNumber + 3] < tempM2)
                        {
                            pixels[rowNumber + 3] = (byte)tempM2;
                        }
                        if (j > 1)
                        {
                            rowNumber = startIndex - 4;
                            pixels[rowNumber] = (byte)B;
                            pixels[rowNumber + 1] = (byte)G;
                            pixels[rowNumber + 2] = (byte)R;
                        }
                        tempM2 = (byte)(fullColor - tempM2);
                        if (pixels[rowNumber + 3] < tempM2)
                        {
                            pixels[rowNumber + 3] = (byte)tempM2;
                        }
                        startIndex = columnNumber + (aa / z) * 4 + aa * 4 * (int)img.Width;
                        ka += 1;
                        aa += ph;
                    }
                }
                else { countx++; }
            }
        }

        /// <summary>
        /// Sets every held row to the bottom row, numData - 1, so the first frame after a reset
        /// defines the held values.
        /// </summary>
        void initializeCh1PeakDetect()
        {
            for (int j = 0; j < SignalGenerator.numData; j++)
            {
                ch1PeakDetectMin[j] = (SignalGenerator.numData - 1);
            }
        }
        //Destructor
        ~lockInPlotter()
        { GC.Collect(); }

    }
}
