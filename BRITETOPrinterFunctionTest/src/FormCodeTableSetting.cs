/*
 * Lets the user read and change the printer's code page, with the protocol deciding every step. On
 * Load, IsTsc picks the TSC names or the ESC t list, fills the combo, and asks ReadCodePage for
 * the current page, which is then selected or typed in. On Set, btnSet_Click takes the first word
 * of the combo text, checks it against the rules of that protocol, and sends the matching command.
 * Closing the form always closes the printer port.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using BRITETO.PrinterSetting;

namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// Sets the code page the printer uses: ESC t n for ESC/POS, CODEPAGE for TSC. Load shows the
    /// printer's current page (DC2 function 't', or TSC ~!I). SetPrinter and WhichProtocol must
    /// be set before the form is shown.
    /// </summary>
    public class FormCodeTableSetting : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblCodePage;
        private System.Windows.Forms.ComboBox cmbCodePage;
        private System.Windows.Forms.Button btnSet;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCodeTableSetting));
            this.lblCodePage = new System.Windows.Forms.Label();
            this.cmbCodePage = new System.Windows.Forms.ComboBox();
            this.btnSet = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblCodePage
            // 
            resources.ApplyResources(this.lblCodePage, "lblCodePage");
            this.lblCodePage.Name = "lblCodePage";
            // 
            // cmbCodePage
            // 
            resources.ApplyResources(this.cmbCodePage, "cmbCodePage");
            this.cmbCodePage.FormattingEnabled = true;
            this.cmbCodePage.Name = "cmbCodePage";
            // 
            // btnSet
            // 
            resources.ApplyResources(this.btnSet, "btnSet");
            this.btnSet.Name = "btnSet";
            this.btnSet.UseVisualStyleBackColor = true;
            this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FormCodeTableSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblCodePage);
            this.Controls.Add(this.cmbCodePage);
            this.Controls.Add(this.btnSet);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCodeTableSetting";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormCodeTableSetting_FormClosed);
            this.Load += new System.EventHandler(this.FormCodeTableSetting_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>ESC t n tables offered in the list; any n from 0 to 255 may be typed.</summary>
        private static readonly string[] EscPages = { "0 PC437", "1 Katakana", "2 PC850", "3 PC860", "4 PC863", "5 PC865", "16 WPC1252", "17 PC866", "18 PC852", "19 PC858" };
        /// <summary>The TSC CODEPAGE names; only these are sent.</summary>
        private static readonly string[] TscPages = { "437", "737", "850", "851", "852", "855", "857", "860", "861", "862", "863", "865", "866", "869", "1250", "1251", "1252", "1253", "1254", "1255", "1257", "932", "936", "949", "950", "UTF-8" };
        /// <summary>TSC ~!I: the printer answers its code page as text ending in CR.</summary>
        private static readonly byte[] TSC_GET_CODEPAGE = { 0x7e, 0x21, 0x49 };
        /// <summary>DC2 function holding the ESC t n value.</summary>
        private const byte ESC_CODEPAGE = 0x74;

        /// <summary>
        /// Compared with printer.TSC_Protocol; any other value takes the ESC/POS path everywhere.
        /// </summary>
        public int WhichProtocol;
        /// <summary>
        /// Shared by Load, Set and FormClosed; it must be set through SetPrinter before the form
        /// loads, because IsTsc reads it.
        /// </summary>
        BasePrinter printer;

        public FormCodeTableSetting()
        {
            InitializeComponent();
        }

        public void SetPrinter(BasePrinter print)
        {
            this.printer = print;
        }

        private bool IsTsc
        {
            get { return this.WhichProtocol == this.printer.TSC_Protocol; }
        }

        private void FormCodeTableSetting_Load(object sender, EventArgs e)
        {
            string[] pages = this.IsTsc ? TscPages : EscPages;
            this.cmbCodePage.Items.AddRange(pages);
            string page = this.ReadCodePage();
            // Null means no reply came; the list stays filled and nothing is selected.
            if (page == null)
            {
                MessageBox.Show(MyResources.ReciveDataError);
                return;
            }
            // A page the list doesn't hold is shown as its number.
            int index = Array.FindIndex(pages, p => p.Split(' ')[0] == page);
            if (index >= 0)
            {
                this.cmbCodePage.SelectedIndex = index;
            }
            else
            {
                this.cmbCodePage.Text = page;
            }
        }

        /// <summary>The current page as text ("437", or n of ESC t n); null when nothing came.</summary>
        private string ReadCodePage()
        {
            if (this.IsTsc)
            {
                // A 16-byte buffer; any reply longer than this is cut off.
                byte[] reply = new byte[16];
                this.printer.SendSimpleCommand(TSC_GET_CODEPAGE);
                // The count returned by ReadDataS limits the bytes decoded, and Trim drops the
                // closing CR and any padding.
                string page = Encoding.ASCII.GetString(reply, 0, this.printer.ReadDataS(ref reply, 0, reply.Length)).Trim();
                return page.Length > 0 ? page : null;
            }
            // ESC/POS reads the DC2 value; an empty array means no reply, otherwise the first byte
            // is given in decimal, such as 17 → "17".
            byte[] value = PrinterQuery.Get(this.printer, ESC_CODEPAGE);
            return value.Length == 0 ? null : value[0].ToString();
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            // A list item such as "2 PC850" gives "2", while typed text such as "utf-8" stays
            // whole. Empty text gives "", which fails both checks below.
            string page = this.cmbCodePage.Text.Trim().Split(' ')[0];
            if (this.IsTsc)
            {
                int index = Array.FindIndex(TscPages, p => string.Equals(p, page, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                {
                    MessageBox.Show(MyResources.tscCodePageNotListed);
                    return;
                }
                this.printer.SendSimpleCommand(Encoding.ASCII.GetBytes("CODEPAGE " + TscPages[index] + "\r\n"));
            }
            else
            {
                byte n;
                // NumberStyles.None accepts digits only, with no sign or spaces, and byte limits
                // the value to 0–255, so "256" or "-1" is refused.
                if (!byte.TryParse(page, NumberStyles.None, CultureInfo.InvariantCulture, out n))
                {
                    MessageBox.Show(MyResources.escCodePageOutOfRange);
                    return;
                }
                this.printer.SendSimpleCommand(new byte[] { 0x1b, 0x74, n });
            }
            // Shown once the write returns; no reply from the printer is checked.
            MessageBox.Show(MyResources.sendCodeSuccess);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormCodeTableSetting_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.printer.ClosePort();
        }
    }
}
