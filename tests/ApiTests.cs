using PriveLia;
using QuadeNex;
using WelriRo;
using Xunit;

namespace DorroVex.Tests
{
    /// <summary>
    /// The COM libraries, called through their COM interfaces as a client calls them. Only
    /// resetUSBConnection runs here: InitializeTheInstrument (calibration, refresh timer, menu
    /// flags) and the volts/div and time/div setters (they go through the Oscilloscope window's
    /// settings) need WPF.
    /// </summary>
    [Collection("USB")]
    public class ApiTests
    {
        [Fact]
        public void PriveLia_ResetUSBConnection_ResetsTheInstrument()
        {
            using (AttachedInstrument instrument = new AttachedInstrument())
            {
                IPriveLiaClass library = new PriveLiaClass();
                library.resetUSBConnection();
                Assert.Equal(1, instrument.device.ResetCount);
            }
        }

        [Fact]
        public void WelriRo_ResetUSBConnection_ResetsTheInstrument()
        {
            using (AttachedInstrument instrument = new AttachedInstrument())
            {
                IWelriRoClass library = new WelriRoClass();
                library.resetUSBConnection();
                Assert.Equal(1, instrument.device.ResetCount);
            }
        }

        [Fact]
        public void QuadeNex_ResetUSBConnection_ResetsTheInstrument()
        {
            using (AttachedInstrument instrument = new AttachedInstrument())
            {
                IQuadeNexClass library = new QuadeNexClass();
                library.resetUSBConnection();
                Assert.Equal(1, instrument.device.ResetCount);
            }
        }
    }
}
