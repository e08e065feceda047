/*
 * Load reads the mode and the offsets through PrinterQuery and fills the check box and text boxes.
 * Set validates the input, writes the mode through PrinterQuery and, in factory mode, sends one GS
 * ( F command for each offset. These calls open the printer's port, and it is closed only when the
 * form closes.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using BRITETO.PrinterSetting;

namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// Turns black-mark mode on or off (DC2 function 'k') and, in the factory program only, sets
    /// the print-start and cut offsets (GS ( F, read back with DC2 function 'F'). An offset is
    /// shown signed: minus means backward. SetPrinter and IsFactory must be set before the form
    /// is shown.
    /// </summary>
    public class FormBlackMarkSetting : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox chkBlackMark;
        private System.Windows.Forms.Label lblPrintStart;
        private System.Windows.Forms.TextBox txtPrintStart;
        private System.Windows.Forms.Label lblCut;
        private System.Windows.Forms.TextBox txtCut;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBlackMarkSetting));
            this.chkBlackMark = new System.Windows.Forms.CheckBox();
            this.lblPrintStart = new System.Windows.Forms.Label();
            this.txtPrintStart = new System.Windows.Forms.TextBox();
            this.lblCut = new System.Windows.Forms.Label();
            this.txtCut = new System.Windows.Forms.TextBox();
            this.btnSet = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // chkBlackMark
            // 
            resources.ApplyResources(this.chkBlackMark, "chkBlackMark");
            this.chkBlackMark.Name = "chkBlackMark";
            this.chkBlackMark.UseVisualStyleBackColor = true;
            // 
            // lblPrintStart
            // 
            resources.ApplyResources(this.lblPrintStart, "lblPrintStart");
            this.lblPrintStart.Name = "lblPrintStart";
            // 
            // txtPrintStart
            // 
            resources.ApplyResources(this.txtPrintStart, "txtPrintStart");
            this.txtPrintStart.Name = "txtPrintStart";
            // 
            // lblCut
            // 
            resources.ApplyResources(this.lblCut, "lblCut");
            this.lblCut.Name = "lblCut";
            // 
            // txtCut
            // 
            resources.ApplyResources(this.txtCut, "txtCut");
            this.txtCut.Name = "txtCut";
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
            // FormBlackMarkSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkBlackMark);
            this.Controls.Add(this.lblPrintStart);
            this.Controls.Add(this.txtPrintStart);
            this.Controls.Add(this.lblCut);
            this.Controls.Add(this.txtCut);
            this.Controls.Add(this.btnSet);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormBlackMarkSetting";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormBlackMarkSetting_FormClosed);
            this.Load += new System.EventHandler(this.FormBlackMarkSetting_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>DC2 function of black-mark mode: 1 byte, 0 off, 1 on.</summary>
        private const byte MARK_MODE = 0x6b;
        /// <summary>DC2 function of the GS ( F values: m1 n1L n1H m2 n2L n2H.</summary>
        private const byte MARK_OFFSETS = 0x46;
        /// <summary>Largest offset GS ( F takes, either way.</summary>
        private const int MAX_OFFSET = 1700;

        /// <summary>
        /// Read in Load to lock the text boxes and in btnSet_Click to decide whether offsets are
        /// checked and sent.
        /// </summary>
        public bool IsFactory;
        /// <summary>
        /// Null until SetPrinter is called; Load, btnSet_Click and FormClosed all use it.
        /// </summary>
        BasePrinter printer;

        public FormBlackMarkSetting()
        {
            InitializeComponent();
        }

        public void SetPrinter(BasePrinter print)
        {
            this.printer = print;
        }

        private void FormBlackMarkSetting_Load(object sender, EventArgs e)
        {
            this.txtPrintStart.ReadOnly = !this.IsFactory;
            this.txtCut.ReadOnly = !this.IsFactory;
            byte[] mode = PrinterQuery.Get(this.printer, MARK_MODE);
            byte[] offsets = PrinterQuery.Get(this.printer, MARK_OFFSETS);
            // On a short reply the message is shown and the controls keep their empty defaults.
            if (mode.Length < 1 || offsets.Length < 6)
            {
                MessageBox.Show(MyResources.ReciveDataError);
                return;
            }
            // Only exactly 1 counts as on.
            this.chkBlackMark.Checked = mode[0] == 1;
            this.txtPrintStart.Text = ToOffset(offsets, 0).ToString();
            this.txtCut.Text = ToOffset(offsets, 3).ToString();
        }

        /// <summary>m nL nH at index as a signed offset: m = 1 (backward) gives minus.</summary>
        private static int ToOffset(byte[] values, int index)
        {
            // Example: the bytes 1, 0x2c, 0x01 give n = 44 + 256 = 300 and return -300; any m
            // other than 1 gives a positive value.
            int n = values[index + 1] + 256 * values[index + 2];
            return values[index] == 1 ? -n : n;
        }

        /// <summary>GS ( F pL pH a m nL nH: a = 1 print start, 2 cut; m = 0 forward, 1 backward.</summary>
        private static byte[] Adjustment(byte a, int offset)
        {
            // pL pH = 4, 0 count the four bytes a m nL nH. Example: -300 gives m = 1, nL = 0x2c
            // and nH = 0x01. Callers pass only values within ±1700, so Math.Abs and the two bytes
            // cannot overflow.
            int n = Math.Abs(offset);
            return new byte[] { 0x1d, 0x28, 0x46, 0x04, 0x00, a, (byte)(offset < 0 ? 1 : 0), (byte)n, (byte)(n >> 8) };
        }

        private static bool TryOffset(TextBox box, out int offset)
        {
            // Outer spaces are trimmed and a leading + or - is allowed, but separators are not:
            // "-1700" passes, while "1701" and "1,000" fail.
            return int.TryParse(box.Text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out offset)
                && Math.Abs(offset) <= MAX_OFFSET;
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            int start = 0;
            int cut = 0;
            // Both offsets are checked before anything is sent, so a bad value sends nothing at
            // all. Outside factory mode they stay 0 and are not used.
            if (this.IsFactory && !(TryOffset(this.txtPrintStart, out start) && TryOffset(this.txtCut, out cut)))
            {
                MessageBox.Show(string.Format(MyResources.blackMarkOffsetOutOfRange, MAX_OFFSET));
                return;
            }
            // The mode is sent in both modes; only the offsets need the factory program.
            PrinterQuery.Set(this.printer, MARK_MODE, new byte[] { (byte)(this.chkBlackMark.Checked ? 1 : 0) });
            if (this.IsFactory)
            {
                this.printer.SendSimpleCommand(Adjustment(1, start));
                this.printer.SendSimpleCommand(Adjustment(2, cut));
            }
            MessageBox.Show(MyResources.sendCodeSuccess);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormBlackMarkSetting_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Every BasePrinter call leaves the port open, so it is closed here however the form
            // was closed.
            this.printer.ClosePort();
        }
    }
}
