using System;
using System.Runtime.CompilerServices;
using CyUSB;

namespace DorroVex
{
    /// <summary>
    /// The USB command layer between the program and the instrument.
    ///
    /// Everything on the wire is made of 16-bit words, low byte first: word k is dataOut[2k]
    /// (LSB) and dataOut[2k + 1] (MSB). The low three bits of the first word's MSB, dataOut[1],
    /// are the command code; the rest of the packet are its arguments (for the register writes
    /// of commands 1 to 4: dataOut[0] the register, dataOut[3]/dataOut[2] the data word,
    /// dataOut[5]/dataOut[4] the control/counter word).
    ///
    /// The scope's control bits are staged in four command words with getFirstWordByteLSB,
    /// getSecondWordByteLSB/MSB, getThirdWordByteLSB/MSB and the fourth word's bytes, and go out
    /// together, as one 8-byte packet, with setScope. The DC gain bits (registers 1 to 8) are
    /// staged with getDCGainregister and go out with setDCGains. Neither touches dataOut.
    ///
    /// send transmits dataOut and receive reads into dataIn: one packet (PACKET_SIZE bytes) in
    /// one-packet transfer mode, otherwise the whole buffer (the memory-size transfer).
    /// Without an instrument nothing is sent, and receive hands out the demo signals when the
    /// program runs in Demo mode.
    /// </summary>
    static class USBDevice
    {
        // Command codes (low three bits of dataOut[1]).
        public const byte COMMAND_SCOPE_PARMS = 0x00;
        public const byte COMMAND_SLOW_SCOPE_PARMS = 0x03;
        public const byte COMMAND_DC_GAINS = 0x05;

        // Bit numbers of named control bits in the command words.
        public const byte BITMASK_7_ARBGEN = 7;         // first word LSB
        public const byte BITMASK_7_MONOSHOT = 7;       // second word MSB
        public const byte BITMASK_6_VEE = 6;            // second word MSB
        public const byte BITMASK_4_XYZMODE = 4;        // second word MSB
        public const byte BITMASK_1_TRIGBURSTMODE = 1;  // third word LSB
        public const byte BITMASK_0_FILTERBYPASS = 0;   // second word LSB

        /// <summary>Bytes in one packet: numData = 512, 256 sample pairs.</summary>
        public const int PACKET_SIZE = 512;

        public const byte OUT_ENDPOINT = 0x02;
        public const byte IN_ENDPOINT = 0x86;

        public static byte[] dataOut = new byte[2 * SignalGenerator.memorySize];
        public static byte[] dataIn = new byte[2 * SignalGenerator.memorySize];

        public static byte firstWordByteLSB;
        public static byte secondWordByteLSB;
        public static byte secondWordByteMSB;
        public static byte thirdWordByteLSB;
        public static byte thirdWordByteMSB;
        public static byte fourthWordByteLSB;
        public static byte fourthWordByteMSB;
        private static byte dcGainRegister;

        public static bool USBConnection = false;
        public static bool onePacketTransfer = false;
        public static bool resetToOnePacketdataTransfer = false;
        public static bool highSpeedTransferMode = false;
        /// <summary>True while a packet is going out, so timer-driven reads keep off the bus.</summary>
        public static bool justSent = false;
        /// <summary>Milliseconds a transfer may wait for the instrument.</summary>
        public static uint timeOutTime = 2000;

        public static int numberOfConnectedDevices = 0;
        public static int thisUSBAddress = 0;
        public static CyUSBDevice thisDevice;
        private static CyUSBEndPoint outEndPoint;
        private static CyUSBEndPoint inEndPoint;

        /// <summary>
        /// Opens the first instrument attached and its two bulk endpoints. Returns false, and
        /// leaves USBConnection false, when none is attached.
        /// </summary>
        public static bool connect()
        {
            USBDeviceList devices = new USBDeviceList();
            numberOfConnectedDevices = devices.Count;
            thisDevice = numberOfConnectedDevices > 0 ? devices[0] : null;
            outEndPoint = null;
            inEndPoint = null;
            if (thisDevice != null)
            {
                thisUSBAddress = thisDevice.USBAddress;
                setEndpoints(OUT_ENDPOINT, IN_ENDPOINT);
            }
            USBConnection = outEndPoint != null && inEndPoint != null;
            return USBConnection;
        }

        public static void setEndpoints(int outAddress, int inAddress)
        {
            if (thisDevice == null) return;
            outEndPoint = thisDevice.EndPointOf((byte)outAddress);
            inEndPoint = thisDevice.EndPointOf((byte)inAddress);
        }

        public static void resetDevice()
        {
            if (thisDevice != null)
            {
                thisDevice.Reset();
            }
        }

