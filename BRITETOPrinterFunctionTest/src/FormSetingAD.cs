/*
 * Reads and writes a printer's AD and ADF values, switches the boot mode between Chinese and
 * English, turns the after-cut beep on or off with three timing bytes, and can send a volume
 * level. Every button except the volume one is wired to Do, which picks its branch by comparing
 * sender and hands reads and writes to DoAction. A write is gated first by CheckADF and then by
 * isInRange. All handlers share the printer and the LPT flag, and only SetPrinter sets them. The
 * three timing boxes are filtered per key by CheckImportNumber and clamped to 1–255 on each change
 * by CheckValue, so the beep command can turn their text into bytes.
 */
using System ;
using System.Windows.Forms ;
using BRITETO.Printer.Core;


namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// Service dialog for the AD and ADF calibration values, the boot language and the after-cut
    /// beep. SetPrinter must be called before any button is used, because every handler uses the
    /// printer without a null check.
    /// </summary>
    public class FormSetingAD : Form
    {
        #region 定义变量
        private System.ComponentModel.IContainer components;
        private Label label9;
        private Label label10;
        private Label label8;
        private Label label7;
        private GroupBox groupBoxBootMode;
        private RadioButton rdoClsoeSounding;
        private RadioButton rdoOpenSounding;
        private Label label6;
        private Label label5;
        private Label label4;
        private Button btnSetting;
        private TextBox txtSoundTime;
        private Label label3;
        private TextBox txtTimeForStopBeeping;
        private TextBox txtBeepingTime;
        private Button btnBootModeZH;
        private Button btnBootModeUS;
        private GroupBox groupBoxCutedSounding;

        /// <summary>
        /// When true, only the read button is refused. Writing ADF, boot mode, beep and volume
        /// still go to the printer.
        /// </summary>
        bool isLpt;
        /// <summary>
        /// Shared by every handler that talks to the device; it is null until SetPrinter runs.
        /// </summary>
        BasePrinter printer;

        #endregion

        private CheckBox checkAD;
        private CheckBox checkADF;
        private Button btnRead;
        private Button btnWrite;
        private Label label1;
        private Label label2;
        private TextBox txtAD;
        private TextBox txtADF;
        private GroupBox groupBoxAD;
        private Button btnClose;
        private Button btnClear;
        private GroupBox grbSoundValue;
        private RadioButton rdoSV3;
        private RadioButton rdoSV2;
        private RadioButton rdoSV1;
        private RadioButton rdoSV0;
        private Button btnSetSV;

        #region 窗口代码
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only an explicit dispose releases components. The base call runs in both cases, so
            // the form's own teardown always happens.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSetingAD));
            checkAD = new CheckBox();
            checkADF = new CheckBox();
            btnRead = new Button();
            btnWrite = new Button();
            label1 = new Label();
            label2 = new Label();
            txtAD = new TextBox();
            txtADF = new TextBox();
            groupBoxAD = new GroupBox();
            btnClear = new Button();
            btnClose = new Button();
            groupBoxBootMode = new GroupBox();
            btnBootModeUS = new Button();
            btnBootModeZH = new Button();
            groupBoxCutedSounding = new GroupBox();
            label10 = new Label();
            label9 = new Label();
            label7 = new Label();
            txtTimeForStopBeeping = new TextBox();
            label8 = new Label();
            label5 = new Label();
            txtBeepingTime = new TextBox();
            label6 = new Label();
            rdoClsoeSounding = new RadioButton();
            rdoOpenSounding = new RadioButton();
            btnSetting = new Button();
            label4 = new Label();
            txtSoundTime = new TextBox();
            label3 = new Label();
            grbSoundValue = new GroupBox();
            rdoSV3 = new RadioButton();
            rdoSV2 = new RadioButton();
            rdoSV1 = new RadioButton();
            rdoSV0 = new RadioButton();
            btnSetSV = new Button();
            groupBoxAD.SuspendLayout();
            groupBoxBootMode.SuspendLayout();
            groupBoxCutedSounding.SuspendLayout();
            grbSoundValue.SuspendLayout();
            SuspendLayout();
            // 
            // checkAD
            // 
            resources.ApplyResources(checkAD, "checkAD");
            checkAD.Checked = true;
            checkAD.CheckState = CheckState.Checked;
            checkAD.Name = "checkAD";
            checkAD.UseVisualStyleBackColor = true;
            // 
            // checkADF
            // 
            resources.ApplyResources(checkADF, "checkADF");
            checkADF.Checked = true;
            checkADF.CheckState = CheckState.Checked;
            checkADF.Name = "checkADF";
            checkADF.UseVisualStyleBackColor = true;
            // 
            // btnRead
            // 
            resources.ApplyResources(btnRead, "btnRead");
            btnRead.Name = "btnRead";
            btnRead.UseVisualStyleBackColor = true;
            btnRead.Click += Do;
            // 
            // btnWrite
            // 
            resources.ApplyResources(btnWrite, "btnWrite");
            btnWrite.Name = "btnWrite";
            btnWrite.UseVisualStyleBackColor = true;
            btnWrite.Click += Do;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // txtAD
            // 
            resources.ApplyResources(txtAD, "txtAD");
            txtAD.Name = "txtAD";
            // 
            // txtADF
            // 
            resources.ApplyResources(txtADF, "txtADF");
            txtADF.Name = "txtADF";
            // 
            // groupBoxAD
            // 
            resources.ApplyResources(groupBoxAD, "groupBoxAD");
            groupBoxAD.Controls.Add(label1);
            groupBoxAD.Controls.Add(txtADF);
            groupBoxAD.Controls.Add(btnClear);
            groupBoxAD.Controls.Add(txtAD);
            groupBoxAD.Controls.Add(checkADF);
            groupBoxAD.Controls.Add(label2);
            groupBoxAD.Controls.Add(btnWrite);
            groupBoxAD.Controls.Add(checkAD);
            groupBoxAD.Controls.Add(btnRead);
            groupBoxAD.Name = "groupBoxAD";
            groupBoxAD.TabStop = false;
            // 
            // btnClear
            // 
            resources.ApplyResources(btnClear, "btnClear");
            btnClear.Name = "btnClear";
            btnClear.UseVisualStyleBackColor = true;
            btnClear.Click += Do;
            // 
            // btnClose
            // 
            resources.ApplyResources(btnClose, "btnClose");
            btnClose.Name = "btnClose";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += Do;
            // 
            // groupBoxBootMode
            // 
            resources.ApplyResources(groupBoxBootMode, "groupBoxBootMode");
            groupBoxBootMode.Controls.Add(btnBootModeUS);
            groupBoxBootMode.Controls.Add(btnBootModeZH);
            groupBoxBootMode.Name = "groupBoxBootMode";
            groupBoxBootMode.TabStop = false;
            // 
            // btnBootModeUS
            // 
            resources.ApplyResources(btnBootModeUS, "btnBootModeUS");
            btnBootModeUS.Name = "btnBootModeUS";
            btnBootModeUS.UseVisualStyleBackColor = true;
            btnBootModeUS.Click += Do;
            // 
            // btnBootModeZH
            // 
            resources.ApplyResources(btnBootModeZH, "btnBootModeZH");
            btnBootModeZH.Name = "btnBootModeZH";
            btnBootModeZH.UseVisualStyleBackColor = true;
            btnBootModeZH.Click += Do;
            // 
            // groupBoxCutedSounding
            // 
            resources.ApplyResources(groupBoxCutedSounding, "groupBoxCutedSounding");
            groupBoxCutedSounding.Controls.Add(label10);
            groupBoxCutedSounding.Controls.Add(label9);
            groupBoxCutedSounding.Controls.Add(label7);
            groupBoxCutedSounding.Controls.Add(txtTimeForStopBeeping);
            groupBoxCutedSounding.Controls.Add(label8);
            groupBoxCutedSounding.Controls.Add(label5);
            groupBoxCutedSounding.Controls.Add(txtBeepingTime);
            groupBoxCutedSounding.Controls.Add(label6);
            groupBoxCutedSounding.Controls.Add(rdoClsoeSounding);
            groupBoxCutedSounding.Controls.Add(rdoOpenSounding);
            groupBoxCutedSounding.Controls.Add(btnSetting);
            groupBoxCutedSounding.Controls.Add(label4);
            groupBoxCutedSounding.Controls.Add(txtSoundTime);
            groupBoxCutedSounding.Controls.Add(label3);
            groupBoxCutedSounding.Name = "groupBoxCutedSounding";
            groupBoxCutedSounding.TabStop = false;
            // 
            // label10
            // 
            resources.ApplyResources(label10, "label10");
            label10.Name = "label10";
            // 
            // label9
            // 
            resources.ApplyResources(label9, "label9");
            label9.Name = "label9";
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // 
            // txtTimeForStopBeeping
            // 
            resources.ApplyResources(txtTimeForStopBeeping, "txtTimeForStopBeeping");
            txtTimeForStopBeeping.Name = "txtTimeForStopBeeping";
            txtTimeForStopBeeping.TextChanged += CheckValue;
            txtTimeForStopBeeping.KeyPress += CheckImportNumber;
            // 
            // label8
            // 
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // txtBeepingTime
            // 
            resources.ApplyResources(txtBeepingTime, "txtBeepingTime");
            txtBeepingTime.Name = "txtBeepingTime";
            txtBeepingTime.TextChanged += CheckValue;
            txtBeepingTime.KeyPress += CheckImportNumber;
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // rdoClsoeSounding
            // 
            resources.ApplyResources(rdoClsoeSounding, "rdoClsoeSounding");
            rdoClsoeSounding.CheckedChanged += rdoClsoeSounding_CheckedChanged;
            rdoClsoeSounding.Checked = true;
            rdoClsoeSounding.Name = "rdoClsoeSounding";
            rdoClsoeSounding.TabStop = true;
            rdoClsoeSounding.UseVisualStyleBackColor = true;
            // 
            // rdoOpenSounding
            // 
            resources.ApplyResources(rdoOpenSounding, "rdoOpenSounding");
            rdoOpenSounding.Name = "rdoOpenSounding";
            rdoOpenSounding.UseVisualStyleBackColor = true;
            rdoOpenSounding.CheckedChanged += rdoOpenSounding_CheckedChanged;
            // 
            // btnSetting
            // 
            resources.ApplyResources(btnSetting, "btnSetting");
            btnSetting.Name = "btnSetting";
            btnSetting.UseVisualStyleBackColor = true;
            btnSetting.Click += Do;
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // txtSoundTime
            // 
            resources.ApplyResources(txtSoundTime, "txtSoundTime");
            txtSoundTime.Name = "txtSoundTime";
            txtSoundTime.TextChanged += CheckValue;
            txtSoundTime.KeyPress += CheckImportNumber;
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // grbSoundValue
            // 
            resources.ApplyResources(grbSoundValue, "grbSoundValue");
            grbSoundValue.Controls.Add(rdoSV3);
            grbSoundValue.Controls.Add(rdoSV2);
            grbSoundValue.Controls.Add(rdoSV1);
            grbSoundValue.Controls.Add(rdoSV0);
            grbSoundValue.Controls.Add(btnSetSV);
            grbSoundValue.Name = "grbSoundValue";
            grbSoundValue.TabStop = false;
            // 
            // rdoSV3
            // 
            resources.ApplyResources(rdoSV3, "rdoSV3");
            rdoSV3.Name = "rdoSV3";
            rdoSV3.TabStop = true;
            rdoSV3.UseVisualStyleBackColor = true;
            // 
            // rdoSV2
            // 
            resources.ApplyResources(rdoSV2, "rdoSV2");
            rdoSV2.Name = "rdoSV2";
            rdoSV2.TabStop = true;
            rdoSV2.UseVisualStyleBackColor = true;
            // 
            // rdoSV1
            // 
            resources.ApplyResources(rdoSV1, "rdoSV1");
            rdoSV1.Name = "rdoSV1";
            rdoSV1.TabStop = true;
            rdoSV1.UseVisualStyleBackColor = true;
            // 
            // rdoSV0
            // 
            resources.ApplyResources(rdoSV0, "rdoSV0");
            rdoSV0.Name = "rdoSV0";
            rdoSV0.TabStop = true;
            rdoSV0.UseVisualStyleBackColor = true;
            // 
            // btnSetSV
            // 
            resources.ApplyResources(btnSetSV, "btnSetSV");
            btnSetSV.Name = "btnSetSV";
            btnSetSV.UseVisualStyleBackColor = true;
            btnSetSV.Click += btnSetSV_Click;
            // 
            // FormSetingAD
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(grbSoundValue);
            Controls.Add(groupBoxCutedSounding);
            Controls.Add(groupBoxBootMode);
            Controls.Add(btnClose);
            Controls.Add(groupBoxAD);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormSetingAD";
            groupBoxAD.ResumeLayout(false);
            groupBoxAD.PerformLayout();
            groupBoxBootMode.ResumeLayout(false);
            groupBoxCutedSounding.ResumeLayout(false);
            groupBoxCutedSounding.PerformLayout();
            grbSoundValue.ResumeLayout(false);
            grbSoundValue.PerformLayout();
            ResumeLayout(false);

        }
        #endregion
        #region 主窗口
        public FormSetingAD()
        {
            InitializeComponent();
            // rdoSV2 is preselected so one volume option is always checked. The volume group is
            // hidden. The boot-mode group takes its place, and the close button and form height
            // shrink by the boot-mode group's height.
            rdoSV2.Checked = true;
            // The boot-mode group is moved onto the hidden group's position, so the layout keeps
            // no gap where the volume group was.
            groupBoxBootMode.Top = grbSoundValue.Top;
            grbSoundValue.Visible = false;
            btnClose.Top = btnClose.Top-groupBoxBootMode.Height;
            Height -=groupBoxBootMode.Height ;
        }

        //当前使用的打印机类型
        public void SetPrinter( BasePrinter print,bool islpt )
        {
            // Nothing is validated here. A later call replaces both values for every handler that
            // runs afterwards.
            printer = print;
            isLpt	= islpt ;	
        }
        #region 验证文本框是否输入和输入是否超出最大值
        private bool CheckADF()
        {
            // Writing sends only the ADF value, so only ADF is validated here.
            return checkOne(checkADF,txtADF,"ADF",32);
        }
        /// <summary>
        /// The &amp;&amp; stops at the first failing box, so at most one message is shown and focus
        /// lands on that box.
        /// </summary>
        private bool CheckValue()
        {
            return checkOne(checkAD,txtAD,"AD",32)
                && checkOne(checkADF,txtADF,"ADF",32) ;
        }
        /// <summary>
        /// An unticked box always passes. Otherwise the trimmed text must be non-empty and at most
        /// maxLength characters. On failure a message is shown, focus moves to the box and false is
        /// returned. maxLength counts characters, not the numeric value.
        /// </summary>
        private bool checkOne( CheckBox chk , TextBox txt , string function , int maxLength)
        {
            // ch is formatted with the function name only, and chl with the function name and
            // maxLength.
            string ch = MyResources.can_tBeNull ;
            string chl = MyResources.can_tLonger ;
            if( chk.Checked )
            {
                // Whitespace-only text counts as empty, so "   " fails with the "can't be null"
                // message.
                if( string.IsNullOrEmpty( txt.Text.Trim() ) )
                {
                    MessageBox.Show( string.Format( ch , function ) ) ;
                    txt.Focus() ;
                    return false ;
                }
                // Length is measured after trimming. For example, "  1234  " counts as 4
                // characters and passes the 32 limit.
                if( txt.Text.Trim().Length > maxLength )
                {
                    MessageBox.Show( string.Format( chl , function , maxLength ) ) ;
                    txt.Focus() ;
                    return false ;
                }

            }
            return true ;
        }
        #endregion
        //按钮事件
        private void Do( object sender , EventArgs e )
        {
            // Each branch compares sender, so one click runs only its own branch.
            if( sender == btnClose )
            {
                Close() ;
            }
            if( sender == btnRead )
            {
                //LPT port can not read ADF
                if (isLpt)
                {
                    // Returning here skips DoAction, so neither text box changes.
                    MessageBox.Show(MyResources.LPTPortCannotSupportThisFeature);
                    return;
                }
                // DoAction's returned string is ignored; the read results arrive through the text
                // boxes.
                DoAction( Action.Read ) ;
            }
            // Because of the short-circuit, CheckADF is evaluated only for the write button.
            if( sender == btnWrite && CheckADF())
            {
                DoAction( Action.Write ) ;
            }
            if (sender == btnClear)
            {
                // Only the text is cleared. The check boxes and the printer's stored values are
                // left as they are.
                txtAD.Text = "";
                txtADF.Text = "";
            }

            if (sender == btnBootModeZH)
            {
                // The boot command needs no user input. The success message appears once
                // PrintDeviceInfo returns without throwing.
                printer.PrintDeviceInfo(Command.ENABLE_BOOT_MODE_ZH);
                MessageBox.Show(MyResources.chineseBootModeSuccess);
            }
            if (sender == btnBootModeUS)
            {

                printer.PrintDeviceInfo(Command.ENABLE_BOOT_MODE_EN);
                MessageBox.Show(MyResources.englishBootModeSuccess);
            }
            if(sender==btnSetting)
            {
                // With the close option selected, the three timing boxes are not read at all, so
                // their contents do not matter.
                if(rdoOpenSounding.Checked)
                {
                    // Bytes 0–6 are fixed. Bytes 7–9 are preset to 1 and then replaced by the
                    // three timing boxes, in the order sound time, beeping time, stop time.
                    byte[] bufferByte = new byte[10];
                    bufferByte[0] = 18;
                    bufferByte[1] = 40;
                    bufferByte[2] = 65 ;
                    bufferByte[3] = 5;
                    bufferByte[4] = 0;
                    bufferByte[5] = 97;
                    bufferByte[6] = 100;
                    bufferByte[7] = 1;
                    bufferByte[8] = 1;
                    bufferByte[9] = 1;
                    //用户可设置
                    bufferByte[7] = byte.Parse(txtSoundTime.Text);
                    bufferByte[8] = byte.Parse(txtBeepingTime.Text);
                    bufferByte[9] = byte.Parse(txtTimeForStopBeeping .Text);
                    printer.PrintDeviceInfo(Command.OPEN_CUTTED_SOUNDING, bufferByte);
                    MessageBox.Show(MyResources.openCuttedSoundingSuccess);
                }
                else
                {
                    printer.PrintDeviceInfo(Command.CLOSE_CUTTED_SOUNDING);
                    MessageBox.Show(MyResources.closeCuttedSoundingSuccess);
                }
            }
        }
        //读取和设置设备信息
        private string DoAction( Action action )
        {
            // The switch covers both Action values, and there is no default branch.
            switch( action )
            {
                case Action.Read:
                    // Each value is read only when its box is ticked.
                    if( checkAD.Checked )
                        txtAD.Text = printer.GetPrinterADFInfo( Command.GET_DEVICE_AD ).ToString() ;
                    if( checkADF.Checked )
                        txtADF.Text = printer.GetPrinterADFInfo( Command.GET_DEVICE_ADF ).ToString() ;
                    break ;
                case Action.Write:
                    // Writing with ADF ticked unticks AD, so the next read fetches only ADF unless
                    // AD is ticked again.
                    if ( checkADF.Checked )
                        checkAD.Checked = false ;
                    // The range check comes after AD is unticked, so even a rejected value leaves
                    // AD unticked.
                    if (!isInRange(txtADF.Text.Trim()))
                    {
                        MessageBox.Show(MyResources.is_tInRange);
                    }
                    else
                    {
                        // SetDeviceADF is given the trimmed text, not the number isInRange parsed.
                        printer.SetDeviceADF(txtADF.Text.Trim(), Command.SET_DEVICE_ADF);
                        MessageBox.Show(MyResources.writeADValveSuccess);
                    }
                    break ;
            }
            // The result is always the empty string; callers rely only on the text boxes and
            // message boxes.
            return "" ;
        }
        public bool isInRange(string txt)
        {
            // All spaces are removed before parsing, and only 1–4094 passes. For example, "12 3"
            // gives 123 and passes, while "4095", "" and "abc" fail.
            txt = txt.Replace(" ", "");
            int a;
            // int.TryParse accepts a leading sign. "+5" gives 5 and passes, "-5" fails at a <= 0,
            // and "99999999999" overflows int so TryParse fails.
            if (!int.TryParse(txt, out a) || a <= 0 || a >= 4095)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Selects the branch in DoAction; Do passes Read for the read button and Write for the
        /// write button.
        /// </summary>
        private enum Action
        {
            Read ,
            Write
        }
        /// <summary>
        /// Clamps each timing box to 1–255 as the text changes. Empty or not a whole number (such
        /// as "1.") becomes "1", "300" becomes "255" and "0" becomes "1". Setting Text raises
        /// TextChanged again, and the new value passes on that second pass.
        /// </summary>
        private void CheckValue(object sender, EventArgs e)
        {
            if (sender == txtSoundTime)
            {
                //在这里，只允许输入的数量大于1
                if (!int.TryParse(this.txtSoundTime.Text.Trim(), out _))
                {
                    this.txtSoundTime.Text = "1";
                    return;
                }
                // int.Parse cannot throw here, because TryParse just succeeded on the same trimmed
                // text. For example, " 42 " parses to 42 and stays unchanged.
                if (int.Parse(txtSoundTime.Text.Trim()) > 255)
                {
                    txtSoundTime.Text = "255";
                    return;
                }
                if (int.Parse(txtSoundTime.Text.Trim()) < 1)
                {
                    txtSoundTime.Text = "1";
                    return;
                }
            }
            else if (sender == txtBeepingTime)
            {
                //在这里，只允许输入的数量大于1
                if (!int.TryParse(this.txtBeepingTime.Text.Trim(), out _))
                {
                    this.txtBeepingTime.Text = "1";
                    return;
                }
                if (int.Parse(txtBeepingTime.Text.Trim()) > 255)
                {
                    txtBeepingTime.Text = "255";
                    return;
                }
                if (int.Parse(txtBeepingTime.Text.Trim()) < 1)
                {
                    txtBeepingTime.Text = "1";
                    return;
                }
            }
            else if (sender == txtTimeForStopBeeping)
            {
                //在这里，只允许输入的数量大于1
                if (!int.TryParse(this.txtTimeForStopBeeping.Text.Trim(), out _))
                {
                    this.txtTimeForStopBeeping.Text = "1";
                    return;
                }
                if (int.Parse(txtTimeForStopBeeping.Text.Trim()) > 255)
                {
                    txtTimeForStopBeeping.Text = "255";
                    return;
                }
                // This last branch has no return, but nothing follows it, so the effect matches
                // the other two branches: "0" becomes "1" and the second TextChanged sees "1" and
                // stops.
                if (int.Parse(txtTimeForStopBeeping.Text.Trim()) < 1)
                    txtTimeForStopBeeping.Text = "1";
            }
        }
        /// <summary>
        /// 事件方法 让浏览只能输入数字。
        /// </summary>
        private void CheckImportNumber(object sender, KeyPressEventArgs e)
        {
            // Only digits, '.' and backspace reach the box; every other key is swallowed.
            if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar != '.' && e.KeyChar != '\b')
                e.Handled = true;
        }

        /// <summary>
        /// The two radio buttons share a group, so between them these handlers keep the timing
        /// boxes enabled exactly while the beep is to be turned on.
        /// </summary>
        private void rdoOpenSounding_CheckedChanged(object sender, EventArgs e)
        {
            // The handler also runs when the option is unchecked, so leaving the option disables
            // the boxes without help from the other handler.
            txtSoundTime.Enabled = rdoOpenSounding.Checked;
            txtBeepingTime.Enabled = rdoOpenSounding.Checked;
            txtTimeForStopBeeping.Enabled = rdoOpenSounding.Checked;
        }

        private void rdoClsoeSounding_CheckedChanged(object sender, EventArgs e)
        {
            txtSoundTime.Enabled = !rdoClsoeSounding.Checked;
            txtBeepingTime.Enabled = !rdoClsoeSounding.Checked;
            txtTimeForStopBeeping.Enabled = !rdoClsoeSounding.Checked;
        }

        /// <summary>
        /// Not routed through Do. While the constructor keeps grbSoundValue hidden, this button
        /// cannot be clicked.
        /// </summary>
        private void btnSetSV_Click(object sender, EventArgs e)
        {
            try
            {
                // Three-byte volume command. The last byte is taken from the selected radio
                // button's text, so each label must read as a number from 0 to 255.
                byte[] buffer = new byte[] { 0x12, 0x10, 0 };
                // If no option were checked the level would stay 0, but the constructor preselects
                // rdoSV2.
                if (rdoSV0.Checked)
                {
                    buffer[2] = byte.Parse(rdoSV0.Text);
                }
                else if (rdoSV1.Checked)
                {
                    buffer[2] = byte.Parse(rdoSV1.Text);
                }
                else if (rdoSV2.Checked)
                {
                    buffer[2] = byte.Parse(rdoSV2.Text);
                }
                else if (rdoSV3.Checked)
                {
                    buffer[2] = byte.Parse(rdoSV3.Text);
                }
                // The port is opened on demand and stays open after a successful write. It is
                // closed only on error.
                if (!printer.IsPortOpen)
                    printer.OpenPort();
                // Checked again because OpenPort may return without opening the port. In that case
                // nothing is written and no message is shown.
                if (printer.IsPortOpen)
                {
                    printer.WriteData(buffer, buffer.Length);
                    // Holds the UI thread for 100 ms after each write before the handler returns.
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a label that is not a number, closes the port and shows
                // the exception message.
                if (printer.IsPortOpen)
                    printer.ClosePort();
                // Only the exception text is shown. The volume choice stays selected, so a retry
                // sends the same level.
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
    }

}
