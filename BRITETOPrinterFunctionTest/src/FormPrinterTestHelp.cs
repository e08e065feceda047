/*
 * Shows a read-only help text for the culture name passed to the constructor. HelpFile picks the
 * most specific existing file in the program's base directory. The constructor reads that file as
 * UTF-8 and joins its lines with CR LF, so the multiline box shows them as separate lines. If no
 * file exists, the box stays empty.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// Shows the help text for a culture, read from Help.&lt;culture&gt;.txt, else
    /// Help.&lt;language&gt;.txt, else the neutral Help.txt, in the program's folder.
    /// </summary>
    public class FormPrinterTestHelp : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox txtHelp;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPrinterTestHelp));
            this.txtHelp = new System.Windows.Forms.TextBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtHelp
            // 
            this.txtHelp.Multiline = true;
            this.txtHelp.ReadOnly = true;
            this.txtHelp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            resources.ApplyResources(this.txtHelp, "txtHelp");
            this.txtHelp.Name = "txtHelp";
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FormPrinterTestHelp
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtHelp);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPrinterTestHelp";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public FormPrinterTestHelp(string culture)
        {
            InitializeComponent();
            string file = HelpFile(culture);
            if (file != null)
            {
                this.txtHelp.Text = string.Join("\r\n", File.ReadAllLines(file, Encoding.UTF8));
            }
            // Focus starts on Close, so pressing Space or Enter closes the form at once.
            this.ActiveControl = this.btnClose;
        }

        /// <summary>
        /// The first existing file of Help.zh-CN.txt, Help.zh.txt, Help.txt (for "zh-CN"); null if
        /// none is there.
        /// </summary>
        private static string HelpFile(string culture)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // A null culture is treated as empty, so Split and the string joins do not throw.
            culture = culture ?? "";
            // Split('-')[0] takes the language part. For a culture without a dash, such as "fr",
            // the first two names are equal and the same file is checked twice.
            string[] names = { "Help." + culture + ".txt", "Help." + culture.Split('-')[0] + ".txt", "Help.txt" };
            foreach (string name in names)
            {
                string path = Path.Combine(dir, name);
                if (File.Exists(path))
                {
                    return path;
                }
            }
            return null;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
