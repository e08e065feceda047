/*
 * Converts the listed image files to 1-bit rasters and sends them as printer commands.
 * btnDownload_Click first loads every file, picks the raster width from the model and numbers the
 * images "01", "02" …. It then builds all commands into a list and only then writes them in order.
 * ToRaster scales each image and thresholds it, disposing the image. The result is either wrapped
 * in a GS 8 L header, with a print command added unless flash is set, or turned by ToBmp into a
 * BMP file sent by DOWNLOAD F. Join concatenates a header and its data. Closing the form closes an
 * open port.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using BRITETO.PrinterSetting;
using BRITETO.ProvideBase;

namespace BRITETO.Printer.FunctionTest
{
    /// <summary>
    /// Turns the chosen image files into 1-bit rasters (dark pixels print) no wider than the paper
    /// and sends them: as download graphics printed once (GS 8 L fn 83 / GS ( L fn 85), as NV
    /// graphics under key codes "01", "02" ... replacing the stored ones (flash: fn 65, fn 67), or
    /// under TSC as 1-bit BMP files (DOWNLOAD F).
    /// </summary>
    public class FormDownloadImages : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.Button btnClose;

        BasePrinter printer;
        /// <summary>
        /// True stores the images under their key codes (fn 67) after the stored ones are deleted;
        /// false sends download graphics (fn 83) and prints each one.
        /// </summary>
        bool flash;
        /// <summary>
        /// Compared with printer.TSC_Protocol to choose BMP files over GS 8 L.
        /// </summary>
        int protocol;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDownloadImages));
            this.label1 = new System.Windows.Forms.Label();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnDownload = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtFileName
            // 
            this.txtFileName.Multiline = true;
            this.txtFileName.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtFileName.WordWrap = false;
            resources.ApplyResources(this.txtFileName, "txtFileName");
            this.txtFileName.Name = "txtFileName";
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnDownload
            // 
            resources.ApplyResources(this.btnDownload, "btnDownload");
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.UseVisualStyleBackColor = true;
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FormDownloadImages
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.btnClose);
            this.Name = "FormDownloadImages";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormDownloadImages_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public FormDownloadImages(BasePrinter printer, bool flash, int protocol)
        {
            InitializeComponent();
            this.printer = printer;
            this.flash = flash;
            this.protocol = protocol;
            if (flash)
            {
                // Only the flash mode changes the title; otherwise the designer title stays.
                this.Text = MyResources.flashImagesTitle;
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "BMP, PNG (*.bmp;*.png)|*.bmp;*.png";
                dialog.Multiselect = true;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // One path per line; btnDownload_Click reads them back line by line.
                    this.txtFileName.Lines = dialog.FileNames;
                }
            }
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            try
            {
                // Every file is loaded before anything is sent, so a bad file sends nothing.
                List<string> paths = new List<string>();
                List<Image> images = new List<Image>();
                foreach (string line in this.txtFileName.Lines)
                {
                    string path = line.Trim();
                    if (path == "")
                    {
                        continue;
                    }
                    try
                    {
                        // Image.FromFile keeps the file open until the image is disposed, which
                        // ToRaster or the catch below does.
                        images.Add(Image.FromFile(path));
                    }
                    catch (Exception)
                    {
                        // Images already loaded are released before leaving, so the files don't
                        // stay locked.
                        images.ForEach(i => i.Dispose());
                        // An existing file that fails to load is reported as not an image; a
                        // missing one as not found.
                        MessageBox.Show(string.Format(File.Exists(path) ? MyResources.NotAnImage : MyResources.FileNotFound, path));
                        return;
                    }
                    // Added only after a successful load, so paths[n] always belongs to images[n].
                    paths.Add(path);
                }
                // Reached when every line is blank.
                if (images.Count == 0)
                {
                    MessageBox.Show(MyResources.chooseFile);
                    return;
                }
                // Under TSC the model can't be asked; the width is then the 80 mm one.
                bool isTsc = (this.protocol == this.printer.TSC_Protocol);
                string model = isTsc ? "" : PrinterQuery.ReadInfo(this.printer, 67);
                // Models listed in GlobalConst.Use58mm get 384 dots; all others get 576.
                int dots = (GlobalConst.Use58mm.IndexOf("," + model + ",") != -1) ? 384 : 576;
                List<byte[]> commands = new List<byte[]>();
                List<string> keyCodes = new List<string>();
                if (this.flash)
                {
                    // The delete command goes first, so the new images take the place of those
                    // stored before.
                    commands.Add(FormManageImages.DeleteAllNV);
                }
                for (int n = 0; n < images.Count; n++)
                {
                    Size size;
                    byte[] raster = ToRaster(images[n], dots, out size);
                    // Key codes start at "01": n = 0 → "01", n = 9 → "10". Only the first two
                    // characters go into the command.
                    string kc = (n + 1).ToString("00");
                    keyCodes.Add(kc);
                    if (isTsc)
                    {
                        byte[] bmp = ToBmp(raster, size);
                        // The name is the file name upper-cased with ".BMP" put in place of its
                        // extension: "logo.png" → "LOGO.BMP". The length counts only the BMP
                        // bytes.
                        commands.Add(Join(Encoding.ASCII.GetBytes("DOWNLOAD F,\"" + Path.GetFileNameWithoutExtension(paths[n]).ToUpper() + ".BMP\"," + bmp.Length + ","), bmp));
                        continue;
                    }
                    // GS 8 L p1 p2 p3 p4 30 fn 30 kc1 kc2 01 xL xH yL yH 31 data (fn 67 NV, fn 83 download)
                    int p = 11 + raster.Length, x = size.Width, y = size.Height;
                    // x and y go as low byte then high byte, and the key code characters go as
                    // their ASCII bytes.
                    commands.Add(Join(new byte[] { 0x1d, 0x38, 0x4c, (byte)p, (byte)(p >> 8), (byte)(p >> 16), (byte)(p >> 24), 0x30, (byte)(this.flash ? 0x43 : 0x53), 0x30,
                        (byte)kc[0], (byte)kc[1], 0x01, (byte)x, (byte)(x >> 8), (byte)y, (byte)(y >> 8), 0x31 }, raster));
                    if (!this.flash)
                    {
                        // GS ( L fn 85: print the download graphics kc1 kc2 at normal size
                        commands.Add(new byte[] { 0x1d, 0x28, 0x4c, 0x06, 0x00, 0x30, 0x55, (byte)kc[0], (byte)kc[1], 0x01, 0x01 });
                    }
                }
                // Nothing is written until every image is converted, so an error during conversion
                // sends no command.
                foreach (byte[] cmd in commands)
                {
                    this.printer.WriteData(cmd, cmd.Length);
                }
                // In flash mode the message lists the key codes used, such as "01, 02".
                MessageBox.Show(this.flash ? string.Format(MyResources.imagesStored, string.Join(", ", keyCodes)) : MyResources.sendCodeSuccess);
            }
            catch (Exception ex)
            {
                CurrentProvider.ExceptionHandler.ProcessException(this, ex);
            }
        }

        /// <summary>
        /// Returns a new array holding head followed by data; neither input is changed.
        /// </summary>
        private static byte[] Join(byte[] head, byte[] data)
        {
            byte[] all = new byte[head.Length + data.Length];
            head.CopyTo(all, 0);
            data.CopyTo(all, head.Length);
            return all;
        }

        /// <summary>
        /// The image as a 1-bit raster (1 = dark pixel, rows top-down, MSB leftmost, ceil(w/8) bytes
        /// a row), scaled down to at most maxDots wide. Disposes source.
        /// </summary>
        private static byte[] ToRaster(Image source, int maxDots, out Size size)
        {
            // Only images wider than maxDots shrink; narrower ones keep their width and are never
            // enlarged.
            size = new Size(Math.Min(source.Width, maxDots), 0);
            // The height keeps the aspect ratio, with long guarding the product from overflow.
            // 1152×300 at 576 dots gives 576×150, and a result below 1 becomes 1.
            size.Height = Math.Max(1, (int)((long)source.Height * size.Width / source.Width));
            // Rows are padded to whole bytes: a width of 100 takes 13 bytes, and the last 4 bits
            // stay 0, so they don't print.
            int rowBytes = (size.Width + 7) / 8;
            byte[] raster = new byte[rowBytes * size.Height];
            using (Bitmap bmp = new Bitmap(size.Width, size.Height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // Transparent parts count as white paper.
                    g.Clear(Color.White);
                    g.DrawImage(source, 0, 0, size.Width, size.Height);
                    // The source is released here, after drawing, so callers must not use it
                    // afterward.
                    source.Dispose();
                }
                for (int y = 0; y < size.Height; y++)
                {
                    for (int x = 0; x < size.Width; x++)
                    {
                        // Pixels with HSB brightness below 0.5 are dark and set a bit.
                        if (bmp.GetPixel(x, y).GetBrightness() < 0.5f)
                        {
                            // Bit 7 is the leftmost pixel: x = 10 sets 0x80 >> 2 = 0x20 in byte 1
                            // of the row.
                            raster[y * rowBytes + x / 8] |= (byte)(0x80 >> (x % 8));
                        }
                    }
                }
            }
            return raster;
        }

        /// <summary>The raster as a 1-bit BMP file (palette 0 black, 1 white; rows bottom-up, 4-byte aligned).</summary>
        private static byte[] ToBmp(byte[] raster, Size size)
        {
            // BMP rows are padded to 4 bytes: 13 bytes a row gives a stride of 16.
            int rowBytes = (size.Width + 7) / 8, stride = (rowBytes + 3) / 4 * 4;
            // 62 bytes = 14-byte file header + 40-byte info header + two 4-byte palette entries.
            byte[] bmp = new byte[62 + stride * size.Height];
            bmp[0] = 0x42;
            bmp[1] = 0x4d;
            // File size at offset 2 and pixel-data offset at 10; offset 14 holds the info header
            // size.
            BitConverter.GetBytes(bmp.Length).CopyTo(bmp, 2);
            BitConverter.GetBytes(62).CopyTo(bmp, 10);
            BitConverter.GetBytes(40).CopyTo(bmp, 14);
            BitConverter.GetBytes(size.Width).CopyTo(bmp, 18);
            // A positive height tells readers the rows are stored bottom-up.
            BitConverter.GetBytes(size.Height).CopyTo(bmp, 22);
            // One plane at offset 26 and 1 bit per pixel at offset 28; the compression field stays
            // 0.
            bmp[26] = 1;
            bmp[28] = 1;
            BitConverter.GetBytes(stride * size.Height).CopyTo(bmp, 34);
            // Palette entry 1 (bytes 58–60) is white, and entry 0 stays all zero, which is black.
            bmp[58] = bmp[59] = bmp[60] = 0xff;
            for (int y = 0; y < size.Height; y++)
            {
                for (int i = 0; i < rowBytes; i++)
                {
                    // Bits are inverted because a raster 1 means dark while BMP index 1 is white.
                    // The rows are written last to first, and pad bits inside the last byte turn
                    // into white.
                    bmp[62 + (size.Height - 1 - y) * stride + i] = (byte)~raster[y * rowBytes + i];
                }
            }
            return bmp;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormDownloadImages_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closes only an open port.
            if (this.printer.IsPortOpen)
            {
                this.printer.ClosePort();
            }
        }
    }
}
