using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The forms of the tests share one X display and UDP port: run the tests one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mach4Logger_Application
{
    /// <summary>
    /// Log packets and snapshots as the tests write them, and the wait for the form to show an update
    /// </summary>
    static class Packets
    {
        /// <summary>
        /// A packet: type, event ID, tick count at byte 8, then the bytes that follow from byte 16
        /// </summary>
        public static byte[] Packet(byte type, LOG_EVENTS eventID, long ticks, params byte[] tail)
        {
            return new byte[] { type, (byte)eventID, 0, 0, 0, 0, 0, 0 }.Concat(BitConverter.GetBytes(ticks)).Concat(tail).ToArray();
        }

        /// <summary>
        /// A registration packet giving the tick frequency
        /// </summary>
        public static byte[] Registration(long tickFrequency)
        {
            return Packet(0, LOG_EVENTS.LOG_PLUGIN_LOAD, 0, BitConverter.GetBytes(tickFrequency));
        }

        /// <summary>
        /// A snapshot file's contents: one length byte, then that many bytes of packet, repeated
        /// </summary>
        public static BinaryReader Snapshot(params byte[][] packets)
        {
            return new BinaryReader(new MemoryStream(packets.SelectMany(p => new[] { (byte)p.Length }.Concat(p)).ToArray()));
        }

        /// <summary>
        /// Process the form's messages until the condition holds, for five seconds at most
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 500 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return condition();
        }
    }
}
