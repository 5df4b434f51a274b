// Stand-in for a running Mach4 instance, which is a host program that can't be had here. It plays the
// packets of a log snapshot file to the logger over UDP, one datagram a packet, as Mach4 sends its log live.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Mach4Logger_Application.Stubs
{
    /// <summary>
    /// Sends the packets of a log snapshot (one length byte, then that many bytes of packet, repeated) to the logger
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Usage: Mach4 SNAPSHOT [HOST [PORT]], host and port of the logger defaulting to 127.0.0.1 and 34056
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: Mach4 SNAPSHOT [HOST [PORT]]");
                return 1;
            }

            string host = args.Length > 1 ? args[1] : "127.0.0.1";
            int port = args.Length > 2 ? int.Parse(args[2]) : 34056;

            using (UdpClient client = new UdpClient())
            using (BinaryReader br = new BinaryReader(File.OpenRead(args[0])))
            {
                client.Client.ReceiveTimeout = 1000;

                while (br.BaseStream.Position != br.BaseStream.Length)
                {
                    Byte[] packet = br.ReadBytes(br.ReadByte());
                    client.Send(packet, packet.Length, host, port);
                    Console.WriteLine("Sent packet of {0} bytes: {1}", packet.Length, BitConverter.ToString(packet));

                    // A registration packet is answered by the logger with its option bytes
                    if (packet.Length > 0 && packet[0] == 0)
                    {
                        try
                        {
                            IPEndPoint logger = null;
                            Console.WriteLine("Logger answered: " + BitConverter.ToString(client.Receive(ref logger)));
                        }
                        catch (SocketException)
                        {
                            Console.WriteLine("No answer from the logger");
                        }
                    }
                }
            }

            return 0;
        }
    }
}
