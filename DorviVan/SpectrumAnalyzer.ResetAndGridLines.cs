/*
 * Restores the spectrum analyzer and the shared oscilloscope, logic analyzer, signal generator and
 * USB settings to defaults, then draws the graticule bitmap shown behind the spectrum traces.
 * reset() assigns static and instance fields first and only afterwards calls the helpers that read
 * them. It calls getGridLines after turning the fine grid on, then pushes the cleared clock and
 * transfer flags to USBDevice. Label filling at the end runs only when the window is not
 * normalized. getGridLines paints coarse lines, optional edge ticks and a two-colour dashed row
 * into one BGRA buffer, then sets it as the grid image source.
 */
namespace DorviVan
{
    using CyUSB;
    using Microsoft.Win32;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Printing;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Ink;
 

    public partial class SpectrumAnalyzer : System.Windows.Window
    {

        public void reset()
        {
            this.hideMenus();
            // Index and time/div are set before getsamplingRate so the rate is derived from them;
            // previousTimeDivIndex is set to index + 1 so it differs from the current index.
            Oscilloscope.timeDivIndex = 13;
            Oscilloscope.timeDiv = 1000.0;
            Oscilloscope.getsamplingRate();
            Oscilloscope.previousTimeDivIndex = Oscilloscope.timeDivIndex + 1;
            this.resetColors();
            this.chOnTop.Header = "Ch1 On Front";
            this.fineGrid.Header = "Remove Fine Grid";
            this.buttonLoadRef.Content = "Recall Ref";
            // Must precede getGridLines, which reads fineGridIsOn to decide whether to draw edge
            // ticks.
            this.fineGridIsOn = true;
            this.getGridLines();
            if (SpectrumAnalyzer.SAwindowIsNormalized)
            {
                this.removeResizedWindowStackPanels();
            }
            this.mainGrid.Children.Remove(this.textBlockCal);
            this.mainGrid.Children.Remove(this.c);
            this.resetRefSignal();
            this.textBoxNumberOfAverages.Text = "";
            this.numberOfSamples = 10;
            // Each flag is cleared before it is passed to USBDevice below, so all three calls send
            // false.
            Oscilloscope.externalClock = false;
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.onePacketTransfer = false;
            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);
            // Equals centerFreqResolution * numData; e.g. Nyquist 50000, numData 1000, memorySize
            // 10000 gives 2 * 50000 * 1000 / 10000 = 10000.
            this.bandwidthFreqResolution = 2 * SignalGenerator.Nyquist * SignalGenerator.numData / SignalGenerator.memorySize;
            this.bandwidthLowerLimit = this.bandwidthFreqResolution;
            this.centerFreqResolution = 2 * SignalGenerator.Nyquist / SignalGenerator.memorySize;
            // Keeps the center at least half of numData resolution steps from each end, plus 300
            // at the low end; with the numbers above the step is 10, so lower = 10 * 500 + 300 =
            // 5300 and upper = 50000 - 5000 = 45000.
            this.centerLowerLimit = this.centerFreqResolution * (SignalGenerator.numData / 2.0) + 300;
            this.centerUpperLimit = SignalGenerator.Nyquist - this.centerFreqResolution * (SignalGenerator.numData / 2.0);
            this.lowestSpanPossible = false;
            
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
            this.screenColorIsDone = true;
            this.gridColorIsDone = true;
            this.ch1ColorIsDone = true;
            this.ch2ColorIsDone = true;
            dBVTrue = true;
            dBuTrue = false;
            dBuVTrue = false;
            dBuWTrue = false;
            VRMSTrue = false;
            dBm50True = false;
            dBm600True = false;
            // The int cast drops any fraction of Nyquist, and the center is half the span, so a
            // span of 50000 gives a center of 25000.0.
            SpectrumAnalyzer.span = (int)SignalGenerator.Nyquist;
            this.centerFrequency = SpectrumAnalyzer.span / 2.0;
            this.centFreq = this.centerFrequency;
            SpectrumAnalyzer.startFrequency = 0.0;
            stopFrequency = SignalGenerator.Nyquist;
            this.ch1dBDivIndex = 9;
            this.ch2dBDivIndex = 9;
            Oscilloscope.acDcIndexCh1 = 0;
            Oscilloscope.acDcIndexCh2 = 0;
            Oscilloscope.ch1On = true;
            Oscilloscope.ch2On = false;
            Oscilloscope.ch1VDivIndex = 7;
            Oscilloscope.ch2VDivIndex = 7;
            Oscilloscope.timeDivIndex = 13;
            Oscilloscope.ch1ProbeSetting = 10.0;
            Oscilloscope.ch2ProbeSetting = 10.0;
            Oscilloscope.ch1VoltageProbe = true;
            Oscilloscope.ch2VoltageProbe = true;
            // Channel, probe and trigger fields are all assigned above before these calls that
            // read them.
            SignalGenerator.resetSamplingRateToDefault();
            Oscilloscope.autoTrigger = true;
            Oscilloscope.normalTrigger = false;
            Oscilloscope.singleTrigger = false;
            Oscilloscope.getTrigger();
            Oscilloscope.getTimeDiv();
            Oscilloscope.getsamplingRate();
            USBDevice.getThirdWordByteLSB(2, true);
            // Only in this mode are the probe buttons locked at 1X and labelled 50 Ω; otherwise
            // the probe controls are left as they were.
            if(Menu.ACcoupled500PS50Ohms)
            {
                this.buttonCh1AProbe.Content = "1X";
                this.buttonCh2AProbe.Content = "1X";
                this.buttonCh1AProbe.IsEnabled = false;
                this.buttonCh1VProbe.IsEnabled = false;
                this.buttonCh2AProbe.IsEnabled = false;
                this.buttonCh2VProbe.IsEnabled = false;
                this.labelCh1ProbeSetting.Content = "50 Ω";
                this.labelCh2ProbeSetting.Content = "50 Ω";
            }
            this.NIndex = 0;
            this.chNIndex = 0;
            this.chNIndexMin = 0;
            this.Ch1FFtWindows.SelectedIndex = 0;
            this.Ch1FFtWindowsResizedWindow.SelectedIndex = 0;
            SpectrumAnalyzer.ch1WindowsIndex = 0;
            this.Ch2FFtWindows.SelectedIndex = 0;
            this.Ch2FFtWindowsResizedWindow.SelectedIndex = 0;
            SpectrumAnalyzer.ch2WindowsIndex = 0;
            this.numberOfSamples = 10;
            SpectrumAnalyzer.SAnumberOfAverages = 1;
            this.DBV.Background = Brushes.Chartreuse;
            this.DBu.Background = Brushes.DarkBlue;
            this.VRMS.Background = Brushes.DarkBlue;
            this.previousNyquist = SignalGenerator.Nyquist;
            // 1000 differs from the index 7 set above, so the stored previous indices never match
            // the current ones after a reset.
            Oscilloscope.previousch1VDivIndex = 1000;
            Oscilloscope.previousch2VDivIndex = 1000;
            this.getSetUp();
            SAresetIsDone = true;
            // Voltage and frequency labels are refilled only in the non-normalized layout.
            if (!SpectrumAnalyzer.SAwindowIsNormalized)
            {
                this.fillCh1VoltLabels();
                this.fillTheFreqLabels();
            }
        }

