/*
 * Draws one or two spectrum traces into a bitmap each time the shared timer fires. On each tick,
 * update shows or hides the image, and when the generator reports good data it calls updateImage.
 * For each enabled channel, updateImage windows the samples, turns them into magnitudes with
 * calculateAmplitudePlot, measures SNR and harmonics, reduces the bins with decimate, and maps
 * decibels to pixel rows. It can then average the rows over frames or hold their peaks.
 * makeThePixels stretches each row array to the screen width through resizeTheSignalToFitTheScreen
 * and draws it into the shared pixels buffer, which history mode may blend with faded older frames
 * before the buffer is written to the image. Static fields of SpectrumAnalyzer and Oscilloscope
 * carry settings in and results out, and updateImage clears the change flags as its last step.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DorviVan
{
    public partial class bitmapSAPlotter : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// BGRA bytes for the frame being drawn; updateImage allocates a fresh buffer before
        /// drawing, makeThePixels writes into it, and it is cut to one byte once the bitmap has
        /// copied it.
        /// </summary>
        byte[] pixels;

        /// <summary>
        /// One row value per screen column, rebuilt by resizeTheSignalToFitTheScreen on every
        /// makeThePixels call and read right after by the drawing loop.
        /// </summary>
        int[] resizedSignal;
        /// <summary>
        /// BGRA bytes kept across frames for history mode; it is reallocated when the plotter is
        /// resized and zeroed when history mode is switched on or off.
        /// </summary>
        byte[] historyPixels;
        /// <summary>
        /// Current row per data point for each channel, after averaging, clamping and peak hold;
        /// both are zeroed at the end of updateImage, so a channel that is off contributes zeros
        /// next frame.
        /// </summary>
        int[] tempSignal1, tempSignal2;
        /// <summary>
        /// Per-point frame history for averaging, indexed [point, age] with age 0 the newest frame;
        /// it is sized to the largest averaging count so the chosen count can change without
        /// reallocating.
        /// </summary>
        int[,] signalTempCh1;
        int[,] signalTempCh2;

        /// <summary>
        /// Per-point smallest row seen while peak hold is on; since rows grow as the level falls,
        /// the smallest row is the highest level.
        /// </summary>
        int[] ch1PeakDetectMin;
        int[] ch2PeakDetectMin;

        //reference signal for spectrum analysis
        public static int[] SAch1SignalRef, SAch2SignalRef;

        /// <summary>
        /// Remembers that img was taken out of mainGrid, so update adds it back only once when a
        /// channel turns on again.
        /// </summary>
        bool imageIsRemoved;
        /// <summary>
        /// keepData follows SAhistory each frame, and previousKeepData holds last frame's value so
        /// a toggle can be detected.
        /// </summary>
        bool keepData;
        bool previousKeepData;

        //number of g data
        int N;

        //number of FFT bins
        int fftLength;

        //FS 65536 --> 0 dBm
        double peak = 20 * Math.Log10(65536 * Math.Sqrt(2));

        //pixel per div
        double pixelPerDiv = SignalGenerator.numData / 10;

        //size of data
        int pixelSize = SignalGenerator.numData * SignalGenerator.numData;

        //SNR of ch1 and ch2
        public static double ch1SNR = 0;
        /// <summary>
        /// Signal-to-noise ratios over the full band, refreshed on each frame while their channel
        /// is on.
        /// </summary>
        public static double ch2SNR = 0;

        //signal reference summation count
        int ch1NumberOfSignalSummation;
        /// <summary>
        /// How many stored frames go into the average; it climbs by one per frame up to
        /// SAnumberOfAverages and drops back to 1 after a settings change.
        /// </summary>
        int ch2NumberOfSignalSummation;


        /// <summary>
        /// Every channel row is clamped to this range before it is drawn or published; upperLimit
        /// also seeds the peak-hold minimum, so the first held frame replaces it.
        /// </summary>
        int upperLimit = SignalGenerator.numData - 1;
        int lowerLimit = 1;
        /// <summary>
        /// Alpha and colour value for the reference trace, drawn in white.
        /// </summary>
        byte fullColor = 0xFF;

        /// <summary>
        /// Allocates the per-point buffers sized by SignalGenerator.numData, then subscribes update
        /// to the shared refresh timer.
        /// </summary>
        public bitmapSAPlotter()
        {
            ch1PeakDetectMin = new int[SignalGenerator.numData];
            ch2PeakDetectMin = new int[SignalGenerator.numData];
            tempSignal1 = new int[SignalGenerator.numData];
            tempSignal2 = new int[SignalGenerator.numData];

            // The second dimension is the largest averaging count, so the shifting loops in
            // updateImage stay in bounds for any count up to that limit.
            signalTempCh1 = new int[SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];
            signalTempCh2 = new int[SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];

            SAch1SignalRef = new int[SignalGenerator.numData];
            SAch2SignalRef = new int[SignalGenerator.numData];

            InitializeComponent();
            // update runs on every timer tick from now until the hosting window closes.
            timer.refresh += new System.EventHandler(update);
            Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    // Removing a new delegate instance works because delegate equality compares
                    // the target and the method. This stops the timer from calling update on this
                    // control after its window has closed.
                    window.Closed += delegate
                    {
                        timer.refresh -= new System.EventHandler(update);
                    };
                }
            };
        }

        /// <summary>
        /// Builds one frame. It fits the size, processes each enabled channel into rows, swaps the
        /// draw order if asked, draws the reference and the traces, blends history, pushes the
        /// pixels to img and then resets the per-frame state. Its steps must run in this order,
        /// because the history blend reads the finished pixels buffer and the change flags must
        /// survive until averaging and peak hold have seen them.
        /// </summary>
        void updateImage()
        {
            // Keeps the control, image and grid at the analyzer's screen size, so img.Width and
            // img.Height can be used below as the bitmap size.
            if (Width != SpectrumAnalyzer.spectrumScreenWidth)
            {
                Width = SpectrumAnalyzer.spectrumScreenWidth;
                img.Width = Width;
                mainGrid.Width = Width;
            }

            if (Height != SpectrumAnalyzer.spectrumScreenHeight)
            {
                Height = SpectrumAnalyzer.spectrumScreenHeight;
                img.Height = Height;
                mainGrid.Height = Height;
            }

            // N comes from the owning SpectrumAnalyzer, reached through the grid this control sits
            // in; this cast depends on that layout.
            Grid grid = (Grid)VisualParent;
            N = ((SpectrumAnalyzer)grid.Parent).getN();

            // The FFT length is N times 512; for example, N = 8 gives 4096 points and 2048 usable
            // magnitude bins.
            fftLength = N << 9;

            byte ch1Red        = SpectrumAnalyzer.SAch1C.R;
            byte ch1Green      = SpectrumAnalyzer.SAch1C.G;
            byte ch1Blue       = SpectrumAnalyzer.SAch1C.B;

            byte ch2Red        = SpectrumAnalyzer.SAch2C.R;
            byte ch2Green      = SpectrumAnalyzer.SAch2C.G;
            byte ch2Blue       = SpectrumAnalyzer.SAch2C.B;

            int[] temp      = new int[SignalGenerator.numData];

            double[] fftData1    = new double[fftLength];
            double[] fftData2    = new double[fftLength];

            // History mode is read again on every frame, so turning it off stops the fading pass
            // right away.
            keepData = false;

            if (SpectrumAnalyzer.SAhistory)
            {
                keepData = true;
            }

            // After a resize the old history no longer matches the bitmap, so it is replaced by a
            // zeroed buffer with 4 bytes per pixel at the new size, and the flag is cleared so
            // this happens only once.
            if (SpectrumAnalyzer.SAwindowResizingIstakingPlaceForThePlotter)
            {
                historyPixels = new byte[(int)(4 * img.Height * img.Width)];
                SpectrumAnalyzer.SAwindowResizingIstakingPlaceForThePlotter = false;
            }

            // The XOR is true only on the frame where history mode was just turned on or off, so
            // stale faded traces from an earlier session are wiped.
            if ((keepData)^(previousKeepData))
            {
                zeroHistoryPixels();
            }
            previousKeepData = keepData;

            // A new Bgra32 bitmap is made every frame at 96 dpi, matching the 4-bytes-per-pixel
            // layout used by makeThePixels and WritePixels.
            WriteableBitmap wb = new WriteableBitmap((Int32)img.Width, (Int32)img.Height, 96, 96, PixelFormats.Bgra32, null);

            Int32Rect Imagerect = new Int32Rect(0, 0, (Int32)img.Width, (Int32)img.Height);

            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
            // A new array starts all zero, so every pixel that no trace touches stays fully
            // transparent and shows the grid behind it.
            pixels = new byte[(int)(img.Width * img.Height * wb.Format.BitsPerPixel / 4)];

            // Channel 1 pipeline: window the samples, take magnitudes, measure, reduce to numData
            // points, convert to rows, then average if asked.
            if (Oscilloscope.ch1On)
            {
                //pass in the array we want to take the FFT of
                fftData1 = SignalGenerator.getFFTDataPointsCh1(fftLength);

                //pass the function which window we want to use and it will modify the input array
                windowFunction.Windows(SpectrumAnalyzer.ch1WindowsIndex, fftData1);

                // From here on, fftData1 holds linear magnitudes in its first fftLength / 2
                // entries.
                calculateAmplitudePlot(fftData1);

                //getting signal to noise ratio for ch1 main page
                ch1SNR = signalToNoiseRatio.getSNR(fftData1, 0, SignalGenerator.Nyquist);
                //0 frequency to nyquist limit will produce the main page SNR
                SpectrumAnalyzer.ch1PeakAmplitude = (peak - 20 * Math.Log10(signalToNoiseRatio.peakAmplitude));

                // Noise and harmonics are computed only while the measurement window is open,
                // because they cost extra passes over the spectrum.
                if (SpectrumAnalyzer.spectrumMeasureWindowIsAdded)
                {
                    // Noise defaults to the full-band SNR and is recomputed only when the user
                    // narrows the band at either end.
                    SpectrumAnalyzer.ch1Noise = ch1SNR;

                    if (spectrumMeasurements.noiseStartFrequecy > 0 || spectrumMeasurements.noiseStopFrequecy < SignalGenerator.Nyquist)
                    {
                        SpectrumAnalyzer.ch1Noise = signalToNoiseRatio.getSNR(fftData1, spectrumMeasurements.noiseStartFrequecy, spectrumMeasurements.noiseStopFrequecy);
                    }

                    // Slot i holds harmonic i + 2 of the peak bin. Indexes past Nyquist are folded
                    // back. For example, with fftLength 4096 (half 2048) and peak bin 1000, the
                    // 3rd harmonic at 3000 wraps once (odd), leaving 952, which folds to 2048 -
                    // 952 = 1096. The 5th harmonic at 5000 wraps twice (even) and lands on 904.
                    for (int i = 0; i < SpectrumAnalyzer.harmonicCH1.Length - 1; i++)
                    {
                        int indexOfPeaksHarmonic = signalToNoiseRatio.peakIndex * (2 + i);
                        int halfwayToTheNyquistLimit = fftData1.Length / 2;

                        int numberOfTimesAround = indexOfPeaksHarmonic / halfwayToTheNyquistLimit;
                        int indexAdjusted = indexOfPeaksHarmonic % halfwayToTheNyquistLimit;

                        if (numberOfTimesAround % 2 == 1)
                        {
                            indexOfPeaksHarmonic = halfwayToTheNyquistLimit - indexAdjusted;
                        }
                        else
                        {
                            indexOfPeaksHarmonic = indexAdjusted;
                        }

                        // The harmonic may not land exactly on one bin, so the largest magnitude
                        // within four bins either side of the folded index is taken.
                        int deltaGuardBandHarmonics = 4;
                        int startIndex = indexOfPeaksHarmonic - deltaGuardBandHarmonics;
                        if (startIndex < 0)
                        {
                            startIndex = 0;
                        }
                        int stopIndex = indexOfPeaksHarmonic + deltaGuardBandHarmonics;
                        // The window is kept below the last magnitude bin, so it never reads into
                        // the upper half of the array.
                        if (stopIndex > fftData1.Length / 2 - 1)
                        {
                            stopIndex = fftData1.Length / 2 - 2;
                        }

                        double maxHarm = -1e9;
                        for (int j = startIndex; j < stopIndex + 1; j++)
                        {
                            if (fftData1[j] > maxHarm)
                            {
                                maxHarm = fftData1[j];
                            }
                        }
                        SpectrumAnalyzer.harmonicCH1[i] = maxHarm;
                    }
                    // The harmonic magnitudes are summed as a root-sum-square into the last slot;
                    // that slot is cleared before this sum.
                    SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1] = 0;
                    // The sum of squares is taken over linear magnitudes, which is why the
                    // per-harmonic dB conversion waits until after this loop.
                    for (int i = 0; i < SpectrumAnalyzer.harmonicCH1.Length - 1; i++)
                    {
                        SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1] = SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1]
                                                                + (SpectrumAnalyzer.harmonicCH1[i] * SpectrumAnalyzer.harmonicCH1[i]);
                    }
                    // The root-sum-square is expressed in dB relative to the fundamental; a total
                    // of one tenth of the peak amplitude gives -20.
                    SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1] = Math.Sqrt(SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1]);
                    SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1] = 20 * Math.Log10(SpectrumAnalyzer.harmonicCH1[SpectrumAnalyzer.harmonicCH1.Length - 1] / signalToNoiseRatio.peakAmplitude);
                    // Each harmonic becomes dB relative to the fundamental, for example a harmonic
                    // at half the peak amplitude becomes about -6.
                    for (int i = 0; i < SpectrumAnalyzer.harmonicCH1.Length - 1; i++)
                    {
                        SpectrumAnalyzer.harmonicCH1[i] = 20 * Math.Log10(SpectrumAnalyzer.harmonicCH1[i] / signalToNoiseRatio.peakAmplitude);
                    }
                }

                // The first numData entries now cover only the span from start to stop; the rest
                // of the array is not read again.
                decimate(fftData1, SpectrumAnalyzer.start, SpectrumAnalyzer.stop);

                for (int i = 0; i < SignalGenerator.numData; i++)
                {
                    // The level becomes a row counted down from the top. A full-scale bin (level
                    // equal to peak) lands one division down. With dBDiv 10 and pixelPerDiv 51, a
                    // bin 20 dB below full scale lands at 2 * 51 + 51 = 153. A larger row means a
                    // weaker signal.
                    fftData1[i] = ((peak - 20 * Math.Log10(fftData1[i])) / SpectrumAnalyzer.ch1dBDiv) * pixelPerDiv + pixelPerDiv;
                }

                // The frame count grows by one per frame up to the chosen number of averages. A
                // settings or timing change restarts it at 1, so frames from the old setup are
                // left out of the mean.
                if (SpectrumAnalyzer.SAaverage)
                {
                    if (!SpectrumAnalyzer.SAch1SettinghasChanged && !SpectrumAnalyzer.bandwidthOrTiminghasChanged)
                    {
                        ch1NumberOfSignalSummation++;
                        if (ch1NumberOfSignalSummation > SpectrumAnalyzer.SAnumberOfAverages)
                        {
                            ch1NumberOfSignalSummation = SpectrumAnalyzer.SAnumberOfAverages;
                        }
                    }
                    else
                    {
                        ch1NumberOfSignalSummation = 1;
                    }
                    // Every point's history moves one age older and the oldest used slot drops
                    // off. The values are copied to prior first, because shifting upward in place
                    // would copy the same value into every slot.
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        int[] prior = new int[SpectrumAnalyzer.SAnumberOfAverages];
                        for (int j = 1; j < SpectrumAnalyzer.SAnumberOfAverages; j++)
                        {
                            prior[j] = signalTempCh1[i, j - 1];
                        }
                        for (int j = 1; j < SpectrumAnalyzer.SAnumberOfAverages; j++)
                        {
                            signalTempCh1[i, j] = prior[j];
                        }
                    }

                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        // The new frame goes into age 0, truncated to an integer row.
                        signalTempCh1[i, 0] = (int)fftData1[i];
                        tempSignal1[i] = 0;
                    }

                    // Only the newest ch1NumberOfSignalSummation frames are summed, so older slots
                    // that still hold pre-change data are ignored.
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        for (int j = 0; j < ch1NumberOfSignalSummation; j++)
                        {
                            tempSignal1[i] = signalTempCh1[i, j] + tempSignal1[i];
                        }
                    }
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        // Integer mean of those frames; for example, rows 100, 110 and 121 over a
                        // count of 3 give 331 / 3 = 110.
                        tempSignal1[i] = tempSignal1[i] / ch1NumberOfSignalSummation;
                    }
                }
                else
                {
                    // Without averaging, the row for this frame is used as is.
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        tempSignal1[i] = (int)fftData1[i];
                    }
                }
            }

            // Channel 2 runs the same pipeline as channel 1, with its own window, dB per division,
            // averaging history and frame count.
            if (Oscilloscope.ch2On)
            {
                //pass in the array we want to take the FFT of
                fftData2 = SignalGenerator.getFFTDataPointsCh2(fftLength);

                windowFunction.Windows(SpectrumAnalyzer.ch2WindowsIndex, fftData2);

                calculateAmplitudePlot(fftData2);

                //getting signal to noise ratio for ch2 main page
                ch2SNR = signalToNoiseRatio.getSNR(fftData2, 0, SignalGenerator.Nyquist);

                //0 frequency to nyquist limit will produce the main page SNR
                SpectrumAnalyzer.ch2PeakAmplitude = (peak - 20 * Math.Log10(signalToNoiseRatio.peakAmplitude));

                if (SpectrumAnalyzer.spectrumMeasureWindowIsAdded)
                {
                    SpectrumAnalyzer.ch2Noise = ch2SNR;

                    if (spectrumMeasurements.noiseStartFrequecy > 0 || spectrumMeasurements.noiseStopFrequecy < SignalGenerator.Nyquist)
                    {
                        SpectrumAnalyzer.ch2Noise = signalToNoiseRatio.getSNR(fftData2, spectrumMeasurements.noiseStartFrequecy, spectrumMeasurements.noiseStopFrequecy);
                    }

                    // Same harmonic folding and ±4 bin search as channel 1, applied to channel 2's
                    // magnitudes.
                    for (int i = 0; i < SpectrumAnalyzer.harmonicCH2.Length - 1; i++)
                    {
                        int indexOfPeaksHarmonic = signalToNoiseRatio.peakIndex * (2 + i);
                        int halfwayToTheNyquistLimit = fftData2.Length / 2;

                        int numberOfTimesAround = indexOfPeaksHarmonic / halfwayToTheNyquistLimit;
                        int indexAdjusted = indexOfPeaksHarmonic % halfwayToTheNyquistLimit;

                        if (numberOfTimesAround % 2 == 1)
                        {
                            indexOfPeaksHarmonic = halfwayToTheNyquistLimit - indexAdjusted;
                        }
                        else
                        {
                            indexOfPeaksHarmonic = indexAdjusted;
                        }

                        int deltaGuardBandHarmonics = 4;
                        int startIndex = indexOfPeaksHarmonic - deltaGuardBandHarmonics;
                        if (startIndex < 0)
                        {
                            startIndex = 0;
                        }
                        int stopIndex = indexOfPeaksHarmonic + deltaGuardBandHarmonics;
                        if (stopIndex > fftData2.Length / 2 - 1)
                        {
                            stopIndex = fftData2.Length / 2 - 2;
                        }

                        double maxHarm = -1e9;
                        for (int j = startIndex; j < stopIndex + 1; j++)
                        {
                            if (fftData2[j] > maxHarm)
                            {
                                maxHarm = fftData2[j];
                            }
                        }
                        SpectrumAnalyzer.harmonicCH2[i] = maxHarm;
                    }
                    // The root-sum-square slot is cleared first, because the loop adds into it.
                    SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1] = 0;
                    for (int i = 0; i < SpectrumAnalyzer.harmonicCH2.Length - 1; i++)
                    {
                        SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1] = SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1]
                                                                + (SpectrumAnalyzer.harmonicCH2[i] * SpectrumAnalyzer.harmonicCH2[i]);
                    }
                    SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1] = Math.Sqrt(SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1]);
                    SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1] = 20 * Math.Log10(SpectrumAnalyzer.harmonicCH2[SpectrumAnalyzer.harmonicCH2.Length - 1] / signalToNoiseRatio.peakAmplitude);
                    for (int i = 0; i < SpectrumAnalyzer.harmonicCH2.Length - 1; i++)
                    {
                        SpectrumAnalyzer.harmonicCH2[i] = 20 * Math.Log10(SpectrumAnalyzer.harmonicCH2[i] / signalToNoiseRatio.peakAmplitude);
                    }
                }

                // Reduces channel 2's spectrum to numData points over the same start to stop span
                // as channel 1.
                decimate(fftData2, SpectrumAnalyzer.start, SpectrumAnalyzer.stop);

                for (int i = 0; i < SignalGenerator.numData; i++)
                {
                    // Same dB-to-row mapping as channel 1, using channel 2's dB per division.
                    fftData2[i] = ((peak - 20 * Math.Log10(fftData2[i])) / SpectrumAnalyzer.ch2dBDiv) * pixelPerDiv + pixelPerDiv;
                }

                // Channel 2 averaging keeps its own frame count, which restarts on
                // SAch2SettinghasChanged or on a bandwidth or timing change.
                if (SpectrumAnalyzer.SAaverage)
                {
                    if (!SpectrumAnalyzer.SAch2SettinghasChanged && !SpectrumAnalyzer.bandwidthOrTiminghasChanged)
                    {
                        ch2NumberOfSignalSummation++;
                        if (ch2NumberOfSignalSummation > SpectrumAnalyzer.SAnumberOfAverages)
                        {
                            ch2NumberOfSignalSummation = SpectrumAnalyzer.SAnumberOfAverages;
                        }
                    }
                    else
                    {
                        ch2NumberOfSignalSummation = 1;
                    }

                    // Copied through prior for the same reason as channel 1, so the shift does not
                    // smear one value across all ages.
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        int[] prior = new int[SpectrumAnalyzer.SAnumberOfAverages];
                        for (int j = 1; j < SpectrumAnalyzer.SAnumberOfAverages; j++)
                        {
                            prior[j] = signalTempCh2[i, j - 1];
                        }
                        for (int j = 1; j < SpectrumAnalyzer.SAnumberOfAverages; j++)
                        {
                            signalTempCh2[i, j] = prior[j];
                        }
                    }

                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        signalTempCh2[i, 0] = (int)fftData2[i];
                        tempSignal2[i] = 0;
                    }

                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        for (int j = 0; j < ch2NumberOfSignalSummation; j++)
                        {
                            tempSignal2[i] = signalTempCh2[i, j] + tempSignal2[i];
                        }
                    }
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        tempSignal2[i] = tempSignal2[i] / ch2NumberOfSignalSummation;
                    }
                }
                else
                {
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        tempSignal2[i] = (int)fftData2[i];
                    }
                }
            }

            // Rows are clamped so every trace pixel stays within the drawable rows; for example, a
            // row of 0 becomes 1 and a row of numData becomes numData - 1.
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                if (Oscilloscope.ch1On)
                {
                    if (tempSignal1[i] < lowerLimit)
                    {
                        tempSignal1[i] = lowerLimit;
                    }
                    if (tempSignal1[i] > upperLimit)
                    {
                        tempSignal1[i] = upperLimit;
                    }
                    // The published row is the clamped, averaged value before peak hold is
                    // applied.
                    SAch1SignalRef[i] = tempSignal1[i];
                }

                if (Oscilloscope.ch2On)
                {
                    if (tempSignal2[i] < lowerLimit)
                    {
                        tempSignal2[i] = lowerLimit;
                    }
                    if (tempSignal2[i] > upperLimit)
                    {
                        tempSignal2[i] = upperLimit;
                    }
                    SAch2SignalRef[i] = tempSignal2[i];
                }
            }

            // When both channels are on and channel 1 should be in front, the arrays and colours
            // are swapped. Channel 2's data is then drawn first and channel 1's second, so channel
            // 1 is painted over it.
            if (Oscilloscope.ch1On && Oscilloscope.ch2On && SpectrumAnalyzer.SAch1Order)
            {
                temp = tempSignal1;
                tempSignal1 = tempSignal2;
                tempSignal2 = temp;
                ch2Red = SpectrumAnalyzer.SAch1C.R;
                ch2Green = SpectrumAnalyzer.SAch1C.G;
                ch2Blue = SpectrumAnalyzer.SAch1C.B;

                ch1Red = SpectrumAnalyzer.SAch2C.R;
                ch1Green = SpectrumAnalyzer.SAch2C.G;
                ch1Blue = SpectrumAnalyzer.SAch2C.B;
            }


            // The reference is drawn first in white, so both channel traces end up on top of it.
            if (SpectrumAnalyzer.SAshowRefSignal)
            {
                try
                {
                    makeThePixels(fullColor, fullColor, fullColor, SpectrumAnalyzer.SArefSignal);
                }
                catch
                {
                    // Any exception while drawing the reference turns the reference off, so the
                    // message appears once rather than on every tick.
                    MessageBox.Show("Please Load the proper reference plot.");
                    SpectrumAnalyzer.SAshowRefSignal = false;
                }
            }

            if (Oscilloscope.ch1On)
            {
                // Peak hold keeps the smallest row (highest level) per point. It restarts from
                // upperLimit after a settings or timing change, so levels from the old setup do
                // not stay on screen.
                if (SpectrumAnalyzer.peakHold)
                {
                    if (SpectrumAnalyzer.SAch1SettinghasChanged | SpectrumAnalyzer.bandwidthOrTiminghasChanged)
                    {
                        initializeCh1PeakDetect();
                    }

                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        if (tempSignal1[i] < ch1PeakDetectMin[i])
                        {
                            ch1PeakDetectMin[i] = tempSignal1[i];
                        }
                    }

                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        tempSignal1[i] = ch1PeakDetectMin[i];
                    }
                }
                // Draws into the shared pixels buffer; later draws overwrite earlier ones where
                // they overlap.
                makeThePixels(ch1Red, ch1Green, ch1Blue, tempSignal1);
            }
            if (Oscilloscope.ch2On)
            {
                if (SpectrumAnalyzer.peakHold)
                {
                    if (SpectrumAnalyzer.SAch2SettinghasChanged | SpectrumAnalyzer.bandwidthOrTiminghasChanged)
                    {
                        initializeCh2PeakDetect();
                    }

                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        if (tempSignal2[i] < ch2PeakDetectMin[i])
                        {
                            ch2PeakDetectMin[i] = tempSignal2[i];
                        }
                    }

                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        tempSignal2[i] = ch2PeakDetectMin[i];
                    }
                }
                // Channel 2 is drawn after channel 1, so it covers channel 1 where the traces
                // cross, unless the swap above reversed the data.
                makeThePixels(ch2Red, ch2Green, ch2Blue, tempSignal2);
            }

            // The history pass fades the stored frame and fills the empty pixels of this frame
            // from it, so earlier traces linger behind the live one.
            if (keepData)
            {
                // The alpha drop per frame shrinks as more history traces are asked for; for
                // example, 10 traces give 130 / 10 = 13, and forever mode always uses 8.
                int step = 130 / SpectrumAnalyzer.numberOfSignalsInSAhistoryMode;
                if (SpectrumAnalyzer.SAhistographForever)
                {
                    step = 8;
                }
                for (int i = 0; i < historyPixels.Length / 4; i++)
                {
                    int i4 = 4 * i;
                    int i4Plus1 = i4 + 1;
                    int i4Plus2 = i4 + 2;
                    int i4Plus3 = i4 + 3;

                    // A stored pixel above alpha 130 loses step alpha each frame. Once it reaches
                    // 130 or less it is cleared, except in forever mode, where it stays at that
                    // faint level. For example, 255 with step 13 lasts until it reaches 125, on
                    // the 10th frame.
                    if (historyPixels[i4Plus3] > 130)
                    {
                        historyPixels[i4Plus3] = (byte)(historyPixels[i4Plus3] - step);
                    }
                    else
                    {
                        if (!SpectrumAnalyzer.SAhistographForever)
                        {
                            historyPixels[i4Plus3] = 0;
                        }
                    }

                    // A pixel belongs to a channel only when its blue, green and red bytes all
                    // match that channel's colour exactly.
                    bool historyCh1 = false;
                    bool historyCh2 = false;
                    if ((historyPixels[i4] == SpectrumAnalyzer.SAch1C.B) && (historyPixels[i4Plus1] == SpectrumAnalyzer.SAch1C.G) && (historyPixels[i4Plus2] == SpectrumAnalyzer.SAch1C.R))
                    {
                        historyCh1 = true;
                    }
                    if ((historyPixels[i4] == SpectrumAnalyzer.SAch2C.B) && (historyPixels[i4Plus1] == SpectrumAnalyzer.SAch2C.G) && (historyPixels[i4Plus2] == SpectrumAnalyzer.SAch2C.R))
                    {
                        historyCh2 = true;
                    }

                    bool currentCh1 = false;
                    bool currentCh2 = false;
                    if ((pixels[i4] == SpectrumAnalyzer.SAch1C.B) && (pixels[i4Plus1] == SpectrumAnalyzer.SAch1C.G) && (pixels[i4Plus2] == SpectrumAnalyzer.SAch1C.R))
                    {
                        currentCh1 = true;
                    }
                    if ((pixels[i4] == SpectrumAnalyzer.SAch2C.B) && (pixels[i4Plus1] == SpectrumAnalyzer.SAch2C.G) && (pixels[i4Plus2] == SpectrumAnalyzer.SAch2C.R))
                    {
                        currentCh2 = true;
                    }

                    if (!Oscilloscope.ch1On)
                    {
                        historyCh1 = false;
                    }
                    if (!Oscilloscope.ch2On)
                    {
                        historyCh2 = false;
                    }

                    // A pixel with non-zero alpha was drawn this frame and is kept as is; an empty
                    // pixel takes the faded colour and alpha from history.
                    if (pixels[i4Plus3] > 0)
                    {
                        bool setHistoryData = true;
                        if (SpectrumAnalyzer.SAch1Order)
                        {
                            if (historyCh1)
                            {
                                if (currentCh2)
                                {
                                    setHistoryData = false;
                                }
                            }
                        }
                        else
                        {
                            if (historyCh2)
                            {
                                if (currentCh1)
                                {
                                    setHistoryData = false;
                                }
                            }
                        }

                        if (!Oscilloscope.ch1Order)
                        {
                            if (historyCh2)
                            {
                                if (currentCh1)
                                {
                                    setHistoryData = false;
                                }
                            }
                        }

                        if (setHistoryData)
                        {
                            historyPixels[i4] = pixels[i4];
                            historyPixels[i4Plus1] = pixels[i4Plus1];
                            historyPixels[i4Plus2] = pixels[i4Plus2];
                            historyPixels[i4Plus3] = pixels[i4Plus3];
                        }
                    }
                    else
                    {
                        pixels[i4] = historyPixels[i4];
                        pixels[i4Plus1] = historyPixels[i4Plus1];
                        pixels[i4Plus2] = historyPixels[i4Plus2];
                        pixels[i4Plus3] = historyPixels[i4Plus3];
                    }

                    // History ends as a copy of the displayed pixel, so a freshly drawn pixel
                    // restarts its fade at full alpha next frame.
                    historyPixels[i4] = pixels[i4];
                    historyPixels[i4Plus1] = pixels[i4Plus1];
                    historyPixels[i4Plus2] = pixels[i4Plus2];
                    historyPixels[i4Plus3] = pixels[i4Plus3];
                }
            }

            // The stride is 4 bytes times the width, matching the Bgra32 row layout that
            // makeThePixels assumes when it computes offsets.
            wb.WritePixels(Imagerect, pixels, (int)(4 * img.Width), 0);

            img.Source = wb;

            // The large frame buffer is dropped until the next frame allocates a new one.
            pixels = new byte[1];

            // Both row arrays are cleared, so a channel turned off next frame does not keep its
            // last trace.
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                tempSignal1[i] = 0;
                tempSignal2[i] = 0;
            }

            // Cleared only after averaging and peak hold for both channels have read them, so each
            // change resets those states exactly once.
            SpectrumAnalyzer.SAch1SettinghasChanged = false;
            SpectrumAnalyzer.SAch2SettinghasChanged = false;
            SpectrumAnalyzer.bandwidthOrTiminghasChanged = false;
        }

        /// <summary>
        /// Timer handler. With both channels off, the image is taken out of the grid; it is put
        /// back the first time either channel is on again.
        /// </summary>
        void update(object sender, EventArgs e)
        {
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
            // A frame is drawn only when the generator reports good data. An exception thrown
            // while drawing is caught here, so the timer callback returns normally.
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
        /// Sets every history byte to zero, which leaves all pixels fully transparent.
        /// </summary>
        void zeroHistoryPixels()
        {
            for (int i = 0; i < historyPixels.Length; i++)
            {
                historyPixels[i] = 0;
            }
        }

        /// <summary>
        /// Computes a one-sided magnitude spectrum in place. The real samples are stored as complex
        /// pairs with zero imaginary parts, the pairs are transformed in place, and the magnitude
        /// of each pair is written back over the first fftLength / 2 entries of signal.
        /// </summary>
        void calculateAmplitudePlot(double[] signal)
        {
            //form imaginary and real - interleave a zero vector between every data point
            double[] lofdmFFT = new double[2 * fftLength];
            for (int i = 0; i < (2 * fftLength); i += 2)
            {
                lofdmFFT[i] = signal[i / 2];
                lofdmFFT[i + 1] = 0;
            }

            //pass tx_rx - a complex amplitude Double Precision vector of length 2N-1
            fourierTransform.FFT(lofdmFFT, true);

            // The DC bin uses the raw magnitude without the 2/N and root-two scaling applied to
            // the other bins.
            signal[0] = Math.Sqrt((lofdmFFT[0] * lofdmFFT[0]) + (lofdmFFT[1] * lofdmFFT[1]));

            for (int i = 2; i < fftLength; i += 2)
            {
                int current = i / 2;
                int currentPlusOne = i + 1;
                // Pair i (real at i, imaginary at i + 1) feeds bin i / 2. For example, i = 2 reads
                // entries 2 and 3 and writes bin 1, scaled by 2 / N for a one-sided spectrum.
                signal[current] = 2 * Math.Sqrt((lofdmFFT[i] * lofdmFFT[i]) + (lofdmFFT[currentPlusOne] * lofdmFFT[currentPlusOne])) / N;
                signal[current] = 1.41421 * signal[current];
                // A zero magnitude becomes 1, so the later log10 gives 0 dB instead of negative
                // infinity.
                if (signal[current] == 0)
                {
                    signal[current] = 1;
                }
            }
        }

        void decimate(double[] signal, int start, int stop)
        {
            // Each output bin takes the maximum over gap input bins, so narrow peaks survive the
            // reduction. For example, 4096 bins over 512 points gives gap 8. When gap is less
            // than 1, nothing is changed.
            int gap = (stop - start) / SignalGenerator.numData;
            if (gap >= 1)
            {
                // The output index is the block number; for example, with start 100 and gap 8, i =
                // 116 writes bin 2 from inputs 116 to 123. Writing in place is possible because
                // each output index is at or below the inputs it reads.
                for (int i = start; i < stop; i += gap)
                {
                    int ii = (i - start) / gap;
                    signal[ii] = signal[i];
                    for (int j = 0; j < gap; j++)
                    {
                        int k = i + j;
                        if (signal[k] > signal[ii])
                        {
                            signal[ii] = signal[k];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stretches numData rows to the screen width with linear interpolation and scales them by
        /// the amplitude factor. With a factor of 2, point k fills columns 2k and 2k + 1 with
        /// signal[k] and signal[k] plus half the step to the next point.
        /// </summary>
        void resizeTheSignalToFitTheScreen(int[] signal)
        {
            resizedSignal = new int[SpectrumAnalyzer.spectrumScreenWidth];

            for (int i = 0; i < SpectrumAnalyzer.spectrumScreenWidth; i++)
            {
                double ii = (1.0 * i) / SpectrumAnalyzer.SAdecimationFactorDueToWindowResizing;
                int iik = (int)ii;

                double deltaData = 1;
                // The last data point has no successor, so its slope stays at the default of 1.
                if (iik < SignalGenerator.numData - 1)
                {
                    deltaData = (signal[iik + 1] - signal[iik]) / SpectrumAnalyzer.SAdecimationFactorDueToWindowResizing;
                }

                double decFac = SpectrumAnalyzer.SAdecimationFactorDueToWindowResizing;
                // One column fewer is filled near the right edge, so the inner loop does not write
                // past the end of resizedSignal.
                if (i + decFac > SpectrumAnalyzer.spectrumScreenWidth - 1)
                {
                    decFac--;
                }
                for (int j = 0; j < decFac; j++)
                {
                    resizedSignal[i + j] = (int)((SpectrumAnalyzer.SAamplitudeFactorDueToWindowResizing) * (signal[iik] + j * deltaData));
                }
                // The outer index jumps past the columns just filled. If that lands on a new data
                // point, the index is stepped back one, because the loop's own increment would
                // otherwise skip a column.
                i += (int)(decFac);

                int iikNexted = (int)((1.0 * i) / SpectrumAnalyzer.SAdecimationFactorDueToWindowResizing);
                if (iikNexted > iik)
                {
                    i--;
                }
            }
            // The last column is set straight from the last data point, without interpolation.
            resizedSignal[SpectrumAnalyzer.spectrumScreenWidth - 1] = (int)(SpectrumAnalyzer.SAamplitudeFactorDueToWindowResizing * (signal[SignalGenerator.numData - 1]));
        }

        /// <summary>
        /// Draws one trace into pixels. Column i is lit at the row given by resizedSignal[i], at
        /// byte offset 4 * i + row * 4 * width. Flat runs get soft neighbours one row above and
        /// below, and jumps between columns are filled with a vertical line that has faded side
        /// pixels. Side pixels only ever raise alpha, so overlapping strokes keep the stronger
        /// value.
        /// </summary>
        void makeThePixels(int redColor, int greenColor, int blueColor, int[] signal)
        {
            resizeTheSignalToFitTheScreen(signal);

            int fullColor = 0xFF;
            int step = 0, first = 0, full = fullColor,
                        red = redColor, green = greenColor, blue = blueColor,
                        second = 0, change = 0, previousDirection = 1, change2 = 0;

            if (resizedSignal[0] < 100)
            {
                resizedSignal[0] = resizedSignal[1];
            }

            // Byte offset of column 0 at its row; for example, row 50 in an 800-pixel-wide image
            // is 50 * 3200 = 160000.
            int centroid = resizedSignal[0] * 4 * (int)img.Width;
            pixels[centroid] = (byte)blue;
            pixels[centroid + 1] = (byte)green;
            pixels[centroid + 2] = (byte)red;
            pixels[centroid + 3] = (byte)full;

            int numberOfSame = 1;

            for (int i = 1; i < img.Width; i++)
            {
                int direction = 1;
                centroid = (i << 2) + resizedSignal[i] * 4 * (int)img.Width;
                change = resizedSignal[i] - resizedSignal[i - 1];
                // On the last column a zero change is forced to 1, so a flat run still pending at
                // the edge gets drawn.
                if (i == img.Width - 1 && change == 0)
                {
                    change = 1;
                }
                if (change < 0)
                {
                    direction = -1;
                }

                // Columns at the same row are only counted here; the run is painted once the row
                // changes.
                if (change == 0)
                {
                    numberOfSame += 1;
                }
                else
                {
                    // The run starts numberOfSame columns back, and step spreads alpha 0 to 255
                    // across it. For example, a run of 5 gives step 51: one neighbour gets 0, 51
                    // and so on up to 204, and the other gets 255, 204 and so on down to 51.
                    change2 = (i - numberOfSame << 2) + resizedSignal[i - numberOfSame] * 4 * (int)img.Width;
                    first = change2;
                    step = full / numberOfSame;

                    for (int j = 0; j < numberOfSame; j++)
                    {
                        pixels[change2] = (byte)blue;
                        pixels[change2 + 1] = (byte)green;
                        pixels[change2 + 2] = (byte)red;
                        pixels[change2 + 3] = (byte)full;

                        change2 = first + (j << 2);

                        second = change2 + direction * 4 * (int)img.Width;

                        // While the trace keeps going the same way, the two neighbours fade in
                        // opposite directions across the run. After a turn, the neighbour is drawn
                        // solid, which thickens the corner.
                        if (previousDirection == direction)
                        {
                            pixels[second] = (byte)blue;
                            pixels[second + 1] = (byte)green;
                            pixels[second + 2] = (byte)red;

                            byte centerColor = (byte)((j) * step);
                            if (pixels[second + 3] < centerColor)
                            {
                                pixels[second + 3] = centerColor;
                            }

                            second = change2 - direction * 4 * (int)img.Width;

                            pixels[second] = (byte)blue;
                            pixels[second + 1] = (byte)green;
                            pixels[second + 2] = (byte)red;

                            centerColor = (byte)(full - centerColor);

                            if (pixels[second + 3] < centerColor)
                            {
                                pixels[second + 3] = centerColor;
                            }

                        }
                        else
                        {
                            pixels[second] = (byte)blue;
                            pixels[second + 1] = (byte)green;
                            pixels[second + 2] = (byte)red;
                            pixels[second + 3] = (byte)full;

                        }

                        change2 = first + (j << 2);
                    }
                    previousDirection = direction;
                    numberOfSame = 1;

                    // The jump starts at the previous column's pixel, and step shares alpha across
                    // the rows of the jump. For example, a change of -4 gives direction -1 and
                    // step 255 / 4 = 63.
                    change2 = (i - 1 << 2) + resizedSignal[i - 1] * 4 * (int)img.Width;
                    first = change2;
                    step = full / (direction * change);
                    int firsthelper = 0, secondHelper = 0;
                    // Comparing offsets times direction lets the same test end both upward and
                    // downward fills once they reach the current pixel.
                    while (change2 * direction < centroid * direction)
                    {
                        second = change2;

                        pixels[second] = (byte)blue;
                        pixels[second + 1] = (byte)green;
                        pixels[second + 2] = (byte)red;
                        pixels[second + 3] = (byte)(fullColor);

                        byte centerColor = (byte)((firsthelper) * step);
                        second = change2 + 4;
                        pixels[second] = (byte)blue;
                        pixels[second + 1] = (byte)green;
                        pixels[second + 2] = (byte)red;
                        if (pixels[second + 3] < centerColor)
                        {
                            pixels[second + 3] = centerColor;
                        }

                        // The left neighbour is skipped for column 1.
                        if (i > 1)
                        {
                            second = change2 - 4;

                            pixels[second] = (byte)blue;
                            pixels[second + 1] = (byte)green;
                            pixels[second + 2] = (byte)red;
                        }

                        centerColor = (byte)(full - centerColor);
                        if (pixels[second + 3] < centerColor)
                        {
                            pixels[second + 3] = centerColor;
                        }

                        // Each pass moves one row along direction. The integer quotient
                        // secondHelper / change stays 0 until the walk reaches the new row, so the
                        // line is drawn in the previous column.
                        change2 = first + (secondHelper / change << 2) + secondHelper * 4 * (int)img.Width;

                        firsthelper++;
                        secondHelper += direction;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the held minimum to the lowest level, so every row of the next frame replaces it.
        /// </summary>
        void initializeCh1PeakDetect()
        {
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                ch1PeakDetectMin[i] = upperLimit;
            }
        }

        /// <summary>
        /// Same reset as channel 1, for channel 2's held minimum.
        /// </summary>
        void initializeCh2PeakDetect()
        {
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                ch2PeakDetectMin[i] = upperLimit;
            }
        }

        ~bitmapSAPlotter()
        {
            GC.Collect();
        }

        /// <summary>
        /// Performs the same window-close unsubscription as the Loaded handler in the constructor,
        /// for when this method is used as a routed event handler.
        /// </summary>
        private void hookWindowClosed(object sender, System.Windows.RoutedEventArgs e) {
            Window win;

            win = System.Windows.Window.GetWindow(this);
            if (win != null) 
            {
                win.Closed += delegate {
                timer.refresh -= new System.EventHandler(update);
                };
            }
            
        }
    }
}
