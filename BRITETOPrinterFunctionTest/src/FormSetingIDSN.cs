/*
 * Reads the printer's ID and serial number and, at factory level, writes them. Both buttons go
 * through DoAction, which can also be called directly to fill the boxes before the form is shown.
 * IsFactory is used in two places. On load it enables Write and makes the boxes editable, and in
 * DoAction a Write sends nothing when it is false. SetPrinter must have been called before any
 * action, and closing the form closes the port.
 */
using System;
using System.Text;
using System.Windows.Forms;
using BRITETO.PrinterSetting;
using BRITETO.ProvideBase;

namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// Reads the printer ID (DC2 ( B 'i') and serial number (GS I 68) and, at factory level,
    /// writes them (DC2 ( A 'i' and 's'). DoAction works before the form is shown.
    /// </summary>
    public class FormSetingIDSN : Form
    {
        /// <summary>
        /// Read fetches both values from the printer; Write sends what is in the two boxes.
        /// </summary>
        public enum Action { Read, Write }

        /// <summary>Write is allowed only at factory level; applied when the form loads</summary>
        public bool IsFactory;

        /// <summary>
        /// These are function bytes for PrinterQuery.Get/Set. FN_ID is used both to read and to
        /// write the ID. FN_SN is used only to write the serial number, which is read with
        /// ReadInfo(68) instead.
        /// </summary>
        private const byte FN_ID = 0x69;
        private const byte FN_SN = 0x73;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtID;
        private System.Windows.Forms.TextBox txtSN;
        private System.Windows.Forms.Button btnRead;
        private System.Windows.Forms.Button btnWrite;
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
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSetingIDSN));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtID = new System.Windows.Forms.TextBox();
            this.txtSN = new System.Windows.Forms.TextBox();
            this.btnRead = new System.Windows.Forms.Button();
            this.btnWrite = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            resources.ApplyResources(this.txtID, "txtID");
            this.txtID.Name = "txtID";
            resources.ApplyResources(this.txtSN, "txtSN");
            this.txtSN.Name = "txtSN";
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
            this.Controls.Add(this.txtID);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtSN);
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this.btnClose);
            this.Name = "FormSetingIDSN";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FormSetingIDSN_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormSetingIDSN_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public FormSetingIDSN()
        {
            InitializeComponent();
        }

        public void SetPrinter(BasePrinter printer)
        {
            this.printer = printer;
        }

        /// <summary>
        /// Read fills both boxes from the printer; Write (factory level only) sends the typed ID
        /// and serial number. An empty serial number is refused and nothing is sent.
        /// </summary>
        public void DoAction(Action action)
        {
            try
            {
                if (action == Action.Read)
                {
                    byte[] id = PrinterQuery.Get(this.printer, FN_ID);
                    // A null serial number is treated as no reply. The ID reply is not checked, so
                    // only the serial number decides whether the boxes are filled.
                    string sn = PrinterQuery.ReadInfo(this.printer, 68);
                    if (sn == null)
                    {
                        MessageBox.Show(MyResources.ReciveDataError);
                        return;
                    }
                    // The ID bytes are shown as ASCII text, and both boxes are set only after both
                    // reads have returned.
                    this.txtID.Text = Encoding.ASCII.GetString(id);
                    this.txtSN.Text = sn;
                }
                else if (this.IsFactory)
                {
                    // Only the serial number must be non-blank; the ID is trimmed and sent even
                    // when it is empty.
                    string sn = this.txtSN.Text.Trim();
                    if (sn.Length == 0)
                    {
                        // TrimEnd(':') drops a trailing colon from the label text before it is put
                        // into the message.
                        MessageBox.Show(string.Format(MyResources.can_tBeNull, this.label2.Text.TrimEnd(':')));
                        return;
                    }
                    // The ID is written before the serial number. If the ID write throws, the
                    // serial number is not sent and the success message does not appear.
                    PrinterQuery.Set(this.printer, FN_ID, Encoding.ASCII.GetBytes(this.txtID.Text.Trim()));
                    PrinterQuery.Set(this.printer, FN_SN, Encoding.ASCII.GetBytes(sn));
                    MessageBox.Show(MyResources.sendCodeSuccess);
                }
            }
            catch (Exception ex)
            {
                CurrentProvider.ExceptionHandler.ProcessException(this, ex);
            }
        }

        private void FormSetingIDSN_Load(object sender, EventArgs e)
        {
            this.btnWrite.Enabled = this.IsFactory;
            this.txtID.ReadOnly = !this.IsFactory;
            this.txtSN.ReadOnly = !this.IsFactory;
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            DoAction(Action.Read);
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            DoAction(Action.Write);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormSetingIDSN_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.printer.ClosePort();
        }
    }
}
