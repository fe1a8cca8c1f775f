/*
 * Draws a two-channel spectrum display into a WPF WriteableBitmap on each timer tick and publishes
 * per-channel measurements through static fields. update decides whether a tick draws anything and
 * then calls updateImage. For each enabled channel, updateImage windows the captured samples and
 * turns them into FFT magnitudes with calculateAmplitudePlot. It then measures SNR and harmonics,
 * compresses the selected bin range with decimate, maps dB to screen rows and can average the rows
 * over frames. The rows are clamped, optionally peak-held, stretched to the screen width and drawn
 * by makeThePixels into a fresh BGRA buffer, which history mode blends with a persistent fading
 * buffer. Settings-change flags shared with SpectrumAnalyzer are cleared only at the end of a
 * frame, so both channels react to the same change.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DorroVex
{
    public partial class bitmapSAPlotter : UserControl
    {
        #region variable definition
        /// <summary>
        /// Reference level in dB used to turn linear magnitudes into rows and readouts:
        /// 20*log10(65536*sqrt(2)) is about 99.34.
        /// </summary>
        double peak;
        byte[] pixels;
        /// <summary>
        /// One row value per screen column; resizeTheSignalToFitTheScreen rebuilds it and
        /// makeThePixels reads it.
        /// </summary>
        int[] resizedSignal;
        /// <summary>
        /// Persistent BGRA buffer laid out like pixels. It holds what was shown last frame so
        /// history mode can fade it out; it is allocated only when the resize flag is seen.
        /// </summary>
        byte[] historyPixels;
        int[] tempSignal1, tempSignal2;
        /// <summary>
        /// Averaging rings indexed [bin, age]; column 0 holds the newest frame's rows and higher
        /// columns hold older ones.
        /// </summary>
        int[,] signalTempCh1, signalTempCh2;
        /// <summary>
        /// Peak-hold store in rows. A smaller row is higher on screen and means a larger amplitude,
        /// so holding the minimum row holds the maximum level.
        /// </summary>
        int[] ch1PeakDetectMin, ch2PeakDetectMin;

        /// <summary>
        /// Copies of the last drawn rows for each channel, filled by getAdjustedCh1Amplitude and
        /// getAdjustedCh2Amplitude.
        /// </summary>
        public static int[] SAch1SignalRef, SAch2SignalRef;
        /// <summary>
        /// Per-bin levels in the unit currently selected in SpectrumAnalyzer. Each frame replaces
        /// these with a newly built array.
        /// </summary>
        public static double[] signal1Amplitude, signal2Amplitude;

        /// <summary>
        /// Tracks whether img has been taken out of mainGrid, so update adds it back exactly once.
        /// </summary>
        bool imageIsRemoved;
        /// <summary>
        /// previousKeepData keeps last frame's mode, so a toggle can be detected as a change
        /// between frames.
        /// </summary>
        bool keepData, previousKeepData;
        int N, fftLength;
        double pixelPerDiv;
        /// <summary>
        /// Number of frames in the current running average for each channel. It ranges from 1 up to
        /// SpectrumAnalyzer.SAnumberOfAverages.
        /// </summary>
        int pixelSize, ch1NumberOfSignalSummation, ch2NumberOfSignalSummation;
        /// <summary>
        /// Range that rows are clamped into before drawing and peak hold.
        /// </summary>
        int upperLimit, lowerLimit;
        byte fullColor;

        /// <summary>
        /// Set to true at the end of every completed frame; this class never sets it back to false.
        /// </summary>
        public static bool newDataForSavingIsReady = false;
        public static double ch1SNR = 0.0, ch2SNR = 0.0;
        #endregion

        #region constructor
        public bitmapSAPlotter()
        {
            // Example: log10(65536) = 4.8165 and log10(1.41421) = 0.1505; the sum times 20 gives
            // about 99.34.
            peak = 20 * Math.Log10((0x10000) * Math.Sqrt(2)); 
            // Rows per vertical division, with ten divisions across numData rows; for example,
            // numData 500 gives 50.
            pixelPerDiv = 1.0 * SignalGenerator.numData / 10;
            pixelSize = SignalGenerator.numData * SignalGenerator.numData;
            upperLimit = SignalGenerator.numData - 1;
            lowerLimit = 1;
            fullColor = 255;
            // All per-bin buffers hold numData entries, which is the length of the decimated
            // spectrum.
            ch1PeakDetectMin = new int[SignalGenerator.numData];
            ch2PeakDetectMin = new int[SignalGenerator.numData];
            tempSignal1 = new int[SignalGenerator.numData];
            tempSignal2 = new int[SignalGenerator.numData];
            // The second dimension is sized for the largest possible averaging depth, so changing
            // SAnumberOfAverages never requires reallocating these buffers.
            signalTempCh1 = new int[SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];
            signalTempCh2 = new int[SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];
            SAch1SignalRef = new int[SignalGenerator.numData];
            SAch2SignalRef = new int[SignalGenerator.numData];
            signal1Amplitude = new double[SignalGenerator.numData];
            signal2Amplitude = new double[SignalGenerator.numData];
            this.InitializeComponent();
            // Each timer.refresh tick calls update, which draws at most one frame.
            timer.refresh += new EventHandler(update);
            // The hosting window is known only after the control has loaded, so the unsubscribe
            // step is wired up here.
            this.Loaded += delegate {
                Window win = Window.GetWindow(this);
                if (win != null)
                {
                    win.Closed += delegate
                    {
                        // Delegate equality compares target and method, so this new EventHandler
                        // removes the one added above and stops ticks after the window closes.
                        timer.refresh -= new EventHandler(update);
                    };
                }
            };
        }
        #endregion

        #region updateImage
        /// <summary>
        /// Builds and shows one frame. Every per-channel step runs in a fixed order: magnitudes,
        /// measurements, decimation, rows, averaging, clamping, peak hold, drawing, then history.
        /// Each step works in place on the previous step's array.
        /// </summary>
        void updateImage()
        {
            #region resize variable graph width and height
            // The screen size comes from SpectrumAnalyzer. The control, the image and the grid are
            // kept the same size, because the pixel buffer and the history buffer are indexed by
            // img's size.
            if (this.Width != SpectrumAnalyzer.spectrumScreenWidth)
            {
                this.Width = SpectrumAnalyzer.spectrumScreenWidth;
                img.Width = this.Width;
                mainGrid.Width = this.Width;
            }
            if (this.Height != SpectrumAnalyzer.spectrumScreenHeight)
            {
                this.Height = SpectrumAnalyzer.spectrumScreenHeight;
                img.Height = this.Height;
                mainGrid.Height = this.Height;
            }
            #endregion

            N = SpectrumAnalyzer.getN();
            // FFT length grows in steps of 512 samples; for example, N = 2 gives 1024.
            fftLength = N * 512;

            byte ch1R = SpectrumAnalyzer.SAch1C.R;
            byte ch1G = SpectrumAnalyzer.SAch1C.G;
            byte ch1B = SpectrumAnalyzer.SAch1C.B;

            byte ch2R = SpectrumAnalyzer.SAch2C.R;
            byte ch2G = SpectrumAnalyzer.SAch2C.G;
            byte ch2B = SpectrumAnalyzer.SAch2C.B;

            int[] temp = new int[SignalGenerator.numData];

            // If a channel is off, its array stays zero-filled and is never used.
            double[] ch1Amplitude = new double[fftLength];
            double[] ch2Amplitude = new double[fftLength];

            #region checking the keepData history function
            #region the type of history mode
            keepData = false;
            if (SpectrumAnalyzer.SAhistory)
            {
                keepData = true;
            }
            #endregion

            #region reset everything if the window gets resized
            // A resize invalidates the old history layout, so a zeroed buffer of 4 bytes per pixel
            // is made for the new size. The flag is then cleared so this happens once per resize.
            if (SpectrumAnalyzer.SAwindowResizingIstakingPlaceForThePlotter)
            {
                historyPixels = new byte[(int)(4 * img.Height * (img.Width))];
                SpectrumAnalyzer.SAwindowResizingIstakingPlaceForThePlotter = false;
            }
            #endregion

            #region reset everything if the history mode is changed by the user
            // XOR is true only on the frame where history mode flips either way, so the old
            // history is cleared at each toggle. This needs historyPixels to have been allocated
            // by the resize branch already.
            if (keepData ^ previousKeepData)
            {
                zeroHistoryPixels();
            }
            previousKeepData = keepData;
            #endregion
            #endregion

            // A new bitmap is made each frame; Bgra32 stores blue, green, red and alpha bytes,
            // which is the order makeThePixels writes.
            WriteableBitmap wb = new WriteableBitmap((int)img.Width, (int)img.Height, 96, 96, System.Windows.Media.PixelFormats.Bgra32, null);
            Int32Rect rect = new Int32Rect(0, 0, (int)(img.Width), (int)(img.Height));
            // Nearest-neighbour scaling keeps one-pixel traces sharp instead of blurring them when
            // the image is stretched.
            System.Windows.Media.RenderOptions.SetBitmapScalingMode(img, System.Windows.Media.BitmapScalingMode.NearestNeighbor);
            // A fresh zero-filled buffer means every pixel starts with alpha 0. The history code
            // uses alpha 0 to tell empty pixels from drawn ones.
            pixels = new byte[(int)(img.Width * img.Height * wb.Format.BitsPerPixel / 4)];

            #region ch1
            if (Oscilloscope.ch1On)
            {
                // The sample array is windowed and then overwritten in place with magnitudes, so
                // ch1Amplitude holds magnitudes from here on.
                ch1Amplitude = SignalGenerator.getFFTDataPointsCh1(fftLength);
                windowFunction.Windows(SpectrumAnalyzer.ch1WindowsIndex, ch1Amplitude);
                calculateAmplitudePlot(ch1Amplitude);
                ch1SNR = signalToNoiseRatio.getSNR(ch1Amplitude, 0.0, SignalGenerator.Nyquist);

                #region sets the peak value for all of the peak amplitude in dBV for the tables in spectrum analyzer, i.e., third harmonic, total harmonic distortion, signal amplitude and More
                // Uses the same dB-below-reference form as the row mapping; for example, a peak
                // magnitude of 65536 gives 99.34 - 96.33 = 3.01.
                SpectrumAnalyzer.ch1PeakAmplitude = peak - 20 * Math.Log10(signalToNoiseRatio.peakAmplitude);
                #endregion

                #region This deals with when the user selects a period of spectrum to make measurements
                if (SpectrumAnalyzer.spectrumMeasureWindowIsAdded)
                {
                    SpectrumAnalyzer.ch1Noise = ch1SNR;
                    // The SNR is recomputed over the user's noise band only if that band is
                    // narrower than 0 to Nyquist; otherwise the full-band value above is reused.
                    if ( (spectrumMeasurements.noiseStartFrequecy > 0.0) || (spectrumMeasurements.noiseStopFrequecy < SignalGenerator.Nyquist) )
                    {
                        SpectrumAnalyzer.ch1Noise = signalToNoiseRatio.getSNR(ch1Amplitude, spectrumMeasurements.noiseStartFrequecy, spectrumMeasurements.noiseStopFrequecy);
                    }

                    // Measures each harmonic from the 2nd upward; the last array slot is kept for
                    // the combined total.
                    for (int k = 0; k < SpectrumAnalyzer.harmonicCH1.Length - 1; k++)
                    {
                        // Harmonic bins past the half-length are folded back as aliases. An odd
                        // quotient reflects the index and an even one wraps it. Example: length
                        // 1024 gives dummy 512; with peakIndex 200, the 2nd harmonic at 400 stays
                        // 400, the 3rd at 600 folds to 512 - 88 = 424, and the 4th at 800 folds to
                        // 224.
                        int index = signalToNoiseRatio.peakIndex * (k + 2);// starts at 2nd harmonic
                        int dummy = ch1Amplitude.Length / 2;
                        int quotient = index / dummy;
                        int remainder = index % dummy;
                        if ((quotient % 2) == 1)
                        {
                            index = dummy - remainder;
                        }
                        else
                        {
                            index = remainder;
                        }
                        // The largest magnitude within 4 bins either side is taken as the
                        // harmonic. The window is clipped to the first half, where the magnitudes
                        // are, so it never exceeds dummy - 2.
                        int searchWindowFactor = 4;
                        int minIndex = index - searchWindowFactor, maxIndex = index + searchWindowFactor;
                        if (maxIndex > (ch1Amplitude.Length / 2) - 1)
                        {
                            maxIndex = (ch1Amplitude.Length / 2) - 2;
                        }
                        if (minIndex < 0)
                        {
                            minIndex = 0;
                        }
                        // Starts far below any magnitude, so the first bin always replaces it.
                        double maxOfHarmonic = -1000000000.0;
                        for (int i = minIndex; i < maxIndex + 1; i++)
                        {
                            if (ch1Amplitude[i] > maxOfHarmonic)
                            {
                                maxOfHarmonic = ch1Amplitude[i];
                            }
                        }
                        // The linear magnitude is stored for now, because the root-sum-square
                        // below needs linear values before anything is converted to dB.
                        SpectrumAnalyzer.harmonicCH1[k] = maxOfHarmonic;
                    }
                    // The last element collects the root-sum-square of all harmonics; it is cleared
                    // first (it still holds the last frame's THD in dB).
                    SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1] = 0;
                    for (int k = 0; k < SpectrumAnalyzer.harmonicCH1.Length - 1; k++)
                    {
                        SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1] = SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1] + SpectrumAnalyzer.harmonicCH1[k] * SpectrumAnalyzer.harmonicCH1[k];
                    }
                    // Example: harmonics of 0.01 and 0.02 against a peak of 1 give sqrt(0.0005) =
                    // 0.0224, or about -33.0 dB.
                    SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1] = Math.Sqrt(SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1]);
                    SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1] = 20 * Math.Log10(SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1] / signalToNoiseRatio.peakAmplitude);
                    //divided by peak amplitude to add everything together(i.e., get SINAD), so we got to remove the peak factor
                    for (int k = 0; k < SpectrumAnalyzer.harmonicCH1.Length - 1; k++)
                    {
                        // Each harmonic is converted to dB relative to the fundamental only after
                        // the total has been computed, because the total needs the linear values.
                        SpectrumAnalyzer.harmonicCH1[k] = 20 * Math.Log10(SpectrumAnalyzer.harmonicCH1[k] / signalToNoiseRatio.peakAmplitude);
                    }
                }
                #endregion

                // After this call only the first numData entries matter; they hold the start..stop
                // bin range compressed to the display width.
                decimate(ch1Amplitude, SpectrumAnalyzer.start, SpectrumAnalyzer.stop);

                #region normalize from dBV into graph unit
                for (int j = 0; j < SignalGenerator.numData; j++)
                {
                    // Converts to a screen row, with row 0 at the top. Example: numData 500 gives
                    // 50 rows per division; with 10 dB per division, a bin 20 dB below the
                    // reference maps to 2*50 + 50 = 150. The + pixelPerDiv term pushes the
                    // reference level one division down.
                    ch1Amplitude[j] = ((peak - 20 * Math.Log10(ch1Amplitude[j])) / SpectrumAnalyzer.ch1dBDiv) * pixelPerDiv + pixelPerDiv;
                }
                #endregion


                #region averaging
                if (SpectrumAnalyzer.SAaverage)
                {
                    // The window fills up by one frame per tick until it reaches the chosen depth.
                    // A settings change restarts it at 1, and only the first count columns are
                    // summed, so stale older columns are ignored.
                    if (!SpectrumAnalyzer.SAch1SettinghasChanged && (!SpectrumAnalyzer.bandwidthOrTiminghasChanged))
                    {
                        ch1NumberOfSignalSummation = ch1NumberOfSignalSummation + 1;
                        if (ch1NumberOfSignalSummation > SpectrumAnalyzer.SAnumberOfAverages)
                        {
                            ch1NumberOfSignalSummation = SpectrumAnalyzer.SAnumberOfAverages;
                        }
                    }
                    else// restarts the count if anything on the scope channel or spectrum-analyzer has changed
                    {
                        ch1NumberOfSignalSummation = 1;
                    }

                    #region shift to the right
                    // Ages every bin's history by one column and drops the oldest. Copying through
                    // temp1 first keeps the overlapping shift from reading a value that was
                    // already overwritten.
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        int[] temp1 = new int[SpectrumAnalyzer.SAnumberOfAverages];
                        for (int k = 1; k < SpectrumAnalyzer.SAnumberOfAverages; k++)
                        {
                            temp1[k] = signalTempCh1[j, k - 1];//sets the temporary value
                        }
                        for (int k = 1; k < SpectrumAnalyzer.SAnumberOfAverages; k++)
                        {
                            signalTempCh1[j, k] = temp1[k];//sets the temporary value
                        }
                    }
                    #endregion

                    #region merging the new data with the right-shifted data
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        signalTempCh1[j, 0] = (int)(ch1Amplitude[j]);
                        tempSignal1[j] = 0;
                    }
                    // Integer mean of the newest count rows; for example, rows 100, 104 and 110
                    // sum to 314, which divides by 3 to 104.
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        for (int i = 0; i < ch1NumberOfSignalSummation; i++)
                        {
                            tempSignal1[j] = signalTempCh1[j, i] + tempSignal1[j];
                        }
                    }
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        tempSignal1[j] = tempSignal1[j] / ch1NumberOfSignalSummation;
                    }
                    #endregion
                }
                else
                {
                    // Without averaging, each row is the current frame's value truncated to an
                    // int.
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        tempSignal1[j] = (int)ch1Amplitude[j];
                    }
                }
                #endregion
            }
            #endregion

            #region plotting for channel 2
            if (Oscilloscope.ch2On)
            {
                ch2Amplitude = SignalGenerator.getFFTDataPointsCh2(fftLength);
                windowFunction.Windows(SpectrumAnalyzer.ch2WindowsIndex, ch2Amplitude);
                calculateAmplitudePlot(ch2Amplitude);
                ch2SNR = signalToNoiseRatio.getSNR(ch2Amplitude, 0.0, SignalGenerator.Nyquist);

                #region sets the peak value for all of the peak amplitude in dBV for the tables in spectrum analyzer, i.e., third harmonic, total harmonic distortion, signal amplitude and More
                SpectrumAnalyzer.ch2PeakAmplitude = peak - 20 * Math.Log10(signalToNoiseRatio.peakAmplitude);
                #endregion

                #region This deals with when the user selects a period of spectrum to make measurements
                if (SpectrumAnalyzer.spectrumMeasureWindowIsAdded)
                {
                    SpectrumAnalyzer.ch2Noise = ch2SNR;
                    if ((spectrumMeasurements.noiseStartFrequecy > 0.0) || (spectrumMeasurements.noiseStopFrequecy < SignalGenerator.Nyquist))
                    {
                        SpectrumAnalyzer.ch2Noise = signalToNoiseRatio.getSNR(ch2Amplitude, spectrumMeasurements.noiseStartFrequecy, spectrumMeasurements.noiseStopFrequecy);
                    }

                    for (int k = 0; k < SpectrumAnalyzer.harmonicCH2.Length - 1; k++)
                    {
                        int index = signalToNoiseRatio.peakIndex * (k + 2);// starts at 2nd harmonic
                        int dummy = ch2Amplitude.Length / 2;
                        int quotient = index / dummy;
                        int remainder = index % dummy;
                        if ((quotient % 2) == 1)
                        {
                            index = dummy - remainder;
                        }
                        else
                        {
                            index = remainder;
                        }
                        int searchWindowFactor = 4;
                        int minIndex = index - searchWindowFactor, maxIndex = index + searchWindowFactor;
                        if (maxIndex > (ch2Amplitude.Length / 2) - 1)
                        {
                            maxIndex = (ch2Amplitude.Length / 2) - 2;
                        }
                        if (minIndex < 0)
                        {
                            minIndex = 0;
                        }
                        double maxOfHarmonic = -1000000000.0;
                        for (int i = minIndex; i < maxIndex + 1; i++)
                        {
                            if (ch2Amplitude[i] > maxOfHarmonic)
                            {
                                maxOfHarmonic = ch2Amplitude[i];
                            }
                        }
                        SpectrumAnalyzer.harmonicCH2[k] = maxOfHarmonic;
                    }
                    SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1] = 0;
                    for (int k = 0; k < SpectrumAnalyzer.harmonicCH2.Length - 1; k++)
                    {
                        // The last element of harmonicCH2 is cleared and summed as for channel 1.
                        SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1] = SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1] + SpectrumAnalyzer.harmonicCH2[k] * SpectrumAnalyzer.harmonicCH2[k];
                    }
                    SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1] = Math.Sqrt(SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1]);
                    SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1] = 20 * Math.Log10(SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1] / signalToNoiseRatio.peakAmplitude);
                    //divided by peak amplitude to add everything together(i.e., get SINAD), so we got to remove the peak factor
                    for (int k = 0; k < SpectrumAnalyzer.harmonicCH2.Length - 1; k++)
                    {
                        SpectrumAnalyzer.harmonicCH2[k] = 20 * Math.Log10(SpectrumAnalyzer.harmonicCH2[k] / signalToNoiseRatio.peakAmplitude);
                    }
                }
                #endregion

                decimate(ch2Amplitude, SpectrumAnalyzer.start, SpectrumAnalyzer.stop);

                #region normalize from dBV into graph unit
                for (int j = 0; j < SignalGenerator.numData; j++)
                {
                    ch2Amplitude[j] = ((peak - 20 * Math.Log10(ch2Amplitude[j])) / SpectrumAnalyzer.ch2dBDiv) * pixelPerDiv + pixelPerDiv;
                }
                #endregion

                #region averaging
                if (SpectrumAnalyzer.SAaverage)
                {
                    if (!SpectrumAnalyzer.SAch2SettinghasChanged && (!SpectrumAnalyzer.bandwidthOrTiminghasChanged))
                    {
                        ch2NumberOfSignalSummation = ch2NumberOfSignalSummation + 1;
                        if (ch2NumberOfSignalSummation > SpectrumAnalyzer.SAnumberOfAverages)
                        {
                            ch2NumberOfSignalSummation = SpectrumAnalyzer.SAnumberOfAverages;
                        }
                    }
                    else// restarts the count if anything on the scope channel or spectrum-analyzer has changed
                    {
                        ch2NumberOfSignalSummation = 1;
                    }

                    #region shift to the right
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        int[] temp1 = new int[SpectrumAnalyzer.SAnumberOfAverages];
                        for (int k = 1; k < SpectrumAnalyzer.SAnumberOfAverages; k++)
                        {
                            temp1[k] = signalTempCh2[j, k - 1];//sets the temporary value
                        }
                        for (int k = 1; k < SpectrumAnalyzer.SAnumberOfAverages; k++)
                        {
                            signalTempCh2[j, k] = temp1[k];//sets the temporary value
                        }
                    }
                    #endregion

                    #region merging the new data with the right-shifted data
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        signalTempCh2[j, 0] = (int)(ch2Amplitude[j]);
                        tempSignal2[j] = 0;
                    }
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        for (int i = 0; i < ch2NumberOfSignalSummation; i++)
                        {
                            tempSignal2[j] = signalTempCh2[j, i] + tempSignal2[j];
                        }
                    }
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        tempSignal2[j] = tempSignal2[j] / ch2NumberOfSignalSummation;
                    }
                    #endregion
                }
                else
                {
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        tempSignal2[j] = (int)(ch2Amplitude[j]);
                    }
                }
                #endregion
            }
            #endregion

            #region upper limit and lower limit
            // Rows outside 1..numData-1 are pinned to the limit, so a very weak bin sits at the
            // bottom instead of running off the buffer.
            for (int j = 0; j < SignalGenerator.numData; j++)
            {
                if (Oscilloscope.ch1On)
                {
                    #region upper limit and lower limit
                    if (tempSignal1[j] < lowerLimit)
                    {
                        tempSignal1[j] = lowerLimit;
                    }
                    if (tempSignal1[j] > upperLimit)
                    {
                        tempSignal1[j] = upperLimit;
                    }
                    #endregion
                }
                if (Oscilloscope.ch2On)
                {
                    #region upper limit and lower limit
                    if (tempSignal2[j] < lowerLimit)
                    {
                        tempSignal2[j] = lowerLimit;
                    }
                    if (tempSignal2[j] > upperLimit)
                    {
                        tempSignal2[j] = upperLimit;
                    }
                    #endregion
                }
            }
            #endregion

            #region changes the top/bottom order of two channels
            // With both channels shown and CH1 on front, CH1 is drawn after CH2 so it ends up on
            // top; only the drawing order changes, each channel's peak hold and saved data stay its own.
            bool ch1OnFront = Oscilloscope.ch1On && Oscilloscope.ch2On && SpectrumAnalyzer.SAch1Order;
            #endregion

            #region showing saved traces
            // Reference traces are drawn first at alpha 200, so live traces drawn afterwards
            // overwrite them wherever the two overlap.
            if (SpectrumAnalyzer.SAshowRefSignal)
            {
                try
                {
                    if (SpectrumAnalyzer.wasCh1OnWhenRefWasSavedForTheSpectrumAnalyzer && Oscilloscope.ch1On)
                    {
                        makeThePixels(SpectrumAnalyzer.SAch1C.R, SpectrumAnalyzer.SAch1C.G, SpectrumAnalyzer.SAch1C.B, SpectrumAnalyzer.Ch1RefSignalToBeShownSA, 200);
                    }
                    if (SpectrumAnalyzer.wasCh2OnWhenRefWasSavedForTheSpectrumAnalyzer && Oscilloscope.ch2On)
                    {
                        makeThePixels(SpectrumAnalyzer.SAch2C.R, SpectrumAnalyzer.SAch2C.G, SpectrumAnalyzer.SAch2C.B, SpectrumAnalyzer.Ch2RefSignalToBeShownSA, 200);
                    }
                }
                catch
                {
                    // A reference array of the wrong size or one not yet loaded throws while
                    // pixels are drawn; showing references is turned off before the message, whose
                    // modal loop keeps the timer ticking, so the message does not repeat every tick.
                    SpectrumAnalyzer.SAshowRefSignal = false;
                    MessageBox.Show("Please Load the proper reference plot.");
                }
            }
            #endregion

            #region peak detection control
            if (Oscilloscope.ch1On)
            {
                // Peak hold replaces the live rows with the held rows, so both the drawn trace and
                // the published levels show the held peak.
                if (SpectrumAnalyzer.peakHold)//retains the maximum on the ch1PeakDetect array
                {
                    // A settings change resets the held rows to the bottom limit, so peaks
                    // measured under old settings are dropped.
                    if (SpectrumAnalyzer.SAch1SettinghasChanged || SpectrumAnalyzer.bandwidthOrTiminghasChanged)
                    {
                        initializeCh1PeakDetect();
                    }
                    #region prints the peak values
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        if (tempSignal1[j] < ch1PeakDetectMin[j])
                        {
                            ch1PeakDetectMin[j] = tempSignal1[j];
                        }
                    }
                    #endregion
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        tempSignal1[j] = ch1PeakDetectMin[j];
                    }
                }

                #region prints the ch1 pixel values
                // When channel 1 is in front it is drawn after channel 2 instead, below.
                if (!ch1OnFront) makeThePixels(ch1R, ch1G, ch1B, tempSignal1, fullColor);
                #endregion

                // Readouts are derived from the rows before they are stretched to the screen
                // width, so one value is produced per displayed bin.
                signal1Amplitude = getAdjustedCh1Amplitude(tempSignal1);
            }
            #endregion

            #region peak detection control
            if (Oscilloscope.ch2On)
            {
                if (SpectrumAnalyzer.peakHold)//retains the maximum on the ch2PeakDetect array
                {
                    if (SpectrumAnalyzer.SAch2SettinghasChanged || SpectrumAnalyzer.bandwidthOrTiminghasChanged)
                    {
                        initializeCh2PeakDetect();
                    }
                    #region prints the peak values
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        if (tempSignal2[j] < ch2PeakDetectMin[j])
                        {
                            ch2PeakDetectMin[j] = tempSignal2[j];
                        }
                    }
                    #endregion
                    for (int j = 0; j < SignalGenerator.numData; j++)
                    {
                        tempSignal2[j] = ch2PeakDetectMin[j];
                    }
                }

                #region prints the ch2 pixel values
                makeThePixels(ch2R, ch2G, ch2B, tempSignal2, fullColor);
                if (ch1OnFront) makeThePixels(ch1R, ch1G, ch1B, tempSignal1, fullColor);
                #endregion

                // Level readouts are built from channel 2's final rows, in the same way as for
                // channel 1.
                signal2Amplitude = getAdjustedCh2Amplitude(tempSignal2);
            }
            #endregion

            #region history function
            #region accumulate the data if the keepData is true
            if (keepData)
            {
                // Integer fade step per frame. Example: 10 traces gives 13; a fresh alpha of 255
                // drops to 125 after ten frames and is then cleared. A value above 130 gives 0, so
                // nothing fades, and a value of 0 would throw.
                int speed = 130 / SpectrumAnalyzer.numberOfSignalsInSAhistoryMode;
                if (SpectrumAnalyzer.SAhistographForever)
                {
                    // Forever mode fades in steps of 8 and stops at the first value at or below
                    // 130 (255 ends at 127), keeping the trace dimly visible.
                    speed = 8;
                }

                for (int j = 0; j < historyPixels.Length / 4; j++)
                {
                    int index0 = 4 * j + 0;
                    int index1 = 4 * j + 1;
                    int index2 = 4 * j + 2;
                    int index3 = 4 * j + 3;

                    // The subtraction cannot wrap, since alpha is above 130 and the step is at
                    // most 130.
                    if (historyPixels[index3] > 130)
                    {
                        historyPixels[index3] = (byte)(historyPixels[index3] - speed);
                    }
                    else
                    {
                        if (!SpectrumAnalyzer.SAhistographForever)
                        {
                            historyPixels[index3] = 0;
                        }
                    }

                    #region determine the color for history and pixels
                    // A pixel's channel is identified only by its exact colour, so two channels
                    // given the same colour cannot be told apart here.
                    bool historyCh1 = false;
                    if (
                        (historyPixels[index0] == SpectrumAnalyzer.SAch1C.B) &&
                        (historyPixels[index1] == SpectrumAnalyzer.SAch1C.G) &&
                        (historyPixels[index2] == SpectrumAnalyzer.SAch1C.R) )
                    {
                        historyCh1 = true;
                    }
                    bool historyCh2 = false;
                    if (
                        (historyPixels[index0] == SpectrumAnalyzer.SAch2C.B) &&
                        (historyPixels[index1] == SpectrumAnalyzer.SAch2C.G) &&
                        (historyPixels[index2] == SpectrumAnalyzer.SAch2C.R) )
                    {
                        historyCh2 = true;
                    }

                    bool pixelsCh1 = false;
                    if (
                        (pixels[index0] == SpectrumAnalyzer.SAch1C.B) &&
                        (pixels[index1] == SpectrumAnalyzer.SAch1C.G) &&
                        (pixels[index2] == SpectrumAnalyzer.SAch1C.R) )
                    {
                        pixelsCh1 = true;
                    }
                    bool pixelsCh2 = false;
                    if (
                        (pixels[index0] == SpectrumAnalyzer.SAch2C.B) &&
                        (pixels[index1] == SpectrumAnalyzer.SAch2C.G) &&
                        (pixels[index2] == SpectrumAnalyzer.SAch2C.R) )
                    {
                        pixelsCh2 = true;
                    }
                    #endregion

                    #region ch1 or ch2 is turned off in the spectrum analyzer
                    // A channel that is turned off cannot claim priority through its old history
                    // pixels.
                    if (!Oscilloscope.ch1On)
                    {
                        historyCh1 = false;
                    }
                    if (!Oscilloscope.ch2On)
                    {
                        historyCh2 = false;
                    }
                    #endregion

                    // The new frame's pixel wins wherever it was drawn; elsewhere the faded
                    // history is shown.
                    if (pixels[index3] > 0)// when there is a pixel somewhere
                    {
                        bool increaseBrightness = true;
                        #region top screen color takes a higher priority
                        if (SpectrumAnalyzer.SAch1Order)
                        {
                            if (historyCh1)
                            {
                                if (pixelsCh2)
                                {
                                    increaseBrightness = false;
                                }
                            }
                        }
                        else
                        {
                            if (historyCh2)
                            {
                                if (pixelsCh1)
                                {
                                    increaseBrightness = false;
                                }
                            }
                        }
                        #endregion

                        if (!SpectrumAnalyzer.SAch1Order)
                        {
                            if (historyCh2)
                            {
                                if (pixelsCh1)
                                {
                                    increaseBrightness = false;
                                }
                            }
                        }

                        if (increaseBrightness)
                        {
                            historyPixels[index0] = pixels[index0];
                            historyPixels[index1] = pixels[index1];
                            historyPixels[index2] = pixels[index2];
                            historyPixels[index3] = pixels[index3];
                        }
                    }
                    else// when there is no new pixel, the history pixel is shown
                    {
                        pixels[index0] = historyPixels[index0];
                        pixels[index1] = historyPixels[index1];
                        pixels[index2] = historyPixels[index2];
                        pixels[index3] = historyPixels[index3];
                    }

                    // In every branch the history pixel ends equal to what is displayed, so the
                    // next frame fades from exactly what the user saw.
                    historyPixels[index0] = pixels[index0];
                    historyPixels[index1] = pixels[index1];
                    historyPixels[index2] = pixels[index2];
                    historyPixels[index3] = pixels[index3];
                }
            }
            #endregion
            #endregion

            #region show the traces
            // The stride is 4 bytes per pixel times the width, matching Bgra32 and the indexing
            // used in makeThePixels.
            wb.WritePixels(rect, pixels, (int)(4 * img.Width), 0);
            img.Source = wb;
            // Releases the large buffer between frames; the next frame allocates a new one.
            pixels = new byte[1];
            #endregion

            #region clear the previous data
            // Zeroing both channels means a channel turned off later does not carry old rows into
            // the clamp and peak-hold steps.
            for (int j = 0; j < SignalGenerator.numData; j++)
            {
                tempSignal1[j] = 0;
                tempSignal2[j] = 0;
            }
            #endregion

            SpectrumAnalyzer.SAch1SettinghasChanged = false;
            SpectrumAnalyzer.SAch2SettinghasChanged = false;
            SpectrumAnalyzer.bandwidthOrTiminghasChanged = false;// this must go after both bitPlot has been executed

            // Signals that a finished frame's rows and levels are available in the static fields.
            newDataForSavingIsReady = true;
        }
        #endregion

        #region runs periodically by the class timer
        /// <summary>
        /// A tick draws only when a new capture is flagged or hardware timing is on. The capture
        /// flag is cleared at the end either way, so the same capture is never drawn twice.
        /// </summary>
        void update(object sender, System.EventArgs e)
        {
            if (SignalGenerator.newDataForSpectrumHasBeenCaptured || SignalGenerator.hardwareBasedTiming)
            {
                if ((!Oscilloscope.ch1On) && (!Oscilloscope.ch2On))
                {
                    // With both channels off, the image is taken out of the grid instead of being
                    // drawn empty.
                    mainGrid.Children.Remove(img);// removes img from mainGrid
                    imageIsRemoved = true;
                }
                else
                {
                    if (imageIsRemoved)
                    {
                        mainGrid.Children.Add(img);// adds img back to mainGrid
                        imageIsRemoved = false;
                    }
                }

                if (SignalGenerator.dataIsGood)// to avoid the non-update issue
                {
                    // Any exception during a frame is discarded. That frame is not shown, and the
                    // change flags at the end of updateImage stay set for the next tick.
                    try
                    {
                        updateImage();
                    }
                    catch
                    {
                    }
                }
            }
            SignalGenerator.newDataForSpectrumHasBeenCaptured = false;
        }
        #endregion

        void zeroHistoryPixels()
        {
            #region set the history pixel data to all black
            for (int i = 0; i < historyPixels.Length; i++)
            {
                historyPixels[i] = 0;
            }
            #endregion
        }

        /// <summary>
        /// Replaces the first half of signal with FFT magnitudes. The input goes in as real parts
        /// with zero imaginary parts, interleaved as [re, im] pairs. Entries from fftLength/2
        /// upward keep their windowed samples, which is why the harmonic search stays below the
        /// half-length.
        /// </summary>
        void calculateAmplitudePlot(double[] signal)
        {
            double[] fourierForPlot = new double[2 * fftLength];

            for (int ii = 0; ii < 2 * fftLength; ii += 2)
            {
                fourierForPlot[ii] = signal[ii / 2];
                fourierForPlot[ii + 1] = 0;
            }
            fourierTransform.FFT(fourierForPlot, true);

            #region dc value
            // The DC term is kept as the raw magnitude, without the scaling applied to the other
            // bins.
            signal[0] = Math.Sqrt(fourierForPlot[0] * fourierForPlot[0] + fourierForPlot[1] * fourierForPlot[1]);
            #endregion

            for (int ii = 2; ii < fftLength; ii += 2)
            {
                int jj = ii / 2;
                int kk = ii + 1;
                // Bins 1 to fftLength/2 - 1 are doubled, divided by N and then multiplied by
                // 1.41421.
                signal[jj] = 2 * Math.Sqrt(fourierForPlot[ii] * fourierForPlot[ii] + fourierForPlot[kk] * fourierForPlot[kk]) / (N);
                signal[jj] = 1.41421 * signal[jj];

                #region avoiding log(0) case
                // A zero magnitude becomes 1, so the later 20*log10 gives a finite value.
                if (signal[jj] == 0)
                {
                    signal[jj] = 1;
                }
                #endregion
            }
        }

        /// <summary>
        /// Compresses bins start..stop into the front of the array, keeping the largest value of
        /// each group of decimationFactor bins. Example: start 0, stop 1000 and numData 500 give a
        /// factor of 2, so signal[5] becomes the maximum of bins 10 and 11.
        /// </summary>
        void decimate(double[] signal, int start, int stop)
        {
            #region decimation
            // Integer division: when stop-start is less than numData the factor is 0 and the
            // signal is left untouched.
            int decimationFactor = (stop - start) / SignalGenerator.numData;
            if (decimationFactor >= 1)
            {
                // Working in place is possible because each output index jj is no higher than j,
                // and every read is at j or above. Earlier writes therefore never touch inputs
                // still to be read.
                for (int j = start; j < stop; j = j + decimationFactor)
                {
                    int jj = (j - start) / decimationFactor;
                    signal[jj] = signal[j];
                    for (int ii = 0; ii < decimationFactor; ii++)
                    {
                        int jjj = j + ii;
                        if (signal[jjj] > signal[jj])
                        {
                            signal[jj] = signal[jjj];
                        }
                    }
                }
            }
            #endregion
        }

        void resizeTheSignalToFitTheScreen(int[] signal)
        {
            // Stretches numData rows across the screen width by linear interpolation and scales
            // each value by the amplitude factor that goes with the window size.
            resizedSignal = new int[SpectrumAnalyzer.spectrumScreenWidth];

            #region re-size the signal to match the screen width
            int index = 0;
            int iii;
            for (int j = 0; j < SpectrumAnalyzer.spectrumScreenWidth; j++)
            {
                double num = (1.0 * j / SpectrumAnalyzer.SAdecimationFactorDueToWindowResizing);
                int index1 = (int)(num);//converts a double into a int, truncating the fraction

                double diff = 1;
                if (index1 < (SignalGenerator.numData - 1))
                {
                    // Step between neighbouring source rows per output column. At the last source
                    // row there is no right neighbour, so the step defaults to 1.
                    diff = (signal[index1 + 1] - signal[index1]) / SpectrumAnalyzer.SAdecimationFactorDueToWindowResizing;
                }
                double iStop = SpectrumAnalyzer.SAdecimationFactorDueToWindowResizing;
                // Near the right edge one fewer column is filled, so writes stay inside the array;
                // the last column is set separately after the loop.
                if ((j + iStop) > (SpectrumAnalyzer.spectrumScreenWidth - 1))
                {
                    iStop = iStop - 1;
                }
                for (iii = 0; iii < iStop; iii++)
                {
                    resizedSignal[j + iii] = (int)(SpectrumAnalyzer.SAamplitudeFactorDueToWindowResizing * (signal[index1] + iii * diff));
                }
                // Skips the columns just filled, then steps back one if the next column already
                // maps to a new source row, so the loop increment lands on it. Example with factor
                // 2: j = 0 fills columns 0 and 1, j becomes 2, index 1 > 0 sets j to 1, and the
                // loop moves to 2 with index1 = 1.
                j = j + (int)iStop;
                index = (int)(1.0 * j / SpectrumAnalyzer.SAdecimationFactorDueToWindowResizing);
                if (index > index1)
                {
                    j = j - 1;
                }
            }

            // The last column always takes the last source row scaled, whatever the interpolation
            // loop reached.
            resizedSignal[SpectrumAnalyzer.spectrumScreenWidth - 1] = (int)(SpectrumAnalyzer.SAamplitudeFactorDueToWindowResizing * signal[SignalGenerator.numData - 1]);
            #endregion
        }

        /// <summary>
        /// Draws one trace into pixels. The byte offset of a point is column*4 + row*4*width. Flat
        /// runs of equal rows are drawn at once, and each row change gets a vertical connecting
        /// line with fading neighbours for anti-aliasing. Alpha on neighbour pixels is only ever
        /// raised, so overlapping traces keep the brighter value.
        /// </summary>
        void makeThePixels(int redColor, int greenColor, int blueColor, int[] signal, int colorIntensity)
        {
            byte fullyTransparent = 0;
            resizeTheSignalToFitTheScreen(signal);

            #region make pixels
            #region declarations
            byte colAlpha = (byte)colorIntensity;
            byte colAlpha2;//to be colAlpha/index
            byte colRed = (byte)redColor;//red
            byte colGreen = (byte)greenColor;//green
            byte colBlue = (byte)blueColor;//blue
            int ii;
            int index3;
            int temp2 = 0, temp3 = 0, index = 1, index2 = 0;
            #endregion

            // A first-column row below 100 is replaced by the second column's row before drawing
            // starts.
            if (resizedSignal[0] < 100)
            {
                resizedSignal[0] = resizedSignal[1];
            }
            #region far left corner most pixel
            pixels[resizedSignal[0] * 4 * (int)img.Width] = colBlue;
            pixels[resizedSignal[0] * 4 * (int)img.Width + 1] = colGreen;
            pixels[resizedSignal[0] * 4 * (int)img.Width + 2] = colRed;
            pixels[resizedSignal[0] * 4 * (int)img.Width + 3] = colAlpha;
            #endregion
            // Number of columns in the current flat run, which are drawn together once the row
            // changes.
            int colorDensityCheck = 1;
            #region the rest of the pixels
            for (int i = 1; i < img.Width; i++)
            {
                int dummy = 1;
                int index1 = (i << 2) + resizedSignal[i] * 4 * (int)img.Width;
                temp3 = resizedSignal[i] - resizedSignal[i - 1];//the vertical distance between pixel (i-1) and pixel i
                // At the last column a flat run is treated as a change of 1, so the pending run is
                // still drawn.
                if (i == (img.Width - 1.0) && temp3 == 0)
                {
                    temp3 = 1;
                }
                // dummy is the direction of the change: +1 when the trace moves down the screen,
                // -1 when it moves up.
                if (temp3 < 0)
                {
                    dummy = -1;
                }

                if (temp3 == 0)//there is no need to jump anywhere
                {
                    colorDensityCheck = colorDensityCheck + 1;
                }
                else//there is a need to go to another row
                {
                    // Start of the flat run. Its alpha step divides colAlpha across the run, so
                    // the graded neighbour alphas stay below colAlpha and fit in a byte.
                    index2 = (i - colorDensityCheck << 2) + resizedSignal[i - colorDensityCheck] * 4 * (int)img.Width;
                    temp2 = index2;
                    colAlpha2 = (byte)(colAlpha / colorDensityCheck);

                    #region coloring vertical part
                    for (ii = 0; ii < colorDensityCheck; ii++)
                    {
                        pixels[index2] = colBlue;
                        pixels[index2 + 1] = colGreen;
                        pixels[index2 + 2] = colRed;
                        pixels[index2 + 3] = colAlpha;
                        index2 = temp2 + (ii << 2);// returns the index to the orginal place
                        index3 = index2 + dummy * 4 * (int)img.Width;
                        // If this change is in the same direction as the last one, the rows on
                        // both sides of the run get opposite alpha ramps. Otherwise the neighbour
                        // row in the new direction is painted at full alpha.
                        if (index == dummy)
                        {
                            pixels[index3] = colBlue;
                            pixels[index3 + 1] = colGreen;
                            pixels[index3 + 2] = colRed;
                            if (pixels[index3 + 3] < (byte)(ii * colAlpha2))
                                pixels[index3 + 3] = (byte)(ii * colAlpha2);

                            index3 = index2 - dummy * 4 * (int)img.Width;
                            pixels[index3] = colBlue;
                            pixels[index3 + 1] = colGreen;
                            pixels[index3 + 2] = colRed;
                            if (pixels[index3 + 3] < (byte)(colAlpha - ii * colAlpha2))
                                pixels[index3 + 3] = (byte)(colAlpha - ii * colAlpha2);
                        }
                        else
                        {
                            pixels[index3] = colBlue;
                            pixels[index3 + 1] = colGreen;
                            pixels[index3 + 2] = colRed;
                            pixels[index3 + 3] = colAlpha;
                        }
                        index2 = temp2 + (ii << 2);// returns the index to the orginal place
                    }
                    #endregion

                    index = dummy;
                    colorDensityCheck = 1;
                    // The connecting line starts at the previous column's point and runs row by
                    // row toward the current point.
                    index2 = (i - 1 << 2) + resizedSignal[i - 1] * 4 * (int)img.Width;
                    temp2 = index2;
                    // Alpha step per row of the jump; for example, a jump of 5 rows at alpha 255
                    // gives 51, so the right neighbours get 0, 51, 102, 153 and 204 while the left
                    // ones fall from 255.
                    colAlpha2 = (byte)(colAlpha / (dummy * temp3));

                    #region make a line
                    int incAlpha = fullyTransparent;
                    int jj = 0;
                    int step = 0;
                    // Multiplying by dummy lets the same comparison stop the walk in either
                    // direction once the target offset is reached.
                    while (index2 * dummy < index1 * dummy)
                    {
                        pixels[index2] = colBlue;
                        pixels[index2 + 1] = colGreen;
                        pixels[index2 + 2] = colRed;
                        // Line pixels always get full alpha, even for the alpha-200 reference
                        // traces.
                        pixels[index2 + 3] = fullColor;

                        incAlpha = (byte)(jj * colAlpha2);
                        index3 = index2 + 4;
                        pixels[index3] = colBlue;
                        pixels[index3 + 1] = colGreen;
                        pixels[index3 + 2] = colRed;
                        if (pixels[index3 + 3] < (byte)(incAlpha))
                            pixels[index3 + 3] = (byte)(incAlpha);

                        // In the first column there is no left neighbour to colour, so index3
                        // stays on the right neighbour and takes the larger of the two alphas.
                        if (i > 1)
                        {
                            index3 = index2 - 4;
                            pixels[index3] = colBlue;
                            pixels[index3 + 1] = colGreen;
                            pixels[index3 + 2] = colRed;
                        }
                        incAlpha = (int)(colAlpha - incAlpha);
                        if (pixels[index3 + 3] < (byte)(incAlpha))
                            pixels[index3 + 3] = (byte)(incAlpha);
                        // step/temp3 stays 0 until step has covered the whole jump, so the column
                        // offset stays at the previous column and the line is vertical.
                        index2 = temp2 + (step / temp3 << 2) + step * 4 * (int)img.Width;
                        jj = jj + 1;
                        step = step + dummy;
                    }
                    #endregion
                }
            }
            #endregion
            #endregion

        }

        #region methods dealing with THD last harmonics
        /// <summary>
        /// Sets every held row to the bottom limit, so the next frame's rows replace them all.
        /// </summary>
        void initializeCh1PeakDetect()
        {
            for(int j=0; j<SignalGenerator.numData; j++)
            {
                ch1PeakDetectMin[j] = upperLimit;
            }
        }

        void initializeCh2PeakDetect()
        {
            for (int j = 0; j < SignalGenerator.numData; j++)
            {
                ch2PeakDetectMin[j] = upperLimit;
            }
        }

        /// <summary>
        /// Turns rows back into levels by undoing the mapping in updateImage. Example: numData 500,
        /// 10 dB per division and row 150 give 150*10*10/500 - 10 = 20 dB below ch1dBVRange. Unit
        /// offsets are then applied in a fixed order.
        /// </summary>
        double[] getAdjustedCh1Amplitude(int[] signal)
        {
            for (int j = 0; j < signal.Length; j++)
            {
                // Saves the rows exactly as drawn, before any unit conversion.
                SAch1SignalRef[j] = signal[j];
            }

            double[] adjustedAmplitude = new double[signal.Length];

            for (int j = 0; j < signal.Length; j++)
            {
                adjustedAmplitude[j] = SpectrumAnalyzer.ch1dBVRange - signal[j] * 10.0 * SpectrumAnalyzer.ch1dBDiv / SignalGenerator.numData + SpectrumAnalyzer.ch1dBDiv;
            }

            #region adjusting amplitude accroding to combination of units
            if (SpectrumAnalyzer.dBuTrue)
            {
                for (int j = 0; j < signal.Length; j++)
                {
                    adjustedAmplitude[j] = adjustedAmplitude[j] + 2.21;
                }
            }

            if (SpectrumAnalyzer.dBuVTrue)
            {
                for (int j = 0; j < signal.Length; j++)
                {
                    adjustedAmplitude[j] = adjustedAmplitude[j] + 120;
                }
            }

            if (SpectrumAnalyzer.dBuWTrue)
            {
                for (int j = 0; j < signal.Length; j++)
                {
                    adjustedAmplitude[j] = adjustedAmplitude[j] + 43.01;
                }
            }

            if (SpectrumAnalyzer.VRMSTrue)
            {
                for (int j = 0; j < signal.Length; j++)
                {
                    // Converts dB to a linear ratio with 10^(x/20); for example, -20 becomes 0.1.
                    // Any flags tested after this one act on the linear value.
                    adjustedAmplitude[j] = Math.Pow(10, adjustedAmplitude[j] / 20);
                }
            }

            if (SpectrumAnalyzer.dBm50True)
            {
                for (int j = 0; j < signal.Length; j++)
                {
                    // Adds 30 - 10*log10(50), which is about 13.01.
                    adjustedAmplitude[j] = adjustedAmplitude[j] + 30 - 10 * Math.Log10(50);
                }
            }

            if (SpectrumAnalyzer.dBm600True)
            {
                for (int j = 0; j < signal.Length; j++)
                {
                    // Adds 30 - 10*log10(600), which is about 2.22.
                    adjustedAmplitude[j] = adjustedAmplitude[j] + 30 - 10 * Math.Log10(600);
                }
            }
            #endregion

            return adjustedAmplitude;
        }

        /// <summary>
        /// Applies the same row-to-level mapping and unit steps as getAdjustedCh1Amplitude, using
        /// channel 2's range and dB per division.
        /// </summary>
        double[] getAdjustedCh2Amplitude(int[] signal)
        {
            for (int j = 0; j < signal.Length; j++)
            {
                SAch2SignalRef[j] = signal[j];
            }

            double[] adjustedAmplitude = new double[signal.Length];

            for (int j = 0; j < signal.Length; j++)
            {
                // Example: with 500 rows and 10 dB per division, row 100 gives 100*10*10/500 - 10
                // = 10 dB below ch2dBVRange.
                adjustedAmplitude[j] = SpectrumAnalyzer.ch2dBVRange - signal[j] * 10.0 * SpectrumAnalyzer.ch2dBDiv / SignalGenerator.numData + SpectrumAnalyzer.ch2dBDiv;
            }

            #region adjusting amplitude accroding to combination of units
            if (SpectrumAnalyzer.dBuTrue)
            {
                for (int j = 0; j < signal.Length; j++)
                {
                    adjustedAmplitude[j] = adjustedAmplitude[j] + 2.21;
                }
            }

            if (SpectrumAnalyzer.dBuVTrue)
            {
                for (int j = 0; j < signal.Length; j++)
                {
                    adjustedAmplitude[j] = adjustedAmplitude[j] + 120;
                }
            }

            if (SpectrumAnalyzer.dBuWTrue)
            {
                for (int j = 0; j < signal.Length; j++)
                {
                    adjustedAmplitude[j] = adjustedAmplitude[j] + 43.01;
                }
            }

            if (SpectrumAnalyzer.VRMSTrue)
            {
                for (int j = 0; j < signal.Length; j++)
                {
                    adjustedAmplitude[j] = Math.Pow(10, adjustedAmplitude[j] / 20);
                }
            }

            if (SpectrumAnalyzer.dBm50True)
            {
                for (int j = 0; j < signal.Length; j++)
                {
                    adjustedAmplitude[j] = adjustedAmplitude[j] + 30 - 10 * Math.Log10(50);
                }
            }

            if (SpectrumAnalyzer.dBm600True)
            {
                for (int j = 0; j < signal.Length; j++)
                {
                    adjustedAmplitude[j] = adjustedAmplitude[j] + 30 - 10 * Math.Log10(600);
                }
            }
            #endregion

            return adjustedAmplitude;
        }
        #endregion

        #region destructor
        ~bitmapSAPlotter()
        {
            GC.Collect();
        }
        #endregion
    }
}
