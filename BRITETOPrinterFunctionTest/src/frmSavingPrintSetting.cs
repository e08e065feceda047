/*
 * Lets the user view and change five paper-saving settings held by the printer. On Load the form
 * opens printer's port if needed and, only when it is then open, ReadSetting queries each setting
 * in turn and selects the matching combo item. btnSetting_Click sends three commands in order: an
 * opening command, one 21-byte command carrying all five combo indices, and a closing command. It
 * then reports success. The port opened at load is closed in FormClosed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// Reads and writes five paper-saving settings. SetPrinter must be called before the form is
    /// shown, because Load uses printer at once.
    /// </summary>
    public class frmSavingPrintSetting : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Holds two items, so only the reply digits '0' and '1' map to a valid index here.
        /// cmbMoreBottonSpace below has the same two-item range.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbMoreTopSpace;
        private System.Windows.Forms.ComboBox cmbMoreBottonSpace;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// This combo and the next two hold four items each, indices 0 to 3, and that index is the
        /// byte sent for the setting.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbVerticalSpacingSaving;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbNewLineSaving;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbHeightOfBarcode;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnQuit;
        private System.Windows.Forms.Button btnSetting;
		/// <summary>
		/// btnSetting_Click and FormClosed also use this reference, not only Load.
		/// </summary>
		BasePrinter printer;
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器 
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSavingPrintSetting));
			this.label1 = new System.Windows.Forms.Label();
			this.cmbMoreTopSpace = new System.Windows.Forms.ComboBox();
			this.cmbMoreBottonSpace = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cmbVerticalSpacingSaving = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.cmbNewLineSaving = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.cmbHeightOfBarcode = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.btnQuit = new System.Windows.Forms.Button();
			this.btnSetting = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// cmbMoreTopSpace
			// 
			resources.ApplyResources(this.cmbMoreTopSpace, "cmbMoreTopSpace");
			this.cmbMoreTopSpace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMoreTopSpace.FormattingEnabled = true;
			this.cmbMoreTopSpace.Items.AddRange(new object[] {
            resources.GetString("cmbMoreTopSpace.Items"),
            resources.GetString("cmbMoreTopSpace.Items1")});
			this.cmbMoreTopSpace.Name = "cmbMoreTopSpace";
			// 
			// cmbMoreBottonSpace
			// 
			resources.ApplyResources(this.cmbMoreBottonSpace, "cmbMoreBottonSpace");
			this.cmbMoreBottonSpace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMoreBottonSpace.FormattingEnabled = true;
			this.cmbMoreBottonSpace.Items.AddRange(new object[] {
            resources.GetString("cmbMoreBottonSpace.Items"),
            resources.GetString("cmbMoreBottonSpace.Items1")});
			this.cmbMoreBottonSpace.Name = "cmbMoreBottonSpace";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// cmbVerticalSpacingSaving
			// 
			resources.ApplyResources(this.cmbVerticalSpacingSaving, "cmbVerticalSpacingSaving");
			this.cmbVerticalSpacingSaving.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbVerticalSpacingSaving.FormattingEnabled = true;
			this.cmbVerticalSpacingSaving.Items.AddRange(new object[] {
            resources.GetString("cmbVerticalSpacingSaving.Items"),
            resources.GetString("cmbVerticalSpacingSaving.Items1"),
            resources.GetString("cmbVerticalSpacingSaving.Items2"),
            resources.GetString("cmbVerticalSpacingSaving.Items3")});
			this.cmbVerticalSpacingSaving.Name = "cmbVerticalSpacingSaving";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// cmbNewLineSaving
			// 
			resources.ApplyResources(this.cmbNewLineSaving, "cmbNewLineSaving");
			this.cmbNewLineSaving.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbNewLineSaving.FormattingEnabled = true;
			this.cmbNewLineSaving.Items.AddRange(new object[] {
            resources.GetString("cmbNewLineSaving.Items"),
            resources.GetString("cmbNewLineSaving.Items1"),
            resources.GetString("cmbNewLineSaving.Items2"),
            resources.GetString("cmbNewLineSaving.Items3")});
			this.cmbNewLineSaving.Name = "cmbNewLineSaving";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// cmbHeightOfBarcode
			// 
			resources.ApplyResources(this.cmbHeightOfBarcode, "cmbHeightOfBarcode");
			this.cmbHeightOfBarcode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbHeightOfBarcode.FormattingEnabled = true;
			this.cmbHeightOfBarcode.Items.AddRange(new object[] {
            resources.GetString("cmbHeightOfBarcode.Items"),
            resources.GetString("cmbHeightOfBarcode.Items1"),
            resources.GetString("cmbHeightOfBarcode.Items2"),
            resources.GetString("cmbHeightOfBarcode.Items3")});
			this.cmbHeightOfBarcode.Name = "cmbHeightOfBarcode";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// btnQuit
			// 
			resources.ApplyResources(this.btnQuit, "btnQuit");
			this.btnQuit.Name = "btnQuit";
			this.btnQuit.UseVisualStyleBackColor = true;
			this.btnQuit.Click += new System.EventHandler(this.btnQuit_Click);
			// 
			// btnSetting
			// 
			resources.ApplyResources(this.btnSetting, "btnSetting");
			this.btnSetting.Name = "btnSetting";
			this.btnSetting.UseVisualStyleBackColor = true;
			this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
			// 
			// frmSavingPrintSetting
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnSetting);
			this.Controls.Add(this.btnQuit);
			this.Controls.Add(this.cmbHeightOfBarcode);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.cmbNewLineSaving);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.cmbVerticalSpacingSaving);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.cmbMoreBottonSpace);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cmbMoreTopSpace);
			this.Controls.Add(this.label1);
			this.Name = "frmSavingPrintSetting";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmSavingPrintSetting_FormClosed);
			this.Load += new System.EventHandler(this.frmSavingPrintSetting_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
        }
        #endregion

        public frmSavingPrintSetting()
        {
            InitializeComponent();


        }
        /// <summary>
        /// Stores the reference only. It neither opens nor checks the port; Load does that.
        /// </summary>
        public void SetPrinter(BasePrinter pr)
        {
            this.printer = pr;
        }
        /// <summary>
        /// Closing raises FormClosed, which closes the port.
        /// </summary>
        private void btnQuit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Writes through printer and never opens the port itself, so it relies on the port Load
        /// opened. If Load could not open it, no combo is selected and the guard below returns
        /// before anything is written.
        /// </summary>
        private void btnSetting_Click(object sender, EventArgs e)
        {
            try
            {
                // A combo left unselected (ReadSetting stopped early) would go out as 0xFF, so
                // nothing is sent until all five are chosen.
                if (this.cmbMoreTopSpace.SelectedIndex < 0 || this.cmbMoreBottonSpace.SelectedIndex < 0 || this.cmbVerticalSpacingSaving.SelectedIndex < 0
                    || this.cmbNewLineSaving.SelectedIndex < 0 || this.cmbHeightOfBarcode.SelectedIndex < 0)
                {
                    MessageBox.Show(MyResources.SavingSettingError);
                    return;
                }
                // The buffer is 10 bytes so it can be reused for the 9-byte closing command. Only
                // the first 8 bytes are sent here.
                byte[] cmd1 = new byte[10];
                cmd1[0] = 0x1d;
                cmd1[1] = 0x28;
                cmd1[2] = 0x45;
                // 0x03 with the following 0x00 equals the count of bytes at indices 5 to 7, the
                // part of the 8 sent bytes after index 4.
                cmd1[3] = 0x03;
                cmd1[4] = 0x00;
                cmd1[5] = 0x01;
                cmd1[6] = 0x49;
                cmd1[7] = 0x4e;
                printer.WriteData(cmd1, 8);
                byte[] cmd = new byte[21];
                cmd[0] = 0x1d;
                cmd[1] = 0x28;
                cmd[2] = 0x45;
                // 0x10 with the following 0x00 equals 16, the count of bytes at indices 5 to 20.
                // Adding a setting group would raise it by 3 and lengthen the array by 3.
                cmd[3] = 0x10;
                cmd[4] = 0x00;
                cmd[5] = 0x05;//节省纸张设置
                // Each setting is a three-byte group: a code from 0x65 to 0x69, the value, then
                // 0x00. These codes match the byte 6 values ReadSetting uses to query the same
                // settings in the same order.
                cmd[6] = 0x65;
                // Each setting goes out as its combo index in one byte, followed by 0x00.
                cmd[7] = (byte)this.cmbMoreTopSpace.SelectedIndex;
                cmd[8] = 0x00;
                cmd[9] = 0x66;
                cmd[10] = (byte)this.cmbMoreBottonSpace.SelectedIndex;
                cmd[11] = 0x00;
                cmd[12] = 0x67;
                cmd[13] = (byte)this.cmbVerticalSpacingSaving.SelectedIndex;
                cmd[14] = 0x00;
                cmd[15] = 0x68;
                cmd[16] = (byte)this.cmbNewLineSaving.SelectedIndex;
                cmd[17] = 0x00;
                cmd[18] = 0x69;
                cmd[19] = (byte)this.cmbHeightOfBarcode.SelectedIndex;
                cmd[20] = 0x00;
                printer.WriteData(cmd, cmd.Length);
                //发送OUT指令，退出编辑
                cmd1[0] = 0x1d;
                cmd1[1] = 0x28;
                cmd1[2] = 0x45;
                // 0x04 equals the count of bytes at indices 5 to 8, the part of the 9 sent bytes
                // after index 4.
                cmd1[3] = 0x04;
                cmd1[4] = 0x00;
                cmd1[5] = 0x02;
                cmd1[6] = 0x4F;
                cmd1[7] = 0x55;
                cmd1[8] = 0x54;
                printer.WriteData(cmd1, 9);
                MessageBox.Show(MyResources.SavingSettingOK);

            }
            catch (Exception)
            {
                // Any exception lands here after whichever commands were already written. Nothing
                // already sent is taken back.
                MessageBox.Show(MyResources.SavingSettingError);
            }
        }

        /// <summary>
        /// The port opened here stays open until FormClosed, and btnSetting_Click writes on it
        /// without opening it again.
        /// </summary>
        private void frmSavingPrintSetting_Load(object sender, EventArgs e)
        {
            if (!printer.IsPortOpen)
            {
                printer.OpenPort();
            }
            // Checked again because OpenPort can return with the port still closed. In that case
            // no settings are read and the combos stay unselected.
            if (!printer.IsPortOpen)
            {
                MessageBox.Show(MyResources.ConnectError);
                return;
            }
            ReadSetting();


        }
        /// <summary>
        /// Queries the five settings one at a time, changing only byte 6 of the request. The reply
        /// byte at index 6 is an ASCII digit, so 0x32 ('2') selects index 2.
        /// </summary>
        private void ReadSetting()
        {
            // Reused for all five replies. Only index 6 is ever inspected.
            byte[] recdatab = new byte[255];
            byte[] cmd1 = new byte[10];
            cmd1[0] = 0x1d;
            cmd1[1] = 0x28;
            cmd1[2] = 0x45;
            // 0x02 equals the count of bytes at indices 5 and 6, so the 7 bytes sent cover the
            // whole request.
            cmd1[3] = 0x02;
            cmd1[4] = 0x00;
            cmd1[5] = 0x06;
            cmd1[6] = 0x65;
            // Reads and writes here go through constFrmLocalization.gPrinter, while Load opened
            // the port on printer.
            constFrmLocalization.gPrinter.WriteData(cmd1, 7);
            // Waits 50 ms so the reply is there before reading.
            System.Threading.Thread.Sleep(50);
            constFrmLocalization.gPrinter.ReadDataS(ref recdatab, 0, 255);
            // A byte below 0x30 counts as a failed read and ends the sequence, leaving the later
            // combos unselected. A digit past the last item makes the SelectedIndex setter throw
            // ArgumentOutOfRangeException.
            if (recdatab[6] < 0x30)
            {
                // The message starts with the label text of the setting that failed, so the user
                // can see which step stopped.
                MessageBox.Show(this.label1.Text + Environment.NewLine + MyResources.ReciveDataError);
                return;
            }
            else
            {
                // For a reply byte 0x31 this selects index 1. There is no try block here or in
                // Load, so an out-of-range digit's exception leaves this method at once.
                this.cmbMoreTopSpace.SelectedIndex = recdatab[6] - 0x30;
            }
            // Only byte 6 changes between requests; bytes 0 to 5 stay as set above.
            cmd1[6] = 0x66;
            constFrmLocalization.gPrinter.WriteData(cmd1, 7);
            System.Threading.Thread.Sleep(50);
            constFrmLocalization.gPrinter.ReadDataS(ref recdatab, 0, 255);
            if (recdatab[6] < 0x30)
            {
                MessageBox.Show(this.label2.Text + Environment.NewLine + MyResources.ReciveDataError);
                return;
            }
            else
            {
                this.cmbMoreBottonSpace.SelectedIndex = recdatab[6] - 0x30;
            }
            // From here the four-item combos accept reply digits '0' to '3'.
            cmd1[6] = 0x67;
            constFrmLocalization.gPrinter.WriteData(cmd1, 7);
            System.Threading.Thread.Sleep(50);
            constFrmLocalization.gPrinter.ReadDataS(ref recdatab, 0, 255);
            if (recdatab[6] < 0x30)
            {
                MessageBox.Show(this.label3.Text + Environment.NewLine + MyResources.ReciveDataError);
                return;
            }
            else
            {
                this.cmbVerticalSpacingSaving.SelectedIndex = recdatab[6] - 0x30;
            }
            cmd1[6] = 0x68;
            constFrmLocalization.gPrinter.WriteData(cmd1, 7);
            System.Threading.Thread.Sleep(50);
            constFrmLocalization.gPrinter.ReadDataS(ref recdatab, 0, 255);
            if (recdatab[6] < 0x30)
            {
                MessageBox.Show(this.label4.Text + Environment.NewLine + MyResources.ReciveDataError);
                return;
            }
            else
            {
                this.cmbNewLineSaving.SelectedIndex = recdatab[6] - 0x30;
            }
            
            cmd1[6] = 0x69;
            constFrmLocalization.gPrinter.WriteData(cmd1, 7);
            System.Threading.Thread.Sleep(50);
            constFrmLocalization.gPrinter.ReadDataS(ref recdatab, 0, 255);
            if (recdatab[6] < 0x30)
            {
                MessageBox.Show(this.label5.Text + Environment.NewLine + MyResources.ReciveDataError);
                return;
            }
            else
            {
                // Last step. When it is reached, all five combos are selected and
                // btnSetting_Click's guard passes.
                this.cmbHeightOfBarcode.SelectedIndex = recdatab[6] - 0x30;
            }
            

            
        }

        private void frmSavingPrintSetting_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closes the port on any close, including a port that was already open before the form
            // loaded.
            if (printer.IsPortOpen)
            {
                printer.ClosePort();
            }
        }
    }
}
