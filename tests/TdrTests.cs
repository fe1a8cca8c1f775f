using System.Reflection;
using Xunit;

namespace DorroVex.Tests
{
    public class TdrTests
    {
        // The cable measurement (getTDRInfo/getTDRInfoDll, measureTheCapDll, the unit buttons) keeps
        // all its state in statics of TDRWindow, a Window, and CableAnalyzer reads them: none of it
        // loads without WPF, so only the trigger check below runs here.
        // The auto tester's trigger check (findTriggerIndex.verifyTriggerPointForTDRTester) is
        // reached only through TDRtester.tester, a static of a window, so it is called directly.
        private static bool verifyForTester(byte[] data, int triggerPoint)
        {
            MethodInfo m = typeof(findTriggerIndex).GetMethod("verifyTriggerPointForTDRTester",
                BindingFlags.NonPublic | BindingFlags.Static);
            return (bool)m.Invoke(null, new object[] { 1e-6, data, triggerPoint });
        }

        [Fact]
        public void TesterTriggerIsRisingOnlyWhenThePreviousSampleIsBelowTheTriggerValue()
        {
            int trig = SignalGenerator.trigValue;
            byte[] data = new byte[8];

            data[3] = (byte)(trig - 10); data[4] = (byte)(trig + 10);
            Assert.True(verifyForTester(data, 4));

            data[3] = (byte)trig;
            Assert.False(verifyForTester(data, 4));

            data[3] = (byte)(trig + 10); data[4] = (byte)(trig - 10);
            Assert.False(verifyForTester(data, 4));
        }
    }
}
