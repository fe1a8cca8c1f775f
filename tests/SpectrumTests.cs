using System;
using System.Reflection;
using Xunit;

namespace DorroVex.Tests
{
    public class SpectrumTests
    {
        // Packs real samples as the spectrum code does: re, im pairs with zero imaginary parts.
        private static double[] packed(double[] signal)
        {
            double[] y = new double[2 * signal.Length];
            for (int i = 0; i < signal.Length; i++)
                y[2 * i] = signal[i];
            return y;
        }

        private static double[] sine(int n, double amplitude, int cycles)
        {
            double[] s = new double[n];
            for (int i = 0; i < n; i++)
                s[i] = amplitude * Math.Sin(2 * Math.PI * cycles * i / n);
            return s;
        }

        // Single-sided amplitude of bin k, scaled as the plotters scale it (2|X|/N).
        private static double amplitude(double[] y, int k, int n)
        {
            return 2.0 * Math.Sqrt(y[2 * k] * y[2 * k] + y[2 * k + 1] * y[2 * k + 1]) / n;
        }

        private static int peakBin(double[] y, int n)
        {
            int best = 1;
            for (int k = 1; k < n / 2; k++)
                if (amplitude(y, k, n) > amplitude(y, best, n))
                    best = k;
            return best;
        }

        [Theory]
        [InlineData(1024)] // radix-2 length, as the spectrum analyzer uses
        [InlineData(1000)] // other lengths, as the arbitrary generator's 1000-point signal
        public void FftOfASinePutsItsAmplitudeInTheSinesBin(int n)
        {
            double[] y = packed(sine(n, 2.0, 50));
            fourierTransform.FFT(y, true);

            Assert.Equal(50, peakBin(y, n));
            Assert.Equal(2.0, amplitude(y, 50, n), 6);
            Assert.True(amplitude(y, 49, n) < 1e-9 && amplitude(y, 51, n) < 1e-9);
        }

        [Fact]
        public void InverseFftUndoesTheForwardOneUpToTheLength()
        {
            double[] s = sine(256, 1.0, 7);
            double[] y = packed(s);
            fourierTransform.FFT(y, true);
            fourierTransform.FFT(y, false);
            for (int i = 0; i < s.Length; i++)
                Assert.Equal(s[i], y[2 * i] / s.Length, 9);
        }

        [Fact]
        public void ApplyFilterKeepsThePassbandAndRemovesTheStopbandAroundTheMidCode()
        {
            // The arbitrary generator's ideal low-pass: gain in the first and last 2*cutOff values.
            int n = 1000, offset = 2048, cutOff = 20;
            int[] signal = new int[n];
            for (int i = 0; i < n; i++)
                signal[i] = offset + (int)Math.Round(1000 * Math.Sin(2 * Math.PI * 5 * i / n) + 300 * Math.Sin(2 * Math.PI * 200 * i / n));
            double[] filter = new double[2 * n];
            for (int i = 0; i < 2 * cutOff; i++)
            {
                filter[i] = 1.0;
                filter[filter.Length - i - 1] = 1.0;
            }

            fourierTransform.applyFilter(signal, filter, offset);

            for (int i = 0; i < n; i++)
                Assert.InRange(signal[i] - (offset + 1000 * Math.Sin(2 * Math.PI * 5 * i / n)), -2.0, 2.0);
        }

        [Fact]
        public void HanningWindowKeepsTheAmplitudeOfABinCentredSine()
        {
            // windowFunction.Windows(9, ...) is the Hanning choice of the FFT window box; its gain
            // of 2 makes up for the window's mean of 0.5.
            int n = 1024;
            double[] s = sine(n, 1.0, 64);
            Type t = typeof(fourierTransform).Assembly.GetType("DorroVex.windowFunction");
            t.GetMethod("Windows", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(int), typeof(double[]) }, null)
                .Invoke(null, new object[] { 9, s });
            double[] y = packed(s);
            fourierTransform.FFT(y, true);

            Assert.Equal(64, peakBin(y, n));
            Assert.Equal(1.0, amplitude(y, 64, n), 2);
        }

        [Fact]
        public void IntegerWindowZeroTapersBothEndsAlike()
        {
            // win.Windows(0, ...) tapers the first and last tenth; the end mirrors the start.
            int n = 1000;
            int[] s = new int[n];
            for (int i = 0; i < n; i++)
                s[i] = 1000;
            win.Windows(0, s);

            Assert.Equal(0, s[n - 1]);
            Assert.Equal(1000, s[n / 2]);
            for (int i = 0; i < n; i++)
                Assert.Equal(s[i], s[n - 1 - i]);
        }
    }
}
