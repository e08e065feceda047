/*
 * Prints a chart of every printable byte under one ESC t code page so the glyphs can be checked.
 * The combo is a drop-down list filled from CodePages. The constructor selects the first entry and
 * fixes the line length from the paper width and whether to cut. btnPrint_Click builds a single
 * buffer of init, select, heading and characters, then feeds and may cut. Any error is passed to
 * the shared exception handler, and closing the form closes an open port.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using BRITETO.ProvideBase;

namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// Code page test print: selects the chosen code page (ESC t n), prints a heading and the
    /// characters 0x20 to 0xFF, 32 a line on 58 mm paper or 48 on 80 mm, feeds, and cuts only when
    /// the model cuts.
    /// </summary>
    public class FormCodepageTestPrint : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbCodePage;
        private System.Windows.Forms.Button btnPrint;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCodepageTestPrint));
            this.label1 = new System.Windows.Forms.Label();
            this.cmbCodePage = new System.Windows.Forms.ComboBox();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cmbCodePage
            // 
            resources.ApplyResources(this.cmbCodePage, "cmbCodePage");
            this.cmbCodePage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCodePage.FormattingEnabled = true;
            this.cmbCodePage.Items.AddRange(CodePages);
            this.cmbCodePage.Name = "cmbCodePage";
            // 
            // btnPrint
            // 
            resources.ApplyResources(this.btnPrint, "btnPrint");
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FormCodepageTestPrint
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbCodePage);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.btnClose);
            this.Name = "FormCodepageTestPrint";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormCodepageTestPrint_FormClosed);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>The ESC t numbers with their names; the number is the text before the first space</summary>
        private static readonly object[] CodePages = {
            "0 PC437 USA, Standard Europe", "1 Katakana", "2 PC850 Multilingual", "3 PC860 Portuguese",
            "4 PC863 Canadian-French", "5 PC865 Nordic", "11 PC851 Greek", "12 PC853 Turkish", "13 PC857 Turkish",
            "14 PC737 Greek", "15 ISO8859-7 Greek", "16 WPC1252 Latin 1", "17 PC866 Cyrillic #2", "18 PC852 Latin 2",
            "19 PC858 Euro", "20 Thai 42", "21 Thai 11", "26 Thai 18", "30 TCVN-3 Vietnamese", "32 PC720 Arabic",
            "33 WPC775 Baltic Rim", "34 PC855 Cyrillic", "35 PC861 Icelandic", "36 PC862 Hebrew", "37 PC864 Arabic",
            "38 PC869 Greek", "39 ISO8859-2 Latin 2", "40 ISO8859-15 Latin 9", "41 PC1098 Farsi", "44 PC1125 Ukrainian",
            "45 WPC1250 Latin 2", "46 WPC1251 Cyrillic", "47 WPC1253 Greek", "48 WPC1254 Turkish", "49 WPC1255 Hebrew",
            "50 WPC1256 Arabic", "51 WPC1257 Baltic Rim", "52 WPC1258 Vietnamese", "53 KZ-1048 Kazakhstan" };
        /// <summary>ESC @ init, then ESC t (the number follows)</summary>
        private static readonly byte[] InitAndSelect = { 0x1b, 0x40, 0x1b, 0x74 };

        /// <summary>
        /// Decides only whether CutPaper follows the feed.
        /// </summary>
        private bool cut;
        /// <summary>
        /// Characters per printed line: 32 on 58 mm paper, 48 otherwise.
        /// </summary>
        private int perLine;
        BasePrinter printer;

        public FormCodepageTestPrint(bool cut, bool is58mm)
        {
            InitializeComponent();
            this.cut = cut;
            this.perLine = is58mm ? 32 : 48;
            // Because the list allows no typing, selecting index 0 keeps Text from ever being
            // empty or unparsable.
            this.cmbCodePage.SelectedIndex = 0;
        }

        public void SetPrinter(BasePrinter print)
        {
            printer = print;
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                string page = this.cmbCodePage.Text;
                List<byte> data = new List<byte>(InitAndSelect);
                // The number before the first space becomes n of ESC t n: "13 PC857 Turkish" → 13.
                // byte.Parse throws on any other text, and the catch below handles it.
                data.Add(byte.Parse(page.Split(' ')[0]));
                data.AddRange(Encoding.ASCII.GetBytes("CODE PAGE " + page + "\n"));
                // The 224 bytes 0x20–0xFF go out raw, so the printer draws each one from the page
                // just selected.
                for (int c = 0x20; c <= 0xff; c++)
                {
                    data.Add((byte)c);
                    // c - 0x1f counts characters from 1. With 32 per line, LF follows 0x3F, 0x5F …
                    // 0xFF, giving 7 full lines. With 48, LF follows 0x4F, 0x7F, 0xAF and 0xDF,
                    // and then c == 0xFF ends the last line of 32. At 0xFF, || still adds only one
                    // LF.
                    if ((c - 0x1f) % this.perLine == 0 || c == 0xff)
                    {
                        data.Add(0x0a);
                    }
                }
                // The whole chart goes in one write; FeedLine and CutPaper are separate calls made
                // after it.
                printer.SendSimpleCommand(data.ToArray());
                printer.FeedLine(3);
                if (this.cut)
                {
                    printer.CutPaper();
                }
            }
            catch (Exception ex)
            {
                CurrentProvider.ExceptionHandler.ProcessException(this, ex);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormCodepageTestPrint_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closes only an open port, so closing after a failed open needs no port.
            if (printer.IsPortOpen)
            {
                printer.ClosePort();
            }
        }
    }
}
