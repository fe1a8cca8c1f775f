/*
 * Checks USBDevice's command encoding and transfer sizes against a simulated instrument rather
 * than real hardware. RecordingEndPoint replaces the bus endpoints and records each OUT packet and
 * each requested length, or serves prepared bytes on IN. AttachedInstrument attaches one at
 * address 5, clears the staged command-word bytes, and connects; disposing it detaches and
 * reconnects. Because USBDevice keeps its state in statics, every test creates its own instrument
 * and shares the "USB" collection.
 */
using System;
using System.Collections.Generic;
using CyUSB;
using Xunit;

namespace DorroVex.Tests
{
    /// <summary>
    /// An endpoint that keeps each packet sent to it (OUT) or hands out the bytes given to it
    /// (IN), and notes how many bytes each transfer asked for.
    /// </summary>
    class RecordingEndPoint : CyUSBEndPoint
    {
        public readonly List<byte[]> sent = new List<byte[]>();
        public readonly List<int> requested = new List<int>();
        public byte[] toRead = new byte[0];
        public bool answers = true;

        public RecordingEndPoint(byte address) : base(address) { }

        /// <summary>
        /// Each call logs len first, so tests can see the requested size even when the transfer
        /// fails.
        /// </summary>
        public override bool XferData(ref byte[] buf, ref int len)
        {
            requested.Add(len);
            if (!answers) return false;
            // Bit 7 of the address marks an IN endpoint, so a clear bit means the host is sending.
            if ((Address & 0x80) == 0)
            {
                // Copies only len bytes, so sent holds exactly what went out on the wire, not the
                // whole buffer.
                byte[] packet = new byte[len];
                Array.Copy(buf, packet, len);
                sent.Add(packet);
            }
            else
            {
                // Shortens len to the prepared data, so a read never copies past toRead.
                len = Math.Min(len, toRead.Length);
                Array.Copy(toRead, buf, len);
            }
            return true;
        }
    }

    /// <summary>An instrument on the bus whose two endpoints record the traffic.</summary>
    sealed class AttachedInstrument : IDisposable
    {
        public readonly RecordingEndPoint output = new RecordingEndPoint(USBDevice.OUT_ENDPOINT);
        public readonly RecordingEndPoint input = new RecordingEndPoint(USBDevice.IN_ENDPOINT);
        public readonly CyUSBDevice device;

        public AttachedInstrument()
        {
            device = new CyUSBDevice(5, output, input);
            USBDeviceList.Attach(device);
            // Clearing every staged byte stops bits left by an earlier test from showing up in
            // this test's expected packets.
            USBDevice.firstWordByteLSB = USBDevice.secondWordByteLSB = USBDevice.secondWordByteMSB = 0;
            USBDevice.thirdWordByteLSB = USBDevice.thirdWordByteMSB = 0;
            USBDevice.fourthWordByteLSB = USBDevice.fourthWordByteMSB = 0;
            USBDevice.onePacketTransfer = false;
            // The constructor asserts the connection, so a failed attach stops the test here.
            Assert.True(USBDevice.connect());
        }

        public void Dispose()
        {
            USBDeviceList.Detach(device);
            // Connecting again with nothing attached resets the static connection state for the
            // next test, as the no-instrument test expects.
            USBDevice.connect();
        }
    }

    /// <summary>
    /// xUnit never runs tests from the same collection in parallel, which keeps them from
    /// overwriting each other's static USBDevice state.
    /// </summary>
    [Collection("USB")]
    public class UsbDeviceTests
    {
        [Fact]
        public void Connect_WithNoInstrumentAttached_ReturnsFalseAndStaysUnconnected()
        {
            Assert.False(USBDevice.connect());
            Assert.False(USBDevice.USBConnection);
            Assert.False(InitializeTheInstrument.getConnection());
        }

        [Fact]
        public void Connect_OpensTheInstrumentAndItsAddress()
        {
            using (new AttachedInstrument())
            {
                Assert.True(USBDevice.USBConnection);
                Assert.Equal(5, USBDevice.thisUSBAddress);
                Assert.Equal(1, USBDevice.numberOfConnectedDevices);
            }
        }

