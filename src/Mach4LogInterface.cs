/*
 * Collects log packets into a shared list, received live over UDP or read from a saved file, and
 * signals the viewer through the logUpdated action after each change. StartServer binds a fixed
 * port and runs ServerProc on a background thread, which passes each datagram to
 * ProcessIncomingRequest; ImportData reads length-prefixed packets from a stream instead. Both
 * paths take the tick frequency from registration packets and wrap every packet in a LogEntry
 * using the frequency current at that moment. They can keep only event IDs enabled in filter, and
 * they add to logEntries under a lock on that list. StartServer and ClearData call logUpdated
 * without a null check, so it must be set first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Mach4Logger_Application
{
    /// <summary>
    /// This is the interface class of the Mach4 Logger application. It is capable of implementing a log server
    /// to receive log events from a running instance of Mach4. It adds these log events to the packet list,
    /// possibly filtering according to user specifcation, and then asynchronously notifies the viewer application that 
    /// the log was updated by invoking an action.
    /// 
    /// Additionally, it can import log files by parsing in the log data.
    /// </summary>
    class Mach4LogInterface
    {
        private UdpClient serverObject = null;
        private Thread clientThread = null;
        /// <summary>
        /// Loop condition read by ServerProc on the receive thread.
        /// </summary>
        private bool bServerRunning = false;

        //Visible objects
        public List<LogEntry> logEntries = new List<LogEntry>();
        /// <summary>
        /// Called from the receive thread for live packets, so a handler doing UI work must marshal
        /// to the UI thread itself.
        /// </summary>
        public Action logUpdated = null;            // Action used to notify of new packets being added

        //Options
        private long tickFrequency = 1;
        /// <summary>
        /// Copied after the 2-byte header of the 64-byte reply to registration packets; StartServer
        /// sets byte 1 to 0 before binding.
        /// </summary>
        private Byte[] logOptions = new Byte[62];   // Option bytes sent to the Mach4 instance during connection
        public bool useFilter = false;
        /// <summary>
        /// Indexed by event ID; when useFilter is on, an entry is kept only if its ID is inside the
        /// array and marked true.
        /// </summary>
        public bool[] filter = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public Mach4LogInterface()
        {
            // Constructor
        }

        /// <summary>
        /// Start up to connect to a running instance of Mach4 to receive events and print them
        /// </summary>
        public bool StartServer()
        {
            logOptions[1] = 0;

            // Setup and start a new server to receive packets from a running instance of Mach4
            try
            {
                // Take the port alone: Mono would otherwise let a second logger share it
                serverObject = new UdpClient() { ExclusiveAddressUse = true };
                // Listens on every local interface at a fixed UDP port; if the port is already
                // taken this throws and StartServer returns false.
                serverObject.Client.Bind(new IPEndPoint(IPAddress.Any, 34056));
                bServerRunning = true;
                clientThread = new Thread(ServerProc);
                // A background thread, so the blocking Receive does not keep the process alive on
                // exit.
                clientThread.IsBackground = true;
                clientThread.Start();

                // Prompts an initial viewer refresh once the receive thread has started.
                logUpdated();
            }
            catch (SocketException)
            {
                bServerRunning = false;
            }
            catch (Exception)
            {
                bServerRunning = false;   
            }

            return bServerRunning;
        }

        /// <summary>
        /// Import a binary file from a log shapshot
        /// </summary>
        /// <param name="br"></param>
        public void ImportData(BinaryReader br)
        {
            // Captured once. With useFilter on and filter null, this is 0, so every entry is
            // dropped instead of indexing a null array.
            int numFilters = filter != null ? filter.Length : 0;

            // Read until the end of the file is reached
            try
            {
                // Each record is a one-byte length (0 to 255) followed by that many bytes. A
                // zero-length or too-short record throws on data[0] or in LogEntry and stops the
                // import, and entries already added are kept.
                while(br.BaseStream.Position != br.BaseStream.Length)
                {
                    // Read the length of next data packet
                    Byte dataLength = br.ReadByte();

                    // Read in the next data packet
                    Byte[] data = br.ReadBytes(dataLength);

                    // Sets the frequency for this record and every later record in the file;
                    // earlier records keep the previous value, which starts at 1.
                    if(data[0] == 0 && dataLength >= 24)
                    {
                        // Extract the information from the registration packet for interpretting other packets
                        tickFrequency = BitConverter.ToInt64(data, 16);
                    }

                    // Convert it to a log entry packet
                    LogEntry logEntry = new LogEntry(data, tickFrequency);

                    // Apply the filter
                    if(useFilter)
                    {
                        if ((int)logEntry.eventID < numFilters && filter[(int)logEntry.eventID])
                        {
                            lock (logEntries) logEntries.Add(logEntry);
                        }
                    }
                    else
                    {
                        lock (logEntries) logEntries.Add(logEntry);
                    }
                }
            }
            catch(Exception e)
            {
                // The viewer is still notified below, so a partial import is displayed.
                MessageBox.Show("Error importing data\n" + e.Message);
            }

            // Notify the viewer to display these logs (asynchronously)
            if (logUpdated != null) logUpdated();
        }

        /// <summary>
        /// Clear the imported log file
        /// </summary>
        public void ClearData()
        {
            lock (logEntries) logEntries.Clear();
            logUpdated();
        }

        /// <summary>
        /// Callback to handle processing of messages available from the server - converts to log entry object
        /// and adds to the list of logs
        /// </summary>
        /// <param name="request"></param>
        /// <param name="srcEndpoint"></param>
        private void ProcessIncomingRequest(byte[] request, ref IPEndPoint srcEndpoint)
        {
            // A log packet carries at least the message type and event ID bytes
            if (request == null || request.Length < 2) return;

            // Look at first byte (0) - this denotes type of message
            byte dataType = request[0];
            // A registration packet is answered with the option bytes and is also stored as an
            // ordinary entry below.
            if(dataType == 0)
            {
                // Check that this is a registration message with enough room in it, just in case 
                if (request.Length >= 24)
                {
                    // Extract the information from the registration packet for interpretting other packets
                    tickFrequency = BitConverter.ToInt64(request, 16);

                    // Send a packet our way to indicate the settings we need
                    Byte[] returnPacket = new Byte[64];
                    returnPacket[0] = 0;
                    // Byte 1 of the reply is 26, the 24 plus the 2-byte header, while the reply
                    // itself is always 64 bytes.
                    returnPacket[1] = 24 + 2;               // 2 byte header

                    logOptions.CopyTo(returnPacket, 2);

                    // Replies to the sender's own address, so each registering source receives the
                    // options.
                    serverObject.Send(returnPacket, returnPacket.Length, srcEndpoint);
                }
            }

            // Create a new log entry for the received packet and add it to the main log list
            LogEntry entry = new LogEntry(request, tickFrequency);

            // With useFilter on, filter must be non-null here; a null array throws, and that
            // exception ends the receive loop in ServerProc.
            if (useFilter)
            {
                if ((int)entry.eventID < filter.Length && filter[(int)entry.eventID])
                {
                    lock (logEntries) logEntries.Add(entry);
                }
            }
            else
            {
                lock (logEntries) logEntries.Add(entry);
            }            

            //Invoke notification action
            if (logUpdated != null) logUpdated();
        }

        /// <summary>
        /// Asychronous thread to process messages received on server end-point
        /// </summary>
        private void ServerProc()
        {
            try
            {
                Console.WriteLine("Server running...");

                while (bServerRunning)
                {
                    IPEndPoint srcEndpoint = null;

                    // Blocks until a datagram arrives; empty or one-byte datagrams are then
                    // ignored by the length check in ProcessIncomingRequest.
                    Byte[] receivedMsg = serverObject.Receive(ref srcEndpoint);

                    ProcessIncomingRequest(receivedMsg, ref srcEndpoint);
                }
            }
            catch (ThreadAbortException)
            {
                // The program is closing
            }
            catch (Exception e)
            {
                // Any other failure, including one thrown while handling a packet, ends the
                // receive loop for good.
                MessageBox.Show("Log server stopped\n" + e.Message);
            }

            Console.WriteLine("Server stopped...");
        }
    }
}
