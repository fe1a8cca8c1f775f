using System;
using System.Reflection;
using Xunit;

namespace DorroVex.Tests
{
    // The oscilloscope's trigger search (findTriggerIndex, getNormalTriggerIndex),
    // getSincInterpolatedPoints and arrangeScopeData read Oscilloscope's statics, a Window: they run
    // only under WPF. These tests cover the measurements and the sinc interpolation that take the
    // signal as their input.
    public class OscilloscopeTests
    {
        [Fact]
        public void FrequencyOfABuiltSineIsMeasured()
        {
            SignalGenerator.samplingRate = 1e6;
            int n = 4096;
            double f = 12345;
            double[] signal = new double[n];
            for (int i = 0; i < n; i++)
                signal[i] = 100 * Math.Sin(2 * Math.PI * f * i / SignalGenerator.samplingRate);

            double measured = measureFrequency.getFrequency(signal);

            Assert.InRange(measured, 0.99 * f, 1.01 * f);
        }

        [Fact]
        public void FrequencyOfASignalBelowTheNoiseLevelIsReportedAsNoise()
        {
            SignalGenerator.samplingRate = 1e6;
            double[] signal = new double[1024];
            for (int i = 0; i < signal.Length; i++)
                signal[i] = Math.Sin(2 * Math.PI * 50 * i / signal.Length);

            double measured = findSignalFrequency.getFrequency(signal);

            Assert.True(findSignalFrequency.signalIsNoisy);
            Assert.Equal(1.0, measured);
        }

        [Fact]
        public void SignalToNoiseRatioTakesThePeakBandAsSignalAndTheRestAsNoise()
        {
            SignalGenerator.Nyquist = 512;
            double[] spectrum = new double[1024];
            for (int i = 0; i < spectrum.Length; i++) spectrum[i] = 1;
            spectrum[100] = 100;
            spectrum[3] = 1000;   // below bin 10: not taken as the peak

            double snr = signalToNoiseRatio.getSNR(spectrum, 0, SignalGenerator.Nyquist);

            Assert.Equal(100, signalToNoiseRatio.peakIndex);
            Assert.Equal(100, signalToNoiseRatio.peakAmplitude);
            // signal: bins 96..104 (delta = 1024 / 256 = 4) = 100^2 + 8;
            // noise: bins 10..95 and 104..501, a quarter of 1^2 each = (86 + 398) / 4
            Assert.Equal(10 * Math.Log10(10008.0 / 121.0), snr, 9);
        }

        [Fact]
        public void HighFrequencyGainHasNoStepAt700MHz()
        {
            MethodInfo gainUp = typeof(arrangeScopeData).GetMethod("gainUPForFrequency", BindingFlags.NonPublic | BindingFlags.Static);
            Func<double, int> swing = freq =>
            {
                int[] adjusted = (int[])gainUp.Invoke(null, new object[] { new int[] { -100, 100 }, freq, 1 });
                return adjusted[1] - adjusted[0];
            };

            Assert.InRange(swing(700.0E+6 + 1), 0.99 * swing(700.0E+6), 1.01 * swing(700.0E+6));
        }

        [Fact]
        public void SincInterpolationGivesTheSampleOnItsInstantAndRepeatsTheEndSamplesOutsideTheMemory()
        {
            // getSincInterpolatedPoints sets the kernel half-width (20 taps for the memory view)
            // from Oscilloscope's settings before it interpolates; the test sets it the same way.
            typeof(signalInterpolation).GetField("width", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 20);
            SignalGenerator.samplingTime = 1e-9;
            int last = SignalGenerator.memoryLastIndex;
            byte[] data = new byte[SignalGenerator.memorySize];
            for (int i = 0; i < data.Length; i++)
                data[i] = (byte)(50 + i % 100);
            data[0] = 7;
            data[last] = 250;
            double endT = data.Length * SignalGenerator.samplingTime;
            Func<int, int, double> at = (k, memIndex) => signalInterpolation.sincInterpolate(data, 0, endT, k * 1e-9, memIndex);

            Assert.Equal(data[1030], at(30, 1000), 6);
            Assert.Equal(250, at(30, last), 6);
            Assert.Equal(7, at(30, -1000), 6);
        }
    }
}
