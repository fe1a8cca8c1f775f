using System;
using Xunit;

namespace DorroVex.Tests
{
    // The lock-in's amplitude (lockInPlotter.calculateAmplitudePlot, updateImage), the phase meter's
    // phase (bitmapPlotter.getPhase) and frequency ratio (PhaseAndFrequency.update) are members of
    // WPF controls and windows, and SignalGenerator.getFFTDataPointsCh1 and
    // measureFrequency.getRawFrequency touch WPF: they run only under WPF. This covers the window
    // function that the RF measurement and the lock-in's Flat Top choice apply before the FFT.
    public class ScreensTests
    {
        [Fact]
        public void FlatTopWindowKeepsTheAmplitudeOfASineOnABinAndHalfwayBetweenTwoBins()
        {
            int n = 1024;
            foreach (double cycles in new[] { 64.0, 64.5 })
            {
                double[] s = new double[n];
                for (int i = 0; i < n; i++)
                    s[i] = Math.Sin(2 * Math.PI * cycles * i / n);

                windowFunction.Windows(4, s);   // 4: "Flat Top" in the lock-in's window box and the RF window

                double[] y = new double[2 * n];
                for (int i = 0; i < n; i++)
                    y[2 * i] = s[i];
                fourierTransform.FFT(y, true);
                double peak = 0;
                for (int k = 1; k < n / 2; k++)
                    peak = Math.Max(peak, 2.0 * Math.Sqrt(y[2 * k] * y[2 * k] + y[2 * k + 1] * y[2 * k + 1]) / n);

                Assert.InRange(20 * Math.Log10(peak), -0.05, 0.05);
            }
        }
    }
}
