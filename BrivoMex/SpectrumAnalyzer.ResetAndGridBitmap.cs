/*
 * Restores the spectrum analyzer and the shared oscilloscope, logic analyzer, USB and signal
 * generator settings to defaults, then redraws the screen grid as a bitmap. reset clears the clock
 * and transfer flags and passes the cleared values to USBDevice. It derives the frequency
 * resolutions and limits from SignalGenerator's Nyquist, numData and memorySize, then sets the
 * display flags and hands off to getSetUp. getGridLines reads spectrumScreenWidth and
 * spectrumScreenHeight, fineGridIsOn, SAwindowIsNormalized and the GColor, SAch1C and SAch2C
 * colors. It paints every line into one Bgra32 buffer and assigns it to gridImage.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BrivoMex
{
    public partial class SpectrumAnalyzer : Window
    {
        /// <summary>
        /// Sets fineGridIsOn before calling getGridLines, so the fine ticks are drawn whenever the
        /// window is normalized; SAresetIsDone is set only after getSetUp has run.
        /// </summary>
        public void reset()
        {
            hideMenus();

            Oscilloscope.timeDivIndex = 13;
            Oscilloscope.timeDiv = 1000;
            Oscilloscope.getsamplingRate();
            // Puts the previous time/div index one above the current index of 13, so the two never
            // compare equal right after a reset.
            Oscilloscope.previousTimeDivIndex = Oscilloscope.timeDivIndex + 1;

            resetColors();
            chOnTop.Header = "Ch1 On Front";
            fineGrid.Header = "Remove Fine Grid";
            buttonLoadRef.Content = "Recall Ref";

            fineGridIsOn = true;

            getGridLines();

            if (SAwindowIsNormalized)
            {
                removeResizedWindowStackPanels();
            }


            mainGrid.Children.Remove(textBlockCal);
            mainGrid.Children.Remove(c);

            textBoxNumberOfAverages.Text = "";
            numberOfSamples = 10;


            Oscilloscope.externalClock = false;
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.onePacketTransfer = false;

            // The flags are cleared first, so each call hands USBDevice the reset value together
            // with its position argument.
            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);

            // For example, with Nyquist 1000, numData 100 and memorySize 1000, the resolution is
            // 2*1000*100/1000 = 200, which is also the lowest allowed bandwidth.
            bandwidthFreqResolution = 2 * SignalGenerator.Nyquist * SignalGenerator.numData / SignalGenerator.memorySize;
            bandwidthLowerLimit = bandwidthFreqResolution;

            centerFreqResolution = 2 * SignalGenerator.Nyquist / SignalGenerator.memorySize;
            // Keeps half of numData bins on each side of the center inside the band, plus 300 at
            // the low end: with a resolution of 2 and numData 100, lower = 2*50+300 = 400 and
            // upper = 1000-2*50 = 900.
            centerLowerLimit = centerFreqResolution * (SignalGenerator.numData * 0.5) + 300;
            centerUpperLimit = SignalGenerator.Nyquist - centerFreqResolution * (SignalGenerator.numData * 0.5);

            lowestSpanPossible = false;

            SAch1Order = true;
            SAstop = false;
            SAhistory = false;
            peakHold = false;
            SAaverage = false;
            SAsampling = true;
            SAshowRefSignal = false;
            highRes = false;
            ch1MeausreVolt = false;
            ch2MeausreVolt = false;
            measureFreq = false;
            screenColorIsDone = true;
            gridColorIsDone = true;
            ch1ColorIsDone = true;
            ch2ColorIsDone = true;

            dBVTrue = true;
            dBuTrue = false;
            dBuVTrue = false;
            dBuWTrue = false;
            VRMSTrue = false;
            dBm50True = false;
            dBm600True = false;

            // The span is truncated to int and the center is taken from it, but stop uses the
            // exact Nyquist: for a Nyquist of 1000.5, span is 1000, center is 500 and stop is
            // 1000.5.
            span = (int)SignalGenerator.Nyquist;

            centerFrequency = span / 2.0;
            centFreq = centerFrequency;
            startFrequency = 0.0;

            stopFrequency = SignalGenerator.Nyquist;

            ch1dBDivIndex = 9;
            ch2dBDivIndex = 9;

            Oscilloscope.acDcIndexCh1 = 0;
            Oscilloscope.acDcIndexCh2 = 0;

            Oscilloscope.ch1On = true;
            Oscilloscope.ch2On = false;

            Oscilloscope.ch1VDivIndex = 7;
            Oscilloscope.ch2VDivIndex = 7;

            // The index is set again after the earlier getsamplingRate call, and getTrigger,
            // getTimeDiv and getsamplingRate below then run with these defaults.
            Oscilloscope.timeDivIndex = 13;
            Oscilloscope.ch1ProbeSetting = 10;
            Oscilloscope.ch2ProbeSetting = 10;
            Oscilloscope.ch1VoltageProbe = true;
            Oscilloscope.ch2VoltageProbe = true;

            // The generator's rate is reset before the oscilloscope getters below run.
            SignalGenerator.resetSamplingRateToDefault();

            Oscilloscope.autoTrigger = true;
            Oscilloscope.normalTrigger = false;
            Oscilloscope.singleTrigger = false;

            Oscilloscope.getTrigger();
            Oscilloscope.getTimeDiv();
            Oscilloscope.getsamplingRate();

            USBDevice.getThirdWordByteLSB(2, true);

            //Only affects the Spectrum Analyzer window.
            if (Menu.ACcoupled500PS50Ohms ||
                Menu.ACcoupled1GHzVRange50Ohms)
            {
                // In either 50 Ω menu mode both probes are locked at 1X and their buttons are
                // disabled.
                buttonCh1AProbe.Content = "1X";
                buttonCh2AProbe.Content = "1X";
                buttonCh1AProbe.IsEnabled = false;
                buttonCh1VProbe.IsEnabled = false;
                buttonCh2AProbe.IsEnabled = false;
                buttonCh2VProbe.IsEnabled = false;
                labelCh1ProbeSetting.Content = "50 Ω";
                labelCh2ProbeSetting.Content = "50 Ω";
            }

            NIndex = 0;
            chNIndex = 0;
            chNIndexMin = 0; 

            Ch1FFtWindows.SelectedIndex = 0;
            Ch1FFtWindowsResizedWindow.SelectedIndex = 0;
            ch1WindowsIndex = 0;
            Ch2FFtWindows.SelectedIndex = 0;
            Ch2FFtWindowsResizedWindow.SelectedIndex = 0;
            ch2WindowsIndex = 0;
            numberOfSamples = 10;
            SAnumberOfAverages = 1;

            DBV.Background = Brushes.Chartreuse;
            DBu.Background = Brushes.DarkBlue;
            VRMS.Background = Brushes.DarkBlue;

            previousNyquist = SignalGenerator.Nyquist;
            // 1000 is a value that differs from the index 7 set above.
            Oscilloscope.previousch1VDivIndex = 1000;
            Oscilloscope.previousch2VDivIndex = 1000;

            getSetUp();

            SAresetIsDone = true;


            // The voltage and frequency labels are filled only in the window that is not
            // normalized.
            if (!SAwindowIsNormalized)
            {
                fillCh1VoltLabels();
                fillTheFreqLabels();
            }
        }

        #region Get width and height and position
        /// <summary>
        /// Paints the grid into a fresh bitmap sized to spectrumScreenWidth by
        /// spectrumScreenHeight, and resizes the image and its border to match.
        /// </summary>
        private void getGridLines()
        {
            if (SAwindowIsNormalized)
            {
                borderScreen.BorderBrush = Brushes.Transparent;
            }
            else
            {
                borderScreen.BorderBrush = Brushes.White; 
            }
           
            gridImage.Height = spectrumScreenHeight;
            gridImage.Width = spectrumScreenWidth;
            borderScreen.Height = spectrumScreenHeight;
            borderScreen.Width = spectrumScreenWidth;

            WriteableBitmap wb1 = new WriteableBitmap((int)gridImage.Width, (int)gridImage.Height, 96, 96, PixelFormats.Bgra32, null);
            Int32Rect rect1 = new Int32Rect(0, 0, (int)(gridImage.Width), (int)(gridImage.Height));
            // Nearest-neighbor scaling keeps the one-pixel lines sharp instead of blurred if the
            // image is stretched.
            RenderOptions.SetBitmapScalingMode(gridImage, System.Windows.Media.BitmapScalingMode.NearestNeighbor);

            // The new array starts zeroed, so every pixel no loop writes stays fully transparent.
            byte[] pixels1 = new byte[(int)(gridImage.Width) * (int)(gridImage.Height) * wb1.Format.BitsPerPixel / 4];

            int r = GColor.R;
            int g = GColor.G;
            int b = GColor.B;

            int stride,
                x,
                y,
                num,
                i;
                                    
            // Draws horizontal lines at rows y*(height/10), with alpha 100. Row 0 gets alpha 0 and
            // is invisible, so a height of 400 gives visible lines at rows 40, 80, …, 360.
            for (x = 0; x < spectrumScreenWidth; x++)
            {
                for (y = 0; y < 10; y++)
                {
                    num = 100;
                    if (y == 0)
                    {
                        num = 0;
                    }
                    // Byte offset is column*4 plus row*4*width. height/10 is divided first, so any
                    // remainder rows fall below the last line.
                    stride = (x << 2) + y * (spectrumScreenHeight / 10) * 4 * spectrumScreenWidth;
                    pixels1[stride] = (byte)(b);
                    pixels1[stride + 1] = (byte)(g);
                    pixels1[stride + 2] = (byte)(r);
                    pixels1[stride + 3] = (byte)(num);
                }
            }

            for (y = 0; y < spectrumScreenHeight; y++)
            {
                for (x = 0; x < 10; x++)
                {
                    num = 100;
                    if (x == 0)
                    {
                        num = 0;
                    }
                    // Shift binds looser than * and /, so this is (x*width/10)*4: a width of 500
                    // puts the visible columns at 50, 100, …, 450.
                    stride = (x * spectrumScreenWidth / 10 << 2) + y * 4 * spectrumScreenWidth;
                    pixels1[stride] = (byte)(b);
                    pixels1[stride + 1] = (byte)(g);
                    pixels1[stride + 2] = (byte)(r);
                    pixels1[stride + 3] = (byte)(num);
                }
            }

            // Fine ticks are drawn with alpha 200, and the first mark of each set is transparent.
            if (fineGridIsOn && SAwindowIsNormalized)
            {
                for (x = 0; x < 6; x++)
                {
                    for (i = 0; i < 50; i++)
                    {
                        num = 200;
                        if (i == 0)
                        {
                            num = 0;
                        }
                        // Six-pixel-wide marks at the left edge, one at each row i*numData/50. The
                        // row length here is numData, so numData 500 gives rows 0, 10, …, 490.
                        stride = stride = (x << 2) + 4 * SignalGenerator.numData * (i * SignalGenerator.numData / 50);
                        pixels1[stride] = (byte)(b);
                        pixels1[stride + 1] = (byte)(g);
                        pixels1[stride + 2] = (byte)(r);
                        pixels1[stride + 3] = (byte)(num);
                    }
                }

                // Here x runs over the last six rows, counting numData rows, and y picks the
                // column y*numData/50, giving six-pixel-tall marks along the bottom.
                for (x = SignalGenerator.numData - 6; x < SignalGenerator.numData; x++)
                {
                    for (y = 0; y < 50; y++)
                    {
                        num = 200;
                        if (y == 0)
                        {
                            num = 0;
                        }
                        stride = stride = (y * SignalGenerator.numData / 50 << 2) + x * 4 * SignalGenerator.numData;
                        pixels1[stride] = (byte)(b);
                        pixels1[stride + 1] = (byte)(g);
                        pixels1[stride + 2] = (byte)(r);
                        pixels1[stride + 3] = (byte)(num);
                    }
                }
            }

            // Overdraws the first horizontal line opaquely as a dash pattern, in the channel 1
            // color at x = 0, 8, 16, … and in the channel 2 color at x = 4, 12, 20, …. The pixels
            // in between keep the grid color.
            for (x = 0; x < spectrumScreenWidth; x++)
            {
                if (x % 8 == 0)
                {
                    stride = (x << 2) + spectrumScreenHeight / 10 * 4 * spectrumScreenWidth;
                    pixels1[stride] = SAch1C.B;
                    pixels1[stride + 1] = SAch1C.G;
                    pixels1[stride + 2] = SAch1C.R;
                    pixels1[stride + 3] = 255;
                }
                else
                    if ((x + 4) % 8 == 0)
                    {
                        stride = (x << 2) + spectrumScreenHeight / 10 * 4 * spectrumScreenWidth;
                        pixels1[stride] = SAch2C.B;
                        pixels1[stride + 1] = SAch2C.G;
                        pixels1[stride + 2] = SAch2C.R;
                        pixels1[stride + 3] = 255;
                    }
            }

            // Writes the whole image at once, with a row stride of 4 bytes per pixel times the
            // width.
            wb1.WritePixels(rect1, pixels1, 4 * spectrumScreenWidth, 0);
            gridImage.Source = wb1;
        }
        #endregion
    }
}
