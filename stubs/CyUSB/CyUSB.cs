// Stand-in for the CyUSB library (the driver library of the instrument's USB controller chip; it
// is not served by any registry). It holds only what DorroVex.USBDevice calls: the list of
// attached devices, a device with its endpoints and its reset, and an endpoint's bulk transfer.
// No instrument is attached here, so the list is empty and the program runs in its Demo mode.
// A test may attach a device whose endpoints record the bytes sent and supply the bytes read.
using System.Collections.Generic;

namespace CyUSB
{
    /// <summary>
    /// One endpoint of a device. Address bit 7 set means IN (device to host), e.g. 0x86; clear
    /// means OUT, e.g. 0x02. Without hardware a transfer moves no bytes and fails.
    /// </summary>
    public class CyUSBEndPoint
    {
        public CyUSBEndPoint(byte address)
        {
            Address = address;
        }

        public byte Address { get; private set; }

        /// <summary>Milliseconds a transfer may wait.</summary>
        public uint TimeOut { get; set; }

        /// <summary>
        /// OUT: sends the first len bytes of buf. IN: reads up to len bytes into buf and sets len
        /// to the count read. Returns whether the transfer completed.
        /// </summary>
        public virtual bool XferData(ref byte[] buf, ref int len)
        {
            len = 0;
            return false;
        }
    }

    public class CyUSBDevice
    {
        private readonly List<CyUSBEndPoint> endPoints = new List<CyUSBEndPoint>();

        public CyUSBDevice(byte usbAddress, params CyUSBEndPoint[] endPoints)
        {
            USBAddress = usbAddress;
            this.endPoints.AddRange(endPoints);
        }

        /// <summary>The address the host gave the device on its bus.</summary>
        public byte USBAddress { get; private set; }

        public int ResetCount { get; private set; }

        /// <summary>The endpoint with this address, or null when the device has none.</summary>
        public CyUSBEndPoint EndPointOf(byte address)
        {
            foreach (CyUSBEndPoint endPoint in endPoints)
            {
                if (endPoint.Address == address) return endPoint;
            }
            return null;
        }

        public bool Reset()
        {
            ResetCount++;
            return true;
        }
    }

    /// <summary>
    /// The devices attached when the list is made. Nothing is attached unless Attach was called.
    /// </summary>
    public class USBDeviceList
    {
        private static readonly List<CyUSBDevice> attached = new List<CyUSBDevice>();
        private readonly List<CyUSBDevice> devices;

        public USBDeviceList()
        {
            lock (attached) devices = new List<CyUSBDevice>(attached);
        }

        public int Count
        {
            get { return devices.Count; }
        }

        public CyUSBDevice this[int index]
        {
            get { return devices[index]; }
        }

        public static void Attach(CyUSBDevice device)
        {
            lock (attached) attached.Add(device);
        }

        public static void Detach(CyUSBDevice device)
        {
            lock (attached) attached.Remove(device);
        }
    }
}
