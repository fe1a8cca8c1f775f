// Stand-in for the CyUSB library (the USB driver library of the instrument's USB chip, not served
// by any registry). Placeholder until the USB layer lands.
namespace CyUSB
{
    public class USBDeviceList { }
}