        [Fact]
        public void SetScope_SendsEachStagedBitInItsCommandWord()
        {
            using (AttachedInstrument instrument = new AttachedInstrument())
            {
                USBDevice.getFirstWordByteLSB(5, true);
                USBDevice.getFirstWordByteLSB(3, true);
                USBDevice.getSecondWordByteLSB(0, true);
                USBDevice.getSecondWordByteMSB(USBDevice.BITMASK_7_MONOSHOT, true);
                USBDevice.getThirdWordByteLSB(USBDevice.BITMASK_1_TRIGBURSTMODE, true);
                USBDevice.getThirdWordByteMSB(4, true);
                USBDevice.fourthWordByteMSB = 0x3C;
                USBDevice.fourthWordByteLSB = 0xA0;
                // A bit staged false is cleared again.
                USBDevice.getFirstWordByteLSB(3, false);

                Assert.True(USBDevice.setScope());

                // Each word goes out low byte first. Bit 5 gives 0x20, and the command sits in the
                // first word's high byte. The monoshot bit gives 0x80, TRIGBURSTMODE gives 0x02
                // and third-word bit 4 gives 0x10. The fourth word's bytes come out as 0xA0 then
                // 0x3C.
                byte[] expected = { 0x20, USBDevice.COMMAND_SCOPE_PARMS, 0x01, 0x80, 0x02, 0x10, 0xA0, 0x3C };
                Assert.Equal(expected, instrument.output.sent[0]);
            }
        }

        [Fact]
        public void SetDCGains_SendsRegistersOneToEightAsBitsZeroToSeven()
        {
            using (AttachedInstrument instrument = new AttachedInstrument())
            {
                // Clearing all eight registers first makes the expected byte depend only on the
                // two set below.
                for (int register = 1; register <= 8; register++) USBDevice.getDCGainregister(register, false);
                USBDevice.getDCGainregister(1, true);
                USBDevice.getDCGainregister(8, true);
                USBDevice.setDCGains();

                // Register 1 is bit 0 and register 8 is bit 7, so 0x01 | 0x80 = 0x81.
                Assert.Equal(new byte[] { 0x81, USBDevice.COMMAND_DC_GAINS }, instrument.output.sent[0]);
            }
        }

        [Fact]
        public void Send_PutsTheTuningWordLowByteFirstAndSendsOnePacketOrTheWholeBuffer()
        {
            using (AttachedInstrument instrument = new AttachedInstrument())
            {
                // As SignalGenerator.sendSampleRate builds it: command 2, register 4.
                USBDevice.dataOut[1] = 2;
                USBDevice.dataOut[0] = 4;
                USBDevice.putTuningWord(0x369D0369);
                USBDevice.send();

                byte[] wire = instrument.output.sent[0];
                Assert.Equal(USBDevice.dataOut.Length, wire.Length);
                // 0x369D0369 goes out least significant byte first, as 69 03 9D 36, after register
                // 4 and command 2.
                Assert.Equal(new byte[] { 4, 2, 0x69, 0x03, 0x9D, 0x36 }, new ArraySegment<byte>(wire, 0, 6).ToArray());

                // In the default mode a send carries the whole of dataOut, and after this call it
                // carries only PACKET_SIZE bytes.
                USBDevice.doOnePacketTransfer();
                // The mode change itself goes out as setScope with first-word bit 5 set.
                Assert.Equal(0x20, instrument.output.sent[1][0]);
                USBDevice.send();
                Assert.Equal(USBDevice.PACKET_SIZE, instrument.output.sent[2].Length);
                Assert.False(USBDevice.justSent);
            }
        }

        [Fact]
        public void Receive_ReadsOnePacketOrTheWholeMemoryIntoDataIn()
        {
            using (AttachedInstrument instrument = new AttachedInstrument())
            {
                byte[] block = new byte[USBDevice.dataIn.Length];
                // Filling with i % 251 makes the last byte specific to its position, so matching
                // it shows the whole block arrived.
                for (int i = 0; i < block.Length; i++) block[i] = (byte)(i % 251);
                instrument.input.toRead = block;

                USBDevice.doOnePacketTransfer();
                Assert.True(USBDevice.receive());
                Assert.Equal(USBDevice.PACKET_SIZE, instrument.input.requested[0]);

                USBDevice.doMemorySizeTransfer();
                Assert.True(USBDevice.receive());
                Assert.Equal(USBDevice.dataIn.Length, instrument.input.requested[1]);
                Assert.Equal(block[block.Length - 1], USBDevice.dataIn[block.Length - 1]);

                // A failing endpoint must make receive report false rather than succeed silently.
                instrument.input.answers = false;
                Assert.False(USBDevice.receive());
            }
        }
    }
}
