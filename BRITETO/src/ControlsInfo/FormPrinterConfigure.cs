/*
 * Collects one printer entry in a modal dialog. The constructor fills the model list and checks
 * COM, which triggers rdoPortType_CheckedChanged to load the serial port names. The owner reads
 * Model, PortType, PortName and BaudRate from the controls after ShowDialog returns OK, and the OK
 * button sets that result only when the entry passes its check.
 */
using System;
using System.Windows.Forms;
using BRITETO.EntLib.Ports;
using BRITETO.Printer;

namespace BRITETO.ControlsInfo.Res
{
    /// <summary>
    /// Configure part of the printer list: a model from GlobalConst.AllPrinter (chosen or typed) and its port, a COM
    /// port with its baud rate or an LPT port. The port name can be typed, so a device path works.
    /// </summary>
    public class FormPrinterConfigure : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblModel;
        private ComboBox cmbModel;
        private RadioButton rdoCOM;
        private RadioButton rdoLPT;
        private Label lblPort;
        private ComboBox cmbPort;
        private Label lblBaudRate;
        private ComboBox cmbBaudRate;
        private Button btnOK;
        private Button btnCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPrinterConfigure));
            this.lblModel = new System.Windows.Forms.Label();
            this.cmbModel = new System.Windows.Forms.ComboBox();
            this.rdoCOM = new System.Windows.Forms.RadioButton();
            this.rdoLPT = new System.Windows.Forms.RadioButton();
            this.lblPort = new System.Windows.Forms.Label();
            this.cmbPort = new System.Windows.Forms.ComboBox();
            this.lblBaudRate = new System.Windows.Forms.Label();
            this.cmbBaudRate = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            resources.ApplyResources(this.lblModel, "lblModel");
            this.lblModel.Name = "lblModel";
            resources.ApplyResources(this.cmbModel, "cmbModel");
            this.cmbModel.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbModel.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbModel.Name = "cmbModel";
            resources.ApplyResources(this.rdoCOM, "rdoCOM");
            this.rdoCOM.Name = "rdoCOM";
            this.rdoCOM.CheckedChanged += new System.EventHandler(this.rdoPortType_CheckedChanged);
            resources.ApplyResources(this.rdoLPT, "rdoLPT");
            this.rdoLPT.Name = "rdoLPT";
            resources.ApplyResources(this.lblPort, "lblPort");
            this.lblPort.Name = "lblPort";
            resources.ApplyResources(this.cmbPort, "cmbPort");
            this.cmbPort.Name = "cmbPort";
            resources.ApplyResources(this.lblBaudRate, "lblBaudRate");
            this.lblBaudRate.Name = "lblBaudRate";
            resources.ApplyResources(this.cmbBaudRate, "cmbBaudRate");
            this.cmbBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBaudRate.Items.AddRange(new object[] { "9600", "19200", "38400", "57600", "115200" });
            this.cmbBaudRate.Name = "cmbBaudRate";
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.lblModel);
            this.Controls.Add(this.cmbModel);
            this.Controls.Add(this.rdoCOM);
            this.Controls.Add(this.rdoLPT);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.cmbPort);
            this.Controls.Add(this.lblBaudRate);
            this.Controls.Add(this.cmbBaudRate);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPrinterConfigure";
            this.ResumeLayout(false);
        }
        #endregion

        public FormPrinterConfigure()
        {
            InitializeComponent();
            // Empty pieces are dropped and repeats are added once, so "A,,B,A" lists A and B;
            // pieces are not trimmed, so " B" and "B" stay distinct.
            foreach (string model in GlobalConst.AllPrinter.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!this.cmbModel.Items.Contains(model))
                {
                    this.cmbModel.Items.Add(model);
                }
            }
            this.cmbBaudRate.SelectedItem = "9600";
            // This must come after the baud default: rdoCOM starts unchecked, so checking it
            // raises CheckedChanged, which fills cmbPort and enables the baud list.
            this.rdoCOM.Checked = true;
        }

        internal string Model
        {
            get { return this.cmbModel.Text; }
        }

        internal string PortType
        {
            get { return this.rdoCOM.Checked ? "COM" : "LPT"; }
        }

        internal string PortName
        {
            get { return this.cmbPort.Text.Trim(); }
        }

        internal string BaudRate
        {
            // LPT entries get an empty baud rate; GetCurrentPortSettings parses the rate only for
            // rows that are not LPT.
            get { return this.rdoCOM.Checked ? this.cmbBaudRate.Text : ""; }
        }

        /// <summary>Fills the port names of the chosen port type; the baud rate is for COM only.</summary>
        private void rdoPortType_CheckedChanged(object sender, EventArgs e)
        {
            // Only rdoCOM is wired to this handler, but choosing rdoLPT unchecks rdoCOM and raises
            // its CheckedChanged, so this runs for both choices.
            if (this.rdoCOM.Checked)
            {
                this.cmbPort.Items.Clear();
                this.cmbPort.Items.AddRange(System.IO.Ports.SerialPort.GetPortNames());
            }
            else
            {
                ParallelPortObject.SetPortNameValues(this.cmbPort);
            }
            this.cmbBaudRate.Enabled = this.rdoCOM.Checked;
        }

        /// <summary>Closes with OK only when a listed model is chosen or typed and a port name is given.</summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Items.Contains compares whole strings exactly, so a typed model must match a list
            // entry in case and spacing. Otherwise nothing is shown and the dialog stays open.
            // Pressing Enter also lands here because btnOK is the AcceptButton.
            if (this.cmbModel.Items.Contains(this.Model) && this.PortName != "")
            {
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
