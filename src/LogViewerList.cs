/*
 * A list box that shows only one screen-sized window of the shared log list, with a separate
 * vertical scroll bar choosing the first entry shown. Its rows are placeholders sized to the
 * control height. UpdateContents sets the scroll range from the entry count and copies the visible
 * slice under a lock on that list. Scroll bar changes force a refresh, and wheel, scroll and
 * Down/End key messages sent to the box become one-step moves of that scroll bar. UpdateContents
 * does nothing until logServer is set, and from then on it also needs the scroll bar.
 */
using System;
using System.Windows.Forms;

namespace Mach4Logger_Application
{
    /// <summary>
    /// Custom list box used to display log entries
    /// 
    /// It works by taking the full log entry list and displaying a sub section of it, according to the size
    /// of display available for that class class. Consequently, most of the complication is manipulating
    /// the correct section of the log entry data to display.
    /// </summary>
    class LogViewerList :ListBox
    {
        private const int WM_HSCROLL = 0x114;
        private const int WM_VSCROLL = 0x115;
        private const int MOUSEWHEEL = 0x020A;
        private const int KEYDOWN = 0x0100;

        /// <summary>
        /// Assigning this field directly skips the ValueChanged subscription that the logScroller
        /// setter adds.
        /// </summary>
        public VScrollBar pLogScroller = null;

        private Mach4LogInterface logRef = null;
        /// <summary>
        /// Forces the first real refresh even when scrolling is enabled, and is set again while the
        /// log is empty.
        /// </summary>
        private bool bFirstRefresh = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public LogViewerList() : base()
        {
            UpdateListBoxItems();
        }

        /// <summary>
        /// Reset the size of the listbox according to the size of display area available
        /// </summary>
        private void UpdateListBoxItems()
        {
            // Row count is the whole number of items that fit, e.g. 200 px high with 13 px items
            // gives 15 rows; surplus rows are removed from the top.
            int max_items = this.Height / ItemHeight;

            while (Items.Count < max_items)
                Items.Add("");
            while (Items.Count > max_items)
                Items.RemoveAt(0);
        }

        /// <summary>
        /// Scroll event handler - moves the vertical scroll bar by one step in the scroll direction
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnScroll(ScrollEventArgs e)
        {
            if(pLogScroller != null)
            {
                // Only the sign is used: a positive value moves the bar back by one entry,
                // anything else moves it forward one, and moves outside Minimum..Maximum are
                // dropped.
                int d = e.NewValue > 0 ? 1 : -1;
                int newVal = pLogScroller.Value - d;
                if (newVal >= pLogScroller.Minimum && newVal <= pLogScroller.Maximum)
                    pLogScroller.Value = newVal;
            }
        }

        /// <summary>
        /// Windows message procedure
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // The base handler runs first so the list box's own scrolling and key handling still
            // take place.
            base.WndProc(ref m);

            if (m.Msg == MOUSEWHEEL || m.Msg == WM_VSCROLL || (m.Msg == KEYDOWN && (m.WParam == (IntPtr)Keys.Down || m.WParam == (IntPtr)Keys.End)))
            {
                // The low word of WParam is taken as the scroll type and the high word as the
                // value whose sign OnScroll reads.
                OnScroll(new ScrollEventArgs((ScrollEventType)((int)m.WParam.ToInt64() & 0xFFFF), (int)m.WParam.ToInt64() >> 16));
            }
        }

        /// <summary>
        /// Set the vertical scroll bar to use for the list
        /// </summary>
        public VScrollBar logScroller
        {
            get { return pLogScroller; }
            // Each assignment adds another handler, so setting the same bar twice refreshes twice
            // per change.
            set { pLogScroller = value; if(pLogScroller != null) pLogScroller.ValueChanged += PLogScroller_ValueChanged; }
        }

        /// <summary>
        /// Set the reference to the MAch4 log server interface
        /// </summary>
        public Mach4LogInterface logServer
        {
            set { logRef = value; }
        }

        /// <summary>
        /// Event handler to adjust the pointer into the log display when the vertical scroll bar value changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PLogScroller_ValueChanged(object sender, EventArgs e)
        {
            UpdateContents(true);
        }

        /// <summary>
        /// Function to update the contents of the list, enabling scroll bar as necessary
        /// </summary>
        /// <param name="bForceUpdate"></param>
        public void UpdateContents(bool bForceUpdate = false)
        {
            if (logRef == null) return;

            // The first refresh after creation, or after the log was empty, always redraws.
            bForceUpdate |= bFirstRefresh;
            
            // Set the limits on the scroll bar, and reset the pointer to the data as needed
            pLogScroller.Maximum = logRef.logEntries.Count;
            int displaySize = this.Height / ItemHeight;

            // When every entry fits, the view is pinned to the start, the bar is disabled and the
            // list is redrawn. Otherwise an unforced call stops here, so newly added entries
            // appear only after a scroll or forced refresh.
            if (pLogScroller.Maximum <= displaySize)
            {
                pLogScroller.Value = 0;
                pLogScroller.Enabled = false;
            }
            else
            {
                if (!pLogScroller.Enabled)
                {
                    pLogScroller.Enabled = true;
                }

                if (!bForceUpdate) return;
            }

            // Refresh the data in the list
            int index = pLogScroller.Value;
            this.SuspendLayout();

            UpdateListBoxItems();

            // Locks the same list that the receiving thread and the importer lock while adding, so
            // the slice is copied without concurrent changes.
            lock (logRef.logEntries)
            {
                for (int i = 0; i < displaySize; i++)
                {
                    // Rows past the end are blanked, e.g. 15 rows from index 100 with 108 entries
                    // fill 8 and blank 7.
                    if (i + index < logRef.logEntries.Count)
                        Items[i] = logRef.logEntries[i + index].ToString();
                    else
                        Items[i] = "";
                }
            }

            this.ResumeLayout();

            // Re-arms the forced redraw while the log is empty so that the first arriving entries
            // get shown.
            if (logRef.logEntries.Count == 0)
                bFirstRefresh = true;
            else
                bFirstRefresh = false;

            this.Refresh();
        }
    }
}
