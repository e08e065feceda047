using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using BRITETO.PrinterSetting;
using BRITETO.ProvideBase;

namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// Complex test. Print sends one test page built in code: under ESC/POS a line in each text
    /// style, a CODE128 barcode and a QR code (not for NCapQRCode models), then feed and cut; under
    /// TSC a label. isUS picks English text, otherwise Chinese text in GB18030 (ESC/POS: with FS &amp;).
    /// </summary>
    public class FormPrintText : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPrintText));
            this.label1 = new System.Windows.Forms.Label();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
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
            // FormPrintText
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.btnClose);
            this.Name = "FormPrintText";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormPrintText_FormClosed);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>Sample lines: normal, bold, underline, double width and height, centred</summary>
        private static readonly string[] TextUS = { "Normal text", "Bold text", "Underlined text", "Double size", "Centred text" };
        private static readonly string[] TextZH = { "普通文字", "粗体文字", "下划线文字", "倍宽倍高", "居中文字" };
        /// <summary>ESC/POS style on before each sample line and off after it: -, ESC E, ESC -, GS !, ESC a</summary>
        private static readonly byte[][] StyleOn = { new byte[0], new byte[] { 0x1b, 0x45, 1 }, new byte[] { 0x1b, 0x2d, 1 }, new byte[] { 0x1d, 0x21, 0x11 }, new byte[] { 0x1b, 0x61, 1 } };
        private static readonly byte[][] StyleOff = { new byte[0], new byte[] { 0x1b, 0x45, 0 }, new byte[] { 0x1b, 0x2d, 0 }, new byte[] { 0x1d, 0x21, 0 }, new byte[] { 0x1b, 0x61, 0 } };
        /// <summary>ESC @ init; FS &amp; / FS . Chinese mode on / off</summary>
        private static readonly byte[] Init = { 0x1b, 0x40 };
        private static readonly byte[] ChineseOn = { 0x1c, 0x26 };
        private static readonly byte[] ChineseOff = { 0x1c, 0x2e };
        /// <summary>ESC a 1 centre, GS h 80 height, GS w 2 width, GS H 2 text below, GS k 73 n: CODE128</summary>
        private static readonly byte[] BarcodeHead = { 0x1b, 0x61, 1, 0x1d, 0x68, 80, 0x1d, 0x77, 2, 0x1d, 0x48, 2, 0x1d, 0x6b, 73 };
        /// <summary>GS ( k: QR model 2, module size 6, error level M; store (length added) and print</summary>
        private static readonly byte[] QRSetup = { 0x1d, 0x28, 0x6b, 4, 0, 0x31, 0x41, 0x32, 0, 0x1d, 0x28, 0x6b, 3, 0, 0x31, 0x43, 6, 0x1d, 0x28, 0x6b, 3, 0, 0x31, 0x45, 0x31 };
        private static readonly byte[] QRPrint = { 0x1d, 0x28, 0x6b, 3, 0, 0x31, 0x51, 0x30 };
        private const string BarcodeData = "1234567890";
        private const string QRData = "QR CODE TEST 1234567890";

        private bool isUS;
        BasePrinter printer;

        public FormPrintText(bool isUS)
        {
            InitializeComponent();
            this.isUS = isUS;
        }

        public void SetPrinter(BasePrinter print)
        {
            printer = print;
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                // do_Click hands over only the printer: it is asked which protocol it speaks and,
                // under ESC, its model (GS I 67), since some models print no QR code.
                bool tsc = printer.IsESCProtocol() == printer.TSC_Protocol;
                string model = tsc ? null : PrinterQuery.ReadInfo(printer, 67);
                bool qr = model == null || GlobalConst.NCapQRCode.IndexOf("," + model + ",") == -1;
                Encoding enc = this.isUS ? Encoding.ASCII : Encoding.GetEncoding("GB18030");
                string[] text = this.isUS ? TextUS : TextZH;
                if (tsc)
                {
                    printer.SendSimpleCommand(enc.GetBytes(TscLabel(text, qr)));
                    return;
                }
                List<byte> page = new List<byte>(Init);
                if (!this.isUS) page.AddRange(ChineseOn);
                for (int i = 0; i < text.Length; i++)
                {
                    page.AddRange(StyleOn[i]);
                    page.AddRange(enc.GetBytes(text[i]));
                    page.Add(0x0a);
                    page.AddRange(StyleOff[i]);
                }
                page.AddRange(BarcodeHead);
                page.Add((byte)(BarcodeData.Length + 2));
                page.AddRange(Encoding.ASCII.GetBytes("{B" + BarcodeData));
                page.Add(0x0a);
                if (qr)
                {
                    page.AddRange(QRSetup);
                    page.AddRange(new byte[] { 0x1d, 0x28, 0x6b, (byte)(QRData.Length + 3), 0, 0x31, 0x50, 0x30 });
                    page.AddRange(Encoding.ASCII.GetBytes(QRData));
                    page.AddRange(QRPrint);
                    page.Add(0x0a);
                }
                page.AddRange(StyleOff[4]);
                if (!this.isUS) page.AddRange(ChineseOff);
                printer.SendSimpleCommand(page.ToArray());
                printer.FeedLine(3);
                printer.CutPaper();
            }
            catch (Exception ex)
            {
                CurrentProvider.ExceptionHandler.ProcessException(this, ex);
            }
        }

        /// <summary>
        /// TSC label, 58 x 60 mm: normal, double size and centred text (TSC text has no bold or
        /// underline), a CODE128 barcode and the QR code.
        /// </summary>
        private string TscLabel(string[] text, bool qr)
        {
            string font = this.isUS ? "\"3\"" : "\"TSS24.BF2\"";
            string label = "SIZE 58 mm,60 mm\r\nGAP 2 mm,0\r\nCLS\r\n" +
                "TEXT 20,20," + font + ",0,1,1,\"" + text[0] + "\"\r\n" +
                "TEXT 20,60," + font + ",0,2,2,\"" + text[3] + "\"\r\n" +
                "TEXT 232,130," + font + ",0,1,1,2,\"" + text[4] + "\"\r\n" +
                "BARCODE 20,170,\"128\",60,1,0,2,2,\"" + BarcodeData + "\"\r\n";
            if (qr) label += "QRCODE 20,270,M,4,A,0,\"" + QRData + "\"\r\n";
            return label + "PRINT 1,1\r\n";
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormPrintText_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (printer.IsPortOpen)
            {
                printer.ClosePort();
            }
        }
    }

    /// <summary>The complex test as do_Click opens it on its usual branch</summary>
    public class FormPrintText2 : FormPrintText
    {
        public FormPrintText2(bool isUS) : base(isUS) { }
    }
}
