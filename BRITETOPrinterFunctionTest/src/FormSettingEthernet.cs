/*
 * Lets the user view and change the printer's stored network settings and, in RAD use, its MAC
 * address, all through PrinterQuery.Get and PrinterQuery.Set. The caller creates the form, calls
 * SetPrinter, sets IsRAD, then shows it. Loading applies IsRAD and reads both keys together.
 * Writing checks every text box first and sends only when all of them parse, so the printer never
 * gets a partial set of values.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using BRITETO.Printer;
using BRITETO.Printer.FunctionTest;
using BRITETO.ProvideBase;

namespace BRITETO.PrinterSetting
{
    /// <summary>
    /// Reads and writes the IP address, subnet mask and gateway the printer keeps (DC2 fn 'n', 12
    /// bytes) and shows its MAC address (DC2 fn 'm', 6 bytes), editable only when IsRAD. Nothing
    /// connects to these addresses.
    /// </summary>
    public class FormSettingEthernet : Form
    {
        /// <summary>Set after SetPrinter and before ShowDialog; applied when the form loads</summary>
        public bool IsRAD;

        /// <summary>
        /// Key bytes passed as fn to PrinterQuery.Get and Set. The network key carries 12 bytes and
        /// the MAC key 6, and ReadSetting checks both lengths.
        /// </summary>
        private const byte FN_NETWORK = 0x6e;
        private const byte FN_MAC = 0x6d;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtIP;
        private System.Windows.Forms.TextBox txtMask;
        private System.Windows.Forms.TextBox txtGateway;
        private System.Windows.Forms.TextBox txtMAC;
        private System.Windows.Forms.Button btnRead;
        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.Button btnClose;
        /// <summary>
        /// Port used by every query. Load queries it at once and FormClosed calls ClosePort on it,
        /// so SetPrinter must run before the form loads.
        /// </summary>
        BasePrinter printer;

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
        /// <summary>
        /// Texts and layout come from the form's resources. The read runs in Load rather than the
        /// constructor, so IsRAD and the printer can still be set between construction and
        /// ShowDialog.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSettingEthernet));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtIP = new System.Windows.Forms.TextBox();
            this.txtMask = new System.Windows.Forms.TextBox();
            this.txtGateway = new System.Windows.Forms.TextBox();
            this.txtMAC = new System.Windows.Forms.TextBox();
            this.btnRead = new System.Windows.Forms.Button();
            this.btnWrite = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            resources.ApplyResources(this.txtIP, "txtIP");
            this.txtIP.Name = "txtIP";
            resources.ApplyResources(this.txtMask, "txtMask");
            this.txtMask.Name = "txtMask";
            resources.ApplyResources(this.txtGateway, "txtGateway");
            this.txtGateway.Name = "txtGateway";
            resources.ApplyResources(this.txtMAC, "txtMAC");
            this.txtMAC.Name = "txtMAC";
            resources.ApplyResources(this.btnRead, "btnRead");
            this.btnRead.Name = "btnRead";
            this.btnRead.UseVisualStyleBackColor = true;
            this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
            resources.ApplyResources(this.btnWrite, "btnWrite");
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.UseVisualStyleBackColor = true;
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtIP);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtMask);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtGateway);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtMAC);
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this.btnClose);
            this.Name = "FormSettingEthernet";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FormSettingEthernet_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormSettingEthernet_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public FormSettingEthernet()
        {
            InitializeComponent();
        }

        public void SetPrinter(BasePrinter printer)
        {
            this.printer = printer;
        }

        private void FormSettingEthernet_Load(object sender, EventArgs e)
        {
            // Set before ReadSetting so the MAC box is already locked when it is filled. Outside
            // RAD the MAC is shown but never written.
            this.txtMAC.ReadOnly = !this.IsRAD;
            ReadSetting();
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            ReadSetting();
        }

        private void ReadSetting()
        {
            try
            {
                // Both reads happen before any box changes, so a bad reply leaves the previous
                // values on screen. Get returns an empty array when nothing came, which fails the
                // length test instead of indexing past the end.
                byte[] net = PrinterQuery.Get(this.printer, FN_NETWORK);
                byte[] mac = PrinterQuery.Get(this.printer, FN_MAC);
                if (net.Length != 12 || mac.Length != 6)
                {
                    MessageBox.Show(MyResources.ReciveDataError);
                    return;
                }
                this.txtIP.Text = string.Join(".", net[0], net[1], net[2], net[3]);
                this.txtMask.Text = string.Join(".", net[4], net[5], net[6], net[7]);
                this.txtGateway.Text = string.Join(".", net[8], net[9], net[10], net[11]);
                // BitConverter gives two uppercase hex digits per byte joined by '-', which
                // ParseMAC accepts unchanged.
                this.txtMAC.Text = BitConverter.ToString(mac);
            }
            catch (Exception ex)
            {
                // Port and transfer errors go to the shared handler instead of escaping the Load
                // or Click event.
                CurrentProvider.ExceptionHandler.ProcessException(this, ex);
            }
        }

        /// <summary>Checks every address (and the MAC when IsRAD) first: a bad one is refused, nothing sent</summary>
        private void btnWrite_Click(object sender, EventArgs e)
        {
            // boxes and labels are parallel arrays. Box i fills net[i*4] to net[i*4+3], so IP,
            // mask and gateway take bytes 0 to 3, 4 to 7 and 8 to 11, the order ReadSetting shows
            // them in.
            TextBox[] boxes = { this.txtIP, this.txtMask, this.txtGateway };
            Label[] labels = { this.label1, this.label2, this.label3 };
            byte[] net = new byte[12];
            for (int i = 0; i < boxes.Length; i++)
            {
                // A failed parse may already have written some bytes of net. That does no harm,
                // because the method returns before anything is sent.
                if (!ParseAddress(boxes[i].Text, net, i * 4))
                {
                    // Names the field by its label text with the trailing colon removed.
                    MessageBox.Show(string.Format(MyResources.invalidIPAddress, labels[i].Text.TrimEnd(':')));
                    return;
                }
            }
            // Stays null outside RAD, and that is what skips the MAC write below.
            byte[] mac = null;
            if (this.IsRAD)
            {
                mac = ParseMAC(this.txtMAC.Text);
                if (mac == null)
                {
                    MessageBox.Show(string.Format(MyResources.invalidMACAddress, this.label4.Text.TrimEnd(':')));
                    return;
                }
            }
            try
            {
                // Network key first, then MAC. If the first send throws, the MAC is not sent and
                // no success message appears. Set reads no reply, so the message means only that
                // the sends returned.
                PrinterQuery.Set(this.printer, FN_NETWORK, net);
                if (mac != null)
                {
                    PrinterQuery.Set(this.printer, FN_MAC, mac);
                }
                MessageBox.Show(MyResources.SavingSettingOK);
            }
            catch (Exception ex)
            {
                CurrentProvider.ExceptionHandler.ProcessException(this, ex);
            }
        }

        /// <summary>Four numbers 0 to 255 separated by dots, stored from dest[offset]</summary>
        private static bool ParseAddress(string text, byte[] dest, int offset)
        {
            // Trim removes outer spaces only. NumberStyles.None then admits digits alone, so inner
            // spaces, signs or an empty part as in "1..2.3" fail. byte.TryParse also fails above
            // 255, so "300" is refused, while "010" reads as 10.
            string[] parts = text.Trim().Split('.');
            if (parts.Length != 4)
            {
                return false;
            }
            for (int i = 0; i < 4; i++)
            {
                if (!byte.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out dest[offset + i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Six hexadecimal bytes separated by '-' or ':', else null</summary>
        private static byte[] ParseMAC(string text)
        {
            // Either separator is accepted, even mixed within one string.
            string[] parts = text.Trim().Split('-', ':');
            if (parts.Length != 6)
            {
                return null;
            }
            byte[] mac = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                // The length limit stops AllowHexSpecifier from accepting padded parts such as
                // "00FF". A single digit such as "A" is taken as 0x0A, an empty part fails, and no
                // "0x" prefix is allowed.
                if (parts[i].Length > 2 || !byte.TryParse(parts[i], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out mac[i]))
                {
                    return null;
                }
            }
            return mac;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles FormClosed rather than only the Close button, so closing from the title bar also
        /// reaches ClosePort.
        /// </summary>
        private void FormSettingEthernet_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.printer.ClosePort();
        }
    }
}
