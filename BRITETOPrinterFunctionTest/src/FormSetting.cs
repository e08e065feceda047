using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using BRITETO.Printer;
using BRITETO.Printer.FunctionTest;

namespace BRITETO.PrinterSetting
{
    /// <summary>
    /// Print density, print speed and the emulation (ESC or TSC), kept in the printer's user setup
    /// (GS ( E). The values are read when the form opens; Set writes only the changed ones. The
    /// emulation is offered for two-protocol printers here, and to all but customers in the model
    /// families. SetPrinter must be called before the form is shown.
    /// </summary>
    public class FormSetting : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblDensity;
        private System.Windows.Forms.ComboBox cmbDensity;
        private System.Windows.Forms.Label lblSpeed;
        private System.Windows.Forms.ComboBox cmbSpeed;
        private System.Windows.Forms.Label lblEmulation;
        private System.Windows.Forms.ComboBox cmbEmulation;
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
            // typeof, not GetType(): the model families share this form's resources.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSetting));
            this.lblDensity = new System.Windows.Forms.Label();
            this.cmbDensity = new System.Windows.Forms.ComboBox();
            this.lblSpeed = new System.Windows.Forms.Label();
            this.cmbSpeed = new System.Windows.Forms.ComboBox();
            this.lblEmulation = new System.Windows.Forms.Label();
            this.cmbEmulation = new System.Windows.Forms.ComboBox();
            this.btnSet = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            resources.ApplyResources(this.lblDensity, "lblDensity");
            this.lblDensity.Name = "lblDensity";
            resources.ApplyResources(this.cmbDensity, "cmbDensity");
            this.cmbDensity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDensity.Name = "cmbDensity";
            resources.ApplyResources(this.lblSpeed, "lblSpeed");
            this.lblSpeed.Name = "lblSpeed";
            resources.ApplyResources(this.cmbSpeed, "cmbSpeed");
            this.cmbSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSpeed.Name = "cmbSpeed";
            resources.ApplyResources(this.lblEmulation, "lblEmulation");
            this.lblEmulation.Name = "lblEmulation";
            resources.ApplyResources(this.cmbEmulation, "cmbEmulation");
            this.cmbEmulation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEmulation.Name = "cmbEmulation";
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
            this.Controls.Add(this.lblDensity);
            this.Controls.Add(this.cmbDensity);
            this.Controls.Add(this.lblSpeed);
            this.Controls.Add(this.cmbSpeed);
            this.Controls.Add(this.lblEmulation);
            this.Controls.Add(this.cmbEmulation);
            this.Controls.Add(this.btnSet);
            this.Controls.Add(this.btnClose);
            this.Name = "FormSetting";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormSetting_FormClosed);
            this.Load += new System.EventHandler(this.FormSetting_Load);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>GS ( E fn 1 IN and fn 2 OUT: enter and leave the user setup</summary>
        private static readonly byte[] SETUP_IN = { 0x1d, 0x28, 0x45, 3, 0, 1, 0x49, 0x4e };
        private static readonly byte[] SETUP_OUT = { 0x1d, 0x28, 0x45, 4, 0, 2, 0x4f, 0x55, 0x54 };
        /// <summary>GS ( E fn 6 a: read setting a (the last byte); reply 37 27 a 1F d d d 00</summary>
        private static readonly byte[] SETUP_READ = { 0x1d, 0x28, 0x45, 2, 0, 6, 0 };
        private const byte DENSITY = 0x05, SPEED = 0x06, EMULATION = 0x70;

        /// <summary>The protocol in use: set by the caller before, a changed emulation after</summary>
        public int WhichProtocol;
        /// <summary>Model families: a customer is not offered the emulation</summary>
        public bool IsCustomer;
        private readonly bool family;
        private BasePrinter printer;

        public FormSetting() : this(false)
        {
        }

        /// <summary>family: the emulation is offered by user role, not by model</summary>
        protected FormSetting(bool family)
        {
            InitializeComponent();
            this.family = family;
            for (int i = 0; i <= 8; i++)
            {
                this.cmbDensity.Items.Add(i.ToString());
                this.cmbSpeed.Items.Add((i + 1).ToString());
            }
            this.cmbEmulation.Items.AddRange(new object[] { "ESC", "TSC" });
        }

        public void SetPrinter(BasePrinter printer)
        {
            this.printer = printer;
        }

        private void FormSetting_Load(object sender, EventArgs e)
        {
            try
            {
                bool emulation = this.family ? !this.IsCustomer : HasTwoProtocols();
                this.lblEmulation.Visible = emulation;
                this.cmbEmulation.Visible = emulation;
                // Stops at the first setting the printer does not answer; the rest stay empty.
                if (ReadSetting(this.lblDensity, this.cmbDensity, DENSITY, 0)
                    && ReadSetting(this.lblSpeed, this.cmbSpeed, SPEED, 1) && emulation)
                {
                    ReadSetting(this.lblEmulation, this.cmbEmulation, EMULATION, 0);
                }
            }
            catch (Exception)
            {
                MessageBox.Show(MyResources.ConnectError);
            }
        }

        /// <summary>
        /// Whether the printer is one of GlobalConst.HaveTwoProtocol. The caller detects ESC or
        /// TSC for those models only, so TSC already says so; otherwise the printer names its
        /// model (GS I 67, answered in ESC mode).
        /// </summary>
        private bool HasTwoProtocols()
        {
            if (this.WhichProtocol == this.printer.TSC_Protocol)
            {
                return true;
            }
            string model = PrinterQuery.ReadInfo(this.printer, 67);
            return model != null && GlobalConst.HaveTwoProtocol.IndexOf("," + model + ",") != -1;
        }

        /// <summary>Reads one setting into its combo (item = value - first); Tag keeps what was read.</summary>
        private bool ReadSetting(Label label, ComboBox combo, byte key, int first)
        {
            byte[] cmd = (byte[])SETUP_READ.Clone();
            cmd[6] = key;
            byte[] reply = new byte[8];
            this.printer.WriteData(cmd, cmd.Length);
            int value;
            if (this.printer.ReadDataS(ref reply, 0, reply.Length) < 8 || reply[0] != 0x37 || reply[2] != key
                || !int.TryParse(Encoding.ASCII.GetString(reply, 4, 3), out value)
                || value < first || value - first >= combo.Items.Count)
            {
                MessageBox.Show(label.Text + Environment.NewLine + MyResources.ReciveDataError);
                return false;
            }
            combo.SelectedIndex = value - first;
            combo.Tag = combo.SelectedIndex;
            return true;
        }

        /// <summary>Adds the setting's triplet (a nL nH) when its combo differs from what was read.</summary>
        private static bool AddChanged(List<byte> cmd, ComboBox combo, byte key, int first)
        {
            if (combo.SelectedIndex < 0 || combo.Tag is int && (int)combo.Tag == combo.SelectedIndex)
            {
                return false;
            }
            int value = combo.SelectedIndex + first;
            cmd.AddRange(new byte[] { key, (byte)value, (byte)(value >> 8) });
            return true;
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            // GS ( E pL pH 05 then the changed settings.
            List<byte> cmd = new List<byte> { 0x1d, 0x28, 0x45, 0, 0, 5 };
            AddChanged(cmd, this.cmbDensity, DENSITY, 0);
            AddChanged(cmd, this.cmbSpeed, SPEED, 1);
            bool emulation = AddChanged(cmd, this.cmbEmulation, EMULATION, 0);
            if (cmd.Count == 6)
            {
                MessageBox.Show(MyResources.NoSettingChanged);
                return;
            }
            cmd[3] = (byte)(cmd.Count - 5);
            cmd[4] = (byte)((cmd.Count - 5) >> 8);
            try
            {
                this.printer.WriteData(SETUP_IN, SETUP_IN.Length);
                this.printer.WriteData(cmd.ToArray(), cmd.Count);
                this.printer.WriteData(SETUP_OUT, SETUP_OUT.Length);
            }
            catch (Exception)
            {
                MessageBox.Show(MyResources.SavingSettingError);
                return;
            }
            foreach (ComboBox combo in new ComboBox[] { this.cmbDensity, this.cmbSpeed, this.cmbEmulation })
            {
                combo.Tag = combo.SelectedIndex;
            }
            if (emulation)
            {
                // Items are in protocol order: ESC (0), TSC (1).
                this.WhichProtocol = this.cmbEmulation.SelectedIndex;
            }
            MessageBox.Show(MyResources.SavingSettingOK);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormSetting_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.printer.IsPortOpen)
            {
                this.printer.ClosePort();
            }
        }
    }

    /// <summary>Parameters of SMP-M250, SM-L200 and MPTEII (Star frames around it are the caller's)</summary>
    public class FormSetting_SM_L300 : FormSetting
    {
        public FormSetting_SM_L300(int protocol) : base(true)
        {
            this.WhichProtocol = protocol;
        }
    }

    /// <summary>Parameters of the M240, MPT-II and M-1 family</summary>
    public class FormSetting_M240 : FormSetting
    {
        public FormSetting_M240() : base(true)
        {
        }
    }

    /// <summary>Parameters of the MLP2, M-5 and MLP58A family</summary>
    public class FormSetting_MLP2 : FormSetting
    {
        public FormSetting_MLP2() : base(true)
        {
        }
    }

    /// <summary>Parameters of the MPT8 and M-8 family</summary>
    public class FormSetting_MPT8 : FormSetting
    {
        public FormSetting_MPT8() : base(true)
        {
        }
    }
}