        private void getGridLines()
        {
            // In the normalized layout the border is hidden, and the fine-grid ticks below are
            // drawn only in that layout.
            if(SpectrumAnalyzer.SAwindowIsNormalized)
            {
                this.borderScreen.BorderBrush = Brushes.Transparent;
            }
            else
            {
                this.borderScreen.BorderBrush = Brushes.White;
            }
            this.gridImage.Height = spectrumScreenHeight;
            this.gridImage.Width = spectrumScreenWidth;
            this.borderScreen.Height = spectrumScreenHeight;
            this.borderScreen.Width = spectrumScreenWidth;
            // At 96 dpi one bitmap pixel maps to one device-independent unit, so the bitmap
            // matches the image size set above.
            WriteableBitmap writeableBitmap = new WriteableBitmap((int)this.gridImage.Width, (int)this.gridImage.Height, 96.0, 96.0, PixelFormats.Bgra32, null);
            Int32Rect sourceRect = new Int32Rect(0, 0, (int)this.gridImage.Width, (int)this.gridImage.Height);
            // Nearest-neighbour scaling keeps the one-pixel lines sharp if the image is stretched.
            RenderOptions.SetBitmapScalingMode(this.gridImage, BitmapScalingMode.NearestNeighbor);
            // The new array is zero-filled, so every pixel not written below stays fully
            // transparent.
            byte[] pixels = new byte[(int)this.gridImage.Width * (int)this.gridImage.Height * (writeableBitmap.Format.BitsPerPixel / 4)];
            int r = this.GColor.R;
            int g = this.GColor.G;
            int b = this.GColor.B;
            int n;
            // Draws ten horizontal lines at rows j * (height / 10); e.g. height 500 gives rows 0,
            // 50, ..., 450, and row 500 is never written.
            for (int i = 0; i < SpectrumAnalyzer.spectrumScreenWidth; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    int num6 = 100;
                    // The line at j == 0 is written with alpha 0, so the top row stays invisible,
                    // as does the left column in the next loop.
                    if (j == 0)
                    {
                        num6 = 0;
                    }
                    n = (i << 2) + j * (SpectrumAnalyzer.spectrumScreenHeight / 10) * 4 * SpectrumAnalyzer.spectrumScreenWidth;
                    pixels[n] = (byte)b;
                    pixels[n + 1] = (byte)g;
                    pixels[n + 2] = (byte)r;
                    pixels[n + 3] = (byte)num6;
                }
            }
            for (int i = 0; i < SpectrumAnalyzer.spectrumScreenHeight; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    int num6 = 100;
                    if (j == 0)
                    {
                        num6 = 0;
                    }
                    // Multiplication and division bind tighter than <<, so the column is j * width
                    // / 10 before it is scaled to bytes.
                    n = (j * SpectrumAnalyzer.spectrumScreenWidth / 10 << 2) + i * 4 * SpectrumAnalyzer.spectrumScreenWidth;
                    pixels[n] = (byte)b;
                    pixels[n + 1] = (byte)g;
                    pixels[n + 2] = (byte)r;
                    pixels[n + 3] = (byte)num6;
                }
            }
            // Fine ticks need both the fine-grid option and the normalized layout.
            if (this.fineGridIsOn && SpectrumAnalyzer.SAwindowIsNormalized)
            {
                for (int i = 0; i < 6; i++)
                {
                    for (int j = 0; j < 50; j++)
                    {
                        int num6 = 200;
                        if (j == 0)
                        {
                            num6 = 0;
                        }
                        // Offsets use numData as the row length, so these 6-pixel ticks land on
                        // the left edge only while numData equals the screen width; the 50 rows
                        // are j * numData / 50.
                        n = n = (i << 2) + 4 * SignalGenerator.numData * (j * SignalGenerator.numData / 50);
                        pixels[n] = (byte)b;
                        pixels[n + 1] = (byte)g;
                        pixels[n + 2] = (byte)r;
                        pixels[n + 3] = (byte)num6;
                    }
                }
                // Same rule for the bottom edge: the last six rows get ticks at columns j *
                // numData / 50.
                for (int i = SignalGenerator.numData - 6; i < SignalGenerator.numData; i++)
                {
                    for (int j = 0; j < 50; j++)
                    {
                        int num6 = 200;
                        if (j == 0)
                        {
                            num6 = 0;
                        }
                        n = n = (j * SignalGenerator.numData / 50 << 2) + i * 4 * SignalGenerator.numData;
                        pixels[n] = (byte)b;
                        pixels[n + 1] = (byte)g;
                        pixels[n + 2] = (byte)r;
                        pixels[n + 3] = (byte)num6;
                    }
                }
            }
            // Overwrites row height / 10 with opaque dashes: pixels where i % 8 == 0 take the
            // channel 1 colour and pixels where i % 8 == 4 take channel 2, so i = 0, 4, 8 give
            // ch1, ch2, ch1, and the rest keep the grid colour.
            for (int i = 0; i < SpectrumAnalyzer.spectrumScreenWidth; i++)
            {
                if (i % 8 == 0)
                {
                    n = (i << 2) + SpectrumAnalyzer.spectrumScreenHeight / 10 * 4 * SpectrumAnalyzer.spectrumScreenWidth;
                    pixels[n] = SAch1C.B;
                    pixels[n + 1] = SAch1C.G;
                    pixels[n + 2] = SAch1C.R;
                    pixels[n + 3] = 255;
                }
                else if ((i + 4) % 8 == 0)
                {
                    n = (i << 2) + SpectrumAnalyzer.spectrumScreenHeight / 10 * 4 * SpectrumAnalyzer.spectrumScreenWidth;
                    pixels[n] = SAch2C.B;
                    pixels[n + 1] = SAch2C.G;
                    pixels[n + 2] = SAch2C.R;
                    pixels[n + 3] = 255;
                }
            }
            // The stride of 4 * width bytes matches Bgra32, so each row is read as width four-byte
            // pixels.
            writeableBitmap.WritePixels(sourceRect, pixels, 4 * SpectrumAnalyzer.spectrumScreenWidth, 0);
            this.gridImage.Source = writeableBitmap;
        }
    }
}
