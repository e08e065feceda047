/*
 * Prints free text typed by the user on the printer given through SetPrinter. btnPrint_Click
 * normalises the line ends and rejects blank text. It then builds one buffer from the GB18030
 * bytes of the text, wrapped in ChineseOn/ChineseOff only when some character is above 0x7F. The
 * buffer goes out in a single SendSimpleCommand, followed by FeedLine(3). Closing the form closes
 * the port if it is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BRITETO.ProvideBase;

namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// Print text: the typed lines are printed as they are (GB18030; with the printer's Chinese
    /// mode when the text has any non-ASCII character), then fed. An empty box sends nothing.
    /// </summary>
    public class FormPrintTextTest : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtText;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnClose;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPrintTextTest));
            this.label1 = new System.Windows.Forms.Label();
            this.txtText = new System.Windows.Forms.TextBox();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtText
            // 
            resources.ApplyResources(this.txtText, "txtText");
            this.txtText.AcceptsReturn = true;
            this.txtText.Multiline = true;
            this.txtText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtText.Name = "txtText";
            // 
            // btnPrint
            // 
            resources.ApplyResources(this.btnPrint, "btnPrint");
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FormPrintTextTest
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtText);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.btnClose);
            this.Name = "FormPrintTextTest";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormPrintTextTest_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>FS &amp; / FS . Chinese mode on / off</summary>
        private static readonly byte[] ChineseOn = { 0x1c, 0x26 };
        private static readonly byte[] ChineseOff = { 0x1c, 0x2e };

        BasePrinter printer;

        public FormPrintTextTest()
        {
            InitializeComponent();
        }

        public void SetPrinter(BasePrinter print)
        {
            printer = print;
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // The box's lines end in CR LF; the printer gets LF, and the last line is ended too.
            string text = this.txtText.Text.Replace("\r\n", "\n");
            // Text made only of whitespace counts as empty, and the message names the field by
            // label1's text.
            if (text.Trim().Length == 0)
            {
                MessageBox.Show(string.Format(MyResources.can_tBeNull, this.label1.Text));
                return;
            }
            // For example "ab\r\ncd" becomes "ab\ncd\n", so the last line is also ended before the
            // feed.
            if (!text.EndsWith("\n")) text += "\n";
            try
            {
                // Any character above 0x7F turns on Chinese mode for the whole buffer; pure ASCII
                // text is sent without the mode bytes.
                bool chinese = text.Any(c => c > 0x7f);
                List<byte> data = new List<byte>();
                if (chinese) data.AddRange(ChineseOn);
                // GB18030 encodes ASCII characters as the same single bytes, so the mode bytes
                // matter only for the multi-byte characters.
                data.AddRange(Encoding.GetEncoding("GB18030").GetBytes(text));
                if (chinese) data.AddRange(ChineseOff);
                printer.SendSimpleCommand(data.ToArray());
                printer.FeedLine(3);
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

        private void FormPrintTextTest_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (printer.IsPortOpen)
            {
                printer.ClosePort();
            }
        }
    }
}
