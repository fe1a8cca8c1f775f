/*
 * COM-visible contract for starting the instrument, setting channel-two volts per division, and
 * resetting USB.
 */
using System.Runtime.InteropServices;


namespace QuadeNex
{
    [ComVisible(true)]
    public interface IQuadeNexClass
    {
        void InitializeTheInstrument();
        void setCH2VoltPerDiv(double CH2VoltsPerDiv);
        void resetUSBConnection();
    }
}
