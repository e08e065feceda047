/*
 * Edits the printer's DIP switch byte through eight check boxes. The constructor gathers the boxes
 * into switches, so index i maps to bit i in both directions. On load, PrinterQuery.Get reads
 * function 'D' and the first reply byte sets the boxes. btnSet_Click packs the boxes back into one
 * byte and sends it with PrinterQuery.Set. Closing the form closes the port when it is open.
 * FormDIPSettingPPTII_A adds nothing and behaves the same.
 */
using System;
using System.Windows.Forms;
using BRITETO.PrinterSetting;
using BRITETO.ProvideBase;

namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// The printer's eight DIP switches as check boxes, kept as one byte (bit i = switch i+1,
    /// DC2 ( B / DC2 ( A fn 'D'). The byte is read when the form opens and written by Set.
    /// SetPrinter must be called before the form is shown.
    /// </summary>
    public class FormSetingDIP : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox chkDip1;
        private System.Windows.Forms.CheckBox chkDip2;
        private System.Windows.Forms.CheckBox chkDip3;
        private System.Windows.Forms.CheckBox chkDip4;
        private System.Windows.Forms.CheckBox chkDip5;
        private System.Windows.Forms.CheckBox chkDip6;
        private System.Windows.Forms.CheckBox chkDip7;
        private System.Windows.Forms.CheckBox chkDip8;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSetingDIP));
            this.chkDip1 = new System.Windows.Forms.CheckBox();
            this.chkDip2 = new System.Windows.Forms.CheckBox();
            this.chkDip3 = new System.Windows.Forms.CheckBox();
            this.chkDip4 = new System.Windows.Forms.CheckBox();
            this.chkDip5 = new System.Windows.Forms.CheckBox();
            this.chkDip6 = new System.Windows.Forms.CheckBox();
            this.chkDip7 = new System.Windows.Forms.CheckBox();
            this.chkDip8 = new System.Windows.Forms.CheckBox();
            this.btnSet = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            resources.ApplyResources(this.chkDip1, "chkDip1");
            this.chkDip1.Name = "chkDip1";
            resources.ApplyResources(this.chkDip2, "chkDip2");
            this.chkDip2.Name = "chkDip2";
            resources.ApplyResources(this.chkDip3, "chkDip3");
            this.chkDip3.Name = "chkDip3";
            resources.ApplyResources(this.chkDip4, "chkDip4");
            this.chkDip4.Name = "chkDip4";
            resources.ApplyResources(this.chkDip5, "chkDip5");
            this.chkDip5.Name = "chkDip5";
            resources.ApplyResources(this.chkDip6, "chkDip6");
            this.chkDip6.Name = "chkDip6";
            resources.ApplyResources(this.chkDip7, "chkDip7");
            this.chkDip7.Name = "chkDip7";
            resources.ApplyResources(this.chkDip8, "chkDip8");
            this.chkDip8.Name = "chkDip8";
            resources.ApplyResources(this.btnSet, "btnSet");
            this.btnSet.Name = "btnSet";
            this.btnSet.UseVisualStyleBackColor = true;
            this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkDip1);
            this.Controls.Add(this.chkDip2);
            this.Controls.Add(this.chkDip3);
            this.Controls.Add(this.chkDip4);
            this.Controls.Add(this.chkDip5);
            this.Controls.Add(this.chkDip6);
            this.Controls.Add(this.chkDip7);
            this.Controls.Add(this.chkDip8);
            this.Controls.Add(this.btnSet);
            this.Controls.Add(this.btnClose);
            this.Name = "FormSetingDIP";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormSetingDIP_FormClosed);
            this.Load += new System.EventHandler(this.FormSetingDIP_Load);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>DC2 function 'D': the DIP switches as one byte, bit i = switch i + 1</summary>
        private const byte DIP = 0x44;

        /// <summary>
        /// The order matters: switches[0] is chkDip1 and bit 0, and switches[7] is chkDip8 and bit
        /// 7.
        /// </summary>
        private readonly CheckBox[] switches;
        private BasePrinter printer;

        public FormSetingDIP()
        {
            InitializeComponent();
            // This array is built after InitializeComponent, because the check box fields are null
            // before that call.
            this.switches = new CheckBox[] { this.chkDip1, this.chkDip2, this.chkDip3, this.chkDip4, this.chkDip5, this.chkDip6, this.chkDip7, this.chkDip8 };
        }

        public void SetPrinter(BasePrinter printer)
        {
            this.printer = printer;
        }

        private void FormSetingDIP_Load(object sender, EventArgs e)
        {
            try
            {
                byte[] reply = PrinterQuery.Get(this.printer, DIP);
                // An empty reply leaves every box unchecked and shows a receive error. Only
                // reply[0] is used, even when more bytes come back.
                if (reply.Length == 0)
                {
                    MessageBox.Show(MyResources.ReciveDataError);
                    return;
                }
                for (int i = 0; i < 8; i++)
                {
                    // For example, reply[0] = 0x05 (bits 0 and 2) checks switches 1 and 3.
                    this.switches[i].Checked = (reply[0] & (1 << i)) != 0;
                }
            }
            catch (Exception)
            {
                // Any failure while reading, whatever its kind, is shown as a connection error.
                MessageBox.Show(MyResources.ConnectError);
            }
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            // The byte starts at 0, so unchecked boxes leave their bits clear; checking switches 1
            // and 3 gives 0x05.
            byte[] dip = new byte[1];
            for (int i = 0; i < 8; i++)
            {
                if (this.switches[i].Checked)
                {
                    dip[0] |= (byte)(1 << i);
                }
            }
            try
            {
                PrinterQuery.Set(this.printer, DIP, dip);
                MessageBox.Show(MyResources.SavingSettingOK);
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

        private void FormSetingDIP_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.printer.IsPortOpen)
            {
                this.printer.ClosePort();
            }
        }
    }

    /// <summary>The DIP switches of the PPTII-A series (MAX 58, POS58A, MPRINT G58), as FormSetingDIP</summary>
    public class FormDIPSettingPPTII_A : FormSetingDIP
    {
    }
}
