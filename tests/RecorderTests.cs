/*
 * Tests recorderDataFile. save writes a text file with a header and one line per sample, and load
 * turns such a file back into byte codes. When load is given the same scale and offset arguments
 * as save, the saved samples come back exactly.
 */
using System;
using System.IO;
using Xunit;

namespace DorroVex.Tests
{
    // The dataRecorder window (start/stop, timing, plotting) runs only under WPF; its data files
    // are written and read by recorderDataFile.
    public class RecorderTests
    {
        static byte[] ramp(int n, int step)
        {
            byte[] s = new byte[n];
            // Codes wrap at 256, so ramp(512, 1) runs 0..255 twice.
            for (int i = 0; i < n; i++) s[i] = (byte)((i * step) % 256);
            return s;
        }

        [Fact]
        public void SavedDataSetLoadsBackWithTheSameSamples()
        {
            string file = Path.GetTempFileName();
            byte[] ch1 = ramp(512, 1), ch2 = ramp(512, 7);

            recorderDataFile.save(file, "Data Recorder", 1000, ch1, ch2, 8.0, 0.4, 128);
            byte[] ch1Loaded, ch2Loaded;
            recorderDataFile.load(file, 8.0, 0.4, 128, out ch1Loaded, out ch2Loaded);

            Assert.Equal(ch1, ch1Loaded);
            Assert.Equal(ch2, ch2Loaded);
            File.Delete(file);
        }

        [Fact]
        public void FileHasTheHeaderAndColumnsTheSavedDataPlotterReads()
        {
            string file = Path.GetTempFileName();
            recorderDataFile.save(file, "Data Recorder", 1000, ramp(512, 1), ramp(512, 3), 2.55, 2.55, 128);
            string[] lines = File.ReadAllLines(file);

            Assert.Equal(1000.0, Convert.ToDouble(lines[1].Replace("%Sampling Rate =", "").Replace("Hz", "")));
            Assert.Equal(512, Convert.ToInt32(lines[2].Replace("%Number of Samples =", "")));
            Assert.Contains('1', lines[3]);
            Assert.Contains('2', lines[3]);
            Assert.Contains(',', lines[4]);
            string[] sample10 = lines[5 + 10].Split(',');
            Assert.Equal(3, sample10.Length);                        // time, CH1, CH2
            // Time is the sample index over the rate: 10 / 1000 Hz = 0.01 s.
            Assert.Equal(0.01, double.Parse(sample10[0], System.Globalization.CultureInfo.InvariantCulture), 12);
            // With a scale of 2.55, each code step is 0.01 and the offset 128 reads as zero, so
            // code 10 gives 0.01 × (10 − 128) = −1.18.
            Assert.Equal(0.01 * (10 - 128), double.Parse(sample10[1], System.Globalization.CultureInfo.InvariantCulture), 9);
            File.Delete(file);
        }

        [Fact]
        public void OneChannelFileHoldsOnlyThatChannel()
        {
            string file = Path.GetTempFileName();
            byte[] ch2 = ramp(100, 5);
            recorderDataFile.save(file, "Data Recorder", 50, null, ch2, 1.0, 1.0, 128);

            Assert.DoesNotContain('1', File.ReadAllLines(file)[3]);
            byte[] ch1Loaded, ch2Loaded;
            recorderDataFile.load(file, 1.0, 1.0, 128, out ch1Loaded, out ch2Loaded);
            Assert.Null(ch1Loaded);
            Assert.Equal(ch2, ch2Loaded);
            File.Delete(file);
        }
    }
}
