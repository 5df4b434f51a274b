/*
 * Checks the text a LogEntry renders for each packet type, using the shared packet helpers and a
 * tick frequency of 1000 per second. Each expected line starts with the time in seconds to six
 * decimals and a five-character column, then the event and its data.
 */
using System;
using System.Linq;
using System.Text;
using Xunit;
using static Mach4Logger_Application.Packets;

namespace Mach4Logger_Application
{
    /// <summary>
    /// Rendering rules of a log entry
    /// </summary>
    public class LogEntryTests
    {
        /// <summary>
        /// Bytes of 32-bit values as a packet carries them
        /// </summary>
        private static byte[] Words(params int[] values)
        {
            // Four bytes per value, in the machine's byte order as BitConverter writes them.
            return values.SelectMany(BitConverter.GetBytes).ToArray();
        }

        [Fact]
        public void RendersPacketTypesZeroToThree()
        {
            byte[] registration = Registration(1000);
            // The registration at tick 0 renders as time zero with -REG- and its own bytes in hex.
            Assert.Equal("000.000000 -REG- LOG_PLUGIN_LOAD \t" + BitConverter.ToString(registration), new LogEntry(registration, 1000).ToString());

            byte[] plain = Packet(1, LOG_EVENTS.LOG_PLUGIN_VERSION, 1500);
            // 1500 ticks at 1000 per second render as 001.500000.
            Assert.Equal("001.500000 ----- LOG_PLUGIN_VERSION \t" + BitConverter.ToString(plain), new LogEntry(plain, 1000).ToString());

            byte[] threadData = Packet(2, LOG_EVENTS.LOG_DEVICE_THREAD_START, 250, Words(42, 1, -2, 3));
            // The first word, 42, fills the padded column as 00042, and the following words print
            // as signed numbers.
            Assert.Equal("000.250000 00042 LOG_DEVICE_THREAD_START 1 -2 3 0", new LogEntry(threadData, 1000).ToString());

            byte[] text = Packet(3, LOG_EVENTS.LOG_PLUGIN_LOAD, 2000, Encoding.ASCII.GetBytes("Hi"));
            Assert.Equal("002.000000 ----- Hi\t48-69", new LogEntry(text, 1000).ToString());
        }

        [Fact]
        public void RendersActiveChannelsWithSignBit()
        {
            byte[] eightBit = Packet(4, LOG_EVENTS.LOG_DEVICE_AUX_UPDATE_POEXTBUS, 1, Words(7).Concat(new byte[] { 3, 8, 0, 0, 5, 0x83, 0x94, 9, 0, 0, 0, 0 }).ToArray());
            // The tail is thread 7, then a count of 3 channels at 8 bits, then the channel bytes.
            // The top bit marks the sign and the rest give the magnitude, so 0x83 is -3 and 0x94
            // is -20.
            Assert.Equal("000.001000 00007 LOG_DEVICE_AUX_UPDATE_POEXTBUS 5 -3 -20 ", new LogEntry(eightBit, 1000).ToString());

            byte[] channels = new byte[16];
            BitConverter.GetBytes((ushort)1000).CopyTo(channels, 0);
            BitConverter.GetBytes((ushort)(0x8000 | 250)).CopyTo(channels, 2);
            byte[] sixteenBit = Packet(4, LOG_EVENTS.LOG_DEVICE_AUX_UPDATE_POEXTBUS, 1, Words(7).Concat(new byte[] { 2, 16, 0, 0 }).Concat(channels).ToArray());
            // At 16 bits the sign bit is 0x8000, so 0x8000 | 250 reads as -250.
            Assert.Equal("000.001000 00007 LOG_DEVICE_AUX_UPDATE_POEXTBUS 1000 -250 ", new LogEntry(sixteenBit, 1000).ToString());
        }

        [Fact]
        public void ReportsShortAndUnknownPackets()
        {
            // A four-byte packet, or a type 2 packet without its words, can't be rendered; type 0
            // without frequency bytes and type 9 give Unknown event.
            Assert.Equal("Can't render", new LogEntry(new byte[] { 1, 0, 0, 0 }, 1).ToString());
            Assert.Equal("Can't render", new LogEntry(Packet(2, LOG_EVENTS.LOG_PLUGIN_LOAD, 0), 1).ToString());
            Assert.Equal("Unknown event", new LogEntry(Packet(0, LOG_EVENTS.LOG_PLUGIN_LOAD, 0), 1).ToString());
            Assert.Equal("Unknown event", new LogEntry(Packet(9, LOG_EVENTS.LOG_PLUGIN_LOAD, 0), 1).ToString());
        }
    }
}
