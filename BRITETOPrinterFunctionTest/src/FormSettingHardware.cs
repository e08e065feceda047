/*
 * Holds the hardware information dialog and PrinterQuery, the byte-level helper it shares with the
 * Ethernet dialog. The printer arrives through the constructor, and SetPrinter can replace it
 * before the form is shown. ReadInfo and ReadText send one query and cut the ASCII text out of the
 * reply. Get and Set frame DC2 ( B and DC2 ( A commands, whose two-byte length counts the fn byte
 * plus the data.
 */
using System;
using System.Text;
using System.Windows.Forms;
using BRITETO.Printer;
using BRITETO.Printer.FunctionTest;
using BRITETO.ProvideBase;

namespace BRITETO.PrinterSetting
{
    /// <summary>
    /// Shows the printer's firmware version, maker, model and serial number (GS I 65 to 68), asked
    /// when the form opens and on Refresh. The port is closed when the form closes.
    /// </summary>
    public class FormSettingHardware : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtFirmware;
        private System.Windows.Forms.TextBox txtMaker;
        private System.Windows.Forms.TextBox txtModel;
        private System.Windows.Forms.TextBox txtSerial;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Button btnClose;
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
        /// All four text boxes are made read-only here, so only ReadInfo ever fills them.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSettingHardware));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtFirmware = new System.Windows.Forms.TextBox();
            this.txtMaker = new System.Windows.Forms.TextBox();
            this.txtModel = new System.Windows.Forms.TextBox();
            this.txtSerial = new System.Windows.Forms.TextBox();
            this.btnRefresh = new System.Windows.Forms.Button();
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
            resources.ApplyResources(this.txtFirmware, "txtFirmware");
            this.txtFirmware.Name = "txtFirmware";
            this.txtFirmware.ReadOnly = true;
            resources.ApplyResources(this.txtMaker, "txtMaker");
            this.txtMaker.Name = "txtMaker";
            this.txtMaker.ReadOnly = true;
            resources.ApplyResources(this.txtModel, "txtModel");
            this.txtModel.Name = "txtModel";
            this.txtModel.ReadOnly = true;
            resources.ApplyResources(this.txtSerial, "txtSerial");
            this.txtSerial.Name = "txtSerial";
            this.txtSerial.ReadOnly = true;
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtFirmware);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtMaker);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtModel);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtSerial);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnClose);
            this.Name = "FormSettingHardware";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FormSettingHardware_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormSettingHardware_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public FormSettingHardware(BasePrinter printer)
        {
            InitializeComponent();
            this.printer = printer;
        }

        public void SetPrinter(BasePrinter printer)
        {
            this.printer = printer;
        }

        private void FormSettingHardware_Load(object sender, EventArgs e)
        {
            ReadInfo();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            ReadInfo();
        }

        /// <summary>
        /// Asks GS I 65, 66, 67 and 68 in turn. The first query without a reply ends the sequence
        /// with a message; the boxes not reached are left empty.
        /// </summary>
        private void ReadInfo()
        {
            TextBox[] boxes = { this.txtFirmware, this.txtMaker, this.txtModel, this.txtSerial };
            foreach (TextBox box in boxes)
            {
                box.Text = string.Empty;
            }
            try
            {
                for (int i = 0; i < boxes.Length; i++)
                {
                    // Each ReadText sends its command and reads the reply before the next number
                    // is asked.
                    string text = PrinterQuery.ReadInfo(this.printer, (byte)(65 + i));
                    // An empty string is not null: a reply of just 5F 00 leaves its box blank and
                    // the sequence goes on.
                    if (text == null)
                    {
                        MessageBox.Show(MyResources.ReciveDataError);
                        return;
                    }
                    boxes[i].Text = text;
                }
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

        private void FormSettingHardware_FormClosed(object sender, FormClosedEventArgs e)
        {
            // FormClosed also fires for the title bar close, so that path still reaches ClosePort.
            this.printer.ClosePort();
        }
    }

    /// <summary>
    /// Printer queries shared by the dialogs: replies of the form 5F ascii 00 (GS I, GS g 2)
    /// and the vendor DC2 ( A set / DC2 ( B get key-value store.
    /// </summary>
    internal static class PrinterQuery
    {
        /// <summary>GS I n: 65 firmware, 66 maker, 67 model, 68 serial number</summary>
        internal static string ReadInfo(BasePrinter printer, byte n)
        {
            return ReadText(printer, new byte[] { 0x1d, 0x49, n });
        }

        /// <summary>Sends command and returns the ascii between 5F and 00, or null without such a reply</summary>
        internal static string ReadText(BasePrinter printer, byte[] command)
        {
            // The buffer starts all zero, so the terminator must lie inside the len bytes actually
            // received. Otherwise a reply without 00 would find a zero in the unfilled tail.
            byte[] reply = new byte[256];
            printer.SendSimpleCommand(command);
            int len = printer.ReadDataS(ref reply, 0, reply.Length);
            int end = Array.IndexOf(reply, (byte)0, 1);
            if (len < 2 || reply[0] != 0x5F || end < 0 || end >= len)
            {
                return null;
            }
            // Example: received 5F 41 42 00 gives len 4 and end 3, so GetString reads two bytes
            // from index 1 and returns "AB".
            return Encoding.ASCII.GetString(reply, 1, end - 1);
        }

        /// <summary>DC2 ( B fn: the bytes stored under fn (empty when nothing came)</summary>
        internal static byte[] Get(BasePrinter printer, byte fn)
        {
            byte[] reply = new byte[256];
            // Length bytes 01 00 count only the fn byte, the same rule Set applies when there is
            // no data.
            printer.SendSimpleCommand(new byte[] { 0x12, 0x28, 0x42, 1, 0, fn });
            int len = printer.ReadDataS(ref reply, 0, reply.Length);
            // Trims the buffer to what was received, so callers must check Length. Receiving zero
            // bytes gives an empty array.
            Array.Resize(ref reply, len);
            return reply;
        }

        /// <summary>DC2 ( A pL pH fn data: stores data under fn</summary>
        internal static void Set(BasePrinter printer, byte fn, byte[] data)
        {
            byte[] cmd = new byte[6 + data.Length];
            cmd[0] = 0x12;
            cmd[1] = 0x28;
            cmd[2] = 0x41;
            // pL and pH hold data.Length + 1, low byte first, covering fn and the data. For the 12
            // network bytes that is 0D 00, in an 18-byte command.
            cmd[3] = (byte)(data.Length + 1);
            cmd[4] = (byte)((data.Length + 1) >> 8);
            cmd[5] = fn;
            // Data follows the six header bytes, and nothing is read back.
            data.CopyTo(cmd, 6);
            printer.SendSimpleCommand(cmd);
        }
    }
}
