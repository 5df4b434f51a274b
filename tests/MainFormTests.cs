/*
 * Drives the shown main form the way a user would. It checks that imported or received packets
 * reach the list rows, and that the scroll bar and a resize choose which entries show. It also
 * checks that clearing and the event filter act on the entries. WaitFor pumps messages because log
 * updates reach the list through BeginInvoke.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using static Mach4Logger_Application.Packets;

namespace Mach4Logger_Application
{
    /// <summary>
    /// The jobs of the program through its main window
    /// </summary>
    public class MainFormTests
    {
        /// <summary>
        /// A snapshot of one plain packet for each tick count, all of one event
        /// </summary>
        private static BinaryReader PlainSnapshot(int count)
        {
            // Packet i has tick i, so every entry renders with a distinct time.
            return Snapshot(Enumerable.Range(0, count).Select(i => Packet(1, LOG_EVENTS.LOG_PLUGIN_VERSION, i)).ToArray());
        }

        [Fact]
        public void ListShowsEntriesAndScrollBarShowsLaterOnes()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                LogViewerList list = form.logViewerList;
                Mach4LogInterface log = form.logInterface;
                // Number of whole rows the list can show at its current height.
                int rows = list.Height / list.ItemHeight;

                log.ImportData(PlainSnapshot(3));
                Assert.True(WaitFor(() => (string)list.Items[2] == log.logEntries[2].ToString()));
                Assert.Equal("", list.Items[3]);
                // Three entries fit, so the fourth row is blank and there is nothing to scroll.
                Assert.False(form.logScrollBar.Enabled);

                log.ImportData(PlainSnapshot(rows + 20));
                // A snapshot of 20 more entries than there are rows makes the scroll bar usable.
                Assert.True(WaitFor(() => form.logScrollBar.Enabled));
                // The scroll value is the index of the first shown entry; the rows are checked at
                // once, with no messages pumped.
                form.logScrollBar.Value = 10;
                Assert.Equal(rows, list.Items.Count);
                Assert.Equal(log.logEntries[10].ToString(), list.Items[0]);
                Assert.Equal(log.logEntries[10 + rows - 1].ToString(), list.Items[rows - 1]);

                // Growing the form by five item heights adds rows, and the new rows continue from
                // entry 10 rather than restarting at the top.
                form.Height += 5 * list.ItemHeight;
                Assert.True(WaitFor(() => list.Items.Count > rows && list.Items.Count == list.Height / list.ItemHeight));
                Assert.Equal(log.logEntries[10 + rows].ToString(), list.Items[rows]);
            }
        }

        [Fact]
        public void StartServerShowsLivePacketsTimedByTheRegistration()
        {
            using (MainForm form = new MainForm())
            using (UdpClient mach4 = new UdpClient())
            {
                form.Show();
                form.startServerButton.PerformClick();
                Assert.False(form.startServerButton.Enabled);

                mach4.Client.ReceiveTimeout = 5000;
                mach4.Connect(IPAddress.Loopback, 34056);
                byte[] registration = Registration(1000);
                mach4.Send(registration, registration.Length);
                IPEndPoint logger = null;
                // The logger answers on the same socket; the five-second timeout makes a missing
                // answer fail the test instead of hanging it.
                byte[] answer = mach4.Receive(ref logger);
                Assert.Equal(2 + 62, answer.Length);    // header and option bytes
                Assert.Equal(0, answer[0]);

                byte[] plain = Packet(1, LOG_EVENTS.LOG_PLUGIN_VERSION, 2500);
                mach4.Send(plain, plain.Length);
                // Row 0 holds the registration itself, and 2500 ticks at the registered 1000 per
                // second render as 002.500000.
                Assert.True(WaitFor(() => ((string)form.logViewerList.Items[1]).StartsWith("002.500000 ----- LOG_PLUGIN_VERSION")));

                // Packets keep arriving while the log is cleared: no entry is left null, and the server runs on.
                // The form's redraws are held back meanwhile, or their backlog takes minutes to work off.
                Action logUpdated = form.logInterface.logUpdated;
                form.logInterface.logUpdated = () => { };
                bool bFlooding = true;
                Thread flood = new Thread(() => { while (bFlooding) mach4.Send(plain, plain.Length); });
                flood.Start();
                int nullEntries = 0;
                // Clears over and over for one second while the flood runs, counting any null
                // entries seen between clears while holding the list's lock.
                for (DateTime end = DateTime.Now.AddSeconds(1); DateTime.Now < end; form.logInterface.ClearData())
                    lock (form.logInterface.logEntries) nullEntries += form.logInterface.logEntries.Count(entry => entry == null);
                bFlooding = false;
                flood.Join();
                Assert.Equal(0, nullEntries);
                // Lets datagrams still in flight arrive before the final clear, so that the count
                // of one below holds only the packet sent after that clear.
                Thread.Sleep(500);
                form.logInterface.logUpdated = logUpdated;
                form.logInterface.ClearData();
                mach4.Send(plain, plain.Length);
                // A single entry shows that the server still receives after the flood.
                Assert.True(WaitFor(() => form.logInterface.logEntries.Count == 1));

                Mach4LogInterface secondLogger = new Mach4LogInterface() { logUpdated = () => { } };
                // A second interface can't bind port 34056 while the form's server holds it.
                Assert.False(secondLogger.StartServer());
            }
        }

        [Fact]
        public void ImportShowsRenderedLinesAndClearEmptiesTheList()
        {
            byte[][] packets =
            {
                Registration(1000),
                Packet(1, LOG_EVENTS.LOG_PLUGIN_VERSION, 500),
                Packet(2, LOG_EVENTS.LOG_DEVICE_THREAD_START, 750, new byte[24]),
                Packet(3, LOG_EVENTS.LOG_PLUGIN_LOAD, 1000, 72, 105),
                Packet(4, LOG_EVENTS.LOG_DEVICE_AUX_UPDATE_POEXTBUS, 1250, new byte[] { 7, 0, 0, 0, 2, 8, 0, 0, 5, 0x83, 0, 0, 0, 0, 0, 0 }),
            };

            using (MainForm form = new MainForm())
            {
                form.Show();
                form.logInterface.ImportData(Snapshot(packets));

                // The expected lines use frequency 1000, the same as the registration, so a match
                // shows the import took its timing from that first packet.
                string[] lines = packets.Select(p => new LogEntry(p, 1000).ToString()).ToArray();
                Assert.True(WaitFor(() => lines.SequenceEqual(form.logViewerList.Items.Cast<string>().Take(lines.Length))));
                // 500 ticks at 1000 per second is half a second.
                Assert.StartsWith("000.500000 ", lines[1]);

                form.clearButton.PerformClick();
                // After Clear, every row is blank and no entries are kept.
                Assert.True(WaitFor(() => form.logViewerList.Items.Cast<string>().All(row => row == "")));
                Assert.Empty(form.logInterface.logEntries);
            }
        }

        [Fact]
        public void FilterKeepsOnlyCheckedEventsWhileOn()
        {
            Func<BinaryReader> snapshot = () => Snapshot(
                Packet(1, LOG_EVENTS.LOG_PLUGIN_VERSION, 1),
                Packet(1, LOG_EVENTS.LOG_DEVICE_THREAD_START, 2),
                Packet(1, LOG_EVENTS.LOG_MOTION_DO_MOTION, 3));

            using (MainForm form = new MainForm())
            {
                form.Show();
                form.useFilterCheckBox.Checked = true;
                // LOG_ERROR_REPORTED is checked although no packet carries it, showing that its
                // flag is set through the ItemCheck handler.
                foreach (LOG_EVENTS kept in new[] { LOG_EVENTS.LOG_PLUGIN_VERSION, LOG_EVENTS.LOG_MOTION_DO_MOTION, LOG_EVENTS.LOG_ERROR_REPORTED })
                    form.filterList.SetItemChecked(form.filterList.Items.IndexOf(kept), true);
                Assert.True(form.logInterface.filter[(int)LOG_EVENTS.LOG_ERROR_REPORTED]);

                form.logInterface.ImportData(snapshot());
                // LOG_DEVICE_THREAD_START is unchecked, so only that entry is dropped, and the
                // kept entries stay in arrival order.
                Assert.Equal(new[] { LOG_EVENTS.LOG_PLUGIN_VERSION, LOG_EVENTS.LOG_MOTION_DO_MOTION }, form.logInterface.logEntries.Select(entry => entry.eventID).ToArray());

                form.useFilterCheckBox.Checked = false;
                form.logInterface.ClearData();
                form.logInterface.ImportData(snapshot());
                // With the filter off, every event is kept even though the checked flags stay set.
                Assert.Equal(3, form.logInterface.logEntries.Count);
            }
        }
    }
}
