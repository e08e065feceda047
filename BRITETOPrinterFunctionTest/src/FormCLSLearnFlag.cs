/*
 * Dialog that sends one fixed command to the printer given through SetPrinter and, for Read, shows
 * the reply. SetPrinter must be called before either button is clicked, since both handlers use
 * that field. Each handler opens the port when it is not open and closes it in finally. The port
 * therefore ends closed after every click, even one that found it already open.
 */
using BRITETO.ProvideBase;
using System;
using System.Threading;
using System.Windows.Forms;

namespace BRITETO.Printer.FunctionTest
{
    public class FormCLSLearnFlag : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtFlagValue;
        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.Button btnRead;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCLSLearnFlag));
            this.label1 = new System.Windows.Forms.Label();
            this.txtFlagValue = new System.Windows.Forms.TextBox();
            this.btnWrite = new System.Windows.Forms.Button();
            this.btnRead = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtFlagValue
            // 
            resources.ApplyResources(this.txtFlagValue, "txtFlagValue");
            this.txtFlagValue.Name = "txtFlagValue";
            // 
            // btnWrite
            // 
            resources.ApplyResources(this.btnWrite, "btnWrite");
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.UseVisualStyleBackColor = true;
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            // 
            // btnRead
            // 
            resources.ApplyResources(this.btnRead, "btnRead");
            this.btnRead.Name = "btnRead";
            this.btnRead.UseVisualStyleBackColor = true;
            this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FormCLSLearnFlag
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtFlagValue);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this.btnClose);
            this.Name = "FormCLSLearnFlag";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public FormCLSLearnFlag()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 把private转到这里,表示打印机;
        /// </summary>
        BasePrinter printer;
        public void SetPrinter(BasePrinter print)
        {
            printer = print;
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            try
            {
                if (!printer.IsPortOpen) printer.OpenPort();
                // The read and write commands are both 17 bytes long and are identical except for
                // bytes 3 to 5.
                byte[] buf = new byte[] { 0x5a, 0x5a, 0x5a, 0x47, 0x45, 0x54, 0x4c, 0x45, 0x41, 0x52, 0x4e, 0x46, 0x4c, 0x41, 0x47, 0x0d, 0x0a };
                byte[] readByteArray = new byte[1];
                printer.WriteData(buf, buf.Length);
                // The 100 ms wait gives a reply that arrives within that time a chance to be in
                // place when ReadData is called; a slower reply gives len 0 and leaves the text
                // box unchanged.
                Thread.Sleep(100);
                int len = printer.ReadData(ref readByteArray);
                if (len > 0)
                {
                    // Only the first byte of the reply is shown, as a decimal number: a reply byte
                    // 0x01 displays as "1".
                    txtFlagValue.Text = readByteArray[0].ToString();

                }

            }
            catch (Exception ex)
            {
                CurrentProvider.ExceptionHandler.ProcessException(this, ex);
            }
            finally
            {
                printer.ClosePort();
            }
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            try
            {
                if (!printer.IsPortOpen) printer.OpenPort();
                byte[] buf = new byte[] { 0x5a, 0x5a, 0x5a, 0x43, 0x4c, 0x53, 0x4c, 0x45, 0x41, 0x52, 0x4e, 0x46, 0x4c, 0x41, 0x47, 0x0d, 0x0a };
                printer.WriteData(buf, buf.Length);
                // The message only means that WriteData returned without throwing; no reply is
                // read back from the printer.
                MessageBox.Show(MyResources.sendCodeSuccess);

            }
            catch (Exception ex)
            {
                CurrentProvider.ExceptionHandler.ProcessException(this, ex);
            }
            finally
            {
                printer.ClosePort();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
