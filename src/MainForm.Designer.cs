namespace Mach4Logger_Application
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolPanel = new System.Windows.Forms.Panel();
            this.useFilterCheckBox = new System.Windows.Forms.CheckBox();
            this.clearButton = new System.Windows.Forms.Button();
            this.importButton = new System.Windows.Forms.Button();
            this.startServerButton = new System.Windows.Forms.Button();
            this.filterList = new System.Windows.Forms.CheckedListBox();
            this.logScrollBar = new System.Windows.Forms.VScrollBar();
            this.logViewerList = new Mach4Logger_Application.LogViewerList();
            this.importDialog = new System.Windows.Forms.OpenFileDialog();
            this.toolPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolPanel
            // 
            this.toolPanel.Controls.Add(this.useFilterCheckBox);
            this.toolPanel.Controls.Add(this.clearButton);
            this.toolPanel.Controls.Add(this.importButton);
            this.toolPanel.Controls.Add(this.startServerButton);
            this.toolPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolPanel.Location = new System.Drawing.Point(0, 0);
            this.toolPanel.Name = "toolPanel";
            this.toolPanel.Size = new System.Drawing.Size(984, 35);
            this.toolPanel.TabIndex = 0;
            // 
            // useFilterCheckBox
            // 
            this.useFilterCheckBox.AutoSize = true;
            this.useFilterCheckBox.Location = new System.Drawing.Point(276, 10);
            this.useFilterCheckBox.Name = "useFilterCheckBox";
            this.useFilterCheckBox.Size = new System.Drawing.Size(70, 17);
            this.useFilterCheckBox.TabIndex = 3;
            this.useFilterCheckBox.Text = "Use filter";
            this.useFilterCheckBox.UseVisualStyleBackColor = true;
            this.useFilterCheckBox.CheckedChanged += new System.EventHandler(this.useFilterCheckBox_CheckedChanged);
            // 
            // clearButton
            // 
            this.clearButton.Location = new System.Drawing.Point(190, 6);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(75, 23);
            this.clearButton.TabIndex = 2;
            this.clearButton.Text = "Clear";
            this.clearButton.UseVisualStyleBackColor = true;
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
            // 
            // importButton
            // 
            this.importButton.Location = new System.Drawing.Point(109, 6);
            this.importButton.Name = "importButton";
            this.importButton.Size = new System.Drawing.Size(75, 23);
            this.importButton.TabIndex = 1;
            this.importButton.Text = "Import";
            this.importButton.UseVisualStyleBackColor = true;
            this.importButton.Click += new System.EventHandler(this.importButton_Click);
            // 
            // startServerButton
            // 
            this.startServerButton.Location = new System.Drawing.Point(12, 6);
            this.startServerButton.Name = "startServerButton";
            this.startServerButton.Size = new System.Drawing.Size(91, 23);
            this.startServerButton.TabIndex = 0;
            this.startServerButton.Text = "Start server";
            this.startServerButton.UseVisualStyleBackColor = true;
            this.startServerButton.Click += new System.EventHandler(this.startServerButton_Click);
            // 
            // filterList
            // 
            this.filterList.CheckOnClick = true;
            this.filterList.Dock = System.Windows.Forms.DockStyle.Right;
            this.filterList.FormattingEnabled = true;
            this.filterList.Location = new System.Drawing.Point(704, 35);
            this.filterList.Name = "filterList";
            this.filterList.Size = new System.Drawing.Size(280, 526);
            this.filterList.TabIndex = 3;
            this.filterList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.filterList_ItemCheck);
            // 
            // logScrollBar
            // 
            this.logScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.logScrollBar.Location = new System.Drawing.Point(687, 35);
            this.logScrollBar.Name = "logScrollBar";
            this.logScrollBar.Size = new System.Drawing.Size(17, 526);
            this.logScrollBar.TabIndex = 2;
            // 
            // logViewerList
            // 
            this.logViewerList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logViewerList.FormattingEnabled = true;
            this.logViewerList.Location = new System.Drawing.Point(0, 35);
            this.logViewerList.Name = "logViewerList";
            this.logViewerList.Size = new System.Drawing.Size(687, 526);
            this.logViewerList.TabIndex = 1;
            this.logViewerList.Resize += new System.EventHandler(this.logViewerList_Resize);
            // 
            // importDialog
            // 
            this.importDialog.Title = "Import a log snapshot";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 561);
            this.Controls.Add(this.logViewerList);
            this.Controls.Add(this.logScrollBar);
            this.Controls.Add(this.filterList);
            this.Controls.Add(this.toolPanel);
            this.Name = "MainForm";
            this.Text = "Mach4 Logger";
            this.toolPanel.ResumeLayout(false);
            this.toolPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel toolPanel;
        internal System.Windows.Forms.Button startServerButton;
        private System.Windows.Forms.Button importButton;
        internal System.Windows.Forms.Button clearButton;
        internal System.Windows.Forms.CheckBox useFilterCheckBox;
        internal System.Windows.Forms.CheckedListBox filterList;
        internal System.Windows.Forms.VScrollBar logScrollBar;
        internal LogViewerList logViewerList;
        private System.Windows.Forms.OpenFileDialog importDialog;
    }
}
