/*
 * Draws one channel's spectrum into a 512-pixel-wide BGRA bitmap on each refresh tick of the
 * shared timer, as long as generator data is good and the analyzer is not stopped. Each frame
 * takes FFT input from the signal generator and windows it. It turns the samples into single-sided
 * magnitudes, reduces the start–stop bin range to one value per column, and maps each value to a
 * screen row on a dB scale. Rows then pass through optional averaging over past frames and
 * optional peak hold, and are painted as an anti-aliased trace, after an optional stored reference
 * trace. In history mode frames are merged into a fading buffer kept between ticks, and settings
 * and change flags are read from and written back to static fields of the analyzer panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for LogicSAPlotter.xaml
    /// </summary>
    public partial class LogicSAPlotter : UserControl
    {
        #region private variables-----------------

        /// <summary>
        /// BGRA bytes of the history image, four per pixel for numData × numData pixels; kept
        /// across frames and cleared whenever history mode is switched on or off.
        /// </summary>
        private byte[] historyPixels;
        private int[] tempSignal1;
        /// <summary>
        /// Per-bin store of past rows for averaging: the first index is the bin, the second the
        /// frame age, with slot 0 holding the newest frame.
        /// </summary>
        private int[,] signalTempCh1;
        /// <summary>
        /// Smallest row seen per bin while peak hold is on; a smaller row means a stronger signal,
        /// because rows grow downward as the dB level falls.
        /// </summary>
        private int[] ch1PeakDetectMin;

        /// <summary>
        /// Rows of the latest frame after averaging and clamping but before peak hold, exposed as a
        /// static array.
        /// </summary>
        public static int[] LogicSAch1SignalRef;


        private bool imageIsRemoved = false;

        private bool keepData = false;
        private bool previousKeepData = false;
        /// <summary>
        /// SNR of the last processed frame, as returned by signalToNoiseRatio.getSNR over 0 to the
        /// Nyquist frequency.
        /// </summary>
        public static double logivCh1SNR = 0;

        /// <summary>
        /// N is read from the host panel every frame; fftLength is N times 512 samples.
        /// </summary>
        int N, fftLength;

        /// <summary>
        /// dB reference for the top of the scale, the level of a magnitude of 65536·√2; a bin at
        /// this level maps to row pixelPerDiv, one division below the top.
        /// </summary>
        double peak = 20 * Math.Log10(65536 * Math.Sqrt(2));
        /// <summary>
        /// Rows per vertical division, with ten divisions over the image height.
        /// </summary>
        double pixelPerDiv = SignalGenerator.numData / 10;
        private int pixelSize = SignalGenerator.numData * SignalGenerator.numData;

        /// <summary>
        /// Number of stored frames being averaged; it grows by one per frame up to the configured
        /// count and drops back to 1 on any setting change.
        /// </summary>
        private int ch1NumberOfSignalSummation;
        /// <summary>
        /// Rows are clamped into 1 .. numData − 1 so the neighbour pixels drawn one row above or
        /// below a trace point stay inside the pixel buffer.
        /// </summary>
        private int upperLimit = SignalGenerator.numData - 1;
        private int lowerLimit = 1;
        private byte fullColor = 255;



        #endregion
        #region constructor----------------------
        /// <summary>
        /// Buffers are allocated before InitializeComponent, and the refresh handler is removed
        /// when the hosting window closes, so frames are no longer drawn for a closed window.
        /// </summary>
        public LogicSAPlotter()
        {
            historyPixels = new byte[4 * pixelSize];
            ch1PeakDetectMin = new int[SignalGenerator.numData];
            tempSignal1 = new int[SignalGenerator.numData];
            signalTempCh1 = new int[(int)SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];
            LogicSAch1SignalRef = new int[SignalGenerator.numData];

            zeroHistoryPixels();
            InitializeComponent();
            timer.refresh += update;
            this.Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null) window.Closed += (sender2, e2) => { timer.refresh -= update; };
            };

        }

        #endregion
        #region methods---------------
        /// <summary>
        /// Builds and shows one frame; the order matters because each step rewrites signal in
        /// place: window, magnitudes, decimation, then dB-to-row mapping of the first numData
        /// entries.
        /// </summary>
        private void updateImage()
        {
            // The control has to sit in a Grid whose parent is a LogicAnalyzerSpectrumAnalyzer;
            // any other host makes these casts throw.
            Grid parent = (Grid)this.VisualParent;
            N = ((LogicAnalyzerSpectrumAnalyzer)parent.Parent).getN();
            // Example: N = 4 gives 2048 samples.
            fftLength = (N << 9);
            byte R = LogicAnalyzerSpectrumAnalyzer.logicSAch1C.R;
            byte G = LogicAnalyzerSpectrumAnalyzer.logicSAch1C.G;
            byte B = LogicAnalyzerSpectrumAnalyzer.logicSAch1C.B;

            double[] signal = new double[fftLength];

            keepData = false;
            if (LogicAnalyzerSpectrumAnalyzer.logicSAhistory) keepData = true;

            // Clearing on either edge of the history switch starts a fresh history when it is
            // turned on and drops the stale one when it is turned off.
            if (keepData ^ previousKeepData) zeroHistoryPixels();
            previousKeepData = keepData;


            // A new bitmap is created every frame and assigned to img at the end.
            WriteableBitmap wbm = new WriteableBitmap((int)img.Width, (int)img.Height, 96, 96, PixelFormats.Bgra32, null);
            Int32Rect rect = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);

            // Nearest-neighbour scaling keeps the one-pixel trace hard-edged when the image is
            // stretched.
            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
            byte[] pixels = new byte[(int)img.Width * (int)img.Height * wbm.Format.BitsPerPixel / 4];




            // The array allocated above is replaced by the one the generator returns.
            signal = SignalGenerator.getFFTDataPointsCh1((int)fftLength);

            windowFunction.Windows(LogicAnalyzerSpectrumAnalyzer.logicCh1WindowsIndex, signal);

            calculateAmplitudePlot(signal);

            // The next line reads signalToNoiseRatio.peakAmplitude after this call and expresses
            // it in dB below the peak reference.
            logivCh1SNR = signalToNoiseRatio.getSNR(signal, 0.0, SignalGenerator.Nyquist);

            LogicAnalyzerSpectrumAnalyzer.logicCh1PeakAmplitude = peak - 20 * Math.Log10(signalToNoiseRatio.peakAmplitude);

            // After this, signal[0 .. numData − 1] holds one value per screen column for the
            // chosen bin range.
            decimate(signal, LogicAnalyzerSpectrumAnalyzer.logicStart, LogicAnalyzerSpectrumAnalyzer.logicStop);

            int i;
            // Maps each level to a row: with 10 dB per division, a bin 20 dB below peak lands at
            // 2·pixelPerDiv + pixelPerDiv = 3·pixelPerDiv; larger amplitudes give smaller rows.
            for (i = 0; i < SignalGenerator.numData; i++)
            {
                signal[i] = (peak - 20 * Math.Log10(signal[i])) / LogicAnalyzerSpectrumAnalyzer.logicCh1dBDiv * pixelPerDiv + pixelPerDiv;
            }
            int ii, jj, vv;

            if (LogicAnalyzerSpectrumAnalyzer.logicSAaverage)
            {
                // Averaging restarts with just the new frame when channel settings or
                // bandwidth/timing changed since the last frame.
                if (!LogicAnalyzerSpectrumAnalyzer.logicSAch1SettinghasChanged && !LogicAnalyzerSpectrumAnalyzer.logicBandwidthOrTiminghaasChanged)
                {
                    ch1NumberOfSignalSummation++;
                    if (ch1NumberOfSignalSummation > LogicAnalyzerSpectrumAnalyzer.logicSAnumberOfAverages) ch1NumberOfSignalSummation = LogicAnalyzerSpectrumAnalyzer.logicSAnumberOfAverages;
                }
                else ch1NumberOfSignalSummation = 1;


                // Ages every stored frame by one slot through a temporary copy; the oldest slot is
                // overwritten, and slot 0 is refilled below.
                for (ii = 0; ii < SignalGenerator.numData; ii++)
                {
                    int[] temp = new int[LogicAnalyzerSpectrumAnalyzer.logicSAnumberOfAverages];
                    for (jj = 1; jj < LogicAnalyzerSpectrumAnalyzer.logicSAnumberOfAverages; jj++)
                    {
                        temp[jj] = signalTempCh1[ii, jj - 1];
                    }
                    for (vv = 1; vv < LogicAnalyzerSpectrumAnalyzer.logicSAnumberOfAverages; vv++)
                    {
                        signalTempCh1[ii, vv] = temp[vv];
                    }
                }

                // The newest frame is truncated to whole rows and stored in slot 0, and the sum
                // buffer is cleared.
                for (ii = 0; ii < SignalGenerator.numData; ii++)
                {
                    signalTempCh1[ii, 0] = (int)signal[ii];
                    tempSignal1[ii] = 0;
                }


                // Averages the newest ch1NumberOfSignalSummation frames with integer division; for
                // example, rows 100, 104 and 105 give 309 / 3 = 103.
                for (ii = 0; ii < SignalGenerator.numData; ii++)
                {
                    for (jj = 0; jj < ch1NumberOfSignalSummation; jj++)
                    {
                        tempSignal1[ii] = signalTempCh1[ii, jj] + tempSignal1[ii];
                    }

                }

                for (ii = 0; ii < SignalGenerator.numData; ii++)
                    tempSignal1[ii] = tempSignal1[ii] / ch1NumberOfSignalSummation;
            }
            else
            {
                for (ii = 0; ii < SignalGenerator.numData; ii++)
                {
                    tempSignal1[ii] = (int)signal[ii];
                }
            }
            // Clamped rows go both to the working buffer and to LogicSAch1SignalRef.
            for (ii = 0; ii < SignalGenerator.numData; ii++)
            {
                if (tempSignal1[ii] < lowerLimit) tempSignal1[ii] = lowerLimit;
                if (tempSignal1[ii] > upperLimit) tempSignal1[ii] = upperLimit;
                LogicSAch1SignalRef[ii] = tempSignal1[ii];
            }






            // paint the reference signal
            if (LogicAnalyzerSpectrumAnalyzer.logicSAshowRefSignal)
            {
                // The stored reference uses the same layout as the bitmap; a missing or too-short
                // reference array throws inside this block and is handled by the catch below.
                try
                {
                    byte refR = fullColor;
                    byte refG = fullColor;
                    byte refB = fullColor;
                    int alphaStep = 0;

                    int xTemp = 0;
                    int deltaX = 0;
                    int previousSign = 1;
                    int indexPixel = 0;

                    int targetPixel;
                    // Byte offset of a point is column·4 + row·2048, 2048 being the stride of a
                    // 512-pixel row; the first point sits at column 0.
                    targetPixel = LogicAnalyzerSpectrumAnalyzer.logicSArefSignal[0] << 11;
                    pixels[targetPixel] = refB;
                    pixels[targetPixel + 1] = refG;
                    pixels[targetPixel + 2] = refR;
                    pixels[targetPixel + 3] = fullColor;

                    int spacing = 1;

                    int i2, sign, j3, sign3, temp, temp2;

                    byte temp3;

                    // Each column closes the segment from the previous point: equal rows extend a
                    // flat run counted in spacing, and the first change of row draws that run and
                    // then a vertical stroke to the new row.
                    for (i2 = 1; i2 < SignalGenerator.numData; i2++)
                    {
                        sign = 1;
                        targetPixel = (i2 << 2) + (LogicAnalyzerSpectrumAnalyzer.logicSArefSignal[i2] << 11);
                        deltaX = LogicAnalyzerSpectrumAnalyzer.logicSArefSignal[i2] - LogicAnalyzerSpectrumAnalyzer.logicSArefSignal[i2 - 1];

                        // On the last column a still-pending flat run is forced out by treating it
                        // as a one-row step.
                        if ((i2 == 511) && (deltaX == 0)) deltaX = 1;

                        if (deltaX < 0) sign = -1;

                        if (deltaX == 0)
                        {
                            spacing++;
                        }
                        else
                        {
                            // Draws the flat run starting at column i2 − spacing, with neighbour
                            // pixels one row above and below. Their alpha ramps in opposite
                            // directions when the step keeps the previous direction; otherwise
                            // only the step-side neighbour is drawn, fully opaque. Example:
                            // spacing 4 gives alphaStep 63 and step-side alphas 0, 63, 126, 189.
                            indexPixel = ((i2 - spacing) << 2) + (LogicAnalyzerSpectrumAnalyzer.logicSArefSignal[i2 - spacing] << 11);
                            xTemp = indexPixel;
                            alphaStep = fullColor / spacing;
                            for (j3 = 0; j3 < spacing; j3++)
                            {
                                pixels[indexPixel] = refB;
                                pixels[indexPixel + 1] = refG;
                                pixels[indexPixel + 2] = refR;
                                pixels[indexPixel + 3] = fullColor;


                                indexPixel = xTemp + (j3 << 2);
                                sign3 = indexPixel + (sign << 11);

                                if (previousSign == sign)
                                {
                                    pixels[sign3] = refB;
                                    pixels[sign3 + 1] = refG;
                                    pixels[sign3 + 2] = refR;

                                    // Alpha is only ever raised here, so more opaque pixels drawn
                                    // earlier are not faded by later writes.
                                    temp3 = (byte)(j3 * alphaStep);
                                    if (pixels[sign3 + 3] < temp3) pixels[sign3 + 3] = temp3;
                                    sign3 = indexPixel - (sign << 11);
                                    pixels[sign3] = refB;
                                    pixels[sign3 + 1] = refG;
                                    pixels[sign3 + 2] = refR;
                                    temp3 = (byte)(fullColor - temp3);
                                    if (pixels[sign3 + 3] < temp3) pixels[sign3 + 3] = temp3;


                                }
                                else
                                {
                                    pixels[sign3] = refB;
                                    pixels[sign3 + 1] = refG;
                                    pixels[sign3 + 2] = refR;
                                    pixels[sign3 + 3] = fullColor;
                                }

                                indexPixel = xTemp + (j3 << 2);
                            }

                            previousSign = sign;
                            spacing = 1;
                            // Draws the vertical stroke, starting at the previous point and moving
                            // one row per step toward the new row. temp2 / deltaX stays 0 until
                            // temp2 equals deltaX, so the stroke stays in the previous column and
                            // the loop ends when the index reaches the new point.
                            indexPixel = ((i2 - 1) << 2) + (LogicAnalyzerSpectrumAnalyzer.logicSArefSignal[i2 - 1] << 11);
                            xTemp = indexPixel;
                            // Example: a 5-row step gives alphaStep 51, so the right neighbour
                            // ramps 0, 51, 102, 153, 204 while the left neighbour ramps the
                            // opposite way.
                            alphaStep = fullColor / (sign * deltaX);

                            temp = 0;
                            temp2 = 0;
                            while ((sign * indexPixel) < (sign * targetPixel))
                            {

                                sign3 = indexPixel;
                                pixels[sign3] = refB;
                                pixels[sign3 + 1] = refG;
                                pixels[sign3 + 2] = refR;
                                pixels[sign3 + 3] = fullColor;

                                temp3 = (byte)(temp * alphaStep);
                                sign3 = indexPixel + 4;
                                pixels[sign3] = refB;
                                pixels[sign3 + 1] = refG;
                                pixels[sign3 + 2] = refR;
                                if (pixels[sign3 + 3] < temp3) pixels[sign3 + 3] = temp3;



                                // For the first column sign3 is not moved left, so the
                                // complementary alpha is applied to the right neighbour instead.
                                if (i2 > 1)
                                {
                                    sign3 = indexPixel - 4;
                                    pixels[sign3] = refB;
                                    pixels[sign3 + 1] = refG;
                                    pixels[sign3 + 2] = refR;
                                }
                                temp3 = (byte)(fullColor - temp3);
                                if (pixels[sign3 + 3] < temp3) pixels[sign3 + 3] = temp3;



                                indexPixel = xTemp + ((temp2 / deltaX) << 2) + (temp2 << 11);
                                temp++;
                                temp2 = temp2 + sign;


                            }
                        }


                    }

                }
                catch
                {
                    // Reference display is turned off before the message, whose modal loop keeps
                    // the timer ticking, so the message does not repeat every tick.
                    LogicAnalyzerSpectrumAnalyzer.logicSAshowRefSignal = false;
                    MessageBox.Show("Please Load the proper reference plot.");
                }
            }

            // Peak hold keeps the smallest row, meaning the highest level, per column across
            // frames; the minima restart at the bottom row when settings change, and the held
            // values replace this frame's rows only for drawing.
            if (LogicAnalyzerSpectrumAnalyzer.logicPeakHold)
            {
                if (LogicAnalyzerSpectrumAnalyzer.logicSAch1SettinghasChanged || LogicAnalyzerSpectrumAnalyzer.logicBandwidthOrTiminghaasChanged)
                    initializeCh1PeakDetect();
                for (ii = 0; ii < SignalGenerator.numData; ii++)
                {
                    if (tempSignal1[ii] < ch1PeakDetectMin[ii])
                        ch1PeakDetectMin[ii] = tempSignal1[ii];
                }

                for (ii = 0; ii < SignalGenerator.numData; ii++)
                {
                    tempSignal1[ii] = ch1PeakDetectMin[ii];
                }
            }









            // paint the channel signal in the channel color
            int alphaStep2 = 0;
            int xTemp2 = 0;
            int deltaX2 = 0;
            int previousSign2 = 1;
            int indexPixel2 = 0;

            int targetPixel2;
            targetPixel2 = tempSignal1[0] << 11;
            pixels[targetPixel2] = B;
            pixels[targetPixel2 + 1] = G;
            pixels[targetPixel2 + 2] = R;
            pixels[targetPixel2 + 3] = fullColor;

            int spacing2 = 1;

            int i3, sign4, j4, sign6, temp4, temp5;

            byte temp6;

            // Uses the same flat-run and vertical-stroke drawing as the reference trace, applied
            // to the processed rows in the channel colour; here the column count is fixed at 512.
            for (i3 = 1; i3 < 512; i3++)
            {
                sign4 = 1;
                targetPixel2 = (i3 << 2) + (tempSignal1[i3] << 11);
                deltaX2 = tempSignal1[i3] - tempSignal1[i3 - 1];

                if (i3 == 511 && deltaX2 == 0) deltaX2 = 1;

                if (deltaX2 < 0) sign4 = -1;

                if (deltaX2 == 0)
                {
                    spacing2++;
                }
                else
                {
                    indexPixel2 = ((i3 - spacing2) << 2) + (tempSignal1[i3 - spacing2] << 11);
                    xTemp2 = indexPixel2;
                    alphaStep2 = fullColor / spacing2;
                    for (j4 = 0; j4 < spacing2; j4++)
                    {
                        pixels[indexPixel2] = B;
                        pixels[indexPixel2 + 1] = G;
                        pixels[indexPixel2 + 2] = R;
                        pixels[indexPixel2 + 3] = fullColor;


                        indexPixel2 = xTemp2 + (j4 << 2);
                        sign6 = indexPixel2 + (sign4 << 11);

                        if (previousSign2 == sign4)
                        {
                            pixels[sign6] = B;
                            pixels[sign6 + 1] = G;
                            pixels[sign6 + 2] = R;

                            temp6 = (byte)(j4 * alphaStep2);
                            if (pixels[sign6 + 3] < temp6) pixels[sign6 + 3] = temp6;
                            sign6 = indexPixel2 - (sign4 << 11);
                            pixels[sign6] = B;
                            pixels[sign6 + 1] = G;
                            pixels[sign6 + 2] = R;
                            temp6 = (byte)(fullColor - temp6);
                            if (pixels[sign6 + 3] < temp6) pixels[sign6 + 3] = temp6;


                        }
                        else
                        {
                            pixels[sign6] = B;
                            pixels[sign6 + 1] = G;
                            pixels[sign6 + 2] = R;
                            pixels[sign6 + 3] = fullColor;
                        }

                        indexPixel2 = xTemp2 + (j4 << 2);
                    }

                    previousSign2 = sign4;
                    spacing2 = 1;
                    indexPixel2 = ((i3 - 1) << 2) + (tempSignal1[i3 - 1] << 11);
                    xTemp2 = indexPixel2;
                    alphaStep2 = fullColor / (sign4 * deltaX2);

                    temp4 = 0;
                    temp5 = 0;
                    while ((sign4 * indexPixel2) < (sign4 * targetPixel2))
                    {

                        sign6 = indexPixel2;
                        pixels[sign6] = B;
                        pixels[sign6 + 1] = G;
                        pixels[sign6 + 2] = R;
                        pixels[sign6 + 3] = fullColor;

                        temp6 = (byte)(temp4 * alphaStep2);
                        sign6 = indexPixel2 + 4;
                        pixels[sign6] = B;
                        pixels[sign6 + 1] = G;
                        pixels[sign6 + 2] = R;
                        if (pixels[sign6 + 3] < temp6) pixels[sign6 + 3] = temp6;



                        if (i3 > 1)
                        {
                            sign6 = indexPixel2 - 4;
                            pixels[sign6] = B;
                            pixels[sign6 + 1] = G;
                            pixels[sign6 + 2] = R;
                        }
                        temp6 = (byte)(fullColor - temp6);
                        if (pixels[sign6 + 3] < temp6) pixels[sign6 + 3] = temp6;



                        indexPixel2 = xTemp2 + ((temp5 / deltaX2) << 2) + (temp5 << 11);
                        temp4++;
                        temp5 = temp5 + sign4;


                    }
                }


            }

            // mixing history pixels
            if (keepData)
            {
                // History alpha fades each frame by 130 divided by the number of signals to show,
                // or by a fixed 8 in forever mode. Example: with 4 signals dH = 32, so an opaque
                // pixel that is not redrawn goes 255, 223, 191, 159, 127 and is cleared on the
                // next frame.
                int dH = 130 / LogicAnalyzerSpectrumAnalyzer.logicNumberOfSignalsInSAhistoryMode;
                if (LogicAnalyzerSpectrumAnalyzer.logicSAhistographForever) dH = 8;
                for (i = 0; i < pixelSize; i++)
                {
                    int tempI;
                    tempI = 4 * i;
                    int tempI1 = tempI + 1, tempI2 = tempI + 2, tempI3 = tempI + 3;
                    // Pixels drawn this frame are merged into the fading history, which is then
                    // copied back for display.
                    if (historyPixels[tempI3] > 130) historyPixels[tempI3] = (byte)(historyPixels[tempI3] - dH);
                    else if (!LogicAnalyzerSpectrumAnalyzer.logicSAhistographForever) historyPixels[tempI3] = 0;
                    // A new pixel replaces the history pixel only if it is more opaque.
                    if (pixels[tempI3] > historyPixels[tempI3]) { historyPixels[tempI] = pixels[tempI]; historyPixels[tempI1] = pixels[tempI1]; historyPixels[tempI2] = pixels[tempI2]; historyPixels[tempI3] = pixels[tempI3]; }
                    pixels[tempI] = historyPixels[tempI];
                    pixels[tempI1] = historyPixels[tempI1];
                    pixels[tempI2] = historyPixels[tempI2];
                    pixels[tempI3] = historyPixels[tempI3];

                }
            }

            // The stride of 2048 bytes is one 512-pixel BGRA row.
            wbm.WritePixels(rect, pixels, 2048, 0);
            img.Source = wbm;

            int k;
            // tempSignal1 is cleared and both change flags are reset only after averaging and peak
            // hold have read them, so each change restarts both of them once.
            for (k = 0; k < (int)SignalGenerator.numData; k++)
            {
                tempSignal1[k] = 0;
            }
            LogicAnalyzerSpectrumAnalyzer.logicSAch1SettinghasChanged = false;
            LogicAnalyzerSpectrumAnalyzer.logicBandwidthOrTiminghaasChanged = false;


        }

        /// <summary>
        /// Refresh-tick handler: it puts img back into the grid if imageIsRemoved is set, and
        /// renders only while generator data is good and the analyzer is not stopped.
        /// </summary>
        private void update(object sender, EventArgs e)
        {
            if (imageIsRemoved)
            {
                mainGrid.Children.Add(img);
                imageIsRemoved = false;
            }
            if (SignalGenerator.dataIsGood && !LogicAnalyzerSpectrumAnalyzer.logicSAstop)
            {
                updateImage();
            }
        }

        private void zeroHistoryPixels()
        {
            int i;
            for (i = 0; i < historyPixels.Length; i++)
                historyPixels[i] = 0;
        }

        /// <summary>
        /// Replaces signal[1 .. fftLength/2 − 1] with single-sided magnitudes 2·|X[k]|/N·1.41421,
        /// and signal[0] with the unscaled |X[0]|; the upper half keeps its windowed samples.
        /// Example: N = 4 and fftLength 2048 fill bins 1..1023.
        /// </summary>
        private void calculateAmplitudePlot(double[] signal)
        {
            // Holds interleaved real/imaginary pairs with zero imaginary parts, transformed in
            // place.
            double[] fftData = new double[2 * fftLength];

            int i;
            for (i = 0; i < 2 * fftLength; i += 2)
            {
                fftData[i] = signal[i / 2];
                fftData[i + 1] = 0;
            }

            fourierTransform.FFT(fftData, true);

            signal[0] = Math.Sqrt(fftData[0] * fftData[0] + fftData[1] * fftData[1]);
            for (i = 2; i < fftLength; i += 2)
            {
                int ii = (int)(i / 2);
                int j = i + 1;
                signal[ii] = 2 * Math.Sqrt(fftData[i] * fftData[i] + fftData[j] * fftData[j]) / N;

                signal[ii] = 1.41421 * signal[ii];
                // Zero magnitudes become 1 so the later log10 stays finite.
                if (signal[ii] == 0) signal[ii] = 1;
            }

        }

        /// <summary>
        /// Reduces bins logicStart .. logicStop to one value per column by keeping the maximum of
        /// each group of decimationFactor bins. Example: start 0, stop 2048 and 512 columns give a
        /// factor of 4, so column 3 holds the maximum of bins 12..15. Writing in place works for
        /// non-negative starts because the target index never exceeds the source index.
        /// </summary>
        private void decimate(double[] signal, int logicStart, int logicStop)
        {
            int decimationFactor = (logicStop - logicStart) / (int)SignalGenerator.numData;

            // With a factor of 1 the bins are only shifted down by the start offset.
            if (decimationFactor < 1) decimationFactor = 1;
            for (int i = logicStart; i < logicStop; i += decimationFactor)
            {
                // Skipped only when nothing would move, that is with a factor of 1 and a start of
                // 0.
                if (decimationFactor > 1 || logicStart > 0)
                {

                    int index = (i - logicStart) / decimationFactor;

                    signal[index] = signal[i];

                    for (int j = 0; j < decimationFactor; j++)
                    {
                        int k = i + j;
                        if (signal[k] > signal[index]) signal[index] = signal[k];
                    }
                }
            }
        }

        /// <summary>
        /// Resets the held minima to the bottom row, so the next frame's rows replace them.
        /// </summary>
        private void initializeCh1PeakDetect()
        {
            for (int i = 0; i < SignalGenerator.numData; i++) ch1PeakDetectMin[i] = upperLimit;
        }
        /// <summary>
        /// The finalizer forces a full garbage collection.
        /// </summary>
        ~LogicSAPlotter()
        {
            System.GC.Collect();
        }


        #endregion


    }
}
