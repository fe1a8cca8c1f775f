/*
 * Draws channel 1 of the lock-in spectrum view into a new Bgra32 bitmap on every timer refresh.
 * The input is the FFT block from SignalGenerator. It is windowed and converted to a magnitude
 * spectrum, which also yields the SNR and peak level. The spectrum is then decimated to numData
 * bins and mapped from dB to pixel rows. Those rows are optionally averaged over past frames,
 * clamped, and optionally min-held. They are then stretched to the screen width and rasterised,
 * with an optional white reference trace drawn first and an optional fading history overlay. State
 * is shared through static members of lockIn, SignalGenerator and Oscilloscope. The two "has
 * changed" flags in lockIn are cleared at the end of each frame, so averaging and peak hold react
 * to them for one frame only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace DorroVex
{
    public partial class lockInPlotter : UserControl
    {
        /// <summary>
        /// Set on every channel-1 frame from signalToNoiseRatio.getSNR over the whole band, from 0
        /// up to SignalGenerator.Nyquist.
        /// </summary>
        public static double ch1SNR = 0.0;
        public static double ch2SNR = 0.0;
        /// <summary>
        /// Frame buffer in B, G, R, A byte order. It is reallocated zeroed each frame, so an alpha
        /// of 0 means "not drawn this frame", which the history merge relies on.
        /// </summary>
        private byte[] pixels;

        /// <summary>
        /// Row index for each screen column, filled by resizeTheSignalToFitTheScreen and read by
        /// makeThePixels.
        /// </summary>
        private int[] resizedSignal;
		/// <summary>
		/// Accumulated image from earlier frames for history mode. It is allocated only when lockIn
		/// reports a window resize.
		/// </summary>
		private byte[] historyPixels;

		/// <summary>
		/// Past frames for averaging, indexed [bin, age], where age 0 is the newest frame.
		/// </summary>
		private int[,] signalTempCh1;

        /// <summary>
        /// Smallest row seen per bin. Rows grow downward as the level drops, so the smallest row is
        /// the highest level.
        /// </summary>
        int[] ch1PeakDetectMin;
        /// <summary>
        /// Clamped rows of the latest frame, published before peak hold replaces them.
        /// </summary>
        public static int[] Lch1SignalRef;

		bool imageIsRemoved;
		bool keepData;
		bool previousKeepData;

        /// <summary>
        /// FFT scale obtained from the parent lockIn; fftLength is N·512 samples.
        /// </summary>
        int N;
        int fftLength;

        /// <summary>
        /// Full-scale reference in dB: 20·log10(65536·√2) ≈ 99.34. Levels are plotted as distances
        /// below this value.
        /// </summary>
        double peak;

        /// <summary>
        /// Integer division before the value is stored, e.g. numData 512 gives 51, not 51.2.
        /// </summary>
        double pixelPerDiv;
        int pixelSize;

        /// <summary>
        /// Number of stored frames currently in the average. It grows by one per unchanged frame up
        /// to LnumberOfAverages.
        /// </summary>
        int ch1NumberOfSignalSummation;
	    int ch2NumberOfSignalSummation;

        /// <summary>
        /// Rows are clamped to 1..numData-1, keeping one row free at the top.
        /// </summary>
        int upperLimit;
        int lowerLimit;

		byte fullColor;

        public lockInPlotter()
        {

            peak = 20.0 * Math.Log10(65536.0*Math.Sqrt(2));          
            pixelPerDiv = SignalGenerator.numData / 10;
            pixelSize = SignalGenerator.numData * SignalGenerator.numData;

            upperLimit = SignalGenerator.numData-1;
            lowerLimit = 1;

			fullColor = 255;

			ch1PeakDetectMin = new int[SignalGenerator.numData];
			Lch1SignalRef = new int[SignalGenerator.numData];

			InitializeComponent();
            // Redraws on each shared timer tick.
            timer.refresh += new EventHandler(update);

            // Once the control is loaded and has a host window, update is detached from
            // timer.refresh when that window closes. A newly built delegate for the same method
            // and target removes the earlier subscription.
            Loaded += (sender, e) =>
            {
                Window win = Window.GetWindow(this);
                if (win != null)
                    win.Closed += delegate
                    {
                        timer.refresh -= new EventHandler(update);
                    };
            };
        }

        private void updateImage()
        {

            // Keeps the control, image and grid sized to the screen dimensions held in lockIn.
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

            // Assumes the visual parent is a Grid whose Parent is a lockIn. A failed cast throws,
            // and update's catch swallows it.
            Grid parentGrid = (Grid)this.VisualParent;
            N = ((lockIn)parentGrid.Parent).getN();
            fftLength = N * 512;

            byte redColor;
            byte greenColor;
            byte blueColor;

            int[] signal = new int[SignalGenerator.numData];

            double[] signalf = new double[fftLength];

            redColor = lockIn.Lch1C.R;
            greenColor = lockIn.Lch1C.G;
            blueColor = lockIn.Lch1C.B;

            keepData = false;

			if (lockIn.Lhistory)
				keepData = true;

            // After a resize, the history buffer is rebuilt at the new image size, and the flag is
            // cleared so this happens once per resize.
            if (lockIn.LwindowResizingIstakingPlaceForThePlotter)
            {
                historyPixels = new byte[(int)(img.Height * img.Width * 4)];
                lockIn.LwindowResizingIstakingPlaceForThePlotter = false;
            }

			// Switching history on or off in either direction wipes the accumulated image.
			if (keepData != previousKeepData)
				zeroHistoryPixels();

			previousKeepData = keepData;

            WriteableBitmap writeableBitmap = new WriteableBitmap((int)img.Width, (int)img.Height, 96, 96, PixelFormats.Bgra32, null);
            Int32Rect rect = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);

            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);

            pixels = new byte[(int)(img.Width * img.Height * writeableBitmap.Format.BitsPerPixel / 4)];

            if (Oscilloscope.ch1On)
            {

                // Windowing, magnitude, SNR and decimation all rewrite signalf in place, so this
                // order matters: SNR and peak are measured on the full spectrum before decimation
                // shrinks it.
                signalf = SignalGenerator.getFFTDataPointsCh1(fftLength);

                windowFunction.Windows(lockIn.Lch1WindowsIndex, signalf);

                calculateAmplitudePlot(signalf);

				ch1SNR = signalToNoiseRatio.getSNR(signalf, 0.0, SignalGenerator.Nyquist);

				// Peak level in dB below full scale, taken from the peak amplitude that getSNR
				// leaves in signalToNoiseRatio.
				lockIn.Lch1PeakAmplitude = peak - 20 * Math.Log10(signalToNoiseRatio.peakAmplitude);

				decimate(signalf, lockIn.Lstart, lockIn.Lstop);

				for (int i = 0; i < SignalGenerator.numData; i++)
				{
					// Maps dB to a row. With peak 99.34, a bin 40 dB below full scale, Lch1dBDiv
					// 10 and pixelPerDiv 51: 40/10·51 + 51 = 255. Full scale lands at row 51, one
					// division below the top.
					signalf[i] = (peak - 20 * Math.Log10(signalf[i]))/lockIn.Lch1dBDiv*pixelPerDiv + pixelPerDiv;
				}

                if (lockIn.Laverage == true)
                {

                    // A change of setting or timing restarts the average at one frame, so frames
                    // from old settings are dropped.
                    if (lockIn.Lch1SettinghasChanged == false && lockIn.LbandwidthOrTiminghasChanged == false)
                    {
                        ch1NumberOfSignalSummation += 1;
                        if (ch1NumberOfSignalSummation > lockIn.LnumberOfAverages)
                        {
                            ch1NumberOfSignalSummation = lockIn.LnumberOfAverages;
                        }
                    }
                    else
                    {
                        ch1NumberOfSignalSummation = 1;
                    }

                    // Grows the store when numData or the averaging depth increases. Math.Max
                    // keeps at least one column.
                    if (signalTempCh1 == null || signalTempCh1.GetLength(0) < SignalGenerator.numData || signalTempCh1.GetLength(1) < lockIn.LnumberOfAverages)
                    {
                        signalTempCh1 = new int[SignalGenerator.numData, Math.Max(1, lockIn.LnumberOfAverages)];
                    }

                    int[] signalTempChX;

                    // Shifts each bin's history one place older through a temporary row. The
                    // oldest frame falls off the end.
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        signalTempChX = new int[lockIn.LnumberOfAverages];
                        for (int j = 1; j < lockIn.LnumberOfAverages; j++)
                        {
                            signalTempChX[j] = signalTempCh1[i, j - 1];
                        }
                        for (int j = 1; j < lockIn.LnumberOfAverages; j++)
                        {
                            signalTempCh1[i, j] = signalTempChX[j];
                        }
                    }

                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        signalTempCh1[i, 0] = (int)signalf[i];
                        signal[i] = 0;
                    }

                    // Sums only the newest ch1NumberOfSignalSummation frames, then
                    // integer-divides. For example, rows 100, 102 and 104 give 306/3 = 102.
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        for (int j = 0; j < ch1NumberOfSignalSummation; j++)
                        {
                            signal[i] = signalTempCh1[i, j] + signal[i];
                        }
                    }

                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        signal[i] = signal[i] / ch1NumberOfSignalSummation;
                    }
                }
                else
                {
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        signal[i] = (int)signalf[i];
                    }
                }
            }

			// Clamping keeps every row inside the bitmap before pixel offsets are computed from
			// it.
			for (int i = 0; i < SignalGenerator.numData; i++)
			{
				if (Oscilloscope.ch1On)
				{
					if (signal[i] < lowerLimit)
						signal[i] = lowerLimit;

					if (signal[i] > upperLimit)
						signal[i] = upperLimit;

                    Lch1SignalRef[i] = signal[i];
				}
			}

            // The reference trace is drawn first in white (all channels 255), so the channel trace
            // drawn next overwrites it where they overlap. Any failure turns the reference display
            // off and asks for a proper reference plot.
            if (lockIn.LshowRefSignal)
            {

                try { makeThePixels(fullColor, fullColor, fullColor, lockIn.LrefSignal); }
                catch
                {
                    lockIn.LshowRefSignal = false;
                    System.Windows.MessageBox.Show("Please Load the proper reference plot.");
                }
            }

            if (Oscilloscope.ch1On)
            {
                if (lockIn.LpeakHold == true)
                {
                    // Restarting from the bottom row means the first frame after a change sets the
                    // held minimum afresh.
                    if (lockIn.Lch1SettinghasChanged == true || lockIn.LbandwidthOrTiminghasChanged == true)
                    {
                        initializeCh1PeakDetect();
                    }

                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        if (signal[i] < ch1PeakDetectMin[i])
                        {
                            ch1PeakDetectMin[i] = signal[i];
                        }
                    }

                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        signal[i] = ch1PeakDetectMin[i];
                    }
                }

                makeThePixels(redColor, greenColor, blueColor, signal);
            }

            if (keepData == true)
            {
				// Amount taken off the alpha of each history pixel per frame. For example, 10
				// retained signals give 13: alpha 255 falls to 125 after ten frames and is then
				// cleared. "Forever" mode uses a fixed 8.
				byte historyColor = (byte)(130/lockIn.LnumberOfSignalsInSAhistoryMode);
				
				if(lockIn.LhistographForever == true)
					historyColor = 8;
                   
				for (int i = 0; i < ((int)(historyPixels.Length / 4)); i++)
                {
					int historyPixelIndex = i*4;
					int historyByteIndexPlus1 = historyPixelIndex + 1;
					int historyByteIndexPlus2 = historyPixelIndex + 2;
					int historyByteIndexPlus3 = historyPixelIndex + 3;

					// Fades history pixels above alpha 130. At or below 130 they are erased,
					// unless history is kept forever, in which case they stay at that level.
					if (historyPixels[historyByteIndexPlus3] > 130)
                    {
                        historyPixels[historyByteIndexPlus3] = (byte)(historyPixels[historyByteIndexPlus3] - historyColor);
                    }
                    else if( lockIn.LhistographForever == false )
						historyPixels[historyByteIndexPlus3] = 0;

					// Pixels drawn this frame overwrite the history; undrawn pixels take the faded
					// history value, so old traces show behind the new one.
					if (pixels[historyByteIndexPlus3] > 0)
                    {
						historyPixels[historyPixelIndex] = pixels[historyPixelIndex];
						historyPixels[historyByteIndexPlus1] = pixels[historyByteIndexPlus1];
						historyPixels[historyByteIndexPlus2] = pixels[historyByteIndexPlus2];
						historyPixels[historyByteIndexPlus3] = pixels[historyByteIndexPlus3];
                    }
                    else
                    {
						pixels[historyPixelIndex] = historyPixels[historyPixelIndex];
						pixels[historyByteIndexPlus1] = historyPixels[historyByteIndexPlus1];
						pixels[historyByteIndexPlus2] = historyPixels[historyByteIndexPlus2];
						pixels[historyByteIndexPlus3] = historyPixels[historyByteIndexPlus3];
                    }

					historyPixels[historyPixelIndex] = pixels[historyPixelIndex];
					historyPixels[historyByteIndexPlus1] = pixels[historyByteIndexPlus1];
					historyPixels[historyByteIndexPlus2] = pixels[historyByteIndexPlus2];
					historyPixels[historyByteIndexPlus3] = pixels[historyByteIndexPlus3];
                }
            }

            // Stride is four bytes per column of the image width.
            writeableBitmap.WritePixels(rect, pixels, (int)(img.Width * 4), 0);
            img.Source = writeableBitmap;
            // Releases the large frame buffer until the next frame allocates a new one.
            pixels = new byte[1];

            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                signal[i] = 0;
            }

            // Cleared once per frame, after averaging and peak hold have both seen them.
            lockIn.Lch1SettinghasChanged = false;
            lockIn.LbandwidthOrTiminghasChanged = false;

        }

        private void update(object sender, EventArgs e)
        {
            // With both channels off, the image is taken out of the grid. It is put back once when
            // either channel turns on again.
            if (Oscilloscope.ch1On == false && Oscilloscope.ch2On == false)
            {
                mainGrid.Children.Remove(img);
                imageIsRemoved = true;
            }
            else  if (imageIsRemoved)
            {
                mainGrid.Children.Add(img);
                imageIsRemoved = false;
            }

            // Draws only when the generator reports good data. Any exception during drawing is
            // swallowed and that frame is skipped.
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

		private void zeroHistoryPixels()
		{
			for (int j = 0; j < historyPixels.Length; j++)
			{
				historyPixels[j] = 0;
			}
		}

        /// <summary>
        /// Packs the real samples as interleaved pairs with zero imaginary parts, runs
        /// fourierTransform.FFT in place, and writes magnitudes back into the first half of signal.
        /// Bins 1 through fftLength/2-1 are scaled by 2/N and then by about √2. Bin 0 keeps its raw
        /// magnitude.
        /// </summary>
        private void calculateAmplitudePlot(double[] signal)
        {
			double[] data1 = new double[2*fftLength];

			for (int i = 0; i < 2 * fftLength; i += 2)
			{
				data1[i] = signal[i / 2];
				data1[i + 1] = 0;
			}

			fourierTransform.FFT(data1, true);

			signal[0] = Math.Sqrt(data1[0] * data1[0] + data1[1] * data1[1]);
            for (int i = 2; i < fftLength; i += 2)
            {
                int index = i / 2;
                int iPlus1 = i + 1;
                signal[index] = 2.0 * Math.Sqrt( data1[i] * data1[i] + data1[iPlus1] * data1[iPlus1])/N;
                signal[index] = 1.41421*signal[index];
                // A zero magnitude becomes 1.0, so Math.Log10 in the dB mapping gives 0 instead of
                // negative infinity.
                if (signal[index] == 0.0)
                    signal[index] = 1.0;
            }
        }

        /// <summary>
        /// This keeps the maximum of each group of factor bins, so narrow peaks survive the
        /// reduction to numData points. Example: start 0, stop 2048, 512 points gives factor 4.
        /// When factor is 1 or less, the bins are only shifted so that start becomes bin 0.
        /// </summary>
        private void decimate(double[] signal, int start, int stop)
        {
            int factor = (int)((stop - start) / SignalGenerator.numData);

            if (factor > 1)
            {
                int i = start;
                // The write index (i-start)/factor is always at or behind the read position i, so
                // no unread bin is overwritten.
                while (i < stop)
                {
                    int index = (i - start) / factor;

                    signal[index] = signal[i];

                    for (int j = 0; j < factor; j++)
                    {
                        int iPlusj = i + j;
                        if (signal[iPlusj] > signal[index])
                        {
                            signal[index] = signal[iPlusj];
                        }
                    }
                    i += factor;
                }
            }
            else if (start > 0)
            {
                // Stops at the array end, so a start near the end copies fewer than numData bins.
                for (int i = 0; i < SignalGenerator.numData && start + i < signal.Length; i++)
                {
                    signal[i] = signal[start + i];
                }
            }

        }
        
        /// <summary>
        /// Stretches numData rows to the screen width. Each data point fills a run of
        /// LdecimationFactorDueToWindowResizing columns with a straight line towards the next
        /// point, scaled by LamplitudeFactorDueToWindowResizing. The last data point has no
        /// successor, so a slope of 1 is used there.
        /// </summary>
        private void resizeTheSignalToFitTheScreen(int[] signal)
        {
            resizedSignal = new int[lockIn.LspectrumScreenWidth];

            for (int i = 0; i < lockIn.LspectrumScreenWidth; i++)
            {
                double x = (1.0 * i) / lockIn.LdecimationFactorDueToWindowResizing;
                int ix = (int)x;
                double slope = 1;
                if (ix < SignalGenerator.numData - 1)
                {
                    slope = (signal[ix + 1] - signal[ix]) / lockIn.LdecimationFactorDueToWindowResizing;
                }

                double loopend = lockIn.LdecimationFactorDueToWindowResizing;
                // Shortens the final run by one so i+j stays below the screen width.
                if (i + loopend > lockIn.LspectrumScreenWidth - 1)
                {
                    loopend -= 1;
                }

                for (int j = 0; j < loopend; j++)
                {
                    resizedSignal[i + j] = (int)(lockIn.LamplitudeFactorDueToWindowResizing * (signal[ix] + j * slope));
                }
                // Advances past the run. If that lands on a new data point, i steps back one so
                // the loop's i++ resumes exactly there. With factor 2: i=0 fills columns 0 and 1,
                // i becomes 2, ix2=1>0 gives i=1, and i++ gives 2.
                i += (int)loopend;
                int ix2 = (int)((1.0 * i) / lockIn.LdecimationFactorDueToWindowResizing);
                if (ix2 > ix)
                {
                    i -= 1;
                }
            }
            // The last column is pinned to the last data point.
            resizedSignal[lockIn.LspectrumScreenWidth - 1] = (int)(lockIn.LamplitudeFactorDueToWindowResizing * signal[SignalGenerator.numData - 1]);
        }
        
        /// <summary>
        /// Rasterises the row list as a connected, smoothed line. A run of equal rows is collected
        /// until the level changes. The run is then drawn with shaded neighbour rows, followed by a
        /// vertical segment from the previous point to the current one with shaded side columns.
        /// Alpha is only ever raised at shaded pixels, so overlapping strokes keep the brighter
        /// value.
        /// </summary>
        private void makeThePixels(int redColor, int greenColor, int blueColor, int[] signal)
        {
            resizeTheSignalToFitTheScreen(signal);							//If the screen width is not the same as the number of the data points, then we need to resize the data points to match the screen width. 
			

			int colorFactor = fullColor;
			int brightness = 0;

            int R = redColor;
            int G = greenColor;
            int B = blueColor;

            int j;
            int index = 0;
            int m = 0;
            int sign = 1;
            int lastSign = 0;

			// A first row above row 100 is replaced by the second column's row.
			if (resizedSignal[0] < 100)
				resizedSignal[0] = resizedSignal[1];

            // Byte offset of a pixel is (column·4) + row·4·width.
            int currentPixel = resizedSignal[0] * 4 * ((int)img.Width);
            pixels[currentPixel] = (byte)B;
            pixels[currentPixel + 1] = (byte)G;
            pixels[currentPixel + 2] = (byte)R;
            pixels[currentPixel + 3] = (byte)colorFactor;

            int count = 1;

            for (int i = 1; i < img.Width; i++)
            {
                int sign2 = 1;

                currentPixel = (i << 2) + resizedSignal[i] * 4 * ((int)img.Width);				//Replacing multiplication by bit shifting for better performance 
                
				m = resizedSignal[i] - resizedSignal[i-1];

				// Forcing a change at the last column flushes a flat run still pending at the
				// right edge.
				if (i == img.Width - 1 && m == 0)
					m = 1;

				if (m < 0)
                    sign2 = -1;

                if (m == 0)
                {
                    count += 1;
                    
                }
                else 
                {
					int firstPixel = ((i - count) << 2) + resizedSignal[i - count] * 4 * ((int)img.Width);
					int nexPixel;

					j = firstPixel;

					// Shading step along the run. Neighbour alpha rises by 255/count per pixel.
					brightness = colorFactor / count;
					for (int k = 0; k < count; k++)
                    {
						pixels[firstPixel] = (byte)B;
						pixels[firstPixel + 1] = (byte)G;
						pixels[firstPixel + 2] = (byte)R;
						pixels[firstPixel + 3] = (byte)colorFactor;

                        firstPixel = j + (k << 2);
                    
                        nexPixel = firstPixel +  sign2 * 4 * ((int)img.Width);
                            
                        // When the trace keeps its direction, the rows on each side get
                        // complementary shading. When it reverses, the neighbour row is drawn at
                        // full alpha.
                        if (sign == sign2)
                        {
                            pixels[nexPixel] = (byte)B;
                            pixels[nexPixel + 1] = (byte)G;
                            pixels[nexPixel + 2] = (byte)R;
                            byte bright = (byte)(k * brightness);
                            if(pixels[nexPixel + 3] < bright)
								pixels[nexPixel + 3] = bright;

                            nexPixel = firstPixel - sign2 * 4 * ((int)img.Width);
                            pixels[nexPixel] = (byte)B;
                            pixels[nexPixel + 1] = (byte)G;
                            pixels[nexPixel + 2] = (byte)R;
                            bright = (byte)(colorFactor - bright);
							if (pixels[nexPixel + 3] < bright)
								pixels[nexPixel + 3] = bright;
                        }
                        else
                        {
                            pixels[nexPixel] = (byte)B;
                            pixels[nexPixel + 1] = (byte)G;
                            pixels[nexPixel + 2] = (byte)R;
							pixels[nexPixel + 3] = (byte)colorFactor;
                        }

                        firstPixel = j + (k << 2);
                    }

                    sign = sign2;
                    count = 1;

					firstPixel = ((i - 1) << 2) + resizedSignal[i - 1] * 4 * ((int)img.Width);
					j = firstPixel;

					// Shading step for the vertical segment, 255 divided by the row difference.
					brightness = colorFactor/((int)(sign2*m));
					int countPixel;
					byte bright2;

					countPixel = 0;
					int countLine = 0;
					// Walks row by row from the previous point towards the current pixel. The
					// comparison is multiplied by sign2 so it works both upward and downward.
					while (firstPixel * sign2 < currentPixel * sign2)
					{
						nexPixel = firstPixel;
						pixels[nexPixel] = (byte)B;
						pixels[nexPixel + 1] = (byte)G;
						pixels[nexPixel + 2] = (byte)R;
						pixels[nexPixel + 3] = (byte)fullColor;

						byte bright = (byte)(countPixel * brightness);

						nexPixel = firstPixel + 4;

						pixels[nexPixel] = (byte)B;
						pixels[nexPixel + 1] = (byte)G;
						pixels[nexPixel + 2] = (byte)R;
						if(pixels[nexPixel+3] < bright)
							pixels[nexPixel+3] = bright;

						if (i > 1)
						{
							nexPixel = firstPixel - 4;
							pixels[nexPixel] = (byte)B;
							pixels[nexPixel + 1] = (byte)G;
							pixels[nexPixel + 2] = (byte)R;
						}

						bright2 = (byte)(fullColor - bright);

						if (pixels[nexPixel + 3] < bright2)
							pixels[nexPixel + 3] = bright2;

						// countLine/m stays 0 until the full height is covered. For example, with
						// m=5, rows 0..4 stay in column i-1, and countLine 5 reaches currentPixel
						// and ends the loop.
						firstPixel = j + ((countLine / m) << 2) + countLine * 4 * ((int)img.Width);

						countPixel += 1;
						countLine += sign2;
					}
				}
            }
        }

        /// <summary>
        /// Sets every bin to the bottom row, so any new row counts as a new minimum.
        /// </summary>
        private void initializeCh1PeakDetect()
        {
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                ch1PeakDetectMin[i] = upperLimit;
            }
        }

		/// <summary>
		/// Detaches update from timer.refresh when the host window closes, the same way the
		/// constructor's Loaded handler does.
		/// </summary>
		private void unhookUpdateOnClose(object sender, RoutedEventArgs e)
		{
			Window win = Window.GetWindow(this);
			if (win != null)
				win.Closed += delegate
				{
					timer.refresh -= new EventHandler(update);
				};
		}

		~lockInPlotter()						//The destructor
		{
			GC.Collect();
		}
	}
}
