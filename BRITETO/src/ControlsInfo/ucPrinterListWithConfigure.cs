/*
 * Keeps the configured printers in a DataTable that is bound to a ListBox and saved as XML next to
 * the assembly. Adding goes through FormPrinterConfigure and removing deletes the selected row;
 * both end in SaveList, which writes the file and raises PrinterListChanged. Callers check
 * SelectedPrinter first and then read the selected row through GetCurrentPrinterType and
 * GetCurrentPortSettings.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using BRITETO.EntLib.Ports;

namespace BRITETO.ControlsInfo.Res
{
    /// <summary>
    /// Printer list with its configure part. Each row is a model and the port it is on; the list text
    /// is "MODEL | PORT" and the value is the row's ID. The list is kept in Printers.xml beside the
    /// program and read at start.
    /// </summary>
    public class ucPrinterListWithConfigure : UserControl
    {
        private IContainer components = null;
        public ListBox lstPrinter;
        private Button btnAdd;
        private Button btnRemove;
        public DataTable dtPrinters = new DataTable("Printers");
        /// <summary>Raised when the selection or the list changes.</summary>
        public event EventHandler PrinterListChanged;
        /// <summary>
        /// Built from the assembly's location, so the list follows the program folder and not the
        /// working directory.
        /// </summary>
        private readonly string listFile = Path.Combine(Path.GetDirectoryName(typeof(ucPrinterListWithConfigure).Assembly.Location), "Printers.xml");

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucPrinterListWithConfigure));
            this.lstPrinter = new System.Windows.Forms.ListBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lstPrinter
            // 
            resources.ApplyResources(this.lstPrinter, "lstPrinter");
            this.lstPrinter.Name = "lstPrinter";
            this.lstPrinter.SelectedIndexChanged += new System.EventHandler(this.OnPrinterListChanged);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // ucPrinterListWithConfigure
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lstPrinter);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnRemove);
            this.Name = "ucPrinterListWithConfigure";
            this.ResumeLayout(false);
        }
        #endregion

        public ucPrinterListWithConfigure()
        {
            InitializeComponent();
            // The columns must exist before ReadXml and binding. Columns.Add(string) makes every
            // column a string, which is why BaudRate is parsed later.
            foreach (string column in new string[] { "ID", "Model", "PortType", "PortName", "BaudRate", "Display" })
            {
                this.dtPrinters.Columns.Add(column);
            }
            if (File.Exists(this.listFile))
            {
                this.dtPrinters.ReadXml(this.listFile);
            }
            this.lstPrinter.DisplayMember = "Display";
            this.lstPrinter.ValueMember = "ID";
            // DataSource is set last so that DisplayMember and ValueMember already name existing
            // columns when binding happens.
            this.lstPrinter.DataSource = this.dtPrinters;
        }

        public bool SelectedPrinter()
        {
            return this.lstPrinter.SelectedIndex != -1;
        }

        public string GetCurrentPrinterType()
        {
            // Precondition: a row is selected. With none, SelectedItem is null and indexing it
            // throws.
            return ((DataRowView)this.lstPrinter.SelectedItem)["Model"].ToString();
        }

        public IPortSettings GetCurrentPortSettings()
        {
            DataRowView row = (DataRowView)this.lstPrinter.SelectedItem;
            // Only the exact text "LPT" gives a parallel port; any other port type is treated as
            // serial.
            if (row["PortType"].ToString() == "LPT")
            {
                return new ParallelPortSettings { PortName = row["PortName"].ToString() };
            }
            // int.Parse throws on an empty or non-numeric BaudRate, such as a row whose PortType
            // is not "LPT" but which has no rate.
            return new SerialPortSettings { PortName = row["PortName"].ToString(), BaudRate = int.Parse(row["BaudRate"].ToString()) };
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            using (FormPrinterConfigure form = new FormPrinterConfigure())
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // The ID is a GUID written as 32 hex digits without hyphens. Display joins model
                // and port, so model X on COM3 shows as "X | COM3".
                this.dtPrinters.Rows.Add(Guid.NewGuid().ToString("N"), form.Model, form.PortType, form.PortName, form.BaudRate, form.Model + " | " + form.PortName);
            }
            SaveList();
            // The new row is last in the bound view, so selecting Count - 1 selects it.
            this.lstPrinter.SelectedIndex = this.lstPrinter.Items.Count - 1;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // Delete marks the row deleted, which hides it from the bound view; SaveList's
            // AcceptChanges then removes it from the table.
            if (SelectedPrinter())
            {
                ((DataRowView)this.lstPrinter.SelectedItem).Row.Delete();
                SaveList();
            }
        }

        private void SaveList()
        {
            // AcceptChanges commits added rows and drops deleted ones, so the table and the
            // written file hold the same rows.
            this.dtPrinters.AcceptChanges();
            this.dtPrinters.WriteXml(this.listFile, XmlWriteMode.WriteSchema);
            // Raised after every save, so subscribers learn of additions and removals as well as
            // of selection changes.
            OnPrinterListChanged(this, EventArgs.Empty);
        }

        private void OnPrinterListChanged(object sender, EventArgs e)
        {
            if (PrinterListChanged != null)
            {
                PrinterListChanged(this, e);
            }
        }
    }
}
