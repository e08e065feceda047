using System;
using System.Windows.Forms;
using BRITETO.PrinterSetting;

namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// Sets the paper width, 58 mm or 80 mm (DC2 function 'w').
    /// </summary>
    public class FormSetPaperWidth : FormDC2Choice
    {
        public FormSetPaperWidth() : base(0x77, new byte[] { 58, 80 })
        {
        }
    }

    /// <summary>
    /// A dialog that chooses one of a few values the printer keeps under a vendor DC2 function
    /// byte: Load reads the value (DC2 ( B) and selects its item, Set writes the chosen one
    /// (DC2 ( A). The derived dialog names the function byte and the value of each item; the
    /// texts and items (cmbValue.Items, cmbValue.Items1, ...) come from the derived dialog's .resx.
    /// SetPrinter must be called before the form is shown.
    /// </summary>
    public class FormDC2Choice : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblValue;
        private System.Windows.Forms.ComboBox cmbValue;
        private System.Windows.Forms.Button btnSet;
        private System.Windows.Forms.Button btnClose;
        private readonly byte function;
        private readonly byte[] values;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(this.GetType());
            this.lblValue = new System.Windows.Forms.Label();
            this.cmbValue = new System.Windows.Forms.ComboBox();
            this.btnSet = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblValue
            // 
            resources.ApplyResources(this.lblValue, "lblValue");
            this.lblValue.Name = "lblValue";
            // 
            // cmbValue
            // 
            resources.ApplyResources(this.cmbValue, "cmbValue");
            this.cmbValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbValue.FormattingEnabled = true;
            // One item per value, in the order of values.
            for (int i = 0; i < this.values.Length; i++)
            {
                this.cmbValue.Items.Add(resources.GetString("cmbValue.Items" + (i == 0 ? "" : i.ToString())));
            }
            this.cmbValue.Name = "cmbValue";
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
            // FormDC2Choice
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.cmbValue);
            this.Controls.Add(this.btnSet);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = this.GetType().Name;
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormDC2Choice_FormClosed);
            this.Load += new System.EventHandler(this.FormDC2Choice_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <param name="function">the DC2 function byte the value is kept under</param>
        /// <param name="values">the byte each combo item stands for</param>
        protected FormDC2Choice(byte function, byte[] values)
        {
            this.function = function;
            this.values = values;
            InitializeComponent();
        }

        public void SetPrinter(BasePrinter print)
        {
            this.printer = print;
        }

        private void FormDC2Choice_Load(object sender, EventArgs e)
        {
            // No reply, or a value none of the items stands for, leaves the combo unselected.
            byte[] reply = PrinterQuery.Get(this.printer, this.function);
            this.cmbValue.SelectedIndex = reply.Length == 0 ? -1 : Array.IndexOf(this.values, reply[0]);
            if (this.cmbValue.SelectedIndex < 0)
            {
                MessageBox.Show(MyResources.ReciveDataError);
            }
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            if (this.cmbValue.SelectedIndex < 0)
            {
                MessageBox.Show(MyResources.chooseValueFirst);
                return;
            }
            PrinterQuery.Set(this.printer, this.function, new byte[] { this.values[this.cmbValue.SelectedIndex] });
            MessageBox.Show(MyResources.sendCodeSuccess);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormDC2Choice_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.printer.ClosePort();
        }
    }
}
