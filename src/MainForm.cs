using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Mach4Logger_Application
{
    /// <summary>
    /// Main window of the Mach4 Logger application. It creates the log interface and joins it to the log viewer
    /// list and its scroll bar, and offers the commands to start the log server, import or clear a log, and
    /// filter the log by event.
    /// </summary>
    public partial class MainForm : Form
    {
        internal Mach4LogInterface logInterface = new Mach4LogInterface();

        /// <summary>
        /// Constructor
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            // One filter flag for each event code, indexed by the code's numeric value
            logInterface.filter = new bool[(int)Enum.GetValues(typeof(LOG_EVENTS)).Cast<LOG_EVENTS>().Max() + 1];
            filterList.Items.AddRange(Enum.GetValues(typeof(LOG_EVENTS)).Cast<object>().ToArray());

            // The interface notifies from its server thread as well, so show the update on the UI thread
            logInterface.logUpdated = () => BeginInvoke(new Action(() => logViewerList.UpdateContents()));

            logViewerList.logScroller = logScrollBar;
            logViewerList.logServer = logInterface;
            logViewerList.UpdateContents(true);
        }

        /// <summary>
        /// Start the log server to receive the log of a running instance of Mach4
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void startServerButton_Click(object sender, EventArgs e)
        {
            if (logInterface.StartServer())
                startServerButton.Enabled = false;
            else
                MessageBox.Show("Could not start the log server on UDP port 34056.\nIs another logger running?");
        }

        /// <summary>
        /// Import a log snapshot file chosen by the user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void importButton_Click(object sender, EventArgs e)
        {
            if (importDialog.ShowDialog(this) != DialogResult.OK) return;

            using (BinaryReader br = new BinaryReader(File.OpenRead(importDialog.FileName)))
            {
                logInterface.ImportData(br);
            }
        }

        /// <summary>
        /// Clear the log
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clearButton_Click(object sender, EventArgs e)
        {
            logInterface.ClearData();
        }

        /// <summary>
        /// Turn the event filter on or off for entries added from now on
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void useFilterCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            logInterface.useFilter = useFilterCheckBox.Checked;
        }

        /// <summary>
        /// Keep or drop the checked event when the filter is on
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void filterList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            logInterface.filter[(int)(LOG_EVENTS)filterList.Items[e.Index]] = e.NewValue == CheckState.Checked;
        }

        /// <summary>
        /// Fit the number of rows of the list to its new size
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void logViewerList_Resize(object sender, EventArgs e)
        {
            logViewerList.UpdateContents(true);
        }
    }
}
