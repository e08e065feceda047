using System;
using System.Windows.Forms;
using BRITETO.ProvideBase;

namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// Lists the key codes of the images stored in the printer's NV memory (GS ( L fn 64), prints
    /// a chosen one (fn 69), deletes a chosen one (fn 66) or all (fn 65). ESC/POS only.
    /// SetPrinter must be called before the form is shown, because Load asks the printer at once.
    /// </summary>
    public class FormManageImages : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lstKeyCodes;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnDeleteAll;
        private System.Windows.Forms.Button btnClose;

        /// <summary>GS ( L fn 64: key code list of the NV graphics, reply 37 70 kc1 kc2 ... 00</summary>
        private static readonly byte[] GetKeyCodes = { 0x1d, 0x28, 0x4c, 0x04, 0x00, 0x30, 0x40, 0x4b, 0x43 };
        /// <summary>GS ( L fn 65: delete all NV graphics (FormDownloadImages uses it too)</summary>
        internal static readonly byte[] DeleteAllNV = { 0x1d, 0x28, 0x4c, 0x05, 0x00, 0x30, 0x41, 0x43, 0x4c, 0x52 };
        /// <summary>GS ( L fn 66: delete the NV graphics kc1 kc2 (the last two bytes)</summary>
        private static readonly byte[] DeleteNV = { 0x1d, 0x28, 0x4c, 0x04, 0x00, 0x30, 0x42, 0, 0 };
        /// <summary>GS ( L fn 69: print the NV graphics kc1 kc2 (bytes 7 and 8) at normal size</summary>
        private static readonly byte[] PrintNV = { 0x1d, 0x28, 0x4c, 0x06, 0x00, 0x30, 0x45, 0, 0, 0x01, 0x01 };

        BasePrinter printer;
        int protocol;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormManageImages));
            this.label1 = new System.Windows.Forms.Label();
            this.lstKeyCodes = new System.Windows.Forms.ListBox();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnDeleteAll = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lstKeyCodes
            // 
            resources.ApplyResources(this.lstKeyCodes, "lstKeyCodes");
            this.lstKeyCodes.Name = "lstKeyCodes";
            // 
            // btnPrint
            // 
            resources.ApplyResources(this.btnPrint, "btnPrint");
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnDeleteAll
            // 
            resources.ApplyResources(this.btnDeleteAll, "btnDeleteAll");
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.UseVisualStyleBackColor = true;
            this.btnDeleteAll.Click += new System.EventHandler(this.btnDeleteAll_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FormManageImages
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lstKeyCodes);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnDeleteAll);
            this.Controls.Add(this.btnClose);
            this.Name = "FormManageImages";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormManageImages_FormClosed);
            this.Load += new System.EventHandler(this.FormManageImages_Load);
            this.ResumeLayout(false);
        }
        #endregion

        public FormManageImages()
        {
            InitializeComponent();
        }

        /// <summary>flash is not used: the dialog always manages the NV (flash) images.</summary>
        public void SetPrinter(BasePrinter printer, bool flash, int protocol)
        {
            this.printer = printer;
            this.protocol = protocol;
        }

        private void FormManageImages_Load(object sender, EventArgs e)
        {
            // NV graphics are ESC/POS commands; TSC and Star printers get a message and no buttons.
            if (this.protocol != this.printer.ESC_Protocol)
            {
                this.btnPrint.Enabled = this.btnDelete.Enabled = this.btnDeleteAll.Enabled = false;
                MessageBox.Show((this.protocol == this.printer.TSC_Protocol) ? MyResources.NoTSCFunction : MyResources.NoSTARFunction);
                return;
            }
            this.Send(null);
        }

        /// <summary>Sends command (if any), then asks the key code list and shows it.</summary>
        private void Send(byte[] command)
        {
            try
            {
                if (command != null)
                {
                    this.printer.WriteData(command, command.Length);
                }
                byte[] reply = new byte[1024];
                this.printer.WriteData(GetKeyCodes, GetKeyCodes.Length);
                int len = this.printer.ReadDataS(ref reply, 0, reply.Length);
                this.lstKeyCodes.Items.Clear();
                if (len < 3 || reply[0] != 0x37 || reply[1] != 0x70)
                {
                    MessageBox.Show(MyResources.ReciveDataError);
                    return;
                }
                for (int i = 2; i + 1 < len && reply[i] != 0; i += 2)
                {
                    this.lstKeyCodes.Items.Add(((char)reply[i]).ToString() + (char)reply[i + 1]);
                }
            }
            catch (Exception ex)
            {
                CurrentProvider.ExceptionHandler.ProcessException(this, ex);
            }
        }

        /// <summary>command with the chosen key code in bytes 7 and 8; null (and a message) when none is chosen</summary>
        private byte[] WithKeyCode(byte[] command)
        {
            string kc = this.lstKeyCodes.SelectedItem as string;
            if (kc == null)
            {
                MessageBox.Show(MyResources.selectKeyCode);
                return null;
            }
            byte[] cmd = (byte[])command.Clone();
            cmd[7] = (byte)kc[0];
            cmd[8] = (byte)kc[1];
            return cmd;
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            byte[] cmd = this.WithKeyCode(PrintNV);
            try
            {
                if (cmd != null)
                {
                    this.printer.WriteData(cmd, cmd.Length);
                }
            }
            catch (Exception ex)
            {
                CurrentProvider.ExceptionHandler.ProcessException(this, ex);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            byte[] cmd = this.WithKeyCode(DeleteNV);
            if (cmd != null)
            {
                this.Send(cmd);
            }
        }

        private void btnDeleteAll_Click(object sender, EventArgs e)
        {
            this.Send(DeleteAllNV);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormManageImages_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.printer.IsPortOpen)
            {
                this.printer.ClosePort();
            }
        }
    }
}
