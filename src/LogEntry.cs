/*
 * Wraps one raw log packet and turns it into a single display line on demand. The constructor
 * keeps the byte array and the tick frequency and reads the event ID from byte 1. The first
 * ToString call renders the text from byte 0 (the packet kind) and the tick count at offset 8,
 * then caches it so later calls reuse the same string. Timestamps are in seconds: ticks divided by
 * the frequency given at construction.
 */
using System;
using System.Text;

namespace Mach4Logger_Application
{
    /// <summary>
    /// Container of data and methods used to display a log entry
    /// </summary>
    class LogEntry
    {
        /// <summary>
        /// Raw packet bytes: byte 0 selects the rendering layout, byte 1 is the event ID, and bytes
        /// 8 to 15 hold the tick count.
        /// </summary>
        public byte[] logData = null;
        public long tickFreq = 1;
        /// <summary>
        /// Rendered line, null until ToString first runs.
        /// </summary>
        private string entryString = null;
        public LOG_EVENTS eventID = LOG_EVENTS.LOG_PLUGIN_LOAD;

        /// <summary>
        /// Constructor - constructs a log entry to hold log data and convert that data into a string suitable for listing
        /// </summary>
        /// <param name="data"></param>
        /// <param name="tickFreq"></param>
        public LogEntry(byte[] data, long tickFreq)
        {
            logData = data;
            this.tickFreq = tickFreq;
            // The data must hold at least two bytes, otherwise this indexing throws.
            eventID = (LOG_EVENTS)logData[1];
        }

        /// <summary>
        /// Return a formattted timestamp string
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        private string GetTimestampString(double timestamp)
        {
            // Pads to three integer digits and six decimals, e.g. 1.5 seconds gives "001.500000";
            // values of 1000 or more simply widen.
            return String.Format("{0:000.000000}", timestamp);
        }

        /// <summary>
        /// Convert the log data to a string (if not already done so) for use by the viewer to print log entry 
        /// </summary>
        /// <returns></returns>
        private string renderString()
        {
            try
            {
                // Every layout reads the tick count from bytes 8 to 15, so a packet shorter than
                // 16 bytes falls into the catch. Example: 3,000,000 ticks at 1,000,000 per second
                // gives 3.0 s.
                long tickCount = BitConverter.ToInt64(logData, 8);
                double timestamp = (double)tickCount / tickFreq;
                switch (logData[0])
                {
                    case 0:
                        // A registration packet shorter than 24 bytes breaks out of the switch and
                        // shows "Unknown event".
                        if (logData.Length >= 24)
                            return GetTimestampString(timestamp) + " -REG- " + ((LOG_EVENTS)logData[1]).ToString() + " \t" + BitConverter.ToString(logData);
                        break;
                    case 1:
                        return GetTimestampString(timestamp) + " ----- " + ((LOG_EVENTS)logData[1]).ToString() + " \t" + BitConverter.ToString(logData);
                    case 2:
                        // Holds a thread ID at offset 16 and up to four 32-bit values from offset
                        // 20. Missing values print as 0, e.g. a 28-byte packet gives (28-20)/4 = 2
                        // values followed by two zeros.
                        uint threadID = BitConverter.ToUInt32(logData, 16);
                        int data_count = (logData.Length - 20) / 4;
                        if (data_count > 4) data_count = 4;
                        int[] data = new int[4];

                        for (int i = 0; i < data_count; i++)
                        {
                            data[i] = BitConverter.ToInt32(logData, 20 + i * 4);
                        }

                        string s = GetTimestampString(timestamp) + " " + threadID.ToString("d5") + " " + ((LOG_EVENTS)logData[1]).ToString();
                        return s + " " + String.Format("{0} {1} {2} {3}", data[0], data[1], data[2], data[3]);
                    case 3:
                        // The text runs from offset 16 to the end and is shown both decoded and as
                        // hex.
                        ASCIIEncoding encoding = new ASCIIEncoding();
                        return GetTimestampString(timestamp) + " ----- " +
                            encoding.GetString(logData, 16, logData.Length - 16) +
                            "\t" + BitConverter.ToString(logData, 16);
                    case 4:
                        // Print the extended data
                        uint threadID2 = BitConverter.ToUInt32(logData, 16);
                        // Byte 20 gives how many of the eight decoded channels are printed. Byte
                        // 21 gives the width per channel, and any value other than 8 is treated as
                        // 16-bit.
                        int countActiveChannels = logData[20];
                        int channelBitSize = logData[21];
                        int[] decoded_data = new int[8];

                        if (channelBitSize == 8)        // 8-bit data
                        {
                            // Always reads eight channels, whatever countActiveChannels is, so the
                            // packet needs at least 32 bytes here and 48 in the 16-bit branch, or
                            // the catch applies.
                            for(int i = 0;i < 8; i++)
                            {
                                decoded_data[i] = logData[24 + i];
                                if ((decoded_data[i] & 0x80) > 0)
                                {
                                    // The top bit is a sign flag over the magnitude, not two's
                                    // complement: 0x85 becomes -5.
                                    decoded_data[i] = -(decoded_data[i] & 0x7F);
                                }
                            }
                        }
                        else
                        {
                            for(int i = 0; i < 8; i++)
                            {
                                decoded_data[i] = BitConverter.ToUInt16(logData, 24 + 2 * i);
                                if((decoded_data[i] & 0x8000) > 0)
                                {
                                    // Same sign-and-magnitude rule at 16 bits: 0x8003 becomes -3.
                                    decoded_data[i] = -(decoded_data[i] & 0x7FFF);
                                }
                            }
                        }
                        string dataString = "";
                        // A channel count above 8 indexes past decoded_data, and the whole entry
                        // renders as "Can't render".
                        for (int i = 0; i < countActiveChannels; i++)
                            dataString += decoded_data[i].ToString() + " ";

                        string s2 = GetTimestampString(timestamp) + " " + threadID2.ToString("d5") + " " + ((LOG_EVENTS)logData[1]).ToString();
                        return s2 + " " + dataString;
                }

            }
            catch
            {
                // Any parse failure becomes this text instead of reaching the list.
                return "Can't render";
            }

            return "Unknown event";
        }

        /// <summary>
        /// Override toString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Renders once. The cached string is returned even if the public logData or tickFreq
            // fields change afterwards.
            if(entryString == null)
            {
                entryString = renderString();
            }

            return entryString;
        }
    }
}
