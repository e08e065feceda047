/*
 * Sends any chosen file to the printer byte for byte, reading it whole into memory and writing it
 * in packets while a progress bar advances. The two shorter constructors chain to the full one,
 * which puts the kind of file in the title and chooses ESC or TSC handling. For ESC printers the
 * packet size comes from the model the printer reports; for TSC the data is prefixed with a
 * DOWNLOAD header and sent in 512-byte packets. Closing the form closes an open port.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using BRITETO.Printer.FunctionTest;
using BRITETO.PrinterSetting;
using BRITETO.ProvideBase;

namespace BRITETO.Printer.Settings
{
    /// <summary>
    /// Sends a file prepared for the printer (a font, an RFID setting, a web page) as it is, in
    /// packets with a progress bar; for a non-ESC printer (tsc) wrapped in a TSC DOWNLOAD command.
    /// what names the kind of file in the title and the file filter ("" = font).
    /// </summary>
    public class FormDownloadFonts : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.Button btnClose;


        /// <summary>
        /// Used for the model query and for every write, and closed when the form closes.
        /// </summary>
        BasePrinter printer;
        /// <summary>
        /// Shown in the title and as the file filter label.
        /// </summary>
        string what;
        /// <summary>
        /// True selects the TSC DOWNLOAD wrapping and skips the model query.
        /// </summary>
        bool tsc;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Windows 窗体设计器生成的代码
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDownloadFonts));
            this.label1 = new System.Windows.Forms.Label();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.btnDownload = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtFileName
            // 
            resources.ApplyResources(this.txtFileName, "txtFileName");
            this.txtFileName.Name = "txtFileName";
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            // 
            // btnDownload
            // 
            resources.ApplyResources(this.btnDownload, "btnDownload");
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.UseVisualStyleBackColor = true;
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FormDownloadFonts
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.btnClose);
            this.Name = "FormDownloadFonts";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormDownloadFonts_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public FormDownloadFonts(BasePrinter printer) : this(printer, "", false)
        {
        }

        public FormDownloadFonts(BasePrinter printer, string what) : this(printer, what, false)
        {
        }

        public FormDownloadFonts(BasePrinter printer, string what, bool tsc)
        {
            InitializeComponent();
            this.printer = printer;
            // Only an empty string is replaced by the font-file name.
            this.what = (what == "") ? MyResources.fontFile : what;
            this.tsc = tsc;
            this.Text += " " + this.what;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // The label names the kind of file, but the filter accepts any file.
                dialog.Filter = this.what + " (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.txtFileName.Text = dialog.FileName;
                }
            }
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            string path = this.txtFileName.Text.Trim();
            // Whitespace-only input counts as empty, because the text is trimmed first.
            if (path == "")
            {
                MessageBox.Show(MyResources.chooseFile);
                return;
            }
            if (!File.Exists(path))
            {
                MessageBox.Show(string.Format(MyResources.FileNotFound, path));
                return;
            }
            try
            {
                // The whole file is held in memory; the same array is sent in slices below.
                byte[] data = File.ReadAllBytes(path);
                int packet = 512;
                if (!this.tsc)
                {
                    // Models in these lists take bigger packets; an unknown model gets 512 bytes.
                    string model = "," + PrinterQuery.ReadInfo(this.printer, 67) + ",";
                    // The commas on both sides make IndexOf match a whole comma-separated entry,
                    // not part of a longer name. The 4096 list is checked first, so a model in
                    // both lists gets 4096.
                    if (GlobalConst.OnePackegIs4096.IndexOf(model) != -1)
                    {
                        packet = 4096;
                    }
                    else if (GlobalConst.OnePackegIs1024.IndexOf(model) != -1)
                    {
                        packet = 1024;
                    }
                }
                else
                {
                    // The header is DOWNLOAD F,"name.ext",length, with the file name keeping its
                    // extension. The length counts only the file bytes, not the header.
                    byte[] head = Encoding.ASCII.GetBytes("DOWNLOAD F,\"" + Path.GetFileName(path) + "\"," + data.Length + ",");
                    byte[] all = new byte[head.Length + data.Length];
                    head.CopyTo(all, 0);
                    data.CopyTo(all, head.Length);
                    // From here on the header is part of data, so the packet loop and the progress
                    // bar count it too.
                    data = all;
                }
                // An empty non-TSC file sets Maximum to 0, skips the loop and still reports
                // success.
                this.progressBar1.Maximum = data.Length;
                this.progressBar1.Value = 0;
                for (int sent = 0; sent < data.Length; sent += packet)
                {
                    // The last packet takes whatever is left: 1300 bytes in 512-byte packets go
                    // out as 512, 512 and 276, with the bar at 512, 1024 and 1300.
                    int count = Math.Min(packet, data.Length - sent);
                    // Each packet is copied into an array of its own, and WriteData gets that
                    // array with its exact count.
                    byte[] part = new byte[count];
                    Array.Copy(data, sent, part, 0, count);
                    this.printer.WriteData(part, count);
                    this.progressBar1.Value = sent + count;
                    // The loop runs on the UI thread, so Refresh makes the bar repaint between
                    // packets.
                    this.progressBar1.Refresh();
                }
                MessageBox.Show(MyResources.sendCodeSuccess);
            }
            catch (Exception ex)
            {
                CurrentProvider.ExceptionHandler.ProcessException(this, ex);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormDownloadFonts_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.printer.IsPortOpen)
            {
                this.printer.ClosePort();
            }
        }
    }
}
