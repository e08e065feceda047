/*
 * Reads two maintenance counters from the printer given through SetPrinter and lets the user reset
 * either one. Read and reset requests both come from CounterCommand and differ only in the
 * function byte (0x32 reads, 0x30 resets) and the counter number. ReadCounters runs on load, on
 * Refresh and after every reset that sent without an exception, so the boxes show the printer's
 * latest reply. Every handler uses the printer field, so SetPrinter must be called before the form
 * is shown. Closing the form closes the port.
 */
using System;
using System.Windows.Forms;
using BRITETO.PrinterSetting;
using BRITETO.ProvideBase;

namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// Shows the printer's maintenance counters (GS g 2: lines fed n=20, cuts n=50) and resets
    /// the chosen one (GS g 0). The port is closed when the form closes.
    /// </summary>
    public class FormMaintenanceCounter : Form
    {
        /// <summary>
        /// These counter numbers go into the n byte of CounterCommand; both reset buttons share one
        /// handler, which picks between them.
        /// </summary>
        private const byte COUNTER_LINES = 20;
        private const byte COUNTER_CUTS = 50;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtLines;
        private System.Windows.Forms.TextBox txtCuts;
        private System.Windows.Forms.Button btnResetLines;
        private System.Windows.Forms.Button btnResetCuts;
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
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMaintenanceCounter));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtLines = new System.Windows.Forms.TextBox();
            this.txtCuts = new System.Windows.Forms.TextBox();
            this.btnResetLines = new System.Windows.Forms.Button();
            this.btnResetCuts = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            resources.ApplyResources(this.txtLines, "txtLines");
            this.txtLines.Name = "txtLines";
            this.txtLines.ReadOnly = true;
            resources.ApplyResources(this.txtCuts, "txtCuts");
            this.txtCuts.Name = "txtCuts";
            this.txtCuts.ReadOnly = true;
            resources.ApplyResources(this.btnResetLines, "btnResetLines");
            this.btnResetLines.Name = "btnResetLines";
            this.btnResetLines.UseVisualStyleBackColor = true;
            this.btnResetLines.Click += new System.EventHandler(this.btnReset_Click);
            resources.ApplyResources(this.btnResetCuts, "btnResetCuts");
            this.btnResetCuts.Name = "btnResetCuts";
            this.btnResetCuts.UseVisualStyleBackColor = true;
            this.btnResetCuts.Click += new System.EventHandler(this.btnReset_Click);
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
            this.Controls.Add(this.txtLines);
            this.Controls.Add(this.btnResetLines);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtCuts);
            this.Controls.Add(this.btnResetCuts);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnClose);
            this.Name = "FormMaintenanceCounter";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FormMaintenanceCounter_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMaintenanceCounter_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public FormMaintenanceCounter()
        {
            InitializeComponent();
        }

        public void SetPrinter(BasePrinter printer)
        {
            this.printer = printer;
        }

        /// <summary>GS g fn m nL nH with m = 0: fn 0x30 resets counter n, fn 0x32 reads it</summary>
        private static byte[] CounterCommand(byte fn, byte n)
        {
            // The layout is 1D 67 fn, then m = 0, then n as low byte and 0 as high byte; for
            // example CounterCommand(0x32, 20) gives 1D 67 32 00 14 00.
            return new byte[] { 0x1d, 0x67, fn, 0, n, 0 };
        }

        private void FormMaintenanceCounter_Load(object sender, EventArgs e)
        {
            ReadCounters();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            ReadCounters();
        }

        private void ReadCounters()
        {
            // The boxes are cleared first, so a failed read leaves them empty instead of showing
            // old values.
            this.txtLines.Text = string.Empty;
            this.txtCuts.Text = string.Empty;
            try
            {
                string lines = PrinterQuery.ReadText(this.printer, CounterCommand(0x32, COUNTER_LINES));
                // The cuts counter is asked for only when the lines reply came back, so a null
                // from either read leaves cuts null and gives a single error message.
                string cuts = lines == null ? null : PrinterQuery.ReadText(this.printer, CounterCommand(0x32, COUNTER_CUTS));
                if (cuts == null)
                {
                    MessageBox.Show(MyResources.ReciveDataError);
                    return;
                }
                this.txtLines.Text = lines;
                this.txtCuts.Text = cuts;
            }
            catch (Exception ex)
            {
                CurrentProvider.ExceptionHandler.ProcessException(this, ex);
            }
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            try
            {
                // Any sender other than btnResetLines resets the cuts counter.
                byte n = sender == this.btnResetLines ? COUNTER_LINES : COUNTER_CUTS;
                this.printer.SendSimpleCommand(CounterCommand(0x30, n));
            }
            catch (Exception ex)
            {
                CurrentProvider.ExceptionHandler.ProcessException(this, ex);
                // The re-read below runs only when the reset command went out without an
                // exception.
                return;
            }
            ReadCounters();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormMaintenanceCounter_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.printer.ClosePort();
        }
    }
}