        // Each stages one bit (0..7) of one command-word byte and returns the value staged.
        public static bool getFirstWordByteLSB(int bit, bool value) { return setBit(ref firstWordByteLSB, bit, value); }
        public static bool getSecondWordByteLSB(int bit, bool value) { return setBit(ref secondWordByteLSB, bit, value); }
        public static bool getSecondWordByteMSB(int bit, bool value) { return setBit(ref secondWordByteMSB, bit, value); }
        public static bool getThirdWordByteLSB(int bit, bool value) { return setBit(ref thirdWordByteLSB, bit, value); }
        public static bool getThirdWordByteMSB(int bit, bool value) { return setBit(ref thirdWordByteMSB, bit, value); }

        /// <summary>Stages DC gain register 1..8 (bit 0..7 of the gain byte).</summary>
        public static bool getDCGainregister(int register, bool value)
        {
            return setBit(ref dcGainRegister, register - 1, value);
        }

        private static bool setBit(ref byte word, int bit, bool value)
        {
            if (value) word = (byte)(word | (1 << bit));
            else word = (byte)(word & ~(1 << bit));
            return value;
        }

        /// <summary>Sends the four staged command words.</summary>
        public static bool setScope()
        {
            byte[] packet = {
                firstWordByteLSB, COMMAND_SCOPE_PARMS,
                secondWordByteLSB, secondWordByteMSB,
                thirdWordByteLSB, thirdWordByteMSB,
                fourthWordByteLSB, fourthWordByteMSB };
            return write(packet, packet.Length);
        }

        /// <summary>Sends the staged DC gain register.</summary>
        public static bool setDCGains()
        {
            byte[] packet = { dcGainRegister, COMMAND_DC_GAINS };
            return write(packet, packet.Length);
        }

        /// <summary>
        /// Puts a 32-bit value (a DDS tuning word) into the data words of the packet being
        /// built, low byte first: dataOut[2], dataOut[3], dataOut[4], dataOut[5]. The command
        /// and register in dataOut[1] and dataOut[0] are left as the caller set them.
        /// </summary>
        public static void putTuningWord(int value)
        {
            dataOut[2] = (byte)value;
            dataOut[3] = (byte)(value >> 8);
            dataOut[4] = (byte)(value >> 16);
            dataOut[5] = (byte)(value >> 24);
        }

        /// <summary>Transmits dataOut: one packet, or the whole buffer in memory-size transfer.</summary>
        public static bool send()
        {
            int length = onePacketTransfer ? PACKET_SIZE : dataOut.Length;
            return write(dataOut, length);
        }

        private static bool write(byte[] buffer, int length)
        {
            if (outEndPoint == null) return false;
            justSent = true;
            outEndPoint.TimeOut = timeOutTime;
            bool sent = outEndPoint.XferData(ref buffer, ref length);
            justSent = false;
            return sent;
        }

        /// <summary>
        /// Reads one packet, or the whole buffer in memory-size transfer, into dataIn. Returns
        /// false when the instrument does not answer within timeOutTime.
        /// </summary>
        public static bool receive()
        {
            if (inEndPoint == null)
            {
                return receiveDemo();
            }
            int length = onePacketTransfer ? PACKET_SIZE : dataIn.Length;
            inEndPoint.TimeOut = timeOutTime;
            return inEndPoint.XferData(ref dataIn, ref length);
        }

        // Kept out of receive so that receive itself touches no window class.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool receiveDemo()
        {
            if (!calibrationWindow.setUpIsForDemo)
            {
                return false;
            }
            if (Menu.logic || Menu.mixed)
            {
                signalsForDemo.getRandom();
            }
            else
            {
                signalsForDemo.getSignal();
            }
            return true;
        }

        /// <summary>Switches both directions to one packet per transfer (first word bit 5 set).</summary>
        public static void doOnePacketTransfer()
        {
            onePacketTransfer = true;
            getFirstWordByteLSB(5, onePacketTransfer);
            setScope();
        }

        /// <summary>Switches both directions to the whole memory per transfer (first word bit 5 clear).</summary>
        public static void doMemorySizeTransfer()
        {
            onePacketTransfer = false;
            getFirstWordByteLSB(5, onePacketTransfer);
            setScope();
        }
    }

    // Bit numbers that Scope names when it stages single bits in high-speed mode; the same bits
    // that Oscilloscope stages by number.
    enum USBFirsBytetatus
    {
        HDIV = 2,       // ADC clock divided by 8
        CONTROL = 3,    // normal trigger
        AQMODE = 4,     // low-frequency trigger condition
    }

    enum USBSecondBytetatus
    {
        CH1SOURCE = 0,
    }

    enum USBTrigger
    {
        EXT = 2,        // do not use the external trigger
        RIS = 3,        // falling edge (cleared for rising)
    }
}
